/*
 * Drives a running game through text commands (log in, load, click, drag, type, key, wait, show,
 * tree) against a local service, then checks the returned scene dumps, the service's request log
 * and its stored records. Each test makes its own Service and Game and disposes both at its end.
 * OpenInventory has to run first, since the later commands address the inventory grid it opens.
 * Icons are found by regex in a tree dump, and their names end in the object's id, which tests cut
 * out to match the models and the stored records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;
using Xunit;
using static BrilaRia.Tests.ServiceData;

namespace BrilaRia.Tests
{
    /// <summary>SolarSystem's inventory: listing, the sub-menu, selling, renaming and assigning payloads.</summary>
    public class InventoryTests
    {
        /// <summary>
        /// The scene paths passed to commands build on one another, so a moved or renamed menu
        /// changes every path below it.
        /// </summary>
        private const string Menus = "UI Root/MenuController";
        private const string Grid = Menus + "/InventoryMenu/InventoryMenuScrollView/InventoryMenuGrid";
        private const string Sub = Menus + "/InventorySubMenu";
        /// <summary>
        /// Drop is the container items are dragged onto, and Assigned is the grid whose tree lists
        /// what the open object holds.
        /// </summary>
        private const string Drop = Sub + "/InventorySubMenuDrop/InventorySubMenuContainer";
        private const string Assigned = Sub + "/InventorySubMenuDrop/InventorySubMenuScrollView/InventorySubMenuGrid";

        /// <summary>A logged-in player's game in SolarSystem with the inventory open; returns the icons' tree.</summary>
        private static string OpenInventory(Game game)
        {
            game.LogIn("bob", "secret1");
            game.Do("load SolarSystem", "wait 2", "click " + Menus + "/NavigationMenu/InventoryButton");
            // Only the grid's tree comes back, so callers search icon lines and not the whole
            // scene.
            return game.Do("tree " + Grid);
        }

        /// <summary>The name of the icon of an object of that type ("MenuItem Type Id").</summary>
        private static string Icon(string tree, string type)
        {
            // [-\w]+ takes letters, digits, underscores and hyphens, so a hyphenated GUID id
            // matches whole, as in "MenuItem Jason2 " plus the id. The type is inserted unescaped,
            // and only the first match is used when two objects share a type.
            Match m = Regex.Match(tree, "MenuItem " + type + @" [-\w]+");
            // The failure message carries the whole tree, so a missing icon shows what the grid
            // held instead.
            Assert.True(m.Success, "no " + type + " icon in:\n" + tree);
            return m.Value;
        }

        /// <summary>A first click on an icon shows its facts on the hover panel, a second opens its sub-menu.</summary>
        private static string OpenSubMenu(Game game, string icon)
        {
            // The same icon is clicked twice with a one-second wait after each click, and only the
            // final dump of the sub-menu is returned.
            return game.Do("click " + Grid + "/" + icon, "wait 1", "click " + Grid + "/" + icon, "wait 1", "show " + Sub);
        }

        [Fact]
        public void ANewPlayersInventoryHoldsFalcon9AndTheISSFiltersByKindAndShowsAnItemsFacts()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            string icons = OpenInventory(game);
            string falcon = Icon(icons, "Falcon9"), iss = Icon(icons, "ISS");
            Assert.Contains("ItemName [UILabel] \"Falcon9\"", icons);
            Assert.Contains("ItemName [UILabel] \"ISS\"", icons);
            // Exactly two successful inserts are logged, one per default object, so a default
            // given twice would fail here.
            Assert.Equal(2, Regex.Matches(service.Output, "POST /InsertSpaceObject -> 200").Count);
            // The ISS orbits the Earth; the Falcon 9 stands on the marker of its launch pad.
            string models = game.Do("tree Inventory");
            // The icon name without its 9-character "MenuItem " prefix is the model's name in the
            // Inventory tree, followed by its component list in brackets.
            Assert.Contains(iss.Substring("MenuItem ".Length) + " [SpaceObjectComponent,BoxCollider,SphereCollider,SgtSimpleOrbit,LineRenderer,SgtRotate]", models);
            Assert.Contains("SOMarker Earth 28.474 -80.577 [", models);

            // Filter buttons hide icons by deactivating them: under Facility the Falcon 9 is
            // inactive and the ISS is not, and under RocketShip it is the other way round.
            string facilities = game.Do("click " + Menus + "/InventoryMenu/Facility", "tree " + Grid);
            Assert.Contains(falcon + " (inactive)", facilities);
            Assert.DoesNotContain(iss + " (inactive)", facilities);
            string rockets = game.Do("click " + Menus + "/InventoryMenu/RocketShip", "tree " + Grid);
            Assert.Contains(iss + " (inactive)", rockets);
            Assert.DoesNotContain(falcon + " (inactive)", rockets);
            // After All, no icon line has the inactive marker right before its component list, so
            // every icon is shown again.
            Assert.DoesNotContain("(inactive) [UISprite,UIEventTrigger", game.Do("click " + Menus + "/InventoryMenu/All", "tree " + Grid));

            string shown = OpenSubMenu(game, falcon);
            Assert.Contains(Sub + " active=True position=(6.50, 0.50, 0.00)", shown);
            // The doubled backslashes match a literal backslash followed by n, which is how the
            // show dump prints the label's line breaks.
            Assert.Contains("InventorySubMenuInformation: \"Name: Falcon9\\nLevel: 1\\nType: RocketShip\\nCost: 62M\\nMass: 549.054K kg\\n"
                + "\\nDimensions\\nHeight: 70m\\nLength: 3.7m\\nDepth: 3.7m\\nOrbit: Earth\\nLatitude: 28.474°N\\nLongitude: 80.577°W\\n\"", shown);
            Assert.Contains("InventorySubMenuLogo: sprite=\"SpaceXInventoryLogo\"", shown);
            Assert.Contains("InventorySubMenuImage: sprite=\"Falcon9Image\"", shown);
            Assert.Contains("SubMenuActionButton-Launch/Label: \"Launch\"", shown);
            // The hover panel had the first click's facts.
            Assert.Contains("Details: \"Name: Falcon9\\nType: RocketShip\\nLatitude: 28.474°N\\nLongitude: 80.577°W\\n\"", game.Do("show " + Menus + "/SolarSystemSubMenu"));

            // The ISS is a facility read from its data: its mass and its quick action.
            Assert.Contains("\\nMass: 419.725K kg\\n", OpenSubMenu(game, iss));
            Assert.Contains(iss + "/ItemActionButton1/Label: \"Collect\"", game.Do("show " + Grid + "/" + iss));
        }

        [Fact]
        public void SellAsksFirstNoKeepsTheObjectAndYesPaysItsCostAndRemovesItForGood()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            string iss = Icon(OpenInventory(game), "ISS");
            OpenSubMenu(game, iss);

            string asked = game.Do("click " + Sub + "/SellButton", "show " + Menus + "/YesNoMenu");
            Assert.Contains("YesNoMenuLabel: \"Confirm Sale?\"", asked);
            // After No, the type and id appear exactly twice in the combined grid and model dumps,
            // and the credits stay at 0.
            string kept = game.Do("click " + Menus + "/YesNoMenu/NoButton", "wait 1", "tree " + Grid, "tree Inventory", "show " + Menus + "/MainMenu/CreditsLabel");
            Assert.Contains(iss, kept);
            Assert.Equal(2, Regex.Matches(kept, Regex.Escape(iss.Substring("MenuItem ".Length))).Count);
            Assert.Contains("CreditsLabel: \"0\"", kept);

            // This is a second sale of the same object, this time confirmed with Yes, and the menu
            // must close afterwards.
            string sold = game.Do("click " + Sub + "/SellButton", "click " + Menus + "/YesNoMenu/YesButton", "wait 1",
                "tree " + Grid, "tree Inventory", "show " + Menus + "/MainMenu/CreditsLabel", "show " + Menus + "/YesNoMenu");
            Assert.DoesNotContain(iss.Substring("MenuItem ".Length), sold);
            Assert.Contains("CreditsLabel: \"150B\"", sold);
            Assert.Contains(Menus + "/YesNoMenu active=False", sold);
            // Removal is checked three ways: a successful RemoveSpaceObject request, a fresh
            // SolarSystem load that does not bring the object back, and stored records with no
            // trace of it.
            Assert.Contains("POST /RemoveSpaceObject -> 200", service.Output);
            Assert.DoesNotContain(iss.Substring("MenuItem ".Length), game.Do("load SolarSystem", "wait 2", "tree " + Grid, "tree Inventory"));
            Assert.DoesNotContain(iss.Substring("MenuItem ".Length), Stored(service));
        }

        [Fact]
        public void DraggingABoughtSatelliteOntoItsRocketAssignsItToBothAndARefusedDropIsToldWhy()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            // Credits are saved before the Game starts, so the purchases below have funds when the
            // player loads.
            SavePlayer(service, new Player("bob") { Credits = 483000000 });
            using Game game = new Game(service.Url);
            OpenInventory(game);
            // Bought, the Dove waits at the Falcon 9's pad, the Jason2 and the Zenit at Sea Launch.
            foreach (string item in new[] { "Dove", "Jason2", "Zenit" })
            {
                // Each purchase goes through the buy menu, the item, its Buy button and the name
                // dialog, where Ok keeps the default name, with waits between the steps.
                game.Do("click " + Menus + "/NavigationMenu/BuyButton", "wait 0.5", "click " + Menus + "/BuyMenu/BuyMenuScrollView/" + item, "wait 0.5",
                    "click " + Menus + "/BuySubMenu/BuyButton", "wait 0.5", "click " + Menus + "/NameObjectMenu/OkButton", "wait 1");
            }
            string icons = game.Do("tree " + Grid);
            string falcon = Icon(icons, "Falcon9"), iss = Icon(icons, "ISS"), dove = Icon(icons, "Dove"), jason = Icon(icons, "Jason2"), zenit = Icon(icons, "Zenit");
            Assert.Contains(zenit + "/ItemActionButton1/Label (inactive): \"Launch\"", game.Do("show " + Grid + "/" + zenit));
            // The Falcon 9's sub-menu is opened first, so its container is the drop target for the
            // next drags.
            OpenSubMenu(game, falcon);

            // A facility is no payload: the alert says so and the ISS stays in the inventory.
            string refused = game.Do("drag " + Grid + "/" + iss + " " + Drop, "show " + Menus + "/ModalAlertMenu", "tree " + Grid);
            // A refused drop shows the modal alert, and the ISS icon is still in the grid.
            Assert.Contains("ContentLabel: \"You cannot put that there!\"", refused);
            Assert.Contains(iss, refused);

            // The alert has to be closed before the next drag, which then assigns the Dove to the
            // Falcon 9.
            string assigned = game.Do("click " + Menus + "/ModalAlertMenu/CloseButton", "drag " + Grid + "/" + dove + " " + Drop,
                "tree " + Assigned, "show " + Menus + "/ModalAlertMenu");
            // The icon's exact name followed by " [" has to appear as an entry in the Assigned
            // tree.
            Assert.Contains(dove + " [", assigned);
            Assert.Contains("ModalAlertMenu active=False", assigned);
            // Opening the Zenit's sub-menu makes its container the target, so Jason2 is assigned
            // to the Zenit.
            OpenSubMenu(game, zenit);
            Assert.Contains(jason + " [", game.Do("drag " + Grid + "/" + jason + " " + Drop, "tree " + Assigned));

            // Shown under the rocket again when its sub-menu reopens.
            game.Do("load SolarSystem", "wait 2", "click " + Menus + "/NavigationMenu/InventoryButton");
            // After a fresh scene load, the assignment is read back and shown under the rocket
            // again.
            OpenSubMenu(game, falcon);
            Assert.Contains(dove + " [", game.Do("tree " + Assigned));

            string stored = Stored(service);
            // Ids are cut off after the "MenuItem Type " prefix; for the Dove that prefix is 14
            // characters.
            string falconId = falcon.Substring("MenuItem Falcon9 ".Length), doveId = dove.Substring("MenuItem Dove ".Length);
            // [^;]* cannot cross a semicolon, so the ObjectId and the AssignedTo tag have to lie
            // in the same semicolon-delimited stretch of the stored text.
            Assert.Matches("<ObjectId>" + doveId + "</ObjectId>[^;]*<AssignedTo>" + falconId + "</AssignedTo>", stored);
            // \\s* allows line breaks and indentation between the Assignees tag and its first
            // string entry, which has to be the Dove's id.
            Assert.Matches("<ObjectId>" + falconId + "</ObjectId>[^;]*<Assignees>\\s*<string>" + doveId + "</string>", stored);
        }

        [Fact]
        public void AfterTheSubMenuOfAnObjectOnAMissionTheNextObjectTakesDropsAgain()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            // The Jason2 is stored on a mission with 0 seconds left before the Game starts.
            Store(service, Jason2(Enumerations.Action.Mission, 0));
            using Game game = new Game(service.Url);
            string icons = OpenInventory(game);
            string jason = Icon(icons, "Jason2");
            OpenSubMenu(game, jason);
            // An object on a mission shows its sub-menu without the drop container.
            Assert.Contains("InventorySubMenuContainer (inactive)", game.Do("tree " + Sub));
            OpenSubMenu(game, Icon(icons, "Falcon9"));
            // After the Falcon 9's sub-menu opens, the container has to take drops again, so the
            // dragged Jason2 lands in Assigned.
            Assert.Contains(jason + " [", game.Do("drag " + Grid + "/" + jason + " " + Drop, "tree " + Assigned));
        }

        [Fact]
        public void TypingANewNameAndEnterRenamesTheObjectAndTheNameIsKept()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            string falcon = Icon(OpenInventory(game), "Falcon9");
            string input = Grid + "/" + falcon + "/ItemInput";

            // A click focuses the input, type enters the text, and Return commits it; the new name
            // must reach both the icon and the sub-menu's facts.
            string renamed = game.Do("click " + input, "type " + input + " Falcon Nine", "key Return", "show " + input, "show " + Sub);
            Assert.Contains("ItemInput/ItemName: \"Falcon Nine\"", renamed);
            Assert.Contains("InventorySubMenuInformation: \"Name: Falcon Nine\\n", renamed);
            Assert.Contains("ItemName: \"Falcon Nine\"", game.Do("load SolarSystem", "wait 2", "show " + input));

            // Saved with the service: a new log-in reads it back, and the ISS keeps to its orbit.
            using Game again = new Game(service.Url);
            // A second Game logs in anew, so the name it shows comes from the service and not from
            // the first game's memory.
            string iss = Icon(OpenInventory(again), "ISS").Substring("MenuItem ".Length);
            Assert.Contains("ItemName: \"Falcon Nine\"", again.Do("show " + input));
            // The ISS model's dump has no NaN, so its orbit values are still numbers after the
            // reload.
            Assert.DoesNotContain("NaN", again.Do("show Inventory/" + iss));
        }

        // ---- the rules and error paths the jobs rest on ----

        [Fact]
        public void ATimedActionShowsItsProgressHidesTheQuickButtonsAndEndsIdleAndSaved()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            // end is taken before Jason2 computes its own time, so it is no later than the real
            // end of the wait.
            DateTime end = DateTime.Now.AddSeconds(25);
            Product satellite = Jason2(Enumerations.Action.InventoryWait, 25);
            Store(service, satellite);
            using Game game = new Game(service.Url);
            string item = Grid + "/" + Icon(OpenInventory(game), "Jason2");

            string running = game.Do("show " + item);
            Match left = Regex.Match(running, "ProgressBarLabel: \"(\\d+)s \"");
            Assert.True(left.Success, running);
            // Some time passes between storing and showing, so at most 25 seconds can be left and
            // at least 1 is expected.
            Assert.InRange(int.Parse(left.Groups[1].Value), 1, 25);
            Assert.Contains("ItemActionButton1/Label (inactive): \"Repair\"", running);

            // The sleep lasts until 1 s past the end, and a negative remainder becomes zero
            // instead of throwing.
            TimeSpan rest = end - DateTime.Now + TimeSpan.FromSeconds(1);
            Thread.Sleep(rest > TimeSpan.Zero ? rest : TimeSpan.Zero);
            string ended = game.Do("wait 0.1", "show " + item);
            Assert.Contains("ProgressBarLabel (inactive)", ended);
            Assert.Contains("ItemActionButton1/Label: \"Repair\"", ended);
            Assert.Contains("ItemActionButton2/Label: \"SolarSystemMission\"", ended);
            // The finished action has to be saved as InventoryIdle in the object's stored record.
            Assert.Matches("<ObjectId>" + satellite.ObjectId + "</ObjectId>[^;]*<LastAction>InventoryIdle</LastAction>", Stored(service));
        }

        /// <summary>
        /// Offline (reached in this process: the offline log-in stops at its expiry check) the
        /// default objects are written to the player's local files and read back once, not again.
        /// </summary>
        [Fact]
        public void OfflineTheDefaultObjectsAreKeptInLocalFilesAndNotGivenTwice()
        {
            string data = Directory.CreateTempSubdirectory("brilaria").FullName;
            using Local game = new Local(null, data);
            // The online flag is cleared before the local log-in, which has to report success.
            IOController.Online = false;
            Assert.True(IOController.LoadPlayerLocal("carol", string.Empty));
            Directory.CreateDirectory(Path.Combine(data, "carol"));
            for (int load = 0; load < 2; load++)
            {
                // The list and the finished flag are reset before each pass, so both loads read
                // the objects anew.
                IOController.SpaceObjectList = null;
                IOController.FinishedLoadingSpaceObjects = false;
                game.Do("load SolarSystem", "wait 2");
            }

            // With text such as "a;b;", Trim then TrimEnd(';') gives "a;b", and Split gives the
            // two ids.
            string[] ids = File.ReadAllText(Path.Combine(data, "carol", "SpaceObjects.dat")).Trim().TrimEnd(';').Split(';');
            // After two loads there are still only two ids, so the defaults were written once.
            Assert.Equal(2, ids.Length);
            List<SpaceObject> loaded = IOController.LoadSpaceObjects();
            // Names come back as Falcon9 then ISS, and their ids follow the same order as in the
            // file.
            Assert.Equal(new[] { "Falcon9", "ISS" }, loaded.ConvertAll(o => o.Name).ToArray());
            Assert.Equal(ids, loaded.ConvertAll(o => o.ObjectId).ToArray());
        }

        // ---- helpers ----

        /// <summary>A Jason-2 ocean satellite on the Falcon 9's pad; its wait of 6000 s ends secondsLeft from now.</summary>
        private static Product Jason2(Enumerations.Action lastAction, double secondsLeft)
        {
            // LastActionTime is now plus secondsLeft minus 6000, so the 6000 s wait ends
            // secondsLeft from now. For example, 25 puts it 5975 s in the past, and 0 means the
            // wait ends now.
            return new Product
            {
                SpaceObjectType = Enumerations.SpaceObjectType.Jason2,
                ProductType = Product.ProductTypeEnum.Jason2,
                Name = "Jason2",
                ObjectId = Guid.NewGuid().ToString(),
                InventoryType = Enumerations.InventoryType.Product,
                InventoryTime = DateTime.Now,
                Cost = 432000000,
                Logo = "ThalesAleniaSpace",
                Length = 1,
                Width = 9.7,
                Height = 3.7,
                Mass = 510,
                CenterOfGravity = "Earth",
                Coordinates = new[] { 28.474f, -80.577f, 1f },
                AssignedTo = string.Empty,
                Assignees = new List<string>(),
                Actions = new SerializableDictionary<Enumerations.Action, double> { [Enumerations.Action.InventoryWait] = 6000 },
                LastAction = lastAction,
                LastActionTime = DateTime.Now.AddSeconds(secondsLeft - 6000),
                QuickAction1 = "Repair",
                QuickAction2 = "SolarSystemMission",
                Upgrades = new List<Upgrade>()
            };
        }
    }
}
