/*
 * Turns objects into UTF-8 JSON text and back with DataContractJsonSerializer; callers pair
 * JsonSerializer with APIFuctions.makePostRequest and JsonDeserialize with the reply body.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;


namespace Fentevex.Model
{

    public class JSON
    {
        public static string JsonSerializer<T>(T t)
        {
            DataContractJsonSerializer jsonSerialize = new DataContractJsonSerializer(typeof(T));
            MemoryStream ms = new MemoryStream();
            jsonSerialize.WriteObject(ms, t);
            string jsonString = Encoding.UTF8.GetString(ms.ToArray());
            ms.Close();

            return jsonString;
        }

        public static T JsonDeserialize<T>(string jsonString)
        {
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
            // Malformed or empty input makes ReadObject throw, and callers decide whether to
            // catch.
            T jsonresponse = (T)ser.ReadObject(stream);
            
            return jsonresponse;
        }
    }
}
