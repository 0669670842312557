// Stand-in for PlayMaker's variables (FsmVariables, FsmBool, FsmString): named values that hold what is set.
// Only the global set exists here; each value set is logged, as PlayMaker's Globals window would show it.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmBool
    {
        private bool _Value;

        public string Name { get; }

        public bool Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                Debug.Log("PlayMaker global " + Name + " = " + value);
            }
        }

        public FsmBool(string name)
        {
            Name = name;
        }
    }

    public class FsmString
    {
        private string _Value;

        public string Name { get; }

        public string Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                Debug.Log("PlayMaker global " + Name + " = " + value);
            }
        }

        public FsmString(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// A set of named variables. The global set stands for the project's globals asset, which would
    /// declare every global the scripts name: a name is declared the first time it is looked up.
    /// </summary>
    public class FsmVariables
    {
        public static FsmVariables GlobalVariables { get; } = new FsmVariables();

        private readonly Dictionary<string, FsmBool> _Bools = new Dictionary<string, FsmBool>();
        private readonly Dictionary<string, FsmString> _Strings = new Dictionary<string, FsmString>();

        public FsmBool FindFsmBool(string name)
        {
            if (!_Bools.TryGetValue(name, out FsmBool variable))
            {
                variable = new FsmBool(name);
                _Bools[name] = variable;
            }
            return variable;
        }

        public FsmString FindFsmString(string name)
        {
            if (!_Strings.TryGetValue(name, out FsmString variable))
            {
                variable = new FsmString(name);
                _Strings[name] = variable;
            }
            return variable;
        }
    }
}
