/*
 * Builds and shows one ear's half of an advanced volume control fitting screen inside the control
 * panel of the parent FittingMainDirector. The first Show builds a one-row, three-column grid with
 * a vertical volume slider in the middle column. The slider's labels go on the outer side. A
 * column of option checkboxes and a reserve gain readout goes on one side of the slider, chosen by
 * Side. An AFI initialize button and an indicator are added on top of the grid at the panel's
 * top-right corner. Each control is handed to the Controller for its Side. Show registers the
 * indicator manager with the Controller as a memory-bound entity, and Hide removes it again.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.LayoutMgr;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.Directors
{
    public class FittingAdvancedVolumeControlFormDirectorSideBase : FittingDirector
    {
        /// <summary>
        /// Outer one-row, three-column grid; column 1 always holds the volume slider and the
        /// adjustments column sits beside it.
        /// </summary>
        private GridLayout mainLayout;
        private LayoutControl mainLayoutContainer;
        /// <summary>
        /// The "Right" adjustments pair is only built when Side is Left, and the "Left" pair only
        /// when Side is Right, so one of the two stays null.
        /// </summary>
        private GridLayout volumeControlAdjustmentsRightLayout;
        private LayoutControl volumeControlAdjustmentsRightLayoutContainer;
        private GridLayout volumeControlAdjustmentsLeftLayout;
        private LayoutControl volumeControlAdjustmentsLeftLayoutContainer;
        private GridLayout reserveGainLayout;
        private LayoutControl reserveGainLayoutContainer;
        /// <summary>
        /// Cast with "as", so this is null when the parent is some other FittingDirector;
        /// InitializeVolumeControl calls it to create the slider labels.
        /// </summary>
        private FittingAdvancedVolumeControlFormDirector parentDirector;
        private AFIInitializeButton AFIInitializeButton;
        private AFIInitializedIndicatorControlManager AFIInitializedIndicatorControlManager;

        public FittingAdvancedVolumeControlFormDirectorSideBase(FittingDirector parent) : base(parent)
        {
            this.parentDirector = parent as FittingAdvancedVolumeControlFormDirector;
        }

        /// <summary>
        /// Cast with "as", so it yields null if the associated context is not a SideContext; the
        /// instrument, its definition and reserve gain are all read through it.
        /// </summary>
        private Framework.MVC.SideContext SideContext => this.AssociatedContext as Framework.MVC.SideContext;

        /// <summary>
        /// The layout is built only on the first Show; later calls only refresh the AFI button and
        /// indicator and re-register the indicator manager.
        /// </summary>
        public override void Show()
        {
            base.Show();

            if (!this.Initialized)
            {
                // InitializeDirector creates AFIInitializedIndicatorControlManager, so it must run
                // before the two refresh calls below, which would otherwise act on null fields.
                this.InitializeDirector();
            }
            this.AFIInitializeButton.RefreshEnabledAndVisibility();
            this.AFIInitializedIndicatorControlManager.RefreshVisibility();
            // The existence check keeps repeated Show calls without a Hide from registering the
            // same manager twice.
            if (!this.Controller.DoesManagedMemoryBoundEntityExist(this.AFIInitializedIndicatorControlManager))
            {
                this.Controller.ManageMemoryBoundEntity(this.AFIInitializedIndicatorControlManager);
            }
        }

        public override void Hide()
        {
            // Undoes the registration made in Show, so the indicator manager is only tracked while
            // this side is visible.
            this.Controller.RemoveManagedMemoryBoundEntity(this.AFIInitializedIndicatorControlManager);
            base.Hide();
        }

        protected override void InitializeDirector()
        {
            // Side is captured once, when the layout is built; every later ManageXxxUI call and
            // the left/right layout choice use this value.
            this.Side = this.State.CurrentSide;
            // Must be created before InitializeMainLayoutContainer, which reads the manager's
            // AFIInitializedIndicatorControl to place it under the AFI button.
            this.AFIInitializedIndicatorControlManager = new AFIInitializedIndicatorControlManager(this.State);
            this.InitializeMainLayoutContainer(this.GetAdjustmentPanel());
            // Marks the director as built so Show skips this method from then on.
            this._Initialized = true;
        }

        /// <summary>
        /// Returns the parent's ControlPanel only when the parent is a FittingMainDirector and that
        /// panel is a DoubleBufferedPanel; in every other case it returns null.
        /// </summary>
        private DoubleBufferedPanel GetAdjustmentPanel()
        {
            DoubleBufferedPanel panel = null;
            if (this.Parent is FittingMainDirector)
            {
                FittingMainDirector mainDirector = (FittingMainDirector)this.Parent;
                if (mainDirector.ControlPanel is DoubleBufferedPanel)
                {
                    panel = (DoubleBufferedPanel)mainDirector.ControlPanel;
                }
            }

            return panel;
        }

        private void InitializeMainLayoutContainer(Control parentControl)
        {
            // Every control built for this side is created inside this block, including the AFI
            // button and indicator that sit on parentControl itself.
            using (new LayoutSentry(parentControl, true))
            {
                // One row and three columns: the adjustments column on the outer side, the slider
                // in column 1, and the other outer column left empty.
                this.mainLayout = new GridLayout(1, 3, GridLayout.LayoutStyle.Variable, GridLayout.LayoutStyle.Variable);
                this.mainLayout.TableStyle.TopPadding = 3;
                this.mainLayout.TableStyle.LeftPadding = 3;
                this.mainLayout.TableStyle.RightPadding = 3;
                this.mainLayout.TableStyle.BottomPadding = 3;

                this.mainLayoutContainer = new LayoutControl(this.mainLayout);

                using (new LayoutSentry(this.mainLayoutContainer, false))
                {
                    this.mainLayoutContainer.BackColor = Color.Transparent;

                    // This flag decides the rest of the layout: with a physical volume control the
                    // slider binds to the instrument's PhysicalVolumeControl and the adjustments
                    // column gets four rows; without one the slider binds to the current memory's
                    // VirtualVolumeControl and the column holds only reserve gain.
                    bool volumeControlIsSupported = this.SideContext.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.PhysicalVolumeControl);

                    // Only does anything when Side is Left; it adds its container before the
                    // cursor is moved to column 1.
                    this.InitializeVolumeControlAdjustmentsRightLayoutContainer(this.mainLayoutContainer, this.mainLayout, volumeControlIsSupported);
                    this.mainLayout.GoTo(0, 1);
                    // Adds the slider in column 1; the call after it only does anything when Side
                    // is Right and adds its container after the slider.
                    this.InitializeVolumeControl(this.mainLayoutContainer, this.mainLayout, volumeControlIsSupported);
                    this.InitializeVolumeControlAdjustmentsLeftLayoutContainer(this.mainLayoutContainer, this.mainLayout, volumeControlIsSupported);

                    // The outer columns get 50 and the middle column 120 as their resize values,
                    // with only the slider column using a Preferred mode.
                    this.mainLayout.SetColumnResizeMode(0, GridLayout.ResizeMode.MinimumMaximum, 50);
                    this.mainLayout.SetColumnResizeMode(1, GridLayout.ResizeMode.PreferredMinimumMaximum, 120);
                    this.mainLayout.SetColumnResizeMode(2, GridLayout.ResizeMode.MinimumMaximum, 50);
                }

                // Docked to fill the whole panel; the button and indicator below are added
                // afterwards as separate children of the same panel.
                this.mainLayoutContainer.Dock = DockStyle.Fill;
                parentControl.Controls.Add(this.mainLayoutContainer);
                this.DirectedControls.Add("mainLayoutContainer", this.mainLayoutContainer);

                this.AFIInitializeButton = new AFIInitializeButton(this.Controller);
                this.AFIInitializeButton.Name = "AFIInitializeButton";
                this.AFIInitializeButton.Top = 5;
                // Places the button 25 px in from the right edge; with a client width of 800 and a
                // button width of 100, Left is 800 - 100 - 25 = 675. The Top | Right anchor keeps
                // that gap when the panel is resized.
                this.AFIInitializeButton.Left = parentControl.ClientSize.Width - this.AFIInitializeButton.Width - 25;
                this.AFIInitializeButton.Margin = new Padding(0);
                this.AFIInitializeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                this.AFIInitializeButton.Click += this.AFIInitializeButton_Click;
                this.ToolTip.SetToolTip(this.AFIInitializeButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ThePurposeOfThisProcessIsToHelpYourCompensateSButtonTextGeneric));
                parentControl.Controls.Add(this.AFIInitializeButton);
                // Child index 0 is the front of the WinForms z-order, so the button draws over the
                // fill-docked layout container added earlier.
                parentControl.Controls.SetChildIndex(this.AFIInitializeButton, 0);
                this.DirectedControls.Add(this.AFIInitializeButton.Name, this.AFIInitializeButton);

                TextWithEarIconIndicatorControl indicatorControl = this.AFIInitializedIndicatorControlManager.AFIInitializedIndicatorControl;
                indicatorControl.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                // The indicator sits directly below the button with the same 25 px right margin,
                // and is also brought to the front.
                indicatorControl.Top = this.AFIInitializeButton.Bottom;
                indicatorControl.Left = parentControl.ClientSize.Width - indicatorControl.Width - 25;
                parentControl.Controls.Add(indicatorControl);
                parentControl.Controls.SetChildIndex(indicatorControl, 0);
                this.DirectedControls.Add(indicatorControl.Name, indicatorControl);
            }
        }

        /// <summary>
        /// Builds the vertical slider and its labels in a nested one-row, three-column grid: slider
        /// in column 1 and labels on the outer side. The whole grid is then added to the parent's
        /// current cell.
        /// </summary>
        private void InitializeVolumeControl(Control parentControl, GridLayout parentLayout, bool volumeControlIsSupported)
        {
            MonauralAdjustmentControl volumeControl = new MonauralAdjustmentControl();
            volumeControl.Name = "volumeControl";
            volumeControl.Width = 50;
            volumeControl.Height = 100;
            volumeControl.Orientation = Orientation.Vertical;
            volumeControl.Font = FontTheme.GetFont(ThemeFont.Regular);
            volumeControl.ForeColor = ColorTheme.GetColor(ThemeColor.BodyText);

            if (volumeControlIsSupported)
            {
                // A physical control is an instrument-level adjustment, so a single value covers
                // all memories for this side.
                volumeControl.Adjustment = (IAdjustment)this.SideContext.Instrument.Adjustments["PhysicalVolumeControl"];

                this.Controller.ManageVolumeControlAdjustmentUI(this.Side, volumeControl);
            }
            else
            {
                // The virtual control is read from the memory at State.CurrentMemoryIndex when the
                // layout is built. It is managed as an ordinary monaural adjustment rather than
                // through the volume control path.
                volumeControl.Adjustment = (IAdjustment)this.SideContext.Instrument.GetMemory(this.State.CurrentMemoryIndex).Adjustments["VirtualVolumeControl"];

                this.Controller.ManageMonauralAdjustmentUI(this.Side, volumeControl);
            }

            GridLayout volumeControlLayout = new GridLayout(1, 3, GridLayout.LayoutStyle.Fixed, GridLayout.LayoutStyle.Fixed);
            volumeControlLayout.SetRowResizeMode(0, GridLayout.ResizeMode.Preferred);
            LayoutControl volumeControlLayoutContainer = new LayoutControl(volumeControlLayout);

            int labelButtonHeight = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.Amplify, ButtonImageType.Normal).Height;
            // Height left for the labelled part of the track: control height minus the Amplify
            // button image height minus the trackbar height. For example, with a 24 px button
            // image and a 56 px trackbar, 100 - 24 - 56 = 20.
            int volumeLabeledTrackbarHeight = volumeControl.Height - labelButtonHeight - volumeControl.AdjustmentTrackbar.Height;
            ProductType productType = this.SideContext.Instrument.Definition.AudiologyInstrumentConfig.ProductType;
            Control volumeTrackbarLabel = this.parentDirector.CreateVolumeControlLabels(productType, labelButtonHeight, volumeLabeledTrackbarHeight, volumeControlIsSupported);

            using (new LayoutSentry(volumeControlLayoutContainer, true))
            {
                // Labels go on the outer side: column 0 and right-aligned toward the slider for
                // Left, column 2 and left-aligned for Right. The empty column on the other side is
                // given the label's width so the slider stays between two equal-width columns.
                if (this.Side == Side.Left)
                {
                    volumeControlLayout.GoTo(0, 0);
                    volumeControlLayoutContainer.Controls.Add(volumeTrackbarLabel);
                    volumeControlLayout.SetCellStyle(volumeTrackbarLabel, GridLayout.HAlign.Right, GridLayout.VAlign.Fill);
                    volumeControlLayout.SetColumnResizeMode(2, GridLayout.ResizeMode.PreferredMinimumMaximum, (uint)volumeTrackbarLabel.Width);
                }
                else
                {
                    volumeControlLayout.GoTo(0, 2);
                    volumeControlLayoutContainer.Controls.Add(volumeTrackbarLabel);
                    volumeControlLayout.SetCellStyle(volumeTrackbarLabel, GridLayout.HAlign.Left, GridLayout.VAlign.Fill);
                    volumeControlLayout.SetColumnResizeMode(0, GridLayout.ResizeMode.PreferredMinimumMaximum, (uint)volumeTrackbarLabel.Width);
                }

                volumeControlLayout.GoTo(0, 1);
                volumeControlLayoutContainer.Controls.Add(volumeControl);
                volumeControlLayout.SetCellStyle(volumeControl, GridLayout.HAlign.Center, GridLayout.VAlign.Fill);

                // Fixed-style layout, so the container is sized to the grid's minimum width
                // instead of stretching.
                volumeControlLayoutContainer.Width = volumeControlLayout.MinimumLayoutSize.Width;
            }

            parentLayout.SetCellStyle(volumeControlLayoutContainer, GridLayout.HAlign.Center, GridLayout.VAlign.Fill);
            parentControl.Controls.Add(volumeControlLayoutContainer);
        }

        /// <summary>
        /// Only runs when Side is Left. It builds a single-column grid with four rows when a
        /// physical control exists: enabled box, beep tones box, blank spacer, reserve gain.
        /// Otherwise it has one row holding reserve gain alone.
        /// </summary>
        private void InitializeVolumeControlAdjustmentsRightLayoutContainer(Control parentControl, GridLayout parentLayout, bool volumeControlIsSupported)
        {
            if (this.Side == Side.Left)
            {
                // The row count must match the number of controls added below; the order of the
                // Initialize calls sets the top-to-bottom order.
                int parentLayoutRows = volumeControlIsSupported == true ? 4 : 1;
                this.volumeControlAdjustmentsRightLayout = new GridLayout(parentLayoutRows, 1, GridLayout.LayoutStyle.Variable, GridLayout.LayoutStyle.Variable);
                this.volumeControlAdjustmentsRightLayout.AutoSize = true;
                this.volumeControlAdjustmentsRightLayoutContainer = new LayoutControl(this.volumeControlAdjustmentsRightLayout);

                using (new LayoutSentry(this.volumeControlAdjustmentsRightLayoutContainer, true))
                {
                    this.volumeControlAdjustmentsRightLayoutContainer.BackColor = Color.Transparent;
                    if (volumeControlIsSupported == true)
                    {
                        this.InitializeVolumeControlEnabledControl(this.volumeControlAdjustmentsRightLayoutContainer, this.volumeControlAdjustmentsRightLayout);
                        this.InitializeVolumeControlBeepTonesEnabledControl(this.volumeControlAdjustmentsRightLayoutContainer, this.volumeControlAdjustmentsRightLayout);
                        this.InitializeBlankSpaceAfterCheckBoxes(this.volumeControlAdjustmentsRightLayoutContainer, this.volumeControlAdjustmentsRightLayout);
                    }

                    this.InitializeReserveGainLayoutContainer(this.volumeControlAdjustmentsRightLayoutContainer, this.volumeControlAdjustmentsRightLayout);
                }

                parentLayout.SetCellStyle(this.volumeControlAdjustmentsRightLayoutContainer, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
                parentControl.Controls.Add(this.volumeControlAdjustmentsRightLayoutContainer);
            }
        }

        /// <summary>
        /// Mirror of InitializeVolumeControlAdjustmentsRightLayoutContainer for Side Right, with
        /// the same row count and the same controls in the same order.
        /// </summary>
        private void InitializeVolumeControlAdjustmentsLeftLayoutContainer(Control parentControl, GridLayout parentLayout, bool volumeControlIsSupported)
        {
            if (this.Side == Side.Right)
            {
                int parentLayoutRows = volumeControlIsSupported == true ? 4 : 1;
                this.volumeControlAdjustmentsLeftLayout = new GridLayout(parentLayoutRows, 1, GridLayout.LayoutStyle.Variable, GridLayout.LayoutStyle.Variable);
                this.volumeControlAdjustmentsLeftLayout.AutoSize = true;
                this.volumeControlAdjustmentsLeftLayoutContainer = new LayoutControl(this.volumeControlAdjustmentsLeftLayout);

                using (new LayoutSentry(this.volumeControlAdjustmentsLeftLayoutContainer, true))
                {
                    this.volumeControlAdjustmentsLeftLayoutContainer.BackColor = Color.Transparent;
                    if (volumeControlIsSupported == true)
                    {
                        this.InitializeVolumeControlEnabledControl(this.volumeControlAdjustmentsLeftLayoutContainer, this.volumeControlAdjustmentsLeftLayout);
                        this.InitializeVolumeControlBeepTonesEnabledControl(this.volumeControlAdjustmentsLeftLayoutContainer, this.volumeControlAdjustmentsLeftLayout);
                        this.InitializeBlankSpaceAfterCheckBoxes(this.volumeControlAdjustmentsLeftLayoutContainer, this.volumeControlAdjustmentsLeftLayout);
                    }

                    this.InitializeReserveGainLayoutContainer(this.volumeControlAdjustmentsLeftLayoutContainer, this.volumeControlAdjustmentsLeftLayout);
                }

                parentLayout.SetCellStyle(this.volumeControlAdjustmentsLeftLayoutContainer, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
                parentControl.Controls.Add(this.volumeControlAdjustmentsLeftLayoutContainer);
            }
        }

        /// <summary>
        /// Checkbox bound to the instrument-level PhysicalVolumeControlEnabled adjustment and
        /// handed to the same volume control manager as the physical slider.
        /// </summary>
        private void InitializeVolumeControlEnabledControl(Control parentControl, GridLayout parentLayout)
        {
            MonauralCheckBoxAdjustmentControl volumeControlEnabledControl = new MonauralCheckBoxAdjustmentControl();
            volumeControlEnabledControl.Name = "volumeControlEnabledControl";
            volumeControlEnabledControl.Width = 250;
            volumeControlEnabledControl.Height = 20;
            volumeControlEnabledControl.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CCLabelOff);
            // The caption key names the off state while the adjustment is an enabled flag;
            // InvertCheckValue is set alongside that caption.
            volumeControlEnabledControl.InvertCheckValue = true;
            volumeControlEnabledControl.Font = FontTheme.GetFont(ThemeFont.Regular);
            volumeControlEnabledControl.ForeColor = ColorTheme.GetColor(ThemeColor.BodyText);
            volumeControlEnabledControl.Adjustment = (IAdjustment)this.SideContext.Instrument.Adjustments["PhysicalVolumeControlEnabled"];
            this.Controller.ManageVolumeControlAdjustmentUI(this.Side, volumeControlEnabledControl);

            parentLayout.SetCellStyle(volumeControlEnabledControl, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(volumeControlEnabledControl);
        }

        /// <summary>
        /// Same pattern as the enabled checkbox, bound to the VolumeControlBeepTonesEnabled
        /// adjustment with an inverted, off-state caption.
        /// </summary>
        private void InitializeVolumeControlBeepTonesEnabledControl(Control parentControl, GridLayout parentLayout)
        {
            MonauralCheckBoxAdjustmentControl volumeControlBeepTonesEnabledControl = new MonauralCheckBoxAdjustmentControl();
            volumeControlBeepTonesEnabledControl.Name = "volumeControlBeepTonesEnabledControl";
            volumeControlBeepTonesEnabledControl.Width = 250;
            volumeControlBeepTonesEnabledControl.Height = 20;
            volumeControlBeepTonesEnabledControl.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CCLabelTonesOff);
            volumeControlBeepTonesEnabledControl.InvertCheckValue = true;
            volumeControlBeepTonesEnabledControl.Font = FontTheme.GetFont(ThemeFont.Regular);
            volumeControlBeepTonesEnabledControl.ForeColor = ColorTheme.GetColor(ThemeColor.BodyText);
            volumeControlBeepTonesEnabledControl.Adjustment = (IAdjustment)this.SideContext.Instrument.Adjustments["VolumeControlBeepTonesEnabled"];
            this.Controller.ManageVolumeControlAdjustmentUI(this.Side, volumeControlBeepTonesEnabledControl);

            parentLayout.SetCellStyle(volumeControlBeepTonesEnabledControl, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(volumeControlBeepTonesEnabledControl);
        }

        /// <summary>
        /// Invisible 160 by 20 control that fills the third row of the four-row grid, between the
        /// checkboxes and the reserve gain readout.
        /// </summary>
        private void InitializeBlankSpaceAfterCheckBoxes(Control parentControl, GridLayout parentLayout)
        {
            Control blankSpace = new Control("", 0, 0, 160, 20);
            blankSpace.Name = "BlankSpacePlaceholder";
            blankSpace.Visible = false;

            parentLayout.SetCellStyle(blankSpace, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(blankSpace);
        }

        /// <summary>
        /// One-row, two-column grid holding the reserve gain caption and its value. It is always
        /// the last row of the adjustments column, whether or not a physical control exists.
        /// </summary>
        private void InitializeReserveGainLayoutContainer(Control parentControl, GridLayout parentLayout)
        {
            this.reserveGainLayout = new GridLayout(1, 2, GridLayout.LayoutStyle.Fixed, GridLayout.LayoutStyle.Fixed);
            this.reserveGainLayoutContainer = new LayoutControl(this.reserveGainLayout);
            this.reserveGainLayoutContainer.Font = FontTheme.GetFont(ThemeFont.Regular);
            this.reserveGainLayoutContainer.ForeColor = ColorTheme.GetColor(ThemeColor.BodyText);

            using (new LayoutSentry(this.reserveGainLayoutContainer, false))
            {
                this.reserveGainLayoutContainer.BackColor = Color.Transparent;

                this.InitializeReserveGainLabel(this.reserveGainLayoutContainer, this.reserveGainLayout);
                this.InitializeReserveGainPerformanceStringLabel(this.reserveGainLayoutContainer, this.reserveGainLayout);
            }

            // Width is fixed at 200 px, and height comes from the grid's minimum so both labels
            // fit on one row.
            this.reserveGainLayoutContainer.Size = new Size(200, this.reserveGainLayout.MinimumLayoutSize.Height);
            parentLayout.SetCellStyle(this.reserveGainLayoutContainer, GridLayout.HAlign.Left, GridLayout.VAlign.Center);
            parentControl.Controls.Add(this.reserveGainLayoutContainer);
        }

        private void InitializeReserveGainLabel(Control parentControl, GridLayout parentLayout)
        {
            AntiAliasLabel reserveGainLabel = new AntiAliasLabel();
            reserveGainLabel.Name = "reserveGainLabel";
            reserveGainLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CsndReserveGain);
            reserveGainLabel.AutoSize = true;
            reserveGainLabel.BackColor = Color.Transparent;
            reserveGainLabel.TextAlign = ContentAlignment.MiddleCenter;

            parentLayout.SetCellStyle(reserveGainLabel, GridLayout.HAlign.Left, GridLayout.VAlign.Center);
            parentControl.Controls.Add(reserveGainLabel);
        }

        /// <summary>
        /// The label's first text is this side's reserve gain formatted in the current UI culture.
        /// The label is then handed to the Controller with the Side through ManageReserveGainUI.
        /// </summary>
        private void InitializeReserveGainPerformanceStringLabel(Control parentControl, GridLayout parentLayout)
        {
            AntiAliasLabel reserveGainPerformanceStringLabel = new AntiAliasLabel();
            reserveGainPerformanceStringLabel.Name = "reserveGainPerformanceStringLabel";
            reserveGainPerformanceStringLabel.Text = this.SideContext.GetReserveGain().ToString(CultureInfo.CurrentCulture);
            reserveGainPerformanceStringLabel.AutoSize = true;
            reserveGainPerformanceStringLabel.BackColor = Color.Transparent;
            reserveGainPerformanceStringLabel.TextAlign = ContentAlignment.MiddleCenter;

            this.Controller.ManageReserveGainUI(this.Side, reserveGainPerformanceStringLabel);

            parentLayout.SetCellStyle(reserveGainPerformanceStringLabel, GridLayout.HAlign.Left, GridLayout.VAlign.Center);
            parentControl.Controls.Add(reserveGainPerformanceStringLabel);
        }

        /// <summary>
        /// Opens the AFI step view through the shared InspireController, passing the button to
        /// PerformNavigationWithWaitCursor.
        /// </summary>
        private void AFIInitializeButton_Click(object sender, EventArgs e)
        {
            InspireController.Instance.View.PerformNavigationWithWaitCursor(Framework.MVC.FittingViewType.FittingAfiStep, this.AFIInitializeButton);
        }
    }
}
