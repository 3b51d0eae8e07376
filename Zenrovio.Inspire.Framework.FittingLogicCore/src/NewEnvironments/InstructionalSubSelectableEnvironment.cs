/*
 * Base for instructional environments, which are never previewed and have no sub-environments.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    public abstract class InstructionalSubSelectableEnvironment : SelectableEnvironment
    {
        protected InstructionalSubSelectableEnvironment(IMemoryEnvironmentControl control, EnvironmentItem item, SelectableEnvironmentMediator mediator)
            : base(control, item, mediator)
        {
        }

		// There is currently no need for instructional environments to be able to be Previewed
        public override bool GetIsPreviewed()
        {
            return false;
        }

        public override List<ISelectableEnvironment> SubSelectableEnvironments
        {
            // Returns null rather than an empty list, so callers must check before iterating.
            get { return null; }
        }
    }
}
