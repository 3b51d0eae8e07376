/*
 * Decides whether a launch button for a tuning session is shown and enabled, and which warnings it
 * lists, using the two fitting instruments, the selected side, the audiogram and a birth-date
 * check. SetActive subscribes to instrument binding, side, audiogram, memory-environment,
 * fitting-formula, acoustic plumbing, linked-memory and mute events. Each of those handlers calls
 * RefreshAll, which raises change notifications for LaunchWarningsExist, IsVisible and IsEnabled
 * and then rebuilds the LaunchWarnings collection in place. SetInactive removes the same
 * subscriptions, and the IsMadeActive flag keeps attach and detach paired. Subclasses supply the
 * per-instrument qualification test and the start command. CanContinueSpaceLaunch lets a view
 * prompt through an event before a launch goes ahead.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    /// <summary>
    /// Base for the launch button of a listening-preference tuning session. Subclasses decide which
    /// instruments qualify and supply the start command; this class derives visibility, enablement
    /// and the warning list from both instruments and the selected side.
    /// </summary>
    public abstract class SubjectiveSpaceLaunchButtonViewModel : AdjustmentFittingViewModel
    {
        private IMemoryEnvironmentProvider _MemoryEnvironmentProvider;
        private IAudiogramProvider _audiogramProvider;
        private ICurrentSideProvider _currentSideProvider;
        /// <summary>
        /// A frequency counts as differing when the two ears are this many dB apart or more; the
        /// test is &gt;=, so a difference of exactly 20 counts.
        /// </summary>
        private const int ALLOWED_SYMMETRIC_DB_DIFF = 20;
        /// <summary>
        /// Points that hold exactly this threshold value are not counted by
        /// CurveHasTwoOrMoreValidPoints.
        /// </summary>
        private const double INVALID_THRESHOLD_VALUE = -32767d;
        /// <summary>
        /// Backing store for LaunchWarnings, created on first read and then only cleared and
        /// refilled, never replaced.
        /// </summary>
        private ObservableCollection<SubjectiveSpaceLaunchWarning> _errorConditions;

        #region Abstract Members
        
        /// <summary>
        /// SetInactive repeats this test to decide which mute and linked-memory handlers to remove.
        /// Removal therefore matches what SetActive added only while each instrument's answer stays
        /// the same between the two calls.
        /// </summary>
        protected abstract bool IsInstrumentValidForSubjectiveSpace(FittingInstrument fi);
        /// <summary>
        /// Called on every read of StartSubjectiveSpaceCommand; this class keeps no copy of the
        /// result.
        /// </summary>
        protected abstract ICommand GetStartSubjectiveSpaceCommand();

        /// <summary>
        /// Only stores the three providers. No event is attached until SetActive runs, so a freshly
        /// built instance does not refresh on its own.
        /// </summary>
        [ImportingConstructor]
        public SubjectiveSpaceLaunchButtonViewModel(
            ICurrentSideProvider currentSideProvider,
            IAudiogramProvider audiogramProvider,
            IMemoryEnvironmentProvider memoryEnvironmentProvider,
            IFittingViewModelContext context)
            : base(context)
        {
            _currentSideProvider = currentSideProvider;
            _audiogramProvider = audiogramProvider;
            _MemoryEnvironmentProvider = memoryEnvironmentProvider;
        }
        
        #endregion
        
        #region Instrument Bind Members
        
        /// <summary>
        /// Attached to both instruments. If one finishes while the other is still binding,
        /// RefreshAll skips, and the second instrument's completion triggers the refresh that takes
        /// effect.
        /// </summary>
        private void Instrument_BindComplete(object sender, EventArgs e)
        {
            RefreshAll();
        }
        
        #endregion

        /// <summary>
        /// Does nothing when neither instrument qualifies, so the base class is not activated and
        /// no handlers are attached in that case. SetInactive uses the same guard, keeping
        /// activation and deactivation paired.
        /// </summary>
        protected override void SetActive()
        {
            if (!IsInstrumentValidForSubjectiveSpace(GetInstrument(Side.Left)) && !IsInstrumentValidForSubjectiveSpace(GetInstrument(Side.Right)))
            {
                return;
            }
            base.SetActive();

            // IsMadeActive keeps repeated activation from attaching every handler a second time;
            // each subscription here has a matching removal in SetInactive.
            if (!IsMadeActive)
            {
                IsMadeActive = true;
                // Both instruments are dereferenced without a null check, even when only one
                // qualifies, so both must exist at activation.
                var leftFittingInstrument = GetInstrument(Side.Left);
                var rightFittingInstrument = GetInstrument(Side.Right);
                leftFittingInstrument.BindComplete += Instrument_BindComplete;
                rightFittingInstrument.BindComplete += Instrument_BindComplete;

                _currentSideProvider.CurrentSideChanged += _currentSideProvider_CurrentSideChanged;
                _audiogramProvider.AudiogramChanged += _audiogramProvider_AudiogramChanged;
                _MemoryEnvironmentProvider.CurrentMemoryEnvironmentChanged += SubjectiveSpaceLaunchButtonViewModel_CurrentMemoryEnvironmentChanged;
                // Formula and acoustic plumbing events are attached wherever their manager object
                // is non-null, whereas linked-memory and mute events are attached only for
                // qualifying instruments. The matching Unsubscribe methods repeat the same tests.
                SubscribeToFittingFormulaChangedEvents();
                SubscribeToOpenChangedEvents();
                SubscribeToLinkedMemoriesChangedEvents();
                SubscribeToMuteChangedEvents();
                // Initial refresh so visibility, enablement and warnings reflect the state present
                // at activation, not only later changes.
                RefreshAll();
            }
        }
        
        /// <summary>
        /// Memory environment, audiogram and side changes each trigger a full refresh; the event
        /// arguments are not inspected.
        /// </summary>
        void SubjectiveSpaceLaunchButtonViewModel_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
        {
            RefreshAll();
        }

        void _audiogramProvider_AudiogramChanged(object sender, EventArgs e)
        {
            RefreshAll();
        }

        /// <summary>
        /// A side change alters IsVisible, IsBinauralSideForceNeeded, IsCurrentMemoryLinked and the
        /// memory index read by the disabled check, so everything is recomputed.
        /// </summary>
        void _currentSideProvider_CurrentSideChanged(object sender, EventArgs e)
        {
            RefreshAll();
        }

        /// <summary>
        /// Visible only in full mode. Otherwise it follows the selected side: binaural needs either
        /// instrument to qualify, and Left or Right needs that side's instrument to qualify.
        /// Example: side Left with only the right instrument qualifying gives false.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                if (!AppController.Instance.InspireIsInFullMode)
                {
                    return false;
                }

                var leftFittingInstrument = GetInstrument(Side.Left);
                var rightFittingInstrument = GetInstrument(Side.Right);

                // A missing side provider hides the button instead of throwing.
                if (_currentSideProvider == null)
                {
                    return false;
                }
                if (_currentSideProvider.CurrentSide == Side.Binaural)
                {
                    return IsInstrumentValidForSubjectiveSpace(leftFittingInstrument) || IsInstrumentValidForSubjectiveSpace(rightFittingInstrument);
                }

                if (_currentSideProvider.CurrentSide == Side.Left)
                {
                    return IsInstrumentValidForSubjectiveSpace(leftFittingInstrument);
                }
                else if (_currentSideProvider.CurrentSide == Side.Right)
                {
                    return IsInstrumentValidForSubjectiveSpace(rightFittingInstrument);
                }
                // Any side value other than Binaural, Left or Right hides the button.
                return false;
            }
        }
        
        /// <summary>
        /// Compares the two ears' threshold curves frequency by frequency and returns true as soon
        /// as a second differing frequency is found.
        /// </summary>
        private static bool GetIsAudiogramAsymmetric(Audiogram audiogram)
        {
            // The curves are read crosswise (Right into leftCurve, Left into rightCurve); since
            // only the absolute difference per frequency is used, the swap does not change the
            // result.
            var leftCurve = audiogram.GetATLCurve(Side.Right);
            var rightCurve = audiogram.GetATLCurve(Side.Left);
            // Both curves are laid over the union of their frequencies so each ear has a value at
            // every frequency the other ear measured; gaps are filled by interpolation below.
            var allFreq = leftCurve.Keys.Union(rightCurve.Keys).ToArray();
            var leftValues = new Curve(allFreq);
            var rightValues = new Curve(allFreq);
            foreach (var i in leftCurve.Keys)
            {
                leftValues[i] = leftCurve[i].Value;
            }
            foreach (var i in rightCurve.Keys)
            {
                rightValues[i] = rightCurve[i].Value;
            }

            // Each call runs after its own curve has been copied in, so each ear's missing
            // frequencies are filled from that ear's own points only.
            leftValues.InteroplateMissing();
            rightValues.InteroplateMissing();

            // One differing frequency is tolerated: asymmetry needs at least two frequencies where
            // the ears differ by 20 dB or more. Example: 30 vs 55 dB at 1 kHz alone is not
            // asymmetric; adding 20 vs 45 dB at 4 kHz is.
            var numInvalid = 0;
            // Union yields the left-curve keys first and then the right-only keys. The count of
            // differing frequencies does not depend on this order; only the point of the early
            // return does.
            foreach (var i in allFreq)
            {
                // Example: 40 vs 60 dB gives a difference of exactly 20 and counts; 41 vs 60 does
                // not.
                if (Math.Abs(rightValues[i] - leftValues[i]) >= ALLOWED_SYMMETRIC_DB_DIFF)
                {
                    numInvalid++;
                    if (numInvalid > 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Counts points whose threshold is not the -32767 sentinel; comparing ears needs at least
        /// two real points per ear, so an empty or all-sentinel curve returns false.
        /// </summary>
        private static bool CurveHasTwoOrMoreValidPoints(AudiogramCurve curve)
        {
            var validPointCount = 0;
            foreach (var f in curve.Keys)
            {
                // This is an exact double comparison against the sentinel; any other value,
                // including other negative numbers, counts as valid.
                if (curve[f].Value != INVALID_THRESHOLD_VALUE)
                {
                    validPointCount++;
                    if (validPointCount >= 2)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Both ears must pass. If one ear has only a single valid point, the asymmetry comparison
        /// is skipped and the asymmetric-loss warning is never raised.
        /// </summary>
        private static bool CanCompareAudiograms(Audiogram audiogram)
        {
            return CurveHasTwoOrMoreValidPoints(audiogram.GetATLCurve(Side.Right)) && CurveHasTwoOrMoreValidPoints(audiogram.GetATLCurve(Side.Left));
        }

        /// <summary>
        /// For a binaural selection with both instruments qualifying, a link on either side counts.
        /// With only one qualifying instrument, only that side is checked. A single-ear selection
        /// checks only that ear.
        /// </summary>
        private bool IsCurrentMemoryLinked
        {
            get
            {
                var leftFittingInstrument = GetInstrument(Side.Left);
                var rightFittingInstrument = GetInstrument(Side.Right);

                var isLeftInstrumentValidForSubjectiveSpace = IsInstrumentValidForSubjectiveSpace(leftFittingInstrument);
                var isRightInstrumentValidForSubjectiveSpace = IsInstrumentValidForSubjectiveSpace(rightFittingInstrument);
                if (_currentSideProvider.CurrentSide == Side.Binaural)
                {
                    if (isLeftInstrumentValidForSubjectiveSpace && isRightInstrumentValidForSubjectiveSpace)
                    {
                        return IsCurrentMemoryLinkedForInstrument(leftFittingInstrument) || IsCurrentMemoryLinkedForInstrument(rightFittingInstrument);
                    }
                    if (isLeftInstrumentValidForSubjectiveSpace)
                    {
                        return IsCurrentMemoryLinkedForInstrument(leftFittingInstrument);
                    }
                    if (isRightInstrumentValidForSubjectiveSpace)
                    {
                        return IsCurrentMemoryLinkedForInstrument(rightFittingInstrument);
                    }
                }
                else if (_currentSideProvider.CurrentSide == Side.Left && isLeftInstrumentValidForSubjectiveSpace)
                {
                    return IsCurrentMemoryLinkedForInstrument(leftFittingInstrument);
                }
                else if (_currentSideProvider.CurrentSide == Side.Right && isRightInstrumentValidForSubjectiveSpace)
                {
                    return IsCurrentMemoryLinkedForInstrument(rightFittingInstrument);
                }

                // Reached when the selected side has no qualifying instrument, for example side
                // Left with only the right instrument qualifying, or for any side value other than
                // the three handled.
                return false;
            }
        }

        /// <summary>
        /// True exactly while the handlers from SetActive are attached; it also gates the extra
        /// refresh in RefreshAdjustmentViewModels.
        /// </summary>
        private bool IsMadeActive { get; set; }

        /// <summary>
        /// Refreshes only while active, since handlers and refresh state exist only between
        /// SetActive and SetInactive.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            // The base refresh always runs; only this class's own refresh depends on the active
            // flag.
            base.RefreshAdjustmentViewModels();
            if (IsMadeActive)
            {
                RefreshAll();
            }
        }

        /// <summary>
        /// An instrument counts as linked when its LinkedMemories holds an entry whose MemoryIndex
        /// equals its current memory index. A non-qualifying instrument is never reported as
        /// linked. Example: current index 2 and a linked entry with index 2 gives true.
        /// </summary>
        private bool IsCurrentMemoryLinkedForInstrument(FittingInstrument fittingInstrument)
        {
            if (!IsInstrumentValidForSubjectiveSpace(fittingInstrument))
            {
                return false;
            }

            return
                fittingInstrument.Instrument.Memories.LinkedMemories.Where(
                    memory => memory.MemoryIndex == fittingInstrument.CurrentMemoryIndex).Count() > 0;
        }

        /// <summary>
        /// True when both instruments qualify but only one ear is selected; the session then has to
        /// be done for both ears, so a warning is shown.
        /// </summary>
        private bool IsBinauralSideForceNeeded
        {
            get
            {
                var leftFittingInstrument = GetInstrument(Side.Left);
                var rightFittingInstrument = GetInstrument(Side.Right);

                if (IsInstrumentValidForSubjectiveSpace(leftFittingInstrument) && IsInstrumentValidForSubjectiveSpace(rightFittingInstrument) &&
                    IsInstrumentValidForSubjectiveSpace(leftFittingInstrument) && IsInstrumentValidForSubjectiveSpace(rightFittingInstrument) &&
                    (_currentSideProvider.CurrentSide == Side.Right || _currentSideProvider.CurrentSide == Side.Left))
                {
                    return true;
                }
                // A binaural selection, or only one qualifying instrument, gives false.
                return false;
            }
        }

        /// <summary>
        /// A binaural selection uses the right instrument's memory index. Any other side value
        /// leaves int.MinValue.
        /// </summary>
        private int GetMemoryIndexForDisabledCheck(FittingInstrument leftInstrument, FittingInstrument rightInstrument)
        {
            var memIndex = int.MinValue;
            switch (_currentSideProvider.CurrentSide)
            {
                case Side.Left:
                    memIndex = leftInstrument.CurrentMemoryIndex;
                    break;
                case Side.Right:
                    memIndex = rightInstrument.CurrentMemoryIndex;
                    break;
                case Side.Binaural:
                    // For a binaural selection both instruments are tested at this one shared
                    // index, including the left instrument.
                    memIndex = rightInstrument.CurrentMemoryIndex;
                    break;
            }
            return memIndex;
        }

        /// <summary>
        /// Read by IsEnabled, RefreshLaunchWarnings and LaunchWarningsExist, so one answer controls
        /// both the button's enablement and the disabled-memory warning.
        /// </summary>
        private bool IsAnySideMemoryDisabled
        {
            get
            {
                var leftFittingInstrument = GetInstrument(Side.Left);
                var rightFittingInstrument = GetInstrument(Side.Right);

                // With both instruments qualifying, each side is checked only if that index is a
                // visible memory on it; a single qualifying side is read without that check.
                if (IsInstrumentValidForSubjectiveSpace(leftFittingInstrument) && IsInstrumentValidForSubjectiveSpace(rightFittingInstrument))
                {
                    var memIndex = GetMemoryIndexForDisabledCheck(leftFittingInstrument, rightFittingInstrument);
                    // Example: binaural selection, right current index 3, and index 3 not visible
                    // on the left. Only the right instrument's memory 3 is tested for Enabled.
                    return (leftFittingInstrument.Instrument.Memories.ContainsVisibleMemoryIndex(memIndex) &&
                            !leftFittingInstrument.Instrument.GetMemory(memIndex).Enabled) ||
                           (rightFittingInstrument.Instrument.Memories.ContainsVisibleMemoryIndex(memIndex) &&
                            !rightFittingInstrument.Instrument.GetMemory(memIndex).Enabled);
                }
                // The index still comes from GetMemoryIndexForDisabledCheck. With a binaural
                // selection and only the left instrument qualifying, it is therefore the right
                // instrument's current index.
                if (IsInstrumentValidForSubjectiveSpace(leftFittingInstrument))
                {
                    var memIndex = GetMemoryIndexForDisabledCheck(leftFittingInstrument, rightFittingInstrument);
                    return !leftFittingInstrument.Instrument.GetMemory(memIndex).Enabled;
                }
                if (IsInstrumentValidForSubjectiveSpace(rightFittingInstrument))
                {
                    var memIndex = GetMemoryIndexForDisabledCheck(leftFittingInstrument, rightFittingInstrument);
                    return !rightFittingInstrument.Instrument.GetMemory(memIndex).Enabled;
                }
                return false;
            }
        }

        /// <summary>
        /// A null instrument counts as not binding, so RefreshAll goes ahead.
        /// </summary>
        private bool IsFittingInstrumentBinding(FittingInstrument fittingInstrument)
        {
            return fittingInstrument != null && fittingInstrument.IsBinding;
        }

        /// <summary>
        /// Skipped while either instrument is binding; Instrument_BindComplete calls this again
        /// once binding ends, so nothing is lost.
        /// </summary>
        protected void RefreshAll()
        {
            var leftFittingInstrument = GetInstrument(Side.Left);
            var rightFittingInstrument = GetInstrument(Side.Right);

            if (IsFittingInstrumentBinding(leftFittingInstrument) || IsFittingInstrumentBinding(rightFittingInstrument))
            {
                return;
            }

            // The notification names are string literals and must match the property names exactly
            // for bindings to pick up the change.
            OnPropertyChanged("LaunchWarningsExist");
            OnPropertyChanged("IsVisible");
            OnPropertyChanged("IsEnabled");
            // Property notifications go out before the warning list is rebuilt;
            // LaunchWarningsExist computes the same conditions independently, so order does not
            // affect its value.
            RefreshLaunchWarnings();
        }

        /// <summary>
        /// Watches the mute managers of qualifying instruments only; a non-qualifying side's mute
        /// changes do not trigger a refresh.
        /// </summary>
        private void SubscribeToMuteChangedEvents()
        {
            var leftFittingInstrument = GetInstrument(Side.Left);
            var rightFittingInstrument = GetInstrument(Side.Right);

            if (IsInstrumentValidForSubjectiveSpace(leftFittingInstrument))
            {
                leftFittingInstrument.MuteSideManager.MuteActiveChanged += MuteSideManager_MuteActiveChanged;
            }
            if (IsInstrumentValidForSubjectiveSpace(rightFittingInstrument))
            {
                rightFittingInstrument.MuteSideManager.MuteActiveChanged += MuteSideManager_MuteActiveChanged;
            }
        }

        private void UnsubscribeFromMuteChangedEvents()
        {
            var leftFittingInstrument = GetInstrument(Side.Left);
            var rightFittingInstrument = GetInstrument(Side.Right);

            if (IsInstrumentValidForSubjectiveSpace(leftFittingInstrument))
            {
                leftFittingInstrument.MuteSideManager.MuteActiveChanged -= MuteSideManager_MuteActiveChanged;
            }
            if (IsInstrumentValidForSubjectiveSpace(rightFittingInstrument))
            {
                rightFittingInstrument.MuteSideManager.MuteActiveChanged -= MuteSideManager_MuteActiveChanged;
            }
        }

        /// <summary>
        /// Mute changes trigger a full refresh; the sender and arguments are ignored.
        /// </summary>
        private void MuteSideManager_MuteActiveChanged(object sender, EventArgs e)
        {
            RefreshAll();
        }

        private void SubscribeToLinkedMemoriesChangedEvents()
        {
            var leftFittingInstrument = GetInstrument(Side.Left);
            var rightFittingInstrument = GetInstrument(Side.Right);

            if (IsInstrumentValidForSubjectiveSpace(leftFittingInstrument))
            {
                // Goes through Instrument.Memories.LinkedMemories without null checks, so these
                // objects must exist for any qualifying instrument.
                leftFittingInstrument.Instrument.Memories.LinkedMemories.LinkedMemoriesChanged += LinkedMemories_LinkedMemoriesChanged;
            }
            if (IsInstrumentValidForSubjectiveSpace(rightFittingInstrument))
            {
                rightFittingInstrument.Instrument.Memories.LinkedMemories.LinkedMemoriesChanged += LinkedMemories_LinkedMemoriesChanged;
            }
        }

        private void UnsubscribeFromLinkedMemoriesChangedEvents()
        {
            var leftFittingInstrument = GetInstrument(Side.Left);
            var rightFittingInstrument = GetInstrument(Side.Right);

            if (IsInstrumentValidForSubjectiveSpace(leftFittingInstrument))
            {
                leftFittingInstrument.Instrument.Memories.LinkedMemories.LinkedMemoriesChanged -= LinkedMemories_LinkedMemoriesChanged;
            }
            if (IsInstrumentValidForSubjectiveSpace(rightFittingInstrument))
            {
                rightFittingInstrument.Instrument.Memories.LinkedMemories.LinkedMemoriesChanged -= LinkedMemories_LinkedMemoriesChanged;
            }
        }

        private void LinkedMemories_LinkedMemoriesChanged(object sender, EventArgs e)
        {
            RefreshAll();
        }

        /// <summary>
        /// Watches acoustic plumbing changes on both instruments regardless of qualification,
        /// skipping a side whose AcousticPlumbingSideManager is null.
        /// </summary>
        private void SubscribeToOpenChangedEvents()
        {
            var leftFittingInstrument = GetInstrument(Side.Left);
            var rightFittingInstrument = GetInstrument(Side.Right);

            if (leftFittingInstrument.AcousticPlumbingSideManager != null)
            {
                leftFittingInstrument.AcousticPlumbingSideManager.AcousticPlumbingItemChanged += AcousticPlumbingSideManager_AcousticPlumbingItemChanged;
            }

            if (rightFittingInstrument.AcousticPlumbingSideManager != null)
            {
                rightFittingInstrument.AcousticPlumbingSideManager.AcousticPlumbingItemChanged += AcousticPlumbingSideManager_AcousticPlumbingItemChanged;
            }
        }

        /// <summary>
        /// Watches fitting-formula changes on both instruments regardless of qualification,
        /// skipping a side whose ModelAndTargetParameters is null.
        /// </summary>
        private void SubscribeToFittingFormulaChangedEvents()
        {
            var leftFittingInstrument = GetInstrument(Side.Left);
            var rightFittingInstrument = GetInstrument(Side.Right);


            if (leftFittingInstrument.ModelAndTargetParameters != null)
            {
                leftFittingInstrument.ModelAndTargetParameters.FittingFormulaChanged += ModelAndTargetParameters_FittingFormulaChanged;
            }

            if (rightFittingInstrument.ModelAndTargetParameters != null)
            {
                rightFittingInstrument.ModelAndTargetParameters.FittingFormulaChanged += ModelAndTargetParameters_FittingFormulaChanged;
            }
        }

        void ModelAndTargetParameters_FittingFormulaChanged(object sender, FittingFormulaChangedEventArgs e)
        {
            RefreshAll();
        }

        /// <summary>
        /// Uses the same null tests as SubscribeToFittingFormulaChangedEvents. A parameters object
        /// that was null at activation is skipped again, and one that appeared later is detached
        /// with -=, which is harmless when the handler was never attached.
        /// </summary>
        private void UnsubscribeFromFittingFormulaChangedEvents()
        {
            var leftFittingInstrument = GetInstrument(Side.Left);
            var rightFittingInstrument = GetInstrument(Side.Right);


            if (leftFittingInstrument.ModelAndTargetParameters != null)
            {
                leftFittingInstrument.ModelAndTargetParameters.FittingFormulaChanged -= ModelAndTargetParameters_FittingFormulaChanged;
            }

            if (rightFittingInstrument.ModelAndTargetParameters != null)
            {
                rightFittingInstrument.ModelAndTargetParameters.FittingFormulaChanged -= ModelAndTargetParameters_FittingFormulaChanged;
            }
        }

        /// <summary>
        /// Mirrors SubscribeToOpenChangedEvents with the same null tests on the acoustic plumbing
        /// managers.
        /// </summary>
        private void UnsubscribeFromOpenChangedEvents()
        {
            var leftFittingInstrument = GetInstrument(Side.Left);
            var rightFittingInstrument = GetInstrument(Side.Right);

            if (leftFittingInstrument.AcousticPlumbingSideManager != null)
            {
                leftFittingInstrument.AcousticPlumbingSideManager.AcousticPlumbingItemChanged -= AcousticPlumbingSideManager_AcousticPlumbingItemChanged;
            }

            if (rightFittingInstrument.AcousticPlumbingSideManager != null)
            {
                rightFittingInstrument.AcousticPlumbingSideManager.AcousticPlumbingItemChanged -= AcousticPlumbingSideManager_AcousticPlumbingItemChanged;
            }
        }

        private void AcousticPlumbingSideManager_AcousticPlumbingItemChanged(object sender, SideEventArgs e)
        {
            RefreshAll();
        }

        /// <summary>
        /// Because the instance is never replaced, a binding made before the first refresh stays
        /// attached to the collection that RefreshLaunchWarnings fills.
        /// </summary>
        public ObservableCollection<SubjectiveSpaceLaunchWarning> LaunchWarnings
        {
            get
            {
                if (_errorConditions == null)
                {
                    _errorConditions = new ObservableCollection<SubjectiveSpaceLaunchWarning>();
                    
                }
                return _errorConditions;
            }
        }

        /// <summary>
        /// Rebuilt from scratch on every refresh; the order added is linked, disabled, both-ears,
        /// asymmetric loss, age.
        /// </summary>
        private void RefreshLaunchWarnings()
        {
            // Clear raises a reset notification and each Add raises its own add notification, so a
            // bound list sees the warnings appear one by one during the rebuild.
            LaunchWarnings.Clear();

            if (IsCurrentMemoryLinked)
            {
                    var noLinkWarning = new SubjectiveSpaceLaunchWarning
                    {
                        Title = UITranslator.GetString(InspireStringKeys.FTG_MemoriesLinked),
                        Content = UITranslator.GetString(InspireStringKeys.FTG_CannotDoSubjectiveSpaceWithLinkedMemory),
                    };
                    LaunchWarnings.Add(noLinkWarning);
            }
            if (IsAnySideMemoryDisabled)
            {
                var disabledMemory = new SubjectiveSpaceLaunchWarning
                {
                    Title = UITranslator.GetString(InspireStringKeys.FTG_MemoryDisabled),
                    Content = UITranslator.GetString(InspireStringKeys.FTG_CannotDoSubjectiveSpaceWithDisabledMemory),
                };
                LaunchWarnings.Add(disabledMemory);
            }

            if (IsBinauralSideForceNeeded)
            {
                LaunchWarnings.Add(new SubjectiveSpaceLaunchWarning
                    {
                        Title = UITranslator.GetString(InspireStringKeys.FTG_DoingBinauralTuneExperience),
                        Content =
                            UITranslator.GetString(
                                InspireStringKeys.
                                    FTG_SubjectiveSpaceTuneExperienceMustBePerformedForBothEarsAfterOpeningSubjectSpace),
                    });
            }
            var leftFittingInstrument = GetInstrument(Side.Left);
            var rightFittingInstrument = GetInstrument(Side.Right);
            // Asymmetry is only judged when both instruments qualify, and only when each ear has
            // two or more real thresholds.
            if (IsInstrumentValidForSubjectiveSpace(leftFittingInstrument) && IsInstrumentValidForSubjectiveSpace(rightFittingInstrument))
            {
                // The audiogram is read from the provider on every rebuild, so a change picked up
                // through AudiogramChanged is reflected here.
                var audi = _audiogramProvider.Audiogram;
                if (CanCompareAudiograms(audi) && GetIsAudiogramAsymmetric(audi))
                {
                    LaunchWarnings.Add(new SubjectiveSpaceLaunchWarning
                        {
                            Title = UITranslator.GetString(InspireStringKeys.FTG_AsymmetricLoss),
                            Content = UITranslator.GetString(InspireStringKeys.FTG_AsymmetricLossWarning),
                        });
                }
            }
            // The age check does not depend on the instruments or the selected side, so it can be
            // the only warning even when no instrument qualifies.
            if (!BirthDateManager.IsValidForSubjectiveSpace())
            {
                LaunchWarnings.Add(new SubjectiveSpaceLaunchWarning
                {
                    Title = UITranslator.GetString(InspireStringKeys.FTG_ParentAgiTooOld),
                    Content = UITranslator.GetString(InspireStringKeys.FTG_ParentAgiTooOldWarning),
                });
            }
        }

        /// <summary>
        /// Must stay in step with RefreshLaunchWarnings: each term matches one warning added there.
        /// </summary>
        public bool LaunchWarningsExist
        {
            // !IsAudiogramOK covers the asymmetric-loss warning because it applies the same
            // both-qualify and CanCompareAudiograms guards. Example: one qualifying instrument
            // with asymmetric thresholds gives IsAudiogramOK true and no warning from that term.
            get { return !BirthDateManager.IsValidForSubjectiveSpace() || !IsAudiogramOK || IsBinauralSideForceNeeded || IsCurrentMemoryLinked || IsAnySideMemoryDisabled; }
        }

        /// <summary>
        /// Unlike IsAudiogramOK, this applies no qualification or CanCompareAudiograms guard and
        /// compares whatever curves the audiogram holds.
        /// </summary>
        public bool IsAudiogramAsymmetric
        {
            get { return GetIsAudiogramAsymmetric(_audiogramProvider.Audiogram); }
        }

        /// <summary>
        /// False only when both instruments qualify, each ear has at least two valid thresholds,
        /// and the ears differ by 20 dB or more at two or more frequencies.
        /// </summary>
        public bool IsAudiogramOK
        {
            get
            {
                var leftFittingInstrument = GetInstrument(Side.Left);
                var rightFittingInstrument = GetInstrument(Side.Right);

                if (IsInstrumentValidForSubjectiveSpace(leftFittingInstrument) && IsInstrumentValidForSubjectiveSpace(rightFittingInstrument))
                {
                    Audiogram audi = _audiogramProvider.Audiogram;
                    if (CanCompareAudiograms(audi) && GetIsAudiogramAsymmetric(audi))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Getter with a side effect: it presets CancelSpaceLaunch to true and, on an age or
        /// asymmetry problem, raises CancelSpaceLaunchPrompt. A handler clears CancelSpaceLaunch to
        /// allow the launch; with no handler attached the launch is cancelled.
        /// </summary>
        public virtual bool CanContinueSpaceLaunch
        {
            get
            {
                // Because it is reset on every read, a false left by an earlier prompt never
                // carries over into the next check.
                CancelSpaceLaunch = true;
                // Example: a valid age and a symmetric audiogram skip the prompt and return true
                // without raising the event.
                if (!BirthDateManager.IsValidForSubjectiveSpace() || (!IsAudiogramOK && GetIsAudiogramAsymmetric(_audiogramProvider.Audiogram)))
                {
                    OnCancelSpaceLaunchPrompt();
                    // Handlers run synchronously inside OnCancelSpaceLaunchPrompt, so
                    // CancelSpaceLaunch is read only after every handler has returned.
                    return !CancelSpaceLaunch;
                }
                return true;
            }
        }

        /// <summary>
        /// Written by the CanContinueSpaceLaunch getter and by prompt handlers; outside that getter
        /// it only holds the result of the last check.
        /// </summary>
        public bool CancelSpaceLaunch { get; set; }


        private void OnCancelSpaceLaunchPrompt()
        {
            // Copying the delegate to a local before the null test means an unsubscribe between
            // the test and the call cannot cause a null invocation.
            var handler = CancelSpaceLaunchPrompt;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler CancelSpaceLaunchPrompt;

        /// <summary>
        /// The button is disabled only by a disabled memory; the other warnings leave it enabled.
        /// </summary>
        public bool IsEnabled { get { return !IsAnySideMemoryDisabled; } }

        /// <summary>
        /// Uses the same qualification guard as SetActive. base.SetInactive runs on every call that
        /// passes the guard, while handler removal runs only when IsMadeActive is set.
        /// </summary>
        protected override void SetInactive()
        {

            if (!IsInstrumentValidForSubjectiveSpace(GetInstrument(Side.Left)) && !IsInstrumentValidForSubjectiveSpace(GetInstrument(Side.Right)))
            {
                return;
            }
            base.SetInactive();
            if (IsMadeActive)
            {
                IsMadeActive = false;
                var leftFittingInstrument = GetInstrument(Side.Left);
                var rightFittingInstrument = GetInstrument(Side.Right);
                // Removing a handler that is not attached does nothing, but both instruments must
                // still be non-null here, as in SetActive.
                leftFittingInstrument.BindComplete -= Instrument_BindComplete;
                rightFittingInstrument.BindComplete -= Instrument_BindComplete;

                UnsubscribeFromFittingFormulaChangedEvents();
                UnsubscribeFromOpenChangedEvents();
                UnsubscribeFromLinkedMemoriesChangedEvents();
                UnsubscribeFromMuteChangedEvents();

                // The provider handlers are removed after the instrument handlers, the reverse of
                // SetActive's order. Each removal is independent, so the order has no effect.
                _currentSideProvider.CurrentSideChanged -= _currentSideProvider_CurrentSideChanged;
                _audiogramProvider.AudiogramChanged -= _audiogramProvider_AudiogramChanged;
                _MemoryEnvironmentProvider.CurrentMemoryEnvironmentChanged -= SubjectiveSpaceLaunchButtonViewModel_CurrentMemoryEnvironmentChanged;
            }
        }

        /// <summary>
        /// Calls the subclass on every read. If a subclass builds a new command each time, each
        /// binding read receives a different instance.
        /// </summary>
        public ICommand StartSubjectiveSpaceCommand { get { return GetStartSubjectiveSpaceCommand(); } }
    }

}
