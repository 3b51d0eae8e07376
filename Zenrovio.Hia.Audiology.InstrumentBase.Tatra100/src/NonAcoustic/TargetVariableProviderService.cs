/*
 * GetTarget checks its inputs and loads a fresh TargetManager through
 * InitializeTargetManagerFromTargetVariableProvider. It then asks the instrument for creation
 * parameters, overrides their environment, and converts the resulting target to the provider's
 * view mode. The initializer sets every manager value inside one StartTransaction and
 * EndTransaction pair. GetBestFitPreferencesFromVariableProvider stands apart and reads only
 * provider values.
 */
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    /// <summary>
    /// Builds targets and best-fit preferences from the values an
    /// <see cref="INonAcousticTargetMatchVariableProvider"/> reads from the client record and
    /// fitting settings.
    /// </summary>
    public static class TargetVariableProviderService
    {
        /// <summary>
        /// Builds the target of a memory for the given environment and fitting formula. Returns null
        /// when there is no provider or instrument, or when the audiogram is not valid for the
        /// instrument's side and the formula.
        /// </summary>
        public static Target GetTarget(IAudiologyInstrument instrument, int memoryIndex, MemoryEnvironment memoryEnvironment, FittingFormula fittingFormula, INonAcousticTargetMatchVariableProvider targetVariableProvider)
        {
            // A missing provider or instrument gives null rather than an exception, so callers
            // must check the result.
            if (targetVariableProvider == null || instrument == null)
            {
                return null;
            }

            // The side is read once and used both to validate the audiogram and to pick the
            // per-side settings.
            Side instrumentSide = instrument.Side;
            // An audiogram that is not valid for this side and formula gives no target, and no
            // manager is built.
            if (!targetVariableProvider.Audiogram.Valid(instrumentSide, fittingFormula))
            {
                return null;
            }

            // A new manager is built on each call, so no settings carry over from an earlier
            // target.
            TargetManager targetManager = new TargetManager(false);
            InitializeTargetManagerFromTargetVariableProvider(targetVariableProvider, fittingFormula, instrumentSide, targetManager);

            // Whether binaural correction applies is decided by the instrument from the side the
            // provider's fitting supports.
            bool isBinauralCorrectionToBeApplied = instrument.IsBinauralCorrectionToBeAppliedToTarget(targetVariableProvider.FittingSupportedSide);
            // The instrument builds the parameters for this memory index, and the environment
            // passed in then replaces theirs.
            TargetCreationParameters tcp = instrument.ConstructTargetCreationParameters(memoryIndex, isBinauralCorrectionToBeApplied);
            tcp.MemoryEnvironment = memoryEnvironment;

            // The manager decides the mode of the target it returns, which may not match the
            // provider's view mode.
            Target target = targetManager.GetTarget(tcp);

            // The target is shown in the provider's view mode (peak or RMS).
            if (target.Mode == TargetMode.Peak && targetVariableProvider.ViewMode == ViewMode.RMS)
            {
                // For example, a Peak target with an RMS view becomes Rms, and Refresh is called
                // after the mode change.
                target.Mode = TargetMode.Rms;
                target.Refresh();
            }
            else if (target.Mode == TargetMode.Rms && targetVariableProvider.ViewMode == ViewMode.Peak)
            {
                target.Mode = TargetMode.Peak;
                target.Refresh();
            }

            // Pairs that already match (Peak with Peak, Rms with RMS) come back unchanged.
            return target;
        }

        /// <summary>
        /// Best-fit preferences of a side as the provider holds them.
        /// </summary>
        public static BestFitPreferences GetBestFitPreferencesFromVariableProvider(INonAcousticTargetMatchVariableProvider targetVariableProvider, Side side)
        {
            // TargetFit is always true, and IncludeMaxOutput is the only value here not read per
            // side.
            return new BestFitPreferences()
            {
                TargetFit = true,
                DesiredReserveGain = targetVariableProvider.GetDesiredReserveGain(side),
                IncludeMaxOutput = targetVariableProvider.IncludeMaxOutput,
                DefaultDigitalVCRange = targetVariableProvider.GetDefaultDigitalVCRange(side),
                ExperienceManagerLevel = targetVariableProvider.GetExperienceManagerLevel(side),
                ExperienceManagerLevelChangeType = targetVariableProvider.GetExperienceManagerChangeType(side),
                PediatricGroup = targetVariableProvider.GetPediatricGroup(side),
                BestFitFitting = targetVariableProvider.GetBestFitFitting(side)
            };
        }

        /// <summary>
        /// Copies the provider's client, level and acoustic-transform settings of a side into the
        /// target manager, with the given fitting formula.
        /// </summary>
        public static void InitializeTargetManagerFromTargetVariableProvider(INonAcousticTargetMatchVariableProvider targetVariableProvider, FittingFormula fittingFormula, Side side, TargetManager targetManager)
        {
            // Every setter below runs inside the transaction opened here and closed by the last
            // line.
            targetManager.StartTransaction();

            // The audiogram and the client-wide values are not tied to a side, while the fitting
            // formula is set only for the given side.
            targetManager.Audiogram = targetVariableProvider.Audiogram;
            targetManager.SetFittingFormula(side, fittingFormula);
            targetManager.AirBoneGapPercent = targetVariableProvider.AirBoneGapPercent;
            targetManager.BinauralCorrection = targetVariableProvider.BinauralCorrection;
            targetManager.SoftInputLevel = targetVariableProvider.SoftInputLevel;
            targetManager.AverageInputLevel = targetVariableProvider.AverageInputLevel;
            targetManager.LoudInputLevel = targetVariableProvider.LoudInputLevel;
            targetManager.BirthDate = targetVariableProvider.BirthDate;
            targetManager.Gender = targetVariableProvider.Gender;
            targetManager.ClientType = targetVariableProvider.ClientType;
            targetManager.InputStimulus = targetVariableProvider.InputStimulus;
            targetManager.Coupler = targetVariableProvider.Coupler;
            // CROS fitting is read for this side but stored in a single manager flag.
            targetManager.IsCrosFitting = targetVariableProvider.GetIsCrosFitting(side);

            // RECD group for one side: the procedure, the custom curve and whether it is used, the
            // measured curve, and both model errors.
            targetManager.SetAcousticTrnfrmProcRECD(side, targetVariableProvider.GetAcousticTrnfrmProcRECD(side));
            targetManager.SetCustomRECDCurve(side, targetVariableProvider.GetCustomRECDCurve(side));
            targetManager.SetUsingCustomRecdData(side, targetVariableProvider.GetUsingCustomRecdData(side));
            targetManager.SetMeasuredRECDCurve(side, targetVariableProvider.GetMeasuredRECDCurve(side));
            targetManager.SetAdvancedRealEarModelError(side, targetVariableProvider.GetAdvancedRealEarModelError(side));
            targetManager.SetAutoRealEarModelError(side, targetVariableProvider.GetAutoRealEarModelError(side));

            // REUG group for one side: the procedure, the custom curve and its use flag, and the
            // auto REM curve with its use flag.
            targetManager.SetAcousticTrnfrmProcREUG(side, targetVariableProvider.GetAcousticTrnfrmProcREUG(side));
            targetManager.SetCustomReugCurve(side, targetVariableProvider.GetCustomReugCurve(side));
            targetManager.SetUsingCustomReugData(side, targetVariableProvider.GetUsingCustomReugData(side));
            targetManager.SetCustomReugForAutoREMCurve(side, targetVariableProvider.GetCustomReugForAutoREMCurve(side));
            targetManager.SetUsingCustomReugForAutoREMData(side, targetVariableProvider.GetUsingCustomReugForAutoREMData(side));

            // ABR group for one side: whether ABR is used, the nHL to eHL setting, and the custom
            // conversion curve.
            targetManager.SetUsingABR(side, targetVariableProvider.GetUsingABR(side));
            targetManager.SetABR_nHL_eHL(side, targetVariableProvider.GetABR_nHL_eHL(side));
            targetManager.SetCustomnHLToeHLConversionCurve(side, targetVariableProvider.GetCustomNHLToEHLConversionCurve(side));

            // The transaction is closed only after every setting above has been assigned.
            targetManager.EndTransaction();
        }
    }
}
