/*
 * Sets the programmed-volume indicator's availability directly and, when asked, writes the Enable
 * adjustment's position. Availability depends only on whether some adjustment can move the volume
 * control. The extra-tone flag is set at either end of the range, 0 or 40, unless an on/off relay
 * with an enabled volume source restricts it or the definition already has those tones.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
	public class VolumeControlProgrammedIndicator : VolumeControlIndicatorBase
	{
		public VolumeControlProgrammedIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert) : 
            base(IndicatorID.VolumeControlProgrammedAvailable, enable, level, freq, alert) { }

		public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
		{
			this.CalculateIndicatorVCProgrammed(setEnabledPositionAlso, pediatricGroup);
			base.SyncDependentIndicators(setEnabledPositionAlso);
		}

		protected virtual void CalculateIndicatorVCProgrammed(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
		{
			m_tonesWithExtraToneAtEnd[IndicatorID.VolumeControlProgrammedAvailable] = false;
			if (this.AtLeastOneAdjustmentIsEnabledToMoveTheVC()) {
				bool isVCNotRestricted = true;
				// With an on/off relay and an enabled volume source, only the extra tone is
				// suppressed; availability is unaffected.
				if (m_parentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.VolumeControlOnOffRelay)) {
					if (m_parentInstrument.VolumeControlManager.IsAnyVolumeControlEnabled || m_parentInstrument.UserControlManager.IsOnDeviceVolumeControlEnabled)
						isVCNotRestricted = false;
				}
				if ((m_parentInstrument.VolumeControlManager.DistanceFromBottom == 0 || m_parentInstrument.VolumeControlManager.DistanceFromBottom == 40) && (isVCNotRestricted)
					&& (!m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VCHasN7AndN8ToneAvailable))) //n7 and n8 already have them built in.
					m_tonesWithExtraToneAtEnd[IndicatorID.VolumeControlProgrammedAvailable] = true;
				this.SetIsIndicatorAvailableProperty(isAvailable: true);
				// Enable goes to 1 only for Group1 and to 0 for other groups. When
				// setEnabledPositionAlso is false, the position is left untouched.
				if ((pediatricGroup == PediatricGroup.Group1) && (setEnabledPositionAlso))
					((IPositionAdjustment)base.Enable).Position = 1;
				else if (setEnabledPositionAlso)
					((IPositionAdjustment)base.Enable).Position = 0;
			}
			else {
				// An unavailable indicator has its Enable position forced to 0 whenever positions
				// may be written.
				this.SetIsIndicatorAvailableProperty(isAvailable: false);
				if (setEnabledPositionAlso)
					((IPositionAdjustment)base.Enable).Position = 0;
			}
		}
	}
}
