/*
 * Formats one ear's header section in a fitting report: it builds the captions and data-bound text
 * boxes, fills the captions with translated text, and decides on each detail Format event which
 * captions show. The side given to the constructor picks the one ear caption to show, and the
 * serial and firmware captions show only when their bound text is not blank. The private
 * constructor builds the controls before the public one stores the side and calls Localize.
 */
using System;
using InspireStringEnums;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
    /// <summary>
    /// Summary description for FittingReportHeader.
    /// </summary>
    internal class FittingReportHeader : AutoSizingActiveReport, ILocalize
    {
        // ReSharper disable once UnusedField.Compiler
        private System.ComponentModel.Container components;

        /// <summary>
        /// Fixed at construction; detail_Format reads it on every pass to choose which ear label is
        /// visible.
        /// </summary>
        private Audiology.Side _side;

        // ReSharper disable once UnusedMember.Local
        private FittingReportHeader()
        {
            // Builds the controls so that Localize can set their text once the side is stored.
            InitializeComponent();
        }

        /// <summary>
        /// The only constructor callers can use; the private one exists so the controls are always
        /// built first.
        /// </summary>
        public FittingReportHeader(Audiology.Side side)
            : this()
        {
            _side = side;
            // Runs after the side is stored; it only fills label text and does not touch
            // visibility.
            Localize(this);
        }

        // ReSharper disable once UnusedParameter.Local

        public void Localize(DataDynamics.ActiveReports.ActiveReport target)
        {
            // Sets only the four captions, which start as empty strings; the text boxes take their
            // values from their data fields, so nothing here reads the record.
            lblLeftEar.Text = Audiology.AudiologyTranslator.GetString(AudiologyStringKeys.Left);
            lblRightEar.Text = Audiology.AudiologyTranslator.GetString(AudiologyStringKeys.Right);
            lblSerial.Text = Audiology.AudiologyTranslator.GetString(AudiologyStringKeys.HiaReportOrder);
            labelFirmware.Text = Audiology.AudiologyTranslator.GetString(AudiologyStringKeys.HiaReportFirmwareVersion);
        }

        /// <summary>
        /// Shows at most one ear label. Left and Right each show one label, and any other side
        /// value hides both.
        /// </summary>
        private void SetReportColors()
        {
            // Both ear captions sit at left 4 and almost the same top, so showing only one keeps
            // the two from printing over each other.
            switch (_side)
            {
                case Audiology.Side.Right:
                    lblLeftEar.Visible = false;
                    lblRightEar.Visible = true;
                    break;

                case Audiology.Side.Left:
                    lblLeftEar.Visible = true;
                    lblRightEar.Visible = false;
                    break;

                default:
                    lblLeftEar.Visible = false;
                    lblRightEar.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Visibility is recomputed for every detail pass, so a label hidden for one record can
        /// show again for the next.
        /// </summary>
        private void detail_Format(object sender, EventArgs e)
        {
            // turn off/on header labels
            SetReportColors();

            // A blank or whitespace-only firmware value also hides its caption, so no label
            // appears without a value.
            labelFirmware.Visible = !ReportTools.StringIsNullOrEmptySpaces(txtFirmware.Text);
            // The same rule applies to the serial caption, which shares its row with the firmware
            // field.
            lblSerial.Visible = !ReportTools.StringIsNullOrEmptySpaces(txtSerial.Text);
        }

        /// <summary>
        /// The null check lets Dispose run even when no container was ever created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base call runs whether or not disposing is true.
            base.Dispose(disposing);
        }

        #region ActiveReport Designer generated code

        /// <summary>
        /// Places all seven controls in the single detail section, binds three text boxes to data
        /// fields, and hooks detail_Format, which is where the captions' visibility is set.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.Resources.ResourceManager(typeof(FittingReportHeader));
            this.lblRightEar = new DataDynamics.ActiveReports.Label();
            this.lblLeftEar = new DataDynamics.ActiveReports.Label();
            this.lblSerial = new DataDynamics.ActiveReports.Label();
            this.txtInstrument = new DataDynamics.ActiveReports.TextBox();
            this.txtSerial = new DataDynamics.ActiveReports.TextBox();
            this.labelFirmware = new DataDynamics.ActiveReports.Label();
            this.txtFirmware = new DataDynamics.ActiveReports.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.lblRightEar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLeftEar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSerial)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtInstrument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSerial)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelFirmware)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFirmware)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            //
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.lblRightEar,
            this.lblLeftEar,
            this.lblSerial,
            this.txtInstrument,
            this.txtSerial,
            this.labelFirmware,
            this.txtFirmware});
            this.detail.Height = 0.7F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // lblRightEar
            // 
            this.lblRightEar.Height = 0.15F;
            this.lblRightEar.HyperLink = null;
            this.lblRightEar.Left = 4F;
            this.lblRightEar.MultiLine = false;
            this.lblRightEar.Name = "lblRightEar";
            this.lblRightEar.Style = "color: White; font-size: 8pt; font-weight: bold; white-space: nowrap";
            this.lblRightEar.Text = "";
            this.lblRightEar.Top = 0.05208333F;
            this.lblRightEar.Width = 1F;
            // 
            // lblLeftEar
            // 
            this.lblLeftEar.Height = 0.15F;
            this.lblLeftEar.HyperLink = null;
            this.lblLeftEar.Left = 4F;
            this.lblLeftEar.MultiLine = false;
            this.lblLeftEar.Name = "lblLeftEar";
            this.lblLeftEar.Style = "color: White; font-size: 8pt; font-weight: bold; white-space: nowrap";
            this.lblLeftEar.Text = "";
            this.lblLeftEar.Top = 0.05F;
            this.lblLeftEar.Width = 1F;
            // 
            // lblSerial
            // 
            this.lblSerial.Height = 0.15F;
            this.lblSerial.HyperLink = null;
            this.lblSerial.Left = 4F;
            this.lblSerial.MultiLine = false;
            this.lblSerial.Name = "lblSerial";
            this.lblSerial.Style = "color: White; font-size: 8pt; font-weight: bold; white-space: nowrap";
            this.lblSerial.Text = "";
            this.lblSerial.Top = 0.1979167F;
            this.lblSerial.Width = 1F;
            // 
            // txtInstrument
            // 
            this.txtInstrument.CanGrow = false;
            this.txtInstrument.DataField = "@haInstrumentModel";
            this.txtInstrument.Height = 0.15F;
            this.txtInstrument.Left = 5F;
            this.txtInstrument.MultiLine = false;
            this.txtInstrument.Name = "txtInstrument";
            this.txtInstrument.Style = "color: White; font-size: 8.25pt; white-space: nowrap";
            this.txtInstrument.Text = null;
            this.txtInstrument.Top = 0.05208333F;
            this.txtInstrument.Width = 2F;
            // 
            // txtSerial
            // 
            this.txtSerial.CanGrow = false;
            this.txtSerial.DataField = "@haInstrumentSerialNumber";
            this.txtSerial.Height = 0.15F;
            this.txtSerial.Left = 5F;
            this.txtSerial.MultiLine = false;
            this.txtSerial.Name = "txtSerial";
            this.txtSerial.Style = "color: White; font-size: 8.25pt; white-space: nowrap";
            this.txtSerial.Text = null;
            this.txtSerial.Top = 0.1979167F;
            this.txtSerial.Width = 1.15F;
            // 
            // labelFirmware
            // 
            this.labelFirmware.Height = 0.15F;
            this.labelFirmware.HyperLink = null;
            this.labelFirmware.Left = 6.15F;
            this.labelFirmware.MultiLine = false;
            this.labelFirmware.Name = "labelFirmware";
            this.labelFirmware.Style = "color: White; font-size: 8pt; font-weight: bold; white-space: nowrap";
            this.labelFirmware.Text = "";
            this.labelFirmware.Top = 0.2F;
            this.labelFirmware.Width = 0.35F;
            // 
            // txtFirmware
            // 
            this.txtFirmware.DataField = "@firmware";
            this.txtFirmware.Height = 0.15F;
            this.txtFirmware.Left = 6.5F;
            this.txtFirmware.MultiLine = false;
            this.txtFirmware.Name = "txtFirmware";
            this.txtFirmware.Style = "color: White; font-size: 8.25pt; white-space: nowrap";
            this.txtFirmware.Text = null;
            this.txtFirmware.Top = 0.2F;
            this.txtFirmware.Width = 0.55F;
            // 
            // FittingReportHeader
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.detail);
            ((System.ComponentModel.ISupportInitialize)(this.lblRightEar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLeftEar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSerial)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtInstrument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSerial)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelFirmware)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFirmware)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion ActiveReport Designer generated code

        /// <summary>
        /// These are assigned only in InitializeComponent, so Localize and detail_Format depend on
        /// it having run first.
        /// </summary>
        private DataDynamics.ActiveReports.Label lblLeftEar;
        private DataDynamics.ActiveReports.Label lblRightEar;
        private DataDynamics.ActiveReports.Label lblSerial;
        private DataDynamics.ActiveReports.TextBox txtInstrument;
        private DataDynamics.ActiveReports.TextBox txtSerial;
        private DataDynamics.ActiveReports.Label labelFirmware;
        private DataDynamics.ActiveReports.TextBox txtFirmware;
    }
}
