/*
 * Two WebViewClients that take over link clicks instead of letting the page navigate. LogoClient
 * only records the clicked URL in its static getStudioUrl and cancels the navigation.
 * StudioWebviewClient does the same and then opens StudioActivity for every link. When a page
 * other than MainActivity.MainUrl finishes, StudioWebviewClient routes on the URL fragment: with a
 * logged-in profile it handles #Dashboard, #MainPage and #Logout, and without one it handles
 * #Register and #Login.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Webkit;
using Android.Widget;
using Plugin.Messaging;
using Fentevex.Activities;
using Fentevex.DB;
using Fentevex.Models;

namespace Fentevex.WebviewClient
{

    class LogoClient : WebViewClient
    {

        public Activity mActivity;
        /// <summary>
        /// Static, so all LogoClient instances share one value and the last click wins; it is
        /// separate from StudioWebviewClient.getStudioUrl.
        /// </summary>
        public static string getStudioUrl;

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            getStudioUrl = url;

            return true;
        }
        public LogoClient(Activity mActivity)
        {
            this.mActivity = mActivity;
        }
        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
        }
        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
        }

        public override void OnReceivedError(WebView view, [Android.Runtime.GeneratedEnum] ClientError errorCode, string description, string failingUrl)
        {
            base.OnReceivedError(view, errorCode, description, failingUrl);
        }
    }



    class StudioWebviewClient : WebViewClient
    {
        public Activity mActivity;
        public static string getStudioUrl;

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            // The URL is stored before StudioActivity starts, and the view itself never navigates
            // because true is returned.
            getStudioUrl = url;
            Intent studioIntent = new Intent(mActivity, typeof(StudioActivity));
            mActivity.StartActivity(studioIntent);

            return true;
        }
        public StudioWebviewClient(Activity mActivity)
        {
            this.mActivity = mActivity;
        }
        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
        }
        public override void OnPageFinished(WebView view, string url)
        {
            if (MainActivity.CurrentProfile != null)
            {
                // The main page's own finish is skipped, so loading MainUrl never triggers the
                // fragment routing.
                if (MainActivity.MainUrl != url)
                {
                    // The fragment runs from the last '#': "…/Home#Dashboard" gives "#Dashboard".
                    // No '#' gives "", which matches nothing, and the comparison is
                    // case-sensitive, so "#dashboard" is ignored.
                    int hashIndex = url.LastIndexOf("#");
                    string hash = hashIndex >= 0 ? url.Substring(hashIndex) : "";
                    if (hash == "#Dashboard")
                    {
                        Intent intent = new Intent(this.mActivity, typeof(MainDashboardActivity));
                        mActivity.StartActivity(intent);

                    }

                    else if (hash == "#MainPage")
                    {
                        Intent intent = new Intent(this.mActivity, typeof(Nav_MainpageActivity));
                        mActivity.StartActivity(intent);
                    }

                    else if (hash == "#Logout")
                    {
                        // remove profile
                        ProfileDB pdb = new ProfileDB(mActivity.ApplicationContext);
                        Profile pro = pdb.getDefault();
                        pdb.delete(pro);
                        // Clearing the static profile moves later page finishes into the
                        // logged-out branch before MainActivity restarts.
                        MainActivity.CurrentProfile = null;
                        Intent intent = new Intent(this.mActivity, typeof(MainActivity));
                        Toast.MakeText(mActivity, "You are logged out!", ToastLength.Short).Show();
                        mActivity.StartActivity(intent);
                    }
                }


            }
            else
            {
                if (MainActivity.MainUrl != url)
                {
                    int hashIndex = url.LastIndexOf("#");
                    string hash = hashIndex >= 0 ? url.Substring(hashIndex) : "";
                    // Both #Register and #Login open LoginActivity.
                    if (hash == "#Register")
                    {
                        Intent intent = new Intent(this.mActivity, typeof(LoginActivity));
                        mActivity.StartActivity(intent);

                    }

                    else if (hash == "#Login")
                    {
                        Intent intent = new Intent(this.mActivity, typeof(LoginActivity));
                        mActivity.StartActivity(intent);
                    }
                }

            }


            base.OnPageFinished(view, url);

        }

        public override void OnReceivedError(WebView view, [Android.Runtime.GeneratedEnum] ClientError errorCode, string description, string failingUrl)
        {

            base.OnReceivedError(view, errorCode, description, failingUrl);
        }
    }

}
