using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    /// <summary>
    /// Provides storage for checking the check box state in code.
    /// </summary>
    public static class UserControlCheckBoxPropertyEnforcer
    {
        #region Properties

        /// <summary>
        /// Registers the left dependency property.
        /// </summary>
        public static readonly DependencyProperty LeftCheckedStateProperty = DependencyProperty.RegisterAttached("LeftCheckedState", typeof(bool), typeof(UserControlCheckBoxPropertyEnforcer), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits, leftPropertyChangedCallback));

        /// <summary>
        /// Registers the right dependency property.
        /// </summary>
        public static readonly DependencyProperty RightCheckedStateProperty = DependencyProperty.RegisterAttached("RightCheckedState", typeof(bool), typeof(UserControlCheckBoxPropertyEnforcer), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits, rightPropertyChangedCallback));

        #endregion Properties

        #region Public Methodss

        /// <summary>
        /// Gets the state of the left check box.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <returns>Left check state.</returns>
        public static bool GetLeftCheckedState(DependencyObject obj)
        {
            return (bool)obj.GetValue(LeftCheckedStateProperty);
        }

        /// <summary>
        /// Sets the state of the left check box.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="value">Value to be saved.</param>
        public static void SetLeftCheckedState(DependencyObject obj, bool value)
        {
            obj.SetValue(LeftCheckedStateProperty, value);
        }

        /// <summary>
        /// Gets the state of the right check box.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <returns>Right check state.</returns>
        public static bool GetRightCheckedState(DependencyObject obj)
        {
            return (bool)obj.GetValue(RightCheckedStateProperty);
        }

        /// <summary>
        /// Sets the state of the right check box.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="value">Value to be saved.</param>
        public static void SetRightCheckedState(DependencyObject obj, bool value)
        {
            obj.SetValue(RightCheckedStateProperty, value);
        }

        #endregion Public Methodss

        #region Private Methods

        /// <summary>
        /// Callback when the left property has been changed.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="e">Dependency property changed event arguments.</param>
        private static void leftPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Get the new state.
            bool isChecked = GetLeftCheckedState(d);

            // We need to set only if the state is not checked.
            if (!isChecked && d is CheckBox)
            {
                // The cast cannot yield null because of the "is CheckBox" check above.
                CheckBox checkbox = d as CheckBox;

                // Get the view model so we can set the sate.
                BinauralBooleanAdjustmentCompositeViewModel viewModel = checkbox.DataContext as BinauralBooleanAdjustmentCompositeViewModel;

                // Check the state.
                if (viewModel != null && viewModel.LeftAdjustment != null)
                {
                    // Task will ensure the state gets changed.
                    Task task = new Task(() => viewModel.LeftAdjustment.IsSelected = isChecked);
                    // The assignment runs on a thread-pool task, not inside the property-changed
                    // callback. Because of that, it completes after WPF finishes this change and
                    // may run off the UI thread.
                    task.Start();
                }
            }
        }

        /// <summary>
        /// Callback when the right property has been changed.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="e">Dependency property changed event arguments.</param>
        private static void rightPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Get the new state.
            bool isChecked = GetRightCheckedState(d);

            // We need to set only if the state is not checked.
            if (!isChecked && d is CheckBox)
            {
                // The cast cannot yield null because of the "is CheckBox" check above.
                CheckBox checkbox = d as CheckBox;

                // Get the view model so we can set the sate.
                BinauralBooleanAdjustmentCompositeViewModel viewModel = checkbox.DataContext as BinauralBooleanAdjustmentCompositeViewModel;

                // Check the state.
                if (viewModel != null && viewModel.RightAdjustment != null)
                {
                    // Task will ensure the state gets changed.
                    Task task = new Task(() => viewModel.RightAdjustment.IsSelected = isChecked);
                    // As for the left side, the assignment runs on a thread-pool task, after this
                    // callback returns.
                    task.Start();
                }
            }
        }
        #endregion Private Methods
    }
}
