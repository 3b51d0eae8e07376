using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Automation;
using System.Windows.Input;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Shared.Controls.WPF;


namespace Zenrovio.Inspire.FittingViews.WPF.Memories
{
  /// <summary>
  /// ViewModel class for the memories screen.
  /// </summary>
  [Export]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class MemoriesViewModel : AdjustmentFittingViewModel
  {
    //Properties for the coil microphone off warning
    #region Fields
    private Boolean _t2RemoteControlCoilMicOff;
    private Boolean _t2OnDemandCoilMicOff;
    private List<Tuple<Side, String>> _coilMicrophoneOffT2MemorySpecificWarnings;
    private DelegateCommand _navigateToUserControlsCommand;
    private DelegateCommand _navigateToFittingSummaryCommand;
    #endregion

    /// <summary>
    /// Imported constructor
    /// </summary>
    /// <param name="context">FittingViewModelContext context passed in</param>
    /// <param name="memoryStandardViewModel">The viewmodel for standard memories</param>
    /// <param name="memoryAdvancedViewModel">The viewmodel for advanced memories</param>
    [ImportingConstructor]
    public MemoriesViewModel(IFittingViewModelContext context, MemoryStandardViewModel memoryStandardViewModel,
        MemoryAdvancedViewModel memoryAdvancedViewModel)
        : base(context)
    {
        MemoryStandardViewModel = memoryStandardViewModel;
        MemoryAdvancedViewModel = memoryAdvancedViewModel;

      _navigateToUserControlsCommand = new DelegateCommand(ExecuteNavigateToUserControlsCommand);
      _navigateToFittingSummaryCommand = new DelegateCommand(ExecuteNavigateToFittingSummaryCommand);
    }

    /// <summary>
    /// View model for the accordion components.
    /// </summary>
    public AccordionViewModel AccordionViewModel { get; private set; }

    /// <summary>
    /// ViewModel for the standard tab on the memory screen.
    /// </summary>
    public MemoryStandardViewModel MemoryStandardViewModel { get; private set; }

    /// <summary>
    /// ViewModel for the advanced tab on the memory screen.
    /// </summary>
    public MemoryAdvancedViewModel MemoryAdvancedViewModel { get; private set; }

    /// <summary>
    /// Gets whether or not there is only one circuit
    /// </summary>
    public Boolean IsSingleMemory
    {
      get
      {
        // Bilateral counts as single-memory only when both instruments have exactly one memory;
        // one single-memory side alone is reported through CircuitsAreDifferent.
        if (CurrentSide == Side.Binaural)
          return (_RightFI.Instrument.Memories.Count == 1 &&
                  _LeftFI.Instrument.Memories.Count == 1);

        return (GetInstrument(CurrentSide).Instrument.Memories.Count == 1);
      }
    }

    /// <summary>
    /// Boolean to indicate whether or not the given circuits are different.
    /// </summary>
    public Boolean CircuitsAreDifferent
    {
      get
      {
        // True when exactly one side has a single memory, e.g. left with 4 memories and right with
        // 1; two single-memory sides, or two multi-memory sides, give false.
        if (CurrentSide == Side.Binaural)
          return (!((_RightFI.Instrument.Memories.Count == 1) == (_LeftFI.Instrument.Memories.Count == 1)));

        // A single side is never compared with the other, so this is always false outside
        // bilateral.
        return false;
      }
    }

    public Boolean CantFit
    {
      get
      {
        // Either condition blocks memory fitting: mismatched sides, or only one memory to work
        // with.
        return CircuitsAreDifferent || IsSingleMemory;
      }
    }

    /// <summary>
    /// Sets up the state when this screen is shown
    /// </summary>
    protected override void SetActive()
    {
      base.SetActive();

      // With mismatched sides, the view moves to whichever side has more than one memory, e.g.
      // left with 3 and right with 1 selects left.
      if (CircuitsAreDifferent)
        CurrentSide = _LeftFI.Instrument.Memories.Count > 1 ? Side.Left : Side.Right;

      // The side is picked first because SetupAccordion reads the instruments of the supported
      // sides.
      SetupAccordion();

      // This subscription is removed in SetInactive, so each activation adds exactly one handler.
      SideChanged += FittingViewModel_SideChanged;

      foreach (Side side in SupportedSide.GetSingleSideIterator())
      {
        foreach (IMemory memory in GetInstrument(side).Instrument.Memories)
        {
          memory.MemoryEnvironmentChanged += Memory_MemoryEnvironmentChanged;

          // Not every memory has this adjustment; a null entry is skipped and that memory only
          // reports environment changes.
          IAdjustment telecoilMicGainAttenuationAdjustment = memory.Adjustments["TelecoilMicAttenuation"];
          if (telecoilMicGainAttenuationAdjustment != null)
          {
            telecoilMicGainAttenuationAdjustment.PositionChangeAttempted += TelecoilMicAttenuationAdjustment_PositionChangeAttempted;
          }

          IAdjustment e2ePhoneStreamingMicGainAdjustment = memory.Adjustments["E2EPhoneStreamingMicGain"];
          if (e2ePhoneStreamingMicGainAdjustment != null)
          {
            e2ePhoneStreamingMicGainAdjustment.PositionChangeAttempted += E2ePhoneStreamingMicGainAdjustment_PositionChangeAttempted;
          }
        }
      }
      // Refreshes the alert once after subscribing, so the page opens with the current state
      // rather than waiting for the first change.
      RefreshCoilMicrophoneOffAlert();
      RefreshFittingCompatibilityProperties();
    }

    private void FittingViewModel_SideChanged(object sender, EventArgs e)
    {
      RefreshFittingCompatibilityProperties();
    }

    /// <summary>
    /// Triggered when the memories around either side memory change environment.
    /// Used to refresh the coil microphone off alert.
    /// </summary>
    /// <param name="memory">Memory whose environment changed.</param>
    /// <param name="newEnvironment">New environment.</param>
    /// <param name="oldEnvironment">Old environment</param>
    private void Memory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
    {
      RefreshCoilMicrophoneOffAlert();
    }

    /// <summary>
    /// Handles the change of position of the TelecoilMicAttenuation adjustment of
    /// either memory so that the coil microphone off alert can be refreshed.
    /// </summary>
    /// <param name="sender">Sender of the event.</param>
    /// <param name="e">Parameters of the change.</param>
    private void TelecoilMicAttenuationAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
    {
      RefreshCoilMicrophoneOffAlert();
    }

    /// <summary>
    /// Handles the change of position of the E2EPhoneStreamingMicGain adjustment of
    /// either memory so that the coil microphone off alert can be refreshed.
    /// </summary>
    /// <param name="sender">Sender of the event.</param>
    /// <param name="e">Parameters of the change.</param>
    private void E2ePhoneStreamingMicGainAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
    {
      RefreshCoilMicrophoneOffAlert();
    }

    /// <summary>
    /// Checks for and refreshes all the properties connected to the coil microphone off
    /// alert displayed on the top of the fitting page.
    /// </summary>
    private void RefreshCoilMicrophoneOffAlert()
    {
      // Both instruments are passed every time, so a change on either side recomputes the alert
      // for both; the discarded out values are not used on this screen.
      _coilMicrophoneOffT2MemorySpecificWarnings = InstrumentAlertWatch.GetMicrophoneOffT2Info(GetInstrument(Side.Right).Instrument,
        GetInstrument(Side.Left).Instrument, out _, out _,
        out _t2RemoteControlCoilMicOff, out _t2OnDemandCoilMicOff, true, true, false, true);

      // Every dependent property is raised because they all derive from the three fields that were
      // just written.
      RaisePropertyChanged(() => CoilMicrophoneOffT2MemorySpecificWarnings);
      RaisePropertyChanged(() => CoilMicrophoneOffT2Warning);
      RaisePropertyChanged(() => CoilMicrophoneOffHasAlert);
      RaisePropertyChanged(() => CoilMicrophoneOffHasRemoteControlAlert);
      RaisePropertyChanged(() => CoilMicrophoneOffHasOnDemandAlert);
    }

    private void RefreshFittingCompatibilityProperties()
    {
      // These are raised by name; renaming a property requires changing the string here.
      RaisePropertyChanged("IsSingleMemory");
      RaisePropertyChanged("CantFit");
      RaisePropertyChanged("CircuitsAreDifferent");
    }

    /// <summary>
    /// Cleans up when memories no longer visable.
    /// </summary>
    protected override void SetInactive()
    {
      base.SetInactive();

      // Each handler removal mirrors a subscription in SetActive; if a subscription is added there
      // without a removal here, repeated visits stack duplicate handlers.
      SideChanged -= FittingViewModel_SideChanged;

      // This walks the memories present now; a memory added or removed since SetActive is not
      // matched.
      foreach (var side in SupportedSide.GetSingleSideIterator())
      {
        foreach (IMemory memory in GetInstrument(side).Instrument.Memories)
        {
          memory.MemoryEnvironmentChanged -= Memory_MemoryEnvironmentChanged;
          IAdjustment telecoilMicGainAttenuationAdjustment =
            memory.Adjustments["TelecoilMicAttenuation"];
          if (telecoilMicGainAttenuationAdjustment != null)
          {
            telecoilMicGainAttenuationAdjustment.PositionChangeAttempted -= TelecoilMicAttenuationAdjustment_PositionChangeAttempted;
          }

          IAdjustment e2ePhoneStreamingMicGainAdjustment =
            memory.Adjustments["E2EPhoneStreamingMicGain"];
          if (e2ePhoneStreamingMicGainAdjustment != null)
          {
            e2ePhoneStreamingMicGainAdjustment.PositionChangeAttempted -=
              E2ePhoneStreamingMicGainAdjustment_PositionChangeAttempted;
          }
        }
      }

    }

    private void SetupAccordion()
    {
      // The first section label depends on two flags, each set when any supported side supports
      // the feature.
      Boolean all = false;
      Boolean circuit = false;

      // Determine the features that are in use by the supported side
      foreach (Side side in SupportedSide.GetSingleSideIterator())
      {
        IAudiologyInstrument instrument = GetInstrument(side).Instrument;
        // A null instrument on one side adds no features.
        if (instrument != null)
        {
          all |= instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization);
          circuit |= instrument.Definition.SupportsCircuitFeature(CircuitFeatures.CircuitType);
        }
      }

      // Create the label for the first section
      var standardsString = String.Empty;

      // Both features give the shop label, circuit type alone gives the circuit label, and
      // anything else gives the generic label.
      if (circuit && all)
      {
        standardsString = UITranslator.GetString(InspireStringKeys.Memories_LabelShopSettings);
      }
      else if (circuit)
      {
        standardsString = UITranslator.GetString(InspireStringKeys.Memories_LabelCircuitSettings);
      }
      else
      {
        standardsString = UITranslator.GetString(InspireStringKeys.Memories_LabelAll);
      }

      // A new accordion replaces the old one on every activation, so sections never pile up.
      AccordionViewModel = new AccordionViewModel();
      AccordionViewModel.AddItem(new MemoriesAccordionSectionViewModel(standardsString,
          "Section_MemoriesStandard", MemoriesAccordionSectionType.Standard, this, isSelected: true));
      AccordionViewModel.AddItem(new MemoriesAccordionSectionViewModel(
        UITranslator.GetString(InspireStringKeys.Memories_LabelAdvanced),
        "Section_MemoriesAdvanced", MemoriesAccordionSectionType.Advanced, this, isSelected: false));
    }

