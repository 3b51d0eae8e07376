using System;

namespace Zenrovio.Hia.Engineering.Firmware.Roxo
{
   /// <summary>
   /// Calculates the MSG for both the omni and the directional feedback path impulse response.
   ///
   /// To obtain the uncancelled indirect feedback path, the signal from the microphone
   /// is subject to noise cancellation before it is used to estimate the MSG.
   /// This implies that the MSG does not always refer towards the microphone like the feedback path impulse response.
   /// Therefore a small subsystem calculates the Min(erle) and redefines the microphone signal. It is a
   /// mathematically, equivalent process. The main process calculates the MSG for the redefined signal and
   /// the result is corrected towards the microphone.
   ///
   /// All input and output arrays are processed as vectors.
   ///
   /// For information about MSGPred see the documentation of inspire.
   /// The MSGPred class inside inspire is used for MSG prediction.
   /// </summary>
   public class MsgPred_Estimate
   {
      #region Constants

      /// <summary>
      /// Gets the number of input filters
      /// </summary>
      public const int NUMBER_OF_INPUT_FILTERS = 2;

      /// <summary>
      /// Gets the index of the omni filter in the input filter parameter array
      /// Attention: The order is fixed through the coefficient file read in the executing code <br/>
      /// </summary>
      public const int INDEX_OF_OMNI_FILTER = 0;

      /// <summary>
      /// Gets the index of the directional filter in the input filter parameter array.
      /// Attention: The order is fixed through the coefficient file read in the executing code <br/>
      /// </summary>
      public const int INDEX_OF_DIRECTIONAL_FILTER = 1;

      /// <summary>
      /// Number of variables of firmware error detectors <br/>
      /// </summary>
      public const uint NUMBER_OF_FIRMWARE_ERROR_VALUES = 4;

      /// <summary>
      /// Total number of calculated MSG bins
      /// </summary>
      public const uint N_MSG_TOTAL_BINS = 82;

      /// <summary>
      /// index of first item in binary array that is used as display index for MSG output
      /// </summary>
      private const uint LC_FIRST_DISPLAY_INDEX = 1;

      /// <summary>
      /// Number of external MSG bins in Hz
      /// </summary>
      public const uint N_MSG_BINS = 78;

      /// <summary>
      /// Number of frequency bins of receiver linearity input
      /// </summary>
      public const uint N_RECEIVER_LINEARITY = 16;

      /// <summary>
      /// Bulkdelay offset in number of taps for fit and adaptive
      /// </summary>
      private const int LC_LEADING_OFFSET = 2;

      /// <summary>
      /// Length of test set for normalised filter difference.
      /// </summary>
      private const int LC_SET_LENGTH = 10;

      /// <summary>
      /// Bulkdelay offset in number of taps for centroid estimation
      /// </summary>
      private const uint LC_BULKDELAY_OFFSET = 8;

      // Bulkdelay limits for WOLA-FDAF HI-platforms
      private const uint LC_MIN_BULKDELAY = 7;
      private const uint LC_MAX_BULKDELAY = 37;

      // Reshuffle definitions
      private const uint LC_FIRMWARE_P1FINAL_POS = 0;
      private const uint LC_FIRMWARE_P2MINIMUM_POS = 1;
      private const uint LC_FIRMWARE_P3MAXIMUM_POS = 2;
      private const uint LC_FIRMWARE_P4INITIAL_POS = 3;
      private const uint LC_FIRMWARE_FLAGS = 4;
      private const uint LC_FIRMWARE1 = 0;
      private const uint LC_FIRMWARE2 = 1;
      private const uint LC_FIRMWARE3 = 2;
      private const uint LC_FIRMWARE4 = 3;

      #endregion Constants

      #region Variables

      /// <summary>
      /// MSGPred_EstimateMSG data.
      /// </summary>
      private MsgPred_EstimateMSG MSGPred_EstimateMSGData;
      /// <summary>
      /// Overall success in class.
      /// </summary>
      private OverallSuccess OverallSuccessData;
      /// <summary>
      /// Msg has been estimated
      /// </summary>
      private bool msgHasBeenEstimated;

      #endregion Variables

      #region Public Functions

      /// <summary>
      /// Constructor of the MSG prediction class
      /// </summary>
      ///
      /// <param name="h">
      /// indirect feedback path impulse response estimated by the noise cancellation
      /// </param>
      ///
      /// <param name="receiverLinearitydB">
      /// receiver linearity in dB
      /// </param>
      ///
      /// <param name="msgOnalwaysBetterThanMSGOff">
      /// Sets all msgOnOmni(bin) whenever msgOnOmni(bin) &lt; msgOffOmni(bin) and
      /// msgOnDir(bin) whenever msgOnDir(bin) &lt; msgOffDir(bin)
      /// </param>
      ///
      /// <param name="nBulkdelay">
      /// remaining bulkdelay of h after spectral analysis.
      /// Note: The output bulkdelay corresponds to the input, i.e. it returns the correct bulkdelay
      /// </param>
      ///
      /// <param name="hF">
      /// wolafilter output
      /// </param>
      ///
      /// <param name="MSGomniOff">
      /// omni, ncOff MSG
      /// </param>
      ///
      /// <param name="MSGomniOn">
      /// omni, ncOn MSG
      /// </param>
      ///
      /// <param name="MSGdirOff">
      /// dir, ncOff MSG
      /// </param>
      ///
      /// <param name="MSGdirOn">
      /// dir, ncOn MSG
      /// </param>
      ///
      /// <param name="frequencyHz">
      /// frequency in Hz
      /// </param>
      ///
      /// <param name="overallSuccessValue">
      /// 8 firmware detector flags
      /// 8 flags for bulkdelay, wolafilters, MSG and frequency
      /// </param>
      ///
      public MsgPred_Estimate(double[][] h, double[] receiverLinearitydB, bool msgOnalwaysBetterThanMSGOff,
         ref uint nBulkdelay, ref double[][] hF, ref double[] MSGomniOff, ref double[] MSGomniOn, ref double[] MSGdirOff,
         ref double[] MSGdirOn, ref double[] frequencyHz, ref bool[] overallSuccessValue)
      {
         bool validFirmware = false;
         ;

         float[] firmwareErrorPomni = new float[NUMBER_OF_FIRMWARE_ERROR_VALUES];
         float[] firmwareErrorPdir = new float[NUMBER_OF_FIRMWARE_ERROR_VALUES];
         Vecfun hOmni = new Vecfun(128);
         Vecfun hDir = new Vecfun(128);
         Vecfun receiverLinearitydBvec = new Vecfun(((uint) receiverLinearitydB.Length), receiverLinearitydB);
         Vecfun hFomni = new Vecfun(64);
         Vecfun hFdir = new Vecfun(64);
         Vecfun MSGomniOffVec = new Vecfun(N_MSG_TOTAL_BINS);
         Vecfun MSGomniOnVec = new Vecfun(N_MSG_TOTAL_BINS);
         Vecfun MSGdirOffVec = new Vecfun(N_MSG_TOTAL_BINS);
         Vecfun MSGdirOnVec = new Vecfun(N_MSG_TOTAL_BINS);
         Vecfun frequencyHzVec = new Vecfun(N_MSG_TOTAL_BINS);

         OverallSuccessData = new OverallSuccess();
         msgHasBeenEstimated = false; // Reset to the state before any processing is done

         // ### procedure ###
         // read input vector
         validFirmware = (receiverLinearitydBvec.GetLength == MsgPred_Estimate.N_RECEIVER_LINEARITY);
         validFirmware &= LF_ConvertInput(h, ref hOmni, ref hDir, ref firmwareErrorPomni, ref firmwareErrorPdir);
         // This must run before ValidFirmware is read, because it fills flags 0 to 7 from the
         // detector values. Those flags then decide, together with the input check, whether any
         // estimation happens at all.
         LF_CheckFirmwareResult(firmwareErrorPomni, firmwareErrorPdir);

         bool validFirmwareYesNo = false;
         OverallSuccessData.ValidFirmware(ref validFirmwareYesNo);

         // Both conditions must hold: the input shape has to be valid (linearity has 16 bins and
         // at least one path was readable), and every one of the eight firmware detectors must
         // pass. If either fails, flags 8 to 15 stay false and the ref outputs are left as they
         // came in.
         if (validFirmware && validFirmwareYesNo)
         {
            // Only the eight estimation flags (VALIDITY_FLAGS / 2) are filled here. The setter of
            // OverallSuccess maps an array of exactly 8 onto positions 8 to 15 and keeps the
            // firmware flags 0 to 7.
            bool[] successValue = new bool[(int)OverallSuccess.VALIDITY_FLAGS / 2];

            LF_Estimate(hOmni, hDir, receiverLinearitydBvec, ref nBulkdelay, ref hFomni, ref hFdir, ref MSGomniOffVec, ref MSGomniOnVec,
               ref MSGdirOffVec, ref MSGdirOnVec, ref frequencyHzVec, ref successValue);

            // This combines the estimator's flags with the output-copy flags using AND, so a flag
            // is true only if the value was valid and was also fully copied out.
            LF_ConvertOutput(hFomni, hFdir, MSGomniOffVec, MSGomniOnVec, MSGdirOffVec, MSGdirOnVec, frequencyHzVec,
               msgOnalwaysBetterThanMSGOff, ref hF, ref MSGomniOff, ref MSGomniOn, ref MSGdirOff, ref MSGdirOn, ref frequencyHz,
               ref successValue);
            OverallSuccessData.GetSetOverallSuccessValue = successValue;
         }

         overallSuccessValue = OverallSuccessData.GetSetOverallSuccessValue;
         // The offset of 8 is added after estimation and on every path, including the one where
         // the firmware is invalid and no estimate is made. On that path the caller's incoming
         // value is returned with 8 added.
         nBulkdelay = nBulkdelay + LC_BULKDELAY_OFFSET;
      }


