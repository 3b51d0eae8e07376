/*
 * Adapts an EnvironmentSideBySideManager to the SideBySideManagerProxy interface. Every list,
 * select and bookmark call is forwarded with the current MemoryIndex. The manager's right and left
 * bookmark events are re-raised as this proxy's weak events. MemoryIndex must therefore be set to
 * the wanted memory before those calls, and Dispose detaches from the manager.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using System.Collections;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class EnvironmentSideBySideManagerProxy : SideBySideManagerProxy
    {
        #region Member Variables

        private EnvironmentSideBySideManager _EnvironmentSideBySideManager;
        /// <summary>
        /// Memory passed on every forwarded call; it starts at 0 until set.
        /// </summary>
        private int _MemoryIndex;

        #endregion // Member Variables

        #region Constructor;


        public EnvironmentSideBySideManagerProxy(EnvironmentSideBySideManager environmentSideBySideManager)
        {
            _EnvironmentSideBySideManager = environmentSideBySideManager;
            // Subscribes in the constructor, so the manager holds this proxy until Dispose removes
            // both handlers.
            _EnvironmentSideBySideManager.RightBookmarkEnvironmentChanged += new EnvironmentSideBySideManager.BookmarkEnvironmentChangedEventHandler(EnvironmentSideBySideManager_RightBookmarkEnvironmentChanged);
            _EnvironmentSideBySideManager.LeftBookmarkEnvironmentChanged += new EnvironmentSideBySideManager.BookmarkEnvironmentChangedEventHandler(EnvironmentSideBySideManager_LeftBookmarkEnvironmentChanged);
        }


        #endregion // Constructor
        #region Properties

        public int MemoryIndex
        {
            get { return _MemoryIndex; }
            set { _MemoryIndex = value; }
        }


        #endregion // Properties

        #region Methods

        public override void Reset(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            _EnvironmentSideBySideManager.Reset(rightInstrument, leftInstrument);
        }

        public override CollectionBase GetListItems(Side side)
        {
            return _EnvironmentSideBySideManager.GetEnvironmentListItems(MemoryIndex, side);
        }

        public override void SetSelectedItem(InstrumentListItem listItem)
        {
            // Items that are not EnvironmentListItem reach the manager as null through the as
            // cast; the same holds for BookmarkItem.
            _EnvironmentSideBySideManager.SetSelectedEnvironment(MemoryIndex, listItem as EnvironmentListItem);
        }

        public override void BookmarkItem(InstrumentListItem listItem)
        {
            _EnvironmentSideBySideManager.BookmarkEnvironment(MemoryIndex, listItem as EnvironmentListItem);
        }

        public override void Dispose()
        {
            _EnvironmentSideBySideManager.RightBookmarkEnvironmentChanged -= EnvironmentSideBySideManager_RightBookmarkEnvironmentChanged;
            _EnvironmentSideBySideManager.LeftBookmarkEnvironmentChanged -= EnvironmentSideBySideManager_LeftBookmarkEnvironmentChanged;
            // Handlers are removed before the base Dispose runs.
            base.Dispose();
        }


        private void EnvironmentSideBySideManager_RightBookmarkEnvironmentChanged(object sender, BookmarkEventArgs e)
        {
            FireRightBookmarkChanged(e);
        }


        private void EnvironmentSideBySideManager_LeftBookmarkEnvironmentChanged(object sender, BookmarkEventArgs e)
        {
            FireLeftBookmarkChanged(e);
        }
        #endregion // Methods
    }
}
