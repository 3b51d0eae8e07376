/*
 * Declares the managed mirror of the NOAH format 100 audiometry record, so that Marshal can copy
 * it to and from a flat byte block. TAudioSession holds fixed-count arrays of curve structs. Each
 * curve pairs a TMeasCond with a fixed-count point array, and every field is either a short or a
 * short-backed enum. Sequential layout with Pack = 2, with every field two bytes wide, leaves no
 * padding, so declaration order alone fixes each byte offset. The struct constructors allocate
 * every nested array at its SizeConst length, which a session needs before InitData fills it and
 * before marshaling writes it back.
 */
using System.Runtime.InteropServices;

namespace Zenrovio.AudiogramModule.Data.Audiological
{
    // NOAH audiological record, format 100 (AudiogramDataConstants.NOAH_DATA_FMT_CODE_100,
    // NOAH_STRUCT_100_SIZE = 19472 bytes). Every field is 16 bits; -32767 marks an undefined
    // value and the enums' "No..." member (1) an unset setting. CTAudioSession.InitData writes
    // that empty state; DataConverter100 moves results in and out by Marshal.

    public enum TSignal : short
    {
        /// <summary>
        /// Each enum is backed by short, so it takes exactly two bytes in the layout. Only the
        /// unset member is declared, so any other stored number simply stays in the field as a cast
        /// value, and the default 0 names no member at all.
        /// </summary>
        NoSignal = 1
    }

    public enum TAUXParm : short
    {
        NoAUXParm = 1
    }

    public enum TSignalOutput : short
    {
        NoSignalOutput = 1
    }

    public enum TPresentType : short
    {
        NoPresentType = 1
    }

    public enum TTransType : short
    {
        NoTransType = 1
    }

    public enum TTransCalStand : short
    {
        NoTransCalStand = 1
    }

    public enum TdBWeighting : short
    {
        NodBWeighting = 1
    }

    public enum TCondition : short
    {
        NoCondition = 1
    }

    public enum TPointStatus : short
    {
        NoStatus = 1
    }

    /// <summary>
    /// Measuring condition of one audiogram: settings for channel 1 (tested ear) and channel 2. 68 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 2)]
    public struct TMeasCond
    {
        /// <summary>
        /// The settings alternate between channel 1 and channel 2. Declaration order is byte order,
        /// so these 34 two-byte fields give the 68 bytes. CharSet has nothing to act on here,
        /// because no field is a char or a string.
        /// </summary>
        public TSignal SignalType1;
        public TSignal SignalType2;
        public short WarbleModFreq1;
        public short WarbleModFreq2;
        public short WarbleModSize1;
        public short WarbleModSize2;
        public TAUXParm AUXParm1;
        public TAUXParm AUXParm2;
        public TSignalOutput SignalOutput1;
        public TSignalOutput SignalOutput2;
        public TPresentType PresentType1;
        public TPresentType PresentType2;
        public short PulseModFreq1;
        public short PulseModFreq2;
        public short PulseDutyCycle1;
        public short PulseDutyCycle2;
        public short AMModSize1;
        public short AMModSize2;
        public short FMModSize1;
        public short FMModSize2;
        public short OnTime1;
        public short OnTime2;
        public short OffTime1;
        public short OffTime2;
        public short SiSiParm1;
        public short SiSiParm2;
        public TTransType TransType1;
        public TTransType TransType2;
        public TTransCalStand TransCalStand1;
        public TTransCalStand TransCalStand2;
        public TdBWeighting dBWeighting1;
        public TdBWeighting dBWeighting2;
        public TCondition Condition1;
        public TCondition Condition2;
    }

    /// <summary>
    /// Ten bytes: four shorts and a short-backed status. A zeroed point, as array creation leaves
    /// it, has Status 0 and all values 0. That differs from the empty state of -32767 values and
    /// NoStatus.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct TTonePoint
    {
        public short Freq1;
        public short Freq2;
        public short Intensity1;
        public short Intensity2;
        public TPointStatus Status;
    }

    /// <summary>
    /// Twelve bytes. ModSize sits between the intensities and Status, so this layout cannot be read
    /// as a TTonePoint even though the first four fields match.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct TDLPoint
    {
        public short Freq1;
        public short Freq2;
        public short Intensity1;
        public short Intensity2;
        public short ModSize;
        public TPointStatus Status;
    }

