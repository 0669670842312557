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
        public static void SavePlayer(Service service, Player player, string password = "secret1")
        {
            Post(service, "UpdateNewPlayer", new Dictionary<string, string>
            {
                ["PlayerId"] = player.Id,
                ["Player"] = Xml(player),
                ["ExistingSession"] = Session(service, player.Id, password)
            });
        }

        /// <summary>Stores a space object of bob's with the service, as the game does when it adds one.</summary>
        public static void Store(Service service, SpaceObject spaceObject)
        {
            Post(service, "InsertSpaceObject", new Dictionary<string, string>
            {
                ["ObjectId"] = spaceObject.ObjectId,
                ["PlayerId"] = "bob",
                ["Xml"] = Xml(spaceObject),
                ["ExistingSession"] = Session(service)
            });
        }

        /// <summary>bob's space objects as the service keeps them (a new session, so the game's ends).</summary>
        public static string Stored(Service service)
        {
            return Query(service, "GetSpaceObjects");
        }

        /// <summary>What the service answers the player for that endpoint in a new session (the XML it keeps, quotes restored).</summary>
        public static string Query(Service service, string endpoint, string id = "bob", string password = "secret1")
        {
            return Post(service, endpoint, new Dictionary<string, string>
            {
                ["PlayerId"] = id,
                ["ExistingSession"] = Session(service, id, password)
            }).Replace("\\u001c", "\"").Replace("\\r", string.Empty).Replace("\\n", "\n");
        }

        /// <summary>A new session of the player's (the game's, if it runs, ends).</summary>
        public static string Session(Service service, string id = "bob", string password = "secret1")
        {
            return Post(service, "ValidateNewPlayer", new Dictionary<string, string>
            {
                ["PlayerId"] = id,
                ["Password"] = UtilityMethods.WeakEncryption(password),
                ["Version"] = LoginMenuController.VERSION
            }).Trim('"');
        }

        public static string Xml<T>(T value)
        {
            MemoryStream xml = new MemoryStream();
            new XmlSerializer(typeof(T)).Serialize(xml, value);
            return Encoding.UTF8.GetString(xml.ToArray());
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
