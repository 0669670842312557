/*
 * Plays the action mini-games through the same Game commands, then checks what reached the service
 * by posting to it directly. Ask sends a JSON body to one endpoint and returns the reply without
 * its quotes. RnD and HighScores wrap the two queries the tests compare against, whose answers
 * read as name;value. Each test logs in so that scores are stored under the seeded account. It
 * then loads a scene, fakes keys, triggers and collisions, and reads labels, menus and service
 * answers.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace BrilaRia.Tests
{
    /// <summary>The action mini-games: AsteroidRacer, SpaceDebris and the SpaceBallStadium.</summary>
    public class MiniGameTests
    {
        private const string Menus = "UI Root/MenuController";

        /// <summary>What the service answers an endpoint (its JSON string, unquoted).</summary>
        private static string Ask(Service service, string endpoint, string json)
        {
            using HttpClient client = new HttpClient();
            // Result blocks until the reply and its body are in. Trimming drops the JSON string
            // quotes, so a quoted name;1 comes back as plain name;1.
            HttpResponseMessage reply = client.PostAsync(service.Url + "/" + endpoint, new StringContent(json, Encoding.UTF8, "application/json")).Result;
            return reply.Content.ReadAsStringAsync().Result.Trim('"');
        }

        private static string RnD(Service service)
        {
            return Ask(service, "GetPlayerScores", "{\"Column\":\"RnD\",\"Value\":\"Highest\"}");
        }

        private static string HighScores(Service service, string statistic)
        {
            return Ask(service, "GetHighScoresNew", "{\"Statistic\":\"" + statistic + "\"}");
        }

        [Fact]
        public void AsteroidRacerHitAddsTheScoreToRnDStoresTheHighScoreAndRestarts()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            game.LogIn("bob", "secret1");
            game.Do("load AsteroidRacer", "wait 0.5");

            // Half a second of up arrow brings the ship to y 5.00. A further second stops it at
            // 8.50, and two seconds of down arrow stop it at -8.50, so vertical travel is held
            // within ±8.50 while x stays at -17.14.
            Assert.Contains("Player active=True position=(-17.14, 5.00, 0.00)", game.Do("key UpArrow 0.5", "show Player"));
            Assert.Contains("position=(-17.14, 8.50, 0.00)", game.Do("key UpArrow 1", "show Player"));
            Assert.Contains("position=(-17.14, -8.50, 0.00)", game.Do("key DownArrow 2", "show Player"));

            game.Do("click UI Root/Background/StartButton", "wait 0.1");
            Assert.Contains("UI Root/ScoreLabel: \"Score: 1\"", game.Do("trigger Player PowerUp(Clone)", "show UI Root/ScoreLabel"));

            // The asteroid hit ends the run, so half a second later the service should hold the
            // one point both in RnD and as the high score.
            game.Do("trigger Player Asteroid(Clone)", "wait 0.5");
            Assert.Equal("bob;1", RnD(service));
            Assert.Equal("bob;1", HighScores(service, "SupaFly-3rdPerson"));

            // Counting from the hit, no scene has loaded by 2.8 s (0.5 + 2.3), but the scene has
            // reloaded with the score reset by 3.1 s. This pins the restart delay between those
            // two times.
            Assert.DoesNotContain("[scene]", game.Do("wait 2.3"));
            string restarted = game.Do("wait 0.3", "show UI Root/ScoreLabel");
            Assert.Contains("[scene] AsteroidRacer", restarted);
            Assert.Contains("UI Root/ScoreLabel: \"Score: 0\"", restarted);
        }

        [Fact]
        public void SpaceDebrisLaserDestroysDebrisAndTheWreckedStationEndsTheGame()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            game.LogIn("bob", "secret1");

            // The first play shows the video (the interface is hidden), then the game runs.
            Assert.Contains("UI Root/Score active=False", game.Do("load SpaceDebris", "show UI Root/Score"));
            Assert.Contains("UI Root/Score active=True", game.Do("wait 3.5", "show UI Root/Score"));

            // The cursor is aimed at a debris piece and the fire button is held for 0.2 s, then
            // the laser is made to touch it. Afterwards the debris no longer exists, and the score
            // read next is the baseline that the final score must exceed.
            string fired = game.Do("point Debris(Clone)", "key Mouse0 0.2", "collide Laser Debris(Clone)", "show Debris(Clone)");
            Assert.Contains("no object at Debris(Clone)", fired);
            int before = int.Parse(Regex.Match(game.Do("show UI Root/Score"), "Score: (\\d+)").Groups[1].Value);

            // Debris of size 0.25 takes 6.25 of the station's 100 life: the 17th hit wrecks it.
            game.Do("wait 30");
            // Seventeen hits of 6.25 add up to 106.25, while sixteen come to exactly 100. Each hit
            // must report that damage, with over a second between hits.
            for (int hit = 0; hit < 17; hit++)
            {
                Assert.Contains("Damage:6.25", game.Do("collide ISS Debris(Clone)", "wait 1.05"));
            }
            string over = game.Do("wait 1", "show UI Root/Score", "show " + Menus + "/FeedbackMenu");
            Assert.Contains(Menus + "/FeedbackMenu active=True", over);
            int score = int.Parse(Regex.Match(over, "Score: (\\d+)").Groups[1].Value);
            Assert.True(score > before);
            // RnD gets the score in thousands, rounded by Math.Round's default to-even rule: 2600
            // gives 3 and 2500 gives 2. The invariant culture keeps the number free of local
            // formatting, and the SpaceDebris high score holds the exact score.
            Assert.Equal("bob;" + Math.Round(score / 1000.0).ToString(CultureInfo.InvariantCulture), RnD(service));
            Assert.Equal("bob;" + score, HighScores(service, "SpaceDebris"));
        }

        [Fact]
        public void SpaceBallGlobalsHoldThePlayerNameOrSpaceballerAndTheGameFlag()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);

            // With no one logged in, the Username global falls back to Spaceballer.
            string noPlayer = game.Do("wait 0.5", "load SpaceBallStadium", "wait 0.5");
            Assert.Contains("PlayMaker global Username = Spaceballer", noPlayer);
            Assert.Contains("PlayMaker global SpaceballGame = True", noPlayer);
            // The gate's state machine has made its collider a trigger.
            Assert.Contains("Gate: isTrigger=True", game.Do("show Gate"));

            // After returning to the log-in scene and logging in, the next stadium load puts the
            // account name in the global.
            game.Do("load LoginScreen");
            game.LogIn("bob", "secret1");
            Assert.Contains("PlayMaker global Username = bob", game.Do("load SpaceBallStadium", "wait 0.5"));
        }

        [Fact]
        public void AsteroidRacerQuitAsksFirstAndHitsAfterDeathScoreNothing()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            game.LogIn("bob", "secret1");
            game.Do("load AsteroidRacer", "wait 0.5");

            // Asking to quit opens the yes/no menu and hides the background. No closes the menu
            // and shows the background again.
            string asked = game.Do("click " + Menus + "/QuitButton", "show " + Menus + "/YesNoMenu", "show UI Root/Background");
            Assert.Contains(Menus + "/YesNoMenu active=True", asked);
            Assert.Contains(Menus + "/YesNoMenu/YesNoMenuLabel: \"Quit Game?\"", asked);
            Assert.Contains("UI Root/Background active=False", asked);
            string no = game.Do("click " + Menus + "/YesNoMenu/NoButton", "show " + Menus + "/YesNoMenu", "show UI Root/Background");
            Assert.Contains(Menus + "/YesNoMenu active=False", no);
            Assert.Contains("UI Root/Background active=True", no);

            // The fatal hit turns the ship's collider off: another obstacle touches it no more.
            game.Do("click UI Root/Background/StartButton", "wait 0.1", "trigger Player PowerUp(Clone)", "trigger Player Asteroid(Clone)");
            // After the fatal hit, the ship and asteroid are pulled apart and touched again. The
            // score stays at 1 and no exception is printed.
            string after = game.Do("separate Player Asteroid(Clone)", "trigger Player Asteroid(Clone)", "show UI Root/ScoreLabel");
            Assert.Contains("UI Root/ScoreLabel: \"Score: 1\"", after);
            Assert.DoesNotContain("Exception", after);

            // Confirming with Yes closes the question and opens the feedback menu.
            string yes = game.Do("wait 3", "click " + Menus + "/QuitButton", "click " + Menus + "/YesNoMenu/YesButton",
                "show " + Menus + "/YesNoMenu", "show " + Menus + "/FeedbackMenu");
            Assert.Contains(Menus + "/YesNoMenu active=False", yes);
            Assert.Contains(Menus + "/FeedbackMenu active=True", yes);
        }
    }
}
