using System;

namespace Zenrovio.Inspire.Main.DataLogging
{
    /// <summary>
    /// Bit flags: single members use distinct powers of two; All is their union, 15.
    /// </summary>
    [Flags]
    public enum CombinedEnvironmentsForOtherSounds
    {
        /// <summary>
        /// none selected
        /// </summary>
        None = 0,

        /// <summary>
        /// Wind
        /// </summary>
        Wind = 1,

        /// <summary>
        /// Noise for noise management
        /// </summary>
        NoiseManagement = 2,

        /// <summary>
        /// Machine noise
        /// </summary>
        Machine = 4,

        /// <summary>
        /// Noise only
        /// </summary>
        NoiseOnly = 8,

        /// <summary>
        /// All at once
        /// </summary>
        All = Wind | NoiseManagement | Machine | NoiseOnly // All at once mixed in
    }
}
