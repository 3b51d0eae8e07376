/*
 * A user control whose XAML content is built by InitializeComponent; it exposes one setting,
 * LimitSidesTo, of type Side.
 */
namespace Zenrovio.Inspire.Controls.General.WPF
{
    using Hia.Audiology;
    using System.Windows;
    using System.Windows.Controls;

    public partial class EarIcons : UserControl
    {
        public EarIcons()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to Side.Binaural and has no change callback, so changes are only picked up by
        /// whatever binds to it.
        /// </summary>
        public static readonly DependencyProperty LimitSidesToProperty =
            DependencyProperty.Register("LimitSidesTo", typeof(Side), typeof(EarIcons), new UIPropertyMetadata(Side.Binaural));
        public Side LimitSidesTo
        {
            get { return (Side)GetValue(LimitSidesToProperty); }
            set { SetValue(LimitSidesToProperty, value); }
        }
    }
}
