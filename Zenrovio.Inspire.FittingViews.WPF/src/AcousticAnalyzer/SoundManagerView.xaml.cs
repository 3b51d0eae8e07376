namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{

    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.UserPreferences;
    using Zenrovio.Shared.Controls.WPF;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Framework.FittingLogicCore;

    using Zenrovio.Inspire.FittingViews.WPF;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
    using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
    using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;

    /// <summary>
    /// UI class that displays a list of AAT Comfort classes and allows the user to adjust their strengths.
    /// </summary>
    public partial class SoundManagerView : UserControl
    {
        /// <summary>
        /// Identifies the <see cref="AttachedAdornerInfo"/> Dependency Property.
        /// </summary>
        private static readonly DependencyProperty AttachedAdornerInfoProperty =
            DependencyProperty.Register("AttachedAdornerInfo", typeof(AdornerInfo), typeof(SoundManagerView), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundManagerView"/> class.
        /// </summary>
        public SoundManagerView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// A TextBlock is clicked. Display simple settings.
        /// </summary>
        /// <param name="sender">The TextBlock which was clicked.</param>
        /// <param name="e">The event parameters.</param>
        private void TextBlock_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The sender is cast directly, so this handler only works where the TextBlock's
            // DataContext is a ComfortClassViewModel. Any other DataContext throws.
            var comp = (ComfortClassViewModel)((TextBlock)sender).DataContext;

            var popup = new System.Windows.Controls.Primitives.Popup
            {
                Width = 272,
                Height = 148,
                AllowsTransparency = true,
                PlacementTarget = (TextBlock)sender,
                Placement = System.Windows.Controls.Primitives.PlacementMode.Center,
                VerticalOffset = 88
            };

            // The popup is not in the visual tree of this view, so the transmitter side is bound
            // explicitly from this view's DataContext.
            var binding = new Binding("DataContext.CrosTransmitterSide") { Source = this };
            BindingOperations.SetBinding(popup, CrosProperties.CrosVisibilityRulesTransmitterSideProperty, binding);

            UIElement options = new PopupSingleOptionRange
            {
                Width = 272,
                Height = 148,
                HeaderText = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_TimeConstants_DialogHeader_Txt), comp.SoundClassText),
                LeftLabelText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_Comfort_Simple_Setting_Low_Txt),
                RightLabelText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_Comfort_Simple_Setting_High_Txt),
                ShowFootnote = true,
                Footnote = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_TimeConstant_FootNote_Txt),
                Adjustment = comp.TimeConstantsAdjustment
            };

            popup.Child = options;
            // With StaysOpen false, a click outside the popup closes it. No reference is kept, so
            // each click creates a new popup.
            popup.StaysOpen = false;
            popup.IsOpen = true;

            Zenrovio.DataTracking.TrackData.DialogVisited("FittingViewType.TopazFeatures.TimeConstants");
        }

        /// <summary>
        /// The ListBox selection changed. Update the slider control.
        /// </summary>
        /// <param name="sender">The ListBox.</param>
        /// <param name="e">The event parameters.</param>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var soundLevelsListBox = sender as ListBox;

            var viewModel = soundLevelsListBox.SelectedItem as ComfortClassAdjustmentViewModel;
            var soundLevelsListBoxItem = soundLevelsListBox.ItemContainerGenerator.ContainerFromItem(viewModel) as ListBoxItem;

            var adornerLayer = AdornerLayer.GetAdornerLayer(soundLevelsListBox);

            // If I need to change the appearance of the existing attached Adorner
            if (this.AttachedAdornerInfo != null)
            {
                if (adornerLayer != null)
                {
                    adornerLayer.Remove(this.AttachedAdornerInfo.Adorner);
                }

                this.AttachedAdornerInfo = null;
            }

            // A null view model means nothing is selected or the selected item is not a
            // ComfortClassAdjustmentViewModel. The old adorner has already been removed by this
            // point.
            if (viewModel == null)
            {
                return;
            }

            // Don't display adjustment control if class isn't enabled
            if (!viewModel.IsMemoryEnabled)
            {
                return;
            }

            // The container is looked up from the item, so the template resource is resolved from
            // the item's own resource scope.
            UpDownControl upDownControl = new UpDownControl
            {
                Template = soundLevelsListBoxItem.FindResource("upDownControlTemplate") as ControlTemplate,
                Height = soundLevelsListBoxItem.ActualHeight * 2,
                DataContext = viewModel,
                AdjustmentSide = viewModel.CurrentSide
            };
            Binding bindingWidth = new Binding();
            bindingWidth.Path = new PropertyPath("ActualWidth");
            bindingWidth.Source = soundLevelsListBoxItem;
            upDownControl.SetBinding(UpDownControl.WidthProperty, bindingWidth);
            // The adorner is rebuilt on every selection change, so the bindings below are attached
            // to each new UpDownControl.
            Binding bindingDecrementCommand = new Binding();
            bindingDecrementCommand.Path = new PropertyPath("ActiveAdjustment.IncrementCommand");
            bindingDecrementCommand.Source = viewModel.UpDownBinauralVM;
            upDownControl.SetBinding(UpDownControl.DecrementCommandProperty, bindingDecrementCommand);
            Binding bindingIncrementCommand = new Binding();
            bindingIncrementCommand.Path = new PropertyPath("ActiveAdjustment.DecrementCommand");
            bindingIncrementCommand.Source = viewModel.UpDownBinauralVM;
            upDownControl.SetBinding(UpDownControl.IncrementCommandProperty, bindingIncrementCommand);
            Binding bindingBnrSequence = new Binding();
            bindingBnrSequence.Path = new PropertyPath("ActiveAdjustment.AdjustmentSequence");
            bindingBnrSequence.Source = viewModel.UpDownBinauralVM;
            upDownControl.SetBinding(UpDownControl.AdjustmentSequenceProperty, bindingBnrSequence);

            // The control is twice the item's height and lifted by half of it, so it spans from
            // half a row above the item to half a row below it.
            var myAdorner = new UIElementAdorner<UpDownControl>(soundLevelsListBoxItem, upDownControl)
            {
                OffsetTop = -(soundLevelsListBoxItem.ActualHeight / 2)
            };
            // If no adorner layer is found, the adorner is not shown but is still stored, so the
            // next selection change still clears the stored info.
            if (adornerLayer != null) adornerLayer.Add(myAdorner);
            // The stored info is what the next selection change uses to remove this adorner, so
            // only one up/down control is attached at a time.
            this.AttachedAdornerInfo = new AdornerInfo
            {
                Adorner = myAdorner,
                ListBoxItem = soundLevelsListBoxItem,
            };
        }

        /// <summary>
        /// The ListBox lost focus. Remove the UpDownControl if one is displayed.
        /// </summary>
        /// <param name="sender">The ListBox.</param>
        /// <param name="e">The event parameters.</param>
        private void ListBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var listBox = sender as ListBox;
            // Clearing the selection raises SelectionChanged, which removes the up/down adorner.
            listBox.SelectedItem = null;
        }

        /// <summary>
        /// The UserControl was clicked. Clear focus from previously focused item.
        /// </summary>
        /// <param name="sender">The UserControl.</param>
        /// <param name="e">The event parameters.</param>
        private void UserControl_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Taking keyboard focus onto the control makes the ListBox lose focus, which clears
            // its selection.
            Keyboard.Focus(this);
        }

        /// <summary>
        /// A capability to attach some custom info to this class
        /// </summary>
        private AdornerInfo AttachedAdornerInfo
        {
            get
            {
                return (AdornerInfo)GetValue(AttachedAdornerInfoProperty);
            }

            set
            {
                SetValue(AttachedAdornerInfoProperty, value);
            }
        }

        /// <summary>
        /// Handles what happens when repeat-button is clicked.
        /// Base on that information we decided to muting the other ear or not.
        /// </summary>
        /// <param name="sender">Graphic control in question.</param>
        /// <param name="e">Any event arguments.</param>
        private void PART_IncrementRepeatButton_Click(object sender, RoutedEventArgs e)
        {
            GraphicButton incrementDecrementRepeatButton = (GraphicButton)sender;

            // Only spatial hearing rows are tracked. On other rows the button does nothing here
            // beyond its own command.
            if (incrementDecrementRepeatButton.DataContext is SpatialHearingAdjustmentViewModel)
            {
                ((SpatialHearingAdjustmentViewModel)incrementDecrementRepeatButton.DataContext).DataTrackManualSpatialHearingChange(true);
            }
        }

        /// <summary>
        /// Handles what happens when repeat-button is clicked.
        /// Base on that information we decided to muting the other ear or not.
        /// </summary>
        /// <param name="sender">Graphic control in question.</param>
        /// <param name="e">Any event arguments.</param>
        private void PART_DecrementRepeatButton_Click(object sender, RoutedEventArgs e)
        {
            GraphicButton incrementDecrementRepeatButton = (GraphicButton)sender;

            if (incrementDecrementRepeatButton.DataContext is SpatialHearingAdjustmentViewModel)
            {
                ((SpatialHearingAdjustmentViewModel)incrementDecrementRepeatButton.DataContext).DataTrackManualSpatialHearingChange(false);
            }
        }
    }
}
