/*
 * Code-behind for the detected-programmers list. It has a bindable label for the type column, and
 * clicking an empty area clears the selection.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    /// <summary>
    /// Interaction logic for DetectedProgrammersPanel.xaml
    /// </summary>
    public partial class DetectedProgrammersPanel : UserControl
    {
        /// <summary>
        /// The default text is translated once, when the static field is initialized. Switching
        /// language later does not change the default; only an explicit set does.
        /// </summary>
        public static readonly DependencyProperty ProgrammerTypeDisplayProperty =
            DependencyProperty.Register("ProgrammerTypeDisplay",
                                            typeof(string),
                                            typeof(DetectedProgrammersPanel),
                                            new FrameworkPropertyMetadata(UITranslator.GetString(InspireStringEnums.InspireStringKeys.GENERIC_SHORTPROPCTRL_TYPE)));

        public DetectedProgrammersPanel()
        {
            InitializeComponent();
        }

        public string ProgrammerTypeDisplay
        {
            get
            {
                return (string)GetValue(ProgrammerTypeDisplayProperty);
            }
            set
            {
                SetValue(ProgrammerTypeDisplayProperty, value);
            }
        }


        private void Rectangle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only a ProgrammerCollection context is handled; with any other DataContext the click
            // does nothing.
            if (this.DataContext is ProgrammerCollection)
            {
                ((ProgrammerCollection)this.DataContext).UnselectAll();
            }
        }
    }
}
