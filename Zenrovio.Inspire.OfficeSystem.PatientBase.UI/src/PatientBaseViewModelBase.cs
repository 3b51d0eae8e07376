using System.Collections.Generic;
using System.Windows.Controls;

using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Host.Common;
using Zenrovio.Inspire.Main;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
  /// <summary>
  /// Base for dialog view models; Dialog is set when the view is shown and is used by commands to
  /// close it.
  /// </summary>
  public class PatientBaseViewModelBase : PropertyChangedViewModel
  {
    public TopMostDialog Dialog { get; set; }

    public PatientBaseViewModelBase()
    {
    }

    /// <summary>
    /// Static, so it is shared by all view models and tracks nested top-level dialogs in open
    /// order.
    /// </summary>
    static Stack<TopMostDialog> dialogs = new Stack<TopMostDialog>();

    public bool? ShowModalDialog( UserControl view, PatientBaseViewModelBase viewModel, string title, 
        bool useInspireModalProcessing = true, bool showSystemMenu = false )
    {
      // Every window opened here pushes onto the stack and pops on close, so windows must close in
      // reverse order for Peek to return the current owner.
      if( !useInspireModalProcessing )
      {
        // Create a top-level window to hold the view
        // (by default, the dialogs that are hosted by Inspire might can block of a pop-up window).
        var dialog = new TopMostDialog 
        { 
          Content = view, 
          Title = title, 
          ShowInTaskbar = true, 
          WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen ,
          Icon = IconLoader.IconImageSource,
          ShowSystemMenu = showSystemMenu,
          SetTopmostOnActivated = false
        };
        dialog.Closed += (o, e) => 
        {
          dialogs.Pop();
        };

        // Hook them up
        viewModel.Dialog = dialog;
        view.DataContext = viewModel;

        // Honestly, I don't understand why this is needed. Opinions differ. See Stackoverflow for more:
        // https://stackoverflow.com/questions/4447390/modality-issue-with-child-windows-in-wpf
        if (dialogs.Count == 0)
        {
          // The first dialog is owned by the host's top-level window; nested ones are owned by the
          // dialog beneath them.
          InspireBootstrapper.Instance.SetTopLevelWindowAsOwner( dialog );
        }
        else
        {
          dialogs.Peek().SetAsOwner(dialog);
        }
        dialogs.Push(dialog);
        dialog.SetModal(true);
        // Show the dialog
        return dialog.ShowDialog();
      }
      else
      {
        WPFDialog dialog = new WPFDialog();
        dialog.Title = title;
        dialog.ShowSystemMenu = false;
        dialog.ShowInTaskbar = true;
        dialog.Content = view;
        dialog.ResizeMode = System.Windows.ResizeMode.NoResize;
        dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
        // Uid is derived from the title, e.g. title "Import" gives "Dialog_Import".
        dialog.Uid = "Dialog_" + title;

        // Hook them up
        viewModel.Dialog = dialog;
        view.DataContext = viewModel;

        return (bool?)dialog.ShowDialog();
      }
    }
  }
}
