/*
 * Copies a fixed list of paired parameters, channel by channel, between the firmware memory of the
 * currently selected fitting memory and a register memory block. One update method reads each
 * map's MemoryParameter from the current memory and writes it to its RegisterParameter in a given
 * block. The other reads the RegisterParameter back from a block and writes it both to
 * AudiologyMemoryModels and to the current memory. Both need a subclass to fill
 * HardCodedParameterIdentifiers first, and both run inside one adjustment change transaction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.ExternalProviders;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	public abstract class InterpolationGenerator
	{
		protected HIAInstrument _hiaInstrument;

		public abstract void UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory();

		public abstract void UpdateSubjectiveSpaceRegisterParametersInCurrentMemory();

		protected InterpolationGenerator(HIAInstrument hiaInstrument, ISoundPointProvider soundPointProvider, IAudiologyProviderFactory providerFactory)
		{
			SoundPointProvider      = soundPointProvider;
			// FittingVariableProvider is fetched through the SoundPointProvider property assigned
			// just above, so these two assignments must stay in this order.
			FittingVariableProvider = SoundPointProvider.GetProvider<ISoundPointCurrentFittingVariableProvider>();

			_hiaInstrument          = hiaInstrument;
		}

		protected ISoundPointProvider SoundPointProvider { get; set; }

		/// <summary>
		/// Maps fitting memory index 0 to 5 onto a firmware memory: 0 to 3 are the audiology
		/// memories, 4 is the emergency memory and 5 is the tinnitus memory. For example, a current
		/// index of 5 makes both update methods use TinnitusMemory. Any other index throws.
		/// </summary>
		public MemoryTypeID GetFirmwareMemory(int memoryIndex)
		{
			switch (memoryIndex)
			{
				case 0: return MemoryTypeID.AudiologyMemory0;
				case 1: return MemoryTypeID.AudiologyMemory1;
				case 2: return MemoryTypeID.AudiologyMemory2;
				case 3: return MemoryTypeID.AudiologyMemory3;
				case 4: return MemoryTypeID.AudiologyEmergencyMemory;
				case 5: return MemoryTypeID.TinnitusMemory;
				default: throw new Exception("Bad memory index");
			}
		}

		protected ISoundPointCurrentFittingVariableProvider FittingVariableProvider { get; set; }

		/// <summary>
		/// Subclasses assign this in their constructor, and ParameterIdentifierCount and both
		/// update methods dereference it, so it must be set before any of them is used.
		/// </summary>
		public IList<RegisterMemoryParameterMap> HardCodedParameterIdentifiers { get; set; }

		public int ParameterIdentifierCount { get { return HardCodedParameterIdentifiers.Count; } }

		/// <summary>
		/// 	Updates the register memory with the values in the selected memory
		/// </summary> 
		public void UpdateSubjectiveSpaceRegisterParametersInCurrentMemory(MemoryTypeID registerParameterMemoryBlock)
		{
			// Read once, before the transaction, so every parameter and channel in this pass comes
			// from the same memory.
			int currentMemory = FittingVariableProvider.CurrentMemoryIndex;
			using ( _hiaInstrument.BeginAdjustmentChangeTransaction() )
			{
				foreach (RegisterMemoryParameterMap registerMemoryParameterMap in HardCodedParameterIdentifiers)
				{
					// Each map is copied on channels 0 through MaxChannels - 1, with the parameter
					// loop outermost.
					for (int channelIndex = 0; channelIndex < SoundPointProvider.MaxChannels; channelIndex++)
					{
						// The read is outside the try block, so a read failure propagates as it is
						// and only write failures are wrapped.
						double paramTransfer = _hiaInstrument.GetParamValue(GetFirmwareMemory(currentMemory), registerMemoryParameterMap.MemoryParameter, channelIndex);
						try
						{
							_hiaInstrument.SetParamValue(registerParameterMemoryBlock, registerMemoryParameterMap.RegisterParameter, channelIndex, paramTransfer, false);
						}
						catch(Exception ex)
						{
							// The rethrow adds the register parameter, channel and value to the
							// message, formatted with the invariant culture, and keeps the
							// original exception as its inner exception.
							throw new Exception(String.Format(
								CultureInfo.InvariantCulture,
								"Error during SetParamValue update in UpdateSubjectiveSpaceRegisterParameters: ParamID: {0} Channel: {1} ParamTransfer: {2}",
								registerMemoryParameterMap.RegisterParameter,
								channelIndex,
								paramTransfer),
								ex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Updates the models in the audiology memory with the values in the selected memory
		/// </summary>
		public void UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory(MemoryTypeID registerMemoryBlock)
		{
			int currentMemory = FittingVariableProvider.CurrentMemoryIndex;

			using ( _hiaInstrument.BeginAdjustmentChangeTransaction() )
			{
				foreach (RegisterMemoryParameterMap registerMemoryParameterMap in HardCodedParameterIdentifiers)
				{
					for (int channelIndex = 0; channelIndex < SoundPointProvider.MaxChannels; channelIndex++)
					{
						// Reads in the opposite direction to the method above, taking the register
						// parameter from the given block.
						double paramTransfer = _hiaInstrument.GetParamValue(registerMemoryBlock, registerMemoryParameterMap.RegisterParameter, channelIndex);
						try
						{
							// The value goes to AudiologyMemoryModels first and then to the
							// current firmware memory, so if the second write fails, the first
							// write for that channel has already been issued.
							_hiaInstrument.SetParamValue(MemoryTypeID.AudiologyMemoryModels, registerMemoryParameterMap.MemoryParameter, channelIndex, paramTransfer, false);
							_hiaInstrument.SetParamValue(GetFirmwareMemory(currentMemory), registerMemoryParameterMap.MemoryParameter, channelIndex, paramTransfer, false);
						}
						catch(Exception ex)
						{
							throw new Exception(String.Format(
								CultureInfo.InvariantCulture,
								"Error during SetParamValue update in UpdateAudiologyModelsForSubjectiveSpace: ParamID: {0} Channel: {1} ParamTransfer: {2}",
								registerMemoryParameterMap.MemoryParameter,
								channelIndex,
								paramTransfer),
								ex);
						}
					}
				}
			}
		}
	}
}
