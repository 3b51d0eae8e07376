using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Zenrovio.Shared.Controls.WPF;


namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
    /// <summary>
    /// Makes a TextBlock look and act like a hyperlink. It derives from FrameworkElement so it can
    /// carry bindings and a DataContext of its own.
    /// </summary>
    public class MouseOverLinkBehavior : FrameworkElement
    {
        // A private TextBlock that will be bound to mouse events and bias behavior for
        private TextBlock _TextBlock;

        // Previous state...these are used so that we can change the look when the user hovers over the mouse
        // and put the mouse back in the same way after it's moved away.
        private Cursor _PreviousCursor;
        /// <summary>
        /// Saved on mouse enter and restored on mouse leave.
        /// </summary>
        private TextDecorationCollection _PreviousTextDecorations;

        private Brush _PreviousBrush;
        
        /// <summary>
        /// Dependency property used by WPF move, this binds this behavior to the correct TextBlock.
        /// </summary>
        public static readonly DependencyProperty MouseOverLinkBehaviorProperty =
            DependencyProperty.RegisterAttached( "MouseOverLinkBehavior", typeof( MouseOverLinkBehavior ), 
                typeof( MouseOverLinkBehavior ), new UIPropertyMetadata( 
                    new PropertyChangedCallback( MouseOverLinkBehaviorPropertyChanged ) )  );

        /// <summary>
        /// Gets the MouseOverLinkBehavior attached to the given object.
        /// </summary>
        /// <param name="obj">The object to read the behavior from.</param>
        public static MouseOverLinkBehavior GetMouseOverLinkBehavior( DependencyObject obj )
        {
            return (MouseOverLinkBehavior) obj.GetValue( MouseOverLinkBehaviorProperty );
        }

        /// <summary>
        /// Attaches the given MouseOverLinkBehavior to the given object.
        /// </summary>
        /// <param name="obj">The object to attach the behavior to.</param>
        /// <param name="value">The behavior to attach.</param>
        public static void SetMouseOverLinkBehavior( DependencyObject obj, MouseOverLinkBehavior value )
        {
            obj.SetValue( MouseOverLinkBehaviorProperty, value );
        }

        /// <summary>
        /// Static call back for associated DependencyProperty.  This corresponds to all instances of
        /// this DependencyProperty, and is how we bind this class to a specific TextBlock.
        /// </summary>
        /// <param name="d">The TextBlock we are binding to.</param>
        /// <param name="e">Arguments specifying new and old values.</param>
        private static void MouseOverLinkBehaviorPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            if ( d is TextBlock )
            {
                TextBlock text = (TextBlock) d;
                // The old behaviour is unbound first, so a block is never wired to two behaviours
                // at once.
                if ( e.OldValue is MouseOverLinkBehavior )
                {
                    MouseOverLinkBehavior oldBehavior = (MouseOverLinkBehavior) e.OldValue;

                    oldBehavior.UnBindFromTextBlock( text );
                }

                if ( e.NewValue is MouseOverLinkBehavior )
                {
                    MouseOverLinkBehavior behavior = (MouseOverLinkBehavior) e.NewValue;

                    behavior.BindToTextBlock( text );
                }
            }
        }

        /// <summary>
        /// Dependency property that represents the Brush to use when the mouse is over the TextBlock
        /// </summary>
        public static readonly DependencyProperty MouseOverBrushProperty = DependencyProperty.Register(
            "MouseOverBrush", typeof( Brush ), typeof( MouseOverLinkBehavior ), new UIPropertyMetadata( Brushes.Blue ) );

        /// <summary>
        /// Get/Set MouseOverBrush DependencyProperty.  Represents the Brush to use when the mouse is over the
        /// TextBlock.
        /// </summary>
        public Brush MouseOverBrush
        {
            get { return (Brush) GetValue( MouseOverBrushProperty ); }
            set { SetValue( MouseOverBrushProperty, value ); }
        }

        /// <summary>
        /// Dependency property that represents the command to use when the mouse is clicked up on the
        /// TextBlock.
        /// </summary>
        public static readonly DependencyProperty MouseUpCommandProperty = DependencyProperty.Register( "MouseUpCommand", typeof( ICommand ),
                        typeof( MouseOverLinkBehavior ), new UIPropertyMetadata( new PropertyChangedCallback( MouseUpCommandPropertyChanged ) ) );

        /// <summary>
        /// Get/Set MouseUpCommand DependencyProperty.  Represents the ICommand to execute when the mouse is clicked on the
        /// TextBlock.
        /// </summary>
        public ICommand MouseUpCommand
        {
            get { return (ICommand) GetValue( MouseUpCommandProperty ); }
            set { SetValue( MouseUpCommandProperty, value ); }
        }

        ///<summary>
        /// Static call back for associated DependencyProperty.  This corresponds to all instances of
        /// this DependencyProperty, and is how we handle changing comamnds.
        /// </summary>
        /// <param name="d">The parent MouseOverLinkBehavior.</param>
        /// <param name="e">Arguments specifying new and old values.</param>
        private static void MouseUpCommandPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            if ( d is MouseOverLinkBehavior )
            {
                MouseOverLinkBehavior me = (MouseOverLinkBehavior) d;
                if ( e.OldValue is ICommand )
                {
                    me.UnBindFromCommand( (ICommand) e.OldValue );
                }

                if ( e.NewValue is ICommand )
                {
                    me.BindToCommand( (ICommand) e.NewValue );
                }
            }
        }

        /// <summary>
        /// Handles binding to a specific ICommand class
        /// </summary>
        /// <param name="cmd">The Command to bind to.</param>
        private void BindToCommand( ICommand cmd )
        {
            // The block's enabled state follows the command's CanExecute.
            cmd.CanExecuteChanged += cmd_CanExecuteChanged;

            if ( _TextBlock != null )
                _TextBlock.IsEnabled = cmd.CanExecute( null ); 
        }

        /// <summary>
        /// Handles unbinding from a specific ICommand class.
        /// </summary>
        /// <param name="cmd">The ICommand to unbind from.</param>
        private void UnBindFromCommand( ICommand cmd )
        {
            cmd.CanExecuteChanged -= cmd_CanExecuteChanged;

            // With no command, the block is disabled.
            if ( _TextBlock != null )
                _TextBlock.IsEnabled = false; 
        }

        /// <summary>
        /// Handler for the CanExecuteChanged event for our ICommand object.
        /// </summary>
        private void cmd_CanExecuteChanged( object sender, System.EventArgs e )
        {
            if ( _TextBlock != null )
                _TextBlock.IsEnabled = MouseUpCommand.CanExecute( null ); 
        }

        /// <summary>
        /// Sets up event handlers for this class.
        /// </summary>
        /// <param name="text">The TextBlock to set handlers up for.</param>
        private void BindToTextBlock( TextBlock text )
        {
            // Tracks only one TextBlock; binding a second one replaces the reference without
            // unhooking the first.
            _TextBlock = text;
            ICommand cmd = this.MouseUpCommand;
            _TextBlock.IsEnabled = ( ( cmd != null ) && ( cmd.CanExecute( null ) ) );
            // Copies the block's DataContext so that bindings on MouseOverBrush and MouseUpCommand
            // resolve against the same data.
            DataContext = _TextBlock.DataContext;
            _TextBlock.DataContextChanged += text_DataContextChanged;
            _TextBlock.MouseEnter += text_MouseEnter;
            _TextBlock.MouseLeave += text_MouseLeave;
            _TextBlock.MouseDown += text_MouseDown;
            _TextBlock.MouseUp += text_MouseUp;
        }

        /// <summary>
        /// Tears down event handlers used by this class.
        /// </summary>
        /// <param name="text">The TextBlock to tear down event handlers for. </param>
        private void UnBindFromTextBlock( TextBlock text )
        {
            // Unhooks from the stored block, not from the parameter; the two are the same under
            // normal attach/detach order.
            _TextBlock.DataContextChanged -= text_DataContextChanged;
            _TextBlock.MouseEnter -= text_MouseEnter;
            _TextBlock.MouseLeave -= text_MouseLeave;
            _TextBlock.MouseDown -= text_MouseDown;
            _TextBlock.MouseUp -= text_MouseUp; 
            // Enables the block again, so it does not stay disabled after the behaviour is
            // removed.
            _TextBlock.IsEnabled = true;
            _TextBlock = null;
        }

        /// <summary>
        /// Event handler to execute when the DataContext of the TextBlock changes.
        /// </summary>
        private void text_DataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            this.DataContext = _TextBlock.DataContext; 
        }

        /// <summary>
        /// Event handler to execute when the mouse enters the TextBlock.  
        /// </summary>
        private void text_MouseEnter( object sender , MouseEventArgs e )
        {
            ICommand cmd = this.MouseUpCommand;
            // The link look is shown only while the command can run. Otherwise the previous values
            // are left unsaved.
            if ( cmd != null  && cmd.CanExecute(null) )
            {
                _PreviousCursor = CursorWaitManager.GetDefaultCursor( _TextBlock );
                _PreviousTextDecorations = _TextBlock.TextDecorations;
                _PreviousBrush = _TextBlock.Foreground;
                CursorWaitManager.SetDefaultCursor( _TextBlock, Cursors.Hand );
                _TextBlock.TextDecorations = TextDecorations.Underline;
                _TextBlock.Foreground = this.MouseOverBrush; 
            }
        }

        /// <summary>
        /// Event handler to execute when the mouse exits the TextBlock.
        /// </summary>
        private void text_MouseLeave( object sender , MouseEventArgs e )
        {
            // Checks only that a command exists. If CanExecute was false on enter, the values
            // restored here are whatever was saved last, or null.
            if ( MouseUpCommand != null )
            {
                CursorWaitManager.SetDefaultCursor( _TextBlock, _PreviousCursor );
                _TextBlock.TextDecorations = _PreviousTextDecorations;
                _TextBlock.Foreground = _PreviousBrush;
            }
        }

        /// <summary>
        /// Event handler to execute when the mouse button is depressed during a mouse down event...
        /// this is to "capture" the mouse
        /// </summary>
        private void text_MouseDown( object sender , MouseButtonEventArgs e )
        {
            // Capture makes sure the matching MouseUp arrives here even if the pointer leaves the
            // block.
            _TextBlock.CaptureMouse();
        }

        /// <summary>
        /// Event handler to execute when the mouse button is released on a mouse up event.  If we previously
        /// captured the mouse, then we will release the mouse and execute the command associated with 
        /// MouseUpCommand.
        /// </summary>
        private void text_MouseUp( object sender , MouseButtonEventArgs e )
        {
            if ( _TextBlock.IsMouseCaptured )
            {
                _TextBlock.ReleaseMouseCapture();
                ICommand cmd = this.MouseUpCommand;
                // Runs the command only when the button is released over the block, so dragging
                // off cancels the click.
                if ( cmd != null && _TextBlock.IsMouseOver && cmd.CanExecute( null ) )
                {
                    cmd.Execute( null );
                }
            }
        }
    }
}
