/*
 * Draws the recommendation items of one memory as a stack of colored labels, one detail row per
 * item, inside the memory panel. Row heights are not measured here. The parent passes an array of
 * heights, indexed by data source position, together with the font used to measure them, and each
 * row's label is resized to its entry.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using Zenrovio.Hia.Fitting.Reports.Utils;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
  [Obfuscation(Exclude = true)]
  internal class MemoryRecommendationsReport : AutoSizingActiveReport
  {
    #region Fields

    /// <summary>
    /// Heights in inches, one per recommendation item. It must hold at least as many entries as the
    /// data source has nodes, since each row reads the entry at its CurrentPosition.
    /// </summary>
    private float[] _heights;

    /// <summary>
    /// Designed top of the item label, in inches.
    /// </summary>
    private float _itemTop;

    #endregion // Fields

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="font">Label font</param>
    /// <param name="heights">item heights</param>
    internal MemoryRecommendationsReport(Font font, float[] heights)
      : this()
    {
      _heights = heights;
      // Drawing with the parent's measuring font keeps the text within the heights computed from
      // it.
      lblMemoryRecommendationItem.Font = font;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    private MemoryRecommendationsReport()
    {
      InitializeComponent();
      // Captured once from the designed layout, so every row is placed relative to the fixed
      // design value and not to a position set by an earlier row.
      _itemTop = lblMemoryRecommendationItem.Location.Y;
    }

    #endregion // Constructors

    #region Methods

    /// <summary>
    /// The one time setup of a section
    /// </summary>
    /// <param name="sender">Detail</param>
    /// <param name="e">event arguments</param>
    private void detail_Format(object sender, EventArgs e)
    {
      int memoryRecommendationItemIndex = ((XMLDataSource)DataSource).CurrentPosition;
      lblMemoryRecommendationItem.BackColor = DataLogColors.DecorationColors.RecommendationColor;
      lblMemoryRecommendationItem.Text = ((XMLDataSource)DataSource).NodeList[memoryRecommendationItemIndex].InnerXml;
      // The width stays at its designed 3.28 in; only the height changes per item.
      lblMemoryRecommendationItem.Size = new SizeF(lblMemoryRecommendationItem.Size.Width, _heights[memoryRecommendationItemIndex]);
      // Always 0.03 in below the designed top; basing this on the current Location.Y would push
      // the label down another 0.03 in on each row.
      lblMemoryRecommendationItem.Location = new PointF(lblMemoryRecommendationItem.Location.X, _itemTop + 0.03f);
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
    /// The header and footer have zero height, so the nested report shows only its item rows.
    /// </summary>
    private GroupHeader groupHeader;
    private GroupFooter groupFooter;
    private Label lblMemoryRecommendationItem;

    [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1005:SingleLineCommentsMustBeginWithSingleSpace", Justification = "Tool generated code")]
    #pragma warning disable

    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// Do not change the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MemoryRecommendationsReport));
      this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
      this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
      this.lblMemoryRecommendationItem = new DataDynamics.ActiveReports.Label();
      ((System.ComponentModel.ISupportInitialize)(this.lblMemoryRecommendationItem)).BeginInit();
      // 
      // detail
      // 
      this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.lblMemoryRecommendationItem});
      this.detail.Height = 0.18F;
      this.detail.Name = "detail";
      this.detail.Format += new System.EventHandler(this.detail_Format);
      // 
      // groupHeader
      // 
      this.groupHeader.CanGrow = false;
      this.groupHeader.Height = 0F;
      this.groupHeader.KeepTogether = true;
      this.groupHeader.Name = "groupHeader";
      // 
      // groupFooter
      // 
      this.groupFooter.Height = 0F;
      this.groupFooter.Name = "groupFooter";
      // 
      // lblMemoryRecommendationItem
      // 
      this.lblMemoryRecommendationItem.Font = new System.Drawing.Font("Arial", 8F);
      this.lblMemoryRecommendationItem.HyperLink = null;
      this.lblMemoryRecommendationItem.Location = ((System.Drawing.PointF)(resources.GetObject("lblMemoryRecommendationItem.Location")));
      this.lblMemoryRecommendationItem.Name = "lblMemoryRecommendationItem";
      this.lblMemoryRecommendationItem.Size = new System.Drawing.SizeF(3.28F, 0.15F);
      this.lblMemoryRecommendationItem.Text = "";
      this.lblMemoryRecommendationItem.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
      // 
      // MemoryRecommendationsReport
      // 
      this.PrintWidth = 3.3F;
      this.Sections.Add(this.groupHeader);
      this.Sections.Add(this.detail);
      this.Sections.Add(this.groupFooter);
      ((System.ComponentModel.ISupportInitialize)(this.lblMemoryRecommendationItem)).EndInit();
    }

    #pragma warning restore
    #endregion
    #endregion // Methods
  }
}
