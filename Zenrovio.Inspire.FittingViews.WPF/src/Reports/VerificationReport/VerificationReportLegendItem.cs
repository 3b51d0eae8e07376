/*
 * Describes one verification report legend entry, which is either a curve line or a coloured fill
 * swatch.
 */
using System.Windows.Media;
using Zenrovio.Inspire.FittingViews.WPF.RealTime;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport
{
	public class VerificationReportLegendItem
	{
		public VerificationReportLegendItem(DisplayOption? option, string label, Color? fill)
		{
			DisplayOption = option ?? DisplayOption.AudiometricThresholds;
			Label = label;
			Fill = new SolidColorBrush(fill ?? Colors.Transparent);
			// A null option marks a fill swatch, and its DisplayOption then falls back to
			// AudiometricThresholds.
			IsLine = option != null;
		}

		public string Label { get; }

		public DisplayOption DisplayOption { get; }

		public Brush Fill { get; }

		public bool IsLine { get; }
	}
}
