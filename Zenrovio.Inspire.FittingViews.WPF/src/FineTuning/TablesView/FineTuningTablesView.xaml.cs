/*
 * Code-behind for the fine-tuning tables view. It turns mouse movement over cells, cell groups,
 * channel group headers, column headers and row buttons into hover marks on the view model's
 * selection objects. It also animates grid rows and the up/down controls. Each hover handler casts
 * the sender's Content or DataContext to a cell, group or channel model, raises
 * HoverSelectionChangesOnlyFlag on the selection manager, and then sets HoverSelected on every
 * cell selection info beneath it. A CrRowsVisible dependency property, bound at load to the view
 * model, switches the grid between the two CR rows and the max output row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
  public partial class FineTuningTablesView : UserControl
  {
    // CR Rows Stuff
    public static readonly DependencyProperty CrRowsVisibleProperty =
        DependencyProperty.Register("CrRowsVisible", typeof(bool), typeof(FineTuningTablesView),
        new FrameworkPropertyMetadata(OnCrRowsVisibleChanged));

    /// <summary>
    /// The binding is made in OnLoaded rather than here, so it is created once the control is in
    /// its tree; Loaded can fire again on re-entry, and SetBinding then simply replaces the
    /// binding.
    /// </summary>
    public FineTuningTablesView()
    {
      Loaded += OnLoaded;
      InitializeComponent();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      // With no Source, the path CRRowsVisible resolves against this control's DataContext, so the
      // view model's flag drives the property and its change callback. The callback fires only
      // when the value really changes, and the default is false, so an initial false leaves row
      // heights untouched.
      SetBinding(CrRowsVisibleProperty, new Binding("CRRowsVisible"));
    }

    /// <summary>
    /// CLR wrapper over CrRowsVisibleProperty; setting it locally would replace the binding made in
    /// OnLoaded.
    /// </summary>
    public bool CrRowsVisible
    {
      get { return (bool)GetValue(CrRowsVisibleProperty); }
      set { SetValue(CrRowsVisibleProperty, value); }
    }

    /// <summary>
    /// Static callback from the property metadata; it forwards to the instance whose value changed,
    /// which re-reads the view model to choose the rows to animate.
    /// </summary>
    private static void OnCrRowsVisibleChanged(DependencyObject o, System.Windows.DependencyPropertyChangedEventArgs args)
    {
      (o as FineTuningTablesView).AnimateCenterButtonGridRows();
    }

    /// <summary>
    /// Hover over a single cell marks only that cell. The sender's Content must be a
    /// SingleCellViewModel and DataContext a FineTuningTablesViewModel; a failed cast or null is
    /// swallowed by the catch.
    /// </summary>
    private void OnCellMouseEnter(object sender, MouseEventArgs e)
    {
      try
      {
        var cell = (SingleCellViewModel)((ContentControl)sender).Content;
        var viewModel = (FineTuningTablesViewModel)DataContext;
        // The flag is raised before HoverSelected is written, so it is already set when the cell's
        // hover state changes.
        viewModel.FineTuningSelectionManager.HoverSelectionChangesOnlyFlag = true;
        cell.CellSelectionInfo.HoverSelected = true;
      }
      catch
      {
        //On application close, nothing to worry about
      }
    }

    /// <summary>
    /// Mirror of OnCellMouseEnter, clearing the cell's hover mark.
    /// </summary>
    private void OnCellMouseLeave(object sender, MouseEventArgs e)
    {
      try
      {
        var cell = (SingleCellViewModel)((ContentControl)sender).Content;
        var viewModel = (FineTuningTablesViewModel)DataContext;
        viewModel.FineTuningSelectionManager.HoverSelectionChangesOnlyFlag = true;
        cell.CellSelectionInfo.HoverSelected = false;
      }
      catch
      {
        //On application close, nothing to worry about
      }
    }

    /// <summary>
    /// Group hover writes every cell in the group, so the loop sits between
    /// SuppressSelectedChangedEvent and StopSuppressingSelectedChangedEvent(true); the two calls
    /// must stay paired, in that order, around the writes.
    /// </summary>
    private void OnCellGroupMouseEnter(object sender, MouseEventArgs e)
    {
      //Handle hover case for when the blue bar is showing across the top of a cell group
      try
      {
        var group = (GroupCellViewModel)((ContentControl)sender).Content;
        FineTuningTablesViewModel viewModel = (FineTuningTablesViewModel)DataContext;
        viewModel.FineTuningSelectionManager.HoverSelectionChangesOnlyFlag = true;
        viewModel.FineTuningSelectionManager.SuppressSelectedChangedEvent();
        group.CellGroupSelectionInfo.CellSelectionInfos.ForEach(csi => csi.HoverSelected = true);
        viewModel.FineTuningSelectionManager.StopSuppressingSelectedChangedEvent(true);
      }
      catch
      {
        //On application close, nothing to see here
      }
    }

    /// <summary>
    /// Mirror of OnCellGroupMouseEnter, clearing hover on every cell of the group inside the same
    /// suppress/stop pair.
    /// </summary>
    private void OnCellGroupMouseLeave(object sender, MouseEventArgs e)
    {
      //Handle hover case for when the blue bar is showing across the top of a cell group
      try
      {
        var group = (GroupCellViewModel)((ContentControl)sender).Content;
        FineTuningTablesViewModel viewModel = (FineTuningTablesViewModel)DataContext;
        viewModel.FineTuningSelectionManager.HoverSelectionChangesOnlyFlag = true;
        viewModel.FineTuningSelectionManager.SuppressSelectedChangedEvent();
        group.CellGroupSelectionInfo.CellSelectionInfos.ForEach(csi => csi.HoverSelected = false);
        viewModel.FineTuningSelectionManager.StopSuppressingSelectedChangedEvent(true);
      }
      catch
      {
        //On application close, nothing to see here
      }
    }

    /// <summary>
    /// Content is a ChannelGroup, so hover spreads two levels, first to each channel selection info
    /// and then to its cells. Example: 3 channels of 4 cells each set HoverSelected on 12 cells
    /// between one suppress call and one stop call.
    /// </summary>
    private void OnGroupSubHeaderMouseEnter(object sender, MouseEventArgs e)
    {
      //Handle hover case for when the blue bar is showing across the top of a group being hovered over its header
      try
      {
        var group = (ChannelGroup)((ContentControl)sender).Content;
        FineTuningTablesViewModel viewModel = (FineTuningTablesViewModel)DataContext;
        viewModel.FineTuningSelectionManager.HoverSelectionChangesOnlyFlag = true;
        viewModel.FineTuningSelectionManager.SuppressSelectedChangedEvent();
        group.ChannelGroupSelectionInfo.ChannelSelectionInfos.ForEach(
          chanSI => chanSI.CellSelectionInfos.ForEach(csi => csi.HoverSelected = true));
        viewModel.FineTuningSelectionManager.StopSuppressingSelectedChangedEvent(true);
      }
      catch
      {
        //Nothing to see here
      }
    }

    /// <summary>
    /// Clears what OnGroupSubHeaderMouseEnter set, using the same channel-then-cell walk.
    /// </summary>
    private void OnGroupSubHeaderMouseLeave(object sender, MouseEventArgs e)
    {
      //Handle hover case for when the blue bar is showing across the top of a group being hovered over its header
      try
      {
        var group = (ChannelGroup)((ContentControl)sender).Content;
        FineTuningTablesViewModel viewModel = (FineTuningTablesViewModel)DataContext;
        viewModel.FineTuningSelectionManager.HoverSelectionChangesOnlyFlag = true;
        viewModel.FineTuningSelectionManager.SuppressSelectedChangedEvent();
        group.ChannelGroupSelectionInfo.ChannelSelectionInfos.ForEach(
          chanSI => chanSI.CellSelectionInfos.ForEach(csi => csi.HoverSelected = false));
        viewModel.FineTuningSelectionManager.StopSuppressingSelectedChangedEvent(true);
      }
      catch
      {
        //Nothing to see here
      }
    }

    /// <summary>
    /// Column header hover covers the cells of one Channel, read through its ChannelSelectionInfo.
    /// </summary>
    private void OnColumnHeaderMouseEnter(object sender, MouseEventArgs e)
    {
      //Handle hover for when the blue bar is showing like a checkmark on the organization header
      try
      {
        var channel = (Channel)((ContentControl)sender).Content;
        FineTuningTablesViewModel viewModel = (FineTuningTablesViewModel)DataContext;
        viewModel.FineTuningSelectionManager.HoverSelectionChangesOnlyFlag = true;
        viewModel.FineTuningSelectionManager.SuppressSelectedChangedEvent();
        channel.ChannelSelectionInfo.CellSelectionInfos.ForEach(csi => csi.HoverSelected = true);
        viewModel.FineTuningSelectionManager.StopSuppressingSelectedChangedEvent(true);
      }
      catch
      {
        //Nothing to see here
      }
    }

    /// <summary>
    /// Mirror of OnColumnHeaderMouseEnter.
    /// </summary>
    private void OnColumnHeaderMouseLeave(object sender, MouseEventArgs e)
    {
      //Handle hover for when the blue bar is showing like a checkmark on the organization header
      try
      {
        var channel = (Channel)((ContentControl)sender).Content;
        FineTuningTablesViewModel viewModel = (FineTuningTablesViewModel)DataContext;
        viewModel.FineTuningSelectionManager.HoverSelectionChangesOnlyFlag = true;
        viewModel.FineTuningSelectionManager.SuppressSelectedChangedEvent();
        channel.ChannelSelectionInfo.CellSelectionInfos.ForEach(csi => csi.HoverSelected = false);
        viewModel.FineTuningSelectionManager.StopSuppressingSelectedChangedEvent(true);
      }
      catch
      {
       //Nothing to see here 
      }
    }

    /// <summary>
    /// The row buttons take their DualCompressionFittingViewModel from the sender's own
    /// DataContext, not from this control's, and let it set the hover marks. They have no
    /// try/catch, so a DataContext of another type throws.
    /// </summary>
    private void AllButton_MouseEnter(object sender, MouseEventArgs e)
    {
      ((FineTuningTablesViewModel)DataContext).FineTuningSelectionManager.HoverSelectionChangesOnlyFlag = true;
      ((DualCompressionFittingViewModel)((FrameworkElement)sender).DataContext).HoverSelectAllGainCells(true);
    }

    private void AllButton_MouseLeave(object sender, MouseEventArgs e)
    {
      ((DualCompressionFittingViewModel)((FrameworkElement)sender).DataContext).HoverSelectAllGainCells(false);
    }

    /// <summary>
    /// The Loud, Average, Soft and MaxOutput handlers differ only in the CurveInputLevel they pass;
    /// Average maps to Medium.
    /// </summary>
    private void LoudButton_MouseEnter(object sender, MouseEventArgs e)
    {
      ((FineTuningTablesViewModel)DataContext).FineTuningSelectionManager.HoverSelectionChangesOnlyFlag = true;
      ((DualCompressionFittingViewModel)((FrameworkElement)sender).DataContext).HoverSelectAllCellsOnRow(
        CurveInputLevel.Loud, true);
    }

    private void LoudButton_MouseLeave(object sender, MouseEventArgs e)
    {
      ((DualCompressionFittingViewModel)((FrameworkElement)sender).DataContext).HoverSelectAllCellsOnRow(
        CurveInputLevel.Loud, false);
    }

    private void AverageButton_MouseEnter(object sender, MouseEventArgs e)
    {
      ((FineTuningTablesViewModel)DataContext).FineTuningSelectionManager.HoverSelectionChangesOnlyFlag = true;
      ((DualCompressionFittingViewModel)((FrameworkElement)sender).DataContext).HoverSelectAllCellsOnRow(
        CurveInputLevel.Medium, true);
    }

    private void AverageButton_MouseLeave(object sender, MouseEventArgs e)
    {
      ((DualCompressionFittingViewModel)((FrameworkElement)sender).DataContext).HoverSelectAllCellsOnRow(
        CurveInputLevel.Medium, false);
    }

    private void SoftButton_MouseEnter(object sender, MouseEventArgs e)
    {
      ((FineTuningTablesViewModel)DataContext).FineTuningSelectionManager.HoverSelectionChangesOnlyFlag = true;
      ((DualCompressionFittingViewModel)((FrameworkElement)sender).DataContext).HoverSelectAllCellsOnRow(
        CurveInputLevel.Soft, true);
    }

    private void SoftButton_MouseLeave(object sender, MouseEventArgs e)
    {
      ((DualCompressionFittingViewModel)((FrameworkElement)sender).DataContext).HoverSelectAllCellsOnRow(
        CurveInputLevel.Soft, false);
    }

    private void MaxOutputButton_MouseEnter(object sender, MouseEventArgs e)
    {
      ((FineTuningTablesViewModel)DataContext).FineTuningSelectionManager.HoverSelectionChangesOnlyFlag = true;
      ((DualCompressionFittingViewModel)((FrameworkElement)sender).DataContext).HoverSelectAllCellsOnRow(
        CurveInputLevel.MaxOutput, true);
    }

    private void MaxOutputButton_MouseLeave(object sender, MouseEventArgs e)
    {
      ((DualCompressionFittingViewModel)((FrameworkElement)sender).DataContext).HoverSelectAllCellsOnRow(
        CurveInputLevel.MaxOutput, false);
    }

   
    /// <summary>
    /// Chooses the layout from the view model: no change for dedicated music, the CR rows when
    /// CRRowsVisible is true, and otherwise the max output row. A null DataContext skips all
    /// animation.
    /// </summary>
    private void AnimateCenterButtonGridRows()
    {
      var fineTuningTablesViewModel = (FineTuningTablesViewModel)DataContext;
      if (fineTuningTablesViewModel != null)
      {
        if (fineTuningTablesViewModel.IsDedicatedMusic) 
          return;// no additional rows needed for music streaming
        if (fineTuningTablesViewModel.CRRowsVisible)
          AnimateShowCRRows();
        else
          AnimateShowMPORow();
      }
    }

    /// <summary>
    /// Shrinks the max output row and grows both CR rows at once, with one show-animation instance
    /// driving both. Both animations use FillBehavior.Stop, so when they end each row falls back to
    /// its non-animated Height.
    /// </summary>
    private void AnimateShowCRRows()
    {
      var hideRow = TableControlAnimations.GetHideRowAnimation();
      _rowDefMaxOutput.BeginAnimation(RowDefinition.HeightProperty, hideRow);
      var showRow = TableControlAnimations.GetShowRowAnimation();
      _rowDefCR1.BeginAnimation(RowDefinition.HeightProperty, showRow);
      _rowDefCR2.BeginAnimation(RowDefinition.HeightProperty, showRow);
    }

    /// <summary>
    /// Reverse of AnimateShowCRRows: grows the max output row and shrinks both CR rows.
    /// </summary>
    private void AnimateShowMPORow()
    {
      var fineTuningTablesViewModel = (FineTuningTablesViewModel)DataContext;
      var showRow = TableControlAnimations.GetShowRowAnimation();
      _rowDefMaxOutput.BeginAnimation(RowDefinition.HeightProperty, showRow);
      var hideRow = TableControlAnimations.GetHideRowAnimation();
      _rowDefCR1.BeginAnimation(RowDefinition.HeightProperty, hideRow);
      _rowDefCR2.BeginAnimation(RowDefinition.HeightProperty, hideRow);
    }

    /// <summary>
    /// Fades in the first UpDownControl found under each of the right and left table controls over
    /// 150 ms. Because the fade starts from 0, a control that is already visible restarts from
    /// transparent. Either control may be absent, hence the null checks.
    /// </summary>
    public void OnUpDownControl_MouseEnter()
    {
      //Find the UpDownControl...
      var upDownControl =
        WPFUtilities.FindVisualDescendantByType<UpDownControl>(_rightFineTuningTableControl);
      if (upDownControl != null)
      {
        upDownControl.BeginAnimation(OpacityProperty, TableControlAnimations.GetShowUpDownControlAnimation());
      }
      var upDownControlLeft =
       WPFUtilities.FindVisualDescendantByType<UpDownControl>(_leftFineTuningTableControl);
      if (upDownControlLeft != null)
      {
        upDownControlLeft.BeginAnimation(OpacityProperty, TableControlAnimations.GetShowUpDownControlAnimation());
      }
    }

    /// <summary>
    /// Fades both controls out over the default 500 ms; HoldEnd keeps them at opacity 0 afterwards.
    /// </summary>
    public void OnUpDownControl_MouseLeave()
    {
      //Find the UpDownControl...
      var upDownControl =
       WPFUtilities.FindVisualDescendantByType<UpDownControl>(_rightFineTuningTableControl);
      if (upDownControl != null)
      {
        upDownControl.BeginAnimation(OpacityProperty, TableControlAnimations.GetHideUpDownControlAnimation());
      }
      var upDownControlLeft =
       WPFUtilities.FindVisualDescendantByType<UpDownControl>(_leftFineTuningTableControl);
      if (upDownControlLeft != null)
      {
        upDownControlLeft.BeginAnimation(OpacityProperty, TableControlAnimations.GetHideUpDownControlAnimation());
      }
    }

    /// <summary>
    /// The Equals check is true only when the click hit _outerGrid itself, not a cell or another
    /// child, so only background clicks deselect.
    /// </summary>
    private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.OriginalSource.Equals(_outerGrid))
        DeselectAllCells();

      //Hide the updown control when the user clicks the background (not another cell)
      //Find the UpDownControl...
      var upDownControl =
  WPFUtilities.FindVisualDescendantByType<UpDownControl>(_rightFineTuningTableControl);
      if (upDownControl != null)
      {
        // A 10 ms duration makes this fade almost immediate, compared with the 500 ms default used
        // on mouse leave.
        upDownControl.BeginAnimation(OpacityProperty, TableControlAnimations.GetHideUpDownControlAnimation(10d));
      }

      var upDownControlLeft =
       WPFUtilities.FindVisualDescendantByType<UpDownControl>(_leftFineTuningTableControl);
      if (upDownControlLeft != null)
      {
        upDownControlLeft.BeginAnimation(OpacityProperty, TableControlAnimations.GetHideUpDownControlAnimation(10d));
      }

    }

    /// <summary>
    /// Clears the selection through the DualCompressionFittingViewModel's selection manager, then
    /// recalculates the up/down button's cells so it works from the now empty selection.
    /// </summary>
    private void DeselectAllCells()
    {
      var viewModel = (FineTuningTablesViewModel)DataContext;
      viewModel.DualCompressionFittingViewModel.FineTuningSelectionManager.DeselectAllCells();
      viewModel.DualCompressionFittingViewModel.RecalcSelectedCellsForUpDownButton();
    }
   
  }
}
