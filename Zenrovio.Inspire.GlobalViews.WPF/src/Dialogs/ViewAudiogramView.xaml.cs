/*
 * Code-behind for the audiogram dialog view. It loads its XAML, stops double-clicks on a button
 * from being treated as unhandled, and exposes the right and left graph controls defined in the
 * markup.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using static Zenrovio.Hia.Audiology.Definition.ProductFeatures;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for ViewAudiogramView.xaml
    /// </summary>
    public partial class ViewAudiogramView : UserControl
    {

        #region Constructor
        public ViewAudiogramView()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers

        private void aud_button_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marks the double-click as handled, so handlers that skip handled events do not act
            // on it.
            e.Handled = true;
        }

        #endregion

        #region Components
        /// <summary>
        /// Returns the graph control created by InitializeComponent, so it is set only after
        /// construction.
        /// </summary>
        public GraphControl RightGraphControl
        {
            get
            {
                return _rightGraphControl;
            }
        }

        public GraphControl LeftGraphControl
        {
            get
            {
                return _leftGraphControl;
            }
        }
        #endregion

    }
}
