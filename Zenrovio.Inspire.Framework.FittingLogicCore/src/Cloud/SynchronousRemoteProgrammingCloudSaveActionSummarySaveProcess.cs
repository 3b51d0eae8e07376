/*
 * Save process for a live remote programming session. Nothing is pre-processed, and CommitSave
 * only queues a write-parameters action on the session context, reporting NotAttempted because no
 * direct service call is made. On success each valid instrument's baselines are refreshed:
 * instrument and MDA serializations, a fresh snapshot of the loaded custom memory, and edited
 * snapshots for the other custom memories.
 */
using System.Linq;

using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Inspire.Cloud.Remoting;

#nullable enable

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud
{
    public class SynchronousRemoteProgrammingCloudSaveActionSummarySaveProcess : CloudSaveActionSummarySaveProcessBase
    {
        public SynchronousRemoteProgrammingCloudSaveActionSummarySaveProcess(FittingInstrument leftFI, FittingInstrument rightFI, CloudSaveActionSummary summary)
            : base(leftFI, rightFI, summary)
        {
        }

        public override CloudServiceCallResult PreProcessSave()
        {
            // Do nothing.
            return CloudServiceCallResult.NotAttempted;
        }

        public override CloudServiceCallResult CommitSave()
        {
            // First() throws if there are no valid instruments, and only the first instrument's
            // session context receives the action.
            FittingInstrument instrument = this.ValidFittingInstruments.First();
            SynchronousRemoteProgrammingSessionContext context = instrument.CloudInformation.SynchronousRemoteProgrammingContext;
            context.ActionQueue.AddWriteParametersAction(this.Summary, this.LeftFittingInstrument, this.RightFittingInstrument);
            return CloudServiceCallResult.NotAttempted;
        }

        public override void OnSaveSucceeded()
        {
            foreach (FittingInstrument fittingInstrument in this.ValidFittingInstruments)
            {
                FittingInstrumentCloudInformation info = fittingInstrument.CloudInformation;
                HIAInstrument instrument = fittingInstrument.Instrument as HIAInstrument;

                // Read before the baselines are rebuilt, and used both as the key for the fresh
                // snapshot and to exclude the loaded memory from the copy below.
                int currentCustomMemoryIdentifier = info.CurrentlyLoadedCustomMemoryIdentifier;

                CloudFittingFunctions.PopulateCloudFittingBaselineInstrumentSerialization(instrument, info);
                CloudFittingFunctions.PopulateCloudFittingBaselineMdaSerialization(instrument, info);

                if (info.IsCustomMemoryLoaded)
                {
                    CustomMemorySnapshot customMemorySnapshot = CloudFittingFunctions.CreateCustomMemorySnapshot(instrument);
                    info.CustomMemoryBaselineSnapshots[currentCustomMemoryIdentifier] = customMemorySnapshot;
                }

                // With memory 2 loaded and edits for 1 and 2, baseline 2 gets the fresh snapshot,
                // baseline 1 gets the edited copy, and the edit for 2 is ignored.
                foreach (var kvp in info.CustomMemoryEditedSnapshots.Where(x => x.Key != currentCustomMemoryIdentifier))
                {
                    // if the edited memory is not the current memory, replace the original snapshot with the copy
                    info.CustomMemoryBaselineSnapshots[kvp.Key] = kvp.Value;
                }
            }
        }
    }
}
