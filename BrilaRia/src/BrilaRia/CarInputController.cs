/*
 * Turns named inputs into bool events on a car. The inspector lists map each input string to one
 * of four actions and each action to one event and trigger mode. Start builds lookup tables from
 * those lists, and it must run before InputPress or InputRelease is used. Key edges come either
 * from Unity's keyboard polling in Update or from outside callers of InputPress and InputRelease.
 * Both paths update a shared held-state table, which Update also reads to fire Constant actions
 * every frame.
 */
using UnityEngine;

namespace BrilaRia
{
	public class CarInputController : MonoBehaviour
	{
		public bool CheckUnityInputEvents = true;

		public enum Action
		{
			TurnLeft,
			TurnRight,
			Accelerate,
			Stop
		}

		public enum ActionExecutionType
		{
			Up,
			Down,
			Constant,
			Change
		}

		[System.Serializable]
		public class InputConnection
		{
			public string Input;
			public Action InputAction;
		}
		public System.Collections.Generic.List<InputConnection> InputConnections = new System.Collections.Generic.List<InputConnection>();

		[System.Serializable]
		public class ActionConnection
		{
			public Action Action;
			public ActionExecutionType ActionExecutionType;
			public BoolEvent OnAction;
		}
		public System.Collections.Generic.List<ActionConnection> ActionConnections = new System.Collections.Generic.List<ActionConnection>();

		[System.Serializable]
		public class BoolEvent : UnityEngine.Events.UnityEvent<bool>
		{
		}

		private System.Collections.Generic.Dictionary<string, ActionConnection> _InputAction;
		private System.Collections.Generic.Dictionary<string, bool> _InputState;
		private System.Collections.Generic.Dictionary<Action, ActionConnection> _ActionConnections;

		// Use this for initialization
		void Start()
		{
			_ActionConnections = new System.Collections.Generic.Dictionary<Action, ActionConnection>();
			foreach (var ac in ActionConnections)
			{
				// Only the first connection for an action is kept; later duplicates are logged and
				// dropped.
				if (_ActionConnections.ContainsKey(ac.Action))
				{
					Debug.LogErrorFormat("'{0}' is already in ActionConnections!", ac.Action);
				}
				else
				{
					_ActionConnections[ac.Action] = ac;
				}
			}
			_InputAction = new System.Collections.Generic.Dictionary<string, ActionConnection>();
			_InputState = new System.Collections.Generic.Dictionary<string, bool>();
			foreach (var ic in InputConnections)
			{
				// Every input starts released. A repeated input string overwrites the earlier
				// entry, so the last mapping wins.
				_InputState[ic.Input] = false;
				// Every mapped action needs a connection in ActionConnections, or this lookup
				// throws KeyNotFoundException.
				_InputAction[ic.Input] = _ActionConnections[ic.InputAction];
			}
		}

		// Update is called once per frame
		void Update()
		{
			if (CheckUnityInputEvents)
			{
				// The keys are copied first because InputPress and InputRelease write into
				// _InputState, and changing a Dictionary while enumerating its keys throws.
				var keys = new string[_InputState.Keys.Count];
				_InputState.Keys.CopyTo(keys, 0);
				foreach (var key in keys)
				{
					if (Input.GetKeyDown(key))
					{
						InputPress(key);
					}
					if (Input.GetKeyUp(key))
					{
						InputRelease(key);
					}
				}
			}

			// For 'constant' ActionExecutionType, call the action
			foreach (var key in _InputState.Keys)
			{
				// Constant actions fire every frame with the current held state, so a released key
				// sends false each frame.
				if (_InputAction[key].ActionExecutionType == ActionExecutionType.Constant)
				{
					_InputAction[key].OnAction.Invoke(_InputState[key]);
				}
			}
		}

		public void InputPress(string input)
		{
			// Presses while the input is already held are ignored, so Down and Change fire once
			// per press. An unmapped input string throws.
			if (!_InputState[input])
			{
				_InputState[input] = true;
				switch (_InputAction[input].ActionExecutionType)
				{
					case ActionExecutionType.Change:
					case ActionExecutionType.Down:
						_InputAction[input].OnAction.Invoke(true);
						break;
				}
			}
		}

		public void InputRelease(string input)
		{
			// Change sends true on press and false on release. Up sends only the false on release.
			if (_InputState[input])
			{
				_InputState[input] = false;
				switch (_InputAction[input].ActionExecutionType)
				{
					case ActionExecutionType.Change:
					case ActionExecutionType.Up:
						_InputAction[input].OnAction.Invoke(false);
						break;
				}
			}
		}
	}
}
