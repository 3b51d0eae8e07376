/*
 * Composite indicator model for fall-management indicators that marks itself as a manual alert
 * when its group is ManualFallManagment, fixed at construction.
 */
using System.Collections.Generic;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Indicators
{
    public class FallManagementIndicatorModel : CompositeIndicatorModel
    {
        public bool IsManualAlert { get; }
        public FallManagementIndicatorModel(string label, IndicatorGroup indicatorGroup, IEnumerable<IndicatorAttributes> indicatorAttributes)
            : base(label, indicatorGroup, indicatorAttributes)
        {
            IsManualAlert = indicatorGroup == IndicatorGroup.ManualFallManagment;
        }
    }
}
