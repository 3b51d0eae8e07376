/*
 * Shows a message label above a centred self-check button, laid out by the designer code that the
 * constructor runs. Clicks on the button are passed on through the SelfCheckButtonClicked delegate
 * field. The properties read and write the button's visibility and enabled state and the label's
 * text directly, so the owning form configures the control through them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.DataLogging
{
    /// <summary>
    /// UserControlDataLogNoSelfDiagnosticsData
    /// </summary>
    internal sealed partial class UserControlDataLogNoSelfDiagnosticsData : UserControl
    {
        #region Events ------------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// SelfCheckButtonClicked
        /// </summary>
        public EventHandler SelfCheckButtonClicked;

        #endregion

        #region Constructor -------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// UserControlDataLogNoSelfDiagnosticsData
        /// </summary>
        public UserControlDataLogNoSelfDiagnosticsData()
        {
            // Builds the child controls. Every property below uses buttonSelfCheck or
            // antiAliasLabelNotAvailable, which stay null until this call has run.
            InitializeComponent();
        }


        #endregion

        #region Properties --------------------------------------------------------------------------------------------------------------


        /// <summary>
        /// SelfCheckButton
        /// </summary>
        internal AFIInitializeButton SelfCheckButton
        {
            get { return this.buttonSelfCheck; }
        }


        /// <summary>
        /// SelfCheckButtonPresents
        /// </summary>
        [Browsable(true), Category("Self Diagnostics")]
        public bool SelfCheckButtonPresents
        {
            // The Visible getter also returns false while this control or its parent is hidden, so
            // the value read back can differ from the value last set.
            get { return buttonSelfCheck.Visible; }
            set { buttonSelfCheck.Visible = value; }
        }




        /// <summary>
        /// SelfCheckButtonEnabled
        /// </summary>
        [Browsable(true), Category("Self Diagnostics")]
        public bool SelfCheckButtonEnabled
        {
            get { return buttonSelfCheck.Enabled; }
            set { buttonSelfCheck.Enabled = value; }
        }


        /// <summary>
        /// Message
        /// </summary>
        [Browsable(true), Category("Self Diagnostics")]
        public string Message
        {
            get { return antiAliasLabelNotAvailable.Text; }
            // The label sits in the 40-pixel row between the two 50% rows, so long text is clipped
            // rather than growing the layout.
            set { antiAliasLabelNotAvailable.Text = value; }
        }


        #endregion

        #region Event handlers ----------------------------------------------------------------------------------------------------------

        /// <summary>
        /// buttonSelfCheck_Click
        /// </summary>
        private void buttonSelfCheck_Click(object sender, EventArgs e)
        {
            // Passes the button itself as sender, not this control.
            this.OnSelfCheckButtonClicked(sender, e);
        }



        #endregion

        #region Virtual function override -----------------------------------------------------------------------------------------------

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the theme provider and the resource chooser. It is
            // released only on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }


        #endregion

        #region Utility functions -------------------------------------------------------------------------------------------------------


        /// <summary>
        /// OnSelfCheckButtonClicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnSelfCheckButtonClicked(object sender, EventArgs e)
        {
            // The null check avoids a NullReferenceException when there are no subscribers.
            // Because this is a public field, assigning to it with = replaces any earlier
            // handlers.
            if (SelfCheckButtonClicked != null) SelfCheckButtonClicked(sender, e);
        }


        #endregion


    }
}
