namespace BLEInterfaces
{
    /// <summary>
    /// Left comes first, so the default value of this enum is Left.
    /// </summary>
    public enum Side
    {
        Left,
        Right,
        Unknown,
        Both
    }
}
