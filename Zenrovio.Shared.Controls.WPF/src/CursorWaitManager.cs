/*
 * Switches the mouse cursor of a set of registered WPF elements to a wait or app-starting cursor.
 * It counts set and restore calls for each cursor kind, so nested calls stack. Elements opt in
 * through the WaitCursorOnClick attached property. When one loads, it joins the shared static list
 * and is hooked to the event named by ChangeCursorOnEventName; when it unloads, it leaves the
 * list. When that event fires, the Blocked cursor is set at once and its restore is queued on the
 * element's dispatcher. Blocked outranks AppStarting, and a full restore gives each element its
 * DefaultCursor value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Shared.Controls.WPF
{
    public static class CursorWaitManager
    {
        #region Static Members
        //Keep track of what elements should have the waitcursor changes
        private static List<FrameworkElement> _managedElements = new List<FrameworkElement>();
        //Class handlers run before instance handlers, so the wait cursor shows before the app's click work
        private static bool _clickClassHandlerRegistered;


        /// <summary>
        /// Keep track of how many times each cursor has been set.  Necessary for nested set/restore calls
        /// </summary>
        private static Dictionary<CursorType, int> _cursorDictionary;
        /// <summary>
        /// Created lazily with Blocked, AppStarting and Default all at zero, so the indexers in
        /// SetCursor and RestoreFromCursor find those keys on their first use.
        /// </summary>
        private static Dictionary<CursorType, int> CursorDictionary
        {
            get
            {
                if (_cursorDictionary == null)
                {
                    _cursorDictionary = new Dictionary<CursorType, int>();
                    _cursorDictionary.Add(CursorType.Blocked, 0);
                    _cursorDictionary.Add(CursorType.AppStarting, 0);
                    _cursorDictionary.Add(CursorType.Default, 0);
                }

                return _cursorDictionary;
            }
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// Set the supplied cursor type on any managed element
        /// </summary>
        public static void SetCursor(CursorType cursor)
        {
            // Only the first outstanding Blocked request changes the cursors; a nested call just
            // raises the count, e.g. two SetCursor(Blocked) calls leave the count at 2 but assign
            // Cursors.Wait once.
            if (cursor == CursorType.Blocked && CursorDictionary[CursorType.Blocked] == 0)
            {
                foreach (var element in _managedElements)
                {
                    // The empty catch means an element that throws on the cursor change does not
                    // stop the loop over the remaining elements.
                    try
                    {
                        element.Cursor = Cursors.Wait;
                    }
                    catch { }
                }
            }
            else if (cursor == CursorType.AppStarting && CursorDictionary[CursorType.Blocked] == 0 && CursorDictionary[CursorType.AppStarting] == 0)
            {
                // AppStarting is shown only when nothing is Blocked and this is the first
                // AppStarting request; while Blocked is active it is only counted, so
                // RestoreFromCursor can reveal it later.
                foreach (var element in _managedElements)
                {
                    try
                    {
                        element.Cursor = Cursors.AppStarting;
                    }
                    catch { }
                }
            }

            // The count rises on every call, even when no cursor changed; each call must be paired
            // with one RestoreFromCursor of the same kind.
            CursorDictionary[cursor]++;
        }

        /// <summary>
        /// Restore from the specified set cursor type on any managed element.  Nested call have 
        /// precedence.
        /// </summary>
        public static void RestoreFromCursor(CursorType cursor)
        {
            if (cursor == CursorType.Blocked)
            {
                CursorDictionary[CursorType.Blocked]--;
                if (CursorDictionary[CursorType.Blocked] == 0)
                {
                    // Example: SetCursor(AppStarting), SetCursor(Blocked),
                    // RestoreFromCursor(Blocked) leaves Blocked at 0 and AppStarting at 1, so
                    // elements go from the wait cursor back to the app-starting cursor instead of
                    // their default.
                    if (CursorDictionary[CursorType.AppStarting] > 0)
                    {
                        foreach (var element in _managedElements)
                        {
                            try
                            {
                                element.Cursor = Cursors.AppStarting;
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        foreach (var element in _managedElements)
                        {
                            try
                            {
                                element.Cursor = CursorWaitManager.GetDefaultCursor(element);
                            }
                            catch { }
                        }
                    }
                }
            }
            else if(cursor == CursorType.AppStarting)
            {
                CursorDictionary[CursorType.AppStarting]--;
                // An AppStarting restore changes cursors only once no Blocked request remains, so
                // an outstanding wait cursor stays in place.
                if (CursorDictionary[CursorType.Blocked] == 0 && CursorDictionary[CursorType.AppStarting] == 0)
                {
                    foreach (var element in _managedElements)
                    {
                        try
                        {
                            element.Cursor = CursorWaitManager.GetDefaultCursor(element);
                        }
                        catch { }
                    }
                }
            }
        }
        #endregion


        #region WaitCursorOnClick Property Methods
        public static readonly DependencyProperty WaitCursorOnClickProperty =
           DependencyProperty.RegisterAttached("WaitCursorOnClick", typeof(bool), typeof(CursorWaitManager), new UIPropertyMetadata(false, WaitCursorOnClickPropertyChanged));
        public static bool GetWaitCursorOnClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(WaitCursorOnClickProperty);
        }
        public static void SetWaitCursorOnClick(DependencyObject obj, bool value)
        {
            obj.SetValue(WaitCursorOnClickProperty, value);
        }
        /// <summary>
        /// Only hooks Loaded, so the element is listed and wired once it is actually loaded;
        /// turning the property off removes just that Loaded handler, and an element already loaded
        /// stays managed until it unloads.
        /// </summary>
        public static void WaitCursorOnClickPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //Listen to the button click event and start the wait cursor
            if (d is FrameworkElement && e.NewValue is bool)
            {
                FrameworkElement element = (FrameworkElement)d;

                if ((bool)e.NewValue)
                {
                    element.Loaded += element_Loaded;
                }
                else
                {
                    element.Loaded -= element_Loaded;
                }
            }
        }
        /// <summary>
        /// Unsubscribing at once keeps a repeated Loaded from adding the element twice; the event
        /// name is read here, so a later change to ChangeCursorOnEventName applies only after the
        /// element unloads and loads again.
        /// </summary>
        private static void element_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            element.Loaded -= element_Loaded;

            _managedElements.Add(element);
            AttachMouseEvents(element, GetChangeCursorOnEventName(element));

            element.Unloaded += element_Unloaded;
        }

        /// <summary>
        /// Undoes element_Loaded, puts the element's default cursor back, then re-subscribes to
        /// Loaded so the element rejoins the list if it is shown again.
        /// </summary>
        private static void element_Unloaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            element.Unloaded -= element_Unloaded;

            DetachMouseEvents(element);
            _managedElements.Remove(element);
            element.Cursor = GetDefaultCursor(element);

            element.Loaded += element_Loaded;
        }

        /// <summary>
        /// Detaching first keeps a repeat call from subscribing a handler twice. "OnClick" on a
        /// Button uses one class handler for the Button type, the three mouse names subscribe on
        /// the instance, and any other name, including the empty default, attaches nothing.
        /// </summary>
        private static void AttachMouseEvents(FrameworkElement element, string eventName)
        {
            DetachMouseEvents(element);

            if (element is Button && eventName == "OnClick")
            {
                // A class handler cannot be removed, so the flag keeps it to a single registration
                // that every Button shares.
                if (!_clickClassHandlerRegistered)
                {
                    _clickClassHandlerRegistered = true;
                    EventManager.RegisterClassHandler(typeof(Button), Button.ClickEvent, new RoutedEventHandler(CursorWaitManager_Click));
                }
            }
            else if (eventName == "MouseUp")
            {
                element.MouseUp += element_MouseUp;
            }
            else if (eventName == "MouseDown")
            {
                element.MouseDown += element_MouseDown;
            }
            else if (eventName == "PreviewMouseDown")
            {
                element.PreviewMouseDown += element_PreviewMouseDown;
            }
        }
        private static void DetachMouseEvents(FrameworkElement element)
        {
            if (element is Button)
            {
                ((Button)element).Click -= CursorWaitManager_Click;
            }
            element.MouseUp -= element_MouseUp;
            element.MouseDown -= element_MouseDown;
            element.PreviewMouseDown -= element_PreviewMouseDown;
        }

        private static void CursorWaitManager_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            // The class handler sees every Button click in the application, so only managed
            // buttons set to "OnClick" get the wait cursor.
            if (element != null && _managedElements.Contains(element) && GetChangeCursorOnEventName(element) == "OnClick")
            {
                HandleMouseEvent(sender);
            }
        }
        private static void element_MouseUp(object sender, MouseButtonEventArgs e)
        {
            HandleMouseEvent(sender);
        }
        private static void element_MouseDown(object sender, MouseButtonEventArgs e)
        {
            HandleMouseEvent(sender);
        }
        private static void element_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            HandleMouseEvent(sender);
        }

        /// <summary>
        /// Pairs one SetCursor(Blocked) with one queued restore. BeginInvoke returns at once, so
        /// the restore runs only after the current input handling has finished and the dispatcher
        /// reaches it. Two quick clicks take the count to 2, and the wait cursor stays until both
        /// restores have run.
        /// </summary>
        private static void HandleMouseEvent(object sender)
        {
            CursorWaitManager.SetCursor(CursorType.Blocked);

            ((FrameworkElement)sender).Dispatcher.BeginInvoke(new EndWaitCursorEventHandler(EndWaitCursor));
        }
        public delegate void EndWaitCursorEventHandler();
        private static void EndWaitCursor()
        {
            CursorWaitManager.RestoreFromCursor(CursorType.Blocked);
        }
        #endregion 


        #region DefaultCursor Property Methods
        /// <summary>
        /// Defaults to Cursors.Arrow; the change callback copies a new value straight onto the
        /// element's Cursor, so setting it while a wait cursor shows replaces that cursor at once.
        /// </summary>
        public static readonly DependencyProperty DefaultCursorProperty =
            DependencyProperty.RegisterAttached("DefaultCursor", typeof(Cursor), typeof(CursorWaitManager), new UIPropertyMetadata(Cursors.Arrow, DefaultCursorPropertyChanged));
        public static Cursor GetDefaultCursor(DependencyObject obj)
        {
            return (Cursor)obj.GetValue(DefaultCursorProperty);
        }
        public static void SetDefaultCursor(DependencyObject obj, Cursor value)
        {
            obj.SetValue(DefaultCursorProperty, value);
        }
        private static void DefaultCursorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement && e.NewValue is Cursor)
            {
                ((FrameworkElement)d).Cursor = (Cursor)e.NewValue;
            }
        }
        #endregion


        #region ChangeCursorOnEventName Property Methods
        /// <summary>
        /// Names the event that starts the wait cursor; it is read when the element loads, and the
        /// empty default hooks no event.
        /// </summary>
        public static readonly DependencyProperty ChangeCursorOnEventNameProperty =
            DependencyProperty.RegisterAttached("ChangeCursorOnEventName", typeof(string), typeof(CursorWaitManager), new UIPropertyMetadata(String.Empty));
        public static string GetChangeCursorOnEventName(DependencyObject obj)
        {
            return (string)obj.GetValue(ChangeCursorOnEventNameProperty);
        }
        public static void SetChangeCursorOnEventName(DependencyObject obj, string value)
        {
            obj.SetValue(ChangeCursorOnEventNameProperty, value);
        }
        #endregion
    }
}
