/*
 * Builds audiology instruments for this builder and supplies overridable factories for beep-tone
 * and indicator adjustments. InitialInstrumentCreate builds a definition from the config, firmware
 * configuration, valid circuit features and catalog. It then has HIABuilderAdapter create and
 * attach an engineering instrument. Two other paths let the adapter create the engineering
 * instrument first and take the firmware configuration from it. The creation paths then set config
 * and MDA and reflect the inner instrument while memory block data changed events are suspended;
 * the deserialization paths restore serialized parameters between two SetConfigAndMDA calls. The
 * _useParameterCaching field decides whether the engineering instrument's firmware data syncs with
 * memory.
 */
using System.Linq;
using System.IO;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Audiology.Data;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public abstract partial class HIAInstrumentBuilder : ICachingInstrumentBuilder
    {
        /// <summary>
        /// Creates the instrument object, sets the builder, adapter, and engineering instrument
        /// </summary>
        private HIAInstrument InitialInstrumentCreate(AudiologyInstrumentConfig audiologyInstrumentConfig, IFirmwareConfiguration firmwareConfig, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition)
        {
            // The adapter creates the engineering instrument and attaches it, together with the
            // model adaptor, to the new instrument below.
            HIABuilderAdapter hiaBuilderAdapter = new HIABuilderAdapter();

            // The general data service is looked up by interface name; the as cast gives null if
            // the created object does not implement IAudiologyGeneralData.
            IAudiologyGeneralData generalData = new AudiologyDataFactory().Create("IAudiologyGeneralData") as IAudiologyGeneralData;

            // With no general data, the null-conditional and ?? 0 fall back to (Catalog)0 instead
            // of throwing, so the definition is always given a catalog value.
            Catalog catalog = (Catalog)(generalData?.GetCatalogEditionFromProductLineInclude(audiologyInstrumentConfig.ProductLineIncludeID) ?? 0);

            // The circuit definition uses only the features that ValidCircuitFeatures returns for
            // the config's circuit feature package ID, not the raw package.
            AudiologyInstrumentDefinition definition = new AudiologyInstrumentDefinition(audiologyInstrumentConfig, firmwareConfig, new CircuitDefinition(ValidCircuitFeatures(audiologyInstrumentConfig.CircuitFeaturePackageID)), catalog);
            // The taper lookup and frequency set provider are attached before the engineering
            // instrument is created, so GetModelAdaptor below receives an instrument that already
            // carries them.
            HIAInstrument hiaInstrument = CreateInstrumentObject(definition);
            hiaInstrument.TaperLookup = GetTaperLookup();
            hiaInstrument.Model.FrequencySetProvider = this.CreateFrequencySetProvider();

            // the below specified if block is added to fix the sync issue with config and eng instrument recently introduced in engineering.
            if (firmwareDefinitionType == FirmwareDefinitionType.FromInstrumentFirmwareData)
            {
                // Only FromInstrumentFirmwareData takes the firmware-data route; any other value,
                // including the default FirmwareDefinition, goes to the plain
                // CreateAndSetEngineeringInstrument below.
                hiaBuilderAdapter.CreateAndSetEngineeringInstrumentWithFirmwareData(hiaInstrument, audiologyInstrumentConfig, GetModelAdaptor(hiaInstrument), firmwareConfig);
            }
            else
            {
                hiaBuilderAdapter.CreateAndSetEngineeringInstrument(hiaInstrument, audiologyInstrumentConfig, GetModelAdaptor(hiaInstrument), firmwareConfig);
            }

            // The builder back-reference is set last, after the engineering instrument has been
            // attached.
            hiaInstrument.InstrumentBuilder = this;
            return hiaInstrument;
        }

        /// <summary>
        /// This method asummes nothing: it creates all the objects for an audiology  instrument then sets and reflects the
        /// config and mda into the engineering instrument
        /// </summary>
        protected virtual IAudiologyInstrument CreateInstrumentFillAndReflect(IAudiologyIdentityMda identity, IFittingMda fittingMda, AudiologyInstrumentConfig audiologyInstrumentConfig, IFirmwareConfiguration firmwareConfig)
        {
            // This uses the default FirmwareDefinition type, so the engineering instrument is
            // created from the firmware definition and not from firmware data.
            HIAInstrument hiaInstrument = InitialInstrumentCreate(audiologyInstrumentConfig, firmwareConfig);

            // A null fitting MDA selects the SetConfigAndMDA overload without one; otherwise the
            // caller's fitting MDA is loaded with the identity and config.
            if (fittingMda == null)
            {
                SetConfigAndMDA(hiaInstrument, identity, audiologyInstrumentConfig);
            }
            else
            {
                SetConfigAndMDA(hiaInstrument, identity, audiologyInstrumentConfig, fittingMda);
            }

            // Cached for the caching flag, the event suspension and the resume in the finally
            // block.
            EngineeringInstrument engineeringInstrument = hiaInstrument.EngineeringInstrument;

            // SyncWithMemory is switched off only when caching is on; otherwise it keeps the value
            // the adapter left.
            if (_useParameterCaching)
            {
                // we have a cache so we don't want to sync with memory
                engineeringInstrument.FirmwareData.SyncWithMemory = false;
            }

            // Events stay suspended for the whole reflection, and the finally block resumes them
            // even if ReflectInnerInstrument throws, so the engineering instrument is never left
            // with events suspended.
            engineeringInstrument.SuspendMemoryBlockDataChangedEvent();
            try
            {
                // All creation paths pass true for both flags; the deserialization paths pass
                // false for the first one.
                ReflectInnerInstrument(audiologyInstrumentConfig, hiaInstrument, true, true);
            }
            finally
            {
                engineeringInstrument.ResumeMemoryBlockDataChangedEvent();
            }
            return hiaInstrument;
        }

        /// <summary>
        /// Create an instrument from a configuration and MDA.
        /// </summary>
        protected virtual IAudiologyInstrument CreateInstrumentFillAndReflect(AudiologyInstrumentConfig audiologyInstrumentConfig)
        {
            // Unlike InitialInstrumentCreate, this path creates the engineering instrument from
            // the config alone, before any definition exists.
            HIABuilderAdapter hiaFactory = new HIABuilderAdapter();

            IAudiologyGeneralData generalData = new AudiologyDataFactory().Create("IAudiologyGeneralData") as IAudiologyGeneralData;

            Catalog catalog = (Catalog)(generalData?.GetCatalogEditionFromProductLineInclude(audiologyInstrumentConfig.ProductLineIncludeID) ?? 0);

            //CreateEngineeringInstrument handles both firmware and audiology validation
            EngineeringInstrument engineeringInstrument = hiaFactory.CreateEngineeringInstrument(audiologyInstrumentConfig);
            // The firmware configuration is wrapped from the engineering instrument's
            // Firmware.FirmwareConfig, so the definition describes the same firmware that the
            // engineering instrument was built with.
            AudiologyInstrumentDefinition definition = new AudiologyInstrumentDefinition(audiologyInstrumentConfig, new HiaFirmwareConfiguration(engineeringInstrument.Firmware.FirmwareConfig), new CircuitDefinition(ValidCircuitFeatures(audiologyInstrumentConfig.CircuitFeaturePackageID)), catalog);
            // The instrument is built and given its taper lookup and frequency set provider before
            // SetEngineeringInstrument, as in InitialInstrumentCreate.
            HIAInstrument hiaInstrument = CreateInstrumentObject(definition);
            hiaInstrument.TaperLookup = GetTaperLookup();
            hiaInstrument.Model.FrequencySetProvider = this.CreateFrequencySetProvider();

            // Attaches the already-created engineering instrument with a model adaptor for this
            // instrument, instead of having the adapter create one.
            hiaFactory.SetEngineeringInstrument(hiaInstrument, engineeringInstrument, GetModelAdaptor(hiaInstrument));
            // The caching flag is applied before CommonCreateInstrumentFillAndReflect, so
            // reflection already runs with memory sync off when caching is on.
            if (_useParameterCaching)
            {
                // we have a cache so we don't want to sync with memory
                engineeringInstrument.FirmwareData.SyncWithMemory = false;
            }
            // The shared tail sets the builder, identity, config and MDA, then reflects under
            // suspended events.
            return this.CommonCreateInstrumentFillAndReflect(hiaInstrument, audiologyInstrumentConfig);
        }

        /// <summary>
        /// Creates an instrument with firmware data and then fills it out and reflects it.
        /// </summary>
        protected virtual IAudiologyInstrument CreateInstrumentWithFirmwareDataFillAndReflect(AudiologyInstrumentConfig audiologyInstrumentConfig)
        {
            // Same steps as the config-only overload, except that the engineering instrument is
            // created from firmware data.
            HIABuilderAdapter hiaFactory = new HIABuilderAdapter();

            IAudiologyGeneralData generalData = new AudiologyDataFactory().Create("IAudiologyGeneralData") as IAudiologyGeneralData;

            Catalog catalog = (Catalog)(generalData?.GetCatalogEditionFromProductLineInclude(audiologyInstrumentConfig.ProductLineIncludeID) ?? 0);
            // The firmware configuration comes from FirmwareData.FirmwareConfig here rather than
            // Firmware.FirmwareConfig.
            EngineeringInstrument engineeringInstrument = hiaFactory.CreateEngineeringInstrumentWithFirmwareData(audiologyInstrumentConfig);
            AudiologyInstrumentDefinition definition = new AudiologyInstrumentDefinition(audiologyInstrumentConfig, new HiaFirmwareConfiguration(engineeringInstrument.FirmwareData.FirmwareConfig), new CircuitDefinition(ValidCircuitFeatures(audiologyInstrumentConfig.CircuitFeaturePackageID)), catalog);
            HIAInstrument hiaInstrument = CreateInstrumentObject(definition);
            hiaInstrument.TaperLookup = GetTaperLookup();
            hiaInstrument.Model.FrequencySetProvider = this.CreateFrequencySetProvider();

            // No caching check is made on this path, so SyncWithMemory keeps whatever value the
            // adapter set.
            hiaFactory.SetEngineeringInstrument(hiaInstrument, engineeringInstrument, GetModelAdaptor(hiaInstrument));
            return this.CommonCreateInstrumentFillAndReflect(hiaInstrument, audiologyInstrumentConfig);
        }

        // EngineeringInstrument and HIAModelAdaptor is already created and is set into hiaInstrument
        protected virtual IAudiologyInstrument CommonCreateInstrumentFillAndReflect(HIAInstrument hiaInstrument, AudiologyInstrumentConfig audiologyInstrumentConfig)
        {
            // Create an indentity block and then attach it to the instrument
            hiaInstrument.InstrumentBuilder = this;
            // The identity MDA is derived from the config, so callers of this method need no
            // identity of their own.
            IAudiologyIdentityMda identity = AudiologyInstrumentBuilder.ConvertAudiologyInstrumentConfigToAudiologyInstrumentIdentity(audiologyInstrumentConfig);

            // The overload without a fitting MDA is used, as the config-only creation paths do.
            SetConfigAndMDA(hiaInstrument, identity, audiologyInstrumentConfig);

            EngineeringInstrument engineeringInstrument = hiaInstrument.EngineeringInstrument;

            // Suspension is paired with a resume in finally, so an exception during reflection
            // still re-enables memory block events.
            engineeringInstrument.SuspendMemoryBlockDataChangedEvent();
            try
            {
                ReflectInnerInstrument(audiologyInstrumentConfig, hiaInstrument, true, true);
            }
            finally
            {
                engineeringInstrument.ResumeMemoryBlockDataChangedEvent();
            }

            return hiaInstrument;
        }

        /// <summary>
        /// Create an instrument and load the mda and config, reflect the instrument
        /// </summary>
        protected virtual IAudiologyInstrument CreateInstrumentFillAndReflect(AudiologyInstrumentConfig audiologyInstrumentConfig, IFirmwareConfiguration firmwareConfig)
        {
            // The default firmware definition type is used, and the engineering instrument is
            // created from the given firmware configuration.
            HIAInstrument hiaInstrument = InitialInstrumentCreate(audiologyInstrumentConfig, firmwareConfig);

            // Create an indentity block and then attach it to the instrument
            var identity = AudiologyInstrumentBuilder.ConvertAudiologyInstrumentConfigToAudiologyInstrumentIdentity(audiologyInstrumentConfig);
            SetConfigAndMDA(hiaInstrument, identity, audiologyInstrumentConfig);

            EngineeringInstrument engineeringInstrument = hiaInstrument.EngineeringInstrument;

            // Caching is checked after SetConfigAndMDA but before reflection, matching the
            // identity-and-MDA overload.
            if (_useParameterCaching)
            {
                // we have a cache so we don't want to sync with memory
                engineeringInstrument.FirmwareData.SyncWithMemory = false;
            }

            // The resume in finally keeps the engineering instrument's events balanced even when
            // reflection fails.
            engineeringInstrument.SuspendMemoryBlockDataChangedEvent();
            try
            {
                ReflectInnerInstrument(audiologyInstrumentConfig, hiaInstrument, true, true);
            }
            finally
            {
                engineeringInstrument.ResumeMemoryBlockDataChangedEvent();
            }
            return hiaInstrument;
        }

        /// <summary>
        /// This method deserializes a IAudiologyInstrument serialized with the strong typed class approach that was
        /// brought about back when ci3 upgrade was done. 
        /// </summary>
        protected IAudiologyInstrument DeserializeInstrumentOnBehalfOfSubclasses(AudiologyInstrumentConfig audiologyInstrumentConfig, IAudiologyIdentityMda identity, IFittingMda fittingMDA, IFirmwareConfiguration firmwareConfig, IContainerForFastSerialization serializedData)
        {
            // This overload does not change SyncWithMemory and does not suspend memory block
            // events, unlike the string overload.
            HIAInstrument hiaInstrument = InitialInstrumentCreate(audiologyInstrumentConfig, firmwareConfig);
            var engineeringInstrument = hiaInstrument.EngineeringInstrument;

            // Creation parameters are loaded into the engineering instrument before the fitting
            // MDA is validated and applied.
            LoadCreationParameters(engineeringInstrument, audiologyInstrumentConfig);

            // The fitting MDA is validated against the config before the instrument's
            // OnSetFittingMDA handler sees it.
            ValidateFittingMda(audiologyInstrumentConfig, fittingMDA);
            hiaInstrument.OnSetFittingMDA(fittingMDA);

            // Receiver linearity calibration data is restored before any MDA or parameter data is
            // set on the instrument.
            hiaInstrument.DeserializeCalReceiverLinearityData(serializedData);

            // SetConfigAndMDA runs twice: here so that parameter deserialization sees the config
            // and MDA, and again after it.
            SetConfigAndMDA(hiaInstrument, identity, audiologyInstrumentConfig, fittingMDA);
            // The vent and acoustic plumbing item is set from the MDA, without level updates,
            // before parameters are deserialized.
            hiaInstrument.Model.SetModelingVentAndAcousticPlumbingItemFromMDAWithoutLevelUpdates(false);

            // this deserializes all the parameters
            hiaInstrument.DeserializeDataWithNoMDAsInto(serializedData);

            // The second SetConfigAndMDA follows parameter deserialization and comes before
            // reflection.
            SetConfigAndMDA(hiaInstrument, identity, audiologyInstrumentConfig, fittingMDA);

            // Reflection runs with false as the first flag, where creation passes true, so
            // restored parameters are kept through it.
            this.ReflectInnerInstrument(audiologyInstrumentConfig, hiaInstrument, false, true);

            // Self-learning data is restored only after reflection.
            hiaInstrument.DeserializeSelfLearningWithNoMDAsInto(serializedData);

            // A model changed event is fired for each memory in Memories; the cast throws
            // InvalidCastException if the model adapter is not an HIAModelAdapter.
            foreach (IMemory memory in hiaInstrument.Memories)
            {
                ((HIAModelAdapter)hiaInstrument.Model.ModelAdapter).ManuallyFireModelChangedEvent(memory.MemoryIndex);
            }

            return hiaInstrument;
        }

        /// <summary>
        /// This method deserializes a IAudiologyInstrument serialized with the strongly typed class approach that was
        /// brought about back when ci3 upgrade was done. 
        /// </summary>
        protected IAudiologyInstrument DeserializeInstrumentOnBehalfOfSubclasses(AudiologyInstrumentConfig audiologyInstrumentConfig, IAudiologyIdentityMda identity, IFittingMda fittingMDA, IFirmwareConfiguration firmwareConfig, string serializedDataToPassAlongToOtherDeserializeMethods, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition)
        {
            // The firmware definition type is passed through, so a caller can restore onto an
            // engineering instrument built from firmware data.
            HIAInstrument hiaInstrument = InitialInstrumentCreate(audiologyInstrumentConfig, firmwareConfig, firmwareDefinitionType);
            var engineeringInstrument = hiaInstrument.EngineeringInstrument;
            // SyncWithMemory is set both ways here: caching on gives false and caching off gives
            // true, whereas the creation paths only ever set it to false.
            engineeringInstrument.FirmwareData.SyncWithMemory = !this._useParameterCaching;   // for this applicable only when the deserialize is done on the cached instruments
                                                                                              // suspend memory block data changed event to prevent circular reference as we set the parameters later based upon the reflection data
            engineeringInstrument.SuspendMemoryBlockDataChangedEvent();

            // Creation parameters are loaded while memory block events are suspended, so these
            // writes raise no data changed events.
            LoadCreationParameters(engineeringInstrument, audiologyInstrumentConfig);
            // i have testing to validate that parameters set in this method are actually close enough to have valid data in
            // the engineering instrument
            engineeringInstrument.SuspendMemoryBlockDataChangedEvent();

            // The fitting MDA is validated before OnSetFittingMDA, in the same order as the
            // container overload.
            ValidateFittingMda(audiologyInstrumentConfig, fittingMDA);
            hiaInstrument.OnSetFittingMDA(fittingMDA);

            // The serialized string is passed unchanged to each Deserialize call below; each call
            // reads only its own data from it.
            hiaInstrument.DeserializeCalReceiverLinearityData(serializedDataToPassAlongToOtherDeserializeMethods);

            // finished loading things we need to load prior to setting the mda, so resume the writing of the parameters
            engineeringInstrument.ResumeMemoryBlockDataChangedEvent();

            // setting these values seems a little over boardish...
            SetConfigAndMDA(hiaInstrument, identity, audiologyInstrumentConfig, fittingMDA);
            // The vent and acoustic plumbing item is set without level updates, between the first
            // SetConfigAndMDA and parameter deserialization.
            hiaInstrument.Model.SetModelingVentAndAcousticPlumbingItemFromMDAWithoutLevelUpdates(false);

            // this deserializes all the parameters
            hiaInstrument.DeserializeDataWithNoMDAsInto(serializedDataToPassAlongToOtherDeserializeMethods);

            // again, resume writing all the parameters after all the parameters are set
            engineeringInstrument.ResumeMemoryBlockDataChangedEvent();

            // setting these values seems a little over boardish...
            SetConfigAndMDA(hiaInstrument, identity, audiologyInstrumentConfig, fittingMDA);

            // As in the container overload, reflection passes false as the first flag and follows
            // the second SetConfigAndMDA.
            this.ReflectInnerInstrument(audiologyInstrumentConfig, hiaInstrument, false, true);

            // Self-learning data is restored after reflection, as in the container overload.
            hiaInstrument.DeserializeSelfLearningWithNoMDAsInto(serializedDataToPassAlongToOtherDeserializeMethods);

            // resume writing the parameters
            engineeringInstrument.ResumeMemoryBlockDataChangedEvent();

            // One model changed event is raised per memory, after all data is restored; the
            // HIAModelAdapter cast throws if the model uses a different adapter.
            foreach (IMemory memory in hiaInstrument.Memories)
            {
                ((HIAModelAdapter)hiaInstrument.Model.ModelAdapter).ManuallyFireModelChangedEvent(memory.MemoryIndex);
            }

            return hiaInstrument;
        }

        /// <summary>
        /// The default does nothing; subclasses override it to set engineering parameters after
        /// creation.
        /// </summary>
        protected virtual void SetDefaultEngineeringParametersAfterCreation(HIAInstrument hiaInstrument, AudiologyInstrumentConfig audiologyInstrumentConfig)
        {
        }

        /// <summary>
        /// Set any default fitting mda values that are required by the platform.
        /// </summary>
        /// <param name="instrument"></param>
        protected virtual void SetFittingMDADefaultValues(HIAInstrument instrument)
        {
            // The fitting MDA must implement IFittingMdaV1; otherwise the as cast gives null and
            // the first memory's SetMemoryEnvironment call throws NullReferenceException.
            IFittingMdaV1 fittingMdaV1 = instrument.FittingMDA as IFittingMdaV1;

            // Every memory from GetAllMemories gets the same defaults: Quiet environment,
            // expansion Off and threshold spectrum NotFound, the last two passed as ints.
            foreach (IMemory memory in instrument.GetAllMemories())
            {
                fittingMdaV1.SetMemoryEnvironment(memory.MemoryIndex, MemoryEnvironment.Quiet);
                fittingMdaV1.SetMemoryExpansionMode(memory.MemoryIndex, (int)ExpansionMode.Off);
                fittingMdaV1.SetMemoryThresholdSpectrumType(memory.MemoryIndex, (int)ThresholdSpectrumType.NotFound);
            }
        }

        /// <summary>
        /// Returns an adjustment only when the definition supports averaging auto gain above
        /// transient input levels; otherwise returns null.
        /// </summary>
        protected virtual HIAMemoryAdjustmentBase CreateHIATieGSoftAndGAverageTogetherEnableAdjustment(AudiologyInstrumentDefinition definition)
        {
            if (definition.SupportsAudiologyFeature(AudiologyFeature.AverageAutoGainAboveTransientInputLevelsInsteadOfUsingSoftAutoGain))
            {
                return new HIATieGSoftAndGAverageTogetherEnabledAdjustment();
            }
            return null;
        }

        /// <summary>
        /// The low battery enabled, frequency and level factories return new adjustments, and the
        /// alert factory returns null; subclasses override any of them.
        /// </summary>
        protected virtual HIALowBatteryBeepTonesEnabledAdjustment CreateLowBatteryBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new HIALowBatteryBeepTonesEnabledAdjustment();
        }

        protected virtual HIALowBatteryBeepTonesFrequency CreateLowBatteryBeepTonesFrequency(IAudiologyInstrument ai)
        {
            return new HIALowBatteryBeepTonesFrequency();
        }

        protected virtual HIALowBatteryBeepTonesLevel CreateLowBatteryBeepTonesLevel(IAudiologyInstrument ai)
        {
            return new HIALowBatteryBeepTonesLevel();
        }

        /// <summary>
        /// Returns null here.
        /// </summary>
        protected virtual HIALowBatteryBeepTonesAlert CreateLowBatteryBeepToneAlert(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// All three power-off indicator factories (enabled, frequency, level) return null here.
        /// </summary>
        protected virtual PowerOffIndicatorEnabledAdjustment CreatePowerOffBeepTonesEnabled(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual PowerOffIndicatorFrequencyAdjustment CreatePowerOffBeepTonesFrequency(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual PowerOffIndicatorLevelAdjustment CreatePowerOffBeepTonesLevel(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// The shutdown tone level and enabled factories take no arguments; the frequency factory
        /// takes the HIAInstrument.
        /// </summary>
        protected virtual HIAShutdownToneLevel CreateShutdownToneLevel()
        {
            return new HIAShutdownToneLevel();
        }

        protected virtual HIAShutdownToneFrequency CreateShutdownToneFrequency(HIAInstrument instrument)
        {
            return new HIAShutdownToneFrequency();
        }

        protected virtual HIAShutdownToneEnabled CreateShutdownToneEnabled()
        {
            return new HIAShutdownToneEnabled();
        }

        /// <summary>
        /// Standby beep tone enabled, frequency and level factories each return a new adjustment.
        /// </summary>
        protected virtual HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new HIAStandbyBeepTonesEnabledAdjustment();
        }

        protected virtual HIAStandbyBeepTonesFrequencyAdjustment CreateHIAStandbyBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return new HIAStandbyBeepTonesFrequencyAdjustment();
        }

        protected virtual HIAStandbyBeepTonesLevelAdjustment CreateHIAStandbyBeepTonesLevelAdjustment(IAudiologyInstrument ai)
        {
            return new HIAStandbyBeepTonesLevelAdjustment();
        }

        /// <summary>
        /// Declared to return HIAInstrumentAdjustmentBase rather than the concrete telephone type,
        /// so an override may return any instrument adjustment.
        /// </summary>
        protected virtual HIAInstrumentAdjustmentBase CreateHIATelephoneBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new HIATelephoneBeepTonesEnabledAdjustment();
        }

        protected virtual HIATelephoneBeepTonesFrequencyAdjustment CreateHIATelephoneBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return new HIATelephoneBeepTonesFrequencyAdjustment();
        }

        protected virtual HIATelephoneBeepTonesLevelAdjustment CreateHIATelephoneBeepTonesLevelAdjustment(IAudiologyInstrument ai)
        {
            return new HIATelephoneBeepTonesLevelAdjustment();
        }

        /// <summary>
        /// This factory and CreateMultiMemBeepToneEnabledAdjustment both return
        /// HIAMemoryChangeBeepTonesEnabled; this one takes no instrument.
        /// </summary>
        protected virtual HIAMemoryChangeBeepTonesEnabled CreateIncludeMemoryInRotationAdjustment()
        {
            return new HIAMemoryChangeBeepTonesEnabled();
        }

        /// <summary>
        /// Returns HIAMemoryChangeBeepTonesEnabled through the base type
        /// HIAInstrumentAdjustmentBase.
        /// </summary>
        protected virtual HIAInstrumentAdjustmentBase CreateMultiMemBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new HIAMemoryChangeBeepTonesEnabled();
        }

        protected virtual HIAMemoryChangeBeepTonesFrequency CreateMemoryChangeBeepTonesFrequency(IAudiologyInstrument ai)
        {
            return new HIAMemoryChangeBeepTonesFrequency();
        }

        protected virtual HIAMemoryChangeBeepTonesLevel CreateMemoryChangeBeepTonesLevel(IAudiologyInstrument ai)
        {
            return new HIAMemoryChangeBeepTonesLevel();
        }

        /// <summary>
        /// The memory change alert returns null, while the memory change frequency and level
        /// factories above return new adjustments.
        /// </summary>
        protected virtual HIAMemoryChangeBeepTonesAlert CreateMemoryChangeBeepToneAlert(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// The phone alert indicator tone enabled, frequency and level factories all return null
        /// here.
        /// </summary>
        protected virtual HIAPhoneAlertIndicatorToneEnabled CreatePhoneAlertIndicatorToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAPhoneAlertIndicatorToneFrequency CreatePhoneAlertIndicatorToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAPhoneAlertIndicatorToneLevel CreatePhoneAlertIndicatorToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// The basic volume control beep tone frequency, level and enabled factories return new
        /// adjustments.
        /// </summary>
        protected virtual HIAVolumeControlBeepTonesFrequencyAdjustment CreateVCBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return new HIAVolumeControlBeepTonesFrequencyAdjustment();
        }

        protected virtual HIAVolumeControlBeepTonesLevelAdjustment CreateVCBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return new HIAVolumeControlBeepTonesLevelAdjustment();
        }

        protected virtual HIAVolumeControlBeepTonesEnabledAdjustment CreateVCBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new HIAVolumeControlBeepTonesEnabledAdjustment();
        }

        /// <summary>
        /// The max, min, increase, decrease and intermediate volume control beep tone factories
        /// below all return null here.
        /// </summary>
        protected virtual HIAVCMaxBeepTonesFrequencyAdjustment CreateVCMaxBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAVCMaxBeepTonesLevelAdjustment CreateVCMaxBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAVCMaxBeepTonesEnabledAdjustment CreateVCMaxBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAVCMinBeepTonesFrequencyAdjustment CreateVCMinBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAVCMinBeepTonesLevelAdjustment CreateVCMinBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAVCMinBeepTonesEnabledAdjustment CreateVCMinBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAVCIncreaseBeepTonesFrequencyAdjustment CreateVCIncreaseBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAVCIncreaseBeepTonesLevelAdjustment CreateVCIncreaseBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAVCIncreaseBeepTonesEnabledAdjustment CreateVCIncreaseBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAVCDecreaseBeepTonesFrequencyAdjustment CreateVCDecreaseBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAVCDecreaseBeepTonesLevelAdjustment CreateVCDecreaseBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAVCDecreaseBeepTonesEnabledAdjustment CreateVCDecreaseBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAVCIntermediateBeepTonesEnabledAdjustment CreateVCIntermediateBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAVCIntermediateBeepTonesFrequencyAdjustment CreateVCIntermediateBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAVCIntermediateBeepTonesLevelAdjustment CreateVCIntermediateBeepTonesLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }
    }
}
