using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
	/// <summary>
	/// Interaction logic for ToastSimpleSelectView.xaml
	/// </summary>
	public partial class ToastSimpleSelectView : System.Windows.Controls.UserControl
	{
		//-------------------------------------------------------------------
		private WirelessAidDiscoveryInfo _DiscoveryInfo;


		//-------------------------------------------------------------------
		/// <summary>
		/// Event raised when clicking the Cancel button.
		/// </summary>
		public event EventHandler CancelCommandExecuted;


		//-------------------------------------------------------------------
		/// <summary>
		/// Event raised when clicking the OK button.
		/// </summary>
		public event EventHandler OKCommandExecuted;


		//-------------------------------------------------------------------
		/// <summary>
		/// Constructor for the ToastSimpleSelectView class.
		/// </summary>
		public ToastSimpleSelectView()
		{
			InitializeComponent();
		}

		
		//-------------------------------------------------------------------
		/// <summary>
		/// Get the wireless discovery info that the user selected.
		/// </summary>
		public WirelessAidDiscoveryInfo DiscoveryInfo
		{
			// Set only when OK is clicked; null before that and after Cancel.
			get { return _DiscoveryInfo; }
		}


		//-------------------------------------------------------------------
		/// <summary>
		/// Handle the click on the OK button.
		/// </summary>
		private void OK_Click(object sender, RoutedEventArgs e)
		{
			// Only a selected wireless entry counts; a selected wired aid is skipped, which is why
			// the cast to WirelessDetectedAid below cannot fail for a non-wired match.
			var selected = ViewModel.DevicesDetected.FirstOrDefault(d => d.IsSelected && !d.IsWired);
			// When nothing qualifies, the value from an earlier OK click is kept rather than
			// cleared, and listeners are still notified.
			if (selected != null)
			{
				_DiscoveryInfo = ((WirelessDetectedAid)selected).WirelessDiscovery;
			}

			if (OKCommandExecuted != null)
			{
				OKCommandExecuted(this, EventArgs.Empty);
			}
		}



		//-------------------------------------------------------------------
		/// <summary>
		/// Handle the click on the Cancel button.
		/// </summary>
		private void Cancel_Click(object sender, RoutedEventArgs e)
		{
			// Cleared so listeners reading DiscoveryInfo after Cancel see null instead of an
			// earlier choice.
			_DiscoveryInfo = null;

			if (CancelCommandExecuted != null)
			{
				CancelCommandExecuted(this, EventArgs.Empty);
			}
		}




		//-------------------------------------------------------------------
		/// <summary>
		/// Handle the click on the Refresh button.
		/// </summary>
		private void Refresh_Click(object sender, RoutedEventArgs e)
		{
			ViewModel.StartWirelessDiscovery(false);
		}
		

		//-------------------------------------------------------------------
		/// <summary>
		/// Returns the view's datacontext as the view's viewmodel.
		/// </summary>
		private WirelessDetectedDevicesViewModel ViewModel
		{
			// Null when the DataContext is missing or of another type, so the click handlers then
			// throw on first use.
			get { return this.DataContext as WirelessDetectedDevicesViewModel; }
		}
	}
}
