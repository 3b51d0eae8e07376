using System;
using System.Drawing;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Framework.Logging;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// Represents a control which displayes an object left or right monaural functionality. This control is only
    /// for <see cref="IUpDownAdjustment"/> Objects
    /// </summary>
    /// <remarks>
    /// This Class is used to display Monaural IPositionAdjustment Objects that contain only 2 positions. It assumes
    /// that an IPositionAdjustment with only 2 Positions is actually the AEM Concept. Therefore, when an Adjustment
    /// is displayed, the CheckAlign is set to the direction that it should slide.
    /// </remarks>
    public class MonauralCheckBoxAdjustmentControl : GenericMonauralAdjustmentControl
    {
        // Private instance member variables
        private bool _InvertCheckValue;

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="MonauralCheckBoxAdjustmentControl"/> class
        /// </summary>
        public MonauralCheckBoxAdjustmentControl()
        {
            // UserPaint and SupportsTransparentBackColor must be set before BackColor is set to
            // Transparent. Windows Forms rejects a transparent back colour on a control that lacks
            // that style.
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            BackColor = Color.Transparent;
            InitializeComponent();

            // Register events
            adjustmentCheckBox.CheckedChanged += new EventHandler(adjustmentCheckBox_CheckedChanged);
        }

        #endregion

        private AntiAliasCheckBox adjustmentCheckBox;

        /// <summary>
        /// Initializes the components and controls for the content.
        /// </summary>
        private void InitializeComponent()
        {
            this.adjustmentCheckBox = new AntiAliasCheckBox();

            // 
            // adjustmentCheckBox
            //
            this.adjustmentCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.adjustmentCheckBox.AutoCheck = true;
            this.adjustmentCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.adjustmentCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.adjustmentCheckBox.Visible = true;
            this.adjustmentCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.adjustmentCheckBox.Cursor = Cursors.Hand;
            this.Controls.Add(this.adjustmentCheckBox);

        }

        public void SetName(string name)
        {
            // Both names come from the same argument, so the outer control and its inner check box
            // can be told apart when looked up by name.
            Name = "chk_" + name;
            adjustmentCheckBox.Name = "adjChk_" + name;

        }

        #region Properties

        /// <summary>
        /// Gets/Sets the Text Associated with the Control. (Ordinarly this is the Adjustment Name)
        /// </summary>
        public string Text
        {
            get { return adjustmentCheckBox.Text; }
            set { adjustmentCheckBox.Text = value; }
        }

        /// <summary>
        /// Gets/Sets whether the CheckBox is Checked.
        /// </summary>
        public bool Checked
        {
            get { return adjustmentCheckBox.Checked; }
            set { adjustmentCheckBox.Checked = value; }
        }


        /// <summary>
        /// Sets whether to invert the check value on the control when reading and writing to the adjustment.
        /// </summary>
        /// <remarks>
        /// Purpose of this proprty is to allow the control to be displayed as "Checked"
        /// when the IPositionAdjustment is on Position 0 and unchecked when the IPositionAdjustment
        /// is on position 1. This was initially required for AEM concepts so that 
        /// Directional was not labeled as Omni unchecked and Directional Checked. So the control is on left Side.
        /// Vent is not labeled either Closed or Open on the right Side. So the control is on the right side.
        /// </remarks>
        public bool InvertCheckValue
        {
            get { return _InvertCheckValue; }
            set { _InvertCheckValue = value; }
        }

        /// <summary>
        /// Gets/Sets the <see cref="ContentAlignment"/> of the check box.
        /// </summary>
        public ContentAlignment CheckAlign
        {
            get { return adjustmentCheckBox.CheckAlign; }
            set { adjustmentCheckBox.CheckAlign = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Binds the control to the adjustment and refreshes its appearance.
        /// </summary>
        protected override void BindToAdjustment()
        {
            base.BindToAdjustment();
            RefreshAdjustmentControl();
        }

        /// <summary>
        /// Updates the visual appearance of the control (without affecting the underlying adjustment)
        /// so that the appearance reflects the underlying adjustment.
        /// </summary>
        protected override void RefreshAdjustmentControl()
        {
            // The handler is detached while the box is set from the adjustment. Otherwise this
            // refresh would raise CheckedChanged and write the position straight back inside a new
            // undo transaction.
            adjustmentCheckBox.CheckedChanged -= new EventHandler(adjustmentCheckBox_CheckedChanged);
            // Position 0 reads as unchecked unless InvertCheckValue is set, and any non-zero
            // position reads as checked. With inversion, position 0 reads as checked and every
            // other position as unchecked.
            adjustmentCheckBox.Checked = InvertCheckValue ? (Adjustment.Position == 0) : (Adjustment.Position != 0);
            adjustmentCheckBox.CheckedChanged += new EventHandler(adjustmentCheckBox_CheckedChanged);
        }

        #endregion

        /// <summary>
        /// Refreshes the public properties of the <see cref="IAdjustment"/> object linked to the 
        /// control, using the values shown in the user interface.
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">EventArgs object associated with the event.</param>
        private void adjustmentCheckBox_CheckedChanged(object sender, EventArgs e)
        {

            // The begin and end calls below use the same args object, so the position write is
            // recorded as one undo step labelled with the adjustment's undo text.
            CompositeUndoEventArgs cA = new CompositeUndoEventArgs(Adjustment.UndoText);

            OnUndoCompositeTransactionBegin(cA);

            if (InvertCheckValue) {
                // Only positions 0 and 1 are ever written here. This assumes a two-position
                // adjustment, and a third position cannot be reached from this control.
                Adjustment.Position = (adjustmentCheckBox.Checked) ? 0 : 1;
            } else {
                Adjustment.Position = (adjustmentCheckBox.Checked) ? 1 : 0;
            }            

            OnUndoCompositeTransactionEnd(cA);

        }
    }
}
