using System;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// An enumeration for Presentation of ballons
    /// </summary>
    [Flags]
    public enum PresentBalloonFlags
    {
        /// <summary>
        /// No options specified
        /// </summary>
        None = 1 << 0, // Multi purpose option field must have a value

        /// <summary>
        /// Balloon is topmost
        /// </summary>
        TopMost = 1 << 1, // Allows this balloon window to be top most

        /// <summary>
        /// Also only show current item
        /// </summary>
        OnlyShowCurrentItem = 1 << 2 // Also only show current item
    }
}
