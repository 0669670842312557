/*
 * Plays the contract list and details panel of SolarSystem through scripted UI commands and checks
 * both the widget dump and what is kept afterwards. The online tests seed or log in a player on
 * their own Service, run one or two game sessions, and read the stored contracts and player back
 * through Contracts and Query. The offline test points a Local game at a temp folder, switches
 * IOController to local mode and reads Contracts.dat. In grid paths the segment after Grid is the
 * entry's name. The first contract's entry has an empty name, hence Grid + "//", and a dump
 * without Grid + "/" has no entries at all.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using BrilaRia.Start;
using Xunit;
using static BrilaRia.Tests.ServiceData;

namespace BrilaRia.Tests
{
    /// <summary>SolarSystem's contract list (the HUD's credits button) and the details panel that fulfils a contract.</summary>
    public class ContractTests
    {
        private const string Menus = "UI Root/MenuController";
        private const string List = Menus + "/ContractMenu";
        private const string Grid = List + "/ContractScrollView/ContractGrid";
        private const string Details = Menus + "/ContractSubMenu";
        private const string Hud = Menus + "/MainMenu";
        private const string Box = Details + "/ContractDetailScrollView/Requirements/Requirement-RnD/CheckBox";

        private static string[] LogIn(string id, string password)
        {
            const string menu = Menus + "/LoginMenu";
            // The commands a manual log-in takes: type both fields, click Login, then wait 12
            // seconds for the session to start.
            return new[] { "wait 0.5", "type " + menu + "/UserName " + id, "type " + menu + "/Password " + password, "click " + menu + "/LoginButton", "wait 12" };
        }

        [Fact]
        public void ANewPlayerGetsNasasContractStoredAndListedAndTheFiltersSwitchTheList()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using (Game game = new Game(service.Url))
            {
                game.LogIn("bob", "secret1");
                string opened = game.Do("load SolarSystem", "wait 1", "click " + Hud + "/CreditsButton", "wait 2",
                    "show " + List + "/ContractScrollView", "show " + Hud);
                // Opening the credits list puts its scroll view at (-4, -1, 0) while the HUD stays
                // at (4, 4.5, 0).
                Assert.Contains(List + "/ContractScrollView active=True position=(-4.00, -1.00, 0.00)", opened);
                Assert.Contains(Hud + " active=True position=(4.00, 4.50, 0.00)", opened);
                Assert.Contains(Grid + "//ContractItemType: sprite=\"RnDContractIcon\"", opened);
                Assert.Contains(Grid + "//Requirement-RnD/Label: \"5\"", opened);
                Assert.Contains(Grid + "//Reward-Credit/Label: \"60M\"", opened);
                Assert.Contains(Grid + "//Reward-Reputation/Label: \"1\"", opened);

                // A new player has no completed contracts, so the Complete filter empties the grid
                // and the Available filter fills it again.
                Assert.DoesNotContain(Grid + "/", game.Do("click " + List + "/CompleteContractsButton", "wait 2", "show " + Grid));
                Assert.Contains(Grid + "//Requirement-RnD/Label: \"5\"", game.Do("click " + List + "/AvailableContractsButton", "wait 2", "show " + Grid));
            }
            // Exactly one contract is stored for the player, fetched through a fresh log-in.
            string stored = Assert.Single(Contracts(service, "secret1", "bob"));
            Assert.Contains("<Logo>NASA</Logo>", stored);
            Assert.Contains("<Status>Available</Status>", stored);
        }

        /// <summary>
        /// Two sessions of the same player: with 3 R&amp;D the requirement box does not stay ticked;
        /// with 8 it takes 5, completes the contract and pays its rewards.
        /// </summary>
        [Fact]
        public void TickingTheRequirementFulfilsTheContractOnlyWithEnoughRnD()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            // 3 R&D is below the 5 that the contract requires.
            SavePlayer(service, new Player("bob") { RnD = 3 });
            using (Local game = new Local(service.Url))
            {
                // At Earth, hovering an entry shows its country.
                game.Do(LogIn("bob", "secret1"));
                // Clicking the Earth icon and waiting 8 seconds brings the view to Earth before
                // the list opens, so hovering can show the country panel.
                game.Do("load SolarSystem", "wait 1", "click " + Menus + "/SolarSystemMenu/EarthIcon", "wait 8", "click " + Hud + "/CreditsButton", "wait 2");
                Assert.Contains("CountryNameLabel: \"United States\"", game.Do("hover " + Grid + "/", "show " + Menus + "/CountrySubMenu"));

                // Clicking the entry brings the details panel to x 5 with the contract's logo,
                // text, requirement and rewards.
                string details = game.Do("click " + Grid + "/", "show " + Details);
                Assert.Contains(Details + " active=True position=(5.00, 0.00, 0.00)", details);
                Assert.Contains("ContractLogo: sprite=\"NASAInventoryLogo\"", details);
                Assert.Contains("ContractSubText: \"NASA needs your help with some analysis.", details);
                Assert.Contains("Requirements/Requirement-RnD/Label: \"5\"", details);
                Assert.Contains("Rewards/Reward-Credit/Label: \"60M\"", details);
                Assert.Contains("Rewards/Reward-Reputation/Label: \"1\"", details);

                string refused = game.Do("click " + Box, "wait 2", "show " + Hud, "show " + Grid);
                // The toggle is read from the scene directly, since no label shows whether the box
                // is ticked. With too little R&D the box falls back to false, the HUD still shows
                // 3, and the entry stays in the list.
                Assert.False(Runner.Find(Box).GetComponent<UIToggle>().value);
                Assert.Contains("RnDLabel: \"3\"", refused);
                Assert.Contains(Grid + "//Requirement-RnD/Label: \"5\"", refused);

                // The close button closes the list and the details.
                string closed = game.Do("click " + List + "/CloseButton", "wait 1", "show " + List + "/ContractScrollView", "show " + Details);
                // Closing moves the scroll view to (-4, 0, 0) and the details panel to x 13, and
                // both stay active.
                Assert.Contains(List + "/ContractScrollView active=True position=(-4.00, 0.00, 0.00)", closed);
                Assert.Contains(Details + " active=True position=(13.00, 0.00, 0.00)", closed);
            }
            // The refused tick sent no contract update to the service.
            Assert.DoesNotContain("UpdateContract", service.Output);

            // 8 R&D covers the 5 required and leaves 3 afterwards.
            SavePlayer(service, new Player("bob") { RnD = 8 });
            using (Local game = new Local(service.Url))
            {
                game.Do(LogIn("bob", "secret1"));
                game.Do("load SolarSystem", "wait 1", "click " + Hud + "/CreditsButton", "wait 2");
                game.Do("click " + Grid + "/");
                // Ticking now pays 60M credits and 1 reputation, leaves 3 R&D, removes the entry
                // from the Available list and moves the details panel to x 13.
                string filled = game.Do("click " + Box, "wait 3", "show " + Hud, "show " + Grid, "show " + Details);
                Assert.Contains("CreditsLabel: \"60M\"", filled);
                Assert.Contains("RnDLabel: \"3\"", filled);
                Assert.Contains("ReputationLabel: \"1\"", filled);
                Assert.DoesNotContain(Grid + "/", filled);
                Assert.Contains(Details + " active=True position=(13.00, 0.00, 0.00)", filled);
                // The completed contract is listed under the Complete filter.
                Assert.Contains(Grid + "//Requirement-RnD/Label: \"5\"", game.Do("click " + List + "/CompleteContractsButton", "wait 2", "show " + Grid));

                // Still there, Complete, after loading the scene again.
                Assert.DoesNotContain(Grid + "/", game.Do("load SolarSystem", "wait 1", "click " + Hud + "/CreditsButton", "wait 2", "show " + Grid));
                Assert.Contains(Grid + "//Requirement-RnD/Label: \"5\"", game.Do("click " + List + "/CompleteContractsButton", "wait 2", "show " + Grid));
            }
            // Across both sessions the contract was inserted into the service only once.
            Assert.Single(Regex.Matches(service.Output, "InsertContract"));
            Assert.Contains("<Status>Complete</Status>", Assert.Single(Contracts(service, "secret1", "bob")));
            string player = Query(service, "GetNewPlayer");
            // The 60M shown on the HUD is stored as 60000000 credits.
            Assert.Contains("<Credits>60000000</Credits>", player);
            Assert.Contains("<RnD>3</RnD>", player);
            Assert.Contains("<Reputation>1</Reputation>", player);
        }

        /// <summary>
        /// Offline (a local player set up by IOController's own calls, as PasswordSelect leaves it):
        /// the contracts live in the player's folder. Completing one of two rebuilds the Available
        /// list with the other one still clickable, and the completed one is Complete after a reload.
        /// </summary>
        [Fact]
        public void OfflineContractsAreKeptInLocalFilesAndACompletedOneLeavesTheOthersClickable()
        {
            // A fresh folder for each run, so the local player files start empty.
            string data = Directory.CreateTempSubdirectory("brilaria").FullName;
            using Local game = new Local(null, data);
            // Local gets no service URL, and IOController is switched offline before the player is
            // loaded, so the calls below read and write files under data.
            IOController.Online = false;
            // Loading a local player with an empty password must succeed.
            Assert.True(IOController.LoadPlayerLocal("carol", string.Empty));
            IOController.Player.RnD = 8;
            IOController.SetPlayerPasswordLocal("moon42");

            game.Do("load SolarSystem", "wait 1");
            // Adds a second contract, FirstRnDContract, which asks for 50 R&D, more than the
            // player's 8.
            MenuController.ContractMenuController.InsertRnDContract1();
            game.Do("click " + Hud + "/CreditsButton", "wait 2");
            game.Do("click " + Grid + "/");
            // Ticking the first contract completes it: its entry leaves the grid while
            // FirstRnDContract stays, with its requirement of 50 R&D.
            string filled = game.Do("click " + Box, "wait 3", "show " + Grid);
            Assert.DoesNotContain(Grid + "//", filled);
            Assert.Contains(Grid + "/FirstRnDContract/Requirement-RnD/Label: \"50\"", filled);
            // The remaining entry still opens its details after the list is rebuilt.
            Assert.Contains("ContractSubText: \"Lockheeed Martin", game.Do("click " + Grid + "/FirstRnDContract", "wait 1", "show " + Details));

            string index = File.ReadAllText(Path.Combine(data, "carol", "Contracts.dat"));
            // The player's Contracts.dat lists both contracts as ';'-separated entries.
            Assert.Equal(2, index.Split(';', StringSplitOptions.RemoveEmptyEntries).Length);
            // After a reload, FirstRnDContract is still Available and the first contract appears
            // only under the Complete filter.
            string available = game.Do("load SolarSystem", "wait 1", "click " + Hud + "/CreditsButton", "wait 2", "show " + Grid);
            Assert.Contains(Grid + "/FirstRnDContract/Requirement-RnD/Label: \"50\"", available);
            Assert.DoesNotContain(Grid + "//", available);
            Assert.Contains(Grid + "//Reward-Credit/Label: \"60M\"", game.Do("click " + List + "/CompleteContractsButton", "wait 2", "show " + Grid));
        }

        // ---- helpers ----

        /// <summary>The player's contracts as the service keeps them (a new session, as a log-in makes).</summary>
        private static string[] Contracts(Service service, string password, string id)
        {
            // Query returns the list in quotes. Trimming them and splitting on ';' with empty
            // entries dropped gives one string per contract, and an empty list gives an empty
            // array. Here the password comes before the id, while Query takes the id first.
            string list = Query(service, "GetContracts", id, password).Trim('"');
            return list.Split(';', StringSplitOptions.RemoveEmptyEntries);
        }

    }
}
