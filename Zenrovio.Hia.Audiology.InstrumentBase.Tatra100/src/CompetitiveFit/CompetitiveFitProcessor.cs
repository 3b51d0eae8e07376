using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.TargetGeneration;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.CompetitiveFit
{
    /// <summary>
    /// Class use to process information to competition instruments.
    /// </summary>
    internal class CompetitiveFitProcessor
    {
        #region Logger

        private static IBasicLog _log;

        /// <summary>
        /// Logger
        /// </summary>
        private static IBasicLog Log
        {
            get
                {
                if (_log == null)
                {
                    _log = BasicLogManager.GetLogger(typeof(CompetitiveFitProcessor));
                }

                return _log;
            }
        }

        #endregion

        /// <summary>
        /// Runs the competitive fit processor to determine whether or not targeting should occur.
        /// </summary>
        /// <param name="audiologyInstrument">The AI instance currently being targeted.</param>
        /// <param name="targetVariableProvider">The variable provider that holds data pertinent to targeting</param>
        /// <returns>True if the targeting occurred, and false otherwise.</returns>
        public static bool DoCompetitiveFitProcessing(IAudiologyInstrument audiologyInstrument, INonAcousticTargetMatchVariableProvider targetVariableProvider)
        {
            FittingFormula formula;

            // For the listed experience level the Elroto formula replaces whatever formula the
            // fitting MDA holds.
            if (isCompetitiveFitElroto(audiologyInstrument))
            {
                formula = FittingFormula.Elroto;
            }
            else
            {
                // The fitting MDA must implement IFittingMdaV1 or this cast throws.
                formula = ((IFittingMdaV1)audiologyInstrument.FittingMDA).FittingFormula;
            }

            return TargetMatchAllUsingCompetitiveFitTarget(audiologyInstrument,
                formula,
                targetVariableProvider);
        }

        /// <summary>
        /// This method will determine if we are targeting for elroto or not.
        /// </summary>
        /// <param name="ai">The AI instance currently being targeted.</param>
        /// <returns>True if the targeting is for Elroto.</returns>
        private static bool isCompetitiveFitElroto(IAudiologyInstrument ai)
        {
            bool returnValue;

            // The experience level counted as the competitive fit depends on the feature: position
            // 5 with Noahlink wireless programming support, otherwise position 3. The adjustment
            // must exist and be an IPositionAdjustment.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.ElrotoNoahlinkWirelessProgrammingSupport))
            {
                returnValue = ((IPositionAdjustment)ai.Adjustments["ExperienceManagerLevel"]).Position == 5;
            }
            else
            {
                returnValue = ((IPositionAdjustment)ai.Adjustments["ExperienceManagerLevel"]).Position == 3;
            }

            return returnValue;
        }

        /// <summary>
        /// Creates a competitive fit target based on the passed in fitting formula
        /// </summary>
        /// <param name="instrument">Instrument to generate the target for</param>
        /// <param name="fittingFormula">The fitting formula that should be used to generate the target</param>
        /// <param name="targetVariableProvider">The object containing data like the audiogram, and HIA settings used to generate a target using the fitting formula</param>
        /// <returns>True if the targeting occurred, and false otherwise.</returns>
        private static bool TargetMatchAllUsingCompetitiveFitTarget(IAudiologyInstrument instrument,
                                   FittingFormula fittingFormula,
                                   INonAcousticTargetMatchVariableProvider targetVariableProvider)
        {
            Side instrumentSide = instrument.Side;
            bool targetingOccurred = false;

            // With no provider or an instrument side not ready, nothing is matched and false is
            // returned.
            if (targetVariableProvider != null && targetVariableProvider.GetIsInstrumentReady(instrumentSide))
            {
                targetingOccurred = DoTargetMatchAll(instrument, fittingFormula, targetVariableProvider, instrumentSide);
            }
            else
            {
                Log.Info("Skipping Memory Target Match because we don't have a valid variable provider");
            }

            return targetingOccurred;
        }

        /// <summary>
        /// This method does the actual targeting:
        ///     Compose target with fitting formula
        ///     Apply best fit to AI
        /// </summary>
        private static bool DoTargetMatchAll(IAudiologyInstrument instrument,
                                   FittingFormula fittingFormula,
                                   INonAcousticTargetMatchVariableProvider targetVariableProvider,
                                   Side instrumentSide)
        {
            bool returnValue = false;

            #region Match Target All

            // The target is always built from the first Normal-environment memory; with no such
            // memory First throws InvalidOperationException.
            var memoriesList = instrument.Memories.Cast<IMemory>().Where(memory => memory.MemoryEnvironment == MemoryEnvironment.Normal).ToList();

            var target = GetCompetitiveFitTarget(instrument, memoriesList.First().MemoryIndex, fittingFormula, targetVariableProvider);

            if (target != null)
            {
                Log.Info("Starting a target match all due to experience manager level change");
                var bestFitService = new BestFitService();
                var bestFitPreferences = TargetVariableProviderService.GetBestFitPreferencesFromVariableProvider(targetVariableProvider, instrumentSide);
                // Marks the best fit as a formula update with a directionality change, which the
                // best-fit preferences carry into the match.
                bestFitPreferences.ExperienceManagerLevelChangeType = ExperienceManagerChangeType.TargetFormulaUpdateWithDirectionalityChange;
                // The other side's audiogram is passed so the best fit can take the opposite ear
                // into account.
                bestFitService.BestFitStarNormalAndApplyEnvironments(instrument, target, bestFitPreferences, targetVariableProvider.GetOtherSideAudiogram(instrumentSide));
                returnValue = true;
                Log.Info("Ending a competitive fit target match all");
            }
            else
            {
                Log.Info("Competitive fit target match all is not processing due to a null target. This is most likely because there isn't a valid audiogram within the TargetManager object.");
            }

            #endregion
            return returnValue;
        }
    
        /// <summary>
        /// Use to get the competitive fit target based on the instrument scope.
        /// </summary>
        /// <param name="instrument">Audiology instrument object</param>
        /// <param name="starNormalMemoryIndex">memory index</param>
        /// <param name="fittingFormula">Fitting formula for the provider</param>
        /// <param name="targetVariableProvider">Target variable provider</param>
        /// <returns>Competitive fit target object</returns>
        public static Target GetCompetitiveFitTarget(IAudiologyInstrument instrument, int starNormalMemoryIndex, FittingFormula fittingFormula, INonAcousticTargetMatchVariableProvider targetVariableProvider)
        {
            Log.Info("Generating a competitive fit target.");
            return TargetVariableProviderService.GetTarget(instrument, starNormalMemoryIndex, MemoryEnvironment.Normal, fittingFormula, targetVariableProvider);
        }
    }
}
