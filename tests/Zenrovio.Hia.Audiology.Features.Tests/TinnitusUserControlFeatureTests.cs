using System.Collections.Generic;
using System.Linq;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Interfaces;

namespace Zenrovio.Hia.Audiology.Features.Tests
{
    /// <summary>One ear: the level control state its providers keep, and its user control feature composed through MEF.</summary>
    public class Ear
    {
        public double ReserveOutput;
        public double AttenuationLimit = -2;
        public Mock<ITeslaUserControlTinnitusProvider> UserControl = new Mock<ITeslaUserControlTinnitusProvider>();
        public Mock<ITinnitusBandReserveOutputFunctions> Bands = new Mock<ITinnitusBandReserveOutputFunctions>();
        public Features Features;

        private static IEnumerable<AudiologyAdjustmentOption> Options(params double[] tapers) =>
            tapers.Select((t, i) => new AudiologyAdjustmentOption { Taper = t, Position = i }).ToList();

        public Ear(bool tesla = false, bool intent = true, int headroom = 12)
        {
            UserControl.Setup(p => p.ShouldUseTeslaTinnitusUserControlFeature).Returns(tesla);
            UserControl.Setup(p => p.IsUserControlSetToAnyTinnitus).Returns(intent);
            UserControl.Setup(p => p.IsReserveOutputNewValueValid(It.IsAny<double>())).Returns(true);
            UserControl.Setup(p => p.ReserveOutputOptions).Returns(Options(0, 2, 4, 6, 8));
            UserControl.Setup(p => p.LevelControlReserveOuputIndB).Returns(() => ReserveOutput);
            UserControl.Setup(p => p.LevelControlReserveOuputPosition).Returns(() => (int)ReserveOutput / 2);
            UserControl.Setup(p => p.SetLevelControlReserveOutputToValue(It.IsAny<double>())).Callback<double>(v => ReserveOutput = v);
            UserControl.Setup(p => p.AttenuationLimitOptions).Returns(Options(-2, -4, -6, -8));
            UserControl.Setup(p => p.LevelControlAttenuationLimitIndB).Returns(() => AttenuationLimit);
            UserControl.Setup(p => p.SetLevelControlAttenuationLimitToValue(It.IsAny<double>())).Callback<double>(v => AttenuationLimit = v);
            Bands.Setup(b => b.GetTinnitusBandMinHeadroom()).Returns(headroom);
            Bands.Setup(b => b.GetTinnitusBandMinHeadroomPerMemory()).Returns(new Dictionary<int, int> { { 0, headroom }, { 1, 12 } });
            var reserveOutputs = new Mock<ITinnitusUserControlReserveOutputFunctions>();
            reserveOutputs.Setup(r => r.GetAllReserveOutputTaperValues()).Returns(new double[] { 0, 2, 4, 6, 8 });
            reserveOutputs.Setup(r => r.GetCurrentReserveOutputValue()).Returns(() => (int)ReserveOutput);
            var providers = new Providers().Add<IUserControlTinnitusProvider>(UserControl.Object).Add(Bands.Object).Add(reserveOutputs.Object)
                .Add(new Mock<IInstrumentTinnitusProvider>().Object);
            Features = new Features(providers, "Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Implementation",
                "Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Providers.Tatra");
            Features.ComposeLongRunningFeatures();
        }

        public ITinnitusUserControlFeature Feature => Features.GetFeature<ITinnitusUserControlFeature>();

        public ITinnitusLevelController Level => Feature.GetLevelController();
    }

    public class TinnitusUserControlFeatureTests
    {
        [Fact]
        public void LongRunningDiscoveryCreatesTheFeatureVariantTheProviderAsksFor()
        {
            Assert.False(new Ear().Level is ITeslaTinnitusLevelController);
            Assert.True(new Ear(tesla: true).Level is ITeslaTinnitusLevelController);
        }

        [Fact]
        public void ReserveOutputIsSnappedDownToAnAllowedLevelOnlyWhenTheUserControlIsSetToTinnitus()
        {
            var ear = new Ear();
            ear.Level.SetReserveOutputToClosestAllowedLevel(7);
            Assert.Equal(6, ear.ReserveOutput);

            var noIntent = new Ear(intent: false);
            noIntent.Level.SetReserveOutputTo4dB();
            Assert.Equal(0, noIntent.ReserveOutput);
        }

