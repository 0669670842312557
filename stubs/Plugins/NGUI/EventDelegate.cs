// Stand-in for NGUI's EventDelegate: a call kept as a callback or as target + method name, run by reflection with its parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>One argument of a call by name: a value, or an object (and optionally one of its fields).</summary>
    [System.Serializable]
    public class Parameter
    {
        // The names of UIEventTrigger's lists, as callers pass them to UIEventTrigger.Add.
        public const string onClick = "onClick";
        public const string onHoverOver = "onHoverOver";
        public const string onHoverOut = "onHoverOut";

        public UnityEngine.Object obj;
        public string field;
        public Type expectedType = typeof(void);

        object mValue;
        bool mHasValue;

        public Parameter()
        {
        }

        public Parameter(object value)
        {
            this.value = value;
        }

        public Parameter(UnityEngine.Object obj, string field)
        {
            this.obj = obj;
            this.field = field;
        }

        /// <summary>The value given, else obj's named field or property, else obj itself.</summary>
        public object value
        {
            get
            {
                if (mHasValue)
                {
                    return mValue;
                }
                if (!ReferenceEquals(obj, null) && !string.IsNullOrEmpty(this.field))
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                    for (Type t = obj.GetType(); t != null; t = t.BaseType)
                    {
                        FieldInfo f = t.GetField(this.field, flags | BindingFlags.DeclaredOnly);
                        if (f != null)
                        {
                            return f.GetValue(obj);
                        }
                        PropertyInfo p = t.GetProperty(this.field, flags | BindingFlags.DeclaredOnly);
                        if (p != null && p.CanRead)
                        {
                            return p.GetValue(obj);
                        }
                    }
                    return null;
                }
                return obj;
            }
            set
            {
                mValue = value;
                mHasValue = true;
                if (value is UnityEngine.Object unityObject)
                {
                    obj = unityObject;
                }
            }
        }

        internal bool hasValue
        {
            get { return mHasValue || !ReferenceEquals(obj, null); }
        }
    }

    // Saved with the object (a copy of a prefab keeps its calls); a callback is not.
    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    Callback mCallback;
    [SerializeField] Parameter[] mParameters;

    /// <summary>When set, the delegate is taken off its list after it has run once from Execute(list).</summary>
    public bool oneShot;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        mCallback = call;
        if (call != null)
        {
            mTarget = call.Target as MonoBehaviour;
            mMethodName = call.Method.Name;
        }
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    public MonoBehaviour target
    {
        get { return mTarget; }
        set
        {
            mTarget = value;
            mCallback = null;
            mParameters = null;
        }
    }

    public string methodName
    {
        get { return mMethodName; }
        set
        {
            mMethodName = value;
            mCallback = null;
            mParameters = null;
        }
    }

    /// <summary>
    /// The arguments passed to the named method, first to last. Unless set, they are made from the
    /// method's signature on first use (optional ones hold their defaults).
    /// </summary>
    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null)
            {
                mParameters = MakeParameters();
            }
            return mParameters;
        }
        set { mParameters = value; }
    }

    public bool isValid
    {
        get
        {
            if (mCallback != null)
            {
                return true;
            }
            return mTarget != null && !string.IsNullOrEmpty(mMethodName);
        }
    }

    /// <summary>Runs the call. Returns false when there is nothing to run (no callback, target gone).</summary>
    public bool Execute()
    {
        if (mCallback != null)
        {
            // A method of a destroyed MonoBehaviour is not called, as with a target by name.
            if (!ReferenceEquals(mTarget, null) && mTarget == null)
            {
                return false;
            }
            mCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName))
        {
            return false;
        }

        object[] values = GivenValues();
        MethodInfo method = FindMethod(mTarget.GetType(), mMethodName, values);
        if (method == null)
        {
            Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName
                + " taking " + values.Length + " argument(s)");
            return false;
        }
        object[] args = BuildArguments(method, values);
        try
        {
            method.Invoke(mTarget, args);
        }
        catch (TargetInvocationException e) when (e.InnerException != null)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        return true;
    }

    /// <summary>
    /// Runs every delegate of the list in order. A delegate that an earlier one took off the list
    /// does not run; delegates added while the list runs wait for the next time.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null || list.Count == 0)
        {
            return;
        }
        EventDelegate[] snapshot = list.ToArray();
        foreach (EventDelegate del in snapshot)
        {
            if (del == null || !list.Contains(del))
            {
                continue;
            }
            del.Execute();
            if (del.oneShot)
            {
                list.Remove(del);
            }
        }
    }

    public override string ToString()
    {
        if (mCallback != null && ReferenceEquals(mTarget, null))
        {
            return "callback " + mMethodName;
        }
        string type = ReferenceEquals(mTarget, null) ? "null" : mTarget.GetType().Name;
        return type + "/" + mMethodName;
    }

    // The values given by the parameters, up to the last one that holds something.
    object[] GivenValues()
    {
        if (mParameters == null)
        {
            return new object[0];
        }
        int count = mParameters.Length;
        while (count > 0 && (mParameters[count - 1] == null || !mParameters[count - 1].hasValue))
        {
            --count;
        }
        object[] values = new object[count];
        for (int i = 0; i < count; ++i)
        {
            values[i] = mParameters[i] != null ? mParameters[i].value : null;
        }
        return values;
    }

    Parameter[] MakeParameters()
    {
        if (mCallback != null || ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName))
        {
            return new Parameter[0];
        }
        MethodInfo method = FindMethod(mTarget.GetType(), mMethodName, new object[0]);
        if (method == null)
        {
            return new Parameter[0];
        }
        ParameterInfo[] infos = method.GetParameters();
        Parameter[] result = new Parameter[infos.Length];
        for (int i = 0; i < infos.Length; ++i)
        {
            result[i] = new Parameter { expectedType = infos[i].ParameterType };
            if (infos[i].HasDefaultValue)
            {
                result[i].value = infos[i].DefaultValue;
            }
        }
        return result;
    }

    // Methods of that name, most derived class first, public or not.
    static List<MethodInfo> MethodsNamed(Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        List<MethodInfo> found = new List<MethodInfo>();
        for (Type t = type; t != null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags))
            {
                if (m.Name == name && !m.ContainsGenericParameters)
                {
                    found.Add(m);
                }
            }
        }
        return found;
    }

    /// <summary>
    /// The method to call with these values: first one whose parameters take them and whose other
    /// parameters are optional; failing that, one that takes at least that many (the rest get defaults).
    /// </summary>
    static MethodInfo FindMethod(Type type, string name, object[] values)
    {
        List<MethodInfo> methods = MethodsNamed(type, name);
        foreach (bool strict in new[] { true, false })
        {
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] infos = m.GetParameters();
                if (infos.Length < values.Length)
                {
                    continue;
                }
                bool fits = true;
                for (int i = 0; i < infos.Length && fits; ++i)
                {
                    if (i < values.Length)
                    {
                        fits = Accepts(infos[i].ParameterType, values[i], strict);
                    }
                    else if (strict)
                    {
                        fits = infos[i].HasDefaultValue;
                    }
                }
                if (fits)
                {
                    return m;
                }
            }
        }
        return null;
    }

    static bool Accepts(Type type, object value, bool strict)
    {
        if (value == null)
        {
            return !strict || !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
        }
        if (type.IsInstanceOfType(value))
        {
            return true;
        }
        Type target = Nullable.GetUnderlyingType(type) ?? type;
        bool toSimple = target.IsPrimitive || target.IsEnum || target == typeof(decimal);
        if (strict)
        {
            // A number for another number type (or an enum), as C# would convert it.
            return toSimple && (value.GetType().IsPrimitive || value is decimal);
        }
        return value is IConvertible && (toSimple || target == typeof(string));
    }

    static object[] BuildArguments(MethodInfo method, object[] values)
    {
        ParameterInfo[] infos = method.GetParameters();
        object[] args = new object[infos.Length];
        for (int i = 0; i < infos.Length; ++i)
        {
            Type type = infos[i].ParameterType;
            if (i < values.Length)
            {
                args[i] = Convert(values[i], type);
            }
            else if (infos[i].HasDefaultValue)
            {
                args[i] = infos[i].DefaultValue;
            }
            else
            {
                args[i] = type.IsValueType ? Activator.CreateInstance(type) : null;
            }
        }
        return args;
    }

    static object Convert(object value, Type type)
    {
        if (value == null)
        {
            return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
        }
        if (type.IsInstanceOfType(value))
        {
            return value;
        }
        Type target = Nullable.GetUnderlyingType(type) ?? type;
        if (target.IsEnum)
        {
            return value is string s ? Enum.Parse(target, s) : Enum.ToObject(target, value);
        }
        return System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
    }
}
