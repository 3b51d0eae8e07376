/*
 * Tesla counterpart of LastResults: process-wide static slots, using Broadband100Stimulus and
 * Broadband24Stimulus.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    internal static class LastTeslaResults
    {
        public static Broadband100Stimulus MicrophoneInput;
        public static Broadband100Stimulus FirmwareInput;
        /// <summary>
        /// Has no counterpart in LastResults.
        /// </summary>
        public static Broadband100Stimulus FirmwareInputPower;
        public static Broadband24Stimulus FastLogMean;
        public static Broadband100Stimulus FirmwareOutput;
        public static Broadband100Stimulus ReceiverInput;
        public static Broadband100Stimulus AcousticOutput;
        /// <summary>
        /// A plain float, unlike the stimulus slots.
        /// </summary>
        public static float TotalLevel;
    }
}