    /// <summary>
    /// Fourteen bytes, with no status field; NOFHits and NOFIncrements end each point.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct TSiSiPoint
    {
        public short Freq1;
        public short Freq2;
        public short Intensity1;
        public short Intensity2;
        public short ModSize;
        public short NOFHits;
        public short NOFIncrements;
    }

    /// <summary>
    /// Twelve bytes; StartTimeSec and EndTimeSec close each decay point in place of a status.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct TDecayPoint
    {
        public short Freq1;
        public short Freq2;
        public short Intensity1;
        public short Intensity2;
        public short StartTimeSec;
        public short EndTimeSec;
    }

    /// <summary>
    /// Eight bytes. Speech points carry no frequency pair, only the two levels, the score and the
    /// word count.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct TSpeechPoint
    {
        public short Intensity1;
        public short Intensity2;
        public short ScorePct;
        public short Words;
    }

    /// <summary>
    /// Pure tone curve (threshold, MCL, UCL, Stenger): condition and 24 points.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct TToneAudiogram
    {
        public TMeasCond MeasCond;
        /// <summary>
        /// SizeConst places 24 elements inline. That is 24 × 10 = 240 bytes after the 68-byte
        /// condition, so one tone curve is 308 bytes. The array must keep exactly this length,
        /// because the marshaler rejects an embedded array whose length differs from the declared
        /// one.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public TTonePoint[] Curve;

        /// <summary>
        /// A parameterless struct constructor runs only on an explicit new.
        /// default(TToneAudiogram), or an element of a freshly created array, keeps Curve null.
        /// </summary>
        public TToneAudiogram()
        {
            MeasCond = new TMeasCond();
            Curve = new TTonePoint[24];
        }
    }

    /// <summary>
    /// ABLB (loudness balance) result: condition and 192 points.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct TABLBAudiogram
    {
        public TMeasCond MeasCond;
        /// <summary>
        /// 192 points of 10 bytes make 1920 bytes, so one ABLB result is 68 + 1920 = 1988 bytes,
        /// the largest single curve in the record.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 192)]
        public TTonePoint[] Curve;

        public TABLBAudiogram()
        {
            MeasCond = new TMeasCond();
            Curve = new TTonePoint[192];
        }
    }

    /// <summary>
    /// Difference limen (intensity or frequency) curve: condition and 24 points.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct TDLAudiogram
    {
        public TMeasCond MeasCond;
        /// <summary>
        /// 24 points of 12 bytes: 68 + 288 = 356 bytes per curve.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public TDLPoint[] Curve;

        public TDLAudiogram()
        {
            MeasCond = new TMeasCond();
            Curve = new TDLPoint[24];
        }
    }

    /// <summary>
    /// SISI curve: condition and 24 points.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct TSiSiAudiogram
    {
        public TMeasCond MeasCond;
        /// <summary>
        /// 24 points of 14 bytes: 68 + 336 = 404 bytes per curve.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public TSiSiPoint[] Curve;

        public TSiSiAudiogram()
        {
            MeasCond = new TMeasCond();
            Curve = new TSiSiPoint[24];
        }
    }

    /// <summary>
    /// Tone decay curve: condition and 50 points.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct TDecayAudiogram
    {
        public TMeasCond MeasCond;
        /// <summary>
        /// 50 points of 12 bytes: 68 + 600 = 668 bytes per curve.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public TDecayPoint[] Curve;

        public TDecayAudiogram()
        {
            MeasCond = new TMeasCond();
            Curve = new TDecayPoint[50];
        }
    }

    /// <summary>
    /// Speech DL or SRT result: condition and 24 points.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct TSpeechAudiogram
    {
        public TMeasCond MeasCond;
        /// <summary>
        /// 24 points of 8 bytes: 68 + 192 = 260 bytes per curve.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public TSpeechPoint[] Curve;

        public TSpeechAudiogram()
        {
            MeasCond = new TMeasCond();
            Curve = new TSpeechPoint[24];
        }
    }

    /// <summary>
    /// Speech MCL or UCL result: condition and one point.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct TSpeechLevelAudiogram
    {
        public TMeasCond MeasCond;
        /// <summary>
        /// The single point is still an array, so callers reach it as Curve[0], just as they index
        /// the other curve kinds. That gives 68 + 8 = 76 bytes per result.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public TSpeechPoint[] Curve;

        public TSpeechLevelAudiogram()
        {
            MeasCond = new TMeasCond();
            Curve = new TSpeechPoint[1];
        }
    }

