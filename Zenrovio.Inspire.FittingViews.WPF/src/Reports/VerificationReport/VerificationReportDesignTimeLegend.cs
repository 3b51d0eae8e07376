/*
 * Supplies a fixed set of five display options so the verification report legend can be previewed
 * in the designer without a live display menu.
 */
using System.Collections.Generic;
using Zenrovio.Inspire.FittingViews.WPF.RealTime;


namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport
{
	public class VerificationReportDesignTimeLegend : IDisplayOptionsInfoProvider
	{
		public VerificationReportDesignTimeLegend()
		{
			// Every option shares the same two callbacks, so all five entries behave alike for
			// visibility and toggling.
			DisplayOptions = new List<DisplayOptionInfo>
			{
				new DisplayOptionInfo(
					DisplayOption.AudiometricThresholds,
					"Audiometric Thresholds",
					() => true,
					IsCurveShown,
					ShowCurve
				),
				new DisplayOptionInfo(
					DisplayOption.LoudTarget,
					"Loud Target",
					() => true,
					IsCurveShown,
					ShowCurve
				),
				new DisplayOptionInfo(
					DisplayOption.SoftTarget,
					"Soft Target",
					() => true,
					IsCurveShown,
					ShowCurve
				),
				new DisplayOptionInfo(
					DisplayOption.MaxOutput,
					"Max Output",
					() => true,
					IsCurveShown,
					ShowCurve
				),
				new DisplayOptionInfo(
					DisplayOption.AverageTarget,
					"Moderate Target",
					() => true,
					IsCurveShown,
					ShowCurve
				),
			};
		}

		public IEnumerable<DisplayOptionInfo> DisplayOptions { get; }

		/// <summary>
		/// Returns true for each of the five options listed above and false for anything else, so
		/// every entry here reports its curve as shown.
		/// </summary>
		private bool IsCurveShown(DisplayOption displayOption)
		{
			switch (displayOption)
			{
				case DisplayOption.AudiometricThresholds:
				case DisplayOption.AverageTarget:
				case DisplayOption.LoudTarget:
				case DisplayOption.MaxOutput:
				case DisplayOption.SoftTarget:
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Ignoring the request keeps the designer legend unchanged whatever is toggled.
		/// </summary>
		private void ShowCurve(DisplayOption displayOption, bool display)
		{
			//  Nothing for designer
		}
	}
}
