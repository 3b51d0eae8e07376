/*
 * Code-behind for a WPF user control whose content is declared in markup; it carries no state or
 * logic.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations
{
    /// <summary>
    /// Interaction logic for RIC13InsertionAnimationControl.xaml
    /// </summary>
    public partial class RIC13InsertionAnimationControl : UserControl
    {
        #region Public Constructors

        public RIC13InsertionAnimationControl()
        {
            // Builds the visual tree from markup, so it must precede any access to named elements.
            InitializeComponent();
        }
        #endregion Public Constructors
    }
}
