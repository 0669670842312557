/*
 * Drives the HUD and controls of a rocket landing game. When enabled, it sets gravity and, if no
 * rocket is assigned, loads a landing prefab from Resources using the static RocketToLand. Each
 * frame, Update copies the rocket's altitude, speed and rotation onto UI widgets and colours the
 * vertical speed readout by landing safety. Button handlers write flags into the rocket's input
 * array or forward toggles, pause and self-destruct.
 */
using UnityEngine;

namespace BrilaRia
{
public class LandingMenuController : MonoBehaviour
{

	[Header ("UI Readouts")]
	[Tooltip ("Reference to Altimeter")]
	public Transform NavBallAltimeter;
	[Tooltip ("References to Velocity Meter")]
	public Transform NavBallMeter;
	[Tooltip ("References to Attitude sphere")]
	public Transform NavBallSphere;
	[Tooltip ("Reference to numeric velocity display")]
	public UILabel VelocityReadout;
	[Tooltip ("Reference to object that displays instructions for the landing game")]
	public Transform Instructions;
	[Tooltip ("Display for distance from target")]
	public UILabel PadDistanceDisplay;
	[Tooltip ("Transform of Object that displays a mockup of distance from ground")]
	public Transform AltitudeMeter;
	[Tooltip ("Warning gameobject holding blinkers and sounds")]
	public GameObject Warning;
	[Tooltip ("SelfDestructButton")]
	public UIEventTrigger SelfDestructButton;
	[Tooltip ("GameObject that will be used to point to where the landing pad is")]
	public GameObject NavArrow;
	[Tooltip ("The object to be landed on")]
	public Transform LandingTarget;

	[Space (20)]
	public UISprite PauseButtonSprite;
	[Header ("Rocket Landing Game")]
	public string DefaultRocketType = "Falcon9";
	[Tooltip ("The object that will be landing")]
	public LandingController Rocket;
	[HideInInspector]
	public static RocketShip RocketToLand;

	/// <summary>
	/// Logs the message, replaces RocketToLand with one built from DefaultRocketType, then reruns
	/// OnEnable so loading is tried again with that rocket.
	/// </summary>
	void Error ( string output)
	{
		Debug.Log (output);
		RocketToLand = new RocketShip (DefaultRocketType);
		OnEnable ();
	}

	void OnEnable ()
	{
		// Physics gravity is global, so it is reset to 9.8 downward on every enable.
		Physics.gravity = new Vector3 (0, -9.8f, 0);

		// Loading happens only when no LandingController was assigned in the Inspector; an
		// assigned one is used as it is.
		if (Rocket == null) {
			if (RocketToLand == null) {
				Error ("No rocket to land!");
				return;
			}
			// Example: if InventoryType prints "Rockets" and SpaceObjectType is "Falcon9", the
			// prefab path is "Rockets/Landing/Falcon9" inside a Resources folder.
			var path = RocketToLand.InventoryType.ToString() + "/Landing/" + RocketToLand.SpaceObjectType;
			var prefab = Resources.Load (path);
			var obj = prefab ? Instantiate (prefab) : null;

			// Resources.Load can return a non-GameObject asset, and only a GameObject can carry
			// the LandingController.
			if (obj && obj is GameObject) {
				Rocket = (obj as GameObject).GetComponent<LandingController> ();
				if (!Rocket) {
					Error ("No " + typeof(LandingController).Name + " on landing rocket prefab '" + path + "'");
					return;
				}
				// Gives the rocket a back-reference to this menu and enables its component so its
				// Unity callbacks run.
				Rocket.LandingMenuController = this;
				Rocket.enabled = true;
			} else {
				Error ("No landing rocket found!");
				return;
			}
		}

	}

