using System;
using Android.Webkit;

namespace Fentevex
{
    /// <summary>
    /// Hands a page's file-chooser callback to the action it was made with, which opens the
    /// chooser and delivers the picked file to the callback.
    /// </summary>
    class SmarterWebChromeClient : WebChromeClient
    {
        private readonly Action<IValueCallback> callback;

        public SmarterWebChromeClient(Action<IValueCallback> callback)
        {
            this.callback = callback;
        }

        public override bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
        {
            callback(filePathCallback);
            return true;
        }
    }
}
