/*
 * Shows the project list web page for the current profile under a toolbar, with the same WebView
 * settings as the other project page. The Up button finishes the activity.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Webkit;
namespace Fentevex.Activities
{
    [Activity(Theme = "@style/Theme.DesignDemo", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ProjectListActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.ProjectAssignList);
            var toobar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toobar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetHomeButtonEnabled(true);


            WebView webview = (WebView)this.FindViewById(Resource.Id.MobileProjectAssignList);
            webview.Settings.DomStorageEnabled = true;
            webview.Settings.SetEnableSmoothTransition(true);
            webview.Settings.SetAppCacheEnabled(true);
            webview.Settings.SetAppCachePath(this.CacheDir.ToString());
            webview.Settings.JavaScriptEnabled = true;
            webview.Settings.LoadWithOverviewMode = true;
            webview.Settings.AllowFileAccess = true;
            webview.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
            // Every "IDD" in root.ProjectListUrl is replaced by
            // MainActivity.CurrentProfile.StudioUniqueId: "list?s=IDD" with id "s1" gives
            // "list?s=s1". A null profile throws before the page loads.
            var PagePath = root.ProjectListUrl.Replace("IDD", MainActivity.CurrentProfile.StudioUniqueId);
            webview.LoadUrl(root.URl + PagePath);
            // The custom client is set after LoadUrl and replaces any earlier one on this WebView.
            webview.SetWebViewClient(new webviewClient(this));
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
