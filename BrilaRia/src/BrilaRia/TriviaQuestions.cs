/*
 * Runs a multiple-choice trivia round from a text asset. Start splits the asset into lines,
 * shuffles them and pushes each non-empty line, split on SeperatorCharacter, onto a stack. Each
 * record holds the question, four options and the 1-based number of the correct option.
 * NextQuestion pops a record, deals the options onto the four buttons in random order and wires
 * each button to SelectedCorrectAnswer or SelectedIncorrectAnswer. Those handlers update the
 * counts, trigger SuccessDisplay feedback and call NextQuestion again; after QuestionsToAnswer
 * tries, EndOfGame shows the result and reports a score.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BrilaRia
{

    /// <summary>
    /// Both components must share this object, so SuccessDisplay plays through the same AudioSource
    /// that the click handlers check.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(SuccessDisplay))]
    public class TriviaQuestions : MonoBehaviour
    {
        [Tooltip("Multiplied by correctanswers/attempts to make RnD score")]
        public float ScoreMultiplier;
        public UILabel QuestionsCorrect;
        public int QuestionsToAnswer = 10;

        [Header("Questions File Setup")]
        public TextAsset QuestionsFile;
        public char SeperatorCharacter;
        
        [Header("Question GameObject Setup")]
        public UILabel QuestionLabel;
        public UIButton[] Buttons;

        [Space]
        [SerializeField]
        DebugOptions DebugSettings;
        [Serializable]
        class DebugOptions
        {
            public bool ShowAnswers;
        }

        private AudioSource _AudioSource;
        private SuccessDisplay SuccessDisplay;
        /// <summary>
        /// Holds the shuffled records still to ask; each Pop removes one, so the file needs at
        /// least QuestionsToAnswer usable lines.
        /// </summary>
        private Stack<string[]> _Questions;
        /// <summary>
        /// The counts are kept as floats so that the ratio divides without integer truncation.
        /// </summary>
        private float _QuestionsAnsweredCorrectly = 0.0f;
        private float _QuestionsTries = 0.0f;
        private float _PercentageCorrectOfTries = 0.0f;

        void Start()
        {
            SuccessDisplay = GetComponent<SuccessDisplay>();
            QuestionsCorrect.text = "Answers Correct: " + _QuestionsAnsweredCorrectly + "/" + QuestionsToAnswer;
            // After 0.01 s, the solar system navigation button is rewired so that it opens the
            // feedback pop-up.
            UtilityMethods.Delay(this, 0.01f,
                () =>
                {
                    var lFeedbackEvent = MenuController.NavigationMenuController.SolarSystemButton;
                    lFeedbackEvent.onClick.Clear();
                    lFeedbackEvent.Add("onClick", MenuController.Instance, "OpenPopUpMenu", MenuController.FeedbackMenu);
                }
            );
            _AudioSource = GetComponent<AudioSource>();
            _Questions = new Stack<string[]>();

            // Splitting on both '\n' and '\r' leaves empty entries for \r\n line endings; those
            // entries are dropped below.
            string[] lPreStackedList = UtilityMethods.RandomizeStringArray(QuestionsFile.text.Split(new char[] { '\n', '\r' }));

            for (int i = 0; i < lPreStackedList.Count(); ++i)
            {
                // Trim also strips SeperatorCharacter from the ends, so a trailing separator adds
                // no empty field.
                lPreStackedList[i] = lPreStackedList[i].Trim(new char[] { SeperatorCharacter, ' ', '\n', '\r' });
                if (lPreStackedList[i].Length < 1)
                    continue;
                // With ';' as the separator, "Q;A;B;C;D;2" becomes six fields.
                _Questions.Push(lPreStackedList[i].Split(new char[] { SeperatorCharacter }));
            }
            NextQuestion();
        }

        void NextQuestion()
        {

            foreach(var button in Buttons)
            {
                // Handlers are cleared first because onClick.Add appends; otherwise old handlers
                // would fire too, and at the end of the round no button stays wired.
                button.onClick.Clear();
            }
            if(_QuestionsAnsweredCorrectly > 0)
            {
                // With no correct answer the ratio keeps its 0, which also avoids 0/0 before the
                // first try; 7 correct of 10 tries gives 0.7.
                _PercentageCorrectOfTries = _QuestionsAnsweredCorrectly / _QuestionsTries;
            }
            // The check runs before popping, so the round ends as soon as tries reach
            // QuestionsToAnswer.
            if (_QuestionsTries == QuestionsToAnswer)
            {
                EndOfGame();
                return;
            }

            string[] lCurrentQuestion = _Questions.Pop();

            string lQuestionText = lCurrentQuestion[0];
            List<string> lAnswers = new List<string>();
            for(int i = 1; i <= 4; ++i)
            {
                lAnswers.Add(lCurrentQuestion[i]);
            }
            // Field 5 is 1-based, so "2" selects lAnswers[1], which is option B in the example
            // above.
            string lCorrectAns = lAnswers[(int.Parse(lCurrentQuestion[5]) - 1)];

            QuestionLabel.text = lQuestionText;
            for(int i = 0; i < 4; ++i)
            {
                // Each button takes a random remaining option, which is then removed, so the four
                // buttons show the four options in shuffled order; the correct one is matched by
                // its text.
                string lRandomMultChoice = lAnswers[UnityEngine.Random.Range(0, lAnswers.Count)];
                Buttons[i].GetComponentInChildren<UILabel>().text = lRandomMultChoice;
                if (lRandomMultChoice.Equals(lCorrectAns))
                {
                    Buttons[i].onClick.Add(new EventDelegate(this, "SelectedCorrectAnswer"));
                }
                else
                {
                    Buttons[i].onClick.Add(new EventDelegate(this, "SelectedIncorrectAnswer"));
                }
                lAnswers.Remove(lRandomMultChoice);
            }
            if(DebugSettings.ShowAnswers)
                Debug.LogFormat("Correct Answer: {0}", lCorrectAns);
        }

        private void EndOfGame()
        {
            if (_PercentageCorrectOfTries > 0.5f)
            {
                // {0:P0} shows the ratio as a whole percentage, so 0.7 is shown as 70 %; only a
                // ratio above 0.5 adds the congratulation.
                QuestionLabel.text = string.Format("Congratulations!\nYou've finished with {0:P0} of your answers correct", _PercentageCorrectOfTries);
            }
            else
            {
                QuestionLabel.text = string.Format("You've finished with {0:P0} of your answers correct", _PercentageCorrectOfTries);
            }
            foreach (var button in Buttons)
            {
                button.gameObject.SetActive(false);
            }
            // The score is the correct count times ScoreMultiplier, rounded: 7 correct with a
            // multiplier of 2 gives 14.
            MenuController.MainMenuController.UpdateRnD(Mathf.Round(_QuestionsAnsweredCorrectly * ScoreMultiplier));
            UtilityMethods.Delay(this, 4f, () => { MenuController.Instance.OpenPopUpMenu(MenuController.FeedbackMenu); });;
        }
        
        public void SelectedCorrectAnswer()
        {
            // Clicks are ignored while the feedback sound from the last answer is still playing.
            if (_AudioSource.isPlaying)
                return;
            SuccessDisplay.PlayCorrectAnswerSound();
            SuccessDisplay.DisplayRandomMessage(true);
            // Both counters change before NextQuestion runs, because it uses them for the ratio
            // and for the end check.
            _QuestionsAnsweredCorrectly++;
            _QuestionsTries++;
            QuestionsCorrect.text = "Answers Correct: " + _QuestionsAnsweredCorrectly + "/" + QuestionsToAnswer;
            NextQuestion();
        }

        public void SelectedIncorrectAnswer()
        {
            if (_AudioSource.isPlaying)
                return;
            SuccessDisplay.PlayerIncorrectAnswerSound();
            SuccessDisplay.DisplayRandomMessage(false);
            _QuestionsTries++;
            QuestionsCorrect.text = "Answers Correct: " + _QuestionsAnsweredCorrectly + "/" + QuestionsToAnswer;
            NextQuestion();
        }
    }
}
