/*
 * Code-behind for the noise control view that opens popups when labels are clicked. One handler
 * shows a single-option range popup for the adjustment stored in the label's Tag. Another builds
 * the directionality popup from the NoiseControlViewModel in DataContext, sized by which of its
 * three adjustments have choices. Both handlers record a dialog visit through TrackData. The Go
 * Live button reports its checked state the same way.
 */
using Zenrovio.DataTracking;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.NoiseControl.ViewModel;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.NoiseControl
{
    /// <summary>
    /// Interaction logic for NoiseControlView.xaml
    /// </summary>
    public partial class NoiseControlView : UserControl
    {
        public NoiseControlView()
        {
            InitializeComponent(); //initialize the control you just made
        }

        #region EventHandlers
        /// <summary>
        /// The sender must be a TextBlock whose Tag holds a
        /// BinauralOptionAdjustmentCompositeViewModel, or the casts throw.
        /// </summary>
        private void Label_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock label = (TextBlock)sender;
            BinauralOptionAdjustmentCompositeViewModel adjustment = (BinauralOptionAdjustmentCompositeViewModel)label.Tag;
            //we have our adjustment... this event will create a new contextual widget

            Popup popup = new Popup();
            popup.Width = 272;
            popup.Height = 148;
            popup.AllowsTransparency = true;
            popup.PlacementTarget = (UIElement)sender;
            popup.Placement = PlacementMode.Center;
            // Follows the same offset rule as the other popup: 148/2 + 14 = 88.
            popup.VerticalOffset = 88;

            PopupSingleOptionRange popupContent = new PopupSingleOptionRange();
            popupContent.Width = 272;
            popupContent.Height = 148;
            // The label's text fills the placeholder in the translated header format string.
            popupContent.HeaderText = String.Format(CultureInfo.CurrentCulture, Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.Topaz_Fitting_Screen_Noisecontrol_Directionality_View_Popup_Popup_Switching_Allow), label.Text);
            popupContent.LeftLabelText = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.Topaz_Fitting_Screen_Noisecontrol_Directionality_View_Popup_Popup_Switching_Omni);
            popupContent.RightLabelText = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.Topaz_Fitting_Screen_Noisecontrol_Directionality_View_Popup_Popup_Switching_Directional);
            popupContent.ShowFootnote = true;
            popupContent.Footnote = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.Topaz_Fitting_Screen_Noisecontrol_Directionality_View_Popup_Popup_Optional_Label);
            popupContent.Adjustment = adjustment;

            popup.Child = popupContent;
            // With StaysOpen false, the popup closes when the user clicks outside it. No reference
            // to it is kept here.
            popup.StaysOpen = false;
            popup.IsOpen = true;

            TrackData.DialogVisited("FittingViewType.TopazFeatures.TimeConstants");
        }

        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock label = (TextBlock)sender;
            // DataContext must be a NoiseControlViewModel.
            NoiseControlViewModel vm = (NoiseControlViewModel)DataContext;

            int height = 0;

            bool timeConstants = false, switching = false, lowFrequencyRolloff = false;
            // A section counts as available when its adjustment is non-null and
            // ActiveAdjustment.AvailableChoices is non-null; ActiveAdjustment itself is read
            // without a null check.
            if (vm.TimeConstantsAdjustment != null && vm.TimeConstantsAdjustment.ActiveAdjustment.AvailableChoices != null)
            {
                timeConstants = true;
            }
            if (vm.SwitchingAdjustment != null && vm.SwitchingAdjustment.ActiveAdjustment.AvailableChoices != null)
            {
                switching = true;
            }
            // Rolloff also requires HasLowFrequencyRolloffChoices.
            if (vm.RollOffAdjustment != null && vm.RollOffAdjustment.ActiveAdjustment.AvailableChoices != null && vm.HasLowFrequencyRolloffChoices)
            {
                lowFrequencyRolloff = true;
            }

            // Each available section adds 110 pixels.
            if(switching)
            {
                height += 110;
            }
            if(lowFrequencyRolloff)
            {
                height += 110;
            }
            if(timeConstants)
            {
                height += 110;
            }

            // An extra 23 is added when switching or time constants is present. Example: all three
            // give 330 + 23 = 353. Rolloff alone gives 110. None give 0.
            if (switching || timeConstants)
            {
                height += 23;
            }

            Popup popup = new Popup();
            popup.Width = 272;
            popup.Height = height;
            popup.AllowsTransparency = true;
            popup.PlacementTarget = (UIElement)sender;
            popup.Placement = PlacementMode.Center;
            // Integer division: a height of 353 gives 176 + 14 = 190, and 110 gives 69.
            popup.VerticalOffset = height/2 + 14;

            NoiseControlDirectionalityPopupView popupContent = new NoiseControlDirectionalityPopupView();
            popupContent.Width = 272;
            popupContent.Height = height;

            // Flags are assigned in this order, after the adjustments, because the popup decides
            // its separators inside the flag callbacks as each one arrives.
            popupContent.TimeConstantAdjustment = vm.TimeConstantsAdjustment;
            popupContent.HasTimeConstantAdjustment = timeConstants;

            popupContent.SwitchingAdjustment = vm.SwitchingAdjustment;
            popupContent.HasSwitchingAdjustment = switching;

            popupContent.LowFrequencyRolloffAdjustment = vm.RollOffAdjustment;
            popupContent.HasLowFrequencyRolloffAdjustment = lowFrequencyRolloff;

            popup.Child = popupContent;
            popup.StaysOpen = false;
            popup.IsOpen = true;

            TrackData.DialogVisited("FittingViewType.TopazFeatures.TimeConstants");
        }

        private void goLiveButton_Click(object sender, RoutedEventArgs e)
        {
            // Only clicks from goLiveButton are tracked. An IsChecked value of null or false is
            // reported as false.
            if (sender == goLiveButton)
            {
                if (goLiveButton.IsChecked == true)
                    TrackData.TrackGoLiveClicked(true);
                else
                    TrackData.TrackGoLiveClicked(false);
            }
        }
        #endregion
    }
}
