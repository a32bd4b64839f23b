using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using Fentevex.DB;
using Fentevex.Models;
using Fentevex.WebviewClient;

namespace Fentevex.Activities
{
    /// <summary>
    /// Launcher: the studio directory's home page in a WebView. Its links are handled by
    /// StudioWebviewClient, which routes them by the signed-in profile.
    /// </summary>
    [Activity(Label = "Fentevex", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme")]
    public class MainActivity : Activity
    {
        public static string MainUrl;
        public static GetMainPageDetailsResponse MainPageVal;

        /// <summary>
        /// The same profile as MobileApplication.CurrentProfile, so a profile stored at sign-in is
        /// seen by every reader of either name.
        /// </summary>
        public static Profile CurrentProfile
        {
            get { return MobileApplication.CurrentProfile; }
            set { MobileApplication.CurrentProfile = value; }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.WebLayout);
            ProfileDB pdb = new ProfileDB(this.ApplicationContext);
            pdb.createProfile();
            CurrentProfile = pdb.getDefault();

            MainUrl = root.URl + root.SplashUrl;
            WebView webview = FindViewById<WebView>(Resource.Id.webview);
            webview.Settings.JavaScriptEnabled = true;
            webview.SetWebViewClient(new StudioWebviewClient(this));
            webview.LoadUrl(MainUrl);
        }
    }
}
