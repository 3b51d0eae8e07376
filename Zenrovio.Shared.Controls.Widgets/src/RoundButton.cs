/*
 * A WinForms button drawn as a rounded rectangle: an outer gradient with a one-pixel border, an
 * inset inner gradient, and aligned text. Mouse, keyboard and focus handlers update a few flags
 * and invalidate. OnPaint then asks GetStyle which of six RoundButtonStyle objects fits the
 * current enabled, pushed, toggled and hover state, and paints with it. Toggle and Radio types
 * keep a Toggled flag, and a Radio button clears that flag on Radio siblings under the same
 * parent. Size-related properties call RecalculateSize, which measures the text when AutoSize is
 * on and enforces MinimumSize and a width no smaller than the height; BeginInit and EndInit
 * suspend that on resize.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Zenrovio.Shared.Controls.Widgets
{
   /// <summary>
   /// Ties the type to RoundButtonConverter, which supplies its property list in a fixed order.
   /// </summary>
   [TypeConverter(typeof(RoundButtonConverter))]
   public class RoundButton : Button, ISupportInitialize
   {
       /// <summary>
       /// Decides how clicks affect Toggled; only Toggle and Radio can hold a true Toggled value.
       /// </summary>
       private RoundButtonType buttonType = RoundButtonType.Normal;
       private bool toggled = false;

       /// <summary>
       /// Each button starts with its own style instances from the factories, so editing one
       /// button's default style repaints only that button.
       /// </summary>
       private RoundButtonStyle normalStyle = CreateDefaultNormalStyle();
       private RoundButtonStyle mouseOverStyle = CreateDefaultMouseOverStyle();
       private RoundButtonStyle toggledStyle = CreateDefaultToggledStyle();
       private RoundButtonStyle mouseOverToggledStyle = CreateDefaultMouseOverToggledStyle();
       private RoundButtonStyle pushedStyle = CreateDefaultPushedStyle();
       private RoundButtonStyle disabledStyle = CreateDefaultDisabledStyle();

       [Category("Round Button")]
       [Description("The Type of Button (Normal, Toggle, or Radio)")]
       public RoundButtonType ButtonType
       {
           get { return buttonType; }
           set
           {
               // Changing the type adjusts the toggle state. Normal drops it through Toggled, so
               // ToggledChanged fires. Becoming Radio while already toggled clears the other Radio
               // siblings.
               if (this.buttonType != value)
               {
                   this.buttonType = value;
                   if (this.buttonType == RoundButtonType.Normal)
                   {
                       this.Toggled = false;
                       return;
                   }
                   if (this.buttonType == RoundButtonType.Radio && this.Toggled)
                   {
                       this.ClearToggledForSiblingRoundButtons();
                   }
               }
           }
       }
       /// <summary>
       /// The designer writes ButtonType into generated code only when it differs from Normal;
       /// ResetButtonType restores that default from the property grid.
       /// </summary>
       private bool ShouldSerializeButtonType()
       {
           return (this.ButtonType != RoundButtonType.Normal);
       }

       private void ResetButtonType()
       {
           this.ButtonType = RoundButtonType.Normal;
       }

       [Category("Round Button")]
       [Description("Whether or Not the Button is Toggled")]
       [DefaultValue(false)]
       public bool Toggled
       {
           get { return toggled; }
           set
           {
               // Clearing is always allowed, but turning on is ignored for Normal buttons, so
               // Toggled stays false there. Order: store, clear Radio siblings, raise
               // ToggledChanged, repaint. The siblings' own setters take the false branch, so they
               // never start another sibling pass.
               if (this.toggled != value)
               {
                   if (!value || (this.ButtonType == RoundButtonType.Toggle || this.ButtonType == RoundButtonType.Radio))
                   {
                       this.toggled = value;
                       if (this.toggled && this.ButtonType == RoundButtonType.Radio)
                       {
                           this.ClearToggledForSiblingRoundButtons();
                       }
                       this.OnToggledChanged(EventArgs.Empty);
                       this.Invalidate();
                   }
               }
           }
       }

       public event EventHandler ToggledChanged;

       /// <summary>
       /// Raises ToggledChanged for subscribers; derived classes can override it to react before or
       /// instead of the event.
       /// </summary>
       protected virtual void OnToggledChanged(EventArgs e)
       {
           if (this.ToggledChanged != null)
           {
               this.ToggledChanged(this, e);
           }
       }

       [Category("Round Button")]
       [Description("The Style for the Button When it is in the Normal State")]
       public RoundButtonStyle NormalStyle
       {
           get { return normalStyle; }
           set
           {
               // Moves the Changed subscription from the old style to the new one, so later edits
               // to the replaced object no longer repaint this button while edits to the new one
               // do. The same swap appears in each style setter below.
               if (this.normalStyle != value)
               {
                   this.normalStyle.Changed -= new EventHandler(OnPropertyChanged);
                   this.normalStyle = value;
                   this.normalStyle.Changed += new EventHandler(OnPropertyChanged);
                   this.Invalidate();
               }
           }
       }
       /// <summary>
       /// Compares against a freshly built default using RoundButtonStyle's inequality operator;
       /// the designer serializes the style only when that comparison reports a difference.
       /// </summary>
       private bool ShouldSerializeNormalStyle()
       {
           return (this.NormalStyle != CreateDefaultNormalStyle());
       }

       private void ResetNormalStyle()
       {
           this.NormalStyle = CreateDefaultNormalStyle();
       }

       /// <summary>
       /// The normal look is RoundButtonStyle's own defaults; the other factories override only the
       /// colors they set.
       /// </summary>
       private static RoundButtonStyle CreateDefaultNormalStyle()
       {
           return new RoundButtonStyle();
       }

	   [Category("Round Button")]
	   [Description("The Style for the Button When the Mouse is Over It")]
	   public RoundButtonStyle MouseOverStyle
	   {
		   get { return mouseOverStyle; }
		   set
		   {
			   if (this.mouseOverStyle != value)
			   {
				   this.mouseOverStyle.Changed -= new EventHandler(OnPropertyChanged);
				   this.mouseOverStyle = value;
				   this.mouseOverStyle.Changed += new EventHandler(OnPropertyChanged);
				   this.Invalidate();
			   }
		   }
	   }
	   private bool ShouldSerializeMouseOverStyle()
	   {
		   return (this.MouseOverStyle != CreateDefaultMouseOverStyle());
	   }

	   private void ResetMouseOverStyle()
	   {
		   this.MouseOverStyle = CreateDefaultMouseOverStyle();
	   }

	   private static RoundButtonStyle CreateDefaultMouseOverStyle()
	   {
		   return new RoundButtonStyle()
		   {
			   OuterGradientStartColor = Color.FromArgb(255, 198, 78),
			   OuterGradientEndColor = Color.FromArgb(244, 121, 32)
		   };
	   }
	   [Category("Round Button")]
	   [Description("The Style for the Button When it is in the Toggled State")]
	   public RoundButtonStyle ToggledStyle
	   {
		   get { return toggledStyle; }
		   set
		   {
			   if (this.toggledStyle != value)
			   {
				   this.toggledStyle.Changed -= new EventHandler(OnPropertyChanged);
				   this.toggledStyle = value;
				   this.toggledStyle.Changed += new EventHandler(OnPropertyChanged);
				   this.Invalidate();
			   }
		   }
	   }
	   private bool ShouldSerializeToggledStyle()
	   {
		   return (this.ToggledStyle != CreateDefaultToggledStyle());
	   }

	   private void ResetToggledStyle()
	   {
		   this.ToggledStyle = CreateDefaultToggledStyle();
	   }

	   private static RoundButtonStyle CreateDefaultToggledStyle()
	   {
		   return new RoundButtonStyle()
		   {
			   OuterGradientStartColor = Color.FromArgb(255, 198, 78),
			   OuterGradientEndColor = Color.FromArgb(244, 121, 32),
			   InnerGradientStartColor = Color.FromArgb(244, 121, 32),
			   InnerGradientEndColor = Color.FromArgb(255, 198, 78)
		   };
	   }
	   [Category("Round Button")]
	   [Description("The Style for the Button When the Mouse is Over It and it is in the Toggled State")]
	   public RoundButtonStyle MouseOverToggledStyle
	   {
		   get { return mouseOverToggledStyle; }
		   set
		   {
			   if (this.mouseOverToggledStyle != value)
			   {
				   this.mouseOverToggledStyle.Changed -= new EventHandler(OnPropertyChanged);
				   this.mouseOverToggledStyle = value;
				   this.mouseOverToggledStyle.Changed += new EventHandler(OnPropertyChanged);
				   this.Invalidate();
			   }
		   }
	   }
	   private bool ShouldSerializeMouseOverToggledStyle()
	   {
		   return (this.MouseOverToggledStyle != CreateDefaultMouseOverToggledStyle());
	   }

	   private void ResetMouseOverToggledStyle()
	   {
		   this.MouseOverToggledStyle = CreateDefaultMouseOverToggledStyle();
	   }

	   /// <summary>
	   /// Same four colors as the toggled default plus white text, so hovering a toggled button
	   /// changes only the text color.
	   /// </summary>
	   private static RoundButtonStyle CreateDefaultMouseOverToggledStyle()
	   {
		   return new RoundButtonStyle()
		   {
			   OuterGradientStartColor = Color.FromArgb(255, 198, 78),
			   OuterGradientEndColor = Color.FromArgb(244, 121, 32),
			   InnerGradientStartColor = Color.FromArgb(244, 121, 32),
			   InnerGradientEndColor = Color.FromArgb(255, 198, 78),
			   TextColor = Color.White
		   };
	   }
	   [Category("Round Button")]
	   [Description("The Style for the Button When it is in the Pushed State")]
	   public RoundButtonStyle PushedStyle
	   {
		   get { return pushedStyle; }
		   set
		   {
			   if (this.pushedStyle != value)
			   {
				   this.pushedStyle.Changed -= new EventHandler(OnPropertyChanged);
				   this.pushedStyle = value;
				   this.pushedStyle.Changed += new EventHandler(OnPropertyChanged);
				   this.Invalidate();
			   }
		   }
	   }
	   private bool ShouldSerializePushedStyle()
	   {
		   return (this.PushedStyle != CreateDefaultPushedStyle());
	   }

	   private void ResetPushedStyle()
	   {
		   this.PushedStyle = CreateDefaultPushedStyle();
	   }

	   /// <summary>
	   /// Sets the same colors as the toggled default, so pushed and toggled look alike until one
	   /// of them is changed.
	   /// </summary>
	   private static RoundButtonStyle CreateDefaultPushedStyle()
	   {
		   return new RoundButtonStyle()
		   {
			   OuterGradientStartColor = Color.FromArgb(255, 198, 78),
			   OuterGradientEndColor = Color.FromArgb(244, 121, 32),
			   InnerGradientStartColor = Color.FromArgb(244, 121, 32),
			   InnerGradientEndColor = Color.FromArgb(255, 198, 78)
		   };
	   }
	   [Category("Round Button")]
	   [Description("The Style for the Button When it is in the Disabled State")]
	   public RoundButtonStyle DisabledStyle
	   {
		   get { return disabledStyle; }
		   set
		   {
			   if (this.disabledStyle != value)
			   {
				   this.disabledStyle.Changed -= new EventHandler(OnPropertyChanged);
				   this.disabledStyle = value;
				   this.disabledStyle.Changed += new EventHandler(OnPropertyChanged);
				   this.Invalidate();
			   }
		   }
	   }
	   private bool ShouldSerializeDisabledStyle()
	   {
		   return (this.DisabledStyle != CreateDefaultDisabledStyle());
	   }

	   private void ResetDisabledStyle()
	   {
		   this.DisabledStyle = CreateDefaultDisabledStyle();
	   }

	   /// <summary>
	   /// Overrides only the border and text colors; the gradients keep RoundButtonStyle's
	   /// defaults.
	   /// </summary>
	   private static RoundButtonStyle CreateDefaultDisabledStyle()
	   {
		   return new RoundButtonStyle()
		   {
			   OuterBorderColor = Color.FromArgb(204, 204, 204),
			   TextColor = Color.FromArgb(186, 186, 186)
		   };
	   }
	   /// <summary>
	   /// Gap between the outer border and the inner gradient. OnPaint insets the inner rectangle
	   /// by this plus one on every side, and RecalculateSize adds twice it to both dimensions.
	   /// </summary>
	   private int spaceBetweenBorders = 2;
	   [Category("Round Button")]
       [Description("The Space (in Pixels) Between the Outer and Inner Borders")]
       [DefaultValue(2)]
       public int SpaceBetweenBorders
       {
           get { return spaceBetweenBorders; }
           set
           {
               if (this.spaceBetweenBorders != value)
               {
                   this.spaceBetweenBorders = value;
                   this.RecalculateSize();
                   this.Invalidate();
               }
           }
       }
       [Category("Round Button")]
       [Description("The Text on the Button")]
       public override string Text
       {
           get { return base.Text; }
           set
           {
               // Text width changes the measured size when AutoSize is on, so the size is
               // recalculated after the base property is updated.
               base.Text = value;
               this.RecalculateSize();
           }
       }
       [Category("Round Button")]
       [Description("The Alignment of the Text on the Button")]
       public override ContentAlignment TextAlign
       {
           get { return base.TextAlign; }
           set
           {
               // Read by GetStringAlignment each time the text is drawn.
               base.TextAlign = value;
           }
       }
       [Category("Round Button")]
       [Description("The Font of the Text on the Button")]
       public override Font Font
       {
           get { return base.Font; }
           set
           {
               base.Font = value;
               this.RecalculateSize();
           }
       }

       private bool antiAliased = true;
       [Category("Round Button")]
       [Description("Whether the Text is Anti-aliased or Not")]
       [DefaultValue(true)]
       public bool AntiAliased
       {
           get { return antiAliased; }
           set
           {
               if (this.antiAliased != value)
               {
                   this.antiAliased = value;
                   // The rendering hint changes the measured text width, so this also affects
                   // AutoSize results.
                   this.RecalculateSize();
                   this.Invalidate();
               }
           }
       }

       private bool wrapped = false;
       [Category("Round Button")]
       [Description("Whether the Text is Wrapped or Not")]
       [DefaultValue(false)]
       public bool Wrapped
       {
           get { return wrapped; }
           set
           {
               // Wrapping affects only DrawText's layout, and AutoSize ignores it, so no size
               // recalculation is needed.
               if (this.wrapped != value)
               {
                   this.wrapped = value;
                   this.Invalidate();
               }
           }
       }

       private bool useEllipsis = true;
       [Category("Round Button")]
       [Description("Whether to Use an Ellipsis if the Text is Longer than the Width of the Button")]
       [DefaultValue(true)]
       public bool UseEllipsis
       {
           get { return useEllipsis; }
           set
           {
               if (this.useEllipsis != value)
               {
                   this.useEllipsis = value;
                   this.Invalidate();
               }
           }
       }

       /// <summary>
       /// When true, RecalculateSize derives the size from the measured Text plus borders and
       /// padding instead of keeping the current size.
       /// </summary>
       private bool autoSize = false;
       [Category("Round Button")]
       [Description("Whether the Button is AutoSized based on AutoSizeText")]
       [DefaultValue(false)]
       public bool AutoSize
       {
           get { return this.autoSize; }
           set
           {
               if (this.autoSize != value)
               {
                   this.autoSize = value;
                   this.RecalculateSize();
                   this.Invalidate();
               }
           }
       }
	   /// <summary>
	   /// Extra pixels added to the auto-sized width only; ignored when AutoSize is false.
	   /// </summary>
	   private int m_autoSizeHorizontalPadding = 0;
	   [Category("Round Button")]
	   [Description("The Amount of Horizontal Padding when AutoSized")]
	   [DefaultValue(0)]
	   public int AutoSizeHorizontalPadding
	   {
		   get { return this.m_autoSizeHorizontalPadding; }
		   set
		   {
			   if (this.m_autoSizeHorizontalPadding != value)
			   {
				   this.m_autoSizeHorizontalPadding = value;
				   this.RecalculateSize();
				   this.Invalidate();
			   }
		   }
	   }
	   private int m_autoSizeVerticalPadding = 0;
	   [Category("Round Button")]
	   [Description("The Amount of Vertical Padding when AutoSized")]
	   [DefaultValue(0)]
	   public int AutoSizeVerticalPadding
	   {
		   get { return this.m_autoSizeVerticalPadding; }
		   set
		   {
			   if (this.m_autoSizeVerticalPadding != value)
			   {
				   this.m_autoSizeVerticalPadding = value;
				   this.RecalculateSize();
				   this.Invalidate();
			   }
		   }
	   }
	   /// <summary>
	   /// Lower bound applied by RecalculateSize; Size.Empty (0 by 0) imposes no limit.
	   /// </summary>
	   private Size minimumSize = Size.Empty;
	   [Category("Round Button")]
	   [Description("The Size the Round Button Can Not Get Any Smaller Than")]
	   public Size MinimumSize
	   {
		   get { return this.minimumSize; }
		   set
		   {
			   if (this.minimumSize != value)
			   {
				   // Rejects sizes narrower than tall, matching RecalculateSize's rule that width
				   // is never below height: 20 by 30 throws, 30 by 30 is accepted.
				   if (value.Width < value.Height)
				   {
					   throw new ArgumentException("The width can't be less than the height!");
				   }

				   this.minimumSize = value;
				   this.RecalculateSize();
				   this.Invalidate();
			   }
		   }
	   }
	   private bool ShouldSerializeMinimumSize()
	   {
		   return (this.MinimumSize != Size.Empty);
	   }

	   private void ResetMinimumSize()
	   {
		   this.MinimumSize = Size.Empty;
	   }
	   [Category("Round Button")]
	   [Description("The Cursor that Appears when the Mouse is Over the Button")]
	   public override Cursor Cursor
        {
            get { return base.Cursor; }
            set { base.Cursor = value; }
        }
	   /// <summary>
	   /// True between MouseEnter and MouseLeave; drives the hover styles.
	   /// </summary>
	   private bool containsMouse = false;
	   protected bool ContainsMouse
	   {
		   get { return containsMouse; }
	   }

	   private bool isLeftMouseButtonDown = false;
	   protected bool IsLeftMouseButtonDown
	   {
		   get { return isLeftMouseButtonDown; }
	   }

	   /// <summary>
	   /// Records whether the last mouse move landed inside the client area. IsPushed also requires
	   /// it, so a press held while the pointer is outside the client rectangle does not count as
	   /// pushed.
	   /// </summary>
	   private bool mouseInside = false;
	   private bool isSpaceKeyDown = false;
	   /// <summary>
	   /// Pushed means the left button is held with the pointer over the control, or Space is held
	   /// regardless of the mouse.
	   /// </summary>
	   protected bool IsPushed
	   {
		   get { return ((mouseInside && containsMouse && isLeftMouseButtonDown) || isSpaceKeyDown); }
	   }

	   /// <summary>
	   /// True between BeginInit and EndInit; OnSizeChanged then skips RecalculateSize.
	   /// </summary>
	   private bool intializing = false;

	   public RoundButton()
	   {
		   // UserPaint with Opaque and AllPaintingInWmPaint puts all drawing, background included,
		   // in OnPaint, and double buffering keeps that full repaint from flickering.
		   this.SetStyle(
			   ControlStyles.UserPaint |
			   ControlStyles.Opaque |
			   ControlStyles.AllPaintingInWmPaint |
			   ControlStyles.OptimizedDoubleBuffer,
			   true
		   );
		   // Repaints the whole control on every resize, since the rounded shape depends on the
		   // full size.
		   this.SetStyle(
			   ControlStyles.ResizeRedraw,
			   true
		   );
		   this.SetStyle(
			   ControlStyles.SupportsTransparentBackColor,
			   true
		   );
		   // With SupportsTransparentBackColor, a transparent back color lets the parent show
		   // through the corners outside the rounded path when OnPaintBackground runs.
		   this.BackColor = Color.Transparent;

		   // The initial style instances from the field initializers need the same subscription
		   // the setters add, so edits to them repaint the button.
		   this.NormalStyle.Changed += OnPropertyChanged;
		   this.ToggledStyle.Changed += OnPropertyChanged;
		   this.MouseOverStyle.Changed += OnPropertyChanged;
		   this.MouseOverToggledStyle.Changed += OnPropertyChanged;
		   this.PushedStyle.Changed += OnPropertyChanged;
		   this.DisabledStyle.Changed += OnPropertyChanged;
	   }

	   protected override void OnCreateControl()
	   {
		   // The clip region depends on the size, so it is built when the control is created and
		   // rebuilt in OnSizeChanged.
		   this.ResetRegion();
		   base.OnCreateControl();
	   }

	   protected override void OnPaint(PaintEventArgs e)
	   {
		   // Opaque suppresses automatic background painting, so the background is painted
		   // explicitly before anything else.
		   this.OnPaintBackground(e);
		   e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
		   RoundButtonStyle style = this.GetStyle();
		   // Shrinks width and height by one so a one-pixel pen on the path's right and bottom
		   // edges stays inside the client area.
		   Rectangle r = this.ClientRectangle;
		   r.Width -= 1;
		   r.Height -= 1;
		   using (GraphicsPath outerPath = GetBorderPath(r))
		   {
			   FillGradient(e.Graphics, r, outerPath, style.OuterGradientStartColor, style.OuterGradientEndColor, style.OuterGradientMode);
			   DrawBorder(e.Graphics, outerPath, style.OuterBorderColor, 1);
		   }
		   // Example, a 100 by 30 client with SpaceBetweenBorders 2: the outer rectangle is
		   // 0,0,99,29, and the inner one becomes 3,3,93,23.
		   r.X += 1 + SpaceBetweenBorders;
		   r.Y += 1 + SpaceBetweenBorders;
		   r.Width -= (1 + SpaceBetweenBorders) * 2;
		   r.Height -= (1 + SpaceBetweenBorders) * 2;
		   using (GraphicsPath innerPath = GetBorderPath(r))
		   {
			   FillGradient(e.Graphics, r, innerPath, style.InnerGradientStartColor, style.InnerGradientEndColor, style.InnerGradientMode);
		   }
		   // Keeps the text clear of the rounded ends by half the inner height on each side: a
		   // height of 23 gives 11, so the text box is 14,4 and 71 wide, still 23 high.
		   int spaceBetweenArcs = r.Height / 2;
		   r.X += spaceBetweenArcs;
		   r.Y += 1;
		   r.Width -= spaceBetweenArcs * 2;
		   DrawText(e.Graphics, r, style.TextColor);
	   }

	   protected override void OnSizeChanged(EventArgs e)
	   {
		   this.ResetRegion();
		   base.OnSizeChanged(e);
		   // While initializing, size changes are accepted as given. EndInit does not recalculate,
		   // so the rules apply again at the next resize or size-related change. RecalculateSize
		   // assigns Size, which comes back here, and that second pass computes the same size.
		   if (!intializing)
		   {
			   RecalculateSize();
		   }
	   }

	   protected override void OnMouseEnter(EventArgs e)
	   {
		   base.OnMouseEnter(e);
		   this.containsMouse = true;
		   this.Invalidate();
	   }

	   protected override void OnMouseLeave(EventArgs e)
	   {
		   base.OnMouseLeave(e);
		   this.containsMouse = false;
		   this.Invalidate();
	   }

	   protected override void OnMouseMove(MouseEventArgs e)
	   {
		   base.OnMouseMove(e);
		   this.mouseInside = this.ClientRectangle.Contains(e.X, e.Y);
	   }

	   protected override void OnMouseDown(MouseEventArgs e)
	   {
		   base.OnMouseDown(e);
		   // Only the left button affects the pushed state, but any press repaints.
		   if (e.Button == MouseButtons.Left)
		   {
			   this.isLeftMouseButtonDown = true;
		   }
		   this.Invalidate();
	   }

	   protected override void OnMouseUp(MouseEventArgs e)
	   {
		   base.OnMouseUp(e);
		   if (e.Button == MouseButtons.Left)
		   {
			   this.isLeftMouseButtonDown = false;
		   }
		   this.Invalidate();
	   }

	   protected override void OnKeyDown(KeyEventArgs e)
	   {
		   base.OnKeyDown(e);
		   // KeyData includes modifiers, so Shift+Space or Ctrl+Space does not set the flag.
		   if (e.KeyData == Keys.Space)
		   {
			   this.isSpaceKeyDown = true;
		   }
		   this.Invalidate();
	   }

	   protected override void OnKeyUp(KeyEventArgs e)
	   {
		   base.OnKeyUp(e);
		   if (e.KeyData == Keys.Space)
		   {
			   this.isSpaceKeyDown = false;
		   }
		   this.Invalidate();
	   }

	   protected override void OnGotFocus(EventArgs e)
	   {
		   base.OnGotFocus(e);
		   this.Invalidate();
	   }

	   protected override void OnLostFocus(EventArgs e)
	   {
		   base.OnLostFocus(e);
		   this.Invalidate();
	   }

	   protected override void OnClick(EventArgs e)
	   {
		   // Base OnClick raises Click first. Then Toggle flips the state, while Radio only turns
		   // it on, so clicking a toggled Radio leaves it toggled.
		   base.OnClick(e);
		   if (this.ButtonType == RoundButtonType.Toggle)
		   {
			   this.Toggled = !this.Toggled;
		   }
		   else if (this.ButtonType == RoundButtonType.Radio)
		   {
			   this.Toggled = true;
		   }
	   }

       /// <summary>
       /// Shared handler for every current style's Changed event.
       /// </summary>
       private void OnPropertyChanged(object sender, EventArgs e)
       {
           this.Invalidate();
       }

       /// <summary>
       /// Precedence is disabled, then pushed, then toggled (the hover variant if the mouse is over
       /// it), then hover, then normal. For example, a toggled button under a held left button uses
       /// PushedStyle, and a disabled toggled one uses DisabledStyle.
       /// </summary>
       private RoundButtonStyle GetStyle()
       {
           if (!this.Enabled)
           {
               return this.DisabledStyle;
           }

		   if (this.IsPushed)
		   {
			   return this.PushedStyle;
		   }

		   if (this.Toggled)
		   {
			   if (this.ContainsMouse)
			   {
				   return this.MouseOverToggledStyle;
			   }
			   return this.ToggledStyle;
		   }

		   if (this.ContainsMouse)
		   {
			   return this.MouseOverStyle;
		   }

		   return this.NormalStyle;
       }

		/// <summary>
		/// Strokes the path with a solid pen of the given color and width, disposing the pen
		/// afterward.
		/// </summary>
		private void DrawBorder(Graphics g, GraphicsPath borderPath, Color color, float width)
		{
			using (Pen border = new Pen(color, width))
			{
				g.DrawPath(border, borderPath);
			}
		}

		private void DrawBorder(Graphics g, GraphicsPath borderPath, Color color, float width, DashStyle dashStyle, float[] dashPattern)
		{
			using (Pen border = new Pen(color, width))
			{
				border.DashStyle = dashStyle;
				border.DashPattern = dashPattern;
				g.DrawPath(border, borderPath);
			}
		}

		private void FillGradient(Graphics g, Rectangle borderRectangle, GraphicsPath borderPath, Color startColor, Color endColor, LinearGradientMode gradientMode)
		{
			// Grows the brush rectangle one pixel up and left and one pixel in size, so the path's
			// edges on the rectangle's boundary fall inside the gradient. An inner rectangle of
			// 3,3,93,23 gives 2,2,94,24.
			Rectangle gradientRectangle = new Rectangle(borderRectangle.X - 1, borderRectangle.Y - 1, borderRectangle.Width + 1, borderRectangle.Height + 1);
			// LinearGradientBrush throws on a zero-width or zero-height rectangle, which a tiny
			// control or a large border gap can produce.
			if (gradientRectangle.Width <= 0 || gradientRectangle.Height <= 0)
			{
				return;
			}
			using (LinearGradientBrush gradient = new LinearGradientBrush(gradientRectangle, startColor, endColor, gradientMode))
			{
				g.FillPath(gradient, borderPath);
			}
		}

		private void DrawText(Graphics g, Rectangle r, Color textColor)
		{
			// Nothing is drawn when the text area has collapsed, for example on a control shorter
			// than its borders and gap.
			if (r.Width <= 0 || r.Height <= 0)
			{
				return;
			}
			StringFormat stringFormat;
			// AutoSize forces a single line because RecalculateSize measured the text unwrapped.
			// Otherwise Wrapped allows wrapping, and when it is off UseEllipsis trims overlong
			// text with an ellipsis.
			if (this.AutoSize)
			{
				stringFormat = new StringFormat(StringFormatFlags.NoWrap);
			}
			else
			{
				if (this.Wrapped)
				{
					stringFormat = new StringFormat();
				}
				else
				{
					stringFormat = new StringFormat(StringFormatFlags.NoWrap);
					if (this.UseEllipsis)
					{
						stringFormat.Trimming = StringTrimming.EllipsisCharacter;
					}
				}
			}
			// Disposes the StringFormat whichever branch created it.
			using (stringFormat)
			{
				using (Brush textBrush = new SolidBrush(textColor))
				{
					stringFormat.Alignment = this.GetStringAlignment(Orientation.Horizontal);
					stringFormat.LineAlignment = this.GetStringAlignment(Orientation.Vertical);
					// An ampersand in Text marks the next character as a mnemonic, drawn
					// underlined instead of printing the ampersand.
					stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
					// The hint is saved and restored because the Graphics belongs to the paint
					// event.
					System.Drawing.Text.TextRenderingHint tempTextRenderingHint = g.TextRenderingHint;
					g.TextRenderingHint = (this.AntiAliased ? System.Drawing.Text.TextRenderingHint.AntiAliasGridFit : System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit);
					g.DrawString(this.Text, this.Font, textBrush, r, stringFormat);
					g.TextRenderingHint = tempTextRenderingHint;
				}
			}
		}
		private GraphicsPath GetBorderPath(Rectangle borderRectangle)
		{
			// Each arc's bounding box is 5 by 5, so the corners curve over 5 pixels. AddArc joins
			// successive arcs with straight lines, clockwise from top-left, forming the top, right
			// and bottom edges, and CloseFigure adds the left edge.
			int arcRadius = 5;
			GraphicsPath path = new GraphicsPath();
			path.StartFigure();
			if (arcRadius > 0)
			{
				Rectangle arcRectangle = new Rectangle(borderRectangle.Left, borderRectangle.Top, arcRadius, arcRadius);
				path.AddArc(arcRectangle, 180, 90);
				arcRectangle = new Rectangle(borderRectangle.Right - arcRadius, borderRectangle.Top, arcRadius, arcRadius);
				path.AddArc(arcRectangle, 270, 90);
				arcRectangle = new Rectangle(borderRectangle.Right - arcRadius, borderRectangle.Bottom - arcRadius, arcRadius, arcRadius);
				path.AddArc(arcRectangle, 0, 90);
				arcRectangle = new Rectangle(borderRectangle.Left, borderRectangle.Bottom - arcRadius, arcRadius, arcRadius);
				path.AddArc(arcRectangle, 90, 90);
			}
			path.CloseFigure();
			return path;
		}

		private GraphicsPath GetRegionPath()
		{
			Rectangle borderRectangle = this.ClientRectangle;
			// The region rectangle starts at -1,-1 and is one pixel larger: a 100 by 30 control
			// gives -1..100 by -1..30. That covers the painted path at 0..99 by 0..29 with a pixel
			// to spare around it.
			borderRectangle.X = -1;
			borderRectangle.Y = -1;
			borderRectangle.Width += 1;
			borderRectangle.Height += 1;
			int arcRadius = 5;
			GraphicsPath path = new GraphicsPath();
			path.StartFigure();
			Rectangle arcRectangle = new Rectangle(borderRectangle.Left, borderRectangle.Top, arcRadius, arcRadius);
			path.AddArc(arcRectangle, 180, 90);
			arcRectangle = new Rectangle(borderRectangle.Right - arcRadius, borderRectangle.Top, arcRadius, arcRadius);
			path.AddArc(arcRectangle, 270, 90);
			arcRectangle = new Rectangle(borderRectangle.Right - arcRadius, borderRectangle.Bottom - arcRadius, arcRadius, arcRadius);
			path.AddArc(arcRectangle, 0, 90);
			arcRectangle = new Rectangle(borderRectangle.Left, borderRectangle.Bottom - arcRadius, arcRadius, arcRadius);
			path.AddArc(arcRectangle, 90, 90);
			path.CloseFigure();
			return path;
		}
		/// <summary>
		/// Maps the nine ContentAlignment values to StringAlignment along one axis: Left or Top
		/// gives Near, Center or Middle gives Center, Right or Bottom gives Far. Center is the
		/// fallback.
		/// </summary>
		private StringAlignment GetStringAlignment(Orientation orientation)
		{
			StringAlignment alignment = StringAlignment.Center;
			if (orientation == Orientation.Horizontal)
			{
				switch (this.TextAlign)
				{
					case ContentAlignment.TopLeft:
					case ContentAlignment.MiddleLeft:
					case ContentAlignment.BottomLeft:
						alignment = StringAlignment.Near;
						break;
					case ContentAlignment.TopCenter:
					case ContentAlignment.MiddleCenter:
					case ContentAlignment.BottomCenter:
						alignment = StringAlignment.Center;
						break;
					case ContentAlignment.TopRight:
					case ContentAlignment.MiddleRight:
					case ContentAlignment.BottomRight:
						alignment = StringAlignment.Far;
						break;
				}
			}
			else
			{
				switch (this.TextAlign)
				{
					case ContentAlignment.TopLeft:
					case ContentAlignment.TopCenter:
					case ContentAlignment.TopRight:
						alignment = StringAlignment.Near;
						break;
					case ContentAlignment.MiddleLeft:
					case ContentAlignment.MiddleCenter:
					case ContentAlignment.MiddleRight:
						alignment = StringAlignment.Center;
						break;
					case ContentAlignment.BottomLeft:
					case ContentAlignment.BottomCenter:
					case ContentAlignment.BottomRight:
						alignment = StringAlignment.Far;
						break;
				}
			}

			return alignment;
		}

		private void RecalculateSize()
		{
			// Example: text measured at 40 by 15 with SpaceBetweenBorders 2 and no padding gives
			// 40+5+4+0+15 = 64 wide and 15+5+4 = 24 high.
			SizeF size = SizeF.Empty;
			if (this.AutoSize)
			{
				// CreateGraphics creates the window handle if it does not exist yet.
				using (Graphics g = this.CreateGraphics())
				{
					g.TextRenderingHint = (this.AntiAliased ? System.Drawing.Text.TextRenderingHint.AntiAliasGridFit : System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit);
					size = g.MeasureString(this.Text, this.Font);
				}
				// The text height is added to the width as room for the rounded ends, matching
				// OnPaint's inset of half the inner height on each side.
				size.Width += 5 + (this.SpaceBetweenBorders * 2) + this.AutoSizeHorizontalPadding + size.Height;
				size.Height += 5 + (this.SpaceBetweenBorders * 2) + this.AutoSizeVerticalPadding;
			}
			else
			{
				// Without AutoSize the current size is kept and only clamped.
				size = this.Size;
			}
			if (size.Width < this.MinimumSize.Width)
			{
				size.Width = this.MinimumSize.Width;
			}
			if (size.Height < this.MinimumSize.Height)
			{
				size.Height = this.MinimumSize.Height;
			}
			// Never narrower than tall: 20 by 24 becomes 24 by 24.
			if (size.Width < size.Height)
			{
				size.Width = size.Height;
			}
			// ToSize truncates fractional pixels; assigning Size re-enters OnSizeChanged.
			this.Size = size.ToSize();
		}

		/// <summary>
		/// Walks only the direct parent's controls, so Radio buttons in other containers are
		/// unaffected. Each sibling that was on raises its own ToggledChanged as it turns off.
		/// </summary>
		private void ClearToggledForSiblingRoundButtons()
		{
			if (this.Parent != null)
			{
				foreach (Control c in this.Parent.Controls)
				{
					RoundButton r = c as RoundButton;
					if (r != null)
					{
						if (r != this && r.ButtonType == RoundButtonType.Radio)
						{
							r.Toggled = false;
						}
					}
				}
			}
		}
		private void ResetRegion()
        {
            // The previous Region is disposed before the new one replaces it, and the path is
            // disposed once the Region has been built from it.
            using (GraphicsPath path = this.GetRegionPath())
            {
                Region region = new Region(path);

                if (this.Region != null)
                {
                    this.Region.Dispose();
                }

                this.Region = region;
            }
        }

		/// <summary>
		/// Detaches from the current style objects so their Changed events no longer reach this
		/// disposed control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.NormalStyle.Changed -= OnPropertyChanged;
				this.ToggledStyle.Changed -= OnPropertyChanged;
				this.MouseOverStyle.Changed -= OnPropertyChanged;
				this.MouseOverToggledStyle.Changed -= OnPropertyChanged;
				this.PushedStyle.Changed -= OnPropertyChanged;
				this.DisabledStyle.Changed -= OnPropertyChanged;
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Part of ISupportInitialize; designer-generated code brackets property setup between
        /// BeginInit and EndInit.
        /// </summary>
        public void BeginInit()
        {
            this.intializing = true;
        }

		public void EndInit()
		{
			this.intializing = false;
		}
   }
}
