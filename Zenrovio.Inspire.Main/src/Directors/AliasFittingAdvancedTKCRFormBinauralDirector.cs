/*
 * Builds the binaural TK/CR adjustment screen inside the parent director's control panel. On
 * initialization it finds that panel and has MainPanelWithTKAndGraphCreator build the main table
 * for Side.Binaural. The creator's SideHelper decides which side graphs the table gets, and the
 * centre column holds a 2-by-2 grid made here: two frequency labels and two binaural threshold
 * adjustment controls. Each control is bound to a named memory adjustment from
 * State.BinauralContext before it is handed to the controller. The finished table is registered in
 * DirectedControls under "mainLayoutPanel".
 */
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.LayoutMgr;
using Zenrovio.Shared.Controls.Widgets;
using Label = System.Windows.Forms.Label;

namespace Zenrovio.Inspire.Main.Directors
{
   public class AliasFittingAdvancedTKCRFormBinauralDirector : FittingBinauralDirector
   {
      public AliasFittingAdvancedTKCRFormBinauralDirector(FittingMainDirector parent) : base(parent)
      {
      }

      /// <summary>
      /// This builds the whole layout in one pass and then sets _Initialized. Unlike the per-side
      /// director, it never reads State.CurrentSide: the side is always Side.Binaural. The parent
      /// must be a FittingMainDirector whose ControlPanel is a DoubleBufferedPanel; otherwise null
      /// reaches Controls.Add in InitializeMainLayoutPanelContainer and the call throws.
      /// </summary>
      protected override void InitializeDirector()
      {
         InitializeMainLayoutPanelContainer(GetAdjustmentPanel());
         _Initialized = true;
      }

      /// <summary>
      /// Returns the parent's ControlPanel only when both type checks pass. A parent of another
      /// type, or a ControlPanel that is a plain Panel, gives null.
      /// </summary>
      private DoubleBufferedPanel GetAdjustmentPanel()
      {
         DoubleBufferedPanel returnPanel = null;

         if (Parent is FittingMainDirector)
         {
            FittingMainDirector fittingMainDirector = (FittingMainDirector) Parent;
            if (fittingMainDirector.ControlPanel is DoubleBufferedPanel)
            {
               returnPanel = (DoubleBufferedPanel)fittingMainDirector.ControlPanel;
            }
         }
         return returnPanel;
      }

      private void InitializeMainLayoutPanelContainer(Control parentControl)
      {
         // The creator gets this director's Controller and ToolTip, which it passes on to the
         // compression ratio graphs and their decorators.
         MainPanelWithTKAndGraphCreator mainPanelTKAndGraphCreator = new MainPanelWithTKAndGraphCreator(Controller, ToolTip);
         // The compression grid is built first, as the call's argument, and the creator places it
         // in the middle column between the side graph columns.
         DoubleBufferedTableLayoutPanel mainLayoutPanel = mainPanelTKAndGraphCreator.CreateMainLayoutPanel(Side.Binaural, CreateCompressionShapeLayoutContainer());
         parentControl.Controls.Add(mainLayoutPanel);

         // This member is now tied to the live UI
         DirectedControls.Add("mainLayoutPanel", mainLayoutPanel);
      }

      /// <summary>
      /// Builds the centre grid. The four children are added in a fixed order: low label, high
      /// label, low control, high control. That order matches the grid's four cells.
      /// </summary>
      private Control CreateCompressionShapeLayoutContainer()
      {
         // create the overall table
         GridLayout compressionLayout = new GridLayout(2, 2, GridLayout.LayoutStyle.Fill, GridLayout.LayoutStyle.Fill);
         compressionLayout.AutoSize = true;
         compressionLayout.TableStyle.TopPadding = 10;
         compressionLayout.TableStyle.HorizontalCellSpacing = 15;

         // create a layout container
         LayoutControl compressionContainer = new LayoutControl(compressionLayout);
         // The four children are created and added inside the LayoutSentry scope. The using block
         // disposes the sentry before the container is returned.
         using (new LayoutSentry(compressionContainer))
         {
            compressionContainer.BackColor = Color.Transparent;

            // create the controls for compression panel
            InitializeLowFrequencyLabel(compressionContainer, compressionLayout);
            InitializeHighFrequencyLabel(compressionContainer, compressionLayout);
            InitializeThresholdLowFrequencyFlatControl(compressionContainer, compressionLayout);
            InitializeThresholdHighFrequencyFlatControl(compressionContainer, compressionLayout);
         }
         return compressionContainer;
      }

