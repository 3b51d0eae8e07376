/*
 * Drives an interactive sound-space canvas on which a pointer position is interpolated into
 * hearing-instrument parameters for each supported side, with bookmarks (pins) and at most one
 * favorite. Initialize stores the canvas size and calls Reset, which snapshots the instruments for
 * cancel and rebuilds the per-side interpolating features; it then starts model refresh and
 * real-time level monitoring. Pointer and bookmark actions go through TrackMouseMove to a
 * throttled DoSpaceInterpolation. A remote control sends ';'-separated text commands that are
 * parsed, marshalled to the UI thread and mapped onto the same bookmark and interpolation paths.
 * Deactivate either applies the favorite inside an undo transaction or restores the snapshot, then
 * logs usage.
 */
using InspireStringEnums;
using Zenrovio.DataTracking;
using Zenrovio.DataTracking.DataTrackingObjects;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.ExternalProviders;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.SoundInSpace;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WinFormDialogResult = System.Windows.Forms.DialogResult;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SubjectiveSpaceDataContext : AdjustmentFittingViewModel, ISubjectiveSpaceCurveProvider, IDisposable
    {
        /// <summary>
        /// Created only for the non-tinnitus variant in OnInitializeComplete. It refreshes the
        /// audiology models every 500 ms. Deactivate stops it and sets it to null.
        /// </summary>
        private DispatcherTimer _modelUpdateTimer;
        /// <summary>
        /// Holds the per-side objects returned by SerializeForUndo during Reset. Deactivate casts
        /// each one to byte[] to restore that side on cancel, or clears them when a favorite is
        /// saved.
        /// </summary>
        private readonly Dictionary<Side, object> SerializedInstruments = new Dictionary<Side, object>(2);
        /// <summary>
        /// Holds the left and right curves captured at Reset time. GetOriginalCurves returns them
        /// so views can compare the current curves against the starting state.
        /// </summary>
        private readonly GenericPair<ClonedCurves> _OriginalCurvesForUndo = new GenericPair<ClonedCurves>(null, null);
        protected double _canvasWidth;
        /// <summary>
        /// NaN until Initialize supplies the real size. Tile math on NaN yields NaN positions,
        /// which Remote_UpdateTiles rejects.
        /// </summary>
        protected double _canvasHeight = double.NaN;
        private Dictionary<Side, AudiologyAdjustmentOption> _startingTinnitusFluctuationOptions = new Dictionary<Side, AudiologyAdjustmentOption>(2);
        /// <summary>
        /// Maps each side to the sound-point feature that does its interpolation.
        /// ResetInterpolators refills it, and DoSpaceInterpolationNoWait expects an entry for every
        /// supported side.
        /// </summary>
        private Dictionary<Side, ISoundPointFeature> _subjectiveSpaceServicesPerSide = new Dictionary<Side, ISoundPointFeature>(2);
        /// <summary>
        /// Registration tokens from AddExternalProviderToFeatureComposition. Disposing them in
        /// RemoveExternalProviders undoes the registrations.
        /// </summary>
        private List<IDisposable> _disposableExternalProviderTokens = new List<IDisposable>();
        private ISpaceSoundController _soundController;
        private bool _isRemoteConnected;
        /// <summary>
        /// Starts true and flips to false on the first user or remote interaction. The IsStarting
        /// setter runs the one-time start-up side effects on that change.
        /// </summary>
        private bool _isStarting = true;
        private DelegateCommand showSoundPointHelpTextCommand;
        private bool showSoundPointHelpText;
        private ImageBrush _subSpaceBackground;
        private ObservableCollection<Tile> _tiles;
        /// <summary>
        /// Set once a remote handshake reports version 2 or higher. It gates every message that
        /// carries JSON data to the remote.
        /// </summary>
        private bool _canUseV2Protocol;
        private Brush greenBrush, yellowBrush, redBrush;
        private IRemoteControlAdapter _remoteControlAdapter;
        private bool _showToolbar;
        private bool _isInitialized;
        private ObservableCollection<BookmarkState> _bookmarks;
        protected ISubjectiveSpaceService _subjectiveSpaceServiceProvider;
        private bool _remoteControlWasUsed;
        /// <summary>
        /// Throttle flag for DoSpaceInterpolation: while it is set, new pointer positions are
        /// dropped until timer_Tick clears it.
        /// </summary>
        private bool _waitingForSpaceInterpolation;
        /// <summary>
        /// When true, DoSpaceInterpolation and DoSpaceInterpolationNoWait do nothing.
        /// UpdateToFavoriteBookmark lifts it temporarily.
        /// </summary>
        private bool _interpolationFrozen;
        private bool _isInterpolating;
        private bool _isShowingCloseMessage;
        /// <summary>
        /// The bookmark whose captured curves GetCurrentBookmarkCurves reports. It can differ from
        /// the one flagged IsParameterSetActive.
        /// </summary>
        private BookmarkState _currentlyVisibleBookmark;

        /// <summary>
        /// Chains to the context-only constructor first, which sets the playback level to NaN and
        /// loads the background, and then overrides the level with the injected value.
        /// </summary>
        [ImportingConstructor]
        public SubjectiveSpaceDataContext(double levelToUseForSoundPlayback, ISubjectiveSpaceService subjectiveSpaceServiceProvider, ISubjectiveSpaceSoundService soundService, ISubjectiveSpaceCalibrationService calibrationService, IFittingViewModelContext context, Dispatcher dispatcher)
            : this(context)
        {
            Dispatcher = dispatcher;

            LevelToUseForSubjectiveSpaceSoundPlayback = levelToUseForSoundPlayback;
            _subjectiveSpaceServiceProvider = subjectiveSpaceServiceProvider;
            // The sound controller is built from the final playback level and the service locale,
            // so it must be created after both are set.
            _soundController = new SpaceSoundController(LevelToUseForSubjectiveSpaceSoundPlayback, soundService, subjectiveSpaceServiceProvider.Locale);
            // Watching IsPlaying lets playback changes, from any source, be mirrored to a
            // connected remote.
            _soundController.PropertyChanged += new PropertyChangedEventHandler(_soundController_PropertyChanged);

            CalibrationService = calibrationService;

            // Runs at construction, while the canvas size is still 0 by NaN. ResetInterpolators
            // reloads the providers once Initialize has stored the real size.
            LoadExternalProviders();
        }

        public Dispatcher Dispatcher { get; private set; }

        public SubjectiveSpaceGraphViewModel RightGraphViewModel { get; set; }

        public SubjectiveSpaceGraphViewModel LeftGraphViewModel { get; set; }

        /// <summary>
        /// Sends one code to the remote when playback starts and another when it stops. This is
        /// skipped when no adapter exists or the remote is not connected.
        /// </summary>
        private void _soundController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsPlaying")
            {
                if (_remoteControlAdapter != null && IsRemoteConnected)
                {
                    if (_soundController.IsPlaying)
                    {
                        _remoteControlAdapter.SendCode(9);
                    }
                    else
                    {
                        _remoteControlAdapter.SendCode(10);
                    }
                }
            }
        }

        public ISubjectiveSpaceCalibrationService CalibrationService { get; set; }

        public SubjectiveSpaceDataContext(IFittingViewModelContext context)
            : base(context)
        {
            LevelToUseForSubjectiveSpaceSoundPlayback = double.NaN;

            // Called on the type, so the pushpin file-name counter restarts for each new data
            // context. Deactivate resets it again on exit.
            BookmarkState.ResetPushPinFileNameIndex();

            // Defaults to true, so adding a bookmark interpolates at its point and refreshes the
            // models before the bookmark captures its curves.
            UpdateModelOnAddBookmark = true;

            // The background bitmap is loaded from a resource packed in this assembly and wrapped
            // in a brush for binding.
            var bf = new BitmapImage();
            bf.BeginInit();
            bf.UriSource = new Uri("pack://application:,,,/Zenrovio.Inspire.FittingViews.WPF;component/SubjectiveSpace/Images/Zenrovio Background.png");
            bf.EndInit();
            SubSpaceBackground = new ImageBrush(bf);
        }

        private void _modelUpdateTimer_Tick(object sender, EventArgs e)
        {
            UpdateVisibleArtifactsDueToSettingChange();
        }

        /// <summary>
        /// ReflectParameters only recomputes the models. ReflectParametersAndReflectAdjustments
        /// also writes the interpolated parameters into the instrument adjustments.
        /// </summary>
        private enum ModelUpdateBehavior
        {
            ReflectParameters, ReflectParametersAndReflectAdjustments
        }

        /// <summary>
        /// The tinnitus variant always pushes parameters through to adjustments on each refresh,
        /// while the standard variant only refreshes the models. The standard variant writes
        /// adjustments only when a favorite is applied.
        /// </summary>
        private void UpdateVisibleArtifactsDueToSettingChange()
        {
            if(_subjectiveSpaceServiceProvider.IsTinnitusSoundPoint)
            {
                UpdateAudiologyModelsForSubjectiveSpace(ModelUpdateBehavior.ReflectParametersAndReflectAdjustments);
            }
            else
            {
                UpdateAudiologyModelsForSubjectiveSpace(ModelUpdateBehavior.ReflectParameters);
            }
        }

        public ISpaceSoundController SoundController
        {
            get
            {
                return _soundController;
            }
        }

        /// <summary>
        /// Returns a new command bound to the sound controller on every read. Bindings that read
        /// the property once keep their own instance.
        /// </summary>
        public ICommand PlayPauseToggleComand
        {
            get
            {
                return new TogglePlayPauseCommand(_soundController);
            }
        }

        private double LevelToUseForSubjectiveSpaceSoundPlayback { get; set; }

        /// <summary>
        /// Ignored before initialization and while a remote is connected. In those states playback
        /// is driven by the remote through Remote_StartClicked and Remote_DoPlayPauseStateSync.
        /// </summary>
        public void PlaySound()
        {
            if (IsInitialized && (!IsRemoteConnected && _soundController != null))
            {
                _soundController.IsPlaying = true;
            }
        }

        public void PauseSound()
        {
            if (IsInitialized && (!IsRemoteConnected && _soundController != null))
            {
                _soundController.IsPlaying = false;
            }
        }

        enum PlayPauseState
        {
            Play, Pause
        }

        /// <summary>
        /// Uses an ordinal comparison, so only the exact locale "en" shows the balloon. "en-US" or
        /// "EN" collapses it.
        /// </summary>
        public Visibility SoundLicenseBalloonVisibility
        {
            get
            {
                string locale = _subjectiveSpaceServiceProvider.Locale;
                if (string.Equals(locale, "en"))
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Joins three translated paragraphs with a blank line between each. The next two
        /// properties follow the same pattern.
        /// </summary>
        public string SoundSpace_HelpExplore
        {
            get
            {
                return
                    UITranslator.GetString(InspireStringKeys.SoundSpace_HelpExplore1) + Environment.NewLine + Environment.NewLine +
                    UITranslator.GetString(InspireStringKeys.SoundSpace_HelpExplore2) + Environment.NewLine + Environment.NewLine +
                    UITranslator.GetString(InspireStringKeys.SoundSpace_HelpExplore3);
            }
        }

        public string SoundSpace_HelpFavorite
        {
            get
            {
                return
                    UITranslator.GetString(InspireStringKeys.SoundSpace_HelpFavorite1) + Environment.NewLine + Environment.NewLine +
                    UITranslator.GetString(InspireStringKeys.SoundSpace_HelpFavorite2) + Environment.NewLine + Environment.NewLine +
                    UITranslator.GetString(InspireStringKeys.SoundSpace_HelpFavorite3);
            }
        }

        public string SoundSpace_HelpPick
        {
            get
            {
                return
                    UITranslator.GetString(InspireStringKeys.SoundSpace_HelpPick1) + Environment.NewLine + Environment.NewLine +
                    UITranslator.GetString(InspireStringKeys.SoundSpace_HelpPick2) + Environment.NewLine + Environment.NewLine +
                    UITranslator.GetString(InspireStringKeys.SoundSpace_HelpPick3);
            }
        }

        /// <summary>
        /// Priority order: a connected remote decides through its adapter, then the start-up phase
        /// always shows the toolbar, and otherwise the toolbar is shown only while interpolation is
        /// stopped.
        /// </summary>
        public bool IsMediaToolbarVisible
        {
            get
            {
                if (_remoteControlAdapter != null)
                {
                    if (IsRemoteConnected)
                    {
                        return _remoteControlAdapter.IsMediaToolbarVisible;
                    }
                }

                if (IsStarting)
                {
                    return true;
                }

                return !IsInterpolating;
            }
        }

        /// <summary>
        /// Always posts to the UI thread because the setters raise property-changed notifications
        /// that bound controls consume. RemoteControlWasUsed stays true afterwards for usage
        /// logging.
        /// </summary>
        private void RemoteControl_Connected(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                IsRemoteConnected = true;
                RemoteControlWasUsed = true;
            }));
        }

        public bool NoRemoteConnected
        {
            get
            {
                return !_isRemoteConnected;
            }
        }

        public bool IsRemoteConnected
        {
            get
            {
                return _isRemoteConnected;
            }
            set
            {
                // Raises change notifications for the two dependent properties as well, because
                // both are computed from this flag.
                _isRemoteConnected = value;
                OnPropertyChanged("IsRemoteConnected");
                OnPropertyChanged("NoRemoteConnected");
                OnPropertyChanged("IsMediaToolbarVisible");
            }
        }

        public void DisconnectRemote()
        {
            if (_remoteControlAdapter != null)
            {
                _remoteControlAdapter.Disconnect();
            }
        }

        /// <summary>
        /// Lazily created once and reused. The command only turns the help text on; nothing here
        /// turns it off.
        /// </summary>
        public DelegateCommand ShowSoundPointHelpTextCommand
        {
            get
            {
                return showSoundPointHelpTextCommand ?? (showSoundPointHelpTextCommand = new DelegateCommand((object param) =>
                    {
                        ShowSoundPointHelpText = true;
                    }));
            }
        }

        public bool ShowSoundPointHelpText
        {
            get
            {
                return showSoundPointHelpText;
            }
            set
            {
                this.SetProperty(ref this.showSoundPointHelpText, value, () => ShowSoundPointHelpText);
            }
        }

        /// <summary>
        /// Clearing first is required because Dictionary.Add throws on a duplicate key, and Reset
        /// calls this again on each Initialize. Curves are captured as gain curves in the
        /// InputOutput view mode and as output curves otherwise. Sides without an instrument are
        /// skipped.
        /// </summary>
        private void SerializeInstrumentsForPossibleCancel(FittingInstrument leftInstrument, FittingInstrument rightInstrument)
        {
            SerializedInstruments.Clear();

            if (leftInstrument != null && leftInstrument.Instrument != null)
            {
                if (leftInstrument.ModelAndTargetParameters.ViewMode == ViewMode.InputOutput)
                {
                    _OriginalCurvesForUndo.SetValue(Side.Left, new ClonedCurves(leftInstrument.GetModelCurves<ModelGainCurves>()));
                }
                else
                {
                    _OriginalCurvesForUndo.SetValue(Side.Left, new ClonedCurves(leftInstrument.GetModelCurves<ModelOutputCurves>()));
                }
                // The cast requires the instrument to implement IUndoItem. The returned object is
                // later passed to DeserializeIntoForUndo as a byte array to restore this side.
                SerializedInstruments.Add(Side.Left, ((IUndoItem)leftInstrument.Instrument).SerializeForUndo());
            }

            if (rightInstrument != null && rightInstrument.Instrument != null)
            {
                if (rightInstrument.ModelAndTargetParameters.ViewMode == ViewMode.InputOutput)
                {
                    _OriginalCurvesForUndo.SetValue(Side.Right, new ClonedCurves(rightInstrument.GetModelCurves<ModelGainCurves>()));
                }
                else
                {
                    _OriginalCurvesForUndo.SetValue(Side.Right, new ClonedCurves(rightInstrument.GetModelCurves<ModelOutputCurves>()));
                }
                SerializedInstruments.Add(Side.Right, ((IUndoItem)rightInstrument.Instrument).SerializeForUndo());
            }
        }

        public bool IsTinnitusSoundPoint
        {
            get
            {
                return _subjectiveSpaceServiceProvider.IsTinnitusSoundPoint;
            }
        }

        public ImageBrush SubSpaceBackground
        {
            get
            {
                return _subSpaceBackground;
            }
            set
            {
                _subSpaceBackground = value;
                OnPropertyChanged("SubSpaceBackground");
            }
        }

        /// <summary>
        /// Creates the adapter only once. Later calls with a different dispatcher are ignored. The
        /// three subscriptions route remote messages, connects and disconnects into this class.
        /// </summary>
        public void CreateRemoteControl(Dispatcher dispatcher)
        {
            if (_remoteControlAdapter == null)
            {
                _remoteControlAdapter = RemoteControlAdapterFactory.CreateRemoteControl(dispatcher);

                _remoteControlAdapter.ResponseReceived += new EventHandler<StringBuilderEventArgs>(RemoteControl_ResponseReceived);
                _remoteControlAdapter.Connected += new EventHandler(RemoteControl_Connected);
                _remoteControlAdapter.Disconnected += new EventHandler(RemoteControl_Disconnected);

                OnPropertyChanged("RemoteControl");
            }
        }

        /// <summary>
        /// Every remote command first switches into active interpolation. The first one also ends
        /// the start-up phase, which triggers the one-time side effects in the IsStarting setter.
        /// </summary>
        private void Remote_DoCommon()
        {
            IsInterpolating = true;
            IsStarting = false;
        }

        /// <summary>
        /// Remote events can arrive on a non-UI thread, so the method reposts itself through the
        /// dispatcher and only runs the work once it is on the UI thread. The other Remote_
        /// handlers use the same pattern.
        /// </summary>
        private void Remote_AddBookmark(int remoteViewportWidth, int remoteViewportHeight, int x, int y)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Remote_AddBookmark(remoteViewportWidth, remoteViewportHeight, x, y);
                }));
            }
            else
            {
                InternalAddBookmark(remoteViewportWidth, remoteViewportHeight, x, y);
            }
        }

        /// <summary>
        /// Remote coordinates are first normalized against the remote viewport and then mapped onto
        /// the local canvas. For example, (768, 192) on a 1024x768 remote gives ratios (0.5, 0.5),
        /// which is (450, 100) on a 600x400 canvas.
        /// </summary>
        private void InternalAddBookmark(int remoteViewportWidth, int remoteViewportHeight, int x, int y)
        {
            Remote_DoCommon();
            Point ratios = GetRatioFromCenter(remoteViewportWidth, remoteViewportHeight, x, y);
            Point realPoints = GetRealCoordinateFromRatio(_canvasWidth, _canvasHeight, ratios.X, ratios.Y);
            Remote_UpdateTiles(realPoints);
            TrackMouseMove(realPoints, UpdateModelBehavior.DoUpdate);
            // Receives the remote x, y and viewport size. The new bookmark's CenterX and CenterY
            // therefore hold remote-viewport coordinates, while its ratios match the local point.
            AddBookmarkByCoordinate(x, y, remoteViewportWidth, remoteViewportHeight, null, null);

            // Exact floating equality works here because each bookmark's ratios came from
            // GetRatioFromCenter with the same inputs. That makes only the just-added bookmark
            // active.
            Point point2 = GetRatioFromCenter(remoteViewportWidth, remoteViewportHeight, x, y);
            foreach (BookmarkState bookmark2 in Bookmarks)
            {
                if ((bookmark2.XLocationRatio == point2.X) && (bookmark2.YLocationRatio == point2.Y))
                {
                    bookmark2.IsParameterSetActive = true;
                }
                else
                {
                    bookmark2.IsParameterSetActive = false;
                }
            }
        }

        /// <summary>
        /// Detaches the pin view from its Canvas before removing the state. If the removed pin was
        /// the visible one, the last remaining pin becomes visible and active and the space moves
        /// to it; with no pins left, the space moves to the canvas center.
        /// </summary>
        private void InternalRemoveBookmark(BookmarkState bookmarkToBeRemoved)
        {
            (bookmarkToBeRemoved.Parent as System.Windows.Controls.Canvas).Children.Remove(bookmarkToBeRemoved.UIObject as UIElement);
            // Removing the last bookmark also fires _bookmarks_CollectionChanged, which may
            // restart interpolation and playback.
            Bookmarks.Remove(bookmarkToBeRemoved);

            if (_currentlyVisibleBookmark == bookmarkToBeRemoved)
            {
                BookmarkState lastBookmarkState = null;
                if (Bookmarks.Count > 0)
                {
                    lastBookmarkState = Bookmarks.Last();

                    SetCurrentlyVisibleBookmark(lastBookmarkState);
                    lastBookmarkState.IsParameterSetActive = true;
                    TrackMouseMove(lastBookmarkState, UpdateModelBehavior.DoUpdate);
                }
                else
                {
                    SetCurrentlyVisibleBookmark(null);
                    bookmarkToBeRemoved.IsParameterSetActive = false;
                    TrackMouseMove(new Point(_canvasWidth / 2, _canvasHeight / 2), UpdateModelBehavior.DoUpdate);
                }
            }
        }

        /// <summary>
        /// Snapshots the current model curves for each side that has an instrument, using gain
        /// curves in the InputOutput view mode and output curves otherwise. Sides without an
        /// instrument stay null in the pair.
        /// </summary>
        private GenericPair<IResponseCurves> CaptureCurrentCurves()
        {
            GenericPair<IResponseCurves> curvesCapture = new GenericPair<IResponseCurves>(null, null);

            foreach (Side side in Instruments.GetTrueSide((FittingInstrument instrument, Side trueSide) => { return instrument.Instrument != null; }).GetSingleSideIterator())
            {
                FittingInstrument instrument = Instruments.GetValue(side);

                IResponseCurves curves;

                if (instrument.ModelAndTargetParameters.ViewMode == ViewMode.InputOutput)
                {
                    curves = instrument.GetModelCurves<ModelGainCurves>();

                }
                else
                {
                    curves = instrument.GetModelCurves<ModelOutputCurves>();
                }

                curvesCapture.SetValue(side, new ClonedCurves(curves));
            }

            return curvesCapture;
        }

        /// <summary>
        /// Add a bookmark at the specified Canvas point.
        /// </summary>
        public void AddBookmarkByCoordinate(double X, double Y, double canvasWidth, double canvasHeight, FrameworkElement bookmarkView, Canvas parent)
        {
            // The order matters: interpolate and refresh the models first, and only then capture
            // the curves, so the bookmark stores the curves for its own point.
            ShowToolbar = false;

            BookmarkState bookmark = new BookmarkState();

            if (UpdateModelOnAddBookmark)
            {
                DoSpaceInterpolation(new Point(X, Y), false);
                UpdateAudiologyModelsForSubjectiveSpace(ModelUpdateBehavior.ReflectParameters);
            }

            bookmark.SetCapturedInstrumentState(CaptureCurrentCurves());

            // SetCurrentlyVisibleBookmark raises BookmarkChanged, and the end of this method
            // raises it again, so listeners see two events per added bookmark.
            SetCurrentlyVisibleBookmark(bookmark);

            bookmark.CenterY = Y;
            bookmark.CenterX = X;
            // Ratios are measured against the canvas size passed in, not the stored canvas size.
            // This lets remote-sourced bookmarks compare equal to ratios computed from the remote
            // viewport.
            Point normalized = GetRatioFromCenter(canvasWidth, canvasHeight, X, Y);
            bookmark.XLocationRatio = normalized.X;
            bookmark.YLocationRatio = normalized.Y;

            Bookmarks.Add(bookmark);
            // A caller that supplies a view binds it directly. Otherwise SetupBookmarkView
            // subscribers are expected to create and attach the view for the new state.
            if (bookmarkView != null)
            {
                bookmark.UIObject = bookmarkView;
                bookmark.Parent = parent;
                bookmarkView.DataContext = bookmark;
            }
            else if (SetupBookmarkView != null)
            {
                SetupBookmarkView(this, new BookmarkStateEventArgs(bookmark));
            }

            if (BookmarkChanged != null)
            {
                BookmarkChanged(this, EventArgs.Empty);
            }
        }

        public int BookmarkCount { get; set; }

        public event EventHandler<BookmarkStateEventArgs> SetupBookmarkView;

        /// <summary>
        /// Inverse of GetRatioFromCenter, with the Y axis flipped so that a positive ratio lies
        /// above the center. For example, ratios (-0.5, 0.5) on a 600x400 canvas give x = 300 - 150
        /// = 150 and y = 200 - 100 = 100.
        /// </summary>
        public static Point GetRealCoordinateFromRatio(double canvasWidth, double canvasHeight, double ratioX, double ratioY)
        {
            double xCoord = canvasWidth / 2 + (ratioX * (canvasWidth / 2));
            double yCoord = canvasHeight / 2 + ((-1 * ratioY) * (canvasHeight / 2));
            return new Point(xCoord, yCoord);
        }

        /// <summary>
        /// Maps a canvas point to ratios in the range -1 to 1 around the center, with up as
        /// positive Y. For example, (150, 100) on 600x400 gives ratioX = -(150/300) = -0.5 and
        /// ratioY = 100/200 = 0.5. The two branches below yield the same values as the initial
        /// formulas; for instance X = 450 gives 0.5 either way.
        /// </summary>
        public static Point GetRatioFromCenter(double canvasWidth, double canvasHeight, double X, double Y)
        {
            double ratioX = -1 * ((canvasWidth / 2 - X) / (canvasWidth / 2));
            double ratioY = (canvasHeight / 2 - Y) / (canvasHeight / 2);

            if (X > canvasWidth / 2)
            {
                ratioX = (X - canvasWidth / 2) / (canvasWidth / 2);
            }

            if (Y > canvasHeight / 2)
            {
                ratioY = (Y - canvasHeight / 2) * -1 / (canvasHeight / 2);
            }
            return new Point(ratioX, ratioY);
        }

        private void Remote_ClearViewport(int remoteViewportWidth, int remoteViewportHeight, int x, int y)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Remote_ClearViewport(remoteViewportWidth, remoteViewportHeight, x, y);
                }));
            }
            else
            {
                Remote_DoCommon();
                ClearTilesAndBookmarks();
            }
        }

        /// <summary>
        /// Lazily builds 600 tiles, one per cell of the 30-column by 20-row grid that
        /// Remote_UpdateTiles indexes. Cells are numbered row by row.
        /// </summary>
        public ObservableCollection<Tile> Tiles
        {
            get
            {
                if (_tiles == null)
                {
                    _tiles = new ObservableCollection<Tile>();
                    for (int i = 0; i < 600; ++i)
                    {
                        _tiles.Add(new Tile());
                    }
                }
                return _tiles;
            }
        }

        /// <summary>
        /// Tells the remote to clear before clearing locally, so both views drop their pins
        /// together.
        /// </summary>
        public void ClearAll()
        {
            if (_remoteControlAdapter != null)
            {
                _remoteControlAdapter.SendCode(12);
            }

            ClearTilesAndBookmarks();
        }

        /// <summary>
        /// Clears every favorite flag, then notifies shortcut listeners even when nothing changed.
        /// </summary>
        public void ClearFavorite()
        {
            foreach (BookmarkState bookmark in Bookmarks)
            {
                if (bookmark.IsFavorite)
                {
                    bookmark.IsFavorite = false;
                }
            }

            FireFavoritesExistChanged();
        }

        private void ClearTilesAndBookmarks()
        {
            ShowToolbar = false;
            EraseTilesAndBookmarks();
        }

        /// <summary>
        /// Views are removed from each pin's parent Canvas before the list is cleared, because
        /// clearing only drops the state objects. The clear raises a Reset collection change.
        /// Recentering is skipped while IsInitialized is false, as it is during Reset.
        /// </summary>
        private void EraseTilesAndBookmarks()
        {
            foreach (Tile tile in Tiles)
            {
                tile.IsVisited = false;
            }

            foreach (BookmarkState bookmark in Bookmarks)
            {
                (bookmark.Parent as System.Windows.Controls.Canvas).Children.Remove(bookmark.UIObject as UIElement);
            }

            Bookmarks.Clear();
            SetCurrentlyVisibleBookmark(null);

            if (IsInitialized)
            {
                TrackMouseMove(new Point(_canvasWidth / 2, _canvasHeight / 2), UpdateModelBehavior.DoUpdate);
            }
        }

        /// <summary>
        /// Percentage of grid cells visited. For example, 150 of 600 tiles gives 25.
        /// </summary>
        public double PercentVisited
        {
            get
            {
                return ((Convert.ToDouble(Tiles.Where(delegate(Tile tile) { return tile.IsVisited; }).Count()) / Tiles.Count) * 100);
            }
        }

        /// <summary>
        /// Interpolates to the tapped point first, then removes the first bookmark whose ratios
        /// match exactly. The break is required because removing from the collection inside the
        /// foreach would make the next iteration throw.
        /// </summary>
        private void Remote_ClearBookmarkByCoordinate(int remoteViewportWidth, int remoteViewportHeight, int x, int y)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Remote_ClearBookmarkByCoordinate(remoteViewportWidth, remoteViewportHeight, x, y);
                }));
            }
            else
            {
                Remote_DoCommon();
                Remote_DoInterpolation(remoteViewportWidth, remoteViewportHeight, x, y);

                Point localPoints = GetRatioFromCenter(remoteViewportWidth, remoteViewportHeight, x, y);
                foreach (BookmarkState bookmark in Bookmarks)
                {
                    if ((bookmark.XLocationRatio == localPoints.X) && (bookmark.YLocationRatio == localPoints.Y))
                    {
                        InternalRemoveBookmark(bookmark);
                        break;
                    }
                }

                FireFavoritesExistChanged();
            }
        }

        /// <summary>
        /// Keeps the single-favorite rule by clearing the flag on every other bookmark. It then
        /// moves to the marked point, writes its parameters into the adjustments through
        /// UpdateToFavoriteBookmark, and notifies listeners before informing a V2 remote.
        /// </summary>
        public void MarkBookmarkAsFavorite(BookmarkState bookmark)
        {
            if (bookmark == null)
            {
                return;
            }

            BookmarkState markedBookmark = null;

            foreach (BookmarkState loopBookmark in Bookmarks)
            {
                if (bookmark == loopBookmark)
                {
                    markedBookmark = loopBookmark;
                    loopBookmark.IsFavorite = true;
                }
                else
                {
                    loopBookmark.IsFavorite = false;
                }
            }

            TrackMouseMove(markedBookmark, UpdateModelBehavior.DoUpdate);
            UpdateToFavoriteBookmark();
            FireFavoritesExistChanged();

            if (_canUseV2Protocol)
            {
                if (_remoteControlAdapter != null)
                {
                    SoundPointRemoveBookmarkRemotingState markBookmarkState = new SoundPointRemoveBookmarkRemotingState();
                    markBookmarkState.RatioX = markedBookmark.CenterX;
                    markBookmarkState.RatioY = markedBookmark.CenterY;
                    // Tells the remote to mark this bookmark item as the favorite.
                    markBookmarkState.Code = 15;

                    // Serializes the state to JSON in a memory stream; the 1000 is only the
                    // starting capacity. The stream is rewound so the reader returns the whole
                    // text, which is sent alongside the code.
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(SoundPointRemoveBookmarkRemotingState));
                    MemoryStream stream = new MemoryStream(1000);
                    serializer.WriteObject(stream, markBookmarkState);
                    stream.Seek(0, SeekOrigin.Begin);
                    string serializedData = (new StreamReader(stream)).ReadToEnd();
                    _remoteControlAdapter.SendCodeWithData(15, serializedData);
                }
            }
        }

        /// <summary>
        /// Like MarkBookmarkAsFavorite, but it only changes which pin is active and moves the space
        /// there. Favorites and adjustments are left as they are.
        /// </summary>
        public void SelectBookmark(BookmarkState bookmark)
        {
            if (bookmark == null)
            {
                return;
            }

            BookmarkState markedBookmark = null;

            foreach (BookmarkState loopBookmark in Bookmarks)
            {
                if (bookmark == loopBookmark)
                {
                    markedBookmark = loopBookmark;
                    loopBookmark.IsParameterSetActive = true;
                }
                else
                {
                    loopBookmark.IsParameterSetActive = false;
                }
            }

            TrackMouseMove(markedBookmark, UpdateModelBehavior.DoUpdate);

            if (_canUseV2Protocol)
            {
                if (_remoteControlAdapter != null)
                {
                    SoundPointRemoveBookmarkRemotingState markBookmarkState = new SoundPointRemoveBookmarkRemotingState();
                    markBookmarkState.RatioX = markedBookmark.CenterX;
                    markBookmarkState.RatioY = markedBookmark.CenterY;
                    markBookmarkState.Code = 16;

                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(SoundPointRemoveBookmarkRemotingState));
                    MemoryStream stream = new MemoryStream(1000);
                    serializer.WriteObject(stream, markBookmarkState);
                    stream.Seek(0, SeekOrigin.Begin);
                    string serializedData = (new StreamReader(stream)).ReadToEnd();
                    _remoteControlAdapter.SendCodeWithData(16, serializedData);
                }
            }
        }

        /// <summary>
        /// If no bookmark matches the tapped ratios, the loop has already cleared every favorite
        /// and the method returns without moving or notifying.
        /// </summary>
        private void Remote_MarkBookmarkAsFavoriteByCoordinate(int remoteViewportWidth, int remoteViewportHeight, int x, int y)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Remote_MarkBookmarkAsFavoriteByCoordinate(remoteViewportWidth, remoteViewportHeight, x, y);
                }));
            }
            else
            {
                Remote_DoCommon();
                Remote_DoInterpolation(remoteViewportWidth, remoteViewportHeight, x, y);

                Point localPoints = GetRatioFromCenter(remoteViewportWidth, remoteViewportHeight, x, y);
                BookmarkState markedBookmark = null;

                foreach (BookmarkState loopBookmark in Bookmarks)
                {
                    if ((loopBookmark.XLocationRatio == localPoints.X) && (loopBookmark.YLocationRatio == localPoints.Y))
                    {
                        markedBookmark = loopBookmark;
                        loopBookmark.IsFavorite = true;
                    }
                    else
                    {
                        loopBookmark.IsFavorite = false;
                    }
                }

                if (markedBookmark == null)
                {
                    return;
                }

                TrackMouseMove(markedBookmark, UpdateModelBehavior.DoUpdate);
                UpdateToFavoriteBookmark();
                FireFavoritesExistChanged();
            }
        }

        /// <summary>
        /// Moves the space to the remote point without a model update (TrackMouseMove defaults to
        /// DoNothing); the models are refreshed later by the periodic timer when it runs. It also
        /// marks the visited tile and activates any pin at exactly that point.
        /// </summary>
        private void Remote_DoInterpolation(int remoteViewportWidth, int remoteViewportHeight, int x, int y)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Remote_DoInterpolation(remoteViewportWidth, remoteViewportHeight, x, y);
                }));
            }
            else
            {
                Remote_DoCommon();

                Point ratios = GetRatioFromCenter(remoteViewportWidth, remoteViewportHeight, x, y);
                Point realPoints = GetRealCoordinateFromRatio(_canvasWidth, _canvasHeight, ratios.X, ratios.Y);

                Remote_UpdateTiles(realPoints);
                TrackMouseMove(realPoints);
                Point point2 = GetRatioFromCenter(remoteViewportWidth, remoteViewportHeight, x, y);
                foreach (BookmarkState bookmark2 in Bookmarks)
                {
                    if ((bookmark2.XLocationRatio == point2.X) && (bookmark2.YLocationRatio == point2.Y))
                    {
                        bookmark2.IsParameterSetActive = true;
                    }
                    else
                    {
                        bookmark2.IsParameterSetActive = false;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a canvas point to a cell of the 30x20 grid. For example, (450, 100) on 600x400
        /// gives column trunc(22.5) = 22 and row trunc(5) = 5, so index 5 * 30 + 22 = 172. Points
        /// on or beyond the right or bottom edge, or NaN from an uninitialized canvas, are ignored.
        /// </summary>
        private void Remote_UpdateTiles(Point realCoordinate)
        {
            double columnPosition = Math.Truncate(realCoordinate.X / _canvasWidth * 30);
            double rowPosition = Math.Truncate(realCoordinate.Y / _canvasHeight * 20);
            if (double.IsNaN(columnPosition) || double.IsNaN(rowPosition) || columnPosition < 0 || columnPosition >= 30 || rowPosition < 0 || rowPosition >= 20)
            {
                return;
            }

            int columnIndex = Convert.ToInt32(columnPosition);
            int rowIndex = Convert.ToInt32(rowPosition) * 30;
            int tileIndex = rowIndex + columnIndex;

            if (tileIndex < 0 || tileIndex >= Tiles.Count)
            {
                return;
            }

            Tiles[tileIndex].IsVisited = true;
        }

        private void RemoteControl_ResponseReceived(object sender, StringBuilderEventArgs e)
        {
            // We could have multiple responses so we need to strip off the
            // first response then leave the rest for the next loop.
            string allText = e.StringBuilder.ToString();
            // Each message has the form command:x:y:viewportWidth:viewportHeight. If the text does
            // not end with ';', the last token is an incomplete message and is left in the
            // builder. For example, "3:100:200:1024:768;1:5" processes the first message and
            // leaves "1:5".
            string[] tokenizedMsg = allText.Split(new char[] { ';' });
            int cmdKeyLength = tokenizedMsg.Length;
            if (!allText.EndsWith(";"))
            {
                cmdKeyLength = tokenizedMsg.Length - 1;
            }

            for (int i = 0; i < cmdKeyLength; ++i)
            {
                string msg = tokenizedMsg[i];
                string[] tokenizedMsg2 = msg.Split(new char[] { ':' });
                // A malformed message, like the uninitialized checks below, returns without
                // consuming it. That message and everything after it stay in the builder.
                if (string.IsNullOrEmpty(allText) || (tokenizedMsg2.Length < 5))
                {
                    return;
                }

                // Fields 3 and 4 are parsed for every message, the handshake included, before the
                // command is looked up.
                int remoteViewportWidth = Convert.ToInt32(tokenizedMsg2[3], CultureInfo.InvariantCulture);
                int remoteViewportHeight = Convert.ToInt32(tokenizedMsg2[4], CultureInfo.InvariantCulture);

                switch (tokenizedMsg2[0])
                {
                    case "1": // AddBookmark
                        if (!IsInitialized)
                        {
                            return;
                        }

                        Remote_AddBookmark(remoteViewportWidth, remoteViewportHeight, Convert.ToInt32(tokenizedMsg2[1], CultureInfo.InvariantCulture), Convert.ToInt32(tokenizedMsg2[2], CultureInfo.InvariantCulture));
                        break;

                    case "2": // markBookmarkAsFavorite
                        if (!IsInitialized)
                        {
                            return;
                        }

                        Remote_MarkBookmarkAsFavoriteByCoordinate(remoteViewportWidth, remoteViewportHeight, Convert.ToInt32(tokenizedMsg2[1], CultureInfo.InvariantCulture), Convert.ToInt32(tokenizedMsg2[2], CultureInfo.InvariantCulture));
                        break;

                    case "3": // DoInterpolation
                        if (!IsInitialized)
                        {
                            return;
                        }

                        Remote_DoInterpolation(remoteViewportWidth, remoteViewportHeight, Convert.ToInt32(tokenizedMsg2[1], CultureInfo.InvariantCulture), Convert.ToInt32(tokenizedMsg2[2], CultureInfo.InvariantCulture));
                        break;

                    case "4": // ClearViewport
                        if (!IsInitialized)
                        {
                            return;
                        }

                        Remote_ClearViewport(remoteViewportWidth, remoteViewportHeight, Convert.ToInt32(tokenizedMsg2[1], CultureInfo.InvariantCulture), Convert.ToInt32(tokenizedMsg2[2], CultureInfo.InvariantCulture));
                        break;

                    case "5": // ClearBookmarkByCoordinate
                        if (!IsInitialized)
                        {
                            return;
                        }

                        Remote_ClearBookmarkByCoordinate(remoteViewportWidth, remoteViewportHeight, Convert.ToInt32(tokenizedMsg2[1], CultureInfo.InvariantCulture), Convert.ToInt32(tokenizedMsg2[2], CultureInfo.InvariantCulture));
                        break;

                    case "6": // DoPlayPauseStateSync
                        if (!IsInitialized)
                        {
                            return;
                        }

                        // Field 1 carries the playback state: "1" means play and any other value
                        // means pause.
                        Remote_DoPlayPauseStateSync(tokenizedMsg2[1] == "1" ? PlayPauseState.Play : PlayPauseState.Pause);
                        break;

                    case "7": // StartClicked
                        if (!IsInitialized)
                        {
                            return;
                        }

                        Remote_StartClicked();
                        break;

                    case "8": // ListenToBookmarkByCoordinate
                        if (!IsInitialized)
                        {
                            return;
                        }

                        Remote_ListenToBookmarkByCoordinate(remoteViewportWidth, remoteViewportHeight, Convert.ToInt32(tokenizedMsg2[1], CultureInfo.InvariantCulture), Convert.ToInt32(tokenizedMsg2[2], CultureInfo.InvariantCulture));
                        break;

                    // The handshake reports its version in field 1. Version 2 or above enables the
                    // JSON-carrying messages sent by the bookmark methods.
                    case "129": // RemoteStarted
                        {
                            double remoteHandshakeVersion = Convert.ToInt32(tokenizedMsg2[1], CultureInfo.InvariantCulture);
                            if (remoteHandshakeVersion >= 2)
                            {
                                _canUseV2Protocol = true;
                            }
                        }

                        break;
                }

                // Consumes the processed message plus its ';' from the front of the shared
                // builder. For example, an 18-character message removes 19 characters. Unknown
                // command codes are consumed the same way without any action.
                e.StringBuilder.Remove(0, msg.Length + 1);
            }
        }

        /// <summary>
        /// Tells the remote to go home, then recenters locally with a model update and notifies
        /// HomeButtonClicked listeners.
        /// </summary>
        public void ResetToHomePosition()
        {
            if (_remoteControlAdapter != null)
            {
                _remoteControlAdapter.SendCode(13);
            }

            TrackMouseMove(new Point(_canvasWidth / 2, _canvasHeight / 2), UpdateModelBehavior.DoUpdate);

            if (HomeButtonClicked != null)
            {
                HomeButtonClicked(this, null);
            }
        }

        /// <summary>
        /// Matches on ratios rather than reference, so any bookmark at the same normalized location
        /// is removed. Only the first match is handled before the break, which also avoids
        /// iterating a modified collection.
        /// </summary>
        public void RemoveBookmark(BookmarkState bookmark)
        {
            if (bookmark == null)
            {
                return;
            }

            foreach (BookmarkState loopBookmark in Bookmarks)
            {
                if ((loopBookmark.XLocationRatio == bookmark.XLocationRatio) && (loopBookmark.YLocationRatio == bookmark.YLocationRatio))
                {
                    InternalRemoveBookmark(loopBookmark);

                    if (_canUseV2Protocol)
                    {
                        if (_remoteControlAdapter != null)
                        {
                            SoundPointRemoveBookmarkRemotingState removeBookmarkState = new SoundPointRemoveBookmarkRemotingState();
                            removeBookmarkState.RatioX = loopBookmark.CenterX;
                            removeBookmarkState.RatioY = loopBookmark.CenterY;
                            removeBookmarkState.Code = 11;

                            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(SoundPointRemoveBookmarkRemotingState));
                            MemoryStream stream = new MemoryStream(1000);
                            serializer.WriteObject(stream, removeBookmarkState);
                            stream.Seek(0, SeekOrigin.Begin);
                            string serializedData = (new StreamReader(stream)).ReadToEnd();
                            _remoteControlAdapter.SendCodeWithData(11, serializedData);
                        }
                    }

                    break;
                }
            }

            FireFavoritesExistChanged();
        }

        /// <summary>
        /// Starting from the remote ends the start-up phase through Remote_DoCommon, then forces
        /// playback on.
        /// </summary>
        private void Remote_StartClicked()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Remote_StartClicked();
                }));
            }
            else
            {
                Remote_DoCommon();
                _soundController.IsPlaying = true;
            }
        }

        /// <summary>
        /// Remote_DoInterpolation may be dropped by the throttle, so the later TrackMouseMove
        /// passes bookmarkVisit as true to make sure the exact pin point is interpolated. It then
        /// applies a model update and makes the matched pin visible, or clears the visible pin if
        /// none matches.
        /// </summary>
        private void Remote_ListenToBookmarkByCoordinate(int remoteViewportWidth, int remoteViewportHeight, int x, int y)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Remote_ListenToBookmarkByCoordinate(remoteViewportWidth, remoteViewportHeight, x, y);
                }));
            }
            else
            {
                Remote_DoCommon();
                Remote_DoInterpolation(remoteViewportWidth, remoteViewportHeight, x, y);

                BookmarkState selectedBookmark = null;
                Point point256 = GetRatioFromCenter(remoteViewportWidth, remoteViewportHeight, x, y);
                foreach (BookmarkState bookmark in Bookmarks)
                {
                    if ((bookmark.XLocationRatio == point256.X) && (bookmark.YLocationRatio == point256.Y))
                    {
                        selectedBookmark = bookmark;
                        bookmark.IsParameterSetActive = true;
                    }
                    else
                    {
                        bookmark.IsParameterSetActive = false;
                    }
                }

                TrackMouseMove(GetRealCoordinateFromRatio(_canvasWidth, _canvasHeight, point256.X, point256.Y), UpdateModelBehavior.DoUpdate, true);

                SetCurrentlyVisibleBookmark(selectedBookmark);
            }
        }

        private void Remote_DoPlayPauseStateSync(PlayPauseState playPauseState)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Remote_DoPlayPauseStateSync(playPauseState);
                }));
            }
            else
            {
                Remote_DoCommon();
                switch (playPauseState)
                {
                    case PlayPauseState.Play:
                        _soundController.IsPlaying = true;
                        break;

                    case PlayPauseState.Pause:
                        _soundController.IsPlaying = false;
                        break;
                }
            }
        }

        public int ChosenPresetIndex { get; set; }

        /// <summary>
        /// Returns a new list of four fixed labels on each read. The setter discards its value.
        /// </summary>
        public List<string> ChosenPresets
        {
            get
            {
                return new List<string>() { @"Location Set 1", @"Location Set 2", @"Location Set 3", @"Location Set 4" };
            }
            set
            {
            }
        }

        public Process SplashScreenProcess { get; set; }

        /// <summary>
        /// The cursor manager is turned off for the session and re-enabled in Deactivate. The
        /// canvas size must be stored before Reset so that recentering, tiles and the external
        /// providers use the real dimensions.
        /// </summary>
        public void Initialize(double width, double height)
        {
            ApplicationCursorManager.EnableCursorManager = false;

            IsInitialized = false;

            _canvasWidth = width;
            _canvasHeight = height;

            _subjectiveSpaceServiceProvider.DoSoundPointMemoryRead();
            _subjectiveSpaceServiceProvider.SetTimeConstantsToAlteredSubjectiveSpaceSettings();
            Reset();
            IsInitialized = true;
            OnInitializeComplete();
        }

        private void WaitSplashScreen_Exited(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns false for a side with no instrument instead of touching its definition. The
        /// tinnitus check below follows the same rule.
        /// </summary>
        internal static bool InstrumentSupportsFT(Zenrovio.Inspire.Framework.FittingLogicCore.FittingInstrument fi)
        {
            if (fi.Instrument == null)
            {
                return false;
            }
            return fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation);
        }

        internal static bool InstrumentSupportsTinnitus(Zenrovio.Inspire.Framework.FittingLogicCore.FittingInstrument fi)
        {
            if (fi.Instrument == null)
            {
                return false;
            }
            return fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Tinnitus);
        }

        /// <summary>
        /// Closes any splash process, waiting at most 10 seconds for it to exit. It then refreshes
        /// the gain-target bindings, starts the 500 ms model timer for the non-tinnitus variant,
        /// starts real-time level monitoring unless the fitting is simulated, signals the remote,
        /// and raises InitializeComplete.
        /// </summary>
        protected virtual void OnInitializeComplete()
        {
            if ((SplashScreenProcess != null) && !SplashScreenProcess.HasExited)
            {
                SplashScreenProcess.CloseMainWindow();
                SplashScreenProcess.Kill();
                SplashScreenProcess.WaitForExit(10000);
                SplashScreenProcess.Dispose();
                SplashScreenProcess = null;
            }

            OnPropertyChanged("LeftDisplayableGainTargets");
            OnPropertyChanged("RightDisplayableGainTargets");

            SubjectiveSpaceTabUserPreferencesFacade prefs = new SubjectiveSpaceTabUserPreferencesFacade();

            if (!IsTinnitusSoundPoint)
            {
                _modelUpdateTimer = new DispatcherTimer();
                _modelUpdateTimer.Interval = TimeSpan.FromMilliseconds(500);
                _modelUpdateTimer.Tick += new EventHandler(_modelUpdateTimer_Tick);
                _modelUpdateTimer.Start();
            }

            if (!CalibrationService.IsFittingSimulated)
            {
                CalibrationService.RealTimeDataAvailable += new EventHandler(CalibrationService_RealTimeDataAvailable);
                CalibrationService.StartRealTime(SubjectiveSpaceRealTimeMode.BeforeSpaceStarted);
            }

            if (_remoteControlAdapter != null)
            {
                _remoteControlAdapter.SendCode(1);
            }

            if (InitializeComplete != null)
            {
                InitializeComplete(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Only signals the remote; the local state is unchanged.
        /// </summary>
        public void TransitionToSelectMemoryState()
        {
            if (_remoteControlAdapter != null)
            {
                _remoteControlAdapter.SendCode(14);
            }
        }

        /// <summary>
        /// Averages the last reported input level over each supported side and truncates the
        /// result. For example, 60.7 and 61.6 average to 61.15, which gives 61.
        /// </summary>
        public int BinauralAverageRealTimeInputLevel
        {
            get
            {
                double totalRealTimeInputLevel = 0;
                int nInputSides = 0;

                foreach (Side side in (new SideHelper(SupportedSide)).SingleSideIterator)
                {
                    totalRealTimeInputLevel += CalibrationService.GetLastReportedInputLevel(side);
                    nInputSides++;
                }

                return Convert.ToInt32(Math.Truncate(totalRealTimeInputLevel / nInputSides));
            }
        }

        public string DisplayableBinauralAverageRealTimeInputLevel
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} {1}", BinauralAverageRealTimeInputLevel, UITranslator.GetString(InspireStringKeys.Bits));
            }
        }

        /// <summary>
        /// Bands the truncated average: 57 or below is yellow, 58 to 66 is green, and above 66 is
        /// red. Each brush is created on first use and then reused.
        /// </summary>
        public Brush BinauralAverageRealTimeInputLevelBrush
        {
            get
            {
                if (BinauralAverageRealTimeInputLevel <= 57)
                {
                    if (yellowBrush == null)
                    {
                        yellowBrush = new SolidColorBrush(Color.FromArgb(255, 242, 172, 41));
                    }
                    return yellowBrush;
                }
                else if (BinauralAverageRealTimeInputLevel <= 66)
                {
                    if (greenBrush == null)
                    {
                        greenBrush = new SolidColorBrush(Color.FromArgb(255, 20, 117, 52));
                    }
                    return greenBrush;
                }
                else
                {
                    if (redBrush == null)
                    {
                        redBrush = new SolidColorBrush(Color.FromArgb(255, 160, 0, 0));
                    }
                    return redBrush;
                }
            }
        }

        /// <summary>
        /// Raises notifications for the three properties derived from the calibration levels, so
        /// the display refreshes on each real-time update.
        /// </summary>
        private void CalibrationService_RealTimeDataAvailable(object sender, EventArgs e)
        {
            OnPropertyChanged("BinauralAverageRealTimeInputLevel");
            OnPropertyChanged("BinauralAverageRealTimeInputLevelBrush");
            OnPropertyChanged("DisplayableBinauralAverageRealTimeInputLevel");
        }

        public IRemoteControlAdapter RemoteControl
        {
            get
            {
                return _remoteControlAdapter;
            }
        }

        public bool ShowToolbar
        {
            get
            {
                return _showToolbar;
            }
            set
            {
                _showToolbar = value;
                OnPropertyChanged("ShowToolbar");
            }
        }

