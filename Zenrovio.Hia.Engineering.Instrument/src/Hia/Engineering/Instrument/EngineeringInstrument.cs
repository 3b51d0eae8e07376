/*
 * Wraps an instrument's firmware parameter data, acoustic model, identity and configuration so
 * callers can read and write parameters in digital or acoustic units, turn them into XML-like text
 * or a field-numbered binary stream and back, and load firmware memory blocks from a data layer.
 * Setup order matters: firmware data must be set before the identity for the identity bytes to
 * reach a memory block, and the config must be set before the acoustic translator for the shell
 * code to be passed on. Single writes funnel into the four-argument SetParamValue, which notifies
 * the model and then raises or defers ParameterChanged. Group writes and deserialization go
 * through SetParamGroupDigital, which restores the prior values when entries are rejected.
 */
#pragma warning disable 1591
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Data;
using System.IO;
using System.Xml;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Soap;
using OpenCL.Net;

using Zenrovio.Framework;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Engineering;
using Zenrovio.Framework.Logging;
using Zenrovio.Framework.Serialization;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;




namespace Zenrovio.Hia.Engineering.Instrument
{

    /// <summary>
    /// Engineering Instrument wrapper for the Model, Data, and Config
    /// </summary>
    public class EngineeringInstrument
    {
        /// <summary>
        /// Format tag written into each Memory element's SerializationParameterFormat attribute and
        /// parsed back by name, ignoring case. Acoustic and Digital take the implicit values 0 and
        /// 1, so explicit numbering from 2 keeps every member distinct. Only Digital has its own
        /// path when reading back: every other member is read as acoustic parameter names.
        /// SerializeAMemory likewise treats every non-Digital member as acoustic, while
        /// SerializeSpecificParametersByMemoryType treats only Acoustic as acoustic.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public enum SerializationParameterFormat
        {
            Acoustic,
            Digital,
            // A member that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
            Enum = 2,
            // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
            Text = 3,
            CommaSeparatedValues = 4,
            // Members that the Roxo base (Zenrovio.Hia.Audiology.InstrumentBase.Roxo) names.
            Wad = 5,
            // Named by the field firmware update (Zenrovio.Hia.Audiology.HAFFU).
            Hexidecimal = 6
        }

        /// <summary>
        /// The model callers see through Model. It may be a ModelHelper wrapping the real
        /// implementation, in which case SelectModel swaps the helper's SubModel and leaves this
        /// field pointing at the helper.
        /// </summary>
        private IModel m_Model;
        /// <summary>
        /// The model SelectModel falls back to when given null: the ModelHelper's SubModel at the
        /// time SetModel ran, or the model itself when no helper was passed. Its ModelData is also
        /// handed to every replacement model, so all implementations share one set of model data.
        /// </summary>
        private IModel m_DefaultModel;
        /// <summary>
        /// Source for GetAttributeValue; it stays null until SetFirmwareAttributes runs, and
        /// GetAttributeValue dereferences it without a check.
        /// </summary>
        private IFirmwareAttributes m_FirmwareAttributes;
        /// <summary>
        /// Backing field for FirmwareData, set by SetFirmwareDefinition or by the binary
        /// deserializer. Most members dereference it without a null check, so it has to be set
        /// before any parameter, memory or serialization call.
        /// </summary>
        private IFirmwareData m_FirmwareData;
        /// <summary>
        /// Decides through IsAcoustic which parameters are converted between acoustic and digital
        /// units, and performs those conversions in both directions.
        /// </summary>
        private IAcousticParameterTranslator m_AcousticParameterTranslator;
        private IEngineeringIdentityMda m_EngineeringInstrumentIdentity;
        /// <summary>
        /// True only while the acoustic SetParamValue overload forwards to the digital one, so that
        /// LogParameterValueChange labels the entries written during that call as Acoustic rather
        /// than digital.
        /// </summary>
        private bool m_AcousticParameter;
        private int maxNumberOfMemories;
        private static EnumStringTranslater _digitalParameters = new EnumStringTranslater(typeof(ParamIdentifier));
        /// <summary>
        /// Name-to-identifier table over the acoustic enum, shared by all instances;
        /// deserialization and SetAcousticParamValue resolve acoustic parameter names through it.
        /// </summary>
        private static EnumStringTranslater _acousticParameters = new EnumStringTranslater(typeof(ParamIdentifierAcoustic));

        /// <summary>
        /// Raised after a stored parameter value changes, carrying the memory, parameter and
        /// channel. While events are suspended, nothing is raised per write;
        /// ResumeParameterChangedEvents later raises one event per touched memory type carrying
        /// only that memory type.
        /// </summary>
        public event ParameterChangedEventHandler ParameterChanged;

        /// <summary>
        /// flag to turn off the firing of individual Parameter Changed events in between SuspendParameterChangedEvents
        /// and ResumeParameterChangedEvents.  When ResumeParameterChangedEvents is called with a pending event count > 0, the ParameterChangedEvent will call once to update the UI
        /// setting flag = false, SuspendParameterChangedEvents()
        /// if flag == true { SetParameter(parameter);  if (param changed) ...}
        /// ResumeParameterChangedEvents(); <= call once to refresh UI.
        /// </summary>
        bool m_ParameterChangeEventEnable = true;
        /// <summary>
        /// the count of ParameterChanged events to be fired when ResumeParameterChangedEvents() happens.  Keyed by memory type
        /// </summary>
        Dictionary<MemoryTypeID, int> m_ParameterChangePendingEventCount = new Dictionary<MemoryTypeID, int>();

        /// <summary>
        /// Leaves every collaborator null; the internal setters or the binary deserializer fill
        /// them before the instance is usable.
        /// </summary>
        public EngineeringInstrument()
        { }


        /// <summary>
        /// Gets the Model as an IModel that contains information about the Acoustic transfer function
        /// </summary>
        public IModel Model
        {
            get
            {
                return m_Model;
            }
        }
        /// <summary>
        /// Gets the Firmware as an IFirmware that contains information about the instrument's parameters
        /// </summary>
        public FirmwareDefinition Firmware
        {
            get
            {
                // Only the FirmwareDefinition kind of firmware data supports this view; any other
                // kind throws here, and members built on it, such as GetInstrumentSettings,
                // inherit that restriction.
                if (this.FirmwareData is FirmwareDefinition)
                {
                    return (FirmwareDefinition)this.FirmwareData;
                }
                else
                {
                    throw new EngineeringException("Engineering Instrument: Old FirmwareDefinition not in use.");
                }
            }
        }

        public IFirmwareData FirmwareData
        {
            get
            {
                return m_FirmwareData;
            }
        }

        public IFirmwareSpecification FirmwareSpecification
        {
            get
            {
                // Dereferences the firmware data directly, so it throws NullReferenceException
                // before SetFirmwareDefinition has run.
                return m_FirmwareData.FirmwareSpecification;
            }
        }

        public IParameterValues ParamValues
        {
            get
            {
                return this.FirmwareData.ParameterValues;
            }
        }

        /// <summary>
        /// Gets Acoustic Parameter Translator that contains interface methods to convert acoustic units to corresponding digital machine values
        /// </summary>
        public IAcousticParameterTranslator AcousticParameterTranslator
        {
            get
            {
                return m_AcousticParameterTranslator;
            }
        }
        /// <summary>
        /// Gets Engineering Instrument Identity places unique instrument ID information into the inst
        /// </summary>

        public IEngineeringIdentityMda EngineeringInstrumentIdentity
        {
            get
            {
                return m_EngineeringInstrumentIdentity;
            }
        }

        /// <summary>
        /// Gets Engineering Instrument Config Mapped to miscellaneous variables found in Core
        /// </summary>

        public IEngineeringInstrumentConfig EngineeringInstrumentConfig
        {
            // Set directly or by the binary deserializer. SetPartsCollection and
            // SetAcousticParameterTranslator look for the manufacturable acoustic config type
            // here, so the kind of config stored decides whether parts and shell code are
            // available.
            get { return m_EngineeringInstrumentConfig; }
            set { m_EngineeringInstrumentConfig = value; }
        }

        /// <summary>
        /// Gets Parts Collection from the DB.
        /// </summary>
        public Dictionary<string, string> Parts
        {
            get
            {
                // Loads lazily on first read. The loaded dictionary is never null, so the database
                // is queried once per instance; if loading throws, the field stays null and the
                // next read tries again.
                if (m_PartsCollection == null)
                {
                    SetPartsCollection();
                }
                return m_PartsCollection;
            }
        }


        /// <summary>
        /// This is currently limited to small platform patch software for Elux instruments.
        /// </summary>
        public int MaxNumberOfMemories
        {
            get { return maxNumberOfMemories; }
            set { this.maxNumberOfMemories = value; }
        }

        /// <summary>
        /// Stores the firmware group for an instrument. Uses lazy loading for the property.
        /// </summary>
        private uint? _firmwareGroup;

        /// <summary>
        /// Gets the firmware group of the instrument, or 0 when it cannot be determined.
        /// </summary>
        public uint FirmwareGroup
        {
            get
            {
                // The group is looked up only when the identity is a
                // ManufacturableEngineeringIdentityMdaV1. Any other identity, or none, leaves the
                // cache empty, so every read retries the check and returns 0. Once looked up, the
                // result is cached even when the data layer returns 0, and later identity changes
                // are not seen.
                if (!_firmwareGroup.HasValue)
                {
                    ManufacturableEngineeringIdentityMdaV1 identity = EngineeringInstrumentIdentity as ManufacturableEngineeringIdentityMdaV1;
                    if (identity != null)
                    {
                        _firmwareGroup = GetFirmwareGroup(identity.EngineeringInstrumentID);
                    }
                }
                if (!_firmwareGroup.HasValue)
                {
                    return 0;
                }
                return _firmwareGroup.Value;
            }
        }

        /// <summary>
        /// Returns the general platform that the instrument is based on.
        /// </summary>
        /// <param name="platformId"></param>
        /// <returns></returns>
        private GENERAL_PLATFORM GetGeneralPlatform(int platformId)
        {
            // Collapses specific platform ids into the families that select memory lists and curve
            // math. Unknown ids give UNSUPPORTED, which SerializeInstrument and TranslateMSGData
            // reject by throwing.
            switch (platformId)
            {
                case (int)PlatformIdentificationTypeID.Ezairo2100:
                case (int)PlatformIdentificationTypeID.EA5:
                case (int)PlatformIdentificationTypeID.Ezairo2220:
                    return GENERAL_PLATFORM.EZAIRO;
                
                case (int)PlatformIdentificationTypeID.NP5:
                case (int)PlatformIdentificationTypeID.NP5_PG:
                case (int)PlatformIdentificationTypeID.NP5_NODSP:
                case (int)PlatformIdentificationTypeID.NP5_FCC_PM1_5:
                    return GENERAL_PLATFORM.NP5;
                
                case (int)PlatformIdentificationTypeID.Orela:
                    return GENERAL_PLATFORM.ORELA;
                default:
                    return GENERAL_PLATFORM.UNSUPPORTED;
            }
        }

        /// <summary>
        /// Firmware families used by the plumbing-item handler; only NORMAL firmware runs the ADRS
        /// step there, and STANDALONE skips it.
        /// </summary>
        private enum GENERAL_FIRMWARE
        {
            NORMAL,
            STANDALONE
        }

        private enum GENERAL_PLATFORM
        {
            UNSUPPORTED,
            ORELA,
            EZAIRO,
            NP5
        }

        /// <summary>
        /// Return the generic general firmware for a platform and firmware, this is used to change functionality on the UI.
        /// </summary>
        /// <param name="platformId"></param>
        /// <param name="firmwareId"></param>
        /// <returns></returns>
        private GENERAL_FIRMWARE GetGeneralFirmware(int platformId, int firmwareId)
        {
            // Starts from NORMAL, so every platform other than the two cases below, and any
            // firmware id other than STANDALONE on those two, stays NORMAL.
            GENERAL_FIRMWARE general_firmware = GENERAL_FIRMWARE.NORMAL;

            switch (platformId) // the platform EA5 and Orela both use EA5_A_A as firmware string this is used to 
                                // control subpart firmware loads for Orela
            {
                case (int)PlatformIdentificationTypeID.Ezairo2100:
                case (int)PlatformIdentificationTypeID.Orela:

                    if (firmwareId == (int)FirmwareIdentificationTypeID.STANDALONE)
                    {
                        general_firmware = GENERAL_FIRMWARE.STANDALONE;
                    }
                    break;

                default:
                    break;
            }

            return general_firmware;
        }


        /// <summary>
        /// Suspends the MemoryBlockDataChangedEvent    
        /// </summary>
        public void SuspendMemoryBlockDataChangedEvent()
        {
            // Does nothing unless the firmware data is a FirmwareDefinition, so callers can pair
            // suspend and resume without checking the firmware type first.
            if (this.FirmwareData is FirmwareDefinition)
            {
                this.Firmware.SuspendMemoryBlockDataChangedEvent();
            }
        }

        /// <summary>
        /// Resumes the MemoryBlockDataChangedEvent    
        /// </summary>
        public void ResumeMemoryBlockDataChangedEvent()
        {
            if (this.FirmwareData is FirmwareDefinition)
            {
                this.Firmware.ResumeMemoryBlockDataChangedEvent();
            }
        }

        /// <summary>
        /// Sets Type Managable Engineering data which contains unique info about the engineering instrument
        /// </summary>
        /// <param name="eData"></param>

        internal void SetEngineeringInstrumentIdentity(IEngineeringIdentityMda identity)
        {
            // The reference is stored even when firmware data is absent, but the identity bytes
            // reach a memory block only when FirmwareData is already set, so SetFirmwareDefinition
            // has to run first for the buffer to be written.
            m_EngineeringInstrumentIdentity = identity;

            if (m_EngineeringInstrumentIdentity != null && FirmwareData != null)
            {
                IMemoryBlockData mbdIdentity = FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.MPLATE_IDENTITY);
                // Falls back to the ENGINEERING_INSTRUMENT_ID block when CreateOrFind returns no
                // MPLATE_IDENTITY block for this firmware.
                if (mbdIdentity == null)
                {
                    mbdIdentity = FirmwareData.MemoryBlockCollection.CreateOrFind((MemoryTypeID)EngineeringMemoryTypeID.ENGINEERING_INSTRUMENT_ID);
                }
                IByteBuffer bbIdentity = mbdIdentity as IByteBuffer;
                // Copies the identity's buffer to offset 0 of whichever block was found, through
                // the block's byte-buffer view.
                bbIdentity.Write(identity.GetBuffer(), 0);
            }


        }
        /// <summary>
        ///Sets Type  where ADP is defined as Acoustics Development Plugin and contains all digital to acoustic transfer
        ///function methods
        /// </summary>
        /// <param name="eData"></param>

        internal void SetAcousticParameterTranslator(IAcousticParameterTranslator iAcousticParamTranslator)
        {
            // The shell code is passed on only when the config is already set and is the
            // manufacturable acoustic type; a config assigned after this call never reaches the
            // translator.
            m_AcousticParameterTranslator = iAcousticParamTranslator;
            IEngineeringInstrumentConfig configData = this.EngineeringInstrumentConfig;
            if (configData is EngineeringInstrumentConfigManufacturableAcousticModel)
            {
                this.m_AcousticParameterTranslator.SetShellCode(((EngineeringInstrumentConfigManufacturableAcousticModel)this.EngineeringInstrumentConfig).ShellCode);
            }
        }

        /// <summary>
        /// Sets Default Type IModel model is an interface that determmines the methods and properties available for all of the models.
        /// Because the Uis only utilize the interface methods the model can be interchanged by inheriting TheIModel interface the only 
        /// difference may be the results of the method. THis will allow us to develop better models that take into account harmonic distortion 
        /// or any other better algorithm
        /// </summary>
        /// <param name="eData"></param>

