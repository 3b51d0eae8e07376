namespace Zenrovio.Inspire.Main.GraphDecorators
{
	#region Using Statements

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.Linq;
	using System.Windows.Forms;

	using Zenrovio.Framework;
	using Zenrovio.Graphing.GraphControl;
	using Zenrovio.Hia.Audiology;
	using Zenrovio.Hia.Audiology.Instrument;
	using Zenrovio.Inspire.Framework.FittingLogicCore;
	using Zenrovio.Inspire.Framework.GlobalResources;
	using Zenrovio.Inspire.Main.Patterns;

	using Curve = Zenrovio.Hia.Audiology.Curve;

	#endregion

	/// <summary>
	/// Used to segregate adjustments, allowing you to only work with adjustment specific symbols
	/// and all of the symbols in the frequency range.
	/// </summary>
	public class AdjustmentCompositeDecorator : GraphDecoratorBase
	{
		#region Rotation Types

		internal enum RotateDirection
		{
			Right = 0,
			Left = 1
		}

		#endregion Rotation Types

		#region Member Data

		protected readonly IGraphicalAdjustmentInfo _AdjustmentInfo;
		private readonly List<InteractiveSymbol> _BoundSymbols = new List<InteractiveSymbol>(8);
		private readonly Dictionary<int, InteractiveSymbol> _IndexSymbolMap = new Dictionary<int, InteractiveSymbol>(8);
		private readonly List<InteractiveSymbol> _SymbolsSelectedForCurveDrag = new List<InteractiveSymbol>();

		private bool _IsDecorated;
		private InteractiveCurve _Curve;
		private Region _Region;
		private List<int> _LastRegionIndices;
		private VisualCuesMediator _VisualCuesMediator;
		private InteractiveSymbol _LastSelectedSymbol;

		private WeakMulticastDelegate<EventHandler<SymbolDoubleClickEventArgs>> _SymbolDoubleClick;

		private Curve _MaxCurve;
		private Curve _MinCurve;
		private WeakMulticastDelegate<EventHandler> _AdjustmentSelected;

		private CustomMultiAdjustmentTracker _AdjustmentTracker;
		private AdjustmentCompositeDecorator _LeftMoveRotationAdjustment;
		private AdjustmentCompositeDecorator _RightMoveRotationAdjustment;

		private bool _IsTabKeyDown;

		#endregion Member Data

		#region Contructors

		public AdjustmentCompositeDecorator(
			IGraphingData graphingData,
			Side side,
			GraphControl graphControl,
			IGraphicalAdjustmentInfo adjustmentInfo,
			InteractiveCurve curve,
			Region region,
			VisualCuesMediator visualCuesMediator)
			: base(graphingData, side, graphControl)
		{
			this._AdjustmentInfo = adjustmentInfo;
			this._Curve = curve;
			this._Region = region;
			this._VisualCuesMediator = visualCuesMediator;
		}

		#endregion

		#region Decorating

		/// <summary>
		/// Decorates the graph control with the logic provided here.
		/// </summary>
		protected override void Decorate()
		{
			// Guard so that repeat calls do not attach handlers or add the region twice.
			if (this._IsDecorated)
			{
				return;
			}

			this.GraphControl.KeyDown += new KeyEventHandler(this.GraphControl_KeyDown);
			this.GraphControl.KeyUp += new KeyEventHandler(this.GraphControl_KeyUp);

			if (this.VisualCuesMediator.AllowInactiveAdjustments)
			{
				this.Curve.MouseEnter += new MouseEventHandler(this.Curve_MouseEnter);
				this.Curve.MouseLeave += new MouseEventHandler(this.Curve_MouseLeave);
				foreach (Symbol symbol in this.Curve.Symbols)
				{
					if (symbol is InteractiveSymbol)
					{
						((InteractiveSymbol)symbol).MouseEnter += new MouseEventHandler(this.AdjustmentCompositeDecorator_MouseEnter);
						((InteractiveSymbol)symbol).MouseLeave += new MouseEventHandler(this.AdjustmentCompositeDecorator_MouseLeave);
					}
				}
			}

			//// first set up the region and curve stuff
			this.GraphControl.Regions.Add(this.Region);

			//// bind symbols, and add curve selected symbols
			this.RemapGraphSymbolsForAdjustments();

			InteractiveSymbols symbols = (InteractiveSymbols)this.Curve.Symbols;
			symbols.SymbolSelectedChangedEnd += new EventHandler(this.Symbols_SymbolSelectedChangedEnd);

			if (this.EnableCurveInteractiveness)
			{
				this.SetCurveDragable(this.Curve, true);
			}

			this.VisualCuesMediator.SelectedAdjustmentsChanged += new EventHandler<VisualCuesUpdatedEventArgs>(this.VisualCuesMediator_SelectedAdjustmentsChanged);
			this.VisualCuesMediator.IsAdjustmentSelectedChanged += new EventHandler(this.VisualCuesMediator_IsAdjustmentSelectedChanged);

			base.Decorate();

			this._IsDecorated = true;
		}

		/// <summary>
		/// Undecorates the graph control.
		/// </summary>
		protected override void UnDecorate()
		{
			// Teardown mirrors Decorate. Handlers are only detached when the matching flags match
			// those at decoration time.
			if (!this._IsDecorated)
			{
				return;
			}

			this.GraphControl.KeyDown -= new KeyEventHandler(this.GraphControl_KeyDown);
			this.GraphControl.KeyUp -= new KeyEventHandler(this.GraphControl_KeyUp);

			if (this.VisualCuesMediator.AllowInactiveAdjustments)
			{
				this.Curve.MouseEnter -= new MouseEventHandler(this.Curve_MouseEnter);
				this.Curve.MouseLeave -= new MouseEventHandler(this.Curve_MouseLeave);
				foreach (Symbol symbol in this.Curve.Symbols)
				{
					if (symbol is InteractiveSymbol)
					{
						((InteractiveSymbol)symbol).MouseEnter -= new MouseEventHandler(this.AdjustmentCompositeDecorator_MouseEnter);
						((InteractiveSymbol)symbol).MouseLeave -= new MouseEventHandler(this.AdjustmentCompositeDecorator_MouseLeave);
					}
				}
			}

			this.RemoveRegionFromGraphControl(this.Region);
			this.UnbindSymbols();

			InteractiveSymbols symbols = (InteractiveSymbols)this.Curve.Symbols;
			symbols.SymbolSelectedChangedEnd -= new EventHandler(this.Symbols_SymbolSelectedChangedEnd);

			if (this.EnableCurveInteractiveness)
			{
				this.SetCurveDragable(this.Curve, false);
			}

			this.VisualCuesMediator.SelectedAdjustmentsChanged -= this.VisualCuesMediator_SelectedAdjustmentsChanged;
			this.VisualCuesMediator.IsAdjustmentSelectedChanged -= this.VisualCuesMediator_IsAdjustmentSelectedChanged;

			base.UnDecorate();
			this._IsDecorated = false;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the name of the adjustment.
		/// </summary>
		/// <value>The name of the adjustment.</value>
		public string AdjustmentName
		{
			get { return this._AdjustmentInfo.AdjustmentName; }
		}

		/// <summary>
		/// Gets the curve.
		/// </summary>
		/// <value>The curve.</value>
		public InteractiveCurve Curve
		{
			get { return this._Curve; }
		}

		/// <summary>
		/// Gets the region.
		/// </summary>
		/// <value>The region.</value>
		public Region Region
		{
			get { return this._Region; }
		}

		public bool GraphicalAdjustmentSupported
		{
			get { return this._AdjustmentInfo.SupportsGraphicalAdjustments(this.GraphingData.Instrument); }
		}

		public bool EnableCurveInteractiveness
		{
			get { return this._AdjustmentInfo.EnableCurveInteractiveness; }
		}

		internal List<InteractiveSymbol> BoundSymbols
		{
			get { return this._BoundSymbols; }
		}

		protected Dictionary<int, InteractiveSymbol> IndexSymbolMap
		{
			get { return this._IndexSymbolMap; }
		}

		public List<int> LastRegionIndices
		{
			get { return this._LastRegionIndices; }
			set { this._LastRegionIndices = value; }
		}

		protected VisualCuesMediator VisualCuesMediator
		{
			get { return this._VisualCuesMediator; }
		}

		#endregion

		#region Symbol selection Handling

		private void InteractiveSymbol_SelectedChanged(object sender, EventArgs e)
		{
			InteractiveSymbol symbol = (InteractiveSymbol)sender;
			if (symbol.Selected)
			{
				this._LastSelectedSymbol = symbol;
			}

			// Selection changes only push new indices to the mediator while Tab is held. Mouse
			// selections are pushed later by Symbols_SymbolSelectedChangedEnd instead, so pushing
			// here as well would report them twice.
			if (this._IsTabKeyDown)
			{
				this.RefreshAdjustmentsFromCurrentlySelectedSymbols();
			}
		}
		#endregion Symbol Selection Handling

		#region Symbol Handling

		/// <summary>
		/// Unbinds the bound symbols.
		/// </summary>
		protected void UnbindSymbols()
		{
			foreach (InteractiveSymbol symbol in this.BoundSymbols)
			{
				symbol.SelectedChanged -= this.InteractiveSymbol_SelectedChanged;
				this.OnAdjustableSymbolUnbind(symbol);
				symbol.Tag = null;
			}

			this.BoundSymbols.Clear();
			this.IndexSymbolMap.Clear();
		}

		private void RefreshAdjustableSymbolsVisible()
		{
			foreach (InteractiveSymbol symbol in this.BoundSymbols)
			{
				// && binds tighter than ||, so symbols show when AlwaysShowSymbols is set, or when
				// the adjustment is selected and this is the current side.
				symbol.Visible = this._AdjustmentInfo.AlwaysShowSymbols || this.VisualCuesMediator.IsAdjustmentSelected && this.IsCurrentSide;
			}
		}

		/// <summary>
		/// Does the mapping necessary to allow the logic of this attribute to do it's job well. Things like
		/// making the user interface have selected and nonselected symbols, drag and drop types.
		/// </summary>
		/// <warning>only works for streight curve types</warning>
		protected void RemapGraphSymbolsForAdjustments()
		{
			if (this.Curve == null)
			{
				return;
			}

			// Unbinding first keeps handlers from being attached twice and keeps
			// IndexSymbolMap.Add from meeting keys that are already there.
			this.UnbindSymbols();

			foreach (Symbol symbol in this.Curve.Symbols)
			{
				if (symbol is InteractiveSymbol)
				{
					InteractiveSymbol interactiveSymbol = symbol as InteractiveSymbol;

					// Symbols whose frequency is not adjustable are shrunk to zero size and made
					// inert, so the curve keeps its points but shows no handle for them.
					if (this.IsAdjustableSymbol(interactiveSymbol))
					{
						// adjustable symbols
						interactiveSymbol.Selectable = true;
						interactiveSymbol.Dragable = true;

						if (this.VisualCuesMediator.AllowInactiveAdjustments)
						{
							SymbolStyles.FineTuning.ApplyStyles(interactiveSymbol);
						}
						else
						{
							this._AdjustmentInfo.SymbolStyles.ApplyStyles(interactiveSymbol);
						}

						interactiveSymbol.SelectedChanged += new EventHandler(this.InteractiveSymbol_SelectedChanged);
						this.OnAdjustableSymbolBind(interactiveSymbol);
						interactiveSymbol.Tag = this.AdjustmentName;
						this.BoundSymbols.Add(interactiveSymbol);
						foreach (int index in this.GetSymbolIndices(interactiveSymbol))
						{
							// Dictionary.Add throws if two bound symbols resolve to the same
							// audiology index.
							this.IndexSymbolMap.Add(index, interactiveSymbol);
						}
					}
					else
					{
						// non adjustable symbols
						symbol.SymbolStyle.Height = 0;
						symbol.SymbolStyle.Width = 0;
						symbol.Visible = false;
						interactiveSymbol.Selectable = false;
						interactiveSymbol.Visible = false;
						interactiveSymbol.Dragable = false;
					}
				}
			}

			this.RefreshAdjustableSymbolsVisible();
		}
		#endregion Symbol Handling

		#region Symbol Selection

		/// <summary>
		/// Deselects the symbols.
		/// </summary>
		private void UnselectAllSymbols()
		{
			// Deselect all symbols however do not update adjustments!!
			foreach (InteractiveSymbol symbol in this.Curve.SelectedSymbols)
			{
				if (symbol.Selected)
				{
					// The handler is detached around the change so that deselecting here never
					// records a last-selected symbol or pushes indices to the mediator.
					// UnselectAllSymbolsAndUpdate pushes once afterwards.
					symbol.SelectedChanged -= this.InteractiveSymbol_SelectedChanged;
					symbol.Selected = false;
					symbol.SelectedChanged += this.InteractiveSymbol_SelectedChanged;
				}
			}
		}

		/// <summary>
		/// Deselects all the symbols.
		/// </summary>
		public void UnselectAllSymbolsAndUpdate()
		{
			this.UnselectAllSymbols();
			this.RefreshAdjustmentsFromCurrentlySelectedSymbols();
		}
		#endregion Symbol Selection

		#region Selected Adjustment Symbols

		public void SelectSingleSymbol(int index)
		{
			// An index at or past the bound count selects nothing, but the current selection is
			// still reported below.
			if (index < this.BoundSymbols.Count)
			{
				InteractiveSymbol symbol = this.BoundSymbols[index];
				// Detach during the programmatic select so InteractiveSymbol_SelectedChanged does
				// not run mid-selection. The indices are pushed once below.
				symbol.SelectedChanged -= this.InteractiveSymbol_SelectedChanged;
				this.GraphControl.Curves.SelectCurveOrSymbol(symbol);
				symbol.SelectedChanged += this.InteractiveSymbol_SelectedChanged;
			}

			List<int> selectedSymbolAudiologyIndices = this.CreateSelectedSymbolAudiologyIndices();
			// If the selection already matches the mediator, setting the same indices would raise
			// no change. The handler is called directly with an event built from the current
			// selection so listeners still refresh.
			if (this.AreListsEqual(selectedSymbolAudiologyIndices, this.VisualCuesMediator.SelectedIndices[this.Side]))
			{
				// The AdjustmentPanel is listening for SelectedIndicesChanged events to call its 
				// GetFilteredAdjustments(); it will not receive events unless something is selected or changes.  
				// However, sometimes the AdjustmentPanel gets an AdjustmentSelected event (i.e., when the Gear menu's 
				// Adjustment menu item commands a change in the selected adjustment, as in BUG 58007) when no 
				// symbols have changed; this means that no SelectedIndieciesChanged event would be called on the 
				// MediatorState, could be the first time it is clicked / editing is attempted.  This block 
				// can be used to alert the AdjustmentPanel to this situation, for it to still update.
				this.VisualCuesMediator_SelectedAdjustmentsChanged(
					this.VisualCuesMediator,
					new VisualCuesUpdatedEventArgs(
						this.Side,
						this.Side,
						CurveInputLevel.None,
						new Dictionary<Side, List<int>>
							{
								{ this.Side, selectedSymbolAudiologyIndices }
							}, 
						new Dictionary<Side, List<int>>(), 
						new Dictionary<Side, List<int>>(), 
						null));
			}
			else
			{
				this.VisualCuesMediator.SetSelectedAdjustmentIndices(this.Side, selectedSymbolAudiologyIndices);
			}
		}

		private void Symbols_SymbolSelectedChangedEnd(object sender, EventArgs e)
		{
			// During a curve drag, indices come from InteractiveCurve_CurveMouseDown. Pushing here
			// would replace them with only the selected symbols.
			if (!this.Curve.CurveMouseDowned)
			{
				this.RefreshAdjustmentsFromCurrentlySelectedSymbols();
			}

			this.FireAdjustmentSelected();
		}

		protected void selectableSymbol_DoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this._SymbolDoubleClick != null)
			{
				this._SymbolDoubleClick.Invoke(this, new SymbolDoubleClickEventArgs(sender as InteractiveSymbol));
			}
		}

		[WeakEvent("_SymbolDoubleClick")]
		public event EventHandler<SymbolDoubleClickEventArgs> SymbolDoubleClick
		{
			add { WeakMulticastDelegate<EventHandler<SymbolDoubleClickEventArgs>>.Add(ref this._SymbolDoubleClick, value); }

			remove { WeakMulticastDelegate<EventHandler<SymbolDoubleClickEventArgs>>.Remove(ref this._SymbolDoubleClick, value); }
		}

		private List<int> CreateSelectedSymbolAudiologyIndices()
		{
			List<int> symbolAudiologyIndices = new List<int>();
			// Returns an empty list when the instrument does not support graphical adjustment.
			// Callers then clear the region and select nothing.
			if (this.GraphicalAdjustmentSupported)
			{
				foreach (InteractiveSymbol symbol in this.BoundSymbols)
				{
					// SymbolMouseDowned is included so that symbols taken into a curve drag count
					// as selected before their Selected flag is set.
					if (symbol.Selected || symbol.SymbolMouseDowned)
					{
						foreach (int index in this.GetSymbolIndices(symbol))
						{
							symbolAudiologyIndices.Add(index);
						}
					}
				}
			}

			return symbolAudiologyIndices;
		}

		protected virtual List<int> CreateTrackingAudiologyIndices()
		{
			return this.CreateSelectedSymbolAudiologyIndices();
		}

		#endregion Selected Symbols Updated Selected Adjustments

		//// Visual Cues stuff

		#region Symbol Visual Cue On Mouse Over

		private void VisualCuesMediator_IsAdjustmentSelectedChanged(object sender, EventArgs e)
		{
			this.RefreshAdjustableSymbolsVisible();
		}

		private void AdjustmentCompositeDecorator_MouseEnter(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.VisualCuesMediator.SetAdjustmentMousedOver(true);
		}

		private void Curve_MouseEnter(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.VisualCuesMediator.SetAdjustmentMousedOver(true);
		}

		private void AdjustmentCompositeDecorator_MouseLeave(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.VisualCuesMediator.SetAdjustmentMousedOver(false);
		}

		private void Curve_MouseLeave(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.VisualCuesMediator.SetAdjustmentMousedOver(false);
		}

		#endregion Symbol Visual Cue On Mouse Over

		#region Adjustment Index Mapping Methods

		private bool IsAdjustableSymbol(InteractiveSymbol symbol)
		{
			int frequency = Convert.ToInt32(symbol.X);
			return this._AdjustmentInfo.IsAdjustableFrequency(this.GraphingData.CurrentMemory, frequency);
		}

		private IEnumerable<int> GetSymbolIndices(InteractiveSymbol symbol)
		{
			int frequency = Convert.ToInt32(symbol.X);
			return this._AdjustmentInfo.GetFrequencyIndices(this.GraphingData.CurrentMemory, frequency);
		}

		#endregion Adjustment Index Mapping Methods

		#region GraphingData Updates Stuff

		protected override void GraphingData_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.GraphingData_PropertyChanged(sender, e);

			if (e.PropertyName == "ModelCurves")
			{
				// Symbols are only remapped when none are bound yet. Later curve updates keep the
				// existing bindings and only redraw the region.
				if (this._BoundSymbols.Count == 0)
				{
					this.RemapGraphSymbolsForAdjustments();
				}

				this.UpdateRegionForSelectedSymbols();
			}
			else if (e.PropertyName == "CurrentSide")
			{
				this.OnCurrentSideChanged();
			}
			else if (e.PropertyName == "GraphDisplayType")
			{
				this.OnGraphDisplayTypeChanged();
			}
		}

		#endregion GraphingData Updates

		#region Adjustment Updates

		public void RefreshAdjustmentsFromCurrentlySelectedSymbols()
		{
			this.VisualCuesMediator.SetSelectedAdjustmentIndices(this.Side, this.CreateSelectedSymbolAudiologyIndices());
		}
		#endregion Adjustment Updates

		#region Display Update Methods

		private void OnGraphDisplayTypeChanged()
		{
			this.UpdateRegionForSelectedSymbols();
		}


		/// <summary>
		/// Allows us to update the symbols when the selected adjustments are updated. Like when the user
		/// rotates the symbols.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="VisualCuesUpdatedEventArgs"/> instance containing the event data.</param>
		private void VisualCuesMediator_SelectedAdjustmentsChanged(object sender, VisualCuesUpdatedEventArgs e)
		{
			bool updateGraph = false;

			// The event's side decides whether this side follows the new selection. If it does
			// not, every symbol on this side is deselected, because an empty list is used.
			if (e.Side == this.Side)
			{
				updateGraph = true;
			}
			else if (e.Side == Side.Both)
			{
				// With incompatible binaural circuits, a Both-sided change is only applied on the
				// side it came from, or when no source side is given.
				if (this.GraphingData.BinauralCircuitsIncompatible)
				{
					updateGraph = (e.SetFromSide == this.Side || e.SetFromSide == Side.None);
				}
				else
				{
					updateGraph = true;
				}
			}

			List<int> selectedSymbolAudiologyIndices = new List<int>();
			if (updateGraph)
			{
				selectedSymbolAudiologyIndices = e.SelectedIndices[this.Side];
			}

			this.RefreshSelectedSymbols(selectedSymbolAudiologyIndices);
			this.UpdateRegionForSelectedSymbols();
		}

		private void RefreshSelectedSymbols(List<int> selectedSymbolAudiologyIndices)
		{
			//// turn this off so that we do not get too many unneeded event updates
			InteractiveSymbols symbols = (InteractiveSymbols)this.Curve.Symbols;
			// Detached so that changing each symbol's Selected below does not raise the
			// end-of-selection event. That event would push the indices back to the mediator,
			// which is the source of this change.
			symbols.SymbolSelectedChangedEnd -= this.Symbols_SymbolSelectedChangedEnd;

			// The map is keyed by audiology index. A symbol mapped from several indices is set
			// once for each key, so the last key in the map decides its state.
			foreach (KeyValuePair<int, InteractiveSymbol> indexSymbolPair in this.IndexSymbolMap)
			{
				bool selectedSelectedIndicesListShouldContainsIndex = selectedSymbolAudiologyIndices.Contains(indexSymbolPair.Key);
				if (indexSymbolPair.Value.Selected != selectedSelectedIndicesListShouldContainsIndex)
				{
					// Detached so that a selection driven by the mediator is not recorded as the
					// last selection and does not start another refresh.
					indexSymbolPair.Value.SelectedChanged -= this.InteractiveSymbol_SelectedChanged;
					indexSymbolPair.Value.Selected = selectedSelectedIndicesListShouldContainsIndex;
					indexSymbolPair.Value.SelectedChanged += this.InteractiveSymbol_SelectedChanged;
				}
			}

			//// turn it back on since we are done
			symbols.SymbolSelectedChangedEnd += this.Symbols_SymbolSelectedChangedEnd;
		}

		protected bool AreListsEqual(List<int> list1, List<int> list2)
		{
			if (list1.Count == list2.Count)
			{
				for (int index = 0; index < list2.Count; index++)
				{
					if (!list1[index].Equals(list2[index]))
					{
						return false;
					}
				}

				return true;
			}

			return false;
		}
		#endregion Display Update Methods

		#region Multi Range Adjustment Methods

		private void InitializeCurves()
		{
			// Both curves are created once and refilled on every update.
			if (this._MaxCurve == null)
			{
				this._MaxCurve = this.GraphingData.Instrument.Model.GetDisplayResolutionCurve();
			}

			if (this._MinCurve == null)
			{
				this._MinCurve = this.GraphingData.Instrument.Model.GetDisplayResolutionCurve();
			}
		}

		public void UpdateRegionForSelectedSymbols()
		{
			// A hidden curve or region is left untouched, including its old points and
			// LastRegionIndices.
			if (!this.Curve.Visible || !this.Region.Visible)
			{
				return;
			}

			List<int> indices = this.CreateTrackingAudiologyIndices();
			// Stores a copy, so later changes to the working list do not change LastRegionIndices.
			this.LastRegionIndices = indices.GetRange(0, indices.Count);

			// The region is cleared before any early return, so an empty selection or a range that
			// comes back empty removes the shading.
			this.Region.Points.Clear();
			if (indices.Count == 0)
			{
				return;
			}

			this.InitializeCurves();

			this.GetAdjustmentMinMaxRangeOutput(indices, ref this._MaxCurve, ref this._MinCurve);
			if (this._MaxCurve.Count != 0 && this._MinCurve.Count != 0)
			{
				// The max curve is traced left to right and the min curve right to left. Together
				// they make one closed outline around the band. For keys 250 and 500 the point
				// order is max250, max500, min500, min250.
				foreach (int frequency in this._MaxCurve.Keys)
				{
					this.Region.Points.Add(new PointF(frequency, (float)this._MaxCurve[frequency]));
				}

				for (int index = this._MinCurve.Keys.Count - 1; index >= 0; index--)
				{
					int key = this._MinCurve.Keys[index];
					this.Region.Points.Add(new PointF(key, (float)this._MinCurve[key]));
				}
			}
		}

		#endregion Multi Range Adjustment Methods

		#region Adjustment Range Stuff

		private double Level
		{
			get { return this._AdjustmentInfo.GetModelingLevel(this.GraphingData.Instrument.Model); }
		}

		protected virtual void GetAdjustmentMinMaxRangeOutput(List<int> indices, ref Curve maxCurve, ref Curve minCurve)
		{
			IMemory mem = this.GraphingData.CurrentMemory;

			// With the memory disabled the curves are left unchanged, so the region shows whatever
			// they last held.
			if (!mem.Enabled)
			{
				//// If the memory is disabled, we don't want to try to create bands, bug 89628
				return;
			}

			// The sequence is lazy. Each All call below runs GetAdjustmentByMemoryAndIndex again
			// for every index.
			IEnumerable<object> adjustments = indices.Select(i => this._AdjustmentInfo.GetAdjustmentByMemoryAndIndex(mem, i));
			// A list that is empty or of mixed kinds matches neither branch, so no range is
			// computed. An empty list passes the first All, but
			// GetRegularAdjustmentMinMaxRangeOutput returns at once.
			if (adjustments.All(o => o is IMinMaxMeasurableAdjustment))
			{
				IMinMaxMeasurableAdjustment[] adjustmentArray = adjustments.Cast<IMinMaxMeasurableAdjustment>().ToArray();
				this.GetRegularAdjustmentMinMaxRangeOutput(ref maxCurve, ref minCurve, adjustmentArray);
			}
			else if (adjustments.All(o => o is MaxOutputLoudSoftPushableCombinedAdjustment))
			{
				this.GetVerifyLoudAdjustmentMinMaxRangeOutput(indices, ref maxCurve, ref minCurve, mem);
			}
		}

		private void GetRegularAdjustmentMinMaxRangeOutput(ref Curve maxCurve, ref Curve minCurve, IMinMaxMeasurableAdjustment[] adjustments)
		{
			if (adjustments.Length == 0)
			{
				return;
			}

			// Every adjustment gets the same mediator-wide flag. The arrays only match the length
			// the instrument call expects.
			bool[] showDecreaseArray = adjustments.Select(adj => this.VisualCuesMediator.ShowDecrease).ToArray();
			bool[] showIncreaseArray = adjustments.Select(adj => this.VisualCuesMediator.ShowIncrease).ToArray();

			MainstayModelCurves realCurve = null;

			switch (this.GraphingData.Instrument.Model.ViewMode)
			{
				case ViewMode.Gain:
					this.GraphingData.Instrument.GetAdjustmentMinMaxRangeGain(
						this.GraphingData.CurrentMemoryIndex,
						adjustments,
						showDecreaseArray,
						showIncreaseArray,
						this.Level,
						maxCurve,
						minCurve);

					realCurve = this.GraphingData.ModelCurves;
					break;
				case ViewMode.OutPut:
					this.GraphingData.Instrument.GetAdjustmentMinMaxRangeOutput(
						this.GraphingData.CurrentMemoryIndex,
						adjustments,
						showDecreaseArray,
						showIncreaseArray,
						this.Level,
						maxCurve,
						minCurve);

					realCurve = this.GraphingData.ModelCurves;
					break;
			}

			// Where a direction is not shown, that edge of the band is overwritten with the
			// modeled response at this adjustment's input level. The band then runs from the true
			// curve to the limit in the shown direction.
			if (!this.VisualCuesMediator.ShowDecrease)
			{
				// since this is the part we want to left alone so that it plots the true response
				minCurve.Copy(ResponseCurveDecorator.ChooseCurve(this._AdjustmentInfo.CurveInputLevel, realCurve), InterpolationType.Spline);
			}

			if (!this.VisualCuesMediator.ShowIncrease)
			{
				maxCurve.Copy(ResponseCurveDecorator.ChooseCurve(this._AdjustmentInfo.CurveInputLevel, realCurve), InterpolationType.Spline);
			}
		}

		private void GetVerifyLoudAdjustmentMinMaxRangeOutput(List<int> indices, ref Curve maxCurve, ref Curve minCurve, IMemory mem)
		{
			// Layout: positions 0..n-1 hold GLoud for each selected channel, and positions n..2n-1
			// hold MaxOutput for the same channels. For indices {3,5}: [GLoud3, GLoud5, MaxOut3,
			// MaxOut5].
			IAdjustment[] adjustments = new IAdjustment[indices.Count * 2];
			//// First the GLoud, then the MaxOut adjustments
			for (int soloIndex = 0, secondAdjIndex = indices.Count; soloIndex < indices.Count; soloIndex++, secondAdjIndex++)
			{
				adjustments[soloIndex] = mem.Channels[indices[soloIndex]].Adjustments["GLoud"];
				adjustments[secondAdjIndex] = mem.Channels[indices[soloIndex]].Adjustments["MaxOutput"];
			}

			bool[] showDecreaseArray = new bool[adjustments.Length];
			bool[] showIncreaseArray = new bool[adjustments.Length];

			// Here we attempt to create a completely realistic band by using the position of the adjustments
			// to map where potential changes to the adjustment could go.

			// First set all the true for the GLoud range
			int index;
			for (index = 0; index < indices.Count; index++)
			{
				showDecreaseArray[index] = true;
				showIncreaseArray[index] = true;
			}

			// Then set all the MaxOut adjustment ranges to not go down below modeled
			int maxOutputIndex;
			// MaxOutput entries only widen upward. Their decrease flag stays false, so the band
			// does not drop below the modeled output.
			for (maxOutputIndex = indices.Count; maxOutputIndex < adjustments.Length; maxOutputIndex++)
			{
				showDecreaseArray[maxOutputIndex] = false;
				showIncreaseArray[maxOutputIndex] = true;
			}

			IAudiologyInstrument instrument = this.GraphingData.Instrument;
			int currentMemoryIndex = this.GraphingData.CurrentMemoryIndex;
			IMinMaxMeasurableAdjustment[] minMaxMeasurableAdjustments = adjustments;
			instrument.GetAdjustmentMinMaxRangeOutput(currentMemoryIndex, minMaxMeasurableAdjustments, showDecreaseArray, showIncreaseArray, this.Level, maxCurve, minCurve);
		}

		#endregion Adjustment Range Stuff

		#region Side Change Handling

		private void OnCurrentSideChanged()
		{
			bool setInteractive = true;

			if (!this.IsCurrentSide)
			{
				setInteractive = false;
			}

			// When this side stops being current, its selection is cleared silently, without the
			// end event, so the cleared state is not pushed to the mediator.
			if (!setInteractive)
			{
				InteractiveSymbols symbols = (InteractiveSymbols)this.Curve.Symbols;
				symbols.SymbolSelectedChangedEnd -= this.Symbols_SymbolSelectedChangedEnd;
				symbols.ClearSelectionOfAllSymbols();
				symbols.SymbolSelectedChangedEnd += this.Symbols_SymbolSelectedChangedEnd;
			}

			if (this.EnableCurveInteractiveness)
			{
				this.Curve.Selectable = setInteractive;
				this.Curve.CurveMouseDownable = setInteractive;
			}

			foreach (InteractiveSymbol symbol in this.BoundSymbols)
			{
				symbol.Selectable = setInteractive;
				symbol.Dragable = setInteractive;
				symbol.SymbolMouseDownable = setInteractive;
			}

			this.RefreshAdjustableSymbolsVisible();
		}

		#endregion Side Change Handling

		#region Curve Drag Handling

		protected void InteractiveCurve_CurveMouseDown(object sender, CurveMouseDownEventArgs e)
		{
			int frequency = (int)this.GraphControl.XAxis.ScaleValue(
				this.GraphControl.GraphRectangle, 
				e.MouseEventArgs.X, 
				ScaleDirection.Down);

			////when curve selected, fewer than typical number of symbols were selected (number determined by logic specific to each adjustment type)
			if (!this.VisualCuesMediator.AllowInactiveAdjustments || !this.FallsBetweenTwoSelectedSymbols(this._SymbolsSelectedForCurveDrag, frequency))
			{
				this._SymbolsSelectedForCurveDrag.Clear();
				this._SymbolsSelectedForCurveDrag.AddRange(this.BoundSymbols);
			}

			foreach (InteractiveSymbol symbol in this._SymbolsSelectedForCurveDrag)
			{
				// Marks the drag symbols as mouse-downed so CreateSelectedSymbolAudiologyIndices
				// includes them before they are Selected.
				symbol.SymbolMouseDowned = true;
			}

			this.RefreshAdjustmentsFromCurrentlySelectedSymbols();
			this.FireAdjustmentSelected();
		}

		/// <summary>
		/// Handles when a curve changes its mouse downed state.
		/// </summary>
		protected void InteractiveCurve_MouseDownChanged(object sender, EventArgs e)
		{
			// This runs before InteractiveCurve_CurveMouseDown, so it records the symbols selected
			// before the press. When the press is released, those drag symbols are marked
			// Selected.
			if (this.Curve.CurveMouseDowned)
			{
				this._SymbolsSelectedForCurveDrag.Clear();
				this._SymbolsSelectedForCurveDrag.AddRange(this.BoundSymbols.Where(s => s.Selected));
			}
			else
			{
				foreach (InteractiveSymbol symbol in this._SymbolsSelectedForCurveDrag)
				{
					symbol.Selected = true;
				}
			}
		}

		/// <summary>
		/// For curve-dragged adjustments, determines whether the frequency is represented by two symbols 
		/// that bound the selected symbols.  If so, then these two will be included but no other, to avoid an 
		/// abrupt adjustment seen after a curve drag.
		/// </summary>
		/// <param name="symbolsSelectedForCurveDrag"></param>
		/// <param name="frequency"></param>
		/// <returns></returns>
		private bool FallsBetweenTwoSelectedSymbols(List<InteractiveSymbol> symbolsSelectedForCurveDrag, int frequency)
		{
			InteractiveSymbol previousBoundSymbol = null;
			// Assumes BoundSymbols is in ascending X order. The first symbol past the frequency
			// and the one before it bracket the dragged point.
			foreach (InteractiveSymbol boundSymbol in this.BoundSymbols)
			{
				if (boundSymbol.X > frequency) ////We've found the complementary symbol to the curve point being dragged.
				{
					// Left of the first symbol, only that symbol has to be selected.
					if (previousBoundSymbol == null)
					{
						return symbolsSelectedForCurveDrag.Contains(boundSymbol);
					}
					else
					{
						return symbolsSelectedForCurveDrag.Contains(previousBoundSymbol) && symbolsSelectedForCurveDrag.Contains(boundSymbol);
					}
				}
				else
				{
					previousBoundSymbol = boundSymbol;
				}
			}

			// Right of the last symbol, or with no bound symbols, this checks the last symbol or
			// null, and null is never in the list.
			return symbolsSelectedForCurveDrag.Contains(previousBoundSymbol);
		}

		private void SetCurveDragable(InteractiveCurve curve, bool makeDraggable)
		{
			if (makeDraggable)
			{
				curve.CurveMouseDownable = true;
				curve.Dragable = true;
				curve.CurveMouseDownCurveStyle = new CurveStyle(
						ControlPaint.Light(curve.CurveStyle.Color),
						curve.CurveStyle.Width,
						curve.CurveStyle.DashStyle,
						curve.CurveStyle.DashPattern,
						curve.CurveStyle.DashCap,
						curve.CurveStyle.AntiAliased,
						curve.CurveStyle.CurveType,
						curve.CurveStyle.SegmentInset);

				curve.CurveMouseDown += new CurveMouseDownEventHandler(this.InteractiveCurve_CurveMouseDown);
				curve.CurveMouseDownChanged += new EventHandler(this.InteractiveCurve_MouseDownChanged);
				curve.Cursor = Cursors.HSplit;
			}
			else
			{
				curve.CurveMouseDownable = false;
				curve.Dragable = false;
				curve.CurveMouseDown -= this.InteractiveCurve_CurveMouseDown;
				curve.CurveMouseDownChanged -= this.InteractiveCurve_MouseDownChanged;

				// Fix for The issue 57874. Sometime we have curve and region seperated and requires to remove discarded adjustable handles
				foreach (Symbol symbol in curve.Symbols)
				{
					if (symbol is InteractiveSymbol)
					{
						InteractiveSymbol interactiveSymbol = symbol as InteractiveSymbol;

						// non adjustable symbols
						symbol.SymbolStyle.Height = 0;
						symbol.SymbolStyle.Width = 0;
						symbol.Visible = false;
						interactiveSymbol.Selectable = false;
						interactiveSymbol.Visible = false;
						interactiveSymbol.Dragable = false;
					}
				}
			}
		}

		/// <summary>
		/// Binds interactivity to individual symbols.
		/// </summary>
		/// <param name="interactiveSymbol"></param>
		protected virtual void OnAdjustableSymbolBind(InteractiveSymbol interactiveSymbol)
		{
			// BUG:5195, FIXED::Added MouseEnter and MouseLeave bindings to put up a tool tip
			interactiveSymbol.MouseEnter += this.InteractiveSymbol_MouseEnter;
			interactiveSymbol.MouseLeave += this.InteractiveSymbol_MouseLeave;
			interactiveSymbol.DoubleClick += this.selectableSymbol_DoubleClick;
		}

		/// <summary>
		/// Unbinds a symbol.
		/// </summary>
		/// <param name="interactiveSymbol"></param>
		protected virtual void OnAdjustableSymbolUnbind(InteractiveSymbol interactiveSymbol)
		{
			MainGraphControl graphControl = (MainGraphControl)this.GraphControl;

			interactiveSymbol.MouseEnter -= this.InteractiveSymbol_MouseEnter;
			interactiveSymbol.MouseLeave -= this.InteractiveSymbol_MouseLeave;
			interactiveSymbol.DoubleClick -= this.selectableSymbol_DoubleClick;

			// remove the tooltip when the symbol is unbound 
			if (graphControl.ToolTip != null)
			{
				graphControl.ToolTip.SetToolTip(graphControl, null);
			}
		}

		/// <summary>
		/// InteractiveSymbol MouseEnter Event
		/// Creates a tool tip to be displayed, and displays it at the mouse location
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void InteractiveSymbol_MouseEnter(object sender, MouseEventArgs e)
		{
			InteractiveSymbol symbol = (InteractiveSymbol)sender;
			// No tooltip appears while a selected symbol is being dragged.
			if (symbol.Selected == true && symbol.SymbolMouseDowned == true)
			{
				return;
			}
			MainGraphControl graphControl = (MainGraphControl)this.GraphControl;
			graphControl.ToolTip.SetToolTip(graphControl, this.GetSymbolToolTipText(symbol));
		}

		/// <summary>
		/// InteractiveSymbol MouseLeave Event
		/// Hides the tooltip that was created at the mouse location
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void InteractiveSymbol_MouseLeave(object sender, MouseEventArgs e)
		{
			MainGraphControl graphControl = (MainGraphControl)this.GraphControl;
			graphControl.ToolTip.SetToolTip(graphControl, null);
		}

		/// <summary>
		/// Set the text to display in the tool tip.
		/// Displays the frequency, dB, and linearOutput that are available for each adjustment.
		///   
		/// </summary>
		/// <param name="interactiveSymbol">Current symbol the user has moused over</param>
		/// <returns>string that represents the text to display in the tooltip</returns>
		public virtual string GetSymbolToolTipText(InteractiveSymbol interactiveSymbol)
		{
			string pTenString = string.Empty;
			string linearOutput = string.Empty;
			string hundredsFormattedFrequency;
			// Frequencies under 1000 are shown in Hz. Whole kHz are shown without decimals, so
			// 2000 becomes "2". Anything else gets one decimal, so 1500 becomes "1.5" and 3150
			// becomes "3.2".
			int frequency = (int)Math.Round(interactiveSymbol.X, 0, MidpointRounding.AwayFromZero);

			//Value associated with the mouse's position over symbol within the tool tip
			if (frequency < 1000)
			{
				hundredsFormattedFrequency = frequency.ToString(System.Globalization.CultureInfo.CurrentCulture);
				pTenString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Graph_DisplayFrequencyTooltip);
			}
			else
			{
				pTenString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Graph_DisplayFrequencyTooltipKhz);
				if ((decimal)frequency % 1000 == 0)
				{
					hundredsFormattedFrequency = string.Format(System.Globalization.CultureInfo.CurrentCulture, 
					                                           "{0}", 
					                                           (decimal)frequency / 1000);
				}
				else
				{
					hundredsFormattedFrequency = string.Format(System.Globalization.CultureInfo.CurrentCulture, 
					                                           "{0:N1}", 
					                                           (decimal)frequency / 1000);
				}
			}

			//String containing the Gain/Output + linear-based Gain/Output at 70dB value
			linearOutput = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Graph_DisplayFrequencyTooltipLinearOutput);

			// Retrieve the linearOutput value to display in Tooltip
			Sinusoid2CCModelGainCurves _ComfortsCurves;
			// The curves for the tooltip are built from this side's instrument in the mediator
			// state: the right instrument when this decorator is for the right side, and the left
			// one otherwise.
			if (this.Side == Side.Right)
			{
				_ComfortsCurves = new Sinusoid2CCModelGainCurves(
					this._VisualCuesMediator.State.RightFittingInstrument.Instrument,
					this._VisualCuesMediator.State.CurrentMemoryIndex,
					InputStimulus.Live,
					Coupler.ZeroCC,
					ViewMode.Gain,
					new int[] { frequency });
			}
			else
			{
				_ComfortsCurves = new Sinusoid2CCModelGainCurves(
					this._VisualCuesMediator.State.LeftFittingInstrument.Instrument,
					this._VisualCuesMediator.State.CurrentMemoryIndex,
					InputStimulus.Live,
					Coupler.ZeroCC,
					ViewMode.Gain,
					new int[] { frequency });
			}


			double inputLevel = 0.0;
			// An input level outside these four cases leaves 0.
			switch (this._AdjustmentInfo.CurveInputLevel)
			{
				case CurveInputLevel.Soft:
					inputLevel = _ComfortsCurves.SoftCurve[frequency];
					break;
				case CurveInputLevel.Medium:
					inputLevel = _ComfortsCurves.MediumCurve[frequency];
					break;
				case CurveInputLevel.Loud:
					inputLevel = _ComfortsCurves.LoudCurve[frequency];
					break;
				case CurveInputLevel.MaxOutput:
					inputLevel = _ComfortsCurves.MaxCurve[frequency];
					break;
			}

			string toolTipString = string.Empty;  //Preps the string that will be dynamically built
			//Format string to be returned
			toolTipString += string.Format(
				CultureInfo.CurrentCulture,
				pTenString,
				Math.Round(interactiveSymbol.Y, 0, MidpointRounding.AwayFromZero),
				hundredsFormattedFrequency);

			// The theme string has to parse as a boolean. bool.Parse throws on any other value.
			if (bool.Parse(StringThemeManager.GetString(ThemeString.ThemeShowMainstayLinearInformation)))
			{
				// The linear line is only added when the graph is not already showing live 0 cc
				// gain, which is the same view as the linear curves.
				if (this.GraphingData.Instrument.Model.Coupler != Coupler.ZeroCC || this.GraphingData.Instrument.Model.InputStimulus != InputStimulus.Live || this.GraphingData.Instrument.Model.ViewMode != ViewMode.Gain)
				{
					//Prep string and arguments to the format function, for additional line of Tooltip
					toolTipString = toolTipString + "\n" + string.Format(
						CultureInfo.CurrentCulture,
						linearOutput, 
						Math.Round(inputLevel, 0, MidpointRounding.AwayFromZero));
				}
			}

			return toolTipString;
		}

		#endregion Curve Drag Handling

		#region Event Firing Code

		[WeakEvent("_AdjustmentSelected")]
		public event EventHandler AdjustmentSelected
		{
			add { WeakMulticastDelegate<EventHandler>.Add(ref this._AdjustmentSelected, value); }
			remove { WeakMulticastDelegate<EventHandler>.Remove(ref this._AdjustmentSelected, value); }
		}


		private void FireAdjustmentSelected()
		{
			if (this._AdjustmentSelected != null)
			{
				this._AdjustmentSelected.Invoke(this, EventArgs.Empty);
			}
		}

		#endregion Event Firing Code

		#region Adjustment Tracking Code Methods

		public CustomMultiAdjustmentTracker PrepareAdjustmentTracker()
		{
			// Resets the lazily created tracker and reloads it with the current tracking indices
			// each time it is prepared.
			this.AdjustmentTracker.Reset();
			this.SetTrackerAdjustments(this.AdjustmentTracker, this.CreateTrackingAudiologyIndices());
			return this._AdjustmentTracker;
		}

		protected CustomMultiAdjustmentTracker AdjustmentTracker
		{
			get
			{
				if (this._AdjustmentTracker == null)
				{
					this._AdjustmentTracker = this._AdjustmentInfo.CreateAdjustmentTracker();
				}

				return this._AdjustmentTracker;
			}

			set { this._AdjustmentTracker = value; }
		}

		private void SetTrackerAdjustments(CustomMultiAdjustmentTracker adjustmentTracker, List<int> selectedIndices)
		{
			// With incompatible binaural circuits on both sides, each side tracks only its own
			// instrument and passes null for the other.
			if (this.GraphingData.CurrentSide == Side.Both && this.GraphingData.BinauralCircuitsIncompatible)
			{
				switch (this.Side)
				{
					case Side.Left:
						adjustmentTracker.GenerateMultiAdjustment(
							this.GraphingData.CurrentMemoryIndex,
							selectedIndices,
							this._AdjustmentInfo,
							null,
							this.GraphingData.Instrument,
							Side.Left);
						break;
					case Side.Right:
						adjustmentTracker.GenerateMultiAdjustment(
							this.GraphingData.CurrentMemoryIndex,
							selectedIndices,
							this._AdjustmentInfo,
							this.GraphingData.Instrument,
							null,
							Side.Right);
						break;
				}
			}
			else
			{
				// Otherwise the instruments are sorted into right and left by this data's side,
				// and the other side's instrument fills the remaining slot.
				IAudiologyInstrument rightInstrument = this.GraphingData.Side == Side.Right ? this.GraphingData.Instrument : this.GraphingData.OtherSideInstrument;
				IAudiologyInstrument leftInstrument = this.GraphingData.Side == Side.Left ? this.GraphingData.Instrument : this.GraphingData.OtherSideInstrument;

				adjustmentTracker.GenerateMultiAdjustment(
					this.GraphingData.CurrentMemoryIndex,
					selectedIndices,
					this._AdjustmentInfo,
					rightInstrument,
					leftInstrument,
					this.GraphingData.CurrentSide);
			}
		}

		#endregion Adjustment Tracking Code Methods

		#region Rotation Methods

		public AdjustmentCompositeDecorator LeftMoveRotationAdjustment
		{
			get { return this._LeftMoveRotationAdjustment; }
			set { this._LeftMoveRotationAdjustment = value; }
		}

		public AdjustmentCompositeDecorator RightMoveRotationAdjustment
		{
			get { return this._RightMoveRotationAdjustment; }
			set { this._RightMoveRotationAdjustment = value; }
		}

		private int GetDefaultIndex(RotateDirection direction)
		{
			// Entering from a neighboring adjustment starts at the edge nearest to it. Moving left
			// starts at the last symbol and moving right starts at the first.
			return direction == RotateDirection.Left ? this.BoundSymbols.Count - 1 : 0;
		}

		private int GetLimitIndex(RotateDirection direction)
		{
			return direction == RotateDirection.Left ? 0 : this.BoundSymbols.Count - 1;
		}

		private int RotateSymbolIndex(RotateDirection direction, int currentIndex)
		{
			return direction == RotateDirection.Left ? currentIndex - 1 : currentIndex + 1;
		}

		private AdjustmentCompositeDecorator GetRotationToAdjustment(RotateDirection direction)
		{
			return direction == RotateDirection.Left ? this.LeftMoveRotationAdjustment : this.RightMoveRotationAdjustment;
		}

		/// <summary>
		/// Clearing the last selection makes RotateSymbolSelection start at the default edge index.
		/// </summary>
		private void RotateSymbolSelectionFromPreviousAdjustment(RotateDirection direction)
		{
			this._LastSelectedSymbol = null;
			this.RotateSymbolSelection(direction);

			// this will only be fired if it passes the filters
			this.FireAdjustmentSelected();
		}

		internal void RotateSymbolSelection(RotateDirection direction)
		{
			int nextSymbolIndex;
			//// this is our first selection
			if (this._LastSelectedSymbol == null)
			{
				nextSymbolIndex = this.GetDefaultIndex(direction);
			}
			else
			{
				// If the last symbol is no longer bound, IndexOf returns -1 and the rotation moves
				// from there.
				nextSymbolIndex = this.BoundSymbols.IndexOf(this._LastSelectedSymbol);
				if (nextSymbolIndex == this.GetLimitIndex(direction))
				{
					AdjustmentCompositeDecorator nextAdjustment = this.GetRotationToAdjustment(direction);
					// At the end of the chain rotation stops, and the edge symbol stays selected
					// if it still is.
					if (nextAdjustment == null)
					{
						if (this._LastSelectedSymbol.Selected)
						{
							return;
						}
					}
					else
					{
						// Before handing over, this adjustment's selection is cleared and
						// reported, so only one adjustment holds a selection.
						this.UnselectAllSymbolsAndUpdate();
						this.VisualCuesMediator.SetAdjustmentMousedOver(false);
						nextAdjustment.RotateSymbolSelectionFromPreviousAdjustment(direction);
						return;
					}
				}
				else
				{
					this._LastSelectedSymbol.Selected = false;
					nextSymbolIndex = this.RotateSymbolIndex(direction, nextSymbolIndex);
				}
			}

			// With no bound symbols, the default index is -1 for right and Count-1 for left, and
			// indexing throws.
			InteractiveSymbol nextSymbol = this.BoundSymbols[nextSymbolIndex];
			// Selecting the symbol raises SelectedChanged, which records it as the last selection.
			// An already selected symbol raises no event, so it is recorded directly here.
			if (!nextSymbol.Selected)
			{
				this.VisualCuesMediator.SetAdjustmentMousedOver(true);
				nextSymbol.Selected = true;
			}
			else
			{
				this._LastSelectedSymbol = nextSymbol;
			}

			// this will only be fired if it passes the filters and the selection is from the deselect change
			this.RefreshAdjustmentsFromCurrentlySelectedSymbols();
		}

		#endregion Rotation Methods

		/// <summary>
		/// Detects the TAB key press on the graph control.
		/// </summary>
		/// <param name="sender">Source of keydown event</param>
		/// <param name="e">keydown event arguements</param>
		private void GraphControl_KeyDown(object sender, KeyEventArgs e)
		{
			// Keys.LButton | Keys.Back | Keys.Shift is the same bit pattern as Keys.Tab |
			// Keys.Shift, so Shift+Tab also counts as a Tab press here. Any other key clears the
			// flag.
			if (e.KeyData == Keys.Tab || e.KeyData == (Keys.LButton | Keys.Back | Keys.Shift))
			{
				this._IsTabKeyDown = true;
			}
			else
			{
				this._IsTabKeyDown = false;
			}
		}

		/// <summary>
		/// Detects the TAB key release on the graph control.
		/// </summary>
		/// <param name="sender">Source of keyup event</param>
		/// <param name="e">keyup event arguements</param>
		private void GraphControl_KeyUp(object sender, KeyEventArgs e)
		{
			this._IsTabKeyDown = false;
		}

		public class SymbolDoubleClickEventArgs : EventArgs
		{
			private InteractiveSymbol _DoubleClickedSymbol;

			public SymbolDoubleClickEventArgs(InteractiveSymbol doubleClickedSymbol)
			{
				this._DoubleClickedSymbol = doubleClickedSymbol;
			}

			public InteractiveSymbol DoubleClickedSymbol
			{
				get { return this._DoubleClickedSymbol; }
			}
		}
	}
}