#region InitializeComplete

        public event EventHandler InitializeComplete;

#endregion InitializeComplete

#region IsInitialized

        public bool IsInitialized
        {
            get
            {
                return _isInitialized;
            }
            set
            {
                _isInitialized = value;
                OnPropertyChanged("IsInitialized");
            }
        }

#endregion IsInitialized

        public void CancelRemote()
        {
            if (_remoteControlAdapter != null)
            {
                _remoteControlAdapter.StopRemote();
            }
        }

        /// <summary>
        /// Marshals to the UI thread, marks the remote as disconnected, and stops the adapter.
        /// </summary>
        private void RemoteControl_Disconnected(object sender, EventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    RemoteControl_Disconnected(sender, e);
                }));
            }
            else
            {
                IsRemoteConnected = false;
                CancelRemote();
            }
        }

        /// <summary>
        /// Snapshots the instruments for cancel before anything changes. IsInitialized is held
        /// false during the erase, so EraseTilesAndBookmarks does not recenter and the collection
        /// handler does not restart interpolation. ResetInterpolators then rebuilds the per-side
        /// features.
        /// </summary>
        protected void Reset()
        {
            SerializeInstrumentsForPossibleCancel(_LeftFI, _RightFI);

            IsInterpolating = false;
            IsStarting = true;
            IsInitialized = false;
            EraseTilesAndBookmarks();
            BookmarkCount = 0;
            SetCurrentlyVisibleBookmark(null);
            ResetInterpolators();

            IsInitialized = true;
        }

