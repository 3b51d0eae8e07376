/*
 * Asks the start-fitting activity adapter whether the incompatible side can be swap fit, given the
 * side that is compatible. That answer is returned as the activity's boolean result.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class CanIncompatibleSideBeSwapFit : CodeActivity<bool>
    {
        [RequiredArgument]
        public InArgument<IStartFittingActivityAdapter> ActivityAdapter { get; set; }
        [RequiredArgument]
        public InArgument<Side> CompatibleSide { get; set; }

        protected override bool Execute(CodeActivityContext context)
        {
            IStartFittingActivityAdapter adapter = this.ActivityAdapter.Get(context);
            Side compSide = this.CompatibleSide.Get(context);

            // The decision belongs entirely to the adapter. This activity only forwards the
            // compatible side and returns the answer unchanged.
            return adapter.CanIncompatibleSideBeSwapFit(compSide);
        }
    }
}
