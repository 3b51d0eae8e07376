/*
 * Code-behind for the SoundPoint user control; its constructor only loads the layout defined in
 * XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Main.SoundPoint
{
    /// <summary>
    /// Interaction logic for SoundPointView.xaml
    /// </summary>
    public partial class SoundPointView : UserControl
    {
        public SoundPointView()
        {
            InitializeComponent();
        }
    }
}
