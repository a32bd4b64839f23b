/*
 * Shows the photo-creation web page with JavaScript on, and finishes on the action bar's Up
 * button.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;

namespace Fentevex.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class PhotoCreationActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PhotoCreation_Wv);
            // Uses the platform ActionBar, so this activity's theme must provide one or these
            // calls fail on null.
            ActionBar.SetHomeButtonEnabled(true);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ActionBar.Title = "Photo-Creation";
            WebView webview = (WebView)FindViewById(Resource.Id.Web_PhotoCreate);
            webview.Settings.JavaScriptEnabled = true;
            // The page path is the fixed root.PhotoCreation, with no profile id.
            webview.LoadUrl(root.URl + root.PhotoCreation);
            webview.SetWebViewClient(new webviewClient(this));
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
