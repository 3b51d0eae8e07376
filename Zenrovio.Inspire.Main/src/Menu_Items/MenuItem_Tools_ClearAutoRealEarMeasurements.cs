/*
 * Offers a menu command that clears AutoRealEar measurements on chosen ears. A side is eligible
 * only when its instrument exists, can talk to a live device, and has a measurement manager that
 * reports Length mode; these checks drive both EnabledState and the sides offered in the dialog.
 * Action shows a modal dialog. On OK it clears the measurement and deletes the saved graph image
 * for each chosen side, all inside a single undo transaction. RemovedState hides the item outside
 * full mode, without AutoRealEar support or network scanning, without a bound fitting, or when the
 * active view lacks the feature.
 */
using System;
using System.Windows;
using InspireStringEnums;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.AutoRealEar;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Menu_Items
{
    public class MenuItem_Tools_ClearAutoRealEarMeasurements : IRemovableCommand
    {
        /// <summary>
        /// Returns false when the side has no instrument or no live link. A null measurement
        /// manager makes the null-conditional yield null, which does not equal Length, so that case
        /// also returns false.
        /// </summary>
        private bool RightSideEligibleForReset()
        {
            FittingInstrument rightInstrument = CurrentViewManager.Instance.BoundFittingState.FittingDataManager.GetInstrument(Side.Right);
            if (rightInstrument.Instrument != null && rightInstrument.CanCommunicateWithLiveInstrument)
            {
                AutoRealEarMeasurementDataManager rightAutoRealEarMeasurementDataManager = rightInstrument.AutoRealEarMeasurementDataManager;
                return rightAutoRealEarMeasurementDataManager?.GetRealEarMeasurementMode() == RealEarMode.Length;
            }
            return false;
        }

        private bool LeftSideEligibleForReset()
        {
            FittingInstrument leftInstrument = CurrentViewManager.Instance.BoundFittingState.FittingDataManager.GetInstrument(Side.Left);
            if (leftInstrument.Instrument != null && leftInstrument.CanCommunicateWithLiveInstrument)
            {
                AutoRealEarMeasurementDataManager leftAutoRealEarMeasurementDataManager = leftInstrument.AutoRealEarMeasurementDataManager;
                return leftAutoRealEarMeasurementDataManager?.GetRealEarMeasurementMode() == RealEarMode.Length;
            }
            return false;
        }

        private string GetClearAutoRealEarMeasurementWarningText()
        {
            return UITranslator.GetString(InspireStringKeys.AutoRealEar_ClearAutoRealEarMeasurementWarningText);
        }

        public void Action()
        {
            // The dialog is created first so that the view model's close callback can capture it.
            WPFDialog dialog = new WPFDialog() { ShowSystemMenu = false, ResizeMode = ResizeMode.NoResize};

            // Example: if only the right ear qualifies, eligibleSides holds Right, and the left
            // checkbox is both unavailable and disabled.
            SideHelper eligibleSides = new SideHelper();
            if (RightSideEligibleForReset())
            {
                eligibleSides.Add(Side.Right);
            }
            if (LeftSideEligibleForReset())
            {
                eligibleSides.Add(Side.Left);
            }

            ClearRealEarMeasurementView realEarMeasurementView = new ClearRealEarMeasurementView();
            // Availability and enabled state come from the same eligibility check, so the user can
            // pick only sides that passed it.
            ClearRealEarMeasurementViewModel clearRealEarMeasurementVM = new ClearRealEarMeasurementViewModel(() => dialog.PerformClose())
            {
                RightSideAvailable = eligibleSides.IsSideIncluded(Side.Right),
                LeftSideAvailable = eligibleSides.IsSideIncluded(Side.Left),
                RightSideEnabled = eligibleSides.IsSideIncluded(Side.Right),
                LeftSideEnabled = eligibleSides.IsSideIncluded(Side.Left),
                ClearAutoRealEarMeasurementWarningText = GetClearAutoRealEarMeasurementWarningText()
            };

            realEarMeasurementView.DataContext = clearRealEarMeasurementVM;
            dialog.Content = realEarMeasurementView;

            // The same joined label serves as the dialog title and the undo transaction name, and
            // it matches DisplayString.
            String valueToTranslate = UITranslator.GetString(InspireStringKeys.AutoRealEar_ClearAutoRealEarMeasurementWizardContextMenuText) 
                + " " + UITranslator.GetString(InspireStringKeys.GRAPHING_DATALEGENDVALUENAME_AUTO_REAL_EAR);
            dialog.Title = valueToTranslate;
            dialog.ShowDialog();

            // Any result other than OK, including closing the window, leaves the measurements
            // untouched.
            if (clearRealEarMeasurementVM.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    TrackData.TrackAutoRealEarClearDataOkClicked();
                    // Grouping every side's clear into one transaction lets both ears be undone
                    // together. The finally block ends the transaction even when a clear throws.
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(valueToTranslate, clearRealEarMeasurementVM.GetClearSide());
                    // SingleSideIterator yields each single side in the chosen set, so a Both
                    // choice runs the loop body once per ear.
                    foreach (Side side in new SideHelper(clearRealEarMeasurementVM.GetClearSide()).SingleSideIterator)
                    {
                        // Each link of the chain is checked on every pass. A side whose instrument
                        // or manager is missing is skipped without error.
                        if (CurrentViewManager.Instance != null && 
                            CurrentViewManager.Instance.BoundFittingState != null && 
                            CurrentViewManager.Instance.BoundFittingState.FittingDataManager != null)
                        {
                            FittingInstrument fittingInstrument = CurrentViewManager.Instance.BoundFittingState.FittingDataManager.GetInstrument(side);
                            if (fittingInstrument != null && fittingInstrument.AutoRealEarMeasurementDataManager != null)
                            {
                                fittingInstrument.AutoRealEarMeasurementDataManager.ClearAutoRealEarMeasurement();
                                AutoRealEarViewModel.DeleteMeasurementGraphAndLegendPng(side);
                            }
                        }
                    }
                }
                finally
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                }
            }
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringKeys.AutoRealEar_ClearAutoRealEarMeasurementWizardContextMenuText) 
                + " " + UITranslator.GetString(InspireStringKeys.GRAPHING_DATALEGENDVALUENAME_AUTO_REAL_EAR);
        }

        /// <summary>
        /// A missing bound fitting disables the item before the side checks, which read through
        /// BoundFittingState. Otherwise, either eligible ear enables the item.
        /// </summary>
        public int EnabledState()
        {
            if (CurrentViewManager.Instance.BoundFittingState == null)
            {
                return (int)MenuStateEnum.UncheckedDisabled;
            }
            
            if (RightSideEligibleForReset() || LeftSideEligibleForReset())
            {
                return (int)MenuStateEnum.UncheckedEnabled;
            }
            
            return (int)MenuStateEnum.UncheckedDisabled;
        }

        public int CheckedState()
        {
            return ((int)MenuStateEnum.UncheckedDisabled);
        }

        public int RadioState()
        {
            return ((int)MenuStateEnum.UncheckedDisabled);
        }

        /// <summary>
        /// The checks run in order, and the first failure removes the item. AutoRealEar stays
        /// offered when either the office system supports it or Verifit network scanning is on.
        /// </summary>
        public int RemovedState()
        {
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return ((int)MenuStateEnum.Removed);
            }

            AutoRealEarAccessUserPreferencesFacade autoRealEarAccessUserPreferencesFacade = new AutoRealEarAccessUserPreferencesFacade();
            if (!OfficeSystemManager.CurrentRoot.SupportsAutoRealEar && !autoRealEarAccessUserPreferencesFacade.ScanNetworkForVerifits)
            {
                return ((int)MenuStateEnum.Removed);
            }

            if (CurrentViewManager.Instance.BoundFittingState == null)
            {
                return ((int)MenuStateEnum.Removed);
            }

            // An active view that is not an IFittingView is treated the same as one that lacks the
            // measurement feature.
            IFittingView fittingView = AppController.Instance.ActiveView as IFittingView;
            if (fittingView == null || !fittingView.SupportsFeature(FittingFeatures.AutoRealEarRealEarMeasurement))
            {
                return ((int)MenuStateEnum.Removed);
            }

            return ((int)MenuStateEnum.Keep);
        }
    }
}
