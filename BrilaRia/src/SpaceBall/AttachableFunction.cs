namespace SpaceBall {

    using UnityEngine;


    /// <summary>
    /// Base class for attachable component which returns data of type
    /// T, depending on a subclass's implementation.
    /// Must be subclassed for each type you want to support.
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class AttachableFunction<T> : MonoBehaviour {

        /// <summary>
        /// Returns data of the type specified in generic.
        /// </summary>
        public abstract T Run();
    }

}
