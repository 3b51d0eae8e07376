/*
 * Provides a command that clears the data log on the selected ears. CanExecute is true when any
 * single ear in CurrentSide qualifies. Execute collects the qualifying ears and, if a confirm
 * service exists, lets it decide which ears to reset. It then clears each chosen ear, records a
 * tracking event for each and raises CommandFinished. The command keeps a reference to its host
 * view model and passes both ICommand calls to it.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.CommonViewModels
{
    /// <summary>
    /// This class allows you to bind a Reset Data Log button to a view.
    /// It provides the command to reset the data log.
    /// </summary>
    [Export(typeof(ResetDataLogViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ResetDataLogViewModel : BinauralFittingViewModel
    {
        /// <summary>
        /// May be null; the reset then goes ahead without any confirmation.
        /// </summary>
        private IConfirmResetDataLogServices _confirmResetDataLogServices;

        /// <summary>
        /// Contructor of the type.
        /// </summary>
        [ImportingConstructor]
        public ResetDataLogViewModel(IConfirmResetDataLogServices confirmResetDataLogServices, IFittingViewModelContext context)
            : base(context)
        {
            // Creating the command before storing the service is fine, because the command only
            // calls back later.
            this.Command = new ResetDataLogCommand(this);
            _confirmResetDataLogServices = confirmResetDataLogServices;
        }

        public ResetDataLogCommand Command { get; private set; }

        /// <summary>
        /// Raised at the end of ResetDataLog, even when the confirmation returns no ears; it is not
        /// raised when no ear qualifies at all.
        /// </summary>
        public event EventHandler CommandFinished;

        internal bool CanResetDataLog()
        {
            // If any of my single sides can reset the data log, we can reset the data log
            foreach (Side side in new SideHelper(this.CurrentSide).SingleSideIterator)
            {
                // The first qualifying ear ends the loop with true.
                FittingInstrument fi = this.GetInstrument(side);
                if (this.CanInstrumentResetDataLog(fi))
                {
                    return true;
                }
            }
            return false;
        }

        internal void ResetDataLog()
        {
            SideHelper resetLeftOrRightSide = new SideHelper();

            // We only reset sides that can reset the data log
            foreach (Side side in new SideHelper(this.CurrentSide).SingleSideIterator)
            {
                var fi = this.GetInstrument(side);

                if (this.CanInstrumentResetDataLog(fi))
                {
                    resetLeftOrRightSide.Add(side);
                }
            }

            // No qualifying ear means no confirmation, no clearing and no CommandFinished.
            if (resetLeftOrRightSide.IsNone)
            {
                return;
            }

            Side resetSide = resetLeftOrRightSide.Side;
            IConfirmResetDataLogServices confirmVM = this._confirmResetDataLogServices;

            if (confirmVM != null)
            {
                // Built from both ears, not just CurrentSide. A missing instrument or adjustment
                // makes the Position check null != 0, which counts as enabled.
                SideHelper monaural = new SideHelper();

                foreach (Side side in SideHelper.BinauralSingleSideIterator)
                {
                    if (this.GetInstrument(side).DataLogSideManager.CanClearDataLog && ((IPositionAdjustment)this.GetInstrument(side).Instrument?.Adjustments["DataLogEnabled"])?.Position != 0)
                    {
                        monaural.Add(side);
                    }
                }
                bool instrumentSupportsTrackingDuration = false;
                if (this.TryGetAnAudiologyInstrument(out IAudiologyInstrument firstInstrument))
                {
                    instrumentSupportsTrackingDuration = firstInstrument.Has(AudiologyFeature.DataLogTrackingDuration);
                        
                }
                // The confirmation's result replaces resetSide completely and is used exactly as
                // returned.
                resetSide = confirmVM.ConfirmResetDataLog(resetSide, monaural.Side, instrumentSupportsTrackingDuration);
            }

            foreach (Side side in new SideHelper(resetSide).SingleSideIterator)
            {
                if (side == Side.Right)
                {
                    // One tracking event per ear actually reset.
                    Zenrovio.DataTracking.TrackData.DataLogActionTaken("Reset Right"); 
                }
                else if (side == Side.Left)
                {
                    Zenrovio.DataTracking.TrackData.DataLogActionTaken("Reset Left"); 
                }

                FittingInstrument fi = this.GetInstrument(side);
                fi.DataLogSideManager.ClearDataLog(true);
            }

            // Notify the cross object command that this step is completed
            if (this.CommandFinished != null)
            {
                this.CommandFinished(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// In order for an instrument to reset the data log, it must support the data log and the data log must not be cleared
        /// </summary>
        private bool CanInstrumentResetDataLog(FittingInstrument fi)
        {
            // As in the confirmation code above, a null Instrument or adjustment passes the first
            // test, because null != 0 is true; support and clearability must still hold.
            return (((IPositionAdjustment)fi.Instrument?.Adjustments["DataLogEnabled"])?.Position != 0) &&  fi.DataLogSideManager.IsDataLogSupported && fi.DataLogSideManager.CanClearDataLog;
        }
    }

    /// <summary>
    /// WPF queries CanExecute again only when CanExecuteChanged fires, which happens just through
    /// FireCanExecuteChanged.
    /// </summary>
    public class ResetDataLogCommand : ICommand
    {
        public ResetDataLogCommand(ResetDataLogViewModel hostViewModel)
        {
            this.HostViewModel = hostViewModel;
        }

        private ResetDataLogViewModel HostViewModel { get; set; }

        internal void FireCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                this.CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        #region ICommand Members
        public bool CanExecute(object parameter)
        {
            // Evaluated on every query, so the result always follows the current selection and
            // instrument state.
            return this.HostViewModel.CanResetDataLog();
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            this.HostViewModel.ResetDataLog();
        }
        #endregion ICommand Members
    }
}
