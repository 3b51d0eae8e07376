/*
 * Variant of the combined enable adjustment that reports a three-state position over the available
 * indicators: 0 when all are at 0, 1 when all are at 1, and 2 otherwise. It refuses to be set to
 * 2.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Indicators
{
    public class MultiEnabledAdjustmentProxyWithIndeterminateState : MultiEnabledAdjustmentProxy
    {
        public MultiEnabledAdjustmentProxyWithIndeterminateState(IEnumerable<IIndicator> indicators) : base(indicators)
        {
        }

        public override int Position
        {
            get
            {
                var indicators = _indicators.Where(indicator => indicator.IsIndicatorAvailable);
                // With no available indicators, All over the empty set is true, so the result is
                // 0.
                if (indicators.All(indicator => indicator.Enable.Position == 0))
                {
                    return 0;
                }

                if (indicators.All(indicator => indicator.Enable.Position == 1))
                {
                    return 1;
                }
                return 2;
            }
            set
            {
                // Values other than 2 go to the base setter, which writes every enabled, available
                // indicator.
                if (value == 2)
                {
                    throw new System.ArgumentException("This adjustment cannot be set to 2.  How is Inspire supposed to set the adjustments to an indeterminate state?");
                }
                base.Position = value;
            }
        }
    }
}
