using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Cloud;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Cloud.Remoting;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud {
    /// <summary>
    /// Class for generating changesets/metadata needed for cloud memory/device saving/syncing/remote programming/
    /// </summary>
    public class CloudSaveActionSummary
    {
        /// <summary>
        /// True when any memory-level or instrument-level action is pending.
        /// </summary>
        public bool AnyActionsExist
        {
            get
            {
                return AnyPreviewableMemoryActionsExist || AnyInstrumentActionsExist;
            }
        }

        /// <summary>
        /// A change in any custom memory, or any fitting MDA edit outside the professional
        /// music-adaptation list, counts as a custom memory action.
        /// </summary>
        public bool AnyCustomMemoryActionsExist 
        {
            get
            {
                return CustomMemoryFootprints.Any()
                       || FittingMdaFootprints.Values.Any(x => x.Any(y=>!IsProfessionalMemoryMdaEdit(y.Item1)));
            }
        }

        /// <summary>
        /// Memory5 is deliberately not listed, so an edit to it counts as a custom memory edit.
        /// </summary>
        private bool IsProfessionalMemoryMdaEdit(string mdaName)
        {
            string[] professionalMemoryMdas = new string[] { "MusicAdaptationLevelMemory0", "MusicAdaptationLevelMemory1", "MusicAdaptationLevelMemory2", "MusicAdaptationLevelMemory3", "MusicAdaptationLevelMemory4", "MusicAdaptationLevelMemory6" };

            return professionalMemoryMdas.Contains(mdaName);
        }

        public bool AnyPreviewableMemoryActionsExist
        {
            get
            {
                return CustomMemoryFootprints.Any()
                       || ProfessionalMemoryFootprints.Any()
                       || CustomMemoriesNeedingPendingFootprintsCleared.Any()
                       || MusicChangesPresentInFittingMda;
            }
        }
        /// <summary>
        /// A serial-number entry with an empty list does not count as an action.
        /// </summary>
        public bool AnyInstrumentActionsExist
        {
            get
            {
                return GlobalParameterFootprints.Any(x=>x.Value.Any())
                       || InstrumentChangesPresentInFittingMda;
            }
        }

        /*\
         *  Responses
        \*/
        public string MessageToPatient;

        /*\
         *  Footprinting/Memory specific (Current Gen -> Next Gen)
        \*/
        public Dictionary<ICloudProfessionalMemory, CloudParameterFootprint> ProfessionalMemoryFootprints;
        /// <summary>
        /// Keys from the left and right instruments share this dictionary, so a memory reported by
        /// both sides makes the generator's Add throw.
        /// </summary>
        public Dictionary<ICloudCustomMemory, CloudParameterFootprint> CustomMemoryFootprints;
        public List<ICloudCustomMemory> CustomMemoriesNeedingPendingFootprintsCleared;
        // available when doing a remote programming session.
        // If present, we are continuing on from our last fitting session, so we should send a request to the cloud telling it this is completed 
        // If null, we just complete any outstanding requests for any old fitting sessions.
        public SynchronousRemoteProgrammingSessionContext SynchronousRemoteProgrammingSessionContext;

        // available when completing a remote programming request
        public ICloudRemoteProgrammingRequest RemoteProgrammingRequest;

        /*\
         *  Footprinting/Instrument specific
        \*/
        public Dictionary<string /* serial number */, List<Tuple<string /*homogenized param string*/, CloudParameterFootprint>>> GlobalParameterFootprints;
        /// <summary>
        /// Keyed by encoded serial number, one entry per instrument that has fitting MDA changes.
        /// </summary>
        public Dictionary<string /* serial number */, List<Tuple<string /*mda element name*/, string/*digital param serialization*/>>> FittingMdaFootprints;

        public bool MusicChangesPresentInFittingMda;
        public bool InstrumentChangesPresentInFittingMda;

		/// <summary>
		/// Every collection starts empty, never null, so the Any checks above need no null guards.
		/// </summary>
		public CloudSaveActionSummary() {
            ProfessionalMemoryFootprints = new Dictionary<ICloudProfessionalMemory, CloudParameterFootprint>();
            CustomMemoryFootprints = new Dictionary<ICloudCustomMemory, CloudParameterFootprint>();
            CustomMemoriesNeedingPendingFootprintsCleared = new List<ICloudCustomMemory>();

            GlobalParameterFootprints = new Dictionary<string, List<Tuple<string, CloudParameterFootprint>>>();
            FittingMdaFootprints = new Dictionary<string, List<Tuple<string, string>>>();
		}

        /// <summary>
        /// Picks the save process by priority: a remote programming request first, then a
        /// synchronous session, and a live fitting only when neither is set.
        /// </summary>
        public ICloudSaveActionSummarySaveProcess ToCloudSaveActionSummarySaveProcess(
            FittingInstrument leftFI, 
            FittingInstrument rightFI
            ) {
            if (this.RemoteProgrammingRequest != null) {
                return new RequestBasedCloudSaveActionSummarySaveProcess(leftFI, rightFI, this);
            }
            if (this.SynchronousRemoteProgrammingSessionContext != null) {
                return new SynchronousRemoteProgrammingCloudSaveActionSummarySaveProcess(leftFI, rightFI, this);
            }
            return new LiveFittingCloudSaveActionSummarySaveProcess(leftFI, rightFI, this);
        }
	}
}
