/*
 * Shows a portrait-only screen that loads the current profile's edit-info web page in a WebView,
 * under a green action bar whose up arrow closes the screen.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Webkit;

namespace Fentevex.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class WebsiteEditInfoActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Webview_layout);
            // Enables the home button and up arrow that OnOptionsItemSelected handles by finishing
            // the activity.
            ActionBar.SetHomeButtonEnabled(true);

            ActionBar.SetDisplayHomeAsUpEnabled(true);


            ColorDrawable colorDrawable = new ColorDrawable(Android.Graphics.Color.ParseColor("#4E9133"));
            ActionBar.SetBackgroundDrawable(colorDrawable);


            // The title uses the profile's Type, so a Type of "Studio" reads "Studio Edit Info".
            ActionBar.Title = MainActivity.CurrentProfile.Type + " Edit Info";
            var webView = FindViewById<WebView>(Resource.Id.wvIncludedInWebView);
            webView.Settings.JavaScriptEnabled = true;

            // string.Replace swaps every "IDD" in the path template for the profile's
            // StudioUniqueId, and the result is then appended to root.URl.
            string editInfoPath = root.mainpageEditinfoUrl.Replace("IDD", MainActivity.CurrentProfile.StudioUniqueId);
            webView.LoadUrl(root.URl + editInfoPath);
            webView.SetWebViewClient(new webviewClient(this));
        }
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            int itemid = item.ItemId;
            // Only the home/up arrow closes this screen; other items go to the base handler.
            if (itemid == Android.Resource.Id.Home)
            {
                // Finish ends this activity, so the user returns to the screen that opened it.
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);

        }

    }
}
