// Stand-in for Unity's MonoBehaviour.Invoke/InvokeRepeating scheduler: calls methods by name after a delay.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a list of pending calls, each due at Time.time plus its delay. Tick runs the calls
    /// that are due through Messages.CallByName. It moves a repeating entry on by its rate, and
    /// drops a one-shot entry or one whose target is destroyed.
    /// </summary>
    internal static class Invokes
    {
        private sealed class Entry
        {
            internal MonoBehaviour target;
            internal string method;
            internal float due;
            internal float repeatRate;
            internal bool cancelled;
        }

        private static readonly List<Entry> s_entries = new List<Entry>();

        internal static void Add(MonoBehaviour target, string method, float delay, float repeatRate)
        {
            if (!Messages.Has(target, method))
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_entries.Add(new Entry { target = target, method = method, due = Time.time + delay, repeatRate = repeatRate });
        }

        internal static void Cancel(MonoBehaviour target, string method)
        {
            foreach (Entry e in s_entries.ToArray())
            {
                if (ReferenceEquals(e.target, target) && (method == null || e.method == method))
                {
                    e.cancelled = true;
                    s_entries.Remove(e);
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            foreach (Entry e in s_entries)
            {
                if (ReferenceEquals(e.target, target) && (method == null || e.method == method))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Calls every delayed method that is due.</summary>
        internal static void Tick()
        {
            foreach (Entry e in s_entries.ToArray())
            {
                if (e.cancelled || e.due > Time.time)
                {
                    continue;
                }
                if (Object.IsNull(e.target))
                {
                    s_entries.Remove(e);
                    continue;
                }
                if (e.repeatRate > 0f)
                {
                    e.due += e.repeatRate;
                }
                else
                {
                    s_entries.Remove(e);
                }
                Messages.CallByName(e.target, e.method, null);
            }
        }

        internal static void Clear()
        {
            s_entries.Clear();
        }
    }
}
