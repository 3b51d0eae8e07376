/*
 * Forwards legend and curve mouse events to the view model. A click on the legend panel toggles
 * channels, and hovering over a curve or legend entry sets that channel's highlight.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Zenrovio.Inspire.FittingViews.WPF.Graphing;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics
{
	public partial class LQAView : UserControl
	{
		public LQAView()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Each visible TextBlock inside a Grid child of the clicked panel toggles the channel
		/// whose legend name equals its text. The DataContext must be an LQAViewModel.
		/// </summary>
		private void StackPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			foreach (object child in (sender as StackPanel).Children)
			{
				var cGrid = child as Grid;
				if (cGrid != null)
				{
					foreach (object gridChild in cGrid.Children)
					{
						var childTextBlock = gridChild as TextBlock;
						if (childTextBlock != null && childTextBlock.Visibility == Visibility.Visible)
						{
							((LQAViewModel)this.DataContext).ToggleCheckbox(childTextBlock.Text);
						}
					}
				}
			}
		}

		/// <summary>
		/// The sender's DataContext must be a ChannelItem. The matching leave handler clears the
		/// flag again.
		/// </summary>
		private void GraphCurveControl_MouseEnter(object sender, MouseEventArgs e)
		{
			((ChannelItem)((FrameworkElement)sender).DataContext).IsHighlighted = true;
		}
		private void GraphCurveControl_MouseLeave(object sender, MouseEventArgs e)
		{
			((ChannelItem)((FrameworkElement)sender).DataContext).IsHighlighted = false;
		}
		private void StackPanel_MouseEnter(object sender, MouseEventArgs e)
		{
			((ChannelItem)((FrameworkElement)sender).DataContext).IsHighlighted = true;
		}
		private void StackPanel_MouseLeave(object sender, MouseEventArgs e)
		{
			((ChannelItem)((FrameworkElement)sender).DataContext).IsHighlighted = false;
		}
	}
}
