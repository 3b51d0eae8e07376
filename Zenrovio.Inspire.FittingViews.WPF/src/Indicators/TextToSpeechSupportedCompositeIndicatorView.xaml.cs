/*
 * Code-behind for a user control whose constructor only loads its XAML markup through
 * InitializeComponent; the class adds no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    /// <summary>
    /// Interaction logic for TextToSpeechSupportedCompositeIndicatorView.xaml
    /// </summary>
    public partial class TextToSpeechSupportedCompositeIndicatorView : UserControl
    {
        public TextToSpeechSupportedCompositeIndicatorView()
        {
            InitializeComponent();
        }
    }
}
