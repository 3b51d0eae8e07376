/*
 * Holds WebRTC session statistics parsed from JSON and turns them into readable text.
 * RtcStatisticsSource receives a serialized snapshot through AddStatistics and keeps both the
 * parsed SessionStatistics and the original string. Both are replaced only when parsing succeeds.
 * PullStatistics raises OnPollStatistics so a subscriber can push a fresh snapshot, then joins the
 * nominated ICE pair dump and the data channel dump. GetRawSerializedStats re-parses the stored
 * string into a JsonElement, falling back to an empty object before any snapshot and after Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Utilities;

namespace Telriria.Programmer.Core.StatisticsCollector
{
    #region Stats Model
    /// <summary>
    /// One data channel's counters at a point in time, filled by JSON deserialization with
    /// camel-case, case-insensitive names; DumpDatachannelStatistics prints one block per instance.
    /// </summary>
    internal sealed class DataChannelStats
    {
        public DateTime Timestamp { get; set; }

        public string State { get; set; }
        public int MessagesSent { get; set; }

        public int MessagesReceived { get; set; }

        public int BytesSent { get; set; }

        public int BytesReceived { get; set; }
    }

    /// <summary>
    /// One ICE candidate pair. Only pairs with both Nominated and Writable set are printed, and
    /// their LocalCandidateId and RemoteCandidateId are matched against the Id of entries in the
    /// local and remote candidate lists.
    /// </summary>
    internal sealed class ICECandidatePairStats
    {
        public DateTime Timestamp { get; set; }

        public string Id { get; set; }

        public string State { get; set; }

        public bool Nominated { get; set; }

        public bool Writable { get; set; }

        public double AvailableOutgoingBitrate { get; set; }

        public double AvailableIncomingBitrate { get; set; }

        /// <summary>
        /// Local ICE candidate ID
        /// </summary>
        public string LocalCandidateId { get; set; }

        /// <summary>
        /// Remote ICE candidate ID
        /// </summary>
        public string RemoteCandidateId { get; set; }

        public int MessagesSent { get; set; }

        public int MessagesReceived { get; set; }

        public int RequestsSent { get; set; }

        public int RequestsReceived { get; set; }

        public int ResponsesSent { get; set; }

        public int ResponsesReceived { get; set; }
    }

    /// <summary>
    /// Address details for one candidate, looked up by Id from the candidate IDs of the active
    /// pair.
    /// </summary>
    internal sealed class ICECandidateStats
    {
        public string Id { get; set; }

        public string NetworkType { get; set; }

        public string Ip { get; set; }

        public int Port { get; set; }

        public string Protocol { get; set; }

        public string CandidateType { get; set; }
    }

    /// <summary>
    /// Root of one statistics snapshot; a list missing from the JSON stays null after
    /// deserialization.
    /// </summary>
    internal sealed class SessionStatistics
    {
        public List<DataChannelStats> DataChannelStats { get; set; }

        public List<ICECandidatePairStats> IceCandidatePairStats { get; set; }

        public List<ICECandidateStats> LocalIceCandidatesStats { get; set; }

        public List<ICECandidateStats> RemoteIceCandidatesStats { get; set; }

        public string DumpDatachannelStatistics()
        {
            StringBuilder retstr = new StringBuilder();

            // A null or empty list yields an empty string, so the joined dump in PullStatistics
            // just has an empty section there.
            if (DataChannelStats == null || DataChannelStats.Count == 0) return retstr.ToString();

            foreach (DataChannelStats stat in DataChannelStats)
            {
                // Each channel appends its own block, so two channels give two consecutive 'Data
                // channel statistics' sections.
                retstr.Append("Data channel statistics\n"
                              + $"\tTimestamp: {stat.Timestamp}\n"
                              + "\tState:\t" + stat.State + "\n"
                              + $"\tTotal bytes:\t{stat.BytesSent} Sent\t{stat.BytesReceived} Received\n"
                              + $"\tTotal messages:\t{stat.MessagesSent} Sent\t{stat.MessagesReceived} Received\n");
            }

            return retstr.ToString();
        }

        public string DumpActiveIcePair()
        {
            if (IceCandidatePairStats == null) return string.Empty;

            // The active pair must be both nominated and writable; a pair failing either test is
            // ignored.
            List<ICECandidatePairStats> pairs = IceCandidatePairStats.Where(p => p.Nominated && p.Writable).ToList();
            if (pairs.Count == 0) return string.Empty;

            // With several qualifying pairs a console warning is written and the first in list
            // order is used.
            if (pairs.Count > 1) Console.WriteLine("More than 1 nominated ICE Pair!");
            ICECandidatePairStats pair = pairs.First();


            string localCandidateId = pair.LocalCandidateId;
            string remoteCandidateId = pair.RemoteCandidateId;

            // FirstOrDefault gives null when no candidate has the pair's Id, and a missing
            // candidate on either side drops the whole section.
            ICECandidateStats localCand = LocalIceCandidatesStats.FirstOrDefault(c => c.Id == localCandidateId);
            ICECandidateStats remoteCand = RemoteIceCandidatesStats.FirstOrDefault(c => c.Id == remoteCandidateId);

            if (localCand == null || remoteCand == null) return string.Empty;

            // Bitrates are printed unchanged with a b/s label, incoming before outgoing; requests
            // and responses list received before sent.
            string retstr = "Nominated ICE Pair statistics\n"
                            + "\tState:" + pair.State + "\n"
                            + $"\tBitrate:\t {pair.AvailableIncomingBitrate} b/s Incoming\t{pair.AvailableOutgoingBitrate} b/s Outgoing\n"
                            + "\tLocal Candidate ID: " + pair.LocalCandidateId + "\n"
                            + "\tRemote Candidate ID: " + pair.RemoteCandidateId + "\n"
                            + $"\tRequests:\t{pair.RequestsReceived} Received\t{pair.RequestsSent} Sent\n"
                            + $"\tResponses:\t{pair.ResponsesReceived} Received\t{pair.ResponsesSent} Sent\n"
                            + "Local candidate:\n"
                            + $"\tNetwork type: {localCand.NetworkType}\t{localCand.Ip}:{localCand.Port} ({localCand.Protocol}) {localCand.CandidateType}\n"
                            + "Remote candidate:\n"
                            + $"\tNetwork type: {remoteCand.NetworkType}\t{remoteCand.Ip}:{remoteCand.Port} ({remoteCand.Protocol}) {remoteCand.CandidateType}\n";

            return retstr;
        }
    }
    #endregion

    #region Rtc Statistics collector
    internal sealed class RtcStatisticsSource : IStatisticsSource
    {
        public event EventHandler OnPollStatistics;

        /// <summary>
        /// Latest successfully parsed snapshot; null until the first AddStatistics and again after
        /// Reset.
        /// </summary>
        SessionStatistics _currentStats = null;
        /// <summary>
        /// Exact JSON text that produced _currentStats, kept so GetRawSerializedStats can return it
        /// without re-serializing the model.
        /// </summary>
        string _currentSerializedStats = null;


        public void Reset()
        {
            _currentStats = null;
            _currentSerializedStats = null;
        }

        private T DeserializeStats<T>(string json)
        {
            // A new options instance is built on every call; names match in camel case or any
            // casing, and MicrosecondEpochConverter is registered for the values it handles.
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions()
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                PropertyNameCaseInsensitive = true,
                Converters = { new MicrosecondEpochConverter() }

            });
        }

        public void AddStatistics(string serializedStatistics)
        {
            try
            {
                // Parsing happens before any assignment, so invalid JSON leaves the previous
                // snapshot and string untouched and is only logged as a warning.
                SessionStatistics newStats = DeserializeStats<SessionStatistics>(serializedStatistics);

                _currentStats = newStats;
                _currentSerializedStats = serializedStatistics;
            }
            catch (Exception ex)
            {
                LogManager.InternalLogger.Warn("Failed to parse RTC Manager statistics:", ex);
            }
        }

        /// <summary>
        /// Return a pretty stats dump. 
        /// </summary>
        public async Task<string> PullStatistics()
        {
            try
            {
                // Raising OnPollStatistics lets a subscriber push a new snapshot through
                // AddStatistics before the dump is built; with no subscriber the current snapshot
                // is used.
                OnPollStatistics?.Invoke(this, null);

                await TaskExtensions.WaitWhile(() => _currentStats != null, 100, 1000)
                    .ConfigureAwait(false);

                // The ICE pair section comes first and the data channel section second. If
                // _currentStats is null here, the resulting exception is caught below and an empty
                // string is returned.
                string retstr = String.Join("\n", new string[]
                {
                    _currentStats.DumpActiveIcePair(),
                    _currentStats.DumpDatachannelStatistics()
                });

                return retstr;
            }
            catch (Exception ex) 
            {
                LogManager.InternalLogger.Warn("Failed to retrieve RTC Manager statistics:", ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Text form of the same JsonElement, so it is '{}' when nothing has been stored.
        /// </summary>
        public string GetSerializedStats() => GetRawSerializedStats().ToString();

        public JsonElement GetRawSerializedStats()
        {
            if (_currentSerializedStats == null) 
                return DeserializeStats<JsonElement>("{}"); // Return empty JsonElement object

            // We re-deserialize the stat to remove the formatting
            return DeserializeStats<JsonElement>(_currentSerializedStats);
        }
    }
    #endregion

}
