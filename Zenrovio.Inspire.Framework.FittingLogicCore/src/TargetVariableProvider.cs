/*
 * Answers the target calculation's questions by forwarding each one to one of two sources. Session
 * values such as input levels, client data, coupler and custom curves go straight to the
 * TargetManager, keeping any side argument. Per-side instrument values read the fitting instrument
 * stored for the requested side. Instrument values that take no side, such as Audiogram or
 * ViewMode, come from whichever side FirstNonNullInstrument picks. Nothing is cached, so every
 * read reflects the current state of the instruments and the manager.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.TargetGeneration;
using System;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Supplies target calculation inputs: session-wide values come from the TargetManager,
    /// per-instrument values from the fitting instrument on the requested side.
    /// </summary>
    internal class TargetVariableProvider : INonAcousticTargetMatchVariableProvider
    {
        /// <summary>
        /// Built left then right, in the same order as the constructor arguments, so GetValue(side)
        /// returns the instrument passed for that side. Every per-side member uses the stored
        /// instrument without a null check, so both must be supplied.
        /// </summary>
        private readonly GenericPair<FittingInstrument> _fittingInstruments;
        private TargetManager _targetManager;

        public TargetVariableProvider(FittingInstrument leftFittingInstrument,
                                      FittingInstrument rightFittingInstrument,
                                      TargetManager targetManager)
        {
            _fittingInstruments = new GenericPair<FittingInstrument>(leftFittingInstrument, rightFittingInstrument);
            _targetManager = targetManager;
        }

        /// <summary>
        /// Uses the one side that has an Instrument; when both or neither have one, right is
        /// returned, which may have no Instrument.
        /// </summary>
        private FittingInstrument FirstNonNullInstrument()
        {
            // The lambda ignores its side argument and only tests whether the fitting instrument
            // has an Instrument attached. IsSingleSide then tells whether exactly one side passed.
            Side side = _fittingInstruments.GetTrueSide((instrument, s) => instrument.Instrument != null);
            if (side.IsSingleSide())
            {
                return _fittingInstruments.GetValue(side);
            }

            return _fittingInstruments.GetValue(Side.Right); // For want of a better answer pick right
        }

        public double AirBoneGapPercent { get => _targetManager.AirBoneGapPercent; }
        /// <summary>
        /// Example: with only the left Instrument connected, this and the other side-less
        /// instrument properties (BinauralCorrection, FittingSupportedSide, IncludeMaxOutput,
        /// ViewMode) all read the left fitting instrument, because no side is passed in.
        /// </summary>
        public Audiogram Audiogram { get => FirstNonNullInstrument().Audiogram; }
        public int AverageInputLevel { get => _targetManager.AverageInputLevel; }

        public int BinauralCorrection { get => FirstNonNullInstrument().ModelAndTargetParameters.BinauralCorrection; }
        public DateTime BirthDate { get => _targetManager.BirthDate; }
        public Client_Type ClientType { get => _targetManager.ClientType; }
        public Coupler Coupler { get => _targetManager.Coupler; }
        public Side FittingSupportedSide { get => FirstNonNullInstrument().FittingSupportedSide; }
        public Gender Gender { get => _targetManager.Gender; }
        public ABR_nHL_eHL GetABR_nHL_eHL(Side side) => _targetManager.GetABR_nHL_eHL(side);
        public Acoustic_Transform_Procedures GetAcousticTrnfrmProcRECD(Side side) => _targetManager.GetAcousticTrnfrmProcRECD(side);
        public Acoustic_Transform_Procedures GetAcousticTrnfrmProcREUG(Side side) => _targetManager.GetAcousticTrnfrmProcREUG(side);
        public Curve GetAdvancedRealEarModelError(Side side) => _targetManager.GetAdvancedRealEarModelError(side);
        public Curve GetAutoRealEarModelError(Side side) => _targetManager.GetAutoRealEarModelError(side);

        /// <summary>
        /// Any instrument not supported on both sides is treated as a contralateral best fit.
        /// </summary>
        public BestFitFitting GetBestFitFitting(Side side)
        {
            // Reads the requested side's own fitting instrument rather than
            // FirstNonNullInstrument, so left and right can get different answers.
            if (_fittingInstruments.GetValue(side).FittingSupportedSide != Side.Both)
            {
                return BestFitFitting.ContraLateral;
            }
            else
            {
                return BestFitFitting.Binaural;
            }
        }

        public Curve GetCustomNHLToEHLConversionCurve(Side side) => _targetManager.GetCustomnHLToeHLConversionCurve(side);
        public Curve GetCustomRECDCurve(Side side) => _targetManager.GetCustomRECDCurve(side);
        public Curve GetCustomReugCurve(Side side) => _targetManager.GetCustomReugCurve(side);
        /// <summary>
        /// Best fit preferences belong to each fitting instrument, so left and right may return
        /// different VC ranges, reserve gains, experience levels and pediatric groups.
        /// </summary>
        public int GetDefaultDigitalVCRange(Side side) => _fittingInstruments.GetValue(side).BestFitPreferences.DefaultDigitalVCRange;
        public int GetDesiredReserveGain(Side side) => _fittingInstruments.GetValue(side).BestFitPreferences.DesiredReserveGain;

        public BestFitExperienceLevel GetExperienceManagerLevel(Side side)
        {
            return _fittingInstruments.GetValue(side).BestFitPreferences.ExperienceManagerLevel;
        }

        public ExperienceManagerChangeType GetExperienceManagerChangeType(Side side) 
        {
            return _fittingInstruments.GetValue(side).BestFitPreferences.ExperienceManagerLevelChangeType;
        }

        public FittingFormula GetFittingFormula(Side side) => _targetManager.GetFittingFormula(side);
        /// <summary>
        /// Readiness is read per side, so one side can be ready while the other is not.
        /// </summary>
        public bool GetIsInstrumentReady(Side side) => _fittingInstruments.GetValue(side).IsInstrumentReady;

        /// <summary>
        /// The side argument is ignored: true when either side has a CROS device, so both sides get
        /// the same answer.
        /// </summary>
        public bool GetIsCrosFitting(Side side)
        {
            // Either runs the check for each side. A missing fitting instrument, or one without an
            // Instrument, counts as not CROS. Example: with a CROS device on the right only, a
            // call for the left side still returns true.
            return _fittingInstruments.Either((fi, s) =>
            {
                if (fi == null) return false;
                if (fi.Instrument == null) return false;
                return fi.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros;
            });
        }
        public Curve GetMeasuredRECDCurve(Side side) => _targetManager.GetMeasuredRECDCurve(side);

        public PediatricGroup GetPediatricGroup(Side side)
        {
            return _fittingInstruments.GetValue(side).BestFitPreferences.PediatricGroup;
        }

        public Boolean GetUsingABR(Side side) => _targetManager.IsUsingABR(side);
        public bool GetUsingCustomRecdData(Side side) => _targetManager.IsUsingCustomRecdData(side);
        public bool GetUsingCustomReugData(Side side) => _targetManager.IsUsingCustomReugData(side);
        public bool IncludeMaxOutput { get => FirstNonNullInstrument().BestFitPreferences.IncludeMaxOutput; }
        public InputStimulus InputStimulus { get => _targetManager.InputStimulus; }
        public int LoudInputLevel { get => _targetManager.LoudInputLevel; }

        /// <summary>
        /// Reads the opposite ear's curve from this side's audiogram, so for the left side the
        /// right curve is returned.
        /// </summary>
        public AudiogramCurve GetOtherSideAudiogram(Side side)
        {
            // The curve is taken from the requested side's own audiogram, not from the opposite
            // fitting instrument's audiogram.
            return _fittingInstruments.GetValue(side).Audiogram.GetATLCurve(BestFitter.GetOppositeSide(side));
        }

        public Curve GetCustomReugForAutoREMCurve(Side side) => _targetManager.GetCustomReugForAutoREMCurve(side);
        public bool GetUsingCustomReugForAutoREMData(Side side) => _targetManager.IsUsingCustomReugForAutoREMData(side);
        public int SoftInputLevel { get => _targetManager.SoftInputLevel; }
        public ViewMode ViewMode { get => FirstNonNullInstrument().ModelAndTargetParameters.ViewMode; }
    }
}
