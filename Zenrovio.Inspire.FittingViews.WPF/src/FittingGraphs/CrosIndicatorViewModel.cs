/*
 * Shows the CROS or BiCROS setting of one side's instrument in the current memory. While active it
 * watches two sources: a change of the current memory index, which moves its subscription to the
 * CrosBiCrosMode adjustment of the new memory, and attempted position changes on that adjustment.
 * Both raise CrosSetting and CrosSettingDescription, which re-read the adjustment each time.
 * Position 0 or no adjustment gives empty text, position 1 the BiCROS explanation and any other
 * position the CROS explanation. subscribedCrosAdjustment remembers which adjustment holds the
 * handler so it can be detached after the memory index moves.
 */
using System;
using System.ComponentModel.Composition;
using System.Text;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CrosIndicatorViewModel : BinauralFittingViewModel
    {
        public FittingGraphViewModel FittingGraphViewModel { get; internal set; }

        /// <summary>
        /// Adjustment currently holding this view model's handler, or null when none does.
        /// </summary>
        private IPositionAdjustment subscribedCrosAdjustment;

        [ImportingConstructor]
        public CrosIndicatorViewModel(IFittingViewModelContext vmContext) : base(vmContext)
        {
        }

        [Import]
        public Side Side { get; set; }

        /// <summary>
        /// Index source used by every memory lookup below; its change event drives resubscription.
        /// </summary>
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

        public FittingInstrument FittingInstrument
        {
            get { return this.GetInstrument(this.Side); }
        }

        protected override void SetActive()
        {
            base.SetActive();
            this.SubscribeToCrosAdjustmentChanged();
            this.CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += this.CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            // Raised on activation so bindings show the current setting without waiting for an
            // event.
            this.RaisePropertyChanged(() => this.CrosSetting);
            this.RaisePropertyChanged(() => this.CrosSettingDescription);
        }

        protected override void SetInactive()
        {
            base.SetInactive();
            this.CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= this.CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            // Clears both the remembered adjustment's handler and the one on the current memory.
            this.UnsubscribeToCrosAdjustmentChanged();
        }

        /// <summary>
        /// Swapping handlers here relies on CurrentMemoryIndex already holding the new index, so
        /// the unsubscribe releases the adjustment subscribed earlier and the subscribe acts on the
        /// new memory.
        /// </summary>
        private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, System.EventArgs e)
        {
            this.UnsubscribeToCrosAdjustmentChanged();
            this.SubscribeToCrosAdjustmentChanged();
            this.RaisePropertyChanged(() => this.CrosSetting);
            this.RaisePropertyChanged(() => this.CrosSettingDescription);
        }

        private void SubscribeToCrosAdjustmentChanged()
        {
            if(this.FittingInstrument != null && this.FittingInstrument.Instrument != null)
            {
                IMemory mem = this.FittingInstrument.Instrument.GetMemory(this.CurrentMemoryIndexProvider.CurrentMemoryIndex);
                if(mem != null)
                {
                    // A null adjustment leaves subscribedCrosAdjustment as it was, which is null
                    // after an unsubscribe.
                    IMemoryAdjustment adj = mem.Adjustments["CrosBiCrosMode"];
                    if(adj != null)
                    {
                        adj.PositionChangeAttempted += this.adj_PositionChangeAttempted;
                        // The direct cast throws if the adjustment is not an IPositionAdjustment,
                        // and by then the handler is already attached.
                        this.subscribedCrosAdjustment = (IPositionAdjustment)adj;
                    }
                }
            }
        }

        private void UnsubscribeToCrosAdjustmentChanged()
        {
            if(this.subscribedCrosAdjustment != null)
            {
                this.subscribedCrosAdjustment.PositionChangeAttempted -= this.adj_PositionChangeAttempted;
                this.subscribedCrosAdjustment = null;
            }
            // Also detaches from the current memory's adjustment, which covers a handler there
            // other than the remembered one.
            if(this.FittingInstrument != null && this.FittingInstrument.Instrument != null)
            {
                IMemory mem = this.FittingInstrument.Instrument.GetMemory(this.CurrentMemoryIndexProvider.CurrentMemoryIndex);
                if(mem != null)
                {
                    IMemoryAdjustment adj = mem.Adjustments["CrosBiCrosMode"];
                    if(adj != null)
                    {
                        adj.PositionChangeAttempted -= this.adj_PositionChangeAttempted;
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to attempted changes; the getters read the position as it stands when the binding
        /// re-reads them.
        /// </summary>
        private void adj_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.RaisePropertyChanged(() => this.CrosSetting);
            this.RaisePropertyChanged(() => this.CrosSettingDescription);
        }


        public string CrosSetting
        {
            get
            {
                // GetMemory runs once for this check and again for the lookup below.
                if(FittingInstrument == null || FittingInstrument.Instrument == null || FittingInstrument.Instrument.GetMemory(CurrentMemoryIndexProvider.CurrentMemoryIndex) == null)
                {
                    return string.Empty;
                }
                IMemoryAdjustment crosAdj = FittingInstrument.Instrument.GetMemory(CurrentMemoryIndexProvider.CurrentMemoryIndex).Adjustments["CrosBiCrosMode"];
                // Position 0 gives no text; any other position returns the adjustment's
                // performance string.
                if(crosAdj == null || crosAdj.Position == 0)
                {
                    return string.Empty;
                }
                return crosAdj.PerformanceString;
            }
        }

        public string CrosSettingDescription
        {
            get
            {
                if(FittingInstrument == null || FittingInstrument.Instrument == null || FittingInstrument.Instrument.GetMemory(CurrentMemoryIndexProvider.CurrentMemoryIndex) == null)
                {
                    return string.Empty;
                }
                IMemoryAdjustment crosAdj = FittingInstrument.Instrument.GetMemory(CurrentMemoryIndexProvider.CurrentMemoryIndex).Adjustments["CrosBiCrosMode"];
                if(crosAdj == null || crosAdj.Position == 0)
                {
                    return string.Empty;
                }
                // Only position 1 selects the BiCROS text; every other non-zero position falls
                // through to the CROS text.
                if(crosAdj.Position == 1)
                {  // bicros
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.BiCROSPerfDescExplanation);
                }
                // cros
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.CROSPerfDescExplanation);
            }
        }
    }
}
