/*
 * Renders a small table of percentages per memory from a data log XML source. A grey caption row
 * (Memory and seven level bands) is followed by one detail row per record, whose labels are bound
 * to @memoryID and the ns:inputLevel//@lvl attributes. The public constructor builds the layout,
 * localizes the captions and tints the detail band. At print time, detail_Format rewrites each
 * bound value as a percentage or a not-available text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using DataDynamics.ActiveReports;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    /// <summary>
    /// Report subreport created from the DataLog
    /// xml schema.
    /// </summary>
    [Obfuscation(Exclude = true)]
    internal class AverageInput : AutoSizingActiveReport, ILocalize
    {
        #region Fields
        private System.ComponentModel.Container components;
        /// <summary>
        /// Caption band holding the column titles; it prints above the detail rows, and its
        /// zero-height footer closes the group.
        /// </summary>
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.GroupFooter groupFooter;
        private DataDynamics.ActiveReports.GroupHeader groupHeaderCounter;
        private DataDynamics.ActiveReports.GroupFooter groupFooterCounter;
        private DataDynamics.ActiveReports.Shape shape5060Header;
        private DataDynamics.ActiveReports.Shape shape4050Header;
        private DataDynamics.ActiveReports.Shape shape40Header;
        private DataDynamics.ActiveReports.Shape shapeMemoryIDHeader;
        private DataDynamics.ActiveReports.Label lbl40;
        private DataDynamics.ActiveReports.Label lbl4049;
        private DataDynamics.ActiveReports.Label lbl5059;
        private DataDynamics.ActiveReports.Label lblMemoryID;
        private DataDynamics.ActiveReports.Shape shapeMemoryID;
        private DataDynamics.ActiveReports.Shape shape4050;
        private DataDynamics.ActiveReports.Shape shape5060;
        private DataDynamics.ActiveReports.Shape shape40;
        private DataDynamics.ActiveReports.Label lblMemoryIDValue;
        private DataDynamics.ActiveReports.Label lbl40value;
        private DataDynamics.ActiveReports.Label lbl4049value;
        private DataDynamics.ActiveReports.Label lbl5059value;
        private DataDynamics.ActiveReports.Shape shape6070;
        private DataDynamics.ActiveReports.Shape shape8090;
        private DataDynamics.ActiveReports.Shape shape7080;
        private DataDynamics.ActiveReports.Shape shape90;
        private DataDynamics.ActiveReports.Shape shape6070Header;
        private DataDynamics.ActiveReports.Shape shape7080Header;
        private DataDynamics.ActiveReports.Shape shape8090Header;
        private DataDynamics.ActiveReports.Shape shape90Header;
        private DataDynamics.ActiveReports.Label lbl6069;
        private DataDynamics.ActiveReports.Label lbl7079;
        private DataDynamics.ActiveReports.Label lbl8089;
        private DataDynamics.ActiveReports.Label lbl90;
        private DataDynamics.ActiveReports.Label lbl6069value;
        private DataDynamics.ActiveReports.Label lbl7079value;
        private DataDynamics.ActiveReports.Label lbl8089value;
        private DataDynamics.ActiveReports.Label lbl90value;
        #endregion Fields

        #region Constructors and Destructor
        /// <summary>
        /// Standard Constructor
        /// </summary>
        internal AverageInput(Color haInstrumentColor)
            : this()
        {
            // Runs after InitializeComponent through the chained private constructor, so the
            // translated caption replaces the designer's "Memory" text.
            Localize(this);

            // Detail rows take the table-body color, while the caption band keeps the Gainsboro
            // set in the designer.
            detail.BackColor = DataLogColors.DecorationColors.TableBodyColor;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        private AverageInput()
        {
            InitializeComponent();
        }
        #endregion Constructors and Destructor

        #region Public Methods

        public void Localize(ActiveReport target)
        {
            // Only the Memory caption comes from the translator; the band captions are literals
            // matching the designer texts.
            lblMemoryID.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LiteralDataLogChannelMemory);
            lbl40.Text = "<40";
            lbl4049.Text = "40-49";
            lbl5059.Text = "50-59";
            lbl6069.Text = "60-69";
            lbl7079.Text = "70-79";
            lbl8089.Text = "80-89";
            lbl90.Text = ">90";
        }

        #endregion Public Methods

        /// <summary>
        /// Rewrites each value label's bound text in place as the detail row is formatted. The text
        /// "-1" marks a band with no data: "37" becomes "37%", while "-1" becomes the translated
        /// not-available text. The check is an exact string match, so any other text, even an empty
        /// one, gets "%" appended.
        /// </summary>
        private void detail_Format(object sender, EventArgs e)
        {
            lbl40value.Text = lbl40value.Text != "-1" ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", lbl40value.Text) : AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LiteralDataLogNA);
            lbl4049value.Text = lbl4049value.Text != "-1" ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", lbl4049value.Text) : AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LiteralDataLogNA);
            lbl5059value.Text = lbl5059value.Text != "-1" ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", lbl5059value.Text) : AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LiteralDataLogNA);
            lbl6069value.Text = lbl6069value.Text != "-1" ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", lbl6069value.Text) : AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LiteralDataLogNA);
            lbl7079value.Text = lbl7079value.Text != "-1" ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", lbl7079value.Text) : AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LiteralDataLogNA);
            lbl8089value.Text = lbl8089value.Text != "-1" ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", lbl8089value.Text) : AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LiteralDataLogNA);
            lbl90value.Text = lbl90value.Text != "-1" ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}%", lbl90value.Text) : AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LiteralDataLogNA);
        }

        #region Disposal
        /// <summary>
        /// Releases the resources used by the report.
        /// </summary>
        /// <param name="disposing">true if unmanaged resources should be released; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container only on an explicit dispose, then always lets the
            // base report release its own resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Disposal

        #region ActiveReports Designer generated code
        /// <summary>
        /// Lays out matching columns in header and detail: each header shape shares its Left with
        /// the detail shape below it. The detail columns abut, e.g. 0.48 + 0.27 = 0.75 where the
        /// 40-49 column starts, and the &gt;90 column ends at 2.53 + 0.27 = 2.80, inside the 2.82
        /// print width. Sections are added as caption header, memory group header, detail, then the
        /// two footers, which sets their nesting.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AverageInput));
            this.shapeMemoryID = new DataDynamics.ActiveReports.Shape();
            this.lblMemoryIDValue = new DataDynamics.ActiveReports.Label();
            this.shape4050 = new DataDynamics.ActiveReports.Shape();
            this.shape5060 = new DataDynamics.ActiveReports.Shape();
            this.shape40 = new DataDynamics.ActiveReports.Shape();
            this.lbl40value = new DataDynamics.ActiveReports.Label();
            this.lbl4049value = new DataDynamics.ActiveReports.Label();
            this.lbl5059value = new DataDynamics.ActiveReports.Label();
            this.shape6070 = new DataDynamics.ActiveReports.Shape();
            this.shape8090 = new DataDynamics.ActiveReports.Shape();
            this.shape7080 = new DataDynamics.ActiveReports.Shape();
            this.shape90 = new DataDynamics.ActiveReports.Shape();
            this.lbl6069value = new DataDynamics.ActiveReports.Label();
            this.lbl7079value = new DataDynamics.ActiveReports.Label();
            this.lbl8089value = new DataDynamics.ActiveReports.Label();
            this.lbl90value = new DataDynamics.ActiveReports.Label();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.shapeMemoryIDHeader = new DataDynamics.ActiveReports.Shape();
            this.shape40Header = new DataDynamics.ActiveReports.Shape();
            this.shape4050Header = new DataDynamics.ActiveReports.Shape();
            this.shape5060Header = new DataDynamics.ActiveReports.Shape();
            this.lbl5059 = new DataDynamics.ActiveReports.Label();
            this.lbl4049 = new DataDynamics.ActiveReports.Label();
            this.lbl40 = new DataDynamics.ActiveReports.Label();
            this.shape6070Header = new DataDynamics.ActiveReports.Shape();
            this.shape7080Header = new DataDynamics.ActiveReports.Shape();
            this.shape8090Header = new DataDynamics.ActiveReports.Shape();
            this.shape90Header = new DataDynamics.ActiveReports.Shape();
            this.lbl6069 = new DataDynamics.ActiveReports.Label();
            this.lbl7079 = new DataDynamics.ActiveReports.Label();
            this.lbl8089 = new DataDynamics.ActiveReports.Label();
            this.lbl90 = new DataDynamics.ActiveReports.Label();
            this.lblMemoryID = new DataDynamics.ActiveReports.Label();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            this.groupHeaderCounter = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooterCounter = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryIDValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl40value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4049value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl5059value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl6069value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl7079value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl8089value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl90value)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl5059)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4049)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl40)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl6069)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl7079)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl8089)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl90)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeMemoryID,
            this.lblMemoryIDValue,
            this.shape4050,
            this.shape5060,
            this.shape40,
            this.lbl40value,
            this.lbl4049value,
            this.lbl5059value,
            this.shape6070,
            this.shape8090,
            this.shape7080,
            this.shape90,
            this.lbl6069value,
            this.lbl7079value,
            this.lbl8089value,
            this.lbl90value});
            this.detail.Height = 0.16F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shapeMemoryID
            // 
            this.shapeMemoryID.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeMemoryID.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeMemoryID.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeMemoryID.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeMemoryID.Border.RightColor = System.Drawing.Color.Black;
            this.shapeMemoryID.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeMemoryID.Border.TopColor = System.Drawing.Color.Black;
            this.shapeMemoryID.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeMemoryID.Height = 0.16F;
            this.shapeMemoryID.Left = 0F;
            this.shapeMemoryID.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeMemoryID.Name = "shapeMemoryID";
            this.shapeMemoryID.RoundingRadius = 9.999999F;
            this.shapeMemoryID.Top = 0F;
            this.shapeMemoryID.Width = 0.48F;
            // 
            // lblMemoryIDValue
            // 
            this.lblMemoryIDValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblMemoryIDValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblMemoryIDValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblMemoryIDValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblMemoryIDValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblMemoryIDValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblMemoryIDValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblMemoryIDValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblMemoryIDValue.DataField = "@memoryID";
            this.lblMemoryIDValue.Height = 0.14F;
            this.lblMemoryIDValue.HyperLink = null;
            this.lblMemoryIDValue.Left = 0.05F;
            this.lblMemoryIDValue.Name = "lblMemoryIDValue";
            this.lblMemoryIDValue.Style = "text-align: center; font-weight: normal; font-size: 7pt; vertical-align: middle; " +
                "";
            this.lblMemoryIDValue.Text = "";
            this.lblMemoryIDValue.Top = 0.01F;
            this.lblMemoryIDValue.Width = 0.4F;
            // 
            // shape4050
            // 
            this.shape4050.Border.BottomColor = System.Drawing.Color.Black;
            this.shape4050.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape4050.Border.LeftColor = System.Drawing.Color.Black;
            this.shape4050.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape4050.Border.RightColor = System.Drawing.Color.Black;
            this.shape4050.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape4050.Border.TopColor = System.Drawing.Color.Black;
            this.shape4050.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape4050.Height = 0.16F;
            this.shape4050.Left = 0.75F;
            this.shape4050.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape4050.Name = "shape4050";
            this.shape4050.RoundingRadius = 9.999999F;
            this.shape4050.Top = 0F;
            this.shape4050.Width = 0.36F;
            // 
            // shape5060
            // 
            this.shape5060.Border.BottomColor = System.Drawing.Color.Black;
            this.shape5060.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape5060.Border.LeftColor = System.Drawing.Color.Black;
            this.shape5060.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape5060.Border.RightColor = System.Drawing.Color.Black;
            this.shape5060.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape5060.Border.TopColor = System.Drawing.Color.Black;
            this.shape5060.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape5060.Height = 0.16F;
            this.shape5060.Left = 1.11F;
            this.shape5060.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape5060.Name = "shape5060";
            this.shape5060.RoundingRadius = 9.999999F;
            this.shape5060.Top = 0F;
            this.shape5060.Width = 0.36F;
            // 
            // shape40
            // 
            this.shape40.Border.BottomColor = System.Drawing.Color.Black;
            this.shape40.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape40.Border.LeftColor = System.Drawing.Color.Black;
            this.shape40.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape40.Border.RightColor = System.Drawing.Color.Black;
            this.shape40.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape40.Border.TopColor = System.Drawing.Color.Black;
            this.shape40.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape40.Height = 0.16F;
            this.shape40.Left = 0.48F;
            this.shape40.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape40.Name = "shape40";
            this.shape40.RoundingRadius = 9.999999F;
            this.shape40.Top = 0F;
            this.shape40.Width = 0.27F;
            // 
            // lbl40value
            // 
            this.lbl40value.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl40value.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl40value.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl40value.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl40value.Border.RightColor = System.Drawing.Color.Black;
            this.lbl40value.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl40value.Border.TopColor = System.Drawing.Color.Black;
            this.lbl40value.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl40value.DataField = "ns:inputLevel//@lvl40";
            this.lbl40value.Height = 0.14F;
            this.lbl40value.HyperLink = null;
            this.lbl40value.Left = 0.5F;
            this.lbl40value.Name = "lbl40value";
            this.lbl40value.Style = "text-align: right; font-weight: normal; font-size: 7pt; vertical-align: middle; " +
                "";
            this.lbl40value.Text = "";
            this.lbl40value.Top = 0.01F;
            this.lbl40value.Width = 0.24F;
            // 
            // lbl4049value
            // 
            this.lbl4049value.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl4049value.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl4049value.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl4049value.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl4049value.Border.RightColor = System.Drawing.Color.Black;
            this.lbl4049value.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl4049value.Border.TopColor = System.Drawing.Color.Black;
            this.lbl4049value.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl4049value.DataField = "ns:inputLevel//@lvl4049";
            this.lbl4049value.Height = 0.14F;
            this.lbl4049value.HyperLink = null;
            this.lbl4049value.Left = 0.78F;
            this.lbl4049value.Name = "lbl4049value";
            this.lbl4049value.Style = "text-align: right; font-weight: normal; font-size: 7pt; vertical-align: middle; " +
                "";
            this.lbl4049value.Text = "";
            this.lbl4049value.Top = 0.01F;
            this.lbl4049value.Width = 0.3F;
            // 
            // lbl5059value
            // 
            this.lbl5059value.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl5059value.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl5059value.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl5059value.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl5059value.Border.RightColor = System.Drawing.Color.Black;
            this.lbl5059value.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl5059value.Border.TopColor = System.Drawing.Color.Black;
            this.lbl5059value.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl5059value.DataField = "ns:inputLevel//@lvl5059";
            this.lbl5059value.Height = 0.14F;
            this.lbl5059value.HyperLink = null;
            this.lbl5059value.Left = 1.16F;
            this.lbl5059value.Name = "lbl5059value";
            this.lbl5059value.Style = "text-align: right; font-weight: normal; font-size: 7pt; vertical-align: middle; " +
                "";
            this.lbl5059value.Text = "";
            this.lbl5059value.Top = 0.01F;
            this.lbl5059value.Width = 0.3F;
            // 
            // shape6070
            // 
            this.shape6070.Border.BottomColor = System.Drawing.Color.Black;
            this.shape6070.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape6070.Border.LeftColor = System.Drawing.Color.Black;
            this.shape6070.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape6070.Border.RightColor = System.Drawing.Color.Black;
            this.shape6070.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape6070.Border.TopColor = System.Drawing.Color.Black;
            this.shape6070.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape6070.Height = 0.16F;
            this.shape6070.Left = 1.48F;
            this.shape6070.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape6070.Name = "shape6070";
            this.shape6070.RoundingRadius = 9.999999F;
            this.shape6070.Top = 0F;
            this.shape6070.Width = 0.36F;
            // 
            // shape8090
            // 
            this.shape8090.Border.BottomColor = System.Drawing.Color.Black;
            this.shape8090.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape8090.Border.LeftColor = System.Drawing.Color.Black;
            this.shape8090.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape8090.Border.RightColor = System.Drawing.Color.Black;
            this.shape8090.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape8090.Border.TopColor = System.Drawing.Color.Black;
            this.shape8090.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape8090.Height = 0.16F;
            this.shape8090.Left = 2.19F;
            this.shape8090.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape8090.Name = "shape8090";
            this.shape8090.RoundingRadius = 9.999999F;
            this.shape8090.Top = 0F;
            this.shape8090.Width = 0.34F;
            // 
            // shape7080
            // 
            this.shape7080.Border.BottomColor = System.Drawing.Color.Black;
            this.shape7080.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape7080.Border.LeftColor = System.Drawing.Color.Black;
            this.shape7080.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape7080.Border.RightColor = System.Drawing.Color.Black;
            this.shape7080.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape7080.Border.TopColor = System.Drawing.Color.Black;
            this.shape7080.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape7080.Height = 0.16F;
            this.shape7080.Left = 1.84F;
            this.shape7080.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape7080.Name = "shape7080";
            this.shape7080.RoundingRadius = 9.999999F;
            this.shape7080.Top = 0F;
            this.shape7080.Width = 0.34F;
            // 
            // shape90
            // 
            this.shape90.Border.BottomColor = System.Drawing.Color.Black;
            this.shape90.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape90.Border.LeftColor = System.Drawing.Color.Black;
            this.shape90.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape90.Border.RightColor = System.Drawing.Color.Black;
            this.shape90.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape90.Border.TopColor = System.Drawing.Color.Black;
            this.shape90.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape90.Height = 0.16F;
            this.shape90.Left = 2.53F;
            this.shape90.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape90.Name = "shape90";
            this.shape90.RoundingRadius = 9.999999F;
            this.shape90.Top = 0F;
            this.shape90.Width = 0.27F;
            // 
            // lbl6069value
            // 
            this.lbl6069value.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl6069value.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl6069value.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl6069value.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl6069value.Border.RightColor = System.Drawing.Color.Black;
            this.lbl6069value.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl6069value.Border.TopColor = System.Drawing.Color.Black;
            this.lbl6069value.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl6069value.DataField = "ns:inputLevel//@lvl6069";
            this.lbl6069value.Height = 0.14F;
            this.lbl6069value.HyperLink = null;
            this.lbl6069value.Left = 1.51F;
            this.lbl6069value.Name = "lbl6069value";
            this.lbl6069value.Style = "text-align: right; font-weight: normal; font-size: 7pt; vertical-align: middle; " +
                "";
            this.lbl6069value.Text = "";
            this.lbl6069value.Top = 0.01F;
            this.lbl6069value.Width = 0.3F;
            // 
            // lbl7079value
            // 
            this.lbl7079value.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl7079value.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl7079value.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl7079value.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl7079value.Border.RightColor = System.Drawing.Color.Black;
            this.lbl7079value.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl7079value.Border.TopColor = System.Drawing.Color.Black;
            this.lbl7079value.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl7079value.DataField = "ns:inputLevel//@lvl7079";
            this.lbl7079value.Height = 0.14F;
            this.lbl7079value.HyperLink = null;
            this.lbl7079value.Left = 1.88F;
            this.lbl7079value.Name = "lbl7079value";
            this.lbl7079value.Style = "text-align: right; font-weight: normal; font-size: 7pt; vertical-align: middle; " +
                "";
            this.lbl7079value.Text = "";
            this.lbl7079value.Top = 0.01F;
            this.lbl7079value.Width = 0.27F;
            // 
            // lbl8089value
            // 
            this.lbl8089value.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl8089value.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl8089value.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl8089value.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl8089value.Border.RightColor = System.Drawing.Color.Black;
            this.lbl8089value.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl8089value.Border.TopColor = System.Drawing.Color.Black;
            this.lbl8089value.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl8089value.DataField = "ns:inputLevel//@lvl8089";
            this.lbl8089value.Height = 0.14F;
            this.lbl8089value.HyperLink = null;
            this.lbl8089value.Left = 2.22F;
            this.lbl8089value.Name = "lbl8089value";
            this.lbl8089value.Style = "text-align: right; font-weight: normal; font-size: 7pt; vertical-align: middle; " +
                "";
            this.lbl8089value.Text = "";
            this.lbl8089value.Top = 0.01F;
            this.lbl8089value.Width = 0.27F;
            // 
            // lbl90value
            // 
            this.lbl90value.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl90value.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl90value.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl90value.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl90value.Border.RightColor = System.Drawing.Color.Black;
            this.lbl90value.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl90value.Border.TopColor = System.Drawing.Color.Black;
            this.lbl90value.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl90value.DataField = "ns:inputLevel//@lvl90";
            this.lbl90value.Height = 0.14F;
            this.lbl90value.HyperLink = null;
            this.lbl90value.Left = 2.55F;
            this.lbl90value.Name = "lbl90value";
            this.lbl90value.Style = "text-align: right; font-weight: normal; font-size: 7pt; vertical-align: middle; " +
                "";
            this.lbl90value.Text = "";
            this.lbl90value.Top = 0.01F;
            this.lbl90value.Width = 0.23F;
            // 
            // groupHeader
            // 
            this.groupHeader.BackColor = System.Drawing.Color.Gainsboro;
            this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeMemoryIDHeader,
            this.shape40Header,
            this.shape4050Header,
            this.shape5060Header,
            this.lbl5059,
            this.lbl4049,
            this.lbl40,
            this.shape6070Header,
            this.shape7080Header,
            this.shape8090Header,
            this.shape90Header,
            this.lbl6069,
            this.lbl7079,
            this.lbl8089,
            this.lbl90,
            this.lblMemoryID});
            this.groupHeader.Height = 0.16F;
            this.groupHeader.Name = "groupHeader";
            // 
            // shapeMemoryIDHeader
            // 
            this.shapeMemoryIDHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeMemoryIDHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeMemoryIDHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeMemoryIDHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeMemoryIDHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeMemoryIDHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeMemoryIDHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeMemoryIDHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shapeMemoryIDHeader.Height = 0.16F;
            this.shapeMemoryIDHeader.Left = 0F;
            this.shapeMemoryIDHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeMemoryIDHeader.Name = "shapeMemoryIDHeader";
            this.shapeMemoryIDHeader.RoundingRadius = 9.999999F;
            this.shapeMemoryIDHeader.Top = 0F;
            this.shapeMemoryIDHeader.Width = 0.48F;
            // 
            // shape40Header
            // 
            this.shape40Header.Border.BottomColor = System.Drawing.Color.Black;
            this.shape40Header.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape40Header.Border.LeftColor = System.Drawing.Color.Black;
            this.shape40Header.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape40Header.Border.RightColor = System.Drawing.Color.Black;
            this.shape40Header.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape40Header.Border.TopColor = System.Drawing.Color.Black;
            this.shape40Header.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape40Header.Height = 0.16F;
            this.shape40Header.Left = 0.48F;
            this.shape40Header.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape40Header.Name = "shape40Header";
            this.shape40Header.RoundingRadius = 9.999999F;
            this.shape40Header.Top = 0F;
            this.shape40Header.Width = 0.3F;
            // 
            // shape4050Header
            // 
            this.shape4050Header.Border.BottomColor = System.Drawing.Color.Black;
            this.shape4050Header.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape4050Header.Border.LeftColor = System.Drawing.Color.Black;
            this.shape4050Header.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape4050Header.Border.RightColor = System.Drawing.Color.Black;
            this.shape4050Header.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape4050Header.Border.TopColor = System.Drawing.Color.Black;
            this.shape4050Header.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape4050Header.Height = 0.16F;
            this.shape4050Header.Left = 0.75F;
            this.shape4050Header.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape4050Header.Name = "shape4050Header";
            this.shape4050Header.RoundingRadius = 9.999999F;
            this.shape4050Header.Top = 0F;
            this.shape4050Header.Width = 0.36F;
            // 
            // shape5060Header
            // 
            this.shape5060Header.Border.BottomColor = System.Drawing.Color.Black;
            this.shape5060Header.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape5060Header.Border.LeftColor = System.Drawing.Color.Black;
            this.shape5060Header.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape5060Header.Border.RightColor = System.Drawing.Color.Black;
            this.shape5060Header.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape5060Header.Border.TopColor = System.Drawing.Color.Black;
            this.shape5060Header.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape5060Header.Height = 0.16F;
            this.shape5060Header.Left = 1.11F;
            this.shape5060Header.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape5060Header.Name = "shape5060Header";
            this.shape5060Header.RoundingRadius = 9.999999F;
            this.shape5060Header.Top = 0F;
            this.shape5060Header.Width = 0.36F;
            // 
            // lbl5059
            // 
            this.lbl5059.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl5059.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl5059.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl5059.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl5059.Border.RightColor = System.Drawing.Color.Black;
            this.lbl5059.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl5059.Border.TopColor = System.Drawing.Color.Black;
            this.lbl5059.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl5059.Height = 0.12F;
            this.lbl5059.HyperLink = null;
            this.lbl5059.Left = 1.15F;
            this.lbl5059.Name = "lbl5059";
            this.lbl5059.Style = "text-align: center; font-weight: bold; font-size: 7pt; white-space: nowrap; vert" +
                "ical-align: middle; ";
            this.lbl5059.Text = "50-59";
            this.lbl5059.Top = 0.02F;
            this.lbl5059.Width = 0.3F;
            // 
            // lbl4049
            // 
            this.lbl4049.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl4049.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl4049.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl4049.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl4049.Border.RightColor = System.Drawing.Color.Black;
            this.lbl4049.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl4049.Border.TopColor = System.Drawing.Color.Black;
            this.lbl4049.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl4049.Height = 0.12F;
            this.lbl4049.HyperLink = null;
            this.lbl4049.Left = 0.78F;
            this.lbl4049.MultiLine = false;
            this.lbl4049.Name = "lbl4049";
            this.lbl4049.Style = "text-align: center; font-weight: bold; font-size: 7pt; white-space: nowrap; vert" +
                "ical-align: middle; ";
            this.lbl4049.Text = "40-49";
            this.lbl4049.Top = 0.02F;
            this.lbl4049.Width = 0.3F;
            // 
            // lbl40
            // 
            this.lbl40.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl40.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl40.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl40.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl40.Border.RightColor = System.Drawing.Color.Black;
            this.lbl40.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl40.Border.TopColor = System.Drawing.Color.Black;
            this.lbl40.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl40.Height = 0.12F;
            this.lbl40.HyperLink = null;
            this.lbl40.Left = 0.5F;
            this.lbl40.Name = "lbl40";
            this.lbl40.Style = "text-align: center; font-weight: bold; font-size: 7pt; white-space: nowrap; vert" +
                "ical-align: middle; ";
            this.lbl40.Text = "<40";
            this.lbl40.Top = 0.02F;
            this.lbl40.Width = 0.22F;
            // 
            // shape6070Header
            // 
            this.shape6070Header.Border.BottomColor = System.Drawing.Color.Black;
            this.shape6070Header.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape6070Header.Border.LeftColor = System.Drawing.Color.Black;
            this.shape6070Header.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape6070Header.Border.RightColor = System.Drawing.Color.Black;
            this.shape6070Header.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape6070Header.Border.TopColor = System.Drawing.Color.Black;
            this.shape6070Header.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape6070Header.Height = 0.16F;
            this.shape6070Header.Left = 1.48F;
            this.shape6070Header.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape6070Header.Name = "shape6070Header";
            this.shape6070Header.RoundingRadius = 9.999999F;
            this.shape6070Header.Top = 0F;
            this.shape6070Header.Width = 0.36F;
            // 
            // shape7080Header
            // 
            this.shape7080Header.Border.BottomColor = System.Drawing.Color.Black;
            this.shape7080Header.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape7080Header.Border.LeftColor = System.Drawing.Color.Black;
            this.shape7080Header.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape7080Header.Border.RightColor = System.Drawing.Color.Black;
            this.shape7080Header.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape7080Header.Border.TopColor = System.Drawing.Color.Black;
            this.shape7080Header.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape7080Header.Height = 0.16F;
            this.shape7080Header.Left = 1.84F;
            this.shape7080Header.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape7080Header.Name = "shape7080Header";
            this.shape7080Header.RoundingRadius = 9.999999F;
            this.shape7080Header.Top = 0F;
            this.shape7080Header.Width = 0.34F;
            // 
            // shape8090Header
            // 
            this.shape8090Header.Border.BottomColor = System.Drawing.Color.Black;
            this.shape8090Header.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape8090Header.Border.LeftColor = System.Drawing.Color.Black;
            this.shape8090Header.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape8090Header.Border.RightColor = System.Drawing.Color.Black;
            this.shape8090Header.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape8090Header.Border.TopColor = System.Drawing.Color.Black;
            this.shape8090Header.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape8090Header.Height = 0.16F;
            this.shape8090Header.Left = 2.19F;
            this.shape8090Header.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape8090Header.Name = "shape8090Header";
            this.shape8090Header.RoundingRadius = 9.999999F;
            this.shape8090Header.Top = 0F;
            this.shape8090Header.Width = 0.34F;
            // 
            // shape90Header
            // 
            this.shape90Header.Border.BottomColor = System.Drawing.Color.Black;
            this.shape90Header.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape90Header.Border.LeftColor = System.Drawing.Color.Black;
            this.shape90Header.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape90Header.Border.RightColor = System.Drawing.Color.Black;
            this.shape90Header.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape90Header.Border.TopColor = System.Drawing.Color.Black;
            this.shape90Header.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.shape90Header.Height = 0.16F;
            this.shape90Header.Left = 2.53F;
            this.shape90Header.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape90Header.Name = "shape90Header";
            this.shape90Header.RoundingRadius = 9.999999F;
            this.shape90Header.Top = 0F;
            this.shape90Header.Width = 0.27F;
            // 
            // lbl6069
            // 
            this.lbl6069.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl6069.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl6069.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl6069.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl6069.Border.RightColor = System.Drawing.Color.Black;
            this.lbl6069.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl6069.Border.TopColor = System.Drawing.Color.Black;
            this.lbl6069.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl6069.Height = 0.125F;
            this.lbl6069.HyperLink = null;
            this.lbl6069.Left = 1.52F;
            this.lbl6069.MultiLine = false;
            this.lbl6069.Name = "lbl6069";
            this.lbl6069.Style = "text-align: center; font-weight: bold; font-size: 7pt; white-space: nowrap; vert" +
                "ical-align: middle; ";
            this.lbl6069.Text = "60-69";
            this.lbl6069.Top = 0.02F;
            this.lbl6069.Width = 0.28F;
            // 
            // lbl7079
            // 
            this.lbl7079.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl7079.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl7079.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl7079.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl7079.Border.RightColor = System.Drawing.Color.Black;
            this.lbl7079.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl7079.Border.TopColor = System.Drawing.Color.Black;
            this.lbl7079.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl7079.Height = 0.12F;
            this.lbl7079.HyperLink = null;
            this.lbl7079.Left = 1.88F;
            this.lbl7079.MultiLine = false;
            this.lbl7079.Name = "lbl7079";
            this.lbl7079.Style = "text-align: center; font-weight: bold; font-size: 7pt; white-space: nowrap; vert" +
                "ical-align: middle; ";
            this.lbl7079.Text = "70-79";
            this.lbl7079.Top = 0.02F;
            this.lbl7079.Width = 0.28F;
            // 
            // lbl8089
            // 
            this.lbl8089.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl8089.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl8089.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl8089.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl8089.Border.RightColor = System.Drawing.Color.Black;
            this.lbl8089.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl8089.Border.TopColor = System.Drawing.Color.Black;
            this.lbl8089.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl8089.Height = 0.12F;
            this.lbl8089.HyperLink = null;
            this.lbl8089.Left = 2.22F;
            this.lbl8089.MultiLine = false;
            this.lbl8089.Name = "lbl8089";
            this.lbl8089.Style = "text-align: center; font-weight: bold; font-size: 7pt; white-space: nowrap; vert" +
                "ical-align: middle; ";
            this.lbl8089.Text = "80-89";
            this.lbl8089.Top = 0.02F;
            this.lbl8089.Width = 0.28F;
            // 
            // lbl90
            // 
            this.lbl90.Border.BottomColor = System.Drawing.Color.Black;
            this.lbl90.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl90.Border.LeftColor = System.Drawing.Color.Black;
            this.lbl90.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl90.Border.RightColor = System.Drawing.Color.Black;
            this.lbl90.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl90.Border.TopColor = System.Drawing.Color.Black;
            this.lbl90.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lbl90.Height = 0.12F;
            this.lbl90.HyperLink = null;
            this.lbl90.Left = 2.55F;
            this.lbl90.MultiLine = false;
            this.lbl90.Name = "lbl90";
            this.lbl90.Style = "text-align: center; font-weight: bold; font-size: 7pt; white-space: nowrap; vert" +
                "ical-align: middle; ";
            this.lbl90.Text = ">90";
            this.lbl90.Top = 0.02F;
            this.lbl90.Width = 0.22F;
            // 
            // lblMemoryID
            // 
            this.lblMemoryID.Border.BottomColor = System.Drawing.Color.Black;
            this.lblMemoryID.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblMemoryID.Border.LeftColor = System.Drawing.Color.Black;
            this.lblMemoryID.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblMemoryID.Border.RightColor = System.Drawing.Color.Black;
            this.lblMemoryID.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblMemoryID.Border.TopColor = System.Drawing.Color.Black;
            this.lblMemoryID.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.Solid;
            this.lblMemoryID.Height = 0.14F;
            this.lblMemoryID.HyperLink = null;
            this.lblMemoryID.Left = 0.05F;
            this.lblMemoryID.Name = "lblMemoryID";
            this.lblMemoryID.Style = "text-align: center; font-weight: bold; font-size: 7pt; white-space: nowrap; vert" +
                "ical-align: middle; ";
            this.lblMemoryID.Text = "Memory";
            this.lblMemoryID.Top = 0.01F;
            this.lblMemoryID.Width = 0.4F;
            // 
            // groupFooter
            // 
            this.groupFooter.Height = 0F;
            this.groupFooter.Name = "groupFooter";
            // 
            // groupHeaderCounter
            // 
            this.groupHeaderCounter.DataField = "@memoryID";
            this.groupHeaderCounter.Height = 0F;
            this.groupHeaderCounter.Name = "groupHeaderCounter";
            // 
            // groupFooterCounter
            // 
            this.groupFooterCounter.Height = 0F;
            this.groupFooterCounter.Name = "groupFooterCounter";
            // 
            // AverageInput
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 2.82F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterCounter);
            this.Sections.Add(this.groupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-si" +
                        "ze: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryIDValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl40value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4049value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl5059value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl6069value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl7079value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl8089value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl90value)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl5059)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4049)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl40)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl6069)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl7079)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl8089)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl90)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
    }
}
