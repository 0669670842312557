/*
 * Serves fixed equations from a built-in list, where _AnswerArray[i] is the solution to
 * _QuestionArray[i]. The player types answers on the number pad instead of picking from buttons.
 * SetQuestion marks the current index as used, then picks an unused one at random and shows it.
 * Once every index has been used, the used list starts over.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrilaRia
{
    public class QuestionPregen : QuestionController
    {
        private int _QuestionNumber;
        string[] _QuestionArray = new string[]
        {
            "x + 1 = 9",
            "x + 3 = 5",
            "x - 6 = 9",
            "-32 = x + 3",
            "29 - x = 13",
            "12 = -x + 1",
            "2x = 10",
            "10x = 130",
            "14 = -2x",
            "-3 + 2x = 11",
            "4x + 6 = -10",
            "x + 8 = 11",
            "x ÷ 2 = -4",
            "x + 7 = 9",
            "-9 = x - 5",
            "x ÷ -7 = 4",
            "-7x = 70",
            "10 = x + 1",
            "3x = -33",
            "3x = 12",
            "-1 + x = 6",
            "x ÷ -3 = 5",
            "10 + x = 13",
            "x + 10 = 2"
        };
        /// <summary>
        /// Holds the indexes already shown; it is nullable so that List.Find returns null when an
        /// index is absent, even for index 0.
        /// </summary>
        List<int?> _UsedAnswers = new List<int?>();
        /// <summary>
        /// Parallel to _QuestionArray by index: "-3 + 2x = 11" at index 9 has the answer 7.
        /// </summary>
        float[] _AnswerArray =
        {
            8.0f, 2.0f, 15.0f, -35.0f, 16.0f, -11.0f, 5.0f, 13.0f, -7.0f, 7.0f,
            -4.0f, 3.0f, -8.0f, 2.0f, -4.0f, -28.0f, -10.0f, 9.0f, -11.0f, 4.0f,
            7.0f, -15.0f, 3.0f, -8.0f,
        };


        public QuestionPregen()
        {
            // No multiple-choice buttons are used; input comes from the number pad switched on
            // below.
            _AnswerButtonCount = 0;
            NumberCorrectRequired = 1;
            AnswerTime = 15;
            _PointsDeductedForFailure = -1;
            _PointsRewardedForSuccess = 2;
            QuestionType = QuestionTypeEnum.Question;
            MenuController.LaunchMenuController.Pads.SwitchToNumberpad();
            _QuestionNumber = Random.Range(0, _AnswerArray.Length - 1);
        }

        public override void ShowQuestion()
        {
            _LaunchControl.QuestionTextXEquals.gameObject.SetActive(true);
            _LaunchControl.QuestionText.gameObject.SetActive(true);
        }

        public override void SetQuestion()
        {
            // Adding before the reset check empties the list as soon as the last unused index goes
            // in, so at most Length - 1 indexes are ever blocked and the loop below always finds
            // one.
            _UsedAnswers.Add(_QuestionNumber);
            // If every question has been used, start the list of used questions again
            if(_UsedAnswers.Count == _QuestionArray.Length)
            {
                _UsedAnswers = new List<int?>();
            }
            // Get a random question from all the ones we have
            int? found;
            do
            {
            _QuestionNumber = Random.Range(0, _QuestionArray.Length);
                // Check to see if this number has been selected before
                found = _UsedAnswers.Find(x => x == _QuestionNumber);
            } while (found != null);
            _LaunchControl.QuestionText.text = _QuestionArray[_QuestionNumber];
            // float.ToString writes 8.0f as "8" and -35.0f as "-35".
            _CorrectAnswer = _AnswerArray[_QuestionNumber].ToString();
        }


        public override void LogAnswer(string answer, bool correct)
        {
            IOController.AddEquationToDatabase("QuestionPregen", _LaunchControl.QuestionText.text, answer, correct);
        }

    }
}
