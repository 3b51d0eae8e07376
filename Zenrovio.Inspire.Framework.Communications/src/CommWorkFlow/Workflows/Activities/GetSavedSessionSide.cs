/*
 * Returns the side the start-fitting adapter reports for the given saved session, based on the
 * pair of start-fitting aids. The session is passed as an untyped object.
 */
using System.Activities;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class GetSavedSessionSide : CodeActivity<Zenrovio.Hia.Audiology.Side>
    {
        public InArgument<IStartFittingActivityAdapter> ActivityAdapter { get; set; }
        public InArgument<object> SavedSession { get; set; }
        public InArgument<Zenrovio.Hia.Audiology.GenericPair<IStartFittingAid>> StartFittingAids { get; set; }

        protected override Zenrovio.Hia.Audiology.Side Execute(CodeActivityContext context)
        {
            return ActivityAdapter.Get(context).GetSaveSessionSide(SavedSession.Get(context), StartFittingAids.Get(context));
        }
    }
}
