using System.Collections.Generic;
using System.Linq;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument.Binaural.Tests
{
    public class BinauralMultiAdjustmentTests
    {
        // A position adjustment of the instrument layer: position 0 is its maximum.
        private class Step : AdjustmentBase
        {
            public Step(int positions, int start)
            {
                SetTaper(new Taper(Enumerable.Range(0, positions).Select(i => (double)-i)));
                Position = start;
            }

            public override AdjustmentType AdjustmentType => AdjustmentType.Relative;
        }

        // One ear's multi adjustment: its position adjustments step together.
        private class EarMulti : MultiAdjustmentBase
        {
            public EarMulti(string name, params IPositionAdjustment[] adjustments) : base(null)
            {
                m_name = name;
                m_undoText = name;
                for (int i = 0; i < adjustments.Length; i++)
                    Adjustments.Add(name + i, adjustments[i]);
            }
        }

        private static IAudiologyInstrument Aid(params IMultiAdjustment[] memoryMultiAdjustments)
        {
            var memory = new Mock<IMemory> { DefaultValue = DefaultValue.Mock };
            var multiAdjustments = new MultiAdjustments();
            foreach (IMultiAdjustment multi in memoryMultiAdjustments)
                multiAdjustments.Add(multi.Name, multi);
            memory.Setup(m => m.MemoryIndex).Returns(0);
            memory.Setup(m => m.MultiAdjustments).Returns(multiAdjustments);
            memory.Setup(m => m.Adjustments).Returns(new MemoryAdjustments());
            memory.Setup(m => m.Channels).Returns(new Channels());

            var aid = new Mock<IAudiologyInstrument> { DefaultValue = DefaultValue.Mock };
            var memories = new Memories { memory.Object };
            aid.Setup(a => a.Memories).Returns(memories);
            aid.Setup(a => a.GetMemory(0)).Returns(memory.Object);
            aid.Setup(a => a.Adjustments).Returns(new InstrumentAdjustments());
            aid.Setup(a => a.VolumeControlManager).Returns(new VolumeControlManager(aid.Object));
            return aid.Object;
        }

        [Fact]
        public void APairedMultiAdjustmentStepsBothEarsAsOneUndoActionAndIsMaxOnlyWhenBothAre()
        {
            var right = new Step(4, 1);
            var left = new Step(4, 2);
            BinauralInstrument pair = BinauralInstrumentBuilder.CreateBinauralInstrument(
                Aid(new EarMulti("Loudness", left)), Aid(new EarMulti("Loudness", right)));
            var undo = new List<string>();
            pair.UndoTransationBegin += (s, e) => undo.Add("begin " + e.Side);
            pair.UndoTransactionEnd += (s, e) => undo.Add("end");

            BinauralMultiAdjustment loudness = pair.BinauralMemories[0].BinauralMultiAdjustments.Cast<BinauralMultiAdjustment>().Single();
            Assert.Equal(2, loudness.MultiAdjustments.Count);
            Assert.False(loudness.IsMax);

            Assert.True(loudness.Increment(1));
            Assert.Equal(new[] { 0, 1 }, new[] { right.Position, left.Position });
            Assert.False(loudness.IsMax);   // the left ear can still go up
            Assert.Equal(new[] { "begin Binaural", "end" }, undo);

            loudness.Increment();
            Assert.Equal(new[] { 0, 0 }, new[] { right.Position, left.Position });
            Assert.True(loudness.IsMax);
            Assert.False(loudness.IsMin);
        }

        [Fact]
        public void OnlyMultiAdjustmentsBothEarsHaveArePaired()
        {
            BinauralInstrument pair = BinauralInstrumentBuilder.CreateBinauralInstrument(
                Aid(new EarMulti("Loudness", new Step(3, 0)), new EarMulti("Clarity", new Step(3, 0))),
                Aid(new EarMulti("Loudness", new Step(3, 0))));

            Assert.Equal(new[] { "Loudness" }, pair.BinauralMemories[0].BinauralMultiAdjustments.Cast<BinauralMultiAdjustment>().Select(m => m.Name));
            Assert.Throws<System.ArgumentNullException>(() => BinauralInstrumentBuilder.CreateBinauralInstrument(null, Aid()));
        }

        [Fact]
        public void NxAndPdiVariantsOfOneFamilyPairButOtherFamiliesDoNot()
        {
            Assert.True(BinauralInstrumentBuilder.AreProductFamiliesCompatible(ProductFamily.IX_NX, ProductFamily.PDI_IX));
            Assert.True(BinauralInstrumentBuilder.AreProductFamiliesCompatible(ProductFamily.PDI_SX_NX, ProductFamily.SX));
            Assert.True(BinauralInstrumentBuilder.AreProductFamiliesCompatible(ProductFamily.KoalaFlagship, ProductFamily.KoalaFlagship));
            Assert.False(BinauralInstrumentBuilder.AreProductFamiliesCompatible(ProductFamily.IX, ProductFamily.LX));
            Assert.False(BinauralInstrumentBuilder.AreProductFamiliesCompatible(ProductFamily.AUTOMATION_MINI, ProductFamily.AUTOMATION_LITE));
            Assert.False(BinauralInstrumentBuilder.CanCreateBinauralInstrument(null, Aid()));
        }
    }
}
