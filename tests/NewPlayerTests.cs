/*
 * Checks a new player's first log-in through the game's text commands and the local service's log.
 * It covers choosing a unique username, picking languages, setting matching passwords and reaching
 * the mini-game on the next log-in. Each online test starts a Service with account strings, opens
 * a Game on its URL and asserts on the command output and on service.Output. The last test runs
 * offline instead, through Local and IOController's static state, and checks the save files
 * written to a temporary folder.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace BrilaRia.Tests
{
    /// <summary>A new player's first log-in: CreateUsername, then PasswordSelect, then the mini-game.</summary>
    public class NewPlayerTests
    {
        private const string Ui = "UI Root";
        private const string YesNo = "UI Root/MenuController/YesNoMenu";
        private const string Primary = "UI Root/LanguageSection/PrimaryLanguageLabel/CurrentLanguageLabel";
        private const string Secondary = "UI Root/LanguageSection/SecondaryLanguageLabel/CurrentLanguageLabel";
        private const string Password = "UI Root/PasswordSelect";

        /// <summary>
        /// Here the pattern is used as a regular expression without escaping.
        /// </summary>
        private static int Count(string text, string pattern)
        {
            return Regex.Matches(text, pattern).Count;
        }

        [Fact]
        public void CreateUsernameRefusesEmptyAndTakenNamesAndConfirmsAFreeOne()
        {
            using Service service = new Service("bob:secret1:bob@x.com", "alice:secret2:alice@x.com");
            using Game game = new Game(service.Url);
            // A log-in with a seeded account is expected to land on CreateUsername.
            Assert.Contains("[scene] CreateUsername", game.LogIn("bob", "secret1"));

            // Continue with an empty name box must never reach the service's uniqueness check.
            game.Do("click " + Ui + "/ContinueButton", "wait 1");
            Assert.DoesNotContain("CheckNewPlayerNameIsUnique", service.Output);

            // alice is another seeded account, so the name is taken: an error shows and the input
            // box is cleared.
            string taken = game.Do("type " + Ui + "/UsernameInput alice", "click " + Ui + "/ContinueButton", "wait 1", "show " + Ui);
            Assert.Contains(Ui + "/UsernameTitleLabel: \"Choose a new username\"", taken);
            Assert.Contains(Ui + "/ErrorLabel: \"That username is already taken\"", taken);
            Assert.Contains(Ui + "/UsernameInput: input=\"\"", taken);

            string asked = game.Do("type " + Ui + "/UsernameInput Robert", "click " + Ui + "/ContinueButton", "wait 1", "show " + YesNo);
            Assert.Contains(YesNo + " active=True", asked);
            // The question wraps the name in the colour markup [FFFF00]…[-].
            Assert.Contains("\"Is [FFFF00]Robert[-] Correct?\"", asked);

            string no = game.Do("click " + YesNo + "/NoButton", "wait 1", "show " + YesNo, "show " + Ui + "/UsernameInput");
            Assert.Contains(YesNo + " active=False", no);
            // No closes the question and keeps the typed name for another try.
            Assert.Contains("input=\"Robert\"", no);

            string yes = game.Do("click " + Ui + "/ContinueButton", "wait 1", "click " + YesNo + "/YesButton", "wait 5");
            Assert.Contains("[scene] PasswordSelect", yes);
            // The '.' does not cross line breaks here, so UpdateNewPlayer must be logged on the
            // line right after the column update's 200.
            Assert.Matches("UpdateNewPlayerColumn -> 200\n.*UpdateNewPlayer -> 200", service.Output);
        }

        [Fact]
        public void EnterWhileTheNameIsAskedConfirmsItWithoutCheckingItAgain()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            game.LogIn("bob", "secret1");
            // Return in the name box acts like Continue and opens the question.
            string asked = game.Do("type " + Ui + "/UsernameInput Robert", "key Return", "wait 1", "show " + YesNo);
            Assert.Contains(YesNo + " active=True", asked);

            // A second Return answers the open question with yes, and the name is checked only
            // once.
            Assert.Contains("[scene] PasswordSelect", game.Do("key Return", "wait 5"));
            Assert.Equal(1, Count(service.Output, "CheckNewPlayerNameIsUnique"));
        }

        [Fact]
        public void LanguageButtonsShowTheHoveredLanguageAndKeepTheTwoChoicesApart()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            game.LogIn("bob", "secret1");

            // Hovering previews Spanish in the label, and unhovering restores English.
            Assert.Contains(Primary + ": \"Spanish\"", game.Do("hover " + Primary + "/SpanishButton", "show " + Primary));
            Assert.Contains(Primary + ": \"English\"", game.Do("unhover " + Primary + "/SpanishButton", "show " + Primary));

            // Choosing the secondary language as primary moves the secondary on.
            string chosen = game.Do("hover " + Primary + "/SpanishButton", "click " + Primary + "/SpanishButton",
                "unhover " + Primary + "/SpanishButton", "wait 1", "show UI Root/LanguageSection");
            // Spanish was the secondary choice, so the secondary language moves on to English.
            Assert.Contains(Primary + ": \"Spanish\"", chosen);
            Assert.Contains(Secondary + ": \"English\"", chosen);

            // The primary language cannot also be the secondary one.
            string refused = game.Do("hover " + Secondary + "/SpanishButton", "click " + Secondary + "/SpanishButton",
                "unhover " + Secondary + "/SpanishButton", "wait 1", "show " + Secondary);
            // The secondary stays English because Spanish is now the primary language.
            Assert.Contains(Secondary + ": \"English\"", refused);
        }

        [Fact]
        public void PasswordSelectStoresMatchingPasswordsAndTheNextLogInGoesToTheMiniGame()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using (Game game = new Game(service.Url))
            {
                game.LogIn("bob", "secret1");
                game.Do("type " + Ui + "/UsernameInput Robert", "click " + Ui + "/ContinueButton", "wait 1",
                    "click " + YesNo + "/YesButton", "wait 5");

                // With mismatched passwords there is no scene change and no second column update.
                string differing = game.Do("type " + Password + "/PasswordInput moon42", "type " + Password + "/VerificationInput moon43",
                    "click " + Password + "/ContinueButton", "wait 2");
                Assert.DoesNotContain("[scene]", differing);
                Assert.Equal(1, Count(service.Output, "UpdateNewPlayerColumn"));

                // Only the verification box is retyped; the password box still holds moon42.
                string equal = game.Do("type " + Password + "/VerificationInput moon42", "click " + Password + "/ContinueButton", "wait 10");
                Assert.Contains("[scene] SpaceBallStadium", equal);
                // Two successful column updates: one for the username and one for the password.
                Assert.Equal(2, Count(service.Output, "UpdateNewPlayerColumn -> 200"));
            }

            using (Game old = new Game(service.Url))
            {
                // The old password no longer logs in: no loading screen appears and the warning is
                // shown.
                Assert.DoesNotContain("[scene] LoadingScreen", old.LogIn("bob", "secret1"));
                Assert.Contains("\"Incorrect username or password\"", old.Do("show UI Root/MenuController/LoginMenu/LoginWarning"));
            }
            using (Game next = new Game(service.Url))
            {
                // The new name and password skip both setup scenes.
                string login = next.LogIn("Robert", "moon42");
                Assert.DoesNotContain("[scene] CreateUsername", login);
                Assert.DoesNotContain("[scene] PasswordSelect", login);
                Assert.Contains("[scene] SpaceBallStadium", login);
            }
        }

        /// <summary>
        /// Offline the log-in stops at its expiry check, so this starts at the scene, in this process,
        /// with the new player the offline log-in would make (no save yet).
        /// </summary>
        [Fact]
        public void OfflinePasswordSelectWritesALocalSaveThatOnlyItsPasswordOpens()
        {
            // A fresh temporary folder on each run keeps saves from earlier runs out of the test.
            string data = Directory.CreateTempSubdirectory("brilaria").FullName;
            using Local game = new Local(null, data);
            // Offline mode is set on IOController's static state, and the local load with an empty
            // password gives the new player that the scene works on.
            IOController.Online = false;
            Assert.True(IOController.LoadPlayerLocal("carol", string.Empty));

            Assert.Contains("[scene] SpaceBallStadium", game.Do("load PasswordSelect", "type " + Password + "/PasswordInput moon42",
                "type " + Password + "/VerificationInput moon42", "click " + Password + "/ContinueButton", "wait 10"));
            // Both the password file and the player save are written under the player's folder.
            Assert.True(File.Exists(Path.Combine(data, "carol", "pw.dat")));
            Assert.True(File.Exists(Path.Combine(data, "carol", "Player.dat")));

            // The player is cleared so the test can show that a wrong password leaves it null.
            IOController.Player = null;
            Assert.False(IOController.LoadPlayerLocal("carol", "moon43"));
            Assert.Null(IOController.Player);
            Assert.True(IOController.LoadPlayerLocal("carol", "moon42"));
            Assert.Equal("carol", IOController.Player.Id);
            // The loaded player records PasswordSelect among its previous events.
            Assert.Contains(Enumerations.EventType.PasswordSelect, IOController.Player.PreviousEvents);
        }
    }
}
