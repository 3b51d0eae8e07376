using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Shared.Controls.WPF;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
    /// <summary>
    /// ViewModel for FittingSummary objects that represent adjustments and support up/down adjustment
    /// </summary>
    public class MonauralAdjustmentViewModel : MonauralObjectViewModel
    {
        /// <summary>
        /// The adjustment that this represents
        /// </summary>
        internal readonly IAdjustment _Adjustment;

        /// <summary>
        /// Determines if this adjustment is enabled
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// The name of the adjustment displayed on the FittingSummary
        /// </summary>
        public string AdjustmentName { get; set; }

        /// <summary>
        /// The tooltip for this adjustment
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Retrieves the tooltips from the IAdjustment
        /// </summary>
        public string[] ChildrenTooltips
        {
            get { return _Adjustment == null ? null : _Adjustment.ToolTipList; }
        }

        /// <summary>
        /// When set and wrapping an adjustment, a selection here is applied to both ears at the
        /// same position.
        /// </summary>
        public MonauralAdjustmentViewModel OtherSideAdjustment { get; set; }

        /// <summary>
        /// The items contained by the ComboBox
        /// </summary>
        public string[] Items 
        {
            get { return _Adjustment == null ? null : _Adjustment.PerformanceStringList; }
        }

        /// <summary>
        /// The selected item in the ComboBox
        /// </summary>
        public virtual string SelectedValue
        {
            get { return _Adjustment == null ? string.Empty : _Adjustment.PerformanceString; }
            set
            {
                // Skipping an unchanged value avoids creating an empty undo step when the view
                // writes back the current value.
                if (_Adjustment != null && _Adjustment.PerformanceString != value)
                {
                    // Binaural only if the other side really has an adjustment; a paired view
                    // model without one is treated as monaural.
                    bool isBinaural = OtherSideAdjustment != null && OtherSideAdjustment._Adjustment != null;
                    Side side = isBinaural ? Side.Binaural : Side;
                    // Position is the index into the performance strings, e.g. "Medium" in
                    // ["Low","Medium","High"] gives 1. A value not in the list gives -1.
                    int index = Array.IndexOf(_Adjustment.PerformanceStringList, value);
                    if (index < 0)
                        return;
                    // Both ears are written inside one transaction, so a single undo restores
                    // both.
                    using (var tx = new UndoTransaction(_Adjustment.UndoText, side))
                    {
                        _Adjustment.Position = index;
                        if (isBinaural)
                            OtherSideAdjustment._Adjustment.Position = index;
                    }
                }
            }
        }

        /// <summary>
        /// Release resources consumed by this object
        /// </summary>
        public override void Dispose()
        {
            // Unsubscribing lets the adjustment stop holding this view model through its event.
            if (_Adjustment != null)
                _Adjustment.PerformanceStringChanged -= Adjustment_PerformanceStringChanged;
        }

        private void Adjustment_PerformanceStringChanged(object sender, EventArgs e)
        {
            // A null property name tells WPF that every property may have changed, since one
            // performance-string change affects SelectedValue, Items and tooltips.
            OnPropertyChanged(null);
        }

        /// <summary>
        /// Creates a hash code appropriate for this object
        /// </summary>
        public override int GetHashCode()
        {
            // Combines the same values that Equals compares, so equal objects produce equal
            // hashes.
            int hash = 17;
            List<object> properties = new List<object>();

            properties.Add(AdjustmentName);
            properties.Add(IsEnabled);
            properties.Add(ToolTip);

            // A null entry contributes zero to the hash.
            properties.Add(SelectedValue);
            properties.Add(Items.Count());
            // Items is hashed by its contents, so two arrays with the same contents give the
            // same hash.
            properties.AddRange(Items);

            foreach (object property in properties)
            {
                hash = (hash * 31) + (property == null ? 0 : property.GetHashCode());
            }

            return hash;
        }

        /// <summary>
        /// Determines equality between this and the given object
        /// </summary>
        public override bool Equals(object obj)
        {
            MonauralAdjustmentViewModel other = obj as MonauralAdjustmentViewModel;
            if (other == null)
                return false;

            // Throws if this object's AdjustmentName or ToolTip is null.
            if (!this.AdjustmentName.Equals(other.AdjustmentName, StringComparison.InvariantCulture))
                return false;
            if (this.IsEnabled != other.IsEnabled)
                return false;
            if (!this.ToolTip.Equals(other.ToolTip, StringComparison.InvariantCulture))
                return false;
            if (!this.SelectedValue.Equals(other.SelectedValue, StringComparison.InvariantCulture))
                return false;

            // The list lengths are compared first, so the loop below can index both arrays safely.
            if (this.Items.Count() != other.Items.Count())
                return false;

            for (int i = 0; i < this.Items.Count(); i++)
            {
                if (this.Items[i].Equals(other.Items[i], StringComparison.InvariantCulture) == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// ViewModel for FittingSummary objects that represent adjustments and support up/down adjustment
        /// </summary>
        /// <param name="side">The side that the adjustment will represent</param>
        /// <param name="adjustment">The adjustment that this will represent</param>
        public MonauralAdjustmentViewModel(Hia.Audiology.Side side, IAdjustment adjustment)
            : base(side)
        {
            IsEnabled = true;
            // Every adjustment view model starts as enabled and up/down-adjustable, and is shown
            // without an image.
            AdjustmentSupport = AdjustmentSupport.Supported;
            ImageSupport = false;
            _Adjustment = adjustment;

            // A null adjustment is allowed; the getters then return null or empty values.
            if (_Adjustment != null)
                _Adjustment.PerformanceStringChanged += Adjustment_PerformanceStringChanged;
        }
    }
}
