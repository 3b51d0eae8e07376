/*
 * Clears the stored self-learning data on a live instrument that supports the AutoAcclimatization
 * feature, once every feature-command read for that side has finished. Initialize starts the clear
 * at once if no reads are pending. Otherwise it starts listening for communication events, and the
 * InitialReadCompleteChanged override repeats the same check later. The clear is asynchronous: the
 * instrument travels as the async state, the completion callback moves onto the invoker's thread
 * when required, and the end step finishes the command and stops listening for that side.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommands;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Managers
{
    public class SelfLearningManager : MemoryReadSequenceBase
    {
        private readonly IBasicLog _log = BasicLogManager.GetLogger(typeof(SelfLearningManager));
        private readonly FittingInstrument _LeftInstrument;
        private readonly FittingInstrument _RightInstrument;
        private readonly IBeginInvoke _beginInvoker;

        public SelfLearningManager(FittingInstrument leftInstrument, FittingInstrument rightInstrument, ICommunicationsServiceProvider communicationsServiceProvider, IBeginInvoke beginInvoker)
            :base(communicationsServiceProvider)
        {
            _LeftInstrument = leftInstrument;
            _RightInstrument = rightInstrument;
            _beginInvoker = beginInvoker;
        }

        /// <summary>
        /// Only a live instrument that supports the feature gets a listener. One from another
        /// source, or one without support, is ignored while its reads are pending. When nothing is
        /// pending, the clearing method repeats both checks, so it does nothing for such an
        /// instrument.
        /// </summary>
        public void Initialize(Side side)
        {
            // if they are all currently done with their initial read then clear current self-learning data and start listening for changes that might command clearing it
            if (GetFeatureCommandReadPendingState(side) == ReadPendingState.NoReadsPending)
            {
                StartClearingSelfLearningDataIfAidIsCompletelyRead(side);
            }
            else if(IsThisALiveAidThatSupportsSelfLearning(side))
            {
                // if they are not all currently done with their initial read then start listening for events that describe when they finally are done
                StartListeningForCommunicationEvents();
            }
        }

        protected override void InitialReadCompleteChanged(Side side)
        {
            StartClearingSelfLearningDataIfAidIsCompletelyRead(side);
        }

        /// <summary>
        /// The pending state is checked again because the read-complete override can fire while
        /// other reads are still outstanding. Listening for the side stops before the clear begins.
        /// </summary>
        private void StartClearingSelfLearningDataIfAidIsCompletelyRead(Side side)
        {
            // if they are all currently done with their initial read then clear current self-learning data and start listening for changes that might command clearing it
            if (GetFeatureCommandReadPendingState(side) == ReadPendingState.NoReadsPending)
            {
                if (IsThisALiveAidThatSupportsSelfLearning(side))
                {
                    StopListeningForCommunicationEvents(side);
                    AttemptClearSelfLearningData(GetFittingInstrument(side));
                }
            }
        }

        private bool IsThisALiveAidThatSupportsSelfLearning(Side side)
        {
            return GetFittingInstrument(side).Source == FittingInstrumentSource.Live
                && GetFittingInstrument(side).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization);
        }

        /// <summary>
        /// Any value other than Left, Side.Both included, selects the right instrument.
        /// </summary>
        protected override FittingInstrument GetFittingInstrument(Side side)
        {
            return side == Side.Left? _LeftInstrument : _RightInstrument;
        }

        /// <summary>
        /// A partially finished read does not count; the read must be completely finished.
        /// </summary>
        protected override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
        {
            return readCompleteState.IsReadCompletelyFinished;
        }        

        /// <summary>
        /// The instrument is passed as the state argument of BeginClearSelfLearning so that
        /// EndClearSelfLearningData can get it back from AsyncState. success turns true only after
        /// the delegate has run and the begin call has returned without throwing.
        /// </summary>
        private bool AttemptClearSelfLearningData(FittingInstrument fittingInstrument)
        {
            bool success = false;

            FeatureCommandExecutor.ExecuteFeatureCommand(delegate(IBinauralFeatureCommandServices featureCommandServices)
            {
                featureCommandServices.FeatureCommandAgent.BeginClearSelfLearning(ClearSelfLearningComplete, fittingInstrument);

                success = true;
            }, fittingInstrument);

            return success;
        }

        /// <summary>
        /// When InvokeRequired is true, the method re-queues itself through the invoker with the
        /// same asyncResult and returns. This way EndClearSelfLearningData runs only on the
        /// invoker's thread.
        /// </summary>
        private void ClearSelfLearningComplete(IAsyncResult asyncResult)
        {
            if (_beginInvoker.InvokeRequired)
            {
                _beginInvoker.BeginInvoke(ClearSelfLearningComplete, asyncResult);
                return;
            }

            EndClearSelfLearningData(asyncResult); 
        }

        private void EndClearSelfLearningData(IAsyncResult asyncResult)
        {
            //there is no Undo for this operation
            FittingInstrument fittingInstrument = asyncResult.AsyncState as FittingInstrument;
            
            FeatureCommandExecutor.ExecuteFeatureCommand(featureCommandServices => featureCommandServices.FeatureCommandAgent.EndClearSelfLearning(asyncResult), fittingInstrument);

            StopListeningForCommunicationEvents(fittingInstrument.Side);
        }
    }
}
