/*
 * Power-off indicator whose availability and enabled position both follow the instrument's
 * user-control power-off setting. Its tones depend on the instrument's CROS/BiCROS role and on
 * NFMI WiCROS support.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators
{
    public class PowerOffIndicator : HIAIndicator
    {
        public PowerOffIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.PowerOff, enable, level, freq, alert)
        {
        }

        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            if (setEnabledPositionAlso)
            {
                // Position 1 only when power-off is enabled. Availability is then set from the
                // same flag, and dependent indicators are synced last.
                this.Enable.Position = m_parentInstrument.UserControlManager.IsPowerOffEnabled ? 1 : 0;
            }
            this.SetIsIndicatorAvailableProperty(m_parentInstrument.UserControlManager.IsPowerOffEnabled);
            this.SyncDependentIndicators(setEnabledPositionAlso);
        }

        public override string WaveFileKey
        {
            get
            {
                return "LowBatteryWarning_Warble_v2";
            }
        }

        public override string PostAlertCueFileKey
        {
            get
            {
                // Instruments supporting NFMI WiCROS use the post-cue warble; all others use the
                // plain cue warble.
                return m_parentInstrument.SupportsNFMIWiCros() ? "PostCue_Warble_v2" : "Cue_Warble_v2";
            }
        }

        public override bool PlayAnAlertAfterIndicator
        {
            get
            {
                // Only a Master CROS/BiCROS device plays the follow-up alert.
                return m_parentInstrument.CrosBiCrosDeviceType.Equals(CrosBiCrosDeviceType.Master);
            }
        }
    }
}
