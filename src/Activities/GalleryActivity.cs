/*
 * Lets the signed-in studio view and replace seven gallery images. On creation it shows a spinner,
 * fetches the main-page properties, and draws each of the seven remote gallery images into its
 * ImageView. Each slot has two buttons. The select button records that slot's ImageView in ValIv
 * and opens the system image picker. The upload button sends the last picked image under that
 * slot's number. OnActivityResult links the two: it stores the picked content Uri in url and the
 * bare file name in ImageFileName, and UploadImage and UploadGalleryImages read both later.
 */
using System;
using Android.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.OS;
using Fentevex.Models;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Database;
using Android.Provider;
using Android.Runtime;
using Java.IO;
using Java.Net;
using Java.Text;
using Java.Util;
using Fentevex.Activities;
using Fentevex.Model;
using Uri = Android.Net.Uri;

namespace Fentevex.Activities
{
    /// <summary>
    /// Portrait only, so rotation does not recreate the activity while a fetch or upload is
    /// running. The home arrow set up below is handled in OnOptionsItemSelected.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,Theme = "@style/Theme.DesignDemo")]
    public class GalleryActivity : AppCompatActivity
    {
        /// <summary>
        /// Request code passed to StartActivityForResult in SelectImage; OnActivityResult ignores
        /// results that carry any other code.
        /// </summary>
        public static readonly int PickImageId = 1000;
        /// <summary>
        /// Select buttons for slots one to seven; each is paired with the ImageView and upload
        /// button of the same number.
        /// </summary>
        private Button btns1;
        private Button btns2;
        private Button btns3;
        private Button btns4;
        private Button btns5;
        private Button btns6;
        private Button btns7;
        /// <summary>
        /// Slots that show the server's gallery images and, after a pick, the locally chosen image.
        /// </summary>
        private ImageView Iv1;
        private ImageView Iv2;
        private ImageView Iv3;
        private ImageView Iv4;
        private ImageView Iv5;
        private ImageView Iv6;
        private ImageView Iv7;
        /// <summary>
        /// The slot that the next picker result is drawn into. Each Btns handler sets it just
        /// before SelectImage, and it stays null until a select button is pressed.
        /// </summary>
        private ImageView ValIv;
        /// <summary>
        /// Upload buttons; each passes its own number, 1 to 7, as the slot position.
        /// </summary>
        private Button btnu1;
        private Button btnu2;
        private Button btnu3;
        private Button btnu4;
        private Button btnu5;
        private Button btnu6;
        private Button btnu7;
        /// <summary>
        /// Content Uri of the last successful pick, shared by all seven upload buttons. Any upload
        /// button sends whichever image was picked last, whatever slot it was picked for. It is
        /// null until a pick succeeds, and UploadImage stops with a prompt while it is null.
        /// </summary>
        public Uri url;
        /// <summary>
        /// Holds the MediaStore data path during OnActivityResult, and afterwards only its last
        /// segment.
        /// </summary>
        private string Path;
        private int SelectedImage;
        /// <summary>
        /// File name sent with an upload; it is set from the same pick as url, so the two describe
        /// the same image.
        /// </summary>
        private string ImageFileName;
        private ProgressDialog progress;
        private int ProgressStatus;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Create your application here
            SetContentView(Resource.Layout.gallery);
            // The support toolbar becomes the action bar, so its home arrow reaches
            // OnOptionsItemSelected as Android.Resource.Id.Home.
            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetHomeButtonEnabled(true);

