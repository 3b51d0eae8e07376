/*
 * Combines the up/down adjustments behind the currently hard-selected table cells into one
 * adjustment. The selection manager's SelectedChanged marks the cached list dirty and raises
 * IsMaxChanged and IsMinChanged. The next read of IsMax or IsMin, or a call to Increment or
 * Decrement, rebuilds the list through GetSelectedAdjustments. That rebuild re-hooks
 * PositionChangeAttempted on every collected adjustment. Increment and Decrement step each
 * collected adjustment, then raise the limit events and Incremented or Decremented.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    /// <summary>
    /// Helper class for the Fine Tuning tables. It is used to combine the inidividual curve adjustments into a single adjustment that 
    /// whatever shuttle control is hooked up to it can use to manipulate the selected cell(s).
    /// This is an alternative to having that logic reside in the fine tuning view model.
    /// </summary>
    public class TableMultiUpDownAdjustment : IUpDownAdjustment, IToolTipAdjustment, IDisposable
    {
        private FineTuningSelectionManager _fineTuningSelectionManager;
        private IMemory _memory;
        private List<IUpDownAdjustment> _selectedAdjustments;
        /// <summary>
        /// Starts dirty, so the first query builds the list.
        /// </summary>
        private bool _isSelectionDirty = true;

        public TableMultiUpDownAdjustment(FineTuningSelectionManager fineTuningSelectionManager, IMemory mem)
        {
            _fineTuningSelectionManager = fineTuningSelectionManager;
            _memory = mem;
            _fineTuningSelectionManager.SelectedChanged += OnSelectionChanged;
        }

        public void Dispose()
        {
            // Handlers are removed before the references are dropped.
            UnhookAllPositionChangeAttemptedEvents();
            _fineTuningSelectionManager.SelectedChanged -= OnSelectionChanged;
            _fineTuningSelectionManager = null;
            _memory = null;
        }
        private void UnhookAllPositionChangeAttemptedEvents() 
        {
            if (_selectedAdjustments != null)
            {
                foreach (object adjustment in _selectedAdjustments)
                {
                    // Only adjustments implementing IPositionAdjustment were hooked, so only those
                    // are unhooked.
                    if (adjustment is IPositionAdjustment)
                    {
                        ((IPositionAdjustment)adjustment).PositionChangeAttempted -= OnPositionChangeAttempted;
                    }
                }
            }
        }

        /// <summary>
        /// The list is not rebuilt here. A handler that reads IsMax or IsMin triggers the rebuild.
        /// </summary>
        public void OnSelectionChanged() 
        {
            _isSelectionDirty = true;
            FireIsMaxChanged();
            FireIsMinChanged();
        }

        public bool IsMax
        {
            get 
            {
                var selectedAdjustments = GetSelectedAdjustments();
                // With nothing selected, IsMax and IsMin both read true. Otherwise this is true
                // only when every adjustment is at its limit; two selected with one at max gives
                // false.
                return (selectedAdjustments.Count == 0) ||
                       selectedAdjustments.All(adj => adj.IsMax);
            }
        }

        public bool IsMin
        {
            get 
            {
                var selectedAdjustments = GetSelectedAdjustments();
                return (selectedAdjustments.Count == 0) || 
                       selectedAdjustments.All(adj => adj.IsMin); 
            }
        }

        /// <summary>
        /// The combined adjustment provides no undo text.
        /// </summary>
        public string UndoText
        {
            get { return ""; }
        }

        public event EventHandler IsMaxChanged;
        public event EventHandler IsMinChanged;
        public event EventHandler Incremented;
        public event EventHandler Decremented;

        private void FireIsMaxChanged()
        {
            if (IsMaxChanged != null)
                IsMaxChanged(this, EventArgs.Empty);
        }

        private void FireIsMinChanged()
        {
            if (IsMinChanged != null)
                IsMinChanged(this, EventArgs.Empty);
        }

        private void FireIncremented()
        {
            if (Incremented != null)
                Incremented(this, EventArgs.Empty);
        }

        private void FireDecremented()
        {
            if (Decremented != null)
                Decremented(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every collected adjustment is stepped once before any event fires, so listeners see the
        /// final state.
        /// </summary>
        public void Decrement()
        {
            foreach(IUpDownAdjustment adj in GetSelectedAdjustments())
            {
                adj.Decrement();
            }
            FireIsMaxChanged();
            FireIsMinChanged();
            FireDecremented();
        }

        public void Increment()
        {
            foreach (IUpDownAdjustment adj in GetSelectedAdjustments())
            {
                adj.Increment();
            }
            FireIsMaxChanged();
            FireIsMinChanged();
            FireIncremented();
        }

        /// <summary>
        /// True when any channel is hard-selected. That one channel switches the whole rebuild into
        /// whole-channel mode, so single selected cells in other channels are skipped.
        /// </summary>
        private bool EntireChannelsSelected()
        {
            return _fineTuningSelectionManager.AllChannelSelectionInfos.Any(chanSI => chanSI.IsHardSelected());
        }

        // Builds a list of the adjustments that inlude the currently selected cells
        private List<IUpDownAdjustment> GetSelectedAdjustments()
        {
            if (!_isSelectionDirty)
            {
                return _selectedAdjustments;
            }

            // Old handlers are removed first. Otherwise a rebuild would subscribe the same
            // adjustment twice.
            UnhookAllPositionChangeAttemptedEvents();
            _selectedAdjustments = new List<IUpDownAdjustment>();

            bool allChannelsSelected = EntireChannelsSelected();
            // With no memory, the list stays empty, so IsMax and IsMin read true.
            if(_memory != null)
            {
                // Channels.Count bounds the loop. Bands, AllChannelSelectionInfos and
                // MaxOutputCellSelectionInfoList are read at the same index, so they must line up
                // with Channels and be at least as long.
                for (int idx = _memory.Channels.Count, i = 0; i < idx; i++)
                {
                    IChannel chan = _memory.Channels[i];
                    Band band = _memory.Bands[i];
                    ChannelSelectionInfo chanSI = _fineTuningSelectionManager.AllChannelSelectionInfos[i];

                    // if entire channels are selected, add the adjustments of those
                    if (allChannelsSelected)
                    {
                        if (chanSI.IsHardSelected())
                        {
                            // The band's adjustment stands in for the whole channel. The casts
                            // require it to implement both IUpDownAdjustment and
                            // IPositionAdjustment, or an InvalidCastException follows.
                            IUpDownAdjustment hypoAdjustment = (IUpDownAdjustment)band.FineTuningAdjustment;
                            _selectedAdjustments.Add(hypoAdjustment);
                            ((IPositionAdjustment)hypoAdjustment).PositionChangeAttempted += OnPositionChangeAttempted;
                        }
                    }
                    else
                    {
                        // otherwise, add the adjustment of each underlying Cell that was selected
                        foreach (CellSelectionInfo cellSI in chanSI.CellSelectionInfos)
                        {
                            if (cellSI.IsHardSelected())
                            {
                                IUpDownAdjustment adj;
                                // Loud maps to the loud adjustment, Soft to the soft one, and
                                // Medium to the average adjustment. Any other level adds nothing.
                                switch (cellSI.CurveInputLevel)
                                {
                                    case Zenrovio.Inspire.Framework.FittingLogicCore.CurveInputLevel.Loud: // Loud
                                        adj = (IUpDownAdjustment)chan.LoudFineTuningAdjustment;
                                        _selectedAdjustments.Add(adj);
                                        ((IPositionAdjustment)adj).PositionChangeAttempted += OnPositionChangeAttempted;
                                        break;
                                    case Zenrovio.Inspire.Framework.FittingLogicCore.CurveInputLevel.Soft:
                                        adj = (IUpDownAdjustment)chan.SoftFineTuningAdjustment;
                                        _selectedAdjustments.Add(adj);
                                        ((IPositionAdjustment)adj).PositionChangeAttempted += OnPositionChangeAttempted;
                                        break;
                                    case Zenrovio.Inspire.Framework.FittingLogicCore.CurveInputLevel.Medium:
                                        // Medium cells require the channel to be an
                                        // IDualCompressionChannel.
                                        adj = (IUpDownAdjustment)((IDualCompressionChannel)chan).AverageFineTuningAdjustment;
                                        _selectedAdjustments.Add(adj);
                                        ((IPositionAdjustment)adj).PositionChangeAttempted += OnPositionChangeAttempted;
                                        break;
                                }
                            }
                        }
                        // The MaxOutput cell is only considered in per-cell mode. It is looked up
                        // by the key "MaxOutput".
                        if(_fineTuningSelectionManager.MaxOutputCellSelectionInfoList[i].IsHardSelected())
                        {
                            IUpDownAdjustment adj = (IUpDownAdjustment)chan.Adjustments["MaxOutput"];
                            _selectedAdjustments.Add(adj);
                            ((IPositionAdjustment)adj).PositionChangeAttempted += OnPositionChangeAttempted;
                        }
                    }
                }
            }

            // The cache stays valid until the next SelectedChanged sets the flag again.
            _isSelectionDirty = false;
            return _selectedAdjustments;
        }

        /// <summary>
        /// Any attempted position change re-raises both limit events, so bound controls re-query
        /// IsMax and IsMin.
        /// </summary>
        private void OnPositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            FireIsMaxChanged();
            FireIsMinChanged();
        }

        #region IToolTipAdjustment Members

        /// <summary>
        /// Both tooltip texts are empty for the combined adjustment.
        /// </summary>
        public string ToolTipTextBase
        {
            get { return ""; }
        }

        public string ToolTipTextWithSide
        {
            get { return ""; }
        }

        #endregion
    }
}
