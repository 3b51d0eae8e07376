using System.Collections.Generic;
using System.Linq;

using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Support for interacting with firmware in the Turing Napa family.
    /// </summary>
    internal class TuringNapaFirmwareDefinitionSupport : LondonFirmwareDefinitionSupport
    {
        #region Properties

        /// <summary>
        /// Gets the ToneGeneratorFrequency.
        /// </summary>
        public int ToneGeneratorFrequency { get; protected set; }

        /// <summary>
        /// Gets the ToneGeneratorLevel.
        /// </summary>
        public double ToneGeneratorLevel { get; protected set; }

        #endregion Properties
        #region Method:  CreateContentTypeMapping

        /// <summary>
        /// Extends the content type to memory type mapping with things specific to the Napa family.
        /// </summary>
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            // The base mapping is filled in first and only the slots below are replaced, so every
            // content type not named here keeps the base mapping.
            MemoryTypeID[][] ret = base.CreateContentTypeMapping();
            ret[(int)InstrumentContentIdentifiers.SpeakerAndIndicatorOutput] = new[] { AM00ParameterRam.MemoryTypeID };
            ret[(int)InstrumentContentIdentifiers.TGenOutputBlock] = new[] { TGenOutputBlock.MemoryTypeID };

            // tuning monitor
            ret[(int)InstrumentContentIdentifiers.ToneGeneratorSettings] = new[] { AM10ParameterRam.MemoryTypeID };

            // onset timer
            ret[(int)InstrumentContentIdentifiers.OnsetTimerSettings] = new[] { OnsetTimerCode.MemoryTypeID };

            // Programmers
            // Advanced - Indicator
            ret[(int)InstrumentContentIdentifiers.IndicatorBlocks] = IndicatorMemoryBlocks.ToArray();

            // Develop - MYO
            ret[(int)InstrumentContentIdentifiers.MyoCommunication] = new[] { MyoCommunicationCode.MemoryTypeID };

            // Develop - Status
            ret[(int)InstrumentContentIdentifiers.Status] = new[] { SystemOperatingParameters.MemoryTypeID };

            // Develop - Integrator
            ret[(int)InstrumentContentIdentifiers.Integrator_Custom] = new[] { EarlyMutingOnInspire2EnumOption.MemoryTypeID };

            // Develop - Control
            ret[(int)InstrumentContentIdentifiers.Control_ClassDChannelAC] = new[] { ClassDControlFlags1.MemoryTypeID,
                                                                               ClassDControlFlags3.MemoryTypeID,
                                                                               ClassDControlFlags2.MemoryTypeID,
                                                                                LinearMasterGain.MemoryTypeID };

            return ret;
        }

        #endregion Method:  CreateContentTypeMapping
        #region Method:  GetMappingForBlocksToApplyReadTo

        /// <summary>
        /// Gets a mapping of an IInstrumentBlock to all the memory blocks which that block is a copy of.
        /// </summary>
        /// <returns>
        /// The return value.
        /// </returns>
        protected override IDictionary<MemoryTypeID, MemoryTypeID[]> GetMappingForBlocksToApplyReadTo()
        {
            // A new dictionary on each call, and only this one entry is shown here, so nothing is
            // merged in from the base class.
            var mapping = new Dictionary<MemoryTypeID, MemoryTypeID[]>();
            // Reading the MyoCommunicationCode block also updates every block listed for
            // IndicatorBlocks, so adding a block to IndicatorMemoryBlocks also widens what this
            // read updates.
            mapping.Add(MyoCommunicationCode.MemoryTypeID, MapInstrumentContentTypeToMemoryTypes(InstrumentContentTypes.IndicatorBlocks));

            return mapping;
        }

        #endregion Method:  GetMappingForBlocksToApplyReadTo
        #region Method:  SetFrequencyAndLevel

        /// <summary>
        /// Only stores the two values; nothing is written to the device here, and no range check is
        /// made on either value.
        /// </summary>
        public override void SetFrequencyAndLevel(int Frequency, double Level)
        {
            ToneGeneratorFrequency = Frequency;
            ToneGeneratorLevel = Level;
        }

        #endregion Method:  SetFrequencyAndLevel
        #region Properties

        #region IndicatorMemoryBlocks

        /// <summary>
        /// Gets the memory blocks which make up the indicator settings.
        /// </summary>
        protected virtual IEnumerable<MemoryTypeID> IndicatorMemoryBlocks
        {
            // An iterator, so every enumeration yields a fresh sequence; callers that need a
            // stable list should call ToArray as CreateContentTypeMapping does.
            get
            {
                // The order here is the order of the IndicatorBlocks mapping. LinearMasterGain and
                // the ClassDControlFlags blocks appear here as well as in the Control mapping.
                yield return VolumeControlCode.MemoryTypeID;
                yield return EEPromSpecificIndicatorControlCode.MemoryTypeID;
                yield return IndicatorControlAndPreCannedSoundCode.MemoryTypeID;
                yield return IndicatorValueToBlinkRateCode.MemoryTypeID;
                yield return BlinkConfigCode.MemoryTypeID;
                yield return LinearMasterGain.MemoryTypeID;
                yield return IndicatorParameterLookupCode.MemoryTypeID;
                yield return SiloFlags.MemoryTypeID;
                yield return OutputSwitchFlags.MemoryTypeID;
                yield return FeatureConfiguration.MemoryTypeID;
                yield return OutputPinConfigCode.MemoryTypeID;
                yield return BatteryCheckButtonCode.MemoryTypeID;
                yield return BatteryCheckIndicatorCode.MemoryTypeID;
                yield return HardwareIndicatorParameterCode0.MemoryTypeID;
                yield return HardwareIndicatorParameterCode1.MemoryTypeID;
                yield return HardwareIndicatorParameterCode2.MemoryTypeID;
                yield return HardwareIndicatorParameterCode3.MemoryTypeID;
                yield return HardwareIndicatorParameterCode4.MemoryTypeID;
                yield return HardwareIndicatorParameterCode5.MemoryTypeID;
                yield return HardwareIndicatorParameterCode6.MemoryTypeID;
                yield return HardwareIndicatorParameterCode7.MemoryTypeID;
                yield return HardwareIndicatorParameterCode8.MemoryTypeID;
                yield return HardwareIndicatorParameterCode9.MemoryTypeID;
                // Listed as 1, 2, 3 here, while the Control mapping lists them as 1, 3, 2.
                yield return ClassDControlFlags1.MemoryTypeID;
                yield return ClassDControlFlags2.MemoryTypeID;
                yield return ClassDControlFlags3.MemoryTypeID;
                yield return HardwareIndicatorParameterCodeA.MemoryTypeID;
                yield return HardwareIndicatorParameterCodeB.MemoryTypeID;
                yield return HardwareIndicatorParameterCodeC.MemoryTypeID;
                yield return VolumeControlPatchParameters.MemoryTypeID;
            }
        }

        #endregion IndicatorMemoryBlocks
        #endregion Properties
    }
}
