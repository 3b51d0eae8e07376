/*
 * Presents several indicators' enable settings as one on/off adjustment. It subscribes to each
 * indicator's availability and enable-changed events and re-raises them as a single EnabledChanged
 * until Dispose unsubscribes. It is enabled when any indicator is both enabled and available. It
 * reads On when any indicator is on or is a memory flagged IsTrulinkOrStreamBoostMemory, and
 * writes a new position to every enabled, available indicator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.FittingLogicCore.Managers;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Indicators
{
    public class MultiEnabledAdjustmentProxy : FittingAdjustmentProxy, IDisposable
    {
        protected readonly IEnumerable<IIndicator> _indicators;

        public override event EventHandler EnabledChanged;

        /// <summary>
        /// The base is built from the first indicator's enable setting, so the sequence needs at
        /// least one indicator.
        /// </summary>
        public MultiEnabledAdjustmentProxy(IEnumerable<IIndicator> indicators) : base(indicators.First().Enable)
        {
            _indicators = indicators;
            foreach (var indicator in _indicators)
            {
                SubscribeToAvailabilityEvents(indicator);
            }
        }

        private void Indicator_Changed(object sender, EventArgs e)
        {
            OnEnabledChanged();
        }

        public override bool Enabled => _indicators.Any(indicator => indicator.Enable.Enabled && indicator.IsIndicatorAvailable);

        private void OnEnabledChanged()
        {
            EnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        public override int Position
        {
            // For example, two indicators at Off and On read as On. All at Off reads as Off,
            // unless one is a memory flagged IsTrulinkOrStreamBoostMemory.
            get => _indicators.Any(indicator => (indicator as InformativeMemoryIndicatorBase)?.IsTrulinkOrStreamBoostMemory == true ||
                indicator.Enable.Position == (int)OnOff.On) ? (int)OnOff.On : (int)OnOff.Off;
            set
            {
                // Disabled or unavailable indicators keep their current position.
                foreach (var indicator in _indicators.Where(indicator => indicator.Enable.Enabled && indicator.IsIndicatorAvailable))
                {
                    indicator.Enable.Position = value;
                }
            }
        }

        public override void Dispose()
        {
            // Unsubscribing before base disposal stops indicator events from reaching this
            // instance.
            foreach (var indicator in _indicators)
            {
                UnsubscribeFromAvailabilityEvents(indicator);
            }
            base.Dispose();
        }

        private void SubscribeToAvailabilityEvents(IIndicator indicator)
        {
            indicator.IndicatorAvailableChanged += Indicator_Changed;
            indicator.Enable.EnabledChanged += Indicator_Changed;
        }

        private void UnsubscribeFromAvailabilityEvents(IIndicator indicator)
        {
            indicator.IndicatorAvailableChanged -= Indicator_Changed;
            indicator.Enable.EnabledChanged -= Indicator_Changed;
        }
    }
}
