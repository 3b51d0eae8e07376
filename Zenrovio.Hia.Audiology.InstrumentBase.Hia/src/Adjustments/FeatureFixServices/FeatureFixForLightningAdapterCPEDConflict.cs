/*
 * Detects a mismatch between the wireless remote style stored in the fitting MDA and the kind of
 * device the instrument is paired with, on instruments that have the LightningAdapter feature. The
 * device kind comes from the first two hexadecimal digits of the paired remote control address.
 * These are compared with the Prefix that the lightning adapter, remote control and CPED enabled
 * adjustments expose through IPairingAddressPrefix. FixProblem picks a new remote style from that
 * prefix, resyncs the three enabled adjustments, then rechecks auto-streaming.
 */
using System.Globalization;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    public class FeatureFixForLightningAdapterCPEDConflict : IFeatureFixService
    {
        readonly IAudiologyInstrument _ai;

        public FeatureFixForLightningAdapterCPEDConflict(IAudiologyInstrument ai)
        {
            _ai = ai;
        }

        #region Implementation of IFeatureFixService

        /// <summary>
        /// Determines whether a bug in an instrument exists
        /// </summary>
        public bool ErrorExists
        {
            get
            {
                // Without the feature, or without a paired remote control, there is nothing to
                // compare, so no error is reported.
                if (_ai.Has(AudiologyFeature.LightningAdapter) == false)
                    return false;

                var instrumentRemoteControl = _ai.InstrumentRemoteControlFeature;
                if (!instrumentRemoteControl.IsPairedWithRemoteControl)
                    return false;

                WirelessRemoteStyle wirelessRemoteStyle = ((IFittingMdaV2)_ai.FittingMDA).WirelessRemoteStyle;
                // Format "X" gives uppercase hex without leading zeros, and Substring(0, 2) keeps
                // the first two characters, so the address needs at least two hex digits. For
                // example, 0x4A12F0 gives "4A".
                string pairingAddressPrefix = instrumentRemoteControl.RemoteControlAddress.ToString("X", CultureInfo.InvariantCulture).Substring(0, 2);
                // Each flag pairs one stored style with a prefix that does not belong to it, and
                // any single true flag means an error. For example, style None with the CPED
                // prefix sets isLaWithCped2, and style RemoteControl with any prefix but the
                // remote control one sets isRcWithCped2OrLa.
                bool isCpedWithLa = wirelessRemoteStyle == WirelessRemoteStyle.CellPhone && !IsValidCPEDAddressPrefix(pairingAddressPrefix);
                // IsValidLightningAdapterAddressPrefix also accepts the remote control prefix, so
                // style None paired with a remote control is reported as well.
                bool isLaWithCped = wirelessRemoteStyle == WirelessRemoteStyle.None && 
                                    IsValidLightningAdapterAddressPrefix(pairingAddressPrefix);
                bool isLaWithCped2 = wirelessRemoteStyle == WirelessRemoteStyle.None && 
                                     IsValidCPEDAddressPrefix(pairingAddressPrefix);
                bool isRcWithCped2OrLa = wirelessRemoteStyle == WirelessRemoteStyle.RemoteControl &&
                                                                    !IsValidRemoteControlAddressPrefix(pairingAddressPrefix);
                bool isCped2WithRc =
                    wirelessRemoteStyle == WirelessRemoteStyle.CPED &&
                    IsValidCPEDAddressPrefix(pairingAddressPrefix);

                return isCpedWithLa || isLaWithCped || isRcWithCped2OrLa || isCped2WithRc || isLaWithCped2;
            }
        }

        public void FixProblem()
        {
            var laEnabledAdjustment = _ai.Adjustments[HIAAdjustmentType.LightningAdapterEnabled];
            var cpedEnabledAdjustment = _ai.Adjustments[HIAAdjustmentType.CellPhoneEntertainmentDeviceEnabled];
            var rmtEnabledAdjustment = _ai.Adjustments[HIAAdjustmentType.RemoteControlEnabled];

            // The fix does nothing unless both the lightning adapter and CPED enabled adjustments
            // exist.
            if (laEnabledAdjustment == null || cpedEnabledAdjustment == null)
                return;

            var instrumentRemoteControl = _ai.InstrumentRemoteControlFeature;
            string pairingAddressPrefix = instrumentRemoteControl.RemoteControlAddress.ToString("X", CultureInfo.InvariantCulture).Substring(0, 2);
            bool isCped2 = IsValidCPEDAddressPrefix(pairingAddressPrefix);

            // A CPED prefix selects the CellPhone style. Any other prefix, including the lightning
            // adapter and remote control ones, selects CPED.
            if (isCped2)
                ((IFittingMdaV2)_ai.FittingMDA).WirelessRemoteStyle = WirelessRemoteStyle.CellPhone;
            else
                ((IFittingMdaV2)_ai.FittingMDA).WirelessRemoteStyle = WirelessRemoteStyle.CPED;

            ((HIAAdjustmentBase)laEnabledAdjustment).SyncPositionWithParameters(false);
            ((HIAAdjustmentBase)cpedEnabledAdjustment).SyncPositionWithParameters(false);
            ((HIAAdjustmentBase)rmtEnabledAdjustment).SyncPositionWithParameters(false);

            // Runs last so that the auto-streaming check sees the new remote style and the
            // resynced enabled adjustments.
            var autoStreaming = _ai.Adjustments[HIAAdjustmentType.AutoStreamingEnabled];

            if (autoStreaming != null)
            {
                ((HIAAutoStreamingEnabledAdjustment)autoStreaming).CheckAutoStreamingState(true);
            }
        }

        /// <summary>
        /// Matches the lightning adapter prefix or, failing that, the remote control prefix. A
        /// missing adjustment, or one that does not implement IPairingAddressPrefix, gives a null
        /// prefix, and null never equals the two-character prefix.
        /// </summary>
        private bool IsValidLightningAdapterAddressPrefix(string addressPrefix)
        {
            return addressPrefix == (_ai.Adjustments[HIAAdjustmentType.LightningAdapterEnabled] as IPairingAddressPrefix)?.Prefix || IsValidRemoteControlAddressPrefix(addressPrefix);
        }

        private bool IsValidRemoteControlAddressPrefix(string addressPrefix)
        {
            return addressPrefix == (_ai.Adjustments[HIAAdjustmentType.RemoteControlEnabled] as IPairingAddressPrefix)?.Prefix;
        }

        /// <summary>
        /// Same comparison as the remote control check, against the CPED enabled adjustment's
        /// prefix.
        /// </summary>
        private bool IsValidCPEDAddressPrefix(string addressPrefix)
        {
            return addressPrefix == (_ai.Adjustments[HIAAdjustmentType.CellPhoneEntertainmentDeviceEnabled] as IPairingAddressPrefix)?.Prefix;
        }

        #endregion
    }
}
