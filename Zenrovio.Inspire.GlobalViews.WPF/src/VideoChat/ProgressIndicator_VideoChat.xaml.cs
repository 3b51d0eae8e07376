/*
 * Progress indicator control for the video chat whose animation is driven by a bool dependency
 * property. Each change of IsProgressAnimating raises a bubbling StoryboardBegin routed event when
 * it becomes true and StoryboardEnd when it becomes false, so markup or ancestors can start and
 * stop storyboards by listening for them. UseAlternateColor is a plain stored flag with no change
 * handling in code.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.VideoChat
{
    public partial class ProgressIndicator_VideoChat : UserControl
    {
        /// <summary>
        /// Defaults to false; WPF calls the change callback only when the effective value actually
        /// changes, so setting false on a fresh control raises no event.
        /// </summary>
        public static readonly DependencyProperty IsProgressAnimatingProperty =
            DependencyProperty.Register("IsProgressAnimating", typeof(bool), typeof(ProgressIndicator_VideoChat), new FrameworkPropertyMetadata(false, OnIsProgressAnimatingChanged));

        public static readonly DependencyProperty UseAlternateColorProperty =
            DependencyProperty.Register("UseAlternateColor", typeof(bool), typeof(ProgressIndicator_VideoChat), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Registered as private but exposed through the public StoryboardBegin and StoryboardEnd
        /// event wrappers below; Bubble routing lets handlers on ancestor elements receive them
        /// too.
        /// </summary>
        private static readonly RoutedEvent StoryboardBeginEvent = EventManager.RegisterRoutedEvent("StoryboardBegin", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ProgressIndicator_VideoChat));

        private static readonly RoutedEvent StoryboardEndEvent = EventManager.RegisterRoutedEvent("StoryboardEnd", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ProgressIndicator_VideoChat));

        public ProgressIndicator_VideoChat()
        {
            this.InitializeComponent();
        }

        public bool IsProgressAnimating
        {
            get
            {
                return (bool)this.GetValue(IsProgressAnimatingProperty);
            }

            set
            {
                SetValue(IsProgressAnimatingProperty, value);
            }
        }

        /// <summary>
        /// Static hook required by the property metadata; it forwards to the instance overload so
        /// derived controls can override the reaction.
        /// </summary>
        private static void OnIsProgressAnimatingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ProgressIndicator_VideoChat).OnIsProgressAnimatingChanged(e);
        }

        protected virtual void OnIsProgressAnimatingChanged(DependencyPropertyChangedEventArgs e)
        {
            // NewValue is the bool just set: true maps to StoryboardBegin, false to StoryboardEnd.
            if ((bool)e.NewValue)
            {
                this.RaiseEvent(new RoutedEventArgs(ProgressIndicator_VideoChat.StoryboardBeginEvent));
            }
            else
            {
                this.RaiseEvent(new RoutedEventArgs(ProgressIndicator_VideoChat.StoryboardEndEvent));
            }
        }

        /// <summary>
        /// Static accessors that read or write IsProgressAnimatingProperty on a given control
        /// rather than on this instance.
        /// </summary>
        public static void SetProgressAnimating(UserControl control, bool value)
        {
            control.SetValue(ProgressIndicator_VideoChat.IsProgressAnimatingProperty, value);
        }

        public static bool GetProgressAnimating(UserControl control, bool value)
        {
            return (bool)control.GetValue(ProgressIndicator_VideoChat.IsProgressAnimatingProperty);
        }

        public bool UseAlternateColor
        {
            get
            {
                return (bool)this.GetValue(UseAlternateColorProperty);
            }

            set
            {
                SetValue(UseAlternateColorProperty, value);
            }
        }

        public event RoutedEventHandler StoryboardBegin
        {
            add
            {
                AddHandler(ProgressIndicator_VideoChat.StoryboardBeginEvent, value);
            }

            remove
            {
                RemoveHandler(ProgressIndicator_VideoChat.StoryboardBeginEvent, value);
            }
        }

        public event RoutedEventHandler StoryboardEnd
        {
            add
            {
                AddHandler(ProgressIndicator_VideoChat.StoryboardEndEvent, value);
            }

            remove
            {
                RemoveHandler(ProgressIndicator_VideoChat.StoryboardEndEvent, value);
            }
        }
    }
}
