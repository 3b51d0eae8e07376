/*
 * Supplies the SoundPoint compression provider that MEF exports for Tesla instruments, derived
 * from the Tatra provider. Every collaborator factory is overridden to return the Tesla variant,
 * and the channel count is fixed at 24. The firmware extension step is suppressed, and memories
 * are filtered by state before SoundPoint may use them. The preset folder places the Tatra folder
 * name under a tier-specific folder.
 */
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    [Export(typeof(IAudiologyInstrumentProvider<TeslaInstrument>))]
    internal class TeslaSoundPointCompressionProvider : TatraSoundPointCompressionProvider, IAudiologyInstrumentProvider<TeslaInstrument>
    {
        [ImportingConstructor]
        public TeslaSoundPointCompressionProvider(HIAInstrument instrument, IAudiologyProviderFactory inProviderFactory, SoundPointFeatureSupportToken featureSupportToken
            )
            : base(instrument, inProviderFactory, featureSupportToken)
        {
        }
        
        public override void ApplyFirmwareExtension()
        {
            // Since the base is doing this we are overriding here and doing nothing
        }

        /// <summary>
        /// This count is passed to the constraint enforcer's Initialize below, and it matches the
        /// 24 entries of the enforcer's channel list.
        /// </summary>
        public override int MaxChannels 
	    { 
            get 
            {
                return 24;
            }
	    }

        public override bool IsMemoryAllowedForSoundPoint(int memIndex)
        {
            IMemory memory = _hiaInstrument.GetMemory(memIndex);

            // A memory qualifies only when it is enabled, its environment is not Locked and its
            // mic mode is not AudioStreaming. Failing any one of these excludes it.
            return memory.Enabled && memory.MemoryEnvironment != MemoryEnvironment.Locked && memory.MicMode != MicMode.AudioStreaming;
        }

        public override bool DoesProductFamilySupportSoundPoint
        {
            get
            {
                return true;
            }
        }

        protected override ISoundPointGainTargetProvider GetGainTargetReader()
        {
            return new TeslaGainTargetReader(this, _providerFactory);
        }

        protected override ISoundPointFeatureController GetFeatureController()
        {
            var featureController = new TeslaSoundPointFeatureController();
            featureController.Init(_hiaInstrument, FittingVariableProvider.CurrentMemoryIndex, IsTinnitusSoundPoint);
            return featureController;
        }

        protected override IParameterValueMatrixSerializer GetInterpolator()
        {
            return new TeslaSoundPointInterpolator(_hiaInstrument, _providerFactory, this);
        }

        protected override IInterpolationGenerator CreateInterpolationGenerator(IAudiologyProviderFactory providerFactory)
        {
            // Builds the Tesla generator, whose HardCodedParameterIdentifiers and firmware memory
            // feed the enforcer created in GetConstraintEnforcer.
            return new TeslaCompressionInterpolatonGenerator(_hiaInstrument, _providerFactory, this);
        }

        protected override ISoundPointConstraintEnforcer GetConstraintEnforcer()
        {
            // As in the Tatra provider, this reads _interpolationGenerator, so the generator must
            // already be created.
            var constraintEnforcer = new TeslaSoundPointCompressionConstraintEnforcer(_hiaInstrument, FittingVariableProvider.CurrentMemoryIndex);
            constraintEnforcer.Initialize(_interpolationGenerator.HardCodedParameterIdentifiers, MaxChannels, _interpolationGenerator.GetFirmwareMemory(FittingVariableProvider.CurrentMemoryIndex));
            return constraintEnforcer;
        }

        public override string GetPresetFolder()
        {
            // For example, a tier value T gives SubjectiveSpace-T\SubjectiveSpaceTargets followed
            // by the base suffix.
            return "SubjectiveSpace-" + _hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.Tier() + "\\" + base.GetPresetFolder();
        }
    }
}
