// Stands in for the studio-directory web site that the app talks to at root.URl: the pages its
// WebViews show and its JSON API under api/MobileUsers. Studios, enquiries and uploads are kept in
// memory, and every answer is computed from them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Backend
{
    public class Studio
    {
        public string Id, Name, Owner, Mobile, Email, Password, Type;
        public string Country, State, City, Area;
        public double Latitude, Longitude;
        public byte[] Logo;
        public byte[][] Gallery = new byte[7][];
        public List<byte[]> Private = new();
        public List<Enquiry> Enquiries = new();
    }

    public record Enquiry(string Name, string Email, string Mobile, string Message);

    public class StudioServer
    {
        /// <summary>The key that the app's Encryption puts on shared links.</summary>
        const string ShareKey = "StudioDirectoryShareKey!";
        static readonly JsonSerializerOptions json = new() { PropertyNamingPolicy = null };
        static readonly string[] idParameters = { "UniqueId", "Uid", "MainLayoutid", "EnquiresId", "Sid", "Id" };
        public readonly ConcurrentDictionary<string, Studio> Studios = new(StringComparer.OrdinalIgnoreCase);
        int lastId = 1000;

        public WebApplication App { get; private set; }
        /// <summary>The site's address, such as http://127.0.0.1:5080 (a port of 0 gets a free one).</summary>
        public string Url => App.Urls.First();

        public static StudioServer Start(params string[] args)
        {
            var server = new StudioServer();
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            var app = server.App = builder.Build();
            app.Use((context, next) =>
            {
                context.Request.Path = new PathString(Regex.Replace(context.Request.Path.Value, "/{2,}", "/"));
                return next(context);
            });
            app.UseRouting();
            app.MapGet("api/MobileUsers/WholeInfoEditorOrStudio", (string uniqueId) => server.WholeInfo(uniqueId));
            app.MapPost("api/MobileUsers/{action}", async (string action, HttpRequest request) =>
                server.Api(action, (await JsonDocument.ParseAsync(request.Body)).RootElement));
            app.MapGet("files/{id}/{name}", (string id, string name) => server.Image(id, name));
            app.MapGet("{**path}", (string path, HttpRequest request) => server.Page(path ?? "", request));
            app.Start();
            return server;
        }

        static IResult Answer(int code, string message, object value = null) => Results.Json(new
        {
            Status = code == 200 ? "Success" : "Failure",
            ResponseType = code == 200 ? "Success" : "Error",
            Message = message,
            ResponseCode = code,
            Value = value
        }, json);

        IResult WholeInfo(string id)
        {
            if (!Studios.TryGetValue(id, out var studio))
                return Answer(404, "No studio " + id);
            string path(byte[] image, string name) => image == null ? null : $"files/{studio.Id}/{name}";
            var value = new Dictionary<string, string> { ["Slider1"] = null, ["Slider2"] = null, ["logo"] = path(studio.Logo, "logo") };
            for (int i = 1; i <= 7; i++)
                value["gallery" + i] = path(studio.Gallery[i - 1], "gallery" + i);
            return Answer(200, "Images of " + studio.Name, value);
        }

        IResult Api(string action, JsonElement data)
        {
            string text(string name) => data.TryGetProperty(name, out var p) && p.ValueKind == JsonValueKind.String ? p.GetString() : null;
            if (!Studios.TryGetValue(text("UniqueId") ?? "", out var studio))
                return Answer(404, "Unknown studio " + text("UniqueId"));
            switch (action.ToLowerInvariant())
            {
                case "updatelocation":
                    studio.Country = text("Country"); studio.State = text("State"); studio.City = text("City"); studio.Area = text("Area");
                    studio.Latitude = data.GetProperty("latitude").GetDouble();
                    studio.Longitude = data.GetProperty("longitude").GetDouble();
                    return Answer(200, $"Location of {studio.Name} saved: {studio.Area}, {studio.City}, {studio.Country}");
                case "uploadlogofrommobile":
                    if (!(Decode(text("LogoUrl")) is byte[] logo))
                        return Answer(400, "The logo is not a JPEG or PNG image");
                    studio.Logo = logo;
                    return Answer(200, $"Logo of {studio.Name} saved ({logo.Length} bytes)");
                case "mobilegallery":
                    int position = data.TryGetProperty("SilderPos", out var p) ? p.GetInt32() : 0;
                    if (position < 1 || position > 7)
                        return Answer(400, "The gallery position must be 1 to 7");
                    if (!(Decode(text("Base64String")) is byte[] picture))
                        return Answer(400, "The gallery image is not a JPEG or PNG image");
                    studio.Gallery[position - 1] = picture;
                    return Answer(200, $"Gallery image {position} of {studio.Name} saved");
                case "privategalleryupload":
                    if (!(Decode(text("Base64String")) is byte[] photo))
                        return Answer(400, "The private gallery image is not a JPEG or PNG image");
                    studio.Private.Add(photo);
                    return Answer(200, $"Private gallery image {studio.Private.Count} of {studio.Name} saved");
            }
            return Results.NotFound();
        }

        /// <summary>The image in the Base64 text, or null when it is not a JPEG or PNG.</summary>
        static byte[] Decode(string base64)
        {
            try
            {
                var data = Convert.FromBase64String(base64 ?? "");
                bool jpeg = data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF;
                bool png = data.Length > 8 && data.AsSpan(0, 8).SequenceEqual(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
                return jpeg || png ? data : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        IResult Image(string id, string name)
        {
            if (!Studios.TryGetValue(id, out var studio))
                return Results.NotFound();
            var match = Regex.Match(name.ToLowerInvariant(), @"^(logo|gallery|private)(\d*)$");
            int n = match.Groups[2].Value == "" ? 0 : int.Parse(match.Groups[2].Value);
            var image = match.Groups[1].Value switch
            {
                "logo" => studio.Logo,
                "gallery" => n >= 1 && n <= 7 ? studio.Gallery[n - 1] : null,
                "private" => n >= 1 && n <= studio.Private.Count ? studio.Private[n - 1] : null,
                _ => null
            };
            return image == null ? Results.NotFound() : Results.File(image, image[0] == 0xFF ? "image/jpeg" : "image/png");
        }

        static string E(string text) => WebUtility.HtmlEncode(text);

        static IResult Html(string title, string body, int status = 200) =>
            Results.Content($"<html><head><title>{E(title)}</title></head><body>\n{body}\n</body></html>", "text/html; charset=utf-8", null, status);

        IResult Page(string path, HttpRequest request)
        {
            string q(string name) => request.Query[name].ToString();
            string site = $"{request.Scheme}://{request.Host}/";
            var page = path.TrimEnd('/').Split('/').Last();
            switch (page.ToLowerInvariant())
            {
                case "login_register":
                    return LoginPage("");
                case "login":
                    var member = Studios.Values.FirstOrDefault(s => s.Mobile == q("MobileNumber"));
                    if (member == null || member.Password != q("Password"))
                        return LoginPage("Wrong mobile number or password.");
                    return Results.Redirect(site + "MobileApplication/MobileApplicationLogin?Status=1&Id=" + member.Id);
                case "register":
                    var reason = !Regex.IsMatch(q("MobileNumber"), "^[5-9][0-9]{9}$") ? "The mobile number must be ten digits, the first one 5 to 9."
                        : Studios.Values.Any(s => s.Mobile == q("MobileNumber")) ? "This mobile number is already registered."
                        : !Regex.IsMatch(q("EmailAddress"), @"^[^@\s]+@[^@\s]+\.[A-Za-z]{2,}$") ? "The email address is not valid."
                        : q("Password") == "" || q("Password") != q("ConfirmPassword") ? "The passwords are empty or differ."
                        : null;
                    if (reason != null)
                        return LoginPage(reason);
                    var newId = "S" + Interlocked.Increment(ref lastId);
                    Studios[newId] = new Studio
                    {
                        Id = newId, Name = q("StudioName"), Owner = q("StudioOwnerName"), Mobile = q("MobileNumber"),
                        Email = q("EmailAddress"), Password = q("Password"), Type = q("Type")
                    };
                    return Results.Redirect(site + "MobileApplication/MobileApplicationLogin?Status=1&Id=" + newId);
                case "splash":
                    return Html("Studio directory", StudioList() +
                        "\n<a href=\"#Login\">Login</a> <a href=\"#Register\">Register</a> <a href=\"#Dashboard\">Dashboard</a>" +
                        " <a href=\"#MainPage\">Main page</a> <a href=\"#Logout\">Logout</a>");
                case "mobilewebsite":
                case "mobilevisitorsapp":
                case "skipsformpage":
                    return Html("Visitors' website", StudioList() +
                        "\n<form id=\"enquiry\" action=\"/formobile/Enquiry\"><select name=\"UniqueId\">" +
                        string.Concat(Studios.Values.Select(s => $"<option value=\"{E(s.Id)}\">{E(s.Name)}</option>")) +
                        "</select><input name=\"Name\"><input name=\"Email\"><input name=\"Mobile\"><textarea name=\"Message\"></textarea>" +
                        "<input type=\"submit\" value=\"Send enquiry\"></form>");
                case "fentevex_studios":
                    var shared = Decrypt(q("UniqueId"));
                    return shared != null && Studios.TryGetValue(shared, out var found)
                        ? Html(found.Name, StudioView(found))
                        : Html("Not found", "<p>No studio for this link</p>", 404);
            }
            var id = idParameters.Select(q).FirstOrDefault(v => v != "");
            if (id == null)
                return Html(page, StudioList());
            if (!Studios.TryGetValue(id, out var studio))
                return Html("Not found", "<p>No studio " + E(id) + "</p>", 404);
            switch (page.ToLowerInvariant())
            {
                case "enquiry":
                    studio.Enquiries.Add(new Enquiry(q("Name"), q("Email"), q("Mobile"), q("Message")));
                    return Html("Enquiry sent", $"<p>Your enquiry was sent to {E(studio.Name)}.</p>");
                case "enquiries":
                    return Html("Enquiries - " + studio.Name, "<ul>" + string.Concat(studio.Enquiries.Select(e =>
                        $"<li>{E(e.Name)}: {E(e.Message)} <a href=\"LeadCalls~{E(e.Mobile)}\">Call</a> <a href=\"LeadSMS~{E(e.Email)}\">Email</a></li>")) + "</ul>");
                case "mainlayout":
                    return Html("Portal - " + studio.Name, StudioView(studio) + "\n" + string.Join(" ", new[]
                    {
                        ("Configuration", "/MobileApplication/ConfigLayout?UniqueId=ConfigId"),
                        ("Logo", "/MobileApplication/LogoLayout?UniqueId=LogoId&Type=LogoType"),
                        ("Slider", "/MobileApplication/SliderLayout?UniqueId=SliderId&Type=SliderType"),
                        ("Enquiries", "/androidmobile/Enquiries?EnquiresId=EId"),
                        ("Main layout", "/MobileApplication/MainLayout?MainLayoutid=MLid"),
                        ("Gallery", "/MobileApplication/GalleryLayout?UniqueId=Gid&Type=Gtype"),
                        ("Services", "/MobileApplication/ServiceLayout?UniqueId=SLid"),
                        ("My private gallery", "/MobileApplication/PrivateGallery?UniqueId=Pid&Type=Ptype"),
                        ("Logout", "/MobileApplication/Logout"),
                        ("Share", "/MobileApplication/Share"),
                        ("Location", "/MobileApplication/Location")
                    }.Select(l => $"<a href=\"{E(l.Item2)}\">{l.Item1}</a>")) + "\n<input type=\"file\" name=\"photo\" accept=\"image/*\">");
            }
            return Html(page + " - " + studio.Name, StudioView(studio));
        }

        static IResult LoginPage(string reason) => Html("Login or register",
            $"<p class=\"message\">{E(reason)}</p>\n" +
            "<form id=\"login\" action=\"/mobileapplication/login\"><input name=\"MobileNumber\"><input name=\"Password\" type=\"password\">" +
            "<input type=\"submit\" value=\"Login\"></form>\n" +
            "<form id=\"register\" action=\"/mobileapplication/register\"><input name=\"StudioName\"><input name=\"StudioOwnerName\">" +
            "<input name=\"MobileNumber\"><input name=\"EmailAddress\"><input name=\"Password\" type=\"password\">" +
            "<input name=\"ConfirmPassword\" type=\"password\"><select name=\"Type\"><option>Studio</option><option>Editor</option></select>" +
            "<input type=\"submit\" value=\"Register\"></form>\n" +
            "<a href=\"/mobileapplication/MobileVisitorsApp\">Visitors' website</a> <a href=\"/mobileapplication/SkipsFormpage\">Skip</a>");

        string StudioList() => "<ul>" + string.Concat(Studios.Values.OrderBy(s => s.Id).Select(s =>
            $"<li><a href=\"/AndroidMobile/SearchStudio?Sid={E(s.Id)}\">{E(s.Name)}</a></li>")) + "</ul>";

        static string StudioView(Studio s)
        {
            string img(byte[] image, string name) => image == null ? "" : $"<img src=\"/files/{E(s.Id)}/{name}\">";
            return $"<h1>{E(s.Name)}</h1><p>{E(s.Type)} of {E(s.Owner)}, {E(s.Mobile)}, {E(s.Email)}</p>" +
                $"<p>Location: {E(s.Area)}, {E(s.City)}, {E(s.State)}, {E(s.Country)}</p>" +
                $"<p>Logo: {img(s.Logo, "logo")}</p><p>Gallery: {string.Concat(s.Gallery.Select((g, i) => img(g, "gallery" + (i + 1))))}</p>" +
                $"<p>{s.Private.Count} private gallery images, {s.Enquiries.Count} enquiries</p>" +
                $"<a href=\"/AndroidMobile/PrivateGallery?UniqueId={E(s.Id)}\">Private gallery</a>";
        }

        static string Decrypt(string text)
        {
            try
            {
                using var md5 = MD5.Create();
                using var tdes = TripleDES.Create();
                tdes.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(ShareKey));
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;
                var data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(tdes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException)
            {
                return null;
            }
        }
    }
}
