/*
 * Provides a rounded, themed panel for the fitting screen, with a centred label near the bottom
 * and three toggle buttons (right, binaural, left) that pick the fitting side. The constructor
 * stores the director first, because creating the buttons uses its tooltip and its
 * DirectedControls collection; it then applies the side rules and adds the label. Clicking a
 * button forwards a gesture to the director's controller. When the director's State raises
 * SideChanged, EnforceSideRules updates each button's Active and Visible flags, and it detaches
 * the Toggled handlers while doing so, so those updates never reach the controller. The margin
 * properties move the buttons, and the paint handler fills a vertical gradient with a border
 * unless DrawTabShape is set.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Drawing2D;
using System.Linq;

using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    public class FittingCanvasControl : CorneredPanel
    {
        /// <summary>
        /// Passed to the base constructor as its first argument and inside its fourth: with a
        /// radius of 15 that fourth argument is 12 + 2 * 15 = 42.
        /// </summary>
        public const int CommonDrawingFunctions_CURVE_RADIUS = 15;

        private AntiAliasLabel tabLabel;

        private FittingDirector _Director;
        /// <summary>
        /// Records whether State_SideChanged is attached to Director.State.SideChanged, so that
        /// setting ListenForSideChanges to true twice still attaches it only once.
        /// </summary>
        private bool _Listening = false;
        private GraphicToggleButton _LeftSelectButton;
        private GraphicToggleButton _BinauralSelectButton;
        private GraphicToggleButton _RightSelectButton;
        public Color SelectedBackgroundColor = ColorTheme.GetColor(ThemeColor.SecondaryMenuSelectedColor);
        public const int OuterBorderWidth = 2;
        private int _TopControlMargin = 0;
        private int _BottomControlMargin = 0;
        private int _LeftControlMargin = 0;
        private int _RightControlMargin = 0;
        private int _SideButtonLeftOffset = 0;
        /// <summary>
        /// Start and end colours of the background gradient drawn in FeaturesCanvas_Paint;
        /// SetPrimaryPanelBackgroundToWhite replaces both.
        /// </summary>
        private Color _primaryPanelBackgroundColorBegin = ColorTheme.GetColor(ThemeColor.PrimaryPanelBackgroundBegin);
        private Color _primaryPanelBackgroundColorEnd = ColorTheme.GetColor(ThemeColor.SecondaryMenuSelectedColor);
        public FittingCanvasControl(FittingDirector director)
            : base(CommonDrawingFunctions_CURVE_RADIUS, 4, 4, 12 + 2 * CommonDrawingFunctions_CURVE_RADIUS, 12)
        {
            // Must be assigned before CreateSideButtons and EnforceSideRules, since both read
            // Director.
            _Director = director;

            this.Name = "ControlPanel";
            this.Dock = DockStyle.Fill;
            this.BackColor = Color.Transparent;
            this.CustomPaint += new CustomPaintEventHandler(FeaturesCanvas_Paint);

            // Written to the field directly rather than through TopControlMargin, so no
            // repositioning runs here; the buttons do not exist yet. For a title button image 30
            // pixels high this gives 30 / 2 + 1 = 16.
            _TopControlMargin = ThemeManager.Instance.GetButtonThemeImage(ButtonTheme.TitleActionButton, ButtonImageType.Normal).Height / 2 + 1;

            CreateSideButtons();
            // Runs once the buttons exist, so their initial Active and Visible states match
            // Director.State.
            EnforceSideRules();
            // Text reads and writes through tabLabel, so it can only be used after this
            // assignment.
            tabLabel = CreateFeaturesLabel();
            Controls.Add(tabLabel);
        }

        /// <summary>
        /// The panel's Text is the bottom label's text, so changing it resizes the auto-sized
        /// label, and OnLayout then centres it again.
        /// </summary>
        public override string Text
        {
            get { return tabLabel.Text; }
            set { tabLabel.Text = value; }
        }

        private AntiAliasLabel CreateFeaturesLabel()
        {
            AntiAliasLabel label = new AntiAliasLabel();
            label.Name = "featureCanvasControlTab";
            label.Font = FontTheme.GetFont(ThemeFont.FittingControlTabLabelFont);
            label.ForeColor = ColorTheme.GetColor(ThemeColor.FittingCanvasTitleColor);
            label.BackColor = Color.Transparent;
            // Bottom anchoring keeps the label at the same distance from the bottom edge when the
            // panel resizes; the equal minimum and maximum heights fix it at 31 pixels while its
            // width follows the text.
            label.Anchor = AnchorStyles.Bottom;

            label.AutoSize = true;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.MinimumSize = new Size(0, 31);
            label.MaximumSize = new Size(Int32.MaxValue, 31);
            // Places the label 6 pixels above the bottom edge and centres it horizontally; for
            // example, a 400-wide panel with a 100-wide label gives Left = 150.
            label.Top = this.Height - label.Height - 6;
            label.Left = (this.Width - label.Width) / 2;

            return label;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            // Layout can run before tabLabel is assigned, for example from the ResumeLayout at the
            // end of CreateSideButtons, so the check skips centring until the label exists.
            if (tabLabel != null)
            {
                tabLabel.Left = (this.Width - tabLabel.Width) / 2;
            }
        }

        protected void CreateSideButtons()
        {
            // Layout is suspended while the three buttons are built and added, and ResumeLayout at
            // the end applies it once.
            this.SuspendLayout();

            // Create right button
            _RightSelectButton = new GraphicToggleButton();
            _RightSelectButton.Name = "_RightSelectButton";
            ThemeManager.Instance.ApplyTheme(_RightSelectButton, ButtonTheme.TitleActionButton);
            _RightSelectButton.BackColor = Color.Transparent;
            _RightSelectButton.Toggled += new EventHandler(_RightSelectButton_Toggled);
            _RightSelectButton.Visible = true;
            Director.ToolTip.SetToolTip(_RightSelectButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.USERCONTROL_RIGHTSELECTBUTTON_TOOLTIP));

            // Create binaural button
            _BinauralSelectButton = new GraphicToggleButton();
            _BinauralSelectButton.Name = "_BinauralSelectButton";
            ThemeManager.Instance.ApplyTheme(_BinauralSelectButton, ButtonTheme.TitleActionButtonMiddle);
            _BinauralSelectButton.BackColor = Color.Transparent;
            _BinauralSelectButton.Toggled += new EventHandler(_BinauralSelectButton_Toggled);
            _BinauralSelectButton.Visible = true;
            Director.ToolTip.SetToolTip(_BinauralSelectButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.USERCONTROL_BINAURALSELECTBUTTON_TOOLTIP));      

            // Create left button
            _LeftSelectButton = new GraphicToggleButton();
            _LeftSelectButton.Name = "_LeftSelectButton";
            ThemeManager.Instance.ApplyTheme(_LeftSelectButton, ButtonTheme.TitleActionButtonLeft);
            _LeftSelectButton.BackColor = Color.Transparent;
            _LeftSelectButton.Toggled += new EventHandler(_LeftSelectButton_Toggled);
            _LeftSelectButton.Visible = true;
            Director.ToolTip.SetToolTip(_LeftSelectButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.USERCONTROL_LEFTSELECTBUTTON_TOOLTIP));

            // Positions are set after all three buttons are created, because the binaural and left
            // positions are derived from the buttons placed before them.
            UpdateSideButtonsLocation();

            // Each button is registered with the director under its Name.
            Director.DirectedControls.Add(_LeftSelectButton.Name, _LeftSelectButton);
            Director.DirectedControls.Add(_BinauralSelectButton.Name, _BinauralSelectButton);
            Director.DirectedControls.Add(_RightSelectButton.Name, _RightSelectButton);

            Controls.Add(_RightSelectButton);
            Controls.Add(_BinauralSelectButton);
            Controls.Add(_LeftSelectButton);

            this.ResumeLayout();
        }

        /// <summary>
        /// Returns early while the buttons are not created. Otherwise it places the right button at
        /// LeftControlMargin + SideButtonLeftOffset, the binaural button 2 pixels after it and the
        /// left button 2 pixels after that; with a margin of 10, an offset of 5 and buttons 40
        /// wide, the Left values are 15, 57 and 99.
        /// </summary>
        private void UpdateSideButtonsLocation()
        {
            if (_RightSelectButton == null)
            {
                return;
            }
            // Vertically centres the button on the line TopControlMargin + 1; with a margin of 16
            // and a 30-pixel image, Top = 16 + 1 - 15 = 2.
            _RightSelectButton.Top = TopControlMargin + 1 - _RightSelectButton.NormalImage.Height / 2;
            _RightSelectButton.Left = LeftControlMargin + SideButtonLeftOffset;
            
            _BinauralSelectButton.Top = _RightSelectButton.Top;
            _BinauralSelectButton.Left = _RightSelectButton.Right + 2;

            _LeftSelectButton.Top = _RightSelectButton.Top;
            _LeftSelectButton.Left = _BinauralSelectButton.Right + 2;
        }

        protected FittingDirector Director
        {
            get { return _Director; }
        }
        protected InspireFittingController Controller
        {
            get { return Director.Controller; }
        }

        /// <summary>
        /// Write-only switch for following Director.State.SideChanged; false always detaches the
        /// handler and clears the flag, whatever its previous value.
        /// </summary>
        public bool ListenForSideChanges
        {
            set
            {
                if (value)
                {
                    if (!_Listening)
                    {
                        Director.State.SideChanged += new EventHandler(State_SideChanged);
                        _Listening = true;
                    }
                }
                else
                {
                    Director.State.SideChanged -= new EventHandler(State_SideChanged);
                    _Listening = false;
                }
            }
        }

        public int SideButtonHeight
        {
            get { return RightSelectButton.Height; }
        }
        protected GraphicToggleButton LeftSelectButton
        {
            get { return _LeftSelectButton; }
        }
        /// <summary>
        /// A click that leaves the button inactive is undone at once, so an active side button
        /// cannot be switched off by clicking it. The handler is detached around that assignment so
        /// it cannot re-enter itself. Only a change to Active reaches the controller as a left-side
        /// gesture.
        /// </summary>
        protected virtual void _LeftSelectButton_Toggled(object sender, EventArgs e)
        {
            if (!_LeftSelectButton.Active)
            {
                _LeftSelectButton.Toggled -= new EventHandler(_LeftSelectButton_Toggled);
                _LeftSelectButton.Active = true;
                _LeftSelectButton.Toggled += new EventHandler(_LeftSelectButton_Toggled);
            }
            else
            {
                Controller.Gesture_SelectLeftSideButtonClicked();
            }
        }
        protected GraphicToggleButton BinauralSelectButton
        {
            get { return _BinauralSelectButton; }
        }
        protected virtual void _BinauralSelectButton_Toggled(object sender, EventArgs e)
        {
            if (!_BinauralSelectButton.Active)
            {
                _BinauralSelectButton.Toggled -= new EventHandler(_BinauralSelectButton_Toggled);
                _BinauralSelectButton.Active = true;
                _BinauralSelectButton.Toggled += new EventHandler(_BinauralSelectButton_Toggled);
            }
            else
            {
                Controller.Gesture_SelectBinauralSideButtonClicked();
            }
        }
        protected GraphicToggleButton RightSelectButton
        {
            get { return _RightSelectButton; }
        }
        protected virtual void _RightSelectButton_Toggled(object sender, EventArgs e)
        {
            if (!_RightSelectButton.Active)
            {
                _RightSelectButton.Toggled -= new EventHandler(_RightSelectButton_Toggled);
                _RightSelectButton.Active = true;
                _RightSelectButton.Toggled += new EventHandler(_RightSelectButton_Toggled);
            }
            else
            {
                Controller.Gesture_SelectRightSideButtonClicked();
            }
        }

        /// <summary>
        /// Synchronises the buttons with Director.State. Active follows CurrentSide and Visible
        /// follows SupportedSide; the Toggled handlers stay detached for the Active changes so
        /// these programmatic updates send no gestures to the controller.
        /// </summary>
        public void EnforceSideRules()
        {
            FittingModel State = Director.State;

            if (_RightSelectButton != null && _LeftSelectButton != null && _BinauralSelectButton != null)
            {
                _RightSelectButton.Toggled -= new EventHandler(_RightSelectButton_Toggled);
                _LeftSelectButton.Toggled -= new EventHandler(_LeftSelectButton_Toggled);
                _BinauralSelectButton.Toggled -= new EventHandler(_BinauralSelectButton_Toggled);

                // For a CurrentSide other than Right, Left or Binaural, no case matches and all
                // three Active values stay as they were.
                switch (State.CurrentSide)
                {
                    // If the current side is now Right. . .
                    case Side.Right:
                        _RightSelectButton.Active = true;
                        _LeftSelectButton.Active = false;
                        _BinauralSelectButton.Active = false;
                        break;
                    // If the current side is now Left. . .
                    case Side.Left:
                        _RightSelectButton.Active = false;
                        _LeftSelectButton.Active = true;
                        _BinauralSelectButton.Active = false;
                        break;
                    // If the current side is now Binaural. . .
                    case Side.Binaural:
                        _RightSelectButton.Active = false;
                        _LeftSelectButton.Active = false;
                        _BinauralSelectButton.Active = true;
                        break;
                }

                _RightSelectButton.Toggled += new EventHandler(_RightSelectButton_Toggled);
                _LeftSelectButton.Toggled += new EventHandler(_LeftSelectButton_Toggled);
                _BinauralSelectButton.Toggled += new EventHandler(_BinauralSelectButton_Toggled);
            }

            // A SupportedSide of Binaural shows all three buttons, Right or Left shows only the
            // matching one, and any other value hides all three.
            if (_RightSelectButton != null)
            {
                if ((State.SupportedSide == Side.Binaural) || (State.SupportedSide == Side.Right))
                {
                    _RightSelectButton.Visible = true;
                }
                else
                {
                    _RightSelectButton.Visible = false;
                }
            }

            if (_LeftSelectButton != null)
            {
                if ((State.SupportedSide == Side.Binaural) || (State.SupportedSide == Side.Left))
                {
                    _LeftSelectButton.Visible = true;
                }
                else
                {
                    _LeftSelectButton.Visible = false;
                }
            }

            if (_BinauralSelectButton != null)
            {
                if (State.SupportedSide != Side.Binaural)
                {
                    _BinauralSelectButton.Visible = false;
                }
                else
                {
                   _BinauralSelectButton.Visible = true;
                }
            }
        }

        /// <summary>
        /// Enables or disables the button for one side and repaints it at once; a side with no
        /// button is ignored.
        /// </summary>
        public void EnableSideButton(Side side, bool enable)
        {
            switch (side)
            {
                case Side.Left:
                    _LeftSelectButton.Enabled = enable;
                    _LeftSelectButton.Refresh();
                    break;
                case Side.Right:
                    _RightSelectButton.Enabled = enable;
                    _RightSelectButton.Refresh();
                    break;
                case Side.Binaural:
                    _BinauralSelectButton.Enabled = enable;
                    _BinauralSelectButton.Refresh();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Attached only through ListenForSideChanges, so the buttons follow state changes only
        /// while listening is on.
        /// </summary>
        private void State_SideChanged(object sender, EventArgs e)
        {
            EnforceSideRules();
        }

        public int TopControlMargin
        {
            get { return _TopControlMargin; }
            // Repositions the buttons only when the value actually changes.
            set 
            {
                if (_TopControlMargin != value)
                {
                    _TopControlMargin = value;
                    UpdateSideButtonsLocation();
                }
            }
        }
        /// <summary>
        /// Only stored; the value takes effect as a margin the next time the panel paints.
        /// </summary>
        public int BottomControlMargin
        {
            get { return _BottomControlMargin; }
            set { _BottomControlMargin = value; }
        }
        public int LeftControlMargin
        {
            get { return _LeftControlMargin; }
            set {
                if (_LeftControlMargin != value)
                {
                    _LeftControlMargin = value;
                    UpdateSideButtonsLocation();
                }
            }
        }

        public int SideButtonLeftOffset
        {
            get { return _SideButtonLeftOffset; }
            set {
                if (_SideButtonLeftOffset != value)
                {
                    _SideButtonLeftOffset = value;
                    UpdateSideButtonsLocation();
                }
            }
        }

        public int RightControlMargin
        {
            get { return _RightControlMargin; }
            set { _RightControlMargin = value; }
        }

        /// <summary>
        /// When true, FeaturesCanvas_Paint returns before drawing, so neither the background nor
        /// the border is painted.
        /// </summary>
        private bool _drawTabShape = false;
        public bool DrawTabShape
        {
            get 
            {
                return _drawTabShape;
            }
            set
            {
                _drawTabShape = value;
            }
        }

        /// <summary>
        /// Makes both gradient colours white, giving a flat white fill; nothing is invalidated
        /// here, so the change shows on the next repaint.
        /// </summary>
        public void SetPrimaryPanelBackgroundToWhite()
        {
            _primaryPanelBackgroundColorBegin = Color.White;
            _primaryPanelBackgroundColorEnd = Color.White;
        }

        /// <summary>
        /// Fills the client area with the vertical gradient and draws a border in the theme colour,
        /// 2 pixels wide. The four control margins are passed to the shared drawing routine, which
        /// keeps drawing consistent with how the buttons are laid out.
        /// </summary>
        private void FeaturesCanvas_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // The handler is attached only to this panel's CustomPaint, so the sender is this
            // control.
            Control control = sender as Control;

            using (Pen borderPen = new Pen(ColorTheme.GetColor(ThemeColor.FittingCanvasBorderColor), Convert.ToSingle(FittingCanvasControl.OuterBorderWidth)))
            {
                // Create gradient brush for the fitting canvas background
                using (LinearGradientBrush gradientBrush = new LinearGradientBrush(control.ClientRectangle, _primaryPanelBackgroundColorBegin,
                    _primaryPanelBackgroundColorEnd, LinearGradientMode.Vertical))
                {
                    // Just prevent the background tab from being drawn (do not fill control)
                    if (DrawTabShape)
                    {
                        // Leaving here still disposes the pen and the brush through their using
                        // blocks.
                        return;
                    }
                    CommonDrawingFunctions.DrawBorderAndFillControl(control, e.Graphics, gradientBrush, borderPen, _TopControlMargin, _BottomControlMargin, _LeftControlMargin, _RightControlMargin, false, true, true, true);
                }
            }
        }
    }
}
