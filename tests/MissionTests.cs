/*
 * Drives a running game through its text commands against a local service to check a spacecraft's
 * mission menu and a robot's transport between cities. Each test stores a player or robot in the
 * service, opens the inventory through OpenInventory, and then clicks menu paths built from the
 * shared constants. It asserts on the text that Game.Do returns and on what the service stored.
 * Helpers pull labels, positions and counts out of that text with regular expressions. Wait splits
 * long waits into steps of at most ten seconds, and TripSeconds recomputes the trip time that the
 * transport tests wait for.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Xunit;
using static BrilaRia.Tests.ServiceData;

namespace BrilaRia.Tests
{
    /// <summary>SolarSystem's missions (a rocket's target) and robot transport between cities.</summary>
    public class MissionTests
    {
        /// <summary>
        /// Every menu path below is built on this root, so the constants that follow change with
        /// it.
        /// </summary>
        private const string Menus = "UI Root/MenuController";
        /// <summary>
        /// Inventory icons sit under this grid; the tests append "/MenuItem &lt;type&gt;
        /// &lt;id&gt;" to reach the icon of one craft or robot.
        /// </summary>
        private const string Grid = Menus + "/InventoryMenu/InventoryMenuScrollView/InventoryMenuGrid";
        private const string Sub = Menus + "/InventorySubMenu";
        private const string MissionMenu = Menus + "/MissionMenu";
        private const string DestinationMenu = Menus + "/DestinationMenu";
        /// <summary>The destination buttons, copies of one prefab: a path reaches the first, [N] the N-th.</summary>
        private const string Button = "DestinationButton(Clone)";
        /// <summary>
        /// The tests expect this marker for a robot on its way: the prefix plus the target city,
        /// Houston, which is the first destination listed.
        /// </summary>
        private const string Marker = "Inventory/SOMarker Transport to Houston";

        [Fact]
        public void ABoughtSpacecraftsMissionListsTheOtherDestinationsNoKeepsItAndYesSetsItsTargetAndSavesIt()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            // The player is stored with credits before the game opens, so the buy steps below have
            // funds to spend.
            SavePlayer(service, new Player("bob") { Credits = 75000000 });
            using Game game = new Game(service.Url);
            OpenInventory(game);
            // Buys a DreamChaser through the buy menu, its sub-menu and the naming menu, waiting
            // after each click so the next menu is up. It ends with a tree of the grid so that the
            // new item's id can be read from it.
            string bought = game.Do("click " + Menus + "/NavigationMenu/BuyButton", "wait 0.5", "click " + Menus + "/BuyMenu/BuyMenuScrollView/DreamChaser", "wait 0.5",
                "click " + Menus + "/BuySubMenu/BuyButton", "wait 0.5", "click " + Menus + "/NameObjectMenu/OkButton", "wait 1", "tree " + Grid);
            // The bought item's id is only known after the purchase, so it is read from the grid's
            // tree as the run of word characters and dashes after "MenuItem DreamChaser ".
            string id = Regex.Match(bought, @"MenuItem DreamChaser ([-\w]+)").Groups[1].Value;
            // The icon's first action button is the control that opens the mission menu for this
            // craft.
            string mission = Grid + "/MenuItem DreamChaser " + id + "/ItemActionButton1";

            string listed = game.Do("click " + mission, "show " + Menus + "/MissionMenu/ScrollView");
            // Five destinations are expected in this fixed order, and Labels keeps the order the
            // output shows.
            Assert.Equal(new[] { "ISS", "Moon", "Mars", "Phobos", "Deimos" }, Labels(listed));

            // The bare button path reaches the first clone, ISS, and the confirmation question
            // names it.
            string asked = game.Do("click " + MissionMenu + "/ScrollView/" + Button, "show " + Menus + "/YesNoMenu");
            Assert.Contains("YesNoMenuLabel: \"Are you sure you want to send DreamChaser to ISS?\"", asked);
            // The save count is taken before No is clicked, so the test can show that No posts no
            // save.
            int saves = Count(service.Output, "POST /UpdateSpaceObject");
            string no = game.Do("click " + Menus + "/YesNoMenu/NoButton", "wait 1", "show " + Menus + "/YesNoMenu");
            Assert.Contains(Menus + "/YesNoMenu active=False", no);
            Assert.DoesNotContain("going on a mission", no);
            Assert.Equal(saves, Count(service.Output, "POST /UpdateSpaceObject"));

            // Chosen again (the list made afresh), the second destination: yes sends it.
            string yes = game.Do("click " + mission, "show " + Menus + "/MissionMenu/ScrollView", "click " + MissionMenu + "/ScrollView/" + Button + "[2]",
                "click " + Menus + "/YesNoMenu/YesButton", "wait 1");
            // Still exactly five labels after reopening, so the list is rebuilt rather than added
            // to; appended buttons would give ten matches.
            Assert.Equal(new[] { "ISS", "Moon", "Mars", "Phobos", "Deimos" }, Labels(yes));
            Assert.Contains("DreamChaser is going on a mission to Moon", yes);
            // The [^;]* gaps let other fields sit between the checked ones but never cross a ';'.
            // The id, the idle action and the Moon target must therefore all appear in one run of
            // stored text.
            Assert.Matches("<ObjectId>" + id + "</ObjectId>[^;]*<LastAction>InventoryIdle</LastAction>[^;]*<TargetPlanet>Moon</TargetPlanet>", Stored(service));
        }

        [Fact]
        public void ARobotsTransportListsTheOtherCitiesAndArrivesAfterItsTripTimeAndIsSaved()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            // Each call makes a new GUID, so one test can store several robots without a clash of
            // ids.
            Robot plane = Airplane();
            // The robot is stored before the game is created, so it is already in the service when
            // the inventory opens.
            Store(service, plane);
            using Game game = new Game(service.Url);
            OpenInventory(game);

            string listed = game.Do("click " + Grid + "/MenuItem Airplane " + plane.ObjectId + "/ItemActionButton1", "show " + DestinationMenu + "/ScrollView");
            // Three cities in this order, none of them Cape Canaveral, where the airplane starts.
            Assert.Equal(new[] { "Houston, United States", "Baikonur, Kazakhstan", "Kourou, France" }, Labels(listed));
            string asked = game.Do("click " + DestinationMenu + "/ScrollView/" + Button, "show " + Menus + "/YesNoMenu");
            Assert.Contains("YesNoMenuLabel: \"Are you sure you want to send Airplane to Houston?\"", asked);

            // Yes: the marker goes on its way and its route is drawn over the Earth.
            string started = game.Do("click " + Menus + "/YesNoMenu/YesButton", "show " + Marker, "tree SolarSystem/Earth");
            // The route is drawn as a LineRendererSphere named after the marker, found in Earth's
            // tree.
            Assert.Contains("SOMarker Transport to Houston LineRendererSphere [LineRenderer]", started);
            string later = game.Do("wait 10", "show " + Marker);
            // After ten seconds of game time the marker's position text differs, so the marker
            // moves along the way instead of jumping at the end.
            Assert.NotEqual(Position(started, Marker), Position(later, Marker));

            // 1,441 km at 632 / 1000 * 24 km a second (TimeRatio 1) is 95 s.
            double trip = TripSeconds(28.3922, -80.6077, 29.7604, -95.3698, 632);
            // The band keeps the waits below tied to the computed trip, so a trip time far from 95
            // s fails here first.
            Assert.InRange(trip, 94, 96);
            // Runs to about two seconds before arrival: roughly 95 − 10 already waited − 2 = 83 s.
            // The transport marker must still exist at that point.
            Wait(game, trip - 10 - 2);
            Assert.Contains("SOMarker Transport to Houston [", game.Do("tree Inventory"));
            // Four more seconds go about two seconds past arrival, which leaves a margin on either
            // side of the arrival time.
            Wait(game, 4);
            string arrived = game.Do("tree Inventory", "tree SolarSystem/Earth");
            // On arrival the marker is named after the planet and Houston's coordinates, and the
            // route line is gone.
            Assert.Contains("SOMarker Earth 29.7604 -95.3698 [SpaceObjectMarker", arrived);
            Assert.DoesNotContain("LineRendererSphere", arrived);

            string stored = Stored(service);
            // The saved robot must hold Houston's coordinates, the idle action, Houston as current
            // and target city, and a completed trip.
            Assert.Matches("<ObjectId>" + plane.ObjectId + "</ObjectId>[^;]*<Coordinates>\\s*<float>29.7604</float>\\s*<float>-95.3698</float>"
                + "[^;]*<LastAction>InventoryIdle</LastAction>[^;]*<CurrentCity>Houston</CurrentCity>\\s*<TargetCity>Houston</TargetCity>\\s*<TripComplete>true</TripComplete>", stored);
        }

        [Fact]
        public void CancellingATransportAsksAndTurnsTheRobotBackFromWhereItIs()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            Robot plane = Airplane();
            Store(service, plane);
            using Game game = new Game(service.Url);
            OpenInventory(game);
            string icon = Grid + "/MenuItem Airplane " + plane.ObjectId;
            game.Do("click " + icon + "/ItemActionButton1", "click " + DestinationMenu + "/ScrollView/" + Button, "click " + Menus + "/YesNoMenu/YesButton");
            // Forty seconds is well under the roughly 95-second trip, so the robot is mid-route
            // when the cancel is tried.
            Wait(game, 40);

            // The sub-menu's transport button cancels while the trip lasts.
            string cancel = Sub + "/SubMenuActionButton-Transport";
            // The sub-menu is shown after two clicks on the icon, each followed by a wait, and its
            // transport button must then read Cancel.
            string opened = game.Do("click " + icon, "wait 1", "click " + icon, "wait 1", "show " + cancel);
            Assert.Contains(cancel + "/Label: \"Cancel\"", opened);
            string asked = game.Do("click " + cancel, "show " + Menus + "/YesNoMenu");
            Assert.Contains("YesNoMenuLabel: \"Are you sure you would like to cancel the transport?\"", asked);
            // Answering No keeps the trip, so the transport marker is still in the inventory.
            Assert.Contains("SOMarker Transport to Houston [", game.Do("click " + Menus + "/YesNoMenu/NoButton", "wait 1", "tree Inventory"));

            // The route home replaces the route out.
            string back = game.Do("click " + cancel, "click " + Menus + "/YesNoMenu/YesButton", "wait 1", "tree SolarSystem/Earth");
            // Exactly one route line remains, the one home; a second match would mean the outward
            // route was still drawn.
            Assert.Single(Regex.Matches(back, "LineRendererSphere"));
            // The saved robot is mid-transport, with current city Unknown and target Cape
            // Canaveral. Group 1 captures its stopped latitude and group 2 its longitude.
            Match m = Regex.Match(Stored(service), "<ObjectId>" + plane.ObjectId + "</ObjectId>[^;]*<Coordinates>\\s*<float>([-\\d.]+)</float>\\s*<float>([-\\d.]+)</float>"
                + "[^;]*<LastAction>Transport</LastAction>[^;]*<CurrentCity>Unknown</CurrentCity>\\s*<TargetCity>Cape Canaveral</TargetCity>");
            Assert.True(m.Success);
            // Where it was stopped, about 40 of the 95 seconds along the way to Houston.
            Assert.InRange(double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), -88.5, -84.5);
            // The latitude band runs from the start's 28.4 to a little past Houston's 29.8,
            // because the route arcs north of the straight line between the two.
            Assert.InRange(double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 28.4, 30.2);
        }

        // ---- the rules and error paths the jobs rest on ----

        [Fact]
        public void AMenuReopenedListsAfreshCancelStartsNothingAndARobotLeavingASharedMarkerGetsItsOwn()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            Robot plane = Airplane();
            // A second airplane at the same place, renamed so that its marker's owner can be told
            // apart from the first.
            Robot cargo = Airplane();
            cargo.Name = "Cargo";
            Store(service, plane);
            Store(service, cargo);
            using Game game = new Game(service.Url);
            OpenInventory(game);
            string transport = Grid + "/MenuItem Airplane " + plane.ObjectId + "/ItemActionButton1";
            // Both planes start at Cape Canaveral, and the test expects one Earth marker at those
            // coordinates.
            Assert.Contains("SOMarker Earth 28.3922 -80.6077 [", game.Do("tree Inventory"));

            // Cancel on the destination menu, then reopening: the list must still hold three
            // cities, and no transport marker may have been made.
            string reopened = game.Do("click " + transport, "click " + DestinationMenu + "/CancelButton", "wait 1",
                "click " + transport, "show " + DestinationMenu + "/ScrollView", "tree Inventory");
            Assert.Equal(new[] { "Houston, United States", "Baikonur, Kazakhstan", "Kourou, France" }, Labels(reopened));
            Assert.DoesNotContain("SOMarker Transport", reopened);

            // The airplane leaves on a marker of its own (a copy of the marker prefab); the cargo plane keeps the old one.
            string left = game.Do("click " + DestinationMenu + "/ScrollView/" + Button, "click " + Menus + "/YesNoMenu/YesButton", "wait 1", "tree Inventory");
            // The marker that stays behind and the new transport marker carry the same component
            // set, as two copies of one prefab would.
            Assert.Contains("SOMarker Earth 28.3922 -80.6077 [SpaceObjectMarker,SpaceObjectComponent,SphereCollider,MeshRenderer]", left);
            Assert.Contains("SOMarker Transport to Houston [SpaceObjectMarker,SpaceObjectComponent,SphereCollider,MeshRenderer]", left);
        }

        // ---- helpers ----

        /// <summary>A logged-in player's game in SolarSystem with the inventory open.</summary>
        private static void OpenInventory(Game game)
        {
            // Logs in, then loads SolarSystem and waits two seconds before clicking the inventory
            // button.
            game.LogIn("bob", "secret1");
            game.Do("load SolarSystem", "wait 2", "click " + Menus + "/NavigationMenu/InventoryButton");
        }

        /// <summary>Runs that much game time, a little at a time (the game runs slower than real time).</summary>
        private static void Wait(Game game, double seconds)
        {
            // For example, 83 s runs as eight waits of 10 s and one of 3 s; zero or negative
            // seconds runs no wait at all.
            for (; seconds > 0; seconds -= 10)
            {
                // The invariant culture keeps a dot as the decimal mark in the command, and up to
                // three decimals are kept, so 2.5 becomes "wait 2.5".
                game.Do(string.Format(CultureInfo.InvariantCulture, "wait {0:0.###}", Math.Min(seconds, 10)));
            }
        }

        /// <summary>The destination buttons' labels in order.</summary>
        private static string[] Labels(string shown)
        {
            List<string> labels = new List<string>();
            // Only labels under destination-button clones match, in output order; Regex.Escape
            // keeps the parentheses in the clone name literal.
            foreach (Match m in Regex.Matches(shown, Regex.Escape(Button) + "/Label: \"([^\"]*)\""))
            {
                labels.Add(m.Groups[1].Value);
            }
            return labels.ToArray();
        }

        private static int Count(string text, string what)
        {
            // Counts literal, non-overlapping occurrences, because the text is escaped before
            // matching.
            return Regex.Matches(text, Regex.Escape(what)).Count;
        }

        private static string Position(string shown, string path)
        {
            // Returns the parenthesised position after the path's active flag, or an empty string
            // when the path is not in the shown text.
            return Regex.Match(shown, Regex.Escape(path) + @" active=\w+ position=(\([^)]*\))").Groups[1].Value;
        }

        /// <summary>
        /// The trip time SpaceObjectComponent computes: the arc between the cities on the Earth
        /// (6,371 km) over TopSpeed / 1000 * 24 km a second.
        /// </summary>
        private static double TripSeconds(double lat1, double lon1, double lat2, double lon2, double topSpeed)
        {
            // Factor that converts degrees to radians.
            double r = Math.PI / 180;
            // Spherical law of cosines: the central angle in radians between the two points.
            double angle = Math.Acos(Math.Sin(lat1 * r) * Math.Sin(lat2 * r) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Cos((lon2 - lon1) * r));
            // Arc length in km divided by speed in km/s; at top speed 632 the speed is 632 / 1000
            // * 24 = 15.168 km/s.
            return angle * 6371 / (topSpeed / 1000 * 24);
        }

        /// <summary>An airplane of bob's at Cape Canaveral (the game's airplane figures: 632 top speed).</summary>
        private static Robot Airplane()
        {
            // The coordinates match CurrentCity and the start point that TripSeconds is given.
            // TopSpeed 632 sets the trip time, and the actions map Transport to 0 and
            // InventoryWait to 10.
            return new Robot
            {
                SpaceObjectType = Enumerations.SpaceObjectType.Airplane,
                RobotType = Robot.RobotTypeEnum.Airplane,
                Name = "Airplane",
                ObjectId = Guid.NewGuid().ToString(),
                InventoryType = Enumerations.InventoryType.Robot,
                InventoryTime = DateTime.Now,
                Cost = 39000000,
                Logo = "Boeing",
                Length = 40,
                Width = 33,
                Height = 10,
                Mass = 44600,
                CenterOfGravity = "Earth",
                Coordinates = new[] { 28.3922f, -80.6077f, 1f },
                CurrentCity = "Cape Canaveral",
                TopSpeed = 632,
                TargetCoordinates = new float[3],
                AssignedTo = string.Empty,
                Assignees = new List<string>(),
                Actions = new SerializableDictionary<Enumerations.Action, double>
                {
                    [Enumerations.Action.Transport] = 0,
                    [Enumerations.Action.InventoryWait] = 10
                },
                LastAction = Enumerations.Action.InventoryIdle,
                LastActionTime = DateTime.Now,
                QuickAction1 = "Transport",
                Upgrades = new List<Upgrade>()
            };
        }
    }
}
