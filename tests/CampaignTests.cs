/*
 * Scripts the region and astronaut menus of CampaignSelect through Game.Do and checks the text
 * dump that each command sequence returns. Every test builds its own Service with one account, and
 * AtCampaignSelect logs that account in and loads CampaignSelect, so the tests share no state.
 * Values turns a dump into the ordered list of one field, which lets the region test check the
 * whole sequence a walk produces. The design tests also check the stored player through Query once
 * the game has switched to SolarSystem.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static BrilaRia.Tests.ServiceData;

namespace BrilaRia.Tests
{
    public class CampaignTests
    {
        private const string Campaign = "UI Root/MenuController/CampaignMenu";
        private const string Design = "UI Root/MenuController/AstronautDesignMenu";

        /// <summary>A new player logged in and brought to CampaignSelect.</summary>
        private static Game AtCampaignSelect(Service service)
        {
            Game game = new Game(service.Url);
            game.LogIn("bob", "secret1");
            // Loading CampaignSelect must not report its YesNoMenu as missing; a failure here
            // stops the test before any of its own clicks.
            Assert.DoesNotContain("Missing menu: YesNoMenu", game.Do("load CampaignSelect", "wait 1"));
            return game;
        }

        private static string[] Values(string shown, string pattern)
        {
            // Returns the first capture group of every match in dump order, so a pattern needs
            // exactly one group. Multiline lets ^ and $ anchor on each line of the dump, and no
            // match gives an empty array.
            return Regex.Matches(shown, pattern, RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void ArrowsBrowseEveryRegionWithItsLabelsBorderCameraTurnAndRockets()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = AtCampaignSelect(service);
            // The opening menu dump holds the first RocketNameLabel and the final show holds the
            // second, so the two values are the rocket name before and after one right click and
            // two left clicks.
            string first = game.Do("show " + Campaign, "click " + Campaign + "/RocketRightButton", "click " + Campaign + "/RocketLeftButton",
                "click " + Campaign + "/RocketLeftButton", "show " + Campaign + "/RocketNameLabel");
            Assert.Contains("RegionDisplayLabel: \"North America\"", first);
            Assert.Contains("StartingAdvDisplayLabel: \"Most rockets to choose from\"", first);
            Assert.Contains("HQDisplayLabel: \"NASA Headquarters, Washington, D.C.\"", first);
            Assert.Contains("LaunchFacilityDisplayLabel: \"Kennedy Space Center, Florida\"", first);
            Assert.Contains("PrimaryContractorDisplayLabel: \"SpaceX\\nBlue Origin\\nUnited Launch Alliance\\nNorthrop Grumman\\n\"", first);
            Assert.Equal(new[] { "New Shepard", "Space Launch System" }, Values(first, "RocketNameLabel: \"(.*)\""));

            // One region step: click right, wait for the camera turn to end, then record the
            // label, the camera and the Earth border tree.
            string[] step = { "click " + Campaign + "/RightButton", "wait 1.2", "show " + Campaign + "/RegionDisplayLabel", "show ViewCamera", "tree Earth/Borders" };
            // Do collects from the last echo of its first command, so that one must be unique.
            string shown = game.Do(new[] { "# regions" }.Concat(Enumerable.Repeat(step, 8).SelectMany(s => s))
                .Concat(new[] { "click " + Campaign + "/LeftButton", "wait 1.2", "show " + Campaign }).ToArray());
            // Eight right steps from North America give seven new regions and then North America
            // again. The ninth label comes from the closing menu dump after one left click, which
            // lands on Antarctic again.
            Assert.Equal(new[] { "Europe Russia", "Asia", "Eastern Pacific", "South America", "Middle East", "Africa", "Antarctic", "North America", "Antarctic" },
                Values(shown, "RegionDisplayLabel: \"(.*)\""));
            // Only the steps dump the border tree, so there are eight names, one per region, each
            // a child indented by two spaces and named with a Border suffix.
            Assert.Equal(new[] { "EuropeRussia", "Asia", "EasternPacific", "SouthAmerica", "MiddleEast", "Africa", "Antarctic", "NorthAmerica" },
                Values(shown, @"^  (\w+)Border$"));
            string[] turns = Values(shown, @"^ViewCamera active=True position=.* rotation=(.*)$");
            // Every region turns the camera to its own rotation.
            Assert.Equal(8, turns.Distinct().Count());
            // turns[7] is the eighth step, back at North America.
            Assert.StartsWith("(38.88,", turns[7]);
            // The HQ label and the None rocket name come from the closing dump, taken at
            // Antarctic.
            Assert.Contains("HQDisplayLabel: \"McMurdo Station, Ross Island\"", shown);
            Assert.Contains("RocketNameLabel: \"None\"", shown);
        }

        [Fact]
        public void AstronautDesignRecordsCampaignSelectAndSwitchesToSolarSystem()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = AtCampaignSelect(service);
            // Select opens the design menu. The helmet part is changed with the model arrow and
            // tinted with the red slider at 0.2, then Back and Continue leave for SolarSystem, and
            // the 4-second wait gives the scene time to load.
            string shown = game.Do("click " + Campaign + "/SelectButton", "show UI Root/Rockets", "show " + Design + "/SelectMenu/PlayerName",
                "click " + Design + "/SelectMenu/Buttons/HelmetButton", "slide " + Design + "/PersistentCustomMenu/ColorPicker/RedSlider 0.2",
                "click " + Design + "/PersistentCustomMenu/PartModel/RightArrow", "show " + Design + "/PersistentCustomMenu",
                "tree " + Design + "/Astronaut/Helmet", "show " + Design + "/Astronaut/Helmet", "click " + Design + "/PersistentCustomMenu/BackButton",
                "click " + Design + "/SelectMenu/ContinueButton", "wait 4");
            Assert.Contains("UI Root/Rockets active=False", shown);
            Assert.Contains("PlayerName: \"bob\"", shown);
            Assert.Contains("BodySectionLabel: \"Helmet\"", shown);
            Assert.Contains("PartModel: \"AlanShepard\"", shown);
            // In the helmet tree the Default model is listed as inactive and AlanShepard, the
            // model the right arrow chose, is the next renderer line.
            Assert.Matches(@"Default \(inactive\) \[MeshRenderer\][^\n]*\n\s+AlanShepard \[MeshRenderer\]", shown);
            // The red slider's colour, on the preview and on the helmet the player picked.
            Assert.Contains("ColorPreview: color=RGBA(0.200, 1.000, 1.000, 1.000)", shown);
            Assert.Contains("Helmet/AlanShepard: color=RGBA(0.200, 1.000, 1.000, 1.000)", shown);
            // Either form of the scene-change line is accepted.
            Assert.Matches(@"\[scene\] SolarSystem|Scene 'SolarSystem'", shown);

            // The player record that the service stored during the run.
            string player = Query(service, "GetNewPlayer");
            Assert.Contains("<EventType>CampaignSelect</EventType>", player);
            // SolarSystem's tutorial hands Introduction on to the walk-through as soon as it runs.
            Assert.Matches("<CurrentDialog>(Introduction|NavigationWalkThrough)</CurrentDialog>", player);
        }

        [Fact]
        public void SelectOnlyOnTheFirstRegionArrowsWaitForTheTurnAndARegionWithoutRocketsShowsNone()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = AtCampaignSelect(service);
            // Two right clicks with no wait between them must move one region only, so the label
            // shows Europe Russia. Select there must leave UI Root/Rockets active. Two left clicks
            // with waits then go from Europe Russia to North America and on to Antarctic, whose
            // rocket arrow must show None without an exception.
            string shown = game.Do("click " + Campaign + "/RightButton", "click " + Campaign + "/RightButton", "wait 1.2",
                "show " + Campaign + "/RegionDisplayLabel", "click " + Campaign + "/SelectButton", "show UI Root/Rockets",
                "click " + Campaign + "/LeftButton", "wait 1.2", "click " + Campaign + "/LeftButton", "wait 1.2",
                "click " + Campaign + "/RocketRightButton", "show " + Campaign);
            Assert.Contains("RegionDisplayLabel: \"Europe Russia\"", shown);
            Assert.Contains("UI Root/Rockets active=True", shown);
            Assert.Contains("RegionDisplayLabel: \"Antarctic\"", shown);
            Assert.Contains("RocketNameLabel: \"None\"", shown);
            Assert.DoesNotContain("Exception", shown);
        }

        [Fact]
        public void PartArrowsWrapAndContinueFindsHandsAndShoesHandedToArmsAndLegs()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = AtCampaignSelect(service);
            // The left arrow on the first helmet model wraps to MKIII001. The arms and legs parts
            // are opened and left with Back before the whole astronaut tree is dumped and Continue
            // is clicked.
            string shown = game.Do("click " + Campaign + "/SelectButton", "click " + Design + "/SelectMenu/Buttons/HelmetButton",
                "click " + Design + "/PersistentCustomMenu/PartModel/LeftArrow", "show " + Design + "/PersistentCustomMenu/PartModel",
                "click " + Design + "/PersistentCustomMenu/BackButton", "click " + Design + "/SelectMenu/Buttons/ArmsButton",
                "click " + Design + "/PersistentCustomMenu/BackButton", "click " + Design + "/SelectMenu/Buttons/LegsButton",
                "tree " + Design + "/Astronaut", "click " + Design + "/SelectMenu/ContinueButton", "wait 4");
            Assert.Contains("PartModel: \"MKIII001\"", shown);
            // Default hands and shoes must sit under their hand and foot parents in the tree.
            Assert.Matches(@"LeftHandParent\n\s+DefaultLeftHand", shown);
            Assert.Matches(@"LeftFootParent\n\s+DefaultLeftShoe", shown);
            Assert.DoesNotContain("Exception", shown);
            Assert.Matches(@"\[scene\] SolarSystem|Scene 'SolarSystem'", shown);
        }

    }
}
