using System;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument
{
    [Obfuscation(Exclude = true)]
    [Flags]
    public enum RecommendationCategory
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
    }
}
