using System.IO;
using System.Net;
using Android.Content;
using Android.Graphics;

namespace Fentevex
{
    /// <summary>
    /// Image helpers shared by the upload screens.
    /// </summary>
    static class MasterFunction
    {
        /// <summary>
        /// Downloads and decodes an image; null when the download fails or is not an image.
        /// </summary>
        public static Bitmap GetImageBitmapFromUrl(string url)
        {
            try
            {
                using (var webClient = new WebClient())
                {
                    byte[] imageBytes = webClient.DownloadData(url);
                    return BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }
            catch (WebException)
            {
                return null;
            }
        }

        /// <summary>
        /// The picked image's bytes, read through the ContentResolver.
        /// </summary>
        public static byte[] convertImageToByte(Android.Net.Uri uri, Context context)
        {
            using (Stream stream = context.ContentResolver.OpenInputStream(uri))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        public static Bitmap NGetBitmap(Android.Net.Uri uri, Context context)
        {
            using (Stream stream = context.ContentResolver.OpenInputStream(uri))
            {
                return BitmapFactory.DecodeStream(stream);
            }
        }
    }
}
