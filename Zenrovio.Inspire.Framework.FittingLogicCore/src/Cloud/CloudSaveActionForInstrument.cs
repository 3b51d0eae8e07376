using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Cloud;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud
{
	/// <summary>
	/// Collects, for one fitting instrument, the changed custom memories, professional memories,
	/// global parameters and fitting MDA fields that a cloud save needs. Call ProcessInstrument
	/// before reading the results.
	/// </summary>
	public class CloudSaveActionForInstrument
	{
		public CloudSaveActionForInstrument(FittingInstrument fi)
		{
			ProfessionalMemoryFootprints = new Dictionary<ICloudProfessionalMemory, CloudParameterFootprint>();
			CustomMemoryFootprints = new Dictionary<ICloudCustomMemory, CloudParameterFootprint>();
			CustomMemoriesNeedingPendingFootprintsCleared = new List<ICloudCustomMemory>();
			GlobalParameterFootprints = new List<Tuple<string, CloudParameterFootprint>>();
			FittingMdaFootprints = new List<Tuple<string, string>>();
			FittingInstrument = fi;
			// The context is not read here, so a null instrument fails at this line.
			EncodedSerialNumber = CloudFittingFunctions.EncodeHearingAidSerialNumber(FittingInstrument.SerialNumber);
		}

		public Dictionary<ICloudProfessionalMemory, CloudParameterFootprint> ProfessionalMemoryFootprints { get; private set; }
		public Dictionary<ICloudCustomMemory, CloudParameterFootprint> CustomMemoryFootprints { get; private set; }
		public List<ICloudCustomMemory> CustomMemoriesNeedingPendingFootprintsCleared { get; private set; }
		public List<Tuple<string, CloudParameterFootprint>> GlobalParameterFootprints { get; private set; }
		public List<Tuple<string, string>> FittingMdaFootprints { get; private set; }
		public string EncodedSerialNumber { get; private set; }

		public FittingInstrument FittingInstrument { get; private set; }

		public bool MusicChangesPresentInFittingMda { get; private set; }

		public bool InstrumentChangesPresentInFittingMda { get; private set; }

		private CloudFittingChangesetComponents ChangeComponents { get; set; }

		public SynchronousRemoteProgrammingSessionContext SynchronousRemoteProgrammingSessionContext
        {
            get; 
            private set;
        }

		public ICloudRemoteProgrammingRequest RemoteProgrammingRequest 
        {
            get; 
            private set;
        }

		/// <summary>
		/// Generates changeset components from fitting instrument, parses them into custom memory and profession memory footprints (if any), and
		/// puts parts of change set, such as MDA and instrument version of firmware, into relevant destination.
		/// </summary>
		public void ProcessInstrument()
		{
			// Must run first, because every Add method below reads ChangeComponents.
			ChangeComponents = CloudFittingChangesetComponents.GenerateComponentsFromFittingInstrument(FittingInstrument);
			// Cloud instruments report custom memories, professional memories and fitting MDA,
			// plus global blocks only in synchronous remote fitting. Live instruments report
			// custom memories only. Any other source adds nothing.
			if (FittingInstrument.Source == FittingInstrumentSource.Cloud)
			{
				AddCustomMemoriesToSaveActionSummaryForFittingInstrument();
				AddProfessionalMemoryChangesToSaveActionSummaryForFittingInstrument();
				if (FittingInstrument.CloudInformation.IsSynchronousRemoteFitting)
				{
					AddGlobalParameterChangesToSaveActionSummaryForFittingInstrument();
				}
			}
			else if (FittingInstrument.Source == FittingInstrumentSource.Live)
			{
				AddCustomMemoriesToSaveActionSummaryForFittingInstrument();
			}
            
            // These are copied for every source, even when nothing was added above.
            RemoteProgrammingRequest = FittingInstrument.CloudInformation.RemoteProgrammingRequest;
            SynchronousRemoteProgrammingSessionContext = FittingInstrument.CloudInformation.SynchronousRemoteProgrammingContext;
		}

		/// <summary>
		/// Determines all changes to custom memories (if any), both Music Adaptation/Volume Control Position as well as
		/// Feature Values/Instrument Controls, from the aggregated changeset of the fitting instrument and further packages
		/// those up into a uniform structure and places the data in the data exchange object.
		/// When an instrument is loaded from the cloud, it will only be any deltas from the original snapshot.  However,
		/// the currently loaded custom memory in the instrument will always be a full serialization, since it may have been
		/// used as part of synchronous remote programming.
		/// </summary>
		private void AddCustomMemoriesToSaveActionSummaryForFittingInstrument()
		{
			List<ICloudCustomMemory> customMemoriesWithFootprintClearing = new List<ICloudCustomMemory>();
			List<int> customMemoriesWithChanges = GetCustomMemoryChangesForInstrument();
            
            // empty list
			CustomMemoriesNeedingPendingFootprintsCleared.AddRange(customMemoriesWithFootprintClearing);

			foreach (int memoryIdentifier in customMemoriesWithChanges)
			{
				int? changedMusicAdaptationPosition;
				CloudParameterFootprint customMemoryFootprint = GetModifiedCustomMemoryParameters(memoryIdentifier, out changedMusicAdaptationPosition);
				// A memory is stored only if its music adaptation moved or at least one real
				// parameter changed. The VolumeControlPosition key has already been removed by
				// this point.
				if (changedMusicAdaptationPosition != null || customMemoryFootprint.Keys.Count != 0)
				{
					// First throws if the changed identifier has no matching custom memory in the
					// cloud data.
					ICloudCustomMemory customMemory = FittingInstrument.CloudInformation.CloudHearingAidData.CustomMemories.First((x) => x.MemoryIdentifier == memoryIdentifier);
					CustomMemoryFootprints[customMemory] = customMemoryFootprint;

					if (changedMusicAdaptationPosition != null)
					{
						string mdaVolumeControlFieldName = MUSIC_ADAPTATION_MDA_FIELD_NAME_ROOT + customMemory.MemoryIdentifier;
						// The MDA list is kept across memories, so every memory with a music
						// adaptation change keeps its entry.
						FittingMdaFootprints = FittingMdaFootprints ?? new List<Tuple<string, string>>();
						// The position is stored one lower in the MDA field, with 0 as the floor.
						// For example, position 3 is stored as "2", and positions 1 and 0 are both
						// stored as "0".
						int mdaMusicAdaptationValue = (changedMusicAdaptationPosition.Value > 0) ? (changedMusicAdaptationPosition.Value - 1) : 0;
						FittingMdaFootprints.Add(Tuple.Create(mdaVolumeControlFieldName, mdaMusicAdaptationValue.ToString(System.Globalization.CultureInfo.InvariantCulture)));
						MusicChangesPresentInFittingMda = true;
					}
				}
			}
		}

		/// <summary>
		/// Adds Professional Memory and Fitting MDA changes from the instrument
		/// </summary>
		private void AddProfessionalMemoryChangesToSaveActionSummaryForFittingInstrument()
		{
			// Professional memories are added before the fitting MDA fields. The MDA step appends
			// to FittingMdaFootprints, which custom memory processing may already have filled.
			ProcessProfessionalMemoryUpdatesForCloudFitting();
			ProcessFittingMdaUpdatesForCloudFitting();
		}

		/// <summary>
		/// Processes Professional Memory updates for a cloud fitting by iterating over each changed memory block and determining if it is a professional memory. 
		/// Converts the EEPROM memory block type to a memory index, gets the memory object from the instrument, and retrieves the professional memory info from the cloud hearing aid data. 
		/// Gets the modified memory block parameters and sets professional memory footprints with the memory info as key and parameters as value; if no professional memory info is found, a new professional memory object is created and used as the key for footprints.
		/// </summary>
		private void ProcessProfessionalMemoryUpdatesForCloudFitting()
		{
			// Memory blocks are split by name. Blocks whose name contains "EEPROM_Memory" are
			// treated as memories here, and all other blocks as global parameters.
			foreach (KeyValuePair<MemoryTypeID, IEnumerable<ParamIdentifier>> memoryBlockChange in ChangeComponents.ChangedParametersPerMemoryBlock.Where((x) => x.Key.ToString().Contains("EEPROM_Memory")))
			{
				int memoryIndex = CommonAdjustmentFunctions.GetMemoryIndex(memoryBlockChange.Key);
				IMemory memoryDefinition = FittingInstrument.Instrument.GetMemory(memoryIndex);
				// Custom memories are skipped here because custom memory processing handles them.
				if (!memoryDefinition.IsCustomMemory)
				{
					CloudParameterFootprint master = GetModifiedMemoryBlockParameters(memoryBlockChange.Key);

					ICloudProfessionalMemory matchingProfessionalMemoryInfo = FittingInstrument.CloudInformation.CloudHearingAidData.ProfessionalMemories.FirstOrDefault((x) => x.MemoryIndex == memoryIndex);
					if (matchingProfessionalMemoryInfo != null)
					{
						ProfessionalMemoryFootprints[matchingProfessionalMemoryInfo] = master;
					}
					else
					{
						// Hearing Aid did not have a matching memory identifier within its cloud representation. This case happens when creating a 
						// second new professional memory through renaming it after completing a professional memory save.
						CloudSaveAction.FittingSoftwareCreatedProfessionalMemory customMemoryIfNotExists = new CloudSaveAction.FittingSoftwareCreatedProfessionalMemory
						{
							HASerialNumber = FittingInstrument.CloudInformation.CloudHearingAidData.AidID,
							MemoryIndex = memoryDefinition.MemoryIndex,
							Name = memoryDefinition.CurrentEnvironmentName
						};
						// The new object becomes a dictionary key. Repeated saves of the same
						// index therefore depend on how that type compares for equality.
						ProfessionalMemoryFootprints[customMemoryIfNotExists] = master;
					}
				}
			}
		}

		/// <summary>
		/// Adds Global Parameter Changes
		/// to the Save Action Summary
		/// by building a new tuple for each Cloud Parameter Footprint in the map of memory block types to parameter changes.
		/// </summary>
		private void AddGlobalParameterChangesToSaveActionSummaryForFittingInstrument()
		{
			foreach (KeyValuePair<MemoryTypeID, IEnumerable<ParamIdentifier>> memoryBlockChange in ChangeComponents.ChangedParametersPerMemoryBlock.Where((x) => !x.Key.ToString().Contains("EEPROM_Memory")))
			{
				CloudParameterFootprint cloudParameterFootprint = GetModifiedMemoryBlockParameters(memoryBlockChange.Key);
				GlobalParameterFootprints.Add(Tuple.Create(memoryBlockChange.Key.ToString(), cloudParameterFootprint));
			}
		}

		private void ProcessFittingMdaUpdatesForCloudFitting()
		{
			// Each field counts as either a music change or an instrument change, never both.
			foreach (KeyValuePair<string, string> mdaParameterAndValue in ChangeComponents.ChangedFittingMdaParametersWithValues)
			{
				FittingMdaFootprints.Add(Tuple.Create(mdaParameterAndValue.Key, mdaParameterAndValue.Value));

				if (IsMdaFieldMusicAdaptation(mdaParameterAndValue.Key))
				{
					MusicChangesPresentInFittingMda = true;
				}
				else
				{
					InstrumentChangesPresentInFittingMda = true;
				}
			}
		}

		private bool IsMdaFieldMusicAdaptation(string mdaField)
		{
			// This matches by substring, so any field name that contains the root counts as music
			// adaptation.
			return mdaField.Contains(MUSIC_ADAPTATION_MDA_FIELD_NAME_ROOT);
		}

        /// <summary>
        /// Packages parameters from serialization into a mixed acoustic and digital footprint converted to next generation format.
        /// </summary>
        private CloudParameterFootprint PackageMemoryParametersFromSerializationIntoMixedAcousticDigitalFootprintForNextGenConversion(IEnumerable<ParamIdentifier> parametersToPackage,
			string serializationDigitalParams, 
            string serializationAcousticParams)
		{
			CloudParameterFootprint packagedParameters = new CloudParameterFootprint();
			// Only parameters in this list are packaged. The digital serialization may hold more
			// parameters than that.
			List<string> parameterIdentifiers = parametersToPackage.Select((x) => x.ToString()).ToList();
            
            // dictionary keyed by (parameter name, index) with the digital values
			Dictionary<Tuple<string, string>, string> parametersFromDigitalXml = XmlTatraInstrumentDeserializer.CreateDictionaryOfParametersFromMemoryBlockSectionXML(serializationDigitalParams);
            
            // similar for acoustic
			Dictionary<Tuple<string, string>, string> parametersFromAcousticXml = XmlTatraInstrumentDeserializer.CreateDictionaryOfParametersFromMemoryBlockSectionXML(serializationAcousticParams);

            // largest index seen for each parameter name
            Dictionary<string, int> largestParameterValueIndex = new Dictionary<string, int>();
			foreach (Tuple<string, string> key in parametersFromDigitalXml.Keys)
			{
				string paramID = key.Item1;
                // converted String to Int32 to make comparisons and store max index
				int paramAmount = Int32.Parse(key.Item2, System.Globalization.CultureInfo.InvariantCulture);
                // store largest paramAmount index for each key
				if (largestParameterValueIndex.ContainsKey(paramID))
				{
					largestParameterValueIndex[paramID] = Math.Max(largestParameterValueIndex[paramID], paramAmount);
				}
				else
				{
					largestParameterValueIndex[paramID] = paramAmount;
				}
			}
            
			foreach (KeyValuePair<Tuple<string, string>, string> parameterKeyValuePair in parametersFromDigitalXml)
			{
                string paramID = parameterKeyValuePair.Key.Item1; // first key, param name
                int index = Int32.Parse(parameterKeyValuePair.Key.Item2, System.Globalization.CultureInfo.InvariantCulture); // index

				// A parameter is included only if its ParamIdentifier text matches the serialized
				// name exactly.
				if (parameterIdentifiers.Any((x) => x == paramID))
				{
                    // create digital and acoustic arrays sized to the largest index + 1 if the parameter is not packaged yet
					if (!packagedParameters.ContainsKey(paramID))
					{
						// The arrays are sized from the largest index, so gaps stay 0. For
						// example, indexes 0 and 2 give arrays of length 3 with slot 1 left at 0.
						packagedParameters[paramID] = Tuple.Create(new double[largestParameterValueIndex[paramID] + 1],	// Digital arrays
							new double[largestParameterValueIndex[paramID] + 1]);                                       // Acoustic arrays
					}
					Tuple<double[], double[]> mixedFootprint = packagedParameters[paramID];
                    // get digital value
					double digitalValue = Double.Parse(parameterKeyValuePair.Value, System.Globalization.CultureInfo.InvariantCulture);
                    // Double.MinValue when there is no matching acoustic value
					double accousticValue = Double.MinValue;
					if (parametersFromAcousticXml.ContainsKey(parameterKeyValuePair.Key))
					{
						accousticValue = Double.Parse(parametersFromAcousticXml[parameterKeyValuePair.Key], System.Globalization.CultureInfo.InvariantCulture);
					}
                    // set index values for acoustic and digital tuple
					mixedFootprint.Item1[index] = digitalValue;
					// Double.MinValue marks a missing acoustic value, so readers must not take it
					// as a real level.
					mixedFootprint.Item2[index] = accousticValue;
				}
			}
			// If nothing matches, the result is an empty footprint, never null.
			return packagedParameters;
		}



		/// <summary>
		/// Retrieves the modified custom memory parameters 
		/// either from the instrument memory if the memory identifier matches the currently loaded custom memory identifier 
		/// or from the serialization if the memory identifier does not match the currently loaded custom memory identifier
		/// and removes the volume control position from the modified parameters before returning them.
		/// </summary>
		private CloudParameterFootprint GetModifiedCustomMemoryParameters(int memoryIdentifier, out int? changedMusicAdaptationPosition)
		{
			CloudParameterFootprint modifiedParameters;
			// The loaded memory is read live from the instrument, because its edited snapshot may
			// be out of date. Other memories are compared snapshot to snapshot.
			if (FittingInstrument.CloudInformation.CurrentlyLoadedCustomMemoryIdentifier == memoryIdentifier)
			{
				modifiedParameters = GetModifiedCustomMemoryParametersFromInstrument(FittingInstrument, memoryIdentifier, out changedMusicAdaptationPosition);
			}
			else
			{
				modifiedParameters = GetModifiedCustomMemoryParametersFromSerialization(FittingInstrument.CloudInformation, memoryIdentifier, out changedMusicAdaptationPosition);
			}
			// VolumeControlPosition is removed so it never counts as a change or gets uploaded.
			// Music adaptation is reported separately through the out value.
			if (modifiedParameters.Keys.Contains("VolumeControlPosition"))
			{
				// Remove the "fake" Volume Control Position parameter from this parameter
				modifiedParameters.Remove("VolumeControlPosition");
			}
			return modifiedParameters;
		}



        /// <summary>
        /// Retrieves the modified memory block parameters for a given memory block, packages those parameters from the serialization as an acoustic and digital footprint in next generation format and returns the package.
        /// </summary>
        /// <param name="memoryTypeID">The given memory block type ID.</param>
        /// <returns>A cloud parameter footprint, keyed by parameter name and mapped to a tuple of digital and acoustic value arrays.</returns>
        private CloudParameterFootprint GetModifiedMemoryBlockParameters(MemoryTypeID memoryTypeID)
		{
			// Each dictionary index throws if the block has no entry in any of the three maps.
			IEnumerable<ParamIdentifier> changedParameters = ChangeComponents.ChangedParametersPerMemoryBlock[memoryTypeID];
			string paramSerializationDigital = ChangeComponents.FinalMemoryBlockSerializationsDigital[memoryTypeID];
			string paramSerializationAcoustic = ChangeComponents.FinalMemoryBlockSerializationsAcoustic[memoryTypeID];

			return PackageMemoryParametersFromSerializationIntoMixedAcousticDigitalFootprintForNextGenConversion(changedParameters, paramSerializationDigital, paramSerializationAcoustic);
		}


		/// <summary>
		/// Retrieves the modified custom memory parameters from the instrument by comparing the currently loaded parameters with the parent snapshot.
		/// The changed music adaptation position is null unless it differs from the parent snapshot.
		/// </summary>
		private CloudParameterFootprint GetModifiedCustomMemoryParametersFromInstrument(FittingInstrument instrument, int customMemoryIdentifier, out int? changedMusicAdaptationPosition)
		{
			// If the instrument is null, the CloudInformation read on the next line throws before
			// the null check can help.
			HIAInstrument hiaInstrument = instrument?.Instrument as HIAInstrument;
			FittingInstrumentCloudInformation cci = instrument.CloudInformation;
			changedMusicAdaptationPosition = null;
			if (hiaInstrument == null)
			{
				// unexpected
				return new CloudParameterFootprint();
			}
			IMemory customMemoryDefinition = hiaInstrument.GetCustomMemory();
			MemoryTypeID customMemoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemoryAsEEPROM(customMemoryDefinition.MemoryIndex);
			// This compares against the parent snapshot, not the baseline one used when picking
			// changed memories. The two can therefore disagree about what changed.
			CustomMemorySnapshot previousParams = cci.CustomMemoryParentSnapshots[customMemoryIdentifier];

			string currentParamsDigital = hiaInstrument.EngineeringInstrument.SerializeParametersByMemoryType(customMemoryTypeID, EngineeringInstrument.SerializationParameterFormat.Digital);
			string currentParamsAcoustic = hiaInstrument.EngineeringInstrument.SerializeParametersByMemoryType(customMemoryTypeID, EngineeringInstrument.SerializationParameterFormat.Acoustic);
			// The diff looks only at digital serializations, and the acoustic text is used just
			// for packaging.
			IEnumerable<ParamIdentifier> changedParameters = XmlTatraInstrumentDeserializer.FindParameterDiscrepanciesBetweenMemoryBlockSerializations(previousParams.ParameterSerializationDigital, currentParamsDigital);

			// determine if music adaptation changed or not
			int oldMusicAdaptationPosition = previousParams.MusicAdaptationPosition;
			IPositionAdjustment musicAdaptation = (IPositionAdjustment)customMemoryDefinition.Adjustments["MusicAdaptation"];
			// If there is no MusicAdaptation adjustment, position 0 is used.
			int newMusicAdaptationPosition = musicAdaptation?.Position ?? 0;
			changedMusicAdaptationPosition = (oldMusicAdaptationPosition != newMusicAdaptationPosition) ?
				(int?)newMusicAdaptationPosition :
				null;

			return PackageMemoryParametersFromSerializationIntoMixedAcousticDigitalFootprintForNextGenConversion(changedParameters, currentParamsDigital, currentParamsAcoustic);
		}

		/// <summary>
		/// Retrieves the modified custom memory parameters from a cloud information serialization by comparing the differences between the parent and edited snapshots and checking for any changes in the music adaptation position.
		/// </summary>
		private CloudParameterFootprint GetModifiedCustomMemoryParametersFromSerialization(FittingInstrumentCloudInformation cloudInformation, int customMemoryIdentifier, out int? changedMusicAdaptationPosition)
		{
			// Both snapshot lookups throw if the identifier is missing from either dictionary.
			CustomMemorySnapshot originalParams = cloudInformation.CustomMemoryParentSnapshots[customMemoryIdentifier];
			CustomMemorySnapshot currentParams = cloudInformation.CustomMemoryEditedSnapshots[customMemoryIdentifier];
			IEnumerable<ParamIdentifier> changedParameters = XmlTatraInstrumentDeserializer.FindParameterDiscrepanciesBetweenMemoryBlockSerializations(originalParams.ParameterSerializationDigital, currentParams.ParameterSerializationDigital);

            // determine if music adaptation changed or not
			int oldMusicAdaptationPosition = originalParams.MusicAdaptationPosition;
			int newMusicAdaptationPosition = currentParams.MusicAdaptationPosition;
			changedMusicAdaptationPosition = (oldMusicAdaptationPosition != newMusicAdaptationPosition) ?
				(int?)newMusicAdaptationPosition :
				null;

			return PackageMemoryParametersFromSerializationIntoMixedAcousticDigitalFootprintForNextGenConversion(changedParameters, currentParams.ParameterSerializationDigital, currentParams.ParameterSerializationAcoustic);
		}

		/// <summary>
		/// Retrieves the list of custom memories that have changes for the instrument.
		/// </summary>
		private List<int> GetCustomMemoryChangesForInstrument()
		{
			List<int> modifiedMemoryIdentifiers = new List<int>();

			HIAInstrument hiaInstrument = FittingInstrument?.Instrument as HIAInstrument;
			FittingInstrumentCloudInformation cloudInformation = FittingInstrument?.CloudInformation;
			if (FittingInstrument == null || hiaInstrument == null || cloudInformation == null)
			{
				return modifiedMemoryIdentifiers;
			}

			Dictionary<int, CustomMemorySnapshot> memoryBaselineSnapshots = cloudInformation.CustomMemoryBaselineSnapshots;
			Dictionary<int, CustomMemorySnapshot> memoryEditedSnapshots = cloudInformation.CustomMemoryEditedSnapshots;
			int loadedCustomMemoryId = cloudInformation.CurrentlyLoadedCustomMemoryIdentifier;
			// Only memories with a baseline snapshot are considered.
			foreach (int customMemoryId in memoryBaselineSnapshots.Keys)
			{
				ICloudCustomMemory customMemory = CloudFittingFunctions.GetCustomMemoryForIdentifier(cloudInformation.CloudHearingAidData, customMemoryId);
				// memory not loaded, simply compare the serializations to see if they match
				if (memoryEditedSnapshots.ContainsKey(customMemoryId) && customMemoryId != loadedCustomMemoryId)
				{
					if (memoryBaselineSnapshots[customMemoryId].ParameterSerializationDigital != memoryEditedSnapshots[customMemoryId].ParameterSerializationDigital)
					{
						modifiedMemoryIdentifiers.Add(customMemoryId);
						continue;
					}
					// or simply compare the music adaptation position
					if (memoryBaselineSnapshots[customMemoryId].MusicAdaptationPosition != memoryEditedSnapshots[customMemoryId].MusicAdaptationPosition)
					{
						modifiedMemoryIdentifiers.Add(customMemoryId);
						continue;
					}
					// An unchanged memory that still holds pending footprint parameters gets them
					// cleared, but only for cloud instruments.
					if (FittingInstrument.Source == FittingInstrumentSource.Cloud && !string.IsNullOrEmpty(customMemory.PendingFootprintParametersInNextGenFormat))
					{
						CustomMemoriesNeedingPendingFootprintsCleared.Add(customMemory);
					}
				}
			}

			// memory was loaded, do some extra work to compare the loaded memory with the baseline snapshot
			if (cloudInformation.IsCustomMemoryLoaded)
			{
				IMemory loadedCustomMemory = hiaInstrument.GetCustomMemory();
				MemoryTypeID loadedMemoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemoryAsEEPROM(loadedCustomMemory.MemoryIndex);
				// This uses the default serialization format, while the baseline comparison uses
				// its digital text.
				string currentParamsDigital = hiaInstrument.EngineeringInstrument.SerializeParametersByMemoryType(loadedMemoryTypeID);
				// This throws if the loaded identifier has no baseline snapshot.
				CustomMemorySnapshot previousParams = memoryBaselineSnapshots[loadedCustomMemoryId];
                ICloudCustomMemory currentCloudCustomMemory = CloudFittingFunctions.GetCustomMemoryForIdentifier(cloudInformation.CloudHearingAidData, loadedCustomMemoryId);
                int loadedMusicAdaptationPosition = (loadedCustomMemory.Adjustments["MusicAdaptation"] as IPositionAdjustment)?.Position ?? 0;
				if (currentParamsDigital != previousParams.ParameterSerializationDigital)
				{
					modifiedMemoryIdentifiers.Add(loadedCustomMemoryId);
				}
				else if (previousParams.MusicAdaptationPosition != loadedMusicAdaptationPosition)
				{
					modifiedMemoryIdentifiers.Add(loadedCustomMemoryId);
				}
				// the currently loaded memory in the instrument needs to be checked to see if it needs its pending footprint cleared
				else if (!string.IsNullOrEmpty(currentCloudCustomMemory.PendingFootprintParametersInNextGenFormat))
				{
					CustomMemoriesNeedingPendingFootprintsCleared.Add(currentCloudCustomMemory);
				}
			}
			return modifiedMemoryIdentifiers;
		}

		private static string MUSIC_ADAPTATION_MDA_FIELD_NAME_ROOT = "MusicAdaptationLevelMemory";
	}

}
