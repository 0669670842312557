/*
 * Holds a multiple-choice question reference, exactly four answer options and the number of the
 * correct answer. The default constructor fills placeholders, while the other copies the first
 * four entries of options, which must hold at least four.
 */
using UnityEngine;

namespace BrilaRia
{
    public class RnDQuestion
    {
        public string QuestionReference;
        public int CorrectAnswer;
        public string[] AnswerOptions = new string[4];

        public RnDQuestion()
        {
            QuestionReference = "L01Q01";
            for(int i = 0; i < 4; i++)
            {
                AnswerOptions[i] = "Option " + i;
            }
            CorrectAnswer = 1;
        }

        public RnDQuestion(string questionNumber, string[] options, int correctAnswer)
        {
            QuestionReference = questionNumber;
            for(int i = 0; i < 4; i++)
            {
                AnswerOptions[i] = options[i];
            }
            CorrectAnswer = correctAnswer;
        }

    }
}
