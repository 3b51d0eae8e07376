using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature;
using Zenrovio.Hia.Audiology.Feature.EventBus;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Interfaces;

public class TinnitusFeatureTests : IDisposable
{
    class ProviderFactory : IAudiologyProviderFactory
    {
        public readonly Dictionary<Type, object> Providers = new Dictionary<Type, object>();
        public T GetAudiologyProvider<T>() where T : IAudiologyProvider =>
            Providers.TryGetValue(typeof(T), out var provider) ? (T)provider : default(T);
    }

    const int MaxPosition = 10;
    const int TelephoneEnvironmentID = 7;

    readonly CompositionContainer _container;
    readonly Dictionary<Type, object> _centers = new Dictionary<Type, object>();
    readonly Mock<ITinnitusUserControlReserveOutputCalculator> _calculator = new Mock<ITinnitusUserControlReserveOutputCalculator>();
    readonly Mock<IInstrumentTinnitusProvider> _tinnitus = new Mock<IInstrumentTinnitusProvider>();
    // Instrument state of the two memories as the provider keeps it.
    readonly bool[] _enabled = new bool[2], _bandsEnabled = new bool[2], _available = { true, true };
    readonly int[,] _positions = new int[2, 2];
    readonly HashSet<int> _telephoneMemories = new HashSet<int>();

    public TinnitusFeatureTests()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        _container = new CompositionContainer(new AggregateCatalog(
            new DirectoryCatalog(dir, "*.Audiology.Feature.*Implementation.dll"),
            new DirectoryCatalog(dir, "*Feature.EventBus*.dll")));
        Export<IMemoryEnvironmentUpdateNotification>(); Export<IMemoryEnvironmentChangeNotification>();
        Export<IMuteNotification>(); Export<IBestFitRuleToBeRunNotification>(); Export<IMemoryInitializationNotification>();
        Export<ITestModeNotification>(); Export<ISyncMemoryAdjustmentsNotification>(); Export<ISyncMemoriesNotification>();
        Export<IMatchTinnitusStimulusLevelNotification>(); Export<IInstrumentMatrixChangedNotification>();
        _container.ComposeExportedValue(_calculator.Object);

        var stateChanges = _container.GetExportedValue<IFeatureEventBusBroadcaster<TinnitusStateChange>>();
        var t = _tinnitus;
        t.Setup(p => p.BandCount).Returns(2);
        t.Setup(p => p.IsTinnitusStimulusEnabled(It.IsAny<int>())).Returns<int>(m => _enabled[m]);
        t.Setup(p => p.IsTinnitusStimulusAvailable(It.IsAny<int>())).Returns<int>(m => _available[m]);
        // Like the instrument's provider, a change of the stimulus is also sent on the event bus.
        t.Setup(p => p.EnableTinnitusStimulus(It.IsAny<int>())).Callback<int>(m => { _enabled[m] = true; stateChanges.SendFeatureEvent(new TinnitusStateChange { MemoryIndex = m }); });
        t.Setup(p => p.DisableTinnitusStimulus(It.IsAny<int>())).Callback<int>(m => { _enabled[m] = false; stateChanges.SendFeatureEvent(new TinnitusStateChange { MemoryIndex = m }); });
        t.Setup(p => p.MakeTinnitusStimulusUnavailable(It.IsAny<int>())).Callback<int>(m => _available[m] = false);
        t.Setup(p => p.EnableBandAdjustments(It.IsAny<int>())).Callback<int>(m => _bandsEnabled[m] = true);
        t.Setup(p => p.DisableBandAdjustments(It.IsAny<int>())).Callback<int>(m => _bandsEnabled[m] = false);
        t.Setup(p => p.IsBandEnabled(It.IsAny<int>(), It.IsAny<int>())).Returns<int, int>((m, b) => _bandsEnabled[m]);
        t.Setup(p => p.GetStimulusLevelPosition(It.IsAny<int>(), It.IsAny<int>())).Returns<int, int>((m, b) => _positions[m, b]);
        t.Setup(p => p.SetStimulusLevelPosition(It.IsAny<int>(), It.IsAny<int>(), It.IsAny<int>())).Callback<int, int, int>((m, b, v) => _positions[m, b] = v);
        t.Setup(p => p.IncrementStimulusLevel(It.IsAny<int>(), It.IsAny<int>())).Callback<int, int>((m, b) => _positions[m, b]++);
        t.Setup(p => p.DecrementStimulusLevel(It.IsAny<int>(), It.IsAny<int>())).Callback<int, int>((m, b) => _positions[m, b]--);
        t.Setup(p => p.IsStimulusLevelMax(It.IsAny<int>(), It.IsAny<int>())).Returns<int, int>((m, b) => _positions[m, b] == MaxPosition);
        t.Setup(p => p.IsStimulusLevelMin(It.IsAny<int>(), It.IsAny<int>())).Returns<int, int>((m, b) => _positions[m, b] == 0);
        t.Setup(p => p.GetStimulusLevel(It.IsAny<int>(), It.IsAny<int>(), It.IsAny<Curve>())).Returns<int, int, Curve>((m, b, c) => 3.0 * _positions[m, b]);

