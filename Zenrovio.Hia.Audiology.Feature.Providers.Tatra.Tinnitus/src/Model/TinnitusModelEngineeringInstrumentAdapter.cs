/*
 * Links a TatraInstrument to a TinnitusModel. It builds the model from the instrument's model-data
 * value sets, reads tinnitus gain and the custom masking and detection parameters from firmware as
 * digital values, and turns them into acoustic levels in 2cc dB SPL through the model. When the
 * instrument's coupler is Coupler.None, levels are moved to the ear by adding a RECD curve when
 * read and subtracting it when written. Every custom minimum detection and masking level is read
 * from and written to EEPROM_Memory5, whatever memory the stimulus comes from. Coupler and
 * vent-item changes, and plumbing-offset updates, are passed on to listeners through
 * ModelChangedEvent.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Model
{
    public class TinnitusModelEngineeringInstrumentAdapter
    {
        #region Constants

        /// <summary>
        /// Written by the SetDefault methods; HasTinnitusWizardBeenRun treats a stored 0 as "not
        /// measured".
        /// </summary>
        private const int DefaultValueForCustomTinnitusData = 0;

        #endregion

        #region Fields

        private readonly IFrequencySetProvider _frequencySetProvider;

        /// <summary>
        /// Replaced wholesale by InitializeModel, so anything held in the old model, such as
        /// plumbing offsets, does not carry over.
        /// </summary>
        private TinnitusModel _tinnitusModel;

        /// <summary>
        /// The same object as Instrument, cast to EngineeringInstrument; it gives access to
        /// firmware parameters and model data.
        /// </summary>
        private EngineeringInstrument _ei;

        #endregion

        #region Constructors

        public TinnitusModelEngineeringInstrumentAdapter(TatraInstrument instrument, IFrequencySetProvider frequencySetProvider)
        {
            Instrument = instrument;
            _frequencySetProvider = frequencySetProvider;
            // Must run before UpdateAcousticPlumbingItemOffsets below, which uses both _ei and
            // _tinnitusModel.
            InitializeModel();

            instrument.Model.AcousticOptionWithVentItemChanged += Model_AcousticOptionWithVentItemChanged;
            // Called once here so the starting model already holds the current plumbing item
            // offsets rather than the zeros the model starts with.
            UpdateAcousticPlumbingItemOffsets();

            instrument.Model.CouplerChanged += Model_CouplerChanged;
        }

        #endregion

        #region Methods

        private void InitializeModel()
        {
            // The cast throws if the TatraInstrument is not an EngineeringInstrument.
            _ei = (EngineeringInstrument) Instrument;
            ITinnitusModelInputData tinnitusModelInputData = GetTinnitusModelInputData(_ei);
            _tinnitusModel = CreateTinnitusModel(tinnitusModelInputData, _frequencySetProvider);
        }

        protected virtual ITinnitusModelInputData GetTinnitusModelInputData(EngineeringInstrument ei)
        {
            // The targets are passed on as they are; the 1 V values are cast element by element to
            // double, which throws if any element is not a boxed double.
            var customTargetsVsFrequency = ei.Model.ModelData.GetValueSet(ModelDataComponent.NOISE_WIZARD_TARGET).Values.ToArray();
            var oneVAtAsNoiseInputAsDouble = ei.Model.ModelData.GetValueSet(ModelDataComponent.ONE_VOLT_AT_D).Values.Cast<double>().ToArray();
            return new TatraTinnitusModelInputData(customTargetsVsFrequency, oneVAtAsNoiseInputAsDouble);
        }

        protected virtual TinnitusModel CreateTinnitusModel(ITinnitusModelInputData tinnitusModelData, IFrequencySetProvider frequencySetProvider)
        {
            return new TinnitusModel(tinnitusModelData, frequencySetProvider);
        }

        public void UpdateAcousticPlumbingItemOffsets()
        {
            // With no plumbing item, the model keeps whatever offsets it already has, and no event
            // is raised.
            if (Instrument.Model.AcousticPlumbingItem != null)
            {
                // Grab acoustic plumbing item offsets from model data.
                var acousticPlumbingItemOffsetsDbReTypical = _ei.Model.ModelData.GetValueSet(ModelDataComponent.AcousticPlumbingItem).Values.Cast<double>().ToArray();

                // Set device-specific responses in the TinnitusModel
                _tinnitusModel.SetAcousticPlumbingItemOffsets(acousticPlumbingItemOffsetsDbReTypical);

                // Raised only after the model is updated, so listeners that re-read levels see the
                // new offsets.
                OnModelChangedEvent();
            }
        }

        private void Model_CouplerChanged(object sender, EventArgs e)
        {
            OnModelChangedEvent();
        }

        private void Model_AcousticOptionWithVentItemChanged(object sender, EventArgs e)
        {
            OnModelChangedEvent();
        }

        private void OnModelChangedEvent()
        {
            if (ModelChangedEvent != null)
            {
                // A plain null check before invoking; listeners added or removed on another thread
                // in between are not guarded against.
                ModelChangedEvent(this, new EventArgs());
            }
        }

        public event EventHandler ModelChangedEvent;


        #endregion

        #region IAudiologyModelTinnitusProvider Members

        /// <summary>
        /// Private, so outside code can reach the instrument only through this adapter's methods.
        /// </summary>
        private TatraInstrument Instrument { get; set; }
        public CurveCalculation GetStimulusResponse(int memoryIndex)
        {
            
            // Memory names are 1-based: memoryIndex 0 maps to EEPROM_Memory1, and Enum.Parse
            // throws if no such member exists.
            var memory = string.Format(CultureInfo.InvariantCulture, "EEPROM_Memory{0}", memoryIndex + 1);
            var memoryType = (MemoryTypeID) Enum.Parse(typeof(MemoryTypeID), memory);

            var memoryInstance = Instrument.GetMemory(memoryIndex);
            // Only adjustments named "TinnitusBand…" are used, and each is cast to
            // HIATinnitusBandAdjustment. The query is deferred and runs when ToArray is called
            // below.
            var stimulusLevelDigitals = memoryInstance.Adjustments
              .Values.Where(tinnitusBandAdjustment => tinnitusBandAdjustment.Name.StartsWith("TinnitusBand"))
              .Select(tinnitusBandAdjustment => _ei.GetParamValue(memoryType, ParamIdentifier.TINNITUS_GAIN, ((HIATinnitusBandAdjustment) tinnitusBandAdjustment)
                            .Band.BandIndex));

            // GetAcousticNoiseSpectrum uses each value's position in this array as the band index,
            // so the adjustments must come out in band-index order for the right offsets to apply.
            var acousticValues = _tinnitusModel.GetAcousticNoiseSpectrum(stimulusLevelDigitals.ToArray());

            // The frequency keys are built from the same filter as the values and are paired with
            // them by position.
            var stimulusCurveCalc = new FixedFrequencySetCurveCalculation(
                new Curve(
                    memoryInstance.Adjustments.Values.Where(
                            tinnitusBandAdjustment => tinnitusBandAdjustment.Name.StartsWith("TinnitusBand"))
                        .Select(
                            tinnitusBandAdjustment => ((HIATinnitusBandAdjustment) tinnitusBandAdjustment).Band.DisplayFrequency)
                        .ToArray(), 
                    acousticValues), "Tinnitus Response", "");

            if (Instrument.Model.Coupler == Coupler.None)
            {
                // Adds the RECD curve as a further component of the calculation, so GetResult
                // yields ear-level values instead of 2cc.
                ApplyRealEarCorrection(stimulusCurveCalc);
            }

            return stimulusCurveCalc;
        }

        public SortedList<int, double> GetStimulusLevels(int memoryIndex)
        {
            // The result already includes the RECD correction when the coupler is Coupler.None.
            var stimulusCurve = GetStimulusResponse(memoryIndex).GetResult();
            return stimulusCurve;
        }

        public double GetOverallNoiseLevel(int memoryIndex)
        {
            var stimulusCurve = GetStimulusResponse(memoryIndex).GetResult();
            // Values come sorted by frequency, so element 0 is the lowest band, which the model
            // lowers by 10·log10(2) ≈ 3.01 dB before the power sum. Two bands at 60 dB: 56.99 and
            // 60 dB give pressures of about 708 and 1000, whose root-sum-square of about 1225
            // returns to about 61.76 dB.
            return _tinnitusModel.GetOverallNoiseLevel(stimulusCurve.Values.ToArray());
        }

        public double GetActualStimulusLevel(int memoryIndex, IBand band, Curve recdCurve = null)
        {
            double stimulusLevel = GetActualStimulusLevelAs2cc(memoryIndex, band);
            if (Instrument.Model.Coupler == Coupler.None)
            {
                stimulusLevel = ApplyRealEarCorrection(stimulusLevel, band, recdCurve);
            }
            return stimulusLevel;
        }

        public double GetActualStimulusLevelFromAdjustment(int memoryIndex, IBand band, double adjustmentDigitalValue, Curve recdCurve = null)
        {
            // The given digital value is translated instead of one read from firmware, which
            // allows a level to be shown for an adjustment before it is written.
            double stimulusLevel = _tinnitusModel.DigitalToAcousticTranslation(adjustmentDigitalValue, band.BandIndex);
                

            if (Instrument.Model.Coupler == Coupler.None)
            {
                stimulusLevel = ApplyRealEarCorrection(stimulusLevel, band, recdCurve);
            }
            return stimulusLevel;
        }

        public double GetStimulusLevelAsDigitalValue(int memoryIndex, IBand band)
        {
            var memoryType = CommonAdjustmentFunctions.GetFirmwareMemoryAsEEPROM(memoryIndex);
            // Raw firmware value with no acoustic translation; compare
            // GetActualStimulusLevelAs2cc.
            return _ei.GetParamValue(memoryType, ParamIdentifier.TINNITUS_GAIN, band.BandIndex);
        }

        public double GetActualStimulusLevelAs2cc(int memoryIndex, IBand band)
        {
            var memory = string.Format(CultureInfo.InvariantCulture, "EEPROM_Memory{0}", memoryIndex + 1);
            var memoryType = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), memory);
            var digitalValue = _ei.GetParamValue(memoryType, ParamIdentifier.TINNITUS_GAIN, band.BandIndex);
            // Digital value plus the band's within-band average response plus its calibration
            // offset.
            double acousticLevelAs2cc = _tinnitusModel.DigitalToAcousticTranslation(digitalValue, band.BandIndex);
            return acousticLevelAs2cc;
        }

        private double ApplyRealEarCorrection(double stimulusLevel, IBand band, Curve recdCurve = null)
        {
            //Used in case memory coupler has been changed to something other than Coupler.None (in this case the recd curve will be NULL)
            recdCurve = recdCurve ?? Instrument.Model.GetCurrentlyUsedRecdCurve;
            if (!recdCurve.ContainsKey(band.DisplayFrequency))
            {
                // The placeholder is added to the incoming curve object, and SpectralConvert is
                // left to fill in a value at this frequency.
                recdCurve.Add(band.DisplayFrequency, -32767);//-32767 means interpolate
                recdCurve = Curve.SpectralConvert(recdCurve);
            }
            // The indexer throws if the band's frequency is still missing after conversion.
            stimulusLevel += recdCurve[band.DisplayFrequency];
            return stimulusLevel;
        }

        private double RemoveRealEarCorrection(double stimulusLevel, IBand band, Curve recdCurve = null)
        {
            //Used in case memory coupler has been changed to something other than Coupler.None (in this case the recd curve will be NULL)
            recdCurve = recdCurve ?? Instrument.Model.GetCurrentlyUsedRecdCurve;
            if (!recdCurve.ContainsKey(band.DisplayFrequency))
            {
                recdCurve.Add(band.DisplayFrequency, -32767);//-32767 means interpolate
                recdCurve = Curve.SpectralConvert(recdCurve);
            }
            // Exact inverse of ApplyRealEarCorrection for the same curve, turning an ear-level
            // value back into 2cc.
            stimulusLevel -= recdCurve[band.DisplayFrequency];
            return stimulusLevel;
        }

        private void ApplyRealEarCorrection(FixedFrequencySetCurveCalculation stimulusCurveCalc)
        {
            //Used in case memory coupler has been changed to something other than Coupler.None (in this case the recd curve will be NULL)
            AudiologyMetadata metadata = Instrument.Model.GetAudiologyMetadata();
            Curve stimulusCurve = stimulusCurveCalc.GetResult();
            var tatraTransformations = new TatraTransformations(_frequencySetProvider);
            //Overriding cache by passing in a Dummy cache implementation - since the tinnitus adapter is reentrant due to it using the setters on Instrument.Model
            FixedFrequencySetCurveCalculation recdCurveRelativeToCoupler = tatraTransformations.GetRECD_HA_CurveCalculation(metadata, new DummyCorrectionCache(), false, stimulusCurve.Keys.ToArray());
            stimulusCurveCalc.Add(recdCurveRelativeToCoupler);
        }

        #endregion

        public double AcousticToDigitalTranslation(double acousticValue, int bandIndex)
        {
            // Subtracts the same within-band average and calibration offset that
            // DigitalToAcousticTranslation adds, so the round trip returns the input.
            return _tinnitusModel.AcousticToDigitalTranslation(acousticValue, bandIndex);
        }

        public double DigitalToAcousticTranslation(double digitalValue, int bandIndex)
        {
            return _tinnitusModel.DigitalToAcousticTranslation(digitalValue, bandIndex);
        }

        public void UpdateModelForMatrixChange()
        {
            // The new model starts with zero plumbing offsets until
            // UpdateAcousticPlumbingItemOffsets runs again.
            InitializeModel();
        }

        public IEnumerable<double> GetMinimumDetectionLevels(IEnumerable<IBand> tinnitusBands, bool force2cc = false)
        {
            return GetTinnitusCustomData(tinnitusBands, ParamIdentifier.TINNITUS_CUSTOM_MDL, force2cc);
        }

        public void SetMinimumDetectionLevel(int bandIndex, double acousticLevelAs2cc)
        {
            // The input must already be 2cc; no RECD correction is removed here, unlike
            // SetActualMinimumDetectionLevel.
            double digitalValue = AcousticToDigitalTranslation(acousticLevelAs2cc, bandIndex);
            _ei.SetParamValue(MemoryTypeID.EEPROM_Memory5, ParamIdentifier.TINNITUS_CUSTOM_MDL, bandIndex, digitalValue);
        }

        public void SetDefaultMinimumDetectionLevel(int bandIndex)
        {
            _ei.SetParamValue(MemoryTypeID.EEPROM_Memory5, ParamIdentifier.TINNITUS_CUSTOM_MDL, bandIndex, DefaultValueForCustomTinnitusData);
        }

        public IEnumerable<double> GetMinimumMaskingLevels(IEnumerable<IBand> tinnitusBands, bool force2cc= false)
        {
            return GetTinnitusCustomData(tinnitusBands, ParamIdentifier.TINNITUS_CUSTOM_MML, force2cc);
        }

        private IEnumerable<double> GetTinnitusCustomData(IEnumerable<IBand> tinnitusBands, ParamIdentifier paramIdentifier, bool force2cc = false)
        {
            Curve recdCurve = null;
            // force2cc skips the RECD correction even when the coupler is Coupler.None.
            bool isCouplerNone = !force2cc && Instrument.Model.Coupler == Coupler.None;

            if (isCouplerNone)
            {
                // Fetched once and shared by all bands, but only when enumeration starts, since
                // this is an iterator.
                recdCurve = Instrument.Model.GetCurrentlyUsedRecdCurve;
            }
            foreach (var band in tinnitusBands)
            {
                // Always EEPROM_Memory5, whatever memory the stimulus comes from.
                var digitalValue = _ei.GetParamValue(MemoryTypeID.EEPROM_Memory5, paramIdentifier, band.BandIndex);
                var curveValue = _tinnitusModel.DigitalToAcousticTranslation(digitalValue, band.BandIndex);

                if (isCouplerNone)
                {
                    curveValue = ApplyRealEarCorrection(curveValue, band, recdCurve);
                }
                yield return curveValue;
            }
        }

        public void SetMinimumMaskingLevel(int bandIndex, double acousticLevelAs2cc)
        {
            double digitalValue = AcousticToDigitalTranslation(acousticLevelAs2cc, bandIndex);
            _ei.SetParamValue(MemoryTypeID.EEPROM_Memory5, ParamIdentifier.TINNITUS_CUSTOM_MML, bandIndex, digitalValue);
        }

        public void SetDefaultMinimumMaskingLevel(int bandIndex)
        {
            _ei.SetParamValue(MemoryTypeID.EEPROM_Memory5, ParamIdentifier.TINNITUS_CUSTOM_MML, bandIndex, DefaultValueForCustomTinnitusData);
        }

        public void SetActualMinimumMaskingLevel(IBand band, double acousticLevel)
        {
            SetActualCustomTinnitusMeasurement(band, acousticLevel, ParamIdentifier.TINNITUS_CUSTOM_MML);
        }

        public void SetActualMinimumDetectionLevel(IBand band, double acousticLevel)
        {
            SetActualCustomTinnitusMeasurement(band, acousticLevel, ParamIdentifier.TINNITUS_CUSTOM_MDL);
        }

        private void SetActualCustomTinnitusMeasurement(IBand band, double acousticLevel, ParamIdentifier paramId)
        {
            Curve recdCurve = null;
            bool isCouplerNone = Instrument.Model.Coupler == Coupler.None;

            if (isCouplerNone)
            {
                recdCurve = Instrument.Model.GetCurrentlyUsedRecdCurve;
            }
            // When the coupler is Coupler.None the caller's level counts as ear-level, so the RECD
            // is taken off before translating to the 2cc-based digital value.
            if (isCouplerNone)
            {
                acousticLevel = RemoveRealEarCorrection(acousticLevel, band, recdCurve);
            }
            var bandIndex = band.BandIndex;
            var digitalValue = AcousticToDigitalTranslation(acousticLevel, bandIndex);
            _ei.SetParamValue(MemoryTypeID.EEPROM_Memory5, paramId, bandIndex, digitalValue);
        }

        public bool HasTinnitusWizardBeenRun(IEnumerable<int> bandIndexes)
        {
            // The band indexes are enumerated twice, once per parameter.
            bool minimumDetectionLevelSet = false;
            foreach (int bandIndex in bandIndexes)
            {
                if (_ei.GetParamValue(MemoryTypeID.EEPROM_Memory5, ParamIdentifier.TINNITUS_CUSTOM_MDL, bandIndex) != 0)
                {
                    minimumDetectionLevelSet = true;
                    break;
                }
            }

            bool minimumMaskingLevelSet = false;
            foreach (int bandIndex in bandIndexes)
            {
                if (_ei.GetParamValue(MemoryTypeID.EEPROM_Memory5, ParamIdentifier.TINNITUS_CUSTOM_MML, bandIndex) != 0)
                {
                    minimumMaskingLevelSet = true;
                    break;
                }
            }

            // True only when at least one band has a nonzero detection level and at least one band
            // has a nonzero masking level; an empty band list gives false.
            return minimumDetectionLevelSet && minimumMaskingLevelSet;
        }

        public IEnumerable<bool> GetCouldNotTestMaskingLevelPerBand(IEnumerable<int> bandIndexes)
        {
            foreach (int bandIndex in bandIndexes)
            {
                var maskingLevel = _ei.GetParamValue(MemoryTypeID.EEPROM_Memory5, ParamIdentifier.TINNITUS_CUSTOM_MML, bandIndex);
                var def = _ei.FirmwareData.GetParamDefinition(MemoryTypeID.EEPROM_Memory5, ParamIdentifier.TINNITUS_CUSTOM_MML, bandIndex);
                // The parameter's minimum value serves as the "could not test" marker written by
                // SetCouldNotTestMaskingLevel.
                var couldNotTest = maskingLevel == def.MinValue;
                yield return couldNotTest;
            }
        }

        public void SetCouldNotTestMaskingLevel(int bandIndex)
        {
            var def = _ei.FirmwareData.GetParamDefinition(MemoryTypeID.EEPROM_Memory5, ParamIdentifier.TINNITUS_CUSTOM_MML, bandIndex);
            _ei.SetParamValue(MemoryTypeID.EEPROM_Memory5, ParamIdentifier.TINNITUS_CUSTOM_MML, bandIndex, def.MinValue);
        }

        #region DummyCorrectionCache Class
        /// <summary>
        /// Stores nothing: every request invokes the supplied factory and wraps the new curve.
        /// </summary>
        private class DummyCorrectionCache : ICorrectionCache
        {
            public FixedFrequencySetCurve GetAndCacheCorrectionCurve(string correctionName, Func<Curve> getCurveIfNotAlreadyCached)
            {
                return new FixedFrequencySetCurve(getCurveIfNotAlreadyCached.Invoke());
            }
        }
        #endregion
    }
}
