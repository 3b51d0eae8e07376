using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    /// <summary>
    /// Provides a a "This side only" selectable environment that would allow us to select the environment on the current side we are in, and turn off the one on the other
    /// </summary>
    public class ThisSideOnlySelectableEnvironment : InstructionalSubSelectableEnvironment
    {
        public ThisSideOnlySelectableEnvironment(IMemoryEnvironmentControl control, EnvironmentItem item, SelectableEnvironmentMediator mediator)
            : base(control, item, mediator)
        {
        }


        public override System.Action Select
        {
            get
            {
                // Sets this side with the third flag true, which differs from plain selection.
                return () => _service.TrySetEnvironment(_item.MemoryEnvironment, false, true, false);
            }
        }

        public override bool GetIsSelected()
        {
            // Mirror of the other-side entry: active here, inactive on the other ear.
            return _service.IsCurrenctlySelected(BaseEnvironment) && !_service.IsOtherSideIsCurrenctlySelected(BaseEnvironment);
        }

        public override string GetDisplayName(Side activeSide)
        {
            // The label uses the side passed in, for example "Enable Left Only".
            return "Enable " + activeSide + " Only";
        }
    }
}
