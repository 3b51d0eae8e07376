namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Interfaces;
    using Zenrovio.Hia.Engineering.Firmware.Memory;

    public partial class HIAInstrument
    {
        /// <summary>
        /// Blocks that hold the self-check (self diagnosis) record, whichever of them the firmware
        /// definition has.
        /// </summary>
        private static readonly MemoryTypeID[] SelfCheckMemoryBlocks =
        {
            MemoryTypeID.SelfDiagnosisData,
            MemoryTypeID.SDCDataBlock,
            MemoryTypeID.SelfCheckBlock1EEPROM,
            MemoryTypeID.SelfCheckBlock1RAM,
        };

        /// <summary>
        /// Clears the self-check record in this instrument object, as ClearFBCMSGData does for the
        /// FBC MSG block: every parameter of each self-check block the firmware definition holds
        /// is set back to its default. Nothing is written to the aid; the caller writes the
        /// self-diagnosis content afterwards.
        /// </summary>
        public void ClearSelfCheckData()
        {
            foreach (MemoryTypeID memoryType in SelfCheckMemoryBlocks)
            {
                IParameterCollection collection = EngineeringInstrument.FirmwareData.GetParameterCollection(memoryType);
                if (collection == null)
                {
                    continue;
                }

                foreach (IParamDefinition paramDef in collection.ParameterDefinitionList)
                {
                    this.SetParamValue(memoryType, paramDef.ParameterIdentifier, (int)paramDef.Channel, paramDef.Default, false);
                }
            }
        }
    }
}
