/*
 * Shows two leaderboards at a time across three pages, with left and right buttons that wrap
 * around. Start binds the buttons, and ChangeScores keeps the page index within 0.._MaxScores.
 * ShowHighScores then sets both headings and asks DatabaseController to fill the matching name and
 * score labels.
 */
using UnityEngine;
using BrilaRia;

namespace BrilaRia
{
	public class HighScoreMenuController : MonoBehaviour
	{
		#region Fields

		public UIEventTrigger RightButton;
		public UIEventTrigger LeftButton;
		public UIEventTrigger HighScoresCloseButton;
		public UILabel HighScore1Label;
		public UILabel HighScore1Names;
		public UILabel HighScore1Scores;
		public UILabel HighScore2Label;
		public UILabel HighScore2Names;
		public UILabel HighScore2Scores;
		/// <summary>
		/// Starts at page 0. Start does not call ShowHighScores, so the labels are filled only
		/// after a button click.
		/// </summary>
		int _CurrentScores;
		/// <summary>
		/// This is the highest page index, not a count. Pages 0, 1 and 2 match the cases in
		/// ShowHighScores.
		/// </summary>
		int _MaxScores = 2;
		#endregion

		#region Methods
		void Start()
		{
			HighScoresCloseButton.Add("onClick", MenuController.Instance, "CloseMenu", gameObject);
			RightButton.Add("onClick", this, "ChangeScores", 1);
			LeftButton.Add("onClick", this, "ChangeScores", -1);
		}

		public void ChangeScores(int direction)
		{
			// Wraps both ways. From 0, a direction of -1 gives -1, which becomes 2. From 2, a
			// direction of +1 gives 3, which becomes 0.
			_CurrentScores += direction;
			if (_CurrentScores < 0)
			{
				_CurrentScores = _MaxScores;
			}
			if (_CurrentScores > _MaxScores)
			{
				_CurrentScores = 0;
			}
			ShowHighScores(_CurrentScores);
		}

		public void ShowHighScores(int scores)
		{
			switch (scores)
			{
				case 0:
					HighScore1Label.text = "Credits";
					// Page 0 reads player stats through GetPlayerScores. Pages 1 and 2 read
					// per-game tables through GetHighScores.
					DatabaseController.Instance.GetPlayerScores("Credits", HighScore1Names, HighScore1Scores, false);
					HighScore2Label.text = "Reputation";
					DatabaseController.Instance.GetPlayerScores("Reputation", HighScore2Names, HighScore2Scores, false);
					break;
				case 1:
					HighScore1Label.text = "Space Laser";
					DatabaseController.Instance.GetHighScores("SpaceDebris", HighScore1Names, HighScore1Scores, false, false);
					HighScore2Label.text = "Math Timed Test";
					// Only the timed test passes true as the fourth argument of GetHighScores.
					DatabaseController.Instance.GetHighScores("RnDTimedTest", HighScore2Names, HighScore2Scores, true, false);
					break;
				case 2:
					HighScore1Label.text = "Asteroid Racer 2D";
					DatabaseController.Instance.GetHighScores("SupaFly-3rdPerson", HighScore1Names, HighScore1Scores, false, false);
					HighScore2Label.text = "Asteroid Racer 3D";
					DatabaseController.Instance.GetHighScores("SupaFly-1stPerson", HighScore2Names, HighScore2Scores, false, false);
					break;
				// Any other index leaves the labels as they were.
				default:
					break;
			}
		}
		#endregion
	}
}
