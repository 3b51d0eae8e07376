/*
 * The plain selectable environment. Select sets the item's environment on the current side with
 * all three flags false. It reads as selected whenever the service reports the base environment as
 * current, it shows the item's own name, and it has no sub-choices: it returns null rather than an
 * empty list.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;


namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    /// <summary>
    /// The implementation for most normal environment
    /// </summary>
    public class SimpleSelectableEnvironment : SelectableEnvironment
    {
        public SimpleSelectableEnvironment(IMemoryEnvironmentControl provider, EnvironmentItem item, SelectableEnvironmentMediator mediator)
            : base(provider, item, mediator)
        {
        }


        public override Action Select
        {
            get
            {
                return () => _service.TrySetEnvironment(_item.MemoryEnvironment, false, false, false);
            }
        }

        public override bool GetIsSelected()
        {
            return _service.IsCurrenctlySelected(BaseEnvironment);
        }

        public override string GetDisplayName(Side side)
        {
            return _item.Name;
        }

        public override List<ISelectableEnvironment> SubSelectableEnvironments
        {
            get { return null; }
        }
    }
}
