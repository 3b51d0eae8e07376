/*
 * Draws a rounded, colored frame around a localized header and an AverageInput subreport. The
 * constructor builds the controls, translates the header and sets the frame color. Each time the
 * detail section is formatted, it reapplies that color and attaches a new AverageInput subreport
 * fed from this report's data source.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    public class AverageInputShape : AutoSizingActiveReport, ILocalize
    {
        private System.Drawing.Color _haInstrumentColor;
        private DataDynamics.ActiveReports.SubReport subReportAverageInput;
        private DataDynamics.ActiveReports.Shape shapeAverageInput;
        private DataDynamics.ActiveReports.Label lblHeaderAverageInput;

        public AverageInputShape(System.Drawing.Color haInstrumentColor)
        {
            this.InitializeComponent();
            // Localize needs InitializeComponent to have run first, because it writes to the label
            // that method creates.
            Localize(this);
            this._haInstrumentColor = haInstrumentColor;
            this.shapeAverageInput.LineColor = this._haInstrumentColor;
        }

        private void detail_Format(object sender, System.EventArgs e)
        {
            this.shapeAverageInput.LineColor = this._haInstrumentColor;
            // A new AverageInput is built on every format pass, and it shares this report's
            // DataSource instead of holding a copy.
            this.subReportAverageInput.Report = new AverageInput(this._haInstrumentColor);
            this.subReportAverageInput.Report.DataSource = this.DataSource;
        }

        public void Localize(DataDynamics.ActiveReports.ActiveReport target)
        {
            this.lblHeaderAverageInput.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.AverageInputLabel);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.shapeAverageInput = new DataDynamics.ActiveReports.Shape();
            this.lblHeaderAverageInput = new DataDynamics.ActiveReports.Label();
            this.subReportAverageInput = new DataDynamics.ActiveReports.SubReport();
            ((System.ComponentModel.ISupportInitialize)(this.lblHeaderAverageInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeAverageInput,
            this.lblHeaderAverageInput,
            this.subReportAverageInput});
            this.detail.Height = 1.5F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shapeAverageInput
            // 
            this.shapeAverageInput.BackColor = System.Drawing.Color.WhiteSmoke;
            this.shapeAverageInput.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeAverageInput.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAverageInput.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeAverageInput.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAverageInput.Border.RightColor = System.Drawing.Color.Black;
            this.shapeAverageInput.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAverageInput.Border.TopColor = System.Drawing.Color.Black;
            this.shapeAverageInput.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAverageInput.Height = 1.5F;
            this.shapeAverageInput.Left = 0F;
            this.shapeAverageInput.LineWeight = 3F;
            this.shapeAverageInput.Name = "shapeAverageInput";
            this.shapeAverageInput.RoundingRadius = 25F;
            this.shapeAverageInput.Style = DataDynamics.ActiveReports.ShapeType.RoundRect;
            this.shapeAverageInput.Top = 0F;
            this.shapeAverageInput.Width = 2.9F;
            // 
            // lblHeaderAverageInput
            // 
            this.lblHeaderAverageInput.Border.BottomColor = System.Drawing.Color.Black;
            this.lblHeaderAverageInput.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblHeaderAverageInput.Border.LeftColor = System.Drawing.Color.Black;
            this.lblHeaderAverageInput.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblHeaderAverageInput.Border.RightColor = System.Drawing.Color.Black;
            this.lblHeaderAverageInput.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblHeaderAverageInput.Border.TopColor = System.Drawing.Color.Black;
            this.lblHeaderAverageInput.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblHeaderAverageInput.Height = 0.1875F;
            this.lblHeaderAverageInput.HyperLink = null;
            this.lblHeaderAverageInput.Left = 0.1F;
            this.lblHeaderAverageInput.Name = "lblHeaderAverageInput";
            this.lblHeaderAverageInput.Style = "text-align: left; font-weight: bold; font-size: 11pt; vertical-align: middle; ";
            this.lblHeaderAverageInput.Text = "Average Input (dB SPL)";
            this.lblHeaderAverageInput.Top = 0.05F;
            this.lblHeaderAverageInput.Width = 2.625F;
            // 
            // subReportAverageInput
            // 
            this.subReportAverageInput.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportAverageInput.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAverageInput.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportAverageInput.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAverageInput.Border.RightColor = System.Drawing.Color.Black;
            this.subReportAverageInput.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAverageInput.Border.TopColor = System.Drawing.Color.Black;
            this.subReportAverageInput.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAverageInput.CanGrow = false;
            this.subReportAverageInput.CanShrink = false;
            this.subReportAverageInput.CloseBorder = false;
            this.subReportAverageInput.Height = 1F;
            this.subReportAverageInput.Left = 0.05F;
            this.subReportAverageInput.Name = "subReportAverageInput";
            this.subReportAverageInput.Report = null;
            this.subReportAverageInput.Top = 0.27F;
            this.subReportAverageInput.Width = 2.8F;
            // 
            // AverageInputShape
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 2.9F;
            this.Sections.Add(this.detail);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblHeaderAverageInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
