using System;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;
namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// Set the Mandarin parameters
    /// </summary>
#if !NON_INJECTED
    [System.Reflection.Obfuscation(Exclude = true)]
#endif
    internal class TaskSetMandarinParameters : CommunicationAgent.Task
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TaskSetMandarinParameters(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent,
                                         Side side)
            : base(userCallback, stateObject, commAgent, side)
        {
        }

        /// <summary>
        /// Indicate Read/Write transaction.
        /// </summary>
        public override bool IsWriteTask => true;

        /// <summary>
        /// If task fails, go no further.
        /// </summary>
        public override bool AbortOnWriteFailure => true;

        /// <summary>
        /// Do preprocessing that needs to occur in main thread.
        /// </summary>
        public override void PreProcessOnMainThread()
        {
        }

        /// <summary>
        /// Executes the body on the comm thread.
        /// </summary>
        public override void ExecuteBodyOnCommThread()
        {
            var instrument = CommunicationAgent._instruments[Side];

            var ai = instrument.AudiologyInstrument;
            var hia = (HIAInstrument)ai;
            var programmingService = CommunicationAgent.GetInitializedProgrammingService();


            var fittingMda = hia.FittingMDA;
            if (!ai.UseMandarinParametersInZSeriesAndNewer() || ((IFittingMdaV2)fittingMda).MandarinParameters == true)
            {
                return;
            }

            // add private parameters
            FirmwareDataBuilder.EnablePrivateParameters(hia.FirmwareData);

            var readInstructions = new ReadTransactionInstructions(Side,
                InstrumentContentTypes.SystemPrivateParameters | InstrumentContentTypes.ActiveMemory, true);
            var readTransaction = programmingService.ReadAndCreateTransaction(instrument.HiaAudiologyInstrumentHandle,
                readInstructions);

            instrument.FirmwareDefinitionSupport.ApplyReadTransaction(instrument.HiaAudiologyInstrumentHandle,
                instrument.AudiologyInstrument, readTransaction, false);

            instrument.BlocksRead |= InstrumentContentTypes.SystemPrivateParameters |
                                     InstrumentContentTypes.ActiveMemory;

            if (!UpdateMandarinParameters(instrument.AudiologyInstrument))
            {
                return;
            }

            BasicLogManager.GetLogger(GetType()).Info("TaskSetMandarinParameters: Parameters have been Customized");
        }

        /// <summary>
        /// Update the Mandarin parameters
        /// </summary>
        static bool UpdateMandarinParameters(IAudiologyInstrument ai)
        {
            var hia = (HIAInstrument)ai;
            var fittingMda = hia.FittingMDA;

            if (!ai.NeedToUpdateMandarinParametersInZSeriesAndNewer())
            {
                return true;
            }
            // if these parameters are present, update them
            ((IFittingMdaV2)fittingMda).MandarinParameters = true;

            // turn off Encaptus Midi Release and Release
            if (hia.GetParamDefinition(
                                       (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)550, 
                                       (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)750, 0
                                      ) != null
               )
            {
#pragma warning disable CS0618 // Type or member is obsolete
                hia.SetParamValue(
                                  (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)550, 
                                  (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)750, 0, 0.01, 
                                  false
                                 );
#pragma warning restore CS0618 // Type or member is obsolete
            }

            // turn on ECAPTTTUS Favor Input
            if (hia.GetParamDefinition(
                                       (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)550, 
                                       (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)754, 0
                                      ) != null
               )
            {
#pragma warning disable CS0618 // Type or member is obsolete
                hia.SetParamValue(
                                  (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)550, 
                                  (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)754, 0, 0.498, 
                                  false
                                 );
#pragma warning restore CS0618 // Type or member is obsolete
            }

            // 765 Compression Minimum Legend Values
            if (hia.GetParamDefinition(
                                       (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)550, 
                                       (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)765, 0
                                      ) != null
               )
            {
#pragma warning disable CS0618 // Type or member is obsolete
                hia.SetParamValue(
                                  (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)550, 
                                  (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)765, 0, -3.01, 
                                  false
                                 );
#pragma warning restore CS0618 // Type or member is obsolete
            }

            if (hia.GetParamDefinition(
                                       (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)550, 
                                       (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)765, 1
                                      ) != null
               )
            {
#pragma warning disable CS0618 // Type or member is obsolete
                hia.SetParamValue(
                                  (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)550, 
                                  (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)765, 1, -1.999, 
                                  false
                                 );
#pragma warning restore CS0618 // Type or member is obsolete
            }

            if (hia.GetParamDefinition(
                                       (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)550, 
                                       (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)765, 2
                                      ) != null
               )
            {
#pragma warning disable CS0618 // Type or member is obsolete
                hia.SetParamValue(
                                  (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)550, 
                                  (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)765, 2, 5.997, 
                                  false
                                 );
#pragma warning restore CS0618 // Type or member is obsolete
            }

            if (hia.GetParamDefinition(
                                       (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)550, 
                                       (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)9329, 0
                                      ) != null
               )
            {
#pragma warning disable CS0618 // Type or member is obsolete
                hia.SetParamValue(
                                  (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)550, 
                                  (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)9329, 0, 0.3, 
                                  false
                                 );
#pragma warning restore CS0618 // Type or member is obsolete
            }

            // mem 0-5, telecoil mem correction 
            foreach (IMemory mem in ai.GetAllMemories())
            {
                // update wind noise position to match Z4LP behavior and then update related parameters 
                if (mem.Adjustments["SingleMicNoiseReduction"] is HIASingleMicNoiseReductionAdjustment adjustment)
                {
                    adjustment.SyncPositionWithParameters(false);
                    adjustment.SetPositionInternally(adjustment.Position);
                }

                MemoryTypeID memoryType = CommonAdjustmentFunctions.GetFirmwareMemory(mem.MemoryIndex);

                // 1616 Detect Time Constant
                if (hia.GetParamDefinition(
                                           memoryType, 
                                           (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)1616, 0
                                          ) != null
                   )
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    hia.SetParamValue(memoryType, 
                                      (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)1616, 0, 0.3, 
                                      false
                                     );
#pragma warning restore CS0618 // Type or member is obsolete
                }

                // 210 Keep Sound Comfortable Rise Time
                if (hia.GetParamDefinition(memoryType, 
                                           (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)210, 0
                                          ) != null
                   )
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    hia.SetParamValue(memoryType, 
                                      (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)210, 0, 0.3,
                                      false
                                     );
#pragma warning restore CS0618 // Type or member is obsolete
                }

                // MECO Gain and Telecoil
                if (hia.GetParamDefinition(
                                           memoryType, 
                                           (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)9327, 0
                                          ) != null
                   )
                {
                    double mecoGain = 0.3;
                    if (CommonAdjustmentFunctions.ShouldUseUniqueMECOGainParametersForTelecoilMemory(hia) &&
                        mem.MemoryEnvironment.IsCoilOrLoopEnvironment())
                    {
                        mecoGain = 3;
                    }
#pragma warning disable CS0618 // Type or member is obsolete
                    hia.SetParamValue(memoryType, 
                                      (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)9327, 0, mecoGain, 
                                      false
                                     );
#pragma warning restore CS0618 // Type or member is obsolete
                }
            }

            // 504, 505
            if (hia.GetParamDefinition(
                                       (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                       (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)756, 0
                                      ) != null
               )
            {
                double sourceValue = hia.GetParamValue(
                                               (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)505, 
                                               (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)756, 
                                               0
                                              );
#pragma warning disable CS0618 // Type or member is obsolete
                hia.SetParamValue(
                                  (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                  (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)756, 0, sourceValue,
                                  false
                                 );
#pragma warning restore CS0618 // Type or member is obsolete
            }

            if (hia.GetParamDefinition(
                                       (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                       (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)785, 0
                                      ) != null
               )
            {
                double sourceValue = hia.GetParamValue(
                                               (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)505, 
                                               (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)785,
                                               0
                                              );
#pragma warning disable CS0618 // Type or member is obsolete
                hia.SetParamValue(
                                  (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                  (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)785, 0, sourceValue,
                                  false
                                 );
#pragma warning restore CS0618 // Type or member is obsolete
            }

            if (hia.GetParamDefinition(
                                       (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                       (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)780, 0
                                      ) != null
               )
            {
                double sourceValue = hia.GetParamValue(
                                               (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)505, 
                                               (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)780,
                                               0
                                              );
#pragma warning disable CS0618 // Type or member is obsolete
                hia.SetParamValue(
                                  (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                  (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)780, 0, sourceValue,
                                  false
                                 );
#pragma warning restore CS0618 // Type or member is obsolete
            }

            if (hia.GetParamDefinition(
                                       (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                       (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)759, 0
                                      ) != null
               )
            {
                double sourceValue = hia.GetParamValue(
                                               (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)505, 
                                               (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)759,
                                               0
                                              );
#pragma warning disable CS0618 // Type or member is obsolete
                hia.SetParamValue(
                                  (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                  (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)759, 0, sourceValue,
                                  false
                                 );
#pragma warning restore CS0618 // Type or member is obsolete
            }

            if (hia.GetParamDefinition(
                                       (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                       (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)760, 0
                                      ) != null
               )
            {
                double sourceValue = hia.GetParamValue(
                                               (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)505, 
                                               (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)760,
                                               0
                                              );
#pragma warning disable CS0618 // Type or member is obsolete
                hia.SetParamValue(
                                  (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                  (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)760, 0, sourceValue,
                                  false
                                 );
#pragma warning restore CS0618 // Type or member is obsolete
            }

            if (hia.GetParamDefinition(
                                       (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                       (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)767, 0
                                      ) != null
               )
            {
                double sourceValue = hia.GetParamValue(
                                               (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)505, 
                                               (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)767,
                                               0
                                              );
#pragma warning disable CS0618 // Type or member is obsolete
                hia.SetParamValue(
                                  (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                  (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)767, 0, sourceValue,
                                  false
                                 );
#pragma warning restore CS0618 // Type or member is obsolete
            }

            if (hia.GetParamDefinition(
                                       (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                       (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)1616, 0
                                      ) != null
               )
            {
                double sourceValue = hia.GetParamValue((Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)505,
                                               (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)1616, 0
                                              );
#pragma warning disable CS0618 // Type or member is obsolete
                hia.SetParamValue((Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504,
                                  (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)1616, 0, sourceValue,
                                  false
                                 );
#pragma warning restore CS0618 // Type or member is obsolete
            }

            if (hia.GetParamDefinition(
                                       (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                       (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)210, 0
                                      ) != null
               )
            {
                double sourceValue = hia.GetParamValue(
                                               (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)505, 
                                               (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)210, 0
                                              );
#pragma warning disable CS0618 // Type or member is obsolete
                hia.SetParamValue(
                                  (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                  (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)210, 0, sourceValue,
                                  false
                                 );
#pragma warning restore CS0618 // Type or member is obsolete
            }

            if (hia.GetParamDefinition(
                                       (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                       (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)9327, 0
                                      ) != null
               )
            {
                double sourceValue = hia.GetParamValue(
                                               (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)505, 
                                               (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)9327,
                                               0
                                              );
#pragma warning disable CS0618 // Type or member is obsolete
                hia.SetParamValue(
                                  (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID)504, 
                                  (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)9327, 0, sourceValue,
                                  false
                                 );
#pragma warning restore CS0618 // Type or member is obsolete
            }

            // refresh the advanced custom screen
            hia.FireParameterDataChanged();

            return true;
        }
    }
}
