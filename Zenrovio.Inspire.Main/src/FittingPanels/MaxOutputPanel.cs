/*
 * Holds three read-only attribute records that pair adjustment names with labels, themes or a tone
 * player factory, plus a fitting panel for maximum output settings. The panel's designer code
 * builds a two-row table. The top row spans a nested table that MaxOutputAdjustmentController
 * fills. The bottom row places the right checkbox, a shared label and the left checkbox side by
 * side. On each Update the panel passes the fitting state to its base class and both controllers,
 * then enables each side's checkbox only when that side has an instrument and is on its star
 * normal memory.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingControllers;

namespace Zenrovio.Inspire.Main.FittingPanels
{
    /// <summary>
    ///     class that holds indicator tone adjustment attributes.
    /// </summary>
    public class IndicatorToneAdjustmentAttributes
    {
        /// <summary>
        ///     Name of Enabled Adjustment.
        /// </summary>
        public readonly string _EnabledAdjustmentName;

        /// <summary>
        ///     Name of Frequency Adjustment.
        /// </summary>
        public readonly string _FrequencyAdjustmentName;

        /// <summary>
        ///     Name of Tone text to play.
        /// </summary>
        public readonly string _AdjustmentText;


        /// <summary>
        ///     Name of Level Adjustment.
        /// </summary>
        public readonly string _LevelAdjustmentName;

        /// <summary>
        ///     Theme of indicator graph panel.
        /// </summary>
        public readonly IndicatorGraphTheme _GraphTheme;

        /// <summary>
        ///     Factory that creates the tone player.
        /// </summary>
        public readonly TonePlayerFactory _TonePlayerFactory;

        /// <summary>
        ///     Theme of test tone button.
        /// </summary>
        public readonly ButtonTheme _TestButtonTheme;


        /// <summary>
        ///     Initializes a new instance of the <see cref="IndicatorToneAdjustmentAttributes"/> class.
        /// </summary>
        /// <param name="enabledAdjustmentName">The adjustment name of the enabled check box control.</param>
        /// <param name="levelAdjustmentName">The adjustment name of the level slider control.</param>
        /// <param name="frequencyAdjustmentName">The adjustment name of the frequency text control.</param>
        /// <param name="testToneButtonText">The text of test tone button label.</param>
        /// <param name="tonePlayerFactory">Player factory used to create an appropriate tone player for the tone.</param>
        /// <param name="graphTheme">The graph theme.</param>
        /// <param name="testButtonTheme">The test button theme.</param>
        public IndicatorToneAdjustmentAttributes(string enabledAdjustmentName, string levelAdjustmentName,
                                                    string frequencyAdjustmentName, string testToneButtonText,
                                                    TonePlayerFactory tonePlayerFactory, IndicatorGraphTheme graphTheme,
                                                    ButtonTheme testButtonTheme)
        {
            // Each argument is stored as given, with no null or empty checks.
            _EnabledAdjustmentName = enabledAdjustmentName;
            _LevelAdjustmentName = levelAdjustmentName;
            _FrequencyAdjustmentName = frequencyAdjustmentName;
            _AdjustmentText = testToneButtonText;
            _TonePlayerFactory = tonePlayerFactory;
            _GraphTheme = graphTheme;
            _TestButtonTheme = testButtonTheme;
        }
    }

    /// <summary>
    /// Pairs an adjustment name with the string key used to look up its checkbox label, both fixed
    /// at construction.
    /// </summary>
    internal class CheckboxAdjustmentAttributes
    {
        public readonly string _AdjustmentName;
        public readonly InspireStringEnums.InspireStringKeys _LabelStringID;

        public CheckboxAdjustmentAttributes(string adjustmentName, InspireStringEnums.InspireStringKeys labelStringID)
        {
            _AdjustmentName = adjustmentName;
            _LabelStringID = labelStringID;
        }
    }

    /// <summary>
    /// Like the checkbox record, but the label is carried as text rather than as a string key.
    /// </summary>
    internal class OptionAdjustmentAttributes
    {
        public readonly string _AdjustmentName;
        public readonly string _Label;

        public OptionAdjustmentAttributes(string adjustmentName, string label)
        {
            _AdjustmentName = adjustmentName;
            _Label = label;
        }
    }

    public class MaxOutputPanel : FittingPanel
    {
        private IContainer components;
        private MaxOutputAdjustmentController maxOutputAdjustmentController;
        private ControlThemeProvider controlThemeProvider;
        private Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel completeTableLayoutPanel;
        private Controls.General.MonauralCheckBoxAdjustmentControl leftFastOCLEnableCheckBox;
        private Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel maxOutputControlPanel;
        private Controls.General.MonauralCheckBoxAdjustmentControl rightFastOCLEnableCheckBox;
        private Shared.Controls.Widgets.AntiAliasLabel fastOCLLabel;
        /// <summary>
        /// Its Label, LeftControl and RightControl are wired to the FastOCL row in
        /// InitializeComponent.
        /// </summary>
        private DoubleCheckBoxLabelController doubleCheckBoxLabelController;

        public MaxOutputPanel()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which sets AdjustmentName to null; set
            // earlier, the name would be overwritten.
            doubleCheckBoxLabelController.AdjustmentName = "FastOCL";
        }

        public override void Update(FittingModel state, InspireFittingController mainController)
        {
            // The base update runs first, then both controllers receive the same state and main
            // controller.
            base.Update(state, mainController);
            maxOutputAdjustmentController.Update(state, mainController);
            doubleCheckBoxLabelController.Update(state, mainController);

            // Either side of the pair may be null, as the checks below allow.
            var pairs = new InstrumentPair(state);

            //We need to disable the toggle for Left
            //and Right sides if don't have the left
            //and/or we aren't on the star normal memory
            leftFastOCLEnableCheckBox.Enabled = (object)pairs.left != null && IsOnInstrumentStarNormalMemory(state.LeftContext);
            // The object cast makes this null test a plain reference check that bypasses any ==
            // overload. The && keeps the memory check from running for a missing instrument.
            rightFastOCLEnableCheckBox.Enabled = (object)pairs.right != null &&
                                                 IsOnInstrumentStarNormalMemory(state.RightContext);
        }

        private bool IsOnInstrumentStarNormalMemory(SideContext context)
        {
            // True when the selected memory index equals the instrument's star normal index; for
            // example, current 0 and star normal 0 gives true, while current 2 gives false.
            return context.CurrentMemoryIndex == context.Instrument.FindStarNormalMemoryIndex();
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal; both controllers and the
            // theme provider were constructed with this container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region visual designer generated method

        /// <summary>
        /// Row 0 of completeTableLayoutPanel spans maxOutputControlPanel over all three columns.
        /// Row 1 holds the right checkbox in column 0, the label in column 1 and the left checkbox
        /// in column 2. The two 50 percent columns split the space beside the auto-sized label.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme2 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme3 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            this.maxOutputAdjustmentController = new Zenrovio.Inspire.Main.FittingControllers.MaxOutputAdjustmentController(this.components);
            this.maxOutputControlPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.fastOCLLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightFastOCLEnableCheckBox = new Zenrovio.Inspire.Controls.General.MonauralCheckBoxAdjustmentControl();
            this.leftFastOCLEnableCheckBox = new Zenrovio.Inspire.Controls.General.MonauralCheckBoxAdjustmentControl();
            this.completeTableLayoutPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.doubleCheckBoxLabelController = new Zenrovio.Inspire.Main.FittingControllers.DoubleCheckBoxLabelController(this.components);
            this._content.SuspendLayout();
            this.completeTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _content
            // 
            this._content.Controls.Add(this.completeTableLayoutPanel);
            this._content.Size = new System.Drawing.Size(909, 387);
            // 
            // maxOutputAdjustmentController
            // 
            this.maxOutputAdjustmentController.TableLayoutPanel = this.maxOutputControlPanel;
            this.maxOutputAdjustmentController.VisualCuesMediatorProvider = this;
            // 
            // maxOutputControlPanel
            // 
            this.maxOutputControlPanel.ColumnCount = 10;
            this.completeTableLayoutPanel.SetColumnSpan(this.maxOutputControlPanel, 3);
            this.maxOutputControlPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.maxOutputControlPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.maxOutputControlPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.maxOutputControlPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.maxOutputControlPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.maxOutputControlPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.maxOutputControlPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.maxOutputControlPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.maxOutputControlPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.maxOutputControlPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.maxOutputControlPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.maxOutputControlPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.maxOutputControlPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.maxOutputControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.maxOutputControlPanel.Location = new System.Drawing.Point(3, 3);
            this.maxOutputControlPanel.Name = "maxOutputControlPanel";
            this.maxOutputControlPanel.RowCount = 1;
            this.maxOutputControlPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.maxOutputControlPanel.Size = new System.Drawing.Size(903, 358);
            this.maxOutputControlPanel.TabIndex = 1;
            // 
            // fastOCLLabel
            // 
            this.fastOCLLabel.AutoSize = true;
            this.fastOCLLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fastOCLLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.fastOCLLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fastOCLLabel.HighlightBackColor = System.Drawing.Color.White;
            this.fastOCLLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.fastOCLLabel.HighlightText = false;
            this.fastOCLLabel.Location = new System.Drawing.Point(429, 364);
            this.fastOCLLabel.Name = "fastOCLLabel";
            this.fastOCLLabel.Size = new System.Drawing.Size(51, 23);
            this.fastOCLLabel.TabIndex = 4;
            this.fastOCLLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            controlTheme2.Text = ((InspireStringEnums.InspireStringKeys?)(InspireStringEnums.InspireStringKeys.FastOCL_Label_FriendlyText));
            this.controlThemeProvider.SetTheme(this.fastOCLLabel, controlTheme2);
            // 
            // rightFastOCLEnableCheckBox
            // 
            this.rightFastOCLEnableCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.rightFastOCLEnableCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rightFastOCLEnableCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightFastOCLEnableCheckBox.InvertCheckValue = false;
            this.rightFastOCLEnableCheckBox.Location = new System.Drawing.Point(3, 367);
            this.rightFastOCLEnableCheckBox.Name = "rightFastOCLEnableCheckBox";
            this.rightFastOCLEnableCheckBox.Size = new System.Drawing.Size(420, 17);
            this.rightFastOCLEnableCheckBox.TabIndex = 2;
            // 
            // leftFastOCLEnableCheckBox
            // 
            this.leftFastOCLEnableCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.leftFastOCLEnableCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.leftFastOCLEnableCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftFastOCLEnableCheckBox.InvertCheckValue = false;
            this.leftFastOCLEnableCheckBox.Location = new System.Drawing.Point(486, 367);
            this.leftFastOCLEnableCheckBox.Name = "leftFastOCLEnableCheckBox";
            this.leftFastOCLEnableCheckBox.Size = new System.Drawing.Size(420, 17);
            this.leftFastOCLEnableCheckBox.TabIndex = 3;
            // 
            // completeTableLayoutPanel
            // 
            this.completeTableLayoutPanel.ColumnCount = 3;
            this.completeTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.completeTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.completeTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.completeTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.completeTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.completeTableLayoutPanel.Controls.Add(this.leftFastOCLEnableCheckBox, 2, 1);
            this.completeTableLayoutPanel.Controls.Add(this.maxOutputControlPanel, 0, 0);
            this.completeTableLayoutPanel.Controls.Add(this.rightFastOCLEnableCheckBox, 0, 1);
            this.completeTableLayoutPanel.Controls.Add(this.fastOCLLabel, 1, 1);
            this.completeTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.completeTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.completeTableLayoutPanel.Name = "completeTableLayoutPanel";
            this.completeTableLayoutPanel.RowCount = 2;
            this.completeTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.completeTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.completeTableLayoutPanel.Size = new System.Drawing.Size(909, 387);
            this.completeTableLayoutPanel.TabIndex = 2;
            // 
            // doubleCheckBoxLabelController
            // 
            this.doubleCheckBoxLabelController.AdjustmentName = null;
            this.doubleCheckBoxLabelController.Label = this.fastOCLLabel;
            this.doubleCheckBoxLabelController.LeftControl = this.leftFastOCLEnableCheckBox;
            this.doubleCheckBoxLabelController.RightControl = this.rightFastOCLEnableCheckBox;
            // 
            // MaxOutputPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MaxOutputPanel";
            this.Size = new System.Drawing.Size(913, 413);
            controlTheme3.ForeColor = ((Zenrovio.Inspire.Framework.GlobalResources.ThemeColor?)(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DisabledText));
            this.controlThemeProvider.SetTheme(this, controlTheme3);
            this._content.ResumeLayout(false);
            this.completeTableLayoutPanel.ResumeLayout(false);
            this.completeTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
