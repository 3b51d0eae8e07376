/*
 * Holds one side's receiver-change display state for a WPF view: the current matrix text, the
 * matrix it will change to, an update status and a percent-complete value. Bind attaches the model
 * to a ReceiverChangeSideManager, seeds this state and subscribes to the manager's
 * pending-receiver and resistive-ID events, and Unbind detaches it. The property setters are
 * chained. Setting UpdateMatrix recomputes Status, setting Status to Completed copies UpdateMatrix
 * into CurrentMatrix, and setting PercentComplete moves Status to Updating or calls Complete.
 * Setting IncompleteChange to true replaces CurrentMatrix with the translated no-matrix text.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.AcousticOptions
{
    using System;
    using System.Linq.Expressions;

    using InspireStringEnums;

    using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Shared.Controls.WPF;


    public class ReceiverUpdateSideViewModel : PropertyChangedViewModel
    {
        #region Member Variables

        /// <summary>
        /// The no-matrix text is translated once, when the instance is constructed.
        /// </summary>
        private readonly string NO_MATRIX = UITranslator.GetString(InspireStringKeys.NoMatrix);

        private bool _IncompleteChange;
        private ReceiverChangeSideManager _SideManager;
        private bool _IsCrosTransmitter;
        private string _CurrentMatrix;
        private string _UpdateMatrix;
        private ReceiverChangeUpdateState _Status;
        private int _PercentComplete;

        #endregion

        public ReceiverUpdateSideViewModel()
        {
            this.Status = ReceiverChangeUpdateState.None;
        }

        /// <summary>
        /// Unbind runs first, so rebinding never leaves handlers on a previous manager. The new
        /// manager is always stored. State is seeded and events are subscribed only when that
        /// manager is a RIC in live fitting.
        /// </summary>
        public void Bind(ReceiverChangeSideManager sideManager,
                        bool incompleteChange,
                        ReceiverChangeUpdateState? forcestatus = null,
                        bool isCrosTransmitter = false)
        {
            this.Unbind();

            this._SideManager = sideManager;
            this.IsCrosTransmitter = isCrosTransmitter;

            if (this._SideManager.IsARic && this._SideManager.IsLiveFitting)
            {
                // In an incomplete change, CurrentMatrix becomes the no-matrix text. The status is
                // Pending if a resistive-ID receiver is already known; otherwise it is the forced
                // status, or None when no status is forced.
                if (incompleteChange)
                {
                    this.IncompleteChange = true;
                    if (this._SideManager.ResistiveIDReceiver != null)
                    {
                        this.Status = ReceiverChangeUpdateState.Pending;
                    }
                    else
                    {
                        this.Status = forcestatus ?? ReceiverChangeUpdateState.None;
                    }
                }
                else
                {
                    this.IncompleteChange = false;
                    // CurrentMatrix must be set before the handler runs, because the UpdateMatrix
                    // setter compares against it. For example, a pending matrix with the same text
                    // as the current one gives None rather than Pending.
                    this.CurrentMatrix = _SideManager.CurrentMatrix == null ? NO_MATRIX : _SideManager.CurrentMatrix.ToString();
                    // The handler is called directly with empty event data to seed UpdateMatrix
                    // from the manager's present state before the handlers are subscribed.
                    this.SideManager_PendingReceiverChanged(this._SideManager, new ReceiverChangeEventArgs(null, 0, null, 0));
                }

                this._SideManager.PendingReceiverChanged += new EventHandler<ReceiverChangeEventArgs>(this.SideManager_PendingReceiverChanged);
                this._SideManager.ResistiveIDInfoRead += new EventHandler(this.SideManager_ResistiveIDInfoSuccessfullyRead);
            }
        }

        public void Unbind()
        {
            if (this._SideManager != null)
            {
                this._SideManager.PendingReceiverChanged -= new EventHandler<ReceiverChangeEventArgs>(this.SideManager_PendingReceiverChanged);
                this._SideManager.ResistiveIDInfoRead -= new EventHandler(this.SideManager_ResistiveIDInfoSuccessfullyRead);
                this._SideManager = null;
            }
        }

        /// <summary>
        /// This handler is ignored for a CROS transmitter. Status is set to Pending, but the
        /// UpdateMatrix setter that follows recomputes it from the new matrix text.
        /// </summary>
        private void SideManager_ResistiveIDInfoSuccessfullyRead(object sender, EventArgs e)
        {
            if (this.IsCrosTransmitter)
            {
                return;
            }
            if (this.IncompleteChange && this._SideManager.ResistiveIDReceiver != null)
            {
                this.Status = ReceiverChangeUpdateState.Pending;
                this.UpdateMatrix = _SideManager.DisplayMatrix.ToString();
            }
        }

        private void SideManager_PendingReceiverChanged(object sender, ReceiverChangeEventArgs e)
        {
            if (this.IsCrosTransmitter)
            {
                return;
            }
            // Once a side has completed, a change event that carries no new matrix and no receiver
            // type is ignored, so the completed display stays as it is.
            if (this.Status == ReceiverChangeUpdateState.Completed && e.NewMatrix == null && e.NewReceiverType == RICReceiverTypeEnum.NoReceiverType)
            {
                return;
            }

            // An incomplete change shows the manager's DisplayMatrix. Otherwise the pending change
            // matrix is shown, and when it is absent the empty text resets Status to None through
            // the setter.
            if (this.IncompleteChange)
            {
                this.UpdateMatrix = this._SideManager.DisplayMatrix.ToString();
            }
            else
            {
                this.UpdateMatrix = this._SideManager.PendingChangeMatrix == null ? string.Empty : this._SideManager.PendingChangeMatrix.ToString();
            }
        }

        #region BindableProperty Members

        public string CurrentMatrix
        {
            get { return this._CurrentMatrix; }
            set
            {
                this._CurrentMatrix = value;
                this.RaisePropertyChanged(() => this.CurrentMatrix);
            }
        }

        public string UpdateMatrix
        {
            get { return this._UpdateMatrix; }
            set
            {
                this._UpdateMatrix = value;
                this.RaisePropertyChanged(() => this.UpdateMatrix);
                // Status follows the new text: for a current matrix "A", an update of "A" or blank
                // text gives None, and an update of "B" gives Pending.
                if (string.IsNullOrWhiteSpace(value) || this._UpdateMatrix == this._CurrentMatrix)
                {
                    this.Status = ReceiverChangeUpdateState.None;
                }
                else
                {
                    this.Status = ReceiverChangeUpdateState.Pending;
                }
            }
        }

        public ReceiverChangeUpdateState Status
        {
            get { return this._Status; }
            set
            {
                this._Status = value;
                this.RaisePropertyChanged(() => this.Status);
                // Reaching Completed promotes the update matrix to the current one and clears the
                // incomplete flag. Clearing the flag does not touch CurrentMatrix.
                if (this.Status == ReceiverChangeUpdateState.Completed)
                {
                    this.CurrentMatrix = this.UpdateMatrix;
                    this.IncompleteChange = false;
                }
            }
        }

        public int PercentComplete
        {
            get { return this._PercentComplete; }
            set
            {
                this._PercentComplete = value;
                this.RaisePropertyChanged(() => this.PercentComplete);
                // A value of 100 or more completes the side, 1 to 99 marks it Updating, and 0 or a
                // negative value leaves Status unchanged.
                if (this.PercentComplete >= 100)
                {
                    this.Complete();
                }
                else if (this.PercentComplete > 0)
                {
                    this.Status = ReceiverChangeUpdateState.Updating;
                }
            }
        }

        public bool IsCrosTransmitter
        {
            get { return this._IsCrosTransmitter; }
            private set
            {
                this._IsCrosTransmitter = value;
                this.RaisePropertyChanged(() => this.IsCrosTransmitter);
            }
        }

        public bool IncompleteChange
        {
            get { return this._IncompleteChange; }
            set
            {
                this._IncompleteChange = value;
                // Only true overwrites CurrentMatrix, and it does so before the change
                // notification. Setting false keeps whatever matrix is shown.
                if (value)
                {
                    this.CurrentMatrix = NO_MATRIX;
                }
                this.RaisePropertyChanged(() => this.IncompleteChange);
            }
        }

        #endregion

        public void Complete()
        {
            // A CROS transmitter ends at None instead of Completed, so the Status setter does not
            // copy the matrix for it. The following two lines make that copy and clear the flag
            // for both cases.
            this.Status = IsCrosTransmitter != true ? ReceiverChangeUpdateState.Completed : ReceiverChangeUpdateState.None;
            this.CurrentMatrix = UpdateMatrix;
            this.IncompleteChange = false;
        }

    }
}
