/*
 * Declares the NFMI radio test surface: a support check keyed by Faraday.NFMICommand, then start
 * and result calls for carrier-detect, BER, RSSI, audio-quality and audio-stream tests, plus
 * enable, active and status queries.
 */
using System;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    public interface INFMICommands
    {
        /// <summary>
        /// Takes the Faraday command enum, whose members from NFMI_StartCDTest on match the
        /// Faraday.NFMICapabilities bits by value.
        /// </summary>
        bool IsNFMICommandSupported(Faraday.NFMICommand command);

        void StartCarrierDetectTest(uint testDurationInMs, byte sniffIntervalInMs, short startupDelayInMs);
        void GetCarrierDetectResults(out short carrierDetectEventCount, out short wakeupPinToggleEventCount);

        /// <summary>
        /// Each setting is an optional byte defaulting to null, so callers can pass just some of
        /// them by name.
        /// </summary>
        void SetTestParameters(byte? transmitPower = null, byte? carrierFrequencyMultiplier = null, byte? role = null, byte? automaticAudioMuting = null);

        void StartBERTest();
        void StopBERTest();
        BERResults GetBERResults();

        NFMIRadioInformation GetNFMIRadioInformation();

        void StartRSSITest();
        void GetRSSIResults(out uint chainRSSI, out uint idleRSSI );

        void EnableNFMI(bool enable);
        bool IsNFMIActive();

        void StartAudioQualityTest(int numberBlocksToProcess);
        void GetAudioQualityResults(out int numberAudioBlocksProcessed, out int numberUnexpectedEvents);

        byte GetNFMIStatus();

        void StartAudioStreamTest(AudioStreamSetup setupParameters);
        void StopAudioStreamTest();
    }

    /// <summary>
    /// Five signed 16-bit fields, returned by GetNFMIRadioInformation.
    /// </summary>
    public struct NFMIRadioInformation
    {
        public Int16 InitialSyncDelta;
        public Int16 InitialCarrierFrequencyOffset;
        public Int16 TransmitPower;
        public Int16 CTuning;
        public Int16 RTuning;
    }
}