            // Each id must exist in the gallery layout. A null lookup would make the matching
            // Click subscription below throw.
            btns1 = (Button)FindViewById(Resource.Id.btns1);
            btns2 = (Button)FindViewById(Resource.Id.btns2);
            btns3 = (Button)FindViewById(Resource.Id.btns3);
            btns4 = (Button)FindViewById(Resource.Id.btns4);
            btns5 = (Button)FindViewById(Resource.Id.btns5);
            btns6 = (Button)FindViewById(Resource.Id.btns6);
            btns7 = (Button)FindViewById(Resource.Id.btns7);
            Iv1 = (ImageView)FindViewById(Resource.Id.Iv1);
            Iv2 = (ImageView)FindViewById(Resource.Id.Iv2);
            Iv3 = (ImageView)FindViewById(Resource.Id.Iv3);
            Iv4 = (ImageView)FindViewById(Resource.Id.Iv4);
            Iv5 = (ImageView)FindViewById(Resource.Id.Iv5);
            Iv6 = (ImageView)FindViewById(Resource.Id.Iv6);
            Iv7 = (ImageView)FindViewById(Resource.Id.Iv7);
            btnu1 = (Button)FindViewById(Resource.Id.btnu1);
            btnu2 = (Button)FindViewById(Resource.Id.btnu2);
            btnu3 = (Button)FindViewById(Resource.Id.btnu3);
            btnu4 = (Button)FindViewById(Resource.Id.btnu4);
            btnu5 = (Button)FindViewById(Resource.Id.btnu5);
            btnu6 = (Button)FindViewById(Resource.Id.btnu6);
            btnu7 = (Button)FindViewById(Resource.Id.btnu7);
            // Every select handler has the same shape, and so does every upload handler; only the
            // slot number differs.
            btns1.Click += Btns1_Click;
            btnu1.Click += Btnu1_Click;
            btns2.Click += Btns2_Click;
            btnu2.Click += Btnu2_Click;
            btns3.Click += Btns3_Click;
            btnu3.Click += Btnu3_Click;
            btns4.Click += Btns4_Click;
            btnu4.Click += Btnu4_Click;
            btns5.Click += Btns5_Click;
            btnu5.Click += Btnu5_Click;
            btns6.Click += Btns6_Click;
            btnu6.Click += Btnu6_Click;
            btns7.Click += Btns7_Click;
            btnu7.Click += Btnu7_Click;
            // The spinner cannot be cancelled, so it stays on screen until progress.Dismiss() runs
            // once the fetch is done.
            progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
            progress.SetMessage("Please wait..");
            progress.SetCancelable(false);
            progress.Max = 100;
            progress.Show();
            ProgressStatus = 0;
            // The Handler is created on the UI thread in OnCreate, so its delayed callback also
            // runs there and only hands the work to Task.Run.
            Handler h = new Handler();
            // The fetch starts after one second, on a pool thread; each slot is set, and the dialog
            // dismissed, back on the UI thread.
            h.PostDelayed(() =>
            {
                Task.Run(() =>
                    {
                        // This refreshes the shared MainActivity.MainPageVal, so other screens see
                        // the new values too. When there is no Value the slots keep their layout
                        // defaults.
                        MainActivity.MainPageVal = GetMainPageProperties.MainPageresponse();
                        // The null-conditional check also covers a null response from
                        // MainPageresponse.
                        if (MainActivity.MainPageVal?.Value != null)
                        {
                            // Each gallery path is relative and gets joined to root.URl. The seven
                            // downloads run one after another.
                            Bitmap Gallery1 = MasterFunction.GetImageBitmapFromUrl(root.URl + MainActivity.MainPageVal.Value.gallery1);
                            // Each bitmap is posted as soon as it arrives, so earlier slots fill
                            // in while later ones are still downloading.
                            RunOnUiThread(() => Iv1.SetImageBitmap(Gallery1));
                            Bitmap Gallery2 = MasterFunction.GetImageBitmapFromUrl(root.URl + MainActivity.MainPageVal.Value.gallery2);
                            RunOnUiThread(() => Iv2.SetImageBitmap(Gallery2));
                            Bitmap Gallery3 = MasterFunction.GetImageBitmapFromUrl(root.URl + MainActivity.MainPageVal.Value.gallery3);
                            RunOnUiThread(() => Iv3.SetImageBitmap(Gallery3));
                            Bitmap Gallery4 = MasterFunction.GetImageBitmapFromUrl(root.URl + MainActivity.MainPageVal.Value.gallery4);
                            RunOnUiThread(() => Iv4.SetImageBitmap(Gallery4));
                            Bitmap Gallery5 = MasterFunction.GetImageBitmapFromUrl(root.URl + MainActivity.MainPageVal.Value.gallery5);
                            RunOnUiThread(() => Iv5.SetImageBitmap(Gallery5));
                            Bitmap Gallery6 = MasterFunction.GetImageBitmapFromUrl(root.URl + MainActivity.MainPageVal.Value.gallery6);
                            RunOnUiThread(() => Iv6.SetImageBitmap(Gallery6));
                            Bitmap Gallery7 = MasterFunction.GetImageBitmapFromUrl(root.URl + MainActivity.MainPageVal.Value.gallery7);
                            RunOnUiThread(() => Iv7.SetImageBitmap(Gallery7));
                        }
                        // Posted whether or not Value was present, after every slot's set call has
                        // already been posted.
                        RunOnUiThread(() => progress.Dismiss());
                });
            }, 1000);

        }

