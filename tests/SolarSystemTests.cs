using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using static BrilaRia.Tests.ServiceData;

namespace BrilaRia.Tests
{
    public class SolarSystemTests
    {
        private const string Menus = "UI Root/MenuController";
        private const string Hud = Menus + "/MainMenu";
        private const string Icons = Menus + "/SolarSystemMenu";
        private const string Countries = Menus + "/CountryMenu/CountryScrollView";

        /// <summary>A logged-in player's game, jumped to SolarSystem.</summary>
        private static string ToSolarSystem(Game game)
        {
            game.LogIn("bob", "secret1");
            return game.Do("load SolarSystem", "wait 1");
        }

        [Fact]
        public void PlanetsAndMoonsArePlacedFromTheDataAndTheMenusFound()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            string loaded = ToSolarSystem(game);
            Assert.DoesNotMatch("Missing menu: (SolarSystem|SolarSystemSub|Moon|Country|CountrySub|Main|Navigation|DialogSub|YesNo)Menu", loaded);
            Assert.DoesNotContain("Exception", loaded);

            string shown = game.Do("show SolarSystem/Sun", "show SolarSystem/Earth", "show SolarSystem/Neptune",
                "show SolarSystem/Moons/Luna", "tree " + Menus + "/MoonMenu");
            // Orbits in the data's units over the display ratios: Earth 149.598e6 km / 0.1 plus the Sun's
            // radius (695700 km / 1000 / 10), on an ellipse as eccentric as its periapsis and apoapsis.
            Vector sun = Position(shown, "SolarSystem/Sun");
            Assert.InRange(Distance(Position(shown, "SolarSystem/Earth"), sun), 1539.3f, 1565.6f);
            Assert.InRange(Distance(Position(shown, "SolarSystem/Neptune"), sun), 44512f, 45021f);
            // Moons: (384400 km / 1e6 / 1000 + Earth's 6.371) * 2.84 from their planet.
            Assert.InRange(Distance(Position(shown, "SolarSystem/Moons/Luna"), Position(shown, "SolarSystem/Earth")), 17.1f, 18.1f);
            // One go-to button per moon of the gas giants in the data; Earth's and Mars's have none.
            Assert.Equal(18, Regex.Matches(shown, @"GoTo\w+\((Jupiter|Saturn|Uranus|Neptune)\)").Count);
            Assert.Contains("GoToTriton(Neptune)", shown);
            Assert.DoesNotContain("GoToLuna", shown);
            Assert.DoesNotContain("GoToPhobos", shown);
        }

        [Fact]
        public void PointingShowsFactsAndTheIconsFlyToAPlanetAndOpenItsMoons()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            ToSolarSystem(game);

            string pointed = game.Do("point SolarSystem/Jupiter", "show " + Menus + "/SolarSystemSubMenu");
            Assert.Contains(Menus + "/SolarSystemSubMenu active=True position=(-6.50, -1.00, 0.00)", pointed);
            Assert.Contains("Details: \"Jupiter\\nOrbital Period: 4332.59 Days \\nRotation Period: 0.41354 Days \\nRadius: 69911 Km \\nOrbital Velocity: 13.07 km/s", pointed);

            string flown = game.Do("click " + Icons + "/JupiterIcon", "wait 8", "show Main Camera", "show SolarSystem/Jupiter", "show " + Icons + "/JupiterIcon");
            // From 7,800 away to Jupiter's atmosphere radius (69911 km / 1000 / 2) doubled twice.
            AssertLooksAt(flown, "SolarSystem/Jupiter");
            Assert.InRange(Distance(Position(flown, "Main Camera"), Position(flown, "SolarSystem/Jupiter")), 135f, 400f);
            Assert.Contains("JupiterIcon/Label: \"Jupiter Moons\"", flown);

            string moons = game.Do("click " + Icons + "/JupiterIcon", "wait 0.5", "show " + Menus + "/MoonMenu/MoonScrollView");
            Assert.Contains("JupiterMoonMenu/GoToIo(Jupiter)/Label: \"Io\"", moons);
            Assert.Contains("JupiterMoonMenu/GoToCallisto(Jupiter)/Label: \"Callisto\"", moons);
            Assert.Contains("SaturnMoonMenu/GoToTitan(Saturn)/Label (inactive)", moons);

