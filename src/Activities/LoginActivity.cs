/*
 * Hosts the server's login and registration page in a WebView with JavaScript and DOM storage
 * turned on. A spinner is shown at creation and kept in the public static progress field; this
 * class never dismisses it. The Back key steps through the WebView's history, and when there is
 * none left, back handling closes the whole task.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Webkit;
using Android.Views;
using Fentevex.Models;
using Android.Content;
using Java.Lang;

namespace Fentevex.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme")]
    public class LoginActivity : Activity
    {
        /// <summary>
        /// Public and static, so code outside this activity can reach the spinner shown in
        /// OnCreate.
        /// </summary>
        public static ProgressDialog progress;
        private int ProgressStatus;
        WebView LoginView;
        public static int start;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Login);
            LoginView = (WebView)FindViewById(Resource.Id.LoginView);
            progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Please Wait..");
            progress.SetCancelable(false);
            progress.Show();
            LoginView.SetWebViewClient(new WebViewClient());

            LoginView.Settings.JavaScriptEnabled = true;
            LoginView.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
            LoginView.Settings.DomStorageEnabled = true;
            LoginView.Settings.SetEnableSmoothTransition(true);
            LoginView.Settings.SetAppCacheEnabled(true);
            LoginView.Settings.SetAppCachePath(CacheDir.ToString());

            LoginView.LoadUrl(root.URl+ "/mobileapplication/login_register");
            // This replaces the plain WebViewClient set earlier; the last call is the one in
            // effect, so page events go to webviewClient.
            LoginView.SetWebViewClient(new webviewClient(this));
            // Set to 1 on every creation; nothing in this class resets it.
            start = 1;
        }
        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back && LoginView.CanGoBack())
            {
                LoginView.GoBack();
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }
        public override void OnBackPressed()
        {
            
            
                // FinishAffinity ends this activity and those below it in the task, so leaving
                // login does not reveal earlier screens.
                this.FinishAffinity();
           
        }
    }
}
