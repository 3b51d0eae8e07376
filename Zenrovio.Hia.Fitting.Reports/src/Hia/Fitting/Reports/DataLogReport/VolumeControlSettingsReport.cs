/*
 * Renders a small report section that shows volume control settings as a vertical scale, with
 * markers for memory levels and one average marker. The internal constructors localize the labels,
 * deserialize the XML into _volCSSet and keep the instrument colour. The private constructor
 * builds the layout. When the report engine raises ReportStart, the handler adds the bar control
 * to the detail section and fills its markers from _volCSSet, so that data must be set before the
 * report runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using DataDynamics.ActiveReports;
using Zenrovio.Hia.Fitting.Reports.Schemas;
using Zenrovio.Hia.Fitting.Reports.Utils;
using DataDynamics.ActiveReports.Document;
using System.Drawing.Drawing2D;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.Controls;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils;
using Zenrovio.Hia.Audiology;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
    [global::System.Reflection.Obfuscation(Exclude = true)]
    internal class VolumeControlSettingsReport : AutoSizingActiveReport, ILocalize
    {
        #region Private Member Deceleration

        /// <summary>
        /// Deserialized settings; each element supplies a memory ID and a value that becomes a
        /// marker in ReportStart.
        /// </summary>
        VolumeControlSettingsSet _volCSSet;
        /// <summary>
        /// Colour given to every marker built in ReportStart.
        /// </summary>
        Color _haInstrumentColor;

        //Tatra product support
        Audiology.Definition.ProductType _productType;

        #endregion

        #region Constructor

        #region Internal

        /// <summary>
        /// Localize runs after this() has called InitializeComponent, so the labels it writes
        /// already exist.
        /// </summary>
        internal VolumeControlSettingsReport(string xmlString, Color haInstrumentColor)
            : this()
        {
            //set the text related to this report to the UI language currently selected by the clinician
            Localize(this);
            _volCSSet = SerializationUtils.GetVolumeControlSettingsData(xmlString);
            _haInstrumentColor = haInstrumentColor;
        }

        //Variant for Tatra products
        internal VolumeControlSettingsReport(string xmlString, Color haInstrumentColor, Audiology.Definition.ProductType productType)
            : this(xmlString, haInstrumentColor)
        {
            // Stored after the chained constructor has parsed the XML, and handed to the bar
            // control in ReportStart. The two-argument constructor leaves it at the enum's default
            // value.
            _productType = productType;
        }

        #endregion

        #region Private

        private VolumeControlSettingsReport()
        {
            InitializeComponent();
        }

        #endregion
        #endregion

        #region Delegates
        public void Localize(ActiveReport target)
        {
            // Each label text is looked up by an offset past StringIndexMaximum and replaces the
            // English default set in InitializeComponent.
            lblAverageUserSettings.Text = AudiologyTranslator.GetString(AudiologyStringKeys.StringIndexMaximum + 591 + 1);
            lblProgrammedSetting.Text = AudiologyTranslator.GetString(AudiologyStringKeys.StringIndexMaximum + 590 + 1);
            lblTitle.Text = AudiologyTranslator.GetString(AudiologyStringKeys.StringIndexMaximum + 592 + 1);
        }
        #endregion

        #region Private Member Functions
        /// <summary>
        /// Runs when the report engine starts, after a constructor has set _volCSSet, the marker
        /// colour and the product type.
        /// </summary>
        private void VolumeControlSettingsReport_ReportStart(object sender, EventArgs e)
        {
            CustomControl barCC = new CustomControl(typeof(Controls.VolumeControlSettingsControl));
            barCC.Name = "customControl";
            detail.Controls.Add(barCC);
            barCC.Location = new PointF(0.4F, 0.05F);
            barCC.Size = new SizeF(1.2F, 1.19F);

            // The wrapper places the bar in the detail section, and the hosted control is
            // configured through this cast. The Y shift moves the control 5 down within the
            // wrapper.
            Controls.VolumeControlSettingsControl volumeBar = (Controls.VolumeControlSettingsControl)barCC.Control;
            volumeBar.BackColor = Color.White;
            volumeBar.Size = new Size(110, 109);
            volumeBar.Location = new Point(volumeBar.Location.X, volumeBar.Location.Y + 5);
            // The scale runs from 0 to 15, and DisplayMinimumAtTop below puts 0 at the top.
            volumeBar.Maximum = 15;
            volumeBar.Minimum = 0;

            // Set the custom properties;
            volumeBar.CenterBarBackColor = Color.LightGray;
            volumeBar.CenterBarHighlightedRangeColor = Color.FromArgb(255, 250, 143, 90);
            volumeBar.CenterBarMargin = 0;
            volumeBar.CenterBarMarginLeftColor = Color.LightGray;
            volumeBar.CenterBarMarginRightColor = Color.LightGray;
            volumeBar.CenterBarWidth = 15;
            volumeBar.GradiantStyle = LinearGradientMode.Vertical;
            volumeBar.CenterThermometerHorizontally = true;
            volumeBar.DisplayMinimumAtTop = true;
            volumeBar.EndCapHeight = 7;
            volumeBar.Font = new Font("Arial", 6, FontStyle.Bold);
            volumeBar.MarkerAreaWidth = 25;
            volumeBar.ProductTypeField = _productType;
            volumeBar.ScaleTickMarkLength = 10;
            volumeBar.ScaleAreaWidth = 25;
            volumeBar.ScaleFont = new Font("Arial", 7, FontStyle.Regular);
            volumeBar.ScaleColor = Color.Black;


            //Populate the markers
            for (int i = 0; i < _volCSSet.volumeControlSettingsElement.Length; i++)
            {
                // Each element becomes a marker at its value truncated to int, labelled with its
                // memory ID. If a marker in MarkerList already has that value, the ID is added to
                // that marker's labels instead, so memories 1 and 3 both at 8 give one marker
                // labelled 1 and 3. Only MarkerList is searched, so an ID-0 element that matches
                // an existing memory marker becomes a label there. Otherwise an ID-0 element
                // becomes AvgMarker, replacing any earlier one.
                MarkerItem markerItemCurr = new MarkerItem(_haInstrumentColor, (int)_volCSSet.volumeControlSettingsElement[i].value, string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}", _volCSSet.volumeControlSettingsElement[i].memoryID));
                bool addedInTheLabelList = false;
                foreach (MarkerItem maker in volumeBar.MarkerList)
                {
                    if (maker.Value == markerItemCurr.Value)
                    {
                        maker.LabelsList.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}", _volCSSet.volumeControlSettingsElement[i].memoryID));
                        addedInTheLabelList = true;
                        break;
                    }
                }
                if (!addedInTheLabelList)
                {
                    if (_volCSSet.volumeControlSettingsElement[i].memoryID != 0)
                    {
                        volumeBar.MarkerList.Add(markerItemCurr);
                    }
                    else
                    {
                        volumeBar.AvgMarker = markerItemCurr;
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base class
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: two side labels in a fixed-height detail section and the title in the
        /// group footer, with label locations read from the resource file. The ReportStart handler
        /// is attached at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VolumeControlSettingsReport));
            this.lblProgrammedSetting = new DataDynamics.ActiveReports.Label();
            this.lblAverageUserSettings = new DataDynamics.ActiveReports.Label();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            this.lblTitle = new DataDynamics.ActiveReports.Label();
            ((System.ComponentModel.ISupportInitialize)(this.lblProgrammedSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAverageUserSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTitle)).BeginInit();
            // 
            // detail
            // 
            this.detail.CanGrow = false;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.lblProgrammedSetting,
            this.lblAverageUserSettings});
            this.detail.Height = 1.24F;
            this.detail.KeepTogether = true;
            this.detail.Name = "detail";
            // 
            // lblProgrammedSetting
            // 
            this.lblProgrammedSetting.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lblProgrammedSetting.Angle = 900;
            this.lblProgrammedSetting.Font = new System.Drawing.Font("Arial", 8F);
            this.lblProgrammedSetting.HyperLink = null;
            this.lblProgrammedSetting.Location = ((System.Drawing.PointF)(resources.GetObject("lblProgrammedSetting.Location")));
            this.lblProgrammedSetting.Name = "lblProgrammedSetting";
            this.lblProgrammedSetting.Size = new System.Drawing.SizeF(0.4F, 1.24F);
            this.lblProgrammedSetting.Text = "Programmed Setting";
            this.lblProgrammedSetting.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
            // 
            // lblAverageUserSettings
            // 
            this.lblAverageUserSettings.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lblAverageUserSettings.Angle = 900;
            this.lblAverageUserSettings.Font = new System.Drawing.Font("Arial", 8F);
            this.lblAverageUserSettings.HyperLink = null;
            this.lblAverageUserSettings.Location = ((System.Drawing.PointF)(resources.GetObject("lblAverageUserSettings.Location")));
            this.lblAverageUserSettings.Name = "lblAverageUserSettings";
            this.lblAverageUserSettings.Size = new System.Drawing.SizeF(0.4F, 1.24F);
            this.lblAverageUserSettings.Text = "Average User Settings";
            this.lblAverageUserSettings.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
            // 
            // groupHeader
            // 
            this.groupHeader.Height = 0F;
            this.groupHeader.Name = "groupHeader";
            // 
            // groupFooter
            // 
            this.groupFooter.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.lblTitle});
            this.groupFooter.Height = 0.2F;
            this.groupFooter.Name = "groupFooter";
            // 
            // lblTitle
            // 
            this.lblTitle.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lblTitle.Font = new System.Drawing.Font("Arial", 8F);
            this.lblTitle.HyperLink = null;
            this.lblTitle.Location = ((System.Drawing.PointF)(resources.GetObject("lblTitle.Location")));
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.SizeF(1.95F, 0.16F);
            this.lblTitle.Text = "Volume Control Settings";
            this.lblTitle.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
            // 
            // VolumeControlSettingsReport
            // 
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 2F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter);
            this.ReportStart += new System.EventHandler(this.VolumeControlSettingsReport_ReportStart);
            ((System.ComponentModel.ISupportInitialize)(this.lblProgrammedSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAverageUserSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTitle)).EndInit();

        }
        #endregion

        #region Control Definition
        private GroupHeader groupHeader;
        private GroupFooter groupFooter;
        /// <summary>
        /// Stays null unless designer components are added, which is why Dispose checks it.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Label lblTitle;
        private Label lblProgrammedSetting;
        private Label lblAverageUserSettings;
        #endregion
    }
}
