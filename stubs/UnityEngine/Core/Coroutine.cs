// Stand-in for Unity's Coroutine and its scheduler: resumes each routine when what it yielded is done.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A running coroutine; yielding one waits for it to finish.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;

        internal Coroutines.Wait wait;
        internal object waitingFor;
        internal int resumeFrame;
        internal float resumeTime;

        internal Coroutine()
        {
        }
    }

    internal static class Coroutines
    {
        internal enum Phase
        {
            Fixed,
            Frame,
            EndOfFrame
        }

        internal enum Wait
        {
            Frame,
            Seconds,
            Custom,
            Routine,
            Async,
            EndOfFrame,
            Fixed
        }

        private static readonly List<Coroutine> s_running = new List<Coroutine>();
        private static Phase? s_phase;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started because the routine is null.");
                return null;
            }
            if (Object.IsNull(owner) || !owner.gameObject.live)
            {
                string objectName = Object.IsNull(owner) ? "" : owner.gameObject.name;
                Debug.LogError("Coroutine couldn't be started because the the game object '" + objectName + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            s_running.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>Runs the routine until its next yield (entering nested routines at once).</summary>
        private static void Advance(Coroutine c)
        {
            while (true)
            {
                if (c.done)
                {
                    return;
                }
                if (c.stack.Count == 0)
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.owner);
                    Finish(c);
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested && !(yielded is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                SetWait(c, yielded);
                return;
            }
        }

        private static void SetWait(Coroutine c, object yielded)
        {
            c.waitingFor = yielded;
            c.resumeFrame = Time.frameCount + 1;
            switch (yielded)
            {
                case WaitForSeconds seconds:
                    c.wait = Wait.Seconds;
                    c.resumeTime = Time.time + seconds.seconds;
                    break;
                case CustomYieldInstruction _:
                    c.wait = Wait.Custom;
                    break;
                case Coroutine _:
                    c.wait = Wait.Routine;
                    break;
                case AsyncOperation _:
                    c.wait = Wait.Async;
                    break;
                case WaitForEndOfFrame _:
                    c.wait = Wait.EndOfFrame;
                    c.resumeFrame = s_phase == Phase.EndOfFrame || !Engine.InFrame ? Time.frameCount + 1 : Time.frameCount;
                    break;
                case WaitForFixedUpdate _:
                    c.wait = Wait.Fixed;
                    c.resumeFrame = 0;
                    break;
                default:
                    c.wait = Wait.Frame;
                    break;
            }
        }

        private static bool Ready(Coroutine c, Phase phase)
        {
            switch (c.wait)
            {
                case Wait.Fixed:
                    return phase == Phase.Fixed;
                case Wait.EndOfFrame:
                    return phase == Phase.EndOfFrame && Time.frameCount >= c.resumeFrame;
                default:
                    if (phase != Phase.Frame || Time.frameCount < c.resumeFrame)
                    {
                        return false;
                    }
                    break;
            }
            switch (c.wait)
            {
                case Wait.Seconds:
                    return Time.time >= c.resumeTime;
                case Wait.Custom:
                    return !((CustomYieldInstruction)c.waitingFor).keepWaiting;
                case Wait.Routine:
                    return ((Coroutine)c.waitingFor).done;
                case Wait.Async:
                    return ((AsyncOperation)c.waitingFor).isDone;
                default:
                    return true;
            }
        }

        internal static void Tick(Phase phase)
        {
            Phase? previous = s_phase;
            s_phase = phase;
            try
            {
                foreach (Coroutine c in s_running.ToArray())
                {
                    if (c.done)
                    {
                        continue;
                    }
                    if (Object.IsNull(c.owner) || !c.owner.gameObject.live)
                    {
                        Finish(c);
                        continue;
                    }
                    bool ready;
                    try
                    {
                        ready = Ready(c, phase);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e, c.owner);
                        Finish(c);
                        continue;
                    }
                    if (ready)
                    {
                        Advance(c);
                    }
                }
            }
            finally
            {
                s_phase = previous;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            s_running.Remove(c);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.owner, owner))
            {
                Finish(routine);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (ReferenceEquals(c.owner, owner) && ReferenceEquals(c.routine, routine))
                {
                    Finish(c);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (ReferenceEquals(c.owner, owner) && c.methodName == methodName)
                {
                    Finish(c);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    Finish(c);
                }
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                Finish(c);
            }
        }
    }
}
