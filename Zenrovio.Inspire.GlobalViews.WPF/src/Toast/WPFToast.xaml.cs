using Zenrovio.Inspire.Controls.General.WPF;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// Interaction logic for WPFToast.xaml
    /// </summary>
    public partial class WPFToast : UserControl
    {
        #region static dependency property definitions

        /// <summary>
        /// Control to determine whether the get started view is being shown.
        /// </summary>
        public static readonly DependencyProperty IsOnGetStartedProperty =
            DependencyProperty.Register("IsOnGetStarted", typeof(bool), typeof(WPFToast),
                new FrameworkPropertyMetadata(true));

        #endregion

        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public WPFToast()
        {
            InitializeComponent();
        }

        #endregion constructor

        #region public methods

        #region public properties

        /// <summary>
        /// Control to determine whether the get started view is being shown.
        /// </summary>
        public bool IsOnGetStarted
        {
            get { return (bool)GetValue(IsOnGetStartedProperty); }
            set { SetValue(IsOnGetStartedProperty, value); }
        }

        #endregion public properties

        /// <summary>
        /// Assumes the DataContext is a CommunicationsViewModel; any other DataContext makes the
        /// cast throw when this mouse handler runs.
        /// </summary>
        private void OnDetectProgrammer(object sender, MouseButtonEventArgs e)
        {
            ((CommunicationsViewModel)DataContext).CommunicationsStatusViewModel.DetectProgrammer();
        }
        #endregion public methods
    }
}
