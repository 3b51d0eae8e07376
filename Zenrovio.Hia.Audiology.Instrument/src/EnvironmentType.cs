using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument
{
    [Obfuscation(Exclude = true)]
    public enum EnvironmentType
    {
        /// <summary>
        /// No noise.
        /// </summary>
        NoiseOnly,
        /// <summary>
        /// Specific to machine noise.
        /// </summary>
        MachineNoise,
        /// <summary>
        /// Specific to noise + speech.
        /// </summary>
        NoiseManagement,
        /// <summary>
        /// Specific to quiet, no signal specific gain.
        /// </summary>
        Quiet,
        /// <summary>
        /// Used in cases for which there is no noise as input.
        /// </summary>
        Normal,
        /// <summary>
        /// Specific to speech, but no noise.
        /// </summary>
        SpeechOnly,
        /// <summary>
        /// Total wind noise.
        /// </summary>
        TotalWindNoise,
        /// <summary>
        /// Wind in exclusion of other noise and speech.
        /// </summary>
        WindNoiseOnly,
        /// <summary>
        /// Specific to music. Preferred algorithm options are channel and signal specific gain rolloff, plus gain ramping. Gain ramping is what allows for smooth gain changes in addition to the slower adaptation times that result.
        /// </summary>
        Music,
        /// <summary>
        /// Specific to BNR in low SNRs conditions where a bin gain system called spectral optimization is employed. Since BNR files inherently contain a lot of low frequency additions, FR is avoided due to real ear testing suggesting higher gain offsets are needed for BNR environments.
        /// In BNR MFM, NR is deployed through the introduction of a static curve, NR compression ratios, fine tunings, and a digital reserve that is lowered 20dB in all channels. This lowered reserve sets the point where the spectral optimizer algorithm begins suppressing energy. Broadband output from the aid is not necessarily suppressed, but is sculpted to make it easier for the user to understand speech in noise.
        /// In environments such as restaurant and office where the SNR is approximately 11 dB, the use of compression ratios alone to reduce loudness discomfort is found to keep the broadband energy within a functional range. Due to the depth of the suppression needed, some algorithm will also have to operate to achieve the appropriate level of noise reduction. With all of the compression ratios in all input environments being used, all WDRC can have their loudness discomfort customized, and all SNRs can have their noise reduction needs met independent of the individual manufacturer's algorithm decisions.
        /// </summary>
        BinauralNoiseReduction,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Noise = 10,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        ENVIRONMENT_GENERAL_ALL_STAR = 11,
        // Members that the Roxo base (Zenrovio.Hia.Audiology.InstrumentBase.Roxo) names.
        NoisyStairs = 12,
        // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
        AudioStreaming = 13,
        // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
        Quietest = 14,
        Other = 15,
        NotSet = 16,
        SoundDirectionLearning = 17,
        MicrophoneLocation = 18,
        MusicAdaptation = 19,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        All = 20,
        BasicSpeechInNoise = 21,
        SpecialListeningEnvironment = 22,
        SpeechInNoiseEnvironment = 23,
        SpeechInQuiet = 24,
        _5_SMNR = 25,
        _4_Speech_Dominant = 26,
        _4_Speech_Dominant_SERIAL = 27,
        _6_OtherLoudSound = 28,
        // Names that Zenrovio.Inspire.Main uses.
        ActiveAmount = 29,
        Machine_MonauralProduct = 30,
        MusicAmount = 31,
        NoiseAmount = 32,
        OverallAmount = 33,
        QuietAmount = 34,
        Speech = 35,
        TV = 36,
        TV_ZoomFeature = 37,
        Travel = 38,
        Wind = 39,
    }
}
