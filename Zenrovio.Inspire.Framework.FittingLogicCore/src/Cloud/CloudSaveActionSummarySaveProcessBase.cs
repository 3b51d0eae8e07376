/*
 * Shared base for the strategies that commit a CloudSaveActionSummary for a left and right fitting
 * instrument. PreProcessSave checks the cloud login and converts the summary's current-generation
 * footprints into ConvertedFootprints. Subclasses read that in CommitSave, so PreProcessSave must
 * run first.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Cloud;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Cloud.Remoting;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud {
    /// <summary>
    /// Base class to support committing cloud save operations based on the CloudSaveActionSummary class. 
    /// </summary>
    public abstract class CloudSaveActionSummarySaveProcessBase : ICloudSaveActionSummarySaveProcess {
        public CloudSaveActionSummarySaveProcessBase(FittingInstrument leftFI, FittingInstrument rightFI, CloudSaveActionSummary summary) {
            LeftFittingInstrument = leftFI;
            RightFittingInstrument = rightFI;
            Summary = summary;
        }

        /// <summary>
        /// Both fitting instrument objects must be non-null, because the filter dereferences each
        /// one and only drops those without an Instrument.
        /// </summary>
        protected IEnumerable<FittingInstrument> ValidFittingInstruments => new[] {LeftFittingInstrument, RightFittingInstrument}.Where(x => x.Instrument != null);

        protected CloudSaveActionSummary Summary { get; }
        protected FittingInstrument LeftFittingInstrument { get; }
        protected FittingInstrument RightFittingInstrument { get; }

        protected Zenrovio.Hia.Cloud.Data.ConvertedNextGenFootprints ConvertedFootprints { get; private set; }

        public abstract CloudServiceCallResult CommitSave();
        public virtual void OnSaveFailed(){}
        public virtual void OnSaveSucceeded(){}

        /// <summary>
        /// When not logged in, this returns before converting, and ConvertedFootprints stays null.
        /// </summary>
        public virtual CloudServiceCallResult PreProcessSave() {
            if(!CloudService.Instance.IsLoggedIn) {
                return CloudServiceCallResult.NotLoggedIn;
            }

            // Uses the right instrument's firmware config when it has an instrument, otherwise the
            // left's.
            var fc = RightFittingInstrument.Instrument?.Definition.FirmwareConfig.FirmwareConfig ?? LeftFittingInstrument.Instrument.Definition.FirmwareConfig.FirmwareConfig;
            CloudServiceCallResult result;
            // The conversion reports its status through the out parameter, which is returned as
            // this step's result.
            ConvertedFootprints = CloudService.Instance.ConvertCurrentGenParametersToNextGenFormat(Summary.ProfessionalMemoryFootprints, Summary.CustomMemoryFootprints, Summary.GlobalParameterFootprints, Summary.FittingMdaFootprints, fc.ToShortString(), out result);
            return result;
        }
    }
}