    /// <summary>
    /// True if the coil microphone off alert should be displayed on the screen.
    /// </summary>
    public Boolean CoilMicrophoneOffHasAlert
    {
      get
      {
        return CoilMicrophoneOffHasRemoteControlAlert || CoilMicrophoneOffHasOnDemandAlert;
      }
    }

    /// <summary>
    /// True if the RemoteControlCoilMicOff T2 coil microphone off alert message should be displayed.
    /// </summary>
    public Boolean CoilMicrophoneOffHasRemoteControlAlert
    {
      get
      {
        return _t2RemoteControlCoilMicOff;
      }
    }

    /// <summary>
    /// True if the OnDemandCoilMicOff T2 coil microphone off alert message should be displayed.
    /// </summary>
    public Boolean CoilMicrophoneOffHasOnDemandAlert
    {
      get
      {
        return _t2OnDemandCoilMicOff;
      }
    }

    /// <summary>
    /// Message for a T2 coil microphone being off.
    /// </summary>
    public String CoilMicrophoneOffT2Warning
    {
      get
      {
        // When only the on-demand flag is set, or neither, the on-demand text is returned; the
        // view is expected to show it only when CoilMicrophoneOffHasAlert is true.
        if (_t2RemoteControlCoilMicOff && _t2OnDemandCoilMicOff)
          return UITranslator.GetString(InspireStringKeys.Memories_RemoteControlOnDemandCoilMicOffWarning);

        if (_t2RemoteControlCoilMicOff)
          return UITranslator.GetString(InspireStringKeys.Memories_RemoteControlCoilMicOffWarning);
        
        return UITranslator.GetString(InspireStringKeys.Memories_OnDemandCoilMicOffWarning);
      }
    }

