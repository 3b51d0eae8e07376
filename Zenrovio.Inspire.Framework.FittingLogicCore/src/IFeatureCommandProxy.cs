/*
 * Wraps one feature command for the executor and is disposable. It offers readiness and instrument
 * checks, and BeginFeature on the instrument pair and a side. BeginFeature returns the services
 * object that EndFeature or CancelFeature later takes. GetFailedCompletionResults needs only a
 * side. FeatureParameter is untyped, and completion arrives with timed-out arguments.
 */
using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// One feature command as the executor drives it: begin, end, cancel.
    /// </summary>
    public interface IFeatureCommandProxy : IDisposable
    {
        object FeatureParameter { get; set; }
        bool IsFeatureCommandReady(ReadCompleteState readCompleteState);
        bool IsInstrumentValidForFeature(FittingInstrument fi);
        IBinauralFeatureCommandServices BeginFeature(GenericPair<FittingInstrument> fittingInstruments, Side side);
        FeatureCommandCompletionResults EndFeature(IBinauralFeatureCommandServices featureCommandServices);
        FeatureCommandCompletionResults GetFailedCompletionResults(Side side);
        void CancelFeature(IBinauralFeatureCommandServices featureCommandServices);
        string GetUnexpectedErrorMessage();
        event EventHandler<FeatureCommandProgressArgs> ProgressEvent;
        event EventHandler<TimedOutEventArgs> FeatureCommandCompleted;
    }
}
