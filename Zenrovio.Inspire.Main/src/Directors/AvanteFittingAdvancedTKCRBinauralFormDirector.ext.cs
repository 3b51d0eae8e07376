/*
 * Builds the binaural threshold and compression ratio adjustment view inside the main director's
 * control panel. InitializeDirector fetches the panel and calls InitializeMainLayoutContainer.
 * That method makes a padded single-cell outer grid, docks it to fill the panel and registers it
 * in DirectedControls. InitializeAdjustmentLayoutContainer then fills a nested grid with two runs
 * of cells, each made of a heading label, one control per channel and an invisible spacer. The
 * per-channel controls take their data from State.BinauralContext or are handed to the controller
 * with their channel index. The builders share the layout fields and are called only from within
 * the sentry blocks.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.LayoutMgr;
using Zenrovio.Inspire.Controls.General;

namespace Zenrovio.Inspire.Main.Directors
{
    public class AvanteFittingAdvancedTKCRBinauralFormDirector: FittingBinauralDirector
    {
        /// <summary>
        /// Outer single-cell grid; its one cell holds the centered inner adjustment container.
        /// </summary>
        private GridLayout mainLayout;
        private LayoutControl mainLayoutContainer;
        /// <summary>
        /// Inner grid holding both runs; its cell count follows State.ChannelCount, read once when
        /// the view is built.
        /// </summary>
        private GridLayout adjustmentLayout;
        private LayoutControl adjustmentLayoutContainer;

        public AvanteFittingAdvancedTKCRBinauralFormDirector(FittingMainDirector parent)
            : base(parent)
        {

        }
        /// <summary>
        /// Builds the whole view into the control panel and only then sets _Initialized, so the
        /// flag stays false if building throws.
        /// </summary>
        protected override void InitializeDirector()
        {
            // get panel
            InitializeMainLayoutContainer(GetAdjustmentPanel());

            _Initialized = true;
        }

        /// <summary>
        /// Returns the parent's ControlPanel only when the parent is a FittingMainDirector and that
        /// panel is a DoubleBufferedPanel. Otherwise it returns null, and
        /// parentControl.Controls.Add in InitializeMainLayoutContainer then throws a
        /// NullReferenceException.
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
            // disposed once it is in place, even if building throws.
            using (LayoutSentry sentry = new LayoutSentry(mainLayoutContainer, false))
            {
                mainLayoutContainer.BackColor = Color.Transparent;
                //Initialize all the adjustment controls and add them to the main layout.
                InitializeAdjustmentLayoutContainer(mainLayoutContainer, mainLayout);
            }
            // Docking and view bindings
            mainLayoutContainer.Dock = DockStyle.Fill;
            parentControl.Controls.Add(mainLayoutContainer);
            // Registers the outer container under the key mainLayoutContainer; it is the only
            // control this director adds to DirectedControls.
            DirectedControls.Add("mainLayoutContainer", mainLayoutContainer);
        }

        private void InitializeAdjustmentLayoutContainer(Control parentControl, GridLayout parentLayout)
        {
            // Two runs of ChannelCount + 2 cells each: heading, one control per channel, spacer.
            // With ChannelCount 3 that is 5 cells per run and 10 controls in all, and the adds
            // below produce exactly that many.
            adjustmentLayout = new GridLayout(2, State.ChannelCount + 2,
                GridLayout.LayoutStyle.FirstCellFills,
                GridLayout.LayoutStyle.LastCellFills);
            adjustmentLayout.AutoSize = true;
            adjustmentLayout.TableStyle.HorizontalCellSpacing = 10; // horizontal spacing between cells
            adjustmentLayout.TableStyle.VerticalCellSpacing = 10; // vertical spacing between cells

            adjustmentLayoutContainer = new LayoutControl(adjustmentLayout);
            // Both runs are added inside this block, so the sentry is disposed only after the last
            // spacer is in.
            using (LayoutSentry sentry = new LayoutSentry(adjustmentLayoutContainer,true))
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
            // Centers the inner grid in the outer grid's only cell.
            parentLayout.SetCellStyle(adjustmentLayoutContainer, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(adjustmentLayoutContainer);
        }

        /// <summary>
        /// Creates the right-justified TK heading and returns its size after the translated text
        /// and font are applied with AutoSize on. The spacer closing this run copies that size.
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
        /// Index i picks both the name and the channel. The name uses the invariant culture, so i =
        /// 2 gives lowThreshold2 under any culture, and i also selects the LowThreshold adjustment
        /// from the binaural context.
        /// </summary>
        private void InitializeLowThresholdControl(Control parentControl, GridLayout parentLayout, int i)
        {
            
            ExpandingBinauralAdjustmentControl c = new ExpandingBinauralAdjustmentControl();
            c.Name = "lowThreshold" + i.ToString(CultureInfo.InvariantCulture);
            c.Width = 110;
            c.Height = 65;
            c.Orientation = System.Windows.Forms.Orientation.Horizontal;
            c.Font = FontTheme.GetFont(ThemeFont.ControlLabel);
            c.ForeColor = ColorTheme.GetColor(ThemeColor.FormControlText);
            // The adjustment is assigned before the hand-off, so ManageBinauralAdjustmentUI
            // receives a control already bound to this channel's LowThreshold adjustment.
            c.Adjustment = State.BinauralContext.GetChannelAdjustment("LowThreshold", i);
            Controller.ManageBinauralAdjustmentUI(c);

            parentLayout.SetCellStyle(c, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(c);
        }

        /// <summary>
        /// Same as InitializeTKLabel but with the CR text; its returned size sizes the second
        /// spacer.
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
        /// <summary>
        /// Per-channel compression ratio display named crLabel0, crLabel1 and so on, distinct from
        /// the heading named crLabel. Fonts and colors are set for both sides before the controller
        /// receives the label with its channel index.
        /// </summary>
        private void InitializeCompressionRatioLabelControl(Control parentControl, GridLayout parentLayout, int i)
        {
            BinauralCompressionRatioLabel _compressionRatio = new BinauralCompressionRatioLabel();
            _compressionRatio.Name = "crLabel" + i.ToString(CultureInfo.InvariantCulture);
            _compressionRatio.Width = 60;
            _compressionRatio.Height = 15;

            _compressionRatio.ShowCompressionRatio = true;
            _compressionRatio.RightCompressionRatioFont = FontTheme.GetFont(ThemeFont.CRLabel);
            _compressionRatio.LeftCompressionRatioFont = FontTheme.GetFont(ThemeFont.CRLabel);
            _compressionRatio.RightCompressionRatioForeColor = ColorTheme.GetColor(ThemeColor.FormControlText);
            _compressionRatio.LeftCompressionRatioForeColor = ColorTheme.GetColor(ThemeColor.FormControlText);

            Controller.ManageBinauralCompressionRatioDisplay(_compressionRatio, i, false);

            parentLayout.SetCellStyle(_compressionRatio, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
            parentControl.Controls.Add(_compressionRatio);
        }

        private void InitializeBlankSpace(Control parentControl, GridLayout parentLayout, Size size)
        {
            // An empty, invisible control, sized like the heading label of its run, fills the last
            // cell of that run. Both spacers share the name BlankSpacePlaceholder, so they cannot
            // be told apart by Name.
            Control blankSpace = new System.Windows.Forms.Control("", 0, 0, size.Width, size.Height);
            blankSpace.Name = "BlankSpacePlaceholder";
            blankSpace.Visible = false;
            parentLayout.SetCellStyle(blankSpace, GridLayout.HAlign.LeftJustified, GridLayout.VAlign.Center);
            parentControl.Controls.Add(blankSpace);
        }
    }
}
