/*
 * Code-behind for the data-logging summary view that loads its XAML; it is exported for MEF as
 * non-shared, so each import gets its own instance.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    [Export, PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public partial class DataLoggingSummaryView : UserControl
    {
        #region Construction
        public DataLoggingSummaryView()
        {
            InitializeComponent();
        }
        #endregion Construction
    }
}
