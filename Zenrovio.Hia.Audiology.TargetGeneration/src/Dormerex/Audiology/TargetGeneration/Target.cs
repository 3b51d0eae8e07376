/*
 * Holds the inputs for a hearing-aid fitting prescription, runs the selected fitting rule over
 * them, and exposes the resulting soft, average, loud and maximum target curves along with DSL v5
 * threshold and UCL curves. Most properties write straight into one shared TargetInputs object,
 * and many setters call Refresh when RefreshTargetOnInputChange is true. Refresh does nothing
 * until FittingRule has been set to a real formula. After that it picks the target type from Mode
 * and Coupler, lets the fitting rule fill TargetData, and turns the result into display curves
 * through a generator chosen from the product family's firmware and the formula. Changing
 * ProductFamily or FittingRule rebuilds that generator, and override curves take precedence over
 * calculated ones until they are cleared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using DSLIOWrapper;
using Zenrovio.Hia.Audiology.Definition;
using static System.FormattableString;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// Facade over one fitting calculation. Callers set inputs, choose a FittingRule, and read back
    /// target and threshold curves; the same instance keeps its inputs, the chosen rule and the
    /// last results between calls.
    /// </summary>
    public class Target
    {
        #region fields

        /// <summary>
        /// Creates FittingRule instances on demand when FittingRule is set, and lists the formulas
        /// available through FittngRuleList.
        /// </summary>
        private FittingRuleFactory m_ruleFactory;

        /// <summary>
        /// Stays null until FittingRule is set to a formula other than Undefined. Refresh returns
        /// early while it is null, and the MLE/REUG/RECD and MaxTargetCurve getters return null.
        /// </summary>
        private FittingRule m_currentFittingRule;
        /// <summary>
        /// Starts as Undefined, so the FittingRule setter treats the first real formula as a change
        /// and builds a rule for it.
        /// </summary>
        private FittingFormula m_currentFittingFormula = FittingFormula.Undefined;
        /// <summary>
        /// Single input bag that nearly every public property reads from and writes to, and that is
        /// handed to the fitting rule on each calculation.
        /// </summary>
        private TargetInputs m_targetInputs;
        /// <summary>
        /// Receives the results the current fitting rule writes in CalculateTarget. IsLinear,
        /// GetOCLs and CompressionRatios read it back.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        private TargetData m_targetData;

        /// <summary>
        /// Three calculated display curves indexed by the SOFT/AVERAGE/LOUD level constants. Each
        /// CalculateTarget replaces the whole array.
        /// </summary>
        private Curve[] m_targetOutputCurves;
        /// <summary>
        /// When non-null, the soft/average/loud getters return these curves instead of the
        /// calculated ones, even after later Refresh calls.
        /// </summary>
        private Curve[] m_overriddenTargetCurves;
        /// <summary>
        /// When non-null, MaxTargetCurve returns this curve without asking the generator to adjust
        /// anything.
        /// </summary>
        private Curve _overriddenMaxTargetCurve;
        /// <summary>
        /// Defaults to false, so setters only store their value until this is enabled or Refresh is
        /// called explicitly.
        /// </summary>
        private bool m_refreshTargetOnInputChange;

        /// <summary>
        /// Turns rule output into display curves and supplies the transformations.
        /// UpdateFittingRuleGenerator replaces it whenever the product family or formula changes.
        /// </summary>
        private IFittingRuleGeneration _fittingRuleGenerator;

        #endregion fields

        #region diagnostics
        /// <summary>
        /// Assigned only when UpdateFittingRuleGenerator builds a TeslaTargetVisitor. On every
        /// other firmware path it keeps its previous value, which is null if no such visitor was
        /// ever built.
        /// </summary>
        public TargetGenerationLog TargetGenerationLog { get; private set; }

        private bool _enableTargetGenerationLogging = false;

        /// <summary>
        /// Static, so every Target instance shares one switch named "TargetGeneration". Its level
        /// comes from the standard System.Diagnostics switch configuration.
        /// </summary>
        private static readonly TraceSwitch m_targetGenerationSwitch = new TraceSwitch("TargetGeneration", "Target information");

        #endregion

        #region ctors, and initialization

        /// <summary>
        /// The second flag picks the starting product family (MedtronicMedBone when true,
        /// Opal16Instrument otherwise). Every instance starts with an
        /// EightkHzBandwidthFrequencySetProvider.
        /// </summary>
        public Target(bool enableTargetGenerationLogging = false, bool isMedtronic = false)
        {
            _enableTargetGenerationLogging = enableTargetGenerationLogging;
            ProductFamily productFamily = isMedtronic ? ProductFamily.MedtronicMedBone : ProductFamily.Opal16Instrument;
            ConstructTargetOnCreation(productFamily, new EightkHzBandwidthFrequencySetProvider());
        }

        /// <summary>
        /// Setup order matters. The inputs must exist before the defaults are applied and cloned
        /// into the DSL rule, and the generator must exist before the output curves can be sized
        /// from its display frequencies.
        /// </summary>
        private void ConstructTargetOnCreation(ProductFamily productFamily, IFrequencySetProvider frequencySetProvider)
        {
            // The factory receives a flag derived from the product family rather than the family
            // itself.
            bool isSimulator = productFamily.IsPelvitixMedBoneProductFamily();
            m_ruleFactory = new FittingRuleFactory(isSimulator);
            m_targetData = new TargetData();
            m_targetInputs = new TargetInputs
            {
                ProductFamily = productFamily,
                FrequencySetProvider = frequencySetProvider,
            };

            // Fills the DSL-related enum inputs before the clone below, so the DSL rule's copy of
            // the inputs also carries these defaults.
            SetDSLIODefaultValues();

            // The factory list is looked up by the formula's string name. The DSL rule gets its
            // own object from Clone, and because the cast uses "as", a Clone result of another
            // type would be stored as null.
            if (m_ruleFactory.FittingRuleFactoryList[FittingFormula.Dslio5Rule.ToString()] != null)
            {
                m_ruleFactory.FittingRuleFactoryList[FittingFormula.Dslio5Rule.ToString()].TargetInputs = m_targetInputs.Clone() as TargetInputs;
            }

            m_targetOutputCurves = new Curve[3];

            // At this point m_refreshTargetOnInputChange is still false, so the setter rebuilds
            // the generator but does not call Refresh.
            ProductFamily = productFamily; //we must do this after the contructor has finished

            // Runs the same generator selection a second time; m_currentFittingFormula is still
            // Undefined here.
            UpdateFittingRuleGenerator();

            for (int i = 0; i < 3; i++)
            {
                // Seeds each level with an empty curve on the generator's display frequencies, so
                // the level getters return a curve rather than null before any calculation.
                m_targetOutputCurves[i] = new Curve(_fittingRuleGenerator.Transformations.GetTargetDisplayFrequencies());
            }
        }

        /// <summary>
        /// Only these eleven DSL enum inputs get defaults; every other TargetInputs member keeps
        /// whatever the TargetInputs constructor gives it.
        /// </summary>
        private void SetDSLIODefaultValues()
        {
            m_targetInputs.AcousticTransformProcedureForRECD = Acoustic_Transform_Procedures.ATP_RECD;
            m_targetInputs.AcousticTransformProcedureForREUG = Acoustic_Transform_Procedures.ATP_free_field;
            m_targetInputs.TransducerTypeDSLIO_v5 = Transducer_Type.INSERT_TIP;
            m_targetInputs.ClientType = Client_Type.Adult;
            m_targetInputs.BinauralType = Binaural_Type.Monaural;
            m_targetInputs.CircuitType = Circuit_Type.WDRC;
            m_targetInputs.VerificationFormat = Verification_Format.REAR;
            m_targetInputs.ProgramType = Program_Type.QUIET;
            m_targetInputs.VerificationSignal = Verification_Signal.SPEECH_NOISE;
            m_targetInputs.VentingSize = Venting_Size.None;
            m_targetInputs.Gender = Gender.Male;
        }

        #endregion ctors, and initialization

        #region public properties, methods
        /// <summary>
        /// Transfer function curves for current fit
        /// </summary>
        public TransformationBase TransferFunction
        {
            // Reads through the current generator, so the result changes whenever ProductFamily or
            // FittingRule rebuilds it.
            get
            {
                return _fittingRuleGenerator.Transformations;
            }
        }

        /// <summary>
        /// The curve must be 14 raws and 2 columns. the first column is the A matrix and the
        /// second column is the Y matrix
        /// </summary>
        public Curve CompressionRatios
        {
            // Reads and writes the calculated target data, so a value set here can be replaced by
            // the next calculation if the rule writes CompressionRatios.
            get { return m_targetData.CompressionRatios; }
            set { m_targetData.CompressionRatios = value; }
        }

        ///<summary>
        /// Set whether we should use nHL or dBHL values
        ///</summary>
        public bool Use_nHL
        {
            // Has no Refresh call, so a change only affects the next calculation triggered by
            // something else.
            get { return m_targetInputs.Use_nHL; }
            set { m_targetInputs.Use_nHL = value; }
        }
        public bool UseCustomREUG
        {
            // Stores the flag without refreshing. The DSL setup in
            // InitializeDSLv5ToDefaultSettings always sends an empty custom REUG curve regardless
            // of this value.
            get { return m_targetInputs.UsingCustomReugData; }
            set { m_targetInputs.UsingCustomReugData = value; }
        }

        public bool UseCustomREUGForAutoREM
        {
            get { return this.m_targetInputs.UsingCustomReugForAutoREMData; }
            set { this.m_targetInputs.UsingCustomReugForAutoREMData = value; }
        }

        public bool UseZenrovioRollHighAndLowFrequencyRollOff
        {
            get { return m_targetInputs.UseZenrovioRollHighAndLowFrequencyRollOff; }
            set { m_targetInputs.UseZenrovioRollHighAndLowFrequencyRollOff = value; }
        }

        public bool UseZenrovioCompressionThresholds
        {
            get { return m_targetInputs.UseZenrovioCompressionThresholds; }
            set { m_targetInputs.UseZenrovioCompressionThresholds = value; }
        }

        public bool UseZenrovioLTASS
        {
            get { return m_targetInputs.UseZenrovioLTASS; }
            set { m_targetInputs.UseZenrovioLTASS = value; }
        }

        /// <summary>
        /// Set whether we should use prescription fitting forumlas custom tubing or not and what size.
        /// </summary>
        public AcousticPlumbingItem Earhook
        {
            get { return m_targetInputs.Earhook; }
            set { m_targetInputs.Earhook = value; }
        }

        /// <summary>
        /// Set whether we should use prescription fitting forumlas custom vent size or not and what size.
        /// </summary>
        public IAcousticOption AcousticOptionWithVent
        {
            get { return m_targetInputs.AcousticOptionWithVent; }
            set { m_targetInputs.AcousticOptionWithVent = value; }
        }

        /// <summary>
        /// Set the Product Line (Platform)
        /// </summary>
        public ProductFamily ProductFamily
        {
            // Returns the family stored in the inputs, so replacing Inputs also replaces what this
            // reports.
            get
            {
                return m_targetInputs.ProductFamily;
            }
            // Rebuilds the generator before refreshing, so the new calculation already uses the
            // generator that matches the new firmware.
            set
            {
                m_targetInputs.ProductFamily = value;
                UpdateFittingRuleGenerator();

                if (m_refreshTargetOnInputChange)
                {
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Read-only; it is derived from the inputs and has no setter here.
        /// </summary>
        public ProductFamilyGroup ProductFamilyGroup
        {
            get
            {
                return m_targetInputs.ProductFamilyGroup;
            }
        }

        public bool RefreshTargetOnInputChange
        {
            // When true, most setters recalculate immediately. Bulk updates are cheaper with this
            // off and a single Refresh at the end.
            get { return m_refreshTargetOnInputChange; }
            set { m_refreshTargetOnInputChange = value; }
        }

        public bool IsLinear
        {
            // Reflects the last calculation stored in TargetData, not the current inputs.
            get { return m_targetData.IsLinear; }
        }

        /// <summary>
        /// Get the SPL Thresholds used for calculating the targets.
        /// </summary>
        public Curve SPLThresholdCurve
        {
            // Each read rebuilds the DSL configuration and recomputes thresholds, and it throws
            // AudiologyException when inputs, metadata or target data are missing.
            get
            {
                return GetSPLThresholdsForDisplay(this.Coupler);
            }
        }

        /// <summary>
        /// Get the SPL Thresholds used for calculating the targets.
        /// </summary>
        public Curve SPLThresholdRawCurve
        {
            // Same computation as SPLThresholdCurve, but on the full frequency set rather than
            // only the SPL display frequencies.
            get
            {
                return GetSPLThresholds(this.Coupler);
            }
        }

        internal TargetInputs Inputs
        {
            // Replacing the inputs does not rebuild the generator or refresh, and the DSL rule
            // keeps the clone made at construction.
            get { return m_targetInputs; }
            set { m_targetInputs = value; }
        }

        /// <summary>
        /// Swaps the target's inputs for a new TargetInputs whose initializer sets only
        /// IsCrosFitting. Values set earlier through properties, including ProductFamily and the
        /// DSL defaults, stay on the old object and are no longer read.
        /// </summary>
        public static void SetInputs(Target target, bool isCrosFitting)
        {
            var targetInputs = new TargetInputs { IsCrosFitting = isCrosFitting };
            target.Inputs = targetInputs;
        }

        #endregion

        #region Target Inputs
        /// <summary>
        /// Typical input setter pattern: store the value in TargetInputs, then recalculate only
        /// when RefreshTargetOnInputChange is on.
        /// </summary>
        public int MaximumOutputType
        {
            get
            {
                return m_targetInputs.MaximumOutputType;
            }

            set
            {
                m_targetInputs.MaximumOutputType = value;
                if (m_refreshTargetOnInputChange)
                    Refresh();
            }
        }

        public int SpeechSpectrumType
        {
            get { return m_targetInputs.SpeechSpectrumType; }
            set { m_targetInputs.SpeechSpectrumType = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        public int CompressionType
        {
            get { return m_targetInputs.CompressionType; }
            set { m_targetInputs.CompressionType = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        public int TransducerType
        {
            get { return m_targetInputs.TransducerType; }
            set { m_targetInputs.TransducerType = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        public int HearingAidTransformType
        {
            get { return m_targetInputs.HearingAidTransformType; }
            set { m_targetInputs.HearingAidTransformType = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        public int PrescriptionType
        {
            get { return m_targetInputs.PrescriptionType; }
            set { m_targetInputs.PrescriptionType = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }
        #endregion

        #region Target Data

        /// <summary>
        /// This function returns the smooth target curve for display purplose
        /// </summary>
        public Curve GetMaxTargetCurveForDisplay()
        {
            // Returns the rule's max-level curve as stored, without the generator adjustment that
            // MaxTargetCurve applies, and null when the curve array length check fails.
            if (m_currentFittingRule.TargetData.TargetCurves.Length >= Zenrovio.Hia.Audiology.Constants.MAX_LEVEL_INDEX)
            {
                return m_currentFittingRule.TargetData.GetTargetCurve(Zenrovio.Hia.Audiology.Constants.MAX_LEVEL_INDEX).CloneCurve();
            }

            return null;
        }

        public Curve MaxTargetCurve
        {
            get
            {
                // An override wins even when no fitting rule has been chosen yet.
                if (_overriddenMaxTargetCurve != null)
                {
                    return _overriddenMaxTargetCurve;
                }

                if (m_currentFittingRule == null)
                {
                    return null;
                }

                // Works on a clone, so the generator's adjustment does not alter the rule's own
                // target data.
                var maxTargetCurve = m_currentFittingRule.TargetData.GetTargetCurve(Zenrovio.Hia.Audiology.Constants.MAX_LEVEL_INDEX).CloneCurve();
                return _fittingRuleGenerator.AdjustMaxTargetCurve(maxTargetCurve);
            }
        }
        
        public double[] GetOCLs()
        {
            // Filled by the last calculation; before any Refresh this is whatever TargetData
            // starts with.
            return m_targetData.OCLs;
        }

        public MemoryEnvironment MemoryEnvironment
        {
            get { return m_targetInputs.MemoryEnvironment; }
            set { m_targetInputs.MemoryEnvironment = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        public string ReceiverPartName
        {
            get { return m_targetInputs.ReceiverPartName; }
            set { m_targetInputs.ReceiverPartName = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        public InputStimulus InputStimulus
        {
            get { return m_targetInputs.InputStimulus; }
            set { m_targetInputs.InputStimulus = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        public Style Style
        {
            get { return m_targetInputs.Style; }
            set { m_targetInputs.Style = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        public FitDepth FitDepth
        {
            get { return m_targetInputs.FitDepth; }
            set { m_targetInputs.FitDepth = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// Set soft level of input signal
        /// </summary>
        public int SoftLevel
        {
            get { return m_targetInputs.SoftLevel; }
            // Values below 45 are stored as 40, and values of 45 or more are stored unchanged: 42
            // becomes 40, 45 stays 45. SetInputLevels writes SoftLevel directly and skips this
            // rule.
            set
            {
                if (value < 45)
                {
                    m_targetInputs.SoftLevel = 40;
                }
                else
                {
                    m_targetInputs.SoftLevel = value;
                }
                if (m_refreshTargetOnInputChange)
                    Refresh();
            }
        }

        /// <summary>
        /// Set average level of input signal
        /// </summary>
        public int AverageLevel
        {
            get { return m_targetInputs.AverageLevel; }
            set { m_targetInputs.AverageLevel = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// Set loud level of input signal
        /// </summary>
        public int LoudLevel
        {
            get { return m_targetInputs.LoudLevel; }
            set { m_targetInputs.LoudLevel = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// Set whether we should use BinauralCorrection or not.
        /// </summary>
        public bool UseBinauralCorrection
        {
            get { return m_targetInputs.UsingBinCorretion; }
            set { m_targetInputs.UsingBinCorretion = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// Set whether we should use applying offsetd for matrix rank or not.
        /// </summary>
        public bool ApplyOffsetsForMatrixRank
        {
            get { return m_targetInputs.ApplyOffsetsForMatrixRank; }
            // Stored without a Refresh, like the two flags after it.
            set { m_targetInputs.ApplyOffsetsForMatrixRank = value; }
        }

        /// <summary>
        /// Set whether we should use applying spatial hearing offsets or not.
        /// </summary>
        public bool ApplySpatialHearingOffsets
        {
            get { return m_targetInputs.ApplySpatialHearingOffsets; }
            set { m_targetInputs.ApplySpatialHearingOffsets = value; }
        }

        public bool IsWidebandOCL
        {
            get { return m_targetInputs.IsWidebandOCL; }
            set { m_targetInputs.IsWidebandOCL = value; }
        }

        /// <summary>
        /// Set difference between left and right binaural corretion
        /// </summary>
        public int BinauralCorrection
        {
            get { return m_targetInputs.BinauralCorrection; }
            set { m_targetInputs.BinauralCorrection = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        public int ReserveGain
        {
            get { return m_targetInputs.ReserveGain; }
            set { m_targetInputs.ReserveGain = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// Air/Bone Gap Percent.  Used by Cris fit only
        /// </summary>
        public int AirBoneGapPercent
        {
            // The stored value is cast to int on the way out.
            get { return (int)m_targetInputs.AirBoneGapPercent; }
            set { m_targetInputs.AirBoneGapPercent = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        public short Channels
        {
            // Convert.ToInt16 throws OverflowException when the stored channel count falls outside
            // the short range.
            get { return Convert.ToInt16(m_targetInputs.Channels); }
            set { m_targetInputs.Channels = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// Set the maximum output curve for the estimated wearer
        /// </summary>
        public Curve UCLCurve
        {
            // Also passed to the DSL wrapper as the UCL curve, and its count of valid points
            // decides whether GetUCLThresholdsInternal interpolates.
            get { return m_targetInputs.UCLThreadHolds; }
            set { m_targetInputs.UCLThreadHolds = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// Get the in-situ maximum output curve for the estimated wearer
        /// </summary>
        public Curve UCLInSituCurve
        {
            // Read-only; the in-situ values come from the inputs, not from this class.
            get { return m_targetInputs.InSituUCLThreshHolds; }
        }

        public Curve Audiogram
        {
            // The valid points of this curve are what the DSL threshold and UCL calculations send
            // to the wrapper.
            get { return m_targetInputs.Audiogram; }
            set { m_targetInputs.Audiogram = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        public Curve OtherSideAudiogram
        {
            get { return m_targetInputs.OtherSideAudiogram; }
            set { m_targetInputs.OtherSideAudiogram = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        public Curve BoneThreshholdCurve
        {
            get { return m_targetInputs.BoneThreshHolds; }
            set { m_targetInputs.BoneThreshHolds = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        public IFrequencySetProvider FrequencySetProvider
        {
            get { return m_targetInputs.FrequencySetProvider; }
            set { m_targetInputs.FrequencySetProvider = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// Soft level target curve
        /// </summary>
        public Curve SoftTargetCurve
        {
            get
            {
                // While overrides are set, all three level getters return override entries, and a
                // null argument passed to OverrideTargetCurves comes back as null here.
                if (m_overriddenTargetCurves != null)
                {
                    return m_overriddenTargetCurves[Zenrovio.Hia.Audiology.Constants.SOFT_LEVEL_INDEX];
                }

                return m_targetOutputCurves[Zenrovio.Hia.Audiology.Constants.SOFT_LEVEL_INDEX];
            }
        }

        /// <summary>
        /// Average level target curve
        /// </summary>
        public Curve AverageTargetCurve
        {
            get
            {
                if (m_overriddenTargetCurves != null)
                {
                    return m_overriddenTargetCurves[Zenrovio.Hia.Audiology.Constants.AVERAGE_LEVEL_INDEX];
                }

                return m_targetOutputCurves[Zenrovio.Hia.Audiology.Constants.AVERAGE_LEVEL_INDEX];
            }
        }
        /// <summary>
        /// Loud level target curve
        /// </summary>
        public Curve LoudTargetCurve
        {
            get
            {
                if (m_overriddenTargetCurves != null)
                {
                    return m_overriddenTargetCurves[Zenrovio.Hia.Audiology.Constants.LOUD_LEVEL_INDEX];
                }

                return m_targetOutputCurves[Zenrovio.Hia.Audiology.Constants.LOUD_LEVEL_INDEX];
            }
        }

        /// <summary>
        /// REAR thresholds at 0dB HL gain.
        /// Now this maps to SPLThresholdCurve where Coupler.DTS is an argument.
        /// </summary>
        [Obsolete("Please use SPLThresholdCurve or SPLThresholdRawCurve")]
        public Curve DSL5ThresholdSPLinREAR
        {
            get
            {
                // Ignores the Coupler property and always uses DTS.
                return GetSPLThresholdsForDisplay(Coupler.DTS);
            }
        }

        /// <summary>
        /// When fitting to a standard aid (e.g. DSL 3.1 for NalNL1), we will need this field.
        /// </summary>
        public NAL_COUPLER_TYPE StandardAidCouplerType
        {
            get { return m_targetInputs.StandardAidCouplerType; }
            set { m_targetInputs.StandardAidCouplerType = value; }
        }

        public NalVent Vent
        {
            get { return m_targetInputs.Vent; }
            set { m_targetInputs.Vent = value; }
        }

        public NalTubing Tubing
        {
            // The getter does not read back the value stored by the setter. It derives tubing from
            // the audiology metadata for the current formula.
            get { return CurveData.GetTubingForConfig(m_targetInputs.GetAudiologyMetadata(m_currentFittingFormula)); }
            set { m_targetInputs.Tubing = value; }
        }

        public int WideBandCompressionThreshold
        {
            get { return m_targetInputs.WideBandCompressionThreshold; }
            set { m_targetInputs.WideBandCompressionThreshold = value; }
        }

        public NalLimiting Limiting
        {
            get { return m_targetInputs.Limiting; }
            set
            {
                // One of the NAL inputs that does trigger a refresh; Vent, Tubing, MicLocation,
                // Directionality and BandWidth do not.
                m_targetInputs.Limiting = value;

                if (m_refreshTargetOnInputChange)
                    Refresh();
            }
        }

        public Recd_Coupler_Type RECDCouplerType
        {
            get { return m_targetInputs.RECDCouplerType; }
            set { m_targetInputs.RECDCouplerType = value; }
        }

        /// <summary>
        /// Nal Mic Location
        /// </summary>
        public NalMic MicLocation
        {
            get { return m_targetInputs.MicLocation; }
            set { m_targetInputs.MicLocation = value; }
        }

        /// <summary>
        /// Nal Directional
        /// </summary>
        public NalDirectionality Directionality
        {
            get { return m_targetInputs.Directionality; }
            set { m_targetInputs.Directionality = value; }
        }

        /// <summary>
        /// Nal Bandwidth
        /// </summary>
        public Nal_BandWidth BandWidth
        {
            get { return m_targetInputs.BandWidth; }
            set { m_targetInputs.BandWidth = value; }
        }

        /// <summary>
        /// Coupler type can be set to either 2cc or dts
        /// </summary>
        public Coupler Coupler
        {
            get { return m_targetInputs.Coupler; }
            // Coupler also drives RefreshTargetType: TwoCC selects the gain target types, and any
            // other coupler selects the output/SPL ones.
            set { m_targetInputs.Coupler = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// Display target type can be set to coupler gain, sound field gain or dBSPL
        /// </summary>
        public CouplerTargetType CouplerTargetType
        {
            get
            {
                return m_targetInputs.CouplerTargetType;
            }
            set
            {
                m_targetInputs.CouplerTargetType = value;

                if (m_refreshTargetOnInputChange)
                {
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Type of fitting algorithm [NAL-NL1, NAL-NL2, DSL, ...]
        /// </summary>
        public FittingFormula FittingRule
        {
            get { return m_currentFittingFormula; }
            set
            {
                // Setting the same formula again, or Undefined, is ignored. A real change always
                // refreshes, whatever RefreshTargetOnInputChange says.
                if (m_currentFittingFormula != value && value != FittingFormula.Undefined)
                {
                    m_currentFittingFormula = value;
                    // The rule is created first because UpdateFittingRuleGenerator checks
                    // FittingRule for a competitive fit, and the generator must exist before
                    // Refresh uses it.
                    m_currentFittingRule = m_ruleFactory.CreateRule(value);

                    UpdateFittingRuleGenerator();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Open both ears or not
        /// </summary>
        public bool OpenEar
        {
            get { return m_targetInputs.OpenEar; }
            set { m_targetInputs.OpenEar = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// Prescription gain or BILL gain calculations
        /// </summary>
        public TargetMode Mode
        {
            get { return m_targetInputs.Mode; }
            // Mode is read by RefreshTargetType: Prescription gives CouplerGain or Spl, and any
            // other mode gives the IreConverter types.
            set { m_targetInputs.Mode = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// The fitting rules known to the rule factory, keyed by fitting formula name
        /// </summary>
        public FittingRuleList FittngRuleList
        {
            get
            {
                // Builds a new list on each read, with each entry keyed and named by the formula's
                // ToString value.
                var tempFittingRuleList = new FittingRuleList();
                foreach (var item in m_ruleFactory.FittingRuleFactoryList)
                {
                    tempFittingRuleList.Add(item.FittingFormula.ToString(), new FittingRuleItem(item.FittingFormula.ToString(), item.FittingFormula));
                }
                return tempFittingRuleList;
            }
        }

        /// <summary>
        /// Birth Date for Pediatric Patients
        /// </summary>
        public DateTime BirthDate
        {
            get { return m_targetInputs.BirthDate; }
            // Feeds the age calculation in InitializeDSLv5ToDefaultSettings, which uses the
            // current clock, so the same birth date can give a different age on a later day.
            set { m_targetInputs.BirthDate = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// Measured RECD Curve
        /// </summary>
        public Curve MeasuredRECDCurve
        {
            get { return m_targetInputs.MeasuredRECDCurve; }
            set { m_targetInputs.MeasuredRECDCurve = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// Customer's Compression Thresholds
        /// </summary>
        public Curve CompressionThresholds
        {
            get { return m_targetInputs.CompressionThresholds; }
            // Stored without a Refresh.
            set { m_targetInputs.CompressionThresholds = value; }
        }

        public bool UseCustomRECDData
        {
            get { return m_targetInputs.UsingCustomRecdData; }
            set { m_targetInputs.UsingCustomRecdData = value; }
        }

        /// <summary>
        /// Custom RECD Curve
        /// </summary>
        public Curve CustomRECDCurve
        {
            get { return m_targetInputs.CustomRecdCurve; }
            set { m_targetInputs.CustomRecdCurve = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// Custom REUG Curve
        /// </summary>
        public Curve CustomReugCurve
        {
            get { return m_targetInputs.CustomReugCurve; }
            set { m_targetInputs.CustomReugCurve = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// Custom nHL-to-HL conversion Curve
        /// </summary>
        public Curve CustomnHLToeHLConversionCurve
        {
            get { return m_targetInputs.CustomnHLToeHLConversionCurve; }
            set { m_targetInputs.CustomnHLToeHLConversionCurve = value; if (m_refreshTargetOnInputChange) Refresh(); }
        }

        /// <summary>
        /// Current MLE Curve
        /// </summary>
        public Curve CurrentMLECurve
        {
            get
            {
                if (m_currentFittingRule == null)
                {
                    return null;
                }
                // Each of these rule-backed curve getters returns null until a fitting rule
                // exists.
                return m_currentFittingRule.GetMLECurve();
            }
        }

        /// <summary>
        /// Current REUG Curve
        /// </summary>
        public Curve CurrentREUGCurve
        {
            get
            {
                if (m_currentFittingRule == null)
                {
                    return null;
                }
                return m_currentFittingRule.GetREUGCurve();
            }
        }

        /// <summary>
        /// Get the SPL Threshold used for calculating target.
        /// </summary>
        internal Curve GetSPLThresholds(Coupler coupler)
        {
            // The three checks run in order, and each throws AudiologyException with its own
            // message before any DSL work starts.
            if (m_targetInputs == null)
            {
                throw new AudiologyException("TargetInputs are NULL!");
            }

            if (m_targetInputs.GetAudiologyMetadata(FittingRule) == null)
            {
                throw new AudiologyException("AudiologyMetaData is NULL!");
            }

            if (m_targetData == null)
            {
                throw new AudiologyException("TargetData is NULL!");
            }

            return GetSPLThresholdsInternal(coupler);
        }

        private Curve GetSPLThresholdsInternal(Coupler coupler)
        {
            // The wrapper comes from the metadata for the current formula and is reconfigured on
            // every call, so its previous settings do not carry over.
            DslioMain dslioWrapper = m_targetInputs.GetAudiologyMetadata(FittingRule).DSLv5Wrapper;

            InitializeDSLv5ToDefaultSettings(dslioWrapper, m_targetInputs, _fittingRuleGenerator.Transformations, m_currentFittingFormula);

            // Only the valid audiogram points are sent; the coupler and the style are cast to the
            // wrapper's integer codes.
            Curve splThresholds = Curve.ConvertFromSortedList(dslioWrapper.ReportThresholdSPL(m_targetInputs.Audiogram.ValidDataPointCurve(), (int)coupler, Corrections.GetDSLHearingAidStyle(m_targetInputs.Style)));

            // The validity check runs before interpolation, so it sees only the values the wrapper
            // reported.
            Dslio5Rule.CheckForInvalidDSL5Levels(splThresholds);

            // Gaps left by the wrapper are filled by interpolating on a log10 frequency scale.
            splThresholds.InterpolateMissingUsingLog10();

            return splThresholds;
        }

        /// <summary>
        /// Sets the DSLv5 Library to defaults for the selected style and fitting rule:
        ///   RITE styles:       AcousticTransformProcedure for RECD is RIC (receiver at tympanic membrane)
        ///   All other styles:  AcousticTransformProcedure for RECD is RECD
        ///   All styles:        AcousticTransformProcedure for REUG is Thevenin
        /// </summary>
        private static void InitializeDSLv5ToDefaultSettings(DslioMain dslioWrapper, TargetInputs targetInputs, TransformationBase transformation, FittingFormula fittingFormula)
        {
            dslioWrapper.SetHearinAidStyle(Corrections.GetDSLHearingAidStyle(targetInputs.Style));

            if (targetInputs.Style.StyleToShellCode() == ShellCode.RIC)
            {
                dslioWrapper.SetAcousticTransformProceduresForRECD((int)Acoustic_Transform_Procedures.ATP_RIC_receiver_placed_at_tympanic_membrane);
            }
            else
            {
                dslioWrapper.SetAcousticTransformProceduresForRECD((int)Acoustic_Transform_Procedures.ATP_RECD);
            }

            dslioWrapper.SetAcousticTransformProceduresForREUG((int)Acoustic_Transform_Procedures.ATP_Thevenin);

            // The same empty curve serves as "no custom data" for both the RECD default and the
            // REUG curve.
            var nullCurves = new Curve();

            Curve targetInSituResponse = nullCurves;
            // For Roxo firmware the RECD stays empty. For any other firmware it comes from the
            // metadata: an RECD correction for RIC styles with a 4 mm or 2 mm connector, and an
            // insert RECD on the 100 Hz third-octave frequencies for everything else.
            if (targetInputs.ProductFamily.ToFirmware() != Firmware.Roxo)
            {
                AudiologyMetadata audiologyMetadata = targetInputs.GetAudiologyMetadata(fittingFormula);
                if (audiologyMetadata.ShellCode == ShellCode.RIC && (audiologyMetadata.ConnectorType == Connector.FourMMConn || audiologyMetadata.ConnectorType == Connector.TwoMMConn))
                {
                    targetInSituResponse = transformation.CorrectAudilogyCurveUsingRECD(audiologyMetadata);
                }
                else
                {
                    targetInSituResponse = new CurveData().GetRECDInsertCurve(audiologyMetadata, transformation.FrequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies);
                }
            }

            dslioWrapper.SetCustomRECDCurve(targetInSituResponse);
            dslioWrapper.SetCustomREUGCurve(nullCurves);
            // These settings are fixed here instead of being taken from the
            // TransducerTypeDSLIO_v5, VerificationSignal, VentingSize, BinauralType and
            // CircuitType inputs.
            dslioWrapper.SetTransducer((int)Transducer_Type.INSERT_TIP);
            dslioWrapper.SetVerificationSignal((int)Verification_Signal.SPEECH_NOISE);
            dslioWrapper.SetVentingSize((int)Venting_Size.None);

            // The age is measured from the current clock and the birth date. It picks the DSL
            // client type, and a computed age of 0 is sent as 1.
            var age = Corrections.GetDSLIOAge(DateTime.Now, targetInputs.BirthDate);

            dslioWrapper.SetClientType((int)Dslio5Rule.DSLClientType((int)age));

            dslioWrapper.SetAgeInMonths(Math.Max(age, 1));
            dslioWrapper.SetBinaural(false);
            dslioWrapper.SetCircuitType((int)Circuit_Type.Linear);
            // Thresholds are sent as dB HL, not nHL, whatever Use_nHL holds.
            dslioWrapper.SetnHL(false);
            dslioWrapper.SetThresholdCurve(targetInputs.Audiogram.ValidDataPointCurve());

            // The wrapper receives clones, so nothing it does can change the stored UCL and bone
            // curves.
            dslioWrapper.SetUclCurve(targetInputs.UCLThreadHolds.CloneCurve());
            dslioWrapper.SetBoneConductionCurve(targetInputs.BoneThreshHolds.CloneCurve());

            var tatraTransform = new TatraTransformations(transformation.FrequencySetProvider);
            // The channel count is one more than the number of crossover frequencies, since n
            // cutoffs split the band into n+1 channels; 15 crossovers give 16 channels.
            dslioWrapper.SetChannelSize(tatraTransform.GetDSLChannelCrossOverFrequencies.Length + 1);
            dslioWrapper.AddCutOffFrequencies(tatraTransform.GetDSLChannelCrossOverFrequencies);
        }

        /// <summary>
        /// Get the SPL Thresholds used for calculating target for display purposes.
        /// </summary>
        internal Curve GetSPLThresholdsForDisplay(Coupler coupler)
        {
            // Computes on the full frequency set first, then copies only the
            // SPL_DISPAY_FREQUENCIES entries into a new curve.
            var splThresholds = GetSPLThresholds(coupler);

            var splDisplayThresholds = new Curve(Zenrovio.Hia.Audiology.Constants.SPL_DISPAY_FREQUENCIES);

            foreach (int frequency in Zenrovio.Hia.Audiology.Constants.SPL_DISPAY_FREQUENCIES)
            {
                splDisplayThresholds[frequency] = splThresholds[frequency];
            }

            return splDisplayThresholds;
        }

        internal Curve GetUCLThresholds(Coupler coupler)
        {
            return GetUCLThresholdsInternal(coupler, m_targetInputs, FittingRule, _fittingRuleGenerator.Transformations);
        }

        internal Curve GetUCLThresholdsForDisplay(Coupler coupler)
        {
            var splThresholds = GetUCLThresholdsInternal(coupler, m_targetInputs, FittingRule, _fittingRuleGenerator.Transformations);

            // Uses Constants.DISPLAY_FREQUENCIES, which is a different constant from the
            // SPL_DISPAY_FREQUENCIES set used for the SPL display thresholds.
            var splDisplayThresholds = new Curve(Constants.DISPLAY_FREQUENCIES);

            foreach (int frequency in Constants.DISPLAY_FREQUENCIES)
            {
                splDisplayThresholds[frequency] = splThresholds[frequency];
            }

            return splDisplayThresholds;
        }

        /// <summary>
        /// Static, so it works from any TargetInputs without a Target instance. Unlike
        /// GetSPLThresholds it does not check for null target data.
        /// </summary>
        internal static Curve GetUCLThresholdsInternal(Coupler coupler, TargetInputs targetInputs, FittingFormula fittingFormula, TransformationBase transformation)
        {
            if (targetInputs == null)
            {
                throw new AudiologyException("TargetInputs are NULL!");
            }

            AudiologyMetadata audiologyMetadata = targetInputs.GetAudiologyMetadata(fittingFormula);
            if (audiologyMetadata == null)
            {
                throw new AudiologyException("AudiologyMetadata is NULL!");
            }

            DslioMain dslioWrapper = audiologyMetadata.DSLv5Wrapper;

            // The wrapper must be configured before CalculateTarget, because the UCL values are
            // read from that calculation.
            InitializeDSLv5ToDefaultSettings(dslioWrapper, targetInputs, transformation, fittingFormula);

            dslioWrapper.CalculateTarget(50);

            // TwoCC reads the coupler UCL from the wrapper; any other coupler reads its plain UCL.
            Curve uclResponse = (coupler == Coupler.TwoCC) ? Curve.ConvertFromSortedList(dslioWrapper.GetUCLInCoupler()) : Curve.ConvertFromSortedList(dslioWrapper.GetUCL());

            Dslio5Rule.CheckForInvalidDSL5Levels(uclResponse);

            // With two or more valid measured UCL points the wrapper's result is returned as is;
            // with fewer, for example a single point, the missing values are interpolated on a
            // log10 scale.
            if ((targetInputs.UCLThreadHolds != null) && (targetInputs.UCLThreadHolds.CountOfValid >= 2))
            {
                return uclResponse;
            }

            uclResponse.InterpolateMissingUsingLog10();

            return uclResponse;
        }

        public Curve CurrentRECDCurve
        {
            get
            {
                if (m_currentFittingRule == null)
                {
                    return null;
                }
                return m_currentFittingRule.GetRECDCurve();
            }
        }

        public Venting_Size VentingSize
        {
            get { return m_targetInputs.VentingSize; }
            // Stored only; the DSL threshold and UCL setup always sends no venting instead.
            set { m_targetInputs.VentingSize = value; }
        }

        public Client_Type ClientType
        {
            get { return m_targetInputs.ClientType; }
            set { m_targetInputs.ClientType = value; }
        }

        public Gender Gender
        {
            get { return m_targetInputs.Gender; }
            set { m_targetInputs.Gender = value; }
        }

        public Transducer_Type TransducerTypeDSLIO_v5
        {
            get { return m_targetInputs.TransducerTypeDSLIO_v5; }
            set { m_targetInputs.TransducerTypeDSLIO_v5 = value; }
        }

        public Acoustic_Transform_Type AcousticTransformType
        {
            get { return m_targetInputs.AcousticTransformType; }
            set { m_targetInputs.AcousticTransformType = value; }
        }

        public Acoustic_Transform_Procedures AcousticTransformProcedureForRECD
        {
            get { return m_targetInputs.AcousticTransformProcedureForRECD; }
            set { m_targetInputs.AcousticTransformProcedureForRECD = value; }
        }

        public Acoustic_Transform_Procedures AcousticTransformProcedureForREUG
        {
            get { return m_targetInputs.AcousticTransformProcedureForREUG; }
            set { m_targetInputs.AcousticTransformProcedureForREUG = value; }
        }

        public Circuit_Type CircuitType
        {
            get { return m_targetInputs.CircuitType; }
            set { m_targetInputs.CircuitType = value; }
        }

        public Program_Type ProgramType
        {
            get { return m_targetInputs.ProgramType; }
            set { m_targetInputs.ProgramType = value; }
        }

        public Binaural_Type BinauralType
        {
            get { return m_targetInputs.BinauralType; }
            set { m_targetInputs.BinauralType = value; }
        }

        public Verification_Format VerificationFormat
        {
            get { return m_targetInputs.VerificationFormat; }
            set { m_targetInputs.VerificationFormat = value; }
        }

        public Verification_Signal VerificationSignal
        {
            get { return m_targetInputs.VerificationSignal; }
            set { m_targetInputs.VerificationSignal = value; }
        }

        public Signal_Level SignalLevel
        {
            get { return m_targetInputs.SignalLevel; }
            set { m_targetInputs.SignalLevel = value; }
        }

        public Output_Methods OutputMethods
        {
            get { return m_targetInputs.OutputMethods; }
            set { m_targetInputs.OutputMethods = value; }
        }

        public Coupling Coupling
        {
            get { return m_targetInputs.Coupling; }
            set { m_targetInputs.Coupling = value; }
        }

        /// <summary>
        /// Set whether we should use transform functions or not for the selected product family.
        /// </summary>
        public bool UseFittingFormulaTransformFunctions
        {
            // Stored without a Refresh, like the DSL enum inputs above.
            get { return m_targetInputs.UseFittingFormulaTransformFunctions; }
            set { m_targetInputs.UseFittingFormulaTransformFunctions = value; }
        }

        /// <summary>
        /// Set whether we should Debug the target or not
        /// </summary>
        public bool DebugTarget
        {
            get { return m_targetInputs.DebugTarget; }
            set { m_targetInputs.DebugTarget = value; }
        }

        /// <summary>
        /// Set 2CC to DTS gain allowed when IsTargetToMax2ccGain is TRUE
        /// Key - Receiver Part Name
        /// Value - pair of Max Gain 500Hz and 8000Hz
        /// </summary>
        public IDictionary<string, double[]> Max2ccGainAllowed
        {
            // Stored without a Refresh; keyed by receiver part name as the existing summary says.
            get { return m_targetInputs.Max2ccGainAllowed; }
            set { m_targetInputs.Max2ccGainAllowed = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// This allows us to set the Soft, Average and Loud target curve.  This is mostly used
        ///  when we workaround fitting rules with other fitting rules when normal transform functions
        ///  won't apply.
        /// </summary>
        public void OverrideTargetCurves(Curve softTargetCurve, Curve averageTargetCurve, Curve loudTargetCurve)
        {
            // Keeps the three curves as given, with no CloneCurve call, unlike
            // OverrideMaxTargetCurve. A later Refresh does not replace them.
            m_overriddenTargetCurves = new Curve[3];
            m_overriddenTargetCurves[Zenrovio.Hia.Audiology.Constants.SOFT_LEVEL_INDEX] = softTargetCurve;
            m_overriddenTargetCurves[Zenrovio.Hia.Audiology.Constants.AVERAGE_LEVEL_INDEX] = averageTargetCurve;
            m_overriddenTargetCurves[Zenrovio.Hia.Audiology.Constants.LOUD_LEVEL_INDEX] = loudTargetCurve;
        }

        public void StopOverridingTargetCurves()
        {
            // Clears both the level overrides and the max override, so the getters fall back to
            // calculated curves.
            this.m_overriddenTargetCurves = null;
            this._overriddenMaxTargetCurve = null;
        }

        public void OverrideMaxTargetCurve(Curve maxTargetCurve)
        {
            // Stores a clone, so later changes to the caller's curve do not affect MaxTargetCurve.
            // A null argument throws before anything is stored.
            this._overriddenMaxTargetCurve = maxTargetCurve.CloneCurve();
        }

        /// <summary>
        /// This function allows you to set the soft, average and loud level inputs. It attempts to save time by checking to see if any of 
        /// the inputs have changed since the last time the target was calculated.
        /// </summary>
        public void SetInputLevels(int[] inputLevels)
        {
            // The array must hold all three level indices. When every level is unchanged the
            // method returns without recalculating.
            if (m_targetInputs.SoftLevel == inputLevels[Zenrovio.Hia.Audiology.Constants.SOFT_LEVEL_INDEX] &&
                m_targetInputs.AverageLevel == inputLevels[Zenrovio.Hia.Audiology.Constants.AVERAGE_LEVEL_INDEX] &&
                m_targetInputs.LoudLevel == inputLevels[Zenrovio.Hia.Audiology.Constants.LOUD_LEVEL_INDEX])
            {
                return;
            }
            // Writes the levels directly, bypassing the SoftLevel property's rule that turns
            // values below 45 into 40, so a soft level of 42 is kept as 42 here.
            m_targetInputs.SoftLevel = inputLevels[Zenrovio.Hia.Audiology.Constants.SOFT_LEVEL_INDEX];
            m_targetInputs.AverageLevel = inputLevels[Zenrovio.Hia.Audiology.Constants.AVERAGE_LEVEL_INDEX];
            m_targetInputs.LoudLevel = inputLevels[Zenrovio.Hia.Audiology.Constants.LOUD_LEVEL_INDEX];

            // Recalculates even when RefreshTargetOnInputChange is off.
            Refresh();
        }

        /// <summary>
        /// This function updates all the inputs and calculates the current target.
        /// </summary>
        public void Refresh()
        {
            if (m_currentFittingRule == null)
            {
                return;
            }

            // The target type must be set before calculating, because the fitting rule reads
            // DesiredTargetType from the inputs.
            RefreshTargetType();

            CalculateTarget();
        }

        private void CalculateTarget()
        {
            if (m_targetInputs == null || m_targetData == null)
            {
                throw new AudiologyException("Target Inputs or Target Data can not be null");
            }

            if (m_currentFittingRule == null)
            {
                throw new AudiologyException("We must have a valid fitting rules to calculate targets");
            }

            // The equality test means only the Info level traces here; a switch set to Verbose
            // writes nothing.
            if (m_targetGenerationSwitch.Level == TraceLevel.Info)
            {
                Trace.Write("FittingFormula: ");
                Trace.WriteLine(FittingRule);
                Trace.WriteLine(m_targetInputs.TargetInputsDump());
            }

            // The rule writes its results into m_targetData, and the display curves below are
            // derived from that data.
            m_currentFittingRule.CalculateTarget(m_targetInputs, m_targetData, _fittingRuleGenerator);
            if (m_targetGenerationSwitch.Level == TraceLevel.Info)
            {
                Trace.WriteLine(m_targetData.TargetDataDump());
            }

            // For the NAL nonlinear rule on the Roxo group, the rule builds its own display
            // targets on DISPLAY_FREQUENCIES. Every other combination goes through the generator.
            if (m_currentFittingRule.FittingFormula == FittingFormula.NALNonlinear
                && m_targetInputs.ProductFamilyGroup == ProductFamilyGroup.Roxo)
            {
                m_targetOutputCurves = ((NALNonLinearRule)m_currentFittingRule).GetDisplayTargets(Constants.DISPLAY_FREQUENCIES);
            }
            else
            {
                m_targetOutputCurves = _fittingRuleGenerator.GetDisplayCurves(m_targetInputs, m_targetData, m_currentFittingRule);
            }

        }

        /// <summary>
        /// This function is used to set the target type [CouplerGain, SFG, SPLoutput]. Since we have two different calls to the fitting rule,
        /// this function ensures that the proper target type is requested. This function was created to recreate the old logic, where we cold also
        /// override the target type and also, it was more convenient.
        /// </summary>
        private void RefreshTargetType()
        {
            if (m_targetInputs == null)
            {
                throw new AudiologyException("Target Inputs cannot be null");
            }

            // The four outcomes: Prescription with TwoCC gives CouplerGain, Prescription with any
            // other coupler gives Spl, other modes with TwoCC give IreConverterGain, and other
            // modes with any other coupler give IreConverterOutput.
            TargetType type = TargetType.CouplerGain; //Default value that can be overridden

            if (m_targetInputs.Mode == TargetMode.Prescription)
            {
                type = (m_targetInputs.Coupler == Coupler.TwoCC) ? TargetType.CouplerGain : TargetType.Spl;
            }
            else
            {
                type = (m_targetInputs.Coupler == Coupler.TwoCC) ? TargetType.IreConverterGain : TargetType.IreConverterOutput;
            }

            m_targetInputs.DesiredTargetType = type;
        }

        private void UpdateFittingRuleGenerator()
        {
            // The choice depends on both the firmware and the current formula, so this must run
            // again after either changes; both setters that change them call it.
            switch (ProductFamily.ToFirmware())
            {
                case Firmware.Roxo:
                    _fittingRuleGenerator = new RoxoTargetVisitor(m_targetInputs.FrequencySetProvider);
                    break;
                case Firmware.Tatra:
                    // Competitive-fit formulas use the same generator on Tatra and on the Tesla
                    // group of firmwares.
                    if (FittingRule.IsCompetitiveFit())
                    {
                        _fittingRuleGenerator = new CompetitiveFitTatraTargetVisitor(m_targetInputs.FrequencySetProvider);
                    }
                    else
                    {
                        if (ProductFamily.IsTopazOneProductFamily() || ProductFamily.IsTopazTwoProductFamily())
                        {
                            _fittingRuleGenerator = new TatraTopazOneAndTwoTargetVisitor(m_targetInputs.FrequencySetProvider);
                        }
                        else
                        {
                            _fittingRuleGenerator = new TatraTargetVisitor(m_targetInputs.FrequencySetProvider);
                        }
                    }
                    break;
                case Firmware.Tesla:
                case Firmware.ClayII:
                case Firmware.BigBen:
                    if (FittingRule.IsCompetitiveFit())
                    {
                        _fittingRuleGenerator = new CompetitiveFitTatraTargetVisitor(m_targetInputs.FrequencySetProvider);
                    }
                    else
                    {
                        // Only this branch passes the logging flag, and it then exposes the
                        // visitor's log through TargetGenerationLog.
                        _fittingRuleGenerator = new TeslaTargetVisitor(m_targetInputs.FrequencySetProvider, _enableTargetGenerationLogging);

                        TargetGenerationLog = ((TeslaTargetVisitor)_fittingRuleGenerator).TargetGenerationLog;
                    }
                    break;
                default:
                    // Any firmware not listed above throws. The message reports the product family
                    // group rather than the firmware.
                    throw new AudiologyException(Invariant($"Unknown product family group: {this.ProductFamilyGroup}"));
            }
        }
        #endregion Methods

        #region Debug
        public string GetDebugString()
        {
            // Returns only the inputs dump followed by a line break; target data is not included.
            var targetInputsString = new StringBuilder();
            targetInputsString.AppendLine(m_targetInputs.TargetInputsDump());
            return targetInputsString.ToString();
        }
        #endregion
    }
}
