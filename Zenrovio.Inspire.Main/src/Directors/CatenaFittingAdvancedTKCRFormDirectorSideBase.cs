/*
 * Builds the single-side threshold-spectrum panel, reading every adjustment from the current
 * side's instrument memory at State.CurrentMemoryIndex. The first Show call runs
 * InitializeDirector. It fixes Side from State.CurrentSide and builds a label, a monaural combo
 * box and a hidden grid with low and high frequency labels and monaural controls, all inside the
 * main panel from MainPanelWithTKAndGraphCreator. Later Show calls re-evaluate the grid's
 * visibility instead of rebuilding. The ThresholdSpectrumTypeChanged handler is attached in Show
 * and removed in Hide, so changes are tracked only while the director is shown. The grid is
 * visible when this side's spectrum-type position equals 3.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.LayoutMgr;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.Directors
{
    /// <summary>
    /// Director that shows the threshold spectrum type and flat compression shape adjustments for the current side.
    /// </summary>
    public class CatenaFittingAdvancedTKCRFormDirectorSideBase : FittingDirector
    {
        #region Private Variables

        // Adjusments layout elements.
        private GridLayout adjustmentLayout;
        /// <summary>
        /// Kept so the change handler can open a LayoutSentry on it after construction.
        /// </summary>
        private LayoutControl adjustmentLayoutContainer;

        // Compression shape layout elements.
        private GridLayout compressionShapeLayout;
        /// <summary>
        /// Whose visibility is toggled after construction; it is created before the first
        /// visibility check reads it.
        /// </summary>
        private LayoutControl compressionShapeLayoutContainer;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public CatenaFittingAdvancedTKCRFormDirectorSideBase(FittingMainDirector parent)                                    
            : base(parent)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The first call builds everything, which includes a visibility check. A later call only
        /// re-checks visibility, because the handler was detached while hidden and any
        /// spectrum-type change in between went unobserved.
        /// </summary>
        public override void Show()
        {
            if (!Initialized)
            {
                // Runs only while Initialized is false, and InitializeDirector sets _Initialized
                // to true at its end.
                InitializeDirector();
            }
            else
            {
                ShowOrHideThresholdFrequencyFlatAdjustments();
            }

            // Attached after the controls exist, so the handler never finds
            // compressionShapeLayoutContainer unset.
            Controller.ThresholdSpectrumTypeChanged += Controller_ThresholdSpectrumTypeChanged;
            base.Show();
        }

        public override void Hide()
        {
            // Detached on Hide, so visibility stops following spectrum-type changes until the next
            // Show.
            Controller.ThresholdSpectrumTypeChanged -= Controller_ThresholdSpectrumTypeChanged;
            base.Hide();
        }

        #endregion

        #region Protected Methods

        protected override void InitializeDirector()
        {
            // Side is assigned here before any control is built, because the main panel, the combo
            // box and the controller registrations all read it.
            Side = State.CurrentSide;

            // The panel from GetAdjustmentPanel must be non-null, because its Controls collection
            // is used directly.
            InitializeMainLayoutContainer(GetAdjustmentPanel());

            // Set last so Show treats the director as built only after the whole layout exists.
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
        /// Gets the associated fitting context.
        /// </summary>
        private SideContext SideContext
        {
            get
            {
                // AssociatedContext must be a SideContext; the explicit cast throws
                // InvalidCastException otherwise.
                return (SideContext)AssociatedContext;
            }
        }

        /// <summary>
        /// Gets the panel that is a child of the controlling parent.
        /// Panel type will change based on parent type.
        /// </summary>
        /// <returns>DoubleBufferedPanel object</returns>
        private DoubleBufferedPanel GetAdjustmentPanel()
        {
            // Stays null unless Parent is a FittingMainDirector whose ControlPanel is a
            // DoubleBufferedPanel.
            DoubleBufferedPanel panel = null;

            // Check if parent is the fitting main director.
            if (Parent is FittingMainDirector)
            {
                // Get the main panel to add the threshold amounts and adjustments to.
                FittingMainDirector mainDirector = (FittingMainDirector)Parent;
                if (mainDirector.ControlPanel is DoubleBufferedPanel)
                {
                    panel = (DoubleBufferedPanel)mainDirector.ControlPanel;
                }
            }

            return panel;
        }

        /// <summary>
        /// Initializes the top level layout container 
        /// </summary>
        /// <param name="parentControl">Parent control to where the main layout container will be added to.</param>
        private void InitializeMainLayoutContainer(Control parentControl)
        {
            MainPanelWithTKAndGraphCreator mainPanelWithTK = new MainPanelWithTKAndGraphCreator(Controller, ToolTip);
            // Built for the director's own Side, set in InitializeDirector, with the adjustment
            // container created first as the argument.
            DoubleBufferedTableLayoutPanel mainLayoutPanel = mainPanelWithTK.CreateMainLayoutPanel(Side, CreateAdjustmentLayoutContainer());
            parentControl.Controls.Add(mainLayoutPanel);

            // The main panel is both added to the parent's controls and recorded in
            // DirectedControls under a fixed key.
            DirectedControls.Add("mainLayoutPanel", mainLayoutPanel);
        }

        /// <summary>
        /// Creates the all adjustment layout container.
        /// </summary>
        /// <returns>The adjustment layout container.</returns>
        private Control CreateAdjustmentLayoutContainer()
        {
            // Three cells by one for the label, the combo box and the compression-shape grid,
            // added in that order below.
            adjustmentLayout = new GridLayout(3, 1, 
                                              GridLayout.LayoutStyle.EvenSpacing,
                                              GridLayout.LayoutStyle.EvenSpacing);
            adjustmentLayout.AutoSize = true;

            adjustmentLayoutContainer = new LayoutControl(adjustmentLayout);

            // The sentry covers all child creation and the first visibility decision.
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

            // Also held in adjustmentLayoutContainer for the change handler.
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
            compressionShapeLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ShizukuSettingsModeFlat);
            compressionShapeLabel.AutoSize = true;
            compressionShapeLabel.Font = FontTheme.GetFont(ThemeFont.LabelText);
            compressionShapeLabel.ForeColor = ColorTheme.GetColor(ThemeColor.ControlBlue);
            compressionShapeLabel.BackColor = Color.Transparent;
            compressionShapeLabel.TextAlign = ContentAlignment.MiddleCenter;
            parentLayout.SetCellStyle(compressionShapeLabel, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(compressionShapeLabel);
        }
        
        /// <summary>
        /// Creates and initializes the threshold spectrum type combo box.
        /// </summary>
        /// <param name="parentControl"></param>
        private void InitializeThresholdSpectrumTypeComboBox(Control parentControl, GridLayout parentLayout)
        {
            // A monaural control, despite the variable name.
            MonauralComboBoxAdjustmentControl thresholdSpectrumTypeBinauralComboBox = new MonauralComboBoxAdjustmentControl();
            thresholdSpectrumTypeBinauralComboBox.Name = "thresholdSpectrumTypeMonauralComboBox";
            thresholdSpectrumTypeBinauralComboBox.Width = 150;
            thresholdSpectrumTypeBinauralComboBox.Height = 38;
            thresholdSpectrumTypeBinauralComboBox.Side = Side;
            // Looked up once, at build, from this side's memory at State.CurrentMemoryIndex.
            thresholdSpectrumTypeBinauralComboBox.Adjustment = (IAdjustment)SideContext.Instrument.GetMemory(State.CurrentMemoryIndex).Adjustments["ThresholdSpectrumType"];

            // Registered with the controller for this director's Side after its Adjustment is set.
            Controller.ManageMonauralAdjustmentUI(this.Side, thresholdSpectrumTypeBinauralComboBox);

            parentLayout.SetCellStyle(thresholdSpectrumTypeBinauralComboBox, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(thresholdSpectrumTypeBinauralComboBox);
        }

        /// <summary>
        /// Creates and initializes the compression shape layout container.
        /// </summary>
        /// <param name="parentControl"></param>
        private void InitializeCompressionShapeLayoutContainer(Control parentControl, GridLayout parentLayout)
        {
            // Two by two cells, with the two labels added before the two controls.
            compressionShapeLayout = new GridLayout(2, 2,
                                             GridLayout.LayoutStyle.EvenSpacing,
                                             GridLayout.LayoutStyle.EvenSpacing);
            compressionShapeLayout.AutoSize = true;
            compressionShapeLayout.TableStyle.TopPadding = 10;
            compressionShapeLayout.TableStyle.HorizontalCellSpacing = 15;

            compressionShapeLayoutContainer = new LayoutControl(compressionShapeLayout);
            // Starts hidden until the visibility check at the end of
            // CreateAdjustmentLayoutContainer decides.
            compressionShapeLayoutContainer.Visible = false;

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
            lowFrequencyLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ShizukuSettingsModeElevateLow);
            lowFrequencyLabel.AutoSize = true;
            lowFrequencyLabel.Font = FontTheme.GetFont(ThemeFont.LabelText);
            lowFrequencyLabel.ForeColor = ColorTheme.GetColor(ThemeColor.ControlBlue);
            lowFrequencyLabel.BackColor = Color.Transparent;
            lowFrequencyLabel.TextAlign = ContentAlignment.MiddleCenter;
            // Six pixels of bottom padding inside the label's bounds; the high frequency label
            // uses the same value.
            lowFrequencyLabel.Padding = new Padding(0, 0, 0, 6);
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
            highFrequencyLabel.Padding = new Padding(0, 0, 0, 6);
            parentLayout.SetCellStyle(highFrequencyLabel, GridLayout.HAlign.Center, GridLayout.VAlign.Center);

            parentControl.Controls.Add(highFrequencyLabel);
        }

        /// <summary>
        /// Creates and initializes the threshold low frequency flat control.
        /// </summary>
        /// <param name="parentControl"></param>
        private void InitializeThresholdLowFrequencyFlatControl(Control parentControl, GridLayout parentLayout)
        {
            MonauralAdjustmentControl thresholdLowFrequencyFlatControl = new MonauralAdjustmentControl();
            thresholdLowFrequencyFlatControl.Name = "thresholdLowFrequencyFlatControl";
            thresholdLowFrequencyFlatControl.Width = 110;
            thresholdLowFrequencyFlatControl.Height = 50;
            thresholdLowFrequencyFlatControl.Orientation = Orientation.Horizontal;
            // The legend font and blue fore colour are set on the control itself.
            thresholdLowFrequencyFlatControl.Font = FontTheme.GetFont(ThemeFont.Legend);
            thresholdLowFrequencyFlatControl.ForeColor = ColorTheme.GetColor(ThemeColor.ControlBlue);

            // Bound to this side's "ThresholdLowFrequencyFlat" adjustment from the memory current
            // at build time.
            thresholdLowFrequencyFlatControl.Adjustment = (IAdjustment)SideContext.Instrument.GetMemory(State.CurrentMemoryIndex).Adjustments["ThresholdLowFrequencyFlat"];

            Controller.ManageMonauralAdjustmentUI(this.Side, thresholdLowFrequencyFlatControl);

            parentLayout.SetCellStyle(thresholdLowFrequencyFlatControl, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(thresholdLowFrequencyFlatControl);
        }

        /// <summary>
        /// Creates and initializes the threshold high frequency flat control.
        /// </summary>
        /// <param name="parentControl"></param>
        private void InitializeThresholdHighFrequencyFlatControl(Control parentControl, GridLayout parentLayout)
        {
            MonauralAdjustmentControl thresholdHighFrequencyFlatControl = new MonauralAdjustmentControl();
            thresholdHighFrequencyFlatControl.Name = "thresholdHighFrequencyFlatControl";
            thresholdHighFrequencyFlatControl.Width = 110;
            thresholdHighFrequencyFlatControl.Height = 50;
            thresholdHighFrequencyFlatControl.Orientation = Orientation.Horizontal;
            thresholdHighFrequencyFlatControl.Font = FontTheme.GetFont(ThemeFont.Legend);
            thresholdHighFrequencyFlatControl.ForeColor = ColorTheme.GetColor(ThemeColor.ControlBlue);

            // Bound to this side's "ThresholdHighFrequencyFlat" adjustment from the memory current
            // at build time.
            thresholdHighFrequencyFlatControl.Adjustment = (IAdjustment)SideContext.Instrument.GetMemory(State.CurrentMemoryIndex).Adjustments["ThresholdHighFrequencyFlat"];

            // Registered with the controller for this director's Side, like the other two
            // controls.
            Controller.ManageMonauralAdjustmentUI(this.Side, thresholdHighFrequencyFlatControl);

            parentLayout.SetCellStyle(thresholdHighFrequencyFlatControl, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(thresholdHighFrequencyFlatControl);
        }
        
        /// <summary>
        /// Shows or hides the threshold low and high frequency flat adjustments.
        /// </summary>
        private void ShowOrHideThresholdFrequencyFlatAdjustments()
        {
            // This side's spectrum-type adjustment at the current memory is read and cast to
            // IPositionAdjustment on every call. A position of 3 shows the grid, and any other
            // value, such as 2, hides it.
            if (((IPositionAdjustment)SideContext.Instrument.GetMemory(State.CurrentMemoryIndex).Adjustments["ThresholdSpectrumType"]).Position == 3)
            {
                compressionShapeLayoutContainer.Visible = true;
            }
            else
            {
                compressionShapeLayoutContainer.Visible = false;
            }
        }

        #endregion
    }
}
