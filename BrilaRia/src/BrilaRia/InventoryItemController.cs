using BrilaRia;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace BrilaRia
{
	/// <summary>
	/// Drives the Inventory Item prefab, which is used for user toggled inventory objects
	/// as well as missions
	/// </summary>
	public class InventoryItemController : MonoBehaviour
	{
		#region Fields

		[HideInInspector]
		public bool ButtonsActive = true;
		public SpaceObject InternalSpaceObject;

		public UISprite ItemCenterOfGravity;
		public UILabel ItemName;
		public UISprite ItemImage;
		public UISlider ProgressBar;
		public UILabel ProgressBarLabel;
		public UIEventTrigger ItemActionButton1;
		public UIEventTrigger ItemActionButton2;
		public UILabel ItemChemicalName;
		double _TotalActionTime;
		TimeDisplayEnum _TimeDisplay = TimeDisplayEnum.GameTimeDate;
		Transform _Inventory;
		/// <summary>
		/// Static so that starting a camera jump from any item cancels a jump started by another
		/// item.
		/// </summary>
		private static IEnumerator _GotoInventoryObject;
		#endregion

		#region Enums
		public enum TimeDisplayEnum
		{
			RealTimeRemaining,
			RealTimeDate,
			GameTimeRemaining,
			GameTimeDate,
			PercentageComplete
		}
		#endregion

		#region Methods
		/// <summary>
		/// Restores the progress bar for an action begun before this item was created, using
		/// elapsed wall-clock time.
		/// </summary>
		void Start()
		{
			_Inventory = MenuController.Instance.Inventory;
			GetComponent<UIEventTrigger>().Add("onHoverOut", this, "OnHoverOut");

			// Despite the name this is time elapsed since the last action, not time remaining.
			TimeSpan lTimeLeft = DateTime.Now.Subtract(InternalSpaceObject.LastActionTime);
			//If last action had an associated Total action time and it was more than 0 then set action go bar value
			if (InternalSpaceObject.Actions.ContainsKey(InternalSpaceObject.LastAction) && InternalSpaceObject.Actions[InternalSpaceObject.LastAction] > 0)
			{
				ProgressBar.gameObject.SetActive(true);
				ProgressBar.enabled = true;
				_TotalActionTime = InternalSpaceObject.Actions[InternalSpaceObject.LastAction];
			}

			//Set the actual value of the progress bar
			if (_TotalActionTime != 0)
			{
				// Example: 30 seconds elapsed of a 120 second action gives a value of 0.25.
				ProgressBar.value = (float)(lTimeLeft.TotalSeconds / _TotalActionTime);
			}
		}

		/// <summary>
		/// While the bar is shown it advances each GUI call; once it reaches 1 the action finishes
		/// and the item goes back to idle.
		/// </summary>
		void OnGUI()
		{
			if (ProgressBar.gameObject.activeSelf)
			{
				// Set total action time from inventory
				if (InternalSpaceObject.Actions.ContainsKey(InternalSpaceObject.LastAction))
				{
					_TotalActionTime = InternalSpaceObject.Actions[InternalSpaceObject.LastAction];
				}
				// Update Progress Bar
				TimeSpan lTimeLeft = DateTime.Now.Subtract(InternalSpaceObject.LastActionTime);
				double lSecondsSinceAction = lTimeLeft.TotalSeconds;
				// If the action has no entry in Actions the previous total is kept; a zero total
				// divides by zero and the bar jumps to full.
				ProgressBar.value = (float)lSecondsSinceAction / (float)_TotalActionTime;
				ProgressBarLabel.text = ShowDisplayTime();
				if (ProgressBar.value >= 1)
				{
					ProgressBar.gameObject.SetActive(false);
					if (ButtonsActive)
					{
						string lCurrentButtonLabel = ItemActionButton1.GetComponentInChildren<UILabel>(true).text;
						// Buttons only come back if they carry a label text, so unused buttons
						// stay hidden.
						ItemActionButton1.gameObject.SetActive(!string.IsNullOrEmpty(lCurrentButtonLabel));

						string lCurrentButtonLabel2 = ItemActionButton2.GetComponentInChildren<UILabel>(true).text;
						ItemActionButton2.gameObject.SetActive(!string.IsNullOrEmpty(lCurrentButtonLabel2));
					}
					// Resetting to idle and saving stops the finished action from being restored
					// on the next load.
					InternalSpaceObject.LastAction = Enumerations.Action.InventoryIdle;
					InternalSpaceObject.LastActionTime = DateTime.Now;

					IOController.SaveSpaceObject(InternalSpaceObject, false);

					//if current submenu is the inventory submenu and this item is the one whose buttons were disabled, enable them
					if (MenuController.CurrentSubMenu && MenuController.CurrentSubMenu.Equals(MenuController.InventorySubMenu) && InternalSpaceObject.Equals(MenuController.InventorySubMenu.GetComponent<InventorySubMenuController>().SubMenuSpaceObject))
					{
						MenuController.CurrentSubMenu.GetComponent<InventorySubMenuController>().ToggleButtonStatus(true, "null");
					}
				}
				else
				{
					ItemActionButton1.gameObject.SetActive(false);
					ItemActionButton2.gameObject.SetActive(false);
				}
			}
			//Check that an action was performed and set values
			else
			{
				// Picks up an action that is still running but whose bar was hidden, for example
				// after the object was reloaded.
				if (InternalSpaceObject.Actions.ContainsKey(InternalSpaceObject.LastAction))
				{
					_TotalActionTime = InternalSpaceObject.Actions[InternalSpaceObject.LastAction];

					// Check if action was in limbo
					TimeSpan lTimeLeft = DateTime.Now.Subtract(InternalSpaceObject.LastActionTime);

					//If it was in limbo turn it back on
					if (_TotalActionTime > 0 && lTimeLeft.TotalSeconds < _TotalActionTime)
					{
						ProgressBar.gameObject.SetActive(true);
						ProgressBar.value = (float)(lTimeLeft.TotalSeconds / _TotalActionTime);
						ProgressBarLabel.text = ShowDisplayTime();
					}
				}
			}
		}

		/// <summary>
		/// Called when button is clicked
		/// </summary>
		/// <param name="go">Object that was pressed</param>
		/// <param name="pressed">If the button was pressed</param>
		void HandleUICameraPress(GameObject go, bool pressed)
		{
			//Check that an objet other then the current prefab was pressed
			if (go != gameObject)
			{
				//Renable the solar system controller
				if (MenuController.SolarSystemSubMenuController)
					MenuController.SolarSystemSubMenuController.enabled = true;
				//Remove this method from the event handler
				UICamera.onPress -= HandleUICameraPress;
			}
		}

		/// <summary>
		/// Method that is called when a prefab button is clicked
		/// </summary>
		void OnClick()
		{
			// Don't open up raw material menu if in assign parent mode
			if (transform.IsChildOf(MenuController.InventorySubMenuController.InventorySubMenuGrid.transform))
			{
				return;
			}

			//if solarsystemsubmenu is in use and is not already open
			if (MenuController.SolarSystemSubMenuController && MenuController.SolarSystemSubMenuController.enabled && MenuController.CurrentSubMenu != MenuController.InventorySubMenu)
			{
				//Open a solar system controller window
				OpenSolarSystemSubMenu();
				//Add Event to uicamera
				UICamera.onPress += HandleUICameraPress;
			}
			else
			{
				//Open the inventory submenu
				OpenInventorySubMenu();
				//if the solar system controller is in use, renable it
				if (MenuController.SolarSystemSubMenuController)
					MenuController.SolarSystemSubMenuController.enabled = true;
				//Add Event to uicamera
				UICamera.onPress += HandleUICameraPress;
			}
		}

		void OnHoverOut()
		{
		}

		/// <summary>
		/// Returns the time still left, total minus elapsed; the display mode is not used yet.
		/// </summary>
		string ShowDisplayTime()
		{
			double lTimeLeft = ProgressBar.value * _TotalActionTime;
			switch (_TimeDisplay)
			{
				case TimeDisplayEnum.RealTimeRemaining:
					break;
				case TimeDisplayEnum.RealTimeDate:
					break;
				case TimeDisplayEnum.GameTimeDate:
					break;
				case TimeDisplayEnum.GameTimeRemaining:
					break;
				case TimeDisplayEnum.PercentageComplete:
					break;
				default:
					break;
			}
			// Example: 0.25 of a 120 second action gives 30 elapsed, so 90 is passed on.
			return TruncMethods.TruncTime((long)_TotalActionTime - (long)lTimeLeft).ToString();
		}

		public void SetTotalActionTime()
		{
		}

		/// <summary>
		/// Only works in the solar system view; the camera jump starts after delay seconds.
		/// </summary>
		public void GoToInventoryItem(float delay = 1.5f)
		{
			if (MenuController.InSolarSystem)
			{
				Transform lCurrentTarget = Camera.main.GetComponent<CameraController>().Target;
				if (!lCurrentTarget)
				{
					Debug.LogError("Camera target was null so GoToInventoryItem failed.");
					return;
				}

				// Matches the object itself or a marker that groups several objects at one
				// location.
				SpaceObjectComponent lInventoryObject = new List<SpaceObjectComponent>(_Inventory.GetComponentsInChildren<SpaceObjectComponent>()).Find(component =>
				{
					if (component.SpaceObjectXML.ObjectId.Equals(InternalSpaceObject.ObjectId))
					{
						return true;
					}
					//This checks if its a spaceobjectmarker and the spaceobjectmarker is in the objects at this location
					else if (component.GetComponent<SpaceObjectMarker>() != null && component.GetComponent<SpaceObjectMarker>().ObjectsAtThisLocation.Find(so => so.ObjectId.Equals(InternalSpaceObject.ObjectId)) != null)
					{
						return true;
					}
					return false;
				});

				if (!lInventoryObject)
				{
					Debug.LogError("No inventory object found");
					return;
				}

				// Stops any earlier jump so two coroutines never fight over the camera.
				CancelGoToInventoryItem();
				_GotoInventoryObject = SetInventoryAsTarget(lInventoryObject.transform, delay);
				StartCoroutine(_GotoInventoryObject);
			}
		}

		public void CancelGoToInventoryItem()
		{
			if (_GotoInventoryObject != null)
			{
				StopCoroutine(_GotoInventoryObject);
				_GotoInventoryObject = null;
			}
		}

		public void OpenSolarSystemSubMenu()
		{
			//Sets the current space object to this prefab for editing
			MenuController.CurrentSpaceObject = InternalSpaceObject;
			//disable the Solar System controller to remove highlighting
			MenuController.SolarSystemSubMenuController.enabled = false;
			//Set Labels
			MenuController.SolarSystemSubMenu.GetComponentInChildren<UILabel>().text = InternalSpaceObject.GetInfo();
			//Set sprite
			MenuController.SolarSystemSubMenuController.SolarSystemSubMenuImage.atlas = MenuController.SolarSystemSubMenuController.SpaceObjectAtlas;
			MenuController.SolarSystemSubMenuController.SolarSystemSubMenuImage.spriteName = InternalSpaceObject.SpaceObjectType + "Image";
			//Open the window
			MenuController.SolarSystemSubMenu.GetComponent<TweenPosition>().PlayForward();
		}

		public void OpenInventorySubMenu()
		{
			//Sets the current space object to this prefab for editing
			MenuController.CurrentSpaceObject = InternalSpaceObject;
			//Sets all the information in the Inventory submenu
			MenuController.InventorySubMenu.GetComponent<InventorySubMenuController>().PopulateInventorySubMenu(InternalSpaceObject);
			//Open the inventory submenu
			MenuController.Instance.OpenSubMenu(MenuController.InventorySubMenu);
		}


		public void ChangeTimeDisplay()
		{
		}
		/// <summary>
		/// Links both sides, child AssignedTo and parent Assignees, saving each only when it
		/// changed.
		/// </summary>
		public void AssignParent()
		{

			//Check if Parent object of this object's id is not equal to the parents id assigned to this object
			if (InternalSpaceObject.AssignedTo != MenuController.CurrentSpaceObject.ObjectId)
			{
				//Set the parents id as this objects id
				InternalSpaceObject.AssignedTo = MenuController.CurrentSpaceObject.ObjectId;
				//Update the file
				IOController.SaveSpaceObject(InternalSpaceObject, false);
			}

			//Check if parent object contains this object as a child
			if (!MenuController.CurrentSpaceObject.Assignees.Contains(InternalSpaceObject.ObjectId))
			{
				//Add this object as a child to the parent object
				MenuController.CurrentSpaceObject.Assignees.Add(InternalSpaceObject.ObjectId);
				//Update the file
				IOController.SaveSpaceObject(MenuController.CurrentSpaceObject, false);
			}
		}

		/// <summary>
		/// Method that is called when one of the action buttons is pressed, this method sets the last action 
		/// and last action time of this object for missions, 
		/// It also initiates the object's loading bar and changes the button activities in the inventory submenu
		/// </summary>
		/// <param name="action">Action that was performed</param>
		public void SaveSetActionTimeAndBar(Enumerations.Action action)
		{
			// Ignored while an action is already in progress, so a running timer is not restarted.
			if (!ProgressBar.gameObject.activeInHierarchy)
			{
				// If rocket setup to set player rocket id
				if (action.Equals(Enumerations.Action.Launch))
				{
					// Launching records this object as the player's rocket.
					IOController.Player.RocketId = InternalSpaceObject.ObjectId;
					IOController.SavePlayer();
				}
				//Reset mission timer if mission action
				if (action.Equals(Enumerations.Action.Mission))
				{
					// Set last action on the matching object in the space object list
					SpaceObject lSpaceObject = IOController.SpaceObjectList.Find(delegate (SpaceObject x) { return x.ObjectId.Equals(InternalSpaceObject.ObjectId); });
					lSpaceObject.LastAction = action;
					lSpaceObject.LastActionTime = DateTime.Now;
					// Set last action and start action time to now
					InternalSpaceObject.LastAction = action;
					InternalSpaceObject.LastActionTime = DateTime.Now;
					// Update Files
					IOController.SaveSpaceObject(InternalSpaceObject, false);
				}
				//if action going to take time to perform
				if (action.Equals(Enumerations.Action.Mission) || InternalSpaceObject.Actions[action] != 0)
				{
					ProgressBar.gameObject.SetActive(true);
					ProgressBar.value = 0;

					if (MenuController.CurrentSubMenu && MenuController.CurrentSubMenu.Equals(MenuController.InventorySubMenu))
					{
						MenuController.CurrentSubMenu.GetComponent<InventorySubMenuController>().ToggleButtonStatus(false, action.ToString());
					}
					ItemActionButton1.gameObject.SetActive(false);
					ItemActionButton2.gameObject.SetActive(false);
				}
				SetTotalActionTime();
			}

		}

		/// <summary>
		/// Method that is called when the item's name is changed this method updates the item's spaceObject name,
		/// updates the data file, and refreshes the display in the inventory submenu 
		/// </summary>
		public void ChangeName()
		{
			UIInput lItemInput = transform.Find("ItemInput").GetComponent<UIInput>();
			// An empty name is rejected and the input is reset to the current name.
			if (!string.IsNullOrEmpty(lItemInput.value))
			{
				InternalSpaceObject.Name = lItemInput.value;
				IOController.SaveSpaceObject(InternalSpaceObject, false);
				MenuController.InventorySubMenu.GetComponent<InventorySubMenuController>().PopulateInventorySubMenu(InternalSpaceObject);
			}
			else
			{
				lItemInput.defaultText = InternalSpaceObject.Name;
				lItemInput.value = InternalSpaceObject.Name;
			}

			lItemInput.isSelected = false;
		}

		private IEnumerator SetInventoryAsTarget(Transform marker, float delay)
		{
			yield return new WaitForSeconds(delay);
			CameraController lControl = Camera.main.GetComponent<CameraController>();
			Transform lCurrentTarget = lControl.Target;

			// Objects in orbit are targeted directly; otherwise the camera moves to a surface
			// coordinate on their body.
			if (InternalSpaceObject.InOrbit)
				lControl.SetTarget(marker, false);
			else if (lCurrentTarget.name.Equals(InternalSpaceObject.CenterOfGravity))
				lControl.SetToCoordinate(UtilityMethods.PositionToCoordinates(lCurrentTarget.InverseTransformPoint(marker.position)));
			else
			{
				lControl.SetTarget(SolarSystemController.GetPlanet(InternalSpaceObject.CenterOfGravity), false);
				// Waits for the camera to reach the planet, then a short pause, before moving to
				// the coordinate.
				yield return new WaitUntil(() => lControl.CompletedTravel);
				yield return new WaitForSeconds(.25f);
				lControl.SetToCoordinate(UtilityMethods.PositionToCoordinates(SolarSystemController.GetPlanet(InternalSpaceObject.CenterOfGravity).InverseTransformPoint(marker.position)));
			}
		}
		#endregion
	}
}
