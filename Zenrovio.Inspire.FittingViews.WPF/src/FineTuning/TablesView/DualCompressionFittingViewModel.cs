/*
 * Builds and drives the fine-tuning table for a dual-compression fitting. For each side it shows,
 * it turns the current memory's channels into channel headers, channel groups, groups of groups
 * (Gog) and rows of cells. The rows are Loud, two compression-ratio rows, Medium, Soft and
 * MaxOutput, or only Loud and Soft for dedicated music. The constructor must build in a fixed
 * order: channels, then channel groups (which read the channel header labels), then Gogs (which
 * attach channel groups), then input levels. Lasso, Ctrl-click and Shift-click gestures and the
 * row buttons change selection objects owned by the FineTuningSelectionManager, in batches
 * bracketed by Suppress/StopSuppressing calls. RecalcSelectedCellsForUpDownButton then rebuilds
 * the per-side lists of selected cells for the up/down buttons.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    using global::InspireStringEnums;
    using static LassoTracker;
    using Zenrovio.DataTracking;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
    using Zenrovio.Shared.Controls.WPF;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;

    /// <summary>
    /// Acts as the ILassoGroupMonitor for the table: OnBeginLasso decides whether a drag becomes a
    /// lasso, OnLassoedElementsChanged rewrites the selection while dragging, and OnEndLasso
    /// publishes the result; Dispose releases the cell, channel, group and Gog view models built in
    /// the constructor.
    /// </summary>
    public class DualCompressionFittingViewModel : AdjustmentFittingViewModel, ILassoGroupMonitor, IDisposable
    {
        public FineTuningTablesViewModel ParentViewModel { get; private set; }

        #region Full tables
        public FineTuningSelectionManager FineTuningSelectionManager { get; private set; }

        #region Binaural Up/Down button & Expanders

        public UpDownBinauralAdjustmentViewModel UpDownBinauralAdjustmentViewModel { get; private set; }
        #endregion

        #region Create VM collections

        /// <summary>
        /// The order of the four Create calls matters: CreateChannelGroups indexes into
        /// LeftChannels/RightChannels for header labels, and CreateGogs reads
        /// LeftChannelGroups/RightChannelGroups, so moving a call earlier would read null or empty
        /// lists.
        /// </summary>
        public DualCompressionFittingViewModel(
            FineTuningTablesViewModel parentVM, UpDownBinauralAdjustmentViewModel upDownBinauralAdjustmentViewModel, FineTuningSelectionManager fineTuningSelectionManager)
            : base(parentVM.ViewModelContext)
        {
            this.ParentViewModel = parentVM;
            this.FineTuningSelectionManager = fineTuningSelectionManager;
            this.UpDownBinauralAdjustmentViewModel = upDownBinauralAdjustmentViewModel;

            this.CreateChannels(this.FineTuningSelectionManager);
            this.CreateChannelGroups(this.FineTuningSelectionManager);
            this.CreateGogs(this.FineTuningSelectionManager);
            this.CreateInputLevels(this.FineTuningSelectionManager);
        }

        /// <summary>
        /// Read by CreateInputLevels through CreateInputLevelModelsForMemory; when true, the
        /// compression-ratio rows and the MaxOutput row are not created.
        /// </summary>
        public bool IsDedicatedMusic
        {
            get
            {
                return this.ParentViewModel.IsDedicatedMusic;
            }
        }

        #endregion Create VM collections

        #region Dispose()

        /// <summary>
        /// Each list may be null because a side that was not built leaves its lists null;
        /// input-level cells are disposed only when they implement IDisposable, while channels,
        /// channel groups and Gogs are always disposed.
        /// </summary>
        public void Dispose()
        {
            // Wrapping both side lists in a two-element array lets one loop handle left and right;
            // the same pattern repeats for channels, groups and Gogs below.
            foreach (List<InputLevel> inputLevels in new List<InputLevel>[] { this.LeftInputLevels, this.RightInputLevels })
            {
                if (inputLevels == null)
                {
                    continue;
                }
                foreach (InputLevel inputLevel in inputLevels)
                {
                    foreach (var disposableCell in inputLevel.Cells.OfType<IDisposable>())
                    {
                        disposableCell.Dispose();
                    }

                    foreach (var disposableGroupCell in inputLevel.GroupCells.OfType<IDisposable>())
                    {
                        disposableGroupCell.Dispose();
                    }
                }
            }

            foreach (List<Channel> channelList in new List<Channel>[] { this.LeftChannels, this.RightChannels })
            {
                if (channelList == null)
                {
                    continue;
                }
                foreach (Channel channel in channelList)
                {
                    channel.Dispose();
                }
            }

            foreach (List<ChannelGroup> channelGroups in new List<ChannelGroup>[] { this.LeftChannelGroups, this.RightChannelGroups })
            {
                if (channelGroups == null)
                {
                    continue;
                }
                foreach (ChannelGroup channelGroup in channelGroups)
                {
                    channelGroup.Dispose();
                }
            }

            foreach (List<Gog> gogGroups in new List<Gog>[] { this.LeftGogs, this.RightGogs })
            {
                if (gogGroups == null)
                {
                    continue;
                }
                foreach (Gog gog in gogGroups)
                {
                    gog.Dispose();
                }
            }
        }

        #endregion Dispose()

        #region Methods needed for the side radio buttons (or similar control)

        /// <summary>
        /// Backing flag for the left side radio button; written only by UpdateIsSideEnabled.
        /// </summary>
        private bool _leftSideIsEnabled;
        public bool LeftSideIsEnabled
        {
            get
            {
                return this._leftSideIsEnabled;
            }

            set
            {
                // PropertyChanged is raised only on a real change, so repeated UpdateIsSideEnabled
                // calls with the same outcome cause no binding refresh.
                if (value != this._leftSideIsEnabled)
                {
                    this._leftSideIsEnabled = value;
                    this.RaisePropertyChanged(() => this.LeftSideIsEnabled);
                }
            }
        }

        private bool _rightSideIsEnabled;
        public bool RightSideIsEnabled
        {
            get
            {
                return this._rightSideIsEnabled;
            }

            set
            {
                if (value != this._rightSideIsEnabled)
                {
                    this._rightSideIsEnabled = value;
                    this.RaisePropertyChanged(() => this.RightSideIsEnabled);
                }
            }
        }

        /// <summary>
        /// Starts true so row buttons are usable before UpdateIsSideEnabled first runs; unlike the
        /// side flags, its setter raises PropertyChanged on every assignment, even if the value is
        /// unchanged.
        /// </summary>
        private bool _areRowButtonsEnabled = true;
        public bool AreRowButtonsEnabled
        {
            get
            {
                return this._areRowButtonsEnabled;
            }

            set
            {
                this._areRowButtonsEnabled = value;
                this.RaisePropertyChanged(() => this.AreRowButtonsEnabled);
            }
        }

        /// <summary>
        /// A side is enabled only when its instrument has a current memory, that memory is Enabled,
        /// and CurrentSide includes it. Example: compatible binaural pair, CurrentSide Left, both
        /// memories enabled gives Left true and Right false. Sides outside the supported/compatible
        /// side are not visited and keep their previous flag.
        /// </summary>
        public void UpdateIsSideEnabled()
        {
            var sideToCheck = this.GetSupportedAndCompatibleSideFromCurrentSide();
            foreach (Side side in sideToCheck.GetSingleSideIterator())
            {
                var fittingInstrument = this.GetInstrument(side);
                if (side == Side.Left)
                {
                    if (fittingInstrument.CurrentMemory == null || !fittingInstrument.CurrentMemory.Enabled)
                    {
                        this.LeftSideIsEnabled = false;
                    }
                    else
                    {
                        this.LeftSideIsEnabled = this.CurrentSide.IsSideIncluded(side);
                    }
                }

                if (side == Side.Right)
                {
                    if (fittingInstrument.CurrentMemory == null || !fittingInstrument.CurrentMemory.Enabled)
                    {
                        this.RightSideIsEnabled = false;
                    }
                    else
                    {
                        this.RightSideIsEnabled = this.CurrentSide.IsSideIncluded(side);
                    }
                }
            }

            // Row buttons stay usable while at least one side is enabled; with both sides disabled
            // they are turned off.
            this.AreRowButtonsEnabled = this.LeftSideIsEnabled || this.RightSideIsEnabled;
        }

        /// <summary>
        /// Refreshes the cell values of the requested side(s) from the instrument model; a
        /// requested side is skipped when it is not part of the supported/compatible side, which is
        /// also the rule that decided whether its input-level list was built, so the list read here
        /// exists.
        /// </summary>
        public void UpdateTablesWithModelData(Side side)
        {
            foreach (Side sideClosureCopy in side.GetSingleSideIterator())
            {
                if (this.GetSupportedAndCompatibleSideFromCurrentSide().IsSideIncluded(sideClosureCopy))
                {
                    // Picks the fitting instrument and row list of the side being processed; both
                    // come from the same side so cell positions line up with that instrument's
                    // memory channels.
                    var inst = sideClosureCopy == Side.Left ? this._LeftFI : this._RightFI;
                    var inputLevels = sideClosureCopy == Side.Left ? this.LeftInputLevels : this.RightInputLevels;

                    // Gain curves use the ITE_50dB stimulus with the Simulator coupler; max output
                    // curves use ITE_90dB with the TwoCC coupler; both are computed for the side's
                    // current memory index.
                    var compression = new Sinusoid2CCModelGainCurves(inst.Instrument, inst.CurrentMemory.MemoryIndex, InputStimulus.ITE_50dB, Coupler.Simulator, ViewMode.Binaural, null);
                    var maxOutput = new ModelOutputCurves(inst.Instrument, inst.CurrentMemory.MemoryIndex, InputStimulus.ITE_90dB, Coupler.TwoCC);

                    // Hands only the row models to the static refresher, so the view-model
                    // wrappers pick up the new values through the shared SingleCellModel objects.
                    RefreshInputLevelModels(inst.Instrument, inst.CurrentMemory, inputLevels.Select(inputLevel => inputLevel.Model), compression, maxOutput);
                }
            }
        }

        /// <summary>
        /// For each row, chooses the curve matching its level: Soft, Medium and Loud come from
        /// data, MaxOutput from maxOutputData only when that curve has points, and rows at other
        /// levels (the compression-ratio rows are created at None) get no curve. Cell values are
        /// read from the curve by cell frequency; compression-ratio rows are filled from the memory
        /// channels instead.
        /// </summary>
        public static void RefreshInputLevelModels(IAudiologyInstrument instrument, IMemory memory, IEnumerable<InputLevelModel> inputLevelModels, MainstayModelCurves data, MainstayModelCurves maxOutputData)
        {
            foreach (var inputLevel in inputLevelModels)
            {
                Curve curveForInputLevel = null;
                switch (inputLevel.CurveInputLevel)
                {
                    case CurveInputLevel.Soft:
                        curveForInputLevel = data.SoftCurve;
                        break;
                    case CurveInputLevel.Medium:
                        curveForInputLevel = data.MediumCurve;
                        break;
                    case CurveInputLevel.Loud:
                        curveForInputLevel = data.LoudCurve;
                        break;
                    case CurveInputLevel.MaxOutput:
                        // An empty max curve leaves curveForInputLevel null, so the MaxOutput
                        // cells keep their previous values instead of being indexed into an empty
                        // curve.
                        if (maxOutputData.MaxCurve.Count != 0)
                        {
                            curveForInputLevel = maxOutputData.MaxCurve;
                        }

                        break;
                }
                if (curveForInputLevel != null)
                {
                    var index = 0;
                    foreach (SingleCellModel cell in inputLevel.Cells)
                    {
                        // Math.Round with 0 digits uses round-half-to-even, so 23.6 becomes 24 and
                        // 22.5 becomes 22, not 23.
                        cell.Value = Math.Round(curveForInputLevel[cell.Frequency], 0);

                        // Cell position is used as the memory channel index, which holds because
                        // CreateCellModels makes one cell per channel in channel order.
                        if (inputLevel.CurveInputLevel == CurveInputLevel.MaxOutput)
                        {
                            var adjustment = memory.Channels[index].Adjustments["MaxOutput"];
                            // The OCL-plus flag is recomputed from each channel's MaxOutput
                            // adjustment every refresh, so it follows changes to that adjustment.
                            cell.InOclPlusRange = FineTuningViewModel.IsInOCLPlusZone(instrument, adjustment as IMaxOutputAdjustment);
                        }
                        index++;
                    }
                }

                // Compression-ratio rows take their values from the memory channels, which must
                // implement IDualCompressionChannel here; cell i again maps to channel i.
                if (inputLevel.IsCr1 || inputLevel.IsCr2)
                {
                    var index = 0;
                    foreach (SingleCellModel cell in inputLevel.Cells)
                    {
                        var channel = memory.Channels[index] as IDualCompressionChannel;

                        if (inputLevel.IsCr1)
                        {
                            // Ratios are rounded to one decimal, e.g. 2.34 shows as 2.3; the first
                            // ratio row uses CompressionRatio and the second uses
                            // TransitionCompressionRatio.
                            cell.Value = Math.Round(channel.CompressionRatio, 1);
                        }
                        else if (inputLevel.IsCr2)
                        {
                            cell.Value = Math.Round(channel.TransitionCompressionRatio, 1);
                        }

                        index++;
                    }
                }
            }
        }

        #endregion Methods needed for the side radio buttons (or similar control)

        #region ILassoGroupMonitor Implementation

        /// <summary>
        /// Input level of the element where the current lasso started; every later lassoed element
        /// is compared with it, and DoSelectedElementsIntersectMultipleInputLevels uses it to
        /// decide between row and column selection.
        /// </summary>
        private CurveInputLevel _inputLevelOfCurrentLasso;
        /// <summary>
        /// Element under the last plain mousedown that started a lasso; Shift-click selects the
        /// range from this element to the clicked one, and it stays null until the first plain
        /// lasso begins.
        /// </summary>
        private FrameworkElement _shiftAnchor;

        // Special handler for Ctrl-select on Mousedown. We note the elem from mouse-down.
        // Then we return false from this function, terminating the Lasso tool.
        // If there is an OnLassoedElementsChanged() after that, its a no-op.
        //
        // Special handler for Shift-click on mousedown. Then return false.
        //
        // Otherwise return true, and set the "Lasso Input Level" value with the _inputLevelOfCurrentLasso field.
        public bool OnBeginLasso(FrameworkElement startElem, bool Shift, bool Ctrl)
        {
            // Shift together with Ctrl does nothing but still returns false, so no lasso starts
            // and the selection is unchanged.
            if (Shift)
            {
                if (!Ctrl)
                {
                    OnShiftClickElement(startElem);
                    RecalcSelectedCellsForUpDownButton();
                }
                return false;
            }
            else if (Ctrl)
            {
                if (!Shift)
                {
                    OnControlClickElement(startElem);
                    RecalcSelectedCellsForUpDownButton();
                }
                return false;
            }

            // Throws InvalidOperationException if the start element's DataContext is none of the
            // four selectable kinds, so only table cells and headers should be registered with the
            // lasso.
            _inputLevelOfCurrentLasso = GetInputLevelOfSelectableElement(startElem);
            _shiftAnchor = startElem;

            // START LASSO!!!
            return true;
        }

        // Here in OnLassoedElementsChanged(), we need to take "currently lassoed" cells and make the selection not equal to that. Remove any old selections. AND, select any of the page components that are in the List and in the appropriate row/column
        public void OnLassoedElementsChanged(List<FrameworkElement> elements)
        {
            // Example: a lasso started in a Medium cell that also touches a Loud cell crosses two
            // gain rows and switches to whole-column selection; a lasso that stays in Medium (or
            // touches only headers or MaxOutput cells) selects just the matching Medium elements.
            if (this.DoSelectedElementsIntersectMultipleInputLevels(elements))
            {
                this.LassoAllInputLevels(elements);
            }
            else
            {
                // Suppressing change events while deselecting and reselecting keeps listeners from
                // seeing the intermediate empty selection; the matching StopSuppressing call below
                // ends the batch.
                this.FineTuningSelectionManager.SuppressSelectedChangedEvent();
                this.FineTuningSelectionManager.DeselectAllCells();
                foreach (var elem in elements)
                {
                    var dataContext = elem.DataContext;
                    var inputLevel = GetInputLevelOfSelectableElement(elem);
                    if (this._inputLevelOfCurrentLasso == inputLevel)  // Must have the same input level as the cells that you started with!
                    {
                        // We know the inputlevel is the same, now we check to see what type of element got lassoed, then we set the selectioninfo for it.
                        if (dataContext is SingleCellViewModel)
                        {
                            ((SingleCellViewModel)dataContext).CellSelectionInfo.Selected = true;
                        }
                        else if (dataContext is GroupCellViewModel)
                        {
                            ((GroupCellViewModel)dataContext).CellGroupSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = true);
                        }
                        else if (dataContext is Channel)
                        {
                            ((Channel)dataContext).ChannelSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = true);
                        }
                        else if (dataContext is ChannelGroup)
                        {
                            ((ChannelGroup)dataContext).ChannelGroupSelectionInfo.ChannelSelectionInfos.ForEach(
                                cgsi => cgsi.CellSelectionInfos.ForEach(csi => csi.Selected = true));
                        }
                    }
                }
                this.FineTuningSelectionManager.StopSuppressingSelectedChangedEvent(true);
                // Recomputed after the batch so the up/down button lists match the new selection
                // on each lasso move.
                RecalcSelectedCellsForUpDownButton();
            }
        }

        /// <summary>
        /// Returns false at once when the lasso started on a header (None) or in the MaxOutput row,
        /// so those lassos never turn into column selection. Otherwise returns true on the first
        /// element whose level differs from the start level and is neither None nor MaxOutput.
        /// Example: start Soft, elements Soft and MaxOutput gives false; Soft and Loud gives true.
        /// </summary>
        private bool DoSelectedElementsIntersectMultipleInputLevels(List<FrameworkElement> elements)
        {
            if ((this._inputLevelOfCurrentLasso == CurveInputLevel.None) ||
                (this._inputLevelOfCurrentLasso == CurveInputLevel.MaxOutput))
            {
                return false;
            }

            // check for multiple input levels
            foreach (var elem in elements)
            {
                var inputLevel = GetInputLevelOfSelectableElement(elem);
                if ((this._inputLevelOfCurrentLasso != inputLevel) &&
                    (inputLevel != CurveInputLevel.None) &&
                    (inputLevel != CurveInputLevel.MaxOutput))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Column-style selection: for every lassoed element at the start level, all
        /// CellSelectionInfos of the matching channel's ChannelSelectionInfo are selected; for a
        /// group cell this is done for each child cell's channel. Elements at other levels only
        /// widen the lasso and are not used directly.
        /// </summary>
        private void LassoAllInputLevels(List<FrameworkElement> elements)
        {
            this.FineTuningSelectionManager.SuppressSelectedChangedEvent();
            this.FineTuningSelectionManager.DeselectAllCells();
            foreach (var elem in elements)
            {
                var inputLevel = GetInputLevelOfSelectableElement(elem);
                if (this._inputLevelOfCurrentLasso == inputLevel)
                {
                    // We know the inputlevel is the same, now we check to see what type of element got lassoed, then we set the selectioninfo for it.
                    var dataContext = elem.DataContext;
                    if (dataContext is SingleCellViewModel)
                    {
                        var singleCellVM = (SingleCellViewModel)dataContext;

                        // GetChannelFromCell returns null when no channel of the current side has
                        // the cell's frequency; the next line expects a match.
                        var channel = this.GetChannelFromCell(singleCellVM);
                        channel.ChannelSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = true);
                    }
                    else if (dataContext is GroupCellViewModel)
                    {
                        var groupCellVM = (GroupCellViewModel)dataContext;

                        var channelList = this.GetChannelsFromCellGroup(groupCellVM);
                        foreach (var channel in channelList)
                        {
                            channel.ChannelSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = true);
                        }
                    }
                }
            }
            this.FineTuningSelectionManager.StopSuppressingSelectedChangedEvent(true);
            RecalcSelectedCellsForUpDownButton();
        }

        /// <summary>
        /// Looks up the channel by exact frequency in the current side's list; any CurrentSide
        /// other than Left, including Binaural, uses RightChannels.
        /// </summary>
        private Channel GetChannelFromCell(SingleCellViewModel cellVM)
        {
            return ((this.CurrentSide == Side.Left) ? this.LeftChannels : this.RightChannels).FirstOrDefault(chan => chan.Frequency == cellVM.Frequency);
        }

        /// <summary>
        /// Lazy iterator: one channel per child cell, in child order, evaluated only as the caller
        /// enumerates it.
        /// </summary>
        private IEnumerable<Channel> GetChannelsFromCellGroup(GroupCellViewModel grpCellVM)
        {
            foreach (SingleCellViewModel cell in grpCellVM.ChildCells)
            {
                yield return this.GetChannelFromCell(cell);
            }
        }

        /// <summary>
        /// Runs once per single side of SupportedSide. Selected group cells are collected first; a
        /// single cell is then added only if no selected group contains it, so a selected group
        /// counts as one entry instead of one per child. Example: a selected three-cell group plus
        /// one separate cell gives two entries. Hover-only selections are ignored, and a side
        /// without rows gets an empty list.
        /// </summary>
        public void RecalcSelectedCellsForUpDownButton()
        {
            foreach (var side in this.SupportedSide.GetSingleSideIterator())
            {
                // From the model, get all childCells that are selected.
                // First get all Group cells, and if selected, add, skipping all childCells from within that group.
                var cellsSel = new List<object>();
                var grpCellsSel = new List<GroupCellViewModel>();
                var inputLevels = this.LeftInputLevels;
                if (side == Side.Right)
                {
                    inputLevels = this.RightInputLevels;
                }

                if (inputLevels != null)
                {
                    foreach (var il in inputLevels)
                    {
                        foreach (var cell in il.GroupCells)
                        {
                            if (cell is GroupCellViewModel)
                            {
                                GroupCellViewModel grpcell = (GroupCellViewModel)cell;
                                if (grpcell.Selected && !grpcell.HoverSelectedOnly)
                                {
                                    cellsSel.Add(cell);
                                    grpCellsSel.Add(grpcell);
                                }
                            }
                        }

                        foreach (var cell in il.Cells)
                        {
                            if (cell is SingleCellViewModel)
                            {
                                var chantel = (SingleCellViewModel)cell;
                                if (chantel.Selected && !chantel.HoverSelectedOnly && !grpCellsSel.Any(g => g.ChildCells.Contains(chantel)))
                                {
                                    cellsSel.Add(cell);
                                }
                            }
                        }
                    }
                }

                // Assigning through the property raises PropertyChanged for that side's list every
                // time, even if the contents did not change.
                if (side == Side.Right)
                {
                    this.RightSelectedCellsForUpDownButton = cellsSel;
                }
                else
                {
                    this.LeftSelectedCellsForUpDownButton = cellsSel;
                }
            }
        }

        /// <summary>
        /// Raises both list notifications again whether or not the lasso was aborted, so listeners
        /// always get a final update when a drag ends.
        /// </summary>
        public void OnEndLasso(bool abort)
        {
            // Nothing special to do here, other than this notification to the RP Editor so it gets it.
            RaisePropertyChanged(() => this.RightSelectedCellsForUpDownButton);
            RaisePropertyChanged(() => this.LeftSelectedCellsForUpDownButton);
        }

        // NOTE: Make these private and just do "Get"? Dont trust it, its more than
        //       just assigning values to the props, and its also global, so its more
        //       risky or has the potential to be much slower
        private IEnumerable<object> _rightSelectedCellsForUpDownButton;
        /// <summary>
        /// Holds the right-side group and single cells collected by
        /// RecalcSelectedCellsForUpDownButton; the setter always raises PropertyChanged.
        /// </summary>
        public IEnumerable<object> RightSelectedCellsForUpDownButton
        {
            get
            {
                return this._rightSelectedCellsForUpDownButton;
            }

            set
            {
                this._rightSelectedCellsForUpDownButton = value;
                RaisePropertyChanged(() => this.RightSelectedCellsForUpDownButton);
            }
        }

        private IEnumerable<object> _leftSelectedCellsForUpDownButton;
        /// <summary>
        /// Left-side counterpart of RightSelectedCellsForUpDownButton, filled by the same
        /// recalculation.
        /// </summary>
        public IEnumerable<object> LeftSelectedCellsForUpDownButton
        {
            get
            {
                return this._leftSelectedCellsForUpDownButton;
            }

            set
            {
                this._leftSelectedCellsForUpDownButton = value;
                RaisePropertyChanged(() => this.LeftSelectedCellsForUpDownButton);
            }
        }

        /// <summary>
        /// Cells and group cells report their own row level; channel and channel-group headers
        /// report None, so headers of any kind count as one shared level in the lasso and click
        /// checks.
        /// </summary>
        private CurveInputLevel GetInputLevelOfSelectableElement(FrameworkElement elem)
        {
            var dataContext = elem.DataContext;
            if (dataContext is SingleCellViewModel)
            {
                return ((SingleCellViewModel)dataContext).CurveInputLevel;
            }
            else if (dataContext is GroupCellViewModel)
            {
                return ((GroupCellViewModel)dataContext).CurveInputLevel;
            }
            else if (dataContext is Channel || dataContext is ChannelGroup)
            {
                return CurveInputLevel.None;
            }
            else
            {
                throw new InvalidOperationException("GetInputLevelOfSelectableElement() error: Unknown data context");
            }
        }

        /// <summary>
        /// If the selection manager reports a current selection level, only an element at that same
        /// level is toggled; any other element is ignored. A cell flips according to its
        /// hard-selected state; groups and headers set all their cells to the opposite of the
        /// container's earlier hard-selected state. When the manager reports no current level, the
        /// element is simply selected.
        /// </summary>
        private void OnControlClickElement(FrameworkElement elem)
        {
            CurveInputLevel curIL = CurveInputLevel.None;
            if (this.FineTuningSelectionManager.GetCurrentSelectionCIL(ref curIL))
            {
                if (curIL == this.GetInputLevelOfSelectableElement(elem))  // Input levels must always match
                {
                    var dataContext = elem.DataContext;
                    if (dataContext is SingleCellViewModel)
                    {
                        var singleCellVM = (SingleCellViewModel)dataContext;
                        singleCellVM.CellSelectionInfo.Selected = !singleCellVM.CellSelectionInfo.IsHardSelected();
                    }
                    else if (dataContext is GroupCellViewModel)
                    {
                        var groupCellVM = (GroupCellViewModel)dataContext;
                        bool selectedBefore = groupCellVM.CellGroupSelectionInfo.IsHardSelected();
                        // The previous state is read once before the loop, so every child gets the
                        // same new value even though selecting the first child may change the
                        // group's state.
                        groupCellVM.CellGroupSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = !selectedBefore);
                    }
                    else if (dataContext is Channel)
                    {
                        var channelVM = (Channel)dataContext;
                        bool selectedBefore = channelVM.ChannelSelectionInfo.IsHardSelected();
                        channelVM.ChannelSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = !selectedBefore);
                    }
                    else if (dataContext is ChannelGroup)
                    {
                        ChannelGroup channelGroupVM = (ChannelGroup)dataContext;
                        bool selectedBefore = channelGroupVM.ChannelGroupSelectionInfo.IsHardSelected();
                        channelGroupVM.ChannelGroupSelectionInfo.ChannelSelectionInfos.ForEach(
                            cgsi => cgsi.CellSelectionInfos.ForEach(csi => csi.Selected = !selectedBefore));
                    }
                }
            }
            else
            {
                var dataContext = elem.DataContext;
                if (dataContext is SingleCellViewModel)
                {
                    ((SingleCellViewModel)dataContext).CellSelectionInfo.Selected = true;
                }
                else if (dataContext is GroupCellViewModel)
                {
                    ((GroupCellViewModel)dataContext).CellGroupSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = true);
                }
                else if (dataContext is Channel)
                {
                    ((Channel)dataContext).ChannelSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = true);
                }
                else if (dataContext is ChannelGroup)
                {
                    ((ChannelGroup)dataContext).ChannelGroupSelectionInfo.ChannelSelectionInfos.ForEach(
                        cgsi => cgsi.CellSelectionInfos.ForEach(csi => csi.Selected = true));
                }
            }
        }

        /// <summary>
        /// Requires an anchor, a current selection level reported by the manager, and the clicked
        /// element and the anchor both at that level; any mismatch, or clicking the anchor itself,
        /// leaves the selection unchanged.
        /// </summary>
        private void OnShiftClickElement(FrameworkElement elem)
        {
            if (this._shiftAnchor != null)  // Null the first time anyway
            {
                CurveInputLevel curIL = CurveInputLevel.None;
                // Input levels must always match, and Input level of "anchor" and current elem click must always be the same, otherwise no-op.
                if (this.FineTuningSelectionManager.GetCurrentSelectionCIL(ref curIL) && (curIL == this.GetInputLevelOfSelectableElement(elem)) && (curIL == this.GetInputLevelOfSelectableElement(this._shiftAnchor)))
                {
                    if (elem == this._shiftAnchor)  // No-op if the same elem
                    {
                        return;
                    }

                    this.SelectBetweenElements(elem, this._shiftAnchor);
                }
            }
        }

        /// <summary>
        /// Sorts the two-element array by frequency so elems[0] is the lower one: a group uses its
        /// first child's frequency and a channel group its first channel's, so equal frequencies
        /// keep the given order. The frequencies array has two slots, so exactly two elements are
        /// expected.
        /// </summary>
        private void NormalizeElementsLeftToRight(FrameworkElement[] elems)
        {
            var frequencies = new int[2];
            for (var idx = 0; idx < elems.GetLength(0); idx++)
            {
                var dataContext = elems[idx].DataContext;
                if (dataContext is SingleCellViewModel)
                {
                    SingleCellViewModel singleCellVM = (SingleCellViewModel)dataContext;
                    frequencies[idx] = singleCellVM.CellSelectionInfo.CenterFrequency;
                }
                else if (dataContext is GroupCellViewModel)
                {
                    GroupCellViewModel groupCellVM = (GroupCellViewModel)dataContext;
                    frequencies[idx] = groupCellVM.CellGroupSelectionInfo.CellSelectionInfos[0].CenterFrequency;
                }
                else if (dataContext is Channel)
                {
                    Channel channelVM = (Channel)dataContext;
                    frequencies[idx] = channelVM.ChannelSelectionInfo.Frequency;
                }
                else if (dataContext is ChannelGroup)
                {
                    ChannelGroup channelGroupVM = (ChannelGroup)dataContext;
                    frequencies[idx] = channelGroupVM.ChannelGroupSelectionInfo.ChannelSelectionInfos[0].Frequency;
                }
            }

            if (frequencies[0] > frequencies[1])
            {
                var temp = elems[0];
                elems[0] = elems[1];
                elems[1] = temp;
            }
        }

        /// <summary>
        /// After normalizing, the left element contributes its lowest info and the right element
        /// its highest, so the range fully covers both endpoints. Example: a left group spanning
        /// columns 2–4 and a right group spanning 7–9 select columns 2 to 9. If either endpoint is
        /// a channel or channel group, the range is taken over channels; otherwise it is taken over
        /// cells.
        /// </summary>
        private void SelectBetweenElements(FrameworkElement elem1, FrameworkElement elem2)
        {
            object[] infos = new object[2];
            var elems = new FrameworkElement[] { elem1, elem2 };
            this.NormalizeElementsLeftToRight(elems);

            bool areChannels = false;

            for (var idx = 0; idx < elems.GetLength(0); idx++)
            {
                var dataContext = elems[idx].DataContext;
                if (dataContext is SingleCellViewModel)
                {
                    SingleCellViewModel singleCellVM = (SingleCellViewModel)dataContext;
                    infos[idx] = singleCellVM.CellSelectionInfo;
                }
                else if (dataContext is GroupCellViewModel)
                {
                    GroupCellViewModel groupCellVM = (GroupCellViewModel)dataContext;
                    // For groups, index 0 takes the first child and index 1 the last child; this
                    // depends on the array already being ordered left to right.
                    infos[idx] = groupCellVM.CellGroupSelectionInfo.CellSelectionInfos[(idx == 0) ? (0) : groupCellVM.CellGroupSelectionInfo.CellSelectionInfos.Count - 1];
                }
                else if (dataContext is Channel)
                {
                    Channel channelVM = (Channel)dataContext;
                    infos[idx] = channelVM.ChannelSelectionInfo;
                    areChannels = true;
                }
                else if (dataContext is ChannelGroup)
                {
                    ChannelGroup channelGroupVM = (ChannelGroup)dataContext;
                    infos[idx] = channelGroupVM.ChannelGroupSelectionInfo.ChannelSelectionInfos[(idx == 0) ? (0) : channelGroupVM.ChannelGroupSelectionInfo.ChannelSelectionInfos.Count - 1];
                    areChannels = true;
                }
            }

            if (areChannels)
            {
                this.FineTuningSelectionManager.SelectAllBetweenChannels((ChannelSelectionInfo)infos[0], (ChannelSelectionInfo)infos[1]);
            }
            else
            {
                this.FineTuningSelectionManager.SelectAllBetweenCells((CellSelectionInfo)infos[0], (CellSelectionInfo)infos[1]);
            }
        }

        #endregion ILassoGroupMonitor Implementation

        #region LeftInputLevels/RightInputLevels

        /// <summary>
        /// Null when the left side is not built, i.e. when
        /// GetSupportedAndCompatibleSideFromCurrentSide excludes it; otherwise one row per
        /// input-level model.
        /// </summary>
        public List<InputLevel> LeftInputLevels { get; set; }

        public List<InputLevel> RightInputLevels { get; set; }

        /// <summary>
        /// Both lists are reset to null first, so after the call only the sides that were built
        /// hold rows; Dispose, RecalcSelectedCellsForUpDownButton and UpdateRowHiddenState rely on
        /// that null check.
        /// </summary>
        private void CreateInputLevels(FineTuningSelectionManager selMgr)
        {
            this.LeftInputLevels = null;
            this.RightInputLevels = null;
            var sideToUse = this.GetSupportedAndCompatibleSideFromCurrentSide();
            foreach (Side side in sideToUse.GetSingleSideIterator())
            {
                FittingInstrument fi;
                List<InputLevel> inputLevels;

                if (side == Side.Left)
                {
                    fi = this._LeftFI;
                    this.LeftInputLevels = new List<InputLevel>();
                    inputLevels = this.LeftInputLevels;
                }
                else
                {
                    fi = this._RightFI;
                    this.RightInputLevels = new List<InputLevel>();
                    inputLevels = this.RightInputLevels;
                }

                var memory = fi.CurrentMemory;
                // Row models are created fresh for the side's current memory; their values are
                // filled later by UpdateTablesWithModelData.
                IEnumerable<InputLevelModel> inputLevelModels = CreateInputLevelModelsForMemory(memory, this.IsDedicatedMusic);

                // Copy of the loop variable captured by the Select lambda; the lambda runs when
                // AddRange enumerates the sequence, still inside this iteration.
                Side sideClosureCopy = side;
                IEnumerable<InputLevel> inputLevelVMs = inputLevelModels.Select((InputLevelModel inputLevelModel) =>
                    {
                        IEnumerable<IFrequencyAndValue> cellVms;
                        IEnumerable<IGroupCellViewModel> cellGroups;
                        // Compression-ratio rows get their own cell and group types; the other
                        // rows use side-aware cell view models bound to the selection manager's
                        // per-row group infos.
                        if (inputLevelModel.IsCr1 || inputLevelModel.IsCr2)
                        {
                            CreateCompressionRatioCellsForInputLevelModel(inputLevelModel, selMgr, out cellVms, out cellGroups);
                        }
                        else
                        {
                            CreateCellViewModelsForInputLevelModel(sideClosureCopy, inputLevelModel, selMgr, out cellVms, out cellGroups);
                        }
                        InputLevel newInputLevelVM = new InputLevel(inputLevelModel, cellVms, cellGroups);
                        return newInputLevelVM;
                    });

                inputLevels.AddRange(inputLevelVMs);
            }
        }

        /// <summary>
        /// Fixed row order from top to bottom: Loud, first compression-ratio row, Medium, second
        /// compression-ratio row, Soft, MaxOutput, which gives six rows; for dedicated music only
        /// Loud and Soft remain. Both ratio rows are built at level None and told apart only by
        /// their two boolean flags.
        /// </summary>
        public static IEnumerable<InputLevelModel> CreateInputLevelModelsForMemory(IMemory memory, bool isDedicatedMusic)  // static for testability
        {
            List<InputLevelModel> result = new List<InputLevelModel>();
            IEnumerable<SingleCellModel> singleCellModels = CreateCellModels(memory, CurveInputLevel.Loud);
            result.Add(new InputLevelModel(CurveInputLevel.Loud, singleCellModels));

            if (!isDedicatedMusic)
            {
                singleCellModels = CreateCompressionRatioCellModelsForMemory(memory, CurveInputLevel.None);
                result.Add(new InputLevelModel(CurveInputLevel.None, singleCellModels, true, false));

                singleCellModels = CreateCellModels(memory, CurveInputLevel.Medium);
                result.Add(new InputLevelModel(CurveInputLevel.Medium, singleCellModels));

                singleCellModels = CreateCompressionRatioCellModelsForMemory(memory, CurveInputLevel.None);
                result.Add(new InputLevelModel(CurveInputLevel.None, singleCellModels, false, true));
            }

            singleCellModels = CreateCellModels(memory, CurveInputLevel.Soft);
            result.Add(new InputLevelModel(CurveInputLevel.Soft, singleCellModels));

            if (!isDedicatedMusic)
            {
                singleCellModels = CreateCellModels(memory, CurveInputLevel.MaxOutput);
                result.Add(new InputLevelModel(CurveInputLevel.MaxOutput, singleCellModels));
            }

            return result;
        }

        /// <summary>
        /// One cell per memory channel, in channel order, with Value set to the channel's
        /// zero-based position (the third channel gets 2) until RefreshInputLevelModels writes the
        /// rounded ratio. ToList keeps a single set of model objects; a lazy Select would create
        /// new cells on each enumeration and lose those writes.
        /// </summary>
        private static IEnumerable<SingleCellModel> CreateCompressionRatioCellModelsForMemory(IMemory memory, CurveInputLevel curveInputLevel)
        {
            return memory.Channels.Select((channel, index) =>
                new SingleCellModel(curveInputLevel, channel.ModelCenterFrequency)
                {
                    Value = index,
                }).ToList<SingleCellModel>();
        }

        /// <summary>
        /// Cell i is paired with the channel selection info at index i, so ratio cells share
        /// selection state with the channel headers. With no selection manager, cells get a null
        /// info and no groups are made. Groups are built by taking ColumnsPerGroup[g] cells at a
        /// time, e.g. [2,3] gives cells 0–1 and 2–4; ElementAt throws if the counts add up to more
        /// than the number of cells.
        /// </summary>
        private static void CreateCompressionRatioCellsForInputLevelModel(
            InputLevelModel model, FineTuningSelectionManager selMgr,
            out IEnumerable<IFrequencyAndValue> crCells, out IEnumerable<IGroupCellViewModel> crCellGroups)
        {
            var allCellVms = new List<SingleCompressionRatioCellViewModel>();
            var allCellGroups = new List<GroupCompressionRatioCellViewModel>();

            crCells = allCellVms;
            crCellGroups = allCellGroups;

            for (var globalCellIndex = 0; globalCellIndex < model.Cells.Count(); globalCellIndex++)
            {
                ChannelSelectionInfo channeSelectionInfo = null;
                if (selMgr != null)
                {
                    channeSelectionInfo = selMgr.AllChannelSelectionInfos[globalCellIndex];
                }

                allCellVms.Add(new SingleCompressionRatioCellViewModel(model.Cells.ElementAt(globalCellIndex), channeSelectionInfo));
            }

            if (selMgr == null)
            {
                return;
            }

            var globalChannelIndex = 0;
            for (var groupIndex = 0; groupIndex < selMgr.ColumnsPerGroup.Count; groupIndex++)
            {
                // for each group
                var groupCells = new List<SingleCompressionRatioCellViewModel>();

                for (var columnIndex = 0; columnIndex < selMgr.ColumnsPerGroup[groupIndex]; columnIndex++)
                {
                    // create the group header, to be used as X-axis label for group
                    groupCells.Add(allCellVms.ElementAt(globalChannelIndex));
                    globalChannelIndex++;
                }

                allCellGroups.Add(new GroupCompressionRatioCellViewModel(groupCells, selMgr.AllGroupSelectionInfos[groupIndex]));
            }
        }

        /// <summary>
        /// One cell per memory channel at the given level, keyed by the channel's model center
        /// frequency; materialized with ToList for the same reason as the ratio cells.
        /// </summary>
        internal static IEnumerable<SingleCellModel> CreateCellModels(IMemory memory, CurveInputLevel curveInputLevel)
        {
            return memory.Channels.Select((channel) =>
                new SingleCellModel(curveInputLevel, channel.ModelCenterFrequency)).ToList<SingleCellModel>();
        }

        /// <summary>
        /// Needs a non-null selection manager. Cells are consumed in order across groups, with
        /// ColumnsPerGroup deciding how many go into each group. Each cell takes the selection info
        /// at its group and column from the row's group list. That list depends only on the row
        /// level, so left and right cells at the same position share one selection info.
        /// </summary>
        private static void CreateCellViewModelsForInputLevelModel(
            Side side, InputLevelModel model, FineTuningSelectionManager selMgr,
            out IEnumerable<IFrequencyAndValue> allCellVms, out IEnumerable<IGroupCellViewModel> allCellGroups)
        {
            var allFreqVms = new List<SingleCellViewModel>();
            var allGrpVms = new List<GroupCellViewModel>();

            allCellVms = allFreqVms;
            allCellGroups = allGrpVms;

            var grpSelInfoList = selMgr.GetGroupSelectionInfoListFromInputLevel(model.CurveInputLevel);

            var globalCellIndex = 0;
            for (var groupIndex = 0; groupIndex < selMgr.ColumnsPerGroup.Count; groupIndex++)
            {
                // for each group
                var groupCells = new List<SingleCellViewModel>();
                GroupCellViewModel grpVM;

                for (var columnIndex = 0; columnIndex < selMgr.ColumnsPerGroup[groupIndex]; columnIndex++)
                {
                    // create the cell
                    var modelFreqVal = model.Cells.ElementAt<SingleCellModel>((int)globalCellIndex);

                    SingleCellViewModel freqVM = new SingleCellViewModel(side, grpSelInfoList[groupIndex].CellSelectionInfos[columnIndex], modelFreqVal);

                    allFreqVms.Add(freqVM);
                    groupCells.Add(freqVM);
                    globalCellIndex++;
                }

                // create the group header, to be used as X-axis label for group
                grpVM = new GroupCellViewModel(groupIndex, side, model.CurveInputLevel, groupCells, grpSelInfoList[groupIndex]);
                allGrpVms.Add(grpVM);
            }
        }

        #endregion LeftInputChannels/RightInputChannels

        #region LeftChannels/RightChannels

        public List<Channel> LeftChannels { get; set; }

        public List<Channel> RightChannels { get; set; }

        /// <summary>
        /// Header text for frequencies below 1000 is the plain number; from 1000 upward it is the
        /// frequency divided by 1000, rounded to one decimal, with suffix "K". Examples: 750 gives
        /// "750"; 1500 gives "1.5" and "K"; 2000 gives "2" and "K" with AlwaysShowK true.
        /// CurrentCulture sets the decimal separator.
        /// </summary>
        private void CreateChannels(FineTuningSelectionManager selMgr)
        {
            this.LeftChannels = null;
            this.RightChannels = null;
            var sideToUse = this.GetSupportedAndCompatibleSideFromCurrentSide();
            foreach (Side side in sideToUse.GetSingleSideIterator())
            {
                FittingInstrument fi = null;
                List<Channel> channelVMs = null;

                if (side == Side.Left)
                {
                    fi = this._LeftFI;
                    this.LeftChannels = new List<Channel>();
                    channelVMs = this.LeftChannels;
                }
                else
                {
                    fi = this._RightFI;
                    this.RightChannels = new List<Channel>();
                    channelVMs = this.RightChannels;
                }

                var memory = fi.CurrentMemory;
                for (int index = 0; index < memory.Channels.Count; index++)
                {
                    var frequency = memory.Channels[index].ModelCenterFrequency;
                    var headerLabel = frequency.ToString(CultureInfo.CurrentCulture);
                    string suffix = "";
                    if (frequency >= 1000)
                    {
                        headerLabel = Math.Round(frequency / 1000d, 1).ToString(CultureInfo.CurrentCulture);
                        suffix = "K";
                    }

                    // Channel i on either side uses selection info i, so the same column on both
                    // sides shares one selection state.
                    var channelVM = new Channel(fi.Side, this, frequency, selMgr.AllChannelSelectionInfos[index])
                    {
                        HeaderLabel = headerLabel,
                        HeaderLabelSuffix = suffix,
                        AlwaysShowK = (frequency % 1000) == 0,
                    };
                    channelVMs.Add(channelVM);
                }
            }
        }

        #endregion LeftChannels/RightChannels

        #region LeftChannelGroups/RightChannelGroups

        public List<ChannelGroup> LeftChannelGroups { get; set; }

        public List<ChannelGroup> RightChannelGroups { get; set; }

        public List<Gog> LeftGogs { get; set; }

        public List<Gog> RightGogs { get; set; }

        /// <summary>
        /// Must run after CreateChannels because group header labels are copied from the channel
        /// view models. The groups walk the channels consecutively: with ColumnsPerGroup [3,2],
        /// group 0 covers channels 0–2 and group 1 channels 3–4. The low and high labels come from
        /// the first and last channel of each span, and each gets "K" when its frequency is at
        /// least 1000.
        /// </summary>
        private void CreateChannelGroups(FineTuningSelectionManager selMgr)
        {
            this.LeftChannelGroups = null;
            this.RightChannelGroups = null;
            var sideToUse = this.GetSupportedAndCompatibleSideFromCurrentSide();
            foreach (Side side in sideToUse.GetSingleSideIterator())
            {
                FittingInstrument fi = null;
                List<ChannelGroup> channelGroupVMs = null;
                List<Channel> channelVMs = null;

                if (side == Side.Left)
                {
                    fi = this._LeftFI;
                    this.LeftChannelGroups = new List<ChannelGroup>();
                    channelGroupVMs = this.LeftChannelGroups;
                    channelVMs = this.LeftChannels;
                }
                else
                {
                    fi = this._RightFI;
                    this.RightChannelGroups = new List<ChannelGroup>();
                    channelGroupVMs = this.RightChannelGroups;
                    channelVMs = this.RightChannels;
                }

                var memory = fi.CurrentMemory;
                var groupChannelCounts = selMgr.ColumnsPerGroup;
                var channelVMIndex = 0;

                var index = 0;
                foreach (var grpSelInfo in selMgr.AllGroupSelectionInfos)
                {
                    double frequencyLo = memory.Channels[channelVMIndex].ModelCenterFrequency;
                    // Last channel of the group is start + count - 1; with start 3 and count 2
                    // that is channel 4.
                    double frequencyHi = memory.Channels[channelVMIndex + groupChannelCounts[index] - 1].ModelCenterFrequency;
                    var channelGroupVM = new ChannelGroup(fi.Side, index, grpSelInfo)
                    {
                        ColumnCount = groupChannelCounts[index],
                        // LO
                        HeaderLabelMin = channelVMs[channelVMIndex].HeaderLabel,
                        HeaderLabelSuffixMin = frequencyLo >= 1000 ? "K" : "",
                        AlwaysShowKMin = (frequencyLo % 1000) == 0,

                        // HI
                        HeaderLabelMax = channelVMs[channelVMIndex + groupChannelCounts[index] - 1].HeaderLabel,
                        HeaderLabelSuffixMax = frequencyHi >= 1000 ? "K" : "",
                        AlwaysShowKMax = (frequencyHi % 1000) == 0,
                        Index = index,
                    };
                    channelGroupVMs.Add(channelGroupVM);
                    // Moves the start to the first channel of the next group, so the counts must
                    // add up to no more than the number of channels.
                    channelVMIndex += channelGroupVM.ColumnCount;
                    index++;
                }
            }
        }

        /// <summary>
        /// Must run after CreateChannelGroups: each Gog takes the next GroupsPerGog[i] channel
        /// groups in order and becomes their ParentGog. Example: GroupsPerGog [2,1] gives Gog 0
        /// groups 0 and 1, and Gog 1 group 2.
        /// </summary>
        private void CreateGogs(FineTuningSelectionManager selMgr)
        {
            this.LeftGogs = null;
            this.RightGogs = null;
            var sideToUse = this.GetSupportedAndCompatibleSideFromCurrentSide();
            foreach (Side side in sideToUse.GetSingleSideIterator())
            {
                FittingInstrument fi = null;
                List<Gog> gogVMs = null;
                List<ChannelGroup> channelGroupVMs = null;

                if (side == Side.Left)
                {
                    fi = this._LeftFI;
                    // The chained assignment stores the new list in the side property and in the
                    // local used below.
                    gogVMs = this.LeftGogs = new List<Gog>();
                    channelGroupVMs = this.LeftChannelGroups; // This list should have had its values already rendered
                }
                else
                {
                    fi = this._RightFI;
                    gogVMs = this.RightGogs = new List<Gog>();
                    channelGroupVMs = this.RightChannelGroups; // This list should have had its values already rendered
                }

                var memory = fi.CurrentMemory;
                var gogIdx = 0;
                var channelGroupVMIndex = 0;

                foreach (var grpSelInfo in selMgr.AllGogSelectionInfos)
                {
                    var gogVM = new Gog(side, gogIdx, grpSelInfo)
                    {
                        GroupCount = selMgr.GroupsPerGog[gogIdx],
                        HeaderLabel = selMgr.GogHeaders[gogIdx],
                    };
                    gogVMs.Add(gogVM);

                    for (var idx = 0; idx < gogVM.GroupCount; idx++)
                    {
                        // The group index keeps counting across Gogs, so each channel group is
                        // attached to exactly one Gog.
                        var channelGroupVM = channelGroupVMs[channelGroupVMIndex];
                        channelGroupVM.ParentGog = gogVM;
                        gogVM.ChannelGroups.Add(channelGroupVM);
                        channelGroupVMIndex++;
                    }

                    gogIdx++;
                }
            }
        }
        #endregion LeftChannelGroups/RightChannelGroups

        #region ClickGogHeader Command

        /// <summary>
        /// Copies each entry of the parent's GogsCollapsed list to the Gog at the same index on
        /// every built side, so those lists must be at least as long as GogsCollapsed. Selection is
        /// pruned in each collapsed Gog, and the up/down lists are rebuilt once at the end.
        /// </summary>
        internal void UpdateChannelGroupsCollapsedState()
        {
            // This will sync the left/right view models with the new collapsed values,
            // AND prune the select cells, and sync the selection in the model!
            for (var idx = 0; idx < this.ParentViewModel.GogsCollapsed.Count; idx++)
            {
                var collapsed = this.ParentViewModel.GogsCollapsed[idx];
                if (this.LeftGogs != null)
                {
                    this.LeftGogs[idx].Collapsed = collapsed;
                }

                if (this.RightGogs != null)
                {
                    this.RightGogs[idx].Collapsed = collapsed;
                }

                if (collapsed)
                {
                    this.ClearSelectedCellsInCollapsedGog(idx);
                }
            }
            RecalcSelectedCellsForUpDownButton();
        }

        /// <summary>
        /// Visits only the Soft, Medium, Loud and MaxOutput rows, so compression-ratio cells are
        /// not touched. A group is cleared when some but not all of its cells are selected.
        /// Example: 2 of 3 selected means all three are cleared; 3 of 3 or 0 of 3 are left as they
        /// are.
        /// </summary>
        private void ClearSelectedCellsInCollapsedGog(int idxGog)
        {
            var gogSelInfo = this.FineTuningSelectionManager.AllGogSelectionInfos[idxGog];
            foreach (var curIL in new CurveInputLevel[] { CurveInputLevel.Soft, CurveInputLevel.Medium, CurveInputLevel.Loud, CurveInputLevel.MaxOutput })
            {
                foreach (var grpSelInfo in gogSelInfo.GroupSelectionInfos)
                {
                    var allCellSelInfosForGrp = this.FineTuningSelectionManager.GetAllCellSelectionInfosForGroup(curIL, grpSelInfo.Index);
                    if (!allCellSelInfosForGrp.All(c => c.Selected))  // check for All, as that gets the font "smaller" and "hover" selected, otherwise it never clears... BUG?
                    {
                        // Only clear the cells in *this* group, but if none were selected, then just ignore
                        var first = allCellSelInfosForGrp.Find(c => c.Selected);
                        if (first != null)  // at least one cell was selected in this group for this gog for this input level
                        {
                            allCellSelInfosForGrp.ForEach(c => c.Selected = false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears every MaxOutput cell selection and refreshes the up/down lists, so hidden
        /// MaxOutput cells cannot stay part of an adjustment.
        /// </summary>
        internal void DeselectMaxOutputCellsWhenRowGetsHidden()
        {
            this.FineTuningSelectionManager.GetAllCellSelectionInfosForInputLevel(CurveInputLevel.MaxOutput).ForEach(c => c.Selected = false);
            RecalcSelectedCellsForUpDownButton();
        }

        /// <summary>
        /// Each read of the property returns a new command instance. A parameter that is not an int
        /// targets Gog 0. The parent's collapsed flag is flipped first, then the view models are
        /// synced and pruned, and only after that is the parent's collapsed event raised.
        /// </summary>
        public DelegateCommand GogHeaderClickCommand
        {
            get
            {
                // parameter should be int type
                return new DelegateCommand(obj =>
                {
                    var idxGog = 0;
                    if (obj is int)
                    {
                        idxGog = (int)obj;
                    }

                    this.ParentViewModel.GogsCollapsed[idxGog] = !this.ParentViewModel.GogsCollapsed[idxGog];
                    // Uses the left Gogs when they exist and otherwise the right ones; both are
                    // built from the same selection manager, so index idxGog refers to the same
                    // Gog on either side.
                    var gog = (this.LeftGogs != null) ? this.LeftGogs[idxGog] : this.RightGogs[idxGog];
                    TrackData.TrackFineTuningExpanderClicked(idxGog, gog.Collapsed);
                    this.UpdateChannelGroupsCollapsedState();

                    this.ParentViewModel.FireAllGroupsCollapsedEvent();
                });
            }
        }
        #endregion ClickGogHeader Command

        #region Whole Row Selection

        /// <summary>
        /// Rows are hidden only by type: compression-ratio rows follow CRRowsVisible and the
        /// MaxOutput row follows MPORowVisible; Loud, Medium and Soft rows are never changed here.
        /// </summary>
        public void UpdateRowHiddenState()
        {
            foreach (List<InputLevel> inputLevels in new List<InputLevel>[] { this.LeftInputLevels, this.RightInputLevels })
            {
                if (inputLevels == null)
                {
                    continue;
                }
                foreach (InputLevel inputLevel in inputLevels)
                {
                    if (inputLevel.IsCR1 || inputLevel.IsCR2)
                    {
                        inputLevel.Hidden = !this.ParentViewModel.CRRowsVisible;
                    }
                    if (inputLevel.CurveInputLevel == CurveInputLevel.MaxOutput)
                    {
                        inputLevel.Hidden = !this.ParentViewModel.MPORowVisible;
                    }
                }
            }
        }

        /// <summary>
        /// Hover selection only: existing hover state is cleared first, so moving from one row
        /// button to another never leaves two rows hover-selected; hard selections are untouched.
        /// </summary>
        public void HoverSelectAllCellsOnRow(CurveInputLevel cil, bool select)
        {
            this.FineTuningSelectionManager.SuppressSelectedChangedEvent();
            this.FineTuningSelectionManager.DeselectAllCells_HoverOnly();
            var allCellSelInfos = this.FineTuningSelectionManager.GetAllCellSelectionInfosForInputLevel(cil);
            foreach (var cellInfo in allCellSelInfos)
            {
                cellInfo.HoverSelected = select;
            }
            this.FineTuningSelectionManager.StopSuppressingSelectedChangedEvent(true);
        }

        /// <summary>
        /// Same as the row hover, but for the three gain rows together; MaxOutput and the ratio
        /// rows are not included.
        /// </summary>
        public void HoverSelectAllGainCells(bool select)
        {
            this.FineTuningSelectionManager.SuppressSelectedChangedEvent();
            this.FineTuningSelectionManager.DeselectAllCells_HoverOnly();
            foreach (var gainCIL in new CurveInputLevel[] { CurveInputLevel.Loud, CurveInputLevel.Medium, CurveInputLevel.Soft })
            {
                var grpList = this.FineTuningSelectionManager.GetGroupSelectionInfoListFromInputLevel(gainCIL);
                foreach (var grp in grpList)
                {
                    foreach (var cell in grp.CellSelectionInfos)
                    {
                        cell.HoverSelected = select;
                    }
                }
            }
            this.FineTuningSelectionManager.StopSuppressingSelectedChangedEvent(true);
        }

        /// <summary>
        /// Returns false at the first unselected cell. hoverSelectedOnly becomes true if any
        /// selected cell is selected by hover only. A row without groups returns true with
        /// hoverSelectedOnly false.
        /// </summary>
        private bool IsWholeRowSelected(CurveInputLevel cil, out bool hoverSelectedOnly)
        {
            hoverSelectedOnly = false;
            var grpList = this.FineTuningSelectionManager.GetGroupSelectionInfoListFromInputLevel(cil);
            foreach (var grp in grpList)
            {
                foreach (var cell in grp.CellSelectionInfos)
                {
                    if (!cell.Selected)
                    {
                        return false;
                    }

                    if (cell.IsHoverSelectedOnly()) // Note: Could be IsHardSelected(), as Selected must be true already at this point
                    {
                        hoverSelectedOnly = true;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Stops at the first selected cell; an empty row gives false.
        /// </summary>
        private bool IsAtLeastOneCellOnRowSelected(CurveInputLevel cil)
        {
            var grpList = this.FineTuningSelectionManager.GetGroupSelectionInfoListFromInputLevel(cil);
            foreach (var grp in grpList)
            {
                foreach (var cell in grp.CellSelectionInfos)
                {
                    if (cell.Selected)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Recomputes all cached row flags before raising PropertyChanged, because the getters
        /// below only return these fields. Example: Loud and Soft fully hard-selected and Medium
        /// fully selected with one hover-only cell gives AllGainCellsSelected true and
        /// AllGainCellsSelectedHoverOnly true; MaxOutput never counts toward the gain flags.
        /// </summary>
        internal void FireEventsForRowsSelectedProperties()
        {
            this._allGainCellsSelected = false;
            this._allGainCellsSelectedHoverOnly = false;

            bool hoverOnly;
            if (this.IsWholeRowSelected(CurveInputLevel.Loud, out hoverOnly))
            {
                this._allLoudCellsSelected = true;
                this._allLoudCellsSelectedHoverOnly = hoverOnly;
            }
            else
            {
                this._allLoudCellsSelected = false;
                this._allLoudCellsSelectedHoverOnly = false;
            }
            if (this.IsWholeRowSelected(CurveInputLevel.Medium, out hoverOnly))
            {
                this._allAverageCellsSelected = true;
                this._allAverageCellsSelectedHoverOnly = hoverOnly;
            }
            else
            {
                this._allAverageCellsSelected = false;
                this._allAverageCellsSelectedHoverOnly = false;
            }
            if (this.IsWholeRowSelected(CurveInputLevel.Soft, out hoverOnly))
            {
                this._allSoftCellsSelected = true;
                this._allSoftCellsSelectedHoverOnly = hoverOnly;
            }
            else
            {
                this._allSoftCellsSelected = false;
                this._allSoftCellsSelectedHoverOnly = false;
            }

            if (this.IsWholeRowSelected(CurveInputLevel.MaxOutput, out hoverOnly))
            {
                this._allMaxOutputCellsSelected = true;
                this._allMaxOutputCellsSelectedHoverOnly = hoverOnly;
            }
            else
            {
                this._allMaxOutputCellsSelected = false;
                this._allMaxOutputCellsSelectedHoverOnly = false;
            }

            this._allGainCellsSelected = this._allLoudCellsSelected && this._allAverageCellsSelected && this._allSoftCellsSelected;
            this._allGainCellsSelectedHoverOnly = this._allGainCellsSelected &&
                (this._allLoudCellsSelectedHoverOnly || this._allAverageCellsSelectedHoverOnly || this._allSoftCellsSelectedHoverOnly);

            // These raw flags also count full rows; the AtLeastOne getters remove that case.
            this._atLeastOneLoudCellSelected = this.IsAtLeastOneCellOnRowSelected(CurveInputLevel.Loud);
            this._atLeastOneAverageCellSelected = this.IsAtLeastOneCellOnRowSelected(CurveInputLevel.Medium);
            this._atLeastOneSoftCellSelected = this.IsAtLeastOneCellOnRowSelected(CurveInputLevel.Soft);
            this._atLeastOneMaxOutputCellSelected = this.IsAtLeastOneCellOnRowSelected(CurveInputLevel.MaxOutput);

            RaisePropertyChanged(() => this.AllGainCellsSelected);
            RaisePropertyChanged(() => AllLoudCellsSelected);
            RaisePropertyChanged(() => AllAverageCellsSelected);
            RaisePropertyChanged(() => AllSoftCellsSelected);
            RaisePropertyChanged(() => AllMaxOutputCellsSelected);
            RaisePropertyChanged(() => AllGainCellsSelectedHoverOnly);
            RaisePropertyChanged(() => AllLoudCellsSelectedHoverOnly);
            RaisePropertyChanged(() => AllAverageCellsSelectedHoverOnly);
            RaisePropertyChanged(() => AllSoftCellsSelectedHoverOnly);
            RaisePropertyChanged(() => AllMaxOutputCellsSelectedHoverOnly);
            RaisePropertyChanged(() => AtLeastOneLoudCellSelected);
            RaisePropertyChanged(() => AtLeastOneAverageCellSelected);
            RaisePropertyChanged(() => AtLeastOneSoftCellSelected);
            RaisePropertyChanged(() => AtLeastOneMaxOutputCellSelected);
        }

        /// <summary>
        /// Cached result of FireEventsForRowsSelectedProperties; read-only, so only that method
        /// changes it.
        /// </summary>
        private bool _allGainCellsSelected = false;
        public bool AllGainCellsSelected
        {
            get
            {
                return this._allGainCellsSelected;
            }
        }

        private bool _allGainCellsSelectedHoverOnly = false;
        public bool AllGainCellsSelectedHoverOnly
        {
            get
            {
                return this._allGainCellsSelectedHoverOnly;
            }
        }

        private bool _allLoudCellsSelected = false;
        public bool AllLoudCellsSelected
        {
            get
            {
                return this._allLoudCellsSelected;
            }
        }

        private bool _allLoudCellsSelectedHoverOnly = false;
        public bool AllLoudCellsSelectedHoverOnly
        {
            get
            {
                return this._allLoudCellsSelectedHoverOnly;
            }
        }

        private bool _allAverageCellsSelected = false;
        public bool AllAverageCellsSelected
        {
            get
            {
                return this._allAverageCellsSelected;
            }
        }

        private bool _allAverageCellsSelectedHoverOnly = false;
        public bool AllAverageCellsSelectedHoverOnly
        {
            get
            {
                return this._allAverageCellsSelectedHoverOnly;
            }
        }

        private bool _allSoftCellsSelected = false;
        public bool AllSoftCellsSelected
        {
            get
            {
                return this._allSoftCellsSelected;
            }
        }

        private bool _allSoftCellsSelectedHoverOnly = false;
        public bool AllSoftCellsSelectedHoverOnly
        {
            get
            {
                return this._allSoftCellsSelectedHoverOnly;
            }
        }

        private bool _allMaxOutputCellsSelected = false;
        public bool AllMaxOutputCellsSelected
        {
            get
            {
                return this._allMaxOutputCellsSelected;
            }
        }

        private bool _allMaxOutputCellsSelectedHoverOnly = false;
        public bool AllMaxOutputCellsSelectedHoverOnly
        {
            get
            {
                return this._allMaxOutputCellsSelectedHoverOnly;
            }
        }

        private bool _atLeastOneLoudCellSelected = false;
        /// <summary>
        /// True only for a partly selected row: 3 of 12 Loud cells selected gives true; all 12
        /// gives false because AllLoudCellsSelected wins.
        /// </summary>
        public bool AtLeastOneLoudCellSelected
        {
            get
            {
                return this._atLeastOneLoudCellSelected && !this.AllLoudCellsSelected;
            }
        }

        private bool _atLeastOneAverageCellSelected = false;
        public bool AtLeastOneAverageCellSelected
        {
            get
            {
                return this._atLeastOneAverageCellSelected && !this.AllAverageCellsSelected;
            }
        }

        private bool _atLeastOneSoftCellSelected = false;
        public bool AtLeastOneSoftCellSelected
        {
            get
            {
                return this._atLeastOneSoftCellSelected && !this.AllSoftCellsSelected;
            }
        }

        private bool _atLeastOneMaxOutputCellSelected = false;
        public bool AtLeastOneMaxOutputCellSelected
        {
            get
            {
                return this._atLeastOneMaxOutputCellSelected && !this.AllMaxOutputCellsSelected;
            }
        }
        #endregion Whole Row Selection

        #region CR/MPO buttons for Tablemode

        /// <summary>
        /// CR and MPO display are exclusive: showing one hides the other, then row visibility is
        /// reapplied and the chosen mode is tracked.
        /// </summary>
        public DelegateCommand DisplayCRCommand
        {
            get
            {
                return new DelegateCommand((_) =>
                {
                    this.ParentViewModel.CRRowsVisible = true;
                    this.ParentViewModel.MPORowVisible = false;
                    this.UpdateRowHiddenState();
                    TrackData.TrackFineTuningTableMode("CR");
                });
            }
        }

        public DelegateCommand DisplayMPOCommand
        {
            get
            {
                return new DelegateCommand((_) =>
                {
                    this.ParentViewModel.MPORowVisible = true;
                    this.ParentViewModel.CRRowsVisible = false;
                    this.UpdateRowHiddenState();
                    TrackData.TrackFineTuningTableMode("MPO");
                });
            }
        }
        #endregion CR/MPO buttons for Tablemode

        #region Individual Input Level buttons (Loud, Average, Soft)

        /// <summary>
        /// Shared body of the four row buttons: clear all selections, toggle the row's cells, end
        /// the event batch, then rebuild the up/down lists.
        /// </summary>
        private DelegateCommand CreateInputLevelClickCommand(CurveInputLevel cil)
        {
            return new DelegateCommand((_) =>
            {
                this.FineTuningSelectionManager.SuppressSelectedChangedEvent();
                this.FineTuningSelectionManager.DeselectAllCells();
                this.FineTuningSelectionManager.ToggleSelectAllCellsForRow(cil);
                this.FineTuningSelectionManager.StopSuppressingSelectedChangedEvent(true);
                this.RecalcSelectedCellsForUpDownButton();
            });
        }

        public DelegateCommand ClickLoudInputLevelCommand
        {
            get
            {
                return this.CreateInputLevelClickCommand(CurveInputLevel.Loud);
            }
        }

        /// <summary>
        /// Built on every read from the translated text and the current side's instrument model
        /// input level, so it reflects level changes once PropertyChanged is raised.
        /// </summary>
        public string LoudButtonTooltip
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, GlobalResources.UITranslator.GetString(InspireStringKeys.OnlyOnThisRowLoud), this.GetInstrument(this.CurrentSide).Instrument.Model.LoudInputLevel);
            }
        }

        public DelegateCommand ClickAverageInputLevelCommand
        {
            get
            {
                return this.CreateInputLevelClickCommand(CurveInputLevel.Medium);
            }
        }

        public string AvgButtonTooltip
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, GlobalResources.UITranslator.GetString(InspireStringKeys.OnlyOnThisRowAverage), this.GetInstrument(this.CurrentSide).Instrument.Model.AverageInputLevel);
            }
        }

        public DelegateCommand ClickSoftInputLevelCommand
        {
            get
            {
                return this.CreateInputLevelClickCommand(CurveInputLevel.Soft);
            }
        }

        public string SoftButtonTooltip
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, GlobalResources.UITranslator.GetString(InspireStringKeys.OnlyOnThisRowSoft), this.GetInstrument(this.CurrentSide).Instrument.Model.SoftInputLevel);
            }
        }

        /// <summary>
        /// The tooltip getters cache nothing, so raising PropertyChanged is enough to make bindings
        /// show the new input levels.
        /// </summary>
        public void OnTargetInputLevelsChanged()
        {
            this.RaisePropertyChanged(() => this.SoftButtonTooltip);
            this.RaisePropertyChanged(() => this.AvgButtonTooltip);
            this.RaisePropertyChanged(() => this.LoudButtonTooltip);
        }

        public DelegateCommand ClickMaxOutputInputLevelCommand
        {
            get
            {
                return this.CreateInputLevelClickCommand(CurveInputLevel.MaxOutput);
            }
        }
        #endregion Individual Input Level buttons

        #region All Input Levels button

        /// <summary>
        /// Same pattern as the row buttons, but toggles every cell of the table instead of one row.
        /// </summary>
        public DelegateCommand ClickAllInputLevelsCommand
        {
            get
            {
                return new DelegateCommand((_) =>
                    {
                        this.FineTuningSelectionManager.SuppressSelectedChangedEvent();
                        this.FineTuningSelectionManager.DeselectAllCells();
                        this.FineTuningSelectionManager.ToggleSelectAllCells();
                        this.FineTuningSelectionManager.StopSuppressingSelectedChangedEvent(true);
                        this.RecalcSelectedCellsForUpDownButton();
                    });
            }
        }
        #endregion All Input Levels button
        #endregion Full tables

        /// <summary>
        /// Decides which sides get table rows. A non-binaural supported side is returned unchanged.
        /// Binaural is kept only when the pair is binaurally compatible and each instrument has the
        /// other's current memory index among its visible memories. Example: left on memory 2 while
        /// the right instrument has no visible memory 2 falls back to CurrentSide.
        /// </summary>
        internal Side GetSupportedAndCompatibleSideFromCurrentSide()
        {
            var retVal = this.SupportedSide;
            if (this.SupportedSide != Side.Binaural)
            {
                return retVal;
            }
            else if (!this.ViewModelContext.BinauralCompatibilityProvider.IsBinaurallyIncompatible
                && this.ViewModelContext.RightInstrument.Instrument.Memories.ContainsVisibleMemoryIndex(this.ViewModelContext.LeftInstrument.CurrentMemoryIndex)
                && this.ViewModelContext.LeftInstrument.Instrument.Memories.ContainsVisibleMemoryIndex(this.ViewModelContext.RightInstrument.CurrentMemoryIndex))
            {
                return Side.Binaural;
            }

            return this.CurrentSide;
        }
    }
}
