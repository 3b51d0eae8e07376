/*
 * Displays one detected aid and lets the user toggle its selection with a mouse press. The control
 * expects an IDetectedAid as its DataContext and throws as soon as any other non-null object is
 * assigned. A click changes IsSelected only when the aid's side is valid and IsSelectable is true.
 * IsReadOnly is a bindable flag for the XAML; the code-behind never reads it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public partial class DetectedAidControl : UserControl
    {

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register( "IsReadOnly"
                                                                            , typeof( bool )
                                                                            , typeof( DetectedAidControl )
                                                                            , new UIPropertyMetadata( false ) );

        public bool IsReadOnly
        {
            get
            {
                return (bool)GetValue( IsReadOnlyProperty );
            }
            set
            {
                SetValue( IsReadOnlyProperty, value );
            }
        }

        /// <summary>
        /// Defaults to true, so a click toggles selection unless a container turns this off.
        /// </summary>
        public static readonly DependencyProperty IsSelectableProperty = DependencyProperty.Register( "IsSelectable"
                                                                                                   , typeof( bool )
                                                                                                   , typeof( DetectedAidControl )
                                                                                                   , new UIPropertyMetadata( true ) );

        public bool IsSelectable
        {
            get
            {
                return (bool)GetValue( IsSelectableProperty );
            }
            set
            {
                SetValue( IsSelectableProperty, value );
            }
        }

        public DetectedAidControl()
        {
            InitializeComponent();
            DataContextChanged += DetectedAidControl_DataContextChanged;
        }

        /// <summary>
        /// Runs on every DataContext change. A null context is allowed, but any object that is not
        /// an IDetectedAid raises an exception at once, before the view can bind to it.
        /// </summary>
        void DetectedAidControl_DataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            if (DataContext != null && DataContext is IDetectedAid == false)
            {
                throw new Exception( "CommunicationsViewModel is being added to devices detected.  BAD!" );
            }
        }

        /// <summary>
        /// Assigning IsSelected goes through the aid's setter, which calls SetIsSelected with
        /// showDialog true. Side validity is checked again there.
        /// </summary>
        private void Grid_MouseDown( object sender, MouseButtonEventArgs e )
        {
            IDetectedAid aid = (IDetectedAid)DataContext;
            if (aid.IsSideValid && IsSelectable)
            {
                aid.IsSelected = !aid.IsSelected;
            }
        }
    }
}
