/*
 * Code-behind for a user control that shows left and right checkboxes bound to hearing-aid
 * adjustment view models. It exposes three dependency properties for the XAML to bind. It forwards
 * mouse input to whatever IBooleanAdjustmentViewModel is the clicked or hovered element's
 * DataContext: a label click toggles selection and hovering sets preview. When the grid's
 * DataContext is a binaural composite, both checkboxes share one preview state.
 */
using Zenrovio.Hia.Audiology;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Interaction logic for BinauralCheckBoxControl.xaml
    /// </summary>
    public partial class BinauralCheckBoxControl : UserControl
    {
        /// <summary>
        /// Defaults to true when not set.
        /// </summary>
        public static readonly DependencyProperty CenterOnMonauralProperty = DependencyProperty.Register(
            "CenterOnMonaural",
            typeof(bool),
            typeof(BinauralCheckBoxControl),
            new UIPropertyMetadata(true));

        /// <summary>
        /// Defaults to Side.Binaural, so both sides are enabled unless told otherwise.
        /// </summary>
        public static readonly DependencyProperty EnabledSideProperty = DependencyProperty.Register(
            "EnabledSide",
            typeof(Side),
            typeof(BinauralCheckBoxControl),
            new UIPropertyMetadata(Side.Binaural));

        /// <summary>
        /// Defaults to false, so the label is hidden unless set.
        /// </summary>
        public static readonly DependencyProperty IsLabelDisplayedProperty = DependencyProperty.Register(
            "IsLabelDisplayed",
            typeof(bool),
            typeof(BinauralCheckBoxControl),
            new UIPropertyMetadata(false));

        public BinauralCheckBoxControl()
        {
            InitializeComponent();
        }
        #region Properties
        public bool CenterOnMonaural
        {
            get { return (bool)GetValue(CenterOnMonauralProperty); }
            set { SetValue(CenterOnMonauralProperty, value); }
        }

        public Side EnabledSide
        {
            get { return (Side)GetValue(EnabledSideProperty); }
            set { SetValue(EnabledSideProperty, value); }
        }

        public bool IsLabelDisplayed
        {
            get { return (bool)GetValue(IsLabelDisplayedProperty); }
            set { SetValue(IsLabelDisplayedProperty, value); }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Clicking a label flips IsSelected on its view model. Disabled labels and DataContexts
        /// that are not IBooleanAdjustmentViewModel are ignored.
        /// </summary>
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement senderElement = sender as FrameworkElement;
            if (senderElement.IsEnabled) 
            { 
                var bindedCheckbox = senderElement.DataContext as IBooleanAdjustmentViewModel;
                if (bindedCheckbox != null)
                {
                    bindedCheckbox.IsSelected = !bindedCheckbox.IsSelected;
                }
            }
        }

        /// <summary>
        /// Hovering marks the view model as previewed. The matching MouseLeave handler clears it.
        /// </summary>
        private void GraphicButton_MouseEnter(object sender, MouseEventArgs e)
        {
            var bindedCheckbox = (sender as FrameworkElement).DataContext as IBooleanAdjustmentViewModel;
            if (bindedCheckbox != null)
            {
                bindedCheckbox.IsPreviewed = true;
            }
        }

        private void GraphicButton_MouseLeave(object sender, MouseEventArgs e)
        {
            var bindedCheckbox = (sender as FrameworkElement).DataContext as IBooleanAdjustmentViewModel;
            if (bindedCheckbox != null)
            {
                bindedCheckbox.IsPreviewed = false;
            }
        }
        /// <summary>
        /// Runs whenever the grid's DataContext changes. Only a
        /// BinauralBooleanAdjustmentCompositeViewModel gets these bindings.
        /// </summary>
        private void containerGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (containerGrid.DataContext is BinauralBooleanAdjustmentCompositeViewModel)
            {
                // The binding is resolved through the grid by ElementName, so it follows the
                // composite's IsPreviewed. TwoWay mode lets a checkbox that sets its own
                // IsPreviewed write back to the composite, which then pushes the value to the
                // other checkbox.
                Binding isPreviewedBinding = new Binding("DataContext.IsPreviewed")
                {
                    ElementName = nameof(containerGrid),
                    Mode = BindingMode.TwoWay
                };

                // The same binding object is applied to both checkboxes, so each gets its own
                // binding to the one shared source.
                _rightCheckbox.SetBinding(PreviewableCheckbox.IsPreviewedProperty, isPreviewedBinding);
                _leftCheckbox.SetBinding(PreviewableCheckbox.IsPreviewedProperty, isPreviewedBinding);
            }
        }
        #endregion
    }
}
