/*
 * Tests the native screens reached from the main page grid, the uploads they make to the studio's
 * server record, the location screen, the web screens and the static helpers for validation, HTTP
 * and main page data. OnMainPage and View give the grid and a view on the top activity, and each
 * test checks the studio object that SignedIn or NewStudio returned after the app has acted. A
 * profile must be stored, through SignedIn or Store, before OnMainPage, because the grid is
 * reached through the signed-in home page.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Widget;
using Fentevex.Activities;
using Fentevex.Models;
using Fentevex.WebviewClient;
using StandIn;
using Xunit;

namespace Fentevex.Tests
{
    /// <summary>The screens, uploads and helpers.</summary>
    public class ScreenTests : DeviceTest
    {
        /// <summary>Signed in and on the main page grid, as #MainPage opens it from the home page.</summary>
        static void OnMainPage()
        {
            // Callers must store a profile first; otherwise the home page has no #MainPage route.
            Device.Start<MainActivity>();
            Device.Tap("#MainPage");
        }

        static T View<T>(int id) where T : Android.Views.View => Device.Top.FindViewById<T>(id);

        [Fact]
        public void DashboardLoadsTheProfilesDashboard()
        {
            var studio = SignedIn();
            Device.Start<MainActivity>();
            Device.Tap("#Dashboard");
            // The dashboard URL carries the id as Uid together with the type, and the page title
            // joins Dashboard with the studio's name.
            Assert.Equal($"{root.URl}AndroidMobile/Dashboard?Uid={studio.Id}&Type={studio.Type}", Device.Web.Url);
            Assert.Equal("Dashboard - " + studio.Name, Device.Web.Title);
            Assert.Equal("Dashboard", Device.Top.ActionBar.Title);
        }

        [Fact]
        public void MainPageTilesOpenTheirScreens()
        {
            SignedIn();
            OnMainPage();
            // The tile's index is its position in this array: tile 0 opens Configuration and tile
            // 5 opens Services.
            var screens = new[] { typeof(ConfigurationActivity), typeof(LogoActivity), typeof(WebsiteEditInfoActivity),
                typeof(GalleryActivity), typeof(PrivateGalleryUploadActivity), typeof(ServicesActivity) };
            for (int tile = 0; tile < screens.Length; tile++)
            {
                Device.TapItem(Resource.Id.gridView1, tile);
                Assert.IsType(screens[tile], Device.Top);
                Device.Up();
                Assert.IsType<Nav_MainpageActivity>(Device.Top);
            }
        }

        [Fact]
        public void LogoShowsTheServersAndUploadsAPickedOneAsJpeg()
        {
            var studio = SignedIn();
            // The server already holds a logo 6 pixels wide, so the screen shows that one before
            // anything is picked.
            studio.Logo = Png(6, 4);
            OnMainPage();
            Device.TapItem(Resource.Id.gridView1, 1);
            Assert.Equal(6, ((Bitmap)View<ImageView>(Resource.Id.imageView).Shown).Width);
            // Uploading before a pick only gives a toast.
            Device.Click(Resource.Id.btnupload);
            Assert.Equal("Please Choose Logo First!", Device.Toasts.Last());
            Device.Click(Resource.Id.btnimage);
            Device.Pick(Device.AddImage("logo.png", Png(5, 3)));
            Device.Click(Resource.Id.btnupload);
            // The PNG picked is sent as JPEG, which begins with the bytes FF D8, and its width of
            // 5 pixels is kept.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, studio.Logo.Take(2));
            Assert.Equal(5, BitmapFactory.DecodeByteArray(studio.Logo, 0, studio.Logo.Length).Width);
            // The toast reports the stored byte count, so it matches the JPEG's length, not the
            // PNG's.
            Assert.Equal($"Logo of {studio.Name} saved ({studio.Logo.Length} bytes)", Device.Toasts.Last());
        }

        [Fact]
        public void LogoUploadForAStudioTheServerDoesNotKnowShowsItsRefusal()
        {
            // The id S0 was never created on the server, so the screen shows no logo and the
            // upload is refused.
            Store(new Profile { StudioUniqueId = "S0", Type = "Studio" });
            OnMainPage();
            Device.TapItem(Resource.Id.gridView1, 1);
            Assert.Null(View<ImageView>(Resource.Id.imageView).Shown);
            Device.Click(Resource.Id.btnimage);
            Device.Pick(Device.AddImage("logo.png", Png(2, 2)));
            Device.Click(Resource.Id.btnupload);
            Assert.Equal("Unknown studio S0", Device.Toasts.Last());
        }

        [Fact]
        public void GalleryShowsTheSlotsAndUploadsSlotThree()
        {
            var studio = SignedIn();
            // Gallery index 0 is slot 1, so Iv1 shows a bitmap while the empty slot 2 shows
            // nothing.
            studio.Gallery[0] = Png(3, 3);
            OnMainPage();
            Device.TapItem(Resource.Id.gridView1, 3);
            Assert.IsType<Bitmap>(View<ImageView>(Resource.Id.Iv1).Shown);
            Assert.Null(View<ImageView>(Resource.Id.Iv2).Shown);
            Device.Click(Resource.Id.btnu3);
            Assert.Equal("Please choose current gallery image!", Device.Toasts.Last());
            Device.Click(Resource.Id.btns3);
            var picked = Device.AddImage("g3.png", Png(4, 4));
            Device.Pick(picked);
            // Before upload, slot 3 shows the picked item itself, not a decoded bitmap.
            Assert.Same(picked, View<ImageView>(Resource.Id.Iv3).Shown);
            Device.Click(Resource.Id.btnu3);
            // The slot 3 upload lands at index 2, and its first byte 0xFF is the start of a JPEG.
            Assert.Equal(0xFF, studio.Gallery[2][0]);
            Assert.Equal($"Gallery image 3 of {studio.Name} saved", Device.Toasts.Last());
        }

        [Fact]
        public void PrivateGalleryUploadStoresThePickAndReloadsThePage()
        {
            var studio = SignedIn();
            // Granted at install, as the manifest asks for it and targets API 21.
            Device.Grant(Android.Manifest.Permission.ReadExternalStorage);
            OnMainPage();
            // Tile 4 opens the private gallery upload screen on the studio's private gallery page.
            Device.TapItem(Resource.Id.gridView1, 4);
            Assert.Equal(root.URl + "androidmobile/MobilePrivateGallery?UniqueId=" + studio.Id, Device.Web.Url);
            Device.Click(Resource.Id.buttonUploadPicture);
            Assert.Equal("Please choose current gallery image!", Device.Toasts.Last());
            Device.Click(Resource.Id.buttonLoadPicture);
            Device.Pick(Device.AddImage("p.png", Png(2, 2)));
            Device.Click(Resource.Id.buttonUploadPicture);
            Assert.Single(studio.Private);
            Assert.Equal($"Private gallery image 1 of {studio.Name} saved", Device.Toasts.Last());
            // The page is reloaded after the upload, so its HTML counts the new image.
            Assert.Contains("1 private gallery images", Device.Html);
        }

        [Fact]
        public void LocationScreenPostsThePickedPlace()
        {
            var studio = SignedIn();
            // The portal is started first, and the location screen opens on top of it.
            Device.Start<MobileApplication>();
            Device.Start<LocationActivity>();
            Device.Click(Resource.Id.btnlocation);
            Device.PickPlace("Dropped pin", null, 12.97, 77.59);
            // A place with no known address saves a dash for country, state and city and leaves
            // the area null.
            Assert.Equal(("-", "-", "-", null), (studio.Country, studio.State, studio.City, studio.Area));
            Assert.StartsWith("Country Name:-\n City:-\n Address:\n Location of", View<TextView>(Resource.Id.txtLocation).Text);

            // The state here is empty, so it is saved as a dash like a missing one.
            Device.AddAddress(12.97, 77.59, "India", "", "Bengaluru");
            Device.Click(Resource.Id.btnlocation);
            Device.PickPlace("Lens Studio", "1 MG Road", 12.97, 77.59);
            // The longitude saved is the one picked.
            Assert.Equal(("India", "-", "Bengaluru", "1 MG Road", 77.59), (studio.Country, studio.State, studio.City, studio.Area, studio.Longitude));
            Assert.Equal($"Country Name:India\n City:Bengaluru\n Address:1 MG Road\n Location of {studio.Name} saved: 1 MG Road, Bengaluru, India",
                View<TextView>(Resource.Id.txtLocation).Text);
        }

        [Fact]
        public void WebScreensLoadTheirPageForTheProfileAndUpFinishes()
        {
            var studio = SignedIn();
            Device.Start<MainActivity>();
            foreach (var (screen, page) in new[]
            {
                (typeof(ConfigurationActivity), "androidmobile/Configuration?UniqueId=" + studio.Id),
                (typeof(ServicesActivity), "AndroidMobile/services?UniqueID=" + studio.Id),
                (typeof(WebsiteEditInfoActivity), "androidmobile/UpdateMainInformation?UniqueId=" + studio.Id),
                (typeof(PPActivity), "androidmobile/PP?UniqueId=" + studio.Id),
                (typeof(ProjectListActivity), "androidmobile/MyProjectList?UniqueId=" + studio.Id),
                (typeof(ProjectAssignActivity), "AndroidMobile/ListSEC"),
                (typeof(PhotoCreationActivity), "AndroidMobile/SearchCreation")
            })
            {
                // Each web screen loads its own page for the profile, and Up must finish it, not
                // just hide it.
                var activity = Device.Start(screen);
                Assert.Equal(root.URl + page, Device.Web.Url);
                Device.Up();
                Assert.DoesNotContain(activity, Device.Stack);
            }
            var edit = Device.Start<WebsiteEditInfoActivity>();
            // The edit screen's title starts with the profile's type.
            Assert.Equal(studio.Type + " Edit Info", edit.ActionBar.Title);
        }

        [Fact]
        public void ValidateMobileTakesTenDigitsStartingFiveToNine()
        {
            // Valid numbers are exactly ten digits with the first from 5 to 9, with no plus sign
            // and no spaces.
            Assert.True(root.validateMobile("9876543210"));
            Assert.True(root.validateMobile("5000000000"));
            foreach (var bad in new[] { "4876543210", "+919876543210", "987654321", "98765432101", "98765 4321" })
                Assert.False(root.validateMobile(bad));
            // A null number throws instead of returning false.
            Assert.Throws<ArgumentNullException>(() => root.validateMobile(null));
        }

        [Fact]
        public void ValidateEmailTakesAddressesWithADomain()
        {
            // An address needs a part before the at sign without spaces, and a dotted domain whose
            // last label has two or more letters, so example.c fails.
            Assert.True(root.validateEmail("asha.k@example.com"));
            Assert.True(root.validateEmail("a-b@mail.example.co"));
            foreach (var bad in new[] { "asha@example", "asha.example.com", "asha@example.c", "as ha@example.com" })
                Assert.False(root.validateEmail(bad));
        }

        [Fact]
        public void GetRequestAnswersEmptyForABlankBody()
        {
            // Port 0 lets the system choose a free port, which is then read back from
            // LocalEndpoint for the URL.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = Task.Run(() =>
            {
                using var client = listener.AcceptTcpClient();
                var stream = client.GetStream();
                // One read of the request before replying, then a three-byte body of a space, a
                // carriage return and a line feed.
                stream.Read(new byte[4096]);
                stream.Write("HTTP/1.1 200 OK\r\nContent-Length: 3\r\nConnection: close\r\n\r\n \r\n"u8);
            });
            // The body holds only white space, and GetRequest is expected to return an empty
            // string.
            Assert.Equal("", APIFuctions.GetRequest($"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/"));
            // Waiting on the task surfaces any exception the server thread threw.
            server.Wait();
            listener.Stop();
        }

        [Fact]
        public void MainPageResponseHasAValueOnlyForAKnownStudio()
        {
            var studio = NewStudio();
            // Index 6 is the seventh gallery slot, so its path ends in gallery7.
            studio.Gallery[6] = Png(1, 1);
            // MainPageresponse reads the static CurrentProfile, so the test sets it directly
            // instead of signing in.
            MainActivity.CurrentProfile = new Profile { StudioUniqueId = studio.Id };
            var known = GetMainPageProperties.MainPageresponse();
            Assert.Equal($"files/{studio.Id}/gallery7", known.Value.gallery7);
            // No logo was stored for this studio, so its field is null.
            Assert.Null(known.Value.logo);
            MainActivity.CurrentProfile = new Profile { StudioUniqueId = "S0" };
            // For the unknown id S0 the response carries no value.
            Assert.Null(GetMainPageProperties.MainPageresponse().Value);
        }

        [Fact]
        public void LogoClientKeepsTheTappedLinkAndStaysOnThePage()
        {
            var studio = NewStudio();
            Device.Start<MainActivity>();
            // LogoClient replaces the app's own client on the home page.
            Device.Web.SetWebViewClient(new LogoClient(Device.Top));
            Device.Tap(studio.Name);
            // The tapped link is kept in the static getStudioUrl, resolved against the site root.
            Assert.Equal(root.URl + "AndroidMobile/SearchStudio?Sid=" + studio.Id, LogoClient.getStudioUrl);
            // The page stays on MainUrl because WebView.Tap loads only when
            // ShouldOverrideUrlLoading returns false, so this client takes the link itself.
            Assert.Equal(MainActivity.MainUrl, Device.Web.Url);
            Assert.IsType<MainActivity>(Device.Top);
        }
    }
}
