/*
 * Shows the app's main web page in a WebView, addressed by the current profile's StudioUniqueId,
 * and sends the user to LoginActivity when no default profile exists. When the page asks for a
 * file, the chrome client keeps the WebView callback in mUploadMessage and opens an image chooser.
 * OnActivityResult answers that callback with the picked URI. When no callback is pending, the
 * result is treated as a place pick instead: the place is reverse-geocoded and shown in a confirm
 * dialog. On Save it is posted to the location API, after which the page is rebuilt and reloaded.
 * Back asks before leaving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Fentevex.DB;
using Fentevex.Model;
using Fentevex.Models;

namespace Fentevex.Activities
{
    [Activity(Label = "MobileApplication", MainLauncher = false, ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme")]
    public class MobileApplication : Activity
    {
        /// <summary>
        /// Pending WebView file-chooser callback, set by the chrome client lambda and answered then
        /// cleared in OnActivityResult; while it is null, request code 1 is read as a place-picker
        /// result.
        /// </summary>
        private IValueCallback mUploadMessage;
        /// <summary>
        /// Coordinates of the last picked place, written by GetPlaceFromPicker; being static, they
        /// are readable without an instance of this activity.
        /// </summary>
        public static double lat;
        public static double lon;
        WebView webview;
        /// <summary>
        /// Spinner shown and made non-cancelable in OnCreate; this class never dismisses it, and
        /// being public static it is reachable from other classes.
        /// </summary>
        public static ProgressDialog progress;
        private int count = 1;
        /// <summary>
        /// Default profile read in OnCreate; its StudioUniqueId goes into the page URL and into
        /// each LocationUpdate, so it must be non-null before the page loads.
        /// </summary>
        public static Profile CurrentProfile { get; set; }
        /// <summary>
        /// Both request codes equal 1, so OnActivityResult can tell a file pick from a place pick
        /// only by whether mUploadMessage is set.
        /// </summary>
        static int FILECHOOSER_RESULTCODE = 1;
        static readonly int PLACE_PICKER_REQUEST = 1;
        public static int start = 0;
        private int ProgressStatus;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.WebLayout);
            progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Please Wait..");
            progress.SetCancelable(false);
            progress.Show();
            start = 1;
            // createProfile runs before getDefault on the same store; a null default sends the
            // user to login instead of building the WebView.
            ProfileDB pdb = new ProfileDB(this.ApplicationContext);
            pdb.createProfile();
            CurrentProfile = pdb.getDefault();

            if (CurrentProfile == null)
            {
                var loginIntent = new Intent(this, typeof(LoginActivity));
                StartActivity(loginIntent);
            }
            else
            {
                // Runs each time the page asks for a file: keeps the callback and opens a chooser
                // for openable image content, with the result coming back under
                // FILECHOOSER_RESULTCODE.
                var wvcc = new SmarterWebChromeClient(uploadMsg =>
            {
                mUploadMessage = uploadMsg;
                var imageTakeIntent = new Intent(MediaStore.ActionImageCapture);
                Java.IO.File imageStorageDir = null;
                if (imageStorageDir != null)
                {
                    imageTakeIntent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(imageStorageDir));
                }
                else
                {
                    imageTakeIntent = null;
                }
                var fileIntent = new Intent(Intent.ActionGetContent);
                fileIntent.AddCategory(Intent.CategoryOpenable);
                fileIntent.SetType("image/*");
                Intent[] intentArray;
                if (imageTakeIntent != null)
                    intentArray = new[] { imageTakeIntent };
                else
                    intentArray = new Intent[0];

                var chooserIntent = new Intent(Intent.ActionChooser);
                chooserIntent.PutExtra(Intent.ExtraIntent, fileIntent);
                chooserIntent.PutExtra(Intent.ExtraTitle, "Choisir une photo");
                // The initial-intents extra lists extra entries shown beside the file picker; an
                // empty array adds none.
                chooserIntent.PutExtra(Intent.ExtraInitialIntents, intentArray);

                StartActivityForResult(chooserIntent, FILECHOOSER_RESULTCODE);
            });
                webview = FindViewById<WebView>(Resource.Id.webview);
                // Setting a WebViewClient replaces the previous one, so the webviewClient(this)
                // set after LoadUrl is the one left in place.
                webview.SetWebViewClient(new WebViewClient());
                webview.Settings.JavaScriptEnabled = true;
                webview.SetWebChromeClient(wvcc);

                webview.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
                webview.Settings.DomStorageEnabled = true;
                webview.Settings.SetEnableSmoothTransition(true);
                // The app cache is kept in this activity's cache directory.
                webview.Settings.SetAppCacheEnabled(true);
                webview.Settings.SetAppCachePath(this.CacheDir.ToString());
                // With a StudioUniqueId of "s1", the URL is root.URl followed by
                // MobileApplication/MainLayout?MainLayoutid=s1.
                webview.LoadUrl(root.URl + "MobileApplication/MainLayout?MainLayoutid=" + CurrentProfile.StudioUniqueId);

                webview.SetWebViewClient(new webviewClient(this));
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intent)
        {
            // Only request code 1 is handled here; results under any other code are dropped
            // without reaching the base class.
            if (requestCode == FILECHOOSER_RESULTCODE)
            {
                if (null == mUploadMessage)
                {
                    // PLACE_PICKER_REQUEST equals FILECHOOSER_RESULTCODE, so this test holds
                    // whenever the outer one did, and only an Ok result is parsed as a place.
                    if (requestCode == PLACE_PICKER_REQUEST)
                    {
                        if (resultCode == Result.Ok)
                        {
                            GetPlaceFromPicker(intent);
                        }
                    }
                    base.OnActivityResult(requestCode, resultCode, intent);
                    return;
                }
                // A cancel, or a result with no data string, sends null, which the WebView treats
                // as no file picked; either way the callback is answered and cleared.
                Android.Net.Uri[] results = null;
                if (resultCode == Result.Ok && intent != null && intent.DataString != null)
                    results = new Android.Net.Uri[] { Android.Net.Uri.Parse(intent.DataString) };
                mUploadMessage.OnReceiveValue(results);
                mUploadMessage = null;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Turns a place-picker result into a LocationUpdate and asks the user whether to save it.
        /// The picked coordinates are also kept in the static lat and lon.
        /// </summary>
        private void GetPlaceFromPicker(Intent data)
        {
            var place = Android.Gms.Location.Places.UI.PlacePicker.GetPlace(this, data);

            lat = Convert.ToDouble(place?.LatLng.Latitude);
            lon = Convert.ToDouble(place?.LatLng.Longitude);

            Geocoder geo = new Geocoder(this);

            // Only one geocoder result is requested; with none, the three parts stay null.
            IList<Address> addressList = geo.GetFromLocation(place.LatLng.Latitude, place.LatLng.Longitude, 1);

            string country = addressList.FirstOrDefault()?.CountryName;
            string admin = addressList.FirstOrDefault()?.AdminArea;
            string locality = addressList.FirstOrDefault()?.Locality;
            // Unlike the geocoder parts below, the formatted address is not replaced by "-" when
            // missing, so Area and the dialog text may be empty.
            string address = place?.AddressFormatted?.ToString();
            if (String.IsNullOrEmpty(country))
            {
                country = "-";
            }
            if (String.IsNullOrEmpty(admin))
            {
                admin = "-";
            }
            if (String.IsNullOrEmpty(locality))
            {
                locality = "-";
            }
            // StudioUniqueId ties the update to the current profile; City, State and Country come
            // from the first geocoder result or "-".
            var Lu = new LocationUpdate()
            {

                Area = address,
                City = locality,
                Country = country,
                latitude = lat,
                longitude = lon,
                State = admin,
                UniqueId = CurrentProfile.StudioUniqueId

            };
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            var alertDialog = alert.Create();
            alertDialog.SetTitle("Location");
            alertDialog.SetMessage("Do You Want to Save the address?  \n\n Address: " + address + "");
            // Save posts the update; the dialog has no other effect on the page until the post
            // completes.
            alertDialog.SetButton("Save", (c, ev) =>
            {
                // After 1000 ms the network call runs on a pool thread; once it has answered, the
                // WebView is reloaded on the UI thread.
                new Handler().PostDelayed(() => Task.Run(() =>
                {
                    var locationJson = JSON.JsonSerializer(Lu);
                    var responseJson = APIFuctions.makePostRequest(root.URl + root.LocationUpdateAPI, locationJson);
                    var response = JSON.JsonDeserialize<Locationesponse>(responseJson);
                }).ContinueWith(t => RunOnUiThread(() =>
                {
                    // The chrome client is rebuilt with the same chooser logic as in OnCreate, so
                    // file uploads still reach mUploadMessage after the reload.
                    var wvcc = new SmarterWebChromeClient(uploadMsg =>
                    {
                        mUploadMessage = uploadMsg;
                        var imageTakeIntent = new Intent(MediaStore.ActionImageCapture);

                        Java.IO.File imageStorageDir = null;

                        if (imageStorageDir != null)
                        {
                            imageTakeIntent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(imageStorageDir));
                        }
                        else
                            imageTakeIntent = null;

                        var fileIntent = new Intent(Intent.ActionGetContent);
                        fileIntent.AddCategory(Intent.CategoryOpenable);
                        fileIntent.SetType("image/*");
                        Intent[] intentArray;
                        if (imageTakeIntent != null)
                            intentArray = new[] { imageTakeIntent };
                        else
                            intentArray = new Intent[0];

                        var chooserIntent = new Intent(Intent.ActionChooser);
                        chooserIntent.PutExtra(Intent.ExtraIntent, fileIntent);
                        chooserIntent.PutExtra(Intent.ExtraTitle, "Choisir une photo");
                        chooserIntent.PutExtra(Intent.ExtraInitialIntents, intentArray);

                        StartActivityForResult(chooserIntent, FILECHOOSER_RESULTCODE);
                    });
                    webview = FindViewById<WebView>(Resource.Id.webview);
                    webview.SetWebViewClient(new WebViewClient());
                    webview.Settings.JavaScriptEnabled = true;
                    webview.SetWebChromeClient(wvcc);

                    webview.LoadUrl(root.URl + "MobileApplication/MainLayout?MainLayoutid=" + CurrentProfile.StudioUniqueId);

                    webview.SetWebViewClient(new webviewClient(this));
                }), TaskContinuationOptions.OnlyOnRanToCompletion), 1000);
            });
            // Cancel closes the dialog without posting; the picked coordinates stay in lat and
            // lon.
            alertDialog.SetButton2("CANCEL", (c, ev) =>
            {

                return;
            });
            alertDialog.Show();

        }
        /// <summary>
        /// Back is confirmed first: Yes runs the normal back behaviour, which leaves this activity,
        /// while No just closes the dialog.
        /// </summary>
        public override void OnBackPressed()
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            var alertDialog = alert.Create();
            alertDialog.SetTitle("Exit");
            alertDialog.SetMessage("Do you want to Exit? Y/N");
            alertDialog.SetIcon(Resource.Drawable.wstudio);
            alertDialog.SetButton("Yes", (c, ev) =>
            {
                base.OnBackPressed();
            });
            alertDialog.SetButton2("No", (c, ev) =>
            {
                return;

            });
            alertDialog.Show();
        }
    }
}
