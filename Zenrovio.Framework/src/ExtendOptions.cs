namespace Zenrovio.Framework
{
    /// <summary>
    /// Whether a conversion gives frequencies below the source's lowest one the lowest value (True)
    /// or leaves them missing (False).
    /// </summary>
    public enum ExtendBelowOption
    {
        False = 0,
        True = 1,
    }

    /// <summary>
    /// Whether a conversion gives frequencies above the source's highest one the highest value
    /// (True) or leaves them missing (False).
    /// </summary>
    public enum ExtendAboveOption
    {
        False = 0,
        True = 1,
    }
}
