using System;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
	/// <summary>
	/// Turns engineering- and programmer-layer exceptions into their audiology-communications
	/// equivalents. The original exception is kept as the inner exception.
	/// </summary>
	public static class ExceptionMapper
	{
		/// <summary>
		/// Never returns normally. Types are tested in order and the first match wins, so specific
		/// subclasses must stay above their base types; otherwise they would be caught by the
		/// broader mapping.
		/// </summary>
		public static void MapAndThrowEngineeringException(EngineeringException exception)
		{
			if (exception is Zenrovio.Hia.HardwareProgrammer.RemoteProgrammerException)
			{
				Zenrovio.Hia.HardwareProgrammer.RemoteProgrammerException ex = (Zenrovio.Hia.HardwareProgrammer.RemoteProgrammerException)exception;
				Zenrovio.Hia.Audiology.Communications.RemoteProgrammerException ex2 = new Zenrovio.Hia.Audiology.Communications.RemoteProgrammerException(ex.Message, (Zenrovio.Hia.Audiology.Communications.RemoteProgrammerServerType)ex.ServerType, (Zenrovio.Hia.Audiology.Communications.RemoteProgrammerError)ex.RemoteProgrammerError, ex);
				throw ex2;
			}
			if (exception is Zenrovio.Hia.Engineering.Firmware.FirmwareDefinitionException)
			{
				Zenrovio.Hia.Audiology.Communications.FirmwareDefinitionException ex3 = new Zenrovio.Hia.Audiology.Communications.FirmwareDefinitionException(exception.Message, exception);
				throw ex3;
			}
			if (exception is Zenrovio.Hia.HardwareProgrammer.ProgrammerNotInstalledException)
			{
				Zenrovio.Hia.Audiology.Communications.ProgrammerNotInstalledException ex4 = new Zenrovio.Hia.Audiology.Communications.ProgrammerNotInstalledException(exception.Message, exception);
				throw ex4;
			}
			if (exception is Zenrovio.Hia.HardwareProgrammer.InvalidRFProfileException)
			{
				Zenrovio.Hia.Audiology.Communications.InvalidRFProfileException ex5 = new Zenrovio.Hia.Audiology.Communications.InvalidRFProfileException(exception.Message, exception);
				throw ex5;
			}
			if (exception is Zenrovio.Hia.HardwareProgrammer.UnsupportedRFProfileException)
			{
				Zenrovio.Hia.Audiology.Communications.UnsupportedRFProfileException ex6 = new Zenrovio.Hia.Audiology.Communications.UnsupportedRFProfileException(exception.Message, exception);
				throw ex6;
			}
			if (exception is Zenrovio.Hia.HardwareProgrammer.ProgrammerNotRespondingException)
			{
				Zenrovio.Hia.Audiology.Communications.ProgrammerNotRespondingException ex7 = new Zenrovio.Hia.Audiology.Communications.ProgrammerNotRespondingException(exception.Message, exception);
				throw ex7;
			}
			if (exception is global::Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentNotRespondingException)
			{
				Zenrovio.Hia.Audiology.Communications.InstrumentNotRespondingException ex8 = new Zenrovio.Hia.Audiology.Communications.InstrumentNotRespondingException(exception.Message, exception);
				throw ex8;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.IOIntegrityException)
			{
				Zenrovio.Hia.Audiology.Communications.IOIntegrityException ex9 = new Zenrovio.Hia.Audiology.Communications.IOIntegrityException(exception.Message, exception);
				throw ex9;
			}
			if (exception is global::Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentBusyException)
			{
				Zenrovio.Hia.Audiology.Communications.InstrumentBusyException ex10 = new Zenrovio.Hia.Audiology.Communications.InstrumentBusyException(exception.Message, exception);
				throw ex10;
			}
			if (exception is global::Zenrovio.Hia.Engineering.FirmwareCommunications.CommandNotSupportedException)
			{
				Zenrovio.Hia.Audiology.Communications.CommandNotSupportedException ex11 = new Zenrovio.Hia.Audiology.Communications.CommandNotSupportedException(exception.Message, exception);
				throw ex11;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentHandleNullException)
			{
				Zenrovio.Hia.Audiology.Communications.InstrumentHandleNullException ex12 = new Zenrovio.Hia.Audiology.Communications.InstrumentHandleNullException(exception.Message, exception);
				throw ex12;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.HybridIdNotFoundException)
			{
				int? applicationId = ((Zenrovio.Hia.Engineering.FirmwareCommunications.HybridIdNotFoundException)exception).ApplicationId;
				Zenrovio.Hia.Audiology.Communications.HybridIdNotFoundException ex13 = new Zenrovio.Hia.Audiology.Communications.HybridIdNotFoundException(exception.Message, applicationId, exception);
				throw ex13;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentHandleNotFoundException)
			{
				Zenrovio.Hia.Audiology.Communications.InstrumentHandleNotFoundException ex14 = new Zenrovio.Hia.Audiology.Communications.InstrumentHandleNotFoundException(exception.Message, exception);
				throw ex14;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.StatusBitInvalidException)
			{
				Zenrovio.Hia.Audiology.Communications.StatusBitInvalidException ex15 = new Zenrovio.Hia.Audiology.Communications.StatusBitInvalidException(exception.Message, exception);
				throw ex15;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.MemoryTypeIDInvalidException)
			{
				Zenrovio.Hia.Audiology.Communications.MemoryTypeIDInvalidException ex16 = new Zenrovio.Hia.Audiology.Communications.MemoryTypeIDInvalidException(exception.Message, exception);
				throw ex16;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.MemoryBlockDefinitionNullException)
			{
				Zenrovio.Hia.Audiology.Communications.MemoryBlockDefinitionNullException ex17 = new Zenrovio.Hia.Audiology.Communications.MemoryBlockDefinitionNullException(exception.Message, exception);
				throw ex17;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.MemoryIndexInvalidException)
			{
				Zenrovio.Hia.Audiology.Communications.MemoryIndexInvalidException ex18 = new Zenrovio.Hia.Audiology.Communications.MemoryIndexInvalidException(exception.Message, exception);
				throw ex18;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.MemoryGroupIDInvalidException)
			{
				Zenrovio.Hia.Audiology.Communications.MemoryGroupIDInvalidException ex19 = new Zenrovio.Hia.Audiology.Communications.MemoryGroupIDInvalidException(exception.Message, exception);
				throw ex19;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.MemoryCopyRequestInvalidException)
			{
				Zenrovio.Hia.Audiology.Communications.MemoryCopyRequestInvalidException ex20 = new Zenrovio.Hia.Audiology.Communications.MemoryCopyRequestInvalidException(exception.Message, exception);
				throw ex20;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.RealTimeDataInvalidArrayRefException)
			{
				Zenrovio.Hia.Audiology.Communications.RealTimeDataInvalidArrayRefException ex21 = new Zenrovio.Hia.Audiology.Communications.RealTimeDataInvalidArrayRefException(exception.Message, exception);
				throw ex21;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.RealTimeDataRetrievalException)
			{
				Zenrovio.Hia.Audiology.Communications.RealTimeDataRetrievalException ex22 = new Zenrovio.Hia.Audiology.Communications.RealTimeDataRetrievalException(exception.Message, exception);
				throw ex22;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.DataCalculationException)
			{
				Zenrovio.Hia.Audiology.Communications.DataCalculationException ex23 = new Zenrovio.Hia.Audiology.Communications.DataCalculationException(exception.Message, exception);
				throw ex23;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.ProtocolDriverHandleException)
			{
				Zenrovio.Hia.Audiology.Communications.ProtocolDriverHandleException ex24 = new Zenrovio.Hia.Audiology.Communications.ProtocolDriverHandleException(exception.Message, exception);
				throw ex24;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.ProgrammerHandleException)
			{
				Zenrovio.Hia.Audiology.Communications.ProgrammerHandleException ex25 = new Zenrovio.Hia.Audiology.Communications.ProgrammerHandleException(exception.Message, exception);
				throw ex25;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.FBCInitCancelException)
			{
				Zenrovio.Hia.Audiology.Communications.FBCInitCancelException ex26 = new Zenrovio.Hia.Audiology.Communications.FBCInitCancelException(exception.Message, exception);
				throw ex26;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.FBCInitFirmConfigInvalidException)
			{
				Zenrovio.Hia.Audiology.Communications.FBCInitFirmConfigInvalidException ex27 = new Zenrovio.Hia.Audiology.Communications.FBCInitFirmConfigInvalidException(exception.Message, exception);
				throw ex27;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.FBCInitFirmVersionInvalidException)
			{
				Zenrovio.Hia.Audiology.Communications.FBCInitFirmVersionInvalidException ex28 = new Zenrovio.Hia.Audiology.Communications.FBCInitFirmVersionInvalidException(exception.Message, exception);
				throw ex28;
			}
			// These five low-level REM failures share a single audiology exception type.
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REMInputInvalidException || exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REMFirmConfigInvalidException || exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REMFirmVersionInvalidException || exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REMErrorException || exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REMFailedException)
			{
				Zenrovio.Hia.Audiology.Communications.REMLowLevelException ex29 = new Zenrovio.Hia.Audiology.Communications.REMLowLevelException(exception.Message, exception);
				throw ex29;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REM2ccReferenceDataInvalidException)
			{
				Zenrovio.Hia.Audiology.Communications.REM2ccReferenceDataInvalidException ex30 = new Zenrovio.Hia.Audiology.Communications.REM2ccReferenceDataInvalidException(exception.Message, exception);
				throw ex30;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REMCancelException)
			{
				Zenrovio.Hia.Audiology.Communications.REMCancelException ex31 = new Zenrovio.Hia.Audiology.Communications.REMCancelException(exception.Message, exception);
				throw ex31;
			}
			// Must stay below the specific REM checks, so that only REM exceptions not matched
			// above become a generic real-ear measurement exception.
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REMException)
			{
				Zenrovio.Hia.Audiology.Communications.RealEarMeasurementException ex32 = new Zenrovio.Hia.Audiology.Communications.RealEarMeasurementException(exception.Message, exception);
				throw ex32;
			}
			// The generic communications mapping comes after every specific communications type
			// tested above.
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.CommunicationsException)
			{
				Zenrovio.Hia.Audiology.Communications.CommunicationsException ex33 = new Zenrovio.Hia.Audiology.Communications.CommunicationsException(exception.Message, exception);
				throw ex33;
			}
			// The protocol check has to come before the general programmer check below, or
			// protocol errors would lose their own type.
			if (exception is Zenrovio.Hia.HardwareProgrammer.ProtocolException)
			{
				// The channel maps to a side: 0 gives Both, 1 gives Right, and any other value
				// gives None.
				ulong num = (exception as Zenrovio.Hia.HardwareProgrammer.ProgrammerException).ActiveChannel;
				Side side = Side.None;
				if (num == 0UL)
				{
					side = Side.Binaural;
				}
				else if (1UL == num)
				{
					side = Side.Right;
				}
				Zenrovio.Hia.Audiology.Communications.ProtocolException ex34 = new Zenrovio.Hia.Audiology.Communications.ProtocolException(side, exception.Message, exception);
				throw ex34;
			}
			if (exception is Zenrovio.Hia.HardwareProgrammer.ProgrammerException)
			{
				ulong num2 = (exception as Zenrovio.Hia.HardwareProgrammer.ProgrammerException).ActiveChannel;
				Side side2 = Side.None;
				if (num2 == 0UL)
				{
					side2 = Side.Binaural;
				}
				else if (1UL == num2)
				{
					side2 = Side.Right;
				}
				Zenrovio.Hia.Audiology.Communications.ProgrammerException ex35 = new Zenrovio.Hia.Audiology.Communications.ProgrammerException(side2, exception.Message, exception);
				throw ex35;
			}
			if (exception is global::Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentException)
			{
				Zenrovio.Hia.Audiology.Communications.InstrumentException ex36 = new Zenrovio.Hia.Audiology.Communications.InstrumentException(exception.Message, exception);
				throw ex36;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.MemoryException)
			{
				Zenrovio.Hia.Audiology.Communications.MemoryException ex37 = new Zenrovio.Hia.Audiology.Communications.MemoryException(exception.Message, exception);
				throw ex37;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.RealTimeDataException)
			{
				Zenrovio.Hia.Audiology.Communications.RealTimeDataException ex38 = new Zenrovio.Hia.Audiology.Communications.RealTimeDataException(exception.Message, exception);
				throw ex38;
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.MeasurementException)
			{
				Zenrovio.Hia.Audiology.Communications.MeasurementException ex39 = new Zenrovio.Hia.Audiology.Communications.MeasurementException(exception.Message, exception);
				throw ex39;
			}
			if (exception is Zenrovio.Hia.Engineering.UnableToFindInstrumentInProductCatalogException)
			{
				UnrecognizedCircuitException ex40 = new UnrecognizedCircuitException(exception.Message, exception);
				throw ex40;
			}
			if (exception is Zenrovio.Hia.Engineering.ToneSequenceMapDataNotFoundException)
			{
				Zenrovio.Hia.Audiology.Communications.ToneSequenceMapDataNotFoundException ex41 = new Zenrovio.Hia.Audiology.Communications.ToneSequenceMapDataNotFoundException(exception.Message, exception);
				throw ex41;
			}
			// Fallback for anything unmatched, so the method always ends in a throw.
			AudiologyLowLevelException ex42 = new AudiologyLowLevelException(exception.Message, exception);
			throw ex42;
		}

		/// <summary>
		/// Unlike the engineering mapper, this one returns normally for anything other than an MDA
		/// format error. Callers must handle that unmapped case themselves.
		/// </summary>
		public static void MapAndThrowHiaException(Zenrovio.Hia.HiaException exception)
		{
			if (!(exception is Zenrovio.Hia.MdaFormatException))
			{
				return;
			}
			Zenrovio.Hia.Audiology.Communications.MdaFormatException ex = new Zenrovio.Hia.Audiology.Communications.MdaFormatException(exception.Message, exception);
			throw ex;
		}
	}
}
