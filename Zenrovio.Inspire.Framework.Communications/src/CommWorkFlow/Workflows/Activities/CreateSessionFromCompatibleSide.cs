/*
 * Asks the start-fitting adapter to create a session from the compatible side and returns the
 * adapter's result as an untyped object.
 */
using System.Activities;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class CreateSessionFromCompatibleSide : CodeActivity<object>
    {
        public InArgument<IStartFittingActivityAdapter> ActivityAdapter { get; set; }
        public InArgument<Zenrovio.Hia.Audiology.Side> CompatibleSide { get; set; }

        protected override object Execute(CodeActivityContext context)
        {
            return ActivityAdapter.Get(context).CreateSessionFromCompatibleSide(CompatibleSide.Get(context));
        }
    }
}
