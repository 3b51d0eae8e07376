using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// Owns one TargetSideWrapper and one TargetInputs per ear, keyed by Side.Right and Side.Left
    /// only. Side.Both is used only for change notification and is never a key here. Instances
    /// subscribe to the ReserveGainGridManager singleton, so Dispose must be called, or the
    /// singleton keeps this object reachable and keeps raising its events.
    /// </summary>
    public class TargetManager : IDisposable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TargetManager"/> class.
        /// </summary>
        /// <param name="enableTargetGenerationLogging">if set to <c>true</c> [enable target generation logging].</param>
        public TargetManager(bool enableTargetGenerationLogging = false)
        {
            // The flag has to be stored before BuildTargetManager runs, because the side wrappers
            // are built from it and cannot see a later change.
            _enableTargetGenerationLogging = enableTargetGenerationLogging;
            BuildTargetManager();
        }

        /// <summary>
        /// Builds the per-side wrappers and inputs of the target manager.
        /// </summary>
        private void BuildTargetManager()
        {
            m_sidesChangedInTransaction = new Dictionary<Side, bool>(2);
            m_softLevelsBeforeRaise = new Dictionary<Side, int>(2);
            // Only Right and Left are added, so every per-side getter and setter throws
            // KeyNotFoundException for any other Side value, including Side.Both.
            m_targetWrappers = new Dictionary<Side, TargetSideWrapper>(2) { { Side.Right, new TargetSideWrapper(Side.Right, _enableTargetGenerationLogging) }, { Side.Left, new TargetSideWrapper(Side.Left, _enableTargetGenerationLogging) } };
            // Each side starts with a vent option of -1 and an unknown receiver type, so
            // AcousticOptionWithVent is never null before the first GetTarget. GetTarget may later
            // set it to null from its parameters.
            m_targetInputs = new Dictionary<Side, TargetInputs>(2)
            {
                {Side.Right, new TargetInputs {
                    AcousticOptionWithVent = new AcousticOptionWithVent(-1, RICReceiverTypeEnum.Unknown) }},
                {Side.Left, new TargetInputs {AcousticOptionWithVent = new AcousticOptionWithVent(-1, RICReceiverTypeEnum.Unknown) }}};
            // This goes through the binaural setter, so it needs m_targetInputs already built
            // above. The default birth date is seventy years before construction and is the same
            // on both sides until the caller sets it.
            BirthDate = DateTime.Now.AddYears(-70);

            // This handler is removed again in Dispose. Any reserve grid change is reported as a
            // change on both sides.
            ReserveGainGridManager.Instance.ReserveGainGridValuesChanged += Instance_ReserveGainGridValuesChanged;
        }

        #endregion // Constructors;



        #region TargetManager Events

        /// <summary>
        /// Occurs when [left target changed].
        /// </summary>
        public event LeftTargetChangedHandler LeftTargetChanged;

        /// <summary>
        /// Occurs when [right target changed].
        /// </summary>
        public event RightTargetChangedHandler RightTargetChanged;



        #endregion // TargetManager Events;

        #region Properties

        #region Advanced fitting things

        /// <summary>
        /// Gets the advanced real ear model error.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public Curve GetAdvancedRealEarModelError(Side side)
        {
            return m_targetInputs[side].AdvancedRealEarModelError;
        }

        /// <summary>
        /// Sets the advanced real ear model error.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">The value.</param>
        public void SetAdvancedRealEarModelError(Side side, Curve value)
        {
            m_targetInputs[side].AdvancedRealEarModelError = value;
        }

        /// <summary>
        /// Gets the auto real ear model error.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public Curve GetAutoRealEarModelError(Side side)
        {
            return m_targetInputs[side].AutoRealEarModelError;
        }

        /// <summary>
        /// Sets the auto real ear model error.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">The value.</param>
        public void SetAutoRealEarModelError(Side side, Curve value)
        {
            m_targetInputs[side].AutoRealEarModelError = value;
        }

        /// <summary>
        /// Gets the measured recd curve.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public Curve GetMeasuredRECDCurve(Side side)
        {
            return m_targetInputs[side].MeasuredRECDCurve;
        }

        /// <summary>
        /// Sets the measured recd curve.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">The value.</param>
        public void SetMeasuredRECDCurve(Side side, Curve value)
        {
            m_targetInputs[side].MeasuredRECDCurve = value;
        }

        /// <summary>
        /// Gets the custom recd curve.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public Curve GetCustomRECDCurve(Side side)
        {
            return m_targetInputs[side].CustomRecdCurve;
        }

        /// <summary>
        /// Sets the custom recd curve.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">The value.</param>
        public void SetCustomRECDCurve(Side side, Curve value)
        {
            m_targetInputs[side].CustomRecdCurve = value;
        }

        /// <summary>
        /// Gets the custom n h l to e hl conversion curve.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public Curve GetCustomnHLToeHLConversionCurve(Side side)
        {
            return m_targetInputs[side].CustomnHLToeHLConversionCurve;
        }

        /// <summary>
        /// Sets the custom n h l to e hl conversion curve.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">The value.</param>
        public void SetCustomnHLToeHLConversionCurve(Side side, Curve value)
        {
            m_targetInputs[side].CustomnHLToeHLConversionCurve = value;
        }

        /// <summary>
        /// Determines whether [is using custom recd data] [the specified side].
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns>
        ///   <c>true</c> if [is using custom recd data] [the specified side]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsUsingCustomRecdData(Side side)
        {
            return m_targetInputs[side].UsingCustomRecdData;
        }

        /// <summary>
        /// Sets the custom recd data.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetUsingCustomRecdData(Side side, bool value)
        {
            m_targetInputs[side].UsingCustomRecdData = value;
        }

        /// <summary>
        /// Gets the custom reug curve.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public Curve GetCustomReugCurve(Side side)
        {
            return m_targetInputs[side].CustomReugCurve;
        }

        /// <summary>
        /// Sets the custom reug curve.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">The value.</param>
        public void SetCustomReugCurve(Side side, Curve value)
        {
            m_targetInputs[side].CustomReugCurve = value;
        }

        /// <summary>
        /// Determines whether [is using custom reug data] [the specified side].
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns>
        ///   <c>true</c> if [is using custom reug data] [the specified side]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsUsingCustomReugData(Side side)
        {
            return m_targetInputs[side].UsingCustomReugData;
        }

        /// <summary>
        /// Sets the using custom reug data.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetUsingCustomReugData(Side side, bool value)
        {
            m_targetInputs[side].UsingCustomReugData = value;
        }

        /// <summary>
        /// Gets the reug curve to use for auto real ear model.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public Curve GetCustomReugForAutoREMCurve(Side side)
        {
            return m_targetInputs[side].CustomReugForAutoREMCurve;
        }

        /// <summary>
        /// Sets the reug curve to use for auto real ear model.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">The value.</param>
        public void SetCustomReugForAutoREMCurve(Side side, Curve value)
        {
            m_targetInputs[side].CustomReugForAutoREMCurve = value;
        }

        /// <summary>
        /// Determines whether [is using custom reug for automatic REM data] [the specified side].
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns>
        ///   <c>true</c> if [is using custom reug for automatic REM data] [the specified side]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsUsingCustomReugForAutoREMData(Side side)
        {
            return m_targetInputs[side].UsingCustomReugForAutoREMData;
        }

        /// <summary>
        /// Sets the using custom reug for automatic rem data.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetUsingCustomReugForAutoREMData(Side side, bool value)
        {
            m_targetInputs[side].UsingCustomReugForAutoREMData = value;
        }

        /// <summary>
        /// Gets the reserve gain.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public int GetReserveGain(Side side)
        {
            return m_targetInputs[side].ReserveGain;
        }

        /// <summary>
        /// Sets the reserve gain.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">The value.</param>
        public void SetReserveGain(Side side, int value)
        {
            m_targetInputs[side].ReserveGain = value;
        }

        /// <summary>
        /// Sets the fitting formula.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="ff">The ff.</param>
        public void SetFittingFormula(Side side, FittingFormula ff)
        {
            m_targetWrappers[side].FittingFormula = ff;
        }

        /// <summary>
        /// Gets the fitting formula.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public FittingFormula GetFittingFormula(Side side)
        {
            return m_targetWrappers[side].FittingFormula;
        }

        /// <summary>
        /// Sets the acoustic trnfrm proc recd.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">The value.</param>
        public void SetAcousticTrnfrmProcRECD(Side side, Acoustic_Transform_Procedures value)
        {
            m_targetWrappers[side].AcousticTrnFormRECD = value;
        }

        /// <summary>
        /// Gets the acoustic trnfrm proc recd.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public Acoustic_Transform_Procedures GetAcousticTrnfrmProcRECD(Side side)
        {
            return m_targetWrappers[side].AcousticTrnFormRECD;
        }

        /// <summary>
        /// Sets the acoustic trnfrm proc reug.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">The value.</param>
        public void SetAcousticTrnfrmProcREUG(Side side, Acoustic_Transform_Procedures value)
        {
            m_targetWrappers[side].AcousticTrnFormREUG = value;
        }

        /// <summary>
        /// Gets the acoustic trnfrm proc reug.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public Acoustic_Transform_Procedures GetAcousticTrnfrmProcREUG(Side side)
        {
            return m_targetWrappers[side].AcousticTrnFormREUG;
        }

        /// <summary>
        /// Uses the zenrovio LTASS
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetUseZenrovioLTASS(Side side, bool value)
        {
            m_targetWrappers[side].UseZenrovioLTASS = value;
        }

        /// <summary>
        /// Uses the zenrovio roll high and low frequency roll off.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetUseZenrovioRollHighAndLowFrequencyRollOff(Side side, bool value)
        {
            m_targetWrappers[side].UseZenrovioRollHighAndLowFrequencyRollOff = value;
        }

        /// <summary>
        /// Uses the zenrovio compression thresholds.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetUseZenrovioCompressionThresholds(Side side, bool value)
        {
            m_targetWrappers[side].UseZenrovioCompressionThresholds = value;
        }

        /// <summary>
        /// Sets the ab r_n h l_e hl.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">The value.</param>
        public void SetABR_nHL_eHL(Side side, ABR_nHL_eHL value)
        {
            m_targetWrappers[side].ABR_nHL_eHL = value;
        }

        /// <summary>
        /// Gets the ab r_n h l_e hl.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        public ABR_nHL_eHL GetABR_nHL_eHL(Side side)
        {
            return m_targetWrappers[side].ABR_nHL_eHL;
        }

        /// <summary>
        /// Sets the using abr.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetUsingABR(Side side, bool value)
        {
            m_targetWrappers[side].UsingABR = value;
        }

        /// <summary>
        /// Determines whether [is using abr] [the specified side].
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns>
        ///   <c>true</c> if [is using abr] [the specified side]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsUsingABR(Side side)
        {
            return m_targetWrappers[side].UsingABR;
        }

        #endregion // Advanced fitting things;
        #region Binaural Members

        /// <summary>
        /// Gets the binaural.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="getValuePerSide">The get value per side.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1800:DoNotCastUnnecessarily",
            Justification = "False positive.")]
        private static T GetBinaural<T>(GetValuePerSide<T> getValuePerSide)
        {
            T right = getValuePerSide(Side.Right);
            T left = getValuePerSide(Side.Left);

            // The getter reads both sides but returns only the right value. If the two sides
            // differ, the left value is dropped. Callers of the binaural properties therefore see
            // the right ear's input.
            return right;
        }

        /// <summary>
        /// Sets the binaural.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="setValuePerSide">The set value per side.</param>
        /// <param name="value">The value.</param>
        private static void SetBinaural<T>(SetValuePerSide<T> setValuePerSide, T value)
        {
            // Right is written before left. Both sides always get the same value, and no change
            // notification is raised.
            setValuePerSide(Side.Right, value);
            setValuePerSide(Side.Left, value);
        }

        private Client_Type GetClientType(Side side) { return m_targetInputs[side].ClientType; }
        private void SetClientType(Side side, Client_Type value) { m_targetInputs[side].ClientType = value; }

        /// <summary>
        /// Gets or sets the type of the client.
        /// </summary>
        /// <value>
        /// The type of the client.
        /// </value>
        public Client_Type ClientType
        {
            get { return GetBinaural(GetClientType); }
            set { SetBinaural(SetClientType, value); }
        }

        private void SetGenderType(Side side, Gender value) { m_targetInputs[side].Gender = value; }
        private Gender GetGenderType(Side side) { return m_targetInputs[side].Gender; }

        /// <summary>
        /// Gets or sets the type of the gender.
        /// </summary>
        /// <value>
        /// The type of the gender.
        /// </value>
        public Gender Gender
        {
            get { return GetBinaural(GetGenderType); }
            set { SetBinaural(SetGenderType, value); }
        }

        private InputStimulus GetInputStimulus(Side side) { return m_targetInputs[side].InputStimulus; }
        private void SetInputStimulus(Side side, InputStimulus value) { m_targetInputs[side].InputStimulus = value; }

        /// <summary>
        /// Gets or sets the input stimulus.
        /// </summary>
        /// <value>
        /// The input stimulus.
        /// </value>
        public InputStimulus InputStimulus
        {
            get { return GetBinaural(GetInputStimulus); }
            set { SetBinaural(SetInputStimulus, value); }
        }

        private int GetSoftLevel(Side side)
        {
            return m_targetInputs[side].SoftLevel;
        }

        private void SetSoftLevel(Side side, int value)
        {
            m_targetInputs[side].SoftLevel = value;
        }

        private int GetAverageLevel(Side side)
        {
            return m_targetInputs[side].AverageLevel;
        }

        private void SetAverageLevel(Side side, int value)
        {
            m_targetInputs[side].AverageLevel = value;
        }

        private int GetLoudLevel(Side side)
        {
            return m_targetInputs[side].LoudLevel;
        }

        private void SetLoudLevel(Side side, int value)
        {
            m_targetInputs[side].LoudLevel = value;
        }

        private int GetBinauralCorrection(Side side)
        {
            return m_targetInputs[side].BinauralCorrection;
        }

        private void SetBinauralCorrection(Side side, int value)
        {
            m_targetInputs[side].BinauralCorrection = value;
        }

        private double GetAirBoneGapPercent(Side side)
        {
            return m_targetInputs[side].AirBoneGapPercent;
        }

        private void SetAirBoneGapPercent(Side side, double value)
        {
            m_targetInputs[side].AirBoneGapPercent = value;
        }

        private Coupler GetCoupler(Side side)
        {
            return m_targetInputs[side].Coupler;
        }

        private void SetCoupler(Side side, Coupler value)
        {
            m_targetInputs[side].Coupler = value;
        }

        private TargetMode GetTargetMode(Side side)
        {
            return m_targetInputs[side].Mode;
        }

        private void SetTargetMode(Side side, TargetMode value)
        {
            m_targetInputs[side].Mode = value;
        }

        private DateTime GetBirthDate(Side side)
        {
            return m_targetInputs[side].BirthDate;
        }

        private void SetBirthDate(Side side, DateTime value)
        {
            m_targetInputs[side].BirthDate = value;

        }

        private NalLimiting GetLimiting(Side side)
        {
            return m_targetInputs[side].Limiting;
        }

        private void SetLimiting(Side side, NalLimiting value)
        {
            m_targetInputs[side].Limiting = value;
        }

        /// <summary>
        /// Gets or sets the average input level.
        /// </summary>
        /// <value>
        /// The average input level.
        /// </value>
        public int AverageInputLevel
        {
            get { return GetBinaural(GetAverageLevel); }
            set { SetBinaural(SetAverageLevel, value); }
        }

        /// <summary>
        /// Gets or sets the loud input level.
        /// </summary>
        /// <value>
        /// The loud input level.
        /// </value>
        public int LoudInputLevel
        {
            get { return GetBinaural(GetLoudLevel); }
            set { SetBinaural(SetLoudLevel, value); }
        }

        /// <summary>
        /// Gets or sets the soft input level.
        /// </summary>
        /// <value>
        /// The soft input level.
        /// </value>
        public int SoftInputLevel
        {
            get { return GetBinaural(GetSoftLevel); }
            set { SetBinaural(SetSoftLevel, value); }
        }

        /// <summary>
        /// Gets or sets the coupler.
        /// </summary>
        /// <value>
        /// The coupler.
        /// </value>
        public Coupler Coupler
        {
            get { return GetBinaural(GetCoupler); }
            set { SetBinaural(SetCoupler, value); }
        }

        /// <summary>
        /// Gets or sets the birth date.
        /// </summary>
        /// <value>
        /// The birth date.
        /// </value>
        public DateTime BirthDate
        {
            // Reads return the right ear's birth date, even if a per-side path has changed the
            // left one.
            get { return GetBinaural(GetBirthDate); }
            set { SetBinaural(SetBirthDate, value); }

        }

        /// <summary>
        /// Gets or sets the binaural correction.
        /// </summary>
        /// <value>
        /// The binaural correction.
        /// </value>
        public int BinauralCorrection
        {
            get { return GetBinaural(GetBinauralCorrection); }
            set { SetBinaural(SetBinauralCorrection, value); }
        }

        /// <summary>
        /// Gets or sets the limiting.
        /// </summary>
        /// <value>
        /// The limiting.
        /// </value>
        public NalLimiting Limiting
        {
            get { return GetBinaural(GetLimiting); }
            set { SetBinaural(SetLimiting, value); }
        }

        /// <summary>
        /// Gets or sets the air bone gap percent.
        /// </summary>
        /// <value>
        /// The air bone gap percent.
        /// </value>
        public double AirBoneGapPercent
        {
            get { return GetBinaural(GetAirBoneGapPercent); }
            set { SetBinaural(SetAirBoneGapPercent, value); }
        }

        /// <summary>
        /// Gets or sets the target mode. Applies to the targets.
        /// </summary>
        /// <value>
        /// The target mode.
        /// </value>
        public TargetMode Mode
        {
            get { return GetBinaural(GetTargetMode); }
            set { SetBinaural(SetTargetMode, value); }
        }



        #endregion // Binaural Members;

        /// <summary>
        /// Gets or sets the audiogram.
        /// </summary>
        /// <value>
        /// The audiogram.
        /// </value>
        public Audiogram Audiogram
        {
            get { return m_audiogram; }
            // This is the only shown setter that raises a change notification. The per-side and
            // binaural setters only store values, so listeners hear about them only through this
            // setter or the reserve grid event.
            set
            {
                m_audiogram = value;
                // After Dispose has set m_targetWrappers to null, assigning an audiogram rebuilds
                // the wrappers and inputs. That throws away all earlier per-side settings and
                // subscribes to the reserve grid again.
                if (m_targetWrappers == null)
                {
                    BuildTargetManager();
                }

                // Both wrappers get the same instance that is stored in m_audiogram, not a copy.
                // Changes made to it later through either wrapper are also seen here.
                m_targetWrappers[Side.Left].Audiogram = value;
                m_targetWrappers[Side.Right].Audiogram = value;

                // Raises the Side.Both notification. Inside a transaction both sides are marked,
                // and the events are raised when EndTransaction runs.
                OnTargetChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is cros fitting.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is cros fitting; otherwise, <c>false</c>.
        /// </value>
        public bool? IsCrosFitting { get; set; }

        #endregion // Properties;

        #region Methods

        /// <summary>
        /// Gets the maximum gain for the given configuration.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="useBinauralCorrection">if set to <c>true</c> [use binaural correction].</param>
        /// <param name="channels">The channels.</param>
        /// <param name="style">The style.</param>
        /// <param name="productFamily">The product family</param>
        /// <param name="shellCode">The shell code.</param>
        /// <param name="frequencySetProvider">The frequency set provider</param>
        /// <returns></returns>
        public Target GetMaxGainTarget(Side side, bool useBinauralCorrection, int channels, Style style, ProductFamily productFamily, ShellCode shellCode, IFrequencySetProvider frequencySetProvider)
        {
            // tempData is the stored TargetInputs for this side, not a copy. The user-set values
            // overridden below are saved here and put back in the finally block.
            TargetSideWrapper tsw = m_targetWrappers[side];
            TargetInputs tempData = m_targetInputs[side];
            var savedAverageLevel = tempData.AverageLevel;
            var savedSoftLevel = tempData.SoftLevel;
            var savedReserveGain = tempData.ReserveGain;
            var savedMode = tempData.Mode;
            var savedInputStimulus = tempData.InputStimulus;
            FittingFormula savedFittingFormula = tsw.FittingFormula;
            tempData.Style = style;
            tempData.OpenEar = false;
            tempData.AverageLevel = 70;
            tempData.SoftLevel = 50;
            tempData.Channels = channels;
            // A 501 shell gets 14 units of reserve gain and every other shell gets 10, whatever
            // value was set through SetReserveGain.
            tempData.ReserveGain = (shellCode == ShellCode.Shell_501) ? 14 : 10;
            tempData.CouplerTargetType = CouplerTargetType.UseReserveGain;
            tempData.UsingBinCorretion = useBinauralCorrection;
            tempData.Mode = TargetMode.Gain;
            // Matrix rank offsets are turned on only while the max gain target is built. The
            // finally block turns them off again, even if building throws.
            tempData.ApplyOffsetsForMatrixRank = true;

            try
            {
                tempData.InputStimulus = (productFamily.ToFirmware() == Firmware.Zeta)
                    ? InputStimulus.Speech // Zeta always uses speech.
                    : InputStimulus.Composite;
                tempData.ProductFamily = productFamily;
                tempData.FrequencySetProvider = frequencySetProvider;
                // This can throw NotImplementedException for a 501 style that is not BTE13 or
                // BTE312. The finally block still runs and puts the saved values back.
                InitializeBTEReceiverPartName(style, productFamily, tempData);
                tsw.TargetInputs = tempData;

                // DSLv5 Adult is changed to Pediatrics on the wrapper itself for this max gain
                // target only. The finally block puts the saved formula back.
                if (tsw.FittingFormula == FittingFormula.DSLv5Adult)
                {
                    tsw.FittingFormula = FittingFormula.DSLv5Pediatrics;
                }

                // The target is read while the offsets are on. Any work done lazily after this
                // returns would see them off again.
                return tsw.Target;
            }
            finally
            {
                tempData.ApplyOffsetsForMatrixRank = false;
                tempData.AverageLevel = savedAverageLevel;
                tempData.SoftLevel = savedSoftLevel;
                tempData.ReserveGain = savedReserveGain;
                tempData.Mode = savedMode;
                tempData.InputStimulus = savedInputStimulus;
                tsw.FittingFormula = savedFittingFormula;
                // The inputs are assigned again so that the wrapper picks up the change to the
                // offsets flag, not just the field change.
                tsw.TargetInputs = tempData;
            }
        }

        /// <summary>
        /// Sets a receiver part name only for 501 shell styles on families that are not Zeta. In
        /// every other case the name is left empty.
        /// </summary>
        private static void InitializeBTEReceiverPartName(Style style, ProductFamily productFamily, TargetInputs targetInputData)
        {
            // The name is cleared first, so a name from an earlier call cannot leak into a family
            // or style that returns early.
            targetInputData.ReceiverPartName = string.Empty;
            if (productFamily.ToFirmware() == Firmware.Zeta)
            {
                // Default part name is used for Zeta
                return;
            }

            // Styles whose shell is not 501 keep the empty name. The exception in the default case
            // below can only be reached for a style that maps to shell 501 but is neither BTE13
            // nor BTE312.
            if (style.StyleToShellCode() != ShellCode.Shell_501)
            {
                return;
            }

            switch (style)
            {
                case Style.BTE13:

                    // The branches are tested in order, and the first family test that matches
                    // wins. A family that satisfies more than one test gets the earlier name.
                    if (productFamily.IsTopazOneProductFamily() ||
                        productFamily.IsTopazTwoProductFamily() ||
                        productFamily.IsTopazThreeProductFamily() ||
                        productFamily.IsOpalOneProductFamily() ||
                        productFamily.IsOpalTwoProductFamily())
                    {
                        targetInputData.ReceiverPartName = "EZ_33AE015-001_PWR_M13";
                    }
                    else if (productFamily.IsImpalaProductFamily() ||
                             productFamily.IsIbexProductFamily() ||
                             productFamily.IsIbexMandarinProductFamily())
                    {
                        targetInputData.ReceiverPartName = "EP_37AM015M_Diamond_PowerBTE13";
                    }
                    else if (productFamily.IsJaguarProductFamily())
                    {
                        targetInputData.ReceiverPartName = "EP_E50DA028_Jackson_BTE13";
                    }
                    else if (productFamily.IsTeslaBasedWirelessProductFamily() ||
                             productFamily.IsKuduOrNewtProductFamily())
                    {
                        targetInputData.ReceiverPartName = "NP5_E50DA012_Lyon_BTE13_Earhook";
                    }
                    else if (productFamily.IsFaraday())
                    {
                        targetInputData.ReceiverPartName = "NP5-BT-NFMI_RAB32057_Paris_BTE13_Earhook";
                    }
                    else
                    {
                        targetInputData.ReceiverPartName = "EP_GD31440_Diamond_BTE13";
                    }

                    break;

                case Style.BTE312:

                    if (productFamily.IsTeslaBasedWirelessProductFamily() ||
                        productFamily.IsKuduOrNewtProductFamily())
                    {
                        targetInputData.ReceiverPartName = "NP5_RAB31761_Kiev_BTE312_Earhook";
                    }
                    else if (productFamily.IsHopper())
                    {
                        targetInputData.ReceiverPartName = "NP5-BT-E50DA012_Rome_BTE312r_Earhook";
                    }
                    else
                    {
                        targetInputData.ReceiverPartName = "EZ_GD31440_Diamond_BTE312";
                    }
                    break;

                default:
                    throw new NotImplementedException("Style not supported " + style);
            }
        }

        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <param name="targetSide"></param>
        /// <param name="useBinauralCorrection"></param>
        /// <param name="channels"></param>
        /// <param name="style"></param>
        /// <param name="fitDepth"></param>
        /// <param name="productFamily"></param>
        /// <param name="earHook"></param>
        /// <param name="transducerType"></param>
        /// <param name="frequencySetProvider"></param>
        /// <param name="acousticOptionWithVent">The acoustic option with vent.</param>
        /// <param name="memoryEnvironment">The memory environment.</param>
        /// <param name="receiverPartName">Name of the receiver part.</param>
        /// <returns></returns>
        public Target GetTarget(Side targetSide, bool useBinauralCorrection, int channels, Style style, FitDepth fitDepth, ProductFamily productFamily, AcousticPlumbingItem earHook, Transducer_Type transducerType, IFrequencySetProvider frequencySetProvider, 
            IAcousticOption acousticOptionWithVent = null, MemoryEnvironment memoryEnvironment = MemoryEnvironment.Telephone, string receiverPartName = "")
        {
            // Max2CCGainAllowed, ApplySpatialHearingOffsets, IsWidebandOCL and
            // ApplySteepHighFrequencyRollOff are not set here, so this overload passes their
            // default values.
            var targetData = new TargetCreationParameters
            {
                Side = targetSide,
                UseBinauralCorrection = useBinauralCorrection,
                NumberOfChannels = channels,
                Style = style,
                FitDepth = fitDepth,
                ProductFamily = productFamily,
                AcousticPlumbingItem = earHook,
                TransducerType = transducerType,
                AcousticOptionWithVent = acousticOptionWithVent,
                MemoryEnvironment = memoryEnvironment,
                ReceiverPartName = receiverPartName,
                FrequencySetProvider = frequencySetProvider
            };

            return GetTarget(targetData);
        }

        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <param name="targetCreationParameters">The target creation parameters.</param>
        /// <returns></returns>
        public Target GetTarget(TargetCreationParameters targetCreationParameters)
        {
            #region Check for valid sides

            // Side.Both and any other value are rejected here, before any state is changed.
            if (targetCreationParameters.Side != Side.Left && targetCreationParameters.Side != Side.Right)
            {
                throw (new AudiologyException("Unable to get target on any side other than left or right"));
            }

            #endregion // Check for valid sides;

            #region Check for cros fit side audiogram

            // A null Audiogram gives a null copy, and the next call on that copy then throws
            // NullReferenceException, so an audiogram must be assigned first. The copy protects
            // the stored audiogram from being changed by the combining step.
            Audiogram audiogram = Audiogram?.CopyAudiogram();

            #region Combined Audiogram

            FittingFormula leftFF = m_targetWrappers[Side.Left].FittingFormula;
            FittingFormula rightFF = m_targetWrappers[Side.Right].FittingFormula;
            AudiogramCurve rightAudiogram = audiogram.GetATLOrBoneThresholdCurve(Side.Right, rightFF);
            AudiogramCurve leftAudiogram = audiogram.GetATLOrBoneThresholdCurve(Side.Left, leftFF);

            // When both ears are similar under their formulas, both wrappers get the same combined
            // copy. When they are not, the wrappers keep whatever they had before. That may still
            // be a combined copy from an earlier call, because this branch does not put the
            // original audiogram back.
            if (AudiogramProcessor.AreAudiogramsSimilar(rightAudiogram, leftAudiogram, rightFF, leftFF))
            {
                // Combining is done with the right ear's formula only.
                AudiogramProcessor.CombinedAudiogram(audiogram, rightAudiogram, leftAudiogram, rightFF);
                m_targetWrappers[Side.Left].Audiogram = audiogram;
                m_targetWrappers[Side.Right].Audiogram = audiogram;
            }

            #endregion // Combined Audiogram;

            #endregion // Check for cros fit side audiogram;

            // This is the stored per-side object, changed in place. GetMaxGainTarget puts back the
            // user-set values it overrides, such as InputStimulus, ReserveGain, AverageLevel and
            // SoftLevel.
            TargetInputs tempData = m_targetInputs[targetCreationParameters.Side];

            // A soft level that the previous call raised by 5 for this side is put back first,
            // unless it has been set to another value since.
            int softLevelBeforeRaise;
            if (m_softLevelsBeforeRaise.TryGetValue(targetCreationParameters.Side, out softLevelBeforeRaise) &&
                tempData.SoftLevel == softLevelBeforeRaise + 5)
            {
                tempData.SoftLevel = softLevelBeforeRaise;
            }
            m_softLevelsBeforeRaise.Remove(targetCreationParameters.Side);

            tempData.UsingBinCorretion = targetCreationParameters.UseBinauralCorrection;
            tempData.ProductFamily = targetCreationParameters.ProductFamily;
            tempData.Style = targetCreationParameters.Style;
            tempData.FitDepth = targetCreationParameters.FitDepth;
            tempData.Channels = targetCreationParameters.NumberOfChannels;
            tempData.MemoryEnvironment = targetCreationParameters.MemoryEnvironment;
            // This replaces the default vent option from the constructor, possibly with null.
            tempData.AcousticOptionWithVent = targetCreationParameters.AcousticOptionWithVent;
            tempData.Earhook = targetCreationParameters.AcousticPlumbingItem;
            tempData.TransducerTypeDSLIO_v5 = targetCreationParameters.TransducerType;
            tempData.ReceiverPartName = targetCreationParameters.ReceiverPartName;
            tempData.FrequencySetProvider = targetCreationParameters.FrequencySetProvider;
            tempData.BinauralType = targetCreationParameters.UseBinauralCorrection ? Binaural_Type.Binaural : Binaural_Type.Monaural;
            tempData.Max2ccGainAllowed = targetCreationParameters.Max2CCGainAllowed;
            tempData.ApplySpatialHearingOffsets = targetCreationParameters.ApplySpatialHearingOffsets;
            tempData.IsWidebandOCL = targetCreationParameters.IsWidebandOCL;
            tempData.ApplySteepHighFrequencyRollOff = targetCreationParameters.ApplySteepHighFrequencyRollOff;

            // The vent option is checked before the earhook. If neither is given, the ear is
            // treated as closed.
            if (targetCreationParameters.AcousticOptionWithVent != null)
            {
                tempData.OpenEar = targetCreationParameters.AcousticOptionWithVent.IsOpen;
            }
            else if (targetCreationParameters.AcousticPlumbingItem != null)
            {
                tempData.OpenEar = targetCreationParameters.AcousticPlumbingItem.IsOpen;
            }
            else
            {
                tempData.OpenEar = false;
            }

            tempData.CouplerTargetType = CouplerTargetType.NoReserveGain;
            // A null IsCrosFitting counts as not a cros fitting.
            tempData.IsCrosFitting = IsCrosFitting ?? false;

            TargetSideWrapper tsw = m_targetWrappers[targetCreationParameters.Side];
            // Later changes to InputLevels are made through tsw.TargetInputs after this
            // assignment. The wrapper must already hold tempData, or those changes would go to an
            // object it no longer uses.
            tsw.TargetInputs = tempData;

            if (CommonFunctions.IsMusicMECO(tsw.TargetInputs.MemoryEnvironment, tsw.TargetInputs.ProductFamily))
            {
                // Music settings on matching families use the fixed levels 50, 65 and 80. These
                // stay on the stored inputs for later calls.
                tsw.TargetInputs.InputLevels = new[] { 50, 65, 80 };
            }

            // The check on the level before raising it means the soft level is raised only when
            // the soft level plus 5 still stays below the moderate level. For example, 50 and 65
            // become 55 and 65.
            if (ShouldApply5dBThresholdOffset(tempData.MemoryEnvironment, tempData.ProductFamily))
            {
                int softLevel = tsw.TargetInputs.InputLevels[Constants.SOFT_LEVEL_INDEX];
                int averageLevel = tsw.TargetInputs.InputLevels[Constants.AVERAGE_LEVEL_INDEX];

                if (Corrections.CanSoftLevelBeRaisedBy5AndStayBelowModerateLevel(softLevel, averageLevel))
                {
                    // A new array is built so that the array held before is not changed in place.
                    // Index 0 is taken to be the soft level, matching SOFT_LEVEL_INDEX above.
                    int[] inputLevels = tempData.InputLevels.Select(x => x).ToArray();
                    inputLevels[0] += 5;
                    // The raised array stays on the stored inputs, so the returned target keeps
                    // it when it is refreshed. The level it was raised from is kept, and the next
                    // call starts from that level again.
                    m_softLevelsBeforeRaise[targetCreationParameters.Side] = softLevel;
                    tsw.TargetInputs.InputLevels = inputLevels;
                }
            }

            return tsw.Target;
        }

        /// <summary>
        /// True for Vivante or newer firmware in phone or external mic communication environments,
        /// or when receiving a stream from a non-acoustic environment. From Theta up to Vivante,
        /// coil or loop environments also count. Older firmware always returns false.
        /// </summary>
        private static bool ShouldApply5dBThresholdOffset(MemoryEnvironment memoryEnvironment, ProductFamily productFamily)
        {
            Firmware firmware = productFamily.ToFirmware();

            if (firmware.IsGreaterThanOrEqualTo(Firmware.Vivante))
            {
                switch (memoryEnvironment)
                {
                    case MemoryEnvironment.Telephone:
                    case MemoryEnvironment.PassthroughExternalMicCommunication:
                        return true;
                }

                return memoryEnvironment.IsReceiveStreamFromNonAcousticEnvironment();
            }

            return firmware.IsGreaterThanOrEqualTo(Firmware.Theta) &&
                   (memoryEnvironment.IsCoilOrLoopEnvironment() || memoryEnvironment.IsReceiveStreamFromNonAcousticEnvironment());
        }

        /// <summary>
        /// Called when [target changed].
        /// </summary>
        private void OnTargetChanged()
        {
            OnTargetChanged(Side.Binaural);
        }

        /// <summary>
        /// Called when [target changed].
        /// </summary>
        /// <param name="targetSide">Side of the target.</param>
        private void OnTargetChanged(Side targetSide)
        {
            #region In Transaction

            // Inside a transaction the side is only recorded, and the events are raised when
            // EndTransaction runs.
            if (m_inTransaction)
            {
                switch (targetSide)
                {
                    case Side.Left:
                        if (m_sidesChangedInTransaction.ContainsKey(Side.Left))
                        {
                            m_sidesChangedInTransaction[Side.Left] = true;
                        }
                        else
                        {
                            m_sidesChangedInTransaction.Add(Side.Left, true);
                        }

                        break;
                    case Side.Right:
                        if (m_sidesChangedInTransaction.ContainsKey(Side.Right))
                        {
                            m_sidesChangedInTransaction[Side.Right] = true;
                        }
                        else
                        {
                            m_sidesChangedInTransaction.Add(Side.Right, true);
                        }

                        break;
                    case Side.Binaural:
                        // Both is stored as two entries, Right and Left. EndTransaction then
                        // raises each side on its own and never raises Both.
                        if (m_sidesChangedInTransaction.ContainsKey(Side.Right))
                        {
                            m_sidesChangedInTransaction[Side.Right] = true;
                        }
                        else
                        {
                            m_sidesChangedInTransaction.Add(Side.Right, true);
                        }

                        if (m_sidesChangedInTransaction.ContainsKey(Side.Left))
                        {
                            m_sidesChangedInTransaction[Side.Left] = true;
                        }
                        else
                        {
                            m_sidesChangedInTransaction.Add(Side.Left, true);
                        }

                        break;
                }

                return;
            }

            #endregion // In Transaction;

            // The handlers are run one after another. An exception thrown by the left handler
            // stops the right one from being raised.
            switch (targetSide)
            {
                case Side.Left:
                    if (LeftTargetChanged != null)
                    {
                        LeftTargetChanged(this, EventArgs.Empty);
                    }
                    break;
                case Side.Right:
                    if (RightTargetChanged != null)
                    {
                        RightTargetChanged(this, EventArgs.Empty);
                    }
                    break;
                case Side.Binaural:
                    if (LeftTargetChanged != null)
                    {
                        LeftTargetChanged(this, EventArgs.Empty);
                    }
                    if (RightTargetChanged != null)
                    {
                        RightTargetChanged(this, EventArgs.Empty);
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles the ReserveGainGridValuesChanged event of the Instance control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Instance_ReserveGainGridValuesChanged(object sender, EventArgs e)
        {
            OnTargetChanged();
        }

        #endregion // Methods;

        #region Transactional control

        /// <summary>
        /// Starts the transaction.
        /// </summary>
        public void StartTransaction()
        {
            m_inTransaction = true;
        }

        /// <summary>
        /// Ends the transaction.
        /// </summary>
        public void EndTransaction()
        {
            // The flag is cleared before the events are raised. Changes made by handlers are then
            // reported at once, and are not recorded into the set that is being drained.
            m_inTransaction = false;
            if (m_sidesChangedInTransaction.Count > 0)
            {
                // The keys are copied and the dictionary is cleared before any events are raised.
                // A handler that starts and ends a new transaction therefore cannot change the
                // collection while it is being read.
                var sides = new List<Side>(m_sidesChangedInTransaction.Keys);
                m_sidesChangedInTransaction.Clear();
                foreach (var side in sides)
                {
                    OnTargetChanged(side);
                }
            }
        }

        #endregion // Transactional control;

        #region IDisposable Members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Clearing the events stops later notifications. The per-side inputs are kept, but
            // per-side wrapper calls will throw until an Audiogram assignment rebuilds the state.
            LeftTargetChanged = null;
            RightTargetChanged = null;
            if (m_targetWrappers != null)
            {
                m_targetWrappers.Clear();
                m_targetWrappers = null;
            }
            if (m_sidesChangedInTransaction != null)
            {
                m_sidesChangedInTransaction.Clear();
                m_sidesChangedInTransaction = null;
            }
            // Unsubscribing from the singleton lets this instance be collected. Calling Dispose
            // twice is harmless, because removing a handler that is not attached does nothing.
            ReserveGainGridManager.Instance.ReserveGainGridValuesChanged -= Instance_ReserveGainGridValuesChanged;
        }

        #endregion

        #region Fields

        /// <summary>
        /// A dictionary that represents a list of target wrappers per side.
        /// Key - Side, Value - <see cref="TargetSideWrapper"/>
        /// </summary>
        private Dictionary<Side, TargetSideWrapper> m_targetWrappers;

        /// <summary>
        /// A dictionary where keys represent sides, and value booleans represent if target parameters were changed in a transaction.
        /// </summary>
        private Dictionary<Side, bool> m_sidesChangedInTransaction;

        /// <summary>
        /// Per side, the soft level that GetTarget raised by 5 for its last target.
        /// </summary>
        private Dictionary<Side, int> m_softLevelsBeforeRaise;

        /// <summary>
        ///  The audiogram of a target.
        /// </summary>
        private Audiogram m_audiogram;

        /// <summary>
        /// A dictionary of all of the inputs for the targets for both sides
        /// Key - Side, Value - <see cref="TargetInputs"/>
        /// </summary>
        private Dictionary<Side, TargetInputs> m_targetInputs;

        /// <summary>
        /// A value indicating if target generation logging is enabled.
        /// </summary>
        private bool _enableTargetGenerationLogging;

        #region Transaction Variables

        /// <summary>
        /// A value indicating if target manager is in a transaction.
        /// </summary>
        private bool m_inTransaction;

        #endregion // Transaction Variables;

        /// <summary>
        /// Delegate to pass getter to GetBinaural
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        private delegate T GetValuePerSide<T>(Side side);

        /// <summary>
        /// Delegate to pass setter to SetBinaural
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="side">The side.</param>
        /// <param name="value">The value.</param>
        private delegate void SetValuePerSide<T>(Side side, T value);

        #endregion //Fields;
    }
}
