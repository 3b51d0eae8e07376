/*
 * Draws and drives an interactive in-situ audiogram graph for one side. It builds a tone
 * presentation region, three primary curves (ATL, BCL, UCL), three gray background curves and a
 * one-symbol highlight curve; only the primary curve for the manager's current mode takes input.
 * Mouse, keyboard and context-menu input on the graph control goes to the InSituAudiometerManager,
 * and the manager's events redraw points, the highlight symbol and the border. Decorate must run
 * before any handler, since it creates the curves and menu in InitializeComponent and subscribes
 * to the manager; UnDecorate reverses both steps. Graph-control input events are attached only
 * when the manager raises EnableGraphControlEvent with true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Curve = Zenrovio.Graphing.GraphControl.Curve;
using Region = Zenrovio.Graphing.GraphControl.Region;
using PointF = Zenrovio.Graphing.GraphControl.PointF;

namespace Zenrovio.Inspire.Main
{
	public class InSituInteractiveGraphDecorator : FrequencyAxisGraphDecorator, IDisposable
	{
		#region Symbol creators

		/// <summary>
		/// Factory for a side-specific symbol at a frequency (x) and level (y);
		/// GetCreateInSituSymbolMethodForGraphControl returns one of the two creators.
		/// </summary>
		private delegate InteractiveSymbol CreateSymbol(float x, float y);

		#endregion
		/// <summary>
		/// The maximum dB Y-Axis value.
		/// </summary>
		public const int MAXIMUM_Y_AXIS = 135;

		/// <summary>
		/// The minimum dB Y-Axis value.
		/// </summary>
		public const int MINIMUM_Y_AXIS = -15;

		/// <summary>
		/// The size of space between y grid lines.
		/// </summary>
		public const int Y_GRID_SPAN = 120;

		#region symbols
		/// <summary>
		/// Menu shown on right-click over a symbol or over the plot area. It is created in
		/// InitializeComponent and disposed in UnDecorate, so it exists only while the graph is
		/// decorated.
		/// </summary>
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem presentToneToolStripMenuItem;
		private ToolStripMenuItem deletePointToolStripMenuItem;
		private ToolStripMenuItem resetCurveToolStripMenuItem;
		#endregion
		/// <summary>
		/// ResourceManager object
		/// </summary>
		private System.Resources.ResourceManager _ResourceManager;
		/// <summary>
		/// Boolean flag true/false
		/// </summary>
		private bool _isDecorated;
		/// <summary>
		/// default symbol style
		/// </summary>
		private SymbolStyle defaultSymbolStyle = new SymbolStyle();

		/// <summary>
		/// Curve used to show the audible area of the audiometer.
		/// </summary>
		Curve _tonePresentationRangeCurve;

		// Regions.
		/// <summary>
		/// Shaded region used to show the audible area of the audiometer.
		/// </summary>
		Region _tonePresentationRangeRegion;
		/// <summary>
		/// Interactivility mask to block mouse interaction on points that are inaudible for the audiometer.
		/// </summary>
		InteractiveRegion _tonePresentationRegionInteractivityMask;

		#region InSitu Curves - InteractiveCurve
		/// <summary>
		/// Represents primary ATL insitu curve
		/// </summary>
		private InteractiveCurve _primaryInSituATLCurve;
		/// <summary>
		/// Represents primary UCL insitu curve
		/// </summary>
		private InteractiveCurve _primaryInSituUCLCurve;

		/// <summary>
		/// Represents primary BCL insitu curve
		/// </summary>
		private InteractiveCurve _primaryInSituBCLCurve;

		#endregion

		#region InSitu Background Curves - Curve

		/// <summary>
		/// Represents gray ATL insitu curve
		/// </summary>
		private Curve _grayATLCurve;
		/// <summary>
		/// Represents gray UCL insitu curve
		/// </summary>
		private Curve _grayUCLCurve;
		/// <summary>
		/// Represents gray BCL insitu curve
		/// </summary>
		private Curve _grayBCLCurve;

		#endregion

		/// <summary>
		/// Holds at most one symbol, the highlight at the manager's current position. After
		/// ReplaceHighLightSymbol runs in BCL mode it is empty.
		/// </summary>
		private Curve _highlightSymbolCurve;

		#region ContextMenu Data

		/// <summary>
		/// The context menu the graph control had before Decorate cleared it; UnDecorate puts it
		/// back.
		/// </summary>
		private ContextMenu previousContextMenu;

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="graphingData">The graphingData associated with this instance.</param>
		/// <param name="side">The side this graph is associated with.</param>
		/// <param name="graphControl">Graph Control</param>
		/// <param name="inSitAudiometerManager">InSituAudiometerManager</param>
		public InSituInteractiveGraphDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, InSituAudiometerManager inSitAudiometerManager)
			: base(graphingData, side, graphControl)
		{
			_inSituAudiometerManager = inSitAudiometerManager;

			graphControl.GraphBorder.LineStyle.Color = Color.FromArgb(145, 145, 147);
			graphControl.GraphBorder.LineStyle.Width = 1;

			// The saved values now equal what was just set (gray, width 1); HighLightBorderEvent
			// and the blink timer restore the border to these.
			_oldGraphBorderColor = graphControl.GraphBorder.LineStyle.Color;
			_oldGraphBorderWidth = graphControl.GraphBorder.LineStyle.Width;
			
			AddDecorator(new WatermarkDecorator(graphingData, side, graphControl));
		}

		/// <summary>
		/// Updates primary ATL/UCL/BCL insitu curve on the Graph Control.
		/// </summary>
		public void UpdatePrimaryInSituCurve()
		{
			// Rebuilds the curve for the current mode. Because the flag is false, click handlers
			// are attached to the new symbols.
			UpdatePrimaryInSituCurve(_inSituAudiometerManager.InSituCurveMode, false);
		}

		/// <summary> 
		/// Updates gray ATL/UCL/BCL curves on the Graph Control.
		/// </summary>
		public void UpdateGrayCurve()
		{
			// Each call returns early while its gray curve is null, which is the case before
			// InitializeComponent and after UnDecorate.
			UpdateGrayCurve(InSituAudiometerManager.PrimaryInSituCurveMode.ATL);
			UpdateGrayCurve(InSituAudiometerManager.PrimaryInSituCurveMode.UCL);
			UpdateGrayCurve(InSituAudiometerManager.PrimaryInSituCurveMode.BCL);
		}
		
		#region Implemented abstract members of GraphDecorator
		/// <summary>
		/// Decorate the graph
		/// </summary>
		protected override void Decorate()
		{
			// Keeps a second Decorate from creating a second set of curves and menus and from
			// subscribing to the manager twice.
			if (_isDecorated)
			{
				return;
			}
			
			#region ContextMenu Override with your local store 

			// Saved so UnDecorate can restore it.
			previousContextMenu = GraphControl.ContextMenu;

			// Cleared so the graph's own menu does not open; this class shows contextMenuStrip
			// itself from its click handlers.
			GraphControl.ContextMenu = null;

			#endregion

			GraphControl.AspectRatio = 1.0;
			GraphControl.LockAspectRatio = true;

			// Must come before the subscriptions, because the handlers below use the curves and
			// menu items it creates.
			InitializeComponent();

			_inSituAudiometerManager.InSituCurveModeChanging += _inSituAudiometerManager_InSituCurveModeChanging;
			_inSituAudiometerManager.InSituCurveModeChanged += _inSituAudiometerManager_InSituCurveModeChanged;

			_inSituAudiometerManager.ResetIsClicked += _inSituAudiometerManager_ResetIsClicked;
			_inSituAudiometerManager.SetFocusOnGraphControl += _inSituAudiometerManager_SetFocusOnGraphControl;
			_inSituAudiometerManager.EnableGraphControlEvent += _inSituAudiometerManager_EnableGraphControlEvent;

			_inSituAudiometerManager.HighLightBorderEvent += _inSituAudiometerManager_HighLightBorderEvent;
			_inSituAudiometerManager.PointOnPrimaryInSituCurveUpdated += _inSituAudiometerManager_PointOnPrimaryInSituCurveUpdated;
			_inSituAudiometerManager.PointOnATLInSituCurveUpdated += _inSituAudiometerManager_PointOnATLInSituCurveUpdated;
			_inSituAudiometerManager.HighlightSymbolUpdated += _inSituAudiometerManager_HighlightSymbolUpdated;
			_inSituAudiometerManager.AddToolTipToEstimatedPoint += _inSituAudiometerManager_AddToolTipToEstimatedPoint;
			// Clears _tonePresentationInProgress, so Space or a double-click can start another
			// tone.
			_inSituAudiometerManager.GetAudiometerManager().ToneFinished += InSituInteractiveGraphDecorator_ToneFinished;

			base.Decorate();

			_isDecorated = true;
		}

		/// <summary>
		/// Undecorate the graph.
		/// </summary>
		protected override void UnDecorate()
		{
			#region Remove InSituAudiometerManager event handlers

			// Each removal must match an addition in Decorate. A missed one keeps this decorator
			// referenced by the manager and lets handlers run against curve fields that are nulled
			// below.
			_inSituAudiometerManager.InSituCurveModeChanging -= _inSituAudiometerManager_InSituCurveModeChanging;
			_inSituAudiometerManager.InSituCurveModeChanged -= _inSituAudiometerManager_InSituCurveModeChanged;

			_inSituAudiometerManager.ResetIsClicked -= _inSituAudiometerManager_ResetIsClicked;
			_inSituAudiometerManager.SetFocusOnGraphControl -= _inSituAudiometerManager_SetFocusOnGraphControl;
			_inSituAudiometerManager.EnableGraphControlEvent -= _inSituAudiometerManager_EnableGraphControlEvent;

			_inSituAudiometerManager.HighLightBorderEvent -= _inSituAudiometerManager_HighLightBorderEvent;
			_inSituAudiometerManager.PointOnPrimaryInSituCurveUpdated -= _inSituAudiometerManager_PointOnPrimaryInSituCurveUpdated;
			_inSituAudiometerManager.PointOnATLInSituCurveUpdated -= _inSituAudiometerManager_PointOnATLInSituCurveUpdated;
			_inSituAudiometerManager.HighlightSymbolUpdated -= _inSituAudiometerManager_HighlightSymbolUpdated;
            _inSituAudiometerManager.AddToolTipToEstimatedPoint -= _inSituAudiometerManager_AddToolTipToEstimatedPoint;

			_inSituAudiometerManager.GetAudiometerManager().ToneFinished -= InSituInteractiveGraphDecorator_ToneFinished;
			#endregion

			// Runs before the curve fields are nulled. DetachFromInSituSymbolEvents finds the
			// symbols through GetInSituDisplayCurve, which returns null afterwards and would then
			// detach nothing.
			DetachFromAllEvents(GraphControl);

			if (null != _highlightSymbolCurve)
			{
				RemoveCurveFromGraphControl(_highlightSymbolCurve);
				_highlightSymbolCurve = null;
			}

			// Background curves
			if (null != _grayATLCurve)
			{
				RemoveCurveFromGraphControl(_grayATLCurve);
				_grayATLCurve = null;
			}

			if (null != _grayUCLCurve)
			{
				RemoveCurveFromGraphControl(_grayUCLCurve);
				_grayUCLCurve = null;
			}

			if (null != _grayBCLCurve)
			{
				RemoveCurveFromGraphControl(_grayBCLCurve);
				_grayBCLCurve = null;
			}

			// Primary Insitu curves
			if (null != _primaryInSituATLCurve)
			{
				RemoveCurveFromGraphControl(_primaryInSituATLCurve);
				_primaryInSituATLCurve = null;
			}

			if (null != _primaryInSituBCLCurve)
			{
				RemoveCurveFromGraphControl(_primaryInSituBCLCurve);
				_primaryInSituBCLCurve = null;
			}

			if (null != _primaryInSituUCLCurve)
			{
				RemoveCurveFromGraphControl(_primaryInSituUCLCurve);
				_primaryInSituUCLCurve = null;
			}
			
			// Tone Presentation Range
			if (null != _tonePresentationRangeCurve)
			{
				RemoveCurveFromGraphControl(_tonePresentationRangeCurve);
				_tonePresentationRangeCurve = null;
			}

			if (null != _tonePresentationRangeRegion)
			{
				RemoveRegionFromGraphControl(_tonePresentationRangeRegion);
				_tonePresentationRangeRegion = null;
			}

			if (null != _tonePresentationRegionInteractivityMask)
			{
				RemoveRegionFromGraphControl(_tonePresentationRegionInteractivityMask);
				_tonePresentationRegionInteractivityMask = null;
			}
			#region ContextMenu - Dispose 

			// Restores the menu saved in Decorate.
			GraphControl.ContextMenu = previousContextMenu;
			previousContextMenu = null;

			// The next Decorate recreates these items through InitializeComponent.
			presentToneToolStripMenuItem.Dispose();
			deletePointToolStripMenuItem.Dispose();
			resetCurveToolStripMenuItem.Dispose();
			
			contextMenuStrip.Dispose();
			#endregion
			base.UnDecorate();

			// Lets a later Decorate rebuild everything.
			_isDecorated = false;
		}

		/// <summary>
		/// Replaces the base axis label with the translated in-situ frequency label.
		/// </summary>
		protected override void UpdateXAxisLabelValue()
		{
			GraphControl.XAxis.Label.Value =
				UITranslator.GetString(InspireStringEnums.InspireStringKeys.GRAPH_INSITU_AUDIOMETRY_INSITU_FREQUENCY_CENTER_x_Hz);
		}

		#endregion

		#region ResourceManager
		/// <summary>
		/// ResourceManager for symbols used to represent insitu in the graph.
		/// </summary>
		private System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// Created on first use and cached; the base name and the assembly are fixed, so
				// every later lookup reuses the same manager.
				if (this._ResourceManager != null)
					return _ResourceManager;

				this._ResourceManager = new System.Resources.ResourceManager("Zenrovio.Inspire.Main.GraphDecorators.AudiogramGraphSymbols", System.Reflection.Assembly.GetExecutingAssembly());
				return _ResourceManager;
			}
		}
		#endregion

		/// <summary>
		/// The only place that resets _tonePresentationInProgress. Until the audiometer reports the
		/// tone finished, HandleTonePresentation ignores new start requests.
		/// </summary>
		private void InSituInteractiveGraphDecorator_ToneFinished(object sender, SingleTonePresentationEventArgs e)
		{
			_tonePresentationInProgress = false;
		}

		#region Event Handlers

		#region InSituAudiometerManager
		private void _inSituAudiometerManager_ResetIsClicked(object sender, EventArgs e)
		{
			// The new position comes from the manager, not from the old highlight symbol.
			Tuple<int, double> symbolPosition = _inSituAudiometerManager.GetHighLightSymbolPosition();
			MoveHighlightSymbol(GraphControl, symbolPosition.Item1, (float)symbolPosition.Item2);
		}

		/// <summary>
		/// Handles the InSituAudiometerManager.InSituCurveModeChanging event.  
		/// Detaches all event handlers from current primary-InSitu-display-curves.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _inSituAudiometerManager_InSituCurveModeChanging(object sender, EventArgs e)
		{
			// Must run while the manager still reports the old mode. GetInSituDisplayCurve picks
			// the curve by the current mode, so after the switch the old curve's symbols could no
			// longer be reached to detach them.
			DetachFromInSituSymbolEvents(GraphControl);
		}
		
		/// <summary>
		/// Handles the InSituAudiometerManager.InSituCurveModeChanged event.  
		/// Reattaches the event handlers to the new primary-InSitu-display-curve.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _inSituAudiometerManager_InSituCurveModeChanged(object sender, EventArgs e)
		{
			// Attaches to the new mode's curve. UpdatePrimaryInSituCurve then detaches and clears
			// those symbols and rebuilds the curve with fresh handlers.
			AttachToInSituSymbolEvents(GraphControl);
			Tuple<int, double> symbolPosition = _inSituAudiometerManager.GetHighLightSymbolPosition();
			UpdatePrimaryInSituCurve();

			// The created symbol only carries coordinates; ReplaceHighLightSymbol builds its own
			// green symbol from them.
			ReplaceHighLightSymbol(GetCreateInSituSymbolMethodForGraphControl()(symbolPosition.Item1, (float)symbolPosition.Item2));
			// Makes only the new mode's curve interactive.
			UpdateInteractivityPrimaryInSituCurves();
		}

		private void _inSituAudiometerManager_SetFocusOnGraphControl(object sender, EventArgs e)
		{
			GraphControl.Focus();
		}

		private void _inSituAudiometerManager_EnableGraphControlEvent(object sender, bool enabled)
		{
			Symbol highlight = GetHighlightSymbol(GraphControl);
			// Input and highlight are on only when both the manager's flag and the decorator's own
			// Enabled are true.
			highlight.Visible = enabled && Enabled;

			// Detaching first keeps handlers from being added twice, since adding the same
			// delegate to an event again makes it fire twice.
			DetachFromAllEvents(GraphControl);
			if (enabled && Enabled)
			{
				AttachToAllEvents(GraphControl);
			}
		}

		/// <summary>
		/// Enabling InSitu Graph border to be highlighted
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="startBorderHighLight"></param>
		private void _inSituAudiometerManager_HighLightBorderEvent(object sender, bool startBorderHighLight)
		{
			if (startBorderHighLight)
			{
				// The current border is saved before it is thickened, so the else branch and the
				// blink timer can restore it. While an earlier blink timer runs, the border may be
				// in its highlighted phase, so the values saved before remain in use.
				if (_pulsedBorderHighLightTimer == null)
				{
					_oldGraphBorderColor = GraphControl.GraphBorder.LineStyle.Color;
					_oldGraphBorderWidth = GraphControl.GraphBorder.LineStyle.Width;
				}
				
				// A side other than Left or Right keeps its current color but still gets width 3.
				if (Side == Side.Left)
				{
					GraphControl.GraphBorder.LineStyle.Color = ColorTheme.GetColor(ThemeColor.AudiometryInSituGraphLeftBorder);
				}
				else if (Side == Side.Right)
				{
					GraphControl.GraphBorder.LineStyle.Color = ColorTheme.GetColor(ThemeColor.AudiometryInSituGraphRightBorder);
				}

				GraphControl.GraphBorder.LineStyle.Width = 3;

				// The border blinks only in pulsed mode; otherwise it stays highlighted until this
				// event arrives with false.
				if (_inSituAudiometerManager.Pulsed)
				{
					if (_pulsedBorderHighLightTimer != null)
					{
						// A running blink timer is replaced. The count restarts at 1 because the
						// highlight just applied counts as the first phase.
						_pulsedBorderHighLightTimer.Dispose();
						_pulsedBorderHighLightTimer = null;
					}

					_pulsedBorderHighLightTimerStopRequested = false;
					_pulsedBorderHighLightTimerCount = 1;

					_pulsedBorderHighLightTimer = new Timer();
					_pulsedBorderHighLightTimer.Tick += PulsedBorderHighLightTimerCallback;
					// Toggles the border every 224 ms.
					_pulsedBorderHighLightTimer.Interval = BLINKING_PERIOD;
					_pulsedBorderHighLightTimer.Start();
				}
			}
			else
			{
				// A running timer does not stop at once. PulsedBorderHighLightTimerCallback keeps
				// blinking until the count reaches PULSEDBORDERHIGHLIGHT_MINCOUNT, then restores
				// the border and disposes itself.
				_pulsedBorderHighLightTimerStopRequested = true;

				// Restored immediately, but a running timer may highlight the border again on its
				// next tick.
				GraphControl.GraphBorder.LineStyle.Color = _oldGraphBorderColor;
				GraphControl.GraphBorder.LineStyle.Width = _oldGraphBorderWidth;
			}
		}

		private void _inSituAudiometerManager_PointOnPrimaryInSituCurveUpdated(object sender, int frequency, double level)
		{
			// Targets the curve of the current mode.
			InteractiveCurve inSituDisplayCurve = GetInSituDisplayCurve();
			UpdatePointOnInSituCurve(GraphControl, inSituDisplayCurve, frequency, (float)level);
		}

		private void _inSituAudiometerManager_PointOnATLInSituCurveUpdated(object sender, int frequency, double level)
		{
			// Targets the ATL curve whatever the current mode. See UpdatePointOnInSituCurve for
			// where a new symbol is placed.
			UpdatePointOnInSituCurve(GraphControl, _primaryInSituATLCurve, frequency, (float)level);
		}

		private void _inSituAudiometerManager_PointOnBCLInSituCurveUpdated(object sender, int frequency, double level)
		{
			UpdatePointOnInSituCurve(GraphControl, _primaryInSituBCLCurve, frequency, (float)level);
		}

		private void _inSituAudiometerManager_HighlightSymbolUpdated(object sender, EventArgs e)
		{
			// Rebuilds the highlight at the position the manager now reports.
			Tuple<int, double> symbolPosition = _inSituAudiometerManager.GetHighLightSymbolPosition();
			MoveHighlightSymbol(GraphControl, symbolPosition.Item1, (float) symbolPosition.Item2);
		}

		/// <summary>
		/// Handles the InSituAudiometerManager.AddToolTipToEstimatedPoint event.
		/// Adds a tool tip to the estimated point at 500 Hz.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _inSituAudiometerManager_AddToolTipToEstimatedPoint(object sender, EventArgs e)
		{
			// Treats the ATL symbol list as InteractiveSymbols; only the first symbol whose X is
			// exactly 500 gets the handlers.
			InteractiveSymbols symbols = _primaryInSituATLCurve.Symbols as InteractiveSymbols;

			foreach (InteractiveSymbol insituSymbol in symbols)
			{
				if (insituSymbol.X == 500)
				{
					insituSymbol.MouseEnter += (o, a) =>
					{
						// The cast requires GraphControl to be a MainGraphControl and throws
						// otherwise when the mouse enters. The tooltip joins the two translated
						// texts with a blank line.
						MainGraphControl graphControl = (MainGraphControl)GraphControl;
						graphControl.ToolTip.MaxToolTipWidth = 300;
						graphControl.ToolTip.SetToolTip(graphControl, UITranslator.GetString(InspireStringEnums.InspireStringKeys
							.XM_USERADD_REINFORCEMENT_AG_UCL_INSTRUCTIONS_TOOLTIP) + "\n\n" + UITranslator.GetString(
							InspireStringEnums.InspireStringKeys.XM_USERADD_REINFORCEMENT_AG_UCL_INSTRUCTIONS_FIT_SUITE_TOOLTIP));
					};

					insituSymbol.MouseLeave += (o, a) =>
					{
						MainGraphControl graphControl = (MainGraphControl) GraphControl;
						// Clears the tooltip when the mouse leaves the symbol.
						graphControl.ToolTip.SetToolTip(graphControl, null);
					};
					break;
				}
			}
		}
		#endregion

		#region GraphControl
		/// <summary>
		/// Called only from the EnableGraphControlEvent handler, after DetachFromAllEvents.
		/// </summary>
		private void AttachToAllEvents(GraphControl graphControl)
		{
			AttachToGraphControlEvents(graphControl);
			AttachToInSituSymbolEvents(graphControl);
		}

		private void AttachToGraphControlEvents(GraphControl graphControl)
		{
			graphControl.MouseWheel += graphControl_MouseWheel;
			graphControl.MouseDown += graphControl_MouseDown;
			graphControl.MouseClick += graphControl_MouseClick;
			graphControl.KeyDown += graphControl_KeyDown;
			graphControl.KeyUp += graphControl_KeyUp;
		}

		/// <summary>
		/// Attaches to symbol events.
		/// </summary>
		/// <param name="graphControl">The graph control.</param>
		private void AttachToInSituSymbolEvents(GraphControl graphControl)
		{
			// Unlike DetachFromInSituSymbolEvents this has no null check, so the current mode's
			// curve must already exist.
			InteractiveCurve inSituCurve = GetInSituDisplayCurve();
			InteractiveSymbols inSituSymbols = inSituCurve.Symbols as InteractiveSymbols;
			foreach (InteractiveSymbol inSituSymbol in inSituSymbols)
			{
				AttachToInSituSymbolEvent(inSituSymbol, graphControl);
			}
		}

		private void AttachToInSituSymbolEvent(InteractiveSymbol inSituSymbol, GraphControl graphControl)
		{
			inSituSymbol.Click += inSituSymbol_Click;
			inSituSymbol.DoubleClick += inSituSymbol_DoubleClick;
			// The Tag carries the graph control to inSituSymbol_Click; detaching sets it back to
			// null.
			inSituSymbol.Tag = graphControl;
		}

		private void DetachFromAllEvents(GraphControl graphControl)
		{
			DetachFromInSituSymbolEvents(graphControl);
			DetachFromGraphControlEvents(graphControl);
		}

		private void DetachFromGraphControlEvents(GraphControl graphControl)
		{
			graphControl.MouseWheel -= graphControl_MouseWheel;
			graphControl.MouseDown -= graphControl_MouseDown;
			graphControl.MouseClick -= graphControl_MouseClick;
			graphControl.KeyDown -= graphControl_KeyDown;
			graphControl.KeyUp -= graphControl_KeyUp;
		}

		private void DetachFromInSituSymbolEvents(GraphControl graphControl)
		{
			InteractiveCurve inSituCurve = GetInSituDisplayCurve();

			// Null before InitializeComponent, after UnDecorate, or for a mode without a curve;
			// then there is nothing to detach.
			if (null == inSituCurve)
			{
				return;
			}

			InteractiveSymbols symbols = inSituCurve.Symbols as InteractiveSymbols;

			foreach (InteractiveSymbol inSituSymbol in symbols)
			{
				DetachFromInSituSymbolEvent(inSituSymbol);
			}
		}

		private void DetachFromInSituSymbolEvent(InteractiveSymbol inSituSymbol)
		{
			inSituSymbol.Click -= inSituSymbol_Click;
			inSituSymbol.DoubleClick -= inSituSymbol_DoubleClick;
			inSituSymbol.Tag = null;
		}
		
		private void graphControl_MouseWheel(object sender, MouseEventArgs e)
		{
			HandleMouseWheel(sender, e);
		}

		private void graphControl_MouseDown(object sender, MouseEventArgs e)
		{
			HandleMouseDown(sender, e);
		}

		private void graphControl_MouseClick(object sender, MouseEventArgs e)
		{
			HandleMouseClick(sender, e);
		}

		private void graphControl_KeyDown(object sender, KeyEventArgs e)
		{
			GraphControl graphControl = (GraphControl)sender;
			// KeyData includes modifiers, so Shift+Up or Ctrl+Space match no case and are ignored.
			Keys key = e.KeyData;

			switch (key)
			{
				// Up and PageUp both call HandleUp, so PageUp gives no larger step here; Down and
				// PageDown likewise share HandleDown.
				case Keys.Up:
				case Keys.PageUp:
					HandleUpKeyOrPageUpKey(graphControl);
					break;
				case Keys.Down:
				case Keys.PageDown:
					HandleDownKeyOrPageDownKey(graphControl);
					break;
				case Keys.Right:
					HandleRightKey(graphControl);
					break;
				case Keys.Left:
					HandleLeftKey(graphControl);
					break;
				case Keys.Delete:
					HandleDeleteKey(graphControl);
					break;
				case Keys.Space:
					// Space bar key is pressed down.  Initial press or repeated key press while the key is held done.
					HandleSpaceKey(graphControl, true);
					break;
				default:
					break;
			}
		}

		private void graphControl_KeyUp(object sender, KeyEventArgs e)
		{
			GraphControl graphControl = (GraphControl)sender;
			Keys key = e.KeyData;
			if (key == Keys.Space) {
				// Releasing Space stops the tone. Repeated KeyDown events while the key is held
				// only retry a start, which HandleTonePresentation blocks.
				HandleSpaceKey(graphControl, false);
			}
		}

		private void inSituSymbol_Click(object sender, MouseEventArgs e)
		{
			// Only the right button acts here; a left double-click is handled by
			// inSituSymbol_DoubleClick.
			if (e.Button == MouseButtons.Right)
			{
				InteractiveSymbol inSituSymbol = sender as InteractiveSymbol;
				GraphControl graphControl = (GraphControl)inSituSymbol.Tag;

				// Sends the clicked symbol's position to the manager; both coordinates are
				// truncated to int on the way.
				UpdatePointOnPrimaryInSituCurve(graphControl, inSituSymbol.X, inSituSymbol.Y);

				deletePointToolStripMenuItem.Visible = true;
				// Enabled when the current curve has any symbol, not only when the clicked one
				// exists.
				deletePointToolStripMenuItem.Enabled = GetInSituDisplayCurve().Symbols.Count > 0;

				resetCurveToolStripMenuItem.Visible = true;

				presentToneToolStripMenuItem.Visible = true;
				presentToneToolStripMenuItem.Enabled = _inSituAudiometerManager.AllowedToPresentTone();

				// Each item carries the control in its Tag; deletePointToolStripMenuItem_Click
				// reads it back.
				deletePointToolStripMenuItem.Tag = graphControl;
				resetCurveToolStripMenuItem.Tag = graphControl;
				presentToneToolStripMenuItem.Tag = graphControl;

				contextMenuStrip.Show((Control)graphControl, e.Location);
			}
		}

		private void inSituSymbol_DoubleClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Starts a tone, then a 250 ms one-shot timer stops it. A new double-click
				// disposes the previous timer, so only one short-tone timer is live and the 250 ms
				// window restarts.
				HandleTonePresentation(true);
				if (_shortToneTimer != null)
				{
					_shortToneTimer.Dispose();
					_shortToneTimer = null;
				}

				_shortToneTimer = new Timer();
				_shortToneTimer.Tick += ShortToneTimerCallback;
				_shortToneTimer.Interval = SHORT_TONE_PERIOD;
				_shortToneTimer.Start();
			}
		}

		private void deletePointToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The control comes from the Tag set when the menu opened.
			GraphControl graphControl = (GraphControl)deletePointToolStripMenuItem.Tag;
			HandleDeleteInSituSymbol(graphControl);
		}

		private void resetCurveToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The manager performs the reset; this decorator changes no curve here directly.
			_inSituAudiometerManager.HandleReset();
		}

		private void presentToneToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Same short-tone sequence as a left double-click on a symbol.
			HandleTonePresentation(true);
			if (_shortToneTimer != null)
			{
				_shortToneTimer.Dispose();
				_shortToneTimer = null;
			}

			_shortToneTimer = new Timer();
			_shortToneTimer.Tick += ShortToneTimerCallback;
			_shortToneTimer.Interval = SHORT_TONE_PERIOD;
			_shortToneTimer.Start();
		}
		#endregion
		#endregion

		#region Utility

		/// <summary>
		/// y is unused. The type comes from the manager's primary curve at the truncated frequency,
		/// e.g. x = 1000.7 looks up 1000. Frequencies not on that curve count as Standard.
		/// </summary>
		private AudiogramPointType GetAudiogramPointType(float x, float y)
		{
			if (_inSituAudiometerManager.GetPrimaryInSituCurve().ContainsKey((int)x))
			{
				return _inSituAudiometerManager.GetPrimaryInSituCurve().Curve[(int)x].AudiogramPointType;
			}

			return AudiogramPointType.Standard;
		}

		/// <summary>
		/// Picks a right-side image by mode and point type; a mode other than ATL, UCL or BCL
		/// leaves the image null. The estimated flag is the third constructor argument, as in
		/// UpdatePrimaryInSituCurve.
		/// </summary>
		private InteractiveSymbol CreateRightInSituSymbol(float x, float y)
		{
			AudiogramPointType pointType = GetAudiogramPointType(x, y);
			Image image = null;

			if (_inSituAudiometerManager.InSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.ATL)
			{
				if (pointType == AudiogramPointType.Estimated)
				{
					image = (Image)this.ResourceManager.GetObject("symbolAG_NOrespACunmaskRT");
				}
				else
				{
					image = (Image)this.ResourceManager.GetObject("symbolAG_ACunmaskRT");
				}
			}
			else if (_inSituAudiometerManager.InSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.UCL)
			{
				image = (Image)this.ResourceManager.GetObject("symbolAG_UCLunmaskRT_red");
			}
			else if (_inSituAudiometerManager.InSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.BCL)
			{
				image = (Image)this.ResourceManager.GetObject("symbolAG_ACunmaskRT");
			}

			SymbolStyle symbolStyle = new SymbolStyle(SymbolType.PixmapMask, INSITU_SYMBOL_WIDTH, INSITU_SYMBOL_HEIGHT,
				0, 0, 0, SystemColors.WindowFrame, 1.0f, SystemColors.WindowFrame, false, false, image);

			return new InteractiveSymbol(x, y, pointType == AudiogramPointType.Estimated,
				symbolStyle, true, 0, Cursors.Hand, false, defaultSymbolStyle, false, defaultSymbolStyle, false, true, symbolStyle);
		}

		/// <summary>
		/// Mirror of CreateRightInSituSymbol with left-side images. UCL uses the blue image here
		/// and the red one on the right.
		/// </summary>
		private InteractiveSymbol CreateLeftInSituSymbol(float x, float y)
		{
			AudiogramPointType pointType = GetAudiogramPointType(x, y);
			Image image = null;

			if (_inSituAudiometerManager.InSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.ATL)
			{
				if (pointType == AudiogramPointType.Estimated)
				{
					image = (Image)this.ResourceManager.GetObject("symbolAG_NOrespACunmaskLT");
				}
				else
				{
					image = (Image)this.ResourceManager.GetObject("symbolAG_ACunmaskLT");
				}
			}
			else if (_inSituAudiometerManager.InSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.UCL)
			{
				image = (Image)this.ResourceManager.GetObject("symbolAG_UCLunmaskLT_blue");
			}
			else if (_inSituAudiometerManager.InSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.BCL)
			{
				image = (Image)this.ResourceManager.GetObject("symbolAG_ACunmaskLT");
			}

			SymbolStyle symbolStyle = new SymbolStyle(SymbolType.PixmapMask, INSITU_SYMBOL_WIDTH, INSITU_SYMBOL_HEIGHT,
				0, 0, 0, SystemColors.WindowFrame, 1.0f, SystemColors.WindowFrame, false, false, image);

			return new InteractiveSymbol(x, y, pointType == AudiogramPointType.Estimated,
				symbolStyle, true, 0, Cursors.Hand, false, defaultSymbolStyle, false, defaultSymbolStyle, false, true, symbolStyle);
		}

		private CreateSymbol GetCreateInSituSymbolMethodForGraphControl()
		{
			// Any side other than Right gets left symbols.
			if (Side == Side.Right)
			{
				return CreateRightInSituSymbol;
			}
			
			return CreateLeftInSituSymbol;
		}
		
		private Zenrovio.Graphing.GraphControl.Curve GetBackgroundCurve()
		{
			InSituAudiometerManager.PrimaryInSituCurveMode mode = _inSituAudiometerManager.InSituCurveMode;
			return GetBackgroundCurve(mode);
		}

		private Zenrovio.Graphing.GraphControl.Curve GetBackgroundCurve(InSituAudiometerManager.PrimaryInSituCurveMode inSituCurveMode)
		{
			Zenrovio.Graphing.GraphControl.Curve grayCurve = null;
			// Independent ifs. An unknown mode returns null, and so does a mode whose gray curve
			// is not built yet.
			if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.ATL)
			{
				grayCurve = _grayATLCurve;
			}
			if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.UCL)
			{
				grayCurve = _grayUCLCurve;
			}
			if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.BCL)
			{
				grayCurve = _grayBCLCurve;
			}

			return grayCurve;
		}
		
		private InteractiveCurve GetInSituDisplayCurve()
		{
			InSituAudiometerManager.PrimaryInSituCurveMode mode = _inSituAudiometerManager.InSituCurveMode;
			return GetInSituDisplayCurve(mode);
		}

		private InteractiveCurve GetInSituDisplayCurve(InSituAudiometerManager.PrimaryInSituCurveMode inSituCurveMode)
		{
			InteractiveCurve inSituCurve = null;
			// Returns null for an unknown mode or a curve not yet created, so callers without a
			// null check need Decorate to have run.
			if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.ATL)
			{
				inSituCurve = _primaryInSituATLCurve;
			}
			if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.UCL)
			{
				inSituCurve = _primaryInSituUCLCurve;
			}
			if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.BCL)
			{
				inSituCurve = _primaryInSituBCLCurve;
			}

			return inSituCurve;
		}

		private void AddPointToInSituDisplayCurve(GraphControl graphControl, InteractiveSymbol symbol)
		{
			InteractiveCurve inSituCurve = GetInSituDisplayCurve();
			// Removes any symbol at the same frequency first, so the curve keeps at most one
			// symbol per X. That removal also tells the manager to delete its point there.
			RemoveInSituSymbol(graphControl, symbol.X);
			inSituCurve.Symbols.Add(symbol);
			AttachToInSituSymbolEvent(symbol, graphControl);
			// Re-sorted because Add appends at the end of the list.
			inSituCurve.Symbols.Sort();
		}

		private bool RemoveInSituSymbol(GraphControl graphControl, float x)
		{
			InteractiveCurve inSituCurve = GetInSituDisplayCurve();

			int j;
			InteractiveSymbols symbols = inSituCurve.Symbols as InteractiveSymbols;
			// Linear search for an exact float match on X. Handlers are detached before removal,
			// so the removed symbol keeps no link to this decorator.
			for (j = 0; j < symbols.Count; j++)
			{
				InteractiveSymbol symbol = (InteractiveSymbol)symbols[j];
				if (symbol.X == x)
				{
					DetachFromInSituSymbolEvent(symbol);
					break;
				}
			}

			bool isRemoved = false;
			// j equals Count only when no symbol matched.
			if (j != symbols.Count)
			{
				symbols.RemoveAt(j);
				isRemoved = true;

				// The manager is told only when a symbol was actually removed; the frequency is
				// truncated to int.
				_inSituAudiometerManager.DeletePointOnPrimaryInSituCurve((int)x);
			}

			return isRemoved;
		}

		private void ReplaceHighLightSymbol(InteractiveSymbol symbol)
		{
			Image imageRight = null;
			Image imageLeft = null;

			// Cleared first. If no image is chosen below (BCL mode), the curve stays empty and
			// GetHighlightSymbol falls back to the manager's position.
			_highlightSymbolCurve.Symbols.Clear();

			AudiogramPointType pointType = AudiogramPointType.Standard;
			if (_inSituAudiometerManager.GetPrimaryInSituCurve().ContainsKey((int)symbol.X))
			{
				pointType = _inSituAudiometerManager.GetPrimaryInSituCurve().Curve[(int) (symbol.X)].AudiogramPointType;
			}

			if (_inSituAudiometerManager.InSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.ATL)
			{
                // Standard gets the plain green image; any other type, such as Estimated, gets the
                // NOresp green image.
                if (pointType == AudiogramPointType.Standard)
				{
					imageRight = (Image)this.ResourceManager.GetObject("symbolAG_ACunmaskRT_green");
					imageLeft = (Image)this.ResourceManager.GetObject("symbolAG_ACunmaskLT_green");
				}
				else
				{
					imageRight = (Image)this.ResourceManager.GetObject("symbolAG_NOrespACunmaskRT_green");
					imageLeft = (Image)this.ResourceManager.GetObject("symbolAG_NOrespACunmaskLT_green");
				}
			}
			else if (_inSituAudiometerManager.InSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.UCL)
			{
				if (pointType == AudiogramPointType.Standard)
				{
					// UCL uses one image for both sides.
					imageRight = imageLeft = (Image)this.ResourceManager.GetObject("symbolAG_UCLunmask_green");
				}
				else
				{
					imageRight = imageLeft = (Image)this.ResourceManager.GetObject("symbolAG_NOrespUCLunmask_green");
				}
			}

			if (imageRight != null && imageLeft != null)
			{
				// Fixed 25×25 size; only X and Y of the passed symbol are used.
				Symbol highlight = new Symbol(symbol.X, symbol.Y, false, new SymbolStyle(
					SymbolType.PixmapMask, 25, 25, 0, 0, 0, SystemColors.WindowFrame, 1.0f, SystemColors.WindowFrame, false, false,
					Side == Side.Right ? imageRight : imageLeft), true);

				// Hidden while the decorator is disabled.
				highlight.Visible = this.Enabled;
				_highlightSymbolCurve.Symbols.Add(highlight);
			}
		}

        private void UpdatePointOnInSituCurve(GraphControl graphControl, InteractiveCurve inSituCurve, float x, float y)
		{
			// Update symbol on insitu Graph Control; if it is not within presentation range, do not update the symbol on insitu graph control.
			if (double.IsNaN(y))
			{
				return;
			}
			// Matched by exact X in inSituCurve, and a found symbol is moved in place. When none
			// matches, AddPointToInSituDisplayCurve inserts a new symbol into the current mode's
			// curve, which is inSituCurve only when the modes agree.
			InteractiveSymbol inSituSymbol = GetInSituSymbolAtFrequency(graphControl, inSituCurve, x);
			if (null != inSituSymbol)
			{
				MoveSymbol(inSituSymbol, x, y);
			}
			else
			{
				AddPointToInSituDisplayCurve(graphControl, GetCreateInSituSymbolMethodForGraphControl()(x, y));
			}

		}

		private InteractiveSymbol GetInSituSymbolAtFrequency(GraphControl graphControl, InteractiveCurve inSituCurve, float x)
		{
			InteractiveSymbol symbolAtX = null;
			InteractiveSymbols symbols = inSituCurve.Symbols as InteractiveSymbols;
			int symbolsCount = symbols.Count;

			for (int i = 0; i < symbolsCount; i++)
			{
				InteractiveSymbol symbol = (InteractiveSymbol)symbols[i];
				if (symbol.X == x)
				{
					symbolAtX = symbol;
					break;
				}
			}

			return symbolAtX;
		}

		private Symbol GetHighlightSymbol(GraphControl graphControl)
		{
			// The highlight curve holds one symbol, but it is empty after ReplaceHighLightSymbol
			// runs in BCL mode. Then a symbol at the manager's highlight position is returned,
			// which is not added to the curve.
			if (_highlightSymbolCurve.Symbols.Count == 0)
			{
				Tuple<int, double> symbolPosition = _inSituAudiometerManager.GetHighLightSymbolPosition();
				return new Symbol(symbolPosition.Item1, (float)symbolPosition.Item2, false, defaultSymbolStyle, false);
			}
			return _highlightSymbolCurve.Symbols[0];
		}

		private void MoveSymbol(Symbol symbol, float x, float y)
		{
			// Moved in place without a re-sort. Callers pass the X the symbol was found at, so
			// only Y changes and the order holds.
			symbol.X = x;
			symbol.Y = y;
		}
		
		private void UpdatePointOnPrimaryInSituCurve(GraphControl graphControl, float x, float y)
		{
			// Both values are truncated, e.g. a level of 42.7 is sent as 42.
			_inSituAudiometerManager.UpdatePointOnPrimaryInSituCurve((int) x, (int) y);
		}

		private void MoveHighlightSymbol(GraphControl graphControl, float x, float y)
		{
			// The interactive symbol is built only to pass coordinates.
			ReplaceHighLightSymbol(GetCreateInSituSymbolMethodForGraphControl()(x, y));
		}

		private Region GetTonePresentationRegion(GraphControl graphControl)
		{
			return _tonePresentationRangeRegion;
		}
		#endregion

		#region Keyboard action
		
		private void HandleMouseWheel(object sender, MouseEventArgs e)
		{
			GraphControl graphControl = (GraphControl) sender;

			// Integer division: a Delta of 120 gives 1 and steps up once, -240 gives -2 and steps
			// down once, and any Delta between -119 and 119 gives 0 and does nothing.
			if ((e.Delta/Y_GRID_SPAN) > 0)
			{
				HandleUp(graphControl);
			}
			else if ((e.Delta/Y_GRID_SPAN) < 0)
			{
				HandleDown(graphControl);
			}
		}

		/// <summary>
		/// Handles mouse down event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
		private void HandleMouseDown(object sender, MouseEventArgs e)
		{
			// Remembered for HandleMouseClick, which ignores the click if the pointer moved too
			// far since this point.
			mouseDownedPoint = e.Location;
		}

		private void HandleMouseClick(object sender, MouseEventArgs e)
		{
			GraphControl graphControl = (GraphControl) sender;
			RectangleF rect = graphControl.GraphRectangle;

			if (rect.Contains(e.X, e.Y))
			{
				// The click counts only inside a 24×24 px square around the mouse-down point. With
				// a mouse-down at (100,100), the square is 88 to 112, right edge excluded: a
				// release at (111,90) counts, one at (112,100) does not.
				if (RectangleF.FromLTRB(mouseDownedPoint.X - 12, mouseDownedPoint.Y - 12, mouseDownedPoint.X + 12, mouseDownedPoint.Y + 12).Contains(e.X, e.Y))
				{
					if (e.Button == MouseButtons.Left)
					{
						// Both coordinates are snapped by the axes to grid lines, so the manager
						// receives grid frequencies and levels.
						float freq = graphControl.XAxis.SnapToGridLine(graphControl.GraphRectangle, e.X);
						float level = graphControl.YAxis.SnapToGridLine(graphControl.GraphRectangle, e.Y);

						// Estimated points are allowed
						if (_inSituAudiometerManager.IsPointWithinPresentationRange((int)freq, level))
						{
							UpdatePointOnPrimaryInSituCurve(graphControl, freq, level);
						}
						else
						{
							// A click outside the presentation range counts only when the primary
							// curve already has a point at that frequency whose value equals the
							// snapped level exactly.
							AudiogramCurve estimatedATLCurve = _inSituAudiometerManager.GetPrimaryInSituCurve().Curve;
							if (estimatedATLCurve.ContainsKey((int)freq) && estimatedATLCurve[(int)freq].Value == level)
							{
								UpdatePointOnPrimaryInSituCurve(graphControl, freq, level);
							}
						}
					}
					else if (e.Button == MouseButtons.Right)
					{
						#region ContextMenu display 

						// Same menu setup as inSituSymbol_Click, used for clicks on the plot area.
						deletePointToolStripMenuItem.Visible = true;
						deletePointToolStripMenuItem.Enabled = GetInSituDisplayCurve().Symbols.Count > 0;

						resetCurveToolStripMenuItem.Visible = true;
						
						presentToneToolStripMenuItem.Visible = true;

						presentToneToolStripMenuItem.Enabled = _inSituAudiometerManager.AllowedToPresentTone();
						
						deletePointToolStripMenuItem.Tag = graphControl;
						resetCurveToolStripMenuItem.Tag = graphControl;
						presentToneToolStripMenuItem.Tag = graphControl;
						contextMenuStrip.Show(graphControl, e.Location);

						#endregion ContextMenu display
					}
				}
			}
		}
		
		/// <summary>
		/// Handles up action.
		/// </summary>
		/// <param name="graphControl">The graph control.</param>
		private void HandleUp(GraphControl graphControl)
		{
			// graphControl is unused here and in the other direction handlers; the manager does
			// the work.
			_inSituAudiometerManager.HandleUpArrow();
		}

		/// <summary>
		/// Handles down action.
		/// </summary>
		/// <param name="graphControl">The graph control.</param>
		private void HandleDown(GraphControl graphControl)
		{
			_inSituAudiometerManager.HandleDownArrow();
		}

		/// <summary>
		/// Handles right action.
		/// </summary>
		/// <param name="graphControl">The graph control.</param>
		private void HandleRight(GraphControl graphControl)
		{
			_inSituAudiometerManager.HandleRightArrow();
		}

		/// <summary>
		/// Handles left action.
		/// </summary>
		/// <param name="graphControl">The graph control.</param>
		private void HandleLeft(GraphControl graphControl)
		{
			_inSituAudiometerManager.HandleLeftArrow();
		}

		private void HandleDeleteInSituSymbol(GraphControl graphControl)
		{
			// Deletes the symbol at the highlight's X. When the highlight curve is empty, the
			// manager's highlight X is used instead. The highlight is then rebuilt where the
			// manager now places it.
			Symbol symbol = GetHighlightSymbol(graphControl);
			RemoveInSituSymbol(graphControl, symbol.X);

			Tuple<int, double> symbolPosition = _inSituAudiometerManager.GetHighLightSymbolPosition();
			MoveHighlightSymbol(graphControl, symbolPosition.Item1, (float)symbolPosition.Item2);
		}

		/// <summary>
		/// Handles Up or PageUp key-down event.
		/// </summary>
		/// <param name="graphControl">The graph control.</param>
		private void HandleUpKeyOrPageUpKey(GraphControl graphControl)
		{
			HandleUp(graphControl);
		}

		/// <summary>
		/// Handles Down or PageDown key-down event.
		/// </summary>
		/// <param name="graphControl">The graph control.</param>
		private void HandleDownKeyOrPageDownKey(GraphControl graphControl)
		{
			HandleDown(graphControl);
		}

		/// <summary>
		/// Handles right key-down event.
		/// </summary>
		/// <param name="graphControl">The graph control.</param>
		private void HandleRightKey(GraphControl graphControl)
		{
			HandleRight(graphControl);
		}

		/// <summary>
		/// Handles left key-down event.
		/// </summary>
		/// <param name="graphControl">The graph control.</param>
		private void HandleLeftKey(GraphControl graphControl)
		{
			HandleLeft(graphControl);
		}

		private void HandleDeleteKey(GraphControl graphControl)
		{
			HandleDeleteInSituSymbol(graphControl);
		}

		private void HandleSpaceKey(GraphControl graphControl, bool startPlaying)
		{
			HandleTonePresentation(startPlaying);
		}

		private void HandleTonePresentation(bool startPlaying)
		{
			if (startPlaying)
			{
                // The flag blocks repeated starts from Space auto-repeat and double-clicks until
                // ToneFinished clears it. It becomes true only if StartPlayingTone returns true.
                if (!_tonePresentationInProgress && _inSituAudiometerManager.AllowedToPresentTone())
				{
				
					_tonePresentationInProgress = _inSituAudiometerManager.StartPlayingTone();
				}
			}
			else
			{
				// Stop is sent whatever the flag says; the flag stays set until ToneFinished.
				_inSituAudiometerManager.StopPlayingTone();
			}
		}
		#endregion
		
		private void UpdateTonePresentationRegion()
		{
			// Null before InitializeComponent assigns it and after UnDecorate.
			if (null == _tonePresentationRangeCurve)
			{
				return;
			}

			Zenrovio.Hia.Audiology.Curve tonePresentationRangeULS;
			Zenrovio.Hia.Audiology.Curve tonePresentationRangeLLS;
			_inSituAudiometerManager.GetTonePresentationRange(out tonePresentationRangeULS, out tonePresentationRangeLLS);

			// All three are rebuilt from scratch, so repeated calls do not append duplicate
			// points.
			_tonePresentationRangeRegion.Points.Clear();
			_tonePresentationRegionInteractivityMask.Points.Clear();
			_tonePresentationRangeCurve.Symbols.Clear();

			// The first pass walks ULS in key-index order and the second walks LLS backwards. The
			// points trace one edge forward and the other back, forming one closed outline.
			for (int i = 0; i < tonePresentationRangeULS.Count; i++)
			{
				int frequencyInHz = tonePresentationRangeULS.Keys[i];
				float yValue = (float)tonePresentationRangeULS[frequencyInHz];

				float frequencyInHzForInSituToneRegionInteractivityMask;
				// The mask replaces the first and last x with FREQUENCY_CENTER_125_500 and
				// FREQUENCY_CENTER_4000_8000. For example, ULS keys 125, 250, …, 8000 give mask x
				// values 176, 250, …, 4899.
				if (i == 0)
				{
					frequencyInHzForInSituToneRegionInteractivityMask = (float) FREQUENCY_CENTER_125_500;
				}
				else if (i == tonePresentationRangeULS.Count - 1)
				{
					frequencyInHzForInSituToneRegionInteractivityMask = (float) FREQUENCY_CENTER_4000_8000;
				}
				else
				{
					frequencyInHzForInSituToneRegionInteractivityMask = frequencyInHz;
				}
				
				// ULS mask points sit 2.5 dB below the ULS value and LLS mask points 2.5 dB above,
				// e.g. ULS 100 gives 97.5 and LLS 20 gives 22.5.
				_tonePresentationRegionInteractivityMask.Points.Add(new PointF(frequencyInHzForInSituToneRegionInteractivityMask, yValue - 2.5f));
				_tonePresentationRangeRegion.Points.Add(new PointF(frequencyInHz, yValue));
				_tonePresentationRangeCurve.Symbols.Add(new Symbol(frequencyInHz, yValue, false, defaultSymbolStyle, false));
			}

			for (int i = tonePresentationRangeLLS.Count - 1; i >= 0; i--)
			{
				int frequencyInHz = tonePresentationRangeLLS.Keys[i];
				float yValue = (float)tonePresentationRangeLLS[frequencyInHz];

				float frequencyInHzForInSituToneRegionInteractivityMask;
				// The loop runs backwards, so index 0 comes last and the mask outline ends at 176.
				if (i == 0)
				{
					frequencyInHzForInSituToneRegionInteractivityMask = (float)FREQUENCY_CENTER_125_500;
				}
				else if (i == tonePresentationRangeLLS.Count - 1)
				{
					frequencyInHzForInSituToneRegionInteractivityMask = (float)FREQUENCY_CENTER_4000_8000;
				}
				else
				{
					frequencyInHzForInSituToneRegionInteractivityMask = frequencyInHz;
				}
				
				_tonePresentationRegionInteractivityMask.Points.Add(new PointF(frequencyInHzForInSituToneRegionInteractivityMask, yValue + 2.5f));
				_tonePresentationRangeRegion.Points.Add(new PointF(frequencyInHz, yValue));
				_tonePresentationRangeCurve.Symbols.Add(new Symbol(frequencyInHz, yValue, false, defaultSymbolStyle, false));
			}

			// Add a symbol so the closedness of the tonePresentationRangeRegion curve is guaranteed.
			int firstFrequency = tonePresentationRangeULS.Keys[0];
			// Keys[0] needs ULS to hold at least one point.
			_tonePresentationRangeCurve.Symbols.Add(new Symbol(firstFrequency, 
				(float) tonePresentationRangeULS[firstFrequency], false, defaultSymbolStyle, false));
		}

		private void UpdateGrayCurve(InSituAudiometerManager.PrimaryInSituCurveMode inSituCurveMode)
		{
			// Returns early while the mode's gray curve is null; InitializeComponent assigns each
			// field before calling this.
			if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.ATL
				&& null == _grayATLCurve)
			{
				return;
			}
			if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.UCL
				&& null == _grayUCLCurve)
			{
				return;
			}
			if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.BCL
				&& null == _grayBCLCurve)
			{
				return;
			}

			Zenrovio.Graphing.GraphControl.Curve backgroundCurve = GetBackgroundCurve(inSituCurveMode);
			// Cleared and refilled from the manager's background curve for the mode.
			backgroundCurve.Symbols.Clear();
			Image image = null;

			AudiogramCurve insituCurve = _inSituAudiometerManager.GetBackgroundInSituCurve(inSituCurveMode);
			// One symbol per frequency key of that curve.
			foreach (int frequency in insituCurve.Keys)
			{
				if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.ATL)
				{
					if (insituCurve[frequency].AudiogramPointType == AudiogramPointType.Estimated)
					{
						image = Side == Side.Right
							? (Image)this.ResourceManager.GetObject("symbolAG_NOrespACunmaskRT_gray")
							: (Image)this.ResourceManager.GetObject("symbolAG_NOrespACunmaskLT_gray");
					}
					else
					{
						image = Side == Side.Right
							? (Image)this.ResourceManager.GetObject("symbolAG_ACunmaskRT_gray")
							: (Image)this.ResourceManager.GetObject("symbolAG_ACunmaskLT_gray");
					}
				}
				else if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.UCL)
				{
					image = (Image)this.ResourceManager.GetObject("symbolAG_UCLunmask_gray");
				}
				else if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.BCL)
				{
					if (insituCurve[frequency].AudiogramPointType == AudiogramPointType.Estimated)
					{
						image = Side == Side.Right
							? (Image)this.ResourceManager.GetObject("symbolAG_NOrespBCunmaskRT_gray")
							: (Image)this.ResourceManager.GetObject("symbolAG_NOrespBCunmaskLT_gray");
					}
					else
					{
						image = Side == Side.Right
							? (Image)this.ResourceManager.GetObject("symbolAG_BCunmaskRT_gray")
							: (Image)this.ResourceManager.GetObject("symbolAG_BCunmaskLT_gray");
					}
				}			

				// In ATL and UCL only Estimated points show their symbol, while in BCL every point
				// does. Hidden symbols are still added to the curve.
				bool visible = insituCurve[frequency].AudiogramPointType == AudiogramPointType.Estimated ||
					inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.BCL;

				float frequencyInHz = frequency;
				float intensityInDb = (float)insituCurve[frequency].Value;
				// BCL symbols shift by -9 on the right side and 9 on the left; other modes use 0.
				float offset = GetInSituCurveGraphSymbolOffset(inSituCurveMode);
				backgroundCurve.Symbols.Add(new Symbol(frequencyInHz, intensityInDb, visible, new SymbolStyle(SymbolType.PixmapMask, 25, 25,
					offset, 0, 0, SystemColors.WindowFrame, 1.0f, SystemColors.WindowFrame, false, false, image), true));
			}
		}

		/// <summary>
		/// calledDuringInitialization keeps handlers off the new symbols. InitializeComponent
		/// passes true, and handlers are attached later through AttachToInSituSymbolEvents on a
		/// mode change or an enable event.
		/// </summary>
		private void UpdatePrimaryInSituCurve(InSituAudiometerManager.PrimaryInSituCurveMode inSituCurveMode, bool calledDuringInitialization)
		{
			if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.ATL && null == _primaryInSituATLCurve)
			{
				return;
			}

			if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.BCL && null == _primaryInSituBCLCurve)
			{
				return;
			}

			if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.UCL && null == _primaryInSituUCLCurve)
			{
				return;
			}
			
			InteractiveCurve inSituCurve = GetInSituDisplayCurve(inSituCurveMode);
			InteractiveSymbols inSituSymbols = inSituCurve.Symbols as InteractiveSymbols;

			// Handlers are detached before Clear, so the discarded symbols keep no references to
			// this decorator.
			foreach (InteractiveSymbol inSituSymbol in inSituSymbols)
			{
				DetachFromInSituSymbolEvent(inSituSymbol);
			}

			inSituCurve.Symbols.Clear();
			Image image = null;

			// Uses the manager's curve for the given mode, not for its current mode.
			AudiogramCurve insituCurve = _inSituAudiometerManager.GetPrimaryInSituCurve(inSituCurveMode).Curve;

			foreach (int frequency in insituCurve.Keys)
			{
				float frequencyInHz = frequency;
				float intensityInDb = (float)insituCurve[frequency].Value;
				float offset = GetInSituCurveGraphSymbolOffset(inSituCurveMode);
				AudiogramPointType type = insituCurve[(int)frequencyInHz].AudiogramPointType;
				if (InSituAudiometerManager.PrimaryInSituCurveMode.ATL == inSituCurveMode)
				{
				    if (type == AudiogramPointType.Standard)
						image = Side == Side.Right
							? (Image)this.ResourceManager.GetObject("symbolAG_ACunmaskRT")
							: (Image)this.ResourceManager.GetObject("symbolAG_ACunmaskLT");
					else
						image = Side == Side.Right
							? (Image)this.ResourceManager.GetObject("symbolAG_NOrespACunmaskRT")
							: (Image)this.ResourceManager.GetObject("symbolAG_NOrespACunmaskLT");
				}
				else if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.UCL)
				{
					// UCL symbol color different for AS-LT
					image = Side == Side.Right
						? (Image)this.ResourceManager.GetObject("symbolAG_UCLunmaskRT_red")
						: (Image)this.ResourceManager.GetObject("symbolAG_UCLunmaskLT_blue");

				}
				else if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.BCL)
				{
				    if (type == AudiogramPointType.Standard)
						image = Side == Side.Right
							? (Image)this.ResourceManager.GetObject("symbolAG_BCunmaskRT")
							: (Image)this.ResourceManager.GetObject("symbolAG_BCunmaskLT");
					else
						image = Side == Side.Right
							? (Image)this.ResourceManager.GetObject("symbolAG_NOrespBCunmaskRT")
							: (Image)this.ResourceManager.GetObject("symbolAG_NOrespBCunmaskLT");
				}

				// Estimated points pass true as the third constructor argument, as the
				// Create*InSituSymbol methods do.
				bool checkMaxMinLevel = type == AudiogramPointType.Estimated;

				SymbolStyle symbolStyle = new SymbolStyle(SymbolType.PixmapMask, 25, 25,
					offset, 0, 0, SystemColors.WindowFrame, 1.0f, SystemColors.WindowFrame, false, false, image);

				// Symbols rebuilt here use Cursors.Default and the BCL offset, while those from
				// Create*InSituSymbol use Cursors.Hand and no offset.
				InteractiveSymbol inSituSymbol = new InteractiveSymbol(frequencyInHz, intensityInDb, checkMaxMinLevel,
					symbolStyle, true, 0, Cursors.Default, false, defaultSymbolStyle, false, defaultSymbolStyle, false, true, symbolStyle);

				inSituCurve.Symbols.Add(inSituSymbol as Symbol);

				if (false == calledDuringInitialization)
				{
					AttachToInSituSymbolEvent(inSituSymbol, GraphControl);
				}
			}

			// Sorted once after all points are appended.
			inSituCurve.Symbols.Sort();
		}

		private float GetInSituCurveGraphSymbolOffset(InSituAudiometerManager.PrimaryInSituCurveMode inSituCurveMode)
		{
			float offset = 0;
			if (inSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.BCL)
			{
				// -9 for Right, 9 for any other side.
				offset = Side == Side.Right ? -9 : 9;
			}
			return offset;
		}
		
		/// <summary>
		/// handler for PulsedBorderHighLight timer, toggle graph border and force repaint.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PulsedBorderHighLightTimerCallback(Object sender, EventArgs e)
		{
			// Stops only when a stop was requested and at least PULSEDBORDERHIGHLIGHT_MINCOUNT
			// highlight phases were shown. Trace from count 1: tick 1 restores, tick 2 highlights
			// (count 2), tick 3 restores, tick 4 highlights (count 3). After a stop request, the
			// next tick restores the border and disposes the timer.
			if (_pulsedBorderHighLightTimerStopRequested && _pulsedBorderHighLightTimerCount >= PULSEDBORDERHIGHLIGHT_MINCOUNT)
			{
				if (null != _pulsedBorderHighLightTimer)
				{
					_pulsedBorderHighLightTimer.Stop();
					// Tick is unsubscribed before Dispose. The field is nulled, so
					// HighLightBorderEvent saves a fresh border next time.
					_pulsedBorderHighLightTimer.Tick -= PulsedBorderHighLightTimerCallback;
					_pulsedBorderHighLightTimer.Dispose();
					_pulsedBorderHighLightTimer = null;
				}

				GraphControl.GraphBorder.LineStyle.Color = _oldGraphBorderColor;
				GraphControl.GraphBorder.LineStyle.Width = _oldGraphBorderWidth;
			}
			else
			{
				// The phase is read from the width. A width equal to the saved one means the
				// border is plain now, so this tick highlights it and counts one more phase.
				if (GraphControl.GraphBorder.LineStyle.Width == _oldGraphBorderWidth)
				{
					_pulsedBorderHighLightTimerCount++;
					
					if (Side == Side.Left)
					{
						GraphControl.GraphBorder.LineStyle.Color = ColorTheme.GetColor(ThemeColor.AudiometryInSituGraphLeftBorder);
					}
					else if (Side == Side.Right)
					{
						GraphControl.GraphBorder.LineStyle.Color = ColorTheme.GetColor(ThemeColor.AudiometryInSituGraphRightBorder);
					}

					GraphControl.GraphBorder.LineStyle.Width = 3;
				}
				else
				{
					GraphControl.GraphBorder.LineStyle.Color = _oldGraphBorderColor;
					GraphControl.GraphBorder.LineStyle.Width = _oldGraphBorderWidth;
				}
			}
		}

		private void ShortToneTimerCallback(object sender, EventArgs e)
		{
			// Stops the tone, then disposes itself, which makes the timer one-shot.
			HandleTonePresentation(false);
			if (_shortToneTimer != null)
			{
				_shortToneTimer.Stop();
				_shortToneTimer.Tick -= ShortToneTimerCallback;
				_shortToneTimer.Dispose();
				_shortToneTimer = null;
			}
		}

		/// <summary>
		/// Set interactivity flags for the curves depending on the presentation.
		/// </summary>
		private void UpdateInteractivityPrimaryInSituCurves()
		{
			// Exactly one of the three primary curves becomes interactive, chosen by the manager's
			// current mode; a curve's symbol list is touched only when non-empty.
			if (_inSituAudiometerManager.InSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.ATL)
			{
				if (null != _primaryInSituATLCurve)
				{
					_primaryInSituATLCurve.Interactive = true;
					if (_primaryInSituATLCurve.Symbols.Count > 0)
					{
						(_primaryInSituATLCurve.Symbols as InteractiveSymbols).Interactive = true;
					}
				}

				if (null != _primaryInSituBCLCurve)
				{
					_primaryInSituBCLCurve.Interactive = false;
					if (_primaryInSituBCLCurve.Symbols.Count > 0)
					{
						(_primaryInSituBCLCurve.Symbols as InteractiveSymbols).Interactive = false;
					}
				}

				if (null != _primaryInSituUCLCurve)
				{
					_primaryInSituUCLCurve.Interactive = false;
					if (_primaryInSituUCLCurve.Symbols.Count > 0)
					{
						(_primaryInSituUCLCurve.Symbols as InteractiveSymbols).Interactive = false;
					}
				}
			}
			else
			if (_inSituAudiometerManager.InSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.BCL)
			{
				if (null != _primaryInSituBCLCurve)
				{
					_primaryInSituBCLCurve.Interactive = true;
					if (_primaryInSituBCLCurve.Symbols.Count > 0)
					{
						(_primaryInSituBCLCurve.Symbols as InteractiveSymbols).Interactive = true;
					}
				}

				if (null != _primaryInSituATLCurve)
				{
					_primaryInSituATLCurve.Interactive = false;
					if (_primaryInSituATLCurve.Symbols.Count > 0)
					{
						(_primaryInSituATLCurve.Symbols as InteractiveSymbols).Interactive = false;
					}
				}

				if (null != _primaryInSituUCLCurve)
				{
					_primaryInSituUCLCurve.Interactive = false;
					if (_primaryInSituUCLCurve.Symbols.Count > 0)
					{
						(_primaryInSituUCLCurve.Symbols as InteractiveSymbols).Interactive = false;
					}
				}
			}
			else if (_inSituAudiometerManager.InSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.UCL)
			{
				if (null != _primaryInSituUCLCurve)
				{
					_primaryInSituUCLCurve.Interactive = true;
					if (_primaryInSituUCLCurve.Symbols.Count > 0)
					{
						(_primaryInSituUCLCurve.Symbols as InteractiveSymbols).Interactive = true;
					}
				}

				if (null != _primaryInSituATLCurve)
				{
					_primaryInSituATLCurve.Interactive = false;
					if (_primaryInSituATLCurve.Symbols.Count > 0)
					{
						(_primaryInSituATLCurve.Symbols as InteractiveSymbols).Interactive = false;
					}
				}

				if (null != _primaryInSituBCLCurve)
				{
					_primaryInSituBCLCurve.Interactive = false;
					if (_primaryInSituBCLCurve.Symbols.Count > 0)
					{
						(_primaryInSituBCLCurve.Symbols as InteractiveSymbols).Interactive = false;
					}
				}
			}
		}

		/// <summary>
		/// Builds every graph object and adds it to GraphControl. These are the tone region, its
		/// transparent mask and outline curve, the primary curves filled without handlers, the gray
		/// curves, and a highlight curve with the green AC image at the manager's position. The x
		/// axis is logarithmic, 100–10000, with unlabeled lines at 750, 1500, 3000 and 6000. The y
		/// axis is reversed, shows 0–120, and has lines every 5 from -15 to 135. Lines divisible by
		/// 10 are interactive, e.g. -10 but not -15, since -15 % 10 is -5.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();

			#region tonePresentationRangeCurve
			Curve tonePresentationRangeCurve = new Curve();
			tonePresentationRangeCurve.CurveStyle = new CurveStyle(
				Color.FromArgb(97, 50, 129), 2, 
				System.Drawing.Drawing2D.DashStyle.Solid, 
				"10,1,1,1", 
				System.Drawing.Drawing2D.DashCap.Flat, 
				true, 
				CurveType.Line, 
				0);
			tonePresentationRangeCurve.LegendText = "tonePresentationRegionCurve";
			tonePresentationRangeCurve.Symbols.Visible = false;
			tonePresentationRangeCurve.Visible = true;
			tonePresentationRangeCurve.XAxis = AxisType.BottomAxis;
			tonePresentationRangeCurve.YAxis = AxisType.LeftAxis;
			#endregion

			#region tonePresentationRangeRegion
			Region tonePresentationRangeRegion = new Region();
			tonePresentationRangeRegion.RegionStyle = new RegionStyle(
				Color.FromArgb(48, 217, 193, 232),
				FillGradientType.None, 
				System.Drawing.SystemColors.Window, 
				true);
			tonePresentationRangeRegion.LegendText = "tonePresentationRegionRegion";
			tonePresentationRangeRegion.Visible = true;
			tonePresentationRangeRegion.XAxis = AxisType.BottomAxis;
			tonePresentationRangeRegion.YAxis = AxisType.LeftAxis;
			#endregion

			#region tonePresentationRegionInteractivityMask
			InteractiveRegion tonePresentationRegionInteractivityMask = new InteractiveRegion();
			tonePresentationRegionInteractivityMask.RegionStyle = new RegionStyle(
				Color.Transparent,
				FillGradientType.None, 
				System.Drawing.SystemColors.Window, 
				false);
			tonePresentationRegionInteractivityMask.LegendText = "tonePresentationRegionInteractivityMask";
			tonePresentationRegionInteractivityMask.Visible = true;
			tonePresentationRegionInteractivityMask.XAxis = AxisType.BottomAxis;
			tonePresentationRegionInteractivityMask.YAxis = AxisType.LeftAxis;
			#endregion

			_tonePresentationRangeCurve = tonePresentationRangeCurve;
			_tonePresentationRangeRegion = tonePresentationRangeRegion;
			_tonePresentationRegionInteractivityMask = tonePresentationRegionInteractivityMask;
			UpdateTonePresentationRegion();

			GraphControl.Regions.Add(tonePresentationRangeRegion);
			GraphControl.Regions.Add(tonePresentationRegionInteractivityMask);
			GraphControl.Curves.Add(tonePresentationRangeCurve);

			RegisterRegionForAutoEnableDisable(tonePresentationRangeRegion);
			RegisterCurveForAutoEnableDisable(tonePresentationRangeCurve);

			#region primaryInSituATLCurve
			InteractiveCurve primaryInSituATLCurve = new InteractiveCurve();
			CurveStyle baseCurveStyle = new CurveStyle(
				Side == Side.Right
					? ColorTheme.GetColor(ThemeColor.AudiometryInSituGraphRightBorder)
					: ColorTheme.GetColor(ThemeColor.AudiometryInSituGraphLeftBorder), 
				2, 
				System.Drawing.Drawing2D.DashStyle.Solid, 
				"10,1,1,1",
				System.Drawing.Drawing2D.DashCap.Flat, 
				true, 
				CurveType.Spline, 
				11f);
			primaryInSituATLCurve.Cursor = Cursors.Hand;
			primaryInSituATLCurve.CurveMouseDownable = false;
			primaryInSituATLCurve.CurveMouseDownCurveStyle = baseCurveStyle;
			primaryInSituATLCurve.CurveMouseDowned = false;
			primaryInSituATLCurve.CurveStyle = baseCurveStyle;
			primaryInSituATLCurve.Dragable = false;
			primaryInSituATLCurve.HitTestPadding = 0;
			primaryInSituATLCurve.LegendText = "primaryInSituATLCurve";
			primaryInSituATLCurve.MouseOverCurveStyle = baseCurveStyle;
			primaryInSituATLCurve.Selectable = false;
			primaryInSituATLCurve.Selected = false;
			primaryInSituATLCurve.SelectedCurveStyle = baseCurveStyle;
			primaryInSituATLCurve.Symbols.Visible = true;
			(primaryInSituATLCurve.Symbols as InteractiveSymbols).MultiSelect = false;
			primaryInSituATLCurve.Visible = true;
			primaryInSituATLCurve.XAxis = AxisType.BottomAxis;
			primaryInSituATLCurve.YAxis = AxisType.LeftAxis;

			_primaryInSituATLCurve = primaryInSituATLCurve;
			UpdatePrimaryInSituCurve(InSituAudiometerManager.PrimaryInSituCurveMode.ATL, true);
			GraphControl.Curves.Add(primaryInSituATLCurve);
			RegisterCurveForAutoEnableDisable(primaryInSituATLCurve);
			#endregion

			#region primaryInSituBCLCurve
			InteractiveCurve primaryInSituBCLCurve = new InteractiveCurve();
			CurveStyle selectedBCLCurveStyle = new CurveStyle(
				Side == Side.Right
					? ColorTheme.GetColor(ThemeColor.AudiometryInSituGraphRightBorder)
					: ColorTheme.GetColor(ThemeColor.AudiometryInSituGraphLeftBorder), 
				2, 
				System.Drawing.Drawing2D.DashStyle.Solid, 
				"10,1,1,1", 
				System.Drawing.Drawing2D.DashCap.Flat, 
				true, 
				CurveType.Spline, 
				11f);
			primaryInSituBCLCurve.Cursor = Cursors.Hand;
			primaryInSituBCLCurve.CurveMouseDownable = false;
			primaryInSituBCLCurve.CurveMouseDownCurveStyle = baseCurveStyle;
			primaryInSituBCLCurve.CurveMouseDowned = false;
			primaryInSituBCLCurve.CurveStyle = baseCurveStyle;
			primaryInSituBCLCurve.Dragable = false;
			primaryInSituBCLCurve.HitTestPadding = 0;
			primaryInSituBCLCurve.LegendText = "primaryInSituBCLCurve";
			primaryInSituBCLCurve.MouseOverCurveStyle = baseCurveStyle;
			primaryInSituBCLCurve.Selectable = false;
			primaryInSituBCLCurve.Selected = false;
			primaryInSituBCLCurve.SelectedCurveStyle = selectedBCLCurveStyle;
			primaryInSituBCLCurve.Symbols.Visible = true;
			(primaryInSituBCLCurve.Symbols as InteractiveSymbols).MultiSelect = false;
			primaryInSituBCLCurve.Visible = true;
			primaryInSituBCLCurve.XAxis = AxisType.BottomAxis;
			primaryInSituBCLCurve.YAxis = AxisType.LeftAxis;

			_primaryInSituBCLCurve = primaryInSituBCLCurve;
			UpdatePrimaryInSituCurve(InSituAudiometerManager.PrimaryInSituCurveMode.BCL, true);
			GraphControl.Curves.Add(primaryInSituBCLCurve);
			RegisterCurveForAutoEnableDisable(primaryInSituBCLCurve);
			#endregion

			#region primaryInSituUCLCurve
			InteractiveCurve primaryInSituUCLCurve = new InteractiveCurve();
			baseCurveStyle = new CurveStyle(
				Side == Side.Right
					? ColorTheme.GetColor(ThemeColor.AudiometryInSituGraphRightBorder)
					: ColorTheme.GetColor(ThemeColor.AudiometryInSituGraphLeftBorder), 
				2, 
				System.Drawing.Drawing2D.DashStyle.Solid,
				"10,1,1,1", 
				System.Drawing.Drawing2D.DashCap.Flat, 
				true, 
				CurveType.Spline, 
				11f);
			primaryInSituUCLCurve.Cursor = Cursors.Hand;
			primaryInSituUCLCurve.CurveMouseDownable = false;
			primaryInSituUCLCurve.CurveMouseDownCurveStyle = baseCurveStyle;
			primaryInSituUCLCurve.CurveMouseDowned = false;
			primaryInSituUCLCurve.CurveStyle = baseCurveStyle;
			primaryInSituUCLCurve.Dragable = false;
			primaryInSituUCLCurve.HitTestPadding = 0;
			primaryInSituUCLCurve.LegendText = "primaryInSituUCLCurveStyle";
			primaryInSituUCLCurve.MouseOverCurveStyle = baseCurveStyle;
			primaryInSituUCLCurve.Selectable = false;
			primaryInSituUCLCurve.Selected = false;
			primaryInSituUCLCurve.SelectedCurveStyle = baseCurveStyle;
			primaryInSituUCLCurve.Symbols.Visible = true;
			(primaryInSituUCLCurve.Symbols as InteractiveSymbols).MultiSelect = false;
			primaryInSituUCLCurve.Visible = true;
			primaryInSituUCLCurve.XAxis = AxisType.BottomAxis;
			primaryInSituUCLCurve.YAxis = AxisType.LeftAxis;

			_primaryInSituUCLCurve = primaryInSituUCLCurve;
			UpdatePrimaryInSituCurve(InSituAudiometerManager.PrimaryInSituCurveMode.UCL, true);
			GraphControl.Curves.Add(primaryInSituUCLCurve);
			RegisterCurveForAutoEnableDisable(primaryInSituUCLCurve);
			#endregion

			#region grayATLCurve
			Curve grayATLCurve = new Curve();
			grayATLCurve.CurveStyle = new CurveStyle(
				Color.FromArgb(153, 153, 153), 2.5f, 
				System.Drawing.Drawing2D.DashStyle.Solid, 
				"10,1,1,1",
				System.Drawing.Drawing2D.DashCap.Flat, 
				true, 
				CurveType.Spline, 
				9f);
			grayATLCurve.LegendText = "grayATLCurve";
			grayATLCurve.Symbols.Visible = true;
			grayATLCurve.Visible = true;
			grayATLCurve.XAxis = AxisType.BottomAxis;
			grayATLCurve.YAxis = AxisType.LeftAxis;

			_grayATLCurve = grayATLCurve;
			UpdateGrayCurve(InSituAudiometerManager.PrimaryInSituCurveMode.ATL);

			GraphControl.Curves.Add(grayATLCurve);
			RegisterCurveForAutoEnableDisable(grayATLCurve);
			#endregion

			#region grayUCLCurve
			Curve grayUCLCurve = new Curve();
			grayUCLCurve.CurveStyle = new CurveStyle(Color.FromArgb(153, 153, 153), 2.5f, 
				System.Drawing.Drawing2D.DashStyle.Solid, 
				"10,1,1,1",
				System.Drawing.Drawing2D.DashCap.Flat, 
				true, 
				CurveType.Spline, 
				9f);
			grayUCLCurve.LegendText = "grayUCLCurve";
			grayUCLCurve.Symbols.Visible = true;
			grayUCLCurve.Visible = true;
			grayUCLCurve.XAxis = AxisType.BottomAxis;
			grayUCLCurve.YAxis = AxisType.LeftAxis;

			_grayUCLCurve = grayUCLCurve;
			UpdateGrayCurve(InSituAudiometerManager.PrimaryInSituCurveMode.UCL);

			GraphControl.Curves.Add(grayUCLCurve);
			RegisterCurveForAutoEnableDisable(grayUCLCurve);
			#endregion
			
			#region grayBCLCurve
			Curve grayBCLCurve = new Curve();
			grayBCLCurve.CurveStyle = new CurveStyle(Color.FromArgb(153, 153, 153), 2.5f, 
				System.Drawing.Drawing2D.DashStyle.Solid,
				"10,1,1,1", 
				System.Drawing.Drawing2D.DashCap.Flat, 
				true, 
				CurveType.Spline, 
				9f);
			grayBCLCurve.LegendText = "grayBCLCurve";
			grayBCLCurve.Symbols.Visible = true;
			grayBCLCurve.Visible = true;
			grayBCLCurve.XAxis = AxisType.BottomAxis;
			grayBCLCurve.YAxis = AxisType.LeftAxis;

			_grayBCLCurve = grayBCLCurve;
			UpdateGrayCurve(InSituAudiometerManager.PrimaryInSituCurveMode.BCL);

			GraphControl.Curves.Add(grayBCLCurve);
			RegisterCurveForAutoEnableDisable(grayBCLCurve);
			#endregion

			#region highlightSymbolCurve
			Curve highlightSymbolCurve = new Curve();
			highlightSymbolCurve.CurveStyle = new CurveStyle(
				SystemColors.WindowFrame, 
				1, 
				System.Drawing.Drawing2D.DashStyle.Solid,
				"10,1,1,1", 
				System.Drawing.Drawing2D.DashCap.Flat, 
				true, 
				CurveType.NoCurve, 
				0f);
			highlightSymbolCurve.LegendText = "highlightSymbolCurve";

			Image imageRight = (Image)this.ResourceManager.GetObject("symbolAG_ACunmaskRT_green");
			Image imageLeft = (Image)this.ResourceManager.GetObject("symbolAG_ACunmaskLT_green");

			Tuple<int, double> symbolPosition = _inSituAudiometerManager.GetHighLightSymbolPosition();

			highlightSymbolCurve.Symbols.Add(new Symbol(symbolPosition.Item1, (float)symbolPosition.Item2, false, new SymbolStyle(
				SymbolType.PixmapMask, 25, 25, 0, 0, 0, SystemColors.WindowFrame, 1.0f, SystemColors.WindowFrame, false, false,
				Side == Side.Right ? imageRight : imageLeft), true));
			
			highlightSymbolCurve.Symbols.Visible = true;
			highlightSymbolCurve.Visible = true;
			highlightSymbolCurve.XAxis = AxisType.BottomAxis;
			highlightSymbolCurve.YAxis = AxisType.LeftAxis;

			_highlightSymbolCurve = highlightSymbolCurve;
			
			GraphControl.Curves.Add(highlightSymbolCurve);
			RegisterCurveForAutoEnableDisable(highlightSymbolCurve);
			#endregion

			#region axis
			Color gridLinesColor = Color.FromArgb(228, 228, 228);
			XAxis xAxis = new XAxis();
			xAxis.GridLines.Add(new GridLine(125, new LineStyle(gridLinesColor, 1, 
				System.Drawing.Drawing2D.DashStyle.Solid,
				"10,1,1,1", 
				System.Drawing.Drawing2D.DashCap.Flat, 
				false), 
				new GridLineLabel("125", new Font("Segoe UI", 8), 
					Color.FromArgb(88, 89, 91), 0, new Border(new LineStyle(SystemColors.WindowFrame, 2, 
						System.Drawing.Drawing2D.DashStyle.Solid,
						"10,1,1,1", 
						System.Drawing.Drawing2D.DashCap.Flat, 
						false), 
						false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center
					), true));

			xAxis.GridLines.Add(new GridLine(250, new LineStyle(gridLinesColor, 1, 
				System.Drawing.Drawing2D.DashStyle.Solid,
				"10,1,1,1", 
				System.Drawing.Drawing2D.DashCap.Flat, 
				false),
				new GridLineLabel("250", new Font("Segoe UI", 8), 
					Color.FromArgb(88, 89, 91), 0, new Border(new LineStyle(SystemColors.WindowFrame, 2, 
						System.Drawing.Drawing2D.DashStyle.Solid,
						"10,1,1,1", 
						System.Drawing.Drawing2D.DashCap.Flat, 
						false), 
						false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center
					), true));

			xAxis.GridLines.Add(new GridLine(500, new LineStyle(gridLinesColor, 1, 
				System.Drawing.Drawing2D.DashStyle.Solid,
				"10,1,1,1", 
				System.Drawing.Drawing2D.DashCap.Flat, 
				false),
				new GridLineLabel("500", new Font("Segoe UI", 8), 
					Color.FromArgb(88, 89, 91), 0, new Border(new LineStyle(SystemColors.WindowFrame, 2, 
						System.Drawing.Drawing2D.DashStyle.Solid,
						"10,1,1,1", 
						System.Drawing.Drawing2D.DashCap.Flat, 
						false), 
						false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center
					), true));

			xAxis.GridLines.Add(new GridLine(750, new LineStyle(gridLinesColor, 1, 
				System.Drawing.Drawing2D.DashStyle.Solid,
				"10,1,1,1", 
				System.Drawing.Drawing2D.DashCap.Flat, 
				false),
				new GridLineLabel(string.Empty, new Font("Segoe UI", 8), 
					Color.FromArgb(88, 89, 91), 0, new Border(new LineStyle(SystemColors.WindowFrame, 2, 
						System.Drawing.Drawing2D.DashStyle.Solid,
						"10,1,1,1", 
						System.Drawing.Drawing2D.DashCap.Flat, 
						false), 
						false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center
					), true));

			xAxis.GridLines.Add(new GridLine(1000, new LineStyle(gridLinesColor, 1, 
				System.Drawing.Drawing2D.DashStyle.Solid,
				"10,1,1,1", 
				System.Drawing.Drawing2D.DashCap.Flat, 
				false),
				new GridLineLabel("1K", new Font("Segoe UI", 8), 
					Color.FromArgb(88, 89, 91), 0, new Border(new LineStyle(SystemColors.WindowFrame, 2, 
						System.Drawing.Drawing2D.DashStyle.Solid,
						"10,1,1,1", 
						System.Drawing.Drawing2D.DashCap.Flat, 
						false), 
						false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center
					), true));

			xAxis.GridLines.Add(new GridLine(1500, new LineStyle(gridLinesColor, 1, 
				System.Drawing.Drawing2D.DashStyle.Solid,
				"10,1,1,1",
				System.Drawing.Drawing2D.DashCap.Flat, 
				false),
				new GridLineLabel(string.Empty, new Font("Segoe UI", 8), 
					Color.FromArgb(88, 89, 91), 0, new Border(new LineStyle(SystemColors.WindowFrame, 2, 
						System.Drawing.Drawing2D.DashStyle.Solid,
						"10,1,1,1", 
						System.Drawing.Drawing2D.DashCap.Flat, 
						false), 
						false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center), true));

			xAxis.GridLines.Add(new GridLine(2000, new LineStyle(gridLinesColor, 1, 
				System.Drawing.Drawing2D.DashStyle.Solid,
				"10,1,1,1", 
				System.Drawing.Drawing2D.DashCap.Flat, 
				false),
				new GridLineLabel("2K", new Font("Segoe UI", 8), 
					Color.FromArgb(88, 89, 91), 0, new Border(new LineStyle(SystemColors.WindowFrame, 2, 
						System.Drawing.Drawing2D.DashStyle.Solid,
						"10,1,1,1", 
						System.Drawing.Drawing2D.DashCap.Flat, 
						false), 
						false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center), true));

			xAxis.GridLines.Add(new GridLine(3000, new LineStyle(gridLinesColor, 1, 
				System.Drawing.Drawing2D.DashStyle.Solid,
				"10,1,1,1", 
				System.Drawing.Drawing2D.DashCap.Flat, 
				false),
				new GridLineLabel(string.Empty, new Font("Segoe UI", 8), 
					Color.FromArgb(88, 89, 91), 0, new Border(new LineStyle(SystemColors.WindowFrame, 2, 
						System.Drawing.Drawing2D.DashStyle.Solid,
						"10,1,1,1", 
						System.Drawing.Drawing2D.DashCap.Flat, 
						false), 
						false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center
					), true));

			xAxis.GridLines.Add(new GridLine(4000, new LineStyle(gridLinesColor, 1, 
				System.Drawing.Drawing2D.DashStyle.Solid,
				"10,1,1,1",
				System.Drawing.Drawing2D.DashCap.Flat, 
				false),
				new GridLineLabel("4K", new Font("Segoe UI", 8), 
					Color.FromArgb(88, 89, 91), 0, new Border(new LineStyle(SystemColors.WindowFrame, 2, 
						System.Drawing.Drawing2D.DashStyle.Solid,
						"10,1,1,1", 
						System.Drawing.Drawing2D.DashCap.Flat, 
						false), 
						false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center), true));

			xAxis.GridLines.Add(new GridLine(6000, new LineStyle(gridLinesColor, 1, 
				System.Drawing.Drawing2D.DashStyle.Solid, 
				"10,1,1,1",
				System.Drawing.Drawing2D.DashCap.Flat, 
				false),
				new GridLineLabel(string.Empty, new Font("Segoe UI", 8), 
					Color.FromArgb(88, 89, 91), 0, new Border(new LineStyle(SystemColors.WindowFrame, 2, 
						System.Drawing.Drawing2D.DashStyle.Solid,
						"10,1,1,1", 
						System.Drawing.Drawing2D.DashCap.Flat, 
						false), 
						false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center
					), true));

			xAxis.GridLines.Add(new GridLine(8000, new LineStyle(gridLinesColor, 1, 
				System.Drawing.Drawing2D.DashStyle.Solid,
				"10,1,1,1", 
				System.Drawing.Drawing2D.DashCap.Flat, 
				false),
				new GridLineLabel("8K", new Font("Segoe UI", 8), 
					Color.FromArgb(88, 89, 91), 0, new Border(new LineStyle(SystemColors.WindowFrame, 2, 
						System.Drawing.Drawing2D.DashStyle.Solid,
						"10,1,1,1", 
						System.Drawing.Drawing2D.DashCap.Flat, 
						false), 
						false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center
					), true));
			xAxis.GridLines.Visible = true;
			xAxis.Label = new AxisLabel();
			xAxis.Label.Visible = false;
			xAxis.Logarithmic = true;
			xAxis.Max = 10000;
			xAxis.Min = 100;
			xAxis.Reversed = false;
			xAxis.Visible = true;

			GraphControl.XAxis = xAxis;

			YAxis yAxis = new InteractiveYAxis();
			for (int intensity = MINIMUM_Y_AXIS; intensity <= MAXIMUM_Y_AXIS; intensity += 5)
			{
				var gridLineStyle = new LineStyle();
				gridLineStyle.Color = Color.FromArgb(228, 228, 228);

				var gridLineLabel = new GridLineLabel();
				gridLineLabel.Value = intensity.ToString(CultureInfo.CurrentCulture);
				gridLineLabel.Font = new Font("Segoe UI", 8);
				gridLineLabel.Color = Color.FromArgb(88, 89, 91);
				gridLineLabel.AntiAliased = true;
				gridLineLabel.Alignment = StringAlignment.Near;

				if (intensity % 10 == 0)
				{
					InteractiveGridLine interactiveGridLine = new InteractiveGridLine(
						intensity,
						gridLineStyle,
						gridLineLabel,
						true,
						5,
						true);
					yAxis.GridLines.Add(interactiveGridLine);
				}
				else
				{
					yAxis.GridLines.Add(new GridLine(intensity, gridLineStyle, gridLineLabel, false));
				}
			}
			yAxis.GridLines.Visible = true;

			yAxis.Label = new AxisLabel(UITranslator.GetString(
				InspireStringEnums.InspireStringKeys.XM_GRAPH_INSITU_AUDIOMETRY_INSITU_YAXIS_TITLE), 
				new Font("Segoe UI", 8f, FontStyle.Regular), Color.FromArgb(88, 89, 91), 0, new Border(new LineStyle(SystemColors.WindowFrame, 2,
						System.Drawing.Drawing2D.DashStyle.Solid,
						"10,1,1,1",
						System.Drawing.Drawing2D.DashCap.Flat,
						false),
				false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center);

			yAxis.Logarithmic = false;

			yAxis.Min = 0;
			yAxis.Max = yAxis.Min + Y_GRID_SPAN;
			yAxis.Reversed = true;
			yAxis.Visible = true;

			GraphControl.YAxis = yAxis;
			#endregion
			
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new System.Drawing.Size(139, 70);

			this.presentToneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.presentToneToolStripMenuItem.Name = "presentToneToolStripMenuItem";
			this.presentToneToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
			this.presentToneToolStripMenuItem.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.GRAPH_INSITU_AUDIOMETRY_CONTEXTMENU_PRESENT_TONE);
			this.presentToneToolStripMenuItem.Click += new System.EventHandler(this.presentToneToolStripMenuItem_Click);

			this.deletePointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deletePointToolStripMenuItem.Name = "deletePointToolStripMenuItem";
			this.deletePointToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
			this.deletePointToolStripMenuItem.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.GRAPH_INSITU_AUDIOMETRY_CONTEXTMENU_DELETE_SYMBOL);
			this.deletePointToolStripMenuItem.Click += new System.EventHandler(this.deletePointToolStripMenuItem_Click);
			
			this.resetCurveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.resetCurveToolStripMenuItem.Name = "resetCurveToolStripMenuItem";
			this.resetCurveToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
			this.resetCurveToolStripMenuItem.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.GRAPH_INSITU_AUDIOMETRY_CONTEXTMENU_RESTART_INSITU_TESTING);
			this.resetCurveToolStripMenuItem.Click += new System.EventHandler(this.resetCurveToolStripMenuItem_Click);

			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.presentToneToolStripMenuItem,
				this.deletePointToolStripMenuItem,
				this.resetCurveToolStripMenuItem});

			UpdateInteractivityPrimaryInSituCurves();
		}

		#region Fields

		/// <summary>
		/// Set once in the constructor; every handler and all curve data go through it.
		/// </summary>
		private InSituAudiometerManager _inSituAudiometerManager;

		/// <summary>
		/// Determines whether a tone presentation is going on.
		/// Starting a tone presentation is guarded against reentrance.
		/// </summary>
		private bool _tonePresentationInProgress;

		/// <summary>
		/// Use to keep oldGraphBorderColor.
		/// </summary>
		private Color _oldGraphBorderColor;

		/// <summary>
		/// Use to keep oldGraphBorderWidth.
		/// </summary>
		private float _oldGraphBorderWidth;

		/// <summary>
		/// Non-null only while the border blinks. HighLightBorderEvent also checks it to decide
		/// whether to save the current border.
		/// </summary>
		private Timer _pulsedBorderHighLightTimer;
		/// <summary>
		/// Indicates _pulsedBorderHighLightTimer should not be executed if set to true.
		/// </summary>
		private bool _pulsedBorderHighLightTimerStopRequested;

		/// <summary>
		/// How many times _pulsedBorderHighLightTimer has been executed.
		/// </summary>
		private int _pulsedBorderHighLightTimerCount;

		/// <summary>
		/// Non-null while a short tone from a double-click or the menu is pending its stop.
		/// </summary>
		private Timer _shortToneTimer;

		/// <summary>
		/// Milliseconds between blink phases.
		/// </summary>
		private const int BLINKING_PERIOD = 224;
		
		/// <summary>
		/// Highlight phases that must have been shown before a requested stop takes effect.
		/// </summary>
		private const int PULSEDBORDERHIGHLIGHT_MINCOUNT = 3;

		/// <summary>
		/// Milliseconds a short tone plays before HandleTonePresentation(false) stops it.
		/// </summary>
		private const int SHORT_TONE_PERIOD = 250;

		private const float GRAPHBORDERWIDTH_WHEN_HIGHLIGHTED = 3f;

        /// <summary>
        /// Mask x used in place of the first ULS or LLS frequency in UpdateTonePresentationRegion.
        /// </summary>
        private const float FREQUENCY_CENTER_125_500 = 176f;

        /// <summary>
        /// Mask x used in place of the last ULS or LLS frequency in UpdateTonePresentationRegion.
        /// </summary>
        private const float FREQUENCY_CENTER_4000_8000 = 4899f;

		/// <summary>
		/// Size of symbols from Create*InSituSymbol; other symbols use a literal 25.
		/// </summary>
		private const int INSITU_SYMBOL_WIDTH = 25;

		private const int INSITU_SYMBOL_HEIGHT = 25;
		
		/// <summary>
		/// Recreated by each InitializeComponent; contextMenuStrip is created inside it, so Dispose
		/// releases the menu through it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Empty until the first mouse-down, so a click without a prior mouse-down is compared with
		/// (0,0).
		/// </summary>
		private Point mouseDownedPoint = Point.Empty;
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// Disposes only the components container; curves and manager subscriptions are removed
			// by UnDecorate, not here.
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		#endregion
	}
}
