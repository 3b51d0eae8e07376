/*
 * Puts every audiogram record of a TAudioSession into one blank state before use. Numeric slots of
 * curve points and measurement conditions get -32767, the AMModSize pair gets 1, each enum pair
 * gets its No member, the four length fields get 0, and each 16-character WordListName buffer is
 * filled with NUL. InitData is the only public member and drives the whole reset, calling the
 * private InitWordListName helper once per MeasCond record, 88 times in all. The class keeps no
 * fields, so nothing is shared between calls and any instance gives the same result. InitData only
 * writes the values it resets and never reads them first, so a second call leaves every touched
 * field as the first call did. Its nine sections write disjoint parts of the session, so their
 * order carries no dependency.
 */
using Zenrovio.AudiogramModule.Data.Audiological200;

namespace Zenrovio.AudiogramModule.Data
{
    /// <summary>
    /// Declares no fields, properties or constructor, so an instance carries no state of its own.
    /// Everything InitData changes arrives through its ref parameter, and creating a new instance
    /// per reset or reusing one gives identical results. Both methods depend on the shape of
    /// TAudioSession: the fixed counts and indexes below must stay within the array sizes that type
    /// allocates.
    /// </summary>
    public class CTAudioSession200
    {
        /// <summary>
        /// Clears a word-list name buffer in place by writing NUL into positions 0 through 15.
        /// Arrays are reference types, so the array object reached through the caller's MeasCond
        /// record is the one that changes. The argument must be non-null and at least 16 long: null
        /// throws NullReferenceException at the first write, and a shorter array throws
        /// IndexOutOfRangeException partway through. Each of the 88 calls in InitData comes right
        /// after the record's LenWordListName is set to 0, so the stored length and the buffer
        /// contents both say the name is empty.
        /// </summary>
        private void InitWordListName(char[] listName)
        {
            // The bound is the literal 16, not listName.Length. With a 20-element array, indexes
            // 16 to 19 keep whatever they held. With a 10-element array, indexes 0 to 9 are
            // cleared, and then i = 10 throws IndexOutOfRangeException. That exception propagates
            // out of InitData, leaving earlier sections reset and later ones untouched.
            for(int i = 0; i < 16; ++i)
            {
                // (char)0 is U+0000, the same value default(char) yields. After the loop, the
                // first 16 slots therefore match those of a freshly allocated char[16], whatever
                // the buffer held before.
                listName[i] = (char)0;
            }
        }


