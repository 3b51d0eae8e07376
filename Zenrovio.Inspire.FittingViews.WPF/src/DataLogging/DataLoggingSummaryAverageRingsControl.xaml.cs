using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// Handles the Rings/donut pie charts that are presented for summary screen.
    /// </summary>
    public partial class DataLoggingSummaryAverageRingsControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataLoggingSummaryAverageRingsControl"/> class.
        /// </summary>
        public DataLoggingSummaryAverageRingsControl()
        {
            // All behaviour comes from the markup binding to the dependency properties declared
            // below.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the text for the Rings control.  This is text that is placed on the top
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            // The value is only held here for the markup to bind to; nothing in this class formats
            // it.
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// The text property
        /// <para>Text that can be displayed which is a value from the right and left sides for the current class.</para>
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(DataLoggingSummaryAverageRingsControl),
                                new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the text style which will effect the way the text is displayed whether it is a number, string, etc.
        /// </summary>
        /// <value>The text style.</value>
        public Style TextStyle
        {
            // The style is applied by the markup; it is null until a style is set.
            get { return (Style)GetValue(TextStyleProperty); }
            set { SetValue(TextStyleProperty, value); }
        }
        /// <summary>
        /// The text style property
        /// </summary>
        public static readonly DependencyProperty TextStyleProperty =
            DependencyProperty.Register("TextStyle", typeof(Style), typeof(DataLoggingSummaryAverageRingsControl),
                                new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the size of the font on the rings.
        /// <para>This property is used reset the font size for the rings.</para>
        /// </summary>
        /// <value>The size of the font.</value>
        public int RingFontSize
        {
            // The getter casts the stored value to int, so this must hold an int.
            get { return (int)GetValue(RingFontSizeProperty); }
            set { SetValue(RingFontSizeProperty, value); }
        }
        /// <summary>
        /// The font size property
        /// </summary>
        public static readonly DependencyProperty RingFontSizeProperty =
            DependencyProperty.Register("RingFontSize", typeof(int), typeof(DataLoggingSummaryAverageRingsControl),
                                new PropertyMetadata(default(int)));

        /// <summary>
        /// Gets or sets the sub text.
        /// <para>The sub text is any string you want to display along with the pie chart.  Commnonly used for the Right or Left side of our data.</para>
        /// </summary>
        /// <value>The sub text.</value>
        public string SubText
        {
            get { return (string)GetValue(SubTextProperty); }
            set { SetValue(SubTextProperty, value); }
        }
        /// <summary>
        /// The sub text property
        /// </summary>
        public static readonly DependencyProperty SubTextProperty =
            DependencyProperty.Register("SubText", typeof(string), typeof(DataLoggingSummaryAverageRingsControl),
                                new PropertyMetadata(null));

        // Pie Chart Colors
        /// <summary>
        /// Gets or sets the right brush.
        /// <para>The RightBrush dependency property is used to set the color of the right at value.</para>
        /// </summary>
        /// <value>The right brush.</value>
        public Brush RightBrush
        {
            // Paired with LeftBrush; the markup chooses which ring each brush colours.
            get { return (Brush)GetValue(RightBrushProperty); }
            set { SetValue(RightBrushProperty, value); }
        }
        /// <summary>
        /// The right brush property
        /// </summary>
        public static readonly DependencyProperty RightBrushProperty =
            DependencyProperty.Register("RightBrush", typeof(Brush), typeof(DataLoggingSummaryAverageRingsControl),
                                new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the left brush.
        /// <para>The LeftBrush dependency property sets the brush color for the left at value.</para>
        /// </summary>
        /// <value>The left brush.</value>
        public Brush LeftBrush
        {
            get { return (Brush)GetValue(LeftBrushProperty); }
            set { SetValue(LeftBrushProperty, value); }
        }
        /// <summary>
        /// The left brush property
        /// </summary>
        public static readonly DependencyProperty LeftBrushProperty =
            DependencyProperty.Register("LeftBrush", typeof(Brush), typeof(DataLoggingSummaryAverageRingsControl),
                                new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the value converter.
        /// <para>The value converter is used to create a number from the passed in Left and Right at values.</para>
        /// </summary>
        /// <value>The value converter.</value>
        public IValueConverter ValueConverter
        {
            // Null until set; the markup uses this converter to turn the left and right values
            // into the displayed number.
            get { return (IValueConverter)GetValue(ValueConverterProperty); }
            set { SetValue(ValueConverterProperty, value); }
        }
        /// <summary>
        /// The value converter property
        /// </summary>
        public static readonly DependencyProperty ValueConverterProperty =
            DependencyProperty.Register("ValueConverter", typeof(IValueConverter), typeof(DataLoggingSummaryAverageRingsControl),
                                new PropertyMetadata(null));
    }
}
