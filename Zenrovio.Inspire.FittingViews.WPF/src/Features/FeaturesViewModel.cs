/*
 * Backs a WPF features screen that shows, for each ear, which acoustic conditions the instruments'
 * real-time data reports and how much gain each channel gives up for them. At construction the
 * outer view model builds a fixed list of acoustic signature view models. It pushes each incoming
 * real-time sample to them and to two animation helpers, and it rebuilds the adjustment view
 * models for the shared features and for each signature whenever the base class asks. Side, memory
 * and disconnect notifications from outside clear stale data and re-subscribe to the current
 * memories' Directionality adjustments, whose positions select the directional animation mode. A
 * popup name property selects which animation and channel bars appear in one of three mutually
 * exclusive popup places, while nested classes hold per-channel gain values and start and stop the
 * shared animations as ears become active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Controls.General.WPF.FeatureAnimations;
using DirectionalityMode = Zenrovio.Inspire.Controls.General.WPF.FeatureAnimations.DirectionalityMode;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.Features
{
    /// <summary>
    /// View Model that handles the Features view.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FeaturesViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// Compared with a sample's directionality weighting in IsDirectionalDetected. It is
        /// public, so the same cutoff can be read from outside the class.
        /// </summary>
        public const double RTD_DIRECTIONAL_THRESHOLD = 0.99;

        #region [ Construction ] ...
        /// <summary>
        /// InitializeAcousticSignatures runs only here, so the signature list and its channel
        /// layout stay fixed for the life of this view model. Later memory or side changes update
        /// the signatures but never rebuild the list.
        /// </summary>
        [ImportingConstructor]
        public FeaturesViewModel(Side realTimeSupportedSide, AFIViewModel afiViewModel, SelfCheckViewModel selfCheckViewModel, IFittingViewModelContext context)
            : base(context)
        {
            // _RealTimeSupportedSide is created by its field initializer, so it already exists
            // when this line sets its Side. Only IsRealTimeSupported reads it.
            _RealTimeSupportedSide.Side = realTimeSupportedSide;
            AFIViewModel = afiViewModel;
            SelfCheckViewModel = selfCheckViewModel;
            // Both display names come from whichever instrument GetACurrentFittingInstrument
            // returns. They are set once, and their properties raise no change notification.
            SceneAnalyzerName = GetACurrentFittingInstrument().Instrument.GetTranslatedSynonym(Synonyms.FeaturesSceneAnalyzerName);
            DirectionalSystemName = GetACurrentFittingInstrument().Instrument.GetTranslatedSynonym(Synonyms.DirectionalSystemName);
            InitializeAcousticSignatures();
        }
        #endregion




        #region [ AdjustmentFittingViewModel Members ] ...
        /// <summary>
        /// Gets the active instruments.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<IAudiologyInstrument> GetActiveInstruments()
        {
            // Right is yielded before left, so First() in RefreshAdjustmentViewModels picks the
            // right instrument whenever the right ear is included. The sequence is lazy and is
            // only evaluated when enumerated. A side that is not included yields nothing, and None
            // yields an empty sequence.
            var currentSide = new SideHelper(CurrentSide);
            if (currentSide.IsSideIncluded(Side.Right))
            {
                yield return _RightFI.Instrument;
            }
            if (currentSide.IsSideIncluded(Side.Left))
            {
                yield return _LeftFI.Instrument;
            }
        }

        /// <summary>
        /// Every property notification raised by this class or its base passes through here. The
        /// base call runs first, so listeners see CurrentSide change before the signature sides and
        /// the support flags that depend on it are recomputed.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // The comparison is an exact, case-sensitive string match against the property name.
            if (propertyName == "CurrentSide")
            {
                RefreshSideDependentProperties();
            }
        }

        protected override void SetInactive()
        {
            // Unsubscribes from the memory adjustments when the page is hidden. Without this,
            // position events would keep driving the animations of an inactive view.
            UpdateDirectionalityAnimation(false);
            base.SetInactive();
        }

        protected override void SetActive()
        {
            // The side-dependent properties must be refreshed before UpdateDirectionalityAnimation
            // runs, because it reads CurrentSide to choose the animation side.
            base.SetActive();
            // Refreshing pushes the side into every signature, and that can zero channel values
            // for an ear that is no longer shown.
            RefreshSideDependentProperties();
            UpdateDirectionalityAnimation(true);
            // This only ever starts animations and never stops one. A helper with neither side
            // active is left as it is.
            RefreshPanelAnimations();
        }

        /// <summary>
        /// Sends a start to the main animation of every helper that still has an active side: each
        /// acoustic signature plus the directional and speech helpers. Gain-adaptation animations
        /// are not restarted from here.
        /// </summary>
        private void RefreshPanelAnimations()
        {
            foreach (var acousticSignature in _AcousticSignatures)
            {
                acousticSignature.RefreshIsAnimating();
            }
            DirectionalityAnimationHelper.RefreshIsAnimating();
            SpeechAnimationHelper.RefreshIsAnimating();
        }
        #endregion

        #region [ Methods ] ...

        /// <summary>
        /// Method that should be call whenever the side changes.
        /// </summary>
        /// <param name="side">Side side</param>
        public void OnSideChanged(Side side)
        {
            // clear the current RTD depending
            if (side == Side.Right)
            {
                // Selecting Right alone drops the left ear's real-time state, including its
                // animation flags, so nothing stale stays on the hidden side.
                ClearCurrentRTD(Side.Left);
            }
            else if (side == Side.Left)
            {
                // Selecting Left alone drops the right ear's state the same way.
                ClearCurrentRTD(Side.Right);
            }
            // Both and None clear nothing, but the refresh and the animation update below run for
            // every value.
            RefreshSideDependentProperties();
            // UpdateDirectionalityAnimation chooses the animation side from CurrentSide, not from
            // the side argument.
            UpdateDirectionalityAnimation(true);
        }

        /// <summary>
        /// Method that should be call whenever the memory changes.
        /// </summary>
        public void OnMemoryChanged()
        {
            // Detaches from the previous memories' Directionality adjustments, attaches to the
            // current ones, and reads their positions at once, so the animation modes follow the
            // newly selected memory.
            UpdateDirectionalityAnimation(true);
        }

        /// <summary>
        /// Listens for live disconnect mode changes.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="inLiveDisconnectedMode"></param>
        public void OnLiveDisconnectedModeChanged(Side side, bool inLiveDisconnectedMode)
        {
            // Only entering disconnected mode clears data. Leaving it waits for fresh real-time
            // data to reactivate the display.
            if (inLiveDisconnectedMode)
            {
                // The side is passed through unchanged, so Both clears each ear and None clears
                // only the signatures' per-channel state.
                ClearCurrentRTD(side);
            }
        }

        /// <summary>
        /// Clears the current RT data.
        /// </summary>
        /// <param name="side">Side side</param>
        private void ClearCurrentRTD(Side side)
        {
            // Each signature clears only the ears named by side: both ears for Both, and neither
            // for None.
            foreach (var acousticSignature in _AcousticSignatures)
            {
                acousticSignature.ClearRealTimeData(side);
            }

            // Side.Both clears both ears. Any other value, such as None, clears the signatures but
            // leaves the animation helpers alone.
            if (side == Side.Right || side == Side.Both)
            {
                DirectionalityAnimationHelper.RightActive = false;
                SpeechAnimationHelper.RightActive = false;
            }
            if (side == Side.Left || side == Side.Both)
            {
                DirectionalityAnimationHelper.LeftActive = false;
                SpeechAnimationHelper.LeftActive = false;
            }
        }

        /// <summary>
        /// Only the directional helper tracks simulation. Turning a side's simulation on tries to
        /// start that side, while turning it off stops nothing by itself.
        /// </summary>
        public void SetIsSimulated(bool leftSimulated, bool rightSimulated)
        {
            DirectionalityAnimationHelper.LeftSideIsSimulated = leftSimulated;
            DirectionalityAnimationHelper.RightSideIsSimulated = rightSimulated;
        }

        /// <summary>
        /// Sets the latest real time data.
        /// </summary>
        /// <param name="side">The side the real time data was received from.</param>
        /// <param name="rtd">The received real time data.</param>
        public void SetLatestRealTime(Side side, IRealTimeData rtd)
        {
            if (rtd is ITatraRealTimeData)
            {
                // The cast follows the type test, so it always succeeds here.
                ITatraRealTimeData tatraRTD = (ITatraRealTimeData)rtd;

                // Only Tatra real-time data drives the animations. Any other IRealTimeData type is
                // ignored and leaves the previous state showing.
                SpeechAnimationHelper.SetSideActive(side, tatraRTD.IsSpeechDetected);
                // The weighting is reduced to yes or no against RTD_DIRECTIONAL_THRESHOLD.
                // SetSideActive acts only on Left or Right, so a sample reported for Both or None
                // changes neither helper.
                DirectionalityAnimationHelper.SetSideActive(side, IsDirectionalDetected(tatraRTD.DirectionalityWeighting));

                foreach (var acousticSignature in _AcousticSignatures)
                {
                    // Each signature applies its own detection delegate and gain array to the same
                    // sample.
                    acousticSignature.RefreshRealTimeData(side, tatraRTD);
                }
            }
        }

        /// <summary>
        /// Determines whether or not an adjustment exists given the name of the adjustment.
        /// </summary>
        /// <param name="adjustmentName"></param>
        /// <returns></returns>
        public bool GainReductionAdjustmentExists(string adjustmentName)
        {
            // The name match is exact and case-sensitive. Only the first matching signature is
            // considered.
            var acousticSignature = _AcousticSignatures.Find(asdc => asdc.GainReductionAdjustmentName.Equals(adjustmentName));
            // A name with no matching signature gives false. A signature without a gain reduction
            // view model, or whose active adjustment has no choices, also counts as absent.
            return acousticSignature != null && acousticSignature.HasAdjustmentChoices;
        }

        /// <summary>
        /// Is the directional system detected
        /// </summary>
        /// <param name="directionalityWeighting"></param>
        /// <returns></returns>
        private bool IsDirectionalDetected(double directionalityWeighting)
        {
            // A weighting of 0.99 or more counts as directional. Example: 0.99 is detected, and
            // 0.989 is not.
            return directionalityWeighting >= RTD_DIRECTIONAL_THRESHOLD;
        }

        /// <summary>
        /// Determines whether or not an expansion is detected.
        /// </summary>
        /// <param name="expansionActive"></param>
        /// <returns></returns>
        private bool IsQuietDetected(bool[] expansionActive)
        {
            // Returns true if any channel reports expansion. An empty array gives false.
            bool dectected = false;
            // The array is copied to a list only so that ForEach can be used, and the flag only
            // ever moves from false to true. A null array throws at ToList.
            expansionActive.ToList().ForEach(ea => 
            {
                if (ea)
                {
                    dectected = ea;
                }
            });
            return dectected;
        }

        /// <summary>
        /// Should the changes be applied to both sides.
        /// </summary>
        /// <returns></returns>
        protected override bool ShouldApplyChangesBinaurally()
        {
            // Both the base rule and the user's toggle must allow it. ApplyChangesBinaurally
            // starts as true.
            return base.ShouldApplyChangesBinaurally() && ApplyChangesBinaurally;
        }

        #endregion

        #region [ Properties ] ...

        /// <summary>
        /// Called when CurrentSide changes, on SetActive and from OnSideChanged. Signature sides
        /// are pushed first, which zeroes each channel's value for the ear being left. The support
        /// flags follow.
        /// </summary>
        private void RefreshSideDependentProperties()
        {
            RefreshAcousticSignatureSides();
            // True if any instrument on an included side has the dual-mic feature. Example: with
            // Both selected, a left ear that supports it and a right ear that does not gives true.
            // With no included side the sequence is empty and gives false. A change here also
            // rescales the wind signature's bars.
            IsDirectionalSupported = GetActiveInstruments().Any(ai => ai.Definition.SupportsCircuitFeature(CircuitFeatures.DualMicDirectional));
            // Unlike directional support, this checks only one current fitting instrument,
            // whichever side is active.
            IsSpeechSupported = GetACurrentFittingInstrument().Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TwoChEnvironmentDetection);
            // Reads PersonalizationAdjustment as RefreshAdjustmentViewModels last built it. Before
            // the first build the composite is null and the flag is false.
            RefreshIsPersonalizationSupported();
        }

        /// <summary>
        /// Set once in the constructor and exposed only for binding.
        /// </summary>
        public AFIViewModel AFIViewModel { get; private set; }

        public SelfCheckViewModel SelfCheckViewModel { get; private set; }

        /// <summary>
        /// Replaced on every RefreshAdjustmentViewModels call and null before the first one.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel FeedbackCancellationAdjustment { get; private set; }

        /// <summary>
        /// Each RefreshAdjustmentViewModel call receives the current composite, a factory and a
        /// lookup delegate, and its result replaces the property. Signatures are refreshed last,
        /// after all six shared composites are assigned and announced.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            // Throws if the current side includes neither ear, because First() needs at least one
            // active instrument.
            var instrument = GetActiveInstruments().First();
            // Translated labels come from the first active instrument, which is the right one
            // whenever the right ear is included.
            FeedbackCancellationAdjustment = RefreshAdjustmentViewModel(FeedbackCancellationAdjustment, new OptionAdjustmentViewModelFactory { AdjustmentName = instrument.GetTranslatedSynonym(Synonyms.NRFR) }, GetFeedbackCancellationAdjustment);
            DirectionalityAdjustment = RefreshAdjustmentViewModel(DirectionalityAdjustment, new OptionAdjustmentViewModelFactory { AdjustmentName = instrument.GetTranslatedSynonym(Synonyms.DirectionalSystemName) }, GetDirectionalityAdjustment);
            // The roll-off label comes from a UI string key, not from an instrument synonym.
            RollOffAdjustment = RefreshAdjustmentViewModel(RollOffAdjustment, new OptionAdjustmentViewModelFactory { AdjustmentName = UITranslator.GetString(InspireStringKeys.PrefUI_DisplayAndColors_lbl_LowFrequencyRolloffLevel) }, GetRollOffAdjustment);

            var factory = new TaperSortedOptionAdjustmentViewModelFactory(true);
            // The DSD switching thresholds are looked up on the instrument, not on the memory.
            DSDSwitchFrequencyAdjustment = RefreshAdjustmentViewModel(DSDSwitchFrequencyAdjustment, factory, side => GetInstrument(side).Instrument.Adjustments["DynDirSwitchingThresholds"]);
            // Switching speed and personalization are also read from the memory's parent
            // instrument, through the static lookups at the end of the class.
            DSDSwitchSpeedAdjustment = RefreshAdjustmentViewModel(DSDSwitchSpeedAdjustment, new OptionAdjustmentViewModelFactory(), GetDSDSwitchSpeedAdjustment);
            PersonalizationAdjustment = RefreshAdjustmentViewModel(PersonalizationAdjustment, new OptionAdjustmentViewModelFactory { AdjustmentName = UITranslator.GetString(InspireStringKeys.CommonAdj_Personalization) }, GetPersonalizationAdjustment);

            // The notifications follow all six assignments, so a handler reacting to the first one
            // can already read every new value.
            OnPropertyChanged("FeedbackCancellationAdjustment");
            OnPropertyChanged("DirectionalityAdjustment");
            OnPropertyChanged("RollOffAdjustment");
            OnPropertyChanged("DSDSwitchFrequencyAdjustment");
            OnPropertyChanged("DSDSwitchSpeedAdjustment");
            OnPropertyChanged("PersonalizationAdjustment");
            // IsRealTimeSupported is computed on each read, so this notification only asks
            // bindings to read it again.
            OnPropertyChanged("IsRealTimeSupported");
            foreach (var acousticSignature in _AcousticSignatures)
            {
                // Each signature rebuilds its own gain reduction and time-constant view models
                // against this parent, after the shared adjustments above.
                acousticSignature.RefreshAdjustmentContexts(this);
            }
        }

        /// <summary>
        /// With false the method only detaches, as SetInactive uses it. With true it detaches,
        /// attaches to each ear's current memory Directionality adjustment, and sets which side the
        /// directional animation shows.
        /// </summary>
        private void UpdateDirectionalityAnimation(bool listenToCurrent)
        {
            // Any earlier subscription is always removed first. Repeated calls, on each memory or
            // side change, then never stack up handlers on old memories.
            if (_leftDirectionalityMemoryAdjustment != null)
            {
                _leftDirectionalityMemoryAdjustment.PositionChangeAttempted -= LeftDirectionalityPositionChanged;
                // The position handlers check these fields, so once they are null the handlers do
                // nothing even if invoked.
                _leftDirectionalityMemoryAdjustment = null;
            }
            if (_rightDirectionalityMemoryAdjustment != null)
            {
                _rightDirectionalityMemoryAdjustment.PositionChangeAttempted -= RightDirectionalityPositionChanged;
                _rightDirectionalityMemoryAdjustment = null;
            }
            if (listenToCurrent)
            {
                bool hasLeftAdjustment = false;
                bool hasRightAdjustment = false;
                // A missing fitting instrument or current memory for an ear leaves that ear
                // without an adjustment, so hasLeftAdjustment stays false.
                if (_LeftFI != null && _LeftFI.CurrentMemory != null)
                {
                    // A null result is treated as no left Directionality adjustment. The field is
                    // then left null, and no handler is attached.
                    _leftDirectionalityMemoryAdjustment = _LeftFI.CurrentMemory.Adjustments["Directionality"];
                    if (_leftDirectionalityMemoryAdjustment != null)
                    {
                        hasLeftAdjustment = true;
                        _leftDirectionalityMemoryAdjustment.PositionChangeAttempted += LeftDirectionalityPositionChanged;
                        // Invoked once right away so the animation reflects the current position
                        // without waiting for a change.
                        LeftDirectionalityPositionChanged(this, null);
                    }
                }
                if (_RightFI != null && _RightFI.CurrentMemory != null)
                {
                    _rightDirectionalityMemoryAdjustment = _RightFI.CurrentMemory.Adjustments["Directionality"];
                    if (_rightDirectionalityMemoryAdjustment != null)
                    {
                        hasRightAdjustment = true;
                        _rightDirectionalityMemoryAdjustment.PositionChangeAttempted += RightDirectionalityPositionChanged;
                        // The right ear gets the same immediate read, so its animation mode
                        // matches the current position at once.
                        RightDirectionalityPositionChanged(this, null);
                    }
                }
                // Narrows the animation side to the ears that actually have a Directionality
                // adjustment. Example: with Both selected, and only the right ear having one, the
                // animation uses Right; if neither ear has one, it uses None.
                Side animationSide = CurrentSide;
                if (animationSide == Side.Both && !hasLeftAdjustment)
                {
                    animationSide = Side.Right;
                }
                // The checks run in sequence on the updated value. Example: Both with neither
                // adjustment becomes Right at the first step, skips the Left and second Both
                // checks, and becomes None at the last step.
                if (animationSide == Side.Left && !hasLeftAdjustment)
                {
                    animationSide = Side.None;
                }
                if (animationSide == Side.Both && !hasRightAdjustment)
                {
                    animationSide = Side.Left;
                }
                if (animationSide == Side.Right && !hasRightAdjustment)
                {
                    animationSide = Side.None;
                }
                // The helper passes a changed side into both directional animations and ignores an
                // unchanged one.
                DirectionalityAnimationHelper.CurrentSide = animationSide;
            }
        }

        /// <summary>
        /// The event arguments are ignored, and the adjustment's current Position is read instead.
        /// That lets UpdateDirectionalityAnimation call this directly with null arguments.
        /// </summary>
        private void LeftDirectionalityPositionChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (_leftDirectionalityMemoryAdjustment != null)
            {
                SetDirectionalityAnimationPosition(Side.Left, _leftDirectionalityMemoryAdjustment.Position);
            }
        }

        /// <summary>
        /// Mirror of the left handler for the right ear's adjustment.
        /// </summary>
        private void RightDirectionalityPositionChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (_rightDirectionalityMemoryAdjustment != null)
            {
                SetDirectionalityAnimationPosition(Side.Right, _rightDirectionalityMemoryAdjustment.Position);
            }
        }

        /// <summary>
        /// Example: position 2 on the left gives Directional, and the helper's
        /// LeftDirectionalityMode setter then tries to start the left side. A side of Both or None
        /// sets no mode at all.
        /// </summary>
        private void SetDirectionalityAnimationPosition(Side side, int position)
        {
            DirectionalityMode mode = DirectionalityMode.Omni;
            // Positions outside 0 to 2 fall back to Omni.
            switch (position)
            {
                case 0: mode = DirectionalityMode.Omni; break;
                case 1: mode = DirectionalityMode.Dynamic; break;
                case 2: mode = DirectionalityMode.Directional; break;
            }
            if (side == Side.Left)
            {
                DirectionalityAnimationHelper.LeftDirectionalityMode = mode;
            }
            else if (side == Side.Right)
            {
                DirectionalityAnimationHelper.RightDirectionalityMode = mode;
            }
        }

        /// <summary>
        /// Assigned only in the constructor, so it never needs a change notification.
        /// </summary>
        public string SceneAnalyzerName { get; private set; }

        public string DirectionalSystemName { get; private set; }

        /// <summary>
        /// Gets or sets the ApplyChangesBinaurall.
        /// </summary>
        public bool ApplyChangesBinaurally
        {
            get { return _ApplyChangesBinaurally; }
            set
            {
                // The value is stored either way, but listeners hear about it only when it
                // actually changes.
                bool changed = value != _ApplyChangesBinaurally;
                _ApplyChangesBinaurally = value;
                if (changed)
                {
                    OnPropertyChanged("ApplyChangesBinaurally");
                }
            }
        }
        private bool _ApplyChangesBinaurally = true;

        /// <summary>
        /// True when at least one ear in CurrentSide supports real-time data.
        /// </summary>
        public bool IsRealTimeSupported { get { return _RealTimeSupportedSide.GetIntersection(CurrentSide) != Side.None; } }
        /// <summary>
        /// Wraps the constructor's realTimeSupportedSide. Only its Side is set, and only in the
        /// constructor.
        /// </summary>
        private SideHelper _RealTimeSupportedSide = new SideHelper();

        /// <summary>
        /// Assigned from RefreshSideDependentProperties. Besides raising its notification, a real
        /// change resizes the wind noise signature's bar scale.
        /// </summary>
        public bool IsDirectionalSupported
        {
            get
            {
                return _IsDirectionalSupported;
            }
            set
            {
                bool changed = _IsDirectionalSupported != value;
                _IsDirectionalSupported = value;
                if (changed)
                {
                    // This looks up a hard-coded adjustment name. If that signature is not in the
                    // list, the maximum is left at its default.
                    var gainReductionAcousticSignature = _AcousticSignatures.Find(asdc => asdc.GainReductionAdjustmentName.Equals("WindNoiseGainReduction"));
                    if (gainReductionAcousticSignature != null)
                    {
                        // The wind-noise signature's channel bars are rescaled to a 40 maximum
                        // when a dual-mic directional system is present, and to 20 otherwise. This
                        // only runs when support actually changes, so the first false never
                        // touches the default 20.
                        gainReductionAcousticSignature.MaximumGainAdaptation = _IsDirectionalSupported ? 40 : 20;
                    }
                    OnPropertyChanged("IsDirectionalSupported");
                }
            }
        }
        /// <summary>
        /// Starts false, so the first true assignment counts as a change and raises the wind
        /// maximum to 40.
        /// </summary>
        private bool _IsDirectionalSupported;

        /// <summary>
        /// These composites are replaced on every RefreshAdjustmentViewModels call and are null
        /// before the first one. Their setters raise nothing, and the refresh method raises their
        /// notifications.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel DirectionalityAdjustment { get; private set; }

        public BinauralOptionAdjustmentCompositeViewModel RollOffAdjustment { get; private set; }

        /// <summary>
        /// Built with a taper-sorted factory, and read from the instrument rather than from the
        /// memory.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel DSDSwitchFrequencyAdjustment { get; private set; }

        public BinauralOptionAdjustmentCompositeViewModel DSDSwitchSpeedAdjustment { get; private set; }

        public BinauralOptionAdjustmentCompositeViewModel PersonalizationAdjustment { get; private set; }

        /// <summary>
        /// Example: a null frequency composite and a speed composite whose active adjustment has
        /// choices gives true.
        /// </summary>
        public bool HasDirectionalSwitchingOrTimeConstantChoices
        {
            // This expression groups as (A and B) or (C and D). Each adjustment's ActiveAdjustment
            // is only dereferenced when that adjustment is non-null.
            get { return DSDSwitchFrequencyAdjustment != null && DSDSwitchFrequencyAdjustment.ActiveAdjustment.AvailableChoices != null || DSDSwitchSpeedAdjustment != null && DSDSwitchSpeedAdjustment.ActiveAdjustment.AvailableChoices != null; }
        }

        /// <summary>
        /// Plain auto-property. RefreshSideDependentProperties assigns it, and the assignment
        /// raises no change notification.
        /// </summary>
        public bool IsSpeechSupported { get; set; }

        /// <summary>
        /// Selection flag for binding. It notifies only when the value actually changes.
        /// </summary>
        public bool IsSpeechSelected
        {
            get { return _IsSpeechSelected; }
            set
            {
                if (_IsSpeechSelected != value)
                {
                    _IsSpeechSelected = value;
                    OnPropertyChanged("IsSpeechSelected");
                }
            }
        }
        private bool _IsSpeechSelected;

        public bool IsDirectionalActive { get; set; }

        /// <summary>
        /// Same pattern as IsSpeechSelected: it notifies only on a real change.
        /// </summary>
        public bool IsDirectionalSelected
        {
            get
            {
                return _isDirectionalSelected;
            }
            set
            {
                if (_isDirectionalSelected != value)
                {
                    _isDirectionalSelected = value;
                    OnPropertyChanged("IsDirectionalSelected");
                }
            }
        }
        private bool _isDirectionalSelected;
        #endregion

        #region [ Implementation ] ...
        /// <summary>
        /// The left current memory's Directionality adjustment that
        /// LeftDirectionalityPositionChanged is attached to, or null while detached. Only
        /// UpdateDirectionalityAnimation assigns these two fields.
        /// </summary>
        private IAdjustment _leftDirectionalityMemoryAdjustment;
        private IAdjustment _rightDirectionalityMemoryAdjustment;

        /// <summary>
        /// Stores the value without raising any change notification.
        /// </summary>
        public bool IsSpeechAcousticSignatureActive
        {
            get { return _IsSpeechAcousticSignatureActive; }
            set { _IsSpeechAcousticSignatureActive = value; }
        }
        private bool _IsSpeechAcousticSignatureActive;

        /// <summary>
        /// Notifies on every assignment, even when the value is unchanged. It is true only for
        /// signature popups and false for Directional and Speech.
        /// </summary>
        public bool CurrentShowGainAdaptationSliders
        {
            get { return _currentShowGainAdapatationSliders; }
            private set
            {
                _currentShowGainAdapatationSliders = value;
                OnPropertyChanged("CurrentShowGainAdaptationSliders");
            }
        }
        private bool _currentShowGainAdapatationSliders = false;

        /// <summary>
        /// Holds the animation object the popup shows: one helper's gain-adaptation animation, one
        /// signature's, or null once the popup name is emptied.
        /// </summary>
        public object CurrentGainAdaptationAnimation
        {
            get { return _currentGainAdaptationAnimation; }
            private set
            {
                _currentGainAdaptationAnimation = value;
                OnPropertyChanged("CurrentGainAdaptationAnimation");
            }
        }
        private object _currentGainAdaptationAnimation;


        public IEnumerable<ChannelGainAdaptation> CurrentChannelGainAdaptation
        {
            // The getter recomputes from CurrentGainAdaptationPopupName. The value stored by the
            // setter only triggers a change notification and is never read back.
            get { return GetChannelGainAdaptationByAdjustmentName(CurrentGainAdaptationPopupName); }
            private set
            {
                _currentChannelGainAdaptation = value;
                OnPropertyChanged("CurrentChannelGainAdaptation");
            }
        }
        private object _currentChannelGainAdaptation;


        /// <summary>
        /// Toggling the banner from true to false closes only the banner and leaves the panel flags
        /// as they are.
        /// </summary>
        public bool ShowGainAdaptationPopupInBanner
        {
            get { return _showGainAdaptationPopupInBanner; }
            // The banner popup and the two panel popups are mutually exclusive. Turning one on
            // switches the others off through their setters, and that does not loop back because
            // those setters only act on a change.
            set
            {
                if (_showGainAdaptationPopupInBanner != value)
                {
                    _showGainAdaptationPopupInBanner = value;
                    if (_showGainAdaptationPopupInBanner)
                    {
                        ShowGainAdaptationPopupInPanelLeft = false;
                        ShowGainAdaptationPopupInPanelRight = false;
                    }
                    OnPropertyChanged("ShowGainAdaptationPopupInBanner");
                }
            }
        }
        private bool _showGainAdaptationPopupInBanner;


        /// <summary>
        /// Also raises ShowingGainAdaptationInBottomPanel, which is derived from this flag and the
        /// right panel flag.
        /// </summary>
        public bool ShowGainAdaptationPopupInPanelLeft
        {
            get { return _showGainAdaptationPopupInPanelLeft; }
            set
            {
                if (_showGainAdaptationPopupInPanelLeft != value)
                {
                    _showGainAdaptationPopupInPanelLeft = value;
                    if (_showGainAdaptationPopupInPanelLeft)
                    {
                        ShowGainAdaptationPopupInBanner = false;
                        ShowGainAdaptationPopupInPanelRight = false;
                    }
                    OnPropertyChanged("ShowGainAdaptationPopupInPanelLeft");
                    // Raised after the other flags are cleared, so the derived value already
                    // reflects the final state.
                    OnPropertyChanged("ShowingGainAdaptationInBottomPanel");
                }
            }
        }
        private bool _showGainAdaptationPopupInPanelLeft = false;

        public bool ShowGainAdaptationPopupInPanelRight
        {
            get { return _showGainAdaptationPopupInPanelRight; }
            set
            {
                if (_showGainAdaptationPopupInPanelRight != value)
                {
                    _showGainAdaptationPopupInPanelRight = value;
                    if (_showGainAdaptationPopupInPanelRight)
                    {
                        ShowGainAdaptationPopupInBanner = false;
                        ShowGainAdaptationPopupInPanelLeft = false;
                    }

                    OnPropertyChanged("ShowGainAdaptationPopupInPanelRight");
                    OnPropertyChanged("ShowingGainAdaptationInBottomPanel");
                }
            }
        }

        private bool _showGainAdaptationPopupInPanelRight = false;

        /// <summary>
        /// Reads the backing fields directly. Example: left panel open and right closed gives true,
        /// and the banner flag plays no part. When the banner opens, the panel setters it calls
        /// raise this notification.
        /// </summary>
        public bool ShowingGainAdaptationInBottomPanel
        {
            get { return (_showGainAdaptationPopupInPanelLeft || _showGainAdaptationPopupInPanelRight); }
        }

        /// <summary>
        /// Stores the value without raising a change notification.
        /// </summary>
        public bool ShowGainAdaptationPopupOnLeftSideDefault
        {
            get { return _showGainAdaptationPopupOnLeftSideDefault; }
            set
            {
                if (_showGainAdaptationPopupOnLeftSideDefault != value)
                {
                    _showGainAdaptationPopupOnLeftSideDefault = value;
                }
            }
        }
        private bool _showGainAdaptationPopupOnLeftSideDefault = false;

        /// <summary>
        /// Setting a name selects the animation, whether sliders show, and which channel list is
        /// bound. Setting it to empty clears these and closes all popup places. A non-empty name
        /// never opens a popup place itself, because the Show flags are set separately.
        /// </summary>
        public string CurrentGainAdaptationPopupName
        {
            get { return _currentGainAdaptationPopupName; }
            set
            {
                if (_currentGainAdaptationPopupName != value)
                {
                    _currentGainAdaptationPopupName = value;
                    // Every change is reported to DataTracking before the display is updated,
                    // including a change back to empty.
                    DataTracking.TrackData.FeaturesScreenGainAdaptationPopupNameChanged(_currentGainAdaptationPopupName);
                    // An empty name closes every popup and drops the animation. Null is not
                    // treated as empty.
                    if (_currentGainAdaptationPopupName == string.Empty)
                    {
                        CurrentGainAdaptationAnimation = null;
                        // Setting null only raises the notification. The getter recomputes from
                        // the now empty name, and no signature has an empty adjustment name, so
                        // the lookup yields null.
                        CurrentChannelGainAdaptation = null;

                        ShowGainAdaptationPopupInPanelLeft = false;
                        ShowGainAdaptationPopupInPanelRight = false;
                        ShowGainAdaptationPopupInBanner = false;
                    }
                    else
                    {
                        // "Directional" and "Speech" are reserved popup names. Every other name
                        // must match a signature's GainReductionAdjustmentName, or the lookup
                        // returns null and the next lines throw.
                        if (_currentGainAdaptationPopupName == "Directional")
                        {
                            CurrentShowGainAdaptationSliders = false;
                            // Reading DirectionalGainAdaptionAnimation creates the directional
                            // helper's gain-adaptation animation on first use, and that creation
                            // tries to start both of its sides.
                            CurrentGainAdaptationAnimation = DirectionalGainAdaptionAnimation;
                        }
                        else if (_currentGainAdaptationPopupName == "Speech")
                        {
                            CurrentShowGainAdaptationSliders = false;
                            // Neither reserved branch assigns CurrentChannelGainAdaptation. No
                            // signature uses Directional or Speech as its adjustment name, so the
                            // getter returns null for both.
                            CurrentGainAdaptationAnimation = SpeechGainAdaptionAnimation;
                        }
                        else
                        {
                            // Same lookup as GetChannelGainAdaptationByAdjustmentName: the first
                            // signature whose name matches exactly.
                            var acousticSignaturePopup = _AcousticSignatures.Find(asdc => asdc.GainReductionAdjustmentName.Equals(_currentGainAdaptationPopupName));
                            CurrentShowGainAdaptationSliders = true;
                            CurrentGainAdaptationAnimation = acousticSignaturePopup.GainAdaptionAnimation;
                            // Assigning raises the notification, and bindings then read the
                            // getter, which finds the same signature by name.
                            CurrentChannelGainAdaptation = acousticSignaturePopup.GainAdaptationPerChannel;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Starts empty, so assigning empty first is not a change and triggers neither tracking nor
        /// clearing.
        /// </summary>
        private string _currentGainAdaptationPopupName = string.Empty;


        /// <summary>
        /// Computed on each read with no notification of its own. It is true if any of the three
        /// popup places is open.
        /// </summary>
        public bool HasPopupOpen 
        { 
            get
            {
                return ShowGainAdaptationPopupInBanner || ShowGainAdaptationPopupInPanelLeft || ShowGainAdaptationPopupInPanelRight;
            }
        }

        public void CloseCurrentPopup()
        {
            // Clearing the banner first has no side effect, because its setter closes the panels
            // only when turning on.
            ShowGainAdaptationPopupInBanner = false;
            ShowGainAdaptationPopupInPanelLeft = false;
            ShowGainAdaptationPopupInPanelRight = false;
            // The flags are cleared before the name is reset. The name setter clears them again
            // only if the name actually changes.
            CurrentGainAdaptationPopupName = string.Empty;
        }

        /// <summary>
        /// Both properties read through the lazy helper, so the first read of either creates it.
        /// </summary>
        public object DirectionalAnimation { get { return DirectionalityAnimationHelper.Animation; } }
        public object DirectionalGainAdaptionAnimation { get { return DirectionalityAnimationHelper.GainAdaptionAnimation; } }
        /// <summary>
        /// Created on first read and kept for the life of the view model. Every side, mode and
        /// simulation change goes through this single instance.
        /// </summary>
        private DirectionalFeatureAnimationHelper _directionalityAnimationHelper;
        private DirectionalFeatureAnimationHelper DirectionalityAnimationHelper
        {
            get
            {
                if (_directionalityAnimationHelper == null)
                {
                    _directionalityAnimationHelper = new DirectionalFeatureAnimationHelper();
                    _directionalityAnimationHelper.AnimationType = typeof(DirectionalAnimation);
                }
                return _directionalityAnimationHelper;
            }
        }

        /// <summary>
        /// Reading either speech property creates the helper, and reading the gain-adaptation one
        /// also creates that animation.
        /// </summary>
        public object SpeechAnimation { get { return SpeechAnimationHelper.Animation; } }
        public object SpeechGainAdaptionAnimation { get { return SpeechAnimationHelper.GainAdaptionAnimation; } }
        private FeatureAnimationHelper _speechAnimationHelper;
        /// <summary>
        /// The generic helper builds its animations by reflection from AnimationType, set here to
        /// SpeechAnimation on first use.
        /// </summary>
        private FeatureAnimationHelper SpeechAnimationHelper
        {
            get
            {
                if (_speechAnimationHelper == null)
                {
                    _speechAnimationHelper = new FeatureAnimationHelper();
                    _speechAnimationHelper.AnimationType = typeof(SpeechAnimation);
                }
                return _speechAnimationHelper;
            }
        }

        /// <summary>
        /// Raises its notification only when the value actually changes.
        /// </summary>
        public bool IsPersonalizationSupported
        {
            get { return _IsPersonalizationSupported; }
            set
            {
                bool changed = _IsPersonalizationSupported != value;
                _IsPersonalizationSupported = value;
                if (changed)
                {
                    OnPropertyChanged("IsPersonalizationSupported");
                }
            }
        }
        private bool _IsPersonalizationSupported;

        /// <summary>
        /// Supported means the personalization composite exists and has an active adjustment. Only
        /// RefreshSideDependentProperties calls this, so a rebuild by RefreshAdjustmentViewModels
        /// is reflected at the next side refresh.
        /// </summary>
        private void RefreshIsPersonalizationSupported()
        {
            if (PersonalizationAdjustment != null)
            {
                IsPersonalizationSupported = PersonalizationAdjustment.ActiveAdjustment != null;
            }
            else
            {
                IsPersonalizationSupported = false;
            }
        }

        /// <summary>
        /// Each icon is a separate SpeechInNoiseAnimation instance, and the same list object is
        /// returned on every read.
        /// </summary>
        public IEnumerable<object> PersonalizationIcons
        {
            get
            {
                if (_personalizationIcons == null)
                {
                    _personalizationIcons = new List<object>();
                    // Five fixed icons are created once and reused for every later read.
                    for (int i = 0; i < 5; i++)
                    {
                        _personalizationIcons.Add(new SpeechInNoiseAnimation());
                    }
                }
                return _personalizationIcons;
            }
        }
        private List<object> _personalizationIcons;
        
        /// <summary>
        /// Exposes the same signatures in the same order as the private list.
        /// </summary>
        public IEnumerable<AcousticSignatureViewModel> AcousticSignatures
        {
            get
            {
                return _AcousticSignatures.Cast<AcousticSignatureViewModel>();
            }
        }
        /// <summary>
        /// InitializeAcousticSignatures fixes the order, and every Find by adjustment name returns
        /// the first match in that order.
        /// </summary>
        private List<AcousticSignatureViewModel> _AcousticSignatures = new List<AcousticSignatureViewModel>();


        /// <summary>
        /// Setting a signature's side also zeroes, in each of its channels, the value for the ear
        /// being replaced.
        /// </summary>
        private void RefreshAcousticSignatureSides()
        {
            foreach (var acousticSignature in AcousticSignatures)
            {
                acousticSignature.CurrentSide = this.CurrentSide;
            }
        }

        /// <summary>
        /// Always produces exactly five signatures: three fixed ones, then one of two pairs.
        /// </summary>
        private void InitializeAcousticSignatures()
        {
            // The channel layout comes from one current fitting instrument's memory and is shared
            // by every signature on both ears.
            var currentMemory = GetACurrentFittingInstrument().CurrentMemory;
            // Every signature receives the same Channels object, and each builds its own
            // ChannelGainAdaptation list from it on first use.
            var channels = currentMemory.Channels;
            // The first three signatures are always present. The order of the list is the order of
            // the display and of the lookups.
            _AcousticSignatures.Add(new AcousticSignatureViewModel
            {
                Name = UITranslator.GetString(InspireStringKeys.FitFeat_AcSignature_QuietName),
                IsAcousticSignatureActive = rtd => rtd.IsExpansionActive.Any(isActive => isActive),
                GetGainAdaptation = rtd => rtd.ExpansionGainPerChannel,
                AnimationType = typeof(QuietAnimation),
                GainReductionAdjustmentName = "QuietGainReduction",
                TimeConstantsAdjustmentName = "CompressionExpansionTransition",
                Channels = channels,
            });
            // Only the display name depends on the instrument feature. Detection, animation and
            // adjustment names are the same in both cases.
            _AcousticSignatures.Add(new AcousticSignatureViewModel
            {
                Name = currentMemory.ParentInstrument.Has(AudiologyFeature.V2000AECSupport) ? UITranslator.GetString(InspireStringKeys.FitFeat_AcSignature_FeedbackManagementName) : UITranslator.GetString(InspireStringKeys.FitFeat_AcSignature_MechanicalName),
                IsAcousticSignatureActive = rtd => rtd.IsMachineNoiseDetected,
                GetGainAdaptation = rtd => rtd.AdaptationGainPerChannel,
                AnimationType = typeof(MechanicalAnimation),
                GainReductionAdjustmentName = "MachineNoiseGainReduction",
                TimeConstantsAdjustmentName = "MachineNoiseAttackRelease",
                Channels = channels,
            });
            // Wind is the signature that IsDirectionalSupported finds by this adjustment name to
            // rescale its bars.
            _AcousticSignatures.Add(new AcousticSignatureViewModel
            {
                Name = UITranslator.GetString(InspireStringKeys.FitFeat_AcSignature_WindName),
                IsAcousticSignatureActive = rtd => rtd.IsWindNoiseDetected,
                GetGainAdaptation = rtd => rtd.AdaptationGainPerChannel,
                AnimationType = typeof(WindAnimation),
                GainReductionAdjustmentName = "WindNoiseGainReduction",
                TimeConstantsAdjustmentName = "WindNoiseAttackRelease",
                Channels = channels,
            });
            
            // Whether the current memory has SingleMicNoiseReduction decides between the
            // speech-in-noise and noise pair and the TVCC and SMNR pair.
            if (currentMemory.Adjustments["SingleMicNoiseReduction"] == null)
            {
                // Speech in noise and noise each have their own detection flag, animation and
                // adjustment names.
                _AcousticSignatures.Add(new AcousticSignatureViewModel
                {
                    Name = UITranslator.GetString(InspireStringKeys.CommonAdj_SpeechInNoise),
                    IsAcousticSignatureActive = rtd => rtd.IsSpeechInNoiseDetected,
                    GetGainAdaptation = rtd => rtd.AdaptationGainPerChannel,
                    AnimationType = typeof(SpeechInNoiseAnimation),
                    GainReductionAdjustmentName = "OtherSpeechGainReduction",
                    TimeConstantsAdjustmentName = "OtherSpeechAttackRelease",
                    Channels = channels,
                });
                _AcousticSignatures.Add(new AcousticSignatureViewModel
                {
                    Name = UITranslator.GetString(InspireStringKeys.FitFeat_AcSignature_NoiseName),
                    IsAcousticSignatureActive = rtd => rtd.IsNoiseOnlyDetected,
                    GetGainAdaptation = rtd => rtd.AdaptationGainPerChannel,
                    AnimationType = typeof(NoiseAnimation),
                    GainReductionAdjustmentName = "NoiseOnlyGainReduction",
                    TimeConstantsAdjustmentName = "NoiseOnlyAttackRelease",
                    Channels = channels,
                });
            }
            else
            {
                // This signature is active when either speech in noise or noise only is detected.
                // The time-constant lookups for this pair use the literal name "None".
                _AcousticSignatures.Add(new AcousticSignatureViewModel
                {
                    Name = "!TVCC",
                    IsAcousticSignatureActive = rtd => rtd.IsSpeechInNoiseDetected || rtd.IsNoiseOnlyDetected,
                    GetGainAdaptation = rtd => rtd.AdaptationGainPerChannel,
                    AnimationType = typeof(SpeechInNoiseAnimation),
                    GainReductionAdjustmentName = "HIATVCCNoiseManagement",
                    TimeConstantsAdjustmentName = "None",
                    Channels = channels,
                });
                // The detection delegate always returns false, so real-time data never marks this
                // signature active and never writes its bars.
                _AcousticSignatures.Add(new AcousticSignatureViewModel
                {
                    Name = "!SMNR",
                    IsAcousticSignatureActive = rtd => false,
                    GetGainAdaptation = rtd => rtd.AdaptationGainPerChannel,
                    AnimationType = typeof(NoiseAnimation),
                    GainReductionAdjustmentName = "SingleMicNoiseReduction",
                    TimeConstantsAdjustmentName = "None",
                    Channels = channels,
                });
            }
        }

        /// <summary>
        /// Returns the signature's list object itself, so a holder sees later real-time writes to
        /// its items. The result is null for an unknown name, and also for Directional or Speech.
        /// </summary>
        public IEnumerable<ChannelGainAdaptation> GetChannelGainAdaptationByAdjustmentName(string adjustmentName)
        {
            var acousticSignaturePopup = _AcousticSignatures.Find(asdc => asdc.GainReductionAdjustmentName.Equals(adjustmentName));
            if (acousticSignaturePopup != null)
            {
                return acousticSignaturePopup.GainAdaptationPerChannel;
            }
            return null;
        }
        #endregion

        #region [ AcousticSignature Class ] ...
        /// <summary>
        /// One entry of the features screen for a single acoustic condition. The parent sets its
        /// delegates and names once, pushes side changes and real-time samples into it, and
        /// rebuilds its two adjustment view models. It keeps per-ear active flags, a per-channel
        /// list built on first use, and its own animation helper.
        /// </summary>
        public class AcousticSignatureViewModel : INotifyPropertyChanged
        {
            /// <summary>
            /// Decides from one sample whether this condition is detected on the sample's ear.
            /// </summary>
            internal Func<ITatraRealTimeData, bool> IsAcousticSignatureActive { get; set; }
            /// <summary>
            /// Picks this condition's per-channel gain array from one sample. Its length must cover
            /// the channel count.
            /// </summary>
            internal Func<ITatraRealTimeData, double[]> GetGainAdaptation { get; set; }
            /// <summary>
            /// Passed to the animation helper when the helper is created. Changing it later does
            /// not reach an existing helper.
            /// </summary>
            internal Type AnimationType { get; set; }
            /// <summary>
            /// Key for every lookup by name in the parent, including the popup name and the wind
            /// rescale. It is readable publicly but settable only within the assembly.
            /// </summary>
            public string GainReductionAdjustmentName { get; internal set; }
            internal string TimeConstantsAdjustmentName { get; set; }
            /// <summary>
            /// Scale for the channel bars. DisplayLeftGain and DisplayRightGain divide by it.
            /// </summary>
            internal double MaximumGainAdaptation
            {
                get { return _maximumGainAdaptation; }
                set
                {
                    if (_maximumGainAdaptation != value)
                    {
                        _maximumGainAdaptation = value;
                        // Channels built later pick up the new maximum in BuildEmptyAdaptation, so
                        // only channels that already exist need updating here.
                        if (_gainAdaptationPerChannel != null)
                        {
                            foreach (ChannelGainAdaptation channelGainAdaptation in _gainAdaptationPerChannel)
                            {
                                channelGainAdaptation.MaxAdaptation = _maximumGainAdaptation;
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Matches the ChannelGainAdaptation default of 20.0, so a newly built channel and its
            /// signature agree.
            /// </summary>
            private double _maximumGainAdaptation = 20;

            internal void RefreshAdjustmentContexts(FeaturesViewModel parentContext)
            {
                // The label joins the signature name and a translated suffix with a single space,
                // in the same format as ToolTipName.
                var adjustmentName = string.Format(CultureInfo.CurrentCulture, "{0} {1}", Name, UITranslator.GetString(InspireStringKeys.FitFeat_AcSignature_Adjustment));
                // The gain reduction is looked up per memory, while the time constants below are
                // looked up per instrument.
                GainReductionAdjustment = parentContext.RefreshAdjustmentViewModel(GainReductionAdjustment, new OptionAdjustmentViewModelFactory { AdjustmentName = adjustmentName, ChoiceToolTipSource = ToolTipSource.Default }, mem => mem.Adjustments[GainReductionAdjustmentName]);
                // These notifications are raised here because the two properties' own setters
                // raise none.
                OnPropertyChanged("GainReductionAdjustment");

                TimeConstantsAdjustment = parentContext.RefreshAdjustmentViewModel(TimeConstantsAdjustment, new OptionAdjustmentViewModelFactory(), mem => mem.ParentInstrument.Adjustments[TimeConstantsAdjustmentName]);
                OnPropertyChanged("TimeConstantsAdjustment");   
            }

            /// <summary>
            /// Acts only when the value differs. Each channel then zeroes its value for the ear it
            /// is leaving.
            /// </summary>
            public Side CurrentSide
            {
                get { return _currentSide; }
                set
                {
                    if (_currentSide != value)
                    {
                        _currentSide = value;

                        // Reading GainAdaptationPerChannel here builds the channel list on first
                        // use from Channels, so Channels must already be assigned.
                        foreach (ChannelGainAdaptation channel in this.GainAdaptationPerChannel)
                        {
                            channel.CurrentSide = _currentSide;
                        }
                    }
                }
            }
            /// <summary>
            /// Starts as None, so the parent's first push of a real side always counts as a change
            /// and builds the channel list.
            /// </summary>
            private Side _currentSide = Side.None;

            public string Name { get; set; }

            public string ToolTipName
            {
                get
                {
                    return string.Format(CultureInfo.CurrentCulture, "{0} {1}", Name, UITranslator.GetString(InspireStringKeys.FitFeat_AcSignature_Adjustment));
                }
            }
            /// <summary>
            /// The translated format string receives the name as its only argument.
            /// </summary>
            public string TimeConstantsToolTip
            {
                get
                {
                    return string.Format(CultureInfo.CurrentCulture,
                        UITranslator.GetString(InspireStringKeys.FeatureAdj_AcousticSignature_TimeConstant),
                        Name
                    );
                }
            }

            /// <summary>
            /// The parent's GainReductionAdjustmentExists relies on this check.
            /// </summary>
            public bool HasAdjustmentChoices
            {
                get
                {
                    if (GainReductionAdjustment == null)
                    {
                        return false;
                    }
                    // Throws if the composite exists but has no ActiveAdjustment.
                    return GainReductionAdjustment.ActiveAdjustment.AvailableChoices != null;
                }
            }

            /// <summary>
            /// Private, so only ClearRealTimeData and RefreshRealTimeData drive it. A change is
            /// forwarded to the animation helper, which starts or stops the shared animation. On
            /// false, every left channel value is zeroed.
            /// </summary>
            private bool LeftActive
            {
                get { return _leftActive; }
                set
                {
                    if (_leftActive != value)
                    {
                        _leftActive = value;
                        AnimationHelper.LeftActive = _leftActive;
	                    if (!_leftActive)
	                    {
							foreach (ChannelGainAdaptation channel in this.GainAdaptationPerChannel)
							{
								channel.LeftGainAdaptation = 0;
							}
						}

                        // Active is derived from both flags, so each side raises the same
                        // notification.
                        OnPropertyChanged("Active");
                    }
                }
            }
            private bool _leftActive;

            /// <summary>
            /// Mirror of LeftActive for the right ear and its channel values.
            /// </summary>
            private bool RightActive
            {
                get { return _rightActive; }
                set
                {
                    if (_rightActive != value)
                    {
                        _rightActive = value;                        
                        AnimationHelper.RightActive = _rightActive;
						if (!_rightActive)
						{
							foreach (ChannelGainAdaptation channel in this.GainAdaptationPerChannel)
							{
								channel.RightGainAdaptation = 0;
							}
						}

                        OnPropertyChanged("Active");
                    }
                }
            }
            private bool _rightActive;

            /// <summary>
            /// True while either ear reports the condition. Example: left inactive and right active
            /// gives true.
            /// </summary>
            public bool Active { get { return LeftActive || RightActive; } }

            /// <summary>
            /// Notifies only on a real change.
            /// </summary>
            public bool IsSelected
            {
                get { return _isSelected; }
                set
                {
                    if (_isSelected != value)
                    {
                        _isSelected = value;
                        OnPropertyChanged("IsSelected");
                    }
                }
            }
            private bool _isSelected;

            /// <summary>
            /// Created on first use from AnimationType. The first read of Animation or
            /// GainAdaptionAnimation from a binding can create it before any side becomes active.
            /// </summary>
            private FeatureAnimationHelper AnimationHelper
            {
                get
                {
                    if (_animationHelper == null)
                    {
                        _animationHelper = new FeatureAnimationHelper();
                        _animationHelper.AnimationType = AnimationType;
                    }
                    return _animationHelper;
                }
            }
            private FeatureAnimationHelper _animationHelper;

            /// <summary>
            /// Forwards to the helper, which restarts only the main animation and only if a side is
            /// active.
            /// </summary>
            public void RefreshIsAnimating()
            {
                AnimationHelper.RefreshIsAnimating();
            }

            public object Animation { get { return AnimationHelper.Animation; } }
            public object GainAdaptionAnimation { get { return AnimationHelper.GainAdaptionAnimation; } }

            /// <summary>
            /// Plain setter with no notification. RefreshAdjustmentContexts raises it after
            /// assigning.
            /// </summary>
            public BinauralOptionAdjustmentCompositeViewModel GainReductionAdjustment
            {
                get { return _GainReductionAdjustment; }
                set { _GainReductionAdjustment = value; }
            }
            private BinauralOptionAdjustmentCompositeViewModel _GainReductionAdjustment;

            public BinauralOptionAdjustmentCompositeViewModel TimeConstantsAdjustment
            {
                get { return _TimeConstantsAdjustment; }
                set { _TimeConstantsAdjustment = value; }
            }
            private BinauralOptionAdjustmentCompositeViewModel _TimeConstantsAdjustment;


            /// <summary>
            /// Like HasAdjustmentChoices, this dereferences ActiveAdjustment whenever the composite
            /// exists.
            /// </summary>
            public bool HasTimeConstantChoices
            {
                get
                {
                    if (TimeConstantsAdjustment == null)
                    {
                        return false;
                    }
                    return TimeConstantsAdjustment.ActiveAdjustment.AvailableChoices != null;
                }
            }

            /// <summary>
            /// Must be set before the first read of GainAdaptationPerChannel. The list is built
            /// once from it and never rebuilt.
            /// </summary>
            internal Channels Channels { get; set; }


            /// <summary>
            /// Setting the flag to false already zeroes that ear's values when the flag was true.
            /// The explicit clear after it also zeroes them when the flag was already false.
            /// </summary>
            public void ClearRealTimeData(Side side)
            {
                if (side == Side.Left || side == Side.Both)
                {
                    LeftActive = false;
                    ClearGainAdaptationPerChannel(Side.Left);
                }
                if (side == Side.Right || side == Side.Both)
                {
                    RightActive = false;
                    ClearGainAdaptationPerChannel(Side.Right);
                }
            }

            private void ClearGainAdaptationPerChannel(Side currentSide)
            {
                // Count() and ElementAt() walk the sequence on each pass. The backing store built
                // by BuildEmptyAdaptation is a List, so the cost stays small.
                for (int i = 0; i < this.GainAdaptationPerChannel.Count(); i++)
                {
                    if (currentSide == Side.Left)
                    {
                        this.GainAdaptationPerChannel.ElementAt(i).LeftGainAdaptation = 0;
                    }
                    else if (currentSide == Side.Right)
                    {
                        this.GainAdaptationPerChannel.ElementAt(i).RightGainAdaptation = 0;
                    }
                }
            }

            public void RefreshRealTimeData(Side side, ITatraRealTimeData rtd)
            {
                // Both delegates are always called, even when the signature is inactive. The gain
                // array is only applied when the side turns or stays active.
                bool active = IsAcousticSignatureActive(rtd);
                var gainAdaptation = GetGainAdaptation(rtd);
                if (side == Side.Left)
                {
                    // Setting a side inactive also zeroes that side's channel gains in the
                    // LeftActive or RightActive setter. Stale reductions therefore never stay on
                    // screen.
                    LeftActive = active;
                    if (LeftActive)
                    {
                        // Example: a left sample with wind detected and gains of -3 and -6 on two
                        // channels sets the left values to -3 and -6.
                        RefreshGainAdaptationPerChannel(side, gainAdaptation);
                    }
                }
                else if (side == Side.Right)
                {
                    // A sample for Both or None updates nothing, although both delegates have
                    // already run.
                    RightActive = active;
                    if (RightActive)
                    {
                        RefreshGainAdaptationPerChannel(side, gainAdaptation);
                    }
                }
            }

            private void RefreshGainAdaptationPerChannel(Side currentSide, double[] gainAdaptation)
            {
                for (int i = 0; i < this.GainAdaptationPerChannel.Count(); i++)
                {
                    if (currentSide == Side.Left)
                    {
                        // The loop runs to the channel count from the current memory, so
                        // gainAdaptation must have at least that many entries or this index
                        // throws. Extra entries are ignored.
                        this.GainAdaptationPerChannel.ElementAt(i).LeftGainAdaptation = gainAdaptation[i];
                    }
                    else if (currentSide == Side.Right)
                    {
                        this.GainAdaptationPerChannel.ElementAt(i).RightGainAdaptation = gainAdaptation[i];
                    }
                }
            }

            /// <summary>
            /// Built on first read, after which the same list is always returned. Bindings
            /// therefore hold items that later writes change in place.
            /// </summary>
            public IEnumerable<ChannelGainAdaptation> GainAdaptationPerChannel
            {
                get
                {
                    if (_gainAdaptationPerChannel == null)
                    {
                        _gainAdaptationPerChannel = BuildEmptyAdaptation(Channels);
                    }
                    return _gainAdaptationPerChannel;
                }
            }
            private IEnumerable<ChannelGainAdaptation> _gainAdaptationPerChannel;

            /// <summary>
            /// One entry per channel, in the order Channels enumerates them. An empty Channels
            /// gives an empty list, and every later loop over it does nothing.
            /// </summary>
            private IEnumerable<ChannelGainAdaptation> BuildEmptyAdaptation(Channels channels)
            {
                List<ChannelGainAdaptation> adaptations = new List<ChannelGainAdaptation>();
                foreach (IChannel channel in channels)
                {
                    ChannelGainAdaptation cga = new ChannelGainAdaptation();
                    
                    // Marks the quiet signature's channels so they can be told apart from the
                    // other gain reductions.
                    cga.IsQuietExpansion = (GainReductionAdjustmentName == "QuietGainReduction");
                    // Keeps the memory's zero-based channel index, which DisplayChannel turns into
                    // a one-based number.
                    cga.ChannelIndex = channel.ChannelIndex;
                    cga.LeftGainAdaptation = 0;
                    cga.RightGainAdaptation = 0;
                    cga.MaxAdaptation = MaximumGainAdaptation;
					cga.Frequency = channel.ModelCenterFrequency;
                    
                    adaptations.Add(cga);
                }
                return adaptations;
            }

            /// <summary>
            /// Example: with only the left adjustment present, Left gives true and Right and Both
            /// give false. None always gives false.
            /// </summary>
            public bool HasAdjustmentForSide(Side side)
            {
                if (GainReductionAdjustment == null)
                {
                    return false;
                }
                switch (side)
                {
                    case Side.Left:
                        return GainReductionAdjustment.LeftAdjustment != null;
                    case Side.Right:
                        return GainReductionAdjustment.RightAdjustment != null;
                    case Side.Both:
                        // Both requires the adjustment on each ear, not just on one.
                        return (GainReductionAdjustment.LeftAdjustment != null) && (GainReductionAdjustment.RightAdjustment != null);
                    default:
                        return false;
                }
            }

            #region INotifyPropertyChanged Members
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Raises nothing when no handler is attached.
            /// </summary>
            private void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            #endregion
        }
        #endregion

        #region [ ChannelGainAdaptation Class ] ...
        /// <summary>
        /// Per-channel bar data for both ears. The owning signature writes the left and right
        /// adaptation values, and each write raises the raw, display and string notifications so
        /// every dependent binding recomputes.
        /// </summary>
        public class ChannelGainAdaptation : INotifyPropertyChanged
        {
            public int ChannelIndex { get; set; }
            /// <summary>
            /// Copied from the channel's model center frequency when the list is built.
            /// </summary>
            public int Frequency { get; set; }

            /// <summary>
            /// Raises all three notifications on every assignment, even when the value is equal.
            /// </summary>
            public double RightGainAdaptation
            {
                get { return _rightGainAdaptation; }
                set
                {
                    _rightGainAdaptation = value;
                    OnPropertyChanged("RightGainAdaptation");
                    OnPropertyChanged("DisplayRightGain");
                    OnPropertyChanged("RightGainAdaptationString");
                }
            }
            private double _rightGainAdaptation;

            public double LeftGainAdaptation
            {
                get { return _leftGainAdaptation; }
                set
                {
                    _leftGainAdaptation = value;
                    OnPropertyChanged("LeftGainAdaptation");
                    OnPropertyChanged("DisplayLeftGain");
                    OnPropertyChanged("LeftGainAdaptationString");
                }
            }
            private double _leftGainAdaptation;

            /// <summary>
            /// Raises no notification. The display values are re-read only when a gain setter next
            /// raises theirs.
            /// </summary>
            public double MaxAdaptation
            {
                get { return _maxAdaptation; }
                set { _maxAdaptation = value; }
            }
            private double _maxAdaptation = 20.0;

            public double DisplayLeftGain 
            { 
                get
                {
                    // Maps the adaptation onto a 0..1 bar height, relative to MaxAdaptation.
                    // Example: MaxAdaptation 20 and adaptation -5 give (20 - 5) / 20 = 0.75; zero
                    // adaptation gives 1.0, and -20 gives 0. Positive adaptation gives values
                    // above 1. A MaxAdaptation of 0 would divide by zero.
                    return (MaxAdaptation + LeftGainAdaptation) / MaxAdaptation;
                }
            }

            /// <summary>
            /// Same scale as the left value. Example: MaxAdaptation 40 and adaptation -10 give (40
            /// - 10) / 40 = 0.75.
            /// </summary>
            public double DisplayRightGain
            {
                get
                {
                    return (MaxAdaptation + RightGainAdaptation) / MaxAdaptation;
                }
            }

            public int DisplayChannel
            {
                // Channel indexes are zero-based, and the display is one-based. Example: index 0
                // shows as channel 1.
                get { return ChannelIndex + 1; }
            }

            /// <summary>
            /// Set once when the list is built, and stored without notification.
            /// </summary>
            public bool IsQuietExpansion
            {
                get { return _IsQuietExpansion; }
                set
                {
                    _IsQuietExpansion = value;
                }
            }
            private bool _IsQuietExpansion;

            public Side CurrentSide
            {
                get { return _currentSide; }
                set
                {
                    // This compares the side being replaced, not the new value. Leaving Left
                    // clears the right value, and leaving Right clears the left value, before the
                    // new side is stored.
                    if (_currentSide == Side.Left)
                    {
                        RightGainAdaptation = 0;
                    }
                    if (_currentSide == Side.Right)
                    {
                        LeftGainAdaptation = 0;
                    }
                    // Example: going from Left to Both zeroes the right value even though Both
                    // still shows the right ear. An old side of Both or None zeroes nothing.
                    _currentSide = value;
                    OnPropertyChanged("CurrentSide");
                }
            }
            private Side _currentSide = Side.None;

            public string RightGainAdaptationString
            {
                // Only reductions are shown. Positive values display as "0", and negatives are
                // rounded to whole numbers by "F0", so -4.6 shows as "-5".
                get { return (RightGainAdaptation < 0 ? RightGainAdaptation : 0).ToString("F0", CultureInfo.CurrentCulture); }
            }
            public string LeftGainAdaptationString
            {
                // Same rule as the right string: reductions rounded to whole numbers, anything
                // else shown as 0.
                get { return (LeftGainAdaptation < 0 ? LeftGainAdaptation : 0).ToString("F0", CultureInfo.CurrentCulture); }
            }

            #region INotifyPropertyChanged Members
            public event PropertyChangedEventHandler PropertyChanged;
            private void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            #endregion
        }
        #endregion
      
        #region [ FeatureAnimationHelper ] ...
        /// <summary>
        /// Runs one animation, plus an optional gain-adaptation copy, for a condition that can be
        /// active on either ear. Both instances are built by reflection from AnimationType on first
        /// read and driven through the IWpfAnimation Start and Stop calls.
        /// </summary>
        private class FeatureAnimationHelper
        {
            private bool _leftActive;
            private bool _rightActive;

            private object _Animation;
            private object _GainAdaptionAnimation;

            #region -- Animation Methods --
            /// <summary>
            /// Used by the side setters. It starts both the main animation and any gain-adaptation
            /// animation that already exists.
            /// </summary>
            private void Start()
            {
                Start(true);
            }

            private void Start(bool startGainAdaptation)
            {
                ((IWpfAnimation)Animation).Start();
                // The gain-adaptation animation is started only if it already exists. Creating it
                // is left to its getter.
                if (startGainAdaptation && HasGainAdaptionAnimation)
                {
                    ((IWpfAnimation)GainAdaptionAnimation).Start();
                }
            }

            /// <summary>
            /// Reading Animation here creates the main animation if needed before stopping it.
            /// </summary>
            private void Stop()
            {
                ((IWpfAnimation)Animation).Stop();
                if (HasGainAdaptionAnimation)
                {
                    ((IWpfAnimation)GainAdaptionAnimation).Stop();
                }
            }

            public void RefreshIsAnimating()
            {
                if (LeftActive || RightActive)
                {
                    // Passes false so that only the main animation restarts. A gain-adaptation
                    // animation that has already been created is left as it is.
                    Start(false);
                }
            }
            #endregion

            #region -- Public Members --

            /// <summary>
            /// Both and None are ignored, so neither flag changes.
            /// </summary>
            public void SetSideActive(Side side, bool active)
            {
                if (side == Side.Left)
                {
                    LeftActive = active;
                }
                else if (side == Side.Right)
                {
                    RightActive = active;
                }
            }

            public bool LeftActive
            {
                get { return _leftActive; }
                set
                {
                    if (_leftActive != value)
                    {
                        _leftActive = value;
                        // The animation starts only on the first side to become active, and stops
                        // only when both are inactive, so one shared animation serves both ears.
                        if (_leftActive && !_rightActive)
                        {
                            Start();
                        }
                        if (!_leftActive && !_rightActive)
                        {
                            Stop();
                        }
                    }
                }
            }
            /// <summary>
            /// Mirror of LeftActive. Example: left on, then right on, starts the animation once.
            /// Turning right off keeps it running, and turning left off then stops it.
            /// </summary>
            public bool RightActive
            {
                get { return _rightActive; }
                set
                {
                    if (_rightActive != value)
                    {
                        _rightActive = value;
                        if (_rightActive && !_leftActive)
                        {
                            Start();
                        }
                        if (!_rightActive && !_leftActive)
                        {
                            Stop();
                        }
                    }
                }
            }

            /// <summary>
            /// Must be set before the first read of Animation or GainAdaptionAnimation, and needs a
            /// public parameterless constructor.
            /// </summary>
            public Type AnimationType { get; set; }
            public object Animation
            {
                get
                {
                    if (_Animation == null)
                    {
                        // The animation type must have a public parameterless constructor, or
                        // GetConstructor returns null and this throws.
                        _Animation = AnimationType.GetConstructor(new Type[] { }).Invoke(null);
                    }
                    return _Animation;
                }
            }
            public object GainAdaptionAnimation
            {
                get
                {
                    if (_GainAdaptionAnimation == null)
                    {
                        // A gain-adaptation animation created while a side is active starts at
                        // once, so a popup opened mid-detection animates straight away.
                        _GainAdaptionAnimation = AnimationType.GetConstructor(new Type[] { }).Invoke(null);
                        if (LeftActive || RightActive)
                        {
                            ((IWpfAnimation)_GainAdaptionAnimation).Start();
                        }
                    }
                    return _GainAdaptionAnimation;
                }
            }
            /// <summary>
            /// Checks the field, so callers can test for the gain-adaptation animation without
            /// triggering the getter, which would create it.
            /// </summary>
            public bool HasGainAdaptionAnimation { get { return _GainAdaptionAnimation != null; } }
            #endregion
        }
        #endregion

        #region [ DirectionalFeatureAnimationHelper ] ...
        /// <summary>
        /// Directional variant that drives each ear of a DirectionalAnimation separately. A side
        /// runs only when it is shown, its mode is Directional, and it is active or simulated. The
        /// mode and the side are copied into both animation instances as they change.
        /// </summary>
        private class DirectionalFeatureAnimationHelper
        {
            private Side _side;
            private bool _leftActive;
            private bool _rightActive;

            /// <summary>
            /// Both sides start as Directional until a memory adjustment position sets the real
            /// mode.
            /// </summary>
            private DirectionalityMode _LeftDirectionalityMode = DirectionalityMode.Directional;
            private DirectionalityMode _RightDirectionalityMode = DirectionalityMode.Directional;
            private DirectionalAnimation _Animation;
            private DirectionalAnimation _GainAdaptionAnimation;
            private bool _leftSideIsSimulated = false;
            private bool _rightSideIsSimulated = false;

            #region -- Animation Methods --

            /// <summary>
            /// Shorthand that also starts an existing gain-adaptation animation, subject to the
            /// same checks.
            /// </summary>
            private void StartLeft()
            {
                StartLeft(true);
            }

            private void StartRight()
            {
                StartRight(true);
            }

            /// <summary>
            /// Pushed into both animations. Reading Animation here creates it if needed, while the
            /// gain-adaptation animation is updated only if it exists and otherwise copies the side
            /// when it is created.
            /// </summary>
            public Side CurrentSide
            {
                get { return _side; }
                set
                {
                    if (_side != value)
                    {
                        _side = value;
                        Animation.CurrentSide = _side;
                        if (HasGainAdaptionAnimation)
                        {
                            GainAdaptionAnimation.CurrentSide = _side;
                        }
                    }
                }
            }

            private void StartLeft(bool startGainAdaptation)
            {
                // Left starts only when the left ear is shown, the mode is Directional, and the
                // side is active or simulated. All four conditions must hold.
                if (CurrentSide == Side.Left || CurrentSide == Side.Both)
                {
                    if (_LeftDirectionalityMode == DirectionalityMode.Directional)
                    {
                        if (LeftActive || LeftSideIsSimulated)
                        {
                            Animation.StartLeftSide();
                            if (startGainAdaptation && HasGainAdaptionAnimation)
                            {
                                GainAdaptionAnimation.StartLeftSide();
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Example: a CurrentSide of Left blocks this entirely, even when the right side is
            /// active and its mode is Directional.
            /// </summary>
            private void StartRight(bool startGainAdaptation)
            {
                if (CurrentSide == Side.Right || CurrentSide == Side.Both)
                {
                    if (_RightDirectionalityMode == DirectionalityMode.Directional)
                    {
                        if (RightActive || RightSideIsSimulated)
                        {
                            Animation.StartRightSide();
                            if (startGainAdaptation && HasGainAdaptionAnimation)
                            {
                                GainAdaptionAnimation.StartRightSide();
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Stops the left side with no side, mode or simulation check.
            /// </summary>
            private void StopLeft()
            {
                Animation.StopLeftSide();
                if (HasGainAdaptionAnimation)
                {
                    GainAdaptionAnimation.StopLeftSide();
                }
            }
            /// <summary>
            /// Mirror of StopLeft for the right side.
            /// </summary>
            private void StopRight()
            {
                Animation.StopRightSide();
                if (HasGainAdaptionAnimation)
                {
                    GainAdaptionAnimation.StopRightSide();
                }
            }

            /// <summary>
            /// Only active sides are restarted, not sides that are merely simulated, and
            /// gain-adaptation animations are left out.
            /// </summary>
            public void RefreshIsAnimating()
            {
                if (LeftActive)
                {
                    StartLeft(false);
                }
                if (RightActive)
                {
                    StartRight(false);
                }
            }
            #endregion

            #region -- Public Members --

            /// <summary>
            /// Both and None are ignored, so neither flag changes.
            /// </summary>
            public void SetSideActive(Side side, bool active)
            {
                if (side == Side.Left)
                {
                    LeftActive = active;
                }
                else if (side == Side.Right)
                {
                    RightActive = active;
                }
            }

            public bool LeftActive
            {
                get { return _leftActive; }
                set
                {
                    if (_leftActive != value)
                    {
                        _leftActive = value;
                        if (_leftActive)
                        {
                            // StartLeft may still do nothing if the left ear is not shown or its
                            // mode is not Directional.
                            StartLeft();
                        }
                        else
                        {
                            // A simulated side keeps animating after live detection drops.
                            if (!LeftSideIsSimulated)
                            {
                                StopLeft();
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Mirror of LeftActive, including the rule that a simulated right side keeps animating
            /// after detection drops.
            /// </summary>
            public bool RightActive
            {
                get { return _rightActive; }
                set
                {
                    if (_rightActive != value)
                    {
                        _rightActive = value;
                        if (_rightActive)
                        {
                            StartRight();
                        }
                        else
                        {
                            if (!RightSideIsSimulated)
                            {
                                StopRight();
                            }
                        }
                    }
                }
            }

            public Type AnimationType { get; set; }
            /// <summary>
            /// The new instance copies the current modes and side when it is created, so values set
            /// before the first read are not lost.
            /// </summary>
            public DirectionalAnimation Animation
            {
                get
                {
                    if (_Animation == null)
                    {
                        _Animation = new DirectionalAnimation();
                        _Animation.LeftSideDirectionalityMode = LeftDirectionalityMode;
                        _Animation.RightSideDirectionalityMode = RightDirectionalityMode;
                        _Animation.CurrentSide = CurrentSide;
                    }
                    return _Animation;
                }
            }
            public DirectionalAnimation GainAdaptionAnimation
            {
                get
                {
                    if (_GainAdaptionAnimation == null)
                    {
                        _GainAdaptionAnimation = new DirectionalAnimation();
                        _GainAdaptionAnimation.LeftSideDirectionalityMode = LeftDirectionalityMode;
                        _GainAdaptionAnimation.RightSideDirectionalityMode = RightDirectionalityMode;
                        _GainAdaptionAnimation.CurrentSide = CurrentSide;
                        // A newly created gain-adaptation animation is started on both sides,
                        // subject to the same side, mode and activity checks.
                        StartRight();
                        StartLeft();
                    }
                    return _GainAdaptionAnimation;
                }
            }
            public bool HasGainAdaptionAnimation { get { return _GainAdaptionAnimation != null; } }

            /// <summary>
            /// The field is written first, so StartLeft's mode check sees the new value. Reading
            /// Animation here creates the main animation if needed.
            /// </summary>
            public DirectionalityMode LeftDirectionalityMode
            {
                get { return _LeftDirectionalityMode; }
                set
                {
                    _LeftDirectionalityMode = value;
                    Animation.LeftSideDirectionalityMode = value;
                    if (HasGainAdaptionAnimation)
                    {
                        GainAdaptionAnimation.LeftSideDirectionalityMode = value;
                    }
                    // Restarts the side after a mode change. Changing to a non-Directional mode
                    // never stops a running side here.
                    StartLeft();
                }
            }
            /// <summary>
            /// Mirror of the left mode setter for the right side.
            /// </summary>
            public DirectionalityMode RightDirectionalityMode
            {
                get { return _RightDirectionalityMode; }
                set
                {
                    _RightDirectionalityMode = value;
                    Animation.RightSideDirectionalityMode = value;
                    if (HasGainAdaptionAnimation)
                    {
                        GainAdaptionAnimation.RightSideDirectionalityMode = value;
                    }
                    StartRight();
                }
            }

            public bool LeftSideIsSimulated
            {
                get { return _leftSideIsSimulated; }
                set
                {
                    if (_leftSideIsSimulated != value)
                    {
                        _leftSideIsSimulated = value;
                        if (_leftSideIsSimulated)
                        {
                            // Turning simulation off does not stop the animation. The side stops
                            // only when LeftActive next changes to false.
                            StartLeft();
                        }
                    }
                }
            }
          

            /// <summary>
            /// Mirror of LeftSideIsSimulated: turning it on tries to start the right side, and
            /// turning it off stops nothing.
            /// </summary>
            public bool RightSideIsSimulated
            {
                get { return _rightSideIsSimulated; }
                set
                {
                    if (_rightSideIsSimulated != value)
                    {
                        _rightSideIsSimulated = value;
                        if (_rightSideIsSimulated)
                        {
                            StartRight();
                        }
                    }
                }
            }
            #endregion
        }
        #endregion

        #region --- Generic Adjustment View Models ---

        /// <summary>
        /// Each delegate maps a memory to one adjustment by a fixed name. Directionality is the
        /// same adjustment that UpdateDirectionalityAnimation subscribes to.
        /// </summary>
        public static GetMemoryAdjustment GetFeedbackCancellationAdjustment = mem => mem.Adjustments["FeedbackCancellation"];
        public static GetMemoryAdjustment GetDirectionalityAdjustment = mem => mem.Adjustments["Directionality"];
        public static GetMemoryAdjustment GetRollOffAdjustment = mem => mem.Adjustments["DirectionalLowFrequencyRollOff"];
        /// <summary>
        /// Switching speed and personalization are read from the memory's parent instrument, so
        /// every memory of one instrument yields the same adjustment.
        /// </summary>
        public static GetMemoryAdjustment GetDSDSwitchSpeedAdjustment = mem => mem.ParentInstrument.Adjustments["DynDirTransitionStep"];
        public static GetMemoryAdjustment GetPersonalizationAdjustment = mem => mem.ParentInstrument.Adjustments["ComfortToClarity"];

        #endregion
    }
}
