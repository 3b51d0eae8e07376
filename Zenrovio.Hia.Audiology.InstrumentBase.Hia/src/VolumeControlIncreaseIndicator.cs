/*
 * Works out whether the volume-up indicator is available and whether its tone gets an extra tone
 * at the end, from where the volume control sits. The per-indicator flag in the shared
 * m_tonesWithExtraToneAtEnd map is reset to false on every run and set again only near the top of
 * the range. The result goes to UpdateVCIndicator, and then dependent indicators are synced.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
	public class VolumeControlIncreaseIndicator : VolumeControlIndicatorBase
	{
		public VolumeControlIncreaseIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert) : base(IndicatorID.VCUpIndicatorAvailable, enable, level, freq, alert) { }

		public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
		{
			// The calculation runs before the sync, so dependent indicators are synced after this
			// indicator's state has been updated.
			this.CalculateIndicatorVCIncrease(setEnabledPositionAlso, pediatricGroup);
			base.SyncDependentIndicators(setEnabledPositionAlso);
		}

		protected virtual void CalculateIndicatorVCIncrease(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
		{
			bool enableVCBasedOnPosition = true;

			m_tonesWithExtraToneAtEnd[IndicatorID.VCUpIndicatorAvailable] = false;
			// Position matters only when this check passes and some volume source is enabled;
			// otherwise enableVCBasedOnPosition stays true.
			if (this.IsVCCapSwitchOrAllow7PositionIn2dBSteps()) {
				if (m_parentInstrument.VolumeControlManager.IsAnyVolumeControlEnabled || RemoteControlEnabled(true) || m_parentInstrument.UserControlManager.IsOnDeviceVolumeControlEnabled)
                {
                    //adding one tone at the end.
                    switch (m_parentInstrument.VolumeControlManager.StepSize) {
                        case 2:
                            // (20 - 1) * 2 is 38, so with step size 2 the extra tone is set only
                            // at exactly 38.
                            if (m_parentInstrument.VolumeControlManager.DistanceFromBottom == (20 - 1) *2)
                                m_tonesWithExtraToneAtEnd[IndicatorID.VCUpIndicatorAvailable] = true;
                            break;
                        case 4:
                             // The range is 36 to 38 inclusive: 36 or 38 sets the flag, 40 does
                             // not. Step sizes other than 2 and 4 leave it false.
                             if (m_parentInstrument.VolumeControlManager.DistanceFromBottom >= (10 - 1) *4 && m_parentInstrument.VolumeControlManager.DistanceFromBottom <= (20 - 1) *2)
                                m_tonesWithExtraToneAtEnd[IndicatorID.VCUpIndicatorAvailable] = true;
                            break;
                    }

                    // This limit does not depend on step size: a distance of 40 disables the
                    // indicator, and 38 keeps it enabled.
                    if (m_parentInstrument.VolumeControlManager.DistanceFromBottom > (20 - 1) *2)
						enableVCBasedOnPosition = false; //The vc is at the end, you can't increase anymore.
				}
			}

			this.UpdateVCIndicator(setEnabledPositionAlso, pediatricGroup, enableVCBasedOnPosition);
		}
	}
}
