/*
 * Drives a view through the phases of entering, running, failing and exiting a CROS demo mode on
 * the connected instruments. SetActive shows the entering phase, sets the demo-mode flag on the
 * CROS communication services and defers the real switch by 100 ms on the dispatcher.
 * EnterCrosDemoMode then requires instruments on both sides and moves to the in-demo or failed
 * phase. The mode is left either through ExitDemoModeCommand, which waits five seconds before
 * closing, or through AbortDemoMode, which closes at once; both reset the shared flags on the
 * services and raise CloseCommandExecuted.
 */
using System;
using System.Linq;
using System.Windows;

using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.CrosDemoMode
{
    public class CrosDemoModeViewModel : PropertyChangedViewModel
    {
        //CROS Demo Mode

        public CrosDemoModeViewModel(ICommunicationsServiceProvider commServices, int idxCurMemory)
        {
            _commServices = commServices;
            _idxCurMemory = idxCurMemory;  //so we can reset back to it on exit of demomode
        }

        public void SetActive()
        {
            // The phase flags are set before the deferred call, so the view can show the entering
            // phase while the instruments are being switched.
            TransitionToIsEnteringDemoMode();

            ICrosCommunicationServices crosCommServices = _commServices.GetInterface<ICrosCommunicationServices>();
            crosCommServices.SetIsCrosDemoModeFlag(true);
            // Cleared here so a stale flag from an earlier exit does not make ExitDemoModeCommand
            // ignore its first click.
            crosCommServices.IsExitingCrosDemoMode = false;

            // Allow UI to update...
            Extensions.DelayInvoke(System.Windows.Application.Current.Dispatcher, TimeSpan.FromMilliseconds(100), () =>
            {
                EnterCrosDemoMode();
            }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        public void SetInactive()
        {

        }




        /// <summary>
        /// Collects every side that has no connected instrument, so the result is Side.None only
        /// when both the right and the left instrument are present.
        /// </summary>
        public Side GetDisconnectedSide() //Get the Side the programmer was disconnected from
        {
            SideHelper bisyncedSide = new SideHelper();

            IAudiologyInstrument rightInst = _commServices.GetCommMgr().GetAudiologyInstrumentConnected(Side.Right);
            if (rightInst == null)
                bisyncedSide.Add(Side.Right);

            IAudiologyInstrument leftInst = _commServices.GetCommMgr().GetAudiologyInstrumentConnected(Side.Left);
            if (leftInst == null)
                bisyncedSide.Add(Side.Left);

            return bisyncedSide.Side;
        }

        private void EnterCrosDemoMode()
        {
            try
            {
                // Demo mode is switched on only with both instruments connected; a missing side
                // goes straight to the failed phase without calling the services.
                if (GetDisconnectedSide() != Side.None)
                {
                    TransitionToFailedToEnterDemoMode();
                    return;
                }

                // Any exception from enabling is caught below and shown as the failed phase
                // instead of propagating to the dispatcher.
                _commServices.GetInterface<ICrosCommunicationServices>().SetCrosDemoModeEnabled(true, _idxCurMemory);
            }
            catch (Exception)
            {
                TransitionToFailedToEnterDemoMode();
                return;
            }

            TransitionToIsInDemoMode();   
        }

        /// <summary>
        /// Each transition sets exactly one of the four phase flags to true and the rest to false.
        /// The button is hidden only while entering or exiting.
        /// </summary>
        private void TransitionToIsEnteringDemoMode()
        {
            IsEnteringDemoMode = true;
            FailedToEnterDemoMode = IsInDemoMode = IsExitingDemoMode = false;
            ShowButton = false;
            UpdateVisibilityProperties();
        }

        private void TransitionToIsInDemoMode()
        {
            IsInDemoMode = true;
            FailedToEnterDemoMode = IsExitingDemoMode = IsEnteringDemoMode = false;
            ShowButton = true;
            UpdateVisibilityProperties();
        }

        private void TransitionToFailedToEnterDemoMode()
        {
            FailedToEnterDemoMode = true;
            IsInDemoMode = IsExitingDemoMode = IsEnteringDemoMode = false;
            ShowButton = true;
            UpdateVisibilityProperties();
        }

        private void TransitionToIsExitingDemoMode()
        {
            IsExitingDemoMode = true;
            IsInDemoMode = FailedToEnterDemoMode = IsEnteringDemoMode = false;
            ShowButton = false;
            UpdateVisibilityProperties();
        }

        /// <summary>
        /// The flags are plain auto-properties that raise no notification on their own, so every
        /// transition must call this for bindings to see the new values.
        /// </summary>
        private void UpdateVisibilityProperties()
        {
            RaisePropertyChanged(() => IsEnteringDemoMode);
            RaisePropertyChanged(() => IsInDemoMode);
            RaisePropertyChanged(() => FailedToEnterDemoMode);
            RaisePropertyChanged(() => IsExitingDemoMode);
            RaisePropertyChanged(() => ShowButton);
        }

        //Set flags to show the various "phases" of the View
        public bool IsEnteringDemoMode { get; set; }
        public bool IsInDemoMode { get; set; }
        public bool FailedToEnterDemoMode { get; set; }
        public bool IsExitingDemoMode { get; set; }

        //Not really a phase but need a binding point so that focus can be set to this button
        public bool ShowButton { get; set; }

        private int _idxCurMemory;

        private DelegateCommand _exitDemoModeCommand = null;
        public DelegateCommand ExitDemoModeCommand 
        { 
            get
            {
                // Created on first access and cached in the field.
                return _exitDemoModeCommand ?? (_exitDemoModeCommand = new DelegateCommand(o =>
                {
                    ICrosCommunicationServices crosCommServices = _commServices.GetInterface<ICrosCommunicationServices>();
                    if (crosCommServices.IsExitingCrosDemoMode)  //Check for multi-clicks to prevent COMM errors
                        return;

                    // Switching to the exiting phase hides the button before the services are
                    // called.
                    TransitionToIsExitingDemoMode();

                    try
                    {
                        // Failures are swallowed so that the flags below are still reset and the
                        // view still closes.
                        crosCommServices.SetCrosDemoModeEnabled(false, _idxCurMemory);
                    }
                    catch 
                    {
                        //shall be dropped.
                    }

                    // The flag stays true for the whole five-second delay, which is what makes
                    // repeated clicks return early above.
                    crosCommServices.IsExitingCrosDemoMode = true;
                    crosCommServices.SetIsCrosDemoModeFlag(false);

                    //Extra 5 seconds for demomode to finish exiting
                    Extensions.DelayInvoke(System.Windows.Application.Current.Dispatcher, TimeSpan.FromSeconds(5), () =>
                        {
                            // Clearing the flag after the delay lets the exit command of a later
                            // demo session run.
                            _commServices.GetInterface<ICrosCommunicationServices>().IsExitingCrosDemoMode = false;
                            FireCloseCommandExecuted();
                        }, System.Windows.Threading.DispatcherPriority.Normal);  
                }));
            }
        }

        /// <summary>
        /// Closes immediately, without the five-second wait. With isProgrammerFailure true, no
        /// disable request is sent and only the flags on the communication services are reset.
        /// </summary>
        public void AbortDemoMode(bool isProgrammerFailure)
        {
            ICrosCommunicationServices crosCommServices = _commServices.GetInterface<ICrosCommunicationServices>();

            if (isProgrammerFailure == false)
            {
                try
                {
                    crosCommServices.SetCrosDemoModeEnabled(false, _idxCurMemory);
                }
                catch
                {
                    //shall be dropped.
                }
            }

            crosCommServices.IsExitingCrosDemoMode = false;
            crosCommServices.SetIsCrosDemoModeFlag(false);

            FireCloseCommandExecuted();
        }

        public event EventHandler CloseCommandExecuted;
        /// <summary>
        /// Raises CloseCommandExecuted if anyone has subscribed; both exit paths end here.
        /// </summary>
        private void FireCloseCommandExecuted()
        {
            if (CloseCommandExecuted != null)
                CloseCommandExecuted(this, EventArgs.Empty);
        }

        ICommunicationsServiceProvider _commServices;
    }
}
