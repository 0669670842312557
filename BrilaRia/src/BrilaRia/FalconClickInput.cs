/*
 * Exposes a button's pressed state as IsClicked. In toggle mode the trigger is click, otherwise
 * press; release always clears the state.
 */
using UnityEngine;

namespace BrilaRia
{
	public class FalconClickInput : MonoBehaviour
	{
		public bool IsToggle = false;

		
		public bool IsClicked { get; private set; }

		// Use this for initialization
		void Start()
		{
			IsClicked = false;
			var lTrigger = GetComponent<UIEventTrigger>();
			if (IsToggle)
			{
				lTrigger.Add("onClick", this, "Clicked");
			}
			else
			{
				lTrigger.Add("onPress", this, "Clicked");
			}
			lTrigger.Add("onRelease", this, "Released");
		}

		public void Clicked()
		{
			IsClicked = true;
		}

		public void Released()
		{
			IsClicked = false;
		}
	}
}
