/*
 * Code-behind for a WPF user control defined wholly in markup; the class holds no state and no
 * behavior.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations
{
    /// <summary>
    /// Interaction logic for RIC10RemovalAnimationControl.xaml
    /// </summary>
    public partial class RIC10RemovalAnimationControl : UserControl
    {
        #region Public Constructors

        public RIC10RemovalAnimationControl()
        {
            // Loads the markup content; any named element reference stays null until this runs.
            InitializeComponent();
        }
        #endregion Public Constructors
    }
}
