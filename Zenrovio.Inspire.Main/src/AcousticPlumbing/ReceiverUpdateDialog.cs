/*
 * Shows a modal dialog that applies queued receiver matrix changes to the left and/or right
 * instruments and reports progress. Callers queue one change per side in static dictionaries,
 * before the dialog opens or while it is open. A static event lets an open dialog rebuild its
 * panels when a change is added. Once shown, the dialog marks the queued sides as targeted and
 * waits through a ready listener for a fitting data manager. It then tracks which sides reach a
 * live instrument to decide when the update button is enabled. Update builds a command executor,
 * follows its progress and completion events, and records successful sides; close clears the
 * static queues and unhooks every handler.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using Matrix = Zenrovio.Hia.Audiology.Definition.Matrix;
using ZenrovioShared = Zenrovio.Shared;
using FeatureCommandParameters = Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters;

namespace Zenrovio.Inspire.Main.AcousticPlumbing
{
    /// <summary>
    /// Summary description for ReceiverUpdateDialog.
    /// </summary>
    public class ReceiverUpdateDialog : DialogBase
    {
        /// <summary>
        /// Set in the constructor and reset to null in OnClosed, so it is null whenever no dialog
        /// of this type is open.
        /// </summary>
        public static ReceiverUpdateDialog ActiveInstance = null;

        #region - Member Variables -

        /// <summary>
        /// One pending change per side, because AddReceiverChange overwrites by key. It is static,
        /// so it outlives dialog instances until OnClosed clears it.
        /// </summary>
        private static Dictionary<Side, FeatureCommandParameters.ReceiverChangeData> _ReceiverChangeMap = new Dictionary<Side, FeatureCommandParameters.ReceiverChangeData>();
        /// <summary>
        /// Filled per side by AddRetainSettingsInstrument and emptied in OnClosed together with the
        /// change map.
        /// </summary>
        private static Dictionary<Side, IAudiologyInstrument> _RetainSettingsInstruments = new Dictionary<Side, IAudiologyInstrument>();

        #endregion

        #region - Static Events                                           -

        /// <summary>
        /// Static, so code can raise it without a dialog instance. An open dialog subscribes in
        /// OnShown to rebuild its panels when a change arrives late.
        /// </summary>
        private static event EventHandler ReceiverAdded;

        #endregion

        #region - Static Methods                                         -

        /// <summary>
        /// Adds the specified Receiver Change to the internal list of Receiver Changes.
        /// </summary>
        public static void AddReceiverChange(Side side, string instrumentProductName, Matrix currentMatrix, Matrix updateMatrix, IAudiologyInstrument sessionInstrument, RICReceiverTypeEnum destRicReceiverType)
        {
            // if we already have an entry for the specified side remove it and add the new one
            // note now adding the destRicReceiverType directly to the struct
            _ReceiverChangeMap[side] = new FeatureCommandParameters.ReceiverChangeData(instrumentProductName, currentMatrix, updateMatrix, sessionInstrument, destRicReceiverType, null);

            // fire incase we are open already
            if (ReceiverAdded != null)
            {
                // The sender is null because the event is static and has no owning instance.
                ReceiverAdded(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A later call for the same side replaces the earlier instrument instead of adding a
        /// second one.
        /// </summary>
        public static void AddRetainSettingsInstrument(Side side, IAudiologyInstrument instrument)
        {
            _RetainSettingsInstruments[side] = instrument;
        }

        /// <summary>
        /// Removes the receiver change pertaining to the given side
        /// </summary>
        public static void RemoveReceiverChange(Side side)
        {
            // Removing a side does not raise ReceiverAdded, so an open dialog keeps showing that
            // side's panel until its next refresh.
            if (_ReceiverChangeMap.ContainsKey(side))
            {
                _ReceiverChangeMap.Remove(side);
            }
        }

        /// <summary>
        /// True while a change is queued for the side, including after the update has already run,
        /// until OnClosed clears the map.
        /// </summary>
        public static bool DoesSideHaveReceivers(Side side)
        {
            return _ReceiverChangeMap.ContainsKey(side);
        }

        /// <summary>
        /// Merges every queued side into one Side value through SideHelper. For example, changes
        /// queued for Left and Right give the combined side, and only Right gives Right.
        /// </summary>
        public static Side PendingReceiverChangeSide
        {
            get
            {
                SideHelper result = new SideHelper();
                foreach (Side side in _ReceiverChangeMap.Keys)
                {
                    result.Add(side);
                }
                return result.Side;
            }
        }

        /// <summary>
        /// Clears the list of changed change sides.
        /// </summary>
        static void ClearReceiverChanges()
        {
            _ReceiverChangeMap.Clear();
        }

        static void ClearRetainSettingsInstruments()
        {
            _RetainSettingsInstruments.Clear();
        }

        /// <summary>
        /// Returns the number of changes that will be applyed
        /// </summary>
        public static int ReceiverChangeCount
        {
            get
            {
                // Counts queued sides, so the value is 0, 1 or 2.
                return _ReceiverChangeMap.Count;
            }
        }

        /// <summary>
        /// Whether or not to keep the current Inspire applications state.
        /// </summary>
        public static bool RetainSettings { get; set; }  //Redmine issue:0  #406.8 keep the current Inspire applications state or not

        #endregion

        #region - Member Variables -

        /// <summary>
        /// Non-null only from an update click until completion or close; DisposeCommandExecutor
        /// unhooks it and resets it to null.
        /// </summary>
        private FeatureCommandExecutor _featureCommandExecutor;
        /// <summary>
        /// Snapshot of the queued sides taken at construction. It is not refreshed when
        /// ReceiverAdded fires later, yet it is still passed to every executor created.
        /// </summary>
        private Side _recvrChgInProgressSide;
        /// <summary>
        /// Sides with a queued change, rebuilt on each UpdateUIForNewReceiver.
        /// </summary>
        private SideHelper _TargetedForUpdateSide = new SideHelper();
        /// <summary>
        /// Sides whose command finished with Success; they are excluded from later update clicks.
        /// </summary>
        private SideHelper _SuccessfullyUpdatedSide = new SideHelper();
        /// <summary>
        /// Sides whose instrument can currently communicate with a live device, recomputed in
        /// CheckForValidFittingDataManager.
        /// </summary>
        private SideHelper _LiveSide = new SideHelper();
        private SideHelper _CommandRequestSide = new SideHelper();
        /// <summary>
        /// Only closeButton_Click sets this; until then OnClosing cancels every close request.
        /// </summary>
        private bool _OkayToClose = false;
        /// <summary>
        /// Null until CheckForValidFittingDataManager obtains one from the controller's model. The
        /// update and executor code dereference it without checking.
        /// </summary>
        private FittingDataManager _FittingDataManager = null;
        /// <summary>
        /// Replaced on each UI refresh and by GestureInstrumentConnectedChanged; it calls
        /// InstrumentReady for the targeted sides.
        /// </summary>
        private PreInstrumentIsReadyListener _InstrumentIsReadyListener = null;
        /// <summary>
        /// True between the executor's Initiated and Completed events, so instrument connection
        /// changes do not re-enable the update button mid-update.
        /// </summary>
        private bool _IsUpdateInProgress = false;



        #endregion


        /// <summary>
        /// ctor
        /// </summary>
        public ReceiverUpdateDialog()
        {
            // Controls must exist before anything touches the panels or buttons.
            InitializeComponent();

            ReceiverUpdateDialog.ActiveInstance = this;

            SideHelper recvrChgInProgress = new SideHelper();
            // Reads whatever changes were queued before construction; later additions do not
            // change this snapshot.
            foreach (Side side in _ReceiverChangeMap.Keys)
            {
                recvrChgInProgress.Add(side);
            }
            _recvrChgInProgressSide = recvrChgInProgress.Side;

        }


        /// <summary>
        /// Overriden so we can fire off our init methods
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

           // Starts with no successful sides, so the first enable check treats every targeted side
           // as still pending.
           _SuccessfullyUpdatedSide.Side = Side.None;
           // Subscription follows the first refresh, so queued changes are drawn once here and
           // later additions come through the event.
           UpdateUIForNewReceiver();
           ReceiverAdded += new EventHandler(ReceiverUpdateDialog_ReceiverAdded);
        }

        /// <summary>
        /// Override the paint background to draw the double gradient background
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // call base
            base.OnPaintBackground(e);

            // build the path to our rect
            using (GraphicsPath path = new GraphicsPath())
            {
                // add our rect to the path
                path.AddRectangle(this.ClientRectangle);

                // build then paint
                DoubleGradientBackgroundFiller background = new DoubleGradientBackgroundFiller(this.ClientRectangle,
                    ThemeDataManager.Instance.GetThemeColor(ThemeColor.ActivityMainBackgroundTopColor),
                    ThemeDataManager.Instance.GetThemeColor(ThemeColor.ActivityMainBackgroundBottomColor));
                // Fills the whole client area with the theme's top-to-bottom colors behind the
                // child controls.
                background.PaintBackground(e, path);
            }
        }

        /// <summary>
        /// Overrides the OnClosing method so we can fire off our Update method
        /// </summary>
        /// <param name="e">CancelEventArgs</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // The control box is hidden, so closing normally comes through closeButton_Click. Any
            // other close request is cancelled here.
            if (!_OkayToClose)
            {
                e.Cancel = true;
            }
            else
            {
                //keep settings logs as message and configuration diagram
                if (!RetainSettings)  //Redmine issue:0  #406.8 refresh the view or not 
                {
                    // Queued for later instead of run inline, so the identity reset happens after
                    // closing finishes and is skipped when the current settings should be kept.
                    AppController.Instance.BeginInvoke.BeginInvoke(new Action(() => 
                                    AppController.Instance.ResetAfterIdentityChange()));
                }
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// Overridden so that we can cleanup after ourselves
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnClosed(EventArgs e)
        {
            // remove our event handler
            ReceiverAdded -= new EventHandler(ReceiverUpdateDialog_ReceiverAdded);

            // dispose of the command executor that was used
            DisposeCommandExecutor();

            // clear out the receivers
            ClearReceiverChanges();

            // Emptying both static maps means the next dialog starts with no leftover changes or
            // instruments.
            ClearRetainSettingsInstruments();

            if (_FittingDataManager != null)
            {
                // Mirrors the one-time subscription in CheckForValidFittingDataManager for each
                // single side.
                foreach (Side targetSide in SideHelper.BinauralSingleSideIterator)
                {
                    _FittingDataManager.GetInstrument(targetSide).SameInstrumentConnectedChanged -= new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
                }
            }

            // Cleared only after all handlers are detached.
            ReceiverUpdateDialog.ActiveInstance = null;

            base.OnClosed(e);
        }

        /// <summary>
        /// Implements IDispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Detaching from the static event here too means the dialog is not kept referenced if
            // it is disposed without passing through OnClosed.
            if (disposing)
            {
                // remove our event handler
                ReceiverAdded -= new EventHandler(ReceiverUpdateDialog_ReceiverAdded);

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region - Private Methods and Properties -

        private InspireFittingController Controller
        {
            get
            {
                // Null when the session's fitting controller is not an InspireFittingController.
                return AppController.Instance.SessionController.FittingController as InspireFittingController;
            }
        }

        public bool IsSideTargetedForUpdate(Side side)
        {
            return _TargetedForUpdateSide.IsSideIncluded(side);
        }

        public bool IsSideTargetedForUpdateAndReady(Side side)
        {
            // "Ready" here only means a fitting data manager has been obtained.
            return ((_TargetedForUpdateSide.IsSideIncluded(side)) && (_FittingDataManager != null));
        }

        public bool IsSideTargetedForUpdateReadyAndLive(Side side)
        {
            // Targeted, with a data manager, and with the side currently in the live set.
            return ((IsSideTargetedForUpdateAndReady(side)) && (_LiveSide.IsSideIncluded(side)));
        }

        /// <summary>
        /// The side argument is ignored; every side is re-evaluated.
        /// </summary>
        private void InstrumentReady(Side side)
        {
            CheckForValidFittingDataManager();
        }

        /// <summary>
        /// Refreshes the live set first, then replaces the progress text with the not-connected
        /// message if the instrument that raised the event has lost its live link.
        /// </summary>
        private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            CheckForValidFittingDataManager();

            if (!((FittingInstrument)sender).CanCommunicateWithLiveInstrument)
            {
                progressLabel.Text = UITranslator.GetString(InspireStringKeys.RECEIVER_GAIN_CHANGE__CHOOSEN_SIDE_NOT_CONECTED);
            }
        }

        /// <summary>
        /// Restarts waiting for the currently targeted sides with a fresh listener that reports to
        /// InstrumentReady.
        /// </summary>
        public void GestureInstrumentConnectedChanged()
        {
            _InstrumentIsReadyListener = new PreInstrumentIsReadyListener(_TargetedForUpdateSide.Side,
            this.Controller.CommServices,
            new SideOperation(this.InstrumentReady));
        }

        /// <summary>
        /// Obtains the data manager lazily and subscribes to both sides' connection events only on
        /// the call that first finds it. Later calls only recompute the live set and the button
        /// state.
        /// </summary>
        private void CheckForValidFittingDataManager()
        {
            if (_FittingDataManager == null)
            {
                // The model may still have no data manager, in which case the next call tries
                // again.
                _FittingDataManager = ((Controller<FittingModel>)this.Controller).Model.FittingDataManager;
                if (_FittingDataManager != null)
                {
                    foreach (Side targetSide in SideHelper.BinauralSingleSideIterator)
                    {
                        _FittingDataManager.GetInstrument(targetSide).SameInstrumentConnectedChanged += new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
                    }
                }
            }

            if (_FittingDataManager != null)
            {
                foreach (Side targetSide in SideHelper.BinauralSingleSideIterator)
                {
                    FittingInstrument instrument = _FittingDataManager.GetInstrument(targetSide);
                    if (instrument.CanCommunicateWithLiveInstrument)
                    {
                        _LiveSide.Add(targetSide);
                    }
                    else
                    {
                        _LiveSide.Remove(targetSide);
                    }
                }

                if (!_IsUpdateInProgress)
                {
                    // The button is enabled when a live side is still pending. For example, with
                    // Left and Right targeted and Left succeeded, the complement is Right, so the
                    // button is enabled only if Right is live. When all targeted sides have
                    // succeeded, the complement is empty and the button stays disabled.
                    updateButton.Enabled = _LiveSide.DoesSideIntersect(_TargetedForUpdateSide.GetComplement(_SuccessfullyUpdatedSide.Side));
                    if (updateButton.Enabled)
                    {
                        progressLabel.Text = UITranslator.GetString(InspireStringKeys.RECEIVER_UPDATE_DIALOG_UPDATE_LABEL_READY);
                        // Clears leftover progress from an earlier run whenever another update
                        // becomes possible.
                        progressBar1.Value = 0;
                    }

                    // i don't want gesturing on when we are getting ready to do a receiver change.
                    // it confuses the crap out of everyone.
                    foreach (Side targetSide in _TargetedForUpdateSide.SingleSideIterator)
                    {
                        // Mutes only the targeted sides, and does so on every check outside an
                        // update, not just the first one.
                        _FittingDataManager.GetInstrument(targetSide).MuteSideManager.SetMuteState(true);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the UI with the new receiver's changes
        /// </summary>
        private void UpdateUIForNewReceiver()
        {
            updateButton.Enabled = false; // no updating until we know we can communicate with a live a instrument
            // Reset before rebuilding so that a side no longer in the map drops out of the
            // targeted set.
            progressLabel.Text = UITranslator.GetString(InspireStringKeys.RECEIVER_UPDATE_DIALOG_UPDATE_LABEL_PRE);
            _TargetedForUpdateSide.Side = Side.None;

            // add our new info panel for our new receiver
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
            {
                // Queued sides get their panel filled and are targeted; other sides have their
                // panel hidden.
                if (_ReceiverChangeMap.ContainsKey(side))
                {
                    this.UpdateReceiverPanel(side);
                    _TargetedForUpdateSide.Add(side);
                }
                else
                {
                    // there should already ba an existing info panel hooked up to this receiver change.
                    GetReceiverMatrixUpdateInfoPanel(side).Visible = false;
                }
            }

            // Add the skus that are changed as bullets
            this.UpdateBulletStrings();

            // The button stays disabled until this listener reports ready and
            // CheckForValidFittingDataManager finds a live pending side.
            _InstrumentIsReadyListener = new PreInstrumentIsReadyListener(_TargetedForUpdateSide.Side,
                this.Controller.CommServices,
                new SideOperation(this.InstrumentReady));
        }

        /// <summary>
        /// Swaps the bullet text only when the instrument supports the mute feature. Otherwise the
        /// two bullets set in the designer stay.
        /// </summary>
        private void UpdateBulletStrings()
        {
            // The left instrument decides when it exists. The right one is checked only when the
            // left instrument or its Instrument is null, so a left instrument without the feature
            // leaves the flag false.
            bool setSupportsAudiologyFeatureToMute = false;

            if (Controller.LeftInstrument != null &&
                Controller.LeftInstrument.Instrument != null)
            {
                if (Controller.LeftInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SetSupportsAudiologyFeatureToMute))
                {
                    setSupportsAudiologyFeatureToMute = true;
                }
            }
            else if (Controller.RightInstrument != null &&
                     Controller.RightInstrument.Instrument != null)
            {
                if (Controller.RightInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SetSupportsAudiologyFeatureToMute))
                {
                    setSupportsAudiologyFeatureToMute = true;
                }
            }

            if(setSupportsAudiologyFeatureToMute)
            {
                // The retain-settings wording replaces both designer bullets with a single
                // paragraph.
                if(RetainSettings)
                {
                   importantInfoParagraphs.Paragraphs = new string[] { UITranslator.GetString(InspireStringKeys.RECEIVER_UPDATE_DIALOG_UPDATE_BULLET_SWITCHING_PRODUCT_TYPES_RETAIN_SETTINGS) };
                }
                else
                {
                   importantInfoParagraphs.Paragraphs = new string[] { UITranslator.GetString(InspireStringKeys.RECEIVER_UPDATE_DIALOG_UPDATE_BULLET_SWITCHING_PRODUCT_TYPES) };
                }
            }
        }

        /// <summary>
        /// Helper
        /// </summary>
        private void UpdateReceiverPanel(Side side)
        {
            // Reuses the existing panel for the side instead of creating a new control.
            ReceiverMatrixUpdateInfoPanel panel = GetReceiverMatrixUpdateInfoPanel(side);

            FeatureCommandParameters.ReceiverChangeData changeInfo = _ReceiverChangeMap[side];
            
            // just set the values, i don't like newing up panels all the time felt like leaking memory to me even though it was just what
            // was collected and i'm sure it wasn't really leaking.   for inspector it doesn't really make a difference i have been told but i
            // don't see any reason to new up a new control for this.
            panel.InstrumentProductName = changeInfo.InstrumentProductName;
            // A null current matrix shows the not-available text; the update matrix is converted
            // directly.
            panel.CurrentMatrix = (changeInfo.CurrentMatrix != null) ? changeInfo.CurrentMatrix.ToString() :
                UITranslator.GetString(InspireStringKeys.RECEIVER_GAIN_CHANGE_ProductNameNotAvailable);
            panel.UpdateMatrix = (changeInfo.UpdateMatrix).ToString();

            // make sure its visible for what ever reason....
            panel.Visible = true;
        }

        /// <summary>
        /// Helper
        /// </summary>
        private ReceiverMatrixUpdateInfoPanel GetReceiverMatrixUpdateInfoPanel(Side side)
        {
            // Right maps to the right panel and any other value maps to the left panel. The
            // designer places the right panel in column 0 and the left in column 1.
            return (side == Side.Right) ? rightReceiverMatrixUpdateInfoPanel : leftReceiverMatrixUpdateInfoPanel;
        }

        #region - Events -

        /// <summary>
        /// Due to the nature of sides in this control there can be an update to both when user selects update.
        /// </summary>
        private void updateButton_Click(object sender, EventArgs e)
        {
            // Both buttons stay disabled until the executor's completed event re-evaluates them.
            updateButton.Enabled = false;    // we can't update again till its done
            closeButton.Enabled = false;     // we can't close while updating

            SideHelper sideToUpdate = new SideHelper();
            // A side is chosen only if it is queued, has not already succeeded, and is live. Each
            // chosen side is told its new matrix before the executor starts.
            foreach (KeyValuePair<Side, FeatureCommandParameters.ReceiverChangeData> item in _ReceiverChangeMap)
            {
                // need to also make sure the side that was sucessfully updated doesn't get an erronious update.
                if (!_SuccessfullyUpdatedSide.IsSideIncluded(item.Key) && _LiveSide.IsSideIncluded(item.Key))
                {
                    // Adding the side before ChangeGainReceivers means the set always matches the
                    // sides that were notified.
                    sideToUpdate.Add(item.Key);
                    // for m3k preselection support this message will be used in the hil side to determine whether we are changing gain receivers of multiple instruments simultaneously
                    _FittingDataManager.GetInstrument(item.Key).AcousticPlumbingSideManager.ChangeGainReceivers(item.Value.UpdateMatrix);
                }
            }

            // One side chosen gives the single-side label; otherwise the label for both sides is
            // shown.
            progressLabel.Text = sideToUpdate.IsSingleSide ? UITranslator.GetString(InspireStringKeys.RECEIVER_UPDATE_DIALOG_UPDATE_LABEL_PERFORM) : UITranslator.GetString(InspireStringKeys.RECEIVER_UPDATE_DIALOG_UPDATE_LABEL_PERFORM_BOTH);

            // create our command executor and have it do what it needs to.
            _featureCommandExecutor = CreateAndBindToCommandExecutor(sideToUpdate.Side);
            // The executor gets the whole map, including sides not being updated, while Begin
            // limits the work to the chosen sides.
            _featureCommandExecutor.SetFeatureParameter(_ReceiverChangeMap);
            _featureCommandExecutor.Begin(sideToUpdate.Side);
        }

        /// <summary>
        /// Simple dispose it and close
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            // OK as soon as any side succeeded, even if the other failed; Cancel when none did.
            DialogResult = (_SuccessfullyUpdatedSide.IsNone) ? DialogResult.Cancel : DialogResult.OK;

            // Must be set before Close, or OnClosing cancels the close.
            _OkayToClose = true;

            // notify that we are done with the receiver change...
            if (_FittingDataManager != null)
            {
                // Raised on every close once a data manager exists, whether or not an update ran.
                _FittingDataManager.FireReceiverChangeCompleted();
            }

            // close, dispose should be called from our call chain
            Close();
        }


        private void infoTableLayoutPanel_Paint(object sender, PaintEventArgs e)
        {
            // Width of the border in pixels; with the 20-pixel padding it gives the outline around
            // both panels. The outline is computed at paint time because the panels can resize.
            int borderWidth = 5;

            // Slight structural changes to the way this needs to be done.  We need to calculate the outlining
            // rectangle at the time of the painting.
            Rectangle outer = ZenrovioShared.Controls.Widgets.GraphicsUtil.GetOutliningRectangle(
                               borderWidth,
                               new Padding(20),
                               this.rightReceiverMatrixUpdateInfoPanel,
                               this.leftReceiverMatrixUpdateInfoPanel);

            CommonDrawingFunctions.DrawDoubleOutline(e, borderWidth, outer,
                                                     new CommonDrawingFunctions.PaintBackgroundPath(
                                                         CommonDrawingFunctions.FillSolidWhite));
        }

        private void ReceiverUpdateDialog_ReceiverAdded(object sender, EventArgs e)
        {
            // Runs on the thread that raised the static event.
            UpdateUIForNewReceiver();
        }
        #endregion
        #region - Private Update Helper Methods -

        private FeatureCommandExecutor CreateAndBindToCommandExecutor(Side sideToUpdate)
        {
            // Combines the construction-time snapshot of queued sides with the subset chosen for
            // this click.
            FeatureCommandExecutor commandExecutor = _FittingDataManager.ReceiverGainChangeManager.CreateReceiverGainChangeCommandExecutor(_recvrChgInProgressSide, sideToUpdate);
            commandExecutor.FeatureCommandInitiated += new EventHandler<SideEventArgs>(ReceiverGainChangeCommandManager_FeatureCommandInitiated);
            commandExecutor.FeatureCommandCompleted += new EventHandler<FeatureCommandCompletedEventArgs>(ReceiverGainChangeCommandManager_FeatureCommandCompleted);
            commandExecutor.FeatureCommandProgress += new FeatureCommandProgressEventHandler(ReceiverGainChangeCommandManager_FeatureCommandProgress);
            commandExecutor.UnexpectedExceptionEaten += new UnexpectedExceptionEatenEventHandler(ReceiverGainChangeCommandManager_UnexpectedExceptionEaten);
            return commandExecutor;
        }

        private void DisposeCommandExecutor()
        {
            if (_featureCommandExecutor != null)
            {
                _featureCommandExecutor.FeatureCommandInitiated -= new EventHandler<SideEventArgs>(ReceiverGainChangeCommandManager_FeatureCommandInitiated);
                _featureCommandExecutor.FeatureCommandCompleted -= new EventHandler<FeatureCommandCompletedEventArgs>(ReceiverGainChangeCommandManager_FeatureCommandCompleted);
                _featureCommandExecutor.FeatureCommandProgress -= new FeatureCommandProgressEventHandler(ReceiverGainChangeCommandManager_FeatureCommandProgress);
                _featureCommandExecutor.UnexpectedExceptionEaten -= new UnexpectedExceptionEatenEventHandler(ReceiverGainChangeCommandManager_UnexpectedExceptionEaten);

                // Handlers are removed before the manager takes the executor back, so no late
                // event reaches this dialog.
                _FittingDataManager.ReceiverGainChangeManager.DisposeReceiverGainChangeCommandExecutor(_featureCommandExecutor);
                _featureCommandExecutor = null;
            }
        }

        private void ReceiverGainChangeCommandManager_FeatureCommandInitiated(object sender, EventArgs e)
        {
            // Blocks CheckForValidFittingDataManager from toggling the update button until
            // completion.
            _IsUpdateInProgress = true;
            progressBar1.Value = 0;
        }

        /// <summary>
        /// Ignores reports without a value, so the bar keeps its last position.
        /// </summary>
        private void ReceiverGainChangeCommandManager_FeatureCommandProgress(object sender, FeatureCommandProgressArgs e)
        {
            if (e.PercentComplete != null)
            {
                // The value is first taken as a whole percent, for example 42 gives 42.
                int value = Convert.ToInt32(e.PercentComplete, CultureInfo.InvariantCulture);
                // Values below 1 are read as fractions. For example, 0.42 gives 42 and 0.004 gives
                // 0 after rounding. A value of exactly 1 stays 1 percent.
                if (e.PercentComplete < 1)
                {
                    // its a value that needs to be converted from a fraction to a percent.
                    value = Math.Max(0, Math.Min(100, Convert.ToInt32(e.PercentComplete * 100, CultureInfo.InvariantCulture)));
                }
                progressBar1.Value = value;
                // Invalidate followed by Update repaints right away instead of waiting for the
                // message loop.
                progressBar1.Invalidate();
                progressBar1.Update();
            }
        }

        /// <summary>
        /// Updates the UI, does post checks, and re-enables updateButton on next update.
        /// </summary>
        private void ReceiverGainChangeCommandManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            _IsUpdateInProgress = false;
            // Fills the bar whatever the outcome.
            progressBar1.Value = 100;

            // determine if any were successfully updated.
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
            {
                // A side without completion info, such as one not in this run, is not counted as a
                // success.
                FeatureCommandCompletionInfo completionInfo = e.GetCompletedInfo(side);
                if (completionInfo != null &&
                    completionInfo.CompletedStatus == FeatureCommandCompletedStatus.Success)
                {
                    _SuccessfullyUpdatedSide.Add(side);
                }
            }
            // Results are read before disposal, and disposal happens before the buttons are
            // re-evaluated.
            DisposeCommandExecutor();

            // The complete text appears only when every targeted side has succeeded. For example,
            // if Left and Right were targeted and only Right succeeded, this is skipped and the
            // ready text may follow.
            if (_TargetedForUpdateSide.Side == _SuccessfullyUpdatedSide.Side)
            {
                progressLabel.Text = UITranslator.GetString(InspireStringKeys.RECEIVER_UPDATE_DIALOG_UPDATE_LABEL_COMPLETE);
            }
            // Close is enabled again after every run, successful or not.
            closeButton.Text = UITranslator.GetString(InspireStringKeys.CLOSE_DIALOG_COMPLETED);
            closeButton.Enabled = true;
            // Same rule as in CheckForValidFittingDataManager, so a failed or skipped live side
            // can be retried.
            updateButton.Enabled = _LiveSide.DoesSideIntersect(_TargetedForUpdateSide.GetComplement(_SuccessfullyUpdatedSide.Side));
            if (updateButton.Enabled)
            {
                progressLabel.Text = UITranslator.GetString(InspireStringKeys.RECEIVER_UPDATE_DIALOG_UPDATE_LABEL_READY);
            }
        }

        void ReceiverGainChangeCommandManager_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
        {
            // Only informs the user; it changes no buttons, flags or progress.
            SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.RECEIVER_UPDATE_DIALOG_ERROR_MESSAGE_BODY),
    UITranslator.GetString(InspireStringKeys.RECEIVER_UPDATE_DIALOG_ERROR_MESSAGE_CAPTION),
    MessageBoxButtons.OK, CustomMessageBoxIcon.Error, "", null, false);
        }
        #endregion

        #endregion

        #region Windows Form Designer generated code
        AntiAliasLabel progressLabel;
        ReceiverMatrixUpdateInfoPanel rightReceiverMatrixUpdateInfoPanel;
        ReceiverMatrixUpdateInfoPanel leftReceiverMatrixUpdateInfoPanel;
        private ControlThemeProvider controlThemeProvider1;
        ParagraphLayoutPanel importantInfoParagraphs;
        private DoubleBufferedTableLayoutPanel tableLayoutPanel;
        private DoubleBufferedTableLayoutPanel contentTableLayoutPanel;
        RoundButton closeButton;
        RoundButton updateButton;
        /// <summary>
        /// Uses the default 0 to 100 range, which the fraction-to-percent handling writes into.
        /// </summary>
        private ProgressBar progressBar1;
        private AntiAliasLabel importantInfoLabel;
        private DoubleBufferedTableLayoutPanel infoTableLayoutPanel;
        private ParagraphLayoutPanel importantBoldInfoParagraphs;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Initializes the .NET components
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ControlTheme controlTheme1 = new ControlTheme();
            ParagraphLayoutPanelTheme paragraphLayoutPanelTheme1 = new ParagraphLayoutPanelTheme();
            ControlTheme controlTheme2 = new ControlTheme();
            ParagraphLayoutPanelTheme paragraphLayoutPanelTheme2 = new ParagraphLayoutPanelTheme();
            RoundButtonControlTheme roundButtonControlTheme1 = new RoundButtonControlTheme();
            RoundButtonControlTheme roundButtonControlTheme2 = new RoundButtonControlTheme();
            ControlTheme controlTheme3 = new ControlTheme();
            ControlTheme controlTheme4 = new ControlTheme();
            this.progressLabel = new AntiAliasLabel();
            this.importantInfoParagraphs = new ParagraphLayoutPanel();
            this.tableLayoutPanel = new DoubleBufferedTableLayoutPanel();
            this.importantInfoLabel = new AntiAliasLabel();
            this.infoTableLayoutPanel = new DoubleBufferedTableLayoutPanel();
            this.leftReceiverMatrixUpdateInfoPanel = new ReceiverMatrixUpdateInfoPanel();
            this.rightReceiverMatrixUpdateInfoPanel = new ReceiverMatrixUpdateInfoPanel();
            this.importantBoldInfoParagraphs = new ParagraphLayoutPanel();
            this.updateButton = new RoundButton();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.controlThemeProvider1 = new ControlThemeProvider(this.components);
            this.closeButton = new RoundButton();
            this.contentTableLayoutPanel = new DoubleBufferedTableLayoutPanel();
            this.tableLayoutPanel.SuspendLayout();
            this.infoTableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(this.updateButton)).BeginInit();
            ((ISupportInitialize)(this.closeButton)).BeginInit();
            this.contentTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressLabel
            // 
            this.progressLabel.AutoSize = true;
            this.progressLabel.BackColor = Color.Transparent;
            this.progressLabel.DisabledTextColor = Color.Empty;
            this.progressLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressLabel.HighlightBackColor = Color.White;
            this.progressLabel.HighlightBorderColor = Color.Black;
            this.progressLabel.HighlightText = false;
            this.progressLabel.Location = new System.Drawing.Point(13, 301);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new System.Drawing.Size(530, 32);
            this.progressLabel.TabIndex = 3;
            this.progressLabel.TextAlign = ContentAlignment.MiddleLeft;
            controlTheme1.Font = ThemeFont.ButtonPane;
            controlTheme1.Text = InspireStringKeys.RECEIVER_UPDATE_DIALOG_UPDATE_LABEL_READY;
            this.controlThemeProvider1.SetTheme(this.progressLabel, controlTheme1);
            // 
            // importantInfoParagraphs
            // 
            this.importantInfoParagraphs.AutoSize = true;
            this.importantInfoParagraphs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.importantInfoParagraphs.BackColor = Color.Transparent;
            this.importantInfoParagraphs.Bulleted = true;
            this.tableLayoutPanel.SetColumnSpan(this.importantInfoParagraphs, 2);
            this.importantInfoParagraphs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.importantInfoParagraphs.Location = new System.Drawing.Point(0, 37);
            this.importantInfoParagraphs.Margin = new System.Windows.Forms.Padding(0);
            this.importantInfoParagraphs.Name = "importantInfoParagraphs";
            this.importantInfoParagraphs.ParagraphSpacing = 0;
            this.importantInfoParagraphs.Size = new System.Drawing.Size(810, 51);
            this.importantInfoParagraphs.TabIndex = 5;
            paragraphLayoutPanelTheme1.BulletThemeImage = ThemeImage.Bullet;
            paragraphLayoutPanelTheme1.Font = ThemeFont.ButtonPane;
            paragraphLayoutPanelTheme1.ParagraphStringKeys = new InspireStringKeys[] {
        InspireStringKeys.RECEIVER_UPDATE_DIALOG_UPDATE_BULLET_SWITCHING_PRODUCT_TYPES,
        InspireStringKeys.RECEIVER_UPDATE_DIALOG_UPDATE_BULLET_RETURN_TO_DEFUALT_SETTINGS};
            this.controlThemeProvider1.SetTheme(this.importantInfoParagraphs, paragraphLayoutPanelTheme1);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.BackColor = Color.Transparent;
            this.tableLayoutPanel.ColumnCount = 1;
            this.contentTableLayoutPanel.SetColumnSpan(this.tableLayoutPanel, 3);
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.importantInfoLabel, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.importantInfoParagraphs, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.infoTableLayoutPanel, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.importantBoldInfoParagraphs, 0, 1);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(13, 13);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 4;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(810, 256);
            this.tableLayoutPanel.TabIndex = 7;
            // 
            // importantInfoLabel
            // 
            this.importantInfoLabel.AutoSize = true;
            this.importantInfoLabel.BackColor = Color.Transparent;
            this.importantInfoLabel.DisabledTextColor = Color.Empty;
            this.importantInfoLabel.HighlightBackColor = Color.White;
            this.importantInfoLabel.HighlightBorderColor = Color.Black;
            this.importantInfoLabel.HighlightText = false;
            this.importantInfoLabel.Location = new System.Drawing.Point(3, 0);
            this.importantInfoLabel.Name = "importantInfoLabel";
            this.importantInfoLabel.Size = new System.Drawing.Size(359, 20);
            this.importantInfoLabel.TabIndex = 4;
            controlTheme2.Font = ThemeFont.ActivityHeaderText;
            controlTheme2.Text = InspireStringKeys.RECEIVER_UPDATE_DIALOG_UPDATE_LABEL_IMPORTANT_INFORMATION;
            this.controlThemeProvider1.SetTheme(this.importantInfoLabel, controlTheme2);
            // 
            // infoTableLayoutPanel
            // 
            this.infoTableLayoutPanel.AutoSize = true;
            this.infoTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.infoTableLayoutPanel.ColumnCount = 2;
            this.infoTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.infoTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.infoTableLayoutPanel.Controls.Add(this.leftReceiverMatrixUpdateInfoPanel, 1, 0);
            this.infoTableLayoutPanel.Controls.Add(this.rightReceiverMatrixUpdateInfoPanel, 0, 0);
            this.infoTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoTableLayoutPanel.Location = new System.Drawing.Point(0, 88);
            this.infoTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.infoTableLayoutPanel.Name = "infoTableLayoutPanel";
            this.infoTableLayoutPanel.RowCount = 1;
            this.infoTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.infoTableLayoutPanel.Size = new System.Drawing.Size(810, 168);
            this.infoTableLayoutPanel.TabIndex = 6;
            this.infoTableLayoutPanel.Paint += new PaintEventHandler(this.infoTableLayoutPanel_Paint);
            // 
            // leftReceiverMatrixUpdateInfoPanel
            // 
            this.leftReceiverMatrixUpdateInfoPanel.AutoSize = true;
            this.leftReceiverMatrixUpdateInfoPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.leftReceiverMatrixUpdateInfoPanel.CurrentMatrix = "<Matrix>";
            this.leftReceiverMatrixUpdateInfoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftReceiverMatrixUpdateInfoPanel.InstrumentProductName = "<Product Name>";
            this.leftReceiverMatrixUpdateInfoPanel.Location = new System.Drawing.Point(425, 20);
            this.leftReceiverMatrixUpdateInfoPanel.Margin = new System.Windows.Forms.Padding(20);
            this.leftReceiverMatrixUpdateInfoPanel.Name = "leftReceiverMatrixUpdateInfoPanel";
            this.leftReceiverMatrixUpdateInfoPanel.Side = Zenrovio.Hia.Audiology.Side.Left;
            this.leftReceiverMatrixUpdateInfoPanel.Size = new System.Drawing.Size(365, 128);
            this.leftReceiverMatrixUpdateInfoPanel.TabIndex = 3;
            this.leftReceiverMatrixUpdateInfoPanel.UpdateMatrix = "<Matrix>";
            // 
            // rightReceiverMatrixUpdateInfoPanel
            // 
            this.rightReceiverMatrixUpdateInfoPanel.AutoSize = true;
            this.rightReceiverMatrixUpdateInfoPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.rightReceiverMatrixUpdateInfoPanel.CurrentMatrix = "<Matrix>";
            this.rightReceiverMatrixUpdateInfoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightReceiverMatrixUpdateInfoPanel.InstrumentProductName = "<Product Name>";
            this.rightReceiverMatrixUpdateInfoPanel.Location = new System.Drawing.Point(20, 20);
            this.rightReceiverMatrixUpdateInfoPanel.Margin = new System.Windows.Forms.Padding(20);
            this.rightReceiverMatrixUpdateInfoPanel.Name = "rightReceiverMatrixUpdateInfoPanel";
            this.rightReceiverMatrixUpdateInfoPanel.Side = Zenrovio.Hia.Audiology.Side.Right;
            this.rightReceiverMatrixUpdateInfoPanel.Size = new System.Drawing.Size(365, 128);
            this.rightReceiverMatrixUpdateInfoPanel.TabIndex = 2;
            this.rightReceiverMatrixUpdateInfoPanel.UpdateMatrix = "<Matrix>";
            // 
            // importantBoldInfoParagraphs
            // 
            this.importantBoldInfoParagraphs.AutoSize = true;
            this.importantBoldInfoParagraphs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.importantBoldInfoParagraphs.BackColor = Color.Transparent;
            this.importantBoldInfoParagraphs.Bulleted = true;
            this.importantBoldInfoParagraphs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.importantBoldInfoParagraphs.Location = new System.Drawing.Point(0, 20);
            this.importantBoldInfoParagraphs.Margin = new System.Windows.Forms.Padding(0);
            this.importantBoldInfoParagraphs.Name = "importantBoldInfoParagraphs";
            this.importantBoldInfoParagraphs.ParagraphSpacing = 0;
            this.importantBoldInfoParagraphs.Size = new System.Drawing.Size(810, 17);
            this.importantBoldInfoParagraphs.TabIndex = 7;
            paragraphLayoutPanelTheme2.BulletThemeImage = ThemeImage.Bullet;
            paragraphLayoutPanelTheme2.Font = ThemeFont.ActivityDescriptionText;
            paragraphLayoutPanelTheme2.ParagraphStringKeys = new InspireStringKeys[] {
        InspireStringKeys.RECEIVER_GAIN_CHANGE__SAME_WORLD_REQUIRED,
        InspireStringKeys.RECEIVER_UPDATE_DIALOG_UPDATE_BULLET_CONNECT_INSTRUMENTS};
            this.controlThemeProvider1.SetTheme(this.importantBoldInfoParagraphs, paragraphLayoutPanelTheme2);
            // 
            // updateButton
            // 
            this.updateButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.updateButton.BackColor = Color.Transparent;
            this.updateButton.Location = new System.Drawing.Point(549, 304);
            this.updateButton.Name = "updateButton";
            this.updateButton.PushedStyle = new RoundButtonStyle(Color.FromArgb(88, 89, 91), System.Drawing.Color.White, Color.FromArgb(204, 204, 204), LinearGradientMode.Vertical, Color.FromArgb(204, 204, 204), Color.FromArgb(204, 204, 204), System.Drawing.Color.White, LinearGradientMode.Vertical, Color.FromArgb(88, 89, 91));
            this.updateButton.Size = new System.Drawing.Size(180, 26);
            this.updateButton.TabIndex = 1;
            roundButtonControlTheme1.RoundButtonTheme = RoundButtonTheme.Blue;
            roundButtonControlTheme1.Text = InspireStringKeys.RECEIVER_UPDATE_DIALOG_UPDATE_BUTTON;
            this.controlThemeProvider1.SetTheme(this.updateButton, roundButtonControlTheme1);
            this.updateButton.UseVisualStyleBackColor = true;
            this.updateButton.Click += new EventHandler(this.updateButton_Click);
            // 
            // progressBar1
            // 
            this.contentTableLayoutPanel.SetColumnSpan(this.progressBar1, 3);
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBar1.Location = new System.Drawing.Point(13, 275);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(810, 23);
            this.progressBar1.TabIndex = 1;
            // 
            // closeButton
            // 
            this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeButton.BackColor = Color.Transparent;
            this.closeButton.Location = new System.Drawing.Point(735, 304);
            this.closeButton.Name = "closeButton";
            this.closeButton.PushedStyle = new RoundButtonStyle(Color.FromArgb(88, 89, 91), System.Drawing.Color.White, Color.FromArgb(204, 204, 204), LinearGradientMode.Vertical, Color.FromArgb(204, 204, 204), Color.FromArgb(204, 204, 204), System.Drawing.Color.White, LinearGradientMode.Vertical, Color.FromArgb(88, 89, 91));
            this.closeButton.Size = new System.Drawing.Size(88, 26);
            this.closeButton.TabIndex = 2;
            roundButtonControlTheme2.RoundButtonTheme = RoundButtonTheme.Blue;
            roundButtonControlTheme2.Text = InspireStringKeys.CLOSE_DIALOG;
            this.controlThemeProvider1.SetTheme(this.closeButton, roundButtonControlTheme2);
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            // 
            // contentTableLayoutPanel
            // 
            this.contentTableLayoutPanel.AutoSize = true;
            this.contentTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.contentTableLayoutPanel.BackColor = Color.Transparent;
            this.contentTableLayoutPanel.ColumnCount = 3;
            this.contentTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.contentTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.contentTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.contentTableLayoutPanel.Controls.Add(this.tableLayoutPanel, 0, 0);
            this.contentTableLayoutPanel.Controls.Add(this.closeButton, 2, 2);
            this.contentTableLayoutPanel.Controls.Add(this.progressLabel, 0, 2);
            this.contentTableLayoutPanel.Controls.Add(this.updateButton, 1, 2);
            this.contentTableLayoutPanel.Controls.Add(this.progressBar1, 0, 1);
            this.contentTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.contentTableLayoutPanel.Name = "contentTableLayoutPanel";
            this.contentTableLayoutPanel.Padding = new System.Windows.Forms.Padding(10);
            this.contentTableLayoutPanel.RowCount = 3;
            this.contentTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.contentTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.contentTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.contentTableLayoutPanel.Size = new System.Drawing.Size(836, 343);
            this.contentTableLayoutPanel.TabIndex = 9;
            controlTheme3.ForeColor = ThemeColor.ToolboxModalDialogTextColor;
            this.controlThemeProvider1.SetTheme(this.contentTableLayoutPanel, controlTheme3);
            // 
            // ReceiverUpdateDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(836, 343);
            this.ControlBox = false;
            this.Controls.Add(this.contentTableLayoutPanel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Name = "ReceiverUpdateDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            //Redmine issue:0  #406.8 change caption from 'Acoustic Plumbing Update' to 'Receiver Update'
            controlTheme4.Text = InspireStringKeys.RECEIVER_UPDATE_DIALOG_TITLE_UPDATE;
            this.controlThemeProvider1.SetTheme(this, controlTheme4);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.infoTableLayoutPanel.ResumeLayout(false);
            this.infoTableLayoutPanel.PerformLayout();
            ((ISupportInitialize)(this.updateButton)).EndInit();
            ((ISupportInitialize)(this.closeButton)).EndInit();
            this.contentTableLayoutPanel.ResumeLayout(false);
            this.contentTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
