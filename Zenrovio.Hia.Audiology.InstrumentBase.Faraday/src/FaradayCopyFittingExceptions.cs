/*
 * Creates the copy-fitting memento aspects for three groups of settings: the double-tap gesture
 * flag, the fall-detection thresholds and the Bluetooth accessory pairing blocks. The two methods
 * that return sequences are lazy iterators. Their casts and firmware lookups run only when a
 * caller enumerates them, as FaradayInstrument.GetCopyFittingAspect does through AddRange. Pairing
 * mementos come from a private helper that turns each parameter of an existing memory block into
 * one memento, and it yields nothing for a block the firmware lacks.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.CopyFittingAspects;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.CopyFittingAspects;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday
{
    public static class FaradayCopyFittingExceptions
    {
        /// <summary>
        /// The source is cast to HIAInstrument, so a source of any other type throws
        /// InvalidCastException here; the destination is passed on uncast.
        /// </summary>
        public static CopyFittingMementoAspect GetAspectToMaintainGestureEnabled(IAudiologyInstrument sourceInstrument, IAudiologyInstrument destinationInstrument)
        {
            return new DoubleTapEnabledCopyFittingAspect(
                    (HIAInstrument)sourceInstrument,
                    destinationInstrument);
        }

        public static IEnumerable<CopyFittingMementoAspect> GetAspectsToMaintainFallDetectionSensitivitySettings(IAudiologyInstrument instrument)
        {
            var hiaInstrument = (HIAInstrument)instrument;

            // The product family picks the first pair. Rome-or-newer 2.4 GHz parts use
            // FALL_MOTION_THRESHOLD and FALL_TEMPERATURE_THRESHOLD; other parts use the incoming
            // and outgoing FD motion thresholds.
            if (instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ())
            {
                yield return new CommonMemoryAccessMemento(hiaInstrument, MemoryTypeID.ML_Internal_Memory_Algorithms, ParamIdentifier.FALL_MOTION_THRESHOLD);
                yield return new CommonMemoryAccessMemento(hiaInstrument, MemoryTypeID.ML_Internal_Memory_Algorithms, ParamIdentifier.FALL_TEMPERATURE_THRESHOLD);
            }
            else
            {
                yield return new CommonMemoryAccessMemento(hiaInstrument, MemoryTypeID.ML_Internal_Memory_Algorithms, ParamIdentifier.FD_INCOMING_MOTION_THRESH);
                yield return new CommonMemoryAccessMemento(hiaInstrument, MemoryTypeID.ML_Internal_Memory_Algorithms, ParamIdentifier.FD_OUTGOING_MOTION_THRESH);
            }

            // These three temperature parameters are yielded for every family, so each full
            // enumeration gives exactly five mementos.
            yield return new CommonMemoryAccessMemento(hiaInstrument, MemoryTypeID.ML_Internal_Memory_Algorithms, ParamIdentifier.FD_TEMP_AVERAGE_OUT_THRESH_ABS);
            yield return new CommonMemoryAccessMemento(hiaInstrument, MemoryTypeID.ML_Internal_Memory_Algorithms, ParamIdentifier.FD_TEMP_MAX_TIME_INTERVAL_SECONDS);
            yield return new CommonMemoryAccessMemento(hiaInstrument, MemoryTypeID.ML_Internal_Memory_Algorithms, ParamIdentifier.FD_TEMP_MIN_WINDOW_DURATION_SECONDS);
        }

        public static IEnumerable<CopyFittingMementoAspect> GetAspectsToMaintainAccessoryPairingInformation(IAudiologyInstrument instrument)
        {
            var hiaInstrument = (HIAInstrument)instrument;

            // The master block is read before the slave block, so the result lists the master
            // parameters first; either part is empty when its block does not exist.
            foreach (var bluetoothMemoryBlock in new[] { MemoryTypeID.NVM_RAM_BLE_Info_Master, MemoryTypeID.NVM_RAM_BLE_Info_Slave })
            {
                foreach (var aspect in GetAllAspectsFromMemoryBlock(hiaInstrument, bluetoothMemoryBlock))
                {
                    yield return aspect;
                }
            }
        }

        private static IEnumerable<CommonMemoryAccessMemento> GetAllAspectsFromMemoryBlock(HIAInstrument instrument, MemoryTypeID memoryBlock)
        {
            var engInstrument = instrument.EngineeringInstrument;
            // A missing block ends the sequence with no items instead of throwing, so firmware
            // without it contributes nothing.
            if (!engInstrument.FirmwareData.MemoryBlockExists(memoryBlock))
            {
                yield break;
            }

            // One memento per parameter definition, in the collection's list order.
            foreach (var parameterDefinition in engInstrument.FirmwareData.GetParameterCollection(memoryBlock).ParameterDefinitionList)
            {
                yield return new CommonMemoryAccessMemento(instrument, memoryBlock, parameterDefinition.ParameterIdentifier);
            }
        }
    }
}
