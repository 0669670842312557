using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static BrilaRia.Tests.ServiceData;

namespace BrilaRia.Tests
{
    /// <summary>SolarSystem's catalogue: an item's facts, buying and naming it, the filters and the saved order.</summary>
    public class BuyTests
    {
        private const string Menus = "UI Root/MenuController";
        private const string Icons = Menus + "/BuyMenu/BuyMenuScrollView";
        private const string Panel = Menus + "/BuySubMenu";
        private const string Name = Menus + "/NameObjectMenu";

        /// <summary>A logged-in player (with that many credits) in SolarSystem with the catalogue open.</summary>
        private static void OpenCatalogue(Service service, Game game, double credits)
        {
            SavePlayer(service, new Player("bob") { Credits = credits });
            game.LogIn("bob", "secret1");
            game.Do("load SolarSystem", "wait 2", "click " + Menus + "/NavigationMenu/BuyButton", "wait 0.5");
        }

        /// <summary>Clicks an item, then its Buy button; returns the name menu and the HUD's credits.</summary>
        private static string Buy(Game game, string item)
        {
            return game.Do("click " + Icons + "/" + item, "wait 0.5", "click " + Panel + "/BuyButton", "wait 0.5",
                "show " + Name, "show " + Menus + "/MainMenu/CreditsLabel");
        }

        [Fact]
        public void BuyingTakesEnoughCreditsAsksANameStoresTheObjectAndOpensTheInventory()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            OpenCatalogue(service, game, 2500000);

            string zenit = game.Do("click " + Icons + "/Zenit", "wait 0.5", "show " + Panel);
            Assert.Contains("AttributesLabel: \"Name: Zenit\\nCost: 50M\\nDelivery Time: 1h 56m 40s \\nMass: 462.2K kg\\n\\nHeight: 59.6m\\nLength: 3.9m\\nDepth: 3.9m"
                + "\\n\\nCenter of Gravity: Earth\\nLatitude: 0°N\\nLongitude: 160°W\\n\\nFailure Rate: 0%\\n\"", zenit);
            Assert.Contains("BuySubMenuLogo: sprite=\"SeaLaunchLogo\"", zenit);
            Assert.Contains("BuySubMenuImage: sprite=\"ZenitImage\"", zenit);

            // 2.5M is short of the Zenit's 50M: no name is asked and nothing is paid.
            string refused = Buy(game, "Zenit");
            Assert.Contains("NameSpaceObjectTextLabel: \"\"", refused);
            Assert.Contains("CreditsLabel: \"2.5M\"", refused);

            // A Dove (1M): the name menu suggests its type; ";" and ":" are taken out of the name typed.
            string asked = Buy(game, "Dove");
            Assert.Contains("NameSpaceObjectTextLabel: \"Name Dove\"", asked);
            Assert.Contains("NameSpaceObjectInput: input=\"Dove\"", asked);
            const string inventoryClose = Menus + "/InventoryMenu/InventoryMenuCloseButton";
            string closed = Position(game.Do("show " + Menus + "/InventoryMenu"), Menus + "/InventoryMenu");
            Assert.Equal(closed, Position(game.Do("show " + inventoryClose), inventoryClose));
            // A second OK finds the name menu closed (scaled to nothing): it buys nothing more.
            string bought = game.Do("type " + Name + "/NameSpaceObjectInput Bi;rd:", "click " + Name + "/OkButton", "wait 1", "click " + Name + "/OkButton", "wait 1",
                "show " + Menus + "/MainMenu/CreditsLabel", "show " + Name, "tree " + Menus + "/InventoryMenu", "show " + inventoryClose);
            Assert.Contains("CreditsLabel: \"1.5M\"", bought);
            Assert.Contains(Name + ": scale=(0.00, 0.00, 0.00)", bought);
            // The inventory is open (scaled up from its centre) with the new object's icon.
            Assert.NotEqual(closed, Position(bought, inventoryClose));
            Assert.Contains("MenuItem Dove ", bought);
            Assert.Contains("ItemName [UILabel] \"Bird\"", bought);

