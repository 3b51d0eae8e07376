/*
 * Builds a dropdown panel of indicator checkboxes as a table with one row per entry in the shared
 * attribute list. Each row holds a right-side checkbox in column 0, a left-side checkbox in column
 * 1 and a clickable label in column 2. A row exists only when a label control could be created for
 * the adjustment. The checkboxes and binaural labels report composite undo start and end through
 * the global undo manager, so one change covering both sides can be undone as a single
 * transaction. The checkboxes do this only while lockstep is enabled.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.Shared.Controls.Widgets;
using static Zenrovio.Inspire.Main.FittingPanels.IndicatorsPanel;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    public class IndicatorsDropScreenCheckboxControlCreator
    {
        /// <summary>
        /// Static and taken from the indicators panel's list, so every instance builds its rows
        /// from the same array in the same order.
        /// </summary>
        private static CheckboxAdjustmentAttributes[] AdjustmentAttributes = _CheckboxAdjustmentAttributesList;
        /// <summary>
        /// Read by the checkbox undo handlers on every event, so the lockstep setting is checked
        /// each time a checkbox changes, not once when the panel is built.
        /// </summary>
        private readonly AdjustmentLockstepController lockstepController;

        public IndicatorsDropScreenCheckboxControlCreator(AdjustmentLockstepController lockstepController)
        {
            this.lockstepController = lockstepController;
        }

        public Control CreateCheckBoxPanel(FittingModel state)
        {
            var tlp = new DoubleBufferedTableLayoutPanel();
            // Maps the right side to column 0 and the left side to column 1, the same columns the
            // checkboxes are placed in below.
            new TableLayoutPanelSideDecorator(new Container())
            {
                ArcRadius = 6,
                Margin = new Padding(3, 4, 0, 0),
                RightSideLeftColumn = 0,
                RightSideRightColumn = 0,
                LeftSideLeftColumn = 1,
                LeftSideRightColumn = 1,
                Side = state.CurrentSide,
                TableLayoutPanel = tlp,
            };

            // The layout sentry is disposed when the block ends, including on an exception, so
            // every table setup and control insertion happens inside it.
            using (new LayoutSentry(tlp, true))
            {
                tlp.AutoSize = true;
                tlp.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                // Column 2 takes the remaining width (100 percent) so the label fills the row,
                // while the two checkbox columns size to their content.
                tlp.ColumnCount = 3;
                tlp.ColumnStyles.Clear();
                tlp.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                tlp.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                tlp.RowStyles.Clear();
                tlp.Padding = new Padding(1);

                // Either side may be missing; the checkbox factory then returns null for that side
                // and its cell stays empty.
                var instrument = new InstrumentPair(state);
                PFSToolTip tt = PFSToolTip.CreateToolTip(tlp);

                foreach (CheckboxAdjustmentAttributes attr in AdjustmentAttributes)
                {
                    Control cr = CreateCheckBoxAdjustmentControl(instrument.right, attr, tt);
                    Control cl = CreateCheckBoxAdjustmentControl(instrument.left, attr, tt);
                    Control clc = CreateClickableLabelAdjustmentControl(state, attr, tt);
                    // The row is keyed on the label: without a label, a row with checkboxes is
                    // never added, but with a label the row is added even if both checkboxes are
                    // null.
                    if (clc != null)
                    {
                        tlp.RowCount++;
                        tlp.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
                        if (cr != null)
                        {
                            // RowCount was just incremented, so RowCount - 1 is the new row's
                            // index, for example 0 for the first row added.
                            tlp.Controls.Add(cr, 0, tlp.RowCount - 1);
                        }
                        if (cl != null)
                        {
                            tlp.Controls.Add(cl, 1, tlp.RowCount - 1);
                        }
                        tlp.Controls.Add(clc, 2, tlp.RowCount - 1);
                    }
                }
            }
            return tlp;
        }

        /// <summary>
        /// Returns null when the instrument is absent or has no adjustment with that name, so
        /// callers must treat null as an empty cell.
        /// </summary>
        private Control CreateCheckBoxAdjustmentControl(Hia.Audiology.Instrument.IAudiologyInstrument instrument, CheckboxAdjustmentAttributes attributes, PFSToolTip toolTipComponent)
        {
            if (instrument == null)
            {
                return null;
            }

            IAdjustment adjustment = instrument.Adjustments[attributes._AdjustmentName];
            if (adjustment == null)
            {
                return null;
            }

            var monCB = new MonauralCheckBoxAdjustmentControl();
            // Both handlers open or close a transaction only while lockstep is enabled; otherwise
            // this single-side checkbox records its undo on its own.
            monCB.UndoCompositeTransactionBegin += checkBox_UndoCompositeTransactionBegin;
            monCB.UndoCompositeTransactionEnd += checkBox_UndoCompositeTransactionEnd;
            monCB.ToolTip = toolTipComponent;
            monCB.Adjustment = (adjustment);
            monCB.Size = new Size(15, 15);
            monCB.Dock = DockStyle.Left;
            return monCB;
        }

        private Control CreateClickableLabelAdjustmentControl(FittingModel state, CheckboxAdjustmentAttributes attributes, PFSToolTip toolTipComponent)
        {
            // The bound-control factory yields the binaural label when the fitting is on both
            // sides and the adjustment exists binaurally, otherwise a monaural label, or null.
            AdjustmentControlBase adjustmentControl = BoundAdjustmentControlCreator.CreateBoundAdjustmentControl<BinauralClickableLabelAdjustmentControl, MonauralClickableLabelAdjustmentControl>(state, attributes._AdjustmentName, toolTipComponent);
            // A null result fails this type test, so the handlers are only hooked to a real
            // binaural control.
            if (adjustmentControl is BinauralClickableLabelAdjustmentControl)
            {
                adjustmentControl.UndoCompositeTransactionBegin += binauralControl_UndoCompositeTransactionBegin;
                adjustmentControl.UndoCompositeTransactionEnd += binauralControl_UndoCompositeTransactionEnd;
            }

            if (adjustmentControl != null)
            {
                adjustmentControl.Text = UITranslator.GetString(attributes._LabelStringID);
                adjustmentControl.Dock = DockStyle.Fill;
                adjustmentControl.Margin = new Padding(0);
            }
            return adjustmentControl;
        }

        #region IndicatorsDropScreenCheckboxControlCreator
        /// <summary>
        /// Begin and End must stay paired; both check the same lockstep flag, so the pair holds
        /// only if the flag does not change between them.
        /// </summary>
        private void checkBox_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e)
        {
            if (lockstepController.LockStepEnabled)
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(e.Description, Hia.Audiology.Side.Both);
            }
        }

        private void checkBox_UndoCompositeTransactionEnd(object sender, CompositeUndoEventArgs e)
        {
            if (lockstepController.LockStepEnabled)
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }
        }

        /// <summary>
        /// Binaural labels always group their change as a Both-side transaction, regardless of
        /// lockstep.
        /// </summary>
        private void binauralControl_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e)
        {
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(e.Description, Hia.Audiology.Side.Both);
        }

        private void binauralControl_UndoCompositeTransactionEnd(object sender, CompositeUndoEventArgs e)
        {
            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
        }
        #endregion
    }
}
