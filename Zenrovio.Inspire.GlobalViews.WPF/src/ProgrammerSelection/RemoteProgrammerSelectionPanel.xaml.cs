/*
 * Code-behind that exposes the DataContext as a typed view model and, when the bound rectangle
 * receives a left-button release, calls that view model's UnselectAllWired.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.RemoteProgrammerClient;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
	/// <summary>
	/// Interaction logic for RemoteProgrammerSelectionPanel.xaml
	/// </summary>
	public partial class RemoteProgrammerSelectionPanel : UserControl
	{
		public RemoteProgrammerSelectionPanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gets or sets the view model.
		/// </summary>
		/// <value>The view model.</value>
		public RemoteProgrammerSelectionViewModel ViewModel
		{
			// The cast yields null when DataContext is null and throws InvalidCastException when
			// DataContext holds any other type.
			get { return (RemoteProgrammerSelectionViewModel)DataContext; }
			set { DataContext = value; }
		}

		private void Rectangle_MouseLeftButtonUp( object sender, MouseButtonEventArgs e )
		{
			// Precondition: DataContext must already hold a RemoteProgrammerSelectionViewModel
			// when the click arrives.
			ViewModel.UnselectAllWired();
		}
	}
}
