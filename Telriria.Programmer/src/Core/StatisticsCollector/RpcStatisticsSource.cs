/*
 * Counts RPC traffic in both directions and pairs each request with its response by request Id.
 * Outgoing requests are recorded in SentRPCStatistics and completed by CollectReceivedRPCResponse.
 * Incoming requests go into ReceivedRPCStatistics and are completed by CollectSentRPCResponse, so
 * in each direction the request call must come first. Plain counters are bumped by the Increase
 * methods. PullStatistics renders everything as text, while GetSerializedStats and
 * GetRawSerializedStats expose the public counters and derived counts as JSON; Reset zeroes the
 * counters and empties both maps.
 */
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Core.RPC.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Telriria.Programmer.Core.StatisticsCollector
{

    internal sealed class RpcStatisticsSource : IStatisticsSource
    {

        /// <summary>
        /// JsonInclude lets System.Text.Json use the private setter as well; only this class
        /// changes the counters.
        /// </summary>
        [JsonInclude]
        public ulong BytesReceived { get; private set; }

        [JsonInclude]
        public ulong BytesSent { get; private set; }


        [JsonInclude]
        public ulong RequestsSent { get; private set; }

        [JsonInclude]
        public ulong RequestsReceived { get; private set; }


        [JsonInclude]
        public ulong ResponsesSent { get; private set; }

        [JsonInclude]
        public ulong ResponsesReceived { get; private set; }


        [JsonInclude]
        public ulong FailedRPCs { get; private set; }

        [JsonInclude]
        public ulong TimedOutRPCs { get; private set; }

        [JsonInclude]
        public ulong DiscardedResponses { get; private set; }

        [JsonInclude]
        public ulong DiscardedRequests { get; private set; }



        /// <summary>
        /// Outgoing requests keyed by RPC Id, also used as their own lock object; as private fields
        /// the maps are absent from the JSON output.
        /// </summary>
        private Dictionary<int, RpcStatistic> SentRPCStatistics;

        /// <summary>
        /// Incoming requests keyed by RPC Id, locked on itself the same way as SentRPCStatistics.
        /// </summary>
        private Dictionary<int, RpcStatistic> ReceivedRPCStatistics;


        public void IncreaseReceivedBytes(int bytes) => BytesReceived += (ulong)bytes;

        public void IncreaseSentBytes(int bytes) => BytesSent += (ulong)bytes;


        public void IncreaseFailedRPC() => FailedRPCs++;

        public void IncreaseTimedoutsRPC() => TimedOutRPCs++;


        public void IncreaseDiscardedRequests() => DiscardedRequests++;

        public void IncreaseDiscardedResponses() => DiscardedResponses++;

        public void IncreaseReceivedRequests() => RequestsReceived++;

        public void IncreaseSentResponses() => ResponsesSent++;


        public void CollectSentRPCRequest(RemoteProcedureCall request, int dataLen)
        {
            try
            {
                // Dictionary.Add throws on a repeated Id. That is logged and the first entry kept,
                // yet the finally block still counts the bytes and the request.
                lock (SentRPCStatistics) SentRPCStatistics.Add(request.Id, new RpcStatistic {
                    Name = request.Name,
                    RequestBytes = dataLen,
                    RequestSentTimestamp = request.Created.ToDateTime()
                });
            }
            catch (Exception ex)
            {
                LogManager.InternalLogger.Error("Unhandled exception saving RPCStatistics", ex);
            }
            finally
            {
                IncreaseSentBytes(dataLen);
                RequestsSent++;

            }
        }

        public void CollectReceivedRPCResponse(RemoteProcedureCall response, int dataLen)
        {
            lock(SentRPCStatistics)
            {
                // A response whose Id has no recorded request returns here, so neither its bytes
                // nor ResponsesReceived are counted.
                if (!SentRPCStatistics.TryGetValue(response.Id, out RpcStatistic stat )) return;

                stat.ResponseBytes = dataLen;
                stat.ResponseReceivedTimestamp = response.Created.ToDateTime();
                // IsSuccess is true only for StatusCode 0.
                stat.IsSuccess = response.StatusCode == 0;

                // RpcStatistic is a struct, so stat is a copy and must be written back for the
                // changes to stick.
                SentRPCStatistics[response.Id] = stat;
            }

            IncreaseReceivedBytes(dataLen);
            ResponsesReceived++;
        }


        public void CollectReceivedRPCRequest(RemoteProcedureCall request, int dataLen)
        {
            try
            {
                // Same duplicate-Id rule as outgoing requests: a repeated Id is logged, but bytes
                // and RequestsReceived are still counted in the finally block.
                lock (ReceivedRPCStatistics) ReceivedRPCStatistics.Add(request.Id, new RpcStatistic
                {
                    Name = request.Name,
                    RequestBytes = dataLen,
                    RequestSentTimestamp = request.Created.ToDateTime()
                });
            }
            catch (Exception ex)
            {
                LogManager.InternalLogger.Error("Unhandled exception saving RPCStatistics", ex);
            }
            finally
            {
                IncreaseReceivedBytes(dataLen);
                RequestsReceived++;
            }
        }

        public void CollectSentRPCResponse(RemoteProcedureCall response, int dataLen)
        {
            lock (ReceivedRPCStatistics)
            {
                // An outgoing response with no recorded incoming request returns here without
                // counting bytes or ResponsesSent.
                if (!ReceivedRPCStatistics.TryGetValue(response.Id, out RpcStatistic stat)) return;

                stat.ResponseBytes = dataLen;
                stat.ResponseReceivedTimestamp = response.Created.ToDateTime();
                stat.IsSuccess = response.StatusCode == 0;

                ReceivedRPCStatistics[response.Id] = stat;
            }

            IncreaseSentBytes(dataLen);
            ResponsesSent++;
        }


        /// <summary>
        /// 'Successful' means IsValid, which requires both timestamps to differ from
        /// DateTime.MinValue; IsSuccess is not consulted. A request still waiting for its response
        /// counts as failed.
        /// </summary>
        public int SuccessfulSentRPCs
        {
            get => SentRPCStatistics.Where(r => r.Value.IsValid()).Count();
        }

        public int SuccessfulReceivedRPCs
        {
            get => ReceivedRPCStatistics.Where(r => r.Value.IsValid()).Count();
        }

        public int FailedSentRPCs
        {
            get => SentRPCStatistics.Where(r => !r.Value.IsValid()).Count();
        }

        public int FailedReceivedRPCs
        {
            get => ReceivedRPCStatistics.Where(r => !r.Value.IsValid()).Count();
        }

        /// <summary>
        /// The dictionaries are created before Reset because Reset calls Clear on them.
        /// </summary>
        public RpcStatisticsSource()
        {
            SentRPCStatistics = new Dictionary<int, RpcStatistic>();
            ReceivedRPCStatistics = new Dictionary<int, RpcStatistic>();
            Reset();
        }

        public void Reset()
        {
            BytesReceived = 0;
            BytesSent = 0;
            RequestsSent = 0;
            RequestsReceived = 0;
            ResponsesSent = 0;
            ResponsesReceived = 0;
            TimedOutRPCs = 0;
            FailedRPCs = 0;
            DiscardedRequests = 0;
            DiscardedResponses = 0;

            SentRPCStatistics.Clear();
            ReceivedRPCStatistics.Clear();
        }

        /// <summary>
        /// Built synchronously and wrapped in a completed task to fit IStatisticsSource. Example:
        /// one request sent with 120 bytes and its response received with 40 bytes gives Total
        /// Requests 1 Sent and Total Traffic 120 Bytes Sent, 40 Bytes Received. It also gives Sent
        /// RPCs 1 Successful when both Created times convert to values other than MinValue.
        /// </summary>
        public Task<string> PullStatistics()
        {
            string dump = "RPC Manager Statistics\n"
                 + $"\tSent RPCs:\t\t{SuccessfulSentRPCs} Successful\t{FailedSentRPCs} Failed with error\n"
                 + $"\tReceived RPCs:\t\t{SuccessfulReceivedRPCs} Successful\t{FailedReceivedRPCs} Failed with error\n"
                 + $"\tErrored RPCs:\t\t{TimedOutRPCs} Timed out\t{FailedRPCs} Failed to send\n"
                 + $"\tDiscarded:\t\t{DiscardedRequests} Requests\t{DiscardedResponses} Responses\n"
                 + $"\tTotal Requests:\t\t{RequestsSent} Sent\t{RequestsReceived} Received\n"
                 + $"\tTotal Responses:\t{ResponsesSent} Sent\t{ResponsesReceived} Received\n"
                 + $"\tTotal Traffic:\t\t{BytesSent} Bytes Sent\t{BytesReceived} Bytes Received\n";

            return  Task.FromResult(dump); 
        }

        /// <summary>
        /// Serializes the public properties of this instance, including the counters and the four
        /// derived counts; the private maps are left out.
        /// </summary>
        public string GetSerializedStats() => JsonSerializer.Serialize(this);

        public JsonElement GetRawSerializedStats() => JsonSerializationExtensions.JsonElementFromObject(this);


        /// <summary>
        /// Per-RPC record. Name and request fields are set when the request is collected, response
        /// fields when the matching response arrives.
        /// </summary>
        internal struct RpcStatistic
        {
            public string Name;

            public int RequestBytes;
            public int ResponseBytes;

            public DateTime RequestSentTimestamp;
            public DateTime ResponseReceivedTimestamp;

            public bool IsSuccess;

            public bool IsValid() => RequestSentTimestamp != DateTime.MinValue && ResponseReceivedTimestamp != DateTime.MinValue;
        }
    }
}
