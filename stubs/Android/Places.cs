// Stands in for Google Play Services Places (Xamarin.GooglePlayServices.Places): the place picker's
// intent and the place the user picked, read back from the picker's result.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Gms.Maps.Model;
using Java.Lang;

namespace Android.Gms.Location.Places
{
    public interface IPlace
    {
        ICharSequence NameFormatted { get; }
        ICharSequence AddressFormatted { get; }
        LatLng LatLng { get; }
    }
}

namespace Android.Gms.Location.Places.UI
{
    using Android.Gms.Location.Places;

    public class PlacePicker
    {
        internal const string ExtraPlace = "selected_place";

        public static IPlace GetPlace(Context context, Intent intent) => intent?.Extras.GetValueOrDefault(ExtraPlace) as IPlace;

        public class IntentBuilder
        {
            public Intent Build(Activity activity) => new Intent("com.google.android.gms.location.places.ui.PICK_PLACE");
        }
    }
}

namespace Android.Gms.Location
{
    public class LocationRequest : Object { }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Object
    {
        /// <summary>
        /// Values are kept as given here, while the Maps LatLng clamps latitude to -90..90 and
        /// wraps longitude into -180..180.
        /// </summary>
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }
}
