using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo
{
    /// <summary>
    /// The hia instrument model adapter for the HIAInstrument class.
    /// </summary>
    public class Roxo1ModelAdaptor : HIAModelAdapter
    {
        /// <summary>
        /// Plumbing item id made the fitting default when the instrument reports IsChinaJ675.
        /// </summary>
        internal const int J675_ADULT_UNFILTERED_PLUMBINGID = 16;
        /// <summary>
        /// Plumbing item id made the fitting default when the instrument reports IsChinaK13.
        /// </summary>
        internal const int K13_ADULT_UNFILTERED_PLUMBINGID = 1;

        #region Constructor.

        /// <summary>
        /// Initializes a new instance of the <see cref="Roxo1ModelAdaptor"/> class.
        /// </summary>
        /// <param name="ai">The ai.</param>
        public Roxo1ModelAdaptor(HIAInstrument ai) : base(ai,new RoxoTransformations(ai.Model.FrequencySetProvider))
        {
        }

        #endregion

        /// <summary>
        /// This function calculates the MSG curves for given MSG curves by converting 2cc gains into REIG.
        /// It uses currently used(which is set as in audiology.dll) RECD and REUG curves for Real ear calculations and inputleveltype for finding corresponding MLE value.
        /// </summary>
        /// <param name="MSGCurves"></param>
        public override void GetMSGCurves(Curve[] MSGCurves)
        {
            // The base fills the curves first, then each curve is converted in place from 2cc
            // coupler gain to real-ear insertion gain using the currently used RECD, REUG and MLE.
            base.GetMSGCurves(MSGCurves);
            // A fresh transformation object is built for each call, on the model's current
            // frequency set.
            var transformations = new RoxoTransformations(m_hiaInstrument.Model.FrequencySetProvider);
            for (int i = 0; i < MSGCurves.Length; i++)
            {
                transformations.Convert_2ccCouplerGain_To_RealEarInsertionGain(MSGCurves[i], m_hiaInstrument.Model.GetCurrentlyUsedRecdCurve,
                                                              m_hiaInstrument.Model.GetCurrentlyUsedReugCurve, m_hiaInstrument.Model.GetMLE);
            }
        }

        public override string GetFBCDataTrackingData() => base.GetFBCDataTrackingData();

        /// <summary>
        /// Returns the digital gain which is computed after fbc as a serialized string
        /// </summary>
        /// <returns></returns>
        public override string GetSerializedDigitalGain() => base.GetSerializedDigitalGain();

        public override bool HasFBCBeenRun() => base.HasFBCBeenRun();

        /// <summary>
        /// This function generates the MaxOutput values for given curve when called.
        /// The MaxOutput curve is calculated from MaxOutpts then converted to gain by subtracting input.
        /// </summary>
        /// <param name="memoryIndex">index of memory specified as 0,1,2....</param>
        /// <param name="curve">the values of this curve will be overwritten by this function</param>
        public override void GetMaxAcousticGain(int memoryIndex, Curve curve)
        {
            StripThirdOctaveFrequencies(curve, null, null, null);
            ((Roxo1Memory)m_hiaInstrument.Memories[memoryIndex])
                .GetExpansionThresholds(out int[] ETFs, out double[] ETLs);
            // One input level per curve point. Points that no threshold range reaches are left at
            // 0.
            var inputFromExpansionThresholds = new double[curve.Count];
            var j = 0;
            // Each threshold i covers the curve points whose keys lie between ETFs[i] and ETFs[i +
            // 1]. This needs the curve keys and ETFs to be ascending, and the first curve key to
            // be at or above ETFs[0].
            for (var i = 0; i < ETFs.Length; i++)
            {
                if (i + 1 < ETFs.Length)
                {
                    // j carries over between ranges, so a key equal to a boundary frequency goes
                    // to the lower range. The loop stops when a key falls outside the range or the
                    // curve has no more keys.
                    for (; j < curve.Count && curve.Keys[j] >= ETFs[i] && curve.Keys[j] <= ETFs[i + 1]; j++)
                    {
                        inputFromExpansionThresholds[j] = ETLs[i];
                    }
                }
                else
                {
                    // Only one point is filled for the last threshold, at the index where the
                    // previous range stopped, if the curve has a point there.
                    if (j < inputFromExpansionThresholds.Length)
                        inputFromExpansionThresholds[j] = ETLs[i];
                }
            }

            // The output is computed at the expansion-threshold inputs and then turned into gain
            // by subtracting those same inputs.
            GetAcousticGainForExpansion(memoryIndex, inputFromExpansionThresholds, curve);
        }

        private void GetAcousticGainForExpansion(int memoryIndex, double[] tkInputLevels, Curve curve)
        {
            // The volume-control offset is 0 here, so the output is taken at the volume-control
            // setting the model uses for a zero offset.
            GetAcousticOutput(memoryIndex, tkInputLevels, curve, 0);

            var index = 0;
            // Relies on the curve enumerating its keys in the same order as tkInputLevels was
            // filled. For example, an output of 75 at an input of 50 gives a gain of 25.
            foreach (var key in curve)
            {
                curve[key] -= tkInputLevels[index];
                index++;
            }
        }

        private void GetAcousticOutput(int memoryIndex, double[] inputLevels, Curve curve, double vcOffset)
        {
            // Only the soft slot is used. The other curves are null and their scalar levels are
            // NaN, so a single model element is sent.
            GetAcousticOutput_Common(memoryIndex, inputLevels, null, null, null,
                double.NaN, double.NaN, double.NaN, double.NaN,
                curve, null, null, null,
                vcOffset);
        }

        /// <summary>
        /// Builds one model element for each non-null curve, in the order soft, average, loud, head
        /// room. After the model runs, it writes the outputs back in the same order. Array levels
        /// take precedence over the scalar level for each curve.
        /// </summary>
        private void GetAcousticOutput_Common(int memoryIndex,
            double[] softInputLevels, double[] averageInputLevels, double[] loudInputLevels, double[] headRoomInputLevels,
            double softInputLevel, double averageInputLevel, double loudInputLevel, double headRoomInputLevel,
            Curve softCurve, Curve averageCurve, Curve loudCurve, Curve headRoomCurve,
            double vcOffset)
        {
            // This runs before the null check, so the third-octave points are removed from the
            // caller's curves in place even when the call then throws.
            StripThirdOctaveFrequencies(softCurve, averageCurve, loudCurve, headRoomCurve);

            if (softCurve == null)
            {
                throw new ArgumentNullException("softCurve");
            }

            if (m_hiaInstrument == null) //Shouldn't happen.
            {
                throw new ArgumentNullException(
                    "m_hiaInstument",
                    "The HIAInstrument property has not been set yet in the HIAModelAdapter class.");
            }

            MemoryTypeID firmwareMemory;

            // Only memory indexes 0 to 3 map to firmware memories. Any other index throws.
            switch (memoryIndex)
            {
                case 0:
                    firmwareMemory = MemoryTypeID.M1;
                    break;
                case 1:
                    firmwareMemory = MemoryTypeID.M2;
                    break;
                case 2:
                    firmwareMemory = MemoryTypeID.M3;
                    break;
                case 3:
                    firmwareMemory = MemoryTypeID.M4;
                    break;
                default:
                    throw new AudiologyException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Memory Index {0} is not supported in the HIAModelAdapter.", memoryIndex));
            }

            var curvesCount = 0;
            // The array is sized to the number of curves given, so elements has no gaps.
            if (softCurve != null) curvesCount++;
            if (averageCurve != null) curvesCount++;
            if (loudCurve != null) curvesCount++;
            if (headRoomCurve != null) curvesCount++;

            var elements = new ModelElements[curvesCount];

            // Reset to -1 so that the pre-increment in each block yields the next slot index,
            // starting at 0.
            curvesCount = -1;

            int[] softFreqs = null, averageFreqs = null, loudFreqs = null, headRoomFreqs = null;

            if (softCurve != null)
            {
                curvesCount++;
                softFreqs = new int[softCurve.Count];
                var values = new double[softCurve.Count];
                softCurve.TransferValuesOut(softFreqs, values);

                ModelElements newElement;
                if (softInputLevels != null)
                {
                    newElement = new ModelElements(softFreqs, values, softInputLevels);
                }
                else
                {
                    newElement = new ModelElements(softFreqs, values, softInputLevel);
                }

                elements[curvesCount] = newElement;
            }

            if (averageCurve != null)
            {
                curvesCount++;
                averageFreqs = new int[averageCurve.Count];
                var values = new double[averageCurve.Count];
                averageCurve.TransferValuesOut(averageFreqs, values);

                ModelElements newElement;
                if (averageInputLevels != null)
                {
                    newElement = new ModelElements(averageFreqs, values, averageInputLevels);
                }
                else
                {
                    newElement = new ModelElements(averageFreqs, values, averageInputLevel);
                }

                elements[curvesCount] = newElement;
            }

            if (loudCurve != null)
            {
                curvesCount++;
                loudFreqs = new int[loudCurve.Count];
                var values = new double[loudCurve.Count];
                loudCurve.TransferValuesOut(loudFreqs, values);

                ModelElements newElement;
                if (loudInputLevels != null)
                {
                    newElement = new ModelElements(loudFreqs, values, loudInputLevels);
                }
                else
                {
                    newElement = new ModelElements(loudFreqs, values, loudInputLevel);
                }

                elements[curvesCount] = newElement;
            }

            if (headRoomCurve != null)
            {
                curvesCount++;
                headRoomFreqs = new int[headRoomCurve.Count];
                var values = new double[headRoomCurve.Count];
                headRoomCurve.TransferValuesOut(headRoomFreqs, values);

                ModelElements newElement;
                if (headRoomInputLevels != null)
                {
                    newElement = new ModelElements(headRoomFreqs, values, headRoomInputLevels);
                }
                else
                {
                    newElement = new ModelElements(headRoomFreqs, values, headRoomInputLevel);
                }

                elements[curvesCount] = newElement;
            }

            // The model works on elements by ref and fills in the Outputs of each element.
            m_engineeringModels.GetResultSet(ModelCalculationType.AcousticOutput, firmwareMemory, ref elements, vcOffset);

            // The same skip-null order as the build phase has to be kept, so that each curve reads
            // back its own element.
            curvesCount = -1;
            if (softCurve != null)
            {
                curvesCount++;
                softCurve.TransferValuesIn(softFreqs, elements[curvesCount].Outputs);
            }
            if (averageCurve != null)
            {
                curvesCount++;
                averageCurve.TransferValuesIn(averageFreqs, elements[curvesCount].Outputs);
            }
            if (loudCurve != null)
            {
                curvesCount++;
                loudCurve.TransferValuesIn(loudFreqs, elements[curvesCount].Outputs);
            }
            if (headRoomCurve != null)
            {
                curvesCount++;
                headRoomCurve.TransferValuesIn(headRoomFreqs, elements[curvesCount].Outputs);
            }
        }

        /// <summary>
        /// The expansion bands aren't part of the model's frequency range.  They're only necessary for 
        /// the chart controls.  Strip them off before calling the model.
        /// </summary>
        /// <param name="softCurve">The soft curve.</param>
        /// <param name="averageCurve">The average curve.</param>
        /// <param name="loudCurve">The loud curve.</param>
        /// <param name="headRoomCurve">The head room curve.</param>
        private static void StripThirdOctaveFrequencies(Curve softCurve, Curve averageCurve, Curve loudCurve, Curve headRoomCurve)
        {
            // The expansion bands are 160, 315, 630, 1250 and 3150 Hz. Missing keys are skipped.
            int[] expansionFrequencies = new[] { 160, 315, 630, 1250, 3150 };
            if (softCurve != null)
            {
                foreach (var freq in expansionFrequencies)
                {
                    if (softCurve.ContainsKey(freq))
                    {
                        softCurve.Remove(freq);
                    }
                }
            }

            if (averageCurve != null)
            {
                foreach (var freq in expansionFrequencies)
                {
                    if (averageCurve.ContainsKey(freq))
                    {
                        averageCurve.Remove(freq);
                    }
                }
            }
            if (loudCurve != null)
            {
                foreach (var freq in expansionFrequencies)
                {
                    if (loudCurve.ContainsKey(freq))
                    {
                        loudCurve.Remove(freq);
                    }
                }
            }
            if (headRoomCurve != null)
            {
                foreach (var freq in expansionFrequencies)
                {
                    if (headRoomCurve.ContainsKey(freq))
                    {
                        headRoomCurve.Remove(freq);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the data from the RECD Measured Curve into the IRemDataManager defined in
        /// the Firmware component.  The IRemDataManager is on a parameter component so we have
        /// to call the IREMDataManagers UpdateCalData method with the appropriate parameter component
        /// and MemoryType based on the current adjustment.
        /// </summary>
        /// <param name="RECDCurve">The RECD Curve that drives the Measured RECD.</param>
        public override void PushRECDMeasuredCurveIntoEngineering(Curve RECDCurve)
        {
            // This needs the instrument to also be an EngineeringInstrument. Otherwise it throws.
            EngineeringInstrument engineeringInstrument = (EngineeringInstrument)m_hiaInstrument;

            if (engineeringInstrument == null)
            {
                throw new NullReferenceException("Casting the audiology instrument to an engineering instrument failed.");
            }

            IREMDataManager remManager = engineeringInstrument.FirmwareData.REMDataManager;

            // With no REM data manager, nothing is pushed and no error is raised.
            if (remManager != null)
            {
                // Convert the Curve values to arrays...
                double[] measuredLevels = new double[RECDCurve.Count];
                int[] frequencies = new int[RECDCurve.Count];
                RECDCurve.TransferValuesOut(frequencies, measuredLevels);

                // The measured values are replaced first, and only then is the calibration data of
                // the Rem memory rewritten from the manager.
                remManager.ReplaceMeasured_RECD(measuredLevels, frequencies);

                IParameterCollection parameterCollectionRem = engineeringInstrument.FirmwareData.GetParameterCollection(MemoryTypeID.Rem);
                remManager.UpdateCalData(parameterCollectionRem, MemoryTypeID.Rem, engineeringInstrument.ParamValues);
            }
        }

        /// <summary>
        /// Directly clears the RECD_AVAILABLE flag in calData using 
        /// the appropriate parameter object and memory type based on the active adjustment.
        /// </summary>
        public override void ClearRECDAvailableFlag()
        {
            EngineeringInstrument engineeringInstrument = (EngineeringInstrument)m_hiaInstrument;

            if (engineeringInstrument == null)
            {
                throw new NullReferenceException("Casting the audiology instrument to an engineering instrument failed.");
            }

            IREMDataManager remManager = engineeringInstrument.FirmwareData.REMDataManager;

            if (remManager != null)
            {
                // The flag is cleared in the manager and then written into the Rem calibration
                // data. Without the second step, the device data would keep the old state.
                remManager.ClearMeasured_RECD();

                IParameterCollection parameterCollectionRem = engineeringInstrument.FirmwareData.GetParameterCollection(MemoryTypeID.Rem);
                remManager.UpdateCalData(parameterCollectionRem, MemoryTypeID.Rem, engineeringInstrument.ParamValues);
            }
        }

        /// <summary>
        /// Gets the RECD Measured Curve that drives the Measured RECD.  The curve is null if RECDAvailable 
        /// is not true.
        /// </summary>
        public override Curve GetRECDMeasuredCurve()
        {
            Curve measuredRECDCurve = null;
            EngineeringInstrument engineeringInstrument = (EngineeringInstrument)m_hiaInstrument;

            if (engineeringInstrument == null)
            {
                throw new NullReferenceException("Casting the audiology instrument to an engineering instrument failed.");
            }

            IREMDataManager remManager = engineeringInstrument.FirmwareData.REMDataManager;
            if (remManager == null)
                return measuredRECDCurve;

            // The manager is reloaded from the Rem calibration data before RECDAvailable is read,
            // so the result reflects the device data rather than stale state.
            IParameterCollection parameterCollection = engineeringInstrument.FirmwareData.GetParameterCollection(MemoryTypeID.Rem);
            remManager.InitFromCalData(parameterCollection, MemoryTypeID.Rem, engineeringInstrument.ParamValues);

            if (remManager.RECDAvailable)
            {
                measuredRECDCurve = BuildCurveFromRawData(remManager.Measured_RECD, remManager.Frequencies);
            }

            return measuredRECDCurve;
        }

        public override IDictionary<InputLevel, Curve> GetAdvancedRealEarResponsesFromAREDataManager(bool useModelInputLevels, Dictionary<string, Curve> curveTracker) => null;

        public override Curve GetAdvancedRealEarModelErrorFromAREDataManager(Dictionary<string, Curve> curveTracker) => null;

        public override void ClearAdvancedRealEarDataFromAREDataManager() { }

        public override void PushAdvancedRealEarResponsesIntoAREDataManager(IEnumerable<KeyValuePair<InputLevel, Curve>> ARECurves, 
            Dictionary<string, Curve> curveTracker) { }
  
        public override void PushAdvancedRealEarModelErrorIntoAREDataManager(Curve modelError, Dictionary<string, Curve> curveTracker) { }

        public override void PushAREDataManagerIntoFirmware() { }

        public override void ReInitializeAREDataManager() { }

        #region Model Calculations

        /// <summary>
        /// Performs the actual calculation for the targets.  Only gets called for model calculations.
        /// The model output corrections, i.e. RECD, REUG, MLE, speech offsets and directional correction,
        /// are applied to the results of the model.
        /// </summary>
        /// <param name="modelCalculation">Contains the one or more calculations to be performed</param>
        /// <param name="metadata">contains the metadata needed to calculate the targets via the model</param>
        /// <returns></returns>
        public override Dictionary<int, CurveCalculation> PerformModelCalculation(ModelCalculation modelCalculation
            , AudiologyMetadata metadata)
        {
            // All the results are keyed by input level, so duplicate input levels overwrite each
            // other.
            var xForm = new RoxoTransformations(
                m_hiaInstrument.Model.FrequencySetProvider);

            // Container of the model results for response calculations.
            var resultDictionary = new Dictionary<int, CurveCalculation>();

            var modelElements = new List<ModelElements>();

            // Keeping these around to apply corrections.
            foreach (var inputLevel in modelCalculation.InputLevels)
            {
                CurveCalculation calculation =
                    CurveCalculation.CreateResponseCalculation(inputLevel, modelCalculation.InputStimulus);

                //Cache objects to apply corrections later.
                resultDictionary[inputLevel] = calculation;

                //Create a curve with the same frequency values as the one passed in and with each value set to the level passed into the function.
                var constant = new Curve(modelCalculation.Frequencies);
                // The starting result is a flat curve at the input level. For example, 65 dB at
                // every frequency.
                constant.SetAllTo(inputLevel);
                calculation.SetResult(new CurveCalculation(constant, "Constant input", string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} dB", inputLevel)));

                ModelElements newModelElement;
                // Soft and average speech go to the model as per-frequency input levels, with the
                // augmented-channel speech offsets subtracted. Loud speech and other stimuli use a
                // scalar input level with zero outputs.
                if (modelCalculation.InputStimulus == InputStimulus.Speech
                    && Corrections.DetermineInputLevel(inputLevel) != InputLevel.Loud)
                {
                    var inputToDeviceInSpl = xForm.GetSpeechOffsetsForAugmentedChannels();
                    calculation.Subtract(new CurveCalculation(inputToDeviceInSpl, "Augmented channel speech offsets", string.Empty));

                    var curve = calculation.GetResult();
                    newModelElement = new ModelElements(curve.Keys.ToArray(),
                        new double[curve.Count],
                        curve.Values.ToArray());
                }
                else
                {
                    // NOTE: In this case we will be using the VolumeControlOffsetFunction to
                    // get the attenuation contribution.
                    var frequencies = modelCalculation.Frequencies;
                    var outputs = new double[frequencies.Length];
                    newModelElement = new ModelElements(frequencies, outputs, inputLevel);
                }

                modelElements.Add(newModelElement);
            }

            // The volume-control offset is used only for speech. Other stimuli run with 0.
            double vcOffset = 0.0;
            if (modelCalculation.InputStimulus == InputStimulus.Speech)
            {
                vcOffset = GetVolumeControlOffset(modelCalculation.MemoryIndex);
            }

            var elements = modelElements.ToArray();

            //Call the model.
            m_engineeringModels.GetResultSet(ModelCalculationType.AcousticOutput
                , Hia.Adjustments.CommonAdjustmentFunctions.GetFirmwareMemory(modelCalculation.MemoryIndex), ref elements, vcOffset);

            // The elements come back in the same order as InputLevels, so the index walks them in
            // step.
            int index = 0;
            var resultDictionaryForCoupler = new Dictionary<int, CurveCalculation>();
            foreach (var inputLevel in modelCalculation.InputLevels)
            {
                var element = elements[index++];
                var modelResult = new Curve(element.Frequencies, element.Outputs);

                //Fine now have model output in dB peSPL.

                CurveCalculation calculation = resultDictionary[inputLevel];

                calculation.SetResult(new CurveCalculation(modelResult, "Output from Engineering", string.Empty));

                // The volume-control offset is taken off every level except loud. Loud is treated
                // as maximum output, so the volume-control setting is not applied to it.
                if (Corrections.DetermineInputLevel(inputLevel) != InputLevel.Loud)
                {
                    var curve = new Curve(modelResult.Keys);
                    curve.SetAllTo(vcOffset);
                    calculation.Subtract(new CurveCalculation(curve, "VC Offset", string.Empty));
                }

                // Apply the model output corrections
                CurveCalculation inputCalculation;

                ApplyModelCorrections(modelCalculation, metadata, inputLevel,
                    calculation, out inputCalculation);

                // The input side of each level is kept apart for the later limiting and gain
                // conversion.
                resultDictionaryForCoupler[inputLevel] = inputCalculation;
            }

            LimitByMaxOutputAndConvertToGain(modelCalculation, metadata, 
                resultDictionaryForCoupler, resultDictionary, xForm);
            return resultDictionary;
        }

        #endregion

        /// <summary>
        /// Helper method to get the volume control offset.
        /// </summary>
        /// <param name="memoryIndex">the memory index</param>
        /// <returns>the appropriate vc offset</returns>
        private double GetVolumeControlOffset(int memoryIndex)
        {
            double vcOffset = 0.0;
            // An out-of-range memory index gives an offset of 0.
            if (m_hiaInstrument.Memories.Count > memoryIndex)
            {
                // A physical volume control takes precedence when present. Otherwise the virtual
                // control of the memory is used.
                if (m_hiaInstrument.Adjustments["PhysicalVolumeControl"] == null)
                {
                    var currentVCSetting = m_hiaInstrument.Memories[memoryIndex].Adjustments["VirtualVolumeControl"].Value;

                    var vcMax =
                        m_hiaInstrument.Memories[memoryIndex].Adjustments["VirtualVolumeControl"].Taper.Last();

                    // The offset is the distance below the top of the taper. For example, a
                    // maximum of 10 with a setting of 4 gives 6, and a setting at the maximum
                    // gives 0.
                    vcOffset =  vcMax - currentVCSetting;
                }
                else
                {
                    var currentVCSetting =
                        m_hiaInstrument.Adjustments["PhysicalVolumeControl"].Value;

                    var vcMax =
                        m_hiaInstrument.Adjustments["PhysicalVolumeControl"].Taper.Last();

                    vcOffset = vcMax - currentVCSetting;
                }
            }

            return vcOffset;
        }

        /// <summary>
        /// Helper method to apply model corrections.
        /// </summary>
        /// <param name="inputLevel">the input level</param>
        /// <param name="outputCalculation">the calculation object that will hold the correction effects from a calculation</param>
        /// <param name="inputCalculation">the calculation object that will hold the differences between iSPLs from coupler PSPLs</param>
        private void ApplyModelCorrections(ModelCalculation modelCalculation, AudiologyMetadata metadata, int inputLevel,
            CurveCalculation outputCalculation, out CurveCalculation inputCalculation)
        {
            var xForm = new RoxoTransformations(m_hiaInstrument.Model.FrequencySetProvider);

            // Loud inputs are treated as a pure-tone maximum-output measurement, whatever the
            // stimulus.
            var isMaxOutput = Corrections.DetermineInputLevel(inputLevel) == InputLevel.Loud;
            var stimulusRequires_AC_HL = modelCalculation.InputStimulus;
            if (isMaxOutput)
            {
                stimulusRequires_AC_HL = InputStimulus.Sinusoid;
            }

            if (stimulusRequires_AC_HL == InputStimulus.Speech)
            {
                //From Firmware|Architecture|Theory of Operation|Tone Targeting|Convert From RETS to Coupler.docx
                //Calculation to convert speech from audiometric HL to coupler SPL
                //  * Subtract speech offsets to convert sHL to iSPL
                //  * Apply the body of CLA1 (FW excluded this in the DSP) to convert from iSPL to PeSPL
                // In the following, what is called as speech offsets is actually audiometric speech
                // equalization from AudioMetricToHearingLevel_EQ.csv,  Therefore there should be 
                // augmented channel speech offsets.

                var inputToDeviceInSpl = xForm.GetSpeechOffsetsForAugmentedChannels();
                // This restores the augmented-channel offsets that were subtracted from the model
                // input, and then takes off the speech offsets.
                outputCalculation.Add(new CurveCalculation(inputToDeviceInSpl, "Augmented channel speech offsets", string.Empty));

                var iToHl = xForm.GetSpeechOffsets();
                outputCalculation.Subtract(new CurveCalculation(iToHl, "Speech offsets", string.Empty));
            }

            var inputValues = new Curve(outputCalculation.GetResult().Keys);
            if (isMaxOutput)
            {
                // Maximum-output input is fixed at 90 dB, whatever the loud level was.
                inputValues.SetAllTo(90.0);
            }
            else
            {
                inputValues.SetAllTo(inputLevel);
            }
            inputCalculation = new CurveCalculation(inputValues, "Input Spectrum", string.Empty);

            if (stimulusRequires_AC_HL == InputStimulus.Speech)
            {
                var peSplToHL = xForm.GetSpeechOffsets();
                inputCalculation.Subtract(new CurveCalculation(peSplToHL, "Speech Offsets", string.Empty));
            }

            // A copy of the input curve is passed, so the direct-path maths cannot change
            // inputCalculation.
            ApplyModelOutputCorrections(metadata,
                    outputCalculation,
                    inputCalculation.GetResult().CloneCurve(),
                    isMaxOutput,
                    modelCalculation.Coupler,
                m_hiaInstrument.IsMemorySetToDirectional(modelCalculation.MemoryIndex));

            if (modelCalculation.Coupler == Coupler.REAR)
            {
                // For real ear, the REUG is added to the input side only after the output
                // corrections.
                var reug = xForm.CorrectAudilogyCurveUsingREUG(metadata);
                inputCalculation.Add(new CurveCalculation(reug, "REUG", string.Empty));
            }
        }

        /// <summary>
        /// Apply model output corrections like REUG, REOG and Model error correction
        /// which are common for both target calculation and gain calculation
        /// </summary>
        /// <param name="outputCalculation">output coupler pressure after model run</param>
        /// <param name="rawInput">input to the model</param>
        /// <param name="isMaxOutput">if all the calculation is for max output </param>
        /// <param name="coupler">Whether the calculation is for 2cc or Real ear</param>
        private void ApplyModelOutputCorrections(AudiologyMetadata metadata, CurveCalculation outputCalculation, Curve rawInput, bool isMaxOutput, Coupler coupler, bool isMemoryDirectional)
        {
            var xForm = new RoxoTransformations(m_hiaInstrument.Model.FrequencySetProvider);
            if (coupler == Coupler.REAR)
            {
                var recd = xForm.CorrectAudilogyCurveUsingRECD(metadata);
                outputCalculation.Add(new CurveCalculation(recd, "RECD", string.Empty));

                var mle = xForm.CorrectAudilogyCurveUsingMLE(metadata);
                outputCalculation.Add(new CurveCalculation(mle, "MLE", string.Empty));
            }

            // Fixed-directional open fits get the directional correction added in real ear.
            // Maximum output never gets it.
            if (coupler == Coupler.REAR && m_hiaInstrument.Model.OpenEar
                && m_hiaInstrument.IsFixedDirectional
                && !isMaxOutput)
            {
                //The directional correction is only needed for real ear.
                var colar = xForm.GetDirectionalCorrection(metadata);
                outputCalculation.Add(new CurveCalculation(colar, "Fixed Directional Real-Ear Correction", string.Empty));
            }

            // The non-short-circuit & has the same result here, since both sides are plain
            // booleans. For 2cc, the directional correction is subtracted only when the memory is
            // directional and the instrument is not fixed directional.
            if ((coupler == Coupler.TwoCC) 
                & isMemoryDirectional
                && !m_hiaInstrument.IsFixedDirectional
                && !isMaxOutput)
            {
                var colar = xForm.GetDirectionalCorrection(metadata);
                outputCalculation.Subtract(new CurveCalculation(colar, "Directional 2cc Correction", string.Empty));
            }

            if (coupler == Coupler.REAR && m_hiaInstrument.Model.OpenEar)
            {
                //From Firmware\Architecture\Theory of Operation\Tone Targeting\Convert From RETS to Coupler.docx
                //For open fits the system gain curve is summation of the 2cc gain & real ear unaided gain.
                //To get the curve into the MPO (or BTE) spce the direct path is then added back.
                var calculation = new CurveCalculation(rawInput, "Direct Path Input", string.Empty);
                calculation.Add(new CurveCalculation(Corrections.OpenEarRealEarUnaidedGainData.Value, "Open REUG", string.Empty));
                // The direct path (input plus open REUG) is added on a power basis, with a factor
                // of 20, and not as plain dB.
                outputCalculation.AddLinear(calculation, 20);
            }
        }

        public override double[] ApplyCorrectionsForRealTimeData(AudiologyMetadata metadata, int memoryIndex, double[] inputLevels, double[] outputLevels)
        {
            // The memory index is not used, and the directional flag passed on is always false.
            return ApplyCorrectionsForRealTimeData(metadata, inputLevels, outputLevels);
        }

        /// <summary>
        /// Applies the model corrections to data points from real time data.
        /// </summary>
        /// <param name="metadata">REM metadata</param>
        /// <param name="inputLevels">3rd octave na_ccin levels</param>
        /// <param name="outputLevels">3rd octave na_ccout levels</param>
        /// <returns></returns>
        public override double[] ApplyCorrectionsForRealTimeData(AudiologyMetadata metadata, double[] inputLevels, double[] outputLevels)
        {
            // This is fixed to 12 bands from 500 to 6000 Hz. Both input arrays need to match this
            // length.
            int[] frequencies = { 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000 };

            Curve input = new Curve(frequencies, inputLevels);

            CurveCalculation outputCalculation = new CurveCalculation(new Curve(frequencies, outputLevels), "RTD Output", string.Empty);

            // This uses the model's own coupler and is never treated as maximum output.
            ApplyModelOutputCorrections(metadata, outputCalculation, input, false, m_hiaInstrument.Model.Coupler, false);

            return outputCalculation.GetResult().Values.ToArray();
        }

        #region Acoustic Plumbing Listings

        /// <summary>
        /// <para>Gets a collection that contains a AcousticOptionCategoryItem of IAcousticOption
        /// objects.  This holds the universe of acoustic options (moulds, tubings and cells) available.
        /// An instrument can retrieve all the acoustic options stored with the HIAModelAdapter using
        /// this call.  Probably not a good idea to retrieve this data each time you call this method
        /// if the data never changes.  HIAModelAdapter will keep a copy of the data if needed.</para>
        /// <param name="refresh">
        /// A value indicating whether the object model needs to be rebuilt.  The model is built for the first time the first time this value is retrieved, set to false for subsequent calls.
        /// </param>
        /// <returns>containing the AcousticPlumbingItems in this instrument models current universe.</returns>
        /// </summary>
        public override AcousticPlumbingItems GetAvailableAcousticPlumbingItems(bool refresh = false)
        {
            var items = base.GetAvailableAcousticPlumbingItems(refresh);
            // For these regional variants, every default flag is cleared and only the unfiltered
            // adult item is marked as the default. If that id is missing or duplicated, no item is
            // left as the default.
            if (((Roxo1Instrument)m_hiaInstrument).IsChinaK13)
            {
                foreach (var item in items.Where(i => i.IsFittingDefault))
                {
                    item.IsFittingDefault = false;
                }

                var unfilteredKnowles = items.Where(i => i.Id == K13_ADULT_UNFILTERED_PLUMBINGID).ToArray();
                if (unfilteredKnowles.Length == 1)
                {
                    unfilteredKnowles[0].IsFittingDefault = true;
                }
            }

            if (((Roxo1Instrument)m_hiaInstrument).IsChinaJ675)
            {
                foreach (var item in items.Where(i => i.IsFittingDefault))
                {
                    item.IsFittingDefault = false;
                }

                var unfilteredKnowles = items.Where(i => i.Id == J675_ADULT_UNFILTERED_PLUMBINGID).ToArray();
                if (unfilteredKnowles.Length == 1)
                {
                    unfilteredKnowles[0].IsFittingDefault = true;
                }
            }

            return items;
        }

        public override IList<IAcousticOption> GetAvailableAcousticOptions() => null;

        #endregion

        public override List<ModelingVent> GetAvailableVentsForARelatedInstrument(int iEngineegingInstrumentId) => null;

        public override IList<IAcousticOption> GetAvailableAcousticOptionsForEngineeringInstrumentIDWithReceiver(int engineeringInstrumentID, RICReceiverTypeEnum receiver) => null;

        public override void AddReugForRealEarView(CurveCalculation result, Curve reug, TransformationBase transformationBase) => result.Add(new CurveCalculation(reug, "REUG", string.Empty));
    }
}
