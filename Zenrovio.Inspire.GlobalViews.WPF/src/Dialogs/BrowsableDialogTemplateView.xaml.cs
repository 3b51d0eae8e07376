/*
 * Code-behind that only loads the template view's XAML-defined content when it is constructed.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for BrowsableDialogTemplateView.xaml
    /// </summary>
    public partial class BrowsableDialogTemplateView : UserControl
    {
        public BrowsableDialogTemplateView()
        {
            this.InitializeComponent();
        }
    }
}
