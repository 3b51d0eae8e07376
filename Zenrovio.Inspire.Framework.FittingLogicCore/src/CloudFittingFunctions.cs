/*
 * Links fitting instruments to hearing aid data stored in the cloud. It pulls cloud records for
 * connected aids by hashed serial number, builds remote programming tokens with patient metadata
 * from the office system, selects the patient named in a launch request, and checks cloud data
 * before a cloud fitting starts. Cloud custom memories are loaded into the instrument's custom
 * memory. Parent, baseline and edited snapshots are kept in each instrument's CloudInformation
 * dictionaries, keyed by memory identifier, so switching back to a memory restores the user's
 * edits instead of rebuilding it from its footprint. Saving runs through a summary object whose
 * pre-process, commit and outcome callbacks are called in a fixed order.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading.Tasks;
    using Hia.Audiology.Definition;
    using Hia.Audiology.InstrumentBase.Hia;
    using Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using Hia.Audiology.Instrument;
    using Hia.Audiology.Instrument.Services;
    using Hia.Cloud.Data;
    using Hia.Engineering.Firmware;
    using Hia.Engineering.Firmware.Interfaces;
    using Hia.Engineering.Firmware.Memory;
    using Hia.Engineering.Instrument;
    using Inspire.Cloud;
    using Inspire.Cloud.Remoting;
    using Inspire.Framework.Communications;
    using Inspire.Framework.FittingLogicCore.Cloud;
    using Inspire.Framework.FittingLogicCore.Cloud.Deserializer;
    using Inspire.Framework.Remoting;
    using Inspire.OfficeSystem;
    using Inspire.OfficeSystem.Interfaces;
    using Inspire.OfficeSystem.Noah4;

    using log4net;
    using Newtonsoft.Json.Linq;


    /// <summary>
    /// All members are static. The only mutable shared state is the pull lock and task pair, which
    /// keeps at most one background pull running at a time.
    /// </summary>
    public static class CloudFittingFunctions
    {
        /// <summary>
        /// Both conditions are read fresh on each access: the UI configuration feature and the user
        /// preference, through a new facade instance. Changing the preference therefore takes
        /// effect on the next read.
        /// </summary>
        public static bool IsRemoteCloudProgrammingSupportedAndEnabled
        {
            get
            {
                return
                    GlobalResources.UIConfigurationManager.SupportsUIConfigurationFeature(GlobalResources.UIConfigurationFeature.RemoteCloudProgramming)
                    &&
                    new UserPreferencesLogicCore.GeneralTabUserPreferencesFacade().EnableRemoteCloudProgramming;
            }
        }

        /// <summary>
        /// Guards _pullDataForHearingAidTask, both when a pull starts and when it finishes.
        /// </summary>
        private static object _pullDataForHearingAidLock = new object();
        /// <summary>
        /// Non-null while a background pull is running and reset to null in the task's finally
        /// block.
        /// </summary>
        private static Task _pullDataForHearingAidTask;

        /// <summary>
        /// Fire-and-forget. If a pull is already running, this call returns at once and the
        /// instruments passed to it are not queued, so a later call is needed to pull them.
        /// </summary>
        public static void PullDataForHearingAidsAsync(IEnumerable<FittingInstrument> instrumentsToPull)
        {
            lock (_pullDataForHearingAidLock)
            {
                if (_pullDataForHearingAidTask == null)
                {
                    // The task runs PullDataForHearingAids on a thread-pool thread. The lock is
                    // released as soon as the task has been scheduled.
                    _pullDataForHearingAidTask = Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            // The status is not inspected. The session notification on the next
                            // line runs after every pull that returns, including NotLoggedIn and
                            // failure results.
                            CloudServiceCallResult status = PullDataForHearingAids(instrumentsToPull);
                            Inspire.Framework.Remoting.InspireCloudServer.OnCloudDataPullAttemptedForCurrentSession();
                        }
                        finally
                        {
                            // The field is cleared under the same lock inside finally, so a pull
                            // that throws still lets later calls start a new task.
                            lock (_pullDataForHearingAidLock) { _pullDataForHearingAidTask = null; }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// An empty sequence satisfies All, so it returns Success without contacting the cloud.
        /// Instruments already marked Ready are never requested again unless their status is
        /// changed elsewhere.
        /// </summary>
        private static CloudServiceCallResult PullDataForHearingAids(IEnumerable<FittingInstrument> instrumentsToPull)
        {
            if (instrumentsToPull.All(x => x.CloudInformation.DataStatus == CloudDataStatus.Ready))
            {
                return CloudServiceCallResult.Success;
            }

            try
            {
                if (!CloudService.Instance.IsLoggedIn)
                {
                    return CloudServiceCallResult.NotLoggedIn;
                }

                // The cloud identifies aids by the SHA-1 hex form of their serial, not by the raw
                // serial, so every serial is encoded before the request.
                string[] encodedSerialNumbers = instrumentsToPull.Select(x => EncodeHearingAidSerialNumber(x.SerialNumber)).ToArray();

                CloudServiceCallResult result = new CloudServiceCallResult();

                // The initial value of result is replaced by the out argument.
                var cloudAidData = CloudService.Instance.GetHearingAidDataForPatientBySerialNumbers(encodedSerialNumbers, isCloudFitting: false, callResult: out result);
                // On an authorization error every instrument in the request is marked
                // Unauthorized, including ones that were already Ready.
                if (result == CloudServiceCallResult.AuthorizationError)
                {
                    // No aid data for this patient is accessible by the logged in user.
                    foreach (FittingInstrument instrument in instrumentsToPull)
                    {
                        instrument.CloudInformation.DataStatus = CloudDataStatus.Unauthorized;
                    }
                    return result;
                }

                if (result != CloudServiceCallResult.Success)
                {
                    return result;
                }

                // An instrument without a matching cloud record is still marked Ready and keeps
                // whatever CloudHearingAidData it had. This stops it from being requested again.
                foreach (FittingInstrument instrument in instrumentsToPull)
                {
                    if (instrument.CloudInformation.DataStatus != CloudDataStatus.Ready)
                    {
                        if (cloudAidData != null)
                        {
                            ICloudHearingAidData serialMatch = GetCloudDataForSerialNumber(cloudAidData, instrument.SerialNumber, true);
                            if (serialMatch != null)
                            {
                                instrument.CloudInformation.CloudHearingAidData = serialMatch;
                            }
                        }
                        instrument.CloudInformation.DataStatus = CloudDataStatus.Ready;
                    }
                }

                return CloudServiceCallResult.Success;
            }
            catch
            {
                // Any exception, including one thrown while a status is being assigned, becomes a
                // generic failure. Statuses not yet updated keep their earlier values.
                return CloudServiceCallResult.ClientCallGenericCloudFailure;
            }
        }

        /// <summary>
        /// Parses the given current-gen serialization into parameters. Null or empty input, or any
        /// parse exception, gives an empty list, so callers can enumerate the result without
        /// checks.
        /// </summary>
        private static IEnumerable<CurrentGenParameter> GetParametersFromNextGenCloudFootprint(string currentGenParametersSerialization, IFirmwareData firmwareData)
        {
            if (string.IsNullOrEmpty(currentGenParametersSerialization))
            {
                return new List<CurrentGenParameter>();
            }

            try
            {
                return CurrentGenSerializationPostProcessor.ProcessParametersOnly(currentGenParametersSerialization, firmwareData);
            }
            catch (Exception)
            {

            }

            return new List<CurrentGenParameter>();
        }

        /// <summary>
        /// Same parse as above, delivered through an out parameter. The out value is set to an
        /// empty sequence first, so it is assigned even when the input is empty or parsing throws.
        /// </summary>
        private static void GetInstrumentDetailsFromCurrentGenFootprint(string currentGenParametersSerialization, IFirmwareData firmwareData, out IEnumerable<CurrentGenParameter> currentGenParameters)
        {
            currentGenParameters = Enumerable.Empty<CurrentGenParameter>();

            if (string.IsNullOrEmpty(currentGenParametersSerialization))
            {
                return;
            }

            try
            {
                currentGenParameters = CurrentGenSerializationPostProcessor.ProcessParametersOnly(currentGenParametersSerialization, firmwareData);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns null when no memory carries the identifier, and the first match when several do.
        /// </summary>
        public static ICloudCustomMemory GetCustomMemoryForIdentifier(ICloudHearingAidData aidData, int customMemoryIdentifier)
        {
            return aidData.CustomMemories.FirstOrDefault(x => x.MemoryIdentifier == customMemoryIdentifier);
        }

        /// <summary>
        /// Callers pass false when the serial is already in the cloud's AidID form, as
        /// GetAidDataForCloudFitting does with the fittable item's ids. A null or empty serial
        /// becomes the empty string before matching when encoding is requested.
        /// </summary>
        public static ICloudHearingAidData GetCloudDataForSerialNumber(IEnumerable<ICloudHearingAidData> cloudAids, string serialNumber, bool shouldEncodeSerial)
        {
            if (shouldEncodeSerial)
            {
                serialNumber = EncodeHearingAidSerialNumber(serialNumber);
            }

            return cloudAids.FirstOrDefault(x => x.AidID == serialNumber);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the serial with SHA-1 and writes each of the 20 bytes as two
        /// lowercase hex digits, giving 40 characters. For example, byte 10 becomes "0a". The
        /// output is deterministic, so the same serial always maps to the same cloud id. Null or
        /// empty input returns the empty string without hashing.
        /// </summary>
        public static string EncodeHearingAidSerialNumber(string serialNumber)
        {
            if(string.IsNullOrEmpty(serialNumber))
            {
                return string.Empty;
            }

            using (SHA1 mySha1 = SHA1.Create())
            {              
                byte[] hash = mySha1.ComputeHash(Encoding.UTF8.GetBytes(serialNumber));
                return string.Join("", hash.Select(b => b.ToString("x2", CultureInfo.InvariantCulture)).ToArray());
            }
        }

        /// <summary>
        /// Returns the empty string only when a RemotingException is thrown; other exceptions
        /// propagate to the caller. osData stays null when the current office system is not
        /// cloud-capable, and the tracking call records whether metadata was sent.
        /// </summary>
        public static string GenerateRemoteProgrammingToken(bool associateWithCurrentClient)
        {
            string token = string.Empty;

            try
            {
                CloudTokenGenerationOfficeSystemMetadata osData = null;

                if (OfficeSystemManager.CurrentRoot is ICloudOfficeSystemRoot)
                {
                    ICloudOfficeSystemRoot cloudOfficeSystem = (ICloudOfficeSystemRoot)OfficeSystemManager.CurrentRoot;
                    osData = GetCloudTokenGenerationMetadata(cloudOfficeSystem);
                    // Only for a Noah4Root whose SafeIsNoahES check passes: the cloud patient id
                    // is looked up by the legacy patient id. If no patient is found, NoahEsUserId
                    // stays null.
                    if (cloudOfficeSystem is Noah4Root && ((Noah4Root)cloudOfficeSystem).SafeIsNoahES(((Noah4Root)cloudOfficeSystem).Noah4 as HimsaModuleAPIWrapper))
                    {
                        string currentPatientLegacyPatientID = ((Noah4Root)cloudOfficeSystem).GetCurrentPatientLegacyPatientId();
                        NoahESPatientData patientData = CloudService.Instance.GetNoahEsPatientWithLegacyPatientId(currentPatientLegacyPatientID);
                        osData.NoahEsUserId = patientData?.NoahESPatientID;
                    }
                }

                token = CloudService.Instance.GenerateToken(osData);
                DataTracking.TrackData.TrackRemoteProgrammingTokenGenerated(osData != null);
            }
            catch (System.Runtime.Remoting.RemotingException) { }

            return token;
        }
        
        /// <summary>
        /// This has a side effect. The first time a patient has no remote programming identifier, a
        /// new GUID is generated and written back through the client, and later calls reuse that
        /// stored value. Name and birth date are copied as the client returns them.
        /// </summary>
        public static CloudTokenGenerationOfficeSystemMetadata GetCloudTokenGenerationMetadata(ICloudOfficeSystemRoot cloudOfficeSystem)
        {
            ICloudOfficeSystemClient patientDataContainer = cloudOfficeSystem.CloudClient;
            var metadata = new CloudTokenGenerationOfficeSystemMetadata();

            if (patientDataContainer.HasRemoteProgrammingIdentifier())
            {
                metadata.PatientIdentifier = patientDataContainer.GetRemoteProgrammingIdentifier();
            }
            else
            {
                var newPatientGuid = GenerateUniqueGuidForOfficeSystem(cloudOfficeSystem);
                patientDataContainer.SetRemoteProgrammingIdentifier(newPatientGuid);
                metadata.PatientIdentifier = newPatientGuid;
            }

            metadata.OfficeSystemIdentifier = cloudOfficeSystem.CloudOfficeSystemName;
            metadata.LaunchModuleIdentifier = cloudOfficeSystem.LaunchModuleIdentifier;
            metadata.PatientFirstName = patientDataContainer.GetFirstName();
            metadata.PatientLastName = patientDataContainer.GetLastName();
            metadata.PatientBirthDate = patientDataContainer.GetBirthDate();

            return metadata;
        }

        /// <summary>
        /// Tries up to five random GUIDs and keeps the first that the office system reports as
        /// unused. If all five are reported in use, the fifth is returned anyway. If the in-use
        /// check throws, the error is logged and the current GUID is returned without a check. For
        /// example, if the first GUID is in use and the second is free, the loop breaks when i is
        /// 1.
        /// </summary>
        public static string GenerateUniqueGuidForOfficeSystem(ICloudOfficeSystemRoot officeSystemRoot)
        {
            const int MAX_ATTEMPTS_TO_GENERATE_UNIQUE_GUID = 5;

            var generatedGuid = string.Empty;

            for (int i = 0; i < MAX_ATTEMPTS_TO_GENERATE_UNIQUE_GUID; i++)
            {
                generatedGuid = System.Guid.NewGuid().ToString();
                try
                {
                    if (!officeSystemRoot.IsIdentifierInUse(generatedGuid))
                    {
                        break;
                    }
                }
                catch (Exception exc)
                {
                    var logger = global::Zenrovio.Framework.Logging.BasicLogManager.GetLogger(officeSystemRoot.GetType());
                    logger.Error("Noah 4: Error while trying to select the patient! Swallowing the exception!", exc);
                    break;
                }
            }

            return generatedGuid;
        }

        /// <summary>
        /// The checks run in a fixed order, and the first failing one decides the status:
        /// app-setting bypass (Success), null info (OSInfoMissing), non-cloud root
        /// (CloudNotSupported), no entry keyed by the running system's cloud name
        /// (IncompatibleOfficeSystem), no entry for the running module (IncompatibleModuleRunning).
        /// Only after these is selection by identifier tried, then the manual patient browser.
        /// </summary>
        public static PatientSelectionStatus SelectPatientForFitting(Dictionary<string, OSInfoDetails> officeSystemInfo)
        {
            if (Hia.Audiology.SDKAppSettings.GetAppSettingBool("SkipPatientSelectionInOfficeSystem") == true)
            {
                Logger.LogInfoEntry("CLOUD AUTOLAUNCH - Skipping selection of a patient for this request");
                return PatientSelectionStatus.Success;
            }

            // Set through the out argument of SelectPatientUsingIdentifier and read only when that
            // call returns false.
            bool patientIsLocked = false;

            if (officeSystemInfo == null)
            {
                Logger.LogInfoEntry("CLOUD AUTOLAUNCH - No OSInfo");
                return PatientSelectionStatus.OSInfoMissing;
            }

            if (!(OfficeSystemManager.CurrentRoot is ICloudOfficeSystemRoot))
            {
                Logger.LogInfoEntry("CLOUD AUTOLAUNCH - Office System root : " + OfficeSystemManager.CurrentRoot.OfficeSystemName);
                Logger.LogInfoEntry("CLOUD AUTOLAUNCH - There is OSInfo but we aren't running a Cloud-capable office system");
                return PatientSelectionStatus.CloudNotSupported;
            }

            ICloudOfficeSystemRoot cloudOfficeSystemRoot = (ICloudOfficeSystemRoot)OfficeSystemManager.CurrentRoot;
            // Deferred query. It is re-evaluated by Any, All and the foreach below, which all
            // filter the same dictionary.
            var currentSystemMatches = officeSystemInfo.Where(osInfo => osInfo.Key == cloudOfficeSystemRoot.CloudOfficeSystemName);

            if (!currentSystemMatches.Any())
            {
                Logger.LogInfoEntry("CLOUD AUTOLAUNCH - There is OSInfo but we aren't running the correct office system");
                return PatientSelectionStatus.IncompatibleOfficeSystem;
            }

            // Passes when at least one matching entry names the running module. The loop below
            // still tries every matching entry, including ones for another module.
            if (currentSystemMatches.All(os => os.Value.ModuleId != cloudOfficeSystemRoot.LaunchModuleIdentifier))
            {
                Logger.LogInfoEntry("CLOUD AUTOLAUNCH - We have the correct office system running but incorrect Module.");
                return PatientSelectionStatus.IncompatibleModuleRunning;
            }

            try
            {
                foreach (var currentSystem in currentSystemMatches)
                {
                    try
                    {
                        // True means the patient was found and selected. False with the lock flag
                        // set stops the search, and false without it moves on to the next entry.
                        if (cloudOfficeSystemRoot.SelectPatientUsingIdentifier(currentSystem.Value.PatientId, out patientIsLocked))
                        {
                            Logger.LogInfoEntry("CLOUD AUTOLAUNCH - Successfully selected the patient");
                            return PatientSelectionStatus.Success;
                        }
                        else if(patientIsLocked)
                        {
                            Logger.LogInfoEntry("CLOUD AUTOLAUNCH - Selected the patient but the Patient file is locked");
                            return PatientSelectionStatus.PatientIsLocked;
                        }
                    }
                    catch (Exception exc)
                    {
                        // Noah 4 throws an exception if it doesn't find the patient. This is a bug but this fix will protect users for now.
                        var logger = global::Zenrovio.Framework.Logging.BasicLogManager.GetLogger(cloudOfficeSystemRoot.GetType());
                        logger.Error("Noah 4: Error while trying to select the patient! Swallowing the exception!", exc);
                        // Because this returns Success, an exception ends the search at once and
                        // the patient browser fallback is never shown.
                        return PatientSelectionStatus.Success;
                    }
                }

                bool patientSelected = false;
                // Invoke runs the browser synchronously on the WPF dispatcher thread, so this call
                // blocks until the browser closes. The flag is written inside the delegate and
                // read after Invoke returns.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    patientSelected = cloudOfficeSystemRoot.ShowPatientBrowser();
                });
                if (patientSelected)
                {
                    Logger.LogInfoEntry("CLOUD AUTOLAUNCH - Patient wasn't found in the OS but user manually selected a patient");
                    return PatientSelectionStatus.Success;
                }
            }
            catch (Exception exc)
            {
                Logger.LogInfoEntry("CLOUD AUTOLAUNCH - Couldn't successfully select a patient for this request. " + exc.ToString());
                // Any exception from the loop or the browser that was not caught per entry ends
                // here as a failed selection, with the exception text logged.
                return PatientSelectionStatus.PatientSelectionFailed;
            }

            Logger.LogInfoEntry("CLOUD AUTOLAUNCH - Couldn't successfully select a patient for this request");
            return PatientSelectionStatus.PatientSelectionFailed;
        }

        /// <summary>
        /// The checks are ordered, and the first match sets result: a failed cloud call gives
        /// UnexpectedError; no data, no matches or a count mismatch gives MissingInformation;
        /// custom or professional memory mismatches give DataInconsistencies. For example, if
        /// AidOne and AidTwo are both set but only AidOne is returned, 2 serials against 1 aid
        /// gives MissingInformation. The list is returned in every case, so callers must check
        /// result.
        /// </summary>
        public static IEnumerable<ICloudHearingAidData> GetAidDataForCloudFitting(ICloudFittableItem fittableItem, out StartCloudFittingStatus result)
        {
            result = StartCloudFittingStatus.Success;
            ICloudHearingAidData aidDataOne = null, aidDataTwo = null;
            ICloudHearingAidData[] cloudAidData = null;
            CloudServiceCallResult cloudResult = CloudServiceCallResult.Success;
            List<ICloudHearingAidData> fittableAids = new List<ICloudHearingAidData>();
            List<string> fittableSerialNumbers = new List<string>();

            try
            {
                if (!string.IsNullOrEmpty(fittableItem.AidOne)) { fittableSerialNumbers.Add(fittableItem.AidOne); }
                if (!string.IsNullOrEmpty(fittableItem.AidTwo)) { fittableSerialNumbers.Add(fittableItem.AidTwo); }

                cloudAidData = CloudService.Instance.GetHearingAidDataForPatientByID(fittableItem.PatientID, fittableSerialNumbers, isCloudFitting: true, callResult: out cloudResult);
                // The fittable item's ids are compared as given, without hashing.
                aidDataOne = GetCloudDataForSerialNumber(cloudAidData, fittableItem.AidOne, false);
                if(aidDataOne != null) { fittableAids.Add(aidDataOne); }
                aidDataTwo = GetCloudDataForSerialNumber(cloudAidData, fittableItem.AidTwo, false);
                if (aidDataTwo != null) { fittableAids.Add(aidDataTwo); }
            }
            catch (Exception ex)
            {
                var logger = LogManager.GetLogger("Cloud");
                logger.Info("Failed to gather info for Cloud Session: " + ex.ToString());
                result = StartCloudFittingStatus.UnexpectedError;
            }

            // These checks also run after an exception and can replace UnexpectedError. For
            // example, if the exception came before cloudAidData was assigned and cloudResult is
            // still Success, the result becomes MissingInformation.
            if (cloudResult != CloudServiceCallResult.Success)
            {
                result = StartCloudFittingStatus.UnexpectedError;
            }
            else if (cloudAidData == null || fittableAids.Count == 0 || fittableSerialNumbers.Count != fittableAids.Count)
            {
                result = StartCloudFittingStatus.MissingInformation;
            }
            else if (IsCustomMemoryDataValid(fittableAids) != CustomMemoryValidationResult.Valid)
            {
                result = StartCloudFittingStatus.DataInconsistencies;
            }
            else if (!IsProfessionalMemoryDataValid(fittableAids))
            {
                result = StartCloudFittingStatus.DataInconsistencies;
            }
            
            // Runs last and overrides any earlier result. Any matched aid without a converted
            // current-gen serialization makes the whole request MissingInformation.
            if(fittableAids.Any(x => string.IsNullOrEmpty(x.ConvertedCurrentGenSerialization)))
            {
                result = StartCloudFittingStatus.MissingInformation;
            }

            return fittableAids;
        }

        /// <summary>
        /// Passes the full aid serialization straight to the post-processor, with no empty-input
        /// handling of its own.
        /// </summary>
        public static ParsedHearingAidComponents GetCurrentGenAidComponents(string currentGenSerialization)
        {
            return CurrentGenSerializationPostProcessor.ProcessCompleteAid(currentGenSerialization);
        }

        /// <summary>
        /// Builds a custom memory from its cloud footprints in two layers. First the parent
        /// footprint is loaded and captured as the parent snapshot. Then the memory's own
        /// parameters are loaded on top, noise steering is copied from the star normal memory, and
        /// the result is captured as the baseline snapshot. The order matters: the parent snapshot
        /// must be taken between the two loads. The cast assumes an HIAInstrument, which the caller
        /// has already checked.
        /// </summary>
        private static void LoadCustomMemoryIntoTruLinkMemory(ICloudCustomMemory customMemory, FittingInstrument fittingInstrument)
        {
            var hiaInstrument = ((Hia.Audiology.InstrumentBase.Hia.HIAInstrument)fittingInstrument.Instrument);

            IFirmwareData firmwareData = hiaInstrument.FirmwareData;

            var cloudInformation = fittingInstrument.CloudInformation;

            int customMemoryIdentifier = customMemory.MemoryIdentifier;

            var instrumentCustomMemory = hiaInstrument.GetCustomMemory();

            using (hiaInstrument.BeginAdjustmentChangeTransaction())
            {
                IEnumerable<CurrentGenParameter> parentCurrentGenParameters;
                // A missing or unparsable parent footprint yields no parameters, and
                // LoadParameters below still runs with empty sets.
                GetInstrumentDetailsFromCurrentGenFootprint(customMemory.ParentFootprintParametersInCurrentGenFormat, firmwareData, out parentCurrentGenParameters);

                // LoadParameters takes non-acoustic and acoustic states as separate arguments, so
                // the parsed list is split by IsAcousticParameter.
                IEnumerable<ParameterState> topLevelParametersFromParentCurrentGen = parentCurrentGenParameters.Where(x => !x.IsAcousticParameter).Select(x => x.ParameterState);
                IEnumerable<ParameterState> topLevelAcousticParametersFromParentCurrentGen = parentCurrentGenParameters.Where(x => x.IsAcousticParameter).Select(x => x.ParameterState);

                // Null when the next-gen JSON is empty or has no such entry. Malformed JSON
                // throws, and the using block then disposes the transaction.
                int? parentMusicAdaptationIntegerValue = GetMusicPositionFromNextGenParameters(customMemory.ParentFootprintParametersInNextGenFormat);
                int? parentTinntusStimulusShapePositionFromNextGenParameters = GetTinnitusStimulusShapePositionFromNextGenParameters(customMemory.ParentFootprintParametersInNextGenFormat);

                instrumentCustomMemory.LoadParameters(topLevelParametersFromParentCurrentGen, topLevelAcousticParametersFromParentCurrentGen, parentMusicAdaptationIntegerValue, parentTinntusStimulusShapePositionFromNextGenParameters);

                // The indexer replaces any snapshot already stored for this identifier.
                cloudInformation.CustomMemoryParentSnapshots[customMemoryIdentifier] = CreateCustomMemorySnapshot(hiaInstrument);

                IEnumerable<CurrentGenParameter> authoredParametersFromCurrentGen = GetParametersFromNextGenCloudFootprint(customMemory.FootprintParametersInCurrentGenFormat, firmwareData);
                IEnumerable<ParameterState> topLevelParametersFromCurrentGen = authoredParametersFromCurrentGen.Where(x => !x.IsAcousticParameter).Select(x => x.ParameterState);
                IEnumerable<ParameterState> topLevelAcousticParametersFromCurrentGen = authoredParametersFromCurrentGen.Where(x => x.IsAcousticParameter).Select(x => x.ParameterState);

                int? musicAdaptationIntegerValue = GetMusicPositionFromNextGenParameters(customMemory.FootprintParametersInNextGenFormat);
                int? tinnitusStimulusShapePositionFromNextGenParameters = GetTinnitusStimulusShapePositionFromNextGenParameters(customMemory.FootprintParametersInNextGenFormat);

                instrumentCustomMemory.LoadParameters(topLevelParametersFromCurrentGen, topLevelAcousticParametersFromCurrentGen, musicAdaptationIntegerValue, tinnitusStimulusShapePositionFromNextGenParameters);

                // Noise steering is taken from the star normal memory rather than the cloud data.
                // It is copied before the baseline snapshot so the baseline contains it.
                int starNormalMem = hiaInstrument.FindStarNormalMemoryIndex();
                double noiseSteeringValue = hiaInstrument.GetParamValue(CommonAdjustmentFunctions.GetFirmwareMemory(starNormalMem), ParamIdentifier.NoiseSteeringAlgorithm);
                hiaInstrument.SetParamValue(CommonAdjustmentFunctions.GetFirmwareMemory(instrumentCustomMemory.MemoryIndex), ParamIdentifier.NoiseSteeringAlgorithm, noiseSteeringValue);
                
                cloudInformation.CustomMemoryBaselineSnapshots[customMemoryIdentifier] = CreateCustomMemorySnapshot(hiaInstrument);
            }

            // Raised after the transaction is disposed, so listeners see the fully loaded memory.
            fittingInstrument.ForceModelCurvesChangedEvent();
        }

        /// <summary>
        /// Captures the custom memory's state: digital and acoustic parameter serializations for
        /// its EEPROM memory type, plus the music adaptation and tinnitus stimulus shape positions.
        /// If an adjustment lookup yields null, position 0 is stored. A non-null adjustment that is
        /// not an IPositionAdjustment throws on the cast.
        /// </summary>
        public static CustomMemorySnapshot CreateCustomMemorySnapshot(HIAInstrument hiaInstrument)
        {
            var memoryForSnapshot = hiaInstrument.GetCustomMemory();
            var digitalMemoryTypeId = CommonAdjustmentFunctions.GetFirmwareMemoryAsEEPROM(memoryForSnapshot.MemoryIndex);
            var digitalStateString = hiaInstrument.EngineeringInstrument.SerializeParametersByMemoryType(
                digitalMemoryTypeId, EngineeringInstrument.SerializationParameterFormat.Digital);
            var acousticStateString = hiaInstrument.EngineeringInstrument.SerializeParametersByMemoryType(
                digitalMemoryTypeId, EngineeringInstrument.SerializationParameterFormat.Acoustic);
            int musicPosition = ((IPositionAdjustment) memoryForSnapshot.Adjustments["MusicAdaptation"])?.Position ?? 0;
            int tinnitusStimulusShapePosition = ((IPositionAdjustment) memoryForSnapshot.Adjustments["TinnitusStimulusShape"])?.Position ?? 0;

            return new CustomMemorySnapshot()
            {
                ParameterSerializationDigital = digitalStateString,
                ParameterSerializationAcoustic = acousticStateString,
                MusicAdaptationPosition = musicPosition,
                TinnitusStimulusShapePosition = tinnitusStimulusShapePosition
            };
        }

        /// <summary>
        /// Restores a snapshot into the custom memory: the digital parameter serialization and the
        /// two adjustment positions. Positions are set only for adjustments that exist on the
        /// memory.
        /// </summary>
        private static void LoadCustomMemorySnapshot(HIAInstrument hiaInstrument, CustomMemorySnapshot snapshot)
        {
            var memoryToLoadInto = hiaInstrument.GetCustomMemory();
            hiaInstrument.DeserializeParametersIntoMemoryIndex(snapshot.ParameterSerializationDigital, memoryToLoadInto.MemoryIndex);

            IMemoryAdjustment memAdjMusicAdaptation = memoryToLoadInto.Adjustments["MusicAdaptation"];
            if (memAdjMusicAdaptation != null)
            {
                memAdjMusicAdaptation.Position = snapshot.MusicAdaptationPosition;
            }

            IMemoryAdjustment memAdjTinnitusStimulusShape = memoryToLoadInto.Adjustments["TinnitusStimulusShape"];
            if (memAdjTinnitusStimulusShape != null)
            {
                memAdjTinnitusStimulusShape.Position = snapshot.TinnitusStimulusShapePosition;
            }

            // Always load noise management from the starNormal.
            int starNormalMem = hiaInstrument.FindStarNormalMemoryIndex();
            // Noise steering is copied from the star normal memory again after the restore, so a
            // restored edited snapshot takes that memory's current value rather than the value
            // stored in the snapshot.
            double noiseSteeringValue = hiaInstrument.GetParamValue(CommonAdjustmentFunctions.GetFirmwareMemory(starNormalMem), ParamIdentifier.NoiseSteeringAlgorithm);
            hiaInstrument.SetParamValue(CommonAdjustmentFunctions.GetFirmwareMemory(memoryToLoadInto.MemoryIndex), ParamIdentifier.NoiseSteeringAlgorithm, noiseSteeringValue);
        }

        /// <summary>
        /// Null when the parameter is absent or the JSON is empty, which lets LoadParameters tell
        /// "no value" apart from position 0.
        /// </summary>
        private static int? GetMusicPositionFromNextGenParameters(string nextGenParameterJson)
        {
            return GetParameterValueByName(nextGenParameterJson, "MDA_MusicAdaptationLevel");
        }

        private static int? GetTinnitusStimulusShapePositionFromNextGenParameters(string nextGenParameterJson)
        {
            return GetParameterValueByName(nextGenParameterJson, "MDA_TinnitusStimulusShape");
        }

        /// <summary>
        /// Expects an object with a ParameterValues array whose entries hold Parameter.Name and
        /// Value. It returns the first entry with the wanted name, parsed as an invariant-culture
        /// integer. For example, an entry named MDA_MusicAdaptationLevel with Value 3 returns 3. It
        /// returns null for empty input, a missing array or no match. It throws on malformed JSON,
        /// an entry without Parameter or Name, or a value such as "2.5".
        /// </summary>
        private static int? GetParameterValueByName(string nextGenParameterJson, string parameterName)
        {
            if (string.IsNullOrEmpty(nextGenParameterJson))
            {
                return null;
            }

            JObject nextGenParameters = JObject.Parse(nextGenParameterJson);
            if (!(nextGenParameters.SelectToken("ParameterValues") is JArray parameterValues))
            {
                return null;
            }

            foreach (var jToken in parameterValues)
            {
                string jtokenName = jToken.SelectToken("Parameter").SelectToken("Name").ToString();
                if (jtokenName == parameterName)
                {
                    string jtokenValue = jToken.SelectToken("Value").ToString();
                    return int.Parse(jtokenValue, CultureInfo.InvariantCulture);
                }
            }

            return null;
        }

        /// <summary>
        /// Writes cloud parameters into an HIA instrument, then refreshes its adjustments and
        /// diagnostics; other instrument types are left untouched. The model parameter is applied
        /// before all others. Each remaining parameter is written separately, so one failure does
        /// not stop the rest, and parameters that are skipped or fail are described in a text
        /// buffer.
        /// </summary>
        public static void LoadParametersIntoInstrumentAndReflect(IAudiologyInstrument instrument, IEnumerable<CurrentGenParameter> currentGenParameters)
        {
            if (!(instrument is HIAInstrument hiaInstrument))
            {
                return;
            }

            StringBuilder unmappedStatesDetailsFromCloud = new StringBuilder();

            // Only the first parameter with the model identifier is applied, but the Where below
            // removes every parameter with that identifier from the rest of the load.
            CurrentGenParameter instrumentProductCodeParameter = currentGenParameters.FirstOrDefault(parameter => (int)parameter.ParameterState.ParamIdentifier == InstrumentModelParamIdentifier);
            if(instrumentProductCodeParameter != null)
            {
                SetParamValue(instrumentProductCodeParameter, hiaInstrument);
                currentGenParameters = currentGenParameters.Where(parameter => (int)parameter.ParameterState.ParamIdentifier != InstrumentModelParamIdentifier);
            }
            else
            {
                // Notes that the cloud data carried no model parameter. Loading continues with all
                // parameters.
                unmappedStatesDetailsFromCloud.AppendLine(
                    $"ParamIdentifier.{InstrumentModelParamIdentifier}");
            }
            
            foreach (var parameter in currentGenParameters)
            {
                // Parameters whose memory type is UNDEFINED or -1 are skipped unless their
                // identifier is exempt. With the exemption array empty, every -1 memory type is
                // skipped.
                if (parameter.MemoryTypeId == MemoryTypeID.UNDEFINED || ((int)parameter.MemoryTypeId == -1 && !_parametersWithInValidMemoryTypeIds.Contains(parameter.ParameterState.ParamIdentifier)))
                {
                    unmappedStatesDetailsFromCloud.AppendLine(
                        $"MemoryTypeID.{parameter.MemoryTypeId}, ParamIdentifier.{parameter.ParameterState.ParamIdentifier}");
                    continue;
                }

                try
                {
                    if((int)parameter.ParameterState.ParamIdentifier == BassManagementCutoffFrequencyParamIdentifier)
                    {
                        // Converts the cloud's cutoff frequency into a DSP channel index before
                        // writing it. The parameter's state is changed in place, and a fractional
                        // frequency is truncated by the int cast.
                        parameter.ParameterState.Value = hiaInstrument.GetDSPChannelFromFrequency((int)parameter.ParameterState.Value);
                    }
                    SetParamValue(parameter, hiaInstrument);
                }
                catch (Exception)
                {
                    // Failures for exempt identifiers are not recorded. Any other failure is
                    // noted, and the loop moves on.
                    if (!_parametersWithInValidMemoryTypeIds.Contains(parameter.ParameterState.ParamIdentifier))
                    {
                        unmappedStatesDetailsFromCloud.AppendLine(
                        $"MemoryTypeID.{parameter.MemoryTypeId}, ParamIdentifier.{parameter.ParameterState.ParamIdentifier}");
                    }
                }
            }

            // Runs once after all writes so the adjustments reflect the whole new parameter set
            // rather than each write on its own.
            HIAInstrumentBuilder.ReflectInstrumentAndMemoryAdjustments(hiaInstrument, false, false);

            // Done after the reflect step so the saved curves come from the newly loaded state.
            instrument.Model.SaveMSGCurvesOnRead();

            if (instrument.Has(AudiologyFeature.RealEarMeasurement))
            {
                // The diagnostics are switched to read from the aid's data instead of the session
                // before they are refreshed.
                instrument.SelfDiagnostics.UseSessionFlag = false;
                instrument.SelfDiagnostics.UseAidDataFlag = true;
                (instrument as HIAInstrument).RefreshSelfDiagnosticAdjustments(instrument.SelfDiagnostics.BaselineCaptured);
            }

            if (instrument.Has(AudiologyFeature.AutomaticFeedbackDetectionSweepSelfDiagnostic))
            {
                instrument.SelfDiagnostics.UseSessionFlag = false;
                instrument.SelfDiagnostics.UseAidDataFlag = true;
                instrument.SelfDiagnostics.RefreshSelfDiagnosticData();
            }
        }

        /// <summary>
        /// Compared against the integer value of ParamIdentifier, because the cloud parameters are
        /// matched by raw identifier.
        /// </summary>
        private const int InstrumentModelParamIdentifier = 11021;
        private const int BassManagementCutoffFrequencyParamIdentifier = 10708;

        /// <summary>
        /// Identifiers listed here may carry memory type -1 and have their write failures left
        /// unrecorded. The array is empty.
        /// </summary>
        private static readonly ParamIdentifier[] _parametersWithInValidMemoryTypeIds = new ParamIdentifier[]
        {
        };

        /// <summary>
        /// Acoustic parameters go through the engineering instrument using the string names of the
        /// memory type and identifier. All other parameters use the typed SetParamValue overload.
        /// </summary>
        private static void SetParamValue(CurrentGenParameter parameter, HIAInstrument hiaInstrument)
        {
            if (parameter.IsAcousticParameter)
            {
                hiaInstrument.EngineeringInstrument.SetAcousticParamValue(parameter.MemoryTypeId.ToString(),
                    parameter.ParameterState.ParamIdentifier.ToString(), parameter.ParameterState.ChannelIndex, parameter.ParameterState.Value);
            }
            else
            {
                hiaInstrument.SetParamValue(parameter.MemoryTypeId, parameter.ParameterState.ParamIdentifier,
                    parameter.ParameterState.ChannelIndex, parameter.ParameterState.Value);
            }
        }

        /// <summary>
        /// Reads the loaded memory identifier from the left instrument if it has one, otherwise
        /// from the right, before and after unloading both. The notification fires only when that
        /// identifier changed. For example, left has id 7 loaded and becomes
        /// INVALID_CUSTOM_MEMORY_IDENTIFIER. When the left instrument is missing, rightFI must not
        /// be null.
        /// </summary>
        public static void UnloadCustomMemoryFromFittingInstruments(FittingInstrument leftFI, FittingInstrument rightFI)
        {
            int summaryCustomMemoryId = (leftFI?.Instrument != null) ? leftFI.CloudInformation.CurrentlyLoadedCustomMemoryIdentifier : rightFI.CloudInformation.CurrentlyLoadedCustomMemoryIdentifier;
            UnloadCustomMemoryFromFittingInstrument(leftFI);
            UnloadCustomMemoryFromFittingInstrument(rightFI);
            int resultingCustomMemoryId = (leftFI?.Instrument != null) ? leftFI.CloudInformation.CurrentlyLoadedCustomMemoryIdentifier : rightFI.CloudInformation.CurrentlyLoadedCustomMemoryIdentifier;

            if (summaryCustomMemoryId != resultingCustomMemoryId)
            {
                Inspire.Framework.Remoting.InspireCloudServer.OnCustomMemoryUnloadedFromCurrentInstrument();
            }
        }

        /// <summary>
        /// Does nothing for a non-HIA instrument or when no custom memory is loaded. The edited
        /// state is stored under its identifier, so a later LoadCustomMemoryIntoFittingInstrument
        /// for the same id restores these edits.
        /// </summary>
        private static void UnloadCustomMemoryFromFittingInstrument(FittingInstrument instrument)
        {
            if (!(instrument?.Instrument is HIAInstrument hiaInstrument))
            {
                return;
            }

            var cloudInformation = instrument.CloudInformation;
            if (!instrument.CloudInformation.IsCustomMemoryLoaded)
            {
                return;
            }

            // The instrument is moved off the custom memory to memory index 0 before the snapshot
            // and the flag reset.
            if (instrument.CurrentMemory.IsCustomMemory)
            {
                instrument.CurrentMemoryIndex = 0;
            }

            int customMemoryIdentifier = cloudInformation.CurrentlyLoadedCustomMemoryIdentifier;

            cloudInformation.CustomMemoryEditedSnapshots[customMemoryIdentifier] = CreateCustomMemorySnapshot(hiaInstrument);
            cloudInformation.CurrentlyLoadedCustomMemoryIdentifier = FittingInstrumentCloudInformation.INVALID_CUSTOM_MEMORY_IDENTIFIER;
            cloudInformation.CurrentlyLoadedCustomMemoryName = string.Empty;

            hiaInstrument.GetCustomMemory().IsCustomMemoryLoadedWithUserSettings = false;        
        }

        /// <summary>
        /// Returns false, changing nothing, for a non-HIA instrument, missing cloud data or an
        /// unknown identifier. Otherwise the current memory's edits are saved first. The requested
        /// memory is then restored from its edited snapshot if one exists, or built from the
        /// footprints. For example, with memory 3 loaded and edited, loading 5 saves 3's edits and
        /// builds 5 fresh; loading 3 again restores those edits.
        /// </summary>
        public static bool LoadCustomMemoryIntoFittingInstrument(int customMemoryIdentifier, FittingInstrument instrument)
        {
            if (!(instrument?.Instrument is HIAInstrument hiaInstrument))
            {
                return false;
            }

            var firmwareData = hiaInstrument.FirmwareData;

            var cloudInformation = instrument.CloudInformation;

            if (cloudInformation.CloudHearingAidData == null)
            {
                return false;
            }

            var newCustomMemory = GetCustomMemoryForIdentifier(cloudInformation.CloudHearingAidData, customMemoryIdentifier);
            if (newCustomMemory == null)
            {
                return false;
            }

            if (cloudInformation.IsCustomMemoryLoaded)
            {
                int loadedMemoryIdentifier = cloudInformation.CurrentlyLoadedCustomMemoryIdentifier;
                // Saving here comes before the load below, which overwrites the custom memory and
                // would otherwise lose the user's edits.
                cloudInformation.CustomMemoryEditedSnapshots[loadedMemoryIdentifier] = CreateCustomMemorySnapshot(hiaInstrument);
            }

            var memoryNamingService = hiaInstrument.ExternalServices.GetService<IMemoryEnvironmentNamingService>();
            if (memoryNamingService != null)
            {
                // Memory name refresh is held off during the load, and the finally block below
                // turns it back on even if loading throws.
                memoryNamingService.SuppressMemoryNameRefresh = true;
            }

            try
            {
                if (cloudInformation.CustomMemoryEditedSnapshots.ContainsKey(customMemoryIdentifier))
                {
                    LoadCustomMemorySnapshot(hiaInstrument, cloudInformation.CustomMemoryEditedSnapshots[customMemoryIdentifier]);
                }
                else
                {
                    LoadCustomMemoryIntoTruLinkMemory(newCustomMemory, instrument);
                }
            }
            finally
            {
                if (memoryNamingService != null)
                {
                    memoryNamingService.SuppressMemoryNameRefresh = false;
                }
            }

            // The identifier and name are updated only after a successful load. If loading throws,
            // the exception propagates and the previous identifier is left in place.
            cloudInformation.CurrentlyLoadedCustomMemoryIdentifier = customMemoryIdentifier;
            cloudInformation.CurrentlyLoadedCustomMemoryName = newCustomMemory.Name;

            var currentCustomMemory = hiaInstrument.GetCustomMemory();
            if (currentCustomMemory != null)
            {
                currentCustomMemory.IsCustomMemoryLoadedWithUserSettings = true;
            }

            return true;
        }

        /// <summary>
        /// The steps run in order: pre-process, commit, then exactly one of the outcome callbacks.
        /// A pre-process failure returns without OnSaveFailed. Any exception, including one from a
        /// callback, becomes a generic failure. The parameters are right then left, and they are
        /// passed to the converter as left then right.
        /// </summary>
        public static CloudServiceCallResult ProcessCloudSaveActionSummary(CloudSaveActionSummary summary, FittingInstrument rightFI, FittingInstrument leftFI)
        {
            try
            {
                ICloudSaveActionSummarySaveProcess summarySave = summary.ToCloudSaveActionSummarySaveProcess(leftFI, rightFI);

                CloudServiceCallResult result = summarySave.PreProcessSave();
                if (result != CloudServiceCallResult.Success)
                {
                    return result;
                }

                result = summarySave.CommitSave();
                if (result != CloudServiceCallResult.Success)
                {
                    summarySave.OnSaveFailed();
                    return result;
                }

                summarySave.OnSaveSucceeded();
                return CloudServiceCallResult.Success;

            }
            catch (Exception)
            {
                return CloudServiceCallResult.ClientCallGenericCloudFailure;
            }
        }

        /// <summary>
        /// Checks only when there are exactly two entries; any other count is Valid. One null entry
        /// is a count mismatch. Otherwise the counts must be equal and every left identifier must
        /// appear on the right. The match runs in one direction only, so with equal counts a left
        /// {1,1} and a right {1,2} pass.
        /// </summary>
        public static CustomMemoryValidationResult IsCustomMemoryDataValid(IEnumerable<ICloudHearingAidData> aidData)
        {
            if (aidData.Count() == 2)
            {
                ICloudHearingAidData leftAidData = aidData.ElementAt(0);
                ICloudHearingAidData rightAidData = aidData.ElementAt(1);
                bool left = (leftAidData != null);
                bool right = (rightAidData != null);

                if (left != right)
                {
                    return CustomMemoryValidationResult.BinauralMemoryCountMismatch;
                }

                if (left && right)
                {
                    int leftMemories = leftAidData.CustomMemories.Count;
                    int rightMemories = rightAidData.CustomMemories.Count;
                    if (leftMemories != rightMemories)
                    {
                        return CustomMemoryValidationResult.BinauralMemoryCountMismatch;
                    }

                    foreach (ICloudCustomMemory memory in leftAidData.CustomMemories)
                    {
                        if (!rightAidData.CustomMemories.Any(x => x.MemoryIdentifier == memory.MemoryIdentifier))
                        {
                            return CustomMemoryValidationResult.BinauralMemoryIdentifierMismatch;
                        }
                    }
                }
            }
            return CustomMemoryValidationResult.Valid;
        }

        /// <summary>
        /// Every aid needs at least one professional memory, so an empty sequence passes. For a
        /// pair, the counts must match and every left MemoryIndex must appear on the right. A null
        /// entry throws rather than returning false.
        /// </summary>
        private static bool IsProfessionalMemoryDataValid(IEnumerable<ICloudHearingAidData> aidData)
        {
            foreach (var aid in aidData)
            {
                if (aid.ProfessionalMemories.Count == 0)
                {
                    return false;
                }
            }
            
            if (aidData.Count() == 2)
            {
                ICloudHearingAidData leftAidData = aidData.ElementAt(0);
                ICloudHearingAidData rightAidData = aidData.ElementAt(1);

                int leftMemories = leftAidData.ProfessionalMemories.Count;
                int rightMemories = rightAidData.ProfessionalMemories.Count;
                if (leftMemories != rightMemories)
                {
                    return false;
                }

                foreach (var proMemory in leftAidData.ProfessionalMemories)
                {
                    if (!rightAidData.ProfessionalMemories.Any(x => x.MemoryIndex == proMemory.MemoryIndex))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Asynchronous remote fittings store the plain XML serialization. All other fittings store
        /// the XML with footprints.
        /// </summary>
        public static void PopulateCloudFittingBaselineInstrumentSerialization(IAudiologyInstrument ai, FittingInstrumentCloudInformation cloudInformation)
        {
            // Serializes the current AudiologyInstrument and stores it in the CloudInfo object to get remembered during cloud uploads.
            // whenever the Instrument serializtion is altered by user actions, this needs to be called again to preserve the updates.
            if (cloudInformation.IsAsynchronousRemoteFitting)
            {
                cloudInformation.FittingBaselineInstrumentSerialization = ai.Serialize(SerializationType.xmlSerialization);
            }
            else
            {
                cloudInformation.FittingBaselineInstrumentSerialization = ai.Serialize(SerializationType.xmlSerializationWithFootprints);
            }
        }

        /// <summary>
        /// Captures the fitting MDA XML as the baseline alongside the instrument serialization.
        /// </summary>
        public static void PopulateCloudFittingBaselineMdaSerialization(IAudiologyInstrument ai, FittingInstrumentCloudInformation cloudInformation)
        {
            // As this is a serialization, and the hearing aid serialization doesn't encapsualte our ULTRA Specific MDA fields, we should serialize the object here while we're fity and it is baseline/loaded.
            cloudInformation.FittingBaselineFittingMDASerialization = ai.FittingMDA.GetXml();
        }
    }
    
    /// <summary>
    /// IsCustomMemoryDataValid returns only the first three values.
    /// </summary>
    public enum CustomMemoryValidationResult
    {
        Valid,
        BinauralMemoryCountMismatch,
        BinauralMemoryIdentifierMismatch,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        NoLiveInstrument,
        ServerSideModelVersionMismatch
    }
}
