using InspireStringEnums;
using Zenrovio.Framework;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Serialization;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
	/// <summary>
	/// The HIA builder members that all Tatra families share: reading a serialized instrument
	/// (the XML of <see cref="XmlTatraInstrumentSerializer"/> or the bytes of the fast
	/// serializer), the channels and bands laid on the crossover frequencies, and the gain
	/// multi-adjustments.
	/// </summary>
	public abstract partial class TatraInstrumentBuilder
	{
		#region Deserializing

		/// <summary>The firmware configuration in the SectionFirmwareConfig element.</summary>
		public override IFirmwareConfiguration DeserializeFirmwareConfig(string serializedData)
		{
			return new HiaFirmwareConfiguration(FirmwareConfig.Deserialize(FindSection(serializedData, SectionFirmwareConfig).InnerXml));
		}

		/// <summary>The fitting MDA in the SectionFittingMDA element; null when it is not a V1 MDA.</summary>
		public override IFittingMda DeserializeFittingMDA(string serializedData)
		{
			return FittingMdaBase.CreateFromXml(ExtractNodeReaderForFittingMDA(serializedData)) as IFittingMdaV1;
		}

		public override IAudiologyInstrument DeserializeInstrument(string serializedData, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition)
		{
			return DeserializeInstrument(serializedData, DeserializeFirmwareConfig(serializedData), firmwareDefinitionType);
		}

		public override IAudiologyInstrument DeserializeInstrument(string serializedData, IFirmwareConfiguration fwConfig, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition)
		{
			IFittingMda fittingMDA = DeserializeFittingMDA(serializedData);
			IAudiologyIdentityMda identity = DeserializeIdentityMDA(serializedData);
			AudiologyInstrumentConfig config = AudiologyInstrumentBuilder.ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(identity, fittingMDA);
			// The instrument reads its own sections (TatraInstrument.DeserializeDataWithNoMDAsInto) from the same XML.
			return DeserializeInstrumentOnBehalfOfSubclasses(config, identity, fittingMDA, fwConfig, serializedData, firmwareDefinitionType);
		}

		/// <summary>
		/// An instrument from the bytes of the fast serializer: a serialized-instrument container
		/// holding the Tatra parts.
		/// </summary>
		public override IAudiologyInstrument DeserializeInstrument(byte[] serializedData)
		{
			FastTatraSerializedData data = FastTatraSerializedData.FromSerializedInstrumentContainer(serializedData);
			IFittingMda fittingMDA = FittingMdaBase.CreateFromBuffer(new ByteBuffer(data.FittingMda)) as IFittingMdaV1;
			IAudiologyIdentityMda identity = AudiologyIdentityMdaBase.CreateFromBuffer(new ByteBuffer(data.AudiologyIdentity)) as IAudiologyIdentityMdaV1;
			AudiologyInstrumentConfig config = AudiologyInstrumentBuilder.ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(identity, fittingMDA);
			IFirmwareConfiguration fwConfig = new HiaFirmwareConfiguration(FirmwareConfig.Deserialize(data.Engineering.FirmwareConfig));
			return DeserializeInstrumentOnBehalfOfSubclasses(config, identity, fittingMDA, fwConfig, data);
		}

		#endregion

		#region Channels and bands

		/// <summary>Each channel takes the range of the crossover entry of its index.</summary>
		protected override void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency)
		{
			HIAChannelFrequency crossover = CrossoverFrequencies[channelIndex];
			lowFrequency = crossover.LowFrequency;
			highFrequency = crossover.HighFrequency;
		}

		/// <summary>
		/// Each band takes the range of the crossover entry of its index, shown at the firmware's
		/// displayed channel centre (the middle of the range where the frequency set has none).
		/// </summary>
		protected override Band CreateBand(int index, HIABandAdjustment innerBandAdjustment, IMemory parentMemory)
		{
			GetChannelFrequencies(index, out int lowFrequency, out int highFrequency);
			int[] displayedCentres = parentMemory.ParentInstrument.Model.FrequencySetProvider.FirmwareChannelCenterDisplayedFrequencies;
			int displayFrequency = displayedCentres != null && index < displayedCentres.Length ? displayedCentres[index] : (lowFrequency + highFrequency) / 2;
			return new Band(index, highFrequency, lowFrequency, displayFrequency, innerBandAdjustment, parentMemory);
		}

		#endregion

		#region Multi-adjustments

		protected override MultiAdjustmentBase CreateOverallGainMultiAdjustment(IMemory parentMemory)
		{
			return new TatraGainMultiAdjustment(parentMemory, "OverallGain", AudiologyStringKeys.Roxo1_OverallGainMulti_Name, AudiologyStringKeys.Roxo1_OverallGainMulti_ToolTip);
		}

		protected override MultiAdjustmentBase CreateLowFreqGainMultiAdjustment(IMemory parentMemory)
		{
			return new TatraGainMultiAdjustment(parentMemory, "LowFrequencyGain", AudiologyStringKeys.Roxo1_LowFrequencyGainMulti_Name, AudiologyStringKeys.Roxo1_LowFrequencyGainMulti_ToolTip);
		}

		protected override MultiAdjustmentBase CreateHighFreqGainMultiAdjustment(IMemory parentMemory)
		{
			return new TatraGainMultiAdjustment(parentMemory, "HighFrequencyGain", AudiologyStringKeys.Roxo1_HighFrequencyGainMulti_Name, AudiologyStringKeys.Roxo1_HighFrequencyGainMulti_Name);
		}

		protected override MultiAdjustmentBase CreateUltraLowFreqGainMultiAdjustment(IMemory parentMemory)
		{
			return new TatraGainMultiAdjustment(parentMemory, "UltraLowFrequencyGain", AudiologyStringKeys.Roxo1_UltraLowFrequencyGainMulti_Name, AudiologyStringKeys.Roxo1_UltraLowFrequencyGainMulti_ToolTip);
		}

		#endregion

		#region Adjustments no Tatra file gives

		// The Tatra families have none of these adjustments.
		protected override HIASingleMicNoiseReductionAdjustment CreateHIASingleMicNoiseReductionAdjustment(IAudiologyInstrument ai) => null;

		protected override HIAWhoopManagementEnabled CreateWhoopManagementEnabledAdjustment(IAudiologyInstrument ai) => null;

		protected override HIADTMFRemoteProgrammingEnable CreateDTMFRemoteProgrammingEnableAdjustment(IAudiologyInstrument ai) => null;

		protected override HIADTMFRemoteProgrammingStartSessionFirstKey CreateDTMFRemoteProgrammingStartSessionFirstKeyAdjustment(IAudiologyInstrument ai) => null;

		protected override HIADTMFRemoteProgrammingStartSessionSecondKey CreateDTMFRemoteProgrammingStartSessionSecondKeyAdjustment(IAudiologyInstrument ai) => null;

		protected override HIADirectAudioInputAdvanced CreateDirectAudioInputAdvancedAdjustment(AudiologyInstrumentDefinition definition) => null;

		protected override HIADynamicAdvantageForDAIAdvancedAdjustment CreateDynamicAdvantageForDAIAdvAdjustment(AudiologyInstrumentDefinition definition) => null;

		protected override HIALowThresholdAdjustment CreateLowThreshholdAdjustment(IAudiologyInstrument ai) => null;

		protected override HIALowThresholdPresetsAdjustment CreateLowThreshholdPresetAdjustment(AudiologyInstrumentDefinition definition) => null;

		protected override HIALowThresholdPresetsActiveAdjustment CreateLowThreshholdPresetsActiveAdjustment(AudiologyInstrumentDefinition definition) => null;

		#endregion
	}
}
