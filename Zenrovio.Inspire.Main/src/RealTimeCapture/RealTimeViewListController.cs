using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.MVC;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    /// <summary>
    /// Manages the LevelView with respect to the RealTimeDisplayManager using a combo box
    /// as the UI
    /// </summary>
    public class RealTimeViewListController : RealTimeViewController
    {
        /// <summary>
        /// Items are the RealTimeViewItem objects themselves, so the combo shows whatever each
        /// item's ToString returns.
        /// </summary>
        private ComboBox _Combo;
        private FittingModel _State;

        #region constructor

        /// <summary>
        /// Creates a lististener
        /// </summary>
        public RealTimeViewListController(IContainer container)
            : base(container)
        {
        }

        #endregion constructor

        #region methods

        /// <summary>
        /// Initializes the specified state.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="realTimeDisplayManager">The real time display manager.</param>
        /// <param name="combo">The combo.</param>
        public void Initialize(FittingModel state, RealTimeDisplayManager realTimeDisplayManager, ComboBox combo)
        {
            // The state is stored before the base Initialize so that a refresh triggered from
            // there already sees the new fitting model.
            _State = state;
            Initialize(realTimeDisplayManager);

            // clean up the old state
            if (_Combo != null)
            {
                // The handler is detached from the previous combo so that a combo no longer owned
                // cannot drive the display mode.
                _Combo.SelectedIndexChanged -= Combo_SelectedIndexChanged;
                _Combo = null;
            }

            // store the new state
            _Combo = combo;

            // if there is no combo, that's cool.
            if (_Combo == null)
                return;

            // clean up existing items
            _Combo.Items.Clear();

            // add all of the view items
            foreach (RealTimeViewItem item in ViewItems)
                _Combo.Items.Add(item);

            // hook in the listener
            _Combo.SelectedIndexChanged += Combo_SelectedIndexChanged;

            // refresh the items
            RefreshViewOptions();
        }

        private bool IsFrequencyTranslationEnabled()
        {
            if (_State == null)
            {
                return false;
            }

            // Frequency translation counts as enabled if any single side on the current side
            // reports it, not only when both sides do.
            foreach (Side s in _State.CurrentSide.GetSingleSideIterator())
            {
                SideContext sc = _State.GetSideContext(s);
                if (sc != null && sc.FittingInstrument != null)
                {
                    var currentMemory = sc.FittingInstrument.CurrentMemory;
                    if (currentMemory != null && currentMemory.Adjustments.ContainsKey("FrequencyTranslationEnabled"))
                    {
                        // Only position 1 counts as on, and the cast expects this adjustment to
                        // implement IPositionAdjustment.
                        if (((IPositionAdjustment)currentMemory.Adjustments["FrequencyTranslationEnabled"]).Position == 1)
                        {
                            // A Communication memory never switches the labels, even with the
                            // adjustment at position 1.
                            if (currentMemory.MemoryEnvironmentType != MemoryEnvironmentType.Communication)
                            {
                                return true;
                            }
                        }
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// Refreshes the view options.
        /// </summary>
        protected override void RefreshViewOptions()
        {
            bool frequencyPlotEnabled = IsFrequencyTranslationEnabled();
            // Changing an item's name does not repaint the combo, so each item is removed and
            // reinserted at the same index to make the new text show.
            for (int i = 0; i < _Combo.Items.Count; i++)
            {
                var item = (RealTimeViewItem)_Combo.Items[i];
                item.DetermineName(frequencyPlotEnabled);
                // RemoveAt followed by Insert at the same index keeps the count and order
                // unchanged, so the loop index stays valid.
                _Combo.Items.RemoveAt(i);
                _Combo.Items.Insert(i, item);
            }

            // set to proper value
            foreach (RealTimeViewItem item in _Combo.Items)
            {
                // If no item matches the capture mode, the previous selection is left as it is.
                if (item.DisplayMode == RealTimeCaptureManager.DataCaptureMode)
                {
                    // Setting SelectedItem raises SelectedIndexChanged, which calls
                    // ChangeDisplayMode with the mode that is already current.
                    _Combo.SelectedItem = item;
                    break;
                }
            }

            // refresh the enabled state
            base.RefreshViewOptions();
        }

        #endregion methods

        #region event handlers

        private void Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null while the items are cleared or reinserted, and those transient
            // events are ignored.
            if (_Combo.SelectedItem != null)
                ChangeDisplayMode(((RealTimeViewItem)_Combo.SelectedItem).DisplayMode);
        }

        #endregion event handlers

        #region overrides

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            // Initialize(null) detaches the combo handler before the base class releases its
            // state.
            if (_Combo != null)
                Initialize(null);

            base.Dispose(disposing);
        }

        #endregion overrides
    }
}
