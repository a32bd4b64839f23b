/*
 * Lets the studio pick its location on a map and sends that location to the server. A button opens
 * the Google Places place picker. When the picker returns Ok, GetPlaceFromPicker takes the
 * latitude and longitude and reverse-geocodes them into country, state and city. It then posts
 * these, with the formatted address and the profile's StudioUniqueId, and shows the result under
 * the place's details. lat and lon are public static, so the last picked coordinates stay readable
 * outside this class.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Gms.Location.Places.UI;
using Org.Json;
using Fentevex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fentevex.Activities
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,Theme = "@style/Theme.DesignDemo")]
    public class LocationActivity : AppCompatActivity
    {
        /// <summary>
        /// Request code for the place picker; OnActivityResult acts only on results that carry it.
        /// </summary>
        private static readonly int PLACE_PICKER_REQUEST = 1;
        public static double lat;
        public static double lon;
        private TextView txtview;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Location);
            

            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetHomeButtonEnabled(true);


            Button btnlocation = (Button)FindViewById(Resource.Id.btnlocation);
            txtview = (TextView)FindViewById(Resource.Id.txtLocation);
            btnlocation.Click += (object sender, EventArgs e) => {

                PlacePicker.IntentBuilder builder = new PlacePicker.IntentBuilder();
                // Build(this) creates the picker intent, and the chosen place comes back through
                // OnActivityResult.
                StartActivityForResult(builder.Build(this), PLACE_PICKER_REQUEST);
            };

        }
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == PLACE_PICKER_REQUEST && resultCode == Result.Ok)
                GetPlaceFromPicker(data);

            // The base call runs for every result, including ones already handled above.
            base.OnActivityResult(requestCode, resultCode, data);
        }

        private void GetPlaceFromPicker(Intent data)
        {
            var place = Android.Gms.Location.Places.UI.PlacePicker.GetPlace(this, data);

            lat = Convert.ToDouble(place?.LatLng.Latitude);
            lon = Convert.ToDouble(place?.LatLng.Longitude);

            // The geocoder lookup runs on the UI thread, before the Task below is started.
            Geocoder geocoder = new Geocoder(this);
            // Reverse geocoding asks for a single result. With none, the three parts stay null and
            // are sent as "-" below.
            IList<Android.Locations.Address> addresses = geocoder.GetFromLocation(place.LatLng.Latitude, place.LatLng.Longitude, 1);
            // Each part is read from the first address, if any: CountryName for the country,
            // AdminArea for the state and Locality for the city.
            string Country = addresses.FirstOrDefault()?.CountryName;
            string State = addresses.FirstOrDefault()?.AdminArea;
            string City = addresses.FirstOrDefault()?.Locality;


            string FormattedAddress = place?.AddressFormatted?.ToString();

            

            if (string.IsNullOrEmpty(Country))
                Country = "-";
            if (string.IsNullOrEmpty(State))
                State = "-";
            if (string.IsNullOrEmpty(City))
                City = "-";

            // UniqueId ties the update to the signed-in studio's record.
            LocationUpdate LU = new LocationUpdate
            {
                Area = FormattedAddress,
                City = City,
                Country = Country,
                latitude = lat,
                longitude = lon,
                State = State,
                UniqueId=MainActivity.CurrentProfile.StudioUniqueId
            };
            string Updateinfo = Model.JSON.JsonSerializer<LocationUpdate>(LU);
            // The POST runs on a pool thread, and the text is set back on the UI thread.
            Task.Run(() =>
            {
                string valresponse = APIFuctions.makePostRequest(root.URl + root.LocationUpdateAPI, Updateinfo);
                Locationesponse Resp = Model.JSON.JsonDeserialize<Locationesponse>(valresponse);
                // Both branches show the same text. The server's Message, if any, is appended
                // whether or not the code is 200.
                RunOnUiThread(() =>
                {
                    if(Resp?.ResponseCode==200)
                    {
                        txtview.Text = "Country Name:" + Country + "\n City:" + City + "\n Address:" + FormattedAddress + "\n " + Resp.Message;
                    }
                    else
                    {
                        txtview.Text = "Country Name:" + Country + "\n City:" + City + "\n Address:" + FormattedAddress + "\n " + Resp?.Message;
                    }
                });
            });
            
        }
        /// <summary>
        /// The toolbar's home arrow closes this screen; every other item goes to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
    /// <summary>
    /// Body of the location POST built in GetPlaceFromPicker; Area holds the picker's formatted
    /// address.
    /// </summary>
    public class LocationUpdate
    {
        public double latitude { get; set; }
        public double longitude { get; set; }


        public string Country { get; set; }
        public string State { get; set; }
        public string Area { get; set; }
        public string UniqueId { get; set; }
        public string City { get; set; }
    }
    /// <summary>
    /// Reply to the location update. ResponseCode and Message, both read above, come from the base
    /// Response.
    /// </summary>
    public class Locationesponse : Response
    {
        public string Value { get; set; }
    }
}
