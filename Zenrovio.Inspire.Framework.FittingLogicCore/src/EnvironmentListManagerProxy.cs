/*
 * Adapts EnvironmentListManager to the ListManagerProxy interface. Each call is forwarded to the
 * wrapped manager, and the list and selection calls pass along the stored MemoryIndex, so that
 * index should be set before those calls.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using System.Collections;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class EnvironmentListManagerProxy : ListManagerProxy
    {
        #region Public Constructors
        public EnvironmentListManagerProxy(EnvironmentListManager environmentListManager)
        {
            this._EnvironmentListManager = environmentListManager;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Defaults to 0 until it is set. Changing it switches which memory's lists later calls
        /// read and select.
        /// </summary>
        public int MemoryIndex
        {
            get { return this._MemoryIndex; }
            set { this._MemoryIndex = value; }
        }

        #endregion

        #region Public Methods
        public override void Reset(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            this._EnvironmentListManager.Reset(rightInstrument, leftInstrument);
        }

        public override CollectionBase GetListItems(Side side)
        {
            return this._EnvironmentListManager.GetEnvironmentListItems(MemoryIndex, side);
        }

        public override void SetSelectedItem(InstrumentListItem listItem)
        {
            // The cast uses as, so an InstrumentListItem that is not an EnvironmentListItem
            // reaches the manager as null.
            this._EnvironmentListManager.SetSelectedEnvironment(MemoryIndex, listItem as EnvironmentListItem);
        }
        #endregion

        #region Private Objects
        private EnvironmentListManager _EnvironmentListManager;

        private int _MemoryIndex;
        #endregion
    }

}
