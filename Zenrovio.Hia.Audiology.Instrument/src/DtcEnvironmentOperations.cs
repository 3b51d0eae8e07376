/*
 * Writes fixed adjustment positions into an instrument memory for four non-streaming responses, A
 * through D. Each public method first calls SetCommonMemoryAdjustments and then writes positions
 * for Band0 to Band11 and for MaxOutput, GAverage and GLoud on channels 0 to 11. The common step
 * sets Directionality to 3, feedback cancellation and the noise reduction adjustments to 1, and
 * the coil switches to 0. Calls share no state, and all four methods overwrite the same keys, so
 * the response applied last wins. Unlike the streaming common step, this one makes no call on the
 * parent instrument; it touches only the memory's own adjustments.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public static partial class DtcEnvironmentOperations
    {
        /// <summary>
        /// Applies non-streaming response A: the common step first, then twelve band positions,
        /// then three positions per channel. Its band shape peaks at 21 on Band4 and Band5, one
        /// above streaming response A, and bottoms out at 13 on Band10.
        /// </summary>
        public static void SetResponseA(IMemory mem) {
            SetCommonMemoryAdjustments(mem);

            mem.Adjustments["Band0"].Position = 14;
            mem.Adjustments["Band1"].Position = 17;
            mem.Adjustments["Band2"].Position = 19;
            mem.Adjustments["Band3"].Position = 19;
            mem.Adjustments["Band4"].Position = 21;
            mem.Adjustments["Band5"].Position = 21;
            mem.Adjustments["Band6"].Position = 18;
            mem.Adjustments["Band7"].Position = 17;
            mem.Adjustments["Band8"].Position = 16;
            mem.Adjustments["Band9"].Position = 14;
            mem.Adjustments["Band10"].Position = 13;
            mem.Adjustments["Band11"].Position = 15;
            // Channels are indexed 0 to 11 directly, so the memory must expose at least twelve
            // channels for the method to complete. Channel 0 gets MaxOutput 7, one above streaming
            // response A, with GAverage 19 and GLoud 21. GLoud is at or above GAverage on each
            // channel of each table in this class, and changes here would keep that pattern only
            // if made with care.
            mem.Channels[0].Adjustments["MaxOutput"].Position = 7;
            mem.Channels[0].Adjustments["GAverage"].Position = 19;
            mem.Channels[0].Adjustments["GLoud"].Position = 21;
            mem.Channels[0].Adjustments["GAverage"].Position = 19;
            mem.Channels[0].Adjustments["GLoud"].Position = 21;
            mem.Channels[1].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[1].Adjustments["GAverage"].Position = 22;
            mem.Channels[1].Adjustments["GLoud"].Position = 24;
            mem.Channels[1].Adjustments["GAverage"].Position = 22;
            mem.Channels[1].Adjustments["GLoud"].Position = 24;
            mem.Channels[2].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[2].Adjustments["GAverage"].Position = 23;
            mem.Channels[2].Adjustments["GLoud"].Position = 27;
            mem.Channels[2].Adjustments["GAverage"].Position = 23;
            mem.Channels[2].Adjustments["GLoud"].Position = 27;
            mem.Channels[3].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[3].Adjustments["GAverage"].Position = 21;
            mem.Channels[3].Adjustments["GLoud"].Position = 25;
            mem.Channels[3].Adjustments["GAverage"].Position = 21;
            mem.Channels[3].Adjustments["GLoud"].Position = 25;
            mem.Channels[4].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[4].Adjustments["GAverage"].Position = 23;
            mem.Channels[4].Adjustments["GLoud"].Position = 27;
            mem.Channels[4].Adjustments["GAverage"].Position = 23;
            mem.Channels[4].Adjustments["GLoud"].Position = 27;
            // Channel 5 holds the highest GAverage of this table, 24, under the Band4 and Band5
            // peak. Its GLoud of 27 matches channels 2 and 4.
            mem.Channels[5].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[5].Adjustments["GAverage"].Position = 24;
            mem.Channels[5].Adjustments["GLoud"].Position = 27;
            mem.Channels[5].Adjustments["GAverage"].Position = 24;
            mem.Channels[5].Adjustments["GLoud"].Position = 27;
            mem.Channels[6].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[6].Adjustments["GAverage"].Position = 21;
            mem.Channels[6].Adjustments["GLoud"].Position = 25;
            mem.Channels[6].Adjustments["GAverage"].Position = 21;
            mem.Channels[6].Adjustments["GLoud"].Position = 25;
            mem.Channels[7].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[7].Adjustments["GAverage"].Position = 20;
            mem.Channels[7].Adjustments["GLoud"].Position = 24;
            mem.Channels[7].Adjustments["GAverage"].Position = 20;
            mem.Channels[7].Adjustments["GLoud"].Position = 24;
            mem.Channels[8].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[8].Adjustments["GAverage"].Position = 19;
            mem.Channels[8].Adjustments["GLoud"].Position = 23;
            mem.Channels[8].Adjustments["GAverage"].Position = 19;
            mem.Channels[8].Adjustments["GLoud"].Position = 23;
            mem.Channels[9].Adjustments["MaxOutput"].Position = 2;
            mem.Channels[9].Adjustments["GAverage"].Position = 16;
            mem.Channels[9].Adjustments["GLoud"].Position = 20;
            mem.Channels[9].Adjustments["GAverage"].Position = 16;
            mem.Channels[9].Adjustments["GLoud"].Position = 20;
            mem.Channels[10].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[10].Adjustments["GAverage"].Position = 15;
            mem.Channels[10].Adjustments["GLoud"].Position = 19;
            mem.Channels[10].Adjustments["GAverage"].Position = 15;
            mem.Channels[10].Adjustments["GLoud"].Position = 19;
            // Channel 11 raises MaxOutput to 5 after 2 and 3 on channels 9 and 10, where streaming
            // response A uses 4. GLoud sits only 3 above GAverage here (16/19), against 4 on most
            // middle channels.
            mem.Channels[11].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[11].Adjustments["GAverage"].Position = 16;
            mem.Channels[11].Adjustments["GLoud"].Position = 19;
            mem.Channels[11].Adjustments["GAverage"].Position = 16;
            mem.Channels[11].Adjustments["GLoud"].Position = 19;
        }
        /// <summary>
        /// Applies non-streaming response B. It has the strongest low end of the eight responses in
        /// this class, with Band0 and Band1 at 24. The bands then fall steadily to 10 at Band10,
        /// with Band11 at 11.
        /// </summary>
        public static void SetResponseB(IMemory mem) {
            SetCommonMemoryAdjustments(mem);

            mem.Adjustments["Band0"].Position = 24;
            mem.Adjustments["Band1"].Position = 24;
            mem.Adjustments["Band2"].Position = 23;
            mem.Adjustments["Band3"].Position = 20;
            mem.Adjustments["Band4"].Position = 21;
            mem.Adjustments["Band5"].Position = 18;
            mem.Adjustments["Band6"].Position = 17;
            mem.Adjustments["Band7"].Position = 16;
            mem.Adjustments["Band8"].Position = 14;
            mem.Adjustments["Band9"].Position = 11;
            mem.Adjustments["Band10"].Position = 10;
            mem.Adjustments["Band11"].Position = 11;
            // Channels 0 to 2 set GAverage equal to GLoud (27, 24, 27). From channel 3 on, GLoud
            // sits 3 to 5 above it: 5 on channel 3, 4 on channels 4 to 10, and 3 on channel 11.
            // Channel 0 at 27 is the highest GAverage of this table.
            mem.Channels[0].Adjustments["MaxOutput"].Position = 7;
            mem.Channels[0].Adjustments["GAverage"].Position = 27;
            mem.Channels[0].Adjustments["GLoud"].Position = 27;
            mem.Channels[0].Adjustments["GAverage"].Position = 27;
            mem.Channels[0].Adjustments["GLoud"].Position = 27;
            mem.Channels[1].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[1].Adjustments["GAverage"].Position = 24;
            mem.Channels[1].Adjustments["GLoud"].Position = 24;
            mem.Channels[1].Adjustments["GAverage"].Position = 24;
            mem.Channels[1].Adjustments["GLoud"].Position = 24;
            mem.Channels[2].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[2].Adjustments["GAverage"].Position = 27;
            mem.Channels[2].Adjustments["GLoud"].Position = 27;
            mem.Channels[2].Adjustments["GAverage"].Position = 27;
            mem.Channels[2].Adjustments["GLoud"].Position = 27;
            mem.Channels[3].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[3].Adjustments["GAverage"].Position = 22;
            mem.Channels[3].Adjustments["GLoud"].Position = 27;
            mem.Channels[3].Adjustments["GAverage"].Position = 22;
            mem.Channels[3].Adjustments["GLoud"].Position = 27;
            mem.Channels[4].Adjustments["MaxOutput"].Position = 6;
            mem.Channels[4].Adjustments["GAverage"].Position = 24;
            mem.Channels[4].Adjustments["GLoud"].Position = 28;
            mem.Channels[4].Adjustments["GAverage"].Position = 24;
            mem.Channels[4].Adjustments["GLoud"].Position = 28;
            mem.Channels[5].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[5].Adjustments["GAverage"].Position = 21;
            mem.Channels[5].Adjustments["GLoud"].Position = 25;
            mem.Channels[5].Adjustments["GAverage"].Position = 21;
            mem.Channels[5].Adjustments["GLoud"].Position = 25;
            mem.Channels[6].Adjustments["MaxOutput"].Position = 2;
            mem.Channels[6].Adjustments["GAverage"].Position = 20;
            mem.Channels[6].Adjustments["GLoud"].Position = 24;
            mem.Channels[6].Adjustments["GAverage"].Position = 20;
            mem.Channels[6].Adjustments["GLoud"].Position = 24;
            mem.Channels[7].Adjustments["MaxOutput"].Position = 2;
            mem.Channels[7].Adjustments["GAverage"].Position = 19;
            mem.Channels[7].Adjustments["GLoud"].Position = 23;
            mem.Channels[7].Adjustments["GAverage"].Position = 19;
            mem.Channels[7].Adjustments["GLoud"].Position = 23;
            mem.Channels[8].Adjustments["MaxOutput"].Position = 2;
            mem.Channels[8].Adjustments["GAverage"].Position = 18;
            mem.Channels[8].Adjustments["GLoud"].Position = 22;
            mem.Channels[8].Adjustments["GAverage"].Position = 18;
            mem.Channels[8].Adjustments["GLoud"].Position = 22;
            // Channel 9 drops MaxOutput to 1, the lowest in this table. Channels 10 and 11 then
            // climb back to 3 and 5, the same ending as non-streaming response A.
            mem.Channels[9].Adjustments["MaxOutput"].Position = 1;
            mem.Channels[9].Adjustments["GAverage"].Position = 14;
            mem.Channels[9].Adjustments["GLoud"].Position = 18;
            mem.Channels[9].Adjustments["GAverage"].Position = 14;
            mem.Channels[9].Adjustments["GLoud"].Position = 18;
            mem.Channels[10].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[10].Adjustments["GAverage"].Position = 13;
            mem.Channels[10].Adjustments["GLoud"].Position = 17;
            mem.Channels[10].Adjustments["GAverage"].Position = 13;
            mem.Channels[10].Adjustments["GLoud"].Position = 17;
            mem.Channels[11].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[11].Adjustments["GAverage"].Position = 14;
            mem.Channels[11].Adjustments["GLoud"].Position = 17;
            mem.Channels[11].Adjustments["GAverage"].Position = 14;
            mem.Channels[11].Adjustments["GLoud"].Position = 17;
        }
        /// <summary>
        /// Applies non-streaming response C. Its Band0 to Band10 equal streaming response C except
        /// at Band6 (14 against 15). Band11 is 9 here against 14 there, so this table has no final
        /// rise at the top band.
        /// </summary>
        public static void SetResponseC(IMemory mem) {
            SetCommonMemoryAdjustments(mem);

            mem.Adjustments["Band0"].Position = 14;
            mem.Adjustments["Band1"].Position = 17;
            mem.Adjustments["Band2"].Position = 18;
            mem.Adjustments["Band3"].Position = 16;
            mem.Adjustments["Band4"].Position = 17;
            mem.Adjustments["Band5"].Position = 15;
            mem.Adjustments["Band6"].Position = 14;
            mem.Adjustments["Band7"].Position = 14;
            mem.Adjustments["Band8"].Position = 12;
            mem.Adjustments["Band9"].Position = 9;
            mem.Adjustments["Band10"].Position = 8;
            mem.Adjustments["Band11"].Position = 9;
            // MaxOutput starts at 8 on channel 0, the highest of this table. It stays between 4
            // and 6 through channel 8, bottoms out at 3 on channel 9, and climbs to 7 on channel
            // 11, where streaming response C uses 1. GLoud sits 1 above GAverage on channel 0
            // (19/20), 2 on channel 1, and 4 or 5 from channel 2 on.
            mem.Channels[0].Adjustments["MaxOutput"].Position = 8;
            mem.Channels[0].Adjustments["GAverage"].Position = 19;
            mem.Channels[0].Adjustments["GLoud"].Position = 20;
            mem.Channels[0].Adjustments["GAverage"].Position = 19;
            mem.Channels[0].Adjustments["GLoud"].Position = 20;
            mem.Channels[1].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[1].Adjustments["GAverage"].Position = 22;
            mem.Channels[1].Adjustments["GLoud"].Position = 24;
            mem.Channels[1].Adjustments["GAverage"].Position = 22;
            mem.Channels[1].Adjustments["GLoud"].Position = 24;
            mem.Channels[2].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[2].Adjustments["GAverage"].Position = 22;
            mem.Channels[2].Adjustments["GLoud"].Position = 26;
            mem.Channels[2].Adjustments["GAverage"].Position = 22;
            mem.Channels[2].Adjustments["GLoud"].Position = 26;
            mem.Channels[3].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[3].Adjustments["GAverage"].Position = 19;
            mem.Channels[3].Adjustments["GLoud"].Position = 23;
            mem.Channels[3].Adjustments["GAverage"].Position = 19;
            mem.Channels[3].Adjustments["GLoud"].Position = 23;
            mem.Channels[4].Adjustments["MaxOutput"].Position = 6;
            mem.Channels[4].Adjustments["GAverage"].Position = 20;
            mem.Channels[4].Adjustments["GLoud"].Position = 24;
            mem.Channels[4].Adjustments["GAverage"].Position = 20;
            mem.Channels[4].Adjustments["GLoud"].Position = 24;
            mem.Channels[5].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[5].Adjustments["GAverage"].Position = 19;
            mem.Channels[5].Adjustments["GLoud"].Position = 23;
            mem.Channels[5].Adjustments["GAverage"].Position = 19;
            mem.Channels[5].Adjustments["GLoud"].Position = 23;
            mem.Channels[6].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[6].Adjustments["GAverage"].Position = 18;
            mem.Channels[6].Adjustments["GLoud"].Position = 22;
            mem.Channels[6].Adjustments["GAverage"].Position = 18;
            mem.Channels[6].Adjustments["GLoud"].Position = 22;
            mem.Channels[7].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[7].Adjustments["GAverage"].Position = 17;
            mem.Channels[7].Adjustments["GLoud"].Position = 22;
            mem.Channels[7].Adjustments["GAverage"].Position = 17;
            mem.Channels[7].Adjustments["GLoud"].Position = 22;
            mem.Channels[8].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[8].Adjustments["GAverage"].Position = 16;
            mem.Channels[8].Adjustments["GLoud"].Position = 20;
            mem.Channels[8].Adjustments["GAverage"].Position = 16;
            mem.Channels[8].Adjustments["GLoud"].Position = 20;
            mem.Channels[9].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[9].Adjustments["GAverage"].Position = 12;
            mem.Channels[9].Adjustments["GLoud"].Position = 17;
            mem.Channels[9].Adjustments["GAverage"].Position = 12;
            mem.Channels[9].Adjustments["GLoud"].Position = 17;
            mem.Channels[10].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[10].Adjustments["GAverage"].Position = 11;
            mem.Channels[10].Adjustments["GLoud"].Position = 15;
            mem.Channels[10].Adjustments["GAverage"].Position = 11;
            mem.Channels[10].Adjustments["GLoud"].Position = 15;
            // Channel 11 pairs the high MaxOutput of 7 with the table's low gains, GAverage 12 and
            // GLoud 16. Channel 10 is lower still at 11 and 15.
            mem.Channels[11].Adjustments["MaxOutput"].Position = 7;
            mem.Channels[11].Adjustments["GAverage"].Position = 12;
            mem.Channels[11].Adjustments["GLoud"].Position = 16;
            mem.Channels[11].Adjustments["GAverage"].Position = 12;
            mem.Channels[11].Adjustments["GLoud"].Position = 16;
        }
        /// <summary>
        /// Applies non-streaming response D. Its bands match streaming response D except at Band1
        /// (14 against 13), Band9 (10 against 11) and Band11 (10 against 14). They peak at 17 on
        /// Band4.
        /// </summary>
        public static void SetResponseD(IMemory mem) {
            SetCommonMemoryAdjustments(mem);

            mem.Adjustments["Band0"].Position = 11;
            mem.Adjustments["Band1"].Position = 14;
            mem.Adjustments["Band2"].Position = 16;
            mem.Adjustments["Band3"].Position = 15;
            mem.Adjustments["Band4"].Position = 17;
            mem.Adjustments["Band5"].Position = 15;
            mem.Adjustments["Band6"].Position = 16;
            mem.Adjustments["Band7"].Position = 14;
            mem.Adjustments["Band8"].Position = 13;
            mem.Adjustments["Band9"].Position = 10;
            mem.Adjustments["Band10"].Position = 9;
            mem.Adjustments["Band11"].Position = 10;
            // GLoud sits 5 above GAverage on channels 0 to 2 (16/21, 19/24, 20/25). It sits 4
            // above on channels 3 to 8 and on channel 10, and 3 above on channels 9 and 11, for
            // example 14/17 on channel 9.
            mem.Channels[0].Adjustments["MaxOutput"].Position = 7;
            mem.Channels[0].Adjustments["GAverage"].Position = 16;
            mem.Channels[0].Adjustments["GLoud"].Position = 21;
            mem.Channels[0].Adjustments["GAverage"].Position = 16;
            mem.Channels[0].Adjustments["GLoud"].Position = 21;
            mem.Channels[1].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[1].Adjustments["GAverage"].Position = 19;
            mem.Channels[1].Adjustments["GLoud"].Position = 24;
            mem.Channels[1].Adjustments["GAverage"].Position = 19;
            mem.Channels[1].Adjustments["GLoud"].Position = 24;
            mem.Channels[2].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[2].Adjustments["GAverage"].Position = 20;
            mem.Channels[2].Adjustments["GLoud"].Position = 25;
            mem.Channels[2].Adjustments["GAverage"].Position = 20;
            mem.Channels[2].Adjustments["GLoud"].Position = 25;
            mem.Channels[3].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[3].Adjustments["GAverage"].Position = 18;
            mem.Channels[3].Adjustments["GLoud"].Position = 22;
            mem.Channels[3].Adjustments["GAverage"].Position = 18;
            mem.Channels[3].Adjustments["GLoud"].Position = 22;
            mem.Channels[4].Adjustments["MaxOutput"].Position = 6;
            mem.Channels[4].Adjustments["GAverage"].Position = 20;
            mem.Channels[4].Adjustments["GLoud"].Position = 24;
            mem.Channels[4].Adjustments["GAverage"].Position = 20;
            mem.Channels[4].Adjustments["GLoud"].Position = 24;
            mem.Channels[5].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[5].Adjustments["GAverage"].Position = 19;
            mem.Channels[5].Adjustments["GLoud"].Position = 23;
            mem.Channels[5].Adjustments["GAverage"].Position = 19;
            mem.Channels[5].Adjustments["GLoud"].Position = 23;
            mem.Channels[6].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[6].Adjustments["GAverage"].Position = 19;
            mem.Channels[6].Adjustments["GLoud"].Position = 23;
            mem.Channels[6].Adjustments["GAverage"].Position = 19;
            mem.Channels[6].Adjustments["GLoud"].Position = 23;
            mem.Channels[7].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[7].Adjustments["GAverage"].Position = 18;
            mem.Channels[7].Adjustments["GLoud"].Position = 22;
            mem.Channels[7].Adjustments["GAverage"].Position = 18;
            mem.Channels[7].Adjustments["GLoud"].Position = 22;
            mem.Channels[8].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[8].Adjustments["GAverage"].Position = 17;
            mem.Channels[8].Adjustments["GLoud"].Position = 21;
            mem.Channels[8].Adjustments["GAverage"].Position = 17;
            mem.Channels[8].Adjustments["GLoud"].Position = 21;
            mem.Channels[9].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[9].Adjustments["GAverage"].Position = 14;
            mem.Channels[9].Adjustments["GLoud"].Position = 17;
            mem.Channels[9].Adjustments["GAverage"].Position = 14;
            mem.Channels[9].Adjustments["GLoud"].Position = 17;
            mem.Channels[10].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[10].Adjustments["GAverage"].Position = 12;
            mem.Channels[10].Adjustments["GLoud"].Position = 16;
            mem.Channels[10].Adjustments["GAverage"].Position = 12;
            mem.Channels[10].Adjustments["GLoud"].Position = 16;
            // Channel 11 ends with MaxOutput 7, the same as non-streaming response C. The
            // streaming tables use 1 or 4 on this channel.
            mem.Channels[11].Adjustments["MaxOutput"].Position = 7;
            mem.Channels[11].Adjustments["GAverage"].Position = 13;
            mem.Channels[11].Adjustments["GLoud"].Position = 16;
            mem.Channels[11].Adjustments["GAverage"].Position = 13;
            mem.Channels[11].Adjustments["GLoud"].Position = 16;
        }

        /// <summary>
        /// Shared first step of the four non-streaming responses. It writes eleven memory-level
        /// positions. Directionality gets 3. FeedbackCancellation and the five gain and noise
        /// reduction adjustments get 1. FeedbackCancellationSensitivity and both coil switches get
        /// 0, and TelecoilMicAttenuation gets 4. None of these keys is touched by the band and
        /// channel writes that follow, so the order only matters against other callers.
        /// </summary>
        private static void SetCommonMemoryAdjustments(IMemory mem) {
            mem.Adjustments["Directionality"].Position = 3;
            mem.Adjustments["FeedbackCancellation"].Position = 1;
            // FeedbackCancellationSensitivity is written here and not in the streaming step.
            // Applying one of these responses after a streaming one therefore sets it to 0, while
            // going the other way leaves its position as it was.
            mem.Adjustments["FeedbackCancellationSensitivity"].Position = 0;
            mem.Adjustments["AutocoilEnabled"].Position = 0;
            mem.Adjustments["TelecoilEnabled"].Position = 0;
            mem.Adjustments["QuietGainReduction"].Position = 1;
            mem.Adjustments["TransientNoiseReduction"].Position = 1;
            mem.Adjustments["WindNoiseGainReduction"].Position = 1;
            mem.Adjustments["MachineNoiseGainReduction"].Position = 1;
            mem.Adjustments["MonauralNoiseReduction"].Position = 1;
            // QuietGainReduction and TelecoilMicAttenuation receive the same positions here (1 and
            // 4) as in the streaming step, so switching between the two families leaves both
            // unchanged. The coil switches also stay at 0 either way.
            mem.Adjustments["TelecoilMicAttenuation"].Position = 4;
        }
    }
}
