/*
 * Wires R&D lesson buttons to scene switches in Start. Each wired button calls the main camera's
 * SceneController.SwitchSceneName with a fixed scene name, and MarsRoverButton and
 * SpaceportAmericaButton get no handler. GenerateRnD reads the clicked button's label text and
 * matches it against eight lesson titles.
 */
using UnityEngine;

namespace BrilaRia
{
    /// <summary>
    /// Controls lessons in R&amp;D menu
    /// </summary>
    public class RnDMenuController : MonoBehaviour
    {
        public UIEventTrigger TriviaQuizButton;
        public UIEventTrigger MarsRoverButton;
        public UIEventTrigger LunarSurfaceButton;
        public UIEventTrigger AsteroidRacerButton;
        public UIEventTrigger TimedTestButton;
        // Phase II
        public UIEventTrigger SpaceDebrisButton;
        public UIEventTrigger SpaceportAmericaButton;
        public UIEventTrigger SpaceballStadiumButton;

        void Start()
        {
            // Scene names need not match button titles; for example, the Timed Test button loads
            // "RnDTimedTest".
            TriviaQuizButton.Add("onClick", Camera.main.GetComponent<SceneController>(), "SwitchSceneName", "TriviaQuiz");

            LunarSurfaceButton.Add("onClick", Camera.main.GetComponent<SceneController>(), "SwitchSceneName", "LunarSurface");
            AsteroidRacerButton.Add("onClick", Camera.main.GetComponent<SceneController>(), "SwitchSceneName", "AsteroidRacer");
            TimedTestButton.Add("onClick", Camera.main.GetComponent<SceneController>(), "SwitchSceneName", "RnDTimedTest");

            // Phase II
            SpaceDebrisButton.Add("onClick", Camera.main.GetComponent<SceneController>(), "SwitchSceneName", "SpaceDebris");
            SpaceballStadiumButton.Add("onClick", Camera.main.GetComponent<SceneController>(), "SwitchSceneName", "SpaceballStadium");

        }

        void LoadRnD(string rnd)
        {
        }

        /// <summary>
        /// Handles a clicked R&amp;D game button
        /// </summary>
        /// <param name="rnDButton">Clicked game button</param>
        public void GenerateRnD(GameObject rnDButton)
        {

            // The UILabel must sit on the button object itself, because GetComponent does not
            // search children. Text that matches no case leaves the switch without any action.
            switch (rnDButton.GetComponent<UILabel>().text)
            {

                case "Space Trivia":

                    break;
                case "Mars Rover":

                    break;
                case "Lunar Surface":

                    break;
                case "Timed Test":

                    break;
                case "Asteroid Racer":

                    break;
                case "Space Debris":

                    break;
                case "Spaceport America":

                    break;
                case "Spaceball Stadium":
                    break;

            }
        }
    }
}
