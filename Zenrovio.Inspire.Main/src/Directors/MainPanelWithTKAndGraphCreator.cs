/*
 * Builds the main table shared by the binaural and the single-side TK/CR directors. It is a
 * one-row, three-column table: left graph panel, the caller's compression control in the centre,
 * and right graph panel. A SideHelper for the given side decides which graph panels are added.
 * Each graph panel stacks a knee point graph above a compression ratio graph, decorated with the
 * controller's graphing data for that side.
 */
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.Directors
{
    // For Advanced TK/CR only
   public class MainPanelWithTKAndGraphCreator
   {
       /// <summary>
       /// Stored by the constructor and used only when the graph panels and their decorators are
       /// created.
       /// </summary>
       private InspireFittingController _Controller;
       private PFSToolTip _ToolTip;

       public MainPanelWithTKAndGraphCreator(InspireFittingController controller, PFSToolTip toolTip)
      {
          _Controller = controller;
          _ToolTip = toolTip;
      }
       /// <summary>
       /// The caller's compression control always goes in column 1. A side graph goes in column 0
       /// or 2 only when SideHelper includes that side.
       /// </summary>
       public DoubleBufferedTableLayoutPanel CreateMainLayoutPanel(Side applicableSide, Control compressionControl)
      {
          DoubleBufferedTableLayoutPanel mainLayoutPanel = new DoubleBufferedTableLayoutPanel();
          mainLayoutPanel.BackColor = Color.Transparent;
          mainLayoutPanel.RowCount = 1;
          // The single row takes the full height of the panel.
          mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
          mainLayoutPanel.ColumnCount = 3;
          // The two 50% columns share whatever width the auto-sized centre column leaves. For
          // example, an 800-pixel panel with 10-pixel left and right padding and a 300-pixel
          // compression control leaves (800 - 20 - 300) / 2 = 240 pixels per side column.
          mainLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
          mainLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
          mainLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
          mainLayoutPanel.Margin = new Padding(0);
          mainLayoutPanel.Padding = new Padding(10/* left */, 30 /* up */, 10/* right */, 10 /* bottom */);
          mainLayoutPanel.Dock = DockStyle.Fill;

          SideHelper sideHelper = new SideHelper(applicableSide);
          using (new LayoutSentry(mainLayoutPanel, false))
          {

             // An excluded side leaves its column empty. That column keeps its 50% style, so the
             // compression control stays centred.
             if ((sideHelper.IsSideIncluded(Side.Left)))
             {
                mainLayoutPanel.Controls.Add(CreateTKCRGraphPanel(Side.Left), 0, 0);
             }

             mainLayoutPanel.Controls.Add(compressionControl, 1, 0);

             if ((sideHelper.IsSideIncluded(Side.Right)))
             {
                mainLayoutPanel.Controls.Add(CreateTKCRGraphPanel(Side.Right), 2, 0);
             }
          }
          
          return mainLayoutPanel;
      }

      /// <summary>
      /// The two auto-sized rows in a single full-width column stack the knee point graph above the
      /// compression ratio graph.
      /// </summary>
      private DoubleBufferedTableLayoutPanel CreateTKCRGraphPanel(Side side)
      {
         DoubleBufferedTableLayoutPanel tkCompressionGraphPanel = new DoubleBufferedTableLayoutPanel();
         tkCompressionGraphPanel.RowCount = 2;
         tkCompressionGraphPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
         tkCompressionGraphPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
         tkCompressionGraphPanel.ColumnCount = 1;
         tkCompressionGraphPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
         tkCompressionGraphPanel.Dock = DockStyle.Fill;
         tkCompressionGraphPanel.Margin = new Padding(0);
         tkCompressionGraphPanel.AutoSize = true;

         using (new LayoutSentry(tkCompressionGraphPanel, true))
         {
            // Create the TKCRGraph
            CompressionRatioGraph compressionRatioGraph = new CompressionRatioGraph();
            compressionRatioGraph.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            compressionRatioGraph.Margin = new Padding(0);
            // The name is built from the side's string form plus "TKCRGraph", so each side's graph
            // has a different name.
            compressionRatioGraph.Name = side + "TKCRGraph";
            compressionRatioGraph.Width = 240;
            compressionRatioGraph.Height = 110;
            compressionRatioGraph.ToolTip = _ToolTip;
            // The knee point graph is the same 240-pixel width as the ratio graph, so the two line
            // up in the shared column.
            compressionRatioGraph.KneePointGraph = new GraphControl();
            compressionRatioGraph.KneePointGraph.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            compressionRatioGraph.KneePointGraph.Margin = new Padding(0);
            compressionRatioGraph.KneePointGraph.Width = 240;
            compressionRatioGraph.KneePointGraph.Height = 32;
            // The decorator gets this side's graphing data from the controller, the side, and the
            // graph it draws on.
            CompressionRatioDecorator compressionRatioGraphDecorator = new CompressionRatioDecorator(
                                                            _Controller.GetGraphingDataForSide(side),
                                                            side,
                                                            compressionRatioGraph);

            compressionRatioGraphDecorator.Decorate(true);

            // The knee point graph is added first, so the table puts it in the first row, above
            // the compression ratio graph.
            tkCompressionGraphPanel.Controls.Add(compressionRatioGraph.KneePointGraph);
            tkCompressionGraphPanel.Controls.Add(compressionRatioGraph);
         }
         return tkCompressionGraphPanel;
      }
   }
}
