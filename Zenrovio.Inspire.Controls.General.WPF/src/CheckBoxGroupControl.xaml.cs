/*
 * Code-behind for a group of checkable entries, each tied to an IBooleanAdjustmentViewModel
 * through the AssociatedAdjustment attached property. A mouse press on an enabled label flips the
 * adjustment's IsSelected. Entering a graphic button turns its IsPreviewed on, and leaving turns
 * it off. Each handler reads the adjustment from its sender, so the sender must carry the attached
 * property; a null value there throws.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF
{
  /// <summary>
  /// Interaction logic for CheckBoxGroupControl.xaml
  /// </summary>
  public partial class CheckBoxGroupControl : UserControl
  {
    public static readonly DependencyProperty AssociatedAdjustmentProperty =
        DependencyProperty.RegisterAttached("AssociatedAdjustment",
                                            typeof(IBooleanAdjustmentViewModel), typeof(CheckBoxGroupControl), new UIPropertyMetadata(null));

    public CheckBoxGroupControl()
    {
      InitializeComponent();
    }

    public static IBooleanAdjustmentViewModel GetAssociatedAdjustment(DependencyObject obj)
    {
      return (IBooleanAdjustmentViewModel)obj.GetValue(AssociatedAdjustmentProperty);
    }

    public static void SetAssociatedAdjustment(DependencyObject obj, IBooleanAdjustmentViewModel value)
    {
      obj.SetValue(AssociatedAdjustmentProperty, value);
    }

    private void Label_MouseDown(object sender, MouseButtonEventArgs e)
    {
      var grid = (FrameworkElement) sender;

      // Disabled elements ignore the press, so a greyed-out entry cannot be toggled.
      if (grid.IsEnabled)
      {
        var adjustment = GetAssociatedAdjustment(grid);
        adjustment.IsSelected = !adjustment.IsSelected;
      }
    }

    private void GraphicButton_MouseEnter(object sender, MouseEventArgs e)
    {
      GetAssociatedAdjustment((DependencyObject)sender).IsPreviewed = true;
    }

    private void GraphicButton_MouseLeave(object sender, MouseEventArgs e)
    {
      GetAssociatedAdjustment((DependencyObject)sender).IsPreviewed = false;
    }
  }
}
