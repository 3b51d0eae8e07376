/*
 * Extends the parent firmware-definition support: the content-type mapping gets a single block for
 * Tpm content, and the indicator block list gains six color, hue and sequence blocks after the
 * inherited ones.
 */
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    internal class FaradayProvidenceFirmwareDefinitionSupport : FaradayParisFirmwareDefinitionSupport
    {
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            MemoryTypeID[][] mapping = base.CreateContentTypeMapping();

            // Only the Tpm slot is replaced; every other slot keeps what the base mapping built.
            mapping[(int)InstrumentContentIdentifiers.Tpm] = new[] { MemoryTypeID.TpmMemory1 };

            return mapping;
        }

        protected override IEnumerable<MemoryTypeID> IndicatorMemoryBlocks
        {
            get
            {
                // Base blocks are yielded first, so the six added blocks always come after them,
                // and each enumeration reruns this iterator.
                foreach (MemoryTypeID indicatorMemoryBlock in base.IndicatorMemoryBlocks)
                {
                    yield return indicatorMemoryBlock;
                }
                yield return MemoryTypeID.BrwsIndicatorsColors;
                yield return MemoryTypeID.BrwsIndicatorsColorsChA;
                yield return MemoryTypeID.BrwsIndicatorsHues;
                yield return MemoryTypeID.BrwsIndicatorsHuesChA;
                yield return MemoryTypeID.BrwsIndicatorsSequences;
                yield return MemoryTypeID.BrwsIndicatorsSequencesChA;
            }
        }
    }
}