            // With Jupiter's moon menu open (it closes on the way home), Io's button flies there.
            string io = game.Do("click " + Menus + "/MoonMenu/MoonScrollView/JupiterMoonMenu/GoToIo(Jupiter)", "wait 8", "show Main Camera", "show SolarSystem/Moons/Io");
            AssertLooksAt(io, "SolarSystem/Moons/Io");

            // The navigation's solar-system button flies home to the Sun and its icons come back.
            string home = game.Do("click " + Menus + "/NavigationMenu/SolarSystemButton", "wait 8", "show Main Camera", "show " + Icons + "/EarthIcon");
            Assert.InRange(Distance(Position(home, "Main Camera"), new Vector { Y = 2000f, Z = -2000f }), 0f, 0.1f);
            Assert.Contains(Icons + "/EarthIcon active=True position=(-3.00, -4.30, 0.00)", home);

            // A click on Earth takes the camera there; the player's ISS, pointed at once its orbit
            // brings it into view in front of the camera (and clear of Earth's edge, where it goes
            // behind), shows its facts, and a click on it takes the camera to it.
            string iss = "Inventory/" + Regex.Match(game.Do("tree Inventory"), @"ISS [-\w]+").Value;
            game.Do("point SolarSystem/Earth", "key Mouse0", "wait 8");
            string facts = "";
            for (int i = 0; i < 80 && !(facts.Contains("Name: ISS") && Facing(facts, iss) is > 0.75f and < 0.88f); i++)
            {
                facts = game.Do("wait 0.125", "point " + iss, "show Main Camera", "show " + iss, "show " + Menus + "/SolarSystemSubMenu/Details");
            }
            Assert.Contains("Details: \"Name: ISS\\nType: Facility\\nOrbit: Earth\\n\"", facts);
            // The camera follows it: it keeps its place beside the ISS while the ISS goes round.
            string before = game.Do("key Mouse0", "wait 8", "show Main Camera", "show " + iss);
            string after = game.Do("wait 0.5", "show Main Camera", "show " + iss);
            Vector Offset(string shown)
            {
                Vector camera = Position(shown, "Main Camera"), target = Position(shown, iss);
                return new Vector { X = target.X - camera.X, Y = target.Y - camera.Y, Z = target.Z - camera.Z };
            }
            Assert.InRange(Distance(Position(before, iss), Position(after, iss)), 3f, 10f);
            Assert.InRange(Distance(Offset(before), Offset(after)), 0f, 0.2f);

