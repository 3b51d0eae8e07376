using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Graphing.GraphControl;
using PointF = Zenrovio.Graphing.GraphControl.PointF;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// A curve composed of a single symbol that is 'draggable' to
    /// any number of possible positions.
    /// </summary>
	abstract class DraggableSymbolCurve : InteractiveCurve
	{
        /// <summary>
        /// The number of possible point symbols this object holds.
        /// </summary>
        private const int NumberOfPossiblePoints = 100;

		#region Constructor

        /// <summary>
        /// Constructs a new instance of this object containing a single
        /// interactive symbol.
        /// </summary>
        public DraggableSymbolCurve()
		{
			_DraggableSymbol.Dragable = true;
			_DraggableSymbol.Selectable = true;
            // Selection drives showing and hiding of the possible points in
            // OnSymbolSelectedChanged.
            _DraggableSymbol.SelectedChanged += symbol_SelectedChanged;

            // creates additional symbols of the PossiblePoint type
            // against which the one DraggableSymbol can test its
            // proximity when it's time to "snap" into position
            _PossiblePointSymbols.AddRange(CreatePossiblePointSymbols());
            // These are added before a derived constructor runs, so they sit ahead of the
            // draggable symbol in Symbols.
            AddAllSymbols(_PossiblePointSymbols);
		}

		#endregion // Constructor

		/// <summary>
		/// The single symbol that is draggable by the user.
		/// </summary>
		protected readonly InteractiveSymbol _DraggableSymbol = new InteractiveSymbol();

		#region Selection

        /// <summary>
        /// Gets or sets a value indicating whether this object's single draggable
        /// symbol is selected.
        /// </summary>
        internal bool SymbolSelected
        {
            get { return _DraggableSymbol.Selected; }
            set { _DraggableSymbol.Selected = value; }
        }

		/// <summary>
		/// Raised when <see cref="SymbolSelected"/> changes.
		/// </summary>
		internal event EventHandler SymbolSelectedChanged;

        /// <summary>
		/// Handles the event raised when the draggable symbol is (de)selected.
        /// </summary>
        /// <param name="sender">Expected to be the draggable symbol.</param>
        /// <param name="e">Passed on to OnSymbolSelectedChanged.</param>
		private void symbol_SelectedChanged(object sender, EventArgs e)
		{
			OnSymbolSelectedChanged(e);
		}

        /// <summary>
        /// Responds to a change in this object's symbol's SymbolSelected property.
        /// Updates possible point symbols when selected, and hides them when the
        /// symbol is deselcted. If SymbolSelectedChanged has any subscribed listeners,
        /// it is raised with the given event args.
        /// </summary>
        /// <param name="e">Passed on to SymbolSelectedChanged.</param>
		protected virtual void OnSymbolSelectedChanged(EventArgs e)
		{
			if (_DraggableSymbol.Selected)
			{
				RefreshPossiblePointSymbols();
			}
			else
			{
				// Hidden points keep their last location until the next refresh.
				foreach (Symbol symbol in _PossiblePointSymbols)
				{
					symbol.Visible = false;
				}
			}

			if (SymbolSelectedChanged != null)
			{
				SymbolSelectedChanged(this, e);
			}
		}

		#endregion // Selecting

		#region Possible Point Symbols
		private List<InteractiveSymbol> _PossiblePointSymbols = new List<InteractiveSymbol>();

        /// <summary>
        /// Handles the event raised when a mouse is clicked over a possible
        /// point symbol by updating this object's symbol's position through
        /// its parent's SetAdjustmentPositions call.
        /// </summary>
        /// <param name="sender">The symbol that was clicked expected to be a possible point symbol.</param>
        /// <param name="e">Unreferenced.</param>
		private void symbol_MouseDown(object sender, MouseEventArgs e)
		{
			// A click on a possible point sets the adjustments directly, with no drag. The symbol
			// is then moved by the adjustment change notification.
			SetAdjustmentPositionsFrom((Symbol)sender);
		}

        /// <summary>
        /// Creates a SymbolStyle common across all possible point symbols including
        /// symbol type, fill, and anti-aliasing.
        /// </summary>
        /// <returns>A symbol style common across all possible point symbols.</returns>
		internal static SymbolStyle CreatePossiblePointSymbolStyle()
		{
			SymbolStyle possiblePointStyle = new SymbolStyle();
			possiblePointStyle.SymbolType = SymbolType.Circle;
			possiblePointStyle.Filled = true;
			possiblePointStyle.FillColor = Color.LightGray;
			possiblePointStyle.AntiAliased = true;

			return possiblePointStyle;
		}

        /// <summary>
        /// Determines if a symbol has a valid location based on its position not matching the
        /// invalid symbol location.
        /// </summary>
        /// <param name="symbol">The symbol whose position is evaluated.</param>
        /// <returns>True if the symbol's position does not match InvalidSymbolLocation, otherwise false.</returns>
		public static bool SymbolHasValidLocation(Symbol symbol)
		{
			// Comparison is against (0,0). A real possible location at exactly (0,0) would count
			// as invalid.
			return !GraphControlUtil.PointFsAreEqual(symbol, InvalidSymbolLocation);
		}

        /// <summary>
        /// The location given to possible point symbols that are not in use.
        /// </summary>
        public static PointF InvalidSymbolLocation = new PointF(0f, 0f);

        /// <summary>
        /// Generates a series of symbols styled as possible point symbols
        /// against which this object's draggable symbol will compare its
        /// proximity in order to select an appropriate display point.
        /// </summary>
        /// <returns>NumberOfPossiblePoints InteractiveSymbol objects to be added to the curve.</returns>
		IEnumerable<InteractiveSymbol> CreatePossiblePointSymbols()
		{
			for (int i = 0; i < NumberOfPossiblePoints; i++)
			{
				InteractiveSymbol symbol = new InteractiveSymbol();
				symbol.X = InvalidSymbolLocation.X;
				symbol.Y = InvalidSymbolLocation.Y;
				// CurveBreak keeps these points from being joined to neighbours when the curve is
				// drawn.
				symbol.CurveBreak = true;
				symbol.Visible = false;
				symbol.SymbolStyle = CreatePossiblePointSymbolStyle();
				// A separate style instance is used so that changes to one state's style do not
				// affect the other.
				symbol.MouseOverSymbolStyle = CreatePossiblePointSymbolStyle();
				symbol.SymbolMouseDownable = true;
				symbol.MouseDown += symbol_MouseDown;
				symbol.Selectable = true;
				symbol.Dragable = false;
				symbol.HitTestPadding = 3;
				yield return symbol;
			}
		}

		/// <summary>
        /// When called, updates the possible point symbols' visibility and positions by
        /// collecting all possible positions from GetPossiblePointLocations. When all
        /// points are exhausted, all remaining symbols are set to not visible and to the 
        /// InvalidSymbolLocation.
		/// </summary>
		private void RefreshPossiblePointSymbols()
		{
			int index = 0;
			foreach (PointF location in GetPossiblePointLocations())
			{
                // GetPossiblePointLocations is evaluated anew on every refresh, so the points
                // follow the current presentation type and tapers.
                Symbol symbol = _PossiblePointSymbols[index++];
                symbol.X = location.X;
				symbol.Y = location.Y;
				symbol.Visible = true;
			}

			// Leftover symbols are parked at InvalidSymbolLocation and hidden, so they are not
			// shown as choices.
			while (index < NumberOfPossiblePoints)
			{
				Symbol symbol = _PossiblePointSymbols[index++];
				symbol.Visible = false;
				symbol.X = InvalidSymbolLocation.X;
				symbol.Y = InvalidSymbolLocation.Y;
			}
		}

		/// <summary>
		/// Called when the draggable symbol is moved to the position of the given symbol, in graph convention.
		/// </summary>
		/// <param name="closestSymbol">The symbol whose position the draggable symbol moves to.</param>
		internal abstract void SetAdjustmentPositionsFrom(Symbol closestSymbol);

		/// <summary>
		/// The set of possible locations that should exist in the curve at any time,
		/// regardless of the original location, won't be called when <see cref="SymbolSelected"/>
		/// is false.
		/// </summary>
		internal abstract IEnumerable<PointF> GetPossiblePointLocations();

		#endregion // Possible Point Symbols

		#region Drag Management
        /// <remarks>This method is a non-functional stub method to allow for
        /// compatibility with future usage.</remarks>
        /// <param name="e">Unreferenced.</param>
		internal void DragStart(SymbolsDragStartEventArgs e)
		{
		}

		/// <summary>
        /// Handles the event raised when the draggable symbol is released by the user.
		/// </summary>
        /// <param name="e">Unreferenced.</param>
		internal void DragEnd(EventArgs e)
		{
			// The snap must run while the possible points still hold their current locations.
			// Deselecting afterwards hides them.
			SnapToClosestPoint();

			SymbolSelected = false;
		}
		internal void DragTo(PointF position)
		{
			_DraggableSymbol.X = position.X;
			_DraggableSymbol.Y = position.Y;
		}

        /// <summary>
        /// Snaps the draggable symbol to the closest possible point to use as its position.
        /// </summary>
		void SnapToClosestPoint()
		{
			Symbol closestSymbol = null;
			float shortestDistance = float.MaxValue;

            // find the possible symbol that has the shortest distance from
            // the dragged symbol's current position.
			foreach (Symbol symbol in _PossiblePointSymbols)
			{
				// Distance is Manhattan distance in graph units, with frequency and HL mixed on
				// one scale. All 100 symbols are compared, including hidden ones.
				float proximity = Math.Abs(symbol.X - _DraggableSymbol.X) +
					Math.Abs(symbol.Y - _DraggableSymbol.Y);

				// Strict less-than keeps the first symbol found on a tie.
				if (proximity < shortestDistance)
				{
					shortestDistance = proximity;
					closestSymbol = symbol;
				}
			}

			// closestSymbol is null only if the list is empty. Otherwise a snap always happens.
			if (closestSymbol != null)
			{
				SetAdjustmentPositionsFrom(closestSymbol);
			}
		}

		#endregion // Drag Management

		#region Curve Symbols Management

        /// <summary>
        /// Adds all given symbols to this object's symbols collection.
        /// </summary>
        /// <param name="symbolsToAdd">The symbols to be added.</param>
		public void AddAllSymbols(IEnumerable<InteractiveSymbol> symbolsToAdd)
		{
			foreach (InteractiveSymbol symbol in symbolsToAdd)
			{
                Symbols.Add(symbol);
			}
		}

        /// <summary>
        /// Gets the index of the provided symbol in this object's symbols collection.
        /// </summary>
        /// <param name="toRemove">The symbol to search for.</param>
        /// <returns>The index of the provided symbol, or -1 if it is not in the collection.</returns>
		public int IndexOf(Symbol toRemove)
		{
			int index = 0;
			// The comparison is by reference, so only this exact instance is found.
			foreach (Symbol symbol in base.Symbols)
			{
				if (toRemove == symbol)
				{
					return index;
				}

				index++;
			}
			return -1;
		}

        /// <summary>
        /// Removes a single symbol from this object.
        /// </summary>
        /// <param name="toRemove">The symbol to be removed.</param>
		public void RemoveSymbol(Symbol toRemove)
		{
			int index = IndexOf(toRemove);

			if (index >= 0)
			{
				base.Symbols.RemoveAt(index);
			}
		}

        /// <summary>
        /// Removes the provided symbols from this object.
        /// </summary>
        /// <param name="symbolsToRemove">The symbols to be removed.</param>
		public void RemoveAllSymbols(IEnumerable<InteractiveSymbol> symbolsToRemove)
		{
			foreach (InteractiveSymbol symbol in symbolsToRemove)
			{
				RemoveSymbol(symbol);
			}
		}

		#endregion // Curve Symbols Management
	}
}
