/*
 * Merges the per-instrument cloud save results for the left and right instruments into a single
 * CloudSaveActionSummary. Each usable instrument is processed by CloudSaveActionForInstrument, and
 * its footprints, memory lists, remote programming state and MDA change flags are folded into one
 * result.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud.Remoting;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud {
    public static class CloudSaveActionSummaryGenerator {
        public static CloudSaveActionSummary GetCloudSaveActionSummary(FittingInstrument leftFI, FittingInstrument rightFI) {
            CloudSaveActionSummary retVal = new CloudSaveActionSummary();

            // Either side may be null or lack an instrument or cloud hearing aid data; such sides
            // are skipped, so with neither usable an empty summary is returned.
            IEnumerable<FittingInstrument> fis = new []{leftFI, rightFI}.Where(x => x?.Instrument != null && x?.CloudInformation?.CloudHearingAidData != null);
            foreach(FittingInstrument fi in fis) {
                var op = new CloudSaveActionForInstrument(fi);
                op.ProcessInstrument();

                foreach(var kvp in op.ProfessionalMemoryFootprints) {
                    // Add throws if both instruments report the same professional memory key,
                    // whereas custom memories below use the indexer and the later instrument
                    // overwrites.
                    retVal.ProfessionalMemoryFootprints.Add(kvp.Key, kvp.Value);
                }
                foreach(var kvp in op.CustomMemoryFootprints) {
                    retVal.CustomMemoryFootprints[kvp.Key] = kvp.Value;
                }
                foreach(var customMemory in op.CustomMemoriesNeedingPendingFootprintsCleared) {
                    retVal.CustomMemoriesNeedingPendingFootprintsCleared.Add(customMemory);
                }

                string encSerialNumber = op.EncodedSerialNumber;
                // These are overwritten on each pass when the new value is not null, so the right
                // instrument's values win unless they are null.
                retVal.RemoteProgrammingRequest = op.RemoteProgrammingRequest ?? retVal.RemoteProgrammingRequest;
                retVal.SynchronousRemoteProgrammingSessionContext = op.SynchronousRemoteProgrammingSessionContext ?? retVal.SynchronousRemoteProgrammingSessionContext;

                if(op.GlobalParameterFootprints.Any()) {
                    // Per-instrument footprints are keyed by the encoded serial number, and
                    // instruments with no footprints get no entry.
                    retVal.GlobalParameterFootprints[encSerialNumber] = op.GlobalParameterFootprints;
                }
                if(op.FittingMdaFootprints.Any()) {
                    retVal.FittingMdaFootprints[encSerialNumber] = op.FittingMdaFootprints;
                }

                // The flags are ORed, so a change on either instrument marks the whole summary.
                retVal.MusicChangesPresentInFittingMda |= op.MusicChangesPresentInFittingMda;

                retVal.InstrumentChangesPresentInFittingMda |= op.InstrumentChangesPresentInFittingMda;
            }

            return retVal;
        }
    }
}
