/*
 * Bundles the services that fitting-screen view models need into one object. It implements many
 * small interfaces and answers nearly all of them by forwarding to the injected FittingModel and
 * its FittingDataManager, or to the AppController and InspireController singletons. GetService
 * returns an externally registered service when one exists, and this instance otherwise. Side,
 * memory, audiogram and memory-environment changes are re-raised only while IsActive is true,
 * because switching IsActive attaches or detaches those model handlers;
 * DeactivateNonEssentialViewModels relies on that switch to quiet the active screen's providers.
 * Real-time, mediator and display members look up the active view or controller on every call
 * rather than caching it.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.Communications;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.GlobalViews.WPF;
using ReceiverChange = Zenrovio.Inspire.Main.AcousticPlumbing.ReceiverUpdateDialog;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;
using Zenrovio.Inspire.GlobalViews.WPF.Dialogs;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.RealTimeCapture;
using Zenrovio.DataTracking;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main
{
  // Each Export lets MEF satisfy an import of that contract with this class. CreationPolicy.Shared
  // makes a container create one instance and give it to every importer, so all these contracts
  // resolve to the same object and share its state. ICloudFitting, IBinauralCompatibilityProvider,
  // INavBarMediatorService and IWarningProvider are implemented but not exported. They are reached
  // by casting, or through the properties further down that return this.
  [Export]
  [Export(typeof(IServiceProvider))]
  [Export(typeof(IIsActive))]
  [Export(typeof(IBinauralTransactionManager))]
  [Export(typeof(ICurrentSideProvider))]
  [Export("InnerSideProvider", typeof(ICurrentSideProvider))]
  [Export(typeof(ICurrentMemoryIndexProvider))]
  [Export(typeof(INavigationCommands))]
  [Export(typeof(IDisplayServices))]
  [Export(typeof(IConfirmResetDataLogServices))]
  [Export(typeof(IPendingNavigationStateService))]
  [Export(typeof(IFittingCommentsStorageService))]
  [Export(typeof(IBinauralFittingDataProvider))]
  [Export(typeof(IFittingSourceService))]
  [Export(typeof(IFirmwareUpgradeProvider))]
  [Export(typeof(IReceiverChangeProvider))]
  [Export(typeof(IReceiverChangeCompletedProvider))]
  [Export(typeof(IReceiverChangeInProgressProvider))]
  [Export(typeof(IInitialNavigationProvider))]
  [Export(typeof(IT2RemoteProgrammerService))]
  [Export(typeof(IBestFitProvider))]
  [Export(typeof(IRealTimeProvider))]
  [Export(typeof(IViewChanged))]
  [Export(typeof(IAudiogramProvider))]
  [Export(typeof(IWinningTranslatedSynonymProvider))]
  [Export(typeof(IMemoryEnvironmentProvider))]
  [Export(typeof(IRealEarProvider))]
  [Export(typeof(ISwapFitServiceProvider))]
  [Export(typeof(IFittingViewModelContext))]
  [Export(typeof(IE2EBehavior))]
  [Export(typeof(IEditHALockCodeKey))]
  [Export(typeof(ISuspendGraphAutoCentering))]
  [Export(typeof(IUndoService))]
  [Export(typeof(IMediaPlayerService))]
  [Export(typeof(IAlertPostMemoryCopy))]
  [Export(typeof(INavigateToFeedbackCanceller))]
  [Export(typeof(IUserControlProvider))]
  [Export(typeof(ILeftPaneController))]
  [Export(typeof(ICrosDemoMode))]
  [Export(typeof(IPromptToAcceptCloudProgramming))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class DataContextServiceProvider : IServiceProvider, IIsActive, IBinauralTransactionManager, 
                                            ICurrentSideProvider, ICurrentMemoryIndexProvider, 
                                            INavigationCommands, IDisplayServices,
                                            IConfirmResetDataLogServices, IPendingNavigationStateService, 
                                            IFittingCommentsStorageService, IBinauralFittingDataProvider, 
                                            IFittingSourceService, IFirmwareUpgradeProvider, 
                                            IReceiverChangeProvider, IReceiverChangeCompletedProvider, 
                                            IReceiverChangeInProgressProvider, IInitialNavigationProvider, 
                                            IT2RemoteProgrammerService, IBestFitProvider, 
                                            IRealEarProvider, IViewChanged, IAudiogramProvider, 
                                            IWinningTranslatedSynonymProvider, IMemoryEnvironmentProvider, 
                                            IRealTimeProvider, ISwapFitServiceProvider, 
                                            IFittingViewModelContext, IE2EBehavior, IEditHALockCodeKey, 
                                            ISuspendGraphAutoCentering, IUndoService, IMediaPlayerService, 
                                            IAlertPostMemoryCopy, INavigateToFeedbackCanceller, 
                                            IUserControlProvider, ILeftPaneController, ICrosDemoMode, ICloudFitting,
                                            IBinauralCompatibilityProvider, INavBarMediatorService, IWarningProvider,
                                            IPromptToAcceptCloudProgramming
  {
    // The fitting model supplied at construction. Nearly every member reads it or forwards to it
    // or to its FittingDataManager, and being readonly it is never replaced.
    private readonly FittingModel _FittingModel;
    // Services registered through AddService, keyed by the exact generic type used at
    // registration. GetService looks here before falling back to this instance.
    private Dictionary<Type, object> _ExternalServices = new Dictionary<Type, object>();
    // Backing value for IsActive. It starts false, so a new instance has no model handlers
    // attached until something activates it.
    private bool _IsActive;
    
    // These four commands are created on the first read of their NavigateTo... property and reused
    // afterwards, so every read returns the same instance. The plain navigation properties, by
    // contrast, build a new NavigationCommand on each read.
    private DelegateCommand _PrintCommand;
    private DelegateCommand _ReceiverChangeCommand;
    private DelegateCommand _AcousticOptionsCommand;
    private DelegateCommand _FirmwareUpgradeCommand;
    // Providers switched off by DeactivateNonEssentialViewModels, kept so that
    // ReactivateNonEssentialViewModels switches exactly those back on. It stays null until the
    // first deactivation.
    private List<DataContextServiceProvider> _temporarilyDeactivatedServiceProviders;
    // Last value assigned to NavigateToAfterDialog. The setter compares against it, so the model's
    // ReturnFittingViewType is recomputed only when the value changes.
    private NavigateTo _NavigateToAfterDialog;
    // Own subscriber list behind the ViewChanged event. Whether it is null decides when this
    // instance attaches to or detaches from AppController.ViewChanged.
    private EventHandler<EventArgs> _viewChanged;
    // Options built by DisplayManager_GetDisplayOptions and notified when target-level preferences
    // change. It is null before the first build and again after DisplayManager_FreeDisplayOptions.
    private List<DisplayOptionInfo> _displayOptionInfoList;
    // Preference facade whose three target-level events are subscribed while display options
    // exist. DisplayManager_FreeDisplayOptions checks for its presence before unsubscribing.
    private TargetTabUserPreferencesFacade _targetTabUserPreferencesFacade;
    
    // Filled by MEF from the "InnerSideProvider" contract, which this class also exports, and
    // refilled if the container recomposes. CurrentSideProvider falls back to this instance when
    // the field is null.
    [Import("InnerSideProvider", AllowRecomposition = true)] private ICurrentSideProvider _InnerSideProvider;

    // MEF builds the instance through this constructor and supplies the FittingModel from the
    // container; no handlers are attached until IsActive becomes true.
    [ImportingConstructor]
    public DataContextServiceProvider(FittingModel fittingModel)
    {
      _FittingModel = fittingModel;
    }

    // Registers the service under typeof(T), the compile-time type at the call site, not the
    // object's runtime type, so a lookup by a base or derived type misses it. Dictionary.Add
    // throws ArgumentException when that type is already registered, so each type can be added
    // only once.
    internal void AddService<T>(T service)
    {
      _ExternalServices.Add(typeof(T), service); 
    }

    // Returns the registered service for serviceType, or this instance for any other type,
    // including types this class does not implement. An unregistered type therefore never yields
    // null, and a caller that casts the result to an unrelated interface gets a failed cast
    // instead.
    public object GetService(Type serviceType)
    {
      object service;
      if (_ExternalServices.TryGetValue(serviceType, out service))
      {
        return service;
      }

      return this;
    }

    // Opens the worksheet over the main view held by InspireController, whichever screen this
    // provider serves.
    public void DisplayT2RemoteProgrammingWorksheet()
    {
      InspireHelp.DisplayT2RemoteProgrammingWorksheet(InspireController.Instance.View);
    }

    #region IIsActive

    // Activation switch for the model-event forwarding below. Writing the value it already has
    // does nothing at all.
    public bool IsActive
    {
      get
      {
        return _IsActive;
      }
      set
      {
        // Holds whether the new value differs from the current one. It guards everything below, so
        // repeating a value neither doubles nor removes subscriptions and raises no event.
        bool previousIsActiveState = _IsActive != value;
        
        _IsActive = value;

        if (previousIsActiveState)
        {
          if (IsActive)
          {
            // Snapshots the index before subscribing, so that FittingModel_MemoryChanged compares
            // against the value at activation rather than a stale one from before the provider was
            // inactive.
            LastCurrentMemoryIndex = CurrentMemoryIndex;
            
            _FittingModel.SideChanged += FittingModel_SideChanged;
            _FittingModel.MemoryChanged += FittingModel_MemoryChanged;
            _FittingModel.FittingDataManager.AudiogramChanged += FittingDataManager_AudiogramChanged;
            _FittingModel.CurrentMemoryEnvironmentChanged += _FittingModel_CurrentMemoryEnvironmentChanged;
            // Subscribes through this class's own ReceiverChangeCompleted accessor, which forwards
            // to the data manager's event, so the wired-matrix refresh runs only while the
            // provider is active.
            this.ReceiverChangeCompleted += RefreshWiredMatrix;
          }
          else
          {
            // Detaches exactly the handlers attached above. Events exposed through add/remove
            // accessors (SideChanged, BinauralFittingDataChanged and others) are attached to the
            // model directly and are not affected.
            _FittingModel.SideChanged -= FittingModel_SideChanged;
            _FittingModel.MemoryChanged -= FittingModel_MemoryChanged;
            _FittingModel.FittingDataManager.AudiogramChanged -= FittingDataManager_AudiogramChanged;
            _FittingModel.CurrentMemoryEnvironmentChanged -= _FittingModel_CurrentMemoryEnvironmentChanged;
            this.ReceiverChangeCompleted -= RefreshWiredMatrix;
          }

          // Raised after the handlers have been attached or detached, and only on a real change of
          // value.
          if (IsActiveChanged != null)
          {
            IsActiveChanged(this, EventArgs.Empty);
          }
        }
      }
    }
    
    // Re-raises the model's memory-environment change with this provider as sender. It is wired
    // only while the provider is active.
    void _FittingModel_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
    {
      if (CurrentMemoryEnvironmentChanged != null)
      {
        CurrentMemoryEnvironmentChanged(this, EventArgs.Empty);
      }
    }

    // Forwards the data manager's audiogram change through OnAudiogramChanged, so listeners see
    // this provider as the sender. It is wired only while active.
    private void FittingDataManager_AudiogramChanged(object sender, EventArgs e)
    {
      OnAudiogramChanged();
    }

    public event EventHandler IsActiveChanged;

    #endregion

    #region IBinauralTransactionManager

    // Opens a binaural transaction on the data manager; the returned IDisposable has to be
    // disposed to close it. This overload passes the undo-text builder on unchanged, so the text
    // is produced whenever the manager calls it.
    public IDisposable CreateBinauralFittingDataTransaction(Func<string> getUndoText)
    {
      return _FittingModel.FittingDataManager.CreateBinauralEventTransaction(getUndoText);
    }

    // Wraps the fixed undo text in a lambda, so both overloads reach the same manager call.
    public IDisposable CreateBinauralFittingDataTransaction(string undoText)
    {
      return _FittingModel.FittingDataManager.CreateBinauralEventTransaction(() => undoText);
    }

    #endregion IBinauralTransactionManager

    #region ICurrentSideProvider

    // Reads and writes go straight to the model. A write produces CurrentSideChanged only
    // indirectly, through the model's SideChanged, and only while this provider is active.
    public Side CurrentSide
    {
      get { return _FittingModel.CurrentSide; }
      set
      {
        _FittingModel.CurrentSide = value;
      }
    }

    public event EventHandler CurrentSideChanged;
    // Resyncs LastCurrentMemoryIndex with whatever CurrentMemoryIndex reports after the side
    // change. The next MemoryChanged then compares against that value, so a side switch on its own
    // never produces CurrentMemoryIndexChanged. If the index read 1 before the switch and 3 after
    // it, Last becomes 3, and a following MemoryChanged that still sees 3 stays silent.
    private void FittingModel_SideChanged(object sender, EventArgs e)
    {
      LastCurrentMemoryIndex = CurrentMemoryIndex;

      if (CurrentSideChanged != null)
      {
        CurrentSideChanged(this, EventArgs.Empty);
      }
    }

    #region SAC - Single Arm CROS

    // The CROS transmitter members are read-only views of the model's values.
    public Side CrosTransmitterSide
    {
      get { return _FittingModel.CrosTransmitterSide; }
    }
    
    public bool ShowCrosTransmitterData
    {
      get { return _FittingModel.ShowCrosTransmitterData; }
    }
    
    #endregion SAC - Single Arm CROS

    // The three cloud-fitting flags are read straight from the model on every access.
    public bool IsCloudFitting
    {
      get { return _FittingModel.IsCloudFitting; }
    }

    public bool IsCloudFittingThatAllowsInstrumentWideChanges
    {
      get { return _FittingModel.IsCloudFittingThatAllowsInstrumentWideChanges; }
    }

    public bool IsCloudFittingThatAllowsOnlyMemoryChanges
    {
      get { return _FittingModel.IsCloudFittingThatAllowsOnlyMemoryChanges; }
    }

    #endregion ICurrentSideProvider

    #region ICurrentMemoryIndexProvider

    // Reading returns the model's index. Writing does not assign it directly but goes through
    // SetCurrentMemoryIndexWithMediation, so the model's mediation applies.
    public int CurrentMemoryIndex
    {
      get { return _FittingModel.CurrentMemoryIndex; }
      set
      {
        SetCurrentMemoryIndexWithMediation(value); 
      }
    }

    // Applies memoryIndex to the model's SupportedSide rather than to CurrentSide.
    // CurrentMemoryIndexChanged follows later from the model's MemoryChanged event, not from this
    // call.
    public void SetCurrentMemoryIndexWithMediation(int memoryIndex)
    {
      _FittingModel.SetCurrentMemoryWithMediation(_FittingModel.SupportedSide, memoryIndex);
    }

    public event EventHandler CurrentMemoryIndexChanged;

    public bool IsForReports
    {
      get { return false; }
      set { }
    }

    // Memory index last reported to listeners. It is set on activation and on side change, and
    // updated just before each CurrentMemoryIndexChanged.
    protected int LastCurrentMemoryIndex { get; set; }

    // Ignores both arguments and re-reads CurrentMemoryIndex, raising CurrentMemoryIndexChanged
    // only when the value differs from LastCurrentMemoryIndex. With Last at 2 and the current
    // index at 2, it returns silently. With the current index at 4, Last becomes 4 and the event
    // fires once; a repeated event that still sees 4 is then filtered out.
    void FittingModel_MemoryChanged(int memoryIndex, Side side)
    {
      if (LastCurrentMemoryIndex == CurrentMemoryIndex)
      {
        return;
      }
      LastCurrentMemoryIndex = CurrentMemoryIndex;

      if (CurrentMemoryIndexChanged != null)
      {
        CurrentMemoryIndexChanged(this, EventArgs.Empty);
      }
    }

    #endregion ICurrentMemoryIndexProvider

    #region INavigationCommands

    // Chooses its target each time it is read: the tinnitus memories view when the model supports
    // TinnitusMemories, otherwise the memory summary. The choice reflects the feature set at the
    // moment of the read.
    public System.Windows.Input.ICommand NavigateToExperienceManager
    {
      get
      {
        if(SupportsFeature(FittingFeatures.TinnitusMemories))
        {
          return new NavigationCommand(FittingViewType.TinnitusMemories);
        }
        else
        {
          return new NavigationCommand(FittingViewType.MemorySummary);
        }
      }
    }

    public System.Windows.Input.ICommand NavigateToExpertAssistant
    {
      get { return new NavigationCommand(FittingViewType.ExpertAssistant); }
    }

    // A factory method rather than a property; each call returns a new AFINavigationCommand.
    public System.Windows.Input.ICommand CreateNavigateToAFICommand()
    {
      return new AFINavigationCommand();
    }

    // Typed as INavigationCommand rather than ICommand, unlike the neighbouring properties. It
    // still builds a new command on each read.
    public INavigationCommand NavigateToSelfCheck
    {
      get { return new NavigationCommand(FittingViewType.SelfDiagnosis); }
    }
    
    public System.Windows.Input.ICommand NavigateToIntegratedSpeechMapping
    {
      get { return new NavigationCommand(FittingViewType.IntegratedSpeechMapping); }
    }

    // Cached after the first read. Executing it runs the action of MenuItem_Zenrovio_Print through
    // ExecutePrint; the parameter is ignored.
    public System.Windows.Input.ICommand NavigateToPrint
    {
      get { if (_PrintCommand == null)
            { _PrintCommand = new DelegateCommand(ExecutePrint); }
            return _PrintCommand; }
    }

    public System.Windows.Input.ICommand NavigateToSubjectiveSpace
    {
      get { return new NavigationCommand(FittingViewType.HyperacusisSubjectiveSpace); }
    }
    
    public System.Windows.Input.ICommand NavigateToTinnitusSubjectiveSpace
    {
      get { return new NavigationCommand(FittingViewType.TinnitusSubjectiveSpace); }
    }
    
    public System.Windows.Input.ICommand NavigateToUserControlsSelfLearning
    {
      get { return new NavigationCommand(FittingViewType.UserControlsSelfLearning); }
    }

    public System.Windows.Input.ICommand NavigateToUserControlsVCRangeAndStepSize
    {
      get { return new NavigationCommand(FittingViewType.UserControlsVCRangeAndStepSize); }
    }

    public System.Windows.Input.ICommand NavigateToUserControlsTinnitusOutputRangeAndStepSize
    {
      get { return new NavigationCommand(FittingViewType.UserControlsTinnitusOutputRangeAndStepSize); }
    }
    
    public System.Windows.Input.ICommand NavigateToSelfLearning
    {
      get { return new NavigationCommand(FittingViewType.SelfLearning); }
    }
    
    public System.Windows.Input.ICommand NavigateToHearingAidLockCode
    {
      get { return new NavigationCommand(FittingViewType.HearingAidLockCode); }
    }

    // Builds a fresh print menu item on each execution and runs its Action.
    private void ExecutePrint(object parameter)
    {
      MenuItem_Zenrovio_Print mi = new MenuItem_Zenrovio_Print();
      mi.Action();
    }
    
    public System.Windows.Input.ICommand NavigateToDeviceAccessSettings
    {
      get { return new NavigationCommand(FittingViewType.DeviceAccessSettings); }
    }
    
    public System.Windows.Input.ICommand NavigateToRemoteProgramming
    { 
      get { return new NavigationCommand(FittingViewType.RemoteProgramming); }
    }

    public System.Windows.Input.ICommand NavigateToMemories
    {
      get { return new NavigationCommand(FittingViewType.Memories); }
    }

    public System.Windows.Input.ICommand NavigateToFineTuning
    {
      get { return new NavigationCommand(FittingViewType.FineTuningAdjustment); }
    }

    // Goes to the fine-tuning header page only when AidFamilyManagementSubPage is supported;
    // otherwise it targets the same adjustment view as NavigateToFineTuning.
    public System.Windows.Input.ICommand NavigateToFineTuningHeader
    {
      get { if (_FittingModel.SupportsFeature(FittingFeatures.AidFamilyManagementSubPage)) { return new NavigationCommand(FittingViewType.FineTuningHeader); } else { return new NavigationCommand(FittingViewType.FineTuningAdjustment); }
      }
    }
    
    public System.Windows.Input.ICommand NavigateToFineTuningTables
    {
      get { return new NavigationCommand(FittingViewType.FineTuningTables); }
    }

    public System.Windows.Input.ICommand NavigateToQuickFit
    {
      get { return new NavigationCommand(FittingViewType.QuickFitting); }
    }
    
    public System.Windows.Input.ICommand NavigateToIndicators
    {
      get { return new NavigationCommand(FittingViewType.Indicators); }
    }

    public System.Windows.Input.ICommand NavigateToNoiseControl
    {
      get { return new NavigationCommand(FittingViewType.NoiseControl); }
    }

    public System.Windows.Input.ICommand NavigateToWirelessConfigurationAccessories
    {
      get { return new NavigationCommand(FittingViewType.WirelessConfigurationAccessories); }
    }
    
    public System.Windows.Input.ICommand NavigateToUserControlSettings
    {
      get { return new NavigationCommand(FittingViewType.UserControlSettings); }
    }
    
    public System.Windows.Input.ICommand NavigateToUserControls
    {
      get { return new NavigationCommand(FittingViewType.UserControlSelection); }
    }

    // Takes the first match in order: AutoRealEar gives the automatic real-ear view, otherwise
    // Verifit gives the Verifit view, otherwise the upgrade view. A model with both features gets
    // the automatic view.
    public System.Windows.Input.ICommand NavigateToRealEarMeasurement
    {
      get
      {
        FittingViewType navigateView = _FittingModel.SupportsFeature(FittingFeatures.AutoRealEar) ? FittingViewType.RealEarMeasurementAuto :
                                       _FittingModel.SupportsFeature(FittingFeatures.Verifit) ? FittingViewType.RealEarMeasurementVerifit :
                                       FittingViewType.RealEarUpgrade;
        return new NavigationCommand(navigateView);
      }
    }

    public System.Windows.Input.ICommand NavigateToDAISettings
    {
      get { return new NavigationCommand(FittingViewType.DAISettings); }
    }

    public System.Windows.Input.ICommand NavigateToFrequencyTranslation
    {
      get { return new NavigationCommand(FittingViewType.FrequencyTranslation); }
    }

    public System.Windows.Input.ICommand NavigateToTinnitus
    {
      get { return new NavigationCommand(FittingViewType.Tinnitus); }
    }

    // Block and unblock both act on the nav bar mediator of InspireController's main view, not on
    // anything owned by this provider.
    public void BlockNavigation()
    {
      InspireController.Instance.View.NavBarMediator.BlockNavigation();
    }

    public void UnblockNavigation()
    {
      InspireController.Instance.View.NavBarMediator.UnblockNavigation();
    }
    #endregion

    #region IT2RemoteProgrammerService

    // Cached after the first read, like the acoustic-options and firmware commands below.
    public System.Windows.Input.ICommand NavigateToReceiverChange
    {
      get
      {
        if(_ReceiverChangeCommand == null)
        {
          _ReceiverChangeCommand = new DelegateCommand(ReceiverChange_Execute);
        }
        return _ReceiverChangeCommand;
      }
    }
    
    // Navigates to the receiver-change view first, then reads the ReturnFittingViewType that the
    // active fitting view's model reports. ReceiverChangeComplete continues into the
    // receiver-change flow; any other value navigates back to that view type. If the active view
    // is not an IFittingView, or it has no model, nothing further happens.
    private void ReceiverChange_Execute(object parameter)
    {
      AppController.Instance.NavigateToFitting(FittingViewType.ReceiverChange);
      IFittingView currentView = AppController.Instance.ActiveView as IFittingView;
      if(currentView != null && currentView.Model != null)
      {
        if(currentView.Model.ReturnFittingViewType == FittingViewType.ReceiverChangeComplete)
        {
          AppController.Instance.NavigateToReceiverChange();
        }
        else
        {
          AppController.Instance.NavigateToFitting(currentView.Model.ReturnFittingViewType);
        }
      }
    }
    
    // The command is created once and then returned on every read.
    public System.Windows.Input.ICommand NavigateToAcousticOptions 
    {
      get 
      {
        if(_AcousticOptionsCommand == null)
        {
          _AcousticOptionsCommand = new DelegateCommand(AcousticOptions_Execute);
        }
        return _AcousticOptionsCommand;
      }
    }
    // Same flow as ReceiverChange_Execute, plus a ParisChangeComplete branch.
    // NavigateToAfterDialog sets that value on the model for both wired-accessory outcomes.
    private void AcousticOptions_Execute(object parameter)
    {
      AppController.Instance.NavigateToFitting(FittingViewType.AcousticOptions);
      IFittingView currentView = AppController.Instance.ActiveView as IFittingView;
      if(currentView != null && currentView.Model != null)
      {
        if(currentView.Model.ReturnFittingViewType == FittingViewType.ReceiverChangeComplete)
        {
          AppController.Instance.NavigateToReceiverChange();
        }
        else if (currentView.Model.ReturnFittingViewType == FittingViewType.ParisChangeComplete)
        {
          // Ends the fitting without saving and passes a callback that exits the session and then
          // shows the welcome screen, in that order.
          AppController.Instance.ForceTerminateFittingWithoutSave(() =>
          {
            AppController.Instance.ExitSession();
            AppController.Instance.NavigateToWelcome();
          });
        }
        else
        {
          AppController.Instance.NavigateToFitting(currentView.Model.ReturnFittingViewType);
        }
      }
    }
    
    // Cached after the first read. Executing it runs the upgrade-firmware menu item's action.
    public System.Windows.Input.ICommand NavigateToFirmwareUpgrade 
    {
      get 
      {
        if(_FirmwareUpgradeCommand == null)
        {
          _FirmwareUpgradeCommand = new DelegateCommand(FirmwareUpgrade_Execute);
        }
        return _FirmwareUpgradeCommand;
      }
    }
    // Builds a fresh tools menu item on each execution and runs its Action; the parameter is
    // ignored.
    private void FirmwareUpgrade_Execute(object parameter)
    {
      MenuItem_Tools_UpgradeFirmware mi = new MenuItem_Tools_UpgradeFirmware();
      mi.Action();
    }

    public System.Windows.Input.ICommand NavigateToFittingSummary
    {
      get { return new NavigationCommand(FittingViewType.FittingSummary); }
    }

    public System.Windows.Input.ICommand NavigateToFittingSummaryComments
    {
      get { return new NavigationCommand(FittingViewType.FittingSummaryComments); }
    }

    public System.Windows.Input.ICommand NavigateToSoundEnhancementDetails
    {
      get { return new NavigationCommand(FittingViewType.SoundEnhancementDetails); }
    }

    public System.Windows.Input.ICommand NavigateToAcousticAnalyzerComfortDetails
    {
      get { return new NavigationCommand(FittingViewType.AcousticAnalyzerComfortDetails); }
    }

    public System.Windows.Input.ICommand NavigateToAcousticAnalyzerMusicDetails
    {
      get { return new NavigationCommand(FittingViewType.AcousticAnalyzerMusicDetails); }
    }

    public System.Windows.Input.ICommand NavigateToAcousticAnalyzerDirectionalityDetails
    {
      get { return new NavigationCommand(FittingViewType.AcousticAnalyzerDirectionalityDetails); }
    }
    
    public System.Windows.Input.ICommand NavigateToCros
    {
      get { return new NavigationCommand(FittingViewType.Cros); }
    }

    public System.Windows.Input.ICommand NavigateToParisBluetoothRemotePairingInstructions
    {
        get { return new NavigationCommand(FittingViewType.ParisBluetoothRemotePairingInstructions); }
    }

    public System.Windows.Input.ICommand NavigateToParisBluetoothStreamingAccessoryPairingInstructions
    {
      get { return new NavigationCommand(FittingViewType.ParisBluetoothStreamingAccessoryPairingInstructions); }
    }

    public System.Windows.Input.ICommand NavigateToNuanceTableMicPairingInstructions
    {
      get { return new NavigationCommand(FittingViewType.NuanceTableMicPairingInstructions); }
    }

    // These three open the PatientTools view with a given sub-screen selected, using
    // NavigationWithSubScreenCommand instead of a plain NavigationCommand.
    public System.Windows.Input.ICommand NavigateToPatientToolsSelfCheck
    {
      get { return new NavigationWithSubScreenCommand(FittingViewType.PatientTools, FittingViewSubType.PatientToolsSelfCheck); }
    }

    public System.Windows.Input.ICommand NavigateToFallManagement
    {
      get { return new NavigationWithSubScreenCommand(FittingViewType.PatientTools, FittingViewSubType.PatientToolsFallManagement); }
    }

    public System.Windows.Input.ICommand NavigateToCloudProgramming
    {
      get { return new NavigationWithSubScreenCommand(FittingViewType.PatientTools, FittingViewSubType.PatientToolsCloudProgramming); }
    }

    public System.Windows.Input.ICommand NavigateToTinnitusFittingWizard
    {
      get { return new NavigationCommand(FittingViewType.TinnitusWizard); }
    }

    public System.Windows.Input.ICommand NavigateToMidFrequencyManagementSettings
    {
      get { return new NavigationCommand(FittingViewType.MidFrequencyManagementSettings); }
    }

    public event EventHandler AudiogramChanged;
    // Raises AudiogramChanged with this provider as sender. The only caller here is the
    // data-manager handler, which is attached only while the provider is active.
    protected void OnAudiogramChanged()
    {
      if (AudiogramChanged != null)
      {
        AudiogramChanged(this, EventArgs.Empty);
      }
    }
    
    #endregion ICommand
    
    #region IDisplayServices
    
    // Joins every side's error text, each followed by a newline, in the dictionary's enumeration
    // order. Two entries "A" and "B" give "A", newline, "B", newline. An empty SideError gives an
    // empty message, yet the box is still shown with ErrorTitle.
    public void DisplayAdjustmentPositionChangeError(AdjustmentErrorDefinition adjustmentErrorDefinition)
    {
      string message = string.Empty;
      foreach(string sideError in adjustmentErrorDefinition.SideError.Values)
      {
        message += sideError + Environment.NewLine;
      }

      // BeginInvoke queues the box on the application dispatcher and returns at once, so this
      // method does not wait for the user and can be called from a non-UI thread.
      System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => SimpleCustomWpfMessageBox.Show(message, adjustmentErrorDefinition.ErrorTitle, System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information)));
    }
    
    // Shows the box directly on the calling thread, unlike the adjustment-error method, which
    // defers to the dispatcher.
    public void DisplayInfo(string title, string text)
    {
      SimpleCustomWpfMessageBox.Show(text, title, System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.None);
    }

    #endregion IDisplayServices

    #region IConfirmResetDataLogServices

    // Shows a modal dialog for choosing which sides' data logs to reset. It returns the chosen
    // side, or Side.None when the dialog closes without OK. sideAllowedToClear decides which side
    // options are available and sideRequestedToClear decides which of them start enabled: with
    // allowed Both and requested Left, both sides are offered but only the left is enabled.
    // isHealthable picks which power-off warning text is shown.
    public Side ConfirmResetDataLog(Side sideRequestedToClear, Side sideAllowedToClear, bool isHealthable)
    {
      var resetDataLogDialog = new WPFDialog()
      {
        ShowSystemMenu = false,
        ResizeMode = ResizeMode.NoResize
      };

      // Gives the dialog a fixed automation id so UI automation can find it.
      AutomationProperties.SetAutomationId(resetDataLogDialog, "ResetDataLogDialog");
      var sideAllowedToClearHelper = new SideHelper(sideAllowedToClear);
      var sideRequestedToClearHelper = new SideHelper(sideRequestedToClear);
      var resetDataLogView = new ResetDataLogView();
      // The view model gets a callback that closes this dialog, so its own buttons can end
      // ShowDialog.
      var resetDataLogViewModel = new ResetDataLogViewModel(() => resetDataLogDialog.PerformClose())
      {
        RightSideAvailable = sideAllowedToClearHelper.IsSideIncluded(Side.Right),
        LeftSideAvailable = sideAllowedToClearHelper.IsSideIncluded(Side.Left),
        RightSideEnabled = sideRequestedToClearHelper.IsSideIncluded(Side.Right),
        LeftSideEnabled = sideRequestedToClearHelper.IsSideIncluded(Side.Left),
        ResetDataLogWarningText = isHealthable ? UITranslator.GetString(InspireStringKeys.Error_ResetDataLog_ChildPowerOff) : UITranslator.GetString(InspireStringKeys.Error_ResetDataLog_PowerOff)
      };

      resetDataLogView.DataContext = resetDataLogViewModel;

      resetDataLogDialog.Content = resetDataLogView;
      resetDataLogDialog.Title = UITranslator.GetString(InspireStringKeys.DataLog_Title);

      // Blocks until the dialog closes. Only after that are DialogResult and the selected side
      // read.
      resetDataLogDialog.ShowDialog();

      // Any result other than OK, including closing the window, maps to Side.None; only OK asks
      // the view model which side to clear.
      return resetDataLogViewModel.DialogResult != Zenrovio.Inspire.Framework.Communications.DialogResult.OK ? Side.None : resetDataLogViewModel.GetClearSide();
    }

    #endregion IConfirmResetDataLogServices

    #region IPendingNavigationStateService

    // Stored on the AppController singleton, so every provider instance reads and writes the same
    // value.
    public object PendingNavigationState
    {
      get { return AppController.Instance.PendingNavigationState; }
      set { AppController.Instance.PendingNavigationState = value; }
    }

    #endregion IPendingNavigationStateService

    #region IFittingCommentsStorageService

    // Comments are kept on the model itself; this property holds no copy.
    public string FittingComments
    {
      get { return _FittingModel.FittingComments; }
      set { _FittingModel.FittingComments = value; }
    }

    #endregion IFittingCommentsStorageService

    #region IOfflineFittingDataProvider

    #region IBinauralFittingDataProvider

    // Add and remove attach callers directly to the data manager's event, so these subscriptions
    // do not depend on IsActive.
    public event EventHandler<FittingDataManager.BinauralFittingDataChangedEventArgs> BinauralFittingDataChanged
    {
      add { _FittingModel.FittingDataManager.BinauralFittingDataChanged += value; }
      remove { _FittingModel.FittingDataManager.BinauralFittingDataChanged -= value; }
    }

    // Returns the model's instrument-specific strategy with no visibility criteria applied.
    public IAutoCenterResult CalculateAutoCenterStrategy<T>() where T: IModelCurves
    {
        // Return instrument class specific auto center response strategy
        return _FittingModel.CalculateAutoCenterStrategy<T>();
    }

    // Starts from the same model strategy, then applies the rules derived from the four
    // curve-visibility flags before returning it. The model's strategy must be an
    // AutoCenterStrategyBase for this assignment to compile.
    public IAutoCenterResult CalculateAutoCenterStrategy<T>(bool softVisible, bool averageVisible, bool loudVisible, bool maxOutputVisible) where T: IModelCurves
    {
      // Return instrument class specific auto center response strategy
      AutoCenterStrategyBase autoCenterStrategy = _FittingModel.CalculateAutoCenterStrategy<T>();
      
      // Apply criteria based on target positions and response curve visibility
      AutoCenterResponseVisibilityCriteria visibilityCriteria = new AutoCenterResponseVisibilityCriteria(softVisible, averageVisible, loudVisible, maxOutputVisible);
      autoCenterStrategy.ApplyCriteriaRules(visibilityCriteria);
      
      return autoCenterStrategy;
    }

    // Reads the flag from the side context that GetSideContext selects, so a side other than Left
    // reads the right context.
    public bool WasSideOriginallyLive(Side side)
    {
      SideContext sideContext = GetSideContext(side);
      return sideContext.WasSideOriginallyLive;
    }

    // Left selects the left context; every other value, including Right, Both and None, selects
    // the right context.
    private SideContext GetSideContext(Side side)
    {
      return (side == Side.Left) ? _FittingModel.LeftContext : _FittingModel.RightContext;
    }

    #endregion IBinauralFittingDataProvider

    #region IFittingSourceService
    #endregion IFittingSourceService

    #region IFirmwareUpgradeProvider

    // The Begin methods and the three downloader properties go straight to the
    // FirmwareUpgradeManager without checking for a missing FittingDataManager, unlike the queries
    // that follow.
    public void BeginFirmwareUpdate(Side side)
    {
      _FittingModel.FittingDataManager.FirmwareUpgradeManager.BeginFirmwareUpdate(side);
    }

    // The dictionary maps each side to a code and is passed on whole, together with the side being
    // updated.
    public void BeginProductUpdate(Side side, Dictionary<Side, uint> upgradeCode)
    {
      _FittingModel.FittingDataManager.FirmwareUpgradeManager.BeginProductUpdate(side, upgradeCode);
    }

    public void BeginTierUpdate(Side side, Dictionary<Side, uint> tierUpdateSelected)
    {
      _FittingModel.FittingDataManager.FirmwareUpgradeManager.BeginTierUpdate(side, tierUpdateSelected);
    }

    public IFeatureCommandExecutor FirmwareDownloader
    {
      get { return _FittingModel.FittingDataManager.FirmwareUpgradeManager.FirmwareDownloader; }
    }

    public IFeatureCommandExecutor ProductDownloader
    {
      get { return _FittingModel.FittingDataManager.FirmwareUpgradeManager.ProductDownloader; }
    }

    public IFeatureCommandExecutor TierDownloader
    {
      get { return _FittingModel.FittingDataManager.FirmwareUpgradeManager.TierDownloader; }
    }

    // Returns null when the model has no FittingDataManager; otherwise the upgrade manager's info
    // for the side.
    public HAFirmwareFieldUpgradeInfo GetUpgradeInfo(Side side)
    {
      if (_FittingModel.FittingDataManager != null)
      {
        return _FittingModel.FittingDataManager.FirmwareUpgradeManager.GetUpgradeInfo(side);
      }
      return null;
    }

    // These Is... queries all return false when there is no FittingDataManager; the &&
    // short-circuits, so the upgrade manager is not touched in that case.
    public bool IsHalfBakedFirmwareUpdate(Side side)
    {
      return _FittingModel.FittingDataManager != null && _FittingModel.FittingDataManager.FirmwareUpgradeManager.IsHalfBakedFirmwareUpdate(side);
    }

    public bool IsFirmwareUpdateAvailable(Side side)
    {
      return _FittingModel.FittingDataManager != null && _FittingModel.FittingDataManager.FirmwareUpgradeManager.IsFirmwareUpdateAvailable(side);
    }

    public bool IsHalfBakedFirmwareProductUpgrade(Side side)
    {
      return _FittingModel.FittingDataManager != null && _FittingModel.FittingDataManager.FirmwareUpgradeManager.IsHalfBakedFirmwareProductUpgrade(side);
    }

    public bool IsFirmwareProductUpgradeAvailable(Side side)
    {
      return _FittingModel.FittingDataManager != null && _FittingModel.FittingDataManager.FirmwareUpgradeManager.IsFirmwareProductUpgradeAvailable(side);
    }

    public bool IsHalfBakedProductUpgrade(Side side)
    {
      return _FittingModel.FittingDataManager != null && _FittingModel.FittingDataManager.FirmwareUpgradeManager.IsHalfBakedProductUpgrade(side);
    }
    
    public bool IsProductUpgradeAvailable(Side side)
    {
      return _FittingModel.FittingDataManager != null && _FittingModel.FittingDataManager.FirmwareUpgradeManager.IsProductUpgradeAvailable(side);
    }
  
    public bool IsTierUpdateAvailable(Side side)
    {
      return _FittingModel.FittingDataManager != null && _FittingModel.FittingDataManager.FirmwareUpgradeManager.IsTierUpdateAvailable(side);
    }

    public bool IsWaitingOnReads(Side side)
    {
      return _FittingModel.FittingDataManager != null && _FittingModel.FittingDataManager.FirmwareUpgradeManager.IsWaitingOnReads(side);
    }

    #endregion IFirmwareUpgradeProvider

    #region IReceiverChangeProvider

    // Hands the change to the static ReceiverUpdateDialog (aliased ReceiverChange), adding the
    // side's instrument name taken from the model's side context. The call is static, so the entry
    // is not tied to this provider instance.
    public void AddToReceiverUpdateDialog(Side side, Matrix originalMatrix, Matrix selectedMatrix, 
                                          IAudiologyInstrument sessionInstrument, RICReceiverTypeEnum destRicReceiverType)
    {
      ReceiverChange.AddReceiverChange(side, _FittingModel.GetSideContext(side).GetInstrumentName(), originalMatrix, 
                                                     selectedMatrix, sessionInstrument, destRicReceiverType);
    }

    #endregion IReceiverChangeProvider

    #region IReceiverChangeCompletedProvider

    // Passes the instrument straight to the static ReceiverUpdateDialog for the given side.
    public void AddToRetainSettingsInstrument(Side side, IAudiologyInstrument instrument)
    {
      ReceiverChange.AddRetainSettingsInstrument(side, instrument);
    }

    #endregion IReceiverChangeCompletedProvider

    #region IInitialNavigationProvider

    // Clears the auto-fit-has-run flag for each single side that the helper's SingleSideIterator
    // yields.
    public void ResetAutoPath(SideHelper sideHelper)
    {
      foreach (Side side in sideHelper.SingleSideIterator)
      {
        _FittingModel.FittingDataManager.AutofitManager.ClearAutoFitHasRun(side);
      }
    }

    // Reads the UserInterface2009 feature from the model; Navigate uses it to pick the feedback
    // view.
    public bool SupportsUserInterface2009
    {
      get { return _FittingModel.SupportsFeature(FittingFeatures.UserInterface2009); }
    }

    #endregion IInitialNavigationProvider

    #region IReceiverChangeInProgressProvider

    // RetainSettings lives statically on ReceiverUpdateDialog, so every instance sees and changes
    // the same value.
    public bool RetainSettings
    {
      get { return ReceiverChange.RetainSettings; }
      set { ReceiverChange.RetainSettings = value; }
    }
    
    // Forwards subscriptions straight to the data manager. IsActive uses this accessor to attach
    // and detach RefreshWiredMatrix.
    public event EventHandler ReceiverChangeCompleted
    {
      add    { _FittingModel.FittingDataManager.ReceiverChangeCompleted += value; }
      remove { _FittingModel.FittingDataManager.ReceiverChangeCompleted -= value; }
    }

    // Asks InspireController to refresh the wired matrix for the model's SupportedSide when a
    // receiver change completes.
    private void RefreshWiredMatrix(object sender, EventArgs args)
    {
      InspireController.Instance.RefreshWiredMatrix(_FittingModel.SupportedSide);
    }

    // Switches off the active screen's other providers and silences fitting-data and alert
    // notifications, so nothing reacts while the caller works. ReactivateNonEssentialViewModels
    // undoes each step.
    public void DeactivateNonEssentialViewModels()
    {
      // A new list on every call, so calls should pair with ReactivateNonEssentialViewModels; a
      // second deactivation replaces the list of providers that will be switched back on.
      _temporarilyDeactivatedServiceProviders = new List<DataContextServiceProvider>();
      GetNonEssentialDataContexts().ForEach(sp =>
                                            {
                                              sp.IsActive = false;
                                              _temporarilyDeactivatedServiceProviders.Add(sp);
                                            });
      // Also tells each supported side's connection data to ignore fitting-data-changed events and
      // makes the alert watch ignore alert changes.
      this.SetIgnoreFittingDataChangedEventFlagForSupportedSidesTo(true);
      _FittingModel.FittingDataManager.InstrumentAlertWatch.IgnoreAlertChanged = true;
    }

    // Switches back on exactly the providers remembered by the last deactivation and lifts both
    // ignore flags. DeactivateNonEssentialViewModels has to run first, because it creates the list
    // walked here.
    public void ReactivateNonEssentialViewModels()
    {
      _temporarilyDeactivatedServiceProviders.ForEach(sp => sp.IsActive = true);
      this.SetIgnoreFittingDataChangedEventFlagForSupportedSidesTo(false);
      _FittingModel.FittingDataManager.InstrumentAlertWatch.IgnoreAlertChanged = false;
    }
    
    // Walks the single sides of the model's SupportedSide and sets the flag on each side's
    // connection data. A side with no ISideConnectionServices interface is skipped.
    private void SetIgnoreFittingDataChangedEventFlagForSupportedSidesTo(bool value)
    {
      foreach (Side supportedSide in _FittingModel.SupportedSide.GetSingleSideIterator())
      {
        var connectionInterface = InspireController.Instance.CommunicationsController.CommServices.GetSideInterface<ISideConnectionServices>(supportedSide);
        if (connectionInterface != null)
        {
          connectionInterface.InstrumentConnectionData.IgnoreFittingDataChangedEvent = value;
        }
      }
    }
    
    // Collects the providers that belong to the active screen and are currently active. These are
    // the ones DeactivateNonEssentialViewModels switches off.
    private List<DataContextServiceProvider> GetNonEssentialDataContexts()
    {
      List<DataContextServiceProvider> viewModelList = new List<DataContextServiceProvider>();

      var currentView = AppController.Instance.ActiveView;
      
      // Only a FittingDirectorView with a FittingScreenDirector contributes. Any other active view
      // yields an empty list, and then nothing is deactivated.
      if (currentView is FittingDirectorView)
      {
        var fittingView = (FittingDirectorView)currentView;
        if (fittingView.Director is FittingScreenDirector)
        {
          var director = (FittingScreenDirector)fittingView.Director;
          
          // The providers the director reports as active come first.
          viewModelList.AddRange(director.GetActiveServiceProviders());
          
          // The main director's graph decorator holds further providers for the left, right and
          // upper graphs; each is added only if it is a DataContextServiceProvider that is active.
          if (director is FittingMainDirector)
          {
            WPFMainGraphDecorator wpfMainGraphDecorator = ((FittingMainDirector)director).GetWpfMainGraphDecorator();

            // Deactivate WPFMainGraphDecorator
            if (wpfMainGraphDecorator != null)
            {
              DataContextServiceProvider leftDataContextServiceProvider  = null;
              DataContextServiceProvider rightDataContextServiceProvider = null;

              if (wpfMainGraphDecorator.LeftGraphViewModel != null)
              {
                leftDataContextServiceProvider = wpfMainGraphDecorator.LeftGraphViewModel.ViewModelContext as DataContextServiceProvider;
              }
              
              if (wpfMainGraphDecorator.RightGraphViewModel != null)
              {
                rightDataContextServiceProvider = wpfMainGraphDecorator.RightGraphViewModel.ViewModelContext as DataContextServiceProvider;
              }
              
              // Records whether the left provider was added, for the duplicate check on the right.
              bool wpfMainGraphDataContextServiceProviderAdded = false;
              
              if ((leftDataContextServiceProvider != null) && (leftDataContextServiceProvider.IsActive))
              {
                viewModelList.Add(leftDataContextServiceProvider);
                wpfMainGraphDataContextServiceProviderAdded = true;
              }
              
              // Left and right graphs can share one provider, so the right one is considered only
              // when it is a different object or the left one was not added. If both use the same
              // active provider P, P is added once. If the left is null or inactive, the right is
              // checked on its own.
              if ((leftDataContextServiceProvider != rightDataContextServiceProvider) || !wpfMainGraphDataContextServiceProviderAdded)
              {
                if ((rightDataContextServiceProvider != null) && (rightDataContextServiceProvider.IsActive))
                {
                  viewModelList.Add(rightDataContextServiceProvider);
                }
              }

              // The upper graphs' provider is added on the same rule: it must be a
              // DataContextServiceProvider and active.
              var upperGraphsDataContextServiceProvider = wpfMainGraphDecorator.UpperGraphsViewModel.ViewModelContext as DataContextServiceProvider;
              if(upperGraphsDataContextServiceProvider != null && upperGraphsDataContextServiceProvider.IsActive)
              {
                viewModelList.Add(upperGraphsDataContextServiceProvider);
              }
            }
          }
        }
      }

      return viewModelList;
    }
    
    #endregion IReceiverChangeInProgressProvider

    #region NavigateTo
    
    // Records where to go once a dialog closes by translating the value into the model's
    // ReturnFittingViewType, which the receiver-change and acoustic-options commands read
    // afterwards.
    public NavigateTo NavigateToAfterDialog
    {
      get { return _NavigateToAfterDialog; }
      set
      {
        // Only a changed value recomputes the return view. Assigning the same value again leaves
        // ReturnFittingViewType as it is, even if the active view has changed in the meantime.
        if (_NavigateToAfterDialog != value)
        {
          _NavigateToAfterDialog = value;
          
          switch (_NavigateToAfterDialog)
          {
            // FittingSummary maps to the feedback assessment view, not to a summary view.
            case NavigateTo.FittingSummary:
              _FittingModel.ReturnFittingViewType = FittingViewType.FeedbackAssessment;
              break;
            case NavigateTo.PowerOffCompleteError:
              _FittingModel.ReturnFittingViewType = FittingViewType.PowerOffCompleteError;
              break;
            case NavigateTo.ReceiverChangeComplete:
              _FittingModel.ReturnFittingViewType = FittingViewType.ReceiverChangeComplete;
              break;
            // Both wired-accessory outcomes map to ParisChangeComplete, which
            // AcousticOptions_Execute treats as the signal to end the fitting.
            case NavigateTo.ParisChangeDeviceWiredAccessorySwitchError:
              _FittingModel.ReturnFittingViewType = FittingViewType.ParisChangeComplete;
              break;
            case NavigateTo.ParisChangeDeviceWiredAccessoryReceivedData:
              _FittingModel.ReturnFittingViewType = FittingViewType.ParisChangeComplete;
              break;
            // Unknown means return to the current screen: the current view type of the active
            // FittingController, or FittingViewType.Unknown when some other controller is active.
            case NavigateTo.Unknown:
              if (AppController.Instance.ActiveController is FittingController)
              {
                _FittingModel.ReturnFittingViewType = ((FittingController)AppController.Instance.ActiveController).CurrentView.ViewType;
              }
              else
              {
                _FittingModel.ReturnFittingViewType = FittingViewType.Unknown;
              }
              break;
            default:
              _FittingModel.ReturnFittingViewType = FittingViewType.Unknown;
              break;
          }
        }
      }
    }
    
    #endregion NavigateTo
    
    #endregion IT2RemoteProgrammerService

    #region IInitialNavigationProvider

    public bool IsInitial { get; set; }

    #endregion IInitialNavigationProvider

    #region IE2EBehavior

    // Read from the model on every access; nothing is cached here.
    public bool IsBinaurallyIncompatible
    {
      get { return _FittingModel.BinauralCircuitsIncompatible; }
    }

    #endregion IE2EBehavior

    #region IAudiogramProvider

    // Goes through the data manager on each read, so it always reflects the manager's current
    // audiogram.
    public Audiogram Audiogram
    {
      get { return _FittingModel.FittingDataManager.Audiogram; }
    }
    #endregion IAudiogramProvider

    #region IMemoryEnvironmentProvider

    // Raised only from _FittingModel_CurrentMemoryEnvironmentChanged, so only while the provider
    // is active.
    public event EventHandler CurrentMemoryEnvironmentChanged;

    #endregion

    #region IWinningTranslatedSynonymProvider

    public string GetWinningTranslatedSynonym(Synonyms synonym)
    {
      return _FittingModel.FittingDataManager.GetWinningTranslatedSynonym(synonym);
    }

    #endregion IWinningTranslatedSynonymProvider

    #region IBestFitProvider

    // The first overload leaves the choice of side to the model; the second names the side
    // explicitly.
    public void DoBestFit(BestFitMode mode)
    {
      _FittingModel.DoBestFit(mode);
    }

    public void DoBestFit(Side side, BestFitMode mode)
    {
      _FittingModel.DoBestFit(side, mode);
    }

    // True only when the active view is a fitting view and that view, not the model, reports the
    // best-fit menu feature.
    public bool ActiveViewSupportsBestFitFeature()
    {
      return AppController.Instance.ActiveView is IFittingView && (AppController.Instance.ActiveView as IFittingView).SupportsFeature(FittingFeatures.MenuItem_Zenrovio_BestFit);
    }

    #endregion IBestFitProvider

    #region IRealEarProvider

    // Answers for the active view, not for the model. It also reports through the out parameter
    // whether that view is the hearing-aid test screen.
    public bool ActiveViewSupportsRealEarFeature(out bool isHearingAidTestScreen)
    {
      // Assigned before any check, so callers get false whenever the active view is not a fitting
      // view.
      isHearingAidTestScreen = false;
      if (AppController.Instance.ActiveView is IFittingView)
      {
        var view = AppController.Instance.ActiveView as IFittingView;
        isHearingAidTestScreen = view.ViewType == FittingViewType.HearingAidTest;
        var supportsRealEarVerifitOnly = view.SupportsFeature(FittingFeatures.Verifit);
        var supportsRealEarAudioOnly = view.SupportsFeature(FittingFeatures.RealEarMeasurementUpgradeScreen);
        var supportsAutoRealEar = IsAutoRealEarSupported(view);
        // Any one of Verifit, the real-ear upgrade screen or auto real ear is enough, but the
        // result is still false unless the application is in full mode.
        var result = supportsRealEarVerifitOnly || supportsRealEarAudioOnly || supportsAutoRealEar;
        
        return result && AppController.Instance.InspireIsInFullMode;
      }
      
      return false;
    }
    
    // Unlike ActiveViewSupportsRealEarFeature, this property does not check for full mode.
    public bool ActiveViewSupportsAutoRealEarFeature
    {
      get
      {
        if (AppController.Instance.ActiveView is IFittingView)
        {
          var view = AppController.Instance.ActiveView as IFittingView;
          return IsAutoRealEarSupported(view);
        }

        return false;
      }
    }
    
    // Needs the view's AutoRealEar feature plus either support from the current office-system root
    // or the preference to scan the network for Verifits. A new preference facade is created on
    // every call, so the preference is read fresh each time.
    private bool IsAutoRealEarSupported(IFittingView fv)
    {
      var autoRealEarAccessuserPreferenceFacade = new AutoRealEarAccessUserPreferencesFacade();
      return fv.SupportsFeature(FittingFeatures.AutoRealEar) && (OfficeSystemManager.CurrentRoot.SupportsAutoRealEar || autoRealEarAccessuserPreferenceFacade.ScanNetworkForVerifits);
    }

    #endregion IRealEarProvider

    #region ITargetUserPreferencesProvider

    // Opens target preferences by running the same menu item's Action on a fresh instance.
    public void LaunchTargetPreferences()
    {
      MenuItem_Preferences_Target mi = new MenuItem_Preferences_Target();
      mi.Action();
    }
    #endregion ITargetUserPreferencesProvider

    #region IViewChanged
    
    // Attaches OnViewChanged to AppController when the first subscriber arrives and detaches it
    // when the last one leaves. An instance with no subscribers therefore leaves no handler on the
    // global controller, which would otherwise keep the instance reachable.
    public event EventHandler<EventArgs> ViewChanged
    {
      add
      {
        if (_viewChanged == null)
        {
          AppController.Instance.ViewChanged += OnViewChanged;
        }
        _viewChanged += value;
      }
      remove
      {
        _viewChanged -= value;
        if (_viewChanged == null)
        {
          AppController.Instance.ViewChanged -= OnViewChanged;
        }
      }
    }

    // Passes the original sender and ViewChangedEventArgs on unchanged.
    private void OnViewChanged(object o, ViewChangedEventArgs e)
    {
      if (_viewChanged != null)
      {
        _viewChanged(o, e);
      }
    }
    #endregion IViewChanged

    #region IRealTimeProvider

    // Returns the data manager's capture manager. The members below treat null as real time being
    // unavailable.
    public RealTimeCaptureManager CaptureManager_GetCaptureManager()
    {
      return _FittingModel.FittingDataManager.RealTimeCaptureManager;
    }

    /// <summary>
    /// Captures data from the realtime sound view and displays it on the sound view
    /// </summary>
    public void CaptureManager_CaptureSnapshot()
    {      
      // Is realtime available?
      RealTimeCaptureManager captureMgr = CaptureManager_GetCaptureManager();
      // With no capture manager there is nothing to capture, so the call returns silently.
      if (captureMgr == null)
      {
        return;
      }

      // get a new capture driver
      RealTimeCaptureDriver driver = captureMgr.GetNewCaptureDriver( RealTimeCaptureGraphics.GetRealTimeCapturePreconditions() );
      // The driver is requested with the current capture preconditions. A null driver means no
      // snapshot is taken and no usage data is tracked.
      if (driver != null)
      {
        TrackData.SpeechMappingRealTimeCurvesCaptured("Snapshot");

        // get a snapshot
        driver.CaptureSnapshot();
      }

    }

    /// <summary>
    /// Toggles the RealTime capture over time feature.
    /// </summary>
    public void CaptureManager_ToggleRealTimeCaptureOverTime()
    {
      // Is realtime available?
      RealTimeCaptureManager captureMgr = CaptureManager_GetCaptureManager();
      if (captureMgr == null)
      {
        return;
      }
      
      // Usage is tracked on every toggle, whether it turns capture over time on or off.
      TrackData.SpeechMappingRealTimeCurvesCaptured("Over Time");
      
      // Flips the current state: active becomes inactive and the reverse, each time with the
      // current preconditions.
      captureMgr.SetCaptureOverTimeActive( !captureMgr.IsCaptureOverTimeActive,
                                           RealTimeCaptureGraphics.GetRealTimeCapturePreconditions() );
    }
    
    /// <summary>
    /// Whether RealTime is currently polling
    /// </summary>
    public bool CaptureManager_IsRealTimeCurrentlyPolling()
    {
      RealTimeCaptureManager captureMgr = CaptureManager_GetCaptureManager();
      // Returns false when the capture manager or its RealTimeManager is missing; otherwise asks
      // about both sides together.
      if (captureMgr == null || captureMgr.RealTimeManager == null)
      {
        return false;
      }
      
      return captureMgr.RealTimeManager.IsRealTimeCurrentlyPolling(Side.Both);
    }

    // These accessors fetch the capture manager on every add and remove. When it, or its
    // RealTimeManager where needed, is missing, the subscription is dropped without error, and a
    // later remove reaches whichever manager exists at that moment.
    public event EventHandler CaptureManager_CaptureOverTimeActiveChanged
    {
      add 
      { 
        RealTimeCaptureManager captureMgr = CaptureManager_GetCaptureManager();
        if (captureMgr != null)
        {
          captureMgr.CaptureOverTimeActiveChanged += value;
        } 
      }
      remove 
      { 
        RealTimeCaptureManager captureMgr = CaptureManager_GetCaptureManager();
        if (captureMgr != null)
        {
          captureMgr.CaptureOverTimeActiveChanged -= value;
        }
      }
    }

    public event EventHandler CaptureManager_RealTimeForFittingRequestChanged
    {
      add 
      { 
        RealTimeCaptureManager captureMgr = CaptureManager_GetCaptureManager();
        if (captureMgr != null && captureMgr.RealTimeManager != null)
        {
          captureMgr.RealTimeManager.RealTimeForFittingRequestChanged += value;
        } 
      }
      remove 
      { 
        RealTimeCaptureManager captureMgr = CaptureManager_GetCaptureManager();
        if (captureMgr != null && captureMgr.RealTimeManager != null)
        {
          captureMgr.RealTimeManager.RealTimeForFittingRequestChanged -= value;
        } 
      }
    }

    public event EventHandler CaptureManager_RealTimeCurrentPollingChanged
    {
      add 
      { 
        RealTimeCaptureManager captureMgr = CaptureManager_GetCaptureManager();
        if (captureMgr != null && captureMgr.RealTimeManager != null)
        {
          captureMgr.RealTimeManager.RealTimeCurrentPollingChanged += value;
        } 
      }
      remove 
      { 
        RealTimeCaptureManager captureMgr = CaptureManager_GetCaptureManager();
        if (captureMgr != null && captureMgr.RealTimeManager != null)
        {
          captureMgr.RealTimeManager.RealTimeCurrentPollingChanged -= value;
        } 
      }
    }
    
    public event EventHandler CaptureManager_CaptureCompositeBulkReplacementCompleted
    {
      add 
      { 
        RealTimeCaptureManager captureMgr = CaptureManager_GetCaptureManager();
        if (captureMgr != null)
        {
          captureMgr.CaptureCompositeBulkReplacementCompleted += value;
        } 
      }
      remove 
      { 
        RealTimeCaptureManager captureMgr = CaptureManager_GetCaptureManager();
        if (captureMgr != null)
        {
          captureMgr.CaptureCompositeBulkReplacementCompleted -= value;
        } 
      }
    }

    // True only when the active view is a fitting view of the main fitting type.
    public bool IsCurrentViewSoundView()
    {
      IFittingView fittingView = AppController.Instance.ActiveView as IFittingView;
      return fittingView != null && fittingView.IsViewType(FittingViewType.MainFitting);
    }

    #endregion IRealTimeProvider

    #region IRealTimeMediatorProvider

    // The mediator members resolve RealTimePresentationMediator afresh from the active view on
    // each access. With no mediator, these getters return false and the setters do nothing.
    public bool Mediator_IsRealTimePresentationAvailable 
    {   
      get 
      { 
        if (RealTimePresentationMediator == null)
        {
          return false;
        }
        
        return RealTimePresentationMediator.IsRealTimePresentationAvailable;
      }
    }

    public bool Mediator_IsRealTimeViewPresented
    {   
      get 
      { 
        if (RealTimePresentationMediator == null)
        {
          return false;
        }
        return RealTimePresentationMediator.IsRealTimeViewPresented;
      }
      set
      {
        if (RealTimePresentationMediator != null)
        {
          RealTimePresentationMediator.IsRealTimeViewPresented = value;
        }
      }
    }
    
    public bool Mediator_RealTimeViewPaused
    {   
      get 
      { 
        if (RealTimePresentationMediator == null)
        {
          return false;
        }
        return RealTimePresentationMediator.RealTimeViewPaused;
      }
      set
      {
        if (RealTimePresentationMediator != null)
        {
          RealTimePresentationMediator.RealTimeViewPaused = value;
        }
      }
    }
    
    // Defaults to true rather than false when there is no mediator, so real time counts as ignored
    // whenever no suitable fitting view is active.
    public bool Mediator_IsRealTimeIgnored
    {   
      get 
      { 
        if (RealTimePresentationMediator == null)
        {
          return true;
        }
        return RealTimePresentationMediator.IsRealTimeIgnored;
      }
    }
    
    // Subscriptions go to the mediator of the view active at that moment, and are dropped when
    // there is none.
    public event EventHandler Mediator_RealTimeViewPresentedChanged
    {
      add 
      { 
        if (RealTimePresentationMediator != null)
        {
          RealTimePresentationMediator.RealTimeViewPresentedChanged += value;
        }
      }
      remove 
      { 
        if (RealTimePresentationMediator != null)
        {
          RealTimePresentationMediator.RealTimeViewPresentedChanged -= value;
        }
      }
    }
    
    public event EventHandler Mediator_RealTimePresentationAvailableChanged
    {
      add 
      { 
        if (RealTimePresentationMediator != null)
        {
          RealTimePresentationMediator.RealTimePresentationAvailableChanged += value;
        }
      }
      remove 
      { 
        if (RealTimePresentationMediator != null)
        {
          RealTimePresentationMediator.RealTimePresentationAvailableChanged -= value;
        }
      }
    }
    
    public event EventHandler Mediator_RealTimeIgnoredChanged
    {
      add 
      { 
        if (RealTimePresentationMediator != null)
        {
          RealTimePresentationMediator.RealTimeIgnoredChanged += value;
        }
      }
      remove 
      { 
        if (RealTimePresentationMediator != null)
        {
          RealTimePresentationMediator.RealTimeIgnoredChanged -= value;
        }
      }
    }

    public event EventHandler Mediator_RealTimeViewPausedChanged
    {
      add 
      { 
        if (RealTimePresentationMediator != null)
        {
          RealTimePresentationMediator.RealTimeViewPausedChanged += value;
        }
      }
      remove 
      { 
        if (RealTimePresentationMediator != null)
        {
          RealTimePresentationMediator.RealTimeViewPausedChanged -= value;
        }
      }
    }
    
    #endregion IRealTimeMediatorProvider

    #region IRealTimeDisplayManagerProvider

    // Reports the two display styles as index and translated label. 0 and 1 are the integers
    // DisplayManager_DisplayStyle casts to SoundViewDisplayStyle, so they must keep matching that
    // enum's values.
    public void EnumerateDisplayStyles(Action<int, string> callback)
    {
      callback(0, UITranslator.GetString(InspireStringKeys.RealTimeDisplayMode_ThreeDButton));
      callback(1, UITranslator.GetString(InspireStringKeys.RealTimeDisplayMode_TwoDButton));
    }
    
    // Returns -1 when no display manager is available; otherwise the current style as an integer.
    public int DisplayManager_DisplayStyle
    { 
      get 
      {
        if (RealTimeDisplayManager != null)
        {
          return (int)RealTimeDisplayManager.DisplayStyle;
        }
        return -1;
      }
      set 
      {
        // -1 is the getter's value for "no display manager" and is ignored when written back.
        if (value == -1)
        {
          return;
        }
          
        if ((RealTimeDisplayManager != null) && 
            (value != -1))
        {
          RealTimeDisplayManager.DisplayStyle = (RealTimeDisplayManager.SoundViewDisplayStyle)value;
        }
      }
    }

    // Calls FireUserPrefsChanged on every built option whenever one of the three target-level
    // preferences changes.
    private void OnUserPrefTargetLevelChanged()
    {
      foreach (DisplayOptionInfo displayOptionInfo in _displayOptionInfoList)
      {
        displayOptionInfo.FireUserPrefsChanged();
      }
    }
      
    // Undoes DisplayManager_GetDisplayOptions: it unsubscribes from the facade's three
    // target-level events and drops both the facade and the option list. It does nothing when no
    // facade exists, so calling it twice is harmless.
    public void DisplayManager_FreeDisplayOptions()
    {
      if (_targetTabUserPreferencesFacade != null)
      {
        _targetTabUserPreferencesFacade.TargetLevelSoftChanged -= OnUserPrefTargetLevelChanged;
        _targetTabUserPreferencesFacade.TargetLevelMediumChanged -= OnUserPrefTargetLevelChanged;
        _targetTabUserPreferencesFacade.TargetLevelLoudChanged -= OnUserPrefTargetLevelChanged;
        _targetTabUserPreferencesFacade = null;
        _displayOptionInfoList = null;
      }
    }

    // Rebuilds the five sound-view display options on every call. Each option pairs a translated
    // label with an availability check and shares the same read and write callbacks,
    // DisplayManager_IsCurveShown and DisplayManager_ShowCurve.
    public IEnumerable<DisplayOptionInfo> DisplayManager_GetDisplayOptions()
    { 
      // The previous build is freed first, so the old facade's handlers are removed before a new
      // facade subscribes; otherwise each call would leave another set of handlers behind.
      if (_displayOptionInfoList != null)
      {
        DisplayManager_FreeDisplayOptions();
      }

      _displayOptionInfoList = new List<DisplayOptionInfo>();

      _targetTabUserPreferencesFacade = new TargetTabUserPreferencesFacade();
      _targetTabUserPreferencesFacade.TargetLevelSoftChanged   += OnUserPrefTargetLevelChanged;
      _targetTabUserPreferencesFacade.TargetLevelMediumChanged += OnUserPrefTargetLevelChanged;
      _targetTabUserPreferencesFacade.TargetLevelLoudChanged   += OnUserPrefTargetLevelChanged;
      
      // Audiometric thresholds are always available.
      _displayOptionInfoList.Add(new DisplayOptionInfo(DisplayOption.AudiometricThresholds, 
                                                       UITranslator.GetString(InspireStringKeys.SoundViewAudiometricThresholds), 
                                                       ()=>true, 
                                                       DisplayManager_IsCurveShown,
                                                       DisplayManager_ShowCurve));
      
      // A target option is available only when its preference level is not -1, a display manager
      // exists and the manager's override does not force that curve on. Medium and loud follow the
      // same rule with their own level and override.
      _displayOptionInfoList.Add(new DisplayOptionInfo(DisplayOption.SoftTarget,
                                                       UITranslator.GetString(InspireStringKeys.RealTimeOptions_ShowSoftCurves),
                                                       () => _targetTabUserPreferencesFacade.TargetLevelSoft != -1 && RealTimeDisplayManager != null && !RealTimeDisplayManager.OverrideShowSoftOn,
                                                       DisplayManager_IsCurveShown,
                                                       DisplayManager_ShowCurve));
                                                  
      _displayOptionInfoList.Add(new DisplayOptionInfo(DisplayOption.AverageTarget,
                                                       UITranslator.GetString(InspireStringKeys.RealTimeOptions_ShowMediumCurves),
                                                       () => _targetTabUserPreferencesFacade.TargetLevelMedium != -1 && RealTimeDisplayManager != null && !RealTimeDisplayManager.OverrideShowAverageOn,
                                                       DisplayManager_IsCurveShown,
                                                       DisplayManager_ShowCurve));
                                                  
      _displayOptionInfoList.Add(new DisplayOptionInfo(DisplayOption.LoudTarget,
                                                       UITranslator.GetString(InspireStringKeys.RealTimeOptions_ShowLoudCurves),
                                                       () => _targetTabUserPreferencesFacade.TargetLevelLoud != -1 && RealTimeDisplayManager != null && !RealTimeDisplayManager.OverrideShowLoudOn,
                                                       DisplayManager_IsCurveShown,
                                                       DisplayManager_ShowCurve));
                                                       
      // Max output has no preference level, so only the manager and override checks apply.
      _displayOptionInfoList.Add(new DisplayOptionInfo(DisplayOption.MaxOutput,
                                                       UITranslator.GetString(InspireStringKeys.RealTimeOptions_ShowMaxOutputCurves),
                                                       () => RealTimeDisplayManager != null && !RealTimeDisplayManager.OverrideShowMaxOutputOn,
                                                       DisplayManager_IsCurveShown,
                                                       DisplayManager_ShowCurve));

      // AsEnumerable returns the list itself typed as IEnumerable. A later rebuild replaces the
      // field, not the list a caller already holds.
      return _displayOptionInfoList.AsEnumerable();
    }
    
    // Subscriptions go to the display manager of the view active at that moment, and are dropped
    // when there is none.
    public event EventHandler DisplayManager_SoundViewDisplayStyleChanged
    {
      add 
      { 
        if (RealTimeDisplayManager != null)
        {
          RealTimeDisplayManager.SoundViewDisplayStyleChanged += value;
        }
      }
      remove 
      { 
        if (RealTimeDisplayManager != null)
        {
          RealTimeDisplayManager.SoundViewDisplayStyleChanged -= value;
        }
      }
    }

    public event EventHandler DisplayManager_SoundViewDisplayOptionsChanged
    {
      add 
      { 
        if (RealTimeDisplayManager != null)
        {
          RealTimeDisplayManager.SoundViewDisplayOptionsChanged += value;
        }
      }
      remove 
      { 
        if (RealTimeDisplayManager != null)
        {
          RealTimeDisplayManager.SoundViewDisplayOptionsChanged -= value;
        }
      }
    }
    
    #region helper properties
    
    // Resolved on every read. The active view must be a FittingDirectorView whose controller is an
    // InspireFittingController; otherwise the result is null, which every mediator and display
    // member treats as unavailable.
    private RealTimePresentationMediator RealTimePresentationMediator 
    {   
      get 
      { 
        if (AppController.Instance.ActiveView is FittingDirectorView)
        {
          var realTimePresentationView = AppController.Instance.ActiveView as FittingDirectorView;
          if (realTimePresentationView.Controller is InspireFittingController)
          {
            return (realTimePresentationView.Controller as InspireFittingController).RealTimePresentationMediator;
          }
        }
        
        return null;
      }
    }
        
    // Null whenever the mediator is null; otherwise the mediator's display manager.
    private RealTimeDisplayManager RealTimeDisplayManager 
    {   
      get 
      { 
        if (RealTimePresentationMediator == null)
        {
          return null;
        }
        return RealTimePresentationMediator.RealTimeDisplayManager;
      }
    }

    #endregion helper properties

    #region helper methods
    
    // Maps each option to the matching display-manager flag. Any other option, or a missing
    // display manager, reads as not shown.
    private bool DisplayManager_IsCurveShown(DisplayOption displayOption)
    {
      RealTimeDisplayManager dm = RealTimeDisplayManager;
      if (dm == null)
      {
        return false;
      }
      switch (displayOption)
      {
        case DisplayOption.AudiometricThresholds:
          return dm.ShowAudiometricThreasholdCurves;

        case DisplayOption.SoftTarget:              
          return dm.ShowSoftTargetsAndResponseCurves;

        case DisplayOption.AverageTarget:          
          return dm.ShowAverageTargetsAndResponseCurves;

        case DisplayOption.LoudTarget:         
          return dm.ShowLoudTargetsAndResponseCurves;

        case DisplayOption.MaxOutput:         
          return dm.ShowMaxOutputCurves;

        default:
          return false;
      }
    }

    // Sets the matching flag. A missing display manager or an unlisted option makes this a no-op.
    private void DisplayManager_ShowCurve(DisplayOption displayOption, bool display)
    {
      RealTimeDisplayManager dm = RealTimeDisplayManager;
      if (dm == null)
      {
        return;
      }
      switch (displayOption)
      {
        case DisplayOption.AudiometricThresholds:
          dm.ShowAudiometricThreasholdCurves = display;
          break;
        case DisplayOption.SoftTarget:
          dm.ShowSoftTargetsAndResponseCurves = display;
          break;
        case DisplayOption.AverageTarget:
          dm.ShowAverageTargetsAndResponseCurves = display;
          break;
        case DisplayOption.LoudTarget:
          dm.ShowLoudTargetsAndResponseCurves = display;
          break;
        case DisplayOption.MaxOutput:
          dm.ShowMaxOutputCurves = display;
          break;
        default:
          break;
      }
    }
    #endregion
    #endregion IRealTimeDisplayManagerProvider

    #region IUndoService

    // Side provider handed to undo consumers. It is either the MEF import, a value assigned here,
    // or this instance.
    public ICurrentSideProvider CurrentSideProvider
    {
      // When the field is null, stores and returns this instance, so a null assigned through the
      // setter reverts to this on the next read.
      get { return _InnerSideProvider ?? (_InnerSideProvider = this); }
      set { _InnerSideProvider = value; }
    }

    // Returns this provider typed as IIsActive, so undo consumers see the same activation state as
    // everything else.
    public IIsActive IsActiveService
    { 
      get { return this; }
    }

    // The model's fitting instruments per side. Other members read their Instrument, Source and
    // CurrentMemory.
    public FittingInstrument LeftInstrument
    {
      get { return _FittingModel.LeftFittingInstrument; }
    }

    public FittingInstrument RightInstrument
    {
      get { return _FittingModel.RightFittingInstrument; }
    }

    #endregion IUndoService

    #region INavigationCommands
    
    // Like IsActiveService, these return this instance typed as the requested interface, so all of
    // them share one state.
    public INavigationCommands NavigationCommands
    {
      get { return this; }
    }
    
    public IBinauralTransactionManager BinauralTransactionManager
    {
      get { return this; }
    }
    
    public IE2EBehavior E2EBehavior
    {
      get { return this; }
    }
    
    public IBinauralCompatibilityProvider BinauralCompatibilityProvider
    {
      get { return this; }
    }
    public ICloudFitting CloudFitting
    {
      get { return this; }
    }

    #endregion INavigationCommands
    #region IUserControlProvider
    
    // Left-pane state lives on InspireController's top-level view, so every provider reads and
    // changes the same pane.
    public bool IsCollapsed
    {
      get { return InspireController.Instance.View.TopLevelView.LeftPaneCollapsed; }
      set { InspireController.Instance.View.TopLevelView.LeftPaneCollapsed = value; }
    }

    public bool IsCollapsible
    {
      get { return InspireController.Instance.View.TopLevelView.IsLeftPaneCollapsible; }
      set { InspireController.Instance.View.TopLevelView.IsLeftPaneCollapsible = value; }
    }

    public bool LeftPaneHideOverride
    {
      get { return InspireController.Instance.View.TopLevelView.LeftPaneCollapserHideOverride; }
      set { InspireController.Instance.View.TopLevelView.LeftPaneCollapserHideOverride = value; }
    }

    // Resolves the comm manager through the data manager's CommServices on each add and remove,
    // and attaches the caller directly to it.
    public event EventHandler DemoModeChanged
    {
      add { _FittingModel.FittingDataManager.CommServices.GetCommMgr().DemoModeChanged += value; }
      remove { _FittingModel.FittingDataManager.CommServices.GetCommMgr().DemoModeChanged -= value; }
    }

    public bool OkToEnterDemoMode
    {
      get { return _FittingModel.FittingDataManager.CommServices.GetCommMgr().OkToEnterDemoMode; }
    }

    // Asks InspireController to enter CROS demo mode over the active fitting controller's
    // CommServices. It returns that call's answer, or false on any failure.
    public bool EnterCrosDemoMode()
    {
      try
      {
        // The cast throws when the active controller is of another type, and the next line throws
        // when it is null. The catch turns those, and any failure inside EnterCrosDemoMode, into
        // false.
        InspireFittingController controller = (InspireFittingController)AppController.Instance.ActiveController;
        return InspireController.Instance.EnterCrosDemoMode(controller.CommServices);
      }
      catch
      {
        return false;
      }
    }

    // Consent is stored on the model, so it lasts as long as that model does.
    public bool CloudProgrammingConsentHasBeenAccepted
    {
      get { return _FittingModel.CloudProgrammingConsentHasBeenAccepted; }
      set { _FittingModel.CloudProgrammingConsentHasBeenAccepted = value; }
    }

    // Shows the consent dialog modally and returns the view model's AgreementResult once it
    // closes. The answer is not stored here; setting CloudProgrammingConsentHasBeenAccepted is
    // left to the caller.
    public bool ShowPromptToAcceptCloudProgramming()
    {
      WPFDialog cloudProgrammingPatientConsentDialog = new WPFDialog();
      var cloudProgrammingPatientConsentView = new CloudProgrammingPatientConsentView();
      var cloudProgrammingPatientConsentViewModel = new CloudProgrammingPatientConsentViewModel(cloudProgrammingPatientConsentDialog, true);
      cloudProgrammingPatientConsentView.DataContext = cloudProgrammingPatientConsentViewModel;
      cloudProgrammingPatientConsentDialog.Title = UITranslator.GetString(InspireStringKeys.T2CloudProgrammingPromptConsentModalCaption);
      cloudProgrammingPatientConsentDialog.Content = cloudProgrammingPatientConsentView;
      cloudProgrammingPatientConsentDialog.ShowDialog();
      var patientGaveConsent = cloudProgrammingPatientConsentViewModel.AgreementResult;
      return patientGaveConsent;
    }


    // Passes the direction flag unchanged to the model's Swapfit.
    public void SwapBestfit ( bool leftToRight )
    {
      _FittingModel.Swapfit(leftToRight);
    }

    /// <summary>
    /// Gets whether the specified side is valid.
    /// </summary>
    public bool IsSideValid(Side side)
    {
      return _FittingModel.IsSideValid(side);
    }

    public bool IsThereALiveFitting
    {
      get
      {
        return _FittingModel.IsThereALiveFitting;
      }
    }

    /// <summary>
    /// The side of the Fitting model changed.
    /// </summary>
    public event EventHandler SideChanged
    {
      // Attaches callers straight to the model, unlike CurrentSideChanged, which is re-raised only
      // while active.
      add { _FittingModel.SideChanged += value; }
      remove { _FittingModel.SideChanged -= value; }
    }

    /// <summary>
    /// The right instrument object of the Fitting model changed.
    /// </summary>
    public event EventHandler RightInstrumentChanged
    {
      // Removal is skipped once the model is disposed, so unsubscribing during teardown does not
      // reach into its data manager; adding is not guarded.
      add { _FittingModel.FittingDataManager.RightInstrumentChanged += value; }
      remove { if (!_FittingModel.IsDisposed)
        { _FittingModel.FittingDataManager.RightInstrumentChanged -= value; } }
    }

    /// <summary>
    /// The left instrument object of the Fitting model changed.
    /// </summary>
    public event EventHandler LeftInstrumentChanged
    {
      // Same disposal guard as RightInstrumentChanged.
      add { _FittingModel.FittingDataManager.LeftInstrumentChanged += value; }
      remove { if (!_FittingModel.IsDisposed)
        { _FittingModel.FittingDataManager.LeftInstrumentChanged -= value; } }
    }

    /// <summary>
    /// Are the instrument read complete.
    /// </summary>
    public bool AreInstrumentsReadComplete(Func<ReadCompleteState, bool> isReadCompleteStateReady)
    {
      // The caller's predicate decides which ReadCompleteState counts as complete.
      return _FittingModel.AreInstrumentsReadComplete(isReadCompleteStateReady);
    }

    /// <summary>
    /// Gets whether the model currently supports the specified feature.
    /// </summary>
    public bool SupportsFeature(FittingFeatures feature)
    {
      return _FittingModel.SupportsFeature(feature);
    }

    /// <summary>
    /// Gets whether either model instance supports the specified audiology feature.
    /// </summary>
    public bool EitherInstrumentSupportsAudiologyFeature(AudiologyFeature feature)
    {
      return _FittingModel.EitherInstrumentSupportsAudiologyFeature(feature);
    }

    // True when at least one side has an instrument whose source is the cloud. A side without an
    // instrument is ignored whatever its Source says.
    public bool EitherInstrumentPulledFromCloud()
    {
      return (this.LeftInstrument.Instrument != null && this.LeftInstrument.Source == FittingInstrumentSource.Cloud) ||
             (this.RightInstrument.Instrument != null && this.RightInstrument.Source == FittingInstrumentSource.Cloud);
    }

    /// <summary>
    /// Gets whether both model instances support the specified audiology feature.
    /// </summary>
    public bool BothInstrumentsSupportAudiologyFeature(AudiologyFeature feature)
    {
      return _FittingModel.BothInstrumentsSupportAudiologyFeature(feature);
    }

    /// <summary>
    /// Name of the Other Sounds data logging category
    /// </summary>
    public string DataLoggingOtherSoundsName
    {
      get
      {
        return (_FittingModel.FittingDataManager.DataLoggingOtherSoundsName);
      }
    }

    /// <summary>
    /// ToolTip of the Other Sounds data logging category
    /// </summary>
    public string DataLoggingOtherSoundsToolTip
    {
      get
      {
        return (_FittingModel.FittingDataManager.DataLoggingOtherSoundsToolTip);
      }
    }
    
    // True when either side has an instrument whose CROS/BiCROS type is anything other than
    // HearingAidOnly.
    public bool IsCrosFitting
    {
      get
      {
        return (LeftInstrument.Instrument != null && LeftInstrument.Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly) || 
               (RightInstrument.Instrument != null && RightInstrument.Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly);
      }
    }

    // Returns this instance as the warning provider, like the other interface-typed properties.
    public IWarningProvider WarningProvider => this;

    // Null when LeftInstrument is null; otherwise that instrument's current memory. The right-side
    // property works the same way.
    public IMemory LeftInstrumentCurrentMemory
    {
      get
      {
        return LeftInstrument?.CurrentMemory;
      }
    }

    public IMemory RightInstrumentCurrentMemory
    {
      get
      {
        return RightInstrument?.CurrentMemory;
      }
    }
    #endregion

    #region HALockCodeWatch
    // Any exception while reaching the watch, such as a missing data manager, yields null instead
    // of propagating.
    public InstrumentHALockCodeWatch GetInstrumentHALockCodeWatch()
    {
        try
        {
            return _FittingModel.FittingDataManager.InstrumentHALockCodeWatch;
        }
        catch
        {
            return null;
        }
    }
    #endregion HALockCodeWatch
    
    #region Warnings

    // Add and remove check only for the manager and the watch.
    public event EventHandler WarningsChanged
    {
      // Subscribers are attached to the watch's AlertChanged, not to this provider, so they stay
      // attached regardless of IsActive.
      add { if (_FittingModel.FittingDataManager != null && _FittingModel.FittingDataManager.InstrumentAlertWatch != null)
        {
          _FittingModel.FittingDataManager.InstrumentAlertWatch.AlertChanged += value;
        }
      }
      remove
      { if (_FittingModel.FittingDataManager != null && _FittingModel.FittingDataManager.InstrumentAlertWatch != null)
        {
          _FittingModel.FittingDataManager.InstrumentAlertWatch.AlertChanged -= value;
        }
      }
    }

    // An iterator, so nothing runs until the result is enumerated, and each enumeration queries
    // the alert watch again. Warnings come out in a fixed order, each kind at most once per pass.
    // Without a data manager or alert watch it yields nothing.
    public IEnumerable<IWarning> GetFittingWarnings()
    {
      if (_FittingModel == null || _FittingModel.FittingDataManager == null)
        yield break;
      
      var instrumentAlertWatch = _FittingModel.FittingDataManager.InstrumentAlertWatch;
      if (instrumentAlertWatch == null)
        yield break;
      
      // The device-read-rule warning needs catalog support and a side other than None from the
      // watch.
      if (DeviceAccessSettingsViewModel.CatalogSupportsDeviceReadRule())
      {
        Side issueSide = instrumentAlertWatch.GetDeviceReadRuleInequalityAlertSide();
        if (issueSide != Side.None)
        {
          yield return new DeviceReadRuleNotEqualWarning(issueSide, this);
        }
      }
      
      // Feedback potential means a non-null, non-empty info sequence.
      var feedbackPotentialInfo = instrumentAlertWatch.GetFeedbackPotentialInfo();
      var feedbackPotential = feedbackPotentialInfo != null && feedbackPotentialInfo.Any();
      
      if (feedbackPotential)
      {
        yield return new FeedbackPotentialWarning(feedbackPotentialInfo, this);
      }

      // Records the feedback result, true or false, every time enumeration reaches this point. A
      // caller that stops after the first warning skips this tracking; one that enumerates twice
      // records it twice.
      _FittingModel.FittingDataManager.TrackFeedbackAlert(feedbackPotential);
      
      var powerOffWarningInfo = instrumentAlertWatch.GetPowerOffWarningInfo();
      if (powerOffWarningInfo != null && powerOffWarningInfo.Any())
      {
        yield return new PowerOffWarning(powerOffWarningInfo, this);
      }
      
      var firmwareUpgradeAvailableInfo = instrumentAlertWatch.GetFirmwareUpgradeAvailableInfo();
      if (firmwareUpgradeAvailableInfo!= null && firmwareUpgradeAvailableInfo.Any())
      {
        // Also passes the current communications manager's IsProgrammerZenvaTec flag to the
        // warning.
        yield return new FirmwareUpdateAvailableWarning(firmwareUpgradeAvailableInfo, this, CommunicationsMgr.CurrentManagerInstance.IsProgrammerZenvaTec);
      }
      
      // Any non-empty result yields one MemoryIntentWarning holding all of them.
      var memoryIntentWarnings = instrumentAlertWatch.GetInstrumentWarnings(MemoryAlert.MemoryIntent);
      if (memoryIntentWarnings.Count() > 0)
      {
        yield return new MemoryIntentWarning(memoryIntentWarnings, this);
      }
          
      var tinnitusStimulusInfo = instrumentAlertWatch.GetTinnitusStimulusInfo();
      if (tinnitusStimulusInfo != null && tinnitusStimulusInfo.Any())
      {
        yield return new TinnitusStimulusWarning(tinnitusStimulusInfo, this);
      }      
      
      // The watch fills globalError alongside the info, and it is passed through to the warning.
      bool globalError = false;
      var tinnitusUserControlInfo = instrumentAlertWatch.GetTinnitusUserControlInfo(out globalError);
      if (tinnitusUserControlInfo != null && tinnitusUserControlInfo.Any())
      {
        // Product family comes from the left instrument when one is present, otherwise from the
        // right.
        ProductFamily productFamily = ProductFamily.Unknown;
        if (_FittingModel.LeftFittingInstrument.Instrument != null)
        {
          productFamily = _FittingModel.LeftFittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily;
        }
        else
        {
          productFamily = _FittingModel.RightFittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily;
        }
        // True for Paris-or-newer 2.4 GHz families, except the Tapir family.
        bool isParis24GHZ = productFamily.IsParisOrNewer2_4GHz() && !productFamily.IsTapirProductFamily();
        yield return new TinnitusUserControlWarning(tinnitusUserControlInfo, this, globalError, isParis24GHZ);        
      }
      // The four microphone flags are outputs of GetMicrophoneOffT2Info and go unchanged into the
      // warning.
      bool isMicrophoneOnly = false, isMicrophoneLoopBack = false, isStreamingLoopBack = false, isStreamingAndMicLoopBack = false;
      var microphoneOffT2Info = instrumentAlertWatch.GetMicrophoneOffT2Info(out isMicrophoneOnly, out isMicrophoneLoopBack, out isStreamingLoopBack, out isStreamingAndMicLoopBack);
      if (microphoneOffT2Info != null && microphoneOffT2Info.Any())
      {
        yield return new MicrophoneOffT2Warning(microphoneOffT2Info, this, isMicrophoneOnly, isMicrophoneLoopBack, isStreamingLoopBack, isStreamingAndMicLoopBack);
      }
      
      var balanceControlInfo = instrumentAlertWatch.GetBalanceControlInfo();
      if (balanceControlInfo != null && balanceControlInfo.Any())
      {
        yield return new BalanceControlWarning(balanceControlInfo, this);
      }
      
      var selfLearningInfo = instrumentAlertWatch.GetSelfLearningInfo();
      if (selfLearningInfo != null && selfLearningInfo.Any())
      {
        yield return new SelfLearningWarning(selfLearningInfo, this);
      }
      
      var ifAutoMediaStreamingErrorsExist = instrumentAlertWatch.GetIfAutoMediaStreamingErrorsExist();
      if (ifAutoMediaStreamingErrorsExist)
      {
        yield return new AutomaticStartWithNoMediaStreamingMemoriesWarning(this);
      }

      // The out variable captures which side has the manual streaming problem; it is passed to the
      // warning.
      var ifManualMediaStreamingErrorsExist = instrumentAlertWatch.GetIfManualMediaStreamingErrorsExist(out var manualMediaStreamingSide);
      if (ifManualMediaStreamingErrorsExist)
      {
        yield return new ManualStartWithIncorrectFavoriteButtonConfigurationWarning(this, manualMediaStreamingSide);
      }

      var indicatorWarnings = instrumentAlertWatch.GetIndicatorWarnings();
      if (indicatorWarnings != null && indicatorWarnings.Any())
      {
        yield return new DuplicateIndicatorWarning(indicatorWarnings, this);
      }

      var indicatorSchemeStyleWarnings = instrumentAlertWatch.GetIndicatorSchemeStyleWarnings();
      // This check takes a string rather than a collection; a null or empty string means no
      // scheme-style warning.
      if (!string.IsNullOrEmpty(indicatorSchemeStyleWarnings))
      {
        yield return new IndicatorSchemeStyleWarning(indicatorSchemeStyleWarnings, this);
      }
    }

    // False when the model or its data manager is null. Comparing with true turns a null result
    // into false.
    public bool IsKeepingE2EInSync => _FittingModel?.FittingDataManager?.IsKeepingE2EInSync == true;

    public bool IsKeepingReserveGainInSync
    {
      get
      {
        var instruments = new GenericPair<FittingInstrument>(LeftInstrument, RightInstrument);
        if (instruments.NonDefaultSide != Side.Both)
        {
          // Doesn't make sense to show a reserve gain toggle unless binaural both.
          return false;
        }
        // Once both sides qualify, E2ESynchronizer decides from the two instruments.
        return E2ESynchronizer.ShouldKeepReserveGainInSync(LeftInstrument.Instrument, RightInstrument.Instrument);
      }
    }
    #endregion Warnings

    #region IEditHALockCodeKey
    
    // Opens the general preferences through the same menu item's Action on a fresh instance.
    public void EditHALockCodeKey()
    {
      MenuItem_Preferences_General menuItem = new MenuItem_Preferences_General();
      menuItem.Action();
    }

    #endregion IEditHALockCodeKey
    
    #region ISuspendGraphAutoCentering
    
    // Stored on the active InspireFittingController. It reads false, and writes are dropped, when
    // another controller is active.
    public bool IsGraphAutoCenteringSuspended
    {
      get
      {
        InspireFittingController fitController = AppController.Instance.ActiveController as InspireFittingController;
        return fitController != null && fitController.IsGraphAutoCenteringSuspended;
      }
      set
      {
        InspireFittingController fitController = AppController.Instance.ActiveController as InspireFittingController;
        if (fitController != null)
        {
          fitController.IsGraphAutoCenteringSuspended = value;
        }
      }
    }
    
    #endregion ISuspendGraphAutoCentering

    #region IUndoService

    // Undo and redo events attach to GlobalFittingData's shared undo manager, while the queries
    // and the Undo and Redo calls below go through UndoRedoManager statics. None of them depends
    // on this instance or its IsActive state.
    public event EventHandler UndoStackChanged
    {
      add
      {
        GlobalFittingData.Instance.UndoMgr.UndoStackChanged += value;
      }
      remove
      {
        GlobalFittingData.Instance.UndoMgr.UndoStackChanged -= value;
      }
    }

    public event EventHandler RedoStackChanged
    {
      add
      {
        GlobalFittingData.Instance.UndoMgr.RedoStackChanged += value;
      }
      remove
      {
        GlobalFittingData.Instance.UndoMgr.RedoStackChanged -= value;
      }
    }

    // Each of these flags is read from UndoRedoManager on every access; nothing is cached here.
    public bool UndoItemsExist
    {
      get
      {
        return UndoRedoManager.UndoItemsExist;
      }
    }

    public bool RedoItemsExist
    {
      get
      {
        return UndoRedoManager.RedoItemsExist;
      }
    }

    public bool IsUndoInProcess
    {
      get
      {
        return UndoRedoManager.IsUndoInProcess;
      }
    }

    public bool IsRedoInProcess
    {
      get
      {
        return UndoRedoManager.IsRedoInProcess;
      }
    }

    public void Undo(int index)
    {
      UndoRedoManager.Undo(index);
    }

    public void Redo(int index)
    {
      UndoRedoManager.Redo(index);
    }
    #endregion IUndoService
    #region MediaPlayer
    // Reads the state of the MediaPlayerManager singleton, which is shared by every provider.
    public bool MediaPlayerShowing
    {
      get
      {
        return Zenrovio.Inspire.Main.MediaPlayer.MediaPlayerManager.Instance.IsMediaPlayerShowing;
      }
    }

    // Hands the audio id and the dialog flag unchanged to the media player singleton.
    public void DoPlayFromExpertAssistant(string audioFileID, bool showMediaPlayerDialog)
    {
      Zenrovio.Inspire.Main.MediaPlayer.MediaPlayerManager.Instance.ShowFromExpertAssistant(audioFileID, showMediaPlayerDialog);
    }
    #endregion

    #region IAlertPostMemoryCopy

    // Both copy events attach callers straight to the model's events.
    public event EventHandler PostCopyRtoL
    {
      add { _FittingModel.PostCopyRtoL += value; }
      remove { _FittingModel.PostCopyRtoL -= value; }
    }

    public event EventHandler PostCopyLtoR
    {
      add { _FittingModel.PostCopyLtoR += value; }
      remove { _FittingModel.PostCopyLtoR -= value; }
    }

    #endregion

    #region INavigateToFeedbackCanceller

    // Goes to the feedback assessment view when UserInterface2009 is supported, and to the
    // feedback system check otherwise.
    public void Navigate()
    {
      if (SupportsUserInterface2009)
      {
        AppController.Instance.NavigateToFitting(FittingViewType.FeedbackAssessment);
      }
      else
      {
        AppController.Instance.NavigateToFitting(FittingViewType.FeedbackSystemCheck);
      }
    }
    // Same check as SupportsFeature for PairedWirelessFittings, offered as its own method.
    public bool SupportsPairedWirelessFittingFeature()
    {
      return SupportsFeature(FittingFeatures.PairedWirelessFittings);
    }
    #endregion
  }
}
