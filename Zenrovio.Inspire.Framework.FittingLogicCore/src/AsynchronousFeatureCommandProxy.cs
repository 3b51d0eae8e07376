/*
 * Base for feature commands that run asynchronously on fitting instruments. BeginFeature resolves
 * the feature services for each requested side, hands them to the subclass's BeginFeatureImpl, and
 * starts a Windows Forms timer that polls the returned IAsyncResult. Each tick raises
 * FeatureCommandCompleted with timedOut false once the operation completes, or true once the wait
 * limit is reached. Callers then call EndFeature or CancelFeature, which defer to the subclass
 * hooks; _AsyncResult is protected so those hooks can reach it. Progress text is published through
 * ProgressEvent.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    internal abstract class AsynchronousFeatureCommandProxy : IFeatureCommandProxy
    {
        #region Constructors
        /// <summary>
        /// Default wait limit: 120 s, which is 120000 ms.
        /// </summary>
        public AsynchronousFeatureCommandProxy()
            : this((int)TimeSpan.FromSeconds(120).TotalMilliseconds) { }

        public AsynchronousFeatureCommandProxy(int millisecondsBeforeTimeout)
        {
            _MaxWaitTime = millisecondsBeforeTimeout;
            // Polling every 500 ms means 240 ticks before the default limit is reached.
            _ProgressInterval = (int)TimeSpan.FromSeconds(0.5).TotalMilliseconds;
            // A Windows Forms timer ticks on the thread running the message loop, so the tick
            // handler and FeatureCommandCompleted listeners run there, and a message loop is
            // needed for any tick to occur.
            _ProgressTimer = new Timer();
            _ProgressTimer.Tick += ProgressTimer_Tick;
            _ProgressTimer.Interval = _ProgressInterval;
        }
        #endregion // Constructors
        #region EventHandler
        private void ProgressTimer_Tick(object sender, EventArgs e)
        {
            // Elapsed time is counted as ticks times the interval rather than by a clock, so a
            // busy message loop stretches the real wait.
            _ElapsedProgressTime += _ProgressInterval;

            // Completion is checked before the limit, so an operation found finished on the tick
            // that reaches the limit still counts as not timed out.
            if (_AsyncResult.IsCompleted)
            {
                _ProgressTimer.Stop();
                FireCompleted(false);
            }
            else if (_ElapsedProgressTime >= _MaxWaitTime)
            {
                _ProgressTimer.Stop();
                FireCompleted(true);
            }
        }

        #endregion // EventHandler

        public abstract bool IsFeatureCommandReady(ReadCompleteState readCompleteState);
        public abstract bool IsInstrumentValidForFeature(FittingInstrument fi);

        public virtual IBinauralFeatureCommandServices BeginFeature(GenericPair<FittingInstrument> fittingInstruments, Side attemptedSide)
        {
            // Kept so EndFeature can build failed results for this side.
            _SideFeatureRunningOn = attemptedSide;

            IBinauralFeatureCommandServices ret = null;
            // Each single side of the attempted side is checked; for two sides, the services of
            // the last side iterated are the ones passed on and returned.
            foreach (Side s in new SideHelper(attemptedSide).SingleSideIterator)
            {
                IBinauralFeatureCommandServices featureCommandServices =
                    fittingInstruments.GetValue(s).GetUsableFeatureCommandServices();

                if (featureCommandServices != null && featureCommandServices.FeatureCommandAgent != null)
                {
                    ret = featureCommandServices;
                }
                else
                {
                    // If any side lacks services or an agent, the listener still gets a
                    // not-timed-out completion, but nothing is started and null is returned;
                    // EndFeature with null then yields failed results.
                    FireCompleted(false);
                    return null;
                }
            }

            this._AsyncResult = BeginFeatureImpl(ret, attemptedSide);

            // Reset before Start so a reused proxy counts from zero. BeginFeature must not run
            // after Dispose, since the timer reference is cleared there.
            _ElapsedProgressTime = 0;
            _ProgressTimer.Start();

            return ret;
        }

        protected abstract IAsyncResult BeginFeatureImpl(IBinauralFeatureCommandServices featureCommandServices, Side side);

        public FeatureCommandCompletionResults EndFeature(IBinauralFeatureCommandServices featureCommandServices)
        {
            if (featureCommandServices == null || featureCommandServices.FeatureCommandAgent == null)
            {
                return GetFailedCompletionResults(_SideFeatureRunningOn);
            }

            return EndFeatureImpl(featureCommandServices);
        }

        protected abstract FeatureCommandCompletionResults EndFeatureImpl(IBinauralFeatureCommandServices featureCommandServices);

        public void CancelFeature(IBinauralFeatureCommandServices featureCommandServices)
        {
            // Skipped when there is no agent; featureCommandServices itself must not be null.
            if (featureCommandServices.FeatureCommandAgent != null)
            {
                CancelFeatureImpl(featureCommandServices);
            }
        }

        protected abstract void CancelFeatureImpl(IBinauralFeatureCommandServices featureCommandServices);

        public virtual FeatureCommandCompletionResults GetFailedCompletionResults(Side side)
        {
            // Failed status carrying the subclass's error message and an empty exception array.
            return new FeatureCommandCompletionResults(
                new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed, GetUnexpectedErrorMessage()),
                new Exception[] { });
        }

        public abstract string GetUnexpectedErrorMessage();

        public object FeatureParameter { get; set; }

        public event EventHandler<FeatureCommandProgressArgs> ProgressEvent;
        protected void FireProgressEvent(string progressDesription)
        {
            // The null check leaves the call out when no handler is subscribed.
            if (ProgressEvent != null)
            {
                ProgressEvent(this, new FeatureCommandProgressArgs(progressDesription));
            }
        }

        protected void FireProgressEvent(string progressDesription, double percentComplete)
        {
            if (ProgressEvent != null)
            {
                ProgressEvent(this, new FeatureCommandProgressArgs(progressDesription, percentComplete));
            }
        }

        protected void FireProgressEvent(string progressDesription, double percentComplete, Side side)
        {
            if (ProgressEvent != null)
            {
                ProgressEvent(this, new FeatureCommandProgressArgs(progressDesription, percentComplete, side));
            }
        }

        protected void FireProgressEvent(InspireStringEnums.InspireStringKeys stringKey)
        {
            FireProgressEvent(UITranslator.GetString(stringKey));
        }



        public abstract void CancelPendingCommandsOnFailed(bool flag);
        public abstract bool IsCancelPendingCommandsOnFailed();

        public event EventHandler<TimedOutEventArgs> FeatureCommandCompleted;
        private void FireCompleted(bool timedOut)
        {
            if (FeatureCommandCompleted != null)
            {
                FeatureCommandCompleted(this, new TimedOutEventArgs(timedOut));
            }
        }


        #region Clean Up
        /// <summary>
        /// Detaches the tick handler and drops the timer reference; after this the proxy cannot
        /// start another command.
        /// </summary>
        public virtual void Dispose()
        {
            if (_ProgressTimer != null)
            {
                _ProgressTimer.Tick -= ProgressTimer_Tick;
                _ProgressTimer = null;
            }
        }
        #endregion // Clean Up 
        #region MemberVariables


        private Timer _ProgressTimer;
        private int _ElapsedProgressTime;
        /// <summary>
        /// Wait limit and tick interval are both in milliseconds.
        /// </summary>
        private readonly int _MaxWaitTime;
        private readonly int _ProgressInterval;

        protected Side _SideFeatureRunningOn;
        protected IAsyncResult _AsyncResult;
        #endregion // MemberVariables
    }
}
