/*
 * Provides one shared instance that sits between the application's user layer and the cloud
 * service provider currently held by CloudManager. Most data calls refresh authentication first.
 * They then call the provider, which reports an HttpStatusCode through an out parameter, and
 * translate that code into a CloudServiceCallResult, returning null or an error result on failure.
 * Setting the selected request or patient raises events on each assignment. The two launch methods
 * invoke their subscribers under one lock and return the LaunchFittingStatus value that
 * subscribers leave behind.
 */
namespace Zenrovio.Inspire.Cloud
{
    using Framework.GlobalResources;
    using Framework.UnhandledExceptions;
    using Hia.Cloud.Data;
    using Remoting;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;

    /// <summary>
    /// Uses service facilities to communicate with the Zenrovio cloud and to communicate with
    /// the user application layer of Inspire.
    /// </summary>
    public class CloudService : ICloudService
    {
        #region Static Instance

        /// <summary>
        /// Set lazily by the Instance getter. CreateInstance throws once this is set, so only one
        /// instance ever subscribes to the CloudManager and CloudServiceFunctions events in its
        /// constructor.
        /// </summary>
        private static CloudService _instance = null;

        /// <summary>
        /// Serializes the two launch methods. Both reset LaunchFittingStatus, let subscribers
        /// change it and then read it back, and this lock keeps one launch from reading another
        /// launch's value.
        /// </summary>
        private static object _launchFittingLock = new object();

        /// <summary>
        /// Creates the instance on first access and hands back the same object afterwards.
        /// CreateInstance is only reached while the field is null, so its guard does not throw on
        /// this path.
        /// </summary>
        public static CloudService Instance
        {
            get
            {
                if (_instance == null)
                {
                    CreateInstance();
                }

                return _instance;
            }
        }

        private static CloudService CreateInstance()
        {
            if (_instance != null)
            {
                // Only reached if CreateInstance is called again after the getter has already set
                // the field.
                throw new Exception("CloudService instance has already been created!");
            }

            _instance = new CloudService();
            return _instance;
        }

        #endregion Static Instance

        /// <summary>
        /// Replaced on every ServiceProviderChanged event, so each call goes to whichever provider
        /// CloudManager holds at call time, not the one present at construction.
        /// </summary>
        private ICloudServiceProvider _serviceProvider;

        /// <summary>
        /// Backing fields for the selection properties. Assigning through the properties raises the
        /// change events, while writing these fields directly would not.
        /// </summary>
        private PatientRemoteProgrammingRequest _currentlySelectedRemoteProgrammingRequest;
        private ConnectedPatient _currentlySelectedPatient;

        #region Constructor

        private CloudService()
        {
            // The private constructor runs only from CreateInstance. It takes the current provider
            // and keeps it in sync through the event below, and it republishes user changes as
            // login status changes.
            _serviceProvider = CloudManager.Instance.ServiceProvider;
            CloudManager.Instance.ServiceProviderChanged += this.CloudManager_ServiceProviderChanged;
            CloudServiceFunctions.CurrentUserChanged += this.CloudFunctions_CurrentUserChanged;
        }

        private void CloudManager_ServiceProviderChanged(object sender, EventArgs e)
        {
            _serviceProvider = CloudManager.Instance.ServiceProvider;
        }

        #endregion Constructor

        #region ICloudService Implementation

        public event SelectedRemoteProgrammingItemChangedEvent SelectedRemoteProgrammingItemChanged;

        public event SelectedConnectedPatientChangedEvent SelectedConnectedPatientChanged;

        public event CanLaunchLoginChangedEvent CanLaunchLoginChanged;

        public event LoginStatusChangedEvent LoginStatusChanged;

        public event LaunchRemoteProgrammingRequestEvent LaunchRemoteProgrammingRequestRequested;

        public event LaunchLiveRemoteFittingEvent LaunchLiveRemoteFittingRequested;

        /// <summary>
        /// Result slot shared by the launch methods. They reset it to Success before calling
        /// subscribers, return whatever a subscriber wrote into it, then reset it again for the
        /// next launch.
        /// </summary>
        public InspireLaunchResult LaunchFittingStatus { get; set; }

        /// <summary>
        /// When true, assigning CurrentlySelectedRemoteProgrammingRequest still stores the value
        /// but raises no SelectedRemoteProgrammingItemChanged event.
        /// </summary>
        public bool SuppressRemoteProgrammingItemSelection = false;

