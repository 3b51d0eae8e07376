/*
 * Runs an asynchronous swap-fit on one side to apply a pending receiver matrix change, driven
 * through Begin and End by the base feature-command proxy. IsInstrumentValidForFeature gates it on
 * the manager holding a pending matrix for the side and on swap-fit support. BeginFeatureImpl
 * builds the swap-fit request from the per-side ReceiverChangeData in FeatureParameter, and
 * EndFeatureImpl turns the outcome into a completion status. While the swap-fit runs, the agent
 * calls back UpdateProgress, which localizes the step and raises the progress event through the
 * manager's invoker.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters;
using Zenrovio.Inspire.Framework.FittingLogicCore.Managers;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommands
{
	internal class ReceiverGainChangeRetainSettingsProxy : AsynchronousFeatureCommandProxy, IProgressObserver
	{
        /// <summary>
        /// Side fixed at construction, used for the validity check and for progress text and
        /// events; BeginFeatureImpl instead uses its side argument to pick the data.
        /// </summary>
        private readonly Side _Side;
        /// <summary>
        /// Starts false; only written by CancelPendingCommandsOnFailed and only read back by
        /// IsCancelPendingCommandsOnFailed.
        /// </summary>
        private bool _CancelPendingCommandsOnFailed;
        private readonly ReceiverGainChangeManager _ReceiverGainChangeManager;

        public ReceiverGainChangeRetainSettingsProxy(Side side, 
            ReceiverGainChangeManager receiverGainChangeManager)
        {
            _Side = side;
            _ReceiverGainChangeManager = receiverGainChangeManager;
        }

        public override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
        {
            //The instruments only need to be fully read before starting the swap fit process.
            return readCompleteState.IsReadCompletelyFinished;
		}        

        public override bool IsInstrumentValidForFeature(FittingInstrument fi)
        {
            // Both conditions must hold. A null from GetPendingChangeMatrix means there is no
            // change to apply for this side, so the instrument is skipped.
            return _ReceiverGainChangeManager.GetPendingChangeMatrix(_Side) != null && 
                   fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SwapFit);
        }

        protected override IAsyncResult BeginFeatureImpl(IBinauralFeatureCommandServices featureCommandServices, Side side)
        {
            IAsyncResult result = null;
            // FeatureParameter must be a Dictionary keyed by side; any other type or null leaves
            // result null, and no swap-fit starts.
            var data = FeatureParameter as Dictionary<Side, ReceiverChangeData>;
            if (data != null)
            {
                var settingsMap = data;
                // The indexer throws KeyNotFoundException if the map has no entry for side.
                var instrument = settingsMap[side].SessionInstrument;
                var matrix = settingsMap[side].UpdateMatrix;
                var vent = instrument.Model.AcousticOptionWithVent.Vent;
                // Connector and tube size come from the instrument's current acoustic option, so
                // they stay as fitted, while vent, plumbing item, earpiece and earbud come from
                // the destination option.
                var connector = instrument.Model.AcousticOptionWithVent.ConnectorType;
                var tubeSizeString = instrument.Model.AcousticOptionWithVent.TubeSizeString;
                var ricReceiverType = settingsMap[side].DestRicReceiverType;
                var destVent = settingsMap[side].DestAcousticOption.Vent;
                var destApId = settingsMap[side].DestAcousticOption.AcousticPlumbingItem.Id;
                var destEarpiece = settingsMap[side].DestAcousticOption.EarpieceType;
                var destEarbud = settingsMap[side].DestAcousticOption.EarbudType;

                var cachedObject = nameof(ReceiverGainChangeRetainSettingsProxy);
                // The proxy's class name is passed as the cached-object argument, and the proxy
                // itself as the progress observer, so the agent calls UpdateProgress. The last
                // argument is the user's voice-language position for this instrument.
                result = featureCommandServices.FeatureCommandAgent.BeginSwapFit(null,
                                                                                cachedObject, 
                                                                                false,
                                                                                instrument,
                                                                                matrix,
                                                                                destVent, 
                                                                                destApId, 
                                                                                destEarpiece,
                                                                                destEarbud,
                                                                                connector,
                                                                                tubeSizeString,
                                                                                ricReceiverType,
                                                                                this,
                                                                                CommonFittingDataFunctions.GetUserPreferenceVoiceLanguagePosition(instrument));
            }
            return result;
        }

        protected override FeatureCommandCompletionResults EndFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
        {
            var completionResults = new FeatureCommandCompletionResults();
            FeatureCommandCompletionInfo complInfo;
            try
            {
                // _AsyncResult is the handle the base class keeps from BeginFeatureImpl. Any
                // exception from EndSwapFit is recorded in the results, and the command is
                // reported as Failed instead of propagating.
                featureCommandServices.FeatureCommandAgent.EndSwapFit(_AsyncResult);
                complInfo = new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.SuccessfullyCompleted);
            }
            catch (Exception exception)
            {
                completionResults.AddException(exception);
                complInfo = new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed);
            }
            completionResults.CompletedEventArgs = new FeatureCommandCompletedEventArgs(complInfo);
            return completionResults;
        }

        /// <summary>
        /// No step is taken here to stop a running swap-fit.
        /// </summary>
        protected override void CancelFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
        {
        }

        public override string GetUnexpectedErrorMessage()
        {
            // The localized reset-factory-settings failure text is what this proxy reports for
            // unexpected errors.
            return UITranslator.GetString(InspireStringKeys.ResetFactorySettingsFailed_Text);
        }

        public override void CancelPendingCommandsOnFailed(bool flag)
        {
            _CancelPendingCommandsOnFailed = flag;
        }

        public override bool IsCancelPendingCommandsOnFailed()
        {
            return _CancelPendingCommandsOnFailed;
        }

        public void UpdateProgress(int percentComplete, int progressID)
        {
            string sideText;
            // The text comes from this proxy's own side. Values other than Left, Right and
            // Binaural fall back to the generic receiver text.
            switch (_Side)
            {
                case Side.Left:
                    sideText = UITranslator.GetString(InspireStringKeys.SwapFitLeftReceiver_Text);
                    break;
                case Side.Right:
                    sideText = UITranslator.GetString(InspireStringKeys.SwapFitRightReceiver_Text);
                    break;
                case Side.Binaural:
                    sideText = UITranslator.GetString(InspireStringKeys.SwapFitBilateralReceiver_Text);
                    break;
                default:
                    sideText = UITranslator.GetString(InspireStringKeys.SwapFitReceiver_Text);
                    break;
            }
            var progress = string.Empty;
            // Progress IDs are read as RestoreFactorySettingsProgressID values. An ID matching
            // none of the five cases leaves the message empty, but the percentage is still
            // reported.
            switch ((RestoreFactorySettingsProgressID)progressID)
            {
                case RestoreFactorySettingsProgressID.ReadStart:
                    // Each localized template takes the side text as its only argument and is
                    // formatted with the invariant culture.
                    progress = string.Format(System.Globalization.CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.StartInstrumentReadStatusMsg_Text), sideText);
                    break;
                case RestoreFactorySettingsProgressID.CheckingVersionNumbers:
                    progress = string.Format(System.Globalization.CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.InstrumentVersionCheckStatusMsg_Text), sideText);
                    break;
                case RestoreFactorySettingsProgressID.ReadingAudiologyPage:
                    progress = string.Format(System.Globalization.CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.InstrumentAudiologyReadStatusMsg_Text), sideText);
                    break;
                case RestoreFactorySettingsProgressID.SwappingReceiver:
                    progress = string.Format(System.Globalization.CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.ReplacingReceiverStatusMsg_Text), sideText);
                    break;
                case RestoreFactorySettingsProgressID.WritingToInstrument:
                    progress = string.Format(System.Globalization.CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.ReplaceSettingsStatusMsg_Text), sideText);
                    break;
            }
            // The event is raised through the manager's BeginInvoker rather than directly on the
            // calling thread; the lambda captures this call's progress text, percentage and side.
            _ReceiverGainChangeManager.BeginInvoker.BeginInvoke(() => FireProgressEvent(progress, percentComplete, _Side));
        }
	}
    
}
