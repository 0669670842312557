namespace SpaceBall {

    /// <summary>
    /// Attachable component that returns a string on Run().
    /// </summary>
    [UnityEngine.DisallowMultipleComponent]
    public abstract class AttachableStringFunction : AttachableFunction<string> {
    }

}
