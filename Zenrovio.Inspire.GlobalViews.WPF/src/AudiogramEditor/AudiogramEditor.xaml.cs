/*
 * Code-behind for the modal audiogram editor dialog, which has separate right and left graphs. A
 * mouse press on either graph is converted from pixels to frequency and level using that graph's
 * axes and margins. The level is capped at 120 and checked against the graph's limits, then passed
 * with the matching Side to the view model in DataContext. The context menu handlers either remove
 * one point or empty a whole curve. Both read the curve from the menu item's Tag, raise the
 * curve's change notification and then ask the view model to refresh its curves. Dependency
 * properties expose the gradient toggles and the expanded state of the text input to the XAML.
 */
using Zenrovio.AudiogramModule.Data;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using Zenrovio.Shared.Controls.WPF;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    /// <summary>
    /// Interaction logic for AudiogramEditor.xaml
    /// </summary>
    public partial class AudiogramEditor : TopMostDialog
    {
        public AudiogramEditor()
        {
            InitializeComponent();
            // Set after InitializeComponent, so these values override anything the XAML assigns.
            IsModal = true;
            ShowSystemMenu = false;
        }

        /// <summary>
        /// Defaults to false, so the right gradient stays hidden until it is toggled.
        /// </summary>
        public static readonly DependencyProperty DisplayRightGradientProperty =
            DependencyProperty.Register("DisplayRightGradient", typeof(bool),
            typeof(AudiogramEditor), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Gets or sets whether the right gradient should be displayed.
        /// </summary>
        public bool DisplayRightGradient
        {
            get { return (bool)GetValue(DisplayRightGradientProperty); }
            set { SetValue(DisplayRightGradientProperty, value); }
        }

        public static readonly DependencyProperty DisplayLeftGradientProperty =
            DependencyProperty.Register("DisplayLeftGradient", typeof(bool),
            typeof(AudiogramEditor), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Gets or sets whether the left gradient should be displayed.
        /// </summary>
        public bool DisplayLeftGradient
        {
            get { return (bool)GetValue(DisplayLeftGradientProperty); }
            set { SetValue(DisplayLeftGradientProperty, value); }
        }

        /// <summary>
        /// Defaults to true, unlike the gradient flags, so the text input starts expanded.
        /// </summary>
        public static readonly DependencyProperty IsTextInputExpandedProperty =
            DependencyProperty.Register("IsTextInputExpanded", typeof(bool),
            typeof(AudiogramEditor), new FrameworkPropertyMetadata(true));
        public bool IsTextInputExpanded
        {
            get { return (bool)GetValue(IsTextInputExpandedProperty); }
            set { SetValue(IsTextInputExpandedProperty, value); }
        }

        private void rightgraphcontrol_mousedown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // The position is relative to the graph control, so the margins are subtracted
                // before FromPix turns pixels into axis values.
                Point mousePosition = e.GetPosition(RightGraphControl);
                IAxis xAxis = RightGraphControl.XAxis;
                IAxis yAxis = RightGraphControl.YAxis;
                double leftMargin = RightGraphControl.LeftMargin;
                double topMargin = RightGraphControl.TopMargin;
                double xValue = xAxis.FromPix(mousePosition.X - leftMargin);
                double yValue = yAxis.FromPix(mousePosition.Y - topMargin);
                // A click that maps above 120 is pulled down to 120 before the range check; for
                // example, a raw 124.6 becomes 120 and must still be strictly below YAxisData.Max
                // to be accepted.
                if(yValue > 120d)
                {
                    yValue = 120d;
                }
                // All four comparisons are strict, so a click exactly on a limit of either axis is
                // ignored.
                bool isWithinRange = yValue > (double)RightGraphControl.YAxisData.Min &&
                    yValue < (double)RightGraphControl.YAxisData.Max &&
                    xValue > RightGraphControl.MinX &&
                    xValue < RightGraphControl.MaxX;

                if (DataContext is AudiogramEditorViewModel viewModel && isWithinRange)
                {
                    viewModel.UpdateCurveValue(Side.Right, xValue, yValue);
                }
                // The press is marked handled even when it fell outside the range or there was no
                // view model.
                e.Handled = true;
            }
        }

        private void leftgraphcontrol_mousedown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // Same conversion as for the right graph, but measured against LeftGraphControl
                // and reported as Side.Left.
                Point mousePosition = e.GetPosition(LeftGraphControl);
                IAxis xAxis = LeftGraphControl.XAxis;
                IAxis yAxis = LeftGraphControl.YAxis;
                double leftMargin = LeftGraphControl.LeftMargin;
                double topMargin = LeftGraphControl.TopMargin;
                double xValue = xAxis.FromPix(mousePosition.X - leftMargin);
                double yValue = yAxis.FromPix(mousePosition.Y - topMargin);
                if (yValue > 120d)
                {
                    yValue = 120d;
                }
                bool isWithinRange = yValue > (double)LeftGraphControl.YAxisData.Min &&
                yValue < (double)LeftGraphControl.YAxisData.Max &&
                xValue > LeftGraphControl.MinX &&
                xValue < LeftGraphControl.MaxX;

                if (DataContext is AudiogramEditorViewModel viewModel && isWithinRange)
                {
                    viewModel.UpdateCurveValue(Side.Left, xValue, yValue);
                }
                e.Handled = true;
            }
        }

        //used to toggle left graph gradient background
        private void DisplayLeftGradientBackground(object sender, System.EventArgs e)
        {
            // Flipping the dependency property updates any XAML bound to DisplayLeftGradient.
            DisplayLeftGradient = !DisplayLeftGradient;
        }

        //used to toggle right graph gradient background
        private void DisplayRightGradientBackground(object sender, System.EventArgs e)
        {
            DisplayRightGradient = !DisplayRightGradient;
        }

        //delete a specific data point from a curve's observable collection
        private void DeletePoint(object sender, RoutedEventArgs e)
        {
            FrameworkElement menuItem = sender as FrameworkElement;

            if (menuItem != null)
            {
                // The menu item's Tag carries the owning curve and its DataContext carries the
                // clicked point; if either is missing, nothing is removed.
                AudiogramCurve audioGramCurve = menuItem.Tag as AudiogramCurve;
                AudiogramPoint point = menuItem.DataContext as AudiogramPoint;

                if (audioGramCurve != null && audioGramCurve.ObservableCurvePoints != null && point != null)
                {
                    audioGramCurve.ObservableCurvePoints.Remove(point);
                    // Removing the point changes only the collection, so the property notification
                    // is raised for bindings on ObservableCurvePoints.
                    audioGramCurve.RaiseObservableCurvePointsChanged();

                    //check if a new average needs to be calculated
                    AudiogramEditorViewModel viewModel = DataContext as AudiogramEditorViewModel;
                    if(viewModel != null)
                    {
                        viewModel.RefreshCurves();
                    }
                }
            }
        }

        //delete a curve's observable collection
        private void DeleteCurve(object sender, RoutedEventArgs e)
        {
            FrameworkElement menuItem = sender as FrameworkElement;

            if (menuItem != null)
            {
                AudiogramCurve curve = menuItem.Tag as AudiogramCurve;
                if(curve != null)
                {
                    // A new empty collection replaces the old one instead of clearing it, so the
                    // previous instance keeps its points for anything still holding it; the setter
                    // raises PropertyChanged and the next call raises it again.
                    curve.ObservableCurvePoints = new ObservableCollection<AudiogramPoint>();
                    curve.RaiseObservableCurvePointsChanged();
                    //check if a new average needs to be calculated
                    AudiogramEditorViewModel viewModel = DataContext as AudiogramEditorViewModel;
                    if(viewModel != null)
                    {
                        viewModel.RefreshCurves();
                    }
                }
            }
        }
    }
}