	void Update ()
	{
		
		if (Rocket == null || Rocket.RB == null)
			return;
		
		// After an explosion or a success, only the speed fill is emptied; the other readouts keep
		// their last values.
		if (Rocket.IsExploding || Rocket.Succeeded) {
			NavBallMeter.GetComponent<UISprite> ().fillAmount = 0f;
			return;
		}

		NavBallAltimeter.GetComponent<UILabel> ().text = Rocket.Altitude.ToString ();
		// Maps altitude onto the slider range 0.01 to 0.98: zero altitude gives 0.01, MaxAltitude
		// gives 0.98, and half gives 0.495.
		AltitudeMeter.GetComponent<UISlider> ().value = Rocket.Altitude / Rocket.MaxAltitude * 0.97f + 0.01f;
		VelocityReadout.text = Rocket.RB.velocity.y.ToString ("n1") + " m/s";
		// Speed as a fraction of terminal velocity, clamped to 0..1, so 30 m/s against 60 fills
		// half.
		NavBallMeter.GetComponent<UISprite> ().fillAmount = Mathf.Clamp (Mathf.Abs (Rocket.RB.velocity.magnitude / Rocket.TerminalVelocity), 0f, 1f);

		// Red when falling at or above the safe landing speed, green for a descent between that
		// and 1 m/s, black when within 0.1 m/s of still, and yellow for everything else, including
		// a slow descent and any climb.
		if (Rocket.RB.velocity.y <= -Rocket.MaxSafeLandingSpeed) {
			VelocityReadout.gradientTop = Color.red;
			VelocityReadout.gradientBottom = Color.white;
			VelocityReadout.effectColor = Color.red;
		}
		else if (Rocket.RB.velocity.y > -Rocket.MaxSafeLandingSpeed && Rocket.RB.velocity.y < -1f)
		{
			VelocityReadout.gradientTop = Color.green;
			VelocityReadout.gradientBottom = Color.green;
			VelocityReadout.effectColor = Color.black;
		}
		else if (Rocket.RB.velocity.y > -0.1f && Rocket.RB.velocity.y < 0.1f)
		{
			VelocityReadout.gradientTop = Color.black;
			VelocityReadout.gradientBottom = Color.black;
			VelocityReadout.effectColor = Color.white;
			}
		else
		{
			VelocityReadout.gradientTop = Color.yellow;
			VelocityReadout.gradientBottom = Color.yellow;
			VelocityReadout.effectColor = Color.black;
		}

		// The sphere follows the rocket's world rotation, offset by 90 degrees about Y.
		NavBallSphere.localRotation = Rocket.transform.rotation * Quaternion.Euler (0, 90, 0);

	}


	public void MoveLandingInstructions ()
	{
		if (Instructions != null) {
			Instructions.GetComponent<TweenPosition> ().Toggle ();
		}
	}

	/// <summary>
	/// Input slots: 0 tilt right, 1 tilt left, 2 back, 3 forward, 4 main thruster, 5 strafe right,
	/// 6 left, 7 forward, 8 backward.
	/// </summary>
	public void SetTiltLeft (bool value)
	{
		Rocket.InputsBoolArray [1] = value;
	}

	public void SetTiltRight (bool value)
	{
		Rocket.InputsBoolArray [0] = value;
	}

	public void SetTiltForward (bool value)
	{
		Rocket.InputsBoolArray [3] = value;
	}

	public void SetTiltBackward(bool value)
	{
		Rocket.InputsBoolArray[2] = value;
	}

	public void SetStrafeLeft(bool value)
	{
		Rocket.InputsBoolArray[6] = value;
	}
	public void SetStrafeRight(bool value)
	{
		Rocket.InputsBoolArray[5] = value;
	}
	public void SetStrafeForward(bool value)
	{
		Rocket.InputsBoolArray[7] = value;
	}
	public void SetStrafeBackward(bool value)
	{
		Rocket.InputsBoolArray[8] = value;
	}
	public void SetMainThruster (bool value)
	{
		Rocket.InputsBoolArray[4] = value;
	}

	/// <summary>
	/// The value is ignored and each call toggles, so one call must come per press.
	/// </summary>
	public void SetLandingGear (bool value)
	{
		Rocket.ToggleLandingGear ();
	}

	public void SetCamera (bool value)
	{
		Rocket.ToggleCamera ();
	}

	public void SelfDestruct (bool value)
	{
		MenuController.Instance.OpenPopUpMenu (MenuController.YesNoMenu);
		MenuController.YesNoMenu.GetComponentInChildren<YesNoMenuController> ().InitSelfDestruct ();
	}

	public void Pause(bool value)
	{
		// The sprite name holds the pause state, so the graphic swap and TogglePause must stay in
		// step.
		if (PauseButtonSprite.spriteName.Equals("PauseGraphic")) {
			PauseButtonSprite.spriteName = "PlayGraphic";
		}
		else PauseButtonSprite.spriteName = "PauseGraphic";

		MenuController.MainMenuController.TogglePause();
	}

}
}