        var state = new Mock<IInstrumentStateProvider>();
        state.Setup(p => p.AvailableMemories).Returns(new[] { 0, 1 });
        state.Setup(p => p.LinkedMemories).Returns(new[] { 0, 1 });
        var environment = new Mock<IMemoryEnvironmentProvider>();
        environment.Setup(p => p.IsMemoryEnvironmentTelephone(It.IsAny<int>())).Returns<int>(m => _telephoneMemories.Contains(m));
        environment.Setup(p => p.IsMemoryEnvironmentIDTelephone(TelephoneEnvironmentID)).Returns(true);
        environment.Setup(p => p.DoesMemoryEnvironmentRequireTinnitusToBeEnabled(It.IsAny<int>(), false)).Returns(true);

        var factory = new ProviderFactory();
        factory.Providers[typeof(IInstrumentTinnitusProvider)] = _tinnitus.Object;
        factory.Providers[typeof(IInstrumentStateProvider)] = state.Object;
        factory.Providers[typeof(IMemoryEnvironmentProvider)] = environment.Object;
        _container.ComposeExportedValue<IAudiologyProviderFactory>(factory);
    }

    public void Dispose() => _container.Dispose();

    void Export<T>() where T : INotification
    {
        var center = new FeatureNotificationCenter<T>();
        _centers[typeof(T)] = center;
        _container.ComposeExportedValue<IFeatureNotificationCenter<T>>(center);
    }

    IFeatureNotificationCenter<T> Center<T>() where T : INotification => (IFeatureNotificationCenter<T>)_centers[typeof(T)];

    ITinnitusFeature StartFeature()
    {
        // As the instrument's feature builder does: long-running discoveries that are supported are
        // created for the session, the feature is then handed out by its creator.
        var discovery = _container.GetExportedValues<IFeatureDiscovery<ILongRunningFeature>>().Single();
        Assert.True(discovery.IsFeatureSupported && discovery.IsFeatureUsable);
        discovery.Lifetime.CreateForLongRunning();
        return ((IFeatureCreator<ITinnitusFeature>)discovery).Feature.Value;
    }

    [Fact]
    public void ComposedFeatureSwitchesTheStimulusAndRunsItsRulesFromNotifications()
    {
        var feature = StartFeature();
        var memory0 = feature.GetMemoryController(0);
        int changes = 0;
        memory0.StimulusEnabledChanged += (s, e) => changes++;

        memory0.StimulusEnabled = true;
        Assert.True(_enabled[0]);
        Assert.True(feature.GetBandController(0, 1).Enabled);
        Assert.Equal(1, changes);

        Center<ITestModeNotification>().BroadcastTestModeNotification(true);
        Assert.False(memory0.StimulusEnabled);
        Assert.False(feature.GetBandController(0, 1).Enabled);
        Assert.Equal(2, changes);

        // A memory moved into a telephone environment loses its stimulus.
        _telephoneMemories.Add(1);
        Center<IMemoryEnvironmentUpdateNotification>().BroadcastEnvironmentUpdatedNotification(1, false);
        var memory1 = feature.GetMemoryController(1);
        Assert.True(memory1.DisabledDueToTelephoneEnvironment);
        Assert.False(memory1.StimulusAvailable);
        memory1.StimulusEnabled = true;
        Assert.False(_enabled[1]);
    }

    [Fact]
    public void DisableTransactionTurnsOffAndLocksUntilDisposedAndAllowsNoSecondOne()
    {
        var feature = StartFeature();
        feature.GetMemoryController(0).StimulusEnabled = true;

        using (feature.CreateDisableForFeedbackCancellerInitTransaction())
        {
            Assert.False(_enabled[0]);
            Assert.True(feature.DisabledPendingFeedbackCancellerInitTransactionComplete);
            feature.GetMemoryController(1).StimulusEnabled = true;
            feature.GetBandController(1, 0).IncrementStimulusLevel();
            Assert.False(_enabled[1]);
            Assert.Equal(0, _positions[1, 0]);
            Assert.Throws<Exception>(() => feature.CreateDisableForAdvancedRealEarTransaction());
        }

        Assert.True(_enabled[0]);
        Assert.False(_enabled[1]);
        Assert.False(feature.DisabledPendingFeedbackCancellerInitTransactionComplete);
        using (feature.CreateDisableForAdvancedRealEarTransaction())
        {
            Assert.False(_enabled[0]);
        }
        Assert.True(_enabled[0]);
    }

    [Theory]
    [InlineData(7.4, 2)]
    [InlineData(8.0, 3)]
    [InlineData(99.0, MaxPosition)]
    public void MatchingMovesTheBandToTheNearestLevel(double target, int expectedPosition)
    {
        StartFeature();
        _positions[0, 1] = 6;
        Center<IMatchTinnitusStimulusLevelNotification>().BroadcastMatchTinnitusStimulusLevelNotification(0, 1, target);
        Assert.Equal(expectedPosition, _positions[0, 1]);
    }

    [Fact]
    public void StepsStopAtTheEndOfTheScaleAndRefreshTheReserveOutputHeadroom()
    {
        var band = StartFeature().GetBandController(1, 0);
        band.IncrementStimulusLevel(MaxPosition + 5);
        Assert.True(band.IsStimulusLevelMax);
        band.DecrementStimulusLevel(3);
        Assert.Equal(MaxPosition - 3, band.StimulusLevelPosition);
        _calculator.Verify(c => c.Initialize(), Times.Exactly(2));
    }

    [Fact]
    public void BestFitTurnsTheStimulusOffForAChildAndOnWhereTheEnvironmentRequiresIt()
    {
        StartFeature();
        var bestFit = Center<IBestFitRuleToBeRunNotification>();
        bestFit.BroadcastBestFitRuleToBeRunNotification(0, true, false);
        Assert.True(_enabled[0]);
        bestFit.BroadcastBestFitRuleToBeRunNotification(0, false, false);
        Assert.False(_enabled[0]);
        bestFit.BroadcastBestFitRuleToBeRunNotification(0, true, true);
        Assert.False(_enabled[0]);
    }

    [Fact]
    public void CopyTakesStateAndBandPositionsAndIsRefusedForAMemoryWithoutStimulus()
    {
        var feature = StartFeature();
        feature.GetMemoryController(0).StimulusEnabled = true;
        _positions[0, 0] = 4;
        _positions[0, 1] = 9;

        Assert.True(feature.CopyTinnitusSettingsFromMemoryToMemory(0, 1));
        Assert.True(_enabled[1]);
        Assert.Equal(new[] { 4, 9 }, new[] { _positions[1, 0], _positions[1, 1] });

        _available[1] = false;
        Assert.False(feature.CopyTinnitusSettingsFromMemoryToMemory(0, 1));
        Assert.False(feature.CopyTinnitusSettingsFromMemoryToMemory(0, 5));
    }
}
