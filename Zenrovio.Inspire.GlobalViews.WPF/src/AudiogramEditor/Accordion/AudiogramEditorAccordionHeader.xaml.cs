/*
 * Code-behind for a header that is a ToggleButton; the constructor only loads its XAML, so its
 * look and toggle behaviour live in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor.Accordion
{
    /// <summary>
    /// Interaction logic for AudiogramEditorAccordionHeader.xaml
    /// </summary>
    public partial class AudiogramEditorAccordionHeader : ToggleButton
    {
        public AudiogramEditorAccordionHeader()
        {
            InitializeComponent();
        }
    }
}
