/*
 * Shows the modal sound calibration dialog. With a bound fitting, it first disables real-time auto
 * start/stop and creates a real-time restore point. It then gives the dialog the real-time manager
 * and the fitting's supported side. Without a bound fitting, the dialog gets a null manager and
 * Side.None. The finally block disposes the dialog and restores the restore point if one was
 * taken, re-enabling auto start/stop in that case. It also resets the wait cursor set at the
 * start. The item is always enabled, and RemovedState returns 1 outside full mode.
 */
using System.Windows.Forms;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.SoundCalibration;
using Zenrovio.Shared.Controls.WPF;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_Tools_SoundCalibration: IRemovableCommand, ICommand
    {
        #region Construction

        public MenuItem_Tools_SoundCalibration()
        {
        }

        #endregion

        #region IMenuCommand interface members

        public void Action()
        {
            SoundCalibrationDialog dlg = null;

            InspireController.Instance.View.SetCursor(CursorType.WaitCursor);

            RealTimeManager rtMgr = null;
            RealTimeManager.RealTimeRestorePoint restorePoint = null;

            try
            {
                if (CurrentViewManager.Instance.BoundFittingState != null)
                {
                    rtMgr = CurrentViewManager.Instance.BoundFittingState.FittingDataManager.RealTimeManager;

                    CurrentViewManager.Instance.BoundFittingController.RealTimePresentationMediator.DisableAutoStartStop();

                    // The restore point is taken after auto start/stop is disabled. The finally
                    // block later returns the real-time manager to this state.
                    restorePoint = rtMgr.CreateRestorePoint(true);

                    // Get a modal dialog box and show it.
                    dlg = new SoundCalibrationDialog(rtMgr, CurrentViewManager.Instance.BoundFittingState, CurrentViewManager.Instance.BoundFittingState.FittingDataManager.SupportedSide);
                }
                else
                {
                    dlg = new SoundCalibrationDialog(null, CurrentViewManager.Instance.BoundFittingState, Side.None);
                }
                InspireController.Instance.View.ShowFormAsModal(dlg);
                // This flag is set only when ShowFormAsModal returns normally; a CancelException
                // thrown earlier skips it.
                SoundCalibrationState.WasSoundCalibrationDialogDisplayed = true;
            }
            catch (CancelException)
            {
                // A CancelException is logged and swallowed, and the finally block still runs its
                // cleanup.
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "3");
            }
            finally
            {
                if (dlg != null)
                    dlg.Dispose();

                // Restoring and re-enabling auto start/stop happen only when both a manager and a
                // restore point exist, which is never the case on the no-fitting path.
                if (rtMgr != null && restorePoint != null)
                {
                    rtMgr.Restore(restorePoint);
                    CurrentViewManager.Instance.BoundFittingController.RealTimePresentationMediator.EnableAutoStartStop();
                }

                // Runs on every path, so the wait cursor set at the start is always reset.
                InspireController.Instance.View.RestoreCursor(CursorType.WaitCursor);
            }
            
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringKeys.Toolbox_MenuItems_SoundCalibration);
        }

        public int EnabledState()
        {
            return (int) STATES.ENABLED;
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
