/*
 * Writes a fixed set of firmware parameter values into an HIAInstrument. Lock-on and silence
 * detection values go to their own memory types first. Then each of five environment memory types
 * receives the same noise reduction, wind noise, smoothing, expansion, channel mixer and limiter
 * values. Only matrix.Output changes the result, by picking the array written to
 * Limiter_fMPO_dBSPL.
 */
using System;
using Zenrovio.Hia.Audiology.Definition;

using Zenrovio.Hia.Audiology.Instrument;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    internal class SoundGearParameters
    {
        /// <summary>
        /// This is the only entry point, and the matrix is read only for its Output.
        /// </summary>
        public static void SetParameters(HIAInstrument instrument, Matrix matrix)
        {
            // Lock-on setup parameters
            instrument.SetParamValue(MemoryTypeID.MEMORYTYPE_LOCKON_HA, ParamIdentifier.SilDetect_CrossoverChannel, 0, 21, false);
            // Both lock-on memory types get the same crossover channel value at index 0.
            instrument.SetParamValue(MemoryTypeID.MEMORYTYPE_LOCKON_EXT, ParamIdentifier.SilDetect_CrossoverChannel, 0, 21, false);

            // The same threshold goes to the V-curve and S-curve memory types, each for both the
            // HA and music variants.
            instrument.SetParamValue(MemoryTypeID.MEMORYTYPE_SDLOSPEC_VCURVE_HA, ParamIdentifier.SdLoSpec_dBSPLDigRefThreshold, 0, -30.103, false);
            instrument.SetParamValue(MemoryTypeID.MEMORYTYPE_SDLOSPEC_VCURVE_MUSIC_HA1, ParamIdentifier.SdLoSpec_dBSPLDigRefThreshold, 0, -30.103, false);
            instrument.SetParamValue(MemoryTypeID.MEMORYTYPE_SDLOSPEC_SCURVE_HA, ParamIdentifier.SdLoSpec_dBSPLDigRefThreshold, 0, -30.103, false);
            instrument.SetParamValue(MemoryTypeID.MEMORYTYPE_SDLOSPEC_SCURVE_MUSIC_HA1, ParamIdentifier.SdLoSpec_dBSPLDigRefThreshold, 0, -30.103, false);

            instrument.SetParamValue(MemoryTypeID.MEMORYTYPE_SILDETECT_HA, ParamIdentifier.SilDetect_fLoSpecFcEstimate, 0, 0, false);
            instrument.SetParamValue(MemoryTypeID.MEMORYTYPE_SILDETECT_MUSIC_HA1, ParamIdentifier.SilDetect_fLoSpecFcEstimate, 0, 0, false);

            // Reasonable Value for Lock and Day/Night programs

            // Noise Reduction must be on
            var noiseReductionMemories = new [] { MemoryTypeID.MEMORYTYPE_ENVIRONMENT_NORMAL, MemoryTypeID.MEMORYTYPE_ENVIRONMENT_HA, MemoryTypeID.MEMORYTYPE_ENVIRONMENT_MUSIC_HA1, MemoryTypeID.MEMORYTYPE_ENVIRONMENT_MUSIC_HA2, MemoryTypeID.MEMORYTYPE_ENVIRONMENT_EXT};
            // Each memory type in the list receives the identical block of writes below, in this
            // order.
            foreach (var mem in noiseReductionMemories)
            {
                // dBRed max at 1.0dB
                instrument.SetParamValue(mem, ParamIdentifier.AdaptiveNoiseRed_DynamicNR_dBRed_ndBRed, 0, 1, false);
                // Reasonable number of regions
                instrument.SetParamValue(mem, ParamIdentifier.AdaptiveNoiseRed_DynamicNR_dBRed_ndBRed, 1, 0, false);
                // Indices 1 to 3 of the same parameter are set to zero, so each memory type holds
                // 1, 0, 0, 0 at indices 0 to 3.
                instrument.SetParamValue(mem, ParamIdentifier.AdaptiveNoiseRed_DynamicNR_dBRed_ndBRed, 2, 0, false);
                instrument.SetParamValue(mem, ParamIdentifier.AdaptiveNoiseRed_DynamicNR_dBRed_ndBRed, 3, 0, false);

                // Enable NR internal calculation
                instrument.SetParamValue(mem, ParamIdentifier.AdaptiveNoiseRed_nCtrlMethod, 0, 1, false);

                // Force Max NR
                instrument.SetParamValue(mem, ParamIdentifier.AdaptiveNoiseRed_SpeechToNoise_SNRRed_nSNRThresLowLevel, 0, 1, false);
                instrument.SetParamValue(mem, ParamIdentifier.AdaptiveNoiseRed_SpeechToNoise_SNRRed_nSNRThresHighLevel, 0, 1, false);

                // Force WNR detection constants
                instrument.SetParamValue(mem, ParamIdentifier.AdaptiveNoiseRed_WNRDetect_fWNRMinVarianceNormDegree, 0, 0.29, false);
                instrument.SetParamValue(mem, ParamIdentifier.AdaptiveNoiseRed_WNRDetect_fWNRMinCoefFitErr, 0, 0.4, false);

                // Sets indices 0 to 23, each to 1.
                for (var i = 0; i < 24; i++)
                {
                    // Reasonable value for Time and envelope constant WNR 
                    instrument.SetParamValue(mem, ParamIdentifier.AdaptiveNoiseRed_WNRDetect_fWNRBandwiseRedScale, i, 1, false);
                }
                // Reasonable value for Digital reference for WNR (Note 69dB is the vaue for universal digital reference)
                instrument.SetParamValue(mem, ParamIdentifier.AdaptiveNoiseRed_WNRDetect_cWNRDet_UnivDigitalRef, 0, -1.505, false);
                instrument.SetParamValue(mem, ParamIdentifier.AdaptiveNoiseRed_WNRDetect_cWNRDet_UnivDigitalRef, 1, -3.01, false);

                // Force WNB 0.3s ON / 0.6s OFF
                instrument.SetParamValue(mem, ParamIdentifier.AdaptiveNoiseRed_Smoothing_fTimeConst, 0, 0.3, false);
                instrument.SetParamValue(mem, ParamIdentifier.AdaptiveNoiseRed_Smoothing_fTimeConst, 1, 0.6, false);

                // Make sure the ExpNR is enabled for models with Expansion processing
                instrument.SetParamValue(mem, ParamIdentifier.AdaptiveNoiseRed_ExpNRCtrl_nExpNRCtrl, 0, 1, false);

                // Depending on the plugin, set the minCR3 for the memories
                instrument.SetParamValue(mem, ParamIdentifier.ChannelMixer_StageA_8934_MTI, 1, 4, false); // make sure external power is not reduced (orange box)
                // The array is built again for every memory type. Its length, not a constant, sets
                // how many limiter indices are written.
                var minCr3 = GetSoundGearCR3(matrix.Output);
                for (int i = 0; i < minCr3.Length; i++)
                {
                    instrument.SetParamValue(mem, ParamIdentifier.Limiter_fMPO_dBSPL, i, minCr3[i], false);
                }
            }
        }

        /// <summary>
        /// Returns 24 equal values for each of the two supported outputs; for example, output 80
        /// yields 1.5 at indices 0 to 23. Any other output throws NotImplementedException.
        /// </summary>
        private static double[] GetSoundGearCR3(int matrixOutput)
        {
            if (matrixOutput == 93)
            {
                // special BTA
                return new[] {1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4, 1.4};
            }

            if (matrixOutput == 80)
            {
                // special BTA
                return new[] {1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5, 1.5};
            }

            // Because this runs inside the loop, an unsupported output throws after the first
            // memory type has already received its earlier writes, and those writes are not
            // undone.
            throw new NotImplementedException("Need code for Output of " + matrixOutput);
        }
    }
}
