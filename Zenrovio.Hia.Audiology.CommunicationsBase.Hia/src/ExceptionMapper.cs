/*
 * Translates exceptions from the engineering, firmware-communications and hardware-programmer
 * layers into the audiology-communications types seen by callers of this layer.
 * MapAndThrowEngineeringException runs one chain of type tests and throws on the first match. Each
 * new exception copies the message and keeps the original as its inner exception; a few branches
 * also carry extra data across, such as server type, error code, application ID or side.
 * MapAndThrowHiaException handles only the MDA format case. The HIAProgrammingService methods call
 * these from their catch blocks, and neither method keeps any state.
 */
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
			// This branch is tested first, so it wins over every later check the exception might
			// also satisfy. A null argument fails every is test and reaches the final fallback,
			// where reading its Message throws NullReferenceException instead of an audiology
			// exception.
			if (exception is Zenrovio.Hia.HardwareProgrammer.RemoteProgrammerException)
			{
				Zenrovio.Hia.HardwareProgrammer.RemoteProgrammerException ex = (Zenrovio.Hia.HardwareProgrammer.RemoteProgrammerException)exception;
				// ServerType and RemoteProgrammerError are converted by direct casts, which keep
				// the underlying values, so the audiology types must use the same numbering as the
				// programmer-layer types.
				throw new Zenrovio.Hia.Audiology.Communications.RemoteProgrammerException(ex.Message, (Zenrovio.Hia.Audiology.Communications.RemoteProgrammerServerType)ex.ServerType, (Zenrovio.Hia.Audiology.Communications.RemoteProgrammerError)ex.RemoteProgrammerError, ex);
			}
			if (exception is Zenrovio.Hia.Engineering.Firmware.FirmwareDefinitionException)
			{
				// Most branches have this shape: the same message, the original exception as
				// inner, and no other data carried over.
				throw new Zenrovio.Hia.Audiology.Communications.FirmwareDefinitionException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.HardwareProgrammer.ProgrammerNotInstalledException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.ProgrammerNotInstalledException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.HardwareProgrammer.InvalidRFProfileException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.InvalidRFProfileException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.HardwareProgrammer.UnsupportedRFProfileException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.UnsupportedRFProfileException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.HardwareProgrammer.ProgrammerNotRespondingException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.ProgrammerNotRespondingException(exception.Message, exception);
			}
			// global:: starts the name lookup at the root namespace, so the type cannot be
			// mistaken for a same-named type nested under the current namespace.
			if (exception is global::Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentNotRespondingException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.InstrumentNotRespondingException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.IOIntegrityException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.IOIntegrityException(exception.Message, exception);
			}
			if (exception is global::Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentBusyException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.InstrumentBusyException(exception.Message, exception);
			}
			if (exception is global::Zenrovio.Hia.Engineering.FirmwareCommunications.CommandNotSupportedException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.CommandNotSupportedException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentHandleNullException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.InstrumentHandleNullException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.HybridIdNotFoundException)
			{
				// ApplicationId is nullable and is copied as is, so a missing ID stays null on the
				// audiology exception.
				int? applicationId = ((Zenrovio.Hia.Engineering.FirmwareCommunications.HybridIdNotFoundException)exception).ApplicationId;
				throw new Zenrovio.Hia.Audiology.Communications.HybridIdNotFoundException(exception.Message, applicationId, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentHandleNotFoundException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.InstrumentHandleNotFoundException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.StatusBitInvalidException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.StatusBitInvalidException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.MemoryTypeIDInvalidException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.MemoryTypeIDInvalidException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.MemoryBlockDefinitionNullException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.MemoryBlockDefinitionNullException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.MemoryIndexInvalidException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.MemoryIndexInvalidException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.MemoryGroupIDInvalidException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.MemoryGroupIDInvalidException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.MemoryCopyRequestInvalidException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.MemoryCopyRequestInvalidException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.RealTimeDataInvalidArrayRefException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.RealTimeDataInvalidArrayRefException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.RealTimeDataRetrievalException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.RealTimeDataRetrievalException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.DataCalculationException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.DataCalculationException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.ProtocolDriverHandleException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.ProtocolDriverHandleException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.ProgrammerHandleException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.ProgrammerHandleException(exception.Message, exception);
			}
			// Each of the three FBC initialisation failures maps to a type of its own, unlike the
			// REM failures further down, which are merged.
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.FBCInitCancelException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.FBCInitCancelException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.FBCInitFirmConfigInvalidException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.FBCInitFirmConfigInvalidException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.FBCInitFirmVersionInvalidException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.FBCInitFirmVersionInvalidException(exception.Message, exception);
			}
			// These five low-level REM failures share a single audiology exception type.
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REMInputInvalidException || exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REMFirmConfigInvalidException || exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REMFirmVersionInvalidException || exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REMErrorException || exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REMFailedException)
			{
				// The five source types survive only as the inner exception, so code catching
				// REMLowLevelException has to inspect InnerException to tell them apart.
				throw new Zenrovio.Hia.Audiology.Communications.REMLowLevelException(exception.Message, exception);
			}
			// REM2cc reference data and REM cancel failures keep their own audiology types instead
			// of joining the shared low-level REM type above.
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REM2ccReferenceDataInvalidException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.REM2ccReferenceDataInvalidException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REMCancelException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.REMCancelException(exception.Message, exception);
			}
			// Must stay below the specific REM checks, so that only REM exceptions not matched
			// above become a generic real-ear measurement exception.
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.REMException)
			{
				// The audiology type name differs from the source name here; REMException becomes
				// RealEarMeasurementException.
				throw new Zenrovio.Hia.Audiology.Communications.RealEarMeasurementException(exception.Message, exception);
			}
			// The generic communications mapping comes after every specific communications type
			// tested above.
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.CommunicationsException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.CommunicationsException(exception.Message, exception);
			}
			// The protocol check has to come before the general programmer check below, or
			// protocol errors would lose their own type.
			if (exception is Zenrovio.Hia.HardwareProgrammer.ProtocolException)
			{
				// The channel maps to a side: 0 gives Both, 1 gives Right, and any other value
				// gives None.
				ulong activeChannel = (exception as Zenrovio.Hia.HardwareProgrammer.ProgrammerException).ActiveChannel;
				// None is the starting value and is kept for any channel other than 0 or 1. For
				// example, channel 5 produces Side.None.
				Side side = Side.None;
				if (activeChannel == 0UL)
				{
					side = Side.Binaural;
				}
				else if (1UL == activeChannel)
				{
					side = Side.Right;
				}
				// For example, a ProtocolException with ActiveChannel 1 becomes an audiology
				// ProtocolException for Side.Right, with channel 0 giving Side.Binaural.
				throw new Zenrovio.Hia.Audiology.Communications.ProtocolException(side, exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.HardwareProgrammer.ProgrammerException)
			{
				// Same channel-to-side mapping as the protocol branch. The two exception types
				// report sides alike only while both copies stay identical.
				ulong activeChannel = (exception as Zenrovio.Hia.HardwareProgrammer.ProgrammerException).ActiveChannel;
				Side side = Side.None;
				if (activeChannel == 0UL)
				{
					side = Side.Binaural;
				}
				else if (1UL == activeChannel)
				{
					side = Side.Right;
				}
				throw new Zenrovio.Hia.Audiology.Communications.ProgrammerException(side, exception.Message, exception);
			}
			// From here on, an exception reaches a branch only if every earlier test has failed,
			// so these checks catch what the specific types above did not.
			if (exception is global::Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.InstrumentException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.MemoryException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.MemoryException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.RealTimeDataException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.RealTimeDataException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.FirmwareCommunications.MeasurementException)
			{
				throw new Zenrovio.Hia.Audiology.Communications.MeasurementException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.UnableToFindInstrumentInProductCatalogException)
			{
				// Catalog lookup failures become UnrecognizedCircuitException, one of the few
				// mappings whose target name differs from the source name.
				throw new UnrecognizedCircuitException(exception.Message, exception);
			}
			if (exception is Zenrovio.Hia.Engineering.ToneSequenceMapDataNotFoundException)
			{
				// This is the last specific check before the fallback to
				// AudiologyLowLevelException.
				throw new Zenrovio.Hia.Audiology.Communications.ToneSequenceMapDataNotFoundException(exception.Message, exception);
			}
			// Fallback for anything unmatched, so the method always ends in a throw.
			throw new AudiologyLowLevelException(exception.Message, exception);
		}

		/// <summary>
		/// Unlike the engineering mapper, this one returns normally for anything other than an MDA
		/// format error. Callers must handle that unmapped case themselves.
		/// </summary>
		public static void MapAndThrowHiaException(Zenrovio.Hia.HiaException exception)
		{
			// The is test is false both for other HiaException types and for a null argument, so
			// in both cases the method returns with nothing thrown.
			if (!(exception is Zenrovio.Hia.MdaFormatException))
			{
				// Callers that wrap engineering calls get a return from this path. In
				// HIAProgrammingService, that is why the catch blocks after the engineering mapper
				// still carry a return value.
				return;
			}
			// As in the engineering mapper, the message is copied and the original is kept as the
			// inner exception.
			throw new Zenrovio.Hia.Audiology.Communications.MdaFormatException(exception.Message, exception);
		}
	}
}
