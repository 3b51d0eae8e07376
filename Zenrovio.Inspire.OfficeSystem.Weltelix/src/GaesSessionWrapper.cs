/*
 * Adapts a hub session to ISession, reading the actions, creation date and id from the one session
 * it holds. Actions always returns a new GaesActionsWrapper, which is built over null when no
 * session is held. That wrapper's Count and lookups then fail, so its IsSet must be checked.
 */
using System;
using Gaes.GaesHub.IGaesService;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// Wraps a hub session; a null session yields MinValue, -1 or an empty actions wrapper.
    /// </summary>
    public class GaesSessionWrapper : ISession
    {
        #region DataMembers

        /// <summary>
        /// Null when constructed with null, as GaesModuleAPIWrapper does while disconnected, or
        /// after Dispose.
        /// </summary>
        private Session _session;
        
        #endregion

        #region constructors

        public GaesSessionWrapper(Session session) : base()
        {
            _session = session;
        }

        #endregion

        #region ISession Members

        public IActions Actions
        {
            get
            {
                if (_session != null)
                {
                    // Each call builds a new wrapper, so holding the result does not keep it tied
                    // to later changes of this field.
                    return new GaesActionsWrapper(_session.Actions);
                }
                else
                {
                    return new GaesActionsWrapper(null);
                }
            }
        }

        public DateTime CreationDate
        {
            get
            {
                if (_session != null)
                {
                    return _session.CreationDate;
                }
                else
                {
                    return DateTime.MinValue;
                }                
            }
        }

        public int SessionId
        {
            get
            {
                if (_session != null)
                {
                    return _session.SessionId;
                }
                else
                {
                    return -1;
                }                
            }
        }

        #endregion

        #region IIsSet Members

        /// <summary>
        /// Turns false once Dispose has run.
        /// </summary>
        public bool IsSet()
        {
            return (_session != null);
        }

         #endregion

        #region IDisposable Members

        /// <summary>
        /// After disposal the wrapper behaves as if constructed with null.
        /// </summary>
        public void Dispose()
        {
            _session = null;
        }

        #endregion
    }
}
