using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Zenrovio.Inspire.Controls.General.WPF {
    /// <summary>
    /// This control gives the flexibility to create a combo box based on user drawn controls instead of just the default.
    /// </summary>
    public class HideableArrowComboBox : ComboBox {

        public HideableArrowComboBox() {
            // Template parts exist only after loading, so the arrow is hidden then. Later changes
            // go through the property callback.
            this.Loaded += ( sender, args) => HideArrow( this.HideArrowButton );
        }

        //set to true to hide the arrow next to the combo box 
        public bool HideArrowButton
        {
            get { return (bool)GetValue( HideArrowButtonProperty ); }
            set { SetValue( HideArrowButtonProperty, value ); }
        }

        //set to true to hide the arrow next to the combo box 
        private void HideArrow( bool hide )
        {
            //Grid to find the column definitions
            System.Windows.Controls.Grid grid = Zenrovio.Shared.Controls.WPF.WPFUtilities.FindVisualDescendantByType<System.Windows.Controls.Grid>( this );
            if( grid != null )
            {
                //Hide the column definition for the arrow
                grid.ColumnDefinitions[1].Width = hide ? new System.Windows.GridLength( 0 ) : new System.Windows.GridLength( 17 );
            }

            //Find the drop down button to hide
            System.Windows.Controls.Primitives.ToggleButton toggleButton = Zenrovio.Shared.Controls.WPF.WPFUtilities.FindVisualDescendantByType<ToggleButton>( this );
            if( toggleButton != null )
            {
                //Arrow
                System.Windows.Shapes.Line arrow = Shared.Controls.WPF.WPFUtilities.FindVisualDescendantByType<System.Windows.Shapes.Line>( toggleButton );
                if( arrow != null )
                {
                    arrow.Visibility = hide ? Visibility.Collapsed : Visibility.Visible;
                }

                //Text presenter
                System.Windows.Controls.ContentPresenter textPresenter = Shared.Controls.WPF.WPFUtilities.FindVisualDescendantByType<System.Windows.Controls.ContentPresenter>( toggleButton );
                if( textPresenter != null )
                {
                    textPresenter.Visibility = hide ? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Dependency Properties
        /// </summary>
        public static readonly DependencyProperty HideArrowButtonProperty =
            DependencyProperty.Register( "HideArrowButton", typeof( bool ), typeof( HideableArrowComboBox ), 
                new FrameworkPropertyMetadata( false, ( o, e ) =>
                {
                    HideableArrowComboBox comboBox = ( HideableArrowComboBox ) o;
                    // Changes made before loading are not applied here; the Loaded handler applies
                    // the current value instead.
                    if( comboBox.IsLoaded )
                    {
                        comboBox.HideArrow( ( bool ) e.NewValue );
                    }
                } ) );
    }
}
