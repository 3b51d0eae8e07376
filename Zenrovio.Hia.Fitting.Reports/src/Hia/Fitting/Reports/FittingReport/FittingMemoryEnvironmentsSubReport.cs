/*
 * Lays out a compact two-column list 3 inches wide: each detail row shows @type in a light gray
 * 2-inch cell and @value in a 1-inch cell. Rows are grouped by @nodeID through zero-height header
 * and footer sections. The detail band may shrink and is not split across pages.
 */
using System.Drawing;
using System.ComponentModel;

using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
    internal sealed class FittingMemoryEnvironmentsSubReport : AutoSizingActiveReport
    {
        private Container components;
        private GroupHeader groupHeaderCounter;
        private GroupFooter groupFooterCounter;
        private Label labelTitle;
        private TextBox textBoxValue;
        private Shape shapeTitle;
        private Shape shapeValue;

        public FittingMemoryEnvironmentsSubReport()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FittingMemoryEnvironmentsSubReport));
            this.shapeValue = new Shape();
            this.shapeTitle = new Shape();
            this.labelTitle = new Label();
            this.textBoxValue = new TextBox();
            this.groupHeaderCounter = new GroupHeader();
            this.groupFooterCounter = new GroupFooter();
            ((ISupportInitialize)this.labelTitle).BeginInit();
            ((ISupportInitialize)this.textBoxValue).BeginInit();
            //
            // detail
            //
            this.detail.CanShrink = true;
            this.detail.Controls.AddRange(new ARControl[] {
                this.shapeValue,
                this.shapeTitle,
                this.labelTitle,
                this.textBoxValue});
            this.detail.Height = 0.13f;
            this.detail.KeepTogether = true;
            this.detail.Name = "detail";
            //
            // shapeValue
            //
            this.shapeValue.Location = (PointF)resources.GetObject("shapeValue.Location");
            this.shapeValue.Name = "shapeValue";
            this.shapeValue.Size = new SizeF(1f, 0.13f);
            //
            // shapeTitle
            //
            this.shapeTitle.BackColor = Color.LightGray;
            this.shapeTitle.Location = (PointF)resources.GetObject("shapeTitle.Location");
            this.shapeTitle.Name = "shapeTitle";
            this.shapeTitle.Size = new SizeF(2f, 0.13f);
            //
            // labelTitle
            //
            this.labelTitle.DataField = "@type";
            this.labelTitle.Font = new Font("Arial", 6f);
            this.labelTitle.HyperLink = null;
            this.labelTitle.Location = (PointF)resources.GetObject("labelTitle.Location");
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new SizeF(1.9f, 0.13f);
            this.labelTitle.Text = "";
            //
            // textBoxValue
            //
            this.textBoxValue.DataField = "@value";
            this.textBoxValue.DistinctField = null;
            this.textBoxValue.Font = new Font("Arial", 6f);
            this.textBoxValue.Location = (PointF)resources.GetObject("textBoxValue.Location");
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.OutputFormat = null;
            this.textBoxValue.Size = new SizeF(0.9f, 0.13f);
            this.textBoxValue.Text = null;
            //
            // groupHeaderCounter
            //
            this.groupHeaderCounter.DataField = "@nodeID";
            this.groupHeaderCounter.Height = 0f;
            this.groupHeaderCounter.KeepTogether = true;
            this.groupHeaderCounter.Name = "groupHeaderCounter";
            //
            // groupFooterCounter
            //
            this.groupFooterCounter.Height = 0f;
            this.groupFooterCounter.Name = "groupFooterCounter";
            //
            // FittingMemoryEnvironmentsSubReport
            //
            this.PageSettings.PaperHeight = 11.69f;
            this.PageSettings.PaperWidth = 8.27f;
            this.PrintWidth = 3f;
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterCounter);
            ((ISupportInitialize)this.labelTitle).EndInit();
            ((ISupportInitialize)this.textBoxValue).EndInit();
        }
    }
}
