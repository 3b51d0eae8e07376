/*
 * Runs the audiologist's side of a remote-programming video call and ties it to the fitting layer.
 * The constructor stores the view and remote programming context, then Initialize enumerates
 * cameras and microphones, starts a one-second device poll, and on a background task builds the
 * local publisher and the OpenTok session and connects. SetActive and SetInactive attach and
 * detach the InspireCloudServer handlers; most of them turn fitting events into actions on the
 * context's ActionQueue. RealTimeFittingStarted fills the shared instrument list that the sync,
 * memory-change and close checks read. CurrentSyncButtonState is computed from the queue, the
 * changeset counters and the dirty flag, so every change to those inputs re-raises it. EndSession
 * disconnects and tears the session down.
 */
using OpenTok;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.Cloud;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Zenrovio.Inspire.GlobalViews.WPF.VideoChat
{
    public class VideoChatViewModel : PropertyChangedViewModel
    {
        #region Private Fields

        /// <summary>
        /// Maps an OpenTok stream id to its subscriber. Session_StreamReceived evicts an existing
        /// entry before adding, so the map holds at most one patient stream; it is cleared on
        /// connect and in DestroySession.
        /// </summary>
        private Dictionary<string, Subscriber> _subscriberByStreamId = new Dictionary<string, Subscriber>();
        /// <summary>
        /// Source of the remembered camera and microphone ids; they are read when choosing a device
        /// at startup or after the selected device vanishes, and written back every time a
        /// selection is set.
        /// </summary>
        private HiddenUserPreferencesFacade _hiddenUserPrefs = new HiddenUserPreferencesFacade();
        private SynchronousRemoteProgrammingSessionContext _remoteProgrammingContext;
        /// <summary>
        /// Set true by MemoryEnvironmentChanged and reassigned from AllAidsInFittingAreConnected
        /// whenever aid connection status changes; WaitForSyncToFinish keeps waiting only while
        /// this and the dirty-parameter flag are both true.
        /// </summary>
        private bool _pendingAidRebootDueToMemoryEnvironmentChange;
        /// <summary>
        /// Polls the device lists once a second; stopped in DestroySession.
        /// </summary>
        private DispatcherTimer audioVideoSourceTimer;
        private bool _endCallToggleState;
        /// <summary>
        /// Keeps a burst of queue error-state events down to one posted dialog; it is cleared
        /// inside the posted action after the dialog closes.
        /// </summary>
        private bool _queueErrorDialoguePending;
        private bool _publishAudiologistVideo;
        private bool _canPublishAudiologistVideo;
        private bool _publishAudiologistAudio;
        private bool _canPublishAudiologistAudio;
        private bool _isConnectedToSession;
        private bool _isPatientInSession;
        private bool _isPatientPublishingVideo;
        private bool _isPatientPublishingAudio;
        private bool _isSyncNeeded;
        private bool _isSyncInProgress;
        private bool _showSettingsWindow;
        private List<FittingInstrument> _fittingInstruments = new List<FittingInstrument>();
        private CameraViewModel _currentlySelectedCamera;
        private MicrophoneViewModel _currentlySelectedMicrophone;
        private DelegateCommand _endSessionCommand;
        /// <summary>
        /// Latch that makes AttemptToCloseWindow and AllowedToClose return true at once; set by
        /// CloseWindow and AllowSessionToEndWithoutPrompting and never cleared here.
        /// </summary>
        private bool _allowWindowToClose;
        /// <summary>
        /// Set while AllowedToClose has its prompt open, so clicks that arrive meanwhile are
        /// refused instead of opening a second prompt.
        /// </summary>
        private bool _allowedToCloseRunning;
        private DelegateCommand _settingsCommand;
        private DelegateCommand _syncChangesCommand;


        #endregion
        #region Public Fields

        /// <summary>
        /// Supplies the two render targets: audiologistVideo for the local preview and patientVideo
        /// for the remote stream.
        /// </summary>
        public readonly VideoChatView VideoChatView;
        public Session VideoSession;
        public Publisher AudiologistStreamPublisher;

        #endregion
        #region Constructors
        /// <summary>
        /// VideoChatView and the context must be assigned before Initialize, because the background
        /// task it starts builds a publisher that renders into VideoChatView.audiologistVideo.
        /// </summary>
        public VideoChatViewModel(VideoChatView videoChatView, IRealTimeRemoteProgrammingAccessKeys accessKeys, SynchronousRemoteProgrammingSessionContext context)
        {
            VideoChatView = videoChatView;

            _remoteProgrammingContext = context;

            Initialize(accessKeys);
        }
        #endregion

        private void Initialize(IRealTimeRemoteProgrammingAccessKeys accessKeys)
        {
            IsPatientInSession = false;
            IsConnectedToSession = false;

            // Both publish flags start on. No publisher exists yet, so the setters only store the
            // value and raise the tooltip change;
            // BuildAudiologistStreamPublisherFromCurrentlySelectedSources later combines them with
            // the CanPublish flags.
            PublishAudiologistAudio = true;
            PublishAudiologistVideo = true;
            
            // On this first call the collection is created empty, so the refresh treats the list
            // as emptied and already selects the remembered or first camera; the block below then
            // repeats that choice.
            RefreshAvailableCameras();

            if (AvailableCameras?.Count > 0)
            {
                string defaultCameraFromPref = _hiddenUserPrefs.DefaultVideoSource;
                // Example: with the remembered id "B" and cameras [A, B], B is selected; if the
                // remembered id matches none of them, A, the first entry, is used. Because the
                // session is not connected yet, the selection setter saves the preference but does
                // not rebuild the publisher.
                var defaultCameraModel = AvailableCameras.FirstOrDefault(camera => camera?.SystemId == defaultCameraFromPref); // try to set the default camera as the currrently selected camera
                CurrentlySelectedCamera = defaultCameraModel ?? AvailableCameras[0]; // if the default camera is not found in teh list, default to the first item in the list of available cameras.
            }                

            RefreshAvailableMicrophones();

            if (AvailableMicrophones?.Count > 0)
            {
                string defaultMicFromPref = _hiddenUserPrefs.DefaultAudioSource;
                var defaultMicModel = AvailableMicrophones.FirstOrDefault(mic => mic?.SystemId == defaultMicFromPref);
                CurrentlySelectedMicrophone = defaultMicModel ?? AvailableMicrophones[0];
            }

            // A DispatcherTimer raises Tick on the dispatcher of the thread that created it, so
            // the camera and microphone collections are refreshed on that same thread.
            audioVideoSourceTimer = new DispatcherTimer();
            audioVideoSourceTimer.Interval = TimeSpan.FromSeconds(1.0);
            audioVideoSourceTimer.Tick += AudioVideoSourceTimer_Tick;
            audioVideoSourceTimer.Start();

            // The publisher is built before the session exists, so the VideoSession?.Publish call
            // inside the update does nothing here; the stream is actually published from
            // Session_Connected once Connect succeeds.
            Task.Run(
                () =>
                {

                    UpdateAudiologistPublisherUsingCurrentlySelectedSources();

                    BuildSession(accessKeys);
                    // Connect is only attempted if Build returned a session; the connection token
                    // comes from the same access keys as the API key and session id.
                    VideoSession?.Connect(accessKeys.ConnectionToken);

                });
        }

        /// <summary>
        /// Each tick diffs both device lists against the system and reselects a device only if the
        /// selected one disappeared or the list had been empty.
        /// </summary>
        void AudioVideoSourceTimer_Tick(object sender, EventArgs e)
        {
            RefreshAvailableCameras();
            RefreshAvailableMicrophones();
        }

        /// <summary>
        /// Sets the View Model to active so it can listen to events
        /// </summary>
        public void SetActive()
        {
            // Every handler added here has a matching removal in SetInactive. Each call adds the
            // handlers again, so calls should alternate with SetInactive.
            InspireCloudServer.RealTimeRemoteSessionNewChangesetNumberProcessedByInspire += InspireCloudServer_OnRealTimeRemoteSessionNewSequenceNumberProcessedByInspire;
            InspireCloudServer.RealTimeRemoteSessionNewChangesetNumberProcessedByMobile += InspireCloudServer_OnRealTimeRemoteSessionNewSequenceNumberProcessedByMobile;
            InspireCloudServer.RealTimeRemoteSessionAidConnectionStatusChanged += InspireCloudServer_RealTimeRemoteSessionAidConnectionStatusChanged;

            InspireCloudServer.RealTimeFittingStarted += InspireCloudServer_RealTimeFittingStarted;

            InspireCloudServer.CurrentMemoryIndexChanged += InspireCloudServer_CurrentMemoryIndexChanged;
            InspireCloudServer.MuteChangeRequested += InspireCloudServer_MuteChangeRequested;
            InspireCloudServer.RemoteFittingVoiceIndicatorDownloadRequested += InspireCloudServer_VoiceIndicatorDownloadRequested;
            InspireCloudServer.CustomMemoryLoadedIntoCurrentInstrument += InspireCloudServer_CustomMemoryLoadedIntoCurrentInstrument;
            InspireCloudServer.RealTimeRemoteSessionActionQueueErrorStateChanged += InspireCloudServer_RealTimeRemoteSessionCommandQueueErrorStateChanged;
            InspireCloudServer.RealTimeRemoteSessionActionQueueRunningStateChanged += InspireCloudServer_RealTimeRemoteSessionActionQueueRunningStateChanged;

            InspireCloudServer.AttemptingToChangeCustomMemory += InspireCloudServer_AttemptingToChangeCustomMemory;
            InspireCloudServer.AttemptingToExitFitting += InspireCloudServer_AttemptingToExitFitting;

            InspireCloudServer.InitializeFeedbackCanceller += InspireCloudServer_InitializeFeedbackCanceller;
            // The post-processing event shares the handler used for UndoTransactionEnd, so both
            // simply mark fitting parameters as dirty.
            InspireCloudServer.FeedbackCancellerPostProcessingCompleted += InspireCloudServer_HavePendingParameterChangesToSync;
            InspireCloudServer.GenerateContinuousToneRequested += InspireCloudServer_GenerateContinuousToneRequested;
            InspireCloudServer.GenerateIndividualToneRequested += InspireCloudServer_GenerateIndividualToneRequested;
            InspireCloudServer.GenerateIndividualToneWithResponseRequested += InspireCloudServer_GenerateIndividualToneWithResponseRequested;
            InspireCloudServer.GenerateToneSequenceRequested += InspireCloudServer_GenerateToneSequenceRequested;
            InspireCloudServer.StopToneRequested += InspireCloudServer_StopToneRequested;
            InspireCloudServer.MemoryEnvironmentChanged += InspireCloudServer_MemoryEnvironmentChanged;
        }
        /// <summary>
        /// Sets the View Model to inactive so it stops listening to events
        /// </summary>
        public void SetInactive()
        {
            InspireCloudServer.RealTimeRemoteSessionNewChangesetNumberProcessedByInspire -= InspireCloudServer_OnRealTimeRemoteSessionNewSequenceNumberProcessedByInspire;
            InspireCloudServer.RealTimeRemoteSessionNewChangesetNumberProcessedByMobile -= InspireCloudServer_OnRealTimeRemoteSessionNewSequenceNumberProcessedByMobile;
            InspireCloudServer.RealTimeRemoteSessionAidConnectionStatusChanged -= InspireCloudServer_RealTimeRemoteSessionAidConnectionStatusChanged;

            InspireCloudServer.RealTimeFittingStarted -= InspireCloudServer_RealTimeFittingStarted;

            InspireCloudServer.CurrentMemoryIndexChanged -= InspireCloudServer_CurrentMemoryIndexChanged;
            InspireCloudServer.MuteChangeRequested -= InspireCloudServer_MuteChangeRequested;
            InspireCloudServer.RemoteFittingVoiceIndicatorDownloadRequested -= InspireCloudServer_VoiceIndicatorDownloadRequested;
            InspireCloudServer.CustomMemoryLoadedIntoCurrentInstrument -= InspireCloudServer_CustomMemoryLoadedIntoCurrentInstrument;
            InspireCloudServer.RealTimeRemoteSessionActionQueueErrorStateChanged -= InspireCloudServer_RealTimeRemoteSessionCommandQueueErrorStateChanged;
            InspireCloudServer.RealTimeRemoteSessionActionQueueRunningStateChanged -= InspireCloudServer_RealTimeRemoteSessionActionQueueRunningStateChanged;

            InspireCloudServer.AttemptingToChangeCustomMemory -= InspireCloudServer_AttemptingToChangeCustomMemory;
            InspireCloudServer.AttemptingToExitFitting -= InspireCloudServer_AttemptingToExitFitting;

            InspireCloudServer.InitializeFeedbackCanceller -= InspireCloudServer_InitializeFeedbackCanceller;
            InspireCloudServer.FeedbackCancellerPostProcessingCompleted -= InspireCloudServer_HavePendingParameterChangesToSync;

            InspireCloudServer.GenerateContinuousToneRequested -= InspireCloudServer_GenerateContinuousToneRequested;
            InspireCloudServer.GenerateIndividualToneRequested -= InspireCloudServer_GenerateIndividualToneRequested;
            InspireCloudServer.GenerateIndividualToneWithResponseRequested -= InspireCloudServer_GenerateIndividualToneWithResponseRequested;
            InspireCloudServer.GenerateToneSequenceRequested -= InspireCloudServer_GenerateToneSequenceRequested;
            InspireCloudServer.StopToneRequested -= InspireCloudServer_StopToneRequested;
            InspireCloudServer.MemoryEnvironmentChanged -= InspireCloudServer_MemoryEnvironmentChanged;

            // After this, GetFittingInstrumentForSide returns null for both sides until the next
            // RealTimeFittingStarted fills the list again.
            UnbindAndClearInstruments();
        }
        private void InspireCloudServer_AttemptingToChangeCustomMemory(object sender, AttemptingToChangeCustomMemoryEventArgs e)
        {
            // The check runs only when leaving a real custom memory and the save summary holds
            // custom-memory actions. Otherwise e.AllowedToChangeMemory is left as the caller set
            // it. On OK the changes are synced before the change is allowed; on any other answer
            // it is refused.
            if (e.OldCustomMemory != FittingInstrumentCloudInformation.INVALID_CUSTOM_MEMORY_IDENTIFIER)
            {
                FittingInstrument rightInstrument = GetFittingInstrumentForSide(Hia.Audiology.Side.Right);
                FittingInstrument leftInstrument = GetFittingInstrumentForSide(Hia.Audiology.Side.Left);

                CloudSaveActionSummary actionSummary = CloudSaveActionSummaryGenerator.GetCloudSaveActionSummary(rightInstrument, leftInstrument);
                if (actionSummary.AnyCustomMemoryActionsExist)
                {
                    string title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_EndSession);
                    var result = SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.msg_ChangingCustomMemoryWithUnsavedChanges), title, System.Windows.Forms.MessageBoxButtons.OKCancel);
                    if (result == "OK")
                    {
                        ExecuteSyncChanges(null);
                        e.AllowedToChangeMemory = true;
                    }
                    else
                    {
                        e.AllowedToChangeMemory = false;
                    }
                }
            }
        }

        void InspireCloudServer_RealTimeRemoteSessionActionQueueRunningStateChanged(object sender, EventArgs e)
        {
            // The notification is posted through AppController's BeginInvoke instead of being
            // raised on the thread that fired the event.
            AppController.Instance.BeginInvoke.BeginInvoke(new Action(() =>
            {
                RaisePropertyChanged("CurrentSyncButtonState");
            }));
        }

        public bool EndCallToggleState
        {
            get
            {
                return _endCallToggleState;
            }
            set
            {
                if(_endCallToggleState != value)
                {
                    _endCallToggleState = value;
                    RaisePropertyChanged("EndCallToggleState");
                }
            }
        }

        void InspireCloudServer_RealTimeRemoteSessionCommandQueueErrorStateChanged(object sender, EventArgs e)
        {
            // The flag is set before posting, so repeated events skip the post until the posted
            // action has run and cleared it.
            if (!_queueErrorDialoguePending)
            {
                _queueErrorDialoguePending = true;
                AppController.Instance.BeginInvoke.BeginInvoke(new Action(() =>
                {
                    // The event reports any error-state change, so the dialog appears only if
                    // LastRunErrored is still true when the posted action runs.
                    if (_remoteProgrammingContext.ActionQueue.LastRunErrored)
                    {
                        string message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.msg_RemoteFittingErrorOccurred);
                        // The hint about checking the connection and pressing the button again is
                        // added only while logged in to the cloud service; otherwise the
                        // sub-message is null.
                        string subMessage = CloudService.Instance.IsLoggedIn ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.msg_CloudSaveCheckInternetAndPressButtonAgain) : null;
                       
                        if (AppController.Instance.PromptForCloudSaveErrorRetry(message, subMessage))
                        {
                            ExecuteSyncChanges(null);
                        }
                    }

                    _queueErrorDialoguePending = false;

                    //Need to update sync button appearance regardless of the result of the dialog since the Queue can error out while processing sync changes too. YEOUCH!
                    RaisePropertyChanged("CurrentSyncButtonState");

                }));
            }
        }

        void InspireCloudServer_RealTimeRemoteSessionAidConnectionStatusChanged(object sender, EventArgs e)
        {
            // Both connection properties read straight from the context, so they have to be raised
            // by hand here.
            RaisePropertyChanged("LeftAidConnected");
            RaisePropertyChanged("RightAidConnected");

            // With no aid in fitting, AllAidsInFittingAreConnected is true, so the pending-reboot
            // flag becomes true.
            _pendingAidRebootDueToMemoryEnvironmentChange = AllAidsInFittingAreConnected; // can't sync them until they've been rebooted again, if they are currently connected they've been rebooted
        }

        private void InspireCloudServer_OnRealTimeRemoteSessionNewSequenceNumberProcessedByMobile(object sender, EventArgs e)
        {
            RaisePropertyChanged("CurrentSyncButtonState");
        }

        private void InspireCloudServer_OnRealTimeRemoteSessionNewSequenceNumberProcessedByInspire(object sender, EventArgs e)
        {
            RaisePropertyChanged("CurrentSyncButtonState");
        }

        private void InspireCloudServer_CustomMemoryLoadedIntoCurrentInstrument(object sender, CustomMemoryLoadedIntoCurrentInstrumentEventArgs e)
        {
            // Each handler from here through the tone methods turns one fitting-layer event into
            // one action on the context's ActionQueue, passing the event arguments through
            // unchanged.
            _remoteProgrammingContext.ActionQueue.AddLoadCustomMemoryAction(e.NewMemoryIndex);
        }

        void InspireCloudServer_CurrentMemoryIndexChanged(object sender, CurrentMemoryIndexChangedEventArgs e)
        {
            _remoteProgrammingContext.ActionQueue.AddChangeActiveMemoryAction(e.NewMemoryIndex);
        }

        void InspireCloudServer_MemoryEnvironmentChanged(object sender, MemoryEnvironmentChangedEventArgs e)
        {
            // Cleared only by the next aid connection status change, when it is reassigned.
            _pendingAidRebootDueToMemoryEnvironmentChange = true; // memory environment changes require an aid reboot to take effect.
        }

        void InspireCloudServer_MuteChangeRequested(object sender, MuteRequestEventArgs e)
        {
            _remoteProgrammingContext.ActionQueue.AddMuteAction(e.Side, e.EnableMute);
        }

        void InspireCloudServer_VoiceIndicatorDownloadRequested(object sender, Hia.Audiology.Instrument.RemoteFittingVoiceIndicatorDownloadEventArgs e)
        {
            _remoteProgrammingContext.ActionQueue.AddVoiceIndicatorDownloadAction(e.Side, e.IndexInMemoryBlock, e.VoiceDataBytes);
        }


        #region Tone Generation Related Methods
        void InspireCloudServer_GenerateContinuousToneRequested(object sender, ToneWithFrequencyAndLevelEventArgs e)
        {
            _remoteProgrammingContext.ActionQueue.AddGenerateContinuousToneAction(e.Side, e.Frequency, e.AcousticLevel);
        }

        void InspireCloudServer_GenerateIndividualToneRequested(object sender, GenerateIndividualToneEventArgs e)
        {
            _remoteProgrammingContext.ActionQueue.AddGenerateIndividualToneAction(e.Side, e.Frequency, e.AcousticLevel, e.Duration);
        }

        void InspireCloudServer_GenerateIndividualToneWithResponseRequested(object sender, GenerateIndividualToneWithResponseEventArgs e)
        {
            _remoteProgrammingContext.ActionQueue.AddGenerateIndividualToneWithResponseAction(e.Side, e.Frequency, e.AcousticLevel);
        }

        void InspireCloudServer_GenerateToneSequenceRequested(object sender, GenerateToneSequenceEventArgs e)
        {
            _remoteProgrammingContext.ActionQueue.AddGenerateToneSequenceAction(e.Side, e.Frequency, e.AcousticLevel, e.ToneDuration, e.SilenceDuration, e.RepeatCount);
        }

        void InspireCloudServer_StopToneRequested(object sender, ToneGenerationEventArgs e)
        {
            _remoteProgrammingContext.ActionQueue.AddStopToneAction(e.Side);
        }

        #endregion
        #region Feedback Canceller Related Methods

        async void InspireCloudServer_InitializeFeedbackCanceller(object sender, RemoteFeedbackCancellerEventArgs e)
        {
            // A sync is forced first so that dirty parameters reach the instrument before the
            // feedback canceller actions are queued. Because of ConfigureAwait(false), the enqueue
            // may run on a thread-pool thread.
            if (IsSyncNeededForDirtyParameters)
            {
                //If some fine tuning occurred before the FC process started, we either have to throw out that fine tuning and lose that progress, or
                //we sync it to the fitting instrument so it can be used by the RSPL commands sent as part of the FC process.
                ExecuteSyncChanges(null);
                await WaitForSyncToFinish().ConfigureAwait(false);
            }
            _remoteProgrammingContext.ActionQueue.AddInitializeFeedbackCancellerAction(e.Side);
        }

        /// <summary>
        /// Returns as soon as either flag is false, checking every 500 ms. ExecuteSyncChanges
        /// clears the dirty flag before it returns, so the loop only waits if UndoTransactionEnd or
        /// the post-processing event sets the flag again while a reboot is pending.
        /// </summary>
        async Task WaitForSyncToFinish()
        {
            while (IsSyncNeededForDirtyParameters && _pendingAidRebootDueToMemoryEnvironmentChange)
            {
                await Task.Delay(500).ConfigureAwait(true);
            }
        }

        void InspireCloudServer_CancelFeedbackCanceller(object sender, EventArgs e)
        {
            _remoteProgrammingContext.ActionQueue.AddCancelFeedbackCancellerAction();
        }

        void InspireCloudServer_ResetFeedbackCanceller(object sender, RemoteFeedbackCancellerEventArgs e)
        {
            _remoteProgrammingContext.ActionQueue.AddResetFeedbackCancellerAction(e.Side);
        }


        #endregion

        #region Load and Bind to Instrument Related Methods / Events

        /// <summary>
        /// Called when a remote user has begun a fitting session and the Fitting Instruments have been set. From this point 
        /// until events are unbound we should have valid pointers to the Inspire internal Fitting LAyer objects. We should not
        /// store pointers to internal objects until this point because Inspire will start and stop fittings multiple times during
        /// while the process of connecting to the remote programming session.
        /// </summary>
        void InspireCloudServer_RealTimeFittingStarted(object sender, EventArgs e)
        {
            //we can't just grab the last fitting session because the user might have gone through the transition to fitting process, and we don't want to have our data from the temp fitting.
            IFittingView view = (AppController.Instance as NavigationController).ActiveView as IFittingView;
            // Nothing is stored unless the active view is a fitting view, so a fitting started
            // from any other view leaves the instrument list empty.
            if (view != null)
            {
                FittingModel fittingModel = view.Model;
                FittingInstrument rightInstrument = fittingModel.FittingDataManager.GetInstrument(Hia.Audiology.Side.Right);
                FittingInstrument leftInstrument = fittingModel.FittingDataManager.GetInstrument(Hia.Audiology.Side.Left);

                // Right is added before left. The list is emptied only by
                // UnbindAndClearInstruments, and GetFittingInstrumentForSide returns the earliest
                // entry for each side.
                _fittingInstruments.Add(rightInstrument);
                _fittingInstruments.Add(leftInstrument);
                // Binds over the whole list, so it must run after the new instruments have been
                // added.
                BindToInstrumentEvents();

                // These properties are computed from the instrument list, so adding to it raises
                // no change on its own; the bindings are told here.
                RaisePropertyChanged("RightAidInFitting");
                RaisePropertyChanged("LeftAidInFitting");
                RaisePropertyChanged("IsAnyAidInFitting");
            }
        }
        /// <summary>
        /// This function binds to any events the view model needs to know about. This function should only be called when there are
        /// known remote users in the session.
        /// </summary>
        private void BindToInstrumentEvents()
        {
            // Instruments without a loaded Instrument object are skipped, and
            // UnbindAndClearInstruments applies the same filter so binding and unbinding stay
            // paired.
            foreach(var fittingInstrument in _fittingInstruments.Where(x=> x.Instrument != null))
            {
                fittingInstrument.Instrument.UndoTransactionEnd += InspireCloudServer_HavePendingParameterChangesToSync;
            }
        }
        /// <summary>
        /// This function unbinds from any events the view model needs to know about and clears it's Fitting Instrument list
        /// The view model should not unbind from anything on the layers below it until after this event has been called.
        /// </summary>
        private void UnbindAndClearInstruments()
        {
            foreach (var fittingInstrument in _fittingInstruments.Where(x => x.Instrument != null))
            {
                fittingInstrument.Instrument.UndoTransactionEnd -= InspireCloudServer_HavePendingParameterChangesToSync;
            }
            // Cleared only after unbinding, because the list is the record of which instruments
            // carry this handler.
            _fittingInstruments.Clear();
        }

        /// <summary>
        /// This event occurs when changes occur to the fitting instrument and Inspire data is in A no-fext state
        /// </summary>
        private void InspireCloudServer_HavePendingParameterChangesToSync(object sender, EventArgs e)
        {
            // Only ever sets the flag; ExecuteSyncChanges is where it is cleared.
            IsSyncNeededForDirtyParameters = true;
        }

        #endregion

        #region Methods For Building / Destroying the OpenTok Session and contained streams and Device Sources

        private void BuildSession(IRealTimeRemoteProgrammingAccessKeys accessKeys)
        {
            // The builder takes the shared OpenTok context plus the API key and session id from
            // the access keys; the connection token is used later by Connect.
            var builder = new Session.Builder(Context.Instance, accessKeys.APIKey, accessKeys.SessionID);
            VideoSession = builder.Build();
            // Handlers are attached only for a built session, and DestroySession removes the same
            // eight.
            if (VideoSession != null)
            {
                VideoSession.Connected += Session_Connected;
                VideoSession.Disconnected += Session_Disconnected;
                VideoSession.Error += Session_Error;
                VideoSession.StreamReceived += Session_StreamReceived;
                VideoSession.StreamDropped += Session_StreamDropped;
                VideoSession.StreamHasAudioChanged += Session_StreamHasAudioChanged;
                VideoSession.StreamHasVideoChanged += Session_StreamHasVideoChanged;
                VideoSession.Signal += Session_Signal;
            }
        }

        /// <summary>
        /// Clears subscribers, stops the device poll, unpublishes the local stream and detaches
        /// session handlers. It does not disconnect; EndSession does that before calling it.
        /// </summary>
        void DestroySession()
        {
            _subscriberByStreamId.Clear();
            audioVideoSourceTimer.Stop();
            if (VideoSession != null)
            {
                DestroyAudiologistStreamPublisher();

                VideoSession.Connected -= Session_Connected;
                VideoSession.Disconnected -= Session_Disconnected;
                VideoSession.Error -= Session_Error;
                VideoSession.StreamReceived -= Session_StreamReceived;
                VideoSession.StreamDropped -= Session_StreamDropped;
                VideoSession.StreamHasAudioChanged -= Session_StreamHasAudioChanged;
                VideoSession.StreamHasVideoChanged -= Session_StreamHasVideoChanged;
                VideoSession.Signal -= Session_Signal;
            }
        }

        # endregion
        #region Video/Audio Publisher and Related Methods

        public bool PublishAudiologistVideo
        {
            get
            {
                return _publishAudiologistVideo;
            }
            set
            {
                // SetProperty's true result gates the side effects, so setting the current value
                // again neither touches the publisher nor re-raises the tooltip. A live publisher
                // is muted or unmuted in place, without a rebuild.
                if (SetProperty(ref _publishAudiologistVideo, value, "PublishAudiologistVideo"))
                {
                    if (AudiologistStreamPublisher != null)
                    {
                        AudiologistStreamPublisher.PublishVideo = PublishAudiologistVideo;
                    }

                    RaisePropertyChanged("VideoTooltip");
                }
            }

        }

        public bool CanPublishAudiologistVideo
        {
            get
            {
                return _canPublishAudiologistVideo;
            }
            set
            {
                // Written by the camera refresh and when no camera can be used;
                // BuildAudiologistStreamPublisherFromCurrentlySelectedSources ANDs it with the
                // user's video toggle.
                SetProperty(ref _canPublishAudiologistVideo, value, "CanPublishAudiologistVideo");
            }
        }

        public bool PublishAudiologistAudio
        {
            get
            {
                return _publishAudiologistAudio;
            }
            set
            {
                // Works like the video toggle: a live publisher is switched in place and the
                // tooltip is re-raised only when the value actually changes.
                if (SetProperty(ref _publishAudiologistAudio, value, "PublishAudiologistAudio"))
                {
                    if (AudiologistStreamPublisher != null)
                    {
                        AudiologistStreamPublisher.PublishAudio = PublishAudiologistAudio;
                    }
                    RaisePropertyChanged("AudioTooltip");
                }
            }

        }

        public bool CanPublishAudiologistAudio
        {
            get
            {
                return _canPublishAudiologistAudio;
            }
            set
            {
                SetProperty(ref _canPublishAudiologistAudio, value, "CanPublishAudiologistAudio");
            }
        }

        public bool IsConnectedToSession
        {
            get
            {
                return _isConnectedToSession;
            }
            set
            {
                // Becomes true in Session_Connected. While true, changing the camera rebuilds and
                // republishes the stream, and changing the microphone re-points the audio input.
                SetProperty(ref _isConnectedToSession, value, "IsConnectedToSession");
            }
        }

        public bool IsPatientInSession
        {
            get
            {
                return _isPatientInSession;
            }
            set
            {
                // The sync button reports Disconnected whenever the patient is absent, so a change
                // here also changes CurrentSyncButtonState.
                if (SetProperty(ref _isPatientInSession, value, "IsPatientInSession"))
                {
                    RaisePropertyChanged("CurrentSyncButtonState");
                }
            }
        }

        public bool IsPatientPublishingVideo
        {
            get
            {
                return _isPatientPublishingVideo;
            }
            set
            {
                SetProperty(ref _isPatientPublishingVideo, value, "IsPatientPublishingVideo");
            }
        }

        public bool IsPatientPublishingAudio
        {
            get
            {
                return _isPatientPublishingAudio;
            }
            set
            {
                SetProperty(ref _isPatientPublishingAudio, value, "IsPatientPublishingAudio");
            }
        }

        public bool IsSyncNeededForDirtyParameters
        {
            get
            {
                return _isSyncNeeded;
            }
            set
            {
                // Set true by parameter-change events and false by ExecuteSyncChanges; it feeds
                // the second SyncNeeded case of CurrentSyncButtonState.
                if (SetProperty(ref _isSyncNeeded, value, "IsSyncNeededForDirtyParameters"))
                {
                    RaisePropertyChanged("CurrentSyncButtonState");
                }
            }
        }

        public bool IsSyncInProgress
        {
            get { return _isSyncInProgress; }
            set
            {
                SetProperty(ref _isSyncInProgress, value, "IsSyncInProgress");
            }
        }

        public bool ShowSettingsWindow
        {
            get { return _showSettingsWindow; }
            set
            {
                SetProperty(ref _showSettingsWindow, value, "ShowSettingsWindow");
            }
        }

        public bool RightAidConnected
        {
            // Read through from the context with no backing field, so changes are announced by
            // InspireCloudServer_RealTimeRemoteSessionAidConnectionStatusChanged.
            get { return _remoteProgrammingContext.RightAidConnected; }
        }

        public bool LeftAidConnected
        {
            get { return _remoteProgrammingContext.LeftAidConnected; }
        }

        public bool RightAidInFitting
        {
            get { return GetFittingInstrumentForSide(Hia.Audiology.Side.Left)?.Instrument != null; }
        }

        public bool LeftAidInFitting
        {
            get { return GetFittingInstrumentForSide(Hia.Audiology.Side.Right)?.Instrument != null; }
        }

        public bool IsAnyAidInFitting
        {
            get { return RightAidInFitting || LeftAidInFitting; }
        }

        public bool AllAidsInFittingAreConnected
        {
            get
            {
                // Starts true and ANDs in the connection of each aid reported in fitting. Example:
                // left in fitting and connected, right not in fitting, gives true whatever
                // RightAidConnected says; with neither in fitting, it is true.
                bool allConnected = true;
                if (LeftAidInFitting)
                {
                    allConnected = allConnected && LeftAidConnected;
                }

                if (RightAidInFitting)
                {
                    allConnected = allConnected && RightAidConnected;
                }

                return allConnected;
            }
        }

        public SyncButtonState CurrentSyncButtonState
        {
            get
            {
                // The checks are ordered. Example with the patient present: queue stopped with
                // queued actions gives SyncNeeded; queue running gives Syncing; queue idle and
                // empty but mobile changeset 4 below Inspire changeset 5 gives Syncing; equal
                // changesets with dirty parameters gives SyncNeeded; otherwise UpToDate. The
                // property is computed on each read, so every input change has to raise
                // "CurrentSyncButtonState".
                bool isActionQueueRunning = _remoteProgrammingContext.ActionQueue.ThreadRunning;

                //Aid not connected state
                if (!IsPatientInSession)
                {
                    return SyncButtonState.Disconnected;
                }

                //Sync needed state
                if (!isActionQueueRunning && _remoteProgrammingContext.ActionQueue.AnyActionsInQueue)
                {
                    return SyncButtonState.SyncNeeded;
                }

                //Sync in progress
                if (isActionQueueRunning)
                {
                    return SyncButtonState.Syncing;
                }

                //Process any messages received over the cloud
                if (_remoteProgrammingContext.LastChangesetProcessedByMobile < _remoteProgrammingContext.LastChangesetProcessedByInspire)
                {
                    return SyncButtonState.Syncing;
                }

                //Handle sync needed state due to dirty parameters
                if (IsSyncNeededForDirtyParameters) //based from last synchronous programming request, if the fitting and fobs were in sync we wouldn't need to send new data.
                {
                    return SyncButtonState.SyncNeeded;
                }

                //Synced state
                return SyncButtonState.UpToDate;
            }
        }


        /// <summary>
        /// Created once by RefreshAvailableCameras and then changed in place, so bindings follow it
        /// through the collection's own change events, not through this property.
        /// </summary>
        public ObservableCollection<CameraViewModel> AvailableCameras
        {
            get;
            set;
        }

        public CameraViewModel CurrentlySelectedCamera
        {
            get
            {
                return _currentlySelectedCamera;
            }
            set
            {
                // The steps after SetProperty run even when the same camera is assigned again: the
                // preference is saved and committed on every set, and while connected the
                // publisher is torn down and rebuilt.
                SetProperty(ref _currentlySelectedCamera, value, "CurrentlySelectedCamera");
                // A null selection stores a null preference, so a later refresh falls back to the
                // first listed camera.
                _hiddenUserPrefs.DefaultVideoSource = _currentlySelectedCamera?.SystemId;
                UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);
                if (IsConnectedToSession)
                {
                    UpdateAudiologistPublisherUsingCurrentlySelectedSources();
                }
            }
        }

        public ObservableCollection<MicrophoneViewModel> AvailableMicrophones
        {
            get;
            set;
        }

        public MicrophoneViewModel CurrentlySelectedMicrophone
        {
            get
            {
                return _currentlySelectedMicrophone;
            }
            set
            {
                // Like the camera setter, it saves the preference on every set. While connected it
                // only re-points the process audio input and does not rebuild the publisher.
                SetProperty(ref _currentlySelectedMicrophone, value, "CurrentlySelectedMicrophone");
                _hiddenUserPrefs.DefaultAudioSource = _currentlySelectedMicrophone?.SystemId;
                UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);
                if (IsConnectedToSession)
                {
                    UpdateAudioInputToCurrentlySelectedMicrophone();
                }
            }
        }

        /// <summary>
        /// The publisher is replaced rather than reconfigured: the old one is unpublished and
        /// disposed, a new one is built from the current selections and published. Exceptions are
        /// logged and swallowed, so a failed rebuild leaves the call running without a new local
        /// stream.
        /// </summary>
        private void UpdateAudiologistPublisherUsingCurrentlySelectedSources()
        {
            try
            {
                DestroyAudiologistStreamPublisher();
                BuildAudiologistStreamPublisherFromCurrentlySelectedSources();
                if (AudiologistStreamPublisher != null)
                {
                    VideoSession?.Publish(AudiologistStreamPublisher);
                }
            }
            catch(Exception ex)
            {
                Logger.LogDebugEntry($"Exception updating audiologist stream publisher - {ex.Message}");
                Logger.LogDebugEntry(ex.StackTrace);
            }
        }

        private void BuildAudiologistStreamPublisherFromCurrentlySelectedSources()
        {
            // The camera capturer is created first because that step clears the video flags when
            // no camera is selected. The microphone is not passed to the builder; it is chosen
            // process-wide through AudioDevice.SetInputAudioDevice before the publisher is built.
            VideoCapturer cameraDeviceForAudiologistVideo = CreateAudiologistCameraFromCurrentlySelectedCamera();
            UpdateAudioInputToCurrentlySelectedMicrophone();

            bool includeAudio = CurrentlySelectedMicrophone != null;
            bool includeVideo = cameraDeviceForAudiologistVideo != null; // show video (even if no video is published) as long as the camera device is available

            try
            {
                var builder = new Publisher.Builder(Context.Instance)
                {
                    Renderer = (includeVideo ? VideoChatView.audiologistVideo : null),
                    Capturer = cameraDeviceForAudiologistVideo,
                    HasAudioTrack = includeAudio,
                    HasVideoTrack = includeVideo,
                };
                AudiologistStreamPublisher = builder.Build();
            }
            catch(Exception e)
            {
                Logger.LogDebugEntry("Error building stream publisher: " + e.Message + Environment.NewLine + e.StackTrace);
            }
            if (AudiologistStreamPublisher != null)
            {
                // Example: a camera is present (CanPublish true) but the user switched video off,
                // so PublishVideo starts false while HasVideoTrack stays true, and a later toggle
                // through PublishAudiologistVideo can turn it on without a rebuild.
                AudiologistStreamPublisher.PublishAudio = CanPublishAudiologistAudio && PublishAudiologistAudio;
                AudiologistStreamPublisher.PublishVideo = CanPublishAudiologistVideo && PublishAudiologistVideo;

                // The matching removal is in DestroyAudiologistStreamPublisher.
                AudiologistStreamPublisher.Error += AudiologistVideoPublisher_Error;
            }
        }

        private void DestroyAudiologistStreamPublisher()
        {
            if (AudiologistStreamPublisher != null)
            {
                try
                {
                    // Unpublish is attempted only while the session holds a connection. Before
                    // connecting, or after disconnecting, the publisher is just detached and
                    // disposed.
                    if (VideoSession.Connection != null)
                    {
                        VideoSession?.Unpublish(AudiologistStreamPublisher);
                    }

                    AudiologistStreamPublisher.Error -= AudiologistVideoPublisher_Error;
                }
                catch(Exception ex)
                {
                    Logger.LogDebugEntry($"Error destroying audiologist stream: {ex.Message}");
                }
                finally
                {
                    // make sure to dispose the stream publisher
                    AudiologistStreamPublisher.Dispose();
                }
            }

        }

        private VideoCapturer CreateAudiologistCameraFromCurrentlySelectedCamera()
        {
            try
            {
                if (CurrentlySelectedCamera != null)
                {
                    Logger.LogDebugEntry("Using camera device for audiologist video - " + CurrentlySelectedCamera.DisplayName);
                    // The capture resolution and frame rate are fixed at medium and 30 fps for
                    // every camera.
                    var videoCapturer = CurrentlySelectedCamera.VideoDevice.CreateVideoCapturer(VideoCapturer.Resolution.MEDIUM, VideoCapturer.FrameRate.FPS30);
                    return videoCapturer;
                }
                else
                {
                    // With no camera selected, both video flags are forced off, which also updates
                    // a live publisher and the video tooltip through the PublishAudiologistVideo
                    // setter.
                    PublishAudiologistVideo = false;
                    CanPublishAudiologistVideo = false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogDebugEntry($"Exception creating audiologist camera device - {ex.Message}");
                Logger.LogDebugEntry(ex.StackTrace);
            }

            return null;
        }

        private void UpdateAudioInputToCurrentlySelectedMicrophone()
        {
            try
            {
                if (CurrentlySelectedMicrophone != null)
                {
                    Logger.LogDebugEntry($"Using microphone device for audiologist audio - {CurrentlySelectedMicrophone.DisplayName}");

                    // Sets the process-wide input device, which is why this step alone is enough
                    // when only the microphone changes.
                    AudioDevice.SetInputAudioDevice(CurrentlySelectedMicrophone.AudioDevice);
                }
                else
                {
                    // With no microphone selected, both audio flags are forced off the same way as
                    // for video.
                    PublishAudiologistAudio = false;
                    CanPublishAudiologistAudio = false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogDebugEntry($"Exception creating audiologist audio device - {ex.Message}");
                Logger.LogDebugEntry(ex.StackTrace);
            }
        }

        /// <summary>
        /// Diffs by device id in two passes: it adds detected devices that are not listed, then
        /// removes listed ones that are no longer detected. Example: list [A, B] with B selected
        /// and detected [A, C]: C is added, giving [A, B, C]; B is removed, giving [A, C]; since B
        /// was selected, the remembered camera or else A is selected.
        /// </summary>
        private void RefreshAvailableCameras()
        {
            bool allCurrentItemsDeleted = false;
            bool selectedItemWasDeleted = false;

            IList<VideoCapturer.VideoDevice> cameraDevicesAvailable = VideoCapturer.EnumerateDevices();

            if (AvailableCameras == null)
            {
                AvailableCameras = new ObservableCollection<CameraViewModel>();
            }

            // True when the list was empty before this refresh, which covers the first call and
            // recovery after every camera vanished, so a newly plugged camera gets selected.
            allCurrentItemsDeleted = !AvailableCameras.Any();
            foreach (VideoCapturer.VideoDevice cameraDetected in cameraDevicesAvailable)
            {
                bool itemAlreadyExists = AvailableCameras.Any(cameraInList => cameraInList.SystemId == cameraDetected.Id);
                if (!itemAlreadyExists)
                {
                    AvailableCameras.Add(new CameraViewModel(cameraDetected));
                }
            }

            // Removals are collected and applied after the loop, because changing an
            // ObservableCollection while enumerating it throws InvalidOperationException.
            List<CameraViewModel> removeList = new List<CameraViewModel>();
            foreach (var cameraInList in AvailableCameras)
            {
                var itemExistsInNewList = cameraDevicesAvailable.Any(cameraDetected => cameraDetected.Id == cameraInList.SystemId);
                if (!itemExistsInNewList)
                {
                    if (cameraInList.SystemId == CurrentlySelectedCamera?.SystemId)
                    {
                        selectedItemWasDeleted = true;
                    }

                    removeList.Add(cameraInList);
                }
            }

            foreach (var item in removeList)
            {
                AvailableCameras.Remove(item);
            }

            // Availability is recomputed from the list on every tick, whether or not anything
            // changed.
            CanPublishAudiologistVideo = AvailableCameras.Count > 0;
            if (selectedItemWasDeleted || allCurrentItemsDeleted)
            {
                // try to find the default camera in the list of new cameras...
                var defaultCamera = AvailableCameras.FirstOrDefault(x => x.SystemId == _hiddenUserPrefs.DefaultVideoSource);

                // With no cameras left, CanPublishAudiologistVideo is false and the selection is
                // set to null, which turns video off through
                // CreateAudiologistCameraFromCurrentlySelectedCamera the next time the publisher
                // is built.
                if (defaultCamera == null && AvailableCameras.Count() > 0)
                {
                    // if the default camera is not found, just use the first item in the list of available cameras
                    defaultCamera = AvailableCameras[0];
                }

                // if no cameras are available, set current camera to null, otherwise set the default camera
                CurrentlySelectedCamera = CanPublishAudiologistVideo ? defaultCamera : null;
            }
            // Raised on every tick, because the tooltip depends on the list count, which changes
            // without any property notification.
            RaisePropertyChanged("VideoTooltip");

        }

        /// <summary>
        /// Same two-pass diff and reselection as RefreshAvailableCameras, applied to input audio
        /// devices and the remembered audio source.
        /// </summary>
        private void RefreshAvailableMicrophones()
        {
            bool allCurrentItemsDeleted = false;
            bool selectedItemWasDeleted = false;

            IList<AudioDevice.InputAudioDevice> microphoneDevicesAvailable = AudioDevice.EnumerateInputAudioDevices();
            if (AvailableMicrophones == null)
            {
                AvailableMicrophones = new ObservableCollection<MicrophoneViewModel>();
            }

            allCurrentItemsDeleted = !AvailableMicrophones.Any();

            // add whatever is in the system, but doesn't exist in the list
            foreach (AudioDevice.InputAudioDevice microphoneDetected in microphoneDevicesAvailable)
            {
                bool itemAlreadyExists = AvailableMicrophones.Any(microphoneInList => microphoneInList.SystemId == microphoneDetected.Id);
                if (!itemAlreadyExists)
                {
                    AvailableMicrophones.Add(new MicrophoneViewModel(microphoneDetected));
                }
            }

            // remove whatever is in the UI that isn't in the system anymore
            List<MicrophoneViewModel> removeList = new List<MicrophoneViewModel>();
            foreach (var microphoneInList in AvailableMicrophones)
            {
                var itemExistsInNewList = microphoneDevicesAvailable.Any(microphoneDetected => microphoneDetected.Id == microphoneInList.SystemId);
                if (!itemExistsInNewList)
                {
                    if (microphoneInList.SystemId == CurrentlySelectedMicrophone?.SystemId)
                    {
                        selectedItemWasDeleted = true;
                    }

                    removeList.Add(microphoneInList);
                }
            }

            foreach (var item in removeList)
            {
                AvailableMicrophones.Remove(item);
            }
            

            // Availability again follows the list count; with an empty list the selection below is
            // set to null.
            CanPublishAudiologistAudio = AvailableMicrophones.Count > 0;
            if (selectedItemWasDeleted || allCurrentItemsDeleted)
            {
                // try to find the default mic in the list of new microphones...
                var defaultMic = AvailableMicrophones.FirstOrDefault(x => x.SystemId == _hiddenUserPrefs.DefaultAudioSource);

                if (defaultMic == null && AvailableMicrophones.Count() > 0)
                {
                    // if the default mic is not found, just use the first item in the list of available microphones
                    defaultMic = AvailableMicrophones[0];
                }

                // if no microphones are available, set current microphone to null
                CurrentlySelectedMicrophone = CanPublishAudiologistAudio ? defaultMic : null;
            }
            RaisePropertyChanged("AudioTooltip");

        }

        #endregion
        #region End Session Command

        public DelegateCommand EndSessionCommand
        {
            get
            {
                // Created on first access and reused after that; its CanExecute always returns
                // true.
                return _endSessionCommand ?? (_endSessionCommand = new DelegateCommand(ExecuteEndSession, CanExecuteEndSession));
            }
        }

        void ExecuteEndSession(object parameter)
        {            
            InspireCloudServer.OnRealTimeRemoteSessionCallCloseRequested(false); //close down remote session, but not the Inspire Fitting Session
        }

        void InspireCloudServer_AttemptingToExitFitting(object sender, AttemptingToExitFittingEventArgs e)
        {
            // Vetoes leaving the fitting whenever AllowedToClose refuses, so a pending prompt or a
            // No answer keeps the fitting open.
            if (!AllowedToClose())
            {
                e.AbortExitFitting = true;
            }
        }

        public bool AttemptToCloseWindow()
        {
            // Closing works in two phases. The first attempt returns false to cancel the close and
            // posts a check. If that check passes, CloseWindow sets the latch and requests the
            // close again, and this time the call returns true.
            if (_allowWindowToClose)
            {
                return true;
            }

            try
            {
                // Any exception from posting is swallowed, and the method still returns false.
                AppController.Instance.BeginInvoke.BeginInvoke(new Action(() =>
                {
                    if (AllowedToClose())
                    {
                        CloseWindow();
                    }
                }));
            }
            catch
            { }

            return false;
        }

        private bool AllowedToClose()
        {
            //give use functional feedback that they are trying to close this window.

            EndCallToggleState = true;

            if (_allowWindowToClose)
            {
                return true;
            }

            //Something can take awhile to execute...  Eat the button click event until it's done.
            if (_allowedToCloseRunning)
            {
                return false;
            }
            _allowedToCloseRunning = true;

            FittingInstrument rightFittingInstrument = GetFittingInstrumentForSide(Hia.Audiology.Side.Right);
            FittingInstrument leftFittingInstrument = GetFittingInstrumentForSide(Hia.Audiology.Side.Left);


            //Do nothing as everything has been synced up, and no pending changes.
            if (rightFittingInstrument == null && leftFittingInstrument == null)
            {
                _allowedToCloseRunning = false;
                return true;
            }

            InspireStringEnums.InspireStringKeys message;
            CloudSaveActionSummary actionSummary = CloudSaveActionSummaryGenerator.GetCloudSaveActionSummary(rightFittingInstrument, leftFittingInstrument);
            // The remote side is behind when the mobile changeset is lower than Inspire's; for
            // example 7 against 9 counts as out of sync even with an empty queue and no save
            // actions.
            bool _anyPingFittingChangedOnRemoteDevice = _remoteProgrammingContext.LastChangesetProcessedByMobile < _remoteProgrammingContext.LastChangesetProcessedByInspire;
            bool _anyChangesInActionQueue = _remoteProgrammingContext.ActionQueue.AnyActionsInQueue;
            bool _anyComponentsOutOfSync = actionSummary.AnyActionsExist || _anyPingFittingChangedOnRemoteDevice || _anyChangesInActionQueue;

            // OK/Cancel stays only for the last case below, where the patient has left with
            // unsynced changes; the other two cases ask Yes/No.
            System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.OKCancel;
            
            if (!_anyComponentsOutOfSync) //if there are no pending changes, prompt to leave the session.
            {
                message = InspireStringEnums.InspireStringKeys.msg_EndCloudSession;
                buttons = System.Windows.Forms.MessageBoxButtons.YesNo;
            }
            else if (IsPatientInSession) //if the patient is still in the session, prompt about lost changes.
            {
                message = InspireStringEnums.InspireStringKeys.msg_YouHaveDirtyCloudChangesYouStillHaveTimeToCancel;
                buttons = System.Windows.Forms.MessageBoxButtons.YesNo;
            }
            else  // if the patient is not still in the session, we don't allow the audio to leave the session, and thus don't offer the option to retain session.
            {
                message = InspireStringEnums.InspireStringKeys.msg_YouHaveDirtyCloudChangesAndPatientHasNoChanceToTakeYouUpOnYourOfferToRetryCloudSave;
            }

            string result = SimpleCustomWpfMessageBox.Show(UITranslator.GetString(message), UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_EndSession), buttons, CustomMessageBoxIcon.Alert, "");
            // Either affirmative label counts as consent, so the same check covers both button
            // layouts.
            bool ok = result == "OK" || result == "Yes";

            EndCallToggleState = false;
            _allowedToCloseRunning = false;
            return ok;
        }

        private void CloseWindow()
        {
            // The latch is set before the close request, so AttemptToCloseWindow and
            // AllowedToClose triggered by that request pass without another prompt.
            _allowWindowToClose = true;
            InspireCloudServer.OnRealTimeRemoteSessionCallCloseRequested(false);
        }

        public void AllowSessionToEndWithoutPrompting()
        {
            // Only sets the latch; the close itself must be requested by other code.
            _allowWindowToClose = true;
        }
        #endregion

        public void EndSession()
        {
            // The active view is captured on the calling thread before the reset is posted.
            var view = (AppController.Instance as NavigationController).ActiveView as IFittingView;
            // Returns the fitting to memory 0 and unmutes both sides. AsyncWaitHandle.WaitOne
            // blocks the calling thread until the posted action has run, so the reset is finished
            // before the session is disconnected.
            AppController.Instance.BeginInvoke.BeginInvoke(new Action(() =>
            {
                if (view != null)
                {
                    FittingModel fittingModel = view.Model;
                    fittingModel.SetCurrentMemory(0);
                    fittingModel.LeftFittingInstrument?.MuteSideManager?.SetMuteState(false);
                    fittingModel.RightFittingInstrument?.MuteSideManager?.SetMuteState(false);
                }
            })).AsyncWaitHandle.WaitOne();

            // Disconnect is called only while a connection exists; DestroySession then runs either
            // way.
            if (VideoSession.Connection != null)
            {
                VideoSession.Disconnect();
            }

            DestroySession();
            // Set directly, because DestroySession detaches Session_Disconnected, which would
            // otherwise clear this flag.
            IsConnectedToSession = false;
        }

        private bool CanExecuteEndSession(object arg)
        {
            return true;
        }

        public DelegateCommand SettingsCommand
        {
            get
            {
                return _settingsCommand ?? (_settingsCommand = new DelegateCommand(ExecuteSettings, CanExecuteSettings));
            }
        }

        void ExecuteSettings(object parameter)
        {
            // Toggles the flag; the settings window's visibility is bound to it.
            ShowSettingsWindow = !ShowSettingsWindow;
        }

        private bool CanExecuteSettings(object arg)
        {
            return true;
        }

        public DelegateCommand SyncChangesCommand
        {
            get
            {
                return _syncChangesCommand ?? (_syncChangesCommand = new DelegateCommand(ExecuteSyncChanges, CanExecuteSyncChanges));
            }
        }

        private FittingInstrument GetFittingInstrumentForSide(Hia.Audiology.Side side)
        {
            // Returns the first instrument for the side, or null if none has been stored since the
            // last clear.
            return _fittingInstruments.Where(x => x.Side == side).FirstOrDefault();
        }

        void ExecuteSyncChanges(object parameter)
        {
            FittingInstrument rightFittingInstrument = GetFittingInstrumentForSide(Hia.Audiology.Side.Right);
            FittingInstrument leftFittingInstrument = GetFittingInstrumentForSide(Hia.Audiology.Side.Left);

            var cloudSaveActionSummary = CloudSaveActionSummaryGenerator.GetCloudSaveActionSummary(rightFittingInstrument, leftFittingInstrument);
            // If the instruments have cloud-save actions, those are processed; otherwise the
            // queued remote actions are started by hand. Null instruments are passed straight to
            // the summary generator.
            if (cloudSaveActionSummary.AnyActionsExist)
            {
                CloudFittingFunctions.ProcessCloudSaveActionSummary(cloudSaveActionSummary, rightFittingInstrument, leftFittingInstrument);
            }
            else
            {
                _remoteProgrammingContext.ActionQueue.ManuallyStartQueue(); // This was where the final fitting sync code came from, but we also try to sync automatically when a patient detected event is fired in InspireCloudServer.cs.
            }

            // Cleared and announced whichever branch ran, so the button leaves SyncNeeded at once;
            // later queue events move it to Syncing or UpToDate.
            IsSyncNeededForDirtyParameters = false;
            RaisePropertyChanged("CurrentSyncButtonState");
        }

        private bool CanExecuteSyncChanges(object arg)
        {
            return true;
        }


        #region Event Handlers
        
        private void Session_Signal(object sender, OpenTok.Session.SignalEventArgs e)
        {
            // Passes each signal's type and payload, together with the shared context, to the
            // signal processor.
            VonageSignalProcessor.ProcessSignal(_remoteProgrammingContext, e.Type, e.Data);
        }

        private void Session_Connected(object sender, EventArgs e)
        {
            // Subscriptions from a previous connection are dropped from the map before this
            // connection receives its streams.
            _subscriberByStreamId.Clear();
            if (VideoSession != null)
            {
                if (AudiologistStreamPublisher != null)
                {
                    // This is where the publisher built during Initialize is first published,
                    // since the session did not exist when it was built.
                    VideoSession?.Publish(AudiologistStreamPublisher);
                }
                // Setting this turns on the live publisher updates in the camera and microphone
                // setters.
                IsConnectedToSession = true;
            }
        }

        private void Session_Disconnected(object sender, EventArgs e)
        {
            IsConnectedToSession = false;
            // Only the flag is cleared here; the wider teardown is left to InspireCloudServer's
            // disconnect handling.
            InspireCloudServer.OnRealTimeRemoteSessionDisconnected();
        }

        private void Session_Error(object sender, Session.ErrorEventArgs e)
        {
            // Only this one error code gets a message box and closes the call through CloseWindow,
            // which skips the unsaved-changes prompt; every other error is reported to
            // InspireCloudServer.
            if ((int)e.ErrorCode == 1022)
            {
                AppController.Instance.BeginInvoke.BeginInvoke(new Action(() =>
                {
                    SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.msg_ExtremeFitPortalError), UITranslator.GetString(InspireStringEnums.InspireStringKeys.msg_RemoteFittingErrorOccurred), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Alert, "");

                    CloseWindow();
                }));
                
            }
            else
            {
                InspireCloudServer.OnRealTimeRemoteSessionError();
            }
        }

        /// <summary>
        /// At most one remote stream is kept. Example: while subscribed to stream S1, receiving S2
        /// unsubscribes S1 (errors ignored), removes it, then subscribes to S2 rendering into
        /// patientVideo, so the count reported below is 1.
        /// </summary>
        private void Session_StreamReceived(object sender, Session.StreamEventArgs e)
        {
            // for now assume only one person is on the remote session.
            if (_subscriberByStreamId.Count > 0)
            {
                // just in case, attempt to clear out a stale session if there is one...
                var randomSubscriber = _subscriberByStreamId.First();
                try
                {
                    VideoSession.Unsubscribe(randomSubscriber.Value);
                }
                catch { } // it probably already doesn't exist...

                _subscriberByStreamId.Remove(randomSubscriber.Key);
            }

            var subscriber = new Subscriber.Builder(Context.Instance, e.Stream)
            {
                Renderer = VideoChatView.patientVideo
            }.Build();

            VideoSession.Subscribe(subscriber);
            _subscriberByStreamId.Add(e.Stream.Id, subscriber);


            // The patient's flags are taken from the new stream, and IsPatientInSession going true
            // moves the sync button out of Disconnected.
            IsPatientPublishingAudio = e.Stream.HasAudio;
            IsPatientPublishingVideo = e.Stream.HasVideo;
            IsPatientInSession = true;

            InspireCloudServer.OnRealTimeRemoteSessionOtherUsersCountChanged(new RealTimeRemoteSessionOtherUsersCountChangedEventArgs(_subscriberByStreamId.Count));
        }

        private void Session_StreamDropped(object sender, Session.StreamEventArgs e)
        {
            // Drops for streams not in the map, such as one already evicted by StreamReceived, are
            // ignored.
            if (_subscriberByStreamId.ContainsKey(e.Stream.Id))
            {
                Subscriber subscriber = _subscriberByStreamId[e.Stream.Id];
                if (subscriber != null)
                {
                    // have to put in the try-catch because if the publisher is updated in the UI (e.g. webcam change) the unsubscribe can get triggered...
                    try
                    {
                        VideoSession.Unsubscribe(subscriber);
                    }
                    catch { } // it probably already doesn't exist...
                    _subscriberByStreamId.Remove(e.Stream.Id);

                    // Losing the patient's stream also marks both aids disconnected in the
                    // context. Raising the status event lets listeners, including this view
                    // model's own handler while active, refresh the aid properties and reboot
                    // flag.
                    IsPatientPublishingAudio = false;
                    IsPatientPublishingVideo = false;
                    IsPatientInSession = false;
                    _remoteProgrammingContext.LeftAidConnected = false;
                    _remoteProgrammingContext.RightAidConnected = false;
                    InspireCloudServer.OnRealTimeRemoteSessionAidConnectionStatusChanged();

                }
            }
        }

        private void Session_StreamHasVideoChanged(object sender, Session.StreamEventArgs e)
        {
            // Both change handlers copy both flags from the stream, so either event fixes both;
            // streams not in the map are ignored.
            if (_subscriberByStreamId.Count > 0)
            {
                if (_subscriberByStreamId.ContainsKey(e.Stream.Id))
                {
                    IsPatientPublishingAudio = e.Stream.HasAudio;
                    IsPatientPublishingVideo = e.Stream.HasVideo;
                }
            }
        }

        private void Session_StreamHasAudioChanged(object sender, Session.StreamEventArgs e)
        {
            if (_subscriberByStreamId.Count > 0)
            {
                // Same update as the video change handler.
                if (_subscriberByStreamId.ContainsKey(e.Stream.Id))
                {
                    IsPatientPublishingAudio = e.Stream.HasAudio;
                    IsPatientPublishingVideo = e.Stream.HasVideo;
                }
            }
        }

        private void AudiologistVideoPublisher_Error(object sender, Publisher.ErrorEventArgs e)
        {
        }

        #endregion

        public string AudioTooltip
        {
            get
            {
                // Precedence: no microphones at all, then enabled, then disabled. The CanPublish
                // flag is not consulted.
                if(AvailableMicrophones.Count == 0)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.msg_AudioNotAvailable);
                }
                else if(PublishAudiologistAudio)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.msg_AudioEnabled);
                }
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.msg_AudioDisabled);
            }
        }

        public string VideoTooltip
        {
            get
            {
                // Same precedence for video: no cameras at all, then the user's video toggle.
                if (AvailableCameras.Count == 0)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.msg_VideoNotAvailable);
                }
                else if(PublishAudiologistVideo)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.msg_VideoEnabled);
                }
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.msg_VideoDisabled);
            }
        }

    }
}
