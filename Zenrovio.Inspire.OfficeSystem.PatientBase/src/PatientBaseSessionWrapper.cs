namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using System;

    /// <summary>
    /// Wrapper used by consuming modules to access session information without needing to
    /// use the new session class
    /// </summary>
    public class PatientBaseSessionWrapper : Common.ISession
    {
        #region private fields
        /// <summary>
        /// May be null; Actions and ActionGroup do not check, so callers must test IsSet first.
        /// </summary>
        private Common.IPatientBaseSession _session;
        #endregion

        public PatientBaseSessionWrapper(Common.IPatientBaseSession session)
        {
            _session = session;
        }

        #region public methods
        public Common.IActions Actions
        {
            get
            {
                // A new actions wrapper with its own copied list is built on each read.
                return new PatientBaseActionsWrapper(_session.Actions);
            }
        }

        public DateTime ActionGroup
        {
            get { return _session.ActionGroup; }
        }
        #endregion

        public bool IsSet()
        {
            return _session != null;
        }
    }
}
