using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace BrilaRia.Tests
{
    /// <summary>
    /// The booster landing (FalconLanding), reached as the game reaches it: SolarSystem's inventory
    /// has loaded the player's objects (IOController.SpaceObjectList), then the landing scene loads.
    /// </summary>
    public class LandingTests
    {
        private const string Menus = "UI Root/MenuController";
        private const string Hud = Menus + "/LandingMenu";
        private const string Rocket = "Falcon9(Clone)";

        /// <summary>A logged-in new player, past SolarSystem, at the start of a landing.</summary>
        private static Game StartLanding(Service service)
        {
            Game game = new Game(service.Url);
            game.LogIn("bob", "secret1");
            game.Do("load SolarSystem", "wait 2", "load FalconLanding", "wait 1");
            return game;
        }

        /// <summary>Steps through the first landing's explanation (nine steps; Enter continues), which holds the rocket.</summary>
        private static string Explain(Game game)
        {
            string text = game.Do("show " + Menus + "/DialogMenu/DialogBox/DialogLabel");
            for (int i = 0; i < 9; i++)
            {
                game.Do("key Return");
            }
            game.Do("wait 0.5");
            return text;
        }

        /// <summary>Legs out (L, about 3.4 s to open), three legs on the pad, and the 2 s the rocket must settle.</summary>
        private static void TouchDown(Game game)
        {
            game.Do("key L", "wait 3.5", "collide " + Rocket + "/LandingLeg1 LandingPad",
                "collide " + Rocket + "/LandingLeg2 LandingPad", "collide " + Rocket + "/LandingLeg3 LandingPad", "wait 2.5");
        }

        private static float Fuel(Game game)
        {
            string shown = game.Do("show " + Hud + "/FuelTankStage1/FuelStage1");
            return float.Parse(Regex.Match(shown, @"fill=([0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
        }

        private static float[] Vector(string shown, string name)
        {
            Match m = Regex.Match(shown, name + @"=\(([-0-9.]+), ([-0-9.]+), ([-0-9.]+)\)");
            Assert.True(m.Success, shown);
            return new[] { 1, 2, 3 }.Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
        }

        [Fact]
        public void LandingOnThePadRaisesDifficultyAndReputationShowsTheNewsSavesTheRocketAndReturns()
        {
            using Service service = new Service("bob:secret1:bob@example.com");
            using Game game = StartLanding(service);
            Assert.Contains("Welcome to the Falcon9 Landing mini-game", Explain(game));

            // Main engine: the fuel gauge falls by the burn the code computes (about 0.0044 a second
            // at this fill); tilt: the grid fins turn to their 45° stop; the instructions slide away.
            float fuel = Fuel(game);
            game.Do("wait 2", "key Space 2");
            Assert.InRange(fuel - Fuel(game), 0.008f, 0.0095f);
            Assert.Equal(45f, Vector(game.Do("key W 1", "show " + Rocket + "/Fin1"), "rotation")[2], 0);
            Assert.Equal(-600f, Vector(game.Do("wait 13", "show " + Hud + "/Instructions"), "position")[1], 0);

            TouchDown(game);
            Assert.Contains("ReputationLabel: \"3\"", game.Do("show " + Menus + "/MainMenu"));
            string news = game.Do("show " + Menus + "/SpaceNewsCanvas/SpaceNewsMenu/SpaceNewsContent");
            Assert.Matches("SpaceNewsCoverImage: sprite=\"SpaceNewsFalcon9\"", news);
            Assert.Matches(@"SpaceNewsDate: ""[0-9]{1,2} [A-Z][a-z]{2} [0-9]{4}""", news);
            Assert.Contains("Congratulations bob on landing your booster!", news);

            Assert.Contains("[scene] SolarSystem", game.Do("wait 9"));
            Assert.Contains("POST /UpdateSpaceObject", service.Output);
            Assert.Contains("POST /UpdateNewPlayerColumn -> 200", service.Output);
        }

        [Fact]
        public void OutOfFuelTheFinsStillTurnAsTheyDoWithFuel()
        {
            using Service service = new Service("bob:secret1:bob@example.com");
            using Game game = StartLanding(service);
            Explain(game);
            game.Do("key Space 600");
            Assert.Equal(0.1f, Fuel(game), 2);
            Assert.Equal(45f, Vector(game.Do("key W 1", "show " + Rocket + "/Fin1"), "rotation")[2], 0);
        }

        [Fact]
        public void TheBodyHittingTheSeaCrashesTheRocketWhichIsRemovedAndTheGameReturns()
        {
            using Service service = new Service("bob:secret1:bob@example.com");
            using Game game = StartLanding(service);
            Explain(game);
            game.Do("collide " + Rocket + " Terrain");
            Assert.Contains("\"Exploded...\"", game.Do("show " + Menus + "/FalconGameLabel"));
            Assert.Equal(-500f, Vector(game.Do("show " + Rocket), "position")[1]);
            Assert.Contains("[scene] SolarSystem", game.Do("wait 8"));
            Assert.Contains("POST /RemoveSpaceObject", service.Output);
        }

        [Fact]
        public void EachLandingStartsTheRocketAtThePresetOfThePlayersLandingDifficulty()
        {
            using Service service = new Service("bob:secret1:bob@example.com");
            using Game game = StartLanding(service);

            // Difficulty 0, preset 1: over the pad at 1000 m, upright, 75% of the usable fuel, at rest.
            string hud = game.Do("show " + Hud);
            Assert.Contains("DifficultyLabel: \"Difficulty: 0\"", hud);
            Assert.Contains("VelocityReadout: \"-0.0 m/s\"", hud);
            Assert.Equal(0.1f + 0.75f * 0.9f, Fuel(game), 3);
            Assert.Equal(new[] { 0f, 1000f, 0f }, Vector(game.Do("show " + Rocket), "position"));
            Explain(game);
            TouchDown(game);

            // Difficulty 3, preset 4 (no explanation): 1500 m, 2-4% of the view's half-height (577 m)
            // off the pad; the instructions slide away after 6 s.
            game.Do("wait 9", "load FalconLanding", "wait 1");
            Assert.Contains("Difficulty: 3", game.Do("show " + Hud + "/DifficultyLabel"));
            float[] position = Vector(game.Do("show " + Rocket), "position");
            Assert.Equal(1500f, position[1]);
            Assert.InRange(Math.Max(Math.Abs(position[0]), Math.Abs(position[2])), 0f, 0.04f * 577.4f);
            Assert.Equal(-600f, Vector(game.Do("wait 6", "show " + Hud + "/Instructions"), "position")[1], 0);
            TouchDown(game);

            // Difficulty 6, preset 7: its tilt explanation, and a lean of up to 3° on x and z alike,
            // which the attitude sphere shows (the rocket's rotation turned 90° about y).
            game.Do("wait 9", "load FalconLanding", "wait 1");
            Assert.Contains("The rocket is now tilted", game.Do("show " + Menus + "/DialogMenu/DialogBox/DialogLabel"));
            float[] lean = Vector(game.Do("show " + Rocket), "rotation");
            Assert.InRange(Math.Min(lean[0], 360f - lean[0]), 0f, 3.01f);
            Assert.Equal(Math.Min(lean[0], 360f - lean[0]), Math.Min(lean[2], 360f - lean[2]), 1);
            UnityEngine.Vector3 sphere = (UnityEngine.Quaternion.Euler(lean[0], lean[1], lean[2]) * UnityEngine.Quaternion.Euler(0f, 90f, 0f)).eulerAngles;
            float[] shown = Vector(game.Do("show " + Hud + "/NavBallSphere"), "rotation");
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(0f, UnityEngine.Mathf.DeltaAngle(sphere[i], shown[i]), 1);
            }
        }

        [Fact]
        public void SelfDestructAsksFirstAndLegsStillClosedOnThePadCrash()
        {
            using Service service = new Service("bob:secret1:bob@example.com");
            using Game game = StartLanding(service);
            Explain(game);

            Assert.Contains("YesNoMenuLabel: \"Self-Destruct?\"", game.Do("key X", "show " + Menus + "/YesNoMenu"));
            game.Do("click " + Menus + "/YesNoMenu/NoButton");
            Assert.Equal(1000f, Vector(game.Do("show " + Rocket), "position")[1]);
            game.Do("click " + Hud + "/SelfDestructButton", "click " + Menus + "/YesNoMenu/YesButton");
            Assert.Contains("\"Exploded...\"", game.Do("show " + Menus + "/FalconGameLabel"));

            using Game again = StartLanding(service);
            Explain(again);
            again.Do("collide " + Rocket + "/LandingLeg1 LandingPad");
            Assert.Contains("\"Exploded...\"", again.Do("show " + Menus + "/FalconGameLabel"));
        }
    }
}
