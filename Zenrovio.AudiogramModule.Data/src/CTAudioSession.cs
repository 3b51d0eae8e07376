/*
 * Resets one audio-session record to a fixed starting state by writing constants into each curve
 * point and measurement-condition set it reaches. CTAudioSession holds no fields, so InitData
 * works only on the record passed in, and the caller keeps ownership of it. The groups are walked
 * in a fixed order: ToneTHR, ToneMCL and ToneUCL audiograms, then ABLB, Stenger, DLI and DLF,
 * SiSi, Decay, and finally SpeechDL, SpeechSRT, SpeechMCL and SpeechUCL. Numeric fields receive
 * -32767 and enum fields receive their No-prefixed member, while AMModSize1 and AMModSize2 receive
 * 1 in each of the 76 condition sets written.
 */
using Zenrovio.AudiogramModule.Data.Audiological;

namespace Zenrovio.AudiogramModule.Data
{
    /// <summary>
    /// Declares no fields and no constructor, so every instance behaves the same. One instance can
    /// initialise any number of records in turn, and a call leaves nothing behind on the object.
    /// </summary>
    public class CTAudioSession
    {
        /// <summary>
        /// Overwrites fields in place and returns nothing. Because the parameter is ref, the caller
        /// passes its own variable; if TAudioSession is a value type, the writes land in that
        /// variable rather than in a copy. The method never assigns audioSession itself. It indexes
        /// existing collections and creates none, so each one must already exist with at least the
        /// lengths the loops reach. A missing or shorter one throws part way through, leaving
        /// earlier groups written and later ones untouched. Calling it twice gives the same result,
        /// since no step reads a value it writes.
        /// </summary>
        public void InitData(ref TAudioSession audioSession)
        {
            // Both counters are shared by all the loops, and their roles swap. In the tone block
            // num picks the audiogram and num1 the point. From the DLI/DLF block onward, num1
            // picks the audiogram and num the point. Each for header resets its counter, so no
            // value carries over from one block to the next.
            int num;
            int num1;
            // For each index 0 to 5, the ToneTHR, ToneMCL and ToneUCL entries at that index are
            // filled together: first their 24 curve points, then their condition sets. With 3
            // types × 6 audiograms × 24 points, the loop writes 432 curve points and 18 condition
            // sets.
            for (num = 0; num < 6; num++)
            {
                // Curve points 0 to 23 are written. A curve with more than 24 entries keeps its
                // later points unchanged, and one with fewer throws when num1 reaches its length.
                for (num1 = 0; num1 < 24; num1++)
                {
                    // Each tone point carries two frequency/intensity pairs, suffixed 1 and 2.
                    // Both sides receive -32767, so neither keeps data from before the reset.
                    audioSession.ToneTHRAudiogram[num].Curve[num1].Freq1 = -32767;
                    audioSession.ToneTHRAudiogram[num].Curve[num1].Freq2 = -32767;
                    // The intensities follow the frequencies, but no assignment reads another
                    // field. The order of these writes within a point therefore has no effect on
                    // the result.
                    audioSession.ToneTHRAudiogram[num].Curve[num1].Intensity1 = -32767;
                    audioSession.ToneTHRAudiogram[num].Curve[num1].Intensity2 = -32767;
                    // Status is the only non-numeric field on a tone point, and it is set to
                    // TPointStatus.NoStatus rather than to -32767.
                    audioSession.ToneTHRAudiogram[num].Curve[num1].Status = TPointStatus.NoStatus;

                    // ToneMCL points receive the same five values as ToneTHR at the same
                    // [num][num1] position. After the loop, the three tone types hold identical
                    // contents.
                    audioSession.ToneMCLAudiogram[num].Curve[num1].Freq1 = -32767;
                    audioSession.ToneMCLAudiogram[num].Curve[num1].Freq2 = -32767;
                    audioSession.ToneMCLAudiogram[num].Curve[num1].Intensity1 = -32767;
                    audioSession.ToneMCLAudiogram[num].Curve[num1].Intensity2 = -32767;
                    audioSession.ToneMCLAudiogram[num].Curve[num1].Status = TPointStatus.NoStatus;

                    // ToneUCL completes the trio. For num = 2 and num1 = 7, for example,
                    // ToneTHRAudiogram[2].Curve[7], ToneMCLAudiogram[2].Curve[7] and
                    // ToneUCLAudiogram[2].Curve[7] are all written in the same iteration.
                    audioSession.ToneUCLAudiogram[num].Curve[num1].Freq1 = -32767;
                    audioSession.ToneUCLAudiogram[num].Curve[num1].Freq2 = -32767;
                    audioSession.ToneUCLAudiogram[num].Curve[num1].Intensity1 = -32767;
                    audioSession.ToneUCLAudiogram[num].Curve[num1].Intensity2 = -32767;
                    audioSession.ToneUCLAudiogram[num].Curve[num1].Status = TPointStatus.NoStatus;
                }

                // Once all 24 points of index num are done, the ToneTHR condition set follows. It
                // takes 34 assignments covering 17 field pairs, each suffixed 1 and 2, and opens
                // with the AMModSize pair.
                audioSession.ToneTHRAudiogram[num].MeasCond.AMModSize1 = 1;
                audioSession.ToneTHRAudiogram[num].MeasCond.AMModSize2 = 1;
                // Eight of the pairs are enums: AUXParm, Condition, dBWeighting, PresentType,
                // SignalOutput, SignalType, TransCalStand and TransType. Each is set to the
                // No-prefixed member of its own enum type.
                audioSession.ToneTHRAudiogram[num].MeasCond.AUXParm1 = TAUXParm.NoAUXParm;
                audioSession.ToneTHRAudiogram[num].MeasCond.AUXParm2 = TAUXParm.NoAUXParm;
                audioSession.ToneTHRAudiogram[num].MeasCond.Condition1 = TCondition.NoCondition;
                audioSession.ToneTHRAudiogram[num].MeasCond.Condition2 = TCondition.NoCondition;
                audioSession.ToneTHRAudiogram[num].MeasCond.dBWeighting1 = TdBWeighting.NodBWeighting;
                audioSession.ToneTHRAudiogram[num].MeasCond.dBWeighting2 = TdBWeighting.NodBWeighting;
                // Apart from AMModSize, eight numeric pairs remain: FMModSize, OffTime, OnTime,
                // PulseDutyCycle, PulseModFreq, SiSiParm, WarbleModFreq and WarbleModSize. All of
                // them receive -32767. The pairs are listed in case-insensitive alphabetical order
                // of field name, which makes a missing field easy to spot when comparing blocks.
                audioSession.ToneTHRAudiogram[num].MeasCond.FMModSize1 = -32767;
                audioSession.ToneTHRAudiogram[num].MeasCond.FMModSize2 = -32767;
                audioSession.ToneTHRAudiogram[num].MeasCond.OffTime1 = -32767;
                audioSession.ToneTHRAudiogram[num].MeasCond.OffTime2 = -32767;
                // OnTime and OffTime are separate pairs. Both get -32767, so the on and off times
                // of side 1 and side 2 hold the same value after reset.
                audioSession.ToneTHRAudiogram[num].MeasCond.OnTime1 = -32767;
                audioSession.ToneTHRAudiogram[num].MeasCond.OnTime2 = -32767;
                audioSession.ToneTHRAudiogram[num].MeasCond.PresentType1 = TPresentType.NoPresentType;
                audioSession.ToneTHRAudiogram[num].MeasCond.PresentType2 = TPresentType.NoPresentType;
                audioSession.ToneTHRAudiogram[num].MeasCond.PulseDutyCycle1 = -32767;
                audioSession.ToneTHRAudiogram[num].MeasCond.PulseDutyCycle2 = -32767;
                audioSession.ToneTHRAudiogram[num].MeasCond.PulseModFreq1 = -32767;
                audioSession.ToneTHRAudiogram[num].MeasCond.PulseModFreq2 = -32767;
                // SignalOutput and SignalType take different enum types, TSignalOutput and
                // TSignal, each reset to its own No-prefixed member.
                audioSession.ToneTHRAudiogram[num].MeasCond.SignalOutput1 = TSignalOutput.NoSignalOutput;
                audioSession.ToneTHRAudiogram[num].MeasCond.SignalOutput2 = TSignalOutput.NoSignalOutput;
                audioSession.ToneTHRAudiogram[num].MeasCond.SignalType1 = TSignal.NoSignal;
                audioSession.ToneTHRAudiogram[num].MeasCond.SignalType2 = TSignal.NoSignal;
                // SiSiParm is reset here as well as in the SiSi sets. Each condition block writes
                // the same 17 pairs regardless of audiogram type, so no block has a shorter field
                // list.
                audioSession.ToneTHRAudiogram[num].MeasCond.SiSiParm1 = -32767;
                audioSession.ToneTHRAudiogram[num].MeasCond.SiSiParm2 = -32767;
                // TransCalStand and TransType are likewise separate enums, TTransCalStand and
                // TTransType, each reset to its own No-prefixed member.
                audioSession.ToneTHRAudiogram[num].MeasCond.TransCalStand1 = TTransCalStand.NoTransCalStand;
                audioSession.ToneTHRAudiogram[num].MeasCond.TransCalStand2 = TTransCalStand.NoTransCalStand;
                audioSession.ToneTHRAudiogram[num].MeasCond.TransType1 = TTransType.NoTransType;
                audioSession.ToneTHRAudiogram[num].MeasCond.TransType2 = TTransType.NoTransType;
                // WarbleModFreq and WarbleModSize close every block. Both pairs receive -32767,
                // unlike the AMModSize pair that opens it.
                audioSession.ToneTHRAudiogram[num].MeasCond.WarbleModFreq1 = -32767;
                audioSession.ToneTHRAudiogram[num].MeasCond.WarbleModFreq2 = -32767;
                audioSession.ToneTHRAudiogram[num].MeasCond.WarbleModSize1 = -32767;
                audioSession.ToneTHRAudiogram[num].MeasCond.WarbleModSize2 = -32767;

                // ToneMCL conditions at the same index get the same 34 assignments as ToneTHR. A
                // field added to the condition type has to be added to each of the 76 blocks in
                // this method; otherwise this method leaves that field unchanged.
                audioSession.ToneMCLAudiogram[num].MeasCond.AMModSize1 = 1;
                audioSession.ToneMCLAudiogram[num].MeasCond.AMModSize2 = 1;
                audioSession.ToneMCLAudiogram[num].MeasCond.AUXParm1 = TAUXParm.NoAUXParm;
                audioSession.ToneMCLAudiogram[num].MeasCond.AUXParm2 = TAUXParm.NoAUXParm;
                audioSession.ToneMCLAudiogram[num].MeasCond.Condition1 = TCondition.NoCondition;
                audioSession.ToneMCLAudiogram[num].MeasCond.Condition2 = TCondition.NoCondition;
                audioSession.ToneMCLAudiogram[num].MeasCond.dBWeighting1 = TdBWeighting.NodBWeighting;
                audioSession.ToneMCLAudiogram[num].MeasCond.dBWeighting2 = TdBWeighting.NodBWeighting;
                audioSession.ToneMCLAudiogram[num].MeasCond.FMModSize1 = -32767;
                audioSession.ToneMCLAudiogram[num].MeasCond.FMModSize2 = -32767;
                audioSession.ToneMCLAudiogram[num].MeasCond.OffTime1 = -32767;
                audioSession.ToneMCLAudiogram[num].MeasCond.OffTime2 = -32767;
                audioSession.ToneMCLAudiogram[num].MeasCond.OnTime1 = -32767;
                audioSession.ToneMCLAudiogram[num].MeasCond.OnTime2 = -32767;
                audioSession.ToneMCLAudiogram[num].MeasCond.PresentType1 = TPresentType.NoPresentType;
                audioSession.ToneMCLAudiogram[num].MeasCond.PresentType2 = TPresentType.NoPresentType;
                audioSession.ToneMCLAudiogram[num].MeasCond.PulseDutyCycle1 = -32767;
                audioSession.ToneMCLAudiogram[num].MeasCond.PulseDutyCycle2 = -32767;
                audioSession.ToneMCLAudiogram[num].MeasCond.PulseModFreq1 = -32767;
                audioSession.ToneMCLAudiogram[num].MeasCond.PulseModFreq2 = -32767;
                audioSession.ToneMCLAudiogram[num].MeasCond.SignalOutput1 = TSignalOutput.NoSignalOutput;
                audioSession.ToneMCLAudiogram[num].MeasCond.SignalOutput2 = TSignalOutput.NoSignalOutput;
                audioSession.ToneMCLAudiogram[num].MeasCond.SignalType1 = TSignal.NoSignal;
                audioSession.ToneMCLAudiogram[num].MeasCond.SignalType2 = TSignal.NoSignal;
                audioSession.ToneMCLAudiogram[num].MeasCond.SiSiParm1 = -32767;
                audioSession.ToneMCLAudiogram[num].MeasCond.SiSiParm2 = -32767;
                audioSession.ToneMCLAudiogram[num].MeasCond.TransCalStand1 = TTransCalStand.NoTransCalStand;
                audioSession.ToneMCLAudiogram[num].MeasCond.TransCalStand2 = TTransCalStand.NoTransCalStand;
                audioSession.ToneMCLAudiogram[num].MeasCond.TransType1 = TTransType.NoTransType;
                audioSession.ToneMCLAudiogram[num].MeasCond.TransType2 = TTransType.NoTransType;
                audioSession.ToneMCLAudiogram[num].MeasCond.WarbleModFreq1 = -32767;
                audioSession.ToneMCLAudiogram[num].MeasCond.WarbleModFreq2 = -32767;
                audioSession.ToneMCLAudiogram[num].MeasCond.WarbleModSize1 = -32767;
                audioSession.ToneMCLAudiogram[num].MeasCond.WarbleModSize2 = -32767;

                // ToneUCL conditions finish the work for this index. When num reaches 6 the outer
                // loop exits, with 18 condition sets written.
                audioSession.ToneUCLAudiogram[num].MeasCond.AMModSize1 = 1;
                audioSession.ToneUCLAudiogram[num].MeasCond.AMModSize2 = 1;
                audioSession.ToneUCLAudiogram[num].MeasCond.AUXParm1 = TAUXParm.NoAUXParm;
                audioSession.ToneUCLAudiogram[num].MeasCond.AUXParm2 = TAUXParm.NoAUXParm;
                audioSession.ToneUCLAudiogram[num].MeasCond.Condition1 = TCondition.NoCondition;
                audioSession.ToneUCLAudiogram[num].MeasCond.Condition2 = TCondition.NoCondition;
                audioSession.ToneUCLAudiogram[num].MeasCond.dBWeighting1 = TdBWeighting.NodBWeighting;
                audioSession.ToneUCLAudiogram[num].MeasCond.dBWeighting2 = TdBWeighting.NodBWeighting;
                audioSession.ToneUCLAudiogram[num].MeasCond.FMModSize1 = -32767;
                audioSession.ToneUCLAudiogram[num].MeasCond.FMModSize2 = -32767;
                audioSession.ToneUCLAudiogram[num].MeasCond.OffTime1 = -32767;
                audioSession.ToneUCLAudiogram[num].MeasCond.OffTime2 = -32767;
                audioSession.ToneUCLAudiogram[num].MeasCond.OnTime1 = -32767;
                audioSession.ToneUCLAudiogram[num].MeasCond.OnTime2 = -32767;
                audioSession.ToneUCLAudiogram[num].MeasCond.PresentType1 = TPresentType.NoPresentType;
                audioSession.ToneUCLAudiogram[num].MeasCond.PresentType2 = TPresentType.NoPresentType;
                audioSession.ToneUCLAudiogram[num].MeasCond.PulseDutyCycle1 = -32767;
                audioSession.ToneUCLAudiogram[num].MeasCond.PulseDutyCycle2 = -32767;
                audioSession.ToneUCLAudiogram[num].MeasCond.PulseModFreq1 = -32767;
                audioSession.ToneUCLAudiogram[num].MeasCond.PulseModFreq2 = -32767;
                audioSession.ToneUCLAudiogram[num].MeasCond.SignalOutput1 = TSignalOutput.NoSignalOutput;
                audioSession.ToneUCLAudiogram[num].MeasCond.SignalOutput2 = TSignalOutput.NoSignalOutput;
                audioSession.ToneUCLAudiogram[num].MeasCond.SignalType1 = TSignal.NoSignal;
                audioSession.ToneUCLAudiogram[num].MeasCond.SignalType2 = TSignal.NoSignal;
                audioSession.ToneUCLAudiogram[num].MeasCond.SiSiParm1 = -32767;
                audioSession.ToneUCLAudiogram[num].MeasCond.SiSiParm2 = -32767;
                audioSession.ToneUCLAudiogram[num].MeasCond.TransCalStand1 = TTransCalStand.NoTransCalStand;
                audioSession.ToneUCLAudiogram[num].MeasCond.TransCalStand2 = TTransCalStand.NoTransCalStand;
                audioSession.ToneUCLAudiogram[num].MeasCond.TransType1 = TTransType.NoTransType;
                audioSession.ToneUCLAudiogram[num].MeasCond.TransType2 = TTransType.NoTransType;
                audioSession.ToneUCLAudiogram[num].MeasCond.WarbleModFreq1 = -32767;
                audioSession.ToneUCLAudiogram[num].MeasCond.WarbleModFreq2 = -32767;
                audioSession.ToneUCLAudiogram[num].MeasCond.WarbleModSize1 = -32767;
                audioSession.ToneUCLAudiogram[num].MeasCond.WarbleModSize2 = -32767;
            }

            // ABLB uses a longer curve: 192 points, 0 to 191, which is eight times the 24 used by
            // the tone, Stenger, DLI, DLF, SiSi and SpeechDL/SRT curves. Only ABLBAudiogram[0] is
            // written. The collection needs at least one element, and any further elements are
            // left unchanged.
            for (num = 0; num < 192; num++)
            {
                // ABLB points have the same five fields as tone points: two frequency/intensity
                // pairs plus Status.
                audioSession.ABLBAudiogram[0].Curve[num].Freq1 = -32767;
                audioSession.ABLBAudiogram[0].Curve[num].Freq2 = -32767;
                audioSession.ABLBAudiogram[0].Curve[num].Intensity1 = -32767;
                audioSession.ABLBAudiogram[0].Curve[num].Intensity2 = -32767;
                audioSession.ABLBAudiogram[0].Curve[num].Status = TPointStatus.NoStatus;
            }
            // The single ABLB condition set is written once, after the point loop. MeasCond is a
            // member of the audiogram, not of each point.
            audioSession.ABLBAudiogram[0].MeasCond.AMModSize1 = 1;
            audioSession.ABLBAudiogram[0].MeasCond.AMModSize2 = 1;
            audioSession.ABLBAudiogram[0].MeasCond.AUXParm1 = TAUXParm.NoAUXParm;
            audioSession.ABLBAudiogram[0].MeasCond.AUXParm2 = TAUXParm.NoAUXParm;
            audioSession.ABLBAudiogram[0].MeasCond.Condition1 = TCondition.NoCondition;
            audioSession.ABLBAudiogram[0].MeasCond.Condition2 = TCondition.NoCondition;
            audioSession.ABLBAudiogram[0].MeasCond.dBWeighting1 = TdBWeighting.NodBWeighting;
            audioSession.ABLBAudiogram[0].MeasCond.dBWeighting2 = TdBWeighting.NodBWeighting;
            audioSession.ABLBAudiogram[0].MeasCond.FMModSize1 = -32767;
            audioSession.ABLBAudiogram[0].MeasCond.FMModSize2 = -32767;
            audioSession.ABLBAudiogram[0].MeasCond.OffTime1 = -32767;
            audioSession.ABLBAudiogram[0].MeasCond.OffTime2 = -32767;
            audioSession.ABLBAudiogram[0].MeasCond.OnTime1 = -32767;
            audioSession.ABLBAudiogram[0].MeasCond.OnTime2 = -32767;
            audioSession.ABLBAudiogram[0].MeasCond.PresentType1 = TPresentType.NoPresentType;
            audioSession.ABLBAudiogram[0].MeasCond.PresentType2 = TPresentType.NoPresentType;
            audioSession.ABLBAudiogram[0].MeasCond.PulseDutyCycle1 = -32767;
            audioSession.ABLBAudiogram[0].MeasCond.PulseDutyCycle2 = -32767;
            audioSession.ABLBAudiogram[0].MeasCond.PulseModFreq1 = -32767;
            audioSession.ABLBAudiogram[0].MeasCond.PulseModFreq2 = -32767;
            audioSession.ABLBAudiogram[0].MeasCond.SignalOutput1 = TSignalOutput.NoSignalOutput;
            audioSession.ABLBAudiogram[0].MeasCond.SignalOutput2 = TSignalOutput.NoSignalOutput;
            audioSession.ABLBAudiogram[0].MeasCond.SignalType1 = TSignal.NoSignal;
            audioSession.ABLBAudiogram[0].MeasCond.SignalType2 = TSignal.NoSignal;
            audioSession.ABLBAudiogram[0].MeasCond.SiSiParm1 = -32767;
            audioSession.ABLBAudiogram[0].MeasCond.SiSiParm2 = -32767;
            audioSession.ABLBAudiogram[0].MeasCond.TransCalStand1 = TTransCalStand.NoTransCalStand;
            audioSession.ABLBAudiogram[0].MeasCond.TransCalStand2 = TTransCalStand.NoTransCalStand;
            audioSession.ABLBAudiogram[0].MeasCond.TransType1 = TTransType.NoTransType;
            audioSession.ABLBAudiogram[0].MeasCond.TransType2 = TTransType.NoTransType;
            audioSession.ABLBAudiogram[0].MeasCond.WarbleModFreq1 = -32767;
            audioSession.ABLBAudiogram[0].MeasCond.WarbleModFreq2 = -32767;
            audioSession.ABLBAudiogram[0].MeasCond.WarbleModSize1 = -32767;
            audioSession.ABLBAudiogram[0].MeasCond.WarbleModSize2 = -32767;

            // Stenger has the same shape as ABLB, with a single audiogram at index 0, but its
            // curve has 24 points instead of 192.
            for (num = 0; num < 24; num++)
            {
                audioSession.StengerAudiogram[0].Curve[num].Freq1 = -32767;
                audioSession.StengerAudiogram[0].Curve[num].Freq2 = -32767;
                audioSession.StengerAudiogram[0].Curve[num].Intensity1 = -32767;
                audioSession.StengerAudiogram[0].Curve[num].Intensity2 = -32767;
                audioSession.StengerAudiogram[0].Curve[num].Status = TPointStatus.NoStatus;
            }
            // As with ABLB, the condition set of StengerAudiogram[0] follows its point loop and is
            // written exactly once.
            audioSession.StengerAudiogram[0].MeasCond.AMModSize1 = 1;
            audioSession.StengerAudiogram[0].MeasCond.AMModSize2 = 1;
            audioSession.StengerAudiogram[0].MeasCond.AUXParm1 = TAUXParm.NoAUXParm;
            audioSession.StengerAudiogram[0].MeasCond.AUXParm2 = TAUXParm.NoAUXParm;
            audioSession.StengerAudiogram[0].MeasCond.Condition1 = TCondition.NoCondition;
            audioSession.StengerAudiogram[0].MeasCond.Condition2 = TCondition.NoCondition;
            audioSession.StengerAudiogram[0].MeasCond.dBWeighting1 = TdBWeighting.NodBWeighting;
            audioSession.StengerAudiogram[0].MeasCond.dBWeighting2 = TdBWeighting.NodBWeighting;
            audioSession.StengerAudiogram[0].MeasCond.FMModSize1 = -32767;
            audioSession.StengerAudiogram[0].MeasCond.FMModSize2 = -32767;
            audioSession.StengerAudiogram[0].MeasCond.OffTime1 = -32767;
            audioSession.StengerAudiogram[0].MeasCond.OffTime2 = -32767;
            audioSession.StengerAudiogram[0].MeasCond.OnTime1 = -32767;
            audioSession.StengerAudiogram[0].MeasCond.OnTime2 = -32767;
            audioSession.StengerAudiogram[0].MeasCond.PresentType1 = TPresentType.NoPresentType;
            audioSession.StengerAudiogram[0].MeasCond.PresentType2 = TPresentType.NoPresentType;
            audioSession.StengerAudiogram[0].MeasCond.PulseDutyCycle1 = -32767;
            audioSession.StengerAudiogram[0].MeasCond.PulseDutyCycle2 = -32767;
            audioSession.StengerAudiogram[0].MeasCond.PulseModFreq1 = -32767;
            audioSession.StengerAudiogram[0].MeasCond.PulseModFreq2 = -32767;
            audioSession.StengerAudiogram[0].MeasCond.SignalOutput1 = TSignalOutput.NoSignalOutput;
            audioSession.StengerAudiogram[0].MeasCond.SignalOutput2 = TSignalOutput.NoSignalOutput;
            audioSession.StengerAudiogram[0].MeasCond.SignalType1 = TSignal.NoSignal;
            audioSession.StengerAudiogram[0].MeasCond.SignalType2 = TSignal.NoSignal;
            audioSession.StengerAudiogram[0].MeasCond.SiSiParm1 = -32767;
            audioSession.StengerAudiogram[0].MeasCond.SiSiParm2 = -32767;
            audioSession.StengerAudiogram[0].MeasCond.TransCalStand1 = TTransCalStand.NoTransCalStand;
            audioSession.StengerAudiogram[0].MeasCond.TransCalStand2 = TTransCalStand.NoTransCalStand;
            audioSession.StengerAudiogram[0].MeasCond.TransType1 = TTransType.NoTransType;
            audioSession.StengerAudiogram[0].MeasCond.TransType2 = TTransType.NoTransType;
            audioSession.StengerAudiogram[0].MeasCond.WarbleModFreq1 = -32767;
            audioSession.StengerAudiogram[0].MeasCond.WarbleModFreq2 = -32767;
            audioSession.StengerAudiogram[0].MeasCond.WarbleModSize1 = -32767;
            audioSession.StengerAudiogram[0].MeasCond.WarbleModSize2 = -32767;

            // DLI and DLF are handled together, for two audiograms each (num1 = 0 and 1). From
            // here on, num1 selects the audiogram and num the point, the reverse of the tone
            // block; an edit copied from the tone loop must swap the counters. Each pass writes 2
            // × 24 points and 2 condition sets, giving 96 points and 4 sets overall.
            for (num1 = 0; num1 < 2; num1++)
            {
                // Points 0 to 23 of DLI and DLF at the same audiogram index are written in the
                // same iteration.
                for (num = 0; num < 24; num++)
                {
                    // DLI points add ModSize to the five tone-point fields, so each point gets six
                    // writes.
                    audioSession.DLIAudiogram[num1].Curve[num].Freq1 = -32767;
                    audioSession.DLIAudiogram[num1].Curve[num].Freq2 = -32767;
                    audioSession.DLIAudiogram[num1].Curve[num].Intensity1 = -32767;
                    audioSession.DLIAudiogram[num1].Curve[num].Intensity2 = -32767;
                    // ModSize is a field of the point and is separate from the AMModSize,
                    // FMModSize and WarbleModSize pairs in the condition set. The point field gets
                    // -32767, while AMModSize in the set gets 1.
                    audioSession.DLIAudiogram[num1].Curve[num].ModSize = -32767;
                    audioSession.DLIAudiogram[num1].Curve[num].Status = TPointStatus.NoStatus;

                    // DLF points have the same six fields as DLI, including ModSize and Status.
                    audioSession.DLFAudiogram[num1].Curve[num].Freq1 = -32767;
                    audioSession.DLFAudiogram[num1].Curve[num].Freq2 = -32767;
                    audioSession.DLFAudiogram[num1].Curve[num].Intensity1 = -32767;
                    audioSession.DLFAudiogram[num1].Curve[num].Intensity2 = -32767;
                    audioSession.DLFAudiogram[num1].Curve[num].ModSize = -32767;
                    audioSession.DLFAudiogram[num1].Curve[num].Status = TPointStatus.NoStatus;
                }

                // The DLI condition set for audiogram num1 is written after all 24 of its points.
                audioSession.DLIAudiogram[num1].MeasCond.AMModSize1 = 1;
                audioSession.DLIAudiogram[num1].MeasCond.AMModSize2 = 1;
                audioSession.DLIAudiogram[num1].MeasCond.AUXParm1 = TAUXParm.NoAUXParm;
                audioSession.DLIAudiogram[num1].MeasCond.AUXParm2 = TAUXParm.NoAUXParm;
                audioSession.DLIAudiogram[num1].MeasCond.Condition1 = TCondition.NoCondition;
                audioSession.DLIAudiogram[num1].MeasCond.Condition2 = TCondition.NoCondition;
                audioSession.DLIAudiogram[num1].MeasCond.dBWeighting1 = TdBWeighting.NodBWeighting;
                audioSession.DLIAudiogram[num1].MeasCond.dBWeighting2 = TdBWeighting.NodBWeighting;
                audioSession.DLIAudiogram[num1].MeasCond.FMModSize1 = -32767;
                audioSession.DLIAudiogram[num1].MeasCond.FMModSize2 = -32767;
                audioSession.DLIAudiogram[num1].MeasCond.OffTime1 = -32767;
                audioSession.DLIAudiogram[num1].MeasCond.OffTime2 = -32767;
                audioSession.DLIAudiogram[num1].MeasCond.OnTime1 = -32767;
                audioSession.DLIAudiogram[num1].MeasCond.OnTime2 = -32767;
                audioSession.DLIAudiogram[num1].MeasCond.PresentType1 = TPresentType.NoPresentType;
                audioSession.DLIAudiogram[num1].MeasCond.PresentType2 = TPresentType.NoPresentType;
                audioSession.DLIAudiogram[num1].MeasCond.PulseDutyCycle1 = -32767;
                audioSession.DLIAudiogram[num1].MeasCond.PulseDutyCycle2 = -32767;
                audioSession.DLIAudiogram[num1].MeasCond.PulseModFreq1 = -32767;
                audioSession.DLIAudiogram[num1].MeasCond.PulseModFreq2 = -32767;
                audioSession.DLIAudiogram[num1].MeasCond.SignalOutput1 = TSignalOutput.NoSignalOutput;
                audioSession.DLIAudiogram[num1].MeasCond.SignalOutput2 = TSignalOutput.NoSignalOutput;
                audioSession.DLIAudiogram[num1].MeasCond.SignalType1 = TSignal.NoSignal;
                audioSession.DLIAudiogram[num1].MeasCond.SignalType2 = TSignal.NoSignal;
                audioSession.DLIAudiogram[num1].MeasCond.SiSiParm1 = -32767;
                audioSession.DLIAudiogram[num1].MeasCond.SiSiParm2 = -32767;
                audioSession.DLIAudiogram[num1].MeasCond.TransCalStand1 = TTransCalStand.NoTransCalStand;
                audioSession.DLIAudiogram[num1].MeasCond.TransCalStand2 = TTransCalStand.NoTransCalStand;
                audioSession.DLIAudiogram[num1].MeasCond.TransType1 = TTransType.NoTransType;
                audioSession.DLIAudiogram[num1].MeasCond.TransType2 = TTransType.NoTransType;
                audioSession.DLIAudiogram[num1].MeasCond.WarbleModFreq1 = -32767;
                audioSession.DLIAudiogram[num1].MeasCond.WarbleModFreq2 = -32767;
                audioSession.DLIAudiogram[num1].MeasCond.WarbleModSize1 = -32767;
                audioSession.DLIAudiogram[num1].MeasCond.WarbleModSize2 = -32767;

                // The DLF condition set follows. After num1 = 1 completes, indexes 0 and 1 of
                // DLIAudiogram and DLFAudiogram are fully written, and any higher indexes are left
                // unchanged.
                audioSession.DLFAudiogram[num1].MeasCond.AMModSize1 = 1;
                audioSession.DLFAudiogram[num1].MeasCond.AMModSize2 = 1;
                audioSession.DLFAudiogram[num1].MeasCond.AUXParm1 = TAUXParm.NoAUXParm;
                audioSession.DLFAudiogram[num1].MeasCond.AUXParm2 = TAUXParm.NoAUXParm;
                audioSession.DLFAudiogram[num1].MeasCond.Condition1 = TCondition.NoCondition;
                audioSession.DLFAudiogram[num1].MeasCond.Condition2 = TCondition.NoCondition;
                audioSession.DLFAudiogram[num1].MeasCond.dBWeighting1 = TdBWeighting.NodBWeighting;
                audioSession.DLFAudiogram[num1].MeasCond.dBWeighting2 = TdBWeighting.NodBWeighting;
                audioSession.DLFAudiogram[num1].MeasCond.FMModSize1 = -32767;
                audioSession.DLFAudiogram[num1].MeasCond.FMModSize2 = -32767;
                audioSession.DLFAudiogram[num1].MeasCond.OffTime1 = -32767;
                audioSession.DLFAudiogram[num1].MeasCond.OffTime2 = -32767;
                audioSession.DLFAudiogram[num1].MeasCond.OnTime1 = -32767;
                audioSession.DLFAudiogram[num1].MeasCond.OnTime2 = -32767;
                audioSession.DLFAudiogram[num1].MeasCond.PresentType1 = TPresentType.NoPresentType;
                audioSession.DLFAudiogram[num1].MeasCond.PresentType2 = TPresentType.NoPresentType;
                audioSession.DLFAudiogram[num1].MeasCond.PulseDutyCycle1 = -32767;
                audioSession.DLFAudiogram[num1].MeasCond.PulseDutyCycle2 = -32767;
                audioSession.DLFAudiogram[num1].MeasCond.PulseModFreq1 = -32767;
                audioSession.DLFAudiogram[num1].MeasCond.PulseModFreq2 = -32767;
                audioSession.DLFAudiogram[num1].MeasCond.SignalOutput1 = TSignalOutput.NoSignalOutput;
                audioSession.DLFAudiogram[num1].MeasCond.SignalOutput2 = TSignalOutput.NoSignalOutput;
                audioSession.DLFAudiogram[num1].MeasCond.SignalType1 = TSignal.NoSignal;
                audioSession.DLFAudiogram[num1].MeasCond.SignalType2 = TSignal.NoSignal;
                audioSession.DLFAudiogram[num1].MeasCond.SiSiParm1 = -32767;
                audioSession.DLFAudiogram[num1].MeasCond.SiSiParm2 = -32767;
                audioSession.DLFAudiogram[num1].MeasCond.TransCalStand1 = TTransCalStand.NoTransCalStand;
                audioSession.DLFAudiogram[num1].MeasCond.TransCalStand2 = TTransCalStand.NoTransCalStand;
                audioSession.DLFAudiogram[num1].MeasCond.TransType1 = TTransType.NoTransType;
                audioSession.DLFAudiogram[num1].MeasCond.TransType2 = TTransType.NoTransType;
                audioSession.DLFAudiogram[num1].MeasCond.WarbleModFreq1 = -32767;
                audioSession.DLFAudiogram[num1].MeasCond.WarbleModFreq2 = -32767;
                audioSession.DLFAudiogram[num1].MeasCond.WarbleModSize1 = -32767;
                audioSession.DLFAudiogram[num1].MeasCond.WarbleModSize2 = -32767;
            }

            // SiSi has two audiograms of 24 points each, the same shape as DLI/DLF, giving 48
            // points and 2 condition sets.
            for (num1 = 0; num1 < 2; num1++)
            {
                for (num = 0; num < 24; num++)
                {
                    // No Status is written for SiSi points. Besides the two frequency/intensity
                    // pairs, they carry ModSize, NOFHits and NOFIncrements, so each point gets
                    // seven numeric writes, all -32767.
                    audioSession.SiSiAudiogram[num1].Curve[num].Freq1 = -32767;
                    audioSession.SiSiAudiogram[num1].Curve[num].Freq2 = -32767;
                    audioSession.SiSiAudiogram[num1].Curve[num].Intensity1 = -32767;
                    audioSession.SiSiAudiogram[num1].Curve[num].Intensity2 = -32767;
                    audioSession.SiSiAudiogram[num1].Curve[num].ModSize = -32767;
                    // NOFHits and NOFIncrements receive -32767, like the other numeric fields, and
                    // not 0.
                    audioSession.SiSiAudiogram[num1].Curve[num].NOFHits = -32767;
                    audioSession.SiSiAudiogram[num1].Curve[num].NOFIncrements = -32767;
                }

                // The SiSi condition set contains SiSiParm1 and SiSiParm2 as well, reset to -32767
                // here just as in every other set.
                audioSession.SiSiAudiogram[num1].MeasCond.AMModSize1 = 1;
                audioSession.SiSiAudiogram[num1].MeasCond.AMModSize2 = 1;
                audioSession.SiSiAudiogram[num1].MeasCond.AUXParm1 = TAUXParm.NoAUXParm;
                audioSession.SiSiAudiogram[num1].MeasCond.AUXParm2 = TAUXParm.NoAUXParm;
                audioSession.SiSiAudiogram[num1].MeasCond.Condition1 = TCondition.NoCondition;
                audioSession.SiSiAudiogram[num1].MeasCond.Condition2 = TCondition.NoCondition;
                audioSession.SiSiAudiogram[num1].MeasCond.dBWeighting1 = TdBWeighting.NodBWeighting;
                audioSession.SiSiAudiogram[num1].MeasCond.dBWeighting2 = TdBWeighting.NodBWeighting;
                audioSession.SiSiAudiogram[num1].MeasCond.FMModSize1 = -32767;
                audioSession.SiSiAudiogram[num1].MeasCond.FMModSize2 = -32767;
                audioSession.SiSiAudiogram[num1].MeasCond.OffTime1 = -32767;
                audioSession.SiSiAudiogram[num1].MeasCond.OffTime2 = -32767;
                audioSession.SiSiAudiogram[num1].MeasCond.OnTime1 = -32767;
                audioSession.SiSiAudiogram[num1].MeasCond.OnTime2 = -32767;
                audioSession.SiSiAudiogram[num1].MeasCond.PresentType1 = TPresentType.NoPresentType;
                audioSession.SiSiAudiogram[num1].MeasCond.PresentType2 = TPresentType.NoPresentType;
                audioSession.SiSiAudiogram[num1].MeasCond.PulseDutyCycle1 = -32767;
                audioSession.SiSiAudiogram[num1].MeasCond.PulseDutyCycle2 = -32767;
                audioSession.SiSiAudiogram[num1].MeasCond.PulseModFreq1 = -32767;
                audioSession.SiSiAudiogram[num1].MeasCond.PulseModFreq2 = -32767;
                audioSession.SiSiAudiogram[num1].MeasCond.SignalOutput1 = TSignalOutput.NoSignalOutput;
                audioSession.SiSiAudiogram[num1].MeasCond.SignalOutput2 = TSignalOutput.NoSignalOutput;
                audioSession.SiSiAudiogram[num1].MeasCond.SignalType1 = TSignal.NoSignal;
                audioSession.SiSiAudiogram[num1].MeasCond.SignalType2 = TSignal.NoSignal;
                audioSession.SiSiAudiogram[num1].MeasCond.SiSiParm1 = -32767;
                audioSession.SiSiAudiogram[num1].MeasCond.SiSiParm2 = -32767;
                audioSession.SiSiAudiogram[num1].MeasCond.TransCalStand1 = TTransCalStand.NoTransCalStand;
                audioSession.SiSiAudiogram[num1].MeasCond.TransCalStand2 = TTransCalStand.NoTransCalStand;
                audioSession.SiSiAudiogram[num1].MeasCond.TransType1 = TTransType.NoTransType;
                audioSession.SiSiAudiogram[num1].MeasCond.TransType2 = TTransType.NoTransType;
                audioSession.SiSiAudiogram[num1].MeasCond.WarbleModFreq1 = -32767;
                audioSession.SiSiAudiogram[num1].MeasCond.WarbleModFreq2 = -32767;
                audioSession.SiSiAudiogram[num1].MeasCond.WarbleModSize1 = -32767;
                audioSession.SiSiAudiogram[num1].MeasCond.WarbleModSize2 = -32767;
            }

            // Decay has two audiograms whose curves are the longest after ABLB: 50 points each,
            // 100 in total, plus 2 condition sets.
            for (num1 = 0; num1 < 2; num1++)
            {
                // The bound of 50 differs from the 24 used by the neighbouring blocks, so each
                // Decay curve must hold at least 50 entries.
                for (num = 0; num < 50; num++)
                {
                    // Decay points keep the two frequency/intensity pairs but, like SiSi points,
                    // get no Status write.
                    audioSession.DecayAudiogram[num1].Curve[num].Freq1 = -32767;
                    audioSession.DecayAudiogram[num1].Curve[num].Freq2 = -32767;
                    audioSession.DecayAudiogram[num1].Curve[num].Intensity1 = -32767;
                    audioSession.DecayAudiogram[num1].Curve[num].Intensity2 = -32767;
                    // StartTimeSec and EndTimeSec are the Decay-specific fields. With them, each
                    // Decay point gets six -32767 writes.
                    audioSession.DecayAudiogram[num1].Curve[num].StartTimeSec = -32767;
                    audioSession.DecayAudiogram[num1].Curve[num].EndTimeSec = -32767;
                }

                // Decay conditions use the same 34 assignments as every other set.
                audioSession.DecayAudiogram[num1].MeasCond.AMModSize1 = 1;
                audioSession.DecayAudiogram[num1].MeasCond.AMModSize2 = 1;
                audioSession.DecayAudiogram[num1].MeasCond.AUXParm1 = TAUXParm.NoAUXParm;
                audioSession.DecayAudiogram[num1].MeasCond.AUXParm2 = TAUXParm.NoAUXParm;
                audioSession.DecayAudiogram[num1].MeasCond.Condition1 = TCondition.NoCondition;
                audioSession.DecayAudiogram[num1].MeasCond.Condition2 = TCondition.NoCondition;
                audioSession.DecayAudiogram[num1].MeasCond.dBWeighting1 = TdBWeighting.NodBWeighting;
                audioSession.DecayAudiogram[num1].MeasCond.dBWeighting2 = TdBWeighting.NodBWeighting;
                audioSession.DecayAudiogram[num1].MeasCond.FMModSize1 = -32767;
                audioSession.DecayAudiogram[num1].MeasCond.FMModSize2 = -32767;
                audioSession.DecayAudiogram[num1].MeasCond.OffTime1 = -32767;
                audioSession.DecayAudiogram[num1].MeasCond.OffTime2 = -32767;
                audioSession.DecayAudiogram[num1].MeasCond.OnTime1 = -32767;
                audioSession.DecayAudiogram[num1].MeasCond.OnTime2 = -32767;
                audioSession.DecayAudiogram[num1].MeasCond.PresentType1 = TPresentType.NoPresentType;
                audioSession.DecayAudiogram[num1].MeasCond.PresentType2 = TPresentType.NoPresentType;
                audioSession.DecayAudiogram[num1].MeasCond.PulseDutyCycle1 = -32767;
                audioSession.DecayAudiogram[num1].MeasCond.PulseDutyCycle2 = -32767;
                audioSession.DecayAudiogram[num1].MeasCond.PulseModFreq1 = -32767;
                audioSession.DecayAudiogram[num1].MeasCond.PulseModFreq2 = -32767;
                audioSession.DecayAudiogram[num1].MeasCond.SignalOutput1 = TSignalOutput.NoSignalOutput;
                audioSession.DecayAudiogram[num1].MeasCond.SignalOutput2 = TSignalOutput.NoSignalOutput;
                audioSession.DecayAudiogram[num1].MeasCond.SignalType1 = TSignal.NoSignal;
                audioSession.DecayAudiogram[num1].MeasCond.SignalType2 = TSignal.NoSignal;
                audioSession.DecayAudiogram[num1].MeasCond.SiSiParm1 = -32767;
                audioSession.DecayAudiogram[num1].MeasCond.SiSiParm2 = -32767;
                audioSession.DecayAudiogram[num1].MeasCond.TransCalStand1 = TTransCalStand.NoTransCalStand;
                audioSession.DecayAudiogram[num1].MeasCond.TransCalStand2 = TTransCalStand.NoTransCalStand;
                audioSession.DecayAudiogram[num1].MeasCond.TransType1 = TTransType.NoTransType;
                audioSession.DecayAudiogram[num1].MeasCond.TransType2 = TTransType.NoTransType;
                audioSession.DecayAudiogram[num1].MeasCond.WarbleModFreq1 = -32767;
                audioSession.DecayAudiogram[num1].MeasCond.WarbleModFreq2 = -32767;
                audioSession.DecayAudiogram[num1].MeasCond.WarbleModSize1 = -32767;
                audioSession.DecayAudiogram[num1].MeasCond.WarbleModSize2 = -32767;
            }

            // Twelve audiograms each of SpeechDL and SpeechSRT are reset together, index 0 to 11,
            // with 24 points apiece. That gives 2 × 12 × 24 = 576 points and 24 condition sets,
            // the most points of any block in the method.
            for (num1 = 0; num1 < 12; num1++)
            {
                for (num = 0; num < 24; num++)
                {
                    // Speech points get no frequency writes and no Status. Each point gets four
                    // writes: the intensity pair plus ScorePct and Words, all -32767.
                    audioSession.SpeechDLAudiogram[num1].Curve[num].Intensity1 = -32767;
                    audioSession.SpeechDLAudiogram[num1].Curve[num].Intensity2 = -32767;
                    // ScorePct and Words are set to -32767, not 0, so a reset point differs from a
                    // point that holds a zero score or zero words.
                    audioSession.SpeechDLAudiogram[num1].Curve[num].ScorePct = -32767;
                    audioSession.SpeechDLAudiogram[num1].Curve[num].Words = -32767;

                    // SpeechSRT points share the four-field layout of SpeechDL and are written in
                    // the same iteration.
                    audioSession.SpeechSRTAudiogram[num1].Curve[num].Intensity1 = -32767;
                    audioSession.SpeechSRTAudiogram[num1].Curve[num].Intensity2 = -32767;
                    audioSession.SpeechSRTAudiogram[num1].Curve[num].ScorePct = -32767;
                    audioSession.SpeechSRTAudiogram[num1].Curve[num].Words = -32767;
                }

                // After the points, the SpeechDL condition set for this index gets the standard 34
                // assignments. These include the modulation and transducer pairs, even though
                // speech points store no frequency.
                audioSession.SpeechDLAudiogram[num1].MeasCond.AMModSize1 = 1;
                audioSession.SpeechDLAudiogram[num1].MeasCond.AMModSize2 = 1;
                audioSession.SpeechDLAudiogram[num1].MeasCond.AUXParm1 = TAUXParm.NoAUXParm;
                audioSession.SpeechDLAudiogram[num1].MeasCond.AUXParm2 = TAUXParm.NoAUXParm;
                audioSession.SpeechDLAudiogram[num1].MeasCond.Condition1 = TCondition.NoCondition;
                audioSession.SpeechDLAudiogram[num1].MeasCond.Condition2 = TCondition.NoCondition;
                audioSession.SpeechDLAudiogram[num1].MeasCond.dBWeighting1 = TdBWeighting.NodBWeighting;
                audioSession.SpeechDLAudiogram[num1].MeasCond.dBWeighting2 = TdBWeighting.NodBWeighting;
                audioSession.SpeechDLAudiogram[num1].MeasCond.FMModSize1 = -32767;
                audioSession.SpeechDLAudiogram[num1].MeasCond.FMModSize2 = -32767;
                audioSession.SpeechDLAudiogram[num1].MeasCond.OffTime1 = -32767;
                audioSession.SpeechDLAudiogram[num1].MeasCond.OffTime2 = -32767;
                audioSession.SpeechDLAudiogram[num1].MeasCond.OnTime1 = -32767;
                audioSession.SpeechDLAudiogram[num1].MeasCond.OnTime2 = -32767;
                audioSession.SpeechDLAudiogram[num1].MeasCond.PresentType1 = TPresentType.NoPresentType;
                audioSession.SpeechDLAudiogram[num1].MeasCond.PresentType2 = TPresentType.NoPresentType;
                audioSession.SpeechDLAudiogram[num1].MeasCond.PulseDutyCycle1 = -32767;
                audioSession.SpeechDLAudiogram[num1].MeasCond.PulseDutyCycle2 = -32767;
                audioSession.SpeechDLAudiogram[num1].MeasCond.PulseModFreq1 = -32767;
                audioSession.SpeechDLAudiogram[num1].MeasCond.PulseModFreq2 = -32767;
                audioSession.SpeechDLAudiogram[num1].MeasCond.SignalOutput1 = TSignalOutput.NoSignalOutput;
                audioSession.SpeechDLAudiogram[num1].MeasCond.SignalOutput2 = TSignalOutput.NoSignalOutput;
                audioSession.SpeechDLAudiogram[num1].MeasCond.SignalType1 = TSignal.NoSignal;
                audioSession.SpeechDLAudiogram[num1].MeasCond.SignalType2 = TSignal.NoSignal;
                audioSession.SpeechDLAudiogram[num1].MeasCond.SiSiParm1 = -32767;
                audioSession.SpeechDLAudiogram[num1].MeasCond.SiSiParm2 = -32767;
                audioSession.SpeechDLAudiogram[num1].MeasCond.TransCalStand1 = TTransCalStand.NoTransCalStand;
                audioSession.SpeechDLAudiogram[num1].MeasCond.TransCalStand2 = TTransCalStand.NoTransCalStand;
                audioSession.SpeechDLAudiogram[num1].MeasCond.TransType1 = TTransType.NoTransType;
                audioSession.SpeechDLAudiogram[num1].MeasCond.TransType2 = TTransType.NoTransType;
                audioSession.SpeechDLAudiogram[num1].MeasCond.WarbleModFreq1 = -32767;
                audioSession.SpeechDLAudiogram[num1].MeasCond.WarbleModFreq2 = -32767;
                audioSession.SpeechDLAudiogram[num1].MeasCond.WarbleModSize1 = -32767;
                audioSession.SpeechDLAudiogram[num1].MeasCond.WarbleModSize2 = -32767;

                // The SpeechSRT condition set mirrors SpeechDL's at the same num1.
                audioSession.SpeechSRTAudiogram[num1].MeasCond.AMModSize1 = 1;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.AMModSize2 = 1;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.AUXParm1 = TAUXParm.NoAUXParm;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.AUXParm2 = TAUXParm.NoAUXParm;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.Condition1 = TCondition.NoCondition;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.Condition2 = TCondition.NoCondition;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.dBWeighting1 = TdBWeighting.NodBWeighting;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.dBWeighting2 = TdBWeighting.NodBWeighting;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.FMModSize1 = -32767;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.FMModSize2 = -32767;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.OffTime1 = -32767;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.OffTime2 = -32767;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.OnTime1 = -32767;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.OnTime2 = -32767;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.PresentType1 = TPresentType.NoPresentType;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.PresentType2 = TPresentType.NoPresentType;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.PulseDutyCycle1 = -32767;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.PulseDutyCycle2 = -32767;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.PulseModFreq1 = -32767;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.PulseModFreq2 = -32767;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.SignalOutput1 = TSignalOutput.NoSignalOutput;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.SignalOutput2 = TSignalOutput.NoSignalOutput;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.SignalType1 = TSignal.NoSignal;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.SignalType2 = TSignal.NoSignal;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.SiSiParm1 = -32767;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.SiSiParm2 = -32767;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.TransCalStand1 = TTransCalStand.NoTransCalStand;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.TransCalStand2 = TTransCalStand.NoTransCalStand;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.TransType1 = TTransType.NoTransType;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.TransType2 = TTransType.NoTransType;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.WarbleModFreq1 = -32767;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.WarbleModFreq2 = -32767;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.WarbleModSize1 = -32767;
                audioSession.SpeechSRTAudiogram[num1].MeasCond.WarbleModSize2 = -32767;
            }

            // SpeechMCL and SpeechUCL also have 12 audiograms, but there is no inner point loop.
            // Only Curve[0] of each is written, so these curves need at least one entry, and any
            // later entries are left unchanged. That makes 24 points and 24 condition sets.
            for (num1 = 0; num1 < 12; num1++)
            {
                // Curve[0] receives the same four speech fields as SpeechDL points: Intensity1,
                // Intensity2, ScorePct and Words.
                audioSession.SpeechMCLAudiogram[num1].Curve[0].Intensity1 = -32767;
                audioSession.SpeechMCLAudiogram[num1].Curve[0].Intensity2 = -32767;
                audioSession.SpeechMCLAudiogram[num1].Curve[0].ScorePct = -32767;
                audioSession.SpeechMCLAudiogram[num1].Curve[0].Words = -32767;

                // The first SpeechUCL point is written in the same pass as the first SpeechMCL
                // point, at the same num1.
                audioSession.SpeechUCLAudiogram[num1].Curve[0].Intensity1 = -32767;
                audioSession.SpeechUCLAudiogram[num1].Curve[0].Intensity2 = -32767;
                audioSession.SpeechUCLAudiogram[num1].Curve[0].ScorePct = -32767;
                audioSession.SpeechUCLAudiogram[num1].Curve[0].Words = -32767;

                // Although only one point per curve is written, the SpeechMCL and SpeechUCL
                // condition sets are complete, with 34 assignments each.
                audioSession.SpeechMCLAudiogram[num1].MeasCond.AMModSize1 = 1;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.AMModSize2 = 1;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.AUXParm1 = TAUXParm.NoAUXParm;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.AUXParm2 = TAUXParm.NoAUXParm;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.Condition1 = TCondition.NoCondition;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.Condition2 = TCondition.NoCondition;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.dBWeighting1 = TdBWeighting.NodBWeighting;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.dBWeighting2 = TdBWeighting.NodBWeighting;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.FMModSize1 = -32767;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.FMModSize2 = -32767;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.OffTime1 = -32767;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.OffTime2 = -32767;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.OnTime1 = -32767;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.OnTime2 = -32767;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.PresentType1 = TPresentType.NoPresentType;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.PresentType2 = TPresentType.NoPresentType;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.PulseDutyCycle1 = -32767;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.PulseDutyCycle2 = -32767;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.PulseModFreq1 = -32767;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.PulseModFreq2 = -32767;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.SignalOutput1 = TSignalOutput.NoSignalOutput;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.SignalOutput2 = TSignalOutput.NoSignalOutput;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.SignalType1 = TSignal.NoSignal;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.SignalType2 = TSignal.NoSignal;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.SiSiParm1 = -32767;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.SiSiParm2 = -32767;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.TransCalStand1 = TTransCalStand.NoTransCalStand;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.TransCalStand2 = TTransCalStand.NoTransCalStand;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.TransType1 = TTransType.NoTransType;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.TransType2 = TTransType.NoTransType;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.WarbleModFreq1 = -32767;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.WarbleModFreq2 = -32767;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.WarbleModSize1 = -32767;
                audioSession.SpeechMCLAudiogram[num1].MeasCond.WarbleModSize2 = -32767;

                // The SpeechUCL set is the last of the 76 condition blocks. When num1 reaches 12
                // the loop ends, and the method returns with no further work.
                audioSession.SpeechUCLAudiogram[num1].MeasCond.AMModSize1 = 1;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.AMModSize2 = 1;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.AUXParm1 = TAUXParm.NoAUXParm;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.AUXParm2 = TAUXParm.NoAUXParm;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.Condition1 = TCondition.NoCondition;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.Condition2 = TCondition.NoCondition;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.dBWeighting1 = TdBWeighting.NodBWeighting;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.dBWeighting2 = TdBWeighting.NodBWeighting;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.FMModSize1 = -32767;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.FMModSize2 = -32767;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.OffTime1 = -32767;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.OffTime2 = -32767;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.OnTime1 = -32767;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.OnTime2 = -32767;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.PresentType1 = TPresentType.NoPresentType;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.PresentType2 = TPresentType.NoPresentType;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.PulseDutyCycle1 = -32767;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.PulseDutyCycle2 = -32767;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.PulseModFreq1 = -32767;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.PulseModFreq2 = -32767;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.SignalOutput1 = TSignalOutput.NoSignalOutput;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.SignalOutput2 = TSignalOutput.NoSignalOutput;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.SignalType1 = TSignal.NoSignal;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.SignalType2 = TSignal.NoSignal;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.SiSiParm1 = -32767;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.SiSiParm2 = -32767;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.TransCalStand1 = TTransCalStand.NoTransCalStand;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.TransCalStand2 = TTransCalStand.NoTransCalStand;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.TransType1 = TTransType.NoTransType;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.TransType2 = TTransType.NoTransType;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.WarbleModFreq1 = -32767;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.WarbleModFreq2 = -32767;
                // WarbleModSize pairs are the last fields written in each pass. For num1 = 11,
                // this line and the next write the final values of the whole reset.
                audioSession.SpeechUCLAudiogram[num1].MeasCond.WarbleModSize1 = -32767;
                audioSession.SpeechUCLAudiogram[num1].MeasCond.WarbleModSize2 = -32767;
            }
        }

    }
}
