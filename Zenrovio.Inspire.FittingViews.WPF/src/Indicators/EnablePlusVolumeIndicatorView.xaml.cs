/*
 * Code-behind for a WPF user control; its only logic is the constructor, which loads the control's
 * XAML markup through InitializeComponent.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;

#endregion Using Directives

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public partial class EnablePlusVolumeIndicatorView : UserControl
    {
		#region Constructors

		public EnablePlusVolumeIndicatorView()
		{
			InitializeComponent();
		}

		#endregion Constructors
	}
}
