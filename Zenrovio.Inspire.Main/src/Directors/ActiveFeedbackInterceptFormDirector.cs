/*
 * Drives the feedback-intercept screen of a fitting canvas: it builds a WinForms layout with a
 * description, Begin/Cancel/Close buttons, two view radios and a hidden row holding the right and
 * left max-stable-gain graphs, then keeps their enabled state in step with the fitting State.
 * Graph overlays come from lazily created decorators for each side, registered under a per-side
 * parent decorator and redrawn by ResyncDecorators whenever the view or the response-curve
 * checkbox changes. Begin hands the current side to an IFeatureCommandExecutor, locks the UI, and
 * waits for its progress, completion and exception events; completion unlocks the UI and
 * re-evaluates whether the available-gain view may be chosen. Show subscribes to the per-side data
 * providers and the initialized-status object, and Hide must undo those subscriptions and
 * undecorate the graphs, so the two calls are meant to come in pairs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Framework;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Graphing.GraphControl;
using GraphicButton = Zenrovio.Shared.Controls.Widgets.GraphicButton;

namespace Zenrovio.Inspire.Main.Directors
{
    /// <summary>
    /// This class orchestrates all the needed behavior and appearance for the Active Feedback Intercept FormView.
    /// </summary>
    public class ActiveFeedbackInterceptFormDirector : FittingFeaturesFormDirectorBase
    {
        // In the default AFI form mode we use one graph with max stable gain curves
        // so the reduce feedback button is in the middle of the test window,
        // therefore we need a column for it to do this.
        #region Member Variables
        private const int MaxStableGainGraphRow = 1;

        #region Graph Decoration

        /// <summary>
        /// Owns the LeftGraph and RightGraph controls; it must exist before any decorator property
        /// or CreateActiveFeedbackInterceptControls runs, because those read the graphs through it.
        /// </summary>
        private MainMaxStableGainGraphDecorator _MainMaxStableGainGraphDecorator;
       
        #endregion
        /// <summary>
        /// Tracks which side finished initialization; it is created in InitializeDirector, and
        /// Show, Hide and UpdateAdvancedViewAndAvailability all read it, so those must run after
        /// the director is initialized.
        /// </summary>
        private AFIInitializedStatus _AFIInitializedStatus;
        #region UI
        #region Main Layout
        /// <summary>
        /// Root layout with three rows: top controls, the graph row at index MaxStableGainGraphRow,
        /// and the bottom row; its Minimum and Maximum sizes are what OptimalInitialCanvasSize
        /// reports.
        /// </summary>
        private DoubleBufferedTableLayoutPanel MainTableLayoutPanel;

        // Top Row (1)
        private DoubleBufferedTableLayoutPanel TopRowTableLayoutPanel;
        /// <summary>
        /// Spinner shown only between BeginAFIInitialization and the completion callback.
        /// </summary>
        private PictureBox pictureBoxWaitAnimation;
        /// <summary>
        /// Placed in the right-hand cell of the bottom row and exposed through
        /// AFIInitializedIndicatorControl.
        /// </summary>
        private TextWithEarIconIndicatorControl _AFIInitializedIndicatorControl;

        /// <summary>
        /// Shows the introduction text, is overwritten with each progress description while a run
        /// is active, and after completion shows either the completion or the introduction string.
        /// </summary>
        private AntiAliasLabel lblDescription;

        // ButtonsAndRadios
        private GraphicButton btnReduceFeedback;
        /// <summary>
        /// Visible only in the available-gain view; when unchecked, ResyncDecorators strips the
        /// response-curve overlays from both graphs.
        /// </summary>
        private AntiAliasCheckBox chkDisplayResponseGainCurves;

        // MaxStableGain graph row (2)
        private DoubleBufferedTableLayoutPanel MaxStableGainTableLayoutPanel;

        /// <summary>
        /// Stacks the command buttons above the view radios in the right-hand column of the top
        /// row.
        /// </summary>
        private DoubleBufferedTableLayoutPanel ButtonsAndRadiosTableLayoutPanel;

        // Buttons
        private DoubleBufferedTableLayoutPanel ButtonsTableLayoutPanel;

        // Bottom Row (3)
        private DoubleBufferedTableLayoutPanel BottomRowTableLayoutPanel;
        /// <summary>
        /// Hidden until a run starts, then shown in place of Begin; it disables itself on click so
        /// a second cancel cannot be sent.
        /// </summary>
        private RoundButton btnCancel;
        /// <summary>
        /// Disabled for the whole run so the screen cannot be closed while the executor is working.
        /// </summary>
        private RoundButton btnClose;
        /// <summary>
        /// Enabled only when the executor reports a usable side for the current side selection;
        /// hidden during a run.
        /// </summary>
        private RoundButton btnBegin;
        /// <summary>
        /// Disabled during a run so the view cannot be switched mid-test.
        /// </summary>
        private DoubleBufferedTableLayoutPanel ViewRadiosTableLayoutPanel;
        /// <summary>
        /// Selecting this radio unchecks radioInitializationView, and only that radio's
        /// CheckedChanged is handled, so this radio needs no handler of its own.
        /// </summary>
        private AntiAliasRadioButton radioAvailableGainView;
        /// <summary>
        /// Its CheckedChanged handler is attached in the constructor only after the initial Checked
        /// assignment, so building the form does not fire ViewChanged.
        /// </summary>
        private AntiAliasRadioButton radioInitializationView;
        #endregion        
        #endregion

        #region Graph Decorators
        /// <summary>
        /// Per-side parent decorators; each child decorator below is added to one of these in the
        /// constructor, and Hide undecorates through them only when the backing field is already
        /// set, so hiding never creates one.
        /// </summary>
        private StandAloneGraphDecoratorBase _RightGraphDecorator = null;
        private StandAloneGraphDecoratorBase _LeftGraphDecorator = null;

        /// <summary>
        /// Response-curve overlays, built with the max output curve switched off and removed by
        /// ResyncDecorators whenever the checkbox is clear.
        /// </summary>
        private StandAloneGraphDecoratorBase _LeftResponseCurveGraphDecorator = null;
        private StandAloneGraphDecoratorBase _RightResponseCurveGraphDecorator = null;

        private StandAloneGraphDecoratorBase _LeftFOGCurveGraphDecorator = null;
        private StandAloneGraphDecoratorBase _RightFOGCurveGraphDecorator = null;

        private StandAloneGraphDecoratorBase _LeftFeedbackRegionGraphDecorator = null;
        private StandAloneGraphDecoratorBase _RightFeedbackRegionGraphDecorator = null;

        private StandAloneGraphDecoratorBase _LeftMSGRegionGraphDecorator = null;
        private StandAloneGraphDecoratorBase _RightMSGRegionGraphDecorator = null;

        private StandAloneGraphDecoratorBase _LeftDirectionalIndicatorGraphDecorator = null;
        private StandAloneGraphDecoratorBase _RightDirectionalIndicatorGraphDecorator = null;

        private StandAloneGraphDecoratorBase _LeftChannelKneepointsGraphDecorator = null;
        private StandAloneGraphDecoratorBase _RightChannelKneepointsGraphDecorator = null;

        /// <summary>
        /// These two are never added to a parent decorator; ResyncDecorators decorates them
        /// directly in both views, and they read the controller's graphing data instead of the
        /// max-stable-gain providers.
        /// </summary>
        private GraphDecoratorBase _LeftCurrentSettingStringDecorator = null;
        private GraphDecoratorBase _RightCurrentSettingStringDecorator = null;


       // Watermark decorator

        private StandAloneGraphDecoratorBase _LeftMSGWatermarkStandAloneDecorator;
        /// <summary>
        /// Watermark decorators also receive the side context's initialize condition when they are
        /// created.
        /// </summary>
        private StandAloneGraphDecoratorBase _RightMSGWatermarkStandAloneDecorator;


        #endregion 
        #endregion
        #region Events
        /// <summary>
        /// Raised by the radio handler only when the requested view was actually applied, not when
        /// it was refused and rolled back.
        /// </summary>
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _ViewChanged;
        /// <summary>
        /// This event is fired when the view changed.
        /// </summary>
        [WeakEventAttribute("_ViewChanged")]
        public event EventHandler ViewChanged
        {
            // Subscriptions go through WeakMulticastDelegate.Add on the backing field; the raising
            // code checks that field for null before invoking it.
            add { WeakMulticastDelegate<EventHandler>.Add(ref _ViewChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _ViewChanged, value); }
        }

        /// <summary>
        /// Raised from Close_Click after the main graph decorator has been undecorated.
        /// </summary>
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _CloseButtonClicked;
        /// <summary>
        /// This event is fired when the close button is clicked
        /// </summary>
        [WeakEventAttribute("_CloseButtonClicked")]
        public event EventHandler CloseButtonClicked
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _CloseButtonClicked, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _CloseButtonClicked, value); }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Constructor
        /// </summary>
        public ActiveFeedbackInterceptFormDirector(ShellFormView form) : base (form)
        {
            // Has to come first: the lazy side decorator properties used just below build their
            // decorators on LeftGraph and RightGraph, which read from this object and would be
            // null without it.
            _MainMaxStableGainGraphDecorator = new MainMaxStableGainGraphDecorator(this);
            // Each AddDecorator call below also creates the child decorator through its lazy
            // property, so every overlay for both sides exists once the constructor has finished.
            Logger.LogDebugEntry("ActiveFeedbackInterceptFormDirector - Do Graph Decoration Setup");

            // Register direct child-decorators before ancestors - Order of UnDecorate/UnRegister is undefined
            RightGraphDecorator.AddDecorator(RightResponseCurveGraphDecorator);
            // All seven overlays go under the right parent decorator, so decorating or
            // undecorating that parent reaches every right-graph overlay together.
            RightGraphDecorator.AddDecorator(RightFOGCurveGraphDecorator);
            RightGraphDecorator.AddDecorator(RightFeedbackRegionGraphDecorator);
            RightGraphDecorator.AddDecorator(RightMSGRegionGraphDecorator);
            RightGraphDecorator.AddDecorator(RightDirectionalIndicatorGraphDecorator);
            RightGraphDecorator.AddDecorator(RightChannelKneepointsGraphDecorator);
            RightGraphDecorator.AddDecorator(RightMSGWatermarkStandAloneDecorator);

            // Register direct child-decorators before ancestors - Order of UnDecorate/UnRegister is undefined
            LeftGraphDecorator.AddDecorator(LeftResponseCurveGraphDecorator);
            // The left side mirrors the right, with the same seven overlays under the left parent
            // decorator.
            LeftGraphDecorator.AddDecorator(LeftFOGCurveGraphDecorator);
            LeftGraphDecorator.AddDecorator(LeftFeedbackRegionGraphDecorator);
            LeftGraphDecorator.AddDecorator(LeftMSGRegionGraphDecorator);
            LeftGraphDecorator.AddDecorator(LeftDirectionalIndicatorGraphDecorator);
            LeftGraphDecorator.AddDecorator(LeftChannelKneepointsGraphDecorator);
            LeftGraphDecorator.AddDecorator(LeftMSGWatermarkStandAloneDecorator);

            Logger.LogDebugEntry("ActiveFeedbackInterceptFormDirector - End Graph Decorator Setup");

            // Anchors the panel while the canvas is laid out; it is docked to fill further down,
            // after the canvas has been built.
            MainControlPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            // The canvas margins must be set before CreateActiveFeedbackInterceptControls, because
            // the main panel's padding is computed from them. For example, a back-button image 40
            // pixels high gives a top margin of 40 / 2 + 1 = 21.
            this.FittingCanvasControl.TopControlMargin = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.FittingFeatureBackButton, ButtonImageType.Active).Height / 2 + 1;
            this.FittingCanvasControl.LeftControlMargin = 12;
            this.FittingCanvasControl.RightControlMargin = 12;
            this.FittingCanvasControl.BottomControlMargin = 12;
            // Layout of the canvas is suspended while its font, colour and children are set up,
            // and is resumed only after the graph decoration.
            FittingCanvasControl.SuspendLayout();

            FittingCanvasControl.Font = FontTheme.GetFont(ThemeFont.Main);
            FittingCanvasControl.ForeColor = ColorTheme.GetColor(ThemeColor.AFICanvasPanelForeColor);

            // Set up the controls for this form
            CreateActiveFeedbackInterceptControls();
            this.FittingCanvasControl.Controls.Add(MainTableLayoutPanel);

            // The graph row is collapsed to its content and the graph panel hidden, so
            // PreferredSize on the next line measures only the compact initialization view.
            MainTableLayoutPanel.RowStyles[MaxStableGainGraphRow].SizeType = SizeType.AutoSize;
            MaxStableGainTableLayoutPanel.Visible = false;
         
            // This replaces the 920-pixel minimum width set in
            // CreateActiveFeedbackInterceptControls with the measured preferred size of the
            // initialization view.
            MainTableLayoutPanel.MinimumSize = MainTableLayoutPanel.PreferredSize;

            // The maximum keeps the same width and adds 347 pixels of height for the graph row;
            // for example, a 920 x 160 minimum gives a 920 x 507 maximum.
            MainTableLayoutPanel.MaximumSize = new Size(MainTableLayoutPanel.MinimumSize.Width, MainTableLayoutPanel.MinimumSize.Height + 347);

            // Checked is set before the handler is attached, so this start-up selection neither
            // shows a message box nor raises ViewChanged.
            radioInitializationView.Checked = true;
            radioInitializationView.CheckedChanged += this.radioInitializationView_CheckedChanged;
            // Puts the row sizing and visibility into the initialization-view state; its return
            // value is ignored here because that branch always returns true.
            EnableAppropriateTableRowsBasedOnViewMode();
            // A checkbox change only re-runs ResyncDecorators; it does not change the layout.
            chkDisplayResponseGainCurves.CheckedChanged += new EventHandler(chkDisplayResponseGainCurves_CheckedChanged);

            MainControlPanel.Dock = DockStyle.Fill;
            MainControlPanel.Controls.Add(this.FittingCanvasControl);
            
            Logger.LogDebugEntry("ActiveFeedbackInterceptFormDirector - Begin Graph Decoration");
            // Only the main graph decorator is decorated here; the per-side parent decorators are
            // decorated later by ResyncDecorators, and only while the available-gain view is
            // checked.
            _MainMaxStableGainGraphDecorator.Decorate();

            Logger.LogDebugEntry("ActiveFeedbackInterceptFormDirector - End Graph Decoration");

            // Passing true makes the canvas lay out its children straight away, before
            // ResyncDecorators runs.
            FittingCanvasControl.ResumeLayout(true);

            Logger.LogDebugEntry("ActiveFeedbackInterceptFormDirector - Begin ResyncDecorators");
            // Always decorates the current-setting strings; the graph overlays are skipped here
            // because the initialization view is checked at this point.
            ResyncDecorators();
            Logger.LogDebugEntry("ActiveFeedbackInterceptFormDirector - End ResyncDecorators");

        }

        /// <summary>
        /// Lets the host size the canvas for the current view: the compact minimum for the
        /// initialization view, and the taller maximum when the available-gain view is selected.
        /// </summary>
        public Size OptimalInitialCanvasSize
        {
            get
            {
                if (radioInitializationView.Checked)
                {
                    return MainTableLayoutPanel.MinimumSize;

                }
                return MainTableLayoutPanel.MaximumSize;
            }
        }

        /// <summary>
        /// Right fitting window
        /// </summary>
        public GraphControl RightGraph
        {
            // Returns null when the main graph decorator is missing; in practice it is set at the
            // top of the constructor.
            get
            {
                if (_MainMaxStableGainGraphDecorator != null)
                {
                    return _MainMaxStableGainGraphDecorator.RightGraph;
                }
                return null;
            }
        }

        /// <summary>
        /// Left fitting window
        /// </summary>
        public GraphControl LeftGraph
        {
            get
            {
                if (_MainMaxStableGainGraphDecorator != null)
                {
                    return _MainMaxStableGainGraphDecorator.LeftGraph;
                }
                return null;
            }
        }

        public TextWithEarIconIndicatorControl AFIInitializedIndicatorControl
        {
            get { return _AFIInitializedIndicatorControl; }
        }

        /// <summary>
        /// Fetched again from State on every access rather than cached, so it follows whatever
        /// instrument the fitting data manager returns at that moment.
        /// </summary>
        private MaxStableGainDataProvider LeftMSGDataProvider
        {
            get { return State.FittingDataManager.GetInstrument(Side.Left).MaxStableGainDataProvider; }
        }

        private MaxStableGainDataProvider RightMSGDataProvider
        {
            get { return State.FittingDataManager.GetInstrument(Side.Right).MaxStableGainDataProvider; }
        }

        /// <summary>
        /// Applies the checked view to the layout and returns false only when the available-gain
        /// view was requested but neither side has max-stable-gain curves, in which case the
        /// selection is rolled back.
        /// </summary>
        private bool EnableAppropriateTableRowsBasedOnViewMode()
        {
            if (radioInitializationView.Checked == true)
            {
                // Initialization view: the graph row shrinks to its hidden content, which matches
                // the compact size used for MinimumSize.
                MainTableLayoutPanel.RowStyles[MaxStableGainGraphRow].SizeType = SizeType.AutoSize;
                MaxStableGainTableLayoutPanel.Visible = false;
                chkDisplayResponseGainCurves.Visible = false;
            }
            else
            {
                // Both sides must lack curves to refuse the view; one side with curves is enough
                // to open it, and the empty side simply has its decorators disabled.
                if (AreMSGCurvesAvailable(Side.Right) == false && AreMSGCurvesAvailable(Side.Left) == false)
                {
                    SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.AFIAdvanceViewMessage), UITranslator.GetString(InspireStringKeys.AFIAdvanceViewTitle), MessageBoxButtons.OK, CustomMessageBoxIcon.Information, "", null, false);
                    // The handler is detached while Checked is reset, so rolling back does not
                    // re-enter this method or raise ViewChanged; it is re-attached at once so
                    // later clicks are still handled.
                    radioInitializationView.CheckedChanged -= this.radioInitializationView_CheckedChanged;
                    radioInitializationView.Checked = true;
                    radioInitializationView.CheckedChanged += this.radioInitializationView_CheckedChanged;
                    return false;
                }
                else
                {
                    
                    // Percent sizing at 100 gives the graph row all the height the other
                    // auto-sized rows leave over, up to the 347 extra pixels allowed by
                    // MaximumSize.
                    MainTableLayoutPanel.RowStyles[MaxStableGainGraphRow].SizeType = SizeType.Percent;
                    MainTableLayoutPanel.RowStyles[MaxStableGainGraphRow].Height = 100;
                    MaxStableGainTableLayoutPanel.Visible = true;
                    chkDisplayResponseGainCurves.Visible = true;
                    // Re-run now that the available-gain view is checked, so both side parents are
                    // decorated onto the graphs that have just become visible.
                    ResyncDecorators();
                }
            }
            return true;            
        }
        #endregion

        #region Public Methods

        #region Graph Decoration Methods
        /// <summary>
        /// A side parent is enabled only when that side is in focus (itself or binaural) and it has
        /// curves. For example, with the current side Left and curves on both sides, the right
        /// parent is disabled and the left enabled. The main decorator's flags depend only on curve
        /// availability.
        /// </summary>
        void RefreshDecoratorEnabledSides()
        {
            if (_RightGraphDecorator != null)
            {
                _RightGraphDecorator.Enabled = (((State.CurrentSide == Side.Binaural) || (State.CurrentSide == Side.Right))
                                                && AreMSGCurvesAvailable(Side.Right));
            }

            if (_LeftGraphDecorator != null)
            {
                _LeftGraphDecorator.Enabled = (((State.CurrentSide == Side.Binaural) || (State.CurrentSide == Side.Left))
                                                && AreMSGCurvesAvailable(Side.Left));
            }

            _MainMaxStableGainGraphDecorator.RightDecoratorsEnabled = AreMSGCurvesAvailable(Side.Right);
            _MainMaxStableGainGraphDecorator.LeftDecoratorsEnabled = AreMSGCurvesAvailable(Side.Left);

            // The executor decides which side the current selection maps to; Begin stays disabled
            // when it answers Side.None.
            btnBegin.Enabled = ActiveFeedbackInterceptManager.DetermineValidSideForFeature(State.CurrentSide) != Side.None;
            RefreshReduceFeedbackButtonEnabledStatus();
        }
        #endregion
        
        #endregion
        /// <summary>
        /// The available-gain radio is enabled only after some side has initialized successfully.
        /// </summary>
        private void UpdateAdvancedViewAndAvailability()
        {
            bool advancedViewEnabledStatusShouldBeEnabled = (_AFIInitializedStatus.InitializedSucceededSide != Side.None);

            // The enabled state is written only when it changes, so Checked is not reset on calls
            // that change nothing.
            if (radioAvailableGainView.Enabled != advancedViewEnabledStatusShouldBeEnabled)
            {
                radioAvailableGainView.Enabled = advancedViewEnabledStatusShouldBeEnabled;
                if (advancedViewEnabledStatusShouldBeEnabled == false)
                {
                    // Forcing the initialization view fires radioInitializationView's handler when
                    // it is not already checked, which collapses the graph row and raises
                    // ViewChanged.
                    radioInitializationView.Checked = true;
                }
            }

            // Runs on every call, even when the radio state did not change, so Begin and the
            // reduce-feedback button always reflect current data.
            RefreshDecoratorEnabledSides();
        }

        /// <summary>
        /// Any side other than Left, Binaural and None included, is answered by the right provider;
        /// callers here pass only Left or Right.
        /// </summary>
        private bool AreMSGCurvesAvailable(Side side)
        {
            return (side == Side.Left) ? LeftMSGDataProvider.AreMSGCurvesAvailable : RightMSGDataProvider.AreMSGCurvesAvailable;
        }

        /// <summary>
        /// A missing band list and an empty band list both count as no feedback regions.
        /// </summary>
        private bool AreFeedbackRegionsAvailable(Side side)
        {
            MaxStableGainDataProvider dataProvider = (side == Side.Left) ? LeftMSGDataProvider : RightMSGDataProvider;
            if ((dataProvider.BandsWithPotentialFeedback != null) && (dataProvider.BandsWithPotentialFeedback.Count > 0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The button needs an enabled memory and at least one feedback band on a side in focus.
        /// For example, with the side Binaural, the memory enabled, two right bands and a null left
        /// list, the result is true. Any side other than Binaural, Left or Right turns it off.
        /// </summary>
        private void RefreshReduceFeedbackButtonEnabledStatus()
        {
            bool newEnabledStatus = State.IsCurrentMemoryEnabled;

            switch (State.CurrentSide)
            {
                case Side.Binaural:
                    newEnabledStatus &= (AreFeedbackRegionsAvailable(Side.Right) || AreFeedbackRegionsAvailable(Side.Left));
                    break;
                case Side.Left:
                    newEnabledStatus &= AreFeedbackRegionsAvailable(Side.Left);
                    break;
                case Side.Right:
                    newEnabledStatus &= AreFeedbackRegionsAvailable(Side.Right);
                    break;
                default:
                    newEnabledStatus = false;
                    break;
            }

            btnReduceFeedback.Enabled = newEnabledStatus;
        }
        #region Create WinForms Controls
        /// <summary>
        /// Builds the whole control tree, but does not add the root to the canvas; the constructor
        /// does that once this method returns.
        /// </summary>
        private void CreateActiveFeedbackInterceptControls()
        {
            MainTableLayoutPanel = new DoubleBufferedTableLayoutPanel();
            TopRowTableLayoutPanel = new DoubleBufferedTableLayoutPanel();
            lblDescription = new AntiAliasLabel();
            ButtonsAndRadiosTableLayoutPanel = new DoubleBufferedTableLayoutPanel();
            ButtonsTableLayoutPanel = new DoubleBufferedTableLayoutPanel();
            btnCancel = new RoundButton();
            btnClose = new RoundButton();
            btnBegin = new RoundButton();
            ViewRadiosTableLayoutPanel = new DoubleBufferedTableLayoutPanel();
            radioAvailableGainView = new AntiAliasRadioButton();
            radioInitializationView = new AntiAliasRadioButton();
            pictureBoxWaitAnimation = new PictureBox();
            BottomRowTableLayoutPanel = new DoubleBufferedTableLayoutPanel();
            _AFIInitializedIndicatorControl = new TextWithEarIconIndicatorControl();
            MaxStableGainTableLayoutPanel = new DoubleBufferedTableLayoutPanel();
            btnReduceFeedback = new GraphicButton();
            chkDisplayResponseGainCurves = new AntiAliasCheckBox();

            // Layout is suspended on every container while children and styles are added, and
            // resumed at the end of the method.
            MainTableLayoutPanel.SuspendLayout();
            TopRowTableLayoutPanel.SuspendLayout();
            ButtonsAndRadiosTableLayoutPanel.SuspendLayout();
            ButtonsTableLayoutPanel.SuspendLayout();
            ViewRadiosTableLayoutPanel.SuspendLayout();
            BottomRowTableLayoutPanel.SuspendLayout();
            _AFIInitializedIndicatorControl.SuspendLayout();
            MaxStableGainTableLayoutPanel.SuspendLayout();

            // MainTableLayoutPanel
            MainTableLayoutPanel.ColumnCount = 1;
            // Three rows: auto-sized top row, a 100-percent graph row (index 1, which
            // MaxStableGainGraphRow refers to) and an auto-sized bottom row.
            MainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            MainTableLayoutPanel.Controls.Add(TopRowTableLayoutPanel, 0, 0);
            MainTableLayoutPanel.Controls.Add(MaxStableGainTableLayoutPanel, 0, 1);
            MainTableLayoutPanel.Controls.Add(BottomRowTableLayoutPanel, 0, 2);
            MainTableLayoutPanel.Dock = DockStyle.Fill;
            MainTableLayoutPanel.Location = new Point(0, 0);
            MainTableLayoutPanel.Name = "MainTableLayoutPanel";
            MainTableLayoutPanel.RowCount = 3;
            MainTableLayoutPanel.RowStyles.Add(new RowStyle());
            MainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            MainTableLayoutPanel.RowStyles.Add(new RowStyle());
            // A provisional minimum only; the constructor overwrites MinimumSize with the measured
            // preferred size.
            MainTableLayoutPanel.MinimumSize = new Size(920, 0);
            MainTableLayoutPanel.Size = new Size(872, 453);
            MainTableLayoutPanel.TabIndex = 0;
            // Padding comes from the canvas margins set before this call. With margins of 12 left,
            // 12 right, 12 bottom and 21 top, the padding is 17 left, 47 top, 22 right and 12
            // bottom.
            MainTableLayoutPanel.Padding = new Padding(this.FittingCanvasControl.LeftControlMargin + 5, 2 * this.FittingCanvasControl.TopControlMargin + 5,
                                                       this.FittingCanvasControl.RightControlMargin + 10, this.FittingCanvasControl.BottomControlMargin);
            // TopRowTableLayoutPanel
            TopRowTableLayoutPanel.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            TopRowTableLayoutPanel.AutoSize = true;
            TopRowTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Two 50-percent columns around an auto-sized middle column keep the spinner centred
            // between the description on the left and the buttons and radios on the right.
            TopRowTableLayoutPanel.ColumnCount = 3;
            TopRowTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            TopRowTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            TopRowTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            TopRowTableLayoutPanel.Controls.Add(lblDescription, 0, 0);
            TopRowTableLayoutPanel.Controls.Add(ButtonsAndRadiosTableLayoutPanel, 2, 0);
            TopRowTableLayoutPanel.Controls.Add(pictureBoxWaitAnimation, 1, 0);
            TopRowTableLayoutPanel.Location = new Point(3, 3);
            TopRowTableLayoutPanel.Name = "TopRowTableLayoutPanel";
            TopRowTableLayoutPanel.RowCount = 1;
            TopRowTableLayoutPanel.RowStyles.Add(new RowStyle());
            TopRowTableLayoutPanel.Margin = new Padding(0);
            TopRowTableLayoutPanel.Size = new Size(866, 118);
            TopRowTableLayoutPanel.TabIndex = 0;
            // lblDescription
            lblDescription.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            lblDescription.Location = new Point(3, 0);
            // The label keeps at least 300 x 80 pixels so longer progress text has room before the
            // row grows.
            lblDescription.MinimumSize = new Size(300, 80);
            lblDescription.Name = "lblDescription";
            lblDescription.Size = lblDescription.MinimumSize;
            lblDescription.TabIndex = 1;
            lblDescription.Text = UITranslator.GetString(InspireStringKeys.AFIIntroduction);
            // ButtonsAndRadiosTableLayoutPanel
            ButtonsAndRadiosTableLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ButtonsAndRadiosTableLayoutPanel.AutoSize = true;
            ButtonsAndRadiosTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ButtonsAndRadiosTableLayoutPanel.ColumnCount = 1;
            ButtonsAndRadiosTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            ButtonsAndRadiosTableLayoutPanel.Controls.Add(ButtonsTableLayoutPanel, 0, 0);
            ButtonsAndRadiosTableLayoutPanel.Controls.Add(ViewRadiosTableLayoutPanel, 0, 1);
            ButtonsAndRadiosTableLayoutPanel.Location = new Point(617, 0);
            ButtonsAndRadiosTableLayoutPanel.Margin = new Padding(0);
            ButtonsAndRadiosTableLayoutPanel.Name = "ButtonsAndRadiosTableLayoutPanel";
            ButtonsAndRadiosTableLayoutPanel.RowCount = 2;
            ButtonsAndRadiosTableLayoutPanel.RowStyles.Add(new RowStyle());
            ButtonsAndRadiosTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            ButtonsAndRadiosTableLayoutPanel.Size = new Size(249, 80);
            ButtonsAndRadiosTableLayoutPanel.TabIndex = 2;
            // ButtonsTableLayoutPanel
            ButtonsTableLayoutPanel.Anchor = AnchorStyles.Right;
            ButtonsTableLayoutPanel.AutoSize = true;
            ButtonsTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Begin, Cancel and Close go in columns 0, 1 and 2; the Location values set on the
            // buttons are replaced by the table's own placement.
            ButtonsTableLayoutPanel.ColumnCount = 3;
            ButtonsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            ButtonsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            ButtonsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            ButtonsTableLayoutPanel.Controls.Add(btnBegin, 0, 0);
            ButtonsTableLayoutPanel.Controls.Add(btnCancel, 1, 0);
            ButtonsTableLayoutPanel.Controls.Add(btnClose, 2, 0);
            ButtonsTableLayoutPanel.Location = new Point(3, 0);
            ButtonsTableLayoutPanel.Margin = new Padding(3, 0, 3, 0);
            ButtonsTableLayoutPanel.Name = "ButtonsTableLayoutPanel";
            ButtonsTableLayoutPanel.RowCount = 1;
            ButtonsTableLayoutPanel.RowStyles.Add(new RowStyle());
            ButtonsTableLayoutPanel.Size = new Size(243, 29);
            ButtonsTableLayoutPanel.TabIndex = 0;
            // btnCancel
            btnCancel.Location = new Point(165, 3);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 2;
            btnCancel.Text = UITranslator.GetString(InspireStringKeys.GlobalCancel);
            ThemeManager.Instance.ApplyTheme(btnCancel, RoundButtonTheme.Custom0ControlPanelButton);
            btnCancel.Click += new EventHandler(Cancel_Click);
            // Starts hidden; BeginAFIInitialization swaps it in for Begin, and the completion
            // handler swaps it back.
            btnCancel.Visible = false;
            btnCancel.UseVisualStyleBackColor = true;
            // btnClose
            btnClose.Location = new Point(84, 3);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.TabIndex = 1;
            btnClose.Text = UITranslator.GetString(InspireStringKeys.GlobalClose);
            ThemeManager.Instance.ApplyTheme(btnClose, RoundButtonTheme.Custom0ControlPanelButton);
            btnClose.Click += new EventHandler(Close_Click);
            btnClose.UseVisualStyleBackColor = true;
            // btnBegin
            btnBegin.Location = new Point(3, 3);
            btnBegin.Name = "btnBegin";
            btnBegin.Size = new Size(75, 23);
            btnBegin.TabIndex = 0;
            btnBegin.Text = UITranslator.GetString(InspireStringKeys.GlobalBegin);
            ThemeManager.Instance.ApplyTheme(btnBegin, RoundButtonTheme.Custom0ControlPanelButton);
            btnBegin.Click += new EventHandler(Begin_Click);
            btnBegin.UseVisualStyleBackColor = true;
            // ViewRadiosTableLayoutPanel
            ViewRadiosTableLayoutPanel.Anchor = AnchorStyles.None;
            ViewRadiosTableLayoutPanel.AutoSize = true;
            ViewRadiosTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ViewRadiosTableLayoutPanel.ColumnCount = 1;
            ViewRadiosTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            ViewRadiosTableLayoutPanel.Controls.Add(radioInitializationView, 0, 0);
            ViewRadiosTableLayoutPanel.Controls.Add(radioAvailableGainView, 0, 1);
            ViewRadiosTableLayoutPanel.Location = new Point(62, 29);
            ViewRadiosTableLayoutPanel.Margin = new Padding(0);
            ViewRadiosTableLayoutPanel.Name = "ViewRadiosTableLayoutPanel";
            ViewRadiosTableLayoutPanel.Padding = new Padding(0, 5, 0, 0);
            ViewRadiosTableLayoutPanel.RowCount = 2;
            ViewRadiosTableLayoutPanel.RowStyles.Add(new RowStyle());
            ViewRadiosTableLayoutPanel.RowStyles.Add(new RowStyle());
            ViewRadiosTableLayoutPanel.Size = new Size(125, 51);
            ViewRadiosTableLayoutPanel.TabIndex = 1;
            // radioAvailableGainView
            radioAvailableGainView.AutoSize = true;
            radioAvailableGainView.Location = new Point(3, 31);
            radioAvailableGainView.Name = "radioAvailableGainView";
            radioAvailableGainView.Size = new Size(119, 17);
            radioAvailableGainView.TabIndex = 1;
            radioAvailableGainView.TabStop = true;
            radioAvailableGainView.Text = UITranslator.GetString(InspireStringKeys.AFIAdvanceViewTab);
            radioAvailableGainView.UseVisualStyleBackColor = true;
            radioAvailableGainView.Margin = new Padding(0);
            // radioInitializationView
            radioInitializationView.AutoSize = true;
            radioInitializationView.Location = new Point(3, 8);
            radioInitializationView.Name = "radioInitializationView";
            radioInitializationView.Size = new Size(105, 17);
            radioInitializationView.TabIndex = 0;
            radioInitializationView.TabStop = true;
            radioInitializationView.Text = UITranslator.GetString(InspireStringKeys.AFIInitializeViewTab);
            radioInitializationView.UseVisualStyleBackColor = true;
            radioInitializationView.Margin = new Padding(0);
            // The heights are measured with the same theme font the canvas uses, on a Graphics
            // object from the main panel; Convert.ToInt32 rounds the float height, so for example
            // 15.6 becomes 16.
            using (var graphics = MainTableLayoutPanel.CreateGraphics())
            {
                // getting the preferred height for the radio buttons.
                // MaximumSize is a workaround to make the radio anti aliased which is broken if the AutoSize = true (N/A here) or the Height is resized programmaticaly.
                radioInitializationView.MaximumSize = new Size(int.MaxValue, Convert.ToInt32(graphics.MeasureString(radioInitializationView.Text, FontTheme.GetFont(ThemeFont.Main)).Height));
                // The width is left unlimited, so only the height is capped.
                radioAvailableGainView.MaximumSize = new Size(int.MaxValue, Convert.ToInt32(graphics.MeasureString(radioAvailableGainView.Text, FontTheme.GetFont(ThemeFont.Main)).Height));
            }

            // pictureBoxWaitAnimation
            pictureBoxWaitAnimation.Anchor = AnchorStyles.Top;
            // The animation image is themed and the box auto-sizes to it; it stays hidden until a
            // run begins.
            Image image = ThemeManager.Instance.GetThemeImage(ThemeImage.CIC2ReceivedRotatingAnimation);
            pictureBoxWaitAnimation.Image = image;
            pictureBoxWaitAnimation.Name = "pictureBoxWaitAnimation";
            pictureBoxWaitAnimation.TabIndex = 0;
            pictureBoxWaitAnimation.TabStop = false;
            pictureBoxWaitAnimation.BackColor = Color.Transparent;
            pictureBoxWaitAnimation.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBoxWaitAnimation.Visible = false;
            // _AFIInitializedIndicatorControl
            _AFIInitializedIndicatorControl.Font = FontTheme.GetFont(ThemeFont.Main);
            _AFIInitializedIndicatorControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _AFIInitializedIndicatorControl.Margin = new Padding(0, 0, 5, 10);
            _AFIInitializedIndicatorControl.TabIndex = 1;
            
            // BottomRowTableLayoutPanel
            BottomRowTableLayoutPanel.AutoSize = true;
            BottomRowTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // A 25/50/25 split centres the checkbox and puts the initialized indicator at the
            // right, anchored to the bottom-right corner of its cell.
            BottomRowTableLayoutPanel.ColumnCount = 3;
            BottomRowTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            BottomRowTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            BottomRowTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            BottomRowTableLayoutPanel.Controls.Add(chkDisplayResponseGainCurves, 1, 0);
            BottomRowTableLayoutPanel.Controls.Add(_AFIInitializedIndicatorControl, 2, 0);
            BottomRowTableLayoutPanel.Dock = DockStyle.Fill;
            BottomRowTableLayoutPanel.Location = new Point(0, 501);
            BottomRowTableLayoutPanel.Margin = new Padding(0);
            BottomRowTableLayoutPanel.Name = "BottomRowTableLayoutPanel";
            BottomRowTableLayoutPanel.RowCount = 1;
            BottomRowTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            BottomRowTableLayoutPanel.Size = new Size(872, 28);
            BottomRowTableLayoutPanel.TabIndex = 3;
            // MaxStableGainTableLayoutPanel 
            MaxStableGainTableLayoutPanel.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            // The right-ear graph is placed in column 0 and the left-ear graph in column 2, with
            // the reduce-feedback button in the auto-sized column between them.
            MaxStableGainTableLayoutPanel.ColumnCount = 3;
            MaxStableGainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            MaxStableGainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            MaxStableGainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            // LeftGraph and RightGraph come from the main graph decorator, which the constructor
            // creates before calling this method.
            MaxStableGainTableLayoutPanel.Controls.Add(LeftGraph, 2, 0);
            MaxStableGainTableLayoutPanel.Controls.Add(btnReduceFeedback, 1, 0);
            MaxStableGainTableLayoutPanel.Controls.Add(RightGraph, 0, 0);
            MaxStableGainTableLayoutPanel.Location = new Point(3, 127);
            MaxStableGainTableLayoutPanel.Name = "MaxStableGainTableLayoutPanel";
            MaxStableGainTableLayoutPanel.RowCount = 1;
            MaxStableGainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            MaxStableGainTableLayoutPanel.Margin = new Padding(0);
            MaxStableGainTableLayoutPanel.Size = new Size(866, 295);
            MaxStableGainTableLayoutPanel.TabIndex = 2;
            // btnReduceFeedback
            btnReduceFeedback.Anchor = AnchorStyles.Top;
            btnReduceFeedback.Name = "btnReduceFeedback";
            // The 50-pixel top margin pushes the button down from the top of the graph row between
            // the two graphs.
            btnReduceFeedback.Margin = new Padding(0, 50, 0, 0);
            btnReduceFeedback.TabIndex = 5;
            btnReduceFeedback.TabStop = true;
            ToolTip.SetToolTip(btnReduceFeedback, UITranslator.GetString(InspireStringKeys.AFIonGraphToolTip));
            ThemeManager.Instance.ApplyTheme(btnReduceFeedback, ButtonTheme.ActiveFeedbackInterceptReduceFeedbackButton);
            // Its enabled state is managed only by RefreshReduceFeedbackButtonEnabledStatus.
            btnReduceFeedback.Click += new EventHandler(ReduceFeedback_Click);
            // chkDisplayResponseGainCurves
            chkDisplayResponseGainCurves.Anchor = AnchorStyles.None;
            chkDisplayResponseGainCurves.AutoSize = true;
            chkDisplayResponseGainCurves.Location = new Point(314, 3);
            chkDisplayResponseGainCurves.Margin = new Padding(30, 0, 0, 0);
            chkDisplayResponseGainCurves.Name = "chkDisplayResponseGainCurves";
            chkDisplayResponseGainCurves.Size = new Size(244, 22);
            chkDisplayResponseGainCurves.TabIndex = 1;
            // Stays unchecked at creation, so the first ResyncDecorators call removes the
            // response-curve overlays.
            chkDisplayResponseGainCurves.Text = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.AFIDisplayResponseGainCurves);
            chkDisplayResponseGainCurves.UseVisualStyleBackColor = true;
            chkDisplayResponseGainCurves.Font = FontTheme.GetFont(ThemeFont.Main);

            // MainTableLayoutPanel
            MainTableLayoutPanel.ResumeLayout(false);
            // ResumeLayout(false) followed by PerformLayout lets each container apply its layout
            // once, after all its children have been added.
            MainTableLayoutPanel.PerformLayout();
            TopRowTableLayoutPanel.ResumeLayout(false);
            TopRowTableLayoutPanel.PerformLayout();
            ButtonsAndRadiosTableLayoutPanel.ResumeLayout(false);
            ButtonsAndRadiosTableLayoutPanel.PerformLayout();
            ButtonsTableLayoutPanel.ResumeLayout(false);

            ViewRadiosTableLayoutPanel.ResumeLayout(false);
            ViewRadiosTableLayoutPanel.PerformLayout();
            BottomRowTableLayoutPanel.ResumeLayout(false);
            _AFIInitializedIndicatorControl.ResumeLayout();
            _AFIInitializedIndicatorControl.PerformLayout();
            MaxStableGainTableLayoutPanel.ResumeLayout(false);
            MaxStableGainTableLayoutPanel.PerformLayout();
        }
        #endregion

        #region Overrides

        /// <summary>
        /// The side directors, the initialized-status object and the side rules are set up only
        /// once, guarded by _Initialized; base initialization runs on every call.
        /// </summary>
        protected override void InitializeDirector()
        {
            base.InitializeDirector();

            if (!_Initialized)
            {
                // A side director is created only for a side whose context is valid, so a
                // single-instrument fitting gets only that side's director.
                if (State.LeftContext.IsValidContext)
                {
                    // Create our LeftDirector
                    LeftDirector = new ActiveFeedbackInterceptFormDirectorSideBase(this);
                }
                if (State.RightContext.IsValidContext)
                {
                    // Create our RightDirector
                    RightDirector = new ActiveFeedbackInterceptFormDirectorSideBase(this);
                }

                // The binaural director needs both contexts valid.
                if (State.LeftContext.IsValidContext && State.RightContext.IsValidContext)
                {
                    BinauralDirector = new ActiveFeedbackInterceptFormBinauralDirector(this);
                }

                // The status object is built from the sides State supports, and from then on it
                // drives whether the available-gain view is allowed.
                _AFIInitializedStatus = new AFIInitializedStatus(State.SupportedSide);

                EnforceSideRules();
                // Uses btnBegin and btnReduceFeedback, which the constructor has already created.
                RefreshDecoratorEnabledSides();
            }
            _Initialized = true;
        }

        public override void Show()
        {
            base.Show();

            // The status object is registered with the controller only if it is not registered
            // yet, so repeated Show calls do not register it twice; Hide removes it.
            if (!Controller.DoesManagedMemoryBoundEntityExist(_AFIInitializedStatus))
            {
                Controller.ManageMemoryBoundEntity(_AFIInitializedStatus);
            }

            // Runs before the event subscriptions below, so the radios and buttons are correct as
            // soon as the screen is shown.
            UpdateAdvancedViewAndAvailability();

            RefreshSideButtonsEnableState();

            // These handlers are added on every Show without a check, so Show and Hide must
            // alternate or the handlers run more than once per event.
            LeftMSGDataProvider.FeedbackRegionsChanged += MaxStableGainDataProvider_FeedbackRegionsChanged;
            RightMSGDataProvider.FeedbackRegionsChanged += MaxStableGainDataProvider_FeedbackRegionsChanged;
            _AFIInitializedStatus.InitializedSideChanged += AFIInitializedStatus_InitializedSideChanged;
        }

        /// <summary>
        /// In the expert assistant, every side button except the current side is disabled and none
        /// are enabled here; otherwise all three are enabled. For example, with Right current in
        /// the expert assistant, Binaural and Left are disabled and Right is left as it was.
        /// </summary>
        private void RefreshSideButtonsEnableState()
        {
            // determine supported sides for AFI and enable/disable left, right, and binaural sides
            if (CurrentViewManager.Instance.IsInExpertAssistant)
            {
                if (State.CurrentSide != Side.Binaural)
                    FittingCanvasControl.EnableSideButton(Side.Binaural, false);

                if (State.CurrentSide != Side.Right)
                    FittingCanvasControl.EnableSideButton(Side.Right, false);

                if (State.CurrentSide != Side.Left)
                    FittingCanvasControl.EnableSideButton(Side.Left, false);
            }
            else
            {
                FittingCanvasControl.EnableSideButton(Side.Binaural, true);

                FittingCanvasControl.EnableSideButton(Side.Right, true);

                FittingCanvasControl.EnableSideButton(Side.Left, true);
            }
        }

         
        /// <summary>
        /// Undoes Show: the side parents are undecorated if they exist, the three event handlers
        /// are removed, and the status object is released from the controller.
        /// </summary>
        public override void Hide()
        {
            base.Hide();

            // The backing field is checked rather than the property, so hiding never builds a
            // decorator just to undecorate it.
            if (_LeftGraphDecorator != null)
            {
                LeftGraphDecorator.UnDecorate(true);
            }
            if (_RightGraphDecorator != null)
            {
                RightGraphDecorator.UnDecorate(true);
            }

            LeftMSGDataProvider.FeedbackRegionsChanged -= MaxStableGainDataProvider_FeedbackRegionsChanged;
            RightMSGDataProvider.FeedbackRegionsChanged -= MaxStableGainDataProvider_FeedbackRegionsChanged;
            _AFIInitializedStatus.InitializedSideChanged -= AFIInitializedStatus_InitializedSideChanged;
            Controller.RemoveManagedMemoryBoundEntity(_AFIInitializedStatus);


        }
        /// <summary>
        /// A side change can change which parents are enabled, the Begin state and the
        /// reduce-feedback state, so all of them are refreshed after the base handling.
        /// </summary>
        protected override void State_SideChanged(object sender, EventArgs e)
        {
            base.State_SideChanged(sender, e);
            RefreshDecoratorEnabledSides();
        }

        #endregion

        #region Graph Decorators Overrides
        /// <summary>
        /// Lazily creates the right-graph parent on first use; the constructor's AddDecorator calls
        /// are the first use.
        /// </summary>
        protected StandAloneGraphDecoratorBase RightGraphDecorator
        {
            get
            {
                if (_RightGraphDecorator == null)
                {
                    _RightGraphDecorator = new StandAloneGraphDecoratorBase(RightGraph);
                }
                return _RightGraphDecorator as StandAloneGraphDecoratorBase;
            }
        }
        protected StandAloneGraphDecoratorBase LeftGraphDecorator
        {
            get
            {
                if (_LeftGraphDecorator == null)
                {
                    _LeftGraphDecorator = new StandAloneGraphDecoratorBase(LeftGraph);
                }
                return _LeftGraphDecorator as StandAloneGraphDecoratorBase;
            }
        }


         /// <summary>
         /// Built on the left graph and left data provider, with the max output curve turned off
         /// straight after creation.
         /// </summary>
         protected StandAloneGraphDecoratorBase LeftResponseCurveGraphDecorator
        {
            get
            {
                if (_LeftResponseCurveGraphDecorator == null)
                {
                    _LeftResponseCurveGraphDecorator = new ResponseCurveStandAloneDecorator(LeftGraph, LeftMSGDataProvider);
                    ((ResponseCurveStandAloneDecorator)_LeftResponseCurveGraphDecorator).IsMaxOutputCurveDisplayed = false;
                }
                return _LeftResponseCurveGraphDecorator as StandAloneGraphDecoratorBase;
            }
        }
        protected  StandAloneGraphDecoratorBase RightResponseCurveGraphDecorator
        {
            get
            {
                if (_RightResponseCurveGraphDecorator == null)
                {
                    _RightResponseCurveGraphDecorator = new ResponseCurveStandAloneDecorator(RightGraph, RightMSGDataProvider);
                    ((ResponseCurveStandAloneDecorator)_RightResponseCurveGraphDecorator).IsMaxOutputCurveDisplayed = false;
                }
                return _RightResponseCurveGraphDecorator as StandAloneGraphDecoratorBase; ;
            }
        }

         /// <summary>
         /// Lazily created on the left graph and the left max-stable-gain provider, like every left
         /// child decorator here.
         /// </summary>
         protected StandAloneGraphDecoratorBase LeftFOGCurveGraphDecorator
        {
            get
            {
                if (_LeftFOGCurveGraphDecorator == null)
                {
                    _LeftFOGCurveGraphDecorator = new FOGCurveStandAloneDecorator(LeftGraph, LeftMSGDataProvider);
                }
                return _LeftFOGCurveGraphDecorator as StandAloneGraphDecoratorBase;
            }
        }
        protected StandAloneGraphDecoratorBase RightFOGCurveGraphDecorator
        {
            get
            {
                if (_RightFOGCurveGraphDecorator == null)
                {
                    _RightFOGCurveGraphDecorator = new FOGCurveStandAloneDecorator(RightGraph, RightMSGDataProvider);
                }
                return _RightFOGCurveGraphDecorator as StandAloneGraphDecoratorBase; ;
            }
        }

         /// <summary>
         /// Same pattern: one decorator for each side, each bound to that side's graph and provider
         /// when first read.
         /// </summary>
         protected StandAloneGraphDecoratorBase LeftFeedbackRegionGraphDecorator
        {
            get
            {
                if (_LeftFeedbackRegionGraphDecorator == null)
                {
                    _LeftFeedbackRegionGraphDecorator = new FeedbackRegionStandAloneDecorator(LeftGraph, LeftMSGDataProvider);
                }
                return _LeftFeedbackRegionGraphDecorator as StandAloneGraphDecoratorBase;
            }
        }
        protected StandAloneGraphDecoratorBase RightFeedbackRegionGraphDecorator
        {
            get
            {
                if (_RightFeedbackRegionGraphDecorator == null)
                {
                    _RightFeedbackRegionGraphDecorator = new FeedbackRegionStandAloneDecorator(RightGraph, RightMSGDataProvider);
                }
                return _RightFeedbackRegionGraphDecorator as StandAloneGraphDecoratorBase; ;
            }
        }

         protected StandAloneGraphDecoratorBase LeftMSGRegionGraphDecorator
        {
            get
            {
                if (_LeftMSGRegionGraphDecorator == null)
                {
                    _LeftMSGRegionGraphDecorator = new MaxStableGainStandAloneDecorator(LeftGraph, LeftMSGDataProvider);
                }
                return _LeftMSGRegionGraphDecorator as StandAloneGraphDecoratorBase;
            }
        }
        protected StandAloneGraphDecoratorBase RightMSGRegionGraphDecorator
        {
            get
            {
                if (_RightMSGRegionGraphDecorator == null)
                {
                    _RightMSGRegionGraphDecorator = new MaxStableGainStandAloneDecorator(RightGraph, RightMSGDataProvider);
                }
                return _RightMSGRegionGraphDecorator as StandAloneGraphDecoratorBase; ;
            }
        }

        protected StandAloneGraphDecoratorBase LeftDirectionalIndicatorGraphDecorator
        {
            get
            {
                if (_LeftDirectionalIndicatorGraphDecorator == null)
                {
                    _LeftDirectionalIndicatorGraphDecorator = new DirectionalIndicatorStandAloneDecorator(LeftGraph, LeftMSGDataProvider);
                }
                return _LeftDirectionalIndicatorGraphDecorator as StandAloneGraphDecoratorBase;
            }
        }
        protected StandAloneGraphDecoratorBase RightDirectionalIndicatorGraphDecorator
        {
            get
            {
                if (_RightDirectionalIndicatorGraphDecorator == null)
                {
                    _RightDirectionalIndicatorGraphDecorator = new DirectionalIndicatorStandAloneDecorator(RightGraph, RightMSGDataProvider);
                }
                return _RightDirectionalIndicatorGraphDecorator as StandAloneGraphDecoratorBase; ;
            }
        }

        protected StandAloneGraphDecoratorBase LeftChannelKneepointsGraphDecorator
        {
            get
            {
                if (_LeftChannelKneepointsGraphDecorator == null)
                {
                    _LeftChannelKneepointsGraphDecorator = new ChannelKneepointsStandAloneDecorator(LeftGraph, LeftMSGDataProvider);
                }
                return _LeftChannelKneepointsGraphDecorator as StandAloneGraphDecoratorBase;
            }
        }
        protected StandAloneGraphDecoratorBase RightChannelKneepointsGraphDecorator
        {
            get
            {
                if (_RightChannelKneepointsGraphDecorator == null)
                {
                    _RightChannelKneepointsGraphDecorator = new ChannelKneepointsStandAloneDecorator(RightGraph, RightMSGDataProvider);
                }
                return _RightChannelKneepointsGraphDecorator as StandAloneGraphDecoratorBase; ;
            }
        }

        /// <summary>
        /// Built from the controller's left graphing data rather than the max-stable-gain provider,
        /// and never added to the left parent decorator.
        /// </summary>
        private GraphDecoratorBase LeftCurrentSettingStringDecorator
        {
            get
            {
                if (_LeftCurrentSettingStringDecorator == null)
                {
                    _LeftCurrentSettingStringDecorator = new CurrentSettingStringDecorator(Controller.LeftGraphingData, Side.Left, LeftGraph);
                }
                return _LeftCurrentSettingStringDecorator as GraphDecoratorBase;
            }
        }
        private GraphDecoratorBase RightCurrentSettingStringDecorator
        {
            get
            {
                if (_RightCurrentSettingStringDecorator == null)
                {
                    _RightCurrentSettingStringDecorator = new CurrentSettingStringDecorator(Controller.RightGraphingData, Side.Right, RightGraph);
                }
                return _RightCurrentSettingStringDecorator as GraphDecoratorBase;
            }
        }

        // Graph Watermark
        protected StandAloneGraphDecoratorBase LeftMSGWatermarkStandAloneDecorator
        {
            get
            {
                if (_LeftMSGWatermarkStandAloneDecorator == null)
                {
                    // Captures the left context's initialize condition when it is first created,
                    // which happens during the constructor's AddDecorator calls.
                    _LeftMSGWatermarkStandAloneDecorator = new MSGWatermarkStandAloneDecorator(LeftGraph, LeftMSGDataProvider, State.LeftContext.ContextInitializeCondition);
                }
                return _LeftMSGWatermarkStandAloneDecorator as StandAloneGraphDecoratorBase;
            }
        }

        protected StandAloneGraphDecoratorBase RightMSGWatermarkStandAloneDecorator
        {
            get
            {
                if (_RightMSGWatermarkStandAloneDecorator == null)
                {
                    _RightMSGWatermarkStandAloneDecorator = new MSGWatermarkStandAloneDecorator(RightGraph, RightMSGDataProvider, State.RightContext.ContextInitializeCondition);
                }
                return _RightMSGWatermarkStandAloneDecorator as StandAloneGraphDecoratorBase;
            }
        }


        #endregion

        #region Graph Decorator Methods
        /// <summary>
        /// The current-setting strings are decorated in both views, the side parents only in the
        /// available-gain view, and the response curves are removed last whenever the checkbox is
        /// clear.
        /// </summary>
        protected void ResyncDecorators()
        {
            RightCurrentSettingStringDecorator.Decorate(true);
            LeftCurrentSettingStringDecorator.Decorate(true);

            if (radioAvailableGainView.Checked)
            {
               // Passing true for both sides redraws their overlays; a parent that
               // RefreshDecoratorEnabledSides has disabled is still called here.
               RightGraphDecorator.Decorate(true);
               LeftGraphDecorator.Decorate(true);
            }

           
            // Because the response-curve decorators are children of the side parents, removing
            // them after the parent Decorate calls keeps them off the graphs while the checkbox is
            // clear.
            if (!chkDisplayResponseGainCurves.Checked)
            {
                LeftResponseCurveGraphDecorator.UnDecorate(true);
                RightResponseCurveGraphDecorator.UnDecorate(true);
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Toggling the checkbox only redraws; it does not touch the layout or raise ViewChanged.
        /// </summary>
        private void chkDisplayResponseGainCurves_CheckedChanged(object sender, EventArgs e)
        {
            ResyncDecorators();
        }


        /// <summary>
        /// Handles a change in the radioInitializationView_CheckedChanged event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioInitializationView_CheckedChanged(object sender, EventArgs e)
        {
            // The wait cursor is restored in the finally block, so an exception while switching
            // views still restores the cursor.
            InspireController.Instance.View.SetCursor(CursorType.Wait);
            // Stays false if EnableAppropriateTableRowsBasedOnViewMode throws, which keeps
            // ViewChanged from firing.
            bool result = false;
            try
            {
                result = EnableAppropriateTableRowsBasedOnViewMode();
            }
            finally
            {
                InspireController.Instance.View.RestoreCursor(CursorType.Wait);
            }
            // If we have a _ViewChanged object, fire the view changed event.
            if (result && (_ViewChanged != null))
                _ViewChanged.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handles a change in the btnBegin_Click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Begin_Click(object sender, EventArgs e)
        {
            // Throws InvalidOperationException if no fitting model is loaded.
            BeginAFIInitialization();
        }

        /// <summary>
        /// Handles a change in the btnCancel_Click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, EventArgs e)
        {
            // This only disables the button; hiding it and restoring Begin happen in the
            // completion handler.
            btnCancel.Enabled = false; // disable this button, as the progress could hit 100% before the cancellation is complete

            ActiveFeedbackInterceptManager.Cancel();
        }

        /// <summary>
        /// Handles a change in the btnClose_Click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, EventArgs e)
        {
            //if the main graph decorators are active gracefully deactivate them first
            if (_MainMaxStableGainGraphDecorator != null)
            {
                // The main decorator is undecorated before CloseButtonClicked is raised, so
                // subscribers that tear down the view find the graphs already undecorated.
                _MainMaxStableGainGraphDecorator.UnDecorate();
            }
            // If we have a _CloseButtonClicked object, fire the CloseButtonClicked event.
            if (_CloseButtonClicked != null)
                _CloseButtonClicked.Invoke(this, EventArgs.Empty);
        }

        private void ReduceFeedback_Click(object sender, EventArgs e)
        {
            // Acts on the current side, which may be Binaural; the button is enabled only when a
            // side in focus reports feedback bands.
            State.FittingDataManager.MoveFeedbackBandsBelowMSG(State.CurrentSide);
        }

        /// <summary>
        /// Shared by both side providers; either side's change refreshes the one button.
        /// </summary>
        private void MaxStableGainDataProvider_FeedbackRegionsChanged(object sender, EventArgs e)
        {
            RefreshReduceFeedbackButtonEnabledStatus();
        }

        /// <summary>
        /// Fires when the initialized side changes, for example after a run, and re-checks whether
        /// the available-gain view may be selected.
        /// </summary>
        private void AFIInitializedStatus_InitializedSideChanged(object sender, EventArgs e)
        {
            UpdateAdvancedViewAndAvailability();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Locks the UI, subscribes to the executor, then starts it. The handlers are attached
        /// before Begin so that events raised during Begin are not missed.
        /// </summary>
        private void BeginAFIInitialization()
        {
            FittingModel model = Controller.Model;

            // Checked before any UI change, so a missing model leaves the screen untouched.
            if (model == null)
            {
                throw new InvalidOperationException("Must be in fitting to perform feedback cancellation");
            }

            // Setup UI for testing
            btnBegin.Visible = false;
            // Cancel is re-enabled because its click handler disabled it during any earlier run.
            btnCancel.Enabled = true;
            btnCancel.Visible = true;
            btnClose.Enabled = false;
            pictureBoxWaitAnimation.Visible = true;
            
            // Disable pertinent UI elements
            FittingCanvasControl.EnableSideButton(Side.Binaural, false);
            FittingCanvasControl.EnableSideButton(Side.Right, false);
            FittingCanvasControl.EnableSideButton(Side.Left, false);

            MaxStableGainTableLayoutPanel.Enabled = false;
            chkDisplayResponseGainCurves.Enabled = false;
            ViewRadiosTableLayoutPanel.Enabled = false;

            ActiveFeedbackInterceptManager.FeatureCommandProgress += ActiveFeedbackInterceptManager_FeatureCommandProgress;
            ActiveFeedbackInterceptManager.FeatureCommandCompleted += ActiveFeedbackInterceptManager_FeatureCommandCompleted;
            ActiveFeedbackInterceptManager.UnexpectedExceptionEaten += ActiveFeedbackInterceptManager_UnexpectedExceptionEatenEventArgs;

            // The side comes from the model's current side, not from State.CurrentSide.
            ActiveFeedbackInterceptManager.Begin(model.CurrentSide);
        }

        /// <summary>
        /// Detaches all three handlers first, so a later run starts with exactly one subscription
        /// each, then unlocks the UI that BeginAFIInitialization locked.
        /// </summary>
        void ActiveFeedbackInterceptManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            ActiveFeedbackInterceptManager.FeatureCommandProgress -= ActiveFeedbackInterceptManager_FeatureCommandProgress;
            ActiveFeedbackInterceptManager.FeatureCommandCompleted -= ActiveFeedbackInterceptManager_FeatureCommandCompleted;
            ActiveFeedbackInterceptManager.UnexpectedExceptionEaten -= ActiveFeedbackInterceptManager_UnexpectedExceptionEatenEventArgs;

            btnCancel.Visible = false;
            btnBegin.Visible = true;
            btnClose.Enabled = true;
            pictureBoxWaitAnimation.Visible = false;

            // Restores the side buttons under the same expert-assistant rule used by Show.
            RefreshSideButtonsEnableState();

            MaxStableGainTableLayoutPanel.Enabled = true;
            chkDisplayResponseGainCurves.Enabled = true;
            ViewRadiosTableLayoutPanel.Enabled = true;

            // Only Success shows the completion text; Cancelled and every other status put the
            // introduction text back.
            switch (e.FeatureCommandCompletedStatus)
            {
                case FeatureCommandCompletedStatus.Cancelled:
                    lblDescription.Text = UITranslator.GetString(InspireStringKeys.AFIIntroduction);
                    break;
                case FeatureCommandCompletedStatus.Success:
                    lblDescription.Text = UITranslator.GetString(InspireStringKeys.AFICompletionString);
                    break;
                default:
                    lblDescription.Text = UITranslator.GetString(InspireStringKeys.AFIIntroduction);
                    break;

            }                      

            // A successful run may have changed the initialized side, so the available-gain radio,
            // Begin and the reduce-feedback buttons are re-evaluated here.
            UpdateAdvancedViewAndAvailability();
        }

        void ActiveFeedbackInterceptManager_FeatureCommandProgress(object sender, FeatureCommandProgressArgs e)
        {
            // Each progress event replaces the description text, so the label shows only the
            // latest step.
            lblDescription.Text = e.ProgressDescription;
        }

        /// <summary>
        /// Only shows a warning; the UI stays locked until the completion handler runs.
        /// </summary>
        void ActiveFeedbackInterceptManager_UnexpectedExceptionEatenEventArgs(object sender, UnexpectedExceptionEatenEventArgs e)
        {
            String messageBoxStr = UITranslator.GetString(InspireStringKeys.AFIGenericFailure);
            SimpleCustomWpfMessageBox.Show(messageBoxStr, UITranslator.GetString(InspireStringKeys.GlobalWarning), MessageBoxButtons.OK, CustomMessageBoxIcon.Warning, "", null, false);
        }
        #endregion

        #region Properties

        #region Private Properties

        /// <summary>
        /// Cached on first read from the fitting data manager; later reads return the cached
        /// executor, even if the manager would now return a different one.
        /// </summary>
        IFeatureCommandExecutor ActiveFeedbackInterceptManager
        {
            get
            {
                if (_ActiveFeedbackInterceptManager == null)
                {
                    _ActiveFeedbackInterceptManager = State.FittingDataManager.ActiveFeedbackInterceptManager;
                }
                return _ActiveFeedbackInterceptManager;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Backing field for ActiveFeedbackInterceptManager; it stays null until that property is
        /// first read.
        /// </summary>
        private IFeatureCommandExecutor _ActiveFeedbackInterceptManager;
    }
}
