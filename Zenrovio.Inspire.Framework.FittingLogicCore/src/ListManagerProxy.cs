/*
 * Abstract contract for list managers: reset to a right and left instrument, get one side's items,
 * and select an item.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Collections;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public abstract class ListManagerProxy : IDisposable
    {
        #region Interface

        public abstract void Reset(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument);

        public abstract CollectionBase GetListItems(Side side);

        public abstract void SetSelectedItem(InstrumentListItem listItem);

        /// <summary>
        /// Empty by default, so subclasses with nothing to release need not override it.
        /// </summary>
        public virtual void Dispose()
        {
        }
        #endregion // Interface
    }
}
