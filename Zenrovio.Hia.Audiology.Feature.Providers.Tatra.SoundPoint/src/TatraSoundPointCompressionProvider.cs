/*
 * Supplies the SoundPoint compression provider that MEF exports for Tatra instruments, built on
 * SoundPointProviderBase. Each protected factory method returns a Tatra collaborator (gain target
 * reader, feature controller, interpolator, interpolation generator, constraint enforcer) wired to
 * the same instrument and provider factory. The feature controller and the constraint enforcer are
 * given the memory index that is current when they are created. ApplyFirmwareExtension extends the
 * instrument's firmware data with a subjective-space definition. The constraint enforcer is seeded
 * from the interpolation generator, so the generator must exist before the enforcer is requested.
 */
using System.ComponentModel.Composition;
using System.IO;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    [Export(typeof(IAudiologyInstrumentProvider<TatraInstrument>))]
    internal class TatraSoundPointCompressionProvider : SoundPointProviderBase, ISoundPointCompressionProvider, IAudiologyInstrumentProvider<TatraInstrument>
    {
        [ImportingConstructor]
        public TatraSoundPointCompressionProvider(HIAInstrument instrument, IAudiologyProviderFactory inProviderFactory, SoundPointFeatureSupportToken featureSupportToken
            )
            : base(instrument, inProviderFactory, featureSupportToken)
        {
        }

        /// <summary>
        /// Custom logic to apply any change to the firmware definition
        /// If the productvariant does not support fitting
        /// Or the fitting file does not exist in the folder, let it fail at runtime
        /// </summary>
        public override void ApplyFirmwareExtension()
        {
            string subjectiveSpaceFirmwareDefinitionFileName = Path.Combine(SDKAppSettings.ConfigPath, "Tatra1_Etna1_0_0_SubjectiveSpace.fwdef");
            string encryptedSubjectiveSpaceFirmwareDefinitionFileName = Path.Combine(SDKAppSettings.ConfigPath, "Tatra1_Etna1_0_0_SubjectiveSpace.fwdef.enc");

            // Nothing is appended unless the instrument definition supports SubjectiveSpace.
            if (_hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SubjectiveSpace))
            {
                // When the firmware config entry names no subjective-space definition, a file from
                // the config folder is used instead. Otherwise the entry's own definition is
                // appended.
                if (_hiaInstrument.FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.SubjectiveSpaceFirmwareDefinition == null)
                {
                    // If either the plain or the .enc file exists, the plain .fwdef path is passed
                    // on. If neither exists, the step is skipped without an error.
                    if (File.Exists(subjectiveSpaceFirmwareDefinitionFileName) || File.Exists(encryptedSubjectiveSpaceFirmwareDefinitionFileName))
                    {
                        FirmwareDataBuilder.AppendToFirmwareDefinition(_hiaInstrument.FirmwareData, subjectiveSpaceFirmwareDefinitionFileName);
                    }
                }
                else
                {
                    FirmwareDataBuilder.AppendToFirmwareDefinition(_hiaInstrument.FirmwareData, _hiaInstrument.FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.SubjectiveSpaceFirmwareDefinition);
                }
            }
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
            return new TatraGainTargetReader(this, _providerFactory);
        }
        protected override ISoundPointFeatureController GetFeatureController()
        {
            var featureController = new TatraSoundPointFeatureController();
            // The current memory index is read once here and passed as an int, together with the
            // tinnitus flag.
            featureController.Init(_hiaInstrument, FittingVariableProvider.CurrentMemoryIndex, IsTinnitusSoundPoint);
            return featureController;
        }

        protected override IParameterValueMatrixSerializer GetInterpolator()
        {
            return new TatraSoundPointInterpolator(_hiaInstrument, _providerFactory, this);
        }

        protected override IInterpolationGenerator CreateInterpolationGenerator(IAudiologyProviderFactory providerFactory)
        {
            return new TatraCompressionInterpolatonGenerator(_hiaInstrument, _providerFactory, this);
        }

        protected override ISoundPointConstraintEnforcer GetConstraintEnforcer()
        {
            var constraintEnforcer = new TatraSoundPointCompressionConstraintEnforcer(_hiaInstrument, FittingVariableProvider.CurrentMemoryIndex);
            // This reads _interpolationGenerator, so CreateInterpolationGenerator must already
            // have run. The enforcer receives the generator's gain/ratio pairs, MaxChannels and
            // the firmware memory for the current memory index.
            constraintEnforcer.Initialize(_interpolationGenerator.HardCodedParameterIdentifiers, MaxChannels, _interpolationGenerator.GetFirmwareMemory(FittingVariableProvider.CurrentMemoryIndex));
            return constraintEnforcer;
        }

        public override string GetPresetFolder()
        {
            // Returns SubjectiveSpaceTargets followed by the base suffix.
            // TeslaSoundPointCompressionProvider prefixes this result with a tier folder.
            return "SubjectiveSpaceTargets" + GetFolderPathSuffix();
        }
    }
}
