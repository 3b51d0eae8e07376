/*
 * Builds a fitting panel whose centre cluster holds up/down arrow buttons for ultra-low, low and
 * high frequency gain, overall gain and maximum output, with AFI, self-diagnosis and
 * expert-assistant controls in a right-hand sub-table. InitializeComponent creates the controls
 * and a set of controllers and providers inside one container, and attaches per-button data
 * through the providers' Set methods: adjustment name and direction, navigation target and theme.
 * Update then hands each fitting model to the container's controllers. A resize handler recomputes
 * the outer column widths to centre the cluster, and click handlers report which control was
 * pressed.
 */
using System;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Shared.Controls.Widgets;
using NavigationController = Zenrovio.Inspire.Main.FittingControllers.NavigationController;

namespace Zenrovio.Inspire.Main.FittingPanels
{
	public class QuickFitPanel : FittingPanel, IFittingPanelController
	{
		/// <summary>
		/// Holds the controllers and providers built in InitializeComponent. Update walks it and
		/// Dispose releases it, so it must be assigned before anything is constructed with it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private AntiAliasLabel gainLabel;
		private AntiAliasLabel highFreqLabel;
		private AntiAliasLabel lowFreqLabel;
		private AntiAliasLabel outputLabel;
		private GraphicButton lowFreqUp;
		private GraphicButton lowFreqDown;
		private GraphicButton outputUp;
		private GraphicButton outputDown;
		private GraphicButton gainDown;
		private GraphicButton highFreqUp;
		private GraphicButton highFreqDown;
		private GraphicButton gainUp;
		private ResourceContextChooser resourceContextPicker;
		private UpDownAdjustmentController upDownAdjustmentController;
		private DoubleBufferedTableLayoutPanel mainTableLayout;
		private DoubleBufferedTableLayoutPanel rightTableLayout;
		private AFIButtonController afiButtonController;
		private AFIInitializeButton afiInitializeButton;
		private TextWithEarIconIndicatorControl afiInitializedIndicatorControl;
		private AFIIndicatorController afiIndicatorController;
		private NavigationController navigationController;
		private ControlThemeProvider controlThemeProvider;
		private SelfDiagnosisIndicatorController selfDiagnosisIndicatorController;
		private SelfDiagnosisIndicatorControl selfDiagnosisIndicatorControl;
		private RoundButton expertAssistantButton;
		private AFIInitializeButton launchSelfDiagnosisButton;
		private GraphicButton ultraLowFreqUp;
		private GraphicButton ultraLowFreqDown;
		private AntiAliasLabel ultraLowFreqLabel;

		public QuickFitPanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Forwards the model to every component in the container that implements
		/// IFittingPanelController. Only components created with this container, such as the
		/// controllers built in InitializeComponent, take part.
		/// </summary>
		public override void Update(FittingModel state, InspireFittingController mainController)
		{
			foreach (var component in this.components.Components)
			{
				// Components that do not implement the interface are skipped instead of failing
				// the cast.
				var panelController = component as IFittingPanelController;
				if (panelController != null)
				{
					panelController.Update(state, mainController);
				}
			}
		}

		/// <summary>
		/// Rearrange column widths when the main table layout is resized.
		/// The table layout syncs the positions of controls in both halves of the control,
		/// placing the center control in the center.
		/// </summary>
		private void mainTableLayout_Resize(object sender, EventArgs e)
		{
			// Integer division, so for an odd width one pixel is left over. For example, a width
			// of 703 gives 351 per half. The three parts then add up to 702, so the spare pixel is
			// split as 0.5 to each outer column.
			var idealFirstHalfWidth = this.Width/2;

			// Each side's share is subtracted separately, so the two outer columns can differ in
			// width. For example, at width 703 with shares of 200 and 180, the half width is 351
			// and the columns are 151 and 171. Their total is 151+171+380=702, so each column then
			// gains 0.5.
			var idealFirstColumnWidth = idealFirstHalfWidth - GetFirstHalfAdjustmentControlWidth();
			var idealLastColumnWidth = idealFirstHalfWidth - GetLastHalfAdjustmentControlWidth();

			var currentAdjControlWidth = GetFirstHalfAdjustmentControlWidth() + GetLastHalfAdjustmentControlWidth();
			
			// Width here is this panel's own width, not mainTableLayout's, so the columns are
			// fitted to the panel's size.
			if (idealFirstColumnWidth + idealLastColumnWidth + currentAdjControlWidth > this.Width)
			{
				var availableSpaceBuffer = idealFirstColumnWidth + idealLastColumnWidth + currentAdjControlWidth - this.Width;
				idealFirstColumnWidth = idealFirstColumnWidth - availableSpaceBuffer / 2;
				idealLastColumnWidth = idealLastColumnWidth - availableSpaceBuffer / 2;
			}
			else
			{
				var spareBuffer = this.Width -
				                  (idealFirstColumnWidth + idealLastColumnWidth + currentAdjControlWidth);
				idealFirstColumnWidth = idealFirstColumnWidth + spareBuffer/2;
				idealLastColumnWidth = idealLastColumnWidth + spareBuffer/2;
			}

			// Both half widths *MUST* be positive
			if (idealFirstColumnWidth > 0)
			{
				// Columns 0 and 8 start as percent columns. Switching them to absolute makes these
				// computed widths win over the designer percentages.
				this.mainTableLayout.ColumnStyles[0].SizeType = SizeType.Absolute;
				this.mainTableLayout.ColumnStyles[0].Width = idealFirstColumnWidth;
			}

			// A side whose ideal width is zero or less keeps its previous column style, which may
			// still be the designer percentage or an older absolute width.
			if (idealLastColumnWidth > 0)
			{
				this.mainTableLayout.ColumnStyles[8].SizeType = SizeType.Absolute;
				this.mainTableLayout.ColumnStyles[8].Width = idealLastColumnWidth;
			}
		}