            // A second one (the catalogue opened again) given the same name is numbered.
            game.Do("click " + Menus + "/NavigationMenu/BuyButton", "wait 0.5");
            Buy(game, "Dove");
            Assert.Contains("CreditsLabel: \"500K\"", game.Do("type " + Name + "/NameSpaceObjectInput Bird", "click " + Name + "/OkButton", "wait 1",
                "show " + Menus + "/MainMenu/CreditsLabel"));

            // Both are stored with the service (the Zenit is not), and the player's record holds what is left.
            string stored = Query(service, "GetSpaceObjects");
            Assert.Contains("<Name>Bird</Name>", stored);
            Assert.Contains("<Name>Bird 2</Name>", stored);
            Assert.DoesNotContain("<SpaceObjectType>Zenit</SpaceObjectType>", stored);
            Assert.Contains("<Credits>500000</Credits>", Query(service, "GetNewPlayer"));
        }

        /// <summary>
        /// Offline (reached in this process: the offline log-in stops at its expiry check) the
        /// purchase and the credits left are written to the player's local files.
        /// </summary>
        [Fact]
        public void OfflineAPurchaseIsKeptInThePlayersLocalFiles()
        {
            string data = Directory.CreateTempSubdirectory("brilaria").FullName;
            using Local game = new Local(null, data);
            IOController.Online = false;
            Assert.True(IOController.LoadPlayerLocal("carol", string.Empty));
            Directory.CreateDirectory(Path.Combine(data, "carol"));
            IOController.Player.Credits = 2500000;
            game.Do("load SolarSystem", "wait 2", "click " + Menus + "/NavigationMenu/BuyButton", "click " + Icons + "/Dove",
                "click " + Panel + "/BuyButton", "type " + Name + "/NameSpaceObjectInput Bird", "click " + Name + "/OkButton", "wait 1");

            Assert.Contains("<Credits>1500000</Credits>", File.ReadAllText(Path.Combine(data, "carol", "Player.dat")));
            SpaceObject bird = IOController.LoadSpaceObjects().Find(o => o.Name == "Bird");
            Assert.NotNull(bird);
            Assert.Equal(Enumerations.SpaceObjectType.Dove, bird.SpaceObjectType);
            Assert.Equal(Enumerations.Action.InventoryWait, bird.LastAction);
        }

        [Fact]
        public void FiltersShowOnlyTheirKindAndAllShowsEveryItem()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            OpenCatalogue(service, game, 0);

            string all = game.Do("tree " + Icons);
            Assert.Equal(8, Regex.Matches(all, @"\[UISprite,BoxCollider,UIEventTrigger,ItemDragDrop,BuyMenuItemController\]").Count);
            Assert.Contains("ItemPrice [UILabel] \"150B\"", all);

            string rockets = game.Do("click " + Menus + "/BuyMenu/RocketShip", "tree " + Icons, "show " + Icons + "/Zenit");
            Assert.Equal(new[] { "Airplane", "Dove", "ISS", "Jason2" }, Hidden(rockets));
            // Shown on their own, the rockets (two cells tall) stand side by side from the first cell, three to a row.
            Assert.Contains(Icons + "/Zenit active=True position=(0.00, -132.00, 0.00)", rockets);
            Assert.Equal(new[] { "Airplane", "Dove", "DreamChaser", "Falcon9", "Jason2", "NewShepard", "Zenit" },
                Hidden(game.Do("click " + Menus + "/BuyMenu/Facility", "tree " + Icons)));
            Assert.Equal(new[] { "Dove", "DreamChaser", "Falcon9", "ISS", "Jason2", "NewShepard", "Zenit" },
                Hidden(game.Do("click " + Menus + "/BuyMenu/Robot", "tree " + Icons)));
            Assert.Equal(new[] { "Airplane", "DreamChaser", "Falcon9", "ISS", "NewShepard", "Zenit" },
                Hidden(game.Do("click " + Menus + "/BuyMenu/Product", "tree " + Icons)));

