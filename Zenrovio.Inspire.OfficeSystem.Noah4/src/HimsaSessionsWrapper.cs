/*
 * Presents a Noah session collection through ISessions; Count and GetSession call through
 * directly, so they need IsSet to be true.
 */
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Himsa.Noah.Modules;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    public class HimsaSessionsWrapper : ISessions
    {
        Himsa.Noah.Modules.Sessions _sessions;
        
        public HimsaSessionsWrapper(Himsa.Noah.Modules.Sessions sessions)
        {
            _sessions = sessions;
        }

        public int Count
        {
            get
            {
                return this._sessions.Count;
            }
        }

        /// <summary>
        /// Index rules are those of the Noah collection; each call returns a new session wrapper.
        /// </summary>
        public ISession GetSession(int index)
        {
            return new HimsaSessionWrapper(this._sessions[index]);
        }

        public bool IsSet()
        {
            return this._sessions != null;
        }
    }
}
