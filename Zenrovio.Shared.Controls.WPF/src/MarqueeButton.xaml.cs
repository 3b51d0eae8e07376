/*
 * Button whose mouse events are passed on to the marquee text blocks inside it, so hovering
 * anywhere on the button can start their scrolling.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Interaction logic for MarqueeButton.xaml
    /// </summary>
    public partial class MarqueeButton : Button
    {
        public MarqueeButton()  : base()
        {
            InitializeComponent();
        }

        private void Button_MouseEvent(object sender, MouseEventArgs e)
        {
            // The same MouseEventArgs instance is re-raised on each MarqueeTextBlock found below
            // the sender.
            if (sender is FrameworkElement frameworkElement)
                WPFUtilities.FindVisualDescendants<MarqueeTextBlock>(frameworkElement, 5).ToList().ForEach(mtb => mtb.RaiseEvent(e));
        }
    }
}
