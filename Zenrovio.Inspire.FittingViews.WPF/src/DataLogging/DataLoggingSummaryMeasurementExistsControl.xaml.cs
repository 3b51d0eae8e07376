using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// Interaction logic for DataLoggingSummaryMeasurementExistsControl.xaml
    /// </summary>
    public partial class DataLoggingSummaryMeasurementExistsControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataLoggingSummaryMeasurementExistsControl"/> class.
        /// </summary>
        public DataLoggingSummaryMeasurementExistsControl()
        {
            // The templates chosen by MeasurementExists are supplied by whoever uses this control.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets a value indicating whether [measurement exists].
        /// </summary>
        /// <value><c>true</c> if [measurement exists]; otherwise, <c>false</c>.</value>
        public bool MeasurementExists
        {
            // The getter casts the stored value to bool; the default value is false.
            get { return (bool)GetValue(MeasurementExistsProperty); }
            set { SetValue(MeasurementExistsProperty, value); }
        }
        /// <summary>
        /// The measurement exists property
        /// </summary>
        public static readonly DependencyProperty MeasurementExistsProperty =
            DependencyProperty.Register("MeasurementExists", typeof(bool), typeof(DataLoggingSummaryMeasurementExistsControl),
                                new PropertyMetadata(false));


        /// <summary>
        /// Gets or sets the text property that will be displayed in the Data logging summary window.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// The text property
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(DataLoggingSummaryMeasurementExistsControl),
                                new PropertyMetadata(null));

        /// <summary>
        /// This property is used to set the style of the text for the data logging summary.
        /// </summary>
        /// <value>The text style.</value>
        public Style TextStyle
        {
            get { return (Style)GetValue(TextStyleProperty); }
            set { SetValue(TextStyleProperty, value); }
        }
        /// <summary>
        /// The text style property
        /// </summary>
        public static readonly DependencyProperty TextStyleProperty =
            DependencyProperty.Register("TextStyle", typeof(Style), typeof(DataLoggingSummaryMeasurementExistsControl),
                                new PropertyMetadata(null));


        /// <summary>
        /// This property is a DataTemplate that handles displaying a tick mark when the measurement Exists flag 
        /// is set to true in the DataLogging Summary window.
        /// <para>Replaces the orange bar, as to where there is no measurement exists.</para>
        /// </summary>
        /// <value>The measurement exists template.</value>
        public DataTemplate MeasurementExistsTemplate
        {
            // This template is shown when MeasurementExists is true.
            get { return (DataTemplate)GetValue(MeasurementExistsTemplateProperty); }
            set { SetValue(MeasurementExistsTemplateProperty, value); }
        }
        /// <summary>
        /// The measurement exists template property
        /// </summary>
        public static readonly DependencyProperty MeasurementExistsTemplateProperty =
            DependencyProperty.Register("MeasurementExistsTemplate", typeof(DataTemplate), typeof(DataLoggingSummaryMeasurementExistsControl),
                                new PropertyMetadata(null));

        /// <summary>
        /// This property is a DataTemplate that handles displaying an orange bar when the measurement Exists flag 
        /// is set to false in the DataLogging Summary window.
        /// </summary>
        /// <value>The measurement does not exist template.</value>
        public DataTemplate MeasurementDoesNotExistTemplate
        {
            // This template is shown when MeasurementExists is false.
            get { return (DataTemplate)GetValue(MeasurementDoesNotExistTemplateProperty); }
            set { SetValue(MeasurementDoesNotExistTemplateProperty, value); }
        }
        /// <summary>
        /// The measurement does not exist template property
        /// </summary>
        public static readonly DependencyProperty MeasurementDoesNotExistTemplateProperty =
            DependencyProperty.Register("MeasurementDoesNotExistTemplate", typeof(DataTemplate), typeof(DataLoggingSummaryMeasurementExistsControl),
                                new PropertyMetadata(null));
    }
}
