namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// An enumerated list of Region types<seealso cref="AudiogramMode"/>.></seealso>
    /// </summary>
    public enum RegionType
    {
        None,
        /// <summary>
        /// Band also covers the Normal and Mild audiogram modes.
        /// </summary>
        Band, // Band will also handle Normal/Mild modes.
        Soft,
        Loud,
        MaxOutput,
        VerifySoft,
        VerifyLoud
    }
}
