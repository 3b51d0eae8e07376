/*
 * Opens a range popup when the link run in the label receives a left mouse-button release. The
 * clicked Run's Tag supplies the adjustment view model. That view model is given to a
 * PopupSingleOptionRange along with translated header, side labels and footnote.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using InspireStringEnums;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller
{
   public partial class FeedbackCancellerMainLabel
   {
      public FeedbackCancellerMainLabel()
      {
         InitializeComponent();
      }     
      
      private void Link_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
         // The sender must be a Run whose Tag is a BinauralOptionAdjustmentCompositeViewModel; any
         // other sender or Tag throws InvalidCastException here.
         var adjustment =(BinauralOptionAdjustmentCompositeViewModel)((System.Windows.Documents.Run)sender).Tag;

         // Placed relative to DescriptionText, moved 78 left and 15 down, and sized to match the
         // 272 by 148 control it hosts.
         var popup = new Popup
         {
            Width = 272,
            Height = 148,
            AllowsTransparency = true,             
            PlacementTarget = DescriptionText,
            Placement = PlacementMode.Relative,            
            HorizontalOffset = -78,
            VerticalOffset = 15,
            
         };

         
         var control = new PopupSingleOptionRange
         {
            Width = 272,
            Height = 148,
            Adjustment = adjustment,
            HeaderText = UITranslator.GetString(InspireStringKeys.FeedbackCancellation_Popup_Title),
            LeftLabelText = UITranslator.GetString(InspireStringKeys.FeedbackCancellation_Popup_Left_Label),
            RightLabelText = UITranslator.GetString(InspireStringKeys.FeedbackCancellation_Popup_Right_Label),
            ShowFootnote = true,
            Footnote = UITranslator.GetString(InspireStringKeys.FeedbackCancellation_Popup_Footnote)
         };

         popup.Child = control;
         // A new popup is created on every click; StaysOpen false lets a click outside close it.
         popup.StaysOpen = false;
         popup.IsOpen = true;
      }
      
   }
}
