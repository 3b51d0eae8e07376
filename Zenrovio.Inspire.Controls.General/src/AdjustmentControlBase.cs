using System;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using hwr = Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using inspireStringsEnum = InspireStringEnums.InspireStringKeys;


namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// Base for controls that edit one bound adjustment; subclasses decide how binding is stored
    /// and raise the undo and selection events declared here.
    /// </summary>
    public abstract class AdjustmentControlBase : UserControl
    {
        /// <summary>
        /// Bound adjustment.
        /// </summary>
        public abstract IToolTipAdjustment BoundAdjustment
        {
            get;
            set;
        }

        /// <summary>
        /// Supplies a custom accessibility object so screen readers get the control's own
        /// description rather than the default one.
        /// </summary>
        protected override System.Windows.Forms.AccessibleObject CreateAccessibilityInstance()
        {
            return new Zenrovio.Shared.Controls.Widgets.AccessibilityObjects.ControlAccessibilityObject(this);
        }

        #region Support undo/redo

        /// <summary>
        /// Occurs when composite undo transaction begins.
        /// </summary>
        public event CompositeUndoEventHandler UndoCompositeTransactionBegin;

        /// <summary>
        /// Raises the composite undo transaction begin event.
        /// </summary>
        /// <param name="e"><see cref="CompositeUndoEventArgs"/> instance containing the event data.</param>
        protected virtual void OnUndoCompositeTransactionBegin(CompositeUndoEventArgs e)
        {
            // The null check skips raising when nobody has subscribed; invoking a null event field
            // would throw.
            if (UndoCompositeTransactionBegin != null)
            {
                UndoCompositeTransactionBegin(this, e);
            }
        }

        /// <summary>
        /// Occurs when composite undo transaction ends.
        /// </summary>
        public event CompositeUndoEventHandler UndoCompositeTransactionEnd;

        /// <summary>
        /// Raises the composite undo transaction end event.
        /// </summary>
        /// <param name="e"><see cref="CompositeUndoEventArgs"/> instance containing the event data.</param>
        protected virtual void OnUndoCompositeTransactionEnd(CompositeUndoEventArgs e)
        {
            if (UndoCompositeTransactionEnd != null)
            {
                UndoCompositeTransactionEnd(this, e);
            }
        }
        #endregion

        #region Notifier that the adjustment has been selected/unselected by the user in the GUI
        /// <summary>
        /// Occurs when an adjustment has been selected by the user in the GUI
        /// </summary>
        public event EventHandler<AdjustmentEventArgs> AdjustmentSelected;

        /// <summary>
        /// Raises that the adjustment has been selected by the user in the GUI
        /// </summary>
        /// <param name="e"><see cref="AdjustmentEventArgs"/> instance containing the event data.</param>
        protected virtual void OnAdjustmentSelected(AdjustmentEventArgs e)
        {
            if (AdjustmentSelected != null)
            {
                AdjustmentSelected(this, e);
            }
        }

        /// <summary>
        /// Occurs when an adjustment has been unselected by the user in the GUI
        /// </summary>
        public event EventHandler<AdjustmentEventArgs> AdjustmentUnselected;

        /// <summary>
        /// Raises that the adjustment was unselected by the user in the GUI
        /// </summary>
        /// <param name="e"><see cref="AdjustmentEventArgs"/> instance containing the event data.</param>
        protected virtual void OnAdjustmentUnselected(AdjustmentEventArgs e)
        {
            if (AdjustmentUnselected != null)
            {
                AdjustmentUnselected(this, e);
            }
        }
        #endregion

        /// <summary>
        /// Gets the label text translation for an adjustment.
        /// </summary>
        /// <param name="adjustment">The adjustment.</param>
        /// <returns></returns>
        public static string GetAdjustmentLabelText(IAdjustment adjustment)
        {
            // Names are matched by substring, so any name containing "Band" takes the first branch
            // even if it also contains "CrossoverFrequency".
            string name = adjustment.Name;
            if (name.IndexOf("Band") >= 0)
            {
                string s = adjustment.Name;
                // Assumes the name is "Band" followed by a decimal index, e.g. "Band3" gives 3;
                // any other text after the first four characters throws a FormatException.
                int index = System.Convert.ToInt32(s.Substring(4, s.Length - 4), 10);
                // The cast throws InvalidCastException if a band adjustment is not an
                // IMemoryAdjustment, and the index must be within the parent memory's band list.
                int freq = ((IMemoryAdjustment)adjustment).ParentMemory.Bands[index].DisplayFrequency;
                string result = string.Empty;
                if (freq < 1000)
                    result = freq.ToString(CultureInfo.CurrentCulture);
                else
                {
                    // Below 1000 the value is shown in plain digits; from 1000 up it is shown in
                    // kHz, e.g. 2000 becomes "2" plus the kHz text and 1500 becomes "1.5" plus the
                    // kHz text.
                    double f = freq / 1000.0f;
                    if (freq % 1000 == 0)
                        // display as whole number
                        result = f.ToString("0", CultureInfo.CurrentCulture) + UITranslator.GetString(inspireStringsEnum.KiloHz);
                    else
                        // display 1 decimal
                        result = f.ToString("0.0", CultureInfo.CurrentCulture) + UITranslator.GetString(inspireStringsEnum.KiloHz);
                }
                return result;
            }
            else if (name.IndexOf("CrossoverFrequency") >= 0)
            {
                string s = adjustment.Name;
                // The index after the eighteen-character prefix is zero-based and shown one-based,
                // e.g. "CrossoverFrequency0" is labelled with 1.
                int index = System.Convert.ToInt32(s.Substring(18, s.Length - 18), CultureInfo.CurrentCulture) + 1;
                return UITranslator.GetString(inspireStringsEnum.CrossoverFrequency) + index.ToString(CultureInfo.CurrentCulture);
            }
            else if (adjustment is IChannelAdjustment)
            {
                IChannelAdjustment channelAdjustment = adjustment as IChannelAdjustment;
                // Channel indices are zero-based and shown one-based, so channel 0 is labelled as
                // channel 1.
                int index = channelAdjustment.ParentChannel.ChannelIndex + 1;
                return UITranslator.GetString(inspireStringsEnum.Channel) + index.ToString(CultureInfo.CurrentCulture);
            }
            else
                return "";
        }
    }
}
