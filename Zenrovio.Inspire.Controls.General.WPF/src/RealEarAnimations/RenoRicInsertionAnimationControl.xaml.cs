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
    /// Interaction logic for RenoRicInsertionAnimationControl.xaml
    /// </summary>
    public partial class RenoRicInsertionAnimationControl : UserControl
    {
        #region Public Constructors

        public RenoRicInsertionAnimationControl()
        {
            // Loads and connects the markup content; any named elements are null before this call
            // completes.
            InitializeComponent();
        }
        #endregion Public Constructors
    }
}