      /// <summary>
      /// Normalized Linear Echo Return Loss Enhancement(ERLE) in dB: 10log10(ERLE)
      /// </summary>
      /// <value> ErledB[0]:
      /// normalized Wola ml Erle value for omnidirectional MSG estimation <br/>
      /// ErledB[1]:
      /// normalized Nlms ml Erle value for omnidirectional MSG estimation <br/>
      /// ErledB[2]:
      /// normalized Wola ml Erle value for directional MSG estimation <br/>
      /// ErledB[3]:
      /// normalized Nlms ml Erle value for directional MSG estimation
      /// </value>
      /// 
      public double[] ErledB
      {
         get
         {
            const double INVALID_LEVEL = -200;
            double[] levels = Erle;
            // Non-positive ERLE values are mapped to -200 dB instead of taking a logarithm. This
            // includes the default of 1 used before any estimation, which stays positive and
            // converts to 0 dB.
            for (uint i = 0; i < levels.Length; i++)
            {
               if (levels[i] > 0)
               {
                  levels[i] = 10.0 * Math.Log10(levels[i]);
               }
               else
               {
                  levels[i] = INVALID_LEVEL;
               }
            }
            return levels;
         }
      }

      /// <summary>
      /// Normalized Linear Echo Return Loss Enhancement(ERLE)
      /// </summary>
      /// <value>
      /// Erle[0]:
      /// normalized Wola ml Erle value for omnidirectional MSG estimation
      /// Erle[1]:
      /// normalized Nlms ml Erle value for omnidirectional MSG estimation
      /// Erle[2]:
      /// normalized Wola ml Erle value for directional MSG estimation
      /// Erle[3]:
      /// normalized Nlms ml Erle value for directional MSG estimation
      /// </value>
      /// 
      public double[] Erle
      {
         get
         {
            double[] levels = new double[4];
            const double INVALID_LEVEL = 1;
            // Before any estimation, or when the firmware check skipped it, all four values are
            // reported as 1, which is 0 dB.
            if (msgHasBeenEstimated)
            {
               float[] firmwareLevels = MSGPred_EstimateMSGData.Erle;
               for (uint i = 0; i < levels.Length; i++)
               {
                  levels[i] = firmwareLevels[i];
               }
            }
            else
            {
               for (uint i = 0; i < levels.Length; i++)
               {
                  levels[i] = INVALID_LEVEL;
               }
            }

            return levels;
         }
      }

      #endregion Public Functions

      #region Private Functions

      /// <summary>
      /// Calls MsgPred_EstimateMSG and converting the data
      ///
      /// </summary>
      private void LF_Estimate(Vecfun hOmni, Vecfun hDir,
         Vecfun receiverLinearitydB, ref uint nBulkdelay, ref Vecfun hFomni, ref Vecfun hFdir,
         ref Vecfun MSGomniOff, ref Vecfun MSGomniOn, ref Vecfun MSGdirOff, ref Vecfun MSGdirOn, ref Vecfun frequencyHz,
         ref bool[] successValue)
      {
         bool validBulkdelay = false;
         bool validBulkdelayDir = false;
         bool allZeroImpulseResponseOmniYesNo = hOmni.FloatCheckAllZeroVector(hOmni.GetLength, MsgPred_EstimateMSG.LC_NONZERO_VALUE);

         // estimate bulkdelay and update variables
         uint nBulkdelayDir = 0;
         validBulkdelay = LF_EstimateBulkDelayCentroid(hOmni, ref nBulkdelay); // with FBC
         validBulkdelayDir = LF_EstimateBulkDelayCentroid(hDir, ref nBulkdelayDir); // with FBC
         // The directional delay is taken only when the omni estimate failed, the directional one
         // succeeded and the omni path is all zero. In every other case the omni delay wins and is
         // copied to the directional side. Both filters always go on with one shared delay,
         // because MsgPred_EstimateMSG accepts only a single value.
         if (!validBulkdelay && validBulkdelayDir && allZeroImpulseResponseOmniYesNo)
         {
            nBulkdelay = nBulkdelayDir;
            validBulkdelay = validBulkdelayDir;
         }
         else
         {
            nBulkdelayDir = nBulkdelay;
            validBulkdelayDir = validBulkdelay;
         }

         MSGPred_EstimateMSGData = new MsgPred_EstimateMSG(hOmni, hDir, nBulkdelay, validBulkdelay,
            receiverLinearitydB, ref hFomni, ref hFdir, ref MSGomniOff, ref MSGomniOn, ref MSGdirOff,
            ref MSGdirOn, ref frequencyHz, ref successValue);
         msgHasBeenEstimated = true;
      }


      /// <summary>
      /// Function estimating indirect feedback path impulse response bulkdelay using centroid method.
      /// </summary>
      /// <param name="feedbackPath">
      /// indirect feedback path impulse response
      /// </param>
      /// <param name="bulkDelay">
      /// Estimated bulkdelay
      /// </param>
      private bool LF_EstimateBulkDelayCentroid(Vecfun feedbackPath,
         ref uint bulkDelay)
      {
         const uint LENGTH_ENERGY_FIND = 20;

         // The subtraction is unsigned, so a path shorter than 20 taps would wrap around to a huge
         // search length. Paths coming from LF_ConvertInputVector have at least 88 taps, which
         // keeps this positive.
         uint searchLength = feedbackPath.GetLength - LENGTH_ENERGY_FIND;
         uint maxEnergyIntegratedIR = 0;
         float maxEnergy = 0.0f;
         // The minimum delay is preset here so that the caller always gets a value inside the
         // allowed range, even when the vector check fails and the estimate is skipped.
         bulkDelay = MsgPred_Estimate.LC_MIN_BULKDELAY;

         bool validBulkdelay = false;

         validBulkdelay = feedbackPath.FloatCheckVector(128, MsgPred_EstimateMSG.LC_MAX_VALUE,
            MsgPred_EstimateMSG.LC_NONZERO_VALUE);
         if (validBulkdelay)
         {
            Vecfun integratedSumIR = new Vecfun(searchLength);
            for (uint i = 0; i < searchLength; i++)
            {
               integratedSumIR.FloatSetValue(0.0f, i);
               // This is a sliding sum of absolute tap values over a 20-tap window starting at i.
               // It is divided by 20 afterwards, so each entry is a mean magnitude and the windows
               // can be compared with one another.
               for (uint j = i; j < i + LENGTH_ENERGY_FIND; j++)
               {
                  integratedSumIR.FloatSetValue((integratedSumIR.array[i] +
                     (float)Math.Abs(feedbackPath.array[j])), i);
               }

               integratedSumIR.FloatSetValue(integratedSumIR.array[i] / LENGTH_ENERGY_FIND, i); // averagely energy

               // The comparison is strict, so on equal energies the earliest window wins. Because
               // maxEnergy starts at 0, an all-zero path leaves the peak at index 0.
               if (maxEnergy < integratedSumIR.array[i])
               {
                  maxEnergyIntegratedIR = i;
                  maxEnergy = integratedSumIR.array[i];
               }
            }

            // The peak index is raised by one here and the loop below starts at
            // maxEnergyIntegratedIR - 1, so it scans the same 20-tap window as the best average,
            // plus one more tap. That extra tap is why the weights start at 1 rather than 0.
            maxEnergyIntegratedIR++;
            float number = 0.0f;
            float oneNumberOfIR = 0.0f;
            float tempTapValue = 0.0f;

            // This scans 21 taps, from the peak window start up to start + 20. The highest index
            // reached is searchLength - 1 + 20, which is the last tap of the vector, so the read
            // stays in range only while searchLength equals length - 20.
            for (uint j = maxEnergyIntegratedIR - 1; j < maxEnergyIntegratedIR + LENGTH_ENERGY_FIND; j++)
            {
               tempTapValue = (float)Math.Abs(feedbackPath.array[j]);
               number = number +
                  (tempTapValue * ((float)((float)j + 1 - (float)maxEnergyIntegratedIR + 1)));
               oneNumberOfIR = oneNumberOfIR + (tempTapValue);
            }

            // A window whose total magnitude is below the nonzero threshold would make the
            // division meaningless. In that case the delay falls back to the minimum and the
            // estimate is marked invalid instead of dividing.
            if (oneNumberOfIR > MsgPred_EstimateMSG.LC_NONZERO_VALUE)
            {
               // The centroid is measured from one tap before the energy peak and weighted 1, 2, 3
               // and so on, then shifted back to an absolute tap index. For example, if the window
               // starts at index 10 (maxEnergyIntegratedIR 11) and all the weight sits on tap 12,
               // then number/oneNumberOfIR is 3 and bulkDelay is 3 + 11 - 1 = 13.
               bulkDelay = ((uint)Math.Floor(number / oneNumberOfIR)) + maxEnergyIntegratedIR - 1;
            }
            else
            {
               bulkDelay = MsgPred_Estimate.LC_MIN_BULKDELAY;
               validBulkdelay = false;
            }


            // The delay must lie within 7 to 37 taps inclusive, which are the bulk-delay limits
            // for the WOLA-FDAF platforms. Anything outside that range still returns the computed
            // delay but flags it as invalid.
            if (bulkDelay < MsgPred_Estimate.LC_MIN_BULKDELAY || bulkDelay > LC_MAX_BULKDELAY)
            {
               validBulkdelay = false;
            }

         }

         return validBulkdelay;
      }


