/*
 * Fills a data-driven grid with one control per band. Each control is bound to the adjustment
 * named "Band" plus its index: the context's multi-adjustment in binaural mode, or the current
 * memory's adjustment in monaural mode. The overrides supply the control count, the binding and
 * unbinding, and the visual-cue mediator lookup that the grid uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Patterns;

namespace Zenrovio.Inspire.Main.FittingControllers
{
    class BandAdjustmentController : DataDrivenGridController<ExpandingBinauralAdjustmentControl, MonauralAdjustmentControl>
    {
        public BandAdjustmentController(IContainer container)
            : base(container)
        { }

        protected override Control CreateControl(int controlIndex)
        {
            Control control = base.CreateControl(controlIndex);
            if (Binaural)
            {
                ExpandingBinauralAdjustmentControl bac = (ExpandingBinauralAdjustmentControl)control;
            }
            else
            {
                MonauralAdjustmentControl tac = (MonauralAdjustmentControl)control;
                // Random.Next() is non-negative, so the remainder puts each new monaural trackbar
                // at a value from 0 to 99.
                tac.AdjustmentTrackbar.Value = (new Random()).Next() % 100;
            }
            return control;
        }

        protected override int GetControlCount(FittingModel state)
        {
            // One control per band in the model.
            return state.BandCount;
        }

        protected override void BindToAdjustment(BinauralContext context, ExpandingBinauralAdjustmentControl control)
        {
            string adjustmentName = GetAdjustmentName(control);
            // The explicit cast throws if the adjustment is not an IMultiAdjustment. A null result
            // passes through and leaves the control unbound.
            control.Adjustment = (IMultiAdjustment)context.GetMemoryAdjustment(adjustmentName);
        }

        protected override void BindToAdjustment(IMemory currentMemory, MonauralAdjustmentControl control)
        {
            string adjustmentName = GetAdjustmentName(control);
            control.Adjustment = (IAdjustment)currentMemory.Adjustments[adjustmentName];
        }

        protected override void UnbindFromAdjustment(ExpandingBinauralAdjustmentControl control)
        {
            control.Adjustment = null;
        }

        protected override void UnbindFromAdjustment(MonauralAdjustmentControl control)
        {
            control.Adjustment = null;
        }

        protected override IEnumerable<VisualCuesMediator> GetVisualCuesMediators(VisualCuesMediatorManager visualCuesManager)
        {
            // The list and the per-event lookup both return the single "Band" mediator, so every
            // band event shares it whatever the event arguments are.
            return new[] { visualCuesManager.GetVisualCuesMediator("Band") };
        }

        protected override VisualCuesMediator GetVisualCuesMediator(VisualCuesMediatorManager visualCuesManager, AdjustmentEventArgs e)
        {
            return visualCuesManager.GetVisualCuesMediator("Band");
        }

        private string GetAdjustmentName(Control control)
        {
            // Example: the control at index 3 maps to "Band3". Invariant culture keeps the digits
            // independent of the user's locale.
            return "Band" + ControlIndex(control).ToString(CultureInfo.InvariantCulture);
        }
    }
}
