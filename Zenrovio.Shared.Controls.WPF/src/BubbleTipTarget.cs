/*
 * Wraps a child element and, while the pointer hovers it, shows a borderless, topmost, transparent
 * window that holds a styled bubble with templated content. The bubble hides again on leave, click
 * or mouse capture. Mouse handlers drive two dispatcher timers: the show timer's tick sets
 * IsPopupOpen to true, and the hide timer's tick sets it to false. That property's change callback
 * is the only path that opens the window. Open bubbles are tracked on the shared
 * PopupWindowManagers stack, so a bubble opened from inside another bubble's window keeps its
 * parent open while other bubbles close. The window's Closed handler pops the stack and resets
 * PopupWindow and IsPopupOpen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace Zenrovio.Shared.Controls.WPF
{
    public partial class BubbleTipTarget : Decorator, IPopupWindowManager
    {
        public static readonly DependencyProperty BubbleAnchorFallbackDirectionProperty = DependencyProperty.Register("BubbleAnchorFallbackDirection",
                                                                                                                       typeof(BubbleAnchorFallbackDirection),
                                                                                                                       typeof(BubbleTipTarget),
                                                                                                                       new PropertyMetadata(BubbleAnchorFallbackDirection.Clockwise));
        public static readonly DependencyProperty BubbleAnchorPositionProperty = DependencyProperty.Register("BubbleAnchorPosition",
                                                                                                              typeof(BubbleAnchorPosition),
                                                                                                              typeof(BubbleTipTarget),
                                                                                                              new PropertyMetadata(BubbleAnchorPosition.Center));
        public static readonly DependencyProperty BubbleAnchorOverlapProperty = DependencyProperty.Register("BubbleAnchorOverlap",
                                                                                                             typeof(double),
                                                                                                             typeof(BubbleTipTarget),
                                                                                                             new PropertyMetadata(0.0));
        public static readonly DependencyProperty BubbleStyleProperty = DependencyProperty.Register("BubbleStyle",
                                                                                                    typeof(Style),
                                                                                                    typeof(BubbleTipTarget),
                                                                                                    new PropertyMetadata((PropertyChangedCallback)null));

        public static readonly DependencyProperty BubbleEffectProperty = DependencyProperty.Register("BubbleEffect",
                                                                                                     typeof(Effect),
                                                                                                     typeof(BubbleTipTarget),
                                                                                                     new PropertyMetadata((PropertyChangedCallback)null));

        public static readonly DependencyProperty BubbleContentTemplateProperty = DependencyProperty.Register("BubbleContentTemplate",
                                                                                                              typeof(DataTemplate),
                                                                                                              typeof(BubbleTipTarget),
                                                                                                              new UIPropertyMetadata {PropertyChangedCallback = null});
        /// <summary>
        /// DBNull.Value is the default so it can act as a marker distinct from null. While it
        /// stays, ShowWindow uses the target's DataContext as the bubble content. An explicit null
        /// instead yields a collapsed bubble and no BubbleTipShown event.
        /// </summary>
        public static readonly DependencyProperty BubbleContextProperty = DependencyProperty.Register("BubbleContext",
                                                                                                      typeof(object),
                                                                                                      typeof(BubbleTipTarget),
                                                                                                      new UIPropertyMetadata(DBNull.Value));
        /// <summary>
        /// Milliseconds of hover before the bubble opens. The default is the system hover time,
        /// which the constructor also assigns to the timer directly, because the change callback
        /// runs only when the value changes.
        /// </summary>
        public static readonly DependencyProperty ShowPopupIntervalProperty = DependencyProperty.Register("ShowPopupInterval",
                                                                                                          typeof(double),
                                                                                                          typeof(BubbleTipTarget),
                                                                                                          new FrameworkPropertyMetadata(SystemParameters.MouseHoverTime.TotalMilliseconds,
                                                                                                                                        OnShowPopupIntervalChanged));
        /// <summary>
        /// Milliseconds between leaving, clicking or capturing and the bubble closing. At the
        /// default of 0, the hide timer still ticks from the dispatcher rather than closing the
        /// bubble synchronously.
        /// </summary>
        public static readonly DependencyProperty HidePopupIntervalProperty = DependencyProperty.Register("HidePopupInterval",
                                                                                                          typeof(double),
                                                                                                          typeof(BubbleTipTarget),
                                                                                                          new PropertyMetadata(0d,
                                                                                                                               OnHidePopupIntervalChanged));
        /// <summary>
        /// Fade-in duration in milliseconds. A value of 0 or less shows the window at full opacity
        /// with no animation.
        /// </summary>
        public static readonly DependencyProperty FadeInIntervalProperty = DependencyProperty.Register("FadeInInterval",
                                                                                                       typeof(double),
                                                                                                       typeof(BubbleTipTarget),
                                                                                                       new PropertyMetadata(0.0));
        /// <summary>
        /// When true, the bubble window accepts clicks and any mouse-up on it closes the bubble.
        /// When false, the window is made click-through by UpdateMouseTransparency.
        /// </summary>
        public static readonly DependencyProperty HideOnClickProperty = DependencyProperty.Register("HideOnClick",
                                                                                                    typeof(bool),
                                                                                                    typeof(BubbleTipTarget),
                                                                                                    new UIPropertyMetadata(false, OnHideOnClickChanged));
        /// <summary>
        /// When false, hovering never starts the show timer, so the bubble opens only when
        /// IsPopupOpen is set.
        /// </summary>
        public static readonly DependencyProperty IsShowTiedToMouseProperty = DependencyProperty.Register("IsShowTiedToMouse",
                                                                                                          typeof(bool),
                                                                                                          typeof(BubbleTipTarget),
                                                                                                          new UIPropertyMetadata(true));
        /// <summary>
        /// When false, leaving the target or the bubble, pressing a button on the target, or
        /// capturing the mouse within it never schedules a close.
        /// </summary>
        public static readonly DependencyProperty IsHideTiedToMouseProperty = DependencyProperty.Register("IsHideTiedToMouse",
                                                                                                          typeof(bool),
                                                                                                          typeof(BubbleTipTarget),
                                                                                                          new UIPropertyMetadata(true));
        /// <summary>
        /// Central switch: OnIsPopupOpenChanged opens or closes the window when this changes. The
        /// timers, the click handler and the window's Closed handler all work by writing it.
        /// </summary>
        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register("IsPopupOpen",
                                                                                                    typeof(bool),
                                                                                                    typeof(BubbleTipTarget),
                                                                                                    new UIPropertyMetadata(false, OnIsPopupOpenChanged));
        /// <summary>
        /// Lets the bubble work over disabled content by feeding CoerceIsEnabled. Each change
        /// re-runs that coercion.
        /// </summary>
        public static readonly DependencyProperty ShowOnDisabledProperty = DependencyProperty.Register("ShowOnDisabled",
                                                                                                       typeof(bool),
                                                                                                       typeof(BubbleTipTarget),
                                                                                                       new PropertyMetadata(false, OnShowOnDisabledChanged));

        /// <summary>
        /// Bound onto the window's ShowActivated, so when false the bubble appears without taking
        /// focus.
        /// </summary>
        public static readonly DependencyProperty ShowActivatedProperty = DependencyProperty.Register("ShowActivated",
                                                                                                      typeof(bool),
                                                                                                      typeof(BubbleTipTarget),
                                                                                                      new UIPropertyMetadata(false));

        /// <summary>
        /// Raised from the target after a bubble with non-null content is shown. It bubbles up the
        /// element tree.
        /// </summary>
        public static readonly RoutedEvent BubbleTipShownEvent = EventManager.RegisterRoutedEvent("BubbleTipShown",
                                                                                                  RoutingStrategy.Bubble,
                                                                                                  typeof(RoutedEventHandler),
                                                                                                  typeof(BubbleTipTarget));

        /// <summary>
        /// Started on hover. Its tick sets IsPopupOpen, and ShowWindow stops it, so it opens the
        /// bubble once rather than on every interval.
        /// </summary>
        private readonly DispatcherTimer _showWindowTimer;
        /// <summary>
        /// Started on leave, click or capture. It is stopped by re-entering the target or bubble,
        /// or by CloseActiveWindow.
        /// </summary>
        private readonly DispatcherTimer _closeWindowTimer;
        /// <summary>
        /// Pointer position, relative to this element, of the last button press that hid the
        /// bubble. It is null when no such press is pending.
        /// </summary>
        private Point? _mouseDownLocation;

        public Window PopupWindow { get; private set; }

        static BubbleTipTarget()
        {
            // Adds a coercion to IsEnabled so the target's enabled state follows its visual parent
            // unless ShowOnDisabled is set.
            UIElement.IsEnabledProperty.OverrideMetadata(typeof(BubbleTipTarget),
                                                         new UIPropertyMetadata(true, null, CoerceIsEnabled));
        }

        /// <summary>
        /// When the visual parent is a FrameworkElement, returns the parent's IsEnabled OR
        /// ShowOnDisabled and ignores the base value. For example, a disabled parent with
        /// ShowOnDisabled true gives true, so the target stays enabled, keeps receiving mouse
        /// events and can show its bubble. Without such a parent, the base value passes through.
        /// </summary>
        private static object CoerceIsEnabled(DependencyObject d, object basevalue)
        {
            var bubbleTipTarget = d as BubbleTipTarget;
            var frameworkElement = VisualTreeHelper.GetParent(d) as FrameworkElement;
            if (bubbleTipTarget != null && frameworkElement != null)
            {
                return frameworkElement.IsEnabled || bubbleTipTarget.ShowOnDisabled;
            }
            return basevalue;
        }

        /// <summary>
        /// False after a press that hid the bubble. Hover then does not restart the show timer
        /// until the pointer enters or leaves at a different spot.
        /// </summary>
        private bool _shouldOpenAgain = true;

        /// <summary>
        /// Both timers are created stopped and run only when mouse handlers start them. Unloading
        /// closes any open bubble, so the window does not outlive the target.
        /// </summary>
        public BubbleTipTarget()
        {
            _showWindowTimer = new DispatcherTimer();
            _showWindowTimer.Interval = SystemParameters.MouseHoverTime;
            _showWindowTimer.Tick += ShowWindowTimer_Tick;

            _closeWindowTimer = new DispatcherTimer();
            _closeWindowTimer.Interval = TimeSpan.FromMilliseconds(0);
            _closeWindowTimer.Tick += HideWindowTimer_Tick;

            Unloaded += (sender, e) => CloseActiveWindow();
        }

        public BubbleAnchorFallbackDirection BubbleAnchorFallbackDirection
        {
            set => SetValue(BubbleAnchorFallbackDirectionProperty, value);
            get => (BubbleAnchorFallbackDirection)GetValue(BubbleAnchorFallbackDirectionProperty);
        }

        public BubbleAnchorPosition BubbleAnchorPosition
        {
            set => SetValue(BubbleAnchorPositionProperty, value);
            get => (BubbleAnchorPosition)GetValue(BubbleAnchorPositionProperty);
        }

        public double BubbleAnchorOverlap
        {
            set => SetValue(BubbleAnchorOverlapProperty, value);
            get => (double)GetValue(BubbleAnchorOverlapProperty);
        }

        public Style BubbleStyle
        {
            set => SetValue(BubbleStyleProperty, value);
            get => (Style)GetValue(BubbleStyleProperty);
        }

        public Effect BubbleEffect
        {
            set => SetValue(BubbleEffectProperty, value);
            get => (Effect)GetValue(BubbleEffectProperty);
        }

        public DataTemplate BubbleContentTemplate
        {
            set => SetValue(BubbleContentTemplateProperty, value);
            get => (DataTemplate)GetValue(BubbleContentTemplateProperty);
        }

        public object BubbleContext
        {
            set => SetValue(BubbleContextProperty, value);
            get => GetValue(BubbleContextProperty);
        }

        public double ShowPopupInterval
        {
            set => SetValue(ShowPopupIntervalProperty, value);
            get => (double)GetValue(ShowPopupIntervalProperty);
        }

        /// <summary>
        /// Keeps the show timer's interval in step with the property, converting milliseconds to a
        /// TimeSpan; OnHidePopupIntervalChanged does the same for the close timer.
        /// </summary>
        private static void OnShowPopupIntervalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BubbleTipTarget bubbleTarget)
            {
                bubbleTarget._showWindowTimer.Interval = TimeSpan.FromMilliseconds((double)e.NewValue);
            }
        }

        public double HidePopupInterval
        {
            set => SetValue(HidePopupIntervalProperty, value);
            get => (double)GetValue(HidePopupIntervalProperty);
        }

        private static void OnHidePopupIntervalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BubbleTipTarget bubbleTarget)
            {
                bubbleTarget._closeWindowTimer.Interval = TimeSpan.FromMilliseconds((double)e.NewValue);
            }
        }

        public double FadeInInterval
        {
            set => SetValue(FadeInIntervalProperty, value);
            get => (double)GetValue(FadeInIntervalProperty);
        }

        public bool HideOnClick
        {
            set => SetValue(HideOnClickProperty, value);
            get => (bool)GetValue(HideOnClickProperty);
        }

        private static void OnHideOnClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var bubbleTipTarget = d as BubbleTipTarget;
            // Re-applies click-through to an already open window, so toggling HideOnClick takes
            // effect at once.
            bubbleTipTarget.UpdateMouseTransparency();
        }

        public bool IsShowTiedToMouse
        {
            set => SetValue(IsShowTiedToMouseProperty, value);
            get => (bool)GetValue(IsShowTiedToMouseProperty);
        }

        public bool IsHideTiedToMouse
        {
            set => SetValue(IsHideTiedToMouseProperty, value);
            get => (bool)GetValue(IsHideTiedToMouseProperty);
        }

        public bool IsPopupOpen
        {
            set => SetValue(IsPopupOpenProperty, value);
            get => (bool)GetValue(IsPopupOpenProperty);
        }

        public static void OnIsPopupOpenChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is BubbleTipTarget target)
            {
                if (target.IsPopupOpen)
                {
                    // Opens only when the target is attached to a presentation source. Otherwise
                    // IsPopupOpen stays true with no window, and showing later needs the value to
                    // go false first.
                    if (PresentationSource.FromVisual(target) != null)
                    {
                        target.ShowWindow();
                    }
                }
                else
                {
                    // Closing also closes any bubbles stacked above this one before this window.
                    target.CloseActiveWindow();
                }
            }
        }

        public bool ShowOnDisabled
        {
            set => SetValue(ShowOnDisabledProperty, value);
            get => (bool)GetValue(ShowOnDisabledProperty);
        }

        public static void OnShowOnDisabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is BubbleTipTarget target)
            {
                // Re-runs CoerceIsEnabled, because changing ShowOnDisabled alone does not
                // re-evaluate the coerced IsEnabled.
                target.CoerceValue(IsEnabledProperty);
            }
        }

        public bool ShowActivated
        {
            set => SetValue(ShowActivatedProperty, value);
            get => (bool)GetValue(ShowActivatedProperty);
        }

        public event RoutedEventHandler BubbleTipShown
        {
            add { AddHandler(BubbleTipShownEvent, value); }
            remove { RemoveHandler(BubbleTipShownEvent, value); }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // Re-arms hover when no press is pending, or when the pointer enters at a different
            // point than the press. For example, a press at (10,5) hides the bubble; an enter at
            // (10,5) keeps it suppressed, while one at (12,5) re-arms it.
            if (_mouseDownLocation == null
                || _mouseDownLocation.Value != e.GetPosition(this))
            {
                _shouldOpenAgain = true;
                _mouseDownLocation = null;
            }

            if (_shouldOpenAgain)
            {
                // Entering the target cancels a pending close, such as one started by moving off
                // the bubble window back onto the target.
                if (IsHideTiedToMouse)
                {
                    _closeWindowTimer.Stop();
                }

                if (IsShowTiedToMouse)
                {
                    _closeWindowTimer.Stop();
                    // The show timer starts only when this target has no bubble open already.
                    if (PopupWindow == null)
                    {
                        _showWindowTimer.Start();
                    }
                }
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving stops a pending show and, if a bubble is open, schedules its close. Moving
            // onto the bubble window stops that close again through window_MouseEnter.
            if (IsHideTiedToMouse)
            {
                _showWindowTimer.Stop();
                if (PopupWindow != null)
                {
                    _closeWindowTimer.Start();
                }
            }

            // Same re-arm rule as OnMouseEnter, applied after the close has been scheduled.
            if (_mouseDownLocation == null
                || _mouseDownLocation.Value != e.GetPosition(this))
            {
                _shouldOpenAgain = true;
                _mouseDownLocation = null;
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (IsHideTiedToMouse)
            {
                _showWindowTimer.Stop();
                if (PopupWindow != null)
                {
                    _closeWindowTimer.Start();
                }

                // Suppresses re-showing until the pointer enters or leaves somewhere other than
                // this press point.
                _shouldOpenAgain = false;
                _mouseDownLocation = e.GetPosition(this);
            }
        }

        protected override void OnIsMouseCaptureWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsMouseCaptureWithinChanged(e);

            // Capturing the mouse within the target, as during a drag, acts like a press: a
            // pending show is cancelled and an open bubble is scheduled to close. Losing capture
            // does nothing, and the re-arm flag is left as it was.
            if ((bool)e.NewValue && IsHideTiedToMouse)
            {
                _showWindowTimer.Stop();
                if (PopupWindow != null)
                {
                    _closeWindowTimer.Start();
                }
            }
        }

        /// <summary>
        /// These handlers are attached by BindToMouseEvents to this target's bubble window and to
        /// any nested bubble's window, so the pointer over either keeps this bubble open.
        /// </summary>
        private void window_MouseEnter(object sender, MouseEventArgs e)
        {
            if (IsHideTiedToMouse)
            {
                _closeWindowTimer.Stop();
            }
        }

        private void window_MouseLeave(object sender, MouseEventArgs e)
        {
            if (IsHideTiedToMouse
                && PopupWindow != null)
            {
                _closeWindowTimer.Start();
            }
        }

        private void ShowWindowTimer_Tick(object sender, EventArgs e)
        {
            IsPopupOpen = true;
        }

        private void HideWindowTimer_Tick(object sender, EventArgs e)
        {
            // Ignores ticks while the target is not loaded, leaving IsPopupOpen untouched.
            if (!IsLoaded)
            {
                return;
            }
            IsPopupOpen = false;
        }

        /// <summary>
        /// Registered on the bubble window for MouseUp, including already handled events. It acts
        /// only when HideOnClick is true, which is also when the window is not click-through.
        /// </summary>
        private void parentWindow_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (HideOnClick)
            {
                IsPopupOpen = false;
            }
        }

        private void ShowWindow()
        {
            // Stops the show timer first, so its repeating tick does not write IsPopupOpen again
            // while the bubble is open.
            _showWindowTimer.Stop();
            object bubbleData = BubbleContext == DBNull.Value ? DataContext : BubbleContext;

            var contentElt = new ContentControl
            {
                ContentTemplate = BubbleContentTemplate,
                Content = bubbleData
            };

            var decorator = new BubbleDecorator();
            // Style and effect are bound rather than copied, so later changes to BubbleStyle and
            // BubbleEffect restyle an open bubble.
            decorator.SetBinding(StyleProperty, new Binding(BubbleStyleProperty.Name) { Source = this });
            decorator.Child = contentElt;
            // Null content still creates and shows the window, but with the bubble collapsed so
            // nothing is visible.
            if (bubbleData == null)
            {
                decorator.Visibility = Visibility.Collapsed;
            }

            var bubblePanel = new Canvas();
            bubblePanel.Children.Add(decorator);
            bubblePanel.SetBinding(EffectProperty, new Binding(BubbleEffectProperty.Name) { Source = this });

            // The owner is the window hosting the target. When that is itself a bubble window, the
            // new bubble is nested inside it.
            var parentWindow = Window.GetWindow(this);

            var window = new BubbleTipPopupWindow(this, decorator)
            {
                ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                Focusable = false,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.Manual,
                Topmost = true,
                Content = bubblePanel,
                Owner = parentWindow
            };

            window.SetBinding(Window.ShowActivatedProperty,
                              new Binding(ShowActivatedProperty.Name) { Source = this });

            // The storyboard runs on the window's Loaded event, animating Opacity from 0 to 1 over
            // FadeInInterval milliseconds; for example, 200 fades in over 0.2 s.
            if (FadeInInterval > 0)
            {
                var opacityAnimation = new DoubleAnimation
                {
                    From = 0,
                    To = 1,
                    Duration = TimeSpan.FromMilliseconds(FadeInInterval)
                };

                Storyboard.SetTarget(opacityAnimation, window);
                Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(OpacityProperty.Name));
                var storyboard = new Storyboard();

                storyboard.Children.Add(opacityAnimation);
                var beginAnimation = new BeginStoryboard();
                beginAnimation.Storyboard = storyboard;
                var eventTrigger = new EventTrigger();
                eventTrigger.RoutedEvent = LoadedEvent;
                eventTrigger.Actions.Add(beginAnimation);
                window.Triggers.Add(eventTrigger);
            }

            // Passes true for handled events, so a click that the bubble content handles still
            // reaches the HideOnClick check.
            window.AddHandler(MouseUpEvent, new MouseButtonEventHandler(parentWindow_MouseUp), true);
            // If this target lives inside another bubble, that bubble's target also listens to the
            // new window's enter and leave. Moving onto the child then cancels the parent's
            // pending close.
            var parentBubble = parentWindow as BubbleTipPopupWindow;
            if (parentBubble != null)
            {
                parentBubble.BubbleTipTarget.BindToMouseEvents(window);
            }
            // Closes every stacked bubble above the parent bubble, or all of them when there is no
            // parent; each close pops its own entry in its Closed handler, which lets the loop
            // advance. For example, with stack [A, B] and this target inside A's window, B closes
            // and leaves [A]; this bubble is then pushed, giving [A, this].
            while (PopupWindowManagers.Count > 0)
            {
                var top = PopupWindowManagers.Peek();
                if (top.PopupWindow == parentBubble)
                {
                    break;
                }

                top.IsPopupOpen = false;
            }

            BindToMouseEvents(window);
            window.Show();

            // PopupWindow is assigned and the target pushed only after Show. The Closed handler
            // below undoes both.
            PopupWindow = window;

            PopupWindowManagers.Push(this);

            // Runs however the window closes: it detaches the content, pops the top entry, clears
            // PopupWindow and sets IsPopupOpen to false, whose callback then finds no window. The
            // pop relies on higher bubbles having closed first, as CloseActiveWindow and
            // ShowWindow arrange.
            window.Closed += (s, e) =>
            {
                PopupWindow.Content = null;
                PopupWindowManagers.Pop();
                PopupWindow = null;
                IsPopupOpen = false;
            };

            // Must follow Show, because the native handle used for click-through exists only once
            // the window has been shown.
            UpdateMouseTransparency();
            if (bubbleData != null)
            {
                var args = new RoutedEventArgs(BubbleTipShownEvent, this);
                RaiseEvent(args);
            }
        }

        private void CloseActiveWindow()
        {
            // Stopping the close timer first keeps a pending tick from writing IsPopupOpen after
            // this close.
            _closeWindowTimer.Stop();
            if (PopupWindow != null)
            {
                PopupWindow.RemoveHandler(MouseDownEvent, new MouseButtonEventHandler(parentWindow_MouseUp));
                // Closes nested bubbles above this one before this window. Each such close pops
                // its own entry, so the loop advances.
                while (PopupWindowManagers.Count > 0
                       && PopupWindowManagers.Peek() != this)
                {
                    PopupWindowManagers.Peek().IsPopupOpen = false;
                }

                // Close raises Closed, whose handler does the stack and property bookkeeping.
                PopupWindow.Close();
            }
        }

        /// <summary>
        /// Sets or clears WS_EX_TRANSPARENT in the native extended style. When set, mouse input
        /// falls through the window to whatever lies beneath; when cleared, the window receives
        /// clicks so HideOnClick can close it. It does nothing while no window is open.
        /// </summary>
        private void UpdateMouseTransparency()
        {
            if (PopupWindow != null)
            {
                var helper = new System.Windows.Interop.WindowInteropHelper(PopupWindow);
                if (HideOnClick)
                {
                    long extendedStyle = NativeMethods.GetWindowLongPtr(helper.Handle, GWL.EXSTYLE);
                    NativeMethods.SetWindowLongPtr(helper.Handle, GWL.EXSTYLE, (IntPtr)(extendedStyle & ~(uint)WS_EX.TRANSPARENT));
                }
                else
                {
                    long extendedStyle = NativeMethods.GetWindowLongPtr(helper.Handle, GWL.EXSTYLE);
                    NativeMethods.SetWindowLongPtr(helper.Handle, GWL.EXSTYLE, (IntPtr)(extendedStyle | (int)WS_EX.TRANSPARENT));
                }
            }
        }

        /// <summary>
        /// Lets this target's close timer react to the pointer over the given window, whether that
        /// is its own bubble or a nested one.
        /// </summary>
        private void BindToMouseEvents(BubbleTipPopupWindow window)
        {
            window.MouseEnter += window_MouseEnter;
            window.MouseLeave += window_MouseLeave;
        }
    }
}