      private bool LF_EstimateBulkDelay(Vecfun h, uint nTaps, uint nFBCTaps, ref uint nBulkDelay)
      {
         const uint L_FIRST_DELAY = 7;

         float absCoefNorm_i;
         float maxAbsCoefNorm = 0;
         uint iMaxValue = 0;

         uint i, j;
         Vecfun absCoefNorms;
         bool valid = false;

         valid = h.FloatCheckVector(128, MsgPred_EstimateMSG.LC_MAX_VALUE, MsgPred_EstimateMSG.LC_NONZERO_VALUE);

         if (h.GetLength != nTaps)
         {
            valid = false;
         }
         else if (valid)
         {
            absCoefNorms = new Vecfun(nTaps);
            absCoefNorms.FloatZero(nTaps);

            for (i = 0; i < nTaps - (nFBCTaps + LC_LEADING_OFFSET); i++)
            {
               absCoefNorm_i = 0;
               for (j = 0; j < LC_SET_LENGTH; j++)
               {
                  absCoefNorm_i += Math.Abs(h.array[i + j + LC_LEADING_OFFSET]);
               }

               absCoefNorms.FloatSetValue(absCoefNorm_i, i);
               if (absCoefNorm_i > maxAbsCoefNorm)
               {
                  maxAbsCoefNorm = absCoefNorm_i;
                  iMaxValue = i;
               }
            }

            nBulkDelay = iMaxValue;

            // The delay here is the start index of the 10-tap window after the 2-tap lead offset,
            // and it must lie between 7 and 37. An all-zero response fails because the maximum
            // stays at 0.
            if (maxAbsCoefNorm > 0.0 && nBulkDelay >= L_FIRST_DELAY && nBulkDelay <= LC_MAX_BULKDELAY)
            {
               valid = true;
            }
            else
            {
               valid = false;
            }
         }

         return valid;
      }


      /// <summary>
      /// Firmware conversion 1:
      /// reads input and converts it to Vecfunoperators for further internal processing
      /// </summary>
      ///
      /// <param name="input">
      /// feedback path input
      /// </param>
      ///
      /// <param name="hOmniv">
      /// omni feedback path impulse response
      /// </param>
      ///
      /// <param name="hDirv">
      /// directional feedback path impulse response
      /// </param>
      ///
      /// <param name="firmwareErrorPomni">
      /// Omni firmware error detectors <br/>
      /// firmwareErrorPomni[0]:P1final <br/>
      /// firmwareErrorPomni[1]:P2minimum <br/>
      /// firmwareErrorPomni[2]:P3maximum <br/>
      /// firmwareErrorPomni[3]:P4initial
      /// </param>
      ///
      /// <param name="firmwareErrorPdir">
      /// directional firmware error detectors <br/>
      /// firmwareErrorPdir[0]:P1final <br/>
      /// firmwareErrorPdir[1]:P2minimum <br/>
      /// firmwareErrorPdir[2]:P3maximum <br/>
      /// firmwareErrorPdir[3]:P4initial
      /// </param>
      ///
      /// <returns>
      /// valid YESNO
      /// </returns>
      ///
      private bool LF_ConvertInput(double[][] input, ref Vecfun hOmniv, ref Vecfun hDirv, ref float[] firmwareErrorPomni,
         ref float[] firmwareErrorPdir)
      {
         bool ret = false;
         bool vOmni = false;
         bool vDir = false;

         // A jagged array with no rows leaves both paths unconverted and their error statistics at
         // zero, so the function returns false.
         if (input.GetLength(0) > 0)
         {
            vOmni = LF_ConvertInputVector(input[0], ref hOmniv, ref firmwareErrorPomni);
         }

         if (input.GetLength(0) > 1)
         {
            vDir = LF_ConvertInputVector(input[1], ref hDirv, ref firmwareErrorPdir);
         }

         // The result is valid if either path converts. A missing or short directional row still
         // lets the omni path go ahead, and the reverse holds too.
         ret = vOmni || vDir;
         return ret;
      }


      /// <summary>
      /// Wrapper for LF_ConvertInput
      /// </summary>
      private bool LF_ConvertInputVector(double[] coefficientIn, ref Vecfun feedbackPath, ref float[] firmwareErrorP)
      {
         bool ret = false;

         if (coefficientIn.Length > 4)
         {
            firmwareErrorP[0] = (float)coefficientIn[0];
            firmwareErrorP[1] = (float)coefficientIn[1];
            firmwareErrorP[2] = (float)coefficientIn[2];
            firmwareErrorP[3] = (float)coefficientIn[3];

            // The first four values are the P1 to P4 statistics and the rest are taps. The tap
            // count is capped at 128 and then raised to at least 88. So when fewer than 88 taps
            // are supplied, numTaps is larger than what is there; validity then depends on offset
            // matching numTaps after the DoubleSet call.
            uint numTaps = (uint)Math.Min(128, coefficientIn.Length - 4);
            numTaps = Math.Max(88, numTaps); // hardcoded for a minimal 88 impulse response

            uint offset = 0;
            feedbackPath.DoubleSet(coefficientIn, numTaps, 4, ref offset);

            if (numTaps == offset)
            {
               ret = true;
            }
            else
            {
               ret = false;
            }
         }
         else
         {
            ret = false;
         }

         return ret;
      }


      /// <summary>
      /// Firmware conversion 2:
      /// reads internal data, reshuffles it and converts the data into external representation
      /// </summary>
      ///
      /// <param name="hFomniv">
      /// omni filter
      /// </param>
      ///
      /// <param name="hFdirv">
      /// dir filter
      /// </param>
      ///
      /// <param name="MSGomniOffv">
      /// omni, ncOff MSG
      /// </param>
      ///
      /// <param name="MSGomniOnv">
      /// omni, ncOn MSG
      /// </param>
      ///
      /// <param name="MSGdirOffv">
      /// dir, ncOff MSG
      /// </param>
      ///
      /// <param name="MSGdirOnv">
      /// dir, ncOn MSG
      /// </param>
      ///
      /// <param name="frequencyHzv">
      /// frequency in Hz
      /// </param>
      ///
      /// <param name="MSGOnalwaysBetterThanMSGOff">
      /// Sets all MSGOn(bin) whenever MSGOn(bin) &lt; MSGOff(bin)
      /// </param>
      ///
      /// <param name="hF">
      /// feedback impulse responses
      /// </param>
      ///
      /// <param name="MSGomniOff">
      /// omni, ncOff MSG in dB
      /// </param>
      ///
      /// <param name="MSGomniOn">
      /// omni, ncOn MSG in dB
      /// </param>
      ///
      /// <param name="MSGdirOff">
      /// dir, ncOff MSG in dB
      /// </param>
      ///
      /// <param name="MSGdirOn">
      /// dir, ncOn MSG in dB
      /// </param>
      ///
      /// <param name="frequencyHz">
      /// frequency in Hz
      /// </param>
      ///
      /// <param name="successValue">
      /// valitity yesno of each parameter estimation individually
      /// </param>
      ///
      private void LF_ConvertOutput(Vecfun hFomniv, Vecfun hFdirv, Vecfun MSGomniOffv, Vecfun MSGomniOnv,
         Vecfun MSGdirOffv, Vecfun MSGdirOnv, Vecfun frequencyHzv, bool MSGOnalwaysBetterThanMSGOff,
         ref double[][] hF, ref double[] MSGomniOff, ref double[] MSGomniOn, ref double[] MSGdirOff, ref double[] MSGdirOn,
         ref double[] frequencyHz, ref bool[] successValue)
      {
         // reshuffle input data for interface to MSG class
         uint nTaps = hFomniv.GetLength; // unreshuffled approach
         uint nSize1 = 0;
         uint nSize2 = 0;
         uint nSize3 = 0;
         uint nSize4 = 0;
         uint nSize5 = 0;
         uint nSize6 = 0;
         uint nSize7 = 0;

         bool validDir1 = false;
         bool validDir2 = false;
         bool validDir3 = false;
         bool validDir4 = false;
         bool validDir5 = false;
         bool validDir6 = false;
         bool validDir7 = false;

         LF_ReshuffleWOLAFDAFcoefs(hFomniv, ref hFomniv);
         LF_ReshuffleWOLAFDAFcoefs(hFdirv, ref hFdirv);

         hFomniv.DoubleGet(ref hF[MsgPred_Estimate.INDEX_OF_OMNI_FILTER], nTaps, 0, ref nSize1);
         if (nSize1 == nTaps)
         {
            validDir1 = true;
         }

         hFdirv.DoubleGet(ref hF[MsgPred_Estimate.INDEX_OF_DIRECTIONAL_FILTER], nTaps, 0, ref nSize2);
         if (nSize2 == nTaps)
         {
            validDir2 = true;
         }

         uint removelater = 0;
         if (MSGOnalwaysBetterThanMSGOff)
         {
            // omni/directional feedback path, omni/directional barret response
            MSGomniOnv.FloatMaximum(MSGomniOnv, MSGomniOnv.GetLength, MSGomniOffv, ref removelater);
            // Both directions use the omni length here; the directional On MSG becomes the per-bin
            // maximum of dirOn and dirOff. After this step an On value is never lower than its Off
            // value.
            MSGdirOnv.FloatMaximum(MSGdirOnv, MSGomniOnv.GetLength, MSGdirOffv, ref removelater);
         }

         // The copy starts at display index 1, which skips the first of the 82 internal bins (100
         // Hz), and takes 78 bins. So the external table begins at 200 Hz.
         MSGomniOffv.DoubleGet(ref MSGomniOff, N_MSG_BINS, MsgPred_Estimate.LC_FIRST_DISPLAY_INDEX, ref nSize3);
         if (nSize3 == N_MSG_BINS)
         {
            validDir3 = true;
         }

         MSGomniOnv.DoubleGet(ref MSGomniOn, N_MSG_BINS, MsgPred_Estimate.LC_FIRST_DISPLAY_INDEX, ref nSize4);
         if (nSize4 == N_MSG_BINS)
         {
            validDir4 = true;
         }

         MSGdirOffv.DoubleGet(ref MSGdirOff, N_MSG_BINS, MsgPred_Estimate.LC_FIRST_DISPLAY_INDEX, ref nSize5);
         if (nSize5 == N_MSG_BINS)
         {
            validDir5 = true;
         }

         MSGdirOnv.DoubleGet(ref MSGdirOn, N_MSG_BINS, MsgPred_Estimate.LC_FIRST_DISPLAY_INDEX, ref nSize6);
         if (nSize6 == N_MSG_BINS)
         {
            validDir6 = true;
         }

         frequencyHzv.DoubleGet(ref frequencyHz, N_MSG_BINS, MsgPred_Estimate.LC_FIRST_DISPLAY_INDEX, ref nSize7);
         if (nSize7 == N_MSG_BINS)
         {
            validDir7 = true;
         }

         bool[] allOutputYesNoTemp = new bool[OverallSuccess.VALIDITY_FLAGS / 2];

         MaxStableGainSuccess MSGSucc = new MaxStableGainSuccess(true, validDir1, validDir2, validDir3, validDir4,
            validDir5, validDir6, validDir7, ref allOutputYesNoTemp);

         MSGSucc.And(ref successValue, allOutputYesNoTemp);
      }


