/*
 * Wraps an indicator's Enable adjustment so that it counts as enabled only while the base proxy is
 * enabled and the indicator reports itself available. It listens both to the indicator's
 * availability changes and to the Enable adjustment's enabled changes, and it raises its own
 * EnabledChanged for either one with itself as sender. Dispose must be called to drop both
 * subscriptions.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using System;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Indicators
{
    public class IndicatorEnabledAdjustmentProxy : FittingAdjustmentProxy, IDisposable
    {
        private readonly IIndicator _Indicator;

        public IndicatorEnabledAdjustmentProxy(IIndicator indicator)
            : base(indicator.Enable)
        {
            _Indicator = indicator;
            _Indicator.IndicatorAvailableChanged += Indicator_IndicatorAvailableChanged;
            _Indicator.Enable.EnabledChanged += EnableIndicatorAdjustment_EnabledChanged; 
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled && _Indicator.IsIndicatorAvailable;
            }
        }

        /// <summary>
        /// Event if the enabled changed
        /// </summary>
        public override event EventHandler EnabledChanged;
        private void OnEnabledChanged()
        {
            EnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Indicator_IndicatorAvailableChanged(object sender, EventArgs e)
        {
            OnEnabledChanged();
        }

        private void EnableIndicatorAdjustment_EnabledChanged(object sender, EventArgs e)
        {
            OnEnabledChanged();
        }


        /// <summary>
        /// Unsubscribes before disposing the base so that the indicator and its Enable adjustment
        /// no longer hold a reference to this proxy.
        /// </summary>
        public override void Dispose()
        {
            _Indicator.IndicatorAvailableChanged -= Indicator_IndicatorAvailableChanged;
            _Indicator.Enable.EnabledChanged -= EnableIndicatorAdjustment_EnabledChanged;            
            base.Dispose();
        }
    }
}
