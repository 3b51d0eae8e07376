using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Framework;
using System.Linq;
using Zenrovio.Hia.Engineering;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.TargetGeneration;
using log4net;
using InspireStringEnums;
using Zenrovio.Translation;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Engineering.Firmware.Specification;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia {
	public abstract partial class HIAInstrument : AudiologyInstrumentBase {
		protected static readonly ILog m_log = LogManager.GetLogger(typeof(HIAInstrument));
		private static bool _mfgSettingsMessageHasBeenShown = false;
		[Flags]
		protected enum FeatureOfAI {
			None = 0x00,
			MultiMemory2 = 0x02,
			MultiMemory4 = 0x04,
			SingleMemory = 0x08,
			Directional = 0x10,
			AutomaticTelephoneResponse = 0x20,
			InductionCoil = 0x40,
			AutomaticTelecoil = 0x80,
			ProgrammableTelecoil = 0x100,
			MultiMemory4WithInductionCoil = MultiMemory4 | InductionCoil,
			MultiMemory4WithInductionCoilNoGMR = 0x104,
			PDIMultiMemory4WithInductionCoilNoGMR = 0x114,
			MultiMemory4WithATR = MultiMemory4 | AutomaticTelephoneResponse,
			PDIMultiMemory4 = 0x14,
			PDIMultiMemory4WithInductionCoil = 0x54,
			PDIMultiMemory4WithATR = 0x34,
			MultiMemory2WithATR = MultiMemory2 | AutomaticTelephoneResponse,
			PDIMultiMemory2WithATR = 0x32,
			MultiMemory2WithAUC = MultiMemory2 | AutomaticTelecoil,
			PDIMultiMemory2WithAUC = 0x92,
			// Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
			TriMic1 = 512,
			TriMic2 = 1024,
			Omni = 2048,
			SimMic = 4096,
			Telecoil = 8192,
			SoundOmni = 16384,
			SoundOmniFm = 32768,
			HearingAid = 65536,
			HearingAidFm = 131072,
			HearingAidOmni = 262144,
			HearingAidOmniFm = 524288,
			// Members that the Roxo base (Zenrovio.Hia.Audiology.InstrumentBase.Roxo) names.
			Front = 1048576,
			FrontAD = 2097152,
			Back = 4194304,
			SpeechBooster = 8388608,
			AdvancedIntelligence = 16777216,
			DAI = 33554432,
			FrontAD_Back = 67108864,
			FrontAD_FrontAD = 134217728
		}

		#region Remote Control functionality

		/// <summary>
		/// Override this in an HIAInstrument-derived class to provide an instrument-specific
		/// HIAInstrumentRemoteControlBehavior, should the base-type version not be sufficient.
		/// </summary>
		/// <returns>A new HIAInstrumentRemoteControlBehavior object.</returns>
		protected virtual HIAInstrumentRemoteControlBehavior DefaultHIAInstrumentRemoteControlBehaviorForThisInstrument() {
			// The address is built from the live High, Mid and Low parameters, read fresh on every
			// call.
			Func<HIAWirelessAddress> CurrentAddressCallback = delegate () {
				return new HIAWirelessAddress(
					Convert.ToUInt32(GetParamValue(MemoryTypeID.MEMORY_TYPE_LIVE, ParamIdentifier.PARAM_ID_WLRC_High)),
					Convert.ToUInt32(GetParamValue(MemoryTypeID.MEMORY_TYPE_LIVE, ParamIdentifier.PARAM_ID_WLRC_Mid)),
					Convert.ToUInt32(GetParamValue(MemoryTypeID.MEMORY_TYPE_LIVE, ParamIdentifier.PARAM_ID_WLRC_Low))
				);
			};

			Func<HIAWirelessAddress> DefaultAddressCallback = delegate () {
				// With the CPED or Lightning adapter enabled the default is the disabled address;
				// otherwise it is broadcast.
				if(CommonAdjustmentFunctions.IsCPEDOrLightningAdapterEnabled(this)) {
					return new HIAWirelessAddress(HIAInstrumentRemoteControlBehavior.DisabledAddress);
				} else {
					return new HIAWirelessAddress(HIAInstrumentRemoteControlBehavior.BroadcastAddress);
				}
			};

			Action<HIAWirelessAddress> SetCurrentAddressCallback = delegate (HIAWirelessAddress addy) {
				// All three address writes and the RAM update form one undo step; the finally
				// block ends the transaction even if a write throws.
				FireUndoTransactionBegin(AudiologyTranslator.GetString(AudiologyStringKeys.PasteWirelessAddresses));
				try { 
					SetParamValue(MemoryTypeID.MEMORY_TYPE_LIVE, ParamIdentifier.PARAM_ID_WLRC_Low, 0, addy.Low, false);
					SetParamValue(MemoryTypeID.MEMORY_TYPE_LIVE, ParamIdentifier.PARAM_ID_WLRC_Mid, 0, addy.Mid, false);
					SetParamValue(MemoryTypeID.MEMORY_TYPE_LIVE, ParamIdentifier.PARAM_ID_WLRC_High, 0, addy.High, false);
					// RAM is updated after the three parameters are written, so it sees the
					// complete new address.
					HowToSetRAMForRemoteControlChange(addy);
					FireParameterDataChanged();
				} finally {
					FireUndoTransactionEnd();
				}
			};
			return new HIAInstrumentRemoteControlBehavior(CurrentAddressCallback, SetCurrentAddressCallback, DefaultAddressCallback);
		}

		/// <inheritdoc cref="AudiologyInstrumentBase.InstrumentRemoteControlFeature"/>
		[Obsolete("This functionality is exposed as part of the InstrumentRemoteControlFeature property.")]
		public bool IsRemoteControlEnabled => InstrumentRemoteControlFeature.IsEnabled;

		/// <summary>Applies the emergency corrections.</summary>
		/// <param name="firm">The firm.</param>
		/// <remarks>This is a devide specific method that will not be kept from version to version and it will not be supported when it is dumped.</remarks>
		public static void ApplyEmergencyCorrections(IFirmwareData firm) {
			firm.ParameterValues.SetParamValue(MemoryTypeID.MEMORY_TYPE_CURRENT_VCTINN_PSEUDOWORD, ParamIdentifier.PARAM_ID_PtoL_GainLimit_Index, 0, 0.75);
		}

		/// <summary>
		/// Converts the four bytes of a number into ASCII text, most significant byte first.
		/// </summary>
		/// <param name="value">The value that needs converted.</param>
		/// <returns>The ASCII text held in the value, without leading NUL characters.</returns>
		public static string TranslateHybridCircuitCode(double value) {
			System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
			// The value is truncated to an unsigned integer before its bytes are split; any
			// fractional part is lost.
			uint ui = (uint)value;
			byte[] byteVan = new byte[4];
			uint checkMask = 0xff000000;
			int bitSlide = 24;
			// Byte 0 takes bits 24-31, byte 3 bits 0-7. Example: 0x41424344 gives the bytes 41 42
			// 43 44 in that order.
			for (int i = 0; i < 4; i++) {
				byteVan[i] = (byte)((ui & checkMask) >> bitSlide);
				bitSlide -= 8;
				checkMask >>= 8;
			}
			// Only leading NULs are trimmed, so a code shorter than four characters loses its
			// padding at the front; trailing NULs stay.
			return encoding.GetString(byteVan).TrimStart(new char[] { '\0', });
		}
		#endregion

		public bool IsMemorySetToDirectional(int memoryIndex) {
			IMemory memory = GetMemory(memoryIndex);
			// Position 1 of the Directionality adjustment counts as directional; a missing memory
			// or adjustment gives false.
			if (memory != null && memory.Adjustments["Directionality"] != null && ((IPositionAdjustment)memory.Adjustments["Directionality"]).Position == 1) {
				return true;
			}
			return false;
		}

		#region IHIAInstrumentCore onlys...

		/// <summary>
		/// Kick the ParameterDataChanged event for this instrument.
		/// </summary>
		public void FireParameterDataChanged() {
			ParameterDataChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Fires when a parameter has changed.
		/// </summary>
		public event EventHandler ParameterDataChanged;

		/// <summary>
		/// Kick the SoundPointRAMActiveDataChanged event for this instrument.
		/// </summary>
		public void FireSoundPointRAMActiveDataChanged() {
			SoundPointRAMActiveDataChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Fires when the MEMORY_TYPE_LIVE's ParamIdentifier.PARAM_ID_SP_RAM_SETTING parameter has changed.
		/// </summary>
		public event EventHandler SoundPointRAMActiveDataChanged;

		/// <summary>
		/// Fires when the HAVolumeControlLevel has changed.
		/// </summary>
		public event EventHandler<HAVolumeControlChangeEventArgs> HAVolumeControlLevelChanged;

		/// <summary>Occurs when ha volume control level changes.</summary>
		/// <param name="e">The e.</param>
		public void OnHAVolumeControlLevelChanged(HAVolumeControlChangeEventArgs e) {
			HAVolumeControlLevelChanged?.Invoke(this, e);
		}
		#endregion

		protected internal string GainSliderRange
		{
			get
			{
				// Spectra firmware is checked first, so it gets 60 whatever its family or matrix
				// gain.
				if(Definition.AudiologyInstrumentConfig.Firmware == Zenrovio.Hia.Audiology.Definition.Firmware.Spectra) {
					return "60";
				}
				if(Definition.AudiologyInstrumentConfig.ProductFamily.IsVelradexProductFamily())
				{
					return "80";
				}
				if (Definition.AudiologyInstrumentConfig.ProductFamily.IsTopazOneProductFamily()
					|| Definition.AudiologyInstrumentConfig.ProductFamily.IsTopazTwoProductFamily())
				{
					return "60";
				}
				// If matrix's gain is high enough, default to max, else min.
				if (Definition.AudiologyInstrumentConfig.Matrix.Gain >= 70)
				{
					return "80";
				}
				else
				{
					return "60";
				}
			}
		}

		/// <summary>
		/// When parameters are not present on firmware or parameters are not disabled this method sets the 'Include Custom Memory in Rotation setting
		/// for the "iOS" and "iOS stream" memories.
		/// </summary>
		public void SetIncludeCustomMemoryInRotationToDefault()
		{
			// Calls on devices without programmable or automatic telecoil throw
			// InvalidOperationException.
			if (!Definition.SupportsAudiologyFeature(AudiologyFeature.ProgrammableOrAutoTelecoil))
			{
				throw new InvalidOperationException();
			}

			if (Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer2_4GHz())
			{
				//Paris and newer use the adjustment instead of the raw parameters.
				if (Adjustments["IncludeCustomMemoryInRotation"] != null)
				{
					((IPositionAdjustment)Adjustments["IncludeCustomMemoryInRotation"]).Position = 0;
				}
			}
			else
			{
				//Older devices set the user option in both the current and persisted memory.
				SetParamValue(MemoryTypeID.MEMORY_TYPE_CURRENT, ParamIdentifier.PARAM_ID_UserOptions, (int)ParamIdentifierUserOptions.IOS_USER_OPTIONS_IncludeCustomParams, 1);
				SetParamValue(MemoryTypeID.MEMORY_TYPE_PERSISTED, ParamIdentifier.PARAM_ID_UserOptions, (int)ParamIdentifierUserOptions.IOS_USER_OPTIONS_IncludeCustomParams, 1);
			}
		}

		/// <summary>
		/// When parameters are not present on firmware this method copies the "Star Normal" memory to the "iOS" memory.
		/// </summary>
		public void CopyStarNormalToiOSTemporaryMemory()
		{
			if (!Definition.SupportsAudiologyFeature(AudiologyFeature.ProgrammableOrAutoTelecoil))
			{
				throw new InvalidOperationException();
			}
			int starNormalMemoryIndex = FindStarNormalMemoryIndex();
			string serializedData = EngineeringInstrument.SerializeParametersByMemoryType(GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(starNormalMemoryIndex)));
			EngineeringInstrument.DeserializeParameters(
				EngineeringInstrument.ConvertSerializationToMemoryType(MemoryTypeID.MEMORY_TYPE_IOS_TEMPORARY_MEMORY, serializedData),
				false
			);

			// The display flag is written only when this firmware defines it.
			if (GetParamDefinition(MemoryTypeID.MEMORY_TYPE_CURRENT, ParamIdentifier.PARAM_ID_USER_Memory_DisplayFlags, (int)ParamIdentifierUserMemoryDisplayFlag.iOS_IncludeCustomMemory) != null)
			{
				SetParamValue(MemoryTypeID.MEMORY_TYPE_CURRENT, ParamIdentifier.PARAM_ID_USER_Memory_DisplayFlags, (int)ParamIdentifierUserMemoryDisplayFlag.iOS_IncludeCustomMemory, 1);
				SetParamValue(MemoryTypeID.MEMORY_TYPE_PERSISTED, ParamIdentifier.PARAM_ID_USER_Memory_DisplayFlags, (int)ParamIdentifierUserMemoryDisplayFlag.iOS_IncludeCustomMemory, 1);
			}
			// The memory count is taken after the copy and written to both current and persisted
			// memory, so the two agree.
			SetParamValue(MemoryTypeID.MEMORY_TYPE_CURRENT, ParamIdentifier.PARAM_ID_NumUserMemories, GetAllMemories().Count());
			SetParamValue(MemoryTypeID.MEMORY_TYPE_PERSISTED, ParamIdentifier.PARAM_ID_NumUserMemories, GetAllMemories().Count());

		}

		/// <summary>
		/// When parameters are not present on firmware this method disables the "iOS" memory.
		/// </summary>
        public void DisableiOSTemporaryMemory()
		{
			if (!Definition.SupportsAudiologyFeature(AudiologyFeature.ProgrammableOrAutoTelecoil))
			{
				throw new InvalidOperationException();
			}
			// The user option is cleared in both current and persisted memory so that both agree.
			SetParamValue(MemoryTypeID.MEMORY_TYPE_CURRENT, ParamIdentifier.PARAM_ID_UserOptions, (int)(ParamIdentifierUserOptions.IOS_USER_OPTIONS_IncludeCustomParams), 0);
			SetParamValue(MemoryTypeID.MEMORY_TYPE_PERSISTED, ParamIdentifier.PARAM_ID_UserOptions, (int)(ParamIdentifierUserOptions.IOS_USER_OPTIONS_IncludeCustomParams), 0);

			if (GetParamDefinition(MemoryTypeID.MEMORY_TYPE_CURRENT, ParamIdentifier.PARAM_ID_USER_Memory_DisplayFlags, (int)ParamIdentifierUserMemoryDisplayFlag.iOS_IncludeCustomMemory) != null)
			{
				SetParamValue(MemoryTypeID.MEMORY_TYPE_CURRENT, ParamIdentifier.PARAM_ID_USER_Memory_DisplayFlags, (int)ParamIdentifierUserMemoryDisplayFlag.iOS_IncludeCustomMemory, 0);
				SetParamValue(MemoryTypeID.MEMORY_TYPE_PERSISTED, ParamIdentifier.PARAM_ID_USER_Memory_DisplayFlags, (int)ParamIdentifierUserMemoryDisplayFlag.iOS_IncludeCustomMemory, 0);
			}

		}

		/// <summary>
		/// When parameters are not present on firmware this method sets the translated temporary memory name for ParamIdentifier.PARAM_ID_USER_MEMORY_NAME.
		/// </summary>
		public void SetiOSTemporaryMemoryName()
		{
			var iosTempMemoryName = AudiologyTranslator.GetString(AudiologyStringKeys.iOSTempMemory);
			SetParamStringValue(
				MemoryTypeID.MEMORY_TYPE_IOS_MEMORY_NAMES,
				ParamIdentifier.PARAM_ID_USER_MEMORY_NAME,
				iosTempMemoryName);
		}

		/// <summary>
		/// When parameters are not present on firmware this method sets the translated auto stream memory name for ParamIdentifier.PARAM_ID_USER_Memory_SetDefautName.
		/// </summary>
		public override void SetiOSAutoStreamMemoryName()
		{
			var iosTempMemoryName = AudiologyTranslator.GetString(AudiologyStringKeys.iOSASTempMemory);
			SetParamStringValue(
				MemoryTypeID.MEMORY_TYPE_IOS_MEMORY_NAMES,
				ParamIdentifier.PARAM_ID_USER_Memory_SetDefautName,
				iosTempMemoryName
				);

		}

		/// <summary>
		/// Resolves a mismatch of the ASHA/LEA streaming settings between this device and the other device.
		/// Only applies when both devices are Rome or newer. For each custom and auto stream memory, every supported
		/// streaming parameter whose value differs between the two devices is reset to 0 on both devices.
		/// </summary>
		/// <param name="otherSideAudiologyInstrument">the datamodel of the other side (when paired) or the same side audiology instrument when not paired</param>
		public override void ResolveASHAAndLEAStreamingMismatch(IAudiologyInstrument otherSideAudiologyInstrument)
		{
			// Both sides must be Rome or newer; if either is not, nothing is changed on either
			// side.
			if (!Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ() || 
				!otherSideAudiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ())
			{
				return;
			}
			// The other side must be an HIAInstrument, or this cast throws.
			HIAInstrument otherSide = (HIAInstrument)otherSideAudiologyInstrument;

			var memTypeIds = new[] { MemoryTypeID.MEMORY_TYPE_CUSTOMMEMORY_STORE, MemoryTypeID.MEMORY_TYPE_AUTOSTREAMMEMORY_STORE };
			var paramIds = new[] { ParamIdentifier.PARAM_ID_USER_ASHA_StreamingMode, ParamIdentifier.PARAM_ID_ASHA_Mode };

			bool mismatchFixed = false;

			foreach (var memType in memTypeIds)
			{
				foreach (var paramId in paramIds)
				{
					// Support is checked only on this device, so the other side is assumed to
					// define the same parameters.
					bool deviceSupportsTest = GetParamDefinition(memType, paramId, 0) != null;
					if (deviceSupportsTest && GetParamValue(memType, paramId) != otherSide.GetParamValue(memType, paramId))
					{
						// A mismatch is resolved by setting 0 on both sides, whichever value
						// either side held.
						SetParamValue(memType, paramId , 0);
						otherSide.SetParamValue(memType, paramId, 0);
						mismatchFixed = true;
					}
				}
			}
			//only refresh the UI if we actually did a correction
			if (mismatchFixed) {
				FireParameterDataChanged();
				otherSide.FireParameterDataChanged();
			}
		}



		/// <summary>
		/// Gets the name for a specified instrument using the instrument memory index.
		/// </summary>
		/// <param name="memoryIndex">Index of the instrument memory.</param>
		/// <returns>The name for the instrument.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">Device does not contain a memoryIndex of {0}.</exception>
		public string GetiOSMemoryName(int memoryIndex)
		{
			ParamIdentifier paramId;

			// Indices 0 to 3 are the user memories, 4 the temporary memory and 5 the auto stream
			// memory; any other index throws.
			switch (memoryIndex)
			{
				case 0:
					paramId = ParamIdentifier.PARAM_ID_USER_MEMORY_NAME1;
					break;
				case 1:
					paramId = ParamIdentifier.PARAM_ID_USER_MEMORY_NAME2;
					break;
				case 2:
					paramId = ParamIdentifier.PARAM_ID_USER_MEMORY_NAME3;
					break;
				case 3:
					paramId = ParamIdentifier.PARAM_ID_USER_MEMORY_NAME4;
					break;
				case 4:
					paramId = ParamIdentifier.PARAM_ID_USER_MEMORY_NAME;
					break;
				case 5:
					paramId = ParamIdentifier.PARAM_ID_USER_Memory_SetDefautName;
					break;
				default:
					throw new ArgumentOutOfRangeException(string.Format(
						CultureInfo.InvariantCulture,
						"Device does not contain a memoryIndex of {0}",
						memoryIndex)
					);
			}
			return GetParamStringValue(MemoryTypeID.MEMORY_TYPE_IOS_MEMORY_NAMES, paramId);

		}

		public void SetMemoryValues(MemoryTypeID memoryTypeID, uint byteOffset, byte[] writeBytes) {
			EngineeringInstrument.SetMemoryValues(memoryTypeID, byteOffset, writeBytes);
		}

		/// <summary>
		/// Sets the parameter string value.
		/// </summary>
		/// <param name="memory">The memory.</param>
		/// <param name="param">The parameter.</param>
		/// <param name="value">The value.</param>
		/// <param name="suffix">The text appended after the value.</param>
		/// <exception cref="System.ArgumentException"></exception>
		public void SetParamStringValue(MemoryTypeID memory, ParamIdentifier param, string value, string suffix = null) {
			ushort paramLength = 0;
			memory = GetMemoryType(memory, param);
			param = GetParamID(param);
			IParameterCollection parameterCollection = EngineeringInstrument.ParamValues.FirmwareData.GetParameterCollection(memory);
			// The string length is the count of definitions sharing this identifier, one byte
			// each; a parameter with no definitions gives length zero and nothing is written.
			foreach (IParamDefinition paramDefinition in parameterCollection.ParameterDefinitionList) {
				if (paramDefinition.ParameterIdentifier == param) {
					paramLength++;
				}
			}

			int charInCount = 0, charOutCountSuffix = 0, charOutCountValue = 0;
			bool completed = false;
			System.Text.Encoder encoder = System.Text.Encoding.UTF8.GetEncoder();
			// One byte per definition slot, so the text can never exceed the number of definitions
			// found for the parameter.
			byte[] byteOutSuffix = new byte[paramLength];
			byte[] byteOut = new byte[paramLength];

			if (!string.IsNullOrEmpty(suffix)) {
				char[] chars = suffix.ToCharArray();
				encoder.Convert(chars, 0, chars.Length, byteOutSuffix, 0, byteOutSuffix.Length, true, out charInCount, out charOutCountSuffix, out completed);
			}
			// The value gets only the bytes left after the suffix, so a long value is truncated
			// while the suffix is always kept whole. Example: with 16 slots and a 4-byte suffix,
			// at most 12 bytes of the value are written.
			byte[] byteOutValue = new byte[paramLength - charOutCountSuffix];
			if (!string.IsNullOrEmpty(value)) {
				char[] chars = value.ToCharArray();
				// The encoder is flushed by this call, so a character whose UTF-8 bytes do not fit
				// is dropped rather than split across the end.
				encoder.Convert(chars, 0, chars.Length, byteOutValue, 0, byteOutValue.Length, true, out charInCount, out charOutCountValue, out completed);
			}
			// The value is copied first and the suffix placed directly after it, so the suffix
			// follows the value's actual encoded length, not the slot count.
			Buffer.BlockCopy(byteOutValue, 0, byteOut, 0, charOutCountValue);
			Buffer.BlockCopy(byteOutSuffix, 0, byteOut, charOutCountValue, charOutCountSuffix);
			// Every slot is written, so bytes past the encoded text are zero and any longer
			// previous text is cleared.
			for (int i = 0; i < paramLength; i++) {
				// The final false is passed on every byte write, as it is for the wireless address
				// writes.
				SetParamValue(memory, param, i, i >= byteOut.Length ? 0 : byteOut[i], false);
			}
		}
		/// <summary>
		/// Gets the parameter string value.
		/// </summary>
		/// <param name="memory">The memory.</param>
		/// <param name="param">The parameter.</param>
		/// <returns>System.String.</returns>
		public string GetParamStringValue(MemoryTypeID memory, ParamIdentifier param) {
			ushort paramLength = 0;
			memory = GetMemoryType(memory, param);
			param = GetParamID(param);
			IParameterCollection parameterCollection = EngineeringInstrument.ParamValues.FirmwareData.GetParameterCollection(memory);
			foreach (IParamDefinition paramDefinition in parameterCollection.ParameterDefinitionList) {
				if (paramDefinition.ParameterIdentifier == param) {
					paramLength++;
				}
			}

			// The length is worked out the same way as when writing, so a string written by
			// SetParamStringValue reads back at the same width.
			byte[] byteIn = new byte[paramLength];
			char[] charsOut = new char[paramLength];
			System.Text.Decoder decoder = System.Text.Encoding.UTF8.GetDecoder();

			for (int i = 0; i < paramLength; i++) {
				byteIn[i] = (byte)GetParamValue(memory, param, i);
			}
			// Decoding starts from a fresh decoder each call, so no state carries over between
			// reads.
			decoder.GetChars(byteIn,0,paramLength ,charsOut,0);
			// NUL bytes are removed anywhere in the text, not only at the end, so zero padding
			// never appears in the returned name.
			char[] charsWithoutNUL = charsOut.Where(x => x != 0).ToArray();
			
			return new string(charsWithoutNUL);
		}
		/// <summary>
		/// Specifies the use of ParameterIdentifierForNameInf this is overriding certain types of parameters that use the convention of WideWideNarrow.  
		/// </summary>
		/// <param name="paramID">The identifier for the param that needs to have an exception.</param>
		/// <returns>The parameter identifier that is being altered.</returns>
		public virtual ParamIdentifier GetParamID(ParamIdentifier paramID) {
			return paramID;
		}
		/// <summary>
		/// Specifies the use of ParameterIdentifierForNameInf5cc this is overriding certain types of parameters that use the convention of WideWideNarrow.  
		/// </summary>
		/// <param name="paramID">The identifier for the param that needs to have an exception.</param>
		/// <returns>The parameter identifier that is being altered.</returns>
		public virtual ParamIdentifierAcoustic GetParamID(ParamIdentifierAcoustic paramID) {
			return paramID;
		}

		#region IAdjacentChannelConstraintProvider
		/// <summary>
		/// Gets the adjacent channel constraint enforcer.
		/// </summary>
		/// <returns>IAdjacentChannelConstraintEnforcer.</returns>
		public override IAdjacentChannelConstraintEnforcer GetAdjacentChannelConstraintEnforcer() {
			return HIAAdjacentChannelConstraintEnforcer.Default;
		}
		#endregion

		#region IModledGainResponseProvider
		/// <summary>
		/// Gets the modeled gain response provider.
		/// </summary>
		/// <returns>IModeledGainResponseProvider.</returns>
		public override IModeledGainResponseProvider GetModeledGainResponseProvider() {
			return HIAModeledGainResponseProvider.Default;
		}
		#endregion

		#region IRegistrationListener
		public override void ServiceRegistered(object service) {
			if(service is INonAcousticTargetMatchVariableProvider) {
				// Every memory is marked for update before its music targets are recomputed, so
				// all of them are refreshed.
				foreach(IMemory memory in GetAllMemories()) {
					memory.DoGainTargetsNeedUpdate = true;
					memory.UpdateMusicMECOGainTargets();
				}
				// The microphone curve is refreshed once, after all memories have been updated.
				RefreshMicrophoneFrequencyShapingCurve();
			}
		}
		#endregion

		/// <summary>
		/// Override this in the device specific instruments to set the correct parameter ID's.
		/// </summary>
		/// <param name="adjustment">The adjustment name to get the firmware parameter to use.</param>
		/// <returns>the parameter identifier to be used for the passed in adjustment name.</returns>
		public virtual ParamIdentifier GetParameterForVCorTinnitusIndicatorTones(string adjustment) {
			return CommonAdjustmentFunctions.GetFirmwareParameterBasedOnVCIndexAndAdj(this, adjustment);
		}

		/// <summary>
		/// Marks the memory Index as needed to be updated.
		/// </summary>
		/// <param name="memoryIndex">the memory index.</param>
		protected internal virtual void MarkCachedModelAsDirty(int memoryIndex) { }

		#region GetFOG50 Stuff
		
		/// <summary>
		/// True if a FOG50 calc is in progress, false otherwise.
		/// </summary>
		public bool FOG50CalcInProgress {
			get { return _fog50CalcInProgress; }
		}

		/// <summary>
		/// Gets the FOG 50 for this instrument on the specified memory index (curve purposefully untyped, as it may be 5cc or coupler)
		/// </summary>
		/// <param name="memoryIndex">The memory index.</param>
		/// <returns>FOG50 (Curve)</returns>
		protected Curve GetFOG50(int memoryIndex) {
			IMemory memory = GetMemory(memoryIndex);
			BeginModelChangedAndAdjPosChangedEventSuppression(memoryIndex);
			// Every adjustment change below is made inside this undo transaction, which is always
			// aborted in the outer finally, so the fitting is left as it was.
			FireUndoTransactionBegin("THIS WILL BE ROLLEDBACK");
			try {
				// A new adjustment change transaction is opened only when none is active; using on
				// null is allowed and does nothing.
				using (CurrentlyInAdjustmentChangeTransaction ? null : BeginAdjustmentChangeTransaction(true)) {
					IGainControlConstraintSuppressor gcSuppressor = memory.GetGainControlConstraintSuppressor();
					// Gain control constraints are suppressed while positions are forced to
					// extremes, so each setting can take the position written without neighbouring
					// constraints altering it.
					using (gcSuppressor.BeginSuppressionScope()) {
						List<int> gloudAdjustments = new List<int>();
						List<int> mpoAdjustments = new List<int>();
						List<int> gainAdjustments = new List<int>();
						foreach (IChannel channel in memory.Channels) {
							IChannelAdjustment gLoud = channel.Adjustments["GLoud"];
							IChannelAdjustment gSoft = channel.Adjustments["GSoft"];
							IChannelAdjustment mpo = channel.Adjustments["MaxOutput"];
							IAdjustment gainAdj = memory.Bands[channel.ChannelIndex].Adjustment;

							// The original positions are recorded per channel before any change;
							// the finally block restores them by channel index, so these lists
							// must stay in channel order.
							gloudAdjustments.Add(gLoud.Position);
							mpoAdjustments.Add(mpo.Position);
							gainAdjustments.Add(gainAdj.Position);

							((IMinMaxMeasurableAdjustment)mpo).SetToMax();
							// If the gain band sits at 0 but differs from GSoft, it is raised to 1
							// before being copied to GLoud.
							if (gSoft.Position != gainAdj.Position && gainAdj.Position == 0) {
								gainAdj.Position = 1;
							}
							// GLoud takes the band gain position first, and then both are set to
							// 0.
							gLoud.Position = gainAdj.Position;
							gainAdj.Position = 0;
							gLoud.Position = 0;
						}
						// QuietGainReduction is preferred; Expansion is used only when it is
						// missing, and neither is touched when both are absent.
						IAdjustment qgr = memory.Adjustments["QuietGainReduction"] ?? memory.Adjustments["Expansion"];
						int qgrPos = 0;
						if (qgr != null) {
							qgrPos = qgr.Position;
							qgr.Position = 0;
						}
						HIAAdjustmentBase gainOffset = VolumeControlManager.GainAdjustment as HIAAdjustmentBase;
						int gainOffsetPos = 0;
						if (gainOffset != null) {
							gainOffsetPos = gainOffset.Position;
							// The gain offset is set internally to 0 and put back to its saved
							// position in the finally block.
							gainOffset.SetPositionInternally(0);
						}

						Coupler couplerCache = Model.Coupler;
						InputStimulus inputCache = Model.InputStimulus;
						// Coupler and stimulus are cached above and restored in the finally block
						// even if the model call throws.
						Model.Coupler = Coupler.CouplerGain;
						Model.InputStimulus = InputStimulus.Soft;
						try {
							_fog50CalcInProgress = true;
							// The flag stays true only while the model is evaluated and is cleared
							// in finally, so FOG50CalcInProgress cannot be left set after an
							// exception.
							Curve output = Model.GetAcousticOutput(memory.MemoryIndex, ModelConsumerType.Default, 50);
							output = Curve.SpectralConvert(output, Model.FrequencySetProvider.CurveFrequencies, ExtensionMethod.Default);
							Curve hearClearCurve = GetHearClearOffset(EngineeringInstrument);
							if (hearClearCurve != null) {
								hearClearCurve = Curve.SpectralConvert(hearClearCurve, Model.FrequencySetProvider.CurveFrequencies, ExtensionMethod.Default);
								// The hear-clear offset is converted to the same frequencies as
								// the output before being subtracted, so both curves line up point
								// by point.
								output = output.SubtractCurve(hearClearCurve);
							}
							// Output at a 50 dB input minus 50 gives gain. Example: 95 dB output
							// at one frequency gives 45 dB gain.
							output = output.SubtractCurve(50);
							return output;
						} finally {
							_fog50CalcInProgress = false;
							foreach (IChannel channel in memory.Channels) {
								IAdjustment gainAdj = memory.Bands[channel.ChannelIndex].Adjustment;
								((IPositionAdjustment)gainAdj).Position = gainAdjustments[channel.ChannelIndex];

								IChannelAdjustment gLoud = channel.Adjustments["GLoud"];
								((IPositionAdjustment)gLoud).Position = gloudAdjustments[channel.ChannelIndex];

								IChannelAdjustment mpo = channel.Adjustments["MaxOutput"];
								((IPositionAdjustment)mpo).Position = mpoAdjustments[channel.ChannelIndex];
							}
							if(qgr != null) {
								((IPositionAdjustment)qgr).Position = qgrPos;
							}
							if(gainOffset != null) {
								gainOffset.SetPositionInternally(gainOffsetPos);
							}
							Model.Coupler = couplerCache;
							Model.InputStimulus = inputCache;
						}
					}
				}
			} finally {
				// Events are suppressed until after the abort, so changes rolled back here are
				// never reported.
				FireUndoTransactionAbort();
				EndModelChangedAndAdjPosChangedEventSuppression(memoryIndex);
			}
		}

		private Curve GetHearClearOffset(EngineeringInstrument ei) {
			if(!ei.Model.ModelData.Contains(ModelDataComponent.HEARCLEARCOMPENSATION)) {
				return null;
			}
			Curve hearClearOffset = new Curve(ei.Model.ModelData.GetValueSet(ModelDataComponent.HEARCLEARCOMPENSATION));
			return hearClearOffset;
		}
		#endregion

		public override void SetDtcSpecificParameters_Streaming()
		{
			SetParamValue(MemoryTypeID.MEMORY_TYPE_CURRENT, ParamIdentifier.PARAM_ID_DTCSpecificParam_Array, 0, -6.385330298);
			SetParamValue(MemoryTypeID.MEMORY_TYPE_CURRENT, ParamIdentifier.PARAM_ID_DTCSpecificParam_Array, 1, -4.570195908);
			SetParamValue(MemoryTypeID.MEMORY_TYPE_CURRENT, ParamIdentifier.PARAM_ID_DTCSpecificParam_Array, 2, -1.256356607);
		}

		public override void SetDtcSpecificParameters_BestFit()
		{
			SetParamValue(MemoryTypeID.MEMORY_TYPE_CURRENT, ParamIdentifier.PARAM_ID_TraversStage_SetPoint, 0, 0.0);
			SetParamValue(MemoryTypeID.MEMORY_TYPE_CURRENT_BEAMFORMER, ParamIdentifier.PARAM_ID_BF_Front_presAttn_user_dB, 0, 25.0);
		}

		public override void SetSoundGearSpecificParameters_BestFit(Matrix matrix)
		{
			SoundGearParameters.SetParameters(this, matrix);
		}
	}
}
