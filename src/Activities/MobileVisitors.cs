/*
 * Shows the public mobile website in a WebView with JavaScript, DOM storage and the app cache on,
 * and closes the app's task on Back.
 */
using Android.App;
using Android.Content.PM;

using Android.OS;
using Android.Webkit;
using Android.Widget;

namespace Fentevex.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme")]
    public class MobileVisitors : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.MobileVisitors);
            WebView webview = (WebView)FindViewById(Resource.Id.webMobile);
            webview.SetWebViewClient(new WebViewClient());
            webview.Settings.JavaScriptEnabled = true;
            webview.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
            webview.Settings.DomStorageEnabled = true;
            webview.Settings.SetEnableSmoothTransition(true);
            webview.Settings.SetAppCacheEnabled(true);
            webview.Settings.SetAppCachePath(this.CacheDir.ToString());
            // The path starts with "/", and it is joined to root.URl as it stands.
            webview.LoadUrl(root.URl + "/formobile/MobileWebsite");

            webview.SetWebViewClient(new webviewClient(this));
        }
        public override void OnBackPressed()
        {
            // FinishAffinity finishes this activity and the ones below it in the task that share
            // its affinity, so Back does not return to an earlier screen.
            FinishAffinity();

        }
    }
}
