/*
 * User control whose only added member is the TextReplacementDataTemplate dependency property. Its
 * metadata sets no default, so it reads null until a template is assigned, bound or styled in.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF
{
  /// <summary>
  /// Interaction logic for CheckBoxWithSideImage.xaml
  /// </summary>
  public partial class CheckBoxWithSideImage : UserControl
  {
    public CheckBoxWithSideImage()
    {
      InitializeComponent();
    }

    public static readonly DependencyProperty TextReplacementDataTemplateProperty =
      DependencyProperty.Register("TextReplacementDataTemplate", typeof(DataTemplate), typeof(CheckBoxWithSideImage), new FrameworkPropertyMetadata());

    public DataTemplate TextReplacementDataTemplate
    {
      get { return (DataTemplate)GetValue(TextReplacementDataTemplateProperty); }
      set { SetValue(TextReplacementDataTemplateProperty, value); }
    }
  }
}
