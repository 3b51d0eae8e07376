using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.TeleHear
{
    /// <summary>
    /// The e-mail address box, its error text and the Send and Close buttons; the
    /// ResetPasswordViewModel is its data context.
    /// </summary>
    public partial class ResetPasswordView : UserControl
    {
        public ResetPasswordView()
        {
            InitializeComponent();
        }
    }
}
