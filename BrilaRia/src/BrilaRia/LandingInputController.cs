/*
 * Maps named keys to actions and fires each action's UnityEvent<bool>. Start builds lookups from
 * the inspector lists. Update polls Unity key events and passes them to InputPress and
 * InputRelease, which fire events only when a key's pressed state changes. Constant actions
 * instead receive the current state every frame, and GetInput reports a key's state.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;


namespace BrilaRia
{
    public class LandingInputController : InputController
    {
        /// <summary>
        /// Keyed by action and built in Start, where a duplicate action is logged and the first
        /// entry is kept.
        /// </summary>
        private Dictionary<Action, ActionConnection> _ActionConnections;
        private Dictionary<string, ActionConnection> _InputAction;
        /// <summary>
        /// Pressed state per key name; its key set is the set of known inputs.
        /// </summary>
        private Dictionary<string, bool> _InputState;

        public bool CheckUnityInputEvents = true;
        public List<InputConnection> InputConnections = new List<InputConnection>();
        public List<ActionConnection> ActionConnections = new List<ActionConnection>();

        private void Start()
        {
            _ActionConnections = new Dictionary<Action, ActionConnection>();
            foreach (ActionConnection action in ActionConnections)
            {
                if (_ActionConnections.ContainsKey(action.Action))
                {
                    Debug.LogErrorFormat("'{0}' is already in ActionConnections!", action.Action);
                    continue;
                }
                _ActionConnections[action.Action] = action;
            }

            _InputAction = new Dictionary<string, ActionConnection>();
            _InputState = new Dictionary<string, bool>();
            foreach (InputConnection input in InputConnections)
            {
                _InputState[input.Input] = false;
                // Every input must name an action present in ActionConnections, or this throws; a
                // repeated key name keeps the later mapping.
                _InputAction[input.Input] = _ActionConnections[input.InputAction];
            }
        }

        private void Update()
        {
            if (CheckUnityInputEvents)
            {
                // The keys are copied because InputPress and InputRelease write to _InputState
                // while the loop runs.
                string[] keys = new string[_InputState.Keys.Count];
                _InputState.Keys.CopyTo(keys, 0);

                foreach (string key in keys)
                {
                    // Key names go to Input.GetKeyDown and GetKeyUp, so they must be names Unity
                    // recognises.
                    if (Input.GetKeyDown(key))
                        InputPress(key);
                    if (Input.GetKeyUp(key))
                        InputRelease(key);
                }
            }

            foreach (string key in _InputState.Keys)
            {
                // Constant actions get the current state every frame, true while the key is held.
                if (_InputAction[key].ActionExecutionType == ActionExecutionType.Constant)
                    _InputAction[key].OnAction.Invoke(_InputState[key]);
            }
        }

        #region Methods

        /// <summary>
        /// Unlike GetInput, this indexes _InputState directly and throws for a key not in
        /// InputConnections.
        /// </summary>
        public override void InputPress(string input)
        {
            // Repeated presses of a held key are ignored, so Down and Change fire once per press.
            if (!_InputState[input])
            {
                _InputState[input] = true;
                ActionExecutionType executionType = _InputAction[input].ActionExecutionType;
                if (executionType == ActionExecutionType.Change ||
                    executionType == ActionExecutionType.Down)
                    _InputAction[input].OnAction.Invoke(true);
            }
        }

        public override void InputRelease(string input)
        {
            // Release mirrors press: only a held key is released, which fires false for Up and
            // Change actions.
            if (_InputState[input])
            {
                _InputState[input] = false;
                ActionExecutionType executionType = _InputAction[input].ActionExecutionType;
                if (executionType == ActionExecutionType.Change ||
                    executionType == ActionExecutionType.Up)
                    _InputAction[input].OnAction.Invoke(false);
            }
        }

        public override bool GetInput(string key)
        {
            // Unknown keys read as not pressed.
            if (_InputState.ContainsKey(key))
                return _InputState[key];
            return false;
        }

        #endregion

        #region Internal Classes

        [System.Serializable]
        public class InputConnection
        {
            public string Input;
            public Action InputAction;
        }

        [System.Serializable]
        public class ActionConnection
        {
            public Action Action;
            public ActionExecutionType ActionExecutionType;
            public BoolEvent OnAction;
        }


        [System.Serializable]
        public class BoolEvent : UnityEvent<bool> { }

        #endregion

        #region Internal Enum

        public enum Action
        {
            StrafeLeft,
            StrafeRight,
            StrafeForward,
            StrafeBackward,

            TiltLeft,
            TiltRight,
            TiltForward,
            TiltBackward,

            MainThrust,
            LandingGear,
            Camera,
            SelfDestruct,
            Pause,
        }

        /// <summary>
        /// Sets when an action fires: Up on release, Down on press, Constant every frame with the
        /// current state, and Change on both transitions.
        /// </summary>
        public enum ActionExecutionType
        {
            Up,
            Down,
            Constant,
            Change,
        }

        #endregion
    }
}
