/*
 * Static fields shared by the whole process, one per stage from microphone input to acoustic
 * output. Every reader sees whatever was last assigned.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    internal static class LastResults
    {
        public static Broadband80Stimulus MicrophoneInput;
        public static Broadband80Stimulus FirmwareInput;
        /// <summary>
        /// The only Broadband16Stimulus slot; the others are Broadband80Stimulus.
        /// </summary>
        public static Broadband16Stimulus FastLogMean;
        public static Broadband80Stimulus FirmwareOutput;
        public static Broadband80Stimulus ReceiverInput;
        public static Broadband80Stimulus AcousticOutput;
    }
}
