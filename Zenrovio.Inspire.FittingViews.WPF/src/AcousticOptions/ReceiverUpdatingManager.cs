/*
 * Runs a receiver gain change on one or both sides and reflects per-side progress into the right
 * and left ReceiverUpdateSideViewModel instances. BeginUpdate refuses to start if any requested
 * side is not live-connected. Otherwise it mutes each instrument, applies the new gain receivers,
 * suppresses pending-change assertions and unbinds each instrument, then creates, binds and starts
 * a feature command executor. Progress events drive each side model's PercentComplete. The
 * completed event records which sides succeeded or failed, disposes the executor, restores each
 * instrument, clears the undo stacks, sets Status and raises UpdateCompleted.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.AcousticOptions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;

    using InspireStringEnums;

    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Inspire.Framework.CustomMessageCore;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
    using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Shared.Controls.WPF;


    using ReceiverChangeData = Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters.ReceiverChangeData;

    public class ReceiverUpdatingManager
    {
        private FittingDataManager _FittingDataManager;
        private ReceiverUpdateSideViewModel _rightVM;
        private ReceiverUpdateSideViewModel _leftVM;
        /// <summary>
        /// Sides that were unmuted before the update, so that only those sides are unmuted again
        /// afterwards.
        /// </summary>
        private SideHelper _DevicesToUnMute = new SideHelper();
        private FeatureCommandExecutor _featureCommandExecutor;

        public SideHelper SuccessfullyUpdatedSide { get; private set; } = new SideHelper();

        private SideHelper _FailedSide = new SideHelper();
        /// <summary>
        /// This side is passed to the gain-change manager when each executor is created.
        /// </summary>
        private readonly Side _recvrChgInProgressSide;


        private SideHelper sideToUpdate = new SideHelper();

        public ReceiverUpdatingManager(FittingDataManager fittingDataManager, ReceiverUpdateSideViewModel rightVM, ReceiverUpdateSideViewModel leftVM, Side recvrChgInProgressSide)
        {
            this._recvrChgInProgressSide = recvrChgInProgressSide;
            this._FittingDataManager = fittingDataManager;
            this._rightVM = rightVM;
            this._leftVM = leftVM;
            this.Status = ReceiverChangeUpdateState.None;
        }

        public Side SideToUpdate { get { return this.sideToUpdate.Side; } }

        /// <summary>
        /// Every key in the map must resolve to an instrument through the fitting data manager.
        /// </summary>
        public void BeginUpdate(Dictionary<Side, ReceiverChangeData> receiverChangeMap)
        {
            this.Status = ReceiverChangeUpdateState.Pending;

            // Fresh helpers for each run keep the sides recorded by an earlier run out of this
            // one.
            this._DevicesToUnMute = new SideHelper();
            this.sideToUpdate = new SideHelper();
            this.SuccessfullyUpdatedSide = new SideHelper();
            this._FailedSide = new SideHelper();
            SideHelper notInLiveFitsMap = new SideHelper();
            // All sides are checked before any is touched, so one disconnected side aborts the run
            // without muting or changing anything, and Status returns to None.
            foreach (KeyValuePair<Side, ReceiverChangeData> kvp in receiverChangeMap)
            {
                var soundPlumbSide = this._FittingDataManager.GetInstrument(kvp.Key).SideCommServices.GetInterface<ISideConnectionStatusServices>();
                if (soundPlumbSide.IsInLiveDisconnectedMode || !soundPlumbSide.IsInLiveFitting)
                {
                    notInLiveFitsMap.Add(kvp.Key);
                }
            }

            if (notInLiveFitsMap.Side != Side.None)
            {
                SimpleCustomWpfMessageBox.Show(
                    UITranslator.GetString(InspireStringKeys.ReceiverChangeSidesNotConnected),
                    UITranslator.GetString(InspireStringKeys.ReceiverUpdate),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    Zenrovio.Inspire.Framework.CustomMessageCore.CustomMessageBoxIcon.Warning);
                this.Status = ReceiverChangeUpdateState.None;
                return;
            }

            foreach (KeyValuePair<Side, ReceiverChangeData> kvp in receiverChangeMap)
            {
                FittingInstrument instrument = this._FittingDataManager.GetInstrument(kvp.Key);

                this.sideToUpdate.Add(kvp.Key);

                // The mute state is recorded before it is forced on, so the completion handler can
                // restore it.
                if (!instrument.MuteSideManager.InstrumentMuted)
                {
                    this._DevicesToUnMute.Add(kvp.Key);
                }

                instrument.MuteSideManager.SetMuteState(true);
                instrument.AcousticPlumbingSideManager.ChangeGainReceivers(kvp.Value.UpdateMatrix);

                // Assertions are suppressed and the instrument is unbound for the duration of the
                // change. The completion handler reverses both for each side.
                instrument.SuppressPendingChangeAssertions = true;
                instrument.UnbindFromInstrumentForReceiverChange();
            }

            // Handlers are attached and parameters are set before Begin, so no executor event can
            // arrive unobserved.
            this._featureCommandExecutor = this.CreateAndBindToCommandExecutor(this.sideToUpdate.Side);
            this._featureCommandExecutor.SetFeatureParameter(receiverChangeMap);
            this.Status = ReceiverChangeUpdateState.Updating;
            this._featureCommandExecutor.Begin(this.sideToUpdate.Side);
        }

        public void CancelUpdate()
        {
            // Cancel is a no-op once the executor has been disposed, because disposal nulls the
            // field.
            if (this._featureCommandExecutor != null)
            {
                this._featureCommandExecutor.Cancel();
            }
        }

        public Side FailedSide { get { return this._FailedSide.Side; } }

        private FeatureCommandExecutor CreateAndBindToCommandExecutor(Side sideToUpdate)
        {
            // All four executor events are subscribed here, and DisposeCommandExecutor removes
            // exactly the same four.
            FeatureCommandExecutor featureCommandExecutor = this._FittingDataManager.ReceiverGainChangeManager.CreateReceiverGainChangeCommandExecutor(this._recvrChgInProgressSide, sideToUpdate);
            featureCommandExecutor.FeatureCommandInitiated += new EventHandler<SideEventArgs>(this.FeatureCommandExecutor_FeatureCommandInitiated);
            featureCommandExecutor.FeatureCommandCompleted += new EventHandler<FeatureCommandCompletedEventArgs>(this.FeatureCommandExecutor_FeatureCommandCompleted);
            featureCommandExecutor.FeatureCommandProgress += new FeatureCommandProgressEventHandler(this.FeatureCommandExecutor_FeatureCommandProgress);
            featureCommandExecutor.UnexpectedExceptionEaten += new UnexpectedExceptionEatenEventHandler(this.FeatureCommandExecutor_UnexpectedExceptionEaten);
            return featureCommandExecutor;
        }

        private void DisposeCommandExecutor()
        {
            this._featureCommandExecutor.FeatureCommandInitiated -= new EventHandler<SideEventArgs>(this.FeatureCommandExecutor_FeatureCommandInitiated);
            this._featureCommandExecutor.FeatureCommandCompleted -= new EventHandler<FeatureCommandCompletedEventArgs>(this.FeatureCommandExecutor_FeatureCommandCompleted);
            this._featureCommandExecutor.FeatureCommandProgress -= new FeatureCommandProgressEventHandler(this.FeatureCommandExecutor_FeatureCommandProgress);
            this._featureCommandExecutor.UnexpectedExceptionEaten -= new UnexpectedExceptionEatenEventHandler(this.FeatureCommandExecutor_UnexpectedExceptionEaten);

            // The executor is handed back to the gain-change manager that created it.
            this._FittingDataManager.ReceiverGainChangeManager.DisposeReceiverGainChangeCommandExecutor(this._featureCommandExecutor);
            this._featureCommandExecutor = null;
        }

        /// <summary>
        /// The initiated event is subscribed but needs no handling.
        /// </summary>
        private void FeatureCommandExecutor_FeatureCommandInitiated(object sender, EventArgs e)
        {
        }

        private void FeatureCommandExecutor_FeatureCommandProgress(object sender, FeatureCommandProgressArgs e)
        {
            // A null percentage is ignored. Values below 1 are taken as fractions, scaled, rounded
            // and clamped, so 0.42 becomes 42. Values of 1 or more are taken as percentages
            // already, so 75 stays 75. Sides other than Right and Left are ignored.
            if (e.PercentComplete != null)
            {
                if (e.Side == Side.Right)
                {
                    this._rightVM.PercentComplete = e.PercentComplete < 1 ? Math.Max(0, Math.Min(100, Convert.ToInt32(e.PercentComplete * 100, CultureInfo.InvariantCulture))) : Convert.ToInt32(e.PercentComplete, CultureInfo.InvariantCulture);
                }

                if (e.Side == Side.Left)
                {
                    this._leftVM.PercentComplete = e.PercentComplete < 1 ? Math.Max(0, Math.Min(100, Convert.ToInt32(e.PercentComplete * 100, CultureInfo.InvariantCulture))) : Convert.ToInt32(e.PercentComplete, CultureInfo.InvariantCulture);
                }
            }
        }

        private void FeatureCommandExecutor_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            // Sides with no completion info are skipped. A successful side is completed on its
            // view model, and any other status returns that side to Pending and records it as
            // failed.
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
            {
                FeatureCommandCompletionInfo info = e.GetCompletedInfo(side);
                if (info != null)
                {
                    if (info.CompletedStatus == FeatureCommandCompletedStatus.SuccessfullyCompleted)
                    {
                        if (side == Side.Right)
                        {
                            this._rightVM.Complete();
                        }
                        else
                        {
                            this._leftVM.Complete();
                        }

                        this.SuccessfullyUpdatedSide.Add(side);
                    }
                    else
                    {
                        if (side == Side.Right)
                        {
                            this._rightVM.Status = ReceiverChangeUpdateState.Pending;
                        }
                        else
                        {
                            this._leftVM.Status = ReceiverChangeUpdateState.Pending;
                        }

                        this._FailedSide.Add(side);
                    }
                }
            }

            // The executor is released before the instruments are rebound.
            this.DisposeCommandExecutor();

            // The flag is reset for each side, so each side is rebound by its own connection
            // state.
            foreach (Side commSide in this.sideToUpdate.SingleSideIterator)
            {
                bool sideLostConnection = false;
                FittingInstrument device = this._FittingDataManager.GetInstrument(commSide);
                // Losing communication after the update is passed to the rebind call for that
                // side.
                if (!device.CanCommunicateWithLiveInstrument)
                {
                    sideLostConnection = true;
                }

                device.SuppressPendingChangeAssertions = false;

                // Only sides that were unmuted when the update began are unmuted again.
                if (this._DevicesToUnMute.IsSideIncluded(commSide))
                {
                    device.MuteSideManager.SetMuteState(false);
                }

                device.RebindToInstrumentForReceiverChange(sideLostConnection);
            }

            // The undo stacks are cleared after every completion, whether it succeeded or failed.
            GlobalFittingData.Instance.UndoMgr.ClearStacks();

            // The result is Completed only when the overall status is success and each requested
            // side is in SuccessfullyUpdatedSide. For example, if both sides were requested and
            // only the right one succeeded, the result is Pending.
            if (e.FeatureCommandCompletedStatus == FeatureCommandCompletedStatus.SuccessfullyCompleted && (!this.sideToUpdate.IsSideIncluded(Side.Left) || this.SuccessfullyUpdatedSide.IsSideIncluded(Side.Left)) && (!this.sideToUpdate.IsSideIncluded(Side.Right) || this.SuccessfullyUpdatedSide.IsSideIncluded(Side.Right)))
            {
                this.Status = ReceiverChangeUpdateState.Completed;
            }
            else
            {
                this.Status = ReceiverChangeUpdateState.Pending;
            }

            // The event is raised last, so subscribers see the final Status,
            // SuccessfullyUpdatedSide and FailedSide.
            this.OnUpdateCompleted();
        }

        /// <summary>
        /// An error box is shown only when every requested side can still communicate. This handler
        /// does not change Status or dispose the executor.
        /// </summary>
        private void FeatureCommandExecutor_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
        {
            bool sideLostConnection = false;
            foreach (Side commSide in this.sideToUpdate.SingleSideIterator)
            {
                if (!this._FittingDataManager.GetInstrument(commSide).CanCommunicateWithLiveInstrument)
                {
                    sideLostConnection = true;
                }
            }

            if (!sideLostConnection)
            {
                SimpleCustomWpfMessageBox.Show(
                   UITranslator.GetString(InspireStringKeys.ReceiverChangeUpdateFailMsg),
                   UITranslator.GetString(InspireStringKeys.UnexpectedExceptionEaten_MsgBoxTitle),
                   System.Windows.Forms.MessageBoxButtons.OK,
                   Zenrovio.Inspire.Framework.CustomMessageCore.CustomMessageBoxIcon.Error);
            }
        }

        public event EventHandler UpdateCompleted;

        private void OnUpdateCompleted()
        {
            UpdateCompleted?.Invoke(this, new EventArgs());
        }

        internal ReceiverChangeUpdateState Status
        {
            get;
            set;
        }
    }
}
