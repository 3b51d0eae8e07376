/*
 * Lays out one row of adjustment controls in a TableLayoutPanel and keeps them bound to the
 * current fitting state. Update sets Binaural when the current side is Both and asks the subclass
 * how many controls it wants. It rebuilds the row only when either value changed, then rebinds the
 * controls and refreshes their enabled state. Controls sit in columns 1 to ControlCount with a
 * buffer column at each end, so a control's index is its column minus one. Selecting a control
 * pushes its index to a visual cues mediator, and mediator changes invalidate the panel so its
 * Paint handler draws highlights through VisualCuesPainter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Patterns;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.FittingControllers
{
	/// <summary>
	/// Binaural controls are created when the current side is Both and monaural ones otherwise;
	/// both types need a parameterless constructor because CreateControl builds them with new().
	/// </summary>
	[Designer(typeof(IPopulateWithControlsComponentDesigner))]
	public abstract class DataDrivenGridController<BinauralControlT, MonauralControlT> : FittingControllerBase, IPopulateWithControls
		where BinauralControlT : AdjustmentControlBase, new()
		where MonauralControlT : AdjustmentControlBase, new()
	{
		private const int ControlRow = 0;
		private IVisualCuesMediatorProvider _mediatorProvider;
		private TableLayoutPanel _tableLayoutPanel;
		private int _controlCount;
		private bool _binaural = true;

		protected abstract int GetControlCount(FittingModel state);
		protected abstract void BindToAdjustment(BinauralContext context, BinauralControlT control);
		protected abstract void BindToAdjustment(IMemory currentMemory, MonauralControlT control);
		protected abstract void UnbindFromAdjustment(BinauralControlT control);
		protected abstract void UnbindFromAdjustment(MonauralControlT control);
		protected abstract IEnumerable<VisualCuesMediator> GetVisualCuesMediators(VisualCuesMediatorManager visualCuesManager);
		protected abstract VisualCuesMediator GetVisualCuesMediator(VisualCuesMediatorManager visualCuesManager, AdjustmentEventArgs e);

		public DataDrivenGridController(IContainer container)
			: base(container)
		{
		}

		public IVisualCuesMediatorProvider VisualCuesMediatorProvider
		{
			get { return _mediatorProvider; }
			set { _mediatorProvider = value; }
		}

		public TableLayoutPanel TableLayoutPanel
		{
			get { return _tableLayoutPanel; }
			set
			{
				_tableLayoutPanel = value;
				// Hooks the panel's Paint so the visual cue highlights are drawn over the controls
				// on every repaint.
				_tableLayoutPanel.Paint += tableLayoutPanel_Paint;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Binaural
		{
			get { return _binaural; }
			set { _binaural = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ControlCount
		{
			get { return _controlCount; }
			set { _controlCount = value; }
		}

		protected int ControlIndex(Control control)
		{
			// Column 0 is the leading buffer, so the control in column 3 has index 2.
			return TableLayoutPanel.GetColumn(control) - 1;
		}

		protected Control ControlAtIndex(int index)
		{
			// Inverse of ControlIndex: index 2 maps to column 3 of the single row;
			// GetControlFromPosition returns null when that cell is empty.
			return TableLayoutPanel.GetControlFromPosition(index + 1, ControlRow);
		}

		protected virtual Control CreateControl(int controlIndex)
		{
			AdjustmentControlBase control = null;
			// Binaural is already set by Update for the new state when PopulateWithControls calls
			// this, so the type matches the side being shown.
			if (Binaural)
			{
				control = new BinauralControlT();
			}
			else
			{
				control = new MonauralControlT();
			}

			control.Dock = DockStyle.Fill;
			// Subscribes the selection, undo and dispose events, which DisposeCurrentControls
			// later undoes through the Disposed handler.
			BindToControlEvents(control);
			return control;
		}

		private void BindToControlEvents(AdjustmentControlBase control)
		{
			// This runs once per created control, so each mediator holds one subscription per live
			// control; each call to UnbindFromControlEvents removes one.
			foreach (VisualCuesMediator mediator in GetVisualCuesMediators(VisualCuesMediatorProvider.VisualCuesMediatorManager))
			{
				mediator.SelectedAdjustmentsChanged += mediator_SelectedAdjustmentsChanged;
			}

			control.AdjustmentSelected += control_AdjustmentSelected;
			control.AdjustmentUnselected += control_AdjustmentUnselected;
			control.UndoCompositeTransactionBegin += control_UndoCompositeTransactionBegin;
			control.UndoCompositeTransactionEnd += control_UndoCompositeTransactionEnd;
			// Disposed lets a control remove its own subscriptions when DisposeCurrentControls
			// disposes it.
			control.Disposed += control_Disposed;
		}

		private void UnbindFromControlEvents(AdjustmentControlBase control)
		{
			foreach (VisualCuesMediator mediator in GetVisualCuesMediators(VisualCuesMediatorProvider.VisualCuesMediatorManager))
			{
				mediator.SelectedAdjustmentsChanged -= mediator_SelectedAdjustmentsChanged;
			}

			control.AdjustmentSelected -= control_AdjustmentSelected;
			control.AdjustmentUnselected -= control_AdjustmentUnselected;
			control.UndoCompositeTransactionBegin -= control_UndoCompositeTransactionBegin;
			control.UndoCompositeTransactionEnd -= control_UndoCompositeTransactionEnd;
			control.Disposed -= control_Disposed;
		}

		private void control_Disposed(object sender, EventArgs e)
		{
			UnbindFromControlEvents((AdjustmentControlBase)sender);
		}

		private void mediator_SelectedAdjustmentsChanged(object sender, VisualCuesUpdatedEventArgs e)
		{
			// Invalidating raises Paint, which redraws the highlights for the new selection.
			TableLayoutPanel.Invalidate();
		}

		private void control_AdjustmentUnselected(object sender, AdjustmentEventArgs e)
		{
			VisualCuesMediator mediator = GetVisualCuesMediator(VisualCuesMediatorProvider.VisualCuesMediatorManager, e);
			// An empty index list clears the mediator's selection.
			mediator.SetSelectedAdjustmentIndices(Side.None, new List<int>());
		}

		private void control_AdjustmentSelected(object sender, AdjustmentEventArgs e)
		{
			VisualCuesMediator mediator = GetVisualCuesMediator(VisualCuesMediatorProvider.VisualCuesMediatorManager, e);
			// Sends a single-element list holding the sender's index, so each selection replaces
			// any previous one.
			mediator.SetSelectedAdjustmentIndices(Side.None, new List<int>(new int[] { ControlIndex((Control)sender) }));
		}

		private void tableLayoutPanel_Paint(object sender, PaintEventArgs e)
		{
			// With no mediator manager there is nothing to highlight, so painting is skipped.
			if (VisualCuesMediatorProvider.VisualCuesMediatorManager != null)
			{
				VisualCuesPainter.Paint(e.Graphics, ControlCount, GetVisualCuesMediators(VisualCuesMediatorProvider.VisualCuesMediatorManager), ControlAtIndex);
			}
		}

		private void control_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e)
		{
			// The transaction is tagged with the current side; the matching End handler reads the
			// side again and passes the same description.
			Side side = CurrentViewManager.Instance.BoundFittingState.CurrentSide;
			GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(e.Description, side);
		}

		private void control_UndoCompositeTransactionEnd(object sender, CompositeUndoEventArgs e)
		{
			Side side = CurrentViewManager.Instance.BoundFittingState.CurrentSide;
			GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(side, e.Description);
		}

		public override void Update(FittingModel state, InspireFittingController mainController)
		{
			base.Update(state, mainController);

			// The previous values decide below whether the row must be rebuilt.
			bool previousBinaural = Binaural;
			int previousControlCount = ControlCount;

			Binaural = state.CurrentSide == Side.Both;
			ControlCount = GetControlCount(state);

			using (new LayoutSentry(TableLayoutPanel, true))
			{
				// If both the side mode and the count are unchanged, the existing controls are
				// kept and only rebound; for example, changing from 3 to 4 controls rebuilds the
				// row.
				if (Binaural != previousBinaural || ControlCount != previousControlCount)
				{
					PopulateWithControls();
				}

				// Binding runs on every Update because the memory or context can change without a
				// rebuild.
				BindAdjustments(state);
			}
		}

		public void PopulateWithControls()
		{
			// Without a panel there is nothing to populate.
			if (TableLayoutPanel == null)
			{
				return;
			}

			using (new LayoutSentry(TableLayoutPanel, true))
			{
				// Old controls go first, so the panel holds only controls of the current type,
				// which the typed foreach loops below cast to.
				DisposeCurrentControls();

				TableLayoutPanel.RowCount = 1;
				// One column per control plus two buffers: 3 controls give 5 columns.
				TableLayoutPanel.ColumnCount = ControlCount + 2;
				// ColumnStyles does not grow with ColumnCount, so styles are added until every
				// column has one; styles left from a larger earlier count stay in the collection.
				while (TableLayoutPanel.ColumnStyles.Count < TableLayoutPanel.ColumnCount)
				{
					TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
				}

				TableLayoutPanel.ColumnStyles[0] = BufferColumnStyle();
				for (int column = 1; column <= ControlCount; column++)
				{
					// Each control column takes 15 percent.
					TableLayoutPanel.ColumnStyles[column] = new ColumnStyle(SizeType.Percent, 15f);
					Control control = CreateControl(column - 1);
					TableLayoutPanel.Controls.Add(control, column, ControlRow);
				}
				TableLayoutPanel.ColumnStyles[ControlCount + 1] = BufferColumnStyle();
			}
		}

		private ColumnStyle BufferColumnStyle()
		{
			// Up to 4 controls, each buffer gets 80 / ControlCount percent with integer division:
			// 4 controls give 20 each (4×15 + 2×20 = 100), and 3 controls give 26 each. With more
			// controls the buffers size to their content.
			if (ControlCount <= 4)
			{
				return new ColumnStyle(SizeType.Percent, 80 / ControlCount);
			}

			return new ColumnStyle(SizeType.AutoSize);
		}

		private void DisposeCurrentControls()
		{
			// Always taking index 0 works because each Remove shifts the rest down; the control is
			// hidden first, and Dispose fires Disposed, which removes its event subscriptions.
			while (TableLayoutPanel.Controls.Count > 0)
			{
				Control control = TableLayoutPanel.Controls[0];
				control.Visible = false;
				TableLayoutPanel.Controls.Remove(control);
				control.Dispose();
			}
		}

		private void BindAdjustments(FittingModel state)
		{
			if (Binaural)
			{
				BindBinauralAdjustments(state.BinauralContext);
			}
			else
			{
				// In monaural mode the current context is cast to SideContext, and its
				// instrument's memory at the current index is used.
				SideContext sideContext = (SideContext)state.CurrentContext;
				BindMonauralAdjustments(sideContext.Instrument.GetMemory(state.CurrentMemoryIndex));
			}

			// Enabled states are refreshed after every bind, whether or not the row was rebuilt.
			RefreshControlEnabledStates(state);
		}

		private void UnbindAdjustments()
		{
			if (Binaural)
			{
				UnbindBinauralAdjustments();
				return;
			}

			UnbindMonauralAdjustments();
		}

		private void BindBinauralAdjustments(BinauralContext context)
		{
			// Each panel control is cast to BinauralControlT; this holds because the row was built
			// in the same mode.
			foreach (BinauralControlT control in TableLayoutPanel.Controls)
			{
				BindToAdjustment(context, control);
			}
		}

		private void BindMonauralAdjustments(IMemory currentMemory)
		{
			foreach (MonauralControlT control in TableLayoutPanel.Controls)
			{
				BindToAdjustment(currentMemory, control);
			}
		}

		private void UnbindBinauralAdjustments()
		{
			foreach (BinauralControlT control in TableLayoutPanel.Controls)
			{
				UnbindFromAdjustment(control);
			}
		}

		private void UnbindMonauralAdjustments()
		{
			foreach (MonauralControlT control in TableLayoutPanel.Controls)
			{
				UnbindFromAdjustment(control);
			}
		}

		private void RefreshControlEnabledStates(FittingModel state)
		{
			IMemory memory = null;
			if (Binaural)
			{
				BinauralInstrument binauralInstrument = state.FittingDataManager.BinauralInstrument;
				int memoryIndex = state.CurrentMemoryIndex;
				// In binaural mode, the memory whose Enabled flag is used comes from the binaural
				// instrument.
				memory = GetMonauralMemoryFromBinauralInstrument(binauralInstrument, memoryIndex);
			}
			else
			{
				SideContext sideContext = (SideContext)state.CurrentContext;
				memory = sideContext.Instrument.GetMemory(state.CurrentMemoryIndex);
			}

			foreach (Control control in TableLayoutPanel.Controls)
			{
				// All controls take the one memory's Enabled flag.
				control.Enabled = memory.Enabled;
			}
		}

		private IMemory GetMonauralMemoryFromBinauralInstrument(BinauralInstrument binauralInstrument, int memoryIndex)
		{
			// Goes through the binaural "Band0" adjustment to its "Band0Right" child; that child's
			// ParentMemory is the monaural memory returned.
			var bandAdjustment = (MultiAdjustmentBase)binauralInstrument.BinauralMemories.GetBinauralMemory(memoryIndex).BinauralAdjustments["Band0"];
			return ((IMemoryAdjustment)bandAdjustment.Adjustments["Band0Right"]).ParentMemory;
		}
	}
}