        /// <summary>
        /// When true, assigning CurrentlySelectedPatient still stores the value but raises no
        /// SelectedConnectedPatientChanged event.
        /// </summary>
        public bool SuppressConnectedPatientSelection = false;

        public ConvertedNextGenFootprints ConvertCurrentGenParametersToNextGenFormat(
            Dictionary<ICloudProfessionalMemory, CloudParameterFootprint> professionalMemoryFootprints,
            Dictionary<ICloudCustomMemory, CloudParameterFootprint> customMemoryFootprints,
            Dictionary<string, List<Tuple<string, CloudParameterFootprint>>> globalParameterFootprints,
            Dictionary<string, List<Tuple<string, string>>> fittingMdaFootprints,
            string firmwareConfig,
            out CloudServiceCallResult callResult)
        {
            HttpStatusCode httpStatusCode;
            // Unlike most calls here, the conversion runs without an authentication refresh first.
            var convertedNextGenfootprints = _serviceProvider.ConvertCurrentGenParametersToNextGenFootprints(
                professionalMemoryFootprints,
                customMemoryFootprints,
                globalParameterFootprints,
                fittingMdaFootprints,
                firmwareConfig,
                out httpStatusCode);

            callResult = MapHttpStatusCodeToCloudServiceCallResult(httpStatusCode);

            // Any status other than 200 gives null, with callResult telling authorization failures
            // apart from other HTTP errors.
            if (callResult != CloudServiceCallResult.Success)
            {
                return null;
            }

            return convertedNextGenfootprints;
        }

        public void Heartbeat()
        {
        }

        /// <summary>
        /// Refreshes authentication, then fetches aid data for the patient limited to the given
        /// encoded aid identifiers. If any aids come back, it asks the provider to add
        /// serializations tagged with the version read from disk. A non-200 status at any step
        /// returns null with the mapped callResult.
        /// </summary>
        public ICloudHearingAidData[] GetHearingAidDataForPatientByID(
            string patientId,
            IEnumerable<string> encodedAidsForSerializations,
            bool isCloudFitting,
            out CloudServiceCallResult callResult)
        {
            callResult = RefreshAuthentication();

            if (callResult != CloudServiceCallResult.Success)
            {
                return null;
            }

            HttpStatusCode httpStatusCode;
            IEnumerable<ICloudHearingAidData> aidDatas = _serviceProvider.GetHearingAidDataForPatient(patientId, encodedAidsForSerializations, out httpStatusCode);
            callResult = MapHttpStatusCodeToCloudServiceCallResult(httpStatusCode);

            if (callResult != CloudServiceCallResult.Success)
            {
                return null;
            }

            // A null list with a 200 status also returns null, but callResult stays Success, so
            // callers must check the returned value and not only callResult.
            if (aidDatas == null)
            {
                return null;
            }

            // An empty list skips the serialization call and returns an empty array with Success.
            if (aidDatas.Any())
            {
                // Only the status code of this call is used; its return value is not read.
                this._serviceProvider.AddCurrentGenAndNextGenSerializations(aidDatas, this.GetInspireVersion(), isCloudFitting, out httpStatusCode);
                callResult = this.MapHttpStatusCodeToCloudServiceCallResult(httpStatusCode);
                if (callResult != CloudServiceCallResult.Success)
                {
                    return null;
                }
            }

            return aidDatas.ToArray();
        }

