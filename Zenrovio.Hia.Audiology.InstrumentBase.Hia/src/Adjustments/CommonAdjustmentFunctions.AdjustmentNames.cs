namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// The adjustment keys the family best-fit services look adjustments up by; each is the key
    /// the HIA builder gives that adjustment.
    /// </summary>
    public partial class CommonAdjustmentFunctions
    {
        public const string ADJ_GSoft = "GSoft";
        public const string ADJ_GLoud = "GLoud";
        public const string ADJ_MaxOutput = "MaxOutput";
        public const string ADJ_Expansion = "Expansion";
        public const string ADJ_Directionality = "Directionality";
        public const string ADJ_DirectinalLowFrequencyRollOff = "DirectionalLowFrequencyRollOff";
        public const string ADJ_QuietGainReduction = "QuietGainReduction";
        public const string ADJ_DigitalVolumeControl = "DigitalVolumeControl";
        public const string ADJ_DTMFVolumeControl = "DTMFVolumeControl";
    }
}
