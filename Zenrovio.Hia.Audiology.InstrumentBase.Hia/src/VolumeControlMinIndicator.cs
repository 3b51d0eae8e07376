/*
 * Volume-control minimum indicator that picks a position rule by hardware, in priority order: cap
 * switch or 2 dB steps, then digital VC or DRVC-like behaviour, then a physical VC, then T2 audio
 * streaming or TI remote control. The chosen rule says whether the volume sits far enough above
 * the bottom for the indicator to apply, and UpdateVCIndicator applies the result. Each rule is a
 * protected virtual method, so a subclass can change one rule without redoing the selection.
 */
using System.Xml.XPath;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class VolumeControlMinIndicator : VolumeControlIndicatorBase
    {
        /// <summary>
        /// Initializes a new instance of the VolumeControlMinIndicator class.
        /// </summary>
        public VolumeControlMinIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.VCMin, enable, level, freq, alert)
        {
        }

        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            CalculateIndicatorVCMin(setEnabledPositionAlso, pediatricGroup);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        #region Private Indicator Class Methods
        protected virtual void CalculateIndicatorVCMin(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            bool enableVCBasedOnPosition = true;

            // Cleared on every call and never set to true in this class, so the minimum tone gets
            // no extra trailing tone here.
            m_tonesWithExtraToneAtEnd[IndicatorID.VCMin] = false;

            // If no branch matches, enableVCBasedOnPosition stays true and only
            // UpdateVCIndicator's own checks decide.
            if (IsVCCapSwitchOrAllow7PositionIn2dBSteps())
            {
                enableVCBasedOnPosition = EnableBasedOnCapSwitchT2OrRemoteControl();
            }
            else if (m_parentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl) || m_parentInstrument.FunctionsLikeDRVC)
            {
                enableVCBasedOnPosition = EnableBasedOnDigitalVCorDRVC();
            }
            else if (m_parentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl))
            {
                enableVCBasedOnPosition = EnableBasedOnPhysicalVC();
            }
            else if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.T2AudioStreaming) ||
                     m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TIRemoteControl))
            {
                enableVCBasedOnPosition = EnableBasedOnDTMForRemoteControl();
            }

            UpdateVCIndicator(setEnabledPositionAlso, pediatricGroup, enableVCBasedOnPosition);
        }


        protected virtual bool EnableBasedOnCapSwitchT2OrRemoteControl()
        {
            // With no active control the position is not checked and true is returned.
            if (m_parentInstrument.VolumeControlManager.IsAnyVolumeControlEnabled || RemoteControlEnabled(true) || m_parentInstrument.UserControlManager.IsOnDeviceVolumeControlEnabled)
            {
                // Step size 4 needs a DistanceFromBottom of at least 6; every other step size
                // needs at least 4. Example: step 2 at distance 3 returns false, and at 4 returns
                // true.
                switch (m_parentInstrument.VolumeControlManager.StepSize)
                {
                    default:
                        if (m_parentInstrument.VolumeControlManager.DistanceFromBottom < 4)
                            return false;
                        break;
                    case 4:
                        if (m_parentInstrument.VolumeControlManager.DistanceFromBottom < 6)
                            return false;
                        break;
                }
            }

            return true;
        }

        protected virtual bool EnableBasedOnDigitalVCorDRVC()
        {
            if (m_parentInstrument.VolumeControlManager.IsAnyVolumeControlEnabled || RemoteControlEnabled(true) || m_parentInstrument.UserControlManager.IsOnDeviceVolumeControlEnabled)
            {
                // Any positive distance enables the indicator; 0 or below disables it.
                if (m_parentInstrument.VolumeControlManager.DistanceFromBottom <= 0)
                    return false;
            }

            return true;
        }

        protected virtual bool EnableBasedOnPhysicalVC()
        {
            // Unlike the other rules, this one ignores the general control checks. It requires
            // T2AudioStreaming with DTMFVolumeControlEnabled at position 1, and returns false
            // without both.
            var adjVol = m_parentInstrument.Adjustments["DTMFVolumeControlEnabled"];
            if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.T2AudioStreaming) &&
                adjVol != null && adjVol.Position == 1)
            {
                if (m_parentInstrument.VolumeControlManager.DistanceFromBottom <= 0)
                    return false;
            }
            else
                return false;

            return true;
        }

        protected virtual bool EnableBasedOnDTMForRemoteControl()
        {
            // Unlike EnableBasedOnDigitalVCorDRVC, having no active control returns false rather
            // than true.
            if (m_parentInstrument.VolumeControlManager.IsAnyVolumeControlEnabled || RemoteControlEnabled(true) || m_parentInstrument.UserControlManager.IsOnDeviceVolumeControlEnabled)
            {
                if (m_parentInstrument.VolumeControlManager.DistanceFromBottom <= 0)
                    return false;
            }
            else
                return false;

            return true;
        }
        #endregion
    }
}
