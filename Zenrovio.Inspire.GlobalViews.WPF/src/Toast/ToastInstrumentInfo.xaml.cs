namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    using System.Windows;
    using System.Windows.Controls;
    using Zenrovio.Hia.Audiology;

    /// <summary>
    /// Interaction logic for ToastInstrumentInfo.xaml
    /// </summary>
    public partial class ToastInstrumentInfo : UserControl
    {
        /// <summary>
        /// Is Aids Read Only property
        /// </summary>
        public static readonly DependencyProperty IsAidsReadOnlyProperty =
            DependencyProperty.Register(
            "IsAidsReadOnly", 
            typeof(bool), 
            typeof(DetectedAidControl), 
            new UIPropertyMetadata(false));

        /// <summary>
        /// Initializes a new instance of the <see cref="ToastInstrumentInfo"/> class.
        /// </summary>
        public ToastInstrumentInfo()
        {
            // IsAidsReadOnly is registered with DetectedAidControl as its owner type, not this
            // control; its default is false.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets a value indicating whether is AIDS read only.
        /// </summary>
        public bool IsAidsReadOnly
        {
            get
            {
                return (bool)GetValue(IsAidsReadOnlyProperty);
            }

            set
            {
                SetValue(IsAidsReadOnlyProperty, value);
            }
        }
    }
}