        /// <summary>
        /// Sends the shared url, so the image picked last is uploaded as slot 7.
        /// </summary>
        private void Btnu7_Click(object sender, EventArgs e)
        {
            UploadImage(url, 7);
        }

        /// <summary>
        /// ValIv must point at this slot before the picker opens, because OnActivityResult draws
        /// into ValIv.
        /// </summary>
        private void Btns7_Click(object sender, EventArgs e)
        {
            ValIv = Iv7;
            SelectImage();
        }

        private void Btnu6_Click(object sender, EventArgs e)
        {
            UploadImage(url, 6);
        }

        private void Btns6_Click(object sender, EventArgs e)
        {
            ValIv = Iv6;
            SelectImage();
        }

        private void Btnu5_Click(object sender, EventArgs e)
        {
            UploadImage(url, 5);
        }

        private void Btns5_Click(object sender, EventArgs e)
        {
            ValIv = Iv5;
            SelectImage();
        }

        private void Btnu4_Click(object sender, EventArgs e)
        {
            UploadImage(url, 4);
        }

        private void Btns4_Click(object sender, EventArgs e)
        {
            ValIv = Iv4;
            SelectImage();
        }

        private void Btnu3_Click(object sender, EventArgs e)
        {
            UploadImage(url, 3);
        }

        private void Btns3_Click(object sender, EventArgs e)
        {
            ValIv = Iv3;
            SelectImage();
        }

        private void Btnu1_Click(object sender, EventArgs e)
        {
            UploadImage(url, 1);
        }

        private void Btns1_Click(object sender, EventArgs e)
        {
            ValIv = Iv1;
            SelectImage();
        }
        private void Btnu2_Click(object sender, EventArgs e)
        {
            UploadImage(url, 2);
        }

