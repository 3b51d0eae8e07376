/*
 * Defines two MEF-exported view models for subjective space launch buttons. Each one supplies its
 * own navigation command and its own test of whether a fitting instrument qualifies. The
 * compression variant needs SoundPoint support. The tinnitus variant also needs tinnitus
 * stimulator controls, always lets the launch continue, and exposes flags built from the left and
 * right instruments. While active, the tinnitus variant listens for memory and side changes and
 * re-raises change notification for its stimulus flag.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
  /// <summary>
  /// NonShared creation policy gives each importer its own instance rather than one shared across
  /// the container.
  /// </summary>
  [Export]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class CompressionSubjectiveSpaceLaunchButtonViewModel : SubjectiveSpaceLaunchButtonViewModel
  {
    [ImportingConstructor]
    public CompressionSubjectiveSpaceLaunchButtonViewModel(ICurrentSideProvider currentSideProvider,
                                                           IAudiogramProvider audiogramProvider,
                                                           IMemoryEnvironmentProvider memoryEnvironmentProvider,
                                                           IFittingViewModelContext context)
                                                           : base(currentSideProvider, audiogramProvider, memoryEnvironmentProvider, context)
    {
    }


    protected override System.Windows.Input.ICommand GetStartSubjectiveSpaceCommand()
    {
      return new StartSubjectiveSpaceCommand(this, GetNavigationCommand(commands => commands.NavigateToSubjectiveSpace));
    }

    protected override bool IsInstrumentValidForSubjectiveSpace( FittingInstrument fi )
    {
      // A null instrument returns false before Definition is read, so instrument slots without an
      // instrument never qualify.
      return fi.Instrument != null && fi.Instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.SoundPoint );
    }
  }

  [Export]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class TinnitusSubjectiveSpaceLaunchButtonViewModel : SubjectiveSpaceLaunchButtonViewModel
  {
    /// <summary>
    /// Assigned once in the constructor; its CurrentMemoryIndex chooses which tinnitus memory
    /// controller each side is queried for.
    /// </summary>
    private ICurrentMemoryIndexProvider _currentMemoryIndexProvider;

    [ImportingConstructor]
    public TinnitusSubjectiveSpaceLaunchButtonViewModel( ICurrentSideProvider currentSideProvider,
                                                         IAudiogramProvider audiogramProvider,
                                                         IMemoryEnvironmentProvider memoryEnvironmentProvider,
                                                         IFittingViewModelContext context,
                                                         ICurrentMemoryIndexProvider currentMemoryIndexProvider )
      : base( currentSideProvider, audiogramProvider, memoryEnvironmentProvider, context )
    {
      _currentMemoryIndexProvider = currentMemoryIndexProvider;

    }

    protected override System.Windows.Input.ICommand GetStartSubjectiveSpaceCommand()
    {
      return new StartSubjectiveSpaceCommand( this, GetNavigationCommand( commands => commands.NavigateToTinnitusSubjectiveSpace ) );
    }

    /// <summary>
    /// Returns true whatever the instruments' state, overriding the base decision.
    /// </summary>
    public override bool CanContinueSpaceLaunch
    {
      get { return true; }
    }

    /// <summary>
    /// Checks the left side first, then the right, and returns true as soon as either side's
    /// controller for the current memory reports a stimulus that is both available and enabled. For
    /// example, if the left side has no tinnitus feature and the right controller is available and
    /// enabled, the result is true. If both controllers are available but disabled, the result is
    /// false.
    /// </summary>
    public bool StimulusAvailableOnEitherSide
    {
      get
      {
        if( _LeftFI != null && _LeftFI.Instrument != null )
        {
          ITinnitusFeature tinnitusFeature = _LeftFI.Instrument.GetFeature<ITinnitusFeature>();
          if( tinnitusFeature != null )
          {
            ITinnitusMemoryController memoryController = tinnitusFeature.GetMemoryController( _currentMemoryIndexProvider.CurrentMemoryIndex );
            if( memoryController != null && memoryController.StimulusAvailable && memoryController.StimulusEnabled )
              return true;
          }
        }
        if( _RightFI != null && _RightFI.Instrument != null )
        {
          ITinnitusFeature tinnitusFeature = _RightFI.Instrument.GetFeature<ITinnitusFeature>();
          if( tinnitusFeature != null )
          {
            ITinnitusMemoryController memoryController = tinnitusFeature.GetMemoryController( _currentMemoryIndexProvider.CurrentMemoryIndex );
            if( memoryController != null && memoryController.StimulusAvailable && memoryController.StimulusEnabled )
              return true;
          }
        }
        return false;
      }
    }
    protected override void SetActive()
    {
      // The handlers added here are removed in SetInactive, so calls must alternate; two SetActive
      // calls in a row would attach each handler twice.
      _currentMemoryIndexProvider.CurrentMemoryIndexChanged += _currentMemoryIndexProvider_CurrentMemoryIndexChanged;
      ViewModelContext.CurrentSideProvider.CurrentSideChanged += CurrentSideProvider_CurrentSideChanged;
      Refresh();
      RefreshAll();
      base.SetActive();
    }

    protected override void SetInactive()
    {
      // Detaches exactly the handlers added in SetActive, so an inactive view model stops reacting
      // to memory and side changes.
      _currentMemoryIndexProvider.CurrentMemoryIndexChanged -= _currentMemoryIndexProvider_CurrentMemoryIndexChanged;
      ViewModelContext.CurrentSideProvider.CurrentSideChanged -= CurrentSideProvider_CurrentSideChanged;
      base.SetInactive();
    }

    /// <summary>
    /// A new memory index changes which controller is queried, so the stimulus flag must be
    /// re-evaluated by the view.
    /// </summary>
    private void _currentMemoryIndexProvider_CurrentMemoryIndexChanged( object sender, EventArgs e )
    {
      Refresh();
    }

    private void CurrentSideProvider_CurrentSideChanged( object sender, EventArgs e )
    {
      Refresh();
    }

    public void Refresh()
    {
      // Only StimulusAvailableOnEitherSide is re-notified; SupportsSoundPoint and
      // SoundPointTinnitusCommandVisible are not raised here.
      RaisePropertyChanged( () => StimulusAvailableOnEitherSide );
    }

    protected override bool IsInstrumentValidForSubjectiveSpace( FittingInstrument fi )
    {
      // Stricter than the compression variant, because the definition must support both SoundPoint
      // and TinnitusStimulatorControls.
      return fi.Instrument != null && fi.Instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.SoundPoint ) && fi.Instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.TinnitusStimulatorControls );
    }

    public bool SupportsSoundPoint
    {
      get
      {
        // The && operator binds tighter than ||, so each side qualifies on its own. This checks
        // the instrument's Has rather than its definition.
        return _LeftFI != null && _LeftFI.Instrument != null && _LeftFI.Instrument.Has( AudiologyFeature.SoundPoint )
          || _RightFI != null && _RightFI.Instrument != null && _RightFI.Instrument.Has( AudiologyFeature.SoundPoint );
      }
    }

    public bool SoundPointTinnitusCommandVisible
    {
      get
      {
        // The check `?. == true` turns a missing instrument into false. If either side has
        // PlatypusAssistantSoundPointSystem, the command is hidden even when SoundPoint is
        // supported.
        var soundPointUISystemExists = _LeftFI?.Instrument?.Has( AudiologyFeature.PlatypusAssistantSoundPointSystem ) == true;
        if( soundPointUISystemExists )
          return false;

        soundPointUISystemExists = _RightFI?.Instrument?.Has( AudiologyFeature.PlatypusAssistantSoundPointSystem ) == true;
        if( soundPointUISystemExists )
          return false;

        return SupportsSoundPoint;
      }
    }
  }
}
