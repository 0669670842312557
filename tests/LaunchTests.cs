/*
 * Plays rocket launches through the game client and checks the maths questions against answers the
 * test works out itself. PressLaunch starts every launch. After the count down, LaunchDifficulty
 * picks the question kind: linear below 100, typed from 100, graph from 200, factored quadratic
 * from 300. Labels turns a show dump into a path-to-text map, Buttons keeps the visible answers,
 * and the solve and parse helpers compute the right one. Later tests follow a launch to orbit, a
 * crash, running out of fuel, and a site with no rocket.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Xunit;
using static BrilaRia.Tests.ServiceData;

namespace BrilaRia.Tests
{
    /// <summary>
    /// The rocket launch, reached as a player reaches it: the Launch button of the rocket's icon in
    /// SolarSystem's inventory loads the launch site; Launch counts down and lifts off, the maths
    /// questions follow, and the rocket goes on to orbit in SolarSystem or crashes.
    /// </summary>
    public class LaunchTests
    {
        private const string Menus = "UI Root/MenuController";
        /// <summary>
        /// Every label read in these tests is under this menu; Labels keys them by the path after
        /// it.
        /// </summary>
        private const string Launch = Menus + "/LaunchMenu";
        private const string Grid = Menus + "/InventoryMenu/InventoryMenuScrollView/InventoryMenuGrid";

        // ---- one test per question kind: what it asks, and that its right answer solves it ----

        [Fact]
        public void BelowDifficulty100ALinearEquationHasFourAnswersOfWhichOnlyTheSolutionCounts()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            // A new player's default rocket loads the LC-40 site.
            string loaded = PressLaunch(game, "Falcon9");
            Assert.Contains("[scene] LC-40", loaded);
            // The launch scene must find its yes/no menu.
            Assert.DoesNotContain("Missing menu: YesNoMenu", loaded);

            // Waiting on the pad: the count down, then the question as the rocket climbs, the fuel falling.
            Assert.Contains("CountDownLabel: \"3...\"", game.Do("click " + Launch + "/LaunchButton", "show " + Launch + "/CountDownLabel"));
            // Four seconds covers the three-second count down and lift-off, so the first question
            // is up.
            Dictionary<string, string> shown = Labels(game.Do("wait 4", "show " + Launch));
            // The first stage tank is part spent by now but not empty.
            float fuel = Fill(game, "FuelTankStage1/FuelStage1");
            Assert.InRange(fuel, 0.5f, 0.99f);
            // Two more seconds burn between 0.02 and 0.03 of the tank.
            Assert.InRange(fuel - Fill(game, "FuelTankStage1/FuelStage1", "wait 2"), 0.02f, 0.03f);
            Assert.Equal("Question Type: LinearFunction", shown["MenuQuestionType"]);

            // The test solves the equation itself, so it never trusts which answer the game marks
            // as right.
            int x = SolveLinear(shown["QuestionText"]);
            string[] answers = Buttons(shown);
            Assert.Equal(4, answers.Length);
            Assert.All(answers, a => Assert.Matches(@"^x = -?\d+$", shown[a]));
            // Exactly one of the four answers is the solution, and all four texts differ.
            Assert.Single(answers, a => shown[a] == "x = " + x);
            Assert.Equal(4, answers.Select(a => shown[a]).Distinct().Count());

            // A right answer counts 1 of 2. A change in the question text or the first answer
            // shows a new question was drawn.
            string right = game.Do("click " + Launch + "/" + answers.Single(a => shown[a] == "x = " + x), "show " + Launch);
            Assert.Contains("MenuQuestionTotals: \"Questions Correct: 1/2\"", right);
            Assert.NotEqual(shown["QuestionText"] + shown[answers[0]], Labels(right)["QuestionText"] + Labels(right)[answers[0]]);
        }

        [Fact]
        public void From100TheQuestionIsTypedOnTheNumberPadAndNewShepardGoesOnToItsLanding()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            // 100 is the lowest difficulty of the typed-question tier.
            SavePlayer(service, new Player("bob") { LaunchDifficulty = 100 });
            // The second rocket type is stored at its own site, which loads a different scene.
            Store(service, Rocket(Enumerations.SpaceObjectType.NewShepard, 18, 31.42f, -104.75f));
            using Game game = new Game(service.Url);
            Assert.Contains("[scene] NewShepardLaunch", PressLaunch(game, "NewShepard"));

            Dictionary<string, string> shown = Labels(game.Do("click " + Launch + "/LaunchButton", "wait 4", "show " + Launch));
            Assert.Equal("Question Type: Question", shown["MenuQuestionType"]);
            Assert.Equal("x =", shown["QuestionTextXEquals"]);
            float x = SolveTyped(shown["QuestionText"]);
            // Typed answers are whole numbers: x must equal its rounding to 3 places.
            Assert.Equal(MathF.Round(x), x, 3);
            string answer = MathF.Round(x).ToString(CultureInfo.InvariantCulture);
            // Each character of the answer, a digit or '-', is the name of a number pad button.
            List<string> keys = answer.Select(c => "click " + Launch + "/Pads/Numberpad/" + c).ToList();
            Assert.Contains("AnswerText: \"" + answer + "\"", game.Do(keys.Concat(new[] { "show " + Launch + "/AnswerText" }).ToArray()));

            // enter submits the typed answer; this tier asks one question.
            string right = game.Do("click " + Launch + "/Pads/Numberpad/enter", "show " + Launch);
            Assert.Contains("MenuQuestionTotals: \"Questions Correct: 1/1\"", right);
            // After the right answer this rocket goes on to its landing scene within six seconds.
            Assert.Contains("[scene] NewShepardLanding", game.Do("wait 6"));
        }

        [Fact]
        public void From200TheGraphIsDrawnFromTheOneRightLineOfFive()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            SavePlayer(service, new Player("bob") { LaunchDifficulty = 200 });
            using Game game = new Game(service.Url);
            string loaded = PressLaunch(game, "Falcon9");
            // The load output prints the graphed line. For "Equation is: -2*x+5" the line is (-2,
            // 5); with no constant the intercept is 0.
            Match drawn = Regex.Match(loaded, @"Equation is: (-?\d+)\*x([+-]\d+)?");
            Assert.True(drawn.Success, loaded);
            (int, int) line = (int.Parse(drawn.Groups[1].Value), drawn.Groups[2].Success ? int.Parse(drawn.Groups[2].Value) : 0);

            Dictionary<string, string> shown = Labels(game.Do("click " + Launch + "/LaunchButton", "wait 4", "show " + Launch));
            Assert.Equal("Question Type: Graph", shown["MenuQuestionType"]);
            string[] answers = Buttons(shown);
            Assert.Equal(5, answers.Length);
            // Exactly one of the five answer lines has that slope and intercept.
            Assert.Single(answers, a => ParseLine(shown[a]) == line);

            string right = game.Do("click " + Launch + "/" + answers.Single(a => ParseLine(shown[a]) == line), "show " + Launch);
            Assert.Contains("MenuQuestionTotals: \"Questions Correct: 1/1\"", right);
        }

        [Fact]
        public void From300TheFactoredEquationsRootsAreOneOfFiveAnswers()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            SavePlayer(service, new Player("bob") { LaunchDifficulty = 300 });
            using Game game = new Game(service.Url);
            PressLaunch(game, "Falcon9");

            Dictionary<string, string> shown = Labels(game.Do("click " + Launch + "/LaunchButton", "wait 4", "show " + Launch));
            Assert.Equal("Question Type: Equation", shown["MenuQuestionType"]);
            // For "0 = x[sup]2[/sup]-5x+6" the groups give b = -5 and c = 6.
            Match q = Regex.Match(shown["QuestionText"], @"^0 = x\[sup\]2\[/sup\]([+-]\d+)x([+-]\d+)$");
            Assert.True(q.Success, shown["QuestionText"]);
            int b = int.Parse(q.Groups[1].Value), c = int.Parse(q.Groups[2].Value);
            string[] answers = Buttons(shown);
            Assert.Equal(5, answers.Length);
            // The two numbers of the right answer are the roots: they add up to -b and multiply to c.
            Func<string, bool> solves = a =>
            {
                // With b = -5 and c = 6, the answer with 2 and 3 passes: 2 + 3 = 5 = -b and 2 · 3
                // = 6 = c.
                int[] r = Regex.Matches(shown[a], @"-?\d+").Select(m => int.Parse(m.Value)).ToArray();
                return r.Length == 2 && r[0] + r[1] == -b && r[0] * r[1] == c;
            };
            Assert.Single(answers, a => solves(a));

            string right = game.Do("click " + Launch + "/" + answers.Single(a => solves(a)), "show " + Launch);
            Assert.Contains("MenuQuestionTotals: \"Questions Correct: 1/1\"", right);
        }

        // ---- a launch that succeeds, and one that crashes ----

        [Fact]
        public void RightAnswersPayAndLiftTheRocketToOrbitWhereItSeparatesDeliversItsSatelliteAndGoesToLand()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            // A rocket stored with one satellite, linked on both sides before either is saved.
            RocketShip falcon = Rocket(Enumerations.SpaceObjectType.Falcon9, 70, 28.474f, -80.577f);
            Product satellite = Jason2(falcon.ObjectId);
            falcon.Assignees.Add(satellite.ObjectId);
            Store(service, falcon);
            Store(service, satellite);
            using Game game = new Game(service.Url);
            PressLaunch(game, "Falcon9");
            // Four seconds covers the count down so the first question is shown.
            game.Do("click " + Launch + "/LaunchButton", "wait 4");

            string first = AnswerLinear(game);
            // One right answer pays 2 credits and shows difficulty 2.
            Assert.Contains("CreditsLabel: \"2\"", game.Do("show " + Menus + "/MainMenu/CreditsLabel"));
            Assert.Contains("MenuLaunchDifficulty: \"Launch Difficulty: 2\"", first);
            Assert.Matches("StatusLabel: \"(Correct!|Great job!|Well done!|Excellent!|Nice work!|You got it!)\"", first);
            Assert.Contains("MenuQuestionTotals: \"Questions Correct: 1/2\"", first);
            // Nothing about the rocket is saved while questions remain.
            Assert.DoesNotContain("POST /UpdateSpaceObject", service.Output);
            AnswerLinear(game);
            // Each answer is posted as its own equation record, so two answers make two inserts.
            Assert.Equal(2, Regex.Matches(service.Output, "POST /InsertEquation -> 200").Count);
            // After two right answers the player's credits and launch difficulty have both reached
            // 4.
            Assert.Contains("bob;4", Post(service, "GetPlayerScores", new Dictionary<string, string> { ["Column"] = "Credits", ["Value"] = "Highest" }));
            Assert.Contains("bob;4", Post(service, "GetPlayerScores", new Dictionary<string, string> { ["Column"] = "LaunchDifficulty", ["Value"] = "Highest" }));

            // Lifted off, marked in orbit and saved: SolarSystem flies it from the launch site (an
            // orbiting model, not one on the pad's marker).
            Assert.Contains("[scene] SolarSystem", game.Do("wait 4"));
            // The rocket is saved once the launch has moved on to SolarSystem.
            Assert.Contains("POST /UpdateSpaceObject -> 200", service.Output);
            string rocket = "Inventory/Falcon9 " + falcon.ObjectId;
            // Tree, transform and planet positions are read in one call, so all the distances come
            // from the same frame.
            string flying = game.Do("wait 3", "tree " + rocket, "show " + rocket, "show SolarSystem/Earth", "show SolarSystem/Neptune", "show SolarSystem/Sun");
            // The launch spreads the planets' orbits tenfold at once, those in view too.
            Assert.InRange(Game.Distance(flying, "SolarSystem/Earth", "SolarSystem/Sun"), 15000f, 16000f);
            // A near planet and a far one are both checked, so the spread applies to every orbit,
            // not only one.
            Assert.InRange(Game.Distance(flying, "SolarSystem/Neptune", "SolarSystem/Sun"), 440000f, 460000f);
            // In SolarSystem the rocket is a moving physics body with its first stage still
            // attached.
            Assert.Contains("[SpaceObjectComponent,Rigidbody,RocketSolarSystemController,SphereCollider,SgtSimpleOrbit,LineRenderer]", flying);
            Assert.Contains("Stage1 [SubStageController", flying);
            // The rocket's position changes over one second, so it is flying.
            Assert.NotEqual(Vector(flying, "position"), Vector(game.Do("wait 1", "show " + rocket), "position"));

            // Two more right answers in space: the first stage falls away and the satellite is put in orbit.
            AnswerLinear(game);
            // The answer output and the later trees are joined into one string so the slices below
            // can search between markers.
            string orbit = AnswerLinear(game) + game.Do("tree " + rocket, "show Stage1", "tree " + Grid, "wait 1", "tree Inventory");
            // The satellite's inventory icon is inserted once, not again on the later dumps.
            Assert.Single(Regex.Matches(orbit, "Successfully inserted new inventory icon"));
            int separated = orbit.IndexOf("> tree " + rocket);
            // Between the rocket's tree and the Stage1 show, the stage no longer appears under the
            // rocket. Stage1 itself stays active in the scene.
            Assert.DoesNotContain("Stage1 [SubStageController", orbit.Substring(separated, orbit.IndexOf("> show Stage1") - separated));
            Assert.Contains("Stage1 active=True", orbit);
            Assert.Contains("MenuItem Jason2 " + satellite.ObjectId + " [", orbit);
            // Searching only after the Inventory tree keeps the grid's icon line from matching;
            // the two-space indent marks the model's line in that tree.
            Assert.Contains("\n  Jason2 " + satellite.ObjectId + " [SpaceObjectComponent", orbit.Substring(orbit.IndexOf("> tree Inventory")));
            Assert.Contains("[scene] FalconLanding", game.Do("wait 12"));
            // The satellite is saved with InOrbit true.
            Assert.Matches("<ObjectId>" + satellite.ObjectId + "</ObjectId>[^;]*<InOrbit>true</InOrbit>", Stored(service));
            // At the next log-in, more than a second after it was stocked, it goes round the Earth from where that time puts it.
            using Game next = new Game(service.Url);
            next.LogIn("bob", "secret1");
            string placed = next.Do("load SolarSystem", "wait 1", "show Inventory/Jason2 " + satellite.ObjectId, "show SolarSystem/Earth");
            // Between 1 and 50 units from Earth: placed on an orbit around it, not at its centre.
            Assert.InRange(Game.Distance(placed, "Inventory/Jason2 " + satellite.ObjectId, "SolarSystem/Earth"), 1f, 50f);
        }

        [Fact]
        public void WrongAnswersLowerTheDifficultyAndTheLastChanceCrashesTheRocketWhichIsRemoved()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            // Starting at 5, each wrong answer lowers the difficulty by one.
            SavePlayer(service, new Player("bob") { LaunchDifficulty = 5 });
            using Game game = new Game(service.Url);
            PressLaunch(game, "Falcon9");
            game.Do("click " + Launch + "/LaunchButton", "wait 4");

            // The first wrong answer leaves difficulty 4 and one attempt.
            string wrong = AnswerLinear(game, false);
            Assert.Contains("StatusLabel: \"Sorry, that is incorrect\"", wrong);
            Assert.Contains("MenuLaunchDifficulty: \"Launch Difficulty: 4\"", wrong);
            Assert.Contains("MenuAnswersPerQuestion: \"Attempts Remaining: 1\"", wrong);
            AnswerLinear(game, false);
            // The second wrong answer ends the attempts and saves difficulty 3.
            Assert.Contains("bob;3", Post(service, "GetPlayerScores", new Dictionary<string, string> { ["Column"] = "LaunchDifficulty", ["Value"] = "Highest" }));

            // The camera watches from the air; the escape is not used, so the rocket explodes (once).
            string crashed = game.Do("wait 4", "tree");
            // The multiline anchor counts only lines that begin with the explosion clone, and
            // there must be exactly one.
            Assert.Single(Regex.Matches(crashed, @"^RocketCrashExplosion\(Clone\)", RegexOptions.Multiline));
            // The crashed rocket is deleted with the service, and the grid no longer lists it once
            // SolarSystem is back.
            Assert.Contains("POST /RemoveSpaceObject -> 200", service.Output);
            string back = game.Do("wait 8", "tree " + Grid);
            Assert.Contains("[scene] SolarSystem", back);
            Assert.DoesNotContain("MenuItem Falcon9", back);
        }

        // ---- the rules and error paths these rest on ----

        [Fact]
        public void OutOfFuelTheRocketTipsOverAndEmergencyEjectEndsTheLaunchWithoutIt()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            // Starts the launch with no answers given, so the fuel runs out.
            PressLaunch(game, "Falcon9");
            // The first tank lasts 60 s / 0.7 per unit down to its 0.29 mark: about 61 s.
            game.Do("click " + Launch + "/LaunchButton", "wait 66");
            // A z rotation between 1 and 181 degrees means the rocket has tipped from upright.
            float tilt = Vector(game.Do("show LaunchPad/Falcon9(Clone)"), "rotation")[2];
            Assert.InRange(tilt, 1f, 181f);
            // Once the rocket tips the question can no longer be answered.
            Assert.Contains("(disabled)", game.Do("show " + Launch + "/QuestionText"));

            // Eject returns to SolarSystem, and the rocket is deleted both from the grid and with
            // the service.
            string ejected = game.Do("click " + Launch + "/EmergencyEjectButton", "wait 4", "tree " + Grid);
            Assert.Contains("[scene] SolarSystem", ejected);
            Assert.DoesNotContain("MenuItem Falcon9", ejected);
            Assert.Contains("POST /RemoveSpaceObject -> 200", service.Output);
        }

        [Fact]
        public void TheLinearTierFollowsTheLaunchDifficultyNotTheLandingOne()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            // The player is at the tutorial's step "Press the Launch button...", which ends at Sea Launch; the Zenit's launch goes on.
            SavePlayer(service, new Player("bob") { LaunchDifficulty = 15, LandingDifficulty = 0, CurrentDialog = Enumerations.EventType.InventoryMenuExplanation, DialogLocation = 6 });
            // A third rocket type, at 0 latitude and -160 longitude, which loads the SeaLaunch
            // scene.
            Store(service, Rocket(Enumerations.SpaceObjectType.Zenit, 59.6, 0f, -160f));
            using Game game = new Game(service.Url);
            Assert.Contains("[scene] SeaLaunch", PressLaunch(game, "Zenit"));
            Dictionary<string, string> shown = Labels(game.Do("click " + Launch + "/LaunchButton", "wait 4", "show " + Launch));
            // Five answers and one attempt show the question kind follows LaunchDifficulty 15, not
            // LandingDifficulty 0; a new player's linear question had four.
            Assert.Equal(5, Buttons(shown).Length);
            Assert.Equal("Attempts Remaining: 1", shown["MenuAnswersPerQuestion"]);
            // Starting the launch finished that tutorial step: no dialog is current and the step
            // is in the history.
            Assert.Matches("<CurrentDialog>None</CurrentDialog>[\\s\\S]*<EventType>InventoryMenuExplanation</EventType>", Query(service, "GetNewPlayer"));
        }

        [Fact]
        public void AtASiteWithNoRocketOfThePlayersTheLaunchIsNotOffered()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            game.LogIn("bob", "secret1");
            // The site is loaded directly, with none of the player's rockets standing there.
            string loaded = game.Do("load SolarSystem", "wait 2", "load LC-39A", "wait 1", "show " + Launch);
            Assert.Contains("Rocket not found", loaded);
            Assert.Contains("LaunchButton/Label (inactive)", loaded);
            // With no rocket the Launch button stays inactive and the fuel gauge hidden.
            Assert.Contains(Launch + "/FuelTankStage1 active=False", game.Do("show " + Launch + "/FuelTankStage1"));
        }

        // ---- helpers ----

        /// <summary>Logs in, opens SolarSystem's inventory and presses Launch on the rocket of that type; returns what that printed.</summary>
        private static string PressLaunch(Game game, string type)
        {
            // The login, inventory open and icon search are the same first steps every launch test
            // needs.
            game.LogIn("bob", "secret1");
            string icons = game.Do("load SolarSystem", "wait 3", "click " + Menus + "/NavigationMenu/InventoryButton", "tree " + Grid);
            Match icon = Regex.Match(icons, "MenuItem " + type + @" [-\w]+");
            Assert.True(icon.Success, icons);
            // ItemActionButton1 is a rocket icon's first quick action, Launch; two seconds lets
            // the site load.
            return game.Do("click " + Grid + "/" + icon.Value + "/ItemActionButton1", "wait 2");
        }

        /// <summary>Clicks the answer button that solves (or one that does not solve) the linear question shown; returns the menu after.</summary>
        private static string AnswerLinear(Game game, bool right = true)
        {
            Dictionary<string, string> shown = Labels(game.Do("show " + Launch));
            string solution = "x = " + SolveLinear(shown["QuestionText"]);
            // Takes the first button whose match with the solution equals right, so false picks
            // the first wrong answer.
            string button = Buttons(shown).First(a => (shown[a] == solution) == right);
            return game.Do("click " + Launch + "/" + button, "show " + Launch);
        }

        /// <summary>The texts of the launch menu's labels by their path under it.</summary>
        private static Dictionary<string, string> Labels(string shown)
        {
            Dictionary<string, string> labels = new Dictionary<string, string>();
            // Inactive labels are captured too; a path shown twice keeps its last text.
            foreach (Match m in Regex.Matches(shown, @"LaunchMenu/([\w/]+)(?: \(inactive\))?: ""([^""]*)"""))
            {
                labels[m.Groups[1].Value] = m.Groups[2].Value;
            }
            return labels;
        }

        /// <summary>The answer buttons shown (active, with a text).</summary>
        private static string[] Buttons(Dictionary<string, string> shown)
        {
            // An answer button with empty text is unused and is left out.
            return shown.Keys.Where(k => k.StartsWith("AnswerButton") && shown[k].Length > 0).ToArray();
        }

        private static float Fill(Game game, string sprite, string before = "wait 0")
        {
            string shown = game.Do(before, "show " + Launch + "/" + sprite);
            // Reads the sprite's fill amount from the show line.
            Match m = Regex.Match(shown, @"fill=([0-9.]+)");
            Assert.True(m.Success, shown);
            // The invariant culture parses "0.75" the same on any machine locale.
            return float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
        }

        private static float[] Vector(string shown, string name)
        {
            Match m = Regex.Match(shown, name + @"=\(([-0-9.]+), ([-0-9.]+), ([-0-9.]+)\)");
            Assert.True(m.Success, shown);
            // Groups 1 to 3 are x, y and z.
            return new[] { 1, 2, 3 }.Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>x of "a x + b = c" as the linear question writes it ("x", "-x", "3x"; "+ 4", "- 4").</summary>
        private static int SolveLinear(string question)
        {
            // For "3x - 4 = 11": a = 3, b = -4, c = 11, giving x = (11 + 4) / 3 = 5.
            Match m = Regex.Match(question, @"^(-?\d*)x ([+-]) (\d+) = (-?\d+)$");
            Assert.True(m.Success, question);
            int a = m.Groups[1].Value == "" ? 1 : m.Groups[1].Value == "-" ? -1 : int.Parse(m.Groups[1].Value);
            int b = int.Parse(m.Groups[3].Value) * (m.Groups[2].Value == "+" ? 1 : -1);
            int c = int.Parse(m.Groups[4].Value);
            // The linear questions always have a whole-number solution.
            Assert.Equal(0, (c - b) % a);
            return (c - b) / a;
        }

        /// <summary>x of a typed question ("x ÷ -7 = 4", "29 - x = 13", "-3 + 2x = 11"...): both sides are linear in x.</summary>
        private static float SolveTyped(string question)
        {
            string[] sides = question.Split(" = ");
            // f is the left side minus the right, which is linear in x.
            Func<float, float> f = x => Side(sides[0], x) - Side(sides[1], x);
            // The root is where f is 0. For "29 - x = 13", f(0) = 16 and f(1) = 15, so x = -16 /
            // (15 - 16) = 16.
            return -f(0) / (f(1) - f(0));
        }

        /// <summary>A side's value at x: terms ("-3", "2x", "-x") joined by " + " and " - ", a term divided by " ÷ n".</summary>
        private static float Side(string side, float x)
        {
            // Signs are separate words; a number like "-3" is one word and parses as negative.
            string[] words = side.Split(' ');
            float sum = 0f, term = 0f;
            int sign = 1;
            for (int i = 0; i < words.Length; i++)
            {
                string w = words[i];
                if (w == "+" || w == "-")
                {
                    // An operator closes the previous term into the sum and sets the sign for the
                    // next.
                    sum += sign * term;
                    sign = w == "+" ? 1 : -1;
                }
                else if (w == "÷")
                {
                    // The divisor is the next word, consumed by ++i so the loop does not read it
                    // again.
                    term /= float.Parse(words[++i], CultureInfo.InvariantCulture);
                }
                else if (w.EndsWith("x"))
                {
                    string k = w.Substring(0, w.Length - 1);
                    // A bare "x" is 1·x and "-x" is -1·x.
                    term = (k == "" ? 1 : k == "-" ? -1 : float.Parse(k, CultureInfo.InvariantCulture)) * x;
                }
                else
                {
                    term = float.Parse(w, CultureInfo.InvariantCulture);
                }
            }
            // The last term is added here, since no operator follows it. For "-3 + 2x" at x = 7:
            // -3 + 14 = 11.
            return sum + sign * term;
        }

        /// <summary>Slope and intercept of an answer "y = 3x+2" ("y = x", "y = -x-4").</summary>
        private static (int, int) ParseLine(string answer)
        {
            // For "y = -x-4" the slope is -1 and the intercept -4; with no constant the intercept
            // is 0.
            Match m = Regex.Match(answer, @"^y = (-?\d*)x([+-]\d+)?$");
            Assert.True(m.Success, answer);
            int slope = m.Groups[1].Value == "" ? 1 : m.Groups[1].Value == "-" ? -1 : int.Parse(m.Groups[1].Value);
            return (slope, m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0);
        }

        /// <summary>A rocket of bob's standing at its launch site on the Earth, ready to launch.</summary>
        private static RocketShip Rocket(Enumerations.SpaceObjectType type, double height, float latitude, float longitude)
        {
            // RocketShipType is parsed from the SpaceObjectType's name, so both enums must have
            // the member. QuickAction1 "Launch" is what PressLaunch clicks.
            return new RocketShip
            {
                SpaceObjectType = type,
                RocketShipType = (RocketShip.RocketShipTypeEnum)Enum.Parse(typeof(RocketShip.RocketShipTypeEnum), type.ToString()),
                Name = type.ToString(),
                ObjectId = Guid.NewGuid().ToString(),
                InventoryType = Enumerations.InventoryType.RocketShip,
                InventoryTime = DateTime.Now,
                Height = height,
                CenterOfGravity = "Earth",
                Coordinates = new[] { latitude, longitude, 1f },
                AssignedTo = string.Empty,
                Assignees = new List<string>(),
                Actions = new SerializableDictionary<Enumerations.Action, double> { [Enumerations.Action.Launch] = 0 },
                LastAction = Enumerations.Action.InventoryIdle,
                LastActionTime = DateTime.Now,
                QuickAction1 = "Launch",
                Upgrades = new List<Upgrade>()
            };
        }

        /// <summary>A Jason-2 ocean satellite waiting on the Earth (where its data puts it), assigned to that rocket.</summary>
        private static Product Jason2(string rocketId)
        {
            // A payload linked to the rocket by id, with no quick actions or timed wait.
            return new Product
            {
                SpaceObjectType = Enumerations.SpaceObjectType.Jason2,
                ProductType = Product.ProductTypeEnum.Jason2,
                Name = "Jason2",
                ObjectId = Guid.NewGuid().ToString(),
                InventoryType = Enumerations.InventoryType.Product,
                InventoryTime = DateTime.Now,
                Height = 3.7,
                Mass = 510,
                CenterOfGravity = "Earth",
                Coordinates = new[] { 0f, -160f, 1f },
                AssignedTo = rocketId,
                Assignees = new List<string>(),
                Actions = new SerializableDictionary<Enumerations.Action, double>(),
                LastAction = Enumerations.Action.InventoryIdle,
                LastActionTime = DateTime.Now,
                Upgrades = new List<Upgrade>()
            };
        }
    }
}
