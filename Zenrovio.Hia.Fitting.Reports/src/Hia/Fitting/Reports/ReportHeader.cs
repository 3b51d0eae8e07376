/*
 * Defines the header subreport drawn at the top of generated reports: a gradient background, a
 * logo, ear icons, and patient and session fields bound to the report's XML data. The
 * three-argument constructor runs InitializeComponent first; then InitResources loads the images
 * and Localize sets text and visibility for the report type. At print time the group header's
 * Format event places the ear icons by side, and the detail's Format event hides a birth date that
 * does not parse or equals today.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

using DataDynamics.ActiveReports;

using InspireStringEnums;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.Utils;

namespace Zenrovio.Hia.Fitting.Reports
{
    [System.Reflection.Obfuscation(Exclude = true)]
    internal sealed class ReportHeader : AutoSizingActiveReport
    {
        /// <summary>
        /// FittingReport is the default when the parameterless constructor is used, which also
        /// leaves every picture unloaded because only the three-argument constructor calls
        /// InitResources.
        /// </summary>
        private Report _report = Report.FittingReport;
        private Side _side;
        private Image _reportHeaderImage;

        #region Designer Support
        private Container components = null;

        private GroupHeader groupHeader;
        private Picture imgHeaderBack;
        private Picture imgLeftEar;
        private Picture imgLogo;
        private Picture imgRightEar;
        private GroupFooter groupFooter;
        private Label lblDataOfBirth;
        private Label lblPatientName;
        private Label lblReportFor;
        private TextBox txtBoxPatientBirthDate;
        private Label labelSession;
        private TextBox textBoxSession;

        #endregion

        public ReportHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() creates the designer controls before InitResources and Localize touch
        /// them; without it those fields would still be null.
        /// </summary>
        public ReportHeader(Side side, Report report, Image image) : this()
        {
            _report = report;

            _side = side;

            _reportHeaderImage = image;

            InitResources();

            Localize(this);
        }

        public void Localize(ActiveReport target)
        {
            // Report types outside these three cases keep the designer's "Report for:" text and
            // the session fields' current visibility.
            switch (_report)
            {
                case Report.FittingReport:
                    lblReportFor.Text = string.Empty;
                    labelSession.Visible = true;
                    textBoxSession.Visible = true;
                    break;
                case Report.DataLogReport:
                    lblReportFor.Text = AudiologyTranslator.GetString(AudiologyStringKeys.CustomerReport);
                    labelSession.Visible = false;
                    textBoxSession.Visible = false;
                    break;
                case Report.VerificationReport:
                    lblReportFor.Text = AudiologyTranslator.GetString(AudiologyStringKeys.VerificationReport);
                    labelSession.Visible = true;
                    textBoxSession.Visible = true;
                    break;
            }

            // The date-of-birth caption is blanked for every report type, and the session caption
            // is replaced even when it is hidden.
            lblDataOfBirth.Text = string.Empty;
            labelSession.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Inspire);
        }

        private void InitResources()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Ear icons come from embedded PNG resources; a name not found makes
            // GetManifestResourceStream return null.
            imgRightEar.Image = Image.FromStream(assembly.GetManifestResourceStream("Zenrovio.Hia.Fitting.Reports.Resources.Images.report_RL_RT.png"));
            imgLeftEar.Image = Image.FromStream(assembly.GetManifestResourceStream("Zenrovio.Hia.Fitting.Reports.Resources.Images.report_RL_LT.png"));

            Color manufacturerColor = ManufacturersUtils.GetManufacturerColor();
            // The background is rendered to the picture's own width and height, with the
            // manufacturer colour for both gradient colours and a grey as the third colour
            // argument.
            imgHeaderBack.Image = DrawingUtils.DrawTopRoundedGradientRectangle(imgHeaderBack.Width, imgHeaderBack.Height, manufacturerColor, manufacturerColor, Color.FromArgb(255, 153, 153, 153), 120, 6f);

            // A caller-supplied header image replaces the manufacturer logo.
            if (_reportHeaderImage != null)
            {
                imgLogo.Image = _reportHeaderImage;
            }
            else
            {
                imgLogo.Image = ManufacturersUtils.GetManufacturerLogo();
            }
        }

        private void SetBitmaps()
        {
            // With PrintWidth 7.5, binaural places the right icon at x 6.5 and the left at 7.0,
            // each 0.4 wide; a single side uses x 7.0, and any side other than Binaural or Left is
            // drawn as right.
            switch (_side)
            {
                case Side.Binaural:
                    imgLeftEar.Visible = true;
                    imgRightEar.Visible = true;
                    imgRightEar.Location = new PointF(PrintWidth - 1f, 0.1f);
                    imgLeftEar.Location = new PointF(PrintWidth - 0.5f, 0.1f);
                    break;
                case Side.Left:
                    imgLeftEar.Visible = true;
                    imgRightEar.Visible = false;
                    imgLeftEar.Location = new PointF(PrintWidth - 0.5f, 0.1f);
                    break;
                default:
                    imgLeftEar.Visible = false;
                    imgRightEar.Visible = true;
                    imgRightEar.Location = new PointF(PrintWidth - 0.5f, 0.1f);
                    break;
            }
        }

        #region Event Handlers
        private void groupHeader_Format(object sender, EventArgs e)
        {
            // Runs each time the header band formats, so the icon layout is applied to every
            // printed group.
            SetBitmaps();
        }

        private void detail_Format(object sender, EventArgs e)
        {
            txtBoxPatientBirthDate.Visible = false;
            DateTime patientBirthday;
            // A failed parse leaves MinValue, so empty or unparseable text hides the field, as
            // does a date equal to today; for example an empty string gives MinValue and the date
            // stays hidden.
            DateTime.TryParse(txtBoxPatientBirthDate.Text, out patientBirthday);
            txtBoxPatientBirthDate.Visible = patientBirthday != DateTime.MinValue && patientBirthday != DateTime.Today;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Report Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportHeader));
            this.lblDataOfBirth = new DataDynamics.ActiveReports.Label();
            this.lblPatientName = new DataDynamics.ActiveReports.Label();
            this.lblReportFor = new DataDynamics.ActiveReports.Label();
            this.txtBoxPatientBirthDate = new DataDynamics.ActiveReports.TextBox();
            this.labelSession = new DataDynamics.ActiveReports.Label();
            this.textBoxSession = new DataDynamics.ActiveReports.TextBox();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.imgHeaderBack = new DataDynamics.ActiveReports.Picture();
            this.imgLeftEar = new DataDynamics.ActiveReports.Picture();
            this.imgLogo = new DataDynamics.ActiveReports.Picture();
            this.imgRightEar = new DataDynamics.ActiveReports.Picture();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.lblDataOfBirth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPatientName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblReportFor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBoxPatientBirthDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelSession)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxSession)).BeginInit();
            // 
            // detail
            // 
            this.detail.CanGrow = false;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.lblDataOfBirth,
            this.lblPatientName,
            this.lblReportFor,
            this.txtBoxPatientBirthDate,
            this.labelSession,
            this.textBoxSession});
            this.detail.Height = 0.7F;
            this.detail.KeepTogether = true;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // lblDataOfBirth
            // 
            this.lblDataOfBirth.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblDataOfBirth.ForeColor = System.Drawing.Color.White;
            this.lblDataOfBirth.HyperLink = null;
            this.lblDataOfBirth.Location = ((System.Drawing.PointF)(resources.GetObject("lblDataOfBirth.Location")));
            this.lblDataOfBirth.MultiLine = false;
            this.lblDataOfBirth.Name = "lblDataOfBirth";
            this.lblDataOfBirth.Size = new System.Drawing.SizeF(1.25F, 0.15F);
            this.lblDataOfBirth.Text = "Data of Birth:";
            this.lblDataOfBirth.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
            this.lblDataOfBirth.WordWrap = false;
            // 
            // lblPatientName
            // 
            this.lblPatientName.DataField = "ns:patientData/@patientName";
            this.lblPatientName.Font = new System.Drawing.Font("Arial", 8F);
            this.lblPatientName.ForeColor = System.Drawing.Color.White;
            this.lblPatientName.HyperLink = null;
            this.lblPatientName.Location = ((System.Drawing.PointF)(resources.GetObject("lblPatientName.Location")));
            this.lblPatientName.Name = "lblPatientName";
            this.lblPatientName.Size = new System.Drawing.SizeF(1.3F, 0.3F);
            this.lblPatientName.Text = "";
            // 
            // lblReportFor
            // 
            this.lblReportFor.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblReportFor.ForeColor = System.Drawing.Color.White;
            this.lblReportFor.HyperLink = null;
            this.lblReportFor.Location = ((System.Drawing.PointF)(resources.GetObject("lblReportFor.Location")));
            this.lblReportFor.MultiLine = false;
            this.lblReportFor.Name = "lblReportFor";
            this.lblReportFor.Size = new System.Drawing.SizeF(1.25F, 0.15F);
            this.lblReportFor.Text = "Report for:";
            this.lblReportFor.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
            this.lblReportFor.WordWrap = false;
            // 
            // txtBoxPatientBirthDate
            // 
            this.txtBoxPatientBirthDate.CanGrow = false;
            this.txtBoxPatientBirthDate.DataField = "ns:patientData/@patientBirthDate";
            this.txtBoxPatientBirthDate.DistinctField = null;
            this.txtBoxPatientBirthDate.Font = new System.Drawing.Font("Arial", 8F);
            this.txtBoxPatientBirthDate.ForeColor = System.Drawing.Color.White;
            this.txtBoxPatientBirthDate.Location = ((System.Drawing.PointF)(resources.GetObject("txtBoxPatientBirthDate.Location")));
            this.txtBoxPatientBirthDate.MultiLine = false;
            this.txtBoxPatientBirthDate.Name = "txtBoxPatientBirthDate";
            this.txtBoxPatientBirthDate.OutputFormat = null;
            this.txtBoxPatientBirthDate.Size = new System.Drawing.SizeF(1.3F, 0.15F);
            this.txtBoxPatientBirthDate.Text = null;
            this.txtBoxPatientBirthDate.WordWrap = false;
            // 
            // labelSession
            // 
            this.labelSession.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.labelSession.ForeColor = System.Drawing.Color.White;
            this.labelSession.HyperLink = null;
            this.labelSession.Location = ((System.Drawing.PointF)(resources.GetObject("labelSession.Location")));
            this.labelSession.MultiLine = false;
            this.labelSession.Name = "labelSession";
            this.labelSession.Size = new System.Drawing.SizeF(1F, 0.15F);
            this.labelSession.Text = "Inspire:";
            this.labelSession.WordWrap = false;
            // 
            // textBoxSession
            // 
            this.textBoxSession.CanGrow = false;
            this.textBoxSession.DataField = "ns:sessionDate";
            this.textBoxSession.DistinctField = null;
            this.textBoxSession.Font = new System.Drawing.Font("Arial", 8F);
            this.textBoxSession.ForeColor = System.Drawing.Color.White;
            this.textBoxSession.Location = ((System.Drawing.PointF)(resources.GetObject("textBoxSession.Location")));
            this.textBoxSession.Name = "textBoxSession";
            this.textBoxSession.OutputFormat = null;
            this.textBoxSession.Size = new System.Drawing.SizeF(1F, 0.15F);
            this.textBoxSession.Text = "textBox1";
            this.textBoxSession.WordWrap = false;
            // 
            // groupHeader
            // 
            this.groupHeader.CanGrow = false;
            this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.imgHeaderBack,
            this.imgLeftEar,
            this.imgLogo,
            this.imgRightEar});
            this.groupHeader.Height = 0.7F;
            this.groupHeader.KeepTogether = true;
            this.groupHeader.Name = "groupHeader";
            this.groupHeader.UnderlayNext = true;
            this.groupHeader.Format += new System.EventHandler(this.groupHeader_Format);
            // 
            // imgHeaderBack
            // 
            this.imgHeaderBack.Image = null;
            this.imgHeaderBack.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.imgHeaderBack.LineWeight = 0F;
            this.imgHeaderBack.Location = ((System.Drawing.PointF)(resources.GetObject("imgHeaderBack.Location")));
            this.imgHeaderBack.Name = "imgHeaderBack";
            this.imgHeaderBack.Size = new System.Drawing.SizeF(7.5F, 0.7F);
            // 
            // imgLeftEar
            // 
            this.imgLeftEar.Image = null;
            this.imgLeftEar.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.imgLeftEar.LineWeight = 0F;
            this.imgLeftEar.Location = ((System.Drawing.PointF)(resources.GetObject("imgLeftEar.Location")));
            this.imgLeftEar.Name = "imgLeftEar";
            this.imgLeftEar.Size = new System.Drawing.SizeF(0.4F, 0.4F);
            this.imgLeftEar.SizeMode = DataDynamics.ActiveReports.SizeModes.Zoom;
            // 
            // imgLogo
            // 
            this.imgLogo.Image = null;
            this.imgLogo.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.imgLogo.LineWeight = 0F;
            this.imgLogo.Location = ((System.Drawing.PointF)(resources.GetObject("imgLogo.Location")));
            this.imgLogo.Name = "imgLogo";
            this.imgLogo.Size = new System.Drawing.SizeF(1.2F, 0.5F);
            this.imgLogo.SizeMode = DataDynamics.ActiveReports.SizeModes.Zoom;
            // 
            // imgRightEar
            // 
            this.imgRightEar.Image = null;
            this.imgRightEar.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.imgRightEar.LineWeight = 0F;
            this.imgRightEar.Location = ((System.Drawing.PointF)(resources.GetObject("imgRightEar.Location")));
            this.imgRightEar.Name = "imgRightEar";
            this.imgRightEar.Size = new System.Drawing.SizeF(0.4F, 0.4F);
            this.imgRightEar.SizeMode = DataDynamics.ActiveReports.SizeModes.Zoom;
            // 
            // groupFooter
            // 
            this.groupFooter.Height = 0.05F;
            this.groupFooter.Name = "groupFooter";
            // 
            // ReportHeader
            // 
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter);
            ((System.ComponentModel.ISupportInitialize)(this.lblDataOfBirth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblPatientName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblReportFor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBoxPatientBirthDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelSession)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxSession)).EndInit();
        }
        #endregion
    }
}
