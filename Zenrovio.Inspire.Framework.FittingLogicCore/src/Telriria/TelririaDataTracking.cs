using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Telriria
{
    /// <summary>
    /// Data tracking of Telriria fitting sessions: the environment the data goes to, the adjustment
    /// names left out of the snapshots, and the snapshot of a fitting session, which is handed to
    /// the program's data tracking (<see cref="TrackData"/>) as one feature entry.
    /// </summary>
    internal static class TelririaDataTracking
    {
        private const string FittingSessionFeature = "Telriria Fitting Session";

        /// <summary>
        /// The environment the tracked data goes to; None until one is chosen.
        /// </summary>
        internal static TelririaDataTrackingEnvironment TelririaDataTrackingEnvironment { get; set; } = TelririaDataTrackingEnvironment.None;

        /// <summary>
        /// Parts of adjustment names whose adjustments are not tracked.
        /// </summary>
        internal static readonly List<string> BlacklistedAdjustments = new List<string>();

        internal static void TrackTelririaFittingSession(SortedDictionary<string, object> instrumentAdjustments, SortedDictionary<string, object> memoryAdjustments,
            string serialNumber, Side side, bool startFitting, string noahSessionGuid, Guid dataTrackingFittingGuid)
        {
            var data = new Dictionary<string, string>
            {
                { "Environment", TelririaDataTrackingEnvironment.ToString() },
                { "FittingGuid", dataTrackingFittingGuid.ToString() },
                { "NoahSessionGuid", noahSessionGuid ?? string.Empty },
                { "SerialNumber", serialNumber ?? string.Empty },
                { "Side", side.ToString() },
                { "Event", startFitting ? "Start" : "End" },
                { "InstrumentAdjustments", JsonConvert.SerializeObject(instrumentAdjustments) },
                { "MemoryAdjustments", JsonConvert.SerializeObject(memoryAdjustments) }
            };
            TrackData.TrackGenericDictionary(FittingSessionFeature, data);
        }
    }
}
