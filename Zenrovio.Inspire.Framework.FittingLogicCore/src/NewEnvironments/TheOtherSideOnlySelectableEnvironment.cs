/*
 * A sub-choice that enables the environment on the opposite side only. Select goes through
 * TrySetOtherEnvironment with only the second flag true. It reads as selected when the other side
 * has the base environment and this side does not.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    public class TheOtherSideOnlySelectableEnvironment : InstructionalSubSelectableEnvironment
    {
        public TheOtherSideOnlySelectableEnvironment(IMemoryEnvironmentControl provider, EnvironmentItem item, SelectableEnvironmentMediator mediator)
            : base(provider, item, mediator)
        {
        }


        public override System.Action Select
        {
            get
            {
                return () => _service.TrySetOtherEnvironment(_item.MemoryEnvironment, false, true, false);
            }
        }

        public override bool GetIsSelected()
        {
            return !_service.IsCurrenctlySelected(BaseEnvironment) && _service.IsOtherSideIsCurrenctlySelected(BaseEnvironment);
        }

        public override string GetDisplayName(Side side)
        {
            // The label uses the enum name of the side that OtherSide() returns, for example
            // "Enable Right Only" when that side is Right.
            return "Enable " + side.OtherSide() + " Only";
        }
    }

}
