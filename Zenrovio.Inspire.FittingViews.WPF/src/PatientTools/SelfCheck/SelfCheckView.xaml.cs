/*
 * Code-behind for the self-check view user control; its constructor only loads the XAML-defined
 * layout.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.FittingViews.WPF.PatientTools.SelfCheck;

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools.SelfCheck
{
	/// <summary>
	/// Interaction logic for SelfCheckView.xaml
	/// </summary>
	public partial class SelfCheckView : UserControl
	{
		public SelfCheckView()
		{
			InitializeComponent();
		}
	}
}