      private void LF_CheckFirmwareResult(float[] firmwareErrorPomni, float[] firmwareErrorPdir)
      {
         float[] detectorValues = new float[NUMBER_OF_FIRMWARE_ERROR_VALUES]; ;
         bool[] allInOneValue = new bool[16];

         //omni
         LF_CalculateDetectorValues(firmwareErrorPomni, ref detectorValues);
         // Each detector passes only when its value is strictly negative. Each formula subtracts
         // 1e-12, so a value that lands exactly on its threshold also counts as passing.
         allInOneValue[0] = detectorValues[0] < 0;
         allInOneValue[1] = detectorValues[1] < 0;
         allInOneValue[2] = detectorValues[2] < 0;
         allInOneValue[3] = detectorValues[3] < 0;

         //dir 
         LF_CalculateDetectorValues(firmwareErrorPdir, ref detectorValues);
         allInOneValue[4] = detectorValues[0] < 0;
         allInOneValue[5] = detectorValues[1] < 0;
         allInOneValue[6] = detectorValues[2] < 0;
         allInOneValue[7] = detectorValues[3] < 0;

         OverallSuccessData.GetSetOverallSuccessValue = allInOneValue;
      }


      /// <summary>
      /// Calculates the firmware error detector values
      /// </summary>
      ///
      /// <param name="firmwareErrorP">
      /// firmware statistics on final, min, max and initial value
      /// </param>
      ///
      /// <param name="detectorValues">
      /// 0: P3 versus P2/P4 detector <br/>
      /// 1: P1 versus P2/P4 detector <br/>
      /// 2: P1 versus fixed value detector <br/>
      /// 3: P1 versus P4 detector
      /// </param>
      ///
      private void
         LF_CalculateDetectorValues(float[] firmwareErrorP, ref float[] detectorValues)
      {
         // P3 (maximum) must lie below the midpoint between P2 (minimum) and P4 (initial). For
         // example, with P2 0.1 and P4 0.5 the bound is 0.3, so a P3 of 0.25 passes and a P3 of
         // 0.35 fails.
         detectorValues[0] = firmwareErrorP[LC_FIRMWARE_P3MAXIMUM_POS] -
            (((firmwareErrorP[LC_FIRMWARE_P4INITIAL_POS] - firmwareErrorP[LC_FIRMWARE_P2MINIMUM_POS]) / 2.0f) +
            firmwareErrorP[LC_FIRMWARE_P2MINIMUM_POS]) - 1e-12f;
         // P1 (final) must lie below one sixth of the way from P2 up to P4. With P2 0.1 and P4 0.7
         // the bound is 0.2.
         detectorValues[1] = firmwareErrorP[LC_FIRMWARE_P1FINAL_POS] -
            (((firmwareErrorP[LC_FIRMWARE_P4INITIAL_POS] - firmwareErrorP[LC_FIRMWARE_P2MINIMUM_POS]) / 6.0f) +
            firmwareErrorP[LC_FIRMWARE_P2MINIMUM_POS]) - 1e-12f;
         // P1 (final) must be below the fixed limit of 0.005.
         detectorValues[2] = firmwareErrorP[LC_FIRMWARE_P1FINAL_POS] - 0.005f -
            1e-12f;
         // P1 (final) must be below a quarter of P4 (initial). For example, with P4 0.4 the final
         // value has to stay under 0.1.
         detectorValues[3] = firmwareErrorP[LC_FIRMWARE_P1FINAL_POS] -
            (firmwareErrorP[LC_FIRMWARE_P4INITIAL_POS] /
            4.0f) - 1e-12f;
      }


      /// <summary>
      /// Reshuffles the wola coefficients
      /// </summary>
      ///
      /// <param name="h">
      /// input
      /// </param>
      ///
      /// <param name="hReshuffled">
      /// output
      /// </param>
      ///
      private void LF_ReshuffleWOLAFDAFcoefs(Vecfun h, ref Vecfun hReshuffled)
      {
         // Only vectors of exactly 64 values are reshuffled. Any other length leaves hReshuffled
         // untouched and gives no signal that nothing happened.
         if (h.GetLength == 64 && hReshuffled.GetLength == 64)
         {
            Vecfun hCopy = new Vecfun(h);

            // Each 32-value block of the 64 coefficients is processed separately. Pairs 0 and 1
            // stay in place, and the pairs at 2 to 31 are reversed, so the pair at 2/3 takes the
            // source pair 30/31. The data is read from the copy hCopy, which makes the in-place call
            // with h and hReshuffled as the same object give the same result as a separate output.
            for (uint block = 0; block < 2; block++) // over two blocks
            {
               uint offset = block * 32;

               hReshuffled.FloatSetValue(hCopy.array[offset], offset);
               hReshuffled.FloatSetValue(hCopy.array[offset + 1], offset + 1);

               for (uint i = 2; i < 32; i = i + 2)
               {
                  hReshuffled.FloatSetValue(hCopy.array[32 - i + offset], i + offset);
                  hReshuffled.FloatSetValue(hCopy.array[32 - i + 1 + offset], i + 1 + offset);
               }
            }
         }
      }

      #endregion Private Functions
   }

   /// <summary>
   /// Class implements the Max Stable Gain(MSG) estimation strategy. It calculates the
   /// MSG from the indirect paths modelled by the Omni adaptive filters and the Directional adaptive filters
   /// </summary>
   ///
   /// <remarks>
   /// For information about Max Stable Gain estimation see the documentation of inspire.
   /// </remarks>
   /// 
   public class MsgPred_EstimateMSG
   {
      #region Constants

      /// <summary>
      /// Filter upper limit for bulkdelay estimation
      /// </summary>
      public const float LC_MAX_VALUE = 0.125f;

      /// <summary>
      /// Nonzero value for bulkdelay estimation
      /// </summary>
      public const float LC_NONZERO_VALUE = 0.125f / 32768f;

      /// <summary>
      /// Gets the number of input filters
      /// </summary>
      public const int NUMBER_OF_INPUT_FILTERS = 2;

      /// <summary>
      /// Gets the number of frequency bands used to adapt the adaptive filters
      /// </summary>
      public const int NUMBER_OF_ADAPTIVE_FILTERS = 2;

      /// <summary>
      /// Number of measuring inputs
      /// </summary>
      public const int NUMBER_OF_ERLES = 4;

      /// <summary>
      /// Position of Wola ml Erle in overall Erle vector belongs to omnidirectional value
      /// </summary>
      public const int OMNI_WOLA_ERLE_INDEX = 0;

      /// <summary>
      /// Position of Nlms ml Erle in overall Erle vector belongs to omnidirectional value
      /// </summary>
      public const int OMNI_NLMS_ERLE_INDEX = 1;

      /// <summary>
      /// Position of Wola ml Erle directional value in Erle vector
      /// </summary>
      public const int DIR_WOLA_ERLE_INDEX = 2;

      /// <summary>
      /// Position of Nlms ml Erle directional value in overall Erle vector
      /// </summary>
      public const int DIR_NLMS_ERLE_INDEX = 3;

