/*
 * Code-behind for a user control that exposes a header string, a dual-style text view model and a
 * generic table view model as dependency properties. Each defaults to null, and a host can set or
 * bind them. The constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for DeviceGuideTableSectionControl.xaml
    /// </summary>
    public partial class DeviceGuideTableSectionControl : UserControl
    {
        /// <summary>
        /// Header Dependency Property
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(string), typeof(DeviceGuideTableSectionControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the Header 
        /// </summary>
        public string Header
        {
            // Values are read and written through the dependency property system rather than a
            // backing field, so bindings and styles can supply them. The cast yields null while
            // nothing is set.
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// DualStyleText Dependency Property
        /// </summary>
        public static readonly DependencyProperty DualStyleTextProperty =
            DependencyProperty.Register("DualStyleText", typeof(DualStyleTextBlockViewModel), typeof(DeviceGuideTableSectionControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the DualStyleText 
        /// </summary>
        public DualStyleTextBlockViewModel DualStyleText
        {
            get { return (DualStyleTextBlockViewModel)GetValue(DualStyleTextProperty); }
            set { SetValue(DualStyleTextProperty, value); }
        }

        /// <summary>
        /// TableData Dependency Property
        /// </summary>
        public static readonly DependencyProperty TableDataProperty =
            DependencyProperty.Register("TableData", typeof(GenericTableViewModel), typeof(DeviceGuideTableSectionControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the TableData 
        /// </summary>
        public GenericTableViewModel TableData
        {
            // All three properties follow the same pattern. Each is registered on
            // DeviceGuideTableSectionControl with no change callback, so setting one runs no code
            // in this class.
            get { return (GenericTableViewModel)GetValue(TableDataProperty); }
            set { SetValue(TableDataProperty, value); }
        }

        public DeviceGuideTableSectionControl()
        {
            InitializeComponent();
        }
    }
}
