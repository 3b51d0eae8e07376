using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.EventBus;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.InternalProviders;

public class AutoAcclimatizationFeatureTests : IDisposable
{
    class ProviderFactory : IAudiologyProviderFactory
    {
        public object Provider;
        public int Calls;
        public T GetAudiologyProvider<T>() where T : IAudiologyProvider
        {
            Calls++;
            return Provider is T ? (T)Provider : default(T);
        }
    }

    readonly ProviderFactory _factory = new ProviderFactory();
    readonly Mock<IInstrumentAutoAcclimatizationProvider> _provider = new Mock<IInstrumentAutoAcclimatizationProvider>();
    readonly FeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification> _toBeRun = new FeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification>();
    readonly FeatureNotificationCenter<IBestFitRuleHasBeenRunInstrumentWideNotification> _hasBeenRun = new FeatureNotificationCenter<IBestFitRuleHasBeenRunInstrumentWideNotification>();
    readonly CompositionContainer _container;
    AutoAcclimatizationProgressState _state = AutoAcclimatizationProgressState.Off;

    public AutoAcclimatizationFeatureTests()
    {
        _provider.Setup(p => p.CurrentAutoAcclimatizationState).Returns(() => _state);
        _factory.Provider = _provider.Object;

        // As the instrument's feature builder composes them: feature implementations and event buses
        // found by file name, the provider factory and notification centers exported as values.
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        _container = new CompositionContainer(new AggregateCatalog(
            new DirectoryCatalog(dir, "*.Audiology.Feature.*Implementation.dll"),
            new DirectoryCatalog(dir, "*Feature.EventBus*.dll")));
        _container.ComposeExportedValue<IFeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification>>(_toBeRun);
        _container.ComposeExportedValue<IFeatureNotificationCenter<IBestFitRuleHasBeenRunInstrumentWideNotification>>(_hasBeenRun);
        _container.ComposeExportedValue<IAudiologyProviderFactory>(_factory);
    }

    public void Dispose() => _container.Dispose();

    IFeatureDiscovery<ILongRunningFeature> Discovery() =>
        _container.GetExportedValues<IFeatureDiscovery<ILongRunningFeature>>().Single(d => d is IFeatureCreator<IAutoAcclimatizationFeature>);

    IAutoAcclimatizationFeature StartFeature()
    {
        var discovery = Discovery();
        Assert.True(discovery.IsFeatureSupported && discovery.IsFeatureUsable);
        discovery.Lifetime.CreateForLongRunning();
        return ((IFeatureCreator<IAutoAcclimatizationFeature>)discovery).Feature.Value;
    }

    [Fact]
    public void ComposedFeatureFollowsBestFitRunsAndReportsStateChangesOnlyWhenTheStateMoved()
    {
        var feature = StartFeature();
        int stateEvents = 0;
        feature.AutoAcclimatizationStateChanged += (s, e) => stateEvents++;
        _provider.Setup(p => p.RespondToPreBestFitRules(true, false)).Callback(() => _state = AutoAcclimatizationProgressState.InProgress);

        _toBeRun.BroadcastBestFitInstrumentWideRuleToBeRunNotification(true, AutoAccRestorationState.RestorePartialState);
        _hasBeenRun.BroadcastBestFitInstrumentWideRuleHasBeenRunNotification(true);

        _provider.Verify(p => p.RespondToPreBestFitRules(true, false), Times.Once());
        _provider.Verify(p => p.RespondToPostBestFitRules(), Times.Once());
        Assert.Equal(1, stateEvents);
        Assert.Same(feature, _container.GetExportedValue<IAutoAcclimatizationFeature>());
    }

    [Theory]
    [InlineData(AutoAccRestorationState.DoNotRestoreState, false, false)]
    [InlineData(AutoAccRestorationState.RestoreFullState, true, true)]
    public void RestorationStateDecidesWhatTheProviderSavesBeforeTheRule(AutoAccRestorationState restoration, bool save, bool full)
    {
        StartFeature();
        _toBeRun.BroadcastBestFitInstrumentWideRuleToBeRunNotification(true, restoration);
        _provider.Verify(p => p.RespondToPreBestFitRules(save, full), Times.Once());
    }

    [Fact]
    public void WithoutAProviderTheFeatureIsNeitherSupportedNorUsableAndTheAnswerIsKept()
    {
        _factory.Provider = null;
        var discovery = Discovery();
        Assert.False(discovery.IsFeatureSupported);
        Assert.False(discovery.IsFeatureUsable);
        Assert.Equal(1, _factory.Calls);
    }

    [Fact]
    public void CommandsAndStartLevelAlwaysRaiseTheirEventsAndAnUnlistedStateHasNoText()
    {
        var feature = StartFeature();
        var raised = new List<string>();
        feature.AutoAcclimatizationStateChanged += (s, e) => raised.Add("state");
        // Not on the interface: only the implementation offers the start level event.
        feature.GetType().GetEvent("AutoAcclimatizationStartLevelChanged").AddEventHandler(feature, new EventHandler((s, e) => raised.Add("level")));

        feature.PauseAutoAcclimatization();
        feature.SelectedStartLevel = feature.SelectedStartLevel;
        feature.SyncProgressAndState(3, 40, true);

        _provider.Verify(p => p.PauseAutoAcclimatization());
        _provider.Verify(p => p.SyncProgressAndState(3, 40, true));
        Assert.Equal(new[] { "state", "level", "state", "level" }, raised);
        _state = AutoAcclimatizationProgressState.Setup;
        Assert.Equal(string.Empty, feature.TranslatedCurrentAutoAcclimatizationState);
    }

    [Fact]
    public void DurationControllerIsBuiltOnceAndReannouncesTheDurationOnBusEvents()
    {
        var options = new List<AudiologyAdjustmentOption> { new AudiologyAdjustmentOption { Position = 0 } };
        _provider.Setup(p => p.TotalDurationOptions).Returns(() => options);
        var feature = StartFeature();
        var controller = feature.DurationController;
        Assert.Same(controller, feature.DurationController);

        var names = new List<string>();
        ((INotifyPropertyChanged)controller).PropertyChanged += (s, e) => names.Add(e.PropertyName);
        var durationOptions = controller.TotalDurationOptions;
        options.Add(new AudiologyAdjustmentOption { Position = 1 });
        Assert.Equal(2, durationOptions.Count());

        _container.GetExportedValue<IFeatureEventBusBroadcaster<AutoAccDurationStateChange>>().SendFeatureEvent(new AutoAccDurationStateChange());
        controller.SelectedTotalDurationOption = options[1];

        _provider.VerifySet(p => p.SelectedTotalDurationOption = options[1]);
        Assert.Equal(new[] { "TotalDurationOptions", "SelectedTotalDurationOption", "SelectedTotalDurationOption" }, names);
    }
}
