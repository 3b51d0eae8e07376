/*
 * A user control that shows a pure-tone average as text. It exposes three dependency properties:
 * the text, the ear Side and the text padding, which a parent can set or bind. The CLR properties
 * only wrap GetValue and SetValue. Bindings and styles bypass them, so any logic added to these
 * setters would not run for binding updates.
 */
using Zenrovio.AudiogramModule.Data;
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    /// <summary>
    /// Interaction logic for AudiogramPTAView.xaml
    /// </summary>
    public partial class AudiogramPTAView : UserControl
    {

        #region Member Variables

        /// <summary>
        /// Registered without metadata, so the default is null and changes fire no callback.
        /// </summary>
        public static readonly DependencyProperty PureToneAverageTextProperty =
            DependencyProperty.Register("PureToneAverageText", typeof(string), typeof(AudiogramPTAView));

        public static readonly DependencyProperty SideProperty =
            DependencyProperty.Register("Side", typeof(Side), typeof(AudiogramPTAView));


        /// <summary>
        /// With no metadata, the default is a Thickness of zero on every side.
        /// </summary>
        public static readonly DependencyProperty TextPaddingProperty =
            DependencyProperty.Register("TextPadding", typeof(Thickness), typeof(AudiogramPTAView));

        #endregion

        #region Properties

        public string PureToneAverageText {
            get {
                return (string)GetValue(PureToneAverageTextProperty);
            }
            set {
                SetValue(PureToneAverageTextProperty, value);
            }
        }

        public Side Side {
            get {
                return (Side)GetValue(SideProperty);
            }
            set {
                SetValue(SideProperty, value);
            }
        }

        public Thickness TextPadding {
            get {
                return (Thickness)GetValue(TextPaddingProperty);
            }
            set {
                SetValue(TextPaddingProperty, value);
            }
        }

        #endregion

        public AudiogramPTAView()
        {
            InitializeComponent();
        }
    }
}
