/*
 * Sets up multiple-choice linear equations of the form ax ± c = b whose solution x is a whole
 * number, and fills the answer buttons. The constructor sets the ranges, button count, answer time
 * and chances from the player's launch difficulty. SetQuestion then writes the equation to the
 * question text and puts the true "x = n" on one randomly chosen button. It fills the other
 * buttons with distinct fake values. The correct label must be written before any fake is made,
 * because FakeAnswer rejects values already shown on a button.
 */
using UnityEngine;
namespace BrilaRia
{
    public class QuestionLinearFunction : QuestionController
    {
        /// <summary>
        /// Each range is stored as (min, max), and its parts are read as inclusive integer bounds
        /// once cast.
        /// </summary>
        private Vector2 _CoefficientRange = new Vector2(-10f, 10f);
        private Vector2 _ConstantRange = new Vector2(-10f, 10f);
        private Vector2 _FakeVariance = new Vector2(-5f, 5f);
        private Vector2 _XValueRange = new Vector2(-5f, 5f);

        public QuestionLinearFunction()
        {
            _CoefficientRange = new Vector2(Mathf.Floor(_CoefficientRange.x), Mathf.Floor(_CoefficientRange.y));
            _XValueRange = new Vector2(Mathf.Floor(_XValueRange.x), Mathf.Floor(_XValueRange.y));
            _ConstantRange = new Vector2(Mathf.Floor(_ConstantRange.x), Mathf.Floor(_ConstantRange.y));
            _FakeVariance = new Vector2(Mathf.Floor(_FakeVariance.x), Mathf.Floor(_FakeVariance.y));
            // Difficulty
            if (IOController.Player.LaunchDifficulty < 10)
            {
                // Below difficulty 10 the coefficient and constant shrink to -3..3, four buttons
                // are used and 60 seconds are given.
                _CoefficientRange = new Vector2(-3, 3);
                _ConstantRange = new Vector2(-3, 3);
                _AnswerButtonCount = 4;
                AnswerTime = 60;
            }
            else if (IOController.Player.LaunchDifficulty < 20)
            {
                // From difficulty 10 to 19 the player gets 50 seconds and a single chance per
                // question.
                AnswerTime = 50;
                _TotalChancesPerQuestion = 1;
            }
            else
            {
                // From difficulty 20 up the player gets 40 seconds and one chance, and fakes are
                // drawn only from -3..3.
                AnswerTime = 40;
                _TotalChancesPerQuestion = 1;
                _FakeVariance = new Vector2(-3f, 3f);
            }
            NumberCorrectRequired = 2;
            _PointsDeductedForFailure = -1;
            _PointsRewardedForSuccess = 2;
            QuestionType = QuestionTypeEnum.LinearFunction;
        }

        public override void SetQuestion()
        {
            // Get a random number for the location of the answer
            int lAnswerLocationNumber = Random.Range(0, _AnswerButtonCount);
            // Generate the question the player is to answer
            _CorrectAnswer = GenerateQuestionAndAnswer();
            // Put the right answer onto the chosen answer button
            _LaunchControl.AnswerButtons[lAnswerLocationNumber].GetComponent<UILabel>().text = _CorrectAnswer;
            // Generate the other, wrong answers
            for(int i = 0; i < _AnswerButtonCount; ++i)
            {
                // The chosen slot keeps the correct label, and every other slot below
                // _AnswerButtonCount gets a fake.
                if (i == lAnswerLocationNumber)
                    continue;
                string lAnswer = FakeAnswer();
                _LaunchControl.AnswerButtons[i].GetComponent<UILabel>().text = "x = " + lAnswer;
            }
        }

        private string GenerateQuestionAndAnswer()
        {
            // Integer Random.Range excludes the upper bound, so the +1 makes each range inclusive:
            // -5..5 gives 11 possible x values.
            int lAnswer = Random.Range((int)_XValueRange.x, (int)_XValueRange.y + 1);
            int lConstant = Random.Range((int)_ConstantRange.x, (int)_ConstantRange.y + 1);
            int lVariableCoefficient = Random.Range((int)_CoefficientRange.x, (int)_CoefficientRange.y + 1);
            // A zero coefficient would remove x from the equation, so it is redrawn; the
            // coefficient range must hold a non-zero value or this loop never ends.
            while(lVariableCoefficient == 0)
            {
                lVariableCoefficient = Random.Range((int)_CoefficientRange.x, (int)_CoefficientRange.y + 1); // In case the coefficient is 0, have another go till we get a number other than 0
            }
            // A coefficient of 1 or -1 is shown as x or -x rather than 1x.
            if(lVariableCoefficient == 1)
            {
                _LaunchControl.QuestionText.text = "x ";
            }
            else if(lVariableCoefficient == -1)
            {
                _LaunchControl.QuestionText.text = "-x ";
            }
            else
            {
                _LaunchControl.QuestionText.text = lVariableCoefficient + "x ";
            }
            // The sign is written on its own and the constant as its absolute value, so c = -4
            // appears as "- 4" and c = 0 appears as "+ 0".
            _LaunchControl.QuestionText.text += lConstant >= 0 ? "+ " : "- ";
            // The right-hand side is computed from the chosen x, so that x is always the solution:
            // a = 3, x = 2, c = -4 gives 3*2 - 4 = 2 and the text "3x - 4 = 2".
            int lBigNumber = (lVariableCoefficient * lAnswer) + lConstant;
            _LaunchControl.QuestionText.text += Mathf.Abs(lConstant) + " = " + lBigNumber;
            return "x = " + lAnswer;
        }

        private string FakeAnswer()
        {
            bool lChecking;
            int lAns;
            do
            {
                lChecking = false;
                // Draws from _FakeVariance inclusive and retries while any answer button already
                // reads "x = " plus the value, including buttons not yet refilled this round; this
                // stops a fake from repeating the correct answer or an earlier fake.
                lAns = Random.Range((int)_FakeVariance.x, (int)_FakeVariance.y + 1);
                foreach(UIEventTrigger trig in _LaunchControl.AnswerButtons)
                {
                    if (trig.GetComponent<UILabel>().text != "x = " + lAns)
                        continue;
                    lChecking = true;
                    break;
                }
            } while (lChecking);
            return lAns.ToString();
        }

        public override void ShowQuestion()
        {
            // Only the first _AnswerButtonCount buttons are activated, matching the ones
            // SetQuestion filled.
            _LaunchControl.QuestionText.gameObject.SetActive(true);
            for(int i = 0; i < _AnswerButtonCount; ++i)
                _LaunchControl.AnswerButtons[i].gameObject.SetActive(true);
        }

        public override void LogAnswer(string answer, bool correct)
        {
            // Stores the equation as shown on screen, with the given answer and whether it was
            // right.
            IOController.AddEquationToDatabase("LinearFunction", _LaunchControl.QuestionText.text, answer, correct);
        }

    }
}
