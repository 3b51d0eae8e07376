/*
 * Adapts a base firmware definition support class for one firmware family by changing three
 * things: how instrument content identifiers map to memory types, which memory blocks a read is
 * also applied to, and how tone generator settings are held. CreateContentTypeMapping starts from
 * the table the base class builds and overwrites chosen entries, indexed by content identifier
 * cast to int. The indicator entry is taken from IndicatorMemoryBlocks, which derived classes can
 * override to change the list. SetFrequencyAndLevel only stores its arguments in the two tone
 * generator properties.
 */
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
            // The base table is an array indexed by content identifier. Each entry assigned below
            // replaces what the base put at that index, and every other entry is kept. Each cast
            // identifier must fall within the array's length, or the assignment throws
            // IndexOutOfRangeException.
            MemoryTypeID[][] ret = base.CreateContentTypeMapping();
            // Each entry is an array because one content item can span several memory types. Here,
            // and in most entries below, it is a single one.
            ret[(int)InstrumentContentIdentifiers.SpeakerAndIndicatorOutput] = new[] { MemoryTypeID.AM00ParameterRam };
            ret[(int)InstrumentContentIdentifiers.TGenOutputBlock] = new[] { MemoryTypeID.TGenOutputBlock };

            // tuning monitor
            ret[(int)InstrumentContentIdentifiers.ToneGeneratorSettings] = new[] { MemoryTypeID.AM10ParameterRam };

            // onset timer
            ret[(int)InstrumentContentIdentifiers.OnsetTimerSettings] = new[] { MemoryTypeID.OnsetTimerCode };

            // Programmers
            // Advanced - Indicator
            ret[(int)InstrumentContentIdentifiers.IndicatorBlocks] = IndicatorMemoryBlocks.ToArray();

            // Develop - MYO
            ret[(int)InstrumentContentIdentifiers.MyoCommunication] = new[] { MemoryTypeID.MyoCommunicationCode };

            // Develop - Status
            ret[(int)InstrumentContentIdentifiers.Status] = new[] { MemoryTypeID.SystemOperatingParameters };

            // Develop - Integrator
            ret[(int)InstrumentContentIdentifiers.Integrator_Custom] = new[] { MemoryTypeID.EarlyMutingOnInspire2EnumOption };

            // Develop - Control
            ret[(int)InstrumentContentIdentifiers.Control_ClassDChannelAC] = new[] { MemoryTypeID.ClassDControlFlags1,
                                                                               MemoryTypeID.ClassDControlFlags3,
                                                                               MemoryTypeID.ClassDControlFlags2,
                                                                                MemoryTypeID.LinearMasterGain };

            // The returned table holds the base entries that were not overwritten, plus the
            // family-specific ones set above.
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
            // A new dictionary is built on every call, so a caller that changes it does not affect
            // later calls.
            var mapping = new Dictionary<MemoryTypeID, MemoryTypeID[]>();
            // Reading MyoCommunicationCode is mapped to the memory types for the indicator blocks
            // content type. Dictionary.Add throws on a duplicate key, so each further key added
            // here must be distinct.
            mapping.Add(MemoryTypeID.MyoCommunicationCode, MapInstrumentContentTypeToMemoryTypes(InstrumentContentTypes.IndicatorBlocks));

            return mapping;
        }

        #endregion Method:  GetMappingForBlocksToApplyReadTo
        #region Method:  SetFrequencyAndLevel

        /// <summary>
        /// Nothing is sent to the instrument here. The values are only recorded for later use
        /// through ToneGeneratorFrequency and ToneGeneratorLevel, with no range check on either.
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
            // This is an iterator, so the sequence is produced again on each enumeration.
            // CreateContentTypeMapping snapshots it with ToArray, which keeps this order in the
            // IndicatorBlocks entry.
            get
            {
                yield return MemoryTypeID.VolumeControlCode;
                yield return MemoryTypeID.EEPromSpecificIndicatorControlCode;
                yield return MemoryTypeID.IndicatorControlAndPreCannedSoundCode;
                yield return MemoryTypeID.IndicatorValueToBlinkRateCode;
                yield return MemoryTypeID.BlinkConfigCode;
                // LinearMasterGain also appears in the Control_ClassDChannelAC entry, so this
                // memory type belongs to both content items.
                yield return MemoryTypeID.LinearMasterGain;
                yield return MemoryTypeID.IndicatorParameterLookupCode;
                yield return MemoryTypeID.SiloFlags;
                yield return MemoryTypeID.OutputSwitchFlags;
                yield return MemoryTypeID.FeatureConfiguration;
                yield return MemoryTypeID.OutputPinConfigCode;
                yield return MemoryTypeID.BatteryCheckButtonCode;
                yield return MemoryTypeID.BatteryCheckIndicatorCode;
                yield return MemoryTypeID.HardwareIndicatorParameterCode0;
                yield return MemoryTypeID.HardwareIndicatorParameterCode1;
                yield return MemoryTypeID.HardwareIndicatorParameterCode2;
                yield return MemoryTypeID.HardwareIndicatorParameterCode3;
                yield return MemoryTypeID.HardwareIndicatorParameterCode4;
                yield return MemoryTypeID.HardwareIndicatorParameterCode5;
                yield return MemoryTypeID.HardwareIndicatorParameterCode6;
                yield return MemoryTypeID.HardwareIndicatorParameterCode7;
                yield return MemoryTypeID.HardwareIndicatorParameterCode8;
                yield return MemoryTypeID.HardwareIndicatorParameterCode9;
                // The ClassD flags are listed here in order 1, 2, 3. The Control_ClassDChannelAC
                // entry lists them as 1, 3, 2, so the two arrays differ in order.
                yield return MemoryTypeID.ClassDControlFlags1;
                yield return MemoryTypeID.ClassDControlFlags2;
                yield return MemoryTypeID.ClassDControlFlags3;
                // The hardware indicator parameter codes continue here after the ClassD flags,
                // with A to C following 0 to 9.
                yield return MemoryTypeID.HardwareIndicatorParameterCodeA;
                yield return MemoryTypeID.HardwareIndicatorParameterCodeB;
                yield return MemoryTypeID.HardwareIndicatorParameterCodeC;
                // This is the last block of the list. An override of this property replaces the
                // whole sequence, not just the end of it.
                yield return MemoryTypeID.VolumeControlPatchParameters;
            }
        }

        #endregion IndicatorMemoryBlocks
        #endregion Properties
    }
}