        /// <summary>
        /// Reads the InspireVersion entry from InspireProperties.xml in the local application data
        /// directory. A missing file or any exception while loading or indexing gives an empty
        /// string instead, so the serialization request still goes out.
        /// </summary>
        private string GetInspireVersion()
        {
            try
            {
                var inspireProperties = Path.Combine(AppSettings.LocalApplicationDataDirectory, "InspireProperties.xml");
                if (!File.Exists(inspireProperties))
                {
                    return string.Empty;
                }

                var appPropertyStore = ApplicationPropertyStore.Load(inspireProperties);
                return appPropertyStore["InspireVersion"].Value;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        // Tries to look up the patient ID from the serial numbers first, and then pulls hearing aid data for the patient
        // if the patient is found
        public ICloudHearingAidData[] GetHearingAidDataForPatientBySerialNumbers(string[] encodedSerialNumbers, bool isCloudFitting, out CloudServiceCallResult callResult)
        {
            callResult = RefreshAuthentication();

            if (callResult != CloudServiceCallResult.Success)
            {
                return null;
            }

            // Stays empty when no serial number maps to a patient, which leads to the
            // ResourceNotFound result below.
            string patientId = string.Empty;
            HttpStatusCode httpStatusCode;
            // Serial numbers are tried in order, and the first one the cloud maps to a patient
            // wins. For example, with three serials where only the second is known, the first
            // lookup gives null IDs, the second yields its first patient ID, and the loop stops
            // before the third.
            foreach (var serialNumber in encodedSerialNumbers)
            {
                IEnumerable<string> patientIds = _serviceProvider.GetPatientIdentifiersForSerialNumber(serialNumber, out httpStatusCode);
                callResult = MapHttpStatusCodeToCloudServiceCallResult(httpStatusCode);

                // A failing lookup ends the whole search with its mapped result, even if a later
                // serial number would have matched.
                if (callResult != CloudServiceCallResult.Success)
                {
                    return null;
                }

                if (patientIds != null)
                {
                    // When one serial maps to several patients, only the first returned ID is
                    // used.
                    patientId = patientIds.First();
                    break;
                }
            }

            if (!string.IsNullOrEmpty(patientId))
            {
                // The same serial numbers become the aid filter for the data fetch, and that call
                // refreshes authentication again before fetching.
                return GetHearingAidDataForPatientByID(patientId, encodedSerialNumbers, isCloudFitting, out callResult);
            }

            // Reached when encodedSerialNumbers is empty or when every lookup returned null IDs.
            callResult = CloudServiceCallResult.ResourceNotFound;
            return null;
        }

        public NoahESPatientData GetNoahEsPatientWithLegacyPatientId(string legacyPatientId)
        {
            // Passes straight through to the provider, with no authentication refresh and no
            // status mapping.
            return _serviceProvider.GetNoahEsPatientWithLegacyPatientId(legacyPatientId);
        }

        public ICloudUser GetCurrentlyLoggedInUser()
        {
            // The provider's CurrentUser is only read while CloudManager reports a logged-in user;
            // otherwise the result is null.
            if (!CloudManager.Instance.IsUserLoggedIn)
            {
                return null;
            }

            return _serviceProvider.CurrentUser;
        }

        public bool IsLoggedIn
        {
            get
            {
                return CloudManager.Instance.IsUserLoggedIn;
            }
        }

        /// <summary>
        /// Callback method that is invoked when the user login task is done and we've checked
        /// any login credentials from disk.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">the event arguments</param>
        private void _notifyIconViewModel_HasAutoLogInFinishedChanged(object sender, EventArgs e)
        {
            // Can log in event has changed
            OnCanLaunchLoginChangedEvent();
        }

        public bool CanLaunchLogin
        {
            // Constant, so subscribers to CanLaunchLoginChanged always read true.
            get { return true; }
        }

        public void LaunchLogin()
        {
        }

        public void OpenDashboard()
        {
        }

        public string GenerateToken(CloudTokenGenerationOfficeSystemMetadata tokenGenerationMetadata)
        {
            // Refresh the service provider authentication before we generate the token
            CloudServiceFunctions.RefreshAuthenticationIfNeeded(_serviceProvider);
            // The refresh outcome above is discarded, so the token request goes ahead whatever the
            // refresh returned.
            return CloudServiceFunctions.GenerateNewProviderAccessToken(_serviceProvider, tokenGenerationMetadata);
        }

        public PatientRemoteProgrammingRequest CurrentlySelectedRemoteProgrammingRequest
        {
            get { return _currentlySelectedRemoteProgrammingRequest; }
            // Each assignment, including one with the same value or null, raises
            // SelectedRemoteProgrammingItemChanged unless SuppressRemoteProgrammingItemSelection
            // is set.
            set
            {
                _currentlySelectedRemoteProgrammingRequest = value;
                OnSelectedRemoteProgrammingItemChanged();
            }
        }

        public ConnectedPatient CurrentlySelectedPatient
        {
            get
            {
                return _currentlySelectedPatient;
            }

            // Each assignment, including one with the same value or null, raises
            // SelectedConnectedPatientChanged unless SuppressConnectedPatientSelection is set.
            set
            {
                _currentlySelectedPatient = value;
                OnSelectedConnectedPatientChanged();
            }
        }

        /// <summary>
        /// Synchronously calls the delegates.
        /// </summary>
        public void OnSelectedRemoteProgrammingItemChanged()
        {
            // Returns early when nobody subscribed or while the suppress flag is set.
            if (this.SelectedRemoteProgrammingItemChanged == null || this.SuppressRemoteProgrammingItemSelection)
            {
                return;
            }

            SelectedRemoteProgrammingItemChangedEvent evnt = null;
            // Subscribers run one at a time on the caller's thread. One that throws is
            // unsubscribed and the loop carries on, so a failing listener neither blocks the
            // others nor gets called again.
            foreach (var del in this.SelectedRemoteProgrammingItemChanged.GetInvocationList())
            {
                try
                {
                    evnt = (SelectedRemoteProgrammingItemChangedEvent)del;
                    evnt();
                }
                catch
                {
                    // evnt holds the delegate that threw, because it is assigned just before the
                    // call. Removing it leaves the invocation list snapshot being looped over
                    // unchanged.
                    this.SelectedRemoteProgrammingItemChanged -= evnt;
                }
            }
        }

        /// <summary>
        /// Synchronously calls the delegates.
        /// </summary>
        public void OnSelectedConnectedPatientChanged()
        {
            // Returns early when nobody subscribed or while SuppressConnectedPatientSelection is
            // set; otherwise it calls and prunes subscribers like the request selection event.
            if (this.SelectedConnectedPatientChanged == null || this.SuppressConnectedPatientSelection)
            {
                return;
            }

            SelectedConnectedPatientChangedEvent evnt = null;
            foreach (var del in this.SelectedConnectedPatientChanged.GetInvocationList())
            {
                try
                {
                    evnt = (SelectedConnectedPatientChangedEvent)del;
                    evnt();
                }
                catch
                {
                    this.SelectedConnectedPatientChanged -= evnt;
                }
            }
        }

        public void OnCanLaunchLoginChangedEvent()
        {
            // This event has no suppress flag, so it goes out whenever there is at least one
            // subscriber.
            if (this.CanLaunchLoginChanged == null)
            {
                return;
            }

            CanLaunchLoginChangedEvent evnt = null;
            foreach (var del in this.CanLaunchLoginChanged.GetInvocationList())
            {
                try
                {
                    evnt = (CanLaunchLoginChangedEvent)del;
                    evnt();
                }
                catch
                {
                    this.CanLaunchLoginChanged -= evnt;
                }
            }
        }

        public void OnLoginStatusChanged(LoginStatusChangedEventArgs args)
        {
            // Subscribers all receive the same args object, and any that throw are removed as in
            // the other raisers.
            if (this.LoginStatusChanged == null)
            {
                return;
            }

            LoginStatusChangedEvent evnt = null;
            foreach (var del in this.LoginStatusChanged.GetInvocationList())
            {
                try
                {
                    evnt = (LoginStatusChangedEvent)del;
                    evnt(args);
                }
                catch
                {
                    this.LoginStatusChanged -= evnt;
                }
            }
        }

        /// <summary>
        /// With no subscribers it returns NoInspireRunning without touching LaunchFittingStatus or
        /// taking the lock.
        /// </summary>
        public InspireLaunchResult OnLaunchRemoteProgrammingRequestRequested(LaunchRemoteProgrammingRequestEventArgs args)
        {
            if (this.LaunchRemoteProgrammingRequestRequested == null)
            {
                return InspireLaunchResult.NoInspireRunning;
            }

            LaunchRemoteProgrammingRequestEvent evnt = null;
            // The invocation list is copied before the lock is taken, so subscribers added while a
            // launch is running are not called for it.
            var invocationList = this.LaunchRemoteProgrammingRequestRequested.GetInvocationList();
            var launchFittingResult = InspireLaunchResult.Success;

            lock (_launchFittingLock)
            {
                // Resetting first keeps a value left over from an earlier launch from being
                // returned for this one.
                this.LaunchFittingStatus = InspireLaunchResult.Success;

                foreach (var del in invocationList)
                {
                    try
                    {
                        evnt = (LaunchRemoteProgrammingRequestEvent)del;
                        evnt(args);
                    }
                    catch
                    {
                        // A throwing subscriber is removed, but the exception alone does not
                        // change LaunchFittingStatus, so the result can still be Success.
                        this.LaunchRemoteProgrammingRequestRequested -= evnt;
                    }
                }

                // The last value any subscriber wrote wins. For example, if the first handler sets
                // a non-Success value and a later one sets Success, Success is returned.
                launchFittingResult = this.LaunchFittingStatus;
                this.LaunchFittingStatus = InspireLaunchResult.Success;
            }

            return launchFittingResult;
        }

        public InspireLaunchResult OnLaunchLiveRemoteFittingRequested(LaunchLiveRemoteFittingEventArgs args)
        {
            // Same pattern as the remote programming launch: NoInspireRunning with no subscribers,
            // otherwise the value subscribers leave in LaunchFittingStatus under the shared lock.
            if (this.LaunchLiveRemoteFittingRequested == null)
            {
                return InspireLaunchResult.NoInspireRunning;
            }

            LaunchLiveRemoteFittingEvent evnt = null;
            var invocationList = this.LaunchLiveRemoteFittingRequested.GetInvocationList();
            var launchFittingResult = InspireLaunchResult.Success;

            lock (_launchFittingLock)
            {
                this.LaunchFittingStatus = InspireLaunchResult.Success;

                foreach (var del in invocationList)
                {
                    try
                    {
                        evnt = (LaunchLiveRemoteFittingEvent)del;
                        evnt(args);
                    }
                    catch
                    {
                        this.LaunchLiveRemoteFittingRequested -= evnt;
                    }
                }

                launchFittingResult = this.LaunchFittingStatus;
                this.LaunchFittingStatus = InspireLaunchResult.Success;
            }

            return launchFittingResult;
        }

        private void CloudFunctions_CurrentUserChanged(object sender, EventArgs e)
        {
            // Republishes a user change from CloudServiceFunctions as LoginStatusChanged, with the
            // login state read from CloudManager at that moment.
            var args = new LoginStatusChangedEventArgs(IsLoggedIn);
            OnLoginStatusChanged(args);
        }

        public CloudServiceCallResult ProcessUpdateForRemoteProgrammingRequest(
            ConvertedNextGenFootprints nextGenFootprints,
            string notificationText,
            ICloudRemoteProgrammingRequest request)
        {
            // Before sending, this re-reads the request and the patient's aid data from the cloud
            // and checks that the update still applies. Only then does it submit and copy the
            // reply fields into the locally cached request.
            var authenticationRefreshResult = RefreshAuthentication();
            if (authenticationRefreshResult != CloudServiceCallResult.Success)
            {
                return authenticationRefreshResult;
            }

            //Getting Request from Cloud for comparison
            if (string.IsNullOrEmpty(request.PatientID) || string.IsNullOrEmpty(request.RequestID) || string.IsNullOrEmpty(request.AudiologistID))
            {
                // A missing patient, request or audiologist ID means the request cannot be looked
                // up; that is reported as ActionNoLongerValid, not as an HTTP error. request is
                // read here, so it must not be null.
                return CloudServiceCallResult.ActionNoLongerValid;
            }

            HttpStatusCode httpStatus;
            ICloudRemoteProgrammingRequest requestInCloud = _serviceProvider.GetRemoteProgrammingRequest(request.PatientID, request.RequestID, request.AudiologistID, out httpStatus);

            CloudServiceCallResult result = MapHttpStatusCodeToCloudServiceCallResult(httpStatus);
            if (result != CloudServiceCallResult.Success)
            {
                return result;
            }

            // Collects the serial numbers of every aid that has a professional memory, custom
            // memory or global parameter footprint, deduplicated. For example, professional
            // footprints for aids A and B plus a global entry keyed B give A, B.
            var footprintedSerialNumbers = nextGenFootprints.ProfessionalMemories.Select((x => x.Key.HASerialNumber)).Concat(nextGenFootprints.CustomMemories.Select((x => x.Key.HASerialNumber))).Concat(nextGenFootprints.GlobalParameters.Keys).Distinct();

            //Getting updated aid data from Cloud for comparison
            IEnumerable<ICloudHearingAidData> aidDataInCloud = _serviceProvider.GetHearingAidDataForPatient(request.PatientID, footprintedSerialNumbers, out httpStatus);
            result = MapHttpStatusCodeToCloudServiceCallResult(httpStatus);
            if (result != CloudServiceCallResult.Success)
            {
                return result;
            }

            // Stops the update when the cloud request can no longer be saved or when a footprinted
            // memory is gone from the cloud data.
            if (!ValidateUpdateForRemoteProgrammingRequest(nextGenFootprints, requestInCloud, aidDataInCloud))
            {
                return CloudServiceCallResult.ActionNoLongerValid;
            }

            // The provider reports both a status and a success flag, and both must pass.
            bool succeeded = _serviceProvider.ProcessUpdateForRemoteProgrammingRequest(nextGenFootprints, notificationText, request, out httpStatus);
            result = MapHttpStatusCodeToCloudServiceCallResult(httpStatus);
            if (result != CloudServiceCallResult.Success)
            {
                return result;
            }

            if (!succeeded)
            {
                // A 200 status with a false return is still treated as a failure and reported as
                // HTTPCommunicationsError.
                return CloudServiceCallResult.HTTPCommunicationsError;
            }

            if (request != null)
            {
                //Updating local Data with Synced Data
                ICloudRemoteProgrammingRequest localRequest = CloudManager.Instance.DataCache.RemoteProgrammingRequests.FirstOrDefault(x => x.RequestID == request.RequestID);

                // Only the cached request with the same RequestID is updated. If the cache has
                // none, the cloud update still counts as Success.
                if (localRequest != null)
                {
                    // Status, memories and reply time come from the caller's request object, not
                    // from requestInCloud, so the cache ends up with whatever the caller set on
                    // it.
                    localRequest.Status = request.Status;
                    localRequest.MemoriesUpdated = request.MemoriesUpdated;
                    localRequest.DateRepliedUnixTimestamp = request.DateRepliedUnixTimestamp;
                    localRequest.AudMessage = notificationText;
                    // Set to Sent when at least one global parameter footprint has a non-empty
                    // value. An empty dictionary or only empty values gives NotSent.
                    localRequest.GlobalParametersUpdatedStatus = nextGenFootprints.GlobalParameters.Any(x => !string.IsNullOrEmpty(x.Value)) ? RemoteProgrammingRequestGlobalUpdateStatus.Sent : RemoteProgrammingRequestGlobalUpdateStatus.NotSent;
                }
            }

            return CloudServiceCallResult.Success;
        }

        /// <summary>
        /// Fails when the cloud returned no request or no aids, when the request status no longer
        /// allows saving, or when any professional or custom footprint names an aid serial or
        /// memory UniqueId that the cloud data lacks. Global parameter footprints are not checked.
        /// </summary>
        private bool ValidateUpdateForRemoteProgrammingRequest(ConvertedNextGenFootprints nextGenFootprints, ICloudRemoteProgrammingRequest requestInCloud, IEnumerable<ICloudHearingAidData> aidDataInCloud)
        {
            // Count() enumerates aidDataInCloud once here, and each FirstOrDefault below
            // enumerates it again.
            if ((requestInCloud == null) || (aidDataInCloud == null) || (aidDataInCloud.Count() == 0))
            {
                return false;
            }

            if (!requestInCloud.Status.CanBeSaved())
            {
                return false;
            }

            foreach (KeyValuePair<ICloudProfessionalMemory, string> standardFootprint in nextGenFootprints.ProfessionalMemories)
            {
                ICloudHearingAidData aidInCloudThatMatches = aidDataInCloud.FirstOrDefault(x => x.AidID == standardFootprint.Key.HASerialNumber);
                if (aidInCloudThatMatches == null)
                {
                    return false;
                }

                ICloudProfessionalMemory memoryInCloudThatMatches = aidInCloudThatMatches.ProfessionalMemories.FirstOrDefault(x => x.UniqueId == standardFootprint.Key.UniqueId);
                if (memoryInCloudThatMatches == null)
                {
                    return false;
                }
            }

            foreach (KeyValuePair<ICloudCustomMemory, string> customFootprint in nextGenFootprints.CustomMemories)
            {
                ICloudHearingAidData aidInCloudThatMatches = aidDataInCloud.FirstOrDefault(x => x.AidID == customFootprint.Key.HASerialNumber);
                if (aidInCloudThatMatches == null)
                {
                    return false;
                }

                ICloudCustomMemory memoryInCloudThatMatches = aidInCloudThatMatches.CustomMemories.FirstOrDefault(x => x.UniqueId == customFootprint.Key.UniqueId);
                if (memoryInCloudThatMatches == null)
                {
                    return false;
                }
            }

            return true;
        }

        public CloudServiceCallResult ProcessCustomMemoryUpdatesForLiveFitting(string patientID, Dictionary<ICloudCustomMemory, string> customMemoriesFootprints)
        {
            var authenticationRefreshResult = RefreshAuthentication();
            if (authenticationRefreshResult != CloudServiceCallResult.Success)
            {
                return authenticationRefreshResult;
            }

            // The aid data fetch is limited to the serials named by the custom memory footprints.
            var footprintedSerialNumbers = customMemoriesFootprints.Select((x => x.Key.HASerialNumber)).Distinct();

            //Getting updated aid data from Cloud for comparison
            HttpStatusCode httpStatus;
            IEnumerable<ICloudHearingAidData> aidDataInCloud = _serviceProvider.GetHearingAidDataForPatient(patientID, footprintedSerialNumbers, out httpStatus);
            CloudServiceCallResult result = MapHttpStatusCodeToCloudServiceCallResult(httpStatus);
            if (result != CloudServiceCallResult.Success)
            {
                return result;
            }

            // Unlike the remote programming path, this checks no request status; it only checks
            // that each custom memory still exists in the cloud.
            if (!ValidateCustomMemoryUpdatesForLiveFitting(aidDataInCloud, customMemoriesFootprints))
            {
                return CloudServiceCallResult.ActionNoLongerValid;
            }

            // Only the mapped status of the submission is returned; the provider's return value is
            // not read.
            _serviceProvider.ProcessCustomMemoryUpdatesForLiveFitting(patientID, customMemoriesFootprints, out httpStatus);
            return MapHttpStatusCodeToCloudServiceCallResult(httpStatus);
        }

        /// <summary>
        /// Same per-memory existence check as for custom footprints in
        /// ValidateUpdateForRemoteProgrammingRequest. An empty footprint dictionary returns true
        /// without looking at aidDataInCloud.
        /// </summary>
        private bool ValidateCustomMemoryUpdatesForLiveFitting(IEnumerable<ICloudHearingAidData> aidDataInCloud, Dictionary<ICloudCustomMemory, string> customMemoriesFootprints)
        {
            foreach (ICloudCustomMemory customMemory in customMemoriesFootprints.Keys)
            {
                ICloudHearingAidData aidInCloudThatMatches = aidDataInCloud.FirstOrDefault(x => x.AidID == customMemory.HASerialNumber);
                if (aidInCloudThatMatches == null)
                {
                    return false;
                }

                ICloudCustomMemory memoryInCloudThatMatches = aidInCloudThatMatches.CustomMemories.FirstOrDefault(x => x.UniqueId == customMemory.UniqueId);
                if (memoryInCloudThatMatches == null)
                {
                    return false;
                }
            }

            return true;
        }

        private bool ValidateUpdateRequestViewedState(ICloudRemoteProgrammingRequest requestInCloud)
        {
            // Any non-null request passes; no field of it is checked.
            if (requestInCloud == null)
            {
                return false;
            }

            return true;
        }

        public ICloudRemoteProgrammingRequest GetRemoteProgrammingRequest(string patientId, string requestId, string audiologistId,
            out CloudServiceCallResult callResult)
        {
            callResult = RefreshAuthentication();

            if (callResult != CloudServiceCallResult.Success)
            {
                return null;
            }

            HttpStatusCode httpStatusCode;
            // Returns null whenever the refresh or the fetch fails, with callResult telling which
            // kind of failure it was.
            var request = _serviceProvider.GetRemoteProgrammingRequest(patientId, requestId, audiologistId, out httpStatusCode);
            callResult = MapHttpStatusCodeToCloudServiceCallResult(httpStatusCode);

            if (callResult != CloudServiceCallResult.Success)
            {
                return null;
            }

            return request;
        }

        public IRealTimeRemoteProgrammingAccessKeys GetRealTimeRemoteProgrammingAccessKeys(string audiologistId, string patientId,
            out CloudServiceCallResult callResult)
        {
            callResult = RefreshAuthentication();

            if (callResult != CloudServiceCallResult.Success)
            {
                return null;
            }

            HttpStatusCode httpStatusCode;
            var keys = _serviceProvider.GetRealTimeRemoteProgrammingAccessKeys(audiologistId, patientId, out httpStatusCode);
            callResult = MapHttpStatusCodeToCloudServiceCallResult(httpStatusCode);
            // callResult holds the mapped status, but keys is returned whatever status came back,
            // so callers should check callResult before using it.
            return keys;
        }

        private bool IsAuthenticationRefreshResultValid(AuthenticationRefreshResult result)
        {
            // NoRefreshNeeded and RefreshSuccessful are the only outcomes treated as valid here.
            return result == AuthenticationRefreshResult.NoRefreshNeeded || result == AuthenticationRefreshResult.RefreshSuccessful;
        }

        public CloudServiceCallResult ApplySynchronousRemoteProgrammingChangeset(IEnumerable<ISynchronousRemoteProgrammingChange> changesets)
        {
            var authenticationRefreshResult = RefreshAuthentication();
            if (authenticationRefreshResult != CloudServiceCallResult.Success)
            {
                return authenticationRefreshResult;
            }

            HttpStatusCode httpStatus;
            // All changes go to the provider in one call, and only the mapped status is returned.
            _serviceProvider.ProcessUpdateForRealTimeRemoteProgrammingSession(changesets, out httpStatus);
            return MapHttpStatusCodeToCloudServiceCallResult(httpStatus);
        }

        private CloudServiceCallResult MapHttpStatusCodeToCloudServiceCallResult(HttpStatusCode httpStatus)
        {
            // 401 and 403 both become AuthorizationError.
            if (httpStatus == HttpStatusCode.Unauthorized || httpStatus == HttpStatusCode.Forbidden)
            {
                return CloudServiceCallResult.AuthorizationError;
            }

            // Only 200 counts as success; any other code, including 201 or 204, becomes
            // HTTPCommunicationsError.
            if (httpStatus != HttpStatusCode.OK)
            {
                return CloudServiceCallResult.HTTPCommunicationsError;
            }

            return CloudServiceCallResult.Success;
        }

        /// <summary>
        /// Attempts to refresh the cloud authentication before service call is made
        /// </summary>
        /// <returns></returns>
        private CloudServiceCallResult RefreshAuthentication()
        {
            AuthenticationRefreshResult authenticationRefreshResult = CloudServiceFunctions.RefreshAuthenticationIfNeeded(_serviceProvider);

            // CredentialsInvalid becomes NotLoggedIn and CredentialsExpiring becomes
            // HTTPCommunicationsError. Every other outcome, such as NoRefreshNeeded or
            // RefreshSuccessful, counts as Success.
            if (authenticationRefreshResult == AuthenticationRefreshResult.CredentialsInvalid)
            {
                return CloudServiceCallResult.NotLoggedIn;
            }

            if (authenticationRefreshResult == AuthenticationRefreshResult.CredentialsExpiring)
            {
                return CloudServiceCallResult.HTTPCommunicationsError;
            }

            return CloudServiceCallResult.Success;
        }

        private bool CanRequestBeDeleted(ICloudRemoteProgrammingRequest requestInCloud)
        {
            // Returns false once the provider has approved or skipped the request; any other
            // status allows deletion. requestInCloud must not be null.
            if (requestInCloud.Status == RemoteProgrammingRequestStatus.ProviderApproved ||
                        requestInCloud.Status == RemoteProgrammingRequestStatus.ProviderSkipped)
            {
                return false;
            }

            return true;
        }

        #endregion ICloudService Implementation

        public bool DeleteCloudLogFiles()
        {
            // Clears the files under the cloud log file name through the shared log-file helper
            // and returns its result.
            return InspireLogFilesHelper.ClearLogFiles(InspireLogFilesHelper.CLOUD_LOG_FILENAME);
        }

        public void SetDataTrackingState(bool state)
        {
            // true starts cloud tracking with a true argument; false calls StopTracking on the
            // same TrackData object.
            if (state)
            {
                DataTracking.TrackData.StartCloudTracking(true);
            }
            else
            {
                DataTracking.TrackData.StopTracking();
            }
        }

        public bool SelectPatientAndLaunchLiveRemoteFitting(ConnectedPatient connectedPatient)
        {
            // Setting the property raises SelectedConnectedPatientChanged unless it is suppressed.
            // The launch then reads the patient back from the property, so both events carry the
            // same patient.
            CurrentlySelectedPatient = connectedPatient;
            OnLaunchLiveRemoteFittingRequested(new LaunchLiveRemoteFittingEventArgs(CurrentlySelectedPatient));

            // The launch result from OnLaunchLiveRemoteFittingRequested is discarded, so true
            // comes back even with no subscribers.
            return true;
        }

        /// <summary>
        /// Changes the selection and raises its event, but requests no launch.
        /// </summary>
        public void SelectPatient(ConnectedPatient connectedPatient)
            => CurrentlySelectedPatient = connectedPatient;
    }
}
