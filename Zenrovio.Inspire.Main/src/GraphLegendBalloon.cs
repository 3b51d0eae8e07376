/*
 * Shows a topmost balloon with a graph legend for a set of curves and regions, under a title bar
 * that can include a close button. Show stores the curves and regions and measures the legend with
 * this window's Graphics. It then sizes the client area to fit the legend and title bar and shows
 * the balloon against an anchor control. OnPaint later uses the same stored curves and regions to
 * paint the background, the borders and the legend. Activation and deactivation swap the border
 * colors, and mouse handlers on the title bar and its label let the user drag the window.
 */
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
     using System;
     using System.Drawing;
     using System.Drawing.Drawing2D;
     using System.Windows.Forms;
     using Zenrovio.Graphing.GraphControl;
     using PointF = System.Drawing.PointF;
     using Zenrovio.Shared.Controls.BalloonWindow;
     using Zenrovio.Shared.Controls.Widgets;
     using InspireStringEnums;


     public class GraphLegendBalloon : BalloonWindow
     {
          #region Data Members

          private new const int LegendLeftPadding  = 5;
          private new const int LegendRightPadding = 10;
          private new const int LegendTitleBarHeight = 28;

          private System.ComponentModel.Container components;
          private Curves _Curves;
          private Regions _Regions;
          private DoubleBufferedTableLayoutPanel m_controlTitlePanel;
          /// <summary>
          /// Set once in the constructor. Show uses its width as the smallest client width, and its
          /// height both as the smallest legend height and as the title bar height added on top.
          /// </summary>
          private Size m_minimumTitleBarSize;
          private new bool m_includeControlBar;
          private Legend _Legend = null;
          private bool m_mouseMoveEnabled;
          /// <summary>
          /// Offset from the window's top-left corner to the cursor, in screen coordinates, taken
          /// when a drag starts. Moving keeps this offset fixed, so the grab point stays under the
          /// cursor.
          /// </summary>
          private Point m_distanceFormMouse;

          #endregion

          #region Methods

          public GraphLegendBalloon() : this(true)
          {
          }


          /// <summary>
          /// Orders items by legend sort order first. Items with equal sort order fall back to
          /// their object index, so they keep their original index order.
          /// </summary>
          private struct LegendSortItem : IComparable
          {
               public int _legendSortOrder;
               public int _objectIndex;

               public LegendSortItem(int legendSortOrder, int objectIndex)
               {
                    _legendSortOrder = legendSortOrder;
                    _objectIndex     = objectIndex;
               }


               public int CompareTo(object obj)
               {
                    var returnValue = 0;
                    // The unboxing cast throws InvalidCastException for any other type and
                    // NullReferenceException for null.
                    var lobj = (LegendSortItem)obj;
                    if (_legendSortOrder > lobj._legendSortOrder)
                    {
                         returnValue = 1;
                    }
                    else if (_legendSortOrder < lobj._legendSortOrder)
                    {
                         returnValue = -1;
                    }
                    else // if sortOrders are equal use index
                    {
                         // The sign of the index difference decides the order. For example, (2, 5)
                         // compared with (2, 3) returns 2, so the first item sorts after the
                         // second.
                         returnValue = _objectIndex - lobj._objectIndex;
                    }

                    return returnValue;
               }
          }


          protected override CreateParams CreateParams
          {
               get
               {
                    CreateParams cp = base.CreateParams;
                    cp.ExStyle |= 0x08; // Topmost
                    return cp;
               }
          }


          /// <summary>
          /// Starts with the inactive color. The Activated and Deactivate handlers switch it
          /// between the active and inactive shades.
          /// </summary>
          private Color _InnerBorderColor = ColorTheme.GetColor(ThemeColor.ControlDarkDark);
          public GraphLegendBalloon(bool includeControlBar)
          {
               this.m_includeControlBar = includeControlBar;
               // Runs first so that base balloon settings such as AnchorMargin, which Show uses,
               // are set before the title bar is built.
               InitializeComponent();

               this.m_controlTitlePanel = new DoubleBufferedTableLayoutPanel();
               this.m_controlTitlePanel.ColumnCount = 2;
               // The first column sizes to the title text and the second takes the remaining
               // width, which gives the right-anchored close button the rest of the bar.
               this.m_controlTitlePanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
               this.m_controlTitlePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
               this.m_controlTitlePanel.Padding     = new Padding(8, 2, 6, 0);
               this.m_controlTitlePanel.Margin      = new Padding(0);
               this.m_controlTitlePanel.Height      = LegendTitleBarHeight;
               this.m_controlTitlePanel.Dock        = DockStyle.Top;
               this.m_controlTitlePanel.BackColor   = Color.Transparent;

               AntiAliasLabel titleLabel = new AntiAliasLabel();
               titleLabel.BackColor   = Color.Transparent;
               // Without a control bar the title uses the smaller control font.
               titleLabel.Font        = m_includeControlBar ? FontTheme.GetFont(ThemeFont.Standard) : FontTheme.GetFont(ThemeFont.ControlSmall);
               titleLabel.ForeColor   = ColorTheme.GetColor(ThemeColor.ControlText);
               titleLabel.Name        = "TitleLabel";
               titleLabel.TabIndex    = 0;
               titleLabel.Text        = UITranslator.GetString(InspireStringKeys.LEGEND_TITLE); //"Legend";
               titleLabel.AutoSize    = true;
               titleLabel.TextAlign   = ContentAlignment.MiddleLeft;
               titleLabel.Anchor      = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom;
               this.m_controlTitlePanel.Controls.Add(titleLabel);

               if (this.m_includeControlBar)
               {
                    GraphicButton btnClose = new GraphicButton();
                    ThemeManager.Instance.ApplyTheme(btnClose, Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme.Divider);
                    btnClose.BackColor = Color.Transparent;
                    btnClose.Name      = "CloseButton";
                    btnClose.TabStop   = false;
                    btnClose.Click    += new EventHandler(btnClose_Click);
                    btnClose.Anchor    = AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
                    this.m_controlTitlePanel.Controls.Add(btnClose);

                    // Minimum width is the auto-sized label width plus the button width plus the 8
                    // and 6 pixels of horizontal padding. The minimum height is the 28-pixel bar
                    // height.
                    this.m_minimumTitleBarSize = new System.Drawing.Size((titleLabel.Width + btnClose.Width + this.m_controlTitlePanel.Padding.Left + this.m_controlTitlePanel.Padding.Right), this.m_controlTitlePanel.Height);
               }
               else
               {
                    this.m_minimumTitleBarSize = new System.Drawing.Size((titleLabel.Width + this.m_controlTitlePanel.Padding.Left + this.m_controlTitlePanel.Padding.Right), this.m_controlTitlePanel.Height);
               }

               this.Controls.Add(this.m_controlTitlePanel);

               // gray border
               this.BorderColor = ColorTheme.GetColor(ThemeColor.ControlDark);
               // inner border color
               _InnerBorderColor = ColorTheme.GetColor(ThemeColor.ControlDarkDark);

               this.Activated  += new EventHandler(LegendBalloon_Activated);
               this.Deactivate += new EventHandler(LegendBalloon_Deactivate);

               // The handlers are attached to both the panel and the label, so a drag can start on
               // either.
               this.m_controlTitlePanel.MouseDown += new MouseEventHandler(this.TitleBar_MouseDown);
               this.m_controlTitlePanel.MouseUp   += new MouseEventHandler(this.TitleBar_MouseUp);
               this.m_controlTitlePanel.MouseMove += new MouseEventHandler(this.TitleBar_MouseMove);

               titleLabel.MouseDown += new MouseEventHandler(this.TitleBar_MouseDown);
               titleLabel.MouseUp   += new MouseEventHandler(this.TitleBar_MouseUp);
               titleLabel.MouseMove += new MouseEventHandler(this.TitleBar_MouseMove);

               _Legend = new Legend(FontTheme.GetFont(ThemeFont.ControlSmaller),
                                    ColorTheme.GetColor(ThemeColor.ControlText),
                                    true,
                                    new Border(new LineStyle(), false),
                                    SystemColors.ControlLightLight,
                                    false,
                                    25,
                                    new Margins(LegendLeftPadding, LegendLeftPadding, LegendLeftPadding, LegendLeftPadding),
                                    LegendLeftPadding,
                                    LegendLeftPadding,
                                    LegendPosition.Right,
                                    LegendAlignment.Left,
                                    false);
          }

          /// <summary>
          /// Must be called before the balloon paints a legend, because OnPaint draws from the
          /// curves and regions stored here.
          /// </summary>
          public void Show(Control anchorToControl, Curves curves, Regions regions)
          {
               _Curves  = curves;
               _Regions = regions;

               this.SuspendLayout();
               ResetLayout();

               // Takes the window's current colors each time Show runs, so the legend matches the
               // balloon.
               _Legend.FillColor   = this.BackColor;
               _Legend.Color       = this.ForeColor;
               _Legend.VerticalPadding = 8;
               _Legend.Margins.Bottom = LegendRightPadding;

               SizeF legendSize;
               using (var g = CreateGraphics())
               {
                    // Measured with this window's Graphics so the font metrics match those used
                    // later in OnPaint.
                    legendSize = _Legend.CalculateSize(g, _Curves, _Regions);
               }

               legendSize.Width += (LegendLeftPadding + LegendRightPadding);
               // Example: a 120×80 legend becomes 135 wide (120 + 5 + 10). Width is max(135,
               // minimum title width). Height is max(80, 28) + 28 + AnchorMargin 30 = 138, which
               // leaves room for the title bar and the anchor.
               this.ClientSize = new Size(Math.Max((int)legendSize.Width, this.m_minimumTitleBarSize.Width),
                                          Math.Max((int)legendSize.Height, this.m_minimumTitleBarSize.Height) + this.m_minimumTitleBarSize.Height + AnchorMargin);
               GetPath(true);

               this.ResumeLayout();

               base.Show(anchorToControl);

               // Account for the space needed for the anchor.
               var modifier = (this.AnchorPoint.Y == this.Location.Y) ? this.AnchorMargin : 0;
               this.m_controlTitlePanel.Height = LegendTitleBarHeight + modifier;
               this.m_controlTitlePanel.Padding = new Padding(0, modifier + 2, 0, 0);
          }


          protected override void OnPaint(PaintEventArgs e)
          {
               base.OnPaint(e);

               // Skips painting at zero size, where building a gradient brush over an empty
               // rectangle would throw.
               if (Width > 0 && Height > 0)
               {
                    // Works on a copy, so the Dispose at the end of this method leaves the base
                    // class's path intact.
                    GraphicsPath borderPath = (GraphicsPath)GetPath().Clone();

                    RectangleF borderPathBounds = borderPath.GetBounds();
                    Rectangle clientRect        = this.ClientRectangle;

                    // Include the border radius to fill the control bar.
                    if (this.m_includeControlBar)
                    {
                         using (Brush controlBarBrush = new SolidBrush(_InnerBorderColor))
                         {
                              e.Graphics.FillRectangle(controlBarBrush, 0, 0, this.ClientSize.Width, this.m_controlTitlePanel.Height);
                         }
                              
                         // Create a gradient background drawn below the control bar.
                         clientRect = new Rectangle(0, this.m_controlTitlePanel.Height, this.ClientSize.Width, this.ClientSize.Height - m_controlTitlePanel.Height);
                    }

                    // Without a control bar, the gradient fills the whole client rectangle.
                    using (LinearGradientBrush backBrush = new LinearGradientBrush(clientRect, ColorTheme.GetColor(ThemeColor.MenuItemButtonSelect), ColorTheme.GetColor(ThemeColor.MenuItemButtonPressed), LinearGradientMode.Vertical))
                    {
                         e.Graphics.FillRectangle(backBrush, clientRect);
                    }

                    using (Pen borderPen = new Pen(this.BorderColor, 3))
                    {
                         e.Graphics.DrawPath(borderPen, borderPath);
                    }

                    if (this.m_includeControlBar)
                    {
                         // Nudge the transform area of the inner border so it will draw evenly inside the outer border.
                         e.Graphics.ScaleTransform(((borderPathBounds.Width - 4) / borderPathBounds.Width), ((borderPathBounds.Height - 4) / borderPathBounds.Height), MatrixOrder.Append);
                         e.Graphics.TranslateTransform((borderPathBounds.X + 2), (borderPathBounds.Y + 2));

                         // Draw a border around the area of the window that does not include the control bar.
                         using (Pen innerBorderPen = new Pen(_InnerBorderColor, 2))
                         {
                              e.Graphics.DrawPath(innerBorderPen, borderPath);
                         }
                    }

                    // The legend area starts 5 pixels from the left, just under the title bar. It
                    // is 15 pixels narrower than the client area, matching the 5 + 10 padding
                    // added to the measured width in Show.
                    _Legend.Draw(e.Graphics, new RectangleF(new PointF(LegendLeftPadding, m_controlTitlePanel.Bottom), new SizeF((this.ClientSize.Width - 15), (this.ClientSize.Height - m_controlTitlePanel.Bottom))), _Curves, _Regions);
                    borderPath.Dispose();
               }
          }

          private void btnClose_Click(object sender, EventArgs e)
          {
               // Hides the window without disposing it, so a later Show call can reuse the same
               // instance.
               Hide();
          }

          private void LegendBalloon_Activated(object sender, EventArgs e)
          {
               // While active, the inner border turns blue and the outer border turns slate gray.
               // Deactivate restores the gray theme shades.
               _InnerBorderColor = ColorTheme.GetColor(ThemeColor.TabActiveBlue);
               this.BorderColor = Color.SlateGray;
          }

          private void LegendBalloon_Deactivate(object sender, EventArgs e)
          {
               _InnerBorderColor = ColorTheme.GetColor(ThemeColor.ControlDarkDark);
               this.BorderColor = ColorTheme.GetColor(ThemeColor.ControlDark);
          }


          private void TitleBar_MouseDown(object sender, MouseEventArgs e)
          {
               if (e.Button == MouseButtons.Left)
               {
                    // Drag starts only with the left button. The cursor-to-window offset is
                    // captured from screen coordinates.
                    m_mouseMoveEnabled = true;
                    m_distanceFormMouse = new Point(MousePosition.X - this.Location.X, MousePosition.Y - this.Location.Y);
               }
          }

          private void TitleBar_MouseUp(object sender, MouseEventArgs e)
          {
               if (e.Button == MouseButtons.Left)
               {
                    // Releasing the left button ends the drag, so later moves no longer reposition
                    // the window.
                    m_mouseMoveEnabled = false;
               }
          }

          private void TitleBar_MouseMove(object sender, MouseEventArgs e)
          {
               if (m_mouseMoveEnabled && e.Button == MouseButtons.Left)
               {
                    // Example: with the window at (100,50) and the cursor at (130,60), the offset
                    // is (30,10). When the cursor moves to (200,90), the window moves to (170,80).
                    this.Location = new Point(MousePosition.X - m_distanceFormMouse.X, MousePosition.Y - m_distanceFormMouse.Y);
               }
          }

          #endregion

          #region Dispose Method
          protected override void Dispose(bool disposing)
          {
               // Disposes the designer container only during explicit disposal, then lets the base
               // balloon release its own resources.
               if (disposing && (components != null))
               {
                    components.Dispose();
               }

               base.Dispose(disposing);
          }
          #endregion
               
          #region Windows Form Designer generated code
          private void InitializeComponent()
          {
               this.AnchorMargin = 30;
               this.AnchorOffset = 35;
               this.AnchorOffsetBase = 0;
               this.AnchorInCenterOfMargin = true;
               this.AllowObscure = false;
               this.AnchorQuadrant = Zenrovio.Shared.Controls.BalloonWindow.AnchorQuadrant.NE;
               this.AnchorQuadrantBase = AnchorQuadrant.NW;
               this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
               this.ForeColor = ColorTheme.GetColor(ThemeColor.ControlText);
               this.ClientSize = new System.Drawing.Size(300, 240);
               this.CloseBox = false;
               this.ControlBox = false;
               this.CornerRadius = 12;
               this.Enabled = true;
               this.Location = new System.Drawing.Point(0, 0);
               this.MaximizeBox = false;
               this.MinimizeBox = false;
               this.MoveWithTarget = false;
               this.Name = "GraphLegendBalloon";
               this.Opacity = 1;
               this.Shadow = false;
               this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
               this.ActivateOnShow = false;
          }

          #endregion
     }
}
