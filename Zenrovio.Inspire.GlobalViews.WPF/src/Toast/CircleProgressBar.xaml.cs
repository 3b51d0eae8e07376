/*
 * Shows a spinning progress indicator whose animation is controlled by one boolean dependency
 * property. When IsAnimating changes, the property system calls IsAnimatingChanged. That callback
 * starts or stops the "Spin" storyboard, which it looks up in the control's own resources. The
 * default is false, so nothing spins until IsAnimating is set to true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// Interaction logic for CircleProgressBar.xaml
    /// </summary>
    public partial class CircleProgressBar : UserControl
    {
        #region Public Fields

        /// <summary>
        /// IsAnimating Property
        /// </summary>
        public static readonly DependencyProperty IsAnimatingProperty = DependencyProperty.Register("IsAnimating"
                                                                                                   , typeof( bool )
                                                                                                   , typeof( CircleProgressBar )
                                                                                                   , new UIPropertyMetadata( false, IsAnimatingChanged ));

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public CircleProgressBar()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods

        /// <summary>
        /// WPF runs this callback only when IsAnimating actually changes value. True begins the
        /// "Spin" storyboard and false stops it. The cast fails if the "Spin" resource is missing
        /// or is not a Storyboard, so the XAML resources and this key must stay in step.
        /// </summary>
        private static void IsAnimatingChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e )
        {
            CircleProgressBar ao = (CircleProgressBar)obj;
            if ((bool)e.NewValue)
                ((Storyboard)ao.Resources[ "Spin" ]).Begin();
            else
                ((Storyboard)ao.Resources[ "Spin" ]).Stop();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// is animating or not
        /// </summary>
        public bool IsAnimating
        {
            get
            {
                return (bool)GetValue( IsAnimatingProperty );
            }
            set
            {
                // Setting the value through SetValue rather than a field lets bindings and styles
                // drive the animation, and it lets the change callback fire.
                SetValue( IsAnimatingProperty, value );
            }
        }
        #endregion
    }
}
