namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    using System.Windows.Controls;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.GlobalResources;

    /// <summary>
    /// Interaction logic for AccessoryDetailsView.xaml
    /// </summary>
    public partial class AccessoryDetailsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessoryDetailsView"/> class.
        /// </summary>
        public AccessoryDetailsView()
        {
            // Loads the XAML layout; the view model finds this control through the innerView
            // argument.
            InitializeComponent();
        }
    }
}
