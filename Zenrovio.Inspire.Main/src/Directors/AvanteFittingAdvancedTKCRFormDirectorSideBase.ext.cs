/*
 * Builds the threshold and compression ratio adjustment view for one side into the main director's
 * control panel the first time Show runs. InitializeDirector records the current side, then builds
 * a padded single-cell outer grid holding a centered inner grid with two runs. Each run is a
 * heading label, one control per channel and an invisible spacer. The low-threshold controls edit
 * adjustments from the side's instrument memory selected by State.CurrentMemoryIndex, and each
 * compression ratio label starts with the side's ratio for its channel. Side goes to the
 * controller with every per-channel control, so it is set before any control is built.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.LayoutMgr;
using Zenrovio.Inspire.Controls.General;

namespace Zenrovio.Inspire.Main.Directors
{
    public class AvanteFittingAdvancedTKCRFormDirectorSideBase: FittingDirector
    {
        private GridLayout mainLayout;
        private LayoutControl mainLayoutContainer;
        private GridLayout adjustmentLayout;
        private LayoutControl adjustmentLayoutContainer;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent">The parent director object.</param>
        public AvanteFittingAdvancedTKCRFormDirectorSideBase(FittingMainDirector parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Show the form.
        /// </summary>
        public override void Show()
        {
            // Builds the view on first show and before base.Show, so the controls exist when the
            // director is shown; later calls skip building while Initialized is true.
            if (!this.Initialized)
                this.InitializeDirector();

            base.Show();
        }

        /// <summary>
        /// Creates a complete instance of this director object.
        /// </summary>
        protected override void InitializeDirector()
        {
            // Must come before building, because both per-channel builders pass this.Side to the
            // controller. The current side is read only here, at build time.
            this.Side = State.CurrentSide;

            // get panel
            InitializeMainLayoutContainer(GetAdjustmentPanel());

            // Set only after the view is fully built, so a throw during building leaves the
            // director uninitialized.
            _Initialized = true;
        }
        /// <summary>
        /// Casts AssociatedContext on every read. A context of another type throws
        /// InvalidCastException, and a null context yields null, which the builders then
        /// dereference.
        /// </summary>
        private SideContext SideContext
        {
            get 
            { 
                return (SideContext)this.AssociatedContext; 
            }
        }

        /// <summary>
        /// Returns the parent's ControlPanel only when the parent is a FittingMainDirector and that
        /// panel is a DoubleBufferedPanel. Otherwise it returns null, and
        /// parentControl.Controls.Add then throws a NullReferenceException.
        /// </summary>
        private DoubleBufferedPanel GetAdjustmentPanel()
        {
            DoubleBufferedPanel ret = null;
            if (Parent is FittingMainDirector)
            {
                FittingMainDirector p = (FittingMainDirector)Parent;
                if (p.ControlPanel is DoubleBufferedPanel)
                    ret = (DoubleBufferedPanel)p.ControlPanel;
            }
            return ret;
        }

        private void InitializeMainLayoutContainer(Control parentControl)
        {
            // Instantiate the main layout container and the 
            // main layout manager.
            mainLayout = new GridLayout(1, 1, GridLayout.LayoutStyle.LastCellFills, GridLayout.LayoutStyle.LastCellFills);
            // The padding keeps the adjustment grid 30 from the top, 10 from each side and 61 from
            // the bottom of the panel.
            mainLayout.TableStyle.TopPadding = 30;
            mainLayout.TableStyle.LeftPadding = 10;
            mainLayout.TableStyle.RightPadding = 10;
            mainLayout.TableStyle.BottomPadding = 61;
            mainLayoutContainer = new LayoutControl(mainLayout);
            // The inner container is built and attached inside this using block, so the sentry is
            // disposed once it is in place, even on failure.
            using (LayoutSentry sentry = new LayoutSentry(mainLayoutContainer, false))
            {
                mainLayoutContainer.BackColor = Color.Transparent;
                //Initialize all the adjustment controls and add them to the main layout.
                InitializeAdjustmentLayoutContainer(mainLayoutContainer, mainLayout);
            }
            // Docking and view bindings
            mainLayoutContainer.Dock = DockStyle.Fill;
            parentControl.Controls.Add(mainLayoutContainer);
            // Registers the outer container under the key mainLayoutContainer, the only control
            // this director adds to DirectedControls.
            DirectedControls.Add("mainLayoutContainer", mainLayoutContainer);
        }

        private void InitializeAdjustmentLayoutContainer(Control parentControl, GridLayout parentLayout)
        {
            // Two runs of ChannelCount + 2 cells each: heading, one control per channel, spacer.
            // With ChannelCount 4 that is 6 cells per run and 12 controls in all, matching the
            // adds below.
            adjustmentLayout = new GridLayout(2, State.ChannelCount + 2,
                GridLayout.LayoutStyle.FirstCellFills,
                GridLayout.LayoutStyle.LastCellFills);
            adjustmentLayout.AutoSize = true;
            adjustmentLayout.TableStyle.HorizontalCellSpacing = 10; // horizontal spacing between cells
            adjustmentLayout.TableStyle.VerticalCellSpacing = 10; // vertical spacing between cells

            adjustmentLayoutContainer = new LayoutControl(adjustmentLayout);
            // Both runs are added inside this block, so the sentry is disposed only after the last
            // spacer.
            using (LayoutSentry sentry = new LayoutSentry(adjustmentLayoutContainer, true))
            {
                adjustmentLayoutContainer.BackColor = Color.Transparent;

                // Add TK label
                Size tkLabelSize = InitializeTKLabel(adjustmentLayoutContainer, adjustmentLayout);

                // Add TK controls
                for (int i = 0; i < State.ChannelCount; i++)
                {
                    InitializeLowThresholdControl(adjustmentLayoutContainer, adjustmentLayout, i);
                }

                // Add a blank space.
                InitializeBlankSpace(adjustmentLayoutContainer, adjustmentLayout, tkLabelSize);

                // Add CR label
                Size crLabelSize = IntializeCRLabel(adjustmentLayoutContainer, adjustmentLayout);

                // Add CR controls
                for (int i = 0; i < State.ChannelCount; i++)
                {
                    InitializeCompressionRatioLabelControl(adjustmentLayoutContainer, adjustmentLayout, i);
                }
                // Add a blank space.
                InitializeBlankSpace(adjustmentLayoutContainer, adjustmentLayout, crLabelSize);
            }
            // Centers the inner grid in the outer grid's single cell.
            parentLayout.SetCellStyle(adjustmentLayoutContainer, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(adjustmentLayoutContainer);
        }

        /// <summary>
        /// Creates the right-justified TK heading and returns its size once text and font are
        /// applied with AutoSize on; the first spacer copies this size.
        /// </summary>
        private Size InitializeTKLabel(Control parentControl, GridLayout parentLayout)
        {
            Label TKLabel = new AntiAliasLabel();
            TKLabel.Name = "tkLabel";
            TKLabel.AutoSize = true;
            TKLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ADVANCED_FITTING_TK_LABEL);
            TKLabel.Font = FontTheme.GetFont(ThemeFont.ListItemRegular);
            TKLabel.ForeColor = ColorTheme.GetColor(ThemeColor.FormControlText);
            TKLabel.BackColor = Color.Transparent;
            TKLabel.TextAlign = ContentAlignment.MiddleRight;

            parentLayout.SetCellStyle(TKLabel, GridLayout.HAlign.RightJustified, GridLayout.VAlign.Center);
            parentControl.Controls.Add(TKLabel);

            return TKLabel.Size;
        }
        /// <summary>
        /// Index i gives the invariant-culture name suffix (lowThreshold0 for channel 0 in any
        /// culture) and selects the channel whose LowThreshold adjustment the control edits.
        /// </summary>
        private void InitializeLowThresholdControl(Control parentControl, GridLayout parentLayout, int i)
        {
            
            MonauralAdjustmentControl c = new MonauralAdjustmentControl();
            c.Name = "lowThreshold" + i.ToString(CultureInfo.InvariantCulture);
            c.Width = 110;
            c.Height = 75;
            c.Orientation = System.Windows.Forms.Orientation.Horizontal;
            c.Font = FontTheme.GetFont(ThemeFont.ControlLabel);
            c.ForeColor = ColorTheme.GetColor(ThemeColor.FormControlText);
            // The memory is chosen by State.CurrentMemoryIndex as it stands at build time.
            c.Adjustment = SideContext.Instrument.GetMemory(State.CurrentMemoryIndex).Channels[i].Adjustments["LowThreshold"];
            // The adjustment is bound first, so the controller receives a ready control together
            // with the side captured in InitializeDirector.
            Controller.ManageMonauralAdjustmentUI(this.Side, c);

            parentLayout.SetCellStyle(c, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(c);
        }
        /// <summary>
        /// Same as InitializeTKLabel but with the CR text; its size sizes the second spacer.
        /// </summary>
        private Size IntializeCRLabel(Control parentControl, GridLayout parentLayout)
        {
            Label CRLabel = new AntiAliasLabel();
            CRLabel.Name = "crLabel";
            CRLabel.AutoSize = true;
            CRLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ADVANCED_FITTING_CR_LABEL);
            CRLabel.Font = FontTheme.GetFont(ThemeFont.ListItemRegular);
            CRLabel.ForeColor = ColorTheme.GetColor(ThemeColor.FormControlText);
            CRLabel.BackColor = Color.Transparent;
            CRLabel.TextAlign = ContentAlignment.MiddleRight;

            parentLayout.SetCellStyle(CRLabel, GridLayout.HAlign.RightJustified, GridLayout.VAlign.Center);
            parentControl.Controls.Add(CRLabel);

            return CRLabel.Size;
        }
        private void InitializeCompressionRatioLabelControl(Control parentControl, GridLayout parentLayout, int i)
        {
            // Per-channel ratio label named crLabel0, crLabel1 and so on, distinct from the
            // heading named crLabel.
            AntiAliasLabel CR = new AntiAliasLabel();
            CR.Name = "crLabel" + i.ToString(CultureInfo.InvariantCulture);
            CR.Width = 60;
            CR.Height = 15;
            CR.TextAlign = ContentAlignment.MiddleCenter;
            // Shows the side's ratio for channel i with one decimal in the current culture: 1.87
            // becomes 1.9, or 1,9 under a comma-decimal culture. The controller receives the label
            // only after this first value is set.
            CR.Text = SideContext.GetCompressionRatio(i).ToString("0.0",CultureInfo.CurrentCulture);
            CR.Font = FontTheme.GetFont(ThemeFont.CRLabel);
            CR.ForeColor = ColorTheme.GetColor(ThemeColor.FormControlText);
            CR.BackColor = Color.Transparent;
            CR.HighlightText = true;
            Controller.ManageMonauralCompressionRatioDisplay(CR, this.Side, i);

            parentLayout.SetCellStyle(CR, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(CR);
        }

        private void InitializeBlankSpace(Control parentControl, GridLayout parentLayout, Size size)
        {
            // An empty, invisible control sized like its run's heading label fills the run's last
            // cell. Both spacers share the name BlankSpacePlaceholder.
            Control blankSpace = new Control("", 0, 0, size.Width, size.Height);
            blankSpace.Name = "BlankSpacePlaceholder";
            blankSpace.Visible = false;
            parentLayout.SetCellStyle(blankSpace, GridLayout.HAlign.LeftJustified, GridLayout.VAlign.Center);
            parentControl.Controls.Add(blankSpace);
        }
    }
}
