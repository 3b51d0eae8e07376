namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable
{
    /// <summary>
    /// Interaction logic for GenericTable.xaml
    /// </summary>
    public partial class GenericTable
    {
        /// <summary>
        /// Code-behind only; columns come from the bound GenericTableViewModel.
        /// </summary>
        public GenericTable()
        {
            InitializeComponent();
        }
    }
}
