/*
 * Hosts programmer selection inside a caller-supplied dialog. Show creates a new view model, binds
 * it to the panel and sets the window's content and title. Hide, or the view model's cancel
 * command, unbinds it again. Message boxes requested by the view model go through a small proxy to
 * the custom WPF message box.
 */
using InspireStringEnums;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.Text;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
	public class ProgrammerSelectionDirector
	{
		protected ProgrammerSelectionViewModel ProgrammerSelectionViewModel { get; private set; }

		private ProgrammerSelectionPanel HostPanel { get; set; }

		private WPFDialog ParentWindow { get; set; }

		public ProgrammerSelectionDirector(WPFDialog parentWindow)
		{
			ParentWindow = parentWindow;
			HostPanel = new ProgrammerSelectionPanel();
		}

		public void Show()
		{
			ActivateViewModel();
			ParentWindow.Content = HostPanel;
			ParentWindow.Title = UITranslator.GetString(InspireStringKeys.programmer_selection_window_title);
		}

		public void Hide()
		{
			DeactivateViewModel();
		}

		private void ActivateViewModel()
		{
			// A new view model is made on each Show from the main controller's BeginInvoke, the
			// machine configuration and the communications controller.
			ProgrammerSelectionViewModel = new ProgrammerSelectionViewModel(InspireController.Instance.BeginInvoke, MachineConfigurationData.Instance, InspireController.Instance.CommunicationsController, new ProgrammerSelectionUIProxy());
			ProgrammerSelectionViewModel.CancelCommandExecuted += ProgrammerSelectionViewModel_CancelCommandExecuted;
			HostPanel.DataContext = ProgrammerSelectionViewModel;
		}

		/// <summary>
		/// Cancel force-closes the parent window, when there is one, and unbinds the view model.
		/// </summary>
		private void ProgrammerSelectionViewModel_CancelCommandExecuted(object sender, EventArgs e)
		{
			if (ParentWindow != null)
			{
				ParentWindow.ForceClose();
			}
			DeactivateViewModel();
		}

		/// <summary>
		/// Detaches from the view model of the last activation, so ActivateViewModel must have run
		/// first.
		/// </summary>
		private void DeactivateViewModel()
		{
			ProgrammerSelectionViewModel.CancelCommandExecuted -= ProgrammerSelectionViewModel_CancelCommandExecuted;
			HostPanel.DataContext = null;
		}
	}

	public class ProgrammerSelectionUIProxy : IProgrammerSelectionUIProxy
	{
		public string ShowSimpleMessageBox(string text, string title, System.Windows.Forms.MessageBoxButtons buttons, CustomMessageBoxIcon icon)
		{
			return SimpleCustomWpfMessageBox.Show(text, title, buttons, icon, "", null, false);
		}
	}
}
