/*
 * Defines the contract the cloud service exposes over remoting. It covers login state and
 * commands, the current remote-programming and patient selections, hearing-aid data lookups,
 * footprint conversion and upload, and events that mirror those on EventProxy. Lookups return
 * their data and report status through an out CloudServiceCallResult, while update methods return
 * the result directly.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Cloud.Data;

namespace Zenrovio.Inspire.Cloud.Remoting
{
    public interface ICloudService
    {
        //Cloud Status
        bool IsLoggedIn { get; }
        /// <summary>
        /// Changes to this value are announced by CanLaunchLoginChanged, which passes no value, so
        /// handlers read this property again.
        /// </summary>
        bool CanLaunchLogin { get; }

        void LaunchLogin();
        void OpenDashboard();
        string GenerateToken(CloudTokenGenerationOfficeSystemMetadata tokenGenerationMetadata);
        bool DeleteCloudLogFiles();
        void Heartbeat();

        //Remote Programming
        PatientRemoteProgrammingRequest CurrentlySelectedRemoteProgrammingRequest { get; }
        ConnectedPatient CurrentlySelectedPatient { get; }
        /// <summary>
        /// Every implementation must assign the out result before returning normally, so callers
        /// can check it before using the returned request.
        /// </summary>
        ICloudRemoteProgrammingRequest GetRemoteProgrammingRequest(string patientId, string requestId, string audiologistId, out CloudServiceCallResult callResult);
        /// <summary>
        /// Takes encoded aid strings and the isCloudFitting flag; the data comes back as an array
        /// and the status through callResult.
        /// </summary>
        ICloudHearingAidData[] GetHearingAidDataForPatientByID(string patientId, IEnumerable<string> encodedAidsForSerialization, bool isCloudFitting, out CloudServiceCallResult callResult);
        ICloudHearingAidData[] GetHearingAidDataForPatientBySerialNumbers(
            string[] encodedSerialNumbers,
            bool isCloudFitting,
            out CloudServiceCallResult callResult);
        /// <summary>
        /// Returns the status directly rather than through an out parameter, because there is no
        /// data to hand back.
        /// </summary>
        CloudServiceCallResult ProcessUpdateForRemoteProgrammingRequest(
            ConvertedNextGenFootprints nextGenFootprints, 
            string notificationText, 
            ICloudRemoteProgrammingRequest request);
        CloudServiceCallResult ProcessCustomMemoryUpdatesForLiveFitting(string patientID, Dictionary<ICloudCustomMemory, string> customMemoriesFootprints);
        /// <summary>
        /// Builds a ConvertedNextGenFootprints from memory, global and MDA footprints plus the
        /// firmware configuration string. That is the type ProcessUpdateForRemoteProgrammingRequest
        /// accepts.
        /// </summary>
        ConvertedNextGenFootprints ConvertCurrentGenParametersToNextGenFormat(Dictionary<ICloudProfessionalMemory, CloudParameterFootprint> professionalMemoryFootprints, Dictionary<ICloudCustomMemory, CloudParameterFootprint> customMemoryFootprints, Dictionary<string, List<Tuple<string, CloudParameterFootprint>>> globalParameterFootprints, Dictionary<string, List<Tuple<string, string>>> fittingMdaFootprints, string firmwareConfig, out CloudServiceCallResult serviceCallResult);

        //Events
        event SelectedRemoteProgrammingItemChangedEvent SelectedRemoteProgrammingItemChanged;
        event SelectedConnectedPatientChangedEvent SelectedConnectedPatientChanged;
        event CanLaunchLoginChangedEvent CanLaunchLoginChanged;
        event LoginStatusChangedEvent LoginStatusChanged;
        event LaunchRemoteProgrammingRequestEvent LaunchRemoteProgrammingRequestRequested;
        event LaunchLiveRemoteFittingEvent LaunchLiveRemoteFittingRequested;

        //RT process status
        InspireLaunchResult LaunchFittingStatus { get; set; }
        void SetDataTrackingState(bool state);
        NoahESPatientData GetNoahEsPatientWithLegacyPatientId(string legacyPatientId);
        ICloudUser GetCurrentlyLoggedInUser();
        /// <summary>
        /// Reports one CloudServiceCallResult for the whole set of changes, not one per change.
        /// </summary>
        CloudServiceCallResult ApplySynchronousRemoteProgrammingChangeset(IEnumerable<ISynchronousRemoteProgrammingChange> changesets);
        IRealTimeRemoteProgrammingAccessKeys GetRealTimeRemoteProgrammingAccessKeys(string audiologistId, string patientId, out CloudServiceCallResult callResult);
        /// <summary>
        /// Returns a bool rather than a CloudServiceCallResult, so a failure here carries no reason
        /// code.
        /// </summary>
        bool SelectPatientAndLaunchLiveRemoteFitting(ConnectedPatient connectedPatient);

        void SelectPatient(ConnectedPatient connectedPatient);
    }
}