      /// <summary>
      /// The label text comes from UITranslator, so AutoSize lets the label grow to fit any
      /// translation. The label is centred in its grid cell.
      /// </summary>
      private void InitializeLowFrequencyLabel(Control parentControl, GridLayout parentLayout)
      {
         Label lowFrequencyLabel = new AntiAliasLabel();
         lowFrequencyLabel.Name = "lowFrequencyLabel";
         lowFrequencyLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LowFrequency);
         lowFrequencyLabel.AutoSize = true;
         lowFrequencyLabel.Font = FontTheme.GetFont(ThemeFont.ApplicationSmallColored);
         lowFrequencyLabel.ForeColor = ColorTheme.GetColor(ThemeColor.ApplicationSmallColoredText);
         lowFrequencyLabel.BackColor = Color.Transparent;
         lowFrequencyLabel.TextAlign = ContentAlignment.MiddleCenter;
         parentLayout.SetCellStyle(lowFrequencyLabel, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
         parentControl.Controls.Add(lowFrequencyLabel);
      }

      private void InitializeHighFrequencyLabel(Control parentControl, GridLayout parentLayout)
      {
         Label highFrequencyLabel = new AntiAliasLabel();
         highFrequencyLabel.Name = "highFrequencyLabel";
         highFrequencyLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HighFrequency);
         highFrequencyLabel.AutoSize = true;
         highFrequencyLabel.Font = FontTheme.GetFont(ThemeFont.ApplicationSmallColored);
         highFrequencyLabel.ForeColor = ColorTheme.GetColor(ThemeColor.ApplicationSmallColoredText);
         highFrequencyLabel.BackColor = Color.Transparent;
         highFrequencyLabel.TextAlign = ContentAlignment.MiddleCenter;
         parentLayout.SetCellStyle(highFrequencyLabel, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
         parentControl.Controls.Add(highFrequencyLabel);
      }

      /// <summary>
      /// Builds a 110-by-50 horizontal binaural control for the low-frequency threshold. Its
      /// adjustment is assigned before the control is passed to ManageBinauralAdjustmentUI, so the
      /// controller receives a control that is already bound.
      /// </summary>
      private void InitializeThresholdLowFrequencyFlatControl(Control parentControl, GridLayout parentLayout)
      {
         ExpandingBinauralAdjustmentControl thresholdLowFrequencyFlatControl = new ExpandingBinauralAdjustmentControl();
         thresholdLowFrequencyFlatControl.Name = "thresholdLowFrequencyFlatControl";
         thresholdLowFrequencyFlatControl.Width = 110;
         thresholdLowFrequencyFlatControl.Height = 50;
         thresholdLowFrequencyFlatControl.Orientation = Orientation.Horizontal;
         thresholdLowFrequencyFlatControl.Font = FontTheme.GetFont(ThemeFont.SmallWindowAdjustmentText);
         thresholdLowFrequencyFlatControl.ForeColor = ColorTheme.GetColor(ThemeColor.SmallWindowAdjustmentTheme);
         // The key must match a memory adjustment name known to the binaural context. The
         // high-frequency control uses the parallel key "ThresholdHighFrequencyFlat".
         thresholdLowFrequencyFlatControl.Adjustment = State.BinauralContext.GetMemoryAdjustment("ThresholdLowFrequencyFlat");
         Controller.ManageBinauralAdjustmentUI(thresholdLowFrequencyFlatControl);
         parentLayout.SetCellStyle(thresholdLowFrequencyFlatControl, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
         parentControl.Controls.Add(thresholdLowFrequencyFlatControl);
      }

      /// <summary>
      /// Same construction as the low-frequency control. Only the name and the adjustment key
      /// differ.
      /// </summary>
      private void InitializeThresholdHighFrequencyFlatControl(Control parentControl, GridLayout parentLayout)
      {
         ExpandingBinauralAdjustmentControl thresholdHighFrequencyFlatControl = new ExpandingBinauralAdjustmentControl();
         thresholdHighFrequencyFlatControl.Name = "thresholdHighFrequencyFlatControl";
         thresholdHighFrequencyFlatControl.Width = 110;
         thresholdHighFrequencyFlatControl.Height = 50;
         thresholdHighFrequencyFlatControl.Orientation = Orientation.Horizontal;
         thresholdHighFrequencyFlatControl.Font = FontTheme.GetFont(ThemeFont.SmallWindowAdjustmentText);
         thresholdHighFrequencyFlatControl.ForeColor = ColorTheme.GetColor(ThemeColor.SmallWindowAdjustmentTheme);
         thresholdHighFrequencyFlatControl.Adjustment = State.BinauralContext.GetMemoryAdjustment("ThresholdHighFrequencyFlat");
         Controller.ManageBinauralAdjustmentUI(thresholdHighFrequencyFlatControl);
         parentLayout.SetCellStyle(thresholdHighFrequencyFlatControl, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
         parentControl.Controls.Add(thresholdHighFrequencyFlatControl);
      }
   }
}
