/*
 * Commits a live fitting save by sending only the converted custom memory footprints, together
 * with the patient ID, to the cloud service.
 */
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud.Remoting;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud {
    public class LiveFittingCloudSaveActionSummarySaveProcess : CloudSaveActionSummarySaveProcessBase {
        public LiveFittingCloudSaveActionSummarySaveProcess(FittingInstrument leftFI, FittingInstrument rightFI, CloudSaveActionSummary summary) : base(
            leftFI, rightFI, summary) {
        }

        public override CloudServiceCallResult CommitSave() {
            // Takes the cloud data from the left instrument if it has one, otherwise from the
            // right.
            ICloudHearingAidData ci= LeftFittingInstrument.Instrument !=null ? LeftFittingInstrument.CloudInformation.CloudHearingAidData : RightFittingInstrument.CloudInformation.CloudHearingAidData;
            // Relies on ConvertedFootprints having been set by PreProcessSave.
            var result = Zenrovio.Inspire.Cloud.CloudService.Instance.ProcessCustomMemoryUpdatesForLiveFitting(ci.PatientID, ConvertedFootprints.CustomMemories);
            return result;
        }
    }
}