        internal void SetModel(IModel model)
        {
            // The check uses exact type equality rather than "is", so only a ModelHelper itself is
            // unwrapped; any other model, including a ModelHelper subclass, becomes the default
            // model as it is.
            ModelHelper helper = new ModelHelper();
            m_Model = model;
            Type modelType = model.GetType();
            Type helperType = helper.GetType();
            if (helper.GetType().Equals(model.GetType()))
            {
                helper = (ModelHelper)model;
                m_DefaultModel = helper.SubModel;
            }
            else
            {
                m_DefaultModel = model;
            }

            // From here on, every change of an acoustic plumbing item in the model data runs
            // ModelData_AcousticPlumbingItemChanged, which can write ADRS parameters and apply the
            // item's parameter XML to this instrument.
            this.Model.ModelData.AcousticPlumbingItemChanged += new AcousticPlumbingItemChangedEventHandler(ModelData_AcousticPlumbingItemChanged);

        }
        public Func<float[]> GetAutoAccOffsets { get; set; }
        /// <summary>
        /// Runs the ADRS step only for NORMAL firmware. When the item carries ADRS data, its values
        /// are fetched by item id and written one per channel; otherwise, where ADRS is supported,
        /// channels 0 to 15 of the knee parameter are reset to a fixed value chosen by firmware.
        /// The item's parameter XML is applied last, so its values override anything the ADRS step
        /// wrote.
        /// </summary>
        void ModelData_AcousticPlumbingItemChanged(object sender, AcousticPlumbingItemChangedEventArgs eArgs)
        {
            AcousticPlumbingItem api = eArgs.AcousticPlumbingItem;
            // A new data-factory object is created on each event and resolved by the interface
            // name string.
            IModelFactoryData modelFactoryData = (IModelFactoryData)new EngineeringDataFactory().Create("IModelFactoryData");

            var general_firmware = GetGeneralFirmware(FirmwareData.FirmwareConfig.PlatformID, FirmwareData.FirmwareConfig.FirmwareID);
            if (general_firmware == GENERAL_FIRMWARE.NORMAL)
            {
                if (eArgs.AcousticPlumbingItem.HasAdrsData == true)
                {
                    double[] adrsParameters = modelFactoryData.GetAdrsParameters(api.Id);

                    SetAdrsParameters(adrsParameters);
                }
                else if (SupportsADRSParameters() == true)
                {
                    // The STANDALONE_EZAIRO collection is checked first, so firmware that defines
                    // it gets the offset below even when its platform also falls in the EZAIRO
                    // family.
                    if (FirmwareData.GetParameterCollection(MemoryTypeID.STANDALONE_EZAIRO) != null)
                    {
                        //eLux apply a -0.034 offset value for ADRS
                        for (int i = 0; i < 16; i++)
                        {
                            SetParamValue(MemoryTypeID.STANDALONE_EZAIRO, ParamIdentifier.INPUT0_ADRS0_RMS_SMOOTH_KNEE, i, -0.034);
                        }
                    }
                    else if (GetGeneralPlatform(FirmwareData.FirmwareConfig.PlatformID) == GENERAL_PLATFORM.EZAIRO)
                    {
                        for (int i = 0; i < 16; i++)
                        {
                            SetParamValue(MemoryTypeID.EZAIRO, ParamIdentifier.INPUT0_ADRS0_RMS_SMOOTH_KNEE, i, 0);
                        }
                    }
                    else
                    {
                        throw new Exception("SupportsADRSParameters == true, but I ended up here.  Either the above conditions need to be updated or the method SupportsADRSParameters needs to be update.");
                    }
                }
            }

            if (!string.IsNullOrEmpty(api.ParameterSetXml))
            {
                DeserializeParameters(api.ParameterSetXml);
            }
        }

        /// <summary>
        /// Writes array element i to channel i of the knee parameter; for example, three values go
        /// to channels 0, 1 and 2. The target memory is chosen in the same order as in the reset
        /// branch of the event handler, and nothing is written when neither case applies.
        /// </summary>
        private void SetAdrsParameters(double[] adrsParameters)
        {
            if (FirmwareData.GetParameterCollection(MemoryTypeID.STANDALONE_EZAIRO) != null)
            {
                for (int i = 0; i < adrsParameters.Length; i++)
                {
                    SetParamValue(MemoryTypeID.STANDALONE_EZAIRO, ParamIdentifier.INPUT0_ADRS0_RMS_SMOOTH_KNEE, i, adrsParameters[i]);
                }
            }
            else if (GetGeneralPlatform(FirmwareData.FirmwareConfig.PlatformID) == GENERAL_PLATFORM.EZAIRO)
            {
                for (int i = 0; i < adrsParameters.Length; i++)
                {
                    SetParamValue(MemoryTypeID.EZAIRO, ParamIdentifier.INPUT0_ADRS0_RMS_SMOOTH_KNEE, i, adrsParameters[i]);
                }
            }
        }

