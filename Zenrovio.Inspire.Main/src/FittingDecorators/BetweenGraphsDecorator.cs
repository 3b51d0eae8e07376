/*
 * Builds and manages the controls placed between the two fitting graphs. These are an expandable
 * best-fit/target-match panel with four fit buttons, a real-ear measurement button and, outside
 * the speech-mapping wizard and view-graphs dialog modes, a real-time display panel. The
 * constructor creates, themes and stacks these controls on the parent, but the panels stay hidden
 * until Decorate shows them and subscribes to fitting-state events; UnDecorate reverses that.
 * Those state events funnel into UpdateBestFitToolTips and RefreshBestFitAvailableState, which
 * derive tooltip text and button enabled state from the current side and memory. EnforceSideRules
 * re-applies visibility, availability and tooltips on demand, and Dispose drops the controller's
 * enabled-state bindings.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.RealTimeCapture;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.WPF;
using GraphicButton = Zenrovio.Shared.Controls.Widgets.GraphicButton;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
  public class BetweenGraphsDecorator : MainGraphSubDecorator
  {
    /// <summary>
    /// Single tooltip provider: every tooltip this class sets goes through it, and the same
    /// instance is handed to the real-time panel.
    /// </summary>
    private readonly PFSToolTip _ToolTip;
    /// <summary>
    /// Container that receives all three controls; its width drives the horizontal centring done in
    /// ParentControl_Layout.
    /// </summary>
    private readonly Control _ParentControl;
    /// <summary>
    /// Fixed at construction; the view-graphs dialog and speech-mapping wizard modes suppress the
    /// real-time panel and keep the real-ear button hidden whenever its visibility is recomputed.
    /// </summary>
    private readonly MainGraphDecorationMode _GraphDecorationMode;

    private BestFitTargetMatchExpandingPanel m_bestFitTargetMatchPanel;
    private GraphicButton m_realEarMeasurementButton;
    /// <summary>
    /// Null when the decoration mode excludes it, so every use below is null-checked.
    /// </summary>
    private RealTimeMidGraphPanel m_realTimeDisplayPanel;
    /// <summary>
    /// Guards Decorate and UnDecorate so the state and layout event subscriptions are never added
    /// or removed twice.
    /// </summary>
    private bool _IsDecorated;


    /// <summary>
    /// Used as Control.Name values so these controls can be identified within the parent's control
    /// collection.
    /// </summary>
    public static readonly string RealTimeDisplayPanelName = "RealTime Display Panel";
    public static readonly string RealEarMeasurementButtonName = "Real Ear Measurement Button";
    public static readonly string BestFitTargetMatchPanelName = "Best Fit / Target Match Panel";

    /// <summary>
    /// All controls are built and added to the parent immediately, but the panels are not shown and
    /// no state events are subscribed until Decorate runs.
    /// </summary>
    public BetweenGraphsDecorator(InspireFittingController fittingController, PFSToolTip toolTip,
                 Control parentControl, MainGraphDecorationMode graphDecorationMode, int top)
      : base(fittingController)
    {
      _ToolTip = toolTip;
      _ParentControl = parentControl;
      _GraphDecorationMode = graphDecorationMode;
      DoConstruction(top);
    }

    /// <summary>
    /// Stacks the controls vertically from top: the best-fit panel, then the real-ear button at the
    /// panel's Bottom, then the real-time panel at the button's Bottom. Horizontal position is left
    /// to ParentControl_Layout.
    /// </summary>
    private void DoConstruction(int top)
    {
      // Best fit panel
      m_bestFitTargetMatchPanel = new BestFitTargetMatchExpandingPanel
      {
        Name = BestFitTargetMatchPanelName,
        Top = top,
        BackColor = Color.Transparent,
        Anchor = AnchorStyles.Top | AnchorStyles.Left
      };

      // Should be rquired in all pages.  Spec says all pages use this same frame color
      m_bestFitTargetMatchPanel.MainPanel.BorderColor = ColorTheme.GetColor(ThemeColor.BorderColorPageWhite);
      m_bestFitTargetMatchPanel.MainPanel.FooterBorderColor = ColorTheme.GetColor(ThemeColor.BorderColorPageWhite);
      // Selectable is set again after each ApplyTheme on the toggle, both here and in the toggle
      // handler.
      ThemeManager.Instance.ApplyTheme(m_bestFitTargetMatchPanel.ToggleButton, ButtonTheme.DropToggle);
      m_bestFitTargetMatchPanel.ToggleButton.Selectable = true;
      ThemeManager.Instance.ApplyTheme(m_bestFitTargetMatchPanel.BestFitSingleButton, ButtonTheme.BestFit);
      ThemeManager.Instance.ApplyTheme(m_bestFitTargetMatchPanel.TargetFitAllButton, ButtonTheme.TargetFitAll);
      ThemeManager.Instance.ApplyTheme(m_bestFitTargetMatchPanel.TargetFitSingleButton, ButtonTheme.TargetFit);
      ThemeManager.Instance.ApplyTheme(m_bestFitTargetMatchPanel.BestFitAllButton, ButtonTheme.BestFitAll);
      // Runs before Decorate so the buttons carry tooltips from the start; it needs the panel's
      // buttons to exist already.
      UpdateBestFitToolTips();

      // Ties each fit button's Enabled to the controller's best-fit memory-block read state;
      // Dispose undoes exactly these four bindings.
      Controller.BindEnabledStateToBestFitMemoryBlocksRead(m_bestFitTargetMatchPanel.BestFitSingleButton);
      Controller.BindEnabledStateToBestFitMemoryBlocksRead(m_bestFitTargetMatchPanel.BestFitAllButton);
      Controller.BindEnabledStateToBestFitMemoryBlocksRead(m_bestFitTargetMatchPanel.TargetFitSingleButton);
      Controller.BindEnabledStateToBestFitMemoryBlocksRead(m_bestFitTargetMatchPanel.TargetFitAllButton);

      m_bestFitTargetMatchPanel.BestFitSingleButton.Click += BestFitSingleButton_Click;
      m_bestFitTargetMatchPanel.TargetFitAllButton.Click += TargetFitAllButton_Click;
      m_bestFitTargetMatchPanel.TargetFitSingleButton.Click += TargetFitSingleButton_Click;
      m_bestFitTargetMatchPanel.BestFitAllButton.Click += BestFitAllButton_Click;
      m_bestFitTargetMatchPanel.ToggleButton.Toggled += BestFitTargetMatchToggleButton_Toggled;
      m_bestFitTargetMatchPanel.Leave += m_bestFitTargetMatchPanel_Leave;

      // Stays hidden until Decorate or EnforceSideRules makes it visible.
      m_bestFitTargetMatchPanel.Visible = false;
      // Real Time Measurement
      m_realEarMeasurementButton = new GraphicButton { Name = RealEarMeasurementButtonName + 3, Top = m_bestFitTargetMatchPanel.Bottom };
      ThemeManager.Instance.ApplyTheme(m_realEarMeasurementButton, ButtonTheme.REMButton);

      m_realEarMeasurementButton.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      m_realEarMeasurementButton.BackColor = Color.Transparent;
      // Initial visibility depends only on full mode; UpdateRealEarMeasurementButton later applies
      // the feature, mode and view checks.
      m_realEarMeasurementButton.Visible = AppController.Instance.InspireIsInFullMode;
      
      m_realEarMeasurementButton.Click += m_realEarMeasurementButton_Click;

      SetToolTip(m_realEarMeasurementButton, UITranslator.GetString(InspireStringKeys.WindowsForms_MainForm_REMbutton_ToolTip));

      // The real-time panel is created only outside the speech-mapping wizard and view-graphs
      // dialog modes.
      if (_GraphDecorationMode != MainGraphDecorationMode.SpeechMappingWizardGraphs && _GraphDecorationMode != MainGraphDecorationMode.ViewGraphsDialog)
      {
        m_realTimeDisplayPanel = new RealTimeMidGraphPanel(State.FittingDataManager.RealTimeCaptureManager,
                                Controller.RealTimePresentationMediator, Controller.Model);
        m_realTimeDisplayPanel.Name = RealTimeDisplayPanelName;
        m_realTimeDisplayPanel.BackColor = Color.Transparent;
        m_realTimeDisplayPanel.Top = m_realEarMeasurementButton.Bottom;
        m_realTimeDisplayPanel.ToolTip = _ToolTip;
      }
      if (m_realTimeDisplayPanel != null)
      {
        _ParentControl.Controls.Add(m_realTimeDisplayPanel);
      }
      _ParentControl.Controls.Add(m_realEarMeasurementButton);
      _ParentControl.Controls.Add(m_bestFitTargetMatchPanel);

      // Each SetChildIndex to 0 moves a control to the front of the z-order, so the last one moved
      // ends on top. The resulting order from front to back is the best-fit panel, then the
      // real-time panel, then the real-ear button.
      _ParentControl.Controls.SetChildIndex(m_realEarMeasurementButton, 0);
      if (m_realTimeDisplayPanel != null)
      {
        _ParentControl.Controls.SetChildIndex(m_realTimeDisplayPanel, 0);
      }
      _ParentControl.Controls.SetChildIndex(m_bestFitTargetMatchPanel, 0);
    }

    /// <summary>
    /// Removes the four enabled-state bindings made in DoConstruction before the base class
    /// disposes.
    /// </summary>
    public override void Dispose()
    {
      Controller.UnBindEnabledStateFromBestFitMemoryBlocksRead(m_bestFitTargetMatchPanel.BestFitSingleButton);
      Controller.UnBindEnabledStateFromBestFitMemoryBlocksRead(m_bestFitTargetMatchPanel.BestFitAllButton);
      Controller.UnBindEnabledStateFromBestFitMemoryBlocksRead(m_bestFitTargetMatchPanel.TargetFitSingleButton);
      Controller.UnBindEnabledStateFromBestFitMemoryBlocksRead(m_bestFitTargetMatchPanel.TargetFitAllButton);

      base.Dispose();
    }

    private void SetToolTip(Control control, string toolTip)
    {
      _ToolTip.SetToolTip(control, toolTip);
    }

    /// <summary>
    /// Visibility needs three things: State must support either real-time measure feature, the mode
    /// must be neither of the dialog/wizard modes, and the app must be in full mode. Enabled
    /// separately needs the active view to be a fitting view that supports one of those features.
    /// For example, in full mode with RealTime2Measure supported but a non-fitting active view, the
    /// button is shown but disabled. A RECD view hides it regardless.
    /// </summary>
    private void UpdateRealEarMeasurementButton()
    {
      if (m_realEarMeasurementButton != null)
      {
        m_realEarMeasurementButton.Visible = (State.SupportsFeature(FittingFeatures.RealTimeMeasure) || State.SupportsFeature(FittingFeatures.RealTime2Measure)) &&
          _GraphDecorationMode != MainGraphDecorationMode.ViewGraphsDialog &&
          _GraphDecorationMode != MainGraphDecorationMode.SpeechMappingWizardGraphs && AppController.Instance.InspireIsInFullMode;
        var fittingView = AppController.Instance.ActiveView as IFittingView;
        m_realEarMeasurementButton.Enabled = fittingView != null && (fittingView.SupportsFeature(FittingFeatures.RealTimeMeasure) || fittingView.SupportsFeature(FittingFeatures.RealTime2Measure));

        if (fittingView != null && fittingView.ViewType == FittingViewType.RECD)
        {
          m_realEarMeasurementButton.Visible = false;
        }
      }
    }

    /// <summary>
    /// Navigates to RealEarMeasurement2 when State supports RealTime2Measure, otherwise to
    /// RealEarMeasurement.
    /// </summary>
    private void m_realEarMeasurementButton_Click(object sender, EventArgs e)
    {
      Controller.NavigateToView(State.SupportsFeature(FittingFeatures.RealTime2Measure)
          ? FittingViewType.RealEarMeasurement2
          : FittingViewType.RealEarMeasurement);
    }

    /// <summary>
    /// Builds the tooltips for the two single-memory buttons from each side's current memory
    /// environment name; the two all-memories buttons get fixed translated text. A side value other
    /// than Binaural, Left or Right leaves both single-button tooltips empty.
    /// </summary>
    private void UpdateBestFitToolTips()
        {
            var memoryTargetToolTip = string.Empty;
            var fitTargetToolTip = string.Empty;

            int leftMemIndex;
            int rightMemIndex;
            IMemory leftMemory;
            IMemory rightMemory;

            switch (State.CurrentSide)
            {
                case Side.Binaural:
                    leftMemIndex = State.FittingDataManager.GetInstrument(Side.Left).CurrentMemoryIndex;
                    rightMemIndex = State.FittingDataManager.GetInstrument(Side.Right).CurrentMemoryIndex;
                    leftMemory = State.FittingDataManager.GetInstrument(Side.Left).Instrument.GetMemory(leftMemIndex);
                    rightMemory = State.FittingDataManager.GetInstrument(Side.Right).Instrument.GetMemory(rightMemIndex);

                    // With differing environments both ears are named, right first: the prefix,
                    // the right environment name with the right-ear label in parentheses, then the
                    // left name with the left-ear label.
                    if (leftMemory.MemoryEnvironment != rightMemory.MemoryEnvironment)
                    {
                        memoryTargetToolTip = string.Format(CultureInfo.CurrentCulture, "{0} {1} ({2}), {3} ({4})",
                            UITranslator.GetString(InspireStringKeys.WindowsForms_MainForm_DisplayTargetBest_ToolTip),
                            rightMemory.CurrentEnvironmentName,
                            UITranslator.GetString(InspireStringKeys.GeneralControls_WinSystemRightEarSelectedTooltip),
                            leftMemory.CurrentEnvironmentName,
                            UITranslator.GetString(InspireStringKeys.GeneralControls_WinSystemLeftEarSelectedTooltip));

                        fitTargetToolTip = string.Format(CultureInfo.CurrentCulture, "{0} {1} ({2}), {3} ({4})",
                            UITranslator.GetString(InspireStringKeys.WindowsForms_MainForm_BestFit_ToolTip),
                            rightMemory.CurrentEnvironmentName,
                            UITranslator.GetString(InspireStringKeys.GeneralControls_WinSystemRightEarSelectedTooltip),
                            leftMemory.CurrentEnvironmentName,
                            UITranslator.GetString(InspireStringKeys.GeneralControls_WinSystemLeftEarSelectedTooltip));
                    }
                    else
                    {
                        // Both ears share one environment here, so the left memory's name stands
                        // for both.
                        memoryTargetToolTip = string.Format(CultureInfo.CurrentCulture, "{0} {1}",
                            UITranslator.GetString(InspireStringKeys.WindowsForms_MainForm_DisplayTargetBest_ToolTip),
                            leftMemory.CurrentEnvironmentName);

                        fitTargetToolTip = string.Format(CultureInfo.CurrentCulture, "{0} {1}",
                            UITranslator.GetString(InspireStringKeys.WindowsForms_MainForm_BestFit_ToolTip),
                            leftMemory.CurrentEnvironmentName);
                    }
                    break;
                case Side.Left:
                    leftMemIndex = State.FittingDataManager.GetInstrument(Side.Left).CurrentMemoryIndex;
                    leftMemory = State.FittingDataManager.GetInstrument(Side.Left).Instrument.GetMemory(leftMemIndex);
                    memoryTargetToolTip = string.Format(CultureInfo.CurrentCulture, "{0} {1}",
                        UITranslator.GetString(InspireStringKeys.WindowsForms_MainForm_DisplayTargetBest_ToolTip),
                        leftMemory.CurrentEnvironmentName);

                    fitTargetToolTip = string.Format(CultureInfo.CurrentCulture, "{0} {1}",
                        UITranslator.GetString(InspireStringKeys.WindowsForms_MainForm_BestFit_ToolTip),
                        leftMemory.CurrentEnvironmentName);
                    break;
                case Side.Right:
                    rightMemIndex = State.FittingDataManager.GetInstrument(Side.Right).CurrentMemoryIndex;
                    rightMemory = State.FittingDataManager.GetInstrument(Side.Right).Instrument.GetMemory(rightMemIndex);
                    memoryTargetToolTip = string.Format(CultureInfo.CurrentCulture, "{0} {1}",
                        UITranslator.GetString(InspireStringKeys.WindowsForms_MainForm_DisplayTargetBest_ToolTip),
                        rightMemory.CurrentEnvironmentName);

                    fitTargetToolTip = string.Format(CultureInfo.CurrentCulture, "{0} {1}",
                        UITranslator.GetString(InspireStringKeys.WindowsForms_MainForm_BestFit_ToolTip),
                        rightMemory.CurrentEnvironmentName);
                    break;
            }

            SetToolTip(m_bestFitTargetMatchPanel.TargetFitAllButton, UITranslator.GetString(InspireStringKeys.FittingView_DisplayTargetAll_Tooltip));
            SetToolTip(m_bestFitTargetMatchPanel.TargetFitSingleButton, memoryTargetToolTip);
            SetToolTip(m_bestFitTargetMatchPanel.BestFitAllButton, UITranslator.GetString(InspireStringKeys.FittingView_BestFitAll_Tooltip));
            SetToolTip(m_bestFitTargetMatchPanel.BestFitSingleButton, fitTargetToolTip);
        }

    /// <summary>
    /// Set on the first refresh; the EnabledChanged handlers are only attached from that point on.
    /// </summary>
    private bool refreshBestFitAvailableStateInitialized;
    /// <summary>
    /// Computes enabled states for all four fit buttons. The single-memory buttons need the current
    /// side to allow best fit (both sides when binaural) and the active fitting view to support
    /// BestFit. The all-memories buttons instead need BestFit support and the current memory to be
    /// enabled. Each target button copies its best-fit counterpart.
    /// </summary>
    private void RefreshBestFitAvailableState()
    {
      refreshBestFitAvailableStateInitialized = true;

      bool canBestFit = false;
      switch (State.CurrentSide)
      {
        case Side.Left: canBestFit = State.CanBestFitL; break;
        case Side.Right: canBestFit = State.CanBestFitR; break;
        case Side.Binaural: canBestFit = State.CanBestFitL && State.CanBestFitR; break;
        // Any side other than Left, Right or Binaural throws here.
        default: throw new Exception("Invalid side attempt for refreshing the Best Fit Availability State");
      }

      // Handlers are detached while Enabled is written, so these writes don't re-enter this method
      // through TargetSelectButton_EnabledChanged. They are reattached afterwards, so any later
      // outside change to Enabled re-runs these rules and restores the computed state.
      m_bestFitTargetMatchPanel.BestFitSingleButton.EnabledChanged -= TargetSelectButton_EnabledChanged;
      m_bestFitTargetMatchPanel.BestFitAllButton.EnabledChanged -= TargetSelectButton_EnabledChanged;
      m_bestFitTargetMatchPanel.TargetFitAllButton.EnabledChanged -= TargetSelectButton_EnabledChanged;
      m_bestFitTargetMatchPanel.TargetFitSingleButton.EnabledChanged -= TargetSelectButton_EnabledChanged;
      IFittingView fittingView = AppController.Instance.ActiveView as IFittingView;
      m_bestFitTargetMatchPanel.BestFitSingleButton.Enabled =
                        fittingView != null && canBestFit && fittingView.SupportsFeature(FittingFeatures.BestFit);
      m_bestFitTargetMatchPanel.TargetFitSingleButton.Enabled = m_bestFitTargetMatchPanel.BestFitSingleButton.Enabled;


      m_bestFitTargetMatchPanel.BestFitAllButton.Enabled =
                fittingView != null && fittingView.SupportsFeature(FittingFeatures.BestFit) && State.CurrentContext.IsCurrentMemoryEnabled;
      m_bestFitTargetMatchPanel.TargetFitAllButton.Enabled = m_bestFitTargetMatchPanel.BestFitAllButton.Enabled;

      m_bestFitTargetMatchPanel.BestFitSingleButton.EnabledChanged += TargetSelectButton_EnabledChanged;
      m_bestFitTargetMatchPanel.BestFitAllButton.EnabledChanged += TargetSelectButton_EnabledChanged;
      m_bestFitTargetMatchPanel.TargetFitAllButton.EnabledChanged += TargetSelectButton_EnabledChanged;
      m_bestFitTargetMatchPanel.TargetFitSingleButton.EnabledChanged += TargetSelectButton_EnabledChanged;

      // Move to front of Z order incase the buttons appear after the graph
      if (m_bestFitTargetMatchPanel != null &&
        m_bestFitTargetMatchPanel.Parent != null &&
        m_bestFitTargetMatchPanel.Parent.Equals(_ParentControl))
      {
        _ParentControl.Controls.SetChildIndex(m_bestFitTargetMatchPanel, 0);
      }
    }

    /// <summary>
    /// Shows the busy cursor during the fit gesture and restores it in finally even if the gesture
    /// throws; in that case the toggle's Active flag is left unchanged. The other three fit
    /// handlers follow the same pattern with their own mode.
    /// </summary>
    private void TargetFitAllButton_Click(object sender, EventArgs e)
    {
      InspireController.Instance.View.SetCursor(CursorType.Busy);
      try
      {
        Controller.Gesture_BestFitButtonClicked(BestFitMode.TargetFitAll);
        m_bestFitTargetMatchPanel.ToggleButton.Active = false;
      }
      finally
      {
        InspireController.Instance.View.RestoreCursor(CursorType.Busy);
      }
    }

    private void TargetFitSingleButton_Click(object sender, EventArgs e)
    {
      InspireController.Instance.View.SetCursor(CursorType.Busy);
      try
      {
        Controller.Gesture_BestFitButtonClicked(BestFitMode.TargetFitSingle);
        m_bestFitTargetMatchPanel.ToggleButton.Active = false;
      }
      finally
      {
        InspireController.Instance.View.RestoreCursor(CursorType.Busy);
      }
    }

    private void BestFitSingleButton_Click(object sender, EventArgs e)
    {
      InspireController.Instance.View.SetCursor(CursorType.Busy);
      try
      {
        Controller.Gesture_BestFitButtonClicked(BestFitMode.BestFitSingle);
        m_bestFitTargetMatchPanel.ToggleButton.Active = false;
      }
      finally
      {
        InspireController.Instance.View.RestoreCursor(CursorType.Busy);
      }
    }

    private void BestFitAllButton_Click(object sender, EventArgs e)
    {
      InspireController.Instance.View.SetCursor(CursorType.Busy);
      try
      {
        Controller.Gesture_BestFitButtonClicked(BestFitMode.BestFitAll);
        m_bestFitTargetMatchPanel.ToggleButton.Active = false;
      }
      finally
      {
        InspireController.Instance.View.RestoreCursor(CursorType.Busy);
      }
    }

    /// <summary>
    /// Flips the expanded state, then picks the active or normal drop-toggle theme from the
    /// resulting Expanded value.
    /// </summary>
    private void BestFitTargetMatchToggleButton_Toggled(object sender, EventArgs e)
    {
      m_bestFitTargetMatchPanel.SetExpanded(!m_bestFitTargetMatchPanel.Expanded, 250);
      ButtonTheme theme = m_bestFitTargetMatchPanel.Expanded ? ButtonTheme.ActiveDropToggle : ButtonTheme.DropToggle;
      ThemeManager.Instance.ApplyTheme(m_bestFitTargetMatchPanel.ToggleButton, theme);
      m_bestFitTargetMatchPanel.ToggleButton.Selectable = true;
    }

    /// <summary>
    /// Re-runs the availability rules whenever a fit button's Enabled changes outside
    /// RefreshBestFitAvailableState.
    /// </summary>
    private void TargetSelectButton_EnabledChanged(object sender, EventArgs e)
    {
      if (refreshBestFitAvailableStateInitialized)
      {
        RefreshBestFitAvailableState();
      }
    }

    /// <summary>
    /// Focus leaving the panel clears the toggle's active state.
    /// </summary>
    private void m_bestFitTargetMatchPanel_Leave(object sender, EventArgs e)
    {
      m_bestFitTargetMatchPanel.ToggleButton.Active = false;
    }

    /// <summary>
    /// A memory switch or an environment change can alter both the environment names shown in
    /// tooltips and best-fit availability, so both are refreshed. The availability-only events
    /// below refresh just the enabled states.
    /// </summary>
    private void State_MemoryChanged(int memoryIndex, Side side)
    {
      UpdateBestFitToolTips();
      RefreshBestFitAvailableState();
    }

    private void AnyMemoryEnvironment_Changed(IMemory memory,
      MemoryEnvironment oldEnvironment, MemoryEnvironment newEnvironment)
    {
      UpdateBestFitToolTips();
      RefreshBestFitAvailableState();
    }

    private void State_BestFitLeftAvailableChanged(object sender, EventArgs e)
    {
      RefreshBestFitAvailableState();
    }

    private void State_BestFitRightAvailableChanged(object sender, EventArgs e)
    {
      RefreshBestFitAvailableState();
    }

    /// <summary>
    /// Centres each control horizontally in the parent using integer division; a parent 801 wide
    /// and a panel 200 wide gives Left = 300.
    /// </summary>
    private void ParentControl_Layout(object sender, LayoutEventArgs e)
    {
      if (m_realTimeDisplayPanel != null)
      {
        m_realTimeDisplayPanel.Left = (_ParentControl.Width - m_realTimeDisplayPanel.Width) / 2;
      }
      m_bestFitTargetMatchPanel.Left = (_ParentControl.Width - m_bestFitTargetMatchPanel.Width) / 2;
      m_realEarMeasurementButton.Left = (_ParentControl.Width - m_realEarMeasurementButton.Width) / 2;
    }

    /// <summary>
    /// Shows the panels and subscribes to state and layout events. The real-ear button's visibility
    /// is not touched here; only construction and UpdateRealEarMeasurementButton set it.
    /// </summary>
    public override void Decorate()
    {
      if (_IsDecorated)
      {
        return;
      }
      _IsDecorated = true;

      if (m_realTimeDisplayPanel != null)
      {
        m_realTimeDisplayPanel.Visible = true;
      }
      m_bestFitTargetMatchPanel.Visible = true;
      State.BestFitLeftAvailableChanged += State_BestFitLeftAvailableChanged;
      State.BestFitRightAvailableChanged += State_BestFitRightAvailableChanged;
      State.LeftContext.AnyMemoryEnvironmentChanged += AnyMemoryEnvironment_Changed;
      State.RightContext.AnyMemoryEnvironmentChanged += AnyMemoryEnvironment_Changed;
      State.MemoryChanged += State_MemoryChanged;
      _ParentControl.Layout += ParentControl_Layout;
      base.Decorate();
    }

    /// <summary>
    /// Hides all three controls and removes exactly the subscriptions Decorate added. After a later
    /// Decorate, the real-ear button stays hidden until EnforceSideRules runs.
    /// </summary>
    public override void UnDecorate()
    {
      if (!_IsDecorated)
      {
        return;
      }
      _IsDecorated = false;

      if (m_realTimeDisplayPanel != null)
      {
        m_realTimeDisplayPanel.Visible = false;
      }
      m_bestFitTargetMatchPanel.Visible = false;
      m_realEarMeasurementButton.Visible = false;
      State.BestFitLeftAvailableChanged -= State_BestFitLeftAvailableChanged;
      State.BestFitRightAvailableChanged -= State_BestFitRightAvailableChanged;
      State.LeftContext.AnyMemoryEnvironmentChanged -= AnyMemoryEnvironment_Changed;
      State.RightContext.AnyMemoryEnvironmentChanged -= AnyMemoryEnvironment_Changed;
      State.MemoryChanged -= State_MemoryChanged;
      _ParentControl.Layout -= ParentControl_Layout;
      base.UnDecorate();
    }

    public Control EntireBetweenGraphBestFitPanel
    {
      get { return m_bestFitTargetMatchPanel; }
    }

    /// <summary>
    /// With no side selected the best-fit panel is hidden; otherwise it shows on every view except
    /// GlobalLoudness. Availability, real-ear button state and tooltips are then recomputed in that
    /// order.
    /// </summary>
    internal void EnforceSideRules()
    {
      if (State.CurrentSide == Side.None)
      {
        m_bestFitTargetMatchPanel.Visible = false;
      }
      else
      {
      m_bestFitTargetMatchPanel.Visible =
        !AppController.Instance.ActiveView.IsViewType(FittingViewType.GlobalLoudness);
      }
      RefreshBestFitAvailableState();
      UpdateRealEarMeasurementButton();
      UpdateBestFitToolTips();
    }
  }
}
