/*
 * Supplies the per-channel hooks of DataDrivenGridController for the MaxOutput adjustment. The
 * control count is the fitting's channel count. Each control is bound by its ControlIndex to that
 * channel's MaxOutput adjustment, either the binaural channel adjustment or the current memory's
 * channel adjustment, and visual cues always use the MaxOutput mediator.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Patterns;
using System.Collections.Generic;

namespace Zenrovio.Inspire.Main.FittingControllers {
    public class MaxOutputAdjustmentController : DataDrivenGridController<ExpandingBinauralAdjustmentControl, MonauralAdjustmentControl> {

        public MaxOutputAdjustmentController(System.ComponentModel.IContainer container)
            : base(container) {
        }

        protected override int GetControlCount(FittingModel state) {
            return state.ChannelCount;
        }

        protected override void BindToAdjustment(BinauralContext context, ExpandingBinauralAdjustmentControl control) {
            int controlIndex = ControlIndex(control);
            // This is a direct cast, so a channel adjustment that isn't an IMultiAdjustment throws
            // InvalidCastException.
            control.Adjustment = (IMultiAdjustment)context.GetChannelAdjustment(MaxOutput, controlIndex);
        }

        protected override void BindToAdjustment(IMemory currentMemory, MonauralAdjustmentControl control) {
            int controlIndex = ControlIndex(control);
            // The control index doubles as the channel number, so control k binds MaxOutput of
            // channel k in the current memory.
            IChannel channel = currentMemory.Channels[controlIndex];
            control.Adjustment = (IAdjustment)channel.Adjustments[MaxOutput];
        }

        protected override void UnbindFromAdjustment(ExpandingBinauralAdjustmentControl control) {
            control.Adjustment = null;
        }

        protected override void UnbindFromAdjustment(MonauralAdjustmentControl control) {
            control.Adjustment = null;
        }

        protected override IEnumerable<VisualCuesMediator> GetVisualCuesMediators(VisualCuesMediatorManager visualCuesManager) {
            return new VisualCuesMediator[] { visualCuesManager.GetVisualCuesMediator(MaxOutput)};
        }

        /// <summary>
        /// The event args are ignored, because every adjustment event maps to the single MaxOutput
        /// mediator.
        /// </summary>
        protected override VisualCuesMediator GetVisualCuesMediator(VisualCuesMediatorManager visualCuesManager, AdjustmentEventArgs e) {
            return visualCuesManager.GetVisualCuesMediator(MaxOutput);
        }

        private const string MaxOutput = "MaxOutput";
    }
}
