/*
 * Code-behind for a WPF user control whose constructor only loads the content defined in its
 * markup through InitializeComponent.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.ExperienceManager
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ExperienceManagerInitialDialog.xaml
    /// </summary>
    public partial class ExperienceManagerInitialDialog : UserControl
    {
        public ExperienceManagerInitialDialog()
        {
            this.InitializeComponent();
        }
    }
}
