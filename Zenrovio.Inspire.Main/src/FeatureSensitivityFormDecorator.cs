/*
 * Builds the feature-sensitivity page on a fitting canvas: a master table holding an optional
 * apply-to-all control, a compression time-constant group beside a row of Set All buttons, an
 * environmental-detection grid and a dynamic directional switching group. AddControls drives all
 * of it. It numbers tab stops in creation order and advances a shared row counter so each section
 * lands on the next table row. Where an adjustment is missing for the shown side, a transparent
 * placeholder of matching size keeps the layout the same. AddControls also stores the speech and
 * noise containers in fields that the environment panel's paint handler reads to draw a bracket
 * between them.
 */
namespace Zenrovio.Inspire.Main
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Controls.General;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.MVC;
    using Zenrovio.Inspire.Main.Directors;
    using Zenrovio.Shared.Controls.LayoutMgr;
    using Zenrovio.Shared.Controls.Widgets;

    using CSID = InspireStringEnums.CanvasStringKeys;
    using IISID = InspireStringEnums.InspireStringKeys;

    /// <summary>
    /// Feature sensitivity form decorator class.
    /// </summary>
    public class FeatureSensitivityFormDecorator : AdaptiveFeaturesBaseFormDecorator
    {
        #region Data Members

        /// <summary>
        /// Holds the "Noise Only" <see cref="LayoutControl"/>.
        /// </summary>
        private LayoutControl noiseOnlyContainer;

        /// <summary>
        /// Holds the "Other Speech" <see cref="LayoutControl"/>.
        /// </summary>
        private LayoutControl otherSpeechContainer;

        /// <remarks>
        /// By extracting these groups into constants, once can easily adjust the amount of space aroud the
        /// various regions.
        /// </remarks>

        /// <summary>
        /// Amount of padding added above groups.
        /// </summary>
        private const int TopGroupPadding = 5;

        /// <summary>
        /// Amount of padding added below groups.
        /// </summary>
        private const int BottomGroupPadding = 10;

        /// <summary>
        /// Amount of padding added to the left group.
        /// </summary>
        private const int LeftGroupPadding = 15;

        /// <summary>
        /// Amount of padding added to the right group.
        /// </summary>
        private const int RightGroupPadding = 15;
        #endregion Data Members

        #region Constants
        /// <summary>
        /// Horizontal spacing between controls in the Environment Detection table.
        /// </summary>
        private const int EnvDetectionHorzSpacing = 25;
        /// <summary>
        /// Vertical spacing between controls in the Environment Detection table.
        /// </summary>
        private const int EnvDetectionVertSpacing = 10;
        /// <summary>
        /// Vertical space reserved for the link drawn between the speech and noise controls.
        /// </summary>
        private const int LinkSpacing = 20;
        /// <summary>
        /// Height of a monaural adjustment control.
        /// </summary>
        protected const int MONAURAL_ADJ_CONTROL_HEIGHT = 46;
        #endregion Constants

        /// <summary>
        /// Constructor for the FeatureSensitivityFormDecorator object.
        /// </summary>
        /// <param name="director">Currently pertinent director.</param>
        /// <param name="implementor">Control Creation Implementor Base</param>
        public FeatureSensitivityFormDecorator(FittingDirector director, ControlCreationImplementorBase implementor) : base(director, implementor)
        {
        }

        /// <summary>
        /// Adds the composite controls for feature sensitivity.
        /// </summary>
        /// <param name="featuresCanvas">The form canvas to which our controls will be added.</param>
        public void AddControls(FittingCanvasControl featuresCanvas)
        {
            // Tab order follows creation order: each focusable control takes the current value and
            // increments it, so reordering the blocks below changes keyboard navigation.
            int tab_index = 0;
            // Canvas layout stays suspended while every section is built and is resumed only at
            // the end of the method, after the canvas has been given its final size.
            featuresCanvas.SuspendLayout();
            bool applyToAllRequired = false;
            DoubleBufferedTableLayoutPanel divInnerLeft = new DoubleBufferedTableLayoutPanel();
            // Both side helpers are reused below: to choose which sections appear, and at the end
            // to enable or disable the side buttons.
            SideHelper compressionAdjSupportedSide = new SideHelper(this.GetInstrumentAdjustmentSupportedSide("CompressionAttackRelease"));
            SideHelper dynDirSwitchTransitionsAdjSupportedSide = new SideHelper(this.GetInstrumentAdjustmentSupportedSide("DynDirSwitchingThresholds"));

            // Setup the Apply & Configure button
            if (compressionAdjSupportedSide.Side != Side.Left && State.LeftContext.IsValidContext && State.RightContext.IsValidContext && !State.BinauralCircuitsIncompatible)
            {
                // The apply-to-all control is added only when compression is supported on more
                // than just the left side, both side contexts are valid and the binaural circuits
                // are compatible.
                applyToAllRequired = true;
            }

            // set up inner left table (compression)
            divInnerLeft.ColumnCount = 2;
            divInnerLeft.RowCount = 4;
            divInnerLeft.AutoSize = true;
            divInnerLeft.Padding = new Padding(20, 15, 20, 20);
            divInnerLeft.SuspendLayout();
            // Placing the table at the canvas's side-button height puts it directly below the side
            // buttons; the same height is added back when the canvas is sized at the end.
            divInnerLeft.Location = new Point(2, featuresCanvas.SideButtonHeight);
            divInnerLeft.Name = "MasterLayoutPanel";
            featuresCanvas.Controls.Add(divInnerLeft);
            // Registers the master table with the director under its name "MasterLayoutPanel".
            this.BaseDirector.DirectedControls.Add(divInnerLeft.Name, divInnerLeft);

            // When the apply-to-all control takes row 0, every later section shifts down one row,
            // so sections must use and advance this counter rather than fixed row numbers.
            int row = 0; // Added to allow layout adjustments (when in and out of transition mode)
            if (applyToAllRequired)
            {
                Control controlApplyToAll = this.CreateApplyToAllOrPlaceholder();
                controlApplyToAll.TabIndex = tab_index++;
                // Fixed at 200 pixels wide and one text line plus 5 pixels tall; spanning both
                // columns keeps it above the buttons and the compression group.
                controlApplyToAll.Size = new Size(200, controlApplyToAll.Font.Height + 5);
                controlApplyToAll.Padding = new Padding(0);
                controlApplyToAll.Margin = new Padding(3, 0, 3, 0);
                divInnerLeft.Controls.Add(controlApplyToAll, 0, row++);
                divInnerLeft.SetColumnSpan(controlApplyToAll, 2);
            }

            if (this.IsInstrumentAdjustmentSupported("CompressionAttackRelease"))
            {
                // Filled through the ref parameter of CreateCompressionGroup. The group must be
                // created first because its performance strings supply the Set All button
                // captions.
                IAdjustment adjustmentCompression = null;
                ////=====CompressionTimeConstants=====
                OutlineGroupBox groupCompressionTimeConstants = this.CreateCompressionGroup(ref adjustmentCompression);

                DoubleBufferedTableLayoutPanel buttonPanel = this.CreateSetAllButtonPanel(adjustmentCompression.PerformanceStringList);
                // Only the buttons get tab stops; the "Set All" title label in the same panel is
                // skipped.
                foreach (Control control in buttonPanel.Controls)
                {
                    if (control is Button) control.TabIndex = tab_index++;
                }

                // Buttons go in column 0 and the compression group in column 1 of the same row;
                // the row counter advances only after the second control.
                divInnerLeft.Controls.Add(buttonPanel, 0, row);

                groupCompressionTimeConstants.TabIndex = tab_index++;
                divInnerLeft.Controls.Add(groupCompressionTimeConstants, 1, row++);

                ////=====GroupEnvironmentalDetection=====
                OutlineGroupBox groupEnvironmentalDetection = new OutlineGroupBox();
                groupEnvironmentalDetection.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                groupEnvironmentalDetection.BackColor = Color.Transparent;
                groupEnvironmentalDetection.Name = "groupEnvironmentalDetection";
                groupEnvironmentalDetection.Text = UITranslator.GetString(CSID.GroupEnvironmentalDetection);
                groupEnvironmentalDetection.Font = FontTheme.GetFont(ThemeFont.SmallContentTitle);
                groupEnvironmentalDetection.AntiAliased = true;
                // The group's tab index is taken before its children are created, so the
                // environment controls themselves get no explicit tab indexes here.
                groupEnvironmentalDetection.TabIndex = tab_index++;

                ////environmentLayoutPanel is the container that houses the existing environment detection options under the environment detection group of the features subscreen.  It's being used to position them in a grid similar to the layout of the Advanced Features screen.
                DoubleBufferedTableLayoutPanel environmentLayoutPanel = new DoubleBufferedTableLayoutPanel();
                environmentLayoutPanel.RowCount = 2;
                environmentLayoutPanel.ColumnCount = 4;
                environmentLayoutPanel.AutoSize = true;
                environmentLayoutPanel.Location = new Point(0, 0);
                // The handler is attached before the speech and noise containers exist, which is
                // fine because it checks both fields for null on every paint.
                environmentLayoutPanel.Paint += new PaintEventHandler(this.envDetectionLayoutPanel_Paint);

                int columnPosition = 0;
                // The grid has two rows: transition, speech and noise on the first, then machine
                // noise and wind noise on the second. Each supported adjustment takes the next
                // free column, so unsupported ones leave no gaps.
                int   rowPosition = 0;

                using (new LayoutSentry(environmentLayoutPanel, true))
                {
                    if (this.ControlCreationImplementorBase.IsInstrumentAdjustmentSupported("CompressionExpansionTransition"))
                    {
                        Control ctrl = this.CreateOptionInstrumentAdjustmentControl("CompressionExpansionTransition");
                        LayoutControl cont = this.CreateControlWithTitle(ctrl, CSID.ControlTitleTransition, 0);
                        environmentLayoutPanel.Controls.Add(cont, columnPosition++, rowPosition);
                    }

                    if (this.ControlCreationImplementorBase.IsInstrumentAdjustmentSupported("OtherSpeechAttackRelease"))
                    {
                        Control ctrl = this.CreateOptionInstrumentAdjustmentControl("OtherSpeechAttackRelease");
                        // The title depends on whether the noise-only control will also be
                        // present: "other speech" when both appear side by side, plain "speech"
                        // when it stands alone.
                        if (this.ControlCreationImplementorBase.IsInstrumentAdjustmentSupported("NoiseOnlyAttackRelease"))
                        {
                            // Kept in a field because the paint handler reads its position to draw
                            // the bracket to the noise-only container.
                            this.otherSpeechContainer = this.CreateControlWithTitle(ctrl, CSID.ControlTitleOtherSpeech, 0);
                        }
                        else
                        {
                            this.otherSpeechContainer = this.CreateControlWithTitle(ctrl, CSID.ControlTitleSpeech, 0);
                        }

                        environmentLayoutPanel.Controls.Add(this.otherSpeechContainer, columnPosition++, rowPosition);
                    }

                    if (this.ControlCreationImplementorBase.IsInstrumentAdjustmentSupported("NoiseOnlyAttackRelease"))
                    {
                        Control ctrl = this.CreateOptionInstrumentAdjustmentControl("NoiseOnlyAttackRelease");
                        this.noiseOnlyContainer = this.CreateControlWithTitle(ctrl, CSID.ControlTitleNoise, 0);
                        environmentLayoutPanel.Controls.Add(this.noiseOnlyContainer, columnPosition++, rowPosition);
                    }

                    // Moves to the second grid row and restarts at column 0.
                    rowPosition++;
                    columnPosition = 0;

                    if (this.ControlCreationImplementorBase.IsInstrumentAdjustmentSupported("MachineNoiseAttackRelease"))
                    {
                        Control ctrl = this.CreateOptionInstrumentAdjustmentControl("MachineNoiseAttackRelease");
                        // Second-row titles get twice the top group padding (10 pixels) so this
                        // row sits apart from the first row; CreateEnvironmentDetectPlaceHolder
                        // adds the same 10 pixels when it estimates this height.
                        LayoutControl cont = this.CreateControlWithTitle(ctrl, CSID.ControlTitleMachineNoise, TopGroupPadding * 2);
                        environmentLayoutPanel.Controls.Add(cont, columnPosition++, rowPosition);
                    }
                    if (this.ControlCreationImplementorBase.IsInstrumentAdjustmentSupported("WindNoiseAttackRelease"))
                    {
                        Control ctrl = this.CreateOptionInstrumentAdjustmentControl("WindNoiseAttackRelease");
                        LayoutControl cont = this.CreateControlWithTitle(ctrl, CSID.ControlTitleWindNoise, TopGroupPadding * 2);
                        environmentLayoutPanel.Controls.Add(cont, columnPosition++, rowPosition);
                    }
                }

                // A 25-pixel right margin on every grid control, both rows, spaces out the
                // columns.
                foreach (Control control in environmentLayoutPanel.Controls)
                {
                    control.Margin = new Padding(0, 0, EnvDetectionHorzSpacing, 0);
                }

                // Top padding for the grid: room for the group box title plus 5 pixels. With a
                // 14-pixel font this gives 19, or 39 once the bracket space below is added.
                int adjustmentLabelHeight = groupEnvironmentalDetection.Font.Height + TopGroupPadding;

                // The paint handler draws its bracket above the speech and noise controls, up to
                // 20 pixels over them, so that height must be reserved here or the bracket would
                // overlap the group title.
                if (otherSpeechContainer != null && noiseOnlyContainer != null)
                {
                    // Accounts for the extra 20 in vertical height for both link styles.
                    adjustmentLabelHeight += EnvDetectionVertSpacing * 2;
                }
                else if (State.SupportedSide == Side.Both && State.CurrentSide != Side.Both)
                {
                    // Any current side other than Right reads the left context.
                    SideContext context = State.CurrentSide == Side.Right ? State.RightContext : State.LeftContext;
                    // Check for situation where one side contains other speech and the other contains noise only.
                    if (context.Instrument.Adjustments["OtherSpeechAttackRelease"] != null && context.Instrument.Adjustments["NoiseOnlyAttackRelease"] != null)
                    {
                        adjustmentLabelHeight += EnvDetectionVertSpacing * 2;
                    }
                }


                // Padding has to be set before the panel's preferred size is read, because the
                // padding is part of that size and the group box is sized from it.
                environmentLayoutPanel.Padding = new Padding(LeftGroupPadding, adjustmentLabelHeight, RightGroupPadding, BottomGroupPadding);
                groupEnvironmentalDetection.Size = environmentLayoutPanel.PreferredSize;
                groupEnvironmentalDetection.Controls.Add(environmentLayoutPanel);
                divInnerLeft.Controls.Add(groupEnvironmentalDetection, 0, row++);
                divInnerLeft.SetColumnSpan(groupEnvironmentalDetection, 2);
            }
            else if (compressionAdjSupportedSide.Side != Side.Left) //No enviro detection available, add space where we would have it.
            {
                Control placeholderControl = this.CreateEnvironmentDetectPlaceHolder();
                divInnerLeft.Controls.Add(placeholderControl, 0, row++);
                divInnerLeft.SetColumnSpan(placeholderControl, 2);
            }

            // The directional switching group is built whenever its support is not limited to the
            // left side; the check further down decides whether it is actually shown or replaced
            // by a placeholder.
            if (dynDirSwitchTransitionsAdjSupportedSide.Side != Side.Left)
            {
                OutlineGroupBox groupDynamicDirectionalSwitchingThresholds = new OutlineGroupBox();
                groupDynamicDirectionalSwitchingThresholds.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                groupDynamicDirectionalSwitchingThresholds.BackColor = Color.Transparent;
                groupDynamicDirectionalSwitchingThresholds.Name = "groupEnvironmentalDetection";
                groupDynamicDirectionalSwitchingThresholds.Text = UITranslator.GetString(CSID.GroupDynamicDirectionalSwitching);
                groupDynamicDirectionalSwitchingThresholds.Font = FontTheme.GetFont(ThemeFont.SmallContentTitle);
                groupDynamicDirectionalSwitchingThresholds.AntiAliased = true;
                groupDynamicDirectionalSwitchingThresholds.TabIndex = tab_index++;

                DoubleBufferedTableLayoutPanel directionalComposite = this.CreateDynamicDirectionalSwitchingComposite();
                // Top padding leaves room for the group title, as for the environment grid: title
                // font height plus 5 pixels.
                directionalComposite.Padding = new Padding(LeftGroupPadding, groupDynamicDirectionalSwitchingThresholds.Font.Height + TopGroupPadding, RightGroupPadding, BottomGroupPadding);
                directionalComposite.Anchor = AnchorStyles.Left | AnchorStyles.Right;

                // Must instruct the control to peformat immediately, because WinForms for some odd reason
                // was generating incorrect prefered sizes.
                directionalComposite.Size = directionalComposite.PreferredSize;
                // This resume pairs with the SuspendLayout inside
                // CreateDynamicDirectionalSwitchingComposite. The size is set first so that laying
                // out immediately yields a correct preferred size for the group box below.
                directionalComposite.ResumeLayout(true);

                groupDynamicDirectionalSwitchingThresholds.Size = directionalComposite.PreferredSize;
                groupDynamicDirectionalSwitchingThresholds.Controls.Add(directionalComposite);
                groupDynamicDirectionalSwitchingThresholds.Anchor = AnchorStyles.Left | AnchorStyles.Right;

                Control cntrl = groupDynamicDirectionalSwitchingThresholds;
                // Hide this feature, just reserve space, if neither side supports this instrument (DLL) control.
                if (State.CurrentSide != Side.Both && !dynDirSwitchTransitionsAdjSupportedSide.IsSideIncluded(State.CurrentSide))
                {
                    Label placeHolder = new Label();
                    placeHolder.AutoSize = false;
                    placeHolder.BackColor = Color.Transparent;
                    placeHolder.Size = groupDynamicDirectionalSwitchingThresholds.Size;
                    placeHolder.Padding = groupDynamicDirectionalSwitchingThresholds.Padding;
                    placeHolder.Margin = groupDynamicDirectionalSwitchingThresholds.Margin;
                    cntrl = placeHolder;
                }
                divInnerLeft.Controls.Add(cntrl, 0, row++);
                divInnerLeft.SetColumnSpan((Control)cntrl, 2);
            }

            // A single side that supports neither compression nor directional switching has its
            // button disabled, and the Both button is disabled with it. The loop never re-enables
            // Both, so Both stays enabled only if every single side supports at least one of them.
            foreach (Side side in new SideHelper(Side.Both).SingleSideIterator)
            {
                if (!compressionAdjSupportedSide.IsSideIncluded(side) && !dynDirSwitchTransitionsAdjSupportedSide.IsSideIncluded(side))
                {
                    featuresCanvas.EnableSideButton(side, false);
                    featuresCanvas.EnableSideButton(Side.Both, false);
                }
                else
                {
                    featuresCanvas.EnableSideButton(side, true);
                }
            }

            // Fixes the master table at its preferred size before resuming, because the canvas
            // size is computed from this size.
            divInnerLeft.Size = divInnerLeft.PreferredSize;
            divInnerLeft.ResumeLayout();

            // Docking and autosizing are turned off so the explicit size below is kept.
            featuresCanvas.Dock = DockStyle.None;
            featuresCanvas.AutoSize = false;
            // Width adds the canvas's right margin and the 15-pixel right group padding; height
            // adds the side-button band above the table, which was placed at that offset.
            featuresCanvas.Size = new Size(divInnerLeft.Size.Width + featuresCanvas.RightControlMargin + RightGroupPadding, divInnerLeft.Size.Height + featuresCanvas.SideButtonHeight);
            featuresCanvas.ForeColor = ColorTheme.GetColor(ThemeColor.BodyContentBodyText);
            featuresCanvas.ResumeLayout();
        }
        #region Control callbacks
        /// <summary>
        /// Draw a connecter between the other speech control and the noise only controle.
        /// </summary>
        /// <param name="sender">Ignored.</param>
        /// <param name="e">PaintEventArgs object with graphics to paint on.</param>
        protected void envDetectionLayoutPanel_Paint(object sender, PaintEventArgs e)
        {
            // Draws only when both containers were created in AddControls; with either missing
            // there is nothing to link.
            if (noiseOnlyContainer != null && otherSpeechContainer != null)
            {
                int heightCorrection = EnvDetectionVertSpacing;

                // Vertical legs run from 10 pixels above the tops of the containers up to 20
                // pixels above them, inside the top padding reserved in AddControls. For example,
                // a speech container at (100, 30) that is 90 wide gives speechX 130, speechY 20
                // and linkY 10.
                int speechY = otherSpeechContainer.Location.Y - heightCorrection;
                // Both legs sit one third of the way across their container, and the horizontal
                // line joins them at linkY.
                int speechX = otherSpeechContainer.Location.X + (otherSpeechContainer.Width / 3);
                int linkY = otherSpeechContainer.Location.Y - LinkSpacing;
                int noiseX = noiseOnlyContainer.Location.X + (noiseOnlyContainer.Width / 3);

                // Draw a bracket above these two.  Upwards out of Speech, across to Noise, down into Noise.
                using (Pen pen = new Pen(ColorTheme.GetColor(ThemeColor.BodyContentBodyText), 1.0f))
                {
                    e.Graphics.DrawLine(pen, new Point(speechX, speechY), new Point(speechX, linkY));
                    e.Graphics.DrawLine(pen, new Point(speechX, linkY), new Point(noiseX, linkY));
                    e.Graphics.DrawLine(pen, new Point(noiseX, linkY), new Point(noiseX, speechY));
                }
            }
        }
      
        /// <summary>
        /// Creates the "Set All"/option button group.
        /// </summary>
        /// <returns>Reference to the outer panel containing the button group.</returns>
        /// <param name="buttonsText">String array for the options for the button text.</param>
        private DoubleBufferedTableLayoutPanel CreateSetAllButtonPanel(string[] buttonsText)
        {
            DoubleBufferedTableLayoutPanel buttonPanel = new DoubleBufferedTableLayoutPanel();
            buttonPanel.AutoSize = true;
            buttonPanel.Name = "SetAllPanel";

            // One column per option plus one extra column, because the "Set All" title spans every
            // column. Three option strings give four columns, with buttons in columns 0 to 2 of
            // row 1.
            buttonPanel.ColumnCount = buttonsText.Length + 1;

            // Length+1 accounts for the set all label.
            for (int count = 0; count < buttonPanel.ColumnCount; count++)
            {
                buttonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            }
            buttonPanel.RowCount = 2;
            buttonPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            buttonPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            using (new LayoutSentry(buttonPanel, true))
            {
                AntiAliasLabel setAllLabel = new AntiAliasLabel();
                setAllLabel.Text = UITranslator.GetString(CSID.ButtonSetAllTitle);
                setAllLabel.Name = "labelSetAll";
                setAllLabel.Font = FontTheme.GetFont(ThemeFont.SmallContentTitle);
                setAllLabel.BackColor = Color.Transparent;
                setAllLabel.AutoSize = true;

                // Added without a cell, so it takes the first free cell (row 0) and then spans the
                // full width.
                buttonPanel.Controls.Add(setAllLabel);
                buttonPanel.SetColumnSpan(setAllLabel, buttonPanel.ColumnCount);
                for (int count = 0; count < buttonsText.Length; count++)
                {
                    RoundButton button = new RoundButton();
                    button.Text = buttonsText[count];
                    // The option index stored in Tag is the position SetAllButton_Click applies to
                    // every adjustment, so button order must match the order of the strings.
                    button.Tag = count;
                    button.Click += new EventHandler(this.SetAllButton_Click);
                    ThemeManager.Instance.ApplyTheme(button, RoundButtonTheme.PrimaryAction);
                    buttonPanel.Controls.Add(button, count, 1);
                }
            }

            return buttonPanel;
        }

        /// <summary>
        /// Creates the compression control and returns, through the ref parameter, the single
        /// adjustment whose performance strings label the Set All buttons. A monaural control
        /// supplies its own adjustment. Any other control is treated as binaural, and the
        /// right-side member, found by appending "Right" to the multi-adjustment's name, is used.
        /// </summary>
        private OutlineGroupBox CreateCompressionGroup(ref IAdjustment adjustmentCompression)
        {
            Control compressionAdjustmentControl = this.CreateOptionInstrumentAdjustmentControl("CompressionAttackRelease");
            // An exact type comparison: only a control whose runtime type is exactly
            // MonauralOptionAdjustmentControl takes this branch.
            if (compressionAdjustmentControl.GetType() == typeof(MonauralOptionAdjustmentControl))
            {
                adjustmentCompression = ((MonauralOptionAdjustmentControl)compressionAdjustmentControl).Adjustment;
            }
            else
            {
                IMultiAdjustment adjCompColl = ((BinauralOptionAdjustmentControl)compressionAdjustmentControl).Adjustment;
                adjustmentCompression = adjCompColl.Adjustments[adjCompColl.Name + "Right"] as IAdjustment;
            }

            return CreateCompressionGroup(compressionAdjustmentControl);
        }

        /// <summary>
        /// Wraps a compression control in a titled group box sized to fit it. With a 14-pixel title
        /// font and a 240 x 50 control, the control sits at (15, 19) and the group is requested at
        /// 255 x 79; MinimumSize keeps the width at 260 or more.
        /// </summary>
        private OutlineGroupBox CreateCompressionGroup(Control compressionAdjustmentControl)
        {
            OutlineGroupBox groupCompressionTimeConstants = new OutlineGroupBox();
            groupCompressionTimeConstants.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            groupCompressionTimeConstants.BackColor = Color.Transparent;
            groupCompressionTimeConstants.Name = "groupCompressionTimeConstants";
            groupCompressionTimeConstants.Text = UITranslator.GetString(CSID.ControlTitleCompressionTimeConstants);
            groupCompressionTimeConstants.Font = FontTheme.GetFont(ThemeFont.SmallContentTitle);
            groupCompressionTimeConstants.AntiAliased = true;
            groupCompressionTimeConstants.MinimumSize = new Size(260, 0);
            // The control is offset below the group title by the title font height plus 5 pixels,
            // and 15 pixels in from the left edge.
            compressionAdjustmentControl.Location = new Point(LeftGroupPadding, groupCompressionTimeConstants.Font.Height + TopGroupPadding);
            
            groupCompressionTimeConstants.Controls.Add(compressionAdjustmentControl);
            // The size has no right padding term. Width ends at the control's right edge, and
            // height adds 10 pixels of bottom padding.
            groupCompressionTimeConstants.Size = new Size(compressionAdjustmentControl.Location.X + compressionAdjustmentControl.Size.Width,
                compressionAdjustmentControl.Location.Y + compressionAdjustmentControl.Size.Height + BottomGroupPadding);

            return groupCompressionTimeConstants;
        }

        /// <summary>
        /// Given a control, get the size it would be if it had a label with the contents of stringId above it, in the same configuration as is done for the env detection controls.
        /// </summary>
        /// <param name="control">The control to wrap.</param>
        /// <param name="stringID">The string to use as a label.</param>
        /// <returns>The calculated size.</returns>
        private Size GetSizeOfControlWithTitle(Control control, IISID stringID)
        {
            // Measures by building a temporary titled wrapper. The control is removed before the
            // wrapper is disposed, because disposing a container also disposes its child controls;
            // this lets the same control be measured repeatedly.
            Size size;
            using (LayoutControl layoutControl = this.CreateControlWithTitle(control, stringID, 0))
            {
                size = layoutControl.Size;
                layoutControl.Controls.Remove(control);
            }
            return size;
        }

        #region CreateDynamicDirectionalSwitchingComposite

        /// <summary>
        /// Writes a position to the named adjustment on both instruments when both sides are shown,
        /// otherwise only on the current context. An instrument without that adjustment is skipped.
        /// </summary>
        protected void SetAdjustmentPosition(string adjustmentName, int position)
        {
            if (State.CurrentSide == Side.Both)
            {
                if (State.LeftContext.Instrument.Adjustments[adjustmentName] != null)
                {
                    ((IPositionAdjustment)State.LeftContext.Instrument.Adjustments[adjustmentName]).Position = position;
                }

                if (State.RightContext.Instrument.Adjustments[adjustmentName] != null)
                {
                    ((IPositionAdjustment)State.RightContext.Instrument.Adjustments[adjustmentName]).Position = position;
                }
            }
            else
            {
                // In a single-side view, the current context is cast to a SideContext to reach its
                // instrument.
                SideContext context = (SideContext)State.CurrentContext;
                if (context.Instrument.Adjustments[adjustmentName] != null)
                {
                    ((IPositionAdjustment)context.Instrument.Adjustments[adjustmentName]).Position = position;
                }
            }

        }

        #endregion CreateDynamicDirectionalSwitchingComposite

        private void SetAllButton_Click(object sender, EventArgs e)
        {
            // The position is the option index the button received as its Tag in
            // CreateSetAllButtonPanel.
            int position = (int)((RoundButton)sender).Tag;
            // All six writes share one undo transaction, so a single undo reverts the whole Set
            // All. The finally block ends the transaction even when a write throws.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(CSID.UndoActionCompressionButtonSetAll), State.CurrentSide);

            try
            {
                // Adjustments missing on an instrument are skipped by SetAdjustmentPosition, so
                // the same list serves instruments with any subset of these features.
                this.SetAdjustmentPosition("CompressionAttackRelease", position);
                this.SetAdjustmentPosition("OtherSpeechAttackRelease", position);
                this.SetAdjustmentPosition("NoiseOnlyAttackRelease", position);
                this.SetAdjustmentPosition("MachineNoiseAttackRelease", position);
                this.SetAdjustmentPosition("CompressionExpansionTransition", position);
                this.SetAdjustmentPosition("WindNoiseAttackRelease", position);
            }
            finally
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }
        }

        /// <summary>
        /// Computes the size the compression row and environment grid would take and returns a
        /// transparent label of that size. It builds a throwaway compression control for the
        /// current side, right if Right is current and left otherwise, and measures the real
        /// helpers with it.
        /// </summary>
        private Control CreateEnvironmentDetectPlaceHolder()
        {
            // Monaural control chosen, because it always reports a recommended minimum size.
            MonauralOptionAdjustmentControl compressionAdjustmentControl = new MonauralOptionAdjustmentControl();
            SideContext context = State.CurrentSide == Side.Right ? State.RightContext : State.LeftContext;
            compressionAdjustmentControl.Adjustment = (IAdjustment)context.Instrument.Adjustments["CompressionAttackRelease"];
            compressionAdjustmentControl.ShowAdjustmentLabels = true;
            // Sizing to the recommended minimum gives a fixed width and height to measure before
            // any layout runs.
            compressionAdjustmentControl.Size = compressionAdjustmentControl.RecommendedMinimumSize;
            DoubleBufferedTableLayoutPanel buttonPanel = this.CreateSetAllButtonPanel(compressionAdjustmentControl.Adjustment.PerformanceStringList);
            OutlineGroupBox groupCompressionTimeConstants = this.CreateCompressionGroup(compressionAdjustmentControl);
            // The compression row's height is the taller of the button panel and the group box,
            // each with its bottom margin. Its width is both widths plus the margin between them.
            int computedHeight = Math.Max(buttonPanel.PreferredSize.Height + buttonPanel.Margin.Bottom, groupCompressionTimeConstants.Height + groupCompressionTimeConstants.Margin.Bottom);
            int computedWidth = buttonPanel.PreferredSize.Width + buttonPanel.Margin.Right + groupCompressionTimeConstants.Width + groupCompressionTimeConstants.Margin.Left;
            int columnWidthSum = 0;
            int rowMax = 0;


            // Nary a single if check below, need to test each, because one of the 'right' properties may not be supported.
            if (context.Instrument.Adjustments["CompressionExpansionTransition"] != null)
            {
                // Each supported first-row adjustment adds its titled width plus the 25-pixel
                // column spacing used in the real grid. Three controls 100 wide give 375, which
                // becomes 405 after 30 pixels of left and right padding.
                Size cSize = this.GetSizeOfControlWithTitle(compressionAdjustmentControl, IISID.EnvironmentalDetectAdaptiveTransition);
                columnWidthSum += cSize.Width + EnvDetectionHorzSpacing;
                // rowMax is assigned rather than compared, so the row height comes from the last
                // supported adjustment measured in this row.
                rowMax = cSize.Height;
            }
            if (context.Instrument.Adjustments["OtherSpeechAttackRelease"] != null)
            {
                Size cSize;
                if (context.Instrument.Adjustments["NoiseOnlyAttackRelease"] != null)
                {
                    cSize = this.GetSizeOfControlWithTitle(compressionAdjustmentControl, IISID.EnvironmentalDetectOtherSpeech);
                }
                else
                {

                    cSize = this.GetSizeOfControlWithTitle(compressionAdjustmentControl, IISID.EnvironmentalDetectSpeech);
                }
                columnWidthSum += cSize.Width + EnvDetectionHorzSpacing;
                rowMax = cSize.Height;
            }
            if (context.Instrument.Adjustments["NoiseOnlyAttackRelease"] != null)
            {
                Size cSize = this.GetSizeOfControlWithTitle(compressionAdjustmentControl, IISID.EnvironmentalDetectNoiseOnly);
                columnWidthSum += cSize.Width + EnvDetectionHorzSpacing;
                rowMax = cSize.Height;
            }
            // Adds the first row's height plus 3 pixels; the width keeps whichever is wider, the
            // compression row or the padded first row.
            computedHeight += rowMax + 3;
            computedWidth = Math.Max(computedWidth, columnWidthSum + LeftGroupPadding + RightGroupPadding);
            // Both totals are reset before the second grid row is measured.
            columnWidthSum = 0;
            rowMax = 0;
            if (context.Instrument.Adjustments["MachineNoiseAttackRelease"] != null)
            {
                Size cSize = this.GetSizeOfControlWithTitle(compressionAdjustmentControl, IISID.EnvironmentalDetectMachineNoise);
                columnWidthSum += cSize.Width + EnvDetectionHorzSpacing;
                // Second-row heights include the extra 10 pixels of title padding that AddControls
                // gives machine noise and wind noise.
                rowMax = cSize.Height + (2 * TopGroupPadding);
            }
            if (context.Instrument.Adjustments["WindNoiseAttackRelease"] != null)
            {
                Size cSize = this.GetSizeOfControlWithTitle(compressionAdjustmentControl, IISID.EnvironmentalDetectWindNoise);
                columnWidthSum += cSize.Width + EnvDetectionHorzSpacing;
                rowMax = cSize.Height + (2 * TopGroupPadding);
            }
            computedHeight += rowMax;

            computedWidth = Math.Max(computedWidth, columnWidthSum + LeftGroupPadding + RightGroupPadding);
            // The measuring control is disposed only after every measurement that reuses it.
            compressionAdjustmentControl.Dispose();

            // Adds the environment group's title and padding, the same title font height plus 5 on
            // top and 10 below that AddControls applies to the grid.
            computedHeight += FontTheme.GetFont(ThemeFont.SmallContentTitle).Height + TopGroupPadding + BottomGroupPadding; // Adjust for title on environment detect box

            if (context.Instrument.Adjustments["OtherSpeechAttackRelease"] != null && context.Instrument.Adjustments["NoiseOnlyAttackRelease"] != null)
            {
                // Reserves the same 20 pixels for the speech-to-noise bracket that AddControls
                // reserves when both adjustments exist.
                computedHeight += EnvDetectionVertSpacing * 2; // adjust for both show Speech as noise/show noise only options.
            }


            Label placeHolder = new Label();
            placeHolder.Margin = new Padding(3);
            placeHolder.BackColor = Color.Transparent;
            placeHolder.Size = new Size(computedWidth, computedHeight);
            return placeHolder;
        }

        private Label CreateHeaderLabel(string text)
        {
            AntiAliasLabel label = new AntiAliasLabel();
            label.Text = text;
            label.Font = FontTheme.GetFont(ThemeFont.SmallContentTitle);
            label.BackColor = Color.Transparent;
            label.AutoSize = true;
            label.TextAlign = ContentAlignment.MiddleCenter;
            return label;
        }

        /// <summary>
        /// Lays out omnidirectional label, switching control and full-directional label in one row.
        /// The two 50% side columns absorb spare width so the middle control stays centred, and the
        /// right- and left-anchored labels hug it. The panel is returned with layout still
        /// suspended; AddControls resumes it after sizing.
        /// </summary>
        protected DoubleBufferedTableLayoutPanel CreateDynamicDirectionalSwitchingComposite()
        {
            DoubleBufferedTableLayoutPanel directionalComposite = new DoubleBufferedTableLayoutPanel();
            directionalComposite.AutoSize = true;
            directionalComposite.RowCount = 1;
            directionalComposite.ColumnCount = 3;
            directionalComposite.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F)); ////Spring column style
            directionalComposite.ColumnStyles.Add(new ColumnStyle()); ////Auto column style
            directionalComposite.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F)); ////Spring column style
            directionalComposite.SuspendLayout();

            Label omniLabel = this.CreateHeaderLabel(Inspire.Framework.GlobalResources.UITranslator.GetString(CSID.DynamicDirectionalSwitchingOmniDirectionalLabel));
            omniLabel.Anchor = AnchorStyles.Right;
            // Controls added without a cell flow into the next free column, so the order of the
            // three Add calls sets their columns.
            directionalComposite.Controls.Add(omniLabel);
            if (this.ControlCreationImplementorBase.IsInstrumentAdjustmentSupported("DynDirSwitchingThresholds"))
            {
                directionalComposite.Controls.Add(this.ControlCreationImplementorBase.CreateInstrumentAdjustmentControl("DynDirSwitchingThresholds", false, true));
            }
            else
            {
                // When the adjustment is unsupported, a zero-width placeholder keeps the row at
                // the control's height.
                directionalComposite.Controls.Add(this.CreateSingleDynamicDirectionalSwitchingPlaceholder());
            }

            Label fullLabel = this.CreateHeaderLabel(Inspire.Framework.GlobalResources.UITranslator.GetString(CSID.DynamicDirectionalSwitchingFullDirectionalLabel));
            fullLabel.Anchor = AnchorStyles.Left;
            directionalComposite.Controls.Add(fullLabel);
            return directionalComposite;
        }

        protected Control CreateSingleDynamicDirectionalSwitchingPlaceholder()
        {
            Label control = new Label();
            control.BackColor = Color.Transparent;
            // Zero width with the 46-pixel height of a monaural adjustment control, so the row
            // keeps the height it would have with the real control.
            control.Size = new Size(0, FeatureSensitivityFormDecorator.MONAURAL_ADJ_CONTROL_HEIGHT);
            return control;
        }
        #endregion Control callbacks
    }
}
