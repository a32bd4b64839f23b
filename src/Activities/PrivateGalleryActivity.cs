/*
 * Shows the private gallery web page at the address held in StudioActivity.PrivateUrl, under a
 * green action bar. The Up button finishes the activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;

namespace Fentevex.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class PrivateGalleryActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PrivateGallery_wv);
            ActionBar.SetHomeButtonEnabled(true);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ActionBar.Title = "Private Gallery";
            WebView wv = (WebView)FindViewById(Resource.Id.WVprivate);
            // #4E9133
            ColorDrawable colorDrawablebackground = new ColorDrawable(Color.ParseColor("#4E9133"));
            ActionBar.SetBackgroundDrawable(colorDrawablebackground);
            wv.Settings.JavaScriptEnabled = true;
            // The address is taken as a full URL from StudioActivity.PrivateUrl, without root.URl
            // in front, and no WebViewClient is set before loading.
            wv.LoadUrl(StudioActivity.PrivateUrl);

        }
        
        public override bool OnOptionsItemSelected(IMenuItem item)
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
