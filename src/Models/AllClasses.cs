/*
 * Request and response shapes for the login, register, profile and main-page APIs, plus the
 * blocking HTTP helpers that send them. APIFuctions.GetRequest and makePostRequest build on
 * root.URl and JsonHeaderAJ, and the replies are parsed with Model.JSON. GetMainPageProperties
 * chains these steps: it fills the profile id into an endpoint, fetches it, and deserializes the
 * reply, hiding any failure behind an empty result. Profile is the record ProfileDB stores and the
 * app keeps as CurrentProfile.
 */
using System;
using System.Net;
using System.IO;
using Android.Widget;
using Android.Media;
using Android.App;
using Fentevex.Activities;

namespace Fentevex.Models
{
    class AllClasses
    {

    }

    /// <summary>
    /// HTTP methods of the API calls; the names are sent as the request method.
    /// </summary>
    enum Methods
    {
        Get,
        Post
    }
    public class LoginPayload
    {

        public string MobileNumber { get; set; }

        public string Password { get; set; }
    }

    public class LoginResponse : Response
    {
        public Profile Value { get; set; }
    }

    /// <summary>
    /// StudioUniqueId and Type from this record fill the URL tokens in webviewClient.
    /// </summary>
    public class Profile
    {

        public long Sid { get; set; }

        public string StudioName { get; set; }

        public string StudioOwnerName { get; set; }

        public string MobileNumber { get; set; }

        public string EmailAddress { get; set; }


        public string StudioAddress { get; set; }


        public string Password { get; set; }

        public string RegDate { get; set; }

        public string StudioUniqueId { get; set; }

        public string Alternatemobileno { get; set; }

        public string LandlineNo { get; set; }

        public string SupportEmailId { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string Gender { get; set; }

        public string Country { get; set; }

        public string State { get; set; }

        public string Area { get; set; }

        public string ProfileLogo { get; set; }

        public string IsEmailVerfied { get; set; }

        public string Type { get; set; }

        public string Status { get; set; }

        public string IsMobileVerfied { get; set; }

        public string Otp { get; set; }

        public string AccessToken { get; set; }

        public string DeviceToken { get; set; }

        public string DeviceId { get; set; }
    }

    
    public class RegisterPayload
    {

        public string StudioName { get; set; }

        public string StudioOwnerName { get; set; }


        public string MobileNumber { get; set; }

        public string EmailAddress { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Sent to the server as it stands; nothing here compares it with Password.
        /// </summary>
        public string ConfirmPassword { get; set; }

        public string DeviceToken { get; set; }


        public string DeviceId { get; set; }


        public string Type { get; set; }

    }


    public class RegisterResponse : Response
    {
        public Profile Value { get; set; }
    }
   
    class APIFuctions
    {
        /// <summary>
        /// Blocking call that returns the body on status 200. It returns "" for a blank body or
        /// another success status such as 204. Error statuses make GetResponse throw WebException,
        /// which is not caught here.
        /// </summary>
        public static string GetRequest(string Url)
        {
            WebRequest request = WebRequest.Create(Url);
            request.ContentType = root.JsonHeaderAJ;
            request.Method = Methods.Get.ToString();
            string respString = "";

            using (HttpWebResponse resp = request.GetResponse() as HttpWebResponse)
            {
                if (resp.StatusCode == HttpStatusCode.OK)
                {
                    using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                    {
                        string results = sr.ReadToEnd();
                        if (string.IsNullOrWhiteSpace(results))
                        {
                            System.Console.WriteLine("Response String Is Invalid!");
                            return respString;
                        }
                        else
                        {
                            respString = results;

                        }
                    }
                }
            }

            return respString;
        }
        /// <summary>
        /// The request stream is closed before GetResponse, so the whole JSON body has been sent
        /// when the reply is read. Errors propagate to the caller.
        /// </summary>
        public static string makePostRequest(string url, string jsonparams)
        {
            string response = "";
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.ContentType = root.JsonHeaderAJ;
            request.Accept = root.JsonHeaderAJ;
            request.Method = Methods.Post.ToString();
            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
            {
                streamWriter.Write(jsonparams);
                streamWriter.Flush();
                streamWriter.Close();
            }
            var httpResponse = (HttpWebResponse)request.GetResponse();
            using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
            {
                response = streamReader.ReadToEnd();
            }
            return response;
        }
    }

   
    //Get Main Page Property
    class GetMainPageProperties 
    {
        /// <summary>
        /// Any failure, whether a null profile, a network error or a reply that does not parse, is
        /// swallowed and yields a new object with a null Value. For example, a "" body from
        /// GetRequest makes JsonDeserialize throw, and the empty object is returned, so callers
        /// must check Value.
        /// </summary>
        public static GetMainPageDetailsResponse MainPageresponse()
        {
            GetMainPageDetailsResponse getmainpageresp = new GetMainPageDetailsResponse();
            try
            {
                string URL = root.WholePageStudioEditor.Replace("IDD", MainActivity.CurrentProfile.StudioUniqueId);
                var response = APIFuctions.GetRequest(root.URl + URL);
                 getmainpageresp = Fentevex.Model.JSON.JsonDeserialize<GetMainPageDetailsResponse>(response);
            }
            catch(Exception e)
            {

            }
            return getmainpageresp;
          
        }

    }

    public class GetMainPageDetailsResponse : Response
    {
        public MainProperties  Value { get; set; }
    }

    public class MainProperties
    {
        public string Slider1 { get; set; }

        public string Slider2 { get; set; }

        public string gallery1 { get; set; }

        public string gallery2 { get; set; }

        public string gallery3 { get; set; }

        public string gallery4 { get; set; }

        public string gallery5 { get; set; }

        public string gallery6 { get; set; }

        public string gallery7 { get; set; }

        public string logo { get; set; }
    }

    

}
