/*
 * Collects a star rating and stores it as a high score keyed by the active scene name, then
 * switches to the SolarSystem scene. Start registers each star with its 1-based number, and the
 * score string stays "0" until a star is clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using BrilaRia;

namespace BrilaRia
{
	public class FeedbackMenuController : MonoBehaviour
	{
		#region Fields
		public UIEventTrigger[] Stars;
		public UIEventTrigger SubmitButton;

		string lScore = "0";
		#endregion

		#region Methods

		void Start()
		{
			//Add Triggers to submit menu
			for (int i = 0; i < Stars.Length; i++)
			{
				// Passing i + 1 makes the first star worth 1, so a clicked rating is never "0".
				Stars[i].Add("onClick", this, "ClickStar", i + 1);
			}
			SubmitButton.Add("onClick", this, "SubmitFeedback");
		}

		void ClickStar(int starNumber)
		{
			lScore = starNumber.ToString();
			for (int i = 0; i < Stars.Length; i++)
			{
				if (i < starNumber)
				{
					Stars[i].GetComponent<UIWidget>().color = Color.white;
				}
				else
				{
					// Stars above the chosen one become black with alpha 1/255: nearly
					// transparent, but still enabled.
					Stars[i].GetComponent<UIWidget>().color = new Color(0f, 0f, 0f, 1f / 255f);
				}
			}
		}

		void SubmitFeedback()
		{
			// Submitting before any star is clicked does nothing.
			if (lScore != "0")
			{
				string lSceneName = SceneManager.GetActiveScene().name;
				IOController.AddHighScore("Feedback-" + lSceneName, lScore);
				Camera.main.GetComponent<SceneController>().SwitchSceneName("SolarSystem");
			}
		}

		public void StopGame(string targetSceneName)
		{
			Transform lQuitButton = MenuController.Instance.transform.Find("QuitButton");
			// The quit button's events are cleared only when the target is SolarSystem and the
			// button exists.
			if (targetSceneName == "SolarSystem")
			{
				if (lQuitButton)
				{
					lQuitButton.GetComponent<UIEventTrigger>().DestroyAllEvents();
				}
			}
		}
		#endregion

	}
}
