/*
 * Switches this object's UIToggle on when it is clicked or selected; it never turns the toggle
 * off.
 */
using UnityEngine;

namespace BrilaRia {
	public class ToggleClick : MonoBehaviour {
		// Use this for initialization
		void Start () {
			this.GetComponent<UIEventTrigger>().Add("onClick", this, "SelectButton");
			this.GetComponent<UIEventTrigger>().Add("onSelect", this, "SelectButton");
		}

		public void SelectButton () {
			this.GetComponent<UIToggle>().value = true;
		}
	}
}
