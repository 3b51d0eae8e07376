/*
 * Code-behind for a user control whose content and any animation come wholly from its XAML; the
 * constructor only loads that markup.
 */
using Zenrovio.Hia.Audiology;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;



namespace Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations
{
    /// <summary>
    /// Interaction logic for RIC13RemovalAnimationControl.xaml
    /// </summary>
    public partial class RIC13RemovalAnimationControl : UserControl
    {
        public RIC13RemovalAnimationControl()
            : base()
        {
            InitializeComponent();
        }
    }
}
