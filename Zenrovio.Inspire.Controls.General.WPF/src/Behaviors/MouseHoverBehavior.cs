using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Zenrovio.Inspire.Controls.General.WPF.Behaviors
{
    /// <summary>
    /// Behavior attached to UIElements that will fire
    /// MouseOver events at specific time intervals
    /// </summary>
    public static class MouseHoverBehavior
    {

        /// <summary>
        /// Milliseconds until MouseOver property changes 
        /// to true after Mouse has been over a UIElement
        /// </summary>
        public static readonly DependencyProperty MouseHoverEnterMillisecondsProperty =
        DependencyProperty.RegisterAttached(
            "MouseHoverEnterMilliseconds",
            typeof(int),
            typeof(MouseHoverBehavior),
            new FrameworkPropertyMetadata(500));

        /// <summary>
        /// Milliseconds until MouseOver property changes 
        /// to false after Mouse has left a UIElement
        /// </summary>
        public static readonly DependencyProperty MouseHoverLeaveMillisecondsProperty =
        DependencyProperty.RegisterAttached(
            "MouseHoverLeaveMilliseconds",
            typeof(int),
            typeof(MouseHoverBehavior),
            new FrameworkPropertyMetadata(200));

        /// <summary>
        /// Property with the command to execute
        /// </summary>
        public static readonly DependencyProperty MouseHoverCommandProperty =
        DependencyProperty.RegisterAttached(
            "MouseHoverCommand",
            typeof(ICommand),
            typeof(MouseHoverBehavior),
            new UIPropertyMetadata());


        /// <summary>
        /// Tracks the hover state, which turns true only after the enter delay and false only after
        /// the leave delay. Through HoverStats.IsHovering it is also the state that the timers
        /// test.
        /// </summary>
        public static readonly DependencyProperty IsMouseHoverProperty = DependencyProperty.RegisterAttached(
            "IsMouseHover",
            typeof(bool),
            typeof(MouseHoverBehavior),
            new UIPropertyMetadata(false));


        /// <summary>
        /// Per-element timers. They are set only while an EventName is attached and cleared on
        /// detach.
        /// </summary>
        public static readonly DependencyProperty HoverStatsProperty = DependencyProperty.RegisterAttached(
          "HoverStats",
         typeof(HoverStats),
         typeof(MouseHoverBehavior),
         new UIPropertyMetadata(null));

        /// <summary>
        /// Adds the behavior to a UI Element
        /// </summary>
        /// <param name="o">Element to add the handler to</param>
        /// <param name="handler">Handler for hover changes</param>
        public static void AddMouseHoverChangedHandler(DependencyObject o, RoutedEventHandler handler)
        {
            UIElement element = (UIElement)o;
            element.AddHandler(MouseHoverChangedEvent, handler);
        }

        public static void RemoveMouseHoverChangedHandler(DependencyObject o, RoutedEventHandler handler)
        {
            UIElement element = (UIElement)o;
            element.RemoveHandler(MouseHoverChangedEvent, handler);
        }

        private static HoverStats GetHoverStats(DependencyObject obj)
        {
            return (HoverStats)obj.GetValue(HoverStatsProperty);
        }

        private static void SetHoverStats(DependencyObject obj, HoverStats value)
        {
            obj.SetValue(HoverStatsProperty, value);
        }

        /// <summary>
        /// The current event name being used.
        /// </summary>
        public static DependencyProperty EventNameProperty =
             DependencyProperty.RegisterAttached(
             "EventName", typeof(string),
             typeof(MouseHoverBehavior),
             new FrameworkPropertyMetadata(null, EventNameChanged));

        public static string GetEventName(DependencyObject target)
        {
            return (string)target.GetValue(EventNameProperty);
        }

        public static void SetEventName(DependencyObject target, string value)
        {
            target.SetValue(EventNameProperty, value);
        }

        /// <summary>
        /// Event even handler for when the ActualEvent dependency property is changed
        /// </summary>
        /// <param name="target">Object that was updated</param>
        /// <param name="e">Event property arguements</param>
        private static void EventNameChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Setting EventName to a new string hooks the enter and leave handlers and creates
            // fresh HoverStats. Any other change, including setting null or the same string,
            // unhooks them and stops the timers.
            UIElement element = target as UIElement;
            if (element != null)
            {
                bool hookUp = false;
                if (e.NewValue is string)
                {
                    // A change from one string to a different string hooks up again without
                    // unhooking first. Each such change adds another MouseEnter and MouseLeave
                    // subscription and replaces HoverStats.
                    if (e.OldValue == null || (e.OldValue is string && ((string)e.NewValue) != (string)e.OldValue))
                    {
                        hookUp = true;
                    }
                }

                if (hookUp == true)
                {
                    element.MouseEnter += element_MouseEnter;
                    element.MouseLeave += element_MouseLeave;
                    // Replacing HoverStats drops the old wrappers without stopping their timers.
                    SetHoverStats(element, new HoverStats(element));
                }
                else
                {
                    element.MouseEnter -= element_MouseEnter;
                    element.MouseLeave -= element_MouseLeave;
                    HoverStats hoverStats = GetExistingHoverStats(element);
                    if (hoverStats != null)
                    {
                        hoverStats.EnterTimerWr.KillTimer();
                        hoverStats.LeaveTimerWr.KillTimer();
                        SetHoverStats(element, null);
                    }
                }
            }
        }

        private static HoverStats GetExistingHoverStats(UIElement element)
        {
            return GetHoverStats(element);
        }

        public static bool GetIsMouseHover(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseHoverProperty);
        }

        public static void SetIsMouseHover(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseHoverProperty, value);
        }

        /// <summary>
        /// Event handler for when the mouse has entered an ui element
        /// </summary>
        /// <param name="sender">Element that the mouse has entered</param>
        /// <param name="e">Arguments</param>
        private static void element_MouseEnter(object sender, MouseEventArgs e)
        {
            UIElement element = (UIElement)sender;

            if (element != null)
            {
                // When there are no stats, the behavior is detached and the event is ignored.
                HoverStats hoverStats = GetExistingHoverStats(element);
                if (hoverStats != null)
                {
                    hoverStats.EnterTimerWr.KillTimer();
                    hoverStats.LeaveTimerWr.KillTimer();

                    // Stops both pending timers first, so a quick leave and re-enter cancels the
                    // pending un-hover. With the default 500 the hover state turns true after half
                    // a second of staying over the element.
                    hoverStats.EnterTimerWr.CreateNewTimer(MouseHoverEnterTimer_Tick, new TimeSpan(0, 0, 0, 0, GetMouseHoverEnterMilliseconds(element)));
                }
            }
        }

        /// <summary>
        /// Event handler for when the mouse has left an ui element
        /// </summary>
        /// <param name="sender">Element that the mouse has left</param>
        /// <param name="e">Arguments</param>
        private static void element_MouseLeave(object sender, MouseEventArgs e)
        {
            UIElement element = (UIElement)sender;
            if (element != null)
            {
                HoverStats hoverStats = GetExistingHoverStats(element);
                if (hoverStats != null)
                {
                    hoverStats.EnterTimerWr.KillTimer();
                    hoverStats.LeaveTimerWr.KillTimer();

                    // The leave timer starts only when hover was already reached. Leaving before
                    // the enter delay has passed just cancels the pending enter.
                    if (hoverStats.IsHovering)
                    {
                        // With the default 200, the hover state turns false 0.2 seconds after
                        // leaving unless the mouse re-enters first.
                        hoverStats.LeaveTimerWr.CreateNewTimer(MouseHoverLeaveTimer_Tick, new TimeSpan(0, 0, 0, 0, GetMouseHoverLeaveMilliseconds(element)));
                    }
                }
            }
        }


        public static int GetMouseHoverEnterMilliseconds(DependencyObject d)
        {
            return (int)d.GetValue(MouseHoverEnterMillisecondsProperty);
        }

        public static void SetMouseHoverEnterMilliseconds(DependencyObject d, int value)
        {
            d.SetValue(MouseHoverEnterMillisecondsProperty, value);
        }

        public static int GetMouseHoverLeaveMilliseconds(DependencyObject d)
        {
            return (int)d.GetValue(MouseHoverLeaveMillisecondsProperty);
        }

        public static void SetMouseHoverLeaveMilliseconds(DependencyObject d, int value)
        {
            d.SetValue(MouseHoverLeaveMillisecondsProperty, value);
        }

        public static ICommand GetMouseHoverCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(MouseHoverCommandProperty);
        }

        public static void SetMouseHoverCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(MouseHoverCommandProperty, value);
        }

        /// <summary>
        /// Private Method to handle executing the command if one was set for this behavior
        /// </summary>
        /// <param name="element">Element to fire command for</param>
        /// <param name="isHovering">Hover state passed to the command</param>
        private static void ExecuteCommand(UIElement element, bool isHovering)
        {
            ICommand command = GetMouseHoverCommand(element);
            // The hover state is passed as the command parameter to both CanExecute and Execute. A
            // command that refuses it is skipped, but the event is still raised.
            if (command != null && command.CanExecute(isHovering))
            {
                command.Execute(isHovering);
            }
        }

        /// <summary>
        /// Timer to set the MouseHover status if the mouse has been position for a specific amout of time
        /// </summary>
        /// <param name="element">Element that has mouse hovering</param>
        private static void MouseHoverEnterTimer_Tick(UIElement element)
        {
            if (element != null)
            {
                HoverStats hoverStats = GetExistingHoverStats(element);
                // The guard makes the transition fire once. A tick that finds hover already true
                // does not run the command or raise the event again.
                if (hoverStats != null && hoverStats.IsHovering == false)
                {
                    // The state is set before the command runs and before the event is raised, so
                    // handlers read the new value.
                    hoverStats.IsHovering = true;
                    ExecuteCommand(element, true);
                    element.RaiseEvent(new RoutedEventArgs(MouseHoverChangedEvent));
                }
            }
        }

        /// <summary>
        /// Timer to stop the MouseHover status if the mouse has been blocked from an element a specific amount of time.
        /// </summary>
        /// <param name="element">Element that mouse was hovering</param>
        private static void MouseHoverLeaveTimer_Tick(UIElement element)
        {
            if (element != null)
            {
                HoverStats hoverStats = GetExistingHoverStats(element);
                // Only a true to false transition runs the command and raises the event.
                if (hoverStats != null && hoverStats.IsHovering == true)
                {
                    hoverStats.IsHovering = false;
                    ExecuteCommand(element, false);
                    element.RaiseEvent(new RoutedEventArgs(MouseHoverChangedEvent));
                }
            }
        }

        /// <summary>
        /// This event is raised when the UIElement IsMouseHover changes
        /// </summary>
        public static readonly RoutedEvent MouseHoverChangedEvent =
            EventManager.RegisterRoutedEvent("MouseHoverChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MouseHoverBehavior));

        // Just to help cleanup the code a bit.
        internal class DispatcherTimerWrapper
        {
            /// <summary>
            /// Wraps a single-shot DispatcherTimer whose callback receives the element given to the
            /// constructor.
            /// </summary>
            public delegate void TimerTickCallback(UIElement element);

            private readonly UIElement _Element;

            private DispatcherTimer _Timer;

            private TimerTickCallback _TimerTickCallback;

            public DispatcherTimerWrapper(UIElement element)
            {
                _Element = element;
            }

            public void CreateNewTimer(TimerTickCallback timerTickCallback, TimeSpan timeSpan)
            {
                KillTimer();
                _TimerTickCallback = timerTickCallback;
                // This DispatcherTimer constructor starts the timer at once, on the dispatcher of
                // the calling thread.
                _Timer = new DispatcherTimer(timeSpan, DispatcherPriority.Normal, Timer_Tick, Dispatcher.CurrentDispatcher);
            }

            private void Timer_Tick(object sender, EventArgs e)
            {
                // The timer is stopped before the callback, so each timer fires at most once.
                KillTimer();
                if (_TimerTickCallback != null)
                {
                    _TimerTickCallback(_Element);
                }
            }

            public void KillTimer()
            {
                if (_Timer != null)
                {
                    _Timer.Stop();
                    _Timer = null;
                }
            }
        }

        /// <summary>
        /// Holds the timers for one element. IsHovering reads and writes the attached property and
        /// keeps no copy of its own.
        /// </summary>
        private class HoverStats
        {
            public HoverStats(UIElement element)
            {
                Element = element;

                EnterTimerWr = new DispatcherTimerWrapper(element); // new objects everytime we execute the bind
                LeaveTimerWr = new DispatcherTimerWrapper(element);
            }

            public UIElement Element { get; private set; }

            internal DispatcherTimerWrapper EnterTimerWr { get; private set; }

            internal DispatcherTimerWrapper LeaveTimerWr { get; private set; }

            public bool IsHovering
            {
                get { return GetIsMouseHover(Element); }
                set { SetIsMouseHover(Element, value); }
            }
        }
    }
}
