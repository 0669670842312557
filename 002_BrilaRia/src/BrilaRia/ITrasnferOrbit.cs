namespace BrilaRia
{
    /// <summary>
    /// A transfer orbit strategy that TransferOrbitCalculator holds; HelioCentricTransfer is the
    /// one the game uses. Nothing calls through it yet, so it names no members.
    /// </summary>
    public interface ITrasnferOrbit
    {
    }
}
