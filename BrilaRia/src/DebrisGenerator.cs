/*
 * Runs the space-debris minigame loop. On first play it records the dialog event and starts the
 * intro movie, and it hides its renderer and HUD while any movie plays. Otherwise it spawns a
 * debris prefab every GenerationWait seconds, shortens that wait every IncreaseDifficultyRate
 * seconds, and adds one score point per frame. ISS reads the score through GetScore when the game
 * ends.
 */
using UnityEngine;

using BrilaRia;

public class DebrisGenerator : MonoBehaviour
{
	public GameObject AnimatedDebrisSpritePrefab;

	public GameObject Background;

	public GameObject PowerBarFill;

	public GameObject PowerBarBackground;

    public UILabel Score;

	public UIEventTrigger QuitButton;

	[Header("Wait time before debris generated in seconds")]
	public float GenerationWait = 3;
	[Header("Number of seconds before difficulty goes harder")]
	public float IncreaseDifficultyRate = 5;
	[Header("Amount to decrease GenerationWait by")]
	public float IncreaseDifficultyAmount = 0.15f;

	float _Score = 0;

	float _LastDebrisCreated;
	float _LastDifficultyIncrease;

	void Start () 
	{
		_LastDebrisCreated = Time.time;
		_LastDifficultyIncrease = Time.time;

		MenuController.YesNoMenu.GetComponent<YesNoMenuController>().InitYesNoMenu("SolarSystem");

		QuitButton.Add("onClick", MenuController.Instance, "OpenPopUpMenu", MenuController.YesNoMenu);
    }
	
	void Update () 
	{
		// While the feedback submenu is open, Update returns early, which freezes spawning and
		// scoring.
		if(MenuController.CurrentSubMenu && MenuController.CurrentSubMenu == MenuController.FeedbackMenu)
			return;

		// First time playing this minigame, we will play the movie and disable the interface 
		if(!IOController.Player.PreviousEvents.Contains(Enumerations.EventType.SpaceDebrisLaser) && !Camera.main.GetComponent<BrilaRia.SceneController>().MoviePlaying)
		{
			IOController.Player.CurrentDialog = Enumerations.EventType.SpaceDebrisLaser;
			Camera.main.GetComponent<SceneController>().PlayMovieUMP();
		}

		if(Camera.main.GetComponent<SceneController>().MoviePlaying)
		{
			GetComponent<MeshRenderer>().enabled = false;
			Background.SetActive(false);
			PowerBarFill.SetActive(false);
			Score.gameObject.SetActive(false);
			PowerBarBackground.SetActive(false);
			QuitButton.gameObject.SetActive(false);
			return;
		}
		GetComponent<MeshRenderer>().enabled = true;
		Background.SetActive(true);
		PowerBarFill.SetActive(true);
		Score.gameObject.SetActive(true);
		PowerBarBackground.SetActive(true);
		QuitButton.gameObject.SetActive(true);

		// With GenerationWait at 3, a debris spawns once more than 3 seconds have passed. The
		// timer resets to the current time instead of adding the wait, so leftover frame time is
		// dropped.
		if (Time.time - _LastDebrisCreated > GenerationWait)
		{
			GameObject n_Debris = Instantiate(AnimatedDebrisSpritePrefab);

			_LastDebrisCreated = Time.time;
		}

		if(Time.time - _LastDifficultyIncrease > IncreaseDifficultyRate)
		{
			// The guard keeps the wait positive. Starting from 3, it drops by 0.15 each step and
			// stops once it is no longer above 0.15.
			if(GenerationWait > IncreaseDifficultyAmount)
				GenerationWait -= IncreaseDifficultyAmount;

			_LastDifficultyIncrease = Time.time;
		}

		// The score grows once per frame, so it depends on frame rate. GetScore returns it as a
		// string, which ISS parses back into a number.
		_Score += 1;
		Score.text = "Score: " + _Score;
    }

	public string GetScore()
	{
		return _Score.ToString();
	}
}
