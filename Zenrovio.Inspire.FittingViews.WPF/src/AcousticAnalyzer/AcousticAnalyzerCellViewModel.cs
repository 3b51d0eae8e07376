/*
 * Holds the display data for one analyzer cell, either one shared value or separate right and left
 * values. It also carries a flag for each layout. GetText returns the side-specific text when one
 * is set and otherwise falls back to the shared Text.
 */
using Zenrovio.Hia.Audiology;
using System.ComponentModel;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
	public class AcousticAnalyzerCellViewModel : INotifyPropertyChanged
	{
		public bool ShowNormal { get; set; }
		public bool ShowRightOnly { get; set; }
		public bool ShowLeftOnly { get; set; }
		public bool ShowMixed { get; set; }

		public string Text { get; set; }
		public string ToolTip { get; set; }
		public bool ToolTipEnabled { get; set; }

		public string RightText { get; set; }
		public string RightToolTip { get; set; }
		public bool RightToolTipEnabled { get; set; }

		public string LeftText { get; set; }
		public string LeftToolTip { get; set; }
		public bool LeftToolTipEnabled { get; set; }

		/// <summary>
		/// Whitespace-only side text counts as unset, so with RightText " " and Text "5",
		/// GetText(Side.Right) returns "5".
		/// </summary>
		public string GetText( Side side )
		{
			if( side == Side.Right && !string.IsNullOrWhiteSpace( RightText ) )
			{
				return RightText;
			}
			else if( side == Side.Left && !string.IsNullOrWhiteSpace( LeftText ) )
			{
				return LeftText;
			}
			return Text;
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
