/*
 * Builds a data-log table of features, each with a colored header showing its name, value and a
 * localized suffix, followed by a row of memory columns with their active values. The constructor
 * lays out the designer sections and loads the localized strings. At ReportStart the XML node at
 * the data source's current position is deserialized once, and its memory count sets how many
 * equally wide columns are added to the memory-ID header and detail sections. Each time a feature
 * group header formats, its colors and text are taken from that record's featureType, featureName
 * and featureValue attributes.
 */
namespace Zenrovio.Hia.Fitting.Reports.DataLogReport {
    using System;
    using System.Drawing;
    using System.Resources;
    using System.Reflection;
    using DataDynamics.ActiveReports;
    using DataDynamics.ActiveReports.DataSources;
    using DataDynamics.ActiveReports.Document;
    using Zenrovio.Hia.Fitting.Reports.Schemas;
    using Zenrovio.Hia.Fitting.Reports.Utils;
    using Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils;
    using InspireStringEnums;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Summary description for InactiveFeaturesReport.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    class InactiveFeaturesReport : AutoSizingActiveReport, ILocalize {

        /// <summary>
        /// Localized texts filled by Localize; ReportStart and groupHeader_Format read them, so
        /// they must be set before the report runs.
        /// </summary>
        string string_memory = String.Empty;
        string string_NoAdaptiveFA = String.Empty;
        string string_PercentageActive = String.Empty;

        /// <summary>
        /// Width reserved at the left of the detail row for the percentage-active caption; the
        /// memory columns share the rest of the print width.
        /// </summary>
        float _locationOffset = 1.7f;
        float _baseLabelArea;
        float _labelOffset;
        int _numberOfLabels;

        SizeF _percentageActiveSize;

        /// <exclude/>
        internal InactiveFeaturesReport()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the strings are loaded before any report event
            // can use them.
            Localize(this);
        }
        /// <exclude/>
        public void Localize(DataDynamics.ActiveReports.ActiveReport target)
        {
            this.string_memory = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(AudiologyStringKeys.MemoryLabel);
            this.string_NoAdaptiveFA = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(AudiologyStringKeys.FnFaNoAdaptiveFA);
            this.string_PercentageActive = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(AudiologyStringKeys.PercentageActive);
        }
        private void InactiveFeaturesReport_ReportStart(Object sender, EventArgs e)
        {
            // Deserializes the outer XML of the record at the data source's current position;
            // every column built below comes from this one element.
            InactiveFeatureElement inactiveFeatureElement = SerializationUtils.GetInactiveFeatureElement(((XMLDataSource)this.DataSource).NodeList[((XMLDataSource)this.DataSource).CurrentPosition].OuterXml);

            // Add horizontal line
            Shape shpHorizontalLine = new Shape();
            shpHorizontalLine.Location = new PointF(0f, 0f);
            shpHorizontalLine.Size = new SizeF(7.5f, 0.12f);
            shpHorizontalLine.LineColor = Color.FromArgb(153, 153, 153);
            this.groupHeaderMemoryID.Controls.Add(shpHorizontalLine);

            this._numberOfLabels = inactiveFeatureElement.inactiveFeatureMemoriesData.inactiveFeatureMemoryData.Length;
            // With PrintWidth 7.5 and 4 memories, each column is (7.5 − 1.7) / 4 = 1.45 wide.
            this._baseLabelArea = (this.PrintWidth - this._locationOffset) / this._numberOfLabels;
            this._percentageActiveSize = new SizeF(this._locationOffset, 0.12f);

            Shape shpBox = new Shape();
            shpBox.Location = new PointF(0, 0);
            shpBox.Size = this._percentageActiveSize;
            shpBox.LineColor = Color.FromArgb(153, 153, 153);
            this.detail.Controls.Add(shpBox);

            // The caption label takes the same location and size as the box above, so its text
            // sits inside that box.
            Label lblPercentage = new Label();
            lblPercentage.Location = new PointF(0f, 0f);
            lblPercentage.Size = this._percentageActiveSize;
            lblPercentage.Font = new Font("Arial", 6f, FontStyle.Bold);
            lblPercentage.Alignment = TextAlignment.Center;
            lblPercentage.VerticalAlignment = VerticalTextAlignment.Middle;
            lblPercentage.Text = string_PercentageActive;
            this.detail.Controls.Add(lblPercentage);


            for (int i = 0; i < this._numberOfLabels; i++)
            {
                // Columns start after the caption width; in the 4-memory case column 2 starts at
                // 1.7 + 2 × 1.45 = 4.6, plus _labelOffset.
                PointF locationMemory = new PointF((float)this._locationOffset + i * this._baseLabelArea + this._labelOffset, 0);
                SizeF sizeMemory = new SizeF(this._baseLabelArea, 0.12f);

                Label lblMemory = new Label();
                lblMemory.Location = locationMemory;
                lblMemory.Size = sizeMemory;
                lblMemory.Alignment = TextAlignment.Center;
                lblMemory.VerticalAlignment = VerticalTextAlignment.Middle;
                lblMemory.Font = new Font("Arial", 6f, FontStyle.Bold);
                lblMemory.Text = string.Format(CultureInfo.CurrentCulture, "{0} {1}",string_memory, inactiveFeatureElement.inactiveFeatureMemoriesData.inactiveFeatureMemoryData[i].memoryID);
                this.groupHeaderMemoryID.Controls.Add(lblMemory);

                // The border shape and the value label below reuse the header label's rectangle,
                // so each value is framed in the detail row directly under its memory caption.
                Shape shpMemory = new Shape();
                shpMemory.Location = locationMemory;
                shpMemory.Size = sizeMemory;
                shpMemory.LineColor = Color.FromArgb(153, 153, 153);
                this.detail.Controls.Add(shpMemory);

                Label lblValue = new Label();
                lblValue.Location = locationMemory;
                lblValue.Size = sizeMemory;
                lblValue.Alignment = TextAlignment.Center;
                lblValue.VerticalAlignment = VerticalTextAlignment.Middle;
                lblValue.Font = new Font("Arial", 6f, FontStyle.Bold);
                lblValue.Text = string.Format(CultureInfo.CurrentCulture, "{0}", inactiveFeatureElement.inactiveFeatureMemoriesData.inactiveFeatureMemoryData[i].activeValue);
                this.detail.Controls.Add(lblValue);
            }
        }

