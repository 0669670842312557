/*
 * Drives the game by scripted UI commands against a local service seeded with an account, checking
 * the log-in screen end to end. Each test makes a Service, hands its Url to a Game, and searches
 * the text that Game.Do and Game.LogIn return: scene changes, shown widgets and warnings. Some
 * tests search the service's own Output log instead. Remembered credentials are checked by opening
 * a second Game on the first one's DataPath, and the offline case passes a null Url.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace BrilaRia.Tests
{
    /// <summary>LoginScreen's jobs against the service stand-in, and the offline expiry.</summary>
    public class LoginTests
    {
        /// <summary>
        /// Widgets are addressed by appending a child path to one of these two menu paths.
        /// </summary>
        private const string Login = "UI Root/MenuController/LoginMenu";
        private const string NewUser = "UI Root/MenuController/NewUserMenu";

        [Fact]
        public void LogInFailsOnAWrongPasswordThenLoadsCreateUsernameAndRemembersTheLogIn()
        {
            using Service service = new Service("bob:secret1:bob@example.com");
            using (Game game = new Game(service.Url))
            {
                // While online, the offline warning is present but inactive, and the new-user and
                // forgot-password buttons are not marked inactive; the offline test expects the
                // reverse.
                string shown = game.Do("wait 1", "show " + Login);
                Assert.Contains("LoginMenu/OfflineWarning (inactive)", shown);
                Assert.DoesNotContain("NewUser (inactive)", shown);
                Assert.DoesNotContain("ForgotPassword (inactive)", shown);

                // The rejection may show up in LogIn's own output or only in the warning label, so
                // both texts are joined before the search.
                Assert.Contains("\"Incorrect username or password\"", game.LogIn("bob", "wrong") + game.Do("show " + Login + "/LoginWarning"));
                // The loading screen counts its bar up ("0 %" ... "100 %") before it lets the next scene in.
                game.Do("click " + Login + "/SaveCheckbox", "type " + Login + "/UserName bob", "type " + Login + "/Password secret1", "click " + Login + "/LoginButton");
                // Forty-eight rounds of a 0.25 s wait and a read of the bar text give the loading
                // screen 12 s, sampled every quarter second. The pattern needs some reading from 1
                // % to 99 % between the LoadingScreen and CreateUsername scene lines, so a bar
                // that jumps straight to the end fails.
                string loading = game.Do(Enumerable.Repeat(new[] { "wait 0.25", "show UI Root/MenuController/LoadingMenu/LoadingBarText" }, 48).SelectMany(c => c).ToArray());
                Assert.Matches(@"\[scene\] LoadingScreen[\s\S]*LoadingBarText: ""[1-9]\d? %""[\s\S]*\[scene\] CreateUsername", loading);
                Assert.DoesNotContain("Missing menu: YesNoMenu", loading);

                using Game again = new Game(service.Url, game.DataPath);
                // The second game reads the first one's DataPath, so the ticked save box should
                // refill both fields.
                shown = again.Do("wait 1", "show " + Login);
                Assert.Contains("UserName: input=\"bob\"", shown);
                Assert.Contains("Password: input=\"secret1\"", shown);
                // Space on the focused log-in button logs in too.
                again.Do("press " + Login + "/LoginButton", "key Space", "wait 3");
                // Two log-ins have succeeded by now, the clicked one in the first game and this
                // keyboard one, and exactly two score requests are expected.
                Assert.Equal(2, Regex.Matches(service.Output, "POST /GetPlayerScores -> 200").Count);
            }
        }

        [Fact]
        public void ElevenFailedLogInsLockTheButton()
        {
            using Service service = new Service("bob:secret1:bob@example.com");
            using Game game = new Game(service.Url);
            // Ten wrong passwords still leave the button working. The eleventh brings the lock
            // message, after which even the right password loads no scene.
            for (int i = 0; i < 10; i++)
            {
                game.LogIn("bob", "wrong" + i);
            }
            Assert.DoesNotContain("Too many", game.Do("show " + Login + "/LoginWarning"));
            game.LogIn("bob", "wrong");
            Assert.Contains("Too many failed login attempts", game.Do("show " + Login + "/LoginWarning"));
            Assert.DoesNotContain("[scene] LoadingScreen", game.LogIn("bob", "secret1"));
        }

        [Fact]
        public void NewUserRefusesAMalformedEmailThenTheServiceMailsAnAccountThatLogsIn()
        {
            using Service service = new Service();
            using Game game = new Game(service.Url);
            game.Do("wait 1", "click " + Login + "/NewUser",
                "type " + NewUser + "/EmailUI/EmailInput ann@example", "type " + NewUser + "/EmailUI/ConfirmEmailInput ann@example",
                "click " + NewUser + "/AcceptButton");
            Assert.Contains("\"Email address is not valid\"", game.Do("show UI Root/MenuController/ModalAlertMenu"));

            game.Do("type " + NewUser + "/EmailUI/EmailInput ann@example.com", "type " + NewUser + "/EmailUI/ConfirmEmailInput ann@example.com",
                "click " + NewUser + "/AcceptButton");
            // The label asks for a number to be typed back, and the capture takes its digits.
            string code = Regex.Match(game.Do("show " + NewUser + "/CodeUI/CodeLabel"), "Please type '([0-9]+)'").Groups[1].Value;
            game.Do("type " + NewUser + "/CodeUI/CodeInput " + code, "click " + NewUser + "/AcceptButton", "wait 1");

            // The account details arrive only in the service's mail output, so the test blocks
            // until the password line is there before parsing it.
            service.WaitFor("^Password: ");
            Match mail = Regex.Match(service.Output, @"To: ann@example\.com[\s\S]*Player id: (\S+)\nPassword: (\S+)");
            Assert.True(mail.Success, service.Output);
            // The mailed player id, not the email address, is used as the user name.
            Assert.Contains("[scene] CreateUsername", game.LogIn(mail.Groups[1].Value, mail.Groups[2].Value));
        }

        [Fact]
        public void ForgotPasswordMailsANewPasswordThatLogsIn()
        {
            using Service service = new Service("bob:secret1:bob@example.com");
            using Game game = new Game(service.Url);
            game.Do("wait 1", "click " + Login + "/ForgotPassword",
                "type UI Root/MenuController/PasswordResetMenu/EmailInput bob@example.com",
                "click UI Root/MenuController/PasswordResetMenu/AcceptButton", "wait 1");
            service.WaitFor("^New password: ");
            string password = Regex.Match(service.Output, @"New password: (\S+)").Groups[1].Value;
            // The reset replaces the old password: the old one is now refused and the mailed one
            // works.
            Assert.Contains("\"Incorrect username or password\"", game.LogIn("bob", "secret1") + game.Do("show " + Login + "/LoginWarning"));
            Assert.Contains("[scene] CreateUsername", game.LogIn("bob", password));
        }

        [Fact]
        public void OfflineTheScreenWarnsAndALogInAnswersThatThisCopyHasExpired()
        {
            using Game game = new Game(null);
            // Without a service the offline warning is active, and the new-user button is
            // inactive.
            string shown = game.Do("wait 1", "show " + Login);
            Assert.Contains("LoginMenu/OfflineWarning: ", shown);
            Assert.Contains("NewUser (inactive)", game.Do("tree " + Login));
            game.LogIn("bob", "secret1");
            Assert.Contains("has expired", game.Do("show " + Login + "/LoginWarning"));
            Assert.Contains("Cannot load SolarSystem: offline with no player logged in, and this copy of BrilaRia has expired", game.Do("load SolarSystem"));
        }
    }
}
