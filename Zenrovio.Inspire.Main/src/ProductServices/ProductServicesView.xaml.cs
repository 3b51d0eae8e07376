/*
 * Code-behind that gives the three order labels a link-like hover look. On mouse enter, the
 * label's current brush is saved, and if the view model reports an internet connection the label
 * switches to the brand accent brush and is underlined. On mouse leave, the saved brush is put
 * back and the underline is cleared. The saved brush sits in one shared field, so a leave restores
 * whatever the most recent enter recorded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Linq;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;

namespace Zenrovio.Inspire.Main.ProductServices
{
    using System.Windows.Documents;

    /// <summary>
    /// Interaction logic for ProductServicesView.xaml
    /// </summary>
    public partial class ProductServicesView : UserControl
    {                        
        public ProductServicesView()
        {
            InitializeComponent();
        }
        #region Order button events 
        private void hearingAidOrderButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            DecorateLinkStyle(hearingAidOrderLabel);
        }

        private void hearingAidOrderButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            UndecorateLinkStyle(hearingAidOrderLabel);
        }

        private void earmoldOrderButton_MouseEnter(object sender, MouseEventArgs e)
        {
            DecorateLinkStyle(earmoldOrderLabel);
        }

        private void earmoldOrderButton_MouseLeave(object sender, MouseEventArgs e)
        {
            UndecorateLinkStyle(earmoldOrderLabel);
        }
        
        private void repairOrderButton_MouseEnter(object sender, MouseEventArgs e)
        {
            DecorateLinkStyle(repairOrderLabel);
        }

        private void repairOrderButton_MouseLeave(object sender, MouseEventArgs e)
        {
            UndecorateLinkStyle(repairOrderLabel);
        }

        /// <summary>
        /// The brush is saved before the connectivity check, so even when offline the later leave
        /// restores the same brush it found. The cast requires DataContext to be a
        /// ProductServicesViewModel.
        /// </summary>
        private void DecorateLinkStyle(TextBlock tb)
        {
            _foreground = tb.Foreground; //save the current brush
            var vm = (ProductServicesViewModel)this.DataContext;
            if (vm.ConnectedToInternet)
            {
                tb.Foreground = (SolidColorBrush)this.FindResource("brandAccentBrush");
                TextDecorationCollection tdc = new TextDecorationCollection();
                tdc.Add(TextDecorations.Underline);
                tb.TextDecorations = tdc;
            }
        }
        /// <summary>
        /// Shared by all three labels; it holds only the brush saved by the latest
        /// DecorateLinkStyle call.
        /// </summary>
        Brush _foreground;
        /// <summary>
        /// The label ends with a fresh empty decoration collection, so no underline remains whether
        /// or not the Remove call matched anything.
        /// </summary>
        private void UndecorateLinkStyle(TextBlock tb)
        {
            tb.Foreground = _foreground;
            tb.TextDecorations.Remove(TextDecorations.Underline.FirstOrDefault());
            TextDecorationCollection tdc = new TextDecorationCollection();
            tb.TextDecorations = tdc;
        }
        #endregion      

        #region Color Conversion
        /// <summary>
        /// Copies the alpha, red, green and blue channels one-to-one into a WPF color.
        /// </summary>
        private static System.Windows.Media.Color ToWPFColor(System.Drawing.Color originalColor)
        {
            return System.Windows.Media.Color.FromArgb(originalColor.A, originalColor.R, originalColor.G, originalColor.B);
        }
        #endregion
    }
}
