/*
 * WPF UserControl whose code-behind only loads the layout and bindings declared in its XAML.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.AdditionalConfigurationSection
{
  /// <summary>
  /// Interaction logic for SelfLearningPanel.xaml
  /// </summary>
  public partial class SelfLearningPanel : UserControl
  {
    #region Constructor

    public SelfLearningPanel()
    {
      // Named elements exist only after this call.
      InitializeComponent();
    }

    #endregion
  }
}
