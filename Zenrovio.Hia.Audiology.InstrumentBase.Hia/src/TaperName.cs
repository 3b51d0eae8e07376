/*
 * Holds string constants, each equal to its own identifier, so callers share one spelling of each
 * adjustment and taper name as a key instead of repeating string literals.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Names of adjustments and of their tapers in the taper lookup.
    /// </summary>
    public static class TaperName
    {
        /// <summary>
        /// Each value must match its key exactly, since a changed string would no longer find its
        /// entry.
        /// </summary>
        public const string BalanceControl = "BalanceControl";
        public const string BassMusicEq = "BassMusicEq";
        public const string CrosBiCrosMode = "CrosBiCrosMode";
        public const string GainForLoudMusic = "GainForLoudMusic";
        public const string GainForSoftMusic = "GainForSoftMusic";
        public const string MidMusicEq = "MidMusicEq";
        public const string TNRAttenMax = "TNRAttenMax";
        public const string TNREnable = "TNREnable";
        public const string TNRFdmalLimitHigh = "TNRFdmalLimitHigh";
        public const string TNRFdmalLimitLow = "TNRFdmalLimitLow";
    }
}
