/*
 * Builds the data-log figures for one memory of an instrument, either by reading firmware
 * parameters through the engineering instrument or by filling fixed sample values, and writes or
 * restores them as XML. The internal constructor sets the channel count and prepares the input
 * level decibel table, then runs LoadSampleData or LoadData. Both fill the same tick, percentage
 * and per-channel gain reduction fields. For the AllMemories type, LoadData instead weights the
 * parent data log's other memories by its MemoryPercentage, so those memories should already hold
 * loaded values. WriteToXml and ReadFromXml use matching element names, and reading accepts them
 * in any order.
 */
using System;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering;
using System.Xml;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
	public partial class RoxoDataLogMemoryV1 : InstrumentDataLogMemoryV1
    {
        #region Constructor

		/// <summary>
		/// Constructor exists for deserialization.
		/// </summary>
		/// <param name="parentDataLog"></param>
		public RoxoDataLogMemoryV1(RoxoDataLogV1 parentDataLog)
        {			
        	// Only the parent link is set here. The channel count keeps its default and the
        	// decibel table is not initialised, so this object's values come only from a later
        	// ReadFromXml call.
        	m_parentDataLog = parentDataLog;
        }

        /// <summary>
        /// The instrument and memory type are stored before any loading because LoadSampleData
        /// reads both. LoadData needs the parent link when this is the AllMemories memory. With
        /// useSampleLogData false, a null instrument throws AudiologyException; with true, the
        /// instrument is optional.
        /// </summary>
        internal RoxoDataLogMemoryV1(IAudiologyInstrument ai, bool useSampleLogData, MemoryType memoryType, RoxoDataLogV1 parentDataLog)
        {
            _instrument = ai;
            m_memoryType = memoryType;
            m_parentDataLog = parentDataLog;

            if (!useSampleLogData)
            {
                if (ai == null)
                {
                    throw new AudiologyException("Valid Instrument not provided when attempting to create RoxoDataLogMemoryV1.");
                }
                // The channel count comes from the instrument's first memory and sizes every
                // per-channel gain reduction array allocated later.
                m_numberOfChannels = ai.Memories[0].Channels.Count;
            }
            else
            {
                if (ai != null)
                {
                    // Sample data still follows the instrument's channel count when an instrument
                    // is given.
                    m_numberOfChannels = ai.Memories[0].Channels.Count;
                }
                else
                {
                    // Without an instrument the sample gain reduction tables get eight channels,
                    // so their eight-channel entries are filled.
                    m_numberOfChannels = 8;
                }
            }

            // The decibel table must be ready before loading, since LoadData weights each input
            // level band by m_firmwareInputLevelDecibels when it computes the average input level.
            InitializeFirmwareInputLevelDecibels();

            if (useSampleLogData)
            {
                LoadSampleData();
            }
            else
            {
                LoadData(ai);
            }
        }

        #endregion

        #region Serialization/Deserialization

        /// <summary>
        /// Every field goes into one Roxo1DataLogMemoryV1 element. Scalars become child elements
        /// named after their fields and enums are written as their integer values. Each gain
        /// reduction array becomes a container holding a Length element, then one value element per
        /// entry. All four arrays must be non-null here because their Length is read; both loaders
        /// allocate them.
        /// </summary>
        public override void WriteToXml(XmlWriter writer)
        {
            writer.WriteStartElement("Roxo1DataLogMemoryV1");
            // The memory type is stored as its integer, so stored files depend on the enum's
            // numeric values staying the same.
            writer.WriteElementString("m_memoryType", XmlConvert.ToString((int)m_memoryType));
            writer.WriteElementString("m_volumeControlPosition", XmlConvert.ToString(m_volumeControlPosition));
            writer.WriteElementString("m_isVolumeControlPositionValid", XmlConvert.ToString(m_isVolumeControlPositionValid));
            // XmlConvert writes culture-invariant text, so the values read back the same whatever
            // the machine's locale.
            writer.WriteElementString("m_averageInputLevel", XmlConvert.ToString(m_averageInputLevel));
            writer.WriteElementString("m_omniDirectionalPercentage", XmlConvert.ToString(m_omniDirectionalPercentage));
            writer.WriteElementString("m_directionalPercentage", XmlConvert.ToString(m_directionalPercentage));
            writer.WriteElementString("m_noiseManagementPercentage", XmlConvert.ToString(m_noiseManagementPercentage));
            writer.WriteElementString("m_expansionPercentage", XmlConvert.ToString(m_expansionPercentage));
            writer.WriteElementString("m_memoryEnvironmentWhenDataLogWasRead", XmlConvert.ToString((int)m_memoryEnvironmentWhenDataLogWasRead));

            writer.WriteStartElement("m_noiseManagementGainReduction");
            // The count comes first inside the container; when reading back,
            // DeserializeDoubleArray receives the container's name.
            writer.WriteElementString("m_noiseManagementGainReduction.Length", XmlConvert.ToString(m_noiseManagementGainReduction.Length));
            foreach (double gainReduction in m_noiseManagementGainReduction)
            {
                writer.WriteElementString("value", XmlConvert.ToString(gainReduction));
            }
            writer.WriteEndElement();

            writer.WriteStartElement("m_machineNoiseGainReduction");
            writer.WriteElementString("m_machineNoiseGainReduction.Length", XmlConvert.ToString(m_machineNoiseGainReduction.Length));
            foreach (double gainReduction in m_machineNoiseGainReduction)
            {
                writer.WriteElementString("value", XmlConvert.ToString(gainReduction));
            }
            writer.WriteEndElement();

            writer.WriteStartElement("m_windNoiseGainReduction");
            writer.WriteElementString("m_windNoiseGainReduction.Length", XmlConvert.ToString(m_windNoiseGainReduction.Length));
            foreach (double gainReduction in m_windNoiseGainReduction)
            {
                writer.WriteElementString("value", XmlConvert.ToString(gainReduction));
            }
            writer.WriteEndElement();

            writer.WriteStartElement("m_quietGainReduction");
            writer.WriteElementString("m_quietGainReduction.Length", XmlConvert.ToString(m_quietGainReduction.Length));
            foreach (double gainReduction in m_quietGainReduction)
            {
                writer.WriteElementString("value", XmlConvert.ToString(gainReduction));
            }
            writer.WriteEndElement();

            //Even though these are STLs, they are just strings keys that can be directly read/written.
            writer.WriteStartElement("m_inputLevelPercentageArray");
            // The collection writes its own entries inside this wrapper element. ReadFromXml opens
            // the wrapper, hands the inner content to the matching collection type's static
            // ReadFromXml, then closes it.
            m_inputLevelPercentageArray.WriteToXml(writer);
            writer.WriteEndElement();

            //Even though these are STLs, they are just strings keys that can be directly read/written.
            writer.WriteStartElement("m_firmwareInputLevelPercentageArray");
            m_firmwareInputLevelPercentageArray.WriteToXml(writer);
            writer.WriteEndElement();

            //Even though these are STLs, they are just strings keys that can be directly read/written.
            writer.WriteStartElement("m_environmentPercentage");
            m_environmentPercentage.WriteToXml(writer);
            writer.WriteEndElement();

            // Closes the outer element; ReadFromXml relies on reaching this end tag to stop its
            // loop.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the outer element's children by name, in any order. Each case consumes its whole
        /// element so the reader lands on the next sibling. A field whose element is absent keeps
        /// its current value.
        /// </summary>
        public override void ReadFromXml(XmlReader reader, InstrumentDataLogV1 parentDataLog)
        {
            reader.ReadStartElement("Roxo1DataLogMemoryV1");
            // The loop ends at the first end tag met between children, which is the outer
            // element's end once every child has been fully consumed.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                switch (reader.Name)
                {
                    case "m_memoryType":
                        // XmlConvert.ToInt32 throws FormatException on non-integer text, and the
                        // cast accepts any integer even if no enum member has that value.
                        m_memoryType = (MemoryType)XmlConvert.ToInt32(reader.ReadElementString());
                        break;
                    case "m_volumeControlPosition":
                        m_volumeControlPosition = XmlConvert.ToInt32(reader.ReadElementString());
                        break;
                    case "m_memoryEnvironmentWhenDataLogWasRead":
                        m_memoryEnvironmentWhenDataLogWasRead = (MemoryEnvironment)XmlConvert.ToInt32(reader.ReadElementString());
                        break;
                    case "m_isVolumeControlPositionValid":
                        // XmlConvert.ToBoolean accepts true, false, 1 and 0, which covers what
                        // XmlConvert.ToString wrote.
                        m_isVolumeControlPositionValid = XmlConvert.ToBoolean(reader.ReadElementString());
                        break;
                    case "m_averageInputLevel":
                        m_averageInputLevel = XmlConvert.ToDouble(reader.ReadElementString());
                        break;
                    case "m_omniDirectionalPercentage":
                        m_omniDirectionalPercentage = XmlConvert.ToDouble(reader.ReadElementString());
                        break;
                    case "m_directionalPercentage":
                        m_directionalPercentage = XmlConvert.ToDouble(reader.ReadElementString());
                        break;
                    case "m_noiseManagementPercentage":
                        m_noiseManagementPercentage = XmlConvert.ToDouble(reader.ReadElementString());
                        break;
                    case "m_expansionPercentage":
                        m_expansionPercentage = XmlConvert.ToDouble(reader.ReadElementString());
                        break;
                    case "m_noiseManagementGainReduction":
                        m_noiseManagementGainReduction = DeserializeDoubleArray(reader, "m_noiseManagementGainReduction");
                        break;
                    case "m_machineNoiseGainReduction":
                        m_machineNoiseGainReduction = DeserializeDoubleArray(reader, "m_machineNoiseGainReduction");
                        break;
                    case "m_windNoiseGainReduction":
                        m_windNoiseGainReduction = DeserializeDoubleArray(reader, "m_windNoiseGainReduction");
                        break;
                    case "m_ownVoiceGainReduction":
                        // Retrieve serialized value. Not used.
                        try
                        {
                            // The call still runs so the reader moves past this element. Its
                            // result is discarded, and any exception is swallowed so loading
                            // continues from wherever the reader stopped.
                            DeserializeDoubleArray(reader, "m_ownVoiceGainReduction");
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    case "m_quietGainReduction":
                        m_quietGainReduction = DeserializeDoubleArray(reader, "m_quietGainReduction");
                        break;
                    case "m_inputLevelPercentageArray":
                        // The wrapper tag is consumed here and the collection reads its own
                        // content. ReadEndElement then expects the wrapper's end tag to come next.
                        reader.ReadStartElement("m_inputLevelPercentageArray");
                        m_inputLevelPercentageArray = DisplayInputLevelDoubleCollection.ReadFromXml(reader);
                        reader.ReadEndElement();
                        break;
                    case "m_firmwareInputLevelPercentageArray":
                        reader.ReadStartElement("m_firmwareInputLevelPercentageArray");
                        m_firmwareInputLevelPercentageArray = FirmwareInputLevelDoubleCollection.ReadFromXml(reader);
                        reader.ReadEndElement();
                        break;
                    case "m_environmentPercentage":
                        reader.ReadStartElement("m_environmentPercentage");
                        m_environmentPercentage = EnvironmentTypeDoubleCollection.ReadFromXml(reader);
                        reader.ReadEndElement();
                        break;
                    //For backward compatibility with unknown xml elements, put this default.  Otherwise, we just skip the data--leaving default inialization.
                    default:
                        // This skip fits an unknown element whose content is one text node:
                        // ReadStartElement passes the start tag, Read steps over the text and
                        // ReadEndElement requires the end tag. An unknown element with child
                        // elements or an empty tag leaves the reader elsewhere, and ReadEndElement
                        // then throws XmlException.
                        reader.ReadStartElement();
                        reader.Read();
                        reader.ReadEndElement();
                        break;
                }

            }
            // Consumes the Roxo1DataLogMemoryV1 end tag so the caller's reader sits after this
            // memory.
            reader.ReadEndElement();
        }

        #endregion

        #region Hardware Interface

        /// <summary>
        /// Fills fixed values for each memory type instead of reading firmware: input level ticks,
        /// the directional, noise management and expansion shares, a volume position, environment
        /// shares, four per-channel gain reduction arrays and the soft/average/loud split. Feature
        /// checks on the instrument definition choose which environment entries are set. With no
        /// instrument, only the last fallback branches run.
        /// </summary>
        protected override void LoadSampleData()
        {
            // True only when an instrument is present with exactly two memories and the second
            // one's environment counts as a coil environment. It changes the Memory2 environment
            // shares and keeps Memory2's machine noise values at zero.
            bool isCoilMemoryActive = _instrument != null && _instrument.Memories.Count == 2 && CommonAdjustmentFunctions.IsCoilMemoryEnvironment(_instrument.Memories[1].MemoryEnvironment);

            // Volume positions are integer fractions of this value: 16 / 4 = 4, 16 * 5 / 8 = 10
            // and 16 * 3 / 8 = 6.
            int taperForNoRemoteOrphan = 16;
        
            switch (m_memoryType)
            {
                //Composite Memory
                case MemoryType.AllMemories:
                    // Every case sets all twelve tick bands. The four single-memory cases total
                    // 100 ticks. The AllMemories case totals 20 and sets neither the expansion
                    // share nor any environment share.
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Below40] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between40and45] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between45and50] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between50and55] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between55and60] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between60and65] = 10;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between65and70] = 10;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between70and75] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between75and80] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between80and85] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between85and90] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Above90] = 0;
                    m_directionalPercentage = .55;
                    m_omniDirectionalPercentage = .45;
                    m_noiseManagementPercentage = .5;
                    m_volumeControlPosition = (taperForNoRemoteOrphan / 4);
                    m_isVolumeControlPositionValid = true;
                    break;
                //Broadband Memory = Background Noise Memory
                case MemoryType.Memory1:
                    // Ticks 30 + 48 + 17 + 5 = 100. Grouped as LoadData groups them (soft below
                    // 50, average 50 to 80, loud from 80), they give 30, 65 and 5, the same split
                    // assigned to Memory1 at the end.
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Below40] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between40and45] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between45and50] = 30;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between50and55] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between55and60] = 48;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between60and65] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between65and70] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between70and75] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between75and80] = 17;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between80and85] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between85and90] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Above90] = 5;
                    m_directionalPercentage = .3;
                    m_omniDirectionalPercentage = .7;
                    m_noiseManagementPercentage = .055; 
                    m_expansionPercentage = .16;
                    m_volumeControlPosition = (taperForNoRemoteOrphan * 5 / 8);
                    m_isVolumeControlPositionValid = true;
                    m_environmentPercentage[EnvironmentType.Noise] = .05;
                    m_environmentPercentage[EnvironmentType.NoisyStairs] = .04;
                    m_environmentPercentage[EnvironmentType.Quiet] = .16;
                    // A break inside this if leaves the whole switch, not just the if. Instruments
                    // with either feature therefore skip the TotalWindNoise assignment below and
                    // go straight to the gain reduction tables.
                    if (_instrument != null)
                    {
                        if (_instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Env1GenHearingDataUI) ||
                            _instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ListeningCharacteristics))
                        {
                            m_environmentPercentage[EnvironmentType.NoiseManagement] = .05;
                            m_environmentPercentage[EnvironmentType.Music] = .1;
                            m_environmentPercentage[EnvironmentType.SpeechOnly] = .6;
                            break;
                        }
                    }

                    // Reached when there is no instrument or neither feature above is supported.
                    // UniversalEnvironment1Gen picks the first pair; anything else, including a
                    // null instrument, picks the second.
                    if (_instrument != null && _instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.UniversalEnvironment1Gen))
                    {
                        m_environmentPercentage[EnvironmentType.NoiseManagement] = .15;
                        m_environmentPercentage[EnvironmentType.TotalWindNoise] = .6;
                    }
                    else
                    {
                        m_environmentPercentage[EnvironmentType.NoiseManagement] = .05;
                        m_environmentPercentage[EnvironmentType.TotalWindNoise] = .7;
                    }
                    break;
                //Normal/Clear Memory
                case MemoryType.Memory2:
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Below40] = 0;
                    // Ticks 15 + 10 + 70 + 5 = 100, which group to 25 soft, 70 average and 5 loud,
                    // the Memory2 split set at the end.
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between40and45] = 15;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between45and50] = 10;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between50and55] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between55and60] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between60and65] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between65and70] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between70and75] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between75and80] = 70;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between80and85] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between85and90] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Above90] = 5;
                    m_directionalPercentage = .7;
                    m_omniDirectionalPercentage = .3;
                    m_noiseManagementPercentage = .4;
                    m_expansionPercentage = .4;
                    m_volumeControlPosition = (taperForNoRemoteOrphan / 4);
                    m_isVolumeControlPositionValid = true;
                    // With the coil memory active, the noise entries are cleared. Each branch
                    // below then gives two remaining shares that add to 1: .6 + .4, .6 + .4 or .65
                    // + .35.
                    if (isCoilMemoryActive)
                    {
                        m_environmentPercentage[EnvironmentType.Noise] = 0.0D;
                        m_environmentPercentage[EnvironmentType.NoisyStairs] = 0.0D;
                        m_environmentPercentage[EnvironmentType.NoiseManagement] = 0.0D;
                        // As in Memory1, the break inside exits the switch, so TotalWindNoise is
                        // not assigned on that path.
                        if (_instrument != null)
                        {
                            if (_instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Env1GenHearingDataUI) ||
                                _instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ListeningCharacteristics))
                            {
                                m_environmentPercentage[EnvironmentType.Music] = 0.0D;
                                m_environmentPercentage[EnvironmentType.SpeechOnly] = .6D;
                                m_environmentPercentage[EnvironmentType.Quiet] = .4D;
                                break;
                            }
                        }

                        if (_instrument != null && _instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.UniversalEnvironment1Gen))
                        {
                            m_environmentPercentage[EnvironmentType.TotalWindNoise] = .6D;
                            m_environmentPercentage[EnvironmentType.Quiet] = .4D;
                        }
                        else
                        {
                            m_environmentPercentage[EnvironmentType.TotalWindNoise] = .65D;
                            m_environmentPercentage[EnvironmentType.Quiet] = .35D;
                        }
                    }
                    else
                    {
                        // Without a coil memory, NoiseManagement comes from the feature branches
                        // below; the break again leaves the switch early.
                        m_environmentPercentage[EnvironmentType.Noise] = .05;
                        m_environmentPercentage[EnvironmentType.NoisyStairs] = 0.0;
                        m_environmentPercentage[EnvironmentType.Quiet] = .05;
                        if (_instrument != null)
                        {
                            if (_instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Env1GenHearingDataUI) ||
                                _instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ListeningCharacteristics))
                            {
                                m_environmentPercentage[EnvironmentType.NoiseManagement] = .25;
                                m_environmentPercentage[EnvironmentType.Music] = .05;
                                m_environmentPercentage[EnvironmentType.SpeechOnly] = .6;
                                break;
                            }
                        }

                        if (_instrument != null && _instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.UniversalEnvironment1Gen))
                        {
                            m_environmentPercentage[EnvironmentType.NoiseManagement] = .3;
                            m_environmentPercentage[EnvironmentType.TotalWindNoise] = .6;
                        }
                        else
                        {
                            m_environmentPercentage[EnvironmentType.NoiseManagement] = .25;
                            m_environmentPercentage[EnvironmentType.TotalWindNoise] = .65;
                        }
                    }
                    break;
                //Full-On Memory
                case MemoryType.Memory3:
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Below40] = 0;
                    // Ticks 5 + 20 + 20 + 30 + 25 = 100: 5 soft, 70 average (20 + 20 + 30) and 25
                    // loud, matching Memory3's split at the end.
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between40and45] = 5;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between45and50] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between50and55] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between55and60] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between60and65] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between65and70] = 20;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between70and75] = 20;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between75and80] = 30;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between80and85] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between85and90] = 25;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Above90] = 0;
                    m_directionalPercentage = .4;
                    m_omniDirectionalPercentage = .6;
                    m_noiseManagementPercentage = .6;
                    m_expansionPercentage = .2;
                    // 16 * 3 / 8 = 6 in integer arithmetic.
                    m_volumeControlPosition = (taperForNoRemoteOrphan * 3 / 8);
                    m_isVolumeControlPositionValid = true;
                    m_environmentPercentage[EnvironmentType.Noise] = .25;
                    m_environmentPercentage[EnvironmentType.NoisyStairs] = .1;
                    m_environmentPercentage[EnvironmentType.Quiet] = .05;
                    if (_instrument != null)
                    {
                        if (_instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Env1GenHearingDataUI) ||
                            _instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ListeningCharacteristics))
                        {
                            m_environmentPercentage[EnvironmentType.NoiseManagement] = .05;
                            m_environmentPercentage[EnvironmentType.Music] = .15;
                            m_environmentPercentage[EnvironmentType.SpeechOnly] = .4;
                            break;
                        }
                    }
                    if (_instrument != null && _instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.UniversalEnvironment1Gen))
                    {
                        m_environmentPercentage[EnvironmentType.NoiseManagement] = .2;
                        m_environmentPercentage[EnvironmentType.TotalWindNoise] = .4;
                    }
                    else
                    {
                        m_environmentPercentage[EnvironmentType.NoiseManagement] = .05;
                        m_environmentPercentage[EnvironmentType.TotalWindNoise] = .55;
                    }
                    break;
                //Not Designed Memory
                case MemoryType.Memory4:
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Below40] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between40and45] = 0;
                    // Ticks 25 + 25 + 20 + 25 + 5 = 100, which group to 25 soft, 70 average (25 +
                    // 20 + 25) and 5 loud.
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between45and50] = 25;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between50and55] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between55and60] = 25;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between60and65] = 20;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between65and70] = 25;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between70and75] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between75and80] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between80and85] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Between85and90] = 0;
                    m_firmwareInputLevelTicks[FirmwareInputLevel.Above90] = 5;
                    m_directionalPercentage = .1;
                    m_omniDirectionalPercentage = .9;
                    m_noiseManagementPercentage = .8;
                    m_expansionPercentage = .34;
                    m_volumeControlPosition = (taperForNoRemoteOrphan / 4);
                    m_isVolumeControlPositionValid = true;
                    // Noise, NoisyStairs and NoiseManagement are zero here. The branches below
                    // split the rest between Quiet and SpeechOnly, or Quiet and TotalWindNoise,
                    // each pair adding to 1.
                    m_environmentPercentage[EnvironmentType.Noise] = 0;
                    m_environmentPercentage[EnvironmentType.NoisyStairs] = 0;
                    m_environmentPercentage[EnvironmentType.NoiseManagement] = 0;
                    if (_instrument != null)
                    {
                        if (_instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Env1GenHearingDataUI) ||
                            _instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ListeningCharacteristics))
                        {
                            m_environmentPercentage[EnvironmentType.Quiet] = .45;
                            m_environmentPercentage[EnvironmentType.Music] = 0;
                            m_environmentPercentage[EnvironmentType.SpeechOnly] = .55;
                            break;
                        }
                    }

                    if (_instrument != null && _instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.UniversalEnvironment1Gen))
                    {
                        m_environmentPercentage[EnvironmentType.Quiet] = .45;
                        m_environmentPercentage[EnvironmentType.TotalWindNoise] = .55;
                    }
                    else
                    {
                        m_environmentPercentage[EnvironmentType.Quiet] = .3;
                        m_environmentPercentage[EnvironmentType.TotalWindNoise] = .7;
                    }
                    break;
            }
            
            //ROXO-1069 MachineGainReduction
            // Initialize an array of Machine Noise gain reduction values.
            m_machineNoiseGainReduction = new double[m_numberOfChannels];
            // Every channel starts at 0, so memory types without a case below keep all zeros:
            // AllMemories, Memory4, and Memory2 with an active coil memory.
            for (int i = 0; i < m_machineNoiseGainReduction.Length; i++)
            {
                m_machineNoiseGainReduction[i] = 0;
            }

            // "Scale" 1-channel data to 4-channel RIE data if necessary.
            switch (m_memoryType)
            {
                case MemoryType.Memory1:
                case MemoryType.Memory2:
                    // Memory1 always gets values; Memory2 gets them only without an active coil
                    // memory. Channels 0 and 1 are written unconditionally, so fewer than two
                    // channels throws IndexOutOfRangeException. With eight channels the result is
                    // -6.7, -6.7, -6.7, -5, -5, -5, -5, -5.
                    if (m_memoryType == MemoryType.Memory1 || !isCoilMemoryActive)
                    {
                        m_machineNoiseGainReduction[0] = -6.7;
                        m_machineNoiseGainReduction[1] = -6.7;
                        if (m_machineNoiseGainReduction.Length >= 4)
                        {
                            m_machineNoiseGainReduction[2] = -6.7;
                            m_machineNoiseGainReduction[3] = -5;
                        }
                        if (m_machineNoiseGainReduction.Length >= 8)
                        {
                            m_machineNoiseGainReduction[4] = -5;
                            m_machineNoiseGainReduction[5] = -5;
                            m_machineNoiseGainReduction[6] = -5;
                            m_machineNoiseGainReduction[7] = -5;
                        }
                    }
                    break;
                case MemoryType.Memory3:
                    // Memory3 uses -15 on the first four channels, and -12.5 on channels 4 to 7
                    // when there are at least eight.
                    m_machineNoiseGainReduction[0] = -15;
                    m_machineNoiseGainReduction[1] = -15;
                    if (m_machineNoiseGainReduction.Length >= 4)
                    {
                        m_machineNoiseGainReduction[2] = -15;
                        m_machineNoiseGainReduction[3] = -15;
                    }
                    if (m_machineNoiseGainReduction.Length >= 8)
                    {
                        m_machineNoiseGainReduction[4] = -12.5;
                        m_machineNoiseGainReduction[5] = -12.5;
                        m_machineNoiseGainReduction[6] = -12.5;
                        m_machineNoiseGainReduction[7] = -12.5;
                    }
                    break;
            }
            //Wind Noise Gain Reduction
            m_windNoiseGainReduction = new double[m_numberOfChannels];
            for (int i = 0; i < m_windNoiseGainReduction.Length; i++)
            {
                m_windNoiseGainReduction[i] = 0;
            }


            // Only Memory1 and Memory3 get wind values. With exactly four channels, channel 2 gets
            // a reduced value (-3.4 or -7.5) and channel 3 stays 0. With more than four channels,
            // channels 2 and 3 repeat the full value and channels 4 and up stay 0.
            switch (m_memoryType)
            {
                case MemoryType.Memory1: m_windNoiseGainReduction[0] = -6.7;
                    m_windNoiseGainReduction[1] = -6.7;
                    if (m_windNoiseGainReduction.Length == 4)
                    {
                        m_windNoiseGainReduction[2] = -3.4;
                    }
                    else if (m_windNoiseGainReduction.Length > 4)
                    {
                        m_windNoiseGainReduction[2] = -6.7;
                        m_windNoiseGainReduction[3] = -6.7;
                    }

                    break;
                case MemoryType.Memory3:
                    m_windNoiseGainReduction[0] = -15;
                    m_windNoiseGainReduction[1] = -15;
                    if (m_windNoiseGainReduction.Length == 4)
                    {
                        m_windNoiseGainReduction[2] = -7.5;
                    }
                    else if (m_windNoiseGainReduction.Length > 4)
                    {
                        m_windNoiseGainReduction[2] = -15;
                        m_windNoiseGainReduction[3] = -15;
                    }
                    break;
            }


            // Initialize an array of Noise Management gain reduction values.
            m_noiseManagementGainReduction = new double[m_numberOfChannels];

            // "Scale" 1-channel data to 4-channel RIE data if necessary.
            switch (m_memoryType)
            {
                case MemoryType.Memory1:
                case MemoryType.Memory2:
                    // Unlike the machine noise table, Memory2 gets these values whether or not a
                    // coil memory is active.
                    m_noiseManagementGainReduction[0] = -6.7;
                    m_noiseManagementGainReduction[1] = -6.7;
                    if (m_noiseManagementGainReduction.Length >= 4)
                    {
                        m_noiseManagementGainReduction[2] = -6.7;
                        m_noiseManagementGainReduction[3] = -5;
                    }
                    if (m_noiseManagementGainReduction.Length >= 8)
                    {
                        m_noiseManagementGainReduction[4] = -5;
                        m_noiseManagementGainReduction[5] = -5;
                        m_noiseManagementGainReduction[6] = -5;
                        m_noiseManagementGainReduction[7] = -5;
                    }
                    break;
                case MemoryType.Memory3:
                    m_noiseManagementGainReduction[0] = -15;
                    m_noiseManagementGainReduction[1] = -15;
                    if (m_noiseManagementGainReduction.Length >= 4)
                    {
                        m_noiseManagementGainReduction[2] = -15;
                        m_noiseManagementGainReduction[3] = -15;
                    }
                    if (m_noiseManagementGainReduction.Length >= 8)
                    {
                        m_noiseManagementGainReduction[4] = -12.5;
                        m_noiseManagementGainReduction[5] = -12.5;
                        m_noiseManagementGainReduction[6] = -12.5;
                        m_noiseManagementGainReduction[7] = -12.5;
                    }
                    break;
                case MemoryType.Memory4:
                    // Memory4 writes zeros, the same as the freshly allocated array; AllMemories
                    // also keeps zeros.
                    m_noiseManagementGainReduction[0] = 0;
                    m_noiseManagementGainReduction[1] = 0;
                    if (m_noiseManagementGainReduction.Length >= 4)
                    {
                        m_noiseManagementGainReduction[2] = 0;
                        m_noiseManagementGainReduction[3] = 0;
                    }
                    if (m_noiseManagementGainReduction.Length >= 8)
                    {
                        m_noiseManagementGainReduction[4] = 0;
                        m_noiseManagementGainReduction[5] = 0;
                        m_noiseManagementGainReduction[6] = 0;
                        m_noiseManagementGainReduction[7] = 0;
                    }
                    break;
            }

            // Initialize an array of Quiet Memory gain reduction values.
            m_quietGainReduction = new double[m_numberOfChannels];

            // "Scale" 1-channel data to 4-channel RIE data if necessary.
            switch (m_memoryType)
            {
                case MemoryType.Memory1:
                case MemoryType.Memory2:
                case MemoryType.Memory4:
                    // Memory1, Memory2 and Memory4 share one table. The upper entries are filled
                    // only when there are exactly eight channels, while the other tables test for
                    // at least eight, so with more channels everything from channel 4 up stays 0
                    // here.
                    m_quietGainReduction[0] = -6.7;
                    m_quietGainReduction[1] = -6.7;
                    if (m_quietGainReduction.Length >= 4)
                    {
                        m_quietGainReduction[2] = -6.7;
                        m_quietGainReduction[3] = -5;
                    }
                    if (m_quietGainReduction.Length == 8)
                    {
                        m_quietGainReduction[4] = -5;
                        m_quietGainReduction[5] = -5;
                        m_quietGainReduction[6] = -5;
                        m_quietGainReduction[7] = -5;
                    }                    
                    break;
                case MemoryType.Memory3:
                    m_quietGainReduction[0] = -15;
                    m_quietGainReduction[1] = -15;
                    if (m_quietGainReduction.Length >= 4)
                    {
                        m_quietGainReduction[2] = -15;
                        m_quietGainReduction[3] = -15;
                    }
                    if (m_quietGainReduction.Length == 8)
                    {
                        m_quietGainReduction[4] = -12.5;
                        m_quietGainReduction[5] = -12.5;
                        m_quietGainReduction[6] = -12.5;
                        m_quietGainReduction[7] = -12.5;
                    }
                    break;
            }

            // Each row sums to 1: .25 + .7 + .05, .3 + .65 + .05 and .05 + .7 + .25.
            switch (m_memoryType)
            {
                case MemoryType.AllMemories:
                    m_inputLevelPercentageArray[DisplayInputLevel.Soft] = 0.25;
                    m_inputLevelPercentageArray[DisplayInputLevel.Average] = 0.7;
                    m_inputLevelPercentageArray[DisplayInputLevel.Loud] = 0.05;
                    break;
                case MemoryType.Memory1:
                    m_inputLevelPercentageArray[DisplayInputLevel.Soft] = 0.3;
                    m_inputLevelPercentageArray[DisplayInputLevel.Average] = 0.65;
                    m_inputLevelPercentageArray[DisplayInputLevel.Loud] = 0.05;
                    break;
                case MemoryType.Memory2:
                    m_inputLevelPercentageArray[DisplayInputLevel.Soft] = 0.25;
                    m_inputLevelPercentageArray[DisplayInputLevel.Average] = 0.7;
                    m_inputLevelPercentageArray[DisplayInputLevel.Loud] = 0.05;
                    break;
                case MemoryType.Memory3:
                    m_inputLevelPercentageArray[DisplayInputLevel.Soft] = 0.05;
                    m_inputLevelPercentageArray[DisplayInputLevel.Average] = 0.7;
                    m_inputLevelPercentageArray[DisplayInputLevel.Loud] = 0.25;
                    break;
                case MemoryType.Memory4:
                    m_inputLevelPercentageArray[DisplayInputLevel.Soft] = 0.25;
                    m_inputLevelPercentageArray[DisplayInputLevel.Average] = 0.7;
                    m_inputLevelPercentageArray[DisplayInputLevel.Loud] = 0.05;
                    break;
            }

            // Runs after every sample field above has been set.
            CalculateAverageInputLevel();
        }

        /// <summary>
        /// Reads one memory's data log from firmware parameters, or, for AllMemories, combines the
        /// other memories. The instrument must cast through HIAInstrument to EngineeringInstrument,
        /// otherwise InvalidCastException is thrown. Scalar values are fetched from
        /// DataLogMemoryBlock using the memory type's integer as index. Per-channel gain reductions
        /// use a channel or microphone index instead.
        /// </summary>
        protected override void LoadData(IAudiologyInstrument ai)
        {
            EngineeringInstrument ei = (EngineeringInstrument)(HIAInstrument)ai;
            ParamIdentifier paramIdentifier;

            if (m_memoryType == MemoryType.AllMemories) // Composite Memory
            {
                // Percentages are zeroed first because the loop below only adds to them.
                foreach (DisplayInputLevel displayInputLevel in Enum.GetValues(typeof(DisplayInputLevel)))
                {
                    m_inputLevelPercentageArray[displayInputLevel] = 0;
                }
                // Visits memory types from Memory1 upward while their integer value is below the
                // parent's NumberOfMemories. Each visited memory must be a RoxoDataLogMemoryV1, or
                // the cast throws.
                for (MemoryType mt = MemoryType.Memory1; (int)mt < m_parentDataLog.NumberOfMemories; mt++)
                {
                    RoxoDataLogMemoryV1 dataLogMemory = (RoxoDataLogMemoryV1)m_parentDataLog.GetDataLogMemory(mt);

                    foreach (DisplayInputLevel displayInputLevel in Enum.GetValues(typeof(DisplayInputLevel)))
                    {
                        // Each display level becomes a weighted sum over memories. Example: Soft
                        // shares of .3 and .1 in two memories weighted .5 each give .3 * .5 + .1 *
                        // .5 = .2.
                        m_inputLevelPercentageArray[displayInputLevel] = m_inputLevelPercentageArray[displayInputLevel] + dataLogMemory.InputLevelPercentage[displayInputLevel] * m_parentDataLog.MemoryPercentage[mt];
                    }
                    // The average input level is added onto the field's current value with the
                    // same weights. Example: levels 60 and 70 weighted .75 and .25 add 45 + 17.5 =
                    // 62.5.
                    m_averageInputLevel += dataLogMemory.AverageInputLevel * m_parentDataLog.MemoryPercentage[mt];
                }

                // Gain reductions are not combined across memories. The composite gets zero-filled
                // arrays so WriteToXml can still write them.
                m_noiseManagementGainReduction = new double[m_numberOfChannels];       //ROXO-1069 MachineGainReduction
                m_machineNoiseGainReduction = new double[m_numberOfChannels];          //ROXO-1069
                m_windNoiseGainReduction = new double[m_numberOfChannels];             //ROXO-1069
                m_quietGainReduction = new double[m_numberOfChannels];

                double totalVolumeControlSum = 0;
                double totalVolumeControlPercentages = 0;
                m_isVolumeControlPositionValid = false;
                // Only memories with a valid position contribute, and their weights are summed
                // separately so invalid memories don't pull the average down.
                for (MemoryType mt = MemoryType.Memory1; (int)mt < m_parentDataLog.NumberOfMemories; mt++)
                {
                    RoxoDataLogMemoryV1 dataLogMemory = (RoxoDataLogMemoryV1)m_parentDataLog.GetDataLogMemory(mt);
                    if (dataLogMemory.IsVolumeControlPositionValid)
                    {
                        m_isVolumeControlPositionValid = true;
                        totalVolumeControlSum += dataLogMemory.VolumeControlPosition * m_parentDataLog.MemoryPercentage[mt];
                        totalVolumeControlPercentages += m_parentDataLog.MemoryPercentage[mt];
                    }
                }

                // Don't let invalid/uninitialized values inflate the average volume control position.
                if (m_isVolumeControlPositionValid && totalVolumeControlPercentages != 0)
                {
                    // This is the weighted mean of the valid positions. Example: positions 8 and 4
                    // weighted .6 and .2, plus an invalid memory weighted .2, give (4.8 + .8) / .8
                    // = 7. A mean of 6.5 would round away from zero to 7.
                    m_volumeControlPosition = (int)Math.Round(totalVolumeControlSum / totalVolumeControlPercentages, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // No valid memory, or valid memories all weighted 0, yields the -1 marker that
                    // the single-memory path also uses.
                    m_isVolumeControlPositionValid = false;
                    m_volumeControlPosition = -1;
                }

                //The relative weighting of memory environment in the Roxo memory probability graphs cannot be
                //accurately read from the firmware.  Therefore, just mark it invalid to indicate in the UI that the user
                //must set these values manually.
                m_memoryEnvironmentWhenDataLogWasRead = MemoryEnvironment.Invalid; //PRES extension
                // The composite returns here, so this method sets none of its directional,
                // expansion, noise management, environment or tick values.
                return;
            }

            // The memory type's integer is the parameter index for every scalar read below. It is
            // also the index into ai.Memories used at the very end to record the memory
            // environment, so it must match the instrument's memory order.
            int memFlags = (int)m_memoryType;

            double vcValue = ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_USRPHYSVOL_PERCENT, memFlags);
            HIAPhysicalVolumeControlAdjustment physicalVolumeAdjust = (HIAPhysicalVolumeControlAdjustment)ai.Adjustments["PhysicalVolumeControl"];
            // A firmware value of -1 means no position, and a missing PhysicalVolumeControl
            // adjustment also marks the position invalid. Otherwise the adjustment converts the
            // firmware taper position into the volume position.
            if (vcValue == -1 || physicalVolumeAdjust == null)
            {
                m_volumeControlPosition = -1;
                m_isVolumeControlPositionValid = false;
            }
            else
            {
                m_volumeControlPosition = physicalVolumeAdjust.ConvertFirmwareTaperPositionToVolumeControlPosition((int)vcValue);
                m_isVolumeControlPositionValid = true;
            }

            double targetOmniDirectionalGainReduction = ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.SC_NDIRGAINADJ_DB10, memFlags);
            double targetDirectionalGainReduction = ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.SC_DIRGAINADJ_DB10, memFlags);
            // The directional and omni shares are each target's part of their sum. Example: omni
            // -30 and directional -10 sum to -40, giving .25 directional and .75 omni. A zero sum
            // sets both to 0 instead of dividing by zero.
            double sumOfGainReduction = targetOmniDirectionalGainReduction + targetDirectionalGainReduction;
            if (sumOfGainReduction == 0)
            {
                m_directionalPercentage = 0;
                m_omniDirectionalPercentage = 0;
            }
            else
            {
                m_directionalPercentage = targetDirectionalGainReduction / sumOfGainReduction;
                m_omniDirectionalPercentage = targetOmniDirectionalGainReduction / sumOfGainReduction;
            }

            double targetExpansionGainReduction = ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.ASC_GAINADJUST_DB10, memFlags);
            double targetCompressionGainReduction = ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.ORAW_ASC_GAINADJUST_DB10, memFlags);
            // This is the expansion share of the ASC gain reduction. Example: expansion -20 with
            // compression -60 gives -20 / -80 = .25; a zero sum gives 0.
            double sumOfAscGainReduction = targetExpansionGainReduction + targetCompressionGainReduction;
            if (sumOfAscGainReduction == 0)
            {
                m_expansionPercentage = 0;
            }
            else
            {
                m_expansionPercentage = targetExpansionGainReduction / sumOfAscGainReduction;
            }

            // With NoiseManager2, the noise target splits three ways and
            // m_noiseManagementPercentage holds the speech-noise share. Without it, the split is
            // two-way and the same field holds the noise-only share. The environment math later
            // reads the field under the same branch choice.
            bool supportsNoiseManager2 = ai.Definition.SupportsAudiologyFeature(AudiologyFeature.NoiseManager2);
            if (supportsNoiseManager2)
            {
                double compTargetNoiseOnlyGainReduction = ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CNC_TAR_NOISEGAINADJ_DB10, memFlags);
                double compTargetSpeechNoiseGainReduction = ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CNC_TAR_SPEECHNOISEGAINADJ_DB10, memFlags);
                double compTargetSpeechOnlyGainReduction = ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CNC_TAR_SPEECHONLYGAINADJ_DB10, memFlags);
                // Example: noise-only -10, speech-noise -30 and speech-only -60 sum to -100,
                // giving .1, .3 and .6.
                double sumOfcompTargetGainReduction = compTargetNoiseOnlyGainReduction + compTargetSpeechNoiseGainReduction + compTargetSpeechOnlyGainReduction;
                if (0 == sumOfcompTargetGainReduction)
                {
                    m_noiseOnlyPercentage = 0;
                    m_noiseManagementPercentage = 0;
                    m_speechOnlyPercentage = 0;
                }
                else
                {
                    m_noiseOnlyPercentage = compTargetNoiseOnlyGainReduction / sumOfcompTargetGainReduction;
                    m_noiseManagementPercentage = compTargetSpeechNoiseGainReduction / sumOfcompTargetGainReduction;
                    m_speechOnlyPercentage = compTargetSpeechOnlyGainReduction / sumOfcompTargetGainReduction;
                }
            }
            else
            {
                // m_noiseOnlyPercentage and m_speechOnlyPercentage are not assigned on this path;
                // only the NoiseManager2 branch further down reads them.
                double compTargetNoiseOnlyGainReduction = ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CNC_TAR_NOISEGAINADJ_DB10, memFlags);
                double compTargetSpeechOnlyGainReduction = ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CNC_TAR_SPEECHONLYGAINADJ_DB10, memFlags);
                double sumOfcompTargetGainReduction = compTargetNoiseOnlyGainReduction + compTargetSpeechOnlyGainReduction;
                if (sumOfcompTargetGainReduction == 0)
                {
                    m_noiseManagementPercentage = 0;
                }
                else
                {
                    // Example: noise-only -20 and speech-only -60 give -20 / -80 = .25.
                    m_noiseManagementPercentage = compTargetNoiseOnlyGainReduction / sumOfcompTargetGainReduction;
                }
            }

            // Twelve timer values, in ascending band order, become integer tick counts. Math.Round
            // here uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
            m_firmwareInputLevelTicks[FirmwareInputLevel.Below40] = (int)Math.Round(ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_INPUTLEVELTIMER1_PERCENT, memFlags));
            m_firmwareInputLevelTicks[FirmwareInputLevel.Between40and45] = (int)Math.Round(ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_INPUTLEVELTIMER2_PERCENT, memFlags));
            m_firmwareInputLevelTicks[FirmwareInputLevel.Between45and50] = (int)Math.Round(ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_INPUTLEVELTIMER3_PERCENT, memFlags));
            m_firmwareInputLevelTicks[FirmwareInputLevel.Between50and55] = (int)Math.Round(ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_INPUTLEVELTIMER4_PERCENT, memFlags));
            m_firmwareInputLevelTicks[FirmwareInputLevel.Between55and60] = (int)Math.Round(ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_INPUTLEVELTIMER5_PERCENT, memFlags));
            m_firmwareInputLevelTicks[FirmwareInputLevel.Between60and65] = (int)Math.Round(ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_INPUTLEVELTIMER6_PERCENT, memFlags));
            m_firmwareInputLevelTicks[FirmwareInputLevel.Between65and70] = (int)Math.Round(ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_INPUTLEVELTIMER7_PERCENT, memFlags));
            m_firmwareInputLevelTicks[FirmwareInputLevel.Between70and75] = (int)Math.Round(ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_INPUTLEVELTIMER8_PERCENT, memFlags));
            m_firmwareInputLevelTicks[FirmwareInputLevel.Between75and80] = (int)Math.Round(ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_INPUTLEVELTIMER9_PERCENT, memFlags));
            m_firmwareInputLevelTicks[FirmwareInputLevel.Between80and85] = (int)Math.Round(ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_INPUTLEVELTIMER10_PERCENT, memFlags));
            m_firmwareInputLevelTicks[FirmwareInputLevel.Between85and90] = (int)Math.Round(ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_INPUTLEVELTIMER11_PERCENT, memFlags));
            m_firmwareInputLevelTicks[FirmwareInputLevel.Above90] = (int)Math.Round(ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_INPUTLEVELTIMER12_PERCENT, memFlags));

            double totalNumTicksForInputLevel = 0;
            foreach (FirmwareInputLevel firmwareInputLevel in Enum.GetValues(typeof(FirmwareInputLevel)))
            {
                totalNumTicksForInputLevel += m_firmwareInputLevelTicks[firmwareInputLevel];
            }
            // Each band's percentage is its ticks over the total, or 0 for every band when no
            // ticks were logged.
            foreach (FirmwareInputLevel firmwareInputLevel in Enum.GetValues(typeof(FirmwareInputLevel)))
            {
                if (totalNumTicksForInputLevel == 0)
                {
                    m_firmwareInputLevelPercentageArray[firmwareInputLevel] = 0;
                }
                else
                {
                    m_firmwareInputLevelPercentageArray[firmwareInputLevel] = m_firmwareInputLevelTicks[firmwareInputLevel] / totalNumTicksForInputLevel;
                }
            }

            if (totalNumTicksForInputLevel == 0)
            {
                m_inputLevelPercentageArray[DisplayInputLevel.Soft] = 0;
                m_inputLevelPercentageArray[DisplayInputLevel.Average] = 0;
                m_inputLevelPercentageArray[DisplayInputLevel.Loud] = 0;
            }
            else
            {
                double lowInputLevelTicks = 0;
                // The soft, average and loud groups walk the enum by integer value, so they rely
                // on the bands being declared in ascending, contiguous order. Example: ticks of
                // 30, 48, 17 and 5 in bands 45-50, 55-60, 75-80 and above 90 give soft 30 / 100,
                // average 65 / 100 and loud 5 / 100.
                for (FirmwareInputLevel firmwareInputLevel = FirmwareInputLevel.Below40; (int)firmwareInputLevel <= (int)FirmwareInputLevel.Between45and50; firmwareInputLevel++)
                {
                    lowInputLevelTicks += m_firmwareInputLevelTicks[firmwareInputLevel];
                }
                m_inputLevelPercentageArray[DisplayInputLevel.Soft] = lowInputLevelTicks / totalNumTicksForInputLevel;

                double mediumInputLevelTicks = 0;
                for (FirmwareInputLevel firmwareInputLevel = FirmwareInputLevel.Between50and55; (int)firmwareInputLevel <= (int)FirmwareInputLevel.Between75and80; firmwareInputLevel++)
                {
                    mediumInputLevelTicks += m_firmwareInputLevelTicks[firmwareInputLevel];
                }
                m_inputLevelPercentageArray[DisplayInputLevel.Average] = mediumInputLevelTicks / totalNumTicksForInputLevel;

                double highInputLevelTicks = 0;
                for (FirmwareInputLevel firmwareInputLevel = FirmwareInputLevel.Between80and85; (int)firmwareInputLevel <= (int)FirmwareInputLevel.Above90; firmwareInputLevel++)
                {
                    highInputLevelTicks += m_firmwareInputLevelTicks[firmwareInputLevel];
                }
                m_inputLevelPercentageArray[DisplayInputLevel.Loud] = highInputLevelTicks / totalNumTicksForInputLevel;
            }

            double settlingTicks = 0;
            // The unclassified timer is read only without NoiseManager2; otherwise settling ticks
            // stay 0.
            if (!supportsNoiseManager2)
            {
                settlingTicks = ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_ENVIRONMENTTIMER_UNCLASSIFIED_PERCENT, memFlags);
            }

            double windTicks = ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_ENVIRONMENTTIMER_WIND_PERCENT, memFlags);
            double backgroundTicks = ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_ENVIRONMENTTIMER_NOISE_PERCENT, memFlags);
            double musicTicks = ei.GetParamValue(DataLogMemoryBlock, ParamIdentifier.CP_ENVIRONMENTTIMER_MUSIC_PERCENT, memFlags);

            // Quiet ticks cover the bands below 60, and class noise ticks cover those from 60 up.
            // This split differs from the soft/average/loud boundaries above.
            double quietTicks = m_firmwareInputLevelTicks[FirmwareInputLevel.Below40] +
                                              m_firmwareInputLevelTicks[FirmwareInputLevel.Between40and45] +
                                              m_firmwareInputLevelTicks[FirmwareInputLevel.Between45and50] +
                                              m_firmwareInputLevelTicks[FirmwareInputLevel.Between50and55] +
                                              m_firmwareInputLevelTicks[FirmwareInputLevel.Between55and60];

            double classNoiseTicks = m_firmwareInputLevelTicks[FirmwareInputLevel.Between60and65] +
                                              m_firmwareInputLevelTicks[FirmwareInputLevel.Between65and70] +
                                              m_firmwareInputLevelTicks[FirmwareInputLevel.Between70and75] +
                                              m_firmwareInputLevelTicks[FirmwareInputLevel.Between75and80] +
                                              m_firmwareInputLevelTicks[FirmwareInputLevel.Between80and85] +
                                              m_firmwareInputLevelTicks[FirmwareInputLevel.Between85and90] +
                                              m_firmwareInputLevelTicks[FirmwareInputLevel.Above90];

            // Make sure numerator is not 0 (for quiet), so it will at least take on the descriptive interpretation:
            // "quiet".
            if (quietTicks + classNoiseTicks == 0)
            {
                // With both zero, classNoisePercentage becomes 1 / (0 + 1) = 1 instead of 0 / 0.
                classNoiseTicks = 1;
            }

            // Example: quiet ticks 30 + 48 = 78 and class noise ticks 17 + 5 = 22 give .22.
            double classNoisePercentage = classNoiseTicks / (quietTicks + classNoiseTicks);

            // If the environment classes are all zero then we have always been in the general environment.
            // Also, if the class noise is 100% then all of the settling ticks are overwritten with zero.
            double settlingAdjusted;
            double summationOfModeTicks = settlingTicks + windTicks + backgroundTicks + musicTicks;
            // With no mode ticks, or no class noise, the quiet ticks stand in for the settling
            // amount.
            if ((summationOfModeTicks == 0) || (classNoisePercentage == 0))
            {
                settlingAdjusted = quietTicks;
            }
            else
            {
                // Scales settling so the mode ticks make up exactly classNoisePercentage of the
                // total. Example: a percentage of .25 and 40 mode ticks give (4 - 1) * 40 = 120
                // and a total of 160, and 40 / 160 = .25. At a percentage of 1 the result is 0.
                settlingAdjusted = (1 / (classNoisePercentage) - 1) * summationOfModeTicks;
            }

            double settlingClassNoiseTotalTicks = settlingAdjusted + summationOfModeTicks;

            // DataLog percentages should never be 0/0.
            if (settlingClassNoiseTotalTicks == 0)
            {
                // Forcing 1 makes every share below come out 0 when all inputs are zero.
                settlingClassNoiseTotalTicks = 1;
            }

            // Wind timer ticks feed NoisyStairs and background noise ticks feed Noise, each as a
            // share of the adjusted total.
            m_environmentPercentage[EnvironmentType.NoisyStairs] = windTicks / settlingClassNoiseTotalTicks;
            m_environmentPercentage[EnvironmentType.Noise] = backgroundTicks / settlingClassNoiseTotalTicks;

            if (supportsNoiseManager2)
            {
                // The ticks left after wind and background are split by the three NoiseManager2
                // shares from above. Example: a total of 160 with wind 10 and background 20 leaves
                // 130. Shares .1, .3 and .6 give 13, 39 and 78 ticks, that is .08125, .24375 and
                // .4875 of 160.
                double remainingTicks = settlingClassNoiseTotalTicks - windTicks - backgroundTicks;

                double noiseOnlyRemainingTicks = m_noiseOnlyPercentage * remainingTicks;
                double noiseManagementRemainingTicks = m_noiseManagementPercentage * remainingTicks;
                double speechOnlyRemainingTicks = m_speechOnlyPercentage * remainingTicks;

                double noiseOnlyPercentage = noiseOnlyRemainingTicks / settlingClassNoiseTotalTicks;
                double noiseManagementPercentage = noiseManagementRemainingTicks / settlingClassNoiseTotalTicks;
                double speechOnlyPercentage = speechOnlyRemainingTicks / settlingClassNoiseTotalTicks;

                //snr and speech percentages cannot be less than 0
                //NM100 arcs stack on top of each other so the percentages can cross over
                //aim for SNR & Speech Percentage to be 0, expansion is first priority
                double noiseManagementAndSpeechOnlyPercentages = noiseManagementPercentage + speechOnlyPercentage;

                // Quiet takes the expansion share, capped at the combined noise management and
                // speech share, so Quiet plus the two adjusted entries always equals that combined
                // share. Continuing the example with expansion .25: the combined share is .73125,
                // Quiet is .25, and .48125 is left to split.
                double adjustedSNRPercentage = Math.Min(m_expansionPercentage, noiseManagementAndSpeechOnlyPercentages);
                //if expansion is greater than sum of snr and speech, then use 100% expansion
                if (m_expansionPercentage >= noiseManagementAndSpeechOnlyPercentages)
                {
                    m_environmentPercentage[EnvironmentType.NoiseManagement] = 0;
                    m_environmentPercentage[EnvironmentType.SpeechOnly] = 0;
                }
                else
                {
                    // The remainder is split in the original ratio: .48125 * (.24375 / .73125) ≈
                    // .1604 for NoiseManagement and .48125 * (.4875 / .73125) ≈ .3208 for
                    // SpeechOnly.
                    double remainingSNRAndSpeechPercentage = noiseManagementAndSpeechOnlyPercentages - m_expansionPercentage;
                    m_environmentPercentage[EnvironmentType.NoiseManagement] = (noiseManagementPercentage / noiseManagementAndSpeechOnlyPercentages) * remainingSNRAndSpeechPercentage;
                    m_environmentPercentage[EnvironmentType.SpeechOnly] = (speechOnlyPercentage / noiseManagementAndSpeechOnlyPercentages) * remainingSNRAndSpeechPercentage;
                }
                m_environmentPercentage[EnvironmentType.Quiet] = adjustedSNRPercentage;
                // Music receives the noise-only share, .08125 in the example.
                m_environmentPercentage[EnvironmentType.Music] = noiseOnlyPercentage;

                // Universal-environment instruments fold Music into NoiseManagement and report
                // SpeechOnly as TotalWindNoise, leaving Music and SpeechOnly at 0. In the example,
                // NoiseManagement becomes ≈ .2417 and TotalWindNoise ≈ .3208.
                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.UniversalEnvironment1Gen))
                {
                    m_environmentPercentage[EnvironmentType.NoiseManagement] = m_environmentPercentage[EnvironmentType.NoiseManagement] + m_environmentPercentage[EnvironmentType.Music];
                    m_environmentPercentage[EnvironmentType.TotalWindNoise] = m_environmentPercentage[EnvironmentType.SpeechOnly];
                    m_environmentPercentage[EnvironmentType.Music] = 0;
                    m_environmentPercentage[EnvironmentType.SpeechOnly] = 0;
                }
            } 
            else
            {
                // The general share counts settling, music and adjusted settling ticks against the
                // total, and NoiseManagement takes the noise-only part of it. Example: a general
                // share of .6 with a noise-only share of .25 gives .15, leaving .45.
                double generalPercentage = (settlingTicks + musicTicks + settlingAdjusted) / settlingClassNoiseTotalTicks;
                m_environmentPercentage[EnvironmentType.NoiseManagement] = generalPercentage * m_noiseManagementPercentage;

                //Speech Noise
                double noiseOnlyAndSpeechNoiseTicksPercentage = generalPercentage * (1 - m_noiseManagementPercentage);
                // Quiet takes the expansion share up to that remainder, and TotalWindNoise gets
                // what is left. Expansion .25 gives Quiet .25 and TotalWindNoise .2; expansion .5
                // gives Quiet .45 and TotalWindNoise 0.
                if (m_expansionPercentage >= noiseOnlyAndSpeechNoiseTicksPercentage)
                {
                    m_environmentPercentage[EnvironmentType.Quiet] = noiseOnlyAndSpeechNoiseTicksPercentage;
                    m_environmentPercentage[EnvironmentType.TotalWindNoise] = 0.0;
                }
                else
                {
                    m_environmentPercentage[EnvironmentType.Quiet] = m_expansionPercentage;
                    m_environmentPercentage[EnvironmentType.TotalWindNoise] = noiseOnlyAndSpeechNoiseTicksPercentage - m_expansionPercentage;
                }
            }

            // Each of the four gain reduction arrays is reallocated at the channel count and
            // filled from a parameter chosen by memory type. Any type other than Memory1 to
            // Memory4 throws AudiologyException, though AllMemories has already returned.
            m_noiseManagementGainReduction = new double[m_numberOfChannels];	//ROXO-1069 MachineGainReduction
            //Roxo 1 Noise Management Parameters Mapping
            switch (m_memoryType)
            {
                case MemoryType.Memory1:
                    paramIdentifier = ParamIdentifier.SC_ENV_BROADBAND_GAINADJ_DB10MNM;
                    break;
                case MemoryType.Memory2:
                    paramIdentifier = ParamIdentifier.SC_ENV_NORMALCLEAR_GAINADJ_DB10MNM;
                    break;
                case MemoryType.Memory3:
                    paramIdentifier = ParamIdentifier.SC_ENV_FULLON_GAINADJ_DB10MNM;
                    break;
                case MemoryType.Memory4:
                    paramIdentifier = ParamIdentifier.SC_ENV_NOTDESIGNED_GAINADJ_DB10MNM;
                    break;
                default:
                    throw new AudiologyException("Failed to handle unknown memory type.");
            }

            //ROXO-1069 MachineGainReduction
            if (m_numberOfChannels == 4)
            {
                //If FF, +Tele, or noise: should be 0.
                m_noiseManagementGainReduction[0] = Math.Min(ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 0), ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 1));
                //If Tele (use Rear mic value): should be 0.
                m_noiseManagementGainReduction[1] = ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 2);
                //If RIE then Front and Rear both the same.  Otherwise, we don't care.
                m_noiseManagementGainReduction[2] = Math.Min(ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 3), ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 4));
                // For four channels, the firmware's indices 0 to 7 fold into four values. Channel
                // 0 takes the lower of indices 0 and 1, channel 1 takes index 2, channel 2 the
                // lower of 3 and 4, and channel 3 the lowest of 5, 6 and 7. Example: -30 and -20
                // give -30.
                m_noiseManagementGainReduction[3] = Math.Min(ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 5), ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 6));
                m_noiseManagementGainReduction[3] = Math.Min(m_noiseManagementGainReduction[3], ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 7));
                // Math.Min returns NaN if either input is NaN, so this cleanup runs after all four
                // channels are set and turns any NaN into 0.
                for (int i = 0; i < m_noiseManagementGainReduction.Length; i++)
                {
                    if (double.IsNaN(m_noiseManagementGainReduction[i]))
                    {
                        m_noiseManagementGainReduction[i] = 0;
                    }
                }
            }
            else
            {
                // Other channel counts read index i directly for each channel and replace NaN with
                // 0; eight channels use indices 0 to 7.
                for (int i = 0; i < m_noiseManagementGainReduction.Length; i++)
                {
                    m_noiseManagementGainReduction[i] = ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, i);
                    if (double.IsNaN(m_noiseManagementGainReduction[i]))
                    {
                        m_noiseManagementGainReduction[i] = 0;
                    }

                }
            }
            // Roxo Machine Noise Gain Reduction Parameters Mapping
            // 6060-7877 
            //ROXO-1069 MachineGainReduction
            m_machineNoiseGainReduction = new double[m_numberOfChannels];
            switch (m_memoryType)
            {
                case MemoryType.Memory1:
                    paramIdentifier = ParamIdentifier.SC_ENV_BROADBAND_GAINADJ_DB10MACNS;
                    break;
                case MemoryType.Memory2:
                    paramIdentifier = ParamIdentifier.SC_ENV_NORMALCLEAR_GAINADJ_DB10MACNS;
                    break;
                case MemoryType.Memory3:
                    paramIdentifier = ParamIdentifier.SC_ENV_FULLON_GAINADJ_DB10MACNS;
                    break;
                case MemoryType.Memory4:
                    paramIdentifier = ParamIdentifier.SC_ENV_NOTDESIGNED_GAINADJ_DB10MACNS;
                    break;
                default:
                    throw new AudiologyException("Failed to handle unknown memory type.");
            }
            // Machine noise values map channel i to index i whatever the channel count, with NaN
            // turned into 0.
            for (int i = 0; i < m_machineNoiseGainReduction.Length; i++)
            {
                m_machineNoiseGainReduction[i] = ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, i);
                if (double.IsNaN(m_machineNoiseGainReduction[i]))
                {
                    m_machineNoiseGainReduction[i] = 0;
                }
            }

            //ROXO-1069 MachineGainReduction
            m_windNoiseGainReduction = new double[m_numberOfChannels];
            switch (m_memoryType)
            {
                case MemoryType.Memory1:
                    paramIdentifier = ParamIdentifier.SC_ENV_BROADBAND_GAINADJ_DB10MWNS;
                    break;
                case MemoryType.Memory2:
                    paramIdentifier = ParamIdentifier.SC_ENV_NORMALCLEAR_GAINADJ_DB10MWNS;
                    break;
                case MemoryType.Memory3:
                    paramIdentifier = ParamIdentifier.SC_ENV_FULLON_GAINADJ_DB10MWNS;
                    break;
                case MemoryType.Memory4:
                    paramIdentifier = ParamIdentifier.SC_ENV_NOTDESIGNED_GAINADJ_DB10MWNS;
                    break;
                default:
                    throw new AudiologyException("Failed to handle unknown memory type.");
            }
            // With four channels, channel 0 averages indices 0 and 1 after turning NaN into 0.
            // Channel 1 takes index 2 as returned, channel 2 is half of index 3, and channel 3 is
            // fixed at 0. Example: -10 and -20 give -15, and -12 at index 3 gives -6. Each index
            // is fetched twice, once for the NaN test and once for the value.
            if (m_windNoiseGainReduction.Length == 4)
            {
                //Wind algorithm only gets applied in the front microphones.
                double gainReduction1 = double.IsNaN(ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 0)) ? 0 : ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 0);
                double gainReduction2 = double.IsNaN(ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 1)) ? 0 : ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 1);
                m_windNoiseGainReduction[0] = (gainReduction1 + gainReduction2) / 2;

                //This is specifically for the RIE where we only use the rear microphone.
                m_windNoiseGainReduction[1] = ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 2);

                //Wind algorithm doesn't apply to the rear microphone in the RIE.
                double gainReduction3 = double.IsNaN(ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 3)) ? 0 : ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 3);
                m_windNoiseGainReduction[2] = gainReduction3 / 2;
                m_windNoiseGainReduction[3] = 0; //Assume the algorithm is the same in both front and rear so community value is useless.
            }
            else
            {
                // Other counts read indices 0 to 3 into the first four channels and set channels 4
                // and up to 0, so eight channels end with four zeros.
                for (int i = 0; i < m_windNoiseGainReduction.Length; i++)
                {
                    if (i >= 4)
                    {
                        m_windNoiseGainReduction[i] = 0;
                    }
                    else
                    {
                        m_windNoiseGainReduction[i] = ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, i);
                    }
                    if (double.IsNaN(m_windNoiseGainReduction[i]))
                    {
                        m_windNoiseGainReduction[i] = 0;
                    }
                }
            }

            //ROXO-1069 MachineGainReduction
            m_quietGainReduction = new double[m_numberOfChannels];
            //Quiet Memory gain reduction.
            switch (m_memoryType)
            {
                case MemoryType.Memory1:
                    paramIdentifier = ParamIdentifier.SC_ENV_BROADBAND_GAINADJ_DB10MQUIET;
                    break;
                case MemoryType.Memory2:
                    paramIdentifier = ParamIdentifier.SC_ENV_NORMALCLEAR_GAINADJ_DB10MQUIET;
                    break;
                case MemoryType.Memory3:
                    paramIdentifier = ParamIdentifier.SC_ENV_FULLON_GAINADJ_DB10MQUIET;
                    break;
                case MemoryType.Memory4:
                    paramIdentifier = ParamIdentifier.SC_ENV_NOTDESIGNED_GAINADJ_DB10MQUIET;
                    break;
                default:
                    throw new AudiologyException("Failed to handle unknown memory type.");
            }

            // "Scale" 1-channel data to 4-channel RIE data if necessary.
            try
            {
                // Uses the same four-channel folding and NaN cleanup as the noise management
                // table, inside a try so a failing read does not stop the load.
                if (m_numberOfChannels == 4)
                {
                    //If FF, +Tele, or noise: should be 0.
                    m_quietGainReduction[0] = Math.Min(ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 0), ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 1));
                    //If Tele (use Rear mic value): should be 0.
                    m_quietGainReduction[1] = ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 2);
                    //If RIE then Front and Rear both the same.  Otherwise, we don't care.
                    m_quietGainReduction[2] = Math.Min(ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 3), ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 4));
                    m_quietGainReduction[3] = Math.Min(ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 5), ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 6));
                    m_quietGainReduction[3] = Math.Min(m_quietGainReduction[3], ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, 7));
                    for (int i = 0; i < m_quietGainReduction.Length; i++)
                    {
                        if (double.IsNaN(m_quietGainReduction[i]))
                        {
                            m_quietGainReduction[i] = 0;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < m_quietGainReduction.Length; i++)
                    {
                        m_quietGainReduction[i] = ei.GetParamValue(DataLogMemoryBlock, paramIdentifier, i);
                        if (double.IsNaN(m_quietGainReduction[i]))
                        {
                            m_quietGainReduction[i] = 0;
                        }
                    }
                }
            }
            catch
            {
                // On any exception the logger records it, and every channel is reset to 0,
                // including any already read.
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
                for (int i = 0; i < m_quietGainReduction.Length; i++)
                {
                    m_quietGainReduction[i] = 0;
                }
            }

            // The average input level is the tick-weighted mean of the band decibel values.
            // Example: 30 ticks in a band valued 50 and 70 ticks in one valued 70 give (1500 +
            // 4900) / 100 = 64. No ticks at all gives 0.
            double sumOfFwInputLevel = 0;
            double sumOfTicks = 0;
            foreach (FirmwareInputLevel firmwareInputLevel in Enum.GetValues(typeof(FirmwareInputLevel)))
            {
                sumOfFwInputLevel += m_firmwareInputLevelTicks[firmwareInputLevel] * m_firmwareInputLevelDecibels[firmwareInputLevel];
                sumOfTicks += m_firmwareInputLevelTicks[firmwareInputLevel];
            }
            if (sumOfTicks == 0)
            {
                m_averageInputLevel = 0;
            }
            else
            {
                m_averageInputLevel = sumOfFwInputLevel / sumOfTicks;
            }

            //Memory Environment
            m_memoryEnvironmentWhenDataLogWasRead = ai.Memories[memFlags].MemoryEnvironment;  //PRES extension
        }
        #endregion
    }
}
