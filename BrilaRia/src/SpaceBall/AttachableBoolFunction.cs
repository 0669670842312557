namespace SpaceBall {

    using UnityEngine;


    /// <summary>
    /// Attachable component that returns a bool on Run().
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class AttachableBoolFunction : AttachableFunction<bool> {
    }

}
