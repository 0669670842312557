/*
 * Shared answer handling for question types. Subclasses build the question, store the expected
 * string in _CorrectAnswer and log answers, while this base compares submissions, awards points,
 * tracks chances and chooses between launch success, a new question or a crash. Initialize must
 * run first, since it sets the chances and the launch controller the other methods use. Answers
 * arrive either as a string through CheckAnswer or as a clicked label through CheckEquation.
 */
using UnityEngine;

namespace BrilaRia
{
    public abstract class QuestionController
    {
        public enum QuestionTypeEnum
        {
            AddSubstract,
            Question,
            Equation,
            Graph,
            LinearFunction,
        }

        public int AnswerTime = 60;
        public int NumberCorrectRequired = 1;

        public QuestionTypeEnum QuestionType;
        /// <summary>
        /// Initialize overwrites this with _TotalChancesPerQuestion, so the starting value of 1
        /// holds only before that call.
        /// </summary>
        public int RemainingChances = 1;

        public int CumulativeCorrectAnswers = 0;

        protected int _AnswerButtonCount = 5;
        protected string _CorrectAnswer = string.Empty;
        /// <summary>
        /// Any wrong answer clears this and a correct one sets it again, so only a first-try
        /// correct answer raises the count and earns points.
        /// </summary>
        protected bool _IsFirstAnswer = true;
        protected LaunchMenuController _LaunchControl;
        protected int _CorrectChain = 0;
        protected int _TotalChancesPerQuestion = 2;
        protected int _PointsRewardedForSuccess = 1;
        protected int _PointsDeductedForFailure = 0;

        public abstract void SetQuestion();
        public abstract void ShowQuestion();
        public abstract void LogAnswer(string studentAnswer, bool isCorrect);

        public void Initialize()
        {
            RemainingChances = _TotalChancesPerQuestion;
            _LaunchControl = MenuController.LaunchMenuController;
            SetQuestion();
        }
        
        public void CheckAnswer(string answer)
        {
            // Exact, case-sensitive match; the answer is logged before any scoring state changes.
            bool isCorrect = _CorrectAnswer.Equals(answer);
            LogAnswer(answer, isCorrect);

            if (isCorrect)
            {
                CorrectAnswer();
            }
            else
            {
                WrongAnswer();
            }

            _LaunchControl.UpdateLaunchMenuInfo();
        }

        private void CorrectAnswer()
        {
            // With NumberCorrectRequired 1, a first-try correct answer raises the count to 1 and
            // triggers LaunchSuccess; a correct answer after a miss adds nothing, so a new
            // question is set instead.
            if (_IsFirstAnswer)
            {
                CumulativeCorrectAnswers++;
                _CorrectChain++;
                MenuController.MainMenuController.UpdateLaunchDifficulty(_PointsRewardedForSuccess);
                MenuController.MainMenuController.UpdateCredits(_PointsRewardedForSuccess);
            }
            _IsFirstAnswer = true;
            RemainingChances = _TotalChancesPerQuestion;

            MenuController.LaunchMenu.GetComponent<SuccessDisplay>().DisplayRandomMessage(true);
            MenuController.LaunchMenu.GetComponent<SuccessDisplay>().PlayCorrectAnswerSound();
            _LaunchControl.Pads.SaveScratchPad();
            
            if (CheckLevelRequirement())
            {
                _LaunchControl.LaunchSuccess();
            }
            else
            {
                SetQuestion();
            }
        }

        private void WrongAnswer()
        {
            _IsFirstAnswer = false;
            _CorrectChain = 0;
            // With the default two chances, the first miss leaves 1 and the second reaches 0 and
            // starts the crash.
            RemainingChances--;
            // Passes the failure value, which is 0 unless a subclass changes it.
            MenuController.MainMenuController.UpdateLaunchDifficulty(_PointsDeductedForFailure);

            MenuController.LaunchMenu.GetComponent<SuccessDisplay>().DisplayRandomMessage(false);
            MenuController.LaunchMenu.GetComponent<SuccessDisplay>().PlayerIncorrectAnswerSound();

            if (RemainingChances <= 0)
            {
                MenuController.LaunchMenuController.StartCrash();
            }
        }

        public bool CheckLevelRequirement()
        {
            return CumulativeCorrectAnswers >= NumberCorrectRequired;
        }

        public virtual void CheckEquation(GameObject answer)
        {
            if (_CorrectAnswer.Equals(answer.GetComponent<UILabel>().text))
            {
                // This adds to the count only when no chance was used and CorrectAnswer will not
                // add it, so a first-try answer counts once.
                if (RemainingChances == _TotalChancesPerQuestion && !_IsFirstAnswer)
                {
                    CumulativeCorrectAnswers++;
                }
                RemainingChances = _TotalChancesPerQuestion;
                CorrectAnswer();
            }
            else if (RemainingChances > 1)
            {
                // With two chances the first miss takes this branch and the second miss falls
                // through to the next one.
                WrongAnswer();
            }
            else if (RemainingChances <= 1)
            {
                // WrongAnswer already calls StartCrash once chances reach 0; this branch also
                // marks the rocket in the current scene as crashing and hides the launch controls.
                // Unlike CheckAnswer, this path neither logs nor refreshes the launch menu info.
                WrongAnswer();
                if (MenuController.InLaunchScene)
                {
                    _LaunchControl.RocketOnPad.RocketStatus = RocketLaunchController.RocketStatusEnum.Crashing;
                }
                else
                {
                    _LaunchControl.RocketInSpace.RocketStatus = RocketSolarSystemController.RocketStatusEnum.Crashing;
                    _LaunchControl.RocketInSpace.Crashing = true;
                }
                _LaunchControl.SetLaunchControlsVisability(false);
            }
        }
    }
}
