/*
 * Maps one fixed-layout fitting record, held in a byte buffer, onto typed properties and onto a
 * flat list of XML elements. BindFields creates one BitMaskField per slot from the V6 definitions,
 * all on the same ByteBuffer, so getters and setters read and write those shared bytes directly;
 * it then runs CheckValues over the memory environments. WriteXmlElements and ReadXml walk the
 * same fields under matching element names. Both skip the audiogram, side, firmware status, test
 * mode, binaural and time group when their own undo flag is set. Per-memory accessors dispatch on
 * an index from 0 to 7, the two measured curves hold 21 signed bands clamped to each field's bit
 * width, and most setters here raise OnChanged only when the stored value actually differs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Zenrovio.Framework;
using Zenrovio.Framework.IO;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument
{
	/// <summary>
	/// Class for representing fitting data associated with a hearing care specialist's interactions with a hearing care patient.
	/// </summary>
	///
	/// <term Term="Glossaries.TermNames.Audiology.FittingMda">Refer to Glossary Entry "Fitting MDA" for additional information about this class.</term>
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
	internal class FittingMdaV6 : FittingMdaV5, IFittingMdaV6
	{
		#region Private Members

		/// <summary>
		/// Memory environments 6 and 7 are declared here. Slots 0 to 5 are assigned in BindFields
		/// but declared in the base class. GetMemoryEnvironment and SetMemoryEnvironment switch
		/// over all eight.
		/// </summary>
		private BitMaskField _memoryEnvironment6;
		private BitMaskField _memoryEnvironment7;
		/// <summary>
		/// Only music adaptation memories 5 to 7 are held here. GetMusicAdaptationLevel and
		/// SetMusicAdaptationLevel pass indexes 0 to 4 to the base class, so these three fields are
		/// reached only for indexes 5, 6 and 7.
		/// </summary>
		private BitMaskField _musicAdaptationLevelMemory5;
		private BitMaskField _musicAdaptationLevelMemory6;
		private BitMaskField _musicAdaptationLevelMemory7;
		/// <summary>
		/// Backs ReceiverModelId. Its setter writes the bits without raising OnChanged, so a change
		/// to it alone leaves no change signal behind.
		/// </summary>
		private BitMaskField _receiverModelId;
		/// <summary>
		/// Backs CrosBiCrosDeviceType. WriteXmlElements writes this field's raw unsigned value cast
		/// to int rather than going through the property, so the element holds exactly the stored
		/// number.
		/// </summary>
		private BitMaskField _crosBiCrosDeviceType;
		/// <summary>
		/// Backs EarpieceType. The XML element takes the EarpieceID definition's name, while the
		/// property exposes the stored number as the EarpieceType enum.
		/// </summary>
		private BitMaskField _earpieceID;
		/// <summary>
		/// Backs EarbudType in the same way, with the element named from the EarbudID definition.
		/// </summary>
		private BitMaskField _earbudID;
		/// <summary>
		/// A single flag kept apart from the eight per-memory tinnitus shapes. Nothing in this
		/// class derives it from those shapes, so only the code that assigns it keeps the two
		/// consistent.
		/// </summary>
		private BitMaskField _isTinnitusEnabledInAnyMemory;
		private BitMaskField _isResetSettingsInProgress;
		private BitMaskField _isDemoUnit;
		private BitMaskField _functionsLikeDigitalRotaryTinnitus;
		private BitMaskField _e2eAccessoryStreamEnabled;
		/// <summary>
		/// Protected, so derived classes can reach the bits directly. Writing through the
		/// UseAutoREMModelError property instead also raises UseAutoREMModelErrorChanged and
		/// OnChanged on a real change.
		/// </summary>
		protected BitMaskField _useAutoREMModelError;
		/// <summary>
		/// All eight tinnitus shapes are held in this class, unlike the music adaptation levels.
		/// GetTinnitusStimulusShape and SetTinnitusStimulusShape therefore never defer to the base
		/// class.
		/// </summary>
		private BitMaskField _tinnitusStimulusShapeMemory0;
		private BitMaskField _tinnitusStimulusShapeMemory1;
		private BitMaskField _tinnitusStimulusShapeMemory2;
		private BitMaskField _tinnitusStimulusShapeMemory3;
		private BitMaskField _tinnitusStimulusShapeMemory4;
		private BitMaskField _tinnitusStimulusShapeMemory5;
		private BitMaskField _tinnitusStimulusShapeMemory6;
		private BitMaskField _tinnitusStimulusShapeMemory7;
		private BitMaskField _isEnvironmentChangeInProgress;
		private BitMaskField _readByInspire;
		/// <summary>
		/// One field backs two properties. ExperienceLevelGeneration2 reports any undefined number
		/// as 3, and ExperienceLevelGeneration2TechToolbox returns the raw number. Both setters
		/// write the same bits.
		/// </summary>
		protected BitMaskField _experienceLevelGeneration2;
		private BitMaskField _hasBinauralNoiseReductionBeenModifiedInAFittingSession;
		/// <summary>
		/// Backs InitialFitExperienceLevel. Its getter casts the stored number without validation,
		/// and WriteXmlElements writes the raw value.
		/// </summary>
		protected BitMaskField _initialFitExperienceLevel;
		protected BitMaskField _cloudRemoteProgrammingEnabled;
		protected BitMaskField _isCustomHeartRateReceiver;
		/// <summary>
		/// Backs LastCatalogRead. The property casts the stored bits without validation, and
		/// WriteXmlElements writes the raw number rather than the enum.
		/// </summary>
		protected BitMaskField _lastCatalogRead;
		protected BitMaskField _isSuiteFirmwareDownloadInProgress;

		/// <summary>
		/// Both curve lists start empty and receive their 21 bound fields only in BindFields. Until
		/// then, any indexed access through the getters, the setters or the array properties throws
		/// from the list indexer.
		/// </summary>
		protected List<BitMaskField> _measuredREUG = new List<BitMaskField>(21);
		protected List<BitMaskField> _measuredModelError = new List<BitMaskField>(21);

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an instance with default values.
		/// </summary>
		///
		/// <design>
		/// This object is constructed of BitMaskField instances that are bound to the byteBuffer. There are base class flows that expect some BitMaskField instances to exist before data is available in the byteBuffer. We cannot defer the initialization of the BitMaskField instances to after the byteBuffer is loaded with data. Therefore, FittingMdaV1 must always exist with an empty bytebuffer in order for SwitchMode.SynchFittingMDA(System.UInt32 newVersion) to work properly. SwitchMode is used to parse and serialize using different versions of ManufacturerDataAreas.
		///
		/// For more information on this, please read the comment in FittingMdaV5 about the hack inside of the BitMaskField class.
		/// </design>
		public FittingMdaV6()
		{
		}

		/// <summary>
		/// Constructs a new instance with values copied from the byte buffer.
		/// </summary>
		/// <param name="byteBuffer"></param>
		public FittingMdaV6(IByteBuffer byteBuffer)
			: base(byteBuffer)
		{
		}

		#endregion

		#region Public Methods/Properties

		#region Protected Methods

		/// <summary>
		/// This binds the properties to slots in a byte buffer.
		/// </summary>
		protected override void BindFields(uint developmentVersion)
		{
			// A development version of zero means the buffer holds no usable record, so binding
			// stops here before any field is created.
			if (developmentVersion == 0)
			{
				throw new MdaHasInvalidDevelopmentVersionException("FittingMda[FittingMdaV6] has Invalid Development Version: 0");

			}

			// These are in the confirmed order.
			_releaseVersionField = new BitMaskField(MdaDefinitionsFittingV6.ReleaseVersion, ByteBuffer);
			// The version fields are bound first so that the base class flows that read the
			// versions find them before the data fields exist.
			_developmentVersionField = new BitMaskField(MdaDefinitionsFittingV6.DevelopmentVersion, ByteBuffer);
			// Every field below is built against the same ByteBuffer instance. Reading a property
			// after binding returns whatever those bytes already hold, and writing one changes the
			// shared bytes in place.
			_receiverModelId = new BitMaskField(MdaDefinitionsFittingV6.ReceiverModelId, ByteBuffer);
			_autoFitHasRun = new BitMaskField(MdaDefinitionsFittingV6.AutoFitHasRun, ByteBuffer);
			_isResetSettingsInProgress = new BitMaskField(MdaDefinitionsFittingV6.IsResetSettingsInProgress, ByteBuffer);
			_isDemoUnit = new BitMaskField(MdaDefinitionsFittingV6.IsDemoUnit, ByteBuffer);
			// _side and _fittingFormula are declared in the base class. Assigning them here
			// rebinds them to fields built from the V6 definitions.
			_side = new BitMaskField(MdaDefinitionsFittingV6.Side, ByteBuffer);
			_fittingFormula = new BitMaskField(MdaDefinitionsFittingV6.FittingFormula, ByteBuffer);

			_crosBiCrosDeviceType = new BitMaskField(MdaDefinitionsFittingV6.CrosBiCrosDeviceType, ByteBuffer);
			_earpieceID = new BitMaskField(MdaDefinitionsFittingV6.EarpieceID, ByteBuffer);
			_earbudID = new BitMaskField(MdaDefinitionsFittingV6.EarbudID, ByteBuffer);
			_isTinnitusEnabledInAnyMemory = new BitMaskField(MdaDefinitionsFittingV6.IsTinnitusEnabledInAnyMemory, ByteBuffer);
			// The field is named for a custom heart-rate receiver but is bound from the
			// IsHeartRateReceiver definition. The XML element uses that definition's name too, so
			// the property name and the element name differ.
			_isCustomHeartRateReceiver = new BitMaskField(MdaDefinitionsFittingV6.IsHeartRateReceiver, ByteBuffer);
			_allowedToBeReadByAnyZenrovioInspire = new BitMaskField(MdaDefinitionsFittingV6.AllowedToBeReadByAnyZenrovioInspire, ByteBuffer);
			_HAFirmwareUpgradeStatus = new BitMaskField(MdaDefinitionsFittingV6.HAFirmwareUpgradeStatus, ByteBuffer);
			// PatientName is the one field that WriteXmlElements passes as text with no XmlConvert
			// step.
			_patientName = new BitMaskField(MdaDefinitionsFittingV6.PatientName, ByteBuffer);
			_displayPair = new BitMaskField(MdaDefinitionsFittingV6.DisplayPair, ByteBuffer);
			_audiogramUCLSource = new BitMaskField(MdaDefinitionsFittingV6.AudiogramUCLSource, ByteBuffer);
			_audiogramBCLSource = new BitMaskField(MdaDefinitionsFittingV6.AudiogramBCLSource, ByteBuffer);
			_audiogramThresholdSource = new BitMaskField(MdaDefinitionsFittingV6.AudiogramThresholdSource, ByteBuffer);

			// The threshold and point-type lists fill in step, one pair per band, so index i in
			// both lists always refers to band i from 0 to 10.
			_acAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.ACAudiogramPointType0, ByteBuffer));
			_acThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.AudiogramThresholds0, ByteBuffer));
			_acAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.ACAudiogramPointType1, ByteBuffer));
			_acThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.AudiogramThresholds1, ByteBuffer));
			_acAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.ACAudiogramPointType2, ByteBuffer));
			_acThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.AudiogramThresholds2, ByteBuffer));
			_acAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.ACAudiogramPointType3, ByteBuffer));
			_acThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.AudiogramThresholds3, ByteBuffer));
			_acAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.ACAudiogramPointType4, ByteBuffer));
			_acThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.AudiogramThresholds4, ByteBuffer));
			_acAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.ACAudiogramPointType5, ByteBuffer));
			_acThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.AudiogramThresholds5, ByteBuffer));
			_acAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.ACAudiogramPointType6, ByteBuffer));
			_acThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.AudiogramThresholds6, ByteBuffer));
			_acAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.ACAudiogramPointType7, ByteBuffer));
			_acThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.AudiogramThresholds7, ByteBuffer));
			_acAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.ACAudiogramPointType8, ByteBuffer));
			_acThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.AudiogramThresholds8, ByteBuffer));
			_acAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.ACAudiogramPointType9, ByteBuffer));
			_acThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.AudiogramThresholds9, ByteBuffer));
			_acAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.ACAudiogramPointType10, ByteBuffer));
			_acThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.AudiogramThresholds10, ByteBuffer));

			// Bone conduction lists are paired by band in the same way as the air conduction lists
			// above.
			_bcAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.BCAudiogramPointType0, ByteBuffer));
			_bcThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.BCL0, ByteBuffer));
			_bcAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.BCAudiogramPointType1, ByteBuffer));
			_bcThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.BCL1, ByteBuffer));
			_bcAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.BCAudiogramPointType2, ByteBuffer));
			_bcThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.BCL2, ByteBuffer));
			_bcAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.BCAudiogramPointType3, ByteBuffer));
			_bcThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.BCL3, ByteBuffer));
			_bcAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.BCAudiogramPointType4, ByteBuffer));
			_bcThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.BCL4, ByteBuffer));
			_bcAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.BCAudiogramPointType5, ByteBuffer));
			_bcThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.BCL5, ByteBuffer));
			_bcAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.BCAudiogramPointType6, ByteBuffer));
			_bcThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.BCL6, ByteBuffer));
			_bcAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.BCAudiogramPointType7, ByteBuffer));
			_bcThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.BCL7, ByteBuffer));
			_bcAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.BCAudiogramPointType8, ByteBuffer));
			_bcThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.BCL8, ByteBuffer));
			_bcAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.BCAudiogramPointType9, ByteBuffer));
			_bcThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.BCL9, ByteBuffer));
			_bcAudiogramPointTypes.Add(new BitMaskField(MdaDefinitionsFittingV6.BCAudiogramPointType10, ByteBuffer));
			_bcThresholds.Add(new BitMaskField(MdaDefinitionsFittingV6.BCL10, ByteBuffer));

			// Eleven UCL bands are added, one for each audiogram band from 0 to 10.
			_ucls.Add(new BitMaskField(MdaDefinitionsFittingV6.UCL0, ByteBuffer));
			_ucls.Add(new BitMaskField(MdaDefinitionsFittingV6.UCL1, ByteBuffer));
			_ucls.Add(new BitMaskField(MdaDefinitionsFittingV6.UCL2, ByteBuffer));
			_ucls.Add(new BitMaskField(MdaDefinitionsFittingV6.UCL3, ByteBuffer));
			_ucls.Add(new BitMaskField(MdaDefinitionsFittingV6.UCL4, ByteBuffer));
			_ucls.Add(new BitMaskField(MdaDefinitionsFittingV6.UCL5, ByteBuffer));
			_ucls.Add(new BitMaskField(MdaDefinitionsFittingV6.UCL6, ByteBuffer));
			_ucls.Add(new BitMaskField(MdaDefinitionsFittingV6.UCL7, ByteBuffer));
			_ucls.Add(new BitMaskField(MdaDefinitionsFittingV6.UCL8, ByteBuffer));
			_ucls.Add(new BitMaskField(MdaDefinitionsFittingV6.UCL9, ByteBuffer));
			_ucls.Add(new BitMaskField(MdaDefinitionsFittingV6.UCL10, ByteBuffer));

			// CheckValues inspects memory environments 0 to 3 once binding is complete.
			// Environments 4 to 7 are bound in the same way but are never checked.
			_memoryEnvironment0 = new BitMaskField(MdaDefinitionsFittingV6.MemoryEnvironment0, ByteBuffer);
			_memoryEnvironment1 = new BitMaskField(MdaDefinitionsFittingV6.MemoryEnvironment1, ByteBuffer);
			_memoryEnvironment2 = new BitMaskField(MdaDefinitionsFittingV6.MemoryEnvironment2, ByteBuffer);
			_memoryEnvironment3 = new BitMaskField(MdaDefinitionsFittingV6.MemoryEnvironment3, ByteBuffer);
			_memoryEnvironment4 = new BitMaskField(MdaDefinitionsFittingV6.MemoryEnvironment4, ByteBuffer);
			_memoryEnvironment5 = new BitMaskField(MdaDefinitionsFittingV6.MemoryEnvironment5, ByteBuffer);
			_memoryEnvironment6 = new BitMaskField(MdaDefinitionsFittingV6.MemoryEnvironment6, ByteBuffer);
			_memoryEnvironment7 = new BitMaskField(MdaDefinitionsFittingV6.MemoryEnvironment7, ByteBuffer);

			// Music adaptation fields 0 to 4 are base-class fields rebound to V6 slots. The
			// overridden accessors reach them only through the base getter and setter, never
			// directly.
			_musicAdaptationLevelMemory0 = new BitMaskField(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory0, ByteBuffer);
			_musicAdaptationLevelMemory1 = new BitMaskField(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory1, ByteBuffer);
			_musicAdaptationLevelMemory2 = new BitMaskField(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory2, ByteBuffer);
			_musicAdaptationLevelMemory3 = new BitMaskField(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory3, ByteBuffer);
			_musicAdaptationLevelMemory4 = new BitMaskField(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory4, ByteBuffer);
			_musicAdaptationLevelMemory5 = new BitMaskField(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory5, ByteBuffer);
			_musicAdaptationLevelMemory6 = new BitMaskField(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory6, ByteBuffer);
			_musicAdaptationLevelMemory7 = new BitMaskField(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory7, ByteBuffer);

			// Each memory's tinnitus shape gets its own field. SetTinnitusStimulusShape chooses
			// among these eight by index.
			_tinnitusStimulusShapeMemory0 = new BitMaskField(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory0, ByteBuffer);
			_tinnitusStimulusShapeMemory1 = new BitMaskField(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory1, ByteBuffer);
			_tinnitusStimulusShapeMemory2 = new BitMaskField(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory2, ByteBuffer);
			_tinnitusStimulusShapeMemory3 = new BitMaskField(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory3, ByteBuffer);
			_tinnitusStimulusShapeMemory4 = new BitMaskField(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory4, ByteBuffer);
			_tinnitusStimulusShapeMemory5 = new BitMaskField(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory5, ByteBuffer);
			_tinnitusStimulusShapeMemory6 = new BitMaskField(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory6, ByteBuffer);
			_tinnitusStimulusShapeMemory7 = new BitMaskField(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory7, ByteBuffer);

			// UserTestMode and AidInTestMode, bound in this group, belong to the set that
			// WriteXmlElements and ReadXml skip in undo mode. The receiver-change flags next to
			// them are serialized in either mode.
			_miniMobileEnabled = new BitMaskField(MdaDefinitionsFittingV6.MiniMobileEnabled, ByteBuffer);
			_receiverChangePromptOccurred = new BitMaskField(MdaDefinitionsFittingV6.ReceiverChangePromptOccurred, ByteBuffer);
			_receiverChangeInProgress = new BitMaskField(MdaDefinitionsFittingV6.ReceiverChangeInProgress, ByteBuffer);
			_userTestMode = new BitMaskField(MdaDefinitionsFittingV6.UserTestMode, ByteBuffer);
			_aidInTestMode = new BitMaskField(MdaDefinitionsFittingV6.AidInTestMode, ByteBuffer);

			_isEnvironmentChangeInProgress = new BitMaskField(MdaDefinitionsFittingV6.IsEnvironmentChangeInProgress, ByteBuffer);

			_readByInspire = new BitMaskField(MdaDefinitionsFittingV6.ReadByInspire, ByteBuffer);

			// Bound from the CustomizedParameters definition. Neither WriteXmlElements nor ReadXml
			// touches it, so its value lives in the byte buffer but not in this class's XML.
			_mandarinParameters = new BitMaskField(MdaDefinitionsFittingV6.CustomizedParameters, ByteBuffer);
			_checkForFittingFormulaConflict = new BitMaskField(MdaDefinitionsFittingV6.CheckForFittingFormulaConflict, ByteBuffer);
			_firstTargetMatchAppliedToMem6 = new BitMaskField(MdaDefinitionsFittingV6.FirstTargetMatchAppliedToMem6, ByteBuffer);
			_autoAcclimatizationStartLevel = new BitMaskField(MdaDefinitionsFittingV6.AutoAcclimatizationStartLevel, ByteBuffer);
			_adaptiveExpansionApplied = new BitMaskField(MdaDefinitionsFittingV6.AdaptiveExpansionApplied, ByteBuffer);

			// _AFIStateIsValid is also bound here without any XML element in this class.
			_AFIStateIsValid = new BitMaskField(MdaDefinitionsFittingV6.AFIStateIsValid, ByteBuffer);
			_processedAutoPathCondition = new BitMaskField(MdaDefinitionsFittingV6.ProcessedAutoPathCondition, ByteBuffer);
			_touchMemoryAndVolumeControlConfigurationPromptOccurred = new BitMaskField(MdaDefinitionsFittingV6.TouchMemoryAndVolumeControlConfigurationPromptOccurred, ByteBuffer);
			_functionsLikeDigitalRotaryTinnitus = new BitMaskField(MdaDefinitionsFittingV6.FunctionsLikeDigitalRotaryTinnitus, ByteBuffer);
			// _fittedAsBinaural is part of the group skipped in undo mode, unlike the flags around
			// it, which are always serialized.
			_fittedAsBinaural = new BitMaskField(MdaDefinitionsFittingV6.FittedAsBinaural, ByteBuffer);
			_subscriptionEnabled = new BitMaskField(MdaDefinitionsFittingV6.SubscriptionEnabled, ByteBuffer);
			_ventSetByInspire = new BitMaskField(MdaDefinitionsFittingV6.VentSetByInspire, ByteBuffer);
			_changedByBestFitPro = new BitMaskField(MdaDefinitionsFittingV6.ChangedByBestFitPro, ByteBuffer);
			_pushButtonMixed = new BitMaskField(MdaDefinitionsFittingV6.PushButtonMixed, ByteBuffer);
			// Bound from the FunctionsLikeDRVC definition and exposed as
			// FunctionsLikeDigitalRotaryVC. The XML element keeps the short definition name.
			_functionsLikeDRVC = new BitMaskField(MdaDefinitionsFittingV6.FunctionsLikeDRVC, ByteBuffer);
			_remoteMicEnabled = new BitMaskField(MdaDefinitionsFittingV6.RemoteMicEnabled, ByteBuffer);
			// The field is named for an acoustic plumbing item but is bound from EarHookID, which
			// also names its XML element.
			_acousticPlumbingItemId = new BitMaskField(MdaDefinitionsFittingV6.EarHookID, ByteBuffer);
			_BestFitParameterSetVersion = new BitMaskField(MdaDefinitionsFittingV6.BestFitParameterSetVersion, ByteBuffer);
			// Of the three telephone beep tone fields, the back-compat one is exposed as
			// IsTelephoneBeepToneLevelSyncedUp. The enabled one is exposed as an integer position
			// rather than a flag.
			_tatraTelephoneBeepTonesLevelOffsetFrom60dB = new BitMaskField(MdaDefinitionsFittingV6.TatraTelephoneBeepTonesLevelOffsetFrom60dB, ByteBuffer);
			_tatraTelephoneBackCompatHasBeenRun = new BitMaskField(MdaDefinitionsFittingV6.TatraTelephoneBackCompatHasBeenRun, ByteBuffer);
			_tatraTelephoneBeepTonesEnabled = new BitMaskField(MdaDefinitionsFittingV6.TatraTelephoneBeepTonesEnabled, ByteBuffer);
			_ricReceiverType = new BitMaskField(MdaDefinitionsFittingV6.RicReceiverType, ByteBuffer);
			_wirelessRemoteStyle = new BitMaskField(MdaDefinitionsFittingV6.WirelessRemoteStyle, ByteBuffer);
			_wirelessRemoteType = new BitMaskField(MdaDefinitionsFittingV6.WirelessRemoteType, ByteBuffer);
			_e2eAccessoryStreamEnabled = new BitMaskField(MdaDefinitionsFittingV6.E2EAccessoryStreamEnabled, ByteBuffer);
			_e2eTinnitusEnabled = new BitMaskField(MdaDefinitionsFittingV6.E2ETinnitusEnabled, ByteBuffer);
			_e2eMuteEnabled = new BitMaskField(MdaDefinitionsFittingV6.E2EMuteEnabled, ByteBuffer);
			_e2eVolumeControlEnabled = new BitMaskField(MdaDefinitionsFittingV6.E2EVolumeControlEnabled, ByteBuffer);
			_e2eMemoryEnabled = new BitMaskField(MdaDefinitionsFittingV6.E2EMemoryEnabled, ByteBuffer);
			_useMeasuredRECD = new BitMaskField(MdaDefinitionsFittingV6.UseMeasuredRECD, ByteBuffer);
			_isRealEarCapable = new BitMaskField(MdaDefinitionsFittingV6.IsRealEarCapable, ByteBuffer);
			_isTestREMToneLevelSetToPediatric =
				new BitMaskField(MdaDefinitionsFittingV6.IsTestREMToneLevelSetToPediatric, ByteBuffer);
			_useAdvancedRealEarModelError = new BitMaskField(MdaDefinitionsFittingV6.UseAdvancedRealEarModelError, ByteBuffer);
			_averageAREInputLevel = new BitMaskField(MdaDefinitionsFittingV6.AverageAREInputLevel, ByteBuffer);
			_softAREInputLevel = new BitMaskField(MdaDefinitionsFittingV6.SoftAREInputLevel, ByteBuffer);
			_pediatricGroup = new BitMaskField(MdaDefinitionsFittingV6.PediatricGroup, ByteBuffer);
			// _experienceManagerLevel is a base-class field separate from the generation 2 and
			// initial fit fields bound next. Each has its own slot and its own XML element.
			_experienceManagerLevel = new BitMaskField(MdaDefinitionsFittingV6.ExperienceManagerLevel, ByteBuffer);
			_experienceLevelGeneration2 = new BitMaskField(MdaDefinitionsFittingV6.ExperienceLevelGeneration2, ByteBuffer);
			_initialFitExperienceLevel = new BitMaskField(MdaDefinitionsFittingV6.InitialFitExperienceLevel, ByteBuffer);
			_hasBinauralNoiseReductionBeenModifiedInAFittingSession = new BitMaskField(MdaDefinitionsFittingV6.HasBinauralNoiseReductionBeenModifiedInAFittingSession, ByteBuffer);
			_ventID = new BitMaskField(MdaDefinitionsFittingV6.VentID, ByteBuffer);
			// _haLockCode is written and read as a plain integer, with no default in ReadXml.
			_haLockCode = new BitMaskField(MdaDefinitionsFittingV6.HaLockCode, ByteBuffer);

			// Both times belong to the group skipped in undo mode, and each direction converts
			// them with the UTC serialization mode.
			_fitTime = new BitMaskField(MdaDefinitionsFittingV6.FitTime, ByteBuffer);
			_dataLogClearedTimeInUTC = new BitMaskField(MdaDefinitionsFittingV6.DataLogClearedTimeInUTC, ByteBuffer);
			_cloudRemoteProgrammingEnabled = new BitMaskField(MdaDefinitionsFittingV6.CloudRemoteProgrammingEnabled, ByteBuffer);
			_lastCatalogRead = new BitMaskField(MdaDefinitionsFittingV6.LastCatalogRead, ByteBuffer);
			_isSuiteFirmwareDownloadInProgress = new BitMaskField(MdaDefinitionsFittingV6.IsSuiteFirmwareDownloadInProgress, ByteBuffer);

			// Bound before the curves, but ReadXml assigns it only after both curves are filled.
			_useAutoREMModelError = new BitMaskField(MdaDefinitionsFittingV6.UseAutoREMModelError, ByteBuffer);

			// The 21 entries fill the list created with capacity 21. GetMeasuredREUG and
			// MeasuredREUG index into it from 0 to 20, and any other index throws.
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG0, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG1, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG2, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG3, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG4, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG5, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG6, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG7, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG8, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG9, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG10, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG11, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG12, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG13, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG14, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG15, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG16, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG17, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG18, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG19, ByteBuffer));
			_measuredREUG.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredREUG20, ByteBuffer));

			// The model error list also has 21 entries, matching the 21-element curve that the
			// MeasuredModelError setter requires.
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError0, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError1, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError2, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError3, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError4, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError5, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError6, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError7, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError8, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError9, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError10, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError11, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError12, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError13, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError14, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError15, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError16, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError17, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError18, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError19, ByteBuffer));
			_measuredModelError.Add(new BitMaskField(MdaDefinitionsFittingV6.MeasuredModelError20, ByteBuffer));

			// This check runs after every field is bound, because it reads the memory environments
			// through the new fields.
			CheckValues();
		}

		/// <summary>
		/// Returns true if reading any air or bone conduction threshold reported a change. UCL
		/// reads are left out of this result.
		/// </summary>
		protected override bool WriteXmlElements(XmlWriter writer)
		{
			// Only the threshold reads inside the non-undo block can set this. In undo
			// serialization those loops are skipped, so the method always returns false.
			var isAudiogramChanged = false;

			// Both versions are written before anything else, and ReadXml reads them first as
			// well, through GetElementText rather than ConvertChildText.
			writer.WriteElementString(MdaDefinitionsFittingV6.DevelopmentVersion.Name, XmlConvert.ToString(DevelopmentVersion));
			writer.WriteElementString(MdaDefinitionsFittingV6.ReleaseVersion.Name, XmlConvert.ToString(ReleaseVersion));
			writer.WriteElementString(MdaDefinitionsFittingV6.ReceiverModelId.Name, XmlConvert.ToString(ReceiverModelId));
			writer.WriteElementString(MdaDefinitionsFittingV6.AutoFitHasRun.Name, XmlConvert.ToString(AutoFitHasRun));
			writer.WriteElementString(MdaDefinitionsFittingV6.IsResetSettingsInProgress.Name, XmlConvert.ToString(IsResetSettingsInProgress));
			writer.WriteElementString(MdaDefinitionsFittingV6.IsDemoUnit.Name, XmlConvert.ToString(IsDemoUnit));

			// These three are written from the raw bits cast to int, not through the enum
			// properties. A stored number with no enum name is still written as that number.
			writer.WriteElementString(MdaDefinitionsFittingV6.CrosBiCrosDeviceType.Name,
			                          XmlConvert.ToString((int) _crosBiCrosDeviceType.ValueAsUInt));
			writer.WriteElementString(MdaDefinitionsFittingV6.EarpieceID.Name,
			                          XmlConvert.ToString((int) _earpieceID.ValueAsUInt));
			writer.WriteElementString(MdaDefinitionsFittingV6.EarbudID.Name,
			                          XmlConvert.ToString((int) _earbudID.ValueAsUInt));
			writer.WriteElementString(MdaDefinitionsFittingV6.IsTinnitusEnabledInAnyMemory.Name,
			                          XmlConvert.ToString(IsTinnitusEnabledInAnyMemory));
			writer.WriteElementString(MdaDefinitionsFittingV6.AllowedToBeReadByAnyZenrovioInspire.Name,
			                          XmlConvert.ToString(AllowedToBeReadByAnyZenrovioInspire));
			// FittingFormula is written as its integer value, and ReadXml parses it back as the
			// FittingFormula enum with no fallback.
			writer.WriteElementString(MdaDefinitionsFittingV6.FittingFormula.Name,
			                          XmlConvert.ToString((int) FittingFormula));
			writer.WriteElementString(MdaDefinitionsFittingV6.PatientName.Name,
			                          PatientName);
			writer.WriteElementString(MdaDefinitionsFittingV6.DisplayPair.Name,
			                          XmlConvert.ToString(DisplayPair));
			writer.WriteElementString(MdaDefinitionsFittingV6.RemoteMicEnabled.Name,
			                          XmlConvert.ToString(RemoteMicEnabled));
			writer.WriteElementString(MdaDefinitionsFittingV6.MiniMobileEnabled.Name,
			                          XmlConvert.ToString(MiniMobileEnabled));

			// Environments go out as raw numbers taken from the fields. ReadXml casts them
			// straight back into the same fields, so even an undefined environment number
			// round-trips unchanged.
			writer.WriteElementString(MdaDefinitionsFittingV6.MemoryEnvironment0.Name,
			                          XmlConvert.ToString((int) _memoryEnvironment0.ValueAsUInt));
			writer.WriteElementString(MdaDefinitionsFittingV6.MemoryEnvironment1.Name,
			                          XmlConvert.ToString((int) _memoryEnvironment1.ValueAsUInt));
			writer.WriteElementString(MdaDefinitionsFittingV6.MemoryEnvironment2.Name,
			                          XmlConvert.ToString((int) _memoryEnvironment2.ValueAsUInt));
			writer.WriteElementString(MdaDefinitionsFittingV6.MemoryEnvironment3.Name,
			                          XmlConvert.ToString((int) _memoryEnvironment3.ValueAsUInt));
			writer.WriteElementString(MdaDefinitionsFittingV6.MemoryEnvironment4.Name,
			                          XmlConvert.ToString((int) _memoryEnvironment4.ValueAsUInt));
			writer.WriteElementString(MdaDefinitionsFittingV6.MemoryEnvironment5.Name,
			                          XmlConvert.ToString((int) _memoryEnvironment5.ValueAsUInt));
			writer.WriteElementString(MdaDefinitionsFittingV6.MemoryEnvironment6.Name,
			                          XmlConvert.ToString((int) _memoryEnvironment6.ValueAsUInt));
			writer.WriteElementString(MdaDefinitionsFittingV6.MemoryEnvironment7.Name,
			                          XmlConvert.ToString((int) _memoryEnvironment7.ValueAsUInt));

			writer.WriteElementString(MdaDefinitionsFittingV6.CloudRemoteProgrammingEnabled.Name,
			                          XmlConvert.ToString(CloudRemoteProgrammingEnabled));
			// Written as the raw stored number. The LooseTweaksV1 fallback applies only on the
			// read side.
			writer.WriteElementString(MdaDefinitionsFittingV6.LastCatalogRead.Name,
			                          XmlConvert.ToString((int) _lastCatalogRead.ValueAsUInt));

			// The element name comes from the IsHeartRateReceiver definition while the value comes
			// from IsCustomHeartRateReceiver, matching the read in ReadXml.
			writer.WriteElementString(MdaDefinitionsFittingV6.IsHeartRateReceiver.Name, XmlConvert.ToString(IsCustomHeartRateReceiver));

			writer.WriteElementString(MdaDefinitionsFittingV6.IsSuiteFirmwareDownloadInProgress.Name,
			                          XmlConvert.ToString(IsSuiteFirmwareDownloadInProgress));

			writer.WriteElementString(MdaDefinitionsFittingV6.IsEnvironmentChangeInProgress.Name,
			                          XmlConvert.ToString(IsEnvironmentChangeInProgress));

			writer.WriteElementString(MdaDefinitionsFittingV6.ReadByInspire.Name,
									  XmlConvert.ToString(ReadByInspire));

			// In undo serialization the audiogram, side, firmware status, test modes, binaural
			// flag and timestamps are skipped. ReadXml skips the same group when undo
			// deserialization is on.
			if (!m_serializeWithUndo)
			{
				// The three audiogram source enums and Side are written as integers. On read, only
				// AudiogramBCLSource has a fallback value.
				writer.WriteElementString(MdaDefinitionsFittingV6.AudiogramThresholdSource.Name,
			                          XmlConvert.ToString((int) AudiogramThresholdSource));
				writer.WriteElementString(MdaDefinitionsFittingV6.AudiogramUCLSource.Name,
			                          XmlConvert.ToString((int) AudiogramUCLSource));
				writer.WriteElementString(MdaDefinitionsFittingV6.AudiogramBCLSource.Name,
			                          XmlConvert.ToString((int) AudiogramBCLSource));
				writer.WriteElementString(MdaDefinitionsFittingV6.Side.Name,
			                          XmlConvert.ToString((int) Side));

				// write out the audiogram values
				for (var i = 0; i <= 10; i++)
				{
					// Each band's change flag is ORed into the total, so a single changed band is
					// enough to mark the whole audiogram as changed.
					bool isAudiogramChangedLocal;
					// Element names are built with the invariant culture, giving
					// AudiogramThreshold0 to AudiogramThreshold10. These are the same strings
					// ReadXml formats when it reads the bands back.
					writer.WriteElementString(
					"AudiogramThreshold" + i.ToString(CultureInfo.InvariantCulture),
					XmlConvert.ToString(GetAudiogramThreshold(i, out isAudiogramChangedLocal)));
					isAudiogramChanged |= isAudiogramChangedLocal;
				}

				for (var i = 0; i <= 10; i++)
				{
					bool isAudiogramChangedLocal;
					// Bone conduction bands use the BoneConductionThreshold prefix and follow the
					// same eleven-band, flag-merging pattern as the air conduction loop.
					writer.WriteElementString(
					"BoneConductionThreshold" + i.ToString(CultureInfo.InvariantCulture),
					XmlConvert.ToString(GetBoneConductionThreshold(i, out isAudiogramChangedLocal)));
					isAudiogramChanged |= isAudiogramChangedLocal;
				}

				// write out the UCL values
				for (var i = 0; i <= 10; i++)
				{
					// The change flag from GetUCL is discarded, so UCL values never affect the
					// return value.
					bool isAudiogramChangedLocal;
					writer.WriteElementString("UCL" + i.ToString(CultureInfo.InvariantCulture),
											  XmlConvert.ToString(GetUCL(i, out isAudiogramChangedLocal)));
				}

				// write out audiogram point types
				for (var bandIndex = 0; bandIndex <= 10; bandIndex++)
				{
					// The point type depends on the band's threshold, so the threshold is read
					// again here and its change flag is also merged.
					bool isThresholdChanged;
					writer.WriteElementString(
						"ACAudiogramPointType" + bandIndex.ToString(CultureInfo.InvariantCulture),
						XmlConvert.ToString(
						(int)
						GetACAudiogramPointType(bandIndex, GetAudiogramThreshold(bandIndex, out isThresholdChanged))));
					isAudiogramChanged |= isThresholdChanged;
				}

				for (var bandIndex = 0; bandIndex <= 10; bandIndex++)
				{
					bool isThresholdChanged;
					// The bone conduction point type also takes its band's threshold as input, so
					// its change flag is merged in the same way as for air conduction.
					writer.WriteElementString(
						"BCAudiogramPointType" + bandIndex.ToString(CultureInfo.InvariantCulture),
						XmlConvert.ToString(
						(int)
						GetBCAudiogramPointType(
							bandIndex, GetBoneConductionThreshold(bandIndex, out isThresholdChanged))));
					isAudiogramChanged |= isThresholdChanged;
				}

				// The firmware status is written as an int. On read, a missing value falls back to
				// FirmwareAndParametersValid.
				writer.WriteElementString(
					MdaDefinitionsFittingV6.HAFirmwareUpgradeStatus.Name,
					XmlConvert.ToString((int)HAFirmwareUpgradeStatus));
				// The two test mode flags and the binaural flag sit inside the undo-skipped block,
				// so an undo snapshot never carries them.
				writer.WriteElementString(MdaDefinitionsFittingV6.UserTestMode.Name, XmlConvert.ToString(UserTestMode));
				writer.WriteElementString(MdaDefinitionsFittingV6.AidInTestMode.Name, XmlConvert.ToString(AidInTestMode));
				writer.WriteElementString(
					MdaDefinitionsFittingV6.FittedAsBinaural.Name, XmlConvert.ToString(FittedAsBinaural));

				// Times are written in UTC form, and ReadXml reads them back with the same mode.
				writer.WriteElementString(MdaDefinitionsFittingV6.FitTime.Name,
				                         XmlConvert.ToString(FitTime, XmlDateTimeSerializationMode.Utc));

				writer.WriteElementString(MdaDefinitionsFittingV6.DataLogClearedTimeInUTC.Name,
										 XmlConvert.ToString(DataLogClearedTimeInUTC, XmlDateTimeSerializationMode.Utc));
			}

			// Memories 0 to 4 are taken from the base class and 5 to 7 from this class, but they
			// are all written under the V6 element names.
			writer.WriteElementString(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory0.Name, XmlConvert.ToString(GetMusicAdaptationLevel(0)));
			writer.WriteElementString(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory1.Name, XmlConvert.ToString(GetMusicAdaptationLevel(1)));
			writer.WriteElementString(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory2.Name, XmlConvert.ToString(GetMusicAdaptationLevel(2)));
			writer.WriteElementString(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory3.Name, XmlConvert.ToString(GetMusicAdaptationLevel(3)));
			writer.WriteElementString(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory4.Name, XmlConvert.ToString(GetMusicAdaptationLevel(4)));
			writer.WriteElementString(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory5.Name, XmlConvert.ToString(GetMusicAdaptationLevel(5)));
			writer.WriteElementString(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory6.Name, XmlConvert.ToString(GetMusicAdaptationLevel(6)));
			writer.WriteElementString(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory7.Name, XmlConvert.ToString(GetMusicAdaptationLevel(7)));

			// Tinnitus shapes go through the getter and are cast to int. All eight come from this
			// class's fields, so no base class call is involved.
			writer.WriteElementString(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory0.Name, XmlConvert.ToString((int) GetTinnitusStimulusShape(0)));
			writer.WriteElementString(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory1.Name, XmlConvert.ToString((int) GetTinnitusStimulusShape(1)));
			writer.WriteElementString(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory2.Name, XmlConvert.ToString((int) GetTinnitusStimulusShape(2)));
			writer.WriteElementString(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory3.Name, XmlConvert.ToString((int) GetTinnitusStimulusShape(3)));
			writer.WriteElementString(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory4.Name, XmlConvert.ToString((int) GetTinnitusStimulusShape(4)));
			writer.WriteElementString(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory5.Name, XmlConvert.ToString((int) GetTinnitusStimulusShape(5)));
			writer.WriteElementString(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory6.Name, XmlConvert.ToString((int) GetTinnitusStimulusShape(6)));
			writer.WriteElementString(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory7.Name, XmlConvert.ToString((int) GetTinnitusStimulusShape(7)));

			// This element and everything after it is written whatever the undo setting.
			writer.WriteElementString(MdaDefinitionsFittingV6.ReceiverChangePromptOccurred.Name,
			                          XmlConvert.ToString(ReceiverChangePromptOccurred));
			writer.WriteElementString(MdaDefinitionsFittingV6.ReceiverChangeInProgress.Name,
			                          XmlConvert.ToString(ReceiverChangeInProgress));
			writer.WriteElementString(MdaDefinitionsFittingV6.CheckForFittingFormulaConflict.Name,
			                          XmlConvert.ToString(CheckForFittingFormulaConflict));
			writer.WriteElementString(MdaDefinitionsFittingV6.FirstTargetMatchAppliedToMem6.Name,
			                          XmlConvert.ToString(FirstTargetMatchAppliedToMem6));
			writer.WriteElementString(MdaDefinitionsFittingV6.AutoAcclimatizationStartLevel.Name,
			                          XmlConvert.ToString((int) AutoAcclimatizationStartLevel));
			writer.WriteElementString(MdaDefinitionsFittingV6.AdaptiveExpansionApplied.Name,
			                          XmlConvert.ToString(AdaptiveExpansionApplied));
			writer.WriteElementString(MdaDefinitionsFittingV6.ProcessedAutoPathCondition.Name,
			                          XmlConvert.ToString(ProcessedAutoPathCondition));
			writer.WriteElementString(MdaDefinitionsFittingV6.TouchMemoryAndVolumeControlConfigurationPromptOccurred.Name,
			                          XmlConvert.ToString(TouchMemoryAndVolumeControlConfigurationPromptOccurred));
			writer.WriteElementString(MdaDefinitionsFittingV6.SubscriptionEnabled.Name,
			                          XmlConvert.ToString(SubscriptionEnabled));
			writer.WriteElementString(MdaDefinitionsFittingV6.VentSetByInspire.Name,
			                          XmlConvert.ToString(VentSetByInspire));
			writer.WriteElementString(MdaDefinitionsFittingV6.ChangedByBestFitPro.Name,
			                          XmlConvert.ToString(ChangedByBestFitPro));
			writer.WriteElementString(MdaDefinitionsFittingV6.PushButtonMixed.Name,
			                          XmlConvert.ToString(PushButtonMixed));
			// The element uses the short FunctionsLikeDRVC definition name, while the value comes
			// from FunctionsLikeDigitalRotaryVC.
			writer.WriteElementString(MdaDefinitionsFittingV6.FunctionsLikeDRVC.Name,
			                          XmlConvert.ToString(FunctionsLikeDigitalRotaryVC));
			writer.WriteElementString(MdaDefinitionsFittingV6.FunctionsLikeDigitalRotaryTinnitus.Name,
			                          XmlConvert.ToString(FunctionsLikeDigitalRotaryTinnitus));
			// EarHookID is the element name, and it holds the acoustic plumbing item id.
			writer.WriteElementString(MdaDefinitionsFittingV6.EarHookID.Name,
			                          XmlConvert.ToString(AcousticPlumbingItemId));
			writer.WriteElementString(MdaDefinitionsFittingV6.BestFitParameterSetVersion.Name,
			                          XmlConvert.ToString(BestFitParameterSetVersion));

			writer.WriteElementString(MdaDefinitionsFittingV6.TatraTelephoneBeepTonesLevelOffsetFrom60dB.Name,
			                          XmlConvert.ToString(TatraTelephoneBeepTonesLevelOffsetFrom60dB));
			// The back-compat element carries IsTelephoneBeepToneLevelSyncedUp, and the element
			// after it carries an integer position, not a boolean.
			writer.WriteElementString(MdaDefinitionsFittingV6.TatraTelephoneBackCompatHasBeenRun.Name,
			                          XmlConvert.ToString(IsTelephoneBeepToneLevelSyncedUp));
			writer.WriteElementString(MdaDefinitionsFittingV6.TatraTelephoneBeepTonesEnabled.Name,
			                          XmlConvert.ToString(TatraTelephoneBeepTonesEnabledPosition));
			// RICReceiverType is written as an int. ReadXml falls back to Primax when the element
			// is absent.
			writer.WriteElementString(MdaDefinitionsFittingV6.RicReceiverType.Name,
			                          XmlConvert.ToString((int) RICReceiverType));

			writer.WriteElementString(MdaDefinitionsFittingV6.WirelessRemoteStyle.Name,
			                          XmlConvert.ToString((int) WirelessRemoteStyle));
			writer.WriteElementString(MdaDefinitionsFittingV6.WirelessRemoteType.Name,
			                          XmlConvert.ToString((int) WirelessRemoteType));
			writer.WriteElementString(MdaDefinitionsFittingV6.E2EAccessoryStreamEnabled.Name,
			                          XmlConvert.ToString(E2EAccessoryStreamEnabled));
			writer.WriteElementString(MdaDefinitionsFittingV6.E2EMemoryEnabled.Name,
			                          XmlConvert.ToString(E2EMemoryEnabled));
			writer.WriteElementString(MdaDefinitionsFittingV6.E2EVolumeControlEnabled.Name,
			                          XmlConvert.ToString(E2EVolumeControlEnabled));
			writer.WriteElementString(MdaDefinitionsFittingV6.E2EMuteEnabled.Name,
			                          XmlConvert.ToString(E2EMuteEnabled));
			writer.WriteElementString(MdaDefinitionsFittingV6.E2ETinnitusEnabled.Name,
			                          XmlConvert.ToString(E2ETinnitusEnabled));

			writer.WriteElementString(MdaDefinitionsFittingV6.UseMeasuredRECD.Name, XmlConvert.ToString(UseMeasuredRECD));
			writer.WriteElementString(MdaDefinitionsFittingV6.IsRealEarCapable.Name, XmlConvert.ToString(IsRealEarCapable));
			writer.WriteElementString(MdaDefinitionsFittingV6.IsTestREMToneLevelSetToPediatric.Name, XmlConvert.ToString(IsTestREMToneLevelSetToPediatric));
			writer.WriteElementString(MdaDefinitionsFittingV6.UseAdvancedRealEarModelError.Name, XmlConvert.ToString(UseAdvancedRealEarModelError));
			writer.WriteElementString(MdaDefinitionsFittingV6.SoftAREInputLevel.Name, XmlConvert.ToString(SoftAREInputLevel));
			writer.WriteElementString(MdaDefinitionsFittingV6.AverageAREInputLevel.Name, XmlConvert.ToString(AverageAREInputLevel));
			// PediatricGroup is written as an int and falls back to Neither on read.
			writer.WriteElementString(MdaDefinitionsFittingV6.PediatricGroup.Name, XmlConvert.ToString((int)PediatricGroup));
			writer.WriteElementString(MdaDefinitionsFittingV6.ExperienceManagerLevel.Name,
			                          XmlConvert.ToString(ExperienceManagerLevel));

			// Written from the raw field, not from the ExperienceLevelGeneration2 property. A
			// stored number that the property would report as 3 therefore appears in the XML as
			// stored.
			writer.WriteElementString(MdaDefinitionsFittingV6.ExperienceLevelGeneration2.Name,
			                          XmlConvert.ToString((int) _experienceLevelGeneration2.ValueAsUInt));
			// InitialFitExperienceLevel is also written raw. Its property does no range check
			// either, so both paths give the same number.
			writer.WriteElementString(MdaDefinitionsFittingV6.InitialFitExperienceLevel.Name,
			                          XmlConvert.ToString((int) _initialFitExperienceLevel.ValueAsUInt));

			writer.WriteElementString(MdaDefinitionsFittingV6.HasBinauralNoiseReductionBeenModifiedInAFittingSession.Name,
			XmlConvert.ToString(HasBinauralNoiseReductionBeenModifiedInAFittingSession));
		
			writer.WriteElementString(MdaDefinitionsFittingV6.VentID.Name,
			                          XmlConvert.ToString(VentID));
			writer.WriteElementString(MdaDefinitionsFittingV6.HaLockCode.Name,
			                          XmlConvert.ToString(HaLockCode));

			// All 21 bands of each measured curve are always written, whatever the undo setting.
			for (var i = 0; i < 21; i++)
			{
				// GetMeasuredREUG returns the signed value as stored. Every write path clamps
				// before storing, so the element holds a value within the field's range.
				writer.WriteElementString(
					"MeasuredREUG" + i.ToString(CultureInfo.InvariantCulture), XmlConvert.ToString(GetMeasuredREUG(i)));
			}

			for (var i = 0; i < 21; i++)
			{
				writer.WriteElementString(
					"MeasuredModelError" + i.ToString(CultureInfo.InvariantCulture), XmlConvert.ToString(GetMeasuredModelError(i)));
			}

			// Last element written. Its counterpart in ReadXml is likewise read last.
			writer.WriteElementString(MdaDefinitionsFittingV6.UseAutoREMModelError.Name, XmlConvert.ToString(UseAutoREMModelError));

			return isAudiogramChanged;
		}

		/// <summary>
		/// Fields that are read without a default will fail on old XML that lacks them. Fields read
		/// with a default, such as 50, 65 or 2u, accept documents where the element is absent.
		/// </summary>
		protected override void ReadXml(XmlElement mdaElement)
		{
			// The versions are set first, before the other fields are assigned.
			SetDevelopmentVersion(XmlConvert.ToUInt32(GetElementText(mdaElement, MdaDefinitionsFittingV6.DevelopmentVersion.Name)));
			// Both version texts pass through XmlConvert.ToUInt32, which throws on text that is
			// not an unsigned number, so a document with bad versions is rejected before any other
			// field is assigned.
			SetReleaseVersion(XmlConvert.ToUInt32(GetElementText(mdaElement, MdaDefinitionsFittingV6.ReleaseVersion.Name)));
			// This goes through a setter that never raises OnChanged.
			ReceiverModelId = mdaElement.ConvertChildText(MdaDefinitionsFittingV6.ReceiverModelId.Name,
			                                              XmlConvert.ToUInt32);
			// XmlConvert.ToString writes booleans as lowercase true and false. Convert.ToBoolean
			// parses these regardless of case, and XmlConvert.ToBoolean, used for other flags,
			// also accepts 1 and 0.
			AutoFitHasRun = mdaElement.ConvertChildText(MdaDefinitionsFittingV6.AutoFitHasRun.Name, Convert.ToBoolean);
			IsResetSettingsInProgress = mdaElement.ConvertChildText(MdaDefinitionsFittingV6.IsResetSettingsInProgress.Name, Convert.ToBoolean);
			IsDemoUnit = mdaElement.ConvertChildText(MdaDefinitionsFittingV6.IsDemoUnit.Name, Convert.ToBoolean);
			CrosBiCrosDeviceType =
				mdaElement.ConvertChildTextToEnum<CrosBiCrosDeviceType>(
					MdaDefinitionsFittingV6.CrosBiCrosDeviceType.Name);
			AllowedToBeReadByAnyZenrovioInspire =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.AllowedToBeReadByAnyZenrovioInspire.Name,
				                                              XmlConvert.ToBoolean, false);
			FittingFormula =
				mdaElement.ConvertChildTextToEnum<global::Zenrovio.Hia.Audiology.FittingFormula>(
					MdaDefinitionsFittingV6.FittingFormula.Name);
			PatientName =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.PatientName.Name, Convert.ToString);
			DisplayPair =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.DisplayPair.Name, XmlConvert.ToInt32);
			RemoteMicEnabled =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.RemoteMicEnabled.Name,
				                            Convert.ToBoolean);
			MiniMobileEnabled =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MiniMobileEnabled.Name,
				                            Convert.ToBoolean);

			// The element is read as an unsigned number and cast through int to the enum, so an
			// undefined number is stored without any check.
			SetMemoryEnvironment(0, (MemoryEnvironment) (int) mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MemoryEnvironment0.Name, XmlConvert.ToUInt32));
			SetMemoryEnvironment(1, (MemoryEnvironment)(int)mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MemoryEnvironment1.Name, XmlConvert.ToUInt32));
			SetMemoryEnvironment(2, (MemoryEnvironment)(int)mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MemoryEnvironment2.Name, XmlConvert.ToUInt32));
			SetMemoryEnvironment(3, (MemoryEnvironment)(int)mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MemoryEnvironment3.Name, XmlConvert.ToUInt32));
			SetMemoryEnvironment(4, (MemoryEnvironment)(int)mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MemoryEnvironment4.Name, XmlConvert.ToUInt32));
			SetMemoryEnvironment(5, (MemoryEnvironment)(int)mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MemoryEnvironment5.Name, XmlConvert.ToUInt32));
			SetMemoryEnvironment(6, (MemoryEnvironment)(int)mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MemoryEnvironment6.Name, XmlConvert.ToUInt32));
			SetMemoryEnvironment(7, (MemoryEnvironment)(int)mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MemoryEnvironment7.Name, XmlConvert.ToUInt32));

			CloudRemoteProgrammingEnabled = mdaElement.ConvertChildText(MdaDefinitionsFittingV6.CloudRemoteProgrammingEnabled.Name, Convert.ToBoolean);
			// If LastCatalogRead is missing or cannot be converted, it falls back to
			// Catalog.LooseTweaksV1.
			LastCatalogRead = mdaElement.ConvertChildTextToEnum(MdaDefinitionsFittingV6.LastCatalogRead.Name, Catalog.LooseTweaksV1);

			// Deserialization checks its own flag, m_deserializeWithUndo, not the one
			// WriteXmlElements checks. In undo mode the current audiogram, side, firmware status,
			// test modes, binaural flag and times stay as they are.
			if (!m_deserializeWithUndo)
			{
				AudiogramThresholdSource =
				mdaElement.ConvertChildTextToEnum<global::Zenrovio.Hia.Audiology.AudiogramSource>(
					MdaDefinitionsFittingV6.AudiogramThresholdSource.Name);
				AudiogramUCLSource =
				mdaElement.ConvertChildTextToEnum<global::Zenrovio.Hia.Audiology.AudiogramSource>(
					MdaDefinitionsFittingV6.AudiogramUCLSource.Name);
				// Of the three sources, only the bone conduction source has a fallback, Smoked.
				AudiogramBCLSource =
				mdaElement.ConvertChildTextToEnum(
					MdaDefinitionsFittingV6.AudiogramBCLSource.Name, AudiogramSource.Smoked);
				Side =
				mdaElement.ConvertChildTextToEnum<global::Zenrovio.Hia.Audiology.Side>(
					MdaDefinitionsFittingV6.Side.Name);

				// Point types are restored before the thresholds, and OnAudiogramChanged is raised
				// before the band values are set.
				DeserializeAudiogramPointTypeForACLCurves(mdaElement);
				DeserializeAudiogramPointTypeForBCLCurves(mdaElement);

				// Called once for the whole audiogram, not once per band, and before any threshold
				// setter runs.
				OnAudiogramChanged();
				for (var i = 0; i <= 10; i++)
				{
					var name = string.Format(CultureInfo.InvariantCulture, "AudiogramThreshold{0}", i);
					// Band element names follow the same invariant format that WriteXmlElements
					// uses, from AudiogramThreshold0 to AudiogramThreshold10.
					var audiogramThreshold = mdaElement.ConvertChildText(name, XmlConvert.ToInt32);
					// A band equal to MDA_NULL_AUDIOGRAM_LEVEL is passed to the setter as changed.
					// Any other value is passed as unchanged.
					var isAudiogramThresholdChanged = audiogramThreshold == MDA_NULL_AUDIOGRAM_LEVEL;
					SetAudiogramThreshold(i, audiogramThreshold, isAudiogramThresholdChanged);
				}

				for (var i = 0; i <= 10; i++)
				{
					var name = string.Format(CultureInfo.InvariantCulture, "BoneConductionThreshold{0}", i);
					var boneConductionThreshold = mdaElement.ConvertChildText(name, XmlConvert.ToInt32);
					// Bone conduction follows the same null-level rule: only a band equal to
					// MDA_NULL_AUDIOGRAM_LEVEL is passed to the setter as changed.
					var isBoneConductionThresholdChanged = boneConductionThreshold == MDA_NULL_AUDIOGRAM_LEVEL;
					SetBoneConductionThreshold(i, boneConductionThreshold, isBoneConductionThresholdChanged);
				}

				for (var i = 0; i <= 10; i++)
				{
					var name = string.Format(CultureInfo.InvariantCulture, "UCL{0}", i);
					var ucl = mdaElement.ConvertChildText(name, XmlConvert.ToInt32);
					// UCL bands use the same rule, even though WriteXmlElements leaves UCL change
					// flags out of its return value.
					var isUCLChanged = ucl == MDA_NULL_AUDIOGRAM_LEVEL;
					SetUCL(i, ucl, isUCLChanged);
				}

				HAFirmwareUpgradeStatus =
					mdaElement.ConvertChildTextToEnum(MdaDefinitionsFittingV6.HAFirmwareUpgradeStatus.Name, HAFirmwareUpgradeState.FirmwareAndParametersValid);
				UserTestMode =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.UserTestMode.Name, Convert.ToBoolean);
				AidInTestMode =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.AidInTestMode.Name, Convert.ToBoolean);
				FittedAsBinaural =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.FittedAsBinaural.Name, Convert.ToBoolean);

				// With XmlDateTimeSerializationMode.Utc the parsed time is converted to UTC, so
				// the property receives a UTC DateTime whatever offset the text carried.
				FitTime = mdaElement.ConvertChildText(MdaDefinitionsFittingV6.FitTime.Name, (s) => XmlConvert.ToDateTime(s, XmlDateTimeSerializationMode.Utc));
				DataLogClearedTimeInUTC = mdaElement.ConvertChildText(MdaDefinitionsFittingV6.DataLogClearedTimeInUTC.Name, (s) => XmlConvert.ToDateTime(s, XmlDateTimeSerializationMode.Utc));
			}

			// Indexes 0 to 4 reach the base setter through the override. Indexes 5 to 7 set this
			// class's fields and raise OnChanged only on a change.
			SetMusicAdaptationLevel(0, mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory0.Name, XmlConvert.ToInt32));
			SetMusicAdaptationLevel(1, mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory1.Name, XmlConvert.ToInt32));
			SetMusicAdaptationLevel(2, mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory2.Name, XmlConvert.ToInt32));
			SetMusicAdaptationLevel(3, mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory3.Name, XmlConvert.ToInt32));
			SetMusicAdaptationLevel(4, mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory4.Name, XmlConvert.ToInt32));
			SetMusicAdaptationLevel(5, mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory5.Name, XmlConvert.ToInt32));
			SetMusicAdaptationLevel(6, mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory6.Name, XmlConvert.ToInt32));
			SetMusicAdaptationLevel(7, mdaElement.ConvertChildText(MdaDefinitionsFittingV6.MusicAdaptationLevelMemory7.Name, XmlConvert.ToInt32));

			SetTinnitusStimulusShape(0, mdaElement.ConvertChildTextToEnum<TinnitusStimulusShape>(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory0.Name));
			SetTinnitusStimulusShape(1, mdaElement.ConvertChildTextToEnum<TinnitusStimulusShape>(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory1.Name));
			SetTinnitusStimulusShape(2, mdaElement.ConvertChildTextToEnum<TinnitusStimulusShape>(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory2.Name));
			SetTinnitusStimulusShape(3, mdaElement.ConvertChildTextToEnum<TinnitusStimulusShape>(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory3.Name));
			SetTinnitusStimulusShape(4, mdaElement.ConvertChildTextToEnum<TinnitusStimulusShape>(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory4.Name));
			SetTinnitusStimulusShape(5, mdaElement.ConvertChildTextToEnum<TinnitusStimulusShape>(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory5.Name));
			SetTinnitusStimulusShape(6, mdaElement.ConvertChildTextToEnum<TinnitusStimulusShape>(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory6.Name));
			SetTinnitusStimulusShape(7, mdaElement.ConvertChildTextToEnum<TinnitusStimulusShape>(MdaDefinitionsFittingV6.TinnitusStimulusShapeMemory7.Name));

			ReceiverChangePromptOccurred =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.ReceiverChangePromptOccurred.Name,
				                            Convert.ToBoolean);
			ReceiverChangeInProgress =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.ReceiverChangeInProgress.Name,
				                            Convert.ToBoolean);
			// This flag and several after it use XmlConvert.ToBoolean with a false default, unlike
			// the earlier Convert.ToBoolean reads that pass none.
			CheckForFittingFormulaConflict =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.CheckForFittingFormulaConflict.Name,
				                            XmlConvert.ToBoolean, false);
			FirstTargetMatchAppliedToMem6 =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.FirstTargetMatchAppliedToMem6.Name,
				                            XmlConvert.ToBoolean, false);
			AutoAcclimatizationStartLevel =
				mdaElement.ConvertChildTextToEnum<global::Zenrovio.Hia.Audiology.AutoAcclimatizationStartLevel>(
					MdaDefinitionsFittingV6.AutoAcclimatizationStartLevel.Name);
			AdaptiveExpansionApplied =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.AdaptiveExpansionApplied.Name,
				                            XmlConvert.ToBoolean, false);
			// Unlike the other flags, this one defaults to true when the element is absent.
			ProcessedAutoPathCondition =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.ProcessedAutoPathCondition.Name, Convert.ToBoolean, true);
			TouchMemoryAndVolumeControlConfigurationPromptOccurred =
				mdaElement.ConvertChildText(
					MdaDefinitionsFittingV6.TouchMemoryAndVolumeControlConfigurationPromptOccurred.Name,
					XmlConvert.ToBoolean, false);
			SubscriptionEnabled =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.SubscriptionEnabled.Name,
				                            XmlConvert.ToBoolean, false);
			VentSetByInspire =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.VentSetByInspire.Name,
				                            XmlConvert.ToBoolean, false);
			ChangedByBestFitPro =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.ChangedByBestFitPro.Name,
				                            XmlConvert.ToBoolean, false);
			// PushButtonMixed is restored as an integer, matching the XmlConvert.ToString call
			// that wrote it.
			PushButtonMixed =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.PushButtonMixed.Name,
				                                              XmlConvert.ToInt32);
			// The element is read under the FunctionsLikeDRVC definition name and assigned to
			// FunctionsLikeDigitalRotaryVC.
			FunctionsLikeDigitalRotaryVC =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.FunctionsLikeDRVC.Name,
				                                              XmlConvert.ToBoolean);

			FunctionsLikeDigitalRotaryTinnitus =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.FunctionsLikeDigitalRotaryTinnitus.Name,
				                                              XmlConvert.ToBoolean);
			IsEnvironmentChangeInProgress =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.IsEnvironmentChangeInProgress.Name,
				                            XmlConvert.ToBoolean);

			ReadByInspire =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.ReadByInspire.Name,
				                            XmlConvert.ToBoolean);

			AcousticPlumbingItemId =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.EarHookID.Name,
				                                              XmlConvert.ToUInt32);
			BestFitParameterSetVersion =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.BestFitParameterSetVersion.Name,
				                                              XmlConvert.ToInt32);
			TatraTelephoneBeepTonesLevelOffsetFrom60dB =
				mdaElement.ConvertChildText(
					MdaDefinitionsFittingV6.TatraTelephoneBeepTonesLevelOffsetFrom60dB.Name,
					XmlConvert.ToInt32);
			// The back-compat element restores IsTelephoneBeepToneLevelSyncedUp, and the next
			// element restores an integer position.
			IsTelephoneBeepToneLevelSyncedUp =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.TatraTelephoneBackCompatHasBeenRun.Name,
				                            XmlConvert.ToBoolean);
			TatraTelephoneBeepTonesEnabledPosition =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.TatraTelephoneBeepTonesEnabled.Name,
				                                              XmlConvert.ToInt32);
			// Primax is the fallback receiver type when the element is absent.
			RICReceiverType =
				mdaElement.ConvertChildTextToEnum<global::Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum>(
					MdaDefinitionsFittingV6.RicReceiverType.Name, RICReceiverTypeEnum.Primax);
			WirelessRemoteStyle =
				mdaElement.ConvertChildTextToEnum<WirelessRemoteStyle>(MdaDefinitionsFittingV6.WirelessRemoteStyle.Name);
			WirelessRemoteType =
				mdaElement.ConvertChildTextToEnum<WirelessRemoteType>(MdaDefinitionsFittingV6.WirelessRemoteType.Name);
			E2EAccessoryStreamEnabled =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.E2EAccessoryStreamEnabled.Name,
				                            Convert.ToBoolean);
			E2EMemoryEnabled =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.E2EMemoryEnabled.Name,
				                                              Convert.ToBoolean);
			E2EVolumeControlEnabled =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.E2EVolumeControlEnabled.Name,
				                                              Convert.ToBoolean);
			E2EMuteEnabled =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.E2EMuteEnabled.Name,
				                                              Convert.ToBoolean);
			E2ETinnitusEnabled =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.E2ETinnitusEnabled.Name,
				                                              Convert.ToBoolean);

			UseMeasuredRECD =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.UseMeasuredRECD.Name, Convert.ToBoolean);
			IsRealEarCapable =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.IsRealEarCapable.Name, Convert.ToBoolean);
			IsTestREMToneLevelSetToPediatric =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.IsTestREMToneLevelSetToPediatric.Name, Convert.ToBoolean);
			UseAdvancedRealEarModelError =
				mdaElement.ConvertChildText(
					MdaDefinitionsFittingV6.UseAdvancedRealEarModelError.Name, Convert.ToBoolean);
			// When the elements are missing, the soft input level defaults to 50 and the average
			// input level defaults to 65.
			SoftAREInputLevel =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.SoftAREInputLevel.Name, XmlConvert.ToInt32,
				                                              50);
			AverageAREInputLevel =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.AverageAREInputLevel.Name, XmlConvert.ToInt32,
				                                              65);
			PediatricGroup =
				mdaElement.ConvertChildTextToEnum<PediatricGroup>(MdaDefinitionsFittingV6.PediatricGroup.Name,
																  global::Zenrovio.Hia.Audiology.PediatricGroup.Neither);
			// Without the element, the experience manager level defaults to 2.
			ExperienceManagerLevel =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.ExperienceManagerLevel.Name, XmlConvert.ToUInt32,
				                                              2u);

			VentID =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.VentID.Name, XmlConvert.ToInt32);

			HaLockCode =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.HaLockCode.Name, XmlConvert.ToInt32);

			// EarpieceType and EarbudType are restored from the EarpieceID and EarbudID elements,
			// with TFC as the fallback for both.
			EarpieceType =
				mdaElement.ConvertChildTextToEnum(MdaDefinitionsFittingV6.EarpieceID.Name, EarpieceType.TFC);

			EarbudType =
				mdaElement.ConvertChildTextToEnum(MdaDefinitionsFittingV6.EarbudID.Name, EarbudType.TFC);

			// The fallback is the enum's zero value. The assignment goes through the property
			// setter, which compares against the raw stored number before writing.
			ExperienceLevelGeneration2 = mdaElement.ConvertChildTextToEnum(
				MdaDefinitionsFittingV6.ExperienceLevelGeneration2.Name, default(ExperienceLevelGeneration2));
			InitialFitExperienceLevel = mdaElement.ConvertChildTextToEnum(
				MdaDefinitionsFittingV6.InitialFitExperienceLevel.Name, InitialFitExperienceLevel.Default);

			HasBinauralNoiseReductionBeenModifiedInAFittingSession =
				mdaElement.ConvertChildText(MdaDefinitionsFittingV6.HasBinauralNoiseReductionBeenModifiedInAFittingSession.Name,
				                            Convert.ToBoolean);

			IsTinnitusEnabledInAnyMemory = mdaElement.ConvertChildText(MdaDefinitionsFittingV6.IsTinnitusEnabledInAnyMemory.Name,
										  Convert.ToBoolean, false);

			IsCustomHeartRateReceiver = mdaElement.ConvertChildText(MdaDefinitionsFittingV6.IsHeartRateReceiver.Name, Convert.ToBoolean, false);

			IsSuiteFirmwareDownloadInProgress = mdaElement.ConvertChildText(MdaDefinitionsFittingV6.IsSuiteFirmwareDownloadInProgress.Name,
			                                                                Convert.ToBoolean);

			// Every value read passes through the setter's coercion, so out-of-range numbers in
			// the XML are clamped rather than rejected.
			for (var i = 0; i < 21; i++)
			{
				var realEarMeasurementCurveBandElementName = string.Format(CultureInfo.InvariantCulture, "MeasuredREUG{0}", i);
				var realEarMeasurementCurve = mdaElement.ConvertChildText(realEarMeasurementCurveBandElementName,
				                                                          XmlConvert.ToInt32);
				// Each call raises OnChanged, so reading both curves raises it 42 times, once per
				// band.
				SetMeasuredREUG(i, realEarMeasurementCurve);
			}

			for (var i = 0; i < 21; i++)
			{
				var realEarMeasurementCurveBandElementName = string.Format(CultureInfo.InvariantCulture, "MeasuredModelError{0}", i);
				var realEarMeasurementCurve = mdaElement.ConvertChildText(realEarMeasurementCurveBandElementName,
																		  XmlConvert.ToInt32);
				SetMeasuredModelError(i, realEarMeasurementCurve);
			}

			// This is assigned last, so the UseAutoREMModelErrorChanged event fires only after the
			// curves are already loaded.
			UseAutoREMModelError = mdaElement.ConvertChildText(MdaDefinitionsFittingV6.UseAutoREMModelError.Name, Convert.ToBoolean);
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Check for values in mda that are likely errors from reading a corrupt file.
		/// </summary>
		private void CheckValues()
		{
			// Only memories 0 to 3 are checked, and a single unsupported environment among them is
			// enough to set the flag.
			this.IsReceiveSignalMemoryEnvOutOfSync = EnumExtensions.IsNonSupportedReceiveStreamOffsetEnvironment(GetMemoryEnvironment(0)) ||
				EnumExtensions.IsNonSupportedReceiveStreamOffsetEnvironment(GetMemoryEnvironment(1)) ||
				EnumExtensions.IsNonSupportedReceiveStreamOffsetEnvironment(GetMemoryEnvironment(2)) ||
				EnumExtensions.IsNonSupportedReceiveStreamOffsetEnvironment(GetMemoryEnvironment(3));
		}
		#endregion

		#region IFittingMDA methods

		/// <summary>
		/// Returns, in this fixed order, the environment, the music adaptation level and the
		/// tinnitus shape. OnSetFittingMDAMemorySpecificFields reads them back by the same
		/// positions 0, 1 and 2.
		/// </summary>
		protected override IList<int> OnGetFittingMDAMemorySpecificFields(int sourceMemoryIndex)
		{
			// Only memory indexes 0 to 7 exist.
			if (sourceMemoryIndex < 0 || sourceMemoryIndex > 7)
			{
				// The range matches the per-memory accessors. Checking it here means callers get
				// an AudiologyException rather than the accessors' ArgumentException.
				throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "FittingMDA cannot copy memory data from source MemoryIndex {0}.  MemoryIndex invalid.", sourceMemoryIndex));
			}

			// The list has exactly three entries. For example, environment number 2, music level
			// 10 and shape number 1 give [2, 10, 1].
			var memoryState = new List<int>();
			memoryState.Add((int)GetMemoryEnvironment(sourceMemoryIndex));
			memoryState.Add(GetMusicAdaptationLevel(sourceMemoryIndex));
			memoryState.Add((int)GetTinnitusStimulusShape(sourceMemoryIndex));

			return memoryState;
		}

		/// <summary>
		/// Writes the three values from OnGetFittingMDAMemorySpecificFields into the destination
		/// memory. The environment setter always raises OnChanged, while the music and tinnitus
		/// setters raise it only when their stored value changes.
		/// </summary>
		protected override void OnSetFittingMDAMemorySpecificFields(int destMemoryIndex, IList<int> state)
		{
			if (destMemoryIndex < 0 || destMemoryIndex > 7)
			{
				throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "FittingMDA cannot copy memory data to destination MemoryIndex {0}.  MemoryIndex invalid.", destMemoryIndex));
			}

			// The state list must hold at least three entries in the order produced by
			// OnGetFittingMDAMemorySpecificFields.
			SetMemoryEnvironment(destMemoryIndex, (MemoryEnvironment) state[0]);
			// Goes through the override, so destinations 0 to 4 are handled by the base class
			// setter.
			SetMusicAdaptationLevel(destMemoryIndex, state[1]);
			SetTinnitusStimulusShape(destMemoryIndex, (TinnitusStimulusShape) state[2]);
		}

		/// <summary>
		/// The breaking version this layout reports is 6.
		/// </summary>
		protected override uint CurrentBreakingVersion
		{
			get { return 6; }
		}

		/// <summary>
		/// This flag is set by CheckValues during binding and cleared only through
		/// ReceiveSignalMemoryEnvSyncedUp.
		/// </summary>
		public bool IsReceiveSignalMemoryEnvOutOfSync { get; private set; }

		#endregion

		/// <summary>
		/// Clears the flag that CheckValues sets during binding. Within this class, only a later
		/// BindFields can set it back to true.
		/// </summary>
		public void ReceiveSignalMemoryEnvSyncedUp()
		{
			this.IsReceiveSignalMemoryEnvOutOfSync = false;
		}

		/// <summary>
		/// Prefixes each message with the managed thread id and logs it at Info level, using a
		/// logger for the runtime type, so derived classes log under their own type.
		/// </summary>
		private void LogAutoREMMessage(string message)
		{
			string msg = string.Format(CultureInfo.InvariantCulture, "AutoREM ({0}): {1}", System.Threading.Thread.CurrentThread.ManagedThreadId, message);
			BasicLogManager.GetLogger(this.GetType()).Info(msg);
		}

		/// <summary>
		/// Returns the stored signed value without clamping. An index outside 0 to 20 throws from
		/// the list indexer.
		/// </summary>
		protected int GetMeasuredREUG(int index)
		{
			return _measuredREUG[index].ValueAsInt;
		}

		/// <summary>
		/// The value is clamped to the field's width and stored, and OnChanged is raised even when
		/// the stored value did not change.
		/// </summary>
		protected void SetMeasuredREUG(int index, int value)
		{
			_measuredREUG[index].ValueAsInt = CoerceMeasuredREUG(index, value);
			OnChanged();
		}

		/// <summary>
		/// Clamps a measured value to the signed range of its bit field, whose width comes from the
		/// field definition. For an 8-bit field the maximum is 2^7 - 1 = 127 and the minimum is
		/// -128. Values that fall outside the range are logged and stored at the nearest limit, so
		/// no exception is raised.
		/// </summary>
		private int CoerceMeasuredREUG(int index, int measuredREUG)
		{
			// If BitLength is 1, this gives 2^0 - 1 = 0, so the only storable values are 0 and -1.
			var maxValue = (int) Math.Pow(2d, _measuredREUG[index].BitLength - 1) - 1;

			// Example for an 8-bit field: maxValue is 127, so 200 is logged and returned as 127,
			// while 127 itself passes unchanged.
			if (measuredREUG > maxValue)
			{
				LogAutoREMMessage(
					string.Format(CultureInfo.InvariantCulture,
					              "Coercing MeasuredREUG[{0}] ({1}) to its max value as the measured value exceeds what we can store.",
					              index, measuredREUG));

				return maxValue;
			}

			// The lower bound is -maxValue - 1 so that the full two's complement range is kept.
			// For a 6-bit field this gives -32 against a maximum of 31.
			if (measuredREUG < (-maxValue - 1))
			{
				// Example for an 8-bit field: -200 is below -128, so it is logged and returned as
				// -128; -128 itself passes.
				LogAutoREMMessage(
					string.Format(CultureInfo.InvariantCulture,
					              "Coercing MeasuredREUG[{0}] ({1}) to its min value as the measured value exceeds what we can store.",
					              index, measuredREUG));

				return -maxValue - 1;
			}

			// In-range values come back untouched, with no log entry.
			return measuredREUG;
		}

		protected int GetMeasuredModelError(int index)
		{
			// Like GetMeasuredREUG, this reads the stored value as is, and only indexes 0 to 20
			// exist.
			return _measuredModelError[index].ValueAsInt;
		}

		protected void SetMeasuredModelError(int index, int value)
		{
			// Clamps to this band's model error width, stores the result and always raises
			// OnChanged.
			_measuredModelError[index].ValueAsInt = CoerceMeasuredModelError(index, value);
			OnChanged();
		}

		/// <summary>
		/// Uses the same clamping rule as CoerceMeasuredREUG, but reads the width from the model
		/// error field at the same index. For a 5-bit field the range is -16 to 15.
		/// </summary>
		private int CoerceMeasuredModelError(int index, int measuredModelError)
		{
			// Example for a 6-bit field: 2^5 - 1 gives 31, so the accepted range is -32 to 31.
			var maxValue = (int) Math.Pow(2d, _measuredModelError[index].BitLength- 1) - 1;

			// With maxValue 31, an input of 40 is logged and returned as 31.
			if (measuredModelError > maxValue)
			{
				LogAutoREMMessage(
					string.Format(CultureInfo.InvariantCulture,
					              "Coercing MeasuredModelError[{0}] ({1}) to its max value as the measured value exceeds what we can store.",
					              index, measuredModelError));

				return maxValue;
			}

			// The minimum is one below the negated maximum. For a 7-bit field the accepted range
			// is -64 to 63.
			if (measuredModelError < (-maxValue -1))
			{
				// With maxValue 31, an input of -40 is logged and returned as -32.
				LogAutoREMMessage(
					string.Format(CultureInfo.InvariantCulture,
					              "Coercing MeasuredModelError[{0}] ({1}) to its min value as the measured value exceeds what we can store.",
					              index, measuredModelError));

				return -maxValue- 1;
			}

			return measuredModelError;
		}

		#region FittingMDAv6 Properties

		/// <summary>
		/// Memories 0 to 4 are read from base class fields, and 5 to 7 come from the fields added
		/// here. Any other index throws ArgumentException.
		/// </summary>
		public override int GetMusicAdaptationLevel(int memoryIndex)
		{
			// Indexes 0 to 4 fall through together to the base getter. Indexes 5 to 7 read this
			// class's fields and cast the unsigned bits to int.
			switch (memoryIndex)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
					return base.GetMusicAdaptationLevel(memoryIndex);
				case 5:
					return (int)_musicAdaptationLevelMemory5.ValueAsUInt;
				case 6:
					return (int)_musicAdaptationLevelMemory6.ValueAsUInt;
				case 7:
					return (int)_musicAdaptationLevelMemory7.ValueAsUInt;
			}

			// Reached for negative indexes as well as those above 7.
			throw new ArgumentException("Only support memory index up to 7 for music adaptation level. Sent in " + memoryIndex);
		}

		/// <summary>
		/// Example: SetMusicAdaptationLevel(6, 4) compares 4 with the stored bits of memory 6 and
		/// writes only if they differ. SetMusicAdaptationLevel(8, 4) throws before anything is
		/// written.
		/// </summary>
		public override void SetMusicAdaptationLevel(int memoryIndex, int value)
		{
			// A negative value wraps to a large unsigned number in this cast.
			uint coercedValue = (uint) value;
			BitMaskField destination = null;
			switch (memoryIndex)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
					// Returning here skips the comparison below, so storing and any change signal
					// for memories 0 to 4 are left to the base setter.
					base.SetMusicAdaptationLevel(memoryIndex, value);
					return;
				case 5:
					destination = _musicAdaptationLevelMemory5;
					break;
				case 6:
					destination = _musicAdaptationLevelMemory6;
					break;
				case 7:
					destination = _musicAdaptationLevelMemory7;
					break;
				default:
					throw new ArgumentException("Only support memory index up to 7 for music adaptation level. Sent in " + memoryIndex);
			}

			// OnChanged is raised only when the stored value actually differs. Memories 0 to 4
			// leave that decision to the base setter.
			if (destination.ValueAsUInt != coercedValue)
			{
				destination.ValueAsUInt = coercedValue;
				OnChanged();
			}
		}

		/// <summary>
		/// Casts the raw bits to the enum without checking that the number is defined, so a slot
		/// holding an unknown number comes back as an undefined MemoryEnvironment.
		/// </summary>
		public override MemoryEnvironment GetMemoryEnvironment(int memoryIndex)
		{
			switch (memoryIndex)
			{
				case 0:
					return (MemoryEnvironment)(int)_memoryEnvironment0.ValueAsUInt;
				case 1:
					return (MemoryEnvironment)(int)_memoryEnvironment1.ValueAsUInt;
				case 2:
					return (MemoryEnvironment)(int)_memoryEnvironment2.ValueAsUInt;
				case 3:
					return (MemoryEnvironment)(int)_memoryEnvironment3.ValueAsUInt;
				case 4:
					return (MemoryEnvironment)(int)_memoryEnvironment4.ValueAsUInt;
				case 5:
					return (MemoryEnvironment)(int)_memoryEnvironment5.ValueAsUInt;
				case 6:
					return (MemoryEnvironment)(int)_memoryEnvironment6.ValueAsUInt;
				case 7:
					return (MemoryEnvironment)(int)_memoryEnvironment7.ValueAsUInt;
			}

			throw new ArgumentException("Only support memory index up to 7 for Memory Environment. Sent in " + memoryIndex);

		}

		/// <summary>
		/// Unlike the music and tinnitus setters, this one raises OnChanged even when the value is
		/// unchanged.
		/// </summary>
		public override void SetMemoryEnvironment(int memoryIndex, MemoryEnvironment value)
		{
			switch (memoryIndex)
			{
				case 0:
					_memoryEnvironment0.ValueAsUInt = (uint)value;
					break;
				case 1:
					_memoryEnvironment1.ValueAsUInt = (uint)value;
					break;
				case 2:
					_memoryEnvironment2.ValueAsUInt = (uint)value;
					break;
				case 3:
					_memoryEnvironment3.ValueAsUInt = (uint)value;
					break;
				case 4:
					_memoryEnvironment4.ValueAsUInt = (uint)value;
					break;
				case 5:
					_memoryEnvironment5.ValueAsUInt = (uint)value;
					break;
				case 6:
					_memoryEnvironment6.ValueAsUInt = (uint)value;
					break;
				case 7:
					_memoryEnvironment7.ValueAsUInt = (uint)value;
					break;
				default:
					// An invalid index throws before OnChanged, so nothing is written or
					// signalled.
					throw new ArgumentException("Only support memory index up to 7 for Memory Environment. Sent in " + memoryIndex);
			}

			OnChanged();
		}

		/// <summary>
		/// The size is 171 for every non-zero version. Zero throws, in the same way as BindFields.
		/// </summary>
		public override int GetMdaSize(uint nonBreakingVersion)
		{
			if (nonBreakingVersion == 0)
			{
				throw new MdaHasInvalidDevelopmentVersionException("FittingMda[FittingMdaV1] has Invalid Development Version: 0");
			}

			// The same 171 is returned for every accepted version.
			var size = 171;
			return size;
		}

		/// <summary>
		/// Stored as a boolean in its bit field. ReadXml assigns it after both measured curves.
		/// </summary>
		public bool UseAutoREMModelError
		{
			get
			{
				return _useAutoREMModelError.ValueAsBool;
			}
			set
			{
				// The event and OnChanged fire only on a real transition, so setting the same
				// value again notifies no one.
				if (_useAutoREMModelError.ValueAsBool != value)
				{
					// The bits are written before the event fires, so handlers that read the
					// property already see the new value.
					_useAutoREMModelError.ValueAsBool = value;
					OnUseAutoREMModelErrorChanged();
					OnChanged();
				}
			}
		}
		/// <summary>
		/// Raised only by the UseAutoREMModelError setter on a real change, which includes the
		/// assignment at the end of ReadXml.
		/// </summary>
		public event EventHandler UseAutoREMModelErrorChanged;
		/// <summary>
		/// The handler is called directly after the null check.
		/// </summary>
		protected void OnUseAutoREMModelErrorChanged()
		{
			if (UseAutoREMModelErrorChanged != null)
			{
				UseAutoREMModelErrorChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The getter returns a new copy each time, so changing the returned array does not touch
		/// the stored fields.
		/// </summary>
		public int[] MeasuredREUG
		{
			get
			{
				// Each band is copied into a new 21-element array.
				var measuredREUGValues = new int[21];
				for (var i = 0; i < 21; i++)
				{
					measuredREUGValues[i] = _measuredREUG[i].ValueAsInt;
				}
				return measuredREUGValues;
			}

			set
			{
				// The whole curve is rejected unless it has exactly 21 elements. Elements inside
				// it are clamped one by one, and OnChanged is raised once at the end.
				if (value.Length != 21)
                {
                	throw new ArgumentException("Measured REUG can only use a curve of 21 elements");
                }

				for (var i = 0; i < 21; i++)
				{
					// Each band is clamped using the width of its own field, so bands of different
					// widths can clamp at different limits.
					_measuredREUG[i].ValueAsInt = CoerceMeasuredREUG(i, value[i]);
				}
				// Raised even when every band already matched the input.
				OnChanged();
			}
		}

		public int[] MeasuredModelError
		{
			get
			{
				var measuredModelErrorValues = new int[21];
				for (var i = 0; i < 21; i++)
				{
					measuredModelErrorValues[i] = _measuredModelError[i].ValueAsInt;
				}
				return measuredModelErrorValues;
			}

			set
			{
				// Arrays of any length other than 21 throw before any band is written.
				if (value.Length != 21)
				{
					throw new ArgumentException("Measured model error can only use a curve of 21 elements");
				}

				for (var i = 0; i < 21; i++)
				{
					// As with the REUG curve, each band is clamped to its own field's width, and
					// OnChanged follows once after the loop.
					_measuredModelError[i].ValueAsInt = CoerceMeasuredModelError(i, value[i]);
				}
				OnChanged();
			}
		}

		/// <summary>
		/// What receiver type is basically being used
		/// </summary>
		public uint ReceiverModelId
		{
			get
			{
				return _receiverModelId.ValueAsUInt;
			}
			// This setter does not raise OnChanged, so changing the receiver model does not mark
			// the record as changed.
			set
			{
				_receiverModelId.ValueAsUInt = value;
			}
		}

		/// <summary>
		/// Used for AutoPath to identify various models that need updating
		/// </summary>
		public Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType CrosBiCrosDeviceType
		{
			get
			{
				// The raw bits are cast to the enum without any check that the number is defined.
				return (Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType)(int)_crosBiCrosDeviceType.ValueAsUInt;
			}
			// This setter also skips OnChanged.
			set
			{
				_crosBiCrosDeviceType.ValueAsUInt = (uint)value;
			}
		}
		
		/// <summary>
		/// What earpiece are we using?
		/// </summary>
		public EarpieceType EarpieceType
		{
			get
			{
				return (EarpieceType)(int)_earpieceID.ValueAsUInt;
			}
			set
			{
				// The comparison goes through the getter, so it compares enum views of the stored
				// bits.
				if (value != this.EarpieceType)
				{
					_earpieceID.ValueAsUInt = (uint)value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// What earbud are we using?
		/// </summary>
		public EarbudType EarbudType
		{
			get
			{
				return (EarbudType)(int)_earbudID.ValueAsUInt;
			}
			set
			{
				if (value != this.EarbudType)
				{
					_earbudID.ValueAsUInt = (uint)value;
					OnChanged();
				}
			}
		}
	
		public bool IsTinnitusEnabledInAnyMemory
		{
			get
			{
				return _isTinnitusEnabledInAnyMemory.ValueAsBool;
			}
			set
			{
				// This flag and the similar boolean properties below write and raise OnChanged
				// only when the new value differs from the stored one.
				if (value != this.IsTinnitusEnabledInAnyMemory)
				{
					_isTinnitusEnabledInAnyMemory.ValueAsBool = value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// This is a flag to determine if we have reset without cancelling the fitting session
		/// </summary>
		public bool IsResetSettingsInProgress
		{
			get
			{
				return _isResetSettingsInProgress.ValueAsBool;
			}
			set
			{
				if (value != this.IsResetSettingsInProgress)
				{
					_isResetSettingsInProgress.ValueAsBool = value;
					OnChanged();
				}
			}
		}

		public bool IsEnvironmentChangeInProgress
		{
			get
			{
				return _isEnvironmentChangeInProgress.ValueAsBool;
			}
			set
			{
				if (value != this.IsEnvironmentChangeInProgress)
				{
					_isEnvironmentChangeInProgress.ValueAsBool = value;
					OnChanged();
				}
			}
		}

		public bool ReadByInspire
		{
			get
			{
				return _readByInspire.ValueAsBool;
			}
			set
			{
				if (value != this.ReadByInspire)
				{
					_readByInspire.ValueAsBool = value;
					OnChanged();
				}
			}
		}

        /// <summary>
        /// This is a flag to determine if the hearing aid is a demo unit
        /// </summary>
        public bool IsDemoUnit
        {
            get
            {
                return _isDemoUnit.ValueAsBool;
            }
            set
            {
                if (value != this.IsDemoUnit)
                {
                    _isDemoUnit.ValueAsBool = value;
                    OnChanged();
                }
            }
        }

		public bool FunctionsLikeDigitalRotaryTinnitus
		{
			get
			{
				return _functionsLikeDigitalRotaryTinnitus.ValueAsBool;
			}
			set
			{
				if (_functionsLikeDigitalRotaryTinnitus.ValueAsBool != value)
				{
					_functionsLikeDigitalRotaryTinnitus.ValueAsBool = value;
					OnChanged();
				}
			}
		}

		public bool E2EAccessoryStreamEnabled
		{
			get
			{
				return _e2eAccessoryStreamEnabled.ValueAsBool;
			}
			set
			{
				if (_e2eAccessoryStreamEnabled.ValueAsBool != value)
				{
					_e2eAccessoryStreamEnabled.ValueAsBool = value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Builds a new field on the buffer passed in, which need not be ByteBuffer. It does not
		/// replace _developmentVersionField.
		/// </summary>
		protected override BitMaskField GetDevelopmentVersionFieldInstance(IByteBuffer byteBuffer)
		{
			return new BitMaskField(MdaDefinitionsFittingV6.DevelopmentVersion, byteBuffer);
		}

		/// <summary>
		/// Same pattern for the release version: a new field on the given buffer, leaving
		/// _releaseVersionField as it is.
		/// </summary>
		protected override BitMaskField GetReleaseVersionFieldInstance(IByteBuffer byteBuffer)
		{
			return new BitMaskField(MdaDefinitionsFittingV6.ReleaseVersion, byteBuffer);
		}

		public ExperienceLevelGeneration2 ExperienceLevelGeneration2
		{
			get
			{
				var experienceLevel = (int) _experienceLevelGeneration2.ValueAsUInt;
				// A stored number that is not a defined ExperienceLevelGeneration2 value is
				// reported as 3. The raw bits are left unchanged.
				if (!Enum.IsDefined(typeof(ExperienceLevelGeneration2), experienceLevel))
				{
					// IDeal
					experienceLevel = 3;
				}

				// An undefined number has already been replaced by 3 at this point, but only in
				// the returned value, not in the stored bits.
				var result = (ExperienceLevelGeneration2) experienceLevel;
				return result;
			}
			set
			{
				// The comparison is against the raw stored number, not the reported one. For
				// example, with an undefined 7 stored the getter reports 3, yet setting 3 still
				// writes and raises OnChanged because 7 differs from 3.
				if (_experienceLevelGeneration2.ValueAsUInt != (uint) value)
				{
					_experienceLevelGeneration2.ValueAsUInt = (uint) value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// This property doesn't check whether values conform to the ExperienceLevelGeneration2 definition. This is intentional: it allows non-standard data to be stored where desired.
		/// </summary>
		public int ExperienceLevelGeneration2TechToolbox
		{
			get
			{
				var experienceLevel = (int)_experienceLevelGeneration2.ValueAsUInt;
				return experienceLevel;
			}
			set
			{
				// This writes the same bits as ExperienceLevelGeneration2, so that property then
				// reports this number, or 3 if it is undefined. A negative int wraps to a large
				// unsigned number in the cast.
				if (_experienceLevelGeneration2.ValueAsUInt != (uint)value)
				{
					_experienceLevelGeneration2.ValueAsUInt = (uint)value;
					OnChanged();
				}
			}
		}

		public bool HasBinauralNoiseReductionBeenModifiedInAFittingSession
		{
			get
			{
				return _hasBinauralNoiseReductionBeenModifiedInAFittingSession.ValueAsBool;
			}
			set
			{
				if (_hasBinauralNoiseReductionBeenModifiedInAFittingSession.ValueAsBool != value)
				{
					_hasBinauralNoiseReductionBeenModifiedInAFittingSession.ValueAsBool = value;
					OnChanged();
				}
			}
		}

		public InitialFitExperienceLevel InitialFitExperienceLevel
		{
			get
			{
				var initialFitExperienceLevelValue = _initialFitExperienceLevel.ValueAsUInt;
				// No check against the enum is made here, so undefined values pass through as they
				// are.
				var result = (InitialFitExperienceLevel)initialFitExperienceLevelValue;
				return result;
			}
			set
			{
				// Like the generation 2 setter, this compares raw numbers and writes only on a
				// difference.
				if (_initialFitExperienceLevel.ValueAsUInt != (uint) value)
				{
					_initialFitExperienceLevel.ValueAsUInt = (uint) value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// True if remote programming has been enabled.
		/// </summary>
		public bool CloudRemoteProgrammingEnabled
		{
			get
			{
				return _cloudRemoteProgrammingEnabled.ValueAsBool;
			}
			set
			{
				if (_cloudRemoteProgrammingEnabled.ValueAsBool != value)
				{
					_cloudRemoteProgrammingEnabled.ValueAsBool = value;
					OnChanged();
				}
			}
		}

		public bool IsCustomHeartRateReceiver
		{
            get { return _isCustomHeartRateReceiver.ValueAsBool; }
			set
			{
				if (value != this.IsCustomHeartRateReceiver)
				{
					_isCustomHeartRateReceiver.ValueAsBool = value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// This is the last catalog that was read from the HA.
		/// </summary>
		public Zenrovio.Hia.Audiology.Definition.Catalog LastCatalogRead
		{
			get
			{
				var catalogValue = _lastCatalogRead.ValueAsUInt;
				// The raw value is cast with no validation, whereas ReadXml falls back to
				// LooseTweaksV1 only while parsing.
				var result = (Zenrovio.Hia.Audiology.Definition.Catalog)catalogValue;
				return result;
			}
			set
			{
				// The enum is compared and stored as its unsigned value, so assigning the value
				// already stored raises nothing.
				if (_lastCatalogRead.ValueAsUInt != (uint)value)
				{
					_lastCatalogRead.ValueAsUInt = (uint)value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Tracks the firmware download state of the fitting software
		/// </summary>
		public bool IsSuiteFirmwareDownloadInProgress
		{
			get
			{
				return _isSuiteFirmwareDownloadInProgress.ValueAsBool;
			}
			set
			{
				if (value != this.IsSuiteFirmwareDownloadInProgress)
				{
					_isSuiteFirmwareDownloadInProgress.ValueAsBool = value;
					OnChanged();
				}
			}
		}

		#endregion

		#region Memory Specific Fields

		public TinnitusStimulusShape GetTinnitusStimulusShape(int memoryIndex)
		{
			switch (memoryIndex)
			{
				case 0:
					// Casts the raw bits to the enum without validation, in the same way as the
					// memory environment getter.
					return (TinnitusStimulusShape)(int)_tinnitusStimulusShapeMemory0.ValueAsUInt;
				case 1:
					return (TinnitusStimulusShape)(int)_tinnitusStimulusShapeMemory1.ValueAsUInt;
				case 2:
					return (TinnitusStimulusShape)(int)_tinnitusStimulusShapeMemory2.ValueAsUInt;
				case 3:
					return (TinnitusStimulusShape)(int)_tinnitusStimulusShapeMemory3.ValueAsUInt;
				case 4:
					return (TinnitusStimulusShape)(int)_tinnitusStimulusShapeMemory4.ValueAsUInt;
				case 5:
					return (TinnitusStimulusShape)(int)_tinnitusStimulusShapeMemory5.ValueAsUInt;
				case 6:
					return (TinnitusStimulusShape)(int)_tinnitusStimulusShapeMemory6.ValueAsUInt;
				case 7:
					return (TinnitusStimulusShape)(int)_tinnitusStimulusShapeMemory7.ValueAsUInt;
			}

			// Reached for negative indexes as well as those above 7.
			throw new ArgumentException("Only support memory index up to 7 for tinnitus stimulus shape. Sent in " + memoryIndex);
		}

		/// <summary>
		/// Accepts the same memory range as the getter. An index outside 0 to 7 throws before the
		/// comparison, so nothing is written.
		/// </summary>
		public void SetTinnitusStimulusShape(int memoryIndex, TinnitusStimulusShape value)
		{
			// The enum is cast to uint through int, so a negative enum value would wrap around.
			uint coercedValue = (uint) (int) value;
			// Set in the switch. The default branch throws, so destination is never null when the
			// comparison runs.
			BitMaskField destination = null;
			switch (memoryIndex)
			{
				case 0:
					destination = _tinnitusStimulusShapeMemory0;
					break;
				case 1:
					destination = _tinnitusStimulusShapeMemory1;
					break;
				case 2:
					destination = _tinnitusStimulusShapeMemory2;
					break;
				case 3:
					destination = _tinnitusStimulusShapeMemory3;
					break;
				case 4:
					destination = _tinnitusStimulusShapeMemory4;
					break;
				case 5:
					destination = _tinnitusStimulusShapeMemory5;
					break;
				case 6:
					destination = _tinnitusStimulusShapeMemory6;
					break;
				case 7:
					destination = _tinnitusStimulusShapeMemory7;
					break;
				default:
					throw new ArgumentException("Only support memory index up to 7 for tinnitus stimulus shape. Sent in " + memoryIndex);
			}

			// OnChanged is raised only when the shape for that memory really changes.
			if (destination.ValueAsUInt != coercedValue)
			{
				// The bits are stored before OnChanged, so anything reacting to the change reads
				// the new shape.
				destination.ValueAsUInt = coercedValue;
				OnChanged();
			}
		}

		#endregion

		#endregion
	}
}
