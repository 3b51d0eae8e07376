/*
 * Renders a two-channel adjustment table as an ActiveReports sub-report: a gray header row with
 * translated titles, then one detail row per record showing its @name and the Value of its
 * channelAdjustment elements with ID 0 and 1. Construction builds the layout first, then localizes
 * the header labels.
 */
using Zenrovio.Hia.Audiology;
using InspireStringEnums;
using DataDynamics.ActiveReports;
using System.ComponentModel;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
    [global::System.Reflection.Obfuscation(Exclude = true)]
    /// <summary>
    /// I2C 2 Channel SubReport
    /// </summary>
    internal class Fitting2ChannelSubReport : AutoSizingActiveReport, ILocalize
    {
        public Fitting2ChannelSubReport()
        {
            // InitializeComponent must run first because it creates the label fields that Localize
            // writes to, replacing their designer English texts.
            InitializeComponent();
            Localize(this);
        }

        public void Localize(ActiveReport target)
        {
            this.lblChannelAdjustment.Text = AudiologyTranslator.GetString(AudiologyStringKeys.str2_9FB263E4_dc06_421e_849f_C9A184114D95); 
            this.lblCh1.Text = AudiologyTranslator.GetString(AudiologyStringKeys.str2_f186684d_86bd_4df1_9e86_458957e95a02);
            this.lblCh2.Text = AudiologyTranslator.GetString(AudiologyStringKeys.str2_c8b1fd28_8d97_4e61_a1bd_4175d424c1d2);
        }
        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region ActiveReports Designer generated code
        private Container components = null;
        private Shape shape2;
        private TextBox txtName;
        private TextBox txtCh1;
        private TextBox txtCh2;
        private Line line3;
        private Line line4;
        private GroupHeader groupHeader;
        private Shape shape1;
        private Label lblChannelAdjustment;
        private Label lblCh1;
        private Label lblCh2;
        private Line line1;
        private Line line2;
        private GroupFooter groupFooter;
        private GroupHeader groupHeaderCounter;
        private GroupFooter groupFooterCounter;
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Fitting2ChannelSubReport));
            this.shape2 = new DataDynamics.ActiveReports.Shape();
            this.txtName = new DataDynamics.ActiveReports.TextBox();
            this.txtCh1 = new DataDynamics.ActiveReports.TextBox();
            this.txtCh2 = new DataDynamics.ActiveReports.TextBox();
            this.line3 = new DataDynamics.ActiveReports.Line();
            this.line4 = new DataDynamics.ActiveReports.Line();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.shape1 = new DataDynamics.ActiveReports.Shape();
            this.lblChannelAdjustment = new DataDynamics.ActiveReports.Label();
            this.lblCh1 = new DataDynamics.ActiveReports.Label();
            this.lblCh2 = new DataDynamics.ActiveReports.Label();
            this.line1 = new DataDynamics.ActiveReports.Line();
            this.line2 = new DataDynamics.ActiveReports.Line();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            this.groupHeaderCounter = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooterCounter = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.txtName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCh1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCh2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblChannelAdjustment)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblCh1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblCh2)).BeginInit();
            // 
            // detail
            // 
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shape2,
            this.txtName,
            this.txtCh1,
            this.txtCh2,
            this.line3,
            this.line4});
            this.detail.Height = 0.13F;
            this.detail.KeepTogether = true;
            this.detail.Name = "detail";
            // 
            // shape2
            // 
            this.shape2.Location = ((System.Drawing.PointF)(resources.GetObject("shape2.Location")));
            this.shape2.Name = "shape2";
            this.shape2.Size = new System.Drawing.SizeF(4.5F, 0.13F);
            // 
            // txtName
            // 
            this.txtName.DataField = "@name";
            this.txtName.DistinctField = null;
            this.txtName.Font = new System.Drawing.Font("Arial", 6F);
            this.txtName.Location = ((System.Drawing.PointF)(resources.GetObject("txtName.Location")));
            this.txtName.Name = "txtName";
            this.txtName.OutputFormat = null;
            this.txtName.Size = new System.Drawing.SizeF(1.4375F, 0.13F);
            this.txtName.Text = null;
            // 
            // txtCh1
            // 
            this.txtCh1.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtCh1.DataField = "ns:channelAdjustment[@ID = \"0\"]/@Value";
            this.txtCh1.DistinctField = null;
            this.txtCh1.Font = new System.Drawing.Font("Arial", 6F);
            this.txtCh1.Location = ((System.Drawing.PointF)(resources.GetObject("txtCh1.Location")));
            this.txtCh1.Name = "txtCh1";
            this.txtCh1.OutputFormat = null;
            this.txtCh1.Size = new System.Drawing.SizeF(1.5F, 0.13F);
            this.txtCh1.Text = null;
            // 
            // txtCh2
            // 
            this.txtCh2.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtCh2.DataField = "ns:channelAdjustment[@ID = \"1\"]/@Value";
            this.txtCh2.DistinctField = null;
            this.txtCh2.Font = new System.Drawing.Font("Arial", 6F);
            this.txtCh2.Location = ((System.Drawing.PointF)(resources.GetObject("txtCh2.Location")));
            this.txtCh2.Name = "txtCh2";
            this.txtCh2.OutputFormat = null;
            this.txtCh2.Size = new System.Drawing.SizeF(1.5F, 0.13F);
            this.txtCh2.Text = null;
            // 
            // line3
            // 
            this.line3.LineWeight = 1F;
            this.line3.Name = "line3";
            this.line3.X1 = 1.5F;
            this.line3.X2 = 1.5F;
            this.line3.Y1 = 0.13F;
            this.line3.Y2 = 0F;
            // 
            // line4
            // 
            this.line4.LineWeight = 1F;
            this.line4.Name = "line4";
            this.line4.X1 = 3F;
            this.line4.X2 = 3F;
            this.line4.Y1 = 0.13F;
            this.line4.Y2 = 0F;
            // 
            // groupHeader
            // 
            this.groupHeader.CanGrow = false;
            this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shape1,
            this.lblChannelAdjustment,
            this.lblCh1,
            this.lblCh2,
            this.line1,
            this.line2});
            this.groupHeader.Height = 0.13F;
            this.groupHeader.KeepTogether = true;
            this.groupHeader.Name = "groupHeader";
            // 
            // shape1
            // 
            this.shape1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.shape1.Location = ((System.Drawing.PointF)(resources.GetObject("shape1.Location")));
            this.shape1.Name = "shape1";
            this.shape1.Size = new System.Drawing.SizeF(4.5F, 0.13F);
            // 
            // lblChannelAdjustment
            // 
            this.lblChannelAdjustment.Font = new System.Drawing.Font("Arial", 6F);
            this.lblChannelAdjustment.HyperLink = null;
            this.lblChannelAdjustment.Location = ((System.Drawing.PointF)(resources.GetObject("lblChannelAdjustment.Location")));
            this.lblChannelAdjustment.Name = "lblChannelAdjustment";
            this.lblChannelAdjustment.Size = new System.Drawing.SizeF(1.3125F, 0.13F);
            this.lblChannelAdjustment.Text = "Channel Adjustment";
            // 
            // lblCh1
            // 
            this.lblCh1.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lblCh1.Font = new System.Drawing.Font("Arial", 6F);
            this.lblCh1.HyperLink = null;
            this.lblCh1.Location = ((System.Drawing.PointF)(resources.GetObject("lblCh1.Location")));
            this.lblCh1.Name = "lblCh1";
            this.lblCh1.Size = new System.Drawing.SizeF(1.5F, 0.13F);
            this.lblCh1.Text = "Ch1";
            // 
            // lblCh2
            // 
            this.lblCh2.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lblCh2.Font = new System.Drawing.Font("Arial", 6F);
            this.lblCh2.HyperLink = null;
            this.lblCh2.Location = ((System.Drawing.PointF)(resources.GetObject("lblCh2.Location")));
            this.lblCh2.Name = "lblCh2";
            this.lblCh2.Size = new System.Drawing.SizeF(1.5F, 0.13F);
            this.lblCh2.Text = "Ch2";
            // 
            // line1
            // 
            this.line1.LineWeight = 1F;
            this.line1.Name = "line1";
            this.line1.X1 = 1.5F;
            this.line1.X2 = 1.5F;
            this.line1.Y1 = 0.13F;
            this.line1.Y2 = 0F;
            // 
            // line2
            // 
            this.line2.LineWeight = 1F;
            this.line2.Name = "line2";
            this.line2.X1 = 3F;
            this.line2.X2 = 3F;
            this.line2.Y1 = 0.13F;
            this.line2.Y2 = 0F;
            // 
            // groupFooter
            // 
            this.groupFooter.CanGrow = false;
            this.groupFooter.Height = 0F;
            this.groupFooter.KeepTogether = true;
            this.groupFooter.Name = "groupFooter";
            // 
            // groupHeaderCounter
            // 
            this.groupHeaderCounter.CanGrow = false;
            this.groupHeaderCounter.DataField = "@id";
            this.groupHeaderCounter.Height = 0F;
            this.groupHeaderCounter.KeepTogether = true;
            this.groupHeaderCounter.Name = "groupHeaderCounter";
            // 
            // groupFooterCounter
            // 
            this.groupFooterCounter.CanGrow = false;
            this.groupFooterCounter.Height = 0F;
            this.groupFooterCounter.KeepTogether = true;
            this.groupFooterCounter.Name = "groupFooterCounter";
            // 
            // Fitting2ChannelSubReport
            // 
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 4.5F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterCounter);
            this.Sections.Add(this.groupFooter);
            ((System.ComponentModel.ISupportInitialize)(this.txtName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCh1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCh2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblChannelAdjustment)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblCh1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblCh2)).EndInit();

        }

        #endregion
    }
}
