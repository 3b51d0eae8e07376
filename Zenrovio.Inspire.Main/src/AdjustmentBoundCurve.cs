using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Graphing.GraphControl;
using System.Globalization;
using InspireStringEnums;
using System.Drawing;
using PointF = Zenrovio.Graphing.GraphControl.PointF;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// A curve composed of a single symbol that is 'bound' to an
    /// indicator in terms of position changing, image, and tool tip.
    /// </summary>
	class AdjustmentBoundCurve : DraggableSymbolCurve
	{
		#region Private Members

		string _ToolTip = "";
		readonly string _ToolTipPrefix;
		readonly IndicatorGraphImageSet _PresentationImages;
		readonly IAdjustment _PresentationAdjustment;
		readonly IAdjustment _LevelAdjustment;
		readonly IAdjustment _EnabledAdjustment;
		bool _PositionChangingInternally;

		#endregion // Private Members

		#region Constructor and Dispose

        /// <summary>
        /// Constructs a new instance of this object by loading
        /// initial images, and setting symbol presentation to
        /// current output adjustment states.
        /// </summary>
        /// <param name="toolTipPrefix">The text that should preface the tool tip.</param>
        /// <param name="images">Used when the indicator's image should be refreshed.</param>
        /// <param name="presentationAdjustment">Used when the frequency actual value is needed.</param>
        /// <param name="levelAdjustment">Used when the level actual value is needed.</param>
        /// <param name="enabledAdjustment">Used when the symbol enabled value is needed.</param>
		public AdjustmentBoundCurve(string toolTipPrefix, IndicatorGraphImageSet images,
            IAdjustment presentationAdjustment, IAdjustment levelAdjustment,
            IAdjustment enabledAdjustment)
		{
			_ToolTipPrefix = toolTipPrefix;
			_PresentationImages = images;
            _PresentationAdjustment = presentationAdjustment;
			_LevelAdjustment = levelAdjustment;
			_EnabledAdjustment = enabledAdjustment;

			_DraggableSymbol.SymbolStyle.SymbolType = SymbolType.Indicator;
			// The selected, mouse-down and mouse-over styles share the normal style's object, so
			// one image and size change in RefreshSymbolImage shows in every interaction state.
			_DraggableSymbol.SelectedSymbolStyle = _DraggableSymbol.SymbolStyle;
			_DraggableSymbol.SymbolMouseDownSymbolStyle = _DraggableSymbol.SymbolStyle;
			_DraggableSymbol.MouseOverSymbolStyle = _DraggableSymbol.SymbolStyle;
			_DraggableSymbol.Visible = true;

			// Binding comes before the first refresh, and all three steps come before the symbol
			// is added to Symbols. The symbol then enters the curve already showing the current
			// adjustment image and position.
			BindToAdjustments();
			RefreshSymbolImage();
			SetSymbolPositionToAdjustmentValues();

			Symbols.Add(_DraggableSymbol);
			// This loop covers the draggable symbol and every possible point symbol added by the
			// base constructor, so hovering any of them raises a tool tip.
			foreach (InteractiveSymbol symbol in base.Symbols)
			{
				symbol.MouseEnter += symbol_MouseEnter;
				symbol.MouseLeave += symbol_MouseLeave;
			}
		}

        /// <summary>
        /// Releases resources used by this object, which include
        /// unbinding from the indicators to no longer be notified
        /// when their states change.
        /// </summary>
		public void Dispose()
		{
            // This unsubscribes only from the adjustments. The mouse handlers attached in the
            // constructor stay on the symbols.
            UnBindFromAdjustments();
		}

		#endregion // Constructor and Dispose

		#region Image Management

        /// <summary>
        /// Gets the indicator presentation type from the indicator.
        /// Defaults to Broaden_Down if there is no indicator.
        /// </summary>
        IndicatorPresentationType CurrentPresentationType
        {
            get
            {
                IPresentationAdjustment indicator = _PresentationAdjustment
                    as IPresentationAdjustment;

                // With no presentation adjustment, the curve acts as Broaden_Down. The frequency
                // is then held at 1000 and never taken from a taper.
                return indicator == null ? IndicatorPresentationType.Broaden_Down
                    : indicator.CurrentPresentationType;
            }
        }

        /// <summary>
        /// Gets the current presentation value adjusting based on
        /// the current indicator presentation type.
        /// </summary>
		int GetCurrentPresentationValue()
		{
			// -1 stands in for a missing presentation adjustment. It is returned as is only for
			// Normal, because the other types replace it with a fixed value.
			int actualValue = _PresentationAdjustment == null ? -1 : (int)_PresentationAdjustment.Value;
			return GetCurrentPresentationValue(actualValue);
		}

        /// <summary>
        /// Gets the current presentation value adjusted based on the current
        /// indicator presentation type.
        /// </summary>
        /// <param name="actualValue">The indicator value to be adjusted.</param>
        /// <returns>The adjusted presentation value based on the current presentation type.</returns>
        int GetCurrentPresentationValue(int actualValue)
        {
            switch (CurrentPresentationType)
            {
                case IndicatorPresentationType.Normal:
                    return actualValue;

                case IndicatorPresentationType.Broaden_Up:
                    // In the broadened types the X value is the same whatever the frequency
                    // adjustment holds: 1250 for Broaden_Up and 1000 for Broaden_Down. The symbol
                    // can then move only vertically.
                    return 1250;

                case IndicatorPresentationType.Broaden_Down:
                    return 1000;

                default:
                    throw new Exception("Unknown indicator presentation type: "
                        + CurrentPresentationType);
            }
        }

        /// <summary>
        /// Gets the appropriate image type, based on the indicator presentation type.
        /// </summary>
		IndicatorGraphImageType CurrentPresentationImageType
		{
			get
			{
				// get the correct presentation type
				switch (CurrentPresentationType)
				{
					case IndicatorPresentationType.Normal:
						return IndicatorGraphImageType.Target;

					case IndicatorPresentationType.Broaden_Up:
						return IndicatorGraphImageType.Target_Extended;

					case IndicatorPresentationType.Broaden_Down:
						return IndicatorGraphImageType.Target_Narrow;

					default:
						throw new Exception("Unknown indicator presentation type: "
							+ CurrentPresentationType);
				}
			}
		}

        /// <summary>
        /// Gets the image for the object based on the indicator state and settings.
        /// </summary>
        /// <returns>The image to be displayed for the indicator.</returns>
		Image GetPresentationImage()
		{
			Image img = null;
			// Position 0 of the enabled adjustment means off. If the image set has no Disabled
			// image, the check below falls back to the normal presentation image.
			if (_EnabledAdjustment.Position == 0)
			{
				// if the indicator is disabled, display "off" image
				img = _PresentationImages.GetImage(IndicatorGraphImageType.Disabled, SymbolSelected);
			}

			if (img == null)
			{
				// return the regularly scheduled image
				img = _PresentationImages.GetImage(CurrentPresentationImageType, SymbolSelected);
			}

			return img;
		}

        /// <summary>
        /// Updates the image and dimensions of the indicator's symbol.
        /// </summary>
        private void RefreshSymbolImage()
        {
			_DraggableSymbol.SymbolStyle.Image = GetPresentationImage();
			// The symbol is made one pixel larger than its image in each direction. The image must
			// not be null here, or reading its Height throws.
			_DraggableSymbol.SymbolStyle.Height = _DraggableSymbol.SymbolStyle.Image.Height + 1;
			_DraggableSymbol.SymbolStyle.Width = _DraggableSymbol.SymbolStyle.Image.Width + 1;
		}

        /// <summary>
        /// Refreshes the indicator's image when its selection changes.
        /// </summary>
        /// <param name="e">Passed on to the base implementation.</param>
		protected override void OnSymbolSelectedChanged(EventArgs e)
        {
            base.OnSymbolSelectedChanged(e);

            // The selection state picks the image variant, so the image is reloaded after the base
            // method has shown or hidden the possible points.
            RefreshSymbolImage();
        }

		#endregion // Image Management

		#region Tool Tip Management

        /// <summary>
        /// Sets this indicator's tool tip when the mouse enters a symbol,
        /// according to adjustment settings.
        /// </summary>
        /// <param name="sender">The symbol the mouse entered.</param>
        /// <param name="e">Unreferenced.</param>
		void symbol_MouseEnter(object sender, MouseEventArgs e)
		{
			SetToolTipFrom(sender as Symbol);
		}

        /// <summary>
        /// Clears this indicator's tool tip when the mouse leaves the indicator.
        /// </summary>
        /// <param name="sender">Unreferenced.</param>
        /// <param name="e">Unreferenced.</param>
		void symbol_MouseLeave(object sender, MouseEventArgs e)
		{
			ToolTip = "";
		}

        /// <summary>
        /// Sets this indicators ToolTip using the x & y positions of a provided symbol.
        /// </summary>
        /// <param name="symbol">The symbol whose position should be evaluated for the tool tip.</param>
		void SetToolTipFrom(Symbol symbol)
		{
			Point positions;

			// For the draggable symbol the tool tip uses the adjustments' current positions, not
			// the symbol's screen position, which may be mid-drag. Other symbols (possible points)
			// have their graph position snapped to taper positions.
			if (symbol == _DraggableSymbol)
			{
				positions = new Point();

				if (_PresentationAdjustment != null)
				{
					// X stays 0 when there is no presentation adjustment. GetPresentationToolTip
					// then ignores it and returns the RF text.
					positions.X = _PresentationAdjustment.Position;
				}

				positions.Y = _LevelAdjustment.Position;
			}
			else
			{
				positions = GetAdjustmentPositionsFrom(symbol);
			}

			// Argument order follows the translated format string: {0} HL level, {1} frequency
			// text, {2} prefix.
			ToolTip = string.Format(CultureInfo.CurrentCulture,
				UITranslator.GetString(InspireStringKeys.ToneIndicatorToolTipFormat),
				GetLevelToolTip(positions.Y, positions.X),
				GetPresentationToolTip(positions.X),
				_ToolTipPrefix);
		}

		string GetLevelToolTip(int levelPosition, int freqPosition)
		{
			// The level taper holds SPL values. Converting to HL uses the presentation frequency,
			// so the same level position can show different HL numbers at different frequencies.
			double levelValue = _LevelAdjustment.Taper[levelPosition];
			int freqValue = _PresentationAdjustment == null ? -1 :
                (int)_PresentationAdjustment.Taper[freqPosition];

			// In broadened modes the frequency used for the HL conversion is the fixed 1000 or
			// 1250, not the taper value at freqPosition.
			int spl = GetCurrentPresentationValue(freqValue);
			int hl = (int)Corrections.FromSPLToHL(spl, levelValue);
			return hl.ToString(CultureInfo.CurrentCulture);
		}

        /// <summary>
		/// Gets the indicator's tool tip text according to given settings.
        /// </summary>
        /// <param name="presentationPosition">The position of a presentation symbol.</param>
        /// <returns>The tool tip text that should be used as the indicator's tool tip.</returns>
		string GetPresentationToolTip(int presentationPosition)
		{
			if (_PresentationAdjustment == null)
			{
				return UITranslator.GetString(InspireStringKeys.RF);
			}
			switch (CurrentPresentationType)
			{
				case IndicatorPresentationType.Normal:
                    // In Normal mode the frequency text is looked up by position, so
                    // presentationPosition must be a valid index into PerformanceStringList.
                    return _PresentationAdjustment.PerformanceStringList[presentationPosition] // frequency value
                        + ", " + UITranslator.GetString(InspireStringKeys.Normal);

				case IndicatorPresentationType.Broaden_Up:
				case IndicatorPresentationType.Broaden_Down:
					return _PresentationAdjustment.PerformanceString;

				default:
					return "";
			}
		}

        /// <summary>
        /// Gets or sets the indicator's tooltip and raises a ToolTipChanged event
        /// when set.
        /// </summary>
		internal string ToolTip
		{
			get { return _ToolTip; }
			private set
			{
				_ToolTip = value;
				// Every assignment raises ToolTipChanged, even when the text is unchanged.
				if (ToolTipChanged != null)
				{
					ToolTipChanged(this, EventArgs.Empty);
				}
			}
		}

        /// <summary>
		/// An event raised when the tool tip text is changed.
        /// </summary>
		internal event EventHandler ToolTipChanged;

		#endregion // Tool Tip Management

		#region Adjustment Position Management

        /// <summary>
        /// Gets the location of this indicator according to the current frequency,
        /// level, and presentation type (converts level from SPL to HL).
        /// </summary>
		public PointF AdjustmentValuesLocation
		{
			// X is a frequency value and Y is the level converted from SPL to HL at that
			// frequency. The graph's axes are frequency and HL.
			get { return AdjustmentToGraph(GetCurrentPresentationValue(), _LevelAdjustment.Value); }
		}

        /// <summary>
		/// Sets the display position of the indicator independent of bound state.
        /// </summary>
        /// <param name="artificialPosition">The position to display for the indicator.</param>
		public void SetDisplayPosition(PointF artificialPosition)
		{
			// No adjustment is changed here. The next adjustment notification or
			// SetSymbolPositionToAdjustmentValues moves the symbol back to the bound location.
			_DraggableSymbol.X = artificialPosition.X;
			_DraggableSymbol.Y = artificialPosition.Y;
		}

        /// <summary>
		/// Sets this indicator to display in the location given by its bound adjustments.
        /// </summary>
		public void SetSymbolPositionToAdjustmentValues()
		{
			_DraggableSymbol.X = AdjustmentValuesLocation.X;
			_DraggableSymbol.Y = AdjustmentValuesLocation.Y;
		}

		#region Adjustment binding

        /// <summary>
        /// Binds this object's change events to the all of its adjustments so that
        /// it can be notified when any one changes its value.
        /// </summary>
		void BindToAdjustments()
		{
			// The presentation adjustment may be null. The level and enabled adjustments are
			// required, and a null here throws.
			if (_PresentationAdjustment != null)
			{
				_PresentationAdjustment.PositionChangeAttempted += 
                    adjustment_PositionChangeAttempted;
			}

			_LevelAdjustment.PositionChangeAttempted += 
                adjustment_PositionChangeAttempted;
			_EnabledAdjustment.PositionChangeAttempted += 
                adjustment_PositionChangeAttempted;
		}

        /// <summary>
        /// Unbinds this object's position change events to the all of its adjustments
        /// so that it will no longer be notified when any one changes its value.
        /// </summary>
		void UnBindFromAdjustments()
		{
			// The adjustments unsubscribed here match those subscribed in BindToAdjustments, so no
			// handler is left attached after Dispose.
			_EnabledAdjustment.PositionChangeAttempted -= 
                adjustment_PositionChangeAttempted;
			_LevelAdjustment.PositionChangeAttempted -= 
                adjustment_PositionChangeAttempted;

			if (_PresentationAdjustment != null)
			{
				_PresentationAdjustment.PositionChangeAttempted -=
					adjustment_PositionChangeAttempted;
			}
		}

        /// <summary>
        /// Causes an update to the image and position of this object invoking 
        /// AdjustmentPositionChangedExternally if necessary.
        /// </summary>
        /// <param name="sender">Unreferenced.</param>
        /// <param name="e">Unreferenced.</param>
		void adjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
		{
			// This runs for changes made both here and elsewhere. Only the external event is
			// suppressed while SetAdjustmentPositionsFrom is writing.
			RefreshSymbolImage();
			SetSymbolPositionToAdjustmentValues();

			// The flag stops a drag or click that updates the adjustments from being reported as
			// an outside change.
			if (AdjustmentPositionChangedExternally != null && !_PositionChangingInternally)
			{
				AdjustmentPositionChangedExternally(this, EventArgs.Empty);
			}
		}

        /// <summary>
		/// An event raised when this object's position has changed externally.
        /// </summary>
		public event EventHandler AdjustmentPositionChangedExternally;

		#endregion // Adjustment binding

		#region Position Conversion

        /// <summary>
        /// Gets all possible positions of the indicator, which may not
        /// be a comprehensive list of the positions allowed in its
        /// bound adjustments because it can only move to taper-compatible
        /// points.
        /// </summary>
        /// <returns>Possible positions for iteration.</returns>
		internal override IEnumerable<PointF> GetPossiblePointLocations()
		{
			// Normal mode gives one column per frequency taper value, and broadened modes give a
			// single column at the fixed value. Each column has one point per level taper value.
			// Example: 10 frequencies by 10 levels give 100 points. The total must not exceed
			// NumberOfPossiblePoints, or the base refresh indexes past its list.
			double[] xVals = (CurrentPresentationType == IndicatorPresentationType.Normal)
				? _PresentationAdjustment.Taper.ToArray() : new double[] { GetCurrentPresentationValue() };

			double[] yVals = _LevelAdjustment.Taper.ToArray();

			for (int x = 0; x < xVals.Length; x++)
			{
				for (int y = 0; y < yVals.Length; y++)
				{
					yield return AdjustmentToGraph(xVals[x], yVals[y]);
				}
			}
		}

		#endregion // Position Conversion

		#region Position Updating

		internal class MonauralAdjustmentEventArgs : EventArgs
		{
			public readonly IAdjustment adjustment;
			/// <summary>
			/// Callers pass false for the presentation (frequency) change and true for the level
			/// change.
			/// </summary>
			public readonly bool adjustRelative;

			public MonauralAdjustmentEventArgs(IAdjustment adjustment, bool adjustRelative)
			{
				this.adjustment = adjustment;
				this.adjustRelative = adjustRelative;
			}
		}
		/// <summary>
        /// An event raised when one of this object's bound adjustment positions
        /// is about to change.
        /// </summary>
		public event EventHandler<MonauralAdjustmentEventArgs> PreAdjustmentPositionChange;

        /// <summary>
		/// An event raised when one of this object's bound adjustment positions
        /// just changed.
        /// </summary>
		public event EventHandler PostAdjustmentPositionChange;

        /// <summary>
		/// Changes the position of the provided adjustment invoking the appropriate
        /// pre- and post-change events.
        /// </summary>
        /// <param name="adjustment">The adjustment to be changed.</param>
        /// <param name="position">The position to change the adjustment to.</param>
		void SetAdjustmentPosition(IAdjustment adjustment, int position, bool usesRelativeAdjustments)
		{
			// Subscribers see the adjustment before its Position is assigned, and
			// PostAdjustmentPositionChange follows the assignment.
			if (PreAdjustmentPositionChange != null)
			{
                MonauralAdjustmentEventArgs args = new MonauralAdjustmentEventArgs(
                    adjustment, usesRelativeAdjustments);
                PreAdjustmentPositionChange(this, args);
			}

            adjustment.Position = position;

			if (PostAdjustmentPositionChange != null)
			{
				PostAdjustmentPositionChange(this, EventArgs.Empty);
			}
		}

        /// <summary>
		/// Sets the bound adjustments for presentation and level based on a symbol's position.
        /// </summary>
        /// <param name="symbol">The symbol whose position is to be interpreted.</param>
		internal override void SetAdjustmentPositionsFrom(Symbol symbol)
		{
			Point position = GetAdjustmentPositionsFrom(symbol);

			// suppress position changed external when updates to adjustments occur
            _PositionChangingInternally = true;

			// In broadened modes the frequency is fixed, so only the level is written.
			if (CurrentPresentationType == IndicatorPresentationType.Normal)
			{
                SetAdjustmentPosition(_PresentationAdjustment, position.X, false);
			}

            SetAdjustmentPosition(_LevelAdjustment, position.Y, true);
			// If SetAdjustmentPosition throws, this flag stays true and external-change events
			// stay suppressed afterwards.
			_PositionChangingInternally = false;
		}

        /// <summary>
        /// Converts a symbol's X and Y positions from graph-convention to
        /// adjustment-convention.
        /// </summary>
        /// <param name="symbol">The symbol whose position is used.</param>
        /// <returns>The symbol's position converted from graph to adjustment convention.</returns>
		Point GetAdjustmentPositionsFrom(Symbol symbol)
		{
			// X is already a frequency in graph convention. Only Y needs converting from HL back
			// to SPL before it is matched to the level taper.
			return GetAdjustmentPositionsFrom(symbol.X, GraphToAdjustment(symbol.X, symbol.Y).Y);
		}

        /// <summary>
        /// Gets a new point whose positions are adjusted to according the
        /// taper of corresponding adjustments. If a given value doesn't 
        /// match an existing point on a taper, then the closest point 
        /// will be chosen.
        /// </summary>
        /// <param name="x">The unadjusted x position of the point.</param>
        /// <param name="y">The unadjusted y position of the point.</param>
        /// <returns>A new point conforming with all taper points.</returns>
        Point GetAdjustmentPositionsFrom(double x, double y)
        {
            Point adjustmentPosition = new Point();
            if (CurrentPresentationType == IndicatorPresentationType.Normal)
            {
                // Both axes snap to the nearest taper position rather than requiring an exact
                // match. X stays 0 in broadened modes.
                adjustmentPosition.X = _PresentationAdjustment.Taper.FindNearestPositionForValue(x);
            }
			
			adjustmentPosition.Y = _LevelAdjustment.Taper.FindNearestPositionForValue(y);
			return adjustmentPosition;
		}

        /// <summary>
        /// Converts the given x and y values from adjustment to graph convention.
        /// </summary>
        /// <param name="x">The x position to be adjusted.</param>
        /// <param name="y">The y position to be adjusted.</param>
        static PointF AdjustmentToGraph(double x, double y)
		{
			// The frequency is truncated to int for the correction, so a fractional taper
			// frequency is converted as its whole part.
			return new PointF((float)x, (float)Corrections.FromSPLToHL((int)x, y));
		}

        /// <summary>
        /// Converts the given x and y values from graph to adjustment convention.
        /// </summary>
        /// <param name="x">The x position to be adjusted.</param>
        /// <param name="y">The y position to be adjusted.</param>
        static PointF GraphToAdjustment(double x, double y)
		{
			// Both values are truncated to long before the HL-to-SPL correction, so a dragged Y of
			// 42.7 HL is converted as 42.
			return new PointF((float)x, (float)Corrections.FromHLToSPL((long)x, (long)y));
		}

		#endregion // Position Updating

		#endregion // Adjustment Position Management
	}
}
