namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common;

    /// <summary>
    /// Read-only patient built from a client record; sessions and children are fetched from the API
    /// on each access rather than cached.
    /// </summary>
    public class PatientBasePatient : IPatientBasePatient
    {
        //NOTE: The ParentPatientUid was removed from here from the original prototype because Clients are Patients now
        //so all patients are now pretty much like Clients. The Patientbase has moved some of the functionality
        //in the Client into the DataManager so that the UI's no longer have access to the Client. It will need to
        //be decided if some or all of the functionality should now be placed into the Patient.
        private readonly IPatientBaseAPI _patientBaseApi;

        private PatientBasePatient(IPatientBaseAPI patientBaseApi)
        {
            _patientBaseApi = patientBaseApi;
        }

        /// <summary>
        /// Copies the client fields once; later changes to the client record are not seen.
        /// CreateDate is not copied and stays at its default value.
        /// </summary>
        public static IPatientBasePatient CreatePatient(IPatientBaseAPI patientBaseApi, Data.Common.IClient clientResponse)
        {
            var patient = new PatientBasePatient(patientBaseApi)
                              {
                                  LastName = clientResponse.LastName, 
                                  FirstName = clientResponse.FirstName, 
                                  BirthDate = clientResponse.BirthDate, 
                                  ID = clientResponse.Id, 
                                  ParentId = clientResponse.ParentId, 
                                  HasChildren = clientResponse.HasChildren, 
                                  IsLocal = clientResponse.IsLocal,
                                  ImportedFromPh = clientResponse.ImportedFromPh,
                                  SessionCount = clientResponse.SessionCount,
                                  Gender = (short)clientResponse.Gender
                              };
            return patient;
        }

        #region Implementation of IPatientBasePatient

        public DateTime BirthDate { get; private set; }

        public DateTime CreateDate { get; private set; }

        public string FirstName { get; private set; }

        public short Gender { get; private set; }

        public Guid ID { get; private set; }

        public string LastName { get; private set; }

        public IList<IPatientBaseSession> Sessions
        {
            // Each read makes a new call to the API, so two reads can return different lists.
            get { return _patientBaseApi.GetSessions(ID); }
        }

        public IList<IPatientBaseSession> SessionHeaders
        {
            get { return _patientBaseApi.GetSessionHeaders(ID); }
        }

        public int SessionCount { get; private set; }

        public Guid ParentId { get; private set; }

        public bool HasChildren { get; private set; }

        public bool HasParent
        {
            // A Guid.Empty parent id means the patient has no parent.
            get { return !ParentId.Equals(Guid.Empty); }
        }

        public bool IsSelected { get; set; }

        public IList<IPatientBasePatient> Children
        {
            get 
            {
                // The API is only asked for children when the record says there are some;
                // otherwise a new empty list is returned, never null.
                if (HasChildren)
                {
                    return _patientBaseApi.GetClientChildren(ID);
                }
                return new List<IPatientBasePatient>();
            }
        }

        public bool IsLocal { get; private set; }

        public bool ImportedFromPh { get; private set; }

        #endregion

    }
}
