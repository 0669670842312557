/*
 * Defines a sealed, otherwise empty subclass of UnityEngine.Object.
 */
using System;
using Object = UnityEngine.Object;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        /// <summary>
        /// Private, so code outside this class cannot call new.
        /// </summary>
        private AssetBundle()
        {
        }
    }
}
