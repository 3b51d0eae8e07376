// IndicatorsView: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
	/// <summary>
	/// The indicators screen (IndicatorsViewModel is its data context).
	/// </summary>
	public partial class IndicatorsView : UserControl
	{
		public IndicatorsView()
		{
			InitializeComponent();
		}
	}
}
