/*
 * Builds the binaural threshold-spectrum panel and keeps its compression-shape grid's visibility
 * in step with the data. InitializeDirector asks MainPanelWithTKAndGraphCreator to wrap an
 * adjustment container and adds the result to the parent's control panel. That container holds a
 * label, a binaural combo box bound to the "ThresholdSpectrumType" memory adjustment, and a hidden
 * grid with low and high frequency labels plus two expanding binaural controls. The grid is shown
 * or hidden once while the panel is built and again on every ThresholdSpectrumTypeChanged event.
 * It is visible when the left or right monaural sub-adjustment sits at position 3. The handler is
 * attached in InitializeDirector and removed in Dispose.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.LayoutMgr;
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main.Directors
{

    /// <summary>
    /// Director that shows the threshold spectrum type and flat compression shape adjustments for both sides.
    /// </summary>
    public class CatenaFittingAdvancedTKCRBinauralFormDirector : FittingBinauralDirector
    {
        #region Private Variables

        // Adjusments layout elements.
        private GridLayout adjustmentLayout;
        /// <summary>
        /// Kept as a field so the change handler can open a LayoutSentry on the outer container
        /// long after construction.
        /// </summary>
        private LayoutControl adjustmentLayoutContainer;

        // Compression shape layout elements.
        private GridLayout compressionShapeLayout;
        /// <summary>
        /// Whose Visible flag is changed after construction; it is assigned by
        /// InitializeCompressionShapeLayoutContainer before the first
        /// ShowOrHideThresholdFrequencyFlatAdjustments call reads it.
        /// </summary>
        private LayoutControl compressionShapeLayoutContainer;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public CatenaFittingAdvancedTKCRBinauralFormDirector(FittingMainDirector parent)                                    
            : base(parent)
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Builds the controls before attaching the handler, so the handler never runs before
        /// compressionShapeLayoutContainer exists. Initial visibility comes from the call made
        /// during the build, not from an event.
        /// </summary>
        protected override void InitializeDirector()
        {
            // The returned panel must be non-null, because InitializeMainLayoutContainer adds to
            // its Controls collection directly.
            InitializeMainLayoutContainer(GetAdjustmentPanel());

            // Attach events.
            Controller.ThresholdSpectrumTypeChanged -= Controller_ThresholdSpectrumTypeChanged;
            // The preceding removal leaves at most one subscription from this instance, even if
            // InitializeDirector runs more than once.
            Controller.ThresholdSpectrumTypeChanged += Controller_ThresholdSpectrumTypeChanged;

            // Set last, after the layout is in place and the handler is attached.
            _Initialized = true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Triggered when the threshold spectrum type changes at the client.
        /// </summary>
        private void Controller_ThresholdSpectrumTypeChanged(object sender, EventArgs e)
        {
            // The using block disposes the sentry on leaving, even if the visibility update
            // throws.
            using (new LayoutSentry(adjustmentLayoutContainer, false))
            {
                ShowOrHideThresholdFrequencyFlatAdjustments();
            }
        }

        /// <summary>
        /// Gets the panel that is a child of the controlling parent.
        /// Panel type will change based on parent type.
        /// </summary>
        /// <returns>DoubleBufferedPanel object</returns>
        private DoubleBufferedPanel GetAdjustmentPanel()
        {
            // Stays null unless both the parent type check and the control panel type check pass.
            DoubleBufferedPanel panel = null;

            // Check if parent is the fitting main director.
            if (Parent is FittingMainDirector)
            {
                // Get the main panel to add the binaural threshold amounts and adjustments to.
                FittingMainDirector mainDirector = (FittingMainDirector)Parent;
                if (mainDirector.ControlPanel is DoubleBufferedPanel)
                {
                    panel = (DoubleBufferedPanel)mainDirector.ControlPanel;
                }
            }

            // Null when Parent is not a FittingMainDirector or its ControlPanel is not a
            // DoubleBufferedPanel.
            return panel;
        }

        /// <summary>
        /// Initializes the top level layout container 
        /// </summary>
        /// <param name="parentControl">Parent control to where the main layout container will be added to.</param>
        private void InitializeMainLayoutContainer(Control parentControl)
        {
            // The creator gets the controller and tooltip so the main panel it builds can use them
            // alongside the adjustment container passed in below.
            MainPanelWithTKAndGraphCreator mainPanelWithTK = new MainPanelWithTKAndGraphCreator(Controller, ToolTip);

            // CreateAdjustmentLayoutContainer is evaluated as an argument before
            // CreateMainLayoutPanel runs, so every layout field is assigned by the time the main
            // panel exists.
            DoubleBufferedTableLayoutPanel mainLayoutPanel = mainPanelWithTK.CreateMainLayoutPanel(Side.Binaural, CreateAdjustmentLayoutContainer());

            // Attaches the whole tree, main panel with the adjustment container inside, to the
            // parent's control panel.
            parentControl.Controls.Add(mainLayoutPanel);

            // Also recorded in DirectedControls under a fixed key, alongside being a child of the
            // parent panel.
            DirectedControls.Add("mainLayoutPanel", mainLayoutPanel);
        }

        /// <summary>
        /// Creates the all adjustment layout container
        /// </summary>
        /// <returns></returns>
        private Control CreateAdjustmentLayoutContainer()
        {
            // Three cells by one, one for each child added below in order: the compression-shape
            // label, the spectrum-type combo box and the compression-shape grid.
            adjustmentLayout = new GridLayout(3, 1,
                                             GridLayout.LayoutStyle.EvenSpacing,
                                             GridLayout.LayoutStyle.EvenSpacing);
            adjustmentLayout.AutoSize = true;

            // Stored in a field because the change handler later wraps its updates in a
            // LayoutSentry on this container.
            adjustmentLayoutContainer = new LayoutControl(adjustmentLayout);

            // The sentry spans all child creation plus the first visibility decision, and is
            // disposed when the block ends.
            using (new LayoutSentry(adjustmentLayoutContainer, true))
            {
                adjustmentLayoutContainer.BackColor = Color.Transparent;

                // Compression shape label.
                InitializeCompressionShapeLabel(adjustmentLayoutContainer, adjustmentLayout);

                // Threshold spectrum type.
                InitializeThresholdSpectrumTypeComboBox(adjustmentLayoutContainer, adjustmentLayout);

                // Create the compression shape layout container.
                InitializeCompressionShapeLayoutContainer(adjustmentLayoutContainer, adjustmentLayout);
                
                // Show or hide the threshold low and high frequency flat adjustments.
                ShowOrHideThresholdFrequencyFlatAdjustments();
            }

            // The same instance stays in adjustmentLayoutContainer for later use by the change
            // handler.
            return adjustmentLayoutContainer;
        }

        /// <summary>
        /// Creates and initializes the compression shape label.
        /// </summary>
        /// <param name="parentControl"></param>
        private void InitializeCompressionShapeLabel(Control parentControl, GridLayout parentLayout)
        {
            Label compressionShapeLabel = new AntiAliasLabel();
            compressionShapeLabel.Name = "compressionShapeLabel";
            // The text comes from the translator at build time, so it is not refreshed afterwards
            // by this class.
            compressionShapeLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ShizukuSettingsModeFlat);
            compressionShapeLabel.AutoSize = true;
            compressionShapeLabel.Font = FontTheme.GetFont(ThemeFont.LabelText);
            compressionShapeLabel.ForeColor = ColorTheme.GetColor(ThemeColor.ControlBlue);
            compressionShapeLabel.BackColor = Color.Transparent;
            compressionShapeLabel.TextAlign = ContentAlignment.MiddleCenter;
            // The cell style is registered on the parent grid before the label is added to the
            // parent control.
            parentLayout.SetCellStyle(compressionShapeLabel, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(compressionShapeLabel);
        }
        
        /// <summary>
        /// Creates and initializes the threshold spectrum type combo box.
        /// </summary>
        /// <param name="parentControl"></param>
        private void InitializeThresholdSpectrumTypeComboBox(Control parentControl, GridLayout parentLayout)
        {
            BinauralComboBoxAdjustmentControl thresholdSpectrumTypeBinauralComboBox = new BinauralComboBoxAdjustmentControl();
            thresholdSpectrumTypeBinauralComboBox.Name = "thresholdSpectrumTypeBinauralComboBox";
            // A fixed size of 150 by 38 is given here rather than derived from content.
            thresholdSpectrumTypeBinauralComboBox.Height = 38;
            thresholdSpectrumTypeBinauralComboBox.Width = 150;
            thresholdSpectrumTypeBinauralComboBox.BinauralImage = ThemeManager.Instance.GetThemeImage(ThemeImage.SideSmallBinaural); 
            thresholdSpectrumTypeBinauralComboBox.RightImage = ThemeManager.Instance.GetThemeImage(ThemeImage.SideSmallRight);
            thresholdSpectrumTypeBinauralComboBox.LeftImage = ThemeManager.Instance.GetThemeImage(ThemeImage.SideSmallLeft);

            // Binds to the binaural "ThresholdSpectrumType" memory adjustment, the same adjustment
            // whose Left and Right children ShowOrHideThresholdFrequencyFlatAdjustments later
            // reads.
            thresholdSpectrumTypeBinauralComboBox.Adjustment = (Hia.Audiology.Instrument.IMultiAdjustment)State.BinauralContext.GetMemoryAdjustment("ThresholdSpectrumType");

            // Handed to the controller only after its Adjustment is assigned.
            Controller.ManageBinauralAdjustmentUI(thresholdSpectrumTypeBinauralComboBox);

            parentLayout.SetCellStyle(thresholdSpectrumTypeBinauralComboBox, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(thresholdSpectrumTypeBinauralComboBox);
        }

        /// <summary>
        /// Creates and initializes the compression shape layout container.
        /// </summary>
        /// <param name="parentControl"></param>
        private void InitializeCompressionShapeLayoutContainer(Control parentControl, GridLayout parentLayout)
        {
            // Two by two cells for four children, added labels first and then the two adjustment
            // controls.
            compressionShapeLayout = new GridLayout(2, 2,
                                             GridLayout.LayoutStyle.EvenSpacing,
                                             GridLayout.LayoutStyle.EvenSpacing);
            compressionShapeLayout.AutoSize = true;
            compressionShapeLayout.TableStyle.TopPadding = 10;
            compressionShapeLayout.TableStyle.HorizontalCellSpacing = 15;

            compressionShapeLayoutContainer = new LayoutControl(compressionShapeLayout);
            // Starts hidden. If the visibility check returns early because there is no binaural
            // instrument or memory, the grid stays hidden.
            compressionShapeLayoutContainer.Visible = false;

            // The sentry covers the four child additions and is disposed at the end of the block.
            using (new LayoutSentry(compressionShapeLayoutContainer, true))
            {
                compressionShapeLayoutContainer.BackColor = Color.Transparent;

                // Initialize labels.
                InitializeLowFrequencyLabel(compressionShapeLayoutContainer, compressionShapeLayout);
                InitializeHighFrequencyLabel(compressionShapeLayoutContainer, compressionShapeLayout);

                // Initialize adjustment controls.
                InitializeThresholdLowFrequencyFlatControl(compressionShapeLayoutContainer, compressionShapeLayout);
                InitializeThresholdHighFrequencyFlatControl(compressionShapeLayoutContainer, compressionShapeLayout);
            }

            // The grid itself becomes the third child of the outer three-cell layout.
            parentLayout.SetCellStyle(compressionShapeLayoutContainer, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(compressionShapeLayoutContainer);
        }

        /// <summary>
        /// Creates and initializes the low frequency label.
        /// </summary>
        /// <param name="parentControl"></param>
        private void InitializeLowFrequencyLabel(Control parentControl, GridLayout parentLayout)
        {
            Label lowFrequencyLabel = new AntiAliasLabel();
            lowFrequencyLabel.Name = "lowFrequencyLabel";
            // Both frequency labels share the same font, colour and alignment setup and differ
            // only in name and text key.
            lowFrequencyLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ShizukuSettingsModeElevateLow);
            lowFrequencyLabel.AutoSize = true;
            lowFrequencyLabel.Font = FontTheme.GetFont(ThemeFont.LabelText);
            lowFrequencyLabel.ForeColor = ColorTheme.GetColor(ThemeColor.ControlBlue);
            lowFrequencyLabel.BackColor = Color.Transparent;
            lowFrequencyLabel.TextAlign = ContentAlignment.MiddleCenter;
            parentLayout.SetCellStyle(lowFrequencyLabel, GridLayout.HAlign.Center, GridLayout.VAlign.Center);

            parentControl.Controls.Add(lowFrequencyLabel);
        }

        /// <summary>
        /// Creates and initializes the high frequency label.
        /// </summary>
        /// <param name="parentControl"></param>
        private void InitializeHighFrequencyLabel(Control parentControl, GridLayout parentLayout)
        {
            Label highFrequencyLabel = new AntiAliasLabel();
            highFrequencyLabel.Name = "highFrequencyLabel";
            highFrequencyLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ShizukuSettingsModeElevateHigh);
            highFrequencyLabel.AutoSize = true;
            highFrequencyLabel.Font = FontTheme.GetFont(ThemeFont.LabelText);
            highFrequencyLabel.ForeColor = ColorTheme.GetColor(ThemeColor.ControlBlue);
            highFrequencyLabel.BackColor = Color.Transparent;
            highFrequencyLabel.TextAlign = ContentAlignment.MiddleCenter;
            parentLayout.SetCellStyle(highFrequencyLabel, GridLayout.HAlign.Center, GridLayout.VAlign.Center);

            parentControl.Controls.Add(highFrequencyLabel);
        }

        /// <summary>
        /// Creates and initializes the threshold low frequency flat binaural control.
        /// </summary>
        /// <param name="parentControl"></param>
        private void InitializeThresholdLowFrequencyFlatControl(Control parentControl, GridLayout parentLayout)
        {
            ExpandingBinauralAdjustmentControl thresholdLowFrequencyFlatControl = new ExpandingBinauralAdjustmentControl();
            thresholdLowFrequencyFlatControl.Name = "thresholdLowFrequencyFlatControl";
            thresholdLowFrequencyFlatControl.Width = 110;
            thresholdLowFrequencyFlatControl.Height = 50;
            thresholdLowFrequencyFlatControl.Orientation = Orientation.Horizontal;

            // Bound to the binaural "ThresholdLowFrequencyFlat" memory adjustment.
            thresholdLowFrequencyFlatControl.Adjustment = (Hia.Audiology.Instrument.IMultiAdjustment)State.BinauralContext.GetMemoryAdjustment("ThresholdLowFrequencyFlat");

            // Like the combo box, the control is handed to the controller after its Adjustment is
            // set.
            Controller.ManageBinauralAdjustmentUI(thresholdLowFrequencyFlatControl);

            parentLayout.SetCellStyle(thresholdLowFrequencyFlatControl, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(thresholdLowFrequencyFlatControl);
        }

        /// <summary>
        /// Creates and initializes the threshold high frequency flat binaural control.
        /// </summary>
        /// <param name="parentControl"></param>
        private void InitializeThresholdHighFrequencyFlatControl(Control parentControl, GridLayout parentLayout)
        {
            ExpandingBinauralAdjustmentControl thresholdHighFrequencyFlatControl = new ExpandingBinauralAdjustmentControl();
            thresholdHighFrequencyFlatControl.Name = "thresholdHighFrequencyFlatControl";
            thresholdHighFrequencyFlatControl.Width = 110;
            thresholdHighFrequencyFlatControl.Height = 50;
            thresholdHighFrequencyFlatControl.Orientation = Orientation.Horizontal;

            // Bound to the binaural "ThresholdHighFrequencyFlat" memory adjustment.
            thresholdHighFrequencyFlatControl.Adjustment = (Hia.Audiology.Instrument.IMultiAdjustment)State.BinauralContext.GetMemoryAdjustment("ThresholdHighFrequencyFlat");

            Controller.ManageBinauralAdjustmentUI(thresholdHighFrequencyFlatControl);

            parentLayout.SetCellStyle(thresholdHighFrequencyFlatControl, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(thresholdHighFrequencyFlatControl);
        }

        /// <summary>
        /// Shows or hides the threshold low and high frequency flat adjustments.
        /// </summary>
        private void ShowOrHideThresholdFrequencyFlatAdjustments()
        {
            // With no binaural instrument, the method returns and the grid keeps its current
            // visibility.
            if (State.FittingDataManager.BinauralInstrument == null)
                return;

            // Also returns without change when the binaural memories have no entry at
            // State.CurrentMemoryIndex.
            if (!State.FittingDataManager.BinauralInstrument.BinauralMemories.ContainsMemoryAtIndex(State.CurrentMemoryIndex))
                return;

            // Retrieve Binaural adjustment and the monaural sub adjustments.
            var thresholdSpectrumTypeBinauralAdjustment = State.BinauralContext.GetMemoryAdjustment("ThresholdSpectrumType");
            // Child adjustments are found by the binaural adjustment's Name with "Left" or "Right"
            // appended. The as cast yields null if the entry is not an IAdjustment.
            IAdjustment  thresholdSpectrumTypeLeftMonauralAdjustment = thresholdSpectrumTypeBinauralAdjustment.Adjustments[thresholdSpectrumTypeBinauralAdjustment.Name + "Left"] as IAdjustment;
            IAdjustment thresholdSpectrumTypeRightMonauralAdjustment = thresholdSpectrumTypeBinauralAdjustment.Adjustments[thresholdSpectrumTypeBinauralAdjustment.Name + "Right"] as IAdjustment;

            // Either side is enough. For example, left at 3 and right at 1 shows the grid, while
            // left at 1 and right at 2 hides it.
            if (thresholdSpectrumTypeLeftMonauralAdjustment.Position == 3 || 
               thresholdSpectrumTypeRightMonauralAdjustment.Position == 3)
            {
                compressionShapeLayoutContainer.Visible = true;
            }
            else
            {
                compressionShapeLayoutContainer.Visible = false;
            }
        }

        /// <summary>
        /// Detaches the handler before base disposal, so the controller stops calling into this
        /// director once it is torn down.
        /// </summary>
        public override void Dispose()
        {   
            Controller.ThresholdSpectrumTypeChanged -= Controller_ThresholdSpectrumTypeChanged;

            base.Dispose();
        }

        #endregion
    }
}
