/*
 * Produces a writeParameters change for a synchronous remote session from a cloud save summary.
 * When the queue asks for the change, the summary's professional, custom, global and fitting MDA
 * footprints go to the cloud service with the firmware configuration string for conversion. The
 * converted footprints are flattened into per-aid, per-memory updates and serialized as a JSON
 * array payload. If the conversion does not succeed, null is returned, and the queue then stops
 * building the changeset and does not send it.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Cloud.Remoting;
using Zenrovio.Inspire.Framework.FittingLogicCore.Cloud;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    [Serializable]
    public class WriteParameterSynchronousRemoteProgrammingAction : ISynchronousRemoteProgrammingAction
    {
        readonly string _sessionId;
        readonly string _patientId;
        readonly string _type;
        /// <summary>
        /// Not readonly because it is filled only when ToRemoteProgrammingChange runs; until then
        /// it stays empty.
        /// </summary>
        string _payload;
        CloudSaveActionSummary _cloudSaveSummary;
        string _fwConfig;

        public WriteParameterSynchronousRemoteProgrammingAction(CloudSaveActionSummary cloudSaveSummary, string fwConfig, SynchronousRemoteProgrammingSessionContext context)
        {
            _cloudSaveSummary = cloudSaveSummary;
            _sessionId = context.SessionID;
            _patientId = context.PatientID;
            _fwConfig = fwConfig;
            _type = "writeParameters";
            _payload = "";
        }

        /// <summary>
        /// The conversion runs here, at commit time on the queue's worker task, not at
        /// construction. Each call contacts the cloud service again and overwrites _payload.
        /// </summary>
        public ISynchronousRemoteProgrammingChange ToRemoteProgrammingChange()
        {
            CloudServiceCallResult localResult;
            var nextGenTransferPackage = CloudService.Instance.ConvertCurrentGenParametersToNextGenFormat(
                _cloudSaveSummary.ProfessionalMemoryFootprints,
                _cloudSaveSummary.CustomMemoryFootprints,
                _cloudSaveSummary.GlobalParameterFootprints,
                _cloudSaveSummary.FittingMdaFootprints,
                _fwConfig,
                out localResult);

            // Any result other than Success yields null. The queue treats null as a stop: this
            // action and all later ones stay in its queue, and the run is marked as errored.
            if (localResult == CloudServiceCallResult.Success)
            {
                var memoryParameterUpdates = ConvertNextGenFootprintsToMemoryParameterUpdates(nextGenTransferPackage);

                // The payload is a JSON array of objects with HearingAidSerialNumber, MemoryIndex
                // and Parameters string fields; a conversion with no entries gives [].
                _payload = JsonConvert.SerializeObject(memoryParameterUpdates.ToArray());
                return new SynchronousRemoteProgrammingChange(_type, _payload, _sessionId, _patientId);
            }
            else
            {
                // No payload available
                return null;
            }
        }

        /// <summary>
        /// Custom memories come first, then professional memories, then global parameters. Within
        /// each group, entries follow the order of the source collections.
        /// </summary>
        private List<SynchronousRemoteProgrammingSingleMemoryParameterUpdate> ConvertNextGenFootprintsToMemoryParameterUpdates(ConvertedNextGenFootprints footprints)
        {
            var updates = new List<SynchronousRemoteProgrammingSingleMemoryParameterUpdate>();
            foreach (var customMemory in footprints.CustomMemories)
            {
                // Custom memories use the key's MemoryIdentifier, while professional memories
                // below use MemoryIndex. Both are formatted with the invariant culture, so the
                // index text does not depend on the locale.
                var update = new SynchronousRemoteProgrammingSingleMemoryParameterUpdate()
                {
                    HearingAidSerialNumber = customMemory.Key.HASerialNumber,
                    MemoryIndex = customMemory.Key.MemoryIdentifier.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Parameters = customMemory.Value
                };
                updates.Add(update);
            }
            foreach (var mem in footprints.ProfessionalMemories)
            {
                var update = new SynchronousRemoteProgrammingSingleMemoryParameterUpdate()
                {
                    HearingAidSerialNumber = mem.Key.HASerialNumber,
                    MemoryIndex = mem.Key.MemoryIndex.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Parameters = mem.Value
                };
                // Only the professional memory updates are logged, at debug level, with their full
                // parameter text.
                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(nameof(WriteParameterSynchronousRemoteProgrammingAction)).Debug(
                    $"Parameters for memory {update.MemoryIndex}: \n{update.Parameters}\n");
                updates.Add(update);
            }
            foreach (var param in footprints.GlobalParameters)
            {
                // Global parameters are keyed by serial number alone and get memory index "-1",
                // which sets them apart from the per-memory updates.
                var update = new SynchronousRemoteProgrammingSingleMemoryParameterUpdate()
                {
                    HearingAidSerialNumber = param.Key,
                    MemoryIndex = "-1",
                    Parameters = param.Value
                };
                updates.Add(update);
            }

            return updates;
        }

        /// <summary>
        /// Used only as the JSON shape; with no attributes to rename them, Newtonsoft writes the
        /// property names as the field names.
        /// </summary>
        private class SynchronousRemoteProgrammingSingleMemoryParameterUpdate
        {
            public string HearingAidSerialNumber { get; set; }
            public string MemoryIndex { get; set; }
            public string Parameters { get; set; }
        }
    }
}
