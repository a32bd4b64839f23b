/*
 * Opens the studio page whose URL StudioWebviewClient.getStudioUrl holds, so that static value
 * must be set before this activity starts; a single WebViewClient then sorts its link taps into
 * two kinds.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using Fentevex.WebviewClient;

namespace Fentevex.Activities
{
    /// <summary>
    /// A studio's page, the link tapped on the home page (StudioWebviewClient.getStudioUrl). Its
    /// private-gallery link is kept in PrivateUrl and opens PrivateGalleryActivity.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme")]
    public class StudioActivity : Activity
    {
        /// <summary>
        /// Static, so it outlives this activity and holds only the last private-gallery link
        /// tapped.
        /// </summary>
        public static string PrivateUrl;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.WebLayout);
            WebView webview = FindViewById<WebView>(Resource.Id.webview);
            webview.Settings.JavaScriptEnabled = true;
            webview.SetWebViewClient(new StudioPageClient(this));
            webview.LoadUrl(StudioWebviewClient.getStudioUrl);
        }

        class StudioPageClient : WebViewClient
        {
            private readonly Activity mActivity;

            public StudioPageClient(Activity mActivity)
            {
                this.mActivity = mActivity;
            }

            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                // A case-sensitive substring test on the whole URL, query string included.
                if (!url.Contains("PrivateGallery"))
                {
                    // False lets the WebView load the link itself, in this same page.
                    return false;
                }
                // Stored before the start so that it is already set when the new activity is
                // created.
                PrivateUrl = url;
                mActivity.StartActivity(new Intent(mActivity, typeof(PrivateGalleryActivity)));
                return true;
            }
        }
    }
}
