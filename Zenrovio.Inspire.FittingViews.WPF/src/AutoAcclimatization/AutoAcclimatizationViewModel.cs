/*
 * Backs the auto-acclimatization (AA) panel. It exposes per-side AA state, layout offsets and
 * commands that drive each instrument's IAutoAcclimatizationFeature and the ExperienceManagerLevel
 * adjustment. SetActive wraps each supported side's ExperienceManagerLevel adjustment in a proxy
 * and subscribes to fitting-data, best-fit, undo-stack and memory-index events; SetInactive
 * disposes the proxies and removes the same handlers. RefreshAdjustmentViewModels re-reads the
 * features, rebuilds the start-level button view models and ends in UpdateUI, which re-raises the
 * bound properties and command states because the getters compute from live feature state.
 * State-changing commands wrap their feature calls in an undo or event transaction whose side
 * widens to Both only when the opposite side is changed too.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.ExperienceManager;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using InspireStringEnums;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoAcclimatization
{
    /// <summary>
    /// Exported to MEF with NonShared creation, so every import receives its own instance with its
    /// own proxies, subscriptions and lazily built commands.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AutoAcclimatizationViewModel
        : SupportedSideAdjustmentFittingViewModel
    {
        private IBestFitProvider _bestFitProvider;

        /// <summary>
        /// One proxy per side around that side's ExperienceManagerLevel adjustment. Both start null
        /// and SetActive fills only the sides in SupportedSide. SetInactive disposes the same
        /// sides, and GetExperienceManagerLevelAdjustment hands the proxies to the adjustment
        /// factory.
        /// </summary>
        private GenericPair<FittingAdjustmentProxy> _FittingAdjustmentProxy = new GenericPair<FittingAdjustmentProxy>(null, null);

        [ImportingConstructor]
        public AutoAcclimatizationViewModel(IFittingViewModelContext context, IBestFitProvider bestFitProvider) : base(context)
        {
            _bestFitProvider = bestFitProvider;
        }

        /// <summary>
        /// The proxies are created before the handlers are attached and before base.SetActive runs,
        /// so any refresh started from there finds a proxy for each supported side. Each += here
        /// has a matching -= in SetInactive. A .NET event calls a handler once per subscription, so
        /// an unbalanced pair would run handlers twice after reactivation.
        /// </summary>
        protected override void SetActive()
        {

            foreach (var side in new SideHelper(SupportedSide).SingleSideIterator)
            {
                _FittingAdjustmentProxy.SetValue(side, new FittingAdjustmentProxy(GetInstrument(side).Instrument.Adjustments["ExperienceManagerLevel"])); // Hard coded as AA only works with ExperienceManagerLevel
            }

            // Either fitting instrument may be null, so each side subscribes only when present.
            // Both sides share OnBestFitComplete, so a best fit completing on each side rebuilds
            // the view models once per side.
            if (_RightFI != null)
            {
                _RightFI.FittingDataChanged += RightFiOnFittingDataChanged;
                _RightFI.BestFitter.BestFitComplete += OnBestFitComplete;
            }

            if (_LeftFI != null)
            {
                _LeftFI.FittingDataChanged += LeftFiOnFittingDataChanged;
                _LeftFI.BestFitter.BestFitComplete += OnBestFitComplete;
            }

            GlobalFittingData.Instance.UndoMgr.UndoStackChanged += UndoMgrOnUndoStackChanged;
            this.CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;

            base.SetActive();
        }

        /// <summary>
        /// Runs base.SetInactive first, then disposes the proxies for the sides SetActive created.
        /// It also detaches every handler attached there, including the subscription on the global
        /// undo manager, which would otherwise keep this instance referenced from that long-lived
        /// object.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();

            foreach (var side in new SideHelper(SupportedSide).SingleSideIterator)
            {
                _FittingAdjustmentProxy.GetValue(side).Dispose();
            }

            if(_RightFI != null)
            {
                _RightFI.FittingDataChanged -= RightFiOnFittingDataChanged;
                _RightFI.BestFitter.BestFitComplete -= OnBestFitComplete;
            }

            if(_LeftFI != null)
            {
                _LeftFI.FittingDataChanged -= LeftFiOnFittingDataChanged;
                _LeftFI.BestFitter.BestFitComplete -= OnBestFitComplete;
            }
            GlobalFittingData.Instance.UndoMgr.UndoStackChanged -= UndoMgrOnUndoStackChanged;
            this.CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
        }

        private void OnAudiogramChanged(object sender, EventArgs e)
        {
            FireAAStartingLevelButtonPropertyChangedEvents();
        }

        /// <summary>
        /// A finished best fit, and likewise any undo-stack change, rebuilds the adjustment and
        /// button view models instead of only raising notifications, so the cached feature
        /// references and experience-manager choices are re-read from the instruments.
        /// </summary>
        private void OnBestFitComplete(object sender, EventArgs eventArgs)
        {
            this.RefreshAdjustmentViewModels();
        }

        private void UndoMgrOnUndoStackChanged(object sender, EventArgs eventArgs)
        {
            this.RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// Fitting-data changes on either side only re-raise notifications through UpdateUI; the
        /// existing view models and cached features are kept.
        /// </summary>
        private void LeftFiOnFittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs fittingDataChangedEventArgs)
        {
            UpdateUI();
        }

        private void RightFiOnFittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs fittingDataChangedEventArgs)
        {
            UpdateUI();
        }

        /// <summary>
        /// Replaced by RefreshAdjustmentViewModels; the setter notifies only when the reference
        /// changes, so the view rebinds only when a different instance is produced.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel ExperienceManagerAdjustment
        {
            get { return _ExperienceManagerAdjustment; }
            set
            {
                if (_ExperienceManagerAdjustment != value)
                {
                    _ExperienceManagerAdjustment = value;
                    RaisePropertyChanged(() => ExperienceManagerAdjustment);
                }
            }
        }

        /// <summary>
        /// False only when the translator's target audience equals the literal compared here; any
        /// other value, including null, gives true.
        /// </summary>
        public bool IsTransitionSupported
        {
            get { return UITranslator.Context.targetAudience != "Pelvitix"; }
        }

        //determine if support for new experience manager is present
        private bool InstrumentSupportsExperienceLevelGeneration2(Side side)
        {
            // The null-conditional chain covers a missing Instruments pair, side or instrument, so
            // such a side reads as not supporting the advanced level feature instead of throwing.
            var inst = Instruments?.GetValue(side)?.Instrument;
            if (inst == null)
                return false;

            return inst.Definition.SupportsAudiologyFeature(AudiologyFeature.ExperienceLevelAutoAcclimatizationAdvanced);
        }

        //supporting experience manager generation 2 which adds level 2
        public int ExperiencedLevel
        {
            // The experienced button index is 2 without the advanced feature and 3 when either
            // side supports it. IsLevelExperienced applies the same numbers to a single side.
            get
            {
                if (!IsExperienceManagerGen2)
                    return 2;
                return 3;
            }
        }

        public int TransitionLevel
        {
            // The transition index is 3 without the advanced feature and 5 with it; these are the
            // same indexes GetDataTrackingValueFromIndex reports as "T".
            get
            {
                if (!IsExperienceManagerGen2)
                    return 3;
                return 5;
            }
        }

        /// <summary>
        /// True when at least one side supports the advanced feature. In a mixed pair this drives
        /// the shared layout and the indexes above, while IsLevelExperienced and the per-side
        /// properties below answer for one side only.
        /// </summary>
        public bool IsExperienceManagerGen2
        {
            get
            {
                return InstrumentSupportsExperienceLevelGeneration2(Side.Right) || InstrumentSupportsExperienceLevelGeneration2(Side.Left);
            }
        }

        public bool IsRightExperienceManagerGen2
        {
            get
            {
                return InstrumentSupportsExperienceLevelGeneration2(Side.Right);
            }
        }

        public bool IsLeftExperienceManagerGen2
        {
            get
            {
                return InstrumentSupportsExperienceLevelGeneration2(Side.Left);
            }
        }

        /// <summary>
        /// Per-side form of ExperiencedLevel: level 2 for a side without the advanced feature,
        /// level 3 for a side with it. In a mixed pair, level 3 therefore counts as experienced
        /// only on the side that has the feature.
        /// </summary>
        private bool IsLevelExperienced(Side side, int level)
        {
            if (!InstrumentSupportsExperienceLevelGeneration2(side))
                return level == 2;

            return level == 3;
        }

        /// <summary>
        /// False whenever neither side supports the advanced feature. Otherwise it compares the two
        /// resolved levels, each of which may come from stored MDA data or from the audiogram.
        /// </summary>
        public bool InstrumentsHaveSameInitialExperienceLevels
        {
            get
            {
                if (!IsExperienceManagerGen2)
                    return false;

                return GetInitialFitExperienceLevel(Side.Right) == GetInitialFitExperienceLevel(Side.Left);
            }
        }

        /// <summary>
        /// Reads the stored initial-fit level only from an instrument whose definition supports the
        /// advanced feature. A missing instrument or an unsupported one yields None, which
        /// GetInitialFitExperienceLevel treats as no data.
        /// </summary>
        private InitialFitExperienceLevel GetInitialFitExperienceLevelFromMDA(Side side)
        {
            var inst = Instruments.GetValue(side)?.Instrument;

            if (inst == null || !inst.Definition.SupportsAudiologyFeature(AudiologyFeature.ExperienceLevelAutoAcclimatizationAdvanced))
                return InitialFitExperienceLevel.None;

            return ((IFittingMdaV6)inst.FittingMDA).InitialFitExperienceLevel;
        }

        /// <summary>
        /// Resolves a level in priority order: the requested side's stored value, then the opposite
        /// side's, then the requested side's audiogram. The local left holds the requested side and
        /// right the opposite side, whichever side is asked for. Example: with None stored on the
        /// right and Most on the left, asking for the right returns Most. With None on both sides
        /// and severe-to-profound loss on the right, it returns Experienced.
        /// </summary>
        private InitialFitExperienceLevel GetInitialFitExperienceLevel(Side side)
        {
            var oppositeSide = side.GetOppositeSide();

            var left = GetInitialFitExperienceLevelFromMDA(side);
            var right = GetInitialFitExperienceLevelFromMDA(oppositeSide);

            if (left == InitialFitExperienceLevel.None && right == InitialFitExperienceLevel.None)
                return GetInitialFitExperienceLevelFromAudiogram(side);

            if (left == InitialFitExperienceLevel.None)
                return right;

            return left;
        }

        public string InitialFitLevelText
        {
            get
            {
                // Shows one shared label only when both sides resolve to the same level, and is
                // empty otherwise. The right side is read because both sides are equal at that
                // point.
                if (!InstrumentsHaveSameInitialExperienceLevels)
                    return string.Empty;

                return GetInitialFitLevelString(GetInitialFitExperienceLevel(Side.Right));
            }
        }

        /// <summary>
        /// The audiogram fallback maps severe-to-profound loss to Experienced and anything else to
        /// Move; it never yields Most.
        /// </summary>
        private InitialFitExperienceLevel GetInitialFitExperienceLevelFromAudiogram(Side side)
        {
            if (!CheckForSPHL(side))
                return InitialFitExperienceLevel.Move;

            return InitialFitExperienceLevel.Experienced;
        }

        /// <summary>
        /// Returns true at the first iterated side that has an instrument whose audiogram, judged
        /// with that instrument's fitting formula, shows severe-to-profound loss. Sides without an
        /// instrument are skipped, so if no side has an instrument the result is false.
        /// </summary>
        private bool CheckForSPHL(Side side)
        {
            foreach (Side s in side.GetSingleSideIterator())
            {
                var instrument = Instruments.GetValue(s);
                if (instrument != null)
                {
                    var fittingFormulaType = (instrument.Instrument.FittingMDA as IFittingMdaV1).FittingFormula;
                    var audiogram = instrument.Audiogram;

                    if (CommonFittingDataFunctions.IsSevereToProfoundHearingLossPresent(s, audiogram, fittingFormulaType))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps the level to its translated label. None and any unlisted value give an empty
        /// string, so InitialFitTooltip treats two unresolved sides as equal.
        /// </summary>
        private string GetInitialFitLevelString(InitialFitExperienceLevel initialFitLevel)
        {
            switch (initialFitLevel)
            {
                case InitialFitExperienceLevel.Move: // Returning New User
                    return UITranslator.GetString(InspireStringKeys.ExperienceGeneration2Level1);
                case InitialFitExperienceLevel.Experienced: // Returning ExperiencedUser (moderate to severe)
                    return UITranslator.GetString(InspireStringKeys.ExperienceGeneration2Level2);
                case InitialFitExperienceLevel.Most: // Returning ExperiencedUser (mild)
                    return UITranslator.GetString(InspireStringKeys.ExperienceGeneration2Level3);
                case InitialFitExperienceLevel.None: default:
                    return string.Empty;
            }
        }


        private BinauralOptionAdjustmentCompositeViewModel _ExperienceManagerAdjustment;

        /// <summary>
        /// Set by MEF after construction, so it is unavailable inside the constructor. SetActive,
        /// SetInactive and IsMemoryOnlyCloudFittingOrCustomMemory rely on it having been set.
        /// </summary>
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

        public bool IsMemoryOnlyCloudFittingOrCustomMemory
        {
            get
            {
                // True when the base class reports a cloud fitting limited to memory changes, or
                // when any supported side marks the current memory as custom. A missing instrument
                // or memory counts as not custom through the null-conditional chain.
                int curMemoryIndex = this.CurrentMemoryIndexProvider.CurrentMemoryIndex;
                bool isCustomMemory = new SideHelper(this.SupportedSide).SingleSideIterator.Select(this.GetInstrument).Any(fi => fi?.Instrument?.GetMemory(curMemoryIndex)?.IsCustomMemory == true);
                return this.IsCloudFittingThatAllowsOnlyMemoryChanges || isCustomMemory;
            }
        }

        /// <summary>
        /// This property is the only one here that reads the memory index, so a memory switch
        /// raises just its notification.
        /// </summary>
        private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => this.IsMemoryOnlyCloudFittingOrCustomMemory);
        }

        #region Xaml Bindings

#region Xaml fields
        /// <summary>
        /// With the advanced feature, labels, buttons, checkboxes, the line and the progress
        /// control are pushed down by 70, and the experience-manager buttons by 30; otherwise both
        /// shifts are 0.
        /// </summary>
        private const int amountToShiftDownByForExpMgrGen2 = 70;
        private const int experienceManagerGen2ButtonsOffset = 30;

        public Thickness RightAutoAccLevel1Margin
        {
            get
            {
                // Example: without the advanced feature the top margin is 82, with it 82 + 70 =
                // 152. The margins that follow apply the same shift to their own base values.
                int amountToShiftDownByForExpMgrGen2Value = IsExperienceManagerGen2 ? amountToShiftDownByForExpMgrGen2 : 0;
                return new Thickness(0, 82 + amountToShiftDownByForExpMgrGen2Value, 58, 0);
            }
        }

        public Thickness RightAutoAccLevel2Margin
        {
            get
            {
                int amountToShiftDownByForExpMgrGen2Value = IsExperienceManagerGen2 ? amountToShiftDownByForExpMgrGen2 : 0;
                return new Thickness(0, 45 + amountToShiftDownByForExpMgrGen2Value, 26, 0);
            }
        }

        public Thickness LeftAutoAccLevel1Margin
        {
            get
            {
                int amountToShiftDownByForExpMgrGen2Value = IsExperienceManagerGen2 ? amountToShiftDownByForExpMgrGen2 : 0;
                return new Thickness(58, 82 + amountToShiftDownByForExpMgrGen2Value, 0, 0);
            }
        }

        public Thickness LeftAutoAccLevel2Margin
        {
            get
            {
                int amountToShiftDownByForExpMgrGen2Value = IsExperienceManagerGen2 ? amountToShiftDownByForExpMgrGen2 : 0;
                return new Thickness(26, 45 + amountToShiftDownByForExpMgrGen2Value, 0, 0);
            }
        }

        public Thickness CenterLabelsMargin
        {
            get
            {
                int amountToShiftDownByForExpMgrGen2Value = IsExperienceManagerGen2 ? amountToShiftDownByForExpMgrGen2 : 0;
                return new Thickness(0, 8 + amountToShiftDownByForExpMgrGen2Value, 0, 0);
            }
        }

        public Thickness AutoAccProgressMargin
        {
            get
            {
                int amountToShiftDownByForExpMgrGen2Value = IsExperienceManagerGen2 ? amountToShiftDownByForExpMgrGen2 : 0;
                return new Thickness(0, 4 + amountToShiftDownByForExpMgrGen2Value, 0, 0);
            }
        }

        public Thickness RightAutoAccCheckboxMargin
        {
            get
            {
                int amountToShiftDownByForExpMgrGen2Value = IsExperienceManagerGen2 ? amountToShiftDownByForExpMgrGen2 : 0;
                return new Thickness(0, 132 + amountToShiftDownByForExpMgrGen2Value, 61, 0);
            }
        }

        public Thickness LeftAutoAccCheckboxMargin
        {
            get
            {
                int amountToShiftDownByForExpMgrGen2Value = IsExperienceManagerGen2 ? amountToShiftDownByForExpMgrGen2 : 0;
                return new Thickness(64, 132 + amountToShiftDownByForExpMgrGen2Value, 0, 0);
            }
        }

        public Thickness LineAboveTMargin
        {
            get
            {
                int amountToShiftDownByForExpMgrGen2Value = IsExperienceManagerGen2 ? amountToShiftDownByForExpMgrGen2 : 0;
                return new Thickness(0, 118 + amountToShiftDownByForExpMgrGen2Value, 0, 0);
            }
        }

        public Thickness RightExperienceManagerButtonsMargin
        {
            get
            {
                int experienceManagerGen2ButtonsOffsetValue = IsExperienceManagerGen2 ? experienceManagerGen2ButtonsOffset : 0;
                return new Thickness(2, experienceManagerGen2ButtonsOffsetValue, -2, 0);
            }
        }

        public Thickness LeftExperienceManagerButtonsMargin
        {
            get
            {
                int experienceManagerGen2ButtonsOffsetValue = IsExperienceManagerGen2 ? experienceManagerGen2ButtonsOffset : 0;
                return new Thickness(-2, experienceManagerGen2ButtonsOffsetValue, 2, 0);
            }
        }

        public Thickness AutoAccSyncArrowsMargin
        {
            get
            {
                // This margin moves the other way from the ones above: the top is -30 without the
                // advanced feature and 0 with it, and the bottom stays at 8.
                int amountToShiftUp = IsExperienceManagerGen2 ? 0 : -experienceManagerGen2ButtonsOffset;
                return new Thickness(4, amountToShiftUp, 4, 0 + 8);
            }
        }

        public int TotalAutoAccHeight
        {
            get
            {
                int amountToShiftDownByForExpMgrGen2Value = IsExperienceManagerGen2 ? amountToShiftDownByForExpMgrGen2 : 0;
                // The container grows by the same shift, from 140 to 210, so the shifted controls
                // still fit inside it.
                return 140 + amountToShiftDownByForExpMgrGen2Value;
            }
        }

#endregion

        /// <summary>
        /// Start-level buttons, one pair per side for levels 1 and 2. They are rebuilt on every
        /// RefreshAdjustmentViewModels call and are null for unsupported sides; the setters always
        /// notify because a refresh always replaces the instance.
        /// </summary>
        private AutoAccButtonViewModel _aAVMLeft1;
        public AutoAccButtonViewModel AAVMLeft1
        {
            get { return _aAVMLeft1; }
            set
            {
                this._aAVMLeft1 = value;
                RaisePropertyChanged(() => AAVMLeft1);
            }
        }

        private AutoAccButtonViewModel _aAVMLeft2;
        public AutoAccButtonViewModel AAVMLeft2
        {
            get { return _aAVMLeft2; }
            set
            {
                this._aAVMLeft2 = value;
                RaisePropertyChanged(() => AAVMLeft2);
            }
        }

        private AutoAccButtonViewModel _aAVMRight1;
        public AutoAccButtonViewModel AAVMRight1
        {
            get { return _aAVMRight1; }
            set
            {
                this._aAVMRight1 = value;
                RaisePropertyChanged(() => AAVMRight1);
            }
        }

        private AutoAccButtonViewModel _aAVMRight2;
        public AutoAccButtonViewModel AAVMRight2
        {
            get { return _aAVMRight2; }
            set
            {
                this._aAVMRight2 = value;
                RaisePropertyChanged(() => AAVMRight2);
            }
        }

        /// <summary>
        /// Cached by RefreshAdjustmentViewModels and null for a side outside SupportedSide; the
        /// read-only getters below return a neutral value when the feature is null.
        /// </summary>
        public IAutoAcclimatizationFeature LeftAAFeature { get; private set; }

        public IAutoAcclimatizationFeature RightAAFeature { get; private set; }

        /// <summary>
        /// Any value other than Left, including Both or None, returns the right feature.
        /// </summary>
        public IAutoAcclimatizationFeature GetAAFeatureForSide(Side side)
        {
            if (side == Side.Left)
            {
                return LeftAAFeature;
            }
            else
            {
                return RightAAFeature;
            }
        }

        /// <summary>
        /// Given the side that called this method, this method will return the AA feature of that side, and the AA feature of the other side if the CurrentSide is Both (binaural fitting).
        /// </summary>
        private void GetAAFeaturesForThisSideAndOtherSideIfCurrent(Side thisSide, out IAutoAcclimatizationFeature thisSideFeature, out IAutoAcclimatizationFeature otherSideFeature)
        {
            // The other side's feature is paired in only when the current side is Both. It can
            // still be null there when that side is unsupported, so every caller null-checks it.
            thisSideFeature = thisSide == Side.Right ? RightAAFeature : LeftAAFeature;
            otherSideFeature = null;

            if (this.CurrentSide == Side.Both)
            {
                otherSideFeature = thisSide == Side.Right ? LeftAAFeature : RightAAFeature;
            }
        }

        protected override Boolean ShouldApplyChangesBinaurally()
        {
            // Binaural only when removing the AA-enabled sides from CurrentSide still leaves Both.
            // Once either side has AA on, the base class is told not to apply changes to both
            // sides together.
            return GetAutoAccEnabledSideFilter(CurrentSide) == Side.Both;
        }

        protected override void RefreshAdjustmentViewModels()
        {
            // The factory receives GetAutoAccEnabledSideFilter as a delegate, so it can ask which
            // sides remain without AA on. It also receives GetExperienceManagerLevelAdjustment,
            // which supplies each side's proxy, or null when the instrument lacks that adjustment.
            ExperienceManagerAdjustment = RefreshAdjustmentViewModel(ExperienceManagerAdjustment,
                new ExperienceManagerOptionAdjustmentViewModelFactory(GetAutoAccEnabledSideFilter, true, IsExperienceManagerGen2, true),
                GetExperienceManagerLevelAdjustment);

            // The feature and both button view models are set together for each side, so an
            // unsupported side has null for all three.
            // FireAAStartingLevelButtonPropertyChangedEvents and the feature getters check for
            // that null.
            if (SupportedSide.IsSideIncluded(Side.Left))
            {
                LeftAAFeature = _LeftFI.Instrument.GetFeature<IAutoAcclimatizationFeature>();
                AAVMLeft1 = new AutoAccButtonViewModel(this, Side.Left, 1);
                AAVMLeft2 = new AutoAccButtonViewModel(this, Side.Left, 2);
            }
            else
            {
                LeftAAFeature = null;
                AAVMLeft1 = null;
                AAVMLeft2 = null;
            }

            if (SupportedSide.IsSideIncluded(Side.Right))
            {
                RightAAFeature = _RightFI.Instrument.GetFeature<IAutoAcclimatizationFeature>();
                AAVMRight1 = new AutoAccButtonViewModel(this, Side.Right, 1);
                AAVMRight2 = new AutoAccButtonViewModel(this, Side.Right, 2);
            }
            else
            {
                RightAAFeature = null;
                AAVMRight1 = null;
                AAVMRight2 = null;
            }

            //we need to map opposite sides of each AA Start Level button to the other so the menu items can stay in shape in binaural mode
            if (SupportedSide == Side.Both)
            {
                // Linking happens only when SupportedSide is exactly Both, where all four buttons
                // were just created, so none of these references is null.
                AAVMLeft1.OtherSideVM = AAVMRight1;
                AAVMRight1.OtherSideVM = AAVMLeft1;

                AAVMLeft2.OtherSideVM = AAVMRight2;
                AAVMRight2.OtherSideVM = AAVMLeft2;
            }

            // UpdateUI runs last so the notifications read the new features and buttons.
            UpdateUI();
        }

        /// <summary>
        /// Given the originally supplied side, this method will return that side without the sides that AA is enabled on.
        /// If the side filter is Both, but only the right side has AA enabled, this method will give the side back as "Left".
        /// </summary>
        /// <returns>The side filter that should be used with the current sides that are enabled</returns>
        private Side GetAutoAccEnabledSideFilter(Side side)
        {
            // Example: with side Both and AA on only for the right, the right is removed and Left
            // remains. With AA off on both sides, the side passes through unchanged.
            SideHelper sideHelper = new SideHelper(side);

            if (IsAutoAccOn(Side.Right))
            {
                sideHelper.Remove(Side.Right);
            }
            if (IsAutoAccOn(Side.Left))
            {
                sideHelper.Remove(Side.Left);
            }

            return sideHelper.Side;
        }

        private Boolean IsAutoAccOn(Side side)
        {
            // A missing feature counts as off through GetValueOrDefault(false).
            return (this.GetAAFeatureForSide(side)?.IsAutoAcclimatizationOn).GetValueOrDefault(false);
        }

        /// <summary>
        /// Null for a side without a feature, through the null-conditional; the left property
        /// follows the same rule.
        /// </summary>
        public IAutoAccDurationController DurationControllerRight { get { return this.GetAAFeatureForSide(Side.Right)?.DurationController; } }

        public IAutoAccDurationController DurationControllerLeft { get { return this.GetAAFeatureForSide(Side.Left)?.DurationController; } }

        /// <summary>
        /// Returns the zero-based index of the option whose Position equals the selected option's,
        /// matching by Position rather than by reference. Example: options at positions 4, 7 and 9
        /// with 7 selected give 1. Returns -1 when the side has no feature or no option matches.
        /// </summary>
        private int GetSelectedDurationIndex(Side side)
        {
            IAutoAcclimatizationFeature aaFeature = this.GetAAFeatureForSide(side);
            if (aaFeature != null)
            {
                IEnumerable<AudiologyAdjustmentOption> audiologyAdjustmentOptions = aaFeature.DurationController.TotalDurationOptions;
                AudiologyAdjustmentOption selectedDurationController = aaFeature.DurationController.SelectedTotalDurationOption;

                int i = 0;
                foreach (var option in audiologyAdjustmentOptions)
                {
                    if (option.Position == selectedDurationController.Position)
                    {
                        return i;
                    }
                    i++;
                }
            }
            return -1;
        }

        public int SelectedDurationIndexRight { get { return this.GetSelectedDurationIndex(Side.Right); } }

        public int SelectedDurationIndexLeft { get { return this.GetSelectedDurationIndex(Side.Left); } }

        /// <summary>
        /// Changes the total duration only while this side is in StepLevelChange and the new
        /// position differs. The other side follows only in a binaural fitting and only when it is
        /// also in StepLevelChange, and its option is looked up by Position rather than by reusing
        /// the passed object.
        /// </summary>
        public void SetDurationOption(Side setFromSide, AudiologyAdjustmentOption selectedTotalDurationOption)
        {
            Side setSideForUndoTransaction = setFromSide;
            IAutoAcclimatizationFeature thisSideFeature;
            IAutoAcclimatizationFeature otherSideFeature;
            this.GetAAFeaturesForThisSideAndOtherSideIfCurrent(setFromSide, out thisSideFeature, out otherSideFeature);

            int selectedPosition = selectedTotalDurationOption.Position;

            if (selectedPosition == thisSideFeature.DurationController.SelectedTotalDurationOption.Position   //already set to this position
                || thisSideFeature.CurrentAutoAcclimatizationState != AutoAcclimatizationProgressState.StepLevelChange)    //we are no longer in step so the value can't be changed
            {
                return;
            }

            if (otherSideFeature != null && otherSideFeature.CurrentAutoAcclimatizationState != AutoAcclimatizationProgressState.StepLevelChange)
            {
                otherSideFeature = null;
            }

            // The transaction opens for the single side and closes with Both only if the other
            // side was actually changed, so the undo entry names exactly the sides that moved.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(null, setSideForUndoTransaction);

            thisSideFeature.DurationController.SelectedTotalDurationOption = selectedTotalDurationOption;
            if (otherSideFeature != null)
            {
                //get the same position option for the other side
                try
                {
                    // First throws when no option has that position; the catch then leaves
                    // setSideForUndoTransaction at the single side.
                    var secondOption = otherSideFeature.DurationController.TotalDurationOptions.First(option => option.Position == selectedPosition);
                    otherSideFeature.DurationController.SelectedTotalDurationOption = secondOption;
                    setSideForUndoTransaction = Side.Both;
                }
                catch
                {
                    // the other side has no option at this position, so only this side is changed
                }
            }

            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(setSideForUndoTransaction, UITranslator.GetString(InspireStringKeys.AutoAcclimatizationDurationApplied));

            UpdateUI();
        }

        /// <summary>
        /// Returns null when the instrument lacks the key, so no adjustment is produced for that
        /// side; otherwise it returns the proxy created in SetActive.
        /// </summary>
        private IAdjustment GetExperienceManagerLevelAdjustment(Side side)
        {
            // Hard-coded in AA as we get this via the adjustment and not via the Feature currently
            if (GetInstrument(side).Instrument.Adjustments.ContainsKey("ExperienceManagerLevel"))
            {
                return _FittingAdjustmentProxy.GetValue(side);
            }
            else return null;
        }

        private DelegateCommand _expMgrButtonCommandRight;
        public DelegateCommand ExpMgrButtonCommandRight
        {
            get
            {
                // Built once on first read and cached, so the view and UpdateUI refer to the same
                // instance. Choosing the experienced level while AA is on first toggles AA off,
                // which may ask for confirmation. The choice with the matching Index is selected
                // only if that was not cancelled.
                return _expMgrButtonCommandRight ?? (_expMgrButtonCommandRight = new DelegateCommand(
                    param =>
                    {
                        // The index is tracked before any state change, through
                        // GetDataTrackingValueFromIndex, so a cancelled turn-off is still
                        // recorded.
                        TrackData.TrackExpienceLevelChanged(this.GetDataTrackingValueFromIndex((int)param));

                        bool turningOffWasCanceled = false;

                        var aaFeature = this.GetAAFeatureForSide(Side.Right);
                        if (aaFeature != null
                            && IsLevelExperienced(Side.Right, (int)param)
                            && aaFeature.IsAutoAcclimatizationOn)
                        {
                            ToggleAA(Side.Right, out turningOffWasCanceled);
                        }

                        if (!turningOffWasCanceled)
                        {
                            try
                            {
                                // The wait cursor is restored in finally, so a failure while
                                // selecting the choice or refreshing does not leave it set.
                                ApplicationCursorManager.SetCursor(CursorType.Wait);
                                ExperienceManagerAdjustment.RightAdjustment.AvailableChoices.FirstOrDefault(choice => choice.Index == (int)param).IsSelected = true;
                                UpdateUI();
                            }
                            finally
                            {
                                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
                            }
                        }
                    },
                    param =>
                    {
                        // Disabled when the current side excludes the right. With AA on, only the
                        // experienced level is enabled, and only during StepLevelChange. With AA
                        // off or no feature, every level is enabled.
                        if (!CurrentSide.IsSideIncluded(Side.Right))
                        {
                            return false;
                        }

                        var aaFeature = this.GetAAFeatureForSide(Side.Right);
                        if (aaFeature != null && aaFeature.IsAutoAcclimatizationOn)
                        {
                            //the only time the buttons are available is during StepLevelChange
                            if (aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.StepLevelChange
                                && IsLevelExperienced(Side.Right, (int) param))
                            {
                                return true;
                            }
                            return false;
                        }
                        return true;
                    }
                ));
            }
        }

        private DelegateCommand _expMgrButtonCommandLeft;
        public DelegateCommand ExpMgrButtonCommandLeft
        {
            get
            {
                // Left counterpart of ExpMgrButtonCommandRight; its CanExecute starts directly
                // from the left feature's state.
                return _expMgrButtonCommandLeft ?? (_expMgrButtonCommandLeft = new DelegateCommand(
                    param =>
                    {
                        TrackData.TrackExpienceLevelChanged(this.GetDataTrackingValueFromIndex((int)param));

                        bool turningOffWasCanceled = false;

                        var aaFeature = this.GetAAFeatureForSide(Side.Left);
                        if (aaFeature != null
                            && IsLevelExperienced(Side.Left, (int)param)
                            && aaFeature.IsAutoAcclimatizationOn)
                        {
                            ToggleAA(Side.Left, out turningOffWasCanceled);
                        }

                        if (!turningOffWasCanceled)
                        {
                            try
                            {
                                ApplicationCursorManager.SetCursor(CursorType.Wait);
                                ExperienceManagerAdjustment.LeftAdjustment.AvailableChoices.FirstOrDefault(choice => choice.Index == (int)param).IsSelected = true;
                                UpdateUI();
                            }
                            finally
                            {
                                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
                            }
                        }
                    },
                    param =>
                    {
                        var aaFeature = this.GetAAFeatureForSide(Side.Left);
                        if (aaFeature != null && aaFeature.IsAutoAcclimatizationOn)
                        {
                            //the only time the buttons are available is during StepLevelChange
                            if (aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.StepLevelChange
                                && IsLevelExperienced(Side.Left, (int)param))
                            {
                                return true;
                            }
                            return false;
                        }
                        return true;
                    }
                ));
            }
        }

        private DelegateCommand _applyInitialFitCommand;
        public DelegateCommand ApplyInitialFitCommand
        {
            get
            {
                // Runs the initial fit on each single side of CurrentSide inside one transaction:
                // an event transaction on that instrument for a single side, or a binaural
                // fitting-data transaction for Both. Each side uses its own pediatric group and
                // its own resolved initial level. The binaural flag passed to InitialFitAll is
                // true only when CurrentSide is Both. CanExecute always returns true.
                return _applyInitialFitCommand ?? (_applyInitialFitCommand = new DelegateCommand(
                    param =>
                    {
                        TrackData.TrackApplyInitialFitClicked();
                        Side applySide = this.CurrentSide;

                        using (applySide.IsSingleSide() ? GetInstrument(applySide).CreateEventTransaction(UITranslator.GetString(InspireStringKeys.EventTransaction_AutoAcclimatizationInitialFitApplied)) : BinauralTransactionManager.CreateBinauralFittingDataTransaction(UITranslator.GetString(InspireStringKeys.EventTransaction_AutoAcclimatizationInitialFitApplied)))
                        {
                            foreach (var thisSide in applySide.GetSingleSideIterator())
                            {
                                var fi = this.Instruments.GetValue(thisSide);
                                // The MDA is cast to IFittingMdaV6 and then to IFittingMdaV1 to
                                // read the pediatric group; each explicit cast throws
                                // InvalidCastException if the MDA does not implement that
                                // interface.
                                PediatricGroup pediatricGroup = ((IFittingMdaV1)((IFittingMdaV6)fi.Instrument.FittingMDA)).PediatricGroup;
                                BestFitter bestFitter = new BestFitter(fi);
                                bestFitter.InitialFitAll(pediatricGroup, this.GetInitialFitExperienceLevel(thisSide), applySide == Side.Both);
                            }
                        }
                    },
                    param =>
                    {
                        return true;
                    }
                ));
            }
        }

        public BinauralToolTip InitialFitTooltip
        {
            get
            {
                // The tooltip side is None when both sides resolve to the same label, and
                // CurrentSide otherwise; both labels are passed, left before right.
                string rightString = GetInitialFitLevelString(GetInitialFitExperienceLevel(Side.Right));
                string leftString = GetInitialFitLevelString(GetInitialFitExperienceLevel(Side.Left));

                string tip = UITranslator.GetString(InspireStringKeys.ApplyInitialFitTooltip);

                var initialSide = rightString == leftString ? Side.None : this.CurrentSide;
                return new BinauralToolTip(initialSide, tip, leftString, rightString, Side.None);
            }
        }

        public bool RightStartLevelIsTwo
        {
            get { return this.IsSideStartLevelTwo(Side.Right); }
        }

        public bool LeftStartLevelIsTwo
        {
            get { return this.IsSideStartLevelTwo(Side.Left); }
        }

        /// <summary>
        /// A missing feature gives false, so an unsupported side never reports start level Two.
        /// </summary>
        private Boolean IsSideStartLevelTwo(Side side)
        {
            var aaFeature = this.GetAAFeatureForSide(side);
            return aaFeature != null && aaFeature.SelectedStartLevel == AutoAcclimatizationStartLevel.Two;
        }

        public double LeftProgressDegrees
        {
            get
            {
                // Maps percentage progress onto a 0 to 90 degree arc. Start level One spans the
                // whole arc, and any other start level fills only 45 to 90. Example: One at 50
                // percent gives 0 + 50 × 90 / 100 = 45, and Two at 50 percent gives 45 + 50 × 45 /
                // 100 = 67.5. Out-of-range values are clamped, so 120 percent at One gives 90.
                var aaFeature = this.GetAAFeatureForSide(Side.Left);

                if (aaFeature != null)
                {
                    //for level 1, possible range is 0 to 90
                    //for level 2, possible range is 45 to 90
                    double total = aaFeature.SelectedStartLevel == AutoAcclimatizationStartLevel.One ? 90 : 45;
                    double offset = aaFeature.SelectedStartLevel == AutoAcclimatizationStartLevel.One ? 0 : 45;
                    double leftProgressDegrees = offset + aaFeature.CurrentLevelPercentage * total / 100.0;
                    return Math.Min(90, Math.Max(0, leftProgressDegrees));
                }
                return 0;
            }
        }

        public double RightProgressDegrees
        {
            get
            {
                // Same mapping as LeftProgressDegrees, read from the right feature; the result is
                // 0 when that side has no feature.
                var aaFeature = this.GetAAFeatureForSide(Side.Right);
                if (aaFeature != null)
                {
                    //for level 1, possible range is 0 to 90
                    //for level 2, possible range is 45 to 90
                    double total = aaFeature.SelectedStartLevel == AutoAcclimatizationStartLevel.One ? 90 : 45;
                    double offset = aaFeature.SelectedStartLevel == AutoAcclimatizationStartLevel.One ? 0 : 45;
                    double rightProgressDegrees = offset + aaFeature.CurrentLevelPercentage * total / 100.0;
                    return Math.Min(90, Math.Max(0, rightProgressDegrees));
                }

                return 0;
            }
        }

        private DelegateCommand _enableAARightCommand;
        public DelegateCommand EnableAARightCommand
        {
            get
            {
                // Turns the right side's AA on or off according to its current state, ignoring the
                // cancel flag because ToggleAA raises the on/off properties on every path. Enabled
                // whenever CurrentSide includes the right.
                return _enableAARightCommand ?? (_enableAARightCommand = new DelegateCommand(
                    param =>
                    {
                        TrackData.TrackExpienceLevelChanged("Auto");
                        bool turningOffWasCanceled;
                        this.ToggleAA(Side.Right, out turningOffWasCanceled);
                    },
                    param =>
                    {
                        return CurrentSide.IsSideIncluded(Side.Right);
                    }
                ));
            }
        }

        private DelegateCommand _enableAALeftCommand;
        public DelegateCommand EnableAALeftCommand
        {
            get
            {
                // Left counterpart of EnableAARightCommand, enabled whenever CurrentSide includes
                // the left.
                return _enableAALeftCommand ?? (_enableAALeftCommand = new DelegateCommand(
                    param =>
                    {
                        TrackData.TrackExpienceLevelChanged("Auto");
                        bool turningOffWasCanceled;
                        this.ToggleAA(Side.Left, out turningOffWasCanceled);
                    },
                    param =>
                    {
                        return CurrentSide.IsSideIncluded(Side.Left);
                    }
                ));
            }
        }

        /// <summary>
        /// Preview flag that is only stored and notified in this class.
        /// </summary>
        private bool _isAutoAccPreviewed;
        public bool IsAutoAccPreviewed
        {
            get { return _isAutoAccPreviewed; }
            set
            {
                _isAutoAccPreviewed = value;
                RaisePropertyChanged(() => IsAutoAccPreviewed);
            }
        }

        /// <summary>
        /// Returns true at the first supported side whose definition supports DnnSelfLearning and
        /// whose SelfLearningEnable adjustment is at position 1; ToggleAA refuses to turn AA on in
        /// that case. The adjustment is not read for sides without that feature.
        /// </summary>
        public bool DoesSelfLearningConflictExist()
        {
            foreach (Side side in this.SupportedSide.GetSingleSideIterator())
            {
                if (GetInstrument(side).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DnnSelfLearning))
                {
                    var curValue = GetInstrument(side).Instrument.Adjustments["SelfLearningEnable"].Position;

                    if (curValue == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Turns the AA feature on and off, and is undoable. If setting AA on only one side, we need to make sure the other is off too.
        /// </summary>
        private void ToggleAA(Side setFromSide, out bool turningOffWasCanceled)
        {
            // Starts false so that every early return reports "not cancelled".
            turningOffWasCanceled = false;

            IAutoAcclimatizationFeature thisSideFeature;
            IAutoAcclimatizationFeature otherSideFeature;
            this.GetAAFeaturesForThisSideAndOtherSideIfCurrent(setFromSide, out thisSideFeature, out otherSideFeature);

            //if we are in binaural fitting, we need to apply the change to the other side too, but this is a little more complex than normal, so we check later
            Side setSideForUndoTransaction = otherSideFeature != null ? Side.Both : setFromSide;
            string undoDescription = null;

            // The direction comes from this side alone. The other side is started or stopped with
            // it only if the rules below keep otherSideFeature non-null.
            bool turningAAOn = !thisSideFeature.IsAutoAcclimatizationOn;
            if (turningAAOn)
            {
                // On a conflict, both on/off properties are raised before the warning so a toggle
                // bound to them returns to the real state, and nothing is started.
                if (DoesSelfLearningConflictExist() == true)
                {
                    this.RaisePropertyChanged(() => this.RightAAIsOn);
                    this.RaisePropertyChanged(() => this.LeftAAIsOn);
                    SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.AutoAcclimatization_ValidationWarning), UITranslator.GetString(InspireStringKeys.WarningMessageBox_Title), MessageBoxButtons.OK, CustomMessageBoxIcon.Warning, "", null, false);
                    return;
                }
                
                //if the other side is already AA enabled, then setting this one on will cause a change that should only apply to the side we enabled it on
                if (otherSideFeature != null)
                {
                    // Turning on: if the other side is already InProgress, Paused or
                    // StepLevelChange, it is left alone and the transaction covers this side only.
                    // In any other state, such as Off or Completed, it is started too, under the
                    // Both side set above.
                    if (otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress
                        || otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused)
                    {
                        setSideForUndoTransaction = setFromSide;
                        otherSideFeature = null;
                    }
                    else if (otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.StepLevelChange)
                    {
                        setSideForUndoTransaction = setFromSide;
                        otherSideFeature = null;
                    }
                }
            }
            else
            {
                //if the other side is already AA enabled, then setting this one off will cause a change that should only apply to the side we enabled it on, unless the other side is also off.
                if (otherSideFeature != null)
                {
                    // Turning off: if the other side is Off, only this side stops. If the other
                    // side is in StepLevelChange or Completed, both stop. If the other side is
                    // InProgress or Paused, both stop only when this side is also InProgress or
                    // Paused. Example: this side Completed and the other InProgress stops only
                    // this side.
                    if (otherSideFeature.IsAutoAcclimatizationOff)
                    {
                        setSideForUndoTransaction = setFromSide;
                        otherSideFeature = null;
                    }
                    else if (otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.StepLevelChange
                        || otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Completed)
                    {
                        setSideForUndoTransaction = Side.Both;
                    }
                    else if (otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress
                        || otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused)
                    {
                        if (thisSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress
                        || thisSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused)
                        {
                            setSideForUndoTransaction = Side.Both;
                        }
                        else
                        {
                            setSideForUndoTransaction = setFromSide;
                            otherSideFeature = null;
                        }
                    }
                }
            }

            if (turningAAOn)
            {
                undoDescription = UITranslator.GetString(InspireStringKeys.WarningMessageBox_EventTransaction_EnableAutoAcclimatization);
                // A single undo side gets that instrument's event transaction and Both gets a
                // binaural fitting-data transaction. The using block closes it after the start
                // calls.
                using (setSideForUndoTransaction.IsSingleSide() ? GetInstrument(setSideForUndoTransaction).CreateEventTransaction(undoDescription) : BinauralTransactionManager.CreateBinauralFittingDataTransaction(undoDescription))
                {
                    thisSideFeature.StartAutoAcclimatization();
                    if (otherSideFeature != null)
                    {
                        otherSideFeature.StartAutoAcclimatization();
                    }
                    TrackData.TrackAutoAccEnabled(true);
                    TrackData.TrackAutoAccStartSetting((int)thisSideFeature.SelectedStartLevel+1);
                }

                
            }
            else
            {
                string message = UITranslator.GetString(InspireStringKeys.TurningAAOffWillNotRestoPreviousSetting);
                // Confirmation is asked only when a side about to stop is InProgress or Paused;
                // stopping from StepLevelChange or Completed needs no dialog. Any answer other
                // than OK, compared as the DialogResult name string, cancels.
                if (thisSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress
                || thisSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused
                || (otherSideFeature != null
                    && (otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress
                        || otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused)))
                {
                    var result = SimpleCustomWpfMessageBox.Show(message, UITranslator.GetString(InspireStringKeys.WarningMessageBox_Title), MessageBoxButtons.OKCancel, CustomMessageBoxIcon.Question, "", null, false);

                    if (result != DialogResult.OK.ToString())
                    {
                        turningOffWasCanceled = true;
                    }
                }

                if (!turningOffWasCanceled)
                {
                    undoDescription = UITranslator.GetString(InspireStringKeys.WarningMessageBox_EventTransaction_DisableAutoAcclimatization);
                    using (setSideForUndoTransaction.IsSingleSide() ? GetInstrument(setSideForUndoTransaction).CreateEventTransaction(undoDescription) : BinauralTransactionManager.CreateBinauralFittingDataTransaction(undoDescription))
                    {
                        thisSideFeature.StopAutoAcclimatization();
                        if (otherSideFeature != null)
                        {
                            otherSideFeature.StopAutoAcclimatization();
                        }
                        TrackData.TrackAutoAccEnabled(false);
                    }
                }
            }
            // A cancelled turn-off skips the refresh and the forced curve events for the sides of
            // CurrentSide, but the on/off properties are still raised so a bound toggle reverts.
            if (turningOffWasCanceled == false)
            {
                this.RefreshAdjustmentViewModels(); //The SupportedSide may have changed slightly when turning AA on and off
                this.CurrentSide.DoForApplicableSides(s => this.GetInstrument(s).ForceModelCurvesChangedEvent());
            }

            this.RaisePropertyChanged(() => this.RightAAIsOn);
            this.RaisePropertyChanged(() => this.LeftAAIsOn);
        }

        /// <summary>
        /// Selects the starting level for AA, and is undoable. In a binaural fitting the other side gets the same start level if it is still in StepLevelChange.
        /// </summary>
        /// <param name="startLevel">1 or 2</param>
        internal void SelectStartingLevel(int startLevel, Side setFromSide)
        {
            // The undo transaction opens for the single side before any feature changes, and
            // closes with Both only when the other side also took the new start level.
            Side setSideForUndoTransaction = setFromSide;

            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(null, setSideForUndoTransaction);

            IAutoAcclimatizationFeature thisSideFeature;
            IAutoAcclimatizationFeature otherSideFeature;
            this.GetAAFeaturesForThisSideAndOtherSideIfCurrent(setFromSide, out thisSideFeature, out otherSideFeature);

            // Any value other than 1 selects start level Two, so 0 or 3 would also give Two.
            if (startLevel == 1)
            {
                thisSideFeature.SelectedStartLevel = AutoAcclimatizationStartLevel.One;
            }
            else
            {
                thisSideFeature.SelectedStartLevel = AutoAcclimatizationStartLevel.Two;
            }

            if (otherSideFeature != null)
            {
                // The other side follows only in a binaural fitting and only while it is in
                // StepLevelChange; this side is changed whatever its own state.
                if (otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.StepLevelChange)
                {
                    if (startLevel == 1)
                    {
                        otherSideFeature.SelectedStartLevel = AutoAcclimatizationStartLevel.One;
                    }
                    else
                    {
                        otherSideFeature.SelectedStartLevel = AutoAcclimatizationStartLevel.Two;
                    }
                    setSideForUndoTransaction = Side.Both;
                }
            }

            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(setSideForUndoTransaction, UITranslator.GetString(InspireStringKeys.EventTransaction_AutoAcclimatizationStartingLevel));

            UpdateUI();

            // The raw argument is tracked. Curve events are forced for every side of CurrentSide,
            // not only for the sides whose level changed.
            TrackData.TrackAutoAccStartSetting(startLevel);
            this.CurrentSide.DoForApplicableSides(s => this.GetInstrument(s).ForceModelCurvesChangedEvent());
        }

        public string RightPauseResumeButtonLabel
        {
            get { return this.GetPauseButtonLabelForSide(Side.Right); }
        }

        public string LeftPauseResumeButtonLabel
        {
            get { return this.GetPauseButtonLabelForSide(Side.Left); }
        }

        /// <summary>
        /// Returns Resume when paused, Pause when in progress, and empty otherwise or with no
        /// feature; GetPauseButtonTooltip follows the same rule for the tooltip text.
        /// </summary>
        private String GetPauseButtonLabelForSide(Side side)
        {
            var aaFeature = this.GetAAFeatureForSide(side);
            if (aaFeature != null)
            {
                if (aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused)
                {
                    return UITranslator.GetString(InspireStringKeys.ResumeWord);
                }
                else if (aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress)
                {
                    return UITranslator.GetString(InspireStringKeys.PauseWord);
                }
            }

            return string.Empty;
        }

        public string PauseButtonTooltipRight
        {
            get { return this.GetPauseButtonTooltip(Side.Right); }
        }

        public string PauseButtonTooltipLeft
        {
            get { return this.GetPauseButtonTooltip(Side.Left); }
        }

        private String GetPauseButtonTooltip(Side side)
        {
            var aaFeature = this.GetAAFeatureForSide(side);
            if (aaFeature != null)
            {
                if (aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused)
                {
                    return UITranslator.GetString(InspireStringKeys.TooltipResumeButton);
                }
                else if (aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress)
                {
                    return UITranslator.GetString(InspireStringKeys.TooltipPauseButton);
                }
            }

            return string.Empty;
        }

        private DelegateCommand _togglePauseRightCommand;

        public DelegateCommand TogglePauseRightCommand
        {
            get
            {
                // Enabled only when CurrentSide includes the right and its AA is InProgress or
                // Paused, the only states TogglePauseAA acts on.
                return _togglePauseRightCommand ?? (_togglePauseRightCommand = new DelegateCommand(
                    param =>
                    {
                        this.TogglePauseAA(Side.Right);
                    },
                    param =>
                    {
                        if (!CurrentSide.IsSideIncluded(Side.Right))
                        {
                            return false;
                        }

                        var aaFeature = this.GetAAFeatureForSide(Side.Right);
                        return aaFeature != null && (aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress ||
                                                        aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused);
                    }
                ));
            }
        }

        private DelegateCommand _togglePauseLeftCommand;

        public DelegateCommand TogglePauseLeftCommand
        {
            get
            {
                // Left counterpart of TogglePauseRightCommand, with the same enabling rule applied
                // to the left side.
                return _togglePauseLeftCommand ?? (_togglePauseLeftCommand = new DelegateCommand(
                    param =>
                    {
                        this.TogglePauseAA(Side.Left);
                    },
                    param =>
                    {
                        if (!CurrentSide.IsSideIncluded(Side.Left))
                        {
                            return false;
                        }

                        var aaFeature = this.GetAAFeatureForSide(Side.Left);
                        return aaFeature != null && (aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress ||
                                                     aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused);
                    }
                ));
            }
        }

        /// <summary>
        /// Toggles the pause state of AA, and is undoable. If pausing one side, we need to pause the other too.
        /// </summary>
        private void TogglePauseAA(Side setFromSide)
        {
            // The transaction begins with a null description and this side. The description chosen
            // below and the possibly widened side are passed only at End, which runs in finally so
            // the transaction closes even if a feature call throws. If this side is neither
            // InProgress nor Paused, nothing changes and End receives a null description.
            IAutoAcclimatizationFeature thisSideFeature;
            IAutoAcclimatizationFeature otherSideFeature;
            this.GetAAFeaturesForThisSideAndOtherSideIfCurrent(setFromSide, out thisSideFeature, out otherSideFeature);

            Side setSideForUndoTransaction = setFromSide;

            string undoDescription = null;
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(undoDescription, setSideForUndoTransaction);
            try
            {
                bool paused = false;
                bool resumed = false;
                if (thisSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress)
                {
                    //pause curr side
                    thisSideFeature.PauseAutoAcclimatization();
                    paused = true;
                    undoDescription = UITranslator.GetString(InspireStringKeys.EventTransaction_AutoAcclimatizationPause);
                }
                else if (thisSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused)
                {
                    //resume curr side
                    thisSideFeature.ResumeAutoAcclimatization();
                    resumed = true;
                    undoDescription = UITranslator.GetString(InspireStringKeys.EventTransaction_AutoAcclimatizationResume);
                }

                if (otherSideFeature != null)
                {
                    if (paused && otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress)
                    {
                        //pause the other too
                        otherSideFeature.PauseAutoAcclimatization();
                        setSideForUndoTransaction = Side.Both;
                    }
                    else if (resumed && otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused)
                    {
                        //resume the other too
                        otherSideFeature.ResumeAutoAcclimatization();
                        setSideForUndoTransaction = Side.Both;
                    }
                }
            }
            finally
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(setSideForUndoTransaction, undoDescription);
            }
            UpdateUI();
        }

        private DelegateCommand _resetRightCommand;

        public DelegateCommand ResetRightCommand
        {
            get
            {
                // Enabled under the same rule as the pause commands; ResetAA still asks for
                // confirmation before acting.
                return _resetRightCommand ?? (_resetRightCommand = new DelegateCommand(
                    param =>
                    {
                        this.ResetAA(Side.Right);
                    },
                    param =>
                    {
                        if (!CurrentSide.IsSideIncluded(Side.Right))
                        {
                            return false;
                        }

                        var aaFeature = this.GetAAFeatureForSide(Side.Right);
                        return aaFeature != null && (aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress ||
                                                        aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused);
                    }
                ));
            }
        }

        private DelegateCommand _resetLeftCommand;

        public DelegateCommand ResetLeftCommand
        {
            get
            {
                // Left counterpart of ResetRightCommand, enabled while the left AA is InProgress
                // or Paused.
                return _resetLeftCommand ?? (_resetLeftCommand = new DelegateCommand(
                    param =>
                    {
                        this.ResetAA(Side.Left);
                    },
                    param =>
                    {
                        if (!CurrentSide.IsSideIncluded(Side.Left))
                        {
                            return false;
                        }

                        var aaFeature = this.GetAAFeatureForSide(Side.Left);
                        return aaFeature != null && (aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress ||
                                                     aaFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused);
                    }
                ));
            }
        }

        /// <summary>
        /// The dialog comes first, so a cancel returns before any feature or transaction is
        /// touched.
        /// </summary>
        private void ResetAA(Side setFromSide)
        {
            string warning = UITranslator.GetString(InspireStringKeys.ResettingAAWillResetTheCurrentLevel);
            string caption = UITranslator.GetString(InspireStringKeys.ResetWord);

            var result = SimpleCustomWpfMessageBox.Show(warning, caption, MessageBoxButtons.OKCancel, CustomMessageBoxIcon.Question, "", null, false);

            if (result != DialogResult.OK.ToString()) { return; }

            IAutoAcclimatizationFeature thisSideFeature;
            IAutoAcclimatizationFeature otherSideFeature;
            this.GetAAFeaturesForThisSideAndOtherSideIfCurrent(setFromSide, out thisSideFeature, out otherSideFeature);

            Side setSideForUndoTransaction = setFromSide;

            // The undo side widens to Both only when the other side is active. Each side is then
            // reset only if it is InProgress or Paused, so an inactive side is left untouched even
            // inside a Both transaction.
            if (otherSideFeature != null)
            {
                if (otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress ||
                    otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused)
                {
                    //reset both sides
                    setSideForUndoTransaction = Side.Both;
                }
            }

            string undoDescription = UITranslator.GetString(InspireStringKeys.WarningMessageBox_EventTransaction_AutoAcclimatizationResetProgress);
            using (setSideForUndoTransaction.IsSingleSide() ? GetInstrument(setSideForUndoTransaction).CreateEventTransaction(undoDescription) : BinauralTransactionManager.CreateBinauralFittingDataTransaction(undoDescription))
            {
                if (thisSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress ||
                    thisSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused)
                {
                    thisSideFeature.ResetAutoAcclimatization();
                }

                if (otherSideFeature != null)
                {
                    if (otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress ||
                        otherSideFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused)
                    {
                        otherSideFeature.ResetAutoAcclimatization();
                    }
                }
            }

            // Curve events are forced after the transaction is closed, for each single side of
            // CurrentSide.
            foreach (var side in this.CurrentSide.GetSingleSideIterator())
            {
                this.GetInstrument(side).ForceModelCurvesChangedEvent();
            }

            UpdateUI();
        }

        /// <summary>
        /// Duration preview flag that is only stored and notified in this class.
        /// </summary>
        private bool _isDurationPreviewed;
        public bool IsDurationPreviewed
        {
            get { return _isDurationPreviewed; }
            set
            {
                _isDurationPreviewed = value;
                RaisePropertyChanged(() => IsDurationPreviewed);
            }
        }

        /// <summary>
        /// These flags are read live from the cached features and are false for a missing feature;
        /// the view sees new values only when UpdateUI or ToggleAA raises them.
        /// </summary>
        public bool RightAAIsOn { get { return RightAAFeature != null && RightAAFeature.IsAutoAcclimatizationOn; } }

        public bool LeftAAIsOn { get { return LeftAAFeature != null && LeftAAFeature.IsAutoAcclimatizationOn; } }

        /// <summary>
        /// StepLevelChange is the only state in which SetDurationOption acts. It is also the only
        /// state in which the experienced-level button is enabled while AA is on.
        /// </summary>
        public bool RightAAIsInSetup { get { return RightAAFeature != null && RightAAFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.StepLevelChange; } }

        public bool LeftAAIsInSetup { get { return LeftAAFeature != null && LeftAAFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.StepLevelChange; } }

        /// <summary>
        /// The in-progress buttons cover both InProgress and Paused, the same states accepted by
        /// the pause and reset commands.
        /// </summary>
        public bool ShowInProgressButtonsRight { get { return RightAAFeature != null && (RightAAFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress || RightAAFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused); } }

        public bool ShowInProgressButtonsLeft { get { return LeftAAFeature != null && (LeftAAFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress || LeftAAFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused); } }

        public string LeftAutoAccState { get { return this.GetStateString(Side.Left); } }

        public string RightAutoAccState { get { return this.GetStateString(Side.Right); } }

        /// <summary>
        /// Empty for a missing feature, otherwise the feature's translated state text.
        /// </summary>
        private String GetStateString(Side side)
        {
            var aaFeature = this.GetAAFeatureForSide(side);

            return aaFeature == null ? String.Empty : aaFeature.TranslatedCurrentAutoAcclimatizationState;
        }

        /// <summary>
        /// Each button is null-checked because a side outside SupportedSide has none.
        /// </summary>
        private void FireAAStartingLevelButtonPropertyChangedEvents()
        {
            if (AAVMLeft1 != null) { AAVMLeft1.FirePropertyChangedEvents(); }
            if (AAVMLeft2 != null) { AAVMLeft2.FirePropertyChangedEvents(); }
            if (AAVMRight1 != null) { AAVMRight1.FirePropertyChangedEvents(); }
            if (AAVMRight2 != null) { AAVMRight2.FirePropertyChangedEvents(); }
        }

        public String TimeRemainingInDaysRight
        {
            get
            {
                var aaFeature = this.GetAAFeatureForSide(Side.Right);
                // Empty for a missing feature; otherwise the controller's remaining days,
                // formatted by GetDaysRemainingString.
                return aaFeature == null ? String.Empty : this.GetDaysRemainingString(aaFeature.DurationController.TimeRemainingInDays);
            }
        }

        public String TimeRemainingInDaysLeft
        {
            get
            {
                var aaFeature = this.GetAAFeatureForSide(Side.Left);
                return aaFeature == null ? String.Empty : this.GetDaysRemainingString(aaFeature.DurationController.TimeRemainingInDays);
            }
        }

        /// <summary>
        /// Sync is offered only when both features exist, neither is Off, they are not both in
        /// StepLevelChange, both have equal selected durations and their remaining days differ.
        /// Example: the same duration with 12 and 15 days left gives true, while 15 and 15 gives
        /// false.
        /// </summary>
        public bool EnableSync
        {
            get
            {
                var aaFeatureLeft = this.GetAAFeatureForSide(Side.Left);
                if (aaFeatureLeft == null)
                {
                    return false;
                }
                if (aaFeatureLeft.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Off)
                {
                    return false;
                }

                var aaFeatureRight = this.GetAAFeatureForSide(Side.Right);
                if (aaFeatureRight == null)
                {
                    return false;
                }
                if (aaFeatureRight.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Off)
                {
                    return false;
                }

                if (aaFeatureRight.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.StepLevelChange &&
                    aaFeatureLeft.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.StepLevelChange)
                {
                    return false;
                }

                if (!aaFeatureLeft.DurationController.SelectedTotalDurationOption.Equals(aaFeatureRight.DurationController.SelectedTotalDurationOption))
                {
                    return false;
                }

                return aaFeatureLeft.DurationController.TimeRemainingInDays != aaFeatureRight.DurationController.TimeRemainingInDays;
            }
        }

        private DelegateCommand _syncWithLeftCommand;

        public DelegateCommand SyncWithLeftCommand
        {
            get
            {
                // Copies the left side's step counter, timestamp and paused flag onto the right
                // feature inside a right-side event transaction, then forces the right curves and
                // tracks the direction as true. Enabled when EnableSync holds and CurrentSide
                // includes the right.
                return _syncWithLeftCommand ?? (_syncWithLeftCommand = new DelegateCommand(
                    param =>
                    {
                        var sourceAAFeature = this.GetAAFeatureForSide(Side.Left);
                        if (sourceAAFeature == null)
                        {
                            return;
                        }

                        var targetAAFeature = this.GetAAFeatureForSide(Side.Right);
                        if (targetAAFeature == null)
                        {
                            return;
                        }

                        using (this.GetInstrument(Side.Right).CreateEventTransaction(UITranslator.GetString(InspireStringKeys.AutoAcclimatization_SyncAAProgressAndState)))
                        {
                            targetAAFeature.SyncProgressAndState(sourceAAFeature.GetStepCounter(), sourceAAFeature.GetTimeStamp(), sourceAAFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused);
                        }
                        this.GetInstrument(Side.Right).ForceModelCurvesChangedEvent();
                        TrackData.TrackAutoAccSync(true);
                    },
                    param =>
                    {
                        return EnableSync && CurrentSide.IsSideIncluded(Side.Right);
                    }
                ));
            }
        }

        private DelegateCommand _syncWithRightCommand;

        public DelegateCommand SyncWithRightCommand
        {
            get
            {
                // Reverse direction: sourceAAFeature is still the left feature, and it takes the
                // right side's step counter, timestamp and paused flag inside a left-side
                // transaction; tracked as false.
                return _syncWithRightCommand ?? (_syncWithRightCommand = new DelegateCommand(
                    param =>
                    {
                        var sourceAAFeature = this.GetAAFeatureForSide(Side.Left);
                        if (sourceAAFeature == null)
                        {
                            return;
                        }

                        var targetAAFeature = this.GetAAFeatureForSide(Side.Right);
                        if (targetAAFeature == null)
                        {
                            return;
                        }

                        using (this.GetInstrument(Side.Left).CreateEventTransaction(UITranslator.GetString(InspireStringKeys.AutoAcclimatization_SyncAAProgressAndState)))
                        {
                            sourceAAFeature.SyncProgressAndState(targetAAFeature.GetStepCounter(), targetAAFeature.GetTimeStamp(), targetAAFeature.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused);
                        }
                        this.GetInstrument(Side.Left).ForceModelCurvesChangedEvent();
                        TrackData.TrackAutoAccSync(false);
                    },
                    param =>
                    {
                        return  EnableSync && CurrentSide.IsSideIncluded(Side.Left);
                    }
                ));
            }
        }

        /// <summary>
        /// With the advanced feature on either side, indexes pass through and 5 becomes "T".
        /// Otherwise the index is reported one higher and 3 becomes "T", so index 1 is tracked as
        /// "2". Each "T" index equals TransitionLevel for the same case.
        /// </summary>
        private string GetDataTrackingValueFromIndex(int index)
        {
            if (this.Instruments.Either((fi, side) => fi.Instrument?.Definition.SupportsAudiologyFeature(AudiologyFeature.ExperienceLevelAutoAcclimatizationAdvanced) == true))
            {
                switch (index)
                {
                    case 5: // Location of Transition
                        return "T";
                    default:
                        return index.ToString(CultureInfo.InvariantCulture);
                }
            }
            else
            {
                switch (index)
                {
                    case 3: // Location of Transition
                        return "T";
                    default:
                        return (index + 1).ToString(CultureInfo.InvariantCulture);
                }
            }  
        }

        /// <summary>
        /// Exactly 1 uses the singular format key; 0, negative counts and counts above 1 use the
        /// plural key.
        /// </summary>
        private String GetDaysRemainingString(int days)
        {
            if (days == 1)
            {
                return String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.DayRemaining), days);
            }
            return String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.DaysRemaining), days);
        }

        /// <summary>
        /// The bound getters compute from the features on demand, so raising them here is how the
        /// view learns of a change; the start-level buttons are refreshed through their own method.
        /// Reading each command property also creates the command if it does not exist yet, before
        /// its CanExecuteChanged is fired.
        /// </summary>
        private void UpdateUI()
        {
            this.RaisePropertyChanged(() => this.RightAutoAccState);
            this.RaisePropertyChanged(() => this.LeftAutoAccState);
            this.RaisePropertyChanged(() => this.ShowInProgressButtonsRight);
            this.RaisePropertyChanged(() => this.ShowInProgressButtonsLeft);
            this.RaisePropertyChanged(() => this.RightAAIsOn);
            this.RaisePropertyChanged(() => this.LeftAAIsOn);
            this.RaisePropertyChanged(() => this.RightAAIsInSetup);
            this.RaisePropertyChanged(() => this.LeftAAIsInSetup);
            this.RaisePropertyChanged(() => this.RightPauseResumeButtonLabel);
            this.RaisePropertyChanged(() => this.LeftPauseResumeButtonLabel);
            this.RaisePropertyChanged(() => this.PauseButtonTooltipRight);
            this.RaisePropertyChanged(() => this.PauseButtonTooltipLeft);
            this.RaisePropertyChanged(() => this.RightStartLevelIsTwo);
            this.RaisePropertyChanged(() => this.LeftStartLevelIsTwo);
            this.RaisePropertyChanged(() => this.RightProgressDegrees);
            this.RaisePropertyChanged(() => this.LeftProgressDegrees);
            this.RaisePropertyChanged(() => this.TimeRemainingInDaysRight);
            this.RaisePropertyChanged(() => this.TimeRemainingInDaysLeft);
            this.RaisePropertyChanged(() => this.EnableSync);
            this.FireAAStartingLevelButtonPropertyChangedEvents();
            this.RaisePropertyChanged(() => this.DurationControllerRight);
            this.RaisePropertyChanged(() => this.DurationControllerLeft);
            this.RaisePropertyChanged(() => this.SelectedDurationIndexRight);
            this.RaisePropertyChanged(() => this.SelectedDurationIndexLeft);

            this.EnableAARightCommand.FireCanExecuteChanged();
            this.EnableAALeftCommand.FireCanExecuteChanged();
            this.ExpMgrButtonCommandRight.FireCanExecuteChanged();
            this.ExpMgrButtonCommandLeft.FireCanExecuteChanged();
            this.TogglePauseRightCommand.FireCanExecuteChanged();
            this.TogglePauseLeftCommand.FireCanExecuteChanged();
            this.ResetRightCommand.FireCanExecuteChanged();
            this.ResetLeftCommand.FireCanExecuteChanged();
            this.SyncWithLeftCommand.FireCanExecuteChanged();
            this.SyncWithRightCommand.FireCanExecuteChanged();
        }

        #endregion
    }
}
