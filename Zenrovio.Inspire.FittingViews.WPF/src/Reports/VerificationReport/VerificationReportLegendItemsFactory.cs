/*
 * Builds the verification report legend from the display menu's selected options and can append
 * two fill entries after them.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Zenrovio.Inspire.FittingViews.WPF.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport
{
	public class VerificationReportLegendItemsFactory
	{
		private IDisplayOptionsInfoProvider _displayMenuVM;
		private bool _ftEnabled;

		public VerificationReportLegendItemsFactory(IDisplayOptionsInfoProvider displayMenuVM, bool FTEnabled)
		{
			_displayMenuVM = displayMenuVM;
			_ftEnabled = FTEnabled;
		}

		public List<VerificationReportLegendItem> GetItems()
		{
			var listItems = new List<VerificationReportLegendItem>();

			// Order follows DisplayOptions; unselected options are skipped, and each kept item
			// becomes a line entry with no fill.
			foreach (var item in _displayMenuVM.DisplayOptions)
			{
				if (item.Selected)
				{
					listItems.Add(new VerificationReportLegendItem(item.DisplayOption, item.Label, null));
				}
			}

			// When _ftEnabled is true, two fill swatches with translated labels follow the curve
			// entries, each with a partly transparent ARGB colour.
			if (_ftEnabled)
			{
				listItems.Add(new VerificationReportLegendItem(null, UITranslator.GetString(InspireStringKeys.Label_LensViewLabel), Color.FromArgb(64, 112, 192, 112)));
				listItems.Add(new VerificationReportLegendItem(null, UITranslator.GetString(InspireStringKeys.Label_FrequerncyTranslationInputViewLabel), Color.FromArgb(56, 255, 255, 119)));
			}

			return listItems;
		}
	}
}
