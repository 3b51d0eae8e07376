/*
 * Runs the best-fit part of the auto-fit wizard. For the requested sides it sets each instrument's
 * fitting formula and best-fits it, unless that instrument was already best-fit in the factory,
 * and then posts a result text per side. PerformWork does the fitting inside an undo transaction:
 * one binaural transaction for both ears, or the instrument's own transaction for a single ear.
 * _WasBestFitInFactory carries the outcome from the fitting code to the reporting code. When the
 * step is built with _HasInitialFitBeenRun set, the constructor calls Run for each single side of
 * the current side, and PerformWork only posts the complete text.
 */
using System.Collections.Generic;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Main.Autofit
{
    public class BestFitWizardStep : UIBlockingWizardStep
    {
        /// <summary>
        /// Chooses the default and per-instrument fitting formula. In BestFitInstrument it also
        /// picks between the full adult best fit and the initialize-only path.
        /// </summary>
        readonly PediatricGroup _PediatricGroup;
        /// <summary>
        /// Set once at construction; when true, PerformWork fits nothing and reports each side as
        /// complete.
        /// </summary>
        readonly bool _HasInitialFitBeenRun;
        /// <summary>
        /// Reset to true at the start of each PerformWork and cleared when an instrument is
        /// best-fit here. After a binaural run it is true when at least one ear kept its factory
        /// fit.
        /// </summary>
        bool _WasBestFitInFactory;

        public BestFitWizardStep(InspireFittingController controller, PediatricGroup pediatricGroup, bool hasInitialFitBeenRun)
            : base(controller)
        {
            _PediatricGroup = pediatricGroup;
            _HasInitialFitBeenRun = hasInitialFitBeenRun;
            // Run is called once for each single side the iterator yields from the current side,
            // instead of waiting for the wizard to start the step.
            if (_HasInitialFitBeenRun)
            {
                foreach (Side side in FittingController.Model.CurrentSide.GetSingleSideIterator())
                {
                    Run(side);
                }
            }
        }

        /// <summary>
        /// Reports support for every fitting, pediatric group and pre-fitting state; none of the
        /// arguments is read.
        /// </summary>
        public static bool IsSupported(FittingModel fitting, PediatricGroup pediatricGroup, bool isPreFitting)
        {
            return true;
        }

        public enum BestFitResult
        {
            Successful,
            NotAttempted
        }

        /// <summary>
        /// Starts from the selected side minus the sides already best-fit in the factory, then
        /// drops a side whose instrument has CrosBiCrosDeviceType True. The right side is checked
        /// first and its removal returns at once, so when the right instrument matches, the left
        /// one is not examined.
        /// </summary>
        Side GetSelectedSideAndNotFitByBFPro(Side selectedSide)
        {
            selectedSide = selectedSide.RemoveSide(SidesFitByBFPro);
            if (selectedSide.IsSideIncluded(Side.Right))
            {
                FittingInstrument FI = FittingController.Model.FittingDataManager.GetInstrument(Side.Right);
                if (FI != null && FI.Instrument != null && FI.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.True)
                {
                    return selectedSide.RemoveSide(Side.Right);
                }
            }

            if (selectedSide.IsSideIncluded(Side.Left))
            {
                FittingInstrument FI = FittingController.Model.FittingDataManager.GetInstrument(Side.Left);
                if (FI != null && FI.Instrument != null && FI.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.True)
                {
                    return selectedSide.RemoveSide(Side.Left);
                }
            }
            return selectedSide;
        }

        /// <summary>
        /// Asks GetTrueSide which of the right and left instruments have an Instrument attached and
        /// WasBestFitInFactory set; the pair is built right first, left second.
        /// </summary>
        Side SidesFitByBFPro
        {
            get
            {
                return new GenericPair<FittingInstrument>(
                    FittingController.Model.FittingDataManager.GetInstrument(Side.Right),
                    FittingController.Model.FittingDataManager.GetInstrument(Side.Left)).GetTrueSide((fi, fiSide) => fi.Instrument != null && fi.WasBestFitInFactory);
            }
        }

        /// <summary>
        /// Posts the complete text to each side the iterator yields separately, rather than one
        /// update for the combined side.
        /// </summary>
        void UpdateResultsForInitialFitAlreadyCompleted(Side side)
        {
            foreach (Side sideOption in side.GetSingleSideIterator())
            {
                string TextToPublish = UITranslator.GetString(InspireStringKeys.AutoFit_WizardStep_BestFit_Complete);
                UpdateResults(sideOption, TextToPublish);
            }
        }

        protected override void PerformWork(Side side)
        {
            FittingModel fittingModel = FittingController.Model;

            if (_HasInitialFitBeenRun)
            {
                UpdateResultsForInitialFitAlreadyCompleted(side);
                return;
            }

            // Assumes the factory fit is kept until a branch below actually best-fits an
            // instrument.
            _WasBestFitInFactory = true;

            // Default formula with no firmware given, used only to build the undo text; each
            // instrument gets its own formula below.
            FittingFormula defaultFittingFormula = ModelAndTargetParameters.GetDefaultFittingFormula(_PediatricGroup, null);

            SideHelper sidesToRun = new SideHelper(side);

            // Collects every single side of the requested side, so it covers the same sides as
            // sidesToRun; the branches below key off its Side.
            SideHelper filteredOutSides = new SideHelper();
           
            foreach (Side removedSide in sidesToRun.SingleSideIterator)
            {
                filteredOutSides.Add(removedSide);
            }

            // The undo entry text is the best-fit undo text joined to the default formula's undo
            // text with " - ".
            string undoText = BestFitter.BestFitUndoText + " - " + CommonFittingDataFunctions.GetFittingFormulaUndoText(defaultFittingFormula);
            
            // Both ears share one binaural transaction, so the fit of both is grouped under one
            // undo entry.
            if (filteredOutSides.Side == Side.Binaural)
            {
                bool rightBestFitsInFactory = true;
                bool leftBestFitsInFactory = true;
                using (fittingModel.FittingDataManager.CreateBinauralEventTransaction(undoText))
                {
                    foreach (Side singleSide in filteredOutSides.SingleSideIterator)
                    {
                        FittingInstrument instrumentToFit = fittingModel.FittingDataManager.GetInstrument(singleSide);
                        // The formula is worked out from the default for this instrument's own
                        // firmware, but it is applied only when the instrument was not best-fit in
                        // the factory.
                        FittingFormula desiredFormulaForBestFit = CommonFittingDataFunctions.DetermineFittingFormulaForInitialFitOperation(
                                instrumentToFit,
                                _PediatricGroup,
                                ModelAndTargetParameters.GetDefaultFittingFormula(_PediatricGroup, instrumentToFit.Instrument.Definition.AudiologyInstrumentConfig.Firmware));
                        // A factory best fit is left untouched, and only then does that ear's flag
                        // stay true.
                        if (instrumentToFit.WasBestFitInFactory == false)
                        {
                            instrumentToFit.ModelAndTargetParameters.FittingFormula = desiredFormulaForBestFit;
                            BestFitInstrument(instrumentToFit);
                            if (singleSide == Side.Right)
                            {
                                rightBestFitsInFactory = false;
                            }
                            else
                            {
                                leftBestFitsInFactory = false;
                            }
                        }
                    }
                    // True if either ear kept its factory fit; false only when both ears were
                    // best-fit here.
                    _WasBestFitInFactory = (rightBestFitsInFactory || leftBestFitsInFactory);
                }

                // Three outcomes. If neither ear kept its factory fit, both get complete. If the
                // results differ, one ear gets retained and the other complete. If both kept it,
                // both get retained.
                if (!_WasBestFitInFactory)
                {
                    UpdateResults(filteredOutSides.Side, UITranslator.GetString(InspireStringKeys.AutoFit_WizardStep_BestFit_Complete));
                }
                else if (rightBestFitsInFactory != leftBestFitsInFactory)
                {
                    // Example: the right ear factory-fit and the left not gives right retained and
                    // left complete.
                    if (rightBestFitsInFactory)
                    {
                        UpdateResults(Side.Right, UITranslator.GetString(InspireStringKeys.AutoFit_WizardStep_BestFit_Retained_Factory));
                        UpdateResults(Side.Left, UITranslator.GetString(InspireStringKeys.AutoFit_WizardStep_BestFit_Complete));
                    }
                    else
                    {
                        UpdateResults(Side.Right, UITranslator.GetString(InspireStringKeys.AutoFit_WizardStep_BestFit_Complete));
                        UpdateResults(Side.Left, UITranslator.GetString(InspireStringKeys.AutoFit_WizardStep_BestFit_Retained_Factory));
                    }
                }
                else
                {
                    UpdateResults(filteredOutSides.Side, UITranslator.GetString(InspireStringKeys.AutoFit_WizardStep_BestFit_Retained_Factory));
                }
            }

            // binaural will be skipped here
            if (filteredOutSides.IsSingleSide)
            {
                // A single ear uses that instrument's own event transaction instead of the
                // binaural one.
                FittingInstrument instrumentToFit = fittingModel.FittingDataManager.GetInstrument(filteredOutSides.Side);
                using (instrumentToFit.CreateEventTransaction(undoText))
                {
                    if (instrumentToFit.WasBestFitInFactory == false)
                    {
                        FittingFormula desiredFormulaForBestFit = CommonFittingDataFunctions.DetermineFittingFormulaForInitialFitOperation(
                                instrumentToFit,
                                _PediatricGroup,
                                ModelAndTargetParameters.GetDefaultFittingFormula(_PediatricGroup, instrumentToFit.Instrument.Definition.AudiologyInstrumentConfig.Firmware));
                        instrumentToFit.ModelAndTargetParameters.FittingFormula = desiredFormulaForBestFit;
                        BestFitInstrument(instrumentToFit);
                        // Clearing the flag switches the report below from retained to complete.
                        _WasBestFitInFactory = false;
                    }
                } //end using new transaction
                if (_WasBestFitInFactory)
                {
                    UpdateResults(filteredOutSides.Side, UITranslator.GetString(InspireStringKeys.AutoFit_WizardStep_BestFit_Retained_Factory));
                }
                else
                {
                    UpdateResults(filteredOutSides.Side, UITranslator.GetString(InspireStringKeys.AutoFit_WizardStep_BestFit_Complete));
                }
            }

            // Any requested side not covered by filteredOutSides is reported as not requested;
            // when none remains, nothing more is posted.
            sidesToRun.Remove(filteredOutSides.Side);
            if (sidesToRun.Side != Side.None)
            {
                UpdateResults(sidesToRun.Side, UITranslator.GetString(InspireStringKeys.AutoFit_WizardStep_BestFit_Not_Requested));
            }

        }

        /// <summary>
        /// The Adult group runs BestFitAll; every other pediatric group runs only
        /// BestFitInitialize.
        /// </summary>
        void BestFitInstrument(FittingInstrument fittingInstrument)
        {
            if (_PediatricGroup == PediatricGroup.Adult)
            {
                fittingInstrument.BestFitter.BestFitAll(_PediatricGroup, false, true);
            }
            else
            {
                fittingInstrument.BestFitter.BestFitInitialize(_PediatricGroup, true);
            }
        }
    }
}
