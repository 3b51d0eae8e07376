/*
 * Keeps the intermediate indicator's extra-tone flag set and its position-based enable true on
 * every call. It then updates the indicator and syncs the dependent indicators.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
	public class VolumeControlIntermediateIndicator : VolumeControlIndicatorBase
	{
		public VolumeControlIntermediateIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert) : base(IndicatorID.VCInterMusicVsSpeechOnlyAvailable, enable, level, freq, alert) { }

		public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
		{
			this.CalculateIndicatorVCIntermediate(setEnabledPositionAlso, pediatricGroup);
			base.SyncDependentIndicators(setEnabledPositionAlso);
		}

		private void CalculateIndicatorVCIntermediate(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
		{
			// Position never restricts this indicator, so UpdateVCIndicator always receives true.
			bool enableVCBasedOnPosition = true;
			
			m_tonesWithExtraToneAtEnd[IndicatorID.VCInterMusicVsSpeechOnlyAvailable] = true; //Just leave it on , no matter what.
			this.UpdateVCIndicator(setEnabledPositionAlso, pediatricGroup, enableVCBasedOnPosition);
		}
	}
}
