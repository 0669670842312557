// Stand-in for Unity's animation types (Animator, AnimatorStateInfo, AnimatorClipInfo, AnimationCurve): an Animator keeps its parameters and the state last played, and goes through the states a scene gives a trigger; a curve really evaluates.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The Animator keeps the parameters set on it and, per layer, the state last asked for with
    /// Play (the state does not advance by itself). A trigger reads as a bool that stays set; a
    /// trigger the scene's controller gives states (AddTriggerStates) takes the layer through
    /// them, each for its time with a clip, then back.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<int, AnimatorStateInfo> _states = new Dictionary<int, AnimatorStateInfo>();
        private readonly Dictionary<int, string> _stateNames = new Dictionary<int, string>();
        private readonly Dictionary<string, (int layer, (string name, float seconds)[] states)> _triggerStates = new Dictionary<string, (int, (string, float)[])>();
        private readonly Dictionary<int, ((string name, float seconds)[] states, float start)> _entered = new Dictionary<int, ((string, float)[], float)>();

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return _floats.TryGetValue(name, out float value) ? value : 0f;
        }

        public void SetInteger(string name, int value)
        {
            _ints[name] = value;
        }

        public int GetInteger(string name)
        {
            return _ints.TryGetValue(name, out int value) ? value : 0;
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return _bools.TryGetValue(name, out bool value) && value;
        }

        public void SetTrigger(string name)
        {
            _bools[name] = true;
            if (_triggerStates.TryGetValue(name, out (int layer, (string, float)[] states) entry))
            {
                _entered[entry.layer] = (entry.states, Time.time);
            }
        }

        /// <summary>For a scene (its controller): the states, each with its length in seconds, the trigger takes the layer through.</summary>
        public void AddTriggerStates(string trigger, int layer, params (string name, float seconds)[] states)
        {
            _triggerStates[trigger] = (layer, states);
        }

        /// <summary>For the runner: each parameter set so far and its value, by name.</summary>
        public SortedDictionary<string, object> ParameterValues
        {
            get
            {
                SortedDictionary<string, object> values = new SortedDictionary<string, object>();
                foreach (KeyValuePair<string, float> pair in _floats)
                {
                    values[pair.Key] = pair.Value;
                }
                foreach (KeyValuePair<string, int> pair in _ints)
                {
                    values[pair.Key] = pair.Value;
                }
                foreach (KeyValuePair<string, bool> pair in _bools)
                {
                    values[pair.Key] = pair.Value;
                }
                return values;
            }
        }

        /// <summary>Makes the named state current on that layer (-1: the first layer).</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            int hash = NameHash(stateName);
            _stateNames[hash] = stateName;
            Play(hash, layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            if (layer < 0)
            {
                layer = 0;
            }
            _states[layer] = new AnimatorStateInfo(stateNameHash, normalizedTime);
        }

        /// <summary>Nothing is recorded, so there is no playback to stop.</summary>
        public void StopPlayback()
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (_entered.TryGetValue(layerIndex, out ((string name, float seconds)[] states, float start) entered))
            {
                float time = Time.time - entered.start;
                foreach ((string name, float seconds) in entered.states)
                {
                    if (time < seconds)
                    {
                        return new AnimatorStateInfo(NameHash(name), time / seconds, seconds);
                    }
                    time -= seconds;
                }
            }
            return _states.TryGetValue(layerIndex, out AnimatorStateInfo info) ? info : default;
        }

        /// <summary>The clips playing on the layer: one in a state a trigger entered, else none.</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new AnimatorClipInfo[GetCurrentAnimatorStateInfo(layerIndex).length > 0f ? 1 : 0];
        }

        /// <summary>A state's hash: 32-bit FNV-1a of its name (the empty name, the default state, is 0).</summary>
        internal static int NameHash(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return 0;
            }
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }
    }

    /// <summary>A layer's current state: which one, where in it, and its clip's length (0 for a state played without one).</summary>
    public struct AnimatorStateInfo
    {
        private readonly int _hash;
        private readonly float _normalizedTime;
        private readonly float _length;

        internal AnimatorStateInfo(int hash, float normalizedTime, float length = 0f)
        {
            _hash = hash;
            _normalizedTime = normalizedTime;
            _length = length;
        }

        public int shortNameHash
        {
            get { return _hash; }
        }

        public float normalizedTime
        {
            get { return _normalizedTime; }
        }

        public float length
        {
            get { return _length; }
        }

        /// <summary>True if this is the state of that name (a layer never played is in no named state).</summary>
        public bool IsName(string name)
        {
            return _hash != 0 && Animator.NameHash(name) == _hash;
        }
    }

    /// <summary>A clip playing in a state.</summary>
    public struct AnimatorClipInfo
    {
    }

    /// <summary>
    /// A curve through keys. Only the two-key ease curve is made by the scripts: between the keys
    /// it eases with zero slope at both ends (a cubic Hermite segment), and before or after them it
    /// holds the end values.
    /// </summary>
    public class AnimationCurve
    {
        private float _t0;
        private float _v0;
        private float _t1;
        private float _v1;
        private bool _hasKeys;

        /// <summary>An empty curve: evaluates to 0.</summary>
        public AnimationCurve()
        {
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve
            {
                _t0 = timeStart,
                _v0 = valueStart,
                _t1 = timeEnd,
                _v1 = valueEnd,
                _hasKeys = true
            };
        }

        public float Evaluate(float time)
        {
            if (!_hasKeys)
            {
                return 0f;
            }
            if (time <= _t0 || _t1 <= _t0)
            {
                return time < _t1 ? _v0 : _v1;
            }
            if (time >= _t1)
            {
                return _v1;
            }
            float s = (time - _t0) / (_t1 - _t0);
            float h = s * s * (3f - 2f * s);
            return _v0 + (_v1 - _v0) * h;
        }
    }
}
