/*
 * Adapts the Tatra model calculations to Tesla instruments. MSG display frequencies come from a
 * fixed table of 24 center frequencies, real-time data frequencies come from the model's band
 * list, and response smoothing is left out. The max output curve is calculated on table
 * frequencies up to the product bandwidth, corrected to the eardrum when the coupler is RECD, and
 * trimmed of its end points. Noise generator and self-diagnostic levels are read and written as
 * channel 0 parameters of the SystemTest memory. Digital gain is computed for memories A to D from
 * the shared system attenuation and each memory's user and static gains, then serialized to XML.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using FWE.FbciMath;
using FWE.FbciMath.FbciVersion2;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.ModelCalculations;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    public class TeslaModelAdaptor : Tatra100.TatraModelAdaptor
    {
        /// <summary>
        /// Twenty-four ascending frequencies in Hz; they set the MSG channel count used for digital
        /// gain and are the candidate frequencies for max output.
        /// </summary>
        private readonly int[] _channelCenterFrequencies = {200, 500, 800, 1100, 1400, 1700, 2000, 2300, 2700,
            3000, 3300, 3600, 3900, 4200, 4500, 4800, 5200, 5600, 6300, 6900, 7500, 8100, 8800, 9400};
        public TeslaModelAdaptor(HIAInstrument ai) : base(ai) { }

        /// <summary>
        /// Uses m_msgFrequencies when it is already set; otherwise it stores the table array
        /// itself, not a copy, so later changes to either show in both.
        /// </summary>
        public override int[] MSGFrequencies => m_msgFrequencies ?? (m_msgFrequencies = _channelCenterFrequencies);

        /// <summary>
        /// Rebuilt on every read; the int cast truncates each center frequency, e.g. 1587.4 becomes
        /// 1587.
        /// </summary>
        protected override int[] RTDFrequencies =>
            (from band in m_hiaInstrument.Model.FrequencySetProvider.RealTimeDataBands
             select (int)band.CenterFrequency).ToArray();

        /// <summary>
        /// Left empty, so Tesla curves skip the base smoothing step.
        /// </summary>
        protected override void ApplyResponseSmoothing(ITatraModelCalculation tatraModelCalculation, 
            CurveCalculation outputCalculation, ModelCalculation modelCalculation,
            AudiologyMetadata metadata) { }
        
        public override Curve GetMaxOutputOCLDisplayCurve(int currentMemoryIndex)
        {
            MaxOutputTatraModelCalculation maxOutputCalculation = GetMaxOutputTatraModelCalculation();
            CurveCalculation rawMaxOutputCurveCalc = maxOutputCalculation.GetPointsForMaxOutputCurveSmoothing(currentMemoryIndex);
            //convert raw calculation to a fixed frequency set curve, create a fixed frequency set calculation and apply the output corrections
            int[] currentCalculationFrequencies = rawMaxOutputCurveCalc.GetResult().ValidDataPointCurve().Keys.ToArray();
            FixedFrequencySetCurveCalculation recdCurveCalc = new FixedFrequencySetCurveCalculation(
                new FixedFrequencySetCurve(GetRECDCurve(m_hiaInstrument.Model.GetAudiologyMetadata()), currentCalculationFrequencies), "RECD", string.Empty);

            // For any other coupler, no real-ear correction is applied before trimming.
            if (m_hiaInstrument.Model.Coupler == Coupler.RECD)
            {
                // Max output calculation is in terms of RECD (i.e. max at eardrum relative to 60 dB HL input)
                TatraModelAdaptor.ApplyRealEarOutputCorrections(rawMaxOutputCurveCalc, recdCurveCalc, 
                    maxOutputCalculation.GetInputForDirectPath(currentCalculationFrequencies), 
                    new FixedFrequencySetCurve(m_hiaInstrument.Model.GetCurrentlyUsedReugCurve, currentCalculationFrequencies), 
                    new FixedFrequencySetCurve(m_hiaInstrument.Model.GetCurrentlyUsedVentInCurve, currentCalculationFrequencies), false);
            }

            Curve maxOutputCurve = rawMaxOutputCurveCalc.GetResult().CloneCurve();
            // The first and last points are dropped, e.g. a 10-point result comes back with 8
            // points.
            maxOutputCurve.RemoveAt(0);
            maxOutputCurve.RemoveAt(maxOutputCurve.Count - 1);

            return maxOutputCurve;
        }

        /// <summary>
        /// Gets the TatraModelCalculation that will be used to determine hearing aid Max Output
        /// </summary>
        /// <returns>The tatra model calculation that should be used to perform the Max Output calculation</returns>
        protected override MaxOutputTatraModelCalculation GetMaxOutputTatraModelCalculation()
        {
            // The comparison is inclusive; with a ProductBandwidth of 8000 the list stops at 7500,
            // giving 21 frequencies.
            int[] tahoeMaxOutputFrequencies = _channelCenterFrequencies
                .Where(f => f <= m_hiaInstrument.Model.FrequencySetProvider.ProductBandwidth)
                .ToArray();

            // Frequencies are limited by ProductBandwidth above, while FirmwareBandwidth is passed
            // to the calculation separately.
            var maxOutputTatraModelCalculation = new MaxOutputTatraModelCalculation(
                m_hiaInstrument, tahoeMaxOutputFrequencies, 100,
                m_hiaInstrument.Model.FrequencySetProvider.FirmwareBandwidth);

            return maxOutputTatraModelCalculation;
        }

        /// <summary>
        /// Calculates the maximum acoustic gain for the given memory
        /// </summary>
        /// <param name="memoryIndex">Memory index of current instrument (or 0 for desired instrument)</param>
        /// <param name="curve">Curve to pull display frequencies from and to assign from/to gain to</param>
        public override void GetMaxAcousticGain(int memoryIndex, Curve curve)
        {
            // Although named as levels, these values serve as the calculation's Frequencies, while
            // the results are produced at the keys already in curve.
            int[] fittingFormulaStimulusLevels = m_hiaInstrument.Model.FrequencySetProvider.ModeledResponseFrequencies;
            // A single input level means CalculateSingleResult returns the one curve for 2cc gain.
            int[] inputStimuli = { 0 };

            ModelCalculation maxGainMCalcCurve = new ModelCalculation(m_hiaInstrument.Model,
                AudiologyModelCalculationType.AcousticOutput, ModelConsumerType.Display, memoryIndex, inputStimuli)
            {
                Frequencies = fittingFormulaStimulusLevels,
                OutputFrequencies = curve.Keys.ToArray(),
                InputStimulus = InputStimulus.Undefined,
                Coupler = Coupler.TwoCC,
                ViewMode = ViewMode.Gain
            };
            CurveCalculation gMaxCurveCalculation = maxGainMCalcCurve.CalculateSingleResult();
            // The result is copied into the caller's curve; that is how this method returns its
            // value.
            curve.Copy(gMaxCurveCalculation.GetResult(), InterpolationType.CompleteHearingLoss);
        }

        public override string GetSerializedDigitalGain()
        {
            EngineeringInstrument engInst = m_hiaInstrument.EngineeringInstrument;
            return GetSerializedDigitalGainPerMemory(engInst);
        }

        // ManualHCFA functions
        public override double GetAcousticNoiseGeneratorLevel()
        {
            return m_hiaInstrument.GetParamValue(MemoryTypeID.SystemTest,
                ParamIdentifierAcoustic.SELFDIAG_SIGNAL_GAIN, 0);
        }

        public override void AdjustNoiseGeneratorLevelForOpenEar(double acousticStartingLevel, double adjustment)
        {
            // The written level is absolute, e.g. a starting level of 70 with an adjustment of -5
            // writes 65.
            double acousticReferenceLevel = acousticStartingLevel + adjustment;
            m_hiaInstrument.SetParamValue(MemoryTypeID.SystemTest,
                ParamIdentifierAcoustic.SELFDIAG_SIGNAL_GAIN, 0, acousticReferenceLevel, true);
        }

        public override double GetAcousticSelfDiagStimuliLevel()
        {
            // Returns 0 when neither self-diag feature is present and also when the read throws,
            // so a caller cannot tell a missing level from a real 0.
            if (!m_hiaInstrument.HasAny(AudiologyFeature.ALT_SERIAL_SELF_DIAG, AudiologyFeature.MPOWER_SELF_DIAG))
            {
                return 0;
            }
            try
            {
                return m_hiaInstrument.GetParamValue(MemoryTypeID.SystemTest,
                    ParamIdentifierAcoustic.SELFDIAG_LEVEL, 0);
            }
            catch
            {
                return 0;
            }
        }

        public override void SetAcousticSelfDiagStimuliLevel(double acousticLevelToSet)
        {
            try
            {
                // Any exception from the write is swallowed, so the caller gets no sign that the
                // write failed.
                m_hiaInstrument.SetParamValue(MemoryTypeID.SystemTest,
                    ParamIdentifierAcoustic.SELFDIAG_LEVEL, 0, acousticLevelToSet, true);
            }
            catch
            {
                // ignored
            }
        }

        private string GetSerializedDigitalGainPerMemory(EngineeringInstrument engInst)
        {
            StringBuilder sb = new StringBuilder();
            // The writer is disposed before sb is read, so the complete XML text is returned.
            using (var sw = new StringWriter(sb, CultureInfo.InvariantCulture))
            {
                // The output is one XML array of arrays, with one inner array per memory in the
                // order MemA to MemD.
                var serializer = new XmlSerializer(typeof(double[][]));
                serializer.Serialize(sw, CalculateDigitalGainPerMemory(engInst));
            }
            return sb.ToString();
        }

        protected override double[][] CalculateDigitalGainPerMemory(EngineeringInstrument engInst)
        {
            // The channel count follows MSGFrequencies, which is 24 unless m_msgFrequencies was
            // set to another array first.
            int nChannels = MSGFrequencies.Length;
            // The attenuation is read once from SystemTest and shared by all four memories, with
            // values ordered by channel number.
            var attnDBContinuous = (DoubleVector)GetMultiChannelParameterValue(engInst, 
                MemoryTypeID.SystemTest, ParamIdentifier.GAIN_HFA_ATTEN_CONTINUOUS);
            // Brought to nChannels entries so its length matches the per-memory vectors.
            Fbci.AdjustChannelLength(nChannels, ref attnDBContinuous);

            MemoryTypeID[] memoryTypeIDs = new[] { MemoryTypeID.MemA, MemoryTypeID.MemB, MemoryTypeID.MemC, MemoryTypeID.MemD };
            var listGainDigital = new System.Collections.Generic.List<double[]>();

            foreach (MemoryTypeID memID in memoryTypeIDs)
            {
                // USER_GAIN is read from channel 0 and truncated to an int before use.
                int userGain = (int)ParameterWrapper.Create(engInst.FirmwareData.ParameterValues, memID, ParamIdentifier.USER_GAIN, 0).Value;
                var tensPlusStatic = (DoubleVector)GetMultiChannelParameterValue(engInst, memID, ParamIdentifier.GAIN_TENPLUS_STATIC);
                // Resizing keeps the static gain vector at nChannels even when a memory defines a
                // different number of channel parameters.
                tensPlusStatic.Resize(nChannels);
                tensPlusStatic.Resize(nChannels);
                // A new vector of nChannels entries is passed as the second digital input.
                var digitalInput2 = new DoubleVector(nChannels);

                // Only gainDigital is kept from each memory's calculation.
                Fbci.CalculateDigitalGain(userGain, tensPlusStatic, digitalInput2, attnDBContinuous, out var gainDigital, out var limiterLevel);
                listGainDigital.Add(gainDigital);
            }

            return listGainDigital.ToArray();
        }

        private static double[] GetMultiChannelParameterValue(EngineeringInstrument engInst, 
            MemoryTypeID memoryTypeId, ParamIdentifier paramId)
        {
            // Collects one value for each definition of paramId in that memory, sorted by channel,
            // so definitions on channels 2, 0 and 1 come back in the order 0, 1, 2. A parameter
            // with no definitions yields an empty array.
            return (from param in engInst.FirmwareData
                        .GetParameterCollection(memoryTypeId)
                        .ParameterDefinitionList
                    where param.ParameterIdentifier == paramId
                    orderby param.Channel
                    select engInst.GetParamValue(memoryTypeId, paramId, (int)param.Channel)).ToArray();
        }
    }
}
