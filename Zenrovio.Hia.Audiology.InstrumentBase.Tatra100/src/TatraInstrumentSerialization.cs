/*
 * Captures a Tatra instrument's state into one TatraSerializationObject, with one public Serialize
 * method per data area. The serializer holds the same instrument twice: as its Tatra type for
 * audiology data such as the fitting MDA, model, memories and self-learning, and as an
 * EngineeringInstrument for firmware parameter blocks. Many methods hand a memory type to
 * SerializeDigitalParameterStates, which reads every parameter in that block and stores the values
 * under that memory type in the shared DigitalParameterStates dictionary. Feature methods first
 * check that the instrument or its definition has the feature, so unsupported blocks are left out.
 * Callers run the Serialize methods they need and then read SerializationObject.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    /// <summary>
    /// Each instance fills a single SerializationObject. The digital-state dictionary rejects a
    /// repeated key, so each memory type can be captured only once per instance, and a new
    /// serializer is needed for each snapshot.
    /// </summary>
    internal class ObjectTatraInstrumentSerializer : ITatraInstrumentSerializer
    {
        private Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.TatraInstrument m_tatraInstrument;
        private Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument m_engineeringInstrument;
        /// <summary>
        /// Created in the constructor and filled piece by piece by the Serialize methods; callers
        /// only get read access.
        /// </summary>
        public TatraSerializationObject SerializationObject { get; private set; }
        /// <summary>
        /// Used only by SerializeBluetoothBlocks, to turn CM3 indices into memory types.
        /// </summary>
        SerializationHelper _serializationHelper;
        public ObjectTatraInstrumentSerializer(Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.TatraInstrument tatraInstrument, SerializationHelper serializationHelper)
        {
            this.m_tatraInstrument = tatraInstrument;
            // Goes through HIAInstrument to reach the engineering view of the same object, so the
            // constructor succeeds only if the instrument passed in really is an
            // EngineeringInstrument at runtime.
            this.m_engineeringInstrument = (Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument)(Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument)tatraInstrument;
            this._serializationHelper = serializationHelper;
            this.SerializationObject = new TatraSerializationObject();
        }
        /// <summary>
        /// Shared worker behind most of the block methods. It walks the block's parameter
        /// definitions in list order and reads each current value from the engineering instrument
        /// by memory type, parameter id and channel. For example, a block with three definitions on
        /// channels 0, 0 and 1 yields a three-entry array in that same order. Channel is stored as
        /// an int.
        /// </summary>
        private void SerializeDigitalParameterStates(MemoryTypeID memType)
        {
            List<TatraSerializationObject.ParameterState> parameterStates = new List<TatraSerializationObject.ParameterState>();
            Zenrovio.Hia.Engineering.Firmware.Interfaces.IParameterCollection collection = this.m_engineeringInstrument.FirmwareData.GetParameterCollection(memType);
            // If the block has no parameter collection, an empty array is still stored. The key
            // therefore appears even when nothing was read.
            if (collection != null)
            {
                foreach (Zenrovio.Hia.Engineering.Firmware.Interfaces.IParamDefinition def in collection.ParameterDefinitionList)
                {
                    parameterStates.Add(
                            new TatraSerializationObject.ParameterState
                            {
                                Channel = (int)def.Channel,
                                MemoryType = memType,
                                ParamID = def.ParameterIdentifier,
                                Value = this.m_engineeringInstrument.GetParamValue(memType, def.ParameterIdentifier, (int)def.Channel)
                            });
                }
            }
            // Dictionary.Add throws ArgumentException on a duplicate key. Calling, say,
            // SerializeMemory1 twice on the same instance, or two methods that resolve to the same
            // memory type, fails on the second call.
            this.SerializationObject.DigitalParameterStates.Add(memType, parameterStates.ToArray());
        }
        /// <summary>
        /// Has no body, so calling it records nothing and leaves SerializationObject unchanged. The
        /// same holds for every other empty Serialize method in this class.
        /// </summary>
        public void SerializeInstrumentBuilderInputs()
        {
        }
        public void SerializeAudiologyIdentity()
        {
        }
        public void SerializeFirmwareConfig()
        {
        }
        public void SerializeFirmwareVersion()
        {
        }
        /// <summary>
        /// Writes the fitting MDA as XML text into FittingMDA. The flag chooses between the
        /// undo-specific writer and the general one.
        /// </summary>
        public void SerializeFittingMda(bool serializeForUndo)
        {
            StringBuilder sb = new StringBuilder();

            // The StringWriter uses the invariant culture as its format provider, so the XML text
            // in the StringBuilder does not depend on the machine's locale.
            XmlTextWriter writer = new XmlTextWriter(new StringWriter(sb, CultureInfo.InvariantCulture));
            if (serializeForUndo)
            {
                this.m_tatraInstrument.FittingMDA.WriteXmlForUndo(writer);
            }
            else
            {
                ((Zenrovio.Hia.IManufacturerDataArea)this.m_tatraInstrument.FittingMDA).WriteXml(writer);
            }

            // Takes the text from the StringBuilder, not from the writer, so the result holds only
            // what has reached the StringBuilder by this point.
            this.SerializationObject.FittingMDA = sb.ToString();
        }
        public void SerializeMicAndRecvrCalibExtensionData()
        {
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_REC_CALIB);
        }
        public void SerializeFirmwareFeatureVersions()
        {
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_FIRM_FEAT_VER);
        }

        public void SerializeSurfWirelessConfiguration()
        {
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_WIRELESS_COMM);
        }
        public void SerializeReceiverLinearity()
        {
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_RECEIVER_LINEARITY);
        }

        #region Fitting Memory Serialization
        public void SerializeMemory1()
        {
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_MEM_1);
        }
        public void SerializeMemory2()
        {
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_MEM_2);
        }
        public void SerializeMemory3()
        {
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_MEM_3);
        }
        public void SerializeMemory4()
        {
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_MEM_4);
        }
        public void SerializeMemory5()
        {
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_MEM_5);
        }
        public void SerializeMemory6()
        {
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_MEM_6);
        }
        #endregion

        #region Global Settings
        public void SerializeGlobalParameters_Digital()
        {
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_SYSTEM);
        }
        /// <summary>
        /// Unlike the digital path, this iterates the instrument's parameter wrappers for the
        /// system block. It keeps only parameters the acoustic translator reports as acoustic, and
        /// takes each value and memory type from the wrapper itself.
        /// </summary>
        public void SerializeGlobalParameters_Acoustic()
        {
            List<TatraSerializationObject.ParameterState> parameterStates = new List<TatraSerializationObject.ParameterState>();
            Zenrovio.Hia.Engineering.Instrument.InstrumentParameterWrappers collection = this.m_engineeringInstrument.GetInstrumentParameters(MemoryTypeID.MEM_TYPE_SYSTEM);
            if (collection != null)
            {
                foreach (var def in collection)
                {
                    if (this.m_engineeringInstrument.AcousticParameterTranslator.IsAcoustic(def.ParamId))
                    {

                        parameterStates.Add(
                            new TatraSerializationObject.ParameterState
                            {
                                Channel = (int)def.Channel,
                                MemoryType = def.MemType,
                                ParamID = def.ParamId,
                                Value = def.Value
                            });
                    }
                }
            }
            // Replaces the whole array rather than adding to a dictionary, so repeated calls are
            // allowed and the last call wins. An absent collection gives an empty array.
            this.SerializationObject.AcousticGlobalParameterStates = parameterStates.ToArray();
        }
        /// <summary>
        /// When the definition lacks SelfLearning, nothing is assigned and SelfLearningStates keeps
        /// its default of null. This is different from an empty array, which means the feature is
        /// supported but no memory had self-learning data.
        /// </summary>
        public void SerializeSelfLearningStates()
        {
            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
            {
                List<TatraSerializationObject.SelfLearningState> states = new List<TatraSerializationObject.SelfLearningState>();
                foreach (Zenrovio.Hia.Audiology.Instrument.IMemory memory in this.m_tatraInstrument.GetAllMemories())
                {
                    // Memories without a SelfLearning object are skipped, so MemoryIndex values
                    // can have gaps. For example, if only memories 1 and 3 have data, the array
                    // has two entries.
                    if (memory.SelfLearning != null)
                    {
                        var state = new TatraSerializationObject.SelfLearningState()
                        {
                            MemoryIndex = memory.MemoryIndex,
                            SelfLearningData = memory.SelfLearning.SerializeStateData()
                        };
                        states.Add(state);
                    }
                }

                SerializationObject.SelfLearningStates = states.ToArray();
            }
        }

        public void SerializeEngineeringIdentity()
        {
        }

        public void SerializeLinkedMemories()
        {
            // Stores the linked-memories state as the string returned by GetState.
            SerializationObject.LinkedMemories = this.m_tatraInstrument.Memories.LinkedMemories.GetState();
        }
        public void SerializeDataLog()
        {
        }

        public void SerializeModel(bool serializeForUndo)
        {
            // The undo flag is passed through to the model's own Serialize, which produces the
            // stored string.
            this.SerializationObject.Model = this.m_tatraInstrument.Model.Serialize(serializeForUndo);
        }

        public void SerializeReminderInterval()
        {
            // Copies the instrument's ReminderDateInterval value as it is.
            this.SerializationObject.ReminderInterval = this.m_tatraInstrument.ReminderDateInterval;
        }

        public void SerializeSelfDiagnostics()
        {
        }

        #endregion

        #region Feature Serialization

        /// <summary>
        /// Captures three blocks: the CM3 block, and the wireless-information blocks the helper
        /// maps from active CM3 indices 1 and 2, passed as doubles. If any two of these resolve to
        /// the same memory type, the dictionary rejects the second.
        /// </summary>
        public void SerializeBluetoothBlocks()
        {
            this.SerializeDigitalParameterStates(_serializationHelper.GetCM3Block());
            this.SerializeDigitalParameterStates(_serializationHelper.ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(1d));
            this.SerializeDigitalParameterStates(_serializationHelper.ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(2d));
        }

        public void SerializeAutoAcclimatizationLog()
        {
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_ACCLIMATIZATION);
        }

        public void SerializeOCLMaxThreshold()
        {
            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.OCLMaxThreshold))
            {
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_OCL_MAX_THRESHOLD);
            }
        }
        public void SerializeIndicatorBlocks()
        {
            // Runs only with the MMI feature. Only indicator blocks for which MemoryBlockExists
            // returns true are captured, a check the other block methods do not make.
            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MMI))
            {
                foreach (var kvp in Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.CommonAdjustmentFunctions.Tesla.GetGen3IndicatorBlocks().Where(m => m_engineeringInstrument.FirmwareData.MemoryBlockExists(m)))
                {
                    this.SerializeDigitalParameterStates(kvp);
                }
            }
        }
        /// <summary>
        /// Captures the five accessory blocks with no feature check. A missing block is stored as
        /// an empty array.
        /// </summary>
        public void SerializeBluetoothAccessoryBlocks()
        {
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_TSM);
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_TV1);
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_TV2);
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_TV3);
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_TV4);
        }

        public void SerializeStreamSettingsPerInputTypeBlocks()
        {
            // Only for product families that pass IsRomeOrNewer2_4GHZ. Otherwise none of the
            // seventeen blocks below is captured.
            if (this.m_tatraInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ())
            {
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_TN_PHONE);
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_TN_WAVE);
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_TN_MEDIA);
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_TN_MIC);

                // Twelve blocks in a grid of T1 to T3 by M1 to M4, captured row by row.
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_T1_M1);
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_T1_M2);
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_T1_M3);
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_T1_M4);
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_T2_M1);
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_T2_M2);
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_T2_M3);
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_T2_M4);
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_T3_M1);
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_T3_M2);
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_T3_M3);
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_T3_M4);

                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_TN_CALLER);
            }
        }

        public void SerializePairedDeviceTypes()
        {
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_PAIRED_DEVICE);
        }

        /// <summary>
        /// The IMU block is captured whenever this method runs. The health and fitness profile
        /// block is added only when the instrument has FallPrediction.
        /// </summary>
        public void SerializeIMUBlocks()
        {
            this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_IMU);
            if (this.m_tatraInstrument.Has(AudiologyFeature.FallPrediction))
            {
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_HEALTH_AND_FITNESS_PROFILE);
            }
        }

        public void SerializeFallEmergencyBlocks()
        {
            if (this.m_tatraInstrument.Has(AudiologyFeature.FallEmergency))
            {
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_FALLDETECTION);
            }
        }

        public void SerializeBlocksForCloud()
        {
        }

        public void SerializeNFMIPairedDeviceBlocks()
        {
            if (this.m_tatraInstrument.Has(AudiologyFeature.NearFieldMagneticInduction))
            {
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_BT_NFMI_PAIRED_DEVICE);
            }
        }

        public void SerializeAutoSleepWakeBlocks()
        {
            if (this.m_tatraInstrument.Has(AudiologyFeature.AutoSleep))
            {
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_AUTO_SLEEP_WAKE);
            }
        }

        /// <summary>
        /// The set of scenario blocks depends on the product family, so different families can
        /// produce different dictionary keys.
        /// </summary>
        public void SerializeODATScenarioBlocks()
        {
            if (this.m_tatraInstrument.Has(AudiologyFeature.OnDemandAdaptiveTuning))
            {
                foreach (var memoryTypeID in Hia.Adjustments.CommonAdjustmentFunctions.GetAdaptiveTuningScenarioBlocks(this.m_tatraInstrument.Definition.AudiologyInstrumentConfig.ProductFamily))
                {
                    this.SerializeDigitalParameterStates(memoryTypeID);
                }
            }
        }

        public void SerializeCustomTinnitusDataBlocks()
        {
            if (this.m_tatraInstrument.Has(AudiologyFeature.CustomTinnitusStorage))
            {
                this.SerializeDigitalParameterStates(MemoryTypeID.MEM_TYPE_CUSTOM_TINNITUS_DATA);
            }
        }
        /// <summary>
        /// GetContextualUIBlocks must return a List, because ForEach is a List method. Each entry
        /// goes through the same worker as the other blocks.
        /// </summary>
        public void SerializeContextualUIDataBlocks()
        {
           if (this.m_tatraInstrument.Has(AudiologyFeature.ContextualUI))
            {
                Hia.Adjustments.CommonAdjustmentFunctions.GetContextualUIBlocks().ForEach(memoryTypeID =>
                {
                    SerializeDigitalParameterStates(memoryTypeID);
                });
            }
        }
        #endregion
    }

    #region Tatra Serialization Classes

    /// <summary>
    /// Plain container of captured data. Members stay at their defaults (null, or the default
    /// DateTime for ReminderInterval) until the matching Serialize method runs.
    /// </summary>
    internal class TatraSerializationObject
    {
        /// <summary>
        /// One captured parameter value, identified by memory type, parameter id and channel.
        /// </summary>
        public struct ParameterState
        {
            public Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID MemoryType;
            public Zenrovio.Hia.Engineering.Firmware.ParamIdentifier ParamID;
            public int Channel;
            public double Value;
        }

        public string FittingMDA { get; set; }
        /// <summary>
        /// A public field initialised at construction, so it is never null and callers can add to
        /// it without checking. Keys are memory types; each value is the array captured for that
        /// block.
        /// </summary>
        public Dictionary<MemoryTypeID, ParameterState[]> DigitalParameterStates = new Dictionary<MemoryTypeID, ParameterState[]>();
        public ParameterState[] AcousticGlobalParameterStates { get; set; }
        public string LinkedMemories { get; set; }
        public string Model { get; set; }
        public DateTime ReminderInterval { get; set; }

        /// <summary>
        /// Self-learning data for one memory, stored in the string form produced by
        /// SerializeStateData and tagged with that memory's MemoryIndex.
        /// </summary>
        public struct SelfLearningState
        {
            public int MemoryIndex;
            public string SelfLearningData;
        }

        public SelfLearningState[] SelfLearningStates { get; set; }
    }

    #endregion
}
