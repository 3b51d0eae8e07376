namespace Zenrovio.AudiogramModule.Data
{
    // The measuring-condition and point-status enums below are converted to and from the NOAH
    // record enums (Audiological, Audiological200) by their numeric value, so each keeps the value
    // of its NOAH counterpart: the "No..." member is 1, the value the NOAH records are initialised
    // with. The 16-bit underlying type matches the record fields, so the -32767 "undefined" marker
    // can be held and compared.

    /// <summary>
    /// Ear of a pure tone curve; part of the curve key (curve type name followed by side name).
    /// </summary>
    public enum Side
    {
        NoSide,
        Left,
        Right,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        Binaural
    }

    /// <summary>
    /// Kind of pure tone curve. Air, Bone, SF and SFA are threshold curves; SFA is the aided sound
    /// field curve.
    /// </summary>
    public enum PureToneAudiogramType
    {
        NoType,
        Air,
        Bone,
        SF,
        SFA,
        MCL,
        UCL
    }

    /// <summary>
    /// Kind of speech audiometry result; WR results are stored in the NOAH speech DL slots.
    /// </summary>
    public enum SpeechAudiogramType
    {
        SRT,
        MCL,
        UCL,
        WR
    }

    public enum Signal : short
    {
        NoSignal = 1,
        Tone,
        AUX,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        Continuous,
        Pulsed,
        Speech
    }

    /// <summary>
    /// Transducer output: air conduction (AC), bone conduction (BC) or free field (FF), left or
    /// right.
    /// </summary>
    public enum SignalOutput : short
    {
        NoSignalOutput = 1,
        ACL,
        ACR,
        BCL,
        BCR,
        FFL,
        FFR,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        Binaural,
        HeadphoneBinaural,
        BoneConductorBinaural,
        MainDevice,
        Headphones
    }

    public enum AUXParm : short
    {
        NoAUXParm = 1,
        DichoticWords,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        SpeechAudiogram
    }

    public enum PresentType : short
    {
        NoPresentType = 1,
        Continous
    }

    public enum TransType : short
    {
        NoTransType = 1
    }

    public enum TransCalStand : short
    {
        NoTransCalStand = 1
    }

    public enum dbWeighting : short
    {
        NodBWeighting = 1,
        HTL,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        Speech
    }

    public enum Condition : short
    {
        NoCondition = 1,
        UnAided,
        Aided,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        Masked,
        Unmasked,
        SpeechMasker,
        All
    }

    public enum PointStatus : short
    {
        NoStatus = 1,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        NoResponse
    }
}
