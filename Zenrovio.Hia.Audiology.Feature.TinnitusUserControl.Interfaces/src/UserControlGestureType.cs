namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces
{
    /// <summary>
    /// Indicates the gesture type, which determines step size during a long press.
    /// </summary>
    public enum UserControlGestureType
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Short button press.
        /// </summary>
        ShortPress = 1,

        /// <summary>
        /// Long button press.
        /// </summary>
        LongPress = 2
    }
}
