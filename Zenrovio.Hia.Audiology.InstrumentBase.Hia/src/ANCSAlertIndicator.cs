/*
 * Defines an indicator that starts hidden and is always marked available. Its calculation marks it
 * available and then syncs dependent indicators. It does not itself touch the enable position,
 * whatever the flag says.
 */
using Zenrovio.Hia.Audiology.Instrument;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class ANCSAlertIndicator : HIAIndicator
    {
        public ANCSAlertIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.ANCSAlert, enable, level, freq, alert)
        {
            IsVisible = false;
        }

        public override void CalculateAvailableStateAndEnabledPosition(Boolean setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            CalculateIndicatorANCSAlert(setEnabledPositionAlso);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        private void CalculateIndicatorANCSAlert(Boolean setEnabledPositionAlso)
        {
            SetIsIndicatorAvailableProperty(true);
        }
    }
}
