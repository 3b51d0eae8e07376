using System;
using System.Collections.Generic;
namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using System.Linq;
    using Common;

    /// <summary>
    /// Session implementation of the generic Session concept in the office system.
    /// wraps an IPatientBaseSession to conform to the integration with the
    /// Noah style session
    /// </summary>
    public class PatientBaseSession : IPatientBaseSession
    {
        private IPatientBaseAPI _patientBaseApi;
        private Guid _patientId;
        /// <summary>
        /// Cached actions; loaded once on the first dirty read while the list is empty, then
        /// reused.
        /// </summary>
        private IList<IPatientBaseAction> _actions = new List<IPatientBaseAction>(2);
        
        private PatientBaseSession(IPatientBaseAPI patientBaseApi, DateTime actionGroup, Guid patientId)
        {
            _patientBaseApi = patientBaseApi;
            ActionGroup = actionGroup;
            _patientId = patientId;

            // Starts dirty so the first read of Actions goes to the API.
            MarkDirty();
            
            // Each new session registers itself with the object monitor as it is built, before the
            // factory returns it.
            Zenrovio.Inspire.OfficeSystem.PatientBase.PatientBaseObjectMonitor.ResisterSession(this);

        }

        /// <summary>
        /// Factory method for creating a Default Session
        /// Creates a PatientBaseSession wrapper around an IPatientBaseSession
        /// using the default values for sessions in patient base.
        /// </summary>
        /// <param name="patientBaseApi">PatientBase API to retrieve parameters against th session</param>
        /// <returns>PatientBaseSession</returns>
        public static IPatientBaseSession CreateDefaultSession(IPatientBaseAPI patientBaseApi, Guid patientId)
        {
            // The default session keys its action group on the current UTC time.
            return new PatientBaseSession(patientBaseApi, DateTime.UtcNow, patientId);
        }

        /// <summary>
        /// Factory method for creating a Session given a sessionToken
        /// Creates a PatientBaseSession wrapper around an IPatientBaseSession
        /// given the sessionToken ID passed from PatientBase.
        /// </summary>
        /// <param name="patientBaseApi">PatientBase API to retrieve parameters against th session</param>
        /// <param name="actionGroup">Local time stamp acting as the session key in Patient base</param>
        /// <returns>PatientBaseSession</returns>
        public static IPatientBaseSession CreateSessionStub(IPatientBaseAPI patientBaseApi, DateTime actionGroup, Guid patientId)
        {
            return new PatientBaseSession(patientBaseApi, actionGroup, patientId);
        }

        /// <summary>
        /// Time stamp representing the ActionGroup in the session
        /// </summary>
        public DateTime ActionGroup
        {
            get;
            set;
        }

        /// <summary>
        /// Get the list of actions without the parameter
        /// Actions are in order from the oldest to the newest.
        /// </summary>
        public IEnumerable<IPatientBaseAction> ActionHeaders
        {
            get
            {
                // Not cached: every enumeration queries the API again.
                return _patientBaseApi.GetActionHeaders(ActionGroup, _patientId);
            }
        }

        /// <summary>
        /// Get a list of Actions in the session in order from oldest to newest
        /// </summary>
        public IEnumerable<IPatientBaseAction> Actions
        {
            get
            {
                // Iterator body: none of this runs until enumeration begins, so MarkDirty only
                // affects the next enumeration.
                if (Dirty)
                {
                    Dirty = false;
                    // After the first load a non-empty list is never refetched, even when marked
                    // dirty again; only an empty list gets reloaded.
                    if (_actions == null || _actions.Count == 0)
                    {
                        // If the API returns null, the foreach below throws.
                        _actions = _patientBaseApi.GetActions(ActionGroup, _patientId);
                    }
                }
                foreach (var action in _actions)
                    yield return action;
            }
        }

        public void MarkDirty()
        {
            Dirty = true;
        }

        private bool Dirty { get; set; }
    }
}
