/*
 * Drives a tinnitus stimulus table: one row of per-band cells for each ear that the current side
 * setting includes, with channel, channel-group and group-of-groups headers above it. The
 * constructor reads the band controllers for the current memory from the parent's tinnitus
 * features. It then builds channels, channel groups, gogs and the input-level row in that order,
 * each step reading what an earlier step built plus the selection infos held by the shared
 * TinnitusSelectionManager. Clicks, shift-clicks, ctrl-clicks and drags arrive through the lasso
 * callbacks and become selection changes on the manager's selection infos. After them, the
 * per-side lists that the up/down buttons act on are rebuilt. The Update methods push the band
 * controllers' stimulus levels into the cells, and Dispose releases the cell and header view
 * models that were built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Fitting;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
  public class TinnitusFittingViewModel : AdjustmentFittingViewModel, LassoTracker.ILassoGroupMonitor, IDisposable
  {
    #region properties
    public TinnitusTablesViewModel ParentViewModel { get; private set; }
    public TinnitusSelectionManager TinnitusSelectionManager { get; private set; }
    public UpDownBinauralAdjustmentViewModel UpDownBinauralAdjustmentViewModel { get; private set; }

    /// <summary>
    /// Band controllers for the current memory, one per band in band order. Index i here lines up
    /// with channel i, cell i and channel selection info i throughout the class.
    /// </summary>
    private List<ITinnitusBandController> _leftBandControllers;
    private List<ITinnitusBandController> _rightBandControllers;
    #endregion

    #region constructors
    public TinnitusFittingViewModel(TinnitusTablesViewModel parentVM, UpDownBinauralAdjustmentViewModel upDownBinauralAdjustmentViewModel, TinnitusSelectionManager tinnitusSelectionManager)
        : base(parentVM.ViewModelContext)
    {
      // The build order matters. SetupBandControllers needs ParentViewModel set, and the cells
      // take their frequencies from the band controllers. CreateChannelGroups copies header labels
      // from the channels just created, and CreateGogs attaches the channel groups just created,
      // so reordering these calls would index empty or null lists.
      ParentViewModel = parentVM;
      SetupBandControllers(SupportedSide);
      TinnitusSelectionManager = tinnitusSelectionManager;
      UpDownBinauralAdjustmentViewModel = upDownBinauralAdjustmentViewModel;
      CreateChannels(TinnitusSelectionManager);
      CreateChannelGroups(TinnitusSelectionManager);
      CreateGogs(TinnitusSelectionManager);
      CreateInputLevels(TinnitusSelectionManager);

      // Keeps the band controller lists in step with memory switches; the handler reloads only the
      // controllers.
      ParentViewModel.CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
    }

    private void SetupBandControllers(Side supportedSide)
    {
      _leftBandControllers = new List<ITinnitusBandController>();
      _rightBandControllers = new List<ITinnitusBandController>();

      // Each side yielded fills only its own list; a side whose tinnitus feature is null keeps an
      // empty list.
      var supportedSides = supportedSide.GetSingleSideIterator();
      foreach (var side in supportedSides)
      {
        var tinnitusFeature = side == Side.Left ? ParentViewModel.LeftTinnitusFeature : ParentViewModel.RightTinnitusFeature;
        if (tinnitusFeature != null)
        {
          for (int i = 0; i < tinnitusFeature.BandCount; i++)
          {
            if (side == Side.Left)
            {
              _leftBandControllers.Add(tinnitusFeature.GetBandController(ParentViewModel.CurrentMemoryIndexProvider.CurrentMemoryIndex, i));
            }
            if (side == Side.Right)
            {
              _rightBandControllers.Add(tinnitusFeature.GetBandController(ParentViewModel.CurrentMemoryIndexProvider.CurrentMemoryIndex, i));
            }
          }
        }
      }
    }

    /// <summary>
    /// Rebuilds both controller lists from scratch for the new current memory index.
    /// </summary>
    private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
    {
      SetupBandControllers(SupportedSide);
    }
    #endregion

    #region IDisposable Members
    /// <summary>
    /// Disposes the cell and group-cell view models in each row that implement IDisposable, then
    /// the channels, channel groups and gogs of both sides. A side whose lists were never built
    /// holds null and is skipped.
    /// </summary>
    public void Dispose()
    {
      // Dispose view models.
      foreach (List<InputLevel> inputLevels in new List<InputLevel>[] { LeftInputLevels, RightInputLevels })
      {
        if (inputLevels != null)
        {
          foreach (var row in inputLevels)
          {
            foreach (var cell in row.Cells)
            {
              if (cell is IDisposable) ((IDisposable)cell).Dispose();
            }
            foreach (var groupCell in row.GroupCells)
            {
              if (groupCell is IDisposable) ((IDisposable)groupCell).Dispose();
            }
          }
        }
      }

      foreach (List<Channel> channels in new List<Channel>[] { LeftChannels, RightChannels })
      {
        if (channels != null)
        {
          foreach (var channel in channels) channel.Dispose();
        }
      }

      foreach (List<ChannelGroup> channelGroups in new List<ChannelGroup>[] { LeftChannelGroups, RightChannelGroups })
      {
        if (channelGroups != null)
        {
          foreach (var channelGroup in channelGroups) channelGroup.Dispose();
        }
      }
      foreach (List<Gog> gogs in new List<Gog>[] { LeftGogs, RightGogs })
      {
        if (gogs != null)
        {
          foreach (var gog in gogs) gog.Dispose();
        }
      }
    }
    #endregion

    #region CollectionViewSource Bindings
    private bool _leftSideIsEnabled;

    public bool LeftSideIsEnabled
    {
      get { return _leftSideIsEnabled; }
      set
      {
        // The setter acts only on a real change, so re-setting the same value raises nothing and
        // does not recalculate. AreRowButtonsEnabled is raised too because it is derived from both
        // side flags. Enabling a side rebuilds the up/down lists so they match the current
        // selection once the side is usable.
        if (value != _leftSideIsEnabled)
        {
          _leftSideIsEnabled = value;
          RaisePropertyChanged(() => LeftSideIsEnabled);
          RaisePropertyChanged(() => AreRowButtonsEnabled);

          if (value)
          {
            RecalcSelectedCellsForUpDownButton();
          }
        }
      }
    }

    private bool _rightSideIsEnabled;

    public bool RightSideIsEnabled
    {
      get { return _rightSideIsEnabled; }
      set
      {
        // Same pattern as LeftSideIsEnabled, for the right side.
        if (value != _rightSideIsEnabled)
        {
          _rightSideIsEnabled = value;
          RaisePropertyChanged(() => RightSideIsEnabled);
          RaisePropertyChanged(() => AreRowButtonsEnabled);

          if (value)
          {
            RecalcSelectedCellsForUpDownButton();
          }
        }
      }
    }

    /// <summary>
    /// True while either side is enabled. It has no field of its own, so both side setters raise
    /// its change notification.
    /// </summary>
    public bool AreRowButtonsEnabled
    {
      get { return RightSideIsEnabled || LeftSideIsEnabled; }
    }

    /// <summary>
    /// Rewrites every cell value from the tinnitus feature's band controller for the current
    /// memory, matching cells to bands by position in the row: the first cell gets band 0, the
    /// second band 1, and so on. Sides outside GetSupportedAndCompatibleSideFromCurrentSide are
    /// skipped, so an incompatible binaural fitting refreshes only the current side.
    /// </summary>
    public void UpdateTablesWithModelData(Side side)
    {
      var sides = side.GetSingleSideIterator();

      foreach (var s in sides)
      {
        if (GetSupportedAndCompatibleSideFromCurrentSide().IsSideIncluded(s))
        {
          var il = s == Side.Left ? LeftInputLevels : RightInputLevels;
          var tinnitus = s == Side.Left ? ParentViewModel.LeftTinnitusFeature : ParentViewModel.RightTinnitusFeature;


          if (tinnitus != null)
          {

            foreach (var inputLevel in il)
            {
              // The band index restarts at 0 for each row because a row holds one cell per band.
              int i = 0;
              foreach (var cellObj in inputLevel.Cells)
              {
                // A cell that is not a SingleCellViewModel is left unchanged but still advances
                // the band index, which keeps later cells aligned with their bands.
                SingleCellViewModel cell = cellObj as SingleCellViewModel;
                if (cell != null && tinnitus != null)
                {
                  cell.Value = tinnitus.GetBandController(ParentViewModel.CurrentMemoryIndexProvider.CurrentMemoryIndex, i).StimulusLevelAs2cc;
                }
                i++;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Refreshes one band's cells on the given side or sides from the controllers cached by
    /// SetupBandControllers, rather than asking the feature again. bandIndex must be valid both for
    /// that side's controller list and for each row's cells, otherwise indexing throws.
    /// </summary>
    public void UpdateSpecificBandWithModelData(Side side, int bandIndex)
    {
      var sides = side.GetSingleSideIterator();
      foreach (var s in sides)
      {
        var il = s == Side.Left ? LeftInputLevels : RightInputLevels;
        // A side whose rows were never built is skipped before its controller list is indexed.
        if (il == null) continue;
        var tinnitus = s == Side.Left ? _leftBandControllers[bandIndex] : _rightBandControllers[bandIndex];

        foreach (var inputLevel in il)
        {
          // The cast requires Cells to be a List<SingleCellViewModel>; any other collection type
          // throws InvalidCastException.
          SingleCellViewModel cell = ((List<SingleCellViewModel>)inputLevel.Cells)[bandIndex];
          if (cell != null)
          {
            cell.Value = tinnitus.StimulusLevelAs2cc;
          }
        }
      }
    }

    /// <summary>
    /// Copies the stimulus-enabled flags from the parent, then refreshes the row-selection
    /// properties so controls bound to them match.
    /// </summary>
    internal void UpdateEnabledState()
    {
      LeftSideIsEnabled = ParentViewModel.LeftStimulusEnabled;
      RightSideIsEnabled = ParentViewModel.RightStimulusEnabled;
      FireEventsForRowsSelectedProperties();
    }

    #endregion

    #region LassoSelection Commands

    /// <summary>
    /// Decides per click what the lasso tracker does. Shift alone selects the range from the stored
    /// anchor to the clicked element, and Ctrl alone toggles or adds the clicked element. A plain
    /// click stores the element as the anchor and returns true so the tracker starts a drag. With
    /// both Shift and Ctrl the Shift branch is taken, nothing is selected, and false is returned.
    /// </summary>
    public bool OnBeginLasso(FrameworkElement startElem, bool Shift, bool Ctrl) //return true if object is draggable
    {
      if (Shift)
      {
        if (!Ctrl) // Special case - control + shift always does display channel selection even if table select is on
        {
          OnShiftClickElement(startElem);        // Do shift-selection thing immediately.
          // The up/down lists are rebuilt here because no drag follows to trigger a rebuild later.
          RecalcSelectedCellsForUpDownButton();
        }

        return false; // Do not support drag-selection for shift selection or control-shift selection.
      }
      else if (Ctrl)
      {
        if (!Shift) // Special case - control + shift always does display channel selection even if table select is on
        {
          OnControlClickElement(startElem);      // Do control-selection thing immediately.
          RecalcSelectedCellsForUpDownButton();
        }

        return false; // Do not support drag-selection for control selection or control-shift selection.
      }
      else
      {
        // Only a plain click moves the anchor, so repeated shift-clicks all extend from the same
        // starting element.
        _shiftAnchor = startElem;                // Do not do control selection - this is a normal click-and-drag.

        return true;
      }
    }

    /// <summary>
    /// Called as the drag rectangle changes. The whole selection is replaced by the elements
    /// currently inside it, so shrinking the lasso deselects cells it no longer covers. Each
    /// element's DataContext sets the scope: a single cell, all cells of a group cell, all cells of
    /// a channel, or all cells of every channel in a channel group.
    /// </summary>
    public void OnLassoedElementsChanged(List<FrameworkElement> elements)
    {
      if (DoSelectedElementsIntersectMultipleInputLevels(elements))
      {
        LassoAllInputLevels(elements);
        return;
      }

      // The deselect-then-reselect sequence is bracketed between suppressing the manager's
      // selected-changed event and resuming it, instead of being reported cell by cell.
      TinnitusSelectionManager.SuppressSelectedChangedEvent();
      TinnitusSelectionManager.DeselectAllCells();

      foreach (var elem in elements)
      {
        object dc = elem.DataContext;

        if (dc is SingleCellViewModel)
        {
          ((SingleCellViewModel)dc).CellSelectionInfo.Selected = true;
        }
        else if (dc is GroupCellViewModel)
        {
          ((GroupCellViewModel)dc).CellGroupSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = true);
        }
        else if (dc is Channel)
        {
          ((Channel)dc).ChannelSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = true);
        }
        else if (dc is ChannelGroup)
        {
          ((ChannelGroup)dc).ChannelGroupSelectionInfo.ChannelSelectionInfos.ForEach(
            cgsi => cgsi.CellSelectionInfos.ForEach(csi => csi.Selected = true));
        }
      }

      TinnitusSelectionManager.StopSuppressingSelectedChangedEvent(true);

      RecalcSelectedCellsForUpDownButton();
    }

    private bool DoSelectedElementsIntersectMultipleInputLevels(List<FrameworkElement> elements)
    {
      return false;
    }

    private void LassoAllInputLevels(List<FrameworkElement> elements)
    {
      TinnitusSelectionManager.SuppressSelectedChangedEvent();
      TinnitusSelectionManager.DeselectAllCells();

      // Only supports filling rows at the moment.
      foreach (var elem in elements)
      {
        object dc = elem.DataContext;

        if (dc is SingleCellViewModel)
        {
          var scvm = (SingleCellViewModel)dc;
          var chan = GetChannelFromCell(scvm);
          chan.ChannelSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = true);
        }
        else if (dc is GroupCellViewModel)
        {
          var gcvm = (GroupCellViewModel)dc;
          foreach (var chan in GetChannelsFromCellGroup(gcvm))
          {
            chan.ChannelSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = true);
          }
        }
      }

      TinnitusSelectionManager.StopSuppressingSelectedChangedEvent(true);

      RecalcSelectedCellsForUpDownButton();
    }

    /// <summary>
    /// Get the Channel that this cell lives in.
    /// </summary>
    private Channel GetChannelFromCell(SingleCellViewModel cellVM)
    {
      // Finds the channel by frequency in the current side's channel list; returns null when no
      // channel has that frequency.
      return (CurrentSide == Side.Left ? LeftChannels : RightChannels)
        .FirstOrDefault(chan => chan.Frequency == cellVM.Frequency);
    }

    private IEnumerable<Channel> GetChannelsFromCellGroup(GroupCellViewModel grpCellVM)
    {
      foreach (var scell in grpCellVM.ChildCells)
      {
        yield return GetChannelFromCell(scell);
      }
    }

    // The 'Selected Cells' for the Up/Down buttons must be a list of all cells that would have their value changed. The
    // Up/Down button logic works only on a cell's value. So it's just a list of CellSelectionInfos that we are using.
    public void RecalcSelectedCellsForUpDownButton()
    {
      // For each supported side, collects the selected group cells, then the selected single cells
      // that no selected group already contains, skipping anything that is only hover-selected.
      // Example: if group 0 holds cells A, B and C, and both the group and cell A are selected,
      // the list holds just the group, so one up/down press changes A once rather than twice. The
      // result replaces that side's list through its setter, which raises the change notification.
      var sides = SupportedSide.GetSingleSideIterator();

      foreach (var side in sides)
      {
        var leftSelCells = new List<object>();
        var leftGrpCells = new List<GroupCellViewModel>();
        var inputLevelsIterator = LeftInputLevels;
        if (side == Side.Right)
        {
          inputLevelsIterator = RightInputLevels;
        }

        // A side without rows gets an empty list rather than null.
        if (inputLevelsIterator != null)
        {
          foreach (var inputLevel in inputLevelsIterator)
          {
            foreach (var objGrpCell in inputLevel.GroupCells)
            {
              if (objGrpCell is GroupCellViewModel)
              {
                var grpCell = (GroupCellViewModel)objGrpCell;
                // Groups are gathered before single cells so the single-cell pass can test
                // membership against them.
                if (grpCell.Selected && !grpCell.HoverSelectedOnly)
                {
                  leftSelCells.Add(objGrpCell);
                  leftGrpCells.Add(grpCell);
                }
              }
            }
            foreach (var objSelCell in inputLevel.Cells)
            {
              if (objSelCell is SingleCellViewModel)
              {
                var selCell = (SingleCellViewModel)objSelCell;
                if (selCell.Selected && !selCell.HoverSelectedOnly && !leftGrpCells.Any(g => g.ChildCells.Contains(selCell)))
                {
                  leftSelCells.Add(objSelCell);
                }
              }
            }
          }
        }
        if (side == Side.Right)
        {
          RightSelectedCellsForUpDownButton = leftSelCells;
        }
        else
        {
          LeftSelectedCellsForUpDownButton = leftSelCells;
        }
      }
    }

    /// <summary>
    /// Raises both up/down lists again at the end of a lasso so bindings re-read them even when
    /// their setters were not called during the drag.
    /// </summary>
    public void OnEndLasso(bool abort)
    {
      RaisePropertyChanged(() => RightSelectedCellsForUpDownButton);
      RaisePropertyChanged(() => LeftSelectedCellsForUpDownButton);
    }

    private IEnumerable<object> _rightSelectedCellsForUpDownButton;
    /// <summary>
    /// This array is of a different type than the SelectedCells because it's only the 'top-level' cells
    /// so if R0C0 and R0 (the whole group) are selected, this array will only contain the group 'cell'
    /// because that is a cell that true 'owns' the underlying R0C0.
    /// </summary>
    public IEnumerable<object> RightSelectedCellsForUpDownButton
    {
      get { return _rightSelectedCellsForUpDownButton; }
      set
      {
        _rightSelectedCellsForUpDownButton = value;
        RaisePropertyChanged(() => RightSelectedCellsForUpDownButton);
      }
    }

    private IEnumerable<object> _leftSelectedCellsForUpDownButton;
    /// <summary>
    /// This array is of a different type than the SelectedCells because it's only the 'top-level' cells
    /// so if R0C0 and R0 (the whole group) are selected, this array will only contain the group 'cell'
    /// because that is a cell that true 'owns' the underlying R0C0.
    /// </summary>
    public IEnumerable<object> LeftSelectedCellsForUpDownButton
    {
      get { return _leftSelectedCellsForUpDownButton; }
      set
      {
        _leftSelectedCellsForUpDownButton = value;
        RaisePropertyChanged(() => LeftSelectedCellsForUpDownButton);
      }
    }

    /// <summary>
    /// When GetCurrentSelectionCIL returns true, ctrl-click toggles. A single cell flips from its
    /// hard-selected state. For a group, channel or channel group, every underlying cell is set to
    /// the opposite of the container's hard-selected state before the click, so a partly selected
    /// container ends up all one way. Otherwise ctrl-click only adds the element's cells and never
    /// deselects.
    /// </summary>
    private void OnControlClickElement(FrameworkElement elem)
    {
      if (TinnitusSelectionManager.GetCurrentSelectionCIL())
      {
        object dc = elem.DataContext;

        if (dc is SingleCellViewModel)
        {
          SingleCellViewModel cVM = (SingleCellViewModel)dc;
          cVM.CellSelectionInfo.Selected = !cVM.CellSelectionInfo.IsHardSelected();
        }
        else if (dc is GroupCellViewModel)
        {
          GroupCellViewModel gVM = (GroupCellViewModel)dc;
          bool selectedBefore = gVM.CellGroupSelectionInfo.IsHardSelected();
          gVM.CellGroupSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = !selectedBefore);
        }
        else if (dc is Channel)
        {
          Channel chanVM = (Channel)dc;
          bool selectedBefore = chanVM.ChannelSelectionInfo.IsHardSelected();
          chanVM.ChannelSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = !selectedBefore);
        }
        else if (dc is ChannelGroup)
        {
          ChannelGroup grpVM = (ChannelGroup)dc;
          bool selectedBefore = ((ChannelGroup)grpVM).ChannelGroupSelectionInfo.IsHardSelected();
          grpVM.ChannelGroupSelectionInfo.ChannelSelectionInfos.ForEach(
            cgsi => cgsi.CellSelectionInfos.ForEach(csi => csi.Selected = !selectedBefore));
        }
      }
      else
      {
        object dc = elem.DataContext;

        if (dc is SingleCellViewModel)
        {
          SingleCellViewModel cVM = (SingleCellViewModel)dc;
          cVM.CellSelectionInfo.Selected = true;
        }
        else if (dc is GroupCellViewModel)
        {
          GroupCellViewModel gVM = (GroupCellViewModel)dc;
          gVM.CellGroupSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = true);
        }
        else if (dc is Channel)
        {
          Channel chanVM = (Channel)dc;
          chanVM.ChannelSelectionInfo.CellSelectionInfos.ForEach(csi => csi.Selected = true);
        }
        else if (dc is ChannelGroup)
        {
          ChannelGroup grpVM = (ChannelGroup)dc;
          grpVM.ChannelGroupSelectionInfo.ChannelSelectionInfos.ForEach(
            cgsi => cgsi.CellSelectionInfos.ForEach(csi => csi.Selected = true));
        }
      }
    }

    // This variable is set at the beginning of every lasso operation
    private FrameworkElement _shiftAnchor;

    /// <summary>
    /// Range selection needs an anchor from an earlier plain click and GetCurrentSelectionCIL
    /// returning true; shift-clicking the anchor itself changes nothing.
    /// </summary>
    private void OnShiftClickElement(FrameworkElement elem)
    {
      if ((_shiftAnchor != null) && (TinnitusSelectionManager.GetCurrentSelectionCIL()))
      {
        if (elem == _shiftAnchor) return;
        SelectBetweenElements(elem, _shiftAnchor);
      }
    }

    /// <summary>
    /// Make sure the leftmost frequency is elem1
    /// </summary>
    private void NormalizeElementsLeftToRight(FrameworkElement[] elems)
    {
      // Expects exactly two elements, one per slot of xvalues. It reads one frequency per element:
      // a cell's centre frequency, a group cell's first cell, a channel's frequency, or a channel
      // group's first channel. An element of any other type keeps 0. Example: an anchor at a 4000
      // Hz cell and a shift-click on a 500 Hz cell are swapped so elems[0] is the 500 Hz cell;
      // equal frequencies keep their order.
      int[] xvalues = new int[2];
      for (int i = 0; i < elems.GetLength(0); i++)
      {
        object dc = elems[i].DataContext;

        if (dc is SingleCellViewModel)
        {
          SingleCellViewModel cVM = (SingleCellViewModel)dc;
          xvalues[i] = cVM.CellSelectionInfo.CenterFrequency;
        }
        else if (dc is GroupCellViewModel)
        {
          GroupCellViewModel gVM = (GroupCellViewModel)dc;
          xvalues[i] = gVM.CellGroupSelectionInfo.CellSelectionInfos[0].CenterFrequency;
        }
        else if (dc is Channel)
        {
          Channel cVM = (Channel)dc;
          xvalues[i] = cVM.ChannelSelectionInfo.Frequency;
        }
        else if (dc is ChannelGroup)
        {
          ChannelGroup gVM = (ChannelGroup)dc;
          xvalues[i] = gVM.ChannelGroupSelectionInfo.ChannelSelectionInfos[0].Frequency;
        }
      }
      if (xvalues[0] > xvalues[1])
      {
        var temp = elems[0];
        elems[0] = elems[1];
        elems[1] = temp;
      }
    }

    /// <summary>
    /// Turns the two elements into range ends for the manager. A group on the left contributes its
    /// first cell or channel and a group on the right its last, so whole groups fall inside the
    /// range. Both ends must come from the same family, cells and group cells or channels and
    /// channel groups, and a mix returns without selecting. Example: a channel on the left sets
    /// isChannelSel, then a cell on the right hits the return in the cell branch.
    /// </summary>
    private void SelectBetweenElements(FrameworkElement elem1, FrameworkElement elem2)
    {
      var selInfos = new Object[2];
      FrameworkElement[] elems = new FrameworkElement[] { elem1, elem2 };
      NormalizeElementsLeftToRight(elems);

      bool isChannelSel = false;
      for (int i = 0; i < elems.GetLength(0); i++)
      {
        object dc = elems[i].DataContext;

        if (dc is SingleCellViewModel)
        {
          if (isChannelSel) return;

          SingleCellViewModel cVM = (SingleCellViewModel)dc;
          selInfos[i] = cVM.CellSelectionInfo;
        }
        else if (dc is GroupCellViewModel)
        {
          if (isChannelSel) return;

          GroupCellViewModel gVM = (GroupCellViewModel)dc;
          selInfos[i] = gVM.CellGroupSelectionInfo.CellSelectionInfos[(i == 0) ? 0 : gVM.CellGroupSelectionInfo.CellSelectionInfos.Count - 1];
        }
        else if (dc is Channel)
        {
          if (i > 0 && !isChannelSel) return;

          Channel cVM = (Channel)dc;
          selInfos[i] = cVM.ChannelSelectionInfo;
          isChannelSel = true;
        }
        else if (dc is ChannelGroup)
        {
          if (i > 0 && !isChannelSel) return;
          ChannelGroup gVM = (ChannelGroup)dc;

          selInfos[i] = gVM.ChannelGroupSelectionInfo.ChannelSelectionInfos[(i == 0) ? 0 : gVM.ChannelGroupSelectionInfo.ChannelSelectionInfos.Count - 1];
          isChannelSel = true;
        }
      }

      if (isChannelSel)
      {
        TinnitusSelectionManager.SelectAllBetweenChannels((ChannelSelectionInfo)selInfos[0], (ChannelSelectionInfo)selInfos[1]);
      }
      else
      {
        TinnitusSelectionManager.SelectAllBetweenCells((CellSelectionInfo)selInfos[0], (CellSelectionInfo)selInfos[1]);
      }
    }
    #endregion

    #region Inputs
    /// <summary>
    /// Each list is built only for included sides and stays null otherwise. Dispose,
    /// RecalcSelectedCellsForUpDownButton and UpdateSpecificBandWithModelData test that null to
    /// detect a side that is not shown.
    /// </summary>
    public List<InputLevel> LeftInputLevels { get; set; }
    public List<InputLevel> RightInputLevels { get; set; }
    private void CreateInputLevels(TinnitusSelectionManager selMgr)
    {
      LeftInputLevels = null;
      RightInputLevels = null;

      var sides = GetSupportedAndCompatibleSideFromCurrentSide().GetSingleSideIterator();
      foreach (var side in sides)
      {
        FittingInstrument fi = null;
        List<InputLevel> inputLevels = null;
        if (side == Side.Left)
        {
          fi = _LeftFI;
          LeftInputLevels = new List<InputLevel>();
          inputLevels = LeftInputLevels;
        }
        else
        {
          fi = _RightFI;
          RightInputLevels = new List<InputLevel>();
          inputLevels = RightInputLevels;
        }

        List<SingleCellViewModel> allCellVMs;
        List<GroupCellViewModel> allCellgroups;
        CreateCellsForRow(fi, selMgr, out allCellVMs, out allCellgroups);

        inputLevels.Add(new InputLevel(allCellVMs, allCellgroups));
      }
    }

    /// <summary>
    /// Lays the row out group by group from ColumnsPerGroup, with cellCount running across groups
    /// to pick each cell's band controller. Example: ColumnsPerGroup [3, 2] gives cells 0-2 in
    /// group 0 with its selection infos 0-2, then cells 3-4 in group 1 with its infos 0-1 and band
    /// controllers 3 and 4. The controller list must hold at least the sum of the ColumnsPerGroup
    /// entries.
    /// </summary>
    private void CreateCellsForRow(FittingInstrument fi, TinnitusSelectionManager selMgr, out List<SingleCellViewModel> allCellVMs, out List<GroupCellViewModel> allCellgroups)
    {
      allCellVMs = new List<SingleCellViewModel>();
      allCellgroups = new List<GroupCellViewModel>();

      var groupSelInfos = selMgr.GetGroupSelectionInfoListFromInputLevel();
      var bandControllers = fi.Side == Side.Left ? _leftBandControllers : _rightBandControllers;

      int cellCount = 0;
      for (int i = 0; i < selMgr.ColumnsPerGroup.Count; i++)
      {
        var cellVMs = new List<SingleCellViewModel>();
        for (int j = 0; j < selMgr.ColumnsPerGroup[i]; j++)
        {
          var cell = new SingleCellViewModel(fi.Side, bandControllers[cellCount].StimulusDisplayFrequency, groupSelInfos[i].CellSelectionInfos[j]);
          allCellVMs.Add(cell);
          cellVMs.Add(cell);
          cellCount++;
        }
        GroupCellViewModel group = new GroupCellViewModel(i, fi.Side, cellVMs, groupSelInfos[i]);
        allCellgroups.Add(group);
      }
    }
    #endregion

    #region Channels
    public List<Channel> LeftChannels { get; set; }
    public List<Channel> RightChannels { get; set; }
    /// <summary>
    /// One channel per band controller, carrying the frequency rounded to an int and the channel
    /// selection info at the same index, so AllChannelSelectionInfos must be at least as long as
    /// the controller list.
    /// </summary>
    private void CreateChannels(TinnitusSelectionManager selMgr)
    {
      LeftChannels = null;
      RightChannels = null;

      var sides = GetSupportedAndCompatibleSideFromCurrentSide().GetSingleSideIterator();
      foreach (var side in sides)
      {
        FittingInstrument fi = null;
        List<Channel> channels = null;
        List<ITinnitusBandController> consBandControllers = null;
        if (side == Side.Left)
        {
          fi = _LeftFI;
          LeftChannels = new List<Channel>();
          channels = LeftChannels;
          consBandControllers = _leftBandControllers;
        }
        else
        {
          fi = _RightFI;
          RightChannels = new List<Channel>();
          channels = RightChannels;
          consBandControllers = _rightBandControllers;
        }

        var mem = fi.CurrentMemory;
        for (int i = 0; i < consBandControllers.Count; i++)
        {
          int roundedFrequency = Convert.ToInt32(consBandControllers[i].StimulusDisplayFrequency);
          string headerLabel = roundedFrequency.ToString(System.Globalization.CultureInfo.CurrentCulture);
          string headerLabelSuffix = "";
          // Frequencies of 1000 and up are shown in thousands, rounded to one decimal, with a K
          // suffix. Example: 1500 becomes "1.5" plus K with AlwaysShowK false, 2000 becomes "2"
          // plus K with AlwaysShowK true, and 750 stays "750" with no suffix. The text uses the
          // current culture, so the decimal separator follows the user's locale.
          if (roundedFrequency >= 1000)
          {
            headerLabel = Math.Round(roundedFrequency / 1000.0, 1).ToString(System.Globalization.CultureInfo.CurrentCulture);
            headerLabelSuffix = "K";
          }
          Channel newChannel = new Channel(fi.Side, this, roundedFrequency, selMgr.AllChannelSelectionInfos[i])
          {
            HeaderLabel = headerLabel,
            HeaderLabelSuffix = headerLabelSuffix,
            AlwaysShowK = (roundedFrequency % 1000 == 0)
          };
          channels.Add(newChannel);
        }
      }
    }
    #endregion

    #region Channel Groups
    public List<ChannelGroup> LeftChannelGroups { get; set; }
    public List<ChannelGroup> RightChannelGroups { get; set; }
    public List<Gog> LeftGogs { get; set; }
    public List<Gog> RightGogs { get; set; }
    /// <summary>
    /// Must run after CreateChannels, whose header labels it copies. Each group spans
    /// ColumnsPerGroup[idx] consecutive channels starting at channelCount. Example: ColumnsPerGroup
    /// [3, 2] gives group 0 channels 0-2 and group 1 channels 3-4, with min and max labels taken
    /// from the first and last channel of each span.
    /// </summary>
    private void CreateChannelGroups(TinnitusSelectionManager selMgr)
    {
      LeftChannelGroups = null;
      RightChannelGroups = null;

      var sides = GetSupportedAndCompatibleSideFromCurrentSide().GetSingleSideIterator();
      foreach (var side in sides)
      {
        FittingInstrument fi = null;
        List<ChannelGroup> channelGroups = null;
        List<Channel> channels = null;
        if (side == Side.Left)
        {
          fi = _LeftFI;
          LeftChannelGroups = new List<ChannelGroup>();
          channelGroups = LeftChannelGroups;
          channels = LeftChannels;
        }
        else
        {
          fi = _RightFI;
          RightChannelGroups = new List<ChannelGroup>();
          channelGroups = RightChannelGroups;
          channels = RightChannels;
        }

        var mem = fi.CurrentMemory;
        var columnsPerGroup = selMgr.ColumnsPerGroup;
        int channelCount = 0;
        int idx = 0;
        var bandControllers = side == Side.Left ? _leftBandControllers : _rightBandControllers;
        foreach (var selInfo in selMgr.AllGroupSelectionInfos)
        {
          // The K suffix and AlwaysShowK flags come from the unrounded controller frequencies,
          // while the label text comes from the rounded channel labels.
          double min = bandControllers[channelCount].StimulusDisplayFrequency;
          double max = bandControllers[channelCount + columnsPerGroup[idx] - 1].StimulusDisplayFrequency;
          ChannelGroup newGroup = new ChannelGroup(fi.Side, idx, selInfo)
          {
            ColumnCount = columnsPerGroup[idx],
            HeaderLabelMin = channels[channelCount].HeaderLabel,
            HeaderLabelSuffixMin = min >= 1000 ? "K" : "",
            AlwaysShowKMin = min % 1000 == 0,
            HeaderLabelMax = channels[channelCount + columnsPerGroup[idx] - 1].HeaderLabel,
            HeaderLabelSuffixMax = max >= 1000 ? "K" : "",
            AlwaysShowKMax = max % 1000 == 0,
            Index = idx
          };
          channelGroups.Add(newGroup);
          channelCount += newGroup.ColumnCount;
          idx++;
        }
      }
    }

    /// <summary>
    /// Must run after CreateChannelGroups. Gogs claim channel groups in order, with subgroupCount
    /// carrying on from one gog to the next. Example: GroupsPerGog [2, 1] gives gog 0 groups 0 and
    /// 1 and gog 1 group 2. Each claimed channel group also gets a reference back to its gog.
    /// </summary>
    private void CreateGogs(TinnitusSelectionManager selMgr)
    {
      LeftGogs = null;
      RightGogs = null;

      var sides = GetSupportedAndCompatibleSideFromCurrentSide().GetSingleSideIterator();
      foreach (var side in sides)
      {
        FittingInstrument fi = null;
        List<Gog> gogs = null;
        List<ChannelGroup> channelGroups = null;
        if (side == Side.Left)
        {
          fi = _LeftFI;
          gogs = LeftGogs = new List<Gog>();
          channelGroups = LeftChannelGroups;
        }
        else
        {
          fi = _RightFI;
          gogs = RightGogs = new List<Gog>();
          channelGroups = RightChannelGroups;
        }

        var mem = fi.CurrentMemory;
        int gogNum = 0;
        int subgroupCount = 0;
        foreach (var selInfo in selMgr.AllGogSelectionInfos)
        {
          Gog newGog = new Gog(side, gogNum, selInfo)
          {
            GroupCount = selMgr.GroupsPerGog[gogNum],
            HeaderLabel = selMgr.GogHeaders[gogNum]
          };
          gogs.Add(newGog);
          for (int i = 0; i < newGog.GroupCount; i++)
          {
            var chGrp = channelGroups[subgroupCount];
            chGrp.ParentGog = newGog;
            newGog.ChannelGroups.Add(chGrp);
            subgroupCount++;
          }
          gogNum++;
        }
      }
    }
    #endregion

    /// <summary>
    /// Copies the parent's shared collapsed flags onto both sides' gogs by index, so each side's
    /// gog list must be at least as long as the flag list. Partial selections inside each collapsed
    /// gog are cleared, then the up/down lists are rebuilt.
    /// </summary>
    internal void UpdateChannelGroupsCollapsedState()
    {
      for (int i = 0; i < ParentViewModel.GogsCollapsed.Count; i++)
      {
        var collapsed = ParentViewModel.GogsCollapsed[i];
        if (LeftGogs != null)
        {
          LeftGogs[i].Collapsed = collapsed;
        }
        if (RightGogs != null)
        {
          RightGogs[i].Collapsed = collapsed;
        }

        if (collapsed)
        {
          ClearSelectedCellsInCollapsedGog(i);
        }
      }

      RecalcSelectedCellsForUpDownButton();
    }

    /// <summary>
    /// Clears a group only when some but not all of its cells are selected; a fully selected or
    /// fully unselected group is left as it is.
    /// </summary>
    private void ClearSelectedCellsInCollapsedGog(int idxGog)
    {
      foreach (var gsi in TinnitusSelectionManager.AllGogSelectionInfos[idxGog].GroupSelectionInfos)
      {
        var cellsSelInfos = TinnitusSelectionManager.GetAllCellSelectionInfosForGroup(gsi.Index);
        if (!cellsSelInfos.All(c => c.Selected))
        {
          if (cellsSelInfos.Find(c => c.Selected) != null)
          {
            cellsSelInfos.ForEach(c => c.Selected = false);
          }
        }
      }
    }

    /// <summary>
    /// Returns a fresh command on every get. The parameter is the gog index, and anything other
    /// than an Int32 falls back to gog 0. The shared flag is toggled in the parent, and the left
    /// gog is used for tracking when left gogs exist. Then both sides are updated from the flags
    /// and the parent is told.
    /// </summary>
    public DelegateCommand GogHeaderClickCommand
    {
      get
      {
        return new DelegateCommand(gogIndex =>
        {
          int idxGog = 0;
          if (gogIndex is Int32)
          {
            idxGog = (Int32)gogIndex;
          }
          ParentViewModel.GogsCollapsed[idxGog] = !ParentViewModel.GogsCollapsed[idxGog];

          Gog gog;
          if (LeftGogs != null)
          {
            gog = LeftGogs[idxGog];
          }
          else
          {
            gog = RightGogs[idxGog];
          }

          TrackData.TrackFineTuningExpanderClicked(idxGog, gog.Collapsed);

          UpdateChannelGroupsCollapsedState();
          ParentViewModel.FireAllGroupsCollapsedEvent();
        });
      }
    }

    /// <summary>
    /// Hover state is cleared first, so only this row's cells end up hover-selected; passing false
    /// leaves all hover state cleared.
    /// </summary>
    public void HoverSelectAllCellsOnRow(bool select)
    {
      TinnitusSelectionManager.SuppressSelectedChangedEvent();
      TinnitusSelectionManager.DeselectAllCells_HoverOnly();
      foreach (var csi in TinnitusSelectionManager.GetAllCellSelectionInfosForInputLevel())
      {
        csi.HoverSelected = select;
      }
      TinnitusSelectionManager.StopSuppressingSelectedChangedEvent(true);
    }

    /// <summary>
    /// Like HoverSelectAllCellsOnRow, but it reaches the cells through the input level's group
    /// selection infos.
    /// </summary>
    public void HoverSelectAllGainCells(bool select)
    {
      TinnitusSelectionManager.SuppressSelectedChangedEvent();
      TinnitusSelectionManager.DeselectAllCells_HoverOnly();

      var allGroupCellInfo = TinnitusSelectionManager.GetGroupSelectionInfoListFromInputLevel();
      foreach (var grpInfo in allGroupCellInfo)
      {
        foreach (var csi in grpInfo.CellSelectionInfos)
        {
          csi.HoverSelected = select;
        }
      }
      TinnitusSelectionManager.StopSuppressingSelectedChangedEvent(true);
    }

    /// <summary>
    /// True when every cell is selected; hoverSelectedOnly is set if any cell is only
    /// hover-selected. With no groups or cells the loops do not run and the method returns true.
    /// </summary>
    private bool IsWholeRowSelected(out bool hoverSelectedOnly)
    {
      hoverSelectedOnly = false;
      var allGroupCellInfo = TinnitusSelectionManager.GetGroupSelectionInfoListFromInputLevel();

      foreach (var grpInfo in allGroupCellInfo)
      {
        foreach (var csi in grpInfo.CellSelectionInfos)
        {
          if (!csi.Selected) return false;
          if (csi.IsHoverSelectedOnly()) hoverSelectedOnly = true;
        }
      }
      return true;
    }

    /// <summary>
    /// Stops at the first selected cell found.
    /// </summary>
    private bool IsAtLeastOneCellOnRowSelected()
    {
      var allGroupCellInfo = TinnitusSelectionManager.GetGroupSelectionInfoListFromInputLevel();

      foreach (var grpInfo in allGroupCellInfo)
      {
        foreach (var csi in grpInfo.CellSelectionInfos)
        {
          if (csi.Selected) return true;
        }
      }
      return false;
    }

    // This is called anytime any cell is selected/hovered
    internal void FireEventsForRowsSelectedProperties()
    {
      // The gain and soft flags come from the same whole-row check, so they always agree.
      // AtLeastOneSoftCellSelected reports only a partial selection. With five cells and two
      // selected it is true. With all five selected, AllSoftCellsSelected is true and it is false.
      _allGainCellsSelected = false;
      _allGainCellsSelectedHoverOnly = false;

      bool hoverOnly;
      if (IsWholeRowSelected(out hoverOnly))
      {
        _allSoftCellsSelected = true;
        _allSoftCellsSelectedHoverOnly = hoverOnly;
      }
      else
      {
        _allSoftCellsSelected = false;
        _allSoftCellsSelectedHoverOnly = false;
      }

      _allGainCellsSelected = _allSoftCellsSelected;
      _allGainCellsSelectedHoverOnly = _allGainCellsSelected && _allSoftCellsSelectedHoverOnly;
      _atLeastOneSoftCellSelected = IsAtLeastOneCellOnRowSelected();

      RaisePropertyChanged(() => AllGainCellsSelected);
      RaisePropertyChanged(() => AllSoftCellsSelected);
      RaisePropertyChanged(() => AllGainCellsSelectedHoverOnly);
      RaisePropertyChanged(() => AllSoftCellsSelectedHoverOnly);
      RaisePropertyChanged(() => AtLeastOneSoftCellSelected);
    }

    private bool _allGainCellsSelected = false;
    private bool _allGainCellsSelectedHoverOnly = false;
    private bool _allSoftCellsSelected = false;
    private bool _allSoftCellsSelectedHoverOnly = false;
    private bool _atLeastOneSoftCellSelected = false;

    public bool AllGainCellsSelected { get { return _allGainCellsSelected; } }
    public bool AllGainCellsSelectedHoverOnly { get { return _allGainCellsSelectedHoverOnly; } }
    public bool AllSoftCellsSelected { get { return _allSoftCellsSelected; } }
    public bool AllSoftCellsSelectedHoverOnly { get { return _allSoftCellsSelectedHoverOnly; } }
    public bool AtLeastOneSoftCellSelected { get { return _atLeastOneSoftCellSelected && !AllSoftCellsSelected; } }

    #region Commands

    #region Row Buttons
    /// <summary>
    /// Deselects everything, toggles the whole row through the manager with its event suppressed,
    /// then rebuilds the up/down lists.
    /// </summary>
    private DelegateCommand CreateInputLevelClickCommand()
    {
      return new DelegateCommand(obj =>
      {
        TinnitusSelectionManager.SuppressSelectedChangedEvent();
        TinnitusSelectionManager.DeselectAllCells();
        TinnitusSelectionManager.ToggleSelectAllCellsForRow();
        TinnitusSelectionManager.StopSuppressingSelectedChangedEvent(true);

        RecalcSelectedCellsForUpDownButton();
        return;
      });
    }

    /// <summary>
    /// A new command is created on each get.
    /// </summary>
    public DelegateCommand ClickSoftInputLevelCommand { get { return CreateInputLevelClickCommand(); } }
    /// <summary>
    /// Formats the translated tooltip text with the soft input level of the current side's
    /// instrument, in the current culture; OnTargetInputLevelsChanged raises it again so bindings
    /// re-read it.
    /// </summary>
    public string SoftButtonTooltip
    {
      get
      {
        return string.Format(System.Globalization.CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.InputLevelsCellTooltipFormat), GetInstrument(CurrentSide).Instrument.Model.SoftInputLevel);
      }
    }

    public void OnTargetInputLevelsChanged()
    {
      RaisePropertyChanged(() => SoftButtonTooltip);
    }

    /// <summary>
    /// Same sequence as the row command, but every cell is toggled through ToggleSelectAllCells.
    /// </summary>
    public DelegateCommand ClickAllInputLevelsCommand
    {
      get
      {
        return new DelegateCommand(obj =>
        {
          TinnitusSelectionManager.SuppressSelectedChangedEvent();
          TinnitusSelectionManager.DeselectAllCells();
          TinnitusSelectionManager.ToggleSelectAllCells();
          TinnitusSelectionManager.StopSuppressingSelectedChangedEvent(true);

          RecalcSelectedCellsForUpDownButton();
          return;
        });
      }
    }
    #endregion
    #endregion

    /// <summary>
    /// A binaural SupportedSide stays binaural only when the fitting is not binaurally incompatible
    /// and each instrument has the other's current memory index among its visible memories;
    /// otherwise it narrows to CurrentSide. A one-sided SupportedSide is returned unchanged.
    /// Example: the left side in memory 2 while the right instrument has no visible memory 2 gives
    /// CurrentSide.
    /// </summary>
    internal Side GetSupportedAndCompatibleSideFromCurrentSide()
    {
      Side side = SupportedSide;

      if (SupportedSide == Side.Binaural)
      {
        if (!ViewModelContext.BinauralCompatibilityProvider.IsBinaurallyIncompatible
          && ViewModelContext.RightInstrument.Instrument.Memories.ContainsVisibleMemoryIndex(ViewModelContext.LeftInstrument.CurrentMemoryIndex)
          && ViewModelContext.LeftInstrument.Instrument.Memories.ContainsVisibleMemoryIndex(ViewModelContext.RightInstrument.CurrentMemoryIndex))
        {

          side = Side.Binaural;
        }
        else
        {
          side = CurrentSide;
        }
      }

      return side;
    }
  }
}
