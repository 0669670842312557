/*
 * Holds one timed test item on a UI object: its index, the expected answer and a click event.
 * Question and UserAnswer read and write the two NGUI labels' text directly.
 */
using UnityEngine;

namespace BrilaRia.RnD
{
    public class TimedTestQuestion : MonoBehaviour
    {
        public int QuestionIndex;
        public string ActualAnswer;
        public UnityEngine.Events.UnityEvent onClick;

        [SerializeField]
        UILabel AnswerLabel;
        [SerializeField]
        UILabel QuestionLabel;

        public string Question { get { return QuestionLabel.text; } set { QuestionLabel.text = value; } }
        public string UserAnswer { get { return AnswerLabel.text; } set { AnswerLabel.text = value; } }
    }
}