#region Bookmarks

        /// <summary>
        /// Lazily created, with the change handler attached exactly once.
        /// </summary>
        public ObservableCollection<BookmarkState> Bookmarks
        {
            get
            {
                if (_bookmarks == null)
                {
                    _bookmarks = new ObservableCollection<BookmarkState>();
                    _bookmarks.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_bookmarks_CollectionChanged);
                }

                return _bookmarks;
            }
        }

        /// <summary>
        /// After initialization, when removal or reset leaves no bookmarks, interpolation is
        /// restarted if it was off and playback is turned on. HasBookmarks is re-announced on every
        /// change.
        /// </summary>
        private void _bookmarks_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if ((Bookmarks.Count <= 0) && (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset) && IsInitialized)
            {
                if (!IsInterpolating)
                {
                    ToggleInterpolationCommand.Execute(null);
                }

                if (!SoundController.IsPlaying)
                {
                    SoundController.IsPlaying = true;
                }
            }

            OnPropertyChanged("HasBookmarks");
        }

        public bool HasBookmarks
        {
            get
            {
                return Bookmarks.Count > 0;
            }
        }

        /// <summary>
        /// Returns the first favorite, or null. The mark methods keep at most one favorite set.
        /// </summary>
        private BookmarkState GetFavoriteBookmark()
        {
            return Bookmarks.Where(delegate(BookmarkState bookmark) { return bookmark.IsFavorite; }).FirstOrDefault();
        }

        /// <summary>
        /// Interpolates even while interpolation is frozen by lifting the freeze, and the finally
        /// block restores the previous freeze state even if the update throws. The favorite's
        /// ratios are mapped to the current canvas, and its parameters are written into the
        /// adjustments.
        /// </summary>
        public void UpdateToFavoriteBookmark()
        {
            BookmarkState favoriteBookmark = GetFavoriteBookmark();

            if (favoriteBookmark != null)
            {
                bool interpIsFrozen = InterpolationFrozen;
                try
                {
                    InterpolationFrozen = false;
                    DoSpaceInterpolation(GetRealCoordinateFromRatio(_canvasWidth, _canvasHeight, favoriteBookmark.XLocationRatio, favoriteBookmark.YLocationRatio), false);
                    UpdateAudiologyModelsForSubjectiveSpace(ModelUpdateBehavior.ReflectParametersAndReflectAdjustments);
                }
                finally
                {
                    InterpolationFrozen = interpIsFrozen;
                }
            }
        }

        public bool UpdateModelOnAddBookmark { get; set; }

