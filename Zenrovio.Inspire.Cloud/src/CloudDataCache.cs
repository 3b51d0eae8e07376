/*
 * Caches remote programming requests and patient, audiologist and connection data pulled from the
 * cloud, keeping private working collections apart from the public snapshot properties callers
 * read. InitializeData resets the working collections and then calls UpdatePublicProperties, which
 * copies each working collection into a fresh public one and rebuilds the processed request list.
 * That rebuild pairs each raw request with its patient demographics and audiologist, then compares
 * the result with the previous list to find requests that were not there before. The service
 * provider is used only to stamp its DatabaseID onto each processed request.
 */
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud.Remoting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.Cloud
{
    public class CloudDataCache
    {
        private readonly ICloudServiceProvider _serviceProvider;

        private List<ICloudRemoteProgrammingRequest> _remoteProgrammingRequests;
        private Dictionary<string, ConnectedPatientBasicInfo> _connectedPatientsBasicInfo;
        private Dictionary<string, List<RealTimeRemoteProgrammingLog>> _realTimeRemoteProgrammingLogs;
        private Dictionary<string, ConnectedPatientExtendedInfo> _connectedPatientsExtendedInfo;
        private Dictionary<string, bool> _connectedPatientsWaitingRoomStatus;
        private Dictionary<string, ICloudPatient> _patientDemographics;

        /// <summary>
        /// Requests in the latest processed list but absent from the one before it, matched by
        /// RequestID; replaced each time BuildProcessedRequestList runs.
        /// </summary>
        private IEnumerable<PatientRemoteProgrammingRequest> _newRequestsAddedInLastSuccessfulDataPull;

        public CloudDataCache(ICloudServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;

            // Must pass true, or _patientDemographics and AccessibleAudiologists stay null and the
            // copy and lookups in UpdatePublicProperties throw.
            InitializeData(true);
        }

        /// <summary>
        /// While false, BuildProcessedRequestList treats the previous processed list as empty, so
        /// every request counts as new.
        /// </summary>
        public bool InitialPullCompleted { get; private set; }

        public Dictionary<string, ICloudPatient> PatientDemographics { get; private set; }
        public List<ICloudRemoteProgrammingRequest> RemoteProgrammingRequests { get; private set; }
        public List<PatientRemoteProgrammingRequest> PatientRemoteProgrammingRequests { get; private set; }
        public Dictionary<string, ConnectedPatientBasicInfo> ConnectedPatientBasicInformation { get; private set; }
        public Dictionary<string, List<RealTimeRemoteProgrammingLog>> RealTimeRemoteProgrammingLogs { get; private set; }
        public Dictionary<string, ConnectedPatientExtendedInfo> ConnectedPatientExtendedInformation { get; private set; }
        public Dictionary<string, bool> ConnectedPatientWaitingRoomStatus { get; private set; }
        public IEnumerable<string> LastRefreshAudiologists { get; private set; }
        public DateTime LastRefreshEndedDateTime { get; private set; }
        /// <summary>
        /// Settable from outside and read directly, not copied, by BuildProcessedRequestList, so it
        /// must not be null when the public properties are rebuilt.
        /// </summary>
        public Dictionary<string, ICloudAudiologist> AccessibleAudiologists { get; set; }
        public bool LastRefreshEncounteredError { get; private set; }

        /// <summary>
        /// Per-pull data is always discarded; patient demographics and accessible audiologists
        /// survive only when clearStaticData is false.
        /// </summary>
        public void InitializeData(bool clearStaticData =  true)
        {
            LastRefreshEncounteredError = false;
            InitialPullCompleted = false;

            _remoteProgrammingRequests = new List<ICloudRemoteProgrammingRequest>();
            _connectedPatientsBasicInfo = new Dictionary<string, ConnectedPatientBasicInfo>();
            _connectedPatientsExtendedInfo = new Dictionary<string, ConnectedPatientExtendedInfo>();
            _connectedPatientsWaitingRoomStatus = new Dictionary<string, bool>();
            _realTimeRemoteProgrammingLogs = new Dictionary<string, List<RealTimeRemoteProgrammingLog>>();

            PatientRemoteProgrammingRequests = new List<PatientRemoteProgrammingRequest>();
            ConnectedPatientBasicInformation = new Dictionary<string, ConnectedPatientBasicInfo>();
            RealTimeRemoteProgrammingLogs = new Dictionary<string, List<RealTimeRemoteProgrammingLog>>();
            ConnectedPatientExtendedInformation = new Dictionary<string, ConnectedPatientExtendedInfo>();
            ConnectedPatientWaitingRoomStatus = new Dictionary<string, bool>();
            RemoteProgrammingRequests = new List<ICloudRemoteProgrammingRequest>();
            LastRefreshAudiologists = Enumerable.Empty<string>();

            if (clearStaticData)
            {
                _patientDemographics = new Dictionary<string, ICloudPatient>();
                AccessibleAudiologists = new Dictionary<string, ICloudAudiologist>();
            }

            UpdatePublicProperties(false);
        }

        public int CompletedRequestsCount { get; private set; }
        public int TotalRequestsCount { get; private set; }

        /// <summary>
        /// Publishes new collection instances rather than changing the old ones, so a caller
        /// holding an earlier snapshot keeps a stable view; the copies are shallow, so the log
        /// lists inside RealTimeRemoteProgrammingLogs are shared with the working dictionary.
        /// </summary>
        private void UpdatePublicProperties(bool incrementalUpdate)
        {            
            this.PatientDemographics = new Dictionary<string, ICloudPatient>(_patientDemographics);
            this.ConnectedPatientExtendedInformation = new Dictionary<string, ConnectedPatientExtendedInfo>(_connectedPatientsExtendedInfo);
            this.ConnectedPatientWaitingRoomStatus = new Dictionary<string, bool>(this._connectedPatientsWaitingRoomStatus);
            this.RemoteProgrammingRequests = new List<ICloudRemoteProgrammingRequest>(_remoteProgrammingRequests);
            // Counts requests whose patient has demographics loaded, with no audiologist match
            // needed; for example 5 requests of which 3 have a matching PatientID key give 3 of 5.
            this.CompletedRequestsCount = _remoteProgrammingRequests.Where(x => _patientDemographics.Keys.Contains(x.PatientID)).Count();
            this.TotalRequestsCount = _remoteProgrammingRequests.Count();
            this.ConnectedPatientBasicInformation = new Dictionary<string, ConnectedPatientBasicInfo>(_connectedPatientsBasicInfo);
            this.RealTimeRemoteProgrammingLogs = new Dictionary<string, List<RealTimeRemoteProgrammingLog>>(_realTimeRemoteProgrammingLogs);

            BuildProcessedRequestList(incrementalUpdate);
        }

        private void BuildProcessedRequestList(bool incrementalUpdate)
        {
            // Copied before the Clear below, because that list is emptied in place and the
            // comparison would otherwise find no old requests.
            var oldRequests = InitialPullCompleted ? new List<PatientRemoteProgrammingRequest>(this.PatientRemoteProgrammingRequests) : new List<PatientRemoteProgrammingRequest>();

            // Unlike the other public properties this list keeps its instance, so anyone holding
            // it sees it emptied and refilled.
            this.PatientRemoteProgrammingRequests.Clear();
            foreach (var item in _remoteProgrammingRequests)
            {
                var patientId = item.PatientID;
                var audiologistId = item.AudiologistID;

                ICloudPatient patient;
                ICloudAudiologist audiologist;

                // A null PatientID or AudiologistID makes TryGetValue throw ArgumentNullException;
                // RunValidationOnRequests removes such requests if it runs first.
                bool hasPatientDemographicsInfo = _patientDemographics.TryGetValue(patientId, out patient);
                bool hasAudiologistDemographicsInfo = this.AccessibleAudiologists.TryGetValue(audiologistId, out audiologist);

                // Requests missing either lookup are left out of the processed list but stay in
                // the working list, so they appear once the missing data arrives.
                if (hasPatientDemographicsInfo && hasAudiologistDemographicsInfo)
                {
                    var processedRequest = new PatientRemoteProgrammingRequest(
                        item, patient, audiologist, _serviceProvider.DatabaseID);

                    this.PatientRemoteProgrammingRequests.Add(processedRequest);
                }
            }

            _newRequestsAddedInLastSuccessfulDataPull = GetNewlyAddedRequests(this.PatientRemoteProgrammingRequests, oldRequests);
        }

        /// <summary>
        /// Matches by RequestID only, so changed requests and removed requests are not reported;
        /// for example old A, B and new B, C return just C.
        /// </summary>
        private List<PatientRemoteProgrammingRequest> GetNewlyAddedRequests(List<PatientRemoteProgrammingRequest> newRequests, List<PatientRemoteProgrammingRequest> oldRequests)
        {
            List<PatientRemoteProgrammingRequest> newlyAddedRequests = new List<PatientRemoteProgrammingRequest>();

            foreach (var request in newRequests)
            {
                bool isExisting = oldRequests.Any(req => req.Request.RequestID == request.Request.RequestID);
                if (!isExisting)
                {
                    newlyAddedRequests.Add(request);
                }
            }

            return newlyAddedRequests;
        }

        /// <summary>
        /// Invalid requests are collected and removed after the loop, because removing from a List
        /// inside its own foreach throws InvalidOperationException.
        /// </summary>
        private void RunValidationOnRequests()
        {
            Dictionary<string, string> bestRequests = new Dictionary<string, string>();
            Dictionary<string, string> pendingRequests = new Dictionary<string, string>();

            List<ICloudRemoteProgrammingRequest> invalidCloudRequests = new List<ICloudRemoteProgrammingRequest>();

            foreach (var item in _remoteProgrammingRequests)
            {
                if (string.IsNullOrEmpty(item.PatientID) || string.IsNullOrEmpty(item.RequestID) || string.IsNullOrEmpty(item.AudiologistID))
                {
                    //Record it for removal from the collection
                    var requestID = item.RequestID;
                    var patientID = item.PatientID;
                    var audiologistID = item.AudiologistID;
                    invalidCloudRequests.Add(item);
                }
                else if (!bestRequests.ContainsKey(item.RequestID))
                {
                    bestRequests.Add(item.RequestID, item.PatientID);

                    // pendingRequests keeps, per patient, the first request not yet at
                    // ProgrammingComplete.
                    if (item.Status != RemoteProgrammingRequestStatus.ProgrammingComplete)
                    {
                        if (!pendingRequests.ContainsKey(item.PatientID))
                        {
                            pendingRequests.Add(item.PatientID, item.RequestID);
                        }
                    }
                }
            }

            foreach (var item in invalidCloudRequests)
            {
                _remoteProgrammingRequests.Remove(item);
            }
        }
    }
}
