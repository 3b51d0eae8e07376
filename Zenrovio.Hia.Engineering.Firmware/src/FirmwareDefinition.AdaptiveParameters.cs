using System.Linq;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware
{
    public partial class FirmwareDefinition
    {
        /// <summary>
        /// True when one of the named memory blocks holds parameters of the adaptive parameter
        /// translator.
        /// </summary>
        private bool ContainsAdaptedParameterData(string[] memoryBlockNames)
        {
            return memoryBlockNames.Any(name =>
                AdaptiveParameterTranslator.IsAdaptedMemory((MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(name)));
        }

        /// <summary>
        /// Hands the adaptive parameter translator the instrument values that the read brought in:
        /// each adapted parameter of a block that was read is translated out of the read data.
        /// </summary>
        private void InitializeAdaptiveParametersFromRead(IMemoryReadTransaction readTransaction)
        {
            if (readTransaction.MemoryBlocks == null)
                return;

            MemoryTypeID[] blocksRead = readTransaction.BlocksReadByID;
            var adaptedValuesGroupedByMemory = AdaptiveParameterTranslator.GetCurrentValues()
                .Where(pv => blocksRead.Contains(pv.MemoryType))
                .GroupBy(pv => pv.MemoryType)
                .ToList();

            foreach (var memoryTypeValueGroup in adaptedValuesGroupedByMemory)
            {
                var memoryBlock = readTransaction.MemoryBlocks.Find(memoryTypeValueGroup.Key);
                if (memoryBlock == null)
                    continue;

                foreach (var parameterGroup in memoryTypeValueGroup)
                {
                    var paramDef = GetParameterDefinition(parameterGroup.MemoryType, parameterGroup.ParamIdentifier, parameterGroup.Channel);

                    double instrumentValue;
                    if (ParamTranslator.DSPToParam(paramDef, memoryBlock, out instrumentValue))
                    {
                        AdaptiveParameterTranslator.SetInstrumentValue(parameterGroup.MemoryType, parameterGroup.ParamIdentifier, parameterGroup.Channel, instrumentValue);
                    }
                }
            }
        }
    }
}
