using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Standby (mute) cue. It is available while the wearer can mute the instrument: a user control
    /// gesture toggles mute, or a remote control is enabled. The enabled position follows the
    /// availability when positions are being set.
    /// </summary>
    public class StandbyIndicator : HIAIndicator
    {
        public StandbyIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.Standby, enable, level, freq, alert)
        {
        }

        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            bool available = m_parentInstrument.UserControlManager.IsMuteToggleEnabled || RemoteControlEnabled();
            if (setEnabledPositionAlso)
            {
                Enable.Position = available ? 1 : 0;
            }
            SetIsIndicatorAvailableProperty(available);
            SyncDependentIndicators(setEnabledPositionAlso);
        }
    }
}