#endregion Bookmarks

        private void UpdateAudiologyModelsForAllSides()
        {
            foreach (Side side in (new SideHelper(SupportedSide)).SingleSideIterator)
            {
                _subjectiveSpaceServicesPerSide[side].UpdateAudiologyModelsForSubjectiveSpace();
            }
        }

        /// <summary>
        /// Each side's model update and parameter reflection run inside one adjustment-change
        /// transaction on that side's instrument.
        /// </summary>
        private void UpdateAudiologyAdjustmentsForAllSides()
        {
            foreach (Side side in (new SideHelper(SupportedSide)).SingleSideIterator)
            {
                using(this.GetInstrument(side).Instrument.BeginAdjustmentChangeTransaction())
                {
                    _subjectiveSpaceServicesPerSide[side].UpdateAudiologyModelsForSubjectiveSpace();
                    _subjectiveSpaceServicesPerSide[side].ReflectSubjectiveSpaceParametersToAdjustments();
                }
            }
        }

        private void UpdateAudiologyModelsForSubjectiveSpace(ModelUpdateBehavior modelUpdateBehavior)
        {
            switch (modelUpdateBehavior)
            {
                case ModelUpdateBehavior.ReflectParameters:
                    UpdateAudiologyModelsForAllSides();
                    break;
                case ModelUpdateBehavior.ReflectParametersAndReflectAdjustments:
                    UpdateAudiologyAdjustmentsForAllSides();
                    break;
            }
        }

        /// <summary>
        /// Prefers the right side's parameters and falls back to the left only when no right entry
        /// exists. It returns null before any feature is loaded.
        /// </summary>
        public ObservableCollection<ISoundPointParameterView> TrackedParameters
        {
            get
            {
                if (_subjectiveSpaceServicesPerSide != null && _subjectiveSpaceServicesPerSide.Count > 0)
                {
                    if (!_subjectiveSpaceServicesPerSide.ContainsKey(Side.Right))
                    {
                        return _subjectiveSpaceServicesPerSide[Side.Left].TrackedParameters;
                    }
                    return _subjectiveSpaceServicesPerSide[Side.Right].TrackedParameters;
                }
                return null;
            }
        }

        public bool FavoritesExist()
        {
            return (GetFavoriteBookmark() != null);
        }

        #region FavoritesExistChanged // IInspireShortcuts

        public event EventHandler FavoritesExistChanged;

        public void FireFavoritesExistChanged()
        {
            if (FavoritesExistChanged != null)
            {
                FavoritesExistChanged(this, null);
            }
        }

        #endregion FavoritesExistChanged // IInspireShortcuts

        /// <summary>
        /// Returns true only when the message box result string equals the name of the Yes dialog
        /// result.
        /// </summary>
        public bool UserWantsToCloseWithNoFavorite()
        {
            string message = UITranslator.GetString("SoundSpace_NoFavoriteChosenMessage");
            string title = UITranslator.GetString(InspireStringKeys.SoundSpace_NoFavoriteChosenTitle);

            return (SimpleCustomWpfMessageBox.Show(message, title, System.Windows.Forms.MessageBoxButtons.YesNo, CustomMessageBoxIcon.Question) == WinFormDialogResult.Yes.ToString());
        }

        /// <summary>
        /// Saving runs inside an undo transaction named with the one-based memory number (for
        /// example, index 0 is shown as 1), with an adjustment-change transaction open on each
        /// side. Without a favorite, or when not saving, each side is restored from its snapshot
        /// instead.
        /// </summary>
        public void Deactivate(bool saveFavoriteIfExists)
        {
            ApplicationCursorManager.EnableCursorManager = true;

            if (_soundController.IsPlaying)
            {
                _soundController.IsPlaying = false;
            }

            if (saveFavoriteIfExists && GetFavoriteBookmark() != null)
            {
                try
                {
                    string Undo_iPointStatementBase = IsTinnitusSoundPoint ? UITranslator.GetString(InspireStringKeys.Undo_SubjectiveSpaceTinnitus) : UITranslator.GetString(InspireStringKeys.Undo_SubjectiveSpace);
                    string statementDesc = string.Format(CultureInfo.InvariantCulture, Undo_iPointStatementBase, (GetACurrentFittingInstrument().CurrentMemoryIndex + 1).ToString(CultureInfo.InvariantCulture));
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(statementDesc, SupportedSide);

                    List<AdjustmentChangeTransaction> trans = new List<AdjustmentChangeTransaction>();
                    foreach (Side side in (new SideHelper(SupportedSide)).SingleSideIterator)
                    {
                        IAudiologyInstrument instrument = this.GetInstrument(side).Instrument;
                        if (instrument != null)
                        {
                            trans.Add(instrument.BeginAdjustmentChangeTransaction());
                        }
                    }
                    try
                    {
                        UpdateToFavoriteBookmark();
                    }
                    finally
                    {
                        foreach (var t in trans)
                        {
                            t.Dispose();
                        }
                    }
                }
                finally
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                }

                SerializedInstruments.Clear();
            }
            else
            {
                foreach (var sideInstrumentSerializedObjectPair in SerializedInstruments)
                {
                    ((IUndoItem)GetInstrument(sideInstrumentSerializedObjectPair.Key).Instrument).DeserializeIntoForUndo(((byte[])SerializedInstruments[sideInstrumentSerializedObjectPair.Key]));
                }

                _soundController.Dispose();
            }

            _subjectiveSpaceServiceProvider.ResumeInstrumentWritesForTinnitus();

            // The usage record is built before ClearFavorite runs below, so the chosen point is
            // still available.
            _subjectiveSpaceServiceProvider.InitiateProgramForActiveSides();

            SoundSpaceData subjectiveSpaceData = new SoundSpaceData();
            BookmarkState favoriteBookmark = Bookmarks.Where(delegate(BookmarkState bookmark)
                {
                    return (bookmark.IsFavorite == true);
                }).FirstOrDefault();

            if (favoriteBookmark != null)
            {
                // The chosen point is logged as invariant-culture ratios, for example "0.5,-0.25".
                subjectiveSpaceData.ChosenPointXY = string.Format(CultureInfo.InvariantCulture, "{0},{1}", favoriteBookmark.XLocationRatio, favoriteBookmark.YLocationRatio);
            }
            else
            {
                subjectiveSpaceData.ChosenPointXY = string.Empty;
            }
            subjectiveSpaceData.PercentSquaresTouched = PercentVisited;
            subjectiveSpaceData.NumberOfPinsUsed = Bookmarks.Count;

            IMemory memory = GetFirstValidMemoryFromInstrumentsInSubjectiveSpace();
            subjectiveSpaceData.MemoryEnvironmentName = memory.MemoryEnvironment.ToString();
            subjectiveSpaceData.MemoryIndex = memory.MemoryIndex;

            subjectiveSpaceData.IPadRemoteUsed = RemoteControlWasUsed;
            if (IsTinnitusSoundPoint)
            {
                TrackData.TrackTinnitusSoundSpaceActivity(subjectiveSpaceData);
            }
            else
            {
                TrackData.TrackSoundSpaceActivity(subjectiveSpaceData);
            }

            _subjectiveSpaceServiceProvider.RestoreTCValues();

            if (!CalibrationService.IsFittingSimulated)
            {
                CalibrationService.RealTimeDataAvailable -= new EventHandler(CalibrationService_RealTimeDataAvailable);
                CalibrationService.StopRealTime();
            }

            _soundController.Stop();

            // Feature changes are undone only for sides that have a loaded feature.
            foreach (Side side in (new SideHelper(SupportedSide)).SingleSideIterator)
            {
                if (_subjectiveSpaceServicesPerSide.ContainsKey(side))
                {
                    _subjectiveSpaceServicesPerSide[side].UndoSoundPointFeatureChanges();
                }
            }

            BookmarkState.ResetPushPinFileNameIndex();

            ClearFavorite();

            if (_modelUpdateTimer != null)
            {
                _modelUpdateTimer.Stop();
                _modelUpdateTimer = null;
            }
        }

        public bool RemoteControlWasUsed
        {
            get
            {
                return _remoteControlWasUsed;
            }
            set
            {
                _remoteControlWasUsed = value;
                OnPropertyChanged("RemoteControlWasUsed");
            }
        }

        /// <summary>
        /// Returns the current memory of the first supported side that has a fitting instrument,
        /// and throws if none has one.
        /// </summary>
        private IMemory GetFirstValidMemoryFromInstrumentsInSubjectiveSpace()
        {
            foreach (Side side in (new SideHelper(SupportedSide)).SingleSideIterator)
            {
                FittingInstrument instrument = GetInstrument(side);

                if (instrument != null)
                {
                    return instrument.CurrentMemory;
                }
            }

            throw new Exception("SoundPoint should always be able to get a valid memory for logging purposes");
        }

