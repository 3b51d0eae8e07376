/*
 * Decides whether the maximum-volume indicator is enabled by picking one rule from the
 * instrument's capabilities. The rules cover the cap switch or 7-position check, a digital VC or
 * DRVC, an on/off relay, and user-control features. If no capability matches, the indicator stays
 * enabled. The extra-tone flag is always false for this indicator. The result goes to
 * UpdateVCIndicator, and then dependent indicators are synced.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
	public class VolumeControlMaxIndicator : VolumeControlIndicatorBase
	{
		public VolumeControlMaxIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert) : base(IndicatorID.VCMaxIndicatorAvailable, enable, level, freq, alert) { }

		public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
		{
			this.CalculateIndicatorVCMax(setEnabledPositionAlso, pediatricGroup);
			base.SyncDependentIndicators(setEnabledPositionAlso);
		}

		protected virtual void CalculateIndicatorVCMax(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
		{
			bool enableVCBasedOnPosition = true;
			
			m_tonesWithExtraToneAtEnd[IndicatorID.VCMaxIndicatorAvailable] = false;
			// The branches are tested in order and the first match wins, so an instrument that
			// supports several features uses the earliest matching rule.
			if (IsVCCapSwitchOrAllow7PositionIn2dBSteps()) {
				enableVCBasedOnPosition = this.EnableBasedOnCapSwitchT2OrRemoteControl();
			} else if (m_parentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl) ||
				m_parentInstrument.FunctionsLikeDRVC) {
                enableVCBasedOnPosition = this.EnableBasedOnDigitalVCorDRVC();
			} else if (m_parentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.VolumeControlOnOffRelay)) {
                enableVCBasedOnPosition = this.EnableBasedOnPhysicalVC();
			} else if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VolumeControlAdjustment) ||
				((AudiologyInstrumentBase)m_parentInstrument).Definition.SupportsAudiologyFeature(AudiologyFeature.BoundedUserGainSetting) ||
				((AudiologyInstrumentBase)m_parentInstrument).Definition.SupportsAudiologyFeature(AudiologyFeature.VisibilityOfReach)) {
                enableVCBasedOnPosition = this.EnableBasedOnUserControlsRemotesOrAccessories();
			}
			this.UpdateVCIndicator(setEnabledPositionAlso, pediatricGroup, enableVCBasedOnPosition);
		}

		/// <summary>
		/// With step size 2 the limit is 38 and with step size 4 it is 36; at or above the limit
		/// the indicator is disabled. Any other step size throws, but only when a volume source is
		/// enabled. With no source enabled it returns true without reading the step size.
		/// </summary>
		protected virtual bool EnableBasedOnCapSwitchT2OrRemoteControl()
		{
			if (m_parentInstrument.VolumeControlManager.IsAnyVolumeControlEnabled || RemoteControlEnabled(true) || m_parentInstrument.UserControlManager.IsOnDeviceVolumeControlEnabled) {
                switch (m_parentInstrument.VolumeControlManager.StepSize) {
                    case 2:
                        if (m_parentInstrument.VolumeControlManager.DistanceFromBottom >= (20 - 1) *2)
                            return false;
                        break;
                    case 4:
                        if (m_parentInstrument.VolumeControlManager.DistanceFromBottom >= (10 - 1) *4)
                            return false;
                        break;
                    default:
                        throw new AudiologyException("This code does not know how to handle step size of "+m_parentInstrument.VolumeControlManager.StepSize);
                }
			}
			return true;
		}

		protected virtual bool EnableBasedOnDigitalVCorDRVC()
		{
			// The inner if has no braces and belongs to this condition. With a source enabled, a
			// distance of 40 or more disables the indicator; with none enabled it returns true.
			if (m_parentInstrument.VolumeControlManager.IsAnyVolumeControlEnabled || RemoteControlEnabled(true) || m_parentInstrument.UserControlManager.IsOnDeviceVolumeControlEnabled)
				if (m_parentInstrument.VolumeControlManager.DistanceFromBottom >= 40)
					return false;
			return true;
		}

		protected virtual bool EnableBasedOnPhysicalVC()
		{
			IAdjustment dtmfVCEnabledAdj = m_parentInstrument.Adjustments["DTMFVolumeControlEnabled"];
			// All three conditions must hold (feature supported, adjustment present, position 1);
			// otherwise the result is false whatever the position. If all hold, only a distance
			// below 40 keeps the indicator enabled.
			if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VolumeControlAdjustment) && (dtmfVCEnabledAdj != null) && ((IPositionAdjustment)dtmfVCEnabledAdj).Position == 1) {
				if (m_parentInstrument.VolumeControlManager.DistanceFromBottom >= 40)
					return false;
			}
			else
				return false;
			return true;

		}

		/// <summary>
		/// Unlike the other rules, this returns false when no volume source is enabled.
		/// </summary>
		protected virtual bool EnableBasedOnUserControlsRemotesOrAccessories()
		{
			if (m_parentInstrument.VolumeControlManager.IsAnyVolumeControlEnabled || RemoteControlEnabled(true) || m_parentInstrument.UserControlManager.IsOnDeviceVolumeControlEnabled) {
				// With VisibilityOfReach the limit is 20, otherwise 40. For example, a distance of
				// 25 disables the indicator only when that feature is present.
				int vcLimit = m_parentInstrument.Has(AudiologyFeature.VisibilityOfReach) ? 20 : 40;

				if (m_parentInstrument.VolumeControlManager.DistanceFromBottom >= vcLimit)
					return false;
				return true;
			}
			return false;
		}

	}
}
