/*
 * Code-behind that only loads the keypad selection markup.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.RemoteProgramming
{
  public partial class KeypadSelectionUserControl : UserControl
  {
    public KeypadSelectionUserControl()
    {
      InitializeComponent();
    }
  }
}