        /// <summary>
        /// Returns true when either the STANDALONE_EZAIRO collection exists or the platform is in
        /// the EZAIRO family; these are the same two cases the event handler branches on.
        /// </summary>
        private bool SupportsADRSParameters()
        {
            bool result = false;
            if (FirmwareData.GetParameterCollection(MemoryTypeID.STANDALONE_EZAIRO) != null)
            {
                result = true;
            }
            if (GetGeneralPlatform(FirmwareData.FirmwareConfig.PlatformID) == GENERAL_PLATFORM.EZAIRO)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Sets IFirmware type IFirmware is an interface that contains all information pertaining to the selected firmware.
        /// If the instrument replaces some data in the parameter Firmware File in some cases the engineer may want to modify the parameter 
        /// firmware so DSPs can be networked easier make as much information accessible as possible.  This interface will eventually also have 
        /// the firmware controller that manages uploading to the device and configuration of the network.
        /// </summary>
        /// <param name="eData"></param>
        public void SetFirmwareDefinition(IFirmwareData firmwareData)
        {
            // Only stores the reference; nothing already attached is updated.
            // SetEngineeringInstrumentIdentity and the parameter members read it, so set it before
            // them.
            m_FirmwareData = firmwareData;
        }

        internal void SetFirmwareAttributes(IFirmwareAttributes firmwareAttributes)
        {
            // GetAttributeValue reads through this object, so it must be set before any attribute
            // lookup.
            m_FirmwareAttributes = firmwareAttributes;
        }

        /// <summary>
        /// Set all IParameterSetting from within a collection to the same type
        /// </summary>
        /// <param name="memType"></param>
        /// <param name="settings"></param>
        public void SetParamGroup(MemoryTypeID memType, ParameterStates paramStates)
        {
            // Converts each acoustic entry to digital in place, so the caller's ParameterState
            // values are changed, then hands the whole list to SetParamGroupDigital. An entry
            // whose conversion throws is marked WriteError and is still part of the list passed
            // on.
            foreach (ParameterState parameterState in paramStates)
            {
                if (m_AcousticParameterTranslator.IsAcoustic(parameterState.ParamIdentifier))
                {
                    try
                    {
                        parameterState.Value = m_AcousticParameterTranslator.ConvertAcousticToDigital(memType, (ParamIdentifierAcoustic)(parameterState.ParamIdentifier), parameterState.Value, parameterState.ChannelIndex);
                    }
                    catch (ParamDefNotFoundException)
                    {
                        BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, string.Empty);
                        parameterState.State = ParamState.WriteError;
                    }
                    catch (NullReferenceException)
                    {
                        BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, string.Empty);
                        parameterState.State = ParamState.WriteError;
                    }
                }
            }
            SetParamGroupDigital(memType, paramStates);
        }


        public double SetParamValue(MemoryTypeID memType, ParamIdentifier paramId, double value)
        {
            // Channel 0 shorthand for single-channel parameters.
            return SetParamValue(memType, paramId, 0, value);
        }

        public double SetParamValue(String sMemoryType, String sParamId, int chanIndex, double value)
        {
            // Resolves both names through the definition tables and then follows the same path as
            // the enum overload.
            MemoryTypeID memoryTypeID = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(sMemoryType);
            ParamIdentifier paramId = (ParamIdentifier)ParamDefinition.GetParameterIdForName(sParamId);

            return SetParamValue(memoryTypeID, paramId, chanIndex, value);
        }
        public double SetParamValue(MemoryTypeID memType, ParamIdentifier paramId, int channelIndex, double value)
        {
            // NaN remains when the current value cannot be read. Because NaN is unequal to every
            // double, such a write always counts as a change, notifies the model and raises or
            // defers the event.
            double originalValue = double.NaN;

            try
            {
                originalValue = this.ParamValues.GetParamValue(memType, paramId, channelIndex);
            }
            catch (ArgumentOutOfRangeException)
            {
                BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, "");
            }

            // The store returns the value it kept, which can differ from the one requested; this
            // final value is what the caller receives and what the change test uses.
            double finalValue = this.ParamValues.SetParamValue(memType, paramId, channelIndex, value);

            if (originalValue != finalValue)
            {
                // Model have to called before the firing the Parameter Change event. 
                m_Model.ParameterHasChanged(memType, paramId);

                // When events are suspended, only a per-memory count is bumped. For example, three
                // writes to one memory give a count of 3, yet resume still raises a single event
                // for that memory.
                if (m_ParameterChangeEventEnable == true)
                {
                    if (this.ParameterChanged != null)
                        this.ParameterChanged(this, new ParameterChangedEventArgs(memType, paramId, channelIndex));
                }
                else
                {
                    // The first deferred change for a memory type adds its key with 1; later ones
                    // increment it.
                    if (m_ParameterChangePendingEventCount.ContainsKey(memType) == true)
                    {
                        m_ParameterChangePendingEventCount[memType] = (m_ParameterChangePendingEventCount[memType]) + 1;
                    }
                    else
                    {
                        m_ParameterChangePendingEventCount[memType] = 1;
                    }
                }
            }

            // Two independent triggers, each switched on by an app setting: a real change of the
            // stored value, or a store that kept a different value than requested. For example,
            // requesting 10 when 8 is kept and the old value was already 8 logs only under the
            // second setting.
            if (m_parameterChangeLoggingIsOn == true)
            {
                if (
                    (m_LogParameterChanges == true && originalValue != finalValue)
                    ||
                    (m_LogParameterWhereAttemptedNotEqualFinal == true && value != finalValue)
                    )
                {
                    LogParameterValueChange(memType, paramId, originalValue, value, finalValue);
                }
            }
            return finalValue;
        }

        /// <summary>
        /// Any exception inside the write, not just a missing parameter, makes this return 1 in
        /// place of the final value.
        /// </summary>
        public double SetDAIModeParamValue(MemoryTypeID memType, ParamIdentifier paramId, double value)
        {
            try
            {
                return SetParamValue(memType, paramId, 0, value);
            }
            catch
            {
                BasicLogManager.GetLogger(string.Format(CultureInfo.InvariantCulture, "FirmwareDefinition.SetParamValue: {0} Not found, Parameter not set, returning {1}", paramId.ToString(), value));
                return 1;
            }
        }

        /// <summary>
        /// Reads channel 0, and any exception makes it return 1 in place of the stored value.
        /// </summary>
        public double GetDAIModeParamValue(MemoryTypeID memType, ParamIdentifier paramId)
        {
            try
            {
                int channelIndex = 0;
                return GetParamValue(memType, paramId, channelIndex);
            }
            catch
            {
                BasicLogManager.GetLogger(string.Format(CultureInfo.InvariantCulture, "FirmwareDefinition.GetParamValue: {0} Not found, Parameter not set, returning ELI", paramId.ToString()));
                return 1;
            }
        }

        public double SetAcousticParamValue(String sMemoryType, String sParamId, int chanIndex, double value)
        {
            MemoryTypeID memoryTypeID = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(sMemoryType);
            // Resolves the name through the acoustic table; the call below then picks the acoustic
            // overload without clipping, so the value is converted to digital before it is stored.
            ParamIdentifierAcoustic paramId = (ParamIdentifierAcoustic)_acousticParameters.StringToEnumMap[sParamId];

            return SetParamValue(memoryTypeID, paramId, chanIndex, value);
        }

        public void SetMemoryValues(MemoryTypeID memoryTypeID, uint byteOffset, byte[] writeBytes)
        {
            // The block is created or found before the buffer is checked, so even a rejected call
            // can leave a new block in the collection.
            IMemoryBlockData memoryData = FirmwareData.MemoryBlockCollection.CreateOrFind(memoryTypeID);

            if (writeBytes == null)
            {
                throw new ArgumentNullException("writeBytes", "The byte buffer to write must not be null");
            }
            // A uint plus an int is computed as long in C#, so the sum cannot wrap. For example, a
            // 64-byte block accepts 4 bytes at offset 60 (ending at 64) but rejects 5 bytes there.
            if (memoryData.MemoryBlockSpecification.Length < byteOffset + writeBytes.Length)
            {
                throw new ArgumentOutOfRangeException("writeBytes", "Cannot write beyond the memory bounds.");
            }
            memoryData.SetDataRange((int)byteOffset, writeBytes, 0, writeBytes.Length);
        }

        /// <summary>
        /// Turns an instrument address into a byte offset within the block; for example, base
        /// 0x1000 and start 0x1010 give 0x10.
        /// </summary>
        public uint GetByteOffsetAddress(MemoryTypeID memoryTypeID, uint startAddress)
        {
            IMemoryBlockData memoryData = FirmwareData.MemoryBlockCollection.CreateOrFind(memoryTypeID);


            uint baseAddress = memoryData.MemoryBlockSpecification.BaseInstrumentAddress;
            // Checked before the unsigned subtraction, which would otherwise wrap to a huge offset
            // instead of failing.
            if (startAddress < baseAddress)
            {
                throw new ArgumentException("Start Address cannot be lower than Base Address of Memory Block.");
            }

            uint byteOffsetAddress = startAddress - baseAddress;
            return byteOffsetAddress;
        }




        /// <summary>
        /// Per-instance switch that lets SetParamValue consult the two static logging settings; it
        /// is set by EnableLoggingOfParamsChangedDuringRead and cleared by
        /// DisableLoggingOfParamsChangedDuringRead.
        /// </summary>
        private bool m_parameterChangeLoggingIsOn;

        public void EnableLoggingOfParamsChangedDuringRead()
        {
            // Starts a fresh buffer, so entries from any earlier session are dropped;
            // LogParameterValueChange needs this buffer to exist before the switch is on.
            m_parameterChangeLoggingIsOn = true;
            m_sbParameterChangeLog = new StringBuilder();
        }

        /// <summary>
        /// Writes the buffer to a temp file and opens it only when logging was on; the switch is
        /// cleared either way. An empty buffer gives an empty file name, which File.Exists rejects,
        /// so no file is written and nothing is opened.
        /// </summary>
        public void DisableLoggingOfParamsChangedDuringRead(string side)
        {
            if (m_parameterChangeLoggingIsOn == true && m_sbParameterChangeLog != null)
            {
                string logFileName = CreateParameterChangeLog(side);
                DisplayLogFile(logFileName);
            }

            m_parameterChangeLoggingIsOn = false;
        }
        private const String LOG_SETPARAMVALUE_PARAMETER_CHANGES = "LogParametersThatChangeDuringRead";
        private const String LOG_SETPARAMVALUE_REQUESTED_NOT_EQUAL_FINAL = "LogParametersWhereAttemptedValueNotEqualFinalValue";
        /// <summary>
        /// Read once per process from app settings by the static constructor; shared by every
        /// instance.
        /// </summary>
        private static bool m_LogParameterChanges = false;
        private static bool m_LogParameterWhereAttemptedNotEqualFinal = false;
        /// <summary>
        /// Each setting turns on only when it equals "true" ignoring case; for example, "TRUE"
        /// enables it, while "yes" or a missing key (null) leaves it off.
        /// </summary>
        static EngineeringInstrument()
        {
            string appSetting = ConfigurationManager.AppSettings[LOG_SETPARAMVALUE_PARAMETER_CHANGES];
            if (string.Compare(appSetting, "true", true, CultureInfo.InvariantCulture) == 0)
                m_LogParameterChanges = true;

            appSetting = ConfigurationManager.AppSettings[LOG_SETPARAMVALUE_REQUESTED_NOT_EQUAL_FINAL];
            if (string.Compare(appSetting, "true", true, CultureInfo.InvariantCulture) == 0)
                m_LogParameterWhereAttemptedNotEqualFinal = true;
        

        }
        /// <summary>
        /// Holds the tab-separated log lines; it is null until
        /// EnableLoggingOfParamsChangedDuringRead creates it.
        /// </summary>
        private StringBuilder m_sbParameterChangeLog;
        private void LogParameterValueChange(MemoryTypeID memType, ParamIdentifier paramId, double oldValue, double requestedValue, double newValue)
        {
            // The label comes from the flag the acoustic SetParamValue overload sets around its
            // digital write.
            string valueType = m_AcousticParameter ? "Acoustic" : "digital";
            m_sbParameterChangeLog.Append(string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t{2}\tAttemptedValue:\t{3}\tOldValue\t{4}\tFinalValue:\t{5}{6}",
                memType,
                paramId,
                valueType,
                requestedValue,
                oldValue,
                newValue,
                Environment.NewLine));
        }

        /// <summary>
        /// Builds a name such as ParamsChangedByRead_&lt;yyyyMMdd_HHmmss&gt;_&lt;side&gt;.log in
        /// the temp folder and returns it, or an empty string when nothing was logged.
        /// </summary>
        private string CreateParameterChangeLog(string side)
        {
            string sTimeStamp = DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
            string temDir = Path.GetTempPath();
            string logFileNameParameterChanges = string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}.log", "ParamsChangedByRead", sTimeStamp, side);
            string logFileBackup = string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_b.log", "ParamsChangedByRead", sTimeStamp, side);

            string logFileButNotFound = string.Empty;

            if (m_sbParameterChangeLog.Length > 0)
            {
                string configFileName = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                logFileButNotFound = Path.Combine(temDir, logFileNameParameterChanges);
                
                // Uses the _b name when a file of the same second already exists; File.CreateText
                // overwrites the _b file if that exists too.
                if (File.Exists(logFileButNotFound))
                    logFileButNotFound = Path.Combine(temDir, logFileBackup);
                
                StreamWriter sw = File.CreateText(logFileButNotFound);
                
                // The header records which config file and settings produced the log, followed by
                // the tab-separated lines.
                sw.WriteLine("Active config file: " + configFileName);
                sw.WriteLine("\tSetting [" + LOG_SETPARAMVALUE_PARAMETER_CHANGES + "] = " + m_LogParameterChanges.ToString());
                sw.WriteLine("\tSetting [" + LOG_SETPARAMVALUE_REQUESTED_NOT_EQUAL_FINAL + "] = " + m_LogParameterWhereAttemptedNotEqualFinal.ToString());
                sw.WriteLine("To turn off logging, set both to False.");
                sw.WriteLine("The details below are tab-delimited, and can easily be Copy-Pasted into Excel");
                sw.WriteLine();
                sw.Write(m_sbParameterChangeLog.ToString());
                sw.Close();
                sw = null;
            }
            return logFileButNotFound;
        }

        /// <summary>
        /// Opens the log in Notepad with the path as its only argument, and does nothing when the
        /// file is missing.
        /// </summary>
        private void DisplayLogFile(string LogFileName)
        {
            if (File.Exists(LogFileName) == true)
            {
                Process p = new Process();
                p.StartInfo.FileName = "Notepad.exe";
                p.StartInfo.Arguments = LogFileName;
                p.Start();
            }
        }

        public double GetParamValue(MemoryTypeID memType, ParamIdentifier paramId)
        {
            int channelIndex = 0;
            return GetParamValue(memType, paramId, channelIndex);
        }

        /// <summary>
        /// Wraps any lookup failure in an EngineeringException naming the parameter, memory and
        /// channel, with the original message appended.
        /// </summary>
        public double GetParamValue(MemoryTypeID memType, ParamIdentifier paramId, int channelIndex)
        {
            try
            {
                return this.ParamValues.GetParamValue(memType, paramId, channelIndex);
            }
            catch (Exception e)
            {
                throw new EngineeringException(string.Format(CultureInfo.InvariantCulture,
                        "Could not find parameter '{0}' in MemoryType '{1}' for ChannelIndex {2}. " + e.Message,
                       paramId.ToString(), memType.ToString(), channelIndex.ToString(CultureInfo.InvariantCulture)));
            }

        }

        /// <summary>
        /// The OCL+ boost in dB that the instrument adds to its output limits. The base instrument has none (0 dB), as
        /// output-referred devices report.
        /// </summary>
        public virtual double GetOCLPlusOffset()
        {
            return 0;
        }

        /// <summary>
        /// The OCL+ offset in force: GetOCLPlusOffset while the wideband OCL+ flag is set, else 0.
        /// </summary>
        public double GetAppliedOCLPlusOffset()
        {
            // The && short-circuits, so the value is read only when the definition exists;
            // GetParamValue would throw for a missing parameter. The offset applies only when the
            // stored flag equals exactly 1.
            bool enabled = this.FirmwareData.GetParamDefinition(MemoryTypeID.FileAdj, ParamIdentifier.FwWidebandOclPlusEnabled, 0) != null
                && GetParamValue(MemoryTypeID.FileAdj, ParamIdentifier.FwWidebandOclPlusEnabled) == 1;
            return enabled ? GetOCLPlusOffset() : 0;
        }

        public double GetAttributeValue(MemoryTypeID memType, AttributeIdentifier attributeID, int channelIndex)
        {
            // Passes straight through to the attributes object set by SetFirmwareAttributes.
            var attributeValue = m_FirmwareAttributes.GetAttributeValue(memType, attributeID, channelIndex);
            return attributeValue;
        }

        public ParamIdentifier GetDigitalParameterIdentifier(ParamIdentifierAcoustic parameterId)
        {
            // A plain numeric cast, so it relies on each acoustic identifier having the same
            // number as its digital counterpart.
            ParamIdentifier digitalParameterIdentifier = (ParamIdentifier)parameterId;
            return digitalParameterIdentifier;
        }

        /// <summary>
        /// Reads the stored digital value of the matching digital identifier and converts it to
        /// acoustic units for that memory and channel.
        /// </summary>
        public double GetParamValue(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic acousticParameterId, int channelIndex)
        {
            ParamIdentifier digitalParameterId = GetDigitalParameterIdentifier(acousticParameterId);

            double digitalParameterValue = GetParamValue(memoryTypeId, digitalParameterId, channelIndex);

            double acousticParameterValue = this.m_AcousticParameterTranslator.ConvertDigitalToAcoustic(memoryTypeId, acousticParameterId, digitalParameterValue, channelIndex);
            return acousticParameterValue;
        }

        /// <summary>
        /// Converts acoustic to digital first, then optionally clamps to the digital definition's
        /// limits; for example, limits 0 to 63 turn a converted 70 into 63 and a converted -2 into
        /// 0. Returns the digital value the store kept.
        /// </summary>
        public double SetParamValue(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic acousticParameterId, int channelIndex, double acousticParameterValue, bool clipIfValueOutOfBounds)
        {
            double digitalParameterValue = this.m_AcousticParameterTranslator.ConvertAcousticToDigital(memoryTypeId, acousticParameterId, acousticParameterValue, channelIndex);

            ParamIdentifier paramId = GetDigitalParameterIdentifier(acousticParameterId);
            if (clipIfValueOutOfBounds)
            {
                IParamDefinition paramDef = this.FirmwareData.GetParamDefinition(memoryTypeId, paramId, channelIndex);
                double minVal = paramDef.MinValue;
                double maxVal = paramDef.MaxValue;

                if (digitalParameterValue < minVal)
                {
                    digitalParameterValue = minVal;
                }
                else if (digitalParameterValue > maxVal)
                {
                    digitalParameterValue = maxVal;
                }
            }

            // Raised only around the digital write so that log lines written during it are
            // labelled Acoustic.
            m_AcousticParameter = true;
            digitalParameterValue = SetParamValue(memoryTypeId, paramId, channelIndex, digitalParameterValue);
            m_AcousticParameter = false;

            return digitalParameterValue;
        }

        public double SetParamValue(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic acousticParameterId, int channelIndex, double acousticParameterValue)
        {
            return SetParamValue(memoryTypeId, acousticParameterId, channelIndex, acousticParameterValue, false);
        }

        /// <summary>
        /// Returns the setting's default in the units callers see: converted to acoustic for
        /// acoustic parameters, unchanged otherwise.
        /// </summary>
        public double GetDefaultParameterValue(IParameterSetting setting)
        {

            double defaultParameterValue = setting.Default;

            // convert from digital to acoustic value
            double value = defaultParameterValue;
            if (this.m_AcousticParameterTranslator.IsAcoustic(setting.ParamIdentifier))
            {
                value = this.m_AcousticParameterTranslator.ConvertDigitalToAcoustic(setting.MemoryType, (ParamIdentifierAcoustic)(setting.ParamIdentifier), defaultParameterValue, setting.Channel);
            }
            return value;
        }

        /// <summary>
        /// Returns acoustic units for acoustic parameters and the stored value otherwise. Unlike
        /// GetParamValue, the wrapped exception carries no part of the original message.
        /// </summary>
        public double GetInstrumentParameter(MemoryTypeID memoryTypeId, ParamIdentifier parameterId, int channelIndex)
        {
            double value;
            try
            {
                value = this.ParamValues.GetParamValue(memoryTypeId, parameterId, channelIndex);
            }
            catch (Exception)
            {
                throw new EngineeringException(string.Format(CultureInfo.InvariantCulture, "Could not find parameter '{0}' in MemoryType '{1}' for ChannelIndex {2}.",
                    parameterId.ToString(), memoryTypeId.ToString(), channelIndex.ToString(CultureInfo.InvariantCulture)));
            }
            // convert from digital to acoustic value
            double ret = 0;
            if (this.m_AcousticParameterTranslator.IsAcoustic(parameterId))
            {
                ret = this.m_AcousticParameterTranslator.ConvertDigitalToAcoustic(memoryTypeId, (ParamIdentifierAcoustic)parameterId, value, channelIndex);
            }
            else
            {
                ret = value;
            }

            return ret;
        }

        public double GetInstrumentParameter(IParameterSetting setting)
        {
            return GetInstrumentParameter(setting.MemoryType, setting.ParamIdentifier, setting.Channel);
        }

        /// <summary>
        /// The inverse of GetInstrumentParameter: acoustic input is converted to digital before
        /// storing. The return value is the digital value the store kept, even for acoustic
        /// parameters, and the log label stays digital.
        /// </summary>
        public double SetInstrumentParameter(MemoryTypeID memoryTypeId, ParamIdentifier parameterId, int channelIndex, double parameterValue)
        {
            double digitalParameterValue = 0;
            // convert from acoustic back to digital
            if (this.m_AcousticParameterTranslator.IsAcoustic(parameterId))
            {
                digitalParameterValue = this.m_AcousticParameterTranslator.ConvertAcousticToDigital(memoryTypeId, (ParamIdentifierAcoustic)parameterId, parameterValue, channelIndex);
            }
            else
            {
                digitalParameterValue = parameterValue;
            }

            return SetParamValue(memoryTypeId, parameterId, channelIndex, digitalParameterValue);
        }

        public double SetInstrumentParameter(IParameterSetting setting, double parameterValue)
        {
            return SetInstrumentParameter(setting.MemoryType, setting.ParamIdentifier, setting.Channel, parameterValue);
        }

        /// <summary>
        /// Takes the digital upper limit from the parameter definition and converts it to acoustic
        /// units when the parameter is acoustic.
        /// </summary>
        public double GetInstrumentParameterMax(MemoryTypeID memoryTypeId, ParamIdentifier parameterId, int channelIndex)
        {
            // convert from digital to acoustic value
            double maxDigitalValue = this.FirmwareData.GetParamDefinition(memoryTypeId, parameterId, channelIndex).MaxValue;

            double ret = 0;
            if (this.m_AcousticParameterTranslator.IsAcoustic(parameterId))
            {
                ret = this.m_AcousticParameterTranslator.ConvertDigitalToAcoustic(memoryTypeId, (ParamIdentifierAcoustic)parameterId, maxDigitalValue, channelIndex);
            }
            else
            {
                ret = maxDigitalValue;
            }

            return ret;
        }

        public double GetInstrumentParameterMax(IParameterSetting setting)
        {
            return GetInstrumentParameterMax(setting.MemoryType, setting.ParamIdentifier, setting.Channel);
        }

        /// <summary>
        /// Takes the digital lower limit from the parameter definition and converts it to acoustic
        /// units when the parameter is acoustic.
        /// </summary>
        public double GetInstrumentParameterMin(MemoryTypeID memoryTypeId, ParamIdentifier parameterId, int channelIndex)
        {
            // convert from digital to acoustic value
            double minDigitalValue = this.FirmwareData.GetParamDefinition(memoryTypeId, parameterId, channelIndex).MinValue;

            double ret = 0;
            if (this.m_AcousticParameterTranslator.IsAcoustic(parameterId))
            {
                ret = this.m_AcousticParameterTranslator.ConvertDigitalToAcoustic(memoryTypeId, (ParamIdentifierAcoustic)parameterId, minDigitalValue, channelIndex);
            }
            else
            {
                ret = minDigitalValue;
            }

            return ret;
        }

        public double GetInstrumentParameterMin(IParameterSetting setting)
        {
            return GetInstrumentParameterMin(setting.MemoryType, setting.ParamIdentifier, setting.Channel);
        }

        /// <summary>
        /// InstrumentSettings is a wrapper class that contains an observable collection of InstrumentSetting
        /// Also this returns the Settings for the entire memory block.
        /// </summary>
        /// <param name="memoryType"></param>
        /// <returns></returns>
        public InstrumentSettings GetInstrumentSettings(MemoryTypeID memoryType)
        {
            InstrumentSettings instrumentSettings = null;

            if (m_ParameterSettingsCollections == null)
            {
                m_ParameterSettingsCollections = new Dictionary<MemoryTypeID, InstrumentSettings>();
            }

            if (!m_ParameterSettingsCollections.ContainsKey(memoryType))
            {
                FirmwareSettingCollection settingCollection = this.Firmware.GetSettingCollection(memoryType);
                if (settingCollection != null)
                {
                    IList settings = settingCollection.GetBindableCollection();


                    instrumentSettings = new InstrumentSettings();
                    foreach (IParameterSetting setting in settings)
                    {
                        // create the instrument setting
                        InstrumentSetting instSetting = new InstrumentSetting(this, memoryType, setting.ParamIdentifier, setting.Channel);
                        instrumentSettings.Add(instSetting);

                        // hook up events
                        setting.SettingChangedEvent += new SettingChanged_EventHandler(instSetting.firmwaresetting_SettingChangedEvent);
                        setting.SettingChangingEvent += new SettingChanging_EventHandler(instSetting.firmwaresetting_SettingChangingEvent);
                    }

                    m_ParameterSettingsCollections.Add(memoryType, instrumentSettings);
                }
            }
            else
            {
                instrumentSettings = m_ParameterSettingsCollections[memoryType];
            }

            return instrumentSettings;

        }
        /// <summary>
        /// Builds and caches one wrapper per parameter definition and channel of the memory; like
        /// GetInstrumentSettings, a memory without a collection returns null uncached, but this
        /// path works with any firmware data kind.
        /// </summary>
        public InstrumentParameterWrappers GetInstrumentParameters(MemoryTypeID memoryType)
        {
            InstrumentParameterWrappers instrumentParameterCollection = null;
            if (m_ParameterWrapperCollections == null)
            {
                m_ParameterWrapperCollections = new Dictionary<MemoryTypeID, InstrumentParameterWrappers>();
            }
            if (!m_ParameterWrapperCollections.ContainsKey(memoryType))
            {
                // original type
                IParameterCollection parametersCollection = this.FirmwareData.GetParameterCollection(memoryType);
                if (parametersCollection != null)
                {
                    instrumentParameterCollection = new InstrumentParameterWrappers();

                    foreach (var item in parametersCollection.ParameterDefinitionList)
                    {
                        InstrumentParameterWrapper instrumentParameterWrapper = InstrumentParameterWrapper.Create(this, memoryType, item.ParameterIdentifier, (int)item.Channel);
                        instrumentParameterCollection.Add(instrumentParameterWrapper);
                    }

                    m_ParameterWrapperCollections.Add(memoryType, instrumentParameterCollection);
                }
            }
            else
            {
                instrumentParameterCollection = m_ParameterWrapperCollections[memoryType];
            }


            return instrumentParameterCollection;
        }

        /// <summary>
        /// Lazily created cache of setting wrappers per memory type, filled by
        /// GetInstrumentSettings.
        /// </summary>
        private Dictionary<MemoryTypeID, InstrumentSettings> m_ParameterSettingsCollections;
        /// <summary>
        /// Lazily created cache of parameter wrappers per memory type, filled by
        /// GetInstrumentParameters.
        /// </summary>
        private Dictionary<MemoryTypeID, InstrumentParameterWrappers> m_ParameterWrapperCollections;
        private IEngineeringInstrumentConfig m_EngineeringInstrumentConfig;
        private Dictionary<string, string> m_PartsCollection;
        public void SuspendParameterChangedEvents()
        {
            // Until Resume is called, SetParamValue only counts changes per memory type instead of
            // raising events.
            m_ParameterChangeEventEnable = false;
        }
        public void ResumeParameterChangedEvents()
        {
            m_ParameterChangeEventEnable = true;
            // Raises one event per memory type that changed while suspended, whatever its count,
            // with arguments carrying only the memory type, then clears the counts so the next
            // resume starts empty.
            if (m_ParameterChangePendingEventCount.Count > 0)
            {
                foreach (MemoryTypeID memType in m_ParameterChangePendingEventCount.Keys)
                {
                    if (this.ParameterChanged != null)
                        this.ParameterChanged(this, new ParameterChangedEventArgs(memType));
                }

                m_ParameterChangePendingEventCount.Clear();
            }
        }


        /// <summary>
        /// All memories are written in digital form into one ParameterSettings wrapper, one Memory
        /// element each, in the order given.
        /// </summary>
        public string SerializeParametersByMemoryType(MemoryTypeID[] memoriesToSerialize)
        {
            StringBuilder sb = new StringBuilder();
            foreach (MemoryTypeID memType in memoriesToSerialize)
                sb.Append(SerializeAMemory(memType, SerializationParameterFormat.Digital));

            return WrapInParameterSettings(sb.ToString());
        }

        /// <summary>
        /// Writes the identity's XML into a string and returns it; DeserializeIdentity reads this
        /// form back.
        /// </summary>
        public string SerializeIdentity()
        {
            string temp;
            StringBuilder sb = new StringBuilder();
            XmlTextWriter writer = new XmlTextWriter(new StringWriter(sb, CultureInfo.InvariantCulture));
            this.EngineeringInstrumentIdentity.WriteXml(writer);
            temp = sb.ToString();
            sb = null;
            writer = null;
            return temp;
        }
        public string SerializeParametersByMemoryType(MemoryTypeID memoryToSerialize)
        {
            return SerializeParametersByMemoryType(memoryToSerialize, SerializationParameterFormat.Digital);
        }
        /// <summary>
        /// One memory, wrapped both as a Memory element and inside ParameterSettings.
        /// </summary>
        public string SerializeParametersByMemoryType(MemoryTypeID memoryToSerialize, SerializationParameterFormat serializationFormat)
        {
            return WrapInParameterSettings(SerializeAMemory(memoryToSerialize, serializationFormat));
        }

        /// <summary>
        /// Digital writes every writable parameter's stored value. Any other format writes only
        /// writable parameters the translator allows as acoustic, in acoustic units through
        /// GetInstrumentParameter, while the element is tagged with the requested format. A memory
        /// without a collection still yields an empty Memory element.
        /// </summary>
        private string SerializeAMemory(MemoryTypeID memoryToSerialize, SerializationParameterFormat format)
        {
            StringBuilder sb = new StringBuilder();
            IParameterCollection memParams = this.FirmwareData.GetParameterCollection(memoryToSerialize);

            if (format == SerializationParameterFormat.Digital)
            {
                if (memParams != null)
                {
                    foreach (IParamDefinition param in memParams.ParameterDefinitionList)
                    {
                        if (param.ReadOnly == false)
                            sb.Append(SerializeSingleParameter(param.ParameterIdentifier, param.Channel, this.GetParamValue(memoryToSerialize, param.ParameterIdentifier, (int)param.Channel)));
                    }
                }
            }
            else
            {
                if (memParams != null)
                {
                    foreach (IParamDefinition param in memParams.ParameterDefinitionList)
                    {
                        if (param.ReadOnly == false && m_AcousticParameterTranslator.CanSerializeAsAcoustic(param.ParameterIdentifier))
                            sb.Append(SerializeSingleParameter(param.ParameterIdentifier, param.Channel, this.GetInstrumentParameter(memoryToSerialize, param.ParameterIdentifier, (int)param.Channel)));
                    }

                }

            }

            return WrapInMemoryType(memoryToSerialize, format, sb.ToString());
        }

        /// <summary>
        /// Like SerializeParametersByMemoryType, but keeps only parameters that the other
        /// instrument also defines for the same memory and channel, minus the exclusions.
        /// </summary>
        public string SerializeCommonParametersByMemoryType(MemoryTypeID memoryToSerialize, SerializationParameterFormat serializationFormat, EngineeringInstrument eiOther, Dictionary<ParamIdentifier, int> exclusions = null)
        {

            return WrapInParameterSettings(SerializeAMemoryWithCommonParameters(memoryToSerialize, serializationFormat, eiOther, exclusions));
        }

        /// <summary>
        /// Writes only the listed parameters, each across all its channels, in list order.
        /// Exclusions map a parameter to a channel: -1 drops the whole parameter, any other number
        /// drops just that channel; for example, {X: 2} with channels 0 to 3 writes X for 0, 1 and
        /// 3.
        /// </summary>
        public string SerializeSpecificParametersByMemoryType(MemoryTypeID memoryToSerialize, SerializationParameterFormat serializationFormat, IReadOnlyList<ParamIdentifier> parametersToSerialize, Dictionary<ParamIdentifier, int> exclusions = null)
        {
            StringBuilder sb = new StringBuilder();
            IParameterCollection memParams = this.FirmwareData.GetParameterCollection(memoryToSerialize);

            if (memParams == null)
            {
                return WrapInMemoryType(memoryToSerialize, serializationFormat, sb.ToString());
            }

            foreach (ParamIdentifier parameterId in parametersToSerialize)
            {
                int excludedChannelIndex = -1;

                // A parameter absent from the exclusions, or a null exclusions map, resets the
                // index to -1, which then matches no channel in the loop below.
                if (exclusions?.TryGetValue(parameterId, out excludedChannelIndex) == true)
                {
                    // Skip this parameter if it is on our exclusion list
                    if (excludedChannelIndex == -1)
                    {
                        continue;
                    }
                }
                else
                {
                    excludedChannelIndex = -1;
                }

                int defaultParameterChannelIndex = 0;
                // Channel 0 is looked up first; when it is missing, param is null, the read-only
                // check passes, and the channel loop writes nothing for this parameter.
                IParamDefinition param = memParams.FindParameter(parameterId, defaultParameterChannelIndex);

                if (param?.ReadOnly == true)
                {
                    // Skip serialization of read-only parameters
                    continue;
                }

                bool isAcousticFormat = serializationFormat == SerializationParameterFormat.Acoustic;
                // Only Acoustic counts as acoustic here, so Digital and every other format keep
                // only non-acoustic parameters.
                if (m_AcousticParameterTranslator.IsAcoustic(parameterId) != isAcousticFormat)
                {
                    // Skip the parameter if:
                    // - It does exist as an acoustic parameter and we are request acoustics
                    // - It does not exist as an acoustic parameter and we are ot request acoustics
                    continue;
                }

                if (isAcousticFormat)
                {
                    switch (parameterId)
                    {
                        case ParamIdentifier.AUX_STREAM_SELECT:
                        case ParamIdentifier.OPMODE_REAR_MIC_GAIN:
                        case ParamIdentifier.INPUT_REAR_MIC_GAIN:
                            // Skip serialization of the above list of parameters
                            // because the acoustic version has special behavior.
                            continue;
                        default:
                            // Fall through
                            break;
                    }
                }

                // Serialize all of the channel indices for current param we are processing
                while (param != null)
                {
                    // Serialize all the channel indices except the excluded channel index (if one exists)
                    if (excludedChannelIndex != defaultParameterChannelIndex)
                    {
                        // Values are read in the format named by the wrapper.
                        sb.Append(SerializeSingleParameter(param.ParameterIdentifier, param.Channel,
                            isAcousticFormat ? this.GetInstrumentParameter(memoryToSerialize, param.ParameterIdentifier, (int)param.Channel)
                                             : this.GetParamValue(memoryToSerialize, param.ParameterIdentifier, (int)param.Channel)));
                    }
                    // Channels are walked 0, 1, 2 and so on until FindParameter returns null, so
                    // only channels numbered contiguously from 0 are written; a missing number
                    // ends the walk.
                    param = memParams.FindParameter(parameterId, ++defaultParameterChannelIndex);
                }
            }
            // The normal result is wrapped in both Memory and ParameterSettings, whereas the early
            // return above carries only the Memory wrapper.
            return WrapInParameterSettings(WrapInMemoryType(memoryToSerialize, serializationFormat, sb.ToString()));
        }

        /// <summary>
        /// A parameter is kept when there are no exclusions, when it is not listed, or when its
        /// listed channel is neither this channel nor -1; for example, {X: 1} drops only channel 1
        /// of X, while {X: -1} drops every channel of X. It must also be writable and defined by
        /// eiOther for the same memory and channel.
        /// </summary>
        private string SerializeAMemoryWithCommonParameters(MemoryTypeID memoryToSerialize, SerializationParameterFormat format, EngineeringInstrument eiOther, Dictionary<ParamIdentifier, int> exclusions = null)
        {
            StringBuilder sb = new StringBuilder();
            IParameterCollection memParams = this.FirmwareData.GetParameterCollection(memoryToSerialize);

            if (format == SerializationParameterFormat.Digital)
            {
                if (memParams != null)
                {
                    foreach (IParamDefinition param in memParams.ParameterDefinitionList)
                    {
                        if ((exclusions == null) || !exclusions.ContainsKey(param.ParameterIdentifier) || (exclusions[param.ParameterIdentifier] != param.Channel && exclusions[param.ParameterIdentifier] != -1))
                        {
                            IParamDefinition otherParam = eiOther.FirmwareData.GetParamDefinition(memoryToSerialize, param.ParameterIdentifier, (int)param.Channel);

                            if ((param.ReadOnly == false) && (otherParam != null))
                                sb.Append(SerializeSingleParameter(param.ParameterIdentifier, param.Channel, this.GetParamValue(memoryToSerialize, param.ParameterIdentifier, (int)param.Channel)));
                        }
                    }
                }
            }
            else
            {
                if (memParams != null)
                {
                    foreach (IParamDefinition param in memParams.ParameterDefinitionList)
                    {
                        if ((exclusions == null) || !exclusions.ContainsKey(param.ParameterIdentifier) || (exclusions[param.ParameterIdentifier] != param.Channel && exclusions[param.ParameterIdentifier] != -1))
                        {
                            IParamDefinition otherParam = eiOther.FirmwareData.GetParamDefinition(memoryToSerialize, param.ParameterIdentifier, (int)param.Channel);

                            // The acoustic branch also requires IsAcoustic and leaves out three
                            // parameters by name, the same three
                            // SerializeSpecificParametersByMemoryType skips for Acoustic.
                            if ((param.ReadOnly == false) && (otherParam != null) && m_AcousticParameterTranslator.IsAcoustic(param.ParameterIdentifier) &&
                                (param.ParameterIdentifier != ParamIdentifier.AUX_STREAM_SELECT && param.ParameterIdentifier != ParamIdentifier.OPMODE_REAR_MIC_GAIN
                                    && param.ParameterIdentifier != ParamIdentifier.INPUT_REAR_MIC_GAIN))
                                sb.Append(SerializeSingleParameter(param.ParameterIdentifier, param.Channel, this.GetInstrumentParameter(memoryToSerialize, param.ParameterIdentifier, (int)param.Channel)));
                        }
                    }
                }

            }

            return WrapInMemoryType(memoryToSerialize, format, sb.ToString());
        }

        /// <summary>
        /// Produces a tab-indented &lt;ParameterSettings&gt; element with the content inside and
        /// the closing tag on its own line; the content is expected to carry its own indentation.
        /// </summary>
        public static string WrapInParameterSettings(string serializedParams)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}<ParameterSettings>\n{1}{0}</ParameterSettings>\n", "\t", serializedParams);
        }

        /// <summary>
        /// Produces, for example, two tabs then &lt;Memory Type="EZAIRO"
        /// SerializationParameterFormat="Digital" &gt;, the content, and a closing &lt;/Memory&gt;;
        /// both attributes are read back by the deserializers.
        /// </summary>
        public static string WrapInMemoryType(MemoryTypeID memoryTypeID, SerializationParameterFormat format, string serializedParams)
        {
            return string.Format(CultureInfo.InvariantCulture, "{2}<Memory Type=\"{0}\" SerializationParameterFormat=\"{3}\" >\n{1}{2}</Memory>\n", memoryTypeID, serializedParams, "\t\t", format);
        }

        /// <summary>
        /// Returns null for a null block; otherwise writes one Hex element per word across the full
        /// buffer, in word order, inside a HexMemoryBlock wrapper.
        /// </summary>
        public StringBuilder SerializeMemoryBlockAsHex(IMemoryBlockData mbd)
        {
            StringBuilder sb = null;
            if (mbd == null)
                return sb;

            sb = new StringBuilder();

            sb.AppendFormat(CultureInfo.InvariantCulture, "\t<HexMemoryBlock>{0}\t\t<Memory Type=\"{1}\">{0}", Environment.NewLine, mbd.MemoryBlockSpecification.MemoryType);


            uint dataSize = 0;
            uint memorySize = (uint)mbd.MemoryBlockSpecification.BufferLengthInWords;

            // Integer division of bits by 4 gives the zero-padded digit count; for example, 24-bit
            // words use "X6", so a word of 0x1A2B is written as 001A2B, and 16-bit words use "X4".
            int hexDigitsPerWord = mbd.MemoryBlockSpecification.BitsPerWord / 4;
            string hexFormat = string.Format(CultureInfo.InvariantCulture, "X{0}", hexDigitsPerWord);

            dataSize = 0;
            while (dataSize < memorySize)
            {
                uint dat = (uint)mbd.Data(dataSize);
                sb.AppendFormat(CultureInfo.InvariantCulture, "\t\t\t<Hex Data=\"{0}\" />{1}", dat.ToString(hexFormat, CultureInfo.InvariantCulture), Environment.NewLine);
                dataSize++;
            }


            sb.AppendFormat(CultureInfo.InvariantCulture, "\t\t</Memory>{0}\t</HexMemoryBlock>{0}", Environment.NewLine);

            return sb;
        }

        /// <summary>
        /// Fills the block from Hex elements in document order. Surplus elements beyond the buffer
        /// length are ignored and missing ones are filled with 0; for example, a 4-word block with
        /// 2 elements gets words 0 and 1 from the XML and 0 in words 2 and 3.
        /// </summary>
        public void DeserializeHexMemoryBlock(IMemoryBlockData memoryBlock, string serializedData)
        {
            if (memoryBlock == null)
            {
                throw new ArgumentNullException("memoryBlock", "Target memoryBlock is null.");
            }

            uint dataIndex = 0;
            XmlTextReader reader = new XmlTextReader(new StringReader(serializedData));
            // Clearing the resolver stops the reader from fetching external resources referenced
            // by the document.
            reader.XmlResolver = null;
            XmlDocument document = new XmlDocument();
            document.Load(reader);
            int size = memoryBlock.MemoryBlockSpecification.BufferLengthInWords;

            // "//Hex" matches Hex elements at any depth, so the memory type recorded in the text
            // is not compared with the target block.
            XmlNodeList nodes = document.SelectNodes("//Hex");
            foreach (XmlNode node in nodes)
            {
                // Pre-decrement: with a 4-word block the fifth element drives size to -1 and ends
                // the loop, and the zero-fill below then sees a negative size and writes nothing.
                if (--size < 0)
                    break;
                string data = node.Attributes["Data"].Value;
                uint value = uint.Parse(data, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                memoryBlock.Data(dataIndex++, value);
            }

            while (size-- > 0) // any remaining
            {
                memoryBlock.Data(dataIndex++, 0);
            }
        }

        /// <summary>
        /// Returns null when the block or range is null; otherwise writes words from StartAddress
        /// up to, but not including, StartAddress + Length. For example, start 0x10 and length 3
        /// write words 0x10, 0x11 and 0x12. "X4" pads to at least four hex digits and grows for
        /// larger values.
        /// </summary>
        public StringBuilder SerializeMemoryRangeAsHex(IMemoryBlockData mbd, Zenrovio.Hia.Engineering.Firmware.Memory.MemoryRange range)
        {
            StringBuilder sb = null;
            if (range == null || mbd == null)
                return sb;

            sb = new StringBuilder();

            sb.AppendFormat(CultureInfo.InvariantCulture, "\t<HexMemoryRange>{0}\t\t<Memory MemoryBlock=\"{1}\" Start=\"{2}\" Length=\"{3}\">{0}", Environment.NewLine, mbd.MemoryBlockSpecification.MemoryType,
                range.StartAddress, range.Length);


            for (uint dataSize = range.StartAddress; dataSize < range.StartAddress + range.Length; dataSize++)
            {
                uint dat = (uint)mbd.Data(dataSize);
                sb.AppendFormat(CultureInfo.InvariantCulture, "\t\t\t<Hex Data=\"{0}\" />{1}", dat.ToString("X4", CultureInfo.InvariantCulture), Environment.NewLine);
            }


            sb.AppendFormat(CultureInfo.InvariantCulture, "\t\t</Memory>{0}\t</HexMemoryRange>{0}", Environment.NewLine);

            return sb;
        }

        /// <summary>
        /// Writes each Hex value to consecutive words starting at the range's StartAddress; the
        /// range length is not consulted here, so the element count decides how many words change.
        /// </summary>
        public void DeserializeHexMemoryRange(IMemoryBlockData mbd, MemoryRange range, string serializedData)
        {
            uint dataIndex = range.StartAddress;
            // The added root lets a fragment with several top-level elements load as one XML
            // document.
            string modified = "<Root>" + serializedData + "</Root>";
            XmlTextReader reader = new XmlTextReader(new StringReader(modified));
            reader.XmlResolver = null;
            XmlDocument document = new XmlDocument();
            document.Load(reader);

            XmlNodeList nodes = document.SelectNodes("//Hex");
            foreach (XmlNode node in nodes)
            {
                string data = node.Attributes["Data"].Value;
                uint value = uint.Parse(data, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                mbd.Data(dataIndex++, value);
            }

        }



        /// <summary>
        /// Retargets a serialized parameter list by renaming the Type of every Memory element to
        /// the destination. It throws when there are no Memory elements or when they name more than
        /// one type, so a mixed list is never half-converted.
        /// </summary>
        public static string ConvertSerializationToMemoryType(MemoryTypeID destMemoryType, string serializedParameterList)
        {
            XmlDocument document = new XmlDocument();
            document.PreserveWhitespace = true;
            document.LoadXml(serializedParameterList);
            XmlNodeList nodes = document.GetElementsByTagName("Memory");
            if (nodes.Count < 1)
            {
                throw new EngineeringException("Invalid XML Serialized Memory String in ConvertSerializationToMemoryType");
            }
            string currentMemoryType = nodes[0].Attributes["Type"].Value;
            for (int i = 0; i < nodes.Count; i++)
            {
                if (currentMemoryType != nodes[i].Attributes["Type"].Value)
                {
                    throw new EngineeringException("Only single memory type may be converted by ConvertSerializationToMemoryType");
                }

                nodes[i].Attributes["Type"].Value = destMemoryType.ToString();
            }

            return document.OuterXml;
        }

        /// <summary>
        /// Formats with the invariant culture, so values use '.' as the decimal mark, matching the
        /// invariant parse used when reading them back; the ID is the digital parameter name from
        /// ParamIdentifierStrings.
        /// </summary>
        public static string SerializeSingleParameter(ParamIdentifier paramID, uint channel, double paramValue)
        {
            //    <Parameter ID="DAI_MIC_MUTE_ENABLE" Channel="0" Value="-70.3" />
            return string.Format(CultureInfo.InvariantCulture,
                    "\t\t\t<Parameter ID=\"{0}\" Channel=\"{1}\" Value=\"{2}\" />\n", ParamIdentifierStrings.Instance.EnumToStringMap[paramID], channel, paramValue);
        }

        /// <summary>
        /// Treats the input as a template: each listed Parameter gets its Value attribute set, or
        /// added, from the current instrument value, digital or acoustic according to its Memory
        /// element's format. Entries with channel above 15 or an undefined id are left as they are,
        /// and PreserveWhitespace keeps the template's layout in the result.
        /// </summary>
        public string SerializeParameters(string parameterListToSerialize)
        {
            XmlDocument document = new XmlDocument();
            document.PreserveWhitespace = true;
            document.LoadXml(parameterListToSerialize);

            XmlNodeList nodes = document.GetElementsByTagName("Memory");
            foreach (XmlNode node in nodes)
            {
                string memoryTypeStr = node.Attributes["Type"].Value;
                MemoryTypeID memoryType = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(memoryTypeStr);
                string typeString = node.Attributes["SerializationParameterFormat"].Value;
                SerializationParameterFormat format = (SerializationParameterFormat)Enum.Parse(typeof(SerializationParameterFormat), typeString, true);
                XmlNodeList children = node.SelectNodes("Parameter");
                foreach (XmlNode aChild in children)
                {
                    string id = aChild.Attributes["ID"].Value;

                    ParamIdentifier paramId = (ParamIdentifier)ParamDefinition.GetParameterIdForName(id);
                    int channel = int.Parse(aChild.Attributes["Channel"].Value, CultureInfo.InvariantCulture);
                    if (channel > 15 || paramId == ParamIdentifier.UNDEFINED)
                    { continue; }

                    double value;
                    if (format == SerializationParameterFormat.Digital)
                    {
                        value = GetParamValue(memoryType, paramId, channel);
                    }
                    else
                    {
                        value = GetInstrumentParameter(memoryType, paramId, channel);
                    }

                    if (aChild.Attributes["Value"] == null)
                    {
                        aChild.Attributes.Append(document.CreateAttribute(null, "Value", null));
                    }

                    aChild.Attributes["Value"].Value = value.ToString(CultureInfo.InvariantCulture);
                }
            }
            return document.OuterXml;
        }

        /// <summary>
        /// Called with the reader on a Memory element; it reads that element's format and type,
        /// then consumes the reader up to the matching &lt;/Memory&gt; so the caller's loop resumes
        /// after it. Collected values are applied as one group at the end.
        /// </summary>
        private void DeserializeParameters(XmlReader reader, bool skipParamWithNodef = false, Predicate<MemoryTypeID> shouldDeserializeMemoryBlock = null)
        {
            ParameterStates parameters = new ParameterStates();
            string typeString = reader.GetAttribute("SerializationParameterFormat");

            SerializationParameterFormat format = (SerializationParameterFormat)Enum.Parse(typeof(SerializationParameterFormat), typeString, true);

            string memoriesTypeString = reader.GetAttribute("Type");
            MemoryTypeID memoryTypeID = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(memoriesTypeString);
            // A block rejected by the predicate is still read through to its end tag, but none of
            // its parameters are collected.
            var deserializeThisMemoryBlock = shouldDeserializeMemoryBlock == null || shouldDeserializeMemoryBlock(memoryTypeID);

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Memory")
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (deserializeThisMemoryBlock)
                    {
                        if (reader.Name == "Parameter")
                        {
                            IParameterCollection pc = null;
                            // With skipParamWithNodef, the memory's collection is fetched so
                            // parameters this firmware does not define can be dropped instead of
                            // failing the group write.
                            if (skipParamWithNodef)
                            {
                                pc = FirmwareData.GetParameterCollection(memoryTypeID);
                            }

                            EngineeringInstrument.DeserializeParameters(reader, format, parameters, pc, skipParamWithNodef);
                        }
                    }
                }
            }
            // Digital groups are written as they are; every other format goes through
            // SetParamGroup, which converts acoustic values first. An empty block writes nothing.
            if (parameters.Count > 0)
            {
                if (format == SerializationParameterFormat.Digital)
                {
                    SetParamGroupDigital(memoryTypeID, parameters);
                }
                else
                {
                    SetParamGroup(memoryTypeID, parameters);
                }
            }
        }

        /// <summary>
        /// Collects parameters from every Memory element in the node without writing anything or
        /// checking definitions, and returns how many were added. Unknown names are skipped rather
        /// than counted.
        /// </summary>
        public static int DeserializeParametersForTargetMemoryBlock(XmlNode memoryBlockNode, ParameterStates collectionToAddParametersTo)
        {
            if (memoryBlockNode == null)
            {
                throw new ArgumentNullException(nameof(memoryBlockNode));
            }
            if (collectionToAddParametersTo == null)
            {
                throw new ArgumentNullException(nameof(collectionToAddParametersTo));
            }

            // Re-reads the node's outer XML through a text reader so the same forward-only parsing
            // as the instance path can be used.
            XmlReader reader = new XmlTextReader(new StringReader(memoryBlockNode.OuterXml.ToString()));
            var parametersAdded = 0;

            while (reader.Read())
            {

                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Memory")
                {
                    SerializationParameterFormat format = (SerializationParameterFormat)Enum.Parse(typeof(SerializationParameterFormat), reader.GetAttribute("SerializationParameterFormat"), true);
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Memory")
                        {
                            break;
                        }
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name == "Parameter")
                            {
                                string id = reader.GetAttribute("ID");
                                int channelIndex = int.Parse(reader.GetAttribute("Channel"), CultureInfo.InvariantCulture);
                                double value = double.Parse(reader.GetAttribute("Value"), CultureInfo.InvariantCulture);
                                // -1 marks "name not found"; only names found in the table for the
                                // element's format replace it.
                                ParamIdentifier parameterId = (ParamIdentifier)(-1);

                                if (format == SerializationParameterFormat.Digital)
                                {
                                    if (ParamIdentifierStrings.Instance.StringToEnumMap.Contains(id))
                                        parameterId = (ParamIdentifier)ParamIdentifierStrings.Instance.StringToEnumMap[id];
                                }
                                else
                                {
                                    if (_acousticParameters.StringToEnumMap.Contains(id))
                                    {
                                        ParamIdentifierAcoustic paramIdentifierAcoustic = (ParamIdentifierAcoustic)_acousticParameters.StringToEnumMap[id];
                                        parameterId = (ParamIdentifier)paramIdentifierAcoustic;
                                    }
                                }

                                if (parameterId != (ParamIdentifier)(-1))
                                {
                                    ParameterState parameterState = new ParameterState(parameterId, channelIndex, value);
                                    collectionToAddParametersTo.Add(parameterState);
                                    parametersAdded++;
                                }

                            }
                        }
                    }
                }
            }

            return parametersAdded;
        }

        /// <summary>
        /// Reads one Parameter element: Digital resolves the ID through the digital name table, any
        /// other format through the acoustic table, and an acoustic id is cast to ParamIdentifier
        /// by number. Unknown names, and with skipParamWithNodef any parameter the collection
        /// lacks, are dropped without error.
        /// </summary>
        private static void DeserializeParameters(XmlReader reader, SerializationParameterFormat format, ParameterStates parameters, IParameterCollection paramCollection = null, bool skipParamWithNodef = false)
        {
            string id = reader.GetAttribute("ID");
            int channelIndex = int.Parse(reader.GetAttribute("Channel"), CultureInfo.InvariantCulture);
            double value = double.Parse(reader.GetAttribute("Value"), CultureInfo.InvariantCulture);
            ParamIdentifier parameterId = (ParamIdentifier)(-1);

            if (format == SerializationParameterFormat.Digital)
            {
                if (ParamIdentifierStrings.Instance.StringToEnumMap.Contains(id))
                    parameterId = (ParamIdentifier)ParamIdentifierStrings.Instance.StringToEnumMap[id];
            }
            else
            {
                if (_acousticParameters.StringToEnumMap.Contains(id))
                {
                    ParamIdentifierAcoustic paramIdentifierAcoustic = (ParamIdentifierAcoustic)_acousticParameters.StringToEnumMap[id];
                    parameterId = (ParamIdentifier)paramIdentifierAcoustic;
                }
            }

            if (parameterId != (ParamIdentifier)(-1))
            {
                if (skipParamWithNodef && paramCollection != null)
                {
                    IParamDefinition pd = paramCollection.FindParameter(parameterId, channelIndex);
                    if (pd == null)
                    {
                        return;
                    }
                }
                ParameterState parameterState = new ParameterState(parameterId, channelIndex, value);
                parameters.Add(parameterState);
            }

        }

        /// <summary>
        /// Null or empty input leaves the current identity untouched. Otherwise the identity is
        /// rebuilt from the XML together with the MPLATE_IDENTITY block, which CreateOrFind creates
        /// if it is missing.
        /// </summary>
        public void DeserializeIdentity(string serializedIdentity)
        {
            if (serializedIdentity != null && serializedIdentity.Length > 0)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(serializedIdentity);
                XmlNodeReader nodereader = new XmlNodeReader(doc.DocumentElement);
                IMemoryBlockData mem = FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.MPLATE_IDENTITY);
                IEngineeringIdentityMda engineeringIdentity = EngineeringIdentityMdaBase.CreateFromXml(nodereader, mem);
                this.m_EngineeringInstrumentIdentity = engineeringIdentity;
            }
        }

        /// <summary>
        /// Null or empty input is ignored. Otherwise the raw bytes are written into the
        /// MPLATE_IDENTITY block first and the identity is then parsed from that block, so the
        /// block and the identity agree.
        /// </summary>
        public void SetEngineeringInstrumentIdentityFromDeserializedBuffer(byte[] byteBuffer)
        {
            if (byteBuffer == null || byteBuffer.Length == 0) { return; }

            // Advanced identity mechanism involves a firmware-required identity buffer...  (EIID, MPLATE_IDENTITY)
            IMemoryBlockData mbdIdentity = FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.MPLATE_IDENTITY);
            (mbdIdentity as IByteBuffer).Write(byteBuffer, 0);
            IEngineeringIdentityMda engineeringIdentity = EngineeringIdentityMdaBase.CreateFromBuffer(mbdIdentity);
            m_EngineeringInstrumentIdentity = engineeringIdentity;
        }

        /// <summary>
        /// Throws for null or empty input, then applies every Memory element in turn through the
        /// reader-based overload; each block is written as its own group, so a failure in a later
        /// block leaves earlier blocks already written.
        /// </summary>
        public void DeserializeParameters(string serializedParameterList, bool skipParamWithNodef = false, Predicate<MemoryTypeID> shouldDeserializeMemoryBlock = null)
        {
            if (serializedParameterList == null || serializedParameterList == string.Empty)
            {
                throw new UnableToFindInstrumentInProductCatalogException("Unable to locate specified instrument configuration in the Product Catalog");
            }
            XmlTextReader reader = new XmlTextReader(new StringReader(serializedParameterList));
            // Clearing the resolver stops the reader from fetching external resources referenced
            // by the document.
            reader.XmlResolver = null;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Memory")
                {
                    DeserializeParameters(reader, skipParamWithNodef, shouldDeserializeMemoryBlock);
                }
            }
        }



        /// <summary>
        /// Builds one document holding the parameters of a fixed memory list chosen by platform
        /// family, always in digital form, followed by the serialized config and, when present, the
        /// identity XML. Memories this firmware lacks still appear as empty Memory elements, and
        /// any other platform family throws before anything is returned.
        /// </summary>
        public string SerializeInstrument()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<EngineeringInstrument>\n");

            StringBuilder sbParams = new StringBuilder();
            var generalPlatform = GetGeneralPlatform(FirmwareData.FirmwareConfig.PlatformID);
            //change all to EZAIRO
            if (generalPlatform == GENERAL_PLATFORM.EZAIRO ||
                generalPlatform == GENERAL_PLATFORM.NP5)
            {
                MemoryTypeID[] sbAllMemories = new MemoryTypeID[] {

                MemoryTypeID.EZAIRO,
                MemoryTypeID.EZAIRO_SENSOR,
                MemoryTypeID.EZAIRO_PROC,
                MemoryTypeID.EZAIRO_OUTPUT,
                MemoryTypeID.EZAIRO_WDRC,
                MemoryTypeID.EZAIRO_DEFAULT,
                MemoryTypeID.OMNI_VENT_EFFECT};
                foreach (MemoryTypeID memType in sbAllMemories)
                    sbParams.Append(SerializeAMemory(memType, SerializationParameterFormat.Digital));

            }
            else if (generalPlatform == GENERAL_PLATFORM.ORELA)
            {
                MemoryTypeID[] sbAllMemories = new MemoryTypeID[] {
                        MemoryTypeID.PGDI_LEFT,
                        MemoryTypeID.PGDI_RIGHT,
                        MemoryTypeID.PGDI_DEFAULT,
                        MemoryTypeID.PGDI_SENSOR,
                        MemoryTypeID.PGDI_PERCEPTIVE,
                        MemoryTypeID.PGDI_DPMD_PARAMS_3};
                foreach (MemoryTypeID memType in sbAllMemories)
                    sbParams.Append(SerializeAMemory(memType, SerializationParameterFormat.Digital));
            }
            else
            {
                throw new Exception("Invalid FirmwareConfig.PlatformID");
            }

            sb.Append(WrapInParameterSettings(sbParams.ToString()));

            sb.Append("\t<Config>\n");
            sb.Append("\t\t");
            sb.Append(ConfigSerializer.Serialize(this.EngineeringInstrumentConfig));
            sb.Append("\t</Config>\n");

            sb.Append("\t<Identity>\n");
            if (m_EngineeringInstrumentIdentity != null)
            {
                StringBuilder sb2 = new StringBuilder();
                XmlTextWriter writer = new XmlTextWriter(new StringWriter(sb2, CultureInfo.InvariantCulture));
                this.m_EngineeringInstrumentIdentity.WriteXml(writer);
                sb.Append(sb2.ToString() + "\n");
            }
            sb.Append("\t</Identity>\n");

            sb.Append("</EngineeringInstrument>\n");

            return sb.ToString();
        }

        #region Momory Blocks validations
        /// <summary>
        /// Applies a list as a group: a snapshot of the current values is taken first, the new
        /// values are written, and when any entries are reported invalid or failed the snapshot is
        /// written back and an EngineeringException lists the entries marked OutOfBounds.
        /// </summary>
        private void SetParamGroupDigital(MemoryTypeID memType, ParameterStates paramStates)
        {
            string memTypeName = MemoryBlockDefinition.GetMemoryTypeName(memType);
            // The copy receives the current values in GetCurrentState, so it can later restore
            // exactly what was stored before this call.
            ParameterStates basePs = paramStates.Copy();
            StringBuilder sb = null;

            //get the base state of all the params, if the base state 
            //is invalid, throw an error;
            try
            {
                // A NullReferenceException while reading current values is turned into an
                // EngineeringException before anything has been written.
                GetCurrentState(memType, basePs);
            }
            catch (NullReferenceException e)
            {
                sb = new StringBuilder();
                sb.AppendFormat(CultureInfo.InvariantCulture, "FirmwareDefinition.SetParamGroup:  Invalid Parameter Specified for MemoryTypeID of '{0}'. {1}{1}{2}", memTypeName, Environment.NewLine, e.Message);
                throw new EngineeringException(sb.ToString());
            }

            try
            {
                // EngineeringException from the writes is only logged; the counts checked below
                // decide whether the group is rolled back.
                SetStateFromList(memType, paramStates);
            }
            catch (EngineeringException)
            {
                BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, "");
            }

            if (paramStates.CountOfInvalids > 0)
            {
                sb = new StringBuilder();
                sb.AppendFormat(CultureInfo.InvariantCulture, "There were {0} invalid values setting the parameter group to '{1}.{2}", paramStates.CountOfInvalids, memTypeName, Environment.NewLine);
                foreach (ParameterState ps in paramStates)
                {
                    if (ps.State == ParamState.OutOfBounds)
                    {
                        sb.AppendFormat(CultureInfo.InvariantCulture, "\tTried to set parameter {0} channel {1} to value: {2}{3}", ps.ParamIdentifier, ps.ChannelIndex, ps.Value, Environment.NewLine);
                    }
                }
                // Writes the snapshot back before throwing so the memory returns to its state from
                // before the call.
                SetStateFromList(memType, basePs);

                sb.Insert(0, string.Format(CultureInfo.InvariantCulture, "FirmwareDefinition.SetParamGroup: Invalid Parameter(s) Specified for MemoryTypeID of '{0}'.{1}", memTypeName, Environment.NewLine));
                throw new EngineeringException(sb.ToString());

            }
            if (paramStates.CountOfFailures > 0)
            {
                sb = new StringBuilder();
                sb.AppendFormat(CultureInfo.InvariantCulture, "There were {0} failures setting the parameter group to {1}.{2}", paramStates.CountOfFailures, memTypeName, Environment.NewLine);
                foreach (ParameterState ps in paramStates)
                {
                    if (ps.State == ParamState.OutOfBounds)
                    {
                        sb.AppendFormat(CultureInfo.InvariantCulture, "\tTried to set parameter {0} channel {1} to value: {2}{3}", ps.ParamIdentifier, ps.ChannelIndex, ps.Value, Environment.NewLine);
                    }
                }
                SetStateFromList(memType, basePs);
                sb.Insert(0, string.Format(CultureInfo.InvariantCulture, "FirmwareDefinition.SetParamGroup: Invalid Parameter(s) Value Specified for MemoryTypeID of '{0}'.{1}", memTypeName, Environment.NewLine));
                throw new EngineeringException(sb.ToString());
            }

        }

        /// <summary>
        /// Replaces each entry's value with the stored value and marks it WriteValid. Parameters
        /// that do not exist are marked MemoryNoExist and skipped; when a read throws
        /// EngineeringException, the definition's default value is used instead.
        /// </summary>
        private void GetCurrentState(MemoryTypeID memType, ParameterStates paramStates)
        {
            foreach (ParameterState ps in paramStates)
            {
                try
                {
                    if (FirmwareData.ParamExists(memType, ps.ParamIdentifier, ps.ChannelIndex))
                    {
                        ps.Value = GetParamValue(memType, ps.ParamIdentifier, ps.ChannelIndex);
                    }
                    else
                    {
                        BasicLogManager.GetLogger(GetType()).Warn(string.Format(CultureInfo.InvariantCulture, "MemoryBlock {2} Parameter {0}, Index{1} does not exist. Trying to write value {3}.",
                            ps.ParamIdentifier, ps.ChannelIndex, memType, ps.Value));
                        ps.State = ParamState.MemoryNoExist;
                        continue;
                    }
                }
                catch (EngineeringException)
                {
                    BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, "");
                    string paramName = ParamDefinition.GetParameterTypeName(ps.ParamIdentifier);
                    // Falls back to the unmasked definition's default so the snapshot still holds
                    // a value to restore.
                    ps.Value = FirmwareSpecification.GetParamDefinitionNOMASK(memType, ps.ParamIdentifier, ps.ChannelIndex).Default;
                }
                ps.State = ParamState.WriteValid;
            }
        }

        /// <summary>
        /// Writes entries in passes. Entries still NotWritten after a pass are retried in the next,
        /// and when a pass makes no progress the remaining ones are marked OutOfBounds and the loop
        /// ends. For example, with 5 entries where 3 succeed, 2 remain (not 5) so a second pass
        /// runs; if both fail again, 2 equals 2 and they are marked OutOfBounds.
        /// </summary>
        private void SetStateFromList(MemoryTypeID memType, ParameterStates paramStates)
        {
            // The rebuild below reads states back from paramStates, so retries depend on this
            // clone holding the same ParameterState objects.
            ParameterStates statesTodo = paramStates.Clone();
            int remainStates = statesTodo.Count;
            while (statesTodo.Count > 0)
            {
                foreach (ParameterState ps in statesTodo)
                {
                    try
                    {
                        SetParamValue(memType, ps.ParamIdentifier, ps.ChannelIndex, ps.Value);
                        ps.State = ParamState.WriteSuccess;
                    }
                    catch (WriteToReadOnlyException e)
                    {
                        BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, e.Message);
                        ps.State = ParamState.MemoryNoExist;
                    }
                    catch (OutOfBoundsException e)
                    {
                        BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, "FirmwareDefinition.SetParamGroup: Out Of Bounds detected." + e.Message);
                    }
                    catch (NullReferenceException e)
                    {
                        BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, e.Message);
                        ps.State = ParamState.WriteSuccess;
                    }
                    catch (EngineeringException e)
                    {
                        BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, e.Message);
                        ps.State = ParamState.WriteError;
                    }
                }
                statesTodo.Clear();
                // rebuild the list of states that have not been written yet
                foreach (ParameterState ps in paramStates)
                {
                    if (ps.State == ParamState.NotWritten)
                    {
                        statesTodo.Add(ps);
                    }
                }
                // The first pass compares against the full count, so at least one entry must leave
                // NotWritten for another pass to run.
                if (statesTodo.Count == remainStates)
                {
                    foreach (ParameterState ps in statesTodo)
                    {
                        ps.State = ParamState.OutOfBounds;
                    }
                    statesTodo.Clear();
                }
                else
                {
                    remainStates = statesTodo.Count;
                }
            }
        }
        #endregion

        #region PseudoSerialization Helper Methods

        /// <summary>
        /// Applies the string overload to each entry and drops results that end up null or empty.
        /// </summary>
        public List<string> RemoveNodesFromParameterString(List<string> parameterStringCollection, IDictionary<string, string> RemovalList)
        {
            List<string> cleanedStrings = new List<string>();
            foreach (string s in parameterStringCollection)
            {
                string mangledString = RemoveNodesFromParameterString(s, RemovalList);
                if (!string.IsNullOrEmpty(mangledString))
                    cleanedStrings.Add(mangledString);
            }
            return cleanedStrings;
        }

        /// <summary>
        /// For each pair, repeatedly removes the text from the first occurrence of the key through
        /// the end of the first value found after it, until either marker is missing. For example,
        /// "a&lt;X&gt;b&lt;/X&gt;c" with ("&lt;X&gt;", "&lt;/X&gt;") becomes "ac". Pairs are
        /// applied in dictionary enumeration order.
        /// </summary>
        public string RemoveNodesFromParameterString(string parameterString, IDictionary<string, string> RemovalList)
        {
            foreach (var pair in RemovalList)
            {
                int startIndex = 0, endIndex = 0;
                while (startIndex != -1 && endIndex != -1)
                {
                    startIndex = parameterString.IndexOf(pair.Key, 0);
                    if (startIndex != -1)
                    {
                        endIndex = parameterString.IndexOf(pair.Value, startIndex);
                        if (endIndex != -1)
                        {
                            parameterString = parameterString.Remove(startIndex, (endIndex + (pair.Value.Length)) - startIndex);
                        }
                    }
                }
            }
            return parameterString;
        }

        #endregion

        //Instrument Feature Methods
        Dictionary<int, string> m_InstrumentFeaturesList = new Dictionary<int, string>();

        /// <summary>
        /// A feature counts as enabled when its numeric value is a key in the list; the string
        /// stored with it is not consulted.
        /// </summary>
        public bool IsFeatureEnabled(EngineeringInstrumentFeature engineeringInstrumentFeature)
        {
            bool isFeatureEnabled = false;

            if (m_InstrumentFeaturesList.ContainsKey(Convert.ToInt32(engineeringInstrumentFeature, CultureInfo.InvariantCulture)))
            {
                isFeatureEnabled = true;
            }

            return isFeatureEnabled;
        }

        internal void SetFeatures(Dictionary<int, string> featuresList)
        {
            // Keeps the caller's dictionary itself, so later changes the caller makes to it are
            // visible here.
            m_InstrumentFeaturesList = featuresList;
        }

        /// <summary>
        /// The cast throws InvalidCastException unless the config is the manufacturable acoustic
        /// type. Rows map PARTTYPENAME to NAME, and a repeated part type makes Dictionary.Add
        /// throw; the reader is closed in finally either way.
        /// </summary>
        internal void SetPartsCollection()
        {
            int engineeringInstrumentID = ((EngineeringInstrumentConfigManufacturableAcousticModel)this.EngineeringInstrumentConfig).EngineeringInstrumentId;

            IEngineeringBuilderData engineeringBuildData = (IEngineeringBuilderData)new EngineeringDataFactory().Create("IEngineeringBuilderData");
            IDataReader partsReader = engineeringBuildData.GetPartsByInstrumentID(engineeringInstrumentID);
            if (partsReader == null)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "The parts collection for EngineeringInstrumentID : {0} was null.", engineeringInstrumentID);
                throw new Exception(message);
            }

            string partType = string.Empty;
            string partName = string.Empty;
            Dictionary<string, string> partsCollection = new Dictionary<string, string>(7);
            try
            {
                while (partsReader.Read())
                {
                    partType = partsReader["PARTTYPENAME"].ToString();
                    partName = partsReader["NAME"].ToString();

                    partsCollection.Add(partType, partName);

                }
            }
            finally
            {
                partsReader.Close();
                partsReader = null;

            }

            engineeringBuildData = null;


            m_PartsCollection = partsCollection;

        }

        /// <summary>
        /// Swaps the active model implementation while keeping subscribers. Handlers are detached
        /// from the current model, the new one (or the default, for null) is installed in the
        /// helper's SubModel or in m_Model, and the handlers are attached to the model now in use.
        /// A replacement must share the default model's namespace and is initialised with this
        /// instrument, the default ModelData and the firmware data.
        /// </summary>
        public void SelectModel(IModel modelImplementation)
        {
            ModelHelper helper = new ModelHelper();
            bool blModelHelper = false;
            blModelHelper = helper.GetType().Equals(this.m_Model.GetType());
            Delegate[] dels;
            IModelInitialization modelInitialization;
            IModel model;
            if (blModelHelper)
            {
                helper = (ModelHelper)this.m_Model;
                modelInitialization = (IModelInitialization)helper.SubModel;
                model = helper.SubModel;
            }
            else
            {
                modelInitialization = (IModelInitialization)this.m_Model;
                model = this.m_Model;
            }
            // The handler list is taken before the swap so the same handlers can be moved to the
            // new model afterwards.
            dels = modelInitialization.GetInvocationList();
            foreach (Delegate del in dels)
            {
                model.ModelChanged -= (ModelChangedEventHandler)del;
            }

            if (modelImplementation == null)
            {
                if (blModelHelper)
                {
                    helper.SubModel = null;
                    helper.SubModel = this.m_DefaultModel;
                }
                else
                {
                    this.m_Model = null;
                    this.m_Model = this.m_DefaultModel;
                }
            }
            else
            {
                // Compares namespaces of the runtime types; a model from another namespace is
                // rejected before any state is changed, though the handlers are already detached
                // at this point.
                if (!modelImplementation.GetType().Namespace.Equals(this.m_DefaultModel.GetType().Namespace))
                {
                    throw new EngineeringException("The new IModel implimentation must come from the same namespace as the the default");
                }

                modelInitialization = (IModelInitialization)modelImplementation;
                modelInitialization.SetEngineeringInstrument(this);
                // The replacement works on the default model's data rather than its own, so
                // plumbing items and the changed event subscribed in SetModel stay shared.
                modelInitialization.SetModelData(this.m_DefaultModel.ModelData);

                if (FirmwareData != null)
                {
                    modelInitialization.SetFirmwareData(this.FirmwareData);
                }


                if (blModelHelper)
                {
                    helper.SubModel = modelImplementation;
                }
                else
                {
                    this.m_Model = modelImplementation;
                }

            }

            // Re-subscribes to the model now in use. The helper's own forwarding handler is
            // already attached to it by the SubModel setter.
            model = blModelHelper ? helper.SubModel : this.m_Model;
            foreach (Delegate del in dels)
            {
                if (blModelHelper && ReferenceEquals(del.Target, helper))
                {
                    continue;
                }
                model.ModelChanged += (ModelChangedEventHandler)del;
            }
        }
        public IModel[] GetAlternateModels()
        {
            // Always returns an empty array.
            return new IModel[0];
        }

        public void ClearAcousticCurves()
        {
            // Clears the digital MSG curves held by the firmware data; later reads of those curves
            // see the cleared state.
            this.FirmwareData.MSGData.ClearDigitalMSGCurves();
        }

        /// <summary>
        /// Returns six curves in a fixed order: on and off omni, on and off directional, then on
        /// and off high-frequency directional. Each is adjusted by TranslateMSGData before being
        /// returned.
        /// </summary>
        public List<ModelElements> GetAcousticCurves()
        {
            List<ModelElements> elements = new List<ModelElements>();

            ModelElements onOmniCurve = this.FirmwareData.MSGData.GetOnOmniDigitalMSGCurve();
            TranslateMSGData(ref onOmniCurve);

            ModelElements offOmniCurve = this.FirmwareData.MSGData.GetOffOmniDigitalMSGCurve();
            TranslateMSGData(ref offOmniCurve);

            ModelElements onDirCurve = this.FirmwareData.MSGData.GetOnDirectionalDigitalMSGCurve();
            TranslateMSGData(ref onDirCurve);

            ModelElements offDirCurve = this.FirmwareData.MSGData.GetOffDirectionalDigitalMSGCurve();
            TranslateMSGData(ref offDirCurve);

            ModelElements onHfDirCurve = this.FirmwareData.MSGData.GetOnHFDirectionalDigitalMSGCurve();
            TranslateMSGData(ref onHfDirCurve);

            ModelElements offHfDirCurve = this.FirmwareData.MSGData.GetOffHFDirectionalDigitalMSGCurve();
            TranslateMSGData(ref offHfDirCurve);

            elements.Insert(0, onOmniCurve);
            elements.Insert(1, offOmniCurve);
            elements.Insert(2, onDirCurve);
            elements.Insert(3, offDirCurve);
            elements.Insert(4, onHfDirCurve);
            elements.Insert(5, offHfDirCurve);

            return elements;
        }

        /// <summary>
        /// Same six curves in the same order, read from the READ_SENSOR_TUNING memory. A curve that
        /// cannot be read stays an empty ModelElements without frequencies or data, so the list
        /// always has six entries.
        /// </summary>
        public List<ModelElements> GetAcousticCurvesFromMemoryRegion(int[] Frequencies)
        {
            double[] Data = null;
            List<ModelElements> elements = new List<ModelElements>();

            ModelElements onOmniCurve = new ModelElements();
            Data = GetMSGCurveFromMemoryRegion(ParamIdentifier.ADR_VOLTAGE_DIGITAL_ON_MSG_OMNI);
            if (Data != null)
            {
                onOmniCurve.MultipleInputs = Data;
                onOmniCurve.Frequencies = Frequencies;
                TranslateMSGData(ref onOmniCurve);
            }

            ModelElements offOmniCurve = new ModelElements();
            Data = GetMSGCurveFromMemoryRegion(ParamIdentifier.ADR_VOLTAGE_DIGITAL_OFF_MSG_OMNI);
            if (Data != null)
            {
                offOmniCurve.MultipleInputs = Data;
                offOmniCurve.Frequencies = Frequencies;
                TranslateMSGData(ref offOmniCurve);
            }

            ModelElements onDirCurve = new ModelElements();
            Data = GetMSGCurveFromMemoryRegion(ParamIdentifier.ADR_VOLTAGE_DIGITAL_ON_MSG_DIR);
            if (Data != null)
            {
                onDirCurve.MultipleInputs = Data;
                onDirCurve.Frequencies = Frequencies;
                TranslateMSGData(ref onDirCurve);
            }

            ModelElements offDirCurve = new ModelElements();
            Data = GetMSGCurveFromMemoryRegion(ParamIdentifier.ADR_VOLTAGE_DIGITAL_OFF_MSG_DIR);
            if (Data != null)
            {
                offDirCurve.MultipleInputs = Data;
                offDirCurve.Frequencies = Frequencies;
                TranslateMSGData(ref offDirCurve);
            }

            ModelElements onHfDirCurve = new ModelElements();
            Data = GetMSGCurveFromMemoryRegion(ParamIdentifier.ADR_VOLTAGE_DIGITAL_ON_MSG_DIR_HI_FREQ_ROLL_OFF);
            if (Data != null)
            {
                onHfDirCurve.MultipleInputs = Data;
                onHfDirCurve.Frequencies = Frequencies;
                TranslateMSGData(ref onHfDirCurve);
            }


            ModelElements offHfDirCurve = new ModelElements();
            Data = GetMSGCurveFromMemoryRegion(ParamIdentifier.ADR_VOLTAGE_DIGITAL_OFF_MSG_DIR_HI_FREQ_ROLL_OFF);
            if (Data != null)
            {
                offHfDirCurve.MultipleInputs = Data;
                offHfDirCurve.Frequencies = Frequencies;
                TranslateMSGData(ref offHfDirCurve);
            }


            elements.Insert(0, onOmniCurve);
            elements.Insert(1, offOmniCurve);
            elements.Insert(2, onDirCurve);
            elements.Insert(3, offDirCurve);
            elements.Insert(4, onHfDirCurve);
            elements.Insert(5, offHfDirCurve);

            return elements;
        }

        /// <summary>
        /// Returns null unless the READ_SENSOR_TUNING collection exists, the FBC init flag differs
        /// from its default, and at least one value differs from its definition default, so an
        /// all-default curve counts as absent. Values of every channel of the parameter are
        /// collected, indexed by channel.
        /// </summary>
        private double[] GetMSGCurveFromMemoryRegion(ParamIdentifier paramID)
        {
            double[] MSGCurve = null;
            IParameterCollection paramReadAcousticParmsCollection = FirmwareData.GetParameterCollection(MemoryTypeID.READ_SENSOR_TUNING);
            if (paramReadAcousticParmsCollection != null)
            {
                if (FBCInitializationCompletedSuccessfully())
                {
                    bool curveExists = false;
                    List<Double> MSGCurveList = new List<double>();
                    foreach (IParamDefinition pd in paramReadAcousticParmsCollection.ParameterDefinitionList)
                    {
                        if (pd.ParameterIdentifier == paramID)
                        {
                            double paramvalue = this.ParamValues.GetParamValue(MemoryTypeID.READ_SENSOR_TUNING, pd.ParameterIdentifier, (int)pd.Channel);
                            // List.Insert throws when the index passes the current count, so the
                            // definitions must present channels in order starting at 0.
                            MSGCurveList.Insert((int)pd.Channel, paramvalue);
                            if (paramvalue != pd.Default)
                            {
                                curveExists = true;
                            }
                        }
                    }
                    if (curveExists)
                    {
                        MSGCurve = MSGCurveList.ToArray();
                    }
                }
            }
            return MSGCurve;
        }

        /// <summary>
        /// Returns false when the init parameter is not defined; otherwise returns true only when
        /// its stored value differs from the definition default.
        /// </summary>
        private bool FBCInitializationCompletedSuccessfully()
        {
            bool FBCInitializationCompletedSuccessfully = false;

            int channelIndex = 0;
            IParamDefinition pd = FirmwareData.GetParamDefinition(MemoryTypeID.EZAIRO, ParamIdentifier.STANDALONE_EZAIRO_FBC_INIT, channelIndex);
            if (pd == null)
            {
                BasicLogManager.GetLogger(string.Format(CultureInfo.InvariantCulture, "Could not find parameter '{0}' in MemoryType '{1}' for ChannelIndex {2}.",
                    ParamIdentifier.STANDALONE_EZAIRO_FBC_INIT.ToString(), MemoryTypeID.EZAIRO.ToString(), channelIndex.ToString(CultureInfo.InvariantCulture)));

                return false;
            }

            double value = GetParamValue(MemoryTypeID.EZAIRO, ParamIdentifier.STANDALONE_EZAIRO_FBC_INIT, channelIndex);
            if (value != pd.Default)
            {
                FBCInitializationCompletedSuccessfully = true;
            }
            else
            {
                BasicLogManager.GetLogger(string.Format(CultureInfo.InvariantCulture, "FirmwareDefinition.GetParamValue: {0} Not found, returning FALSE", ParamIdentifier.STANDALONE_EZAIRO_FBC_INIT.ToString()));
            }

            return FBCInitializationCompletedSuccessfully;
        }

        /// <summary>
        /// Adds the model's response at each frequency to the matching data point. For the EZAIRO
        /// and NP5 families it computes an on-to-off omni response point; for ORELA it reads the
        /// omni or directional result depending on the digital damper; any other family throws. The
        /// data must have at least as many points as there are frequencies.
        /// </summary>
        private void TranslateMSGData(ref ModelElements curveData)
        {
            int[] Freq = curveData.Frequencies;
            double[] vData = curveData.MultipleInputs;
            var generalPlatform = GetGeneralPlatform(FirmwareData.FirmwareConfig.PlatformID);
            if (Freq != null && vData != null)
            {
                int numPoints = Freq.Length;
                bool digDamper = this.Model.ModelData.IsDigitalDamper();

                for (int j = 0; j < numPoints; j++)
                {
                    double result;
                    // non wizard based platforms like elux and NP5
                    if (generalPlatform == GENERAL_PLATFORM.EZAIRO ||
                        generalPlatform == GENERAL_PLATFORM.NP5)
                    {
                        ModelElement modData = new ModelElement(Freq[j], 0.0);
                        result = this.Model.CalculateResponsePoint(ModelCalculationType.OnToOffOmni, 0, modData).Value;
                    }
                    else if (generalPlatform == GENERAL_PLATFORM.ORELA)
                    {
                        if (digDamper == false)
                        {
                            result = this.Model.GetResultValue(ModelCalculationType.OnToOffOmni, MemoryTypeID.PGDI_SENSOR, Freq[j], -999.0);
                        }
                        else
                        {
                            result = this.Model.GetResultValue(ModelCalculationType.OnToOffDir, MemoryTypeID.PGDI_SENSOR, Freq[j], -999.0);
                        }
                    }
                    else
                    {
                        throw new Exception("Invalid FirmwareConfig.PlatformID");
                    }

                    // The array is changed in place, so the same array object is stored back
                    // below.
                    vData[j] += result;

                }
            }
            curveData.MultipleInputs = vData;
        }

        /// <summary>
        /// Two instruments are equal when their config, identity and firmware data compare equal,
        /// in that order; anything that is not an EngineeringInstrument, including null, is
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is EngineeringInstrument))
            {
                return false;
            }
            EngineeringInstrument other = (EngineeringInstrument)obj;
            if (!this.EngineeringInstrumentConfig.Equals(other.EngineeringInstrumentConfig))
            {
                return false;
            }
            if (!this.EngineeringInstrumentIdentity.Equals(other.EngineeringInstrumentIdentity))
            {
                return false;
            }
            if (!this.FirmwareData.Equals(other.FirmwareData))
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region "STATIC UTILITY FUNCTIONS"
        /// <summary>
        /// Binary form of the instrument as four numbered fields: version, config type followed by
        /// the config's own untagged object, identity buffer, then firmware data. ComputeSize and
        /// Serialize must list the same fields in the same order, and DeserializeField must read
        /// the untagged config object right after the config type.
        /// </summary>
        private class InternalSerializer : ISerializer, IGpbSerializable
        {
            EngineeringInstrument _ei;
            private const int VersionField = 1;
            private const int Version = 1;
            private const int EngineeringConfigField = 2;
            private const int EngineeringIdentityField = 3;
            private const int FirmwareDataField = 4;

            public InternalSerializer(EngineeringInstrument ei)
            {
                _ei = ei;
            }

            [ActivatorFactory(true)]
            private class ActivatorFactory : IActivatorFactory
            {
                public Type TargetType
                {
                    get { return typeof(EngineeringInstrument); }
                }

                public object CreateInstance(params object[] args)
                {
                    // Only the parameterless form is supported; passing any arguments throws
                    // TargetParameterCountException.
                    if(args == null || args.Length == 0)
                    {
                        return new EngineeringInstrument();
                    }

                    throw new TargetParameterCountException();
                }
            }

            #region ISerializable Members

            public int ComputeSize()
            {
                // Only the newer firmware data kind can be written, so sizing stops here for a
                // FirmwareDefinition before any field is measured.
                if(_ei.FirmwareData is FirmwareDefinition)
                {
                    throw new EngineeringException(" GPB serialization not available for old FirmwareDefinition.");
                }

                int size = 0;

                size += CodedOutputStream.ComputeInt32Size(VersionField, Version);
                size += CodedOutputStream.ComputeInt32Size(EngineeringConfigField, (int)_ei.EngineeringInstrumentConfig.Type);
                // Measured without a tag because Serialize writes the config object untagged right
                // after field 2.
                size += CodedOutputStream.ComputeObjectSizeWithoutTag(_ei.EngineeringInstrumentConfig.Serializer as IGpbSerializable);
                size += CodedOutputStream.ComputeBytesSize(EngineeringIdentityField, _ei.EngineeringInstrumentIdentity.GetBuffer());
                size += CodedOutputStream.ComputeObjectSize(FirmwareDataField, (FirmwareData)_ei.FirmwareData);

                return size;
            }

            public void Serialize(CodedOutputStream stream)
            {
                stream.WriteInt32(VersionField, Version);
                stream.WriteInt32(EngineeringConfigField, (int)_ei.EngineeringInstrumentConfig.Type);
                stream.WriteObjectWithoutTag(_ei.EngineeringInstrumentConfig.Serializer as IGpbSerializable);
                stream.WriteBytes(EngineeringIdentityField, _ei.EngineeringInstrumentIdentity.GetBuffer());
                stream.WriteObject(FirmwareDataField, (FirmwareData)_ei.FirmwareData);
            }

            // ReSharper disable RedundantAssignment
            public void BeginDeserialize(CodedInputStream stream)
            {
                stream.BeginDeserialize(DeserializeField);
            }
 
            /// <summary>
            /// Each field number maps to one part of the instrument; a version other than 1 throws
            /// VersionNotFoundException, and an unknown field number throws rather than being
            /// skipped.
            /// </summary>
            public void DeserializeField(int fieldNumber, CodedInputStream stream)
            {
                switch(fieldNumber)
                {
                    case VersionField:
                        int versionNumber = stream.ReadInt32();
                        if (versionNumber != Version)
                        {
                            throw new VersionNotFoundException("EngineeringInstrument.DeserializeField: Version Mismatch");
                        }
                        break;
                    case EngineeringConfigField:
                        EngineeringInstrumentConfigType configType = (EngineeringInstrumentConfigType)stream.ReadInt32();
                        // The config object is created from the type just read and filled straight
                        // from the stream, because its data follows field 2 without a tag of its
                        // own.
                        IEngineeringInstrumentConfig eic = EngineeringInstrumentConfigFactory(configType);
                        IGpbSerializable autoEic = stream.ReadObject<IGpbSerializable>(eic.Serializer as IGpbSerializable);
                        _ei.EngineeringInstrumentConfig = eic;
                        break;
                    case EngineeringIdentityField:
                        // Sets the private field directly, so, unlike
                        // SetEngineeringInstrumentIdentity, nothing is written into a firmware
                        // memory block.
                        _ei.m_EngineeringInstrumentIdentity = EngineeringIdentityMdaBase.CreateFromBuffer(new ByteBuffer(stream.ReadBytes()));
                        break;
                    case FirmwareDataField:
                        // Firmware data is always read back as the newer kind, never as a
                        // FirmwareDefinition.
                        _ei.m_FirmwareData = stream.ReadObject<FirmwareData>(new FirmwareData());
                        break;
                    default:
                        throw new Exception(string.Format(CultureInfo.InvariantCulture, "An unknown Field value of {0} was encountered during deserialization of type {1}", fieldNumber, this.GetType()));
                }

            }
            // ReSharper restore RedundantAssignment

            public void EndDeserialize()
            {

            }

            #endregion

            /// <summary>
            /// Maps the three known config types to new, empty config objects; any other value
            /// throws.
            /// </summary>
            IEngineeringInstrumentConfig EngineeringInstrumentConfigFactory(EngineeringInstrumentConfigType configType)
            {
                if(configType == EngineeringInstrumentConfigType.ElectricalModel)
                {
                    return new EngineeringInstrumentConfigElectricalModel();
                }

                if(configType == EngineeringInstrumentConfigType.ManufacturableAcousticModel)
                {
                    return new EngineeringInstrumentConfigManufacturableAcousticModel();
                }

                if (configType == EngineeringInstrumentConfigType.AcousticModel)
                {
                    return new EngineeringInstrumentConfigAcousticModel();
                }

                throw new Exception("EngineeringInstrument.EngineeringInstrumentConfigFactory: argument invalid.");
            }

        }

        public ISerializer Serializer
        {
            // Each read returns a new serializer bound to this instance.
            get { return new InternalSerializer(this); }
        }
        
        /// <summary>
        /// This method returns the memory blocks associated with the input EngineeringInstrumentID and Firmware version
        /// passed.  The Production bool defauts to true.
        /// Blocks are described by an object that includes cache version and image contents.
        /// </summary>
        /// <returns></returns>
        [Obsolete("For max compatibility the overload utilizing the production boolean should be used", false)]
        public static MemoryBlockDefinition[] GetFirmwareMemoryBlocks(int EngineeringInstrumentID, int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion)
        {
            // Defaults production to true.
            return GetFirmwareMemoryBlocks(EngineeringInstrumentID, FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion, true);
        }

        /// <summary>
        /// This method returns the memory blocks associated with the input EngineeringInstrumentID and Firmware version
        /// and production bool passed.
        /// Blocks are described by an object that includes cache version and image contents.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use the overload taking a FirmwareVersion", false)]
        public static MemoryBlockDefinition[] GetFirmwareMemoryBlocks(int EngineeringInstrumentID, int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion, bool production)
        {
            // The result is materialized with ToArray, so the array holds definitions already
            // loaded with their data.
            return GetFirmwareMemoryBlocks(new FirmwareVersion(new Version(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion), -1), production).ToArray();
        }

        /// <summary>
        /// This method returns the memory blocks associated with the input Firmware version
        /// Production bool defaults to true.
        /// Blocks are described by an object that includes cache version and image contents.
        /// </summary>
        /// <returns></returns>
        [Obsolete("For max compatibility the overload utilizing the production boolean should be used", false)]
        public static MemoryBlockDefinition[] GetFirmwareMemoryBlocks(int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion)
        {
            // Defaults production to true.
            return GetFirmwareMemoryBlocks(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion, true);
        }

        /// <summary>
        /// This method returns the memory blocks associated with the input Firmware version
        /// Blocks are described by an object that includes cache version and image contents.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use the overload taking a FirmwareVersion", false)]
        public static MemoryBlockDefinition[] GetFirmwareMemoryBlocks(int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion, bool production)
        {
            return GetFirmwareMemoryBlocks(new FirmwareVersion(new Version(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion), -1), production).ToArray();
        }

        /// <summary>
        /// This method returns the memory blocks associated with the input Firmware version
        /// Blocks are described by an object that includes cache version and image contents.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<MemoryBlockDefinition> GetFirmwareMemoryBlocks(FirmwareVersion firmwareVersion, bool production)
        {
            // Resolves the firmware data layer by its interface name and converts the returned
            // images into memory block definitions.
            IEngineeringFirmwareData engineeringFirmwareData = (IEngineeringFirmwareData)new EngineeringDataFactory().Create("IEngineeringFirmwareData");
            IEnumerable<MemoryBlockDTO> mbdtos = engineeringFirmwareData.GetFirmwareImages(firmwareVersion, production);
            return MemBlockDTO_To_MemBlockDef(mbdtos);
        }

        /// <summary>
        /// This method returns the memory blocks of the given image type associated with the input EngineeringInstrumentID and Firmware version
        /// and production bool passed.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use the overload taking a FirmwareVersion", false)]
        public static MemoryBlockDefinition[] GetFirmwareMemoryBlocks(int EngineeringInstrumentID, int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion, FirmwareBlockImageType imageType, bool production)
        {
            return GetFirmwareMemoryBlocks(new FirmwareVersion(new Version(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion), -1), imageType, production).ToArray();
        }

        /// <summary>
        /// This method returns the memory blocks of the given image type associated with the input Firmware version
        /// and production bool passed.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use the overload taking a FirmwareVersion", false)]
        public static MemoryBlockDefinition[] GetFirmwareMemoryBlocks(int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion, FirmwareBlockImageType imageType, bool production)
        {
            return GetFirmwareMemoryBlocks(new FirmwareVersion(new Version(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion), -1), imageType, production).ToArray();
        }

        /// <summary>
        /// This method returns the memory blocks of the given image type associated with the input Firmware version
        /// Blocks are described by an object that includes cache version and image contents.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<MemoryBlockDefinition> GetFirmwareMemoryBlocks(FirmwareVersion firmwareVersion, FirmwareBlockImageType imageType, bool production)
        {
            // Same as the overload without an image type, with the image type passed to the data
            // layer as its number.
            IEngineeringFirmwareData engineeringFirmwareData = (IEngineeringFirmwareData)new EngineeringDataFactory().Create("IEngineeringFirmwareData");
            IEnumerable<MemoryBlockDTO> mbdtos = engineeringFirmwareData.GetFirmwareImages(firmwareVersion, production, (int)imageType);
            return MemBlockDTO_To_MemBlockDef(mbdtos);
        }

        /// <summary>
        /// This method returns the HybridLab memory blocks associated with the input EngineeringInstrumentID and Firmware version
        /// passed.  The Production bool defauts to true.
        /// Blocks are described by an object that includes cache version and image contents.
        /// </summary>
        /// <returns></returns>
        [Obsolete("For max compatibility the overload utilizing the production boolean should be used", false)]
        public static MemoryBlockDefinition[] GetHybridLabFirmwareMemoryBlocks(int EngineeringInstrumentID, int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion)
        {
            // Defaults production to true.
            return GetHybridLabFirmwareMemoryBlocks(EngineeringInstrumentID, FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion, true);
        }

        /// <summary>
        /// This method returns the HybridLab memory blocks associated with the input EngineeringInstrumentID and Firmware version
        /// and production bool passed.
        /// Blocks are described by an object that includes cache version and image contents.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use the overload taking a FirmwareVersion", false)]
        public static MemoryBlockDefinition[] GetHybridLabFirmwareMemoryBlocks(int EngineeringInstrumentID, int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion, bool production)
        {
            return GetHybridLabFirmwareMemoryBlocks(new FirmwareVersion(new Version(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion), -1), production).ToArray();
        }

        /// <summary>
        /// This method returns the HybridLab memory blocks associated with the input Firmware version
        /// Production bool defaults to true.
        /// Blocks are described by an object that includes cache version and image contents.
        /// </summary>
        /// <returns></returns>
        [Obsolete("For max compatibility the overload utilizing the production boolean should be used", false)]
        public static MemoryBlockDefinition[] GetHybridLabFirmwareMemoryBlocks(int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion)
        {
            return GetHybridLabFirmwareMemoryBlocks(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion, true);
        }

        /// <summary>
        /// This method returns the HybridLab memory blocks associated with the input Firmware version
        /// Blocks are described by an object that includes cache version and image contents.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use the overload taking a FirmwareVersion", false)]
        public static MemoryBlockDefinition[] GetHybridLabFirmwareMemoryBlocks(int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion, bool production)
        {
            return GetHybridLabFirmwareMemoryBlocks(new FirmwareVersion(new Version(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion), -1), production).ToArray();
        }

        /// <summary>
        /// This method returns the HybridLab memory blocks associated with the input Firmware version
        /// Blocks are described by an object that includes cache version and image contents.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<MemoryBlockDefinition> GetHybridLabFirmwareMemoryBlocks(FirmwareVersion firmwareVersion, bool production)
        {
            // Same conversion as GetFirmwareMemoryBlocks, but using the HybridLab image set from
            // the data layer.
            IEngineeringFirmwareData engineeringFirmwareData = (IEngineeringFirmwareData)new EngineeringDataFactory().Create("IEngineeringFirmwareData");
            IEnumerable<MemoryBlockDTO> mbdtos = engineeringFirmwareData.GetHybridLabFirmwareImages(firmwareVersion, production);
            return MemBlockDTO_To_MemBlockDef(mbdtos);
        }

        /// <summary>
        /// This method returns the boot loader version from the firmware licence file for the passed in firmware version.
        /// </summary>
        /// <returns></returns>
        public static Version GetBootLoaderVersion(FirmwareVersion firmware, bool production)
        {
            IEngineeringFirmwareData engineeringFirmwareData = (IEngineeringFirmwareData)new EngineeringDataFactory().Create("IEngineeringFirmwareData");
            // Passes the firmware version and production flag straight to the data layer.
            Version bootLoaderVersion = engineeringFirmwareData.FirmwareBootLoaderVersion(firmware, production);
            return bootLoaderVersion;
        }

        /// <summary>
        /// Converts a FirmwareVersion to Platform Version.
        /// </summary>
        /// <param name="firmware_version"></param>
        /// <returns></returns>
        public static PlatformVersion FirmwareToPlatformVersion(FirmwareVersion firmwareVersion)
        {
            IEngineeringFirmwareData engineeringFirmwareData = (IEngineeringFirmwareData)new EngineeringDataFactory().Create("IEngineeringFirmwareData");
            // Copies the platform, revision and firmware version ids from the data layer's record
            // into a PlatformVersion.
            PlatformVersionDTO platformVersion = engineeringFirmwareData.GetPlatformForFirmware(firmwareVersion);
            return new PlatformVersion(platformVersion.PlatformID, platformVersion.PlatformRevisionID, platformVersion.FirmwareVersionID);
        }

        /// <summary>
        /// Converts MemBlockDTOs to MemoryBlockDefinitions.
        /// </summary>
        /// <param name="memBlocksDTO"></param>
        /// <returns></returns>
        private static IEnumerable<MemoryBlockDefinition> MemBlockDTO_To_MemBlockDef(IEnumerable<MemoryBlockDTO> memBlocksDTO)
        {
            // Projects each record into a definition plus its raw bytes. Length becomes bytes from
            // the word count and word width; for example, 16 words of 24 bits give 16 / 8.0 * 24 =
            // 48 bytes.
            var mbdefs = memBlocksDTO.Select((mbdto) =>
            {
                return new
                {
                    Definition = new MemoryBlockDefinition()
                    {// 08EP DSPs are big-endian
                        BitsPerWord = mbdto.wordlength,
                        IsBigEndian = true,
                        BaseInstrumentAddress = (uint)mbdto.address,
                        MemoryType = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(mbdto.MemoryType),
                        Length = (uint)((mbdto.length / 8.0) * mbdto.wordlength),
                        MemoryGroup = MemoryGroupID.GENERIC,
                        ParentMemoryType = MemoryTypeID.UNDEFINED
                    },
                    Data = mbdto.data
                };
            }).ToList();

            // ToList above is what makes these writes stick: without it, the final Select would
            // rerun the projection and return fresh definitions holding no data.
            foreach (var mb in mbdefs)
            {
                ((IByteBuffer)mb.Definition).Write(mb.Data, 0);
            }

            // Returns the same definition objects that received their bytes in the loop above.
            return mbdefs.Select(mb => mb.Definition);
        }

        /// <summary>
        /// Gets the firmware group from the DB based on EngineeringInstrumentId.
        /// </summary>
        /// <param name="engineeringInstrumentId"></param>
        /// <returns></returns>
        public static uint GetFirmwareGroup(int engineeringInstrumentId)
        {
            // Looks the group up in the data layer on every call; only the FirmwareGroup property
            // caches it.
            IEngineeringFirmwareData memBlockData = (IEngineeringFirmwareData)new EngineeringDataFactory().Create("IEngineeringFirmwareData");
            return memBlockData.GetFirmwareGroup(engineeringInstrumentId);
        }

        public static FirmwareVersionInfo[] GetFirmwareVersions(int EngineeringInstrumentID)
        {
            IEngineeringFirmwareData dataInterface = (IEngineeringFirmwareData)new EngineeringDataFactory().Create("IEngineeringFirmwareData");
            IEnumerable<FirmwareVersionInfo> ret = dataInterface.GetFirmwareVersions(EngineeringInstrumentID);

            // Copies the data layer's results into an array.
            return ret.ToArray();
        }
        #endregion
    }
}
#pragma warning restore 1591
