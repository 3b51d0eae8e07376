using Zenrovio.DataTracking;
using Zenrovio.DataTracking.DataTrackingObjects;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using InspireStringEnums;
using System.Collections.Generic;
using Definition = Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Main.Autofit
{
    /// <summary>
    /// Container class that holds generic wizard logic, to be used as generic event listener (which the Start/Cancel button controller listens to).
    /// 
    /// This class derives from StepAdapter, which provides stubs for each of its required IWizardStep methods, allowing this class to override only the methods it needs.
    /// </summary>
    public class AFIWizardStep : TimerCountdownFeatureCommandStepBase
    {
        /// <summary>
        /// Defaults to Both and is narrowed only by ProcessFeatureCommandResults; GetResults and
        /// data tracking read it.
        /// </summary>
        private Side _completedSide; // This is the side that was successfully adapted and the side for which we will save memory and environment data.
        private FeedbackCancellationState _originalRightFeedbackCancellationState; // This is to track wether the FBC is already running before we run FBC on the right Side.
        private FeedbackCancellationState _originalLeftFeedbackCancellationState; // This is to track wether the FBC is already running before we run FBC on the left Side.

        public AFIWizardStep(InspireFittingController controller)
            : base(controller, controller.Model.FittingDataManager.ActiveFeedbackInterceptManager,
                   GetLongName(controller.Model), GetShortName(controller.Model))
        {
            _completedSide = Side.Both; // The default value is both, this will be updated as needed during execution if only one Side was successfully adapted.
            // Must run in the constructor, before any feature command changes memory 0, so the
            // "before" states are the true originals.
            SetOriginalStateForDataTracking();
        }

        private static string GetLongName(FittingModel fitting)
        {
            // With FBCSettingsNew both names are the same synonym; otherwise each uses its own
            // fixed string.
            if (fitting.SupportsFeature(FittingFeatures.FBCSettingsNew))
                return fitting.FittingDataManager.GetWinningTranslatedSynonym(Synonyms.AutoFeedbackInitialization);

            return UITranslator.GetString(InspireStringKeys.INS_FBCSettings_STR_Year1640945);
        }

        private static string GetShortName(FittingModel fitting)
        {
            if (fitting.SupportsFeature(FittingFeatures.FBCSettingsNew))
                return fitting.FittingDataManager.GetWinningTranslatedSynonym(Synonyms.AutoFeedbackInitialization);

            return UITranslator.GetString(InspireStringKeys.INS_Things_CMD_Fit1640946);
        }

        public static bool IsSupported(FittingModel fitting, PediatricGroup pediatricGroup, bool isPreFitting)
        {
            // Supported when at least one side has an instrument that supports the feedback
            // cancellation command; pediatricGroup and isPreFitting are not used.
            return fitting.GetGenericInstrumentPair().Either(
                (ai, side) =>
                {
                    return BirthDateManager.IsFBCInitializationSupported
                           && ai != null && ai.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.AFI);
                });
        }

        public override GenericPair<string> GetResults()
        {
            // To know the side that got its memory updated with FBC running.
            SetFBCResults(_completedSide);
            return base.GetResults();
        }

        protected override void ProcessFeatureCommandResults(
            Side runningSide,
            FeatureCommandCompletedEventArgs featureCommandStatus,
            out bool stepComplete)
        {
            // The step always completes, whatever the outcome; a full failure only leaves
            // _completedSide at Both.
            stepComplete = true;
            _completedSide = DetermineCompletedSide(runningSide, featureCommandStatus);
        }

        /// <summary>
        /// Gets the completed side, Right or Left based on the feature command status
        /// </summary>
        /// <param name="runningSide"></param>
        /// <param name="featureCommandStatus"></param>
        /// <returns></returns>
        private static Side DetermineCompletedSide(Side runningSide, FeatureCommandCompletedEventArgs featureCommandStatus)
        {
            // Failed with one side succeeded returns that side. Any other status, or Failed with
            // neither side succeeded, returns Both, the same as the default.
            switch (featureCommandStatus.FeatureCommandCompletedStatus)
            {
                case FeatureCommandCompletedStatus.Succeeded:
                    return runningSide;
                case FeatureCommandCompletedStatus.Failed:
                    // Right succeeded which means Left failed, or vice versa
                    if (featureCommandStatus.LeftCompletedInfo.CompletedStatus == FeatureCommandCompletedStatus.Succeeded)
                        return Side.Left;
                    if (featureCommandStatus.RightCompletedInfo.CompletedStatus == FeatureCommandCompletedStatus.Succeeded)
                        return Side.Right;
                    break;
            }

            return Side.Both;
        }

        /// <summary>
        /// Sets the FBC results
        /// </summary>
        /// <param name="completedSide">The side on which the AFI was performed.</param>
        private void SetFBCResults(Side completedSide)
        {
            FittingModel fitting = fittingController.Model;

            // To know if the FBC was completed successfully on both Sides.
            foreach (Side side in completedSide.GetSingleSideIterator())
            {
                var instrument = fitting.GetFittingInstrument(side).Instrument;
                if (instrument == null)
                    continue;
                // Memory 0 decides the shown ON/OFF, while tracking's "after" value uses
                // CurrentMemory; the two can differ.
                if (instrument.GetMemory(0).FeedbackCancellationState == FeedbackCancellationState.On)
                {
                    base.UpdateResults(side, UITranslator.GetString(InspireStringKeys.INS_FBCSettings_UI_TXT_ON));
                }
                else
                {
                    base.UpdateResults(side, UITranslator.GetString(InspireStringKeys.INS_FBCSettings_UI_TXT_OFF));
                }
            }

            // To Track FBC Initialization Parameter Data
            TrackFBCParameterData();
        }

        /// <summary>
        /// To get the original FBCState to associate with the memories before the change.
        /// </summary>
        private void SetOriginalStateForDataTracking()
        {
            FittingModel fitting = fittingController.Model;
            // A missing instrument is recorded as Off instead of throwing.
            _originalRightFeedbackCancellationState = fitting.GetFittingInstrument(Side.Right).Instrument?.GetMemory(0).FeedbackCancellationState ?? FeedbackCancellationState.Off;
            _originalLeftFeedbackCancellationState = fitting.GetFittingInstrument(Side.Left).Instrument?.GetMemory(0).FeedbackCancellationState ?? FeedbackCancellationState.Off;
		}

		/// <summary>
		/// To track FBC Initialization Parameter Data
		/// </summary>
		private void TrackFBCParameterData()
        {
            FBCInitializationParameterData data = new FBCInitializationParameterData();

            FittingModel fitting = fittingController.Model;
            // Covers every supported side, not just _completedSide, so an unadapted side still
            // reports before and after states.
            foreach (Side side in fitting.SupportedSide.GetSingleSideIterator())
            {
                var fittingInstrument = fitting.GetFittingInstrument(side);
                // A side with no instrument leaves its fields in data unset.
                if (fittingInstrument.Instrument != null)
                {
                    string instrumentSerializedDataString = fittingInstrument.Instrument.Model.GetFBCDataTrackingData();
                    List<string> envs = new List<string>();
                    fittingInstrument.Instrument.Memories.ForEach(m => envs.Add(m.MemoryEnvironment.ToString()));

                    FeedbackCancellationState afterChangeState = fittingInstrument.CurrentMemory.FeedbackCancellationState;

                    if (side == Side.Right)
                    {
                        data.RightInstrumentSerializedData = instrumentSerializedDataString;
                        data.RightMemoryEnvironments = envs;
                        data.RightFBCInitializedState_Before = _originalRightFeedbackCancellationState.ToString();
                        data.RightFBCInitializedState_After = afterChangeState.ToString();
                    }
                    else
                    {
                        data.LeftInstrumentSerializedData = instrumentSerializedDataString;
                        data.LeftMemoryEnvironments = envs;
                        data.LeftFBCInitializedState_Before = _originalLeftFeedbackCancellationState.ToString();
                        data.LeftFBCInitializedState_After = afterChangeState.ToString();
                    }
                }
            }
            data.Side = _completedSide.ToString();
        
            TrackData.TrackFBCParameterData(data);
        }
    }
}
