namespace Zenrovio.Inspire.Main.AudiogramView.InternalHelpers
{
    /// <summary>
    /// An enumeration of side options
    /// </summary>
    public enum Side
    {
        /// <summary>
        /// Not any side
        /// </summary>
        NoSide = 0,

        /// <summary>
        /// Means patient's left
        /// </summary>
        Left = 1,

        /// <summary>
        /// Means patient's right
        /// </summary>
        Right = 2,

        /// <summary>
        /// Means both left and right
        /// </summary>
        Binaural = 3,

        /// <summary>
        /// Last side
        /// </summary>
        LastSide = 4
    }
}
