// Stands in for Mono.Android's Android.Views and Android.Widget: the views that layouts inflate to,
// the inflater that reads the app's Resources/layout/*.axml, buttons, images, grids and toasts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using StandIn;

namespace Android.Views
{
    public class View
    {
        public View(Context context) { }
        public int Id { get; set; } = -1;
        internal virtual IEnumerable<View> Tree() { yield return this; }
        internal View Find(int id) => Tree().FirstOrDefault(v => v.Id == id);
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new();
        public ViewGroup(Context context) : base(context) { }
        internal override IEnumerable<View> Tree() => Children.SelectMany(c => c.Tree()).Prepend(this);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public enum Keycode { Back = 4 }
    public enum KeyEventActions { Down = 0 }

    public class KeyEvent
    {
        public KeyEvent(KeyEventActions action, Keycode code) { }
    }

    /// <summary>
    /// Inflates Resources/layout/NAME.axml, NAME being the app's Resource.Layout field of the id:
    /// each element becomes its view type and "@+id/x" gets the app's Resource.Id.x.
    /// </summary>
    static class Inflater
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        internal static View Inflate(Activity activity, int layoutResID)
        {
            var resource = activity.GetType().Assembly.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            var name = resource.GetNestedType("Layout").GetFields().First(f => (int)f.GetValue(null) == layoutResID).Name;
            var root = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".axml")).Root;
            return Build(root, activity, resource.GetNestedType("Id"));
        }

        static View Build(XElement element, Context context, Type ids)
        {
            var name = element.Name.LocalName;
            var candidates = name.Contains('.')
                ? new[] { string.Join(".", name.Split('.').Select(p => char.ToUpperInvariant(p[0]) + p.Substring(1))) }
                : new[] { "Android.Widget." + name, "Android.Webkit." + name, "Android.Views." + name };
            var type = candidates.Select(n => typeof(View).Assembly.GetType(n)).FirstOrDefault(t => t != null)
                ?? throw new InvalidOperationException("Binary XML file: Error inflating class " + name);
            var view = (View)Activator.CreateInstance(type, context);
            // Only android:id is read; other attributes such as android:text are ignored here,
            // unlike Android, which applies them to the view.
            var id = (string)element.Attribute(android + "id");
            if (id != null)
            {
                var field = ids.GetField(id.Substring(id.IndexOf('/') + 1)) ?? throw new InvalidOperationException("No resource found for " + id);
                view.Id = (int)field.GetValue(null);
            }
            foreach (var child in element.Elements())
                ((ViewGroup)view).Children.Add(Build(child, context, ids));
            return view;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            // Always true here, even with no Click handler, while Android's performClick returns
            // false when no listener was called.
            return true;
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        /// <summary>What the view shows: a Bitmap, an Android.Net.Uri or a drawable's resource id.</summary>
        public object Shown { get; private set; }
        public void SetImageBitmap(Bitmap bm) => Shown = bm;
        public void SetImageURI(Android.Net.Uri uri) => Shown = uri;
        public void SetImageResource(int resId) => Shown = resId;
    }

    public interface IListAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;

        public bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return ItemClick != null;
        }

        public class ItemClickEventArgs : EventArgs
        {
            /// <summary>
            /// Only the position is kept here; Mono.Android's event args also expose the parent,
            /// view and id.
            /// </summary>
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Position = position; }
            public int Position { get; }
        }
    }

    public class GridView : AdapterView
    {
        public GridView(Context context) : base(context) { }
        public IListAdapter Adapter { get; set; }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        /// <summary>
        /// Nothing is drawn and the duration is dropped in this stub; the text is only recorded in
        /// Device.Toasts.
        /// </summary>
        public void Show() => Device.Toasts.Add(text);
    }
}
