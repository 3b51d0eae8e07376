using System.Windows.Controls;

namespace Zenrovio.Inspire.Main.Dialogs.LiveStyleGuide
{
    /// <summary>
    /// Interaction logic for StyleGuideView.xaml
    /// </summary>
    public partial class StyleGuideView : UserControl
    {
        /// <summary>
        /// Only loads the markup; no logic lives in the code-behind.
        /// </summary>
        public StyleGuideView()
        {
            InitializeComponent();
        }
    }
}