#region SubjectiveSpaceSettings
        public ObservableCollection<ISoundPointGainTargetView> RightDisplayableGainTargets
        {
            get
            {
                return GetDisplayableGainTargets(Side.Right);
            }
        }

        /// <summary>
        /// Returns null when the side is not supported or has no loaded feature, so the bound view
        /// can show nothing for that side.
        /// </summary>
        private ObservableCollection<ISoundPointGainTargetView> GetDisplayableGainTargets(Side side)
        {
            SideHelper helper = new SideHelper(SupportedSide);

            if (helper.DoesSideIntersect(side) && _subjectiveSpaceServicesPerSide.ContainsKey(side) && _subjectiveSpaceServicesPerSide[side] != null)
            {
                return _subjectiveSpaceServicesPerSide[side].GainTargets;
            }

            return null;
        }

        public ObservableCollection<ISoundPointGainTargetView> LeftDisplayableGainTargets
        {
            get
            {
                return GetDisplayableGainTargets(Side.Left);
            }
        }
#endregion SubjectiveSpaceSettings

        /// <summary>
        /// Existing registrations are disposed first, so repeated calls do not stack providers. One
        /// variable provider per side is registered under three provider interfaces while
        /// adjustment-change transactions are open on every instrument. The finally block closes
        /// those transactions even if a registration throws.
        /// </summary>
        private void LoadExternalProviders()
        {
            RemoveExternalProviders();

            List<AdjustmentChangeTransaction> trans = new List<AdjustmentChangeTransaction>();
            foreach (Side side in (new SideHelper(SupportedSide)).SingleSideIterator)
            {
                IAudiologyInstrument instrument = this.GetInstrument(side).Instrument;
                if (instrument != null)
                {
                    trans.Add(instrument.BeginAdjustmentChangeTransaction());
                }
            }
            try
            {
                foreach (Side side in (new SideHelper(SupportedSide)).SingleSideIterator)
                {
                    FittingInstrument fi = GetInstrument(side);
                    if (fi.Instrument != null)
                    {
                        SubjectiveSpaceVariableProvider variableProvider = new SubjectiveSpaceVariableProvider(fi, SupportedSide, _canvasWidth, _canvasHeight);
                        IDisposable providerToken = fi.Instrument.AddExternalProviderToFeatureComposition<ISoundPointReferenceVariableProvider>(variableProvider);
                        _disposableExternalProviderTokens.Add(providerToken);
                        providerToken = fi.Instrument.AddExternalProviderToFeatureComposition<ISoundPointTargetVariableProvider>(variableProvider);
                        _disposableExternalProviderTokens.Add(providerToken);
                        providerToken = fi.Instrument.AddExternalProviderToFeatureComposition<ISoundPointCurrentFittingVariableProvider>(variableProvider);
                        _disposableExternalProviderTokens.Add(providerToken);
                    }
                }
            }
            finally
            {
                foreach (var t in trans)
                {
                    t.Dispose();
                }
            }
        }

        /// <summary>
        /// The feature map is cleared and the providers are reloaded with the current canvas size
        /// before the features are fetched. The tinnitus variant of the feature is used when in
        /// tinnitus mode. Each interpolator is initialized inside an undo transaction that is
        /// always aborted, and the bindings are re-announced as each side is added.
        /// </summary>
        private void ResetInterpolators()
        {
            _subjectiveSpaceServicesPerSide.Clear();
            OnPropertyChanged("TrackedParameters");
            LoadExternalProviders();

            List<AdjustmentChangeTransaction> trans = new List<AdjustmentChangeTransaction>();
            foreach (Side side in (new SideHelper(SupportedSide)).SingleSideIterator)
            {
                IAudiologyInstrument instrument = this.GetInstrument(side).Instrument;
                if (instrument != null)
                {
                    trans.Add(instrument.BeginAdjustmentChangeTransaction());
                }
            }
            try
            {
                foreach (Side side in (new SideHelper(SupportedSide)).SingleSideIterator)
                {
                    FittingInstrument fi = GetInstrument(side);

                    if (fi.Instrument != null)
                    {
                        ISoundPointFeature ssfeature;
                        if (!IsTinnitusSoundPoint)
                        {
                            ssfeature = fi.Instrument.GetFeature<ISoundPointFeature>();
                        }
                        else
                        {
                            ssfeature = fi.Instrument.GetFeature<ISoundPointTinnitusFeature>();
                        }

                        GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(string.Empty, side);

                        try
                        {
                            ssfeature.InitializeInterpolator();
                        }
                        finally
                        {
                            GlobalFittingData.Instance.UndoMgr.UndoTransactionAbort();
                        }

                        // Dictionary.Add throws on a duplicate side, which the Clear at the start
                        // of this method prevents.
                        _subjectiveSpaceServicesPerSide.Add(fi.Side, ssfeature);

                        OnPropertyChanged("TrackedParameters");
                    }
                }
            }
            finally
            {
                foreach (var t in trans)
                {
                    t.Dispose();
                }
            }

            OnPropertyChanged("LeftDisplayableGainTargets");
            OnPropertyChanged("RightDisplayableGainTargets");
        }

        private void RemoveExternalProviders()
        {
            _disposableExternalProviderTokens.ForEach((disp) =>
            {
                disp.Dispose();
            });
            _disposableExternalProviderTokens.Clear();
        }

        #region TrackMouseMove

        public void TrackMouseMove(Point mousePosition)
        {
            TrackMouseMove(mousePosition, UpdateModelBehavior.DoNothing);
        }

        /// <summary>
        /// Bookmark positions are stored as ratios, so they are converted to the current canvas,
        /// and the move counts as a bookmark visit that bypasses the throttle.
        /// </summary>
        public void TrackMouseMove(BookmarkState bookmarkState, UpdateModelBehavior behavior)
        {
            TrackMouseMove(GetRealCoordinateFromRatio(_canvasWidth, _canvasHeight, bookmarkState.XLocationRatio, bookmarkState.YLocationRatio), behavior, true);
        }

        /// <summary>
        /// Interpolates first. DoUpdate then refreshes models, and also adjustments in tinnitus
        /// mode. PercentVisited is re-announced on every call.
        /// </summary>
        public void TrackMouseMove(Point mousePosition, UpdateModelBehavior behavior, bool bookmarkVisit = false)
        {
            DoSpaceInterpolation(mousePosition, bookmarkVisit);

            if (behavior == UpdateModelBehavior.DoUpdate)
            {
                UpdateVisibleArtifactsDueToSettingChange();
            }

            OnPropertyChanged("PercentVisited");
        }

        public bool InterpolationFrozen
        {
            get
            {
                return _interpolationFrozen;
            }
            set
            {
                _interpolationFrozen = value;
            }
        }

        /// <summary>
        /// Runs the interpolation on every supported side at the raw canvas position, then asks the
        /// service to program the result.
        /// </summary>
        protected void DoSpaceInterpolationNoWait(Point mousePosition)
        {
            if (!InterpolationFrozen)
            {
                foreach (Side side in (new SideHelper(SupportedSide)).SingleSideIterator)
                {
                    _subjectiveSpaceServicesPerSide[side].DoInterpolation(mousePosition.X, mousePosition.Y);
                }

                _subjectiveSpaceServiceProvider.InitiateInterpolatorProgramForActiveSides();
            }
        }

        /// <summary>
        /// Throttles interpolation: the first call runs immediately and opens a wait window sized
        /// for the programmer in use, and calls inside that window are dropped unless they are
        /// bookmark visits. Each window uses its own DispatcherTimer, which timer_Tick stops and
        /// uses to clear the flag.
        /// </summary>
        protected void DoSpaceInterpolation(Point mousePosition, bool bookmarkVisit = false)
        {
            if (!InterpolationFrozen)
            {
                if (_waitingForSpaceInterpolation)
                {
                    if (bookmarkVisit)
                    {
                        DoSpaceInterpolationNoWait(mousePosition);
                    }

                    return;
                }
                _waitingForSpaceInterpolation = true;
                DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Render);
                int intervalTime = GetWaitTime(AppController.Instance.CommunicationsController.CommServices.GetCommMgr().ProgrammerHandle);
                timer.Interval = TimeSpan.FromMilliseconds(intervalTime);
                timer.Tick += new EventHandler(timer_Tick);

                DoSpaceInterpolationNoWait(mousePosition);

                timer.Start();
            }
        }

        /// <summary>
        /// Chooses the wait window from the programmer type parsed from the handle. The default is
        /// 100 ms, used when the handle cannot be parsed or the type is not listed, and the listed
        /// types get between 250 and 600 ms.
        /// </summary>
        private int GetWaitTime(string programmerHandle)
        {
            Zenrovio.Hia.Audiology.Communications.ProgrammerHandleInfo info = Zenrovio.Hia.Audiology.Communications.ProgrammerHandleParser.ParseHandle(programmerHandle, false);
            Zenrovio.Hia.Audiology.Communications.ProgrammerType programmerType = (info != null) ? info.ProgrammerType : Zenrovio.Hia.Audiology.Communications.ProgrammerType.Undefined;
            int waitTime = 100;

            switch (programmerType)
            {
                case ProgrammerType.DaVinci:
                case ProgrammerType.MirElite:
                    waitTime = 400;
                    break;

                case ProgrammerType.AX2_USB:
                case ProgrammerType.iD500:
                    waitTime = 300;
                    break;

                case ProgrammerType.Noah:
                    waitTime = 600;
                    break;

                case ProgrammerType.aPIRA:
                    waitTime = 250;
                    break;

                case ProgrammerType.Artemis:
                case ProgrammerType.Lores:
                case ProgrammerType.ReSound:
                case ProgrammerType.RPro:
                case ProgrammerType.Undefined:
                default:
                    break;
            }

            return waitTime;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            (sender as DispatcherTimer).Stop();
            _waitingForSpaceInterpolation = false;
        }

