/*
 * Lets the user scroll two paired graphs, left and right, up and down together by dragging an
 * interactive horizontal grid line or by dragging a curve symbol past the visible range. Decorate
 * hooks the grid-line mouse events and the curves' drag-tracking events on both graphs, and
 * UnDecorate unhooks them. A mouse down on a grid line starts a drag and highlights that line and
 * its twin on the other graph. Mouse moves then shift both Y axes, kept between YAxisFloor and
 * YAxisCeiling, and mouse up restores the look. CenterGraphsOnPoints positions both axes from sets
 * of values.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Graphing.GraphControl;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
	public class VerticalGraphScrollingDecorator : MainGraphSubDecorator
	{
		/// <summary>
		/// Per-side switches set by EnableGraphScrolling; every grid-line handler for that side
		/// does nothing while its switch is false.
		/// </summary>
		bool _IsLeftGraphScrollingEnabled = true;
		bool _IsRightGraphScrollingEnabled = true;
		private GraphControl _LeftGraph;
		private GraphControl _RightGraph;
		/// <summary>
		/// When false, curve symbol drags never move the axes.
		/// </summary>
		private bool _ScrollOnDragEnabled;
		public VerticalGraphScrollingDecorator(InspireFittingController controller,
			GraphControl leftGraph, GraphControl rightGraph, bool scrollOnDragEnabled)
			: base(controller)
		{
			this._LeftGraph = leftGraph;
			this._RightGraph = rightGraph;
			this._ScrollOnDragEnabled = scrollOnDragEnabled;
		}

		private GraphControl RightGraph
		{
			get { return _RightGraph; }
		}

		private GraphControl LeftGraph
		{
			get { return _LeftGraph; }
		}

		/// <summary>
		/// Drag state shared by the grid-line handlers: set on mouse down, read on move, cleared on
		/// mouse up.
		/// </summary>
		bool mouseIsDownOnAGridLine = false;
		/// <summary>
		/// Line and label styles saved at mouse down so mouse up can put them back on both twin
		/// lines.
		/// </summary>
		Color interactedWithGridLinePreviousColor = Color.Black;
		float interactedWithGridLinePreviousWidth = 1f;
		/// <summary>
		/// Grid line on the other graph with the same value as the grabbed one; it gets the same
		/// highlight.
		/// </summary>
		GridLine interactedWithGridLineOnOtherSide;
		Color interactedWithGridLineLabelPreviousColor = Color.Black;
		Font interactedWithGridLineLabelPreviousFont = null;
		Font interactedWithGridLineLabelOnOtherSidePreviousFont = null;
		/// <summary>
		/// Shows the vertical resize cursor while the pointer is over an interactive grid line.
		/// </summary>
		private void HandleInteractiveGridLineMouseEnter()
		{
			if (Cursor.Current != Cursors.SizeNS)
			{
				Cursor.Current = Cursors.SizeNS;
			}
		}

		private void HandleInteractiveGridLineMouseMove(GridLine interactedWithGridLine, GraphControl graphControl, GraphControl graphControlOnOtherSide, MouseEventArgs e)
		{
			if (Cursor.Current != Cursors.SizeNS)
			{
				Cursor.Current = Cursors.SizeNS;
			}
			// Moves before a mouse down only change the cursor.
			if (mouseIsDownOnAGridLine)
			{
				double gridLineValue = interactedWithGridLine.Value;
				double gridLineValueUnderMouse = graphControl.YAxis.ScaleValue(graphControl.GraphRectangle, e.Y, ScaleDirection.FromPixels);
				// Pointer above the line lowers the axis window, which is allowed only while Min
				// is still above the floor.
				if (gridLineValueUnderMouse > gridLineValue)
				{
					if (graphControl.YAxis.Min > yAxisFloor)
					{
						double differenceBetweenGridLineAndMouse = gridLineValueUnderMouse - gridLineValue;
						if (differenceBetweenGridLineAndMouse > 1)
						{
							double newYAxisMin;
							double newYAxisMax;
							// Overshooting the floor pins the window to floor..floor+yGridSpan
							// instead of shifting by the full difference.
							if (((graphControl.YAxis.Min - differenceBetweenGridLineAndMouse) < yAxisFloor))
							{
								newYAxisMin = yAxisFloor;
								newYAxisMax = yAxisFloor + yGridSpan;
							}
							else
							{
								// Math.Floor(x + 0.5) rounds the new limits to the nearest whole
								// value.
								newYAxisMin = Math.Floor(graphControl.YAxis.Min - differenceBetweenGridLineAndMouse + 0.5);
								newYAxisMax = Math.Floor(graphControl.YAxis.Max - differenceBetweenGridLineAndMouse + 0.5);
							}
							graphControl.YAxis.Min = newYAxisMin;
							graphControl.YAxis.Max = newYAxisMax;
							// Both graphs get identical limits so their scales stay aligned.
							graphControl.Refresh();
							graphControlOnOtherSide.YAxis.Min = newYAxisMin;
							graphControlOnOtherSide.YAxis.Max = newYAxisMax;
							graphControlOnOtherSide.Refresh();
						}
					}
				}
				else
				{
					// Pointer below the line raises the window, which is allowed only while Max is
					// below the ceiling; an overshoot pins it to ceiling-yGridSpan..ceiling.
					if (graphControl.YAxis.Max < yAxisCeiling)
					{
						double differenceBetweenGridLineAndMouse = gridLineValue - gridLineValueUnderMouse;
						if (differenceBetweenGridLineAndMouse > 1)
						{
							double newYAxisMin;
							double newYAxisMax;
							if (((graphControl.YAxis.Max + differenceBetweenGridLineAndMouse) > yAxisCeiling))
							{
								newYAxisMax = yAxisCeiling;
								newYAxisMin = yAxisCeiling - yGridSpan;
							}
							else
							{
								newYAxisMin = Math.Floor(graphControl.YAxis.Min + differenceBetweenGridLineAndMouse + 0.5);
								newYAxisMax = Math.Floor(graphControl.YAxis.Max + differenceBetweenGridLineAndMouse + 0.5);
							}
							graphControl.YAxis.Min = newYAxisMin;
							graphControl.YAxis.Max = newYAxisMax;
							graphControl.Refresh();
							graphControlOnOtherSide.YAxis.Min = newYAxisMin;
							graphControlOnOtherSide.YAxis.Max = newYAxisMax;
							graphControlOnOtherSide.Refresh();
						}
					}
				}
			}
		}

		/// <summary>
		/// Starts a drag on a left-button press. It finds the twin line by equal value, saves the
		/// current styles, and highlights both lines in blue at width 2 with bold labels.
		/// </summary>
		private void HandleInteractiveGridLineMouseDown(GridLine interactedWithGridLine, GraphControl graphControlOnOtherSide, Zenrovio.Hia.Audiology.Side side, MouseEventArgs e)
		{
			if (Cursor.Current != Cursors.SizeNS)
			{
				Cursor.Current = Cursors.SizeNS;
			}
			if ((e.Button == MouseButtons.Left) && (!mouseIsDownOnAGridLine))
			{
				mouseIsDownOnAGridLine = true;
				// Twin lines are matched by exact equality of their double values, and the first
				// match wins.
				foreach (GridLine gridLine in graphControlOnOtherSide.YAxis.GridLines)
				{
					if (gridLine.Value == interactedWithGridLine.Value)
					{
						interactedWithGridLineOnOtherSide = gridLine;
						break;
					}
				}

				// The saved color, width and label color come from the grabbed line only; mouse up
				// applies them to both lines.
				interactedWithGridLinePreviousColor = interactedWithGridLine.LineStyle.Color;
				interactedWithGridLineOnOtherSide.LineStyle.Color = interactedWithGridLine.LineStyle.Color = Color.FromArgb(49, 106, 197);
				interactedWithGridLinePreviousWidth = interactedWithGridLine.LineStyle.Width;
				interactedWithGridLineOnOtherSide.LineStyle.Width = interactedWithGridLine.LineStyle.Width = 2f;

				interactedWithGridLineLabelPreviousColor = interactedWithGridLine.Label.Color;
				interactedWithGridLineOnOtherSide.Label.Color = interactedWithGridLine.Label.Color = Color.FromArgb(49, 106, 197);
				interactedWithGridLineLabelPreviousFont = interactedWithGridLine.Label.Font;
				// The bold Font objects made here are disposed in
				// HandleInteractiveGridLineMouseUp.
				interactedWithGridLine.Label.Font = new Font(interactedWithGridLineLabelPreviousFont, interactedWithGridLineLabelPreviousFont.Style | FontStyle.Bold);
				interactedWithGridLineLabelOnOtherSidePreviousFont = interactedWithGridLineOnOtherSide.Label.Font;
				interactedWithGridLineOnOtherSide.Label.Font = new Font(interactedWithGridLineLabelOnOtherSidePreviousFont, interactedWithGridLineLabelOnOtherSidePreviousFont.Style | FontStyle.Bold);

				// When enabled, each drag reloads floor, span and ceiling from the latest
				// right-side auto-center settings, replacing any values set through the
				// properties.
				if (isYAxisScrollRangeUpdatedOnMouseDown)
				{
					Zenrovio.Inspire.Framework.FittingLogicCore.AutoCenterBase autoCenterBase = State.GetLatestAutoCenterStrategy(Zenrovio.Hia.Audiology.Side.Right).GetAutoCenterBase(Zenrovio.Hia.Audiology.Side.Right);
					yAxisFloor = autoCenterBase.YAxisFloor;
					yGridSpan = autoCenterBase.YGridSpan;
					yAxisCeiling = autoCenterBase.YAxisCeiling;
				}
			}
		}

		/// <summary>
		/// Ends a drag and restores the saved styles on both lines. Each bold font is read before
		/// its label gets the saved font back, so it can still be disposed afterwards.
		/// </summary>
		private void HandleInteractiveGridLineMouseUp(GridLine interactedWithGridLine)
		{
			if (mouseIsDownOnAGridLine)
			{
				mouseIsDownOnAGridLine = false;
				interactedWithGridLineOnOtherSide.LineStyle.Color = interactedWithGridLine.LineStyle.Color = interactedWithGridLinePreviousColor;
				interactedWithGridLineOnOtherSide.LineStyle.Width = interactedWithGridLine.LineStyle.Width = interactedWithGridLinePreviousWidth;
				interactedWithGridLineOnOtherSide.Label.Color = interactedWithGridLine.Label.Color = interactedWithGridLineLabelPreviousColor;
				Font interactedWithGridLineLabelCurrentFont = interactedWithGridLine.Label.Font;
				interactedWithGridLine.Label.Font = interactedWithGridLineLabelPreviousFont;
				interactedWithGridLineLabelPreviousFont = null;
				interactedWithGridLineLabelCurrentFont.Dispose();
				interactedWithGridLineLabelCurrentFont = interactedWithGridLineOnOtherSide.Label.Font;
				interactedWithGridLineOnOtherSide.Label.Font = interactedWithGridLineLabelOnOtherSidePreviousFont;
				interactedWithGridLineLabelOnOtherSidePreviousFont = null;
				interactedWithGridLineLabelCurrentFont.Dispose();
				// Clearing the twin reference lets the next mouse down look it up again.
				interactedWithGridLineOnOtherSide = null;
			}
		}

		/// <summary>
		/// Right-graph handlers pass the right graph as the one scrolled and the left graph as its
		/// twin; the left handlers below do the reverse.
		/// </summary>
		private void rightGraphInteractiveGridLine_MouseEnter(object sender, MouseEventArgs e)
		{
			if (_IsRightGraphScrollingEnabled)
			{
				HandleInteractiveGridLineMouseEnter();
			}
		}

		private void rightGraphInteractiveGridLine_MouseMove(object sender, MouseEventArgs e)
		{
			if (_IsRightGraphScrollingEnabled)
			{
				HandleInteractiveGridLineMouseMove(sender as GridLine, RightGraph, LeftGraph, e);
			}
		}

		private void rightGraphInteractiveGridLine_MouseDown(object sender, MouseEventArgs e)
		{
			if (_IsRightGraphScrollingEnabled)
			{
				HandleInteractiveGridLineMouseDown(sender as GridLine, LeftGraph, Zenrovio.Hia.Audiology.Side.Right, e);
			}
		}

		private void rightGraphInteractiveGridLine_MouseUp(object sender, MouseEventArgs e)
		{
			if (_IsRightGraphScrollingEnabled)
			{
				HandleInteractiveGridLineMouseUp(sender as GridLine);
			}
		}

		private void leftGraphInteractiveGridLine_MouseEnter(object sender, MouseEventArgs e)
		{
			if (_IsLeftGraphScrollingEnabled)
			{
				HandleInteractiveGridLineMouseEnter();
			}
		}

		private void leftGraphInteractiveGridLine_MouseMove(object sender, MouseEventArgs e)
		{
			if (_IsLeftGraphScrollingEnabled)
			{
				HandleInteractiveGridLineMouseMove(sender as GridLine, LeftGraph, RightGraph, e);
			}
		}

		private void leftGraphInteractiveGridLine_MouseDown(object sender, MouseEventArgs e)
		{
			if (_IsLeftGraphScrollingEnabled)
			{
				HandleInteractiveGridLineMouseDown(sender as GridLine, RightGraph, Zenrovio.Hia.Audiology.Side.Left, e);
			}
		}

		private void leftGraphInteractiveGridLine_MouseUp(object sender, MouseEventArgs e)
		{
			if (_IsLeftGraphScrollingEnabled)
			{
				HandleInteractiveGridLineMouseUp(sender as GridLine);
			}
		}

		/// <summary>
		/// While a curve symbol on either graph is dragged, the pointer's pixel Y is converted to a
		/// value on the right graph's axis and truncated to int. If that value is below the current
		/// Min and above the floor, both axes become drag..drag+YGridSpan; if it is above Max and
		/// below the ceiling, they become drag-YGridSpan..drag. Otherwise the axes are left
		/// unchanged.
		/// </summary>
		private void curves_SymbolsDragTracking(object sender, DragTrackingEventArgs e)
		{
			if (!_ScrollOnDragEnabled)
			{
				return;
			}
			GraphControl source = RightGraph;
			int dragValue = (int)source.YAxis.ScaleValue(source.GraphRectangle, (double)e.CurrentPosition.Y, ScaleDirection.FromPixels);
			if ((this.YAxisFloor < dragValue) && (((double)dragValue) < source.YAxis.Min))
			{
				RightGraph.YAxis.Min = LeftGraph.YAxis.Min = dragValue;
				RightGraph.YAxis.Max = LeftGraph.YAxis.Max = dragValue + (this.YGridSpan);
			}
			else if ((source.YAxis.Max < (double)dragValue) && (dragValue < this.YAxisCeiling))
			{
				RightGraph.YAxis.Min = LeftGraph.YAxis.Min = dragValue - (YGridSpan);
				RightGraph.YAxis.Max = LeftGraph.YAxis.Max = dragValue;
			}
		}

		/// <summary>
		/// Guards Decorate and UnDecorate so handlers are added or removed only once.
		/// </summary>
		bool isDecorated = false;
		public bool IsDecorated
		{
			get { return isDecorated; }
			private set { isDecorated = value; }
		}

		/// <summary>
		/// Scroll limits used by the drag handlers and by CenterGraphsOnPoints; the defaults give a
		/// 100-unit window inside 0..150.
		/// </summary>
		int yAxisFloor = 0;
		public int YAxisFloor
		{
			get { return yAxisFloor; }
			set { yAxisFloor = value; }
		}

		int yGridSpan = 100;
		public int YGridSpan
		{
			get { return yGridSpan; }
			set { yGridSpan = value; }
		}

		int yAxisCeiling = 150;
		public int YAxisCeiling
		{
			get { return yAxisCeiling; }
			set { yAxisCeiling = value; }
		}

		/// <summary>
		/// When true, the scroll limits are reloaded at each grid-line mouse down.
		/// </summary>
		bool isYAxisScrollRangeUpdatedOnMouseDown = true;
		public bool IsYAxisScrollRangeUpdatedOnMouseDown
		{
			get { return isYAxisScrollRangeUpdatedOnMouseDown; }
			set { isYAxisScrollRangeUpdatedOnMouseDown = value; }
		}

		/// <summary>
		/// Side.Both sets both switches; any other Side value changes neither.
		/// </summary>
		public void EnableGraphScrolling(Zenrovio.Hia.Audiology.Side side, bool enable)
		{
			switch (side)
			{
				case (Zenrovio.Hia.Audiology.Side.Left):
					_IsLeftGraphScrollingEnabled = enable;
					return;
				case (Zenrovio.Hia.Audiology.Side.Right):
					_IsRightGraphScrollingEnabled = enable;
					return;
				case (Zenrovio.Hia.Audiology.Side.Both):
					_IsLeftGraphScrollingEnabled = enable;
					_IsRightGraphScrollingEnabled = enable;
					return;
			}
		}

		

        #region private class Range
        /// <summary>
        /// Integer interval with Min and Max, used to work out the axis window before it is written
        /// to the graphs.
        /// </summary>
        private class Range
        {
            public Range(int min, int max)
            {
                this._Min = min;
                this._Max = max;
            }

            private int _Min;

            private int _Max;
            public int Span
            {
                get { return _Max - _Min; }
                // Resizes the range around its midpoint, with the extra unit of an odd span going
                // to Max. Example: 40..50 (midpoint 45) set to span 100 gives -5..95; set to 5 it
                // gives 43..48.
                set
                {
                    int stableMidPoint = this.MidPoint;
                    this._Max = stableMidPoint + (int)Math.Ceiling(value / 2.0);
                    this._Min = stableMidPoint - (int)Math.Floor(value / 2.0);
                }
            }

            private int MidPoint
            {
                // Integer division truncates toward zero, so the midpoint of 40..51 is 45.
                get { return (this._Max + this._Min) / 2; }
                // Setting the midpoint moves both ends by the same amount and keeps the span.
                set
                {
                    int diff = value - this.MidPoint;
                    this._Max = this._Max + diff;
                    this._Min = this._Min + diff;
                }
            }

            public void ShiftToEncompass(Range range)
            {
                this.MidPoint = this.MidPoint + this.ShiftRequiredToEncompass(range);
            }

            /// <summary>
            /// Moves this range by the shift the container would need to cover it, taken in
            /// reverse. Example: 120..220 inside 0..150 moves down 70 to 50..150.
            /// </summary>
            public void ShiftToFitInside(Range range)
            {
                this.MidPoint = this.MidPoint - range.ShiftRequiredToEncompass(this);
            }

            /// <summary>
            /// Returns how far this range must move to cover the other one: a positive value when
            /// the other's Max is higher, otherwise a negative value when the other's Min is lower,
            /// otherwise 0. Max is checked first, so when the other range is wider on both ends
            /// only the upward shift is returned.
            /// </summary>
            private int ShiftRequiredToEncompass(Range range)
            {
                int shiftRequiredUpBasedOnMaxLimits = range._Max - this._Max;
                if (shiftRequiredUpBasedOnMaxLimits > 0)
                    return shiftRequiredUpBasedOnMaxLimits;
                int shiftRequiredDownBasedOnMinLimits = this._Min - range._Min;
                if (shiftRequiredDownBasedOnMinLimits > 0)
                    return -1 * shiftRequiredDownBasedOnMinLimits;
                return 0;
            }

            public void ApplyToGraph(Axis axis)
            {
                axis.Min = this._Min;
                axis.Max = this._Max;
            }
        }
        #endregion

		/// <summary>
		/// Subscribes the handlers only to grid lines that are InteractiveGridLine and present in
		/// each Y axis at this moment, and to each graph's Curves if it is InteractiveCurves.
		/// </summary>
		public override void Decorate()
		{
			if (IsDecorated)
			{
				return;
			}
			base.Decorate();
			{
				foreach (GridLine interactiveGridLine in RightGraph.YAxis.GridLines)
				{
					if (interactiveGridLine is InteractiveGridLine)
					{
						InteractiveGridLine interactiveGridLineCast = interactiveGridLine as InteractiveGridLine;
						interactiveGridLineCast.MouseEnter += new MouseEventHandler(rightGraphInteractiveGridLine_MouseEnter);
						interactiveGridLineCast.MouseMove += new MouseEventHandler(rightGraphInteractiveGridLine_MouseMove);
						interactiveGridLineCast.MouseDown += new MouseEventHandler(rightGraphInteractiveGridLine_MouseDown);
						interactiveGridLineCast.MouseUp += new MouseEventHandler(rightGraphInteractiveGridLine_MouseUp);
					}
				}
			}
			{
				foreach (GridLine interactiveGridLine in LeftGraph.YAxis.GridLines)
				{
					if (interactiveGridLine is InteractiveGridLine)
					{
						InteractiveGridLine interactiveGridLineCast = interactiveGridLine as InteractiveGridLine;
						interactiveGridLineCast.MouseEnter += new MouseEventHandler(leftGraphInteractiveGridLine_MouseEnter);
						interactiveGridLineCast.MouseMove += new MouseEventHandler(leftGraphInteractiveGridLine_MouseMove);
						interactiveGridLineCast.MouseDown += new MouseEventHandler(leftGraphInteractiveGridLine_MouseDown);
						interactiveGridLineCast.MouseUp += new MouseEventHandler(leftGraphInteractiveGridLine_MouseUp);
					}
				}
			}
			InteractiveCurves interactiveCurves = RightGraph.Curves as InteractiveCurves;
			if (interactiveCurves != null)
			{
				interactiveCurves.SymbolsDragTracking += new DragTrackingEventHandler(curves_SymbolsDragTracking);
			}
			InteractiveCurves interactiveCurves2 = LeftGraph.Curves as InteractiveCurves;
			if (interactiveCurves2 != null)
			{
				interactiveCurves2.SymbolsDragTracking += new DragTrackingEventHandler(curves_SymbolsDragTracking);
			}
			IsDecorated = true;
		}

		/// <summary>
		/// Removes exactly the handlers Decorate added, and does nothing if the graphs are not
		/// decorated.
		/// </summary>
		public override void UnDecorate()
		{
			if (!IsDecorated)
			{
				return;
			}
			base.UnDecorate();
			{
				InteractiveCurves interactiveCurves = RightGraph.Curves as InteractiveCurves;
				if (interactiveCurves != null)
				{
					interactiveCurves.SymbolsDragTracking -= new DragTrackingEventHandler(curves_SymbolsDragTracking);
				}
			}
			{
				InteractiveCurves interactiveCurves = LeftGraph.Curves as InteractiveCurves;
				if (interactiveCurves != null)
				{
					interactiveCurves.SymbolsDragTracking -= new DragTrackingEventHandler(curves_SymbolsDragTracking);
				}
			}
			foreach (GridLine interactiveGridLine in RightGraph.YAxis.GridLines)
			{
				if (interactiveGridLine is InteractiveGridLine)
				{
					InteractiveGridLine interactiveGridLineCast = interactiveGridLine as InteractiveGridLine;
					interactiveGridLineCast.MouseEnter -= new MouseEventHandler(rightGraphInteractiveGridLine_MouseEnter);
					interactiveGridLineCast.MouseMove -= new MouseEventHandler(rightGraphInteractiveGridLine_MouseMove);
					interactiveGridLineCast.MouseDown -= new MouseEventHandler(rightGraphInteractiveGridLine_MouseDown);
					interactiveGridLineCast.MouseUp -= new MouseEventHandler(rightGraphInteractiveGridLine_MouseUp);
				}
			}
			foreach (GridLine interactiveGridLine in LeftGraph.YAxis.GridLines)
			{
				if (interactiveGridLine is InteractiveGridLine)
				{
					InteractiveGridLine interactiveGridLineCast = interactiveGridLine as InteractiveGridLine;
					interactiveGridLineCast.MouseEnter -= new MouseEventHandler(leftGraphInteractiveGridLine_MouseEnter);
					interactiveGridLineCast.MouseMove -= new MouseEventHandler(leftGraphInteractiveGridLine_MouseMove);
					interactiveGridLineCast.MouseDown -= new MouseEventHandler(leftGraphInteractiveGridLine_MouseDown);
					interactiveGridLineCast.MouseUp -= new MouseEventHandler(leftGraphInteractiveGridLine_MouseUp);
				}
			}
			IsDecorated = false;
		}

		/// <summary>
		/// Builds a YGridSpan-wide window centered on the first set of points. It then shifts the
		/// window to include the second set, or its middle if that set is wider than the window,
		/// and keeps it within floor..ceiling before applying it to both axes. Example: centre
		/// 40,60 gives 0..100; requiring 90,130 shifts it to 30..130, which already fits in 0..150.
		/// </summary>
		public void CenterGraphsOnPoints(IEnumerable<int> pointsToCenterOn, IEnumerable<int> pointsRequiredToBeVisible)
		{
			Range rangeToShow = CreateRange(pointsToCenterOn);
			rangeToShow.Span = this.YGridSpan;
			Range rangeRequiredToBeVisible = CreateRange(pointsRequiredToBeVisible);
			rangeRequiredToBeVisible.Span = Math.Min(rangeRequiredToBeVisible.Span, rangeToShow.Span);
			rangeToShow.ShiftToEncompass(rangeRequiredToBeVisible);
			Range rangeYAxisCanShow = new Range(this.YAxisFloor, this.YAxisCeiling);
			rangeToShow.ShiftToFitInside(rangeYAxisCanShow);
			rangeToShow.ApplyToGraph(LeftGraph.YAxis);
			rangeToShow.ApplyToGraph(RightGraph.YAxis);
		}

		/// <summary>
		/// An empty sequence yields the right graph's current axis limits, truncated to int.
		/// </summary>
		private Range CreateRange(IEnumerable<int> pointsInRange)
		{
			bool hasPoints = false;
			int min = Int32.MaxValue;
			int max = Int32.MinValue;
			foreach (int point in pointsInRange)
			{
				hasPoints = true;
				min = Math.Min(min, point);
				max = Math.Max(max, point);
			}
			if (hasPoints)
			{
				return new Range(min, max);
			}
			else
			{
				return new Range((int)RightGraph.YAxis.Min, (int)RightGraph.YAxis.Max);
			}
		}
	}
}
