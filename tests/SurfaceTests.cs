using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace BrilaRia.Tests
{
    /// <summary>The surface scenes' vehicles, picked with the mouse and driven from their menus.</summary>
    public class SurfaceTests
    {
        private const string Menus = "UI Root/MenuController";
        private const string Construction = Menus + "/ConstructionMenu";
        private const string Crane = Menus + "/CraneMenu";
        private const string Element = Menus + "/ElementMenu";

        /// <summary>A logged-in player in LunarSurface (the camera's trip to the vehicle over), with the vehicle picked.</summary>
        private static Game Select(Service service, string vehicle)
        {
            Game game = new Game(service.Url);
            game.LogIn("bob", "secret1");
            string selected = game.Do("load LunarSurface", "wait 1", "point " + vehicle, "key Mouse0", "wait 4");
            Assert.Contains(vehicle + " selected", selected);
            Assert.DoesNotContain("Missing menu: YesNoMenu", selected);
            return game;
        }

        /// <summary>Position then rotation (x, y, z each) of the object, as show prints them.</summary>
        private static float[] Pose(Game game, string path)
        {
            Match m = Regex.Match(game.Do("show " + path), @"position=\(([-\d.]+), ([-\d.]+), ([-\d.]+)\) rotation=\(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
            Assert.True(m.Success, "no pose of " + path);
            return Enumerable.Range(1, 6).Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
        }

        [Fact]
        public void ConstructionVehicleDrivesFromItsMenuAndDumpsWithItsKey()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = Select(service, "DumpTruck");
            string menu = game.Do("show " + Construction);
            Assert.Contains("SpecialAction1/Title: \"Bed:\"", menu);
            Assert.Contains("SpecialAction1/Button1/Label: \"Dump\"", menu);

            // 20 km/h for 61 frames straight ahead, then 60 degrees a second to the left.
            game.Do("press " + Construction + "/MoveSection/MoveUp", "wait 1", "release " + Construction + "/MoveSection/MoveUp");
            float[] moved = Pose(game, "DumpTruck");
            Assert.Equal(110f + 20f / 3.6f * 61f / 60f, moved[2], 0.01f);
            Assert.Equal(-15f, moved[0], 0.01f);
            game.Do("press " + Construction + "/MoveSection/TurnLeft", "wait 1", "release " + Construction + "/MoveSection/TurnLeft");
            Assert.Equal(299f, Pose(game, "DumpTruck")[4], 0.01f);

            Assert.Contains("no object at DumpTruck/DumpTrigger/Regolith", game.Do("key D", "show DumpTruck/DumpTrigger/Regolith"));
            Assert.Contains("animator: Dump=True", game.Do("show DumpTruck"));
        }

        [Fact]
        public void CraneSlewsRunsItsHookDownAndCarriesTheContainer()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = Select(service, "Crane");
            game.Do("press " + Crane + "/Hook/DropHookButton", "wait 4", "release " + Crane + "/Hook/DropHookButton");
            Assert.Equal(4f, Pose(game, "Crane/CraneBoom/Wheel/Hook")[1], 0.01f);

            Assert.Contains("Container was picked up!", game.Do("click " + Crane + "/Cargo/AttachCargoButton"));
            game.Do("press " + Crane + "/Hook/RaiseHookButton", "wait 1", "release " + Crane + "/Hook/RaiseHookButton");
            Assert.True(Pose(game, "Crane/CraneBoom/Wheel/Hook/Container")[1] > 15f);

            game.Do("press " + Crane + "/Rotate/RotateLeftButton", "wait 1", "release " + Crane + "/Rotate/RotateLeftButton",
                "press " + Crane + "/Wheel/ExtendWheelButton", "wait 1", "release " + Crane + "/Wheel/ExtendWheelButton");
            Assert.Equal(20f * 61f / 60f, Pose(game, "Crane/CraneBoom")[4], 0.01f);
            float[] carried = Pose(game, "Crane/CraneBoom/Wheel/Hook/Container");
            Assert.True(carried[0] > -35f && carried[2] > 165f, "the container follows the slewed, run-out trolley");

            Assert.Contains("Container was dropped!", game.Do("click " + Crane + "/Cargo/DetachCargoButton"));
            Assert.Equal(carried[0], Pose(game, "Container")[0], 0.01f);
        }

        [Fact]
        public void RoverAnalysisEndsWithItsResultsListedAndStopHaltsIt()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = Select(service, "CollectorBot");
            Assert.Contains("CommPopUpLabel: \"Adequate Signal\"", game.Do("show " + Element));

            string stopped = game.Do("click " + Element + "/ElementMenuAnalyzeButton", "wait 0.5", "click " + Element + "/ElementMenuStopButton",
                "wait 3", "show " + Element + "/AnalysisPopUp");
            Assert.Contains("AnalysisResultsTitle: \"Analyzing: 0.", stopped);
            Assert.DoesNotContain("Percent", stopped);

            // Sent home (behind it), it drives in reverse until stopped.
            Assert.Contains("relativeForce=(0.00, -40.00, -200.00)", game.Do("click " + Element + "/ElementMenuReturnButton", "show CollectorBot"));
            Assert.DoesNotContain("relativeForce", game.Do("click " + Element + "/ElementMenuStopButton", "show CollectorBot"));

            string done = game.Do("click " + Element + "/ElementMenuAnalyzeButton", "wait 3", "show " + Element + "/AnalysisPopUp");
            Assert.Contains("AnalysisResultsTitle: \"Analysis\"", done);
            MatchCollection shares = Regex.Matches(done, @"AnalysisGrid/(\w+)Percent: ""([\d.]+)%""");
            Assert.Equal(new[] { "Rock", "Water", "Unknown" }, shares.Select(s => s.Groups[1].Value));
            Assert.Equal(100f, shares.Sum(s => float.Parse(s.Groups[2].Value, CultureInfo.InvariantCulture)), 0.01f);
            Assert.DoesNotContain("Exception", done);

            // Collect (the IMGUI button under the results) takes the sample and ends the analysis: a new one starts.
            string again = game.Do("button Collect", "click " + Element + "/ElementMenuDumpButton", "click " + Element + "/ElementMenuAnalyzeButton",
                "wait 0.5", "show " + Element + "/AnalysisPopUp");
            Assert.Contains("AnalysisResultsTitle: \"Analyzing: 0.", again);
        }

        /// <summary>
        /// Sent home behind it on its right, the rover backs toward it with its front wheels turned
        /// left, within their limit (in this process, to read the wheels; the offline log-in stops
        /// at its expiry check, so the player is read from local files).
        /// </summary>
        [Fact]
        public void ReversingTheRoverSteersItsWheelsTheOtherWayWithinTheirLimit()
        {
            using Local game = new Local(null);
            IOController.Online = false;
            Assert.True(IOController.LoadPlayerLocal("carol", string.Empty));
            game.Do("load LunarSurface", "wait 1", "point CollectorBot", "key Mouse0", "wait 4");
            UnityEngine.GameObject rover = UnityEngine.GameObject.Find("CollectorBot");
            rover.GetComponent<Rover>().ActiveBase.position = new UnityEngine.Vector3(-10f, 0f, 70f);
            game.Do("click " + Element + "/ElementMenuReturnButton", "wait 0.1");
            Assert.Equal(-45f, rover.transform.Find("FrontLeftSteerWheel").GetComponent<UnityEngine.WheelCollider>().steerAngle);
        }

        [Fact]
        public void HopperHopsTowardTheClickedTile()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = Select(service, "Hopper");
            // The click lands on the tile under the beacon, at (40, 0, 100). The hop steps along its
            // arc every 100 ms of the wall clock, so the frames are run as a player's would be.
            game.Do("point Beacon", "key Mouse0");
            float top = 0f;
            for (int i = 0; i < 70; i++)
            {
                game.Do("wait 0.1");
                top = Math.Max(top, Pose(game, "Hopper")[1]);
                Thread.Sleep(100);
            }
            game.Do("wait 10");
            float[] hop = Pose(game, "Hopper");
            Assert.True(top > 10f, "the hopper rises on its arc");
            Assert.InRange(hop[0], 39f, 41f);
            Assert.InRange(hop[2], 98f, 101f);
            Assert.InRange(hop[1], 0f, 2f);
        }

        [Fact]
        public void AstronautAndCarAnswerTheirControls()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = Select(service, "Astronaut");
            // One degree a physics step while the right arrow is held.
            game.Do("key RightArrow 1");
            Assert.Equal(50f, Pose(game, "Astronaut")[4], 0.01f);
            // Sent to the beacon's tile, it turns toward it (78.7 degrees).
            game.Do("point Beacon", "key Mouse0", "wait 3");
            Assert.InRange(Pose(game, "Astronaut")[4], 70f, 79f);

            // The menu's left arrow turns it, standing; its forward arrow walks.
            float before = Pose(game, "Astronaut")[4];
            Assert.Contains("jump=False", game.Do("press " + Menus + "/AstronautMenu/LeftArrow", "wait 1", "show Astronaut", "release " + Menus + "/AstronautMenu/LeftArrow"));
            Assert.Equal(before - 50f, Pose(game, "Astronaut")[4], 0.01f);
            Assert.Contains("jump=True", game.Do("press " + Menus + "/AstronautMenu/UpArrow", "wait 0.1", "show Astronaut", "release " + Menus + "/AstronautMenu/UpArrow"));

            game.Do("point LunarRoverVehicle", "key Mouse0", "wait 4");
            string driven = game.Do("press " + Menus + "/CarMenu/UpArrow", "press " + Menus + "/CarMenu/LeftArrow", "wait 0.1",
                "release " + Menus + "/CarMenu/UpArrow", "wait 0.1");
            Assert.Contains("Steering: -1 Accelerate: 1 Brake: 0", driven);
            Assert.Contains("Steering: -1 Accelerate: 0 Brake: 1", driven);
            // Picking the hopper closes the car's menu.
            game.Do("point Hopper", "key Mouse0", "wait 4");
            Assert.Contains(Menus + "/CarMenu: scale=(0.00, 0.00, 0.00)", game.Do("show " + Menus + "/CarMenu"));
        }

        [Fact]
        public void MiniMapClickTargetsTheVehicleUnderIt()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            game.LogIn("bob", "secret1");
            game.Do("load LunarSurface", "wait 1");
            // The rover's marker, 30 units left of and behind the map's centre (1715, 216): 1/180 of
            // NGUI's screen height per unit.
            string shown = game.Do("mouse 1626 126", "click UI Root/MiniMap", "wait 4", "show " + Element + "/CommunicationPopUp");
            Assert.Contains("CommPopUpLabel: \"Adequate Signal\"", shown);
            float[] camera = Pose(game, "Main Camera");
            Assert.InRange(camera[0], -40f, -20f);
            Assert.InRange(camera[2], 60f, 85f);
        }

        [Fact]
        public void SelectedForkliftStaysStillUntilDrivenAndTheKeysWorkForksAndScoop()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = Select(service, "ForkLift");
            Assert.Equal(new[] { 15f, 0f, 110f, 0f, 0f, 0f }, Pose(game, "ForkLift"));
            Assert.Contains("SpecialAction1/Button2/Label: \"Lower Forks\"", game.Do("show " + Construction));
            Assert.Contains("animator: ForkHeight=1", game.Do("key F", "show ForkLift"));

            // Forward drives both tracks at the animator's -1; the body turns right while its button is held.
            game.Do("point Excavator", "key Mouse0", "wait 4", "key S", "press " + Construction + "/SpecialAction1/Button2",
                "press " + Construction + "/MoveSection/MoveUp");
            Assert.Contains("animator: MoveLeft=-1 MoveRight=-1 Rotate=-1 Rotating=True Scoop=True", game.Do("show Excavator"));

            // A scoop in the pile beside it (one smaller) carries a load, which the throw puts in the truck's bed: the bed's pile grows (half a unit up).
            string scooped = game.Do("key S", "trigger Excavator /Regolith", "wait 0.5", "separate Excavator /Regolith", "wait 1.5",
                "show /Regolith", "show Excavator/PickUpObjects/Regolith", "trigger Excavator DumpTruck/DumpTrigger", "wait 1", "separate Excavator DumpTruck/DumpTrigger",
                "show Excavator/PickUpObjects/Regolith", "show DumpTruck/DumpTrigger/Regolith");
            Assert.Matches(@"PickUpObjects/Regolith active=True[\s\S]*PickUpObjects/Regolith active=False", scooped);
            Assert.Matches(@"\n  Regolith: .*scale=\(2\.00, 2\.00, 2\.00\)", scooped);
            Assert.Contains("DumpTruck/DumpTrigger/Regolith active=True position=(-15.00, 3.50, 108.50)", scooped);
        }
    }
}
