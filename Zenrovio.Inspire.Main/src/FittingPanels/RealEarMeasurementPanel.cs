/*
 * Runs the real-ear measurement step of a fitting: introduction text or an insertion animation,
 * right and left graphs with copy buttons, a radio grid choosing measured, average or custom data
 * per ear, and a target-fit button. Update binds a FittingModel, subscribes to the manager, its
 * command executor and both instruments, then makes a director; Dispose unsubscribes. Command
 * events drive the screen: initiation locks controls, progress replaces the text, and completion
 * unlocks, shows the removal overlay and sets per-ear retry overlays. Radio clicks push modes to
 * the manager, and model mode changes are mirrored back with the checked handler detached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.Widgets.OptionControls;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using InspireStringEnums;
using RadioButton = System.Windows.Forms.RadioButton;

namespace Zenrovio.Inspire.Main.FittingPanels
{
	/// <summary>
	/// The panel is built empty by the constructor and only becomes usable after Update has
	/// supplied a FittingModel. Most private members reach into that model through State, so they
	/// must not run before Update.
	/// </summary>
	public class RealEarMeasurementPanel : UserControl, IFittingPanelController
	{
	#region Enum
		/// <summary>
		/// Each value is a preset for SetContainedMode, which sets all five behaviour settings
		/// together rather than one at a time.
		/// </summary>
		public enum ContainedMode
		{
			RealEarDialog,
			AutoFitWizard
		}

		/// <summary>
		/// Names the button whose translated caption SetClickOnButtonStringKey stores for later use
		/// in the instruction text.
		/// </summary>
		public enum ButtonID
		{
			AdvanceFromInitialInstructionsButton,
			ContinueAfterSuccessButton
		}

		/// <summary>
		/// What fills the main table's graph cell, column 0 row 2: the graph table or the WPF
		/// insert animation.
		/// </summary>
		private enum GraphAreaOption
		{
			Graphs,
			InitialPicture
		}

		/// <summary>
		/// Chooses the insert or removal variant in GetRealEarAnimationControl. Some instrument
		/// branches there return the same control type for both values.
		/// </summary>
		private enum AnimationType
		{
			InsertAnimation,
			RemovalAnimation
		}
	#endregion // Enum
		/// <summary>
		/// Floor for the text area height, enforced in textPanel_SizeChanged. The attribute only
		/// informs the designer; the starting value of 75 comes from the field initializer below.
		/// </summary>
		[System.ComponentModel.DefaultValue(75)]
		public int MinimumParagraphsHeight {
			get {
				return _minimumParagraphsHeight;
			}
			set {
				_minimumParagraphsHeight = value;
			}
		}
		private int _minimumParagraphsHeight = 75;
		public MainGraphControl LeftGraph {
			get { return leftGraph; }
		}
		public MainGraphControl RightGraph {
			get { return rightGraph; }
		}
		/// <summary>
		/// Order used whenever the panel loops over ears: right first, then left. Right is column 0
		/// and left is column 1 of the radio grid.
		/// </summary>
		private Side[] _SingleSides = new Side[] {
			Side.Right,
			Side.Left
		};

		/// <summary>
		/// The designer rows carry placeholder labels, so both are replaced here with translated
		/// strings, and each column gets its ear colour. The target-fit colours are cached last,
		/// before any call to EmphasizeButton, because DemphasizeButton restores from that cache.
		/// </summary>
		public RealEarMeasurementPanel()
		{
			InitializeComponent();
			radioGroupRealEarFittingOptions.RadioButtonRows[0].Text = UITranslator.GetString(InspireStringKeys.RealEarMeasurementPanel_StringTable_Dialog__UseMeasuredRECD);
			radioGroupRealEarFittingOptions.RadioButtonRows[1].Text = UITranslator.GetString(InspireStringKeys.RealEarMeasurementPanel_StringTable_Dialog__UseAverageRECD);
			radioGroupRealEarFittingOptions.RadioButtonColumns[0].Color = ColorTheme.GetColor(ThemeColor.Right_Teal);
			radioGroupRealEarFittingOptions.RadioButtonColumns[1].Color = ColorTheme.GetColor(ThemeColor.Left_Pink);
			radioGroupRealEarFittingOptions.RadioButtonChecked += radioGroupRealEarFittingOptions_RadioButtonChecked;
			radioGroupRealEarFittingOptions.RadioButtonLabelClicked += radioGroupRealEarFittingOptions_RadioButtonLabelClicked;
			buttonCopyLtoR.Click += buttonCopyLtoR_Click;
			buttonCopyRtoL.Click += buttonCopyRtoL_Click;
			buttonTargetFit.Click += ButtonTargetFit_Click;
			// The small progress animation stays hidden until a measurement command starts.
			pictureBoxAnimation.Visible = false;
			CacheDefaultButtonColors(buttonTargetFit);
		}

		/// <summary>
		/// Stays null until Update runs. The manager properties below walk through it on every
		/// access, so they follow whichever model Update set last.
		/// </summary>
		private FittingModel _State;
		private FittingModel State {
			get { return _State; }
		}
		private RealEarMeasurementManager RealEarMeasurementManager {
			get { return State.FittingDataManager.RealEarMeasurementManager; }
		}
		private FeatureCommandExecutor RealEarMeasurementCommandManager {
			get { return RealEarMeasurementManager.RealEarMeasurementCommandManager; }
		}

		/// <summary>
		/// Built on first use from the designer's components container and reused for the copy
		/// buttons and the target-fit button.
		/// </summary>
		private PFSToolTip _ToolTip;
		private PFSToolTip ToolTip {
			get {
				if ((_ToolTip == null)) {
					_ToolTip = PFSToolTip.CreateToolTip(components);
				}

				return _ToolTip;
			}
		}

		/// <summary>
		/// Any side other than Right, Binaural included, maps to column 1, the left column.
		/// </summary>
		private int GetColumnOfSide(Side side)
		{
			return (side == Side.Right ? 0 : 1);
		}

		private RadioButton GetRadioButton(Side side, RealEarMode realEarMode)
		{
			int col = GetColumnOfSide(side);
			int row = GetRowOfRealEarMode(realEarMode);
			// The custom row (row 2) exists only after DetermineCustomDataMode has added it.
			// Without that row this returns null, so callers must check the result for null.
			return (row < radioGroupRealEarFittingOptions.RadioButtonRows.Count ? radioGroupRealEarFittingOptions[row, col] : null);
		}

		private void SetRealEarModeRadioOption(Side side, RealEarMode realEarMode)
		{
			// Detach the checked handler while setting the button from code, so a programmatic
			// check is not treated as a click and sent back to the manager as a new mode. Reattach
			// in every path, even when no button exists for the mode.
			radioGroupRealEarFittingOptions.RadioButtonChecked -= radioGroupRealEarFittingOptions_RadioButtonChecked;
			RadioButton rb = GetRadioButton(side, realEarMode);
			if ((rb != null)) {
				rb.Checked = true;
			}

			radioGroupRealEarFittingOptions.RadioButtonChecked += radioGroupRealEarFittingOptions_RadioButtonChecked;
		}

		/// <summary>
		/// The loop stops at the first checked row, so on a grid with a custom row the rows are
		/// read in the order measured, average, custom.
		/// </summary>
		private RealEarMode GetRealEarModeRadioOption(Side side)
		{
			int col = GetColumnOfSide(side);
			// The first checked row decides the mode. If no row in this ear's column is checked,
			// the result is Unknown.
			for (int row = 0; row <= radioGroupRealEarFittingOptions.RadioButtonRows.Count - 1; row++) {
				if (radioGroupRealEarFittingOptions[row, col].Checked) {
					return GetRealEarModeOfRow(row);
				}
			}

			return RealEarMode.None;
		}

		/// <summary>
		/// Both a button click and a label click reach ProcessRealEarClick with only the row. The
		/// column is dropped, so one click applies that row to every ear where it is allowed.
		/// </summary>
		private void radioGroupRealEarFittingOptions_RadioButtonChecked(object sender, RadioButtonCheckedEventArgs e)
		{
			ProcessRealEarClick(e.Row);
		}

		private void radioGroupRealEarFittingOptions_RadioButtonLabelClicked(object sender, RadioButtonLabelClickedEventArgs e)
		{
			ProcessRealEarClick(e.Row);
		}

		/// <summary>
		/// Inverse of GetRowOfRealEarMode for rows 0 to 2, so a round trip through both keeps the
		/// mode.
		/// </summary>
		private RealEarMode GetRealEarModeOfRow(int row)
		{
			switch (row) {
				case 0:
					return RealEarMode.Measured;
				case 1:
					return RealEarMode.ZenrovioREM;
				case 2:
					return RealEarMode.Custom;
			}
			// Any row other than 0–2 falls back to the average data, matching the default row of 1
			// returned below.
			return RealEarMode.ZenrovioREM;
		}

		private int GetRowOfRealEarMode(RealEarMode realEarMode)
		{
			switch (realEarMode) {
				case RealEarMode.Measured:
					return 0;
				case RealEarMode.ZenrovioREM:
					return 1;
				case RealEarMode.Custom:
					return 2;
			}
			// Unknown or unlisted modes map to row 1, the average-data row, which always exists.
			return 1;
		}

		/// <summary>
		/// Example: clicking row 0 with both columns visible and both measured buttons enabled
		/// gives apply.Side Binaural, detaches any retry overlay on either ear, and sends one
		/// SetRealEarMeasurementMode call for both ears.
		/// </summary>
		private void ProcessRealEarClick(int rowClicked)
		{
			RealEarMode realEarMode = GetRealEarModeOfRow(rowClicked);
			// Collects the ears that qualify; its Side property gives their combination and
			// SingleSideIterator walks them one at a time.
			SideHelper apply = new SideHelper();
			foreach (Side visibleSide in _SingleSides) {
				RadioButton rb = GetRadioButton(visibleSide, realEarMode);
				// Apply the clicked row only to the ears whose button in that row is shown and
				// enabled. A hidden column or a disabled row leaves that ear's mode unchanged.
				if ((rb.Visible & rb.Enabled))
					apply.Add(visibleSide);
			}

			foreach (Side realSetSide in apply.SingleSideIterator) {
				// Choosing measured data takes away the retry overlay for that ear. Other modes
				// leave any overlay in place.
				if (realEarMode == RealEarMode.Measured & _RetryPanelMap.ContainsKey(realSetSide)) {
					RemoveRetryPanel(realSetSide);
				}
			}

			// If neither ear qualified, the combined side stays Unknown and no mode is sent to the
			// manager.
			if (apply.Side != Side.Undefined)
				RealEarMeasurementManager.SetRealEarMeasurementMode(apply.Side, realEarMode);
			// Runs after any retry overlay was detached above, because an attached overlay on a
			// source ear blocks copying.
			RefreshCopyButtonEnabledStatus();
		}

		public void SetTitle(string title)
		{
		}

		/// <summary>
		/// Call this before Update. ForceDefaultInitialContent is read by Update, and
		/// RemoveProbeTubeDescriptionKey is copied into the removal overlay when it is first built,
		/// so a later change does not reach an overlay that already exists.
		/// </summary>
		public void SetContainedMode(ContainedMode containedMode)
		{
			switch (containedMode) {
				case RealEarMeasurementPanel.ContainedMode.RealEarDialog:
					ForceDefaultInitialContent = false;
					IsAnimationEnabled = true;
					IsTargetFitAvailable = true;
					IsRetryRemovedOnBothSidesOnCancel = true;
					RemoveProbeTubeDescriptionKey = InspireStringKeys.RealEarMeasurementPanel_StringTable_Dialog__TakeoutBodyMicrophones;
					break;
				case RealEarMeasurementPanel.ContainedMode.AutoFitWizard:
					ForceDefaultInitialContent = true;
					IsAnimationEnabled = false;
					IsTargetFitAvailable = false;
					IsRetryRemovedOnBothSidesOnCancel = false;
					RemoveProbeTubeDescriptionKey = InspireStringKeys.RealEarMeasurementPanel_StringTable_Dialog__TakeoutBodyMicrophones_FingerInstructions;
					break;
			}
		}

		/// <summary>
		/// When true, Update shows the introduction and insert animation even if some ear already
		/// holds measurement data.
		/// </summary>
		private bool _ForceDefaultInitialContent;
		public bool ForceDefaultInitialContent {
			get { return _ForceDefaultInitialContent; }
			set { _ForceDefaultInitialContent = value; }
		}
		/// <summary>
		/// Read only when a command starts, to decide whether the small progress picture is shown.
		/// </summary>
		private bool _IsAnimationEnabled = true;
		public bool IsAnimationEnabled {
			get { return _IsAnimationEnabled; }
			set { _IsAnimationEnabled = value; }
		}
		/// <summary>
		/// Read by the completed handler: on a successful run in binaural mode it decides whether
		/// both retry overlays are cleared or only the measured ear's overlay.
		/// </summary>
		private bool _IsRetryRemovedOnBothSidesOnCancel = true;
		public bool IsRetryRemovedOnBothSidesOnCancel {
			get { return _IsRetryRemovedOnBothSidesOnCancel; }
			set { _IsRetryRemovedOnBothSidesOnCancel = value; }
		}
		/// <summary>
		/// The setter also shows or hides the button at once; Update applies the same field again
		/// when it binds a model.
		/// </summary>
		private bool _IsTargetFitAvailable = true;
		public bool IsTargetFitAvailable {
			get { return _IsTargetFitAvailable; }
			set {
				_IsTargetFitAvailable = value;
				buttonTargetFit.Visible = _IsTargetFitAvailable;
			}
		}
		/// <summary>
		/// Text key for the removal overlay's description and for the single message Update shows
		/// when data already exists.
		/// </summary>
		private InspireStringKeys _RemoveProbeTubeDescriptionKey = InspireStringKeys.RealEarMeasurementPanel_StringTable_Dialog__TakeoutBodyMicrophones;
		public InspireStringKeys RemoveProbeTubeDescriptionKey {
			get { return _RemoveProbeTubeDescriptionKey; }
			set { _RemoveProbeTubeDescriptionKey = value; }
		}

		/// <summary>
		/// Holds the WPF insert animation while it replaces the graphs; it is null whenever the
		/// graphs are showing.
		/// </summary>
		private System.Windows.Forms.Integration.ElementHost insertAnimationElementHost;

		/// <summary>
		/// Swaps the content of the main table's graph cell. Each branch acts only when the swap is
		/// needed, so IsGraphDisplayedChanged fires only on a real change.
		/// </summary>
		private void DisplayInGraphArea(GraphAreaOption graphAreaOption)
		{
			switch (graphAreaOption) {
				case GraphAreaOption.Graphs:
					// This only acts when the graphs are not already showing, so repeated calls do
					// not add the panel twice or fire the change event again.
					if (!tableLayoutPanelMain.Controls.Contains(tableLayoutPanelGraphArea)) {
						if (insertAnimationElementHost != null) {
							// The WPF host is disposed when the graphs come back. A later switch
							// to the picture always builds a new host and animation.
							tableLayoutPanelMain.Controls.Remove(insertAnimationElementHost);
							insertAnimationElementHost.Dispose();
							insertAnimationElementHost = null;
						}
						tableLayoutPanelMain.Controls.Add(tableLayoutPanelGraphArea, 0, 2);
						FireIsGraphDisplayedChanged();
					}
					break;
				case GraphAreaOption.InitialPicture:
					// The picture replaces the graph table in the same cell (column 0, row 2).
					// IsGraphDisplayed is based on whether that table is present, so the event
					// fires after the swap.
					if (tableLayoutPanelMain.Controls.Contains(tableLayoutPanelGraphArea)) {
						tableLayoutPanelMain.Controls.Remove(tableLayoutPanelGraphArea);

						insertAnimationElementHost = new System.Windows.Forms.Integration.ElementHost();
						// With only top and bottom anchors, the host stretches to the cell height
						// and sits centred across its width.
						insertAnimationElementHost.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom);

						// The animation choice reads both contexts of State, so this branch needs
						// a bound model.
						insertAnimationElementHost.Child = GetRealEarAnimationControl(State, AnimationType.InsertAnimation);

						tableLayoutPanelMain.Controls.Add(insertAnimationElementHost, 0, 2);
						FireIsGraphDisplayedChanged();
					}
					break;
			}
		}

		/// <summary>
		/// Static so the nested removal overlay can call it with its own FittingModel. The checks
		/// run in a fixed order: style ID 14, then the Reno family, then the OpenBTE type, then
		/// directional support, and otherwise the omni controls.
		/// </summary>
		private static System.Windows.Controls.UserControl GetRealEarAnimationControl(FittingModel state, AnimationType animationType)
		{
			System.Windows.Controls.UserControl returnControl = null;
			// Having a loaded context is required but not necessarily the first context.
			Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument audiologyInstrument = null;
			// Use an ear that fully supports the measurement, preferring the right. Only if
			// neither does, fall back to whichever context has an instrument, right first.
			if (state.RightContext.FittingInstrument.RemSideManager.GetSupportedStatus(AudiologyFeature.RealEarMeasurement) == RemSideManager.SupportedStatuses.Supported) {
				audiologyInstrument = state.RightContext.Instrument;
			} else if (state.LeftContext.FittingInstrument.RemSideManager.GetSupportedStatus(AudiologyFeature.RealEarMeasurement) == RemSideManager.SupportedStatuses.Supported) {
				audiologyInstrument = state.LeftContext.Instrument;
			} else {
				// At least one context must hold an instrument here, because the chosen
				// instrument's definition is read straight after.
				audiologyInstrument = state.RightContext.Instrument != null ? state.RightContext.Instrument : state.LeftContext.Instrument;
			}
			// StyleID 14 takes priority over product family and type. The same control is returned
			// for both insert and removal in that branch.
			Int32 styleID = audiologyInstrument.Definition.AudiologyInstrumentConfig.StyleID;
			if (styleID == 14) {
				returnControl = animationType == AnimationType.InsertAnimation ? new DestinyBTE312AnimationControl() : new DestinyBTE312AnimationControl();
			} else {
				Zenrovio.Hia.Audiology.Definition.ProductFamilyGroup productFamilyGroup = audiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup;
				if (productFamilyGroup == Zenrovio.Hia.Audiology.Definition.ProductFamilyGroup.Reno) {
					if (animationType == AnimationType.InsertAnimation) {
						returnControl = new RenoRicInsertionAnimationControl();
					} else {
						returnControl = new RenoRicRemovalAnimationControl();
					}
				} else {
					// Reached only for instruments whose family group is not Reno.
					Zenrovio.Hia.Audiology.Definition.ProductType productType = audiologyInstrument.Definition.AudiologyInstrumentConfig.ProductType;
					if (productType == Zenrovio.Hia.Audiology.Definition.ProductType.OpenBTE) {
						// OpenBTE is tested before directional support, so an OpenBTE instrument
						// that also supports directional gets the BTE animation.
						returnControl = animationType == AnimationType.InsertAnimation ? new DestinyBTEAnimationControl() : new DestinyBTEAnimationControl();
					} else if (audiologyInstrument.Definition.SupportsCircuitFeature(Zenrovio.Hia.Audiology.Definition.CircuitFeatures.Directional)) {
						if (animationType == AnimationType.InsertAnimation) {
							returnControl = new DirectionalInsertionAnimationControl();
						} else {
							returnControl = new DirectionalRemovalAnimationControl();
						}
					} else {
						if (animationType == AnimationType.InsertAnimation) {
							returnControl = new OmniInsertionAnimationControl();
						} else {
							returnControl = new OmniRemovalAnimationControl();
						}
					}
				}
			}
			return returnControl;
		}

		/// <summary>
		/// Example with the default of 75: a text panel that lays out at 60 is pinned to 75 in
		/// GrowOnly mode; one that lays out at 120 switches back to GrowAndShrink and may shrink
		/// later.
		/// </summary>
		private void textPanel_SizeChanged(System.Object sender, System.EventArgs e) {
			// Keep the text area at least MinimumParagraphsHeight tall. GrowOnly stops it
			// shrinking below that while short text is shown. It switches back to GrowAndShrink
			// once the content is taller.
			if (textPanel.Height <= MinimumParagraphsHeight) {
				textPanel.AutoSizeMode = AutoSizeMode.GrowOnly;
				textPanel.Height = MinimumParagraphsHeight;
			} else {
				textPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			}
		}

		/// <summary>
		/// Read each time the instructions are built, so a key set later, such as by the director
		/// made at the end of Update, affects only later rebuilds like the one after a successful
		/// measurement.
		/// </summary>
		private InspireStringKeys _AdvanceFromInitialInstructionsButtonStringKey;
		private InspireStringKeys _ContinueAfterSuccessButtonStringKey = InspireStringKeys.Button_Continue;
		/// <summary>
		/// ButtonID values other than the two listed are ignored and nothing is stored.
		/// </summary>
		public void SetClickOnButtonStringKey(ButtonID buttonID, InspireStringKeys stringKey)
		{
			switch (buttonID) {
				case ButtonID.AdvanceFromInitialInstructionsButton:
					_AdvanceFromInitialInstructionsButtonStringKey = stringKey;
					break;
				case ButtonID.ContinueAfterSuccessButton:
					_ContinueAfterSuccessButtonStringKey = stringKey;
					break;
			}
		}

		/// <summary>
		/// Builds four translated paragraphs. The fourth is a translated template formatted with
		/// the current culture, taking the translated name of the advance button.
		/// </summary>
		private string[] GetBasicInstructions()
		{
			return new string[] {
				UITranslator.GetString(InspireStringKeys.SideBySideControlPanel_ParagraphStrings__InspireRealMeasuresFeature),
				UITranslator.GetString(InspireStringKeys.SideBySideControlPanel_ParagraphStrings__OptionallyDevelopYourMARSCurveUsingTheKit),
				UITranslator.GetString(InspireStringKeys.SideBySideControlPanel_ParagraphStrings__PressTheButtonToBeginProbeMicrophoneCheck),
				string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.SideBySideControlPanel_ParagraphStrings__ClickTheButtonToAdvanceFromInitialInstructions), UITranslator.GetString(_AdvanceFromInitialInstructionsButtonStringKey))
			};
		}

		private void ButtonTargetFit_Click(object sender, EventArgs e)
		{
			// Only ears whose instrument does not report DoesNotSupport are fitted. The button
			// then goes back to its cached colours until the real-ear mode changes again.
			State.DoBestFit(GetSideToTargetMatch(), BestFitMode.RealEar);
			DemphasizeButton(buttonTargetFit);
			// Subscribers hear about the fit only after it has run and the button colours were
			// reset.
			if (TargetFitClicked != null) {
				TargetFitClicked(this, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Example: with CurrentSide Binaural and the left instrument reporting DoesNotSupport,
		/// this returns Right. CanLoadStandAlone ears are kept, since only DoesNotSupport is
		/// removed.
		/// </summary>
		private Side GetSideToTargetMatch()
		{
			// Start from the current side and remove every ear that does not support the
			// measurement. If neither ear supports it, the side is reduced to nothing.
			SideHelper countingSide = new SideHelper(State.CurrentSide);
			foreach (Side s in new SideHelper(State.CurrentSide).SingleSideIterator) {
				if (State.FittingDataManager.GetInstrument(s).RemSideManager.GetSupportedStatus(AudiologyFeature.RealEarMeasurement) == RemSideManager.SupportedStatuses.DoesNotSupport) {
					countingSide.Remove(s);
				}
			}
			return countingSide.Side;
		}


		/// <summary>
		/// Ears whose stored data uses a custom curve, set by DetermineCustomDataMode.
		/// RefreshRadioOptionFromRealEarMode reads it, so Update must have run first.
		/// </summary>
		private SideHelper _CustomUsedSideHelper;
		/// <summary>
		/// Custom curve name per ear, shown on the third radio row. Entries survive between Update
		/// calls and are overwritten per ear.
		/// </summary>
		private Dictionary<Side, string> _CustomCurveName = new Dictionary<Side, string>();

		/// <summary>
		/// Binds the panel to a model and rebuilds its content. With a null state only the director
		/// is recreated. The custom row must exist before EnforceSideRules refreshes the radio
		/// buttons, and the director is built last.
		/// </summary>
		public void Update(FittingModel state, InspireFittingController mainController)
		{
			_State = state;

			if (_State != null) {
				// Determine what the pre-FIM mode was in the database
				DetermineCustomDataMode();

				// Copy to
				RealEarMeasurementManager.CanCopyLtoRChanged += RealEarMeasurementManager_CanCopyLtoRChanged;
				RealEarMeasurementManager.CanCopyRtoLChanged += RealEarMeasurementManager_CanCopyRtoLChanged;

				RealEarMeasurementCommandManager.FeatureCommandProgress += RealEarMeasurementManager_FeatureCommandProgress;
				RealEarMeasurementCommandManager.FeatureCommandInitiated += RealEarMeasurementManager_FeatureCommandInitiated;
				RealEarMeasurementCommandManager.FeatureCommandCompleted += RealEarMeasurementManager_FeatureCommandCompleted;
				// Both instruments are watched whatever the current side is, matching the loop
				// that unsubscribes in Dispose.
				foreach (Side iSide in SideHelper.BinauralSingleSideIterator) {
					FittingInstrument fittingInstrument = _State.FittingDataManager.GetInstrument(iSide);
					fittingInstrument.SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
					fittingInstrument.ModelAndTargetParameters.RealEarModeChanged += ModelAndTargetParameters_RealEarModeChanged;

				}

				// The introduction is shown when the wizard forces it or when no ear has data yet.
				// Otherwise the removal instructions are shown straight away.
				if (ForceDefaultInitialContent | (!AnySideHasREMData())) {
					ShowInstructionBullets();
					DisplayInGraphArea(GraphAreaOption.InitialPicture);
				} else {
					string commonMessage = UITranslator.GetString(RemoveProbeTubeDescriptionKey);
					textPanel.Bulleted = false;
					textPanel.Paragraphs = new string[] { commonMessage };
					SetTitle(UITranslator.GetString(InspireStringKeys.RealEarMeasurementPanel__Measurement));
				}

				RemSideManager.SupportedStatuses leftSideStatus = _State.LeftContext.FittingInstrument.RemSideManager.GetSupportedStatus(AudiologyFeature.RealEarMeasurement);
				RemSideManager.SupportedStatuses rightSideStatus = _State.RightContext.FittingInstrument.RemSideManager.GetSupportedStatus(AudiologyFeature.RealEarMeasurement);
				// The copy buttons are hidden unless both ears support the measurement at some
				// level. They are never made visible here again.
				Boolean hideCopyButtons = !(leftSideStatus != RemSideManager.SupportedStatuses.DoesNotSupport && rightSideStatus != RemSideManager.SupportedStatuses.DoesNotSupport);
				if (hideCopyButtons) {
					buttonCopyRtoL.Visible = false;
					buttonCopyLtoR.Visible = false;
				}
				buttonTargetFit.Visible = _IsTargetFitAvailable;
				// AutoSize is turned off after the copy buttons may have been hidden, so the
				// middle column keeps its width.
				tableLayoutPanelCopyButtons.AutoSize = false;
				// Applies column visibility for the current side, then refreshes the copy buttons
				// and radio selection; it relies on the custom row having been added above.
				EnforceSideRules();
			}

			// Update can be called more than once. The previous director is hidden and disposed
			// before the new one is made.
			if (_Director != null) {
				_Director.Hide();
				_Director.Dispose();
				_Director = null;
			}
			// We need to make sure that we create the director last so that we can override default button strings if necessary
			_Director = new RealEarMeasurementPanelDirector(this, mainController);
			_Director.Show();
		}

		/// <summary>
		/// Example: left CanLoadStandAlone and right Supported gives five bullets, the last one
		/// about calibrating in stand-alone mode. Otherwise the four basic bullets are shown.
		/// </summary>
		private void ShowInstructionBullets()
		{
			RemSideManager.SupportedStatuses leftSideStatus = _State.LeftContext.FittingInstrument.RemSideManager.GetSupportedStatus(AudiologyFeature.RealEarMeasurement);
			RemSideManager.SupportedStatuses rightSideStatus = _State.RightContext.FittingInstrument.RemSideManager.GetSupportedStatus(AudiologyFeature.RealEarMeasurement);
			// The stand-alone calibration bullet is added when either ear can load stand-alone.
			if ((leftSideStatus == RemSideManager.SupportedStatuses.CanLoadStandAlone | rightSideStatus == RemSideManager.SupportedStatuses.CanLoadStandAlone)) {
				// Add instructions that none of the other instruments will show
				string[] existing = GetBasicInstructions();
				string[] newInstructions = new string[existing.Length + 1];
				Array.Copy(existing, newInstructions, existing.Length);
				newInstructions[existing.Length] = UITranslator.GetString(InspireStringKeys.SideBySideControlPanel_ParagraphStrings__CalibrateInStandAloneMode);
				textPanel.Paragraphs = newInstructions;
			} else {
				textPanel.Paragraphs = GetBasicInstructions();
			}
			textPanel.Bulleted = true;
		}

		private Boolean AllCurrentlySupportedSidesHaveREMData()
		{
			// True only when the ears with data are exactly the ears that fully support the
			// measurement. For example, data on Right while both ears are supported gives false.
			return RealEarMeasurementManager.DetermineREMDataSide(_State.SupportedSide) == GetREMSupportedSide().Side;
		}
		/// <summary>
		/// True when the manager finds data on any supported ear. Update uses it to choose between
		/// the introduction and the plain removal message.
		/// </summary>
		private Boolean AnySideHasREMData()
		{
			return !(RealEarMeasurementManager.DetermineREMDataSide(_State.SupportedSide) == Side.Undefined);
		}

		/// <summary>
		/// Only Supported counts. CanLoadStandAlone ears are left out, so
		/// AllCurrentlySupportedSidesHaveREMData does not wait for data on them.
		/// </summary>
		private SideHelper GetREMSupportedSide()
		{
			SideHelper leftRightSupport = new SideHelper();
			foreach (Side iSide in SideHelper.BinauralSingleSideIterator) {
				RemSideManager.SupportedStatuses status = _State.FittingDataManager.GetInstrument(iSide).RemSideManager.GetSupportedStatus(AudiologyFeature.RealEarMeasurement);
				if (status == RemSideManager.SupportedStatuses.Supported) {
					leftRightSupport.Add(iSide);
				}
			}
			return leftRightSupport;
		}

		/// <summary>
		/// With no custom ear the grid keeps two rows and no names are stored. GetRadioButton then
		/// returns null for Custom, which RefreshRadioOptionFromRealEarMode checks before using it.
		/// </summary>
		private void DetermineCustomDataMode()
		{
			_CustomUsedSideHelper = RealEarMeasurementManager.DetermineCustomUsedSide(State.SupportedSide);
			if (_CustomUsedSideHelper.Side == Side.Undefined) {
				// No sides are using custom
				return;
			}
			foreach (Side iSide in _CustomUsedSideHelper.SingleSideIterator) {
				// The indexer replaces any name stored by an earlier call to Update.
				_CustomCurveName[iSide] = RealEarMeasurementManager.GetCustomCurveName(iSide);
			}
			// A third row is added for the custom curve. Its text is filled in from the curve
			// names below.
			if (radioGroupRealEarFittingOptions.RadioButtonRows.Count <= GetRowOfRealEarMode(RealEarMode.Custom)) {
				// The count check means the row is added at most once, even across repeated Update
				// calls. It starts blank and UpdateCustomRadioText fills it.
				radioGroupRealEarFittingOptions.RadioButtonRows.Add(new RadioButtonRow(string.Empty, string.Empty, 0));
			}
			UpdateCustomRadioText();
		}

		private void UpdateCustomRadioText()
		{
			int customIndex = GetRowOfRealEarMode(RealEarMode.Custom);
			if (customIndex >= radioGroupRealEarFittingOptions.RadioButtonRows.Count) {
				return;
			}
			string labelText = string.Empty;
			List<string> alreadyAdded = new List<string>();
			// Names are shown for the current side only, without repeats. For example, Right "A"
			// and Left "A" gives "A"; Right "A" and Left "B" gives "A, B".
			foreach (Side iSide in new SideHelper(State.CurrentSide).SingleSideIterator) {
				if (_CustomCurveName.ContainsKey(iSide)) {
					string curveName = _CustomCurveName[iSide];
					if (!alreadyAdded.Contains(curveName)) {
						alreadyAdded.Add(curveName);
						if (labelText == string.Empty) {
							labelText = curveName;
						} else {
							labelText = labelText + ", " + curveName;
						}
					}
				}
			}
			// Text and tooltip get the same joined names; both are empty when no ear in the
			// current side has a stored name.
			radioGroupRealEarFittingOptions.RadioButtonRows[customIndex].Text = labelText;
			radioGroupRealEarFittingOptions.RadioButtonRows[customIndex].ToolTip = labelText;
		}

		/// <summary>
		/// Example: with CurrentSide Right and a Supported right instrument, column 0 is shown,
		/// column 1 is hidden, and any left retry overlay keeps a disabled button.
		/// </summary>
		public void EnforceSideRules()
		{
			// Ears outside the current side stay at DoesNotSupport, so their columns are hidden
			// and their retry buttons disabled.
			Hia.Audiology.GenericPair<RemSideManager.SupportedStatuses> support = new Hia.Audiology.GenericPair<RemSideManager.SupportedStatuses>(RemSideManager.SupportedStatuses.DoesNotSupport, RemSideManager.SupportedStatuses.DoesNotSupport);
			foreach (Side iSide in new SideHelper(State.CurrentSide).SingleSideIterator) {
				support.SetValue(iSide, _State.FittingDataManager.GetInstrument(iSide).RemSideManager.GetSupportedStatus(AudiologyFeature.RealEarMeasurement));
			}

			// Layout is held while both columns change, then resumed with a forced layout so the
			// grid resizes once.
			radioGroupRealEarFittingOptions.SuspendLayout();
			radioGroupRealEarFittingOptions.RadioButtonColumns[0].Visible = (support.GetValue(Side.Right) != RemSideManager.SupportedStatuses.DoesNotSupport);
			radioGroupRealEarFittingOptions.RadioButtonColumns[1].Visible = (support.GetValue(Side.Left) != RemSideManager.SupportedStatuses.DoesNotSupport);
			radioGroupRealEarFittingOptions.ResumeLayout(true);

			foreach (Side iSide in SideHelper.BinauralSingleSideIterator) {
				if (_RetryPanelMap.ContainsKey(iSide)) {
					_RetryPanelMap[iSide].ButtonRetry.Enabled = (support.GetValue(iSide) == RemSideManager.SupportedStatuses.Supported);
				}
			}

			RefreshCopyButtonEnabledStatus();
			RefreshRadioOptionFromRealEarMode();
		}

		private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
		{
			RefreshCopyButtonEnabledStatus();
			// The sender is either instrument; its Side tells which ear's overlay to drop.
			FittingInstrument fittingInstrument = sender as FittingInstrument;
			// When the live instrument is gone, that ear's retry overlay is removed, because a
			// retry would need the device.
			if (!fittingInstrument.CanCommunicateWithLiveInstrument) {
				RemoveRetryPanel(fittingInstrument.Side);
			}
			// Enablement is refreshed for both ears, but the checked button only for the ears in
			// the current side.
			RefreshRadioOptionFromRealEarMode();
		}

		private RealEarMeasurementPanelDirector _Director;

		/// <summary>
		/// True when the graph table is in the main table, false while the insert animation fills
		/// that cell.
		/// </summary>
		public bool IsGraphDisplayed {
			get { return tableLayoutPanelMain.Controls.Contains(tableLayoutPanelGraphArea); }
		}
		public event EventHandler IsGraphDisplayedChanged;
		private void FireIsGraphDisplayedChanged()
		{
			if (IsGraphDisplayedChanged != null) {
				IsGraphDisplayedChanged(this, EventArgs.Empty);
			}
		}

		private void ModelAndTargetParameters_RealEarModeChanged(object sender, EventArgs e)
		{
			// The mode can change from elsewhere, so both ears' radio buttons are refreshed, and
			// target fit is highlighted to prompt a refit.
			RefreshRadioOptionFromRealEarMode(Side.Binaural);
			EmphasizeButton(buttonTargetFit);
		}

		private void buttonCopyRtoL_Click(object sender, EventArgs e)
		{
			// The manager does the copy; the panel only updates overlays and buttons afterwards.
			RealEarMeasurementManager.CopyRtoL();
			// Copying gives the target ear data, so its retry overlay is no longer relevant.
			RemoveRetryPanel(Side.Left);
			// Refreshes the left-to-right button, whose source ear has just received data.
			RefreshCopyButtonEnabledStatus(Side.Left);
		}

		private void buttonCopyLtoR_Click(object sender, EventArgs e)
		{
			RealEarMeasurementManager.CopyLtoR();
			RemoveRetryPanel(Side.Right);
			RefreshCopyButtonEnabledStatus(Side.Right);
		}

		/// <summary>
		/// A change in CanCopyRtoL refreshes only the right-to-left button, whose source is the
		/// right ear.
		/// </summary>
		private void RealEarMeasurementManager_CanCopyRtoLChanged(object sender, EventArgs e)
		{
			RefreshCopyButtonEnabledStatus(Side.Right);
		}

		private void RealEarMeasurementManager_CanCopyLtoRChanged(object sender, EventArgs e)
		{
			RefreshCopyButtonEnabledStatus(Side.Left);
		}

		private void RefreshCopyButtonEnabledStatus()
		{
			foreach (Side s in _SingleSides) {
				RefreshCopyButtonEnabledStatus(s);
			}
		}

		/// <summary>
		/// sourceSide picks the button: Right drives buttonCopyRtoL, any other side buttonCopyLtoR.
		/// </summary>
		private void RefreshCopyButtonEnabledStatus(Side sourceSide)
		{
			if (sourceSide == Side.Right) {
				// Copy is allowed only in binaural mode, only when both ears fully support the
				// measurement, and only when the source ear has no retry overlay attached.
				buttonCopyRtoL.Enabled = RealEarMeasurementManager.CanCopyRtoL && IsCopyAllowedFromUIPerspective(sourceSide) && State.CurrentSide == Side.Binaural;
			} else {
				buttonCopyLtoR.Enabled = RealEarMeasurementManager.CanCopyLtoR && IsCopyAllowedFromUIPerspective(sourceSide) && State.CurrentSide == Side.Binaural;
			}
		}

		private bool IsCopyAllowedFromUIPerspective(Side sourceSide)
		{
			// A retry panel counts only while it is attached (Parent is set). RemoveRetryPanel
			// detaches the panel but keeps it in the map.
			return ContextSupportsRemCopy(State.LeftContext.FittingInstrument) && ContextSupportsRemCopy(State.RightContext.FittingInstrument) && !(_RetryPanelMap.ContainsKey(sourceSide) && (_RetryPanelMap[sourceSide].Parent  != null));
		}

		/// <summary>
		/// Only Supported passes; an ear that can only load stand-alone blocks copying in both
		/// directions.
		/// </summary>
		private static bool ContextSupportsRemCopy(FittingInstrument fi)
		{
			return (fi.RemSideManager.GetSupportedStatus(AudiologyFeature.RealEarMeasurement) == RemSideManager.SupportedStatuses.Supported);
		}

		private void SetRealEarModeFromRadioOption(Side side)
		{
			if (State.CurrentSide == Side.Binaural | State.CurrentSide == side) {
				RealEarMeasurementManager.SetRealEarMeasurementMode(side, GetRealEarModeRadioOption(side));
			}
		}

		private void RefreshRadioOptionFromRealEarMode()
		{
			RefreshRadioOptionFromRealEarMode(State.CurrentSide);
		}
		/// <summary>
		/// Enables the rows per ear from data and custom state, reselects buttons for the requested
		/// ears, then sets the target-fit tooltip. Example: if only the right ear has data and no
		/// custom curve exists, the left measured and average buttons are disabled.
		/// </summary>
		private void RefreshRadioOptionFromRealEarMode(Side updateRadioOptionSide)
		{
			SideHelper realSetSide = new SideHelper(RealEarMeasurementManager.DetermineREMDataSide(_State.SupportedSide));
			SideHelper updateRadioOption = new SideHelper(updateRadioOptionSide);
			foreach (Side checkSide in _SingleSides) {
				// The measured and average rows are enabled only for ears with data. Having a
				// custom curve also enables the average row, so custom can be switched back to
				// average.
				GetRadioButton(checkSide, RealEarMode.Measured).Enabled = GetRadioButton(checkSide, RealEarMode.ZenrovioREM).Enabled = realSetSide.IsSideIncluded(checkSide);
				RadioButton CustomRealEarRadioButton = GetRadioButton(checkSide, RealEarMode.Custom);
				if (CustomRealEarRadioButton != null) {
					CustomRealEarRadioButton.Enabled = _CustomUsedSideHelper.IsSideIncluded(checkSide);
					GetRadioButton(checkSide, RealEarMode.ZenrovioREM).Enabled |= CustomRealEarRadioButton.Enabled;
					// Run on each pass so the label follows the current side.
					UpdateCustomRadioText();
				}
				if (updateRadioOption.IsSideIncluded(checkSide))
					SetRadioOptionFromRealEarMode(checkSide);
			}
			// The tooltip follows the ears that target fit would use, not the current side. When
			// no ear qualifies, the previous tooltip stays.
			Side targetMatchSide = GetSideToTargetMatch();
			if (targetMatchSide == Side.Right | targetMatchSide == Side.Left) {
				SetTargetFitToolTip(_State.FittingDataManager.GetInstrument(targetMatchSide).ModelAndTargetParameters.RealEarMode);
			} else if (targetMatchSide == Side.Binaural) {
				RealEarMode leftRealEarMode = _State.FittingDataManager.GetInstrument(Side.Left).ModelAndTargetParameters.RealEarMode;
				RealEarMode rightRealEarMode = _State.FittingDataManager.GetInstrument(Side.Right).ModelAndTargetParameters.RealEarMode;
				// When the ears use different modes, the tooltip says modes are mixed instead of
				// naming one.
				if (leftRealEarMode != rightRealEarMode) {
					ToolTip.SetToolTip(this.buttonTargetFit, UITranslator.GetString(InspireStringKeys.RealEarMeasurementPanel_TargetFitButton_ToolTip_MixedModes));
				} else {
					SetTargetFitToolTip(leftRealEarMode);
				}
			}
		}
		/// <summary>
		/// Modes other than the three listed leave the existing tooltip in place.
		/// </summary>
		private void SetTargetFitToolTip(RealEarMode realEarMode)
		{
			if (realEarMode == Zenrovio.Hia.Audiology.RealEarMode.Measured)
			{
				ToolTip.SetToolTip(this.buttonTargetFit, Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.RealEarMeasurementPanel_TargetFitButton_ToolTip_MeasuredREM));
			}
			else if (realEarMode == Zenrovio.Hia.Audiology.RealEarMode.ZenrovioREM)
			{
				ToolTip.SetToolTip(this.buttonTargetFit, Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.RealEarMeasurementPanel_TargetFitButton_ToolTip_ZenrovioData));
			}
			else if (realEarMode == Zenrovio.Hia.Audiology.RealEarMode.Custom)
			{
				ToolTip.SetToolTip(this.buttonTargetFit, Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.RealEarMeasurementPanel_TargetFitButton_ToolTip_CustomREM));
			}
		}

		private void SetRadioOptionFromRealEarMode(Side side)
		{
			// Ignore the other that's not selected. Too many people misunderstand this.
			if (State.CurrentSide == Side.Binaural | State.CurrentSide == side) {
				// The instrument's stored mode is the source of truth; the radio button only
				// mirrors it, with the checked handler detached inside SetRealEarModeRadioOption.
				RealEarMode rem = State.FittingDataManager.GetInstrument(side).ModelAndTargetParameters.RealEarMode;
				SetRealEarModeRadioOption(side, rem);
			}
		}

		/// <summary>
		/// Each progress step hides the removal overlay and shows the manager's description as a
		/// single plain paragraph, replacing any bullets.
		/// </summary>
		private void RealEarMeasurementManager_FeatureCommandProgress(object sender, FeatureCommandProgressArgs e)
		{
			HideRemoveProbeTubeControl();
			textPanel.Bulleted = false;
			textPanel.Paragraphs = new string[] {
				e.ProgressDescription
			};
		}
		private void RealEarMeasurementManager_FeatureCommandInitiated(object sender, EventArgs e)
		{
			foreach (KeyValuePair<Side, RetryPanel> pair in _RetryPanelMap) {
				// Every action is disabled while a measurement runs, so a second command, a copy
				// or a fit cannot start partway. The completed handler enables them again.
				pair.Value.ButtonRetry.Enabled = false;
			}
			radioGroupRealEarFittingOptions.Enabled = false;
			buttonCopyLtoR.Enabled = false;
			buttonCopyRtoL.Enabled = false;
			buttonTargetFit.Enabled = false;

			// The progress picture is shown only in the dialog preset; the wizard preset turns
			// animation off.
			if (IsAnimationEnabled) {
				pictureBoxAnimation.Visible = true;
			}

			// The graph area must be showing to hold the retry overlays, which are placed over the
			// graphs.
			DisplayInGraphArea(GraphAreaOption.Graphs);
		}

		/// <summary>
		/// Made on the first completed command and kept for the panel's life; after that it is only
		/// attached and detached.
		/// </summary>
		private RemoveProbeTubePanel _TableLayoutPanelRemoveProbeTube;

		// the idea here is to pull this thing out of it's normal table cell context and just paint it on top of the Main table (using the tableLayoutPanelMain top and left values
		// to position itself )
		private void ShowRemoveProbeTubeControl()
		{
			if (_TableLayoutPanelRemoveProbeTube == null) {
				_TableLayoutPanelRemoveProbeTube = new RemoveProbeTubePanel(this.RemoveProbeTubeDescriptionKey, this._State);
				// do not dock it, the idea here is to pull this thing logically out of it's normal table cell context and just paint it on top of the Main table
				_TableLayoutPanelRemoveProbeTube.Dock = DockStyle.None;
				// match up with the size of the control that it "replaces"
				_TableLayoutPanelRemoveProbeTube.Location = new Point(tableLayoutPanelMain.Left + tableLayoutPanelMain.Margin.Left, tableLayoutPanelMain.Top + tableLayoutPanelMain.Margin.Top);
				// The overlay covers the title and text rows. The panel is made once and reused;
				// its size is not recomputed after that.
				_TableLayoutPanelRemoveProbeTube.Size = new Size(this.Width - this.Padding.Left - this.Padding.Right, labelTitle.Height + textPanel.Height);

			}
			// The overlay is added again after each measurement. Its ParentChanged handler starts
			// the blink timer and creates the removal animation each time it is attached.
			this.Controls.Add(_TableLayoutPanelRemoveProbeTube);
			// *** logical Z-order staff.  since tableLayoutPanelRemoveProbeTube is overlapping  controls that are "lower" in the Z-order then we need to pull it to the front so it doesn't get PAINTED OVER by those controls.
			_TableLayoutPanelRemoveProbeTube.BringToFront();
		}
		private void HideRemoveProbeTubeControl()
		{
			if (_TableLayoutPanelRemoveProbeTube != null) {
				// Detaching the panel, not disposing it, triggers ParentChanged, which stops the
				// timer and disposes the animation host.
				_TableLayoutPanelRemoveProbeTube.Parent = null;
			}
		}

		/// <summary>
		/// Restores controls, shows the removal overlay, then handles the status. The copy buttons
		/// are set directly here and again by RefreshCopyButtonEnabledStatus at the end, after the
		/// retry overlays have changed.
		/// </summary>
		private void RealEarMeasurementManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
		{
			// This cast assumes the real-ear command manager only ever raises this subtype. Any
			// other type would throw here.
			RealEarMeasurementCompletedEventArgs realEarMeasurementCompletedEventArgs = (RealEarMeasurementCompletedEventArgs) e;
			pictureBoxAnimation.Visible = false;
			radioGroupRealEarFittingOptions.Enabled = true;
			buttonCopyLtoR.Enabled = RealEarMeasurementManager.CanCopyLtoR && IsCopyAllowedFromUIPerspective(Side.Left) && State.CurrentSide == Side.Binaural;
			buttonCopyRtoL.Enabled = RealEarMeasurementManager.CanCopyRtoL && IsCopyAllowedFromUIPerspective(Side.Right) && State.CurrentSide == Side.Binaural;
			buttonTargetFit.Enabled = true;

			// The overlay is shown for every outcome, cancels included.
			ShowRemoveProbeTubeControl();

			// Used only by the partial-cancel branch to check which ears took part in the run.
			SideHelper sidePerformed = new SideHelper(realEarMeasurementCompletedEventArgs.SideREMPerformedOn);
			switch (e.FeatureCommandCompletedStatus) {
				case FeatureCommandCompletedStatus.Success:
					// If a fully supported ear still lacks data, the text goes back to the
					// instruction bullets for the next measurement.
					if (!AllCurrentlySupportedSidesHaveREMData()) {
						ShowInstructionBullets();
					}
					if (State.CurrentSide == Side.Binaural) {
						// In the dialog, or after a binaural run, a success clears both overlays.
						// In the wizard, only the measured ear's overlay is cleared.
						if (IsRetryRemovedOnBothSidesOnCancel | realEarMeasurementCompletedEventArgs.SideREMPerformedOn == Side.Binaural) {
							RemoveRetryPanel(Side.Right);
							RemoveRetryPanel(Side.Left);
						} else {
							RemoveRetryPanel(realEarMeasurementCompletedEventArgs.SideREMPerformedOn);
						}
					}
					break;
				case FeatureCommandCompletedStatus.Cancelled:
					SetTitle(UITranslator.GetString(InspireStringKeys.RealEarMeasurementPanel__Measurement));
					break;
				case FeatureCommandCompletedStatus.PartialCancel:
					// An ear counts here only if it was part of the run and reports Cancelled; the
					// left ear is checked first.
					if (e.LeftCompletedInfo.CompletedStatus == FeatureCommandCompletedStatus.Cancelled && sidePerformed.IsSideIncluded(Side.Left)) {
						SetTitle(UITranslator.GetString(InspireStringKeys.RealEarMeasurementPanel__Measurement));
					} else if (e.RightCompletedInfo.CompletedStatus == FeatureCommandCompletedStatus.Cancelled && sidePerformed.IsSideIncluded(Side.Right)) {
						SetTitle(UITranslator.GetString(InspireStringKeys.RealEarMeasurementPanel__Measurement));
					}
					break;
			}

			// After a cancel or a partial cancel, existing retry buttons are enabled again,
			// because the initiated handler disabled them.
			if (e.FeatureCommandCompletedStatus != FeatureCommandCompletedStatus.Success) {
				foreach (Side s in _SingleSides) {
					if (_RetryPanelMap.ContainsKey(s)) {
						_RetryPanelMap[s].ButtonRetry.Enabled = true;
					}
				}
			}
			// Runs for every status; the event args decide per ear whether a retry is recommended.
			DisplayRetryPanelIfNeeded(realEarMeasurementCompletedEventArgs);
			RefreshCopyButtonEnabledStatus();
			RefreshRadioOptionFromRealEarMode();
		}

		private void AddRetryPanel(Side side)
		{
			RetryPanel existingRetryPanel;
			// The panel for each ear is created once and reused, so the Click handler is attached
			// only once.
			if (_RetryPanelMap.ContainsKey(side)) {
				existingRetryPanel = _RetryPanelMap[side];
				existingRetryPanel.ButtonRetry.Enabled = true;
			} else {
				existingRetryPanel = new RetryPanel();
				existingRetryPanel.ButtonRetry.Tag = side;
				existingRetryPanel.ButtonRetry.Click += ButtonRetry_Click;
				_RetryPanelMap.Add(side, existingRetryPanel);
			}
			// The message is rebuilt every time, because whether the ear already holds data can
			// change between runs.
			existingRetryPanel.LabelRetryMessage.Text = FormatRetryMessage(side);
			// Right uses rightGraph; any other side uses leftGraph.
			MainGraphControl graphControl = side == Side.Right ? RightGraph : LeftGraph;
			// The overlay covers the plotting area. The size is rounded and 2 is added so the
			// border covers the edge. For example, a width of 200.5 becomes 201 + 2 = 203.
			existingRetryPanel.Bounds = new Rectangle((int) graphControl.GraphRectangle.Left, (int) graphControl.GraphRectangle.Top, (int) Math.Round((double) graphControl.GraphRectangle.Width, MidpointRounding.AwayFromZero) + 2, (int) Math.Round((double) graphControl.GraphRectangle.Height, MidpointRounding.AwayFromZero) + 2);
			// Added to the graph's own controls, so its bounds are in graph coordinates;
			// BringToFront keeps it above the plot.
			graphControl.Controls.Add(existingRetryPanel);
			existingRetryPanel.BringToFront();
		}

		private void RemoveRetryPanel(Side side)
		{
			if (_RetryPanelMap.ContainsKey(side)) {
				MainGraphControl graphControl = side == Side.Right ? RightGraph : LeftGraph;
				// The panel is only detached and stays in the map. ContainsKey therefore does not
				// mean it is on screen.
				graphControl.Controls.Remove(_RetryPanelMap[side]);
			}
		}

		/// <summary>
		/// Example: SideREMPerformedOn Right with a retry recommended adds the right overlay and
		/// leaves the left overlay as it was.
		/// </summary>
		private void DisplayRetryPanelIfNeeded(RealEarMeasurementCompletedEventArgs args)
		{
			foreach (Side s in _SingleSides) {
				// Only ears that took part in this run are updated. The other ear keeps its
				// overlay state.
				if (args.SideREMPerformedOn == s | args.SideREMPerformedOn == Side.Binaural) {
					if (args.IsSideRecommendedForRetry(s)) {
						AddRetryPanel(s);
					} else if (_RetryPanelMap.ContainsKey(s)) {
						RemoveRetryPanel(s);
					}
				}
			}
		}

		/// <summary>
		/// Example: if the right ear already holds data, the result is the retry sentence, a space,
		/// then the retaken-data sentence.
		/// </summary>
		private string FormatRetryMessage(Side side)
		{
			string retryMessage = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.RealEarMeasurementPanel__DidNotMeetSpecificationsRetry), UITranslator.GetString(InspireStringKeys.Button_Retry));
			// The extra sentence is added only when this ear already holds measured data.
			if ((RealEarMeasurementManager.DetermineREMDataSide(side) != side)) {
				return retryMessage;
			}
			string completeMessage = string.Format(CultureInfo.CurrentCulture, "{0} {1}", retryMessage, UITranslator.GetString(InspireStringKeys.RealEarMeasurementPanel__UsingRetakenMeasuredData_RetryRetake));
			return completeMessage;
		}
		private void ButtonRetry_Click(object sender, EventArgs e)
		{
			// The Tag holds the ear, set when the panel was created.
			Side side = (Side) ((Button)(sender)).Tag;
			// Starts a new command for that ear; its initiated, progress and completed events then
			// drive the panel as for any run.
			RealEarMeasurementManager.RealEarMeasurementCommandManager.Begin(side);
		}

		/// <summary>
		/// Keyed by ear. Each value is a reused overlay that may be attached to its graph or
		/// detached.
		/// </summary>
		private Dictionary<Side, RetryPanel> _RetryPanelMap = new Dictionary<Side, RetryPanel>(2);

		/// <summary>
		/// Colours of buttonTargetFit captured in the constructor, so DemphasizeButton can put them
		/// back.
		/// </summary>
		private Color _DefaultNormalStyleInnerBorderColor;
		private Color _DefaultNormalStyleInnerGradientStartColor;
		private Color _DefaultNormalStyleInnerGradientEndColor;
		private Color _DefaultMouseOverStyleInnerBorderColor;
		private Color _DefaultMouseOverStyleInnerGradientStartColor;
		private Color _DefaultMouseOverStyleInnerGradientEndColor;

		/// <summary>
		/// Only the inner border and gradient colours of the normal and mouse-over styles are
		/// captured; the pushed style is left as designed.
		/// </summary>
		private void CacheDefaultButtonColors(RoundButton button)
		{
			_DefaultNormalStyleInnerBorderColor = button.NormalStyle.InnerBorderColor;
			_DefaultNormalStyleInnerGradientStartColor = button.NormalStyle.InnerGradientStartColor;
			_DefaultNormalStyleInnerGradientEndColor = button.NormalStyle.InnerGradientEndColor;

			_DefaultMouseOverStyleInnerBorderColor = button.MouseOverStyle.InnerBorderColor;
			_DefaultMouseOverStyleInnerGradientStartColor = button.MouseOverStyle.InnerGradientStartColor;
			_DefaultMouseOverStyleInnerGradientEndColor = button.MouseOverStyle.InnerGradientEndColor;
		}
		/// <summary>
		/// A lime-to-white gradient marks that a refit is due. It stays until DemphasizeButton runs
		/// after a target fit.
		/// </summary>
		private void EmphasizeButton(RoundButton button)
		{
			button.NormalStyle.InnerBorderColor = Color.Lime;
			button.NormalStyle.InnerGradientStartColor = Color.Lime;
			button.NormalStyle.InnerGradientEndColor = Color.White;

			button.MouseOverStyle.InnerBorderColor = Color.Lime;
			button.MouseOverStyle.InnerGradientStartColor = Color.Lime;
			button.MouseOverStyle.InnerGradientEndColor = Color.White;
		}
		private void DemphasizeButton(RoundButton button)
		{
			button.NormalStyle.InnerBorderColor = _DefaultNormalStyleInnerBorderColor;
			button.NormalStyle.InnerGradientStartColor = _DefaultNormalStyleInnerGradientStartColor;
			button.NormalStyle.InnerGradientEndColor = _DefaultNormalStyleInnerGradientEndColor;

			button.MouseOverStyle.InnerBorderColor = _DefaultMouseOverStyleInnerBorderColor;
			button.MouseOverStyle.InnerGradientStartColor = _DefaultMouseOverStyleInnerGradientStartColor;
			button.MouseOverStyle.InnerGradientEndColor = _DefaultMouseOverStyleInnerGradientEndColor;
		}

		public event EventHandler TargetFitClicked;

		/// <summary>
		/// Tooltips are set only at run time, so the designer does not call the translator.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (!this.DesignMode) {
				ToolTip.SetToolTip(buttonCopyLtoR, UITranslator.GetString(InspireStringKeys.RealEarMeasurementPanel_buttonCopyLtoR_ToolTip));
				ToolTip.SetToolTip(buttonCopyRtoL, UITranslator.GetString(InspireStringKeys.RealEarMeasurementPanel_buttonCopyRtoL_ToolTip));
			}
		}

		/// <summary>
		/// Turning off auto-size before the base call keeps the text area from resizing as
		/// visibility changes, which the minimum-height rule relies on.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			textPanel.AutoSize = false;
			base.OnVisibleChanged(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
				// Handlers are removed only if Update attached them. A state object that lives
				// longer would otherwise keep this panel alive.
				if (State != null) {
					RealEarMeasurementManager.CanCopyLtoRChanged -= RealEarMeasurementManager_CanCopyLtoRChanged;
					RealEarMeasurementManager.CanCopyRtoLChanged -= RealEarMeasurementManager_CanCopyRtoLChanged;
					RealEarMeasurementCommandManager.FeatureCommandProgress -= RealEarMeasurementManager_FeatureCommandProgress;
					RealEarMeasurementCommandManager.FeatureCommandInitiated -= RealEarMeasurementManager_FeatureCommandInitiated;
					RealEarMeasurementCommandManager.FeatureCommandCompleted -= RealEarMeasurementManager_FeatureCommandCompleted;
					foreach (Side iSide in SideHelper.BinauralSingleSideIterator) {
						FittingInstrument fittingInstrument = _State.FittingDataManager.GetInstrument(iSide);
						fittingInstrument.SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
						fittingInstrument.ModelAndTargetParameters.RealEarModeChanged -= ModelAndTargetParameters_RealEarModeChanged;
					}
				}
				// This stops the blink timer and releases the removal animation. The panel object
				// itself is not disposed here.
				HideRemoveProbeTubeControl();
				// The insert host may still sit in the main table; disposing it here releases its
				// WPF content.
				if (insertAnimationElementHost != null) {
					insertAnimationElementHost.Dispose();
					insertAnimationElementHost = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer-built controls. The graph table is removed from and re-added to the main table
		/// by DisplayInGraphArea, so it is not always attached.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private AntiAliasLabel labelTitle;
		private ControlThemeProvider controlThemeProvider;
		private ResourceContextChooser resourceContextChooser;
		private DoubleBufferedTableLayoutPanel tableLayoutPanelMain;
		private DoubleBufferedTableLayoutPanel tableLayoutPanelGraphArea;
		private MainGraphControl rightGraph;
		private MainGraphControl leftGraph;
		private DoubleBufferedTableLayoutPanel tableLayoutPanelCopyButtons;
		private GraphicButton buttonCopyLtoR;
		private GraphicButton buttonCopyRtoL;
		private RoundedCornerPanel roundedCornerPanelOuterRealEarOptions;
		private DoubleBufferedTableLayoutPanel tableLayoutRealEarOptions;
		private AntiAliasLabel labelRealEarOptionsHeader;
		private RadioButtonGroup radioGroupRealEarFittingOptions;
		private RoundedCornerPanel roundedCornerPanelInnerRealEarOptions;
		private System.Windows.Forms.PictureBox pictureBoxAnimation;
		private ParagraphLayoutPanel textPanel;
		private DoubleBufferedTableLayoutPanel tableLayoutPanelBottomRow;
		private RoundButton buttonTargetFit;

		/// <summary>
		/// Solid line in the window-frame colour, used at width 1 for grid lines and width 2 for
		/// label borders.
		/// </summary>
		private static LineStyle CreateGraphLineStyle(float width)
		{
			return new LineStyle(SystemColors.WindowFrame, width, DashStyle.Solid, "10,1,1,1", DashCap.Flat, false);
		}

		/// <summary>
		/// Each graph gets its own axis instance from this, with nine grid lines at 10, 20 up to
		/// 90, labelled with invariant-culture text.
		/// </summary>
		private static YAxis CreateGraphYAxis()
		{
			YAxis yAxis = new YAxis();
			for (int gridValue = 10; gridValue <= 90; gridValue += 10) {
				GridLineLabel gridLineLabel = new GridLineLabel(gridValue.ToString(CultureInfo.InvariantCulture), new Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0f, new Border(CreateGraphLineStyle(2f), false), SystemColors.ControlLightLight, false, false, true, StringAlignment.Center);
				yAxis.GridLines.Add(new GridLine(gridValue, CreateGraphLineStyle(1f), gridLineLabel, true));
			}
			yAxis.GridLines.Visible = true;
			yAxis.Label = new AxisLabel("Y Axis", new Font("Microsoft Sans Serif", 10f, FontStyle.Bold, GraphicsUnit.Point, 0), SystemColors.ControlText, 0f, new Border(CreateGraphLineStyle(2f), false), SystemColors.ControlLightLight, false, false, true, StringAlignment.Center);
			yAxis.Logarithmic = false;
			// The grid lines span 10 to 90, but only those inside this range of -30 to 30 are
			// shown.
			yAxis.Max = 30d;
			yAxis.Min = -30d;
			yAxis.Reversed = false;
			yAxis.Visible = true;
			return yAxis;
		}

		/// <summary>
		/// Builds the layout: the main table holds the title in row 0, the text in row 1, the graph
		/// area in row 2 (the only percent row, so it takes spare height) and the bottom row in row
		/// 3.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			ControlTheme labelTitleTheme = new ControlTheme();
			GraphicButtonTheme buttonCopyRtoLTheme = new GraphicButtonTheme();
			GraphicButtonTheme buttonCopyLtoRTheme = new GraphicButtonTheme();
			PictureBoxTheme pictureBoxAnimationTheme = new PictureBoxTheme();
			ControlTheme labelRealEarOptionsHeaderTheme = new ControlTheme();
			RadioButtonGroupTheme radioGroupRealEarFittingOptionsTheme = new RadioButtonGroupTheme();
			ParagraphLayoutPanelTheme textPanelTheme = new ParagraphLayoutPanelTheme();
			RoundButtonControlTheme buttonTargetFitTheme = new RoundButtonControlTheme();
			labelTitle = new AntiAliasLabel();
			resourceContextChooser = new ResourceContextChooser(components);
			controlThemeProvider = new ControlThemeProvider(components);
			buttonCopyRtoL = new GraphicButton();
			buttonCopyLtoR = new GraphicButton();
			pictureBoxAnimation = new System.Windows.Forms.PictureBox();
			labelRealEarOptionsHeader = new AntiAliasLabel();
			radioGroupRealEarFittingOptions = new RadioButtonGroup();
			textPanel = new ParagraphLayoutPanel();
			buttonTargetFit = new RoundButton();
			tableLayoutPanelMain = new DoubleBufferedTableLayoutPanel();
			tableLayoutPanelGraphArea = new DoubleBufferedTableLayoutPanel();
			rightGraph = new MainGraphControl();
			leftGraph = new MainGraphControl();
			tableLayoutPanelCopyButtons = new DoubleBufferedTableLayoutPanel();
			tableLayoutPanelBottomRow = new DoubleBufferedTableLayoutPanel();
			roundedCornerPanelOuterRealEarOptions = new RoundedCornerPanel();
			tableLayoutRealEarOptions = new DoubleBufferedTableLayoutPanel();
			roundedCornerPanelInnerRealEarOptions = new RoundedCornerPanel();
			((System.ComponentModel.ISupportInitialize)(pictureBoxAnimation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(radioGroupRealEarFittingOptions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(buttonTargetFit)).BeginInit();
			tableLayoutPanelMain.SuspendLayout();
			tableLayoutPanelGraphArea.SuspendLayout();
			tableLayoutPanelCopyButtons.SuspendLayout();
			tableLayoutPanelBottomRow.SuspendLayout();
			roundedCornerPanelOuterRealEarOptions.SuspendLayout();
			tableLayoutRealEarOptions.SuspendLayout();
			roundedCornerPanelInnerRealEarOptions.SuspendLayout();
			this.SuspendLayout();
			//
			// labelTitle
			//
			labelTitle.AutoSize = true;
			labelTitle.BackColor = Color.Transparent;
			labelTitle.DisabledTextColor = Color.Empty;
			labelTitle.HighlightBackColor = Color.White;
			labelTitle.HighlightBorderColor = Color.Black;
			labelTitle.HighlightText = false;
			labelTitle.Location = new Point(3, 0);
			labelTitle.Name = "labelTitle";
			labelTitle.Size = new Size(142, 20);
			labelTitle.TabIndex = 0;
			labelTitleTheme.Font = ThemeFont.MainTitle;
			labelTitleTheme.ForeColor = ThemeColor.MainTitle;
			labelTitleTheme.Text = InspireStringKeys.RealEarMeasurementPanel_labelTitle_Text;
			controlThemeProvider.SetTheme(labelTitle, labelTitleTheme);
			//
			// buttonCopyRtoL
			//
			buttonCopyRtoL.BackColor = Color.Transparent;
			buttonCopyRtoL.Dock = DockStyle.Fill;
			buttonCopyRtoL.Location = new Point(2, 34);
			buttonCopyRtoL.Margin = new Padding(2);
			buttonCopyRtoL.Name = "buttonCopyRtoL";
			buttonCopyRtoL.OverlayImageLocation = new Point(0, 0);
			buttonCopyRtoL.OverlayImageSize = new Size(0, 0);
			buttonCopyRtoL.ScaleImage = false;
			buttonCopyRtoL.Selectable = true;
			buttonCopyRtoL.Size = new Size(41, 28);
			buttonCopyRtoL.TabIndex = 0;
			buttonCopyRtoLTheme.ButtonTheme = ButtonTheme.CopyRightToLeft;
			controlThemeProvider.SetTheme(buttonCopyRtoL, buttonCopyRtoLTheme);
			buttonCopyRtoL.UseVisualStyleBackColor = true;
			//
			// buttonCopyLtoR
			//
			buttonCopyLtoR.BackColor = Color.Transparent;
			buttonCopyLtoR.Dock = DockStyle.Fill;
			buttonCopyLtoR.Location = new Point(2, 2);
			buttonCopyLtoR.Margin = new Padding(2);
			buttonCopyLtoR.Name = "buttonCopyLtoR";
			buttonCopyLtoR.OverlayImageLocation = new Point(0, 0);
			buttonCopyLtoR.OverlayImageSize = new Size(0, 0);
			buttonCopyLtoR.ScaleImage = false;
			buttonCopyLtoR.Selectable = true;
			buttonCopyLtoR.Size = new Size(41, 28);
			buttonCopyLtoR.TabIndex = 1;
			buttonCopyLtoRTheme.ButtonTheme = ButtonTheme.CopyLeftToRight;
			controlThemeProvider.SetTheme(buttonCopyLtoR, buttonCopyLtoRTheme);
			buttonCopyLtoR.UseVisualStyleBackColor = true;
			//
			// pictureBoxAnimation
			//
			pictureBoxAnimation.Dock = DockStyle.Fill;
			pictureBoxAnimation.Location = new Point(0, 84);
			pictureBoxAnimation.Margin = new Padding(0, 20, 0, 0);
			pictureBoxAnimation.Name = "pictureBoxAnimation";
			pictureBoxAnimation.Size = new Size(45, 40);
			pictureBoxAnimation.SizeMode = PictureBoxSizeMode.AutoSize;
			pictureBoxAnimation.TabIndex = 2;
			pictureBoxAnimation.TabStop = false;
			pictureBoxAnimationTheme.ThemeImage = ThemeImage.Main_Fitting__Real_Ear__Animation;
			controlThemeProvider.SetTheme(pictureBoxAnimation, pictureBoxAnimationTheme);
			//
			// labelRealEarOptionsHeader
			//
			labelRealEarOptionsHeader.AutoSize = true;
			labelRealEarOptionsHeader.BackColor = Color.Transparent;
			labelRealEarOptionsHeader.DisabledTextColor = Color.Empty;
			labelRealEarOptionsHeader.Dock = DockStyle.Fill;
			labelRealEarOptionsHeader.HighlightBackColor = Color.White;
			labelRealEarOptionsHeader.HighlightBorderColor = Color.Black;
			labelRealEarOptionsHeader.HighlightText = false;
			labelRealEarOptionsHeader.Location = new Point(0, 0);
			labelRealEarOptionsHeader.Margin = new Padding(0);
			labelRealEarOptionsHeader.Name = "labelRealEarOptionsHeader";
			labelRealEarOptionsHeader.Padding = new Padding(7, 3, 7, 0);
			labelRealEarOptionsHeader.Size = new Size(211, 20);
			labelRealEarOptionsHeader.TabIndex = 0;
			labelRealEarOptionsHeader.TextAlign = ContentAlignment.MiddleLeft;
			labelRealEarOptionsHeaderTheme.Font = ThemeFont.MainHeader;
			labelRealEarOptionsHeaderTheme.ForeColor = ThemeColor.MainMesage;
			labelRealEarOptionsHeaderTheme.Text = InspireStringKeys.RealEarMeasurementPanel_labelRealEarOptionsHeader_Text;
			controlThemeProvider.SetTheme(labelRealEarOptionsHeader, labelRealEarOptionsHeaderTheme);
			//
			// radioGroupRealEarFittingOptions
			//
			radioGroupRealEarFittingOptions.BackColor = Color.Transparent;
			radioGroupRealEarFittingOptions.LabelColor = SystemColors.ControlText;
			radioGroupRealEarFittingOptions.LabelDisabledColor = Color.Empty;
			radioGroupRealEarFittingOptions.LabelFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			radioGroupRealEarFittingOptions.LabelText = "";
			radioGroupRealEarFittingOptions.LabelToolTip = "";
			radioGroupRealEarFittingOptions.LabelVisible = false;
			radioGroupRealEarFittingOptions.Location = new Point(20, 0);
			radioGroupRealEarFittingOptions.Margin = new Padding(2);
			radioGroupRealEarFittingOptions.Name = "radioGroupRealEarFittingOptions";
			radioGroupRealEarFittingOptions.RadioButtonColumns.Add(new RadioButtonColumn(SystemColors.ControlText, 1, true));
			radioGroupRealEarFittingOptions.RadioButtonColumns.Add(new RadioButtonColumn(SystemColors.ControlText, 0, true));
			radioGroupRealEarFittingOptions.RadioButtonColumnShowRoundedCornerBorder = true;
			radioGroupRealEarFittingOptions.RadioButtonCursor = Cursors.Hand;
			radioGroupRealEarFittingOptions.RadioButtonFlatStyle = FlatStyle.Standard;
			radioGroupRealEarFittingOptions.RadioButtonRows.Add(new RadioButtonRow("*Measured RECD*", "", 0, (Image)null));
			radioGroupRealEarFittingOptions.RadioButtonRows.Add(new RadioButtonRow("*Average RECD*", "", 0, (Image)null));
			radioGroupRealEarFittingOptions.RadioButtonTextAntiAlias = true;
			radioGroupRealEarFittingOptions.RadioButtonTextAutoSize = true;
			radioGroupRealEarFittingOptions.RadioButtonTextCursor = Cursors.Hand;
			radioGroupRealEarFittingOptions.RadioButtonTextForcedSize = new Size(0, 0);
			radioGroupRealEarFittingOptions.RadioButtonTextShowUnderline = false;
			radioGroupRealEarFittingOptions.RadioButtonTextSizeString = "radioButton";
			radioGroupRealEarFittingOptions.Size = new Size(149, 60);
			radioGroupRealEarFittingOptions.TabIndex = 0;
			radioGroupRealEarFittingOptionsTheme.RadioButtonTextColor = ThemeColor.MainMesage;
			radioGroupRealEarFittingOptionsTheme.RadioButtonTextDisabledColor = ThemeColor.MainDisabledText;
			radioGroupRealEarFittingOptionsTheme.RadioButtonTextFont = ThemeFont.MainText;
			controlThemeProvider.SetTheme(radioGroupRealEarFittingOptions, radioGroupRealEarFittingOptionsTheme);
			radioGroupRealEarFittingOptions.ToolTipsActive = true;
			//
			// textPanel
			//
			textPanel.AutoSize = true;
			textPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			textPanel.BackColor = Color.Transparent;
			textPanel.Bulleted = true;
			textPanel.Dock = DockStyle.Fill;
			textPanel.Location = new Point(20, 25);
			textPanel.Margin = new Padding(20, 5, 3, 3);
			textPanel.Name = "textPanel";
			textPanel.ParagraphSpacing = 1;
			textPanel.Size = new Size(615, 95);
			textPanel.TabIndex = 3;
			textPanelTheme.BulletThemeImage = ThemeImage.Main_Bullet;
			textPanelTheme.Font = ThemeFont.MainText;
			textPanelTheme.ForeColor = ThemeColor.MainMesage;
			textPanelTheme.ParagraphStringKeys = new InspireStringKeys[] {
				InspireStringKeys.SideBySideControlPanel_ParagraphStrings__InspireRealMeasuresFeature,
				InspireStringKeys.SideBySideControlPanel_ParagraphStrings__OptionallyDevelopYourMARSCurveUsingTheKit,
				InspireStringKeys.SideBySideControlPanel_ParagraphStrings__PressTheButtonToBeginProbeMicrophoneCheck,
				InspireStringKeys.SideBySideControlPanel_ParagraphStrings__ClickTheButtonToAdvanceFromInitialInstructions,
				InspireStringKeys.SideBySideControlPanel_ParagraphStrings__CalibrateInStandAloneMode
			};
			controlThemeProvider.SetTheme(textPanel, textPanelTheme);
			textPanel.SizeChanged += textPanel_SizeChanged;
			//
			// buttonTargetFit
			//
			buttonTargetFit.Anchor = AnchorStyles.Left;
			buttonTargetFit.AutoSize = true;
			buttonTargetFit.BackColor = Color.Transparent;
			buttonTargetFit.Location = new Point(434, 28);
			buttonTargetFit.Margin = new Padding(10, 0, 0, 0);
			buttonTargetFit.Name = "buttonTargetFit";
			buttonTargetFit.PushedStyle = new RoundButtonStyle(Color.FromArgb(88, 89, 91), Color.White, Color.FromArgb(204, 204, 204), LinearGradientMode.Vertical, Color.FromArgb(204, 204, 204), Color.FromArgb(204, 204, 204), Color.White, LinearGradientMode.Vertical, Color.FromArgb(88, 89, 91));
			buttonTargetFit.Size = new Size(110, 26);
			buttonTargetFit.TabIndex = 1;
			buttonTargetFitTheme.RoundButtonTheme = RoundButtonTheme.Normal;
			buttonTargetFitTheme.Text = InspireStringKeys.RealEarMeasurementPanel_buttonTargetFit_Text;
			controlThemeProvider.SetTheme(buttonTargetFit, buttonTargetFitTheme);
			buttonTargetFit.UseVisualStyleBackColor = true;
			//
			// tableLayoutPanelMain
			//
			tableLayoutPanelMain.AutoSize = true;
			tableLayoutPanelMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tableLayoutPanelMain.ColumnCount = 1;
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanelMain.Controls.Add(labelTitle, 0, 0);
			tableLayoutPanelMain.Controls.Add(tableLayoutPanelGraphArea, 0, 2);
			tableLayoutPanelMain.Controls.Add(textPanel, 0, 1);
			tableLayoutPanelMain.Controls.Add(tableLayoutPanelBottomRow, 0, 3);
			tableLayoutPanelMain.Dock = DockStyle.Fill;
			tableLayoutPanelMain.Location = new Point(0, 0);
			tableLayoutPanelMain.Margin = new Padding(0);
			tableLayoutPanelMain.Name = "tableLayoutPanelMain";
			tableLayoutPanelMain.RowCount = 4;
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.Size = new Size(638, 424);
			tableLayoutPanelMain.TabIndex = 0;
			//
			// tableLayoutPanelGraphArea
			//
			tableLayoutPanelGraphArea.AutoSize = true;
			tableLayoutPanelGraphArea.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tableLayoutPanelGraphArea.ColumnCount = 3;
			tableLayoutPanelGraphArea.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			tableLayoutPanelGraphArea.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelGraphArea.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			tableLayoutPanelGraphArea.Controls.Add(rightGraph, 0, 0);
			tableLayoutPanelGraphArea.Controls.Add(leftGraph, 2, 0);
			tableLayoutPanelGraphArea.Controls.Add(tableLayoutPanelCopyButtons, 1, 0);
			tableLayoutPanelGraphArea.Dock = DockStyle.Fill;
			tableLayoutPanelGraphArea.Location = new Point(0, 123);
			tableLayoutPanelGraphArea.Margin = new Padding(0);
			tableLayoutPanelGraphArea.Name = "tableLayoutPanelGraphArea";
			tableLayoutPanelGraphArea.RowCount = 1;
			tableLayoutPanelGraphArea.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanelGraphArea.Size = new Size(638, 219);
			tableLayoutPanelGraphArea.TabIndex = 2;
			//
			// rightGraph
			//
			rightGraph.AspectRatio = 0.605;
			rightGraph.Dock = DockStyle.Fill;
			rightGraph.Interactive = true;
			rightGraph.Location = new Point(0, 0);
			rightGraph.LockAspectRatio = true;
			rightGraph.Margin = new Padding(0);
			rightGraph.Name = "rightGraph";
			rightGraph.Size = new Size(293, 219);
			rightGraph.TabIndex = 0;
			rightGraph.TitleMargins = new Margins(0, 0, 3, 0);
			rightGraph.ToolTip = null;
			rightGraph.YAxis = CreateGraphYAxis();
			//
			// leftGraph
			//
			leftGraph.AspectRatio = 0.605;
			leftGraph.Dock = DockStyle.Fill;
			leftGraph.Interactive = true;
			leftGraph.Location = new Point(344, 0);
			leftGraph.LockAspectRatio = true;
			leftGraph.Margin = new Padding(0);
			leftGraph.Name = "leftGraph";
			leftGraph.Size = new Size(294, 219);
			leftGraph.TabIndex = 2;
			leftGraph.TitleMargins = new Margins(0, 0, 3, 0);
			leftGraph.ToolTip = null;
			leftGraph.YAxis = CreateGraphYAxis();
			//
			// tableLayoutPanelCopyButtons
			//
			tableLayoutPanelCopyButtons.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			tableLayoutPanelCopyButtons.AutoSize = true;
			tableLayoutPanelCopyButtons.ColumnCount = 1;
			tableLayoutPanelCopyButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 45f));
			tableLayoutPanelCopyButtons.Controls.Add(buttonCopyRtoL, 0, 1);
			tableLayoutPanelCopyButtons.Controls.Add(buttonCopyLtoR, 0, 0);
			tableLayoutPanelCopyButtons.Controls.Add(pictureBoxAnimation, 0, 2);
			tableLayoutPanelCopyButtons.Location = new Point(296, 47);
			tableLayoutPanelCopyButtons.Name = "tableLayoutPanelCopyButtons";
			tableLayoutPanelCopyButtons.RowCount = 3;
			tableLayoutPanelCopyButtons.RowStyles.Add(new RowStyle());
			tableLayoutPanelCopyButtons.RowStyles.Add(new RowStyle());
			tableLayoutPanelCopyButtons.RowStyles.Add(new RowStyle());
			tableLayoutPanelCopyButtons.Size = new Size(45, 124);
			tableLayoutPanelCopyButtons.TabIndex = 1;
			//
			// tableLayoutPanelBottomRow
			//
			tableLayoutPanelBottomRow.AutoSize = true;
			tableLayoutPanelBottomRow.ColumnCount = 3;
			tableLayoutPanelBottomRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			tableLayoutPanelBottomRow.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelBottomRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			tableLayoutPanelBottomRow.Controls.Add(roundedCornerPanelOuterRealEarOptions, 1, 0);
			tableLayoutPanelBottomRow.Controls.Add(buttonTargetFit, 2, 0);
			tableLayoutPanelBottomRow.Dock = DockStyle.Fill;
			tableLayoutPanelBottomRow.Location = new Point(0, 342);
			tableLayoutPanelBottomRow.Margin = new Padding(0);
			tableLayoutPanelBottomRow.Name = "tableLayoutPanelBottomRow";
			tableLayoutPanelBottomRow.RowCount = 1;
			tableLayoutPanelBottomRow.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanelBottomRow.Size = new Size(638, 82);
			tableLayoutPanelBottomRow.TabIndex = 4;
			//
			// roundedCornerPanelOuterRealEarOptions
			//
			roundedCornerPanelOuterRealEarOptions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
			roundedCornerPanelOuterRealEarOptions.ArcSize = 15;
			roundedCornerPanelOuterRealEarOptions.AutoSize = true;
			roundedCornerPanelOuterRealEarOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			roundedCornerPanelOuterRealEarOptions.BackColor = Color.Transparent;
			roundedCornerPanelOuterRealEarOptions.BorderColor = Color.DimGray;
			roundedCornerPanelOuterRealEarOptions.BorderWidth = 2f;
			roundedCornerPanelOuterRealEarOptions.BottomMargin = 1;
			roundedCornerPanelOuterRealEarOptions.Controls.Add(tableLayoutRealEarOptions);
			roundedCornerPanelOuterRealEarOptions.FillColor = Color.FromArgb(244, 121, 32);
			roundedCornerPanelOuterRealEarOptions.Filled = true;
			roundedCornerPanelOuterRealEarOptions.LeftMargin = 1;
			roundedCornerPanelOuterRealEarOptions.Location = new Point(213, 0);
			roundedCornerPanelOuterRealEarOptions.Margin = new Padding(0);
			roundedCornerPanelOuterRealEarOptions.Name = "roundedCornerPanelOuterRealEarOptions";
			roundedCornerPanelOuterRealEarOptions.RightMargin = 1;
			roundedCornerPanelOuterRealEarOptions.Size = new Size(211, 82);
			roundedCornerPanelOuterRealEarOptions.TabIndex = 0;
			roundedCornerPanelOuterRealEarOptions.TopMargin = 1;
			//
			// tableLayoutRealEarOptions
			//
			tableLayoutRealEarOptions.AutoSize = true;
			tableLayoutRealEarOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tableLayoutRealEarOptions.BackColor = Color.Transparent;
			tableLayoutRealEarOptions.ColumnCount = 1;
			tableLayoutRealEarOptions.ColumnStyles.Add(new ColumnStyle());
			tableLayoutRealEarOptions.Controls.Add(roundedCornerPanelInnerRealEarOptions, 0, 1);
			tableLayoutRealEarOptions.Controls.Add(labelRealEarOptionsHeader, 0, 0);
			tableLayoutRealEarOptions.Dock = DockStyle.Fill;
			tableLayoutRealEarOptions.Location = new Point(0, 0);
			tableLayoutRealEarOptions.Margin = new Padding(0);
			tableLayoutRealEarOptions.Name = "tableLayoutRealEarOptions";
			tableLayoutRealEarOptions.RowCount = 2;
			tableLayoutRealEarOptions.RowStyles.Add(new RowStyle());
			tableLayoutRealEarOptions.RowStyles.Add(new RowStyle());
			tableLayoutRealEarOptions.Size = new Size(211, 82);
			tableLayoutRealEarOptions.TabIndex = 7;
			//
			// roundedCornerPanelInnerRealEarOptions
			//
			roundedCornerPanelInnerRealEarOptions.ArcSize = 12;
			roundedCornerPanelInnerRealEarOptions.AutoSize = true;
			roundedCornerPanelInnerRealEarOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			roundedCornerPanelInnerRealEarOptions.BackColor = Color.Transparent;
			roundedCornerPanelInnerRealEarOptions.BorderColor = Color.DimGray;
			roundedCornerPanelInnerRealEarOptions.BorderWidth = 2f;
			roundedCornerPanelInnerRealEarOptions.BottomMargin = 1;
			roundedCornerPanelInnerRealEarOptions.Controls.Add(radioGroupRealEarFittingOptions);
			roundedCornerPanelInnerRealEarOptions.Dock = DockStyle.Bottom;
			roundedCornerPanelInnerRealEarOptions.Filled = true;
			roundedCornerPanelInnerRealEarOptions.LeftMargin = 1;
			roundedCornerPanelInnerRealEarOptions.Location = new Point(0, 20);
			roundedCornerPanelInnerRealEarOptions.Margin = new Padding(0);
			roundedCornerPanelInnerRealEarOptions.Name = "roundedCornerPanelInnerRealEarOptions";
			roundedCornerPanelInnerRealEarOptions.RightMargin = 1;
			roundedCornerPanelInnerRealEarOptions.RoundedCornerLocations = RoundedCornerLocations.LeftBottom | RoundedCornerLocations.RightBottom;
			roundedCornerPanelInnerRealEarOptions.Size = new Size(211, 62);
			roundedCornerPanelInnerRealEarOptions.TabIndex = 0;
			roundedCornerPanelInnerRealEarOptions.TopMargin = -3;
			//
			// RealEarMeasurementPanel
			//
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.BackColor = Color.Transparent;
			this.Controls.Add(tableLayoutPanelMain);
			this.DoubleBuffered = true;
			this.Name = "RealEarMeasurementPanel";
			this.Size = new Size(638, 424);
			((System.ComponentModel.ISupportInitialize)(pictureBoxAnimation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(radioGroupRealEarFittingOptions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(buttonTargetFit)).EndInit();
			tableLayoutPanelMain.ResumeLayout(false);
			tableLayoutPanelMain.PerformLayout();
			tableLayoutPanelGraphArea.ResumeLayout(false);
			tableLayoutPanelGraphArea.PerformLayout();
			tableLayoutPanelCopyButtons.ResumeLayout(false);
			tableLayoutPanelCopyButtons.PerformLayout();
			tableLayoutPanelBottomRow.ResumeLayout(false);
			tableLayoutPanelBottomRow.PerformLayout();
			roundedCornerPanelOuterRealEarOptions.ResumeLayout(false);
			roundedCornerPanelOuterRealEarOptions.PerformLayout();
			tableLayoutRealEarOptions.ResumeLayout(false);
			tableLayoutRealEarOptions.PerformLayout();
			roundedCornerPanelInnerRealEarOptions.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Overlay shown after each measurement. Title and description labels sit in column 1;
		/// column 0 holds a removal animation only while the panel is attached.
		/// </summary>
		private class RemoveProbeTubePanel : DoubleBufferedTableLayoutPanel
		{
			private AntiAliasLabel _LabelRPTTitle;
			private AntiAliasLabel _LabelRPTDescription;
			private System.Windows.Forms.Integration.ElementHost removeAnimationElementHost;
			private System.Windows.Forms.Timer _RemoveProbeTubeBlinkingTimer;


			/// <summary>
			/// The description is translated once here, so a later change of the owner's key does
			/// not update an existing overlay.
			/// </summary>
			public RemoveProbeTubePanel(InspireStringKeys removeProbeTubeDescriptionKey, FittingModel state)
			{
				_State = state;
				_LabelRPTTitle = new AntiAliasLabel();
				_LabelRPTTitle.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom);
				_LabelRPTTitle.AutoSize = true;
				_LabelRPTTitle.BackColor = System.Drawing.Color.Transparent;
				_LabelRPTTitle.Font = new System.Drawing.Font("Arial", 20f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
				_LabelRPTTitle.ForeColor = System.Drawing.Color.Black;
				_LabelRPTTitle.Margin = new System.Windows.Forms.Padding(0);
				_LabelRPTTitle.Name = "labelRemoveProbeTubeTitle";
				_LabelRPTTitle.Text = UITranslator.GetString(InspireStringKeys.RealEarMeasurementPanel_RemoveProbeTube_Title_Text);

				_LabelRPTDescription = new AntiAliasLabel();
				_LabelRPTDescription.BackColor = System.Drawing.Color.Transparent;
				_LabelRPTDescription.Dock = DockStyle.Fill;
				_LabelRPTDescription.Font = FontTheme.GetFont(ThemeFont.MainHeader);
				_LabelRPTDescription.ForeColor = System.Drawing.Color.Black;
				_LabelRPTDescription.Margin = new System.Windows.Forms.Padding(0);
				_LabelRPTDescription.Name = "labelRemoveProbeTubeDescription";
				_LabelRPTDescription.Text = UITranslator.GetString(removeProbeTubeDescriptionKey);


				base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				base.ColumnCount = 2;
				base.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
				base.Controls.Add(_LabelRPTTitle, 1, 0);
				base.Controls.Add(_LabelRPTDescription, 1, 1);
				// The owner sets Dock to None after construction and places the panel by hand over
				// the title and text rows.
				this.Dock = DockStyle.Fill;
				base.Location = new System.Drawing.Point(0, 0);
				base.Name = "tableLayoutPanelRemoveProbeTube";
				base.RowCount = 2;
				base.RowStyles.Add(new RowStyle());
				base.RowStyles.Add(new RowStyle());

				base.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
				base.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

				this.ParentChanged += RemoveProbeTubePanel_ParentChanged;
			}

			/// <summary>
			/// A null parent means detached: the timer and animation are stopped and released. Any
			/// other parent change builds new ones.
			/// </summary>
			private void RemoveProbeTubePanel_ParentChanged(object sender, EventArgs e)
			{
				if (base.Parent == null) {
					if (_RemoveProbeTubeBlinkingTimer != null) {
						_RemoveProbeTubeBlinkingTimer.Stop();
						_RemoveProbeTubeBlinkingTimer.Tick -= RemoveProbeTubeBlinkingTimer_Tick;

						_RemoveProbeTubeBlinkingTimer.Dispose();
						_RemoveProbeTubeBlinkingTimer = null;
					}
					if (removeAnimationElementHost != null) {
						base.Controls.Remove(removeAnimationElementHost);
						removeAnimationElementHost.Dispose();
						removeAnimationElementHost = null;
					}
				} else {
					// A new timer and animation host are created on each attach. They must be
					// cleared on detach, or each new attach would leave another timer running.
					_RemoveProbeTubeBlinkingTimer = new System.Windows.Forms.Timer();
					_RemoveProbeTubeBlinkingTimer.Tick += RemoveProbeTubeBlinkingTimer_Tick;
					_RemoveProbeTubeBlinkingTimer.Interval = 1000;
					_RemoveProbeTubeBlinkingTimer.Start();
					removeAnimationElementHost = new System.Windows.Forms.Integration.ElementHost();
					removeAnimationElementHost.Margin = new Padding(5, 0, 5, 0);
					removeAnimationElementHost.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
					// The animation is square, using the panel height at attach time. It spans
					// both rows in column 0.
					removeAnimationElementHost.Size = new System.Drawing.Size(base.Height, base.Height);

					removeAnimationElementHost.Child = GetRealEarAnimationControl(_State, AnimationType.RemovalAnimation);
					base.Controls.Add(removeAnimationElementHost, 0, 0);
					base.SetRowSpan(removeAnimationElementHost, 2);
				}
			}

			private void RemoveProbeTubeBlinkingTimer_Tick(object sender, EventArgs e)
			{
				if (_LabelRPTTitle != null) {
					// Alternate between black and the title theme colour every second; the
					// description follows the title.
					_LabelRPTTitle.ForeColor = (_LabelRPTTitle.ForeColor == System.Drawing.Color.Black ? ColorTheme.GetColor(ThemeColor.MainTitle) : System.Drawing.Color.Black);
					_LabelRPTDescription.ForeColor = _LabelRPTTitle.ForeColor;
				}
			}
			/// <summary>
			/// Model passed to GetRealEarAnimationControl each time the removal animation is built.
			/// </summary>
			private FittingModel _State;

		}
		/// <summary>
		/// This overlay is placed on top of a graph. The owner uses the button Tag and Parent to
		/// track which ear it belongs to and whether it is showing.
		/// </summary>
		private class RetryPanel : DoubleBufferedTableLayoutPanel
		{

			/// <summary>
			/// ButtonRetry and LabelRetryMessage are exposed so the owner can set text, Tag,
			/// Enabled and the Click handler.
			/// </summary>
			private RoundButton _ButtonRetry;
			public RoundButton ButtonRetry {
				get { return _ButtonRetry; }
				private set { _ButtonRetry = value; }
			}
			private AntiAliasLabel _LabelRetryMessage;

			public AntiAliasLabel LabelRetryMessage {
				get { return _LabelRetryMessage; }
				private set { _LabelRetryMessage = value; }
			}
			/// <summary>
			/// The message fills the percent row 0; the button in row 1 is centred by its None
			/// anchor. White background with a single border.
			/// </summary>
			public RetryPanel()
			{
				ButtonRetry = new RoundButton();
				ButtonRetry.Anchor = (AnchorStyles.None);
				ButtonRetry.BackColor = System.Drawing.Color.Transparent;
				ButtonRetry.Location = new System.Drawing.Point(83, 96);
				ButtonRetry.Name = "buttonRetry";
				ButtonRetry.Size = new System.Drawing.Size(75, 23);
				ButtonRetry.TabIndex = 0;
				ButtonRetry.Text = UITranslator.GetString(InspireStringKeys.Button_Retry);
				// Themed through ThemeManager, since this panel is built in code and not through
				// the designer's theme provider.
				ThemeManager.Instance.ApplyTheme(ButtonRetry, RoundButtonTheme.Large);
				ButtonRetry.UseVisualStyleBackColor = true;

				LabelRetryMessage = new AntiAliasLabel();
				LabelRetryMessage.AutoSize = true;
				LabelRetryMessage.DisabledTextColor = System.Drawing.Color.Empty;
				LabelRetryMessage.HighlightBackColor = System.Drawing.Color.White;
				LabelRetryMessage.HighlightBorderColor = System.Drawing.Color.Black;
				LabelRetryMessage.HighlightText = false;
				LabelRetryMessage.Location = new System.Drawing.Point(8, 5);
				LabelRetryMessage.Name = "labelRetryMessage";
				LabelRetryMessage.Size = new System.Drawing.Size(221, 65);
				LabelRetryMessage.ForeColor = ColorTheme.GetColor(ThemeColor.MainMesage);
				LabelRetryMessage.Font = FontTheme.GetFont(ThemeFont.MainFeedbackMessage);


				base.ColumnCount = 1;
				base.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
				base.Controls.Add(LabelRetryMessage);
				base.Controls.Add(ButtonRetry);
				base.Name = "panelRetry";
				base.Padding = new Padding(5);
				base.RowCount = 2;
				base.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
				base.RowStyles.Add(new RowStyle());
				base.BorderStyle = BorderStyle.FixedSingle;
				this.BackColor = System.Drawing.Color.White;

			}
		}
	}
}
