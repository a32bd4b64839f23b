/*
 * Lets the studio view and replace its logo. On creation, a spinner covers a one-second-delayed
 * fetch of the main-page properties, and the logo they name is downloaded and shown. The choose
 * button opens the image picker. OnActivityResult previews the pick and stores its Uri in uri and
 * its bare file name in ImageFileName. The upload button waits two seconds, re-encodes the image
 * as JPEG Base64 on the UI thread, and posts it with the profile's type and StudioUniqueId. It
 * then shows the server's message.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.IO;
using Java.Net;
using Fentevex.Models;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Fentevex.Activities
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/Theme.DesignDemo")]
    public class LogoActivity : AppCompatActivity
    {
        /// <summary>
        /// Request code for the image picker; OnActivityResult ignores results that carry any other
        /// code.
        /// </summary>
        public static readonly int PickImageId = 1000;
        private ImageView _imageView;
        public static Context c;
        /// <summary>
        /// Content Uri of the last successful pick; it stays null until then, and BtnUpload_Click
        /// checks for that.
        /// </summary>
        public Android.Net.Uri uri;
        private int column_index;
        /// <summary>
        /// MediaStore path of the pick, cut down to its file name in OnActivityResult.
        /// </summary>
        private string picturePath;
        private string ImageFileName;

        private ProgressDialog progress;
        private int ProgressStatus;
  
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Create your application here
            SetContentView(Resource.Layout.Logo);

            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetHomeButtonEnabled(true);


            _imageView = FindViewById<ImageView>(Resource.Id.imageView);
            Button btnimage = FindViewById<Button>(Resource.Id.btnimage);
            Button btnupload = FindViewById<Button>(Resource.Id.btnupload);
            btnimage.Click += ButtonOnClick;
            btnupload.Click += BtnUpload_Click;

            progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
            progress.SetMessage("Please wait..");
            progress.SetCancelable(false);
            progress.Max = 100;
            progress.Show();
            ProgressStatus = 0;
            // The Handler is created on the UI thread, so the delayed callback runs there and only
            // hands the fetch to Task.Run.
            Handler h = new Handler();
            // After one second the fetch runs on a pool thread, and the logo is set and the spinner
            // dismissed back on the UI thread. This also refreshes the shared
            // MainActivity.MainPageVal.
            h.PostDelayed(() =>
            {
                Task.Run(() =>
                {
                    MainActivity.MainPageVal = GetMainPageProperties.MainPageresponse();
                    if (MainActivity.MainPageVal?.Value != null)
                    {
                        // The logo value is a path relative to root.URl.
                        Bitmap Logo = MasterFunction.GetImageBitmapFromUrl(root.URl + MainActivity.MainPageVal.Value.logo);
                        RunOnUiThread(() => _imageView.SetImageBitmap(Logo));
                    }

                    RunOnUiThread(() => progress.Dismiss());
                });
            }, 1000);
        }
        /// <summary>
        /// Checks that a logo was picked, shows a new spinner, and after two seconds encodes and
        /// posts the image to root.APILogo.
        /// </summary>
        private void BtnUpload_Click(object sender, EventArgs e)
        {
            try
            {
                

                // Before any pick, uri is null, so the upload stops here with a prompt.
                if (uri == null)
                {
                    Toast.MakeText(this, "Please Choose Logo First!", ToastLength.Long).Show();
                    return;
                }
                // A new dialog replaces progress, so the Dismiss calls below close this one.
                progress = new ProgressDialog(this);
                progress.Indeterminate = true;
                progress.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
                progress.SetMessage("Please wait..");
                progress.SetCancelable(false);
                progress.Max = 100;
                progress.Show();
                ProgressStatus = 0;
                Handler h = new Handler();
                // The delayed callback runs on the UI thread, so the decoding and Base64 encoding
                // below happen there; only the POST moves to a pool thread.
                h.PostDelayed(() =>
                {
                   byte[] Values = MasterFunction.convertImageToByte(uri,this);

                    Bitmap ImgBitmap = MasterFunction.NGetBitmap(uri, this);
                    var stream = new System.IO.MemoryStream();
                    // Re-encodes as JPEG at quality 100; Android's Default Base64 flag then wraps
                    // the text with line breaks.
                    ImgBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                    byte[] array = stream.ToArray();
                    string Base64 = Android.Util.Base64.EncodeToString(array, Android.Util.Base64Flags.Default);

                    // LogoUrl carries the Base64 image itself, and ImageName is the file name from
                    // the last pick.
                    UploadLogo Logowrap = new UploadLogo
                    {
                        LogoUrl = Base64,
                        UType = MainActivity.CurrentProfile.Type,
                        UniqueId = MainActivity.CurrentProfile.StudioUniqueId,
                        ImageName=ImageFileName
                    };
                    // The POST runs on a pool thread; the toast and the dismiss run back on the UI
                    // thread, and so does a failure's message.
                    Task.Run(() =>
                    {
                        string Payload = Model.JSON.JsonSerializer<UploadLogo>(Logowrap);
                        string uploadResponse = APIFuctions.makePostRequest(root.URl + root.APILogo, Payload);
                        LogoResponse DeserializedData = Model.JSON.JsonDeserialize<LogoResponse>(uploadResponse);
                        RunOnUiThread(() =>
                        {
                            Toast.MakeText(this, DeserializedData.Message, ToastLength.Long).Show();
                            progress.Dismiss();
                        });
                    }).ContinueWith(t => RunOnUiThread(() =>
                    {
                        // Reached only when the posting task faults. It shows the first inner
                        // exception's message and closes the spinner.
                        Toast.MakeText(this, t.Exception.InnerException.Message, ToastLength.Long).Show();
                        progress.Dismiss();
                    }), TaskContinuationOptions.OnlyOnFaulted);
                }, 2000);
            }
            catch (Exception Ec)
            {
            }

        }
        /// <summary>
        /// Opens the system picker filtered to image types; the result returns through
        /// OnActivityResult with PickImageId.
        /// </summary>
        private void ButtonOnClick(object sender, EventArgs eventArgs)
        {
            Intent intent = new Intent(Intent.ActionPick);
            intent.SetType("image/*");
            StartActivityForResult(intent, PickImageId);
        }
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            try
            {
                // Cancelling the picker gives a result other than Ok, which leaves uri,
                // ImageFileName and the preview unchanged.
                if (requestCode == PickImageId && resultCode == Result.Ok)
                {
                    uri = data.Data;
                    

                    // The preview appears at once; the server keeps the old logo until the upload
                    // button is pressed.
                    _imageView.SetImageURI(uri);

                    string[] filePathColumn = { MediaStore.MediaColumns.Data };
                    // Queries the MediaStore Data column, a file path, only to take the file name
                    // from it; only the first row is read.
                    ICursor cursor = ContentResolver.Query(uri, filePathColumn, null, null, null);
                    cursor.MoveToFirst();

                    int columnIndex = cursor.GetColumnIndex(filePathColumn[0]);
                    picturePath = cursor.GetString(columnIndex);
                    cursor.Close();
                    // Keeps the text after the last slash; for example, /sdcard/DCIM/logo.png
                    // gives logo.png. With no slash, the whole string is kept.
                    picturePath = picturePath.Substring(picturePath.LastIndexOf("/") + 1);
                    ImageFileName = picturePath;

                }
            }
            catch (Exception e)
            {
                // Any exception in the block above ends here with this fixed message, whatever its
                // cause.
                Toast.MakeText(this, "Image width and height is too large please set your gallery through Website. thank you.. ",
                    ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// The toolbar's home arrow closes this screen; every other item goes to the base class.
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
    /// <summary>
    /// Body of the logo POST; despite its name, LogoUrl holds the Base64 image, not a URL.
    /// </summary>
    public class UploadLogo
    {
        public string LogoUrl { get; set; }
        public string UniqueId { get; set; }
        public string UType { get; set; }
        public string ImageName { get; set; }
    }
    /// <summary>
    /// Reply to the logo upload. Only Message, inherited from Response, is read.
    /// </summary>
    public class LogoResponse : Response
    {
        public string Value { get; set; }
    }
}
