namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    /// <summary>
    /// The values are set as 0 and 1, so casts to and from int give those numbers.
    /// </summary>
    public enum ReferenceGainCompression
    {
        OneToOne = 0,
        ThreeToOne = 1
    }

    public enum HearingAidTestMode
    {
        /// <summary>
        /// An HAT where gain is not pushed to the instrument.  The instrument is
        /// in the state it would be in for patient
        /// </summary>
        Default = 0,
        /// <summary>
        /// An FOG HAT using 100% digital gain
        /// </summary>
        FullOnGain,
        /// <summary>
        /// An HAT where user gain is pushed to the instrument.
        /// </summary>
        UserGain,
        /// <summary>
        /// An HAT where ref test gain is pushed to the instrument.
        /// </summary>
        ReferenceTestGain,
        /// <summary>
        /// This mode indicates that left and right sides have different modes
        /// during an HAT. This is not to be used for any user interface control
        /// or to display a result but only to indicate invalid participation.        
        /// </summary>
        Mixed,
        /// <summary>
        /// Unknown is the mode when neither side's mode can be read.
        /// </summary>
        Unknown
    }

    
}
