/*
 * The view only loads its XAML content. Next to it sits a one-way converter that picks a
 * Visibility from a BinauralOptionAdjustmentCompositeViewModel, based on whether its active
 * adjustment has any enabled choice.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    
    /// <summary>
    /// Interaction logic for EnvironmentManagerView.xaml
    /// </summary>
    public partial class EnvironmentManagerView : UserControl
    {
        #region Constructors
        public EnvironmentManagerView()
        {
            InitializeComponent();
        }
        #endregion
    }

    public class AvailableChoicesEnabledToVisibilityConverter : IValueConverter
    {
        #region Properties
        /// <summary>
        /// This is the result when the active adjustment has at least one enabled choice. The
        /// constructor defaults it to Visible, and the setter lets each converter instance choose
        /// another value.
        /// </summary>
        public Visibility OnAtLeastOneOptionIsEnabled { get; set; }

        public Visibility OnNoOptionsAreEnabled { get; set; }
        #endregion

        #region Constructors
        public AvailableChoicesEnabledToVisibilityConverter()
        {
            OnAtLeastOneOptionIsEnabled = Visibility.Visible;
            OnNoOptionsAreEnabled = Visibility.Collapsed;
        }
        #endregion

        #region IValueConverter Members
        /// <summary>
        /// Any input that is not a composite, or a composite with no active adjustment, gives
        /// Collapsed whatever OnNoOptionsAreEnabled holds. For example, three choices with only the
        /// second enabled give OnAtLeastOneOptionIsEnabled.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            BinauralOptionAdjustmentCompositeViewModel adjustment = value as BinauralOptionAdjustmentCompositeViewModel;

            if (adjustment != null && adjustment.ActiveAdjustment != null)
            {
                return adjustment.ActiveAdjustment.AvailableChoices.Any(c => c.IsEnabled) ? OnAtLeastOneOptionIsEnabled : OnNoOptionsAreEnabled;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
        #endregion
    }
}
