/*
 * Exposes an instrument position adjustment to WPF binding as a value from 0 to the adjustment's
 * maximum position, together with an enabled state and tooltip texts. The constructor subscribes
 * to the memory's and the adjustment's events and turns them into PropertyChanged notifications
 * for IsEnabled, Value and CurrentSelectionText. Dispose removes the same handlers, so it must be
 * called to detach the view model from those sources. The enabled flag, the tooltip list and the
 * performance strings are only consulted when the adjustment also implements IAdjustment.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    using InspireStringEnums;

    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.GlobalResources;

    public class PositionAdjustmentViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly IMemory Memory;

        private readonly IPositionAdjustment Adjustment;

        public PositionAdjustmentViewModel(FittingInstrument fi, IPositionAdjustment adjustment, string toolTipText)
        {
            // A memory adjustment uses its own parent memory; any other adjustment uses the
            // instrument's current memory at construction, and later memory switches are not
            // followed.
            this.Memory = adjustment is IMemoryAdjustment ? ((IMemoryAdjustment)adjustment).ParentMemory : fi.CurrentMemory;
            this.Adjustment = adjustment;
            this.ToolTipTextBase = toolTipText;
            // The displayed tooltip is the translated range verb, a space, then the side-specific
            // form of the supplied text; ToolTipTextBase keeps the unformatted text.
            this.ToolTipText = string.Format(CultureInfo.CurrentCulture, "{0} {1}", UITranslator.GetString(InspireStringKeys.PairedAdjustmentVerbsRange), AdjustmentBindingUtilities.GetToolTipText(toolTipText, fi.Side));

            this.Memory.EnabledChanged += this.Memory_EnabledChanged;
            this.Adjustment.PositionChangeAttempted += this.Adjustment_PositionChangeAttempted;
            // Only IAdjustment exposes EnabledChanged, so other position adjustments report
            // enabled changes through the memory alone.
            if (this.Adjustment is IAdjustment)
            {
                ((IAdjustment)this.Adjustment).EnabledChanged += this.OnAdjustmentEnabledChanged;
            }
        }

        public void Dispose()
        {
            Memory.EnabledChanged -= Memory_EnabledChanged;
            Adjustment.PositionChangeAttempted -= Adjustment_PositionChangeAttempted;
            if (Adjustment is IAdjustment)
            {
                ((IAdjustment)Adjustment).EnabledChanged -= OnAdjustmentEnabledChanged;
            }
        }

        private void Memory_EnabledChanged(object sender, EventArgs e)
        {
            this.OnPropertyChanged("IsEnabled");
        }

        private void OnAdjustmentEnabledChanged(object sender, EventArgs e)
        {
            this.OnPropertyChanged("IsEnabled");
        }

        public bool IsEnabled
        {
            // For an IAdjustment, both the adjustment and its memory must be enabled; otherwise
            // the memory's flag decides.
            get { return (this.Adjustment is IAdjustment) ? ((IAdjustment)this.Adjustment).Enabled && this.Memory.Enabled : this.Memory.Enabled; }
        }

        private void Adjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.OnAdjustmentPositionChangeAttempted();
        }

        /// <summary>
        /// Derived classes can override this to raise further notifications. An override that skips
        /// the base call stops the Value and CurrentSelectionText updates.
        /// </summary>
        protected virtual void OnAdjustmentPositionChangeAttempted()
        {
            this.OnPropertyChanged("Value");
            this.OnPropertyChanged("CurrentSelectionText");
        }

        public double Value
        {
            get { return this.Adjustment.Position; }
            set
            {
                // The cast truncates toward zero, so a slider value of 2.7 sets position 2.
                this.Adjustment.Position = (int)value;
            }
        }

        public int Maximum
        {
            get { return this.Adjustment.MaxPosition; }
        }

        public int Minimum
        {
            // The lower bound is fixed at 0; only the upper bound comes from the adjustment.
            get { return 0; }
        }

        public virtual string ToolTipText { get; private set; }

        public string ToolTipTextBase { get; private set; }

        public string CurrentSelectionText
        {
            get
            {
                // Reads the tooltip entry at the current position; adjustments that are not
                // IAdjustment give an empty string.
                return (this.Adjustment is IAdjustment) ? ((IAdjustment)this.Adjustment).ToolTipList[this.Adjustment.Position] : "";
            }
        }

        /// <summary>
        /// Returns null both for a position outside the list and for an adjustment that is not an
        /// IAdjustment.
        /// </summary>
        public string GetPerformanceStringForPosition(int position)
        {
            if (this.Adjustment is IAdjustment)
            {
                IAdjustment adjustment = (IAdjustment)this.Adjustment;
                if (position < adjustment.PerformanceStringList.Length && position >= 0)
                {
                    return adjustment.PerformanceStringList[position];
                }
                return null;
            }

            return null;
        }

        /// <summary>
        /// For an IAdjustment, an out-of-range position gives an empty string, while a
        /// non-IAdjustment gives null, so callers can tell the two cases apart.
        /// </summary>
        public string GetToolTipForPosition(int position)
        {
            if (this.Adjustment is IAdjustment)
            {
                IAdjustment adjustment = (IAdjustment)this.Adjustment;
                if (position < adjustment.PerformanceStringList.Length && position >= 0)
                {
                    return adjustment.ToolTipList[position];
                }
                return "";
            }

            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "Required for INotifyPropertyChanged.")]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises only when a handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
