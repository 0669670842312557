namespace BrilaRia
{
    /// <summary>
    /// The type of the transfer orbit strategy TransferOrbitCalculator holds (TransferOrbit);
    /// HelioCentricTransfer is one. Nothing calls through it, so it declares no members.
    /// </summary>
    public interface ITrasnferOrbit
    {
    }
}
