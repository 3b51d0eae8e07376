namespace Zenrovio.Inspire.Controls.General.WPF
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    /// <summary>
    /// This class represents a visual to show a text inside of a ring.
    /// </summary>
    public partial class TextInRingControl : UserControl
    {
        /// <summary>
        ///  Using a DependencyProperty as the backing store for Text.  This enables animation, styling, binding, etc..
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text",      // name
                                        typeof(string),// property type
                                        typeof(TextInRingControl),// owner type
                                        new PropertyMetadata(null));
        /// <summary>
        /// Using a DependencyProperty as the backing store for RingBrush. This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty RingBrushProperty =
            DependencyProperty.Register("RingBrush", // name
                                        typeof(Brush),// property type
                                        typeof(TextInRingControl),// owner type
                                        new PropertyMetadata(null));
        /// <summary>
        /// Using a DependencyProperty as the backing store for RingBackgroundBrush. This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty RingBackgroundBrushProperty =
            DependencyProperty.Register("RingBackgroundBrush", // name
                                        typeof(Brush),// property type
                                        typeof(TextInRingControl),// owner type
                                        // default value of property
                                        new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));
        /// <summary>
        /// Using a DependencyProperty as the backing store for TextFontSize. This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty TextFontSizeProperty =
            DependencyProperty.Register("TextFontSize", // name
                                        typeof(int),// property type
                                        typeof(TextInRingControl),// owner type
                                        new PropertyMetadata(default(int)));
        /// <summary>
        /// Initializes a new instance of the <see cref="TextInRingControl"/> class.
        /// </summary>
        public TextInRingControl()
        {
            // InitializeComponent loads the XAML, whose ElementName bindings read this control's
            // properties; the ring and text only follow these properties after this call.
            this.InitializeComponent();
        }
        /// <summary>
        /// Gets or sets the Text value that should appear in the ring.
        /// </summary>
        public string Text
        {
            // Defaults to null, which leaves the text block inside the ring empty.
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }
        /// <summary>
        /// Gets or sets the RingBrush property, which represents the color and visibility of the circle around the text.
        /// </summary>
        public Brush RingBrush
        {
            // With the default of null, the ellipse is drawn with no outline, so no ring shows
            // until a brush is set.
            get { return (Brush)this.GetValue(RingBrushProperty); }
            set { this.SetValue(RingBrushProperty, value); }
        }
        /// <summary>
        /// Gets or sets the RingBackgroundBrush property (the background color and visibility of the circle).
        /// </summary>
        public Brush RingBackgroundBrush
        {
            // Defaults to a transparent brush, so the inside of the ring shows whatever lies
            // behind the control.
            get { return (Brush)this.GetValue(RingBackgroundBrushProperty); }
            set { this.SetValue(RingBackgroundBrushProperty, value); }
        }
        /// <summary>
        /// Gets or sets the size of the text in the ring.
        /// </summary>
        public int TextFontSize
        {
            // Only whole sizes can be set here; the value is bound to the FontSize of the text
            // block inside the ring.
            get { return (int)this.GetValue(TextFontSizeProperty); }
            set { this.SetValue(TextFontSizeProperty, value); }
        }
    }
}
