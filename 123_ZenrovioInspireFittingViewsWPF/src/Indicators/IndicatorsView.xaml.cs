// IndicatorsView, which no file held: a plain view of its view model, written from its caller in 063.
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
