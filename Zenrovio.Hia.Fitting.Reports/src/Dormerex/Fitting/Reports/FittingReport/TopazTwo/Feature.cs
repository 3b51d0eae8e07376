/*
 * Builds a sub-report table with one row per feature: a grey left column holds the feature name,
 * and one column per memory holds either a text value or a checkmark image. The constructor stores
 * the memory names and the image, and InitializeComponent sets up the sections and hooks the
 * events. When the report starts, InitializeLayout creates the header and detail controls, sized
 * by the memory count. For each detail row, detail_Format deserializes the data source's current
 * XML node and fills those controls, finding them by the names InitializeLayout gave them, so the
 * two methods must agree on names and memory order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.Schemas;
using Zenrovio.Hia.Fitting.Reports.Utils;
using DataDynamics.ActiveReports.DataSources;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.TopazTwo
{
    /// <summary>
    /// Summary description for Feature.
    /// </summary>
    public class Feature : AutoSizingActiveReport
    {
        /// <summary>
        /// Fixed when the object is built; it sets how many columns InitializeLayout creates and
        /// how many detail_Format fills.
        /// </summary>
        private int _numberOfMemories;
        /// <summary>
        /// Width of the left name column, in the same inch units as the page settings; the memory
        /// columns share what remains of _printWidth.
        /// </summary>
        private float _adjustWidth = 1.54f;
        private float _printWidth = 3.6f;
        /// <summary>
        /// Height of one detail row; the header uses twice this, matching the 0.13 and 0.26 section
        /// heights set in InitializeComponent.
        /// </summary>
        private float _height = 0.13f;
        private readonly Image _checkmark = null;
        /// <summary>
        /// Position i gives the header text of column i, and detail_Format matches each feature's
        /// memory entries against it by name.
        /// </summary>
        private IList<string> _memoryNames = null;

        public Feature(Image checkmark, IList<string> memoryNames)
        {
            // The list itself is kept, not a copy, and a null list throws at the Count read on the
            // next line.
            this._memoryNames = memoryNames;
            _numberOfMemories = memoryNames.Count;
            this._checkmark = checkmark;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Runs from ReportStart, so every control below exists before the first detail row is
        /// formatted.
        /// </summary>
        private void InitializeLayout()
        {
            //Header
            DataDynamics.ActiveReports.Shape shpHeaderLeft = new DataDynamics.ActiveReports.Shape();
            this.groupHeader.Controls.Add(shpHeaderLeft);
            shpHeaderLeft.BackColor = System.Drawing.Color.LightGray;
            shpHeaderLeft.Border.BottomColor = System.Drawing.Color.Transparent;
            shpHeaderLeft.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shpHeaderLeft.Border.LeftColor = System.Drawing.Color.Transparent;
            shpHeaderLeft.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shpHeaderLeft.Border.RightColor = System.Drawing.Color.Transparent;
            shpHeaderLeft.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shpHeaderLeft.Border.TopColor = System.Drawing.Color.Transparent;
            shpHeaderLeft.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shpHeaderLeft.Border.Color = System.Drawing.Color.Transparent;
            shpHeaderLeft.Location = new System.Drawing.PointF(0F, 0F);
            // Spans two row heights so the grey background fills the whole header section beside
            // the column titles.
            shpHeaderLeft.Size = new System.Drawing.SizeF(_adjustWidth, _height * 2);

            //Details
            DataDynamics.ActiveReports.Shape shpDetailLeft = new DataDynamics.ActiveReports.Shape();
            this.detail.Controls.Add(shpDetailLeft);
            shpDetailLeft.BackColor = System.Drawing.Color.LightGray;            
            shpDetailLeft.Border.BottomColor = System.Drawing.Color.Transparent;
            shpDetailLeft.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shpDetailLeft.Border.LeftColor = System.Drawing.Color.Transparent;
            shpDetailLeft.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shpDetailLeft.Border.RightColor = System.Drawing.Color.Transparent;
            shpDetailLeft.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shpDetailLeft.Border.TopColor = System.Drawing.Color.Transparent;
            shpDetailLeft.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shpDetailLeft.Border.Color = System.Drawing.Color.Transparent;
            shpDetailLeft.Location = new System.Drawing.PointF(0F, 0F);
            shpDetailLeft.Size = new System.Drawing.SizeF(_adjustWidth, _height);

            // Left Hand Label Fields
            DataDynamics.ActiveReports.Label lblChannelAdjustment = new DataDynamics.ActiveReports.Label();
            this.groupHeader.Controls.Add(lblChannelAdjustment);
            lblChannelAdjustment.Font = new System.Drawing.Font("Arial", 6F);
            lblChannelAdjustment.HyperLink = null;
            lblChannelAdjustment.Location = new System.Drawing.PointF(0F, 0F);
            lblChannelAdjustment.Name = "lblChannelAdjustment";
            lblChannelAdjustment.Size = new System.Drawing.SizeF(_adjustWidth, _height * 2);
            lblChannelAdjustment.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FeatureName);
            lblChannelAdjustment.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;

            // Left Hand Detail Fields
            DataDynamics.ActiveReports.Label lblChannelAdjustmentValue = new DataDynamics.ActiveReports.Label();
            this.detail.Controls.Add(lblChannelAdjustmentValue);
            lblChannelAdjustmentValue.Font = new System.Drawing.Font("Arial", 6F);
            lblChannelAdjustmentValue.HyperLink = null;
            lblChannelAdjustmentValue.Location = new System.Drawing.PointF(0F, 0F);
            lblChannelAdjustmentValue.Name = "lblChannelAdjustmentValue";
            lblChannelAdjustmentValue.Size = new System.Drawing.SizeF(_adjustWidth, _height);
            // Left blank here; detail_Format writes the feature name into it for each row.
            lblChannelAdjustmentValue.Text = string.Empty;
            lblChannelAdjustmentValue.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;

            // Splits the space right of the name column evenly, e.g. (3.6 - 1.54) / 2 memories =
            // 1.03 wide per column.
            SizeF fullChannelWidth = new SizeF((float)((_printWidth-_adjustWidth) / _numberOfMemories), _height);
            SizeF headerChannelWidth = new SizeF((float)((_printWidth - _adjustWidth) / _numberOfMemories), _height*2);

            // With no memory names the loop does not run, so only the name column is built.
            for (int i = 0; i < _numberOfMemories; i++)
            {
                // Columns start at the right edge of the name column; with 1.03-wide columns, i =
                // 0 and 1 sit at x = 1.54 and 2.57.
                PointF channelLocation = new PointF(shpHeaderLeft.Location.X + shpHeaderLeft.Size.Width + (fullChannelWidth.Width*i), 0);
                //Shapes
                //header
                DataDynamics.ActiveReports.Shape shpHeader = new DataDynamics.ActiveReports.Shape();
                this.groupHeader.Controls.Add(shpHeader);
                shpHeader.BackColor = System.Drawing.Color.LightGray;
                shpHeader.Location = channelLocation;
                shpHeader.Size = headerChannelWidth;

                //detail
                DataDynamics.ActiveReports.Shape shpDetail = new DataDynamics.ActiveReports.Shape();
                this.detail.Controls.Add(shpDetail);
                // Only the header cells are shaded; detail cells stay clear.
                shpDetail.BackColor = System.Drawing.Color.Transparent;
                shpDetail.Location = channelLocation;
                shpDetail.Size = fullChannelWidth;

                DataDynamics.ActiveReports.Label lblHeaderMemory = new DataDynamics.ActiveReports.Label();
                this.groupHeader.Controls.Add(lblHeaderMemory);
                lblHeaderMemory.Font = new System.Drawing.Font("Arial", 6F);                
                lblHeaderMemory.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
                lblHeaderMemory.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
                lblHeaderMemory.HyperLink = null;
                lblHeaderMemory.Location = channelLocation;
                // The index suffix is the lookup key detail_Format uses to find a column's
                // controls again.
                lblHeaderMemory.Name = "lblHeaderChannel" + i.ToString(CultureInfo.InvariantCulture);
                lblHeaderMemory.Size = headerChannelWidth;
                lblHeaderMemory.Text = _memoryNames[i];

                // The text box and the picture below share one location and size; detail_Format
                // shows only one of them per cell.
                DataDynamics.ActiveReports.TextBox txtDetailMemory = new DataDynamics.ActiveReports.TextBox();
                this.detail.Controls.Add(txtDetailMemory);
                txtDetailMemory.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
                txtDetailMemory.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
                txtDetailMemory.Font = new System.Drawing.Font("Arial", 6F);
                txtDetailMemory.Location = channelLocation;
                txtDetailMemory.Name = "txtDetailChannel" + i.ToString(CultureInfo.InvariantCulture);
                txtDetailMemory.OutputFormat = null;
                txtDetailMemory.Size = fullChannelWidth;
                txtDetailMemory.Text = string.Empty;

                DataDynamics.ActiveReports.Picture picDetailMemory = new DataDynamics.ActiveReports.Picture();
                this.detail.Controls.Add(picDetailMemory);
                picDetailMemory.Location = channelLocation;
                picDetailMemory.Name = "picDetailChannel" + i.ToString(CultureInfo.InvariantCulture);
                picDetailMemory.Size = fullChannelWidth;
                // Every column uses the same image, and detail_Format only switches its
                // visibility.
                picDetailMemory.Image = _checkmark;
            }
        }

        private void TopazOneChannelSubReport_ReportStart(object sender, EventArgs e)
        {
            InitializeLayout();
        }


        private void detail_Format(object sender, EventArgs e)
        {
            // The row data comes from the report's XML data source; any other source type gives
            // null here and the next line throws.
            XMLDataSource data = this.DataSource as XMLDataSource;
            // The current node's outer XML is deserialized with "featureInfo" as the root element
            // name, giving one feature per detail row.
            FeatureInfoElement featureElement = SerializationUtils.GetClassFromXML<FeatureInfoElement>(data.NodeList[data.CurrentPosition].OuterXml, "featureInfo");
            (this.detail.Controls["lblChannelAdjustmentValue"] as DataDynamics.ActiveReports.Label).Text = featureElement.featureName;                  

            for (int i = 0; i < _numberOfMemories; i++)
            {
                // When the feature has no name or no memory list, the memory cells are left blank
                // for this row.
                if (featureElement.featureName != null && featureElement.featureMemoryInfo != null)
                {
                    // The memory entry is matched by exact string equality with the column's name;
                    // SingleOrDefault throws if two entries share that name, and returns null if
                    // none matches.
                    FeatureMemoryInfoElement featureMemElem = featureElement.featureMemoryInfo.SingleOrDefault(fmi => fmi.memoryName == _memoryNames[i]);
                    if (featureMemElem != null)
                    {                        
                        // The control name must match the one built in InitializeLayout, or the
                        // as-cast yields null and the assignment throws.
                        DataDynamics.ActiveReports.TextBox txt = this.detail.Controls[string.Format(CultureInfo.InvariantCulture, "txtDetailChannel{0}", i)] as DataDynamics.ActiveReports.TextBox;
                        txt.Text = featureMemElem.value;
                        // A set showCheckMark hides the value text and shows the checkmark image
                        // in the same cell; otherwise the text shows and the image is hidden.
                        txt.Visible = !featureMemElem.showCheckMark;

                        (this.detail.Controls[string.Format(CultureInfo.InvariantCulture, "picDetailChannel{0}", i)] as DataDynamics.ActiveReports.Picture).Visible = featureMemElem.showCheckMark;
                    }
                    else
                    {
                        (this.detail.Controls[string.Format(CultureInfo.InvariantCulture, "txtDetailChannel{0}", i)] as DataDynamics.ActiveReports.TextBox).Text = "-";
                        (this.detail.Controls[string.Format(CultureInfo.InvariantCulture, "picDetailChannel{0}", i)] as DataDynamics.ActiveReports.Picture).Visible = false;
                    }
                }
                else
                {
                    (this.detail.Controls[string.Format(CultureInfo.InvariantCulture, "txtDetailChannel{0}", i)] as DataDynamics.ActiveReports.TextBox).Text = string.Empty;
                    (this.detail.Controls[string.Format(CultureInfo.InvariantCulture, "txtDetailChannel{0}", i)] as DataDynamics.ActiveReports.TextBox).Visible = true;
                    (this.detail.Controls[string.Format(CultureInfo.InvariantCulture, "picDetailChannel{0}", i)] as DataDynamics.ActiveReports.Picture).Visible = false;
                }
            } 
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }        

        #region ActiveReport Designer generated code
        /// <summary>
        /// The group header holds the column titles; the footer is added only as a section and is
        /// hidden with zero height.
        /// </summary>
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.GroupFooter groupFooter;

        /// <summary>
        /// Sets fixed section heights that must agree with _height in InitializeLayout. It adds the
        /// header, detail and footer sections in that order, and hooks detail_Format to each detail
        /// row and InitializeLayout to report start.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Channel));
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

            this.detail.CanGrow = false;
            this.detail.ColumnSpacing = 0F;
            this.detail.Height = 0.13F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);

            //
            // groupHeader
            //
            this.groupHeader.CanGrow = false;
            this.groupHeader.Height = 0.26F;
            this.groupHeader.Name = "groupHeader";
            //
            // groupFooter
            //
            this.groupFooter.Height = 0F;
            this.groupFooter.Name = "groupFooter";
            this.groupFooter.Visible = false;
            //
            // Feature
            //
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.4F;
            
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            this.ReportStart += new System.EventHandler(this.TopazOneChannelSubReport_ReportStart);            
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }        

        #endregion        
    }
}
