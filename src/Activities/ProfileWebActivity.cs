/*
 * Base for the dashboard's web pages: a subclass gives only PageUrl, and OnCreate sets up the
 * toolbar, turns on JavaScript and DOM storage and loads that page for the stored studio.
 */
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Webkit;

namespace Fentevex.Activities
{
    /// <summary>
    /// A site page for the current studio in a WebView, in PPActivity's style: PageUrl's "IDD" is
    /// replaced with the profile's StudioUniqueId, and Up finishes the screen.
    /// </summary>
    public abstract class ProfileWebActivity : AppCompatActivity
    {
        protected abstract string PageUrl { get; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.PPLayout);
            var toobar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            // From here SupportActionBar is this toolbar, so the three settings below act on it.
            SetSupportActionBar(toobar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetHomeButtonEnabled(true);
            WebView webview = (WebView)this.FindViewById(Resource.Id.pp_web);
            webview.Settings.DomStorageEnabled = true;
            webview.Settings.JavaScriptEnabled = true;
            webview.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
            // Needs a stored profile, because CurrentProfile is null when none was saved. Every
            // "IDD" is replaced: a PageUrl of "Page?id=IDD" with id "7" loads root.URl +
            // "Page?id=7".
            webview.LoadUrl(root.URl + PageUrl.Replace("IDD", MainActivity.CurrentProfile.StudioUniqueId));
            webview.SetWebViewClient(new webviewClient(this));
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
