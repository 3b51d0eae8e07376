using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.CopyFittingAspects;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo
{
    /// <summary>
    /// Implements an instrument that supports the Roxo1 Feature Set.
    /// </summary>
    public class Roxo1Instrument : HIAInstrument
    {
        #region Fields
        /// <summary>
        /// The DataLog object for an instrument.
        /// </summary>
        private IDataLog m_dataLog = null;
        /// <summary>
        /// Design Group of a China K13
        /// </summary>
        internal const int CHINA_BTE_DESIGN_GROUP_800 = 1718;
        /// <summary>
        /// Product Inlcude ID of a China K13 800
        /// </summary>
        internal const int CHINA_BTE_PRODUCT_LINE_INCLUDE_ID_800 = 9641;
        /// <summary>
        /// Design Group Conuts for a China K13 1200
        /// </summary>
        internal const int CHINA_BTE_DESIGN_GROUP_1200 = 1717;
        /// <summary>
        /// Product Inlcude ID of a China K13 1200
        /// </summary>
        internal const int CHINA_BTE_PRODUCT_LINE_INCLUDE_ID_1200 = 12484;
        /// <summary>
        /// Design Group Conuts for a China K13 400
        /// </summary>
        internal const int CHINA_BTE_DESIGN_GROUP_400 = 1719;
        /// <summary>
        /// Product Inlcude ID of a China K13 400
        /// </summary>
        internal const int CHINA_BTE_PRODUCT_LINE_INCLUDE_ID_400 = 12486;
        /// <summary>
        /// Design Group Conuts for a China J675 400
        /// </summary>
        internal const int CHINA_BTE_DESIGN_GROUP_400_J675 = 1722;
        /// <summary>
        /// Design Group Conuts for a China J675 800
        /// </summary>
        internal const int CHINA_BTE_DESIGN_GROUP_800_J675 = 1721;
        /// <summary>
        /// Design Group Conuts for a China J675 1200
        /// </summary>
        internal const int CHINA_BTE_DESIGN_GROUP_1200_J675 = 1720;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="definition">AudiologyInstrumentDefinition object.</param>
        protected internal Roxo1Instrument(Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentDefinition definition)
            : base(definition)
        {
            // No crossover frequencies are set for this family; the crossover default method below
            // does nothing.
            m_maximumCrossoverFreqs = 0;
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Returns true if digital damping adjustment has been offered to the instrument.
        /// </summary>
        /// <remarks>
        /// <para>The following configuration supports digital damping:
        ///     
        ///     <code>
        ///            <Configuration>
        ///                <appSettings>
        ///                    <!--options are True and False-->
        ///                    <add key="SupportsDigitalDamping" value="True"/>
        ///               </appSettings>
        ///            </Configuration>            
        ///      </code>
        /// </para> 
        /// </remarks>
        #region Digital DAmping     
        [Obsolete("Use <instrument>.Definition.SupportsAudiologyFeature instead.")]
        public override bool DigitalDampingOffered
        {
            get
            {
                bool offered = false;

                EngineeringInstrument instrument = (EngineeringInstrument)this;
                // Digital damping is only offered when the model has a digital damper; the setting
                // below can only switch it off, never on for other models.
                if (instrument.Model.ModelData.IsDigitalDamper())
                {
                    // A missing setting means offered; any value other than "True", compared
                    // without regard to case, means not offered.
                    string value = ConfigurationManager.AppSettings["SupportsDigitalDamping"];
                    if (value == null)
                    {
                        offered = true;
                    }
                    else
                    {
                        offered = String.Compare(value, "True", true, CultureInfo.InvariantCulture) == 0;
                    }
                }

                return offered;
            }
        }

        #endregion Digital DAmping
        #endregion Properties

        #region Methods
        /// <summary>
        /// Returns the Firmware version
        /// </summary>
        public override Version GetFirmwareVersion()
        {
            EngineeringInstrument instrument = (EngineeringInstrument)this;
            // The value is read as a decimal whose digits encode the version: integer part is the
            // build, the first two fraction digits the major, the next three the minor. Example:
            // 1.02003 gives Version(1, 2, 3).
            double firmwareVersion = instrument.GetParamValue((MemoryTypeID)560, ParamIdentifier.DSP_ParameterBlockInSync, 0); // HIA_CAL_VER

            // Formatting with exactly five fraction digits and the invariant culture makes the
            // substrings below land at fixed offsets; any other culture could use a comma and
            // IndexOf(".") would return -1.
            string valueRounded = firmwareVersion.ToString("0.00000", CultureInfo.InvariantCulture);
            int periodIndex = valueRounded.IndexOf(".");

            // First part (e.g. 0)
            string build = valueRounded.Substring(0, periodIndex);
            // Two digits after the period form the major part, so a major value above 99 cannot be
            // represented.
            string major = valueRounded.Substring(periodIndex + 1, 2);

            // Last part (e.g. 001)
            string minorString = valueRounded.Substring(periodIndex + 3, 3);
            // The minor part is the third to fifth fraction digits, so its range is 0 to 999.
            int minor = Int32.Parse(minorString, CultureInfo.InvariantCulture);

            Version version = new Version(
                Convert.ToInt32(build, CultureInfo.InvariantCulture),
                Convert.ToInt32(major, CultureInfo.InvariantCulture),
                minor);

            // An all-zero reading is returned as an empty Version(), so callers see an unset
            // version rather than 0.0.0.
            if (version == new Version(0, 0, 0))
            {
                version = new Version();
            }

            return version;
        }
        /// <summary>
        /// Sets crossovers of the given instrument memory to default values.
        /// </summary>
        /// <param name="memoryIndex">Index of the memory to set crossovers to default.</param>
        [System.Reflection.Obfuscation(Exclude = true)] //"Do not remove. The WOM calls this method via a reflection."
        protected override void OnSetCrossoversToDefaults(int memoryIndex)
        {

        }

        /// <summary>
        /// Constructs the derived class' datalog
        /// </summary>
        /// <param name="useSampleLogData">Specifies whether sample log data is used.</param>
        /// <returns>The derived class' datalog</returns>
        public override IDataLog ConstructDataLog(bool useSampleLogData)
        {
            m_dataLog = new RoxoDataLogV1(this, useSampleLogData);
            return m_dataLog;
        }

        /// <summary>
        /// Attaches the given family specific data log to the instrument
        /// </summary>
        /// <param name="deserializedDataLog"></param>
        /// <returns></returns>
        public override IDataLog AttachDataLogToInstrument(IDataLog deserializedDataLog)
        {
            // A null log is rejected here so that m_dataLog is never replaced by null through this
            // path.
            if (deserializedDataLog == null)
                throw new AudiologyException("Deserialized DataLog object is null.");

            //If data has been attached to a datalog because it came from a simulated datalog then construct a new datalog
            //rather than use an existing one.
            if (deserializedDataLog.GetType() == typeof(RoxoDataLogV1))
            {
                // Simulated data is not kept; a fresh log with sample data replaces it. A log of
                // any other type leaves m_dataLog unchanged and the current log is returned.
                if (((RoxoDataLogV1)deserializedDataLog).IsDataSimulated)
                    ConstructDataLog(true);
                else
                    m_dataLog = (RoxoDataLogV1)deserializedDataLog;
            }
            return m_dataLog;
        }



        /// <summary>
        /// Returns the copy fitting aspect for this instrument.
        /// </summary>
        /// <param name="sourceInstrument">The source instrument for the copy fitting operation.</param>        
        /// <returns>The copy fitting aspect for this instrument.</returns>
        protected override CopyFittingMementoAspect GetCopyFittingAspect(IAudiologyInstrument sourceInstrument)
        {
            return new CompositeCopyFittingAspect(
                HIACopyFittingMementoAspect.GetAspectToMaintainActiveFeedbackInterceptState(this),
                new Roxo1DAIModeDataCopyFittingAspect(this),
                HIACopyFittingMementoAspect.GetAspectToMaintainFirmwareBrandingData(this));
        }

        /// <summary>
        /// Returns the DataLog.
        /// </summary>
        /// <returns>DataLog object.</returns>
        public override IDataLog GetDataLog()
        {
            return m_dataLog;
        }

        /// <summary>
        /// Constructs a RecommendationsManager based on the firmware's memories.
        /// </summary>
        /// <param name="dataLog">The instruments dataLog</param>
        /// <returns>A RecommendationsManager</returns>
        public override IRecommendationsManager ConstructRecommendationsManager(IDataLog dataLog)
        {
            return new RoxoRecommendationsManager(this, dataLog);
        }

        /// <summary>
        /// Constructs a RecommendationsManager based on the given firmware memory.
        /// </summary>
        /// <param name="dataLog">The instruments dataLog</param>
        /// <param name="memoryType">The firmware memory which should have the recommendations managed</param>
        /// <returns>A RecommendationsManager for the associated memory</returns>
        public override IRecommendationsManager ConstructRecommendationsManager(IDataLog dataLog,
                                                                                MemoryType memoryType)
        {
            return new RoxoRecommendationsManager(this, dataLog, memoryType);
        }

        /// <summary>
        /// Initiates the beginning of an undo transaction.
        /// </summary>		
        /// <param name="undoRedoText">Friendly text of the adjustment for undo/redo</param>
        internal void InitiateUndoTransactionBegin(string undoRedoText)
        {
            FireUndoTransactionBegin(undoRedoText);
        }

        /// <summary>
        /// Initiates the ending of an undo transaction.
        /// </summary>
        internal void InitiateUndoTransactionEnd()
        {
            FireUndoTransactionEnd();
        }

        /// <summary>
        /// Initiates the roll back of an undo transaction.
        /// </summary>
        internal void InitiateUndoTransactionRollBack()
        {
            FireUndoTransactionRollBack();
        }

        /// <summary>
        /// Fires the event that notifies that an undo transaction has begun.
        /// </summary>
        /// <param name="undoRedoText">Friendly text of the adjustment for undo/redo</param>
        protected override void FireUndoTransactionBegin(string undoRedoText)
        {
            base.FireUndoTransactionBegin(undoRedoText);
        }

        /// <summary>
        /// Fires the event that notifies that an undo transaction has ended.
        /// </summary>
        protected override void FireUndoTransactionEnd()
        {
            base.FireUndoTransactionEnd();
        }

        /// <summary>
        /// Fires the event that notifies that an undo transaction has been rolled back.
        /// </summary>
        protected override void FireUndoTransactionRollBack()
        {
            base.FireUndoTransactionRollBack();
        }

        /// <summary>
        /// Gets the name of H.A.S.I.E.N. file used.
        /// </summary>
        /// <returns>H.A.S.I.E.N. filename.</returns>
        protected override string GetFFUPostProcessingFilename()
        {
            return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Roxo\Current\FFUPostProcessor.xml");
        }

        /// <summary>
        /// Serialize the current instrument data.
        /// </summary>
        /// <param name="serializingFromUndo">specifies the serialization is for undo</param>
        /// <returns>Serialized data.</returns>
        protected override string Serialize(bool serializingFromUndo)
        {
            // Any non-undo serialization through this overload is a full save, never a temporary
            // save.
            if (!serializingFromUndo)
                return Serialize(SerializationType.FullSave);
            else
                return Serialize(SerializationType.Undo);
        }

        /// <summary>
        /// Serialize the current instrument data.
        /// </summary>
        /// <param name="serializationType">Specifies the serialization to use.</param>
        /// <returns>Serialized data.</returns>
        public override string Serialize(SerializationType serializationType)
        {
            EngineeringInstrument instrument = (EngineeringInstrument)this;
            StringBuilder serializedData = new StringBuilder(45000);

            // The section tags and their order form the serialized layout, so adding, renaming or
            // reordering sections changes what a reader of this data must expect.
            serializedData.Append("[SerializedVersion]");
            serializedData.Append("2");

            //Receiver linearicy adjustment serialization
            serializedData.Append("[SerializeReceiverLinearity]");
            serializedData.Append(instrument.SerializeParametersByMemoryType(MemoryTypeID.m_HADSPHWTable));

            //Conditional serialization of memories 2 to 4
            serializedData.Append("[SerializeMemory1]");
            serializedData.Append(instrument.SerializeParametersByMemoryType(MemoryTypeID.m_dspMemoryBlock1));
            // A temporary save only holds memory 1; memories 2 to 4 are written for full saves and
            // undo.
            if(serializationType != SerializationType.TempSave)
            {
                serializedData.Append("[SerializeMemory2]");
                serializedData.Append(instrument.SerializeParametersByMemoryType(MemoryTypeID.m_dspMemoryBlock2));
                serializedData.Append("[SerializeMemory3]");
                serializedData.Append(instrument.SerializeParametersByMemoryType(MemoryTypeID.m_dspMemoryBlock3));
                serializedData.Append("[SerializeMemory4]");
                serializedData.Append(instrument.SerializeParametersByMemoryType(MemoryTypeID.m_dspMemoryBlock4));
            }

            //Global parameter serialization
            serializedData.Append("[SerializeGlobalParameters]");
            serializedData.Append(instrument.SerializeParametersByMemoryType(MemoryTypeID.m_dspInstrumentGlobalParameter));
            
            serializedData.Append("[SerializeGlobalACSParameters]");
            // The global parameters are written twice, the second time in the Wad format under a
            // separate tag.
            serializedData.Append(instrument.SerializeParametersByMemoryType(MemoryTypeID.m_dspInstrumentGlobalParameter,
                                                                             EngineeringInstrument.SerializationParameterFormat.Wad));

            serializedData.Append("[SerializedEngineeringInstrumentIdentityMda]");
            serializedData.Append(instrument.SerializeIdentity());

            serializedData.Append("[LinkedMemories]");
            serializedData.Append(Memories.LinkedMemories.GetState());

            serializedData.Append("[DataLog]");
            IDataLog dataLog = GetDataLog();
            // The tag is written even with no data log, so the section is present but empty.
            if (dataLog != null)
                serializedData.Append(dataLog.SerializeStateData());

            serializedData.Append("[ModelConfigurationData]");
            // The model is told whether this is for undo so it can write the undo form of its
            // data.
            serializedData.Append(Model.Serialize(serializationType == SerializationType.Undo));

            // The reminder date section is only written when the instrument has that adjustment.
            if (Adjustments["ReminderDateInterval"] != null)
            {
                serializedData.Append("[ReminderDate]");
                serializedData.Append( ReminderDateInterval.ToLocalTime().ToString(CultureInfo.InvariantCulture));
            }

            // Self-diagnostic data is only written when the definition supports that feature.
            if (Definition.SupportsAudiologyFeature(Zenrovio.Hia.Audiology.Definition.AudiologyFeature.SelfDiagnostics))
            {
                serializedData.Append("[SerializeSelfDiagnostic]");
                serializedData.Append(SelfDiagnostics.Serialize());
            }

            serializedData.Append("[SerializeFittingSoftwareBlock]");
            serializedData.Append(SerializeAlgorithmVersion(instrument));

            serializedData.Append("[FirmwareConfiguration]");
            serializedData.Append(FirmwareConfig.Serialize());
            
            serializedData.Append("[SerializeFittingData]");
            StringBuilder fittingMDA = new StringBuilder();
            XmlTextWriter fittingWriter = new XmlTextWriter(new StringWriter(fittingMDA, CultureInfo.InvariantCulture));

            // Undo uses its own fitting XML form so that undo data differs from a full save.
            if (serializationType == SerializationType.Undo)
                FittingMDA.WriteXmlForUndo(fittingWriter);
            else
                FittingMDA.WriteXml(fittingWriter);

            serializedData.Append(fittingMDA.ToString());
            fittingMDA = null;
            fittingWriter = null;

            serializedData.Append("[SerializeIdentityMda]");
            StringBuilder identityMDA = new StringBuilder();
            XmlTextWriter identityWriter = new XmlTextWriter(new StringWriter(identityMDA, CultureInfo.InvariantCulture));

            IdentityMDA.WriteXml(identityWriter);

            serializedData.Append(identityMDA.ToString());
            identityMDA = null;
            identityWriter = null;

            // Only undo data has the feedback canceller init flags stripped, so an undo does not
            // restore those flags.
            return (serializationType == SerializationType.Undo)
                ? RemoveParametersToBeExcludedDuringAnUndo(serializedData.ToString())
                : serializedData.ToString();
        }

        /// <summary>
        /// Reserializes the data that has been serialized with the current serializer version so that it can be deserialized.
        /// The difference between this function and the ConvertXNetSerializedDataForDeserialization is that this function 
        /// does not involve converting the serialized data from .NET to C++ size or vice versa.
        /// </summary>
        /// <param name="serializedData">Instrument's data serialized with current serializer verison.</param>
        /// <returns>Data ready to be deserialized.</returns>
        protected override string Reserialize(string serializedData)
        {
            return serializedData;
        }
        /// <summary>
        /// Gets Raw Playable ranges for a Card/Fac CIC Instrument
        /// </summary>
        /// <param name="rawUpperLimit">Upeer Limit</param>
        /// <param name="rawLowerLimit">Lower Limit</param>
        public override void GetRawPlayableRangesForInSituByInstrumentConfig(out Curve rawUpperLimit, out Curve rawLowerLimit)
        {
            EngineeringInstrument instrument = (EngineeringInstrument)this;
            // Use a copy of array so that we can remove some values without
            // modifying FrequencySetProvider::AudiometerPlayableFrequencies.
            Zenrovio.Hia.Audiology.Definition.ShellCode shellCode = Definition.AudiologyInstrumentConfig.ShellCode;
            int[] playableFrequencies = null;
            // For this high-power shell, frequencies below 1000 Hz are dropped from the playable
            // set. Where drops the items into a new array, so the provider's array is not changed.
            if (shellCode == Zenrovio.Hia.Audiology.Definition.ShellCode.R_SPCTSeriesHighPower)
            {
                playableFrequencies = Model.FrequencySetProvider.AudiometerPlayableFrequencies.Where(f => (f) >= 1000).ToArray();
            }
            else
            {
                // Here the provider's array is used directly and is only read in the loop below.
                playableFrequencies = Model.FrequencySetProvider.AudiometerPlayableFrequencies;
            }
            rawUpperLimit = new Curve();
            rawLowerLimit = new Curve();
            //ModelData objects can be buggy so use the instrument's model
            SortedList<int, double> cic1kValueSet = null;
            try
            {
                // A failure to read the value set is ignored; the finally block then supplies a
                // fallback.
                cic1kValueSet = instrument.Model.ModelData.GetValueSet(ModelDataComponent.AudioSPL2CouplerOR1k);
            }
            catch
            {
                //ignores this error and assume mgt 5 cm3.
            }
            finally
            {
                // Whatever happened above, the set ends up holding a 1000 Hz entry, falling back
                // to AudiometerNoiseFloor, so the lookup in the loop cannot fail.
                if (cic1kValueSet == null)
                    cic1kValueSet = new SortedList<int, double>(1);
                if (!cic1kValueSet.ContainsKey(1000))
                    cic1kValueSet.Add(1000, AudiometerNoiseFloor);
            }
            for (int i = 0; i < playableFrequencies.Length; i++)
            {
                // The upper limit is the coupler SPL at each frequency for memory 1 with an input
                // of 200.0, converted to HL at that frequency.
                double outputELP = ((IModelCalculation)instrument.Model).GetResultValue(ModelCalculationType.AcousticOutput, MemoryTypeID.m_dspMemoryBlock1, playableFrequencies[i], 200.0);
                rawUpperLimit.Add(playableFrequencies[i], Corrections.FromSPLToHL(playableFrequencies[i], outputELP));
                // The lower limit is flat: the same 1000 Hz value converted at 1000 Hz is used for
                // every frequency.
                rawLowerLimit.Add(playableFrequencies[i], Corrections.FromSPLToHL(1000, cic1kValueSet[1000]));
            }
        }


        /// <summary>
        /// [For Fitting UI use]
        /// Gets equivalent DSP channel from given frequency. Since the get/set data in memory bank are in DSP frequency, it is useful before we let fitting UI talk to firmware.
        /// Since the DSP channels are not located/used uniformly, but close after discussing with engineers we implement this function instead of a baked list.
        /// </summary>
        /// <param name="freq">Frequency to get corresponding dsp channel form.</param>
        /// <returns>DSP channel center frequency in Hz.</returns>
        public override int GetDSPChannelFromFrequency(int freq)
        {
            int dspFreq = 0;

            // Maps a frequency to a channel index, not a frequency, despite the return
            // description. Bands are 1000 Hz wide centred on whole kHz: e.g. 1000 gives 2, 2749
            // gives 3, and anything from 5750 up gives 7; negatives give 0.
            if (freq < 250)
                dspFreq = 0;
            else if (freq < 750)
                dspFreq = 1;
            else if (freq < 1750)
                dspFreq = 2;
            else if (freq < 2750)
                dspFreq = 3;
            else if (freq < 3750)
                dspFreq = 4;
            else if (freq < 4750)
                dspFreq = 5;
            else if (freq < 5750)
                dspFreq = 6;
            else
                dspFreq = 7;

            return dspFreq;
        }

        private static string RemoveParametersToBeExcludedDuringAnUndo(string serializedData)
        {
            // Both flags are removed by ID from the whole serialized text.
            string serializedDataNotForUndo = RemoveParameterString("<Parameter ID=\"FBCInitAttempted\"", serializedData); 
            serializedDataNotForUndo = RemoveParameterString("<Parameter ID=\"FBCInitializationComplete\"", serializedDataNotForUndo);            
            return serializedDataNotForUndo;
        }

        private static string RemoveParameterString(string searchParam, string serializedData)
        {
            // The lazy match with Singleline removes from the tag start to the nearest "/>", even
            // across line breaks; each occurrence is removed, and the match assumes the parameter
            // element is self-closing.
            string searchParamWithEnd = searchParam + ".*?/>";
            string serializedDataNotForUndo =  Regex.Replace(serializedData, searchParamWithEnd, string.Empty, RegexOptions.Singleline);
            return serializedDataNotForUndo;
        }

            /// <summary>
            /// Sets memory environments for all memories and sets all memory environment specific parameters to those memory environments.
            /// </summary>
        protected override void SetEnvironmentRulesAndGainsForManufacturing()
        {
            // Every memory is first reset to the Normal environment before the feature-specific
            // gains and environments are applied.
            FeatureOfAI featureOfAI = FeatureFor(Definition.CircuitDefinition);
            foreach (IMemory memory in this.Memories)
            {
                SetHIAMemoryEnvironment(memory.MemoryIndex, MemoryEnvironment.Normal);
            }
            // This extra -5 dB in memory 1 applies only to style 1 with a 120/55 matrix, a Back
            // feature and one of the listed families, and is applied before, and kept alongside,
            // any gain set by the switch below.
            if (Definition.AudiologyInstrumentConfig.StyleID == 1 &&
                Definition.AudiologyInstrumentConfig.Matrix.Output == 120 &&
                Definition.AudiologyInstrumentConfig.Matrix.Gain == 55 &&
                featureOfAI.HasFlag(FeatureOfAI.Back))
            {
                if (Definition.AudiologyInstrumentConfig.ProductFamily.Equals(Audiology.Definition.ProductFamily.BTE50BE) ||
                    Definition.AudiologyInstrumentConfig.ProductFamily.Equals(Audiology.Definition.ProductFamily.BTE50EX) ||
                    Definition.AudiologyInstrumentConfig.ProductFamily.Equals(Audiology.Definition.ProductFamily.BTE50FX) ||
                    Definition.AudiologyInstrumentConfig.ProductFamily.Equals(Audiology.Definition.ProductFamily.BTE50HP) ||
                    Definition.AudiologyInstrumentConfig.ProductFamily.Equals(Audiology.Definition.ProductFamily.BTE50L))
                    { SetdBGainInMemory(1, -5); }
            }
            // Memory indexes here are zero-based from memory 1 of the switch sets; each listed
            // feature combination must match exactly, as flags are compared as a whole value.
            switch (featureOfAI)
            {
                case FeatureOfAI.FrontAD:
                    {
                        SetdBGainInMemory(1, -8);
                        SetdBGainInMemory(2, -16);
                        SetdBGainInMemory(3, -8);
                        break;
                    }
                case FeatureOfAI.FrontAD | FeatureOfAI.SpeechBooster:
                    {
                        SetdBGainInMemory(2, -8);
                        break;
                    }
                case FeatureOfAI.FrontAD | FeatureOfAI.AdvancedIntelligence:
                    {
                        SetdBGainInMemory(1, -8);
                        SetdBGainInMemory(2, -16);
                        SetdBGainInMemory(3, -8);
                        break;
                    }
                case FeatureOfAI.FrontAD | FeatureOfAI.Back:
                    {
                        SetdBGainInMemory(2, -8);
                        SetdBGainInMemory(3, -16);
                        break;
                    }
                case FeatureOfAI.FrontAD | FeatureOfAI.Back | FeatureOfAI.AdvancedIntelligence:
                    {
                        SetdBGainInMemory(2, -8);
                        SetdBGainInMemory(3, -8);
                        break;
                    }
                case FeatureOfAI.Front | FeatureOfAI.AdvancedIntelligence:
                    {
                        SetdBGainInMemory(1, -8);
                        break;
                    }
                case FeatureOfAI.Front | FeatureOfAI.Back | FeatureOfAI.AdvancedIntelligence:
                    {
                        SetdBGainInMemory(2, -8);
                        break;
                    }
                case FeatureOfAI.FrontAD | FeatureOfAI.FrontAD_FrontAD:
                    {
                        SetdBGainInMemory(2, -8);
                        SetdBGainInMemory(3, -16);
                        break;
                    }
                // These combinations need no gain change but still fall through to syncing and
                // environment setting.
                case FeatureOfAI.DAI:
                case FeatureOfAI.FrontAD | FeatureOfAI.Back | FeatureOfAI.SpeechBooster:
                case FeatureOfAI.Front | FeatureOfAI.FrontAD_Back:
                case FeatureOfAI.Front | FeatureOfAI.Back | FeatureOfAI.FrontAD_Back:
                    {
                        break;
                    }
                case FeatureOfAI.FrontAD | FeatureOfAI.Back | FeatureOfAI.FrontAD_FrontAD:
                    {
                        SetdBGainInMemory(3, -8);
                        break;
                    }
                // Any unlisted feature combination stops here, so neither the adjustments sync nor
                // the memory environment sync below runs.
                default:
                    return;
            }

            // Adjustments are synced after the gains are written and before environments change,
            // so environment handling starts from the new gains.
            SyncAdjustmentsWithUntrustedParameters();

            switch (featureOfAI)
            {
                case FeatureOfAI.FrontAD | FeatureOfAI.SpeechBooster:
                    {
                        SetHIAMemoryEnvironment(1, MemoryEnvironment.NormalOffset0db);
                        SetHIAMemoryEnvironment(3, MemoryEnvironment.Speech);
                        break;
                    }
                case FeatureOfAI.FrontAD | FeatureOfAI.AdvancedIntelligence:
                case FeatureOfAI.FrontAD | FeatureOfAI.Back | FeatureOfAI.AdvancedIntelligence:
                    {
                        SetHIAMemoryEnvironment(3, MemoryEnvironment.SpeechInNoise);
                        break;
                    }
                case FeatureOfAI.FrontAD | FeatureOfAI.Back | FeatureOfAI.SpeechBooster:
                    {
                        SetHIAMemoryEnvironment(2, MemoryEnvironment.NormalOffset0db);
                        SetHIAMemoryEnvironment(3, MemoryEnvironment.Speech);
                        break;
                    }
                case FeatureOfAI.Front | FeatureOfAI.AdvancedIntelligence:
                    {
                        SetHIAMemoryEnvironment(1, MemoryEnvironment.SpeechInNoise);
                        break;
                    }
                case FeatureOfAI.Front | FeatureOfAI.FrontAD_Back:
                    {
                        SetHIAMemoryEnvironment(1, MemoryEnvironment.Speech);
                        break;
                    }
                case FeatureOfAI.Front | FeatureOfAI.Back | FeatureOfAI.FrontAD_Back:
                    {
                        SetHIAMemoryEnvironment(2, MemoryEnvironment.NormalOffset0db);
                        break;
                    }
                case FeatureOfAI.FrontAD | FeatureOfAI.FrontAD_FrontAD:
                    {
                        SetHIAMemoryEnvironment(1, MemoryEnvironment.NormalOffset0db);
                        break;
                    }
                case FeatureOfAI.FrontAD | FeatureOfAI.Back | FeatureOfAI.FrontAD_FrontAD:
                    {
                        SetHIAMemoryEnvironment(2, MemoryEnvironment.NormalOffset0db);
                        break;
                    }
                // Combinations without an environment change also return here and skip the
                // environment sync, including FrontAD alone and DAI.
                default:
                    return;
            }
            // The sync is called once through memory 0 and covers all memory environments at once.
            HIAMemory hiaMemory = this.Memories[0] as HIAMemory;
            hiaMemory.SyncAllMemoryEnvironmentsAtOnce();
        }

        /// <summary>
        /// Override Internal method. This method will set the adjustment level for the noise thresholds to the right position.
        /// To set all adjustments for the threshold that mimic the Mini XG, set to on automatic. Otherwise, make sure
        /// the adjustments reflect the expected stripped down irb demo application. Threshold tests in irb demo do not depend
        /// on memory environment.
        /// </summary>
        /// <param name="memoryIndex">Represents memory index on which to set the threshold adjustements to default</param>
        protected override void SetThresholdsToDefault(int memoryIndex)
        {
            //For Low Threshold with LTASS
            if (this.Memories[memoryIndex].Adjustments["ThresholdSpectrumType"] != null)
            {
                ((IPositionAdjustment)this.Memories[memoryIndex].Adjustments["ThresholdSpectrumType"]).Position = 0;//0th index represents LTASS
            }

            // The same variable is reused for each adjustment; each one is optional and only set
            // when present in this memory.
            IAdjustment adjustment = this.Memories[memoryIndex].Adjustments["ThresholdLowFrequencyFlat"];
            //Set low and high F flat thresholds to center if supported
            if (adjustment != null)
            {
                ((IPositionAdjustment)adjustment).Position = ((HIAThresholdFrequencyFlatAdjustmentBase)adjustment).GetDefaultPosition();
            }

            adjustment = this.Memories[memoryIndex].Adjustments["ThresholdHighFrequencyFlat"];
            if (adjustment != null)
            {
                ((IPositionAdjustment)adjustment).Position = ((HIAThresholdFrequencyFlatAdjustmentBase)adjustment).GetDefaultPosition();
            }

            //Although not currently needed since the SetChannelAdjustmentsToDefault will set each channel,
            //this sets the individual low threshold so that the <MemoryID>_LowThres<DSPChanNo> flags are set
            //properly.
            foreach (IChannel channel in this.Memories[memoryIndex].Channels)
            {
                // Channels lacking the LowThreshold adjustment are skipped.
                adjustment = channel.Adjustments["LowThreshold"];
                if (adjustment != null)
                {
                    ((IPositionAdjustment)adjustment).Position = ((HIALowThresholdAdjustment)adjustment).GetDefaultLTASSPosition();
                }
            }
        }
        #endregion Methods

        #region Properties
        internal bool IsChinaK13
        {
            get
            {
                // Style 18 with one of three design group and product line pairs and a "132/65"
                // matrix counts as this variant; the nesting is just an OR of the three pairs.
                if (Definition.AudiologyInstrumentConfig.StyleID == 18)
                {
                    if (Definition.AudiologyInstrumentConfig.DesignGroupID != 1718 || Definition.AudiologyInstrumentConfig.ProductLineIncludeID != 9641 || !Definition.AudiologyInstrumentConfig.Matrix.ToString().Equals("132/65", StringComparison.Ordinal))
                    {
                        if (Definition.AudiologyInstrumentConfig.DesignGroupID != 1717 || Definition.AudiologyInstrumentConfig.ProductLineIncludeID != 12484 || !Definition.AudiologyInstrumentConfig.Matrix.ToString().Equals("132/65", StringComparison.Ordinal))
                        {
                            return Definition.AudiologyInstrumentConfig.DesignGroupID == 1719 && Definition.AudiologyInstrumentConfig.ProductLineIncludeID == 12486 && Definition.AudiologyInstrumentConfig.Matrix.ToString().Equals("132/65", StringComparison.Ordinal);
                        }
                    }
                    return true;
                }
                return false;
            }
        }
        internal bool IsChinaJ675
        {
            get
            {
                // Style 17 with a "135/75" matrix and one of three design group and product line
                // pairs. The product line IDs reused here are those of the K13 variants.
                if (Definition.AudiologyInstrumentConfig.StyleID == 17)
                {
                    if (Definition.AudiologyInstrumentConfig.DesignGroupID != 1721 || Definition.AudiologyInstrumentConfig.ProductLineIncludeID != 9641 || !Definition.AudiologyInstrumentConfig.Matrix.ToString().Equals("135/75", StringComparison.Ordinal))
                    {
                        if (Definition.AudiologyInstrumentConfig.DesignGroupID != 1720 || Definition.AudiologyInstrumentConfig.ProductLineIncludeID != 12484 || !Definition.AudiologyInstrumentConfig.Matrix.ToString().Equals("135/75", StringComparison.Ordinal))
                        {
                            return Definition.AudiologyInstrumentConfig.DesignGroupID == 1722 && Definition.AudiologyInstrumentConfig.ProductLineIncludeID == 12486 && Definition.AudiologyInstrumentConfig.Matrix.ToString().Equals("135/75", StringComparison.Ordinal);
                        }
                    }
                    return true;
                }
                return false;
            } 
        }
        #endregion properties
    }
}
