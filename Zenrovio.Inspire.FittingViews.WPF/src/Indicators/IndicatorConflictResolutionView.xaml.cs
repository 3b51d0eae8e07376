// IndicatorConflictResolutionView: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
	/// <summary>
	/// The indicator conflict dialog (IndicatorConflictResolutionViewModel is its data context).
	/// </summary>
	public partial class IndicatorConflictResolutionView : UserControl
	{
		public IndicatorConflictResolutionView()
		{
			InitializeComponent();
		}
	}
}
