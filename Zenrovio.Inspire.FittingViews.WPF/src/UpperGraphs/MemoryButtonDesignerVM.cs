/*
 * Adds the popup placement and the left and right environment lists that
 * BinauralEnvironmentMediator reads once to link the two sides.
 */
using System.Collections.Generic;
using System.Windows.Controls.Primitives;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
    public class MemoryButtonDesignerVM : MemoryButtonDesignerDataContext
    {
        public PlacementMode Placement { get;  set; }
        public IEnumerable<EnvAdjustmentViewModel> LeftEnvironments { get; set; }
        public IEnumerable<EnvAdjustmentViewModel> RightEnvironments { get; set; }
    }
}
