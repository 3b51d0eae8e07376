using System;
using System.Collections.Generic;
using System.Reflection;
using Moq;
using Moq.Protected;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument.Tests
{
    public class InstrumentBaseHooksTests
    {
        private static object CallProtected(object target, Type declaringType, string name, params object[] args)
        {
            return declaringType.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        [Fact]
        public void FittingDataAreaEventsReachTheInstrumentHooksUntilTheAreaIsReplaced()
        {
            var instrument = new Mock<AudiologyInstrumentBase>((AudiologyInstrumentDefinition)null) { CallBase = true };
            var fittingMda = new Mock<IFittingMdaV1>();
            CallProtected(instrument.Object, typeof(AudiologyInstrumentBase), "SetFittingMDA", fittingMda.Object);

            fittingMda.Raise(m => m.Changed += null, EventArgs.Empty);
            fittingMda.Raise(m => m.TwoStateOutputModeUpdateNeeded += null, EventArgs.Empty);
            fittingMda.Raise(m => m.AudiogramChanged += null, new ACAudiogramChangedEventArgs(null));
            CallProtected(instrument.Object, typeof(AudiologyInstrumentBase), "SetFittingMDA", new object[] { null });
            fittingMda.Raise(m => m.Changed += null, EventArgs.Empty);

            instrument.Protected().Verify("WriteFittingMDAIntoInnerInstrument", Times.Once());
            instrument.Verify(i => i.UpdateTwoStateOutputMode(), Times.Once());
            instrument.Protected().Verify("FittingMDAAudiogramChanged", Times.Once(), ItExpr.IsAny<object>(), ItExpr.IsAny<ACAudiogramChangedEventArgs>());
        }

        [Fact]
        public void OutermostTransactionRunsTheHooksOnceAndCanEndWithoutBinauralSync()
        {
            var instrument = new Mock<AudiologyInstrumentBase>((AudiologyInstrumentDefinition)null) { CallBase = true };
            var suppressed = new List<bool>();
            instrument.Object.AdjustmentPositionChangeSequenceFinished += (s, e) => suppressed.Add(e.SuppressBinauralSync);

            using (instrument.Object.BeginAdjustmentChangeTransaction(true))
            using (instrument.Object.BeginAdjustmentChangeTransaction())
            {
            }
            using (instrument.Object.BeginAdjustmentChangeTransaction())
            {
            }

            instrument.Protected().Verify("OnBeginAdjustmentChangeTransaction", Times.Exactly(2));
            instrument.Protected().Verify("OnEndAdjustmentChangeTransaction", Times.Exactly(2), ItExpr.Is<bool>(anyChanged => anyChanged));
            Assert.Equal(new[] { true, false }, suppressed);
        }

        [Fact]
        public void AdjustmentIsSetUpWhenItGetsItsInstrumentAndTornDownOnce()
        {
            var adjustment = new Mock<AdjustmentBase> { CallBase = true };
            CallProtected(adjustment.Object, typeof(AdjustmentBase), "SetParentInstrument", new Mock<IAudiologyInstrument>().Object);

            adjustment.Object.Dispose();
            adjustment.Object.Dispose();

            adjustment.Protected().Verify("OnParentSet", Times.Once());
            adjustment.Protected().Verify("PerformDispose", Times.Once());
        }
    }
}
