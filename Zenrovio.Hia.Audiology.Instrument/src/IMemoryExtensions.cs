namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Checks on a memory that read its environment and adjustments.
    /// </summary>
    public static class IMemoryExtensions
    {
        /// <summary>
        /// True for a phone-related memory that takes no sound from the hearing aid microphones:
        /// a coil or loop memory whose microphone is off (no TelecoilMicAttenuation adjustment, or
        /// that adjustment at its last step, MicOff), or an ear-to-ear phone streaming memory set to
        /// "Slave Mic Off" (position 3 of E2EPhoneStreamingMode).
        /// </summary>
        public static bool IsPhoneRelatedMemoryWithNoMic(this IMemory memory)
        {
            if (memory.MemoryEnvironment.IsCoilOrLoopEnvironment())
            {
                var micAttenuation = memory.Adjustments["TelecoilMicAttenuation"];
                return micAttenuation == null || micAttenuation.Position == 4;
            }

            return memory.Adjustments["E2EPhoneStreamingMode"]?.Position == 3;
        }
    }
}
