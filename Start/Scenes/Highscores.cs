// The high-score table the HUD's reputation button opens (HighscoreMenu): two tables of names and
// scores, each with its title, that the left and right arrows page through, and a close button.
using UnityEngine;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        static partial void SolarSystemHighscores(Transform menus)
        {
            HighscoreMenu(menus);
        }

        /// <summary>
        /// HighscoreMenu with its HighScoreMenuController: per table a title, a names and a scores
        /// label, which each page refills from the service; the arrows and the close button.
        /// </summary>
        private static void HighscoreMenu(Transform menus)
        {
            GameObject menu = Menu("HighscoreMenu", menus, typeof(HighScoreMenuController));
            HighScoreMenuController controller = menu.GetComponent<HighScoreMenuController>();
            Transform t = menu.transform;
            controller.HighScore1Label = Label("HighScore1Label", t);
            controller.HighScore1Names = Label("HighScore1Names", t);
            controller.HighScore1Scores = Label("HighScore1Scores", t);
            controller.HighScore2Label = Label("HighScore2Label", t);
            controller.HighScore2Names = Label("HighScore2Names", t);
            controller.HighScore2Scores = Label("HighScore2Scores", t);
            // The tables side by side: the first left, the second right; each title over its columns.
            for (int i = 0; i < 6; i++)
            {
                t.GetChild(i).localPosition = new Vector3((i < 3 ? -3f : 3f) + (i % 3 == 2 ? 1.5f : 0f), i % 3 == 0 ? 3f : 0f, 0f);
            }
            controller.LeftButton = Trigger("LeftButton", t);
            controller.LeftButton.transform.localPosition = new Vector3(-5f, -3.5f, 0f);
            controller.RightButton = Trigger("RightButton", t);
            controller.RightButton.transform.localPosition = new Vector3(5f, -3.5f, 0f);
            controller.HighScoresCloseButton = Trigger("CloseButton", t);
            controller.HighScoresCloseButton.transform.localPosition = new Vector3(5f, 3.5f, 0f);
        }
    }
}
