using UnityEngine;
using System.Collections.Generic;

namespace BrilaRia
{
	public class QuestionEquations : QuestionController
	{
        [Header("Randomization Difficulty")]
        public int Difficulty = 11;
        public int Difficulty2 = 4;

        public GameObject Sparks;

        [Header("Components for Equation Images")]
        public UISprite EquationImage;
        public UISprite TableImage;
        public TextAsset ImageAnswerKey;
        private bool _UseImageQuestions = false;

        public QuestionEquations()
        {
            _PointsDeductedForFailure = -1;
            _PointsRewardedForSuccess = 2;

            // The clamp keeps the button count between 2 and 5, matching the five answer branches
            // below.
            _AnswerButtonCount = Mathf.Clamp(_AnswerButtonCount, 2, 5);

            if (EquationImage != null)
            {
                EquationImage.enabled = false;
            }
            if (TableImage != null)
            {
                TableImage.enabled = false;
            }

            QuestionType = QuestionTypeEnum.Equation;
        }
        
        /// <summary>
        /// Using question for equations - 0=(x+a)*(x+b)
        /// </summary>
        private string GenerateEquation()
        {
            // Random.Range with ints excludes the upper bound, so the roots lie in [-Difficulty,
            // Difficulty-1]. With 11 that gives -11 to 10.
            int a = Random.Range(-Difficulty, Difficulty);
            int b = Random.Range(-Difficulty, Difficulty);
            while (a == 0 && b == 0) // make sure they are not both 0, as this would be a boring equation
            {
                if (a == 0)
                {
                    a = Random.Range(-Difficulty, Difficulty);
                }
                else
                {
                    b = Random.Range(-Difficulty, Difficulty);
                }
            }

            // The expansion is (x+a)(x+b) = x^2+(a+b)x+ab. For example, a=2 and b=-3 gives
            // x^2-1x-6.
            int whole = a + b;   //this if the middle of the equation x+whole
            int powerVal = a * b;//this is the constant term, so the real q. is x^2+whole*x+powerVal

            //we random for the answer altenatives
            int tmp = Random.Range(-Difficulty2, Difficulty2);
            // The roots are the negated factors. The roots of (x+2)(x-3) are x = -2 and 3.
            a *= -1;
            b *= -1;
            List<string> ln = new List<string>();

            _CorrectAnswer = "x = " + a + ", " + b; //to easy to identify the answer as being first string
            ln.Add("x = " + a + ", " + b); //first answer is correct.
            // Both orders are checked so a distractor is never just the correct pair swapped.
            while (ln.Contains("x = " + a + ", " + (b + tmp)) || ln.Contains("x = " + (b + tmp) + ", " + a)) //random until result is different
            {
                tmp = Random.Range(-5, 5);
            }
            ln.Add("x = " + a + ", " + (b + tmp)); //second answer

            if (_AnswerButtonCount > 2)
            {
                while (ln.Contains("x = " + (a + tmp) + ", " + (b * -1)) || ln.Contains("x = " + (b * -1) + ", " + (a + tmp))) //random for 3th answer if need be
                {
                    tmp = Random.Range(-5, 5);
                }
                ln.Add("x = " + (a + tmp) + ", " + (b * -1));//3th answer

                if (_AnswerButtonCount > 3)
                {
                    while (ln.Contains("x = " + (a * -1) + ", " + (b * -1)) || ln.Contains("x = " + (b * -1) + ", " + (a * -1))) //random for 4th answer if need be
                    {
                        // This loop changes b itself, so later distractors are built from the new
                        // b.
                        b = Random.Range(-15, 15); //notice iam using other range wenn randomng this time
                    }
                    ln.Add("x = " + (a * -1) + ", " + (b * -1)); //4th answer

                    if (_AnswerButtonCount > 4)
                    {
                        while (ln.Contains("x = " + (a * -1) + ", " + b) || ln.Contains("x = " + b + ", " + (a * -1))) //random for 5th answer if need be
                        {
                            a = Random.Range(-15, 15);  //notice iam using other range wenn randomng this time
                        }
                        ln.Add("x = " + (a * -1) + ", " + b); //5th answer
                    }
                }
            }

            // Each label takes a random remaining entry from the list, which shuffles where the
            // correct answer appears.
            for (int i = 0; i < MenuController.LaunchMenuController.AnswerButtons.Count; i++)
            {
                if (i < _AnswerButtonCount)
                {
                    MenuController.LaunchMenuController.AnswerButtons[i].GetComponent<UILabel>().text = FillUILabelAnswer(ln);
                }
            }

            //then lets print the question
            string part2 = whole >= 0 ? "+" + (whole) + "x" : (whole) + "x";
            // A negative number already has its minus sign, so only positive numbers get a "+"
            // added.
            part2 += powerVal >= 0 ? "+" + powerVal : string.Empty + powerVal;//so the minus sign are shown
            
            return "x[sup]2[/sup]" + part2;
        }

        /// <summary>
        /// Gets an answer from the equation answers Pool, shrinking the amount of answers in the pool by 1
        /// </summary>
        /// <param name="answers"></param>
        /// <returns></returns>
        private string FillUILabelAnswer(List<string> answers)
        {
            int index = Random.Range(0, answers.Count);
            string answer = answers[index];
            answers.RemoveAt(index);

            return answer;
        }

        private List<RnDQuestion> AnswerKeyToList()
        {
            List<RnDQuestion> questions = new List<RnDQuestion>();

            // Each line of the key is CSV of the form question,4 answers,index. Removing newlines
            // and semicolons and then splitting on carriage returns expects CRLF line endings.
            foreach (string line in ImageAnswerKey.text.Replace("\n", string.Empty).Replace(";", string.Empty).Split('\r'))
            {
                string[] values = line.Split(',');
                string[] questionAnswers = { values[1], values[2], values[3], values[4] };
                questions.Add(new RnDQuestion(values[0], questionAnswers, int.Parse(values[5])));
            }

            return questions;
        }

        public override void ShowQuestion()
        {
            _LaunchControl.QuestionText.gameObject.SetActive(true);

            for (int i = 0; i < _AnswerButtonCount; i++)
            {
                _LaunchControl.AnswerButtons[i].gameObject.SetActive(true);
            }
        }

        public override void SetQuestion()
        {
            _LaunchControl.QuestionText.text = "0 = " + GenerateEquation();
            RemainingChances = _TotalChancesPerQuestion;
        }

        public override void LogAnswer(string answer, bool correct)
        {
            if (_UseImageQuestions)
            {
                IOController.AddEquationToDatabase("QuestionEquations Images Used", EquationImage.spriteName, answer, correct);
            }
            else
            {
                IOController.AddEquationToDatabase("QuestionEquations Images Generated", _LaunchControl.QuestionText.text, answer, correct);
            }
        }

        public override void CheckEquation(GameObject answerLabel)
        {
            if ( _UseImageQuestions)
            {
                IOController.AddEquationToDatabase("QuestionEquations Images Used", EquationImage.spriteName, answerLabel.GetComponent<UILabel>().text, _CorrectAnswer.Equals(answerLabel.GetComponent<UILabel>().text));
            }
            else
            {
                IOController.AddEquationToDatabase("QuestionEquations Images Generated", _LaunchControl.QuestionText.text, answerLabel.GetComponent<UILabel>().text, _CorrectAnswer.Equals(answerLabel.GetComponent<UILabel>().text));
            }
            base.CheckEquation(answerLabel);
        }
    }
}
