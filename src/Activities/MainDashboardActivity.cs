/*
 * Shows the studio's dashboard page in a WebView, with the platform action bar titled Dashboard
 * and a home arrow that closes the screen. The page address is built from root.DashboardUrl by
 * filling in the current profile's StudioUniqueId and Type.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Fentevex.Models;
using Android.Webkit;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace Fentevex.Activities
{
    /// <summary>
    /// No theme is named here, so the default theme must supply an ActionBar; otherwise ActionBar
    /// would be null in OnCreate.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainDashboardActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.MainDashboard);
            ActionBar.SetHomeButtonEnabled(true);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ActionBar.Title = "Dashboard";
            ActionBar.SetIcon(Resource.Drawable.dashboardicon);
            ColorDrawable cd = new ColorDrawable(Color.ParseColor("#4E9133"));
            ActionBar.SetBackgroundDrawable(cd);


            WebView mWebView = (WebView)FindViewById(Resource.Id.DashboardView);
            mWebView.Settings.DomStorageEnabled = true;
            mWebView.Settings.SetEnableSmoothTransition(true);
            mWebView.Settings.SetAppCacheEnabled(true);
            mWebView.Settings.SetAppCachePath(CacheDir.ToString());
            mWebView.Settings.JavaScriptEnabled = true;//WE ENABLE JAVASCRIPT FUNCTIONALITY BY THIS LINE
            
            // LoadWithOverviewMode zooms the page out so that its full width fits the screen.
            mWebView.Settings.LoadWithOverviewMode = true;
            mWebView.Settings.AllowFileAccess = true;

            
            mWebView.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
            // root.DashboardUrl is a template. Replace changes every occurrence of the words
            // StudioId and Stype, so neither may appear anywhere else in it. For example,
            // /dash/StudioId/Stype with id A7 and type T gives /dash/A7/T.
            var DashboardUrl = root.DashboardUrl.Replace("StudioId", MainActivity.CurrentProfile.StudioUniqueId);
            DashboardUrl=DashboardUrl.Replace("Stype", MainActivity.CurrentProfile.Type);
          

            // The filled-in path is relative and is joined to root.URl before loading.
            mWebView.LoadUrl(root.URl + DashboardUrl);



        }
        /// <summary>
        /// The action bar's home arrow closes this screen; every other item goes to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }

        }
    }
}
