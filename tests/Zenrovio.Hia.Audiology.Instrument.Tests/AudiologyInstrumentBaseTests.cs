using System.Collections.Generic;
using System.Linq;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument.Tests
{
    public class AudiologyInstrumentBaseTests
    {
        private static AudiologyInstrumentBase Instrument()
        {
            return new Mock<AudiologyInstrumentBase>((AudiologyInstrumentDefinition)null) { CallBase = true }.Object;
        }

        [Fact]
        public void NestedAdjustmentChangesMakeOnePositionChangeSequence()
        {
            AudiologyInstrumentBase instrument = Instrument();
            var events = new List<string>();
            instrument.AdjustmentPositionChangeSequenceStarted += (s, e) => events.Add("started");
            instrument.AdjustmentPositionChangeSequenceFinished += (s, e) => events.Add("finished " + e.SuppressBinauralSync);
            instrument.SuppressBinauralSyncOnAdjustmentPositionChangeSequenceFinished = true;

            using (instrument.BeginAdjustmentChangeTransaction())
            {
                using (instrument.BeginAdjustmentChangeTransaction())
                {
                    Assert.True(instrument.CurrentlyInAdjustmentChangeTransaction);
                }

                Assert.Equal(new[] { "started" }, events);
            }

            Assert.False(instrument.CurrentlyInAdjustmentChangeTransaction);
            Assert.Equal(new[] { "started", "finished True" }, events);
        }

        [Fact]
        public void DisposingATransactionTwiceEndsItOnce()
        {
            AudiologyInstrumentBase instrument = Instrument();
            int finished = 0;
            instrument.AdjustmentPositionChangeSequenceFinished += (s, e) => finished++;

            var outer = instrument.BeginAdjustmentChangeTransaction();
            var inner = instrument.BeginAdjustmentChangeTransaction();
            inner.Dispose();
            inner.Dispose();

            Assert.True(instrument.CurrentlyInAdjustmentChangeTransaction);
            outer.Dispose();
            Assert.Equal(1, finished);
        }

        [Fact]
        public void IndicatorSynchronizationStaysSuppressedUntilTheOutermostActionEnds()
        {
            AudiologyInstrumentBase instrument = Instrument();
            var seen = new List<bool>();

            instrument.SynchronizeIndicatorsForMemoryChangedSuppressor.Suppress(() =>
            {
                instrument.SynchronizeIndicatorsForMemoryChangedSuppressor.Suppress(() => seen.Add(instrument.SynchronizeIndicatorsForMemoryChangedSuppressed));
                seen.Add(instrument.SynchronizeIndicatorsForMemoryChangedSuppressed);
            });

            Assert.Equal(new[] { true, true }, seen);
            Assert.False(instrument.SynchronizeIndicatorsForMemoryChangedSuppressed);
        }
        [Fact]
        public void MovingABandFineTuningMovesTheBandInsideOneUndoTransactionAndSequence()
        {
            var definition = new Mock<AudiologyInstrumentDefinition>(default(AudiologyInstrumentConfig), null, null, Catalog.Unknown);
            definition.Setup(d => d.SupportsAudiologyFeature(It.IsAny<AudiologyFeature>())).Returns(true);
            AudiologyInstrumentBase instrument = new Mock<AudiologyInstrumentBase>(definition.Object) { CallBase = true }.Object;
            var memory = new Mock<IMemory>();
            memory.Setup(m => m.ParentInstrument).Returns(instrument);
            var bandAdjustment = new Mock<IAdjustment>();
            bandAdjustment.SetupProperty(a => a.Position, 4);
            var band = new Band(0, 1200, 800, 1000, bandAdjustment.Object, memory.Object);
            var events = new List<string>();
            instrument.UndoTransationBegin += (s, e) => events.Add("undo");
            instrument.UndoTransactionEnd += (s, e) => events.Add("undo end");
            instrument.AdjustmentPositionChangeSequenceStarted += (s, e) => events.Add("started");
            instrument.AdjustmentPositionChangeSequenceFinished += (s, e) => events.Add("finished");

            var fineTuning = (IPositionAdjustment)band.FineTuningAdjustment;
            fineTuning.Position = 2;
            fineTuning.Position = 2;

            Assert.Equal(2, bandAdjustment.Object.Position);
            Assert.Equal(new[] { "undo", "started", "finished", "undo end" }, events);
        }
    }
}
