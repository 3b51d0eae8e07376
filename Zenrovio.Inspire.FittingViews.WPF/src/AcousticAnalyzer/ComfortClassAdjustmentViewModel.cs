/*
 * Works out what one memory's cell in the acoustic analyzer grid shows, using a left and a right
 * position adjustment. The cell shows either one merged value, a single side, or both sides next
 * to each other. The constructor stores the side, availability and enabled flags, builds the first
 * cell, and then subscribes to both adjustments. After that, every "Value" change rebuilds the
 * cell through UpdateCellViewModel. Each rebuild creates a new AcousticAnalyzerCellViewModel and
 * assigns it through CellViewModel, which raises the change notification. Dispose detaches those
 * handlers, disposes the up/down view model, and then calls the base Dispose.
 */
using System;
using System.Windows.Controls;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    public class ComfortClassAdjustmentViewModel : BinauralPositionMemoryAdjustmentViewModel
    {
        /// <summary>
        /// Backing field for the cell state; it is replaced only through the CellViewModel setter,
        /// so bindings are notified of each rebuild.
        /// </summary>
        private AcousticAnalyzerCellViewModel _cellViewModel;
        /// <summary>
        /// Availability means the instrument has a memory at this index at all; UpdateCellViewModel
        /// uses it only to choose a one-sided layout when the two side texts differ.
        /// </summary>
        private readonly bool _isLeftMemoryAvailable;
        private readonly bool _isRightMemoryAvailable;
        private readonly bool _isCustomMemory;

        /// <summary>
        /// Shown for a side whose adjustment exists but whose memory is disabled, so the user can
        /// tell it apart from the translated NoData text used when the adjustment is missing.
        /// </summary>
        private const string DISABLED_DATA_TEXT = "---";

        public ComfortClassAdjustmentViewModel(PositionAdjustmentViewModel leftVM,
                                               PositionAdjustmentViewModel rightVM,
                                               UpDownBinauralAdjustmentViewModel upDownBinauralVM,
                                               Side currentSide,
                                               AdjustmentClassType classType,
                                               int memoryIndex,
                                               bool isLeftMemoryAvailable,
                                               bool isRightMemoryAvailable,
                                               bool isLeftMemoryEnabled,
                                               bool isRightMemoryEnabled,
                                               bool isCustomMemory) : base(leftVM, rightVM)
        {
            this.CurrentSide = currentSide;
            this.ClassType = classType;
            this.MemoryIndex = memoryIndex;
            // The enabled flags must be set before the first UpdateCellViewModel call below,
            // because that call reads them to choose between real values and the disabled text.
            this.IsLeftMemoryEnabled = isLeftMemoryEnabled;
            this.IsRightMemoryEnabled = isRightMemoryEnabled;

            _isLeftMemoryAvailable = isLeftMemoryAvailable;
            _isRightMemoryAvailable = isRightMemoryAvailable;
            _isCustomMemory = isCustomMemory;

            UpdateCellViewModel();

            // The handlers are attached after the first build, so later value changes keep the
            // cell current; Dispose removes the same handlers.
            if (RightAdjustment != null)
            {
                RightAdjustment.PropertyChanged += Adjustment_PropertyChanged;
            }
            if (LeftAdjustment != null)
            {
                LeftAdjustment.PropertyChanged += Adjustment_PropertyChanged;
            }

            UpDownBinauralVM = upDownBinauralVM;
        }

        public AcousticAnalyzerCellViewModel CellViewModel
        {
            get
            {
                return _cellViewModel;
            }
            set
            {
                if (_cellViewModel != value)
                {
                    _cellViewModel = value;
                    OnPropertyChanged("CellViewModel");
                }
            }
        }

        public UpDownBinauralAdjustmentViewModel UpDownBinauralVM
        {
            get;
            private set;
        }

        public AdjustmentClassType ClassType
        {
            get;
            private set;
        }

        public int MemoryIndex
        {
            get;
            private set;
        }
        /// <summary>
        /// True when any side included in CurrentSide has its memory enabled; for example, with
        /// CurrentSide Both, left disabled and right enabled, the result is true.
        /// </summary>
        public bool IsMemoryEnabled
        {
            get
            {
                return (CurrentSide.IsSideIncluded(Side.Left) && IsLeftMemoryEnabled)
                    || (CurrentSide.IsSideIncluded(Side.Right) && IsRightMemoryEnabled);
            }
        }

        /// <summary>
        /// Setting these after construction does not rebuild the cell in this class and raises no
        /// notification; UpdateCellViewModel runs only from the constructor and on adjustment Value
        /// changes.
        /// </summary>
        public bool IsLeftMemoryEnabled { get; set; }
        public bool IsRightMemoryEnabled { get; set; }


        public bool IsCellEnabled
        {
            get
            {
                return IsMemoryEnabled;
            }
        }


        /// <summary>
        /// Only "Value" notifications trigger a rebuild; any other property change on the
        /// adjustments is ignored.
        /// </summary>
        private void Adjustment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            if (e.PropertyName == "Value")
            {
                UpdateCellViewModel();
            }
        }

        /// <summary>
        /// First works out a text, a tooltip and a tooltip-enabled flag for each side, then picks
        /// one of the ShowNormal, ShowRightOnly, ShowLeftOnly or ShowMixed layouts based on
        /// CurrentSide.
        /// </summary>
        protected void UpdateCellViewModel()
        {
            AcousticAnalyzerCellViewModel vm = new AcousticAnalyzerCellViewModel();

            string rightText = string.Empty;
            string rightTooltipText = string.Empty;
            bool rightTooltipEnabled = false;
            // Per side: a null adjustment gives the translated NoData text, a disabled memory
            // gives "---" with no tooltip, and an enabled memory gives the position's text and
            // tooltip, with the tooltip enabled only when it is non-empty.
            if (RightAdjustment != null)
            {
                if (IsRightMemoryEnabled)
                {
                    rightText = GetDisplayTextForEnabledMemory(side: Side.Right);
                    rightTooltipText = GetTooltipTextForEnabledMemory(side: Side.Right);
                    rightTooltipEnabled = !String.IsNullOrEmpty(rightTooltipText);
                }
                else
                {
                    rightText = DISABLED_DATA_TEXT;
                }
            }
            else
            {
                rightText = UITranslator.GetString(InspireStringKeys.NoData);
            }

            string leftText = string.Empty;
            string leftTooltipText = string.Empty;
            bool leftTooltipEnabled = false;
            if (LeftAdjustment != null)
            {
                if (IsLeftMemoryEnabled)
                {
                    leftText = GetDisplayTextForEnabledMemory(side: Side.Left);
                    leftTooltipText = GetTooltipTextForEnabledMemory(side: Side.Left);
                    leftTooltipEnabled = !String.IsNullOrEmpty(leftTooltipText);
                }
                else
                {
                    leftText = DISABLED_DATA_TEXT;
                }
            }
            else
            {
                leftText = UITranslator.GetString(InspireStringKeys.NoData);
            }

            // For both sides, identical texts are merged into one normal cell; for example, left
            // "---" and right "---" show a single "---".
            if (CurrentSide == Side.Both)
            {
                if (rightText == leftText)
                {
                    vm.ShowNormal = true;
                    vm.Text = rightText;
                    // The right tooltip is used when it is non-empty, otherwise the left one, so a
                    // merged cell still gets a tooltip if either side has one.
                    Side tooltipSide = (rightTooltipText != null && rightTooltipText != string.Empty) ? Side.Right : Side.Left;
                    vm.ToolTip = (tooltipSide == Side.Right) ? rightTooltipText : leftTooltipText;
                    vm.ToolTipEnabled = (tooltipSide == Side.Right) ? rightTooltipEnabled : leftTooltipEnabled;
                }
                else
                {
                    // When the texts differ, only the side whose memory exists is shown; if both
                    // memories exist, or neither does, both texts are shown in mixed form.
                    if (_isRightMemoryAvailable && !_isLeftMemoryAvailable)
                    {
                        vm.ShowRightOnly = true;
                        vm.RightText = rightText;
                        vm.RightToolTip = rightTooltipText;
                        vm.RightToolTipEnabled = rightTooltipEnabled;
                    }
                    else if (!_isRightMemoryAvailable && _isLeftMemoryAvailable)
                    {
                        vm.ShowLeftOnly = true;
                        vm.LeftText = leftText;
                        vm.LeftToolTip = leftTooltipText;
                        vm.LeftToolTipEnabled = leftTooltipEnabled;
                    }
                    else
                    {
                        vm.ShowMixed = true;
                        vm.RightText = rightText;
                        vm.RightToolTip = rightTooltipText;
                        vm.RightToolTipEnabled = rightTooltipEnabled;
                        vm.LeftText = leftText;
                        vm.LeftToolTip = leftTooltipText;
                        vm.LeftToolTipEnabled = leftTooltipEnabled;
                    }
                }
            }
            else
            {
                // If CurrentSide is neither Right nor Left here, vm is assigned with no Show flag
                // set.
                if (CurrentSide == Side.Right)
                {
                    vm.ShowNormal = true;
                    vm.Text = rightText;
                    vm.ToolTip = rightTooltipText;
                    vm.ToolTipEnabled = rightTooltipEnabled;
                }
                else if (CurrentSide == Side.Left)
                {
                    vm.ShowNormal = true;
                    vm.Text = leftText;
                    vm.ToolTip = leftTooltipText;
                    vm.ToolTipEnabled = leftTooltipEnabled;
                }
            }
            // Each call produces a new instance, so the setter's reference check always passes and
            // the change is always raised.
            CellViewModel = vm;
        }

        /// <summary>
        /// Called only when that side's adjustment is non-null and its memory is enabled; Value is
        /// truncated to int to select the position whose text is returned.
        /// </summary>
        protected virtual string GetDisplayTextForEnabledMemory(Side side)
        {
            PositionAdjustmentViewModel posVM = side == Side.Right ? RightAdjustment : LeftAdjustment;
            return posVM.GetPerformanceStringForPosition((int)posVM.Value);
        }

        /// <summary>
        /// Uses the same side choice and truncated position as the display text; an empty result
        /// leaves the tooltip disabled in UpdateCellViewModel.
        /// </summary>
        protected virtual string GetTooltipTextForEnabledMemory(Side side)
        {
            PositionAdjustmentViewModel posVM = side == Side.Right ? RightAdjustment : LeftAdjustment;

            return posVM.GetToolTipForPosition((int)posVM.Value);
        }

        /// <summary>
        /// Removing the handlers stops the adjustments from calling back into a disposed object and
        /// rebuilding its cell.
        /// </summary>
        public override void Dispose()
        {
            if (RightAdjustment != null)
            {
                RightAdjustment.PropertyChanged -= Adjustment_PropertyChanged;
            }
            if (LeftAdjustment != null)
            {
                LeftAdjustment.PropertyChanged -= Adjustment_PropertyChanged;
            }

            if (UpDownBinauralVM != null)
            {
                UpDownBinauralVM.Dispose();
            }

            base.Dispose();
        }
    }
}
