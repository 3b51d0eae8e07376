/*
 * Turns a max-stable-gain input record into a call to the MsgPred_Estimate constructor and packs
 * what that estimator produces into a MaxStableGainResults. Two nested calculators are exposed
 * through properties. The one behind MaxStableGainCalculator only throws, so real work goes
 * through FBCInitAndMSGCalculator. That calculator chooses one of three estimator constructors,
 * allocates the arrays the estimator fills by ref, derives a validity value from the status flags,
 * and puts the feedback-path impulse responses into the caller's diagnostics object.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    public class TatraMaxStableGainCalculations: IMaxStableGainCalculations, IFBCInitAndMSGCalculation
    {
        /// <summary>
        /// Control the MSG calculations feedback limiting (prevention of unstable prediction for measurements on resonant aparatus)
        /// </summary>
        private bool _limitFeedbbackOnCurve;

        /// <summary>
        /// Control the MSG calculations feedback limiting (prevention of unstable prediction for measurements on resonant aparatus)
        /// </summary>
        public bool LimitFeedbackOnCurve { 
            get { return _limitFeedbbackOnCurve; }
            set {_limitFeedbbackOnCurve = value; }
        }

        /// <summary>
        /// Interface to tatra MSG calculation functionality
        /// </summary>
        private TatraMaxStableGainCalculator _msgCalculator = new TatraMaxStableGainCalculator();

        /// <summary>
        /// Interface to tatra MSG calculation functionality
        /// </summary>
        private TatraFBCInitAndMSGCalculator _fbcInitAndMsgCalculator = new TatraFBCInitAndMSGCalculator();


        
        /// <summary>
        /// Constructor for the max stable gain calculations object.
        /// </summary>
        public TatraMaxStableGainCalculations()
        {
            _limitFeedbbackOnCurve = false;
        }


	    /// <summary>
	    /// Every call to the method of the calculator returned here throws NotImplementedException,
	    /// so callers must use FBCInitAndMSGCalculator instead.
	    /// </summary>
	    public IMaxStableGainCalculator MaxStableGainCalculator
        {
            get { return _msgCalculator; }
        }

	    private class TatraMaxStableGainCalculator : IMaxStableGainCalculator
	    {
		    public MaxStableGainResults GenerateCurvesFiltersAndBulkDelay(bool limitFeedbackOnCurve, double[][] timeDomainFilters, double[] calReceiverLinearity)
		    {
			    throw new System.NotImplementedException("TatraMaxStableGainCalculations does not support IMaxStableGainCalculations directly, Cast to IFBCInitAndMSGCalculation");
		    }
	    }

        public IFBCInitAndMSGCalculator FBCInitAndMSGCalculator
        {
            get { return _fbcInitAndMsgCalculator; }
        }

        private class TatraFBCInitAndMSGCalculator : IFBCInitAndMSGCalculator
        {
            public MaxStableGainResults GenerateCurvesFiltersAndBulkDelay(bool limitFeedbackOnCurve, MaxStableGainInputs maxStableGainInputData, FBCDiagnosticData diagnostics)
            {
                double[][] stimulusResponses;
                // With no front dipole response the layout is stimulus, omni, directional (three
                // rows); otherwise it is stimulus, omni, front dipole, rear dipole (four rows).
                // The stimulus is at index 0 in both layouts.
                if (maxStableGainInputData.MeasuredFrontDipoleResponse == null)
                {
                    stimulusResponses = new double[][]{maxStableGainInputData.Stimulus, maxStableGainInputData.MeasuredOmniResponse, maxStableGainInputData.MeasuredDirResponse};
                }
                else
                {
                    stimulusResponses = new double[][] {maxStableGainInputData.Stimulus, maxStableGainInputData.MeasuredOmniResponse, maxStableGainInputData.MeasuredFrontDipoleResponse, maxStableGainInputData.MeasuredRearDipoleResponse};
                }

                double[] steeringVector = maxStableGainInputData.SteeringVector;
                double[] gainCompVector = maxStableGainInputData.GainCompVector;
                double betaInit = maxStableGainInputData.BetaInit;

                // Only the output and microphone calibration slots are filled; the third and
                // fourth entries are passed to the estimator as null.
                double[][] transferFunctions = new double[][]
                                                   {
                                                       maxStableGainInputData.OutputCalibrationdB,
                                                       maxStableGainInputData.MicrophoneFrequencyResponseCalibrationdB,
                                                       null,
                                                       null
                                                   };


                // Copied to a local because the estimator takes it by ref; the value it holds
                // afterwards is what goes into the results, converted to double.
                uint nBulkDelay = maxStableGainInputData.nBulkDelay;

                // The estimator fills these 16 status flags, and LF_DetermineValidity reads them
                // to decide overall validity.
                bool[] fbc_status = new bool[16];
                // Two rows of 96: row 0 is a per-tap update mask, and element 0 of row 1 carries
                // nCoefRound.
                double[][] doubleControls = new double[2][];
                for (int loop = 0; loop < 2; loop++)
                {
                    doubleControls[loop] = new double[96];
                }
                uint[] nWhichTapToUpdate = maxStableGainInputData.nWhichTapToUpdate;

                // Only the first 96 taps at most are read, and each becomes 1.0 only when its
                // value is exactly 1. For example {1, 2, 1} gives 1, 0, 1, and the remaining
                // entries stay 0.
                for (uint tap = 0; tap < System.Math.Min(nWhichTapToUpdate.Length, 96); tap++)
                {
                    doubleControls[0][tap] = System.Convert.ToDouble(nWhichTapToUpdate[tap] == 1);
                }
                doubleControls[1][0] = System.Convert.ToDouble(maxStableGainInputData.nCoefRound);

                // Each buffer holds 4 * 19 = 76 values and is written by the estimator through
                // ref.
                double[] limiterLevel = new double[4 * 19];
                double[] ErledB = new double[4 * 19];
                double[] fbcGain = new double[4 * 19];
                double[] predictedRecieveSensitivity = new double[4 * 19];
                double[] prefilter99 = new double[4 * 19];
                MsgPred_Estimate msgPrediction;
                // A steering vector takes priority even when dipole responses are present. Without
                // one, the JMA weight constructor is used if a front dipole response exists;
                // otherwise the plain constructor is used.
                if (steeringVector != null)
                {
                    msgPrediction = new MsgPred_Estimate(stimulusResponses, transferFunctions, steeringVector, gainCompVector,
                        betaInit, maxStableGainInputData.StimulusLeveldBFS, limitFeedbackOnCurve, ref nBulkDelay, ref doubleControls, ref ErledB, 
                        ref limiterLevel, ref fbcGain, ref predictedRecieveSensitivity, ref prefilter99, ref fbc_status);
                }

				else if (maxStableGainInputData.MeasuredFrontDipoleResponse != null)
                {
                    msgPrediction = new MsgPred_Estimate(stimulusResponses, transferFunctions,
                        maxStableGainInputData.JMA_Omni_Weights, maxStableGainInputData.JMA_Front_Dipole_Weights, maxStableGainInputData.JMA_Rear_Dipole_Weights, maxStableGainInputData.StimulusLeveldBFS, limitFeedbackOnCurve, 
                        ref nBulkDelay, ref doubleControls, ref ErledB, ref limiterLevel, ref fbcGain, ref predictedRecieveSensitivity, ref prefilter99, ref fbc_status);
                }
                else
                {
                    msgPrediction = new MsgPred_Estimate(stimulusResponses, transferFunctions,
                        maxStableGainInputData.StimulusLeveldBFS, limitFeedbackOnCurve, 
                        ref nBulkDelay, ref doubleControls, ref ErledB, ref limiterLevel, ref fbcGain, ref predictedRecieveSensitivity, ref prefilter99, ref fbc_status);
                }

                MaxStableGainValidity fbc_validity = LF_DetermineValidity(fbc_status);
                double[] erledB = msgPrediction.ErledB;
                double[][] timeDomainFilter = msgPrediction.TimeDomainFilter;
                // Both ErledB, the array filled through ref, and erledB, the estimator's ErledB
                // property, are passed, so the results carry two separate sources.
                MaxStableGainResults results = new MaxStableGainResults(timeDomainFilter, (double)nBulkDelay, doubleControls, 
                                                                limiterLevel, predictedRecieveSensitivity, ErledB, fbcGain, prefilter99,
                                                                fbc_validity, fbc_status, erledB);

	            results.ResidualNlmsCoefficient = msgPrediction.GetNlmsCoefficient;

                List<float[]> impulseResponseVectorsToSend = new List<float[]>();

                // The omni path is always sent. Front and rear are added together unless the front
                // vector is all zero at tolerance 0.0001. The directional path is considered only
                // when the front vector is all zero.
                impulseResponseVectorsToSend.Add(msgPrediction.OmniFeedbackPathVector.array);
                if (!msgPrediction.FrontFeedbackPathVector.FloatCheckAllZeroVector(msgPrediction.FrontFeedbackPathVector.GetLength, 0.0001f))
                {
                    impulseResponseVectorsToSend.Add(msgPrediction.FrontFeedbackPathVector.array);
                    impulseResponseVectorsToSend.Add(msgPrediction.RearFeedbackPathVector.array);
                }
                else if (!msgPrediction.DirectionalFeedbackPathVector.FloatCheckAllZeroVector(msgPrediction.FrontFeedbackPathVector.GetLength, 0.0001f))
                {
                    impulseResponseVectorsToSend.Add(msgPrediction.DirectionalFeedbackPathVector.array);
                }
                diagnostics.ImpulseResponseVectors = impulseResponseVectorsToSend;

                
                return results;
            }

            /// <summary>
            /// OverallSuccess decides validity from the flags; true becomes enum value 1 and false
            /// becomes 0.
            /// </summary>
            private MaxStableGainValidity LF_DetermineValidity(bool[] successValue)
            {
                OverallSuccess successController = new OverallSuccess(successValue);
                bool valid = successController.Valid();
                MaxStableGainValidity status = (MaxStableGainValidity)System.Convert.ToInt32(valid);
                return status;
            }
            
        }
    }
}
