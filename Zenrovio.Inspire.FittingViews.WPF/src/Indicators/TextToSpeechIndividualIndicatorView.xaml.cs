/*
 * Code-behind for a user control that loads its XAML in the constructor. It exposes CurrentSide as
 * a dependency property, so markup can bind a Side value into the control and its contents can
 * read that value.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public partial class TextToSpeechIndividualIndicatorView : UserControl
    {
        public Side CurrentSide
        {
            get
            {
                return (Side)GetValue(CurrentSideProperty);
            }
            set
            {
                SetValue(CurrentSideProperty, value);
            }
        }

        /// <summary>
        /// Registered without metadata, so there is no change callback, and the default is the
        /// enum's zero value.
        /// </summary>
        public static readonly DependencyProperty CurrentSideProperty = DependencyProperty.Register(
                "CurrentSide",
                typeof(Side),
                typeof(TextToSpeechIndividualIndicatorView));

        public TextToSpeechIndividualIndicatorView()
        {
            InitializeComponent();
        }
    }
}
