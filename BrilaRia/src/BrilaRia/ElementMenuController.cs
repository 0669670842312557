using UnityEngine;
using System.Collections.Generic;
using System;
using BrilaRia;

namespace BrilaRia
{
	public class ElementMenuController : MonoBehaviour
	{
		#region Fields
		UIButton _StopButton;
		UIButton _DumpButton;
		UIButton _AnalyzeButton;
		UILabel _RockResultsLabel;
		UILabel _WaterResultsLabel;
		UILabel _UnknownResultsLabel;
		UILabel _CurrentLoadLabel;
		UILabel _MaxCapacityLabel;
		UILabel _RockTotalLabel;
		UILabel _WaterTotalLabel;
		UILabel _UnknownTotalLabel;
		UILabel _CommLabel;
		UILabel _DebugInfo;
		Rover _Rover;
		bool _ButtonsAlreadySet;
		Transform _CameraTarget;
		CameraController _CamControl;
		public bool TestingRover;
		[Tooltip("Set to -5 to use Rover Communication Strength")]
		public int TestCommStrength = -5;
		#endregion

		#region Methods
		void Start()
		{
			// Get camera controller with the camera
			_CamControl = Camera.main.GetComponent<CameraController>();
			_CameraTarget = _CamControl.Target;
			// Get communication label
			_CommLabel = transform.Find("CommunicationPopUp/CommPopUpLabel").GetComponent<UILabel>();
			// Get debug Info label and set to visible
			_DebugInfo = transform.Find("DebugInfoLabel").GetComponent<UILabel>();
			_DebugInfo.gameObject.SetActive(TestingRover);
		}

		/// <summary>
		/// Polls the camera target each frame and shows the menu only while a collector bot is
		/// targeted.
		/// </summary>
		void Update()
		{
			//Check if target has changed
			if (_CamControl != null)
			{
				if (_CameraTarget != _CamControl.Target)
				{
					// Unbinding before the target changes stops the buttons acting on the previous
					// rover.
					if (_ButtonsAlreadySet)
					{
						GetComponent<UITweener>().PlayReverse();
						ResetButtons();
					}
					// Stored after the reset so the change is handled once, not every frame.
					_CameraTarget = _CamControl.Target;
				}
			}
			//Check that target object is a collector bot
			if (_CameraTarget != null && _CameraTarget.transform.name.Contains("CollectorBot"))
			{
				// Calculate Communication Message based of comm strength
				_CommLabel.text = CalculateCommMessage();
				// Show Element Menu
				if (!_ButtonsAlreadySet)
				{
					// Binding happens after CalculateCommMessage, which assigns _Rover; the
					// triggers need that rover.
					SetButtons();
					GetComponent<UITweener>().PlayForward();
				}
			}
			//Enable debug info
			_DebugInfo.gameObject.SetActive(TestingRover && _CameraTarget.transform.name.Contains("CollectorBot"));
			if (TestingRover && _CameraTarget.transform.name.Contains("CollectorBot"))
			{
				_DebugInfo.text = _Rover.DebugInformation();
			}

		}

		void SetButtons()
		{
			//Stop Button
			UIEventTrigger lStopButtonTriggers = transform.Find("ElementMenuStopButton").GetComponent<UIEventTrigger>();
			lStopButtonTriggers.Add("onPress", _Rover, "StopVehicle");
			//Dump Button
			UIEventTrigger lDumpButtonTriggers = transform.Find("ElementMenuDumpButton").GetComponent<UIEventTrigger>();
			lDumpButtonTriggers.Add("onPress", _Rover, "ClearInventory");
			//Analyze Button
			UIEventTrigger lAnalyzeButtonTriggers = transform.Find("ElementMenuAnalyzeButton").GetComponent<UIEventTrigger>();
			lAnalyzeButtonTriggers.Add("onPress", _Rover, "StartAnalysis");
			//Return Home Button
			UIEventTrigger lReturnButtonTriggers = transform.Find("ElementMenuReturnButton").GetComponent<UIEventTrigger>();
			lReturnButtonTriggers.Add("onPress", _Rover, "ReturnToBase");

			_ButtonsAlreadySet = true;
		}

