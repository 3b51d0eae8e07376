/*
 * Renders one memory's block in the data log recommendations report: a bold memory heading over a
 * rounded gradient background, with a nested report that lists the memory's recommendation items.
 * For each detail record, the record's XML is loaded into its own source of recommendation items,
 * and each item's text is measured to get a height for it. Those heights and the font used to
 * measure them go to MemoryRecommendationsReport, which draws one label per item. The detail
 * section then grows by the summed heights, and the background is redrawn at the new size.
 * Localize must have run before formatting so that the heading prefix is filled.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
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
  internal class MemoriesRecommendationsPanel : AutoSizingActiveReport, ILocalize
  {
    #region Fields

    /// <summary>
    /// The border color representing if this memory panel has the selected memory for the ha instrument
    /// in respect to which this memories recommendations panel is created
    /// </summary>
    private Color _borderColor = Color.Transparent;
    /// <summary>
    /// Localized word placed before each memory ID in the heading; it stays empty until Localize
    /// runs, which the public constructor does.
    /// </summary>
    private string STR_MEMORY = string.Empty;

    /// <summary>
    /// Base detail height in inches. It is restored at the start of every detail format so the
    /// growth added for one memory's items does not carry over to the next.
    /// </summary>
    private static float _detailHeight = 0.6f;

    #endregion // Fields

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    internal MemoriesRecommendationsPanel(Side side)
      : this()
    {
      // Runs after InitializeComponent through the chained constructor; the side's instrument
      // color then replaces the transparent default border.
      Localize(this);
      _borderColor = ServiceUtils.GetInstrumentColorByID(side);
    }

    /// <summary>
    /// Constructor
    /// </summary>
    private MemoriesRecommendationsPanel()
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
      STR_MEMORY = AudiologyTranslator.GetString(AudiologyStringKeys.STR_MEMORY);
    }

    /// <summary>
    /// Draws the background image
    /// </summary>
    private void DrawBackgroundImage()
    {
      // Stretches the picture to the current detail height before the gradient bitmap is rendered
      // at that size, so this call must come after the height has been adjusted.
      imgBG.Height = detail.Height;
      imgBG.Image = DrawingUtils.DrawRoundedVGradientRectangle(imgBG.Width, imgBG.Height, DataLogColors.ChartGradientColors.ChartBackColor1, DataLogColors.ChartGradientColors.ChartBackColor2, _borderColor, 80, 4f);
    }

    /// <summary>
    /// One time initialization and data list selection format
    /// </summary>
    /// <param name="sender">Detail</param>
    /// <param name="e">event arguments</param>
    private void detail_Format(object sender, EventArgs e)
    {
      detail.Height = _detailHeight;

      // Format the memory information label including its text 
      lblMemoryID.Text = string.Format(CultureInfo.CurrentCulture, "{0} {1}", STR_MEMORY, lblMemoryID.Text);

      // A separate source over just the current memory's XML gives the nested report its own item
      // positions, numbered from zero, which match the indices of the heights array.
      XMLDataSource memoryRecommendations = new XMLDataSource();

      // Set the pattern to retrieve the node list
      memoryRecommendations.RecordsetPattern = "//ns:memoryRecommendationItem";

      // Load current info. NodeList will be updated for each memory recommendation item
      memoryRecommendations.LoadXML(((XMLDataSource)DataSource).NodeList[((XMLDataSource)DataSource).CurrentPosition].OuterXml);

      // For each Memory recommendations item 
      float heightTotal = 0.0f;
      float[] heights = new float[memoryRecommendations.NodeList.Count];
      // The same font is handed to the nested report so that the measured heights fit what its
      // labels draw.
      Font itemFont = new Font("Arial", 8f, FontStyle.Regular);

      // A temporary control supplies a Graphics for measuring; its DpiX and DpiY convert the pixel
      // results to inches.
      System.Windows.Forms.Control control = new System.Windows.Forms.Control();
      Graphics graphics = control.CreateGraphics();

      for (int i = 0; i < memoryRecommendations.NodeList.Count; i++)
      {
        // We need the height of each item with line returns
        SizeF sizef = graphics.MeasureString(memoryRecommendations.NodeList[i].FirstChild.Value, itemFont);

        // The measurement has no width limit, so the width is the text's length on one line;
        // dividing by a 3.2-inch line and adding 1 before truncating gives a line count, e.g. 400
        // px at 96 dpi is 4.17 in, 4.17 / 3.2 + 1 = 2.30, so 2 lines.
        int spaceUnits = (int)(sizef.Width / graphics.DpiX / 3.2f + 1f);
        // Line count times the measured line height in inches, e.g. 2 lines of 13 px at 96 dpi
        // give 0.27 in.
        heights[i] = spaceUnits * (sizef.Height / graphics.DpiY);
        heightTotal += heights[i];
      }

      // The nested report reads the same memoryRecommendations source, so its CurrentPosition
      // indexes heights in the order measured here.
      subReportPerMemoryRecommendation.Report = new MemoryRecommendationsReport(itemFont, heights);
      subReportPerMemoryRecommendation.Report.DataSource = memoryRecommendations;
      // Adds the item heights plus 0.06 in per item, minus the 0.22 in the subreport already takes
      // in the design; e.g. items of 0.27 and 0.14 in give 0.6 + 0.41 + 0.12 - 0.22 = 0.91 in.
      detail.Height += (heightTotal + memoryRecommendations.NodeList.Count * 0.06f - 0.22f);

      DrawBackgroundImage();
    }

    /// <summary>
    /// Clean resources
    /// </summary>
    /// <param name="disposing">Dispose all</param>
    protected override void Dispose(bool disposing)
    {
      // Releases the container only on explicit disposal; the base report then releases its own
      // resources.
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
    /// The header is keyed on the memory ID, and the header and footer are each 0.05 in tall with
    /// no controls, which spaces consecutive memory blocks.
    /// </summary>
    private GroupHeader groupHeader;
    private GroupFooter groupFooter;
    private Label lblMemoryID;
    private Picture imgBG;
    private SubReport subReportPerMemoryRecommendation;

    [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1005:SingleLineCommentsMustBeginWithSingleSpace", Justification = "Tool generated code")]
    #pragma warning disable

    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// Do not change the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MemoriesRecommendationsPanel));
      this.imgBG = new DataDynamics.ActiveReports.Picture();
      this.subReportPerMemoryRecommendation = new DataDynamics.ActiveReports.SubReport();
      this.lblMemoryID = new DataDynamics.ActiveReports.Label();
      this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
      this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
      ((System.ComponentModel.ISupportInitialize)(this.lblMemoryID)).BeginInit();
      // 
      // detail
      // 
      this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.imgBG,
            this.subReportPerMemoryRecommendation,
            this.lblMemoryID});
      this.detail.Height = 0.5F;
      this.detail.KeepTogether = true;
      this.detail.Name = "detail";
      this.detail.Format += new System.EventHandler(this.detail_Format);
      // 
      // imgBG
      // 
      this.imgBG.Image = null;
      this.imgBG.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
      this.imgBG.LineWeight = 0F;
      this.imgBG.Location = ((System.Drawing.PointF)(resources.GetObject("imgBG.Location")));
      this.imgBG.Name = "imgBG";
      this.imgBG.Size = new System.Drawing.SizeF(3.6F, 0.6000001F);
      // 
      // subReportPerMemoryRecommendation
      // 
      this.subReportPerMemoryRecommendation.CloseBorder = false;
      this.subReportPerMemoryRecommendation.Location = ((System.Drawing.PointF)(resources.GetObject("subReportPerMemoryRecommendation.Location")));
      this.subReportPerMemoryRecommendation.Name = "subReportPerMemoryRecommendation";
      this.subReportPerMemoryRecommendation.Report = null;
      this.subReportPerMemoryRecommendation.Size = new System.Drawing.SizeF(3.3F, 0.22F);
      // 
      // lblMemoryID
      // 
      this.lblMemoryID.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
      this.lblMemoryID.DataField = "@memoryID";
      this.lblMemoryID.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
      this.lblMemoryID.HyperLink = null;
      this.lblMemoryID.Location = ((System.Drawing.PointF)(resources.GetObject("lblMemoryID.Location")));
      this.lblMemoryID.Name = "lblMemoryID";
      this.lblMemoryID.Size = new System.Drawing.SizeF(2F, 0.2F);
      this.lblMemoryID.Text = "memory ID";
      this.lblMemoryID.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
      // 
      // groupHeader
      // 
      this.groupHeader.DataField = "@memoryID";
      this.groupHeader.Height = 0.05F;
      this.groupHeader.Name = "groupHeader";
      // 
      // groupFooter
      // 
      this.groupFooter.Height = 0.05F;
      this.groupFooter.Name = "groupFooter";
      // 
      // MemoriesRecommendationsPanel
      // 
      this.PageSettings.PaperHeight = 11.69F;
      this.PageSettings.PaperWidth = 8.27F;
      this.PrintWidth = 3.7F;
      this.Sections.Add(this.groupHeader);
      this.Sections.Add(this.detail);
      this.Sections.Add(this.groupFooter);
      ((System.ComponentModel.ISupportInitialize)(this.lblMemoryID)).EndInit();
    }

    #pragma warning restore
    #endregion
    #endregion // Methods
  }
}
