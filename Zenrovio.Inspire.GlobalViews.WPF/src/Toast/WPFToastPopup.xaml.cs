/*
 * Code-behind for the XAML-defined WPFToastPopup, whose constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// Interaction logic for WPFToastPopup.xaml
    /// </summary>
    public partial class WPFToastPopup
    {
        #region constructor

        public WPFToastPopup()
        {
            InitializeComponent();
        }

        #endregion
    }
}
