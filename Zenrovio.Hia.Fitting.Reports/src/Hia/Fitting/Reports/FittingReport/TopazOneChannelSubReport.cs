/*
 * Renders a table of per-channel adjustment values from XML data, with one header row of channel
 * IDs and one detail row per record. When the report starts, the first XML node is parsed and its
 * channel count is used to build every control in code, so the number of columns follows the data
 * rather than the designer. Each header and detail row has a fixed-width grey name cell on the
 * left, followed by equal-width channel cells that fill the rest of the print width. As each
 * detail row is formatted, the current node is parsed again, and its name and values are written
 * into controls looked up by the names given at layout time.
 */
using System;
using System.Drawing;
using DataDynamics.ActiveReports.DataSources;
using InspireStringEnums;
using Zenrovio.Hia.Fitting.Reports.Schemas;
using Zenrovio.Hia.Fitting.Reports.Utils;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
    /// <summary>
    /// Summary description for TopazOneChannelSubReport.
    /// </summary>
    public class TopazOneChannelSubReport : AutoSizingActiveReport
    {
        /// <summary>
        /// Parsed from the first data node at report start; it supplies the header channel IDs and,
        /// through its length, the column count.
        /// </summary>
        private ChannelsAdjustmentElement _channel;
        /// <summary>
        /// Width of the left name column in report units; the channel columns share whatever
        /// remains of the print width.
        /// </summary>
        private float _adjustWidth = 1.54f;
        /// <summary>
        /// Matches the PrintWidth set in InitializeComponent, so the last channel column ends at
        /// the right edge of the printable area.
        /// </summary>
        private float _printWidth = 7.5f;
        /// <summary>
        /// Overwritten with the first record's channel count before the layout is built, so this
        /// starting value does not reach the layout.
        /// </summary>
        private int _numberOfChannels = 16;

        public TopazOneChannelSubReport()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Adds controls to the group header and detail sections. It must run only after _channel
        /// is set, because the header labels read channel IDs from it. Every control sits at Y 0
        /// with the same height as both sections, so each section is a single row.
        /// </summary>
        private void InitializeLayout()
        {
            var lineColor = Color.LightGray;
            var elementHeight = .13f;
            var locationX = 0f;
            var locationY = 0f;
            // Grey background for the header row's name cell, at the same place and size as the
            // label added below.
            var sectionMain1 = new DataDynamics.ActiveReports.Shape();
            this.groupHeader1.Controls.Add(sectionMain1);
            sectionMain1.BackColor = lineColor;
            sectionMain1.Border.BottomColor = Color.Black;
            sectionMain1.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            sectionMain1.Border.LeftColor = Color.Black;
            sectionMain1.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            sectionMain1.Border.RightColor = Color.Black;
            sectionMain1.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            sectionMain1.Border.TopColor = Color.Black;
            sectionMain1.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            sectionMain1.Location = new PointF(locationX, locationY);
            sectionMain1.Size = new SizeF(_adjustWidth, elementHeight);
            // Matching grey background for the name cell in each detail row.
            var sectionMain2 = new DataDynamics.ActiveReports.Shape();
            this.detail.Controls.Add(sectionMain2);
            sectionMain2.BackColor = lineColor;
            sectionMain2.Border.BottomColor = Color.Black;
            sectionMain2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            sectionMain2.Border.LeftColor = Color.Black;
            sectionMain2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            sectionMain2.Border.RightColor = Color.Black;
            sectionMain2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            sectionMain2.Border.TopColor = Color.Black;
            sectionMain2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            sectionMain2.Location = new PointF(locationX, locationY);
            sectionMain2.Size = new SizeF(_adjustWidth, elementHeight);
            var header = new DataDynamics.ActiveReports.Label();
            this.groupHeader1.Controls.Add(header);
            header.Font = new Font("Arial", 6F);
            header.HyperLink = null;
            header.Location = new PointF(locationX, locationY);
            header.Name = "lblChannelAdjustment";
            header.Size = new SizeF(_adjustWidth, elementHeight);
            header.Text = Audiology.AudiologyTranslator.GetString(AudiologyStringKeys.ChannelAdjustment);
            var detail = new DataDynamics.ActiveReports.Label();
            this.detail.Controls.Add(detail);
            detail.Font = new Font("Arial", 6F);
            detail.HyperLink = null;
            detail.Location = new PointF(locationX, locationY);
            detail.Name = "lblChannelAdjustmentValue";
            detail.Size = new SizeF(_adjustWidth, elementHeight);
            // Left empty here; detail_Format finds this label by its name and writes each record's
            // name into it.
            detail.Text = null;
            // Splits the rest of the print width evenly: with 16 channels, each column is (7.5 -
            // 1.54) / 16 = 0.3725 wide.
            var sizeDimension = new SizeF((_printWidth - _adjustWidth) / _numberOfChannels, elementHeight);
            for (var i = 0; i < _numberOfChannels; i++)
            {
                // Columns start right after the name cell: column 0 at X 1.54 and column 15 at
                // 1.54 + 15 * 0.3725 = 7.1275, so the last column ends at 7.5.
                var currentPoint = new PointF(sectionMain1.Location.X + sectionMain1.Size.Width + sizeDimension.Width * i, 0.0f);
                var sectionLine1 = new DataDynamics.ActiveReports.Shape();
                this.groupHeader1.Controls.Add(sectionLine1);
                sectionLine1.BackColor = lineColor;
                sectionLine1.Border.BottomColor = Color.Black;
                sectionLine1.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
                sectionLine1.Border.LeftColor = Color.Black;
                sectionLine1.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
                sectionLine1.Border.RightColor = Color.Black;
                sectionLine1.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
                sectionLine1.Border.TopColor = Color.Black;
                sectionLine1.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
                sectionLine1.Location = currentPoint;
                sectionLine1.Size = sizeDimension;
                // Detail channel cell background, which has no grey fill set, unlike the header
                // cell above it.
                var sectionLine2 = new DataDynamics.ActiveReports.Shape();
                this.detail.Controls.Add(sectionLine2);
                sectionLine2.Border.BottomColor = Color.Black;
                sectionLine2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
                sectionLine2.Border.LeftColor = Color.Black;
                sectionLine2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
                sectionLine2.Border.RightColor = Color.Black;
                sectionLine2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
                sectionLine2.Border.TopColor = Color.Black;
                sectionLine2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
                sectionLine2.Location = currentPoint;
                sectionLine2.Size = sizeDimension;
                var headerChannelControl = new DataDynamics.ActiveReports.Label();
                this.groupHeader1.Controls.Add(headerChannelControl);
                headerChannelControl.Font = new Font("Arial", 6F);
                headerChannelControl.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
                headerChannelControl.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
                headerChannelControl.HyperLink = null;
                headerChannelControl.Location = currentPoint;
                // Formatted with the invariant culture so the name is built the same way as the
                // lookup keys in detail_Format.
                headerChannelControl.Name = "lblHeaderChannel" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                headerChannelControl.Size = sizeDimension;
                // Header IDs come from the first record only; later records never change the
                // header text.
                headerChannelControl.Text = _channel.channelAdjustment[i].ID;
                var detailChannelControl = new DataDynamics.ActiveReports.TextBox();
                this.detail.Controls.Add(detailChannelControl);
                detailChannelControl.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
                detailChannelControl.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
                detailChannelControl.Font = new Font("Arial", 6F);
                detailChannelControl.Location = currentPoint;
                // detail_Format looks up this text box by this exact name to fill in the channel
                // value for each row.
                detailChannelControl.Name = "txtDetailChannel" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                detailChannelControl.OutputFormat = null;
                detailChannelControl.Size = sizeDimension;
                detailChannelControl.Text = null;
            }
        }

        #region ActiveReports Designer generated code

        /// <summary>
        /// Runs before any row is rendered; the layout depends on the data, so parsing must come
        /// before InitializeLayout.
        /// </summary>
        private void TopazOneChannelSubReport_ReportStart(object sender, EventArgs e)
        {
            // Reads node 0 of the XML source, so the data source must hold at least one node.
            _channel = SerializationUtils.GetChannelsSpecificInfo(((XMLDataSource)DataSource).NodeList[0].OuterXml);
            _numberOfChannels = _channel.channelAdjustment.Length;
            InitializeLayout();
        }

        /// <summary>
        /// Runs for each detail row; the data source's CurrentPosition picks the node for the row
        /// being formatted.
        /// </summary>
        private void detail_Format(object sender, EventArgs e)
        {
            var dataSource = (XMLDataSource)DataSource;
            var channel = SerializationUtils.GetChannelsSpecificInfo(dataSource.NodeList[dataSource.CurrentPosition].OuterXml);
            // Loops over the first record's count, so each record must carry at least that many
            // channel adjustments for the index below to stay in range.
            for (int i = 0; i < _numberOfChannels; i++)
            {
                // Fills the row's name cell; the key must match the name assigned in
                // InitializeLayout.
                var header = (DataDynamics.ActiveReports.Label)detail.Controls["lblChannelAdjustmentValue"];
                header.Text = channel.name;
                // The value for channel i goes into the text box in column i, pairing by position
                // with the header ID at the same index.
                var value = (DataDynamics.ActiveReports.TextBox)detail.Controls["txtDetailChannel" + i.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                value.Text = channel.channelAdjustment[i].Value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Defines the three sections and hooks up the handlers. The header and detail heights of
        /// 0.13 match elementHeight in InitializeLayout, and the footer is hidden with zero height.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.Resources.ResourceManager(typeof(TopazOneChannelSubReport));

            this.groupHeader1 = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Height = 0.13F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // groupHeader1
            // 
            this.groupHeader1.CanGrow = false;
            this.groupHeader1.Height = 0.13F;
            this.groupHeader1.Name = "groupHeader1";
            // 
            // groupFooter1
            // 
            this.groupFooter1.Height = 0F;
            this.groupFooter1.Name = "groupFooter1";
            this.groupFooter1.Visible = false;
            // 
            // TopazOneChannelSubReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.groupHeader1);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter1);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            this.ReportStart += new System.EventHandler(this.TopazOneChannelSubReport_ReportStart);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion ActiveReport Designer generated code

        /// <summary>
        /// Holds the header row of channel IDs; it cannot grow, so its height stays at a single
        /// 0.13 row.
        /// </summary>
        private DataDynamics.ActiveReports.GroupHeader groupHeader1;
        private DataDynamics.ActiveReports.GroupFooter groupFooter1;
    }
}
