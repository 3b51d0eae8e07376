/*
 * Code-behind for a WPF user control whose content comes wholly from markup; it holds no state or
 * logic.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations
{
    /// <summary>
    /// Interaction logic for RIC10InsertionAnimationControl.xaml
    /// </summary>
    public partial class RIC10InsertionAnimationControl : UserControl
    {
        #region Public Constructors

        public RIC10InsertionAnimationControl()
        {
            // Builds the markup-defined visual tree, so it must run before any named element is
            // used.
            InitializeComponent();
        }
        #endregion Public Constructors
    }
}