		/// <summary>
		/// All terms are ints, so the float result is a whole number. With lowFreqDown 25 px wide,
		/// Width/2 gives 12 in both sums, so the two halves together cover 24 of its 25 pixels.
		/// </summary>
		private float GetFirstHalfAdjustmentControlWidth()
		{
			// Sums widths and horizontal margins from the outer edge of the ultra-low block to the
			// midpoint of lowFreqDown, plus a fixed 35. Only half of lowFreqDown is counted, so
			// the two halves meet at that button's centre.
			return this.ultraLowFreqLabel.Width +
				   this.ultraLowFreqLabel.Margin.Left +
				   this.ultraLowFreqLabel.Margin.Right +
				   this.ultraLowFreqDown.Width +
				   this.ultraLowFreqDown.Margin.Left +
				   this.ultraLowFreqDown.Margin.Right +
				   this.lowFreqLabel.Width +
				   this.lowFreqLabel.Margin.Right +
				   this.lowFreqLabel.Margin.Left +
				   this.lowFreqDown.Margin.Left +
				   this.lowFreqDown.Width/2 +
				   35;
		}

		private float GetLastHalfAdjustmentControlWidth()
		{
			// Mirror of the first-half sum: from the midpoint of lowFreqDown through the
			// high-frequency label, plus the same fixed 35. Changing either sum without the other
			// shifts the centre.
			return this.lowFreqDown.Width/2 +
				   this.lowFreqDown.Margin.Right +
				   this.gainDown.Width +
				   this.gainDown.Margin.Left +
				   this.gainDown.Margin.Right +
				   this.highFreqDown.Width +
				   this.highFreqDown.Margin.Right +
				   this.highFreqDown.Margin.Left +
				   this.highFreqLabel.Width +
				   this.highFreqLabel.Margin.Left +
				   this.highFreqLabel.Margin.Right +
				   35;
		}

		#region DataTracking event handlers

		/// <summary>
		/// These three buttons log fixed labels rather than their control names, so renaming them
		/// does not change what is tracked.
		/// </summary>
		private void afiInitializeButton_Click(object sender, EventArgs e)
		{
			Zenrovio.DataTracking.TrackData.QuickFitControlClicked("AFI");
		}

		private void launchSelfDiagnosisButton_Click(object sender, EventArgs e)
		{
			Zenrovio.DataTracking.TrackData.QuickFitControlClicked("Self Check");
		}

		private void expertAssistantButton_Click(object sender, EventArgs e)
		{
			Zenrovio.DataTracking.TrackData.QuickFitControlClicked("Expert Assistant");
		}

