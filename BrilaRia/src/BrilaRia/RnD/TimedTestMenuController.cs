/*
 * Runs a timed multiplication drill. Start shows high scores and wires the start and done buttons.
 * BeginGame spawns QuestionCount random questions in a row and starts the clock, and scratchpad
 * keys edit the current question's answer. Moving between questions retargets every question's
 * alpha, scale and position tweens relative to _CurrentQuestion. FinishedTest runs once, when time
 * runs out or the player confirms after stepping past either end; it scores the answers, records
 * each equation and the high score, and slides in the results, with the _Done flag gating tweens
 * and the clock throughout.
 */
using BrilaRia;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BrilaRia.RnD
{
    public class TimedTestMenuController : MonoBehaviour
    {
        public int TimeLimit = 100;
        public int QuestionCount = 20;
        public GameObject QuestionPrefab;
        public GameObject QuestionHolder;
        public Pads Scratchpad;
        public UILabel TimeRemainingLabel;
        public UIWidget[] ToDisable;
        /// <summary>
        /// Starts true so that, until BeginGame clears it, Update shows zero and FinishedTest does
        /// nothing.
        /// </summary>
        bool _Done = true;

        [Space, Header("Highscores")]
        public UILabel Highscores;
        public UILabel Names;
        public UIEventTrigger StartButton;

        [Space, Header("Results")]
        public Transform ResultsMenu;
        public UILabel CorrectAmountLabel;
        public UILabel IncorrectAmountLabel;

        public UILabel TotalTimeAmountLabel;
        public UILabel PenaltyTimeAmountLabel;
        public UILabel CompletionTimeAmountLabel;
        public UIEventTrigger DoneButton;

        public float QuestionHorizontalPadding;

        public Vector2 InactiveScale = new Vector2(0.8f, 0.8f);
        public float InactiveAlpha = 0.75f;

        [Space, Header("Review Settings")]

        public ScreenshotProcessor ScreenshotProcessor;
        public Vector2 ReviewScale;

        /// <summary>
        /// Time.time at BeginGame; before a game begins it is zero, so Update's countdown runs on
        /// raw Time.time.
        /// </summary>
        float _TimeBegan;

        /// <summary>
        /// Index of the question the keypad edits; SetAllTweens places each question at its offset
        /// from this index.
        /// </summary>
        int _CurrentQuestion;

        TimedTestQuestion[] _Questions;

        UIGrid _AnswerGrid;

        // Use this for initialization
        void Start()
        {
            // show highscores on start
            DisplayHighScore();

            // begin game when clicking on 'start button'
            StartButton.Add(EventDelegate.Parameter.onClick, this, "BeginGame"); 

            DoneButton.Add(EventDelegate.Parameter.onClick, this, "RestartGame");

            // find the box collider attached to each widget to disable and disable it
            UtilityMethods.Delay(this, 0.1f, () =>
            {
                foreach (UIWidget widget in ToDisable)
                {
                    var boxCollider = widget.GetComponent<BoxCollider>();

                    if (boxCollider)
                    {
                        boxCollider.enabled = false;
                    }

                }

                // The solar system navigation button's handlers are cleared and replaced, so
                // leaving this scene goes through the Quit Game confirmation built by
                // InitYesNoMenu("SolarSystem").
                var button = MenuController.NavigationMenuController.SolarSystemButton;

                button.onClick.Clear();
                button.onClick.Add(new EventDelegate(() =>
                {
                    MenuController.DialogMenu.GetComponent<DialogMenuController>();
                    MenuController.YesNoMenuController.InitYesNoMenu("SolarSystem");
                    MenuController.Instance.OpenPopUpMenu(MenuController.YesNoMenu);
                }
                ));

            });

        }

        /// <summary>
        /// Reloads this scene by name, so a new run starts from a freshly loaded controller with
        /// _Done and the questions reset.
        /// </summary>
        void RestartGame ()
        {
            Camera.main.GetComponent<SceneController>().SwitchSceneName("RndTimedTest");
        }

        void BeginGame ()
        {
            // allow the scene to run after clicking on start until the time the player sees is zero
            _Done = false;

            // learns the time when you clicked on 'play'
            _TimeBegan = Time.time;

            // initializes the slide out scratchpad
            Array.ForEach(Scratchpad.GetComponents<UITweener>(), t => { t.PlayForward(); });

            // Each scratchpad key press reaches NumberpadButton as a string.
            Scratchpad.ButtonPressed.AddListener(key =>
            {
                NumberpadButton(key);
            });

            _AnswerGrid = QuestionHolder.GetComponent<UIGrid>();

            // edits the grid at the end to bring the review to front
            _AnswerGrid.onReposition += () =>
            {
                // Passing reviewing=true lets these calls run even after _Done is set, so when
                // FinishedTest calls Reposition the questions rescale to ReviewScale and the
                // scratchpad slides away; position tweens are skipped in review, leaving placement
                // to the grid.
                SetAllTweens(true);
                PlayAllTweens(true);
            };

            // creates array size of question count
            _Questions = new TimedTestQuestion[QuestionCount];

            // specifies what array element it should go into
            for (int i = 0; i < QuestionCount; i++)
            {
                // set the question to our question prefab
                TimedTestQuestion question = Instantiate(QuestionPrefab, QuestionHolder.transform).GetComponent<TimedTestQuestion>();
                question.name = "Question" + i;
                question.QuestionIndex = i;
                question.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
                {
                    // Uses the captured question's own index rather than the shared loop variable
                    // i, so each button jumps to its own question.
                    GotoQuestion(question.QuestionIndex);
                }));



                SetQuestion(question);

                // stores the question to our question array
                _Questions[i] = question;

                // The offset i is the offset from question 0, which becomes current at the end of
                // this method, so question 0 lands centred at full size and each later one sits
                // (width + padding) further right, smaller and faded.
                SetTweens(i, question.GetComponent<UIWidget>());
                PlayTweens(question.gameObject);

            }

            _CurrentQuestion = 0;
        }


        void Update()
        {
            // Whole seconds left, after rounding: with TimeLimit 100 and 37.6 s since _TimeBegan,
            // the round gives 38 and 62 is shown. Past 100.5 s the value goes negative and the
            // test finishes; later frames call FinishedTest again, but it returns once _Done is
            // set.
            float timeLeft = TimeLimit - Mathf.Round(Time.time - _TimeBegan);
            // if game is not done show seconds left
            if (timeLeft < 0)
            {
                FinishedTest();
            }
            // Before a run starts and after it ends, the label is pinned at 0.
            if (_Done) {
                timeLeft = 0;
            }

            TimeRemainingLabel.text = string.Format("{0} seconds remaining", (int)timeLeft);
        }

        void SetQuestion(TimedTestQuestion question)
        {
            // Random.Range with ints excludes the upper bound, so a is 0–98 and b is 0–8; the
            // largest product, 98 × 8 = 784, fits within the four-digit answer limit in
            // NumberpadButton.
            int a = UnityEngine.Random.Range(0, 99);
            int b = UnityEngine.Random.Range(0, 9);

            int correctAnswer = a * b;

            // Puts the multiplier on a second line behind an x; "#0" prints at least one digit, so
            // zero shows as 0. FinishedTest stores this exact string with each result.
            question.Question = string.Format("  {0:#0}\nx {1:#0}", a, b);
            question.UserAnswer = string.Empty;
            question.ActualAnswer = "" + correctAnswer;
        }

        /// <summary>
        /// Handles playing of all question widget tween effects.
        /// All question tweeners need to be on the same gameObject as the tweened widget
        /// </summary>
        void PlayTweens(GameObject gameObject, bool reviewing = false)
        {
            // Once the test is finished only review-mode tweens run, so navigation after the end
            // does not pull the questions back into the play layout.
            if (_Done && !reviewing)
            {
                return;
            }

            foreach (UITweener tweener in gameObject.GetComponents<UITweener>())
            {
                if (reviewing)
                {
                    // In review the grid positions the questions, so only alpha and scale tweens
                    // replay.
                    if (!(tweener is TweenPosition))
                    {
                        //reset the tween to beginning
                        tweener.ResetToBeginning();

                        //start the tween
                        tweener.PlayForward();
                    }
                }
                else
                {
                    //reset the tween to beginning
                    tweener.ResetToBeginning();

                    //start the tween
                    tweener.PlayForward();
                }

            }
        }

        void PlayAllTweens(bool reviewing = false)
        {
            if (_Done && !reviewing)
            {

                return;
            }

            // Review slides the scratchpad away by reversing its tweens; play mode slides it in.
            if (reviewing)
            {
                Scratchpad.GetComponent<TweenPosition>().PlayReverse();

                Scratchpad.GetComponent<TweenAlpha>().PlayReverse();
            }
            else
            {
                Scratchpad.GetComponent<TweenPosition>().PlayForward();
                Scratchpad.GetComponent<TweenAlpha>().PlayForward();
            }



            for (int i = 0; i < QuestionCount; i++)
            {
                TimedTestQuestion question = _Questions[i];

                PlayTweens(question.gameObject, reviewing);
            }
        }

        /// <summary>
        /// pos is the question's offset from the current one, negative to its left; for example,
        /// width 200, padding 20 and pos −2 give x = −440. Each tween starts from the widget's
        /// present value, so retargeting mid-animation continues from where it is.
        /// </summary>
        void SetTweens(int pos, UIWidget question, bool reviewing = false)
        {
            TweenAlpha alpha     = question.GetComponent<TweenAlpha>();
            TweenPosition pos_obj = question.GetComponent<TweenPosition>();
            TweenScale scale     = question.GetComponent<TweenScale>();

            // set up the alpha tween
            if (alpha)
            {
                alpha.from = question.alpha;
                // Only the current question is opaque; alpha ignores reviewing, so in review the
                // other questions stay at InactiveAlpha.
                alpha.to   = pos == 0 ? 1f : InactiveAlpha;
            }

            // set up the scale tween
            if (scale)
            {
                scale.from = question.transform.localScale;

                if (reviewing)
                {
                    scale.to = ReviewScale;
                }
                else
                {
                    scale.to = pos == 0 ? new Vector3(1, 1) : (Vector3)InactiveScale;
                }

            }

            // set up the move tween
            if (pos_obj)
            {
                pos_obj.from = question.transform.localPosition;
                pos_obj.to   = new Vector3((question.width + QuestionHorizontalPadding) * pos, 0);
            }
        }

        void SetAllTweens(bool reviewing = false)
        {
            for (int i = 0; i < QuestionCount; i++)
            {
                TimedTestQuestion question = _Questions[i];

                // Offsets are relative: with _CurrentQuestion 5, question 3 gets −2 and question 5
                // gets 0.
                SetTweens(i - _CurrentQuestion, question.GetComponent<UIWidget>(), reviewing);
            }
        }

        void NumberpadButton(string buttonClicked)
        {
            Debug.Log("buttonClicked: " + buttonClicked);

            // Lowercased once; the bracket-trimmed comparisons accept both [enter] and enter, and
            // likewise for the other bracketed key names.
            buttonClicked = buttonClicked.ToLower();

            if (buttonClicked.Equals("clear") || buttonClicked.Equals("escape"))
            {
                _Questions[_CurrentQuestion].UserAnswer = string.Empty;
            }
            else if (buttonClicked.Trim('[', ']').Equals("enter") || buttonClicked.Equals("tab") || buttonClicked.Trim('[', ']').Equals("return") || buttonClicked.Trim('[', ']').Equals("right"))
            {
                NextQuestion();
            }
            else if (buttonClicked.Equals("s+tab") || buttonClicked.Trim('[', ']').Equals("left"))
            {
                PreviousQuestion();
            }
            else if (buttonClicked.Equals("backspace"))
            {
                string userAnswer = _Questions[_CurrentQuestion].UserAnswer;

                // Backspace on an empty answer does nothing.
                if (userAnswer.Length > 0)
                {
                    _Questions[_CurrentQuestion].UserAnswer = userAnswer.Substring(0, userAnswer.Length - 1);
                }
            }
            else if ("1234567890".Contains(buttonClicked.Trim('[', ']')))
            {
                // The digit branch matches when the bracket-trimmed key text appears anywhere in
                // "1234567890", so single digits match. The answer keeps only its first four
                // characters: with "7841" typed, a further 5 is dropped.
                string userAnswer = _Questions[_CurrentQuestion].UserAnswer + buttonClicked.Trim('[', ']');

                if (userAnswer.Length > 4)
                {
                    userAnswer = userAnswer.Substring(0, 4);
                }

                _Questions[_CurrentQuestion].UserAnswer = userAnswer;
            }
        }

        void GotoQuestion(int nextQuestion)
        {
            // % wraps past the end: with 20 questions, Next from 19 gives 20 and current becomes
            // 0. Previous from 0 gives −1 because C# % keeps the sign, and the block below resets
            // it to 0.
            _CurrentQuestion = (nextQuestion) % QuestionCount;

            // Stepping past either end asks whether the player is finished; only Yes calls
            // FinishedTest, and otherwise the run continues from the first question.
            if (nextQuestion > QuestionCount-1 || nextQuestion < 0)
            {
                MenuController.YesNoMenuController.InitYesNoMenuText("Are you finished?", new EventDelegate(() =>
                {
                    FinishedTest();
                }));
                MenuController.Instance.OpenPopUpMenu(MenuController.YesNoMenu);

                _CurrentQuestion = 0;
            }

            // After the test, SetAllTweens still retargets the tweens, but PlayAllTweens returns
            // early, so the questions stay put.
            SetAllTweens(false);
            PlayAllTweens(false);
        }

        public void NextQuestion()
        {
            GotoQuestion(_CurrentQuestion + 1);
        }

        public void PreviousQuestion()
        {
            GotoQuestion(_CurrentQuestion - 1);
        }

        public void FinishedTest ()
        {
            // Guards against the per-frame calls from Update after the timer expires and against
            // the confirmation popup, so scores and equations are recorded once per run.
            if (_Done)
            {
                return;
            }

            _Done = true;

            // Reposition fires the grid's onReposition handler from BeginGame, which lays the
            // questions out for review.
            _AnswerGrid.Reposition();

            float incorrectAmount = 0;
            float correctAmount = 0;
            for (int i = 0; i < QuestionCount; i++) {

                TimedTestQuestion question = _Questions[i];

                // An empty answer counts as wrong without parsing. Otherwise both strings hold
                // only digits, because keypad input appends digits capped at four, so int.Parse
                // compares them numerically and "056" equals 56.
                if (question.UserAnswer.Length == 0 || (int.Parse(question.ActualAnswer) != int.Parse(question.UserAnswer)))
                {
                    foreach (var text in question.GetComponentsInChildren<UILabel>())
                    {
                        text.color = Color.red;
                    }

                    IOController.AddEquationToDatabase("Multiplication", question.Question, question.UserAnswer, false);
                }
                else {
                    correctAmount++;

                    IOController.AddEquationToDatabase("Multiplication", question.Question, question.UserAnswer, true);
                }
            }

            // Hovering over the results panel fades it through its alpha tween, and moving off
            // reverses the fade; FinishedTest runs once per run, so these handlers are added once.
            ResultsMenu.GetComponent<UIEventTrigger>().Add(EventDelegate.Parameter.onHoverOver, this, "MakeResultsSemiTransparent");
            ResultsMenu.GetComponent<UIEventTrigger>().Add(EventDelegate.Parameter.onHoverOut, this, "MakeResultsSolid");


            // calculates the incorrect amount and adds the elapsed time

            incorrectAmount = QuestionCount-correctAmount;

            // elapsedTime works out to round(Time.time − _TimeBegan), and each wrong answer adds
            // 10 s. For example, 62 s with 3 wrong gives a 30 s penalty, a stored score of 92000
            // and a displayed total of 92.00 Sec. A timeout records at least 101 s elapsed.
            float _timeLeft = TimeLimit - Mathf.Round(Time.time - _TimeBegan);

            float elapsedTime = TimeLimit - _timeLeft;
            float penaltyTimeFloat = Mathf.Round(incorrectAmount * 10);
            CompletionTimeAmountLabel.text = elapsedTime.ToString("F") + " Sec";
            PenaltyTimeAmountLabel.text = penaltyTimeFloat.ToString("G") + " Sec";

            CorrectAmountLabel.text = "" + correctAmount;
            IncorrectAmountLabel.text = "" + incorrectAmount;

            int totalHighscore = (int)((penaltyTimeFloat+elapsedTime) * 1000);
            // This key has to match the one DisplayHighScore reads.
            IOController.AddHighScore("RnDTimedTest", "" + totalHighscore);

            float totalHighscoreDisplay = totalHighscore / 1000.0f;

            TotalTimeAmountLabel.text = totalHighscoreDisplay.ToString("F") + " Sec";


            // The number of correct answers goes to the main menu's R&D update.
            MenuController.MainMenu.GetComponent<MainMenuController>().UpdateRnD(correctAmount);


            // Slide out results

            ResultsMenu.GetComponent<TweenPosition>().PlayForward();
        }

        public void DisplayHighScore()
        {
            // The labels are cleared before the database controller fills them from the same
            // RnDTimedTest key that FinishedTest writes.
            Names.text = string.Empty;
            Highscores.text = string.Empty;
            DatabaseController.Instance.GetHighScores("RnDTimedTest", Names, Highscores, true);
        }

        public void MakeResultsSemiTransparent()
        {
            ResultsMenu.GetComponent<TweenAlpha>().PlayForward();
        }

        public void MakeResultsSolid()
        {
            ResultsMenu.GetComponent<TweenAlpha>().PlayReverse();
        }
    }
}
