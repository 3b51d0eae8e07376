/*
 * Adapts a four-position sprinkler adjustment so the UI sees only its enabled positions, hosts the
 * code-behind for the user controls view, and decides when a tinnitus stimulus alert is shown. The
 * proxy turns each visible index into the matching real index of the wrapped adjustment and back,
 * swapping real positions 2 and 3 for a binaural side. When the taper's enabled states change, the
 * proxy raises PositionsRecalculated so listeners can re-read its filtered lists. The view
 * forwards the accordion's size to its view model, both on resize and when the data context
 * changes. The converter combines five bound flags into a Visibility.
 */
using Zenrovio.DataTracking;
using Zenrovio.Inspire.Controls.General.WPF;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls
{
    internal sealed class VCSprinklerAndDirectionProxy : Framework.FittingLogicCore.FittingAdjustments.FittingAdjustmentProxy
    {
        private readonly Hia.Audiology.Side _Side;

        public VCSprinklerAndDirectionProxy(Hia.Audiology.Instrument.IAdjustment sprinkler, Hia.Audiology.Side side)
            : base(sprinkler)
        {
            _Side = side;
            // Only a wrapped adjustment with exactly four performance strings is hooked to
            // enabled-state changes, so other adjustments never raise PositionsRecalculated.
            if (base.PerformanceStringList.Length == 4)
            {
                CalculateRRLLPositions();
                sprinkler.Taper.EnabledStateChanged += sprinkler_PositionChangeAttempted;
            }
        }

        private void sprinkler_PositionChangeAttempted(object sender, EventArgs e)
        {
            CalculateRRLLPositions();
        }

        private void CalculateRRLLPositions()
        {
            if (PositionsRecalculated != null)
            {
                PositionsRecalculated(this, EventArgs.Empty);
            }
        }

        public event EventHandler PositionsRecalculated;

        public override Hia.Audiology.Instrument.Taper Taper
        {
            get
            {
                // Only enabled entries are kept, so an index into this taper is a visible position
                // and lines up with PerformanceStringList.
                return new Hia.Audiology.Instrument.Taper(base.Taper.Where((v, i) => base.Taper.EnabledStates[i]));
            }
        }

        public override string[] PerformanceStringList
        {
            get
            {
                var performanceStrings = base.PerformanceStringList;
                // With four taper entries, the first two labels are kept and the last two are
                // swapped for translated manual labels; the filter below then indexes
                // EnabledStates by label index, so it must be at least as long as the list.
                if (base.Taper.Count == 4)
                {
                    performanceStrings = new string[]
                    {
                        // MPM Manual RRLL sprinkler positions
                        base.PerformanceStringList[0],
                        base.PerformanceStringList[1],
                        Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.SprinklerPositionRLManual),
                        Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.SprinklerPositionLRManual),
                    };
                }

                return performanceStrings.Where((s, i) => base.Taper.EnabledStates[i]).ToArray();
            }
        }

        public override string PerformanceString
        {
            get
            {
                // Position is a visible index, so it indexes the filtered list, not the base one.
                return PerformanceStringList[Position];
            }
        }

        /// <summary>
        /// Counts the enabled slots up to and including realPosition, minus one; with enabled
        /// states [T,F,T,T], real 2 gives 1, real 1 gives 0, and a disabled slot 0 gives -1.
        /// </summary>
        private int GetFakePosition(int realPosition)
        {
            int position = -1;
            for (int i = 0; i <= realPosition; i++)
            {
                if ((base.Taper.EnabledStates[i]))
                {
                    position++;
                }
            }

            return position;
        }

        /// <summary>
        /// Steps to the next enabled slot once per visible index; with enabled states [T,F,T,T],
        /// visible 1 skips disabled slot 1 and returns real 2.
        /// </summary>
        private int GetRealPosition(int fakePosition)
        {
            int currentAvailablePosition = -1;
            for (int i = 0; i <= fakePosition; i++)
            {
                currentAvailablePosition++;
                while (currentAvailablePosition <= base.Taper.Count && base.Taper.EnabledStates[currentAvailablePosition] == false)
                {
                    currentAvailablePosition++;
                }
            }

            return currentAvailablePosition;
        }

        public override int Position
        {
            get
            {
                int position;
                // For a binaural side, real positions 2 and 3 trade places before mapping, so base
                // position 3 is shown where real 2 would be and vice versa.
                if (_Side == Hia.Audiology.Side.Binaural && base.Position >= 2)
                {
                    position = (base.Position == 3 ? GetFakePosition(2) : GetFakePosition(3));
                }
                else
                {
                    position = GetFakePosition(base.Position);
                }
                return position;
            }
            set
            {
                var realPosition = GetRealPosition(value);
                // Undoes the swap made in the getter, so setting a value and reading it back gives
                // the same visible index.
                if (_Side == Hia.Audiology.Side.Binaural && realPosition >= 2)
                {
                    realPosition = (realPosition == 3 ? 2 : 3);
                }
                base.Position = realPosition;
            }
        }

        public override string UndoText
        {
            get
            {
                // The undo label names the current visible position through PerformanceString.
                var performanceString = PerformanceString;
                return Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.SprinklerPositionUndo) + ": " + performanceString;
            }
        }

        public override void Dispose()
        {
            _RealAdjustment.Taper.EnabledStateChanged -= sprinkler_PositionChangeAttempted;
            base.Dispose();
        }
    }

    /// <summary>
    /// Interaction logic for UserControlsView.xaml
    /// </summary>
    [Export(typeof(UserControlsView))]
    public partial class UserControlsView : UserControl
    {
        public UserControlsView()
        {
            InitializeComponent();
            DataContextChanged += UserControlsView_DataContextChanged;
        }

        private void AutomationTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;

            // A click toggles selection only when both the element and its boolean adjustment view
            // model are enabled; any other data context is ignored.
            if (element.IsEnabled == true)
            {
                IBooleanAdjustmentViewModel viewModel = element.DataContext as IBooleanAdjustmentViewModel;
                if (viewModel != null && viewModel.IsEnabled == true)
                {
                    viewModel.IsSelected = !viewModel.IsSelected;
                }
            }
        }

        private void SelfLearningButton_Click(object sender, RoutedEventArgs e)
        {
            // Records the click under a fixed label through the tracking service; the button's
            // behaviour comes from elsewhere.
            TrackData.QuickFitControlClicked("Self Learning");
        }

        private void userControlAccordion_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UserControlsViewModel viewModel = DataContext as UserControlsViewModel;

            if (viewModel != null) // NOTE: Render Performance Note calling UpdateColumsWidth during a sizechange for the grid and panel causes double renders
            {
                viewModel.OnAccordionSizeChanged(e.NewSize);
            }
        }

        private void UserControlsView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UserControlsViewModel viewModel = DataContext as UserControlsViewModel;

            if (viewModel != null) // NOTE: Render Performance Note calling UpdateColumsWidth during a sizechange for the grid and panel causes double renders
            {
                // A new data context raises no SizeChanged, so the accordion's current ActualWidth
                // and ActualHeight are pushed at once; before the first layout pass both are 0.
                viewModel.OnAccordionSizeChanged(new Size(userControlAccordion.ActualWidth, userControlAccordion.ActualHeight));
            }
        }
    }

    public class TinnitusStimulusAlertVisibilityConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Each of the five values must be in this order, and anything not a bool, such as an
            // unset binding value, counts as false.
            bool selfLearningMatches = (values[0] is bool) ? (bool)values[0] : false;
            bool isHidden = (values[1] is bool) ? (bool)values[1] : false;
            bool hasCoupling = (values[2] is bool) ? (bool)values[2] : false;
            bool isSimultaneousMode = (values[3] is bool) ? (bool)values[3] : false;
            bool isForSinglePureTone = (values[4] is bool) ? (bool)values[4] : false;

            // Visible when self-learning does not match and either the hidden flag is set or
            // coupling, simultaneous mode and single pure tone are all true; with inputs false,
            // false, true, true, true the alert shows.
            if (selfLearningMatches == false && (isHidden == true || (hasCoupling == true && isSimultaneousMode == true && isForSinglePureTone == true)))
            {
                return Visibility.Visible;
            }

            // Hidden rather than Collapsed, so the alert keeps its layout space when not shown.
            return Visibility.Hidden;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter works one way only; a two-way binding through it throws here.
            throw new System.NotSupportedException();
        }
    }
}
