using Android.App;

namespace Fentevex.Activities
{
    /// <summary>
    /// Studio configuration page for the current studio (grid tile).
    /// </summary>
    [Activity(Theme = "@style/Theme.DesignDemo", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ConfigurationActivity : ProfileWebActivity
    {
        protected override string PageUrl
        {
            get { return root.ConfigurationUrl; }
        }
    }
}
