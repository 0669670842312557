// Stand-in for the SpaceGraphicsToolkit namespace: CameraController imports it, though every SGT type it names is global, so this only makes the namespace exist.
namespace SpaceGraphicsToolkit
{
    /// <summary>Holds nothing; a namespace needs one public type to be importable.</summary>
    public static class SgtNamespace
    {
    }
}
