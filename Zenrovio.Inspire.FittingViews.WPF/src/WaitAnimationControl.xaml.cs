using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF
{
	/// <summary>
	/// Interaction logic for WaitAnimationControl.xaml
	/// </summary>
	public partial class WaitAnimationControl : UserControl
	{
		public WaitAnimationControl()
		{
			// Builds the bars and ellipses declared in the XAML; there is no other logic.
			this.InitializeComponent();
		}
	}
}
