/*
 * Converts between the application's SessionData object model and the binary session block of the
 * NOAH 200 format, held as a TAudioSession and moved through unmanaged memory. GetAudiogramData
 * resets the working m_audioSession, fills its tone and speech slots from the session's audiogram
 * lists through the Get* helpers, and copies the struct out as bytes. SetAudiogramData goes the
 * other way: it unpacks bytes into m_audioSession and rebuilds a SessionData through the Set*
 * helpers. Measuring conditions are mapped field by field between MeasuringCondition and
 * TMeasCond. Intensities are scaled by 10 and scores by 100, with UndefInt passed through
 * unchanged. Both public calls overwrite the one shared m_audioSession, so an instance holds one
 * session at a time.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Zenrovio.AudiogramModule.Data.Audiological200;


namespace Zenrovio.AudiogramModule.Data
{
    /// <summary>
    /// This class provides methods necessary to prepare data between the application and the database.
    /// </summary>
    public class DataConverter200
    {

        #region private classes
        /// <summary>
        /// Slot counts for each curve kind that the Set* loops walk when reading an unpacked
        /// session; each tone curve is read as 24 point entries. The Get* methods do not use these
        /// counts and instead fill one slot per audiogram in the source lists.
        /// </summary>
        private static class Constants
            {

                public const int ToneTHRAudiogramCount = 6;
                public const int ToneMCLAudiogramCount = 6;
                public const int ToneUCLAudiogramCount = 6;
                public const int ToneAudiogramPointCount = 24;
                public const int SpeechDLAudiogramCount = 12;
                public const int SpeechSRTAudiogramCount = 12;
                public const int SpeechMCLAudiogramCount = 12;
                public const int SpeechUCLAudiogramCount = 12;
               
            }
        #endregion


        #region Public Constructors

        public DataConverter200()
        {
            InitTrace();
        }

        #endregion

        #region Internal properties
        #region private fields
        private TextWriterTraceListener m_traceListener;
        /// <summary>
        /// Working copy of the binary session, shared by every method here. GetAudiogramData
        /// rebuilds it and SetAudiogramData replaces it, so after any call it holds the data of the
        /// last conversion.
        /// </summary>
        TAudioSession m_audioSession = new TAudioSession();
        #endregion
        #endregion

        #region Public methods
        /// <summary>
        /// Gets the audiogram data in NOAH 200 standard.
        /// </summary>
        /// <param name="audiogramSession"></param>
        /// <returns></returns>
        public byte[] GetAudiogramData(SessionData audiogramSession)
        {
            int byteArraySize;

            // Marshal.SizeOf gives the unmanaged layout size of TAudioSession, and the output byte
            // array must match that layout rather than any managed size.
            byteArraySize = Marshal.SizeOf(typeof(TAudioSession));

            byte[] noahAudiogramData = new byte[byteArraySize];

            // The struct is reset before any Get* helper writes into it, so slots the session does
            // not fill do not carry values left by an earlier call; this step has to come first.
            InitializeNOAHStruct();

            // Each Get* helper fills its own group of slots from index 0 upward, one slot per
            // audiogram in the matching list of the session.
            GetToneTHRAudiograms(audiogramSession);

            GetToneMCLAudiograms(audiogramSession);

            GetToneUCLAudiograms(audiogramSession);

            GetSpeechDLAudiograms(audiogramSession);

            GetSpeechSRTAudiograms(audiogramSession);

            GetSpeechMCLAudiograms(audiogramSession);

            GetSpeechUCLAudiograms(audiogramSession);

            // The struct is marshalled into a temporary unmanaged block of exactly its own size,
            // copied into the managed array, and the block is then released.
            IntPtr sessionBuffer = Marshal.AllocHGlobal(byteArraySize);
            Marshal.StructureToPtr(m_audioSession, sessionBuffer, true);
            Marshal.Copy(sessionBuffer, noahAudiogramData, 0, Marshal.SizeOf(typeof(TAudioSession)));
            Marshal.FreeHGlobal(sessionBuffer);

            TraceSession("DataConverter::GetAudiogramData");

            return noahAudiogramData;
        }

        /// <summary>
        /// Sets the audiogram data in NOAH 200 standard.
        /// </summary>
        /// <param name="noahAudiogramData"></param>
        /// <returns></returns>
        public SessionData SetAudiogramData(byte[] noahAudiogramData)
        {
            // A null array throws here when Length is read. A shorter array cannot hold the whole
            // struct and is rejected. A longer array is accepted, and only its first SizeOf bytes
            // are read into the struct.
            if (noahAudiogramData.Length < Marshal.SizeOf(typeof(TAudioSession)))
                throw new AudiogramDataException("The audiogram data is shorter than the NOAH 200 session structure.");

            // The bytes go through unmanaged memory because PtrToStructure reads from a pointer;
            // the resulting struct replaces m_audioSession, which SetSessionData then reads.
            IntPtr ptrObject = Marshal.AllocHGlobal(noahAudiogramData.Length);
            Marshal.Copy(noahAudiogramData, 0, ptrObject, noahAudiogramData.Length);
            m_audioSession = (TAudioSession)Marshal.PtrToStructure(ptrObject, typeof(TAudioSession));
            Marshal.FreeHGlobal(ptrObject);

            TraceSession("DataConverter::SetAudiogramData");

            SessionData audiogramSession = new SessionData();

            // SetSessionData reads m_audioSession, so it has to run after the struct has been
            // unpacked above.
            SetSessionData(audiogramSession);

            return audiogramSession;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Rebuilds the session's audiograms from m_audioSession: the three tone groups first, then
        /// the four speech groups. Each helper adds only the slots it treats as used.
        /// </summary>
        void  SetSessionData(SessionData audiogramSession)
        {
            SetToneTHRAudiograms(audiogramSession);

            SetToneMCLAudiograms(audiogramSession);

            SetToneUCLAudiograms(audiogramSession);

            SetSpeechDLAudiograms(audiogramSession);

            SetSpeechSRTAudiograms(audiogramSession);

            SetSpeechMCLAudiograms(audiogramSession);

            SetSpeechUCLAudiograms(audiogramSession);

        }

        /// <summary>
        /// A slot counts as used only when its first signal output is neither NoSignalOutput nor
        /// UndefInt. A slot holding -32767 there is skipped, so unused slots do not become empty
        /// audiograms in the session.
        /// </summary>
        void SetToneTHRAudiograms(SessionData audiogramSession)
        {
            for (int i = 0; i < Constants.ToneTHRAudiogramCount; i++)
            {
                MeasuringCondition measCond = SetMeasCond(m_audioSession.ToneTHRAudiogram[i].MeasCond );

                if ((measCond.SignalOutput1 != SignalOutput.NoSignalOutput) && (((short)(measCond.SignalOutput1)) != AudiogramDataConstants.UndefInt))
                {
                    ToneTHRAudiogram thrAudiogram = new ToneTHRAudiogram(measCond);

                    // Only point entries whose first frequency is defined become points; see
                    // AddCurvePoints.
                    AddCurvePoints(thrAudiogram, m_audioSession.ToneTHRAudiogram[i].Curve);

                    audiogramSession.AddPureToneAudiogram(thrAudiogram);
                }
            }
        }

        /// <summary>
        /// Same slot rule as the threshold group, but it produces ToneMCLAudiogram objects, which
        /// go into the session through the same AddPureToneAudiogram call.
        /// </summary>
        void SetToneMCLAudiograms(SessionData audiogramSession)
        {
            for (int i = 0; i < Constants.ToneMCLAudiogramCount; i++)
            {
                MeasuringCondition measCond = SetMeasCond(m_audioSession.ToneMCLAudiogram[i].MeasCond);

                if ((measCond.SignalOutput1 != SignalOutput.NoSignalOutput) && (((short)(measCond.SignalOutput1)) != AudiogramDataConstants.UndefInt))
                {
                    ToneMCLAudiogram mclAudiogram = new ToneMCLAudiogram(measCond);

                    AddCurvePoints(mclAudiogram, m_audioSession.ToneMCLAudiogram[i].Curve);

                    audiogramSession.AddPureToneAudiogram(mclAudiogram);
                }
            }
        }

        /// <summary>
        /// Same slot rule again, producing ToneUCLAudiogram objects.
        /// </summary>
        void SetToneUCLAudiograms(SessionData audiogramSession)
        {
            for (int i = 0; i < Constants.ToneUCLAudiogramCount; i++)
            {
                MeasuringCondition measCond = SetMeasCond(m_audioSession.ToneUCLAudiogram[i].MeasCond);

                if ((measCond.SignalOutput1 != SignalOutput.NoSignalOutput) && (((short)(measCond.SignalOutput1)) != AudiogramDataConstants.UndefInt))
                {
                    ToneUCLAudiogram uclAudiogram = new ToneUCLAudiogram(measCond);

                    AddCurvePoints(uclAudiogram, m_audioSession.ToneUCLAudiogram[i].Curve);

                    audiogramSession.AddPureToneAudiogram(uclAudiogram);
                }
            }
        }

        /// <summary>
        /// A speech slot is taken whenever SignalOutput1 is anything other than NoSignalOutput;
        /// unlike the tone slots, an UndefInt output does not exclude it. Each slot yields one
        /// audiogram built from Curve[0] only. Slots of this DL group become audiograms typed WR,
        /// and GetSpeechDLAudiograms writes WR audiograms back into DL slots, so the two directions
        /// match.
        /// </summary>
        void SetSpeechDLAudiograms(SessionData audiogramSession)
        {
            for (int i = 0; i < Constants.SpeechDLAudiogramCount; i++)
            {
                MeasuringCondition measCond = SetMeasCond(m_audioSession.SpeechDLAudiogram[i].MeasCond);

                if (measCond.SignalOutput1 != SignalOutput.NoSignalOutput)
                {
                    SpeechAudiometryAudiogram sa = new SpeechAudiometryAudiogram(SpeechAudiogramType.WR, measCond);

                    SpeechPoint speechPoint = new SpeechPoint();

                    // Stored intensities are in tenths, so 350 becomes 35. The score is in
                    // hundredths, so 7500 becomes 75. UndefInt passes through both conversions
                    // unchanged.
                    speechPoint.Intensity1 = GetIntensityValue(m_audioSession.SpeechDLAudiogram[i].Curve[0].Intensity1);

                    speechPoint.Intensity2 = GetIntensityValue(m_audioSession.SpeechDLAudiogram[i].Curve[0].Intensity2);

                    speechPoint.ScorePct = GetPercentValue(m_audioSession.SpeechDLAudiogram[i].Curve[0].ScorePct);

                    // Words is copied as it stands, with no scaling.
                    speechPoint.Words = m_audioSession.SpeechDLAudiogram[i].Curve[0].Words;

                    sa.AddPoint(speechPoint);

                    audiogramSession.AddSpeechAudiometryAudiogram(sa);
                }

            }
        }

        /// <summary>
        /// Same single-point conversion as the DL group, but the resulting audiograms are typed
        /// SRT.
        /// </summary>
        void SetSpeechSRTAudiograms(SessionData audiogramSession)
        {
            for (int i = 0; i < Constants.SpeechSRTAudiogramCount; i++)
            {
                MeasuringCondition measCond = SetMeasCond(m_audioSession.SpeechSRTAudiogram[i].MeasCond);

                if (measCond.SignalOutput1 != SignalOutput.NoSignalOutput)
                {
                    SpeechAudiometryAudiogram sa = new SpeechAudiometryAudiogram(SpeechAudiogramType.SRT, measCond);

                    SpeechPoint speechPoint = new SpeechPoint();

                    speechPoint.Intensity1 = GetIntensityValue(m_audioSession.SpeechSRTAudiogram[i].Curve[0].Intensity1);

                    speechPoint.Intensity2 = GetIntensityValue(m_audioSession.SpeechSRTAudiogram[i].Curve[0].Intensity2);

                    speechPoint.ScorePct = GetPercentValue(m_audioSession.SpeechSRTAudiogram[i].Curve[0].ScorePct);

                    speechPoint.Words = m_audioSession.SpeechSRTAudiogram[i].Curve[0].Words;

                    sa.AddPoint(speechPoint);

                    audiogramSession.AddSpeechAudiometryAudiogram(sa);
                }

            }
        }

        /// <summary>
        /// Same single-point conversion, typed MCL.
        /// </summary>
        void SetSpeechMCLAudiograms(SessionData audiogramSession)
        {
            for (int i = 0; i < Constants.SpeechMCLAudiogramCount; i++)
            {
                MeasuringCondition measCond = SetMeasCond(m_audioSession.SpeechMCLAudiogram[i].MeasCond);

                if (measCond.SignalOutput1 != SignalOutput.NoSignalOutput)
                {
                    SpeechAudiometryAudiogram sa = new SpeechAudiometryAudiogram(SpeechAudiogramType.MCL, measCond);

                    SpeechPoint speechPoint = new SpeechPoint();

                    speechPoint.Intensity1 = GetIntensityValue(m_audioSession.SpeechMCLAudiogram[i].Curve[0].Intensity1);

                    speechPoint.Intensity2 = GetIntensityValue(m_audioSession.SpeechMCLAudiogram[i].Curve[0].Intensity2);

                    speechPoint.ScorePct = GetPercentValue(m_audioSession.SpeechMCLAudiogram[i].Curve[0].ScorePct);

                    speechPoint.Words = m_audioSession.SpeechMCLAudiogram[i].Curve[0].Words;

                    sa.AddPoint(speechPoint);

                    audiogramSession.AddSpeechAudiometryAudiogram(sa);
                }

            }
        }

        /// <summary>
        /// Same single-point conversion, typed UCL.
        /// </summary>
        void SetSpeechUCLAudiograms(SessionData audiogramSession)
        {
            for (int i = 0; i < Constants.SpeechUCLAudiogramCount; i++)
            {
                MeasuringCondition measCond = SetMeasCond(m_audioSession.SpeechUCLAudiogram[i].MeasCond);

                if (measCond.SignalOutput1 != SignalOutput.NoSignalOutput)
                {
                    SpeechAudiometryAudiogram sa = new SpeechAudiometryAudiogram(SpeechAudiogramType.UCL, measCond);

                    SpeechPoint speechPoint = new SpeechPoint();

                    speechPoint.Intensity1 = GetIntensityValue(m_audioSession.SpeechUCLAudiogram[i].Curve[0].Intensity1);

                    speechPoint.Intensity2 = GetIntensityValue(m_audioSession.SpeechUCLAudiogram[i].Curve[0].Intensity2);

                    speechPoint.ScorePct = GetPercentValue(m_audioSession.SpeechUCLAudiogram[i].Curve[0].ScorePct);

                    speechPoint.Words = m_audioSession.SpeechUCLAudiogram[i].Curve[0].Words;

                    sa.AddPoint(speechPoint);

                    audiogramSession.AddSpeechAudiometryAudiogram(sa);
                }

            }
        }

        /// <summary>
        /// Writes threshold audiograms into ToneTHRAudiogram slots in list order, starting at 0; a
        /// null list leaves the reset slots as they are. The cast requires every item to be a
        /// ToneTHRAudiogram. Because index has no upper bound, a list longer than the struct's slot
        /// array throws IndexOutOfRangeException.
        /// </summary>
        void GetToneTHRAudiograms(SessionData audiogramSession)
        {
            ArrayList audiograms = audiogramSession.GetToneTHRAudiograms();

            if (audiograms != null)
            {
                IEnumerator audiogramEnumerator = audiograms.GetEnumerator();

                int index = 0;

                while (audiogramEnumerator.MoveNext())
                {
                    ToneTHRAudiogram audiogram = (ToneTHRAudiogram)audiogramEnumerator.Current;
                    
                    // The measuring condition and the curve points both go into the slot at the
                    // same index, so one audiogram always fills one slot.
                    GetMeasCond(audiogram.MeasCond, ref m_audioSession.ToneTHRAudiogram[index].MeasCond);

                    GetCurvePoints(audiogram, m_audioSession.ToneTHRAudiogram[index].Curve);

                    index++;
                }
            }
        }

        /// <summary>
        /// Same pattern as the threshold group, writing into the ToneMCLAudiogram slots.
        /// </summary>
        void GetToneMCLAudiograms(SessionData audiogramSession)
        {
            ArrayList audiograms = audiogramSession.GetToneMCLAudiograms();

            if (audiograms != null)
            {
                IEnumerator audiogramEnumerator = audiograms.GetEnumerator();

                int index = 0;

                while (audiogramEnumerator.MoveNext())
                {
                    ToneMCLAudiogram audiogram = (ToneMCLAudiogram) audiogramEnumerator.Current;

                    GetMeasCond(audiogram.MeasCond, ref m_audioSession.ToneMCLAudiogram[index].MeasCond);

                    GetCurvePoints(audiogram, m_audioSession.ToneMCLAudiogram[index].Curve);

                    index++;
                }
            } 
        }

        /// <summary>
        /// Same pattern, writing into the ToneUCLAudiogram slots.
        /// </summary>
        void GetToneUCLAudiograms(SessionData audiogramSession)
        {
            ArrayList audiograms = audiogramSession.GetToneUCLAudiograms();

            if (audiograms != null)
            {
                IEnumerator audiogramEnumerator = audiograms.GetEnumerator();

                int index = 0;

                while (audiogramEnumerator.MoveNext())
                {
                    ToneUCLAudiogram audiogram = (ToneUCLAudiogram) audiogramEnumerator.Current;

                    GetMeasCond(audiogram.MeasCond, ref m_audioSession.ToneUCLAudiogram[index].MeasCond);

                    GetCurvePoints(audiogram, m_audioSession.ToneUCLAudiogram[index].Curve);

                    index++;
                }
            }
        }

        /// <summary>
        /// Takes the WR-typed speech audiograms and stores each one's single point in Curve[0] of
        /// the next DL slot. Intensities are multiplied by 10 and the score by 100, so 35 dB and 75
        /// % are stored as 350 and 7500.
        /// </summary>
        void GetSpeechDLAudiograms(SessionData audiogramSession)
        {
           ArrayList audiograms = audiogramSession.GetSpeechAudiometryAudiograms(SpeechAudiogramType.WR);

           if (audiograms != null)
           {
               IEnumerator audiogramEnumerator = audiograms.GetEnumerator();

               int index = 0;

               while (audiogramEnumerator.MoveNext())
               {
                   SpeechAudiometryAudiogram audiogram = (SpeechAudiometryAudiogram)audiogramEnumerator.Current;

                   GetMeasCond(audiogram.MeasCond, ref m_audioSession.SpeechDLAudiogram[index].MeasCond);

                   // Only the point returned by GetPoint is stored; the slot's other curve entries
                   // keep the values set when the struct was reset.
                   SpeechPoint speechPoint = audiogram.GetPoint();

                   m_audioSession.SpeechDLAudiogram[index].Curve[0].Intensity1 = SetIntensityValue(speechPoint.Intensity1);

                   m_audioSession.SpeechDLAudiogram[index].Curve[0].Intensity2 = SetIntensityValue(speechPoint.Intensity2);

                   m_audioSession.SpeechDLAudiogram[index].Curve[0].ScorePct = SetPercentValue(speechPoint.ScorePct);

                   m_audioSession.SpeechDLAudiogram[index].Curve[0].Words = speechPoint.Words;

                   index++;
               }
           }
       }

        /// <summary>
        /// Same single-point packing as the DL group, for SRT audiograms.
        /// </summary>
        void GetSpeechSRTAudiograms(SessionData audiogramSession)
        {
            ArrayList audiograms = audiogramSession.GetSpeechAudiometryAudiograms(SpeechAudiogramType.SRT);

            if (audiograms != null)
            {

                IEnumerator audiogramEnumerator = audiograms.GetEnumerator();

                int index = 0;

                while (audiogramEnumerator.MoveNext())
                {
                    SpeechAudiometryAudiogram audiogram = (SpeechAudiometryAudiogram)audiogramEnumerator.Current;

                    GetMeasCond(audiogram.MeasCond, ref m_audioSession.SpeechSRTAudiogram[index].MeasCond);

                    SpeechPoint speechPoint = audiogram.GetPoint();

                    m_audioSession.SpeechSRTAudiogram[index].Curve[0].Intensity1 = SetIntensityValue(speechPoint.Intensity1);

                    m_audioSession.SpeechSRTAudiogram[index].Curve[0].Intensity2 = SetIntensityValue(speechPoint.Intensity2);

                    m_audioSession.SpeechSRTAudiogram[index].Curve[0].ScorePct = SetPercentValue(speechPoint.ScorePct);

                    m_audioSession.SpeechSRTAudiogram[index].Curve[0].Words = speechPoint.Words;

                    index++;
                }
            }
         }

        /// <summary>
        /// Same single-point packing, for MCL audiograms.
        /// </summary>
        void GetSpeechMCLAudiograms(SessionData audiogramSession)
       {
           ArrayList audiograms = audiogramSession.GetSpeechAudiometryAudiograms(SpeechAudiogramType.MCL);
           if (audiograms != null)
           {
               IEnumerator audiogramEnumerator = audiograms.GetEnumerator();

               int index = 0;

               while (audiogramEnumerator.MoveNext())
               {
                   SpeechAudiometryAudiogram audiogram = (SpeechAudiometryAudiogram)audiogramEnumerator.Current;

                   GetMeasCond(audiogram.MeasCond, ref m_audioSession.SpeechMCLAudiogram[index].MeasCond);

                   SpeechPoint speechPoint = audiogram.GetPoint();

                   m_audioSession.SpeechMCLAudiogram[index].Curve[0].Intensity1 = SetIntensityValue(speechPoint.Intensity1);

                   m_audioSession.SpeechMCLAudiogram[index].Curve[0].Intensity2 = SetIntensityValue(speechPoint.Intensity2);

                   m_audioSession.SpeechMCLAudiogram[index].Curve[0].ScorePct = SetPercentValue(speechPoint.ScorePct);

                   m_audioSession.SpeechMCLAudiogram[index].Curve[0].Words = speechPoint.Words;

                   index++;
               }
           }
       }

        /// <summary>
        /// Same single-point packing, for UCL audiograms.
        /// </summary>
        void GetSpeechUCLAudiograms(SessionData audiogramSession)
       {
           ArrayList audiograms = audiogramSession.GetSpeechAudiometryAudiograms(SpeechAudiogramType.UCL);

           if (audiograms != null)
           {
               IEnumerator audiogramEnumerator = audiograms.GetEnumerator();

               int index = 0;

               while (audiogramEnumerator.MoveNext())
               {
                   SpeechAudiometryAudiogram audiogram = (SpeechAudiometryAudiogram)audiogramEnumerator.Current;

                   GetMeasCond(audiogram.MeasCond, ref m_audioSession.SpeechUCLAudiogram[index].MeasCond);

                   SpeechPoint speechPoint = audiogram.GetPoint();

                   m_audioSession.SpeechUCLAudiogram[index].Curve[0].Intensity1 = SetIntensityValue(speechPoint.Intensity1);

                   m_audioSession.SpeechUCLAudiogram[index].Curve[0].Intensity2 = SetIntensityValue(speechPoint.Intensity2);

                   m_audioSession.SpeechUCLAudiogram[index].Curve[0].ScorePct = SetPercentValue(speechPoint.ScorePct);

                   m_audioSession.SpeechUCLAudiogram[index].Curve[0].Words = speechPoint.Words;

                   index++;
               }
           }
        }

        /// <summary>
        /// Copies the audiogram's points into curve in enumeration order, starting at index 0.
        /// Intensities are scaled to tenths, and frequencies are copied unscaled. Entries after the
        /// last point keep their reset values, and more points than curve can hold throw
        /// IndexOutOfRangeException.
        /// </summary>
        void GetCurvePoints(PureToneAudiogram audiogram, TTonePoint[] curve)
        {
            IEnumerator pointEnumerator = audiogram.GetPoints().GetEnumerator();

            int index = 0;

            while (pointEnumerator.MoveNext())
            {
                TonePoint p = (TonePoint) pointEnumerator.Current;

                curve[index].Freq1 = p.Freq1;

                curve[index].Freq2 = p.Freq2;

                curve[index].Intensity1 = SetIntensityValue(p.Intensity1);

                curve[index].Intensity2 = SetIntensityValue(p.Intensity2);

                // The status is cast through ushort so the conversion between the two enums goes
                // by the underlying number.
                curve[index].Status = (TPointStatus) ((ushort)p.Status);

                index++;
            }
        }

        /// <summary>
        /// Reads all 24 point entries and adds a TonePoint for each entry whose Freq1 is not
        /// UndefInt, so gaps in the curve are skipped rather than ending the loop. Intensities come
        /// back from tenths, for example 255 gives 25 after the truncating division.
        /// </summary>
        void AddCurvePoints(PureToneAudiogram audiogram, TTonePoint[] curve)
        {
            for (int i = 0; i < Constants.ToneAudiogramPointCount; i++)
            {
                if (curve[i].Freq1 != AudiogramDataConstants.UndefInt)
                {
                    TonePoint p = new TonePoint(curve[i].Freq1);
                    p.Freq2 = curve[i].Freq2;
                    p.Intensity1 = GetIntensityValue(curve[i].Intensity1);
                    p.Intensity2 = GetIntensityValue(curve[i].Intensity2);
                    // The status enum is converted by its numeric value.
                    p.Status = (PointStatus) curve[i].Status;
                    audiogram.AddPoint(p);
                }
            }
        }


        /// <summary>
        /// Copies the sixteen condition fields, a pair for each of two channels. Each enum is cast
        /// through ushort to the binary enum with the same numeric value. The ref parameter lets
        /// the writes land in the slot the caller passes.
        /// </summary>
        void GetMeasCond(MeasuringCondition asdMeasCond, ref TMeasCond measCond)
        {
           measCond.SignalType1 = (TSignalType)(ushort)asdMeasCond.SignalType1;
           measCond.SignalType2 = (TSignalType)(ushort)asdMeasCond.SignalType2;
           measCond.AUXParm1 = (TAUXParm)(ushort)asdMeasCond.AuxParm1;
           measCond.AUXParm2 = (TAUXParm)(ushort)asdMeasCond.AuxParm2;
           measCond.SignalOutput1 = (TSignalOutput)(ushort)asdMeasCond.SignalOutput1;
           measCond.SignalOutput2 = (TSignalOutput)(ushort)asdMeasCond.SignalOutput2;
           measCond.PresentType1 = (TPresentType)(ushort)asdMeasCond.PresentType1;
           measCond.PresentType2 = (TPresentType)(ushort)asdMeasCond.PresentType2;
           measCond.TransType1 = (TTransType)(ushort)asdMeasCond.TransType1;
           measCond.TransType2 = (TTransType)(ushort)asdMeasCond.TransType2;
           measCond.TransCalStand1 = (TTransCalStand)(ushort)asdMeasCond.TransCalStand1;
           measCond.TransCalStand2 = (TTransCalStand)(ushort)asdMeasCond.TransCalStand2;
           measCond.dBWeighting1 = (TdBWeighting)(ushort)asdMeasCond.dBWeighting1;
           measCond.dBWeighting2 = (TdBWeighting)(ushort)asdMeasCond.dBWeighting2;
           measCond.Condition1 = (THICondition)(ushort)asdMeasCond.Condition1;
           measCond.Condition2 = (THICondition)(ushort)asdMeasCond.Condition2;
        }

        /// <summary>
        /// Builds a new MeasuringCondition from the binary fields by direct numeric casts. Values
        /// that have no named enum member are kept as numbers, which is how an UndefInt output
        /// reaches the callers' checks.
        /// </summary>
        public MeasuringCondition SetMeasCond(TMeasCond measCond)
        {
            MeasuringCondition asdMeasCond = new MeasuringCondition();
            asdMeasCond.SignalType1 = (Signal)measCond.SignalType1;
            asdMeasCond.SignalType2 = (Signal)measCond.SignalType2;
            asdMeasCond.AuxParm1 = (AUXParm)measCond.AUXParm1;
            asdMeasCond.AuxParm2 = (AUXParm)measCond.AUXParm2;
            asdMeasCond.SignalOutput1 = (SignalOutput)measCond.SignalOutput1;
            asdMeasCond.SignalOutput2 = (SignalOutput)measCond.SignalOutput2;
            asdMeasCond.PresentType1 = (PresentType)measCond.PresentType1;
            asdMeasCond.PresentType2 = (PresentType)measCond.PresentType2;
            asdMeasCond.TransType1 = (TransType)measCond.TransType1;
            asdMeasCond.TransType2 = (TransType)measCond.TransType2;
            asdMeasCond.TransCalStand1 = (TransCalStand)measCond.TransCalStand1;
            asdMeasCond.TransCalStand2 = (TransCalStand)measCond.TransCalStand2;
            asdMeasCond.dBWeighting1 = (dbWeighting)measCond.dBWeighting1;
            asdMeasCond.dBWeighting2 = (dbWeighting)measCond.dBWeighting2;
            asdMeasCond.Condition1 = (Condition)measCond.Condition1;
            asdMeasCond.Condition2 = (Condition)measCond.Condition2;

            return asdMeasCond;
        }

        /// <summary>
        /// Gets the intensity value.
        /// </summary>
        /// <param name="intensity"></param>
        /// <returns></returns>
        public short GetIntensityValue(short intensity)
        {
            // Stored intensities are in tenths of a dB. Integer division truncates toward zero, so
            // 355 gives 35 and -105 gives -10. UndefInt is returned as it stands, so it still
            // marks an unset value.
            if (intensity != AudiogramDataConstants.UndefInt)
                return (short)(intensity / 10);
            else
                return intensity;
        }

        /// <summary>
        /// Sets the intensity value.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public short SetIntensityValue(short val)
        {
            // Reverses GetIntensityValue: 35 becomes 350. The product is cast back to short, so
            // only inputs between -3276 and 3276 keep their value.
            if (val != AudiogramDataConstants.UndefInt)
                return (short)(val * 10);
            else
                return AudiogramDataConstants.UndefInt;
        }

        /// <summary>
        /// Scores are stored in hundredths of a percent. Both 7500 and 7550 give 75, because the
        /// division truncates; UndefInt passes through unchanged.
        /// </summary>
        public short GetPercentValue(short percent)
        {
            if (percent != AudiogramDataConstants.UndefInt)
                return (short)(percent / 100);
            else
                return percent;
        }

        /// <summary>
        /// Like the other converters UndefInt is preserved; any other value is multiplied to
        /// hundredths of a percent.
        /// </summary>
        public short SetPercentValue(short val)
        {
            // The product is cast back to short, so only inputs between -327 and 327 keep their
            // value; for example 100 % becomes 10000.
            if (val != AudiogramDataConstants.UndefInt)
                return (short)(val * 100);
            else
                return AudiogramDataConstants.UndefInt;
        }

        /// <summary>
        /// Passes m_audioSession by ref to CTAudioSession200.InitData, which sets the struct's
        /// starting content before any slots are written. GetAudiogramData calls this first for
        /// that reason.
        /// </summary>
        public void InitializeNOAHStruct()
        {
            CTAudioSession200 audioSession200 = new CTAudioSession200();

            audioSession200.InitData(ref m_audioSession);

            TraceSession("DataConverter::InitializeNOAHStruct");
        }
        #endregion

        #region Methods for debugging

        public void DumpToneTHRCurve(int index)
        {
        }

        #endregion

        #region Common methods

        private void InitTrace()
        {
        }

        private void TraceSession(string headerText)
        {
        }

        #endregion
    }
}
