/*
 * Answers a remote programming request taken from the save summary. CommitSave stamps the reply
 * time, pads the footprints with empty entries, and sends the footprints, the patient message and
 * the request through CloudService.Instance. On failure the reply time goes back to 0. On success
 * the request is marked completed, its MemoriesUpdated is rebuilt from the non-empty footprints,
 * each footprint is copied onto its memory as pending text, and the patient message is stored on
 * each valid instrument's cloud information.
 */
using System.Collections.Generic;
using System.Linq;

using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Cloud.Remoting;

#nullable enable

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud
{
    public class RequestBasedCloudSaveActionSummarySaveProcess : CloudSaveActionSummarySaveProcessBase
    {
        public RequestBasedCloudSaveActionSummarySaveProcess(FittingInstrument leftFI, FittingInstrument rightFI, CloudSaveActionSummary summary)
        : base(leftFI, rightFI, summary)
        {
            Request = summary.RemoteProgrammingRequest;
        }

        /// <summary>
        /// This is the request object the summary held at construction, and all status and
        /// timestamp updates are written onto it.
        /// </summary>
        private ICloudRemoteProgrammingRequest Request { get; }

        public override CloudServiceCallResult CommitSave() 
        {
            // Set before the service call so the request being sent carries the reply time
            // (current Unix seconds), which OnSaveFailed resets to 0.
            Request.DateRepliedUnixTimestamp = System.DateTimeOffset.Now.ToUnixTimeSeconds();
            // Must run before the call so that instruments with no global entry, and memories to
            // be cleared, are sent as empty strings.
            PrepareFootprintsForRequestUpdate();
            CloudServiceCallResult result = CloudService.Instance.ProcessUpdateForRemoteProgrammingRequest(this.ConvertedFootprints, this.Summary.MessageToPatient, this.Request);
            return result;
        }

        public override void OnSaveFailed()
        {
            Request.DateRepliedUnixTimestamp = 0L;
        }

        public override void OnSaveSucceeded()
        {
            Request.Status = RemoteProgrammingRequestStatus.Completed;

            // We're basically rewriting the entry for the updated parameters
            // in the request every time.  Not a big deal.
            Request.MemoriesUpdated = new Dictionary<string, MemoryUpdatedDetails>();
            // The empty strings added during preparation don't count. If the left side has data
            // and the right is padded with "", the status is Completed; if both are "", it is
            // NotSent.
            Request.GlobalParametersUpdatedStatus = this.ConvertedFootprints.GlobalParameters.Any(x => !string.IsNullOrEmpty(x.Value)) ? 
                    RemoteProgrammingRequestGlobalUpdateStatus.Completed : RemoteProgrammingRequestGlobalUpdateStatus.NotSent;

            // Memories with empty footprints, including those forced empty for clearing, get no
            // MemoriesUpdated entry and keep their pending text unchanged here.
            foreach (KeyValuePair<ICloudCustomMemory, string> pair in this.ConvertedFootprints.CustomMemories.Where(x => !string.IsNullOrEmpty(x.Value)))
            {
                // Identifier 3 gives the key "~3".
                string key = $"~{pair.Key.MemoryIdentifier}";
                var mud = new MemoryUpdatedDetails
                {
                    Status = RemoteProgrammingRequestMemoryUpdateStatus.Completed,
                    Index = pair.Key.MemoryIdentifier,
                    Name = pair.Key.Name
                };
                Request.MemoriesUpdated[key] = mud;

                pair.Key.PendingFootprintParametersInNextGenFormat = pair.Value;
            }

            foreach (KeyValuePair<ICloudProfessionalMemory, string> pair in this.ConvertedFootprints.ProfessionalMemories.Where(x => !string.IsNullOrEmpty(x.Value) ))
            {
                // Uses the same "~" scheme as custom memories, so a professional memory with the
                // same number overwrites that custom entry, because this loop runs second.
                string key = $"~{pair.Key.MemoryIndex}";
                var mud = new MemoryUpdatedDetails
                {
                    Status = RemoteProgrammingRequestMemoryUpdateStatus.Completed,
                    Index = pair.Key.MemoryIndex,
                    Name = pair.Key.Name
                };
                Request.MemoriesUpdated[key] = mud;

                pair.Key.PendingFootprintParametersInNextGenFormat = pair.Value;
            }

            // Instruments without cloud information are skipped and get no message.
            foreach (var fi in this.ValidFittingInstruments)
            {
                // these will be pulled on the next download from the fitting software
                if (fi.CloudInformation != null)
                {
                    fi.CloudInformation.CustomCloudSaveMessageToPatient = this.Summary.MessageToPatient;
                }
            }
        }

        private void PrepareFootprintsForRequestUpdate()
        {
            // Only sides with a loaded Instrument get a global entry; the left and right fitting
            // instruments themselves must be non-null.
            IEnumerable<FittingInstrument> fis = new[] { this.LeftFittingInstrument, this.RightFittingInstrument }.Where(x => x.Instrument != null);

            foreach (var fi in fis)
            {
                string encodedSerial = CloudFittingFunctions.EncodeHearingAidSerialNumber(fi.SerialNumber);
                // Global keys are encoded serial numbers, so an existing entry is kept and a
                // missing one is added as an empty string.
                if (!this.ConvertedFootprints.GlobalParameters.Any(x => x.Key == encodedSerial))
                {
                    this.ConvertedFootprints.GlobalParameters[encodedSerial] = string.Empty;
                }
            }

            // Each listed memory's footprint is forced to empty, overwriting any value that was
            // converted for it.
            foreach (var key in this.Summary.CustomMemoriesNeedingPendingFootprintsCleared)
            {
                this.ConvertedFootprints.CustomMemories[key] = string.Empty;
            }
        }
    }
}
