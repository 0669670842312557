/*
 * Fills a label with the player's previous events, one per line, each time the main menu's time
 * label is clicked. The exit button passes this object to the menu controller's CloseSubMenu.
 */
using UnityEngine;
using BrilaRia;

namespace BrilaRia
{
	public class DialogSubMenuController : MonoBehaviour
	{
		#region Fields
		public UIEventTrigger ExitButton;
		public UILabel DialogSubMenuDetails;
		#endregion

		#region Methods
		private void Start()
		{
			UILabel lTimeLabel = MenuController.MainMenuController.TimeLabel;
			UIEventTrigger lButtonData = lTimeLabel.GetComponent<UIEventTrigger>();
			lButtonData.Add("onClick", this, "PopulateHistory");

			ExitButton.Add("onClick", MenuController.Instance, "CloseSubMenu", gameObject);
		}

		public void SelectEvent()
		{
			Debug.LogError("Event clicked: " + DialogSubMenuDetails.GetWordAtPosition(Input.mousePosition) + "   x:" + Input.mousePosition.x + "  y:" + Input.mousePosition.y);
		}

		public void PopulateHistory()
		{
			// Cleared first so each click rebuilds the list instead of adding to the last one.
			// With no previous events the label stays empty.
			DialogSubMenuDetails.text = string.Empty;

			foreach (BrilaRia.Enumerations.EventType lEvent in IOController.Player.PreviousEvents)
			{
				DialogSubMenuDetails.text += lEvent + "\n";
			}

			// The text was built up piece by piece, so the label is marked dirty and updated here
			// to redraw at once.
			DialogSubMenuDetails.SetDirty();
			DialogSubMenuDetails.SetCurrentProgress();
			DialogSubMenuDetails.Update();
		}
		#endregion
	}
}
