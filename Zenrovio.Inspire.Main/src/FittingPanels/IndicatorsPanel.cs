/*
 * A fitting panel for indicator tones. It lays out one table row per tone for the right and left
 * sides, each side with a graph that can be shown or hidden, and a settings screen that drops down
 * from the bottom. Three static attribute arrays describe the tone, check box and option
 * adjustments. The constructor passes their names to the lockstep controller. Update hides the
 * side not being fitted, runs the table and lockstep controllers, and subscribes to the table rows
 * once. The Layout and Paint handlers then place the rows and graphs and outline each visible
 * graph. Whether lock step is on decides whether graph toggles mirror each other and whether
 * paired two-ear adjustments are opened and closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Inspire.Main.FittingDecorators;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.FittingPanels
{
	/// <summary>
	/// Summary description for IndicatorsPanel.
	/// </summary>
	public class IndicatorsPanel: Zenrovio.Inspire.Main.FittingPanel, Zenrovio.Inspire.Main.FittingControllers.IFittingPanelController
	{
		/// <summary>
		/// Created in the constructor before the first UpdateGraphTogglePanel call, because that
		/// method sets the tips on both graph toggle buttons through it.
		/// </summary>
		private readonly Zenrovio.Inspire.Controls.General.PFSToolTip toolTip;
		/// <summary>
		/// Becomes true only on the last line of the constructor. UpdateGraphTogglePanel reads it
		/// to decide whether to report a graph view change.
		/// </summary>
		private readonly bool _initialized;
		/// <summary>
		/// Set once the table rows have had their paired-adjustment handlers attached, so Update
		/// never attaches them twice.
		/// </summary>
		private bool _BoundToEvents;
		/// <summary>
		/// Stays null until SetDropScreenDecorator runs. The drop button handler and the
		/// collapse-on-click handler both call into it without checking for null.
		/// </summary>
		private IndicatorsDropScreenDecorator _DropScreenAnimator;
		private System.ComponentModel.IContainer components;
		private Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider controlThemeProvider1;
		/// <summary>
		/// Holds _ControlRows, which Update subscribes to and which adjustmentPanel_Layout reads
		/// for the button size and row positions. InitializeComponent sets its Panel to
		/// adjustmentPanel.
		/// </summary>
		private Zenrovio.Inspire.Main.FittingControllers.IndicatorsTableController indicatorToneTableController;
		/// <summary>
		/// Reads lock step from applyChangesBinaurallyCheckBox. Its LockStepEnabled value drives
		/// every binaural decision in this panel.
		/// </summary>
		private Zenrovio.Inspire.Main.FittingControllers.AdjustmentLockstepController adjustmentLockstepController;
		private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanel1;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel antiAliasLabel1;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel antiAliasLabel2;
		private Zenrovio.Shared.Controls.Widgets.DoubleBufferedPanel adjustmentPanel;
		private Zenrovio.Shared.Controls.Widgets.AutoResizingPanel autoResizingSettingsPanel;
		private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel togglePanel;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel settingsLabel;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel moreSettingsLabel;
		private Zenrovio.Shared.Controls.Widgets.GraphicToggleButton dropScreenButton;
		private Zenrovio.Shared.Controls.Widgets.AutoResizingPanel rightGraphResizingPanel;
		private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel rightGraphTogglePanel;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel rightGraphLabel;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel rightGraphShowLabel;
		private Zenrovio.Shared.Controls.Widgets.GraphicToggleButton rightGraphToggleButton;
		private Zenrovio.Shared.Controls.Widgets.AnimationControlHost rightGraphAnimationHost;
		private Zenrovio.Graphing.GraphControl.InteractiveGraphControl rightGraph;
		private Zenrovio.Shared.Controls.Widgets.AutoResizingPanel leftGraphResizingPanel;
		private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel leftGraphTogglePanel;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel leftGraphLabel;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel leftGraphShowLabel;
		private Zenrovio.Shared.Controls.Widgets.GraphicToggleButton leftGraphToggleButton;
		private Zenrovio.Shared.Controls.Widgets.AnimationControlHost leftGraphAnimationHost;
		private Zenrovio.Graphing.GraphControl.InteractiveGraphControl leftGraph;
		private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel indicatorLabelPanel;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox applyChangesBinaurallyCheckBox;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel rightEnabledLabel;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel rightPresentationLabel;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel rightLevelLabel;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel pushToTestLabel;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel leftEnabledLabel;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel leftPresentationLabel;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel leftLevelLabel;
		/// <summary>
		/// Duration passed to SetExpanded when the user toggles the drop button. Collapses caused
		/// by clicks and by a decorator swap pass 0 instead.
		/// </summary>
		private int _animationTime = 200;

		/// <summary>
		/// IndicatorsPanel constructor
		/// </summary>
		public IndicatorsPanel()
		{
			InitializeComponent();

			// Overrides the Color.Empty that InitializeComponent assigns to the settings panel.
			autoResizingSettingsPanel.BackColor = Color.White;
			// Must run before the two UpdateGraphTogglePanel calls below, which use toolTip.
			toolTip = PFSToolTip.CreateToolTip( this );

			// Set up pin buttons
			this.UpdateGraphTogglePanel( this.leftGraphResizingPanel, this.leftGraphToggleButton, this.leftGraphShowLabel );
			// Both calls take the branch chosen by each button's current Active state. This
			// applies the matching border style, theme, label text and tooltip before the panel is
			// first shown.
			this.UpdateGraphTogglePanel( this.rightGraphResizingPanel, this.rightGraphToggleButton, this.rightGraphShowLabel );

			// Don't generate resize events on the pin buttons.  We'll update them manually.
			this.leftGraphTogglePanel.AutoSize = this.rightGraphTogglePanel.AutoSize = false;

			// Hooks Click on every control under adjustmentPanel, and on any control added to it
			// later, so a click anywhere in the table collapses the drop-down settings screen.
			this.RecursivelyApplyHandlers( this.adjustmentPanel );
			// _content holds adjustmentPanel, so clicks on its margin around the table also
			// collapse the settings screen.
			this._content.Click += new EventHandler( control_Click );

			// Needs adjustmentLockstepController, which InitializeComponent creates, and the
			// static attribute arrays, which are already set up when the type loads.
			this.InitializeLockSteppedAdjustments();

			// Set last, so the two UpdateGraphTogglePanel calls made earlier in the constructor
			// only style the toggles and do not report a shown or hidden graph view to
			// DataTracking.
			_initialized = true;
		}

		/// <summary>
		/// Gives the drop screen decorator the settings panel and the lockstep controller.
		/// togglePanel.Location is read at the moment of this call, so it reflects the layout at
		/// that time.
		/// </summary>
		public IndicatorsDropScreenDecorator CreateMoreSettingsDecorator( FittingDirector director )
		{
			return (new IndicatorsDropScreenDecorator( director, this.autoResizingSettingsPanel, this.togglePanel.Location, this.adjustmentLockstepController ));
		}

		internal VerticalGraphScrollingDecorator CreateGraphScrollingDecorator( InspireFittingController controller )
		{
			// Both graphs go to one scrolling decorator, so a single instance handles vertical
			// scrolling for the left and right graphs.
			VerticalGraphScrollingDecorator gsd = new VerticalGraphScrollingDecorator( controller, this.leftGraph, this.rightGraph, true );
			gsd.IsYAxisScrollRangeUpdatedOnMouseDown = false;
			// The graph can scroll vertically between 0 and 135, with an 80-unit span visible at a
			// time. The initial visible range set in InitializeComponent is 55 to 125.
			gsd.YAxisCeiling = 135;
			gsd.YAxisFloor = 0;
			// The span of 80 fits inside the 0 to 135 range, so the visible window can start
			// anywhere from 0 to 55.
			gsd.YGridSpan = 80;

			return (gsd);
		}

		internal Zenrovio.Inspire.Main.GraphDecorators.IndicatorAdjustmentDecorator CreateGraphicalAdjustmentDecorator( InspireFittingController controller, Side side )
		{
			// The delegate is passed rather than the current bool, so the decorator sees the lock
			// step state at the time of each adjustment. GetGraph throws for any side other than
			// Right or Left, so Side.Both cannot be passed here.
			IndicatorAdjustmentDecorator gsd = new IndicatorAdjustmentDecorator( controller.GetGraphingDataForSide( side ), side,
				this.GetGraph( side ), new IndicatorAdjustmentDecorator.ApplyChangesBinaurally( this.ShouldApplyChangesBinaurally ) );

			return (gsd);
		}

		/// <summary>
		/// Returns true if we should apply the adjustments binaurally.
		/// In if lock step is not enabled on manual graphing there will be separate graph windows and we don't want to apply the adjustments binaurally.
		/// </summary>
		/// <returns></returns>
		private bool ShouldApplyChangesBinaurally()
		{
			// Lock step follows applyChangesBinaurallyCheckBox, which InitializeComponent assigns
			// as the controller's LockStepEnableCheckBox and checks by default.
			return (this.adjustmentLockstepController.LockStepEnabled);
		}

		/// <summary>
		/// The return type is the base GraphControl, although both fields hold
		/// InteractiveGraphControl instances.
		/// </summary>
		private Zenrovio.Graphing.GraphControl.GraphControl GetGraph( Zenrovio.Hia.Audiology.Side side )
		{
			switch (side)
			{
				case Side.Right: return (this.rightGraph);

				case Side.Left: return (this.leftGraph);
			}

			// Only Right and Left have a graph. Side.Both, or any other value, throws here.
			throw (new Exception( "Invalid Side: " + side ));
		}

		/// <summary>
		/// Subscribed to every table row on the first Update. Begin and End each check lock step at
		/// the moment they run.
		/// </summary>
		private void row_DoubleMonauralAdjustmentBegin( object sender, DoubleMonauralAdjustmentEventArgs args )
		{
			// A paired two-ear adjustment is opened and closed only while lock step is on;
			// otherwise each ear is changed on its own.
			if (this.ShouldApplyChangesBinaurally())
			{
				args.doubleMonauralAdjustment.Begin();
			}
		}

		private void row_DoubleMonauralAdjustmentEnd( object sender, DoubleMonauralAdjustmentEventArgs args )
		{
			if (this.ShouldApplyChangesBinaurally())
			{
				args.doubleMonauralAdjustment.End();
			}
		}

		/// <summary>
		/// One entry per indicator tone. Each entry pairs the enabled, level and frequency
		/// adjustment names with a translated label, a tone player factory built from two tone
		/// sequences, a graph theme and a button theme. UITranslator.GetString runs once, when the
		/// type's static fields are initialised, so these labels keep the language in effect at
		/// that moment.
		/// </summary>
		internal static readonly IndicatorToneAdjustmentAttributes[] IndicatorToneAdjustmentAttributesList =
			new IndicatorToneAdjustmentAttributes[] {
				new IndicatorToneAdjustmentAttributes(
					"VolumeControlBeepTonesEnabled", "VolumeControlBeepTonesLevel", "VolumeControlBeepTonesFrequency",
					UITranslator.GetString( InspireStringKeys.IndicatorsPanelVolumeControlModifyBeepTone ),
					new TonePlayerFactory( ToneSequence.Indicator_0x08, ToneSequence.Indicator_0x8C ),
					IndicatorGraphTheme.IndicatorGraphVolumeControlTheme, ButtonTheme.ToneButtonVolumeControlTheme
				),
				new IndicatorToneAdjustmentAttributes(
					"MemoryChangeBeepTonesEnabled", "MemoryChangeBeepTonesLevel", "MemoryChangeBeepTonesFrequency",
					UITranslator.GetString( InspireStringKeys.IndicatorsPanelMemoryChangeBeepTone ),
					new TonePlayerFactory( ToneSequence.Indicator_0x01, ToneSequence.Indicator_0x80 ),
					IndicatorGraphTheme.IndicatorGraphMemoryChangeTheme, ButtonTheme.ToneButtonMemoryChangeTheme
				),
				new IndicatorToneAdjustmentAttributes(
					"LowBatteryBeepTonesEnabled", "LowBatteryBeepTonesLevel", "LowBatteryBeepTonesFrequency",
					UITranslator.GetString( InspireStringKeys.IndicatorsPanelLowBattery ),
					new TonePlayerFactory( ToneSequence.Indicator_0x04, ToneSequence.Indicator_0x84 ),
					IndicatorGraphTheme.IndicatorGraphLowBatteryTheme, ButtonTheme.ToneButtonLowBatteryTheme
				),
				new IndicatorToneAdjustmentAttributes(
					"ShutdownToneEnabled", "ShutdownToneLevel", "ShutdownToneFrequency",
					UITranslator.GetString( InspireStringKeys.IndicatorsPanelShutdown ),
					new TonePlayerFactory( ToneSequence.Indicator_0x06, ToneSequence.Indicator_0x86 ),
					IndicatorGraphTheme.IndicatorGraphShutDownTheme, ButtonTheme.ToneButtonShutDownTheme
				),
				new IndicatorToneAdjustmentAttributes(
					"StandbyBeepTonesEnabled", "StandbyBeepTonesLevel", "StandbyBeepTonesFrequency",
					UITranslator.GetString( InspireStringKeys.IndicatorsPanelStandBy ),
					new TonePlayerFactory( ToneSequence.Indicator_0x07, ToneSequence.Indicator_0x87 ),
					IndicatorGraphTheme.IndicatorGraphStandByTheme, ButtonTheme.ToneButtonStandByTheme
				),
				new IndicatorToneAdjustmentAttributes(
					"TelephoneBeepTonesEnabled", "TelephoneBeepTonesLevel", "TelephoneBeepTonesFrequency",
					UITranslator.GetString( InspireStringKeys.IndicatorsPanelTelephone ),
					new TonePlayerFactory( ToneSequence.Indicator_0x05, ToneSequence.Indicator_0x85 ),
					IndicatorGraphTheme.IndicatorGraphTelephoneTheme, ButtonTheme.ToneButtonTelephoneTheme
				),
				new IndicatorToneAdjustmentAttributes(
					"SelfDiagEnable", "SelfDiagPassBeepToneLevel", "SelfDiagPassBeepToneFrequency",
					UITranslator.GetString( InspireStringKeys.IndicatorsPanelBatteryLevelPassTests ),
					new TonePlayerFactory( ToneSequence.Indicator_0x09, ToneSequence.Indicator_0x88 ),
					IndicatorGraphTheme.IndicatorGraphBatteryLevelPassTheme, ButtonTheme.ToneButtonBatteryLevelPassTheme
				),
				new IndicatorToneAdjustmentAttributes(
					"SelfDiagEnable", "SelfDiagFailBeepToneLevel", "SelfDiagFailAndReminderBeepToneFrequency",
					UITranslator.GetString( InspireStringKeys.IndicatorsPanelBatteryLevelFailTests ),
					new TonePlayerFactory( ToneSequence.Indicator_0x0A, ToneSequence.Indicator_0x89 ),
					IndicatorGraphTheme.IndicatorGraphBatteryLevelFailTheme, ButtonTheme.ToneButtonBatteryLevelFailTheme
				),
				new IndicatorToneAdjustmentAttributes(
					"ReminderBeepTonesEnabled", "ReminderBeepTonesLevel", "SelfDiagFailAndReminderBeepToneFrequency",
					UITranslator.GetString( InspireStringKeys.IndicatorsPanelReminder ),
					new TonePlayerFactory( ToneSequence.Indicator_0x0B, ToneSequence.Indicator_0x8A ),
					IndicatorGraphTheme.IndicatorGraphReminderTheme, ButtonTheme.ToneButtonReminderTheme
				)
			};

		/// <summary>
		/// Unlike the tone and option arrays, these entries keep the string key itself rather than
		/// a translated string.
		/// </summary>
		internal static readonly CheckboxAdjustmentAttributes[] _CheckboxAdjustmentAttributesList =
			new CheckboxAdjustmentAttributes[] {
				new CheckboxAdjustmentAttributes(
					"AutomaticBeepTonesLevelChangeEnabled", InspireStringKeys.IndicatorsPanelAutomatically
				),
				new CheckboxAdjustmentAttributes(
					"IncludeLastMemoryInRotation", InspireStringKeys.IndicatorsPanelIncludeMemory
				),
				new CheckboxAdjustmentAttributes(
					"PushAndHoldSwitchMemoriesEnabled", InspireStringKeys.IndicatorsPanelPushHold
				),
				new CheckboxAdjustmentAttributes(
					"PushAndHoldSwitchPowerOnOffEnabled", InspireStringKeys.IndicatorsPanelPushHoldPower
				)
			};

		/// <summary>
		/// Both labels here are translated once, during static initialisation, just as the tone
		/// labels are.
		/// </summary>
		internal static readonly OptionAdjustmentAttributes[] _OptionAdjustmentAttributesList =
			new OptionAdjustmentAttributes[] {
				new OptionAdjustmentAttributes(
					"PowerOn",
					UITranslator.GetString( InspireStringKeys.IndicatorsPanelPowerOn )
				),
				new OptionAdjustmentAttributes(
					"GMRReleaseTimeout",
					UITranslator.GetString( InspireStringKeys.IndicatorsPanelGMRReleaseTimeout )
				)
			};

		#region lock stepped adjustments

		/// <summary>
		/// Builds the set of adjustment names that the lockstep controller copies to the other ear
		/// while lock step is on. It covers the check boxes, each tone's enabled and frequency
		/// names, and the options.
		/// </summary>
		private void InitializeLockSteppedAdjustments()
		{
			// Built from all three static arrays in turn: check box names first, then the tone
			// enabled and frequency names, then the option names.
			List<string> adjustments = new System.Collections.Generic.List<string>();

			foreach (CheckboxAdjustmentAttributes adjustment in IndicatorsPanel._CheckboxAdjustmentAttributesList)
			{
				adjustments.Add( adjustment._AdjustmentName );
			}

			foreach (IndicatorToneAdjustmentAttributes indicatorTone in IndicatorsPanel.IndicatorToneAdjustmentAttributesList)
			{
				// Only the enabled and frequency adjustments are lock-stepped across ears; the
				// level adjustment of each tone is left out of this list, so levels stay per ear.
				// Names repeat in the list: both self-test rows use "SelfDiagEnable", and the fail
				// and reminder rows share one frequency adjustment.
				adjustments.AddRange( new string[] {
					indicatorTone._EnabledAdjustmentName,
					indicatorTone._FrequencyAdjustmentName,
				} );
			}

			foreach (OptionAdjustmentAttributes option in IndicatorsPanel._OptionAdjustmentAttributesList)
			{
				adjustments.Add( option._AdjustmentName );
			}

			// Replaces the null list set in InitializeComponent. This must run after
			// InitializeComponent has created the controller.
			this.adjustmentLockstepController.LockSteppedAdjustments = adjustments;
		}

		#endregion

		#region IFittingPanelController
		/// <summary>
		/// Called by the fitting framework with the current state. base.Update runs before any of
		/// this panel's own controls are touched.
		/// </summary>
		public override void Update( Zenrovio.Inspire.Framework.MVC.FittingModel state, Zenrovio.Inspire.Main.InspireFittingController mainController )
		{
			base.Update( state, mainController );

			// The side visibility and both controllers are updated inside one LayoutSentry scope
			// on adjustmentPanel.
			using (new Zenrovio.Shared.Controls.Widgets.LayoutSentry( this.adjustmentPanel, true ))
			{
				// Visibility is set before the controllers update, so they work against the side
				// layout that matches state.CurrentSide.
				this.UpdateSideSpecificControls( state.CurrentSide );

				this.indicatorToneTableController.Update( state, mainController );
				this.adjustmentLockstepController.Update( state, mainController );
			}

			// Rows are subscribed only once, on the first Update after the table controller has
			// filled _ControlRows. Without the flag, every Update would add another handler to
			// each row. Rows created after that first pass are never subscribed.
			if (_BoundToEvents == false)
			{
				// Relies on the table controller having filled _ControlRows during the Update just
				// above. If the list is empty on that first call, no handler is attached and the
				// flag is still set.
				foreach (IndicatorsTableRow controlRow in this.indicatorToneTableController._ControlRows)
				{
					controlRow.DoubleMonauralAdjustmentBegin += new IndicatorsTableRow.DoubleMonauralAdjustmentEventHandler( this.row_DoubleMonauralAdjustmentBegin );
					controlRow.DoubleMonauralAdjustmentEnd += new IndicatorsTableRow.DoubleMonauralAdjustmentEventHandler( this.row_DoubleMonauralAdjustmentEnd );
				}

				// Set after the loop, whatever the row count.
				_BoundToEvents = true;
			}
		}
		#endregion

		/// <summary>
		/// minimize width of labels so that additional space is applied
		/// to other controls.
		/// </summary>
		/// <param name="currentSide"></param>
		private void UpdateSideSpecificControls( Side currentSide )
		{
			// The header row and the level and enabled columns are fixed at their current measured
			// size, so hiding one side's labels does not let the table re-share that space. For
			// example, leftEnabledLabel is 39 wide with margins 3 and 9, which gives a 51-pixel
			// absolute column.
			FreezeRowHeight( this.applyChangesBinaurallyCheckBox, this.indicatorLabelPanel );

			FreezeColumnWidth( this.rightEnabledLabel, this.indicatorLabelPanel );
			// Example: rightLevelLabel is 69 wide with margins 7 and 13, which gives an 89-pixel
			// column.
			FreezeColumnWidth( this.rightLevelLabel, this.indicatorLabelPanel );

			FreezeColumnWidth( this.leftEnabledLabel, this.indicatorLabelPanel );
			// leftLevelLabel is 69 wide with margins 17 and 3, which also gives 89, so both level
			// columns stay the same width.
			FreezeColumnWidth( this.leftLevelLabel, this.indicatorLabelPanel );

			// The right graph panel is hidden together with its labels. Because the graph toggle
			// panel sits inside that panel, it reports itself not visible, and
			// adjustmentPanel_Paint then skips its outline.
			foreach (Control control in new Control[] { this.rightEnabledLabel, this.rightLevelLabel, this.rightPresentationLabel, this.rightGraphResizingPanel })
			{
				// Side.Both shows both sets of labels and both graph panels; a single side hides
				// the other side's set.
				control.Visible = ((currentSide == Side.Both) || (currentSide == Side.Right));
			}

			foreach (Control control in new Control[] { this.leftEnabledLabel, this.leftLevelLabel, this.leftPresentationLabel, this.leftGraphResizingPanel })
			{
				control.Visible = ((currentSide == Side.Both) || (currentSide == Side.Left));
			}

			// Repainting picks up the outline changes that follow from the visibility settings
			// above.
			this.adjustmentPanel.Invalidate(); //erases and forces a new repaint
		}

		/// <summary>
		/// Replaces the style of the column that holds the control with an absolute width. With a
		/// column span, GetPositionFromControl gives the first column of the span.
		/// </summary>
		private void FreezeColumnWidth( Control control, TableLayoutPanel toFreeze )
		{
			// Width includes margin and padding because a TableLayoutPanel column must hold the
			// whole cell, not just the control.
			int width = control.Width + control.Margin.Horizontal + control.Padding.Horizontal;

			toFreeze.ColumnStyles[ toFreeze.GetPositionFromControl( control ).Column ] = new ColumnStyle( SizeType.Absolute, width );
		}

		private void FreezeRowHeight( Control control, TableLayoutPanel toFreeze )
		{
			// Example: applyChangesBinaurallyCheckBox is 27 high with margin 0 above and 3 below
			// and no padding, so the header row is fixed at 30 pixels.
			int height = control.Height + control.Margin.Vertical + control.Padding.Vertical;

			toFreeze.RowStyles[ toFreeze.GetPositionFromControl( control ).Row ] = new RowStyle( SizeType.Absolute, height );
		}

		/// <summary>
		/// value must not be null, because its Expanded property is read when a decorator is
		/// already set, and it is stored for later calls in any case.
		/// </summary>
		public void SetDropScreenDecorator( IndicatorsDropScreenDecorator value )
		{
			// A replacement decorator takes over the current expanded state with a duration of 0,
			// so swapping decorators never animates or visibly collapses the screen.
			if ((this._DropScreenAnimator != null) && (this._DropScreenAnimator.Expanded != value.Expanded))
			{
				// Only runs when the two decorators disagree. On the first call there is nothing
				// to copy, so the new decorator keeps its own state.
				value.SetExpanded( this._DropScreenAnimator.Expanded, 0 );
			}

			this._DropScreenAnimator = value;
		}

		/// <summary>
		/// Milliseconds, as far as SetExpanded treats its second argument as a duration. Only
		/// dropScreenButton_Toggled reads it.
		/// </summary>
		public int AnimationTime
		{
			set { this._animationTime = value; }
			get { return (this._animationTime); }
		}

		private void dropScreenButton_Toggled( object sender, System.EventArgs e )
		{
			// Expands or collapses to follow the button's new state, using the AnimationTime
			// duration.
			this._DropScreenAnimator.SetExpanded( this.dropScreenButton.Active, this.AnimationTime );

			// Expanded uses the same theme as an active graph toggle; collapsed uses the pinned
			// look.
			ButtonTheme buttonTheme = this.dropScreenButton.Active ? ButtonTheme.GraphicToggleButton : ButtonTheme.PinnedToggleButton;
			ThemeManager.Instance.ApplyTheme( this.dropScreenButton, buttonTheme );

			// The label reads "fewer settings" while the screen is expanded and "more settings"
			// while it is collapsed.
			this.moreSettingsLabel.Text = this.dropScreenButton.Active ? UITranslator.GetString( InspireStringKeys.IndicatorsShowFewerSettings ) : UITranslator.GetString( InspireStringKeys.IndicatorsShowMoreSettings );
		}

		/// <summary>
		/// Walks the tree depth first, starting at the given control. Every control it reaches gets
		/// both the collapse Click handler and the ControlAdded hook.
		/// </summary>
		private void RecursivelyApplyHandlers( Control control )
		{
			// The settings panel and its children never get the collapse handler, so clicks inside
			// the drop-down screen leave it open.
			if (control == this.autoResizingSettingsPanel)
			{
				// Do not apply handler to this control, because it will cause an infinite upwards-tree traversal.
				return;
			}

			// Add event handlers to this.
			control.Click += new EventHandler( this.control_Click );
			// Controls added after construction, such as the table rows, get the same Click and
			// ControlAdded handlers through this event.
			control.ControlAdded += new ControlEventHandler( this.control_ControlAdded );

			foreach (Control child in control.Controls)
			{
				// The recursion stops at autoResizingSettingsPanel, so nothing inside the drop
				// screen is visited.
				this.RecursivelyApplyHandlers( child );
			}
		}

		private void control_ControlAdded( object sender, ControlEventArgs e )
		{
			// The new control's own children are covered as well, because the walk starts again
			// from e.Control.
			this.RecursivelyApplyHandlers( e.Control );
		}

		private void control_Click( object sender, EventArgs e )
		{
			// Collapses with no animation and clears the button. This expects
			// SetDropScreenDecorator to have run before any click arrives.
			this._DropScreenAnimator.SetExpanded( false, 0 );
			// Clears the button so its state matches the collapsed screen that SetExpanded just
			// produced.
			this.dropScreenButton.Active = false;
		}

		private void rightGraphToggleButton_Toggled( object sender, System.EventArgs e )
		{
			// With lock step on, the left toggle is set to the same state, so the left handler
			// that follows writes this identical value back, and both graphs show or hide
			// together.
			if (this.ShouldApplyChangesBinaurally())
			{
				// With lock step off, only the right graph changes and the left toggle keeps its
				// state.
				this.leftGraphToggleButton.Active = this.rightGraphToggleButton.Active;
			}

			this.UpdateGraphTogglePanel( this.rightGraphResizingPanel, this.rightGraphToggleButton, this.rightGraphShowLabel );
			// The graph host's visibility follows the button. adjustmentPanel_Layout still sizes
			// the host whether it is shown or not.
			this.rightGraphAnimationHost.SetVisible( this.rightGraphToggleButton.Active );
		}

		private void leftGraphToggleButton_Toggled( object sender, System.EventArgs e )
		{
			if (this.ShouldApplyChangesBinaurally())
			{
				// Mirrors the right handler. The right toggle follows the left one only while lock
				// step is on.
				this.rightGraphToggleButton.Active = this.leftGraphToggleButton.Active;
			}

			this.UpdateGraphTogglePanel( this.leftGraphResizingPanel, this.leftGraphToggleButton, this.leftGraphShowLabel );
			this.leftGraphAnimationHost.SetVisible( this.leftGraphToggleButton.Active );
		}

		/// <summary>
		/// Updates all font, theme, etc. properties for the graph toggle button and its label
		/// </summary>
		/// <param name="panel">AutoResizingPanel containing the toggle panel and label</param>
		/// <param name="toggleButton">GraphicToggleButton which toggles the state of the graph</param>
		/// <param name="toggleLabel">AntiAliasLabel for the graph "Show/Hide" label</param>
		private void UpdateGraphTogglePanel( AutoResizingPanel panel, GraphicToggleButton toggleButton, AntiAliasLabel toggleLabel )
		{
			// Shared by both sides and by the constructor. The panel, button and label passed in
			// must belong to the same side.
			if (toggleButton.Active)
			{
				if (_initialized)
				{
					// Runs only after construction is finished, so only toggles made by the user
					// are reported.
					DataTracking.TrackData.IndicatorsAudiogramViewChanged( "Audiogram View Shown" );
				}

				// An open graph gets a fully rounded border; a closed one rounds only the top
				// edge, where the toggle bar sits.
				panel.RoundedBorderStyle = AutoResizingPanel.RoundedBorderStyles.All;
				ThemeManager.Instance.ApplyTheme( toggleButton, ButtonTheme.GraphicToggleButton );
				toggleLabel.Text = UITranslator.GetString( InspireStringKeys.IndicatorsHideGraph );
				// The tooltip is swapped together with the label, so both always describe the
				// action the next click will take.
				this.toolTip.SetToolTip( toggleButton, UITranslator.GetString( InspireStringKeys.IndicatorsHideGraphTooltip ) );
			}
			else
			{
				if (_initialized)
				{
					DataTracking.TrackData.IndicatorsAudiogramViewChanged( "Audiogram View Hidden" );
				}

				panel.RoundedBorderStyle = AutoResizingPanel.RoundedBorderStyles.Top;
				// The pinned theme marks a closed graph. It is the same theme dropScreenButton
				// uses while collapsed.
				ThemeManager.Instance.ApplyTheme( toggleButton, ButtonTheme.PinnedToggleButton );
				toggleLabel.Text = UITranslator.GetString( InspireStringKeys.IndicatorsShowGraph );
				this.toolTip.SetToolTip( toggleButton, UITranslator.GetString( InspireStringKeys.IndicatorsShowGraphTooltip ) );
			}
		}

		private void adjustmentPanel_Paint( object sender, System.Windows.Forms.PaintEventArgs e )
		{
			// Used both as the inset passed to GetOutliningRectangle and as the margin added on
			// each side of the toggle panel width.
			int graphExtraPadding = 5;
			// One pen, 2 pixels wide in the panel's label color, serves both outlines and is
			// released when the block ends.
			using (Pen outliningPen = new Pen( ColorTheme.GetColor( ThemeColor.IndicatorsPanelLabelColor ), 2 ))
			{
				// Right Graph
				if (this.rightGraphTogglePanel.Visible)
				{
					// Only the left inset differs between the two sides, 10 here against 8 on the
					// left side. The rectangle is then widened to match the toggle panel.
					Padding dummyPadding = new Padding( 10, 5, 5, 20 );
					Rectangle outliningRect = GraphicsUtil.GetOutliningRectangle(
						graphExtraPadding, dummyPadding, rightLevelLabel, rightPresentationLabel, rightGraphTogglePanel
					);
					// The outline is the toggle panel width plus 5 on each side. For example, 151
					// + 10 = 161.
					outliningRect.Width = rightGraphTogglePanel.Width + (graphExtraPadding * 2);
					// The radius of 15 matches the ArcRadius of the resizing panels, so the
					// outline follows their rounded corners.
					using (GraphicsPath outliningPath = GraphicsUtil.GetRoundedRectangleGraphicsPath( outliningRect, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, 15 ))
					{
						// Anti-aliasing is set before every DrawPath, so each outline is smoothed
						// even when only one side is drawn.
						e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
						e.Graphics.DrawPath( outliningPen, outliningPath );
					}
				}

				// Left Graph
				if (this.leftGraphTogglePanel.Visible)
				{
					Padding dummyPadding = new Padding( 8, 5, 5, 20 );
					Rectangle outliningRect = GraphicsUtil.GetOutliningRectangle(
						graphExtraPadding, dummyPadding, leftLevelLabel, leftPresentationLabel, leftGraphTogglePanel
					);
					// Same width rule as the right side. After a layout, both toggle panels have
					// the width computed in adjustmentPanel_Layout.
					outliningRect.Width = leftGraphTogglePanel.Width + (graphExtraPadding * 2);
					using (GraphicsPath outliningPath = GraphicsUtil.GetRoundedRectangleGraphicsPath( outliningRect, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, 15 ))
					{
						e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
						e.Graphics.DrawPath( outliningPen, outliningPath );
					}
				}
			}
		}

		/// <summary>
		/// Dynamically layout the panel.  Especially involved are the ToneControls!
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void adjustmentPanel_Layout( object sender, LayoutEventArgs e )
		{
			// The button size is read from row 0, and every row is assumed to use it. With no rows
			// there is nothing to lay out yet.
			if (this.indicatorToneTableController._ControlRows.Count == 0)
			{
				return;
			}

			// The tone player button size sets the row height and the offsets of the enabled
			// column for every row.
			Size buttonSize = this.indicatorToneTableController._ControlRows[ 0 ].tonePlayerButton.Size;
			{
				// Passed unchanged to every row's Layout call.
				const int leftPadding = 12;
				const int rowPadding = 3;

				int panelWidth = this.adjustmentPanel.ClientRectangle.Width;
				// The centre line between the right and left halves. Example: a client width of
				// 786 gives 393.
				int middle = panelWidth / 2;
				// Each row is the button height plus 3 above and below. For example, 25 + 6 = 31.
				int rowHeight = buttonSize.Height + (rowPadding * 2);

				// Reset column positions.
				int levelXpos = rightLevelLabel.Width;
				// subtract the right half of check box because of margin
				int enabledXpos = this.rightEnabledLabel.Width - (int) (buttonSize.Width / 2);

				// The header and both graph panels are stretched to the full client width before
				// anything is positioned inside them.
				this.indicatorLabelPanel.Width = panelWidth;
				this.rightGraphResizingPanel.Width = panelWidth;
				this.leftGraphResizingPanel.Width = panelWidth;
				this.leftGraphResizingPanel.Height = this.adjustmentPanel.Height; // allow scrollbars appear on containers to adjust size
				this.rightGraphResizingPanel.Height = this.adjustmentPanel.Height; // allow scrollbars appear on containers to adjust size

				// Find the bottom of the visible rows.
				int nextRowTop = this.indicatorLabelPanel.Bottom;
				// This first pass only measures. The rows are positioned in the second pass below.
				foreach (IndicatorsTableRow row in this.indicatorToneTableController._ControlRows)
				{
					Control tonePlayerButton = row.tonePlayerButton;

					if (tonePlayerButton.Visible)
					{
						// Only visible rows add height, so hidden indicators do not stretch the
						// graphs.
						nextRowTop += rowHeight;
					}
				}

				// remove padding
				nextRowTop -= 5;

				// This needs to take into account the padding surrounding the right and left graphs.
				// The padding will cause the graph width to get smaller so it won't intersect the enabled labels
				Padding rightGraphResizingPadding = this.rightGraphResizingPanel.Padding;
				// Example: with the graph panel's padding of 7, the right graph starts at x 9.
				int rightGraphAnimationLeft = rightGraphResizingPadding.Left + 2;
				// Right graph width is measured from the centre line, staying clear of the enabled
				// column. For example, with a panel 786 wide, middle 393, button 22, enabledXpos
				// 28 and padding 7 on each side: 393 - 11 - 28 - 14 - 10 = 330, minus a left of 9
				// gives 321.
				int rightGraphAnimationSize = (middle - (buttonSize.Width / 2)) - enabledXpos - rightGraphResizingPadding.Horizontal - 10;
				int rightGraphAnimationWidth = rightGraphAnimationSize - rightGraphAnimationLeft;

				// This needs to take into account the padding surrounding the right and left graphs.
				// The padding will cause the graph width to get smaller so it won't intersect the enabled labels
				Padding leftGraphResizingPadding = this.leftGraphResizingPanel.Padding;
				// Example: 786 - 14 - 1 = 771.
				int leftGraphAnimationRight = panelWidth - leftGraphResizingPadding.Horizontal - 1;
				// This mirrors the right side about the centre line, so the left graph starts
				// after the enabled column on its side.
				int leftGraphAnimationLeft = middle + (buttonSize.Width / 2) + enabledXpos + leftGraphResizingPadding.Left + 11;
				// Example: with middle 393, button 22, enabledXpos 28 and padding 7, the left edge
				// is 393 + 11 + 28 + 7 + 11 = 450 and the width is 771 - 450 = 321. This equals
				// the right width, so both graphs come out the same size.
				int leftGraphAnimationWidth = leftGraphAnimationRight - leftGraphAnimationLeft;

				// keep the graph bottom no higher than the graph width
				if (nextRowTop < rightGraphAnimationWidth)
				{
					// Example: three visible rows of 31 under a header ending at 51 give 51 + 93 -
					// 5 = 139, which is raised to the graph width of 321.
					nextRowTop = rightGraphAnimationWidth;
				}

				// Bottom align toggle panel.
				this.autoResizingSettingsPanel.Top = this.adjustmentPanel.Height - this.autoResizingSettingsPanel.Height;

				// setting proper position for toggle panel with more settings
				int toggleTopPosition = this.autoResizingSettingsPanel.Top + this.togglePanel.Top - 93;
				// The graphs may never reach the settings toggle bar, which sits 93 pixels below
				// this limit. This clamp runs after the width clamp, so it wins on small panels.
				if (nextRowTop > toggleTopPosition)
				{
					// Example with the designer sizes: settings top 539 - 525 = 14, toggle panel
					// top 493, so the limit is 14 + 493 - 93 = 414.
					nextRowTop = toggleTopPosition;
				}

				// Example: a bottom of 325 with the host at top 24 gives a graph height of 301.
				this.rightGraphAnimationHost.Height = nextRowTop - this.rightGraphAnimationHost.Top;
				// The toggle bar sits directly under the graph, so it moves up or down with the
				// graph's bottom edge.
				this.rightGraphTogglePanel.Top = nextRowTop;
				// The host and the toggle bar share one left edge and, on the next line, one
				// width, so the bar lines up under the graph.
				this.rightGraphAnimationHost.Left = this.rightGraphTogglePanel.Left = rightGraphAnimationLeft;
				this.rightGraphAnimationHost.Width = this.rightGraphTogglePanel.Width = rightGraphAnimationWidth;

				this.leftGraphAnimationHost.Height = nextRowTop - this.leftGraphAnimationHost.Top;
				this.leftGraphTogglePanel.Top = nextRowTop;
				this.leftGraphAnimationHost.Left = this.leftGraphTogglePanel.Left = leftGraphAnimationLeft;
				this.leftGraphAnimationHost.Width = this.leftGraphTogglePanel.Width = leftGraphAnimationWidth;

				// reset nextRowTop to lay out the rows of the table from top to bottom
				nextRowTop = this.indicatorLabelPanel.Bottom;
				// Each row's Layout advances nextRowTop by reference. A hidden row may leave it
				// unchanged; that depends on the row's own Layout code.
				foreach (IndicatorsTableRow row in this.indicatorToneTableController._ControlRows)
				{
					// Every row gets the same column positions, so the level and enabled controls
					// line up under the header labels.
					row.Layout( panelWidth, ref nextRowTop, rowHeight, leftPadding, levelXpos, enabledXpos );
				}
			}
		}

		#region Dispose

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// With disposing false, only the base class runs. The container is left alone in that
			// case.
			if (disposing)
			{
				// The designer container owns the theme provider and both controllers, so
				// disposing it disposes them too.
				if (this.components != null)
				{
					// This also releases the controllers created against this container in
					// InitializeComponent.
					this.components.Dispose();
				}
			}

			// Runs on both paths, after this panel's own components have been released.
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme2 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme3 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme4 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme5 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme6 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme7 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme8 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme graphicButtonTheme3 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme9 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme10 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme11 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme graphicButtonTheme4 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme12 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme13 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme14 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme15 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme16 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme17 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme18 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme19 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme20 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme21 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme graphicButtonTheme5 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme();
			Zenrovio.Graphing.GraphControl.XAxis axis1 = new Zenrovio.Graphing.GraphControl.XAxis();
			Zenrovio.Graphing.GraphControl.InteractiveYAxis interactiveYAxis1 = new Zenrovio.Graphing.GraphControl.InteractiveYAxis();
			Zenrovio.Graphing.GraphControl.XAxis axis2 = new Zenrovio.Graphing.GraphControl.XAxis();
			Zenrovio.Graphing.GraphControl.InteractiveYAxis interactiveYAxis2 = new Zenrovio.Graphing.GraphControl.InteractiveYAxis();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme27 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			this.controlThemeProvider1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider( this.components );
			this.doubleBufferedTableLayoutPanel1 = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
			this.antiAliasLabel1 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.antiAliasLabel2 = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.rightGraphTogglePanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
			this.rightGraphLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.rightGraphShowLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.rightGraphToggleButton = new Zenrovio.Shared.Controls.Widgets.GraphicToggleButton();
			this.leftGraphTogglePanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
			this.leftGraphLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.leftGraphShowLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.leftGraphToggleButton = new Zenrovio.Shared.Controls.Widgets.GraphicToggleButton();
			this.applyChangesBinaurallyCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
			this.rightEnabledLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.rightPresentationLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.rightLevelLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.pushToTestLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.leftEnabledLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.leftPresentationLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.leftLevelLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.togglePanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
			this.settingsLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.moreSettingsLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.dropScreenButton = new Zenrovio.Shared.Controls.Widgets.GraphicToggleButton();
			this.indicatorToneTableController = new Zenrovio.Inspire.Main.FittingControllers.IndicatorsTableController( this.components );
			this.adjustmentPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedPanel();
			this.autoResizingSettingsPanel = new Zenrovio.Shared.Controls.Widgets.AutoResizingPanel();
			this.rightGraphResizingPanel = new Zenrovio.Shared.Controls.Widgets.AutoResizingPanel();
			this.rightGraphAnimationHost = new Zenrovio.Shared.Controls.Widgets.AnimationControlHost();
			this.rightGraph = new Zenrovio.Graphing.GraphControl.InteractiveGraphControl();
			this.leftGraphResizingPanel = new Zenrovio.Shared.Controls.Widgets.AutoResizingPanel();
			this.leftGraphAnimationHost = new Zenrovio.Shared.Controls.Widgets.AnimationControlHost();
			this.leftGraph = new Zenrovio.Graphing.GraphControl.InteractiveGraphControl();
			this.indicatorLabelPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
			this.adjustmentLockstepController = new Zenrovio.Inspire.Main.FittingControllers.AdjustmentLockstepController( this.components );
			this._content.SuspendLayout();
			this.doubleBufferedTableLayoutPanel1.SuspendLayout();
			this.rightGraphTogglePanel.SuspendLayout();
			this.leftGraphTogglePanel.SuspendLayout();
			this.togglePanel.SuspendLayout();
			this.adjustmentPanel.SuspendLayout();
			this.autoResizingSettingsPanel.SuspendLayout();
			this.rightGraphResizingPanel.SuspendLayout();
			this.rightGraphAnimationHost.SuspendLayout();
			this.leftGraphResizingPanel.SuspendLayout();
			this.leftGraphAnimationHost.SuspendLayout();
			this.indicatorLabelPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _content
			// 
			this._content.Controls.Add( this.adjustmentPanel );
			this._content.Location = new System.Drawing.Point( 2, 2 );
			this._content.Margin = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
			this._content.Size = new System.Drawing.Size( 792, 566 );
			controlTheme1.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>( Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.IndicatorsPanelLabelColor );
			this.controlThemeProvider1.SetTheme( this._content, controlTheme1 );
			// 
			// doubleBufferedTableLayoutPanel1
			// 
			this.doubleBufferedTableLayoutPanel1.AutoSize = true;
			this.doubleBufferedTableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.doubleBufferedTableLayoutPanel1.ColumnCount = 3;
			this.doubleBufferedTableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
			this.doubleBufferedTableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.doubleBufferedTableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.doubleBufferedTableLayoutPanel1.Controls.Add( this.antiAliasLabel1, 0, 0 );
			this.doubleBufferedTableLayoutPanel1.Location = new System.Drawing.Point( 0, 0 );
			this.doubleBufferedTableLayoutPanel1.Name = "doubleBufferedTableLayoutPanel1";
			this.doubleBufferedTableLayoutPanel1.RowCount = 1;
			this.doubleBufferedTableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 20F ) );
			this.doubleBufferedTableLayoutPanel1.Size = new System.Drawing.Size( 200, 100 );
			this.doubleBufferedTableLayoutPanel1.TabIndex = 0;
			controlTheme2.BackColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>( Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.Empty );
			this.controlThemeProvider1.SetTheme( this.doubleBufferedTableLayoutPanel1, controlTheme2 );
			// 
			// antiAliasLabel1
			// 
			this.antiAliasLabel1.AutoSize = true;
			this.antiAliasLabel1.DisabledTextColor = System.Drawing.Color.Empty;
			this.antiAliasLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.antiAliasLabel1.HighlightBackColor = System.Drawing.Color.White;
			this.antiAliasLabel1.HighlightBorderColor = System.Drawing.Color.Black;
			this.antiAliasLabel1.HighlightText = false;
			this.antiAliasLabel1.Location = new System.Drawing.Point( 3, 0 );
			this.antiAliasLabel1.Name = "antiAliasLabel1";
			this.antiAliasLabel1.Size = new System.Drawing.Size( 194, 100 );
			this.antiAliasLabel1.TabIndex = 0;
			this.antiAliasLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			controlTheme3.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.SpecificPanelTitle );
			controlTheme3.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsPanelIndicators );
			this.controlThemeProvider1.SetTheme( this.antiAliasLabel1, controlTheme3 );
			// 
			// antiAliasLabel2
			// 
			this.antiAliasLabel2.AutoSize = true;
			this.antiAliasLabel2.DisabledTextColor = System.Drawing.Color.Empty;
			this.antiAliasLabel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.antiAliasLabel2.HighlightBackColor = System.Drawing.Color.White;
			this.antiAliasLabel2.HighlightBorderColor = System.Drawing.Color.Black;
			this.antiAliasLabel2.HighlightText = false;
			this.antiAliasLabel2.Location = new System.Drawing.Point( 634, 0 );
			this.antiAliasLabel2.Name = "antiAliasLabel2";
			this.antiAliasLabel2.Size = new System.Drawing.Size( 88, 32 );
			this.antiAliasLabel2.TabIndex = 1;
			this.antiAliasLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			controlTheme4.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.Smaller );
			controlTheme4.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsShowMoreSettings );
			this.controlThemeProvider1.SetTheme( this.antiAliasLabel2, controlTheme4 );
			// 
			// rightGraphTogglePanel
			// 
			this.rightGraphTogglePanel.AutoSize = true;
			this.rightGraphTogglePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.rightGraphTogglePanel.ColumnCount = 3;
			this.rightGraphTogglePanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
			this.rightGraphTogglePanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.rightGraphTogglePanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.rightGraphTogglePanel.Controls.Add( this.rightGraphLabel, 0, 0 );
			this.rightGraphTogglePanel.Controls.Add( this.rightGraphShowLabel, 1, 0 );
			this.rightGraphTogglePanel.Controls.Add( this.rightGraphToggleButton, 2, 0 );
			this.rightGraphTogglePanel.Location = new System.Drawing.Point( 6, 355 );
			this.rightGraphTogglePanel.Name = "rightGraphTogglePanel";
			this.rightGraphTogglePanel.RowCount = 1;
			this.rightGraphTogglePanel.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
			this.rightGraphTogglePanel.Size = new System.Drawing.Size( 151, 25 );
			this.rightGraphTogglePanel.TabIndex = 0;
			controlTheme5.BackColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>( Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.PinnedTogglePanelArrowEffect );
			this.controlThemeProvider1.SetTheme( this.rightGraphTogglePanel, controlTheme5 );
			// 
			// rightGraphLabel
			// 
			this.rightGraphLabel.AutoSize = true;
			this.rightGraphLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.rightGraphLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rightGraphLabel.HighlightBackColor = System.Drawing.Color.White;
			this.rightGraphLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.rightGraphLabel.HighlightText = false;
			this.rightGraphLabel.Location = new System.Drawing.Point( 3, 0 );
			this.rightGraphLabel.Name = "rightGraphLabel";
			this.rightGraphLabel.Size = new System.Drawing.Size( 78, 25 );
			this.rightGraphLabel.TabIndex = 0;
			this.rightGraphLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			controlTheme6.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.SpecificPanelTitle );
			controlTheme6.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsGraph );
			this.controlThemeProvider1.SetTheme( this.rightGraphLabel, controlTheme6 );
			// 
			// rightGraphShowLabel
			// 
			this.rightGraphShowLabel.AutoSize = true;
			this.rightGraphShowLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.rightGraphShowLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rightGraphShowLabel.HighlightBackColor = System.Drawing.Color.White;
			this.rightGraphShowLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.rightGraphShowLabel.HighlightText = false;
			this.rightGraphShowLabel.Location = new System.Drawing.Point( 87, 0 );
			this.rightGraphShowLabel.Name = "rightGraphShowLabel";
			this.rightGraphShowLabel.Size = new System.Drawing.Size( 39, 25 );
			this.rightGraphShowLabel.TabIndex = 1;
			this.rightGraphShowLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			controlTheme7.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.Smaller );
			controlTheme7.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsShowGraph );
			this.controlThemeProvider1.SetTheme( this.rightGraphShowLabel, controlTheme7 );
			// 
			// rightGraphToggleButton
			// 
			this.rightGraphToggleButton.BackColor = System.Drawing.Color.Transparent;
			this.rightGraphToggleButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.rightGraphToggleButton.Location = new System.Drawing.Point( 129, 0 );
			this.rightGraphToggleButton.Margin = new System.Windows.Forms.Padding( 0 );
			this.rightGraphToggleButton.Name = "rightGraphToggleButton";
			this.rightGraphToggleButton.PaintOwnBackground = true;
			this.rightGraphToggleButton.Selectable = false;
			this.rightGraphToggleButton.Size = new System.Drawing.Size( 22, 25 );
			this.rightGraphToggleButton.TabIndex = 2;
			graphicButtonTheme3.ButtonTheme = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme>( Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme.GraphicToggleButton );
			this.controlThemeProvider1.SetTheme( this.rightGraphToggleButton, graphicButtonTheme3 );
			this.rightGraphToggleButton.UseVisualStyleBackColor = true;
			this.rightGraphToggleButton.Toggled += new System.EventHandler( this.rightGraphToggleButton_Toggled );
			// 
			// leftGraphTogglePanel
			// 
			this.leftGraphTogglePanel.AutoSize = true;
			this.leftGraphTogglePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.leftGraphTogglePanel.ColumnCount = 3;
			this.leftGraphTogglePanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
			this.leftGraphTogglePanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.leftGraphTogglePanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.leftGraphTogglePanel.Controls.Add( this.leftGraphLabel, 0, 0 );
			this.leftGraphTogglePanel.Controls.Add( this.leftGraphShowLabel, 1, 0 );
			this.leftGraphTogglePanel.Controls.Add( this.leftGraphToggleButton, 2, 0 );
			this.leftGraphTogglePanel.Location = new System.Drawing.Point( 435, 355 );
			this.leftGraphTogglePanel.Name = "leftGraphTogglePanel";
			this.leftGraphTogglePanel.RowCount = 1;
			this.leftGraphTogglePanel.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
			this.leftGraphTogglePanel.Size = new System.Drawing.Size( 151, 25 );
			this.leftGraphTogglePanel.TabIndex = 0;
			controlTheme8.BackColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>( Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.PinnedTogglePanelArrowEffect );
			this.controlThemeProvider1.SetTheme( this.leftGraphTogglePanel, controlTheme8 );
			// 
			// leftGraphLabel
			// 
			this.leftGraphLabel.AutoSize = true;
			this.leftGraphLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.leftGraphLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.leftGraphLabel.HighlightBackColor = System.Drawing.Color.White;
			this.leftGraphLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.leftGraphLabel.HighlightText = false;
			this.leftGraphLabel.Location = new System.Drawing.Point( 3, 0 );
			this.leftGraphLabel.Name = "leftGraphLabel";
			this.leftGraphLabel.Size = new System.Drawing.Size( 78, 25 );
			this.leftGraphLabel.TabIndex = 0;
			this.leftGraphLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			controlTheme9.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.SpecificPanelTitle );
			controlTheme9.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsGraph );
			this.controlThemeProvider1.SetTheme( this.leftGraphLabel, controlTheme9 );
			// 
			// leftGraphShowLabel
			// 
			this.leftGraphShowLabel.AutoSize = true;
			this.leftGraphShowLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.leftGraphShowLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.leftGraphShowLabel.HighlightBackColor = System.Drawing.Color.White;
			this.leftGraphShowLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.leftGraphShowLabel.HighlightText = false;
			this.leftGraphShowLabel.Location = new System.Drawing.Point( 87, 0 );
			this.leftGraphShowLabel.Name = "leftGraphShowLabel";
			this.leftGraphShowLabel.Size = new System.Drawing.Size( 39, 25 );
			this.leftGraphShowLabel.TabIndex = 1;
			this.leftGraphShowLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			controlTheme10.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.Smaller );
			controlTheme10.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsShowGraph );
			this.controlThemeProvider1.SetTheme( this.leftGraphShowLabel, controlTheme10 );
			// 
			// leftGraphToggleButton
			// 
			this.leftGraphToggleButton.BackColor = System.Drawing.Color.Transparent;
			this.leftGraphToggleButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.leftGraphToggleButton.Location = new System.Drawing.Point( 129, 0 );
			this.leftGraphToggleButton.Margin = new System.Windows.Forms.Padding( 0 );
			this.leftGraphToggleButton.Name = "leftGraphToggleButton";
			this.leftGraphToggleButton.PaintOwnBackground = true;
			this.leftGraphToggleButton.Selectable = false;
			this.leftGraphToggleButton.Size = new System.Drawing.Size( 22, 25 );
			this.leftGraphToggleButton.TabIndex = 2;
			graphicButtonTheme4.ButtonTheme = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme>( Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme.GraphicToggleButton );
			this.controlThemeProvider1.SetTheme( this.leftGraphToggleButton, graphicButtonTheme4 );
			this.leftGraphToggleButton.UseVisualStyleBackColor = true;
			this.leftGraphToggleButton.Toggled += new System.EventHandler( this.leftGraphToggleButton_Toggled );
			// 
			// applyChangesBinaurallyCheckBox
			// 
			this.applyChangesBinaurallyCheckBox.AutoSize = false;
			this.applyChangesBinaurallyCheckBox.Checked = true;
			this.applyChangesBinaurallyCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.applyChangesBinaurallyCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.applyChangesBinaurallyCheckBox.Location = new System.Drawing.Point( 97, 0 );
			this.applyChangesBinaurallyCheckBox.Margin = new System.Windows.Forms.Padding( 3, 0, 3, 3 );
			this.applyChangesBinaurallyCheckBox.Name = "applyChangesBinaurallyCheckBox";
			this.applyChangesBinaurallyCheckBox.Size = new System.Drawing.Size( 215, 27 );
			this.applyChangesBinaurallyCheckBox.TabIndex = 37;
			this.applyChangesBinaurallyCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			controlTheme11.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsPanelApplyAdjustmentBinaurally );
			controlTheme11.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.IndicatorsTableLabelFont );
			this.controlThemeProvider1.SetTheme( this.applyChangesBinaurallyCheckBox, controlTheme11 );
			this.applyChangesBinaurallyCheckBox.UseVisualStyleBackColor = true;
			// 
			// rightEnabledLabel
			// 
			this.rightEnabledLabel.AutoSize = true;
			this.rightEnabledLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.rightEnabledLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rightEnabledLabel.HighlightBackColor = System.Drawing.Color.White;
			this.rightEnabledLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.rightEnabledLabel.HighlightText = false;
			this.rightEnabledLabel.Location = new System.Drawing.Point( 348, 24 );
			this.rightEnabledLabel.Name = "rightEnabledLabel";
			this.rightEnabledLabel.Size = new System.Drawing.Size( 39, 22 );
			this.rightEnabledLabel.TabIndex = 30;
			this.rightEnabledLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			controlTheme12.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.Smaller );
			controlTheme12.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>( Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.IndicatorBatteryLevelPassTheme );
			controlTheme12.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsPanelOn );
			this.controlThemeProvider1.SetTheme( this.rightEnabledLabel, controlTheme12 );
			// 
			// rightPresentationLabel
			// 
			this.rightPresentationLabel.AutoSize = true;
			this.rightPresentationLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.rightPresentationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rightPresentationLabel.HighlightBackColor = System.Drawing.Color.White;
			this.rightPresentationLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.rightPresentationLabel.HighlightText = false;
			this.rightPresentationLabel.Location = new System.Drawing.Point( 97, 24 );
			this.rightPresentationLabel.Margin = new System.Windows.Forms.Padding( 3, 0, 10, 0 );
			this.rightPresentationLabel.Name = "rightPresentationLabel";
			this.rightPresentationLabel.Size = new System.Drawing.Size( 238, 22 );
			this.rightPresentationLabel.TabIndex = 29;
			this.rightPresentationLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			controlTheme13.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.Smaller );
			controlTheme13.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>( Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.IndicatorBatteryLevelPassTheme );
			controlTheme13.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsPanelPresentation );
			this.controlThemeProvider1.SetTheme( this.rightPresentationLabel, controlTheme13 );
			// 
			// rightLevelLabel
			// 
			this.rightLevelLabel.AutoSize = true;
			this.rightLevelLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.rightLevelLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rightLevelLabel.HighlightBackColor = System.Drawing.Color.White;
			this.rightLevelLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.rightLevelLabel.HighlightText = false;
			this.rightLevelLabel.Location = new System.Drawing.Point( 12, 24 );
			this.rightLevelLabel.Margin = new System.Windows.Forms.Padding( 7, 0, 13, 0 );
			this.rightLevelLabel.MinimumSize = new System.Drawing.Size( 60, 0 );
			this.rightLevelLabel.Name = "rightLevelLabel";
			this.rightLevelLabel.Size = new System.Drawing.Size( 69, 22 );
			this.rightLevelLabel.TabIndex = 2;
			this.rightLevelLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			controlTheme14.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.Smaller );
			controlTheme14.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>( Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.IndicatorBatteryLevelPassTheme );
			controlTheme14.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsPanelLevel );
			this.controlThemeProvider1.SetTheme( this.rightLevelLabel, controlTheme14 );
			// 
			// pushToTestLabel
			// 
			this.pushToTestLabel.AutoSize = false;
			this.indicatorLabelPanel.SetColumnSpan( this.pushToTestLabel, 2 );
			this.pushToTestLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.pushToTestLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pushToTestLabel.HighlightBackColor = System.Drawing.Color.White;
			this.pushToTestLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.pushToTestLabel.HighlightText = false;
			this.pushToTestLabel.Location = new System.Drawing.Point( 348, 0 );
			this.pushToTestLabel.Name = "pushToTestLabel";
			this.pushToTestLabel.TabIndex = 31;
			this.pushToTestLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			controlTheme15.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.Smaller );
			controlTheme15.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>( Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.IndicatorsPanelLabelColor );
			controlTheme15.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsPanelPushToTest );
			this.controlThemeProvider1.SetTheme( this.pushToTestLabel, controlTheme15 );
			// 
			// leftEnabledLabel
			// 
			this.leftEnabledLabel.AutoSize = true;
			this.leftEnabledLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.leftEnabledLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.leftEnabledLabel.HighlightBackColor = System.Drawing.Color.White;
			this.leftEnabledLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.leftEnabledLabel.HighlightText = false;
			this.leftEnabledLabel.Location = new System.Drawing.Point( 393, 24 );
			this.leftEnabledLabel.Margin = new System.Windows.Forms.Padding( 3, 0, 9, 0 );
			this.leftEnabledLabel.Name = "leftEnabledLabel";
			this.leftEnabledLabel.Size = new System.Drawing.Size( 39, 22 );
			this.leftEnabledLabel.TabIndex = 34;
			this.leftEnabledLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			controlTheme16.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.Smaller );
			controlTheme16.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>( Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.IndicatorBatteryLevelFailTheme );
			controlTheme16.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsPanelOn );
			this.controlThemeProvider1.SetTheme( this.leftEnabledLabel, controlTheme16 );
			// 
			// leftPresentationLabel
			// 
			this.leftPresentationLabel.AutoSize = true;
			this.leftPresentationLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.leftPresentationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.leftPresentationLabel.HighlightBackColor = System.Drawing.Color.White;
			this.leftPresentationLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.leftPresentationLabel.HighlightText = false;
			this.leftPresentationLabel.Location = new System.Drawing.Point( 540, 24 );
			this.leftPresentationLabel.Margin = new System.Windows.Forms.Padding( 10, 0, 3, 0 );
			this.leftPresentationLabel.Name = "leftPresentationLabel";
			this.leftPresentationLabel.Size = new System.Drawing.Size( 238, 22 );
			this.leftPresentationLabel.TabIndex = 35;
			this.leftPresentationLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			controlTheme17.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.Smaller );
			controlTheme17.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>( Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.IndicatorBatteryLevelFailTheme );
			controlTheme17.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsPanelPresentation );
			this.controlThemeProvider1.SetTheme( this.leftPresentationLabel, controlTheme17 );
			// 
			// leftLevelLabel
			// 
			this.leftLevelLabel.AutoSize = true;
			this.leftLevelLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.leftLevelLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.leftLevelLabel.HighlightBackColor = System.Drawing.Color.White;
			this.leftLevelLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.leftLevelLabel.HighlightText = false;
			this.leftLevelLabel.Location = new System.Drawing.Point( 458, 24 );
			this.leftLevelLabel.Margin = new System.Windows.Forms.Padding( 17, 0, 3, 0 );
			this.leftLevelLabel.MinimumSize = new System.Drawing.Size( 60, 0 );
			this.leftLevelLabel.Name = "leftLevelLabel";
			this.leftLevelLabel.Size = new System.Drawing.Size( 69, 22 );
			this.leftLevelLabel.TabIndex = 36;
			this.leftLevelLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			controlTheme18.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.Smaller );
			controlTheme18.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>( Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.IndicatorBatteryLevelFailTheme );
			controlTheme18.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsPanelLevel );
			this.controlThemeProvider1.SetTheme( this.leftLevelLabel, controlTheme18 );
			// 
			// togglePanel
			// 
			this.togglePanel.AutoSize = true;
			this.togglePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.togglePanel.ColumnCount = 3;
			this.togglePanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
			this.togglePanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.togglePanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.togglePanel.Controls.Add( this.settingsLabel, 0, 0 );
			this.togglePanel.Controls.Add( this.moreSettingsLabel, 1, 0 );
			this.togglePanel.Controls.Add( this.dropScreenButton, 2, 0 );
			this.togglePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.togglePanel.Location = new System.Drawing.Point( 7, 493 );
			this.togglePanel.Name = "togglePanel";
			this.togglePanel.RowCount = 1;
			this.togglePanel.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
			this.togglePanel.Size = new System.Drawing.Size( 478, 25 );
			this.togglePanel.TabIndex = 0;
			controlTheme19.BackColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>( Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.PinnedTogglePanelArrowEffect );
			this.controlThemeProvider1.SetTheme( this.togglePanel, controlTheme19 );
			// 
			// settingsLabel
			// 
			this.settingsLabel.AutoSize = true;
			this.settingsLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.settingsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.settingsLabel.HighlightBackColor = System.Drawing.Color.White;
			this.settingsLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.settingsLabel.HighlightText = false;
			this.settingsLabel.Location = new System.Drawing.Point( 3, 0 );
			this.settingsLabel.Name = "settingsLabel";
			this.settingsLabel.Size = new System.Drawing.Size( 356, 25 );
			this.settingsLabel.TabIndex = 0;
			this.settingsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			controlTheme20.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.SpecificPanelTitle );
			controlTheme20.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsPanelIndicators );
			this.controlThemeProvider1.SetTheme( this.settingsLabel, controlTheme20 );
			// 
			// moreSettingsLabel
			// 
			this.moreSettingsLabel.AutoSize = true;
			this.moreSettingsLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.moreSettingsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.moreSettingsLabel.HighlightBackColor = System.Drawing.Color.White;
			this.moreSettingsLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.moreSettingsLabel.HighlightText = false;
			this.moreSettingsLabel.Location = new System.Drawing.Point( 365, 0 );
			this.moreSettingsLabel.Name = "moreSettingsLabel";
			this.moreSettingsLabel.Size = new System.Drawing.Size( 88, 25 );
			this.moreSettingsLabel.TabIndex = 1;
			this.moreSettingsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			controlTheme21.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.Smaller );
			controlTheme21.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>( InspireStringEnums.InspireStringKeys.IndicatorsShowMoreSettings );
			this.controlThemeProvider1.SetTheme( this.moreSettingsLabel, controlTheme21 );
			// 
			// dropScreenButton
			// 
			this.dropScreenButton.BackColor = System.Drawing.Color.Transparent;
			this.dropScreenButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.dropScreenButton.Location = new System.Drawing.Point( 456, 0 );
			this.dropScreenButton.Margin = new System.Windows.Forms.Padding( 0 );
			this.dropScreenButton.Name = "dropScreenButton";
			this.dropScreenButton.PaintOwnBackground = true;
			this.dropScreenButton.Selectable = false;
			this.dropScreenButton.Size = new System.Drawing.Size( 22, 25 );
			this.dropScreenButton.TabIndex = 2;
			graphicButtonTheme5.ButtonTheme = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme>( Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme.PinnedToggleButton );
			this.controlThemeProvider1.SetTheme( this.dropScreenButton, graphicButtonTheme5 );
			this.dropScreenButton.UseVisualStyleBackColor = true;
			this.dropScreenButton.Toggled += new System.EventHandler( this.dropScreenButton_Toggled );
			// 
			// indicatorToneTableController
			// 
			this.indicatorToneTableController.Panel = this.adjustmentPanel;
			// 
			// adjustmentPanel
			// 
			this.adjustmentPanel.BackColor = System.Drawing.Color.Transparent;
			this.adjustmentPanel.Controls.Add( this.autoResizingSettingsPanel );
			this.adjustmentPanel.Controls.Add( this.rightGraphResizingPanel );
			this.adjustmentPanel.Controls.Add( this.leftGraphResizingPanel );
			this.adjustmentPanel.Controls.Add( this.indicatorLabelPanel );
			this.adjustmentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.adjustmentPanel.Location = new System.Drawing.Point( 3, 17 );
			this.adjustmentPanel.Margin = new System.Windows.Forms.Padding( 0 );
			this.adjustmentPanel.Name = "adjustmentPanel";
			this.adjustmentPanel.Size = new System.Drawing.Size( 786, 539 );
			this.adjustmentPanel.TabIndex = 27;
			this.adjustmentPanel.Paint += new System.Windows.Forms.PaintEventHandler( this.adjustmentPanel_Paint );
			this.adjustmentPanel.Layout += new System.Windows.Forms.LayoutEventHandler( this.adjustmentPanel_Layout );
			// 
			// autoResizingSettingsPanel
			// 
			this.autoResizingSettingsPanel.ArcRadius = 15;
			this.autoResizingSettingsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.autoResizingSettingsPanel.BackColor = System.Drawing.Color.Empty;
			this.autoResizingSettingsPanel.BorderThickness = 2;
			this.autoResizingSettingsPanel.Controls.Add( this.togglePanel );
			this.autoResizingSettingsPanel.HighlightColor = System.Drawing.Color.Empty;
			this.autoResizingSettingsPanel.HighlightedControl = this.togglePanel;
			this.autoResizingSettingsPanel.Location = new System.Drawing.Point( 2, 8 );
			this.autoResizingSettingsPanel.Name = "autoResizingSettingsPanel";
			this.autoResizingSettingsPanel.Padding = new System.Windows.Forms.Padding( 7 );
			this.autoResizingSettingsPanel.RoundedBorderStyle = Zenrovio.Shared.Controls.Widgets.AutoResizingPanel.RoundedBorderStyles.All;
			this.autoResizingSettingsPanel.Size = new System.Drawing.Size( 492, 525 );
			this.autoResizingSettingsPanel.TabIndex = 36;
			this.autoResizingSettingsPanel.TopHighlightedHeight = -1;
			// 
			// rightGraphResizingPanel
			// 
			this.rightGraphResizingPanel.ArcRadius = 15;
			this.rightGraphResizingPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.rightGraphResizingPanel.BackColor = System.Drawing.Color.Empty;
			this.rightGraphResizingPanel.BorderThickness = 2;
			this.rightGraphResizingPanel.Controls.Add( this.rightGraphTogglePanel );
			this.rightGraphResizingPanel.Controls.Add( this.rightGraphAnimationHost );
			this.rightGraphResizingPanel.HighlightColor = System.Drawing.Color.Empty;
			this.rightGraphResizingPanel.HighlightedControl = this.rightGraphTogglePanel;
			this.rightGraphResizingPanel.Location = new System.Drawing.Point( 0, 11 );
			this.rightGraphResizingPanel.Name = "rightGraphResizingPanel";
			this.rightGraphResizingPanel.Padding = new System.Windows.Forms.Padding( 7 );
			this.rightGraphResizingPanel.RoundedBorderStyle = Zenrovio.Shared.Controls.Widgets.AutoResizingPanel.RoundedBorderStyles.All;
			this.rightGraphResizingPanel.Size = new System.Drawing.Size( 762, 522 );
			this.rightGraphResizingPanel.TabIndex = 27;
			this.rightGraphResizingPanel.TopHighlightedHeight = -1;
			// 
			// rightGraphAnimationHost
			// 
			this.rightGraphAnimationHost.AnimationMilliseconds = 250;
			this.rightGraphAnimationHost.BackColor = System.Drawing.Color.Transparent;
			this.rightGraphAnimationHost.Controls.Add( this.rightGraph );
			this.rightGraphAnimationHost.Location = new System.Drawing.Point( 9, 24 );
			this.rightGraphAnimationHost.Name = "rightGraphAnimationHost";
			this.rightGraphAnimationHost.Size = new System.Drawing.Size( 323, 320 );
			this.rightGraphAnimationHost.TabIndex = 1;
			this.rightGraphAnimationHost.Visible = false;
			// 
			// rightGraph
			// 
			this.rightGraph.Interactive = true;
			this.rightGraph.Location = new System.Drawing.Point( 0, 0 );
			this.rightGraph.LockAspectRatio = true;
			this.rightGraph.Name = "rightGraph";
			this.rightGraph.Size = new System.Drawing.Size( 323, 320 );
			this.rightGraph.TabIndex = 3;
			this.rightGraph.Title = new Zenrovio.Graphing.GraphControl.Title( "Graph Title", new System.Drawing.Font( "Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, false, Zenrovio.Graphing.GraphControl.TitlePosition.OuterTop, 0, System.Drawing.StringAlignment.Center );
			axis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.GridLine( 500D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.Color.Black, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "500", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.Color.Black, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true ) );
			axis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.GridLine( 750D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.Color.LightGray, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "750", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.Color.Black, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, false, System.Drawing.StringAlignment.Center ), true ) );
			axis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.GridLine( 1000D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.Color.Black, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "1K", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.Color.Black, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true ) );
			axis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.GridLine( 1500D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.Color.LightGray, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.Color.Black, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, false, System.Drawing.StringAlignment.Center ), true ) );
			axis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.GridLine( 2000D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.Color.Black, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "2K", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.Color.Black, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true ) );
			axis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.GridLine( 3000D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.Color.LightGray, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "10", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.Color.Black, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, false, System.Drawing.StringAlignment.Center ), true ) );
			axis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.GridLine( 4000D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.Color.Black, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "4K", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.Color.Black, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true ) );
			axis1.GridLines.Visible = true;
			axis1.Label = new Zenrovio.Graphing.GraphControl.AxisLabel( "X Axis", new System.Drawing.Font( "Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)) ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center );
			axis1.Logarithmic = true;
			axis1.Max = 4800;
			axis1.Min = 300;
			axis1.Reversed = false;
			axis1.Visible = true;
			this.rightGraph.XAxis = axis1;
			interactiveYAxis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 0D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "0", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 10D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "10", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 20D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "20", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 30D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "30", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 40D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "40", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 50D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "50", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 60D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "60", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 70D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "70", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 80D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "80", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 90D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "90", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 100D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "100", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 110D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "110", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 120D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "120", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis1.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 130D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "130", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis1.GridLines.Visible = true;
			((Zenrovio.Graphing.GraphControl.InteractiveGridLines) interactiveYAxis1.GridLines).Interactive = true;
			interactiveYAxis1.Interactive = true;
			interactiveYAxis1.Label = new Zenrovio.Graphing.GraphControl.AxisLabel( "Y Axis", new System.Drawing.Font( "Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)) ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center );
			interactiveYAxis1.Logarithmic = false;
			interactiveYAxis1.Max = 125;
			interactiveYAxis1.Min = 55;
			interactiveYAxis1.Reversed = true;
			interactiveYAxis1.Visible = true;
			this.rightGraph.YAxis = interactiveYAxis1;
			// 
			// leftGraphResizingPanel
			// 
			this.leftGraphResizingPanel.ArcRadius = 15;
			this.leftGraphResizingPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.leftGraphResizingPanel.BackColor = System.Drawing.Color.Empty;
			this.leftGraphResizingPanel.BorderThickness = 2;
			this.leftGraphResizingPanel.Controls.Add( this.leftGraphTogglePanel );
			this.leftGraphResizingPanel.Controls.Add( this.leftGraphAnimationHost );
			this.leftGraphResizingPanel.HighlightColor = System.Drawing.Color.Empty;
			this.leftGraphResizingPanel.HighlightedControl = this.leftGraphTogglePanel;
			this.leftGraphResizingPanel.Location = new System.Drawing.Point( 2, 11 );
			this.leftGraphResizingPanel.Name = "leftGraphResizingPanel";
			this.leftGraphResizingPanel.Padding = new System.Windows.Forms.Padding( 7 );
			this.leftGraphResizingPanel.RoundedBorderStyle = Zenrovio.Shared.Controls.Widgets.AutoResizingPanel.RoundedBorderStyles.All;
			this.leftGraphResizingPanel.Size = new System.Drawing.Size( 759, 515 );
			this.leftGraphResizingPanel.TabIndex = 35;
			this.leftGraphResizingPanel.TopHighlightedHeight = -1;
			// 
			// leftGraphAnimationHost
			// 
			this.leftGraphAnimationHost.AnimationMilliseconds = 250;
			this.leftGraphAnimationHost.BackColor = System.Drawing.Color.Transparent;
			this.leftGraphAnimationHost.Controls.Add( this.leftGraph );
			this.leftGraphAnimationHost.Location = new System.Drawing.Point( 431, 24 );
			this.leftGraphAnimationHost.Name = "leftGraphAnimationHost";
			this.leftGraphAnimationHost.Size = new System.Drawing.Size( 321, 317 );
			this.leftGraphAnimationHost.TabIndex = 1;
			this.leftGraphAnimationHost.Visible = false;
			// 
			// leftGraph
			// 
			this.leftGraph.Interactive = true;
			this.leftGraph.Location = new System.Drawing.Point( 0, 0 );
			this.leftGraph.LockAspectRatio = true;
			this.leftGraph.Name = "leftGraph";
			this.leftGraph.Size = new System.Drawing.Size( 321, 317 );
			this.leftGraph.TabIndex = 3;
			this.leftGraph.Title = new Zenrovio.Graphing.GraphControl.Title( "Graph Title", new System.Drawing.Font( "Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, false, Zenrovio.Graphing.GraphControl.TitlePosition.OuterTop, 0, System.Drawing.StringAlignment.Center );
			axis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.GridLine( 500D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.Color.Black, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "500", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.Color.Black, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true ) );
			axis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.GridLine( 750D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.Color.LightGray, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "750", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.Color.Black, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, false, System.Drawing.StringAlignment.Center ), true ) );
			axis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.GridLine( 1000D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.Color.Black, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "1K", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.Color.Black, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true ) );
			axis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.GridLine( 1500D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.Color.LightGray, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.Color.Black, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, false, System.Drawing.StringAlignment.Center ), true ) );
			axis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.GridLine( 2000D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.Color.Black, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "2K", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.Color.Black, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true ) );
			axis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.GridLine( 3000D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.Color.LightGray, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "10", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.Color.Black, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, false, System.Drawing.StringAlignment.Center ), true ) );
			axis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.GridLine( 4000D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.Color.Black, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "4K", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.Color.Black, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true ) );
			axis2.GridLines.Visible = true;
			axis2.Label = new Zenrovio.Graphing.GraphControl.AxisLabel( "X Axis", new System.Drawing.Font( "Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)) ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center );
			axis2.Logarithmic = true;
			axis2.Max = 4800;
			axis2.Min = 300;
			axis2.Reversed = false;
			axis2.Visible = true;
			this.leftGraph.XAxis = axis2;
			interactiveYAxis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 0D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "0", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 10D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "10", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 20D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "20", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 30D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "30", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 40D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "40", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 50D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "50", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 60D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "60", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 70D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "70", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 80D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "80", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 90D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "90", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 100D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "100", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 110D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "110", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 120D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "120", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis2.GridLines.Add( new Zenrovio.Graphing.GraphControl.InteractiveGridLine( 130D, new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 1F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), new Zenrovio.Graphing.GraphControl.GridLineLabel( "130", new System.Drawing.Font( "Microsoft Sans Serif", 8.25F ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center ), true, 5, true ) );
			interactiveYAxis2.GridLines.Visible = true;
			((Zenrovio.Graphing.GraphControl.InteractiveGridLines) interactiveYAxis2.GridLines).Interactive = true;
			interactiveYAxis2.Interactive = true;
			interactiveYAxis2.Label = new Zenrovio.Graphing.GraphControl.AxisLabel( "Y Axis", new System.Drawing.Font( "Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)) ), System.Drawing.SystemColors.ControlText, 0F, new Zenrovio.Graphing.GraphControl.Border( new Zenrovio.Graphing.GraphControl.LineStyle( System.Drawing.SystemColors.WindowFrame, 2F, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false ), false ), System.Drawing.SystemColors.ControlLightLight, false, true, true, System.Drawing.StringAlignment.Center );
			interactiveYAxis2.Logarithmic = false;
			interactiveYAxis2.Max = 125;
			interactiveYAxis2.Min = 55;
			interactiveYAxis2.Reversed = true;
			interactiveYAxis2.Visible = true;
			this.leftGraph.YAxis = interactiveYAxis2;
			// 
			// indicatorLabelPanel
			// 
			this.indicatorLabelPanel.AutoSize = true;
			this.indicatorLabelPanel.ColumnCount = 6;
			this.indicatorLabelPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.indicatorLabelPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
			this.indicatorLabelPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.indicatorLabelPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.indicatorLabelPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
			this.indicatorLabelPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
			this.indicatorLabelPanel.Controls.Add( this.applyChangesBinaurallyCheckBox, 1, 0 );
			this.indicatorLabelPanel.Controls.Add( this.pushToTestLabel, 2, 0 );
			this.indicatorLabelPanel.Controls.Add( this.rightLevelLabel, 0, 1 );
			this.indicatorLabelPanel.Controls.Add( this.rightPresentationLabel, 1, 1 );
			this.indicatorLabelPanel.Controls.Add( this.rightEnabledLabel, 2, 1 );
			this.indicatorLabelPanel.Controls.Add( this.leftEnabledLabel, 3, 1 );
			this.indicatorLabelPanel.Controls.Add( this.leftLevelLabel, 4, 1 );
			this.indicatorLabelPanel.Controls.Add( this.leftPresentationLabel, 5, 1 );
			this.indicatorLabelPanel.Location = new System.Drawing.Point( 0, 0 );
			this.indicatorLabelPanel.Name = "indicatorLabelPanel";
			this.indicatorLabelPanel.Padding = new System.Windows.Forms.Padding( 5, 0, 5, 5 );
			this.indicatorLabelPanel.RowCount = 2;
			this.indicatorLabelPanel.RowStyles.Add( new System.Windows.Forms.RowStyle() );
			this.indicatorLabelPanel.RowStyles.Add( new System.Windows.Forms.RowStyle() );
			this.indicatorLabelPanel.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 20F ) );
			this.indicatorLabelPanel.Size = new System.Drawing.Size( 786, 51 );
			this.indicatorLabelPanel.TabIndex = 34;
			// 
			// adjustmentLockstepController
			// 
			this.adjustmentLockstepController.LockStepEnableCheckBox = this.applyChangesBinaurallyCheckBox;
			this.adjustmentLockstepController.LockSteppedAdjustments = null;
			// 
			// IndicatorsPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 7F, 16F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Margin = new System.Windows.Forms.Padding( 3, 4, 0, 4 );
			this.Name = "IndicatorsPanel";
			this.Padding = new System.Windows.Forms.Padding( 0, 17, 0, 0 );
			this.Size = new System.Drawing.Size( 796, 598 );
			controlTheme27.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>( Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.IndicatorsTableLabelFont );
			controlTheme27.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>( Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.IndicatorsPanelLabelColor );
			this.controlThemeProvider1.SetTheme( this, controlTheme27 );
			this._content.ResumeLayout( false );
			this.doubleBufferedTableLayoutPanel1.ResumeLayout( false );
			this.doubleBufferedTableLayoutPanel1.PerformLayout();
			this.rightGraphTogglePanel.ResumeLayout( false );
			this.rightGraphTogglePanel.PerformLayout();
			this.leftGraphTogglePanel.ResumeLayout( false );
			this.leftGraphTogglePanel.PerformLayout();
			this.togglePanel.ResumeLayout( false );
			this.togglePanel.PerformLayout();
			this.adjustmentPanel.ResumeLayout( false );
			this.adjustmentPanel.PerformLayout();
			this.autoResizingSettingsPanel.ResumeLayout( false );
			this.autoResizingSettingsPanel.PerformLayout();
			this.rightGraphResizingPanel.ResumeLayout( false );
			this.rightGraphResizingPanel.PerformLayout();
			this.rightGraphAnimationHost.ResumeLayout( false );
			this.leftGraphResizingPanel.ResumeLayout( false );
			this.leftGraphResizingPanel.PerformLayout();
			this.leftGraphAnimationHost.ResumeLayout( false );
			this.indicatorLabelPanel.ResumeLayout( false );
			this.indicatorLabelPanel.PerformLayout();
			this.ResumeLayout( false );

		}
		#endregion
	}
}
