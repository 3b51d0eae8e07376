/*
 * The view model behind the entry point to the self-learning screen. It reports whether
 * self-learning is supported on the current side, whether the two sides' settings differ, which
 * side a tooltip refers to, and whether learning has occurred, and it offers a navigation command.
 * While active, it subscribes to SelfLearningChanged on every self-learning object in the included
 * sides' memories and re-raises its computed properties. A side change rewires these
 * subscriptions. On the first activation it sends one data-tracking record.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.DataTracking.DataTrackingObjects;
using static Zenrovio.DataTracking.TrackData;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    /// <summary>
    /// NonShared gives every import a fresh instance, so the tracking flag and subscriptions belong
    /// to that instance alone.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LaunchSelfLearningViewModel : SelfLearningOnOffAdjustmentViewModel
    {
        private bool _isEnabled;
        /// <summary>
        /// Makes tracking happen at most once per instance, even if SetActive runs repeatedly.
        /// </summary>
        private bool _DataTrackingPerfomed = false;
     

        /// <summary>
        /// The current-side subscription is made here, so side changes reach SideHasChanged even
        /// while the view is inactive.
        /// </summary>
        [ImportingConstructor]
        public LaunchSelfLearningViewModel(ICurrentSideProvider currentSideProvider, IFittingViewModelContext context) 
            : base(context)
        {
            RaisePropertyChanged(() => IsSelfLearningSupported);
            IsEnabled = true;
            currentSideProvider.CurrentSideChanged += (sender, e) => SideHasChanged();
        }

        /// <summary>
        /// The order is base activation, property refresh, one-time tracking, then handler wiring,
        /// so tracking reads values that already reflect the active state.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            RaisePropertyChangeNotifications();
            TrackSelfLearningData();
            this.ForEachSideIncludedSelfLearningObject(WireSelfLearningChangedHandler);
        }

        private void TrackSelfLearningData()
        {
            if (!_DataTrackingPerfomed)
            {
                Zenrovio.DataTracking.TrackData.TrackSelfLearningQFAlert(HasSelfLearningOccurred);
                SelfLearningMemoryData slData = new SelfLearningMemoryData()
                {
                    SelfLearningOccurred = HasSelfLearningOccurred,
                    SelfLearningEnabled = false
                };
                
                // SelfLearningEnabled becomes true only when the selected choice's ID equals 1.
                // Unsupported self-learning, a missing adjustment or choice, or any other ID
                // leaves it false.
                if (IsSelfLearningSupported && SelfLearningAdjustment != null && SelfLearningAdjustment.ActiveAdjustment.SelectedChoice != null)
                {
                    slData.SelfLearningEnabled = Equals(SelfLearningAdjustment.ActiveAdjustment.SelectedChoice.ID, 1) ? true : false;
                }

                // Per-memory learned values are collected only when learning occurred. A memory
                // without self-learning adds 0, so list positions follow the instrument's memory
                // order.
                if (_LeftFI != null && _LeftFI.Instrument != null && slData.SelfLearningOccurred)
                {
                    foreach (IMemory memory in _LeftFI.Instrument.Memories)
                    {
                        slData.SelfLearningLeft.Add((memory.SelfLearning != null) ? memory.SelfLearning.LearnedVCforUI  : 0);
                    }
                }

                if (_RightFI != null && _RightFI.Instrument != null && slData.SelfLearningOccurred)
                {
                    foreach (IMemory memory in _RightFI.Instrument.Memories)
                    {
                        slData.SelfLearningRight.Add((memory.SelfLearning != null) ? memory.SelfLearning.LearnedVCforUI : 0);
                    }
                }               

                TrackSelfLearningPerMemory(slData);
                // Set only after the record is sent, so later activations skip tracking.
                _DataTrackingPerfomed = true;
            }
        }

        /// <summary>
        /// Unwires the objects of the side that is current now, matching the wiring done in
        /// SetActive or on the last side change.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();
            this.ForEachSideIncludedSelfLearningObject(UnwireSelfLearningChangedHandler);
        }

        private void WireSelfLearningChangedHandler(ISelfLearning selfLearning)
        {
            selfLearning.SelfLearningChanged += SelfLearning_SelfLearningChanged;
        }

        private void UnwireSelfLearningChangedHandler(ISelfLearning selfLearning)
        {
            selfLearning.SelfLearningChanged -= SelfLearning_SelfLearningChanged;
        }

        private void SelfLearning_SelfLearningChanged(object sender, EventArgs e)
        {
            RaisePropertyChangeNotifications();
        }

        /// <summary>
        /// The checks run in order: Both only when both instruments support it and the current side
        /// is Both, then Left, then Right. Example: current side Both with only the right
        /// supporting it gives Right. Current side Left with only the right supporting it gives
        /// None.
        /// </summary>
        public Side SelfLearningToolTipSide
        {
            get
            {
                bool leftIsSelfLearningSupported = GetInstrument(Side.Left).Instrument != null && GetInstrument(Side.Left).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning);
                bool rightIsSelfLearningSupported = GetInstrument(Side.Right).Instrument != null && GetInstrument(Side.Right).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning);
                if (leftIsSelfLearningSupported && rightIsSelfLearningSupported)
                {
                    if (CurrentSide == Side.Both)
                    {
                        return Side.Both;
                    }
                }
                if (leftIsSelfLearningSupported)
                {
                    if (CurrentSide == Side.Both || CurrentSide == Side.Left)
                    {
                        return Side.Left;
                    }
                }
                if (rightIsSelfLearningSupported)
                {
                    if (CurrentSide == Side.Both || CurrentSide == Side.Right)
                    {
                        return Side.Right;
                    }
                }
                return Side.None;
            }
        }

        /// <summary>
        /// IsInstrumentSupported is checked before each side's definition is read, and either side
        /// supporting the feature is enough.
        /// </summary>
        private bool DoesEitherSideSupportFeature(AudiologyFeature feature)
        {
            return ( IsInstrumentSupported(_LeftFI)  && GetInstrument(Side.Left).Instrument.Definition.SupportsAudiologyFeature(feature)) || 
                   (IsInstrumentSupported(_RightFI) && GetInstrument(Side.Right).Instrument.Definition.SupportsAudiologyFeature(feature));
        }

        /// <summary>
        /// A single current side is queried directly. Both defers to the either-side check.
        /// </summary>
        protected bool DoesCurrentSideSupportFeature(AudiologyFeature feature)
        {
            if (CurrentSide != Side.Both)
            {
                return GetInstrument(CurrentSide).Instrument.Definition.SupportsAudiologyFeature(feature);
            }
            return DoesEitherSideSupportFeature(feature);
        }

        /// <summary>
        /// Also requires the application to be in full mode.
        /// </summary>
        public bool IsSelfLearningSupported
        {
            get
            {
                return AppController.Instance.InspireIsInFullMode && DoesCurrentSideSupportFeature(AudiologyFeature.SelfLearning);
            }
        }

        /// <summary>
        /// Mixing only exists across two sides, so any single side reports false.
        /// </summary>
        public bool IsSelfLearningStateMixed
        {
            get
            {
                if (CurrentSide != Side.Both)
                {
                    return false;
                }
                return !AreSelectAdjustmentsEqual;
            }
        }

        public bool IsEnabled 
        { 
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged(() => IsEnabled);
                }
            }
        }

        /// <summary>
        /// True only when self-learning is supported and some included side has learning applied
        /// with valid data.
        /// </summary>
        public bool HasSelfLearningOccurred
        {
            get
            {
                return IsSelfLearningSupported && HasSelfLearningOccurredOnTheCurrentSide();
            }
        }

        public ICommand ShowSelfLearningCommand
        {
            get
            {
                return GetNavigationCommand(commands => commands.NavigateToUserControlsSelfLearning);
            }
        }

        /// <summary>
        /// Unwiring first stops a handler from being attached twice to objects the new side still
        /// includes. The properties are then refreshed for the new side.
        /// </summary>
        private void SideHasChanged()
        {
            this.ForEachSideIncludedSelfLearningObject(UnwireSelfLearningChangedHandler);
            this.ForEachSideIncludedSelfLearningObject(WireSelfLearningChangedHandler);
            RaisePropertyChangeNotifications();
        }

        /// <summary>
        /// All four properties are computed on read, so each state change must announce them
        /// together.
        /// </summary>
        private void RaisePropertyChangeNotifications()
        {
            RaisePropertyChanged(() => IsSelfLearningSupported);
            RaisePropertyChanged(() => IsSelfLearningStateMixed);
            RaisePropertyChanged(() => SelfLearningToolTipSide);
            RaisePropertyChanged(() => HasSelfLearningOccurred);
        }

        private bool HasSelfLearningOccurredOnTheCurrentSide()
        {
            return CurrentSide.DoesIncludedSideExist(side => GetInstrument(side).SelfLearningApplied() && !GetInstrument(side).IsSelfLearningDataInvalid);
        }
    }
}
