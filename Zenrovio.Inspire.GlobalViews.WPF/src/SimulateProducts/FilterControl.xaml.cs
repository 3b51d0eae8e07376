using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts
{
  /// <summary>
  /// The user control class that displays and manages the product filter sections.
  /// </summary>
  public partial class FilterControl : UserControl
  {
    /// <summary>
    /// Constructor initializes the control.
    /// </summary>
    public FilterControl()
    {
      this.InitializeComponent();
      this.Loaded += FilterControl_Loaded;
    }

    /// <summary>
    /// Handler for the loaded event of the filter control.
    /// </summary>
    /// <param name="sender">Not used.</param>
    /// <param name="e">Not used.</param>
    private void FilterControl_Loaded(object sender, RoutedEventArgs e)
    {
      // ActualWidth is 0 if the control has not been laid out yet, and then the minimum width is
      // left unchanged.
      if (this.ActualWidth > 0)
      {
        // Set our min width for our product width.
        this.MinWidth = Math.Max(225, this.ActualWidth);
      }
    }

    /// <summary>
    /// Handles the event which is raised when the user clicks the reset button. 
    /// </summary>
    /// <param name="sender">Not used.</param>
    /// <param name="eventArgs">Not used.</param>
    private void Reset_Click(object sender, RoutedEventArgs eventArgs)
    {
      // The finally block restores the cursor even if ResetFilters throws.
      ApplicationCursorManager.SetCursor(CursorType.Waiting);

      try
      {
        var viewModel = this.DataContext as ProductInitialSelectionManager;
        // With any other DataContext the click does nothing.
        if (viewModel != null)
        {
          viewModel.ResetFilters();
        }
      }
      finally
      {
        ApplicationCursorManager.RestoreFromCursor(CursorType.Waiting);
      }
    }

    /// <summary>
    /// Called when users press down on the toggle button.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The data related to the event.</param>
    /// <remarks>
    /// This event is here to prevent the toggle button from behaving like a standard check box. 
    /// By doing this, this will allow a user to click the button without unchecking the toggle button.
    /// </remarks>
    private void ToggleButton_Click(object sender, RoutedEventArgs e)
    {
      var toggleButton = sender as ToggleButton;
      if (toggleButton != null)
      {
        // A click always leaves the button checked, so the same choice can be clicked again
        // without unchecking it.
        toggleButton.IsChecked = true;
      }
    }
  }
}