      /// <summary>
      /// Sample frequency in Hertz
      /// </summary>
      public const uint FSAMPLE_HZ = 16000;

      /// <summary>
      /// Length of the MSGPred algorithm
      /// </summary>
      private const int LC_N_BLOCKSIZE = 256;

      /// <summary>
      /// Lower limit of ERLE to detect a usable WOLA filter
      /// </summary>
      private const float LC_WOLA_ERLE_MIN_DB = 3;

      /// <summary>
      /// Lower limit of ERLE to detect a usable MSGOn and MSGOff
      /// </summary>
      private const float LC_NLMS_ERLE_MIN_DB = -200;

      /// <summary>
      /// DC for MSG estimation since feedback path is not evaluated
      /// </summary>
      private const float LC_DC_FREQUENCY = 0.1f;
      
      /// <summary>
      /// index to start updating filters from
      /// </summary>
      private const float LC_FIRST_REL_FREQUENCY_TO_UPDATE = 0.125f;

      #endregion Constants

      #region Variables

      /// <summary>
      /// MSG predition object for omni direction
      /// </summary>
      private MsgPred MsgPredDataOmni;

      /// <summary>
      /// MSG prediction object for directional direction
      /// </summary>
      private MsgPred MsgPredDataDir;

      #endregion Variables

      #region Public Functions

      /// <summary>
      /// Constructor of the MSG estimation class
      /// </summary>
      ///
      /// <param name="hOmni">
      /// Omni indirect feedback path impulse response
      /// </param>
      ///
      /// <param name="hDir">
      /// directional indirect feedback path impulse response
      /// </param>
      ///
      /// <param name="nBulkdelay">
      /// bulkdelay of impulse responses
      /// </param>
      ///
      /// <param name="validBulkdelay">
      /// YesNo; valid bulkdelay
      /// </param>
      ///
      /// <param name="receiverLinearitydB">
      /// receiver Linearity in dB in WolaNorm::mergedFrequencies (16 bins)
      /// </param>
      ///
      /// <param name="hFomni">
      /// omni filter adaptation
      /// </param>
      ///
      /// <param name="hFdir">
      /// directional filter adaptation
      /// </param>
      ///
      /// <param name="MSGomniOff">
      /// omni, ncOff MSG
      /// <remark>unit is linear either this is dB later</remark>
      /// </param>
      ///
      /// <param name="MSGomniOn">
      /// omni, ncOn MSG
      /// <remark>unit is either linear or dB later</remark>
      /// </param>
      ///
      /// <param name="MSGdirOff">
      /// dir, ncOff MSG
      /// <remark>unit is either linear or dB later</remark>
      /// </param>
      ///
      /// <param name="MSGdirOn">
      /// dir, ncOn MSG
      /// <remark>unit is either linear or dB later</remark>
      /// </param>
      ///
      /// <param name="frequencyHz">
      /// frequency in Hz
      /// </param>
      ///
      /// <param name="successValue">
      /// validity flag for impulse response, MSG and bulkdelay, MSGOff for each direction, MSGOn for each direction
      /// </param>
      ///
      public MsgPred_EstimateMSG(Vecfun hOmni, Vecfun hDir, uint nBulkdelay, bool validBulkdelay,
         Vecfun receiverLinearitydB, ref Vecfun hFomni, ref Vecfun hFdir,
         ref Vecfun MSGomniOff, ref Vecfun MSGomniOn, ref Vecfun MSGdirOff,
         ref Vecfun MSGdirOn, ref Vecfun frequencyHz,
         ref bool[] successValue)
      {
         bool validImpulseResponseOmni = false;
         bool validImpulseResponseDir = false;
         bool allZeroImpulseResponseOmniYesNo = false;
         bool allZeroImpulseResponseDirYesNo = false;

         LF_Init(hOmni, hDir, nBulkdelay, validBulkdelay, receiverLinearitydB,
            ref validImpulseResponseOmni, ref validImpulseResponseDir,
            ref allZeroImpulseResponseOmniYesNo, ref allZeroImpulseResponseDirYesNo);

         //learning
         LF_Main(validBulkdelay, validImpulseResponseOmni, validImpulseResponseDir);

         //read output vector
         LF_Close(validBulkdelay, validImpulseResponseOmni, validImpulseResponseDir, allZeroImpulseResponseOmniYesNo,
            allZeroImpulseResponseDirYesNo,
            ref hFomni, ref hFdir, ref MSGomniOff, ref MSGomniOn, ref MSGdirOff, ref MSGdirOn, ref frequencyHz, ref successValue);
      }

      /// <summary>
      /// Normalized Linear Echo Return Loss Enhancement(ERLE) vector
      /// size 1x4 <br/>
      /// erle[0]  MsgPredDataOmni.wolaFdafERLE <br/>
      /// erle[1]  MsgPredDataOmni.nlmsERLE <br/>
      /// erle[2]  MsgPredDataDir.wolaFdafERLE <br/>
      /// erle[3]  MsgPredDataDir.nlmsERLE <br/>
      /// </summary>
      /// 
      /// <value>Normalized Linear Echo Return Loss Enhancement(ERLE)
      /// 
      /// Erle[0]:
      /// normalized Wola ml Erle value for omnidirectional
      /// Erle[1]:
      /// normalized Nlms ml Erle value for omnidirectional
      /// Erle[2]:
      /// normalized Wola ml Erle value for directional
      /// Erle[3]:
      /// normalized Nlms ml Erle value for directional
      /// </value>
      /// 
      public float[] Erle
      {
         get
         {
            float[] erle = new float[NUMBER_OF_ERLES];
            erle[OMNI_WOLA_ERLE_INDEX] = MsgPredDataOmni.wolaFdafERLE;
            erle[OMNI_NLMS_ERLE_INDEX] = MsgPredDataOmni.nlmsERLE;
            erle[DIR_WOLA_ERLE_INDEX] = MsgPredDataDir.wolaFdafERLE;
            erle[DIR_NLMS_ERLE_INDEX] = MsgPredDataDir.nlmsERLE;

            return erle;
         }
      }

      #endregion Public Functions

      #region Private Functions
      /// <summary>
      /// Initializes the two MsgPred objects.
      ///
      /// Infomation about the possible existing ML-Estimator (minimum error) firmware coefficients:<br/>
      /// firmwareErrorP; <br/>
      /// firmwareErrorP(0) = P1final <br/>
      /// firmwareErrorP(1) = P2minimum <br/>
      /// firmwareErrorP(2) = P3maximum <br/>
      /// firmwareErrorP(3) = P4initial
      /// </summary>
      ///
      /// <param name="hOmni">
      /// omni: impulse response
      /// </param>
      ///
      /// <param name="hDir">
      /// dir: impulse response
      /// </param>
      ///
      /// <param name="nBulkdelay">
      /// Bulkdelay valid estimated
      /// </param>
      ///
      /// <param name="validBulkdelay">
      /// valid YESNO
      /// </param>
      ///
      /// <param name="receiverLinearitydB">
      /// receiver Linearity
      /// </param>
      ///
      /// <param name="validImpulseResponseOmni">
      /// valid YESNO post condition
      /// </param>
      ///
      /// <param name="validImpulseResponseDir">
      /// valid YESNO post condition
      /// </param>
      ///
      /// <param name="allZeroImpulseResponseOmniYesNo">
      /// valid YESNO post condition
      /// </param>
      ///
      /// <param name="allZeroImpulseResponseDirYesNo">
      /// valid YESNO post condition
      /// </param>
      ///
      private void LF_Init(Vecfun hOmni, Vecfun hDir, uint nBulkdelay, bool validBulkdelay, Vecfun receiverLinearitydB,
         ref bool validImpulseResponseOmni, ref bool validImpulseResponseDir, ref bool allZeroImpulseResponseOmniYesNo,
         ref bool allZeroImpulseResponseDirYesNo)
      {
         // Check the input
         validImpulseResponseOmni = hOmni.FloatCheckVector(128, LC_MAX_VALUE, LC_NONZERO_VALUE);
         validImpulseResponseDir = hDir.FloatCheckVector(128, LC_MAX_VALUE, LC_NONZERO_VALUE);
         allZeroImpulseResponseOmniYesNo = hOmni.FloatCheckAllZeroVector(hOmni.GetLength, LC_NONZERO_VALUE);
         allZeroImpulseResponseDirYesNo = hDir.FloatCheckAllZeroVector(hDir.GetLength, LC_NONZERO_VALUE);

         // Initialize the variables
         MsgPredDataOmni = new MsgPred(128, hOmni, nBulkdelay, LC_N_BLOCKSIZE, FSAMPLE_HZ);
         MsgPredDataDir = new MsgPred(128, hDir, nBulkdelay, LC_N_BLOCKSIZE, FSAMPLE_HZ);

         uint firstCoefficientToUpdate = 0;
         // Finds the first of 16 uniform bands whose centre frequency, relative to Nyquist,
         // reaches LC_FIRST_REL_FREQUENCY_TO_UPDATE. With relFreq 1/16 the centre of band k is (k
         // + 0.5)/16, so k = 0 gives 0.03125, k = 1 gives 0.09375 and k = 2 gives 0.15625, and the
         // loop stops at 2. The loop body is empty because all the work sits in the condition, and
         // the bound of 16 caps the result.
         for (float relFreq = 1.0f / (16); (((float)firstCoefficientToUpdate + .5) * relFreq) < LC_FIRST_REL_FREQUENCY_TO_UPDATE && firstCoefficientToUpdate < 16; firstCoefficientToUpdate++)
         {
         }

         MsgPredDataOmni.FirstCoefficientToUpdate = firstCoefficientToUpdate;
         MsgPredDataOmni.ReceiverLinearitydB = receiverLinearitydB;

         MsgPredDataDir.FirstCoefficientToUpdate = firstCoefficientToUpdate;
         MsgPredDataDir.ReceiverLinearitydB = receiverLinearitydB;
      }

