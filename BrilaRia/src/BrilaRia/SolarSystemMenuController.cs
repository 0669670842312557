/*
 * Drives the solar-system menu: planet icon buttons that move the camera or open sub-menus, the
 * drawing of orbit lines as ellipses with a gap around each body, the fading of those lines, and
 * animated scaling of orbit radii. Start wires each button and collects the planetary objects and
 * orbit LineRenderers under MenuController.Instance.SolarSystem into the two lists. All later
 * methods work from those lists. ExpandOrbits, ContractOrbits and IOrbitRadiusChange start
 * OrbitRadiusChange, which redraws the lines once at the target scale and then animates the object
 * radii. _OrbitExpanded and _FinishedExpanding report that state to callers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace BrilaRia
	{
	public class SolarSystemMenuController : MonoBehaviour
		{
		/// <summary>
		/// Links one menu button to the scene object it targets; Name also selects the special menu
		/// behaviour in IconClicked and ResetIcons.
		/// </summary>
		[Serializable]
		public struct PlanetIconConnector
			{
			public string Name;
			public string SpriteName;
			public Transform Target;
			public UIEventTrigger Button;
			}

		/// <summary>
		/// Set only at the end of OrbitLineFader; true after a fade-out has finished and false
		/// after a restore.
		/// </summary>
		private bool _OrbitLinesGone;
		/// <summary>
		/// Set at the start of OrbitRadiusChange, so it reports the requested state while the
		/// animation is still running.
		/// </summary>
		private bool _OrbitExpanded;

		private CameraController _CameraController;
		public PlanetIconConnector[] Buttons;
		private List<GameObject> _PlanetaryObjects = new List<GameObject>();
		private List<LineRenderer> _OrbitLines = new List<LineRenderer>();

		/// <summary>
		/// False while OrbitRadiusChange runs; starts true because nothing is animating before the
		/// first change.
		/// </summary>
		private bool _FinishedExpanding = true;

		[HideInInspector]
		public bool MovingFromStart;

		public bool IsOrbitExpanded
			{
			get
				{
				return _OrbitExpanded;
				}
			}

		public bool OrbitsFinishedExpanding
			{
			get
				{
				return _FinishedExpanding;
				}
			}

		/// <summary>
		/// Any exception stops the rest of setup and is only logged, so a failure in the button
		/// loop also leaves the orbit lists empty and the lines undrawn.
		/// </summary>
		void Start ()
			{
			try
				{
				_CameraController = Camera.main.GetComponent<CameraController>();

				for (int b = 0; b < Buttons.Length; b++)
					{
					// PlanetIconConnector is a struct, so this is a copy; a Target found below is
					// stored only in this copy and in the click handler, not back in Buttons.
					PlanetIconConnector lConnector = Buttons [b];

					if (lConnector.Target == null && lConnector.Button == null)
						{
						Debug.LogError("SolarSystemButton not setup!");
						continue;
						}

					lConnector.Button.Add ("onHoverOver", MenuController.Instance, "SelectIcon", lConnector.Button);
					lConnector.Button.Add ("onHoverOut", MenuController.Instance, "DeselectIcon", lConnector.Button);

					// Preassigned Objects
					// Find Object if not predefined
					if (lConnector.Target == null)
						{
						// Only connectors that had no Target assigned get one looked up here, by
						// Name.
						lConnector.Target = SolarSystemController.GetPlanet (lConnector.Name);
						}
					// Only log an error if the object is not also missing the associated Button
					// Handles Starship and Rocket objects not being spawned yet
					if (lConnector.Target == null && lConnector.Button != null)
						{
						Debug.LogError ("Could not find target for SolarSystemMenu button", lConnector.Button);
						continue;
						}

					// Clearing first leaves IconClicked as the only click handler, with the
					// resolved connector as its argument.
					lConnector.Button.onClick.Clear ();
					lConnector.Button.Add ("onClick", this, "IconClicked", lConnector);
					}

				// Get Planetary Objects and OrbitLines
				//ONLY want to do this if we are in the solarsystem
				if (MenuController.InSolarSystem)
					{
					// Children not named "Moons" are stored directly; the "Moons" child's own
					// children are stored one by one instead, so moons are animated like planets.
					for (int lPlanetCount = 0; lPlanetCount < MenuController.Instance.SolarSystem.childCount; lPlanetCount++)
						{
						Transform lPlanet = MenuController.Instance.SolarSystem.GetChild (lPlanetCount);

						if (!lPlanet.name.Contains ("Moons"))
							{
							_PlanetaryObjects.Add (lPlanet.gameObject);
							}

						// Add Planetary Orbit Lines to maintain on distance slider change
						// Assuming always going to have line renderer attached if given orbit line
						switch (lPlanet.name)
							{
							case "Mercury":
							case "Venus":
							case "Earth":
							case "Mars":
							case "Ceres":
							case "Jupiter":
							case "Saturn":
							case "Uranus":
							case "Neptune":
								// The switch assumes each listed planet has a LineRenderer; if it
								// does not, a null is added and later loops over _OrbitLines fail
								// on it.
								_OrbitLines.Add (lPlanet.gameObject.GetComponent<LineRenderer> ());
								break;
							case "Moons":
								for (int lMoonCount = 0; lMoonCount < lPlanet.childCount; lMoonCount++)
									{
									_PlanetaryObjects.Add (lPlanet.GetChild (lMoonCount).gameObject);
									}
								break;
							}
						}
					}

				// Set before the first redraw; OrbitRadiusChange recomputes it when it finishes.
				MovingFromStart = true;
				// A multiple of 1 draws each line at its orbit's current radius.
				RedrawOrbitLines (_OrbitLines.ToArray (), 1f);
				}
			catch (Exception lException)
				{
				Debug.LogError (lException.ToString ());
				}
			}

		/// <summary>
		/// The first click on an icon moves the camera to its target; a second click while that
		/// target is already selected opens the Earth country menu or the gas giant's moon menu.
		/// Other names do nothing on a second click.
		/// </summary>
		void IconClicked (PlanetIconConnector connector)
			{
			if (_CameraController.Target == connector.Target)
				{
				switch (connector.Name)
					{
					case "Earth":
						MenuController.Instance.OpenMenu (MenuController.CountryMenu);
						break;
					case "Saturn":
					case "Neptune":
					case "Uranus":
					case "Jupiter":
						MenuController.Instance.OpenMenu (MenuController.MoonMenu);
						MenuController.MoonMenuController.SetMoonMenuActive (connector.Name);
						break;
					}
				}
			else
				{
				_CameraController.SetTarget (connector.Target, false);
				// Called after retargeting so the newly targeted icon shows its second-click
				// action.
				ResetIcons ();
				}
			}

		/// <summary>
		/// The icon matching the camera target's name gets an action label and sprite ("Earth
		/// Countries" with "Building", or "&lt;Name&gt; Moons" with "DeepSpace"). A targeted icon
		/// with any other name is left as it is. Every other icon gets back its Name and
		/// SpriteName.
		/// </summary>
		public void ResetIcons ()
			{
			for (int lConnectorLoop = 0; lConnectorLoop < Buttons.Length; lConnectorLoop++)
				{
				PlanetIconConnector lConnector = Buttons [lConnectorLoop];

				if (_CameraController != null && _CameraController.Target != null && lConnector.Name.Equals (_CameraController.Target.name))
					{
					switch (lConnector.Name)
						{
						case "Earth":
							lConnector.Button.GetComponentInChildren<UILabel> ().text = lConnector.Name + " Countries";
							lConnector.Button.GetComponent<UISprite> ().spriteName = "Building";
							lConnector.Button.GetComponent<UIButton> ().normalSprite = "Building";
							break;
						case "Saturn":
						case "Neptune":
						case "Uranus":
						case "Jupiter":
							lConnector.Button.GetComponentInChildren<UILabel> ().text = lConnector.Name + " Moons";
							lConnector.Button.GetComponent<UISprite> ().spriteName = "DeepSpace";
							lConnector.Button.GetComponent<UIButton> ().normalSprite = "DeepSpace";
							break;
						}
					}
				else
					{
					lConnector.Button.GetComponentInChildren<UILabel> ().text = lConnector.Name;
					lConnector.Button.GetComponent<UISprite> ().spriteName = lConnector.SpriteName;
					lConnector.Button.GetComponent<UIButton> ().normalSprite = lConnector.SpriteName;
					}
				}
			}

		/// <summary>
		/// Fades only when the camera is away from the Sun and the lines are still showing;
		/// RestoreOrbitLines is the reverse check.
		/// </summary>
		public void FadeOrbitLines ()
			{
			if (!_CameraController.Target.name.Contains ("Sun") && !_OrbitLinesGone)
				{
				StartCoroutine (OrbitLineFader ());
				}
			}

		public void RestoreOrbitLines ()
			{
			if (_OrbitLinesGone && Camera.main.GetComponent<CameraController> ().Target.name.Contains ("Sun"))
				{
				StartCoroutine (OrbitLineFader (true));
				}
			}

		// Redraw orbit lines based on distance radius ratio
		public void RedrawOrbitLines (LineRenderer[] orbitLine, float radiusMultiple)
			{
			// For each line, draws an ellipse of the orbit's Radius times radiusMultiple and
			// leaves out an arc centred on StartingAngle, where the body sits, so the line stops
			// at a sphere three times the body's radius.
			int lSegmentCount = 0;
			for (int lPlanetCounter = 0; lPlanetCounter < orbitLine.Length; lPlanetCounter++)
				{
				SgtSimpleOrbit lPlanetOrbit = orbitLine [lPlanetCounter].GetComponent<SgtSimpleOrbit> ();

				SGT_Planet lPlanetScript = orbitLine [lPlanetCounter].GetComponent<SGT_Planet> ();
				SGT_GasGiant lGasGiantScript = orbitLine [lPlanetCounter].GetComponent<SGT_GasGiant> ();

				float lAtmosphereRadius = 0f;

				if (lPlanetScript != null)
					{
					// Rocky planets use SurfaceRadius and gas giants AtmosphereRadius, each times
					// 3, as the radius of the gap sphere.
					lAtmosphereRadius = lPlanetScript.SurfaceRadius * 3f;
					}
				else if (lGasGiantScript != null)
					{
					lAtmosphereRadius = lGasGiantScript.AtmosphereRadius * 3f;
					}
				else
					{
					SpaceObjectComponent lMoonScript = orbitLine [lPlanetCounter].GetComponent<SpaceObjectComponent> ();

					lAtmosphereRadius = (float)lMoonScript.SpaceObjectXML.Length / 2f;
					}

				int lSegmentLimit = 120;
				// Number chosen to double the default amount in Earth/Mars Orbit
				int lRadiusLimiter = 380;

				// Uses one segment per 380 units of radius, with at least 120. A radius of 100000
				// gives 263 segments; 20000 gives 53, which is raised to 120.
				lSegmentCount = Mathf.RoundToInt (lPlanetOrbit.Radius / lRadiusLimiter) < lSegmentLimit ? lSegmentLimit : Mathf.RoundToInt (lPlanetOrbit.Radius / lRadiusLimiter);

				// Spherecast intersection
				float lIntersectionAngle = Mathf.Asin (lAtmosphereRadius / (lPlanetOrbit.Radius * radiusMultiple));
				// Converts the half-angle to whole segments, clamped to 1..count-1. With 120
				// segments each step is about 0.0524 rad, so an angle of 0.1 gives floor(1.91) = 1
				// segment removed from each side.
				int lIgnoredSegments = Mathf.Clamp (Mathf.FloorToInt (lIntersectionAngle / (1f / lSegmentCount * Mathf.PI * 2f)), 1, lSegmentCount - 1);

				// Example: 120 segments with 1 ignored per side gives 118 points.
				orbitLine [lPlanetCounter].positionCount = lSegmentCount - (2 * lIgnoredSegments);

				float lActualRadius = lPlanetOrbit.Radius * radiusMultiple;
				// Minor axis shrinks by Oblateness, e.g. 0.1 gives 90% of the major radius.
				float lActualRadiusMinor = lPlanetOrbit.Radius * radiusMultiple * (1 - lPlanetOrbit.Oblateness);

				Vector3 lCenterPos = lPlanetOrbit.Center == null ? Vector3.zero : lPlanetOrbit.Center.position;

				// Tilts the orbit plane by Inclination about the X axis when InclinePlane is X,
				// otherwise about the Z axis.
				Quaternion lRotation = lPlanetOrbit.InclinePlane == SgtSimpleOrbit.InclinePlaneEnum.X ? Quaternion.AngleAxis (lPlanetOrbit.Inclination, Vector3.right) : Quaternion.AngleAxis (lPlanetOrbit.Inclination, Vector3.forward);
				for (int lSegmentPointCount = 0; lSegmentPointCount <= lSegmentCount - (lIgnoredSegments * 2) - 1; lSegmentPointCount++)
					{
					float lPlanetPositionRad;
					// The first and last points sit exactly at the gap's edge angles, so the line
					// meets the gap sphere rather than ending on the nearest grid step.
					if (lSegmentPointCount == 0 || lSegmentPointCount == lSegmentCount - ((lIgnoredSegments * 2) + 1))
						{
						lPlanetPositionRad = lSegmentPointCount == 0 ? lIntersectionAngle + lPlanetOrbit.StartingAngle : (2f * Mathf.PI) - lIntersectionAngle + lPlanetOrbit.StartingAngle;
						}
					else
						{
						// Interior points lie on the regular segment grid, shifted past the
						// ignored segments at the start.
						lPlanetPositionRad = (lSegmentPointCount + lIgnoredSegments) * (1f / lSegmentCount * Mathf.PI * 2f) + lPlanetOrbit.StartingAngle;
						}

					// Determine orbit points based off the slider multiple
					orbitLine [lPlanetCounter].SetPosition (lSegmentPointCount, lCenterPos + (lRotation * Vector3.right) * lActualRadius * Mathf.Sin (lPlanetPositionRad) + (lRotation * Vector3.forward) * lActualRadiusMinor * Mathf.Cos (lPlanetPositionRad));
					}
				}
			}

		/// <summary>
		/// Returns the multiple it applied (the inverse ratio), or 1 if the orbits were already
		/// expanded and nothing started.
		/// </summary>
		public float ExpandOrbits ()
			{
			if (!_OrbitExpanded)
				{
				StartCoroutine (OrbitRadiusChange (1f / PlanetConfiguration.SolarSystem ().DistanceRadiusRatio, true));
				return 1f / PlanetConfiguration.SolarSystem ().DistanceRadiusRatio;
				}
			return 1f;
			}

		/// <summary>
		/// The contract multiple is the ratio itself. For example, a ratio of 0.25 expands radii by
		/// 4 and contracts them by 0.25, so a contract brings back the radii from before the
		/// expand.
		/// </summary>
		public float ContractOrbits ()
			{
			if (_OrbitExpanded)
				{
				StartCoroutine (OrbitRadiusChange (PlanetConfiguration.SolarSystem ().DistanceRadiusRatio, false));
				return PlanetConfiguration.SolarSystem ().DistanceRadiusRatio;
				}

			return 1f;
			}

		/// <summary>
		/// Does nothing when the orbits are already in the requested state; instant is passed
		/// through to OrbitRadiusChange.
		/// </summary>
		public void IOrbitRadiusChange (bool expandSystem, bool instant = false)
			{
			if (expandSystem && !_OrbitExpanded)
				{
				// Expanding passes the inverse ratio, as ExpandOrbits does, so a later contract
				// restores the original radii.
				StartCoroutine (OrbitRadiusChange (1f / PlanetConfiguration.SolarSystem ().DistanceRadiusRatio, expandSystem, instant));
				}
			else if (!expandSystem && _OrbitExpanded)
				{
				StartCoroutine (OrbitRadiusChange (PlanetConfiguration.SolarSystem ().DistanceRadiusRatio, expandSystem, instant));
				}
			}

		IEnumerator OrbitLineFader (bool restoreOrbitLines = false)
			{
			// Fade Planets
			float lColorStartAlpha = restoreOrbitLines ? 0 : 1;
			// Restore fades alpha 0 to 1. A fade-out uses start alpha 1.
			float lColorEndAlpha = 1f - lColorStartAlpha;

			float lStartTime = Time.time;
			float lElapsedTime = 0f;
			// The fade lasts as long as the camera's current move.
			float lTravelTime = Camera.main.gameObject.GetComponent<CameraController> ().CurrentTravelTime;

			Color lStartColor = Color.white;
			Color lEndColor = Color.black;

			string lCallingPlanetName = Camera.main.gameObject.GetComponent<CameraController> ().Target.name;
			// Every channel (r, g, b, a) is set to the alpha, so the lines go between transparent
			// black and opaque white.
			for (int lColorLoop = 0; lColorLoop < 4; lColorLoop++)
				{
				lStartColor [lColorLoop] = lColorStartAlpha;
				lEndColor [lColorLoop] = lColorEndAlpha;
				}

			lStartTime = Time.time;
			lTravelTime -= Time.time - lStartTime;
			lStartTime = Time.time;

			// Speed up this fade
			int lSmoothnessBreak = 15;
			// Counts line updates across the whole coroutine and yields a frame every 15 of them,
			// so large line lists are spread over frames.
			int lSmoothnessCounter = 0;

			if (restoreOrbitLines)
				{
				for (int lPlanetCounter = 0; lPlanetCounter < _OrbitLines.Count; lPlanetCounter++)
					{
					_OrbitLines [lPlanetCounter].enabled = true;
					_OrbitLines [lPlanetCounter].startColor = lStartColor;
					_OrbitLines [lPlanetCounter].endColor = lStartColor;

					if (++lSmoothnessCounter >= lSmoothnessBreak)
						{
						lSmoothnessCounter = 0;
						yield return null;
						}
					}

				while (lElapsedTime < lTravelTime)
					{
					lElapsedTime = Time.time - lStartTime;
 
					// t is elapsed / travel time; Color.Lerp clamps t to 0..1.
					Color lTransitionColor = Color.Lerp (lStartColor, lEndColor, lElapsedTime / lTravelTime);

					// Change Planet Alpha
					for (int lPlanetCounter = 0; lPlanetCounter < _OrbitLines.Count; lPlanetCounter++)
						{
						if (_OrbitLines [lPlanetCounter])
							{
							_OrbitLines [lPlanetCounter].startColor = lTransitionColor;
							_OrbitLines [lPlanetCounter].endColor = lTransitionColor;

							if (restoreOrbitLines)
								{
								_OrbitLines [lPlanetCounter].enabled = true;
								}
							}

						if (++lSmoothnessCounter >= lSmoothnessBreak)
							{
							lSmoothnessCounter = 0;
							yield return null;
							}
						} 

					yield return null;
					}
				}

			// Make sure lines are in terminal state
			if (!restoreOrbitLines)
				{
				for (int lPlanetCounter = 0; lPlanetCounter < _OrbitLines.Count; lPlanetCounter++)
					{
					_OrbitLines [lPlanetCounter].startColor = lStartColor;
					_OrbitLines [lPlanetCounter].endColor = lStartColor;

					_OrbitLines [lPlanetCounter].enabled = false;

					if (++lSmoothnessCounter >= lSmoothnessBreak)
						{
						lSmoothnessCounter = 0;
						yield return null;
						}
					} 
				}

			// Set only after the lines reach their end state.
			_OrbitLinesGone = !restoreOrbitLines;
			}

		/// <summary>
		/// Captures each object's radius at the start, then scales from those values with
		/// SmoothStep over 3 seconds (0.01 when instant). Objects outside the camera view jump to
		/// the final radius and leave the working list. Objects in view animate every frame until
		/// the time is up.
		/// </summary>
		IEnumerator OrbitRadiusChange (float radiusMultiple, bool expandSystem = true, bool instant = false)
			{
			_OrbitExpanded = expandSystem;

			_FinishedExpanding = false;

			float lStartTime = Time.time;
			float lElapsedTime = 0f;
			float lTravelTime = 3;

			if (instant)
				{
				lTravelTime = 0.01f;
				}

			// Yields after every 20 objects (100 when instant) so one frame never updates the
			// whole list.
			int lNumLoopBeforeYield = 20;
			if (instant)
				{
				lNumLoopBeforeYield = 100;
				}

			// Loop for orbiting objects
			Dictionary<string, float> lPlanetaryObjectRadius = new Dictionary<string, float> ();

			// Get all moons from all planets
			for (int lPlanetCounter = 0; lPlanetCounter < MenuController.Instance.Inventory.childCount; lPlanetCounter++)
				{
				Transform lPlanetTransform = MenuController.Instance.Inventory.GetChild (lPlanetCounter);

				SgtSimpleOrbit lOrbitData = lPlanetTransform.GetComponent<SgtSimpleOrbit> ();
				if (lOrbitData != null)
					{
					lPlanetaryObjectRadius.Add (lPlanetTransform.name, lPlanetTransform.GetComponent<SgtSimpleOrbit> ().Radius);
					}
				}

			for (int lPlanetCounter = 0; lPlanetCounter < _PlanetaryObjects.Count; lPlanetCounter++)
				{
				switch (_PlanetaryObjects [lPlanetCounter].name)
					{
					case "AsteroidBelt":
						// Asteroid belts are recorded here but skipped when scaling below.
						lPlanetaryObjectRadius.Add (_PlanetaryObjects [lPlanetCounter].name, _PlanetaryObjects [lPlanetCounter].GetComponent<SGT_AsteroidRing> ().RingRadius);
						continue;
					case "Starfield":
						lPlanetaryObjectRadius.Add (_PlanetaryObjects [lPlanetCounter].name, _PlanetaryObjects [lPlanetCounter].GetComponent<SgtEllipticalStarfield> ().Radius);
						continue;
					case "Sun":
					case "CameraHomePosition":
					case "Lights":
					case "EarthSatellites":
						continue;

					// MOONS - Make sure to update the Get All Orbital Data for Moons if you add them here
					case "Luna":
					case "Deimos":
					case "Phobos":
						lPlanetaryObjectRadius.Add (_PlanetaryObjects [lPlanetCounter].name, _PlanetaryObjects [lPlanetCounter].GetComponent<SgtSimpleOrbit> ().Radius);
						continue;
					}

				// Default
				lPlanetaryObjectRadius.Add (_PlanetaryObjects [lPlanetCounter].name, _PlanetaryObjects [lPlanetCounter].GetComponent<SgtSimpleOrbit> ().Radius);
				}

			lStartTime = Time.time;
			// Lines are redrawn once, at the final multiple, before the radii start to animate; at
			// this point the orbit radii still hold their starting values.
			RedrawOrbitLines (_OrbitLines.ToArray (), radiusMultiple);

			lStartTime = Time.time;

			// A copy, so objects can be removed each frame without changing _PlanetaryObjects;
			// Inventory objects with an orbit are added too.
			List<GameObject> lTempPlanetList = new List<GameObject> (_PlanetaryObjects);

			// Get all moons from all planets
			for (int lPlanetCounter = 0; lPlanetCounter < MenuController.Instance.Inventory.childCount; lPlanetCounter++)
				{
				Transform lPlanetTransform = MenuController.Instance.Inventory.GetChild (lPlanetCounter);

				SgtSimpleOrbit lOrbitData = lPlanetTransform.GetComponent<SgtSimpleOrbit> ();
				if (lOrbitData != null)
					{
					lTempPlanetList.Add (lPlanetTransform.gameObject);
					}
				}

			while (lElapsedTime < lTravelTime)
				{
				// Smooth. An instant change goes straight to the final scale.
				float lProgress = instant ? 1f : lElapsedTime / lTravelTime;
				// Example: with a multiple of 4 and progress 0.5, SmoothStep gives 2.5.
				float lLerpOrbitRadiusRatio = Mathf.SmoothStep (1, radiusMultiple, lProgress);

				List<GameObject> lRemovedObjects = new List<GameObject> ();
				int lLoopCount = 0;
				foreach (GameObject lTempObject in lTempPlanetList)
					{
					// Ignore the sun and the CameraHomePos - CameraHomePos isnt a GameObject in the array but keeping just incase
					// Ignore the moons parent object
					// Ignore Lights Object
					bool lIsIgnoredObject = lTempObject.name == "Sun" || lTempObject.name == "CameraHomePosition" || lTempObject.name == "Lights" 
						|| lTempObject.name == "Moons" || lTempObject.name == "EarthSatellites";

					// Every object that is not ignored needs a Collider, because its bounds decide
					// whether it is in the camera view.
					if (!lIsIgnoredObject && GeometryUtility.TestPlanesAABB (GeometryUtility.CalculateFrustumPlanes (Camera.main), lTempObject.GetComponent<Collider> ().bounds))
						{
						switch (lTempObject.name)
							{
							case "Starfield":
								lTempObject.transform.GetComponent<SgtEllipticalStarfield> ().Radius = lPlanetaryObjectRadius [lTempObject.name] * lLerpOrbitRadiusRatio;
								break;
							case "Sun":
							case "CameraHomePosition":
							case "Lights":
								break;

							// MOONS
							case "Luna":
							case "Phobos":
							case "Deimos":
								lTempObject.GetComponent<SgtSimpleOrbit> ().Radius = lPlanetaryObjectRadius [lTempObject.name] * lLerpOrbitRadiusRatio;

								if (MenuController.Instance.SolarSystem.Find ("Lights/" + lTempObject.name + "Light") != null)
									{
									// The matching light orbits 100 units plus the collider radius
									// inside the body. For example, an original radius of 5000, a
									// collider radius of 50 and a ratio of 2 give (5000 - 100 -
									// 50) * 2 = 9700.
									MenuController.Instance.SolarSystem.Find ("Lights/" + lTempObject.name + "Light").GetComponent<SgtSimpleOrbit> ().Radius = (lPlanetaryObjectRadius [lTempObject.name] - 100f - lTempObject.GetComponent<SphereCollider> ().radius) * lLerpOrbitRadiusRatio;
									}
								break;

							default:

								// Bodies that are not moons, and moons that carry a
								// SpaceObjectComponent, scale by the full ratio.
								if (lTempObject.name != "AsteroidBelt" && (!lTempObject.GetComponent<SgtSimpleOrbit> ().IsMoon || lTempObject.GetComponent<SpaceObjectComponent> () != null))
									{
									lTempObject.GetComponent<SgtSimpleOrbit> ().Radius = lPlanetaryObjectRadius [lTempObject.name] * lLerpOrbitRadiusRatio;

									if (MenuController.Instance.SolarSystem.transform.Find ("Lights/" + lTempObject.name + "Light") != null)
										{
										MenuController.Instance.SolarSystem.transform.Find ("Lights/" + lTempObject.name + "Light").GetComponent<SgtSimpleOrbit> ().Radius = (lPlanetaryObjectRadius [lTempObject.name] - 100f - lTempObject.GetComponent<SphereCollider> ().radius) * lLerpOrbitRadiusRatio;
										}
									}

								if (lTempObject.name != "AsteroidBelt" && lTempObject.GetComponent<SgtSimpleOrbit> ().IsMoon)
									{
									// Moons move toward a quarter of the multiple when expanding,
									// or four times it when contracting. For example, a ratio of
									// 0.25 gives a multiple of 4 with a moon target of 1 when
									// expanding, and a multiple of 0.25 with a moon target of 1
									// when contracting, so these moons end at their original
									// radius. This runs after the full-ratio branch, so it is the
									// value that stays.
									lTempObject.GetComponent<SgtSimpleOrbit> ().Radius = lPlanetaryObjectRadius [lTempObject.name] * Mathf.SmoothStep (1, radiusMultiple * (expandSystem ? 0.25f : 4f), lProgress);
									}
								break;
							}
						}
					else if (!lIsIgnoredObject)
						{
						switch (lTempObject.name)
							{
							case "Starfield":
								// Objects outside the view get their final radius at once.
								lTempObject.GetComponent<SgtEllipticalStarfield> ().Radius = lPlanetaryObjectRadius [lTempObject.name] * radiusMultiple;
								break;
							case "Sun":
							case "CameraHomePosition":
							case "Lights":

								break;

							// MOONS
							case "Luna":
							case "Phobos":
							case "Deimos":
								lTempObject.transform.GetComponent<SgtSimpleOrbit> ().Radius = lPlanetaryObjectRadius [lTempObject.name] * radiusMultiple;

								if (MenuController.Instance.SolarSystem.transform.Find ("Lights/" + lTempObject.name + "Light") != null)
									{
									// The offset is subtracted after scaling here, so this is
									// original * multiple - 100 - collider radius.
									MenuController.Instance.SolarSystem.transform.Find ("Lights/" + lTempObject.name + "Light").GetComponent<SgtSimpleOrbit> ().Radius = (lPlanetaryObjectRadius [lTempObject.name] * radiusMultiple - 100f - lTempObject.GetComponent<SphereCollider> ().radius);
									}
								break;
							default:
								if (lTempObject.name != "AsteroidBelt")
									{
									if (!lTempObject.GetComponent<SgtSimpleOrbit> ().IsMoon || lTempObject.GetComponent<SpaceObjectComponent> () != null)
										{
										lTempObject.transform.GetComponent<SgtSimpleOrbit> ().Radius = lPlanetaryObjectRadius [lTempObject.name] * radiusMultiple;

										if (MenuController.Instance.SolarSystem.transform.Find ("Lights/" + lTempObject.name + "Light") != null)
											{
											MenuController.Instance.SolarSystem.transform.Find ("Lights/" + lTempObject.name + "Light").GetComponent<SgtSimpleOrbit> ().Radius = (lPlanetaryObjectRadius [lTempObject.name] * radiusMultiple - 100f - lTempObject.GetComponent<SphereCollider> ().radius);
											}
										}

									if (lTempObject.GetComponent<SgtSimpleOrbit> ().IsMoon)
										{
										lTempObject.transform.GetComponent<SgtSimpleOrbit> ().Radius = lPlanetaryObjectRadius [lTempObject.name] * radiusMultiple * (expandSystem ? 0.25f : 4f);
										}
									}

								break;
							}

						// Removed after the loop so the list is not changed during the foreach.
						lRemovedObjects.Add (lTempObject);
						}

					if (++lLoopCount % lNumLoopBeforeYield == 0)
						{
						yield return null;
						}
					}

				for (int lRemovedObjectCounter = 0; lRemovedObjectCounter < lRemovedObjects.Count; lRemovedObjectCounter++)
					{
					lTempPlanetList.Remove (lRemovedObjects [lRemovedObjectCounter]);
					}

				lElapsedTime = Time.time - lStartTime;
				yield return null;
				}


			// Cleared before the camera's zoom limits are reset, then recomputed: it ends true
			// only when the camera targets "Sun" inside the solar system.
			MovingFromStart = false;

			// Set back to default constraints
			Camera.main.GetComponent<CameraController> ().SetEarthMarsZoomDistance ();

			// Set the flag to allow cam re-zoom
			MovingFromStart = Camera.main.GetComponent<CameraController> ().Target.name == "Sun" && MenuController.InSolarSystem;

			// Callers can use OrbitsFinishedExpanding to wait for this point.
			_FinishedExpanding = true;
			}
		}
	}