		/// <summary>
		/// Shared by all up/down arrow buttons. Senders that are not a GraphicButton are ignored.
		/// </summary>
		private void quickFitControl_Clicked(object sender, EventArgs e)
		{
			Shared.Controls.Widgets.GraphicButton control = sender as Shared.Controls.Widgets.GraphicButton;

			if (control != null)
			{
				// The control's Name is the tracked label, so renaming a button changes what gets
				// logged.
				Zenrovio.DataTracking.TrackData.QuickFitControlClicked(control.Name);
			}
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				// The container owns the controllers and providers created with it, so disposing
				// it releases them too.
				components.Dispose();
			}
			// Runs whether or not the container exists, so the base class always gets its own
			// dispose pass.
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// The container is created first because each controller and provider is constructed with
		/// it, which is what puts them in reach of Update and Dispose. Each up and down button pair
		/// shares one adjustment name and differs only in action; for example, gainUp and gainDown
		/// both use "OverallGain", with Increment and Decrement.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ControlTheme controlTheme2 = new ControlTheme();
			ControlTheme controlTheme3 = new ControlTheme();
			ControlTheme controlTheme4 = new ControlTheme();
			ControlTheme controlTheme5 = new ControlTheme();
			GraphicButtonTheme graphicButtonTheme1 = new GraphicButtonTheme();
			RoundButtonControlTheme roundButtonControlTheme1 = new RoundButtonControlTheme();
			GraphicButtonTheme graphicButtonTheme2 = new GraphicButtonTheme();
			GraphicButtonTheme graphicButtonTheme3 = new GraphicButtonTheme();
			GraphicButtonTheme graphicButtonTheme4 = new GraphicButtonTheme();
			GraphicButtonTheme graphicButtonTheme5 = new GraphicButtonTheme();
			GraphicButtonTheme graphicButtonTheme6 = new GraphicButtonTheme();
			GraphicButtonTheme graphicButtonTheme7 = new GraphicButtonTheme();
			GraphicButtonTheme graphicButtonTheme8 = new GraphicButtonTheme();
			GraphicButtonTheme graphicButtonTheme9 = new GraphicButtonTheme();
			GraphicButtonTheme graphicButtonTheme10 = new GraphicButtonTheme();
			ControlTheme controlTheme6 = new ControlTheme();
			GraphicButtonTheme graphicButtonTheme11 = new GraphicButtonTheme();
			GraphicButtonTheme graphicButtonTheme12 = new GraphicButtonTheme();
			ControlTheme controlTheme7 = new ControlTheme();
			ControlTheme controlTheme8 = new ControlTheme();
			this.outputLabel = new AntiAliasLabel();
			this.lowFreqLabel = new AntiAliasLabel();
			this.highFreqLabel = new AntiAliasLabel();
			this.gainLabel = new AntiAliasLabel();
			this.rightTableLayout = new DoubleBufferedTableLayoutPanel();
			this.launchSelfDiagnosisButton = new AFIInitializeButton();
			this.selfDiagnosisIndicatorControl = new SelfDiagnosisIndicatorControl();
			this.expertAssistantButton = new RoundButton();
			this.afiInitializeButton = new AFIInitializeButton();
			this.afiInitializedIndicatorControl = new TextWithEarIconIndicatorControl();
			this.gainUp = new GraphicButton();
			this.highFreqDown = new GraphicButton();
			this.highFreqUp = new GraphicButton();
			this.gainDown = new GraphicButton();
			this.outputDown = new GraphicButton();
			this.outputUp = new GraphicButton();
			this.lowFreqDown = new GraphicButton();
			this.lowFreqUp = new GraphicButton();
			this.mainTableLayout = new DoubleBufferedTableLayoutPanel();
			this.ultraLowFreqUp = new GraphicButton();
			this.ultraLowFreqDown = new GraphicButton();
			this.ultraLowFreqLabel = new AntiAliasLabel();
			this.resourceContextPicker = new ResourceContextChooser(this.components);
			this.upDownAdjustmentController = new UpDownAdjustmentController(this.components);
			this.afiButtonController = new AFIButtonController(this.components);
			this.afiIndicatorController = new AFIIndicatorController(this.components);
			this.navigationController = new NavigationController(this.components);
			this.controlThemeProvider = new ControlThemeProvider(this.components);
			this.selfDiagnosisIndicatorController = new SelfDiagnosisIndicatorController(this.components);
			this._content.SuspendLayout();
			this.rightTableLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.expertAssistantButton)).BeginInit();
			this.mainTableLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// _content
			// 
			this._content.Controls.Add(this.mainTableLayout);
			this._content.Size = new System.Drawing.Size(703, 346);
			// 
			// outputLabel
			// 
			this.outputLabel.AutoSize = true;
			this.mainTableLayout.SetColumnSpan(this.outputLabel, 3);
			this.outputLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.outputLabel.Dock = DockStyle.Fill;
			this.outputLabel.HighlightBackColor = System.Drawing.Color.White;
			this.outputLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.outputLabel.HighlightText = false;
			this.outputLabel.Location = new System.Drawing.Point(312, 0);
			this.outputLabel.Name = "outputLabel";
			this.outputLabel.Size = new System.Drawing.Size(111, 115);
			this.outputLabel.TabIndex = 0;
			this.outputLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			controlTheme2.Text = InspireStringKeys.QuickFit_Output;
			this.controlThemeProvider.SetTheme(this.outputLabel, controlTheme2);
			// 
			// lowFreqLabel
			// 
			this.lowFreqLabel.AutoSize = true;
			this.lowFreqLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.lowFreqLabel.Dock = DockStyle.Fill;
			this.lowFreqLabel.HighlightBackColor = System.Drawing.Color.White;
			this.lowFreqLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.lowFreqLabel.HighlightText = false;
			this.lowFreqLabel.Location = new System.Drawing.Point(242, 115);
			this.lowFreqLabel.Name = "lowFreqLabel";
			this.mainTableLayout.SetRowSpan(this.lowFreqLabel, 4);
			this.lowFreqLabel.Size = new System.Drawing.Size(64, 116);
			this.lowFreqLabel.TabIndex = 0;
			this.lowFreqLabel.Text = "Low Freq.";
			this.lowFreqLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			controlTheme3.Text = InspireStringKeys.QuickFit_LowFrequency;
			this.controlThemeProvider.SetTheme(this.lowFreqLabel, controlTheme3);
			// 
			// highFreqLabel
			// 
			this.highFreqLabel.AutoSize = true;
			this.highFreqLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.highFreqLabel.Dock = DockStyle.Fill;
			this.highFreqLabel.HighlightBackColor = System.Drawing.Color.White;
			this.highFreqLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.highFreqLabel.HighlightText = false;
			this.highFreqLabel.Location = new System.Drawing.Point(429, 115);
			this.highFreqLabel.Name = "highFreqLabel";
			this.mainTableLayout.SetRowSpan(this.highFreqLabel, 4);
			this.highFreqLabel.Size = new System.Drawing.Size(69, 116);
			this.highFreqLabel.TabIndex = 0;
			this.highFreqLabel.Text = "High Freq.";
			this.highFreqLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			controlTheme4.Text = InspireStringKeys.QuickFit_HighFrequency;
			this.controlThemeProvider.SetTheme(this.highFreqLabel, controlTheme4);
			// 
			// gainLabel
			// 
			this.gainLabel.AutoSize = true;
			this.mainTableLayout.SetColumnSpan(this.gainLabel, 3);
			this.gainLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.gainLabel.Dock = DockStyle.Fill;
			this.gainLabel.HighlightBackColor = System.Drawing.Color.White;
			this.gainLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.gainLabel.HighlightText = false;
			this.gainLabel.Location = new System.Drawing.Point(312, 231);
			this.gainLabel.Name = "gainLabel";
			this.gainLabel.Size = new System.Drawing.Size(111, 115);
			this.gainLabel.TabIndex = 0;
			this.gainLabel.Text = "Gain";
			this.gainLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			controlTheme5.Text = InspireStringKeys.QuickFit_Gain;
			this.controlThemeProvider.SetTheme(this.gainLabel, controlTheme5);
			// 
			// rightTableLayout
			// 
			this.rightTableLayout.ColumnCount = 2;
			this.rightTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.rightTableLayout.ColumnStyles.Add(new ColumnStyle());
			this.rightTableLayout.Controls.Add(this.launchSelfDiagnosisButton, 1, 1);
			this.rightTableLayout.Controls.Add(this.selfDiagnosisIndicatorControl, 0, 1);
			this.rightTableLayout.Controls.Add(this.expertAssistantButton, 0, 2);
			this.rightTableLayout.Controls.Add(this.afiInitializeButton, 1, 0);
			this.rightTableLayout.Controls.Add(this.afiInitializedIndicatorControl, 0, 0);
			this.rightTableLayout.Dock = DockStyle.Fill;
			this.rightTableLayout.Location = new System.Drawing.Point(504, 3);
			this.rightTableLayout.Name = "rightTableLayout";
			this.rightTableLayout.RowCount = 4;
			this.mainTableLayout.SetRowSpan(this.rightTableLayout, 6);
			this.rightTableLayout.RowStyles.Add(new RowStyle());
			this.rightTableLayout.RowStyles.Add(new RowStyle());
			this.rightTableLayout.RowStyles.Add(new RowStyle());
			this.rightTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.rightTableLayout.Size = new System.Drawing.Size(196, 340);
			this.rightTableLayout.TabIndex = 0;
			// 
			// launchSelfDiagnosisButton
			// 
			this.launchSelfDiagnosisButton.Anchor = AnchorStyles.Right;
			this.launchSelfDiagnosisButton.BackColor = System.Drawing.Color.Transparent;
			this.launchSelfDiagnosisButton.Controller = null;
			this.launchSelfDiagnosisButton.Dock = DockStyle.None;
			this.launchSelfDiagnosisButton.Location = new System.Drawing.Point(148, 54);
			this.launchSelfDiagnosisButton.Name = "launchSelfDiagnosisButton";
			this.navigationController.SetNavigationNodeName(this.launchSelfDiagnosisButton, FittingViewType.SelfDiagnosis);
			this.launchSelfDiagnosisButton.OverlayImageLocation = new System.Drawing.Point(0, 0);
			this.launchSelfDiagnosisButton.OverlayImageSize = new System.Drawing.Size(0, 0);
			this.launchSelfDiagnosisButton.ScaleImage = false;
			this.launchSelfDiagnosisButton.Selectable = true;
			this.launchSelfDiagnosisButton.Size = new System.Drawing.Size(45, 45);
			this.launchSelfDiagnosisButton.TabIndex = 13;
			graphicButtonTheme1.ButtonTheme = ButtonTheme.SelfDiagnosis;
			this.controlThemeProvider.SetTheme(this.launchSelfDiagnosisButton, graphicButtonTheme1);
			this.launchSelfDiagnosisButton.UseVisualStyleBackColor = true;
			this.launchSelfDiagnosisButton.Click += new EventHandler(this.launchSelfDiagnosisButton_Click);
			// 
			// selfDiagnosisIndicatorControl
			// 
			this.selfDiagnosisIndicatorControl.Anchor = AnchorStyles.Right;
			this.selfDiagnosisIndicatorControl.AutoSize = true;
			this.selfDiagnosisIndicatorControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.selfDiagnosisIndicatorControl.BackColor = System.Drawing.Color.Transparent;
			this.selfDiagnosisIndicatorControl.Location = new System.Drawing.Point(70, 59);
			this.selfDiagnosisIndicatorControl.Name = "selfDiagnosisIndicatorControl";
			this.selfDiagnosisIndicatorControl.Side = Side.Binaural;
			this.selfDiagnosisIndicatorControl.Size = new System.Drawing.Size(72, 34);
			this.selfDiagnosisIndicatorControl.TabIndex = 12;
			// 
			// expertAssistantButton
			// 
			this.expertAssistantButton.AutoSize = true;
			this.expertAssistantButton.BackColor = System.Drawing.Color.Transparent;
			this.rightTableLayout.SetColumnSpan(this.expertAssistantButton, 2);
			this.expertAssistantButton.Dock = DockStyle.Right;
			this.expertAssistantButton.Location = new System.Drawing.Point(61, 113);
			this.expertAssistantButton.Margin = new Padding(11);
			this.expertAssistantButton.Name = "expertAssistantButton";
			this.navigationController.SetNavigationNodeName(this.expertAssistantButton, FittingViewType.ExpertAssistant);
			this.expertAssistantButton.PushedStyle = new RoundButtonStyle(System.Drawing.Color.FromArgb(88, 89, 91), System.Drawing.Color.White, System.Drawing.Color.FromArgb(204, 204, 204), System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(204, 204, 204), System.Drawing.Color.FromArgb(204, 204, 204), System.Drawing.Color.White, System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(88, 89, 91));
			this.expertAssistantButton.Size = new System.Drawing.Size(124, 26);
			this.expertAssistantButton.TabIndex = 10;
			roundButtonControlTheme1.RoundButtonTheme = RoundButtonTheme.Default;
			roundButtonControlTheme1.Text = InspireStringKeys.QuickFit_ExpertAssistant;
			this.controlThemeProvider.SetTheme(this.expertAssistantButton, roundButtonControlTheme1);
			this.expertAssistantButton.UseVisualStyleBackColor = true;
			this.expertAssistantButton.Click += new EventHandler(this.expertAssistantButton_Click);
			// 
			// afiInitializeButton
			// 
			this.afiInitializeButton.Anchor = AnchorStyles.Right;
			this.afiInitializeButton.BackColor = System.Drawing.Color.Transparent;
			this.afiInitializeButton.Controller = null;
			this.afiInitializeButton.Dock = DockStyle.None;
			this.afiInitializeButton.Location = new System.Drawing.Point(148, 3);
			this.afiInitializeButton.Name = "afiInitializeButton";
			this.navigationController.SetNavigationNodeName(this.afiInitializeButton, FittingViewType.AFI);
			this.afiInitializeButton.OverlayImage = null;
			this.afiInitializeButton.OverlayImageLocation = new System.Drawing.Point(0, 0);
			this.afiInitializeButton.OverlayImageSize = new System.Drawing.Size(0, 0);
			this.afiInitializeButton.ScaleImage = false;
			this.afiInitializeButton.Selectable = true;
			this.afiInitializeButton.Size = new System.Drawing.Size(45, 45);
			this.afiInitializeButton.TabIndex = 9;
			graphicButtonTheme2.ButtonTheme = ButtonTheme.AFIInitialize;
			this.controlThemeProvider.SetTheme(this.afiInitializeButton, graphicButtonTheme2);
			this.afiInitializeButton.UseVisualStyleBackColor = true;
			this.afiInitializeButton.Click += new EventHandler(this.afiInitializeButton_Click);
			// 
			// afiInitializedIndicatorControl
			// 
			this.afiInitializedIndicatorControl.Anchor = AnchorStyles.Right;
			this.afiInitializedIndicatorControl.AutoSize = true;
			this.afiInitializedIndicatorControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.afiInitializedIndicatorControl.Location = new System.Drawing.Point(49, 15);
			this.afiInitializedIndicatorControl.Margin = new Padding(0);
			this.afiInitializedIndicatorControl.Name = "afiInitializedIndicatorControl";
			this.afiInitializedIndicatorControl.Size = new System.Drawing.Size(96, 20);
			this.afiInitializedIndicatorControl.TabIndex = 0;
			// 
			// gainUp
			// 
			this.upDownAdjustmentController.SetAdjustmentAction(this.gainUp, UpDownAdjustmentController.AdjustmentActions.Increment);
			this.upDownAdjustmentController.SetAdjustmentName(this.gainUp, "OverallGain");
			this.gainUp.AutoSize = true;
			this.gainUp.BackColor = System.Drawing.Color.Transparent;
			this.gainUp.Location = new System.Drawing.Point(355, 179);
			this.gainUp.Margin = new Padding(7, 6, 7, 0);
			this.gainUp.Name = "gainUp";
			this.gainUp.OverlayImage = null;
			this.gainUp.OverlayImageLocation = new System.Drawing.Point(0, 0);
			this.gainUp.OverlayImageSize = new System.Drawing.Size(0, 0);
			this.gainUp.ScaleImage = false;
			this.gainUp.Selectable = true;
			this.gainUp.Size = new System.Drawing.Size(25, 25);
			this.gainUp.TabIndex = 5;
			graphicButtonTheme3.ButtonTheme = ButtonTheme.UpArrow;
			this.controlThemeProvider.SetTheme(this.gainUp, graphicButtonTheme3);
			this.gainUp.UseVisualStyleBackColor = true;
			this.gainUp.Click += new EventHandler(this.quickFitControl_Clicked);
			// 
			// highFreqDown
			// 
			this.upDownAdjustmentController.SetAdjustmentAction(this.highFreqDown, UpDownAdjustmentController.AdjustmentActions.Decrement);
			this.upDownAdjustmentController.SetAdjustmentName(this.highFreqDown, "HighFrequencyGain");
			this.highFreqDown.AutoSize = true;
			this.highFreqDown.BackColor = System.Drawing.Color.Transparent;
			this.highFreqDown.Location = new System.Drawing.Point(394, 173);
			this.highFreqDown.Margin = new Padding(7, 0, 7, 2);
			this.highFreqDown.Name = "highFreqDown";
			this.highFreqDown.OverlayImage = null;
			this.highFreqDown.OverlayImageLocation = new System.Drawing.Point(0, 0);
			this.highFreqDown.OverlayImageSize = new System.Drawing.Size(0, 0);
			this.highFreqDown.ScaleImage = false;
			this.highFreqDown.Selectable = true;
			this.highFreqDown.Size = new System.Drawing.Size(25, 25);
			this.highFreqDown.TabIndex = 8;
			graphicButtonTheme4.ButtonTheme = ButtonTheme.DownArrow;
			this.controlThemeProvider.SetTheme(this.highFreqDown, graphicButtonTheme4);
			this.highFreqDown.UseVisualStyleBackColor = true;
			this.highFreqDown.Click += new EventHandler(this.quickFitControl_Clicked);
			// 
			// highFreqUp
			// 
			this.upDownAdjustmentController.SetAdjustmentAction(this.highFreqUp, UpDownAdjustmentController.AdjustmentActions.Increment);
			this.upDownAdjustmentController.SetAdjustmentName(this.highFreqUp, "HighFrequencyGain");
			this.highFreqUp.AutoSize = true;
			this.highFreqUp.BackColor = System.Drawing.Color.Transparent;
			this.highFreqUp.Location = new System.Drawing.Point(394, 148);
			this.highFreqUp.Margin = new Padding(7, 6, 7, 0);
			this.highFreqUp.Name = "highFreqUp";
			this.highFreqUp.OverlayImage = null;
			this.highFreqUp.OverlayImageLocation = new System.Drawing.Point(0, 0);
			this.highFreqUp.OverlayImageSize = new System.Drawing.Size(0, 0);
			this.highFreqUp.ScaleImage = false;
			this.highFreqUp.Selectable = true;
			this.highFreqUp.Size = new System.Drawing.Size(25, 25);
			this.highFreqUp.TabIndex = 7;
			graphicButtonTheme5.ButtonTheme = ButtonTheme.UpArrow;
			this.controlThemeProvider.SetTheme(this.highFreqUp, graphicButtonTheme5);
			this.highFreqUp.UseVisualStyleBackColor = true;
			this.highFreqUp.Click += new EventHandler(this.quickFitControl_Clicked);
			// 
			// gainDown
			// 
			this.upDownAdjustmentController.SetAdjustmentAction(this.gainDown, UpDownAdjustmentController.AdjustmentActions.Decrement);
			this.upDownAdjustmentController.SetAdjustmentName(this.gainDown, "OverallGain");
			this.gainDown.AutoSize = true;
			this.gainDown.BackColor = System.Drawing.Color.Transparent;
			this.gainDown.Location = new System.Drawing.Point(355, 204);
			this.gainDown.Margin = new Padding(7, 0, 7, 2);
			this.gainDown.Name = "gainDown";
			this.gainDown.OverlayImage = null;
			this.gainDown.OverlayImageLocation = new System.Drawing.Point(0, 0);
			this.gainDown.OverlayImageSize = new System.Drawing.Size(0, 0);
			this.gainDown.ScaleImage = false;
			this.gainDown.Selectable = true;
			this.gainDown.Size = new System.Drawing.Size(25, 25);
			this.gainDown.TabIndex = 6;
			graphicButtonTheme6.ButtonTheme = ButtonTheme.DownArrow;
			this.controlThemeProvider.SetTheme(this.gainDown, graphicButtonTheme6);
			this.gainDown.UseVisualStyleBackColor = true;
			this.gainDown.Click += new EventHandler(this.quickFitControl_Clicked);
			// 
			// outputDown
			// 
			this.upDownAdjustmentController.SetAdjustmentAction(this.outputDown, UpDownAdjustmentController.AdjustmentActions.Decrement);
			this.upDownAdjustmentController.SetAdjustmentName(this.outputDown, "OverallMaxOutput");
			this.outputDown.AutoSize = true;
			this.outputDown.BackColor = System.Drawing.Color.Transparent;
			this.outputDown.Location = new System.Drawing.Point(355, 142);
			this.outputDown.Margin = new Padding(7, 0, 7, 2);
			this.outputDown.Name = "outputDown";
			this.outputDown.OverlayImage = null;
			this.outputDown.OverlayImageLocation = new System.Drawing.Point(0, 0);
			this.outputDown.OverlayImageSize = new System.Drawing.Size(0, 0);
			this.outputDown.ScaleImage = false;
			this.outputDown.Selectable = true;
			this.outputDown.Size = new System.Drawing.Size(25, 25);
			this.outputDown.TabIndex = 4;
			graphicButtonTheme7.ButtonTheme = ButtonTheme.DownArrow;
			this.controlThemeProvider.SetTheme(this.outputDown, graphicButtonTheme7);
			this.outputDown.UseVisualStyleBackColor = true;
			this.outputDown.Click += new EventHandler(this.quickFitControl_Clicked);
			// 
			// outputUp
			// 
			this.upDownAdjustmentController.SetAdjustmentAction(this.outputUp, UpDownAdjustmentController.AdjustmentActions.Increment);
			this.upDownAdjustmentController.SetAdjustmentName(this.outputUp, "OverallMaxOutput");
			this.outputUp.AutoSize = true;
			this.outputUp.BackColor = System.Drawing.Color.Transparent;
			this.outputUp.Location = new System.Drawing.Point(355, 117);
			this.outputUp.Margin = new Padding(7, 2, 7, 0);
			this.outputUp.Name = "outputUp";
			this.outputUp.OverlayImage = null;
			this.outputUp.OverlayImageLocation = new System.Drawing.Point(0, 0);
			this.outputUp.OverlayImageSize = new System.Drawing.Size(0, 0);
			this.outputUp.ScaleImage = false;
			this.outputUp.Selectable = true;
			this.outputUp.Size = new System.Drawing.Size(25, 25);
			this.outputUp.TabIndex = 3;
			graphicButtonTheme8.ButtonTheme = ButtonTheme.UpArrow;
			this.controlThemeProvider.SetTheme(this.outputUp, graphicButtonTheme8);
			this.outputUp.UseVisualStyleBackColor = true;
			this.outputUp.Click += new EventHandler(this.quickFitControl_Clicked);
			// 
			// lowFreqDown
			// 
			this.upDownAdjustmentController.SetAdjustmentAction(this.lowFreqDown, UpDownAdjustmentController.AdjustmentActions.Decrement);
			this.upDownAdjustmentController.SetAdjustmentName(this.lowFreqDown, "LowFrequencyGain");
			this.lowFreqDown.AutoSize = true;
			this.lowFreqDown.BackColor = System.Drawing.Color.Transparent;
			this.lowFreqDown.Location = new System.Drawing.Point(316, 173);
			this.lowFreqDown.Margin = new Padding(7, 0, 7, 2);
			this.lowFreqDown.Name = "lowFreqDown";
			this.lowFreqDown.OverlayImage = null;
			this.lowFreqDown.OverlayImageLocation = new System.Drawing.Point(0, 0);
			this.lowFreqDown.OverlayImageSize = new System.Drawing.Size(0, 0);
			this.lowFreqDown.ScaleImage = false;
			this.lowFreqDown.Selectable = true;
			this.lowFreqDown.Size = new System.Drawing.Size(25, 25);
			this.lowFreqDown.TabIndex = 2;
			graphicButtonTheme9.ButtonTheme = ButtonTheme.DownArrow;
			this.controlThemeProvider.SetTheme(this.lowFreqDown, graphicButtonTheme9);
			this.lowFreqDown.UseVisualStyleBackColor = true;
			this.lowFreqDown.Click += new EventHandler(this.quickFitControl_Clicked);
			// 
			// lowFreqUp
			// 
			this.upDownAdjustmentController.SetAdjustmentAction(this.lowFreqUp, UpDownAdjustmentController.AdjustmentActions.Increment);
			this.upDownAdjustmentController.SetAdjustmentName(this.lowFreqUp, "LowFrequencyGain");
			this.lowFreqUp.AutoSize = true;
			this.lowFreqUp.BackColor = System.Drawing.Color.Transparent;
			this.lowFreqUp.Location = new System.Drawing.Point(316, 148);
			this.lowFreqUp.Margin = new Padding(7, 6, 7, 0);
			this.lowFreqUp.Name = "lowFreqUp";
			this.lowFreqUp.OverlayImage = null;
			this.lowFreqUp.OverlayImageLocation = new System.Drawing.Point(0, 0);
			this.lowFreqUp.OverlayImageSize = new System.Drawing.Size(0, 0);
			this.lowFreqUp.ScaleImage = false;
			this.lowFreqUp.Selectable = true;
			this.lowFreqUp.Size = new System.Drawing.Size(25, 25);
			this.lowFreqUp.TabIndex = 1;
			graphicButtonTheme10.ButtonTheme = ButtonTheme.UpArrow;
			this.controlThemeProvider.SetTheme(this.lowFreqUp, graphicButtonTheme10);
			this.lowFreqUp.UseVisualStyleBackColor = true;
			this.lowFreqUp.Click += new EventHandler(this.quickFitControl_Clicked);
			// 
			// mainTableLayout
			// 
			this.mainTableLayout.ColumnCount = 9;
			this.mainTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25.53702F));
			this.mainTableLayout.ColumnStyles.Add(new ColumnStyle());
			this.mainTableLayout.ColumnStyles.Add(new ColumnStyle());
			this.mainTableLayout.ColumnStyles.Add(new ColumnStyle());
			this.mainTableLayout.ColumnStyles.Add(new ColumnStyle());
			this.mainTableLayout.ColumnStyles.Add(new ColumnStyle());
			this.mainTableLayout.ColumnStyles.Add(new ColumnStyle());
			this.mainTableLayout.ColumnStyles.Add(new ColumnStyle());
			this.mainTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 74.46297F));
			this.mainTableLayout.Controls.Add(this.gainLabel, 4, 5);
			this.mainTableLayout.Controls.Add(this.highFreqLabel, 7, 1);
			this.mainTableLayout.Controls.Add(this.lowFreqLabel, 3, 1);
			this.mainTableLayout.Controls.Add(this.outputLabel, 4, 0);
			this.mainTableLayout.Controls.Add(this.lowFreqUp, 4, 2);
			this.mainTableLayout.Controls.Add(this.lowFreqDown, 4, 3);
			this.mainTableLayout.Controls.Add(this.outputUp, 5, 1);
			this.mainTableLayout.Controls.Add(this.outputDown, 5, 2);
			this.mainTableLayout.Controls.Add(this.gainDown, 5, 4);
			this.mainTableLayout.Controls.Add(this.highFreqUp, 6, 2);
			this.mainTableLayout.Controls.Add(this.highFreqDown, 6, 3);
			this.mainTableLayout.Controls.Add(this.gainUp, 5, 3);
			this.mainTableLayout.Controls.Add(this.rightTableLayout, 8, 0);
			this.mainTableLayout.Controls.Add(this.ultraLowFreqUp, 2, 2);
			this.mainTableLayout.Controls.Add(this.ultraLowFreqDown, 2, 3);
			this.mainTableLayout.Controls.Add(this.ultraLowFreqLabel, 1, 1);
			this.mainTableLayout.Dock = DockStyle.Fill;
			this.mainTableLayout.Location = new System.Drawing.Point(0, 0);
			this.mainTableLayout.Name = "mainTableLayout";
			this.mainTableLayout.RowCount = 6;
			this.mainTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50.00001F));
			this.mainTableLayout.RowStyles.Add(new RowStyle());
			this.mainTableLayout.RowStyles.Add(new RowStyle());
			this.mainTableLayout.RowStyles.Add(new RowStyle());
			this.mainTableLayout.RowStyles.Add(new RowStyle());
			this.mainTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 49.99999F));
			this.mainTableLayout.Size = new System.Drawing.Size(703, 346);
			this.mainTableLayout.TabIndex = 0;
			controlTheme6.Font = ThemeFont.Large;
			this.controlThemeProvider.SetTheme(this.mainTableLayout, controlTheme6);
			this.mainTableLayout.Resize += new EventHandler(this.mainTableLayout_Resize);
			// 
			// ultraLowFreqUp
			// 
			this.upDownAdjustmentController.SetAdjustmentAction(this.ultraLowFreqUp, UpDownAdjustmentController.AdjustmentActions.Increment);
			this.upDownAdjustmentController.SetAdjustmentName(this.ultraLowFreqUp, "UltraLowFrequencyGain");
			this.ultraLowFreqUp.AutoSize = true;
			this.ultraLowFreqUp.BackColor = System.Drawing.Color.Transparent;
			this.ultraLowFreqUp.Location = new System.Drawing.Point(207, 148);
			this.ultraLowFreqUp.Margin = new Padding(7, 6, 7, 0);
			this.ultraLowFreqUp.Name = "ultraLowFreqUp";
			this.ultraLowFreqUp.OverlayImage = null;
			this.ultraLowFreqUp.OverlayImageLocation = new System.Drawing.Point(0, 0);
			this.ultraLowFreqUp.OverlayImageSize = new System.Drawing.Size(0, 0);
			this.ultraLowFreqUp.ScaleImage = false;
			this.ultraLowFreqUp.Selectable = true;
			this.ultraLowFreqUp.Size = new System.Drawing.Size(25, 25);
			this.ultraLowFreqUp.TabIndex = 9;
			graphicButtonTheme11.ButtonTheme = ButtonTheme.UpArrow;
			this.controlThemeProvider.SetTheme(this.ultraLowFreqUp, graphicButtonTheme11);
			this.ultraLowFreqUp.UseVisualStyleBackColor = true;
			this.ultraLowFreqUp.Click += new EventHandler(this.quickFitControl_Clicked);
			// 
			// ultraLowFreqDown
			// 
			this.upDownAdjustmentController.SetAdjustmentAction(this.ultraLowFreqDown, UpDownAdjustmentController.AdjustmentActions.Decrement);
			this.upDownAdjustmentController.SetAdjustmentName(this.ultraLowFreqDown, "UltraLowFrequencyGain");
			this.ultraLowFreqDown.AutoSize = true;
			this.ultraLowFreqDown.BackColor = System.Drawing.Color.Transparent;
			this.ultraLowFreqDown.Location = new System.Drawing.Point(207, 173);
			this.ultraLowFreqDown.Margin = new Padding(7, 0, 7, 2);
			this.ultraLowFreqDown.Name = "ultraLowFreqDown";
			this.ultraLowFreqDown.OverlayImage = null;
			this.ultraLowFreqDown.OverlayImageLocation = new System.Drawing.Point(0, 0);
			this.ultraLowFreqDown.OverlayImageSize = new System.Drawing.Size(0, 0);
			this.ultraLowFreqDown.ScaleImage = false;
			this.ultraLowFreqDown.Selectable = true;
			this.ultraLowFreqDown.Size = new System.Drawing.Size(25, 25);
			this.ultraLowFreqDown.TabIndex = 10;
			graphicButtonTheme12.ButtonTheme = ButtonTheme.DownArrow;
			this.controlThemeProvider.SetTheme(this.ultraLowFreqDown, graphicButtonTheme12);
			this.ultraLowFreqDown.UseVisualStyleBackColor = true;
			this.ultraLowFreqDown.Click += new EventHandler(this.quickFitControl_Clicked);
			// 
			// ultraLowFreqLabel
			// 
			this.ultraLowFreqLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.ultraLowFreqLabel.HighlightBackColor = System.Drawing.Color.White;
			this.ultraLowFreqLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.ultraLowFreqLabel.HighlightText = false;
			this.ultraLowFreqLabel.Location = new System.Drawing.Point(72, 115);
			this.ultraLowFreqLabel.Name = "ultraLowFreqLabel";
			this.mainTableLayout.SetRowSpan(this.ultraLowFreqLabel, 4);
			this.ultraLowFreqLabel.Size = new System.Drawing.Size(125, 116);
			this.ultraLowFreqLabel.TabIndex = 11;
			this.ultraLowFreqLabel.Text = "Occlusion Control";
			this.ultraLowFreqLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			controlTheme7.Text = InspireStringKeys.QuickFit_OcclusionControl;
			this.controlThemeProvider.SetTheme(this.ultraLowFreqLabel, controlTheme7);
			// 
			// afiButtonController
			// 
			this.afiButtonController.PerformAFIButton = this.afiInitializeButton;
			// 
			// afiIndicatorController
			// 
			this.afiIndicatorController.InitializedIndicatorControl = this.afiInitializedIndicatorControl;
			// 
			// selfDiagnosisIndicatorController
			// 
			this.selfDiagnosisIndicatorController.ControlToHideIfUnavailable = this.launchSelfDiagnosisButton;
			this.selfDiagnosisIndicatorController.SelfDiagnosisIndicator = this.selfDiagnosisIndicatorControl;
			// 
			// QuickFitPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "QuickFitPanel";
			this.Size = new System.Drawing.Size(707, 383);
			controlTheme8.ForeColor = ThemeColor.PanelText;
			this.controlThemeProvider.SetTheme(this, controlTheme8);
			this._content.ResumeLayout(false);
			this.rightTableLayout.ResumeLayout(false);
			this.rightTableLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.expertAssistantButton)).EndInit();
			this.mainTableLayout.ResumeLayout(false);
			this.mainTableLayout.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