        [Fact]
        public void SelectingABindableOptionRunsItsSetterAndNotifiesTheView()
        {
            var ear = new Ear();
            var bindable = ear.Level.BindableReserveOutput;
            var changed = new List<string>();
            bindable.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            bindable.SelectedReserveOutputOption = bindable.ReserveOutputOptions.Single(o => o.Taper == 4);
            Assert.Equal(4, ear.ReserveOutput);
            Assert.Equal(4, bindable.SelectedReserveOutputOption.Taper);
            Assert.Contains(nameof(IBindableTinnitusReserveOutput.SelectedReserveOutputOption), changed);
        }

        [Fact]
        public void SettingTheUserControlToTinnitusAppliesTeslaDefaultsThatFitTheBandHeadroom()
        {
            var ear = new Ear(tesla: true, headroom: 5);
            ear.UserControl.Raise(p => p.GestureAdjustmentPositionChanged += null, System.EventArgs.Empty);

            ear.UserControl.Verify(p => p.EnableLevelControlAttenuationLimit());
            Assert.Equal(4, ear.ReserveOutput);
            Assert.Equal(-6, ear.AttenuationLimit);
        }

        private static IReserveOutputStepSizeBinauralController Binaural(Ear left, Ear right)
        {
            var binaural = right.Feature.CreateNewReserveOutputStepSizeBinauralController();
            binaural.LeftUserControlFeature = left.Feature;
            binaural.RightUserControlFeature = right.Feature;
            return binaural;
        }

        [Fact]
        public void LinkedEarsFollowEachOtherIncludingTheTeslaAttenuationLimit()
        {
            Ear left = new Ear(tesla: true), right = new Ear(tesla: true);
            var binaural = Binaural(left, right);

            right.Level.SetReserveOutputTo4dB();
            Assert.Equal(0, left.ReserveOutput);

            binaural.SidesLinked = true;
            right.Level.SetReserveOutputTo6dB();
            ((ITeslaTinnitusLevelController)right.Level).SetAttenuationLimitTo6dB();
            Assert.Equal(6, left.ReserveOutput);
            Assert.Equal(-6, left.AttenuationLimit);
        }

        [Fact]
        public void CurveFlattenIsPutToTheUserOnceForBothEarsAndCancellingKeepsBoth()
        {
            Ear left = new Ear(headroom: 2), right = new Ear();
            var binaural = Binaural(left, right);
            binaural.SidesLinked = true;
            CancelBinauralReserveOutputArgs asked = null;
            binaural.CancelReserveOutputSettingChange += (s, e) => { asked = e; e.Cancel = true; };

            right.Level.SetReserveOutputTo4dB();
            Assert.Equal(Side.Right, asked.Side);
            Assert.Equal(new[] { 0 }, asked.LeftMemoriesAffected);
            Assert.Empty(asked.RightMemoriesAffected);
            Assert.Equal(0, right.ReserveOutput);
            Assert.Equal(0, left.ReserveOutput);
        }
    }

    public class TinnitusReserveOutputCalculatorTests
    {
        [Fact]
        public void RaiseBeyondTheBandHeadroomFlattensTheCurveButIsStillApplied()
        {
            var ear = new Ear(headroom: 3);
            var calculator = ear.Features.Container.GetExportedValue<ITinnitusUserControlReserveOutputCalculator>();

            Assert.False(calculator.DoesReserveOutputSettingRequireCurveFlatten(8, 5));
            Assert.True(calculator.DoesReserveOutputSettingRequireCurveFlatten(9, 5, out var memories));
            Assert.Equal(new[] { 0 }, memories);

            Assert.Equal(ReserveOutputModelCurveFlattenAction.CurveFlatten, calculator.SetTinnitusReserveOutput(0, 4));
            Assert.Equal(4, ear.ReserveOutput);
            ear.Bands.Verify(b => b.AdjustBandsToAllowTinnitusReserveOutput(0, 4));
            Assert.Equal(ReserveOutputModelCurveFlattenAction.NoAction, calculator.SetTinnitusReserveOutput(4, 6));
        }
    }
}
