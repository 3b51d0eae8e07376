/*
 * Shows self-diagnosis results for one side (left, right or none) inside the data log. Most
 * properties pass straight through to the embedded runners control. The header label shows the
 * product name in a side-dependent colour, and an info row shows the attempted count. A click on
 * the runners' self-check button is raised again as SelfCheckAttempted. SelfDiagnosticsSupported
 * must be true before DirectionalitySupported, SelfDiagnosticsDataAvailable or
 * SelfDiagnosticsAttemptedText will accept a value; until then those setters do nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.DataLogging
{
    /// <summary>
    /// User control used to display the Self Diagnosis Data.
    /// </summary>
    public sealed partial class UserControlDataLogSelfDiagnosis : UserControlDataLogBase, IUserControlDataLogLabelsManagement
    {

        #region Constructor

        /// <summary>
        /// Every handler attached here is detached one-for-one in UnHookAllListeners, so any new
        /// subscription added here needs a matching removal there.
        /// </summary>
        public UserControlDataLogSelfDiagnosis()
        {
            InitializeComponent();
            // InitializeComponent sets the runners' SelfDiagnosticsSupported and
            // SimulatedDataSource to true, and these two lines reset both to false. Because the
            // supported flag starts false, the gated setters below do nothing until a caller turns
            // support on. Setting it here also hides the info row.
            this.SelfDiagnosticsSupported = false;
            this.SimulatedDataSource = false;

            this.userControlDataLogSelfDiagnosticsRunners.SelfCheckButtonClicked += this.SelfCheckButtonClicked;

            this.labelCircuitType.MouseHover += this.label_MouseHover;
            this.labelCircuitType.MouseLeave += this.label_MouseLeave;
            this.SizeChanged += this.UserControlSizeChanged;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the components and handlers exist before
        /// Side is assigned.
        /// </summary>
        public UserControlDataLogSelfDiagnosis(Side side)
            : this()
        {
            this.Side = side;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The base update runs first, then the side goes to the runners control and the header
        /// colour is chosen. Left uses DataLogColorLeft and Right uses DataLogColorRight. Any other
        /// value, such as Side.None, falls to the default branch and gets gray.
        /// </summary>
        protected override void UpdateSideSensitiveControls()
        {
            base.UpdateSideSensitiveControls();

            this.userControlDataLogSelfDiagnosticsRunners.CurrentSide = this.Side;

            switch (this.Side)
            {
                case Side.Left:
                    this.HeaderLabelColor = ColorTheme.GetColor(ThemeColor.DataLogColorLeft);
                    break;

                case Side.Right:
                    this.HeaderLabelColor = ColorTheme.GetColor(ThemeColor.DataLogColorRight);
                    break;

                default:
                    this.HeaderLabelColor = Color.Gray;
                    break;
            }
        }

        /// <summary>
        /// Detaches exactly the four subscriptions made in the parameterless constructor.
        /// </summary>
        protected override void UnHookAllListeners()
        {
            this.userControlDataLogSelfDiagnosticsRunners.SelfCheckButtonClicked -= this.SelfCheckButtonClicked;

            this.labelCircuitType.MouseHover -= this.label_MouseHover;
            this.labelCircuitType.MouseLeave -= this.label_MouseLeave;
            this.SizeChanged -= this.UserControlSizeChanged;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Reads and writes the header label's text directly. The designer default is "Product
        /// name".
        /// </summary>
        [System.ComponentModel.Browsable(true)]
#pragma warning disable 1570
        [System.ComponentModel.Category("Data Logging")] /// <include file="..\Documentation\Xml\UserControlDataLogSelfDiagnosis.xml" path="//Props[@name='HeaderLabelText']"/>
#pragma warning restore 1570
        public string HeaderLabelText
        {
            get
            {
                return this.labelCircuitType.Text;
            }
            set
            {
                this.labelCircuitType.Text = value;
            }
        }

        /// <summary>
        /// Writes the header label's ForeColor directly. UpdateSideSensitiveControls sets this
        /// again whenever the side-sensitive controls are refreshed.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
#pragma warning disable 1570
        [System.ComponentModel.Category("Data Logging")] /// <include file="..\Documentation\Xml\UserControlDataLogSelfDiagnosis.xml" path="//Props[@name='HeaderLabelColor']"/>
#pragma warning restore 1570
        public Color HeaderLabelColor
        {
            get
            {
                return this.labelCircuitType.ForeColor;
            }
            set
            {
                this.labelCircuitType.ForeColor = value;
            }
        }

        /// <summary>
        /// Updates all of the necessary User controls.
        /// </summary>
        /// <param name="state">FittingModel state</param>
        public void Update(FittingModel state)
        {
            // In InitializeComponent the controller was given selfDiagnosisIndicatorControl both
            // as its indicator and as the control to hide if unavailable. The model state and this
            // control's Side decide what it shows.
            this.selfDiagnosisIndicatorController.UpdateControllerBySide(state, this.Side);
        }
        #endregion

        #region Self Diagnostic Data Set-Up

        /// <summary>
        /// The four percentage properties only pass values through. No range is checked here, so
        /// any double reaches the runners control.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
#pragma warning disable 1570
        [System.ComponentModel.Category("Self Diagnostics")] /// <include file="..\Documentation\Xml\UserControlDataLogSelfDiagnosis.xml" path="//Props[@name='CircuitSelfDiagnosticsPercentage']"/>
#pragma warning restore 1570
        public double CircuitSelfDiagnosticsPercentage
        {
            get
            {
                return this.userControlDataLogSelfDiagnosticsRunners.CircuitPercentage;
            }
            set
            {
                this.userControlDataLogSelfDiagnosticsRunners.CircuitPercentage = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
#pragma warning disable 1570
        [System.ComponentModel.Category("Self Diagnostics")] /// <include file="..\Documentation\Xml\UserControlDataLogSelfDiagnosis.xml" path="//Props[@name='ReceiverSelfDiagnosticsPercentage']"/>
#pragma warning restore 1570
        public double ReceiverSelfDiagnosticsPercentage
        {
            get
            {
                return this.userControlDataLogSelfDiagnosticsRunners.ReceiverPercentage;
            }
            set
            {
                this.userControlDataLogSelfDiagnosticsRunners.ReceiverPercentage = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
#pragma warning disable 1570
        [System.ComponentModel.Category("Self Diagnostics")] /// <include file="..\Documentation\Xml\UserControlDataLogSelfDiagnosis.xml" path="//Props[@name='OmniMicSelfDiagnosticsPercentage']"/>
#pragma warning restore 1570
        public double OmniMicSelfDiagnosticsPercentage
        {
            get
            {
                return this.userControlDataLogSelfDiagnosticsRunners.OmniPercentage;
            }
            set
            {
                this.userControlDataLogSelfDiagnosticsRunners.OmniPercentage = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
#pragma warning disable 1570
        [System.ComponentModel.Category("Self Diagnostics")] /// <include file="..\Documentation\Xml\UserControlDataLogSelfDiagnosis.xml" path="//Props[@name='DirMicSelfDiagnosticsPercentage']"/>
#pragma warning restore 1570
        public double DirMicSelfDiagnosticsPercentage
        {
            get
            {
                return this.userControlDataLogSelfDiagnosticsRunners.DirectionalPercentage;
            }
            set
            {
                // A value set while directionality is unsupported is dropped. For example, setting
                // 75 keeps the previous value, which is 0 if DirectionalitySupported was last set
                // to false while support was on.
                if (DirectionalitySupported)
                {
                    this.userControlDataLogSelfDiagnosticsRunners.DirectionalPercentage = value;
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
#pragma warning disable 1570
        [System.ComponentModel.Category("Self Diagnostics")] /// <include file="..\Documentation\Xml\UserControlDataLogSelfDiagnosis.xml" path="//Props[@name='SimulatedDataSource']"/>
#pragma warning restore 1570
        public bool SimulatedDataSource
        {
            get
            {
                return this.userControlDataLogSelfDiagnosticsRunners.SimulatedDataSource;
            }
            set
            {
                this.userControlDataLogSelfDiagnosticsRunners.SimulatedDataSource = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
#pragma warning disable 1570
        [System.ComponentModel.Category("Self Diagnostics")] /// <include file="..\Documentation\Xml\UserControlDataLogSelfDiagnosis.xml" path="//Props[@name='DirectionalitySupported']"/>
#pragma warning restore 1570
        [System.ComponentModel.DefaultValue(false)]
        public bool DirectionalitySupported
        {
            get
            {
                return this.userControlDataLogSelfDiagnosticsRunners.DirectionalitySupported;
            }
            set
            {
                // If self diagnostics is unsupported, the assignment is ignored and the runners
                // keep their previous flag. When turning directionality off, the percentage is
                // zeroed first so no stale directional value is left behind.
                if (this.SelfDiagnosticsSupported)
                {
                    if (!value)
                    {
                        this.userControlDataLogSelfDiagnosticsRunners.DirectionalPercentage = 0;
                    }

                    this.userControlDataLogSelfDiagnosticsRunners.DirectionalitySupported = value;
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
#pragma warning disable 1570
        [System.ComponentModel.Category("Self Diagnostics")] /// <include file="..\Documentation\Xml\UserControlDataLogSelfDiagnosis.xml" path="//Props[@name='SelfDiagnosticsSupported']"/>
#pragma warning restore 1570
        [System.ComponentModel.DefaultValue(false)]
        public bool SelfDiagnosticsSupported
        {
            get
            {
                return this.userControlDataLogSelfDiagnosticsRunners.SelfDiagnosticsSupported;
            }
            set
            {
                // Any assignment, true or false, hides the info row. It is shown again only when
                // SelfDiagnosticsDataAvailable actually changes to true. If data availability was
                // already true, reassigning it with the same value leaves the row hidden.
                this.userControlDataLogSelfDiagnosticsRunners.SelfDiagnosticsSupported = value;
                doubleBufferedTableLayoutPanelInfo.Visible = false;
            }
        }

        [System.ComponentModel.Browsable(true)]
#pragma warning disable 1570
        [System.ComponentModel.Category("Self Diagnostics")] /// <include file="..\Documentation\Xml\UserControlDataLogSelfDiagnosis.xml" path="//Props[@name='SelfDiagnosticsDataAvailable']"/>
#pragma warning restore 1570
        [System.ComponentModel.DefaultValue(false)]
        public bool SelfDiagnosticsDataAvailable
        {
            get
            {
                return this.userControlDataLogSelfDiagnosticsRunners.SelfDiagnosticsDataAvailable;
            }
            set
            {
                // This acts only when self diagnostics is supported and the value differs from the
                // runners' current value. The info row's visibility then follows the new value.
                if (SelfDiagnosticsSupported && this.userControlDataLogSelfDiagnosticsRunners.SelfDiagnosticsDataAvailable != value)
                {
                    this.userControlDataLogSelfDiagnosticsRunners.SelfDiagnosticsDataAvailable = value;
                    doubleBufferedTableLayoutPanelInfo.Visible = value;
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
#pragma warning disable 1570
        [System.ComponentModel.Category("Self Diagnostics")] /// <include file="..\Documentation\Xml\UserControlDataLogSelfDiagnosis.xml" path="//Props[@name='SelfDiagnosticsAttemptedText']"/>
#pragma warning restore 1570
        public string SelfDiagnosticsAttemptedText
        {
            get
            {
                return this.labelDiagnosticsAttemptedValue.Text;
            }
            set
            {
                // The text is kept unless self diagnostics is both supported and has data
                // available, so early assignments are lost rather than queued. The designer
                // default is "0".
                if (this.SelfDiagnosticsSupported && this.SelfDiagnosticsDataAvailable)
                {
                    this.labelDiagnosticsAttemptedValue.Text = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// This is a public delegate field rather than an event. It is raised by
        /// OnSelfCheckAttempted with the sender that the runners control passed, not with this
        /// control.
        /// </summary>
        public EventHandler SelfCheckAttempted;

        #region Helper Functions

        /// <summary>
        /// Forwards the runners' SelfCheckButtonClicked notification unchanged.
        /// </summary>
        void SelfCheckButtonClicked(object sender, EventArgs e)
        {
            this.OnSelfCheckAttempted(sender, e);
        }

        void OnSelfCheckAttempted(object sender, EventArgs e)
        {
            // With no subscriber the field is null, and the check avoids invoking a null delegate.
            if (SelfCheckAttempted != null)
            {
                SelfCheckAttempted(sender, e);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// It is attached in the constructor and detached in UnHookAllListeners, but its body is
        /// empty, so a size change does no extra work here.
        /// </summary>
        void UserControlSizeChanged(object sender, EventArgs e)
        {
        }


        #endregion
    }
}
