/*
 * Draws rounded outlines around runs of adjacent selected controls. From every mediator it reads
 * the selected indices for one side, Right or Left when the mediator's state has no right
 * instrument, into a flag array. It then walks the flags and merges each run of consecutive
 * flagged indices into one rectangle, which is drawn when the run ends.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Patterns;

namespace Zenrovio.Inspire.Main.FittingControllers
{
	class VisualCuesPainter
	{
		public delegate Control ControlAtIndex(int i);

		public static void Paint(Graphics g, int ControlCount, IEnumerable<VisualCuesMediator> visualCuesMediators, ControlAtIndex ControlAtIndex)
		{
			Padding selectPadding = new Padding(5, 2, 0, 0);
			// The extra slot past the control count, when unflagged, ends a run that reaches the
			// last control so that run still gets drawn.
			bool[] needsHighlight = new bool[ControlCount + 1];
            needsHighlight.Initialize();

			foreach (VisualCuesMediator visualCuesMediator in visualCuesMediators)
			{
				Side oppositeSide = Side.Right;
				if (visualCuesMediator.State.RightContext.Instrument == null)
				{
					oppositeSide = Side.Left;
				}

				foreach (int index in visualCuesMediator.SelectedIndices[oppositeSide])
				{
					needsHighlight[index] = true;
				}
			}

			Rectangle currentRoundedRect = Rectangle.Empty;
			int selectPenWidth = 2;
			using (Pen selectPen = new Pen(ColorTheme.GetColor(ThemeColor.CursorFocus), selectPenWidth))
			{
				for (int index = 0; index < needsHighlight.Length; index++)
				{
					bool needsHighlightAtIndex = needsHighlight[index];

					if (!needsHighlightAtIndex)
					{
						if (currentRoundedRect != Rectangle.Empty)
						{
							// An unflagged index closes the open run: the accumulated rectangle is
							// drawn and reset.
							CommonDrawingFunctions.DrawAndFillRoundedRectangle(currentRoundedRect, g, null, selectPen, selectPadding, 15, true, true, true, true);
							currentRoundedRect = Rectangle.Empty;
						}

						continue;
					}

					Control control = ControlAtIndex(index);

					if (currentRoundedRect == Rectangle.Empty)
					{
						// The first control of a run starts the rectangle at its bounds expanded
						// by its margins, moved left by the pen width.
						currentRoundedRect = new Rectangle(control.Left - control.Margin.Left - selectPenWidth,
																						 control.Top - control.Margin.Top,
																						 control.Width + control.Margin.Horizontal - selectPenWidth,
																						 control.Height + control.Margin.Vertical);
					}
					else
					{
						// Each further control in the run widens the rectangle by its width plus
						// horizontal margins; with indices 1 and 2 flagged, one outline spans both
						// controls.
						currentRoundedRect.Width += (control.Width + control.Margin.Horizontal);
					}
				}
			}
		}
	}
}
