/*
 * Shows self-diagnostics percentages (circuit, receiver, omni, directional) for the current side,
 * or a fallback panel when that data cannot be shown. Two child controls fill the same 400 by 400
 * area, and the flags decide which one is visible: the runners container shows only when both
 * SelfDiagnosticsSupported and SelfDiagnosticsDataAvailable are true. The side and percentage
 * properties pass straight through to the container, so this control keeps no copy of them. Clicks
 * on the fallback panel's self-check button are re-raised through SelfCheckButtonClicked. Setting
 * SelfDiagnosticsSupported clears data availability, so it has to be set before
 * SelfDiagnosticsDataAvailable.
 */
namespace Zenrovio.Inspire.Main.DataLogging
{
    using System;
    using System.Text;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Controls.General;

    internal class UserControlDataLogSelfDiagnosticsRunners : UserControl
    {
        /// <summary>
        /// Created per instance and disposed in Dispose; it carries the tooltip for the fallback
        /// panel's self-check button.
        /// </summary>
        PFSToolTip _PFSToolTip = PFSToolTip.CreateToolTip();

        /// <summary>
        /// A public delegate field rather than an event, so outside code can assign or invoke it
        /// directly; it is raised with the fallback panel's own sender.
        /// </summary>
        public System.EventHandler SelfCheckButtonClicked;

        /// <summary>
        /// Shown only when both SelfDiagnosticsSupported and SelfDiagnosticsDataAvailable are true;
        /// otherwise it is hidden and sent behind the fallback panel.
        /// </summary>
        private UserControlSelfDiagnosisRunnersContainer userControlSelfDiagnosisRunnersContainer;
        private UserControlDataLogNoSelfDiagnosticsData userControlDataLogNoSelfDiagnosticsData;

        /// <summary>
        /// All three flags start true. The designer also sets the container's
        /// DirectionalitySupported to true, which keeps the change check in DirectionalitySupported
        /// in step with the container.
        /// </summary>
        bool m_directionalitySupported = true;
        bool m_selfDiagnosticsDataAvailable = true;
        bool m_selfDiagnosticsSupported = true;

        public UserControlDataLogSelfDiagnosticsRunners()
        {
            InitializeComponent();
            // Wires the fallback panel's button to SelfCheckAttempted, which re-raises the click
            // through SelfCheckButtonClicked; the subscription is removed in Dispose.
            userControlDataLogNoSelfDiagnosticsData.SelfCheckButtonClicked += new EventHandler(SelfCheckAttempted);
        }

