/*
 * Drives one sound-class row of the acoustic analyzer. For each memory index (only editable ones
 * when custom memories are allowed, otherwise visible ones) it builds a
 * ComfortClassAdjustmentViewModel that pairs the left and right adjustments named by ClassType. It
 * also exposes an option adjustment for the class, one for its time constants, and a binaural
 * ear-to-ear switch. RefreshAdjustmentViewModels overrides the base refresh and is also called by
 * RefreshForMemoryEnabledChange; it rebuilds these four parts in a fixed order after the base
 * refresh. ClassType, TimeType, EarToEarType and AllowCustomMemories are plain settable values
 * that must be set before a refresh, because the builders read them to look up adjustment names.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    public class ComfortClassViewModel : AdjustmentFittingViewModel
    {
        ComfortClassAdjustmentsViewModel _comfortClassAdjustments;
        BinauralOptionAdjustmentCompositeViewModel _comfortClassAdjustment;
        BinauralOptionAdjustmentCompositeViewModel _timeConstantsAdjustment;
        BinauralBooleanAdjustmentCompositeViewModel _earToEarAdjustment;
        /// <summary>
        /// Backing field for IsEarToEarSupported; it is recalculated by RefreshEarToEarAdjustment
        /// after each ear-to-ear refresh.
        /// </summary>
        private bool _isEarToEarSupported;

        public ComfortClassViewModel(IFittingViewModelContext context) : base(context)
        { }

        /// <summary>
        /// Converted to an adjustment name per instrument each time the memory and option
        /// adjustments are looked up.
        /// </summary>
        public AdjustmentClassType ClassType
        {
            get;
            set;
        }

        public AdjustmentClassType TimeType
        {
            get;
            set;
        }

        public AdjustmentClassType EarToEarType
        {
            get;
            set;
        }

        public bool AllowCustomMemories
        {
            get;
            set;
        }

        public string SoundClassText
        {
            get;
            set;
        }

        public virtual bool ShouldEnableInCloud { get; set; } = true;
        public string RowHeaderText
        {
            get;
            set;
        }

        public ComfortClassAdjustmentsViewModel ComfortClassAdjustments
        {
            get
            {
                return _comfortClassAdjustments;
            }
            set
            {
                if (_comfortClassAdjustments != value)
                {
                    _comfortClassAdjustments = value;

                    RaisePropertyChanged(() => ComfortClassAdjustments);
                }
            }
        }

        public BinauralOptionAdjustmentCompositeViewModel ComfortClassAdjustment
        {
            get
            {
                return _comfortClassAdjustment;
            }
            set
            {
                if (_comfortClassAdjustment != value)
                {
                    _comfortClassAdjustment = value;

                    RaisePropertyChanged(() => ComfortClassAdjustment);
                }
            }
        }

        public BinauralOptionAdjustmentCompositeViewModel TimeConstantsAdjustment
        {
            get
            {
                return _timeConstantsAdjustment;
            }
            set
            {
                if (_timeConstantsAdjustment != value)
                {
                    _timeConstantsAdjustment = value;

                    RaisePropertyChanged(() => TimeConstantsAdjustment);
                    // HasTimeConstantChoices depends on this value, so its notification is raised
                    // together with this property's.
                    RaisePropertyChanged(() => HasTimeConstantChoices);
                }
            }
        }

        /// <summary>
        /// False when there is no time constants adjustment; otherwise true only when the active
        /// adjustment has a choices list.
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

        public BinauralBooleanAdjustmentCompositeViewModel EarToEarAdjustment
        {
            get
            {
                return _earToEarAdjustment;
            }
            set
            {
                if (_earToEarAdjustment != value)
                {
                    _earToEarAdjustment = value;

                    RaisePropertyChanged(() => EarToEarAdjustment);
                }
            }
        }

        /// <summary>
        /// Inserts SoundClassText into the translated format string using the current culture; no
        /// change notification is raised, so the value is read when it is bound.
        /// </summary>
        public string TimeConstantsToolTip
        {
            get
            {
                return String.Format(System.Globalization.CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.TimeConstantsToolTipFormat), SoundClassText);
            }
        }

        public bool IsEarToEarSupported
        {
            get
            {
                return _isEarToEarSupported;
            }
            set
            {
                if (_isEarToEarSupported != value)
                {
                    _isEarToEarSupported = value;

                    RaisePropertyChanged(() => IsEarToEarSupported);
                }
            }
        }

        /// <summary>
        /// Returns null, meaning no tooltip, when the predicate passed to Instruments.Either holds:
        /// an instrument that supports either ear-to-ear communication or united fitting. Otherwise
        /// it returns the translated warning about binaural linking.
        /// </summary>
        public virtual string EarToEarToolTip
        {
            get
            {
                if (Instruments.Either((FittingInstrument fi, Side side) =>
                {
                    return fi.Instrument != null &&
                            (fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Ear2EarCommunication) ||
                             fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.UnitedFitting));
                }))
                {
                    return null;
                }
                else
                {
                    return UITranslator.GetString(InspireStringKeys.CloselyMonitorBinauralLinkingToolTip);
                }
            }
        }

        /// <summary>
        /// Recomputes everything, because each ComfortClassAdjustmentViewModel captures its memory
        /// enabled flags only once, when it is constructed.
        /// </summary>
        public void RefreshForMemoryEnabledChange()
        {
            RefreshAdjustmentViewModels();
        }

        protected override void SetActive()
        {
            base.SetActive();
        }

        protected override void SetInactive()
        {
            base.SetInactive();
        }

        /// <summary>
        /// The base refresh runs first; then the per-memory cells, the class option, the time
        /// constants and the ear-to-ear switch are rebuilt in that order.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            RefreshComfortClassAdjustments();
            RefreshComfortClassAdjustment();
            RefreshTimeConstantsAdjustment();
            RefreshEarToEarAdjustment();
        }

        /// <summary>
        /// Builds a new per-memory collection; while the view is inactive the collection stays
        /// empty, so no cells subscribe to adjustments.
        /// </summary>
        private void RefreshComfortClassAdjustments()
        {
            ComfortClassAdjustmentsViewModel oldComfortClassAdjustments = ComfortClassAdjustments;

            ComfortClassAdjustmentsViewModel newComfortClassAdjustments = new ComfortClassAdjustmentsViewModel();

            if (IsActive)
            {
                // Both lambdas look up the same adjustment name but are typed as different
                // delegates; a null memory yields null, which later becomes the NoData text in the
                // cell.
                GetMemoryAdjustment getAdjustmentFromMemory = (memory) =>
                {
                    if (memory == null) return null;
                    return memory.Adjustments[ClassType.ToAdjustmentName(memory.ParentInstrument)];
                };
                GetUpDownAdjustment getUpDownAdjustmentFromMemory = (memory) =>
                {
                    if (memory == null) return null;
                    return memory.Adjustments[ClassType.ToAdjustmentName(memory.ParentInstrument)];
                };
                // Each index gets one cell; a side whose instrument or adjustment is missing gets
                // a null position view model.
                foreach (var index in GetAllMemoryIndices())
                {
                    newComfortClassAdjustments.Add(CreateAdjustmentViewModel(
                        CreatePositionAdjustmentViewModel(getAdjustmentFromMemory, Side.Left, index),
                        CreatePositionAdjustmentViewModel(getAdjustmentFromMemory, Side.Right, index),
                        RefreshAdjustmentViewModel(null, getUpDownAdjustmentFromMemory, index,
                            () => { return SoundClassText.ToString(System.Globalization.CultureInfo.InvariantCulture); }),
                        CurrentSide,
                        ClassType,
                        index,
                        GetIsMemoryAvailable(Side.Left, index),
                        GetIsMemoryAvailable(Side.Right, index),
                        GetIsMemoryEnabled(Side.Left, index),
                        GetIsMemoryEnabled(Side.Right, index),
                        GetIsCustomMemory(index)));
                }
            }

            // The new collection is published first; the old cells are then disposed, which
            // detaches their adjustment handlers and disposes their up/down helpers.
            ComfortClassAdjustments = newComfortClassAdjustments;

            if (oldComfortClassAdjustments != null)
            {
                foreach (var vm in oldComfortClassAdjustments)
                {
                    vm.Dispose();
                }
            }
        }

        /// <summary>
        /// If the exception below is thrown, the assignment does not happen, so
        /// ComfortClassAdjustment keeps its previous value.
        /// </summary>
        protected virtual void RefreshComfortClassAdjustment()
        {
            try
            {
                ComfortClassAdjustment = RefreshAdjustmentViewModel(ComfortClassAdjustment, new OptionAdjustmentViewModelFactory(), (mem) =>
                {
                    return mem.Adjustments[ClassType.ToAdjustmentName(mem.ParentInstrument)];
                });

            }
            catch (BinauralDifferencesNotSupportedException)
            {
                // This occurs when the memories are different, which if they are not editable will cause an exception
                // Simply don't display option adjustments
            }
        }

        /// <summary>
        /// Virtual, so a derived row can return a derived cell type; all arguments are passed
        /// through unchanged.
        /// </summary>
        protected virtual ComfortClassAdjustmentViewModel CreateAdjustmentViewModel(PositionAdjustmentViewModel leftVM,
                                                                                    PositionAdjustmentViewModel rightVM,
                                                                                    UpDownBinauralAdjustmentViewModel upDownBinauralVM,
                                                                                    Side currentSide,
                                                                                    AdjustmentClassType classType,
                                                                                    int memoryIndex,
                                                                                    bool isLeftMemoryAvailable,
                                                                                    bool isRightMemoryAvailable,
                                                                                    bool isLeftMemoryEnabled,
                                                                                    bool isRightMemoryEnabled,
                                                                                    bool isCustomMemory)
        {
            return new ComfortClassAdjustmentViewModel(leftVM, rightVM, upDownBinauralVM,
                                                       currentSide,
                                                       classType, memoryIndex,
                                                       isLeftMemoryAvailable, isRightMemoryAvailable,
                                                       isLeftMemoryEnabled, isRightMemoryEnabled,
                                                       isCustomMemory);
        }

        /// <summary>
        /// Unlike the class option, the time constants adjustment is looked up on the memory's
        /// parent instrument, using TimeType.
        /// </summary>
        private void RefreshTimeConstantsAdjustment()
        {
            TimeConstantsAdjustment = RefreshAdjustmentViewModel(TimeConstantsAdjustment, new OptionAdjustmentViewModelFactory(), (mem) =>
            {
                return mem.ParentInstrument.Adjustments[TimeType.ToAdjustmentName(mem.ParentInstrument)];
            });
        }

        /// <summary>
        /// When EarToEarType is Unknown, the method returns early and leaves both
        /// EarToEarAdjustment and IsEarToEarSupported unchanged.
        /// </summary>
        private void RefreshEarToEarAdjustment()
        {
            if (EarToEarType == AdjustmentClassType.Unknown)
            {
                return;
            }

            EarToEarAdjustment = RefreshAdjustmentViewModel(EarToEarAdjustment, new BooleanAdjustmentViewModelFactory(),
                                                           (f) => f.GetAdjustment(EarToEarType.ToAdjustmentName(f.Instrument)), true);

            // With both sides supported, ear-to-ear needs both adjustments. With one side, it
            // needs that side's adjustment plus any of three instrument conditions. The conditions
            // are Wireless with a PairAddress other than "0", FOF5To8 with a non-empty
            // PairAddress, or UnitedFitting with a non-empty PairAddress on a device that is not
            // an NFMI CROS device. Any other SupportedSide leaves it false.
            bool isEarToEarSupported = false;
            if (EarToEarAdjustment != null)
            {
                if (SupportedSide == Side.Both)
                {
                    if (EarToEarAdjustment.RightAdjustment != null && EarToEarAdjustment.LeftAdjustment != null)
                    {
                        isEarToEarSupported = true;
                    }
                }
                else if ((SupportedSide == Side.Right && EarToEarAdjustment.RightAdjustment != null)
                    || (SupportedSide == Side.Left && EarToEarAdjustment.LeftAdjustment != null))
                {
                    FittingInstrument fi = GetInstrument(SupportedSide);
                    if (fi.Instrument.Has(AudiologyFeature.Wireless) && fi.Instrument.PairAddress != "0")
                    {
                        isEarToEarSupported = true;
                    }
                    if (fi.Instrument.Has(AudiologyFeature.FOF5To8) && fi.Instrument.PairAddress != String.Empty)
                    {
                        isEarToEarSupported = true;
                    }
                    if (fi.Instrument.Has(AudiologyFeature.UnitedFitting) && fi.Instrument.PairAddress != String.Empty && !fi.Instrument.IsNFMICrosDevice())
                    {
                        isEarToEarSupported = true;
                    }
                }
            }

            IsEarToEarSupported = isEarToEarSupported;
        }

        /// <summary>
        /// Returns null when the instrument, the delegate or the adjustment is missing; the tooltip
        /// passed in is the ToolTipList entry at the adjustment's current Position.
        /// </summary>
        private PositionAdjustmentViewModel CreatePositionAdjustmentViewModel(GetMemoryAdjustment getMemoryAdjustment, Side side, int memoryIndex)
        {
            FittingInstrument fi = GetInstrument(side);
            if (fi == null || fi.Instrument == null || getMemoryAdjustment == null)
            {
                return null;
            }
            IAdjustment adjustment = getMemoryAdjustment(fi.Instrument.GetMemory(memoryIndex));
            if (adjustment == null)
            {
                return null;
            }
            return new PositionAdjustmentViewModel(fi, adjustment, adjustment.ToolTipList[adjustment.Position]);
        }

        /// <summary>
        /// Sides not included in CurrentSide are passed as null, so only included sides add
        /// indices; the editable list is built from the fitting instruments and the visible list
        /// from their instruments.
        /// </summary>
        public List<int> GetAllMemoryIndices()
        {
            return AllowCustomMemories ?
                MemoriesUtils.GetAllEditableMemoryIndicesForAllInstruments(CurrentSide.IsSideIncluded(Side.Left) ? _LeftFI : null,
                                                                       CurrentSide.IsSideIncluded(Side.Right) ? _RightFI : null)
                                           :
                MemoriesUtils.GetVisibleMemoryIndicesForAllInstruments(CurrentSide.IsSideIncluded(Side.Left) ? _LeftFI.Instrument : null,
                                                                       CurrentSide.IsSideIncluded(Side.Right) ? _RightFI.Instrument : null);
        }

        /// <summary>
        /// Recomputes the index list on every read; for example, five indices give false and six
        /// give true.
        /// </summary>
        public bool MemoriesVisibleIsEven
        {
            get
            {
                return (GetAllMemoryIndices().Count % 2) == 0;
            }
        }

        /// <summary>
        /// Available means the instrument returns a memory for the index, whether or not that
        /// memory is enabled.
        /// </summary>
        private bool GetIsMemoryAvailable(Side side, int memoryIndex)
        {
            FittingInstrument fi = GetInstrument(side);
            if (fi == null || fi.Instrument == null)
            {
                return false;
            }
            return (fi.Instrument.GetMemory(memoryIndex) != null);
        }

        /// <summary>
        /// Enabled requires that the memory exists and that its Enabled flag is set; a missing
        /// instrument or memory gives false.
        /// </summary>
        private bool GetIsMemoryEnabled(Side side, int memoryIndex)
        {
            FittingInstrument fi = GetInstrument(side);
            if (fi == null || fi.Instrument == null)
            {
                return false;
            }
            IMemory memory = fi.Instrument.GetMemory(memoryIndex);
            if (memory == null || !memory.Enabled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Custom status is read from the left instrument whenever left is included in CurrentSide,
        /// otherwise from the right, so the right memory is not checked when both sides are
        /// included.
        /// </summary>
        private bool GetIsCustomMemory(int memoryIndex)
        {
            FittingInstrument fi = CurrentSide.IsSideIncluded(Side.Left)
                ? GetInstrument(Side.Left)
                : GetInstrument(Side.Right);
            if (fi == null || fi.Instrument == null)
            {
                return false;
            }
            IMemory memory = fi.Instrument.GetMemory(memoryIndex);
            if (memory == null)
            {
                return false;
            }

            return memory.IsCustomMemory;
        }
    }
}
