/*
 * Builds the single-side TK/CR adjustment screen. On the first Show it captures State.CurrentSide
 * into Side and builds the same table layout as the binaural director for that one side. Its two
 * threshold controls are monaural, bound to adjustments taken from the side's instrument memory at
 * State.CurrentMemoryIndex. Each control is registered with the controller together with Side. The
 * memory lookup runs only during initialization, so later Show calls reuse the controls and their
 * bindings as built.
 */
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.LayoutMgr;
using Zenrovio.Shared.Controls.Widgets;
using Label = System.Windows.Forms.Label;

namespace Zenrovio.Inspire.Main.Directors
{
   public class AliasFittingAdvancedTKCRFormDirectorSideBase : FittingDirector
   {
      public AliasFittingAdvancedTKCRFormDirectorSideBase(FittingMainDirector parent) : base(parent)
      {
      }

      /// <summary>
      /// InitializeDirector runs before base.Show, so the controls exist the first time the view is
      /// shown. Because of the Initialized guard, every later Show skips the build.
      /// </summary>
      public override void Show()
      {
         if (!Initialized)
         {
            InitializeDirector();
         }

         base.Show();
      }

      /// <summary>
      /// Side has to be assigned before the layout is built. The layout, the graph side filter and
      /// both ManageMonauralAdjustmentUI calls all read Side.
      /// </summary>
      protected override void InitializeDirector()
      {
         // Set to the current side.
         Side = State.CurrentSide;

         // The parent must be a FittingMainDirector whose ControlPanel is a DoubleBufferedPanel.
         // Otherwise GetAdjustmentPanel returns null and Controls.Add throws on it.
         InitializeMainLayoutContainer(GetAdjustmentPanel());

         // Only happens once
         _Initialized = true;
      }

      /// <summary>
      /// This is a direct cast, so it throws InvalidCastException if AssociatedContext is not a
      /// SideContext. An AssociatedContext of null yields null instead.
      /// </summary>
      private SideContext SideContext
      {
         get { return (SideContext) AssociatedContext; }
      }

      /// <summary>
      /// Returns the parent's ControlPanel only when the parent is a FittingMainDirector and that
      /// panel is a DoubleBufferedPanel; otherwise it returns null.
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
      /// <summary>
      /// Passes Side instead of Side.Binaural. The creator's SideHelper then decides which of the
      /// left and right graph columns get a graph.
      /// </summary>
      private void InitializeMainLayoutContainer(Control parentControl)
      {
         MainPanelWithTKAndGraphCreator mainPanelTKAndGraphCreator = new MainPanelWithTKAndGraphCreator(Controller, ToolTip);
         DoubleBufferedTableLayoutPanel mainLayoutPanel = mainPanelTKAndGraphCreator.CreateMainLayoutPanel(Side, CreateCompressionShapeLayoutContainer());
         parentControl.Controls.Add(mainLayoutPanel);

         // This member is now tied to the live UI
         DirectedControls.Add("mainLayoutPanel", mainLayoutPanel);
      }

      /// <summary>
      /// Builds the same 2-by-2 centre grid as the binaural director: two labels, then two monaural
      /// adjustment controls, added in that order.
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
      /// Unlike the binaural version, this label has 6 pixels of bottom padding, which spaces it
      /// off the control added below it.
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
         lowFrequencyLabel.Padding = new Padding(0, 0, 0, 6);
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
         highFrequencyLabel.Padding = new Padding(0, 0, 0, 6);
         parentLayout.SetCellStyle(highFrequencyLabel, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
         parentControl.Controls.Add(highFrequencyLabel);
      }

      /// <summary>
      /// The adjustment is resolved through SideContext.Instrument at State.CurrentMemoryIndex when
      /// this runs. If that memory has no "ThresholdLowFrequencyFlat" entry, the indexer decides
      /// what happens.
      /// </summary>
      private void InitializeThresholdLowFrequencyFlatControl(Control parentControl, GridLayout parentLayout)
      {
         MonauralAdjustmentControl thresholdLowFrequencyFlatControl = new MonauralAdjustmentControl();
         thresholdLowFrequencyFlatControl.Name = "thresholdLowFrequencyFlatControl";
         thresholdLowFrequencyFlatControl.Width = 110;
         thresholdLowFrequencyFlatControl.Height = 50;
         thresholdLowFrequencyFlatControl.Orientation = Orientation.Horizontal;
         thresholdLowFrequencyFlatControl.Font = FontTheme.GetFont(ThemeFont.SmallWindowAdjustmentText);
         thresholdLowFrequencyFlatControl.ForeColor = ColorTheme.GetColor(ThemeColor.SmallWindowAdjustmentTheme);
         thresholdLowFrequencyFlatControl.Adjustment = SideContext.Instrument
                                                             .GetMemory(State.CurrentMemoryIndex)
                                                             .Adjustments["ThresholdLowFrequencyFlat"];
         // Registers the control with the controller for this director's side, after its
         // Adjustment is set.
         Controller.ManageMonauralAdjustmentUI(Side, thresholdLowFrequencyFlatControl);
         parentLayout.SetCellStyle(thresholdLowFrequencyFlatControl, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
         parentControl.Controls.Add(thresholdLowFrequencyFlatControl);
      }

      /// <summary>
      /// Mirrors the low-frequency control. Only the name and the "ThresholdHighFrequencyFlat" key
      /// differ.
      /// </summary>
      private void InitializeThresholdHighFrequencyFlatControl(Control parentControl, GridLayout parentLayout)
      {
         MonauralAdjustmentControl thresholdHighFrequencyFlatControl = new MonauralAdjustmentControl();
         thresholdHighFrequencyFlatControl.Name = "thresholdHighFrequencyFlatControl";
         thresholdHighFrequencyFlatControl.Width = 110;
         thresholdHighFrequencyFlatControl.Height = 50;
         thresholdHighFrequencyFlatControl.Orientation = Orientation.Horizontal;
         thresholdHighFrequencyFlatControl.Font = FontTheme.GetFont(ThemeFont.SmallWindowAdjustmentText);
         thresholdHighFrequencyFlatControl.ForeColor = ColorTheme.GetColor(ThemeColor.SmallWindowAdjustmentTheme);
         thresholdHighFrequencyFlatControl.Adjustment = SideContext.Instrument
                                                             .GetMemory(State.CurrentMemoryIndex)
                                                             .Adjustments[
                                                             "ThresholdHighFrequencyFlat"];
         Controller.ManageMonauralAdjustmentUI(Side, thresholdHighFrequencyFlatControl);
         parentLayout.SetCellStyle(thresholdHighFrequencyFlatControl, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
         parentControl.Controls.Add(thresholdHighFrequencyFlatControl);
      }
   }
}