#endregion TrackMouseMove

        /// <summary>
        /// Creates the trials folder under the user's documents folder when it is missing. The next
        /// index is the current file count plus one, so three existing files give, for example,
        /// "SubjectiveSpaceSession-4-Left.csv". The caller owns the returned stream.
        /// </summary>
        private FileStream GetNextFileStreamForSubjectiveSpaceWrite(Side side)
        {
            string subjectiveSpaceTrialsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"SubjectiveSpaceTrials");
            if (!Directory.Exists(subjectiveSpaceTrialsFolder))
            {
                Directory.CreateDirectory(subjectiveSpaceTrialsFolder);
            }

            int nextFileIndex = Directory.GetFiles(subjectiveSpaceTrialsFolder).Length + 1;
            return File.OpenWrite(Path.Combine(subjectiveSpaceTrialsFolder, string.Format(CultureInfo.InvariantCulture, "SubjectiveSpaceSession-{0}-{1}.csv", nextFileIndex, side)));
        }

#region IsInterpolatingChanged

        public event EventHandler IsInterpolatingChanged;

        public bool IsInterpolating
        {
            get
            {
                return _isInterpolating;
            }
            // Acts only on a real change. Unless the fitting is simulated, real-time level
            // monitoring in SpaceActive mode runs while interpolation is stopped and is halted
            // while it runs.
            set
            {
                if (value != _isInterpolating)
                {
                    _isInterpolating = value;
                    if (!CalibrationService.IsFittingSimulated)
                    {
                        if (!_isInterpolating)
                        {
                            CalibrationService.StartRealTime(SubjectiveSpaceRealTimeMode.SpaceActive);
                        }
                        else
                        {
                            CalibrationService.StopRealTime();
                        }
                    }

                    OnPropertyChanged("IsInterpolating");
                    OnPropertyChanged("IsMediaToolbarVisible");
                    if (IsInterpolatingChanged != null)
                    {
                        IsInterpolatingChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

#endregion IsInterpolatingChanged

        public ICommand ToggleInterpolationCommand
        {
            get
            {
                return new ToggleInterpolationCommand(this);
            }
        }

        public bool IsStarting
        {
            get
            {
                return _isStarting;
            }
            set
            {
                // by choosing a bookmark or starting interpolation space is no longer starting
                if (_isStarting != value)
                {
                    _isStarting = value;
                    // The start-up side effects run only on the change to false: the remote is
                    // cancelled if it never connected, playback starts, monitoring stops, each
                    // side's feature applies its changes, and tinnitus writes are suspended.
                    // Deactivate later reverses the feature changes and resumes those writes.
                    if (!value)
                    {
                        if (!IsRemoteConnected)
                        {
                            CancelRemote();
                        }

                        if (_soundController != null)
                        {
                            _soundController.IsPlaying = true;
                        }

                        CalibrationService.StopRealTime();

                        IsShowingCloseMessage = true;
                        foreach (Side side in (new SideHelper(SupportedSide)).SingleSideIterator)
                        {
                            FittingInstrument fi = GetInstrument(side);

                            if (fi != null)
                            {
                                ISoundPointFeature ssfeature;
                                if (!IsTinnitusSoundPoint)
                                {
                                    ssfeature = fi.Instrument.GetFeature<ISoundPointFeature>();
                                }
                                else
                                {
                                    ssfeature = fi.Instrument.GetFeature<ISoundPointTinnitusFeature>();
                                }

                                ssfeature.DoSoundPointFeatureChanges();
                            }
                        }

                        _subjectiveSpaceServiceProvider.SuspendInstrumentWritesForTinnitus();
                    }
                    RaisePropertyChanged(() => IsStarting);
                    OnPropertyChanged("IsMediaToolbarVisible");
                }
            }
        }

        public bool IsShowingCloseMessage
        {
            get
            {
                return _isShowingCloseMessage;
            }
            set
            {
                _isShowingCloseMessage = value;
                RaisePropertyChanged(() => IsShowingCloseMessage);
            }
        }

#region Key Events

        public event EventHandler BookmarkChanged;

        public event EventHandler HomeButtonClicked;
#endregion Key Events

        /// <summary>
        /// Changes which bookmark's captured curves GetCurrentBookmarkCurves reports and notifies
        /// listeners. Passing null clears it.
        /// </summary>
        public void SetCurrentlyVisibleBookmark(BookmarkState bookmark)
        {
            _currentlyVisibleBookmark = bookmark;

            if (BookmarkChanged != null)
            {
                BookmarkChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns null when no bookmark is visible. Otherwise it returns the curves captured when
        /// that bookmark was added, which are null for a side that had no instrument.
        /// </summary>
        public IResponseCurves GetCurrentBookmarkCurves(Side side)
        {
            if (_currentlyVisibleBookmark == null)
            {
                return null;
            }
            return _currentlyVisibleBookmark.CapturedInstrumentState.GetValue(side);
        }

        public IResponseCurves GetOriginalCurves(Side side)
        {
            return _OriginalCurvesForUndo.GetValue(side);
        }

        #region ISubjectiveSpaceCurveProvider Members (KEEP THESE IN SYNC)

        #region Members Needed to Switch to New User Code

        public WinFormDialogResult DisplayChooseAsFavoriteDlg()
        {
            return _subjectiveSpaceServiceProvider.DisplayChooseAsFavoriteDlg();
        }

        public void SaveFavoriteAndCloseParentForm()
        {
            _subjectiveSpaceServiceProvider.SaveFavoriteAndCloseParentForm();
        }

        #endregion Members Needed to Switch to New User Code

        #endregion

        /// <summary>
        /// Only disposes the external provider registrations. The timers, the sound controller and
        /// the remote adapter are handled by Deactivate and the remote methods.
        /// </summary>
        public void Dispose()
        {
            RemoveExternalProviders();
        }
    }
}
