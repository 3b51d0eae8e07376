/*
 * Adapts a Gaes Sessions collection to ISessions, exposing its count and wrapping one session at a
 * time on request.
 */
using System.Linq;
using Gaes.GaesHub.IGaesService;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    public class GaesSessionsWrapper : ISessions
    {
        #region DataMembers

        private Sessions _sessions;        
        #endregion 

        #region Constructors

        public GaesSessionsWrapper(Sessions sessions) : base()
        {
            _sessions = sessions;
        }
        #endregion

        #region ISessions Members

        public int Count
        {
            get 
            {
                return _sessions.Count;
            }
        }

        public ISession GetSession(int index)
        {            
            // Copies the collection into a new list on every call in order to index it, so an
            // out-of-range index throws ArgumentOutOfRangeException.
            return new GaesSessionWrapper(_sessions.Cast<Session>().ToList()[index]);

        }
        #endregion

        #region IIsSet Members

        public bool IsSet()
        {
            // Reports only whether a collection was supplied; with null, Count throws
            // NullReferenceException.
            return (_sessions != null);
        }
        #endregion
    }
}
