/*
 * Applies the same grid pattern per channel. Each control is bound to the combined loud/soft
 * adjustment of its channel, taken from the binaural context or from the current memory's channel
 * list. Visual cues come from the GLoud and GSoft mediators, and each adjustment event is routed
 * by its adjustment name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Patterns;

namespace Zenrovio.Inspire.Main.FittingControllers
{
    public class ChannelAdjustmentController : DataDrivenGridController<ExpandingBinauralChannelAdjustmentControl, MonauralChannelAdjustmentControl>
    {
        /// <summary>
        /// One adjustment name is shared by the binaural and monaural binding paths.
        /// </summary>
        private const string adjustmentName = "LoudSoftPushableCombined";

        public ChannelAdjustmentController(IContainer container) : base(container) { }

        protected override Control CreateControl(int controlIndex)
        {
            Control control = base.CreateControl(controlIndex);

            return control;
        }

        protected override int GetControlCount(FittingModel state)
        {
            // The number of controls equals the model's channel count, and each control's index
            // selects its channel.
            return state.ChannelCount;
        }

        protected override void BindToAdjustment(BinauralContext context, ExpandingBinauralChannelAdjustmentControl control)
        {
            int channel = ControlIndex(control);
            BinauralMultiAdjustment adj = context.GetChannelMultiAdjustment(adjustmentName, channel);
            control.Adjustment = adj;
        }

        protected override void BindToAdjustment(IMemory currentMemory, MonauralChannelAdjustmentControl control)
        {
            int channelIndex = ControlIndex(control);
            IChannel channel = currentMemory.Channels[channelIndex];
            // The as-cast yields null for a different adjustment type, which leaves the control
            // unbound instead of throwing.
            control.Adjustment = channel.MultiAdjustments[adjustmentName] as LoudSoftPushableCombinedAdjustment;
        }

        protected override void UnbindFromAdjustment(ExpandingBinauralChannelAdjustmentControl control)
        {
            control.Adjustment = null;
        }

        protected override void UnbindFromAdjustment(MonauralChannelAdjustmentControl control)
        {
            control.Adjustment = null;
        }
        protected override IEnumerable<VisualCuesMediator> GetVisualCuesMediators(VisualCuesMediatorManager visualCuesManager)
        {
            // Both the loud and soft mediators are returned, so cues from either gain setting
            // reach this grid.
            return new[] { visualCuesManager.GetVisualCuesMediator("GLoud"), visualCuesManager.GetVisualCuesMediator("GSoft") };
        }

        protected override VisualCuesMediator GetVisualCuesMediator(VisualCuesMediatorManager visualCuesManager, AdjustmentEventArgs e)
        {
            // The event's adjustment name picks the mediator. For example, an event naming "GSoft"
            // goes to the GSoft mediator.
            return visualCuesManager.GetVisualCuesMediator(e.adjustmentName);
        }
    }
}
