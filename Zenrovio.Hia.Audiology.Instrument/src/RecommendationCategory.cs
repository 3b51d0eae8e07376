using System;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument
{
    [Obfuscation(Exclude = true)]
    [Flags]
    // long: the categories that Zenrovio.Hia.Audiology.InstrumentBase.Hia names take the bits above UserVolume's, past 32 bits.
    public enum RecommendationCategory : long
    {
        /// <summary>
        /// AllMemories is 31, which is 1+2+4+8+16, that is MemoryAllTab plus Memory1 to Memory4.
        /// AllScreens is 262112, the sum of every flag from 32 to 131072.
        /// </summary>
        MemoryAllTab = 1,
        Memory1 = 2,
        Memory2 = 4,
        Memory3 = 8,
        Memory4 = 16,
        SummaryOnly = 32,
        Directionality = 64,
        WindNoise = 128,
        MachineNoise = 256,
        OwnVoice = 512,
        SpeechInNoise = 1024,
        Quiet = 2048,
        SelfCheck = 4096,
        NoiseOnly = 8192,
        CapSwitch = 16384,
        DAI = 32768,
        T2 = 65536,
        UserVolume = 131072,
        AllMemories = 31,
        AllScreens = 262112,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Auto = 262144,
        Baseline = 524288,
        Clinical = 1048576,
        Counseling = 2097152,
        DataLog = 4194304,
        Hardware = 8388608,
        MachineNoiseExtended = 16777216,
        Noise = 33554432,
        NonAuto = 67108864,
        NonAutoIndividual = 134217728,
        Patient = 268435456,
        ProgrammingAdjustment = 536870912,
        RemoteAudiologist = 1073741824,
        Review = 2147483648,
        Visit = 4294967296,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        kCommonApply = 8589934592,
        kMinorAdjustment = 17179869184,
        // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
        AUDIOLOGY_MUSIC = 34359738368,
        // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports): None is no flag at all (0), ApplicationDefault the next free flag.
        None = 0,
        ApplicationDefault = 68719476736,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        AllGeneral = 0x2000000000L,
        DataLogReset = 0x4000000000L,
        // Names that Zenrovio.Inspire.Main uses.
        FeatureUsage = 549755813888,
        ListeningRange = 1099511627776,
        SoundEnvironmentUsage = 2199023255552,
        TV = 4398046511104,
    }
}
