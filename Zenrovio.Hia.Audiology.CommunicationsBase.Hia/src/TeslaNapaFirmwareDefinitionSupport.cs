/*
 * Extends the parent firmware mapping for a variant whose tone generator is not driven through
 * parameter writes. It takes the parent's content-type table and overwrites more slots, including
 * calibration, signal path and indicator content. Indicator content expands to a list of 38 memory
 * blocks produced by IndicatorMemoryBlocks. The read mapping looks up the same IndicatorBlocks
 * content type under the Indicator key. SetFrequencyAndLevel only records the requested values in
 * two properties.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Communications;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Implementation support for the Napa firmware definition.
    /// </summary>
    public class TeslaNapaFirmwareDefinitionSupport : TeslaFirmwareDefinitionSupport
    {
        /// <summary>
        /// These hold the last values passed to SetFrequencyAndLevel. Both stay 0 until it is
        /// called, and derived classes can set them.
        /// </summary>
        public int ToneGeneratorFrequency { get; protected set; }
        public double ToneGeneratorLevel { get; protected set; }

        /// <summary>
        /// Runs the parent chain first, so these assignments replace the parent values; for
        /// example, CalibrationParameters ends up as HIASystemCore instead of CalibU3v1.
        /// </summary>
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            var MemoryTypeByInstrumentContentType = base.CreateContentTypeMapping();

            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.EnhancementParameters] = new[] { MemoryTypeID.EnhancementParam };
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.Parameters] = new[] { MemoryTypeID.Parameters };
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.ExtendedGain] = new[] { MemoryTypeID.ExtGain};
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.CalibrationParameters] = new[] { MemoryTypeID.HIASystemCore };
            // ToArray enumerates the virtual iterator once, when the table is built, so an
            // override of IndicatorMemoryBlocks takes effect here; the slot holds 38 types in
            // yield order.
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.IndicatorBlocks] = IndicatorMemoryBlocks.ToArray(); //This tuned allows us to read and write to both V2 and V3 tunes.
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.IndicatorParameters] = new[] { MemoryTypeID.Indicator }; //This tuned allows us to read and write to both V2 and V3 tunes.
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.PDM] = new[] { MemoryTypeID.SignalPathDm };
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.PMS] = new[] { MemoryTypeID.SignalPath };
            // This content type spans four memory types, kept in this order.
            MemoryTypeByInstrumentContentType[(int)InstrumentContentIdentifiers.PDM3or4] = new[] { MemoryTypeID.SignalPathDm, MemoryTypeID.SignalPathDm2, MemoryTypeID.SignalPathDm3and4, MemoryTypeID.FitRangeDm};
            return MemoryTypeByInstrumentContentType;

        }

        /// <summary>
        /// Blocks to read from the memory mapping
        /// </summary>
        protected override IDictionary<MemoryTypeID, MemoryTypeID[]> GetMappingForBlocksToApplyReadTo()
        {
            // A new dictionary with a single entry is built on each call: Indicator maps to
            // whatever MapInstrumentContentTypeToMemoryTypes returns for IndicatorBlocks.
            Dictionary<MemoryTypeID, MemoryTypeID[]> MemoryTypes = new Dictionary<MemoryTypeID, MemoryTypeID[]>();

            MemoryTypes.Add(MemoryTypeID.Indicator, MapInstrumentContentTypeToMemoryTypes(InstrumentContentTypes.IndicatorBlocks));

            return MemoryTypes;
        }

        /// <summary>
        /// Unlike the parent, this writes nothing to the instrument and does not call the base
        /// method. The values are only kept in ToneGeneratorFrequency and ToneGeneratorLevel for
        /// other code to read.
        /// </summary>
        public override void SetFrequencyAndLevel(int Frequency, double Level)
        {
            ToneGeneratorFrequency = Frequency;
            ToneGeneratorLevel = Level;
        }

        /// <summary>
        ///Returns all the indicator memory types.
        /// </summary>
        protected virtual IEnumerable<MemoryTypeID> IndicatorMemoryBlocks
        {
            // This is a lazy iterator, and each enumeration yields the sequence afresh: 2 blocks
            // of the 3_8k group, 25 of the 1_2k group, 10 of the 6_3k group, then Configuration,
            // 38 in total.
            get
            {
                yield return MemoryTypeID.Indicator3_8k;
                yield return MemoryTypeID.Indicator3_8k_2;

                yield return MemoryTypeID.Indicator1_2k;
                yield return MemoryTypeID.Indicator1_2k_2;
                yield return MemoryTypeID.Indicator1_2k_3;
                yield return MemoryTypeID.Indicator1_2k_4;
                yield return MemoryTypeID.Indicator1_2k_5;
                yield return MemoryTypeID.Indicator1_2k_6;
                yield return MemoryTypeID.Indicator1_2k_7;
                yield return MemoryTypeID.Indicator1_2k_8;
                yield return MemoryTypeID.Indicator1_2k_9;
                yield return MemoryTypeID.Indicator1_2k_10;
                yield return MemoryTypeID.Indicator1_2k_11;
                yield return MemoryTypeID.Indicator1_2k_12;
                yield return MemoryTypeID.Indicator1_2k_13;
                yield return MemoryTypeID.Indicator1_2k_14;
                yield return MemoryTypeID.Indicator1_2k_15;
                yield return MemoryTypeID.Indicator1_2k_16;
                yield return MemoryTypeID.Indicator1_2k_17;
                yield return MemoryTypeID.Indicator1_2k_18;
                yield return MemoryTypeID.Indicator1_2k_19;
                yield return MemoryTypeID.Indicator1_2k_20;
                yield return MemoryTypeID.Indicator1_2k_21;
                yield return MemoryTypeID.Indicator1_2k_22;
                yield return MemoryTypeID.Indicator1_2k_23;
                yield return MemoryTypeID.Indicator1_2k_24;
                yield return MemoryTypeID.Indicator1_2k_25;

                yield return MemoryTypeID.Indicator6_3k;
                yield return MemoryTypeID.Indicator6_3k_2;
                yield return MemoryTypeID.Indicator6_3k_3;
                yield return MemoryTypeID.Indicator6_3k_4;
                yield return MemoryTypeID.Indicator6_3k_5;
                yield return MemoryTypeID.Indicator6_3k_6;
                yield return MemoryTypeID.Indicator6_3k_7;
                yield return MemoryTypeID.Indicator6_3k_8;
                yield return MemoryTypeID.Indicator6_3k_9;
                yield return MemoryTypeID.Indicator6_3k_10;

                yield return MemoryTypeID.Configuration;
            }
        }
    }
}
