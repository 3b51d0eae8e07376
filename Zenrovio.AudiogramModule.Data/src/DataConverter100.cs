using System;
using System.Collections;
using System.Runtime.InteropServices;
using Zenrovio.AudiogramModule.Data.Audiological;

namespace Zenrovio.AudiogramModule.Data
{
	/// <summary>
	/// This class provides the services to convert the assessment session
	/// data from OMA to serial data.  The other services provided are
	/// construct the audiogram session from serial data.
	/// </summary>
	public class DataConverter100
	{
		#region Private Constants  
		/// <summary>
		/// Private constants for the OMA program.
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
        #endregion Constants 

        #region Constructors 
        /// <summary>
        /// Standard Constructor for our class.
        /// </summary>
        public DataConverter100()
		{
			// InitTrace has an empty body, so the constructor only sets up the member structure.
			InitTrace();
		}
		#endregion Constructors 

		#region Private Members

		/// <summary>
		/// Member that holds the TAudioSession (Noah) structure. 
		/// </summary>
		private  Zenrovio.AudiogramModule.Data.Audiological.TAudioSession	m_audioSession = new Zenrovio.AudiogramModule.Data.Audiological.TAudioSession();
		#endregion Private Members

		#region Public Methods 
		/// <summary>
		/// Get the serial data for the audiogram session.  One important
		/// note is that this data is compatible with Noah.
		/// </summary>
		/// <param name="audiogramSession"></param>
		/// <returns></returns>
		public byte [] GetAudiogramData(SessionData audiogramSession)
		{
			// The buffer is two bytes longer than the structure; only the structure's bytes are
			// copied in, so the last two bytes of the result stay zero.
			byte [] audiogramData = new byte[Marshal.SizeOf(typeof(Zenrovio.AudiogramModule.Data.Audiological.TAudioSession))+2];				// get the number of bytes used by the audiogram session structure
			
			// Resetting the structure first matters because each Get method writes only as many
			// slots as the session has audiograms; slots not written keep the values InitData gave
			// them, and the Set methods rely on those values to tell that a slot is empty.
			InitializeNOAHStruct();								// initialize the noah structure
			// The order of these calls does not matter for the layout, since each one writes only
			// its own array in the structure.
			GetToneTHRAudiograms(audiogramSession);				// now we get the tone audiograms
			GetToneMCLAudiograms(audiogramSession); 
			GetToneUCLAudiograms(audiogramSession); 
			GetSpeechDLAudiograms(audiogramSession);			// and then the speech audiograms
			GetSpeechSRTAudiograms(audiogramSession);
			GetSpeechMCLAudiograms(audiogramSession);
			GetSpeechUCLAudiograms(audiogramSession);

			// convert to a byte array here...serial data
			IntPtr noahDataPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Zenrovio.AudiogramModule.Data.Audiological.TAudioSession)));
			// Passing true frees any unmanaged content of the target block first, so the block
			// must hold a valid structure or be unused memory.
			Marshal.StructureToPtr(m_audioSession, noahDataPtr, true);

			// copy the noah data into the byte array
			Marshal.Copy(noahDataPtr, audiogramData,0,Marshal.SizeOf(typeof(Zenrovio.AudiogramModule.Data.Audiological.TAudioSession)));

			// Finally release our memory
			Marshal.FreeHGlobal(noahDataPtr);
			TraceSession("DataConverter::GetAudiogramData");

			// we are done.
			return audiogramData;
		}

		/// <summary>
		/// Set the serial data for the audiogram session.  One important
		/// note is that this data is compatible with Noah.
		/// </summary>
		/// <param name="noahAudiogramData"></param>
		/// <returns></returns>
		public SessionData SetAudiogramData(byte[] noahAudiogramData)
		{
			// the serial data must hold at least one complete NOAH structure
			int structSize = Marshal.SizeOf(typeof(Zenrovio.AudiogramModule.Data.Audiological.TAudioSession));
			// Extra trailing bytes are allowed, such as the two padding bytes GetAudiogramData
			// appends; only the leading structure-sized block is read.
			if(noahAudiogramData.Length < structSize)
			{
				throw new ArgumentException("Audiogram data is shorter than the audio session structure.", "noahAudiogramData");
			}

			// convert the serial data to a NOAH structure
			IntPtr noahDataPtr = Marshal.AllocHGlobal(noahAudiogramData.Length);
			// The whole input is copied, including any bytes beyond the structure, which
			// PtrToStructure then ignores.
			Marshal.Copy(noahAudiogramData,0,noahDataPtr,noahAudiogramData.Length);
			// The decoded structure replaces the member, so a later GetAudiogramData on this
			// instance starts from InitializeNOAHStruct and does not see these values.
			m_audioSession = (Zenrovio.AudiogramModule.Data.Audiological.TAudioSession)Marshal.PtrToStructure(noahDataPtr, typeof(Zenrovio.AudiogramModule.Data.Audiological.TAudioSession));
			Marshal.FreeHGlobal(noahDataPtr);
			TraceSession("DataConverter::SetAudiogramData");
            // A new session is built on each call, so the caller gets only the audiograms found in
            // this data.
            SessionData audiogramSession = new SessionData();
			// now set the session
			SetSessionData(audiogramSession);
			
			// we are done.
			return audiogramSession;
		}

		#endregion Public Methods 

		#region Private Methods

		/// <summary>
		/// Method to extract the session content from the class and
		/// return it to the caller.  This is needed to get around the
		/// empty string problem.
		/// </summary>
		/// <param name="audiogramSession"></param>
		private void SetSessionData(SessionData audiogramSession)
		{
			// Audiograms are added in this order: tone THR, MCL, UCL, then speech WR, SRT, MCL,
			// UCL. Within each kind they follow slot order, and empty slots are skipped.
			SetToneTHRAudiograms(audiogramSession);
			SetToneMCLAudiograms(audiogramSession);
			SetToneUCLAudiograms(audiogramSession);
			SetSpeechDLAudiograms(audiogramSession);
			SetSpeechSRTAudiograms(audiogramSession);
			SetSpeechMCLAudiograms(audiogramSession); 
			SetSpeechUCLAudiograms(audiogramSession); 
		}
		/// <summary>
		/// Method to extract the tone THR audiograms from the serial
		/// data and construct our audiogram.
		/// </summary>
		/// <param name="audiogramSession"></param>
		private void SetToneTHRAudiograms(SessionData audiogramSession)
		{
			// Every slot is read; an empty slot in the middle does not end the loop.
			for(int index=0; index<Constants.ToneTHRAudiogramCount; index++)
			{
				// if any measurement conditions are set then we have audiogram pure tone data.
				MeasuringCondition measCond = SetMeasCond(m_audioSession.ToneTHRAudiogram[index].MeasCond);
				// A slot counts as empty when its first signal output is NoSignalOutput or holds
				// -32767, the value used here to mark undefined fields.
				if(measCond.SignalOutput1 != SignalOutput.NoSignalOutput && (short)measCond.SignalOutput1 != -32767)
				{
					ToneTHRAudiogram audiogram = new ToneTHRAudiogram(measCond);
					AddCurvePoints(audiogram, m_audioSession.ToneTHRAudiogram[index].Curve);
					audiogramSession.AddPureToneAudiogram(audiogram);
				}
			}
		}
		/// <summary>
		/// Method to extract the tone MCL audiograms from the serial
		/// data and construct our audiogram.
		/// </summary>
		/// <param name="audiogramSession"></param>
		private void SetToneMCLAudiograms(SessionData audiogramSession)
		{
			for(int index=0; index<Constants.ToneMCLAudiogramCount; index++)
			{
				// if any measurement conditions are set then we have audiogram pure tone data.
				MeasuringCondition measCond = SetMeasCond(m_audioSession.ToneMCLAudiogram[index].MeasCond);
				// The rule for an empty slot is the same as for THR slots.
				if(measCond.SignalOutput1 != SignalOutput.NoSignalOutput && (short)measCond.SignalOutput1 != -32767)
				{
					ToneMCLAudiogram audiogram = new ToneMCLAudiogram(measCond);
					AddCurvePoints(audiogram, m_audioSession.ToneMCLAudiogram[index].Curve);
					audiogramSession.AddPureToneAudiogram(audiogram);
				}
			}
		}

		/// <summary>
		/// Method to extract the tone UCL audiograms from the serial
		/// data and construct our audiogram.
		/// </summary>
		/// <param name="audiogramSession"></param>
		private void SetToneUCLAudiograms(SessionData audiogramSession)
		{
			for(int index=0; index<Constants.ToneUCLAudiogramCount; index++)
			{
				// if any measurement conditions are set then we have audiogram pure tone data.
				MeasuringCondition measCond = SetMeasCond(m_audioSession.ToneUCLAudiogram[index].MeasCond);
				// The rule for an empty slot is the same as for THR slots.
				if(measCond.SignalOutput1 != SignalOutput.NoSignalOutput && (short)measCond.SignalOutput1 != -32767)
				{
					ToneUCLAudiogram audiogram = new ToneUCLAudiogram(measCond);
					AddCurvePoints(audiogram, m_audioSession.ToneUCLAudiogram[index].Curve);
					audiogramSession.AddPureToneAudiogram(audiogram);
				}
			}
		}

		/// <summary>
		/// Method to extract the speech audiograms from the serial
		/// data and construct our audiogram.
		/// </summary>
		/// <param name="audiogramSession"></param>
		private void SetSpeechDLAudiograms(SessionData audiogramSession)
		{
			for(int index=0; index<Constants.SpeechDLAudiogramCount; index++)
			{
				// if any measurement conditions are set then we have audiogram speech data.
				MeasuringCondition measCond = SetMeasCond(m_audioSession.SpeechDLAudiogram[index].MeasCond);
				// Unlike tone slots, there is no -32767 check, so a slot whose output reads -32767
				// is still turned into an audiogram.
				if(measCond.SignalOutput1 != SignalOutput.NoSignalOutput)	// on speech we just check for output
				{
					// DL slots map to the WR speech type; GetSpeechDLAudiograms reads WR
					// audiograms into the same array.
					SpeechAudiometryAudiogram speechAudiogram = new SpeechAudiometryAudiogram(SpeechAudiogramType.WR, measCond);
					SpeechPoint sdlPoint = new SpeechPoint();
					// Only the first curve point of a speech slot is read. Intensities go from
					// tenths of a dB to dB, for example 455 becomes 45.
					sdlPoint.Intensity1 = GetIntensityValue(m_audioSession.SpeechDLAudiogram[index].Curve[0].Intensity1);
					sdlPoint.Intensity2 = GetIntensityValue(m_audioSession.SpeechDLAudiogram[index].Curve[0].Intensity2);
					// Scores are stored in hundredths of a percent, so 8500 becomes 85; integer
					// division drops any remainder.
					sdlPoint.ScorePct   = GetPercentValue(m_audioSession.SpeechDLAudiogram[index].Curve[0].ScorePct);
					sdlPoint.Words      = m_audioSession.SpeechDLAudiogram[index].Curve[0].Words;
					speechAudiogram.AddPoint(sdlPoint);
					audiogramSession.AddSpeechAudiometryAudiogram(speechAudiogram);
				}
			}
		}

		/// <summary>
		/// Method to extract the speech audiograms from the serial
		/// data and construct our audiogram.
		/// </summary>
		/// <param name="audiogramSession"></param>
		private void SetSpeechSRTAudiograms(SessionData audiogramSession)
		{
			for(int index=0; index<Constants.SpeechSRTAudiogramCount; index++)
			{
				// if any measurement conditions are set then we have audiogram speech data.
				MeasuringCondition measCond = SetMeasCond(m_audioSession.SpeechSRTAudiogram[index].MeasCond);
				if(measCond.SignalOutput1 != SignalOutput.NoSignalOutput)	// on speech we just check for output
				{
					// SRT slots follow the same single-point layout as DL slots.
					SpeechAudiometryAudiogram speechAudiogram = new SpeechAudiometryAudiogram(SpeechAudiogramType.SRT, measCond);
					SpeechPoint sdlPoint = new SpeechPoint();
					sdlPoint.Intensity1 = GetIntensityValue(m_audioSession.SpeechSRTAudiogram[index].Curve[0].Intensity1);
					sdlPoint.Intensity2 = GetIntensityValue(m_audioSession.SpeechSRTAudiogram[index].Curve[0].Intensity2);
					sdlPoint.ScorePct   = GetPercentValue(m_audioSession.SpeechSRTAudiogram[index].Curve[0].ScorePct);
					sdlPoint.Words      = m_audioSession.SpeechSRTAudiogram[index].Curve[0].Words;
					speechAudiogram.AddPoint(sdlPoint);
					audiogramSession.AddSpeechAudiometryAudiogram(speechAudiogram);
				}
			}
		}

		/// <summary>
		/// Method to extract the speech audiograms from the serial
		/// data and construct our audiogram.
		/// </summary>
		/// <param name="audiogramSession"></param>
		private void SetSpeechMCLAudiograms(SessionData audiogramSession)
		{
			for(int index=0; index<Constants.SpeechMCLAudiogramCount; index++)
			{
				// if any measurement conditions are set then we have audiogram speech data.
				MeasuringCondition measCond = SetMeasCond(m_audioSession.SpeechMCLAudiogram[index].MeasCond);
				if(measCond.SignalOutput1 != SignalOutput.NoSignalOutput)	// on speech we just check for output
				{
					// Speech MCL slots follow the same single-point layout as DL slots.
					SpeechAudiometryAudiogram speechAudiogram = new SpeechAudiometryAudiogram(SpeechAudiogramType.MCL, measCond);
					SpeechPoint sdlPoint = new SpeechPoint();
					sdlPoint.Intensity1 = GetIntensityValue(m_audioSession.SpeechMCLAudiogram[index].Curve[0].Intensity1);
					sdlPoint.Intensity2 = GetIntensityValue(m_audioSession.SpeechMCLAudiogram[index].Curve[0].Intensity2);
					sdlPoint.ScorePct   = GetPercentValue(m_audioSession.SpeechMCLAudiogram[index].Curve[0].ScorePct);
					sdlPoint.Words      = m_audioSession.SpeechMCLAudiogram[index].Curve[0].Words;
					speechAudiogram.AddPoint(sdlPoint);
					audiogramSession.AddSpeechAudiometryAudiogram(speechAudiogram);
				}
			}
		}

		/// <summary>
		/// Method to extract the speech audiograms from the serial
		/// data and construct our audiogram.
		/// </summary>
		/// <param name="audiogramSession"></param>
		private void SetSpeechUCLAudiograms(SessionData audiogramSession)
		{
			for(int index=0; index<Constants.SpeechUCLAudiogramCount; index++)
			{
				// if any measurement conditions are set then we have audiogram speech data.
				MeasuringCondition measCond = SetMeasCond(m_audioSession.SpeechUCLAudiogram[index].MeasCond);
				if(measCond.SignalOutput1 != SignalOutput.NoSignalOutput)	// on speech we just check for output
				{
					// Speech UCL slots follow the same single-point layout as DL slots.
					SpeechAudiometryAudiogram speechAudiogram = new SpeechAudiometryAudiogram(SpeechAudiogramType.UCL, measCond);
					SpeechPoint sdlPoint = new SpeechPoint();
					sdlPoint.Intensity1 = GetIntensityValue(m_audioSession.SpeechUCLAudiogram[index].Curve[0].Intensity1);
					sdlPoint.Intensity2 = GetIntensityValue(m_audioSession.SpeechUCLAudiogram[index].Curve[0].Intensity2);
					sdlPoint.ScorePct   = GetPercentValue(m_audioSession.SpeechUCLAudiogram[index].Curve[0].ScorePct);
					sdlPoint.Words      = m_audioSession.SpeechUCLAudiogram[index].Curve[0].Words;
					speechAudiogram.AddPoint(sdlPoint);
					audiogramSession.AddSpeechAudiometryAudiogram(speechAudiogram);
				}
			}
		}

		/// <summary>
		/// Method to convert our tone THR audiograms to NOAH's audiogram.
		/// </summary>
		/// <param name="audiogramSession"></param>
		private void GetToneTHRAudiograms(SessionData audiogramSession)
		{
			ArrayList toneTHRAudiograms = audiogramSession.GetToneTHRAudiograms();
			if(null != toneTHRAudiograms)
			{
				IEnumerator enumToneTHR = toneTHRAudiograms.GetEnumerator();
				// The slot index follows list order. The structure holds ToneTHRAudiogramCount
				// slots, so a list longer than that has no slot for the extra items.
				int index = 0;
				while(enumToneTHR.MoveNext())
				{
					// The list must hold only ToneTHRAudiogram items, or this cast throws.
					ToneTHRAudiogram toneTHRAudiogram = (ToneTHRAudiogram)enumToneTHR.Current;
					// get the measurement conditions
					GetMeasCond(toneTHRAudiogram.MeasCond, ref m_audioSession.ToneTHRAudiogram[index].MeasCond);
					GetCurvePoints(toneTHRAudiogram, m_audioSession.ToneTHRAudiogram[index].Curve);

					// DumpToneTHRCurve has an empty body, so this call has no effect.
					DumpToneTHRCurve(index);
					++index;
				}
			}
		}
		/// <summary>
		/// Method to convert our tone MCL audiograms to NOAH's audiogram.
		/// </summary>
		/// <param name="audiogramSession"></param>
		private void GetToneMCLAudiograms(SessionData audiogramSession)
		{
			ArrayList toneMCLAudiograms = audiogramSession.GetToneMCLAudiograms();
			if(null != toneMCLAudiograms)
			{
				IEnumerator enumToneMCL = toneMCLAudiograms.GetEnumerator();
				// The slot index follows list order, with at most ToneMCLAudiogramCount slots.
				int index = 0;
				while(enumToneMCL.MoveNext())
				{
					ToneMCLAudiogram toneMCLAudiogram = (ToneMCLAudiogram)enumToneMCL.Current;
					// get the measurement conditions
					GetMeasCond(toneMCLAudiogram.MeasCond, ref m_audioSession.ToneMCLAudiogram[index].MeasCond);
					GetCurvePoints(toneMCLAudiogram, m_audioSession.ToneMCLAudiogram[index].Curve);
					++index;
				}
			}
		}

		/// <summary>
		/// Method to convert our tone UCL audiograms to NOAH's audiogram.
		/// </summary>
		/// <param name="audiogramSession"></param>
		private void GetToneUCLAudiograms(SessionData audiogramSession)
		{
			ArrayList toneUCLAudiograms = audiogramSession.GetToneUCLAudiograms();
			if(null != toneUCLAudiograms)
			{
				IEnumerator enumToneUCL = toneUCLAudiograms.GetEnumerator();
				// The slot index follows list order, with at most ToneUCLAudiogramCount slots.
				int index = 0;
				while(enumToneUCL.MoveNext())
				{
					ToneUCLAudiogram toneUCLAudiogram = (ToneUCLAudiogram)enumToneUCL.Current;
					// get the measurement conditions
					GetMeasCond(toneUCLAudiogram.MeasCond, ref m_audioSession.ToneUCLAudiogram[index].MeasCond);
					GetCurvePoints(toneUCLAudiogram, m_audioSession.ToneUCLAudiogram[index].Curve);
					++index;
				}
			}
		}
		/// <summary>
		/// Method to convert our WR audiograms to NOAH's audiogram.
		/// </summary>
		/// <param name="audiogramSession"></param>
		private void GetSpeechDLAudiograms(SessionData audiogramSession)
		{
			ArrayList speechDLAudiograms = audiogramSession.GetSpeechAudiometryAudiograms(SpeechAudiogramType.WR);
			if(null != speechDLAudiograms)
			{
				IEnumerator enumSpeechDL = speechDLAudiograms.GetEnumerator();
				// The slot index follows list order, with at most SpeechDLAudiogramCount slots.
				int index = 0;
				while(enumSpeechDL.MoveNext())
				{
					SpeechAudiometryAudiogram speechDLAudiogram = (SpeechAudiometryAudiogram)enumSpeechDL.Current;
					// get the measurement conditions
					GetMeasCond(speechDLAudiogram.MeasCond, ref m_audioSession.SpeechDLAudiogram[index].MeasCond);
					// Each speech audiogram is written as one point in Curve[0]; the rest of the
					// curve keeps its initialized values.
					SpeechPoint sdlPoint = speechDLAudiogram.GetPoint();
					m_audioSession.SpeechDLAudiogram[index].Curve[0].Intensity1 = SetIntensityValue(sdlPoint.Intensity1);
					m_audioSession.SpeechDLAudiogram[index].Curve[0].Intensity2 = SetIntensityValue(sdlPoint.Intensity2);
					// Scores are scaled up by 100, for example 85 becomes 8500; the result is cast
					// to short.
					m_audioSession.SpeechDLAudiogram[index].Curve[0].ScorePct   = SetPercentValue(sdlPoint.ScorePct);
					m_audioSession.SpeechDLAudiogram[index].Curve[0].Words      = sdlPoint.Words;
					++index;
				}
			}
		}
		/// <summary>
		/// Method to convert our SRT audiograms to NOAH's audiogram.
		/// </summary>
		/// <param name="audiogramSession"></param>
		private void GetSpeechSRTAudiograms(SessionData audiogramSession)
		{
			ArrayList speechSRTAudiograms = audiogramSession.GetSpeechAudiometryAudiograms(SpeechAudiogramType.SRT);
			if(null != speechSRTAudiograms)
			{
				IEnumerator enumSpeechSRT = speechSRTAudiograms.GetEnumerator();
				// The slot index follows list order, with at most SpeechSRTAudiogramCount slots.
				int index = 0;
				while(enumSpeechSRT.MoveNext())
				{
					SpeechAudiometryAudiogram speechSRTAudiogram = (SpeechAudiometryAudiogram)enumSpeechSRT.Current;
					// get the measurement conditions
					GetMeasCond(speechSRTAudiogram.MeasCond, ref m_audioSession.SpeechSRTAudiogram[index].MeasCond);
					SpeechPoint sdlPoint = speechSRTAudiogram.GetPoint();
					m_audioSession.SpeechSRTAudiogram[index].Curve[0].Intensity1 = SetIntensityValue(sdlPoint.Intensity1);
					m_audioSession.SpeechSRTAudiogram[index].Curve[0].Intensity2 = SetIntensityValue(sdlPoint.Intensity2);
					m_audioSession.SpeechSRTAudiogram[index].Curve[0].ScorePct   = SetPercentValue(sdlPoint.ScorePct);
					m_audioSession.SpeechSRTAudiogram[index].Curve[0].Words      = sdlPoint.Words;
					++index;
				}
			}
		}
		/// <summary>
		/// Method to convert our speech MCL audiograms to NOAH's audiogram.
		/// </summary>
		/// <param name="audiogramSession"></param>
		private void GetSpeechMCLAudiograms(SessionData audiogramSession)
		{
			ArrayList speechMCLAudiograms = audiogramSession.GetSpeechAudiometryAudiograms(SpeechAudiogramType.MCL);
			if(null != speechMCLAudiograms)
			{
				IEnumerator enumSpeechMCL = speechMCLAudiograms.GetEnumerator();
				// The slot index follows list order, with at most SpeechMCLAudiogramCount slots.
				int index = 0;
				while(enumSpeechMCL.MoveNext())
				{
					SpeechAudiometryAudiogram speechMCLAudiogram = (SpeechAudiometryAudiogram)enumSpeechMCL.Current;
					// get the measurement conditions
					GetMeasCond(speechMCLAudiogram.MeasCond, ref m_audioSession.SpeechMCLAudiogram[index].MeasCond);
					SpeechPoint sdlPoint = speechMCLAudiogram.GetPoint();
					m_audioSession.SpeechMCLAudiogram[index].Curve[0].Intensity1 = SetIntensityValue(sdlPoint.Intensity1);
					m_audioSession.SpeechMCLAudiogram[index].Curve[0].Intensity2 = SetIntensityValue(sdlPoint.Intensity2);
					m_audioSession.SpeechMCLAudiogram[index].Curve[0].ScorePct   = SetPercentValue(sdlPoint.ScorePct);
					m_audioSession.SpeechMCLAudiogram[index].Curve[0].Words      = sdlPoint.Words;
					++index;
				}
			}
		}
		/// <summary>
		/// Method to convert our speech UCL audiograms to NOAH's audiogram.
		/// </summary>
		/// <param name="audiogramSession"></param>
		private void GetSpeechUCLAudiograms(SessionData audiogramSession)
		{
			ArrayList speechUCLAudiograms = audiogramSession.GetSpeechAudiometryAudiograms(SpeechAudiogramType.UCL);
			if(null != speechUCLAudiograms)
			{
				IEnumerator enumSpeechUCL = speechUCLAudiograms.GetEnumerator();
				// The slot index follows list order, with at most SpeechUCLAudiogramCount slots.
				int index = 0;
				while(enumSpeechUCL.MoveNext())
				{
					SpeechAudiometryAudiogram speechUCLAudiogram = (SpeechAudiometryAudiogram)enumSpeechUCL.Current;
					// get the measurement conditions
					GetMeasCond(speechUCLAudiogram.MeasCond, ref m_audioSession.SpeechUCLAudiogram[index].MeasCond);
					SpeechPoint sdlPoint = speechUCLAudiogram.GetPoint();
					m_audioSession.SpeechUCLAudiogram[index].Curve[0].Intensity1 = SetIntensityValue(sdlPoint.Intensity1);
					m_audioSession.SpeechUCLAudiogram[index].Curve[0].Intensity2 = SetIntensityValue(sdlPoint.Intensity2);
					m_audioSession.SpeechUCLAudiogram[index].Curve[0].ScorePct   = SetPercentValue(sdlPoint.ScorePct);
					m_audioSession.SpeechUCLAudiogram[index].Curve[0].Words      = sdlPoint.Words;
					++index;
				}
 			}
		}
		/// <summary>
		/// Method to extract the data points from an audiogram and
		/// convert them to NOAH data points.
		/// </summary>
		/// <param name="audiogram"></param>
		/// <param name="curve"></param>
		private void GetCurvePoints(PureToneAudiogram audiogram, TTonePoint [] curve)
		{
			// move the points to the NOAH curve
			IEnumerator enumCurvePoints = audiogram.GetPoints().GetEnumerator();
			// Points fill the curve from index 0 in list order. Curve entries past the last point
			// keep their initialized values, and more points than the curve length give no valid
			// index.
			int pointIndex		       = 0;
			while(enumCurvePoints.MoveNext())
			{
				TonePoint tonePoint = (TonePoint)enumCurvePoints.Current;
				// move the data to the NOAH points
				curve[pointIndex].Freq1		 = tonePoint.Freq1;
				curve[pointIndex].Freq2		 = tonePoint.Freq2;
				// Intensities are stored in tenths of a dB, so 45 dB is written as 450.
				curve[pointIndex].Intensity1 = SetIntensityValue(tonePoint.Intensity1);
				curve[pointIndex].Intensity2 = SetIntensityValue(tonePoint.Intensity2);
				// The status is carried across by its numeric value, so the two enums must keep
				// matching values.
				curve[pointIndex].Status	 = (Zenrovio.AudiogramModule.Data.Audiological.TPointStatus)((ushort)tonePoint.Status);
				++pointIndex;
			}
		}
		/// <summary>
		/// Method to retrieve the measurement conditions from our object
		/// and copy them to the NOAH structure.
		/// </summary>
		/// <param name="asdMeasCond"></param>
		/// <param name="measCond"></param>
		private void GetMeasCond(MeasuringCondition asdMeasCond, ref TMeasCond measCond)
		{
			// now we convert the measurement conditions
			measCond.SignalType1      = (Zenrovio.AudiogramModule.Data.Audiological.TSignal)((ushort)asdMeasCond.SignalType1);
			measCond.SignalType2      = (Zenrovio.AudiogramModule.Data.Audiological.TSignal)((ushort)asdMeasCond.SignalType2);
			measCond.AUXParm1         = (TAUXParm)((ushort)asdMeasCond.AuxParm1);
			measCond.AUXParm2         = (TAUXParm)((ushort)asdMeasCond.AuxParm2);
			measCond.SignalOutput1    = (TSignalOutput)((ushort)asdMeasCond.SignalOutput1);
			measCond.SignalOutput2    = (TSignalOutput)((ushort)asdMeasCond.SignalOutput2);
			measCond.PresentType1     = (TPresentType)((ushort)asdMeasCond.PresentType1);
			measCond.PresentType2     = (TPresentType)((ushort)asdMeasCond.PresentType2);
			measCond.TransType1       = (TTransType)((ushort)asdMeasCond.TransType1);
			measCond.TransType2       = (TTransType)((ushort)asdMeasCond.TransType2);
			measCond.TransCalStand1   = (TTransCalStand)((ushort)asdMeasCond.TransCalStand1);
			measCond.TransCalStand2   = (TTransCalStand)((ushort)asdMeasCond.TransCalStand2);
			measCond.dBWeighting1     = (TdBWeighting)((ushort)asdMeasCond.dBWeighting1);
			measCond.dBWeighting2     = (TdBWeighting)((ushort)asdMeasCond.dBWeighting2);
			measCond.Condition1       = (TCondition)((ushort)asdMeasCond.Condition1);
			measCond.Condition2       = (TCondition)((ushort)asdMeasCond.Condition2);
		}
		/// <summary>
		/// Method to add a curve to the audiogram by extracting the points
		/// from the NOAH curve.
		/// </summary>
		/// <param name="audiogram"></param>
		/// <param name="curve"></param>
		private void AddCurvePoints(PureToneAudiogram audiogram, TTonePoint [] curve)
		{
			// move the points from the NOAH curve
			for(int index=0; index<Constants.ToneAudiogramPointCount; index++)
			{
				// A point whose Freq1 is -32767 is treated as undefined and skipped, so the
				// audiogram gets only the defined points, in curve order.
				if(curve[index].Freq1 != -32767)
				{	// point is defined
					TonePoint tonePoint = new TonePoint(curve[index].Freq1);
					// move the data to our tone point
					tonePoint.Freq2		  = curve[index].Freq2;
					// The casts back to short assume the value still fits the field.
					tonePoint.Intensity1  = GetIntensityValue(curve[index].Intensity1);
					tonePoint.Intensity2  = GetIntensityValue(curve[index].Intensity2);
					tonePoint.Status	  = (PointStatus)curve[index].Status;
					audiogram.AddPoint(tonePoint);
				}
			}

		}

		/// <summary>
		/// Convert the TMeasCond structure to our MeasuringCondition class.
		/// </summary>
		/// <param name="measCond"></param>
		/// <returns></returns>
		private MeasuringCondition SetMeasCond(TMeasCond measCond)
		{
			// can use the one constructor here.
			MeasuringCondition asdMeasCond = new MeasuringCondition();
			// now fill in the blanks
			asdMeasCond.SignalType1      = (Signal)measCond.SignalType1;
			asdMeasCond.SignalType2      = (Signal)measCond.SignalType2;
			asdMeasCond.AuxParm1         = (AUXParm)measCond.AUXParm1;
			asdMeasCond.AuxParm2         = (AUXParm)measCond.AUXParm2;
			asdMeasCond.SignalOutput1    = (SignalOutput)measCond.SignalOutput1;
			asdMeasCond.SignalOutput2    = (SignalOutput)measCond.SignalOutput2;
			asdMeasCond.PresentType1     = (PresentType)measCond.PresentType1;
			asdMeasCond.PresentType2     = (PresentType)measCond.PresentType2;
			asdMeasCond.TransType1       = (TransType)measCond.TransType1;
			asdMeasCond.TransType2       = (TransType)measCond.TransType2;
			asdMeasCond.TransCalStand1   = (TransCalStand)measCond.TransCalStand1;
			asdMeasCond.TransCalStand2   = (TransCalStand)measCond.TransCalStand2;
			asdMeasCond.dBWeighting1     = (dbWeighting)measCond.dBWeighting1;
			asdMeasCond.dBWeighting2     = (dbWeighting)measCond.dBWeighting2;
			asdMeasCond.Condition1       = (Condition)measCond.Condition1;
			asdMeasCond.Condition2       = (Condition)measCond.Condition2;

			// send back the object
			return asdMeasCond;
		}
		/// <summary>
		/// Get an intensity value from a data packet.  The undefined
		/// value (-32767) passes through unchanged.
		/// </summary>
		/// <param name="intensity"></param>
		/// <returns></returns>
		private short GetIntensityValue(short intensity)
		{
			// -32767 marks an undefined value and passes through unchanged. Other values are
			// divided by 10 with truncation toward zero, so -55 becomes -5.
			if(intensity != -32767)
			{	// need to apply the conversion formula
			    // we need to convert deci-decibels to decibels
				return (short)(intensity/10);
			}

			// This returns the -32767 marker.
			return intensity;

		}
		/// <summary>
		/// Set an intensity value for variables that we care about.  The
		/// undefined value passes through as is (so it is skipped here).
		/// </summary>
		/// <param name="intensity"></param>
		/// <returns></returns>
		private short SetIntensityValue(short intensity)
		{
			// The result is cast to short, so values above 3276 or below -3276 do not survive the
			// scaling by 10; for example 3277 times 10 is 32770.
			if(intensity != -32767)
			{	// need to apply the conversion
				// need to convert from db to deci-db
				return (short)(intensity * 10);
			}

			// skipped this one.
			return -32767;

		}
		/// <summary>
		/// Get a percent value (speech)
		/// </summary>
		/// <param name="percent"></param>
		/// <returns></returns>
		private short GetPercentValue(short percent)
		{
			
			// Integer division truncates, so 8550 becomes 85.
			if(percent != -32767)
			{	// need to apply the conversion formula
				// we need to convert a hundredths-of-percent value to a percent value
				return (short)(percent/100);
			}

			// otherwise return what we got
			return percent;
		}
		/// <summary>
		/// Set a percent value for speech.
		/// </summary>
		/// <param name="percent"></param>
		/// <returns></returns>
		private short SetPercentValue(short percent)
		{
		
			// the undefined value passes through as is
			if(percent != -32767)
			{	// just convert it.
				return (short)(percent * 100);
			}

			// skipped this one.
			return -32767;

		}
		/// <summary>
		/// Method to initialize our noah structure before it's ready
		/// for use.
		/// </summary>
		private void InitializeNOAHStruct()
		{
			// InitData fills every slot with its starting values through the ref argument,
			// replacing whatever the last call left in the structure.
			CTAudioSession	audioSession = new CTAudioSession();	// construct a TAudioSession to initialize our class
			audioSession.InitData(ref m_audioSession);				// created the initialized variables, saving the results in class variables. 
			// TraceSession has an empty body, so this call has no effect.
			TraceSession("DataConverter::InitializeNOAHStruct");
		}
		/// <summary>
		/// Method to dump an individual points from our NOAH structure.
		/// </summary>
		/// <param name="index"></param>
		private void DumpToneTHRCurve(int index)
		{
		}

		/// <summary>
		/// Method to Initialize the trace collector.
		/// </summary>
		private void InitTrace()
		{
		}

		/// <summary>
		/// Method to trace a serialized session
		/// </summary>
		/// <param name="headerText"></param>
		private void TraceSession(string headerText)
		{
		}
		#endregion Private Methods
	}
}
