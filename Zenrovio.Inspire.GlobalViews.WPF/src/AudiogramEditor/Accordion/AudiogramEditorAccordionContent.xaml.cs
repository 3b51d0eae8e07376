using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor.Accordion
{
    /// <summary>
    /// This Accordion Content View is responsible for displaying the numberical display across the top of the Audiogram Editor.  
    /// System allows a user to quickly swith between the AC and BC inputs as well as the Numeric/Speech/Notes views.
    /// </summary>
    public partial class AudiogramEditorAccordionContent : UserControl
    {
        /// <summary>
        /// Holds the numeric values row across the top of the editor and the switch between AC/BC
        /// inputs and the Numeric, Speech and Notes views.
        /// </summary>
        public AudiogramEditorAccordionContent()
        {
            InitializeComponent();
        }
    }
}
