using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Engineering.Instrument.Roxo {
   /// <summary>
   /// Turns a desired broadband speech level in dB SPL into a gain, and back again. Use depends on
   /// _status going up in order: first MemoryInitialized, then AllReceiverDataSet, then
   /// AverageAndMaxSpeechLeveldBSet. A failed setter drops the status back down and never raises
   /// it.
   /// </summary>
   public class SpeechLevelAcousticTranslation {
      // I M P O R T A N T   N O T E S  
      //
      // 1. The frequency values freqHz[] and corresponding array values of
      // - receiverSensitivitydB, 
      // - receiverSaturationdBSPL, 
      // - averageSpeechdBFS and
      // - maxSpeechdBFS must be 
      // arranged equidistantly from low to high in Hz. The receiver frequency response is assumed 
      // linear within and beyond any equidistant frequency range, hence the input spectra should be 
      // sufficiently narrow to limit errors.
      //
      // 2. The empiric speech spectrum data is entered as 48 kHz sampled complex spectral fft-data (in dBFS). 
      // Since the speech spectrum in hearing instrument bandwidth looks rather linear, 
      // it can be interpolated so that the resulting source frequency vector does not coincide 
      // with the target receiver frequencies.
      //
      // 3. The anticipated disturbing level offset of receiver saturation (used as a gain limit) and the
      // achievable gain over speech level is available in 
      // - maxSaturationOvershootdB and 
      // - broadbandSpeechSpectrumCorrected_dBSPL.
      // 
      // 4. Limiting the gain any late in the iteration process to a maximum of 0dB is advantageous 
      // to, for example, a subsequent compression set-up.
      // This enables the fitting of the most demanding speech spectrum, while gain limits can still be enforced.

      const double LC_EPS = 0.00000001;
      const int LC_VERY_LARGE_VALUE = 2147483647;

      double[] _receiverSensitivitydBSPL;
      double[] _receiverSaturationdBSPL;
      double[] _averageSpeechdBFS;
      double[] _maxSpeechdBFS;
      int[] _freqHz;

      int _diffFreqHz;

      double _broadbandSpeechdBSPL;
      double _maxSaturationOvershootdB;

      uint _nFrecrec;
      uint _nFreqsp;

      bool _limitGainToSaturation;
      bool _limitGainToZerodB;

      public const uint MAX_NUMBER_OF_BIN = 80;
      /// <summary>
      /// This is the most receiver-linearity points SetReceiverData accepts.
      /// </summary>
      public const uint N_RECEIVER_LINEARITY = 16;

      SpeechLevelAcousticTranslationStatus _status;

      public SpeechLevelAcousticTranslation() {
         LF_Init(); 
      }

      public SpeechLevelAcousticTranslation(SortedList<int, double> receiverSensitivitydB,
                               double receiverSensitivityReferencedBv,
                               double outputStageAdjustmentGaindB,
                               SortedList<int, double> receiverLinearitydB,
                               SortedList<int, double> receiverSaturationdBSPL) {
         LF_Init();

         // Set create reciever sensitivity array in dBSPL by accounting for Output Stage Adjustment and Receiver Linearity.
         // Copy Receiver Saturation array
         SetReceiverData( receiverSensitivitydB, 
                          receiverSensitivityReferencedBv, 
                          outputStageAdjustmentGaindB, 
                          receiverLinearitydB, 
                          receiverSaturationdBSPL );
      }

      public SpeechLevelAcousticTranslation(SortedList<int, double> receiverSensitivitydB,
                               double receiverSensitivityReferencedBv,
                               double outputStageAdjustmentGaindB,
                               SortedList<int, double> receiverLinearitydB,
                               SortedList<int, double> receiverSaturationdBSPL,
                               SortedList<int, double> averageSpeechdBFS,
                               SortedList<int, double> maxSpeechdBFS) {
         LF_Init(); 

         // Set create reciever sensitivity array in dBSPL by accounting for Output Stage Adjustment and Receiver Linearity.
         // Copy Receiver Saturation array
         SetReceiverData(receiverSensitivitydB,
                          receiverSensitivityReferencedBv,
                          outputStageAdjustmentGaindB,
                          receiverLinearitydB,
                          receiverSaturationdBSPL);

         SetSpeechLevelData(averageSpeechdBFS,
                          maxSpeechdBFS);
      }

      public void SetReceiverData( SortedList<int, double> receiverSensitivitydB, 
                                   double receiverSensitivityReferencedBv,
                                   double outputStageAdjustmentGaindB,
                                   SortedList<int, double> receiverLinearitydB,
                                   SortedList<int, double> receiverSaturationdBSPL) {
               // Check demand for sufficient initialization
         if ( receiverSensitivitydB  .Count   == receiverSaturationdBSPL.Count   && 
              receiverSensitivitydB  .Count   <= MAX_NUMBER_OF_BIN                &&
              receiverLinearitydB    .Count   <= N_RECEIVER_LINEARITY             &&
              (int) _status                   >= (int) SpeechLevelAcousticTranslationStatus.MemoryInitialized) {
            double receiverLinearitydBAtCurrentFrequency = 0;

            bool calculationSucceededYesNo = true;
            bool compareSucceededYesNo = true;

            _nFrecrec = (uint) receiverSensitivitydB.Count;

            // Copy index (frequency) to internal variable and check it for equidistancy
            LF_CopyIndex( receiverSensitivitydB, ref _freqHz );
            compareSucceededYesNo = LF_CheckEquidistant( _freqHz.Take( (int) _nFrecrec ).ToArray(), ref _diffFreqHz );

            // Compare mandatory parameter array frequencies with receiverSensitivitydB and, internally,
            // with receiverSaturationdBSPL.
            compareSucceededYesNo = LF_Compare(receiverSaturationdBSPL, _freqHz.Take((int) _nFrecrec).ToArray(), true) && compareSucceededYesNo;
            if (compareSucceededYesNo) {

               // Successful comparison allows computing.
               calculationSucceededYesNo = true;

               if (calculationSucceededYesNo) {

                  // Copy sorted list into unsorted array preserving the order
                  LF_CopyValue( receiverSensitivitydB, ref _receiverSensitivitydBSPL );

                  // Account for output stage adjustment and for receiver linearity:
                  for ( uint n = 0; n < _nFrecrec; n++) {
                     receiverLinearitydBAtCurrentFrequency = LF_Interpolate( _freqHz[n], receiverLinearitydB );
                     // Moves the sensitivity from dB re the reference into the dB SPL scale used
                     // below. The reference level is subtracted, the output stage adjustment is
                     // added, and the interpolated linearity is subtracted.
                     _receiverSensitivitydBSPL[n] += (- receiverSensitivityReferencedBv + outputStageAdjustmentGaindB - receiverLinearitydBAtCurrentFrequency);
                  }

                  // Copy sorted list into unsorted array preserving the order
                  LF_CopyValue( receiverSaturationdBSPL, ref _receiverSaturationdBSPL );

                  _status = SpeechLevelAcousticTranslationStatus.AllReceiverDataSet;
               }
            } else {
               _status = (SpeechLevelAcousticTranslationStatus) Math.Min( (int) _status, (int) SpeechLevelAcousticTranslationStatus.MemoryInitialized );
            }
         } else {
            _status = (SpeechLevelAcousticTranslationStatus) Math.Min( (int) _status, (int) SpeechLevelAcousticTranslationStatus.MemoryInitialized );
         }
         return; 
      }

      public void SetSpeechLevelData( SortedList<int, double> averageSpeechdBFS, 
                                      SortedList<int, double> maxSpeechdBFS ) {
         bool compareSucceededYesNo = true;

         // Check demand for sufficient initialization
         if ( (int) _status           >= 
              (int) SpeechLevelAcousticTranslationStatus.AllReceiverDataSet ) {

            compareSucceededYesNo = true;

            // Compare mandatory parameter sorted list frequencies averageSpeechdBFS with reference sorted list from first dataset
            compareSucceededYesNo = LF_Compare( averageSpeechdBFS, 
                                                _freqHz, 
                                                false );

            // Compare mandatory parameter sorted list frequencies maxSpeechdBFS with reference sorted list from first dataset
            compareSucceededYesNo = LF_Compare(maxSpeechdBFS,
                                                _freqHz, 
                                                false) && compareSucceededYesNo;
            if ( compareSucceededYesNo ) {

               // Copy sorted list into unsorted array preserving the order
               _nFreqsp = (uint) maxSpeechdBFS.Count;
               LF_CopyValue( maxSpeechdBFS,     ref _maxSpeechdBFS     );
               LF_CopyValue( averageSpeechdBFS, ref _averageSpeechdBFS );

               // Calculate broad band speech level in dBSPL
               _broadbandSpeechdBSPL = LF_CalculateBroadbandSpeechdBSPL( _nFreqsp,
                                                             _averageSpeechdBFS, 
                                                             _receiverSensitivitydBSPL, 
                                                             _diffFreqHz );

               // Calculate max amplitude of potential receiver saturation 
               _maxSaturationOvershootdB = 
                     LF_CalculateMaxSaturationOvershootdB( _nFreqsp, 
                                                           _maxSpeechdBFS, 
                                                             _receiverSensitivitydBSPL, 
                                                           _receiverSaturationdBSPL );

               _status = SpeechLevelAcousticTranslationStatus.AverageAndMaxSpeechLeveldBSet;
            } else {
               _status = (SpeechLevelAcousticTranslationStatus) Math.Min( (int) _status,
                                                  (int) SpeechLevelAcousticTranslationStatus.AllReceiverDataSet );
            }
         } else {
            _status = (SpeechLevelAcousticTranslationStatus) Math.Min( (int) _status,
                                                  (int) SpeechLevelAcousticTranslationStatus.AllReceiverDataSet );
         }
         return;
      }

      public void CalculateSpeechLevelAcousticTranslation( double broadbandDesiredSpeechLeveldBSPL,
                                                    ref double gaindB,
                                                    ref bool calculationSucceededYesNo ) {
         LF_CalculateSpeechLevelAcousticTranslation( broadbandDesiredSpeechLeveldBSPL,
                                                     ref gaindB,
                                                     ref calculationSucceededYesNo );
      }

      public void CalculateInverseSpeechLevelAcousticTranslation(double gaindB,
                                                    ref double broadbandDesiredSpeechLeveldBSPL,
                                                    ref bool calculationSucceededYesNo) {
         LF_CalculateInverseSpeechLevelAcousticTranslation(gaindB,
                                                     ref broadbandDesiredSpeechLeveldBSPL,
                                                     ref calculationSucceededYesNo);
      }

      public bool LimitGainToSaturation {
         get {
            return _limitGainToSaturation;
         }
         set {
            _limitGainToSaturation = value;
         }
      }

      public bool LimitGainToZerodB {
         get {
            return _limitGainToZerodB;
         }
         set {
            _limitGainToZerodB = value;
         }
      }

      public SpeechLevelAcousticTranslationStatus Status {
         get {
            return _status;
         }
      }

      // Local methods

      void LF_Init() {
         // Initialize parameters
         _limitGainToSaturation = true;
         _limitGainToZerodB = true;

         _nFrecrec = 0;
         _nFreqsp = 0;

         _receiverSensitivitydBSPL = new double[MAX_NUMBER_OF_BIN];
         _receiverSaturationdBSPL = new double[MAX_NUMBER_OF_BIN];
         _averageSpeechdBFS = new double[MAX_NUMBER_OF_BIN];
         _maxSpeechdBFS = new double[MAX_NUMBER_OF_BIN];
         _freqHz = new int[MAX_NUMBER_OF_BIN];

         _broadbandSpeechdBSPL = -1;
         _maxSaturationOvershootdB = 0;

         _status = SpeechLevelAcousticTranslationStatus.MemoryInitialized; 
      }

      // Adds energy from speech signal decibel weighted speech spectrum levels and receiver sensitivity levels (combined to dBSPL in SetReceiverData) eqdistantly between freqMinHz and freqMaxHz and returns decibel color-balanced speech level for broadband application.
      double LF_CalculateBroadbandSpeechdBSPL(uint    nFreqsp, 
                                              double[] averageSpeechdBFS,
                                              double[] receiverSensitivitydBSPL, 
                                              double diffFreqHz) {
         double broadbandSpeechdBSPL = 0;

         double[] integrand_dBSPL = new double[nFreqsp];
         // The sum starts at 1, not 0. That adds one linear power unit to the total before it is
         // scaled by the frequency step.
         double integral_dBSPL = 1;

         for (uint n = 0; n < nFreqsp; n++) {
            integrand_dBSPL[n] = averageSpeechdBFS[n] + receiverSensitivitydBSPL[n];
         }

         for (uint n = 0; n < nFreqsp; n++) {
            integral_dBSPL += Math.Pow(10.0, 0.1 * integrand_dBSPL[n]);
         }

         // Adding LC_EPS keeps Log10 finite when the product is 0, for example when diffFreqHz is
         // 0.
         broadbandSpeechdBSPL = 10.0 * Math.Log10(integral_dBSPL * diffFreqHz + LC_EPS);

         return  broadbandSpeechdBSPL;
      }

      // Calculates max amplitude of potential receiver saturation and returns it in dB
      double LF_CalculateMaxSaturationOvershootdB( uint nFreqsp, 
                                                double[] maxSpeechdBFs,
                                                double[] receiverSensitivitydBSPL,
                                                double[] receiverSaturationdBSPL ) {
         // Starts at 0, so the result is never negative. When speech never reaches saturation, the
         // limit in the forward calculation is just gain <= 0.
         double maxSaturationOvershootdB = 0;

         for ( uint n = 0; n < nFreqsp; n++ ) {
            // Per bin: max speech plus sensitivity minus saturation. For example, -10 + 100 - 85
            // gives 5 dB of overshoot.
            maxSaturationOvershootdB = 
               Math.Max(maxSaturationOvershootdB, 
               maxSpeechdBFs[n] + receiverSensitivitydBSPL[n] - receiverSaturationdBSPL[n]);
         }

         return  maxSaturationOvershootdB;
      }

      // Calculates by subtracting _broadbandSpeechdBSPL from broadbandDesiredSpeechLeveldBSPL
      void LF_CalculateSpeechLevelAcousticTranslation( double broadbandDesiredSpeechLeveldBSPL,
                                                       ref double gaindB,
                                                       ref bool calculationSucceededYesNo ) {
         // Check demand for sufficient initialization
         if ((int) _status >= (int) SpeechLevelAcousticTranslationStatus.AverageAndMaxSpeechLeveldBSet) {

            // The saturation limit comes first and the 0 dB cap last. That order lets the cap win
            // even when the saturation limit would allow positive gain.
            gaindB = broadbandDesiredSpeechLeveldBSPL - _broadbandSpeechdBSPL;

            if (_limitGainToSaturation) {
               gaindB = Math.Min(gaindB, -_maxSaturationOvershootdB);
            }

            if (_limitGainToZerodB) {
               gaindB = Math.Min(gaindB, 0);
            }

            calculationSucceededYesNo = true;
         } else {
            calculationSucceededYesNo = false;
         }
      }

      // Calculates by adding the gain to _broadbandSpeechdBSPL
      void LF_CalculateInverseSpeechLevelAcousticTranslation(double gaindB,
                                                       ref double broadbandDesiredSpeechLeveldBSPL,
                                                       ref bool calculationSucceededYesNo) {
         // Check demand for sufficient initialization
         if ((int)_status >= (int)SpeechLevelAcousticTranslationStatus.AverageAndMaxSpeechLeveldBSet) {

            // No limits are applied here. A gain that was clipped on the way forward does not give
            // back the original desired level.
            broadbandDesiredSpeechLeveldBSPL = _broadbandSpeechdBSPL + gaindB;

            calculationSucceededYesNo = true;
         } else {
            calculationSucceededYesNo = false;
         }
      }

      /// <summary>
      /// Linear interpolation between the nearest listed frequencies below and above freqHz.
      /// Outside the listed range the nearest end value is held. An exact key match is never
      /// picked, because both differences must be non-zero, so it is interpolated between its
      /// neighbours. An empty list gives 0.
      /// </summary>
      double LF_Interpolate(int freqHz, SortedList<int, double> receiverLinearitydB) {
         double interpolatedReceiverLinearitydB = 0;

         int lowerFreq = 0;
         int upperFreq = 0;
         double lowerLinearity = 0;
         double upperLinearity = 0;
         int lowerDif = LC_VERY_LARGE_VALUE;
         int upperDif = LC_VERY_LARGE_VALUE;

         foreach ( KeyValuePair<int, double> entryData in receiverLinearitydB ) {
            // seek for next lower known frequency
            if ( freqHz - entryData.Key > 0 && lowerDif > freqHz - entryData.Key ) {
               lowerFreq = entryData.Key;
               lowerLinearity = entryData.Value;
               lowerDif = freqHz - entryData.Key;
            }

            // seek for next higher known frequency
            if ( freqHz - entryData.Key < 0 && upperDif > entryData.Key - freqHz) {
               upperFreq = entryData.Key;
               upperLinearity = entryData.Value;
               upperDif = entryData.Key - freqHz;
            }
         }

         // use upperFrequency and upperLinearity if no lower one was found
         if ( lowerDif == LC_VERY_LARGE_VALUE ) {
            lowerFreq = upperFreq;
            lowerLinearity = upperLinearity;
         }

         // use lowerFrequency and lowerLinearity if no upper one was found
         if ( upperDif == LC_VERY_LARGE_VALUE ) {
            upperFreq = lowerFreq;
            upperLinearity = lowerLinearity;
         }

         // calculate interpolated value
         // do interpolation
         interpolatedReceiverLinearitydB = lowerLinearity;
         if (upperFreq > lowerFreq) {
            interpolatedReceiverLinearitydB += ((upperLinearity - lowerLinearity) / (upperFreq - lowerFreq)) * (freqHz - lowerFreq);
         }

         return interpolatedReceiverLinearitydB;
      }

      // Local helper methods

      void LF_CopyValue( SortedList<int, double> source, 
                      ref double[] destination) {
         uint n = 0;
         // Writes from index 0 onward. The source must not have more entries than the destination
         // array, or this throws.
         foreach ( KeyValuePair<int, double> entryData in source ) {
            destination[n++] = entryData.Value;
         }
      }

      void LF_CopyIndex( SortedList<int, double> source, 
                      ref int[] destination ) {
         uint n = 0;
         foreach ( KeyValuePair<int, double> entryData in source ) {
            destination[n++] = entryData.Key;
         }
      }

      /// <summary>
      /// The step is taken from the last two array elements. Every earlier gap must equal that step
      /// and it must be positive. Arrays with fewer than two elements fail and give a step of 0.
      /// </summary>
      bool LF_CheckEquidistant( int[] freqHz, 
                                   ref int diffFreqHz ) {
         bool checkSucceededYesNo = true;
         if ( freqHz.Length > 1 ) {
            diffFreqHz = freqHz[freqHz.Length-1] - freqHz[freqHz.Length-2];
            for ( uint n = 1; n < freqHz.Length - 1; n++ ) {
               if ( freqHz[n] - freqHz[n-1] != diffFreqHz ) {
                  checkSucceededYesNo = false;
               }
            }

            if (diffFreqHz <= 0) {
               checkSucceededYesNo = false;
            }
         } else {
            diffFreqHz = 0;
            checkSucceededYesNo = false;
         }

         return checkSucceededYesNo;
      }

      // Compare the frequencies of curve with the reference frequencies in referenceFrequencies
      bool LF_Compare(SortedList<int, double> curve, 
                          int[] referenceFrequencies, 
                          bool equal) {
         bool compareSucceededYesNo = true;

         uint n = 0;
         // If equal is set, the counts must match. In every case curve may not be longer than
         // referenceFrequencies. The loop below still runs either way and can read past
         // referenceFrequencies when curve is longer.
         if ((equal) && (referenceFrequencies.Length != curve.Count) || (curve.Count>referenceFrequencies.Length)) {
            compareSucceededYesNo = false;
         }

         foreach ( KeyValuePair<int, double> entryData in curve ) {
            if (entryData.Key != referenceFrequencies[n++]) {
               compareSucceededYesNo = false;
            }
         }

         return compareSucceededYesNo;
      }
   }
}
