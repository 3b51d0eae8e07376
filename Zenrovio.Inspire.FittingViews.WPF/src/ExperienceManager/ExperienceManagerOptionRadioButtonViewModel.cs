/*
 * Exposes the Experience Manager level of each instrument as a binaural option adjustment,
 * together with the initial-fit and auto acclimatization state the view binds to.
 * RefreshAdjustmentViewModels rebuilds the adjustment through a factory that receives a side
 * filter and the Gen2 flag. It pulls each side's adjustment from proxies that SetActive creates
 * and SetInactive disposes, so activation must come before refresh and deactivation. A side's
 * initial fit level is read from that side's instrument MDA, or borrowed from the other side when
 * only that one is known, or else derived from the audiogram. ApplyInitialFitCommand passes that
 * level to a BestFitter for each side in CurrentSide, and the text and tooltip properties render
 * it through UITranslator.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.RemoteProgrammer.SoundPoint;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.ExperienceManager
{
    /// <summary>
    /// Experience Manager OptionRadioButtonViewModel class
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExperienceManagerOptionRadioButtonViewModel : AdjustmentFittingViewModel
    {
        private IBestFitProvider _bestFitProvider;

        /// <summary>
        /// MEF calls this constructor; with the NonShared creation policy each importer, such as
        /// ExperienceManagerViewModel, receives its own instance.
        /// </summary>
        [ImportingConstructor]
        public ExperienceManagerOptionRadioButtonViewModel(IFittingViewModelContext context, IBestFitProvider bestFitProvider) : base(context) 
        {
            _bestFitProvider = bestFitProvider;
        }

        #region Properties       
        private BinauralOptionAdjustmentCompositeViewModel _ExperienceManagerAdjustment;
        public BinauralOptionAdjustmentCompositeViewModel ExperienceManagerAdjustment 
        {
            get { return _ExperienceManagerAdjustment; }
            set 
            {
                // Change is raised only when a different instance is assigned, so a refresh that
                // hands back the same composite does not notify.
                if (_ExperienceManagerAdjustment != value)
                {
                    _ExperienceManagerAdjustment = value;
                    RaisePropertyChanged(() => ExperienceManagerAdjustment);
                }
            }
        }

        /// <summary>
        /// Defaults to false; ExperienceManagerViewModel also sets it to false right after
        /// construction.
        /// </summary>
        private bool _showTitleRow = false;
        public bool ShowTitleRow
        {
            get { return _showTitleRow; }
            set
            {
                if (_showTitleRow != value)
                {
                    _showTitleRow = value;
                    OnPropertyChanged("ShowTitleRow");
                }
            }
        }
        #endregion Properties

        #region Methods
        protected override void RefreshAdjustmentViewModels()
        {
            // Rebuilds or reuses the composite; GetExperienceManagerLevelAdjustment supplies each
            // side's adjustment from the proxies created in SetActive, and
            // GetAutoAccEnabledSideFilter tells the factory which sides to filter.
            ExperienceManagerAdjustment = RefreshAdjustmentViewModel(ExperienceManagerAdjustment,
                new ExperienceManagerOptionAdjustmentViewModelFactory(
                    GetAutoAccEnabledSideFilter, false, IsExperienceManagerGen2,useShortNames: false),
                GetExperienceManagerLevelAdjustment);

            // update the binaural tooltips to the specific text
            if (ExperienceManagerAdjustment != null && ExperienceManagerAdjustment.ActiveAdjustment is BinauralOptionAdjustmentViewModel)
            {
                // Tooltips come from the right adjustment when CurrentSide is Right and from the
                // left one in every other case, Binaural included.
                var tooltipText = (CurrentSide == Side.Right
                        ? ExperienceManagerAdjustment.RightAdjustment
                        : ExperienceManagerAdjustment.LeftAdjustment).AvailableChoices
                    .Select((choice, idx) => choice.ToolTip).ToList();
                var toolTipIndex = 0;
                // Copies tooltips by position, so choice N of the active adjustment gets tooltip N
                // of the side list; both choice lists must match in count and order.
                foreach (var choice in ExperienceManagerAdjustment.ActiveAdjustment.AvailableChoices)
                {
                    ((BinauralOptionAdjustmentChoice) choice).SetCustomBinauralTooltip(tooltipText[toolTipIndex]);
                    toolTipIndex++;
                }
            }

            // These properties are computed on every read rather than stored, so they are
            // re-announced after each refresh to make bindings read the current instrument state.
            RaisePropertyChanged(() => ShowAutoAccWarning);
            RaisePropertyChanged(() => AutoAccEnabledRight);
            RaisePropertyChanged(() => AutoAccEnabledLeft);
            RaisePropertyChanged(() => ShowAutoAccWarningSide);
        }

        public bool IsExperienceManagerGen2
        {
            get
            {
                // True when either side's instrument supports ExperienceLevelGeneration2; a
                // missing instrument or a null Instruments collection counts as not supporting it.
                return (InstrumentSupportsExperienceLevelGeneration2(Side.Right) ||
                        InstrumentSupportsExperienceLevelGeneration2(Side.Left));
            }
        }

        private bool InstrumentSupportsExperienceLevelGeneration2(Side side)
        {
            IAudiologyInstrument instrument = Instruments?.GetValue(side)?.Instrument;
            if (instrument == null)
            {
                return false;
            }
            return instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.ExperienceLevelGeneration2);
        }

        /// <summary>
        /// Evaluates to 3 whether or not Gen2 is supported.
        /// </summary>
        public int ExperiencedLevel
        {
            get
            {
                if (!IsExperienceManagerGen2)
                {
                    return 3;
                }
                const int bilateralExperiencedLevel = 3;
                return bilateralExperiencedLevel;
            }
        }

        /// <summary>
        /// Evaluates to 3 without Gen2 support and to 5 with it.
        /// </summary>
        public int TransitionLevel
        {
            get
            {
                if (!IsExperienceManagerGen2)
                {
                    return 3;
                }
                const int bilateralTransitionLevel = 5;
                return bilateralTransitionLevel;
            }
        }

        public bool InstrumentsHaveSameInitialExperienceLevels
        {
            get
            {
                if (!IsExperienceManagerGen2)
                {
                    return false;
                }

                // Each side borrows the other side's level when its own is Unknown, so a pair
                // where only one MDA gives a level always compares equal; for example, right
                // Unknown and left Experienced resolve to Experienced on both sides.
                var rightInitialFitLevel = GetInitialFitExperienceLevel(Side.Right);
                var leftInitialFitLevel = GetInitialFitExperienceLevel(Side.Left);
                return rightInitialFitLevel == leftInitialFitLevel;
            }
        }

        /// <summary>
        /// The cast to IFittingMdaV6 is reached only for an existing instrument that supports Gen2;
        /// every other case returns Unknown.
        /// </summary>
        private InitialFitExperienceLevel GetInitialFitExperienceLevelFromMDA(Side side)
        {
            IAudiologyInstrument instrument = Instruments.GetValue(side)?.Instrument;
            if ((instrument == null) || (instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.ExperienceLevelGeneration2) == false))
            {
                return InitialFitExperienceLevel.Unknown;
            }

            return ((IFittingMdaV6)instrument.FittingMDA).InitialFitExperienceLevel;
        }

        private InitialFitExperienceLevel GetInitialFitExperienceLevel(Side side)
        {
            Side otherSide = side.GetOppositeSide();
            var sideFitLevel = GetInitialFitExperienceLevelFromMDA(side);
            var otherSideFitLevel = GetInitialFitExperienceLevelFromMDA(otherSide);

            // Falls back to the audiogram only when neither MDA gives a level; for example,
            // Side.Right with both sides Unknown lets the right audiogram choose between
            // Experienced and Transition.
            if ((sideFitLevel == InitialFitExperienceLevel.Unknown) &&
                (otherSideFitLevel == InitialFitExperienceLevel.Unknown))
            {
                return GetInitialFitExperienceLevelFromAudiogram(side);
            }

            // This side's own level wins, and the other side's level is used only when this side's
            // level is Unknown.
            return (sideFitLevel == InitialFitExperienceLevel.Unknown) ? otherSideFitLevel : sideFitLevel;
        }

        public string InitialFitLevelText
        {
            get
            {
                // Empty unless both sides resolve to the same level, which is why the right side's
                // level can stand for both.
                if (!InstrumentsHaveSameInitialExperienceLevels)
                {
                    return string.Empty;
                }

                var initialFitLevel = GetInitialFitExperienceLevel(Side.Right);

                return GetInitialFitLevelString(initialFitLevel);
            }
        }

        private InitialFitExperienceLevel GetInitialFitExperienceLevelFromAudiogram(Side side)
        {
            // Severe loss gives Experienced and anything else gives Transition, so this path never
            // yields Exceptional or Unknown.
            var binauralHasSevereLoss = CheckForSPHL(side);
            return binauralHasSevereLoss ? InitialFitExperienceLevel.Experienced : InitialFitExperienceLevel.Transition;
        }

        private bool CheckForSPHL(Side side)
        {
            // Walks each single side within side and returns true at the first one whose
            // instrument audiogram shows severe to profound loss under that MDA's fitting formula;
            // sides with no instrument are skipped, and the result is false if none match.
            foreach (var singleSideSide in side.GetSingleSideIterator())
            {
                var fittingInstrument = Instruments.GetValue(singleSideSide);
                var instrument = fittingInstrument?.Instrument;
                if (instrument != null)
                {
                    FittingFormula formula = ((IFittingMdaV6)instrument.FittingMDA).FittingFormula;
                    var audiogram = fittingInstrument.Audiogram;
                    if (CommonFittingDataFunctions.IsSevereToProfoundHearingLossPresent(singleSideSide, audiogram, formula))
                        return true;
                }

            }

            return false;
        }

        private string GetInitialFitLevelString(InitialFitExperienceLevel initialFitLevel)
        {
            switch (initialFitLevel)
            {
                case InitialFitExperienceLevel.Transition:
                    return UITranslator.GetString(InspireStringKeys._T_ExperienceManager_InitialFitTransition);
                case InitialFitExperienceLevel.Experienced:
                    return UITranslator.GetString(InspireStringKeys._T_ExperienceManager_InitialFitExperienced);
                case InitialFitExperienceLevel.Exceptional:
                    return UITranslator.GetString(InspireStringKeys._T_ExperienceManager_InitialFitExceptional);
            }

            // Unknown, and any other value not listed above, maps to an empty string.
            return string.Empty;
        }

        private DelegateCommand _applyInitialFitCommand;
        public DelegateCommand ApplyInitialFitCommand
        {
            get
            {
                if (_applyInitialFitCommand == null)
                {
                    // Created once, on first read; its can-execute delegate always returns true.
                    _applyInitialFitCommand = new DelegateCommand(
                        param =>
                        {
                            DataTracking.TrackData.TrackApplyInitialFitClicked();
                            // CurrentSide is captured once, so every side in the loop gets the
                            // same binaural flag passed to InitialFitAll.
                            Side side = CurrentSide;
                            foreach (var instrumentSide in side.GetSingleSideIterator())
                            {
                                var instrument = Instruments.GetValue(instrumentSide);
                                PediatricGroup pediatricGroup = ((IFittingMdaV6)instrument.Instrument.FittingMDA).PediatricGroup;
                                var fitter = new BestFitter(instrument);
                                // Each side is fitted with its own resolved level, which may be
                                // borrowed from the other side or derived from the audiogram.
                                fitter.InitialFitAll(pediatricGroup, GetInitialFitExperienceLevel(instrumentSide), side == Side.Binaural);
                            }
                        },
                        param => true
                     );
                }

                return _applyInitialFitCommand;
            }
        }

        public BinauralToolTip InitialFitTooltip
        {
            get
            {
                var initialFitLevel = GetInitialFitExperienceLevel(Side.Right);
                string initialFitLevelStr = GetInitialFitLevelString(initialFitLevel);
                var initialFitLevelOtherInstrument = GetInitialFitExperienceLevel(Side.Left);
                string otherInstrumentLevel = GetInitialFitLevelString(initialFitLevelOtherInstrument);
                var init = UITranslator.GetString(InspireStringKeys._T_ExperienceManager_InitialFitTooltip);
                // When the right and left texts are equal, the tooltip is built for Side.Both,
                // otherwise for CurrentSide; note that the left text is passed before the right
                // text.
                var isBinaural = (initialFitLevelStr == otherInstrumentLevel) ? Side.Both : CurrentSide;
                var binauralToolTip = new BinauralToolTip(isBinaural, init, otherInstrumentLevel, initialFitLevelStr, Side.Both);
                return binauralToolTip;
            }
        }

        /// <summary>
        /// Removes from side every side whose auto acclimatization is on; for example, Binaural
        /// with only the right side on leaves just the left.
        /// </summary>
        private Side GetAutoAccEnabledSideFilter(Side side)
        {
            var sideHelper = new SideHelper(side);
            if (AutoAccEnabledRight)
            {
                sideHelper.Remove(Side.Right);
            }
            if (AutoAccEnabledLeft)
            {
                sideHelper.Remove(Side.Left);
            }
            return sideHelper.Side;
        }

        protected override void SetActive()
        {
            var helper = new SideHelper(SupportedSide);
            foreach (Side side in helper.SingleSideIterator)
            {
                // One proxy over the ExperienceManagerLevel adjustment is created for each single
                // side in SupportedSide, and all of them exist before the base activation runs.
                _FittingAdjustmentProxy.SetValue(side, new Framework.FittingLogicCore.FittingAdjustments.FittingAdjustmentProxy(GetInstrument(side).Instrument.Adjustments["ExperienceManagerLevel"]));
            }

            base.SetActive();
        }

        /// <summary>
        /// Holds one proxy per side; both are null until SetActive fills them.
        /// </summary>
        readonly GenericPair<Framework.FittingLogicCore.FittingAdjustments.FittingAdjustmentProxy> _FittingAdjustmentProxy = new GenericPair<Framework.FittingLogicCore.FittingAdjustments.FittingAdjustmentProxy>(null, null);
        
        protected override void SetInactive()
        {
            // Base deactivation runs first, and only then are the proxies for each supported side
            // disposed.
            base.SetInactive();

            var helper = new SideHelper(SupportedSide);
            foreach (Side side in helper.SingleSideIterator)
            {
                _FittingAdjustmentProxy.GetValue(side).Dispose();
            }
        }

        private IAdjustment GetExperienceManagerLevelAdjustment(Side side)
        {
            // Returns null when the side's instrument has no ExperienceManagerLevel adjustment,
            // and otherwise the proxy set up in SetActive.
            if (GetInstrument(side).Instrument.Adjustments.ContainsKey("ExperienceManagerLevel"))
            {
                return _FittingAdjustmentProxy.GetValue(side);
            }
            return null;
        }

        public bool ShowAutoAccWarning
        {
            get
            {
                foreach (Side side in CurrentSide.GetSingleSideIterator())
                {
                    var instrument = GetInstrument(side).Instrument;
                    // Returns true at the first side in CurrentSide that supports AFL4200 and has
                    // auto acclimatization on; the support check runs first, so GetFeature is only
                    // asked of instruments that support AFL4200.
                    if (instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.AFL4200)
                        && instrument.GetFeature<IAutoAcclimatizationFeature>().IsAutoAcclimatizationOn)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public Side ShowAutoAccWarningSide
        {
            get
            {
                // Starts empty and adds every side in CurrentSide that passes the same test as
                // ShowAutoAccWarning, giving the union of those sides.
                var sideHelper = new SideHelper();
                foreach (Side side in CurrentSide.GetSingleSideIterator())
                {
                    var instrument = GetInstrument(side).Instrument;
                    if (instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.AFL4200)
                        && instrument.GetFeature<IAutoAcclimatizationFeature>().IsAutoAcclimatizationOn)
                    {
                        sideHelper.Add(side);
                    }
                }
                return sideHelper.Side;
            }
        }

        public bool AutoAccEnabledLeft
        {
            get
            {
                // Returns false when CurrentSide excludes Left or the left instrument lacks
                // AFL4200; the feature flag is read only when both checks pass.
                if (CurrentSide.IsSideIncluded(Side.Left) == false)
                {
                    return false;
                }

                var instrument = GetInstrument(Side.Left).Instrument;
                if (instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.AFL4200) == false)
                {
                    return false;
                }
                return instrument.GetFeature<IAutoAcclimatizationFeature>().IsAutoAcclimatizationOn;
            }
        }

        public bool AutoAccEnabledRight
        {
            get
            {
                // Applies the same test as AutoAccEnabledLeft to the right instrument.
                if (CurrentSide.IsSideIncluded(Side.Right) == false)
                {
                    return false;
                }

                var instrument = GetInstrument(Side.Right).Instrument;
                if (instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.AFL4200) == false)
                {
                    return false;
                }
                return instrument.GetFeature<IAutoAcclimatizationFeature>().IsAutoAcclimatizationOn;
            }
        }
        #endregion Methods
    }
}
