/*
 * Lets the user clear the stored data log on the left and/or right hearing instrument of the bound
 * fitting. Both EnabledState and Action call the two per-side eligibility checks, and these read
 * the CurrentViewManager singleton's bound fitting state afresh on each call. Action builds a
 * modal dialog whose view model starts with the eligible sides and a warning text. Only when the
 * view model reports Yes does it clear each side the user chose, through that side's data log
 * manager. RemovedState returns 1 when the application is not in full mode, and 0 otherwise.
 */
using System;
using System.Text;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_Tools_ResetDataLog: IRemovableCommand, ICommand
    {
        #region Constructors
        public MenuItem_Tools_ResetDataLog()
        {
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Returns true if the hearing instrument (right side) is currently capable of clearing its
        /// data log.
        /// </summary>
        private bool RightSideEligibleForReset()
        {
            // Without a bound fitting there is no instrument to ask, so the side counts as
            // ineligible.
            if (CurrentViewManager.Instance.BoundFittingState == null)
                return false;

            FittingInstrument instrument = CurrentViewManager.Instance.BoundFittingState.FittingDataManager.GetInstrument(Side.Right);
            // The data log manager must allow clearing before anything else is checked. After
            // that, only a "DataLogEnabled" position of exactly 0 makes the side ineligible.
            if (instrument.DataLogSideManager.CanClearDataLog)
            {
                IAudiologyInstrument audiologyInstrument = instrument.Instrument;
                // Without an audiology instrument the adjustment cannot be read, so
                // CanClearDataLog alone decides and the side is eligible.
                if (audiologyInstrument == null)
                    return true;
                // A null adjustment gives a null position through the cast and the
                // null-conditional. A null or non-zero position makes the side eligible: position
                // 1 returns true, while position 0 falls through to false.
                int? position = ((IPositionAdjustment)audiologyInstrument.Adjustments["DataLogEnabled"])?.Position;
                if ((position == null) || (position != 0))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if the hearing instrument (left side) is currently capable of clearing its
        /// data log.
        /// </summary>
        private bool LeftSideEligibleForReset()
        {
            // Applies the same rules as RightSideEligibleForReset, but to Side.Left.
            if (CurrentViewManager.Instance.BoundFittingState == null)
                return false;

            FittingInstrument instrument = CurrentViewManager.Instance.BoundFittingState.FittingDataManager.GetInstrument(Side.Left);
            if (instrument.DataLogSideManager.CanClearDataLog)
            {
                IAudiologyInstrument audiologyInstrument = instrument.Instrument;
                if (audiologyInstrument == null)
                    return true;
                int? position = ((IPositionAdjustment)audiologyInstrument.Adjustments["DataLogEnabled"])?.Position;
                if ((position == null) || (position != 0))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Starts with the generic "indicators will be cleared" string. It swaps in the
        /// type-translator variant only when a bound instrument has the TypeTranslatorList feature.
        /// </summary>
        private string GetResetDataLogWarningText()
        {
            string warningText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLogTab_DataLogIndicatorsWillBeCleared);

            if (CurrentViewManager.Instance.BoundFittingState == null)
            {
                return warningText;
            }

            FittingInstrument fittingLeftSide = CurrentViewManager.Instance.BoundFittingState.FittingDataManager.GetInstrument(Side.Left);
            FittingInstrument fittingRightSide = CurrentViewManager.Instance.BoundFittingState.FittingDataManager.GetInstrument(Side.Right);

            // The left instrument wins. The right one is used only when the left side has none, so
            // a single instrument decides the text.
            var audiologyInstrument = fittingLeftSide.Instrument ?? fittingRightSide.Instrument;
            if (audiologyInstrument != null)
            {
                if (audiologyInstrument.Has(AudiologyFeature.TypeTranslatorList))
                {
                    warningText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TypeTranslatorDataLog_DataLogIndicatorsWillBeCleared);
                }
            }

            return warningText;
        }
        #endregion

        #region IMenuCommand interface members


        public void Action()
        {
            WPFDialog dlg = new WPFDialog();
            dlg.ShowSystemMenu = false;
            dlg.ResizeMode = System.Windows.ResizeMode.NoResize;

            // Collects only the sides that pass the eligibility checks, so an ineligible side is
            // never offered for clearing.
            SideHelper enabledSides = new SideHelper();
            if (RightSideEligibleForReset())
                enabledSides.Add(Side.Right);
            if (LeftSideEligibleForReset())
                enabledSides.Add(Side.Left);

            ResetDataLogView view = new ResetDataLogView();

            // The close callback lets the view model shut the dialog. For each side, the available
            // and enabled flags both start equal to that side's eligibility.
            ResetDataLogViewModel vm = new ResetDataLogViewModel(() => dlg.PerformClose())
            {
                RightSideAvailable = enabledSides.IsSideIncluded(Side.Right),
                LeftSideAvailable = enabledSides.IsSideIncluded(Side.Left),
                RightSideEnabled = enabledSides.IsSideIncluded(Side.Right),
                LeftSideEnabled = enabledSides.IsSideIncluded(Side.Left),
                ResetDataLogWarningText = GetResetDataLogWarningText(),
            };
            view.DataContext = vm;
            dlg.Content = view;
            dlg.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Toolbox_MenuItems_ResetDataLog);

            dlg.ShowDialog();

            // Any result other than Yes leaves both data logs untouched.
            if (vm.DialogResult != Framework.Communications.DialogResult.Yes)
                return;

            // GetClearSide gives the sides chosen in the dialog, and SingleSideIterator walks them
            // one side at a time.
            foreach (var side in new SideHelper(vm.GetClearSide()).SingleSideIterator)
            {
                // The fitting state is looked up again and null-checked for each side, instead of
                // reusing what was read before the dialog opened.
                if (CurrentViewManager.Instance != null && CurrentViewManager.Instance.BoundFittingState?.FittingDataManager != null)
                {
                    FittingInstrument fittingInstrument = CurrentViewManager.Instance.BoundFittingState.FittingDataManager.GetInstrument(side);
                    if (fittingInstrument?.DataLogSideManager != null)
                    {
                        fittingInstrument.DataLogSideManager.ClearDataLog(true);
                    }
                }
            }
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Toolbox_MenuItems_ResetDataLog);
        }

        /// <summary>
        /// Returns 1 only when the active view is a fitting view that supports DataLogging and at
        /// least one side is eligible. Otherwise it returns 0, for example outside a fitting view
        /// or when both sides fail their checks.
        /// </summary>
        public int EnabledState()
        {
            IFittingView view = AppController.Instance.ActiveView as IFittingView;

            // See if it's in a fitting view and that data log is supported
            if (view != null && view.SupportsFeature(FittingFeatures.DataLogging))
            {
                // and one of the sides is capable of being cleared (they could both be performed simultaneously)
                if (RightSideEligibleForReset() || LeftSideEligibleForReset())
                    return 1;   // it's enabled
            }

            return 0;   // it's disabled
        }

        public int CheckedState()
        {
            return (int) STATES.CHK_OFF;
        }

        public int RadioState()
        {
            return (int) STATES.RADIO_OFF;
        }
        public int RemovedState()
        {
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        #endregion
    }
}
