using System.Text.RegularExpressions;
using Xunit;

namespace BrilaRia.Tests
{
    public class LoginTests
    {
        private const string Menus = "UI Root/MenuController";

        [Fact]
        public void OnlineScreenShowsLogInWithoutOfflineWarning()
        {
            using Service service = new Service();
            using Game game = new Game(service.Url);
            string shown = game.Do("wait 1", "show " + Menus + "/LoginMenu");
            Assert.Contains("LoginMenu/OfflineWarning (inactive)", shown);
            Assert.Contains("POST /InsertIpAddress -> 200", service.Output);
        }
    }
}
