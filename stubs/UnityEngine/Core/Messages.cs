// Stand-in for Unity's script messages: calls methods by name (public or private, on the class or its bases).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Finds methods by name through reflection, walking from the script's class up through its
    /// bases, and caches the result per type and name. Pick prefers a one-parameter method that the
    /// argument fits, and otherwise takes a parameterless one. Methods with more than one
    /// parameter, and generic ones, are never picked. Call logs whatever a method throws instead of
    /// passing it on. Lifecycle and Send start a returned IEnumerator as a coroutine.
    /// </summary>
    internal static class Messages
    {
        private const BindingFlags Flags =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string), MethodInfo[]> s_cache =
            new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>Every non-generic method of that name, the most derived class first.</summary>
        internal static MethodInfo[] Methods(Type type, string name)
        {
            if (s_cache.TryGetValue((type, name), out MethodInfo[] found))
            {
                return found;
            }
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        list.Add(m);
                    }
                }
            }
            found = list.ToArray();
            s_cache[(type, name)] = found;
            return found;
        }

        /// <summary>The method a message with that argument calls (one parameter taking it, else none).</summary>
        internal static MethodInfo Pick(Type type, string name, object value, out bool passValue)
        {
            MethodInfo[] methods = Methods(type, name);
            passValue = false;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (value == null
                    ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null
                    : ps[0].ParameterType.IsInstanceOfType(value)))
                {
                    if (value != null || !HasParameterless(methods))
                    {
                        passValue = true;
                        return m;
                    }
                }
            }
            foreach (MethodInfo m in methods)
            {
                if (m.GetParameters().Length == 0)
                {
                    return m;
                }
            }
            return null;
        }

        private static bool HasParameterless(MethodInfo[] methods)
        {
            foreach (MethodInfo m in methods)
            {
                if (m.GetParameters().Length == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Calls a method, logging what it throws as Unity does; returns its result.</summary>
        internal static object Call(MonoBehaviour target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return null;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e, target);
                return null;
            }
        }

        /// <summary>Sends a lifecycle message (no argument); a coroutine method is started as one.</summary>
        internal static bool Lifecycle(MonoBehaviour target, string name)
        {
            MethodInfo m = Pick(target.GetType(), name, null, out bool passValue);
            if (m == null || passValue)
            {
                return false;
            }
            object result = Call(target, m, null);
            if (result is IEnumerator routine && !target.destroyed)
            {
                Coroutines.Start(target, routine);
            }
            return true;
        }

        /// <summary>Calls the named method with an optional argument; returns what it returned.</summary>
        internal static object CallByName(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Pick(target.GetType(), name, value, out bool passValue);
            if (m == null)
            {
                return null;
            }
            return Call(target, m, passValue ? new[] { value } : null);
        }

        internal static bool Has(MonoBehaviour target, string name)
        {
            return Methods(target.GetType(), name).Length > 0;
        }

        /// <summary>SendMessage on one object: every script of it that has the method gets the call.</summary>
        internal static bool Send(GameObject go, string name, object value, bool startCoroutines)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed)
                {
                    continue;
                }
                MethodInfo m = Pick(mb.GetType(), name, value, out bool passValue);
                if (m == null)
                {
                    continue;
                }
                received = true;
                object result = Call(mb, m, passValue ? new[] { value } : null);
                if (startCoroutines && result is IEnumerator routine && !mb.destroyed)
                {
                    Coroutines.Start(mb, routine);
                }
            }
            return received;
        }
    }
}
