/*
 * Holds the site's base URL and relative endpoint paths, simple phone and e-mail checks, the
 * shared API response shape, and the WebViewClient that drives the embedded pages. webviewClient
 * reads MobileApplication.CurrentProfile to fill tokens in URLs. When a page navigates to a
 * matching URL, it performs native actions such as logout, share, place picking, e-mail, dialing
 * and login. Login stores a profile through ProfileDB and sets MobileApplication.CurrentProfile,
 * while logout deletes the stored default profile and clears MainActivity.CurrentProfile. The
 * progress dialogs that MobileApplication and LoginActivity show are dismissed here when a page
 * finishes, keyed on their static start flags.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Runtime;
using Android.Widget;

using Plugin.Messaging;


using System;
using Android.Webkit;
using Android.Graphics;
using Android.Gms.Location.Places.UI;
using Android.Gms.Location.Places;
using Android.Gms.Location;
using Fentevex.Activities;
using Fentevex.DB;
using Fentevex.Models;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Net;
using Android.Media;

namespace Fentevex
{
    /// <summary>
    /// Endpoint paths are relative and are appended to URl by callers. Tokens such as IDD, StudioId
    /// and Stype are swapped with string.Replace before use, as GetMainPageProperties does with
    /// WholePageStudioEditor.
    /// </summary>
    class root
    {
        internal static string URl = "https://www.studiodirectory.example/";
        internal static string JsonHeaderAJ = "application/json";
        internal static string SplashUrl = "AndroidMobile/Splash";
        internal static string SearchStudiosEditorCreations = "AndroidMobile/SearchResult";
        internal static string Editor = "AndroidMobile/SearchEditor";
        internal static string PhotoCreation = "AndroidMobile/SearchCreation";
        internal static string ApiEnquiry = "api/MobileUsers/CustomerEnquiry";
        internal static string APIPrivateGallery = "api/MobileUsers/PrivateGallary";
        internal static string APILogin = "api/MobileUsers/Login";
        internal static string APIRegister = "api/MobileUsers/Register";
        internal static string DashboardUrl = "AndroidMobile/Dashboard?Uid=StudioId&Type=Stype";
        internal static string ProjectAssign = "AndroidMobile/ListSEC";
        internal static string APILogo = "api/MobileUsers/UploadLogoFromMobile";
        internal static string APISliders = "api/MobileUsers/UploadSliders";
        internal static string mainpageEditinfoUrl = "androidmobile/UpdateMainInformation?UniqueId=IDD";
        internal static string ProjectListUrl = "androidmobile/MyProjectList?UniqueId=IDD";
        internal static string ProjectListEditorUrl = "androidmobile/ProjectUpdate_Editor?UniqueId=IDD";
        internal static string EnquiresUrl = "androidmobile/Enquiries?UniqueId=IDD";
        internal static string ProjectReportUrl = "androidmobile/ProjectReport?UniqueId=IDD";
        internal static string EmailsUrl = "androidmobile/Emails?UniqueId=IDD";
        internal static string ContactUsUrl = "androidmobile/ContactUs?UniqueId=IDD";
        internal static string TCUrl = "androidmobile/TC?UniqueId=IDD";
        internal static string FAQUrl = "androidmobile/FAQ?UniqueId=IDD";
        internal static string PPUrl = "androidmobile/PP?UniqueId=IDD";
        internal static string ConfigurationUrl = "androidmobile/Configuration?UniqueId=IDD";
        internal static string APIGallery = "api/MobileUsers/MobileGallery";
        internal static string APIPrivateGalleryUpdate = "api/MobileUsers/PrivateGalleryUpload";
        internal static string PrivateGalleryUrl = "androidmobile/MobilePrivateGallery?UniqueId=IDD";
        internal static string WholePageStudioEditor = "api/MobileUsers/WholeInfoEditorOrStudio?UniqueID=IDD";
        internal static string StudioDashboardSearchStudio = "/AndroidMobile/SearchStudio?Sid=IDD";
        internal static string StudioServices = "AndroidMobile/services?UniqueID=IDD";

        internal static string LocationUpdateAPI = "api/MobileUsers/UpdateLocation";
        internal static string ShareLink = "default/Fentevex_Studios?UniqueId=IDD";

        /// <summary>
        /// Accepts exactly ten digits whose first digit is 5 to 9, with nothing else around them.
        /// "9876543210" passes, while "4876543210", "+919876543210" and "98765 43210" fail. A null
        /// argument makes Regex.Match throw ArgumentNullException.
        /// </summary>
        public static bool validateMobile(string mobileNo)
        {
            bool isMobileValid = false;
            Regex regMobile = new Regex(@"^([5-9]{1})([0-9]{9})$");
            isMobileValid = regMobile.Match(mobileNo).Success;
            return isMobileValid;
        }


        public static bool validateEmail(string EmailAddress)
        {
            bool isEmailValid = false;
            Regex regEmail = new Regex(@"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
            isEmailValid = regEmail.Match(EmailAddress).Success;
            return isEmailValid;
        }

    }

    /// <summary>
    /// Common status fields shared by the API replies; LoginResponse, RegisterResponse and
    /// GetMainPageDetailsResponse add a Value payload on top.
    /// </summary>
    public class Response
    {
        public string Status { get; set; }
        public string ResponseType{get;set;}
        public string Message{get;set;}
        public int ResponseCode{get;set;}
    }

    public class DeviceID
    {
        public static string getDeviceId(Context context)
        {
            string deviceId;
            // Reads the platform's ANDROID_ID secure setting through the given context's
            // ContentResolver.
            deviceId = Android.Provider.Settings.Secure.GetString(context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            return deviceId;
        }
    }
    
    /// <summary>
    /// Intercepts every navigation in the embedded pages. It swaps placeholder tokens in URLs on
    /// the site's own host for the current profile's StudioUniqueId or Type, and handles action
    /// URLs natively. Matching is a case-sensitive substring test on the whole URL, and only the
    /// first matching branch runs.
    /// </summary>
    class webviewClient : WebViewClient
    {

        /// <summary>
        /// Set by the constructor and used for every intent, toast, dialog and database call this
        /// client makes.
        /// </summary>
        public Activity mActivity;
        /// <summary>
        /// Set when a new navigation starts before the current page finished, so the next
        /// OnPageFinished belongs to an intermediate page.
        /// </summary>
        private bool redirect;
        private static readonly int PLACE_PICKER_REQUEST = 1;
        /// <summary>
        /// Starts true; OnPageStarted and each explicit LoadUrl set it false, and OnPageFinished
        /// sets it back only when no redirect was recorded.
        /// </summary>
        private bool loadingFinished = true;

        /// <summary>
        /// Static, so the last picked coordinates are shared by every instance of this client.
        /// </summary>
        public static double lat;
        public static double lon;

        Android.App.ProgressDialog progress;

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {

            // Recording the redirect keeps the intermediate page's OnPageFinished from marking
            // loading as done.
            if (!loadingFinished)
            {
                redirect = true;
            }

            if (url.Contains("ConfigId") && IsSiteUrl(url))
            {
                url = url.Replace("ConfigId", Fentevex.Activities.MobileApplication.CurrentProfile.StudioUniqueId);
            }
            else if (url.Contains("LogoId") && IsSiteUrl(url))
            {
                url = url.Replace("LogoId", Fentevex.Activities.MobileApplication.CurrentProfile.StudioUniqueId);
                url = url.Replace("LogoType", Fentevex.Activities.MobileApplication.CurrentProfile.Type);
            }
            else if (url.Contains("SliderId") && IsSiteUrl(url))
            {
                url = url.Replace("SliderId", Fentevex.Activities.MobileApplication.CurrentProfile.StudioUniqueId);
                url = url.Replace("SliderType", Fentevex.Activities.MobileApplication.CurrentProfile.Type);
            }
            else if (url.Contains("Logout"))
            {
                // Deletes the stored default profile and clears the static profile, then restarts
                // MobileApplication. This branch has no host check, so any URL containing "Logout"
                // triggers it.
                ProfileDB pdb = new ProfileDB(mActivity.ApplicationContext);
                Profile pro = pdb.getDefault();
                pdb.delete(pro);
                MainActivity.CurrentProfile = null;
                Intent logIntent = new Intent(mActivity, typeof(Activities.MobileApplication));
                Toast.MakeText(mActivity, "You are logged out!", ToastLength.Short).Show();
                mActivity.StartActivity(logIntent);
            }
            else if (url.Contains("Share"))
            {
                Intent sharingIntent = new Intent();
                sharingIntent.SetAction(Intent.ActionSend);
                // Encryption.Encrypt output is URL-encoded so it can sit in the ShareLink query
                // string in place of IDD.
                String encryptedId = System.Net.WebUtility.UrlEncode(Encryption.Encrypt(MobileApplication.CurrentProfile.StudioUniqueId, true));
                string shareLink = root.URl + root.ShareLink.Replace("IDD", encryptedId);
                sharingIntent.PutExtra(Intent.ExtraText, shareLink);
                sharingIntent.SetType("text/plain");
                mActivity.StartActivity(Intent.CreateChooser(sharingIntent, "Share via"));
            }
            else if (url.Contains("EnquiresId") && IsSiteUrl(url))
            {
                // Only the separate "EId" token is swapped; the word "EnquiresId" that selects
                // this branch is left as it is.
                url = url.Replace("EId", Fentevex.Activities.MobileApplication.CurrentProfile.StudioUniqueId);
            }
            else if(url.Contains("Location"))
            {
                PlacePicker.IntentBuilder builder = new PlacePicker.IntentBuilder();
                // The picked place comes back through the activity's OnActivityResult with request
                // code PLACE_PICKER_REQUEST, not through this method.
                mActivity.StartActivityForResult(builder.Build(mActivity), PLACE_PICKER_REQUEST);
            }
            else if(url.Contains("MainLayoutid") && IsSiteUrl(url))
            {
                url = url.Replace("MLid", Fentevex.Activities.MobileApplication.CurrentProfile.StudioUniqueId);
            }
            else if(url.Contains("GalleryLayout") && IsSiteUrl(url))
            {
                url = url.Replace("Gid", Fentevex.Activities.MobileApplication.CurrentProfile.StudioUniqueId);
                url = url.Replace("Gtype", Fentevex.Activities.MobileApplication.CurrentProfile.Type);
            }
            else if(url.Contains("ServiceLayout") && IsSiteUrl(url))
            {
                url = url.Replace("SLid", Fentevex.Activities.MobileApplication.CurrentProfile.StudioUniqueId);
            }
            else if(url.Contains("PrivateGallery") && IsSiteUrl(url))
            {
                url = url.Replace("Pid", Fentevex.Activities.MobileApplication.CurrentProfile.StudioUniqueId);
                url = url.Replace("Ptype", Fentevex.Activities.MobileApplication.CurrentProfile.Type);
            }
            else if (url.Contains("LeadSMS"))
            {
                var index = url.IndexOf('~');
                string EmailId = url.Substring(index);
                if (!string.IsNullOrEmpty(EmailId))
                {
                    EmailId = EmailId.Substring(1);
                    var email = CrossMessaging.Current.EmailMessenger;
                    if (email.CanSendEmail)
                    {
                        var message = new EmailMessageBuilder().To(EmailId).Build();
                        email.SendEmail(message);
                    }
                }
            }

            else if (url.Contains("LeadCalls"))
            {
                // Same '~' split as LeadSMS: "…LeadCalls~9876543210" dials "9876543210" if the
                // device can place calls.
                var index = url.IndexOf('~');
                string MobileNumber = url.Substring(index);
                if (!string.IsNullOrEmpty(MobileNumber))
                {
                    MobileNumber = MobileNumber.Substring(1);
                    IPhoneCallTask phoneCallTask = CrossMessaging.Current.PhoneDialer;
                    if (phoneCallTask.CanMakePhoneCall)
                    {
                        phoneCallTask.MakePhoneCall(MobileNumber, null);
                    }
                }
            }
            else if (url.Contains("MobileApplicationLogin") && IsSiteUrl(url))
            {
                // The id runs from "&Id=" to the next '&': "?a=1&Id=AB12&b=2" gives "AB12".
                // Without "&Id=", Substring(-1) throws.
                string id = url.Substring(url.IndexOf("&Id="));
                id = id.Substring(4).Split('&')[0];
                
                // The new profile holds only the StudioUniqueId. The profile read back with
                // getDefault becomes MobileApplication.CurrentProfile before MobileApplication
                // restarts. The URL is still loaded at the end of the method.
                ProfileDB profileDB = new ProfileDB(mActivity);
                profileDB.createProfile();
                Profile p = new Profile() { StudioUniqueId = id };
                profileDB.store(p);

                Fentevex.Activities.MobileApplication.CurrentProfile = profileDB.getDefault();
                
                   Intent loginIntent = new Intent(mActivity, typeof(Activities.MobileApplication));
                    mActivity.StartActivity(loginIntent);
            }
            else if(url.Contains("MobileVisitorsApp"))
            {
                // Both this branch and SkipsFormpage open MobileVisitors; the URL is also loaded
                // into this view afterwards.
                Intent mvcintent = new Intent(mActivity, typeof(Activities.MobileVisitors));
                mActivity.StartActivity(mvcintent);
            }
            else if(url.Contains("SkipsFormpage"))
            {
                Intent mvcintent = new Intent(mActivity, typeof(Activities.MobileVisitors));
                mActivity.StartActivity(mvcintent);
            }

            // This test is independent of which branch ran. Any URL containing one of these five
            // words is never loaded here, while all other URLs, rewritten or not, are loaded
            // explicitly.
            if(!url.Contains("Logout") && !url.Contains("Share") && !url.Contains("Location") && !url.Contains("LeadSMS") && !url.Contains("LeadCalls"))
            {
                loadingFinished = false;
                view.LoadUrl(url);
            }
            // Returning true stops the WebView from loading the original URL itself, so only the
            // LoadUrl above, with the rewritten URL, takes effect.
            return true;
        }

        private static bool IsSiteUrl(string url)
        {
            Uri target;
            Uri site;
            return Uri.TryCreate(url, UriKind.Absolute, out target)
                && Uri.TryCreate(root.URl, UriKind.Absolute, out site)
                && string.Equals(target.Scheme, site.Scheme, StringComparison.OrdinalIgnoreCase)
                && string.Equals(target.Host, site.Host, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reverse-geocodes the picked place to country, state and city, puts "-" in place of each
        /// empty or null part, and posts the result to UpdateLocation. A null place, or a geocoder
        /// that returns no address, throws at addresses[0].
        /// </summary>
        private void GetPlaceFromPicker(Intent data)
        {
            IPlace place = PlacePicker.GetPlace(mActivity, data);
            // Because the place is read with ?., a null place would give 0 here, but the geocoder
            // call on the next line still reads place directly.
            lat = Convert.ToDouble(place?.LatLng.Latitude);
            lon = Convert.ToDouble(place?.LatLng.Longitude);
            Geocoder geo = new Geocoder(mActivity);
            IList<Android.Locations.Address> addresses = geo.GetFromLocation(place.LatLng.Latitude, place.LatLng.Longitude, 1);
            string CountryName = addresses[0].CountryName;
            string State = addresses[0].AdminArea;
            string City = addresses[0].Locality;
            // Area is taken as formatted, with no "-" replacement, unlike the three geocoded
            // parts.
            string Area = place?.AddressFormatted.ToString();
            if (CountryName == "" || CountryName == null)
            {
                CountryName = "-";
            }
            if(State == "" || State == null)
            {
                State = "-";
            }
            if(City == "" || City == null)
            {
                City = "-";
            }
            // The id comes from MainActivity.CurrentProfile, not from
            // MobileApplication.CurrentProfile, which the URL rewriting uses.
            LocationUpdate LU = new LocationUpdate() { Area = Area, City = City, Country = CountryName, latitude = lat, longitude = lon, State = State, UniqueId = MainActivity.CurrentProfile.StudioUniqueId };
            string jsonparam = Model.JSON.JsonSerializer<LocationUpdate>(LU);
            string jsonresponse = Fentevex.Models.APIFuctions.makePostRequest(root.URl + root.LocationUpdateAPI, jsonparam);
            // makePostRequest and JsonDeserialize both throw on network errors or a body that is
            // not valid JSON for Locationesponse, and nothing here catches them.
            Locationesponse jsondeserializeresponse = Model.JSON.JsonDeserialize<Locationesponse>(jsonresponse);
                       
        }

        public webviewClient(Activity mActivity )
        {
            this.mActivity = mActivity;
        }
        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            // Any page start counts as unfinished, so a navigation arriving before OnPageFinished
            // is treated as a redirect.
            loadingFinished = false;
            base.OnPageStarted(view, url, favicon);
        }
        public override void OnPageFinished(WebView view, string url)
        {
            // The start flags are reset to 0, so only the first page finish after a dialog was
            // shown dismisses it.
            if (MobileApplication.start == 1)
            {
                if (MobileApplication.progress.IsShowing)
                {
                    MobileApplication.progress.Dismiss();
                }
                MobileApplication.start = 0;
            }
            if (LoginActivity.start == 1)
            {
                if (LoginActivity.progress.IsShowing)
                {
                    LoginActivity.progress.Dismiss();
                }
                LoginActivity.start = 0;
            }
            mActivity.RunOnUiThread(() => { });

            // After a redirect, this finish belongs to the intermediate page: the flag is cleared
            // and loadingFinished stays false until the final page finishes.
            if (!redirect)
            {
                loadingFinished = true;
            }
            else
            {
                redirect = false;
            }
            base.OnPageFinished(view, url);
        }
        public override void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl)
        {

            base.OnReceivedError(view, errorCode, description, failingUrl);
        }

        [Java.Interop.Export("openFileChooser")]
        public void openFileChooser(MediaRouter.VolumeCallback uploadMsg, Java.Lang.String acceptType)
        {
        }

        /// <summary>
        /// Exported to Java under the name openFileChooser. It opens a chooser for openable image
        /// content with request code 0, and the result arrives through the activity's
        /// OnActivityResult.
        /// </summary>
        [Java.Interop.Export("openFileChooser")]
        public void openFileChooser(IValueCallback uploadMsg, Java.Lang.String acceptType, Java.Lang.String capture)
        {
            Intent i = new Intent(Intent.ActionGetContent);
            i.AddCategory(Intent.CategoryOpenable);
            i.SetType("image/*");
            int FILECHOOSER_RESULTCODE = 0;
            mActivity.StartActivityForResult(Intent.CreateChooser(i, "File Chooser"), FILECHOOSER_RESULTCODE);
        }
    }
}
