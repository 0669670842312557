/*
 * Checks the DeepSpace scene against the star catalogue and through a flight to one star and back.
 * ToDeepSpace logs a player in and loads the scene directly. The tests then compare the dumps of
 * GalaxySystem/Stars, the star menu and the hover panel with values read from
 * StarConfiguration.xml or fixed in the test. The second test ends by returning to SolarSystem.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace BrilaRia.Tests
{
    public class DeepSpaceTests
    {
        private const string Menus = "UI Root/MenuController";
        private const string StarMenu = Menus + "/StarMenu";
        private const string HoverPanel = Menus + "/SolarSystemSubMenu";
        private const string Grid = Menus + "/InventoryMenu/InventoryMenuScrollView/InventoryMenuGrid";

        /// <summary>A logged-in player's game, jumped to DeepSpace.</summary>
        private static string ToDeepSpace(Game game)
        {
            game.LogIn("bob", "secret1");
            return game.Do("load DeepSpace", "wait 1");
        }

        [Fact]
        public void CatalogueStarsStandInLightYearsFromTheSunInTheirColourClass()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            ToDeepSpace(game);
            string shown = game.Do("show GalaxySystem/Stars", "show " + StarMenu);

            // The catalogue is read from the build output, so the expected stars follow the
            // shipped file, which must hold exactly six.
            XElement[] stars = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources/XML/StarConfiguration.xml"))
                .Descendants("GalacticStar").ToArray();
            Assert.Equal(6, stars.Length);
            foreach (XElement star in stars)
            {
                string name = (string)star.Element("Designation");
                // The catalogue's parsecs are placed as light years from the Sun (at the origin).
                string position = string.Join(", ", new[] { "XPos", "YPos", "ZPos" }.Select(
                    axis => ((float)star.Element(axis) * 3.26156f).ToString("F2", CultureInfo.InvariantCulture)));
                // Each star must be active at that position and have a GoTo entry in the star menu
                // labelled with its designation.
                Assert.Contains("GalaxySystem/Stars/" + name + " active=True position=(" + position + ")", game.Do("show GalaxySystem/Stars/" + name));
                Assert.Contains(StarMenu + "/StarScrollView/GoTo" + name + "/Label: \"" + name + "\"", shown);
            }
            // B-V 1.82, 1.51, 0.71, 0.58, 0.00 and -0.19: one star in each colour class.
            Assert.Contains("Stars/Proxima Centauri: material=\"RedStar\"", shown);
            Assert.Contains("Stars/Lalande 21185: material=\"OrangeStar\"", shown);
            Assert.Contains("Stars/Alpha Centauri A: material=\"YellowStar\"", shown);
            Assert.Contains("Stars/Eta Cassiopeiae A: material=\"YellowishStar\"", shown);
            Assert.Contains("Stars/Sirius A: material=\"WhiteStar\"", shown);
            Assert.Contains("Stars/Alkaid: material=\"BlueStar\"", shown);

            // The tutorial's Skip and the inventory's Sell ask on the scene's own Yes/No menu.
            Assert.Contains("YesNoMenuLabel: \"Are you sure you want to skip the tutorial?\"", game.Do("click " + Menus + "/DialogMenu/DialogBox/SkipButton", "show " + Menus + "/YesNoMenu"));
            // The Skip question is closed with No. The first inventory icon whose name starts with
            // "MenuItem ISS" is then taken from the grid tree and clicked twice, a second apart,
            // before Sell.
            string icon = Regex.Match(game.Do("click " + Menus + "/YesNoMenu/NoButton", "click " + Menus + "/NavigationMenu/InventoryButton", "tree " + Grid), @"MenuItem ISS [-\w]+").Value;
            Assert.Contains("YesNoMenuLabel: \"Confirm Sale?\"", game.Do("click " + Grid + "/" + icon, "wait 1", "click " + Grid + "/" + icon, "wait 1",
                "click " + Menus + "/InventorySubMenu/SellButton", "show " + Menus + "/YesNoMenu"));
        }

        [Fact]
        public void ChoosingAStarFliesThereShowsItsInfoInAuAndBackReturnsHome()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            ToDeepSpace(game);

            // From the Milky Way view, pointing at a star shows none of its details.
            Assert.Contains(HoverPanel + "/Label: \"\"", game.Do("point GalaxySystem/Stars/Alkaid", "show " + HoverPanel));

            // There, the distance is turned into au once, however many frames the star is pointed at.
            string there = game.Do("click " + StarMenu + "/StarScrollView/GoToSirius A", "wait 4", "show Main Camera",
                "show GalaxySystem/MilkyWay", "point GalaxySystem/Stars/Sirius A", "wait 1", "show " + HoverPanel);
            // Only the camera's z is left partly open: anything from -3.00 to -3.99 passes.
            Assert.Matches(@"Main Camera active=True position=\(-1\.61, 8\.08, -3\.\d\d\)", there);
            Assert.Contains("GalaxySystem/MilkyWay active=False", there);
            // Pointing at the star from there shows the panel at x -6.5 with the star's name,
            // distance, coordinates and colour class.
            Assert.Contains(HoverPanel + " active=True position=(-6.50, -3.00, 0.00)", there);
            // 2.6371 pc is 543,941 au.
            Assert.Contains("Label: \"Sirius A\\nDistance from Sol: 543.9K au\\nRight Ascension: 101.29°\\nDeclination: -16.72°\\nB-V Index: 0.00\"", there);
            Assert.Contains("Image: sprite=\"WhiteStar\"", there);
            // Moving the pointer off the star slides the panel to x -13 while it stays active.
            Assert.Contains(HoverPanel + " active=True position=(-13.00, -3.00, 0.00)", game.Do("mouse 0 0", "show " + HoverPanel));

            string back = game.Do("click " + StarMenu + "/BackButton", "wait 7", "show Main Camera", "show GalaxySystem/MilkyWay");
            // Back restores the Milky Way view with the camera at (0, 0, -150), and the optional
            // minus signs accept negative zero.
            Assert.Matches(@"Main Camera active=True position=\(-?0\.00, -?0\.00, -150\.00\)", back);
            Assert.Contains("GalaxySystem/MilkyWay active=True", back);

            // The navigation menu's Solar System button loads SolarSystem, which is given 12
            // seconds.
            string solarSystem = game.Do("click UI Root/MenuController/NavigationMenu/SolarSystemButton", "wait 12");
            Assert.Contains("[scene] SolarSystem", solarSystem);
        }
    }
}
