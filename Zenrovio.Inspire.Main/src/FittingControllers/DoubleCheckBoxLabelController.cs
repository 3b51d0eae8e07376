/*
 * Drives a left and a right checkbox control and a shared label for one adjustment named by
 * AdjustmentName. Each Update binds each checkbox to that adjustment on its side's instrument,
 * replaces the lockstep coordinator that links the two adjustments, and shows each checkbox only
 * if its instrument has the adjustment. The label follows the checkboxes: it is visible if either
 * one is visible and enabled if either one is enabled. Clicking the label toggles whichever sides
 * are both visible and enabled. When both sides are enabled, undo transactions from either
 * checkbox are opened and closed as one both-sides transaction.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.FittingControllers
{
	public class DoubleCheckBoxLabelController : FittingControllerBase
	{
		/// <summary>
		/// Replaced on every Update; it is null when either side lacks an instrument.
		/// </summary>
		private MonauralAdjustmentLockstepCoordinator lockStepper;
		/// <summary>
		/// Guards the one-time event wiring in Update so repeated updates don't stack handlers.
		/// </summary>
		private bool initialized;
		private string _adjustmentName;
		private MonauralCheckBoxAdjustmentControl _leftControl;
		private MonauralCheckBoxAdjustmentControl _rightControl;
		private Label _label;

		public DoubleCheckBoxLabelController(IContainer container)
			: base(container)
		{
		}

		public string AdjustmentName
		{
			get { return _adjustmentName; }
			set { _adjustmentName = value; }
		}

		public MonauralCheckBoxAdjustmentControl LeftControl
		{
			get { return _leftControl; }
			set { _leftControl = value; }
		}

		public MonauralCheckBoxAdjustmentControl RightControl
		{
			get { return _rightControl; }
			set { _rightControl = value; }
		}

		public Label Label
		{
			get { return _label; }
			set { _label = value; }
		}

		private Side EnabledSide
		{
			get
			{
				// A side counts only when its control is both visible and enabled; if neither side
				// counts, the result is None.
				var side = Side.None;
				bool rightEnabled = RightControl.Visible && RightControl.Enabled;
				bool leftEnabled = LeftControl.Visible && LeftControl.Enabled;
				if (rightEnabled && leftEnabled)
				{
					side = Side.Both;
				}
				else if (rightEnabled)
				{
					side = Side.Right;
				}
				else if (leftEnabled)
				{
					side = Side.Left;
				}
				return side;
			}
		}

		public override void Update(FittingModel state, InspireFittingController mainController)
		{
			base.Update(state, mainController);

			// On the first call, LeftControl, RightControl and Label must already be assigned,
			// because they are wired here.
			if (!initialized)
			{
				LeftControl.EnabledChanged += checkBox_EnabledChanged;
				RightControl.EnabledChanged += checkBox_EnabledChanged;
				LeftControl.VisibleChanged += checkBox_VisibleChanged;
				RightControl.VisibleChanged += checkBox_VisibleChanged;
				LeftControl.UndoCompositeTransactionBegin += LeftControl_UndoCompositeTransactionBegin;
				LeftControl.UndoCompositeTransactionEnd += LeftControl_UndoCompositeTransactionEnd;
				RightControl.UndoCompositeTransactionBegin += RightControl_UndoCompositeTransactionBegin;
				RightControl.UndoCompositeTransactionEnd += RightControl_UndoCompositeTransactionEnd;

				Label.Cursor = Cursors.Hand;
				Label.Click += label_Click;

				initialized = true;
			}

			BindMonauralAdjustment(state.LeftContext.Instrument, LeftControl);
			BindMonauralAdjustment(state.RightContext.Instrument, RightControl);

			// The old coordinator is unbound before a new one is built for the new state.
			if (lockStepper != null)
			{
				lockStepper.Unbind();
			}
			lockStepper = CreateLockStepper(state);

			var instrumentPair = new InstrumentPair(state);
			// Each checkbox is shown only when its side's instrument has the adjustment key.
			LeftControl.Visible = AdjustmentExists(instrumentPair.left);
			RightControl.Visible = AdjustmentExists(instrumentPair.right);

			Label.Visible = LeftControl.Visible || RightControl.Visible;
			Label.Enabled = LeftControl.Enabled || RightControl.Enabled;
		}

		void LeftControl_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e)
		{
			// The both-sides undo transaction is opened only when both checkboxes count as
			// enabled; with a single side, this handler opens nothing.
			if (EnabledSide == Side.Both)
			{
				GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(LeftControl.Adjustment.UndoText, Side.Both);
			}
		}

		void LeftControl_UndoCompositeTransactionEnd(object sender, CompositeUndoEventArgs e)
		{
			if (EnabledSide == Side.Both)
			{
				GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(Side.Both, LeftControl.Adjustment.UndoText);
			}
		}

		void RightControl_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e)
		{
			if (EnabledSide == Side.Both)
			{
				GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(LeftControl.Adjustment.UndoText, Side.Both);
			}
		}

		void RightControl_UndoCompositeTransactionEnd(object sender, CompositeUndoEventArgs e)
		{
			if (EnabledSide == Side.Both)
			{
				GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(Side.Both, LeftControl.Adjustment.UndoText);
			}
		}

		private MonauralAdjustmentLockstepCoordinator CreateLockStepper(FittingModel state)
		{
			IAdjustment leftAdjustment = GetAdjustment(state.LeftContext.Instrument);
			IAdjustment rightAdjustment = GetAdjustment(state.RightContext.Instrument);

			// Lockstep needs the adjustment on both sides, so one missing instrument means no
			// coordinator.
			if (leftAdjustment == null || rightAdjustment == null)
			{
				return null;
			}

			// The flag passed in is true only when the current side is Both.
			return new MonauralAdjustmentLockstepCoordinator(leftAdjustment, rightAdjustment, state.CurrentSide == Side.Both);
		}

		protected override void Dispose(bool disposing)
		{
			// Releases the coordinator before the component is disposed.
			if (lockStepper != null)
			{
				lockStepper.Unbind();
			}

			base.Dispose(disposing);
		}

		private void BindMonauralAdjustment(IAudiologyInstrument instrument, MonauralCheckBoxAdjustmentControl control)
		{
			var adjustment = GetAdjustment(instrument);
			// Reassigns only when the adjustment changed. The tooltip is set only for a non-null
			// adjustment; since the right side is bound second, its adjustment sets the tooltip
			// when it changes.
			if (adjustment != control.Adjustment)
			{
				control.Adjustment = adjustment;
				if (adjustment != null)
				{
					ToolTip.SetToolTip(Label, adjustment.ToolTipTextBase);
				}
			}
		}

		private IAdjustment GetAdjustment(IAudiologyInstrument instrument)
		{
			if (instrument != null)
			{
				// A null instrument yields null instead of a lookup.
				return instrument.Adjustments[AdjustmentName];
			}

			return null;
		}

		private bool AdjustmentExists(IAudiologyInstrument instrument)
		{
			if (instrument == null)
			{
				return false;
			}

			return instrument.Adjustments.ContainsKey(AdjustmentName);
		}

		private void label_Click(object sender, EventArgs e)
		{
			var enabledSide = EnabledSide;
			switch (enabledSide)
			{
				case Side.Both:
					// With both sides active, any unchecked box makes the click check both; both
					// boxes are unchecked only when both were checked. For example, left checked
					// and right unchecked results in both checked.
					bool checkStateBoth = !LeftControl.Checked || !RightControl.Checked;
					if (checkStateBoth)
					{
						LeftControl.Checked = true;
						RightControl.Checked = true;
					}
					else
					{
						LeftControl.Checked = false;
						RightControl.Checked = false;
					}
					break;
				// With one side active, only that box toggles; with None, the click does nothing.
				case Side.Left:
					LeftControl.Checked = !LeftControl.Checked;
					break;
				case Side.Right:
					RightControl.Checked = !RightControl.Checked;
					break;
			}
		}

		private void checkBox_EnabledChanged(object sender, EventArgs e)
		{
			// Keeps the label usable while either checkbox is enabled.
			Label.Enabled = LeftControl.Enabled || RightControl.Enabled;
		}

		private void checkBox_VisibleChanged(object sender, EventArgs e)
		{
			Label.Visible = LeftControl.Visible || RightControl.Visible;
		}
	}
}
