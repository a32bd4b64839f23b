using Android.App;

namespace Fentevex.Activities
{
    /// <summary>
    /// Studio services page for the current studio (grid tile).
    /// </summary>
    [Activity(Theme = "@style/Theme.DesignDemo", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ServicesActivity : ProfileWebActivity
    {
        protected override string PageUrl
        {
            get { return root.StudioServices; }
        }
    }
}
