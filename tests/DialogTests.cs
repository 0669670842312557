/*
 * Drives the tutorial dialog in SolarSystem from start to finish. Each test stores a player at a
 * chosen dialog step with the test service, logs a game client in, and issues scripted clicks,
 * keys, waits and shows. It then checks the printed labels and the player record the service holds
 * afterwards. AtStep is the shared setup. Do runs its commands in the order given, so a show
 * placed after a click reports the state that click produced.
 */
using System.Collections.Generic;
using Xunit;
using static BrilaRia.Tests.ServiceData;

namespace BrilaRia.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// Paths are built by concatenation, so Label is the full scene path from the UI root down
        /// to the dialog's label; every click and show below addresses objects by these strings.
        /// </summary>
        private const string Menus = "UI Root/MenuController";
        private const string Box = Menus + "/DialogMenu/DialogBox";
        private const string Label = Box + "/DialogLabel";

        /// <summary>A player stored with the service at that tutorial step, logged in and brought to SolarSystem.</summary>
        private static Game AtStep(Service service, Enumerations.EventType dialog, int location = 0)
        {
            // location picks the line within the chosen dialog: the default 0 starts at its first
            // line, and the buy test's 7 is the step just before that dialog hands over.
            Player player = new Player("bob") { CurrentDialog = dialog, DialogLocation = location };
            // Records the three sign-up steps as already passed, so the stored player matches one
            // who has finished account creation and stands at the requested tutorial step.
            player.PreviousEvents.AddRange(new[] { Enumerations.EventType.UsernameLanguageSelect, Enumerations.EventType.PasswordSelect, Enumerations.EventType.CampaignSelect });
            SavePlayer(service, player);
            // The client talks to this service's URL, so the log-in reads back the player saved
            // just above.
            Game game = new Game(service.Url);
            game.LogIn("bob", "secret1");
            // The one-second wait lets the scene load and the dialog appear before the caller's
            // first show.
            game.Do("load SolarSystem", "wait 1");
            return game;
        }

        [Fact]
        public void APlayerFreshFromCampaignSelectIsWalkedThroughTheOpeningDialogAndToEarth()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = AtStep(service, Enumerations.EventType.Introduction);
            Assert.Contains("DialogLabel: \"My name is Astronaut Mae and this is BrilaRia. Let me start by showing you how to navigate the Solar System Menu.\"",
                game.Do("show " + Label));

            // Next shows the step that asks for Earth; it has no Next, so Enter does not pass it.
            string asked = game.Do("click " + Box + "/DialogNextButton", "key Return", "wait 1", "show " + Label, "show " + Box + "/DialogNextButton");
            Assert.Contains("DialogLabel: \"Let's start by going to Earth.\"", asked);
            // The Next button reported inactive is how the test proves this step can only be left
            // by doing what it asks.
            Assert.Contains(Box + "/DialogNextButton active=False", asked);

            // The Earth icon flies the camera there; the satellites line follows, and Enter passes it.
            string earth = game.Do("click " + Menus + "/SolarSystemMenu/EarthIcon", "wait 8", "show " + Label);
            Assert.Contains("DialogLabel: \"Wow! Look at all of those satellites flying around Earth! You can also click on the country menu to rotate to a specific location.\"", earth);
            Assert.Contains("DialogLabel: \"Click here to go back to the Sun.\"", game.Do("key Return", "wait 1", "show " + Label));

            // The saved record shows the dialog moved on: Introduction is in the event history,
            // and NavigationWalkThrough is current at location 3.
            string stored = Query(service, "GetNewPlayer");
            Assert.Contains("<CurrentDialog>NavigationWalkThrough</CurrentDialog>", stored);
            Assert.Contains("<DialogLocation>3</DialogLocation>", stored);
            Assert.Contains("<EventType>Introduction</EventType>", stored);
        }

        [Fact]
        public void SkipAsksAndYesEndsTheTutorialRecordingItAndGivingTheMenusBack()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = AtStep(service, Enumerations.EventType.Introduction);
            // The first Skip only raises the yes/no confirmation; No must close it and leave the
            // dialog on the same line.
            string asked = game.Do("click " + Box + "/SkipButton", "show " + Menus + "/YesNoMenu");
            Assert.Contains(Menus + "/YesNoMenu active=True", asked);
            Assert.Contains("YesNoMenuLabel: \"Are you sure you want to skip the tutorial?\"", asked);
            string kept = game.Do("click " + Menus + "/YesNoMenu/NoButton", "show " + Menus + "/YesNoMenu", "show " + Label);
            Assert.Contains(Menus + "/YesNoMenu active=False", kept);
            Assert.Contains("DialogLabel: \"My name is Astronaut Mae", kept);

            // Clicking TimeLabel opens the dialog sub-menu, whose details list the event history
            // one per line with a trailing newline. Skipping appends both tutorial dialogs after
            // the three sign-up steps.
            string skipped = game.Do("click " + Box + "/SkipButton", "click " + Menus + "/YesNoMenu/YesButton", "wait 0.5", "show " + Box,
                "click " + Menus + "/MainMenu/TimeLabel", "show " + Menus + "/DialogSubMenu");
            Assert.Contains(Box + " active=False", skipped);
            Assert.Contains("DialogSubMenuDetails: \"UsernameLanguageSelect\\nPasswordSelect\\nCampaignSelect\\nIntroduction\\nNavigationWalkThrough\\n\"", skipped);
            // The skip is saved, not just shown: the service's record has no current dialog.
            Assert.Contains("<CurrentDialog>None</CurrentDialog>", Query(service, "GetNewPlayer"));

            // Clicking a planet flies to it again (the walk-through had locked that).
            string picked = game.Do("click " + Menus + "/DialogSubMenu/ExitButton", "point SolarSystem/Jupiter", "key Mouse0", "wait 8",
                "show Main Camera", "show SolarSystem/Jupiter");
            // 400 units is the tolerance the test accepts for the camera having reached the
            // planet.
            Assert.InRange(Game.Distance(picked, "Main Camera", "SolarSystem/Jupiter"), 0f, 400f);

            // Back at the Sun, scrolling out as far as it goes offers the Galaxy View (DeepSpace).
            Assert.Contains("YesNoMenuLabel: \"Switch to Galaxy View?\"", game.Do("click " + Menus + "/NavigationMenu/SolarSystemButton", "wait 8",
                "key Mouse ScrollWheel -1 3", "show " + Menus + "/YesNoMenu"));
        }

        [Fact]
        public void TheBuyTutorialsLastStepMovesOnToTheLaunchDialogs()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = AtStep(service, Enumerations.EventType.BuyMenu, 7);
            // Location 7 is the last step, so one Next ends the buy dialog and stores the launch
            // dialog as current.
            game.Do("click " + Box + "/DialogNextButton", "wait 1");
            string stored = Query(service, "GetNewPlayer");
            Assert.Contains("<CurrentDialog>RocketLaunchMenu</CurrentDialog>", stored);
            Assert.Contains("<EventType>BuyMenu</EventType>", stored);
        }

        [Fact]
        public void StepsThatSpeakFindTheirClipsAndATransportingBargeMovesItsStepOn()
        {
            // Two separate services keep the cases apart: the first has no barge, and the second
            // inserts one before its game starts.
            using (Service service = new Service("bob:secret1:bob@x.com"))
            using (Game game = AtStep(service, Enumerations.EventType.ContractMenu))
            {
                string kelly = game.Do("wait 0.5", "show " + Label);
                Assert.Contains("DialogLabel: \"Hi, I'm Kelly and I'll be your financial advisor.", kelly);
                // game.Output holds everything the game printed, so this catches a failed clip
                // lookup even when it is absent from the show output.
                Assert.DoesNotContain("KeyNotFoundException", game.Output);
            }

            // The transport step waits for a barge whose last action is Transport, then shows Earth.
            using (Service service = new Service("bob:secret1:bob@x.com"))
            {
                // The barge is inserted directly with the service, using an existing session. Its
                // LastAction is Transport, the condition the tutorial step waits for.
                Post(service, "InsertSpaceObject", new Dictionary<string, string>
                {
                    ["ObjectId"] = "barge1",
                    ["PlayerId"] = "bob",
                    ["ExistingSession"] = Session(service),
                    ["Xml"] = "<?xml version=\"1.0\"?><SpaceObject><SpaceObjectType>BargeSmall</SpaceObjectType><Name>Barge</Name>"
                        + "<ObjectId>barge1</ObjectId><LastAction>Transport</LastAction></SpaceObject>"
                });
                using Game game = AtStep(service, Enumerations.EventType.TransportContractExplanation, 6);
                // Eight seconds lets the step notice the barge and fly the camera; within 100
                // units of Earth counts as arrived.
                string moved = game.Do("wait 8", "show " + Label, "show Main Camera", "show SolarSystem/Earth");
                Assert.Contains("DialogLabel: \"You can hover the mouse over the Samll Barge in your inventory to see how long it has left to complete.\\n\"", moved);
                Assert.InRange(Game.Distance(moved, "Main Camera", "SolarSystem/Earth"), 0f, 100f);
            }
        }
    }
}
