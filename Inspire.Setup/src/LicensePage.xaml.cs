/*
 * Shows the license page bound to the shared SetupViewModel. Next hands control to the view
 * model's InstallationSetup, and SetFocus lets the caller put keyboard focus on the Next button.
 */
using System.Windows;
using System.Windows.Controls;

namespace Inspire.Setup
{
	/// <summary>
	/// Interaction logic for LicensePage.xaml
	/// </summary>
	public partial class LicensePage : Page
	{
		private SetupViewModel PageViewModel { get; set; }

		public LicensePage( SetupViewModel pageViewModel )
		{
			this.InitializeComponent();
            this.PageViewModel = pageViewModel;
			this.DataContext = this.PageViewModel;
		}

		private void Next_Click( object sender, RoutedEventArgs e )
		{
            this.PageViewModel.InstallationSetup();
		}

		public void SetFocus()
		{
            Next.Focus();
		}

	}
}