      /// <summary>
      /// Machine learning main loop
      /// </summary>
      ///
      /// <param name="validBulkdelay">
      /// valid YESNO
      /// </param>
      ///
      /// <param name="validImpulseResponseOmni">
      /// valid YESNO
      /// </param>
      ///
      /// <param name="validImpulseResponseDir">
      /// valid YESNO
      /// </param>
      ///
      private void LF_Main(bool validBulkdelay, bool validImpulseResponseOmni, bool validImpulseResponseDir)
      {
         bool moreDataOmni = false;
         bool moreDataDir = false;

         bool learnMore = false;

         // A direction adapts only if its own response is valid and the shared bulk delay is
         // valid. When both fail, no block is processed, and the ERLE and filter values stay as
         // MsgPred initialised them.
         if (validImpulseResponseOmni && validBulkdelay)
         {
            moreDataOmni = true;
         }
         else
         {
            moreDataOmni = false;
         }

         if (validImpulseResponseDir && validBulkdelay)
         {
            moreDataDir = true;
         }
         else
         {
            moreDataDir = false;
         }

         if (moreDataOmni || moreDataDir)
         {
            learnMore = true;
            // Both predictors are stepped once per pass, even after one of them has reported no
            // more data. The loop ends only when both are finished, so ProcessBlock must tolerate
            // being called after completion.
            do
            {
               MsgPredDataOmni.ProcessBlock(ref moreDataOmni);
               MsgPredDataDir.ProcessBlock(ref moreDataDir);

               if (!moreDataOmni && !moreDataDir)
               {
                  learnMore = false;
                  break;
               }
            } while (learnMore);
         }
         else
         {
            learnMore = false;
         }
      }


      /// <summary>
      /// Creating output; calling machine learning algorithms to estimate the MSG
      /// </summary>
      ///
      /// <param name="validBulkdelay">
      /// valid YESNO
      /// </param>
      ///
      /// <param name="validImpulseResponseOmni">
      /// valid YESNO
      /// </param>
      ///
      /// <param name="validImpulseResponseDir">
      /// valid YESNO
      /// </param>
      ///
      /// <param name="allZeroImpulseResponseOmniYesNo">
      /// valid YESNO pre
      /// </param>
      ///
      /// <param name="allZeroImpulseResponseDirYesNo">
      /// valid YESNO pre
      /// </param>
      ///
      /// <param name="hFomni">
      /// omni filter adaptation
      /// </param>
      ///
      /// <param name="hFdir">
      /// directional filter adaptation
      /// </param>
      ///
      /// <param name="MSGomniOff">
      /// omni, ncOff MSG
      /// </param>
      ///
      /// <param name="MSGomniOn">
      /// omni, ncOn MSG
      /// </param>
      ///
      /// <param name="MSGdirOff">
      /// dir, ncOff MSG
      /// </param>
      ///
      /// <param name="MSGdirOn">
      /// dir, ncOn MSG
      /// </param>
      ///
      /// <param name="frequencyHz">
      /// frequency in Hz
      /// </param>
      ///
      /// <param name="successValue">
      /// validity flag for impulse response, MSG and bulkdelay, MSGOff for each direction, MSGOn for each direction
      /// </param>
      ///
      private void LF_Close(bool validBulkdelay, bool validImpulseResponseOmni, bool validImpulseResponseDir, bool allZeroImpulseResponseOmniYesNo,
         bool allZeroImpulseResponseDirYesNo, ref Vecfun hFomni, ref Vecfun hFdir,
         ref Vecfun MSGomniOff, ref Vecfun MSGomniOn, ref Vecfun MSGdirOff, ref Vecfun MSGdirOn,
         ref Vecfun frequencyHz, ref bool[] successValue)
      {
         bool validWOLAFDAFcoefOmni = false;
         bool validWOLAFDAFcoefDir = false;
         bool validMSGoffOmni = false;
         bool validMSGonOmni = false;
         bool validMSGoffDir = false;
         bool validMSGonDir = false;
         bool validFrequency = false;

         // calculate defined output 1: erle
         validWOLAFDAFcoefOmni = LF_CheckValidityWolaCoef(validImpulseResponseOmni, validBulkdelay, MsgPredDataOmni.wolaFdafERLE, allZeroImpulseResponseOmniYesNo);
         validWOLAFDAFcoefDir = LF_CheckValidityWolaCoef(validImpulseResponseDir, validBulkdelay, MsgPredDataDir.wolaFdafERLE, allZeroImpulseResponseDirYesNo);
         validMSGoffOmni = LF_CheckValidityMSGoff(validImpulseResponseOmni, validBulkdelay, allZeroImpulseResponseOmniYesNo);
         validMSGonOmni = LF_CheckValidityMSGon(validWOLAFDAFcoefOmni, MsgPredDataOmni.nlmsERLE, allZeroImpulseResponseOmniYesNo);
         validMSGoffDir = LF_CheckValidityMSGoff(validImpulseResponseDir, validBulkdelay, allZeroImpulseResponseDirYesNo);
         validMSGonDir = LF_CheckValidityMSGon(validWOLAFDAFcoefDir, MsgPredDataDir.nlmsERLE, allZeroImpulseResponseDirYesNo);

         // calculate defined output 2: bulkdelay
         if (validImpulseResponseOmni && validBulkdelay)
         {
            validBulkdelay = true;
         }

         // calculate defined output 3: frequency Hz
         MakeInspireFrequencies InspireFrequencyVector = new MakeInspireFrequencies();
         Vecfun newfrequencyHz = InspireFrequencyVector.GetFrequency;
         frequencyHz.FloatCopy(frequencyHz.GetLength, 0, 0, newfrequencyHz);
         if (frequencyHz.GetLength == newfrequencyHz.GetLength)
         {
            validFrequency = true;
         }
         else
         {
            validFrequency = false;
         }
         // This scaling runs after the copy into frequencyHz, so the caller receives Hz. GetMSG
         // receives frequencies normalised to Nyquist, where 2/16000 maps 8000 Hz to 1.0 and 4000
         // Hz to 0.5.
         newfrequencyHz.FloatScale(newfrequencyHz.GetLength, 0, 2.0f / FSAMPLE_HZ);

         // calculate Filter coefficients and MSG
         hFomni = MsgPredDataOmni.GetWolaFdafCoefficients;
         // The MSG is computed only for flags that are valid and come from a path that is not all
         // zero. An all-zero path is reported as valid through its flags but is still not
         // evaluated here.
         MsgPredDataOmni.GetMSG(newfrequencyHz.GetLength,
            validMSGoffOmni && !allZeroImpulseResponseOmniYesNo,
            validMSGonOmni && !allZeroImpulseResponseOmniYesNo, ref MSGomniOff, ref MSGomniOn,
            newfrequencyHz);

         // calculate Filter coefficients and MSG
         hFdir = MsgPredDataDir.GetWolaFdafCoefficients;
         MsgPredDataDir.GetMSG(newfrequencyHz.GetLength,
            validMSGoffDir && !allZeroImpulseResponseDirYesNo,
            validMSGonDir && !allZeroImpulseResponseDirYesNo, ref MSGdirOff, ref MSGdirOn,
            newfrequencyHz);

         MaxStableGainSuccess MSGSucc = new MaxStableGainSuccess(validBulkdelay,
            validWOLAFDAFcoefOmni, validWOLAFDAFcoefDir,
            validMSGoffOmni, validMSGonOmni,
            validMSGoffDir, validMSGonDir, validFrequency, ref successValue);
      }

      private bool LF_CheckValidityWolaCoef(bool validImpulseResponse, bool validBulkdelay, float wolaFdafERLE, bool allZeroImpulseResponseYesNo)
      {
         bool validWOLAFDAFcoef = false;
         if (validImpulseResponse && validBulkdelay)
         {
            validWOLAFDAFcoef = true;
         }
         else
         {
            validWOLAFDAFcoef = false;
         }

         // The log of a non-positive ERLE is NaN or negative infinity, so the comparison is false.
         // The filter is then valid only through the all-zero branch. An all-zero path counts as
         // valid even when the impulse response or bulk delay failed.
         if (validWOLAFDAFcoef && 10.0f * (float)Math.Log10(wolaFdafERLE) > LC_WOLA_ERLE_MIN_DB)
         {
            validWOLAFDAFcoef = true;
         }
         else if (allZeroImpulseResponseYesNo)
         {
            validWOLAFDAFcoef = true;
         }
         else
         {
            validWOLAFDAFcoef = false;
         }

         return validWOLAFDAFcoef;
      }

