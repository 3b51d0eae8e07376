namespace BLEInterfaces
{
    /// <summary>
    /// Unknown comes last, so the default value of this enum is Left.
    /// </summary>
    public enum Side
    {
        Left,
        Right,
        Unknown
    }
}
