// Test helpers: bob's data stored with and read from the game-service stand-in, as the game posts it.
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Xml.Serialization;
using Xunit;

namespace BrilaRia.Tests
{
    public static class ServiceData
    {
        /// <summary>Stores the player's data with the service, as the game does when it saves a player.</summary>
        public static void SavePlayer(Service service, Player player)
        {
            MemoryStream xml = new MemoryStream();
            new XmlSerializer(typeof(Player)).Serialize(xml, player);
            Post(service, "UpdateNewPlayer", new Dictionary<string, string>
            {
                ["PlayerId"] = player.Id,
                ["Player"] = Encoding.UTF8.GetString(xml.ToArray()),
                ["ExistingSession"] = Session(service)
            });
        }

        /// <summary>Stores a space object of bob's with the service, as the game does when it adds one.</summary>
        public static void Store(Service service, SpaceObject spaceObject)
        {
            MemoryStream xml = new MemoryStream();
            new XmlSerializer(typeof(SpaceObject)).Serialize(xml, spaceObject);
            Post(service, "InsertSpaceObject", new Dictionary<string, string>
            {
                ["ObjectId"] = spaceObject.ObjectId,
                ["PlayerId"] = "bob",
                ["Xml"] = Encoding.UTF8.GetString(xml.ToArray()),
                ["ExistingSession"] = Session(service)
            });
        }

        /// <summary>bob's space objects as the service keeps them (a new session, so the game's ends).</summary>
        public static string Stored(Service service)
        {
            return Post(service, "GetSpaceObjects", new Dictionary<string, string>
            {
                ["PlayerId"] = "bob",
                ["ExistingSession"] = Session(service)
            }).Replace("\\u001c", "\"").Replace("\\r", string.Empty).Replace("\\n", "\n");
        }

        public static string Session(Service service)
        {
            return Post(service, "ValidateNewPlayer", new Dictionary<string, string>
            {
                ["PlayerId"] = "bob",
                ["Password"] = UtilityMethods.WeakEncryption("secret1"),
                ["Version"] = LoginMenuController.VERSION
            }).Trim('"');
        }

        public static string Post(Service service, string endpoint, Dictionary<string, string> fields)
        {
            using HttpClient http = new HttpClient();
            StringContent body = new StringContent(JsonSerializer.Serialize(fields), Encoding.UTF8, "application/json");
            HttpResponseMessage reply = http.PostAsync(service.Url + "/" + endpoint, body).Result;
            string text = reply.Content.ReadAsStringAsync().Result;
            Assert.True(reply.IsSuccessStatusCode, endpoint + ": " + text);
            return text;
        }
    }
}
