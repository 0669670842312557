// R&D: the menu the HUD's R&D button opens in SolarSystem (RnDMenu), whose buttons switch to the
// mini-game scenes, and two of those games: the timed multiplication test (RnDTimedTest) and the
// space trivia quiz (TriviaQuiz). Both keep the HUD (the R&D they pay shows there), the navigation
// bar (its solar-system button leaves the game) and the mini-games' Yes/No and feedback menus.
using System;
using System.Collections.Generic;
using System.Reflection;
using BrilaRia.RnD;
using UnityEngine;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        private static GameObject s_TimedTestQuestion;

        /// <summary>The R&amp;D menu's buttons (RnDMenuController's fields) and their labels.</summary>
        private static readonly string[,] RnDMenuButtons =
        {
            { "TriviaQuizButton", "Space Trivia" },
            { "MarsRoverButton", "Mars Rover" },
            { "LunarSurfaceButton", "Lunar Surface" },
            { "TimedTestButton", "Timed Test" },
            { "AsteroidRacerButton", "Asteroid Racer" },
            { "SpaceDebrisButton", "Space Debris" },
            { "SpaceportAmericaButton", "Spaceport America" },
            { "SpaceballStadiumButton", "Spaceball Stadium" },
        };

        /// <summary>
        /// RnDMenu: one button per R&amp;D game. The HUD's R&amp;D button toggles it by its
        /// TweenPosition (open when it sits at its end), sliding it in from the right.
        /// </summary>
        static partial void SolarSystemRnD(Transform menus)
        {
            GameObject menu = Make("RnDMenu", menus);
            RnDMenuController controller = menu.AddComponent<RnDMenuController>();
            SolarSystemSlide(menu, new Vector3(13f, 0f, 0f), new Vector3(6.5f, 0f, 0f));
            for (int i = 0; i < RnDMenuButtons.GetLength(0); i++)
            {
                UIEventTrigger button = Trigger(RnDMenuButtons[i, 0], menu.transform);
                button.transform.localPosition = new Vector3(0f, 3.5f - i, 0f);
                Label("Label", button.transform, RnDMenuButtons[i, 1]);
                Set(controller, RnDMenuButtons[i, 0], button);
            }
        }

        /// <summary>
        /// The timed test: Start deals 20 products a x b as tiles; the answer is typed on the keys or
        /// the number pad and Enter moves on; at the end (or when time runs out) the time plus 10 s a
        /// wrong answer is scored and the results slide in; Done plays again.
        /// </summary>
        [Scene("RnDTimedTest")]
        public static void RnDTimedTest()
        {
            MiniGameCamera(new Vector3(0f, 0f, -10f));
            Database();
            Transform menus = RnDMenus();
            UIWidget[] hudButtons = RnDHudButtons(menus);
            // The tutorial's R&D steps go on here; the quit button reads MenuController.DialogMenu.
            TutorialDialogMenu(menus);

            GameObject menu = Make("RnDTimedTestMenu", menus);
            TimedTestMenuController test = menu.AddComponent<TimedTestMenuController>();
            Transform t = menu.transform;
            // The HUD's buttons open menus that live in SolarSystem: the test switches them off.
            test.ToDisable = hudButtons;
            test.TimeRemainingLabel = Label("TimeRemainingLabel", t);
            test.TimeRemainingLabel.transform.localPosition = new Vector3(0f, 3.5f, 0f);
            test.StartButton = Trigger("StartButton", t);
            test.StartButton.transform.localPosition = new Vector3(0f, -1f, 0f);
            Label("Label", test.StartButton.transform, "Start");
            test.Names = Label("Names", t);
            test.Names.transform.localPosition = new Vector3(5f, 1f, 0f);
            test.Highscores = Label("Highscores", t);
            test.Highscores.transform.localPosition = new Vector3(7f, 1f, 0f);

            // The questions line up in a row around the current one; for the review the grid
            // stacks them in rows of five.
            UIGrid grid = Make<UIGrid>("QuestionHolder", t);
            grid.transform.localPosition = new Vector3(0f, 1.5f, 0f);
            grid.cellWidth = 2.5f;
            grid.cellHeight = 1.5f;
            grid.maxPerLine = 5;
            test.QuestionHolder = grid.gameObject;
            test.QuestionPrefab = MiniGamePrefab(ref s_TimedTestQuestion, "Question", RnDTimedTestQuestion);
            test.QuestionHorizontalPadding = 0.5f;
            test.ReviewScale = new Vector2(0.6f, 0.6f);
            test.Scratchpad = RnDPads(t);

            // The results slide in from the right at the end; hovering them makes them see-through.
            GameObject results = Make("ResultsMenu", t);
            results.AddComponent<UIEventTrigger>();
            results.AddComponent<BoxCollider>();
            results.AddComponent<UISprite>();
            SolarSystemSlide(results, new Vector3(13f, 0f, 0f), new Vector3(4f, 0f, 0f));
            TweenAlpha see = results.AddComponent<TweenAlpha>();
            see.from = 1f;
            see.to = 0.3f;
            see.enabled = false;
            test.ResultsMenu = results.transform;
            test.CorrectAmountLabel = RnDResult("CorrectAmountLabel", results.transform, 0);
            test.IncorrectAmountLabel = RnDResult("IncorrectAmountLabel", results.transform, 1);
            test.CompletionTimeAmountLabel = RnDResult("CompletionTimeAmountLabel", results.transform, 2);
            test.PenaltyTimeAmountLabel = RnDResult("PenaltyTimeAmountLabel", results.transform, 3);
            test.TotalTimeAmountLabel = RnDResult("TotalTimeAmountLabel", results.transform, 4);
            test.DoneButton = Trigger("DoneButton", results.transform);
            test.DoneButton.transform.localPosition = new Vector3(0f, -3f, 0f);
            Label("Label", test.DoneButton.transform, "Done");
        }

        /// <summary>A question tile (clicked to jump to it): the product and the typed answer, tweened as it moves.</summary>
        private static void RnDTimedTestQuestion(GameObject prefab)
        {
            UISprite tile = prefab.AddComponent<UISprite>();
            tile.width = 2;
            tile.height = 1;
            prefab.AddComponent<BoxCollider>();
            prefab.AddComponent<UIButton>();
            prefab.AddComponent<TweenAlpha>().enabled = false;
            prefab.AddComponent<TweenPosition>().enabled = false;
            prefab.AddComponent<TweenScale>().enabled = false;
            TimedTestQuestion question = prefab.AddComponent<TimedTestQuestion>();
            Set(question, "QuestionLabel", Label("QuestionLabel", prefab.transform));
            UILabel answer = Label("AnswerLabel", prefab.transform);
            answer.transform.localPosition = new Vector3(0f, -0.5f, 0f);
            Set(question, "AnswerLabel", answer);
        }

        /// <summary>
        /// The pads that slide up under the questions: the number pad (a button per key it sends,
        /// named as the key) and the scratchpad it can switch to, with the clear button.
        /// </summary>
        private static Pads RnDPads(Transform parent)
        {
            GameObject padsObject = Make("Pads", parent);
            padsObject.AddComponent<UIWidget>();
            Pads pads = padsObject.AddComponent<Pads>();
            pads.ButtonPressed = new Pads.StringEvent();
            SolarSystemSlide(padsObject, new Vector3(0f, -8f, 0f), new Vector3(0f, -2.5f, 0f));
            TweenAlpha fade = padsObject.AddComponent<TweenAlpha>();
            fade.from = 0f;
            fade.to = 1f;
            fade.enabled = false;
            Transform t = padsObject.transform;

            UITexture scratchpad = Make<UITexture>("Scratchpad", t);
            scratchpad.SetDimensions(200, 150);
            scratchpad.gameObject.AddComponent<UIEventTrigger>();
            scratchpad.gameObject.AddComponent<BoxCollider>();
            pads.Scratchpad = scratchpad.gameObject;

            pads.Numberpad = Make("Numberpad", t);
            string[] keys = { "7", "8", "9", "4", "5", "6", "1", "2", "3", "0", "backspace", "enter" };
            for (int i = 0; i < keys.Length; i++)
            {
                UIButton key = Make<UIButton>(keys[i], pads.Numberpad.transform);
                key.gameObject.AddComponent<BoxCollider>();
                key.transform.localPosition = new Vector3(-1f + i % 3, 1.5f - i / 3, 0f);
                Label("Label", key.transform, keys[i]);
            }
            pads.ClearButton = Trigger("ClearButton", t);
            pads.DrawButton = Trigger("DrawButton", t);
            pads.NumberButton = Trigger("NumberButton", t);
            pads.ClearButton.transform.localPosition = pads.NumberButton.transform.localPosition = new Vector3(2.5f, 1.5f, 0f);
            pads.DrawButton.transform.localPosition = new Vector3(2.5f, 0.5f, 0f);
            return pads;
        }

        private static UILabel RnDResult(string name, Transform results, int row)
        {
            UILabel label = Label(name, results);
            label.transform.localPosition = new Vector3(1f, 2f - row, 0f);
            return label;
        }

        /// <summary>
        /// The trivia quiz: a question from the file and its four answers on the buttons; a right
        /// click counts and shows a success message, a wrong one says so. After the round the R&amp;D
        /// earned is paid and the feedback menu opens.
        /// </summary>
        [Scene("TriviaQuiz")]
        public static void TriviaQuiz()
        {
            MiniGameCamera(new Vector3(0f, 0f, -10f));
            Database();
            Transform menus = RnDMenus();
            // The HUD's buttons open menus that live in SolarSystem: they are off here.
            foreach (UIWidget button in RnDHudButtons(menus))
            {
                button.GetComponent<Collider>().enabled = false;
            }

            // TriviaQuestions brings its AudioSource and SuccessDisplay.
            TriviaQuestions trivia = Make<TriviaQuestions>("TriviaQuestions", menus.parent);
            SuccessDisplay success = trivia.GetComponent<SuccessDisplay>();
            Transform t = trivia.transform;
            trivia.QuestionsFile = Text("Trivia/SpaceTrivia");
            trivia.SeperatorCharacter = '|';
            trivia.QuestionsToAnswer = 10;
            // R&D paid per right answer.
            trivia.ScoreMultiplier = 1.5f;
            // The serialized debug options, as the inspector makes them: answers not logged.
            Set(trivia, "DebugSettings", Activator.CreateInstance(typeof(TriviaQuestions).GetNestedType("DebugOptions", BindingFlags.NonPublic)));
            trivia.QuestionLabel = Label("QuestionLabel", t);
            trivia.QuestionLabel.transform.localPosition = new Vector3(0f, 2.5f, 0f);
            trivia.QuestionsCorrect = Label("QuestionsCorrect", t);
            trivia.QuestionsCorrect.transform.localPosition = new Vector3(6f, 3.5f, 0f);
            trivia.Buttons = new UIButton[4];
            for (int i = 0; i < trivia.Buttons.Length; i++)
            {
                trivia.Buttons[i] = Make<UIButton>("Answer" + (i + 1), t);
                trivia.Buttons[i].gameObject.AddComponent<BoxCollider>();
                trivia.Buttons[i].transform.localPosition = new Vector3(i % 2 == 0 ? -3f : 3f, i < 2 ? 0.5f : -1f, 0f);
                Label("Label", trivia.Buttons[i].transform);
            }

            success.StatusLabel = Label("StatusLabel", t);
            success.StatusLabel.transform.localPosition = new Vector3(0f, -2.5f, 0f);
            success.StatusLabel.gameObject.AddComponent<Animator>();
            success.SuccessPhrases = new[] { "Correct!", "Great job!", "Well done!", "That's right!", "Excellent!", "Out of this world!" };
            success.CorrectAudio = new List<AudioClip> { Resources.Load<AudioClip>("Sounds/CorrectAnswer") };
            success.IncorrectAudio = Resources.Load<AudioClip>("Sounds/IncorrectAnswer");
            success.CoinAnimation = Make<ParticleSystem>("CoinAnimation", t, false);
        }

        /// <summary>
        /// The mini-games' menus (Yes/No, feedback, quit button) under a MenuController that holds
        /// the UI camera, as Pads looks it up there; the HUD and the navigation bar of SolarSystem.
        /// </summary>
        private static Transform RnDMenus()
        {
            Transform menus = Menus().transform;
            menus.parent.Find("Camera").SetParent(menus, false);
            SolarSystemMainMenu(menus);
            NavigationMenu(menus, new Vector3(-8f, 3.5f, 0f), Vector3.down);
            MiniGameMenus(menus);
            return menus;
        }

        /// <summary>The HUD's credits, R&amp;D and reputation buttons, as the widgets (sprites) they are.</summary>
        private static UIWidget[] RnDHudButtons(Transform menus)
        {
            Transform hud = menus.Find("MainMenu");
            string[] names = { "CreditsButton", "RnDButton", "ReputationButton" };
            UIWidget[] buttons = new UIWidget[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                buttons[i] = hud.Find(names[i]).gameObject.AddComponent<UISprite>();
            }
            return buttons;
        }
    }
}
