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
        /// Expects the clicked TextBlock's Tag to hold a
        /// BinauralOptionAdjustmentCompositeViewModel; any other sender or Tag throws on the cast.
        /// </summary>
        private void Label_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock t = (TextBlock)sender;
            BinauralOptionAdjustmentCompositeViewModel adjustment = (BinauralOptionAdjustmentCompositeViewModel)t.Tag;
            //we have our adjustment... this event will create a new contextual widget

            Popup p = new Popup();
            // The popup and its content share one fixed 272 x 148 size so the content fills the
            // popup exactly.
            p.Width = 272;
            p.Height = 148;
            p.AllowsTransparency = true;
            p.PlacementTarget = (UIElement)sender;
            p.Placement = PlacementMode.Center;
            p.VerticalOffset = 88;

            PopupSingleOptionRange c = new PopupSingleOptionRange();
            c.Width = 272;
            c.Height = 148;
            // The header text is the translated template filled with the clicked label's text.
            c.HeaderText = String.Format(CultureInfo.CurrentCulture, Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.Topaz_Fitting_Screen_Noisecontrol_Directionality_View_Popup_Popup_Switching_Allow), t.Text);
            c.LeftLabelText = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.Topaz_Fitting_Screen_Noisecontrol_Directionality_View_Popup_Popup_Switching_Omni);
            c.RightLabelText = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.Topaz_Fitting_Screen_Noisecontrol_Directionality_View_Popup_Popup_Switching_Directional);
            c.ShowFootnote = true;
            c.Footnote = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.Topaz_Fitting_Screen_Noisecontrol_Directionality_View_Popup_Popup_Optional_Label);
            c.Adjustment = adjustment;

            p.Child = c;
            // StaysOpen false closes the popup when the user clicks outside it, so no close
            // handling is needed.
            p.StaysOpen = false;
            p.IsOpen = true;

            TrackData.DialogVisited("FittingViewType.TopazFeatures.TimeConstants");
        }

        /// <summary>
        /// Builds a directionality popup whose height grows with the number of available adjustment
        /// sections.
        /// </summary>
        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock t = (TextBlock)sender;
            NoiseControlViewModel vm = (NoiseControlViewModel)DataContext;

            int height = 0;

            bool timeConstants = false, switching = false, lowFrequencyRolloff = false;
            // A section counts as available only when its adjustment exists and offers choices.
            // Roll-off also requires HasLowFrequencyRolloffChoices.
            if (vm.TimeConstantsAdjustment != null && vm.TimeConstantsAdjustment.ActiveAdjustment.AvailableChoices != null)
            {
                timeConstants = true;
            }
            if (vm.SwitchingAdjustment != null && vm.SwitchingAdjustment.ActiveAdjustment.AvailableChoices != null)
            {
                switching = true;
            }
            if (vm.RollOffAdjustment != null && vm.RollOffAdjustment.ActiveAdjustment.AvailableChoices != null && vm.HasLowFrequencyRolloffChoices)
            {
                lowFrequencyRolloff = true;
            }

            // Each section is 110 high. Example: switching and time constants give 220, plus 23
            // below, so 243.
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

            // The extra 23 is added once when switching or time constants are present, not when
            // roll-off is the only section.
            if (switching || timeConstants)
            {
                height += 23;
            }

            Popup p = new Popup();
            p.Width = 272;
            p.Height = height;
            p.AllowsTransparency = true;
            p.PlacementTarget = (UIElement)sender;
            p.Placement = PlacementMode.Center;
            // Integer division. With all three sections the height is 353 and the offset is 176 +
            // 14 = 190.
            p.VerticalOffset = height/2 + 14;

            NoiseControlDirectionalityPopupView c = new NoiseControlDirectionalityPopupView();
            c.Width = 272;
            c.Height = height;

            // Each adjustment is assigned before its Has... flag, and each flag change updates the
            // view's separator state.
            c.TimeConstantAdjustment = vm.TimeConstantsAdjustment;
            c.HasTimeConstantAdjustment = timeConstants;

            c.SwitchingAdjustment = vm.SwitchingAdjustment;
            c.HasSwitchingAdjustment = switching;

            c.LowFrequencyRolloffAdjustment = vm.RollOffAdjustment;
            c.HasLowFrequencyRolloffAdjustment = lowFrequencyRolloff;

            p.Child = c;
            p.StaysOpen = false;
            p.IsOpen = true;

            TrackData.DialogVisited("FittingViewType.TopazFeatures.TimeConstants");
        }

        private void goLiveButton_Click(object sender, RoutedEventArgs e)
        {
            // Records the toggle's new checked state; a null IsChecked is recorded as false.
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
