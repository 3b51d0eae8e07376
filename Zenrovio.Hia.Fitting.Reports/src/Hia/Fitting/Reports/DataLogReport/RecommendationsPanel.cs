/*
 * Renders the recommendations block for one instrument side. It has a title band in the side's
 * instrument color, a details band with serial number, firmware and data log dates, and a nested
 * memory panel for each memory record. The constructor fixes the side and its color and loads the
 * localized strings. Each memory node with content then gets a MemoriesRecommendationsPanel for
 * that side, and the header format handlers apply the color, title and row layout each time they
 * run.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils;
using Zenrovio.Hia.Fitting.Reports.Utils;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
  [Obfuscation(Exclude = true)]
  internal class RecommendationsPanel : AutoSizingActiveReport, ILocalize
  {
    #region Fields

    /// <summary>
    /// Side this panel reports on; it fills the title and is handed to each nested memory panel for
    /// its border color.
    /// </summary>
    private Side _sideID;
    private string _headerColor = string.Empty;
    private System.Drawing.Color _haInstrumentColor;
    /// <summary>
    /// Localized fragments that the STR_EAR_REC pattern combines with the side into the title.
    /// </summary>
    private string STR_EAR = string.Empty;
    private string STR_REC = string.Empty;

    #endregion // Fields

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    internal RecommendationsPanel(Side sideID)
      : this()
    {
      _sideID = sideID;
      _haInstrumentColor = ServiceUtils.GetInstrumentColorByID(sideID);
      // Runs last, so the designer texts of the labels are replaced before the report formats.
      Localize(this);
    }

    /// <summary>
    /// Constructor
    /// </summary>
    private RecommendationsPanel()
    {
      InitializeComponent();
    }

    #endregion // Constructors

    #region Methods

    /// <summary>
    /// Localizes the controls of this panel
    /// </summary>
    /// <param name="target">Target <see cref="ActiveReport"/></param>
    public void Localize(ActiveReport target)
    {
      // Replaces the designed texts of the serial and dates labels; the firmware label keeps its
      // designed text.
      lblDataLogDates.Text                            = AudiologyTranslator.GetString(AudiologyStringKeys.STR_DATA_LOG_DATES);
      lblSerial.Text                                  = AudiologyTranslator.GetString(AudiologyStringKeys.STR_SERIAL_NUMBER_COLON);
      STR_EAR                                         = AudiologyTranslator.GetString(AudiologyStringKeys.STR_EAR);
      STR_REC                                         = AudiologyTranslator.GetString(AudiologyStringKeys.STR_REC);
    }

    /// <summary>
    /// Detail (memory) format event
    /// </summary>
    /// <param name="sender">Detail\Memory panel</param>
    /// <param name="e">event arguments</param>
    private void detail_Format(object sender, EventArgs e)
    {
      // Prevent the report from exploding in case the node set contains a "hia instrument with zero memories" and create a SubReport if its members contain recommendation data items
      if (((XMLDataSource)DataSource).NodeList[((XMLDataSource)DataSource).CurrentPosition] != null && ((XMLDataSource)DataSource).NodeList[((XMLDataSource)DataSource).CurrentPosition].FirstChild != null)
      {
        // A panel is built only when the current memory node exists and has a child, so a memory
        // with no content gets none; each qualifying record gets a new panel carrying the side.
        subReportMemoryRecommendations.Report = new MemoriesRecommendationsPanel(_sideID);
      }
    }

    /// <summary>
    /// GroupHeader format event
    /// </summary>
    /// <param name="sender">group header</param>
    /// <param name="e">event arguments</param>
    private void groupHeader_Format(object sender, EventArgs e)
    {
      // The localized pattern decides where the side, the ear word and the rec word appear; the
      // side is inserted in its string form.
      lblHAInstrumentID.Text = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.STR_EAR_REC), _sideID, STR_EAR, STR_REC);
      lblHAInstrumentID.ForeColor = DataLogColors.TextColors.WhiteText;
      lblModel.ForeColor = DataLogColors.TextColors.WhiteText;
      // The band color depends on the side, so it is set here at format time and not in the
      // design.
      groupHeader.BackColor = _haInstrumentColor;
    }

    /// <summary>
    /// GroupHeaderDetails format event
    /// </summary>
    /// <param name="sender">group header details</param>
    /// <param name="e">event arguments</param>
    private void groupHeaderDetails_Format(object sender, EventArgs e)
    {
      // Groups the labels on the left and text fields on the right into their own "container"
      GroupHeaderFormatRow[] groupHeaderFormatRows = new GroupHeaderFormatRow[]
          {
            new GroupHeaderFormatRow(!ReportTools.StringIsNullOrEmptySpaces(lblSerialValue.Text), new ARControl[] { lblSerial, lblSerialValue }),
            new GroupHeaderFormatRow(!ReportTools.StringIsNullOrEmptySpaces(textBoxFWValue.Text), new ARControl[] { lblFW, textBoxFWValue }),
            new GroupHeaderFormatRow(!ReportTools.StringIsNullOrEmptySpaces(lblDataLogDatesValue.Text), new ARControl[] { lblDataLogDates, lblDataLogDatesValue })
          };
      // Rows are anchored at the serial label's designed position, and each carries whether its
      // value text is non-blank when the section formats; SizeToFit works inside a section that
      // cannot grow past 0.625 in.
      GroupHeaderFormatAdapter formatAdapter = new GroupHeaderFormatAdapter(groupHeaderDetails, lblSerial.Location, groupHeaderFormatRows);
      formatAdapter.SizeToFit();
    }

    /// <summary>
    /// Clean resources
    /// </summary>
    /// <param name="disposing">Dispose all</param>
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
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components;
    /// <summary>
    /// Its DataField is ns:memoryRecomendations, so the nested panel reads that element of each
    /// record.
    /// </summary>
    private SubReport subReportMemoryRecommendations;
    private GroupHeader groupHeader;
    private Label lblHAInstrumentID;
    private Label lblModel;
    private GroupFooter groupFooter;
    /// <summary>
    /// Second header band holding the serial, firmware and dates rows; it stays at 0.625 in because
    /// CanGrow is off.
    /// </summary>
    private GroupHeader groupHeaderDetails;
    private Shape shapeSerial;
    private Label lblSerial;
    private Label lblSerialValue;
    private Label lblDataLogDates;
    private Label lblDataLogDatesValue;
    /// <summary>
    /// Zero-height footer that closes the details group without adding space.
    /// </summary>
    private GroupFooter groupFooterDetails;
    private Label lblFW;
    private TextBox textBoxFWValue;

    [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1005:SingleLineCommentsMustBeginWithSingleSpace", Justification = "Tool generated code")]
    #pragma warning disable

    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// Do not change the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecommendationsPanel));
      this.subReportMemoryRecommendations = new DataDynamics.ActiveReports.SubReport();
      this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
      this.lblHAInstrumentID = new DataDynamics.ActiveReports.Label();
      this.lblModel = new DataDynamics.ActiveReports.Label();
      this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
      this.groupHeaderDetails = new DataDynamics.ActiveReports.GroupHeader();
      this.shapeSerial = new DataDynamics.ActiveReports.Shape();
      this.lblSerial = new DataDynamics.ActiveReports.Label();
      this.lblSerialValue = new DataDynamics.ActiveReports.Label();
      this.lblDataLogDates = new DataDynamics.ActiveReports.Label();
      this.lblDataLogDatesValue = new DataDynamics.ActiveReports.Label();
      this.lblFW = new DataDynamics.ActiveReports.Label();
      this.groupFooterDetails = new DataDynamics.ActiveReports.GroupFooter();
      this.textBoxFWValue = new DataDynamics.ActiveReports.TextBox();
      ((System.ComponentModel.ISupportInitialize)(this.lblHAInstrumentID)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblModel)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblSerial)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblSerialValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblDataLogDates)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblDataLogDatesValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblFW)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.textBoxFWValue)).BeginInit();
      // 
      // detail
      // 
      this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.subReportMemoryRecommendations});
      this.detail.Height = 1F;
      this.detail.Name = "detail";
      this.detail.Format += new System.EventHandler(this.detail_Format);
      // 
      // subReportMemoryRecommendations
      // 
      this.subReportMemoryRecommendations.CloseBorder = false;
      this.subReportMemoryRecommendations.DataField = "ns:memoryRecomendations";
      this.subReportMemoryRecommendations.Location = ((System.Drawing.PointF)(resources.GetObject("subReportMemoryRecommendations.Location")));
      this.subReportMemoryRecommendations.Name = "subReportMemoryRecommendations";
      this.subReportMemoryRecommendations.Report = null;
      this.subReportMemoryRecommendations.Size = new System.Drawing.SizeF(3.7F, 1F);
      // 
      // groupHeader
      // 
      this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.lblHAInstrumentID,
            this.lblModel});
      this.groupHeader.Height = 0.4F;
      this.groupHeader.Name = "groupHeader";
      this.groupHeader.Format += new System.EventHandler(this.groupHeader_Format);
      // 
      // lblHAInstrumentID
      // 
      this.lblHAInstrumentID.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
      this.lblHAInstrumentID.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblHAInstrumentID.HyperLink = null;
      this.lblHAInstrumentID.Location = ((System.Drawing.PointF)(resources.GetObject("lblHAInstrumentID.Location")));
      this.lblHAInstrumentID.Name = "lblHAInstrumentID";
      this.lblHAInstrumentID.Size = new System.Drawing.SizeF(3.6F, 0.16F);
      this.lblHAInstrumentID.Text = "";
      this.lblHAInstrumentID.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
      // 
      // lblModel
      // 
      this.lblModel.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
      this.lblModel.DataField = "..//@haInstrumentModel";
      this.lblModel.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
      this.lblModel.HyperLink = null;
      this.lblModel.Location = ((System.Drawing.PointF)(resources.GetObject("lblModel.Location")));
      this.lblModel.Name = "lblModel";
      this.lblModel.Size = new System.Drawing.SizeF(3.6F, 0.16F);
      this.lblModel.Text = "";
      this.lblModel.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
      this.lblModel.WordWrap = false;
      // 
      // groupFooter
      // 
      this.groupFooter.Height = 0F;
      this.groupFooter.Name = "groupFooter";
      // 
      // groupHeaderDetails
      // 
      this.groupHeaderDetails.CanGrow = false;
      this.groupHeaderDetails.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeSerial,
            this.lblSerial,
            this.lblSerialValue,
            this.lblDataLogDates,
            this.lblDataLogDatesValue,
            this.lblFW,
            this.textBoxFWValue});
      this.groupHeaderDetails.Height = 0.625F;
      this.groupHeaderDetails.Name = "groupHeaderDetails";
      this.groupHeaderDetails.Format += new System.EventHandler(this.groupHeaderDetails_Format);
      // 
      // shapeSerial
      // 
      this.shapeSerial.Location = ((System.Drawing.PointF)(resources.GetObject("shapeSerial.Location")));
      this.shapeSerial.Name = "shapeSerial";
      this.shapeSerial.Size = new System.Drawing.SizeF(3.68F, 0.6F);
      // 
      // lblSerial
      // 
      this.lblSerial.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblSerial.HyperLink = null;
      this.lblSerial.Location = ((System.Drawing.PointF)(resources.GetObject("lblSerial.Location")));
      this.lblSerial.Name = "lblSerial";
      this.lblSerial.Size = new System.Drawing.SizeF(1.6F, 0.16F);
      this.lblSerial.Text = "Serial #:";
      this.lblSerial.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
      this.lblSerial.WordWrap = false;
      // 
      // lblSerialValue
      // 
      this.lblSerialValue.Alignment = DataDynamics.ActiveReports.TextAlignment.Right;
      this.lblSerialValue.DataField = "..//@haInstrumentSerialNumber";
      this.lblSerialValue.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
      this.lblSerialValue.HyperLink = null;
      this.lblSerialValue.Location = ((System.Drawing.PointF)(resources.GetObject("lblSerialValue.Location")));
      this.lblSerialValue.Name = "lblSerialValue";
      this.lblSerialValue.Size = new System.Drawing.SizeF(2F, 0.16F);
      this.lblSerialValue.Text = "";
      this.lblSerialValue.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
      this.lblSerialValue.WordWrap = false;
      // 
      // lblDataLogDates
      // 
      this.lblDataLogDates.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblDataLogDates.HyperLink = null;
      this.lblDataLogDates.Location = ((System.Drawing.PointF)(resources.GetObject("lblDataLogDates.Location")));
      this.lblDataLogDates.Name = "lblDataLogDates";
      this.lblDataLogDates.Size = new System.Drawing.SizeF(1.6F, 0.16F);
      this.lblDataLogDates.Text = "Data log dates:";
      this.lblDataLogDates.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
      this.lblDataLogDates.WordWrap = false;
      // 
      // lblDataLogDatesValue
      // 
      this.lblDataLogDatesValue.Alignment = DataDynamics.ActiveReports.TextAlignment.Right;
      this.lblDataLogDatesValue.DataField = "..//ns:dataLogDates//@dates";
      this.lblDataLogDatesValue.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
      this.lblDataLogDatesValue.HyperLink = null;
      this.lblDataLogDatesValue.Location = ((System.Drawing.PointF)(resources.GetObject("lblDataLogDatesValue.Location")));
      this.lblDataLogDatesValue.Name = "lblDataLogDatesValue";
      this.lblDataLogDatesValue.Size = new System.Drawing.SizeF(2F, 0.16F);
      this.lblDataLogDatesValue.Text = "";
      this.lblDataLogDatesValue.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
      this.lblDataLogDatesValue.WordWrap = false;
      // 
      // lblFW
      // 
      this.lblFW.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblFW.HyperLink = null;
      this.lblFW.Location = ((System.Drawing.PointF)(resources.GetObject("lblFW.Location")));
      this.lblFW.Name = "lblFW";
      this.lblFW.Size = new System.Drawing.SizeF(1.6F, 0.16F);
      this.lblFW.Text = "FW:";
      this.lblFW.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
      this.lblFW.WordWrap = false;
      // 
      // groupFooterDetails
      // 
      this.groupFooterDetails.Height = 0F;
      this.groupFooterDetails.Name = "groupFooterDetails";
      // 
      // textBoxFWValue
      // 
      this.textBoxFWValue.Alignment = DataDynamics.ActiveReports.TextAlignment.Right;
      this.textBoxFWValue.DataField = "..//@haInstrumentFirmwareVersion";
      this.textBoxFWValue.DistinctField = null;
      this.textBoxFWValue.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
      this.textBoxFWValue.Location = ((System.Drawing.PointF)(resources.GetObject("textBoxFWValue.Location")));
      this.textBoxFWValue.MultiLine = false;
      this.textBoxFWValue.Name = "textBoxFWValue";
      this.textBoxFWValue.OutputFormat = null;
      this.textBoxFWValue.Size = new System.Drawing.SizeF(2F, 0.16F);
      this.textBoxFWValue.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
      this.textBoxFWValue.WordWrap = false;
      // 
      // RecommendationsPanel
      // 
      this.PageSettings.PaperHeight = 11.69F;
      this.PageSettings.PaperWidth = 8.27F;
      this.PrintWidth = 3.7F;
      this.Sections.Add(this.groupHeader);
      this.Sections.Add(this.groupHeaderDetails);
      this.Sections.Add(this.detail);
      this.Sections.Add(this.groupFooterDetails);
      this.Sections.Add(this.groupFooter);
      ((System.ComponentModel.ISupportInitialize)(this.lblHAInstrumentID)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblModel)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblSerial)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblSerialValue)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblDataLogDates)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblDataLogDatesValue)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblFW)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.textBoxFWValue)).EndInit();
    }

    #pragma warning restore
    #endregion
    #endregion // Methods
  }
}