      /// <summary>
      /// The MSG-off estimate needs a valid impulse response and bulk delay, unless the path is all
      /// zero; an all-zero path is always accepted as valid.
      /// </summary>
      private bool LF_CheckValidityMSGoff(bool validImpulseResponse, bool validBulkdelay, bool allZeroImpulseResponseYesNo)
      {
         bool validMSGoff = true;
         if (validImpulseResponse && validBulkdelay)
         {
            validMSGoff = true;
         }
         else if (allZeroImpulseResponseYesNo)
         {
            validMSGoff = true;
         }
         else
         {
            validMSGoff = false;
         }

         return validMSGoff;
      }

      private bool LF_CheckValidityMSGon(bool validWOLAFDAFcoef, float nlmsERLE, bool allZeroImpulseResponseYesNo)
      {
         bool validMSGon = validWOLAFDAFcoef;

         // At the -200 dB limit practically any positive ERLE passes, so this flag mostly follows
         // the WOLA validity, except that an ERLE of zero or below fails.
         if (validMSGon && 10.0f * (float)Math.Log10(nlmsERLE) > LC_NLMS_ERLE_MIN_DB)
         {
            validMSGon = true;
         }
         else if (allZeroImpulseResponseYesNo)
         {
            validMSGon = true;
         }
         else
         {
            validMSGon = false;
         }

         return validMSGon;
      }
      #endregion Private Functions
   }

   /// <summary>
   ///
   /// This class is used to overview status flags of MSG prediction
   /// results. The MSG calculation is based on a chain of alignment
   /// so it is neccessary to early signal possible problems
   ///
   /// </summary>
   public class OverallSuccess
   {
      #region Constants

      /// <summary>
      ///      Meta defines
      /// </summary>
      public const uint VALIDITY_FLAGS = 16;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint FIRMWARE1_OMNI_POS = 0;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint FIRMWARE2_OMNI_POS = 1;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint FIRMWARE3_OMNI_POS = 2;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint FIRMWARE4_OMNI_POS = 3;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint FIRMWARE1_DIR_POS = 4;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint FIRMWARE2_DIR_POS = 5;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint FIRMWARE3_DIR_POS = 6;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint FIRMWARE4_DIR_POS = 7;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint LC_BULKDELAY_POS = 8;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint LC_WOLAFDAF_OMNI_POS = 9;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint LC_WOLAFDAF_DIR_POS = 10;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint LC_MSGOFF_OMNI_POS = 11;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint LC_MSGON_OMNI_POS = 12;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint LC_MSGOFF_DIR_POS = 13;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint LC_MSGON_DIR_POS = 14;

      ///<summary>
      /// Positionmap of validity flags
      ///</summary>
      public const uint LC_FREQUENCY_POS = 15;

      #endregion Constants

      #region Variables

      /// <summary>
      /// Stores all sucess value flags in an array
      /// </summary>
      private bool[] _overallSuccessValue;

      #endregion Variables

      #region Public Functions

      /// <summary>
      /// Initializes a new instance of the OverallSuccess class
      /// </summary>
      public OverallSuccess()
      {
         _overallSuccessValue = new bool[OverallSuccess.VALIDITY_FLAGS];
      }

      /// <summary>
      /// Initializes a new instance of the OverallSuccess class
      /// </summary>
      ///
      /// <param name="overallSuccessValue">
      /// marks all vector value as valid
      /// </param>
      ///
      public OverallSuccess(bool[] overallSuccessValue)
      {
         _overallSuccessValue = new bool[OverallSuccess.VALIDITY_FLAGS];
         GetSetOverallSuccessValue = overallSuccessValue;
      }


      public bool[] GetSetOverallSuccessValue
      {
         // The getter returns a copy, so changes made by a caller do not reach the stored flags.
         get
         {
            bool[] newOverallSuccessValue = new bool[OverallSuccess.VALIDITY_FLAGS];
            _overallSuccessValue.CopyTo(newOverallSuccessValue, 0);
            return newOverallSuccessValue;
         }
         set
         {
            // An 8-element array writes only the estimation flags at positions 8 to 15, and a
            // 16-element array replaces all flags. Any other length, including null-free arrays of
            // the wrong size, is ignored without notice.
            if (_overallSuccessValue.Length > value.Length && value.Length == OverallSuccess.VALIDITY_FLAGS / 2)
            {
               _overallSuccessValue[OverallSuccess.LC_BULKDELAY_POS] = value[0];
               _overallSuccessValue[OverallSuccess.LC_WOLAFDAF_OMNI_POS] = value[1];
               _overallSuccessValue[OverallSuccess.LC_WOLAFDAF_DIR_POS] = value[2];
               _overallSuccessValue[OverallSuccess.LC_MSGOFF_OMNI_POS] = value[3];
               _overallSuccessValue[OverallSuccess.LC_MSGON_OMNI_POS] = value[4];
               _overallSuccessValue[OverallSuccess.LC_MSGOFF_DIR_POS] = value[5];
               _overallSuccessValue[OverallSuccess.LC_MSGON_DIR_POS] = value[6];
               _overallSuccessValue[OverallSuccess.LC_FREQUENCY_POS] = value[7];
            }
            else if (_overallSuccessValue.Length == value.Length && value.Length == OverallSuccess.VALIDITY_FLAGS)
            {
               value.CopyTo(_overallSuccessValue, 0);
            }
         }
      }

      /// <summary>
      /// Returns all individual success values
      /// </summary>
      ///
      /// <param name="validP1omni">
      /// firmware P1
      /// </param>
      ///
      /// <param name="validP2omni">
      /// firmware P2
      /// </param>
      ///
      /// <param name="validP3omni">
      /// firmware P3
      /// </param>
      ///
      /// <param name="validP4omni">
      /// firmware P4
      /// </param>
      ///
      /// <param name="validP1dir">
      /// firmware P1
      /// </param>
      ///
      /// <param name="validP2dir">
      /// firmware P2
      /// </param>
      ///
      /// <param name="validP3dir">
      /// firmware P3
      /// </param>
      ///
      /// <param name="validP4dir">
      /// firmware P4
      /// </param>
      ///
      /// <param name="validBulkdelay">
      /// Bulkdelay
      /// </param>
      ///
      /// <param name="validWOLAFDAFcoefOmni">
      /// omni WOLA-FDAF coefficients
      /// </param>
      ///
      /// <param name="validWOLAFDAFcoefDir">
      /// directional WOLA-FDAF coefficients
      /// </param>
      ///
      /// <param name="validMSGoffOmni">
      /// omni, ncOff MSG
      /// </param>
      ///
      /// <param name="validMSGonOmni">
      /// omni, ncOn MSG
      /// </param>
      ///
      /// <param name="validMSGoffDir">
      /// dir, ncOff MSG
      /// </param>
      ///
      /// <param name="validMSGonDir">
      /// dir, ncOn MSG
      /// </param>
      ///
      /// <param name="validFrequency">
      /// frequency vector
      /// </param>
      ///
      public void GetSuccessIndividual(
         ref bool validP1omni,
         ref bool validP2omni,
         ref bool validP3omni,
         ref bool validP4omni,
         ref bool validP1dir,
         ref bool validP2dir,
         ref bool validP3dir,
         ref bool validP4dir,
         ref bool validBulkdelay,
         ref bool validWOLAFDAFcoefOmni,
         ref bool validWOLAFDAFcoefDir,
         ref bool validMSGoffOmni,
         ref bool validMSGonOmni,
         ref bool validMSGoffDir,
         ref bool validMSGonDir,
         ref bool validFrequency)
      {
         validP1omni = _overallSuccessValue[OverallSuccess.FIRMWARE1_OMNI_POS];
         validP2omni = _overallSuccessValue[OverallSuccess.FIRMWARE2_OMNI_POS];
         validP3omni = _overallSuccessValue[OverallSuccess.FIRMWARE3_OMNI_POS];
         validP4omni = _overallSuccessValue[OverallSuccess.FIRMWARE4_OMNI_POS];

         validP1dir = _overallSuccessValue[OverallSuccess.FIRMWARE1_DIR_POS];
         validP2dir = _overallSuccessValue[OverallSuccess.FIRMWARE2_DIR_POS];
         validP3dir = _overallSuccessValue[OverallSuccess.FIRMWARE3_DIR_POS];
         validP4dir = _overallSuccessValue[OverallSuccess.FIRMWARE4_DIR_POS];

         validBulkdelay = _overallSuccessValue[OverallSuccess.LC_BULKDELAY_POS];

         validWOLAFDAFcoefOmni = _overallSuccessValue[OverallSuccess.LC_WOLAFDAF_OMNI_POS];
         validWOLAFDAFcoefDir = _overallSuccessValue[OverallSuccess.LC_WOLAFDAF_DIR_POS];
         validMSGoffOmni = _overallSuccessValue[OverallSuccess.LC_MSGOFF_OMNI_POS];
         validMSGonOmni = _overallSuccessValue[OverallSuccess.LC_MSGON_OMNI_POS];
         validMSGoffDir = _overallSuccessValue[OverallSuccess.LC_MSGOFF_DIR_POS];
         validMSGonDir = _overallSuccessValue[OverallSuccess.LC_MSGON_DIR_POS];

         validFrequency = _overallSuccessValue[OverallSuccess.LC_FREQUENCY_POS];
      }

