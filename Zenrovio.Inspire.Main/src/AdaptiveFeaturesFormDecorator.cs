/*
 * Builds the adaptive features page inside the canvas passed to AddCommonFeaturesControls. The
 * page is a three-row grid: the sensitivity and graphs buttons on top, an apply-to-all control or
 * placeholder in the middle, and below that group boxes for feedback cancellation, directional
 * options, self diagnosis and environmental detection, several of which appear only when the
 * instrument reports the matching adjustment or feature. One tab index counter is passed by
 * reference through the Create methods, so page-level tab order follows creation order. The
 * buttons and containers created are kept in fields that the click handlers, the bracket paint
 * handler and the enable-state refreshes read later. Decorate needs that layout to exist: it sets
 * memory tabs and button states, subscribes to self-diagnosis and graphs-dialog events, and
 * registers the AFI indicator manager; UnDecorate removes these, and Dispose releases the
 * self-diagnosis controller.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Shared.Controls.LayoutMgr;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.Main {
    /// <summary>
    /// Adds the page layout and its event wiring on top of AdaptiveFeaturesBaseFormDecorator, whose
    /// inherited helpers (IsMemoryAdjustmentSupported, CreateOptionMemoryAdjustmentControl,
    /// CreateControlWithTitle, State, Controller, BaseDirector) supply the support checks, option
    /// controls and fitting state used throughout.
    /// </summary>
    public class AdaptiveFeaturesFormDecorator : AdaptiveFeaturesBaseFormDecorator {
        #region Fields

        /// <summary>
        /// The controller must be disposed of with the decorator; Dispose does this.
        /// </summary>
        private SelfDiagnosisIndicatorController m_selfDiagnosisController = new SelfDiagnosisIndicatorController(new System.ComponentModel.Container());

        /// <summary>
        /// Set whenever noise-only gain reduction is supported; envDetectionContainer_Paint reads
        /// its position for the lower end of the bracket.
        /// </summary>
        private LayoutControl noiseOnlyContainer;
        /// <summary>
        /// Set only when both other-speech and noise-only reductions are supported; in that case it
        /// supplies the top end and both x positions of the bracket. When other-speech stands alone
        /// it is not stored here, so no bracket is drawn.
        /// </summary>
        private LayoutControl otherSpeechContainer;
        protected bool noiseOnlyAdjustmentSupported;


        private Control _FeaturesCanvas;
        /// <summary>
        /// Backing field for the lazily created indicator manager property below; stays null until
        /// that property is first read.
        /// </summary>
        private AFIInitializedIndicatorControlManager _AFIInitializedIndicatorControlManager;
        /// <summary>
        /// Stays null when CreateTopButtons skips the sensitivity button, so every reader checks
        /// for null first.
        /// </summary>
        private RoundButton _FeatureSensitivityButton;
        /// <summary>
        /// Created unconditionally in CreateTopButtons; Decorate and the graphs-displayed handler
        /// enable it only while no graphs dialog is shown.
        /// </summary>
        private RoundButton _btnViewGraphs;
        #endregion

        #region Constructors

        /// <summary>
        /// Only passes its arguments to the base class; no controls exist until
        /// AddCommonFeaturesControls is called.
        /// </summary>
        public AdaptiveFeaturesFormDecorator(FittingDirector director, ControlCreationImplementorBase implementor) : base(director, implementor) {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Created on first use so the same manager is registered in Decorate and removed in
        /// UnDecorate.
        /// </summary>
        private AFIInitializedIndicatorControlManager AFIInitializedIndicatorControlManager
        {
            get
            {
                // The first read creates the manager together with its indicator control; later
                // reads, including those in Decorate and UnDecorate, get the same instance.
                if(this._AFIInitializedIndicatorControlManager == null) {
                    TextWithEarIconIndicatorControl ctrl = new TextWithEarIconIndicatorControl();
                    // Uses the same theme font as the features canvas, so the indicator text
                    // matches the rest of the page.
                    ctrl.Font = Framework.GlobalResources.FontTheme.GetFont(ThemeFont.infoMemoryTab);

                    // The manager is bound to the State current at first access.
                    this._AFIInitializedIndicatorControlManager = new AFIInitializedIndicatorControlManager(this.State, ctrl);
                }
                return this._AFIInitializedIndicatorControlManager;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Set only by CreateFeedbackCancelControls, so it stays null when feedback cancellation is
        /// not supported; Decorate checks this before refreshing it.
        /// </summary>
        private AFIInitializeButton _AFIInitializeButton;

        /// <summary>
        /// Fills the canvas with the whole page. The local defaultTabIndex is passed by reference
        /// into CreateTopButtons and CreateBottomControls, and each of them advances it, so tab
        /// indexes keep rising in creation order across the page.
        /// </summary>
        public virtual void AddCommonFeaturesControls(Control featuresCanvas) {
            // The canvas is stored before anything is added to it.
            _FeaturesCanvas = featuresCanvas;

            // Page-level tab counter; each group box or button that takes a value increments it by
            // one.
            int defaultTabIndex = 0;
            featuresCanvas.Font = Framework.GlobalResources.FontTheme.GetFont(ThemeFont.infoMemoryTab);

            //
            //  master container
            //
            GridLayout masterLayout = new GridLayout(3, 1, GridLayout.LayoutStyle.Proportional, GridLayout.LayoutStyle.Fill);
            // The three rows are filled in the order controls are added below: top buttons, then
            // the apply-to-all or placeholder control, then the bottom group boxes. Only the left,
            // right and bottom sides get padding; the top row sits flush with the container.
            masterLayout.TableStyle.TopPadding = 0;
            masterLayout.TableStyle.LeftPadding = 20;
            masterLayout.TableStyle.RightPadding = 20;
            masterLayout.TableStyle.BottomPadding = 5;
            masterLayout.TableStyle.VerticalCellSpacing = 3;

            // Every other part of the page is placed inside this container rather than on the
            // canvas directly.
            LayoutControl masterContainer = new LayoutControl(masterLayout);
            masterContainer.Name = "MasterContainer"; // Used to decorate
            // Children are added inside this using scope; the sentry is disposed, ending its
            // scope, once the whole master grid is built.
            using(new LayoutSentry(masterContainer, true)) {
                // The container covers the canvas minus its padding. Example: an 800 x 600 canvas
                // with padding 10 on every side gives Left 10, Top 10, Width 780 and Height 580.
                masterContainer.Left = featuresCanvas.Padding.Left;
                masterContainer.Top = featuresCanvas.Padding.Top;
                masterContainer.Width = featuresCanvas.Width - featuresCanvas.Padding.Horizontal;
                masterContainer.Height = featuresCanvas.Height - featuresCanvas.Padding.Vertical;
                // The complement of None sets every anchor side, so the container stretches with
                // the canvas.
                masterContainer.Anchor = ~AnchorStyles.None;

                // Added to the canvas before registration, so the control the director finds by
                // name is already parented.
                featuresCanvas.Controls.Add(masterContainer);
                // Registered by name so the director can find and decorate it later.
                BaseDirector.DirectedControls.Add(masterContainer.Name, masterContainer);

                //
                //  top buttons
                //
                GridLayout topExpanderLayout = new GridLayout(1, 2, GridLayout.LayoutStyle.Fill, GridLayout.LayoutStyle.Fill);
                // Bottom padding of 5 pixels under the button row; the height set below does not
                // include it.
                topExpanderLayout.TableStyle.BottomPadding = 5;
                // A one-row, two-column holder for the top buttons; the buttons are right-aligned
                // in it.
                LayoutControl topExpanderContainer = new LayoutControl(topExpanderLayout);
                using(new LayoutSentry(topExpanderContainer, true)) {
                    // CreateTopButtons advances defaultTabIndex by one for each button it creates.
                    var topButtons = CreateTopButtons(ref defaultTabIndex);
                    // The container starts at least as tall as the buttons; its height is
                    // recalculated below from every child.
                    topExpanderContainer.Height = Math.Max(topExpanderContainer.Height, topButtons.Height);
                    topExpanderContainer.Controls.Add(topButtons);
                    // The button group is right-aligned and vertically centred within its cell.
                    topExpanderLayout.SetCellStyle(topButtons, GridLayout.HAlign.Right, GridLayout.VAlign.Center);

                    // topButtons is the only child added, so the loop below leaves tmpHeight equal
                    // to its height.
                    var tmpHeight = 0;

                    foreach (Control c in topExpanderContainer.Controls) {
                        tmpHeight = Math.Max(tmpHeight, c.Height);
                    }
                    // Only the top padding is added here, even though the layout has a bottom
                    // padding of 5.
                    topExpanderContainer.Height = tmpHeight + topExpanderLayout.TableStyle.TopPadding;
                    topExpanderContainer.BackColor = Color.Transparent;
                }
                // Placed in the first row of the master grid, top-left aligned.
                masterLayout.SetCellStyle(topExpanderContainer, GridLayout.HAlign.Left, GridLayout.VAlign.Top);
                masterContainer.Controls.Add(topExpanderContainer);

                // Holds the second row of the master grid; the fixed size keeps that row height
                // steady whether or not the apply-to-all control is used.
                var placeholder = CreateApplyToAllOrPlaceholder();
                placeholder.Size = new Size(250, 20);
                // Added second, so it occupies the middle row of the master grid.
                masterContainer.Controls.Add(placeholder);

                //
                //  bottomContainer
                //
                LayoutControl bottomControls = CreateBottomControls(ref defaultTabIndex);
                ((GridLayout)bottomControls.Manager).AutoSize = false;
                // Added last, so the bottom group boxes take the third row of the master grid.
                masterLayout.SetCellStyle(bottomControls, GridLayout.HAlign.Left, GridLayout.VAlign.Top);
                masterContainer.Controls.Add(bottomControls);
            }
        }

        /// <summary>
        /// Builds a one-row, two-column grid: the left column stacks the feedback cancellation,
        /// directional and self-diagnosis group boxes, and the right column holds the environmental
        /// detection group when it has at least one option. The shared tabIndex is advanced once
        /// for each group box and once for each environmental option.
        /// </summary>
        protected virtual LayoutControl CreateBottomControls(ref int tabIndex) {

            //
            //  bottomContainer
            //
            GridLayout bottomLayout = new GridLayout(1, 2, GridLayout.LayoutStyle.Fill, GridLayout.LayoutStyle.Fill);
            // Auto-sizing lets the container take its size from the two columns.
            bottomLayout.AutoSize = true;
            // Ten pixels separate the left stack from the environmental group.
            bottomLayout.TableStyle.HorizontalCellSpacing = 10;
            LayoutControl bottomContainer = new LayoutControl(bottomLayout);
            using(new LayoutSentry(bottomContainer, true)) {
                // One column and up to three rows. Groups are added in sequence without GoTo, so
                // when one is skipped the next one moves up into its row.
                GridLayout otherLayout = new GridLayout(3, 1, GridLayout.LayoutStyle.Proportional, GridLayout.LayoutStyle.Proportional);
                otherLayout.AutoSize = true;
                otherLayout.TableStyle.VerticalCellSpacing = 10;
                LayoutControl otherContainer = new LayoutControl(otherLayout);
                using(new LayoutSentry(otherContainer, true)) {

                    // The three group references start as null, so SetAllWidthsToMaxWidth can skip
                    // any group that is not created.
                    Control feedbackCancelControls = null;
                    Control directionalControls = null;
                    Control selfDiagnosisControls = null;

                    if(IsMemoryAdjustmentSupported("FeedbackCancellation")) {
                        feedbackCancelControls = CreateFeedbackCancelControls(ref tabIndex);
                        otherContainer.Controls.Add(feedbackCancelControls);
                    }

                    // Directional support is tested as a circuit feature, not through a memory
                    // adjustment like the other groups.
                    if(IsFeatureSupported(Zenrovio.Hia.Audiology.Definition.CircuitFeatures.Directional)) {
                        directionalControls = CreateDirectionalControls(ref tabIndex);
                        otherContainer.Controls.Add(directionalControls);
                    }

                    selfDiagnosisControls = CreateSelfDiagnosisControls(ref tabIndex);
                    // The controller hides this group when self diagnosis is not available, so the
                    // group is always created and its visibility is left to the controller.
                    m_selfDiagnosisController.ControlToHideIfUnavailable = selfDiagnosisControls;
                    otherContainer.Controls.Add(selfDiagnosisControls);

                    // Runs after all three groups are built, so their final widths are known.
                    // Example: widths 300, 260 and 280 all become 300.
                    SetAllWidthsToMaxWidth(feedbackCancelControls, directionalControls, selfDiagnosisControls);
                }

                // The left-column stack is always added, even if only the self-diagnosis group is
                // in it.
                bottomContainer.Controls.Add(otherContainer);
                OutlineGroupBox groupEnvironmentalDetection = new OutlineGroupBox();
                groupEnvironmentalDetection.BackColor = Color.Transparent;
                groupEnvironmentalDetection.ForeColor = ColorTheme.GetColor(ThemeColor.outlineGroupBoxText);
                // The 400 x 390 size is only a starting value; it is replaced by the laid-out
                // container size further down.
                groupEnvironmentalDetection.Size = new Size(400, 390);
                groupEnvironmentalDetection.Name = "groupEnvironmentalDetection";
                groupEnvironmentalDetection.Text = UITranslator.GetString(InspireStringKeys.EnvironmentalDetectionTitleCaption);
                groupEnvironmentalDetection.Font = FontTheme.GetFont(ThemeFont.headerTitle);
                groupEnvironmentalDetection.AntiAliased = true;
                // The group box takes a tab index even if it is later left off the page because it
                // has no options.
                groupEnvironmentalDetection.TabIndex = tabIndex++;

                // Four rows and three columns; this method places options only in rows 0 to 2 and
                // columns 0 and 2.
                GridLayout bottomLeftLayout = new GridLayout(4, 3, GridLayout.LayoutStyle.Proportional, GridLayout.LayoutStyle.Proportional);
                bottomLeftLayout.AutoSize = true;
                // The null test here can never be true, since the group box was just created, so
                // the top padding is always 5 pixels plus the title font height; this keeps the
                // first row below the group box caption.
                bottomLeftLayout.TableStyle.TopPadding = 5 + (groupEnvironmentalDetection == null ? 0 : groupEnvironmentalDetection.Font.Height);

                // Only affects the left padding below; the bracket itself depends on the two
                // container fields.
                bool noiseManagementAdded = IsMemoryAdjustmentSupported("OtherSpeechGainReduction") && IsMemoryAdjustmentSupported("NoiseOnlyGainReduction");
                // When both other-speech and noise-only reductions are present, an extra 10 pixels
                // of left padding leaves room for the bracket drawn by
                // envDetectionContainer_Paint, which extends up to 20 pixels left of the
                // other-speech control.
                int paddingIfCRM = noiseManagementAdded ? 10 : 0;
                // Example: with both reductions the left padding is 15 + 10 = 25 pixels, otherwise
                // 15.
                bottomLeftLayout.TableStyle.LeftPadding = 15 + paddingIfCRM;
                bottomLeftLayout.TableStyle.RightPadding = 15;
                bottomLeftLayout.TableStyle.BottomPadding = 0;
                // Twenty-five pixels between columns, which with the empty middle column widens
                // the gap between the left and right options.
                bottomLeftLayout.TableStyle.HorizontalCellSpacing = 25;
                bottomLeftLayout.TableStyle.VerticalCellSpacing = 10;

                LayoutControl bottomLeftContainer = new LayoutControl(bottomLeftLayout);

                // Subscribed in every case; the handler draws nothing unless both bracket
                // containers were set.
                bottomLeftContainer.Paint += envDetectionContainer_Paint;

                using(new LayoutSentry(bottomLeftContainer, true)) {
                    // Quiet gain reduction takes precedence over expansion; both use the same
                    // title label and, as the first option placed, land in row 0, column 0.
                    if(IsMemoryAdjustmentSupported("QuietGainReduction")) {
                        Control c = CreateOptionMemoryAdjustmentControl("QuietGainReduction");
                        c.TabIndex = tabIndex++;
                        bottomLeftContainer.Controls.Add(CreateControlWithTitle(c, InspireStringKeys.QuietGainReductionTitleLabel, 0));
                    } else if(IsMemoryAdjustmentSupported("Expansion")) {
                        Control c = CreateOptionMemoryAdjustmentControl("Expansion");
                        c.TabIndex = tabIndex++;
                        bottomLeftContainer.Controls.Add(CreateControlWithTitle(c, InspireStringKeys.QuietGainReductionTitleLabel, 0));
                    }

                    // GoTo fixes each option to its own grid cell, so a missing option leaves its
                    // cell empty instead of moving later options into it. Column 1 stays empty as
                    // a spacer between the left and right columns.
                    bottomLeftLayout.GoTo(0, 2);
                    if(IsMemoryAdjustmentSupported("MachineNoiseGainReduction")) {
                        Control c = CreateOptionMemoryAdjustmentControl("MachineNoiseGainReduction");
                        c.TabIndex = tabIndex++;
                        bottomLeftContainer.Controls.Add(CreateControlWithTitle(c, InspireStringKeys.MachineNoiseGainReductionTitleLabel, 0));
                    }

                    bottomLeftLayout.GoTo(1, 0);
                    // Other-speech is titled as other-speech only when noise-only is also present;
                    // alone, it gets the noise management title and is not stored in
                    // otherSpeechContainer.
                    if(IsMemoryAdjustmentSupported("OtherSpeechGainReduction")) {
                        Control c = CreateOptionMemoryAdjustmentControl("OtherSpeechGainReduction");
                        c.TabIndex = tabIndex++;

                        // Handling Noise Management
                        if(IsMemoryAdjustmentSupported("NoiseOnlyGainReduction")) {
                            otherSpeechContainer = CreateControlWithTitle(c, InspireStringKeys.OtherSpeechGainReductionTitleLabel, 0);
                            bottomLeftContainer.Controls.Add(otherSpeechContainer);
                        } else {
                            bottomLeftContainer.Controls.Add(CreateControlWithTitle(c, InspireStringKeys.NoiseManagementTitleLabel, 0));
                        }
                    } else if(IsMemoryAdjustmentSupported("NoiseManagement")) {
                        Control c = CreateOptionMemoryAdjustmentControl("NoiseManagement");
                        c.TabIndex = tabIndex++;
                        bottomLeftContainer.Controls.Add(CreateControlWithTitle(c, InspireStringKeys.NoiseManagementTitleLabel, 0));
                    }

                    // Wind noise goes in row 1, column 2, opposite the other-speech or noise
                    // management option.
                    bottomLeftLayout.GoTo(1, 2);
                    if(IsMemoryAdjustmentSupported("WindNoiseGainReduction")) {
                        Control c = CreateOptionMemoryAdjustmentControl("WindNoiseGainReduction");
                        c.TabIndex = tabIndex++;
                        bottomLeftContainer.Controls.Add(CreateControlWithTitle(c, InspireStringKeys.WindNoiseGainReductionTitleLabel, 0));
                    }

                    bottomLeftLayout.GoTo(2, 0);
                    // Noise-only goes in row 2, column 0, directly below other-speech in row 1,
                    // column 0; the bracket drawn in the paint handler relies on this vertical
                    // alignment.
                    if(IsMemoryAdjustmentSupported("NoiseOnlyGainReduction")) {
                        Control c = CreateOptionMemoryAdjustmentControl("NoiseOnlyGainReduction");
                        // The container is built before the TabIndex is set, unlike the other
                        // options; the control's tab position only matters once it is shown, so
                        // the order has no visible effect.
                        noiseOnlyContainer =  CreateControlWithTitle(c, InspireStringKeys.NoiseOnlyReductionTitleLabel, 0);
                        c.TabIndex = tabIndex++;
                        bottomLeftContainer.Controls.Add(noiseOnlyContainer);
                    }
                }

                Control ctl = null;
                if(groupEnvironmentalDetection != null) {
                    // The group box takes exactly the laid-out size of the options container,
                    // whose top padding already leaves room for the caption.
                    groupEnvironmentalDetection.Size = bottomLeftContainer.Size;
                    groupEnvironmentalDetection.Controls.Add(bottomLeftContainer);
                    ctl = groupEnvironmentalDetection;
                } else {
                    ctl = bottomLeftContainer;
                }

                // The environmental group is right-aligned and top-aligned in the second column of
                // the bottom grid.
                bottomLayout.SetCellStyle(ctl, GridLayout.HAlign.Right, GridLayout.VAlign.Top);
                // The environmental group is only added when at least one option was placed;
                // otherwise the bottom grid keeps only the left column.
                if(bottomLeftContainer.Controls.Count > 0) {
                    bottomContainer.Controls.Add(ctl);
                }
            }

            // The container is returned for the caller to place and size; its tab indexes have
            // already been used up from the shared counter.
            return bottomContainer;
        }

        /// <summary>
        /// Draws a bracket in the margin to the left of the other-speech and noise-only controls.
        /// Both x values come from the other-speech control, so the bracket lines up only while
        /// both controls sit in the same column. Nothing is drawn unless both containers exist.
        /// </summary>
        protected void envDetectionContainer_Paint(object sender, PaintEventArgs e) {
            if(noiseOnlyContainer != null && otherSpeechContainer != null) {

                // Example: other-speech at Y=40 and 30 high gives yFrom 55; with X=25 the short
                // arms run from x=15 to x=5.
                int yFrom = otherSpeechContainer.Location.Y + otherSpeechContainer.Height / 2; // Center of Other Speech
                // Both x values are measured from the left edge of the other-speech container, in
                // the bottom-left container's coordinates.
                int xFrom = otherSpeechContainer.Location.X - 10;

                int yTo = noiseOnlyContainer.Location.Y + noiseOnlyContainer.Height / 2; // Center of Noise Only
                int xTo = otherSpeechContainer.Location.X - 20;

                // The pen is created for each paint and disposed by the using block. Example:
                // other-speech at Y=40, height 30 and noise-only at Y=80, height 30 give a
                // vertical line at x = X - 20 from y 55 to y 95.
                using(Pen bracketPen = new Pen(Color.Black, 1)) {
                    e.Graphics.DrawLine(bracketPen, new Point(xFrom, yFrom), new Point(xTo, yFrom)); // Top horizontal line
                    e.Graphics.DrawLine(bracketPen, new Point(xTo, yFrom), new Point(xTo, yTo));     // Vertical connector
                    e.Graphics.DrawLine(bracketPen, new Point(xTo, yTo), new Point(xFrom, yTo));     // Bottom horizontal line
                }
            }
        }


        /// <summary>
        /// Gives every non-null control the widest width among them, so the stacked group boxes
        /// line up. Null entries, for features not supported, are skipped; with no controls nothing
        /// changes.
        /// </summary>
        private static void SetAllWidthsToMaxWidth(params Control[] controls) {
            int maxWidth = 0;
            // Controls are collected first because no width can be set until the maximum across
            // all of them is known.
            var presentControls = new System.Collections.Generic.List<Control>();
            foreach (var c in controls) {
                if (c != null) {
                    maxWidth = Math.Max(maxWidth, c.Width);
                    presentControls.Add(c);
                }
            }

            foreach (var c in presentControls) {
                c.Width = maxWidth;
            }
        }

        /// <summary>
        /// Builds a one-row, three-column grid with the sensitivity button in column 0 and the
        /// graphs button in column 1; column 2 is left empty. Each created button takes the next
        /// value from the shared tabIndex.
        /// </summary>
        protected LayoutControl CreateTopButtons(ref int tabIndex) {
            //
            //  top expander container
            //
            GridLayout topLayout = new GridLayout(1, 3, GridLayout.LayoutStyle.Proportional, GridLayout.LayoutStyle.Proportional);
            topLayout.AutoSize = true;
            topLayout.TableStyle.HorizontalCellSpacing = 12;
            LayoutControl topContainer = new LayoutControl(topLayout);
            using(new LayoutSentry(topContainer, true)) {
                #region Feature Sensitivity button
                // The sensitivity button is only created when at least one of the two settings is
                // not set per binaural side. Otherwise the first cell is skipped so the graphs
                // button still sits in column 1.
                if(this.GetInstrumentAdjustmentSupportedSide("CompressionAttackRelease") != Zenrovio.Hia.Audiology.Side.Binaural || this.GetInstrumentAdjustmentSupportedSide("DynDirSwitchingThresholds") != Zenrovio.Hia.Audiology.Side.Binaural) {
                    _FeatureSensitivityButton = new RoundButton();
                    // Auto-sizing lets the button width follow its translated text.
                    _FeatureSensitivityButton.AutoSize = true;
                    _FeatureSensitivityButton.Cursor = Cursors.Hand;
                    _FeatureSensitivityButton.Text = UITranslator.GetString(InspireStringKeys.FeatureSensitivityButtonTitle);
                    ThemeManager.Instance.ApplyTheme(_FeatureSensitivityButton, RoundButtonTheme.SmallRoundButtonTheme);
                    _FeatureSensitivityButton.TabIndex = tabIndex++;
                    _FeatureSensitivityButton.Name = "FeatureSensitivityButton";
                    // The click handler navigates to the adaptive features submenu view.
                    _FeatureSensitivityButton.Click += FeatureSensitivity_Click;
                    topLayout.SetCellStyle(_FeatureSensitivityButton, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
                    topContainer.Controls.Add(_FeatureSensitivityButton);

                    // The enabled state is set as soon as the button exists; Decorate and the
                    // memory change overrides refresh it again later.
                    RefreshFeatureSensitivityButtonEnabledStatus();
                } else {
                    topLayout.GoTo(0, 1);
                }
                #endregion
                #region View Graphs button
                // Always created, which is what lets Decorate and the graphs-displayed handler use
                // this field.
                _btnViewGraphs = new RoundButton();
                _btnViewGraphs.AutoSize = true;
                _btnViewGraphs.Cursor = Cursors.Hand;
                _btnViewGraphs.Text = UITranslator.GetString(InspireStringKeys.ViewGraphsDialogDisplayTitle);
                ThemeManager.Instance.ApplyTheme(_btnViewGraphs, RoundButtonTheme.SmallRoundButtonTheme);
                _btnViewGraphs.TabIndex = tabIndex++;
                _btnViewGraphs.Name = "buttonViewGraphs";
                // A click opens a new non-modal graphs dialog through the controller.
                _btnViewGraphs.Click += ViewGraphs_Click;
                topLayout.SetCellStyle(_btnViewGraphs, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
                topContainer.Controls.Add(_btnViewGraphs);
                #endregion
            }
            return topContainer;
        }

        /// <summary>
        /// Builds the directional group box: the Directionality control in the first column and,
        /// when supported, the low-frequency roll-off control in a second column. Only the group
        /// box takes a value from the shared tabIndex.
        /// </summary>
        protected Control CreateDirectionalControls(ref int tabIndex) {

            OutlineGroupBox directionalGroupBox = new OutlineGroupBox();
            directionalGroupBox.BackColor = Color.Transparent;
            directionalGroupBox.ForeColor = ColorTheme.GetColor(ThemeColor.outlineGroupBoxText);
            directionalGroupBox.Size = new Size(400, 390);
            directionalGroupBox.Name = "groupDirectional";
            directionalGroupBox.Text = UITranslator.GetString(InspireStringKeys.DirectionalGroupBoxLabel);
            directionalGroupBox.Font = FontTheme.GetFont(ThemeFont.headerTitle);
            directionalGroupBox.AntiAliased = true;
            directionalGroupBox.TabIndex = tabIndex++;

            GridLayout gridModel = new GridLayout(1, 2, GridLayout.LayoutStyle.Proportional, GridLayout.LayoutStyle.Proportional);
            gridModel.AutoSize = true;
            // The top padding is the caption font height plus 15 pixels, so the first row starts
            // below the group box title.
            gridModel.TableStyle.TopPadding = directionalGroupBox.Font.Height + 15;
            gridModel.TableStyle.LeftPadding = 15;
            gridModel.TableStyle.RightPadding = 15;
            gridModel.TableStyle.BottomPadding = 5;
            gridModel.TableStyle.HorizontalCellSpacing = 7;

            LayoutControl dbContainer = new LayoutControl(gridModel);
            dbContainer.BackColor = Color.Transparent;
            using(new LayoutSentry(dbContainer, true)) {
                // Created without a support check; this method is only called from
                // CreateBottomControls after the Directional circuit feature test.
                Control directionalityControl = CreateOptionMemoryAdjustmentControl("Directionality");
                // Only the binaural and monaural option control types get the taper override; any
                // other control type is used unchanged.
                if(directionalityControl is BinauralOptionAdjustmentControl) {
                    (directionalityControl as BinauralOptionAdjustmentControl).OverrideTaperEnabledIfPositionSelected = true;
                } else if(directionalityControl is MonauralOptionAdjustmentControl) {
                    (directionalityControl as MonauralOptionAdjustmentControl).OverrideTaperEnabledIfPositionSelected = true;
                }

                // Tab indexes inside the group box restart at 0, because tab order is scoped to
                // each parent container.
                directionalityControl.TabIndex = 0;
                dbContainer.Controls.Add(CreateControlWithTitle(directionalityControl, InspireStringKeys.DirectionalMemoryAdjustmentLabel, 0));
                // Roll-off sits in its own one-cell container with 15 pixels of left padding, set
                // apart from the directionality column.
                if(IsMemoryAdjustmentSupported("DirectionalLowFrequencyRollOff")) {
                    GridLayout gridRightSideModel = new GridLayout(1, 1, GridLayout.LayoutStyle.Proportional, GridLayout.LayoutStyle.Proportional);
                    gridRightSideModel.AutoSize = true;
                    gridRightSideModel.TableStyle.LeftPadding = 15;
                    LayoutControl rightSideDirectionalityContainer = new LayoutControl(gridRightSideModel);
                    rightSideDirectionalityContainer.BackColor = Color.Transparent;
                    using(new LayoutSentry(rightSideDirectionalityContainer, true)) {
                        Control directionalLowFrequencyRollOffControl = CreateOptionMemoryAdjustmentControl("DirectionalLowFrequencyRollOff");
                        directionalLowFrequencyRollOffControl.TabIndex = 1;
                        rightSideDirectionalityContainer.Controls.Add(CreateControlWithTitle(directionalLowFrequencyRollOffControl, InspireStringKeys.DirectionalLowFrequencyRollOffMemoryAdjustmentLabel, 0));
                    }
                    dbContainer.Controls.Add(rightSideDirectionalityContainer);
                }
            }
            // The group box is at least as wide as its caption plus 5 pixels, with another 20
            // pixels for the outline margins. Example: content 180 wide and a 210-wide title give
            // 235.
            directionalGroupBox.Size = new Size(Math.Max(dbContainer.Size.Width, CalculateTitleWidth(directionalGroupBox) + 5) + 20, dbContainer.Size.Height);
            // The container is added after the group box size is set, so it is sized from the
            // measured content and caption rather than from the 400 x 390 start value.
            directionalGroupBox.Controls.Add(dbContainer);
            return directionalGroupBox;
        }

        /// <summary>
        /// Builds the self-diagnosis group box: a table panel with the diagnostics button in an
        /// auto-sized first column and the status indicator filling the rest. Unlike the other
        /// group boxes, both the group box and its inner button take values from the shared
        /// page-level tabIndex.
        /// </summary>
        protected Control CreateSelfDiagnosisControls(ref int tabIndex) {

            OutlineGroupBox selfDiagnosisGroupBox = new OutlineGroupBox();
            selfDiagnosisGroupBox.BackColor = Color.Transparent;
            selfDiagnosisGroupBox.ForeColor = ColorTheme.GetColor(ThemeColor.outlineGroupBoxText);
            selfDiagnosisGroupBox.Size = new Size(400, 390);
            selfDiagnosisGroupBox.Name = "groupSelfDiagnosis";
            selfDiagnosisGroupBox.Text = UITranslator.GetString(InspireStringKeys.SelftDiagnosis);
            selfDiagnosisGroupBox.Font = FontTheme.GetFont(ThemeFont.headerTitle);
            selfDiagnosisGroupBox.AntiAliased = true;
            selfDiagnosisGroupBox.TabIndex = tabIndex++;

            DoubleBufferedTableLayoutPanel selfDiagnosisContainer = new DoubleBufferedTableLayoutPanel();
            using(new LayoutSentry(selfDiagnosisContainer, true)) {
                selfDiagnosisContainer.AutoSize = true;
                selfDiagnosisContainer.Dock = DockStyle.Fill;
                // Top padding is 9 pixels here, rather than font height plus 15 as in the
                // grid-based groups.
                selfDiagnosisContainer.Padding = new Padding(15, 9, 15, 15);
                selfDiagnosisContainer.RowCount = 1;
                selfDiagnosisContainer.ColumnCount = 2;
                selfDiagnosisContainer.ColumnStyles.Clear();
                selfDiagnosisContainer.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                selfDiagnosisContainer.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));

                GraphicButton diagnosticsButton = new GraphicButton();
                diagnosticsButton.TabIndex = tabIndex++;
                diagnosticsButton.Click += SelfDiagnosisButton_Click;
                // The tooltip uses the same translated text as the group box caption.
                this.BaseDirector.ToolTip.SetToolTip(diagnosticsButton, UITranslator.GetString(InspireStringKeys.SelftDiagnosis));
                ThemeManager.Instance.ApplyTheme(diagnosticsButton, ButtonTheme.SelfDiagnosisGraphicButtonTheme);
                // The button goes in column 0, row 0 of the table.
                selfDiagnosisContainer.Controls.Add(diagnosticsButton, 0, 0);

                var indicator = new SelfDiagnosisIndicatorControl();
                indicator.Dock = DockStyle.Fill;
                indicator.Font = Framework.GlobalResources.FontTheme.GetFont(ThemeFont.infoMemoryTab);
                // The controller keeps this indicator; Decorate and each self-diagnosis status
                // change call Update to refresh it.
                m_selfDiagnosisController.SelfDiagnosisIndicator = indicator;
                selfDiagnosisContainer.Controls.Add(indicator, 1, 0);
            }
            // Width follows the same rule as the directional group: the larger of content and
            // caption plus 5, then 20 more. The height is the table's height.
            selfDiagnosisGroupBox.Size = new Size(Math.Max(selfDiagnosisContainer.Size.Width, CalculateTitleWidth(selfDiagnosisGroupBox) + 5) + 20, selfDiagnosisContainer.Size.Height);

            selfDiagnosisGroupBox.Controls.Add(selfDiagnosisContainer);
            return selfDiagnosisGroupBox;
        }

        /// <summary>
        /// Builds the feedback cancellation group box in two rows: the feedback cancellation
        /// control beside the AFI initialize button, and below them the AFI initialized indicator.
        /// Only the group box takes a value from the shared tabIndex; the inner controls use 0 and
        /// 1.
        /// </summary>
        protected Control CreateFeedbackCancelControls(ref int tabIndex) {
            OutlineGroupBox feedbackCancelGroupBox = new OutlineGroupBox();
            feedbackCancelGroupBox.BackColor = Color.Transparent;
            feedbackCancelGroupBox.ForeColor = ColorTheme.GetColor(ThemeColor.outlineGroupBoxText);
            feedbackCancelGroupBox.Size = new Size(400, 390);
            feedbackCancelGroupBox.Name = "groupFBC";
            feedbackCancelGroupBox.Text = UITranslator.GetString(InspireStringKeys.FeedbackCancellationGroupBoxTitle);
            feedbackCancelGroupBox.Font = FontTheme.GetFont(ThemeFont.headerTitle);
            feedbackCancelGroupBox.AntiAliased = true;
            feedbackCancelGroupBox.TabIndex = tabIndex++;

            // Two rows with 15 pixels between them.
            GridLayout gridModel = new GridLayout(2, 1, GridLayout.LayoutStyle.Proportional, GridLayout.LayoutStyle.Proportional);
            gridModel.AutoSize = true;
            gridModel.TableStyle.TopPadding = feedbackCancelGroupBox.Font.Height + 15;
            gridModel.TableStyle.LeftPadding = 15;
            gridModel.TableStyle.RightPadding = 15;
            gridModel.TableStyle.BottomPadding = 5;
            gridModel.TableStyle.VerticalCellSpacing = 15;
            LayoutControl feedbackCancelContainer = new LayoutControl(gridModel);

            using(new LayoutSentry(feedbackCancelContainer, true)) {
                GridLayout gridFBCSensitiveRow = new GridLayout(1, 2, GridLayout.LayoutStyle.Proportional, GridLayout.LayoutStyle.Proportional);
                gridFBCSensitiveRow.AutoSize = true;
                gridFBCSensitiveRow.TableStyle.HorizontalCellSpacing = 7;
                LayoutControl fbcSensitiveRowContainer = new LayoutControl(gridFBCSensitiveRow);

                using(new LayoutSentry(fbcSensitiveRowContainer, true)) {
                    Control feedbackCancellationControl = CreateOptionMemoryAdjustmentControl("FeedbackCancellation");
                    feedbackCancellationControl.TabIndex = 0;
                    fbcSensitiveRowContainer.Controls.Add(feedbackCancellationControl);

                    // The button is given the Controller and kept in a field so Decorate can
                    // refresh its enabled state and visibility.
                    _AFIInitializeButton = new AFIInitializeButton(Controller);
                    _AFIInitializeButton.TabIndex = 1;
                    _AFIInitializeButton.Click += AFIInitializeButton_Click;
                    BaseDirector.ToolTip.SetToolTip(_AFIInitializeButton, UITranslator.GetString(InspireStringKeys.InitializeAFIButtonTooltip));
                    fbcSensitiveRowContainer.Controls.Add(_AFIInitializeButton);
                }

                feedbackCancelContainer.Controls.Add(fbcSensitiveRowContainer);
                // This property read creates the indicator manager if needed; Decorate later
                // registers this same instance with the controller.
                feedbackCancelContainer.Controls.Add(this.AFIInitializedIndicatorControlManager.AFIInitializedIndicatorControl);
            }
            // Same sizing rule as the other group boxes: the wider of content and caption plus 5,
            // then 20 pixels of margin.
            feedbackCancelGroupBox.Size = new Size(Math.Max(feedbackCancelContainer.Size.Width, CalculateTitleWidth(feedbackCancelGroupBox) + 5) + 20, feedbackCancelContainer.Size.Height);
            feedbackCancelGroupBox.Controls.Add(feedbackCancelContainer);
            return feedbackCancelGroupBox;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Measures the caption in the group box's own font. The result is rounded to the nearest
        /// whole pixel.
        /// </summary>
        private int CalculateTitleWidth(Zenrovio.Shared.Controls.Widgets.OutlineGroupBox groupBox) {
            int tmpWidth = 0;
            using(Graphics g = groupBox.CreateGraphics()) {
                // Example: a measured width of 209.6 becomes 210.
                tmpWidth = Convert.ToInt32(g.MeasureString(groupBox.Text, groupBox.Font).Width);
            }

            return tmpWidth;
        }

        /// <summary>
        /// The button is disabled for a disabled memory, or when neither compression attack/release
        /// nor dynamic directional thresholds are adjustable. This runs whenever the memory or its
        /// environment changes.
        /// </summary>
        private void RefreshFeatureSensitivityButtonEnabledStatus() {
            // Nothing happens when the sensitivity button was never created.
            if(_FeatureSensitivityButton != null) {
                // A disabled current memory turns the button off, whatever adjustments are
                // supported.
                if(!this.IsMemoryEnabled(this.State.CurrentMemoryIndex)) {
                    _FeatureSensitivityButton.Enabled = false;
                } else if(!this.IsInstrumentAdjustmentSupported("CompressionAttackRelease")) {
                    if(!this.IsInstrumentAdjustmentSupported("DynDirSwitchingThresholds")) {
                        _FeatureSensitivityButton.Enabled = false;
                    } else {
                        _FeatureSensitivityButton.Enabled = true;
                    }
                } else {
                    _FeatureSensitivityButton.Enabled = true;
                }
            }
        }

        private void ViewGraphs_Click(Object sender, EventArgs e) {
            // A new dialog is created each time; the button stays disabled while one is shown,
            // through IsViewGraphsDisplayedChanged.
            Controller.ViewGraphsDialog = new ViewGraphsDialog();
            // The dialog is shown without blocking, with the main view as its parent.
            Controller.ViewGraphsDialog.ShowNonModal(InspireController.Instance.View);
        }

        private void FeatureSensitivity_Click(Object sender, EventArgs e) {
            // Navigation goes through the controller to the adaptive features submenu view.
            Controller.NavigateToView(FittingViewType.AdaptiveFeaturesSubmenu);
        }

        private void AFIInitializeButton_Click(object sender, EventArgs e) {
            // Navigation runs under a wait cursor, and the button is passed along with the target
            // view.
            InspireController.Instance.View.PerformNavigationWithWaitCursor(FittingViewType.AFIInitialize_Intro, _AFIInitializeButton);
        }

        private void SelfDiagnosisButton_Click(object sender, EventArgs e) {
            Controller.NavigateToView(FittingViewType.SelfDiagnosticsMenu);
        }

        private void SelfDiagnosisManager_StatusChanged(Object sender, EventArgs e) {
            // Each status change rebuilds the indicator from the current State and Controller.
            m_selfDiagnosisController.Update(this.State, this.Controller);
        }

        private void Controller_IsViewGraphsDisplayedChanged(Object sender, EventArgs e) {
            // Ignored while the graphs button does not exist yet.
            if(_btnViewGraphs != null) {
                _btnViewGraphs.Enabled = !Controller.IsViewGraphsDisplayed;
            }
        }

        #endregion

        #region IDecorator Members

        /// <summary>
        /// Runs the base decoration first, then sets up the memory tabs, refreshes button states,
        /// subscribes to events and registers the indicator manager.
        /// </summary>
        public override void Decorate() {
            base.Decorate();
            // Memory tab setup only happens with a features form director; with any other director
            // this step is skipped.
            if(this.BaseDirector is FittingFeaturesFormDirector) {
                FittingFeaturesFormDirector director = this.BaseDirector as FittingFeaturesFormDirector;

                int memoryCount = this.MemoryCount;
                // Example: a memory count of 4 enables four memory buttons and sets text and
                // images for tabs 0 to 3.
                director.EnableMemoryButtons(memoryCount);

                for(int i = 0; i < memoryCount; i++) {
                    director.SetMemoryTabText(i, this.GetMemoryTabText(i));
                    director.SetSupplementalMemoryTabImage(i, this.GetSupplementalMemoryTabImage(i));
                }
            }

            // The AFI button is null when feedback cancellation was not supported, so there is
            // nothing to refresh then.
            if(this._AFIInitializeButton != null) {
                this._AFIInitializeButton.RefreshEnabledAndVisibility();
            }

            RefreshFeatureSensitivityButtonEnabledStatus();

            // Each event subscription here is matched by an unsubscription in UnDecorate; without
            // that, repeated decoration would add duplicate handlers.
            this.State.FittingDataManager.SelfDiagnosisManager.StatusChanged += this.SelfDiagnosisManager_StatusChanged;
            // Called right after subscribing, so the indicator is current before any status event
            // arrives.
            m_selfDiagnosisController.Update(this.State, this.Controller);

            // The state is set once before subscribing, so the button is correct even if no change
            // event fires.
            _btnViewGraphs.Enabled = !Controller.IsViewGraphsDisplayed;
            Controller.IsViewGraphsDisplayedChanged += Controller_IsViewGraphsDisplayedChanged;

            // The same lazily created manager is removed again in UnDecorate.
            Controller.ManageMemoryBoundEntity(AFIInitializedIndicatorControlManager);
        }

        /// <summary>
        /// Runs the base undecoration first, then removes both event handlers and the indicator
        /// manager added by Decorate.
        /// </summary>
        public override void UnDecorate() {
            base.UnDecorate();

            Controller.IsViewGraphsDisplayedChanged -= Controller_IsViewGraphsDisplayedChanged;
            this.State.FittingDataManager.SelfDiagnosisManager.StatusChanged -= this.SelfDiagnosisManager_StatusChanged;
            Controller.RemoveManagedMemoryBoundEntity(AFIInitializedIndicatorControlManager);
        }

        /// <summary>
        /// The button state is refreshed before the base class handles the memory change.
        /// </summary>
        protected override void OnMemoryChanged(int memoryIndex, Zenrovio.Hia.Audiology.Side side) {
            RefreshFeatureSensitivityButtonEnabledStatus();
            base.OnMemoryChanged(memoryIndex, side);
        }

        /// <summary>
        /// As with a memory change, the button state is refreshed before the base class handles the
        /// environment change.
        /// </summary>
        protected override void OnCurrentMemoryEnvironmentChanged() {
            RefreshFeatureSensitivityButtonEnabledStatus();
            base.OnCurrentMemoryEnvironmentChanged();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The base class is disposed first, then the self-diagnosis controller created with this
        /// decorator.
        /// </summary>
        public override void Dispose() {
            base.Dispose();

            if(m_selfDiagnosisController != null) {
                m_selfDiagnosisController.Dispose();
            }
        }

        #endregion
    }
}
