/*
 * Starts a fitting for a side and fitting type with a pair of start-fitting aids and untyped right
 * and left session instruments. It can terminate the fitting with or without ending
 * communications, abort the workflow, finish pending tasks and tell whether either side is fitting
 * live.
 */
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Hia.Audiology;
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IFittingServices
    {
        void StartNewFitting(Side side, FittingType fittingType, GenericPair<IStartFittingAid> startFittingAids, object rightSessionInstrument, object leftSessionInstrument);
        void TerminateFitting(Side side, bool terminateCommunications);
        void AbortFittingWorkflow();
        event Zenrovio.Inspire.Framework.Communications.InstrumentTransitionWhileInFittingEventHandler InstrumentTransitionWhileInFittingEvent;
        void FinishPendingTasks();
        bool IsLiveFittingActiveForEitherSide();
    }
}