        private void groupHeader_Format(Object sender, EventArgs e)
        {
            // featureType is expected to hold an EnvironmentType member name, which selects the
            // header colors.
            string featurePath = ((XMLDataSource)this.DataSource).NodeList[((XMLDataSource)this.DataSource).CurrentPosition].Attributes["featureType"].Value;
            Zenrovio.Hia.Audiology.Instrument.EnvironmentType environment = Zenrovio.Hia.Audiology.Instrument.EnvironmentType.NotSet;

            try
            {
                environment = (Zenrovio.Hia.Audiology.Instrument.EnvironmentType)Enum.Parse(typeof(Zenrovio.Hia.Audiology.Instrument.EnvironmentType), featurePath);
            }
            catch (ArgumentException)
            {
                environment = Zenrovio.Hia.Audiology.Instrument.EnvironmentType.NotSet;
            }
            finally
            {
                // Colors are applied in finally, so the header is colored whether or not the type
                // parsed, using NotSet in the latter case.
                this.shapeHeader.BackColor = ServiceUtils.GetBackColorByName(environment);
                this.lblFeatureName.ForeColor = ServiceUtils.GetForeColorByName(environment);

                // The text is the name, then the value with a percent sign, then the localized
                // suffix: featureName "X" with featureValue "40" gives "X 40% " followed by that
                // suffix.
                this.lblFeatureName.Text = string.Format(CultureInfo.CurrentCulture, "{0} {1}% {2}", ((XMLDataSource)this.DataSource).NodeList[((XMLDataSource)this.DataSource).CurrentPosition].Attributes["featureName"].Value, ((XMLDataSource)this.DataSource).NodeList[((XMLDataSource)this.DataSource).CurrentPosition].Attributes["featureValue"].Value, string_NoAdaptiveFA);
            }
        }

