/*
 * Code-behind for the memories accordion content. Its two handlers close a combo box's drop-down
 * whenever that combo box's data context changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Memories
{
    /// <summary>
    /// Interaction logic for MemoriesAccordionContent.xaml
    /// </summary>
    public partial class MemoriesAccordionContent : UserControl
    {
        #region Constructor

        public MemoriesAccordionContent()
        {
            InitializeComponent();
        }

        #endregion

        #region private method

        /// <summary>
        /// Keeps a drop-down from staying open after the item bound to it switches.
        /// </summary>
        private void envCombo_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ComboBox).IsDropDownOpen = false;
        }

        private void receiveSignalEnvCombo_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ComboBox).IsDropDownOpen = false;
        }
        #endregion
    }
}
