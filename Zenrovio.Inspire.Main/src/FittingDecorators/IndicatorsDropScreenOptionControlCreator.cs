/*
 * Builds the option-adjustment panel for the indicators drop screen and keeps its binaural
 * controls in step with the adjustment lockstep controller. For each entry in the indicators
 * panel's option attribute list it creates a bound adjustment control, either binaural or
 * monaural, wraps it under a title label and adds it to a two-column, auto-sizing table. Binaural
 * controls are tracked so that a lockstep refresh can set their combined mode, and their undo
 * composite begin and end events are forwarded to the global undo manager as a transaction
 * covering both sides.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    public class IndicatorsDropScreenOptionControlCreator
    {       
        private readonly AdjustmentLockstepController lockstepController;
        
        /// <summary>
        /// Filled by CreateOptionAdjustmentControl and read on every lockstep refresh; emptied only
        /// by ClearTrackedBinauralOptionControls.
        /// </summary>
        private List<BinauralOptionAdjustmentControl> binauralOptionControls = new List<BinauralOptionAdjustmentControl>();
        /// <summary>
        /// Static and shared by all instances, so every panel lists the same adjustments in the
        /// same order.
        /// </summary>
        private static OptionAdjustmentAttributes[] OptionAttributes = IndicatorsPanel._OptionAdjustmentAttributesList;

        public IndicatorsDropScreenOptionControlCreator(AdjustmentLockstepController lockstepController)
        {
            this.lockstepController = lockstepController;
            // Stays subscribed for the creator's lifetime. Clearing the tracked list is what stops
            // refreshes from touching old controls.
            this.lockstepController.LockStepRefreshed += lockstepController_LockStepRefreshed;
            
        }

        public Control CreateOptionControlPanel(FittingModel state)
        {
            TableLayoutPanel container = new DoubleBufferedTableLayoutPanel();
            // Suspends layout while the columns and children are set up.
            using (new LayoutSentry(container, true))
            {
                // Two equal 50% columns. Each added titled control fills the next cell.
                container.RowCount = 1;
                container.ColumnCount = 2;
                container.ColumnStyles.Clear();
                container.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
                container.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));

                foreach (OptionAdjustmentAttributes adjustmentAttributes in OptionAttributes)
                {
                    Control control = CreateOptionAdjustmentControl(state, adjustmentAttributes._AdjustmentName);
                    // A null control means that adjustment is skipped, with no title added for it.
                    if (control != null)
                    {
                        container.Controls.Add(CreateControlWithTitle(control, adjustmentAttributes._Label));
                    }
                }
                container.AutoSize = true;
                // Grows and shrinks to its content, so the decorator can read a real height when
                // stacking panels.
                container.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            }

            return container;
        }

        private Control CreateOptionAdjustmentControl(FittingModel state, 
            string adjustmentName)
        {
            // The generic arguments give the binaural and monaural types the bound control may be.
            // The two casts below handle each case.
            AdjustmentControlBase control = BoundAdjustmentControlCreator.CreateBoundAdjustmentControl<BinauralOptionAdjustmentControl,
                    MonauralOptionAdjustmentControl>(state, adjustmentName, null);

            BinauralOptionAdjustmentControl binauralControl = control as BinauralOptionAdjustmentControl;

            if (binauralControl != null)
            {
                binauralOptionControls.Add(binauralControl);
                // New controls start in the lockstep mode in force now. Later changes arrive
                // through lockstep_LockStepRefreshed.
                binauralControl.CombinedMode = lockstepController.LockStepEnabled;

                // These handlers bracket a multi-step binaural change so that it can be undone as
                // one step.
                binauralControl.UndoCompositeTransactionBegin 
                    += binauralControl_UndoCompositeTransactionBegin;
                binauralControl.UndoCompositeTransactionEnd 
                    += binauralControl_UndoCompositeTransactionEnd;
            }

            MonauralOptionAdjustmentControl monauralControl = control as MonauralOptionAdjustmentControl;

            if (monauralControl != null)
            {
                // A monaural control edits only the side selected at creation time.
                monauralControl.Side = state.CurrentSide;
                monauralControl.AutoSize = false;
                // Auto-sizing is turned off and the control is fixed at its recommended minimum
                // size.
                monauralControl.Size = monauralControl.RecommendedMinimumSize;
            }

            return control;
        }

        private Control CreateControlWithTitle(Control control, string title)
        {
            Panel titlelessControl = new DoubleBufferedPanel();
            titlelessControl.SuspendLayout();

            Label newlabel = new AntiAliasLabel();
            newlabel.AutoSize = true;
            newlabel.Font = FontTheme.GetFont(ThemeFont.MainSubTitle);
            newlabel.Text = title;
            newlabel.Location = new System.Drawing.Point(0, 0);

            // Places the control 3 pixels below the label. A label 20 high puts the control at
            // y=23.
            control.Location = new System.Drawing.Point(0, newlabel.Height + 3);

            // The wrapper auto-sizes to enclose both the label and the control.
            titlelessControl.AutoSize = true;
            titlelessControl.Controls.Add(newlabel);
            titlelessControl.Controls.Add(control);
            titlelessControl.ResumeLayout();

            return titlelessControl;
        }

        private void lockstepController_LockStepRefreshed(object sender, System.EventArgs e)
        {
            foreach (BinauralOptionAdjustmentControl control in binauralOptionControls)
            {
                control.CombinedMode = lockstepController.LockStepEnabled;
            }
        }

        private void binauralControl_UndoCompositeTransactionBegin(object sender,
            CompositeUndoEventArgs e)
        {
            // Opens the transaction for Side.Both, since a binaural change can affect both ears.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(e.Description, Side.Both);
        }

        private void binauralControl_UndoCompositeTransactionEnd(object sender, 
            CompositeUndoEventArgs e)
        {
            // Closes the transaction opened by the matching begin event.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
        }

        internal void ClearTrackedBinauralOptionControls()
        {
            binauralOptionControls.Clear();
        }
    }
}
