// Stand-in for Unity's ScriptableObject: a data asset not attached to any object.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        /// <summary>A new instance of the class, named after nothing (as a fresh asset).</summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }
}
