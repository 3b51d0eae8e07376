/*
 * Caches filtered environment lists for each ear, keyed by memory index. A list is built the first
 * time it is asked for, by filtering the base manager's list for that memory. The caches are
 * cleared when the base class resets its environment lists. Also declares the event data for a
 * balloon owner change.
 */
#region Using Directives

using System;
using System.Collections;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

#endregion

namespace Zenrovio.Inspire.Framework.FittingLogicCore {
    public class EnvironmentListManager : EnvironmentManager {
        #region public constructors

        public EnvironmentListManager() { }

        #endregion

        #region protected members

        /// <summary>
        /// The local caches are cleared before the base reset runs, so no per-side list built from
        /// the old data survives the reset.
        /// </summary>
        protected override void OnResetEnvironmentLists()  { 
            _RightEnvironmentLists.Clear();
            _LeftEnvironmentLists.Clear();
            _BinauralEnvironmentLists.Clear();  
            base.OnResetEnvironmentLists(); 
        }

        #endregion

        #region public members

        /// <summary>
        /// For Right or Left, the first call for a memory index builds and stores the filtered
        /// list, and later calls return that same stored instance until a reset. Both bypasses the
        /// cache and returns the base list for the memory. Any other side throws ArgumentException.
        /// </summary>
        public EnvironmentListItems GetEnvironmentListItems(int memoryIndex, Side side) {
			switch(side) {
				case Side.Right:
                    if (!_RightEnvironmentLists.Contains(memoryIndex)) {
                        _RightEnvironmentLists.Add(memoryIndex, GetEnvironmentListItemsPerSide(memoryIndex, side));
					}
                    return (EnvironmentListItems)_RightEnvironmentLists[memoryIndex];
				case Side.Left:
                    if (!_LeftEnvironmentLists.Contains(memoryIndex)) {
                        _LeftEnvironmentLists.Add(memoryIndex, GetEnvironmentListItemsPerSide(memoryIndex, side));
					}
                    return (EnvironmentListItems)_LeftEnvironmentLists[memoryIndex];
                case Side.Both:
                    return GetEnvironmentListItems(memoryIndex);
                default:
                    throw new ArgumentException("Invalid side specified - " + side.ToString(), "side");
            }
        }

        #endregion

        #region private members

        /// <summary>
        /// Keeps an item if it supports the requested side or both sides. A Left request keeps Left
        /// and Both items and drops Right ones. Items keep the base list's order.
        /// </summary>
        private EnvironmentListItems GetEnvironmentListItemsPerSide(int memoryIndex, Side side) {
            EnvironmentListItems items = new EnvironmentListItems();
            foreach (EnvironmentListItem item in this.GetEnvironmentListItems(memoryIndex)) {
                if (item.SupportedSide == side || item.SupportedSide == Side.Both) {
                    items.Add(item);
                }
            }
            return items;
        }

        #endregion

        #region private fields

        /// <summary>
        /// The keys are memory indexes and the values are EnvironmentListItems. Entries are added
        /// only by GetEnvironmentListItems.
        /// </summary>
        private Hashtable _RightEnvironmentLists = new Hashtable();
        private Hashtable _LeftEnvironmentLists = new Hashtable();
        private Hashtable _BinauralEnvironmentLists = new Hashtable();

        #endregion
    }

    #region Event Args

    #region Event Args for Balloon Ownership changed

    /// <summary>
    /// Carries the controls that held the balloon before and after an ownership change. Either one
    /// may be null, because the constructor does not check them.
    /// </summary>
    public class BalloonOwnerChangedEventArgs : EventArgs {
        #region Constructor(s)
        public BalloonOwnerChangedEventArgs(System.Windows.Forms.Control previousBalloonOwner, System.Windows.Forms.Control newBalloonOwner) {
            m_previousBalloonOwner = previousBalloonOwner;
            m_newBalloonOwner = newBalloonOwner;
        }
        #endregion

        #region Read-Only Properties
        public System.Windows.Forms.Control PreviousBalloonOwner { get { return m_previousBalloonOwner; } }

        public System.Windows.Forms.Control NewBalloonOwner { get { return m_newBalloonOwner; } }

        #endregion

        #region Private Objects
        private System.Windows.Forms.Control m_previousBalloonOwner;

        private System.Windows.Forms.Control m_newBalloonOwner;

        #endregion
    }

    #endregion

    #endregion
}
