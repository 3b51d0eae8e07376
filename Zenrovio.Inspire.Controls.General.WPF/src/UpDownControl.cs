using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// A custom up-down control. The control can be key-drive using the up and down arrow keys (where the up arrow increments, and the down arrow decrements).<br/>
    /// It can also be incremented and decremented using the mouse wheel.
    /// </summary>
    [TemplatePart( Name = "PART_IncrementRepeatButton", Type = typeof( ButtonBase ) )]
    [TemplatePart( Name = "PART_DecrementRepeatButton", Type = typeof( ButtonBase ) )]
    public class UpDownControl : Control
    {
        #region Fields

        /// <summary>
        /// Direction of the stepping sequence now open. Set on begin and reset to NoChange on end
        /// or key release, so the matching deactivate event knows which direction to close.
        /// </summary>
        private AdjustmentChange _adjustmentInProgress;
        /// <summary>
        /// Pairs activate with deactivate events. It is set to true only when an activate event was
        /// actually raised and cleared when the deactivate is raised. A deactivate therefore fires
        /// only after a matching activate, and at most once per activate.
        /// </summary>
        private bool? _activateTransaction;
        /// <summary>
        /// Token returned by AdjustmentSequence.BeginAdjustmentSequence and handed back on end.
        /// While it is non-null a sequence is open and no second one is started.
        /// </summary>
        private object _CurrentAdjustmentSequence;

        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="UpDownControl"/> class.
        /// </summary>
        public UpDownControl()
        {
            // With Once, Tab enters the control a single time instead of stopping on each template
            // button.
            SetValue( KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Once );
        }

        #region Overrides

        #region OnKeyDown / OnKeyUp / OnMouseWheel

        /// <summary>
        /// Called when the control is focused and a key is pressed.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs" /> instance containing the event data.</param>
        protected override void OnKeyDown( KeyEventArgs e )
        {
            switch ( e.Key )
            {
                case Key.Up:
                    if ( IncrementCommand != null )
                    {
                        // Marked handled even when the command cannot execute, so the arrow key
                        // does not fall through to focus navigation.
                        e.Handled = true;

                        if ( IncrementCommand.BasicCommand.CanExecute( null ) )
                        {
                            // Held-down keys deliver repeated KeyDown events. Only the first press
                            // opens a sequence; repeats just execute the command inside it.
                            if ( !e.IsRepeat )
                            {
                                BeginAdjustmentSequence( AdjustmentChange.Increase );
                            }

                            // Executed after the sequence is begun, so the activate event and
                            // sequence token exist before the value changes.
                            IncrementCommand.BasicCommand.Execute( null );

                            e.Handled = true;
                        }
                    }
                    break;
                case Key.Down:
                    if ( DecrementCommand != null )
                    {
                        // Handled before CanExecute for the same reason as the up arrow: the key
                        // must not move focus.
                        e.Handled = true;

                        if ( DecrementCommand.BasicCommand.CanExecute( null ) )
                        {
                            if ( !e.IsRepeat )
                            {
                                // Only the initial press opens the sequence; auto-repeat steps
                                // join it.
                                BeginAdjustmentSequence( AdjustmentChange.Decrease );
                            }

                            DecrementCommand.BasicCommand.Execute( null );
                        }
                    }
                    break;
            }

            base.OnKeyDown( e );
        }

        /// <summary>
        /// Occurs when the control is focused and a key is released.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs" /> instance containing the event data.</param>
        protected override void OnKeyUp( KeyEventArgs e )
        {
            // Any key release ends an open sequence, not only the arrow that began it.
            if ( _adjustmentInProgress != AdjustmentChange.NoChange )
            {
                EndAdjustmentSequence();
            }

            // Cleared even when no sequence was ended, so a later begin starts from NoChange.
            _adjustmentInProgress = AdjustmentChange.NoChange;

            base.OnKeyUp( e );
        }

        /// <summary>
        /// Called when the mouse wheel changes.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.MouseWheelEventArgs" /> instance containing the event data.</param>
        protected override void OnMouseWheel( MouseWheelEventArgs e )
        {
            // Each wheel notch is a complete sequence: begin, one step, end. Negative and zero
            // deltas take the decrease path.
            if ( e.Delta > 0 )
            {
                // The sequence is begun even when IncrementCommand is null, so activate and
                // deactivate events still fire around a wheel turn with no command.
                BeginAdjustmentSequence( AdjustmentChange.Increase );
                if ( IncrementCommand != null ) IncrementCommand.BasicCommand.Execute( null );
                // Ended immediately because a wheel event has no matching release to end it later.
                EndAdjustmentSequence();
            }
            else
            {
                BeginAdjustmentSequence( AdjustmentChange.Decrease );
                if ( DecrementCommand != null ) DecrementCommand.BasicCommand.Execute( null );
                EndAdjustmentSequence();
            }

            // Handled so an enclosing scroll viewer does not also scroll on the same wheel turn.
            e.Handled = true;

            base.OnMouseWheel( e );
        }

        /// <summary>
        /// Called when the mouse is pressed down.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs" /> instance containing the event data.</param>
        protected override void OnPreviewMouseDown( MouseButtonEventArgs e )
        {
            // Takes keyboard focus on click so the arrow keys reach OnKeyDown afterwards. It is
            // skipped when LocallyFocusable is false.
            if ( LocallyFocusable )
            {
                this.Focus();
            }

            base.OnPreviewMouseDown( e );
        }

        #endregion OnKeyDown / OnKeyUp / OnMouseWheel

        #endregion Overrides

        #region Dependency Properties

        /// <summary>
        /// Identifies the <see cref="LocallyFocusable" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty LocallyFocusableProperty =
            DependencyProperty.Register( "LocallyFocusable", typeof( bool ), typeof( UpDownControl ),
            new FrameworkPropertyMetadata( false ) );

        /// <summary>
        /// Identifies the <see cref="UpButtonStyle" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty UpButtonStyleProperty =
            DependencyProperty.Register( "UpButtonStyle", typeof( Style ), typeof( UpDownControl ),
            new FrameworkPropertyMetadata( null ) );

        /// <summary>
        /// Identifies the <see cref="DownButtonStyle" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty DownButtonStyleProperty =
            DependencyProperty.Register( "DownButtonStyle", typeof( Style ), typeof( UpDownControl ),
            new FrameworkPropertyMetadata( null ) );

        /// <summary>
        /// Identifies the <see cref="IncrementCommand" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty IncrementCommandProperty =
            DependencyProperty.Register( "IncrementCommand", typeof( PreviewableCommand ), typeof( UpDownControl ),
            new FrameworkPropertyMetadata( null, OnIncrementCommandChanged ) );

        /// <summary>
        /// Identifies the <see cref="DecrementCommand" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty DecrementCommandProperty =
            DependencyProperty.Register( "DecrementCommand", typeof( PreviewableCommand ), typeof( UpDownControl ),
            new FrameworkPropertyMetadata( null, OnDecrementCommandChanged ) );

        /// <summary>
        /// Identifies the <see cref="AdjustmentSide" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty AdjustmentSideProperty =
            DependencyProperty.Register( "AdjustmentSide", typeof( Side ), typeof( UpDownControl ),
            new FrameworkPropertyMetadata( Side.None ) );

        /// <summary>
        /// Identifies the <see cref="AdjustmentSequence" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty AdjustmentSequenceProperty =
            DependencyProperty.Register( "AdjustmentSequence", typeof( IAdjustmentSequence ), typeof( UpDownControl ),
            new FrameworkPropertyMetadata( null ) );

        #endregion Dependency Properties

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether elements under control get individual focus.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [focus components individually]; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>When false, focus jumps across the control.</remarks>
        public bool LocallyFocusable
        {
            get { return (bool)GetValue( LocallyFocusableProperty ); }
            set { SetValue( LocallyFocusableProperty, value ); }
        }

        /// <summary>
        /// Gets or sets the button style for the up-button.
        /// </summary>
        /// <value>The up button style.</value>
        public Style UpButtonStyle
        {
            get { return (Style)GetValue( UpButtonStyleProperty ); }
            set { SetValue( UpButtonStyleProperty, value ); }
        }

        /// <summary>
        /// Gets or sets the button style for the down-button.
        /// </summary>
        /// <value>The down button style.</value>
        public Style DownButtonStyle
        {
            get { return (Style)GetValue( DownButtonStyleProperty ); }
            set { SetValue( DownButtonStyleProperty, value ); }
        }

        /// <summary>
        /// Gets or sets the increment command.
        /// </summary>
        /// <value>The increment command.</value>
        public PreviewableCommand IncrementCommand
        {
            get { return (PreviewableCommand)GetValue( IncrementCommandProperty ); }
            set { SetValue( IncrementCommandProperty, value ); }
        }

        /// <summary>
        /// Static dependency-property callback; forwards to the overridable instance handler.
        /// </summary>
        private static void OnIncrementCommandChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ( (UpDownControl)d ).OnIncrementCommandChanged( e );
        }

        /// <summary>
        /// Handler for when Increment command has changed.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnIncrementCommandChanged( DependencyPropertyChangedEventArgs e )
        {
            // Attaches the new command to the increment button. Before the template is applied
            // IncrementControl is null; OnApplyTemplate reattaches both commands later.
            PreviewableCommand.SetPreviewableCommand( IncrementControl, e.NewValue as PreviewableCommand );
        }

        /// <summary>
        /// Gets or sets the decrement command.
        /// </summary>
        /// <value>The decrement command.</value>
        public PreviewableCommand DecrementCommand
        {
            get { return (PreviewableCommand)GetValue( DecrementCommandProperty ); }
            set { SetValue( DecrementCommandProperty, value ); }
        }

        /// <summary>
        /// Static dependency-property callback; forwards to the overridable instance handler.
        /// </summary>
        private static void OnDecrementCommandChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ( (UpDownControl)d ).OnDecrementCommandChanged( e );
        }

        /// <summary>
        /// Handler for when Decrement command has changed.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnDecrementCommandChanged( DependencyPropertyChangedEventArgs e )
        {
            // Attaches the new command to the decrement button. Before the template is applied
            // DecrementControl is null; OnApplyTemplate reattaches both commands later.
            PreviewableCommand.SetPreviewableCommand( DecrementControl, (PreviewableCommand)e.NewValue );
        }

        /// <summary>
        /// Gets or sets the adjustment side.
        /// </summary>
        /// <value>The adjustment side.</value>
        public Side AdjustmentSide
        {
            get { return (Side)GetValue( AdjustmentSideProperty ); }
            set { SetValue( AdjustmentSideProperty, value ); }
        }

        /// <summary>
        /// Gets the current adjustment sequence.
        /// </summary>
        /// <value>The current adjustment sequence.</value>
        public IAdjustmentSequence AdjustmentSequence
        {
            get { return (IAdjustmentSequence)GetValue( AdjustmentSequenceProperty ); }
            set { SetValue( AdjustmentSequenceProperty, value ); }
        }

        #endregion Properties

        #region Events

        #region IncrementActivate

        /// <summary>Occurs when [increment activate].</summary>
        public event RoutedEventHandler IncrementActivate
        {
            add { AddHandler( IncrementActivateEvent, value ); }
            remove { RemoveHandler( IncrementActivateEvent, value ); }
        }

        /// <summary>
        /// Identifies the <see cref="IncrementActivate" /> routed event.
        /// </summary>
        [SuppressMessage( "Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes", MessageId = "System.Windows.UIElement", Justification = "WPF Routed Events MUST be of this type to properly function." )]
        public static readonly RoutedEvent IncrementActivateEvent =
            EventManager.RegisterRoutedEvent( "IncrementActivate", RoutingStrategy.Bubble, typeof( RoutedEventHandler ), typeof( UpDownControl ) );

        /// <summary>
        /// Raises the <see cref="IncrementActivateEvent"/> event with this as the target.
        /// </summary>
        /// <returns>The result of the raise event operation.</returns>
        /// <remarks>This method is a work around for Bug 1503356. There are times that CanExecute raises IncrementActivateEvents
        /// causing the DictionaryNotFound Exception to be raised.
        /// </remarks>
        public RoutedEventArgs RaiseIncrementActivateEvent()
        {
            // Raised only while the up button is enabled. Otherwise a fresh RoutedEventArgs with
            // no RoutedEvent is returned and _activateTransaction is left unchanged, so no
            // deactivate will follow.
            if ( IncrementControl.IsEnabled )
            {

                // Recorded before raising so that the deactivate guard sees the transaction even
                // if a handler triggers it.
                _activateTransaction = true;

                return RaiseIncrementActivateEvent( this );
            }
            else
            {
                return new RoutedEventArgs();
            }
        }

        /// <summary>
        /// Raises the <see cref="IncrementActivateEvent"/> event.
        /// </summary>
        /// <param name="target">The tartet.</param>
        /// <remarks>This method is a work around for Bug 1503356. There are times that CanExecute raises IncrementActivateEvents
        /// causing the DictionaryNotFound Exception to be raised.
        /// </remarks>
        internal static RoutedEventArgs RaiseIncrementActivateEvent( UIElement target )
        {
            // A null target raises nothing and returns null, unlike the instance overload, which
            // never returns null.
            if ( target == null )
            {
                return null;
            }
            else
            {
                // Args are built here and returned, so callers can inspect Handled after the route
                // completes.
                RoutedEventArgs eventArgs = new RoutedEventArgs();
                eventArgs.RoutedEvent = IncrementActivateEvent;
                RoutedEventHelper.RaiseEvent( target, eventArgs );
                return eventArgs;
            }
        }

        #endregion IncrementActivate

        #region IncrementDeactivate

        /// <summary>Occurs when [increment deactivate].</summary>
        public event RoutedEventHandler IncrementDeactivate
        {
            add { AddHandler( IncrementDeactivateEvent, value ); }
            remove { RemoveHandler( IncrementDeactivateEvent, value ); }
        }

        /// <summary>
        /// Identifies the <see cref="IncrementDeactivate" /> routed event.
        /// </summary>
        [SuppressMessage( "Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes", MessageId = "System.Windows.UIElement", Justification = "WPF Routed Events MUST be of this type to properly function." )]
        public static readonly RoutedEvent IncrementDeactivateEvent =
            EventManager.RegisterRoutedEvent( "IncrementDeactivate", RoutingStrategy.Bubble, typeof( RoutedEventHandler ), typeof( UpDownControl ) );

        /// <summary>
        /// Raises the <see cref="IncrementDeactivateEvent"/> event with this as the target.
        /// </summary>
        /// <returns>The result of the raise event operation.</returns>
        /// <remarks>This method is a work around for Bug 1503356. There are times that CanExecute raises IncrementActivateEvents
        /// causing the DictionaryNotFound Exception to be raised.
        /// </remarks>
        public RoutedEventArgs RaiseIncrementDeactivateEvent()
        {
            // Only raised when an activate was recorded. A second call, or a call after a disabled
            // activate, returns empty args and raises nothing.
            if ( _activateTransaction.HasValue )
            {
                // Cleared first so a re-entrant call from a handler cannot raise a second
                // deactivate.
                _activateTransaction = null;

                return RaiseIncrementDeactivateEvent( this );
            }
            else
            {
                return new RoutedEventArgs();
            }
        }

        /// <summary>
        /// Raises the <see cref="IncrementDeactivateEvent"/> event.
        /// </summary>
        /// <param name="target">The tartet.</param>
        /// <returns>The result of the raise event operation.</returns>
        /// <remarks>This method is a work around for Bug 1503356. There are times that CanExecute raises IncrementActivateEvents
        /// causing the DictionaryNotFound Exception to be raised.
        /// </remarks>
        internal static RoutedEventArgs RaiseIncrementDeactivateEvent( UIElement target )
        {
            // A null target raises nothing and returns null.
            if ( target == null )
            {
                return null;
            }
            else
            {
                RoutedEventArgs eventArgs = new RoutedEventArgs();
                eventArgs.RoutedEvent = IncrementDeactivateEvent;
                RoutedEventHelper.RaiseEvent( target, eventArgs );
                return eventArgs;
            }
        }

        #endregion IncrementDeactivate

        #region DecrementActivate

        /// <summary>Occurs when [decrement activate].</summary>
        public event RoutedEventHandler DecrementActivate
        {
            add { AddHandler( DecrementActivateEvent, value ); }
            remove { RemoveHandler( DecrementActivateEvent, value ); }
        }

        /// <summary>
        /// Identifies the <see cref="DecrementActivate" /> routed event.
        /// </summary>
        [SuppressMessage( "Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes", MessageId = "System.Windows.UIElement", Justification = "WPF Routed Events MUST be of this type to properly function." )]
        public static readonly RoutedEvent DecrementActivateEvent =
            EventManager.RegisterRoutedEvent( "DecrementActivate", RoutingStrategy.Bubble, typeof( RoutedEventHandler ), typeof( UpDownControl ) );

        /// <summary>
        /// Raises the <see cref="DecrementActivateEvent"/> event with this as the target.
        /// </summary>
        /// <returns>The result of the raise event operation.</returns>
        /// <remarks>This method is a work around for Bug 1503356. There are times that CanExecute raises IncrementActivateEvents
        /// causing the DictionaryNotFound Exception to be raised.
        /// </remarks>
        public RoutedEventArgs RaiseDecrementActivateEvent()
        {
            // Same enable guard as the increment path; a disabled down button raises no activate
            // and records no transaction.
            if ( DecrementControl.IsEnabled )
            {

                // Shares the single transaction flag with increment, so either deactivate closes
                // whichever activate was raised last.
                _activateTransaction = true;

                return RaiseDecrementActivateEvent( this );
            }
            else
            {
                return new RoutedEventArgs();
            }
        }

        /// <summary>
        /// Raises the <see cref="DecrementActivateEvent"/> event.
        /// </summary>
        /// <param name="target">The tartet.</param>
        /// <returns>The result of the raise event operation.</returns>
        /// <remarks>This method is a work around for Bug 1503356. There are times that CanExecute raises IncrementActivateEvents
        /// causing the DictionaryNotFound Exception to be raised.
        /// </remarks>
        internal static RoutedEventArgs RaiseDecrementActivateEvent( UIElement target )
        {
            // A null target raises nothing and returns null.
            if ( target == null )
            {
                return null;
            }
            else
            {
                RoutedEventArgs eventArgs = new RoutedEventArgs();
                eventArgs.RoutedEvent = DecrementActivateEvent;
                RoutedEventHelper.RaiseEvent( target, eventArgs );
                return eventArgs;
            }
        }

        #endregion DecrementActivate

        #region DecrementDeactivate

        /// <summary>Occurs when [decrement deactivate].</summary>
        public event RoutedEventHandler DecrementDeactivate
        {
            add { AddHandler( DecrementDeactivateEvent, value ); }
            remove { RemoveHandler( DecrementDeactivateEvent, value ); }
        }

        /// <summary>
        /// Identifies the <see cref="DecrementDeactivate" /> routed event.
        /// </summary>        
        [SuppressMessage( "Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes", MessageId = "System.Windows.UIElement", Justification = "WPF Routed Events MUST be of this type to properly function." )]
        public static readonly RoutedEvent DecrementDeactivateEvent =
            EventManager.RegisterRoutedEvent( "DecrementDeactivate", RoutingStrategy.Bubble, typeof( RoutedEventHandler ), typeof( UpDownControl ) );

        /// <summary>
        /// Raises the <see cref="DecrementDeactivateEvent"/> event with this as the target.
        /// </summary>
        /// <returns>The result of the raise event operation.</returns>
        /// <remarks>This method is a work around for Bug 1503356. There are times that CanExecute raises IncrementActivateEvents
        /// causing the DictionaryNotFound Exception to be raised.
        /// </remarks>
        public RoutedEventArgs RaiseDecrementDeactivateEvent()
        {
            // Only raised when an activate was recorded; the flag is shared with the increment
            // events.
            if ( _activateTransaction.HasValue )
            {
                _activateTransaction = null;

                return RaiseDecrementDeactivateEvent( this );
            }

            return new RoutedEventArgs();
        }

        /// <summary>
        /// Raises the <see cref="DecrementDeactivateEvent"/> event.
        /// </summary>
        /// <param name="target">The tartet.</param>
        /// <returns>The result of the raise event operation.</returns>
        /// <remarks>This method is a work around for Bug 1503356. There are times that CanExecute raises IncrementActivateEvents
        /// causing the DictionaryNotFound Exception to be raised.
        /// </remarks>
        internal static RoutedEventArgs RaiseDecrementDeactivateEvent( UIElement target )
        {
            // A null target raises nothing and returns null.
            if ( target == null )
            {
                return null;
            }
            else
            {
                RoutedEventArgs eventArgs = new RoutedEventArgs();
                eventArgs.RoutedEvent = DecrementDeactivateEvent;
                RoutedEventHelper.RaiseEvent( target, eventArgs );
                return eventArgs;
            }
        }

        #endregion DecrementDeactivate

        #region IncrementDisabled

        /// <summary>Occurs when [increment disabled].</summary>
        public event RoutedEventHandler IncrementDisabled
        {
            add { AddHandler( IncrementDisabledEvent, value ); }
            remove { RemoveHandler( IncrementDisabledEvent, value ); }
        }

        /// <summary>
        /// Identifies the <see cref="IncrementDisabled" /> routed event.
        /// </summary>
        [SuppressMessage( "Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes", MessageId = "System.Windows.UIElement", Justification = "WPF Routed Events MUST be of this type to properly function." )]
        public static readonly RoutedEvent IncrementDisabledEvent =
            EventManager.RegisterRoutedEvent( "IncrementDisabled", RoutingStrategy.Bubble, typeof( RoutedEventHandler ), typeof( UpDownControl ) );

        /// <summary>
        /// Raises the <see cref="IncrementDisabledEvent"/> event with this as the target.
        /// </summary>
        /// <returns>The result of the raise event operation.</returns>
        public RoutedEventArgs RaiseIncrementDisabledEvent()
        {
            // Unlike the activate and deactivate raisers, this has no enable or transaction guard
            // and always raises.
            return RaiseIncrementDisabledEvent( this );
        }

        /// <summary>
        /// Raises the <see cref="IncrementDisabledEvent"/> event.
        /// </summary>
        /// <param name="target">The tartet.</param>
        /// <returns>The result of the raise event operation.</returns>
        internal static RoutedEventArgs RaiseIncrementDisabledEvent( UIElement target )
        {
            // A null target raises nothing and returns null.
            if ( target == null )
            {
                return null;
            }
            else
            {
                RoutedEventArgs eventArgs = new RoutedEventArgs();
                eventArgs.RoutedEvent = IncrementDisabledEvent;
                RoutedEventHelper.RaiseEvent( target, eventArgs );
                return eventArgs;
            }
        }

        #endregion

        #region DecrementDisabled

        /// <summary>Occurs when [decrement disabled].</summary>
        public event RoutedEventHandler DecrementDisabled
        {
            add { AddHandler( DecrementDisabledEvent, value ); }
            remove { RemoveHandler( DecrementDisabledEvent, value ); }
        }

        /// <summary>
        /// Identifies the <see cref="DecrementDisabled" /> routed event.
        /// </summary>        
        [SuppressMessage( "Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes", MessageId = "System.Windows.UIElement", Justification = "WPF Routed Events MUST be of this type to properly function." )]
        public static readonly RoutedEvent DecrementDisabledEvent =
            EventManager.RegisterRoutedEvent( "DecrementDisabled", RoutingStrategy.Bubble, typeof( RoutedEventHandler ), typeof( UpDownControl ) );

        /// <summary>
        /// Raises the <see cref="DecrementDisabledEvent"/> event with this as the target.
        /// </summary>
        /// <returns>The result of the raise event operation.</returns>
        public RoutedEventArgs RaiseDecrementDisabledEvent()
        {
            // Always raises; no enable or transaction guard.
            return RaiseDecrementDisabledEvent( this );
        }

        /// <summary>
        /// Raises the <see cref="DecrementDisabledEvent"/> event.
        /// </summary>
        /// <param name="target">The tartet.</param>
        /// <returns>The result of the raise event operation.</returns>
        internal static RoutedEventArgs RaiseDecrementDisabledEvent( UIElement target )
        {
            // A null target raises nothing and returns null.
            if ( target == null )
            {
                return null;
            }
            else
            {
                RoutedEventArgs eventArgs = new RoutedEventArgs();
                eventArgs.RoutedEvent = DecrementDisabledEvent;
                RoutedEventHelper.RaiseEvent( target, eventArgs );
                return eventArgs;
            }
        }

        #endregion

        #endregion Events

        #region Methods

        /// <summary>
        /// Gets the reference to the down arrow button.
        /// </summary>
        public FrameworkElement DecrementControl
        {
            // Looked up on every access. It is null until the template is applied, or if the part
            // is missing or is not a FrameworkElement.
            get { return GetChildElement( "PART_DecrementRepeatButton" ); }
        }

        /// <summary>
        /// Gets the reference to the up arrow button.
        /// </summary>
        public FrameworkElement IncrementControl
        {
            // Looked up on every access. It is null until the template is applied, or if the part
            // is missing or is not a FrameworkElement.
            get { return GetChildElement( "PART_IncrementRepeatButton" ); }
        }

        #region GetChildElement

        /// <summary>
        /// Gets the name of the child.
        /// </summary>
        /// <param name="childElementName">Name of the child.</param>
        /// <returns>The Child Element.</returns>
        public FrameworkElement GetChildElement( string childElementName )
        {
            // GetTemplateChild only finds named parts of the applied template; the cast yields
            // null for other element types.
            return GetTemplateChild( childElementName ) as FrameworkElement;
        }

        #endregion

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The command callbacks may have run before the template existed, when the buttons
            // were null, so both commands are attached again once the parts exist.
            PreviewableCommand.SetPreviewableCommand( DecrementControl, DecrementCommand );
            PreviewableCommand.SetPreviewableCommand( IncrementControl, IncrementCommand );
        }

        /// <summary>
        /// Begins the adjustment sequence.
        /// </summary>
        /// <param name="adjustmentChange">The adjustment change.</param>
        private void BeginAdjustmentSequence( AdjustmentChange adjustmentChange )
        {
            // Stored before the activate event is raised so that handlers and the later end both
            // see the direction.
            _adjustmentInProgress = adjustmentChange;

            switch ( adjustmentChange )
            {
                case AdjustmentChange.Increase:
                    RaiseIncrementActivateEvent();
                    break;
                case AdjustmentChange.Decrease:
                    RaiseDecrementActivateEvent();
                    break;
            }

            // A sequence already open is kept, so repeated begins reuse one token. With no
            // AdjustmentSequence bound, only the events are raised.
            if ( AdjustmentSequence != null && _CurrentAdjustmentSequence == null )
            {
                _CurrentAdjustmentSequence = AdjustmentSequence.BeginAdjustmentSequence();
            }
        }

        /// <summary>
        /// Ends the adjustment sequence.
        /// </summary>        
        private void EndAdjustmentSequence()
        {
            // Without an open sequence only the deactivate events are raised, so an activate
            // raised at begin still gets its deactivate.
            if ( _adjustmentInProgress != AdjustmentChange.NoChange )
            {
                // Each ear gets its own change, filtered by AdjustmentSide. For example,
                // Side.Right with Increase passes NoChange for left and Increase for right.
                if ( AdjustmentSequence != null && _CurrentAdjustmentSequence != null )
                {
                    AdjustmentSequence.EndAdjustmentSequence(
                        _CurrentAdjustmentSequence,
                        DetermineAdjustmentChange( Side.Left, _adjustmentInProgress ),
                        DetermineAdjustmentChange( Side.Right, _adjustmentInProgress ) );
                }

                // Deactivate is chosen from the direction stored at begin, not from the key being
                // released.
                switch ( _adjustmentInProgress )
                {
                    case AdjustmentChange.Increase:
                        RaiseIncrementDeactivateEvent();
                        break;
                    case AdjustmentChange.Decrease:
                        RaiseDecrementDeactivateEvent();
                        break;
                }

                // Both are reset so the next begin opens a new sequence.
                _adjustmentInProgress = AdjustmentChange.NoChange;
                _CurrentAdjustmentSequence = null;
            }
        }

        /// <summary>
        /// Determines the adjustment change.
        /// </summary>
        /// <param name="side">The side which to determine weather the adjustment should occur (i.e. left/right). left determines to adjust left only, right determines to adjust right only, both determines to adjust left and right only.</param>
        /// <param name="adjustmentChange">The adjustment change.</param>
        /// <returns>If adjustments should occur on a particular side (left or right). <see cref="AdjustmentChange.NoChange"/> is returned for sides that should not change.</returns>
        private AdjustmentChange DetermineAdjustmentChange( Side side, AdjustmentChange adjustmentChange )
        {
            // Passes the change through only for an ear covered by AdjustmentSide. With Side.Binaural
            // both ears get it; with Side.None, the default, both get NoChange.
            switch ( side )
            {
                case Side.Left:
                    switch ( AdjustmentSide )
                    {
                        case Side.Left:
                        case Side.Binaural:
                            return adjustmentChange;
                    }
                    break;
                case Side.Right:
                    switch ( AdjustmentSide )
                    {
                        case Side.Right:
                        case Side.Binaural:
                            return adjustmentChange;
                    }
                    break;
            }
            // Also covers any side value other than Left or Right being asked for.
            return AdjustmentChange.NoChange;
        }

        #endregion Methods
    }
}
