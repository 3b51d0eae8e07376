/*
 * Prints a table with one row per bound record: a name column and eight channel-adjustment values,
 * under a shaded header row of eight localized channel captions. The constructor builds every
 * control and section in InitializeComponent, then overwrites the designer captions through
 * Localize. Sections print in this order: header, a zero-height group keyed on @id, detail, its
 * footer, then the outer footer.
 */
using System.CodeDom;

using System.Reflection;
using System.Text;
using System.Drawing;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using System.Reflection.Emit;


using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using System.Resources;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    internal class Fitting8ChannelSubReport : AutoSizingActiveReport, ILocalize
    {
        private System.ComponentModel.Container components;
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.Shape shape1;
        private DataDynamics.ActiveReports.Label lblChannelAdjustment;
        private DataDynamics.ActiveReports.Label lblCh1;
        private DataDynamics.ActiveReports.Label lblCh2;
        private DataDynamics.ActiveReports.Label lblCh3;
        private DataDynamics.ActiveReports.Label lblCh4;
        private DataDynamics.ActiveReports.Label lblCh5;
        private DataDynamics.ActiveReports.Label lblCh6;
        private DataDynamics.ActiveReports.Label lblCh7;
        private DataDynamics.ActiveReports.Label lblCh8;
        /// <summary>
        /// Header separators at x = 1.5 to 4.125 in 0.375 steps. They match the detail row's
        /// Line27–Line37 positions, so header and data columns line up.
        /// </summary>
        private DataDynamics.ActiveReports.Line Line38;
        private DataDynamics.ActiveReports.Line Line39;
        private DataDynamics.ActiveReports.Line Line40;
        private DataDynamics.ActiveReports.Line Line41;
        private DataDynamics.ActiveReports.Line Line42;
        private DataDynamics.ActiveReports.Line Line43;
        private DataDynamics.ActiveReports.Line Line44;
        private DataDynamics.ActiveReports.Line Line45;
        /// <summary>
        /// The outer footer has zero height and no controls, so it closes the group without
        /// printing anything.
        /// </summary>
        private DataDynamics.ActiveReports.GroupFooter groupFooter;
        private DataDynamics.ActiveReports.Shape shape2;
        private DataDynamics.ActiveReports.Line Line27;
        private DataDynamics.ActiveReports.Line Line29;
        private DataDynamics.ActiveReports.Line Line30;
        private DataDynamics.ActiveReports.Line Line32;
        private DataDynamics.ActiveReports.Line Line33;
        private DataDynamics.ActiveReports.Line Line34;
        private DataDynamics.ActiveReports.Line Line36;
        private DataDynamics.ActiveReports.Line Line37;
        /// <summary>
        /// txtCh1–txtCh8 read the Value attribute of the channelAdjustment element whose ID is "0"
        /// to "7", so channel N reads ID N−1. Each text box is 0.375 wide: 1.5 + 8 × 0.375 = 4.5,
        /// which equals PrintWidth.
        /// </summary>
        private DataDynamics.ActiveReports.TextBox txtCh1;
        private DataDynamics.ActiveReports.TextBox txtCh2;
        private DataDynamics.ActiveReports.TextBox txtCh3;
        private DataDynamics.ActiveReports.TextBox txtCh4;
        private DataDynamics.ActiveReports.TextBox txtCh5;
        private DataDynamics.ActiveReports.TextBox txtCh6;
        private DataDynamics.ActiveReports.TextBox txtCh7;
        private DataDynamics.ActiveReports.TextBox txtCh8;
        private DataDynamics.ActiveReports.TextBox txtName;
        private DataDynamics.ActiveReports.GroupHeader groupHeaderCounter;
        private DataDynamics.ActiveReports.GroupFooter groupFooterCounter;

        #region Constructors
        internal Fitting8ChannelSubReport()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the labels it writes to are created
            // there.
            Localize(this);
        }
        #endregion

        #region Initialization
        /// <summary>
        /// The target argument is not read; this always writes to this report's own labels.
        /// </summary>
        public void Localize(ActiveReport target)
        {

            this.lblChannelAdjustment.Text = AudiologyTranslator.GetString(AudiologyStringKeys.ChannelAdjustment);
            this.lblCh1.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Ch1);
            this.lblCh2.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Ch2);
            this.lblCh3.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Ch3);
            this.lblCh4.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Ch4);
            this.lblCh5.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Ch5);
            this.lblCh6.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Ch6);
            this.lblCh7.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Ch7);
            // Each caption replaces the designer text "Ch1"…"Ch8" with the translated string for
            // its key.
            this.lblCh8.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Ch8);
        }
        #endregion

        #region Private / Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region ActiveReports Designer generated code
        /// <summary>
        /// Control positions come from the embedded resource file, while sizes and line coordinates
        /// are set here in inches.
        /// </summary>
        private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Fitting8ChannelSubReport));
			this.shape2 = new DataDynamics.ActiveReports.Shape();
			this.txtName = new DataDynamics.ActiveReports.TextBox();
			this.Line27 = new DataDynamics.ActiveReports.Line();
			this.Line29 = new DataDynamics.ActiveReports.Line();
			this.Line30 = new DataDynamics.ActiveReports.Line();
			this.Line32 = new DataDynamics.ActiveReports.Line();
			this.Line33 = new DataDynamics.ActiveReports.Line();
			this.Line34 = new DataDynamics.ActiveReports.Line();
			this.Line36 = new DataDynamics.ActiveReports.Line();
			this.Line37 = new DataDynamics.ActiveReports.Line();
			this.txtCh1 = new DataDynamics.ActiveReports.TextBox();
			this.txtCh2 = new DataDynamics.ActiveReports.TextBox();
			this.txtCh3 = new DataDynamics.ActiveReports.TextBox();
			this.txtCh4 = new DataDynamics.ActiveReports.TextBox();
			this.txtCh5 = new DataDynamics.ActiveReports.TextBox();
			this.txtCh6 = new DataDynamics.ActiveReports.TextBox();
			this.txtCh7 = new DataDynamics.ActiveReports.TextBox();
			this.txtCh8 = new DataDynamics.ActiveReports.TextBox();
			this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
			this.shape1 = new DataDynamics.ActiveReports.Shape();
			this.lblChannelAdjustment = new DataDynamics.ActiveReports.Label();
			this.lblCh1 = new DataDynamics.ActiveReports.Label();
			this.lblCh2 = new DataDynamics.ActiveReports.Label();
			this.lblCh3 = new DataDynamics.ActiveReports.Label();
			this.lblCh4 = new DataDynamics.ActiveReports.Label();
			this.lblCh5 = new DataDynamics.ActiveReports.Label();
			this.lblCh6 = new DataDynamics.ActiveReports.Label();
			this.lblCh7 = new DataDynamics.ActiveReports.Label();
			this.lblCh8 = new DataDynamics.ActiveReports.Label();
			this.Line38 = new DataDynamics.ActiveReports.Line();
			this.Line39 = new DataDynamics.ActiveReports.Line();
			this.Line40 = new DataDynamics.ActiveReports.Line();
			this.Line41 = new DataDynamics.ActiveReports.Line();
			this.Line42 = new DataDynamics.ActiveReports.Line();
			this.Line43 = new DataDynamics.ActiveReports.Line();
			this.Line44 = new DataDynamics.ActiveReports.Line();
			this.Line45 = new DataDynamics.ActiveReports.Line();
			this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
			this.groupHeaderCounter = new DataDynamics.ActiveReports.GroupHeader();
			this.groupFooterCounter = new DataDynamics.ActiveReports.GroupFooter();
			((System.ComponentModel.ISupportInitialize)(this.txtName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCh1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCh2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCh3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCh4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCh5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCh6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCh7)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCh8)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblChannelAdjustment)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh7)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh8)).BeginInit();
			// 
			// detail
			// 
			this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shape2,
            this.txtName,
            this.Line27,
            this.Line29,
            this.Line30,
            this.Line32,
            this.Line33,
            this.Line34,
            this.Line36,
            this.Line37,
            this.txtCh1,
            this.txtCh2,
            this.txtCh3,
            this.txtCh4,
            this.txtCh5,
            this.txtCh6,
            this.txtCh7,
            this.txtCh8});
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
			this.txtName.Size = new System.Drawing.SizeF(1.5F, 0.13F);
			this.txtName.Text = null;
			// 
			// Line27
			// 
			this.Line27.LineWeight = 1F;
			this.Line27.Name = "Line27";
			this.Line27.X1 = 4.125F;
			this.Line27.X2 = 4.125F;
			this.Line27.Y1 = 0F;
			this.Line27.Y2 = 0.13F;
			// 
			// Line29
			// 
			this.Line29.LineWeight = 1F;
			this.Line29.Name = "Line29";
			this.Line29.X1 = 3F;
			this.Line29.X2 = 3F;
			this.Line29.Y1 = 0F;
			this.Line29.Y2 = 0.13F;
			// 
			// Line30
			// 
			this.Line30.LineWeight = 1F;
			this.Line30.Name = "Line30";
			this.Line30.X1 = 2.625F;
			this.Line30.X2 = 2.625F;
			this.Line30.Y1 = 0F;
			this.Line30.Y2 = 0.13F;
			// 
			// Line32
			// 
			this.Line32.LineWeight = 1F;
			this.Line32.Name = "Line32";
			this.Line32.X1 = 1.5F;
			this.Line32.X2 = 1.5F;
			this.Line32.Y1 = 0F;
			this.Line32.Y2 = 0.13F;
			// 
			// Line33
			// 
			this.Line33.LineWeight = 1F;
			this.Line33.Name = "Line33";
			this.Line33.X1 = 1.875F;
			this.Line33.X2 = 1.875F;
			this.Line33.Y1 = 0F;
			this.Line33.Y2 = 0.13F;
			// 
			// Line34
			// 
			this.Line34.LineWeight = 1F;
			this.Line34.Name = "Line34";
			this.Line34.X1 = 2.25F;
			this.Line34.X2 = 2.25F;
			this.Line34.Y1 = 0F;
			this.Line34.Y2 = 0.13F;
			// 
			// Line36
			// 
			this.Line36.LineWeight = 1F;
			this.Line36.Name = "Line36";
			this.Line36.X1 = 3.375F;
			this.Line36.X2 = 3.375F;
			this.Line36.Y1 = 0F;
			this.Line36.Y2 = 0.13F;
			// 
			// Line37
			// 
			this.Line37.LineWeight = 1F;
			this.Line37.Name = "Line37";
			this.Line37.X1 = 3.75F;
			this.Line37.X2 = 3.75F;
			this.Line37.Y1 = 0F;
			this.Line37.Y2 = 0.13F;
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
			this.txtCh1.Size = new System.Drawing.SizeF(0.375F, 0.13F);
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
			this.txtCh2.Size = new System.Drawing.SizeF(0.375F, 0.13F);
			this.txtCh2.Text = null;
			// 
			// txtCh3
			// 
			this.txtCh3.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.txtCh3.DataField = "ns:channelAdjustment[@ID = \"2\"]/@Value";
			this.txtCh3.DistinctField = null;
			this.txtCh3.Font = new System.Drawing.Font("Arial", 6F);
			this.txtCh3.Location = ((System.Drawing.PointF)(resources.GetObject("txtCh3.Location")));
			this.txtCh3.Name = "txtCh3";
			this.txtCh3.OutputFormat = null;
			this.txtCh3.Size = new System.Drawing.SizeF(0.375F, 0.13F);
			this.txtCh3.Text = null;
			// 
			// txtCh4
			// 
			this.txtCh4.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.txtCh4.DataField = "ns:channelAdjustment[@ID = \"3\"]/@Value";
			this.txtCh4.DistinctField = null;
			this.txtCh4.Font = new System.Drawing.Font("Arial", 6F);
			this.txtCh4.Location = ((System.Drawing.PointF)(resources.GetObject("txtCh4.Location")));
			this.txtCh4.Name = "txtCh4";
			this.txtCh4.OutputFormat = null;
			this.txtCh4.Size = new System.Drawing.SizeF(0.375F, 0.13F);
			this.txtCh4.Text = null;
			// 
			// txtCh5
			// 
			this.txtCh5.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.txtCh5.DataField = "ns:channelAdjustment[@ID = \"4\"]/@Value";
			this.txtCh5.DistinctField = null;
			this.txtCh5.Font = new System.Drawing.Font("Arial", 6F);
			this.txtCh5.Location = ((System.Drawing.PointF)(resources.GetObject("txtCh5.Location")));
			this.txtCh5.Name = "txtCh5";
			this.txtCh5.OutputFormat = null;
			this.txtCh5.Size = new System.Drawing.SizeF(0.375F, 0.13F);
			this.txtCh5.Text = null;
			// 
			// txtCh6
			// 
			this.txtCh6.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.txtCh6.DataField = "ns:channelAdjustment[@ID = \"5\"]/@Value";
			this.txtCh6.DistinctField = null;
			this.txtCh6.Font = new System.Drawing.Font("Arial", 6F);
			this.txtCh6.Location = ((System.Drawing.PointF)(resources.GetObject("txtCh6.Location")));
			this.txtCh6.Name = "txtCh6";
			this.txtCh6.OutputFormat = null;
			this.txtCh6.Size = new System.Drawing.SizeF(0.375F, 0.13F);
			this.txtCh6.Text = null;
			// 
			// txtCh7
			// 
			this.txtCh7.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.txtCh7.DataField = "ns:channelAdjustment[@ID = \"6\"]/@Value";
			this.txtCh7.DistinctField = null;
			this.txtCh7.Font = new System.Drawing.Font("Arial", 6F);
			this.txtCh7.Location = ((System.Drawing.PointF)(resources.GetObject("txtCh7.Location")));
			this.txtCh7.Name = "txtCh7";
			this.txtCh7.OutputFormat = null;
			this.txtCh7.Size = new System.Drawing.SizeF(0.375F, 0.13F);
			this.txtCh7.Text = null;
			// 
			// txtCh8
			// 
			this.txtCh8.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.txtCh8.DataField = "ns:channelAdjustment[@ID = \"7\"]/@Value";
			this.txtCh8.DistinctField = null;
			this.txtCh8.Font = new System.Drawing.Font("Arial", 6F);
			this.txtCh8.Location = ((System.Drawing.PointF)(resources.GetObject("txtCh8.Location")));
			this.txtCh8.Name = "txtCh8";
			this.txtCh8.OutputFormat = null;
			this.txtCh8.Size = new System.Drawing.SizeF(0.375F, 0.13F);
			this.txtCh8.Text = null;
			// 
			// groupHeader
			// 
			this.groupHeader.CanGrow = false;
			this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shape1,
            this.lblChannelAdjustment,
            this.lblCh1,
            this.lblCh2,
            this.lblCh3,
            this.lblCh4,
            this.lblCh5,
            this.lblCh6,
            this.lblCh7,
            this.lblCh8,
            this.Line38,
            this.Line39,
            this.Line40,
            this.Line41,
            this.Line42,
            this.Line43,
            this.Line44,
            this.Line45});
			this.groupHeader.Height = 0.13F;
			this.groupHeader.KeepTogether = true;
			this.groupHeader.Name = "groupHeader";
			// 
			// shape1
			// 
			this.shape1.BackColor = System.Drawing.Color.FromArgb(211, 211, 211);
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
			this.lblCh1.Size = new System.Drawing.SizeF(0.375F, 0.13F);
			this.lblCh1.Text = "Ch1";
			// 
			// lblCh2
			// 
			this.lblCh2.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.lblCh2.Font = new System.Drawing.Font("Arial", 6F);
			this.lblCh2.HyperLink = null;
			this.lblCh2.Location = ((System.Drawing.PointF)(resources.GetObject("lblCh2.Location")));
			this.lblCh2.Name = "lblCh2";
			this.lblCh2.Size = new System.Drawing.SizeF(0.375F, 0.13F);
			this.lblCh2.Text = "Ch2";
			// 
			// lblCh3
			// 
			this.lblCh3.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.lblCh3.Font = new System.Drawing.Font("Arial", 6F);
			this.lblCh3.HyperLink = null;
			this.lblCh3.Location = ((System.Drawing.PointF)(resources.GetObject("lblCh3.Location")));
			this.lblCh3.Name = "lblCh3";
			this.lblCh3.Size = new System.Drawing.SizeF(0.375F, 0.13F);
			this.lblCh3.Text = "Ch3";
			// 
			// lblCh4
			// 
			this.lblCh4.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.lblCh4.Font = new System.Drawing.Font("Arial", 6F);
			this.lblCh4.HyperLink = null;
			this.lblCh4.Location = ((System.Drawing.PointF)(resources.GetObject("lblCh4.Location")));
			this.lblCh4.Name = "lblCh4";
			this.lblCh4.Size = new System.Drawing.SizeF(0.375F, 0.13F);
			this.lblCh4.Text = "Ch4";
			// 
			// lblCh5
			// 
			this.lblCh5.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.lblCh5.Font = new System.Drawing.Font("Arial", 6F);
			this.lblCh5.HyperLink = null;
			this.lblCh5.Location = ((System.Drawing.PointF)(resources.GetObject("lblCh5.Location")));
			this.lblCh5.Name = "lblCh5";
			this.lblCh5.Size = new System.Drawing.SizeF(0.375F, 0.13F);
			this.lblCh5.Text = "Ch5";
			// 
			// lblCh6
			// 
			this.lblCh6.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.lblCh6.Font = new System.Drawing.Font("Arial", 6F);
			this.lblCh6.HyperLink = null;
			this.lblCh6.Location = ((System.Drawing.PointF)(resources.GetObject("lblCh6.Location")));
			this.lblCh6.Name = "lblCh6";
			this.lblCh6.Size = new System.Drawing.SizeF(0.375F, 0.13F);
			this.lblCh6.Text = "Ch6";
			// 
			// lblCh7
			// 
			this.lblCh7.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.lblCh7.Font = new System.Drawing.Font("Arial", 6F);
			this.lblCh7.HyperLink = null;
			this.lblCh7.Location = ((System.Drawing.PointF)(resources.GetObject("lblCh7.Location")));
			this.lblCh7.Name = "lblCh7";
			this.lblCh7.Size = new System.Drawing.SizeF(0.375F, 0.13F);
			this.lblCh7.Text = "Ch7";
			// 
			// lblCh8
			// 
			this.lblCh8.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.lblCh8.Font = new System.Drawing.Font("Arial", 6F);
			this.lblCh8.HyperLink = null;
			this.lblCh8.Location = ((System.Drawing.PointF)(resources.GetObject("lblCh8.Location")));
			this.lblCh8.Name = "lblCh8";
			this.lblCh8.Size = new System.Drawing.SizeF(0.375F, 0.13F);
			this.lblCh8.Text = "Ch8";
			// 
			// Line38
			// 
			this.Line38.LineWeight = 1F;
			this.Line38.Name = "Line38";
			this.Line38.X1 = 1.5F;
			this.Line38.X2 = 1.5F;
			this.Line38.Y1 = 0F;
			this.Line38.Y2 = 0.13F;
			// 
			// Line39
			// 
			this.Line39.LineWeight = 1F;
			this.Line39.Name = "Line39";
			this.Line39.X1 = 1.875F;
			this.Line39.X2 = 1.875F;
			this.Line39.Y1 = 0F;
			this.Line39.Y2 = 0.13F;
			// 
			// Line40
			// 
			this.Line40.LineWeight = 1F;
			this.Line40.Name = "Line40";
			this.Line40.X1 = 2.25F;
			this.Line40.X2 = 2.25F;
			this.Line40.Y1 = 0F;
			this.Line40.Y2 = 0.13F;
			// 
			// Line41
			// 
			this.Line41.LineWeight = 1F;
			this.Line41.Name = "Line41";
			this.Line41.X1 = 2.625F;
			this.Line41.X2 = 2.625F;
			this.Line41.Y1 = 0F;
			this.Line41.Y2 = 0.13F;
			// 
			// Line42
			// 
			this.Line42.LineWeight = 1F;
			this.Line42.Name = "Line42";
			this.Line42.X1 = 3F;
			this.Line42.X2 = 3F;
			this.Line42.Y1 = 0F;
			this.Line42.Y2 = 0.13F;
			// 
			// Line43
			// 
			this.Line43.LineWeight = 1F;
			this.Line43.Name = "Line43";
			this.Line43.X1 = 3.375F;
			this.Line43.X2 = 3.375F;
			this.Line43.Y1 = 0F;
			this.Line43.Y2 = 0.13F;
			// 
			// Line44
			// 
			this.Line44.LineWeight = 1F;
			this.Line44.Name = "Line44";
			this.Line44.X1 = 3.75F;
			this.Line44.X2 = 3.75F;
			this.Line44.Y1 = 0F;
			this.Line44.Y2 = 0.13F;
			// 
			// Line45
			// 
			this.Line45.LineWeight = 1F;
			this.Line45.Name = "Line45";
			this.Line45.X1 = 4.125F;
			this.Line45.X2 = 4.125F;
			this.Line45.Y1 = 0F;
			this.Line45.Y2 = 0.13F;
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
			// Fitting8ChannelSubReport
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
			((System.ComponentModel.ISupportInitialize)(this.txtCh3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCh4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCh5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCh6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCh7)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCh8)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblChannelAdjustment)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh7)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblCh8)).EndInit();

		}
        #endregion


        #endregion

    }
}
