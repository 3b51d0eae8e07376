using System.Windows;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.SelectManufacturer
{
    /// <summary>
    /// Lists the installed manufacturers; clicking one selects it and closes the window with a
    /// positive dialog result, closing it otherwise leaves the result unset.
    /// </summary>
    public partial class SelectManufacturerWindow : Window
    {
        public SelectManufacturerWindow()
        {
            InitializeComponent();
        }

        private void ManufacturerButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = (SelectManufacturerViewModel)DataContext;
            viewModel.MfgSelectCommand.Execute(((FrameworkElement)sender).DataContext);
            DialogResult = true;
        }
    }
}
