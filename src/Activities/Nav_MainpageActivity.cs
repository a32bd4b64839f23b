/*
 * Shows a dashboard grid of icons and opens one activity per tapped icon. The toolbar's Up button
 * closes the screen.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using Fentevex.Adapters;

namespace Fentevex.Activities
{
    [Activity(Theme = "@style/Theme.DesignDemo", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Nav_MainpageActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.activity_nav_mainpage);

            var toobar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toobar);
            // The toolbar shows an Up arrow and no title; the arrow arrives in
            // OnOptionsItemSelected as Android.Resource.Id.Home.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetHomeButtonEnabled(true);

            var iconGrid = FindViewById<GridView>(Resource.Id.gridView1);

            // The grid positions must match the order of icons in ImageAdapterDashboardIcons,
            // since the click handler picks the activity by position alone.
            iconGrid.Adapter = new ImageAdapterDashboardIcons(this);

            iconGrid.ItemClick += IconGrid_ItemClick;
        }
        void IconGrid_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int selectedIndex = e.Position;
            // Positions 0 to 5 open Configuration, Logo, WebsiteEditInfo, Gallery,
            // PrivateGalleryUpload and Services in that order; any other position does nothing.
            switch (selectedIndex)
            {
                case 0:
                    var intent = new Intent(this, typeof(ConfigurationActivity));
                    this.StartActivity(intent);
                    break;
                case 1:
                    var intent1 = new Intent(this, typeof(LogoActivity));
                    this.StartActivity(intent1);
                    break;
                case 2:
                    var intent2 = new Intent(this, typeof(WebsiteEditInfoActivity));
                    this.StartActivity(intent2);
                    break;
                case 3:
                    var intent3 = new Intent(this, typeof(GalleryActivity));
                    this.StartActivity(intent3);
                    break;
                case 4:
                    var intent4 = new Intent(this, typeof(PrivateGalleryUploadActivity));
                    this.StartActivity(intent4);
                    break;
                case 5:
                    var intent5 = new Intent(this, typeof(ServicesActivity));
                    this.StartActivity(intent5);
                    break;
            }
        }
        /// <summary>
        /// Up finishes this activity and consumes the event; all other menu items go to the base
        /// class.
        /// </summary>
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Android.Resource.Id.Home)
            {

                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
