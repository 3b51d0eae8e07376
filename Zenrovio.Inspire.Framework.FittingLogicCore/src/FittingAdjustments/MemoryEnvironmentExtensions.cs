/*
 * Sorts memory environments into two fixed sets of five streaming values each, acoustic receive
 * streaming and magnetic streaming, by comparing against explicit enum values. Both methods return
 * false for any environment outside both lists, including non-streaming ones, and no value appears
 * in both lists.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    public static class MemoryEnvironmentExtensions
    {
        /// <summary>
        /// A new acoustic streaming environment added to the enum needs a matching line here, or it
        /// will be reported as neither kind.
        /// </summary>
        public static bool IsAcousticReceiveStreamingEnvironment(this MemoryEnvironment memEnv)
        {
            return
                memEnv == MemoryEnvironment.WideAcousticReceiveStreaming ||
                memEnv == MemoryEnvironment.NaturalSpeechToneAcousticReceiveStreaming ||
                memEnv == MemoryEnvironment.ClearVoiceAcousticReceiveStreaming ||
                memEnv == MemoryEnvironment.SpeechToneAcousticReceiveStreaming ||
                memEnv == MemoryEnvironment.WideAreaTelecoilAndAcousticReceiveStreaming;
        }

        public static bool IsNonAcousticReceiveStreamingEnvironment(this MemoryEnvironment memEnv)
        {
            return
                memEnv == MemoryEnvironment.WideMagneticStreaming ||
                memEnv == MemoryEnvironment.NaturalSpeechToneMagneticStreaming ||
                memEnv == MemoryEnvironment.WideAreaTelecoilAndMagneticReceiveStreaming ||
                memEnv == MemoryEnvironment.SpeechToneMagneticStreaming ||
                memEnv == MemoryEnvironment.ClearVoiceMagneticStreaming;
        }
    }
}
