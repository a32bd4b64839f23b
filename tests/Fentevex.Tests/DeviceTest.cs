using System.Net.Http;
using System.Threading;
using Android.App;
using Backend;
using Fentevex.Activities;
using Fentevex.DB;
using Fentevex.Models;
using SkiaSharp;
using StandIn;
using Xunit;

// One phone: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fentevex.Tests
{
    /// <summary>
    /// One stand-in server for the run, with root.URl pointed at it; a clean device, and a fresh
    /// app process, for each test.
    /// </summary>
    public abstract class DeviceTest
    {
        protected static readonly StudioServer Server = StartServer();
        protected static readonly HttpClient Http = new(new HttpClientHandler { AllowAutoRedirect = false });
        static int lastMobile = 900000000;

        static StudioServer StartServer()
        {
            var server = StudioServer.Start("--urls", "http://127.0.0.1:0");
            root.URl = server.Url + "/";
            return server;
        }

        protected DeviceTest()
        {
            Device.Reset();
            MobileApplication.CurrentProfile = null;
        }

        protected static string NewMobile() => "9" + Interlocked.Increment(ref lastMobile);

        /// <summary>A studio registered through the server's register form.</summary>
        protected static Studio NewStudio()
        {
            var mobile = NewMobile();
            var answer = Http.GetAsync(root.URl + "mobileapplication/register?StudioName=Studio" + mobile + "&StudioOwnerName=Owner&MobileNumber=" +
                mobile + "&EmailAddress=o" + mobile + "@example.com&Password=pw&ConfirmPassword=pw&Type=Editor").Result;
            return Server.Studios[answer.Headers.Location.Query.Split("Id=")[1]];
        }

        /// <summary>A phone signed in to a new studio: its profile stored as sign-in stores it.</summary>
        protected static Studio SignedIn(Studio studio = null)
        {
            studio ??= NewStudio();
            Store(new Profile { StudioUniqueId = studio.Id, Type = studio.Type });
            return studio;
        }

        protected static void Store(Profile profile) => Db().store(profile);

        protected static Profile Stored() => Db().getDefault();

        static ProfileDB Db()
        {
            var db = new ProfileDB(Application.Context);
            db.createProfile();
            return db;
        }

        protected static byte[] Png(int width, int height)
        {
            using var bitmap = new SKBitmap(width, height);
            bitmap.Erase(SKColors.Teal);
            return bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
        }
    }
}
