using System.Diagnostics.CodeAnalysis;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels
{
  /// <summary>
  /// Manages the display and interaction for a list of actions that can be displayed to the user
  /// that may be swapped for another.
  /// </summary>
  public class SwapFitSessionsViewModel : ShowSessionsViewModel
  { 
    #region Fields

    /// <summary>
    /// The window to close this dialog
    /// </summary>
    private IWPFDialog _wpfDialog = null;


    #endregion

    #region Constructor

    /// <summary>
    /// Constructor to set up the base commands
    /// </summary>
    /// <param name="dialog">Dialog window that houses this view</param>
    public SwapFitSessionsViewModel(IWPFDialog dialog)
    {
      // The dialog may be null; both commands then just skip closing.
      _wpfDialog = dialog;

      // set up commands for the ViewModel
      this.OkCommand = new DelegateCommand(ExecuteOK, CanExecuteOK);
      // No CanExecute is passed, so Cancel is always enabled.
      this.CancelCommand = new DelegateCommand(ExecuteCancel);
    }
    #endregion
    
    #region Command methods

    /// <summary>
    /// Executes when the user attempts to choose the session option.
    /// </summary>
    /// <param name="parameter">Command parameter; not used.</param>
    private void ExecuteOK(object parameter)
    {
      // OK closes the dialog and leaves SelectedSession set, which is how the caller can tell OK
      // from Cancel.
      if (_wpfDialog != null)
      {
        _wpfDialog.PerformClose();
      }
    }

    /// <summary>
    /// Executes when the user attempts to cancel this operation.
    /// </summary>
    /// <param name="parameter">Command parameter; not used.</param>
    private void ExecuteCancel(object parameter)
    {
      // SelectedSession is cleared before closing, so the caller sees no selection after a cancel.
      SelectedSession = null;     

      if (_wpfDialog != null)
      {
        _wpfDialog.PerformClose();
      }
    }

    #endregion
  }
}
