/*
 * A sub-choice that enables an environment on both sides. Select asks the service to set the
 * item's environment with only the first flag true. It reads as selected only when both this side
 * and the other side currently have the base environment, and its label is fixed text.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    public class SelectBothSidesSelectableEnvironment : InstructionalSubSelectableEnvironment
    {
        public SelectBothSidesSelectableEnvironment(IMemoryEnvironmentControl provider, EnvironmentItem item, SelectableEnvironmentMediator mediator)
            : base(provider, item, mediator)
        {
        }


        public override Action Select
        {
            get
            {
                return () => _service.TrySetEnvironment(_item.MemoryEnvironment, true, false, false);
            }
        }

        public override bool GetIsSelected()
        {
            return _service.IsCurrenctlySelected(BaseEnvironment) && _service.IsOtherSideIsCurrenctlySelected(BaseEnvironment);
        }

        public override string GetDisplayName(Side side)
        {
            return "Enable Right and Left";
        }
    }
}
