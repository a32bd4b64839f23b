/*
 * Shows a profile-specific web page under a toolbar. Its path is root.PPUrl with the "IDD"
 * placeholder filled in, and the toolbar's Up button finishes the activity.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Webkit;

namespace Fentevex.Activities
{

    [Activity(Theme = "@style/Theme.DesignDemo", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PPActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.PPLayout);
            var toobar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toobar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetHomeButtonEnabled(true);
            WebView webview = (WebView)this.FindViewById(Resource.Id.pp_web);
            webview.Settings.DomStorageEnabled = true;
            webview.Settings.SetEnableSmoothTransition(true);
            webview.Settings.SetAppCacheEnabled(true);
            webview.Settings.SetAppCachePath(this.CacheDir.ToString());
            webview.Settings.JavaScriptEnabled = true;
            webview.Settings.LoadWithOverviewMode = true;
            webview.Settings.AllowFileAccess = true;
            webview.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
            // The id comes from MainActivity.CurrentProfile, not from MobileApplication's.
            // string.Replace fills every "IDD": for a path "page?id=IDD" and id "s1" it gives
            // "page?id=s1". A null profile throws here.
            var PagePath = root.PPUrl.Replace("IDD", MainActivity.CurrentProfile.StudioUniqueId);
            webview.LoadUrl(root.URl + PagePath);
            // The custom client is set after LoadUrl and replaces the default, so it handles the
            // page once loading proceeds.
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
