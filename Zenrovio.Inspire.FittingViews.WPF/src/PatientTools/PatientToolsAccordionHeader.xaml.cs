/*
 * Code-behind for a toggle button used as the Patient Tools accordion section header; its
 * constructor only loads the markup-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools
{
    /// <summary>
    /// Interaction logic for PatientToolsAccordionHeader.xaml
    /// </summary>
    public partial class PatientToolsAccordionHeader : ToggleButton
    {
        public PatientToolsAccordionHeader()
        {
            InitializeComponent();
        }
    }
}
