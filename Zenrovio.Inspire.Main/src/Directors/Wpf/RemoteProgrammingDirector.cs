/*
 * Runs the remote programming dialog. The constructor titles and centres the parent dialog and
 * builds a fixed-width panel plus a view model over a data context provider for the current state.
 * Show binds the panel and subscribes to the close command, which force-closes the dialog; Hide
 * reverses both steps.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Automation;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.RemoteProgramming;
using Zenrovio.Inspire.Main.Dialogs;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
	public class RemoteProgrammingDirector : FittingDirector
	{
		private RemoteProgrammingViewModel RemoteProgrammingViewModel { get; set; }

		private RemoteProgrammingPanel HostPanel { get; set; }

		public RemoteProgrammingDirector(WPFFittingDialog parentDialog)
			: base(parentDialog)
		{
			// No format arguments are supplied, so the translated title serves as the format
			// string alone.
			parentDialog.Title = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Settings_RemoteTest_StepTitle));
			parentDialog.SetValue(AutomationProperties.AutomationIdProperty, "RemoteAdjustmentsDialog");
			parentDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			// The panel is 550 wide, with its height left to the layout.
			HostPanel = new RemoteProgrammingPanel
			{
				Width = 550.0,
				Height = double.NaN
			};
			DataContextServiceProvider state = new DataContextServiceProvider(State);
			// The same provider is passed as both the first and the third argument.
			RemoteProgrammingViewModel = new RemoteProgrammingViewModel(state, new KeypadKeyGroupViewModel(state), state);
			InitializeDirector();
		}

		public override void Show()
		{
			// Binding and subscribing happen only when the dialog is not already showing, so a
			// repeated Show does not add a second close handler.
			if (!base.IsShowing)
			{
				RemoteProgrammingViewModel.CloseCommandExecuted += RemoteProgrammingViewModel_CloseCommandExecuted;
				RemoteProgrammingViewModel.IsActive = true;
				HostPanel.DataContext = RemoteProgrammingViewModel;
				((WPFDialog)Dialog).Content = HostPanel;
			}
			base.Show();
		}

		public override void Hide()
		{
			RemoteProgrammingViewModel.CloseCommandExecuted -= RemoteProgrammingViewModel_CloseCommandExecuted;
			HostPanel.DataContext = null;
			RemoteProgrammingViewModel.IsActive = false;
			base.Hide();
		}

		private void RemoteProgrammingViewModel_CloseCommandExecuted(object sender, CloseCommandEventArgs e)
		{
			if (Dialog != null)
			{
				Dialog.ForceClose();
			}
		}
	}
}
