// Stands in for Mono.Android's Android.Content (Context, Intent, ContentResolver, dialog clicks),
// Android.Content.PM and Android.Content.Res, on the stand-in device (Device.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Database;
using Android.OS;
using Android.Provider;
using StandIn;

namespace Android.Content
{
    public class Context
    {
        public virtual Context ApplicationContext => Device.App;
        public Java.IO.File CacheDir => new Java.IO.File(Device.Folder("cache"));
        public Java.IO.File FilesDir => new Java.IO.File(Device.Folder("files"));
        public ContentResolver ContentResolver => Device.Resolver;
        public virtual void StartActivity(Intent intent) => Device.Launch(intent, null, -1);

        /// <summary>Denied until the device grants it, as Android 6+ answers an app that never asks.</summary>
        public PM.Permission CheckSelfPermission(string permission) =>
            Device.Granted.Contains(permission) ? PM.Permission.Granted : PM.Permission.Denied;
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS";

        internal readonly Dictionary<string, object> Extras = new();
        internal readonly List<string> Categories = new();
        /// <summary>The activity class of an explicit intent; null for an implicit one.</summary>
        internal System.Type Component;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, System.Type type) { Component = type; }

        public string Action { get; private set; }
        public string Type { get; private set; }
        public Android.Net.Uri Data { get; internal set; }
        public string DataString => Data?.ToString();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, IParcelable value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, IParcelable[] value) { Extras[name] = value; return this; }
        public string GetStringExtra(string name) => Extras.GetValueOrDefault(name) as string;
        public IParcelable GetParcelableExtra(string name) => Extras.GetValueOrDefault(name) as IParcelable;

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
    }

    /// <summary>Answers for the device's media store: content:// Uris of the image files it took.</summary>
    public class ContentResolver
    {
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            if (!Device.Media.TryGetValue(uri.ToString(), out var path))
                return null;
            // Only the MediaStore data column gets a value and every other column is null, and a
            // null projection throws here, whereas Android returns real values and all columns for
            // a null projection.
            return new MatrixCursor(projection, projection.Select(c => c == MediaStore.MediaColumns.Data ? path : null).ToArray());
        }

        public Stream OpenInputStream(Android.Net.Uri uri) =>
            File.OpenRead(Device.Media.TryGetValue(uri.ToString(), out var path) ? path : throw new FileNotFoundException("No content provider: " + uri));
    }

    public enum DialogButtonType { Positive = -1, Negative = -2 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }
    public enum Permission { Granted = 0, Denied = -1 }
}

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }
}
