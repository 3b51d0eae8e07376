/*
 * Drives the fall management screen by binding the instrument's fall detection sensitivity and
 * on/off adjustments and hosting a three-question risk questionnaire. RefreshAdjustmentViewModels
 * rebuilds the adjustment view models and rewires the enabled-adjustment container each time it
 * runs. The constructor builds the questionnaire once, with GetSuggestionText as its rule for the
 * advice text. ResetQuestionnaire records the current answers through data tracking and then
 * clears them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using AdjustmentFittingViewModel = Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding.AdjustmentFittingViewModel;

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools.FallManagement
{
    /// <summary>
    /// MEF exports a single shared instance, so every importer sees the same questionnaire state.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FallManagementViewModel : AdjustmentFittingViewModel
    {
        private DelegateCommand _showFallDetectionPopupPopupCommand;
        private bool _showFallDetectionPopup;

        private BinauralBooleanAdjustmentCompositeViewModel _fallDetectionEnabledAdjustments;
        private BinauralOptionAdjustmentCompositeViewModel _sensitivityAdjustment;


        [ImportingConstructor]
        public FallManagementViewModel(IFittingViewModelContext context) : base(context)
        {
            // The container starts with the context's sides; RefreshAdjustmentViewModels copies
            // them again and supplies its adjustments.
            this.FallDetectionEnabledAdjustmentGroup = new BinauralBooleanAdjustmentContainerViewModel
            {
                CurrentSide = this.CurrentSide,
                SupportedSide = this.SupportedSide
            };

            RebuildQuestionnaireViewModel();
        }

        private void RebuildQuestionnaireViewModel()
        {
            // The header and the three question strings are translated when this runs; the
            // suggestion callback is evaluated later, whenever the questionnaire reads
            // SuggestionText.
            QuestionnaireViewModel = new QuestionnaireViewModel(
                UITranslator.GetString(InspireStringKeys.txt_FallManagementView_MayExperiencePopup6),
                new List<string>
                {
                    UITranslator.GetString(InspireStringKeys.txt_FallManagementView_InTheLast12MonthsFall),
                    UITranslator.GetString(InspireStringKeys.txt_FallManagementView_HaveBeenToEmergencyDoctor),
                    UITranslator.GetString(InspireStringKeys.txt_FallManagementView_HaveBeenAdmittedToHospital)
                },
                GetSuggestionText);
            RaisePropertyChanged(nameof(QuestionnaireViewModel));
        }

        public BinauralOptionAdjustmentCompositeViewModel SensitivityAdjustment
        {
            get { return _sensitivityAdjustment; }
            set
            {
                // Notifies only when a different instance is assigned, so a refresh that returns
                // the same object raises no event.
                if (_sensitivityAdjustment != value)
                {
                    _sensitivityAdjustment = value;
                    OnPropertyChanged(nameof(SensitivityAdjustment));
                }
            }
        }

        public BinauralBooleanAdjustmentContainerViewModel FallDetectionEnabledAdjustmentGroup { get; }

        public DelegateCommand ShowFallDetectionPopupCommand
        {
            get
            {
                // Created lazily on first read and then cached; executing it only sets the popup
                // flag to true, and nothing in this class resets it.
                return _showFallDetectionPopupPopupCommand
                    ?? (_showFallDetectionPopupPopupCommand = new DelegateCommand(_ => ShowFallDetectionPopup = true));
            }
        }

        public bool ShowFallDetectionPopup
        {
            get { return _showFallDetectionPopup; }
            set { SetProperty(ref _showFallDetectionPopup, value, () => ShowFallDetectionPopup); }
        }

        public string FallDetectionPopupText { get { return UITranslator.GetString(InspireStringKeys.txt_FallManagementView_BasedOnQuestionnaireUserRiskLevel); } }

        public QuestionnaireViewModel QuestionnaireViewModel { get; private set; }

        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            // Each side's sensitivity adjustment is looked up by the key
            // "FallDetectionSensitivity" on that side's instrument.
            SensitivityAdjustment = RefreshAdjustmentViewModel(
                SensitivityAdjustment,
                new OptionAdjustmentViewModelFactory(),
                side => GetInstrument(side).Instrument.Adjustments["FallDetectionSensitivity"]);

            _fallDetectionEnabledAdjustments = RefreshAdjustmentViewModel(
                _fallDetectionEnabledAdjustments,
                new BooleanAdjustmentViewModelFactory {GetToolTip = (adj, side) => UITranslator.GetString(InspireStringKeys.txt_FallManagementView_TurnOnAlertFallsGoContr) },
                GetFallDetectionEnabledAdjustment,
                true);

            // The container's list is replaced with a one-element array holding the new composite,
            // and the sides are copied so the group matches this view model after every refresh.
            FallDetectionEnabledAdjustmentGroup.BooleanAdjustments =
                new[] { _fallDetectionEnabledAdjustments };
            FallDetectionEnabledAdjustmentGroup.CurrentSide = this.CurrentSide;
            FallDetectionEnabledAdjustmentGroup.SupportedSide = this.SupportedSide;
        }

        private static IAdjustment GetFallDetectionEnabledAdjustment(FittingInstrument fi)
        {
            // A null Instrument yields null here rather than an exception.
            return fi.Instrument?.Adjustments["FallDetectionEnabled"];
        }

        private void TrackQuestionnaireAnswers()
        {
            Dictionary<string, string> responses = new Dictionary<string, string>();

            foreach (var question in QuestionnaireViewModel.QuestionList)
            {
                // Each question maps to "Yes", "No" or "Not answered"; a question counts as
                // answered when at least one flag is set, and Yes wins when both are set.
                string response = question.HasQuestionBeenAnswered ? (question.AnswerIsYes ? "Yes" : "No") : "Not answered";
                // Question text is the dictionary key, so Add throws if two questions share the
                // same text.
                responses.Add(question.QuestionText, response);
            }

            TrackData.TrackFallDetectionQuestionnaireAnswers(responses);
        }

        private static string GetSuggestionText(IEnumerable<YesOrNoQuestion> questions)
        {
            var enumerable = questions.ToList();
            // Advice appears only once every question is answered. For example, answers Yes, No,
            // No give the enable suggestion; No, No, No give the second text; any unanswered
            // question gives an empty string. An empty list counts as fully answered with no Yes.
            if (enumerable.All(x => x.HasQuestionBeenAnswered))
            {
                if (enumerable.Any(x => x.AnswerIsYes))
                {
                    return UITranslator.GetString(InspireStringKeys.txt_FallManagementView_EnableAlertfallsgocontrolba);
                }

                return UITranslator.GetString(InspireStringKeys.txt_FallManagementView_TheyCanEnableAlertfallsgocon0);
            }
                
            return String.Empty;
        }

        public void ResetQuestionnaire()
        {
            // Answers are recorded before clearing; reversing the order would send "Not answered"
            // for every question.
            TrackQuestionnaireAnswers();
            QuestionnaireViewModel.ClearResponses();
        }

    }
}
