/*
 * Lets the user pick one image and preview it, then uploads it to the private gallery. The file
 * name is read from the picked image's media path. On Upload, after a short delay, the image is
 * re-encoded as JPEG, base64-encoded and posted with the current profile's id and type. The
 * server's message is shown and the gallery WebView reloaded. The url field links the pick to the
 * upload, and the progress field links the upload click to the async result.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using Android.Provider;
using Android.Graphics;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using System;
using System.Threading.Tasks;
using Android.Webkit;
using Fentevex.Model;
using Fentevex.Models;
using Android.Support.V7.App;

namespace Fentevex.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/Theme.DesignDemo")]
    public class PrivateGalleryUploadActivity : AppCompatActivity
    {
        Button btnUpload;
        Button btnChoose;
        ImageView Iv;
        /// <summary>
        /// Request code that links BtnChoose_Click to the matching branch in OnActivityResult.
        /// </summary>
        public static readonly int PickImageId = 1000;
        /// <summary>
        /// Picked image URI; null until a pick succeeds, and the upload button refuses to run while
        /// it is null.
        /// </summary>
        public Android.Net.Uri url;
        WebView GalleryPhotoCountWebview;
        string Path;
        int SelectedImage;
        /// <summary>
        /// Name part of the picked file's path, sent as PrivategalleryImageName.
        /// </summary>
        string ImageFileName;
        /// <summary>
        /// Spinner created per upload click and dismissed by the async result or failure handler.
        /// </summary>
        private ProgressDialog progress;
        private int ProgressStatus;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.uploadpg);
            var toobar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toobar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetHomeButtonEnabled(true);
            btnChoose = (Android.Widget.Button)FindViewById(Resource.Id.buttonLoadPicture);
            btnUpload = (Android.Widget.Button)FindViewById(Resource.Id.buttonUploadPicture);
            Iv = (ImageView)FindViewById(Resource.Id.ivMobilePicture);
            this.btnChoose.Click += BtnChoose_Click;
            this.btnUpload.Click += BtnUpload_Click;
            LoadPrivateGalleryPage();
        }
        public void LoadPrivateGalleryPage()
        {
            try
            {
                // Every "IDD" in root.PrivateGalleryUrl becomes the current StudioUniqueId; this
                // method also runs again after each successful upload to refresh the page.
                var PagePath = root.PrivateGalleryUrl.Replace("IDD", MainActivity.CurrentProfile.StudioUniqueId);
                GalleryPhotoCountWebview = (WebView)this.FindViewById(Resource.Id.WVprivate);
                GalleryPhotoCountWebview.Settings.DomStorageEnabled = true;
                GalleryPhotoCountWebview.Settings.SetEnableSmoothTransition(true);
                GalleryPhotoCountWebview.Settings.SetAppCacheEnabled(true);
                GalleryPhotoCountWebview.Settings.SetAppCachePath(this.CacheDir.ToString());
                GalleryPhotoCountWebview.Settings.JavaScriptEnabled = true;
                GalleryPhotoCountWebview.Settings.LoadWithOverviewMode = true;
                GalleryPhotoCountWebview.Settings.AllowFileAccess = true;
                GalleryPhotoCountWebview.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
                GalleryPhotoCountWebview.LoadUrl(root.URl + PagePath);
                GalleryPhotoCountWebview.SetWebViewClient(new webviewClient(this));
            }
            catch(System.Exception e)
            {

            }


        }
        private void BtnUpload_Click(object sender, EventArgs e)
        {
            try
            {
                // With nothing picked, only a toast is shown and no spinner is created.
                if (url == null)
                {
                    Android.Widget.Toast.MakeText(this, "Please choose current gallery image!", ToastLength.Long).Show();
                }
                else
                {
                    this.progress = new ProgressDialog(this);
                    this.progress.Indeterminate = true;
                    this.progress.SetProgressStyle(ProgressDialogStyle.Spinner);
                    this.progress.SetMessage("Please wait..");
                    this.progress.SetCancelable(false);
                    this.progress.Max = 100;
                    this.progress.Show();
                    this.ProgressStatus = 0;

                    // The work is posted to a Handler on the UI thread and runs after 2000 ms,
                    // while the spinner is showing.
                    new Handler().PostDelayed(() =>
                    {
                        // Without read permission, the spinner is dismissed and no upload
                        // happens.
                        if (this.CheckSelfPermission(Android.Manifest.Permission.ReadExternalStorage) != Android.Content.PM.Permission.Granted)
                        {
                            this.progress.Dismiss();
                            return;
                        }

                        var Fromphoto = MasterFunction.convertImageToByte(url, this);

                        // The bitmap is recompressed as JPEG at quality 100 into memory.
                        // Base64Flags.Default wraps the encoded text in lines.
                        var convertedBitmap = MasterFunction.NGetBitmap(url, this);

                        System.IO.MemoryStream ms = new System.IO.MemoryStream();
                        convertedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                        // Convert the image to byte[]
                        byte[] bmpInByte = ms.ToArray();
                        var base64Image = Base64.EncodeToString(bmpInByte, Base64Flags.Default);

                        // The last argument (1) is not used by UploadPrivateGalleryImages, which
                        // reloads the page once the server has answered.
                        UploadPrivateGalleryImages(base64Image, ImageFileName, 1);
                    }, 2000);
                }
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Handles the image pick: keeps the URI, previews it and derives the file name from the
        /// MediaStore data column.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            try
            {

                if (requestCode == PickImageId)
                {
                    if ((resultCode == Result.Ok))
                    {
                        // url and the preview are set before the path lookup, so if the lookup
                        // throws, url holds the new image while ImageFileName keeps its earlier
                        // value.
                        url = data.Data;
                        Iv.SetImageURI(url);

                        string[] filepath = { Android.Provider.MediaStore.Images.Media.InterfaceConsts.Data };
                        Android.Database.ICursor cursor = this.ContentResolver.Query(url, filepath, null, null, null);
                        cursor.MoveToFirst();
                        int columnindex = cursor.GetColumnIndex(filepath[0]);
                        Path = cursor.GetString(columnindex);
                        cursor.Close();
                        // The name is taken after the last "/": "/sdcard/DCIM/a.jpg" gives
                        // "a.jpg", and a path without "/" is kept whole because LastIndexOf
                        // returns -1.
                        Path = Path.Substring(Path.LastIndexOf("/") + 1);
                        ImageFileName = Path;

                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception in the pick handling, including a null path, shows this same fixed
                // message.
                Toast.MakeText(this, "Image width and height is too large please set your gallery through Website. thank you.. ", ToastLength.Long).Show();

            }
        }


        /// <summary>
        /// Posts one image to the gallery API, shows the server message and reloads the page; a
        /// failure dismisses the spinner and shows its message.
        /// </summary>
        public void UploadPrivateGalleryImages(string Base64Image, string FileName, int Posi)
        {
            try
            {
                // The payload carries the image text, the file name and the profile's
                // StudioUniqueId and Type, all read on the calling thread.
                var upload = new PrivateGalleryUpload()
                {
                    Base64String = Base64Image,
                    PrivategalleryImageName = FileName,
                    UniqueId = MainActivity.CurrentProfile.StudioUniqueId,
                    UType = MainActivity.CurrentProfile.Type

                };

                // The POST runs on a pool thread; the toast, the dismiss and the reload run back
                // on the UI thread.
                Task.Run(() =>
                {
                    var jsonobj = JSON.JsonSerializer(upload);
                    var response = APIFuctions.makePostRequest(root.URl + root.APIPrivateGalleryUpdate, jsonobj);

                    var obj = JSON.JsonDeserialize<GalleryResponse>(response);
                    this.RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, obj.Message, ToastLength.Long).Show();

                        this.progress.Dismiss();
                        LoadPrivateGalleryPage();
                    });
                }).ContinueWith(t => this.RunOnUiThread(() =>
                {
                    Toast.MakeText(this, t.Exception.InnerException.Message, ToastLength.Long).Show();
                    this.progress.Dismiss();
                }), TaskContinuationOptions.OnlyOnFaulted);
            }
            catch (Exception e)
            {
                Toast.MakeText(this, e.Message, ToastLength.Long).Show();
                this.progress.Dismiss();
            }
        }
        private void BtnChoose_Click(object sender, EventArgs e)
        {
            try
            {
                // ACTION_PICK limited to images; the result returns under PickImageId.
                var imageIntent = new Intent(
                 Intent.ActionPick);
                imageIntent.SetType("image/*");
                StartActivityForResult(
                    imageIntent, PickImageId);

            }
            catch (Exception ex)
            {

            }
        }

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
    /// <summary>
    /// Upload payload serialized by UploadPrivateGalleryImages; Base64String holds the JPEG bytes
    /// as base64 text.
    /// </summary>
    public class PrivateGalleryUpload
    {
        public string Base64String { get; set; }
        public string UniqueId { get; set; }
        public string UType { get; set; }
        public string PrivategalleryImageName { get; set; }
    }
}
