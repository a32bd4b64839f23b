/*
 * Drives the home, sign-in and portal activities end to end on the StandIn device: each test
 * starts a screen, taps links or submits forms on the loaded page, then checks the top activity,
 * the web view's URL and title, the stored profile, toasts and intents sent outside the app. The
 * DeviceTest base supplies the starting state through SignedIn, NewStudio, NewMobile and Stored.
 * WebView.LoadUrl only posts the load through Device.Post, so a test that calls the web view
 * directly, such as GoBack, must call Device.Run before it checks anything.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Fentevex.Activities;
using StandIn;
using Xunit;

namespace Fentevex.Tests
{
    /// <summary>The home, sign-in and portal jobs.</summary>
    public class HomeAndPortalTests : DeviceTest
    {
        [Fact]
        public void MainActivityShowsTheHomePage()
        {
            Device.Start<MainActivity>();
            // MainUrl is the site root joined with SplashUrl, and the title is read from the
            // page's title element after HTML decoding.
            Assert.Equal(root.URl + root.SplashUrl, MainActivity.MainUrl);
            Assert.Equal(MainActivity.MainUrl, Device.Web.Url);
            Assert.Equal("Studio directory", Device.Web.Title);
        }

        [Fact]
        public void SignedOutHomeRoutesOpenLogin()
        {
            // Each link gets a fresh device because the first tap leaves LoginActivity on top.
            foreach (var link in new[] { "#Login", "#Register" })
            {
                Device.Reset();
                Device.Start<MainActivity>();
                Device.Tap(link);
                Assert.IsType<LoginActivity>(Device.Top);
            }
        }

        [Fact]
        public void SignedInHomeRoutesOpenTheOwnersScreensAndLogOut()
        {
            // The profile is stored before Start, so the home page offers the owner's routes
            // instead of sign-in.
            SignedIn();
            Device.Start<MainActivity>();
            Device.Tap("#Dashboard");
            Assert.IsType<MainDashboardActivity>(Device.Top);
            // Up returns to MainActivity so the next link is tapped on the home page again.
            Device.Up();
            Device.Tap("#MainPage");
            Assert.IsType<Nav_MainpageActivity>(Device.Top);
            Device.Up();
            Device.Tap("#Logout");
            // Logout must remove the stored profile and show exactly one toast.
            Assert.Null(Stored());
            Assert.Equal("You are logged out!", Device.Toasts.Single());
            // Logout opens a new MainActivity on top of the first one instead of reusing it, so
            // two are counted.
            Assert.Equal(2, Device.Stack.Count(a => a is MainActivity));
            Assert.IsType<MainActivity>(Device.Top);
        }

        [Fact]
        public void StudioLinkOpensItsPageAndPrivateGallery()
        {
            var studio = NewStudio();
            Device.Start<MainActivity>();
            // The studio's name is the link text on the directory page.
            Device.Tap(studio.Name);
            Assert.IsType<StudioActivity>(Device.Top);
            Assert.Equal(root.URl + "AndroidMobile/SearchStudio?Sid=" + studio.Id, Device.Web.Url);
            Device.Tap("Private gallery");
            Assert.IsType<PrivateGalleryActivity>(Device.Top);
            // PrivateUrl is kept on StudioActivity and carries the studio id as UniqueId, and the
            // web view must then show that same URL.
            Assert.Equal(root.URl + "AndroidMobile/PrivateGallery?UniqueId=" + studio.Id, StudioActivity.PrivateUrl);
            Assert.Equal(StudioActivity.PrivateUrl, Device.Web.Url);
        }

        [Fact]
        public void RegisterThenSignInStoresTheProfileAndOpensThePortal()
        {
            // A mobile number no other studio uses, so the Single lookup below finds exactly the
            // studio this registration created.
            var mobile = NewMobile();
            Device.Start<LoginActivity>();
            // No progress dialog is left showing once the login page has loaded.
            Assert.False(LoginActivity.progress.IsShowing);
            Device.Submit("register", ("StudioName", "Lens Studio"), ("StudioOwnerName", "Asha"), ("MobileNumber", mobile),
                ("EmailAddress", "asha@example.com"), ("Password", "pw1"), ("ConfirmPassword", "pw1"), ("Type", "Studio"));
            // Single throws if registration created no studio with this number, or more than one.
            var id = Server.Studios.Values.Single(s => s.Mobile == mobile).Id;
            // Registration alone signs in: both the stored profile and the in-memory
            // CurrentProfile carry the new id.
            Assert.Equal(id, Stored().StudioUniqueId);
            Assert.Equal(id, MainActivity.CurrentProfile.StudioUniqueId);

            // A fresh device with no stored profile, so the login below must store the profile on
            // its own.
            Device.Reset();
            Device.Start<LoginActivity>();
            Device.Submit("login", ("MobileNumber", mobile), ("Password", "pw1"));
            Assert.Equal(id, Stored().StudioUniqueId);
            Assert.IsType<MobileApplication>(Device.Top);
            // A successful login opens the portal on MainLayout for the same id, with its progress
            // dialog closed.
            Assert.Equal(root.URl + "MobileApplication/MainLayout?MainLayoutid=" + id, Device.Web.Url);
            Assert.False(MobileApplication.progress.IsShowing);
        }

        [Fact]
        public void RefusedSignInOrRegistrationStoresNothingAndSaysWhy()
        {
            var studio = NewStudio();
            Device.Start<LoginActivity>();
            // The refusal must appear in the page's HTML, not as a toast or a new screen.
            Device.Submit("login", ("MobileNumber", studio.Mobile), ("Password", "wrong"));
            Assert.Contains("Wrong mobile number or password.", Device.Html);
            // A number starting with 4 fails the ten-digit rule that validateMobile enforces, and
            // this form has no Type field.
            Device.Submit("register", ("StudioName", "X"), ("StudioOwnerName", "Y"), ("MobileNumber", "4876543210"),
                ("EmailAddress", "x@example.com"), ("Password", "p"), ("ConfirmPassword", "p"));
            Assert.Contains("The mobile number must be ten digits", Device.Html);
            Assert.IsType<LoginActivity>(Device.Top);
            Assert.Null(Stored());
        }

        [Fact]
        public void BackOnTheLoginPageClosesTheTask()
        {
            // Without a stored profile the portal sends the user to LoginActivity.
            Device.Start<MobileApplication>();
            Assert.IsType<LoginActivity>(Device.Top);
            Device.Back();
            // Back from that login page leaves no activity, not even the MobileApplication that
            // opened it.
            Assert.Empty(Device.Stack);
        }

        [Fact]
        public void VisitorsWebsiteOpensAndBackClosesTheTask()
        {
            Device.Start<LoginActivity>();
            Device.Tap("/mobileapplication/MobileVisitorsApp");
            Assert.IsType<MobileVisitors>(Device.Top);
            // The title comes from the visitors' page, which shows the site loaded after the tap.
            Assert.Equal("Visitors' website", Device.Web.Title);
            Device.Back();
            Assert.Empty(Device.Stack);
        }

        [Fact]
        public void PortalTokenLinksLoadWithTheProfileAndBackAsksBeforeLeaving()
        {
            // The studio's id and type are what each portal link is expected to carry in its query
            // string.
            var studio = SignedIn();
            string id = studio.Id, type = studio.Type;
            Device.Start<MobileApplication>();
            foreach (var (link, page) in new[]
            {
                ("Configuration", "MobileApplication/ConfigLayout?UniqueId=" + id),
                ("Logo", $"MobileApplication/LogoLayout?UniqueId={id}&Type={type}"),
                ("Slider", $"MobileApplication/SliderLayout?UniqueId={id}&Type={type}"),
                ("Enquiries", "androidmobile/Enquiries?EnquiresId=" + id),
                ("Main layout", "MobileApplication/MainLayout?MainLayoutid=" + id),
                ("Gallery", $"MobileApplication/GalleryLayout?UniqueId={id}&Type={type}"),
                ("Services", "MobileApplication/ServiceLayout?UniqueId=" + id),
                ("My private gallery", $"MobileApplication/PrivateGallery?UniqueId={id}&Type={type}")
            })
            {
                Device.Tap(link);
                // The first tap starts from MainLayout, and each later tap starts from the page
                // GoBack has reloaded.
                Assert.Equal(root.URl + page, Device.Web.Url);
                // GoBack only posts the reload, so Device.Run completes it before the next link is
                // tapped.
                Device.Web.GoBack();
                Device.Run();
            }
            // A link to another host keeps its token: the profile's id goes to the site alone.
            var elsewhere = root.URl.Replace("127.0.0.1", "localhost") + "MobileApplication/ConfigLayout?UniqueId=ConfigId";
            // The client is called directly with a URL whose host differs only in name from the
            // site's, and the posted load is then run.
            new webviewClient(Device.Top).ShouldOverrideUrlLoading(Device.Web, elsewhere);
            Device.Run();
            Assert.Equal(elsewhere, Device.Web.Url);
            Device.Back();
            // Back in the portal asks before leaving: No keeps MobileApplication on top, and Yes
            // closes the whole task.
            Assert.Equal("Do you want to Exit? Y/N", Device.Dialog.Message);
            Device.Press("No");
            Assert.IsType<MobileApplication>(Device.Top);
            Device.Back();
            Device.Press("Yes");
            Assert.Empty(Device.Stack);
        }

        [Fact]
        public void PortalLogoutDeletesTheProfileAndReturnsToLogin()
        {
            SignedIn();
            Device.Start<MobileApplication>();
            Device.Tap("Logout");
            Assert.Null(Stored());
            Assert.Equal("You are logged out!", Device.Toasts.Single());
            // Portal logout opens LoginActivity on top of the portal instead of finishing it.
            Assert.IsType<LoginActivity>(Device.Top);
            Assert.IsType<MobileApplication>(Device.Stack[^2]);
        }

        [Fact]
        public void ShareSendsALinkThatOpensTheStudio()
        {
            var studio = SignedIn();
            Device.Start<MobileApplication>();
            Device.Tap("Share");
            // Share sends exactly one intent outside the app: a chooser titled Share via that
            // wraps a plain-text send.
            var chooser = Device.Outside.Single();
            Assert.Equal("Share via", chooser.GetStringExtra(Intent.ExtraTitle));
            var send = (Intent)chooser.GetParcelableExtra(Intent.ExtraIntent);
            Assert.Equal("text/plain", send.Type);
            var link = send.GetStringExtra(Intent.ExtraText);
            Assert.StartsWith(root.URl + "default/Fentevex_Studios?UniqueId=", link);
            // Fetching the shared link must give the studio's own page, with its name as the
            // title.
            Assert.Contains("<title>" + studio.Name + "</title>", Http.GetStringAsync(link).Result);
        }

        [Fact]
        public void EnquiryLeadsOpenTheDialerAndOneEmail()
        {
            var studio = SignedIn();
            Device.Start<MobileVisitors>();
            // The visitor's enquiry is posted for this studio first, so the portal's Enquiries
            // page lists it as a lead.
            Device.Submit("enquiry", ("UniqueId", studio.Id), ("Name", "Ravi"), ("Email", "ravi@example.com"), ("Mobile", "9123456789"), ("Message", "Wedding"));
            Device.Start<MobileApplication>();
            Device.Tap("Enquiries");
            // The lead link text names the action and the number, separated by a tilde.
            Device.Tap("LeadCalls~9123456789");
            Assert.Equal(Intent.ActionDial, Device.Outside.Single().Action);
            // At this point the dial intent is the only one sent outside.
            Assert.Equal("tel:9123456789", Device.Outside.Single().DataString);
            Device.Tap("LeadSMS~ravi@example.com");
            // The predicate picks the mail intent among those sent, and Single requires that there
            // be exactly one.
            var email = Device.Outside.Single(i => i.Action == Intent.ActionSendto);
            Assert.Equal("mailto:ravi@example.com", email.DataString);
        }

        [Fact]
        public void PickedLocationIsSavedOnlyWhenTheUserSaysSo()
        {
            var studio = SignedIn();
            Device.Start<MobileApplication>();
            Device.Tap("Location");
            // With no address known for these coordinates the dialog still opens with an Address
            // line, and CANCEL closes it without saving.
            Device.PickPlace("Dropped pin", null, 12.97, 77.59);
            Assert.Contains("Address: ", Device.Dialog.Message);
            Device.Press("CANCEL");

            // Two addresses are known, and the pick at 12.98, 77.6 must resolve to the Bengaluru
            // entry at 12.97, 77.59, not Mumbai.
            Device.AddAddress(12.97, 77.59, "India", "Karnataka", "Bengaluru");
            Device.AddAddress(19.07, 72.87, "India", "Maharashtra", "Mumbai");
            Device.Tap("Location");
            Device.PickPlace("Lens Studio", "1 MG Road", 12.98, 77.6);
            Assert.Contains("Do You Want to Save the address?", Device.Dialog.Message);
            Device.Press("Save");
            // Country, state and city come from the resolved address, the area from the place's
            // own address, and the latitude from the pick rather than from the stored address.
            Assert.Equal(("India", "Karnataka", "Bengaluru", "1 MG Road"), (studio.Country, studio.State, studio.City, studio.Area));
            Assert.Equal(12.98, studio.Latitude);
            // After saving, the page shows the area and city together.
            Assert.Contains("1 MG Road, Bengaluru", Device.Html);

            Device.Tap("Location");
            Device.PickPlace("Elsewhere", "2 Marine Drive", 19.07, 72.87);
            Device.Press("CANCEL");
            // The Mumbai pick is cancelled, so the saved city stays Bengaluru.
            Assert.Equal("Bengaluru", studio.City);
        }

        [Fact]
        public void PageFileInputGetsThePickedImageAfterACancel()
        {
            SignedIn();
            Device.Start<MobileApplication>();
            Device.ChooseFile();
            var chooser = Device.Outside.Single();
            // The page's file input opens a chooser whose inner intent asks for images only.
            Assert.Equal("image/*", ((Intent)chooser.GetParcelableExtra(Intent.ExtraIntent)).Type);
            Device.Answer(Result.Canceled);
            // A cancel must still answer the callback, with null: Received is true and Value is
            // empty.
            Assert.True(Device.Chosen.Received);
            Assert.Null(Device.Chosen.Value);
            Device.ChooseFile();
            var picked = Device.AddImage("photo.png", Png(2, 2));
            Device.Pick(picked);
            // The second choice, made after the cancel, must deliver the picked image's URI as the
            // only value.
            Assert.Equal(picked.ToString(), Device.Chosen.Value.Single().ToString());
        }
    }
}
