/*
 * Runs the FBC initialization on one or both fitting instruments as an asynchronous feature
 * command, built on AsynchronousFeatureCommandProxy. BeginFeature clears the record of reporting
 * sides. The base class then calls BeginFeatureImpl, which subscribes to initialization progress
 * and starts the agent's asynchronous call. Each progress event adds its channel to that record
 * and publishes a translated message. After the base class reports completion, EndFeatureImpl
 * sorts the outcome into succeeded, canceled or failed; on success it reduces feedback in every
 * memory of the recorded sides and, if the user preference is on, moves feedback bands below MSG.
 */
using System;
using System.Globalization;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;


namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    internal class AFICommandProxy : AsynchronousFeatureCommandProxy
    {
        private Side _SideRunningAFI;
        private FittingDataManager _FittingDataManager;
        private bool _CancelPendingCommandsOnFailed;
        private string _featureName;
        /// <summary>
        /// Sides that have reported progress during the current run, replaced in every BeginFeature
        /// so an earlier run cannot affect the Both check or the loops that run after success.
        /// </summary>
        private SideHelper _initializingAidSide;

        public AFICommandProxy(FittingDataManager fittingDataManager)
        {
            _FittingDataManager = fittingDataManager;
        }


        /// <summary>
        /// Translated on first use and cached, so later reads keep the text from that first lookup.
        /// </summary>
        private string FeatureName
        {
            get
            {
                if(_featureName == null)
                {
                    _featureName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITTING__FEEDBACK_CANCELLATION);
                }

                return _featureName;
            }
        }

        public override IBinauralFeatureCommandServices BeginFeature(GenericPair<FittingInstrument> fittingInstruments, Side attemptedSide)
        {
            // Must be reset before calling the base, because the base calls BeginFeatureImpl,
            // whose progress handler writes into this field.
            _initializingAidSide = new SideHelper();
            return base.BeginFeature(fittingInstruments, attemptedSide);
        }

        public override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
        {
            // Only the instrument-ready flag of the read state decides readiness.
            return readCompleteState.IsInstrumentReady;
        }

        public override bool IsInstrumentValidForFeature(FittingInstrument fi)
        {
            // Eligibility for this command is tied to the instrument definition supporting the
            // BestFit feature.
            return fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BestFit);
        }

        protected override IAsyncResult BeginFeatureImpl(IBinauralFeatureCommandServices featureCommandServices, Side side)
        {
            // Subscribed before the asynchronous call starts, so progress raised at the very start
            // still becomes a message.
            featureCommandServices.FeedbackCancelInitializationProgress += CommunicationsMgr_FeedbackCancelInitializationProgress;
            this._SideRunningAFI = side;
            FireProgressEvent(GetTranslatorString(InspireStringEnums.InspireStringKeys.FITTING__INITIALIZING_DEVICE_FOR_FEATURE_X, new[] { FeatureName }));
            // No callback or state is passed; completion is found by the base class's timer
            // polling the returned IAsyncResult.
            return featureCommandServices.FeatureCommandAgent.BeginPerformFBCInitialization(side, null, null);
        }

        protected override FeatureCommandCompletionResults EndFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
        {
            FeatureCommandCompletionResults results = new FeatureCommandCompletionResults();
            // Starting status, replaced on every path below.
            FeatureCommandCompletionInfo commandCompletedInfo = new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed);

            try
            {
                // Errors from the initialization surface here; the cancel exception and all others
                // are handled separately below.
                featureCommandServices.FeatureCommandAgent.EndPerformFBCInitialization(_AsyncResult);
                commandCompletedInfo = new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.SuccessfullyCompleted);

				// Runs inside the try, so an exception from the gain adjustments reports Failed
				// even though the initialization itself succeeded.
				AutoAdjustGainIfNecessary();
            }
            catch (FBCInitCancelException)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
                // A cancel is reported as Canceled and, unlike other errors, adds no exception to
                // the results.
                commandCompletedInfo = new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Canceled);
            }
            catch (Exception exception)
            {
                results.AddException(exception);
                commandCompletedInfo = new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed);
            }

            // Placed after the try/catch so the handler is detached on success, cancel and failure
            // alike, and cannot fire into the next run.
            featureCommandServices.FeedbackCancelInitializationProgress -= CommunicationsMgr_FeedbackCancelInitializationProgress;
            FireProgressEvent(GetTranslatorString(InspireStringEnums.InspireStringKeys.FITTING__FINALIZING_DEVICE_FOR_FEATURE_X, new[] { FeatureName }));
            results.CompletedEventArgs = new FeatureCommandCompletedEventArgs(commandCompletedInfo);

            return results;
        }

        protected override void CancelFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
        {
            // Detached before cancelling, so this run produces no further progress messages.
            featureCommandServices.FeedbackCancelInitializationProgress -= CommunicationsMgr_FeedbackCancelInitializationProgress;
            featureCommandServices.FeatureCommandAgent.CancelFBCInitialization(_AsyncResult);
        }

        public override string GetUnexpectedErrorMessage()
        {
            return GetTranslatorString(InspireStringEnums.InspireStringKeys.FITTING__ERROR_INITIALIZING_DEVICE_FOR_FEATURE_X, new[] { FeatureName });
        }

        /// <summary>
        /// Only stored here; callers read it back through IsCancelPendingCommandsOnFailed.
        /// </summary>
        public override void CancelPendingCommandsOnFailed(bool flag)
        {
            _CancelPendingCommandsOnFailed = flag;
        }

        public override bool IsCancelPendingCommandsOnFailed()
        {
            return _CancelPendingCommandsOnFailed;
        }

        private void CommunicationsMgr_FeedbackCancelInitializationProgress(FBCInitProgressEventArgs eventArgs)
        {
            // Stays empty for any channel other than Both, Left or Right.
            string sideDescription = string.Empty;

            _initializingAidSide.Add(eventArgs.ProgrammerChannel);

            switch (eventArgs.ProgrammerChannel)
            {
                case Side.Both:
                    sideDescription = UITranslator.GetString(InspireStringEnums.InspireStringKeys.BOTH_EARS);
                    break;

                case Side.Left:
                    sideDescription = UITranslator.GetString(InspireStringEnums.InspireStringKeys.THE_LEFT_EAR);
                    break;

                case Side.Right:
                    sideDescription = UITranslator.GetString(InspireStringEnums.InspireStringKeys.THE_RIGHT_EAR);
                    break;
            }

            string message = string.Empty;

            // A progress ID matching no case leaves the message empty, and that empty text is
            // still published below.
            switch (eventArgs.ProgressID)
            {
                case FBCInitProgressIDs.Restart:
                    // The feature name fills both of the first two format slots; the translated
                    // text decides which slots it uses.
                    message = GetTranslatorString(InspireStringEnums.InspireStringKeys.FITTING__CAUTION_FEATURE_X_WILL_BE_RESTARTED_FOR_X_DURING_THIS_PROCESS,
                                                        new[] { FeatureName, FeatureName, sideDescription });
                    break;

                case FBCInitProgressIDs.Starting:
                    // The side record has grown with every event so far; once it reads Both, the
                    // starting message names both ears even when this event came from one channel.
                    if (_initializingAidSide.Side == Side.Both)
                    {
                        sideDescription = UITranslator.GetString(InspireStringEnums.InspireStringKeys.BOTH_EARS);
                    }

                    message = GetTranslatorString(InspireStringEnums.InspireStringKeys.FITTING__STARTING_X_FOR_X, new[] { FeatureName, sideDescription });
                    break;

                case FBCInitProgressIDs.Testing:
                    message = GetTranslatorString(InspireStringEnums.InspireStringKeys.FITTING__CAUTION_FEATURE_X_WILL_BE_TESTED_FOR_X_DURING_THIS_PROCESS,
                                                        new[] { FeatureName, FeatureName, sideDescription });
                    break;

                case FBCInitProgressIDs.Tuning:
                    message = GetTranslatorString(InspireStringEnums.InspireStringKeys.FITTING__CAUTION_FEATURE_X_WILL_BE_TUNED_FOR_X_DURING_THIS_PROCESS,
                                                        new[] { FeatureName, FeatureName, sideDescription });
                    break;

                case FBCInitProgressIDs.InitializingAid:
                    message = GetTranslatorString(InspireStringEnums.InspireStringKeys.FITTING__CAUTION_FEATURE_X_WILL_BE_INITIALIZED_FOR_X_DURING_THIS_PROCESS,
                                                        new[] { FeatureName, FeatureName, sideDescription });
                    break;
            }
            FireProgressEvent(message);
        }

        private string GetTranslatorString(InspireStringEnums.InspireStringKeys inspireStringKey, string[] args)
        {
            // Formats with the invariant culture; a translated text with a placeholder index
            // beyond the array's length throws FormatException.
            return string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(inspireStringKey), args);
        }

        private void AutoAdjustGainIfNecessary()
        {
            // Runs before the preference check, so mid-frequency feedback reduction happens after
            // every successful initialization.
            OptimizeMidFrequencyManagement();
            bool enabledAdjust = new GeneralTabUserPreferencesFacade().ApplyAutoGainAdjust;

            if (!enabledAdjust)
            {
                return;
            }

            // Walks the sides that reported progress, not the side originally requested.
            foreach (Side side in _initializingAidSide.Side.GetSingleSideIterator())
            {
                FittingInstrument fittingInstrument = _FittingDataManager.GetInstrument(side);
                // Feedback bands are moved only for product families that pass IsParisOrNewer.
                if (fittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer())
                {
                    MaxStableGainDataProvider msgDataProvider = fittingInstrument.MaxStableGainDataProvider;
                    // The provider's memory selection is saved and restored around the loop. For
                    // example, with a start index of 2 and memories 0 and 3 having potential
                    // feedback, the provider visits 0 and 3 and ends back on 2. An exception
                    // inside the loop skips the restore.
                    int startIndex = msgDataProvider.CurrentMemoryIndex;
                    foreach (IMemory memory in fittingInstrument.GetAllMemoriesWithPotentialFeedback())
                    {
                        msgDataProvider.CurrentMemoryIndex = memory.MemoryIndex;
                        msgDataProvider.MoveFeedbackBandsBelowMSG();
                    }
                    msgDataProvider.CurrentMemoryIndex = startIndex;
                }
            }
        }

        private void OptimizeMidFrequencyManagement()
        {
            foreach (Side side in _initializingAidSide.Side.GetSingleSideIterator())
            {
                FittingInstrument fittingInstrument = _FittingDataManager.GetInstrument(side);

                // All memories are processed here, not only those with potential feedback.
                foreach(IMemory memory in fittingInstrument.Instrument.GetAllMemories())
                {
                    memory.ReduceFeedbackUsingFBCMidFrequencyManagement();
                }
            }
        }
    }
}
