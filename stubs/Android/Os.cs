// Stands in for the smaller areas of Mono.Android that src/ calls: Android.OS (Bundle, Handler,
// IParcelable, NetworkOnMainThreadException), Android.Runtime, Android.Util.Base64, Android.Provider,
// Android.Database, Android.Net.Uri, Android.Media and Android.Locations (a geocoder over the
// device's addresses).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using StandIn;

namespace Android.OS
{
    public class Bundle { }

    public interface IParcelable { }

    /// <summary>Thrown when app code on the UI thread opens a network connection.</summary>
    public class NetworkOnMainThreadException : Exception { }

    /// <summary>Posts run on the device's UI queue, a delayed one when its time has come.</summary>
    public class Handler
    {
        public bool PostDelayed(Action action, long delayMillis)
        {
            Device.Post(action, delayMillis);
            return true;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Util
{
    public enum Base64Flags { Default = 0 }

    public static class Base64
    {
        /// <summary>Default ends each line of 76 characters, and the last one, with '\n'.</summary>
        public static string EncodeToString(byte[] input, Base64Flags flags)
        {
            return string.Concat(Convert.ToBase64String(input).Chunk(76).Select(line => new string(line) + "\n"));
        }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class MediaColumns
        {
            public const string Data = "_data";
        }

        public static class Images
        {
            public static class Media
            {
                public static class InterfaceConsts
                {
                    public const string Data = MediaColumns.Data;
                }
            }
        }
    }

    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? Device.AndroidId : null;
        }
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        bool MoveToFirst();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        void Close();
    }

    /// <summary>A one-row cursor over the columns asked for.</summary>
    public class MatrixCursor : ICursor
    {
        readonly string[] columns, row;
        public MatrixCursor(string[] columns, string[] row) { this.columns = columns; this.row = row; }
        public bool MoveToFirst() => row.Length > 0;
        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);
        public string GetString(int columnIndex) => row[columnIndex];
        public void Close() { }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string uriString;
        Uri(string uriString) { this.uriString = uriString; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public override string ToString() => uriString;
    }
}

namespace Android.Media
{
    public class MediaRouter
    {
        public abstract class VolumeCallback { }
    }
}

namespace Android.Locations
{
    public class Address
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string CountryName { get; set; }
        public string AdminArea { get; set; }
        public string Locality { get; set; }
    }

    public class Geocoder
    {
        public Geocoder(Context context) { }

        /// <summary>The device's addresses, nearest first; empty when it has none.</summary>
        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults) =>
            Device.Addresses.OrderBy(a => Math.Pow(a.Latitude - latitude, 2) + Math.Pow(a.Longitude - longitude, 2)).Take(maxResults).ToList();
    }
}
