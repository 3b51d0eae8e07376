namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    using System.Windows.Controls;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.GlobalResources;

    /// <summary>
    /// Interaction logic for ProductDetailsView.xaml
    /// </summary>
    public partial class ProductDetailsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductDetailsView"/> class.
        /// </summary>
        public ProductDetailsView()
        {
            // Loads the XAML layout; ProductDetailsViewModel needs this control type as innerView.
            InitializeComponent();
        }
    }
}
