namespace BrilaRia
{
    /// <summary>
    /// What a rover's surface analysis finds; the integer values index Rover's compound arrays
    /// and mCompoundFrequency (rock .8, water .2, the rest unknown).
    /// </summary>
    public enum Compound
    {
        Rock, Water, Unknown
    }
}
