using System;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument.Tests
{
    public class IndicatorBaseTests
    {
        /// <summary>
        /// Product rule used here: the indicator's availability is whatever the test sets.
        /// </summary>
        private sealed class TestIndicator : IndicatorBase
        {
            public TestIndicator(IndicatorID id, IAdjustment enable, IAdjustment level, IAdjustment frequency, bool isVoice = false)
            {
                ID = id;
                Enable = enable;
                Level = level;
                Frequency = frequency;
                Voice = isVoice;
                BindEvents();
            }

            public bool Voice;
            public bool AvailableByRule = true;
            public bool? LastSetEnabledPositionAlso;

            public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
            {
                LastSetEnabledPositionAlso = setEnabledPositionAlso;
                SetIsIndicatorAvailableProperty(AvailableByRule);
                SyncDependentIndicators(setEnabledPositionAlso);
            }

            public bool RemoteControl(bool includeApp) => RemoteControlEnabled(includeApp);

            public override bool IsVoice => Voice;
            public override string WaveFileString => null;
            public override string WaveFileKey => null;
            public override string PreAlertCueFileKey => null;
            public override IndicatorGroupType Group => IndicatorGroupType.Ungrouped;
            public override bool IsSpeechAvailable => false;
            public override string LevelPerformanceString => null;
            public override string ToolTipTextWithSide => null;
            public override string ToolTipTextBase => null;
            public override string UndoText => null;
            public override bool IsMax => false;
            public override bool IsMin => false;
            public override void Increment() { }
            public override void Decrement() { }
            public override void Reset() { }
        }

        private static Mock<IAdjustment> PositionAdjustment(int position)
        {
            var adjustment = new Mock<IAdjustment>();
            adjustment.SetupProperty(a => a.Position, position);
            return adjustment;
        }

        private static Mock<IAudiologyInstrument> Instrument(IndicatorManager manager, InstrumentAdjustments adjustments = null)
        {
            var instrument = new Mock<IAudiologyInstrument>();
            instrument.Setup(i => i.IndicatorMgr).Returns(manager);
            instrument.Setup(i => i.Adjustments).Returns(adjustments ?? new InstrumentAdjustments());
            return instrument;
        }

        [Fact]
        public void CalculatingTheParentSyncsAvailabilityAndEnablePositionToItsDependents()
        {
            var manager = new IndicatorManager();
            var parent = new TestIndicator(IndicatorID.LowBattery, PositionAdjustment(1).Object, null, null) { AvailableByRule = false };
            var dependent = new TestIndicator(IndicatorID.Telephone, PositionAdjustment(0).Object, null, null);
            manager.Indicators.Add(parent.ID, parent);
            manager.Indicators.Add(dependent.ID, dependent);
            manager.AddDependency(parent.ID, dependent.ID, IndicatorDependencyType.AvailableState);
            manager.AddDependency(parent.ID, dependent.ID, IndicatorDependencyType.EnablePosition);
            var instrument = Instrument(manager).Object;
            parent.AudiologyInstrument = instrument;
            dependent.AudiologyInstrument = instrument;

            parent.CalculateAvailableState(PediatricGroup.Adult);
            Assert.False(parent.LastSetEnabledPositionAlso);
            Assert.False(dependent.IsIndicatorAvailable);
            Assert.Equal(0, dependent.Enable.Position);

            parent.CalculateAvailableStateAndEnabledPosition(PediatricGroup.Adult);
            Assert.True(parent.LastSetEnabledPositionAlso);
            Assert.Equal(1, dependent.Enable.Position);
        }

        [Fact]
        public void AvailabilityEventIsRaisedOnlyWhenTheStateChanges()
        {
            var indicator = new TestIndicator(IndicatorID.LowBattery, null, null, null);
            int raised = 0;
            indicator.IndicatorAvailableChanged += (s, e) => raised++;

            indicator.SetIndicatorAvailable(true);
            indicator.SetIndicatorAvailable(false);
            indicator.SetIndicatorAvailable(false);

            Assert.Equal(1, raised);
            Assert.False(indicator.IsIndicatorAvailable);
        }

        [Fact]
        public void AdjustmentChangesAreForwardedAsIndicatorEvents()
        {
            var level = PositionAdjustment(0);
            var frequency = PositionAdjustment(0);
            var indicator = new TestIndicator(IndicatorID.LowBattery, null, level.Object, frequency.Object);
            int levelString = 0, waveFile = 0, voice = 0, max = 0;
            indicator.LevelPerformanceStringChanged += (s, e) => levelString++;
            indicator.WaveFileStringChanged += (s, e) => waveFile++;
            indicator.IsVoiceChanged += (s, e) => voice++;
            indicator.IsMaxChanged += (s, e) => max++;

            level.Raise(a => a.PerformanceStringChanged += null, EventArgs.Empty);
            level.Raise(a => a.IsMaxChanged += null, EventArgs.Empty);
            frequency.Raise(a => a.PerformanceStringChanged += null, EventArgs.Empty);

            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { levelString, waveFile, voice, max });
        }

        [Fact]
        public void DefaultLevelFollowsTheGlobalDefaultOfThePresentationType()
        {
            var manager = new IndicatorManager();
            manager.GlobalSpeech.DefaultLevel = 90;
            manager.GlobalTones.DefaultLevel = 75;
            var voice = new TestIndicator(IndicatorID.LowBattery, null, null, null, isVoice: true);
            var tone = new TestIndicator(IndicatorID.Telephone, null, null, null);
            voice.AudiologyInstrument = tone.AudiologyInstrument = Instrument(manager).Object;

            Assert.Equal(90, voice.DefaultLevel);
            Assert.Equal(75, tone.DefaultLevel);
        }

        [Fact]
        public void TruLinkAppCountsAsARemoteOnlyWhenAsked()
        {
            var adjustments = new InstrumentAdjustments();
            var truLink = new Mock<IInstrumentAdjustment>();
            truLink.SetupProperty(a => a.Position, 1);
            adjustments.Add("TruLinkEnabled", truLink.Object);
            var indicator = new TestIndicator(IndicatorID.LowBattery, null, null, null);
            indicator.AudiologyInstrument = Instrument(new IndicatorManager(), adjustments).Object;

            Assert.True(indicator.RemoteControl(true));
            Assert.False(indicator.RemoteControl(false));
        }
    }
}
