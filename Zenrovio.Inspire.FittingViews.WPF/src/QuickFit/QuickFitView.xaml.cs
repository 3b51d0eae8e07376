/*
 * Code-behind for the quick fit view that reports control clicks to TrackData and passes hover
 * changes to the view model. Each fixed button handler sends its own label to
 * TrackData.QuickFitControlClicked. On the first render, a DataTrackingWpfHelper is set up with
 * five adjustment-control UIDs and walks this view. Its ControlClicked events go to the same
 * TrackData call, using the helper's ControlID. Mouse enter and leave on up-down controls set or
 * clear hover state, but only when the DataContext is a QuickFitViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Zenrovio.DataTracking;
using Zenrovio.DataTracking.WPFHelper;
using Zenrovio.Inspire.Controls.General.WPF;
 
namespace Zenrovio.Inspire.FittingViews.WPF.QuickFit
{
    /// <summary>
    /// A Quick Fit View class for displaying user controls.
    /// </summary>
    public partial class QuickFitView
    {
        #region Private Fields
 
        /// <summary>
        /// Stays null until the first OnRender call, so no helper clicks are reported before the
        /// view has rendered once.
        /// </summary>
        private DataTrackingWpfHelper _dataTrackingWpfHelper;
 
        #endregion
 
        #region Constructor(s)
 
        /// <summary>
        /// Construct the Quick Fit View.
        /// </summary>
        public QuickFitView()
        {
            InitializeComponent();
        }
        #endregion
 
        #region Private Methods
 
        private void ExperienceManager_Click(object sender, RoutedEventArgs e)
        {
            // The string literal is the value recorded for this button.
            TrackData.QuickFitControlClicked("Experience Manager");
        }
 
        private void AFIButton_Click(object sender, RoutedEventArgs e)
        {
            TrackData.QuickFitControlClicked("AFI");
        }
 
        private void SelfCheckButton_Click(object sender, RoutedEventArgs e)
        {
            TrackData.QuickFitControlClicked("Self Check");
        }
 
        private void SelfLearningButton_Click(object sender, RoutedEventArgs e)
        {
            TrackData.QuickFitControlClicked("Self Learning");
        }

        private void SoundpointButton_Click(object sender, RoutedEventArgs e)
        {
            TrackData.QuickFitControlClicked("SoundPoint");
        }
 
        private void UserControlsButton_Click(object sender, RoutedEventArgs e)
        {
            TrackData.QuickFitControlClicked("User Controls");
        }
 
        #endregion

        #region DataTracking Methods

        /// <summary>
        /// Overrides the OnRender method in Visual for enumerating the visual for data tracking. 
        /// </summary>
        /// <param name="drawingContext">The drawing context for rendering the visual.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // OnRender can run many times, so the null check keeps setup to one run; without it
            // the handler would be subscribed again on each render and clicks would be reported
            // more than once.
            if (_dataTrackingWpfHelper == null)
            {
                _dataTrackingWpfHelper = new DataTrackingWpfHelper();
                _dataTrackingWpfHelper.ControlClicked += _dataTrackingWpfHelper_ControlClicked;
                _dataTrackingWpfHelper.AddControlUIDToTrack("quickFit_occlusionAdjustmentControl");
                _dataTrackingWpfHelper.AddControlUIDToTrack("quickFit_lowFrequencyGainAdjustmentControl");
                _dataTrackingWpfHelper.AddControlUIDToTrack("quickFit_maxOutputAdjustmentControl");
                _dataTrackingWpfHelper.AddControlUIDToTrack("quickFit_highFrequencyGainAdjustmentControl");
                _dataTrackingWpfHelper.AddControlUIDToTrack("quickFit_overallGainAdjustmentControl");
                // Called once, with this view as the root, after all five UIDs have been added.
                _dataTrackingWpfHelper.EnumVisual(this);
            }
        }

        private void _dataTrackingWpfHelper_ControlClicked(object sender, EventArgs e)
        {
            // The identifier comes from the helper's ControlID property, not from the event
            // arguments.
            TrackData.QuickFitControlClicked(_dataTrackingWpfHelper.ControlID);
        }
        #endregion

        private void UpDownSingleContextControl_MouseEnter(object sender, MouseEventArgs e)
        {
            // The pattern match skips the update when DataContext is null or another type.
            if (DataContext is QuickFitViewModel qfvm)
            {
                // If the sender is not a DependencyObject, the cast passes null.
                var context = Zenrovio.Inspire.Controls.General.WPF.AdjustmentBinding.GetBinauralAdjustmentContext(sender as DependencyObject);
                qfvm.UpdateHoverState(context);
            }
        }

        private void UpDownSingleContextControl_MouseLeave(object sender, MouseEventArgs e)
        {
            if (DataContext is QuickFitViewModel qfvm)
            {
                qfvm.ClearHoverState();
            }
        }
    }
}
