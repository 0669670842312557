// Stand-in for Unity's MonoBehaviour: the base of game scripts, with coroutines and delayed calls.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Passes coroutine calls to Coroutines and delayed calls to Invokes, keyed by this script. The
    /// awoken, started and enableSent flags record which lifecycle messages the engine has already
    /// sent.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Awake has been sent.</summary>
        internal bool awoken;

        /// <summary>Start has been sent (or is being sent).</summary>
        internal bool started;

        /// <summary>OnEnable was the last of OnEnable/OnDisable sent.</summary>
        internal bool enableSent;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine);
        }

        /// <summary>Starts the coroutine method of that name (it may take one argument).</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = Messages.CallByName(this, methodName, value);
            if (result is IEnumerator routine)
            {
                return Coroutines.Start(this, routine, methodName);
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.Stop(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        public void Invoke(string methodName, float time)
        {
            Invokes.Add(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Invokes.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Invokes.Cancel(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Invokes.Cancel(this, methodName);
        }

        public bool IsInvoking()
        {
            return Invokes.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return Invokes.IsInvoking(this, methodName);
        }
    }
}
