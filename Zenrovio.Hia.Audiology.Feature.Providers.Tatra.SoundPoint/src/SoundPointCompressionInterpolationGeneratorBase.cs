using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    /// <summary>
    /// Trains the SoundPoint interpolation from the gain targets' compression (gain) offsets: each target is applied
    /// to a clone of the instrument by the snapshot generator that fits the current memory (dual compression when the
    /// memory has it), its parameters become one column of the matrix and the distances between targets its weights.
    /// </summary>
    internal abstract class SoundPointCompressionInterpolationGeneratorBase : InterpolationGenerator, IInterpolationGenerator
    {
        private readonly IAudiologyProviderFactory _providerFactory;

        protected SoundPointCompressionInterpolationGeneratorBase(HIAInstrument hiaInstrument, IAudiologyProviderFactory providerFactory, ISoundPointProvider soundPointProvider)
            : base(hiaInstrument, soundPointProvider, providerFactory)
        {
            _providerFactory = providerFactory;
            GainTargetProvider = soundPointProvider.GetProvider<ISoundPointGainTargetProvider>();
        }

        public abstract MemoryTypeID RegisterMemoryTypeID { get; }

        private ISoundPointGainTargetProvider GainTargetProvider { get; set; }

        public void TrainPresets(IParameterValueMatrixSerializer matrix)
        {
            // Targets are applied to a clone, so the live instrument keeps its settings.
            var clonedInstrument = (HIAInstrument)_hiaInstrument.Clone();
            var generator = CreateParameterSnapshotGenerator();
            generator.Init(_hiaInstrument);

            var currentMemory = FittingVariableProvider.CurrentMemoryIndex;
            int q = 0;
            foreach (SoundPointGainTargetData gainTarget in GainTargetProvider.GainTargets)
            {
                generator.GenerateResponseInClonedInstrument(clonedInstrument, gainTarget);
                gainTarget.CaptureInstrumentStates_Debug(clonedInstrument, currentMemory);
                matrix.AddToParameterValueInterpolationTable(clonedInstrument, GetFirmwareMemory(currentMemory), HardCodedParameterIdentifiers, SoundPointProvider.MaxChannels);
                matrix.StoreParametersIntoP(q);
                int otherQ = 0;
                foreach (SoundPointGainTargetData otherGainTarget in GainTargetProvider.GainTargets)
                {
                    matrix.StoreWeights(q, otherQ, otherGainTarget.DistanceFrom(gainTarget.RelativePoint));
                    otherQ++;
                }
                q++;
                generator.Reset(clonedInstrument);
            }
            generator.UnInit();
            matrix.Train();
        }

        private IParameterSnapshotGenerator CreateParameterSnapshotGenerator()
        {
            if (_providerFactory.GetAudiologyProvider<IDualCompressionStateProvider>().IsDualCompressionAvailable(FittingVariableProvider.CurrentMemoryIndex))
            {
                return new DualCompressionAdjustmentParameterSnapshotGenerator(SoundPointProvider, _providerFactory);
            }
            return new AdjustmentParameterSnapshotGenerator(SoundPointProvider, _providerFactory);
        }
    }
}
