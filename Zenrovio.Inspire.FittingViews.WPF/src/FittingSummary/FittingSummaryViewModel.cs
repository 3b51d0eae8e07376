/*
 * Plain data classes for a memory feature summary table. The data holds groups, each group holds
 * rows plus an optional navigation command, tooltip and header flag, and each row holds items that
 * name a template and carry the object it renders.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;


namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
	public class MemoryFeatureData
	{
		public IList<MemoryFeatureDataGroup> Groups { get; set; }
	}

	public class MemoryFeatureDataGroup
	{
		public IList<MemoryFeatureDataRow> Rows { get; set; }
		public ICommand NavigationCommand { get; set; }
		public string NavigationToolTip { get; set; }
		public bool IsHeader { get; set; }
		public object AutomationLabel { get; set; }
	}

	public class MemoryFeatureDataRow
	{
		public IList<MemoryFeatureDataItem> Items { get; set; }
	}

	public class MemoryFeatureDataItem
	{
		public MemoryFeatureDataItem()
		{
			// Items are centered unless a caller sets another alignment after construction.
			HorizontalAlignment = HorizontalAlignment.Center;
		}

		public string TemplateName { get; set; }
		public object Data { get; set; }

		public bool IsDirectionalityData { get; set; }

		public HorizontalAlignment HorizontalAlignment { get; set; }

		public string RowName { get; set; }

		public string AutomationLabel { get; set; }
	}
}
