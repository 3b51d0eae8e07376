/*
 * Code-behind for the acoustic analyzer view that builds parts of the UI in code. Clicking a
 * comfort-class text opens a time-constant popup. Selecting an item in a list box lays an up/down
 * adjustment control over that item as an adorner. Only one such adorner is tracked at a time, in
 * a privately registered dependency property, so each selection change can remove the previous
 * one. Losing focus clears the selection, and that selection change takes the adorner away; the
 * repeat-button handlers only record data-tracking events for spatial hearing changes.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    using System.Globalization;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using Zenrovio.DataTracking;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using UserControl = System.Windows.Controls.UserControl;

    using InspireStringKeys = InspireStringEnums.InspireStringKeys;

    /// <summary>
    /// For displays information that is of clinical importance regarding the acoustic
    /// behavior of a remote microphone (UI Part) while applied to a listener's hearing instrument.
    /// </summary>
    public partial class AcousticAnalyzerView : UserControl
    {
        #region Private Fields

        /// <summary>
        /// To enable attached property.
        /// </summary>
        private static readonly DependencyProperty AttachedAdornerInfoProperty =
            DependencyProperty.Register(
                nameof(AttachedAdornerInfo),
                typeof(AdornerInfo),
                typeof(AcousticAnalyzerView),
                new FrameworkPropertyMetadata(null));

        #endregion Private Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="AcousticAnalyzerView"/> class.
        /// </summary>
        public AcousticAnalyzerView()
        {
            this.InitializeComponent();
        }

        private void TextBlock_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The hard casts expect the sender to be a TextBlock whose DataContext is a
            // ComfortClassViewModel; any other sender or context throws InvalidCastException.
            ComfortClassViewModel comfortClassViewModel = (ComfortClassViewModel)((System.Windows.Controls.TextBlock)sender).DataContext;

            // The popup matches the content's 272 by 148 size, is centred on the clicked text
            // block, and is then moved 88 units down.
            Popup popup = new Popup
            {
                Width = 272,
                Height = 148,
                AllowsTransparency = true,
                PlacementTarget = (System.Windows.UIElement)sender,
                Placement = PlacementMode.Center,
                VerticalOffset = 88
            };

            // The popup is never added to this view's tree, so the CROS transmitter side is bound
            // explicitly, with this view as the source of the DataContext path.
            Binding binding = new Binding("DataContext.CrosTransmitterSide")
            {
                Source = this
            };

            BindingOperations.SetBinding(popup, CrosProperties.CrosVisibilityRulesTransmitterSideProperty, binding);

            // The header text inserts the class's sound class text into the translated title
            // format, and the range control edits that class's time constants adjustment.
            System.Windows.UIElement popupContent = new PopupSingleOptionRange
            {
                Width = 272,
                Height = 148,
                HeaderText = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.TimeConstantPopupTitle), comfortClassViewModel.SoundClassText),
                LeftLabelText = UITranslator.GetString(InspireStringKeys.Slow),
                RightLabelText = UITranslator.GetString(InspireStringKeys.Fast),
                ShowFootnote = true,
                Footnote = UITranslator.GetString(InspireStringKeys.TimeConstantPopupFootnote),
                Adjustment = comfortClassViewModel.TimeConstantsAdjustment
            };

            popup.Child = popupContent;
            // With StaysOpen false, a click outside the popup closes it, so no handler is needed
            // to close it.
            popup.StaysOpen = false;
            popup.IsOpen = true;

            // Each opening records a visit to the time constants dialog.
            TrackData.DialogVisited("FittingViewType.TopazFeatures.TimeConstants");
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The list box that triggers this event.
            ListBox listBox = sender as ListBox;

            // The item in the listbox that triggered this event.
            ComfortClassAdjustmentViewModel selectedItem = listBox.SelectedItem as ComfortClassAdjustmentViewModel;

            // The visual container for the item in the listbox that triggered this event.
            ListBoxItem listBoxItem = listBox.ItemContainerGenerator.ContainerFromItem(selectedItem) as ListBoxItem;

            // Adorner adding and removing should happen in this method. In other methods
            // (such as ListBox_LostFocus) you cannot even access listBox.ItemContainerGenerator.ContainerFromItem
            // because it is null and so you'd have to hold all sorts of record
            AdornerLayer myAdornerLayer = AdornerLayer.GetAdornerLayer(listBox);
            // The previous adorner is removed before anything else, even when the selection was
            // cleared, so at most one up/down control is ever shown.
            AdornerInfo info = this.AttachedAdornerInfo;

            if (info != null)
            {
                myAdornerLayer?.Remove(info.Adorner);
                this.AttachedAdornerInfo = null;
            }

            // The selected item is null when the selection was cleared, for example by
            // ListBox_LostFocus, and then only the removal above takes effect.
            if (null == selectedItem)
            {
                return;
            }

            // Items whose memory is disabled get no adjustment control.
            if (!selectedItem.IsMemoryEnabled)
            {
                return;
            }

            // The control is twice as tall as the item; with the top offset of minus half the item
            // height it is centred on the item, e.g. a 20-unit item gives a 40-unit control
            // spanning 10 above to 10 below it.
            UpDownControl adjustmentUpDownControl = new UpDownControl
            {
                Template = listBoxItem.FindResource("upDownControlTemplate") as ControlTemplate,
                Height = listBoxItem.ActualHeight * 2,
                DataContext = selectedItem,
                AdjustmentSide = selectedItem.CurrentSide
            };

            // Binding to ActualWidth keeps the control as wide as the item when the item is
            // resized.
            Binding binding = new Binding("ActualWidth") { Source = listBoxItem };
            adjustmentUpDownControl.SetBinding(FrameworkElement.WidthProperty, binding);

            binding = new Binding("ActiveAdjustment.IncrementCommand") { Source = selectedItem.UpDownBinauralVM };
            adjustmentUpDownControl.SetBinding(UpDownControl.DecrementCommandProperty, binding);

            binding = new Binding("ActiveAdjustment.DecrementCommand") { Source = selectedItem.UpDownBinauralVM };
            adjustmentUpDownControl.SetBinding(UpDownControl.IncrementCommandProperty, binding);

            binding = new Binding("ActiveAdjustment.AdjustmentSequence") { Source = selectedItem.UpDownBinauralVM };
            adjustmentUpDownControl.SetBinding(UpDownControl.AdjustmentSequenceProperty, binding);

            UIElementAdorner<UpDownControl> adjustmentDisplayAdorner = new UIElementAdorner<UpDownControl>(listBoxItem, adjustmentUpDownControl)
            {
                OffsetTop = -listBoxItem.ActualHeight / 2
            };

            // If the list box has no adorner layer, nothing is shown, but the info below is still
            // stored and removal is skipped later.
            myAdornerLayer?.Add(adjustmentDisplayAdorner);

            // This record is what the next selection change reads to remove this adorner.
            this.AttachedAdornerInfo = new AdornerInfo { Adorner = adjustmentDisplayAdorner, ListBoxItem = listBoxItem };
        }

        // Without this Adorner remains visible after losing focus.
        private void ListBox_LostFocus(object sender, RoutedEventArgs e)
        {
            (sender as ListBox).SelectedItem = null;
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the view moves keyboard focus onto the view itself.
            Keyboard.Focus(this);
        }

        /// <summary>
        /// Holds the adorner currently shown, or null when none is attached.
        /// </summary>
        private AdornerInfo AttachedAdornerInfo
        {
            get { return (AdornerInfo)this.GetValue(AttachedAdornerInfoProperty); }
            set { this.SetValue(AttachedAdornerInfoProperty, value); }
        }

        /// <summary>
        /// Only a SpatialHearingAdjustmentViewModel context is tracked; true marks an increase, and
        /// other contexts are ignored.
        /// </summary>
        private void PART_IncrementRepeatButton_Click(object sender, RoutedEventArgs e)
        {
            GraphicButton increaseButton = (GraphicButton)sender;
            if (increaseButton.DataContext is SpatialHearingAdjustmentViewModel spatialHearingAdjustmentViewModel)
            {
                spatialHearingAdjustmentViewModel.DataTrackManualSpatialHearingChange(true);
            }
        }

        /// <summary>
        /// Same as the increment handler, with false marking a decrease.
        /// </summary>
        private void PART_DecrementRepeatButton_Click(object sender, RoutedEventArgs e)
        {
            GraphicButton decreaseButton = (GraphicButton)sender;
            if (decreaseButton.DataContext is SpatialHearingAdjustmentViewModel spatialHearingAdjustmentViewModel)
            {
                spatialHearingAdjustmentViewModel.DataTrackManualSpatialHearingChange(false);
            }
        }
    }

    /// <summary>
    /// Pairs a shown adorner with the list box item it decorates.
    /// </summary>
    internal class AdornerInfo
    {
        public UIElementAdorner<UpDownControl> Adorner;
        public ListBoxItem ListBoxItem;
    }
}