    /// <summary>
    /// Memory specific warning about the T2 coil microphone being off.
    /// </summary>
    public List<Tuple<Side, String>> CoilMicrophoneOffT2MemorySpecificWarnings
    {
      get
      {
        return _coilMicrophoneOffT2MemorySpecificWarnings;
      }
    }

    /// <summary>
    /// Command to handle navigating to the user controls page.
    /// </summary>
    public ICommand NavigateToUserControlsCommand
    {
      get
      {
        return _navigateToUserControlsCommand;
      }
    }

    /// <summary>
    /// Handles navigating to the user controls.
    /// </summary>
    /// <param name="sender">Sender of the command execution.</param>
    private void ExecuteNavigateToUserControlsCommand(object sender)
    {
      AppController.Instance.NavigateToFitting(FittingViewType.Features);
    }

    /// <summary>
    /// Command to handle navigating to the fitting summary page.
    /// </summary>
    public ICommand NavigateToFittingSummaryCommand
    {
      get
      {
        return _navigateToFittingSummaryCommand;
      }
    }

    /// <summary>
    /// Handles navigating to the fitting summary.
    /// </summary>
    /// <param name="sender">Sender of the command execution.</param>
    private void ExecuteNavigateToFittingSummaryCommand(object sender)
    {
      AppController.Instance.NavigateToFitting(FittingViewType.FittingSummary);
    }
  }
}
