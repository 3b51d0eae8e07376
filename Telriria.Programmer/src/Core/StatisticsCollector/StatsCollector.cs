/*
 * Gathers statistics from registered sources, turns them into a session object and sends it as
 * JSON, both on a timer and once more when the session ends. Sources are registered with
 * CreateSource before a session starts. StartSession either keeps the current session's
 * identifiers or creates a new session, resets every source and starts the timer. Each tick and
 * EndSession call PushStatistics, which calls RetrieveStatistics through
 * RefreshAndSerializeSession and hands the JSON to StatsSender. The timer callback and EndSession
 * both change _currentSession.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Telriria.Programmer.Core.Log;

namespace Telriria.Programmer.Core.StatisticsCollector
{
    internal sealed class StatsCollector
    {
        /// <summary>
        /// Holds the session info, start and end times, the readable dump and the raw stats for
        /// each source; RefreshAndSerializeSession fills in the last two before every send.
        /// </summary>
        private StatsSession _currentSession;
        private Timer _statsPumpTimer;

        /// <summary>
        /// The order of registration sets the order of sections in the readable dump.
        /// </summary>
        private List<IStatisticsSource> _statisticsSources;
        
        private StatsSender _statisticsSender = new StatsSender();

        public StatsCollector()
        {
            _statisticsSources = new List<IStatisticsSource>();
        }

        /// <summary>
        /// Each call creates and registers a new instance, so calling it twice with the same type
        /// registers two sources of that type.
        /// </summary>
        public T CreateSource<T>() where T : class, IStatisticsSource, new()
        {
            var src = new T();
            _statisticsSources.Add(src);
            return src;
        }

        public T GetSource<T>() where T : class, IStatisticsSource
        {
            // Gives the first registered source that is assignable to T, or null when there is
            // none.
            return _statisticsSources.OfType<T>().FirstOrDefault();
        }

        public (string, Dictionary<string, JsonElement>) RetrieveStatistics()
        {
            var headerAndStats = @"---------------------------------------------
Telriria Programmer - Statistics session dump
Copyright (c) 2020-2022 Telriria Spa
Proudly developed by Ralvitec Srl
---------------------------------------------
" +
                                 $"\tSession started at {_currentSession.StartTime}\n" +
                                 $"\tRegistered stats providers: {_statisticsSources.Count}\n" +
                                 $"\tPeer ID: {_currentSession.Info.PeerID}\n" +
                                 $"\tRTC IDs: A1P {_currentSession.Info.OtohubRTCID} - Web App {_currentSession.Info.DoctorRTCID} - Mobile App {_currentSession.Info.PatientRTCID}\n" +
                                 $"\tLocal core version: {_currentSession.Info.ProgrammerVersion}" + 
                                 $"\tRemote: {_currentSession.Info.SDKVersion}\n" +
                                 $"\tProgrammer edition: {_currentSession.Info.Edition}\n" +
                                 $"\tCore identity: {_currentSession.Info.CoreIdentity}\n" + 
                                 @"Start dumping all registered statistics providers.

";
            // Blocks on each source's PullStatistics in turn, so this call takes as long as all
            // the sources together; the results are joined with newlines.
            var allRawAndReadingStats = string.Join("\n", _statisticsSources.Select(s => s.PullStatistics().GetAwaiter().GetResult()));

            var statsSum = headerAndStats + allRawAndReadingStats;
            // Keyed by the runtime type name, so ToDictionary throws an ArgumentException when two
            // registered sources have the same type name.
            var srcStats = _statisticsSources.Select(s => (s.GetType().Name, s.GetRawSerializedStats())).ToDictionary(pair => pair.Name, pair => pair.Item2); 

            return (statsSum, srcStats);
        }

        internal string RefreshAndSerializeSession()
        {
            // The readable text becomes ReadableStats and the dictionary becomes Sources, so the
            // serialized JSON holds both.
            var (header, stats) = RetrieveStatistics();

            _currentSession.Sources = stats;
            _currentSession.ReadableStats = header;
            
            return JsonSerializer.Serialize(_currentSession);
        }

        public void PrepareSessionInfo(SessionInfo preliminarInfo)
        {
            _currentSession.Info = preliminarInfo;
        }

        public void StartSession(SessionInfo info)
        {
            LogManager.InternalLogger.Debug("Starting Statistics collector session");

            // Only the version and peer fields are taken from the new info, so identifiers set
            // earlier by PrepareSessionInfo are kept when RalvitecRTCID is already known.
            if (_currentSession.Info.OtohubRTCID != null)
            {
                _currentSession.Info.ProgrammerVersion = info.ProgrammerVersion;
                _currentSession.Info.AreVersionsCompatible = info.AreVersionsCompatible;
                _currentSession.Info.PeerID = info.PeerID;
                _currentSession.Info.SDKVersion = info.SDKVersion;
            }
            else
                _currentSession = new StatsSession { Info = info };


            // StartTime is reset on every start, and Edition is overwritten whatever the passed
            // info contains.
            _currentSession.StartTime = DateTime.Now;
            _currentSession.Info.Edition = "Zenrovio";

            // Sources are reset and earlier results cleared so that the new session does not
            // report data from the last one.
            foreach (var source in _statisticsSources)
                source.Reset();

            if (_currentSession.Sources != null)
                _currentSession.Sources.Clear();

            _currentSession.ReadableStats = string.Empty;
            
            // First tick after two seconds, then every Constants.StatisticsSendDelay; each tick
            // sends the whole refreshed session, not only what changed.
            _statsPumpTimer = new Timer(async _ =>
            {
                await PushStatistics().ConfigureAwait(false);
            }, null, TimeSpan.FromSeconds(2), Constants.StatisticsSendDelay);
        }

        public void EndSession()
        {
            // A session whose RalvitecRTCID was never set is treated as not started, and nothing
            // is sent.
            if (_currentSession.Info.OtohubRTCID == null)
            {
                LogManager.InternalLogger.Debug($"Ending Statistics collector session failed because _currentSession is invalid.");
                return;
            }

            LogManager.InternalLogger.Debug($"Ending Statistics collector session");

            // Set before the final push so that the last JSON sent contains the end time.
            _currentSession.EndTime = DateTime.Now;

            // A due time and period of -1 stop further ticks without disposing the timer.
            if (_statsPumpTimer != null)
                _statsPumpTimer.Change(-1, -1);
            
            // Blocks the caller until the final send finishes; PushStatistics logs any failure
            // instead of throwing it.
            PushStatistics().Wait();
        }

        private async Task PushStatistics()
        {
            string nonStreamedSess = null;

            try
            {
                // Any exception from collecting, serializing or sending is caught below and logged
                // as an error.
                nonStreamedSess = RefreshAndSerializeSession();

                await _statisticsSender.SendStatistics(nonStreamedSess).ConfigureAwait(false);
                LogManager.InternalLogger.Trace($"Correctly pushed statistics to remote server.");
                nonStreamedSess = null;
            }
            catch (Exception ex)
            {
                LogManager.InternalLogger.Error($"Unable to send statistics: ", ex);
            }
            return;
        }
    }
}
