/*
 * Abstract per-key input sink: SendKeyOnTouch presses, releases and queries keys by string through
 * it.
 */
using UnityEngine;

namespace BrilaRia {
	public abstract class InputController : MonoBehaviour {
		public abstract void InputPress (string key);

		public abstract bool GetInput (string key);

		public abstract void InputRelease (string key);
	}
}