            string back = game.Do("click " + Menus + "/BuyMenu/All", "tree " + Icons, "show " + Icons + "/Zenit");
            Assert.Empty(Hidden(back));
            Assert.Contains(Icons + "/Zenit active=True position=(66.00, -198.00, 0.00)", back);
        }

        [Fact]
        public void DraggingAnIconToAFreeCellReordersTheCatalogueAndTheOrderIsKept()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            OpenCatalogue(service, game, 0);

            // A drop on a taken cell is refused and the icon goes back; the Airplane (first cell) is
            // then dropped on the free cell below the ISS (last cell of the fourth row).
            string refused = game.Do("drag " + Icons + "/Airplane " + Icons + "/Dove", "show " + Icons + "/Airplane");
            Assert.Contains("Dropped position 1,0 is not available", refused);
            Assert.Contains(Icons + "/Airplane active=True position=(0.00, 0.00, 0.00)", refused);
            string moved = game.Do("drag " + Icons + "/Airplane " + Icons + "/ISS/ItemPrice", "show " + Icons + "/Airplane");
            Assert.Contains(Icons + "/Airplane active=True position=(132.00, -198.00, 0.00)", moved);

            // The order read row by row becomes the player's (saved): the catalogue comes back in it.
            string reloaded = game.Do("load SolarSystem", "wait 2", "click " + Menus + "/NavigationMenu/BuyButton", "wait 0.5",
                "show " + Icons + "/Dove", "show " + Icons + "/Airplane");
            Assert.Contains(Icons + "/Dove active=True position=(0.00, 0.00, 0.00)", reloaded);
            Assert.Contains(Icons + "/Airplane active=True position=(66.00, -198.00, 0.00)", reloaded);
            string order = Regex.Match(Query(service, "GetNewPlayer"), "<UnlockedObjects>(.*?)</UnlockedObjects>", RegexOptions.Singleline).Groups[1].Value;
            Assert.Equal(new[] { "Dove", "DreamChaser", "Falcon9", "Jason2", "ISS", "NewShepard", "Zenit", "Airplane" },
                Regex.Matches(order, "<string>(\\w+)</string>").Select(m => m.Groups[1].Value).Take(8));
        }

        [Fact]
        public void AContractRewardUnlockingAnItemAlreadyInTheCatalogueLeavesItsOneIconInPlace()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            Contract contract = new Contract("Ocean", "NASA");
            contract.Requirements.Add(Enumerations.RequirementType.RnD, "5");
            contract.Rewards.Add(Enumerations.RewardType.Unlock, "Jason2");
            Post(service, "InsertContract", new Dictionary<string, string>
            {
                ["ContractId"] = contract.ContractId,
                ["PlayerId"] = "bob",
                ["Xml"] = Xml(contract),
                ["ExistingSession"] = Session(service)
            });
            SavePlayer(service, new Player("bob") { RnD = 10 });
            using Game game = new Game(service.Url);
            game.LogIn("bob", "secret1");

            string done = game.Do("load SolarSystem", "wait 2", "click " + Menus + "/MainMenu/CreditsButton", "wait 2",
                "click " + Menus + "/ContractMenu/ContractScrollView/ContractGrid/Ocean", "wait 1",
                "click " + Menus + "/ContractSubMenu/ContractDetailScrollView/Requirements/Requirement-RnD/CheckBox", "wait 3",
                "click " + Menus + "/NavigationMenu/BuyButton", "wait 0.5", "tree " + Icons, "show " + Icons + "/Jason2", "show " + Icons + "/Zenit");
            Assert.Equal(8, Regex.Matches(done, @"\[UISprite,BoxCollider,UIEventTrigger,ItemDragDrop,BuyMenuItemController\]").Count);
            Assert.Contains(Icons + "/Jason2 active=True position=(66.00, -66.00, 0.00)", done);
            Assert.Contains(Icons + "/Zenit active=True position=(66.00, -198.00, 0.00)", done);
        }

        // ---- helpers ----

        /// <summary>The world position "show" printed for that path.</summary>
        private static string Position(string shown, string path)
        {
            Match m = Regex.Match(shown, Regex.Escape(path) + @" active=\w+ position=(\([^)]*\))");
            Assert.True(m.Success, "no position of " + path + " in:\n" + shown);
            return m.Groups[1].Value;
        }

        /// <summary>The icons a tree shows inactive.</summary>
        private static string[] Hidden(string tree)
        {
            List<string> names = new List<string>();
            foreach (Match m in Regex.Matches(tree, @"^  (\w+) \(inactive\) \[UISprite", RegexOptions.Multiline))
            {
                names.Add(m.Groups[1].Value);
            }
            names.Sort(System.StringComparer.Ordinal);
            return names.ToArray();
        }

    }
}
