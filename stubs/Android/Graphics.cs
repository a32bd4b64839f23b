// Stands in for Mono.Android's Android.Graphics and Android.Graphics.Drawables: bitmaps decoded and
// encoded through SkiaSharp, colours and colour drawables.
using System;
using System.Globalization;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap
    {
        internal readonly SKBitmap Skia;
        internal Bitmap(SKBitmap skia) { Skia = skia; }
        public int Width => Skia.Width;
        public int Height => Skia.Height;

        public enum CompressFormat { Jpeg = 0, Png = 1 }

        public bool Compress(CompressFormat format, int quality, Stream stream) =>
            Skia.Encode(stream, format == CompressFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, quality);
    }

    public static class BitmapFactory
    {
        /// <summary>Null when the data is not an image, as on Android.</summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            using var codec = SKCodec.Create(stream);
            return codec == null ? null : new Bitmap(SKBitmap.Decode(codec));
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeStream(new MemoryStream(data, offset, length));
    }

    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }

        /// <summary>"#RRGGBB" or "#AARRGGBB"; anything else throws.</summary>
        public static Color ParseColor(string colorString)
        {
            // Colour names such as "red" or "navy" throw here, unlike Android's parseColor, which
            // also accepts a fixed set of names.
            if (colorString[0] != '#' || (colorString.Length != 7 && colorString.Length != 9))
                throw new ArgumentException("Unknown color");
            var argb = uint.Parse(colorString.Substring(1), NumberStyles.HexNumber);
            return new Color((int)(colorString.Length == 7 ? argb | 0xFF000000 : argb));
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable { }

    public class ColorDrawable : Drawable
    {
        /// <summary>
        /// The colour is dropped in this stub, unlike Android's ColorDrawable, which keeps and
        /// draws it.
        /// </summary>
        public ColorDrawable(Color color) { }
    }
}