    /// <summary>
    /// One audiometry session as NOAH stores it. The arrays are created by the constructor (use new, not default) so InitData can fill them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct TAudioSession
    {
        /// <summary>
        /// The arrays follow one another in this order with no gaps. Counts times curve sizes give
        /// 1848 + 1848 + 1848 + 1988 + 308 + 712 + 712 + 808 + 1336 + 3120 + 3120 + 912 + 912 =
        /// 19472 bytes, the stated record size. Changing a SizeConst or moving a field shifts every
        /// later offset and breaks that total.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public TToneAudiogram[] ToneTHRAudiogram;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public TToneAudiogram[] ToneMCLAudiogram;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public TToneAudiogram[] ToneUCLAudiogram;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public TABLBAudiogram[] ABLBAudiogram;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public TToneAudiogram[] StengerAudiogram;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public TDLAudiogram[] DLIAudiogram;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public TDLAudiogram[] DLFAudiogram;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public TSiSiAudiogram[] SiSiAudiogram;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public TDecayAudiogram[] DecayAudiogram;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public TSpeechAudiogram[] SpeechDLAudiogram;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public TSpeechAudiogram[] SpeechSRTAudiogram;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public TSpeechLevelAudiogram[] SpeechMCLAudiogram;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public TSpeechLevelAudiogram[] SpeechUCLAudiogram;

        public TAudioSession()
        {
            // Each array length here must equal its SizeConst above. Creating the arrays gives
            // zero-filled elements whose own Curve arrays are null, which is why the loops below
            // are needed.
            ToneTHRAudiogram = new TToneAudiogram[6];
            ToneMCLAudiogram = new TToneAudiogram[6];
            ToneUCLAudiogram = new TToneAudiogram[6];
            ABLBAudiogram = new TABLBAudiogram[1];
            StengerAudiogram = new TToneAudiogram[1];
            DLIAudiogram = new TDLAudiogram[2];
            DLFAudiogram = new TDLAudiogram[2];
            SiSiAudiogram = new TSiSiAudiogram[2];
            DecayAudiogram = new TDecayAudiogram[2];
            SpeechDLAudiogram = new TSpeechAudiogram[12];
            SpeechSRTAudiogram = new TSpeechAudiogram[12];
            SpeechMCLAudiogram = new TSpeechLevelAudiogram[12];
            SpeechUCLAudiogram = new TSpeechLevelAudiogram[12];
            // Assigning each element through new runs the element constructor, which allocates its
            // Curve at the declared count. The points inside remain zeroed, not yet the -32767
            // empty values.
            for (int i = 0; i < ToneTHRAudiogram.Length; i++) { ToneTHRAudiogram[i] = new TToneAudiogram(); }
            for (int i = 0; i < ToneMCLAudiogram.Length; i++) { ToneMCLAudiogram[i] = new TToneAudiogram(); }
            for (int i = 0; i < ToneUCLAudiogram.Length; i++) { ToneUCLAudiogram[i] = new TToneAudiogram(); }
            for (int i = 0; i < ABLBAudiogram.Length; i++) { ABLBAudiogram[i] = new TABLBAudiogram(); }
            for (int i = 0; i < StengerAudiogram.Length; i++) { StengerAudiogram[i] = new TToneAudiogram(); }
            for (int i = 0; i < DLIAudiogram.Length; i++) { DLIAudiogram[i] = new TDLAudiogram(); }
            for (int i = 0; i < DLFAudiogram.Length; i++) { DLFAudiogram[i] = new TDLAudiogram(); }
            for (int i = 0; i < SiSiAudiogram.Length; i++) { SiSiAudiogram[i] = new TSiSiAudiogram(); }
            for (int i = 0; i < DecayAudiogram.Length; i++) { DecayAudiogram[i] = new TDecayAudiogram(); }
            for (int i = 0; i < SpeechDLAudiogram.Length; i++) { SpeechDLAudiogram[i] = new TSpeechAudiogram(); }
            for (int i = 0; i < SpeechSRTAudiogram.Length; i++) { SpeechSRTAudiogram[i] = new TSpeechAudiogram(); }
            for (int i = 0; i < SpeechMCLAudiogram.Length; i++) { SpeechMCLAudiogram[i] = new TSpeechLevelAudiogram(); }
            for (int i = 0; i < SpeechUCLAudiogram.Length; i++) { SpeechUCLAudiogram[i] = new TSpeechLevelAudiogram(); }
        }
    }
}
