// Stands in for Mono.Android's Android.App: activities and their lifecycle on the stand-in device
// (Device.cs), dialogs, the action bar, the application context and the [Activity] attribute.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public string Theme { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1 }

    public class Application : Context
    {
        public static Context Context => Device.App;
    }

    public class Activity : Context
    {
        ActionBar actionBar;
        internal View Content;
        public Intent Intent { get; private set; }
        public ActionBar ActionBar => actionBar ??= new ActionBar();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void SetContentView(int layoutResID) => Content = Inflater.Inflate(this, layoutResID);
        public View FindViewById(int id) => Content?.Find(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public override void StartActivity(Intent intent) => Device.Launch(intent, this, -1);
        public void StartActivityForResult(Intent intent, int requestCode) => Device.Launch(intent, this, requestCode);
        public void RunOnUiThread(Action action) => Device.RunOnUi(action);

        /// <summary>
        /// Removes the activity from the stack at once and runs no OnPause, OnStop or OnDestroy,
        /// unlike Android, where finishing is asynchronous and goes through those callbacks.
        /// </summary>
        public virtual void Finish() => Device.Stack.Remove(this);

        /// <summary>Finishes this activity and every one below it in the task.</summary>
        public void FinishAffinity()
        {
            foreach (var activity in Device.Stack.ToArray())
                activity.Finish();
        }

        internal void Create(Intent intent)
        {
            Intent = intent;
            // Android runs OnStart between OnCreate and OnResume; this stub has no OnStart step.
            OnCreate(null);
            OnResume();
        }

        internal void Deliver(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public class ActionBar
    {
        internal bool HomeButtonEnabled, DisplayHomeAsUp;
        internal int Icon;
        internal Drawable Background;
        public string Title { get; set; }
        public void SetHomeButtonEnabled(bool enabled) => HomeButtonEnabled = enabled;
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUp = showHomeAsUp;
        public void SetIcon(int resId) => Icon = resId;
        public void SetBackgroundDrawable(Drawable d) => Background = d;
    }

    public class Dialog
    {
        protected readonly Context context;
        public Dialog(Context context) { this.context = context; }
        public bool IsShowing { get; private set; }
        public string Title { get; private set; }
        public void SetTitle(string title) => Title = title;
        /// <summary>
        /// The flag is ignored here, while in Android it decides whether Back or an outside touch
        /// can cancel the dialog.
        /// </summary>
        public void SetCancelable(bool flag) { }

        public void Show()
        {
            IsShowing = true;
            Device.Dialogs.Add(this);
        }

        public void Dismiss() => IsShowing = false;
    }

    public class AlertDialog : Dialog
    {
        internal readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new();
        protected AlertDialog(Context context) : base(context) { }
        public string Message { get; private set; }
        public void SetMessage(string message) => Message = message;
        public void SetIcon(int resId) { }
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => Buttons[(int)DialogButtonType.Positive] = (text, handler);
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => Buttons[(int)DialogButtonType.Negative] = (text, handler);

        /// <summary>The button's click runs its handler and dismisses the dialog.</summary>
        public Button GetButton(int whichButton)
        {
            // Works even before Show and builds a new Button on each call, whereas Android gives
            // null until the dialog is created.
            if (!Buttons.TryGetValue(whichButton, out var button))
                return null;
            var view = new Button(context) { Text = button.Text };
            view.Click += (s, e) =>
            {
                button.Handler?.Invoke(this, new DialogClickEventArgs(whichButton));
                Dismiss();
            };
            return view;
        }

        public class Builder
        {
            readonly Context context;
            public Builder(Context context) { this.context = context; }
            public AlertDialog Create() => new AlertDialog(context);
        }
    }

    public enum ProgressDialogStyle { Spinner = 0 }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public bool Indeterminate { get; set; }
        public int Max { get; set; }
        public void SetProgressStyle(ProgressDialogStyle style) { }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
        }
    }

    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }
    }
}
