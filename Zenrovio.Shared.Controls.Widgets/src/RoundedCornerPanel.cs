/*
 * Draws a Windows Forms panel as a rounded outline with optional fill, gradient, background image,
 * centered text, header band, footer band and border. Every property setter stores its value and
 * calls Invalidate; setters that change geometry also call ResetRegion. OnPaint works out one
 * outline rectangle from the client size minus the margins and builds one rounded path from it. It
 * then draws in a fixed order: fill, background image, centered text, header, footer, border.
 * Header and footer heights are measured once per paint and passed on, so the image and the
 * centered text use only the band between them. When ClipToBorder is on, ResetRegion sets the
 * control's Region to a slightly larger copy of the same rounded shape; OnCreateControl and
 * OnSizeChanged call it too.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
    /// <summary>
    /// RoundedCornerPanel is a Panel-derived class that draws a flexible rounded-corner outline with
    /// numerous properties to control shape, colors, margins, border, fill colors and gradients, header 
    /// area, and footer area.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(Zenrovio.Shared.Controls.Widgets.RoundedCornerPanelConverter))]
    public class RoundedCornerPanel : Panel
    {
        #region Private Data

        #region Border
        private bool showBorder =       true;
        private Color borderColor =     Color.Black;
        /// <summary>
        /// Pen width for the outer border. GetRegionRectangle halves and truncates it to grow the
        /// clip region, so fractional widths only partly count there.
        /// </summary>
        private float borderWidth =     1.0F;
        #endregion

        #region Fill
        private bool filled =           false;
        private Color fillColor =       Color.White;
        /// <summary>
        /// Color.Empty is the switch between the two fill styles: while it holds, FillPanel paints
        /// solid FillColor, and any other value makes FillPanel paint a linear gradient from
        /// FillColor to this color.
        /// </summary>
        private Color fillGradientEndColor = Color.Empty;
        private LinearGradientMode fillGradientMode = LinearGradientMode.Vertical;
        private string fillText =       "";
        /// <summary>
        /// Each default font is a fresh instance. The ShouldSerialize methods compare with another
        /// fresh instance by value, so the defaults are recognised even though they are never the
        /// same object.
        /// </summary>
        private Font fillTextFont =     CreateDefaultFillTextFont();
        private Color fillTextColor =   Color.Black;
        /// <summary>
        /// Stretched into the band between header and footer and clipped to the rounded path; null
        /// means no image is drawn.
        /// </summary>
        private Image panelBackgroundImage = null;
        #endregion

        #region Shape
        /// <summary>
        /// Flag set tested bitwise once per corner by the AddXxxToPath helpers; a corner whose flag
        /// is clear is drawn square.
        /// </summary>
        private RoundedCornerLocations roundedCornerLocations = RoundedCornerLocations.All;
        /// <summary>
        /// Corner radius in pixels; each arc is drawn inside a square twice this size, so the
        /// default 7 gives a 14 by 14 pixel box per corner.
        /// </summary>
        private int arcSize =           7;
        /// <summary>
        /// Besides smoothing mode, this decides whether GetRegionRectangle trims a pixel for even
        /// border widths, so changing it rebuilds the region.
        /// </summary>
        private bool antiAlias =        true;
        #endregion

        #region Margins
        /// <summary>
        /// The four margins inset the outline rectangle from the client area, leaving undrawn space
        /// that shows the parent through the transparent back color.
        /// </summary>
        private int leftMargin =        0;
        private int topMargin =         0;
        private int rightMargin =       0;
        private int bottomMargin =      0;
        #endregion

        #region Other Properties
        private bool antiAliasText =    true;
        /// <summary>
        /// Only affects the window Region built in ResetRegion; OnPaint never reads it.
        /// </summary>
        private bool clipToBorder =     false;
        #endregion

        #region Header
        private bool showHeader =           false;
        private Color headerForeColor =     Color.Black;
        private Color headerBackColor =     Color.White;
        private string headerText =         "";
        private Font headerFont =           CreateDefaultHeaderFont();
        private Image headerIcon =          null;
        /// <summary>
        /// Added after the icon width when placing the text, and added even when no icon is set.
        /// </summary>
        private int headerHorizontalPadding = 0;
        /// <summary>
        /// Added once to the measured band height rather than to each side; text is vertically
        /// centered in the band, so the extra space falls half above and half below it.
        /// </summary>
        private int headerVerticalPadding = 0;
        private int headerIndentation =     0;
        private bool showHeaderBorder =     false;
        private Color headerBorderColor =   Color.Black;        
        /// <summary>
        /// Integer, unlike the float borderWidth, and turned into a float pen width when the header
        /// border is drawn.
        /// </summary>
        private int headerBorderWidth =     1;
        #endregion

        #region Footer
        private bool showFooter =           false;
        private Color footerForeColor =     Color.Black;
        private Color footerBackColor =     Color.White;
        private string footerText =         "";
        private Font footerFont =           CreateDefaultFooterFont();
        private Image footerIcon =          null;
        private int footerHorizontalPadding = 0;
        private int footerVerticalPadding = 0;
        private int footerIndentation =     0;
        private bool showFooterBorder =     false;
        private Color footerBorderColor =   Color.Black;
        private int footerBorderWidth =     1;
        #endregion

        /// <summary>
        /// Created on first use by the StringFormat property and shared by every text measurement
        /// and draw.
        /// </summary>
        private StringFormat stringFormat;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new RoundedCornerPanel.
        /// </summary>
        public RoundedCornerPanel()
            : base()
        {
            // The paint draws several overlapping layers, so double buffering keeps the
            // intermediate states from flickering on screen.
            DoubleBuffered = true;
            // This style must be enabled before a transparent BackColor is assigned; without it
            // Windows Forms rejects Color.Transparent with an exception.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // A transparent back color lets the parent show through the corners cut off by the
            // rounded outline and through the margins.
            BackColor = Color.Transparent;
        }
        #endregion

        #region Overridden Properties

        #region Border Properties

        /// <summary>
        /// Whether to Show the Border or Not
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("Whether to Show the Border or Not")]
        [System.ComponentModel.DefaultValue(true)]
        public bool ShowBorder
        {
            get
            {
                return showBorder;
            }

            set
            {
                // Every setter in this class follows the same pattern: assigning the current value
                // again does nothing, so no repaint or region rebuild is triggered.
                if (showBorder != value)
                {
                    showBorder = value;
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// The Color of the Border
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Color of the Border")]
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }

            set
            {
                if (borderColor != value)
                {
                    borderColor = value;
                    this.Invalidate();
                }
            }

        }

        /// <summary>
        /// The Windows Forms designer finds ShouldSerializeXxx and ResetXxx methods by name. They
        /// decide whether the property is written into generated code and what Reset restores; they
        /// are used here for properties whose defaults cannot be expressed by a DefaultValue
        /// attribute.
        /// </summary>
        private bool ShouldSerializeBorderColor()
        {
            return (BorderColor != Color.Black);
        }

        private void ResetBorderColor()
        {
            BorderColor = Color.Black;
        }

        /// <summary>
        /// The Width of the Border
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Width of the Border")]
        [System.ComponentModel.DefaultValue(1.0F)]
        public float BorderWidth
        {
            get
            {
                return borderWidth;
            }

            set
            {
                if (borderWidth != value)
                {
                    borderWidth = value;
                    // The clip region is enlarged by half the border width, so a width change has
                    // to rebuild it as well as repaint.
                    this.ResetRegion();
                    this.Invalidate();
                }
            }

        }
        #endregion

        #region Fill Properties

        /// <summary>
        /// Whether to Fill the Interior
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("Whether to Fill the Interior")]
        [System.ComponentModel.DefaultValue(false)]
        public bool Filled
        {
            get
            {
                return filled;
            }

            set
            {
                if (filled != value)
                {
                    filled = value;
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// The Interior Fill Color
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Interior Fill Color")]
        public Color FillColor
        {
            get
            {
                return fillColor;
            }

            set
            {
                if (fillColor != value)
                {
                    fillColor = value;
                    this.Invalidate();
                }
            }
        }

        private bool ShouldSerializeFillColor()
        {
            return (FillColor != Color.White);
        }

        private void ResetFillColor()
        {
            FillColor = Color.White;
        }

        /// <summary>
        /// The End Color for the Gradient Fill
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The End Color for the Gradient Fill")]
        public Color FillGradientEndColor
        {
            get
            {
                return fillGradientEndColor;
            }

            set
            {
                if (fillGradientEndColor != value)
                {
                    fillGradientEndColor = value;
                    this.Invalidate();
                }
            }

        }

        private bool ShouldSerializeFillGradientEndColor()
        {
            // Keeping Color.Empty unserialized means a designer-built panel keeps the solid fill
            // unless a gradient end color was chosen.
            return (FillGradientEndColor != Color.Empty);
        }

        private void ResetFillGradientEndColor()
        {
            FillGradientEndColor = Color.Empty;
        }

        /// <summary>
        /// The Linear Gradient Mode for the Gradient Fill
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Linear Gradient Mode for the Gradient Fill")]
        [System.ComponentModel.DefaultValue(LinearGradientMode.Vertical)]
        public LinearGradientMode FillGradientMode
        {
            get
            {
                return fillGradientMode;
            }

            set
            {
                if (fillGradientMode != value)
                {
                    fillGradientMode = value;
                    this.Invalidate();
                }
            }

        }		

        /// <summary>
        /// The Text for the Fill Area
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Text for the Fill Area")]
        [System.ComponentModel.DefaultValue("")]
        public string FillText
        {
            get
            {
                return fillText;
            }

            set
            {
                if (fillText != value)
                {
                    fillText = value;
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// The Font for the Fill Text
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Font for the Fill Text")]
        public Font FillTextFont
        {
            get
            {
                return fillTextFont;
            }

            set
            {
                // Fonts are compared by reference here, so assigning an equal font that is a
                // different instance still repaints.
                if (fillTextFont != value)
                {
                    fillTextFont = value;
                    this.Invalidate();
                }
            }

        }

        private bool ShouldSerializeFillTextFont()
        {
            // Font.Equals compares family, size and style, so a newly created default font matches
            // one that only looks alike.
            return !(FillTextFont.Equals(CreateDefaultFillTextFont()));
        }

        private void ResetFillTextFont()
        {
            FillTextFont = CreateDefaultFillTextFont();
        }

        private static Font CreateDefaultFillTextFont()
        {
            return new Font("Microsoft Sans Serif", 8.25F);
        }


        /// <summary>
        /// The Color of the Fill Text
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Color of the Fill Text")]
        public Color FillTextColor
        {
            get
            {
                return fillTextColor;
            }

            set
            {
                if (fillTextColor != value)
                {
                    fillTextColor = value;
                    this.Invalidate();
                }
            }

        }

        private bool ShouldSerializeFillTextColor()
        {
            return (FillTextColor != Color.Black);
        }

        private void ResetFillTextColor()
        {
            FillTextColor = Color.Black;
        }
        

        /// <summary>
        /// The Interior Background Image
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Interior Background Image")]
        public Image PanelBackgroundImage
        {
            get
            {
                return panelBackgroundImage;
            }

            set
            {
                // Reference comparison: assigning a different Image object with the same pixels
                // still repaints.
                if (panelBackgroundImage != value)
                {
                    panelBackgroundImage = value;
                    this.Invalidate();
                }
            }

        }

        private bool ShouldSerializePanelBackgroundImage()
        {
            // Only a non-null image is written to designer code.
            return (PanelBackgroundImage != null);
        }

        private void ResetPanelBackgroundImage()
        {
            PanelBackgroundImage = null;
        }
        #endregion

        #region Shape Properties

        /// <summary>
        /// Which Corners Are Rounded
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("Which Corners Are Rounded")]
        [System.ComponentModel.DefaultValue(RoundedCornerLocations.All)]
        public RoundedCornerLocations RoundedCornerLocations
        {
            get
            {
                return roundedCornerLocations;
            }

            set
            {
                if (roundedCornerLocations != value)
                {
                    roundedCornerLocations = value;
                    // The corner flags shape both the painted outline and the clip region, so the
                    // region is rebuilt here.
                    this.ResetRegion();
                    this.Invalidate();
                }
            }
        }


        /// <summary>
        /// The Size of the Arc Radius for the Rounded Corners
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Size of the Arc Radius for the Rounded Corners")]
        [System.ComponentModel.DefaultValue(7)]
        public int ArcSize
        {
            get
            {
                return arcSize;
            }

            set
            {
                if (arcSize != value)
                {
                    // The radius also shapes the clip region, so it is rebuilt along with the
                    // repaint.
                    arcSize = value;
                    this.ResetRegion();
                    this.Invalidate();
                }
            }

        }
        #endregion

        #region Margin Properties

        /// <summary>
        /// The Size of the Left Margin
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Size of the Left Margin")]
        [System.ComponentModel.DefaultValue(0)]
        public int LeftMargin
        {
            get
            {
                return leftMargin;
            }

            set
            {
                if (leftMargin != value)
                {
                    // Margins move the outline rectangle, and the region rectangle is derived from
                    // it, so each margin setter rebuilds the region.
                    leftMargin = value;
                    this.ResetRegion();
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// The Size of the Top Margin
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Size of the Top Margin")]
        [System.ComponentModel.DefaultValue(0)]
        public int TopMargin
        {
            get
            {
                return topMargin;
            }

            set
            {
                if (topMargin != value)
                {
                    topMargin = value;
                    this.ResetRegion();
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// The Size of the Right Margin
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Size of the Right Margin")]
        [System.ComponentModel.DefaultValue(0)]
        public int RightMargin
        {
            get
            {
                return rightMargin;
            }

            set
            {
                if (rightMargin != value)
                {
                    rightMargin = value;
                    this.ResetRegion();
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// The Size of the Bottom Margin
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Size of the Bottom Margin")]
        [System.ComponentModel.DefaultValue(0)]
        public int BottomMargin
        {
            get
            {
                return bottomMargin;
            }

            set
            {
                if (bottomMargin != value)
                {
                    bottomMargin = value;
                    this.ResetRegion();
                    this.Invalidate();
                }
            }

        }
        #endregion

        #region Other Properties

        /// <summary>
        /// Whether the Borders and Fills are Anti-aliased or Not
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("Whether the Borders and Fills are Anti-aliased or Not")]
        [System.ComponentModel.DefaultValue(true)]
        public bool AntiAlias
        {
            get
            {
                return antiAlias;
            }

            set
            {
                if (antiAlias != value)
                {
                    // GetRegionRectangle trims one pixel for even border widths only when
                    // anti-aliasing is off, so toggling this can change the region size.
                    antiAlias = value;
                    this.ResetRegion();
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// Whether the Text is Anti-aliased or Not
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("Whether the Text is Anti-aliased or Not")]
        [System.ComponentModel.DefaultValue(true)]
        public bool AntiAliasText
        {
            get
            {
                return antiAliasText;
            }

            set
            {
                if (antiAliasText != value)
                {
                    antiAliasText = value;
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// Whether to Clip the Space Outside the Panel Border
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("Whether to Clip the Space Outside the Panel Border")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ClipToBorder
        {
            get
            {
                return clipToBorder;
            }

            set
            {
                if (clipToBorder != value)
                {
                    // No Invalidate here, since painting does not depend on this flag; only the
                    // window Region is rebuilt, or removed when the flag is cleared.
                    clipToBorder = value;
                    this.ResetRegion();
                }
            }

        }
        #endregion

        #region Header Properties

        /// <summary>
        /// Whether to Show the Header or Not
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("Whether to Show the Header or Not")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowHeader
        {
            get
            {
                return showHeader;
            }

            set
            {
                if (showHeader != value)
                {
                    // Heights are not cached; each paint measures the header again, so showing it
                    // also shrinks the image and text area on the next paint.
                    showHeader = value;
                    this.Invalidate();
                }
            }
        }


        /// <summary>
        /// The Color of the Header Text
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Color of the Header Text")]
        public Color HeaderForeColor
        {
            get
            {
                return headerForeColor;
            }

            set
            {
                if (headerForeColor != value)
                {
                    headerForeColor = value;
                    this.Invalidate();
                }
            }

        }

        private bool ShouldSerializeHeaderForeColor()
        {
            return (HeaderForeColor != Color.Black);
        }

        private void ResetHeaderForeColor()
        {
            HeaderForeColor = Color.Black;
        }


        /// <summary>
        /// The Background Color of the Header
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Background Color of the Header")]
        public Color HeaderBackColor
        {
            get
            {
                return headerBackColor;
            }

            set
            {
                if (headerBackColor != value)
                {
                    headerBackColor = value;
                    this.Invalidate();
                }
            }
        }

        private bool ShouldSerializeHeaderBackColor()
        {
            return (HeaderBackColor != Color.White);
        }

        private void ResetHeaderBackColor()
        {
            HeaderBackColor = Color.White;
        }


        /// <summary>
        /// The Text for the Header
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Text for the Header")]
        [System.ComponentModel.DefaultValue("")]
        public string HeaderText
        {
            get
            {
                return headerText;
            }

            set
            {
                if (headerText != value)
                {
                    headerText = value;
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// The Font for the Header Text
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Font for the Header Text")]
        public Font HeaderFont
        {
            get
            {
                return headerFont;
            }

            set
            {
                if (headerFont != value)
                {
                    headerFont = value;
                    this.Invalidate();
                }
            }

        }

        private bool ShouldSerializeHeaderFont()
        {
            return !(HeaderFont.Equals(CreateDefaultHeaderFont()));
        }

        private void ResetHeaderFont()
        {
            HeaderFont = CreateDefaultHeaderFont();
        }

        private static Font CreateDefaultHeaderFont()
        {
            return new Font("Microsoft Sans Serif", 8.25F);
        }


        /// <summary>
        /// The Image for the Header Icon
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Image for the Header Icon")]
        public Image HeaderIcon
        {
            get
            {
                return headerIcon;
            }

            set
            {
                if (headerIcon != value)
                {
                    headerIcon = value;
                    this.Invalidate();
                }
            }

        }

        private bool ShouldSerializeHeaderIcon()
        {
            return (HeaderIcon != null);
        }

        private void ResetHeaderIcon()
        {
            HeaderIcon = null;
        }


        /// <summary>
        /// The Padding Between the Header Icon and the Header Text
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Padding Between the Header Icon and the Header Text")]
        [System.ComponentModel.DefaultValue(0)]
        public int HeaderHorizontalPadding
        {
            get
            {
                return headerHorizontalPadding;
            }

            set
            {
                if (headerHorizontalPadding != value)
                {
                    headerHorizontalPadding = value;
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// The Vertical Padding for Header
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Vertical Padding for Header")]
        [System.ComponentModel.DefaultValue(0)]
        public int HeaderVerticalPadding
        {
            get
            {
                return headerVerticalPadding;
            }

            set
            {
                if (headerVerticalPadding != value)
                {
                    // Changes the header height and so moves the background image and centered
                    // text down or up on the next paint.
                    headerVerticalPadding = value;
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// The Padding in Front of the Header Icon
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Padding in Front of the Header Icon")]
        [System.ComponentModel.DefaultValue(0)]
        public int HeaderIndentation
        {
            get
            {
                return headerIndentation;
            }

            set
            {
                if (headerIndentation != value)
                {
                    // Shifts the icon and, by the same amount, the text that follows it.
                    headerIndentation = value;
                    this.Invalidate();
                }
            }
        }


        /// <summary>
        /// Whether to Show the Header Border or Not
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("Whether to Show the Header Border or Not")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowHeaderBorder
        {
            get
            {
                return showHeaderBorder;
            }

            set
            {
                if (showHeaderBorder != value)
                {
                    showHeaderBorder = value;
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// The Color of the Header Border
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Color of the Header Border")]
        public Color HeaderBorderColor
        {
            get
            {
                return headerBorderColor;
            }

            set
            {
                if (headerBorderColor != value)
                {
                    headerBorderColor = value;
                    this.Invalidate();
                }
            }

        }

        private bool ShouldSerializeHeaderBorderColor()
        {
            return (HeaderBorderColor != Color.Black);
        }

        private void ResetHeaderBorderColor()
        {
            HeaderBorderColor = Color.Black;
        }


        /// <summary>
        /// The Width of the Header Border
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Width of the Header Border")]
        [System.ComponentModel.DefaultValue(1)]
        public int HeaderBorderWidth
        {
            get
            {
                return headerBorderWidth;
            }

            set
            {
                if (headerBorderWidth != value)
                {
                    // Only the separate header border path uses this width; the outer border keeps
                    // BorderWidth.
                    headerBorderWidth = value;
                    this.Invalidate();
                }
            }
        }
        #endregion
        
        #region Footer Properties

        /// <summary>
        /// Whether to Show the Footer or Not
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("Whether to Show the Footer or Not")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowFooter
        {
            get
            {
                return showFooter;
            }

            set
            {
                if (showFooter != value)
                {
                    // As with the header, the footer height is measured on each paint, so toggling
                    // this resizes the middle band.
                    showFooter = value;
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// The Color of the Footer Text
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Color of the Footer Text")]
        public Color FooterForeColor
        {
            get
            {
                return footerForeColor;
            }

            set
            {
                if (footerForeColor != value)
                {
                    footerForeColor = value;
                    this.Invalidate();
                }
            }

        }

        private bool ShouldSerializeFooterForeColor()
        {
            return (FooterForeColor != Color.Black);
        }

        private void ResetFooterForeColor()
        {
            FooterForeColor = Color.Black;
        }


        /// <summary>
        /// The Background Color of the Footer
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Background Color of the Footer")]
        public Color FooterBackColor
        {
            get
            {
                return footerBackColor;
            }

            set
            {
                if (footerBackColor != value)
                {
                    footerBackColor = value;
                    this.Invalidate();
                }
            }
        }

        private bool ShouldSerializeFooterBackColor()
        {
            return (FooterBackColor != Color.White);
        }

        private void ResetFooterBackColor()
        {
            FooterBackColor = Color.White;
        }


        /// <summary>
        /// The Text for the Footer
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Text for the Footer")]
        [System.ComponentModel.DefaultValue("")]
        public string FooterText
        {
            get
            {
                return footerText;
            }

            set
            {
                if (footerText != value)
                {
                    footerText = value;
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// The Font for the Footer Text
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Font for the Footer Text")]
        public Font FooterFont
        {
            get
            {
                return footerFont;
            }

            set
            {
                if (footerFont != value)
                {
                    footerFont = value;
                    this.Invalidate();
                }
            }

        }

        private bool ShouldSerializeFooterFont()
        {
            return !(FooterFont.Equals(CreateDefaultFooterFont()));
        }

        private void ResetFooterFont()
        {
            FooterFont = CreateDefaultFooterFont();
        }

        private static Font CreateDefaultFooterFont()
        {
            return new Font("Microsoft Sans Serif", 8.25F);
        }


        /// <summary>
        /// The Image for the Footer Icon
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Image for the Footer Icon")]
        public Image FooterIcon
        {
            get
            {
                return footerIcon;
            }

            set
            {
                if (footerIcon != value)
                {
                    footerIcon = value;
                    this.Invalidate();
                }
            }
        }

        private bool ShouldSerializeFooterIcon()
        {
            return (FooterIcon != null);
        }

        private void ResetFooterIcon()
        {
            FooterIcon = null;
        }


        /// <summary>
        /// The Padding Between the Footer Icon and the Footer Text
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Padding Between the Footer Icon and the Footer Text")]
        [System.ComponentModel.DefaultValue(0)]
        public int FooterHorizontalPadding
        {
            get
            {
                return footerHorizontalPadding;
            }

            set
            {
                if (footerHorizontalPadding != value)
                {
                    footerHorizontalPadding = value;
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// The Vertical Padding for Footer
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Vertical Padding for Footer")]
        [System.ComponentModel.DefaultValue(0)]
        public int FooterVerticalPadding
        {
            get
            {
                return footerVerticalPadding;
            }

            set
            {
                if (footerVerticalPadding != value)
                {
                    // Changes the footer height, which shortens or lengthens the background image
                    // band and moves the centered text.
                    footerVerticalPadding = value;
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// The Padding in Front of the Footer Icon
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Padding in Front of the Footer Icon")]
        [System.ComponentModel.DefaultValue(0)]
        public int FooterIndentation
        {
            get
            {
                return footerIndentation;
            }

            set
            {
                if (footerIndentation != value)
                {
                    footerIndentation = value;
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// Whether to Show the Footer Border or Not
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("Whether to Show the Footer Border or Not")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowFooterBorder
        {
            get
            {
                return showFooterBorder;
            }

            set
            {
                if (showFooterBorder != value)
                {
                    showFooterBorder = value;
                    this.Invalidate();
                }
            }

        }


        /// <summary>
        /// The Color of the Footer Border
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Color of the Footer Border")]
        public Color FooterBorderColor
        {
            get
            {
                return footerBorderColor;
            }

            set
            {
                if (footerBorderColor != value)
                {
                    footerBorderColor = value;
                    this.Invalidate();
                }
            }

        }

        private bool ShouldSerializeFooterBorderColor()
        {
            return (FooterBorderColor != Color.Black);
        }

        private void ResetFooterBorderColor()
        {
            FooterBorderColor = Color.Black;
        }


        /// <summary>
        /// The Width of the Footer Border
        /// </summary>
        [System.ComponentModel.Category("Rounded Corner Panel")]
        [System.ComponentModel.Description("The Width of the Footer Border")]
        [System.ComponentModel.DefaultValue(1)]
        public int FooterBorderWidth
        {
            get
            {
                return footerBorderWidth;
            }

            set
            {
                if (footerBorderWidth != value)
                {
                    // Only the footer border path uses this width.
                    footerBorderWidth = value;
                    this.Invalidate();
                }
            }
        }
        #endregion

        #endregion

        #region Overridden Methods

        /// <summary>
        /// We must create the region for the Panel when it is first created.
        /// </summary>
        protected override void OnCreateControl()
        {
            // Region is built here for the final property values and current size, before the base
            // class finishes control creation.
            ResetRegion();
            base.OnCreateControl();
        }


        /// <summary>
        /// We must re-create the region for the Panel when the size of the panel changes.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The region depends on ClientRectangle, so it is rebuilt before base raises the size
            // events. ResizeRedraw is not set in the constructor, so without the Invalidate only
            // newly exposed areas would repaint and the old outline would remain.
            this.ResetRegion();
            base.OnSizeChanged(e);
            this.Invalidate();
        }

        
        /// <summary>
        /// Draws the panel with all current settings.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The base call raises the Paint event first, so anything that handlers draw ends up
            // beneath the panel's own layers.
            base.OnPaint(e);

            // Smoothing applies to the fill, region and path drawing below, but not to text.
            e.Graphics.SmoothingMode = AntiAlias ? SmoothingMode.AntiAlias : SmoothingMode.Default;
            // The aliased setting uses grid fitting so text stays crisp when anti-aliasing is off.
            e.Graphics.TextRenderingHint = AntiAliasText ? System.Drawing.Text.TextRenderingHint.AntiAlias : System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            
            // One outline rectangle and one path feed every layer, so fill, image clip, header and
            // footer regions and border all share exactly the same shape; the path is disposed
            // when painting ends.
            Rectangle outlineRectangle = GetOutlineRectangle();
            using (GraphicsPath roundedOutlinePath = GetRoundedOutlinePath(outlineRectangle))
            {
                // Fill the Panel with Color and Text First
                FillPanel(e.Graphics, outlineRectangle, roundedOutlinePath);
                // Both heights are 0 when the band is hidden, which lets the image and centered
                // text use the full outline height.
                int headerHeight = CalculateHeaderHeight(e.Graphics);
                int footerHeight = CalculateFooterHeight(e.Graphics);
                // Image goes above the fill and text above the image. Header and footer are then
                // painted over the top and bottom of these, and the border last so it stays
                // visible over the band backgrounds.
                DrawPanelBackgroundImage(e.Graphics, outlineRectangle, roundedOutlinePath, headerHeight, footerHeight);
                DrawFillText(e.Graphics, outlineRectangle, headerHeight, footerHeight);

                // Then add the Header, Footer, and Border
                DrawHeader(e.Graphics, outlineRectangle, roundedOutlinePath, headerHeight);
                // Paints after the header, so if the two bands overlap on a short panel the footer
                // covers the header.
                DrawFooter(e.Graphics, outlineRectangle, roundedOutlinePath, footerHeight);
                // Drawn last so the pen line sits on top of the header and footer backgrounds.
                DrawBorder(e.Graphics, roundedOutlinePath);
            }
        }

        /// <summary>
        /// This will Fill the Panel with current color and gradient settings.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="outlineRectangle"></param>
        /// <param name="roundedOutlinePath"></param>
        private void FillPanel(Graphics g, Rectangle outlineRectangle, GraphicsPath roundedOutlinePath)
        {
            // When not filled, nothing is painted here and the transparent back color shows the
            // parent inside the outline.
            if (Filled)
            {
                // Draw a solid color fill.
                if (FillGradientEndColor == Color.Empty)
                {
                    // Solid fill is chosen only while the gradient end color is Color.Empty.
                    using(Brush filledBrush = new SolidBrush(FillColor))
                    {
                        g.FillPath(filledBrush, roundedOutlinePath);
                    }
                }
                // Draw a gradient color fill.
                else if (outlineRectangle.Width >= 0 && outlineRectangle.Height >= 0)
                {
                    // Note: Have to increment the width and height by one here, because the Brush constructor used 
                    // here throws an exception if either the width or height argument is 0.  In "normal" GDI+,
                    // drawing a graphics the width or height of one pixel is perfectly valid, and correctly draws 
                    // only one pixel in the specified direction.
                    outlineRectangle.Inflate(1, 1);
                    // outlineRectangle is a struct copy, so inflating it changes only the brush
                    // bounds. Inflate(1, 1) grows each side by one: an outline at 0,0 of 99 by 49
                    // becomes -1,-1 of 101 by 51. A panel whose margins leave a negative width or
                    // height fails the check above and gets no gradient fill at all.
                    using (Brush filledBrush = new LinearGradientBrush(outlineRectangle, FillColor, FillGradientEndColor, FillGradientMode))
                    {
                        // The brush spans the slightly larger rectangle, but filling the path
                        // keeps the paint inside the rounded shape.
                        g.FillPath(filledBrush, roundedOutlinePath);
                    }
                }


            }
        }


        /// <summary>
        /// Draws an image as the background of the panel, exclusive of the header and footer
        /// which are drawn later.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="outlineRectangle"></param>
        /// <param name="roundedOutlinePath"></param>
        /// <param name="headerHeight"></param>
        /// <param name="footerHeight"></param>
        private void DrawPanelBackgroundImage(Graphics g, Rectangle outlineRectangle, GraphicsPath roundedOutlinePath, int headerHeight, int footerHeight)
        {
            // Null means no image; the method then leaves the clip untouched.
            if (this.PanelBackgroundImage != null)
            {
                // To keep the image within the bounds of the panel drawing, we set the clipping path to the round path of the panel.
                g.SetClip(roundedOutlinePath);

                // Draw the image. We must draw the image below the header but above the footer.
                g.DrawImage(
                    PanelBackgroundImage, 
                    outlineRectangle.X, 
                    outlineRectangle.Y + headerHeight, 
                    outlineRectangle.Width, 
                    outlineRectangle.Height - headerHeight - footerHeight
                );

                // ResetClip removes all clipping instead of restoring an earlier clip, so later
                // layers are drawn unclipped.
                g.ResetClip();
            }
        }
        
        
        /// <summary>
        /// Renders the text in the middle of the panel, if it exists.
        /// </summary>
        /// <param name="headerHeight"></param>
        /// <param name="footerHeight"></param>
        private void DrawFillText(Graphics g, Rectangle outlineRectangle, int headerHeight, int footerHeight)
        {
            // Both null and empty text skip the measurement and drawing entirely.
            if (FillText != null && FillText != "")
            {
                // An unlimited layout width with the NoWrap format gives the single-line size;
                // Ceiling rounds up so a 40.3 pixel width becomes 41.
                Size textSize = Size.Ceiling(g.MeasureString(FillText, FillTextFont, int.MaxValue, StringFormat));

                // outlineRectangle is a value copy, so narrowing it to the middle band does not
                // affect the caller.
                outlineRectangle.Y += headerHeight;
                outlineRectangle.Height -= (headerHeight + footerHeight);

                // Centers the text box in the middle band with integer division. An outline 99
                // wide with text 40 wide gives X = Left + 29, because 59 / 2 truncates 29.5. Since
                // the format has NoClip, text larger than the band spills outside it.
                RectangleF textBounds = new RectangleF(outlineRectangle.X + (outlineRectangle.Width - textSize.Width) / 2, outlineRectangle.Y + (outlineRectangle.Height - textSize.Height) / 2, textSize.Width, textSize.Height);

                using (Brush textBrush = new SolidBrush(FillTextColor))
                {
                    g.DrawString(FillText, FillTextFont, textBrush, textBounds, StringFormat);
                }
            }

        }

        /// <summary>
        /// Returns the calculated height of the header drawn.
        /// </summary>
        /// <param name="g"></param>
        /// <returns></returns>
        private int CalculateHeaderHeight(Graphics g)
        {
            // Passes the header settings to the shared height computation so header and footer
            // follow the same rule.
            return CalculateHeaderFooterHeight(g, ShowHeader, HeaderText, HeaderFont, HeaderIcon, HeaderVerticalPadding);
        }


        /// <summary>
        /// Returns the calculated height of the footer drawn.
        /// </summary>
        /// <param name="g"></param>
        private int CalculateFooterHeight(Graphics g)
        {
            // Same rule as the header, using the footer's settings.
            return CalculateHeaderFooterHeight(g, ShowFooter, FooterText, FooterFont, FooterIcon, FooterVerticalPadding);
        }


        /// <summary>
        /// Calculates and returns the height of the header/footer that will be drawn.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="show"></param>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <param name="icon"></param>
        /// <param name="verticalPadding"></param>
        private int CalculateHeaderFooterHeight(Graphics g, bool show, string text, Font font, Image icon, int verticalPadding)
        {
            // Stays 0 when the band is hidden, so callers can subtract it without checking.
            int calculatedHeight = 0;

            // The text is measured with the shared NoWrap format even when it is empty, so the
            // band height comes from the font rather than from the text length.
            if (show)
            {
                // First calculate the height of the text.
                calculatedHeight = (int)Math.Ceiling(g.MeasureString(text, font, int.MaxValue, StringFormat).Height);

                // Then make the calculated height the maximum of the text height or the icon height.
                if(icon != null)
                {
                    // The taller of text and icon wins, then padding is added. Text measuring 13.4
                    // rounds up to 14; with a 16 pixel icon and padding 6 the band is 22 pixels
                    // high.
                    calculatedHeight = Math.Max(calculatedHeight, icon.Size.Height);
                }

                // Finally, add the vertical padding height to the calculated height.
                calculatedHeight += verticalPadding;
            }

            // The same value is used for image and text placement as well as for drawing the band
            // itself.
            return calculatedHeight;
        }

        /// <summary>
        /// Draws the header area, if it exists, and the border for the header area, if it exists.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="outlineRectangle"></param>
        /// <param name="roundedOutlinePath"></param>
        /// <param name="headerHeight"></param>
        private void DrawHeader(Graphics g, Rectangle outlineRectangle, GraphicsPath roundedOutlinePath, int headerHeight)
        {
            // Nothing is drawn for a hidden header, even when HeaderText or HeaderIcon is set.
            if (ShowHeader)
            {
                // Set the rectangle to the width of the panel and the calculated height of the header.
                outlineRectangle.Height = headerHeight;

                // Draw the header background within the bounds of the header rectangle and the overall panel path.
                using (Region region = new Region(roundedOutlinePath))
                {
                    // Intersecting the rounded path with the header rectangle keeps the background
                    // inside the rounded top corners instead of painting square corners over them.
                    region.Intersect(outlineRectangle);
                    using(Brush brush = new SolidBrush(this.HeaderBackColor))
                    {
                        g.FillRegion(brush, region);
                    }
                }

                // Calculate the icon size and location
                int iconWidth = 0;
                int iconHeight = 0;
                // The icon is drawn at its natural size, indented from the left and centered in
                // the band: a 22 pixel band with a 16 pixel icon places it 3 pixels below the top.
                if (HeaderIcon != null)
                {
                    iconWidth = HeaderIcon.Size.Width;
                    iconHeight = HeaderIcon.Size.Height;
                    g.DrawImage(HeaderIcon, outlineRectangle.X + HeaderIndentation, outlineRectangle.Y + ((headerHeight - iconHeight) / 2), iconWidth, iconHeight);

                }

                // Calculate the text indentation and location
                int textIndentation = HeaderIndentation + iconWidth + HeaderHorizontalPadding;
                // Text starts after indentation, icon and padding: indentation 4, icon 16 and
                // padding 3 place it 23 pixels in and narrow it by 23. It is vertically centered
                // and left-aligned by the shared format.
                RectangleF textBounds = new RectangleF(outlineRectangle.X + textIndentation, outlineRectangle.Y, outlineRectangle.Width - textIndentation, outlineRectangle.Height);                

                // Draw the header text on top of the header area and icon.
                using (Brush textBrush = new SolidBrush(this.HeaderForeColor))
                {
                    // Because the format has NoClip and NoWrap, text wider than textBounds is
                    // still drawn past the band edge on one line.
                    g.DrawString(HeaderText, HeaderFont, textBrush, textBounds, StringFormat);
                }

                // Draw the header border
                if (ShowHeaderBorder)
                {
                    using (GraphicsPath graphicsPath = new GraphicsPath())
                    {
                        // The path follows the top-left and top-right corners as the outline does,
                        // then runs along the band's bottom from right to left. GraphicsPath joins
                        // the right corner's end point to that line, and CloseFigure draws the
                        // left side back up.
                        RoundedCornerLocations cornersRounded = RoundedCornerLocations;
                        int radius = this.ArcSize;
                        // The diameter comes from the field while the radius comes from the
                        // property; both read the same value.
                        int diameter = this.arcSize * 2;

                        graphicsPath.StartFigure();
                        this.AddLeftTopToPath(graphicsPath, outlineRectangle, cornersRounded, radius, diameter);
                        this.AddRightTopToPath(graphicsPath, outlineRectangle, cornersRounded, radius, diameter);
                        graphicsPath.AddLine(outlineRectangle.Right, outlineRectangle.Top + headerHeight, outlineRectangle.Left, outlineRectangle.Top + headerHeight);
                        graphicsPath.CloseFigure();

                        // The integer width becomes the pen's float width.
                        using (Pen borderPen = new Pen(this.HeaderBorderColor, HeaderBorderWidth))
                        {
                            g.DrawPath(borderPen, graphicsPath);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Draws the footer area, if it exists, and the border for the footer area, if it exists.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="outlineRectangle"></param>
        /// <param name="roundedOutlinePath"></param>
        /// <param name="footerHeight"></param>
        private void DrawFooter(Graphics g, Rectangle outlineRectangle, GraphicsPath roundedOutlinePath, int footerHeight)
        {
            if (ShowFooter)
            {
                // Set the rectangle to the bottom area of the panel with the height of the calculated footer height.
                outlineRectangle.Y = outlineRectangle.Bottom - footerHeight;
                // Y has already been set from the original Bottom (Y + Height) before the height
                // shrinks; setting Height first would move Bottom and put the footer in the wrong
                // place. An outline at Y 0 with height 99 and a 20 pixel footer gives Y 79 and
                // height 20.
                outlineRectangle.Height = footerHeight;
                
                // Draw the footer background within the bounds of the footer rectangle and the overall panel path.
                using (Region region = new Region(roundedOutlinePath))
                {
                    // As in the header, intersecting with the rounded path keeps the bottom
                    // corners rounded.
                    region.Intersect(outlineRectangle);
                    using (Brush brush = new SolidBrush(this.FooterBackColor))
                    {
                        g.FillRegion(brush, region);
                    }
                }

                // Calculate the icon size and location.
                int iconWidth = 0;
                int iconHeight = 0;
                if (FooterIcon != null)
                {
                    iconWidth = FooterIcon.Size.Width;
                    iconHeight = FooterIcon.Size.Height;
                    // Same placement as the header icon: indented, natural size and vertically
                    // centered in the footer band.
                    g.DrawImage(FooterIcon, outlineRectangle.X + FooterIndentation, outlineRectangle.Y + ((footerHeight - iconHeight) / 2), iconWidth, iconHeight);

                }

                // Calculate the text indentation and location.
                int textIndentation = FooterIndentation + iconWidth + FooterHorizontalPadding;
                // Same indentation rule as the header: indentation, then icon width, then
                // horizontal padding.
                RectangleF textBounds = new RectangleF(outlineRectangle.X + textIndentation, outlineRectangle.Y, outlineRectangle.Width - textIndentation, outlineRectangle.Height);

                // Draw the footer text on top of the footer area and icon.
                using (Brush textBrush = new SolidBrush(this.FooterForeColor))
                {
                    g.DrawString(FooterText, FooterFont, textBrush, textBounds, StringFormat);
                }

                // Draw the footer border.
                if (ShowFooterBorder)
                {
                    using (GraphicsPath graphicsPath = new GraphicsPath())
                    {
                        // The path runs along the footer's top edge from left to right, then
                        // follows the bottom-right and bottom-left corners; CloseFigure draws the
                        // left side up to the start.
                        RoundedCornerLocations cornersRounded = RoundedCornerLocations;
                        int radius = this.ArcSize;
                        int diameter = this.arcSize * 2;

                        graphicsPath.StartFigure();
                        graphicsPath.AddLine(outlineRectangle.Left, outlineRectangle.Top, outlineRectangle.Right, outlineRectangle.Top);
                        // When the corner is square, GraphicsPath joins the end of the top line
                        // down the right edge to this corner's start point.
                        this.AddRightBottomToPath(graphicsPath, outlineRectangle, cornersRounded, radius, diameter);
                        this.AddLeftBottomToPath(graphicsPath, outlineRectangle, cornersRounded, radius, diameter);
                        graphicsPath.CloseFigure();

                        using (Pen borderPen = new Pen(this.FooterBorderColor, FooterBorderWidth))
                        {
                            g.DrawPath(borderPen, graphicsPath);
                        }
                    }
                }

            }
        }


        /// <summary>
        /// This will draw the panel border using the current border settings.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="roundedOutlinePath"></param>
        private void DrawBorder(Graphics g, GraphicsPath roundedOutlinePath)
        {
            // The pen is centered on the path, so half its width lies outside the outline
            // rectangle; this is why the region rectangle is enlarged.
            if (ShowBorder)
            {
                using (Pen borderPen = new Pen(BorderColor, BorderWidth))
                {
                    g.DrawPath(borderPen, roundedOutlinePath);
                }
            }
        }

        
        /// <summary>
        /// Creates a Rectangle which defines the outline for the panel.
        /// </summary>
        /// <returns></returns>
        private Rectangle GetOutlineRectangle()
        {
            // The 1 is subtracted so a pen drawn at Right or Bottom lands on the last visible
            // pixel. A 100 by 50 client with no margins gives 0,0 of 99 by 49, so the right edge
            // is x = 99. Margins larger than the client size give negative widths or heights.
            return new Rectangle(
                LeftMargin,
                TopMargin,
                ClientRectangle.Width - 1 - LeftMargin - RightMargin,
                ClientRectangle.Height - 1 - TopMargin - BottomMargin
            );
        }


        /// <summary>
        /// Creates a Rectangle which defines the outline for the panel region.
        /// </summary>
        /// <returns></returns>
        private Rectangle GetRegionRectangle()
        {
            Rectangle clientRectangle = this.GetOutlineRectangle();

            // Truncation makes widths 1.0 and 1.5 add nothing, while 2 and 3 add 1 pixel each
            // side.
            int halfBorderWidth = (int)(this.BorderWidth / 2);
            // Each side grows by 1 plus half the border: with a width 1 border, an outline at 0,0
            // of 99 by 49 becomes -1,-1 of 101 by 51.
            clientRectangle.X -= 1 + halfBorderWidth;
            clientRectangle.Y -= 1 + halfBorderWidth;
            clientRectangle.Width += 2 + 2 * halfBorderWidth;
            clientRectangle.Height += 2 + 2 * halfBorderWidth;

            // With anti-aliasing off and an even truncated width, one pixel is taken back from the
            // width and height only. Width 2 turns -2,-2 of 103 by 53 into 102 by 52.
            if (!AntiAlias && ((int)BorderWidth % 2) == 0)
            {
                clientRectangle.Width -= 1;
                clientRectangle.Height -= 1;
            }

            return clientRectangle;
        }


        /// <summary>
        /// Given a bounding Rectangle and the current settings of the RoundedCornerPanel, this
        /// will create a closed GraphicsPath that surrounds the outside of the panel area.
        /// </summary>
        /// <param name="outlineRectangle"></param>
        /// <returns></returns>
        private GraphicsPath GetRoundedOutlinePath(Rectangle outlineRectangle)
        {
            // The caller owns the returned path and must dispose it, as both OnPaint and
            // ResetRegion do with using blocks.
            GraphicsPath graphicsPath = new GraphicsPath();

            RoundedCornerLocations cornersRounded = RoundedCornerLocations;
            int radius = this.ArcSize;
            // A radius of 7 gives a 14 pixel diameter, the side of each corner's arc box.
            int diameter = this.arcSize * 2;

            // The corners are added clockwise from top-left. GraphicsPath joins each segment to
            // the next with a straight line, so the top, right and bottom edges need no explicit
            // lines, and CloseFigure adds the left edge.
            graphicsPath.StartFigure();
                AddLeftTopToPath(graphicsPath, outlineRectangle, cornersRounded, radius, diameter);
                AddRightTopToPath(graphicsPath, outlineRectangle, cornersRounded, radius, diameter);
                AddRightBottomToPath(graphicsPath, outlineRectangle, cornersRounded, radius, diameter);
                AddLeftBottomToPath(graphicsPath, outlineRectangle, cornersRounded, radius, diameter);
            graphicsPath.CloseFigure();

            return graphicsPath;
        }


        //--------------------------------------------------
        // Create the rounding at the corner of each position
        private void AddLeftTopToPath(GraphicsPath path, Rectangle outlineRectangle, RoundedCornerLocations roundedCornerLocations, int arcRadius, int arcDiameter)
        {
            // GDI+ measures arc angles clockwise from the positive x axis with y pointing down.
            // Start 180 with sweep 90 runs from (Left, Top + radius) to (Left + radius, Top). The
            // square branch also ends at (Left + radius, Top), so the next corner joins from the
            // same point either way.
            Point startPoint = new Point(outlineRectangle.Left, outlineRectangle.Top);
            Rectangle arcBounds = new Rectangle(outlineRectangle.Left, outlineRectangle.Top, arcDiameter, arcDiameter);
            Point endPoint = new Point(outlineRectangle.Left + arcRadius, outlineRectangle.Top);

            // Both sides of the comparison use the single LeftTop flag, so other set flags do not
            // affect this corner.
            if ((roundedCornerLocations & RoundedCornerLocations.LeftTop) == RoundedCornerLocations.LeftTop)
            {
                path.AddArc(arcBounds, 180, 90);
            }
            else
            {
                path.AddLine(startPoint, endPoint);
            }
        }


        private void AddRightTopToPath(GraphicsPath path, Rectangle outlineRectangle, RoundedCornerLocations roundedCornerLocations, int arcRadius, int arcDiameter)
        {
            // Arc 270 to 360 runs from (Right - radius, Top) to (Right, Top + radius); the square
            // branch draws the corner point and then runs down to the same end point.
            Point startPoint = new Point(outlineRectangle.Right, outlineRectangle.Top);
            Rectangle arcBounds = new Rectangle(outlineRectangle.Right - arcDiameter, outlineRectangle.Top, arcDiameter, arcDiameter);
            Point endPoint = new Point(outlineRectangle.Right, outlineRectangle.Top + arcRadius);

            if ((roundedCornerLocations & RoundedCornerLocations.RightTop) == RoundedCornerLocations.RightTop)
            {
                path.AddArc(arcBounds, 270, 90);
            }
            else
            {
                path.AddLine(startPoint, endPoint);
            }
        }


        private void AddRightBottomToPath(GraphicsPath path, Rectangle outlineRectangle, RoundedCornerLocations roundedCornerLocations, int arcRadius, int arcDiameter)
        {
            // Arc 0 to 90 runs from (Right, Bottom - radius) to (Right - radius, Bottom); the
            // square branch starts at the corner and ends at that same bottom point.
            Point startPoint = new Point(outlineRectangle.Right, outlineRectangle.Bottom);
            Rectangle arcBounds = new Rectangle(outlineRectangle.Right - arcDiameter, outlineRectangle.Bottom - arcDiameter, arcDiameter, arcDiameter);
            Point endPoint = new Point(outlineRectangle.Right - arcRadius, outlineRectangle.Bottom);

            if ((roundedCornerLocations & RoundedCornerLocations.RightBottom) == RoundedCornerLocations.RightBottom)
            {
                path.AddArc(arcBounds, 0, 90);
            }
            else
            {
                path.AddLine(startPoint, endPoint);
            }
        }


        private void AddLeftBottomToPath(GraphicsPath path, Rectangle outlineRectangle, RoundedCornerLocations roundedCornerLocations, int arcRadius, int arcDiameter)
        {
            // Arc 90 to 180 runs from (Left + radius, Bottom) to (Left, Bottom - radius);
            // CloseFigure then draws the left edge from there back up to the top-left corner.
            Point startPoint = new Point(outlineRectangle.Left, outlineRectangle.Bottom);
            Rectangle arcBounds = new Rectangle(outlineRectangle.Left, outlineRectangle.Bottom - arcDiameter, arcDiameter, arcDiameter);
            Point endPoint = new Point(outlineRectangle.Left, outlineRectangle.Bottom - arcRadius);

            if ((roundedCornerLocations & RoundedCornerLocations.LeftBottom) == RoundedCornerLocations.LeftBottom)
            {
                path.AddArc(arcBounds, 90, 90);
            }
            else
            {
                path.AddLine(startPoint, endPoint);
            }
        }

        /// <summary>
        /// This will create a new Region object based on the current properties of the RoundedCornerPanel
        /// and assign that region to that panel.
        /// </summary>
        private void ResetRegion()
        {
            // When clipping is on, the control gets the rounded shape as its window region, so
            // nothing outside it is shown; otherwise the region is removed.
            if (ClipToBorder)
            {
                using (GraphicsPath graphicsPath = GetRegionPath())
                {
                    // The new region is created before the old one is disposed and replaced.
                    Region region = new Region(graphicsPath);
                    if (this.Region != null)
                    {
                        this.Region.Dispose();
                    }
                    this.Region = region;
                }
            }
            else
            {
                if (this.Region != null)
                {
                    this.Region.Dispose();
                }
                // A null Region gives the control its normal rectangular window again.
                this.Region = null;
            }
        }

        /// <summary>
        /// Returns a path which contains the entire panel shape.
        /// </summary>
        /// <returns></returns>
        private GraphicsPath GetRegionPath()
        {
            // Uses the same rounded shape as the painted outline, but on the enlarged region
            // rectangle, so the outer half of the border pen and any anti-aliased edge pixels are
            // not clipped.
            return GetRoundedOutlinePath(GetRegionRectangle());
        }
        #endregion

        #region Other Properties

        /// <summary>
        /// Gets the StringFormat settings for drawing panel text.
        /// </summary>
        private StringFormat StringFormat
        {
            get
            {
                // Created once and reused, so measuring and drawing always use the same flags and
                // the measured sizes match what is drawn. NoWrap keeps text on one line, NoClip
                // lets it run past its bounds, and centered line alignment centers it vertically
                // while horizontal alignment stays at its near default.
                if (stringFormat == null)
                {
                    stringFormat = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip);
                    stringFormat.LineAlignment = StringAlignment.Center;
                }
                return stringFormat;
            }
        }
        #endregion
    }
}
