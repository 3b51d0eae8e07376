using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Application-wide cursor (Mouse.OverrideCursor) driven by nested set/restore calls. Every
    /// SetCursor is matched by a RestoreFromCursor of the same type; the most recent request
    /// still active decides the cursor, and with none left the normal cursors come back.
    /// </summary>
    public static class ApplicationCursorManager
    {
        private static readonly object _sync = new object();
        private static List<CursorType> _activeCursors = new List<CursorType>();
        private static bool _enableCursorManager = true;

        /// <summary>
        /// While false, requests are still counted but the cursor is left alone; setting it back
        /// to true shows the cursor the requests ask for.
        /// </summary>
        public static bool EnableCursorManager
        {
            get { return _enableCursorManager; }
            set
            {
                _enableCursorManager = value;
                if (value)
                {
                    ApplyCursor();
                }
            }
        }

        public static void SetCursor(CursorType cursor)
        {
            SetCursor(cursor, false);
        }

        /// <summary>
        /// With preventNesting, a type that is already active is not counted again, so one
        /// RestoreFromCursor ends it however often it was set.
        /// </summary>
        public static void SetCursor(CursorType cursor, bool preventNesting)
        {
            lock (_sync)
            {
                if (preventNesting && _activeCursors.Contains(cursor))
                {
                    return;
                }

                _activeCursors.Add(cursor);
            }

            ApplyCursor();
        }

        /// <summary>
        /// Ends the latest request of this type; a type that is not active is ignored.
        /// </summary>
        public static void RestoreFromCursor(CursorType cursor)
        {
            lock (_sync)
            {
                int index = _activeCursors.LastIndexOf(cursor);
                if (index < 0)
                {
                    return;
                }

                _activeCursors.RemoveAt(index);
            }

            ApplyCursor();
        }

        /// <summary>
        /// Takes the active requests away (the normal cursor shows, e.g. over a modal dialog) and
        /// returns them for RestoreSavedCursorState.
        /// </summary>
        public static object SaveCursorState()
        {
            List<CursorType> saved;
            lock (_sync)
            {
                saved = _activeCursors;
                _activeCursors = new List<CursorType>();
            }

            ApplyCursor();
            return saved;
        }

        /// <summary>
        /// Puts back the requests that SaveCursorState took; requests made in between are kept
        /// after them.
        /// </summary>
        public static void RestoreSavedCursorState(object state)
        {
            if (!(state is List<CursorType> saved))
            {
                throw new ArgumentException("The state was not returned by SaveCursorState.", nameof(state));
            }

            lock (_sync)
            {
                var restored = new List<CursorType>(saved);
                restored.AddRange(_activeCursors);
                _activeCursors = restored;
            }

            ApplyCursor();
        }

        /// <summary>
        /// The mouse cursor a request shows: Arrow and Default the arrow, the starting and
        /// background kinds the arrow with hourglass, all others the wait cursor.
        /// </summary>
        private static Cursor GetCursor(CursorType cursor)
        {
            switch (cursor)
            {
                case CursorType.Default:
                case CursorType.Arrow:
                    return Cursors.Arrow;
                case CursorType.AppStarting:
                case CursorType.AppLoading:
                case CursorType.AppWorkingInBackground:
                    return Cursors.AppStarting;
                default:
                    return Cursors.Wait;
            }
        }

        private static void ApplyCursor()
        {
            if (!_enableCursorManager)
            {
                return;
            }

            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
            {
                return;
            }

            if (!dispatcher.CheckAccess())
            {
                dispatcher.BeginInvoke(new Action(ApplyCursor));
                return;
            }

            Cursor cursor = null;
            lock (_sync)
            {
                if (_activeCursors.Count > 0)
                {
                    cursor = GetCursor(_activeCursors[_activeCursors.Count - 1]);
                }
            }

            Mouse.OverrideCursor = cursor;
        }
    }
}
