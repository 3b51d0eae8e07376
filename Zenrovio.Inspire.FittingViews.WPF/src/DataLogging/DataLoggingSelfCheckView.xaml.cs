/*
 * Code-behind for the data-logging self-check view, exported for MEF; its constructor only loads
 * the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    [Export]
    public partial class DataLoggingSelfCheckView : UserControl
    {
        #region Construction
        public DataLoggingSelfCheckView()
        {
            InitializeComponent();
        }        
        #endregion Construction
    }
}
