/*
 * Checks the high-score table opened from the HUD's reputation button. Three players with known
 * credits, reputation and mini-game scores are stored through the service, then one player's game
 * pages through the table and reads its two columns per page. Save is the shared setup: it stores
 * each player past the tutorial and posts every score as its own InsertHighscoresNew request. A
 * player may therefore hold several scores for one game, and the table must pick the best. The
 * second test stops the service before opening the table, which must still fill, with empty lists.
 */
using System.Collections.Generic;
using Xunit;
using static BrilaRia.Tests.ServiceData;

namespace BrilaRia.Tests
{
    /// <summary>The high-score table the HUD's reputation button opens in SolarSystem.</summary>
    public class HighscoreTests
    {
        private const string Menus = "UI Root/MenuController";
        private const string Table = Menus + "/HighscoreMenu";

        [Fact]
        public void TablesListPlayersBestFirstAndTheArrowsPageThroughTheGamesWrappingAround()
        {
            using Service service = new Service("bob:secret1:bob@x.com", "alice:secret2:alice@x.com", "carol:secret3:carol@x.com");
            // 1234567 credits is expected as "1.23M" and 50000 as "50K", so the credits column
            // abbreviates large numbers.
            Save(service, "secret1", new Player("bob") { Credits = 1234567, Reputation = 75 },
                ("SpaceDebris", "40"), ("RnDTimedTest", "61234"), ("SupaFly-3rdPerson", "7"), ("SupaFly-1stPerson", "3"));
            // This player posts two timed-test scores, and only the lower, 45500, is listed, as
            // "45.5 sec". Scores are thousandths of a second, and the best time is kept.
            Save(service, "secret2", new Player("alice") { Credits = 50000, Reputation = 300 },
                ("SpaceDebris", "120"), ("RnDTimedTest", "52000"), ("RnDTimedTest", "45500"), ("SupaFly-3rdPerson", "2"), ("SupaFly-1stPerson", "9"));
            // The third player has only a SpaceDebris score, so is absent from every other game's
            // list.
            Save(service, "secret3", new Player("carol") { Credits = 900, Reputation = 120 }, ("SpaceDebris", "80"));
            using Game game = new Game(service.Url);
            game.LogIn("bob", "secret1");
            game.Do("load SolarSystem", "wait 1");

            string first = game.Do("click " + Menus + "/MainMenu/ReputationButton", "wait 1", "show " + Table, "show " + Table + "/RightButton");
            // While the table is open its RightButton sits at (5, -3.5, 0); after closing it is at
            // (0, 0, 0), which is how the tests tell opened from reset.
            Assert.Contains(Table + "/RightButton active=True position=(5.00, -3.50, 0.00)", first);
            Assert.Contains("HighScore1Label: \"Credits\"", first);
            Assert.Contains("HighScore1Names: \"bob\\nalice\\ncarol\"", first);
            Assert.Contains("HighScore1Scores: \"1.23M\\n50K\\n900\"", first);
            Assert.Contains("HighScore2Label: \"Reputation\"", first);
            // Reputation sorts independently of credits: 300, 120, 75 puts the lowest-credit
            // player second.
            Assert.Contains("HighScore2Names: \"alice\\ncarol\\nbob\"", first);
            Assert.Contains("HighScore2Scores: \"300\\n120\\n75\"", first);

            // The timed test lists each player's lowest time first, in seconds; who never played is absent.
            string second = game.Do("click " + Table + "/RightButton", "wait 1", "show " + Table);
            Assert.Contains("HighScore1Label: \"Space Laser\"", second);
            Assert.Contains("HighScore1Names: \"alice\\ncarol\\nbob\"", second);
            // The SpaceDebris scores, labelled "Space Laser", rank highest first: 120, 80, 40.
            Assert.Contains("HighScore1Scores: \"120\\n80\\n40\"", second);
            Assert.Contains("HighScore2Label: \"Math Timed Test\"", second);
            Assert.Contains("HighScore2Names: \"alice\\nbob\"", second);
            // The timed test ranks lowest first: 45.5 before 61.23, the reverse of the other
            // games.
            Assert.Contains("HighScore2Scores: \"45.5 sec\\n61.23 sec\"", second);

            string third = game.Do("click " + Table + "/RightButton", "wait 1", "show " + Table);
            Assert.Contains("HighScore1Label: \"Asteroid Racer 2D\"", third);
            Assert.Contains("HighScore1Names: \"bob\\nalice\"", third);
            Assert.Contains("HighScore2Label: \"Asteroid Racer 3D\"", third);
            Assert.Contains("HighScore2Names: \"alice\\nbob\"", third);
            // The 3D racer also ranks highest first, 9 before 3, so the names appear in the
            // opposite order from the 2D column.
            Assert.Contains("HighScore2Scores: \"9\\n3\"", third);

            // Right from the last page wraps to the first, left from the first to the last.
            Assert.Contains("HighScore1Label: \"Credits\"", game.Do("click " + Table + "/RightButton", "wait 1", "show " + Table));
            Assert.Contains("HighScore1Label: \"Asteroid Racer 2D\"", game.Do("click " + Table + "/LeftButton", "wait 1", "show " + Table));

            string closed = game.Do("click " + Table + "/CloseButton", "wait 1", "show " + Table + "/RightButton");
            Assert.Contains(Table + "/RightButton active=True position=(0.00, 0.00, 0.00)", closed);
            // The whole session's output, not only the last show, must be free of exceptions.
            Assert.DoesNotContain("Exception", game.Output);
        }

