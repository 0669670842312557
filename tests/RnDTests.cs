/*
 * Plays the R&D games through the game's text commands against a local service and checks scores,
 * menus and stored results. Play logs bob in and opens one game from the R&D menu. Ask posts JSON
 * straight to the service to seed or read scores, and Product reads a tile's factors so the right
 * answer can be typed. Timed-test scores are stored in milliseconds and listed lowest first. R&D
 * points and feedback stars are read back as "player;value" strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace BrilaRia.Tests
{
    /// <summary>The R&amp;D menu, the timed multiplication test, the trivia quiz and the feedback after a game.</summary>
    public class RnDTests
    {
        private const string Menus = "UI Root/MenuController";
        private const string Test = Menus + "/RnDTimedTestMenu";
        private const string Tiles = Test + "/QuestionHolder";
        private const string Results = Test + "/ResultsMenu";
        private const string Quiz = "UI Root/TriviaQuestions";
        private const string Feedback = Menus + "/FeedbackMenu";

        /// <summary>A logged-in player in SolarSystem who opens the R&amp;D menu and clicks one of its games.</summary>
        private static string Play(Game game, string button)
        {
            // Every game is reached the same way: load SolarSystem, open the R&D menu, click the
            // game's button, then wait three seconds for the scene switch.
            game.LogIn("bob", "secret1");
            return game.Do("load SolarSystem", "wait 1", "click " + Menus + "/MainMenu/RnDButton", "click " + Menus + "/RnDMenu/" + button, "wait 3");
        }

        [Fact]
        public void TimedTestScoresTheTimePlusTenSecondsAWrongAnswerAndListsItLowestFirst()
        {
            using Service service = new Service("bob:secret1:bob@x.com", "amy:secret2:amy@x.com");
            // Seeds a score of 300,000 for amy. The inner call logs her in first with her password
            // through WeakEncryption and the game's VERSION, and its reply is passed as
            // ExistingSession.
            Ask(service, "InsertHighscoresNew", "{\"PlayerId\":\"amy\",\"Statistic\":\"RnDTimedTest\",\"Score\":\"300000\",\"ExistingSession\":" + Ask(service, "ValidateNewPlayer",
                "{\"PlayerId\":\"amy\",\"Password\":\"" + UtilityMethods.WeakEncryption("secret2") + "\",\"Version\":\"" + LoginMenuController.VERSION + "\"}") + "}");
            using Game game = new Game(service.Url);
            Assert.Contains("[scene] RnDTimedTest", Play(game, "TimedTestButton"));
            string table = game.Do("show " + Test + "/Names", "show " + Test + "/Highscores");
            Assert.Contains("Names: \"amy\"", table);
            // Scores are milliseconds, so 300000 shows as 300 sec.
            Assert.Contains("Highscores: \"300 sec\"", table);

            string dealt = game.Do("click " + Test + "/StartButton", "show " + Tiles);
            // Twenty tiles, each labelled as a number, a literal \n, "x" and a single digit.
            Assert.Equal(20, Regex.Matches(dealt, @"Question\d+/QuestionLabel: ""\s*\d+\\nx \d""").Count);
            // The first answer typed on the keys, the second (wrong by one) on the pad.
            game.Do(Product(dealt, 0).ToString().Select(d => "key Alpha" + d).Append("key Return").ToArray());
            // The second answer is the product plus one, so it is wrong, and it is entered by
            // clicking pad digits and then enter.
            game.Do((Product(dealt, 1) + 1).ToString().Select(d => "click " + Test + "/Pads/Numberpad/" + d).Append("click " + Test + "/Pads/Numberpad/enter").ToArray());
            string answered = game.Do("wait 5", "show " + Tiles + "/Question0", "show " + Tiles + "/Question1", "show " + Tiles + "/Question2");
            Assert.Contains("Question0/AnswerLabel: \"" + Product(dealt, 0) + "\"", answered);
            Assert.Contains("Question1/AnswerLabel: \"" + (Product(dealt, 1) + 1) + "\"", answered);
            // After two answers the third tile is expected at (0, 1.5, 0).
            Assert.Contains(Tiles + "/Question2 active=True position=(0.00, 1.50, 0.00)", answered);

            // Jumping back to the first tile and stepping before it asks to finish.
            string asked = game.Do("click " + Tiles + "/Question0", "key LeftArrow", "show " + Menus + "/YesNoMenu");
            // Stepping left from the first tile asks whether the test is finished.
            Assert.Contains("YesNoMenuLabel: \"Are you finished?\"", asked);
            string scored = game.Do("click " + Menus + "/YesNoMenu/YesButton", "wait 1", "show " + Results, "show " + Menus + "/MainMenu/RnDLabel");
            Assert.Contains("CorrectAmountLabel: \"1\"", scored);
            Assert.Contains("IncorrectAmountLabel: \"19\"", scored);
            // Nineteen incorrect answers, eighteen of them blank, at 10 s each give 190 s of
            // penalty.
            Assert.Contains("PenaltyTimeAmountLabel: \"190 Sec\"", scored);
            int seconds = int.Parse(Regex.Match(scored, @"CompletionTimeAmountLabel: ""(\d+)\.00 Sec""").Groups[1].Value);
            // About five seconds of play come from the waits above.
            Assert.InRange(seconds, 5, 6);
            Assert.Contains("TotalTimeAmountLabel: \"" + (seconds + 190) + ".00 Sec\"", scored);
            Assert.Contains("RnDLabel: \"1\"", scored);
            // One correct answer earns bob one R&D point.
            Assert.Contains("bob;1", Ask(service, "GetPlayerScores", "{\"Column\":\"RnD\",\"Value\":\"Highest\"}"));
            // All 20 equations are posted, whether answered or not.
            Assert.Equal(20, Regex.Matches(service.Output, "POST /InsertEquation -> 200").Count);
            // The total in ms is (seconds + 190) * 1000, for example 195000, which lists before
            // amy's 300000.
            Assert.Equal("\"bob;" + (seconds + 190) * 1000 + ";amy;300000\"", Ask(service, "GetLowestScoresNew", "{\"Statistic\":\"RnDTimedTest\"}"));

            // Done plays again: the table now lists the lower time first.
            string again = game.Do("click " + Results + "/DoneButton", "wait 3", "show " + Test + "/Names", "show " + Test + "/Highscores");
            Assert.Contains("[scene] RnDTimedTest", again);
            Assert.Contains("Names: \"bob\\namy\"", again);
            Assert.Contains("Highscores: \"" + (seconds + 190) + " sec\\n300 sec\"", again);
        }

        [Fact]
        public void TriviaRoundCountsRightAnswersPaysTheRnDAndOpensTheFeedback()
        {
            // Each non-blank line splits on '|' into the question, four answers and the index of
            // the right answer among the split fields, keyed by the question.
            Dictionary<string, string[]> questions = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Trivia", "SpaceTrivia.txt"))
                .Where(line => line.Trim().Length > 0).Select(line => line.Split('|')).ToDictionary(q => q[0]);
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            Assert.Contains("[scene] TriviaQuiz", Play(game, "TriviaQuizButton"));

            // Seven right, three wrong.
            for (int round = 0; round < 10; round++)
            {
                string shown = game.Do("show " + Quiz);
                string[] question = questions[Regex.Match(shown, "QuestionLabel: \"(.*)\"").Groups[1].Value];
                string[] answers = Enumerable.Range(1, 4).Select(i => Regex.Match(shown, "Answer" + i + "/Label: \"(.*)\"").Groups[1].Value).ToArray();
                // The buttons may show the answers in any order, but they must be the same four as
                // in the file.
                Assert.Equal(question.Skip(1).Take(4).OrderBy(a => a), answers.OrderBy(a => a));
                string right = question[int.Parse(question[5])];
                // Picks the first right answer in rounds 0 to 6 and the first wrong one from round
                // 7 on.
                int button = 1 + Array.FindIndex(answers, a => (a == right) == (round < 7));
                string clicked = game.Do("click " + Quiz + "/Answer" + button, "show " + Quiz);
                // The correct count rises to 7 and then stays there once the answers turn wrong.
                Assert.Contains("QuestionsCorrect: \"Answers Correct: " + Math.Min(round + 1, 7) + "/10\"", clicked);
                Assert.Equal(round >= 7, clicked.Contains("StatusLabel: \"Sorry, that is incorrect\""));
            }

            // 7 right times 1.5 is 10.5, rounded to even.
            string ended = game.Do("show " + Quiz, "show " + Menus + "/MainMenu/RnDLabel", "show " + Feedback);
            // Seven of ten gives 70 in the closing message, and the answer buttons are hidden.
            Assert.Contains("QuestionLabel: \"Congratulations!\\nYou've finished with 70", ended);
            Assert.Contains("Answer1 active=False", game.Do("show " + Quiz + "/Answer1"));
            Assert.Contains("RnDLabel: \"10\"", ended);
            Assert.Contains(Feedback + " active=False", ended);
            // The service holds the same 10 points as the label.
            Assert.Equal("\"bob;10\"", Ask(service, "GetPlayerScores", "{\"Column\":\"RnD\",\"Value\":\"Highest\"}"));
            // The feedback menu opens only after a further delay, which four seconds cover.
            Assert.Contains(Feedback + " active=True", game.Do("wait 4", "show " + Feedback));
        }

        [Fact]
        public void FeedbackNeedsAStarThenStoresItForTheSceneAndReturnsToSolarSystem()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            // The player is stored with CurrentDialog set to None before log-in.
            ServiceData.SavePlayer(service, new Player("bob") { CurrentDialog = Enumerations.EventType.None });
            using Game game = new Game(service.Url);
            Play(game, "TimedTestButton");
            // The tutorial's menu restore enables the feedback menu: it stays closed (scaled to nothing).
            Assert.Contains(Feedback + ": scale=(0.00, 0.00, 0.00)", game.Do("show " + Feedback));

            // Leaving the test asks first; Yes opens the feedback menu.
            Assert.Contains("YesNoMenuLabel: \"Quit Game?\"", game.Do("click " + Menus + "/NavigationMenu/SolarSystemButton", "show " + Menus + "/YesNoMenu"));
            string opened = game.Do("click " + Menus + "/YesNoMenu/YesButton", "show " + Feedback);
            Assert.Contains(Feedback + " active=True", opened);
            Assert.DoesNotContain(Feedback + ": scale=", opened);

            // Submit without a star stays in the scene and stores nothing, so the list comes back
            // empty.
            Assert.DoesNotContain("[scene]", game.Do("click " + Feedback + "/SubmitButton", "wait 3"));
            Assert.Equal("\"\"", Ask(service, "GetHighScoresNew", "{\"Statistic\":\"Feedback-RnDTimedTest\"}"));

            // Star4 then Submit stores 4 under "Feedback-" plus the scene name and returns to
            // SolarSystem.
            Assert.Contains("[scene] SolarSystem", game.Do("click " + Feedback + "/Star4", "click " + Feedback + "/SubmitButton", "wait 3"));
            Assert.Equal("\"bob;4\"", Ask(service, "GetHighScoresNew", "{\"Statistic\":\"Feedback-RnDTimedTest\"}"));
        }

        [Fact]
        public void RnDButtonTogglesTheMenuAndEachHandledGameSwitchesToItsScene()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            game.LogIn("bob", "secret1");
            game.Do("load SolarSystem", "wait 1");
            // Each click on the R&D button moves the menu 6.5 along x: first to 6.5, then to 13.
            Assert.Contains(Menus + "/RnDMenu active=True position=(6.50, 0.00, 0.00)", game.Do("click " + Menus + "/MainMenu/RnDButton", "show " + Menus + "/RnDMenu"));
            Assert.Contains(Menus + "/RnDMenu active=True position=(13.00, 0.00, 0.00)", game.Do("click " + Menus + "/MainMenu/RnDButton", "show " + Menus + "/RnDMenu"));

            // The code names the stadium "SpaceballStadium": scene names match regardless of case.
            string[,] games =
            {
                { "TriviaQuizButton", "TriviaQuiz" }, { "LunarSurfaceButton", "LunarSurface" }, { "AsteroidRacerButton", "AsteroidRacer" },
                { "TimedTestButton", "RnDTimedTest" }, { "SpaceDebrisButton", "SpaceDebris" }, { "SpaceballStadiumButton", "SpaceBallStadium" },
                { "MarsRoverButton", null }, { "SpaceportAmericaButton", null },
            };
            for (int i = 0; i < games.GetLength(0); i++)
            {
                // SolarSystem is reloaded each round, so every button is clicked from the same
                // starting menu.
                string clicked = game.Do("load SolarSystem", "wait 0.5", "click " + Menus + "/MainMenu/RnDButton", "click " + Menus + "/RnDMenu/" + games[i, 0], "wait 2");
                // The last scene line wins; for a button that starts no game, the last one seen is
                // the SolarSystem load at the start of the round.
                string switched = Regex.Matches(clicked, @"\[scene\] (\S+)").Last().Groups[1].Value;
                Assert.Equal(games[i, 1] ?? "SolarSystem", switched);
            }
        }

        [Fact]
        public void TimedTestAnswersHoldFourDigitsClearAndTheTestEndsWhenTimeRunsOut()
        {
            using Service service = new Service("bob:secret1:bob@x.com");
            using Game game = new Game(service.Url);
            Play(game, "TimedTestButton");

            string typed = game.Do("click " + Test + "/StartButton", "key Alpha1", "key Keypad2", "key Alpha3", "key Alpha4", "key Alpha5", "show " + Tiles + "/Question0");
            // A fifth digit is ignored, so an answer holds at most four; Keypad and Alpha keys
            // both type digits.
            Assert.Contains("Question0/AnswerLabel: \"1234\"", typed);
            Assert.Contains("Question0/AnswerLabel: \"123\"", game.Do("click " + Test + "/Pads/Numberpad/backspace", "show " + Tiles + "/Question0"));
            Assert.Contains("Question0/AnswerLabel: \"\"", game.Do("click " + Test + "/Pads/ClearButton", "show " + Tiles + "/Question0"));
            // Ten seconds in, 90 remain, so the countdown starts at 100.
            Assert.Contains("TimeRemainingLabel: \"90 seconds remaining\"", game.Do("wait 10", "show " + Test + "/TimeRemainingLabel"));

            // All blank when time runs out (past 100.5 s): 101 s and 20 penalties.
            string ended = game.Do("wait 91", "show " + Results);
            Assert.Contains(Results + " active=True position=(4.00, 0.00, 0.00)", ended);
            Assert.Contains("IncorrectAmountLabel: \"20\"", ended);
            // 101 s of time plus 20 penalties of 10 s gives 301.
            Assert.Contains("TotalTimeAmountLabel: \"301.00 Sec\"", ended);
            // The same total is stored as 301000 ms.
            Assert.Equal("\"bob;301000\"", Ask(service, "GetLowestScoresNew", "{\"Statistic\":\"RnDTimedTest\"}"));
        }

        /// <summary>a x b of a dealt question tile.</summary>
        private static int Product(string shown, int question)
        {
            // Captures the two factors; for example "12\nx 7" gives 84.
            Match m = Regex.Match(shown, "Question" + question + @"/QuestionLabel: ""\s*(\d+)\\nx (\d+)""");
            return int.Parse(m.Groups[1].Value) * int.Parse(m.Groups[2].Value);
        }

        /// <summary>The service's answer (a JSON string, quoted) to an endpoint.</summary>
        private static string Ask(Service service, string endpoint, string json)
        {
            using HttpClient client = new HttpClient();
            // Blocks on the task with .Result, because the tests call this synchronously.
            HttpResponseMessage reply = client.PostAsync(service.Url + "/" + endpoint, new StringContent(json, Encoding.UTF8, "application/json")).Result;
            string text = reply.Content.ReadAsStringAsync().Result;
            // A failing status fails the test and reports the endpoint and the reply text.
            Assert.True(reply.IsSuccessStatusCode, endpoint + ": " + text);
            return text;
        }
    }
}
