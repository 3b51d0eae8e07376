/*
 * Holds a flat snapshot of wireless link counters: packets, acknowledgements, header and payload
 * errors, end-to-end requests and responses, Mmp messages, channel timeouts and transaction
 * pauses. The class has no constructor, methods or checks. A new instance reads 0.0 for every
 * counter, and values change only through the public setters.
 */
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Framework;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// As a plain property bag, it keeps no related counters consistent. For example,
    /// PacketsReceived is never checked against the unicast, multicast and broadcast counts.
    /// </summary>
    internal class TeslaWirelessAidStats
    { 
        /// <summary>
        /// The trailing notes give the short counter name behind each property. Where a property
        /// has no note, such as BroadcastPacketsReceived or most Mmp counts, no short name is
        /// recorded.
        /// </summary>
        public double AckPacketsReceived { get; set; }                      // AckPktsRcvd
        public double AcksProcessedFromInvalidPkts { get; set; }            // AckProcessedFromInvalidPkts
        public double AckTimeouts { get; set; }                             // AckTimeout
        public double AddressMismatchHeaderReceived { get; set; }           // AddrMismatchRxHdrs
        public double BroadcastPacketsReceived { get; set; }
        public double CorrectableHeaderError { get; set; }                  // CorrectableRxHdrsCw
        public double CorrectablePayloadError { get; set; }                 // CorrectableRxPayloadCw
        public double CSMATimeouts { get; set; }                            // CSMATimeout
        public double DuplicatePacketsReceived { get; set; }                // DupPktsRcvd
        public double E2EPacketsReceived { get; set; }                      // EndPktsRcvd    - all end to end communications stats
        public double E2ERequestsRcvdAndDiscarded { get; set; }             // EndReqRcvdDiscarded
        public double E2ERequestsRcvdAndProcessed { get; set; }             // EndReqRcvdProcessed
        public double E2ERequestsTransmitted { get; set; }                  // EndReqTx  
        public double E2EResponsesRcvdAndDiscarded { get; set; }            // EndRespRcvdDiscarded
        public double E2EResponsesRcvdAndProcessed { get; set; }            // EndRespRcvdProcessed
        public double E2EResponsesTransmitted { get; set; }                 // EndRespTx
        public double EmbAcksfromInvalidPkts { get; set; }                  // EmbAckCountFromInvalidPkts
        /// <summary>
        /// This is the only property whose note names two counters. As an auto-property it stores
        /// one value and does nothing itself to combine them.
        /// </summary>
        public double ExtPacketsReceived { get; set; }                      // extPktsRcvd1 and extPktsRcvd2
        /// <summary>
        /// Attempts and failures come in pairs for fast and full TnT. A failure rate derived from a
        /// pair does not throw on zero attempts, because the values are doubles: 0/0 gives NaN and
        /// 3/0 gives positive infinity.
        /// </summary>
        public double FastTnTAttempts { get; set; }                         // FastTnTAttempts
        public double FastTnTFailures { get; set; }                         // FastTnTFailures
        public double FullTnTAttempts { get; set; }                         // FullTnTAttempts
        public double FullTnTFailures { get; set; }                         // FullTnTFailures 
        /// <summary>
        /// Names keep the casing shown, so hacPacketsIgnored sits next to HacPacketsReceived. .NET
        /// reflection lookups are case-sensitive by default, so any mapping by property name must
        /// match the spelling exactly.
        /// </summary>
        public double hacPacketsIgnored { get; set; }                       // hacPktsIgnored
        public double HacPacketsReceived { get; set; }                      // hacPktsRcvd
        public double HeaderCRCError { get; set; }                          // RxHdrCRCFail
        public double lowPowerRTDSleeps { get; set; }                       // lowPowerRTDSleeps
        public double MessagesReceived { get; set; }                        // MsgsRcvd
        public double MessagesTransmitted { get; set; }                     // MsgsTx
        public double MmpChannelChangeMessages { get; set; }
        public double MmpDiscMsgs { get; set; }
        public double MmpInFieldPairRequestMsgs { get; set; }
        public double MmpMaintMessages { get; set; }
        public double MmpPacketsReceived { get; set; }                      // Mmp messages   - all mmp stats
        public double MmpResyncMessages { get; set; }
        public double MmpUnhandledMessages { get; set; }
        public double MulticastPacketsReceived { get; set; }
        public double MultipleContinousPacketsTransmitted { get; set; }
        public double OutOfSequencePacketsReceived { get; set; }            // OutOfSeqPktRcvd
        public double PacketsReceived { get; set; }                         // PktsRcvd
        public double PacketsTransmitted { get; set; }                      // PktsTx
        public double PayloadCRCError { get; set; }                         // RxPayloadCRCFail
        public double QuietTimes { get; set; }                              // QuietTime
        public double RemoteCtrlMessagesRvcd { get; set; }                  // RemoteCtrlMsgsRcvd
        public double ShortPayloadError { get; set; }                       // ShortPldRcvd
        public double SSIMessagesReceived { get; set; }                     // SsiMsgsRcvd
        public double TAwaitTimeoutChannelChange { get; set; }              // TAwaitTimeout
        public double TDwellTimeoutActiveChannel { get; set; }              // TDwellTimeoutActiveChannel
        public double TDwellTimeoutFirstAlternateChannel { get; set; }      // TDwellTimeoutFirstAlternateChannel
        public double TDwellTimeoutSecondAlternateChannel { get; set; }     // TDwellTimeoutSecondAlternateChannel
        public double TransactionRestarts { get; set; }                     // TransRestarted
        public double TransactionsPaused { get; set; }                      // TransPaused
        public double TransactionsResumed { get; set; }                     // TransResumed
        public double UncorrectableHeaderError { get; set; }                // UncorrectableRxHdrsCw
        public double UncorrectablePayloadError { get; set; }               // UncorrectableRxPayloadCw
        public double UnexpectedAck { get; set; }                           // UnexpectedAckPktRcvd
        public double unhandledPIDRcvd { get; set; }                        // UnhandledPidRcvd
        public double UnicastPacketsReceived { get; set; }                  // UcastRcvd
        /// <summary>
        /// Being double, each counter holds any whole number up to 2^53 exactly, so a 32-bit count
        /// such as 4294967295 is kept unchanged. Fractional values are also accepted, with nothing
        /// to reject them.
        /// </summary>
        public double UniquePacketsReceived { get; set; }                   // UniquePktRcvd
    }
}