        /// <summary>
        /// Resets the session in nine sections: ToneTHR curves, ToneMCL and ToneUCL, ABLB element
        /// 0, Stenger element 0, DLI and DLF, SiSi, Decay, speech DL and SRT, and speech MCL and
        /// UCL. Because the parameter is passed by ref, the writes land in the caller's own
        /// variable whether TAudioSession is a class or a struct. Each array reached here must
        /// already exist and be at least as long as the loop bound or literal index used. The
        /// method checks none of this itself: a null array throws NullReferenceException and a
        /// short one throws IndexOutOfRangeException, with earlier sections already reset.
        /// </summary>
        public void InitData(ref TAudioSession audioSession)
        {

            // Walks ToneTHRAudiogram entries 0 to 17, so that array needs at least 18 elements,
            // and any beyond index 17 keep their contents. Each pass resets one curve's 24 points
            // and then its MeasCond record. In total that is 18 × 24 = 432 points and 18 MeasCond
            // records. The ushort counter never passes 18, far from its 65535 limit, so the
            // counter type has no effect on the result.
            for (ushort iCurveType = 0; iCurveType < 18; iCurveType++)
            {
                // Covers points 0 to 23, so each THR Curve array must hold at least 24 points. The
                // same 24-point bound recurs in the MCL/UCL, Stenger, DLI/DLF, SiSi and speech
                // DL/SRT loops, while ABLB uses 192 and Decay 50. A change of curve length
                // therefore has to be made in each matching loop separately, because no shared
                // constant ties them together.
                for (ushort i = 0; i < 24; i++)
                {
                    // This is a chained assignment, which C# groups from the right. Intensity2
                    // receives -32767 first, and the result of each assignment, typed as its
                    // target, is handed to the next target on its left. All four fields end at
                    // -32767 only while each field accepts an implicit conversion from the type of
                    // the field to its right. Changing one field to a narrower type stops the
                    // whole chain from compiling. Every numeric chain in this method follows the
                    // same rule.
                    audioSession.ToneTHRAudiogram[iCurveType].Curve[i].Freq1 =
                    audioSession.ToneTHRAudiogram[iCurveType].Curve[i].Freq2 =
                    audioSession.ToneTHRAudiogram[iCurveType].Curve[i].Intensity1 =
                    audioSession.ToneTHRAudiogram[iCurveType].Curve[i].Intensity2 =
                    -32767;
                    // Status is a TPointStatus enum, so it cannot join the numeric chain above
                    // without a cast and gets its own statement. NoStatus here, together with
                    // -32767 in the four numbers, makes up the full reset of one THR point.
                    audioSession.ToneTHRAudiogram[iCurveType].Curve[i].Status = TPointStatus.NoStatus;
                }

                // AMModSize1 and AMModSize2 are the only MeasCond pair set to 1. The four length
                // fields get 0, and the sixteen other numeric settings get -32767. Each of the
                // nine sections repeats this exception, so a different AMModSize default has to be
                // written into all 88 MeasCond resets to keep the records alike.
                audioSession.ToneTHRAudiogram[iCurveType].MeasCond.AMModSize1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.AMModSize2 =
                    1;
                // From here, each MeasCond field comes as a 1/2 pair, and in every section both
                // halves receive the same value. AUXParm takes TAUXParm.NoAUXParm. The eight enum
                // pairs in this block are AUXParm, Condition, dBWeighting, PresentType,
                // SignalOutput, SignalType, TransCalStand and TransType, and each gets the No
                // member of its own type. A new enum pair added to MeasCond needs a matching
                // statement here and in every other section.
                audioSession.ToneTHRAudiogram[iCurveType].MeasCond.AUXParm1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.AUXParm2 =
                    TAUXParm.NoAUXParm;
                // Condition is typed THICondition, and its blank member is NoCondition. Clearing
                // both halves in one statement leaves the first and second condition holding the
                // same value after a reset.
                audioSession.ToneTHRAudiogram[iCurveType].MeasCond.Condition1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.Condition2 =
                    THICondition.NoCondition;
                // Enum chains follow the same right-to-left rule as the numeric ones. C# has no
                // implicit conversion between two distinct enum types, so every target in one enum
                // chain has to share a single type. That is why each enum field pair gets its own
                // statement instead of one long chain.
                audioSession.ToneTHRAudiogram[iCurveType].MeasCond.dBWeighting1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.dBWeighting2 =
                    TdBWeighting.NodBWeighting;
                // Sixteen numeric settings, eight 1/2 pairs from FMModSize through WarbleModSize,
                // share one chain ending in -32767. The chain has 16 targets here, 32 in sections
                // that reset two arrays per index, and 384 in the speech DL/SRT section, which
                // covers 24 records at once. A new numeric MeasCond field belongs in this chain
                // and in its counterpart in every other section.
                audioSession.ToneTHRAudiogram[iCurveType].MeasCond.FMModSize1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.FMModSize2 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.OffTime1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.OffTime2 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.OnTime1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.OnTime2 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.PulseDutyCycle1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.PulseDutyCycle2 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.PulseModFreq1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.PulseModFreq2 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.SiSiParm1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.SiSiParm2 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.WarbleModFreq1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.WarbleModFreq2 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.WarbleModSize1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.WarbleModSize2 =
                    -32767;
                // PresentType takes TPresentType.NoPresentType. Like every enum reset here, it
                // names the member rather than a number, so the stored value follows whatever
                // underlying value that member has in TPresentType.
                audioSession.ToneTHRAudiogram[iCurveType].MeasCond.PresentType1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.PresentType2 =
                    TPresentType.NoPresentType;
                // SignalOutput takes TSignalOutput.NoSignalOutput. Both halves are written in one
                // statement, so the pair cannot end up half reset unless an exception interrupts
                // it.
                audioSession.ToneTHRAudiogram[iCurveType].MeasCond.SignalOutput1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.SignalOutput2 =
                    TSignalOutput.NoSignalOutput;
                // SignalType takes TSignalType.NoSignal, a member name without the type suffix
                // that the other No members carry. Copy it exactly when adding this line to
                // another section.
                audioSession.ToneTHRAudiogram[iCurveType].MeasCond.SignalType1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.SignalType2 =
                    TSignalType.NoSignal;
                // TransCalStand and the following TransType close the enum part of the record.
                // Together with AUXParm, Condition, dBWeighting, PresentType, SignalOutput and
                // SignalType, that makes 16 enum fields cleared in each MeasCond record.
                audioSession.ToneTHRAudiogram[iCurveType].MeasCond.TransCalStand1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.TransCalStand2 =
                    TTransCalStand.NoTransCalStand;
                // TransType is the last enum pair. After it, only the lengths and the name buffer
                // remain for this THR record.
                audioSession.ToneTHRAudiogram[iCurveType].MeasCond.TransType1 =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.TransType2 =
                    TTransType.NoTransType;
                // The four length fields go to 0 in one chain. LenWordListName = 0 is paired with
                // the NUL fill of WordListName in the next statement, so the count and the buffer
                // both describe an empty name. The order of these two steps does not matter, since
                // neither reads the other.
                audioSession.ToneTHRAudiogram[iCurveType].MeasCond.LenTransDescr =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.LenHIDescr =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.LenAUXParmDescr =
                    audioSession.ToneTHRAudiogram[iCurveType].MeasCond.LenWordListName =
                    0;
                // Reads the WordListName array reference from this MeasCond and clears its first
                // 16 characters through InitWordListName. The buffer must already be allocated
                // with at least 16 slots. Otherwise the exception ends InitData here, with THR
                // curves up to this index already reset.
                InitWordListName(audioSession.ToneTHRAudiogram[iCurveType].MeasCond.WordListName);
            }

            // One loop resets ToneMCLAudiogram and ToneUCLAudiogram at the same index, so both
            // arrays need at least six elements, and entries past index 5 are not written. Each
            // index clears 2 × 24 = 48 points and two MeasCond records. Over six indices, that is
            // 288 points and 12 records.
            for (ushort iSide = 0; iSide < 6; iSide++)
            {
                // The point index 0 to 23 applies to both curves at once, so the MCL and UCL Curve
                // arrays must each hold at least 24 points. If one is shorter, the exception fires
                // partway through this index.
                for (ushort i = 0; i < 24; i++)
                {
                    // Eight targets from the two arrays share one -32767 chain. Listing MCL before
                    // UCL inside the chain has the same effect as two separate chains, since each
                    // field simply ends holding the value passed along.
                    audioSession.ToneMCLAudiogram[iSide].Curve[i].Freq1 =
                    audioSession.ToneMCLAudiogram[iSide].Curve[i].Freq2 =
                    audioSession.ToneMCLAudiogram[iSide].Curve[i].Intensity1 =
                    audioSession.ToneMCLAudiogram[iSide].Curve[i].Intensity2 =
                    audioSession.ToneUCLAudiogram[iSide].Curve[i].Freq1 =
                    audioSession.ToneUCLAudiogram[iSide].Curve[i].Freq2 =
                    audioSession.ToneUCLAudiogram[iSide].Curve[i].Intensity1 =
                    audioSession.ToneUCLAudiogram[iSide].Curve[i].Intensity2 =
                    -32767;
                    // Both Status fields go to NoStatus in one enum chain, which works because
                    // both are typed TPointStatus like the THR point status. This leaves each MCL
                    // and UCL point at index i fully blank.
                    audioSession.ToneMCLAudiogram[iSide].Curve[i].Status =
                    audioSession.ToneUCLAudiogram[iSide].Curve[i].Status = TPointStatus.NoStatus;
                }

                // AMModSize keeps its default of 1 for both the MCL and UCL records of this index,
                // four targets in all.
                audioSession.ToneMCLAudiogram[iSide].MeasCond.AMModSize1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.AMModSize2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.AMModSize1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.AMModSize2 =
                    1;
                // Each enum statement from here sets four targets: the 1 and 2 halves of the MCL
                // record, then those of the UCL record. They get the same No members used for the
                // THR curves, so tone records of all three kinds look identical after a reset.
                audioSession.ToneMCLAudiogram[iSide].MeasCond.AUXParm1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.AUXParm2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.AUXParm1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.AUXParm2 =
                    TAUXParm.NoAUXParm;
                // Condition for both tone records at this index is cleared together. An exception
                // here would leave the AUXParm pairs above already reset and the rest of these two
                // records unchanged.
                audioSession.ToneMCLAudiogram[iSide].MeasCond.Condition1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.Condition2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.Condition1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.Condition2 =
                    THICondition.NoCondition;
                // dBWeighting follows the same four-target pattern, with NodBWeighting as the
                // single value.
                audioSession.ToneMCLAudiogram[iSide].MeasCond.dBWeighting1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.dBWeighting2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.dBWeighting1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.dBWeighting2 =
                    TdBWeighting.NodBWeighting;
                // This chain holds 32 targets: the sixteen numeric settings of the MCL record,
                // followed by the same sixteen of the UCL record. The order of targets inside the
                // chain has no effect on the final values, but each must accept the value handed
                // to it from the target on its right.
                audioSession.ToneMCLAudiogram[iSide].MeasCond.FMModSize1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.FMModSize2 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.OffTime1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.OffTime2 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.OnTime1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.OnTime2 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.PulseDutyCycle1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.PulseDutyCycle2 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.PulseModFreq1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.PulseModFreq2 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.SiSiParm1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.SiSiParm2 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.WarbleModFreq1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.WarbleModFreq2 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.WarbleModSize1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.WarbleModSize2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.FMModSize1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.FMModSize2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.OffTime1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.OffTime2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.OnTime1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.OnTime2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.PulseDutyCycle1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.PulseDutyCycle2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.PulseModFreq1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.PulseModFreq2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.SiSiParm1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.SiSiParm2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.WarbleModFreq1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.WarbleModFreq2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.WarbleModSize1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.WarbleModSize2 =
                    -32767;
                // PresentType for both records at this index, four targets set to NoPresentType.
                audioSession.ToneMCLAudiogram[iSide].MeasCond.PresentType1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.PresentType2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.PresentType1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.PresentType2 =
                    TPresentType.NoPresentType;
                // SignalOutput, four targets, NoSignalOutput.
                audioSession.ToneMCLAudiogram[iSide].MeasCond.SignalOutput1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.SignalOutput2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.SignalOutput1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.SignalOutput2 =
                    TSignalOutput.NoSignalOutput;
                // SignalType, four targets, set to the suffix-free NoSignal member.
                audioSession.ToneMCLAudiogram[iSide].MeasCond.SignalType1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.SignalType2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.SignalType1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.SignalType2 =
                    TSignalType.NoSignal;
                // TransCalStand, four targets, NoTransCalStand.
                audioSession.ToneMCLAudiogram[iSide].MeasCond.TransCalStand1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.TransCalStand2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.TransCalStand1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.TransCalStand2 =
                    TTransCalStand.NoTransCalStand;
                // TransType, four targets, NoTransType. This is the last enum statement for this
                // index.
                audioSession.ToneMCLAudiogram[iSide].MeasCond.TransType1 =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.TransType2 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.TransType1 =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.TransType2 =
                    TTransType.NoTransType;
                // Eight length fields, four per record, go to 0 together, matching the two
                // word-list buffers cleared right after.
                audioSession.ToneMCLAudiogram[iSide].MeasCond.LenTransDescr =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.LenHIDescr =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.LenAUXParmDescr =
                    audioSession.ToneMCLAudiogram[iSide].MeasCond.LenWordListName =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.LenTransDescr =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.LenHIDescr =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.LenAUXParmDescr =
                    audioSession.ToneUCLAudiogram[iSide].MeasCond.LenWordListName =
                    0;
                // Clears the MCL record's name buffer. The UCL buffer needs its own call because
                // InitWordListName handles one array per call.
                InitWordListName(audioSession.ToneMCLAudiogram[iSide].MeasCond.WordListName);
                // The UCL buffer is cleared last. When index 5 finishes, all 12 tone MCL/UCL
                // records and 288 points are blank.
                InitWordListName(audioSession.ToneUCLAudiogram[iSide].MeasCond.WordListName);
            }

            // Only ABLBAudiogram[0] is reset, and any further elements of that array are left
            // untouched. Its curve is walked over 192 points instead of 24, so Curve of element 0
            // must hold at least 192 entries, or this loop throws at i = the array's length.
            for (ushort i = 0; i < 192; i++)
            {
                // The same four numeric point fields as the tone curves go to -32767 for each of
                // the 192 points, 768 numeric writes in all.
                audioSession.ABLBAudiogram[0].Curve[i].Freq1 =
                audioSession.ABLBAudiogram[0].Curve[i].Freq2 =
                audioSession.ABLBAudiogram[0].Curve[i].Intensity1 =
                audioSession.ABLBAudiogram[0].Curve[i].Intensity2 =
                -32767;
                // Each ABLB point's Status becomes NoStatus. After the loop, all 192 points carry
                // the same blank state as a THR point.
                audioSession.ABLBAudiogram[0].Curve[i].Status = TPointStatus.NoStatus;
            }

            // The MeasCond of ABLB element 0 is reset with no loop, since only one record is
            // involved. Each statement has just the two halves of a pair as targets, and the
            // values match those used for tone records.
            audioSession.ABLBAudiogram[0].MeasCond.AMModSize1 =
                audioSession.ABLBAudiogram[0].MeasCond.AMModSize2 =
                1;
            // AUXParm pair of the single ABLB record goes to NoAUXParm.
            audioSession.ABLBAudiogram[0].MeasCond.AUXParm1 =
            audioSession.ABLBAudiogram[0].MeasCond.AUXParm2 =
                TAUXParm.NoAUXParm;
            // Condition pair goes to NoCondition, two targets.
            audioSession.ABLBAudiogram[0].MeasCond.Condition1 =
            audioSession.ABLBAudiogram[0].MeasCond.Condition2 =
                THICondition.NoCondition;
            // dBWeighting pair goes to NodBWeighting, two targets.
            audioSession.ABLBAudiogram[0].MeasCond.dBWeighting1 =
            audioSession.ABLBAudiogram[0].MeasCond.dBWeighting2 =
                TdBWeighting.NodBWeighting;
            // Sixteen numeric settings of the ABLB record go to -32767. It is the same list as in
            // the THR section, in the same field order, which makes side-by-side comparison of
            // sections straightforward.
            audioSession.ABLBAudiogram[0].MeasCond.FMModSize1 =
                audioSession.ABLBAudiogram[0].MeasCond.FMModSize2 =
                audioSession.ABLBAudiogram[0].MeasCond.OffTime1 =
                audioSession.ABLBAudiogram[0].MeasCond.OffTime2 =
                audioSession.ABLBAudiogram[0].MeasCond.OnTime1 =
                audioSession.ABLBAudiogram[0].MeasCond.OnTime2 =
                audioSession.ABLBAudiogram[0].MeasCond.PulseDutyCycle1 =
                audioSession.ABLBAudiogram[0].MeasCond.PulseDutyCycle2 =
                audioSession.ABLBAudiogram[0].MeasCond.PulseModFreq1 =
                audioSession.ABLBAudiogram[0].MeasCond.PulseModFreq2 =
                audioSession.ABLBAudiogram[0].MeasCond.SiSiParm1 =
                audioSession.ABLBAudiogram[0].MeasCond.SiSiParm2 =
                audioSession.ABLBAudiogram[0].MeasCond.WarbleModFreq1 =
                audioSession.ABLBAudiogram[0].MeasCond.WarbleModFreq2 =
                audioSession.ABLBAudiogram[0].MeasCond.WarbleModSize1 =
                audioSession.ABLBAudiogram[0].MeasCond.WarbleModSize2 =
                -32767;
            // PresentType pair of ABLB goes to NoPresentType.
            audioSession.ABLBAudiogram[0].MeasCond.PresentType1 =
            audioSession.ABLBAudiogram[0].MeasCond.PresentType2 =
                TPresentType.NoPresentType;
            // SignalOutput pair goes to NoSignalOutput.
            audioSession.ABLBAudiogram[0].MeasCond.SignalOutput1 =
            audioSession.ABLBAudiogram[0].MeasCond.SignalOutput2 =
                TSignalOutput.NoSignalOutput;
            // SignalType pair goes to NoSignal.
            audioSession.ABLBAudiogram[0].MeasCond.SignalType1 =
            audioSession.ABLBAudiogram[0].MeasCond.SignalType2 =
                TSignalType.NoSignal;
            // TransCalStand pair goes to NoTransCalStand.
            audioSession.ABLBAudiogram[0].MeasCond.TransCalStand1 =
            audioSession.ABLBAudiogram[0].MeasCond.TransCalStand2 =
                TTransCalStand.NoTransCalStand;
            // TransType pair goes to NoTransType, the last enum pair of the ABLB record.
            audioSession.ABLBAudiogram[0].MeasCond.TransType1 =
            audioSession.ABLBAudiogram[0].MeasCond.TransType2 =
                TTransType.NoTransType;
            // Lengths of the ABLB record go to 0. The LenWordListName reset here pairs with the
            // buffer clear on the following call.
            audioSession.ABLBAudiogram[0].MeasCond.LenTransDescr =
            audioSession.ABLBAudiogram[0].MeasCond.LenHIDescr =
            audioSession.ABLBAudiogram[0].MeasCond.LenAUXParmDescr =
            audioSession.ABLBAudiogram[0].MeasCond.LenWordListName =
                0;
            // Clears the ABLB buffer, the first of the two single-record word-list clears. The
            // Stenger record gets the second.
            InitWordListName(audioSession.ABLBAudiogram[0].MeasCond.WordListName);

            // Only StengerAudiogram[0] is reset, with 24 points, and later elements and points
            // past index 23 are not written. This loop counts with int rather than ushort, which
            // makes no difference for a bound of 24.
            for (int i = 0; i < 24; i++)
            {
                // Four numeric point fields per Stenger point go to -32767, 96 writes over the
                // loop.
                audioSession.StengerAudiogram[0].Curve[i].Freq1 =
                audioSession.StengerAudiogram[0].Curve[i].Freq2 =
                audioSession.StengerAudiogram[0].Curve[i].Intensity1 =
                audioSession.StengerAudiogram[0].Curve[i].Intensity2 =
                -32767;
                // Status of each Stenger point goes to NoStatus, completing the point reset.
                audioSession.StengerAudiogram[0].Curve[i].Status = TPointStatus.NoStatus;
            }
            // From here, the Stenger MeasCond receives the same per-field defaults as ABLB element
            // 0: 1 for AMModSize, the No member for each enum, -32767 for numeric settings and 0
            // for lengths. Only the array name differs from the ABLB block above.
            audioSession.StengerAudiogram[0].MeasCond.AMModSize1 =
                audioSession.StengerAudiogram[0].MeasCond.AMModSize2 =
                1;
            // AUXParm pair of the Stenger record, NoAUXParm.
            audioSession.StengerAudiogram[0].MeasCond.AUXParm1 =
            audioSession.StengerAudiogram[0].MeasCond.AUXParm2 =
                TAUXParm.NoAUXParm;
            // Condition pair, NoCondition.
            audioSession.StengerAudiogram[0].MeasCond.Condition1 =
            audioSession.StengerAudiogram[0].MeasCond.Condition2 =
                THICondition.NoCondition;
            // dBWeighting pair, NodBWeighting.
            audioSession.StengerAudiogram[0].MeasCond.dBWeighting1 =
            audioSession.StengerAudiogram[0].MeasCond.dBWeighting2 =
                TdBWeighting.NodBWeighting;
            // Sixteen numeric settings of the Stenger record, all -32767, one chain of sixteen
            // targets.
            audioSession.StengerAudiogram[0].MeasCond.FMModSize1 =
                audioSession.StengerAudiogram[0].MeasCond.FMModSize2 =
                audioSession.StengerAudiogram[0].MeasCond.OffTime1 =
                audioSession.StengerAudiogram[0].MeasCond.OffTime2 =
                audioSession.StengerAudiogram[0].MeasCond.OnTime1 =
                audioSession.StengerAudiogram[0].MeasCond.OnTime2 =
                audioSession.StengerAudiogram[0].MeasCond.PulseDutyCycle1 =
                audioSession.StengerAudiogram[0].MeasCond.PulseDutyCycle2 =
                audioSession.StengerAudiogram[0].MeasCond.PulseModFreq1 =
                audioSession.StengerAudiogram[0].MeasCond.PulseModFreq2 =
                audioSession.StengerAudiogram[0].MeasCond.SiSiParm1 =
                audioSession.StengerAudiogram[0].MeasCond.SiSiParm2 =
                audioSession.StengerAudiogram[0].MeasCond.WarbleModFreq1 =
                audioSession.StengerAudiogram[0].MeasCond.WarbleModFreq2 =
                audioSession.StengerAudiogram[0].MeasCond.WarbleModSize1 =
                audioSession.StengerAudiogram[0].MeasCond.WarbleModSize2 =
                -32767;
            // PresentType pair, NoPresentType.
            audioSession.StengerAudiogram[0].MeasCond.PresentType1 =
            audioSession.StengerAudiogram[0].MeasCond.PresentType2 =
                TPresentType.NoPresentType;
            // SignalOutput pair, NoSignalOutput.
            audioSession.StengerAudiogram[0].MeasCond.SignalOutput1 =
            audioSession.StengerAudiogram[0].MeasCond.SignalOutput2 =
                TSignalOutput.NoSignalOutput;
            // SignalType pair, NoSignal.
            audioSession.StengerAudiogram[0].MeasCond.SignalType1 =
            audioSession.StengerAudiogram[0].MeasCond.SignalType2 =
                TSignalType.NoSignal;
            // TransCalStand pair, NoTransCalStand.
            audioSession.StengerAudiogram[0].MeasCond.TransCalStand1 =
            audioSession.StengerAudiogram[0].MeasCond.TransCalStand2 =
                TTransCalStand.NoTransCalStand;
            // TransType pair, NoTransType.
            audioSession.StengerAudiogram[0].MeasCond.TransType1 =
            audioSession.StengerAudiogram[0].MeasCond.TransType2 =
                TTransType.NoTransType;
            // Four Stenger length fields go to 0 ahead of the buffer clear.
            audioSession.StengerAudiogram[0].MeasCond.LenTransDescr =
            audioSession.StengerAudiogram[0].MeasCond.LenHIDescr =
            audioSession.StengerAudiogram[0].MeasCond.LenAUXParmDescr =
            audioSession.StengerAudiogram[0].MeasCond.LenWordListName =
                0;
            // This ends the Stenger section. The WordListName of StengerAudiogram[0] must hold at
            // least 16 characters, like every other buffer passed to the helper.
            InitWordListName(audioSession.StengerAudiogram[0].MeasCond.WordListName);

            // DLIAudiogram and DLFAudiogram are reset together for indices 0 and 1. Both need at
            // least two elements, and their curves need at least 24 points each. That is 2 × 2 ×
            // 24 = 96 points and four MeasCond records.
            for (ushort iSide = 0; iSide < 2; iSide++)
            {
                // The point loop is shared by the DLI and DLF curves of one index, so a curve
                // shorter than 24 points in either array stops the loop at the same index for
                // both.
                for (ushort i = 0; i < 24; i++)
                {
                    // These points carry a ModSize field in addition to the frequency and
                    // intensity pairs, so the chain has five targets per array, ten in all, every
                    // one set to -32767. ModSize must accept the value handed to it from the DLF
                    // Freq1 target on its right.
                    audioSession.DLIAudiogram[iSide].Curve[i].Freq1 =
                    audioSession.DLIAudiogram[iSide].Curve[i].Freq2 =
                    audioSession.DLIAudiogram[iSide].Curve[i].Intensity1 =
                    audioSession.DLIAudiogram[iSide].Curve[i].Intensity2 =
                    audioSession.DLIAudiogram[iSide].Curve[i].ModSize =

                    audioSession.DLFAudiogram[iSide].Curve[i].Freq1 =
                    audioSession.DLFAudiogram[iSide].Curve[i].Freq2 =
                    audioSession.DLFAudiogram[iSide].Curve[i].Intensity1 =
                    audioSession.DLFAudiogram[iSide].Curve[i].Intensity2 =
                    audioSession.DLFAudiogram[iSide].Curve[i].ModSize =
                    -32767;
                    // The DLI and DLF Status fields go to NoStatus in one enum chain, which
                    // requires both to share the TPointStatus type.
                    audioSession.DLIAudiogram[iSide].Curve[i].Status =
                    audioSession.DLFAudiogram[iSide].Curve[i].Status =  TPointStatus.NoStatus;
                }

                // This starts the MeasCond reset for DLI and then DLF at this index, with the same
                // values as every other section. The chains below have four targets for AMModSize
                // and each enum, 32 for the numeric settings and eight for lengths.
                audioSession.DLIAudiogram[iSide].MeasCond.AMModSize1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.AMModSize2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.AMModSize1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.AMModSize2 =
                    1;
                // AUXParm for both records, four targets.
                audioSession.DLIAudiogram[iSide].MeasCond.AUXParm1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.AUXParm2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.AUXParm1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.AUXParm2 =
                    TAUXParm.NoAUXParm;
                // Condition for both records, four targets.
                audioSession.DLIAudiogram[iSide].MeasCond.Condition1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.Condition2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.Condition1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.Condition2 =
                    THICondition.NoCondition;
                // dBWeighting for both records, four targets.
                audioSession.DLIAudiogram[iSide].MeasCond.dBWeighting1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.dBWeighting2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.dBWeighting1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.dBWeighting2 =
                    TdBWeighting.NodBWeighting;
                // Thirty-two numeric settings, sixteen for DLI then sixteen for DLF, all set to
                // -32767.
                audioSession.DLIAudiogram[iSide].MeasCond.FMModSize1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.FMModSize2 =
                    audioSession.DLIAudiogram[iSide].MeasCond.OffTime1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.OffTime2 =
                    audioSession.DLIAudiogram[iSide].MeasCond.OnTime1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.OnTime2 =
                    audioSession.DLIAudiogram[iSide].MeasCond.PulseDutyCycle1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.PulseDutyCycle2 =
                    audioSession.DLIAudiogram[iSide].MeasCond.PulseModFreq1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.PulseModFreq2 =
                    audioSession.DLIAudiogram[iSide].MeasCond.SiSiParm1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.SiSiParm2 =
                    audioSession.DLIAudiogram[iSide].MeasCond.WarbleModFreq1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.WarbleModFreq2 =
                    audioSession.DLIAudiogram[iSide].MeasCond.WarbleModSize1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.WarbleModSize2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.FMModSize1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.FMModSize2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.OffTime1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.OffTime2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.OnTime1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.OnTime2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.PulseDutyCycle1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.PulseDutyCycle2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.PulseModFreq1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.PulseModFreq2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.SiSiParm1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.SiSiParm2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.WarbleModFreq1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.WarbleModFreq2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.WarbleModSize1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.WarbleModSize2 =
                    -32767;
                // PresentType for both records, four targets.
                audioSession.DLIAudiogram[iSide].MeasCond.PresentType1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.PresentType2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.PresentType1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.PresentType2 =
                    TPresentType.NoPresentType;
                // SignalOutput for both records, four targets.
                audioSession.DLIAudiogram[iSide].MeasCond.SignalOutput1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.SignalOutput2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.SignalOutput1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.SignalOutput2 =
                    TSignalOutput.NoSignalOutput;
                // SignalType for both records, four targets, NoSignal.
                audioSession.DLIAudiogram[iSide].MeasCond.SignalType1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.SignalType2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.SignalType1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.SignalType2 =
                    TSignalType.NoSignal;
                // TransCalStand for both records, four targets.
                audioSession.DLIAudiogram[iSide].MeasCond.TransCalStand1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.TransCalStand2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.TransCalStand1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.TransCalStand2 =
                    TTransCalStand.NoTransCalStand;
                // TransType for both records, four targets.
                audioSession.DLIAudiogram[iSide].MeasCond.TransType1 =
                    audioSession.DLIAudiogram[iSide].MeasCond.TransType2 =
                    audioSession.DLFAudiogram[iSide].MeasCond.TransType1 =
                    audioSession.DLFAudiogram[iSide].MeasCond.TransType2 =
                    TTransType.NoTransType;
                // Eight lengths go to 0, four per record.
                audioSession.DLIAudiogram[iSide].MeasCond.LenTransDescr =
                    audioSession.DLIAudiogram[iSide].MeasCond.LenHIDescr =
                    audioSession.DLIAudiogram[iSide].MeasCond.LenAUXParmDescr =
                    audioSession.DLIAudiogram[iSide].MeasCond.LenWordListName =
                    audioSession.DLFAudiogram[iSide].MeasCond.LenTransDescr =
                    audioSession.DLFAudiogram[iSide].MeasCond.LenHIDescr =
                    audioSession.DLFAudiogram[iSide].MeasCond.LenAUXParmDescr =
                    audioSession.DLFAudiogram[iSide].MeasCond.LenWordListName =
                    0;
                // Two helper calls, one per record, because InitWordListName clears a single
                // buffer per call.
                InitWordListName(audioSession.DLIAudiogram[iSide].MeasCond.WordListName);
                // The DLF buffer clear ends this index. After index 1, all four DL records are
                // blank.
                InitWordListName(audioSession.DLFAudiogram[iSide].MeasCond.WordListName);
            }

            // SiSiAudiogram indices 0 and 1 are reset: 2 × 24 = 48 points and two MeasCond
            // records. The array needs at least two elements, and each curve at least 24 points.
            for (ushort iSide = 0; iSide < 2; iSide++)
            {
                // Point index 0 to 23 within the current SiSi curve.
                for (ushort i = 0; i < 24; i++)
                {
                    // SiSi points have seven numeric fields: the frequency and intensity pairs
                    // plus ModSize, NOFHits and NOFIncrements. This chain sets all seven to
                    // -32767, so NOFHits and NOFIncrements must each accept the value passed from
                    // their right-hand neighbour.
                    audioSession.SiSiAudiogram[iSide].Curve[i].Freq1 =
                    audioSession.SiSiAudiogram[iSide].Curve[i].Freq2 =
                    audioSession.SiSiAudiogram[iSide].Curve[i].Intensity1 =
                    audioSession.SiSiAudiogram[iSide].Curve[i].Intensity2 =
                    audioSession.SiSiAudiogram[iSide].Curve[i].ModSize =
                    audioSession.SiSiAudiogram[iSide].Curve[i].NOFHits =
                    audioSession.SiSiAudiogram[iSide].Curve[i].NOFIncrements =
                    -32767;
                }

                // SiSi MeasCond records get the per-field defaults used everywhere else. That
                // includes -32767 for SiSiParm1 and SiSiParm2, which sit in the numeric chain
                // below as in every section.
                audioSession.SiSiAudiogram[iSide].MeasCond.AMModSize1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.AMModSize2 =
                    1;
                // AUXParm pair of the SiSi record, NoAUXParm.
                audioSession.SiSiAudiogram[iSide].MeasCond.AUXParm1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.AUXParm2 =
                    TAUXParm.NoAUXParm;
                // Condition pair, NoCondition.
                audioSession.SiSiAudiogram[iSide].MeasCond.Condition1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.Condition2 =
                    THICondition.NoCondition;
                // dBWeighting pair, NodBWeighting.
                audioSession.SiSiAudiogram[iSide].MeasCond.dBWeighting1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.dBWeighting2 =
                    TdBWeighting.NodBWeighting;
                // Sixteen numeric settings, including the SiSiParm pair, go to -32767.
                audioSession.SiSiAudiogram[iSide].MeasCond.FMModSize1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.FMModSize2 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.OffTime1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.OffTime2 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.OnTime1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.OnTime2 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.PulseDutyCycle1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.PulseDutyCycle2 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.PulseModFreq1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.PulseModFreq2 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.SiSiParm1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.SiSiParm2 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.WarbleModFreq1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.WarbleModFreq2 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.WarbleModSize1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.WarbleModSize2 =
                    -32767;
                // PresentType pair, NoPresentType.
                audioSession.SiSiAudiogram[iSide].MeasCond.PresentType1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.PresentType2 =
                    TPresentType.NoPresentType;
                // SignalOutput pair, NoSignalOutput.
                audioSession.SiSiAudiogram[iSide].MeasCond.SignalOutput1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.SignalOutput2 =
                    TSignalOutput.NoSignalOutput;
                // SignalType pair, NoSignal.
                audioSession.SiSiAudiogram[iSide].MeasCond.SignalType1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.SignalType2 =
                    TSignalType.NoSignal;
                // TransCalStand pair, NoTransCalStand.
                audioSession.SiSiAudiogram[iSide].MeasCond.TransCalStand1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.TransCalStand2 =
                    TTransCalStand.NoTransCalStand;
                // TransType pair, NoTransType.
                audioSession.SiSiAudiogram[iSide].MeasCond.TransType1 =
                    audioSession.SiSiAudiogram[iSide].MeasCond.TransType2 =
                    TTransType.NoTransType;
                // Four lengths go to 0 for this SiSi record.
                audioSession.SiSiAudiogram[iSide].MeasCond.LenTransDescr =
                    audioSession.SiSiAudiogram[iSide].MeasCond.LenHIDescr =
                    audioSession.SiSiAudiogram[iSide].MeasCond.LenAUXParmDescr =
                    audioSession.SiSiAudiogram[iSide].MeasCond.LenWordListName =
                    0;
                // Clears the SiSi buffer for this index, two calls over the loop.
                InitWordListName(audioSession.SiSiAudiogram[iSide].MeasCond.WordListName);
            }

            // DecayAudiogram indices 0 and 1 have 50 points each, the only curve of this length.
            // That is 2 × 50 = 100 points, so each Decay Curve array needs at least 50 entries,
            // and the array itself at least two.
            for (ushort iSide = 0; iSide < 2; iSide++)
            {
                // The bound here is 50, not the 24 used by most sections. Keep it in step with the
                // Decay curve size separately from the others.
                for (ushort i = 0; i < 50; i++)
                {
                    // Decay points hold StartTimeSec and EndTimeSec besides the frequency and
                    // intensity pairs. All six go to -32767 in one chain, so the time fields must
                    // accept an implicit conversion from the type of the intensity field on their
                    // right.
                    audioSession.DecayAudiogram[iSide].Curve[i].Freq1 =
                    audioSession.DecayAudiogram[iSide].Curve[i].Freq2 =
                    audioSession.DecayAudiogram[iSide].Curve[i].Intensity1 =
                    audioSession.DecayAudiogram[iSide].Curve[i].Intensity2 =
                    audioSession.DecayAudiogram[iSide].Curve[i].StartTimeSec =
                    audioSession.DecayAudiogram[iSide].Curve[i].EndTimeSec =
                    -32767;
                }

                // Decay MeasCond defaults follow. They are identical to the other sections, so a
                // change to any one default has to be repeated here as well.
                audioSession.DecayAudiogram[iSide].MeasCond.AMModSize1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.AMModSize2 =
                    1;
                // AUXParm pair of the Decay record, NoAUXParm.
                audioSession.DecayAudiogram[iSide].MeasCond.AUXParm1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.AUXParm2 =
                    TAUXParm.NoAUXParm;
                // Condition pair, NoCondition.
                audioSession.DecayAudiogram[iSide].MeasCond.Condition1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.Condition2 =
                    THICondition.NoCondition;
                // dBWeighting pair, NodBWeighting.
                audioSession.DecayAudiogram[iSide].MeasCond.dBWeighting1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.dBWeighting2 =
                    TdBWeighting.NodBWeighting;
                // Sixteen numeric settings of the Decay record, all -32767.
                audioSession.DecayAudiogram[iSide].MeasCond.FMModSize1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.FMModSize2 =
                    audioSession.DecayAudiogram[iSide].MeasCond.OffTime1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.OffTime2 =
                    audioSession.DecayAudiogram[iSide].MeasCond.OnTime1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.OnTime2 =
                    audioSession.DecayAudiogram[iSide].MeasCond.PulseDutyCycle1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.PulseDutyCycle2 =
                    audioSession.DecayAudiogram[iSide].MeasCond.PulseModFreq1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.PulseModFreq2 =
                    audioSession.DecayAudiogram[iSide].MeasCond.SiSiParm1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.SiSiParm2 =
                    audioSession.DecayAudiogram[iSide].MeasCond.WarbleModFreq1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.WarbleModFreq2 =
                    audioSession.DecayAudiogram[iSide].MeasCond.WarbleModSize1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.WarbleModSize2 =
                    -32767;
                // PresentType pair, NoPresentType.
                audioSession.DecayAudiogram[iSide].MeasCond.PresentType1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.PresentType2 =
                    TPresentType.NoPresentType;
                // SignalOutput pair, NoSignalOutput.
                audioSession.DecayAudiogram[iSide].MeasCond.SignalOutput1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.SignalOutput2 =
                    TSignalOutput.NoSignalOutput;
                // SignalType pair, NoSignal.
                audioSession.DecayAudiogram[iSide].MeasCond.SignalType1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.SignalType2 =
                    TSignalType.NoSignal;
                // TransCalStand pair, NoTransCalStand.
                audioSession.DecayAudiogram[iSide].MeasCond.TransCalStand1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.TransCalStand2 =
                    TTransCalStand.NoTransCalStand;
                // TransType pair, NoTransType.
                audioSession.DecayAudiogram[iSide].MeasCond.TransType1 =
                    audioSession.DecayAudiogram[iSide].MeasCond.TransType2 =
                    TTransType.NoTransType;
                // Four lengths go to 0 for this Decay record.
                audioSession.DecayAudiogram[iSide].MeasCond.LenTransDescr =
                    audioSession.DecayAudiogram[iSide].MeasCond.LenHIDescr =
                    audioSession.DecayAudiogram[iSide].MeasCond.LenAUXParmDescr =
                    audioSession.DecayAudiogram[iSide].MeasCond.LenWordListName =
                    0;
                // Clears the Decay buffer. After index 1, the tone-style sections are done and the
                // speech sections begin.
                InitWordListName(audioSession.DecayAudiogram[iSide].MeasCond.WordListName);
            }

            // A single loop over points 0 to 23 resets 24 speech curves, SpeechDLAudiogram 0 to 11
            // and SpeechSRTAudiogram 0 to 11, with the curve indexes written out rather than
            // looped. Both arrays need at least 12 elements, and every curve needs at least 24
            // points. In all, 24 × 24 = 576 points are written, four fields each.
            for (ushort i = 0; i < 24; i++)
            {
                // Speech points have no frequency fields. Intensity1, Intensity2, ScorePct and
                // Words take -32767. The 96 targets are listed as DL 0–5, SRT 0–5, DL 6–11, SRT
                // 6–11, and that order has no effect on the result. A new index or field has to go
                // inside this one chain so the single closing value reaches it.
                audioSession.SpeechDLAudiogram[0].Curve[i].Intensity1 =
                audioSession.SpeechDLAudiogram[0].Curve[i].Intensity2 =
                audioSession.SpeechDLAudiogram[0].Curve[i].ScorePct =
                audioSession.SpeechDLAudiogram[0].Curve[i].Words =

                audioSession.SpeechDLAudiogram[1].Curve[i].Intensity1 =
                audioSession.SpeechDLAudiogram[1].Curve[i].Intensity2 =
                audioSession.SpeechDLAudiogram[1].Curve[i].ScorePct =
                audioSession.SpeechDLAudiogram[1].Curve[i].Words =

                audioSession.SpeechDLAudiogram[2].Curve[i].Intensity1 =
                audioSession.SpeechDLAudiogram[2].Curve[i].Intensity2 =
                audioSession.SpeechDLAudiogram[2].Curve[i].ScorePct =
                audioSession.SpeechDLAudiogram[2].Curve[i].Words =

                audioSession.SpeechDLAudiogram[3].Curve[i].Intensity1 =
                audioSession.SpeechDLAudiogram[3].Curve[i].Intensity2 =
                audioSession.SpeechDLAudiogram[3].Curve[i].ScorePct =
                audioSession.SpeechDLAudiogram[3].Curve[i].Words =

                audioSession.SpeechDLAudiogram[4].Curve[i].Intensity1 =
                audioSession.SpeechDLAudiogram[4].Curve[i].Intensity2 =
                audioSession.SpeechDLAudiogram[4].Curve[i].ScorePct =
                audioSession.SpeechDLAudiogram[4].Curve[i].Words =

                audioSession.SpeechDLAudiogram[5].Curve[i].Intensity1 =
                audioSession.SpeechDLAudiogram[5].Curve[i].Intensity2 =
                audioSession.SpeechDLAudiogram[5].Curve[i].ScorePct =
                audioSession.SpeechDLAudiogram[5].Curve[i].Words =

                audioSession.SpeechSRTAudiogram[0].Curve[i].Intensity1 =
                audioSession.SpeechSRTAudiogram[0].Curve[i].Intensity2 =
                audioSession.SpeechSRTAudiogram[0].Curve[i].ScorePct =
                audioSession.SpeechSRTAudiogram[0].Curve[i].Words =

                audioSession.SpeechSRTAudiogram[1].Curve[i].Intensity1 =
                audioSession.SpeechSRTAudiogram[1].Curve[i].Intensity2 =
                audioSession.SpeechSRTAudiogram[1].Curve[i].ScorePct =
                audioSession.SpeechSRTAudiogram[1].Curve[i].Words =

                audioSession.SpeechSRTAudiogram[2].Curve[i].Intensity1 =
                audioSession.SpeechSRTAudiogram[2].Curve[i].Intensity2 =
                audioSession.SpeechSRTAudiogram[2].Curve[i].ScorePct =
                audioSession.SpeechSRTAudiogram[2].Curve[i].Words =

                audioSession.SpeechSRTAudiogram[3].Curve[i].Intensity1 =
                audioSession.SpeechSRTAudiogram[3].Curve[i].Intensity2 =
                audioSession.SpeechSRTAudiogram[3].Curve[i].ScorePct =
                audioSession.SpeechSRTAudiogram[3].Curve[i].Words =

                audioSession.SpeechSRTAudiogram[4].Curve[i].Intensity1 =
                audioSession.SpeechSRTAudiogram[4].Curve[i].Intensity2 =
                audioSession.SpeechSRTAudiogram[4].Curve[i].ScorePct =
                audioSession.SpeechSRTAudiogram[4].Curve[i].Words =

                audioSession.SpeechSRTAudiogram[5].Curve[i].Intensity1 =
                audioSession.SpeechSRTAudiogram[5].Curve[i].Intensity2 =
                audioSession.SpeechSRTAudiogram[5].Curve[i].ScorePct =
                audioSession.SpeechSRTAudiogram[5].Curve[i].Words =

                audioSession.SpeechDLAudiogram[6].Curve[i].Intensity1 =
                audioSession.SpeechDLAudiogram[6].Curve[i].Intensity2 =
                audioSession.SpeechDLAudiogram[6].Curve[i].ScorePct =
                audioSession.SpeechDLAudiogram[6].Curve[i].Words =

                audioSession.SpeechDLAudiogram[7].Curve[i].Intensity1 =
                audioSession.SpeechDLAudiogram[7].Curve[i].Intensity2 =
                audioSession.SpeechDLAudiogram[7].Curve[i].ScorePct =
                audioSession.SpeechDLAudiogram[7].Curve[i].Words =

                audioSession.SpeechDLAudiogram[8].Curve[i].Intensity1 =
                audioSession.SpeechDLAudiogram[8].Curve[i].Intensity2 =
                audioSession.SpeechDLAudiogram[8].Curve[i].ScorePct =
                audioSession.SpeechDLAudiogram[8].Curve[i].Words =

                audioSession.SpeechDLAudiogram[9].Curve[i].Intensity1 =
                audioSession.SpeechDLAudiogram[9].Curve[i].Intensity2 =
                audioSession.SpeechDLAudiogram[9].Curve[i].ScorePct =
                audioSession.SpeechDLAudiogram[9].Curve[i].Words =

                audioSession.SpeechDLAudiogram[10].Curve[i].Intensity1 =
                audioSession.SpeechDLAudiogram[10].Curve[i].Intensity2 =
                audioSession.SpeechDLAudiogram[10].Curve[i].ScorePct =
                audioSession.SpeechDLAudiogram[10].Curve[i].Words =

                audioSession.SpeechDLAudiogram[11].Curve[i].Intensity1 =
                audioSession.SpeechDLAudiogram[11].Curve[i].Intensity2 =
                audioSession.SpeechDLAudiogram[11].Curve[i].ScorePct =
                audioSession.SpeechDLAudiogram[11].Curve[i].Words =

                audioSession.SpeechSRTAudiogram[6].Curve[i].Intensity1 =
                audioSession.SpeechSRTAudiogram[6].Curve[i].Intensity2 =
                audioSession.SpeechSRTAudiogram[6].Curve[i].ScorePct =
                audioSession.SpeechSRTAudiogram[6].Curve[i].Words =

                audioSession.SpeechSRTAudiogram[7].Curve[i].Intensity1 =
                audioSession.SpeechSRTAudiogram[7].Curve[i].Intensity2 =
                audioSession.SpeechSRTAudiogram[7].Curve[i].ScorePct =
                audioSession.SpeechSRTAudiogram[7].Curve[i].Words =

                audioSession.SpeechSRTAudiogram[8].Curve[i].Intensity1 =
                audioSession.SpeechSRTAudiogram[8].Curve[i].Intensity2 =
                audioSession.SpeechSRTAudiogram[8].Curve[i].ScorePct =
                audioSession.SpeechSRTAudiogram[8].Curve[i].Words =

                audioSession.SpeechSRTAudiogram[9].Curve[i].Intensity1 =
                audioSession.SpeechSRTAudiogram[9].Curve[i].Intensity2 =
                audioSession.SpeechSRTAudiogram[9].Curve[i].ScorePct =
                audioSession.SpeechSRTAudiogram[9].Curve[i].Words =

                audioSession.SpeechSRTAudiogram[10].Curve[i].Intensity1 =
                audioSession.SpeechSRTAudiogram[10].Curve[i].Intensity2 =
                audioSession.SpeechSRTAudiogram[10].Curve[i].ScorePct =
                audioSession.SpeechSRTAudiogram[10].Curve[i].Words =

                audioSession.SpeechSRTAudiogram[11].Curve[i].Intensity1 =
                audioSession.SpeechSRTAudiogram[11].Curve[i].Intensity2 =
                audioSession.SpeechSRTAudiogram[11].Curve[i].ScorePct =
                audioSession.SpeechSRTAudiogram[11].Curve[i].Words =

                    -32767;
            }

            // The speech MeasCond reset is written out by field rather than by record. Each
            // statement touches one field pair across all 24 records, in the same DL/SRT order as
            // the point loop. Here, 48 AMModSize targets get 1.
            audioSession.SpeechDLAudiogram[0].MeasCond.AMModSize1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.AMModSize2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.AMModSize1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.AMModSize2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.AMModSize1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.AMModSize2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.AMModSize1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.AMModSize2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.AMModSize1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.AMModSize2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.AMModSize1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.AMModSize2 =

                audioSession.SpeechSRTAudiogram[0].MeasCond.AMModSize1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.AMModSize2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.AMModSize1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.AMModSize2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.AMModSize1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.AMModSize2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.AMModSize1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.AMModSize2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.AMModSize1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.AMModSize2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.AMModSize1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.AMModSize2 =

                audioSession.SpeechDLAudiogram[6].MeasCond.AMModSize1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.AMModSize2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.AMModSize1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.AMModSize2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.AMModSize1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.AMModSize2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.AMModSize1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.AMModSize2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.AMModSize1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.AMModSize2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.AMModSize1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.AMModSize2 =

                audioSession.SpeechSRTAudiogram[6].MeasCond.AMModSize1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.AMModSize2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.AMModSize1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.AMModSize2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.AMModSize1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.AMModSize2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.AMModSize1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.AMModSize2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.AMModSize1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.AMModSize2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.AMModSize1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.AMModSize2 =
                    1;
            // AUXParm, both halves of all 24 speech records, 48 targets set to NoAUXParm.
            audioSession.SpeechDLAudiogram[0].MeasCond.AUXParm1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.AUXParm2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.AUXParm1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.AUXParm2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.AUXParm1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.AUXParm2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.AUXParm1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.AUXParm2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.AUXParm1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.AUXParm2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.AUXParm1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.AUXParm2 =

                audioSession.SpeechSRTAudiogram[0].MeasCond.AUXParm1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.AUXParm2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.AUXParm1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.AUXParm2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.AUXParm1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.AUXParm2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.AUXParm1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.AUXParm2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.AUXParm1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.AUXParm2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.AUXParm1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.AUXParm2 =

                audioSession.SpeechDLAudiogram[6].MeasCond.AUXParm1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.AUXParm2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.AUXParm1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.AUXParm2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.AUXParm1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.AUXParm2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.AUXParm1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.AUXParm2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.AUXParm1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.AUXParm2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.AUXParm1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.AUXParm2 =

                audioSession.SpeechSRTAudiogram[6].MeasCond.AUXParm1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.AUXParm2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.AUXParm1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.AUXParm2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.AUXParm1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.AUXParm2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.AUXParm1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.AUXParm2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.AUXParm1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.AUXParm2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.AUXParm1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.AUXParm2 =
                    TAUXParm.NoAUXParm;
            // Condition pairs of all 24 speech records, 48 targets set to NoCondition.
            audioSession.SpeechDLAudiogram[0].MeasCond.Condition1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.Condition2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.Condition1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.Condition2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.Condition1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.Condition2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.Condition1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.Condition2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.Condition1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.Condition2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.Condition1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.Condition2 =

                audioSession.SpeechSRTAudiogram[0].MeasCond.Condition1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.Condition2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.Condition1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.Condition2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.Condition1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.Condition2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.Condition1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.Condition2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.Condition1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.Condition2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.Condition1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.Condition2 =

                audioSession.SpeechDLAudiogram[6].MeasCond.Condition1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.Condition2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.Condition1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.Condition2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.Condition1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.Condition2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.Condition1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.Condition2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.Condition1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.Condition2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.Condition1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.Condition2 =

                audioSession.SpeechSRTAudiogram[6].MeasCond.Condition1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.Condition2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.Condition1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.Condition2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.Condition1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.Condition2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.Condition1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.Condition2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.Condition1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.Condition2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.Condition1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.Condition2 =
                    THICondition.NoCondition;
            // dBWeighting pairs of all 24 speech records, 48 targets set to NodBWeighting.
            audioSession.SpeechDLAudiogram[0].MeasCond.dBWeighting1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.dBWeighting2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.dBWeighting1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.dBWeighting2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.dBWeighting1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.dBWeighting2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.dBWeighting1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.dBWeighting2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.dBWeighting1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.dBWeighting2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.dBWeighting1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.dBWeighting2 =

                audioSession.SpeechSRTAudiogram[0].MeasCond.dBWeighting1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.dBWeighting2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.dBWeighting1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.dBWeighting2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.dBWeighting1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.dBWeighting2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.dBWeighting1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.dBWeighting2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.dBWeighting1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.dBWeighting2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.dBWeighting1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.dBWeighting2 =

                audioSession.SpeechDLAudiogram[6].MeasCond.dBWeighting1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.dBWeighting2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.dBWeighting1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.dBWeighting2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.dBWeighting1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.dBWeighting2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.dBWeighting1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.dBWeighting2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.dBWeighting1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.dBWeighting2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.dBWeighting1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.dBWeighting2 =

                audioSession.SpeechSRTAudiogram[6].MeasCond.dBWeighting1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.dBWeighting2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.dBWeighting1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.dBWeighting2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.dBWeighting1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.dBWeighting2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.dBWeighting1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.dBWeighting2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.dBWeighting1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.dBWeighting2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.dBWeighting1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.dBWeighting2 =
                    TdBWeighting.NodBWeighting;
            // This is the largest chain in the method: 16 numeric settings × 24 records = 384
            // targets, all set to -32767. A record dropped from this list would keep its numeric
            // settings while its other fields were reset. Edits have to keep all 24 records
            // present here and in the enum and length chains that follow.
            audioSession.SpeechDLAudiogram[0].MeasCond.FMModSize1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.FMModSize2 =
                audioSession.SpeechDLAudiogram[0].MeasCond.OffTime1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.OffTime2 =
                audioSession.SpeechDLAudiogram[0].MeasCond.OnTime1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.OnTime2 =
                audioSession.SpeechDLAudiogram[0].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechDLAudiogram[0].MeasCond.PulseModFreq1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.PulseModFreq2 =
                audioSession.SpeechDLAudiogram[0].MeasCond.SiSiParm1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.SiSiParm2 =
                audioSession.SpeechDLAudiogram[0].MeasCond.WarbleModFreq1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.WarbleModFreq2 =
                audioSession.SpeechDLAudiogram[0].MeasCond.WarbleModSize1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.WarbleModSize2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.FMModSize1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.FMModSize2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.OffTime1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.OffTime2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.OnTime1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.OnTime2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.PulseModFreq1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.PulseModFreq2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.SiSiParm1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.SiSiParm2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.WarbleModFreq1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.WarbleModFreq2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.WarbleModSize1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.WarbleModSize2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.FMModSize1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.FMModSize2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.OffTime1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.OffTime2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.OnTime1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.OnTime2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.PulseModFreq1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.PulseModFreq2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.SiSiParm1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.SiSiParm2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.WarbleModFreq1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.WarbleModFreq2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.WarbleModSize1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.WarbleModSize2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.FMModSize1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.FMModSize2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.OffTime1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.OffTime2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.OnTime1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.OnTime2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.PulseModFreq1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.PulseModFreq2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.SiSiParm1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.SiSiParm2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.WarbleModFreq1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.WarbleModFreq2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.WarbleModSize1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.WarbleModSize2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.FMModSize1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.FMModSize2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.OffTime1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.OffTime2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.OnTime1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.OnTime2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.PulseModFreq1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.PulseModFreq2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.SiSiParm1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.SiSiParm2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.WarbleModFreq1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.WarbleModFreq2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.WarbleModSize1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.WarbleModSize2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.FMModSize1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.FMModSize2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.OffTime1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.OffTime2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.OnTime1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.OnTime2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.PulseModFreq1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.PulseModFreq2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.SiSiParm1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.SiSiParm2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.WarbleModFreq1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.WarbleModFreq2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.WarbleModSize1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.WarbleModSize2 =

                audioSession.SpeechSRTAudiogram[0].MeasCond.FMModSize1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.FMModSize2 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.OffTime1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.OffTime2 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.OnTime1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.OnTime2 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.PulseModFreq1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.PulseModFreq2 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.SiSiParm1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.SiSiParm2 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.WarbleModFreq1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.WarbleModFreq2 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.WarbleModSize1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.WarbleModSize2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.FMModSize1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.FMModSize2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.OffTime1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.OffTime2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.OnTime1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.OnTime2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.PulseModFreq1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.PulseModFreq2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.SiSiParm1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.SiSiParm2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.WarbleModFreq1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.WarbleModFreq2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.WarbleModSize1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.WarbleModSize2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.FMModSize1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.FMModSize2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.OffTime1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.OffTime2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.OnTime1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.OnTime2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.PulseModFreq1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.PulseModFreq2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.SiSiParm1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.SiSiParm2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.WarbleModFreq1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.WarbleModFreq2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.WarbleModSize1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.WarbleModSize2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.FMModSize1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.FMModSize2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.OffTime1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.OffTime2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.OnTime1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.OnTime2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.PulseModFreq1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.PulseModFreq2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.SiSiParm1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.SiSiParm2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.WarbleModFreq1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.WarbleModFreq2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.WarbleModSize1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.WarbleModSize2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.FMModSize1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.FMModSize2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.OffTime1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.OffTime2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.OnTime1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.OnTime2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.PulseModFreq1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.PulseModFreq2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.SiSiParm1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.SiSiParm2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.WarbleModFreq1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.WarbleModFreq2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.WarbleModSize1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.WarbleModSize2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.FMModSize1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.FMModSize2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.OffTime1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.OffTime2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.OnTime1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.OnTime2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.PulseModFreq1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.PulseModFreq2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.SiSiParm1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.SiSiParm2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.WarbleModFreq1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.WarbleModFreq2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.WarbleModSize1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.WarbleModSize2 =

                audioSession.SpeechDLAudiogram[6].MeasCond.FMModSize1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.FMModSize2 =
                audioSession.SpeechDLAudiogram[6].MeasCond.OffTime1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.OffTime2 =
                audioSession.SpeechDLAudiogram[6].MeasCond.OnTime1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.OnTime2 =
                audioSession.SpeechDLAudiogram[6].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechDLAudiogram[6].MeasCond.PulseModFreq1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.PulseModFreq2 =
                audioSession.SpeechDLAudiogram[6].MeasCond.SiSiParm1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.SiSiParm2 =
                audioSession.SpeechDLAudiogram[6].MeasCond.WarbleModFreq1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.WarbleModFreq2 =
                audioSession.SpeechDLAudiogram[6].MeasCond.WarbleModSize1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.WarbleModSize2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.FMModSize1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.FMModSize2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.OffTime1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.OffTime2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.OnTime1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.OnTime2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.PulseModFreq1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.PulseModFreq2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.SiSiParm1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.SiSiParm2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.WarbleModFreq1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.WarbleModFreq2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.WarbleModSize1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.WarbleModSize2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.FMModSize1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.FMModSize2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.OffTime1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.OffTime2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.OnTime1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.OnTime2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.PulseModFreq1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.PulseModFreq2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.SiSiParm1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.SiSiParm2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.WarbleModFreq1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.WarbleModFreq2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.WarbleModSize1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.WarbleModSize2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.FMModSize1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.FMModSize2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.OffTime1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.OffTime2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.OnTime1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.OnTime2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.PulseModFreq1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.PulseModFreq2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.SiSiParm1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.SiSiParm2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.WarbleModFreq1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.WarbleModFreq2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.WarbleModSize1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.WarbleModSize2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.FMModSize1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.FMModSize2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.OffTime1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.OffTime2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.OnTime1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.OnTime2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.PulseModFreq1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.PulseModFreq2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.SiSiParm1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.SiSiParm2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.WarbleModFreq1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.WarbleModFreq2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.WarbleModSize1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.WarbleModSize2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.FMModSize1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.FMModSize2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.OffTime1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.OffTime2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.OnTime1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.OnTime2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.PulseModFreq1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.PulseModFreq2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.SiSiParm1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.SiSiParm2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.WarbleModFreq1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.WarbleModFreq2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.WarbleModSize1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.WarbleModSize2 =

                audioSession.SpeechSRTAudiogram[6].MeasCond.FMModSize1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.FMModSize2 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.OffTime1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.OffTime2 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.OnTime1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.OnTime2 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.PulseModFreq1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.PulseModFreq2 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.SiSiParm1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.SiSiParm2 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.WarbleModFreq1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.WarbleModFreq2 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.WarbleModSize1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.WarbleModSize2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.FMModSize1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.FMModSize2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.OffTime1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.OffTime2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.OnTime1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.OnTime2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.PulseModFreq1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.PulseModFreq2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.SiSiParm1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.SiSiParm2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.WarbleModFreq1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.WarbleModFreq2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.WarbleModSize1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.WarbleModSize2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.FMModSize1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.FMModSize2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.OffTime1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.OffTime2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.OnTime1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.OnTime2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.PulseModFreq1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.PulseModFreq2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.SiSiParm1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.SiSiParm2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.WarbleModFreq1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.WarbleModFreq2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.WarbleModSize1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.WarbleModSize2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.FMModSize1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.FMModSize2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.OffTime1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.OffTime2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.OnTime1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.OnTime2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.PulseModFreq1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.PulseModFreq2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.SiSiParm1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.SiSiParm2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.WarbleModFreq1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.WarbleModFreq2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.WarbleModSize1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.WarbleModSize2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.FMModSize1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.FMModSize2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.OffTime1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.OffTime2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.OnTime1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.OnTime2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.PulseModFreq1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.PulseModFreq2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.SiSiParm1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.SiSiParm2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.WarbleModFreq1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.WarbleModFreq2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.WarbleModSize1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.WarbleModSize2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.FMModSize1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.FMModSize2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.OffTime1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.OffTime2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.OnTime1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.OnTime2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.PulseDutyCycle1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.PulseDutyCycle2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.PulseModFreq1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.PulseModFreq2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.SiSiParm1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.SiSiParm2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.WarbleModFreq1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.WarbleModFreq2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.WarbleModSize1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.WarbleModSize2 =
                    -32767;
            // PresentType pairs of all 24 speech records, 48 targets, NoPresentType.
            audioSession.SpeechDLAudiogram[0].MeasCond.PresentType1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.PresentType2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.PresentType1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.PresentType2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.PresentType1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.PresentType2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.PresentType1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.PresentType2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.PresentType1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.PresentType2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.PresentType1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.PresentType2 =

                audioSession.SpeechSRTAudiogram[0].MeasCond.PresentType1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.PresentType2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.PresentType1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.PresentType2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.PresentType1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.PresentType2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.PresentType1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.PresentType2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.PresentType1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.PresentType2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.PresentType1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.PresentType2 =

                audioSession.SpeechDLAudiogram[6].MeasCond.PresentType1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.PresentType2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.PresentType1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.PresentType2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.PresentType1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.PresentType2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.PresentType1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.PresentType2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.PresentType1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.PresentType2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.PresentType1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.PresentType2 =

                audioSession.SpeechSRTAudiogram[6].MeasCond.PresentType1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.PresentType2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.PresentType1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.PresentType2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.PresentType1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.PresentType2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.PresentType1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.PresentType2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.PresentType1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.PresentType2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.PresentType1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.PresentType2 =
                    TPresentType.NoPresentType;
            // SignalOutput pairs of all 24 speech records, 48 targets, NoSignalOutput.
            audioSession.SpeechDLAudiogram[0].MeasCond.SignalOutput1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.SignalOutput2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.SignalOutput1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.SignalOutput2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.SignalOutput1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.SignalOutput2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.SignalOutput1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.SignalOutput2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.SignalOutput1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.SignalOutput2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.SignalOutput1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.SignalOutput2 =

                audioSession.SpeechSRTAudiogram[0].MeasCond.SignalOutput1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.SignalOutput2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.SignalOutput1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.SignalOutput2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.SignalOutput1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.SignalOutput2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.SignalOutput1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.SignalOutput2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.SignalOutput1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.SignalOutput2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.SignalOutput1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.SignalOutput2 =

                audioSession.SpeechDLAudiogram[6].MeasCond.SignalOutput1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.SignalOutput2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.SignalOutput1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.SignalOutput2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.SignalOutput1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.SignalOutput2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.SignalOutput1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.SignalOutput2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.SignalOutput1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.SignalOutput2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.SignalOutput1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.SignalOutput2 =

                audioSession.SpeechSRTAudiogram[6].MeasCond.SignalOutput1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.SignalOutput2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.SignalOutput1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.SignalOutput2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.SignalOutput1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.SignalOutput2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.SignalOutput1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.SignalOutput2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.SignalOutput1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.SignalOutput2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.SignalOutput1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.SignalOutput2 =
                    TSignalOutput.NoSignalOutput;
            // SignalType pairs of all 24 speech records, 48 targets, NoSignal.
            audioSession.SpeechDLAudiogram[0].MeasCond.SignalType1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.SignalType2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.SignalType1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.SignalType2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.SignalType1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.SignalType2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.SignalType1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.SignalType2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.SignalType1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.SignalType2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.SignalType1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.SignalType2 =

                audioSession.SpeechSRTAudiogram[0].MeasCond.SignalType1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.SignalType2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.SignalType1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.SignalType2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.SignalType1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.SignalType2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.SignalType1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.SignalType2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.SignalType1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.SignalType2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.SignalType1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.SignalType2 =

                audioSession.SpeechDLAudiogram[6].MeasCond.SignalType1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.SignalType2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.SignalType1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.SignalType2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.SignalType1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.SignalType2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.SignalType1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.SignalType2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.SignalType1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.SignalType2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.SignalType1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.SignalType2 =

                audioSession.SpeechSRTAudiogram[6].MeasCond.SignalType1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.SignalType2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.SignalType1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.SignalType2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.SignalType1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.SignalType2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.SignalType1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.SignalType2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.SignalType1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.SignalType2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.SignalType1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.SignalType2 =
                    TSignalType.NoSignal;
            // TransCalStand pairs of all 24 speech records, 48 targets, NoTransCalStand.
            audioSession.SpeechDLAudiogram[0].MeasCond.TransCalStand1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.TransCalStand2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.TransCalStand1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.TransCalStand2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.TransCalStand1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.TransCalStand2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.TransCalStand1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.TransCalStand2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.TransCalStand1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.TransCalStand2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.TransCalStand1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.TransCalStand2 =

                audioSession.SpeechSRTAudiogram[0].MeasCond.TransCalStand1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.TransCalStand2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.TransCalStand1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.TransCalStand2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.TransCalStand1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.TransCalStand2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.TransCalStand1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.TransCalStand2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.TransCalStand1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.TransCalStand2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.TransCalStand1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.TransCalStand2 =

                audioSession.SpeechDLAudiogram[6].MeasCond.TransCalStand1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.TransCalStand2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.TransCalStand1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.TransCalStand2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.TransCalStand1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.TransCalStand2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.TransCalStand1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.TransCalStand2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.TransCalStand1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.TransCalStand2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.TransCalStand1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.TransCalStand2 =

                audioSession.SpeechSRTAudiogram[6].MeasCond.TransCalStand1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.TransCalStand2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.TransCalStand1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.TransCalStand2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.TransCalStand1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.TransCalStand2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.TransCalStand1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.TransCalStand2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.TransCalStand1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.TransCalStand2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.TransCalStand1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.TransCalStand2 =
                    TTransCalStand.NoTransCalStand;
            // TransType pairs of all 24 speech records, 48 targets. This is the last enum chain of
            // the speech DL/SRT section.
            audioSession.SpeechDLAudiogram[0].MeasCond.TransType1 =
                audioSession.SpeechDLAudiogram[0].MeasCond.TransType2 =
                audioSession.SpeechDLAudiogram[1].MeasCond.TransType1 =
                audioSession.SpeechDLAudiogram[1].MeasCond.TransType2 =
                audioSession.SpeechDLAudiogram[2].MeasCond.TransType1 =
                audioSession.SpeechDLAudiogram[2].MeasCond.TransType2 =
                audioSession.SpeechDLAudiogram[3].MeasCond.TransType1 =
                audioSession.SpeechDLAudiogram[3].MeasCond.TransType2 =
                audioSession.SpeechDLAudiogram[4].MeasCond.TransType1 =
                audioSession.SpeechDLAudiogram[4].MeasCond.TransType2 =
                audioSession.SpeechDLAudiogram[5].MeasCond.TransType1 =
                audioSession.SpeechDLAudiogram[5].MeasCond.TransType2 =

                audioSession.SpeechSRTAudiogram[0].MeasCond.TransType1 =
                audioSession.SpeechSRTAudiogram[0].MeasCond.TransType2 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.TransType1 =
                audioSession.SpeechSRTAudiogram[1].MeasCond.TransType2 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.TransType1 =
                audioSession.SpeechSRTAudiogram[2].MeasCond.TransType2 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.TransType1 =
                audioSession.SpeechSRTAudiogram[3].MeasCond.TransType2 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.TransType1 =
                audioSession.SpeechSRTAudiogram[4].MeasCond.TransType2 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.TransType1 =
                audioSession.SpeechSRTAudiogram[5].MeasCond.TransType2 =

                audioSession.SpeechDLAudiogram[6].MeasCond.TransType1 =
                audioSession.SpeechDLAudiogram[6].MeasCond.TransType2 =
                audioSession.SpeechDLAudiogram[7].MeasCond.TransType1 =
                audioSession.SpeechDLAudiogram[7].MeasCond.TransType2 =
                audioSession.SpeechDLAudiogram[8].MeasCond.TransType1 =
                audioSession.SpeechDLAudiogram[8].MeasCond.TransType2 =
                audioSession.SpeechDLAudiogram[9].MeasCond.TransType1 =
                audioSession.SpeechDLAudiogram[9].MeasCond.TransType2 =
                audioSession.SpeechDLAudiogram[10].MeasCond.TransType1 =
                audioSession.SpeechDLAudiogram[10].MeasCond.TransType2 =
                audioSession.SpeechDLAudiogram[11].MeasCond.TransType1 =
                audioSession.SpeechDLAudiogram[11].MeasCond.TransType2 =

                audioSession.SpeechSRTAudiogram[6].MeasCond.TransType1 =
                audioSession.SpeechSRTAudiogram[6].MeasCond.TransType2 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.TransType1 =
                audioSession.SpeechSRTAudiogram[7].MeasCond.TransType2 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.TransType1 =
                audioSession.SpeechSRTAudiogram[8].MeasCond.TransType2 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.TransType1 =
                audioSession.SpeechSRTAudiogram[9].MeasCond.TransType2 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.TransType1 =
                audioSession.SpeechSRTAudiogram[10].MeasCond.TransType2 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.TransType1 =
                audioSession.SpeechSRTAudiogram[11].MeasCond.TransType2 =
                    TTransType.NoTransType;
            // Ninety-six length targets, four per speech record, go to 0, matching the 24 buffer
            // clears that follow.
            audioSession.SpeechDLAudiogram[0].MeasCond.LenTransDescr =
                audioSession.SpeechDLAudiogram[0].MeasCond.LenHIDescr =
                audioSession.SpeechDLAudiogram[0].MeasCond.LenAUXParmDescr =
                audioSession.SpeechDLAudiogram[0].MeasCond.LenWordListName =
                audioSession.SpeechDLAudiogram[1].MeasCond.LenTransDescr =
                audioSession.SpeechDLAudiogram[1].MeasCond.LenHIDescr =
                audioSession.SpeechDLAudiogram[1].MeasCond.LenAUXParmDescr =
                audioSession.SpeechDLAudiogram[1].MeasCond.LenWordListName =
                audioSession.SpeechDLAudiogram[2].MeasCond.LenTransDescr =
                audioSession.SpeechDLAudiogram[2].MeasCond.LenHIDescr =
                audioSession.SpeechDLAudiogram[2].MeasCond.LenAUXParmDescr =
                audioSession.SpeechDLAudiogram[2].MeasCond.LenWordListName =
                audioSession.SpeechDLAudiogram[3].MeasCond.LenTransDescr =
                audioSession.SpeechDLAudiogram[3].MeasCond.LenHIDescr =
                audioSession.SpeechDLAudiogram[3].MeasCond.LenAUXParmDescr =
                audioSession.SpeechDLAudiogram[3].MeasCond.LenWordListName =
                audioSession.SpeechDLAudiogram[4].MeasCond.LenTransDescr =
                audioSession.SpeechDLAudiogram[4].MeasCond.LenHIDescr =
                audioSession.SpeechDLAudiogram[4].MeasCond.LenAUXParmDescr =
                audioSession.SpeechDLAudiogram[4].MeasCond.LenWordListName =
                audioSession.SpeechDLAudiogram[5].MeasCond.LenTransDescr =
                audioSession.SpeechDLAudiogram[5].MeasCond.LenHIDescr =
                audioSession.SpeechDLAudiogram[5].MeasCond.LenAUXParmDescr =
                audioSession.SpeechDLAudiogram[5].MeasCond.LenWordListName =

                audioSession.SpeechSRTAudiogram[0].MeasCond.LenTransDescr =
                audioSession.SpeechSRTAudiogram[0].MeasCond.LenHIDescr =
                audioSession.SpeechSRTAudiogram[0].MeasCond.LenAUXParmDescr =
                audioSession.SpeechSRTAudiogram[0].MeasCond.LenWordListName =
                audioSession.SpeechSRTAudiogram[1].MeasCond.LenTransDescr =
                audioSession.SpeechSRTAudiogram[1].MeasCond.LenHIDescr =
                audioSession.SpeechSRTAudiogram[1].MeasCond.LenAUXParmDescr =
                audioSession.SpeechSRTAudiogram[1].MeasCond.LenWordListName =
                audioSession.SpeechSRTAudiogram[2].MeasCond.LenTransDescr =
                audioSession.SpeechSRTAudiogram[2].MeasCond.LenHIDescr =
                audioSession.SpeechSRTAudiogram[2].MeasCond.LenAUXParmDescr =
                audioSession.SpeechSRTAudiogram[2].MeasCond.LenWordListName =
                audioSession.SpeechSRTAudiogram[3].MeasCond.LenTransDescr =
                audioSession.SpeechSRTAudiogram[3].MeasCond.LenHIDescr =
                audioSession.SpeechSRTAudiogram[3].MeasCond.LenAUXParmDescr =
                audioSession.SpeechSRTAudiogram[3].MeasCond.LenWordListName =
                audioSession.SpeechSRTAudiogram[4].MeasCond.LenTransDescr =
                audioSession.SpeechSRTAudiogram[4].MeasCond.LenHIDescr =
                audioSession.SpeechSRTAudiogram[4].MeasCond.LenAUXParmDescr =
                audioSession.SpeechSRTAudiogram[4].MeasCond.LenWordListName =
                audioSession.SpeechSRTAudiogram[5].MeasCond.LenTransDescr =
                audioSession.SpeechSRTAudiogram[5].MeasCond.LenHIDescr =
                audioSession.SpeechSRTAudiogram[5].MeasCond.LenAUXParmDescr =
                audioSession.SpeechSRTAudiogram[5].MeasCond.LenWordListName =

                audioSession.SpeechDLAudiogram[6].MeasCond.LenTransDescr =
                audioSession.SpeechDLAudiogram[6].MeasCond.LenHIDescr =
                audioSession.SpeechDLAudiogram[6].MeasCond.LenAUXParmDescr =
                audioSession.SpeechDLAudiogram[6].MeasCond.LenWordListName =
                audioSession.SpeechDLAudiogram[7].MeasCond.LenTransDescr =
                audioSession.SpeechDLAudiogram[7].MeasCond.LenHIDescr =
                audioSession.SpeechDLAudiogram[7].MeasCond.LenAUXParmDescr =
                audioSession.SpeechDLAudiogram[7].MeasCond.LenWordListName =
                audioSession.SpeechDLAudiogram[8].MeasCond.LenTransDescr =
                audioSession.SpeechDLAudiogram[8].MeasCond.LenHIDescr =
                audioSession.SpeechDLAudiogram[8].MeasCond.LenAUXParmDescr =
                audioSession.SpeechDLAudiogram[8].MeasCond.LenWordListName =
                audioSession.SpeechDLAudiogram[9].MeasCond.LenTransDescr =
                audioSession.SpeechDLAudiogram[9].MeasCond.LenHIDescr =
                audioSession.SpeechDLAudiogram[9].MeasCond.LenAUXParmDescr =
                audioSession.SpeechDLAudiogram[9].MeasCond.LenWordListName =
                audioSession.SpeechDLAudiogram[10].MeasCond.LenTransDescr =
                audioSession.SpeechDLAudiogram[10].MeasCond.LenHIDescr =
                audioSession.SpeechDLAudiogram[10].MeasCond.LenAUXParmDescr =
                audioSession.SpeechDLAudiogram[10].MeasCond.LenWordListName =
                audioSession.SpeechDLAudiogram[11].MeasCond.LenTransDescr =
                audioSession.SpeechDLAudiogram[11].MeasCond.LenHIDescr =
                audioSession.SpeechDLAudiogram[11].MeasCond.LenAUXParmDescr =
                audioSession.SpeechDLAudiogram[11].MeasCond.LenWordListName =

                audioSession.SpeechSRTAudiogram[6].MeasCond.LenTransDescr =
                audioSession.SpeechSRTAudiogram[6].MeasCond.LenHIDescr =
                audioSession.SpeechSRTAudiogram[6].MeasCond.LenAUXParmDescr =
                audioSession.SpeechSRTAudiogram[6].MeasCond.LenWordListName =
                audioSession.SpeechSRTAudiogram[7].MeasCond.LenTransDescr =
                audioSession.SpeechSRTAudiogram[7].MeasCond.LenHIDescr =
                audioSession.SpeechSRTAudiogram[7].MeasCond.LenAUXParmDescr =
                audioSession.SpeechSRTAudiogram[7].MeasCond.LenWordListName =
                audioSession.SpeechSRTAudiogram[8].MeasCond.LenTransDescr =
                audioSession.SpeechSRTAudiogram[8].MeasCond.LenHIDescr =
                audioSession.SpeechSRTAudiogram[8].MeasCond.LenAUXParmDescr =
                audioSession.SpeechSRTAudiogram[8].MeasCond.LenWordListName =
                audioSession.SpeechSRTAudiogram[9].MeasCond.LenTransDescr =
                audioSession.SpeechSRTAudiogram[9].MeasCond.LenHIDescr =
                audioSession.SpeechSRTAudiogram[9].MeasCond.LenAUXParmDescr =
                audioSession.SpeechSRTAudiogram[9].MeasCond.LenWordListName =
                audioSession.SpeechSRTAudiogram[10].MeasCond.LenTransDescr =
                audioSession.SpeechSRTAudiogram[10].MeasCond.LenHIDescr =
                audioSession.SpeechSRTAudiogram[10].MeasCond.LenAUXParmDescr =
                audioSession.SpeechSRTAudiogram[10].MeasCond.LenWordListName =
                audioSession.SpeechSRTAudiogram[11].MeasCond.LenTransDescr =
                audioSession.SpeechSRTAudiogram[11].MeasCond.LenHIDescr =
                audioSession.SpeechSRTAudiogram[11].MeasCond.LenAUXParmDescr =
                audioSession.SpeechSRTAudiogram[11].MeasCond.LenWordListName =
                    0;
            // Clears the 24 speech word-list buffers, one call each, in the same DL 0–5, SRT 0–5,
            // DL 6–11, SRT 6–11 order used by the chains above. A record added to those chains
            // needs its own call here too.
            InitWordListName(audioSession.SpeechDLAudiogram[0].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechDLAudiogram[1].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechDLAudiogram[2].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechDLAudiogram[3].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechDLAudiogram[4].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechDLAudiogram[5].MeasCond.WordListName);
            // SRT records 0 to 5 follow the DL ones, mirroring the chain order.
            InitWordListName(audioSession.SpeechSRTAudiogram[0].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechSRTAudiogram[1].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechSRTAudiogram[2].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechSRTAudiogram[3].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechSRTAudiogram[4].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechSRTAudiogram[5].MeasCond.WordListName);
            // The second half starts here: DL 6 to 11, then SRT 6 to 11.
            InitWordListName(audioSession.SpeechDLAudiogram[6].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechDLAudiogram[7].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechDLAudiogram[8].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechDLAudiogram[9].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechDLAudiogram[10].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechDLAudiogram[11].MeasCond.WordListName);
            // The last six calls cover SRT 6 to 11. Any buffer under 16 characters among them
            // throws, leaving the speech MCL/UCL section unreached.
            InitWordListName(audioSession.SpeechSRTAudiogram[6].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechSRTAudiogram[7].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechSRTAudiogram[8].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechSRTAudiogram[9].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechSRTAudiogram[10].MeasCond.WordListName);
            InitWordListName(audioSession.SpeechSRTAudiogram[11].MeasCond.WordListName);

            // Resets SpeechMCLAudiogram and SpeechUCLAudiogram together for indices 0 to 11, so
            // both need at least 12 elements. The counter is a short, the third counter type used
            // in this method, and with a bound of 12 it behaves like the others.
            for (short iGender = 0; iGender < 12; ++iGender)
            {
                // Only Curve[0] of each record is written, so each curve needs at least one point,
                // and any later points keep their values. Four fields per record across the two
                // arrays give eight targets per index, 96 over the loop.
                audioSession.SpeechMCLAudiogram[iGender].Curve[0].Intensity1 =
                audioSession.SpeechMCLAudiogram[iGender].Curve[0].Intensity2 =
                audioSession.SpeechMCLAudiogram[iGender].Curve[0].ScorePct =
                audioSession.SpeechMCLAudiogram[iGender].Curve[0].Words =
                audioSession.SpeechUCLAudiogram[iGender].Curve[0].Intensity1 =
                audioSession.SpeechUCLAudiogram[iGender].Curve[0].Intensity2 =
                audioSession.SpeechUCLAudiogram[iGender].Curve[0].ScorePct =
                audioSession.SpeechUCLAudiogram[iGender].Curve[0].Words =
                    -32767;

                // MeasCond defaults for both records at this index follow, 24 records over the
                // loop. With these, the method reaches its total of 88 MeasCond resets.
                audioSession.SpeechMCLAudiogram[iGender].MeasCond.AMModSize1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.AMModSize2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.AMModSize1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.AMModSize2 =
                    1;
                // AUXParm for the MCL and UCL speech records, four targets.
                audioSession.SpeechMCLAudiogram[iGender].MeasCond.AUXParm1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.AUXParm2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.AUXParm1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.AUXParm2 =
                    TAUXParm.NoAUXParm;
                // Condition for both records, four targets.
                audioSession.SpeechMCLAudiogram[iGender].MeasCond.Condition1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.Condition2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.Condition1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.Condition2 =
                    THICondition.NoCondition;
                // dBWeighting for both records, four targets.
                audioSession.SpeechMCLAudiogram[iGender].MeasCond.dBWeighting1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.dBWeighting2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.dBWeighting1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.dBWeighting2 =
                    TdBWeighting.NodBWeighting;
                // Thirty-two numeric targets per index, MCL first and then UCL, all -32767.
                audioSession.SpeechMCLAudiogram[iGender].MeasCond.FMModSize1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.FMModSize2 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.OffTime1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.OffTime2 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.OnTime1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.OnTime2 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.PulseDutyCycle1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.PulseDutyCycle2 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.PulseModFreq1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.PulseModFreq2 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.SiSiParm1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.SiSiParm2 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.WarbleModFreq1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.WarbleModFreq2 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.WarbleModSize1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.WarbleModSize2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.FMModSize1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.FMModSize2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.OffTime1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.OffTime2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.OnTime1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.OnTime2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.PulseDutyCycle1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.PulseDutyCycle2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.PulseModFreq1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.PulseModFreq2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.SiSiParm1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.SiSiParm2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.WarbleModFreq1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.WarbleModFreq2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.WarbleModSize1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.WarbleModSize2 =
                    -32767;
                // PresentType for both records, four targets.
                audioSession.SpeechMCLAudiogram[iGender].MeasCond.PresentType1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.PresentType2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.PresentType1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.PresentType2 =
                    TPresentType.NoPresentType;
                // SignalOutput for both records, four targets.
                audioSession.SpeechMCLAudiogram[iGender].MeasCond.SignalOutput1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.SignalOutput2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.SignalOutput1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.SignalOutput2 =
                    TSignalOutput.NoSignalOutput;
                // SignalType for both records, four targets, NoSignal.
                audioSession.SpeechMCLAudiogram[iGender].MeasCond.SignalType1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.SignalType2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.SignalType1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.SignalType2 =
                    TSignalType.NoSignal;
                // TransCalStand for both records, four targets.
                audioSession.SpeechMCLAudiogram[iGender].MeasCond.TransCalStand1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.TransCalStand2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.TransCalStand1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.TransCalStand2 =
                    TTransCalStand.NoTransCalStand;
                // TransType for both records, four targets.
                audioSession.SpeechMCLAudiogram[iGender].MeasCond.TransType1 =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.TransType2 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.TransType1 =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.TransType2 =
                    TTransType.NoTransType;
                // Eight lengths go to 0, four per record, before the two buffer clears.
                audioSession.SpeechMCLAudiogram[iGender].MeasCond.LenTransDescr =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.LenHIDescr =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.LenAUXParmDescr =
                    audioSession.SpeechMCLAudiogram[iGender].MeasCond.LenWordListName =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.LenTransDescr =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.LenHIDescr =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.LenAUXParmDescr =
                    audioSession.SpeechUCLAudiogram[iGender].MeasCond.LenWordListName =
                    0;
                // These two calls per index bring the helper's total to 88, one for every MeasCond
                // reset in InitData. At the end of the loop, 1780 curve points across all sections
                // have been blanked.
                InitWordListName(audioSession.SpeechMCLAudiogram[iGender].MeasCond.WordListName);
                // The UCL buffer of index 11 is the last write of InitData. Nothing after it
                // depends on the reset, and the method returns without a value.
                InitWordListName(audioSession.SpeechUCLAudiogram[iGender].MeasCond.WordListName);
            }
        }
    }
}
