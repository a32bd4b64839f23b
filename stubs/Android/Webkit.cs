// Stands in for Mono.Android's Android.Webkit: a WebView that loads pages over HTTP, on a thread of its
// own, from the device's UI queue (Device.cs), with its clients' callbacks, history, links and file
// inputs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using StandIn;

namespace Android.Webkit
{
    public enum ClientError { Unknown = -1, Connect = -6 }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebViewClient
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl) { }
    }

    public class WebChromeClient
    {
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

        public class FileChooserParams { }
    }

    public class WebSettings
    {
        public enum RenderPriority { High = 1 }
        /// <summary>
        /// These settings are only stored; nothing in this stub runs scripts or reads them.
        /// </summary>
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool AllowFileAccess { get; set; }
        public void SetRenderPriority(RenderPriority priority) { }
        public void SetEnableSmoothTransition(bool enable) { }
        public void SetAppCacheEnabled(bool flag) { }
        public void SetAppCachePath(string appCachePath) { }
    }

    /// <summary>The callback a page's file input hands the chrome client; it keeps what it is given.</summary>
    public class FileCallback : Java.Lang.Object, IValueCallback
    {
        public bool Received { get; private set; }
        public Android.Net.Uri[] Value { get; private set; }

        public void OnReceiveValue(Java.Lang.Object value)
        {
            Received = true;
            Value = value?.Array as Android.Net.Uri[];
        }
    }

    public class WebView : ViewGroup
    {
        static readonly HttpClient http = new(new SocketsHttpHandler { AllowAutoRedirect = false });
        readonly List<string> history = new();
        WebViewClient client;
        WebChromeClient chrome;

        public WebView(Context context) : base(context) { }
        public WebSettings Settings { get; } = new();
        public string Url { get; private set; }
        public string Title { get; private set; }
        internal string Html;
        internal FileCallback Callback;

        public void SetWebViewClient(WebViewClient client) => this.client = client;
        public void SetWebChromeClient(WebChromeClient client) => chrome = client;
        public void LoadUrl(string url) => Device.Post(() => Navigate(url), 0);
        public bool CanGoBack() => history.Count > 1;

        /// <summary>
        /// With one page or none in history this throws on the list index, while Android's
        /// WebView.GoBack does nothing when it cannot go back; with two or more it drops the
        /// current and previous entries and loads the previous URL again over HTTP, and that load
        /// adds the entry back.
        /// </summary>
        public void GoBack()
        {
            history.RemoveAt(history.Count - 1);
            var url = history[^1];
            history.RemoveAt(history.Count - 1);
            LoadUrl(url);
        }

        void Navigate(string url)
        {
            while (true)
            {
                client?.OnPageStarted(this, url, null);
                HttpResponseMessage response;
                try
                {
                    response = Task.Factory.StartNew(() => http.Send(new HttpRequestMessage(HttpMethod.Get, url)), TaskCreationOptions.LongRunning).GetAwaiter().GetResult();
                }
                catch (Exception e) when (e is HttpRequestException || e is InvalidOperationException)
                {
                    client?.OnReceivedError(this, ClientError.Connect, e.Message, url);
                    return;
                }
                if ((int)response.StatusCode / 100 == 3 && response.Headers.Location != null)
                {
                    url = new Uri(new Uri(url), response.Headers.Location).AbsoluteUri;
                    if (client != null && client.ShouldOverrideUrlLoading(this, url))
                        return;
                    continue;
                }
                Url = url;
                Html = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
                Title = WebUtility.HtmlDecode(Regex.Match(Html, "<title>(.*?)</title>", RegexOptions.Singleline).Groups[1].Value);
                Callback = new FileCallback();
                history.Add(url);
                // Android's four-argument OnReceivedError is not called for an HTTP error status,
                // but this stub calls it with Unknown and the reason phrase for any non-success
                // response.
                if (!response.IsSuccessStatusCode)
                    client?.OnReceivedError(this, ClientError.Unknown, response.ReasonPhrase, url);
                client?.OnPageFinished(this, url);
                return;
            }
        }

        /// <summary>A user's tap on a link, resolved against the current page.</summary>
        internal void Tap(string href)
        {
            var target = new Uri(new Uri(Url), href);
            var current = new Uri(Url);
            if (target.Fragment != "" && target.GetLeftPart(UriPartial.Query) == current.GetLeftPart(UriPartial.Query))
            {
                Url = target.AbsoluteUri;
                client?.OnPageFinished(this, Url);
            }
            else if (client == null || !client.ShouldOverrideUrlLoading(this, target.AbsoluteUri))
                LoadUrl(target.AbsoluteUri);
        }

        internal void ChooseFile() => chrome?.OnShowFileChooser(this, Callback, new WebChromeClient.FileChooserParams());
    }
}
