/*
 * Holds, per side, a sequence of indicators and shows as that side's performance text the level
 * string of the first enabled indicator. Each call to SetAdjustment moves the handlers from the
 * side's old sequence to the new one. Then both texts are recomputed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public class IndividualIndicatorPerformanceStringContext : PerformanceStringContext, IDisposable
    {
        /// <summary>
        /// Both sides start without a sequence, so GetPerformanceString returns an empty string
        /// until SetAdjustment is called.
        /// </summary>
        private GenericPair<IEnumerable<IIndicator>> _indicators = new GenericPair<IEnumerable<IIndicator>>(null, null);

        public IndividualIndicatorPerformanceStringContext(IFittingViewModelContext context)
            : base(context)
        {
        }

        public void SetAdjustment(Side side, IEnumerable<IIndicator> indicators)
        {
            // The stored sequence is enumerated again here to unsubscribe. It must yield the same
            // indicators it yielded when subscribed, or some handlers stay attached.
            IEnumerable<IIndicator> currentIndicators = _indicators.GetValue(side);
            if (currentIndicators != null)
            {
                foreach (IIndicator indicator in currentIndicators)
                {
                    indicator.LevelPerformanceStringChanged -= Indicator_PerformanceStringChanged;
                }
            }

            _indicators.SetValue(side, indicators);

            if (indicators != null)
            {
                foreach (IIndicator indicator in indicators)
                {
                    indicator.LevelPerformanceStringChanged += Indicator_PerformanceStringChanged;
                }
            }

            // Both sides are recomputed, so passing null for a side clears that side's text.
            this.RightPerformanceText = GetPerformanceString(Side.Right);
            this.LeftPerformanceText = GetPerformanceString(Side.Left);
        }

        public override void Dispose()
        {
            base.Dispose();
            _indicators.Enumerate().ForEach(indicators => indicators.ForEach(i => i.LevelPerformanceStringChanged -= Indicator_PerformanceStringChanged));
        }

        private void Indicator_PerformanceStringChanged(object sender, EventArgs e)
        {
            // Any indicator's change, whether or not it is enabled, refreshes both sides because
            // the sender is not inspected.
            this.RightPerformanceText = GetPerformanceString(Side.Right);
            this.LeftPerformanceText = GetPerformanceString(Side.Left);
        }

        private string GetPerformanceString(Side side)
        {
            IEnumerable<IIndicator> indicators = _indicators.GetValue(side);
            // For example, with indicator A disabled and indicator B enabled showing "3", the
            // result is "3". A missing sequence, no enabled indicator or a null string gives an
            // empty string.
            return indicators?.FirstOrDefault(i => i.IsEnabled())?.LevelPerformanceString ?? string.Empty;
        }
    }
}
