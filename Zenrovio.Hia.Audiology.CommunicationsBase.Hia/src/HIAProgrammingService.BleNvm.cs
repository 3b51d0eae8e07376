/*
 * Resets the BLE non-volatile memory of an HIA aid to the firmware defaults. It first sets each
 * writable parameter in the instrument object to its default, then writes the whole memory block
 * through the instrument programmer in a single call. Engineering-layer failures are passed to
 * ExceptionMapper.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public partial class HIAProgrammingService
    {
        /// <summary>
        /// Sets the BLE non-volatile parameters of the aid back to their firmware defaults, except
        /// the ones to skip, and writes the block; used to recover an aid whose BLE NVM is corrupted.
        /// </summary>
        public void ResetBleNvmParametersToFactoryDefaults(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, HashSet<ParamIdentifier> parametersToSkip)
        {
            // These are direct casts, so a handle or instrument of another type throws
            // InvalidCastException before the try block starts.
            HiaAudiologyInstrumentHandle hiaInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            HIAInstrument hiaInstrument = (HIAInstrument)ai;

            try
            {
                MemoryTypeID memType = hiaInstrument.GetMemoryType(MemoryTypeID.EEPROM_BLE_NVM_Information);
                // Read-only parameters are always skipped. A null skip set resets every writable
                // parameter. Each skip check casts the parameter's identifier to ParamIdentifier.
                foreach (var param in hiaInstrument.EngineeringInstrument.FirmwareData.GetParameterCollection(memType).ParameterDefinitionList
                    .Where(p => !p.ReadOnly && (parametersToSkip == null || !parametersToSkip.Contains((ParamIdentifier)p.ParameterIdentifier))))
                {
                    // This only changes the instrument object; nothing reaches the aid until the
                    // write below.
                    hiaInstrument.SetParamValue(memType, param.ParameterIdentifier, (int)param.Channel, param.Default, true);
                }

                // One write covers the whole BLE NVM memory type, not single parameters.
                _instrumentProgrammer.Write(hiaInstrumentHandle.EngineeringHandle, hiaInstrument.EngineeringInstrument.FirmwareData, memType, true, true, true);
            }
            catch (EngineeringException e)
            {
                // Only EngineeringException is caught; exceptions of any other type leave the
                // method unchanged.
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }
        }
    }
}