        /// <exclude/>
        protected override void Dispose( bool disposing ) {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #region ActiveReport Designer generated code
        private DataDynamics.ActiveReports.GroupHeader groupHeader = null;
        private DataDynamics.ActiveReports.GroupFooter groupFooter = null;
        private DataDynamics.ActiveReports.Shape shapeHeader = null;
        private DataDynamics.ActiveReports.Label lblFeatureName = null;
        private DataDynamics.ActiveReports.GroupHeader groupHeaderMemoryID = null;
        private DataDynamics.ActiveReports.GroupFooter groupFooterMemoryID = null;
        private System.ComponentModel.Container components = null;
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InactiveFeaturesReport));
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.shapeHeader = new DataDynamics.ActiveReports.Shape();
            this.lblFeatureName = new DataDynamics.ActiveReports.Label();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            this.groupHeaderMemoryID = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooterMemoryID = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.lblFeatureName)).BeginInit();
            // 
            // detail
            // 
            this.detail.CanGrow = false;
            this.detail.Height = 0.12F;
            this.detail.Name = "detail";
            // 
            // groupHeader
            // 
            this.groupHeader.CanGrow = false;
            this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeHeader,
            this.lblFeatureName});
            this.groupHeader.DataField = "@featureName";
            this.groupHeader.Height = 0.2F;
            this.groupHeader.Name = "groupHeader";
            this.groupHeader.Format += new System.EventHandler(this.groupHeader_Format);
            // 
            // shapeHeader
            // 
            this.shapeHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeHeader.LineWeight = 2F;
            this.shapeHeader.Location = ((System.Drawing.PointF)(resources.GetObject("shapeHeader.Location")));
            this.shapeHeader.Name = "shapeHeader";
            this.shapeHeader.Size = new System.Drawing.SizeF(7.5F, 0.2F);
            // 
            // lblFeatureName
            // 
            this.lblFeatureName.DataField = "@featureName";
            this.lblFeatureName.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.lblFeatureName.HyperLink = null;
            this.lblFeatureName.Location = ((System.Drawing.PointF)(resources.GetObject("lblFeatureName.Location")));
            this.lblFeatureName.Name = "lblFeatureName";
            this.lblFeatureName.Size = new System.Drawing.SizeF(7.375F, 0.16F);
            this.lblFeatureName.Text = "";
            this.lblFeatureName.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
            // 
            // groupFooter
            // 
            this.groupFooter.CanGrow = false;
            this.groupFooter.Height = 0.05F;
            this.groupFooter.Name = "groupFooter";
            // 
            // groupHeaderMemoryID
            // 
            this.groupHeaderMemoryID.CanGrow = false;
            this.groupHeaderMemoryID.Height = 0.12F;
            this.groupHeaderMemoryID.Name = "groupHeaderMemoryID";
            // 
            // groupFooterMemoryID
            // 
            this.groupFooterMemoryID.CanGrow = false;
            this.groupFooterMemoryID.Height = 0F;
            this.groupFooterMemoryID.Name = "groupFooterMemoryID";
            this.groupFooterMemoryID.Visible = false;
            // 
            // InactiveFeaturesReport
            // 
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.groupHeaderMemoryID);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterMemoryID);
            this.Sections.Add(this.groupFooter);
            this.ReportStart += new System.EventHandler(this.InactiveFeaturesReport_ReportStart);
            ((System.ComponentModel.ISupportInitialize)(this.lblFeatureName)).EndInit();
        }
        #endregion
    }
}
