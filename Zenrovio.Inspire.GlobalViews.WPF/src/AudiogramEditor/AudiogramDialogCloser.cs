/*
 * Lets code close a dialog by setting an attached bool? DialogResult property, whose change
 * callback copies the new value to the window's DialogResult.
 */
using System.Windows;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
  public static class AudiogramDialogCloser
  {
    private static readonly DependencyProperty DialogResultProperty = DependencyProperty.RegisterAttached("DialogResult", typeof(bool?), typeof(AudiogramDialogCloser), new PropertyMetadata(DialogResultChanged));

    public static void SetDialogResult(Window target, bool? value)
    {
      target.SetValue(DialogResultProperty, value);
    }

    private static void DialogResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // Targets that are not a Window are ignored.
      Window window = d as Window;
      if (window != null)
      {
        window.DialogResult = e.NewValue as bool?;
      }
    }
  }
}
