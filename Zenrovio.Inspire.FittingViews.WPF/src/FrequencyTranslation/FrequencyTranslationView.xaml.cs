/*
 * Code-behind for a user control that adds no behavior and only loads its XAML-defined content
 * when constructed.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyTranslation
{
    /// <summary>
    /// Interaction logic for FrequencyTranslationView.xaml
    /// </summary>
    public partial class FrequencyTranslationView : UserControl
    {
        public FrequencyTranslationView()
        {
            // Builds the control's visual tree from its XAML; without this call the view would
            // stay empty.
            InitializeComponent();
        }
    }
}
