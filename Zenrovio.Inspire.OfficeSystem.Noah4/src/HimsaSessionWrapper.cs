/*
 * Presents a Noah session through ISession. IsSet reports whether a session is held, and Actions
 * and CreateDate call through without a null check, so they need IsSet to be true.
 */
using System;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Himsa.Noah.Modules;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    public class HimsaSessionWrapper : ISession
    {
        Himsa.Noah.Modules.Session _session;

        public HimsaSessionWrapper(Himsa.Noah.Modules.Session session)
        {
            _session = session;
        }

        /// <summary>
        /// Each read returns a new actions wrapper.
        /// </summary>
        public IActions Actions
        {
            get 
            {
                return new HimsaActionsWrapper(_session.Actions);
            }
        }

        public DateTime CreateDate
        {
            get
            {
                return _session.CreateDate;
            }
        }

        public bool IsSet()
        {
            return this._session != null;
        }
    }
}
