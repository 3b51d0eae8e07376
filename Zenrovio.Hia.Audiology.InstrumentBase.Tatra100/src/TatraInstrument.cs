using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using InspireStringEnums;
using log4net;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Feature.Diagnostics;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.CopyFittingAspects;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.CopyFittingAspects;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Serialization;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
	/// <summary>
	/// Represents an non-specific instrument of the Tatra family.
	/// </summary>
	public partial class TatraInstrument : HIAInstrument
	{
		/// <summary>
		/// Bit flags used to track the parameters to update when things change.
		/// </summary>
		[Flags]
		internal enum BeepToneParamsToSync {
			BeepTonesEnabled	= 1,
			BeepTonesLevel		= 1 << 1,
			MemoryChangeBeepTones				= 1 << 2,
			TelephoneBeepTones			= 1 << 3,
			BeepTonesFrequency	= 1 << 4,
			All					= 0xFF
		}

		protected IDataLog m_dataLog;
		private bool m_gainOrMaxOutputHasMovedForThisTx;
		private Dictionary<int, bool> m_gainMovedByMemory;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.TatraInstrument"/> class.
		/// </summary>
		/// <param name="definition">Describes the firmware, circuit and audiology configurations to be employed by this instance.
		/// &#160;The firmware configuration specifies which device will be created inside this <see cref="T:Zenrovio.Hia.Audiology.Instrument.AudiologyInstrumentBase"/>.</param>
		protected internal TatraInstrument(AudiologyInstrumentDefinition definition) : base(definition)
		{
			// The Tatra family sets the crossover frequency maximum to 0 and registers its own
			// memory environment sync service.
			m_maximumCrossoverFreqs = 0;
            instrumentServiceFactory.Add<IE2EMemoryEnvironmentSyncService>(() => new TatraE2EMemoryEnvironmentSyncService());

        }

		public ITatraFeatureBuilder FeatureBuilder
		{
			get;
			set;
		}

		protected override void ChildDispose()
		{
			base.ChildDispose();

			// The feature builder is disposed after the base, and only if one was set.
			if(FeatureBuilder != null)
			{
				FeatureBuilder.Dispose();
			}
		}

		#region Battery Information

		/// <summary>
		/// Returns true if a rechargeable battery is inserted in HA
		/// </summary>
		/// <value>True if Rechargeable battery inserted; False otherwise.</value>
		public override bool RechargeableBatteryInserted
		{
			get
			{
				bool rechargeableBattInserted = false;
				// On full ITE styles without chargeable inputs, and on the listed BTE styles, this
				// always reports false whatever the aid says.
				if (m_engineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.RAM_Feature, ParamIdentifier.RechargeableBatteryInserted, 0))
				{
					rechargeableBattInserted = GetParamValue(MemoryTypeID.RAM_Feature, ParamIdentifier.RechargeableBatteryInserted, 0) == (int)YesNoUnknown.Yes;
					if ((Definition.AudiologyInstrumentConfig.Style == Style.FullShell) &&
						(!Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.ChargeableInputs)) &&
						(!Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.ChargeableInputsMasterSlave)) &&
						(!Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.ChargeableInputs_Trinity)))
					{
						rechargeableBattInserted = false;
					}
					else if ((Definition.AudiologyInstrumentConfig.Style == Style.BTE_OPUS) ||
						(Definition.AudiologyInstrumentConfig.Style == Style.BTE_OPUS_PP)||
						(Definition.AudiologyInstrumentConfig.Style == Style.BTE_Spirit))
					{
						rechargeableBattInserted = false;
					}
					if (m_engineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.RAM_BatteryMonitoring, ParamIdentifier.BatteryVoltage, 0))
					{
						GetParamValue(MemoryTypeID.RAM_BatteryMonitoring, ParamIdentifier.BatteryVoltage, 0);
					}
				}

				return rechargeableBattInserted;
			}
		}

		public override bool HighVoltageDetect(out double BatteryVoltage) 
		{
			bool highVoltageDetected = false;
			// The voltage stays NaN unless the battery-monitoring parameter exists. The detection
			// result follows the same style rules as RechargeableBatteryInserted.
			BatteryVoltage = double.NaN;
			if (m_engineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.RAM_Feature, ParamIdentifier.RechargeableBatteryInserted, 0))
			{
				highVoltageDetected = GetParamValue(MemoryTypeID.RAM_Feature, ParamIdentifier.RechargeableBatteryInserted, 0) == (int)YesNoUnknown.Yes;
				if ((Definition.AudiologyInstrumentConfig.Style == Style.FullShell) &&
					(!Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.ChargeableInputs)) &&
					(!Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.ChargeableInputsMasterSlave)) &&
					(!Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.ChargeableInputs_Trinity)))
				{
					highVoltageDetected = false;
				}
				else if ((Definition.AudiologyInstrumentConfig.Style == Style.BTE_OPUS) ||
					(Definition.AudiologyInstrumentConfig.Style == Style.BTE_OPUS_PP)||
                    (Definition.AudiologyInstrumentConfig.Style == Style.BTE_Spirit))
				{
					highVoltageDetected = false;
				}
				if (m_engineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.RAM_BatteryMonitoring, ParamIdentifier.BatteryVoltage, 0))
				{
					BatteryVoltage = GetParamValue(MemoryTypeID.RAM_BatteryMonitoring, ParamIdentifier.BatteryVoltage, 0);
				}
			}

			return highVoltageDetected;
		}

		/// <summary>
		/// Returns true if rechargeable battery has been used once after chargeable battery is inserted.
		/// Please note even if rechargeable battery is not inserted but used once, it returns true. To determine if 
		/// it is rechargeable or not, use RechargeableBattInserted
		/// </summary>
		/// <value>True if Instrument powered by rechargeable battery; False otherwise.</value>
		public override bool RechargeableBatteryHasBeenUsed
		{
			get
			{
				bool rechargeableBattUsed = false;
				if (m_engineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.RAM_Feature, ParamIdentifier.BatteryHasBeenUsed, 0))
				{
					rechargeableBattUsed = GetParamValue(MemoryTypeID.RAM_Feature, ParamIdentifier.BatteryHasBeenUsed, 0) == (int)YesNoUnknown.Yes;
				}
				return rechargeableBattUsed;
			}
			set
			{
				if (m_engineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.RAM_Feature, ParamIdentifier.BatteryHasBeenUsed, 0))
				{
					double paramValue = value ? (int)YesNoUnknown.Yes : (int)YesNoUnknown.No;
					SetParamValue(MemoryTypeID.RAM_Feature, ParamIdentifier.BatteryHasBeenUsed, paramValue);
				}
			}
		}

		#endregion

		protected override string GetFFUPostProcessingFilename()
		{
			// Tatra1 platforms use their own post-processor file; every other platform uses the
			// Tatra2 one.
			if (EngineeringInstrument.FirmwareData.FirmwareConfig.PlatformID == (int)Platform.Tatra1)
			{
				return System.IO.Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), "FFU-Tatra1\\Current\\Tatra1FFUPostProcessor.xml");
			}
			return System.IO.Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), "FFU-Tatra2\\Current\\Tatra2FFUPostProcessor.xml");
		}

		protected virtual SerializationHelper GetSerializationHelper()
		{
            return new SerializationHelper(MemoryTypeID.EEPROM_WirelessInformation, ParamIdentifier.UnitWirelessConfigurationActiveWirelessConfigurationSet, MemoryTypeID.EEPROM_WirelessInformation1, MemoryTypeID.EEPROM_WirelessInformation2);
		}

		#region IUndoItem members

		/// <summary>
		/// Serializes the instrument properties required for undo-redo operations in a binary format (fast serialization).
		/// </summary>
		/// <returns></returns>
		public override byte[] SerializeForUndo()
		{
			//If associated with firmware online, just serialize it even though slower, and without saving out  MDS.
			if (m_engineeringInstrument.FirmwareData is FirmwareData)
			{
				return SerializeGPB(SerializationType.Undo);
			}
			
			return (byte[])base.SerializeForUndo();
		}

		/// <summary>
		/// Since Tatra doesn't need to reserialize, checks for xml string and calls base if necessary
		/// </summary>
		/// <param name="serializedData"></param>
		/// <returns></returns>
		public override byte[] ReserializeForUndo(byte[] serializedData)
		{
			// The first byte tells the two formats apart: '<' means XML, anything else the binary
			// form. The array must hold at least one byte.
			if (Encoding.ASCII.GetString(serializedData, 0, 1) != "<")
			{
				return Reserialize(serializedData, SerializationType.Undo);
			}

			return base.ReserializeForUndo(serializedData);
		}

		/// <summary>
		/// Does the part of reserializing that is shared across all whether undo, sync or clone
		/// </summary>
		/// <param name="serializedData"></param>
		/// <returns></returns>
		private byte[] Reserialize(byte[] serializedData, SerializationType serializationType)
		{
			FastTatraInstrumentDeserializer fastTatraInstrumentDeserializer = new FastTatraInstrumentDeserializer(this,
				GetSerializationHelper(), serializedData, serializationType);

			fastTatraInstrumentDeserializer.ReplaceMemorysOrModelIfValid();

			return fastTatraInstrumentDeserializer.Reserialize();
		}

		#endregion

		#region BinaryBlobInstrument member overridden

		/// <summary>
		/// Uses the base clone for firmware definitions; otherwise clones through the binary (GPB) serialization.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// Firmware definitions use the base clone. Otherwise the clone is rebuilt from a
			// binary serialization that includes all memory blocks.
			if(EngineeringInstrument.FirmwareData is FirmwareDefinition)
				return base.Clone();
			else
				return AudiologyInstrumentBuilder.Deserialize(SerializeGPB(SerializationType.WithAllMemoryBlocks));
		}

		/// <summary>
		/// Serializes the Instrument as GPB for use in Undo or Clone operations.
		/// </summary>
		/// <param name="serializationType"></param>
		/// <returns></returns>
		private byte[] SerializeGPB(SerializationType serializationType)
		{
			FastTatraInstrumentSerializer fastTatraInstrumentSerializer = new FastTatraInstrumentSerializer(this,
				serializationType);

			PopulateSerializer(fastTatraInstrumentSerializer, serializationType);

			return fastTatraInstrumentSerializer.SerializePopulatedData();
		}

		#endregion

		#region IHIMInstrument members

		#region Serialization

		/// <summary>
		/// Serialize the Tatra instrument in an Xml format.
		/// </summary>
		/// <returns>Xml formatted serialized Tatra instrument.</returns>
		protected override string Serialize(bool serializingFromUndo)
		{
			return serializingFromUndo ? Serialize(SerializationType.Undo) : Serialize(SerializationType.WithAllMemoryBlocks);
		}

		public override string Serialize(SerializationType serializationType)
		{
			XmlTatraInstrumentSerializer xmlTatraInstrumentSerializer = new XmlTatraInstrumentSerializer(this,
					GetSerializationHelper());

			// Coupler-distance sync writes only the six memory sections. Coupler sync and all
			// other types use the full population.
			if (serializationType == SerializationType.SyncCouplerDistance)
			{
				PopulateSerializerForCloudAsynchronous(xmlTatraInstrumentSerializer);
			}
			else if(serializationType == SerializationType.SyncCoupler)
			{
				PopulateSerializerForCloudSynchronous(xmlTatraInstrumentSerializer);
			}
			else
			{
				PopulateSerializer(xmlTatraInstrumentSerializer, serializationType);
			}

			string returnXmlString = xmlTatraInstrumentSerializer.Xml;

			// Only undo output has the excluded parameters removed.
			if (serializationType == SerializationType.Undo)
			{
				return RemoveParametersToBeExcludedDuringAnUndo(returnXmlString);
			}

			return returnXmlString;
		}

		public override object SerializeAsObject()
		{
			ObjectTatraInstrumentSerializer serializer = new ObjectTatraInstrumentSerializer(this, GetSerializationHelper());
			PopulateSerializer(serializer, SerializationType.Undo);
			return serializer.SerializationObject;
		}

        public override void DeserializeObject(object serializedObject)
        {
            TatraSerializationObject cachedSerializationObject = serializedObject as TatraSerializationObject;
            ObjectTatraInstrumentDeserializer deserializer = new ObjectTatraInstrumentDeserializer(this, GetSerializationHelper(), cachedSerializationObject);
            using (BeginAdjustmentChangeTransaction())
            {
                OnDeserializeInto(deserializer, true);
            }
        }

        private void PopulateSerializerForCloudAsynchronous(ITatraInstrumentSerializer serializer)
		{
			serializer.SerializeMemory1();
			serializer.SerializeMemory2();
			serializer.SerializeMemory3();
			serializer.SerializeMemory4();
			serializer.SerializeMemory5();
			serializer.SerializeMemory6();
		}

		private void PopulateSerializerForCloudSynchronous(ITatraInstrumentSerializer serializer)
		{
			PopulateSerializer(serializer, SerializationType.SyncCoupler);
		}

        protected override string Reserialize(string serializedData)
        {
            XmlDocument document = new XmlDocument();
           document.InnerXml = serializedData;
            XmlNode elementSerializationData = document.SelectSingleNode("InstrumentSerialization").SelectSingleNode("SerializationData");

            ReserializeMemoryIfNecessary(document, elementSerializationData, "SectionMemory1", SerializationMemoryBlock.Memory1, MemoryTypeID.RAM_Memory1);
            ReserializeMemoryIfNecessary(document, elementSerializationData, "SectionMemory2", SerializationMemoryBlock.Memory2, MemoryTypeID.RAM_Memory2);
            ReserializeMemoryIfNecessary(document, elementSerializationData, "SectionMemory3", SerializationMemoryBlock.Memory3, MemoryTypeID.RAM_Memory3);
            ReserializeMemoryIfNecessary(document, elementSerializationData, "SectionMemory4", SerializationMemoryBlock.Memory4, MemoryTypeID.RAM_Memory4);

            XmlNode elementModel = elementSerializationData.SelectSingleNode("SectionModel");

            // The model section is rewritten only when it still holds the NotReadyToSerialize
            // marker and the model block is valid.
            if (elementModel != null && elementModel.InnerXml.Contains("NotReadyToSerialize") && IsMemoryBlockValidToSerialize(SerializationMemoryBlock.Model))
            {
                elementModel.InnerXml = base.Model.Serialize(true);
            }

            return document.InnerXml;
        }

        private void ReserializeMemoryIfNecessary(XmlDocument doc, XmlNode elementSerializationData, string nodeName, SerializationMemoryBlock memoryBlock, MemoryTypeID memoryTypeID)
        {
            EngineeringInstrument instrument = this.EngineeringInstrument;

            // A memory section is added only when the XML lacks it and the block may be
            // serialized. Sections already present are left untouched.
            if (elementSerializationData.SelectSingleNode(nodeName) == null && IsMemoryBlockValidToSerialize(memoryBlock))
            {
                XmlElement newNode = doc.CreateElement(nodeName);

                elementSerializationData.AppendChild(newNode);

                newNode.InnerXml = instrument.SerializeParametersByMemoryType(memoryTypeID);
            }
        }

		private string RemoveParametersToBeExcludedDuringADeserializationExclusionTransaction(string serializedData,
                                                                                              IAudiologyInstrument sourceInstrument, IList<ParamIdentifier> paramsToExclude)
        {
			foreach(ParamIdentifier paramToRemove in paramsToExclude)
			{
				serializedData = RemoveParameterString(GetXMLTagForRegexRemoval(paramToRemove), serializedData);
			}

			return serializedData;
		}

		private string RemoveParametersToBeExcludedDuringAnUndo(string serializedData)
		{		
			// The active wireless set and the active memory are removed from undo XML, so undo and
			// redo never switch them.
			serializedData = RemoveParameterString(GetXMLTagForRegexRemoval(ParamIdentifier.ActiveWirelessConfigurationSet), serializedData);
			serializedData = RemoveParameterString(GetXMLTagForRegexRemoval(ParamIdentifier.ActiveFitMemory), serializedData);
			return serializedData;
		}

		private string GetXMLTagForRegexRemoval(ParamIdentifier paramToRemove)
		{
            // This builds the tag prefix, for example <Parameter ID="ActiveFitMemory". Format uses
            // the invariant culture so the enum name is the same everywhere.
            return string.Format(CultureInfo.InvariantCulture, String.Concat("<Parameter ID=\"{0}\""), paramToRemove);
		}

        private static string RemoveParameterString(string searchParam, string serializedData)
        {
			// The lazy match stops at the first "/>" after the tag. Singleline lets "." cross
			// newlines, so a parameter element spread over several lines is removed whole. The
			// closing quote in the ID prefix keeps IDs that only share a beginning from matching.
			const string RegexExpressionForXmlTag = ".*?/>";  //quantifier of .*? in this regex string is used to indicate a lazy match
																										//or in other words finding the next instance of the
																										// closing symbol '/>' can be greedy and search all the way
																										//to the end of the file.
																										
																										
            string regexStringToUse = searchParam + RegexExpressionForXmlTag;	//i.e. tag that looks like: <Parameter ID="ActiveFitMemory"(any stuff, including newlines .*) />
			
			return Regex.Replace(serializedData, regexStringToUse, string.Empty, RegexOptions.Singleline);
        }

        /// <summary>
        /// Links and deserializes the memories in the provided Xml deserializer.
        /// </summary>
        /// <param name="serializedData">The Xml serialized data to be deserialized.</param>
		/// <param name="skipAidIsKingData">Should be true if MDA should not be reset based on serializedData.</param>
		protected override void DeserializeCalReceiverLinearityData(string serializedData, bool skipAidIsKingData)
        {
            //Tatra doesn't have these memory blocks included, yet.
        }

        protected override void DeserializeCalReceiverLinearityData(IContainerForFastSerialization serializedData, bool skipAidIsKingData)
        {
            //Tatra doesn't have these memory blocks included, yet.
        }
		/// <summary>
		/// Deserializes all block except the fitting MDA and the identity MDA.
		/// Applies the Environments, not the Programs.
		/// </summary>
		/// <param name="serializedData"></param>
		public override void DeserializeDataWithNoMDAsInto(IContainerForFastSerialization serializedData)
		{
			DeserializeDataWithNoMDAsInto (serializedData, false);
		}

        protected override void DeserializeDataWithNoMDAsInto(IContainerForFastSerialization serializedData, bool skipAidIsKingData)
        {
            FastTatraInstrumentDeserializer fastTatraInstrumentDeserializer = new FastTatraInstrumentDeserializer(this,
				                                       GetSerializationHelper(), serializedData, SerializationType.WithAllMemoryBlocks);

            DeserializeDataWithNoMDAsInto(fastTatraInstrumentDeserializer, skipAidIsKingData);
        }

        protected override void DeserializeDataWithNoMDAsInto(string serializedData, bool skipAidIsKingData)
        {
            //make sure we are a compatible firmware
            IFirmwareConfiguration currentConfig = new HiaFirmwareConfiguration(m_engineeringInstrument.FirmwareData.FirmwareConfig);
            IFirmwareConfiguration sourceConfig = m_instrumentBuilder.DeserializeFirmwareConfig(serializedData);
			if (!currentConfig.Equals(sourceConfig) && currentConfig.IsCompatibleWith(sourceConfig))
			{
				CompatibleFirmwareTatraInstrumentDeserializer instrumentDeserializer = new CompatibleFirmwareTatraInstrumentDeserializer(this, serializedData);
				DeserializeDataWithNoMDAsInto(instrumentDeserializer, skipAidIsKingData);
			}
			else
			{
				XmlTatraInstrumentDeserializer xmlTatraInstrumentDeserializer = new XmlTatraInstrumentDeserializer(
					this, GetSerializationHelper(), serializedData);

				DeserializeDataWithNoMDAsInto(xmlTatraInstrumentDeserializer, skipAidIsKingData);
			}
        }

        private void DeserializeDataWithNoMDAsInto(ITatraInstrumentDeserializer deserializer, bool skipAidIsKingData)
		{
			// When skipAidIsKingData is set, the firmware version, self diagnostics and paired
			// device types from the data are skipped, so the aid keeps its own. The identity MDA
			// is handled the same way by the caller.
			if (!skipAidIsKingData)
			{
				deserializer.DeserializeFirmwareVersion();
			}
			deserializer.DeserializeMicAndRecvrCalibExtensionData();
			deserializer.DeserializeFirmwareFeatureVersions();
			deserializer.DeserializeSurfWirelessConfiguration();
			// Bluetooth memory blocks are read only for aids that support pairing in maintenance.
			if (Definition.SupportsAudiologyFeature(AudiologyFeature.PairingInMaintenance))
			{
				deserializer.DeserializeBluetoothMemoryBlocks();
			}
			deserializer.DeserializeReceiverLinearity();
			deserializer.DeserializeGlobalParameters_Digital();
			deserializer.DeserializeMemory1();
			deserializer.DeserializeMemory2();
			deserializer.DeserializeMemory3();
			deserializer.DeserializeMemory4();
			deserializer.DeserializeMemory5();
			deserializer.DeserializeMemory6();
			deserializer.DeserializeSelfLearningStates();
			deserializer.DeserializeEngineeringIdentity();
			deserializer.DeserializeDataLog();

			if (!skipAidIsKingData)
			{
				deserializer.DeserializeSelfDiagnostics();
			}

			deserializer.DeserializeModel();
			deserializer.DeserializeReminderDate();
			deserializer.DeserializeAutoAcclimatizationLog();
			deserializer.DeserializeOCLMaxThreshold();
			deserializer.DeserializeIndicatorBlocks();
			deserializer.DeserializeBluetoothAccessoryMemoryBlocks();
			if(!skipAidIsKingData)
			{
				deserializer.DeserializePairedDeviceTypes();
			}
			deserializer.DeserializeIMUBlocks();
			deserializer.DeserializeFallEmergencyBlocks();
			deserializer.DeserializeNFMIPairedDeviceBlocks();
			deserializer.DeserializeAutoSleepWakeBlocks();
			deserializer.DeserializeStreamSettingsPerInputTypeBlocks();
			deserializer.DeserializeODATScenarioBlocks();
			deserializer.DeserializeCustomTinnitusDataBlocks();
			deserializer.DeserializeContextualUIBlocks();
		}

		/// <summary>
        /// Deserializes the provided Xml into the current instance.
        /// </summary>
        /// <param name="serializedData">The Xml serialized Tatra instrument.</param>
        protected override void OnDeserializeInto(byte[] serializedData, bool skipAidIsKingData)
        {
            ITatraInstrumentDeserializer instrumentDeserializer;
			// This uses the same first-byte test as ReserializeForUndo. Binary data is always read
			// as undo data.
			if (Encoding.ASCII.GetString(serializedData, 0, 1) != "<")
			{
				instrumentDeserializer = new FastTatraInstrumentDeserializer(
					this,
					GetSerializationHelper(),
					serializedData,
					SerializationType.Undo);
			}
			else
			{
				string serializedDataString = Encoding.ASCII.GetString(serializedData);

				// Inside an exclusion transaction, the listed parameter tags are removed from the
				// XML before it is read, so the target keeps its own values. With no explicit
				// list, the copy-fitting aspect of the source supplies one after taking its
				// snapshot.
				if(m_countCurrentlyInExcludeParametersFromDeserializationTransaction > 0)
				{
					var excludedParams = m_paramsToExcludeFromDeserializationDuringTransaction;

					if(excludedParams == null)
					{
						CopyFittingMementoAspect copyFittingAspect = GetCopyFittingAspect(m_sourceInstrumentForDeserializationParameterExclusion);
						copyFittingAspect.TakePreCopySnapshot(m_sourceInstrumentForDeserializationParameterExclusion);
						excludedParams = copyFittingAspect.GetExcludedParameters();
					}

					serializedDataString = RemoveParametersToBeExcludedDuringADeserializationExclusionTransaction(serializedDataString,
						m_sourceInstrumentForDeserializationParameterExclusion, excludedParams);

				}
				//make sure we are a compatible firmware
                var currentConfig = new HiaFirmwareConfiguration(m_engineeringInstrument.FirmwareData.FirmwareConfig);
                var sourceConfig = m_instrumentBuilder.DeserializeFirmwareConfig(serializedDataString);
				// A different but compatible firmware configuration goes through the compatibility
				// deserializer. An identical or incompatible configuration uses the plain XML
				// deserializer.
				if (!currentConfig.Equals(m_instrumentBuilder.DeserializeFirmwareConfig(serializedDataString)) && currentConfig.IsCompatibleWith(sourceConfig))
				{
					instrumentDeserializer =  new CompatibleFirmwareTatraInstrumentDeserializer(
					this,
					serializedDataString);
				}
				else
				{
					instrumentDeserializer = new XmlTatraInstrumentDeserializer(
						this,
						GetSerializationHelper(),
						serializedDataString);
				}
			}
            OnDeserializeInto(instrumentDeserializer, skipAidIsKingData);
        }

        private void OnDeserializeInto(ITatraInstrumentDeserializer deserializer, bool skipAidIsKingData)
        {
            // The fitting MDA is always read first, and the identity MDA only when aid data is not
            // kept. The remaining blocks follow.
            deserializer.DeserializeFittingMDA();
			if (!skipAidIsKingData)
			{
				var identityMda = deserializer.DeserializeIdentityMDA();
                SetIdentityMDA((IAudiologyIdentityMda)identityMda);
			}

            DeserializeDataWithNoMDAsInto(deserializer, skipAidIsKingData);
			// Environments are applied before linked memories are read, and the adaptive
			// translator is marked pending afterwards. Programs are not applied.
			HIAInstrumentBuilder.ReflectInstrumentAndMemoryAdjustments(this, true, false);
			deserializer.DeserializeLinkedMemories();
			this.EngineeringInstrument.ParamValues.AdaptiveParameterTranslator.MarkAsAdaptationPending();

			// This code was added to force the IAF notify frequency to update.  It otherwise mainly gets updated in RefreshFrequencySlideset, but this shows up
			// after loading a session before the first invocation of that.  Seemed a simple fix.
			// If issues with slideset constraints due to this, consider possibly simply firing the AdjustmentPositionChanged event occasionally, e.g. not always
			// but just when the value changes.
			foreach(var memories in this.Memories)
			{
				((HIAModelAdapter)this.Model.ModelAdapter).ManuallyFireModelChangedEvent(memories.MemoryIndex);
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Gets or sets the name of this <see cref="T:Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument"/>.
		/// </summary>
		/// <value>The name of this <see cref="T:Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument"/>.
		/// <para>A <b>null</b> reference is treated the same as a string containing all '<c>NUL</c>' (0). When setting, strings of length greater than 20 are truncated, with no exceptions thrown.</para></value>
		public override string PatientName
		{
			get
			{
				return base.PatientName;
			}
			set
			{
				if(Definition.SupportsAudiologyFeature(AudiologyFeature.PairingInMaintenance))
				{
					const Char Spc = ' ';
					const int maxSizeOfBluetoothName = 19;
					const int numberOfBluetoothNameMemoryParams = 20;
					const String uniquifierSpaceReplacement = " Hearing Aid";
					const String shortenedUniquifierSpaceReplacement = " H/A";
					int bytesUsed = 0;
					int charsUsed = 0;
					Boolean completed;

					// A null or blank value becomes an empty first word. Only the text before the
					// first space is kept.
					var onlyFirstWord = (value ?? String.Empty).Trim().Split(Spc).First();
					var utf8Encoder = Encoding.UTF8.GetEncoder();
					var onlyFirstWordChars = onlyFirstWord.ToCharArray();
					var nameBuffer = new byte[maxSizeOfBluetoothName];

					// The first word is encoded as UTF-8 into at most 19 bytes. Because flush is
					// true and the buffer is small, the encoder stops at a whole character, so a
					// multi-byte character is never split.
					utf8Encoder.Convert(onlyFirstWordChars, 0, onlyFirstWordChars.Length, nameBuffer, 0, nameBuffer.Length, true, out bytesUsed, out charsUsed, out completed);

					// The suffix is " Hearing Aid", or " Hearing Aids" when a valid pair address
					// exists. For example, "Alexander Smith" keeps only "Alexander" (9 chars). 9 +
					// 12 = 21 exceeds 19, so the shorter " H/A" or " H/As" is used below.
					String spaceReplacement = String.Format(CultureInfo.CurrentCulture, uniquifierSpaceReplacement + "{0}", base.IsPairAddressValid() ? "s" : String.Empty);

					// This compares characters, not bytes, so a first word with multi-byte
					// characters can still overflow. The byte check further down handles that
					// case.
					if (charsUsed + spaceReplacement.Length > maxSizeOfBluetoothName)
					{
						spaceReplacement = String.Format(CultureInfo.CurrentCulture, shortenedUniquifierSpaceReplacement + "{0}", base.IsPairAddressValid() ? "s" : String.Empty);
					}

					var nameAndSpaceReplacementBuffer = new byte[maxSizeOfBluetoothName];
					var spaceReplacementBuffer = new byte[maxSizeOfBluetoothName];
					int bytesUsedFromSpaceReplacement = 0;
					int charsUsedFromSpaceReplacement;
					var spaceReplacementChars = spaceReplacement.ToCharArray();
					utf8Encoder.Convert(spaceReplacementChars, 0, spaceReplacementChars.Length,  spaceReplacementBuffer, 0, spaceReplacementBuffer.Length, true,  out bytesUsedFromSpaceReplacement, out charsUsedFromSpaceReplacement, out completed);

					// When the name and suffix together still exceed 19 bytes, the name is
					// re-encoded into only the room left. For example, a 17-byte word with " H/A"
					// (4 bytes) gives 21. The name is then cut to 15 bytes, so the total is
					// exactly 19.
					if (bytesUsed + bytesUsedFromSpaceReplacement > maxSizeOfBluetoothName)
					{
						nameBuffer = new byte[maxSizeOfBluetoothName - bytesUsedFromSpaceReplacement];
						bytesUsed = 0;
						utf8Encoder.Convert(onlyFirstWordChars, 0, onlyFirstWordChars.Length, nameBuffer, 0, nameBuffer.Length, true, out bytesUsed, out charsUsed, out completed);
					}

					Buffer.BlockCopy(nameBuffer, 0, nameAndSpaceReplacementBuffer, 0, bytesUsed);
					// When the name encoded to nothing, the copy starts one byte into the suffix
					// so the stored name does not begin with a space.
					Buffer.BlockCopy(spaceReplacementBuffer, bytesUsed == 0 ? 1 : 0, nameAndSpaceReplacementBuffer, bytesUsed, bytesUsedFromSpaceReplacement);

					// Twenty parameters are written but the buffer holds only 19 bytes. The last
					// slot, and any slot past the name, is therefore always 0, which terminates
					// the stored name.
					for (int i = 0; i < numberOfBluetoothNameMemoryParams; i++)
					{
						byte b = i < nameAndSpaceReplacementBuffer.Length ? nameAndSpaceReplacementBuffer[i] : (Byte)0;
						SetParamValue(MemoryTypeID.EEPROM_WirelessInformation1, ParamIdentifier.BTAccessoryName, i, b, false);
					}

					FireParameterDataChanged();
				}
				// The base name is always set, whether or not the wireless name was written above.
				base.PatientName = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="T:Zenrovio.Hia.Audiology.Instrument.Side"/> for this AudiologyInstrument.
		/// </summary>
		public override Side Side
		{
			get
			{
				return base.Side;
			}
			set
			{
				// Only left and right are accepted. The wireless address type stores left as 0 and
				// anything else (right) as 1.
				if (value != Side.Left && value != Side.Right)
				{
					throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Invalid Side value: {0}", value), "value");
				}

				if (Definition.SupportsAudiologyFeature(AudiologyFeature.PairingInMaintenance))
				{
					SetParamValue(MemoryTypeID.EEPROM_WirelessInformation1, ParamIdentifier.BTAccessoryAddressType, 0, value == Side.Left ? 0 : 1, false);
					FireParameterDataChanged();
				}
				base.Side = value;
			}
		}

		
		/// <summary>
		/// Gets or sets the pair address for the instrument.
		/// </summary>
		public override string PairAddress
		{
			get
			{
				if (Definition.SupportsAudiologyFeature(AudiologyFeature.PairingInMaintenance))
				{
					// The paired name spans 20 one-byte parameters. Trailing NUL bytes are
					// trimmed, so an all-zero block reads as an empty string.
					var pairAddress = new byte[20];
					for (int i = 0; i < 20; i++)
					{
						double paramValue = GetParamValue(MemoryTypeID.EEPROM_WirelessInformation1, ParamIdentifier.BTAccessoryPairedDeviceName, i);
						pairAddress[i] = Convert.ToByte(paramValue);
					}
					return Encoding.UTF8.GetString(pairAddress).TrimEnd(new[] {(Char)0});
				}

				return base.PairAddress;
			}
			set
			{
				if (Definition.SupportsAudiologyFeature(AudiologyFeature.PairingInMaintenance))
				{
					// Bytes beyond 20 are dropped and unused slots are zeroed. The change event
					// fires once per byte written, and the NFMI pairing id is then recomputed from
					// the new value.
					var pairAddress = Encoding.UTF8.GetBytes(value);
					for (int i = 0; i < 20; i++)
					{
						byte b = i < pairAddress.Length ? pairAddress[i] : (Byte)0;
						SetParamValue(MemoryTypeID.EEPROM_WirelessInformation1, ParamIdentifier.BTAccessoryPairedDeviceName, i, b, false);
						FireParameterDataChanged();
					}
					OnPairAddressChanged(value);

					return;
				}

				base.PairAddress = value;
			}
		}

		private void OnPairAddressChanged(string newPairAddressValue)
		{
			SetPairedNfmiInstrumentAddress(newPairAddressValue);
		}

		private void SetPairedNfmiInstrumentAddress(string value)
		{
			if (GetParamDefinition(MemoryTypeID.EEPROM_PairedDeviceBlock, ParamIdentifier.PairedDeviceType, 0) != null)
			{

				//CR 107994: This will bomb for non-numeric characters, so we need to make sure they are not set. 
				// Also, the digits "0" should not be used in any capacity.  This should be reverted if they ever decide to live with non-numeric numbers
				int id = string.IsNullOrEmpty(value) || !value.All(char.IsDigit) || value == "0" ? 1 : NfmiIdEncoder.GenerateId(value);
				PairedNFMIInstrumentAddress = id.ToString(CultureInfo.InvariantCulture);
				FireParameterDataChanged();
			}

			if (this.Has(AudiologyFeature.BidirectionalSpeechContact))
			{
				// Speech-contact pairing is on only for a Bi device with a non-empty pair address,
				// which is read back from the parameters just written.
				bool pairAddressPresent = this.CrosBiCrosDeviceType == CrosBiCrosDeviceType.BiCros && !string.IsNullOrEmpty(this.PairAddress);
				SetParamValue(MemoryTypeID.RAM_Feature, ParamIdentifier.BiSpeechInteractionSWPairing, (pairAddressPresent ? 1 : 0));
			}
		}

		public override string PairedNFMIInstrumentAddress
		{
			get
			{
				// "1" is returned whenever the paired-device block has no PairedDeviceType
				// parameter. Otherwise the stored number is returned as invariant-culture text.
				const string defaultPaired = "1"; 
				//CR 107994: A default should always be provided for the paired address.  "1" is the typical "on" state, but could be problematic.
				if (GetParamDefinition(MemoryTypeID.EEPROM_PairedDeviceBlock, ParamIdentifier.PairedDeviceType, 0) != null)
				{
					return ((int)GetParamValue(MemoryTypeID.EEPROM_PairedDeviceBlock, ParamIdentifier.PairedDeviceType, 0)).ToString(CultureInfo.InvariantCulture);
				}
				return defaultPaired;
			}
			set
			{
				if (GetParamDefinition(MemoryTypeID.EEPROM_PairedDeviceBlock, ParamIdentifier.PairedDeviceType, 0) != null)
				{
					int intValue;
					// Text that does not parse as an integer is stored as 1.
					if (!Int32.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out intValue))
					{
						intValue = 1;
					}

					// CR 109919:  Hide Livio Lite's NFMI paired device type from DSPM
					if (Definition.AudiologyInstrumentConfig.ProductFamily.IsLivioLiteProductFamily())
					{
						intValue = 0;
					}
					SetParamValue(MemoryTypeID.EEPROM_PairedDeviceBlock, ParamIdentifier.PairedDeviceType, intValue);
					FireParameterDataChanged();
				}
			}
		}

		/// <summary>
		/// Gets the bulk delay of the instrument in miliseconds.
		/// </summary>
		/// <value>The bulk delay in miliseconds.</value>
		public override double BulkDelay
		{
			get
			{
				return GetParamValue(MemoryTypeID.RAM_BoseInterface, ParamIdentifier.RemoteExtPickupReceiveDelay, 0);
			}
		}

		public override string NFMIInstrumentAddress
		{
			get
			{
				if (GetParamDefinition(MemoryTypeID.EEPROM_PairedDeviceBlock, ParamIdentifier.NFMIDeviceId, 0) != null)
				{
					return ((int)GetParamValue(MemoryTypeID.EEPROM_PairedDeviceBlock, ParamIdentifier.NFMIDeviceId, 0)).ToString(CultureInfo.InvariantCulture);
				}
				return base.NFMIInstrumentAddress;
			}
		}

		public override string InstrumentAddress
		{
			get
			{
				string address = string.Empty;
				if (Definition.SupportsAudiologyFeature(AudiologyFeature.PairingInMaintenance))
				{
					var identityAddress = new byte[20];
					for (int i = 0; i < 20; i++)
					{
                        double paramValue = GetParamValue(MemoryTypeID.EEPROM_WirelessInformation1, ParamIdentifier.BTAccessoryDeviceName, i);
						identityAddress[i] = Convert.ToByte(paramValue);
					}
					address = Encoding.UTF8.GetString(identityAddress).TrimEnd(new[] { (Char)0 });
				}
				else if (Definition.SupportsAudiologyFeature(AudiologyFeature.DSPMSerialNumberInMaintenance)) 
				{
					address = ((IAudiologyIdentityMdaV1)IdentityMDA).SerialNumber;
				}
				else
				{
					address = base.InstrumentAddress;
				}
				return address;
			}
		}
		#region Parameter Getters/Setters

		/// <summary>
		/// This method sets a float to a spot on the hearing aid auditory pathway.
		/// </summary>
		/// <param name="memoryTypeID">The memory in which to set the parameter.</param>
		/// <param name="paramID">The param ID.</param>
		/// <param name="value">The value to set.</param>
		/// <returns>The value set by the firmware.</returns>
		public override double SetParamValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, double value)
		{
			// Subjective-space IDs are translated first. Availability and the block mapping are
			// then checked against the translated ID. An unavailable parameter is not written, and
			// 0 is returned.
			ParamIdentifier mappedParamID = 
                (memoryTypeID == MemoryTypeID.RAM_SubjectiveSpace)
                ? (SubjectiveSpaceParameterTranslation(paramID)) 
                : paramID;

			if (ParamAvailable(memoryTypeID, mappedParamID))
			{
				return base.SetParamValue(GetMemoryType(memoryTypeID, mappedParamID), GetParamID(mappedParamID), value);
			}
			return 0;
		}

		public override double SetParamValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex, double value, bool clipIfValueOutOfBounds = false)
		{
			ParamIdentifier mappedParamID = 
                (memoryTypeID == MemoryTypeID.RAM_SubjectiveSpace)
                ? (SubjectiveSpaceParameterTranslation(paramID)) 
                : paramID;

			if (ParamAvailable(memoryTypeID, mappedParamID))
			{
				// The caller's clip flag is not passed on; this overload always passes false to
				// the base.
				return base.SetParamValue(GetMemoryType(memoryTypeID, mappedParamID), GetParamID(mappedParamID), channelIndex, value, false);
			}
			return 0;
		}

		public override double SetParamValue(MemoryTypeID memoryTypeID, ParamIdentifierAcoustic acousticParamID, int channelIndex, double value)
		{
			if (ParamAvailable(memoryTypeID, acousticParamID))
			{
				return base.SetParamValue(GetMemoryType(memoryTypeID, acousticParamID), GetParamID(acousticParamID), channelIndex, value);
			}
			return 0;
		}

		public override double SetParamValue(MemoryTypeID memoryTypeID, ParamIdentifierAcoustic acousticParamID, int channelIndex, double value, bool clipIfValueOutOfBounds)
		{
			if (ParamAvailable(memoryTypeID, acousticParamID))
			{
				return base.SetParamValue(GetMemoryType(memoryTypeID, acousticParamID), GetParamID(acousticParamID), channelIndex, value, clipIfValueOutOfBounds);
			}
			return 0;
		}

		/// <summary>
		/// This method provides a float corresponding with a spot on the hearing aid auditory pathway.
		/// </summary>
		/// <param name="memoryTypeID">The memory in which to set the parameter.</param>
		/// <param name="paramID">The param ID.</param>
		/// <returns>The parameter's current value.</returns>
		public override double GetParamValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID)
		{
			ParamIdentifier mappedParamID = 
                (memoryTypeID == MemoryTypeID.RAM_SubjectiveSpace) 
                ? (SubjectiveSpaceParameterTranslation(paramID)) 
                : paramID;

			if (ParamAvailable(memoryTypeID, mappedParamID))
			{
				return base.GetParamValue(GetMemoryType(memoryTypeID, mappedParamID), GetParamID(mappedParamID));
			}
			return 0;
		}

		[Obsolete("Only used with old FirmwareDefinition. Use GetParamDefinition.  This method will go away after Lyon release.", true)]
		public override ParamDefinition GetParameterDefinition(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex)
		{
			ParamIdentifier mappedParamID = (memoryTypeID == MemoryTypeID.RAM_SubjectiveSpace) ? (SubjectiveSpaceParameterTranslation(paramID)) : paramID;

			if (ParamAvailable(memoryTypeID, mappedParamID))
			{
				return base.GetParameterDefinition(GetMemoryType(memoryTypeID, mappedParamID), GetParamID(mappedParamID),
																											channelIndex);
			}
			return null;
		}

		public override Engineering.Firmware.Interfaces.IParamDefinition GetParamDefinition(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex)
		{
			var mappedParamID = (memoryTypeID == MemoryTypeID.RAM_SubjectiveSpace)
					? (SubjectiveSpaceParameterTranslation(paramID)) : paramID;

			if (ParamAvailable(memoryTypeID, mappedParamID))
			{
				return base.GetParamDefinition(GetMemoryType(memoryTypeID, mappedParamID), GetParamID(mappedParamID), channelIndex);
			}
			return null;
		}

		/// <summary>
		/// Gets the value of the parameter from firmware.
		/// </summary>
		/// <param name="memoryTypeID">The memory.</param>
		/// <param name="paramID">The param.</param>
		/// <param name="channelIndex">Index of the channel.</param>
		/// <returns>The value of the firmware parameter.</returns>
		public override double GetFirmwareParamValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex)
		{
			ParamIdentifier mappedParamID = (memoryTypeID == MemoryTypeID.RAM_SubjectiveSpace) ? (SubjectiveSpaceParameterTranslation(paramID)) : paramID;

			if (ParamAvailable(memoryTypeID, mappedParamID))
			{
				return base.GetFirmwareParamValue(GetMemoryType(memoryTypeID, mappedParamID), GetParamID(mappedParamID),
																											channelIndex);
			}
			return 0;
		}

		/// <summary>
		/// Sets the value of the parameter in firmware.
		/// </summary>
		/// <param name="memoryTypeID">The memory.</param>
		/// <param name="paramID">The param.</param>
		/// <param name="channelIndex">Index of the channel.</param>
		/// <param name="value">The value of the firmware parameter to set</param>
		/// <returns>The value of the firmware parameter actually set as reported by the device.</returns>
		public override double SetFirmwareParamValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex, double value)
		{
			ParamIdentifier mappedParamID = (memoryTypeID == MemoryTypeID.RAM_SubjectiveSpace) ? (SubjectiveSpaceParameterTranslation(paramID)) : paramID;

			if (ParamAvailable(memoryTypeID, mappedParamID))
			{
				return base.SetFirmwareParamValue(GetMemoryType(memoryTypeID, mappedParamID), GetParamID(mappedParamID),
																											channelIndex, value);
			}
			return 0;
		}

		/// <summary>
		/// This method provides a float corresponding with the declared spot on the hearing aid auditory pathway.
		/// </summary>
		/// <param name="memoryTypeID">The memory in which to set the parameter.</param>
		/// <param name="paramID">The param ID.</param>
		/// <param name="channelIndex">The index to the pertinent Channel object.</param>
		/// <returns>The parameter's current value.</returns>
		public override double GetParamValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex)
		{
			ParamIdentifier mappedParamID = (memoryTypeID == MemoryTypeID.RAM_SubjectiveSpace) ? (SubjectiveSpaceParameterTranslation(paramID)) : paramID;

			if (ParamAvailable(memoryTypeID, mappedParamID))
			{
				return base.GetParamValue(GetMemoryType(memoryTypeID, mappedParamID), GetParamID(mappedParamID), channelIndex);
			}
			return 0;
		}

		public override double GetParamValue(MemoryTypeID memoryTypeID, ParamIdentifierAcoustic acousticParamID, int channelIndex)
		{
			if (ParamAvailable(memoryTypeID, acousticParamID))
			{
				return base.GetParamValue(GetMemoryType(memoryTypeID, acousticParamID), GetParamID(acousticParamID), channelIndex);
			}
			return 0;
		}

		/// <summary>
		/// This method provides a float corresponding with the declared spot on the hearing aid auditory pathway.
		/// </summary>
		/// <param name="memType">The memory in which to set the parameter.</param>
		/// <param name="paramId">The param ID.</param>
		/// <returns>The parameter's current value.</returns>
		public override double GetDAIModeParamValue(MemoryTypeID memType, ParamIdentifier paramId)
		{
			if (ParamAvailable(memType, paramId))
			{
				return base.GetDAIModeParamValue(GetMemoryType(memType, paramId), GetParamID(paramId));
			}
			return 0;
		}

		/// <summary>
		/// This method sets a float to a spot on the hearing aid auditory pathway.
		/// </summary>
		/// <param name="memoryTypeID">The memory in which to set the parameter.</param>
		/// <param name="paramID">The param ID.</param>
		/// <param name="value">The value to set.</param>
		/// <returns>The value set by the firmware.</returns>
		public override double SetDAIModeParamValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, double value)
		{
			if (ParamAvailable(memoryTypeID, paramID))
			{
				// Only the block is remapped here; the parameter ID is passed through without
				// GetParamID or subjective-space translation.
				return base.SetDAIModeParamValue(GetMemoryType(memoryTypeID), paramID, value);
			}
			return 0;
		}

		/// <summary>
		/// This method provides the minimum float value associated with a particular firmware parameter, at a spot on the hearing aid auditory pathway.
		/// </summary>
		/// <param name="memoryTypeID">The memory for which to get the limit.</param>
		/// <param name="paramID">The param ID.</param>
		/// <param name="channelIndex">The channel (for parameters of multiple instances)</param>
		/// <returns>The Min value.</returns>
		public override double GetMinValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex)
		{
			// Limits use the untranslated parameter ID, even for the subjective-space block.
			if (ParamAvailable(memoryTypeID, paramID))
			{
				return base.GetMinValue(GetMemoryType(memoryTypeID, paramID), GetParamID(paramID), channelIndex);
			}
			return 0;
		}

		/// <summary>
		/// This method provides the maximum float value allowable for a particular firmware parameter, at a spot.
		/// </summary>
		/// <param name="memoryTypeID">The memory for which to get the limit.</param>
		/// <param name="paramID">The param ID.</param>
		/// <param name="channelIndex">The channel (for parameters of multiple instances)</param>
		/// <returns>The Max value.</returns>
		public override double GetMaxValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex)
		{
			if (ParamAvailable(memoryTypeID, paramID))
			{
				return base.GetMaxValue(GetMemoryType(memoryTypeID, paramID), GetParamID(paramID), channelIndex);
			}
			return 0;
		}

		#endregion

		#region HIInstrument Overrides

		[Obsolete("Use <instrument>.Definition.SupportsAudiologyFeature instead.")]
		public override bool DigitalDampingOffered
		{
			get
			{
				bool digitalDampingOffered = false;

				if (base.EngineeringInstrument.Model.ModelData.IsDigitalDamper())
				{
					// A missing setting means damping is offered. Otherwise it must equal "True",
					// ignoring case.
					string DigitalDampingSupport = System.Configuration.ConfigurationManager.AppSettings["SupportsDigitalDamping"];

					if (DigitalDampingSupport == null)
					{
						digitalDampingOffered = true;
					}
					else
					{
						digitalDampingOffered = String.Compare(DigitalDampingSupport, "True", true, CultureInfo.InvariantCulture) == 0;
					}
				}
				return digitalDampingOffered;
			}
		}
		
		/// <summary>
		/// Calls the necessary fixes in the expected order.
		/// </summary>
		/// <returns>True.</returns>
		public override bool FixAid()
		{
			HIAFixes.SwapFitFix(this);
            HIAFixes.HearingAidFeatureFix(this);
			HIAFixes.DaiFix(this);
			return true;
		}

		/// <summary>
		/// Determines if the instrument has been compensated.
		/// </summary>
		/// <returns>The YesNoUnknown enumeration.</returns>
		public override YesNoUnknown IsCompensated()
		{
			if (!Definition.SupportsAudiologyFeature(AudiologyFeature.ReceiverCompensation))
			{
				throw new AudiologyException("Compensation Not Supported.");
			}

			return IsInstrumentCalibrated(CalibrationType.Linearity);
		}

		/// <summary>
		/// Determines if the instrument has been calibrated.
		/// </summary>
		/// <param name="calibrationType">The type of calibration from CalibrationType enum.</param>
		/// <returns>Yes or Unknown, as a YesNoUnknown Enumeration value.</returns>
		public override YesNoUnknown IsInstrumentCalibrated(CalibrationType calibrationType)
		{
			// MAT or SETS in the request always gives Unknown, even when other flags are set.
			if (((calibrationType & CalibrationType.MAT) == CalibrationType.MAT) ||
				 ((calibrationType & CalibrationType.SETS) == CalibrationType.SETS))
			{
				return YesNoUnknown.Unknown;
			}

			// Each requested check runs only while every earlier one returned exactly 1. The first
			// failure decides the result, and checks after it are not read.
			double status = 1;
			//Check Miniconfigurators
			if ((calibrationType & CalibrationType.MiniConfigurator) == CalibrationType.MiniConfigurator)
			{
				status = GetParamValue(MemoryTypeID.EEPROM_MicrophoneMatch, ParamIdentifier.EnDIRMiniConfiguratorCalibration);
			}
			//If everything is okay, then check Extenstions
			if (status == 1)
			{
				if ((calibrationType & CalibrationType.Extensions) == CalibrationType.Extensions)
				{
					status = GetParamValue(MemoryTypeID.EEPROM_MicrophoneMatch, ParamIdentifier.MicAndRecvCalExtensionApplied);
				}
			}
			//If everything is still okay, then check Linearity
			if (status == 1)
			{
				if ((calibrationType & CalibrationType.Linearity) == CalibrationType.Linearity)
				{
					status = GetParamValue(MemoryTypeID.EEPROM_MicrophoneMatch, ParamIdentifier.ProgramGainMeasured);
				}
			}
			//If everything is okay, then check Reciever Compensation...
			if (status == 1)
			{
				if ((calibrationType & CalibrationType.ReceiverCompensation) == CalibrationType.ReceiverCompensation)
				{
					var receiverCompDataValid = false;
					//if any of the memories are valid in the receiver compensation array then we have receiver compensation. so exit the loop
					for (var memoryIndex = 0; memoryIndex < 16 && !receiverCompDataValid; memoryIndex++)
					{
						receiverCompDataValid = GetParamValue(MemoryTypeID.EEPROM_RecvrCompData, ParamIdentifier.RecvrCompDataAvailable, memoryIndex) != 0;
					} //for

					status = receiverCompDataValid ? 1 : 0;
				}
			}
			//if all else, pass then check Target Extensions
			if (status == 1)
			{
				if ((calibrationType & CalibrationType.MdsEreP) == CalibrationType.MdsEreP)
				{
					status = GetParamValue(MemoryTypeID.EEPROM_MicrophoneMatchExtension, ParamIdentifier.MicSdCalExtnTargetExtension);
				}
			}

			if (status != 1)
			{
				return YesNoUnknown.Unknown;
			}

			return YesNoUnknown.Yes;
		}

		public override void GetRawPlayableRangesForInSituByInstrumentConfig(out Curve rawUpperLimit, out Curve rawLowerLimit)
		{
			var model = EngineeringInstrument;

			var AudiometerPlayableFrequencies = Model.FrequencySetProvider.AudiometerPlayableFrequencies;

			SortedList<int, double> standardHearingLevels = null;
			// The OCL-plus widths are used only without PowerLSM, with wideband OCL plus present
			// and enabled at position 1, and when the model data has that component. Otherwise the
			// standard widths are used.
			if (!Has(AudiologyFeature.PowerLSM)
				&& Has(AudiologyFeature.WidebandOCLPlus)
				&& (Adjustments["WidebandOCLPlusEnabled"] != null)
				&& (((IPositionAdjustment)Adjustments["WidebandOCLPlusEnabled"]).Position == 1)
				&& model.Model.ModelData.Contains(ModelDataComponent.MaximumWidthOCLPlus))
			{
				standardHearingLevels = model.Model.ModelData.GetValueSet(ModelDataComponent.MaximumWidthOCLPlus);
			}
			else
			{
				standardHearingLevels = model.Model.ModelData.GetValueSet(ModelDataComponent.MaximumWidthOCL);
			}


			Curve standardHearingLevelsCurve = Curve.ConvertFromSortedList(standardHearingLevels);

			if (Definition.AudiologyInstrumentConfig.ProductFamily.IsPelvitixMedBoneProductFamily())
			{
				// This product family lowers the whole curve by 40.
				standardHearingLevelsCurve.SubtractCurve(40);
			}

			//Normal limits
			int[] frequencies = new[] {	100, 125, 200, 250, 300, 400, 500, 600, 700, 750, 800, 900,
										1000, 1100, 1200, 1300, 1400, 1500, 1600, 1700, 1800, 1900,
										2000, 2100, 2200, 2300, 2400, 2500, 2600, 2700, 2800, 2900,
										3000, 3100, 3200, 3300, 3400, 3500, 3600, 3700, 3800, 3900,
										4000, 4100, 4200, 4300, 4400, 4500, 4600, 4700, 4800, 4900,
										5000, 5100, 5200, 5300, 5400, 5500, 5600, 5700, 5800, 5900,
										6000, 6100, 6200, 6300, 6400, 6500, 6600, 6700, 6800, 6900,
										7000, 7100, 7200, 7300, 7400, 7500, 7600, 7700, 7800, 7900,
										8000 };

			Curve frequencyPlot = new Curve();

			foreach (int frequency in frequencies)
			{
				// Every frequency is seeded with -32767 before the standard curve is copied over
				// it with linear interpolation.
				frequencyPlot.Add(frequency, -32767d);
			}

			frequencyPlot.Copy(standardHearingLevelsCurve, InterpolationType.UseLinearInterpolation);

			Curve splAudiometerCurve;

			//Get a curve in SPL
			splAudiometerCurve = Model.ConvertTwoCCSPLToRealEarSplForAudiometer(frequencyPlot, AudiometerPlayableFrequencies);

			rawUpperLimit = new Curve();
			rawLowerLimit = new Curve();

			foreach (int frequency in AudiometerPlayableFrequencies)
			{
				rawUpperLimit.Add(frequency,
										AudiometerHearingLossToSoundPressureLevelConverter.
											FromSoundPressureLevelForInsertEarphonesToHearingLoss(frequency,
																												splAudiometerCurve[frequency])
											);

				// The lower limit is the audiometer noise floor at every playable frequency.
				rawLowerLimit.Add(frequency, AudiometerNoiseFloor);
			}
		}

		#endregion

		

		protected override Dictionary<String, String> GetTestModeMemoryRemovalList()
		{
			return new Dictionary<String, String>()
									  {
										  {"<Memory Type=\"EEPROM_Memory2\"", "</Memory>"},
										  {"<Memory Type=\"EEPROM_Memory3\"", "</Memory>"},
										  {"<Memory Type=\"EEPROM_Memory4\"", "</Memory>"}
									  };
		}

		protected override IUserControlManager CreateAppropriateUserControlManager()
		{
			return new TatraUserControlManager(this);
		}

		public override bool EnterTestMode(TestMode testMode)
		{
			// Adaptive passthrough is enabled before the base enters test mode. ExitTestMode
			// disables it only after the base has left.
			EngineeringInstrument.ParamValues.AdaptiveParameterTranslator.EnablePassthroughMode(true, true);
			bool entered = base.EnterTestMode(testMode);

			switch(testMode)
			{
				case TestMode.Train:
					{
						// The augmented MECO channel is turned on for training and finalizing and
						// off for monitoring. It is always 0 when transient removal or PowerLSM is
						// present.
						this.SetMecoAugmentedChannelEnable(1);
						break;
					}
				case TestMode.Finalize:
					{
						SetMecoAugmentedChannelEnable(1);

						if(this.Definition.SupportsAudiologyFeature(AudiologyFeature.SRSAutomaticCorrectionLbs))
						{
							foreach(IMemory memory in this.GetAllMemories())
							{
								memory.CorrectThresholds();
							}
						}
						break;
					}
				case TestMode.Monitor:
					{
						SetMecoAugmentedChannelEnable(0);

						if (isTatra1_2OrHigherInstrument)
						{
							// Sequential-set execution is switched on in monitor mode for Tatra
							// 1.2 or later. ExitTestMode clears it again.
							SetParamValue(MemoryTypeID.RAM_Feature, ParamIdentifier.SequentialSetCommandExecute, 1);
						}

						//test mode & LTASS
						if (this.FeatureBuilder != null)
						{
							var featureNotificationCenter =
								this.FeatureBuilder.GetFeatureNotificationCenter<ITestModeNotification>();
							if (featureNotificationCenter != null)
							{
								featureNotificationCenter.BroadcastTestModeNotification(true);
							}
						}
						break;
					}
			}

			// The voice indicators are refreshed for every test mode, whether or not the base
			// entered it.
			CommonAdjustmentFunctions.RefreshVoiceIndicatorsAfterGainChange(this);

			return entered;
		}

		protected virtual void SetMecoAugmentedChannelEnable(int value)
		{
			SetParamValue(
							MemoryTypeID.RAM_Feature,
							ParamIdentifier.MECOSelectorToAugmentedChannelEnabled,
							(this.Has(AudiologyFeature.TransientNoiseReduction)
							||
							this.Has(AudiologyFeature.PowerLSM))
								? 
								0
								: 
								value);
		} 

		public override void ExitTestMode()
		{
			base.ExitTestMode();
			EngineeringInstrument.ParamValues.AdaptiveParameterTranslator.EnablePassthroughMode(false, false);
			SetMecoAugmentedChannelEnable(0);

            if (isTatra1_2OrHigherInstrument)
			{
				SetParamValue(MemoryTypeID.RAM_Feature, ParamIdentifier.SequentialSetCommandExecute, 0);
			}
		}

		/// <summary>
		/// Provides the Version of firmware loaded in the instrument.
		/// </summary>
		/// <returns>The Version of firmware in the hearing instrument.</returns>
		public override Version GetFirmwareVersion()
		{
			var InstrumentObject = EngineeringInstrument;
			// The revision block is used when the firmware has one; otherwise the older version
			// block. Each of the four version parts is read by index, 0 to 3.
			var hasVersion5 = InstrumentObject.FirmwareData.GetMemoryTypes().Contains(MemoryTypeID.RAM_Revision);
			var memTypeID = hasVersion5 ? MemoryTypeID.RAM_Revision : MemoryTypeID.RAM_Version;
			var vMajor = InstrumentObject.GetParamValue(memTypeID, ParamIdentifier.Version, 0);
			var vMinor = InstrumentObject.GetParamValue(memTypeID, ParamIdentifier.Version, 1);
			var vBuild = InstrumentObject.GetParamValue(memTypeID, ParamIdentifier.Version, 2);
			var vRelease = InstrumentObject.GetParamValue(memTypeID, ParamIdentifier.Version, 3);
			var version = new Version(Convert.ToInt32(vMajor, CultureInfo.InvariantCulture),
				Convert.ToInt32(vMinor, CultureInfo.InvariantCulture),
				Convert.ToInt32(vBuild, CultureInfo.InvariantCulture),
				Convert.ToInt32(vRelease, CultureInfo.InvariantCulture));
			// An all-zero version, with three or four parts, is reported as the default Version,
			// 0.0.
			if(version == new Version(0, 0, 0) || version == new Version(0, 0, 0, 0))
				version = new Version();

			return version;
		}

		public override bool SupportsAdvancedAFI
		{
			get
			{
				// The advanced AFI is disabled for pediatric memory groups.
				return ((FittingMDA as IFittingMdaV1).PediatricGroup != PediatricGroup.Pediatric);
			}
		}

		public override double MaxIndicatorSpeechLevelIn_dB(ProductType productType)
		{
			return 110;
		}

		#region TwoStateDAIState Methods

		public override void UpdateTwoStateOutputMode()
		{
		}

		#endregion TwoStateDAIState Methods

		protected override void WriteIdentityMDAIntoInnerInstrument()
		{
			var instrument = EngineeringInstrument;
			// Manufacturer data goes to the RAM block when the firmware has it, or else to the
			// EEPROM block.
			var memTypeId = MemoryTypeID.RAM_MFGIDData;
			if(!instrument.FirmwareData.GetMemoryTypes().Contains(memTypeId))
			{
				memTypeId = MemoryTypeID.EEPROM_MFGData;
			}
			WriteMDABuffer(memTypeId, ((IManufacturerDataArea)IdentityMDA).GetBuffer());
		}

		protected override void WriteFittingMDAIntoInnerInstrument()
		{
			var instrument = EngineeringInstrument;
			var memTypeId = MemoryTypeID.RAM_MFGFittingData;
			if(!instrument.FirmwareData.GetMemoryTypes().Contains(memTypeId))
			{
				memTypeId = MemoryTypeID.EEPROM_MFGFittingData;
			}
			WriteMDABuffer(memTypeId, ((IManufacturerDataArea)FittingMDA).GetBuffer());
		}

		[Obfuscation(Exclude = true)]
		protected override void OnSetCrossoversToDefaults(int memoryIndex)
		{
		}

		#region IDatalogProvider Members

		public override IDataLog ConstructDataLog(bool useSampleLogData)
		{
			// The log version follows the family. Koala or newer gets V5, Hydra or Jaguar gets V4,
			// and tinnitus masker aids get V3. Tatra 1.2 or later gets V2, and everything else V1.
			// The order matters because a later test can also be true for an earlier family.
			if (Definition.AudiologyInstrumentConfig.ProductFamily.IsKoalaOrNewerProductFamily())
			{
				m_dataLog = new TatraDataLogV5(this, useSampleLogData);
			}
			else if (Definition.AudiologyInstrumentConfig.ProductFamily.IsHydraProductFamily() || Definition.AudiologyInstrumentConfig.ProductFamily.IsJaguarProductFamily())
			{
				m_dataLog = new TatraDataLogV4(this, useSampleLogData);
			}
			else if (Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusMasker_SL))
			{
				m_dataLog = new TatraDataLogV3(this, useSampleLogData);
			}
			else if (isTatra1_2OrHigherInstrument)
			{
				m_dataLog = new TatraDataLogV2(this, useSampleLogData);
			}
			else
			{
				m_dataLog = new TatraDataLogV1(this, useSampleLogData);
			}
			return m_dataLog;
		}

		public override IDataLog AttachDataLogToInstrument(IDataLog deserializedDataLog)
		{
            // A simulated deserialized log is never kept; a fresh sample log for this aid replaces
            // it. Real logs are attached as they are. Every type branch follows this same rule.
            if (deserializedDataLog == null)
            {
                throw new AudiologyException("Deserialized DataLog object is null.");
            }
            if (deserializedDataLog.GetType() == typeof(TatraDataLogV1))
			{
				if (((TatraDataLogV1)deserializedDataLog).IsDataSimulated)
				{
					this.ConstructDataLog(true);
				}
				else
				{
					m_dataLog = ((TatraDataLogV1)deserializedDataLog);
				}
			}
			else if (deserializedDataLog.GetType() == typeof(TatraDataLogV2))
			{
				if (((TatraDataLogV2)deserializedDataLog).IsDataSimulated)
				{
					this.ConstructDataLog(true);
				}
				else
				{
					m_dataLog = ((TatraDataLogV2)deserializedDataLog);
				}
			}
			else if (deserializedDataLog.GetType() == typeof(TatraDataLogV3))
			{
				if (((TatraDataLogV3)deserializedDataLog).IsDataSimulated)
				{
					this.ConstructDataLog(true);
				}
				else
				{
					m_dataLog = ((TatraDataLogV3)deserializedDataLog);
				}
			}
			else if (deserializedDataLog.GetType() == typeof(TatraDataLogV4))
			{
				if (((TatraDataLogV4)deserializedDataLog).IsDataSimulated)
				{
					this.ConstructDataLog(true);
				}
				else
				{
					m_dataLog = ((TatraDataLogV4)deserializedDataLog);
				}
			}
			else if (deserializedDataLog.GetType() == typeof(TatraDataLogV5))
			{
				if (((TatraDataLogV5)deserializedDataLog).IsDataSimulated)
				{
					this.ConstructDataLog(true);
				}
				else
				{
					m_dataLog = ((TatraDataLogV5)deserializedDataLog);
				}
			}
			else
			{
				if( deserializedDataLog.IsDataSimulated ) 
				{
					this.ConstructDataLog( true );
				}
				else 
				{
					m_dataLog  = deserializedDataLog;
				}
			}
			return m_dataLog;
		}

		public override IDataLog GetDataLog()
		{
			return m_dataLog;
		}
		#endregion IDatalogProvider Members

		#region IRecommendationsManagerProvider Members

		public override IRecommendationsManager ConstructRecommendationsManager(IDataLog dataLog)
		{
			return new TatraRecommendationsManager(this, dataLog);
		}

		public override IRecommendationsManager ConstructRecommendationsManager(IDataLog dataLog, MemoryType memoryType)
		{
			return new TatraRecommendationsManager(this, dataLog, memoryType);
		}

		/// <summary>
		/// Gets the DSP Channel Index associated with the
		/// specified frequency.  This is an index to the 16
		/// DSP channel blocks.
		/// </summary>
		/// <param name="freq">The limiting point at which to return a specific band.</param>
		/// <returns>The DSP Channel index associated with this threshold.</returns>
		public override int GetDSPChannelFromFrequency(int freq)
		{
			// The 16 channels are 500 Hz wide around multiples of 500, with the edges at odd
			// multiples of 250. For example, 999 Hz gives 2, 1250 Hz gives 3, anything under 250
			// gives 0, and 7250 Hz or above gives 15.
			int dspChannelIndex = 0;
			if (freq < 250)
			{
				dspChannelIndex = 0;
			}
			else if (freq < 750)
			{
				dspChannelIndex = 1;
			}
			else if (freq < 1250)
			{
				dspChannelIndex = 2;
			}
			else if (freq < 1750)
			{
				dspChannelIndex = 3;
			}
			else if (freq < 2250)
			{
				dspChannelIndex = 4;
			}
			else if (freq < 2750)
			{
				dspChannelIndex = 5;
			}
			else if (freq < 3250)
			{
				dspChannelIndex = 6;
			}
			else if (freq < 3750)
			{
				dspChannelIndex = 7;
			}
			else if (freq < 4250)
			{
				dspChannelIndex = 8;
			}
			else if (freq < 4750)
			{
				dspChannelIndex = 9;
			}
			else if (freq < 5250)
			{
				dspChannelIndex = 10;
			}
			else if (freq < 5750)
			{
				dspChannelIndex = 11;
			}
			else if (freq < 6250)
			{
				dspChannelIndex = 12;
			}
			else if (freq < 6750)
			{
				dspChannelIndex = 13;
			}
			else if (freq < 7250)
			{
				dspChannelIndex = 14;
			}
			else
			{
				dspChannelIndex = 15;
			}
			return dspChannelIndex;
		}

		#endregion IRecommendationsManagerProvider Members

		protected override void WriteFittingFrom(IAudiologyInstrument sourceInstrument)
		{
			// A different but compatible firmware is copied through XML and the compatibility
			// deserializer. Otherwise the undo form of the source is loaded directly, again
			// keeping this aid's own data.
			if(!Definition.FirmwareConfig.Equals(sourceInstrument.Definition.FirmwareConfig) && 
				Definition.FirmwareConfig.IsCompatibleWith(sourceInstrument.Definition.FirmwareConfig))
			{
				var deserializer = new CompatibleFirmwareTatraInstrumentDeserializer(this,
				sourceInstrument.Serialize());
				OnDeserializeInto(deserializer, true);
			}
			else
			{
				((IUndoItem)this).DeserializeIntoForUndo(((IUndoItem)sourceInstrument).SerializeForUndo(), true);
			}
		}

		protected override CopyFittingMementoAspect GetCopyFittingAspect(IAudiologyInstrument sourceInstrument)
		{
			// These aspects run together around a fitting copy, each keeping or adjusting one part
			// of this aid's state. FixAid runs as the final cleanup.
			return new CompositeCopyFittingAspect(
				BeepToneFix.GetBeepToneFixAspectFor(this),
				HIACopyFittingMementoAspect.GetAspectToMaintainActiveFeedbackInterceptState(this),
				HIACopyFittingMementoAspect.GetAspectToMaintainFirmwareBrandingData(this),
				HIACopyFittingMementoAspect.GetAspectToMaintainAutoStreamingDataFor2Point4(this),
                TatraCopyFittingExceptions.GetAspectToMaintainDTMFRemoteProgrammingData(this),
                ForcedCompatibilityAspect.GetForcedCompatibilityAspectFor(this),
				ProductUpgradeAspect.GetProductUpgradeAspectFor(this),
                TatraCopyFittingExceptions.GetAspectToMaintainWirelessConfiguration(this),
                TatraCopyFittingExceptions.GetAspectToMaintainBlueToothWirelessConfiguration(this),
                TatraCopyFittingExceptions.GetAspectToMaintainRemoteControlAddress(this, (TatraInstrument)sourceInstrument),
				// Invalidate the self learning data of the source's first memory when both instruments support the wildcard memory.
				new DelegatingCopyFittingAspect(
					(sourceInstr) =>
					{
						// This runs only when both aids support the wildcard memory. It then marks
						// the self-learning data of the source's first memory as invalid.
						if (Definition.SupportsAudiologyFeature(AudiologyFeature.WildcardMemory) &&
							sourceInstr.Definition.SupportsAudiologyFeature(AudiologyFeature.WildcardMemory))
						{
							sourceInstr.Memories[0].SelfLearning.DataInvalid = true;
						}
					},
					() =>
					{
					}
				),

                TatraCopyFittingExceptions.GetAspectToMaintainMECOTimeConstants(this),
                TatraCopyFittingExceptions.GetAspectToMaintainAADAvailable(this),
                TatraCopyFittingExceptions.GetAspectToMaintainDataLogEnableSetting(this),
                TatraCopyFittingExceptions.GetAspectToMaintainAidM2IntGPIOIndexSetting(this),
                TatraCopyFittingExceptions.GetAspectToSyncDAIModeAsNeeded(this),
                CopyFittingMementoAspect.Empty.WithCleanup(() => this.FixAid())
			);
		}

		public override void MatchTinnitusStimulusLevels(IAudiologyInstrument aiSource, int sourceMemoryIndex, int destinationMemoryIndex)
		{
			//could rewrite this to be generic, but not sure anyone will use it
			if (Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusMasker_SL) &&
				aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusMasker_SL))
			{
				var existingCoupler = aiSource.Model.Coupler;
				// The source uses this aid's coupler while its stimulus levels are read. The
				// finally block always puts the original coupler back.
				aiSource.Model.Coupler = Model.Coupler;
				try
				{
					var tinnitusFeature = ((TatraInstrument)aiSource).FeatureBuilder.GetFeature<ITinnitusFeature>();
					var destinationTinnitusFeature = FeatureBuilder.GetFeature<ITinnitusFeature>();

					var sourceFrequencyTable = new Curve(tinnitusFeature.GetMemoryController(sourceMemoryIndex).StimulusLevels);
					var destinationFrequencyList = new List<Int32>();

					for (int currentBandIndex = 0; currentBandIndex < destinationTinnitusFeature.BandCount; ++currentBandIndex)
					{
						var destinationBand = destinationTinnitusFeature.GetBandController(destinationMemoryIndex, currentBandIndex);
						destinationFrequencyList.Add(destinationBand.StimulusDisplayFrequency);
					}

				
					//Check to see if there is a source frequency higher than any destination frequency
					var highestSourceFrequency = sourceFrequencyTable.Keys.Max();

					//the highest destination is higher than the highest source
					if (destinationFrequencyList.Max() > highestSourceFrequency)
					{
						// Destination bands above the highest source frequency get source level 1.
						// Interpolation then covers every destination band.
						var destinationFrequenciesHigherThanSourceFrequencies = destinationFrequencyList.Where(freq => freq > highestSourceFrequency);

						foreach (var destinationFrequencyHigherThanSourceFrequency in destinationFrequenciesHigherThanSourceFrequencies)
						{
							sourceFrequencyTable.Add(destinationFrequencyHigherThanSourceFrequency, 1);
						}
					}
					//Plot the destination tinnitus bands against the source frequency table.
					var sourceFrequenciesForDestinationFrequencies = sourceFrequencyTable.GetValuesForFrequencySetInterpolated(destinationFrequencyList.ToArray());

					for (int currentBandIndex = 0; currentBandIndex < destinationTinnitusFeature.BandCount; ++currentBandIndex)
					{
						MatchTinnitusStimulusLevels(sourceFrequenciesForDestinationFrequencies[currentBandIndex], destinationMemoryIndex, currentBandIndex);
					}
				}
				finally
				{
					aiSource.Model.Coupler = existingCoupler;
				}
			}
		}

		public override void ResetAutoAcclimatization()
		{
			if (Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
			{
				// Supported aids always have their AutoAcclimatization position reset to 0, even
				// when the feature object is missing.
				var instrument = FeatureBuilder.GetFeature<IAutoAcclimatizationFeature>();
				if (instrument != null)
				{
				    instrument.ResetAutoAcclimatization();
				}
				((IPositionAdjustment)base.Adjustments["AutoAcclimatization"]).Position = 0;
			}
        }

		public override void ClearAutoAcclimatizationData()
		{
			if (this.Has(AudiologyFeature.AutoAcclimatization))
			{
				var instrument = FeatureBuilder.GetFeature<IAutoAcclimatizationFeature>();
				if (instrument != null)
				{
					instrument.ClearAutoAcclimatizationData();
				}
			}
		}
	
		private void MatchTinnitusStimulusLevels(double targetStimulusLevel, int destinationMemoryIndex, int destinationBandIndex)
		{
			var featureNotificationCenter = FeatureBuilder.GetFeatureNotificationCenter<IMatchTinnitusStimulusLevelNotification>();
			if(featureNotificationCenter != null)
			{
				featureNotificationCenter.BroadcastMatchTinnitusStimulusLevelNotification(
					destinationMemoryIndex, destinationBandIndex, targetStimulusLevel);
			}
		}
		
		/// <summary>
		/// For manufacturing and Com2 fitting purpose, set the memory environment with a positive RE to halt the hearing aid in Fitting.
		/// For assembly just sets the gains as described.
		/// </summary>
		protected override void SetEnvironmentRulesAndGainsForManufacturing()
		{
			FeatureOfAI aiFeatures = FeatureFor(Definition.CircuitDefinition);
			// Every memory starts at the normal environment. The gain trims below depend on style,
			// matrix and family, and then on the exact feature combination.
			foreach (var memories in Memories)
			{
				SetHIAMemoryEnvironment(memories.MemoryIndex, MemoryEnvironment.Normal);
			}

			if ((Definition.AudiologyInstrumentConfig.StyleID == 2 || Definition.AudiologyInstrumentConfig.StyleID == 7) &&
				Definition.AudiologyInstrumentConfig.Matrix.Output == 115 && (Definition.AudiologyInstrumentConfig.Matrix.Gain == 50 || Definition.AudiologyInstrumentConfig.Matrix.Gain == 45)
				&& aiFeatures.HasFlag(FeatureOfAI.TriMic1) && (Definition.AudiologyInstrumentConfig.ProductFamily.IsOpalTwoProductFamily() ||
				Definition.AudiologyInstrumentConfig.ProductFamily.IsSseriesProductFamily() || Definition.AudiologyInstrumentConfig.ProductFamily.IsInchwormOrLeechProductFamily()))
			{
				SetdBGainInMemory(1, -5);
			}
			else if ((Definition.AudiologyInstrumentConfig.StyleID == 2 || Definition.AudiologyInstrumentConfig.StyleID == 7) &&
				Definition.AudiologyInstrumentConfig.Matrix.Output == 130 && Definition.AudiologyInstrumentConfig.Matrix.Gain == 70 && aiFeatures.HasFlag(FeatureOfAI.TriMic1) &&
				(Definition.AudiologyInstrumentConfig.ProductFamily.IsOpalTwoProductFamily() || Definition.AudiologyInstrumentConfig.ProductFamily.IsInchwormOrLeechProductFamily()))
			{
				SetdBGainInMemory(1, -5);
			}
			else if (Definition.AudiologyInstrumentConfig.StyleID == 1 && Definition.AudiologyInstrumentConfig.Matrix.Output == 120 &&
					Definition.AudiologyInstrumentConfig.Matrix.Gain == 55 && aiFeatures.HasFlag(FeatureOfAI.TriMic1) &&
					(Definition.AudiologyInstrumentConfig.ProductFamily.IsTopazFourProductFamily()))
			{
				SetdBGainInMemory(1, -5);
			}
			else if ((Definition.AudiologyInstrumentConfig.StyleID == 15)
				&& (Definition.AudiologyInstrumentConfig.Matrix.Gain == 70)
				&& (!Definition.AudiologyInstrumentConfig.ProductFamily.IsTeslaBasedWirelessProductFamily()
					&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsTeslaBasedWiredProductFamily()
					&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsPigOrPandaProductFamily()
					&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsPythonProductFamily()
					&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsQuokkaOrQuokkaPlusProductFamily()
					&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsQuokkaLiteProductFamily()
					&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsRaccoonOrRaccoonPlusProductFamily()
					&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsSquirrelPlusProductFamily()
					&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsTurtlePlusProductFamily()
					&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsTapirProductFamily()
					&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsTamarinOrTamarinPlusProductFamily()
					&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsUrialProductFamily()
					&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsUmbrellabirdProductFamily()))
			{
				SetdBGainInMemory(1, -4);
			}
			else if ((Definition.AudiologyInstrumentConfig.StyleID == 15)
					&& (Definition.AudiologyInstrumentConfig.Matrix.Gain == 80)
						&& (!Definition.AudiologyInstrumentConfig.ProductFamily.IsNarwhalProductFamily()
							&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsNewtProductFamily()
							&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsIbexProductFamily()
							&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsImpalaProductFamily()
							&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsToadPlusProductFamily()
							&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsToucanOrToucanPlusProductFamily()
							&& !Definition.AudiologyInstrumentConfig.ProductFamily.IsUmbrellabirdProductFamily() ))
			{
				SetdBGainInMemory(1, -5.3);
			}

			// Feature sets not listed return here, before untrusted parameters are synced and
			// before any environment is set.
			switch (aiFeatures)
			{
				case FeatureOfAI.SoundOmni:
					SetdBGainInMemory(1, -8);
					SetdBGainInMemory(2, -16);
					SetdBGainInMemory(3, -8);
					break;
				case FeatureOfAI.SoundOmniFm:
					SetdBGainInMemory(3, -16);
					SetdBGainInMemory(2, -8);
					break;
				case FeatureOfAI.HearingAidOmni:
					SetdBGainInMemory(1, -8);
					SetdBGainInMemory(2, -16);
					SetdBGainInMemory(3, -8);
					break;
				case FeatureOfAI.TriMic1 | FeatureOfAI.Omni:
					SetdBGainInMemory(2, -8);
					SetdBGainInMemory(3, -16);
					break;
				case FeatureOfAI.SoundOmniFm | FeatureOfAI.TriMic1:
					SetdBGainInMemory(3, -8);
					break;
				case FeatureOfAI.HearingAidOmniFm:
					SetdBGainInMemory(2, -8);
					SetdBGainInMemory(3, -16);
					break;
				case FeatureOfAI.HearingAid:
					SetdBGainInMemory(1, -8);
					break;
				case FeatureOfAI.HearingAidFm:
					SetdBGainInMemory(2, -8);
					break;
				case FeatureOfAI.TriMic2:
					SetdBGainInMemory(2, -8);
					SetdBGainInMemory(3, -16);
					break;
				case (FeatureOfAI.TriMic2 | FeatureOfAI.SimMic):
					SetdBGainInMemory(3, -8);
					break;
				case FeatureOfAI.Directional:
				case FeatureOfAI.Telecoil:
				case FeatureOfAI.Telecoil | FeatureOfAI.TriMic1:
					break;
				default:
					return;
			}

			// Adjustments are synced after the gain changes and before the environments are
			// changed.
			SyncAdjustmentsWithUntrustedParameters();

			switch (aiFeatures)
			{
				case FeatureOfAI.SoundOmniFm:
					SetHIAMemoryEnvironment(1, MemoryEnvironment.FM);
					break;
				case FeatureOfAI.SoundOmniFm | FeatureOfAI.TriMic1:
					SetHIAMemoryEnvironment(2, MemoryEnvironment.FM);
					break;
				case FeatureOfAI.HearingAid:
					SetHIAMemoryEnvironment(1, MemoryEnvironment.Telephone);
					break;
				case FeatureOfAI.Telecoil:
					SetHIAMemoryEnvironment(1, MemoryEnvironment.TelephoneT);
					break;
				case FeatureOfAI.Telecoil | FeatureOfAI.TriMic1:
					SetHIAMemoryEnvironment(2, MemoryEnvironment.FM);
					break;
				case FeatureOfAI.TriMic2:
					SetHIAMemoryEnvironment(1, MemoryEnvironment.FM);
					break;
				case FeatureOfAI.TriMic2 | FeatureOfAI.SimMic:
					SetHIAMemoryEnvironment(2, MemoryEnvironment.FM);
					break;
				case FeatureOfAI.HearingAidOmni:
				case FeatureOfAI.HearingAidOmniFm:
					break;
				// Combinations without a listed environment return before the memory environments
				// are re-sorted.
				default:
					return;
			}

			//do this to make sure the order of the list when enumerated is sorted based on environment
			((HIAMemory)Memories[0]).SyncAllMemoryEnvironmentsAtOnce();
		}

		internal void InitiateUndoTransactionBegin(String undoRedoText)
		{
			FireUndoTransactionBegin(undoRedoText);
		}

		internal void InitiateUndoTransactionEnd()
		{
			FireUndoTransactionEnd();
		}

		internal void InitiateUndoTransactionRollBack()
		{
			FireUndoTransactionRollBack();
		}

		protected override void EndMemoryEnvironmentChange(int memoryIndex)
		{
			// The beep tone parameters are synced before the base finishes the environment change.
			SyncMemoryChangeAndTelephoneBeepTones( BeepToneParamsToSync.All);
			base.EndMemoryEnvironmentChange(memoryIndex);
		}
		/// <summary>
		/// UMBRELLABIRD only:  For use in Adjustment Change Transactions when we are fitting a BeepToneAdjustment
		/// and are sending all memories into FIR, which modifies the MemoryChangeBeepTonesEnabled and TelephoneBeepTones
		/// parameters on all the memories.  We need to ensure all those parameters are at a certain setting.
		/// </summary>
		/// <param name="paramsToSync">The parameters that are in question.</param>
		/// <returns></returns>
		internal int SyncMemoryChangeAndTelephoneBeepTones(BeepToneParamsToSync paramsToSync)
		{
			// Aids that send beep tones only to BC are left unchanged, and the method returns 0.
			if (Definition.SupportsAudiologyFeature(AudiologyFeature.BeepTonesToBCOnly))
			{
				return 0;
			}

			int result = 0;
			// When the feature-level telephone beep is already 0 at index 0, telephone beeps are
			// only turned off per memory and never re-enabled by this sync.
			bool fixedAlready = GetParamValue(MemoryTypeID.RAM_Feature, ParamIdentifier.TelephoneBeepTonesEnabled, 0) == 0;
			foreach (var memory in BaseMemories)
			{
				int memIndex = memory.MemoryIndex;
				bool hasTelephone = SwitchToMemoryIndexPlaysTelephoneBeepTone(memIndex);
				bool telephoneBeepEnabled = Adjustments["TelephoneBeepTonesEnabled"] != null &&
					((IPositionAdjustment)Adjustments["TelephoneBeepTonesEnabled"]).Position == 1;
				IAdjustment enabledAdjustment = GetBeepTonesEnabledAdjustmentToSync(paramsToSync, hasTelephone, telephoneBeepEnabled);
				if (enabledAdjustment != null)
				{
					double value = enabledAdjustment.Value;

					// Memory-change beep enabling uses the adjustment value for memory 0 only.
					// Other memories copy the value stored at index 0.
					if (enabledAdjustment is TatraMemoryChangeBeepTonesEnabled)
					{
						if (memIndex != 0)
						{
							value = GetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.MemoryChangeBeepTonesEnabled, 0);
						}
					}
					SetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.MemoryChangeBeepTonesEnabled, memIndex, value);
				}
				if ((paramsToSync & BeepToneParamsToSync.BeepTonesFrequency) != 0)
				{
					if ((paramsToSync & BeepToneParamsToSync.TelephoneBeepTones) != 0 && hasTelephone)
					{
						if (telephoneBeepEnabled)
						{
							SetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.DifferentMemoryChangeBeepTonesFrequency, memIndex, 1);
							SetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.TelephoneBeepTonesEnabled, memIndex, 1);
							SetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.UseDifferentBeepTonesForTelephone, memIndex, 1);
							SetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.AlternateTelephoneBeepTones, memIndex, 1);
						}
						else if (fixedAlready)
						{
							if (GetParamValue(MemoryTypeID.RAM_Feature, ParamIdentifier.TelephoneBeepTonesEnabled, memIndex) != 0)
							{
								SetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.TelephoneBeepTonesEnabled, memIndex, 0);
							}
						}
						else if (GetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.AlternateTelephoneBeepTones, memIndex) == 1)
						{
							if (Adjustments["MemoryChangeBeepTonesFrequency"] != null)
							{
								SetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.DifferentMemoryChangeBeepTonesFrequency, memIndex, memIndex);
								SetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.UseDifferentBeepTonesForTelephone, memIndex, 1);
								SetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.AlternateTelephoneBeepTones, memIndex, 0);
								((HIAMemoryChangeBeepTonesFrequency)Adjustments["MemoryChangeBeepTonesFrequency"]).ReCalculateFirmware();
							}
						}
						else
						{
							SetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.DifferentMemoryChangeBeepTonesFrequency, memIndex, memIndex);
						}
					}
					else if (fixedAlready)
					{
						if (GetParamValue(MemoryTypeID.RAM_Feature, ParamIdentifier.TelephoneBeepTonesEnabled, memIndex) != 0)
						{
							SetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.TelephoneBeepTonesEnabled, memIndex, 0);
						}
					}
					else if ((paramsToSync & BeepToneParamsToSync.MemoryChangeBeepTones) != 0)
					{
						if (Adjustments["MemoryChangeBeepTonesFrequency"] != null)
						{
							SetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.DifferentMemoryChangeBeepTonesFrequency, memIndex, memIndex);
							SetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.UseDifferentBeepTonesForTelephone, memIndex, 1);
							SetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.AlternateTelephoneBeepTones, memIndex, 0);
							((HIAMemoryChangeBeepTonesFrequency)Adjustments["MemoryChangeBeepTonesFrequency"]).ReCalculateFirmware();
						}
					}
					else
					{
						SetParamValue(MemoryTypeID.RAM_Indicator, ParamIdentifier.DifferentMemoryChangeBeepTonesFrequency, memIndex, memIndex);
					}
				}
				// The level is written for every memory. The returned position comes from the last
				// memory whose type matches the synced flags; 0 means none matched.
				IAdjustment levelAdjustment = GetBeepTonesLevelAdjustmentToSync(paramsToSync, hasTelephone, telephoneBeepEnabled);
				if (levelAdjustment != null)
				{
					var sType = Definition.AudiologyInstrumentConfig.ProductType;
					var levelPositionAdjustment = (IPositionAdjustment)levelAdjustment;
					levelPositionAdjustment.Position = SetIndicatorLevel(MemoryTypeID.RAM_Indicator, memIndex, levelPositionAdjustment.Position, levelAdjustment.Taper, ParamIdentifierAcoustic.TelephoneBeepTonesLevel, ParamIdentifierAcoustic.MemChangeBeepLevel, sType);
					if ((hasTelephone && levelAdjustment is HIATelephoneBeepTonesLevelAdjustment && (paramsToSync & BeepToneParamsToSync.TelephoneBeepTones) != 0) ||
						(!hasTelephone && levelAdjustment is HIAMemoryChangeBeepTonesLevel && (paramsToSync & BeepToneParamsToSync.MemoryChangeBeepTones) != 0))
					{
						result = levelPositionAdjustment.Position;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// UMBRELLABIRD only:  This method will return the correct IAdjustment for the Beep 
		/// Level type to sync and return it to the instrument so it can be set accordingly,
		/// which is either Memory Change Level or Telephone Level.
		/// </summary>
		/// <param name="paramsToSync">Beep tones parameters to sync</param>
		/// <returns>The IAdjustment to sync base off the input BeepToneParamsToSync.</returns>
		IAdjustment GetBeepTonesLevelAdjustmentToSync(BeepToneParamsToSync paramsToSync, Boolean isTelephoneEnv, Boolean isTelephoneBeepEnabled)
		{
			if ((paramsToSync & BeepToneParamsToSync.BeepTonesLevel) != 0)
			{
				//get telephone adjustment if the memory is telephone and the telephone beep is enabled.
				if (((paramsToSync & BeepToneParamsToSync.TelephoneBeepTones) != 0) && (isTelephoneEnv && isTelephoneBeepEnabled))
				{
					return Adjustments["TelephoneBeepTonesLevel"];
				}
				//otherwise return memory change.
				if ((paramsToSync & BeepToneParamsToSync.MemoryChangeBeepTones) != 0 && (!isTelephoneEnv || !isTelephoneBeepEnabled))
				{
					return Adjustments["MemoryChangeBeepTonesLevel"];
				}
			}
			return null;
		}

		/// <summary>
		/// UMBRELLABIRD only:  This method will return the correct IAdjustment for the Beep 
		/// Tone Enabled toggle to sync and return it to the instrument so it can be set accordingly,
		/// either Memory Change Level Toggle or Telephone Level Toggle.
		/// </summary>
		/// <param name="paramsToSync">Beep tones parameters to sync</param>
		/// <param name="isTelephoneEnv">Boolean checking if the current memory environment is telephone</param>
		/// <param name="isBeepEnabled">Boolean checking if the beep is enabled</param>
		/// <returns>The IAdjustment to sync base off the input parameters.</returns>
		IAdjustment GetBeepTonesEnabledAdjustmentToSync(BeepToneParamsToSync paramsToSync, Boolean isTelephoneEnv, Boolean isBeepEnabled)
		{
			if ((paramsToSync & BeepToneParamsToSync.BeepTonesEnabled) != 0)
			{
				//if environment is telephone, then use the telephone enabled adjustment.
				if (isTelephoneEnv)
				{
					return Adjustments["TelephoneBeepTonesEnabled"];
				}
				if ((paramsToSync & BeepToneParamsToSync.MemoryChangeBeepTones) != 0)
				{
					return Adjustments["MemoryChangeBeepTonesEnabled"];
				}
			}
			return null;
		}

		internal Boolean SwitchToMemoryIndexPlaysTelephoneBeepTone(int memoryIndex)
		{
			MemoryEnvironment env = ((IFittingMdaV1)FittingMDA).GetMemoryEnvironment(memoryIndex);
			// Telephone environments other than local ear count, as do DIR and FIR environments.
			// This is always false when the aid has no telephone beep adjustment.
			return (((CommonAdjustmentFunctions.IsTelephoneMemoryEnvironment(env) &&
						env != MemoryEnvironment.LocalEar)
							|| (env.GetMemoryEnvironmentType() == MemoryEnvironmentType.DIR
								|| env.GetMemoryEnvironmentType() == MemoryEnvironmentType.FIR))
							&& Adjustments["TelephoneBeepTonesEnabled"] != null);
		}

		/// <summary>
		/// Writes the MDA.
		/// </summary>
		/// <param name="memTypeId">The memory type to write the MDA into.</param>
		///<param name="MdaBuffer">The MDA buffer.</param>
		private void WriteMDABuffer(MemoryTypeID memTypeId, byte[] MdaBuffer)
		{
			var instrument = EngineeringInstrument;
			if(instrument == null)
				throw new AudiologyException(
					string.Format(System.Globalization.CultureInfo.InvariantCulture,
						"Can not write MDA for memTypeId = {0} to engineering instrument because it is NULL", 
						memTypeId));
			// CreateOrFind returns an existing block or creates one. The MDA bytes are written
			// from offset 0.
			IByteBuffer bufferToModify = instrument.FirmwareData.MemoryBlockCollection.CreateOrFind(memTypeId);
			bufferToModify.Write(MdaBuffer, 0);
		}

		#region Memory Maps

		/// <summary>
		/// Get Memory Type
		/// </summary>
		/// <param name="memoryTypeID">Provides the Memory Type for the Memory Type ID</param>
		public override MemoryTypeID GetMemoryType(MemoryTypeID memoryTypeID)
		{
			// This maps a requested block to the block that actually holds it. For example,
			// indicator reads go to the feature RAM block, and EEPROM memories 1 to 4 go to their
			// RAM copies. Blocks not listed pass through unchanged.
			switch (memoryTypeID)
			{
				case MemoryTypeID.RAM_Indicator:
					return MemoryTypeID.RAM_Feature;
				case MemoryTypeID.EEPROM_VAD:
					return MemoryTypeID.RAM_VAD;
				case MemoryTypeID.EEPROM_Memory1:
					return MemoryTypeID.RAM_Memory1;
				case MemoryTypeID.EEPROM_Memory2:
					return MemoryTypeID.RAM_Memory2;
				case MemoryTypeID.EEPROM_Memory3:
					return MemoryTypeID.RAM_Memory3;
				case MemoryTypeID.EEPROM_Memory4:
					return MemoryTypeID.RAM_Memory4;
				case MemoryTypeID.RAM_MasterVolumeControlSignatureThreshold:
					return MemoryTypeID.EEPROM_VolumeControl;
				case MemoryTypeID.RAM_MicrophoneMatchExtension:
					return MemoryTypeID.EEPROM_MicrophoneMatchExtension;
				case MemoryTypeID.RAM_EnvironmentControl:
					return MemoryTypeID.EEPROM_Linearity;
				case MemoryTypeID.EEPROM_WirelessInformation1:
				case MemoryTypeID.EEPROM_WirelessInformation2:
					// The active wireless set selects the real block. A value of 0 keeps the
					// requested block, 1 or 2 redirect to set 1 or 2, and any other value throws.
					// So asking for set 1 can return set 2 when set 2 is active.
					MemoryTypeID activeInformationBlock = MemoryTypeID.NotSet;
					if (m_engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.EEPROM_WirelessInformation) != null)
					{
						double blockNumber = m_engineeringInstrument.FirmwareData.GetParamValue(MemoryTypeID.EEPROM_WirelessInformation, ParamIdentifier.UnitWirelessConfigurationActiveWirelessConfigurationSet, 0);
						switch ((int)blockNumber)
						{
							case 0:
								activeInformationBlock = memoryTypeID;
								break;
							case 1:
								activeInformationBlock = MemoryTypeID.EEPROM_WirelessInformation1;
								break;
							case 2:
								activeInformationBlock = MemoryTypeID.EEPROM_WirelessInformation2;
								break;
							default:
								throw new AudiologyException("Unable to determine active EEPROM_WirelessInformation block for a Hydra device. Invalid value -> " + blockNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
						}
					}
					else
					{
						throw new AudiologyException("Unable to determine active EEPROM_WirelessInformation block for a Hydra device. Unable to locate RAM_CM3EEPROMInformation block");
					}
					return activeInformationBlock;
				case MemoryTypeID.EEPROM_WirelessConfiguration1:
                case MemoryTypeID.EEPROM_WirelessConfiguration2:
					// This follows the same active-set rule as the wireless information blocks
					// above.
					MemoryTypeID activeConfigurationBlock = MemoryTypeID.NotSet;

                    if (m_engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.EEPROM_WirelessInformation) != null)
					{
                        double blockNumber = m_engineeringInstrument.FirmwareData.GetParamValue(MemoryTypeID.EEPROM_WirelessInformation, ParamIdentifier.UnitWirelessConfigurationActiveWirelessConfigurationSet, 0);
						switch ((int)blockNumber)
						{
							case 0:
								activeConfigurationBlock = memoryTypeID;
								break;
							case 1:
								activeConfigurationBlock = MemoryTypeID.EEPROM_WirelessConfiguration1;
								break;
							case 2:
								activeConfigurationBlock = MemoryTypeID.EEPROM_WirelessConfiguration2;
								break;
							default:
								throw new AudiologyException("Unable to determine active EEPROM_WirelessConfiguation block for a Hydra device. Invalid value -> " + blockNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
						}
					}
					else
					{
						throw new AudiologyException("Unable to determine active EEPROM_WirelessConfiguation block for a Hydra device. Unable to locate RAM_CM3EEPROMInformation block");
					}
					return activeConfigurationBlock;
            case MemoryTypeID.EEPROM_WirelessAccessoryVolumeControl:
            case MemoryTypeID.RAM_WirelessAccessoryVolumeControl:
                    return memoryTypeID;
				default:
					// For beep-to-BC-only aids, a RAM indicator block the firmware lacks is
					// replaced by the EEPROM indicator block of the same name suffix. If that
					// block is also missing, this throws.
					if (Definition.SupportsAudiologyFeature(AudiologyFeature.BeepTonesToBCOnly))
					{
						var ueng = EngineeringInstrument;
						if(memoryTypeID.ToString().Contains("RAM_Indicator") 
							&& !ueng.FirmwareData.MemoryBlockExists(memoryTypeID) )
						{
							var newMemoryType = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID),
											memoryTypeID.ToString().Replace("RAM_Indicator", "EEPROM_Indicator"));
							if (!ueng.FirmwareData.MemoryBlockExists(newMemoryType))
							{
								throw new Exception(string.Format(
										System.Globalization.CultureInfo.InvariantCulture,
										"This should never happen. Memory Block {0} should exist", newMemoryType));
							}
							return newMemoryType;
						}
					}
					return memoryTypeID;
			}
		}

		/// <summary>
		/// Get Memory Type
		/// </summary>
		/// <param name="memoryTypeID">Provides the Memory Type for the Memory Type ID</param>
		/// <param name="paramID">The parameter identifier for the memory</param>
		/// <returns>The Memory Type from the passed in Memory Type ID</returns>
		public override MemoryTypeID GetMemoryType(MemoryTypeID memoryTypeID, ParamIdentifier paramID)
		{
			// Some parameters live in a different block than the one they are requested from. The
			// model information parameter is in memory 1, the listed VAD delay and priority
			// parameters are in the VAD levels block, and the build-factor subjective parameters
			// are in the decay block. Everything else uses the block-only mapping.
			switch (memoryTypeID)
			{
				case MemoryTypeID.RAM_Indicator:
				case MemoryTypeID.RAM_Feature:
					if (paramID == ParamIdentifier.ModelInformation)
					{
						return MemoryTypeID.RAM_Memory1;
					}
					break;
				case MemoryTypeID.RAM_VAD:
				case MemoryTypeID.EEPROM_VAD:
					if ((paramID == ParamIdentifier.PDMDelayMaximumSetting) || (paramID == ParamIdentifier.VSELVoicePriorityEnabled)
						 || (paramID == ParamIdentifier.PDMDelayMinimumSetting) || (paramID == ParamIdentifier.PDMDelayDefaultSetting)
						 || (paramID == ParamIdentifier.VSELVoicePriorityLevel))
					{
						return MemoryTypeID.RAM_VAD_Levels;
					}
					break;
				case MemoryTypeID.RAM_BuildFactor:
					if ((paramID == ParamIdentifier.BuildFactorSubj)
						 || (paramID == ParamIdentifier.BuildFactorSubjUnits))
					{
						return MemoryTypeID.RAM_Decay;
					}
					break;
			}
			return GetMemoryType(memoryTypeID);
		}

		/// <summary>
		/// Get Memory Type for ParamIdentifierAcoustic.  Subject to the same limits as GetMemoryType for ParamIdentifier,
		/// but cannot consider values from AcousticParamIdentifier.
		/// </summary>
		/// <param name="memoryTypeID">Provides the Memory Type for the Memory Type ID</param>
		/// <param name="acousticParamID">The ParamIdentifierAcoustic for the parameter for the memory</param>
		/// <returns>The Memory Type from the passed in Memory Type ID</returns>
		public override MemoryTypeID GetMemoryType(MemoryTypeID memoryTypeID, ParamIdentifierAcoustic acousticParamID)
		{
			// Acoustic parameters get only the block-level mapping, with no per-parameter
			// redirection.
			return GetMemoryType(memoryTypeID);
		}
		#endregion
		#region Parameter Maps
		/// <summary>
		/// Get Param ID 
		/// </summary>
		/// <param name="paramID">The parameter identifier for the parameter</param>
		/// <returns>The Param ID</returns>
		public override ParamIdentifier GetParamID(ParamIdentifier paramID)
		{
			if (paramID == ParamIdentifier.BatteryVoltage)
			{
				return ParamIdentifier.BatteryVoltage;
			}
			return paramID;
		}

		#endregion Parameter Maps

		#region Parameter checks
		/// <summary>
		/// Check for Param Available in a Memory
		/// </summary>
		/// <param name="memoryTypeID">Memory Type</param>
		/// <param name="paramID">The parameter identifier for the parameter </param>
		/// <returns>Boolean value availability of the requested parameter.</returns>
		private static bool ParamAvailable(MemoryTypeID memoryTypeID, ParamIdentifierAcoustic paramID)
		{
			switch (memoryTypeID)
			{
				case MemoryTypeID.RAM_High:
				case MemoryTypeID.RAM_VAD:
				case MemoryTypeID.RAM_Indicator:
				case MemoryTypeID.EEPROM_Memory1:
				case MemoryTypeID.EEPROM_Memory2:
				case MemoryTypeID.EEPROM_Memory3:
				case MemoryTypeID.EEPROM_Memory4:
				case MemoryTypeID.EEPROM_VAD:
					// Both this acoustic parameter and the one numbered 245 are kept out of undo.
					// ParamAvailable returns false for them in these blocks, so every get or set
					// through this class gives 0 or is skipped.
					if ((paramID == ParamIdentifierAcoustic.MemoryChangeBeepTonesFIR) || (int)paramID == 245)
					{
						//remove the Memory Change Beep FIR and the Data Log parameters from the Undo List
						return false;
					}
					break;
			}

			return true;
		}

		/// <summary>
		/// Parameters listed here are treated as unavailable when addressed through the indicator,
		/// EEPROM memory or EEPROM VAD blocks. Getters then return 0, definition lookups return
		/// null and setters do nothing. The same parameter in any other block passes through.
		/// </summary>
		private static bool ParamAvailable(MemoryTypeID memoryTypeID, ParamIdentifier paramID)
		{
            if (memoryTypeID == MemoryTypeID.RAM_Indicator || memoryTypeID == MemoryTypeID.EEPROM_Memory1 ||
				memoryTypeID == MemoryTypeID.EEPROM_Memory2 || memoryTypeID == MemoryTypeID.EEPROM_Memory3 || memoryTypeID == MemoryTypeID.EEPROM_Memory4 ||
				memoryTypeID == MemoryTypeID.EEPROM_VAD)
			{
				switch (paramID)
				{
                    case ParamIdentifier.SilentDiggitTransitionLevel:
                    case ParamIdentifier.SilentDiggitTransitionWidth:
                    case ParamIdentifier.CommonChannelClipLevelReference:
                    case ParamIdentifier.MemoryChangeBeepTonesLevel:
                    case ParamIdentifier.DataLoggingDstProxyEnable:
                    case ParamIdentifier.TelephoneBeepTonesLevel:
                    case ParamIdentifier.SilentManualsEnableFlag:
                    case ParamIdentifier.PONR_FeedbackBurstLevel:
                    case ParamIdentifier.FIRClipVoiceDetectionEnabled:
                    case ParamIdentifier.WhiteNoiseGeneratorLevel:
                    case ParamIdentifier.MomentaryVoiceDetectionEnabled:
                        return false;
				}
			}
			return true;
		}

		#endregion

		#region Parameter Maps...
		private ParamIdentifier SubjectiveSpaceParameterTranslation(ParamIdentifier paramID)
		{
            // The translation applies only when the subjective-space block lacks the requested
            // parameter. Gain, MPO and the two roll-off parameters are then read from the splitter
            // corner and roll-off parameters. When the parameter exists, it is used as requested.
            if (!m_engineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.RAM_SubjectiveSpace, paramID, 0))
			{
				switch (paramID)
				{
					case ParamIdentifier.Gain:
						return ParamIdentifier.SSplitterFilterMinimumCornerFrequency;
					case ParamIdentifier.MPO:
						return ParamIdentifier.SSplitterFilterMaximumCornerFrequency;
					case ParamIdentifier.SplitterFilterMinimumRollOff:
						return ParamIdentifier.SSplitterFilterMinimumRollOff;
					case ParamIdentifier.SplitterFilterMaximumRollOff:
						return ParamIdentifier.SSplitterFilterMaximumRollOff;
					default:
						return paramID;
				}
			}
			return paramID;
		}
		#endregion

		public override void BeginModelChangedAndAdjPosChangedEventSuppression(int memoryIndex)
		{
			base.BeginModelChangedAndAdjPosChangedEventSuppression(memoryIndex);
			// MaxOutput min-max measurement and the channel-constraint suppression are started
			// after the base suppression, and ended after the base ends it. Every channel must
			// have a MaxOutput adjustment.
			foreach (var channel in GetMemory(memoryIndex).Channels)
			{
				var adjustment = channel.Adjustments["MaxOutput"] as IMinMaxMeasurableAdjustment;
				adjustment.BeginMinMaxMeasurement();
			}
			
			//channel constraints...
			this.GetAdjacentChannelConstraintEnforcer().BeginEnforcementSuppressionScope();
		}

		public override void EndModelChangedAndAdjPosChangedEventSuppression(int memoryIndex)
		{
			base.EndModelChangedAndAdjPosChangedEventSuppression(memoryIndex);

			foreach (var channel in GetMemory(memoryIndex).Channels)
			{
				var adjustment = channel.Adjustments["MaxOutput"] as IMinMaxMeasurableAdjustment;
				adjustment.EndMinMaxMeasurement();
			}

			//channel constraints...
			this.GetAdjacentChannelConstraintEnforcer().EndEnforcementSuppressionScope();
		}

		

		/// <summary>
		/// This is raised after the last adjustment in an Adjustment Change Transaction changes.
		/// Overridden to refresh the voice indicators and self learning after gain changes before calling the base implementation.
		/// </summary>
		/// <param name="anyAdjustmentActuallyChangedThisSequence">Whether any Adjustment in this transaction actually changed the value of the
		///  connnection param that the Adjustment referred to.</param>
		protected override void OnEndAdjustmentChangeTransaction(bool anyAdjustmentActuallyChangedThisSequence)
		{
			if (anyAdjustmentActuallyChangedThisSequence && (!SuppressFiringAdjustmentPositionChangeSequenceFinished()))
			{
				// The transaction counter is raised while the indicators are refreshed. Adjustment
				// changes made by the refresh are then treated as part of a transaction, and the
				// counter is restored even on failure.
				m_countCurrentlyInAdjustmentsChangeTransaction++;
				try
				{
					MoveVoiceIndicatorsAtGainOrMaxOutputChangeAtEndOfTransaction();
				}
				finally
				{
					m_countCurrentlyInAdjustmentsChangeTransaction--;
				}
			}

			base.OnEndAdjustmentChangeTransaction(anyAdjustmentActuallyChangedThisSequence);
		}

		/// <summary>
		/// Record a movement of the GAIN or MAXO for this instrument and indicate which memory these adjustments were for
		/// so that later we can recalculate the voice indicator self learning for the memory and not others.  This will prevent
		/// slide oscillations where each hearing instrument oscillates against the other as the TwoModeGainAndMaximumOutput system forces
		/// them both to have the same gain, but yet their voice indicator self learning is permitted to be different because of their
		/// fundamentally different sensitivities, and when one is moved, it affects the other, and it will "Fight" with the other.
		/// </summary>
		public void RecordGainMovement(int memoryIndex)
		{
			// Memories are flagged here and refreshed once when the transaction ends. Only flagged
			// memories have self learning recalculated.
			m_gainOrMaxOutputHasMovedForThisTx = true;
			
			if (m_gainMovedByMemory == null)
			{
				m_gainMovedByMemory = new Dictionary<int, bool>();
			}

			m_gainMovedByMemory[memoryIndex] = true;
		}

		/// <summary>
		/// At the end of the AdjustmentChangeTransaction, refreshes the voice indicators and the self learning of the memories
		/// whose gain or maximum output has moved.
		/// </summary>
		private void MoveVoiceIndicatorsAtGainOrMaxOutputChangeAtEndOfTransaction()
		{
			if (m_gainOrMaxOutputHasMovedForThisTx)
			{
				CommonAdjustmentFunctions.RefreshVoiceIndicatorsAfterGainChange(this);

				foreach (var memory in GetAllMemories())
				{
					// Flags are cleared after use so the next transaction starts clean.
					if (m_gainMovedByMemory.ContainsKey(memory.MemoryIndex) && (m_gainMovedByMemory[memory.MemoryIndex]))
					{
						CommonAdjustmentFunctions.RefreshSelfLearningAfterGainChange(this, memory.MemoryIndex);
						m_gainMovedByMemory[memory.MemoryIndex] = false;
					}
				}

				m_gainOrMaxOutputHasMovedForThisTx = false;
			}
		}

		protected override void PostUndoDeserializeActions(byte[] blobState)
		{
			CommonAdjustmentFunctions.RefreshVoiceIndicatorsAfterGainChange(this);
			// After undo, the other side's indicator and alert state is also recalculated, when
			// there is another side.
			var otherSide = ((this as IAudiologyInstrument).GetOtherSideInstrument());
			if (otherSide != null)
			{
				CommonAdjustmentFunctions.CalculateAvailableIndicatorAndAlertState(otherSide, false, new List<IndicatorID>());
			}
		}

		protected override void SetThresholdsToDefault(int memoryIndex)
		{
			foreach (var channel in GetMemory(memoryIndex).Channels)
			{
				var adj = channel.Adjustments["LowThreshold"];
				if (adj != null)
				{
					((IPositionAdjustment)adj).Position = ((HIALowThresholdAdjustment)adj).GetDefaultLTASSPosition();
				}
			}
		}

		#region Properties
		/// <summary>
		/// Determines if the firmware version on the hearing aid is the second version released for the Tatra1 platform or higher.
		/// </summary>
		protected bool isTatra1_2OrHigherInstrument
		{
			get
			{
				return HIAInstrumentBuilder.IsTatraFirmwareVersionOnInstrumentHigherThan1_1(this);
			}
		}

		protected bool isEvanstonFirmwareOrHigher
		{
			get
			{
				return HIAInstrumentBuilder.IsEvanstonFirmwareVersionOrHigher(this);
			}
		}

		protected bool IsFlorenceFirmwareVersionOrHigher
		{
			get
			{
				return HIAInstrumentBuilder.IsFlorenceFirmwareVersionOrHigher(this);
			}
		}

		public override SortedList<int, int[]> VerifyComfortFrequencyChannelIndexMap
		{
			get
			{
				SortedList<int, int[]> vcMap =  base.VerifyComfortFrequencyChannelIndexMap;

				AcousticPlumbingItem plumbingItem = this.Model.AcousticPlumbingItem;

				// For open plumbing, entries below 1000 Hz are dropped. For example, keys 500,
				// 1000 and 2000 keep only 1000 and 2000.
				if ((plumbingItem != null) && plumbingItem.IsOpen)
				{
					SortedList<int, int[]> virtualMap = new SortedList<int, int[]>();

					for (int i = 0; i < vcMap.Count; i++)
					{
						var key = vcMap.Keys[i];
						if (key >= 1000)
						{
							virtualMap.Add(key, vcMap.Values[i]);
						}
					}

					return virtualMap;
				}
				else
				{
					return vcMap;
				}

			}
		}
		#endregion Properties

		/// <summary>
		/// Clears the given Rechargeable Battery Flag. Needed so that the DSPM doesn't keep the "recently-used rechargeable battery wizard" active after use.
		/// </summary>
		public override void ClearRechargeableBattHasBeenUsedFlag()
		{
			if (m_engineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.RAM_Feature, ParamIdentifier.BatteryHasBeenUsed, 0))
			{
				// The flag is cleared only where the firmware has the parameter.
				SetParamValue(MemoryTypeID.RAM_Feature, ParamIdentifier.BatteryHasBeenUsed, 0 , (int)YesNoUnknown.No, false);
			}
		}

		/// <summary>
		/// Saves the AutoAcclimatization Algorithm internal calculations state
		/// This state will be used to restart the AutoAcc process when used in Fitting Session
		/// It simulates the running state in onBoard
		/// </summary>
		public override void SaveFullAutoAccState()
		{
			if (Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
			{
				var instrument = FeatureBuilder.GetFeature<IAutoAcclimatizationFeature>();
				instrument.SaveFullAutoAccState();
			}
		}

		/// <summary>
		/// Restores the AutoAcclimatization Algorithm internal calculations to the state that was saved earlier
		/// This state was saved for restart the AutoAcc process when used in Fitting Session
		/// </summary>
		public override void RestoreFullAutoAccState()
		{
			if (Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
			{
				var instrument = FeatureBuilder.GetFeature<IAutoAcclimatizationFeature>();
				instrument.RestoreFullAutoAccState();
			}
		}

		/// <summary>
		/// After the DSPM semantics of Gain (+BAO offset) and MAXO (+BAO offset) are established, this adjusts them back to a DSP semantics
		/// one final time for sending to the DSP by subtracting the BAO offset from the Gain and MPO firmware parameters of every memory.
		/// </summary>
		/// <param name="DSPChannelCount">The number of DSP channels being used.</param>
		public virtual void SubtractGainOffsetsFromFinalSettingsOnStopAutoAcc(int DSPChannelCount)
		{
            // This subtracts the per-channel offset from both Gain and MPO in every memory. For
            // example, gain 30 with offset 5 becomes 25. Running it twice subtracts the offset
            // twice.
            foreach (var memories in GetAllMemories())
            {
				MemoryTypeID firmwareMem = CommonAdjustmentFunctions.GetFirmwareMemory(memories.MemoryIndex);

				for (int doneInner = 0; doneInner < DSPChannelCount; doneInner++)
				{
					//Gain (+BAO)
					double baoOffset = GetParamValue(MemoryTypeID.RAM_MOControlDsm, ParamIdentifier.MaxOutputBAOOffset, doneInner);
					double changeThisValue = GetParamValue(firmwareMem, ParamIdentifier.Gain, doneInner);
					SetParamValue(firmwareMem, ParamIdentifier.Gain, doneInner, changeThisValue - baoOffset, false);
					changeThisValue = GetParamValue(firmwareMem, ParamIdentifier.MPO, doneInner);
					SetParamValue(firmwareMem, ParamIdentifier.MPO, doneInner, changeThisValue - baoOffset, false);
				}
			}
		}

		public override void MatrixChangeRefresh()
		{
			base.MatrixChangeRefresh();
			if (FeatureBuilder != null)
			{
				var callMeBackOnChange =
					this.FeatureBuilder.GetFeatureNotificationCenter<IInstrumentMatrixChangedNotification>();
				if (callMeBackOnChange != null)
				{
					callMeBackOnChange.BroadcastInstrumentMatrixChangedNotification();
				}
			}
		}

		public override void RestoreNFMIInstrumentAddress(string cachedNFMIInstrumentAddress)
		{
			int id;
			// Nothing is written unless the cached text is an integer and the firmware has the
			// NFMI device id parameter.
			if ((Int32.TryParse(cachedNFMIInstrumentAddress, NumberStyles.Integer, CultureInfo.InvariantCulture, out id)) && EngineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.EEPROM_PairedDeviceBlock, ParamIdentifier.NFMIDeviceId, 0))
			{
				SetParamValue(MemoryTypeID.EEPROM_PairedDeviceBlock, ParamIdentifier.NFMIDeviceId, id);
				FireParameterDataChanged();
			}
		}
	}
}
