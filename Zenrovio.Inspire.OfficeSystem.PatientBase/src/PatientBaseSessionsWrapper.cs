/*
 * Presents a list of PatientBase sessions as Common.ISessions and wraps each one on request; the
 * list is held, not copied, and may be null.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using System.Collections.Generic;

    public class PatientBaseSessionsWrapper : Common.ISessions
    {
        #region private fields
        IList<Common.IPatientBaseSession> _sessions;
        #endregion

        #region public constructors

        public PatientBaseSessionsWrapper(IList<Common.IPatientBaseSession> sessions)
        {
            _sessions = sessions;
        }
        
        #endregion

        #region public properties
        /// <summary>
        /// method required because it's used in many places in sessions portion of wizard
        /// </summary>
        public int Count
        {
            // Needs IsSet to be true.
            get { return _sessions.Count;}
        }

        public Common.ISession GetSession(int index)
        {
            // Builds a new wrapper on each call; the list's indexer checks the index.
            return new PatientBaseSessionWrapper(_sessions[index]);
        }

        #endregion

        public bool IsSet()
        {
            return _sessions != null;
        }
    }
}
