/*
 * Code-behind for a view whose labels select an option on mouse-down. When the clicked element's
 * DataContext is an enabled IOptionAdjustmentChoice, its IsSelected is set to true; other contexts
 * and disabled choices are ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Cros
{
	/// <summary>
	/// Interaction logic for CrosView.xaml
	/// </summary>
	public partial class CrosView : UserControl
	{
		public CrosView()
		{
			InitializeComponent();
		}

		private void Label_MouseDown(object sender, MouseButtonEventArgs e)
		{
			HandleClick(sender);
		}

		private static void HandleClick(object sender)
		{
			if(((FrameworkElement)sender).DataContext is IOptionAdjustmentChoice choice)
			{
				if(choice.IsEnabled)
				{
					choice.IsSelected = true;
				}
			}
		}
	}
}
