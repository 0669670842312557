/*
 * Binds a scene object to its space-object data and handles hover highlighting, surface placement
 * and robot transport. Hovering swaps every child material to a highlight shader, and leaving
 * restores the shaders recorded in Start; both steps are skipped in the launch scene. In the solar
 * system, Update pins non-orbiting objects to their planet's surface unless a transport is
 * running. StartTransport builds a hidden arc line under the planet and runs MoveTransport, which
 * slerps the object along the arc. MoveTransport then calls CompleteTransport, which saves the
 * arrival and merges the object into any marker already at the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace BrilaRia
{
	public class SpaceObjectComponent : MonoBehaviour
	{
		/// <summary>
		/// Left null when not assigned; the property getter then loads it from Resources on first
		/// read.
		/// </summary>
		[SerializeField]
		private SpaceObject _SpaceObjectXML;
		public City DepartureCity;
		private GameObject _LineRendererParent;
		private LineRenderer _LineRenderer;
		/// <summary>
		/// True from StartTransport until CompleteTransport. While set, Update stops snapping the
		/// object to its stored coordinates.
		/// </summary>
		private bool _Enroute;
		private int _OriginalLayer;
		/// <summary>
		/// The pending hover scroll. It is kept so OnMouseExit can stop it, and ScrollInventoryMenu
		/// clears it when it finishes.
		/// </summary>
		private IEnumerator _ScrollCoroutine;
		/// <summary>
		/// The running MoveTransport, kept so CancelTransport can stop it before starting the
		/// return leg.
		/// </summary>
		private IEnumerator _Transport;

		public SpaceObject SpaceObjectXML
		{
			get
			{
				// A failed load leaves the field null, so every later read tries again and logs
				// the error again.
				if (_SpaceObjectXML == null)
				{
					try
					{

						// The resource path comes from the object's name, e.g. an object named
						// Probe loads XML/Probe.
						TextAsset textAsset = (TextAsset)Resources.Load("XML/" + transform.name);
						_SpaceObjectXML = UtilityMethods.ReadFromXML(textAsset);
						Debug.Log(transform.name + " found and set upon instantiation");
					}
					catch
					{
						Debug.LogError("SpaceObjectXML was not set properly upon instantiation");
					}
				}
				return _SpaceObjectXML;
			}
			set
			{
				_SpaceObjectXML = value;
			}
		}

		private Shader HighlightShader;
		private Shader OriginalShader;
		/// <summary>
		/// OriginalShaders and OriginalMaterials are parallel: entry i of OriginalShaders is the
		/// shader material i had when MaterialSetup ran.
		/// </summary>
		private Shader[] OriginalShaders;
		private Material[] OriginalMaterials;


		/// <summary>
		/// Records every child material and its shader so highlighting can be undone; skinned
		/// meshes are recorded as well.
		/// </summary>
		void MaterialSetup()
		{
			HighlightShader = Shader.Find("Custom/rimLightHighLight");
			OriginalShader = Shader.Find("Standard");
			//Track nested MeshRenderers
			MeshRenderer[] rMeshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
			List<Material> lRendererMaterialList = new List<Material>();
			foreach (MeshRenderer rMeshRenderer in rMeshRenderers)
			{
				lRendererMaterialList.AddRange(rMeshRenderer.materials);
			}
			SkinnedMeshRenderer[] rSkinnedMeshRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (SkinnedMeshRenderer rSkinnedMeshRenderer in rSkinnedMeshRenderers)
			{
				lRendererMaterialList.AddRange(rSkinnedMeshRenderer.materials);
			}

			OriginalShaders = new Shader[lRendererMaterialList.Count];
			// Both arrays come from the same list, so their indices line up.
			OriginalMaterials = lRendererMaterialList.ToArray();
			for (int i = 0; i < lRendererMaterialList.Count; i++)
			{
				OriginalShaders[i] = lRendererMaterialList[i].shader;//Fetch its current shader
			}
		}

		/// <summary>
		/// Only the shader is swapped; material instances and their properties stay, so undoing the
		/// highlight just needs the recorded shaders.
		/// </summary>
		void MaterialHighLight()
		{
			// Track non skinned materials
			MeshRenderer[] rMeshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>() as MeshRenderer[];
			foreach (MeshRenderer rMeshRenderer in rMeshRenderers)
			{
				Material[] lMaterials = rMeshRenderer.materials;
				foreach (Material lMaterial in lMaterials)
				{
					lMaterial.shader = HighlightShader;
				}
			}
			//Track skinned materials
			SkinnedMeshRenderer[] rSkinnedMeshRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>() as SkinnedMeshRenderer[];
			foreach (SkinnedMeshRenderer rSkinnedMeshRenderer in rSkinnedMeshRenderers)
			{
				Material[] lMaterials = rSkinnedMeshRenderer.materials;
				foreach (Material lMaterial in lMaterials)
				{
					lMaterial.shader = HighlightShader;
				}
			}
		}

		void RestoreMaterial()
		{
			//Track non skinned materials
			MeshRenderer[] rMeshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>() as MeshRenderer[];
			foreach (MeshRenderer rMeshRenderer in rMeshRenderers)
			{
				Material[] lMaterials = rMeshRenderer.materials;
				foreach (Material lMaterial in lMaterials)
				{
					// Every material gets its own recorded shader back; materials not recorded by
					// MaterialSetup fall back to the standard shader.
					lMaterial.shader = RecordedShader(lMaterial);//Restore back to original shader
				}
			}
			//Track skinned materials
			SkinnedMeshRenderer[] rSkinnedMeshRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>() as SkinnedMeshRenderer[];
			foreach (SkinnedMeshRenderer rSkinnedMeshRenderer in rSkinnedMeshRenderers)
			{
				Material[] lMaterials = rSkinnedMeshRenderer.materials;
				foreach (Material lMaterial in lMaterials)
				{
					lMaterial.shader = RecordedShader(lMaterial);//Restore back to original shader
				}
			}
		}

		/// <summary>
		/// Matches by reference with a linear search over the recorded materials, so a material
		/// recorded at index 2 gets OriginalShaders[2].
		/// </summary>
		private Shader RecordedShader(Material material)
		{
			int lIndex = Array.IndexOf(OriginalMaterials, material);
			return lIndex >= 0 ? OriginalShaders[lIndex] : OriginalShader;
		}

		void Start()
		{
			// MaterialSetup shares this launch-scene check with highlighting and restoring, so the
			// recorded arrays exist whenever RestoreMaterial runs.
			if (MenuController.InLaunchScene == false)
			{
				MaterialSetup();
			}

			// Missing XML data or a failed minimap setup is caught here and only logged, naming
			// the object.
			try
			{
				// Resumes a transport that was in progress when the data was saved. MoveTransport
				// measures elapsed time from LastActionTime.
				if (SpaceObjectXML.LastAction.Equals(Enumerations.Action.Transport))
				{
					StartTransport();
				}
				//Add spaceobjects to minimap
				if (MenuController.InSurfaceScene)
				{
					// The minimap marker is a green sphere 600 units up over the object's x/z,
					// scaled 17 times, casting no shadows, with a kinematic rigidbody. It is
					// parented to the object so it goes wherever the object goes.
					GameObject lGameObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
					lGameObject.name = gameObject.name + " MiniMapSphere";
					lGameObject.AddComponent<MiniMapFollower>();
					lGameObject.GetComponent<MiniMapFollower>().Target = transform;
					lGameObject.GetComponent<Renderer>().material.color = Color.green;
					lGameObject.layer = LayerMask.NameToLayer("MiniMap");
					lGameObject.transform.position = new Vector3(transform.position.x, 600, transform.position.z);

					lGameObject.transform.localScale *= 17;
					MeshRenderer rMeshRenderer = lGameObject.transform.GetComponent<MeshRenderer>();
					rMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
					rMeshRenderer.receiveShadows = false;
					lGameObject.AddComponent<Rigidbody>();
					lGameObject.GetComponent<Rigidbody>().isKinematic = true;

					lGameObject.transform.parent = transform;
				}
			}
			catch
			{
				Debug.LogError("SpaceObject XML crashing on: " + transform.name);
			}
		}

		void Update()
		{
			// Only objects that are not orbiting and not moving on a transport are snapped to the
			// surface.
			if (MenuController.InSolarSystem && GetComponent<SgtSimpleOrbit>() == null && _Enroute == false)
			{
				Vector3 lPosition = Vector3.zero;
				// Coordinates need exactly three entries. Otherwise the position stays at the
				// planet-local origin and an error is logged.
				if (SpaceObjectXML.Coordinates.Length == 3)
				{
					lPosition = UtilityMethods.CoordinatesToPosition(SpaceObjectXML.Coordinates);
				}
				else
				{
					Debug.LogError("No coordinates!");
				}

				Transform lPlanet = SolarSystemController.GetPlanet(SpaceObjectXML.CenterOfGravity);
				if (lPlanet)
				{
					if (lPlanet.GetComponent<SGT_Planet>())
					{
						// The coordinate position is scaled by the surface radius and converted
						// from the planet's local space into world space.
						lPosition = lPosition * lPlanet.GetComponent<SGT_Planet>().SurfaceRadius;
						transform.position = lPlanet.TransformPoint(lPosition);
					}
					// lNormal points from the object to the planet's centre. Rotating by 180 minus
					// its angle to up turns up to face away from the centre. If up already points
					// outward the angle is 180, so the rotation is 0.
					Vector3 lNormal = lPlanet.position - transform.position;
					Vector3 lAxisAlign = Vector3.Cross(lNormal, transform.up);
					float lAngle = 180 - Vector3.Angle(lNormal, transform.up);
					transform.rotation = Quaternion.AngleAxis(lAngle, lAxisAlign) * transform.rotation;
				}
			}
		}

		void OnMouseEnter()
		{
			if (MenuController.InLaunchScene == false)
			{
				MaterialHighLight();
			}

			// Hover-to-open only works in the solar system view and when the camera is not inside
			// a UI menu.
			if (MenuController.InSolarSystem && Camera.main.GetComponent<CameraController>().InsideUIMenu() == false)
			{
				bool lSetting = MenuController.SolarSystemController.OpenInventoryOnHoverOver;

				if (IOController.Player.IsLaunching == false && lSetting && this.enabled)
				{
					// The 0.75s delay means a short hover that leaves first is stopped by
					// OnMouseExit and never opens the menu.
					_ScrollCoroutine = ScrollInventoryMenu(0.75f);
					StartCoroutine(_ScrollCoroutine);
				}
			}
		}

		void OnMouseExit()
		{
			if (MenuController.InLaunchScene == false)
			{
				RestoreMaterial();
			}

			// Stops a scroll that has not fired yet. Once the coroutine ends it clears the field,
			// so a finished one is not stopped.
			if (_ScrollCoroutine != null)
			{
				StopCoroutine(_ScrollCoroutine);
			}
		}

		void SetLineRenderer()
		{
			Transform lPlanet = SolarSystemController.GetPlanet(SpaceObjectXML.CenterOfGravity);
			float lElevation = lPlanet.GetComponent<SGT_Planet>().SurfaceRadius + 2;
			Vector3 lStart = UtilityMethods.CoordinatesToPosition(SpaceObjectXML.Coordinates) * lElevation;
			Robot lTransport = SpaceObjectXML as Robot;
			Vector3 lEnd = UtilityMethods.CoordinatesToPosition(lTransport.TargetCoordinates) * lElevation;
			int lTransportationPositionQty = _LineRenderer.positionCount;
			for (int i = 0; i < lTransportationPositionQty; i++)
			{
				_LineRenderer.SetPosition(i, Vector3.Slerp(lStart, lEnd, i / (lTransportationPositionQty - 1f)));
			}
		}

		/// <summary>
		/// Order matters: the route state is cleared, the object is moved to its target city and
		/// coordinates, the Transport action value is set to 10.0, and the data is saved before the
		/// marker merge.
		/// </summary>
		void CompleteTransport()
		{
			Transform lNewMarker = null;
			_Enroute = false;
			Destroy(_LineRendererParent);
			Robot lTransport = (Robot)SpaceObjectXML;
			lTransport.CurrentCity = lTransport.TargetCity;
			lTransport.TripComplete = true;
			SpaceObjectXML.Coordinates = lTransport.TargetCoordinates;
			SpaceObjectXML.LastActionTime = DateTime.Now;
			SpaceObjectXML.LastAction = Enumerations.Action.InventoryIdle;
			SpaceObjectXML.Actions[Enumerations.Action.Transport] = 10.0;
			IOController.SaveSpaceObject(SpaceObjectXML);
			var rInventoryTransform = MenuController.Instance.Inventory;
			SpaceObjectMarker[] lCargo = rInventoryTransform.GetComponentsInChildren<SpaceObjectMarker>();
			// The inventory marker for the new location is found by name, using the same
			// coordinate naming that the else branch applies to this object.
			foreach (SpaceObjectMarker lMarker in lCargo)
			{
				if (lMarker.name.Equals(UtilityMethods.SOMarkerCoordinate(SpaceObjectXML)))
				{
					lNewMarker = lMarker.transform;
					break;
				}
			}

			//If a marker exists at the new location add the SO to the exisiting marker
			if (lNewMarker != null)
			{
				lNewMarker.GetComponent<SpaceObjectMarker>().ObjectsAtThisLocation.Add(SpaceObjectXML);
				// This object's own marker loses the entry, and SpaceObjectMarker destroys its
				// game object once its list is empty.
				transform.GetComponent<SpaceObjectMarker>().RemoveObject(SpaceObjectXML);
			}
			else
			{
				// With no marker at the target, this object itself becomes the marker for the new
				// location by taking that name.
				transform.name = UtilityMethods.SOMarkerCoordinate(SpaceObjectXML);
			}
		}

		public void ShowTransportationLine()
		{
			// Does nothing unless a transport line exists and a transport is running. Point
			// positions are recomputed on each show.
			if (_LineRendererParent == null || !_Enroute)
			{
				return;
			}

			SetLineRenderer();
			_LineRenderer.enabled = true;
		}

		public void HideTransportationLine()
		{
			if (_LineRendererParent == null)
			{
				return;
			}

			_LineRenderer.enabled = false;
		}

		/// <summary>
		/// The data must be a Robot, or the cast gives null. The old start becomes the new target,
		/// and the object's current planet-local direction becomes the new start. Resetting
		/// LastActionTime makes the return leg count from zero.
		/// </summary>
		public void CancelTransport()
		{
			if (_Transport != null)
			{
				StopCoroutine(_Transport);
			}

			Robot lTransport = SpaceObjectXML as Robot;
			lTransport.TargetCity = lTransport.CurrentCity;
			lTransport.TargetCoordinates = lTransport.Coordinates;
			lTransport.CurrentCity = "Unknown";
			lTransport.Coordinates = UtilityMethods.PositionToCoordinates(
				SolarSystemController.GetPlanet(lTransport.CenterOfGravity).
				InverseTransformPoint(transform.position).normalized);
			lTransport.LastAction = Enumerations.Action.Transport;
			lTransport.LastActionTime = DateTime.Now;
			StartTransport();
		}

		public void StartTransport()
		{
			// The line's material was created with new Material, so it is destroyed along with the
			// old line object.
			if (_LineRendererParent != null)
			{
				Destroy(_LineRenderer.sharedMaterial);
				Destroy(_LineRendererParent);
			}
			//create the gameobject to hold the linerenderer
			_LineRendererParent = new GameObject(transform.name + " LineRendererSphere");
			// The holder sits at the planet's local origin with no rotation, so the line's
			// local-space points match the planet's frame.
			_LineRendererParent.transform.parent = SolarSystemController.GetPlanet(SpaceObjectXML.CenterOfGravity);
			_LineRendererParent.transform.localPosition = Vector3.zero;
			_LineRendererParent.transform.localRotation = new Quaternion();
			_LineRenderer = _LineRendererParent.AddComponent<LineRenderer>();

			//Line values
			_LineRenderer.startColor = Color.red;
			_LineRenderer.endColor = Color.red;
			_LineRenderer.startWidth = 2;
			_LineRenderer.endWidth = 2;
			_LineRenderer.positionCount = 50;
			_LineRenderer.useWorldSpace = false;
			_LineRenderer.receiveShadows = false;
			_LineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			_LineRenderer.material = new Material(Shader.Find("Particles/Additive"));
			// The line stays hidden until ShowTransportationLine turns it on.
			_LineRenderer.enabled = false;
			_Enroute = true;
			_Transport = MoveTransport();
			StartCoroutine(_Transport);
		}

		IEnumerator FactoryProduction()
		{
			yield return new WaitForEndOfFrame();
		}

		IEnumerator MoveTransport()
		{
			// Ends at once unless the loaded data is a Robot.
			if (_SpaceObjectXML is Robot == false)
			{
				yield break;
			}

			Robot lTransport = SpaceObjectXML as Robot;
			Transform lPlanet = SolarSystemController.GetPlanet(SpaceObjectXML.CenterOfGravity);
			float lGamePlanetRadius = lPlanet.GetComponent<SGT_Planet>().SurfaceRadius;
			float lRealPlanetRadius = lGamePlanetRadius * PlanetConfiguration.SolarSystem().PlanetRadiusRatio;
			Vector3 lStart = UtilityMethods.CoordinatesToPosition(lTransport.Coordinates) * lGamePlanetRadius;
			Vector3 lEnd = UtilityMethods.CoordinatesToPosition(lTransport.TargetCoordinates) * lGamePlanetRadius;

			// Travel time is the arc length divided by the speed. For a 90 degree arc (0.25 of a
			// circle) on a real radius of 6000, the circumference is about 37699. With TopSpeed
			// 5000 and TimeRatio 1 the speed is 5*24 = 120, giving about 9425/120 = 78.5 seconds.
			double lPlanetCircumference = (2 * lRealPlanetRadius) * Math.PI;
			double lPercent = Vector3.Angle(lStart, lEnd) / 360d;
			double lTransportSpeed = lTransport.TopSpeed / 1000 * 24 * MenuController.MainMenuController.TimeRatio;
			float lTotalTime = (float)(lPercent * lPlanetCircumference / lTransportSpeed);
			// Elapsed time counts from the saved LastActionTime, so a transport reloaded mid-way
			// continues from the wall-clock point. If that time is already past the total, the
			// loop is skipped and the transport completes at once.
			float lElapsedTime = (float)(DateTime.Now - SpaceObjectXML.LastActionTime).TotalSeconds;
			// The total duration is stored under the Transport action and saved before any
			// movement starts.
			SpaceObjectXML.Actions[Enumerations.Action.Transport] = lTotalTime;
			IOController.SaveSpaceObject(SpaceObjectXML);

			while (lElapsedTime < lTotalTime)
			{
				// The object is slerped along the arc at surface radius in planet-local space,
				// then converted to world space each frame.
				transform.position =
					lPlanet.TransformPoint(Vector3.Slerp(lStart, lEnd, lElapsedTime / lTotalTime));
				yield return null;
				// Frame time is added after the yield, so the first frame uses the elapsed time
				// measured at start.
				lElapsedTime += Time.deltaTime;
			}
			CompleteTransport();
		}

		IEnumerator ScrollInventoryMenu(float waitTime = 0.75f)
		{
			yield return new WaitForSeconds(waitTime);
			MenuController.Instance.OpenMenu(MenuController.InventoryMenu);

			//Scroll seamlessly to this component.SpaceObjectMarkerController.transform
			//Get SO's height via Widget; get its location 	
			InventoryMenuController lControl = MenuController.InventoryMenu.GetComponent<InventoryMenuController>();
			// The inventory item is matched by ObjectId. If no item matches, lItem is null and the
			// next line throws.
			InventoryItemController lItem = Array.Find<InventoryItemController>(lControl.GetComponentsInChildren<InventoryItemController>(), item => item.InternalSpaceObject.ObjectId.Equals(SpaceObjectXML.ObjectId));
			float lItemHeight = lItem.GetComponent<UIWidget>().height;

			// This centres the item in the panel. For an item at local y -300, height 40 and panel
			// height 400, the target is 300 - 20 - 14 + 200 = 466.
			float lScrollYPosition = -lItem.transform.localPosition.y - (lItem.GetComponent<UIWidget>().height / 2) - 14
											 + (lControl.InventoryMenuScrollView.GetComponent<UIPanel>().height / 2F);

			Vector3 lScrollPosition = new Vector3(lControl.InventoryMenuScrollView.transform.localPosition.x, lScrollYPosition); 
			SpringPanel.Begin(lControl.InventoryMenuScrollView.gameObject, lScrollPosition, 2);

			_ScrollCoroutine = null;
		}
	}
}