        [Fact]
        public void WithoutTheServiceTheTableOpensEmptyWithoutAnError()
        {
            string opened;
            // The service is stopped after the log-in, so the table's requests get no answer;
            // opening it must still lay out the menu.
            using (Service service = new Service("bob:secret1:bob@x.com"))
            using (Game game = new Game(service.Url))
            {
                Save(service, "secret1", new Player("bob") { Credits = 5000, Reputation = 10 }, ("SpaceDebris", "40"));
                game.LogIn("bob", "secret1");
                game.Do("load SolarSystem", "wait 1");
                service.Dispose();
                opened = game.Do("click " + Menus + "/MainMenu/ReputationButton", "wait 1", "show " + Table, "show " + Table + "/RightButton");
            }
            Assert.Contains(Table + "/RightButton active=True position=(5.00, -3.50, 0.00)", opened);
            Assert.Contains("HighScore1Label: \"Credits\"", opened);
            // Both columns come out as empty strings rather than missing labels.
            Assert.Contains("HighScore1Names: \"\"", opened);
            Assert.Contains("HighScore2Scores: \"\"", opened);
            // Only this open's output is checked here; the pattern rejects both words.
            Assert.DoesNotMatch("Exception|Error", opened);
        }

        /// <summary>Stores a player's data and mini-game scores with the service, as the game posts them.</summary>
        private static void Save(Service service, string password, Player player, params (string Statistic, string Score)[] scores)
        {
            // Past the tutorial, whose dialog would hold the HUD's buttons.
            player.CurrentDialog = Enumerations.EventType.None;
            // The same three sign-up events as the dialog tests' setup, so the player needs no
            // account creation at log-in.
            player.PreviousEvents.AddRange(new[] { Enumerations.EventType.UsernameLanguageSelect, Enumerations.EventType.PasswordSelect, Enumerations.EventType.CampaignSelect });
            // The password is passed so each account's stored data matches its seeded credentials.
            SavePlayer(service, player, password);
            foreach ((string statistic, string score) in scores)
            {
                // One request per score, each with a session opened for that player's id and
                // password.
                Post(service, "InsertHighscoresNew", new Dictionary<string, string>
                {
                    ["Statistic"] = statistic,
                    ["PlayerId"] = player.Id,
                    ["Score"] = score,
                    ["ExistingSession"] = Session(service, player.Id, password)
                });
            }
        }

    }
}
