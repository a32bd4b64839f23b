// The stand-in's own phone and its user, which nothing in src/ calls: tests and the start use it to
// start activities, run the one UI queue, tap, press Back or Up, answer what was started for a
// result, and read the back stack, toasts, dialogs and the intents started outside the app.
using System;
using System.Collections.Generic;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Gms.Location.Places;
using Android.Gms.Location.Places.UI;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace StandIn
{
    public static class Device
    {
        /// <summary>The back stack, bottom first.</summary>
        public static readonly List<Activity> Stack = new();
        public static readonly List<string> Toasts = new();
        public static readonly List<Dialog> Dialogs = new();
        /// <summary>Implicit intents, started outside the app (choosers, pickers, email, dialer).</summary>
        public static readonly List<Intent> Outside = new();
        internal static readonly HashSet<string> Granted = new();
        internal static readonly List<Address> Addresses = new();
        internal static readonly Dictionary<string, string> Media = new();
        internal static readonly Context App = new Application();
        internal static readonly ContentResolver Resolver = new();
        static readonly List<(long Due, long Seq, Action Run)> queue = new();
        static readonly List<(Activity From, int Code)> forResult = new();
        static long now, seq;
        static Thread ui;
        /// <summary>True while app code runs on the UI thread, where Android refuses network access.</summary>
        static bool onUi;
        /// <summary>Pool threads at work on an idle device, such as the test runner's own.</summary>
        static int idle;
        static string folder;

        /// <summary>
        /// As on Android, a request that app code starts on the UI thread throws
        /// NetworkOnMainThreadException; the WebView loads its pages on a thread of its own.
        /// </summary>
        static Device()
        {
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.HttpRequestOut.Start" && onUi && Thread.CurrentThread == ui)
                            throw new Android.OS.NetworkOnMainThreadException();
                    }));
            }));
        }

        public static string AndroidId { get; private set; }
        public static Activity Top => Stack.LastOrDefault();
        /// <summary>The first WebView of the top activity.</summary>
        public static WebView Web => Top.Content.Tree().OfType<WebView>().First();
        public static string Html => Web.Html;
        public static AlertDialog Dialog => Dialogs.OfType<AlertDialog>().LastOrDefault(d => d.IsShowing && !(d is ProgressDialog));

        /// <summary>A clean phone: new folders, nothing started, shown, stored or granted.</summary>
        public static void Reset()
        {
            lock (queue) queue.Clear();
            Stack.Clear(); Toasts.Clear(); Dialogs.Clear(); Outside.Clear(); forResult.Clear();
            Granted.Clear(); Addresses.Clear(); Media.Clear();
            if (folder != null && Directory.Exists(folder))
                Directory.Delete(folder, true);
            folder = Path.Combine(Path.GetTempPath(), "standin-device-" + Guid.NewGuid().ToString("N"));
            AndroidId = Guid.NewGuid().ToString("N").Substring(0, 16);
            ui = Thread.CurrentThread;
            idle = int.MaxValue;
            Working();
        }

        internal static string Folder(string name) => Directory.CreateDirectory(Path.Combine(folder, name)).FullName;

        /// <summary>Starts an activity by an explicit intent from the host, as the launcher does.</summary>
        public static T Start<T>() where T : Activity => (T)Start(typeof(T));

        public static Activity Start(Type activity)
        {
            Launch(new Intent(App, activity), null, -1);
            Run();
            return Stack.LastOrDefault(a => a.GetType() == activity);
        }

        internal static void Launch(Intent intent, Activity from, int requestCode)
        {
            if (intent.Component != null)
                Post(() =>
                {
                    var activity = (Activity)Activator.CreateInstance(intent.Component);
                    Stack.Add(activity);
                    activity.Create(intent);
                }, 0);
            else
            {
                Outside.Add(intent);
                if (requestCode >= 0)
                    forResult.Add((from, requestCode));
            }
        }

        internal static void Post(Action action, long delayMillis)
        {
            lock (queue)
            {
                queue.Add((now + delayMillis, seq++, action));
                Monitor.PulseAll(queue);
            }
        }

        internal static void RunOnUi(Action action)
        {
            if (Thread.CurrentThread == ui)
                action();
            else
                Post(action, 0);
        }

        /// <summary>
        /// Runs the UI queue until it is empty: delayed posts in due order with no real waiting, and a
        /// bounded wait for posts that other threads, such as the app's tasks, may still send.
        /// </summary>
        public static void Run()
        {
            ui = Thread.CurrentThread;
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (true)
            {
                (long Due, long Seq, Action Run) next;
                lock (queue)
                {
                    while (queue.Count == 0)
                        if (!Monitor.Wait(queue, 50) && ((ThreadPool.PendingWorkItemCount == 0 && !Working()) || DateTime.UtcNow > deadline))
                            return;
                    next = queue.MinBy(i => (i.Due, i.Seq));
                    queue.Remove(next);
                }
                now = Math.Max(now, next.Due);
                OnUi(next.Run);
            }
        }

        /// <summary>Whether more pool threads are at work than on the idle device.</summary>
        static bool Working()
        {
            ThreadPool.GetMaxThreads(out var max, out _);
            ThreadPool.GetAvailableThreads(out var available, out _);
            idle = Math.Min(idle, max - available);
            return max - available > idle;
        }

        static void OnUi(Action app)
        {
            onUi = true;
            try { app(); }
            finally { onUi = false; }
        }

        /// <summary>A user's action: the app's handler runs on the UI thread, then the UI queue runs.</summary>
        static void User(Action app)
        {
            ui = Thread.CurrentThread;
            OnUi(app);
            Run();
        }

        /// <summary>Taps the link of the top WebView whose text or href is the one given.</summary>
        public static void Tap(string link)
        {
            var anchor = Regex.Matches(Html, "<a [^>]*href=\"([^\"]*)\"[^>]*>(.*?)</a>")
                .FirstOrDefault(m => m.Groups[2].Value == link || WebUtility.HtmlDecode(m.Groups[1].Value) == link)
                ?? throw new InvalidOperationException("No link " + link + " on " + Web.Url);
            User(() => Web.Tap(WebUtility.HtmlDecode(anchor.Groups[1].Value)));
        }

        /// <summary>Fills the named fields of a GET form of the top WebView and submits it.</summary>
        public static void Submit(string form, params (string Name, string Value)[] fields)
        {
            var match = Regex.Match(Html, "<form [^>]*id=\"" + form + "\"[^>]*action=\"([^\"]*)\"(.*?)</form>", RegexOptions.Singleline);
            if (!match.Success || fields.Any(f => !match.Groups[2].Value.Contains("name=\"" + f.Name + "\"")))
                throw new InvalidOperationException("No form " + form + " with those fields on " + Web.Url);
            User(() => Web.Tap(match.Groups[1].Value + "?" + string.Join("&", fields.Select(f => f.Name + "=" + Uri.EscapeDataString(f.Value)))));
        }

        /// <summary>Taps the page's file input; Chosen is what its callback was given.</summary>
        public static void ChooseFile()
        {
            if (!Html.Contains("type=\"file\""))
                throw new InvalidOperationException("No file input on " + Web.Url);
            User(Web.ChooseFile);
        }

        public static FileCallback Chosen => Web.Callback;

        public static void Click(int viewId)
        {
            User(() => ((Button)Top.FindViewById(viewId)).PerformClick());
        }

        public static void TapItem(int gridViewId, int position)
        {
            var grid = (GridView)Top.FindViewById(gridViewId);
            User(() => grid.PerformItemClick(grid.Adapter.GetView(position, null, grid), position, grid.Adapter.GetItemId(position)));
        }

        /// <summary>Presses the button of the showing dialog that has this text.</summary>
        public static void Press(string button)
        {
            User(() => Dialog.GetButton(Dialog.Buttons.First(b => b.Value.Text == button).Key).PerformClick());
        }

        public static void Back()
        {
            var top = Top;
            User(() =>
            {
                if (!top.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back)))
                    top.OnBackPressed();
            });
        }

        public static void Up()
        {
            User(() => Top.OnOptionsItemSelected(new MenuItem(Android.Resource.Id.Home)));
        }

        /// <summary>The user's answer to the last intent started for a result.</summary>
        public static void Answer(Result result, Intent data = null)
        {
            var asked = forResult[^1];
            forResult.RemoveAt(forResult.Count - 1);
            User(() => asked.From.Deliver(asked.Code, result, data));
        }

        public static void Pick(Android.Net.Uri picked) => Answer(Result.Ok, new Intent { Data = picked });

        public static void PickPlace(string name, string address, double latitude, double longitude)
        {
            var data = new Intent();
            data.Extras[PlacePicker.ExtraPlace] = new Place(name, address, new LatLng(latitude, longitude));
            Answer(Result.Ok, data);
        }

        /// <summary>The media store takes an image file and gives its content:// Uri, as a gallery app does.</summary>
        public static Android.Net.Uri AddImage(string fileName, byte[] data)
        {
            var path = Path.Combine(Folder("sdcard/Pictures"), fileName);
            File.WriteAllBytes(path, data);
            var uri = "content://media/external/images/media/" + (Media.Count + 1);
            Media[uri] = path;
            return Android.Net.Uri.Parse(uri);
        }

        public static void AddAddress(double latitude, double longitude, string countryName, string adminArea, string locality) =>
            Addresses.Add(new Address { Latitude = latitude, Longitude = longitude, CountryName = countryName, AdminArea = adminArea, Locality = locality });

        public static void Grant(string permission) => Granted.Add(permission);

        /// <summary>What the screen shows: the top activity, its page, toasts and the showing dialog.</summary>
        public static string Screen()
        {
            var text = new StringBuilder("activity: " + Top?.GetType().FullName + "\n");
            var web = Top?.Content?.Tree().OfType<WebView>().FirstOrDefault();
            if (web != null)
                text.Append("url: " + web.Url + "\ntitle: " + web.Title + "\n");
            foreach (var toast in Toasts)
                text.Append("toast: " + toast + "\n");
            if (Dialog != null)
                text.Append("dialog: " + Dialog.Title + ": " + Dialog.Message + "\n");
            return text.ToString();
        }

        class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) { this.next = next; }
            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }

        class MenuItem : IMenuItem
        {
            public MenuItem(int itemId) { ItemId = itemId; }
            public int ItemId { get; }
        }

        class Place : IPlace
        {
            public Place(string name, string address, LatLng latLng)
            {
                NameFormatted = new Java.Lang.String(name);
                // A dropped pin has no address.
                AddressFormatted = address == null ? null : new Java.Lang.String(address);
                LatLng = latLng;
            }
            public Java.Lang.ICharSequence NameFormatted { get; }
            public Java.Lang.ICharSequence AddressFormatted { get; }
            public LatLng LatLng { get; }
        }
    }
}
