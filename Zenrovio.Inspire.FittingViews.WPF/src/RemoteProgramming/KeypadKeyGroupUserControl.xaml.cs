/*
 * Opens a shared popup keypad over a key button when the button is clicked, giving the keypad a
 * new KeypadSelectionViewModel built from the button's option adjustment. The popup closes once
 * the view model reports a new SelectedKey, or on an outside click since StaysOpen is false, and
 * on closing the view model's handler is detached.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IOptionAdjustmentViewModel = Zenrovio.Inspire.Controls.General.WPF.IOptionAdjustmentViewModel;

namespace Zenrovio.Inspire.FittingViews.WPF.RemoteProgramming
{
  public partial class KeypadKeyGroupUserControl : UserControl
  {
    /// <summary>
    /// A single popup is reused for every button; each click replaces its child.
    /// </summary>
    readonly Popup keypadPopup = new Popup();

    public KeypadKeyGroupUserControl()
    {
      this.InitializeComponent();
    }

    void KeypadButton_Click(object sender, RoutedEventArgs e)
    {
      // updates the keypad location/size
      keypadPopup.Width = 178.0;
      keypadPopup.Height = 196.0;
      keypadPopup.AllowsTransparency = true;
      keypadPopup.PlacementTarget = sender as UIElement;
      keypadPopup.Placement = PlacementMode.Center;
      // Center placement puts the popup's middle on the button's middle; moving it down by half
      // its height plus 17 (98 + 17 = 115) puts its top 17 below the button's centre.
      keypadPopup.VerticalOffset = (keypadPopup.Height / 2) + 17.0;

      // The view model reads the adjustment's choices at once, so the button's DataContext must be
      // an IOptionAdjustmentViewModel.
      KeypadSelectionViewModel vm = new KeypadSelectionViewModel(((Button) sender).DataContext as IOptionAdjustmentViewModel);
      vm.PropertyChanged += keypadSelectionViewModel_PropertyChanged;

      KeypadSelectionUserControl keypadSelectionUserControl = new KeypadSelectionUserControl {Width = 178.0, Height = 196.0, DataContext = vm};
      keypadPopup.Child = keypadSelectionUserControl;
      keypadPopup.StaysOpen = false;
      keypadPopup.IsOpen = true;
      keypadPopup.Closed += keypadPopup_Closed;
    }

    void keypadSelectionViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "SelectedKey")
        keypadPopup.IsOpen = false;
    }

    void keypadPopup_Closed(object sender, System.EventArgs e)
    {
      // The view model is found through the popup's current child, so the handler is detached from
      // the keypad that just closed.
      FrameworkElement popupContent = keypadPopup.Child as FrameworkElement;
      KeypadSelectionViewModel vm = popupContent != null ? popupContent.DataContext as KeypadSelectionViewModel : null;
      if (vm != null)
        vm.PropertyChanged -= keypadSelectionViewModel_PropertyChanged;
    }
  }
}
