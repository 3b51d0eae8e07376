/*
 * Drives the programmer's wireless work: passive or active discovery and its stop, and targeted
 * discovery by right and left addresses. It can reset an aid side asynchronously, present and
 * cancel tones, and run environment diagnostics that return an int array.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IWirelessProgrammerServices
    {
        void StartWirelessDiscovery(bool isPassive, bool isOnGetStarted);
        void StopWirelessDiscovery();
        void DoTargetedDiscovery(string rightInstrumentAddress, string leftInstrumentAddress);
        event WirelessResetAidSideCompleteEventHandler WirelessResetAidSideComplete;
        event WirelessPresentToneCompleteEventHandler WirelessPresentToneCompleteEvent;
        IAsyncResult StartResetWirelessAidSide(WirelessAidDiscoveryInfo discovery, Side side, object state);
        /// <summary>
        /// Returns an IAsyncResult, which CancelPresentTone takes together with the same discovery
        /// info. The completion event reports the end of the tone.
        /// </summary>
        IAsyncResult PresentTone(WirelessAidDiscoveryInfo aidDiscInfo, TimeSpan interval, TimeSpan duration, byte count, int additionalLevel, int frequency, Audiogram audiogram, object stateObject);
        void CancelPresentTone(IAsyncResult result, WirelessAidDiscoveryInfo discovery);
        int[] PerformWirelessEnvironmentDiagnostics();
    }
}
