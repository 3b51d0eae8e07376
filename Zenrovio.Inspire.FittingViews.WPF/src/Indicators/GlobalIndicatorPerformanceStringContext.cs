/*
 * Holds one GlobalIndicator per side and mirrors each side's performance string into the inherited
 * RightPerformanceText and LeftPerformanceText. When an indicator is replaced, the handler moves
 * from the old indicator to the new one.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public class GlobalIndicatorPerformanceStringContext : PerformanceStringContext, IDisposable
    {
        /// <summary>
        /// Both sides start empty, so GetPerformanceString yields an empty string until
        /// SetIndicator is called.
        /// </summary>
        private GenericPair<GlobalIndicator> _indicators = new GenericPair<GlobalIndicator>(null, null);

        public GlobalIndicatorPerformanceStringContext(IFittingViewModelContext context)
            : base(context)
        {
        }

        public void SetIndicator(Side side, GlobalIndicator indicator)
        {
            // The previous indicator on this side is detached before it is overwritten, so a
            // replaced indicator no longer drives the texts.
            if (_indicators.GetValue(side) != null)
            {
                _indicators.GetValue(side).PerformanceStringChanged -= GlobalIndicator_PerformanceStringChanged;
            }
            _indicators.SetValue(side, indicator);
            if (indicator != null)
            {
                indicator.PerformanceStringChanged += GlobalIndicator_PerformanceStringChanged;
            }
            // Both sides are recomputed, not just the one that changed, which also clears a side's
            // text when null is passed.
            this.RightPerformanceText = GetPerformanceString(Side.Right);
            this.LeftPerformanceText = GetPerformanceString(Side.Left);
        }

        public override void Dispose()
        {
            base.Dispose();
            _indicators.Enumerate().ForEach(i => i.PerformanceStringChanged -= GlobalIndicator_PerformanceStringChanged);
        }

        private void GlobalIndicator_PerformanceStringChanged(object sender, EventArgs e)
        {
            // The sender is not checked; any tracked indicator's change refreshes both sides.
            this.RightPerformanceText = GetPerformanceString(Side.Right);
            this.LeftPerformanceText = GetPerformanceString(Side.Left);
        }

        private string GetPerformanceString(Side side)
        {
            GlobalIndicator gi = _indicators.GetValue(side);
            if (gi == null)
            {
                return string.Empty;
            }
            return gi.PerformanceString;
        }
    }
}
