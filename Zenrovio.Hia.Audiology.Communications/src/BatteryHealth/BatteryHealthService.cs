/*
 * Reads the battery log from a connected rechargeable instrument and turns it into a
 * BatteryHealthResult. ReadAndEvaluateBattery screens out non-rechargeable product families and
 * missing or short logs. ReadBatteryLogFromLiveAid pulls the BATTERYLOG block through the
 * communication agent, and EvaluateBattery runs the capacity estimate and maps its outcome to a
 * diagnosis.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System.Diagnostics;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using BatteryHealthResult = Zenrovio.Hia.Audiology.Instrument.BatteryHealthService.BatteryHealthResult;
using BatteryHealthDiagnosis = Zenrovio.Hia.Audiology.Instrument.BatteryHealthService.BatteryHealthDiagnosis;

namespace Zenrovio.Hia.Audiology.Communications.BatteryHealth
{
    /// <summary>
    /// Used to diagnose health of battery.
    /// This is a readonly method (it will not change anything on the device).
    /// </summary>
    public static class BatteryHealthService
    {

        /// <summary>
        /// Each early exit returns NotSupported with no platform, table key or log attached.
        /// </summary>
        public static BatteryHealthResult ReadAndEvaluateBattery(ICommunicationAgent commAgent, Side side, IAudiologyInstrument audiologyInstrument)
        {


            if (!audiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRechargeableProductFamily())
            {
                return new BatteryHealthResult(null, BatteryHealthDiagnosis.NotSupported, null, null, 0, 0, 0);
            }

            byte[] batteryLogBytes = ReadBatteryLogFromLiveAid(commAgent, side, audiologyInstrument);
            // PreprocessBatteryLog reads bytes up to index 8257, so any shorter log is turned away
            // here.
            if (batteryLogBytes == null || batteryLogBytes.Length < BatteryHealthCalculation.LOG_FILE_SIZE)
            {
                return new BatteryHealthResult(null, BatteryHealthDiagnosis.NotSupported, null, null, 0, 0, 0);
            }

            BatteryCharacteristics batteryCharacteristics = BatteryHealthDataProvider.GetBatteryCharacteristics(audiologyInstrument.Definition.AudiologyInstrumentConfig);
            // Stored in the result as the platform name; it does not affect the calculation.
            const string firmwarePlatform =  "FaradayHopper";
            return EvaluateBattery(batteryLogBytes, batteryCharacteristics, firmwarePlatform);
        }


        private static BatteryHealthResult EvaluateBattery(byte[] batteryLogBytes, 
            BatteryCharacteristics batteryCharacteristics, string firmwarePlatform)
        {
            // Throws when the characteristics name an unknown table key; an InvalidDataException
            // from a bad log pointer also propagates out of the calculation below.
            int[] stateOfCharge = BatteryHealthDataProvider.GetStateOfChargeTable(batteryCharacteristics.StateOfChargeTableKey);
            double batteryCapacity;

            int daysFoundInLog;
            double goodBootPercentage;
            batteryCapacity = BatteryHealthCalculation.EstimateBatteryCapacity(batteryLogBytes, batteryCharacteristics, stateOfCharge, out daysFoundInLog, out goodBootPercentage);
            // Both values are rounded to two decimals with halves away from zero, so 0.125 becomes
            // 0.13 and -1 stays -1.
            batteryCapacity = Math.Round(batteryCapacity, 2, MidpointRounding.AwayFromZero);
            goodBootPercentage = Math.Round(goodBootPercentage, 2, MidpointRounding.AwayFromZero);

            BatteryHealthResult batteryHealth;
            // A negative capacity marks fewer than MIN_DAYS usable days; the result still carries
            // the day count and the log, but reports zero for capacity and good-boot share.
            if (batteryCapacity < 0)
            {
                batteryHealth = new BatteryHealthResult(firmwarePlatform, BatteryHealthDiagnosis.NotEnoughData,
                    batteryCharacteristics.StateOfChargeTableKey, batteryLogBytes, daysFoundInLog, 0, 0);
            }
            else
            {
                batteryHealth = new BatteryHealthResult(firmwarePlatform, BatteryHealthDiagnosis.EnoughData,
                   batteryCharacteristics.StateOfChargeTableKey, batteryLogBytes, daysFoundInLog, goodBootPercentage, batteryCapacity);
            }

            return batteryHealth;
        }



        /// <summary>
        /// Relies on the agent being a CommunicationAgent with an entry for this side, and on the
        /// instrument converting to an EngineeringInstrument.
        /// </summary>
        private static byte[] ReadBatteryLogFromLiveAid(ICommunicationAgent commAgent, Side side, IAudiologyInstrument audiologyInstrument)
        {
            IProgrammingService programmingService = ((CommunicationAgent)commAgent).GetInitializedProgrammingService();
            Instrument instrument = ((CommunicationAgent)commAgent)._instruments[side];
            EngineeringInstrument engineeringInstrument = (EngineeringInstrument)(audiologyInstrument as HIAInstrument);

            // When the firmware data has no BATTERYLOG block, null is returned, which the caller
            // reports as NotSupported.
            if (engineeringInstrument.FirmwareData.MemoryBlockExists(MemoryTypeID.BATTERYLOG))
            {
                InstrumentContentTypes contentType = InstrumentContentTypes.SuperDebuggerLog;
                // Reads the SuperDebuggerLog content into a transaction and applies it through the
                // agent; the BATTERYLOG block is read only after this step.
                ReadTransactionInstructions readInstructions = new ReadTransactionInstructions(side, contentType, false);
                var readTransaction = programmingService.ReadAndCreateTransaction(instrument.HiaAudiologyInstrumentHandle, readInstructions);
                ((CommunicationAgent)commAgent).ApplyReadTransaction(readTransaction);

                IMemoryBlockData memoryBlock = engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.BATTERYLOG);

                // Returns the whole block from offset 0; its length decides whether the caller
                // accepts it.
                byte[] batteryLogBytes = memoryBlock.Read(0, memoryBlock.Length);
                return batteryLogBytes;
            }

            Debug.WriteLine("BATTERYLOG memory block is not found");
            return null;
        }




    }
}
