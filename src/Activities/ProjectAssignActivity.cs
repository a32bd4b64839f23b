/*
 * Shows the project-assign web page under a toolbar with JavaScript, DOM storage and the app cache
 * enabled. The Up button finishes the activity.
 */
using Android.App;
using Android.Content.PM;

using Android.Webkit;

using Android.OS;
using Android.Support.V7.App;
using Android.Views;

namespace Fentevex.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/Theme.DesignDemo")]
    public class ProjectAssignActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.ProjectAssign);
            var toobar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toobar);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetHomeButtonEnabled(true);


            // The app cache is stored under this activity's cache directory, and file access is
            // allowed for the loaded page.
            WebView webview = (WebView)this.FindViewById(Resource.Id.MobileProjectAssign);
            webview.Settings.DomStorageEnabled = true;
            webview.Settings.SetEnableSmoothTransition(true);
            webview.Settings.SetAppCacheEnabled(true);
            webview.Settings.SetAppCachePath(this.CacheDir.ToString());

            webview.Settings.JavaScriptEnabled = true;
            webview.Settings.LoadWithOverviewMode = true;
            webview.Settings.AllowFileAccess = true;
            webview.Settings.SetRenderPriority(WebSettings.RenderPriority.High);


            // The path is the fixed root.ProjectAssign with no profile id, and the WebView keeps
            // its default client because none is set.
            webview.LoadUrl(root.URl + root.ProjectAssign);
        }
        /// <summary>
        /// Up finishes the activity and consumes the event; other items go to the base class.
        /// </summary>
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
