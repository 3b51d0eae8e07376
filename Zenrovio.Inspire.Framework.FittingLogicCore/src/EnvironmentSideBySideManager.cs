using System;
using System.Collections;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// This is the managing logic for the It! Product Memory Environment System when two instruments are fit simultaneously within a fitting session.
    /// </summary>
    public class EnvironmentSideBySideManager : EnvironmentManager
    {
        #region Delegates

        public delegate void BookmarkEnvironmentChangedEventHandler(object sender, BookmarkEventArgs e);

        #endregion

        #region Data Members

        private WeakMulticastDelegate<BookmarkEnvironmentChangedEventHandler> _RightBookmarkEnvironmentChanged;
        private WeakMulticastDelegate<BookmarkEnvironmentChangedEventHandler> _LeftBookmarkEnvironmentChanged;

        private Hashtable m_rightEnvironmentLists = new Hashtable();
        private Hashtable m_leftEnvironmentLists = new Hashtable();

        #endregion

        #region Constructors

        public EnvironmentSideBySideManager() { }

        #endregion

        #region Lifespan Methods

        #region EnvironmentListItems

        protected override void OnResetEnvironmentLists()
        {
            // Clears the per-side caches before listeners are told, so their next lookups rebuild
            // from the fresh base table.
            m_rightEnvironmentLists.Clear();
            m_leftEnvironmentLists.Clear();
            base.OnResetEnvironmentLists();
        }

        /// <summary>
        /// Retrieves the list of EnvironmentListItems for a side
        /// which reflects the current state of the environment
        /// </summary>
        /// <returns>List of EnvironmentListItems for a side</returns>
        public EnvironmentListItems GetEnvironmentListItems(int memoryIndex, Side side)
        {
            switch (side)
            {
                case Side.Right:
                    // Filtered lists are built on first request and cached until the next reset.
                    if (!m_rightEnvironmentLists.Contains(memoryIndex))
                    {
                        m_rightEnvironmentLists.Add(memoryIndex, GetEnvironmentListItemsPerSide(memoryIndex, side));
                    }
                    return (EnvironmentListItems)m_rightEnvironmentLists[memoryIndex];

                case Side.Left:
                    if (!m_leftEnvironmentLists.Contains(memoryIndex))
                    {
                        m_leftEnvironmentLists.Add(memoryIndex, GetEnvironmentListItemsPerSide(memoryIndex, side));
                    }
                    return (EnvironmentListItems)m_leftEnvironmentLists[memoryIndex];
                default:
                    throw new ArgumentException("Invalid side specified - " + side.ToString(), "side");
            }
        }

        /// <summary>
        /// Throws NullReferenceException if the base table has no list for this index, because
        /// foreach runs over a null result.
        /// </summary>
        private EnvironmentListItems GetEnvironmentListItemsPerSide(int memoryIndex, Side side)
        {
            EnvironmentListItems sideListItems = new EnvironmentListItems();
            //Filter to only include list items for this side
            foreach (EnvironmentListItem listItem in GetEnvironmentListItems(memoryIndex))
            {
                // Binaural items appear in both side lists as the same object.
                if (listItem.SupportedSide == side || listItem.SupportedSide == Side.Binaural)
                {
                    sideListItems.Add(listItem);
                }
            }
            return sideListItems;
        }

        #endregion

        #endregion

        #region Environment Bookmarking

        /// <summary>
        /// This event fires when the user clicks on a value in the Right Memory Environment choice list and the setting
        /// relates only to bookmark setting.
        /// </summary>
        [WeakEvent("_RightBookmarkEnvironmentChanged")]
        public event BookmarkEnvironmentChangedEventHandler RightBookmarkEnvironmentChanged
        {
            add { WeakMulticastDelegate<BookmarkEnvironmentChangedEventHandler>.Add(ref _RightBookmarkEnvironmentChanged, value); }
            remove { WeakMulticastDelegate<BookmarkEnvironmentChangedEventHandler>.Remove(ref _RightBookmarkEnvironmentChanged, value); }
        }

        /// <summary>
        /// This event fires when the user clicks on a value in the Left Memory Environment choice list and the setting
        /// relates only to bookmark setting.
        /// </summary>
        [WeakEvent("_LeftBookmarkEnvironmentChanged")]
        public event BookmarkEnvironmentChangedEventHandler LeftBookmarkEnvironmentChanged
        {
            add { WeakMulticastDelegate<BookmarkEnvironmentChangedEventHandler>.Add(ref _LeftBookmarkEnvironmentChanged, value); }
            remove { WeakMulticastDelegate<BookmarkEnvironmentChangedEventHandler>.Remove(ref _LeftBookmarkEnvironmentChanged, value); }
        }

        /// <summary>
        /// Tells the EnvironmentManager to change the Environment choice lists display for each side.
        /// </summary>
        /// <param name="memoryIndex">The index of the memory.</param>
        /// <param name="environmentListItem">the environmentListItem to change to.</param>
        public void BookmarkEnvironment(int memoryIndex, EnvironmentListItem environmentListItem)
        {
            // The event fires only when this side has the memory; a null list item tells the UI to
            // clear its bookmark for this side.
            if (IsMemoryAccessible(_RightInstrument, memoryIndex))
            {
                EnvironmentListItem rightListItem = null;
                if (environmentListItem.SupportedSide == Side.Right || environmentListItem.SupportedSide == Side.Binaural)
                {
                    rightListItem = environmentListItem;
                }

                //always fire event if we have a right instrument 
                if (_RightBookmarkEnvironmentChanged != null)
                {
                    _RightBookmarkEnvironmentChanged.Invoke(this, new BookmarkEventArgs(rightListItem));
                }
            }

            if (IsMemoryAccessible(_LeftInstrument, memoryIndex))
            {
                EnvironmentListItem leftListItem = null;
                if (environmentListItem.SupportedSide == Side.Left || environmentListItem.SupportedSide == Side.Binaural)
                {
                    leftListItem = environmentListItem;
                }

                //always fire event if we have a left instrument 
                if (_LeftBookmarkEnvironmentChanged != null)
                {
                    _LeftBookmarkEnvironmentChanged.Invoke(this, new BookmarkEventArgs(leftListItem));
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Holds the list item chosen for one side's bookmark, or null when that side has nothing to
    /// show.
    /// </summary>
    public class BookmarkEventArgs : EventArgs
    {
        #region Data Members

        private InstrumentListItem m_instrumentListItem;

        #endregion

        #region Constructors

        public BookmarkEventArgs(InstrumentListItem instrumentListItem)
        {
            m_instrumentListItem = instrumentListItem;
        }

        #endregion

        #region Properties

        public InstrumentListItem InstrumentListItem
        {
            get { return m_instrumentListItem; }
        }

        #endregion
    }
}
