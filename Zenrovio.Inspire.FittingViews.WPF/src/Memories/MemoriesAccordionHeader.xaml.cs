/*
 * Code-behind for the memories accordion header, a toggle button whose constructor only loads its
 * XAML content.
 */
using System.Windows.Controls.Primitives;

namespace Zenrovio.Inspire.FittingViews.WPF.Memories
{
    /// <summary>
    /// Interaction logic for MemoriesAccordionHeader.xaml
    /// </summary>
    public partial class MemoriesAccordionHeader : ToggleButton
    {
        public MemoriesAccordionHeader()
        {
            InitializeComponent();
        }
    }
}
