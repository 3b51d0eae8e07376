using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.ModelCalculations;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    /// <summary>
    /// Model adapter of the Tatra-based families. Each input level of a model calculation runs
    /// through an <see cref="ITatraModelCalculation"/>: the head-room level through the max-output
    /// calculation, the others through <see cref="NonMaxOutputTatraModelCalculation"/>; the
    /// results are brought to the eardrum for the real-ear coupler, limited by the max output and
    /// turned into gain by the HIA base.
    /// </summary>
    public abstract class TatraModelAdaptor : HIAModelAdapter
    {
        protected TatraModelAdaptor(HIAInstrument ai)
            : base(ai, new TatraTransformations(ai.Model.FrequencySetProvider))
        {
        }

        /// <summary>
        /// True adds third-octave smoothing to the display smoothing of the modelled responses.
        /// </summary>
        public static bool Use3rdOctaveSmoothing { get; set; }

        /// <summary>
        /// True leaves display smoothing and model modifications out of the modelled responses.
        /// </summary>
        public static bool UseReducedPointSmoothing { get; set; }

        /// <summary>
        /// Frequencies of the real-time data levels, one per level: the twelve bands the HIA Roxo adapter reads.
        /// </summary>
        protected virtual int[] RTDFrequencies
        {
            get { return new[] { 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000 }; }
        }

        #region Model Calculations

        public override Dictionary<int, CurveCalculation> PerformModelCalculation(ModelCalculation modelCalculation, AudiologyMetadata metadata)
        {
            var resultDictionary = new Dictionary<int, CurveCalculation>();
            var inputDictionary = new Dictionary<int, CurveCalculation>();
            Model model = m_hiaInstrument.Model;
            // The soft input may take the 5 dB raise of the non-acoustic inputs while it stays below the average input.
            bool canSoftLevelBeRaisedBy5AndStayBelowModerateLevel = model.SoftInputLevel + 5 < model.AverageInputLevel;

            foreach (int inputLevel in modelCalculation.InputLevels)
            {
                ITatraModelCalculation tatraModelCalculation = IsMaxOutputLevel(inputLevel)
                    ? (ITatraModelCalculation)GetMaxOutputTatraModelCalculation()
                    : new NonMaxOutputTatraModelCalculation(m_hiaInstrument, modelCalculation, inputLevel, metadata, model.FrequencySetProvider, canSoftLevelBeRaisedBy5AndStayBelowModerateLevel);

                CurveCalculation outputCalculation = CurveCalculation.CreateResponseCalculation(inputLevel, modelCalculation.InputStimulus);
                tatraModelCalculation.CalculateToInstrumentOutput(outputCalculation, modelCalculation, metadata);
                tatraModelCalculation.InterpolateToAllFrequencies(outputCalculation, modelCalculation.Frequencies);
                ApplyResponseSmoothing(tatraModelCalculation, outputCalculation, modelCalculation, metadata);
                tatraModelCalculation.ApplyModelModifications(outputCalculation, modelCalculation, metadata);

                CurveCalculation inputCalculation = tatraModelCalculation.CreateInputCalculationForConversionToGain(modelCalculation, metadata);

                if (modelCalculation.Coupler == Coupler.RECD)
                {
                    int[] frequencies = outputCalculation.GetResult().Keys.ToArray();
                    ApplyRealEarOutputCorrections(outputCalculation,
                        new FixedFrequencySetCurveCalculation(new FixedFrequencySetCurve(GetRECDCurve(metadata), frequencies), "RECD", string.Empty),
                        tatraModelCalculation.GetInputForDirectPath(frequencies),
                        new FixedFrequencySetCurve(Transformation.CorrectAudilogyCurveUsingREUG(metadata), frequencies),
                        new FixedFrequencySetCurve(Transformation.GetVentInData(metadata), frequencies),
                        modelCalculation.VentInDataOff);
                }

                if (modelCalculation.OutputFrequencies != null)
                {
                    outputCalculation.SetOutputFrequencies(modelCalculation.OutputFrequencies);
                    inputCalculation.SetOutputFrequencies(modelCalculation.OutputFrequencies);
                }

                resultDictionary[inputLevel] = outputCalculation;
                inputDictionary[inputLevel] = inputCalculation;
            }

            // A calculation of the max output alone is not limited by itself; this also ends the
            // base's own max-output calculation that the limiting runs.
            if (modelCalculation.InputLevels.Any(level => !IsMaxOutputLevel(level)))
            {
                LimitByMaxOutputAndConvertToGain(modelCalculation, metadata, inputDictionary, resultDictionary, Transformation);
            }
            return resultDictionary;
        }

        private static bool IsMaxOutputLevel(int inputLevel)
        {
            InputLevel level = Corrections.DetermineInputLevel(inputLevel);
            return level == InputLevel.HeadRoom || level == InputLevel.MaximumOutput;
        }

        /// <summary>
        /// Smooths the modelled response for display; a family without display smoothing
        /// overrides it to do nothing.
        /// </summary>
        protected virtual void ApplyResponseSmoothing(ITatraModelCalculation tatraModelCalculation, CurveCalculation outputCalculation, ModelCalculation modelCalculation, AudiologyMetadata metadata)
        {
            tatraModelCalculation.ApplyDisplaySmoothing(outputCalculation, modelCalculation);
        }

        /// <summary>
        /// Gets the TatraModelCalculation that will be used to determine hearing aid Max Output:
        /// the firmware channel centres, with edge points at 100 Hz and at the firmware bandwidth.
        /// </summary>
        protected virtual MaxOutputTatraModelCalculation GetMaxOutputTatraModelCalculation()
        {
            IFrequencySetProvider frequencySetProvider = m_hiaInstrument.Model.FrequencySetProvider;
            return new MaxOutputTatraModelCalculation(m_hiaInstrument, frequencySetProvider.FirmwareChannelCenterFrequencies, 100, frequencySetProvider.FirmwareBandwidth);
        }

        /// <summary>
        /// The RECD (coupler to eardrum) curve of the fitting.
        /// </summary>
        protected Curve GetRECDCurve(AudiologyMetadata metadata)
        {
            return Transformation.CorrectAudilogyCurveUsingRECD(metadata);
        }

        /// <summary>
        /// Brings a coupler output to the eardrum: adds the RECD, then adds on a power basis the
        /// sound that reaches the eardrum through the vent (the direct-path input with the open
        /// ear's REUG and the vent-in transfer), unless the vent-in path is left out. All curves
        /// must hold the frequencies of the output.
        /// </summary>
        public static void ApplyRealEarOutputCorrections(CurveCalculation outputCalculation, CurveCalculation recdCalculation, FixedFrequencySetCurve directPathInput, FixedFrequencySetCurve reug, FixedFrequencySetCurve ventIn, bool ventInDataOff)
        {
            outputCalculation.Add(recdCalculation);

            if (!ventInDataOff)
            {
                var directPath = new FixedFrequencySetCurveCalculation(directPathInput, "Direct Path Input", string.Empty);
                directPath.Add(new FixedFrequencySetCurveCalculation(reug, "REUG", string.Empty));
                directPath.Add(new FixedFrequencySetCurveCalculation(ventIn, "Vent In", string.Empty));
                outputCalculation.AddLinear(directPath, 20);
            }
        }

        public override double[] ApplyCorrectionsForRealTimeData(AudiologyMetadata metadata, int memoryIndex, double[] inputLevels, double[] outputLevels)
        {
            // The corrections do not depend on the memory.
            return ApplyCorrectionsForRealTimeData(metadata, inputLevels, outputLevels);
        }

        /// <summary>
        /// Brings real-time output levels (one per RTD frequency) to the model's coupler: the
        /// real-ear coupler gets the RECD and the direct path of the input levels.
        /// </summary>
        public override double[] ApplyCorrectionsForRealTimeData(AudiologyMetadata metadata, double[] inputLevels, double[] outputLevels)
        {
            int[] frequencies = RTDFrequencies;
            var outputCalculation = new FixedFrequencySetCurveCalculation(new Curve(frequencies, outputLevels), "RTD Output", string.Empty);

            if (m_hiaInstrument.Model.Coupler == Coupler.RECD)
            {
                ApplyRealEarOutputCorrections(outputCalculation,
                    new FixedFrequencySetCurveCalculation(new FixedFrequencySetCurve(GetRECDCurve(metadata), frequencies), "RECD", string.Empty),
                    new FixedFrequencySetCurve(new Curve(frequencies, inputLevels), frequencies),
                    new FixedFrequencySetCurve(Transformation.CorrectAudilogyCurveUsingREUG(metadata), frequencies),
                    new FixedFrequencySetCurve(Transformation.GetVentInData(metadata), frequencies),
                    false);
            }

            return outputCalculation.GetResult().Values.ToArray();
        }

        public override void AddReugForRealEarView(CurveCalculation result, Curve reug, TransformationBase transformationBase)
        {
            result.Add(new CurveCalculation(new FixedFrequencySetCurve(reug, result.GetResult().Keys.ToArray()), "REUG", string.Empty));
        }

        #endregion

        /// <summary>
        /// Digital gain of each memory, for the serialized digital gain: none.
        /// </summary>
        protected virtual double[][] CalculateDigitalGainPerMemory(EngineeringInstrument engInst)
        {
            return new double[0][];
        }

        #region Acoustic options

        // No data source holds acoustic options or modelling vents of the Tatra families.
        public override IList<IAcousticOption> GetAvailableAcousticOptions() => new List<IAcousticOption>();

        public override IList<IAcousticOption> GetAvailableAcousticOptionsForEngineeringInstrumentIDWithReceiver(int engineeringInstrumentID, RICReceiverTypeEnum receiver) => new List<IAcousticOption>();

        public override List<ModelingVent> GetAvailableVentsForARelatedInstrument(int iEngineegingInstrumentId) => new List<ModelingVent>();

        #endregion

        #region RECD and advanced real ear

        /// <summary>
        /// Writes the measured RECD into the REM data manager and from it into the calibration
        /// data of the REM memory.
        /// </summary>
        public override void PushRECDMeasuredCurveIntoEngineering(Curve RECDCurve)
        {
            EngineeringInstrument engineeringInstrument = GetEngineeringInstrument();
            IREMDataManager remManager = engineeringInstrument.FirmwareData.REMDataManager;

            if (remManager != null)
            {
                double[] measuredLevels = new double[RECDCurve.Count];
                int[] frequencies = new int[RECDCurve.Count];
                RECDCurve.TransferValuesOut(frequencies, measuredLevels);

                remManager.ReplaceMeasured_RECD(measuredLevels, frequencies);
                remManager.UpdateCalData(engineeringInstrument.FirmwareData.GetParameterCollection(MemoryTypeID.Rem), MemoryTypeID.Rem, engineeringInstrument.ParamValues);
            }
        }

        public override void ClearRECDAvailableFlag()
        {
            EngineeringInstrument engineeringInstrument = GetEngineeringInstrument();
            IREMDataManager remManager = engineeringInstrument.FirmwareData.REMDataManager;

            if (remManager != null)
            {
                remManager.ClearMeasured_RECD();
                remManager.UpdateCalData(engineeringInstrument.FirmwareData.GetParameterCollection(MemoryTypeID.Rem), MemoryTypeID.Rem, engineeringInstrument.ParamValues);
            }
        }

        /// <summary>
        /// The measured RECD read from the calibration data of the REM memory; null when none was
        /// measured.
        /// </summary>
        public override Curve GetRECDMeasuredCurve()
        {
            EngineeringInstrument engineeringInstrument = GetEngineeringInstrument();
            IREMDataManager remManager = engineeringInstrument.FirmwareData.REMDataManager;
            if (remManager == null)
            {
                return null;
            }

            remManager.InitFromCalData(engineeringInstrument.FirmwareData.GetParameterCollection(MemoryTypeID.Rem), MemoryTypeID.Rem, engineeringInstrument.ParamValues);
            return remManager.RECDAvailable ? BuildCurveFromRawData(remManager.Measured_RECD, remManager.Frequencies) : null;
        }

        private EngineeringInstrument GetEngineeringInstrument()
        {
            EngineeringInstrument engineeringInstrument = m_hiaInstrument.EngineeringInstrument;
            if (engineeringInstrument == null)
            {
                throw new NullReferenceException("Casting the audiology instrument to an engineering instrument failed.");
            }
            return engineeringInstrument;
        }

        // The engineering firmware data of the Tatra families holds no advanced-real-ear data manager.
        public override IDictionary<InputLevel, Curve> GetAdvancedRealEarResponsesFromAREDataManager(bool useModelInputLevels, Dictionary<string, Curve> curveTracker) => null;

        public override Curve GetAdvancedRealEarModelErrorFromAREDataManager(Dictionary<string, Curve> curveTracker) => null;

        public override void ClearAdvancedRealEarDataFromAREDataManager() { }

        public override void PushAdvancedRealEarResponsesIntoAREDataManager(IEnumerable<KeyValuePair<InputLevel, Curve>> ARECurves, Dictionary<string, Curve> curveTracker) { }

        public override void PushAdvancedRealEarModelErrorIntoAREDataManager(Curve modelError, Dictionary<string, Curve> curveTracker) { }

        public override void PushAREDataManagerIntoFirmware() { }

        public override void ReInitializeAREDataManager() { }

        #endregion
    }
}