      /// <summary>
      /// Valid YesNo
      ///</summary>
      ///
      ///<param name="validFirmwareYesNo">
      ///validity of e firmware values for psuedoML
      ///</param>
      ///
      public void ValidFirmware(ref bool validFirmwareYesNo)
      {
         // The firmware counts as valid only when all eight detector flags are true, four for omni
         // and four for directional.
         validFirmwareYesNo = _overallSuccessValue[OverallSuccess.FIRMWARE1_OMNI_POS] && _overallSuccessValue[OverallSuccess.FIRMWARE2_OMNI_POS] && _overallSuccessValue[OverallSuccess.FIRMWARE3_OMNI_POS] && _overallSuccessValue[OverallSuccess.FIRMWARE4_OMNI_POS] &&
            _overallSuccessValue[OverallSuccess.FIRMWARE1_DIR_POS] && _overallSuccessValue[OverallSuccess.FIRMWARE2_DIR_POS] && _overallSuccessValue[OverallSuccess.FIRMWARE3_DIR_POS] && _overallSuccessValue[OverallSuccess.FIRMWARE4_DIR_POS];
      }

      ///<summary>
      /// Valid YesNo
      ///</summary>
      public bool Valid()
      {
         // True only if all 16 flags are set, firmware and estimation alike.
         bool validYesNo = true;
         for (uint i = 0; i < OverallSuccess.VALIDITY_FLAGS; i++)
         {
            if (_overallSuccessValue[i] == false)
            {
               validYesNo = false;
            }
         }

         return validYesNo;
      }

      #endregion Public Functions
   }
   public class MaxStableGainSuccess
   {
      #region Constants

      /// <summary>
      /// Size of success locking values
      /// </summary>
      public const uint NUMBER_OF_VALUES = 8;

      /// <summary>
      /// bulkdelay estimation validity position
      /// </summary>
      public const uint BULKDELAY_POS = 0;

      /// <summary>
      /// omni WOLA-FDAF coefficients validity position
      /// </summary>
      public const uint WOLAFDAF_OMNI_POS = 1;

      /// <summary>
      /// directional WOLA-FDAF coefficients validity position
      /// </summary>
      public const uint WOLAFDAF_DIR_POS = 2;

      /// <summary>
      /// omni ncOff MSG validity position
      /// </summary>
      public const uint MSGOFF_OMNI_POS = 3;

      /// <summary>
      /// omni ncOn MSG validity position
      /// </summary>
      public const uint MSGON_OMNI_POS = 4;

      /// <summary>
      /// directional ncOff MSG validity position
      /// </summary>
      public const uint MSGOFF_DIR_POS = 5;

      /// <summary>
      /// directional ncOn MSG validity position
      /// </summary>
      public const uint MSGON_DIR_POS = 6;

      /// <summary>
      /// frequency validity position
      /// </summary>
      public const uint FREQUENCY_POS = 7;

      #endregion Constants

      #region Public Functions

      public MaxStableGainSuccess(bool validBulkdelayOmni,
         bool validWOLAFDAFcoefOmni,
         bool validWOLAFDAFcoefDir,
         bool validMSGoffOmni,
         bool validMSGonOmni,
         bool validMSGoffDir,
         bool validMSGonDir,
         bool validFrequency,
         ref bool[] successValue)
      {
         // The array must hold at least 8 entries, in the order delay, WOLA omni/dir, MSG off/on
         // omni, MSG off/on dir, frequency. This is the same order the OverallSuccess setter
         // expects.
         successValue[BULKDELAY_POS] = validBulkdelayOmni;
         successValue[WOLAFDAF_OMNI_POS] = validWOLAFDAFcoefOmni;
         successValue[WOLAFDAF_DIR_POS] = validWOLAFDAFcoefDir;
         successValue[MSGOFF_OMNI_POS] = validMSGoffOmni;
         successValue[MSGON_OMNI_POS] = validMSGonOmni;
         successValue[MSGOFF_DIR_POS] = validMSGoffDir;
         successValue[MSGON_DIR_POS] = validMSGonDir;
         successValue[FREQUENCY_POS] = validFrequency;
      }

      public MaxStableGainSuccess(bool[] successValue,
         ref bool validBulkdelay,
         ref bool validWOLAFDAFcoefOmni,
         ref bool validWOLAFDAFcoefDir,
         ref bool validMSGoffOmni,
         ref bool validMSGonOmni,
         ref bool validMSGoffDir,
         ref bool validMSGonDir,
         ref bool validFrequency)
      {
         validBulkdelay = successValue[BULKDELAY_POS];
         validWOLAFDAFcoefOmni = successValue[WOLAFDAF_OMNI_POS];
         validWOLAFDAFcoefDir = successValue[WOLAFDAF_DIR_POS];
         validMSGoffOmni = successValue[MSGOFF_OMNI_POS];
         validMSGonOmni = successValue[MSGON_OMNI_POS];
         validMSGoffDir = successValue[MSGOFF_DIR_POS];
         validMSGonDir = successValue[MSGON_DIR_POS];
         validFrequency = successValue[FREQUENCY_POS];
      }

      /// <summary>
      /// Position dependent logical AND on a bool vector
      /// </summary>
      ///
      /// <param name="successValue">
      /// input bool array
      /// </param>
      ///
      /// <param name="successValue2">
      /// input bool array
      /// </param>
      ///
      public void And(ref bool[] successValue, bool[] successValue2)
      {
         for (uint i = 0; i < NUMBER_OF_VALUES; i++)
         {
            // This is an in-place per-position AND over the first 8 entries, so both arrays need
            // at least 8 entries.
            successValue[i] = (successValue[i] && successValue2[i]);
         }
      }

      #endregion Public Functions
   }

   /// <summary>
   /// Helper class to generate the Inspire-MSG-AHP-Table bin frequencies.
   ///
   /// For communition with the audiologist, slightly relaxed
   /// frequencies are used - to a maximum of 50 Hz for the following values:<br/>
   ///  250 Hz, 750 Hz<br/>
   ///
   /// For each of the bins the edge frequencies are defined by the distance between
   /// the center frequencies<br/>
   /// ::f0(n-1) = (f0(n-2) + f0(n-1))/2<br/>
   /// ::f0(n)   = (f0(n-1) + f0(n))/2<br/>
   ///
   /// Table definition:
   /// Frequency = [100	200	250	300	400	500	600	700	750	800	900
   /// 1000	1100 ... 7900	8000]
   /// (82 values, 100 Hz apart apart from the inserted 250 and 750)
   ///</summary>
   ///<remarks>
   ///Note that the first 78 values are identical to the inspire MSG-FFT64 AHP-Table
   ///</remarks>

   public class MakeInspireFrequencies
   {
      #region Constants

      /// <summary>
      /// Sizeof Inspire bins
      /// </summary>
      public const uint NUMBER_OF_INSPIRE_BINS = 82;

      /// <summary>
      /// Index choosen for default first index of the MSG table
      ///</summary>
      public const uint DEFAULT_FIRST_INDEX = 1;

      /// <summary>
      /// Index choosen for default last index of the MSG table
      ///</summary>
      public const uint DEFAULT_LAST_INDEX = 78;

      /// <summary>
      /// 100 Hz
      ///</summary>
      private const uint FIRST_FREQUENCY_HZ = 100;

      /// <summary>
      /// 250 Hz
      ///</summary>
      private const uint AUDIOLOGICAL_FREQUENCY1_HZ = 250;

      /// <summary>
      /// 750 Hz
      ///</summary>
      private const uint AUDIOLOGICAL_FREQUENCY2_HZ = 750;

      /// <summary>
      /// Slope of frequency bands
      ///</summary>
      private const uint FREQUENCY_JUMP_HZ = 100;

      #endregion Constants

      #region Variables

      /// <summary>
      /// Supplies the 82 frequency values
      /// </summary>
      private Vecfun _frequencyHz;

      #endregion Variables

      #region Public Functions

      public MakeInspireFrequencies()
      {
         uint j = 0;
         _frequencyHz = new Vecfun(NUMBER_OF_INSPIRE_BINS);

         uint baseMSG = FIRST_FREQUENCY_HZ;
         int diff1 = 0;
         int diff2 = 0;
         // The loop fills j with at most one extra insertion per pass, and the insertions only
         // happen early on (around 200 and 700). Because of that, j reaches exactly 82 without
         // running past the end.
         while (j < NUMBER_OF_INSPIRE_BINS)
         {
            _frequencyHz.FloatSetValue((float)baseMSG, j++);
            diff1 = ((int)baseMSG) - ((int)AUDIOLOGICAL_FREQUENCY1_HZ);
            diff2 = ((int)baseMSG) - ((int)AUDIOLOGICAL_FREQUENCY2_HZ);
            // After each 100 Hz step, 250 or 750 is inserted if it lies at most 50 Hz above the
            // current value. For example, 200 is followed by 250 and then 300, and 700 is followed
            // by 750 and then 800. That gives 80 steps plus 2 inserted values, 82 in total, with
            // the last one at 8000 Hz.
            if (diff1 < 0 && diff1 >= -50)
            {
               _frequencyHz.FloatSetValue((float)AUDIOLOGICAL_FREQUENCY1_HZ, j++);
            }
            else if (diff2 < 0 && diff2 >= -50)
            {
               _frequencyHz.FloatSetValue((float)AUDIOLOGICAL_FREQUENCY2_HZ, j++);
            }

            baseMSG = baseMSG + FREQUENCY_JUMP_HZ;
         }
      }

      public Vecfun GetFrequency
      {
         get
         {
            // The internal vector is returned, not a copy. The caller in LF_Close scales it in
            // place, so each instance should be used only once.
            return _frequencyHz;
         }
      }
      #endregion Public Functions
   }
}