        private void Btns2_Click(object sender, EventArgs e)
        {
            ValIv = Iv2;
            SelectImage();
        }
        /// <summary>
        /// Handles the picker's answer for whichever slot ValIv names at that moment.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            try
            {


                // Cancelling the picker gives a result other than Ok, which leaves url,
                // ImageFileName and the slot's image unchanged.
                if (requestCode == PickImageId && resultCode == Result.Ok)
                {
                    url = data.Data;

                    // The preview appears at once. The server keeps the old image until an upload
                    // button is pressed.
                    ValIv.SetImageURI(url);

                    // Queries the content resolver for the MediaStore Data column, a file path,
                    // only to take the file name from it.
                    string[] filePathColumn = { MediaStore.MediaColumns.Data };
                    ICursor cursor = ContentResolver.Query(url, filePathColumn, null, null, null);
                    // Only the first row is read, since the picked Uri names a single image.
                    cursor.MoveToFirst();
                    int columnIndex = cursor.GetColumnIndex(filePathColumn[0]);
                    Path = cursor.GetString(columnIndex);
                    cursor.Close();
                    // Keeps the text after the last slash; for example, /sdcard/DCIM/a.jpg gives
                    // a.jpg. With no slash, LastIndexOf returns -1, so Substring(0) keeps the
                    // whole string.
                    Path = Path.Substring(Path.LastIndexOf("/") + 1);
                    ImageFileName = Path;

                }
            }
            catch (Exception e)
            {
                // Any exception in the block above ends here with this fixed message, whatever its
                // cause, such as a missing column or a null path.
                Toast.MakeText(this, "Image width and height is too large please set your gallery through Website. thank you.. ",
                    ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Opens the system picker filtered to image types; the chosen item comes back through
        /// OnActivityResult with PickImageId. An exception from starting the picker is swallowed,
        /// so the user then sees nothing happen.
        /// </summary>
        public void SelectImage()
        {
            try
            {
                Intent intent = new Intent(Intent.ActionPick);
                intent.SetType("image/*");
                StartActivityForResult(intent, PickImageId);

            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Checks that an image was picked, shows a fresh spinner, and after one second re-encodes
        /// the picked image and passes it to UploadGalleryImages together with ImageFileName and
        /// Posi.
        /// </summary>
        public void UploadImage(Uri selectedUrl, int Posi)
        {
            try
            {
                // url stays null until the first successful pick, so this prompt is what the user
                // sees before choosing any image.
                if (selectedUrl == null)
                {
                    Toast.MakeText(this, "Please choose current gallery image!", ToastLength.Long).Show();
                    return;
                }

                // A new dialog replaces the one in progress, so the Dismiss calls in
                // UploadGalleryImages close this one.
                progress = new ProgressDialog(this);
                progress.Indeterminate = true;
                progress.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
                progress.SetMessage("Please wait..");
                progress.SetCancelable(false);
                progress.Max = 100;
                progress.Show();
                ProgressStatus = 0;
                Handler h = new Handler();
                // The handler belongs to the UI thread, so this callback and the RunOnUiThread
                // work inside it both run there, not on a pool thread.
                h.PostDelayed(() =>
                {
                    byte[] Values = MasterFunction.convertImageToByte(selectedUrl, this);

                    RunOnUiThread(() =>
                    {
                        Bitmap ImgBitmap = MasterFunction.NGetBitmap(selectedUrl,this);
                        var stream = new System.IO.MemoryStream();
                        // Re-encodes as JPEG at quality 100, so the bytes sent are a new JPEG, not
                        // the original file, whatever format was picked.
                        ImgBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                        byte[] array = stream.ToArray();
                        // With the Default flag, Android's Base64 output is wrapped with line
                        // breaks.
                        string Base64 = Android.Util.Base64.EncodeToString(array, Android.Util.Base64Flags.Default);
                        // ImageFileName is read when this callback runs, so it names the most
                        // recently picked file.
                        UploadGalleryImages(Base64, ImageFileName, Posi);
                    });
                }, 1000);             

            }
            catch (Exception Ec)
            {
            }
        }

        /// <summary>
        /// Builds the upload payload from the image, the slot number and the current profile, posts
        /// it to root.APIGallery, and shows the server's Message.
        /// </summary>
        public void UploadGalleryImages(string Base64Image,string FileName,int Posi)
        {
            try
            {
                // The payload, serialising and the POST run on the pool thread; the toast and the
                // dismiss run back on the UI thread, and so does a failure's message.
                var t = Task.Run(() =>
                {


                    // SilderPos carries the slot number, 1 to 7, from the upload button that
                    // started this chain.
                    PayloadClassForgallery galleryImage = new PayloadClassForgallery
                    {
                        Base64String = Base64Image,
                        SilderPos = Posi,
                        galleryImageName=FileName,
                        UniqueId=MainActivity.CurrentProfile.StudioUniqueId,
                        UType=MainActivity.CurrentProfile.Type
                    };

                    string Payload = Model.JSON.JsonSerializer<PayloadClassForgallery>(galleryImage);
                    string uploadResponse = APIFuctions.makePostRequest(root.URl + root.APIGallery, Payload);
                    // The reply's Message is shown as is, whatever status it reports.
                    GalleryResponse DeserializedData = Model.JSON.JsonDeserialize<GalleryResponse>(uploadResponse);
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, DeserializedData.Message, ToastLength.Long).Show();
                        progress.Dismiss();
                    });
                });
                // Runs only when the task faults, for example from an exception in the request or
                // while reading its reply. It shows the first inner exception's message and closes
                // the spinner.
                t.ContinueWith(failed => RunOnUiThread(() =>
                {
                    Toast.MakeText(this, failed.Exception.InnerException.Message, ToastLength.Long).Show();
                    progress.Dismiss();
                }), TaskContinuationOptions.OnlyOnFaulted);
            }
            catch (Exception Ec)
            {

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
    /// Body of the gallery upload POST, filled in UploadGalleryImages and serialised with
    /// Model.JSON.JsonSerializer.
    /// </summary>
    public class PayloadClassForgallery
    {
        public string Base64String { get; set; }
        public string UniqueId { get; set; }
        public string UType { get; set; }
        public string galleryImageName { get; set; }
        public int SilderPos { get; set; }
    }
    /// <summary>
    /// Reply to the gallery upload. Only Message, inherited from Response, is read here.
    /// </summary>
    public class GalleryResponse : Response
    {
        public string Value { get; set; }
    }
}
