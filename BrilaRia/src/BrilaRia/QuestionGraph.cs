/*
 * Builds graph questions: it draws two random factors and makes one correct equation plus distinct
 * distractors as linear and/or quadratic strings. LaunchMenuController draws the correct one, then
 * all of them are dealt onto the answer buttons in random order. While being generated, the
 * strings keep a raw form (x^2, -1*(x^2), 1x), which is also what the duplicate checks compare and
 * what the graph is drawn from. They are rewritten into NGUI superscript form only for display.
 * The correct answer gets the same rewrite so it matches the clicked label text, and every logged
 * answer is keyed by that correct equation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace BrilaRia
{
	public class QuestionGraph : QuestionController
	{
        public enum EquationType
        {
            Linear,
            Quadratic,
            Both
        }

        #region Public
        /// <summary>
        /// Both bounds go to the int overload of Random.Range, whose upper bound is exclusive, so
        /// the defaults give -5 to 4.
        /// </summary>
        public int LowEndFactor = -5;
        public int HighEndFactor = 5;
        // Determines resolution of graph
        public int GraphResolution = 100;

        public bool GenerateLinearEquations = true;
        public bool GenerateQuadraticEquations = false;
        #endregion

        #region Private
        private EquationType _EquationsToDisplay;
        #endregion

        /// <summary>
        /// Field initializers run before this body, so the mode comes from the declared defaults
        /// (linear only); changing the flags afterwards does not change _EquationsToDisplay.
        /// </summary>
        public QuestionGraph()
        {
            // Ensures that Linear equations are always drawn even if both are set to false
            if (GenerateLinearEquations && GenerateQuadraticEquations)
            {
                _EquationsToDisplay = EquationType.Both;
            }
            else if (GenerateQuadraticEquations)
            {
                _EquationsToDisplay = EquationType.Quadratic;
            }
            else
            {
                GenerateLinearEquations = true;
                _EquationsToDisplay = EquationType.Linear;
            }

            _PointsDeductedForFailure = -1;
            _PointsRewardedForSuccess = 2;
            QuestionType = QuestionTypeEnum.Graph;
            _AnswerButtonCount = 5;
        }

        // This is only used to change the Minus and the Power symbols
        private string FillUILabelAnswer(List<string> answers)
        {
            // Picks and removes a random entry, so repeated calls deal out the whole list without
            // repeats.
            int index = UnityEngine.Random.Range(0, answers.Count);
            string answer = answers[index];
            answers.RemoveAt(index);

            answer = answer.Replace("-1*(x^2)", "-x[sup]2[/sup]").Replace("x^2", "x[sup]2[/sup]").Replace("1x", "x");

            return answer;
        }

        private void GenerateEquation()
        {
            Debug.Log("Generating equation!");
            int factor1 = UnityEngine.Random.Range(LowEndFactor, HighEndFactor);
            int factor2 = UnityEngine.Random.Range(LowEndFactor, HighEndFactor);
            // Emptied so that the first equation generated below becomes the correct answer and
            // the rest become distractors.
            _CorrectAnswer = string.Empty;

            // This while loop forces the factors not to be both zero; if they are, new ones are generated
            while (factor1 == 0 && factor2 == 0)
            {
                if (factor1 == 0)
                {
                    factor1 = UnityEngine.Random.Range(LowEndFactor, HighEndFactor);
                }
                factor2 = UnityEngine.Random.Range(LowEndFactor, HighEndFactor);
            }

            List<string> answers = new List<string>();

            for (int i = 0; i < _AnswerButtonCount; i++)
            {
                if (i < _AnswerButtonCount)
                {
                    switch (_EquationsToDisplay)
                    {
                        case EquationType.Both:
                            // Range(0, 2) yields 0 or 1, so each answer picks linear or quadratic
                            // at even odds; under Both, the correct answer and the distractors can
                            // be of different kinds.
                            int randomIndex = Mathf.Clamp(UnityEngine.Random.Range(0, Enum.GetNames(typeof(EquationType)).Length - 1), 0, Enum.GetNames(typeof(EquationType)).Length - 1);
                            if (randomIndex == 0)    // Send JUST linear
                            {
                                goto case EquationType.Linear;
                            }
                            // Send quadratic
                            goto case EquationType.Quadratic;
                        case EquationType.Linear:
                            if (_CorrectAnswer == string.Empty)
                            {
                                _CorrectAnswer = GenerateLinear(factor1, factor2, answers);
                                answers.Add(_CorrectAnswer);
                            }
                            else
                            {
                                answers.Add(GenerateLinear(factor1, factor2, answers));
                            }
                            break;
                        case EquationType.Quadratic:
                            if (_CorrectAnswer == string.Empty)
                            {
                                // Before the correct quadratic, the factors are redrawn until both
                                // lie within ±sqrt(0.8 × bound) and factor1 is non-zero; with the
                                // defaults that bound is sqrt(4) = 2, so factors run from -2 to 2.
                                // The later distractors reuse these redrawn factors.
                                while (factor1 > Mathf.Sqrt(0.8f * HighEndFactor) || factor1 < Mathf.Sign(LowEndFactor) * Mathf.Sqrt(0.8f * Mathf.Abs(LowEndFactor)) || factor2 > Mathf.Sqrt(0.8f * HighEndFactor) || factor2 < Mathf.Sign(LowEndFactor) * Mathf.Sqrt(0.8f * Mathf.Abs(LowEndFactor)) || factor1 == 0)
                                {
                                    factor1 = UnityEngine.Random.Range(LowEndFactor, HighEndFactor);
                                    factor2 = UnityEngine.Random.Range(LowEndFactor, HighEndFactor);
                                }
                                _CorrectAnswer = GenerateQuadratic(factor1, factor2, answers);
                                answers.Add(_CorrectAnswer);
                            }
                            else
                            {
                                answers.Add(GenerateQuadratic(factor1, factor2, answers));
                            }
                            break;
                    }
                }
            }
            
            // The graph gets the raw expression with the "y = " prefix removed; the display
            // rewrite happens only afterwards.
            MenuController.LaunchMenuController.DrawGraph(_CorrectAnswer.Replace("y = ", string.Empty).Trim());
            _LaunchControl.StartGraphDrawing();
            // These are the same replacements FillUILabelAnswer applies, so the label text and
            // _CorrectAnswer compare equal in CheckEquation; for example, "y = -1*(x^2)+1x"
            // becomes "y = -x[sup]2[/sup]+x".
            _CorrectAnswer = _CorrectAnswer.Replace("-1*(x^2)", "-x[sup]2[/sup]").Replace("x^2", "x[sup]2[/sup]").Replace("1x", "x");

            // The list holds exactly _AnswerButtonCount entries, and each call removes one at
            // random, so every equation lands on exactly one button in shuffled order.
            for (int i = 0; i < _AnswerButtonCount; i++)
            {
                if (i < _AnswerButtonCount)
                {
                    // Sets text
                    MenuController.LaunchMenuController.AnswerButtons[i].GetComponentInChildren<UILabel>().text = FillUILabelAnswer(answers);                    
                }
            }
        }

        private string GenerateLinear(int slope, int intercept, List<string> currentAnswers)
        {
            string answer = string.Empty;
            int counter = UnityEngine.Random.Range(LowEndFactor, HighEndFactor);

            // The first linear equation starts from an empty list and is never shifted, so the
            // correct line always has a non-zero slope.
            while  (slope == 0)
            {
                slope = UnityEngine.Random.Range(LowEndFactor, HighEndFactor);
            }

            // No stored answer is empty, so the first pass always builds the string. Each
            // duplicate shifts slope and intercept by the same random counter, clamped to the
            // factor bounds, and then draws a new counter. For example, slope 2 and intercept -3
            // give "y = 2x-3", while an intercept of 0 gives "y = 2x".
            do
            {
                if (currentAnswers.Contains(answer))
                {
                    slope = Mathf.Clamp(slope + counter, LowEndFactor, HighEndFactor);
                    intercept = Mathf.Clamp(intercept + counter, LowEndFactor, HighEndFactor);
                    counter = UnityEngine.Random.Range(LowEndFactor, HighEndFactor);
                }
                answer = "y = " + slope + "x";
                if (intercept != 0)
                {
                    answer += intercept > 0 ? "+" + intercept.ToString() : intercept.ToString();
                }
            }
            while (currentAnswers.Contains(answer));

            return answer;
        }

        private string GenerateQuadratic(int firstFactor, int secondFactor, List<string> currentAnswers)
        {
            int middle = firstFactor + secondFactor;        //this if the middle of the equation x+middle
            int left = firstFactor * secondFactor;          //this is the constant term, so the real q. is x^2+middle*x+left

            int counter = UnityEngine.Random.Range(LowEndFactor, HighEndFactor);

            string answer = string.Empty;

            //Generating the equation to be displayed to student
            do
            {
                // On a duplicate only the second factor moves, by an unclamped counter, and the
                // middle and constant terms are recomputed from it.
                if (currentAnswers.Contains(answer))
                {
                    // Must be emptied because the middle term is assigned only when non-zero and
                    // the constant is appended with +=, so the old text would otherwise carry
                    // over.
                    answer = string.Empty;
                    secondFactor += counter;
                    middle = firstFactor + secondFactor;
                    left = firstFactor * secondFactor;
                    counter = UnityEngine.Random.Range(LowEndFactor, HighEndFactor);
                }

                if (middle != 0)
                {
                    answer = middle >= 0 ? "+" + (middle) + "x" : (middle) + "x";
                }
                if (left != 0)
                {
                    answer += left >= 0 ? "+" + left : string.Empty + left;
                }

                // This flips the graph upside-down or not
                bool flipGraph = Mathf.FloorToInt(UnityEngine.Random.Range(0, 2)) < 1;
                // Range(0, 2) gives 0 or 1, so half the time only the squared term is negated:
                // factors 2 and -1 give "y = x^2+1x-2" or "y = -1*(x^2)+1x-2". The flip is redrawn
                // on each pass, so it alone can resolve a duplicate.
                answer = flipGraph ? "y = -1*(x^2)" + answer : "y = x^2" + answer;
            }
            while (currentAnswers.Contains(answer));
            

            return answer;
        }

        public override void ShowQuestion()
        {
            // AnswerButtons must hold at least _AnswerButtonCount entries for this loop and for
            // GenerateEquation.
            _LaunchControl.Graph.gameObject.SetActive(true);
            _LaunchControl.QuestionText.gameObject.SetActive(true);

            for (int i = 0; i < _AnswerButtonCount; i++)
            {
                _LaunchControl.AnswerButtons[i].gameObject.SetActive(true);
            }
        }

        public override void CheckEquation(GameObject answerLabel)
        {
            // Logs keyed by the formatted correct equation, then scores through the base class.
            IOController.AddEquationToDatabase("QuestionGraph", _CorrectAnswer, answerLabel.GetComponent<UILabel>().text, _CorrectAnswer.Equals(answerLabel.GetComponent<UILabel>().text));
            base.CheckEquation(answerLabel);
        }

        public override void SetQuestion()
        {
            // Chances are reset here as well, so each new question starts with the full count.
            GenerateEquation();
            RemainingChances = _TotalChancesPerQuestion;
        }

        public override void LogAnswer(string answer, bool correct)
        {
            // Logging for the CheckAnswer path, keyed the same way as CheckEquation.
            IOController.AddEquationToDatabase("QuestionGraph", _CorrectAnswer, answer, correct);
        }
    }
}
