/*
 * Writes fixed adjustment positions into an instrument memory for four streaming responses, A
 * through D. Each public method first calls SetCommonStreamingMemoryAdjustments and only
 * afterwards writes twelve band positions and three positions on each of channels 0 to 11. That
 * common step turns most feature adjustments to 0 and then calls the parent instrument's streaming
 * setter. The methods keep no state between calls, and all four write the same band and channel
 * keys, so on a given memory the response applied last decides those values. They parallel
 * SetResponseA through SetResponseD in the non-streaming part of this class, with their own
 * numbers and their own common step.
 */
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public static partial class DtcEnvironmentOperations
    {
        /// <summary>
        /// Applies streaming response A. The common step runs before any band or channel write, so
        /// the parent instrument's streaming setter has already run when the positions below are
        /// written. If that setter also touches any of these keys, the values written here are the
        /// ones that remain on the memory.
        /// </summary>
        public static void SetResponseA_StreamBoost(IMemory mem)
        {
            SetCommonStreamingMemoryAdjustments(mem);

            // Band0 to Band11 are memory-level adjustments, addressed by string key. The shape
            // rises from 14 at Band0 to a peak of 20 at Band4 and Band5, dips to 12 at Band10 and
            // ends at 13. Against non-streaming response A, Band0, Band2 and Band3 are equal (14,
            // 19, 19), Band11 is two lower (13 against 15), and every other band is one lower.
            mem.Adjustments["Band0"].Position = 14;
            mem.Adjustments["Band1"].Position = 16;
            mem.Adjustments["Band2"].Position = 19;
            mem.Adjustments["Band3"].Position = 19;
            mem.Adjustments["Band4"].Position = 20;
            mem.Adjustments["Band5"].Position = 20;
            mem.Adjustments["Band6"].Position = 17;
            mem.Adjustments["Band7"].Position = 16;
            mem.Adjustments["Band8"].Position = 15;
            mem.Adjustments["Band9"].Position = 13;
            mem.Adjustments["Band10"].Position = 12;
            mem.Adjustments["Band11"].Position = 13;
            // Channels are indexed 0 to 11 directly, so the memory must expose at least twelve
            // channels for this method to finish. Each channel gets MaxOutput, GAverage and GLoud.
            // Channel 0 gets MaxOutput 6, one below the 7 used by non-streaming response A.
            mem.Channels[0].Adjustments["MaxOutput"].Position = 6;
            mem.Channels[0].Adjustments["GAverage"].Position = 18;
            mem.Channels[0].Adjustments["GLoud"].Position = 18;
            mem.Channels[0].Adjustments["GAverage"].Position = 18;
            mem.Channels[0].Adjustments["GLoud"].Position = 18;
            mem.Channels[1].Adjustments["MaxOutput"].Position = 2;
            mem.Channels[1].Adjustments["GAverage"].Position = 20;
            mem.Channels[1].Adjustments["GLoud"].Position = 20;
            mem.Channels[1].Adjustments["GAverage"].Position = 20;
            mem.Channels[1].Adjustments["GLoud"].Position = 20;
            mem.Channels[2].Adjustments["MaxOutput"].Position = 2;
            mem.Channels[2].Adjustments["GAverage"].Position = 21;
            mem.Channels[2].Adjustments["GLoud"].Position = 24;
            mem.Channels[2].Adjustments["GAverage"].Position = 21;
            mem.Channels[2].Adjustments["GLoud"].Position = 24;
            mem.Channels[3].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[3].Adjustments["GAverage"].Position = 21;
            mem.Channels[3].Adjustments["GLoud"].Position = 23;
            mem.Channels[3].Adjustments["GAverage"].Position = 21;
            mem.Channels[3].Adjustments["GLoud"].Position = 23;
            // Channels 4 and 5 carry this table's highest gains, GAverage 22 and 23 with GLoud 25
            // and 26, in line with the Band4 and Band5 peak. Channels 0 and 1 are the only ones
            // here where GLoud equals GAverage (18 and 20).
            mem.Channels[4].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[4].Adjustments["GAverage"].Position = 22;
            mem.Channels[4].Adjustments["GLoud"].Position = 25;
            mem.Channels[4].Adjustments["GAverage"].Position = 22;
            mem.Channels[4].Adjustments["GLoud"].Position = 25;
            mem.Channels[5].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[5].Adjustments["GAverage"].Position = 23;
            mem.Channels[5].Adjustments["GLoud"].Position = 26;
            mem.Channels[5].Adjustments["GAverage"].Position = 23;
            mem.Channels[5].Adjustments["GLoud"].Position = 26;
            mem.Channels[6].Adjustments["MaxOutput"].Position = 2;
            mem.Channels[6].Adjustments["GAverage"].Position = 19;
            mem.Channels[6].Adjustments["GLoud"].Position = 23;
            mem.Channels[6].Adjustments["GAverage"].Position = 19;
            mem.Channels[6].Adjustments["GLoud"].Position = 23;
            mem.Channels[7].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[7].Adjustments["GAverage"].Position = 19;
            mem.Channels[7].Adjustments["GLoud"].Position = 22;
            mem.Channels[7].Adjustments["GAverage"].Position = 19;
            mem.Channels[7].Adjustments["GLoud"].Position = 22;
            mem.Channels[8].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[8].Adjustments["GAverage"].Position = 18;
            mem.Channels[8].Adjustments["GLoud"].Position = 21;
            mem.Channels[8].Adjustments["GAverage"].Position = 18;
            mem.Channels[8].Adjustments["GLoud"].Position = 21;
            mem.Channels[9].Adjustments["MaxOutput"].Position = 2;
            mem.Channels[9].Adjustments["GAverage"].Position = 16;
            mem.Channels[9].Adjustments["GLoud"].Position = 19;
            mem.Channels[9].Adjustments["GAverage"].Position = 16;
            mem.Channels[9].Adjustments["GLoud"].Position = 19;
            mem.Channels[10].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[10].Adjustments["GAverage"].Position = 15;
            mem.Channels[10].Adjustments["GLoud"].Position = 18;
            mem.Channels[10].Adjustments["GAverage"].Position = 15;
            mem.Channels[10].Adjustments["GLoud"].Position = 18;
            // Channel 11 ends this table with MaxOutput 4. Streaming responses B, C and D use 1 on
            // this channel, and the non-streaming responses use 5 or 7.
            mem.Channels[11].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[11].Adjustments["GAverage"].Position = 15;
            mem.Channels[11].Adjustments["GLoud"].Position = 18;
            mem.Channels[11].Adjustments["GAverage"].Position = 15;
            mem.Channels[11].Adjustments["GLoud"].Position = 18;
        }
        /// <summary>
        /// Applies streaming response B through the same sequence as response A: the common
        /// streaming step first, then fixed band and channel positions. Its bands lean toward the
        /// low end, peaking at 23 on Band1 and Band2 and falling to 10 at Band10 before Band11
        /// rises to 14.
        /// </summary>
        public static void SetResponseB_StreamBoost(IMemory mem)
        {
            SetCommonStreamingMemoryAdjustments(mem);

            mem.Adjustments["Band0"].Position = 21;
            mem.Adjustments["Band1"].Position = 23;
            mem.Adjustments["Band2"].Position = 23;
            mem.Adjustments["Band3"].Position = 21;
            mem.Adjustments["Band4"].Position = 21;
            mem.Adjustments["Band5"].Position = 18;
            mem.Adjustments["Band6"].Position = 17;
            mem.Adjustments["Band7"].Position = 16;
            mem.Adjustments["Band8"].Position = 14;
            mem.Adjustments["Band9"].Position = 11;
            mem.Adjustments["Band10"].Position = 10;
            mem.Adjustments["Band11"].Position = 14;
            // MaxOutput falls from 9 on channel 0, the highest of this table, to 1 on channels 9
            // to 11, with a second high of 8 on channel 4. Channels 0 and 1 set GLoud equal to
            // GAverage (21 and 23). From channel 2 on, GLoud sits 1 to 5 above it; channel 3, for
            // example, pairs 23 with 28.
            mem.Channels[0].Adjustments["MaxOutput"].Position = 9;
            mem.Channels[0].Adjustments["GAverage"].Position = 21;
            mem.Channels[0].Adjustments["GLoud"].Position = 21;
            mem.Channels[0].Adjustments["GAverage"].Position = 21;
            mem.Channels[0].Adjustments["GLoud"].Position = 21;
            mem.Channels[1].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[1].Adjustments["GAverage"].Position = 23;
            mem.Channels[1].Adjustments["GLoud"].Position = 23;
            mem.Channels[1].Adjustments["GAverage"].Position = 23;
            mem.Channels[1].Adjustments["GLoud"].Position = 23;
            mem.Channels[2].Adjustments["MaxOutput"].Position = 6;
            mem.Channels[2].Adjustments["GAverage"].Position = 26;
            mem.Channels[2].Adjustments["GLoud"].Position = 27;
            mem.Channels[2].Adjustments["GAverage"].Position = 26;
            mem.Channels[2].Adjustments["GLoud"].Position = 27;
            mem.Channels[3].Adjustments["MaxOutput"].Position = 6;
            mem.Channels[3].Adjustments["GAverage"].Position = 23;
            mem.Channels[3].Adjustments["GLoud"].Position = 28;
            mem.Channels[3].Adjustments["GAverage"].Position = 23;
            mem.Channels[3].Adjustments["GLoud"].Position = 28;
            mem.Channels[4].Adjustments["MaxOutput"].Position = 8;
            mem.Channels[4].Adjustments["GAverage"].Position = 23;
            mem.Channels[4].Adjustments["GLoud"].Position = 27;
            mem.Channels[4].Adjustments["GAverage"].Position = 23;
            mem.Channels[4].Adjustments["GLoud"].Position = 27;
            mem.Channels[5].Adjustments["MaxOutput"].Position = 7;
            mem.Channels[5].Adjustments["GAverage"].Position = 21;
            mem.Channels[5].Adjustments["GLoud"].Position = 25;
            mem.Channels[5].Adjustments["GAverage"].Position = 21;
            mem.Channels[5].Adjustments["GLoud"].Position = 25;
            mem.Channels[6].Adjustments["MaxOutput"].Position = 5;
            mem.Channels[6].Adjustments["GAverage"].Position = 20;
            mem.Channels[6].Adjustments["GLoud"].Position = 24;
            mem.Channels[6].Adjustments["GAverage"].Position = 20;
            mem.Channels[6].Adjustments["GLoud"].Position = 24;
            mem.Channels[7].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[7].Adjustments["GAverage"].Position = 20;
            mem.Channels[7].Adjustments["GLoud"].Position = 24;
            mem.Channels[7].Adjustments["GAverage"].Position = 20;
            mem.Channels[7].Adjustments["GLoud"].Position = 24;
            mem.Channels[8].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[8].Adjustments["GAverage"].Position = 18;
            mem.Channels[8].Adjustments["GLoud"].Position = 22;
            mem.Channels[8].Adjustments["GAverage"].Position = 18;
            mem.Channels[8].Adjustments["GLoud"].Position = 22;
            // Channels 9 to 11 all drop to MaxOutput 1, as they also do in streaming responses C
            // and D.
            mem.Channels[9].Adjustments["MaxOutput"].Position = 1;
            mem.Channels[9].Adjustments["GAverage"].Position = 15;
            mem.Channels[9].Adjustments["GLoud"].Position = 19;
            mem.Channels[9].Adjustments["GAverage"].Position = 15;
            mem.Channels[9].Adjustments["GLoud"].Position = 19;
            mem.Channels[10].Adjustments["MaxOutput"].Position = 1;
            mem.Channels[10].Adjustments["GAverage"].Position = 13;
            mem.Channels[10].Adjustments["GLoud"].Position = 17;
            mem.Channels[10].Adjustments["GAverage"].Position = 13;
            mem.Channels[10].Adjustments["GLoud"].Position = 17;
            mem.Channels[11].Adjustments["MaxOutput"].Position = 1;
            mem.Channels[11].Adjustments["GAverage"].Position = 17;
            mem.Channels[11].Adjustments["GLoud"].Position = 20;
            mem.Channels[11].Adjustments["GAverage"].Position = 17;
            mem.Channels[11].Adjustments["GLoud"].Position = 20;
        }
        /// <summary>
        /// Applies streaming response C. Band0 to Band5 (14, 17, 18, 16, 17, 15) and Band7 to
        /// Band10 equal the values of non-streaming response C. The two differ only at Band6 (15
        /// against 14) and Band11 (14 against 9).
        /// </summary>
        public static void SetResponseC_StreamBoost(IMemory mem)
        {
            SetCommonStreamingMemoryAdjustments(mem);

            mem.Adjustments["Band0"].Position = 14;
            mem.Adjustments["Band1"].Position = 17;
            mem.Adjustments["Band2"].Position = 18;
            mem.Adjustments["Band3"].Position = 16;
            mem.Adjustments["Band4"].Position = 17;
            mem.Adjustments["Band5"].Position = 15;
            mem.Adjustments["Band6"].Position = 15;
            mem.Adjustments["Band7"].Position = 14;
            mem.Adjustments["Band8"].Position = 12;
            mem.Adjustments["Band9"].Position = 9;
            // Band10 at 8 is the lowest band position written by any streaming response in this
            // file. Band11 then climbs back to 14.
            mem.Adjustments["Band10"].Position = 8;
            mem.Adjustments["Band11"].Position = 14;
            // Channel 0 starts with MaxOutput 8 and GLoud 21, two above GAverage 19. The gap is 1
            // on channel 1, widens to 5 on channels 2, 7 and 9, and is 4 on the rest.
            mem.Channels[0].Adjustments["MaxOutput"].Position = 8;
            mem.Channels[0].Adjustments["GAverage"].Position = 19;
            mem.Channels[0].Adjustments["GLoud"].Position = 21;
            mem.Channels[0].Adjustments["GAverage"].Position = 19;
            mem.Channels[0].Adjustments["GLoud"].Position = 21;
            mem.Channels[1].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[1].Adjustments["GAverage"].Position = 22;
            mem.Channels[1].Adjustments["GLoud"].Position = 23;
            mem.Channels[1].Adjustments["GAverage"].Position = 22;
            mem.Channels[1].Adjustments["GLoud"].Position = 23;
            mem.Channels[2].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[2].Adjustments["GAverage"].Position = 22;
            mem.Channels[2].Adjustments["GLoud"].Position = 27;
            mem.Channels[2].Adjustments["GAverage"].Position = 22;
            mem.Channels[2].Adjustments["GLoud"].Position = 27;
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
            mem.Channels[6].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[6].Adjustments["GAverage"].Position = 19;
            mem.Channels[6].Adjustments["GLoud"].Position = 23;
            mem.Channels[6].Adjustments["GAverage"].Position = 19;
            mem.Channels[6].Adjustments["GLoud"].Position = 23;
            mem.Channels[7].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[7].Adjustments["GAverage"].Position = 17;
            mem.Channels[7].Adjustments["GLoud"].Position = 22;
            mem.Channels[7].Adjustments["GAverage"].Position = 17;
            mem.Channels[7].Adjustments["GLoud"].Position = 22;
            mem.Channels[8].Adjustments["MaxOutput"].Position = 2;
            mem.Channels[8].Adjustments["GAverage"].Position = 16;
            mem.Channels[8].Adjustments["GLoud"].Position = 20;
            mem.Channels[8].Adjustments["GAverage"].Position = 16;
            mem.Channels[8].Adjustments["GLoud"].Position = 20;
            mem.Channels[9].Adjustments["MaxOutput"].Position = 1;
            mem.Channels[9].Adjustments["GAverage"].Position = 12;
            mem.Channels[9].Adjustments["GLoud"].Position = 17;
            mem.Channels[9].Adjustments["GAverage"].Position = 12;
            mem.Channels[9].Adjustments["GLoud"].Position = 17;
            mem.Channels[10].Adjustments["MaxOutput"].Position = 1;
            mem.Channels[10].Adjustments["GAverage"].Position = 11;
            mem.Channels[10].Adjustments["GLoud"].Position = 15;
            mem.Channels[10].Adjustments["GAverage"].Position = 11;
            mem.Channels[10].Adjustments["GLoud"].Position = 15;
            // Channel 11 lifts GAverage to 17 after 12 and 11 on channels 9 and 10, in step with
            // the rise at Band11.
            mem.Channels[11].Adjustments["MaxOutput"].Position = 1;
            mem.Channels[11].Adjustments["GAverage"].Position = 17;
            mem.Channels[11].Adjustments["GLoud"].Position = 21;
            mem.Channels[11].Adjustments["GAverage"].Position = 17;
            mem.Channels[11].Adjustments["GLoud"].Position = 21;
        }
        /// <summary>
        /// Applies streaming response D in the same order as the others. Its Band0 at 11 is the
        /// lowest starting band of the four streaming responses. The bands peak at 17 on Band4 and
        /// reach their low of 9 at Band10.
        /// </summary>
        public static void SetResponseD_StreamBoost(IMemory mem)
        {
            SetCommonStreamingMemoryAdjustments(mem);

            mem.Adjustments["Band0"].Position = 11;
            mem.Adjustments["Band1"].Position = 13;
            mem.Adjustments["Band2"].Position = 16;
            mem.Adjustments["Band3"].Position = 15;
            mem.Adjustments["Band4"].Position = 17;
            mem.Adjustments["Band5"].Position = 15;
            mem.Adjustments["Band6"].Position = 16;
            mem.Adjustments["Band7"].Position = 14;
            mem.Adjustments["Band8"].Position = 13;
            mem.Adjustments["Band9"].Position = 11;
            mem.Adjustments["Band10"].Position = 9;
            mem.Adjustments["Band11"].Position = 14;
            // Channels 0 to 3 put GLoud 5 above GAverage (16/21, 18/23, 20/25, 18/23). Channels 4
            // to 10 narrow the gap to 4, and channel 11 narrows it to 3. MaxOutput here never goes
            // above 7.
            mem.Channels[0].Adjustments["MaxOutput"].Position = 7;
            mem.Channels[0].Adjustments["GAverage"].Position = 16;
            mem.Channels[0].Adjustments["GLoud"].Position = 21;
            mem.Channels[0].Adjustments["GAverage"].Position = 16;
            mem.Channels[0].Adjustments["GLoud"].Position = 21;
            mem.Channels[1].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[1].Adjustments["GAverage"].Position = 18;
            mem.Channels[1].Adjustments["GLoud"].Position = 23;
            mem.Channels[1].Adjustments["GAverage"].Position = 18;
            mem.Channels[1].Adjustments["GLoud"].Position = 23;
            mem.Channels[2].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[2].Adjustments["GAverage"].Position = 20;
            mem.Channels[2].Adjustments["GLoud"].Position = 25;
            mem.Channels[2].Adjustments["GAverage"].Position = 20;
            mem.Channels[2].Adjustments["GLoud"].Position = 25;
            mem.Channels[3].Adjustments["MaxOutput"].Position = 4;
            mem.Channels[3].Adjustments["GAverage"].Position = 18;
            mem.Channels[3].Adjustments["GLoud"].Position = 23;
            mem.Channels[3].Adjustments["GAverage"].Position = 18;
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
            mem.Channels[6].Adjustments["GAverage"].Position = 20;
            mem.Channels[6].Adjustments["GLoud"].Position = 24;
            mem.Channels[6].Adjustments["GAverage"].Position = 20;
            mem.Channels[6].Adjustments["GLoud"].Position = 24;
            mem.Channels[7].Adjustments["MaxOutput"].Position = 3;
            mem.Channels[7].Adjustments["GAverage"].Position = 18;
            mem.Channels[7].Adjustments["GLoud"].Position = 22;
            mem.Channels[7].Adjustments["GAverage"].Position = 18;
            mem.Channels[7].Adjustments["GLoud"].Position = 22;
            mem.Channels[8].Adjustments["MaxOutput"].Position = 2;
            mem.Channels[8].Adjustments["GAverage"].Position = 17;
            mem.Channels[8].Adjustments["GLoud"].Position = 21;
            mem.Channels[8].Adjustments["GAverage"].Position = 17;
            mem.Channels[8].Adjustments["GLoud"].Position = 21;
            mem.Channels[9].Adjustments["MaxOutput"].Position = 1;
            mem.Channels[9].Adjustments["GAverage"].Position = 14;
            mem.Channels[9].Adjustments["GLoud"].Position = 18;
            mem.Channels[9].Adjustments["GAverage"].Position = 14;
            mem.Channels[9].Adjustments["GLoud"].Position = 18;
            mem.Channels[10].Adjustments["MaxOutput"].Position = 1;
            mem.Channels[10].Adjustments["GAverage"].Position = 12;
            mem.Channels[10].Adjustments["GLoud"].Position = 16;
            mem.Channels[10].Adjustments["GAverage"].Position = 12;
            mem.Channels[10].Adjustments["GLoud"].Position = 16;
            // Channel 11 matches the last channel of streaming response B exactly: MaxOutput 1,
            // GAverage 17, GLoud 20.
            mem.Channels[11].Adjustments["MaxOutput"].Position = 1;
            mem.Channels[11].Adjustments["GAverage"].Position = 17;
            mem.Channels[11].Adjustments["GLoud"].Position = 20;
            mem.Channels[11].Adjustments["GAverage"].Position = 17;
            mem.Channels[11].Adjustments["GLoud"].Position = 20;
        }

        /// <summary>
        /// Shared first step of all four streaming responses. It writes ten memory-level positions.
        /// Directionality, FeedbackCancellation, both coil switches and the transient, wind,
        /// machine and monaural noise adjustments get 0. QuietGainReduction gets 1 and
        /// TelecoilMicAttenuation gets 4. It then calls the parent instrument's streaming setter.
        /// It is private and is reached only through the four streaming methods above.
        /// </summary>
        private static void SetCommonStreamingMemoryAdjustments(IMemory mem)
        {
            // Unlike SetCommonMemoryAdjustments, this step does not write
            // FeedbackCancellationSensitivity. That adjustment therefore keeps whatever position
            // the memory already held, such as the 0 left by an earlier non-streaming response.
            mem.Adjustments["Directionality"].Position = 0;
            mem.Adjustments["FeedbackCancellation"].Position = 0;
            mem.Adjustments["AutocoilEnabled"].Position = 0;
            mem.Adjustments["TelecoilEnabled"].Position = 0;
            mem.Adjustments["QuietGainReduction"].Position = 1;
            mem.Adjustments["TransientNoiseReduction"].Position = 0;
            mem.Adjustments["WindNoiseGainReduction"].Position = 0;
            mem.Adjustments["MachineNoiseGainReduction"].Position = 0;
            mem.Adjustments["MonauralNoiseReduction"].Position = 0;
            mem.Adjustments["TelecoilMicAttenuation"].Position = 4;

            // This call comes after all ten memory writes and before the calling method writes its
            // band and channel positions. It is invoked on mem.ParentInstrument rather than on the
            // memory, so whatever it sets belongs to the instrument that owns this memory.
            mem.ParentInstrument.SetDtcSpecificParameters_Streaming();
        }
    }
}
