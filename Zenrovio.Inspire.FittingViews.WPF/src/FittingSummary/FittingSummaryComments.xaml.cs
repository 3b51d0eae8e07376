/*
 * Caps the Comments text box at 30 lines. Key presses are swallowed once the line count exceeds
 * the cap, and any text change that leaves too many lines is trimmed from the end, with the caret
 * kept at its old index where the text is still long enough.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
	/// <summary>
	/// Interaction logic for FittingSummaryCommentsView.xaml
	/// </summary>
	public partial class FittingSummaryCommentsView : UserControl
	{
		private double maxCommentsLines = 30;

		public FittingSummaryCommentsView()
		{
			InitializeComponent();
		}

		private void CommentsBox_OnKeyDown(object sender, KeyEventArgs e)
		{
			if (Comments.LineCount > maxCommentsLines)
			{
				e.Handled = true;
			}
		}

		private void Comments_OnTextChanged(object sender, TextChangedEventArgs e)
		{
			var caretIndex = Comments.CaretIndex;

			// Unsubscribes so the Text assignments below don't re-enter this handler; it is
			// subscribed again after trimming.
			Comments.TextChanged -= Comments_OnTextChanged;

			Cursor = Cursors.Wait;
			try
			{
				while (Comments.LineCount > maxCommentsLines)
				{
					// Drops one trailing character per pass until the wrapped line count is back
					// within the cap.
					Comments.Text = Comments.Text.Substring(0, Comments.Text.Length - 1);
					Comments.CaretIndex = Math.Min(caretIndex, Comments.Text.Length);
				}
			}
			finally
			{
				Cursor = Cursors.Arrow;
			}

			Comments.TextChanged += Comments_OnTextChanged;
		}
	}
}
