#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;

using Zenrovio.Hia.Audiology;

using DataDynamics.ActiveReports;

#endregion

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
  public partial class LegendSubReport : AutoSizingActiveReport, ILocalize
  {
    private readonly Image legend;
    private readonly Side side;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private Container components;

    /// <summary>
    /// Initialization.
    /// </summary>
    private LegendSubReport()
    {
      //
      // Required for Windows Form Designer support.
      //
      InitializeComponent();

      // Called from the private constructor, so every public constructor gets the translated
      // header.
      Localize(this);
    }

    /// <summary>
    ///Constructor.
    /// </summary>
    public LegendSubReport(Side side, System.Drawing.Image legend)
      : this()
    {
      this.side = side;
      // The image is only referenced, not copied or disposed here; its owner must keep it alive
      // until printing ends.
      this.legend = legend;
    }

    /// <summary>
    /// Sets the color used on the page.
    /// </summary>
    private void detail_Format(object sender, EventArgs e)
    {
      // Any side other than Right, including an unset value, gets the left-side colour.
      if (side == Side.Right)
      {
        shape1.BackColor = ReportTools.RightSideColor;
        shape1.LineColor = ReportTools.RightSideColor;
      }
      else
      {
        shape1.BackColor = ReportTools.LeftSideColor;
        shape1.LineColor = ReportTools.LeftSideColor;
      }
      picture1.Image = legend;
    }

    /// <summary>
    ///Localize the report.
    /// </summary>
    public void Localize(ActiveReport target)
    {
      labelHeader.Text = Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ID_1637060);
    }

    /// <summary>
    /// Resources management = wehn done with report.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Only the designer container is released; the legend image is left to its owner.
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