        /// <summary>
        /// Simulated Data Source
        /// </summary>
        /// <value><c>true</c> if [simulated data source]; otherwise, <c>false</c>.</value>
        public bool SimulatedDataSource
        {
            // The mapping is inverted: a simulated data source disables the self-check button, and
            // an enabled button reads back as not simulated.
            get { return !userControlDataLogNoSelfDiagnosticsData.SelfCheckButtonEnabled; }
            set { userControlDataLogNoSelfDiagnosticsData.SelfCheckButtonEnabled = !value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A new delegate over the same target and method compares equal to the one added
                // in the constructor, so this removes that subscription.
                userControlDataLogNoSelfDiagnosticsData.SelfCheckButtonClicked -= new EventHandler(SelfCheckAttempted);
                if (_PFSToolTip != null)
                {
                    _PFSToolTip.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the PFS tool tip.
        /// </summary>
        /// <value>The PFS tool tip.</value>
        private PFSToolTip ToolTip
        {
            get { return _PFSToolTip; }
        }
        #region Public Properties

        /// <summary>
        /// Gets or sets the current side.
        /// </summary>
        /// <value>The current side.</value>
        [System.ComponentModel.Browsable(true),System.ComponentModel.Category("Self Diagnostics")]
        public Side CurrentSide
        {
            get { return userControlSelfDiagnosisRunnersContainer.CurrentSide; }
            set { userControlSelfDiagnosisRunnersContainer.CurrentSide = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [directionality supported].
        /// </summary>
        /// <value><c>true</c> if [directionality supported]; otherwise, <c>false</c>.</value>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Self Diagnostics")]
        [System.ComponentModel.DefaultValue(false)]
        public bool DirectionalitySupported
        {
            get { return m_directionalitySupported; }
            set
            {
                // Forwards to the container only when the value changes, so repeated writes of the
                // same value do not touch the child.
                if (m_directionalitySupported != value)
                {
                    m_directionalitySupported = value;
                    userControlSelfDiagnosisRunnersContainer.DirectionalitySupported = m_directionalitySupported;
                }
            }
        }
       
        /// <summary>
        /// Gets or sets a value indicating whether [self diagnostics data available].
        /// </summary>
        /// <value><c>true</c> if [self diagnostics data available]; otherwise, <c>false</c>.</value>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Self Diagnostics")]
        public bool SelfDiagnosticsDataAvailable
        {
            get { return m_selfDiagnosticsDataAvailable; }
            set
            {
                // Stored before UpdateAvailability and DropValues run, because both read the flag
                // back through the property.
                m_selfDiagnosticsDataAvailable = value;
                // Without data there is nothing directional to show, so directionality is switched
                // off first.
                if (!value)
                    DirectionalitySupported = false;
                UpdateAvailability();
                DropValues();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [self diagnostics supported].
        /// </summary>
        /// <value><c>true</c> if [self diagnostics supported]; otherwise, <c>false</c>.</value>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Self Diagnostics")]
        public bool SelfDiagnosticsSupported
        {
            get { return m_selfDiagnosticsSupported; }
            set
            {
                    // Both writes below run whatever value is given, so any set leaves data
                    // availability false and the fallback panel visible. For example, setting this
                    // to true and then SelfDiagnosticsDataAvailable to true shows the runners,
                    // while the reverse order ends on the fallback panel.
                    m_selfDiagnosticsSupported = value;
                    DirectionalitySupported = false;                    
                    SelfDiagnosticsDataAvailable = false;
            }
        }

        /// <summary>
        /// Gets or sets the circuit percentage.
        /// </summary>
        /// <value>The circuit percentage.</value>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Self Diagnostics")]
        public double CircuitPercentage
        {
            // Not stored here. The container holds the value, and DropValues resets it to 0.0 when
            // data becomes unavailable.
            get { return this.userControlSelfDiagnosisRunnersContainer.CircuitPercentage; }
            set { this.userControlSelfDiagnosisRunnersContainer.CircuitPercentage = value; }
        }

        /// <summary>
        /// Gets or sets the receiver percentage.
        /// </summary>
        /// <value>The receiver percentage.</value>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Self Diagnostics")]
        public double ReceiverPercentage
        {
            get { return this.userControlSelfDiagnosisRunnersContainer.ReceiverPercentage; }
            set { this.userControlSelfDiagnosisRunnersContainer.ReceiverPercentage = value; }
        }

        /// <summary>
        /// Gets or sets the omni percentage.
        /// </summary>
        /// <value>The omni percentage.</value>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Self Diagnostics")]
        public double OmniPercentage
        {
            get { return this.userControlSelfDiagnosisRunnersContainer.OmniPercentage; }
            set { this.userControlSelfDiagnosisRunnersContainer.OmniPercentage = value; }
        }

        /// <summary>
        /// Gets or sets the directional percentage.
        /// </summary>
        /// <value>The directional percentage.</value>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Self Diagnostics")]
        public double DirectionalPercentage
        {
            get { return this.userControlSelfDiagnosisRunnersContainer.DirectionalPercentage; }
            set { this.userControlSelfDiagnosisRunnersContainer.DirectionalPercentage = value; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Updates the availability.
        /// </summary>
        private void UpdateAvailability()
        {
            // Both flags must hold. For instance, supported but without data gives false and shows
            // the fallback panel with a self-check button.
            bool selfDiagnosisAvailable = SelfDiagnosticsSupported && SelfDiagnosticsDataAvailable;
            userControlSelfDiagnosisRunnersContainer.Visible = selfDiagnosisAvailable;
            userControlDataLogNoSelfDiagnosticsData.Visible = !selfDiagnosisAvailable;

            if (selfDiagnosisAvailable)
            {
                // Both children dock to Fill over the same area, so the z-order is set as well as
                // visibility.
                userControlSelfDiagnosisRunnersContainer.BringToFront();
                userControlDataLogNoSelfDiagnosticsData.SendToBack();
            }
            else
            {
                userControlSelfDiagnosisRunnersContainer.SendToBack();
                userControlDataLogNoSelfDiagnosticsData.BringToFront();

                // Supported but without data: the panel shows the self-check button and a message
                // that a check is available. Not supported: the button is hidden and a different
                // message is shown.
                if (SelfDiagnosticsSupported)
                {
                    userControlDataLogNoSelfDiagnosticsData.SelfCheckButtonPresents = true;
                    userControlDataLogNoSelfDiagnosticsData.Message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SELF_DIAGNOSTICS_CHECK_AVAILABLE);
                }
                else
                {
                    userControlDataLogNoSelfDiagnosticsData.SelfCheckButtonPresents = false;
                    userControlDataLogNoSelfDiagnosticsData.Message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SELF_DIAGNOSTICS_NOT_SELECTED_IN_HAE);
                }

                // Reapplied each time the fallback panel is shown, so the tooltip uses
                // UITranslator's current string.
                ToolTip.SetToolTip(userControlDataLogNoSelfDiagnosticsData.SelfCheckButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.FMV_SELF_DIAGNOSTICS_BUTTON_TOOLTIP));
            }
        }

        /// <summary>
        /// Drops the values.
        /// </summary>
        private void DropValues()
        {
            // Runs after every SelfDiagnosticsDataAvailable write. With either flag false, all
            // four container percentages go to 0.0 so earlier readings are not left on screen.
            if (!SelfDiagnosticsSupported || !SelfDiagnosticsDataAvailable)
            {
                userControlSelfDiagnosisRunnersContainer.CircuitPercentage = 0.0;
                userControlSelfDiagnosisRunnersContainer.ReceiverPercentage = 0.0;
                userControlSelfDiagnosisRunnersContainer.OmniPercentage = 0.0;
                userControlSelfDiagnosisRunnersContainer.DirectionalPercentage = 0.0;
                DirectionalitySupported = false;
                // Requests a repaint so the cleared state is drawn.
                this.Invalidate();
            }
        }

        void SelfCheckAttempted(object sender, EventArgs e)
        {
            this.OnSelfCheckButtonClicked(sender, e);
        }

        private void OnSelfCheckButtonClicked(object sender, EventArgs e)
        {
            // The null check avoids invoking when nothing has subscribed. The sender passed on is
            // the fallback panel's, not this control.
            if (this.SelfCheckButtonClicked != null)
                this.SelfCheckButtonClicked.Invoke(sender, e);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Both children are transparent, docked to Fill and 400 by 400. The fallback panel starts
        /// with its self-check button present and enabled, and with placeholder message text until
        /// UpdateAvailability replaces it.
        /// </summary>
        private void InitializeComponent()
        {
            this.userControlSelfDiagnosisRunnersContainer = new UserControlSelfDiagnosisRunnersContainer();
            this.userControlDataLogNoSelfDiagnosticsData = new UserControlDataLogNoSelfDiagnosticsData();
            this.SuspendLayout();
            // 
            // userControlSelfDiagnosisRunnersContainer
            // 
            this.userControlSelfDiagnosisRunnersContainer.BackColor = System.Drawing.Color.Transparent;
            this.userControlSelfDiagnosisRunnersContainer.CircuitPercentage = 0D;
            this.userControlSelfDiagnosisRunnersContainer.CurrentSide = default(Side);
            this.userControlSelfDiagnosisRunnersContainer.DirectionalitySupported = true;
            this.userControlSelfDiagnosisRunnersContainer.DirectionalPercentage = 0D;
            this.userControlSelfDiagnosisRunnersContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userControlSelfDiagnosisRunnersContainer.Location = new System.Drawing.Point(0, 0);
            this.userControlSelfDiagnosisRunnersContainer.Name = "userControlSelfDiagnosisRunnersContainer";
            this.userControlSelfDiagnosisRunnersContainer.OmniPercentage = 0D;
            this.userControlSelfDiagnosisRunnersContainer.ReceiverPercentage = 0D;
            this.userControlSelfDiagnosisRunnersContainer.Size = new System.Drawing.Size(400, 400);
            this.userControlSelfDiagnosisRunnersContainer.TabIndex = 0;
            // 
            // userControlDataLogNoSelfDiagnosticsData
            // 
            this.userControlDataLogNoSelfDiagnosticsData.BackColor = System.Drawing.Color.Transparent;
            this.userControlDataLogNoSelfDiagnosticsData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userControlDataLogNoSelfDiagnosticsData.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.userControlDataLogNoSelfDiagnosticsData.Location = new System.Drawing.Point(0, 0);
            this.userControlDataLogNoSelfDiagnosticsData.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.userControlDataLogNoSelfDiagnosticsData.Message = "Some text to be displayed";
            this.userControlDataLogNoSelfDiagnosticsData.Name = "userControlDataLogNoSelfDiagnosticsData";
            this.userControlDataLogNoSelfDiagnosticsData.SelfCheckButtonEnabled = true;
            this.userControlDataLogNoSelfDiagnosticsData.SelfCheckButtonPresents = true;
            this.userControlDataLogNoSelfDiagnosticsData.Size = new System.Drawing.Size(400, 400);
            this.userControlDataLogNoSelfDiagnosticsData.TabIndex = 1;
            // 
            // UserControlDataLogSelfDiagnosticsRunners
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.userControlSelfDiagnosisRunnersContainer);
            this.Controls.Add(this.userControlDataLogNoSelfDiagnosticsData);
            this.DoubleBuffered = true;
            this.Name = "UserControlDataLogSelfDiagnosticsRunners";
            this.Size = new System.Drawing.Size(400, 400);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
