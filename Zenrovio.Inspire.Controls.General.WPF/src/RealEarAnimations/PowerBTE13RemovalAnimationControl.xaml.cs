/*
 * Code-behind for a WPF user control whose content is declared entirely in markup; it adds no
 * state or logic.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations
{
    /// <summary>
    /// Interaction logic for PowerBTE13RemovalAnimationControl.xaml
    /// </summary>
    public partial class PowerBTE13RemovalAnimationControl : UserControl
    {
        #region Public Constructors

        public PowerBTE13RemovalAnimationControl()
        {
            // Loads the markup content; any named elements stay null until this call returns.
            InitializeComponent();
        }
        #endregion Public Constructors
    }
}