		/// <summary>
		/// Removes the handlers bound in SetButtons, including the return button, so each new rover
		/// starts with a single handler per button.
		/// </summary>
		void ResetButtons()
		{
			//Stop Button
			UIEventTrigger lStopButtonTriggers = transform.Find("ElementMenuStopButton").GetComponent<UIEventTrigger>();
			lStopButtonTriggers.Remove("onPress", "StopVehicle");
			//Dump Button
			UIEventTrigger lDumpButtonTriggers = transform.Find("ElementMenuDumpButton").GetComponent<UIEventTrigger>();
			lDumpButtonTriggers.Remove("onPress", "ClearInventory");
			//Analyze Button
			UIEventTrigger lAnalyzeButtonTriggers = transform.Find("ElementMenuAnalyzeButton").GetComponent<UIEventTrigger>();
			lAnalyzeButtonTriggers.Remove("onPress", "StartAnalysis");
			//Return Home Button
			UIEventTrigger lReturnButtonTriggers = transform.Find("ElementMenuReturnButton").GetComponent<UIEventTrigger>();
			lReturnButtonTriggers.Remove("onPress", "ReturnToBase");

			_ButtonsAlreadySet = false;
		}

		/// <summary>
		/// Also refreshes _Rover from the current camera target, which SetButtons and the debug
		/// label rely on.
		/// </summary>
		string CalculateCommMessage()
		{
			string lCommMessage = "---";

			// Get comm strength on rover
			_Rover = _CameraTarget.GetComponent<Rover>();
			// -5 is the sentinel for using the rover's live value; any other inspector value
			// overrides it for testing.
			int lCommStrength = TestCommStrength != -5 ? TestCommStrength : _Rover.CommunicationStrength;

			// Test Comm strength and show appropriate message
			switch (lCommStrength)
			{
				case -1:
					lCommMessage = "Communication [FF0000]Endangered[-]!!!";
					break;
				case 0:
					lCommMessage = "[FF00FF]Weak[-] Signal";
					break;
				case 1:
					lCommMessage = "Adequate Signal";
					break;
				case 2:
					lCommMessage = "[00FF00]Strong[-] Signal";
					break;
				default:
					// Values below -1 are treated as an error; values above 2 still read as a
					// strong signal.
					if (lCommStrength < -1)
					{
						lCommMessage = "Communication [FF0099]Error[-]!";
					}
					else
					{
						lCommMessage = "[00FF00]Strong[-] Signal";
					}
					break;
			}

			return lCommMessage;
		}

		public void ClearGrid()
		{
			UIGrid lGrid = transform.Find("AnalysisPopUp/AnalysisScrollView/AnalysisGrid").GetComponent<UIGrid>();

			// GetComponentsInChildren includes the grid's own transform, so it is skipped to keep
			// the grid itself.
			foreach (Transform lChild in lGrid.transform.GetComponentsInChildren<Transform>())
			{
				if (lChild != lGrid.transform)
				{
					Destroy(lChild.gameObject);
				}
			}
		}

		/// <summary>
		/// analysisResults is entries split by '|', each "name;percent", where the name part before
		/// ':' names the objects. For example "Fe:Iron;40%|Si:Silicon;20%" gives labels FeCompound
		/// and FePercent, then SiCompound and SiPercent. An entry without ';' throws on the percent
		/// lookup.
		/// </summary>
		public void DisplayAnalysis(string analysisResults, bool clearGrid = false)
		{
			// Get grid
			UIGrid lGrid = transform.Find("AnalysisPopUp/AnalysisScrollView/AnalysisGrid").GetComponent<UIGrid>();

			if (clearGrid)
			{
				ClearGrid();
			}

			// Each entry adds two labels to the grid, name then percent, so the grid alternates
			// them.
			for (int i = 0; i < analysisResults.Split('|').Length; i++)
			{
				// Instantiate Element display label
				GameObject lElementDisplay = (GameObject)Instantiate(Resources.Load("Menus/AnalysisDisplayLabel", typeof(GameObject)));
				// Assign it to the grid
				lElementDisplay.transform.SetParent(lGrid.transform);
				// Input the element name
				lElementDisplay.transform.GetComponent<UILabel>().text = analysisResults.Split('|')[i].Split(';')[0];
				// Name the UILabel
				lElementDisplay.name = analysisResults.Split('|')[i].Split(';')[0].Split(':')[0] + "Compound";
				// Instantiate Percent display LABEL
				GameObject lPercentDisplay = (GameObject)Instantiate(Resources.Load("Menus/AnalysisDisplayLabel", typeof(GameObject)));
				// Assign it to the grid
				lPercentDisplay.transform.SetParent(lGrid.transform);
				// Input the element percentage
				lPercentDisplay.transform.GetComponent<UILabel>().text = analysisResults.Split('|')[i].Split(';')[1];
				// Name the UILabel
				lPercentDisplay.name = analysisResults.Split('|')[i].Split(';')[0].Split(':')[0] + "Percent";
			}
		}
		#endregion
	}
}