            // The inventory button opens the inventory in place of the icons.
            string inventory = game.Do("click " + Menus + "/NavigationMenu/InventoryButton", "show " + Icons + "/EarthIcon");
            Assert.Contains(Icons + "/EarthIcon active=True position=(0.00, -4.30, 0.00)", inventory);
        }

        [Fact]
        public void CountryButtonsShowTheCountryAndTurnEarthToIt()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            ToSolarSystem(game);
            game.Do("click " + Icons + "/EarthIcon", "wait 8", "click " + Icons + "/EarthIcon", "wait 0.5");

            string turkey = game.Do("hover " + Countries + "/Turkey", "click " + Countries + "/Turkey", "wait 2",
                "show " + Menus + "/CountrySubMenu", "show Main Camera", "show SolarSystem/Earth");
            Assert.Contains(Menus + "/CountrySubMenu active=True position=(-6.50, -1.00, 0.00)", turkey);
            Assert.Contains("CountryNameLabel: \"Turkey\"", turkey);
            Assert.Contains("CountryInformation: \"Capital: Ankara\\nContinent: AS\\nPopulation: 82,319,724\\nTop: 42.10°N\\nBottom: 35.81°N\\nLeft: 25.66°E\\nRight: 44.83°E\\nArea: 780,580 km^2\"", turkey);
            AssertOver(turkey, 38.96f, 35.25f);

            // West of Greenwich the left (west) bound is the larger longitude.
            string nicaragua = game.Do("hover " + Countries + "/Nicaragua", "click " + Countries + "/Nicaragua", "wait 2",
                "show " + Menus + "/CountrySubMenu", "show Main Camera", "show SolarSystem/Earth");
            Assert.Contains("Top: 15.02°N\\nBottom: 10.70°N\\nLeft: 87.69°W\\nRight: 82.73°W", nicaragua);
            AssertOver(nicaragua, 12.87f, -85.21f);
        }

        [Fact]
        public void HudShowsThePlayersValuesToolTipsARunningClockAndTheHistory()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            Player player = new Player("bob") { Credits = 1234567, RnD = 2500, Reputation = 75, CurrentDialog = Enumerations.EventType.None, GameStartTime = DateTime.Now.AddDays(-1) };
            player.PreviousEvents.AddRange(new[] { Enumerations.EventType.UsernameLanguageSelect, Enumerations.EventType.PasswordSelect, Enumerations.EventType.CampaignSelect });
            SavePlayer(service, player);
            using Game game = new Game(service.Url);
            ToSolarSystem(game);

            string hud = game.Do("show " + Hud);
            Assert.Contains("CreditsLabel: \"1.23M\"", hud);
            Assert.Contains("RnDLabel: \"2.5K\"", hud);
            Assert.Contains("ReputationLabel: \"75\"", hud);

            string tip = game.Do("hover " + Hud + "/CreditsLabel", "wait 1", "show " + Hud + "/Tooltip");
            Assert.Contains("Tooltip active=True", tip);
            Assert.Contains("Tooltip: \"1,234,567\"", tip);
            Assert.Contains("Tooltip active=False", game.Do("unhover " + Hud + "/CreditsLabel", "show " + Hud + "/Tooltip"));

            // The clock moves 24 game seconds each real second, from the game's start a day ago.
            DateTime before = Clock(game);
            Assert.InRange(before, DateTime.Now.AddDays(22.9), DateTime.Now.AddDays(23.1));
            for (int i = 0; i < 3; i++)
            {
                Thread.Sleep(1100);
                game.Do("wait 0.05");
            }
            TimeSpan moved = Clock(game) - before;
            Assert.InRange(moved, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(2));

            string history = game.Do("click " + Hud + "/TimeLabel", "show " + Menus + "/DialogSubMenu");
            Assert.Contains(Menus + "/DialogSubMenu active=True position=(0.00, 0.00, 0.00)", history);
            Assert.Contains("DialogSubMenuDetails: \"UsernameLanguageSelect\\nPasswordSelect\\nCampaignSelect\\n\"", history);
            string closed = game.Do("click " + Menus + "/DialogSubMenu/ExitButton", "show " + Menus + "/DialogSubMenu");
            Assert.Contains(Menus + "/DialogSubMenu active=True position=(0.00, -12.00, 0.00)", closed);
        }

        [Fact]
        public void SecondClicksOpenOnlyTheTargetedPlanetsMenuAndBackReturnsToTheIcons()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            ToSolarSystem(game);

            // The country menu (shown by where its buttons stand) opens on Earth's second click only.
            string first = game.Do("click " + Icons + "/EarthIcon", "show " + Countries + "/Turkey");
            Assert.Contains(Countries + "/Turkey active=True position=(6.50, 0.00, 0.00)", first);
            string second = game.Do("wait 8", "click " + Icons + "/EarthIcon", "show " + Countries + "/Turkey");
            Assert.Contains(Countries + "/Turkey active=True position=(-108.50, 293.60, 0.00)", second);

            // Back closes it and brings the icons back; a second click on Mars (no moon buttons) opens nothing.
            string back = game.Do("click " + Menus + "/CountryMenu/BackButton", "show " + Countries + "/Turkey", "show " + Icons + "/MarsIcon");
            Assert.Contains(Countries + "/Turkey active=True position=(6.50, 0.00, 0.00)", back);
            Assert.Contains(Icons + "/MarsIcon active=True position=(-1.00, -4.30, 0.00)", back);
            string mars = game.Do("click " + Icons + "/MarsIcon", "wait 8", "click " + Icons + "/MarsIcon", "wait 0.5",
                "show " + Menus + "/MoonMenu/MoonScrollView", "show " + Icons + "/MarsIcon");
            Assert.DoesNotMatch(@"MoonMenu/MoonScrollView/\w+MoonMenu/GoTo\w+\(\w+\)/Label: ", mars);
            Assert.Contains("MarsIcon/Label: \"Mars\"", mars);
        }

        // ---- helpers ----

        private struct Vector
        {
            public float X, Y, Z;
        }

        private static Vector Position(string shown, string path)
        {
            Match m = Regex.Match(shown, Regex.Escape(path) + @" active=\w+ position=\(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
            Assert.True(m.Success, "no position of " + path + " in:\n" + shown);
            return new Vector { X = Number(m.Groups[1].Value), Y = Number(m.Groups[2].Value), Z = Number(m.Groups[3].Value) };
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static float Distance(Vector a, Vector b)
        {
            return MathF.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y) + (a.Z - b.Z) * (a.Z - b.Z));
        }

        /// <summary>
        /// The camera is over that latitude and longitude of the Earth (in its frame, which turns only
        /// about its y axis), as UtilityMethods.PositionToCoordinates reads a point.
        /// </summary>
        private static void AssertOver(string shown, float latitude, float longitude)
        {
            Vector camera = Position(shown, "Main Camera"), earth = Position(shown, "SolarSystem/Earth");
            float turn = Number(Regex.Match(shown, @"SolarSystem/Earth active=\w+ position=\([^)]*\) rotation=\([-\d.]+, ([-\d.]+),").Groups[1].Value) * MathF.PI / 180f;
            float x = camera.X - earth.X, y = camera.Y - earth.Y, z = camera.Z - earth.Z;
            float localX = x * MathF.Cos(turn) - z * MathF.Sin(turn), localZ = x * MathF.Sin(turn) + z * MathF.Cos(turn);
            float length = MathF.Sqrt(x * x + y * y + z * z);
            Assert.InRange(MathF.Asin(y / length) * 180f / MathF.PI, latitude - 1f, latitude + 1f);
            float lon = MathF.Atan2(localZ, localX) * 180f / MathF.PI - 90f;
            lon = (lon + 540f) % 360f - 180f;
            Assert.InRange(lon, longitude - 1f, longitude + 1f);
        }

        /// <summary>The main camera faces that object (its forward from Unity's Euler angles, within 2°).</summary>
        private static void AssertLooksAt(string shown, string path)
        {
            Assert.InRange(Facing(shown, path), MathF.Cos(2f * MathF.PI / 180f), 1.0001f);
        }

        /// <summary>The cosine of the angle between the main camera's forward and the way to that object.</summary>
        private static float Facing(string shown, string path)
        {
            Match m = Regex.Match(shown, @"Main Camera active=\w+ position=\([^)]*\) rotation=\(([-\d.]+), ([-\d.]+),");
            float pitch = Number(m.Groups[1].Value) * MathF.PI / 180f, yaw = Number(m.Groups[2].Value) * MathF.PI / 180f;
            Vector camera = Position(shown, "Main Camera"), target = Position(shown, path);
            float distance = Distance(camera, target);
            float cos = (MathF.Cos(pitch) * MathF.Sin(yaw) * (target.X - camera.X) - MathF.Sin(pitch) * (target.Y - camera.Y)
                + MathF.Cos(pitch) * MathF.Cos(yaw) * (target.Z - camera.Z)) / distance;
            return cos;
        }

        private static DateTime Clock(Game game)
        {
            string text = Regex.Match(game.Do("show " + Hud + "/TimeLabel"), "TimeLabel: \"([^\"]*)\"").Groups[1].Value;
            return DateTime.ParseExact(text, "h:mmtt  d MMM yyyy", CultureInfo.InvariantCulture);
        }

    }
}
