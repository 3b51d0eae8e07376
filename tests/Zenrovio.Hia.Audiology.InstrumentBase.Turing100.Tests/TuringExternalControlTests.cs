using System;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Tests
{
    public class TuringExternalControlTests
    {
        /// <summary>A Turing-based instrument holding only its fitting data area and the HIA tapers.</summary>
        private sealed class TuringInstrument : HIAInstrument
        {
            public TuringInstrument(IFittingMda fittingMda) : base(Definition())
            {
                m_memories = new Memories();
                SetFittingMDA(fittingMda);
                TaperLookup = new HIATaperLookup();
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

        private static HIATuringTruLinkEnabled TruLinkOn(IFittingMda fittingMda)
        {
            var truLink = new HIATuringTruLinkEnabled();
            truLink.SetParentInstrumentOnBaseClass(new TuringInstrument(fittingMda));
            return truLink;
        }

        [Fact]
        public void TruLinkOffersTinnitusLevelControlOnlyWhileTinnitusIsOnInAnyMemory()
        {
            var tinnitusOn = (IFittingMdaV6)FittingMdaBase.CreateNewV6();
            tinnitusOn.IsTinnitusEnabledInAnyMemory = true;
            var truLink = TruLinkOn(tinnitusOn);

            Assert.True(truLink.IsTinnitusLevelControlEnabled);
            Assert.False(TruLinkOn(FittingMdaBase.CreateNewV6()).IsTinnitusLevelControlEnabled);

            // Turing always offers the mute toggle and could offer tinnitus control, unlike the HIA base.
            Assert.True(truLink.IsMuteToggleEnabled);
            Assert.True(truLink.CouldTinnitusLevelControlBeEnabled);
            Assert.False(new HIATruLinkEnabled().IsMuteToggleEnabled);
        }

        [Fact]
        public void AnOlderFittingDataAreaCountsAsTinnitusOff()
        {
            Assert.False(TruLinkOn(new Mock<IFittingMdaV1>().Object).IsTinnitusLevelControlEnabled);
        }
    }
}
