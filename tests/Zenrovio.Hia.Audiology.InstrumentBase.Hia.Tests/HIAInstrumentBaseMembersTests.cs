using System;
using System.Collections.Generic;
using System.Linq;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Tests
{
    public class HIAInstrumentBaseMembersTests
    {
        /// <summary>
        /// The smallest family: it answers only what HIAInstrument leaves to every family, and
        /// (like Tatra) keeps the transaction open while it makes follow-up changes at its end.
        /// </summary>
        private sealed class FamilyInstrument : HIAInstrument
        {
            public int SequencesStarted;
            public Action FollowUpAtTransactionEnd;

            public FamilyInstrument(params IMemory[] memories) : base(Definition())
            {
                m_memories = new Memories();
                m_memories.AddRange(memories);
                AdjustmentPositionChangeSequenceStarted += (s, e) => SequencesStarted++;
            }

            public void Register<T>(Func<IInstrumentService> builder) where T : IInstrumentService
            {
                instrumentServiceFactory.Add<T>(builder);
            }

            public int ExclusionCount { get { return m_countCurrentlyInExcludeParametersFromDeserializationTransaction; } }
            public IList<ParamIdentifier> ExcludedParams { get { return m_paramsToExcludeFromDeserializationDuringTransaction; } }
            public IAudiologyInstrument ExclusionSource { get { return m_sourceInstrumentForDeserializationParameterExclusion; } }

            protected override void OnBeginAdjustmentChangeTransaction() { }

            protected override void OnEndAdjustmentChangeTransaction(bool anyAdjustmentActuallyChangedThisSequence)
            {
                if (FollowUpAtTransactionEnd == null) return;
                m_countCurrentlyInAdjustmentsChangeTransaction++;
                try { FollowUpAtTransactionEnd(); }
                finally { m_countCurrentlyInAdjustmentsChangeTransaction--; }
            }

            private static AudiologyInstrumentDefinition Definition()
            {
                var config = new AudiologyInstrumentConfig(ProductFamily.Opal16Instrument, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0);
                return new AudiologyInstrumentDefinition(config, new Mock<IFirmwareConfiguration>().Object,
                    new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket);
            }

            public override IDataLog AttachDataLogToInstrument(IDataLog dataLog) => dataLog;
            public override IDataLog ConstructDataLog(bool useSampleLogData) => null;
            public override IRecommendationsManager ConstructRecommendationsManager(IDataLog dataLog) => null;
            public override IRecommendationsManager ConstructRecommendationsManager(IDataLog dataLog, MemoryType memoryType) => null;
            public override Version GetFirmwareVersion() => new Version();
            public override string Serialize(SerializationType serializationType) => string.Empty;
            protected override string GetFFUPostProcessingFilename() => string.Empty;
            public override void GetRawPlayableRangesForInSituByInstrumentConfig(out Curve upperLimit, out Curve lowerLimit) { upperLimit = lowerLimit = new Curve(); }
            protected override string Reserialize(string serializedData) => serializedData;
            protected override string Serialize(bool serializingFromUndo) => string.Empty;
            protected override void SetThresholdsToDefault(int memoryIndex) { }
        }

        private static IMemory Memory(int index, MemoryEnvironment environment, bool custom = false)
        {
            var memory = new Mock<IMemory>();
            memory.Setup(m => m.MemoryIndex).Returns(index);
            memory.Setup(m => m.MemoryEnvironment).Returns(environment);
            memory.Setup(m => m.IsCustomMemory).Returns(custom);
            return memory.Object;
        }

        [Fact]
        public void StarNormalIsTheFirstNormalMemoryAndIsListedFirst()
        {
            var instrument = new FamilyInstrument(Memory(0, MemoryEnvironment.RestaurantParty), Memory(1, MemoryEnvironment.Music, custom: true),
                Memory(2, MemoryEnvironment.Normal), Memory(3, MemoryEnvironment.Normal));

            Assert.Equal(2, instrument.FindStarNormalMemoryIndex());
            Assert.Equal(new[] { 2, 0, 1, 3 }, instrument.GetAllMemoriesWithStarNormalFirst().Select(m => m.MemoryIndex));
            Assert.Equal(1, instrument.GetCustomMemory().MemoryIndex);

            // Without a Normal memory the first memory stands in; without a custom memory there is none.
            var noNormal = new FamilyInstrument(Memory(1, MemoryEnvironment.Music), Memory(0, MemoryEnvironment.RestaurantParty));
            Assert.Equal(0, noNormal.FindStarNormalMemoryIndex());
            Assert.Null(noNormal.GetCustomMemory());
        }

        [Fact]
        public void FollowUpChangesAtTheEndOfATransactionOpenNoNewSequence()
        {
            var instrument = new FamilyInstrument(Memory(0, MemoryEnvironment.Normal));
            instrument.FollowUpAtTransactionEnd = () =>
            {
                using (instrument.BeginAdjustmentChangeTransaction()) { }
                Assert.True(instrument.CurrentlyInAdjustmentChangeTransaction);
            };

            using (instrument.BeginAdjustmentChangeTransaction()) { }

            Assert.Equal(1, instrument.SequencesStarted);
            Assert.False(instrument.CurrentlyInAdjustmentChangeTransaction);
        }

        [Fact]
        public void ExclusionTransactionIsSeenOnlyWhileOpen()
        {
            var instrument = new FamilyInstrument(Memory(0, MemoryEnvironment.Normal));
            var source = new Mock<IAudiologyInstrument>().Object;
            var excluded = new List<ParamIdentifier> { ParamIdentifier.PairedDeviceType };

            using (instrument.BeginExcludeParametersFromDeserializationTransaction(source, excluded))
            {
                Assert.Equal(1, instrument.ExclusionCount);
                Assert.Same(source, instrument.ExclusionSource);
                Assert.Same(excluded, instrument.ExcludedParams);
            }

            Assert.Equal(0, instrument.ExclusionCount);
            Assert.Null(instrument.ExclusionSource);
        }

        [Fact]
        public void ARegisteredInstrumentServiceIsBuiltOnceAndComesFirst()
        {
            var instrument = new FamilyInstrument(Memory(0, MemoryEnvironment.Normal));
            int built = 0;
            instrument.Register<IInstrumentLockService>(() => { built++; return new Mock<IInstrumentLockService>().Object; });

            var service = instrument.GetInstrumentService<IInstrumentLockService>();

            Assert.NotNull(service);
            Assert.Same(service, instrument.GetInstrumentService<IInstrumentLockService>());
            Assert.Equal(1, built);
            // Nothing registered and no fitting data area: no service.
            Assert.Null(instrument.GetInstrumentService<IReceiverTypeService>());
        }
    }
}
