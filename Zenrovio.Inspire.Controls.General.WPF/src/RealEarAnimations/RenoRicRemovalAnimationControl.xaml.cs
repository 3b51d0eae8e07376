/*
 * Code-behind for a WPF user control whose entire content lives in markup; the class contributes
 * only its constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations
{
    /// <summary>
    /// Interaction logic for RenoRicRemovalAnimationControl.xaml
    /// </summary>
    public partial class RenoRicRemovalAnimationControl : UserControl
    {
        #region Public Constructors

        public RenoRicRemovalAnimationControl()
        {
            // Builds the markup-defined visual tree; any code touching named elements must run
            // after this call.
            InitializeComponent();
        }
        #endregion Public Constructors
    }
}
