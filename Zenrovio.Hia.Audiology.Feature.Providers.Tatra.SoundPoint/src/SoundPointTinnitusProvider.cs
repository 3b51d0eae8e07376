/*
 * SoundPoint provider for tinnitus. It allows only memories that are enabled and have their
 * tinnitus stimulus enabled, picks a preset folder based on the firmware version, and builds the
 * tinnitus feature controller and constraint enforcer for the current memory. The enforcer takes
 * the interpolation generator's parameter maps and firmware memory, so that generator must exist
 * before GetConstraintEnforcer is called.
 */
using System.Diagnostics.CodeAnalysis;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public abstract class SoundPointTinnitusProvider : SoundPointProviderBase, ISoundPointTinnitusProvider
	{
		protected SoundPointTinnitusProvider(HIAInstrument instrument, IAudiologyProviderFactory inProviderFactory, TinnitusFeatureSupportToken featureSupportToken) :
			base(instrument, inProviderFactory, featureSupportToken) { }

		public override bool IsMemoryAllowedForSoundPoint(int memIndex)
		{
			var tinnitusFeature = _hiaInstrument.GetFeature<ITinnitusFeature>();

			bool memEnabled = _hiaInstrument.GetMemory(memIndex).Enabled;
			// Because of short-circuit evaluation, the tinnitus memory controller is only queried
			// when the memory itself is enabled.
			return memEnabled && tinnitusFeature.GetMemoryController(memIndex).StimulusEnabled;
		}

		public override bool IsTinnitusSoundPoint { get { return true; } }

		/// <summary>
		/// Firmware at or above Definition.Firmware.App puts "SubjectiveSpace-" plus the product
		/// tier in front of "SubjectiveSpaceTargets-Tinnitus"; older firmware uses the targets
		/// folder alone.
		/// </summary>
		public override string GetPresetFolder()
		{
			string presetFolder = "";
			if (_hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Definition.Firmware.App))
			{
				presetFolder = @"SubjectiveSpace-" + _hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.Tier() + @"\";
			}

			// For example, on newer firmware with tier T the result is
			// "SubjectiveSpace-T\SubjectiveSpaceTargets-Tinnitus".
			presetFolder += @"SubjectiveSpaceTargets" + GetFolderPathSuffix();
			return presetFolder;
		}

		protected override string GetFolderPathSuffix() { return @"-Tinnitus"; }

		protected override ISoundPointFeatureController GetFeatureController()
		{
			var tinnitusFeatureController = new SoundPointTinnitusFeatureController();
			// The controller is bound to the memory index that is current at the time of this
			// call.
			tinnitusFeatureController.Init(_hiaInstrument, FittingVariableProvider.CurrentMemoryIndex, IsTinnitusSoundPoint);
			return tinnitusFeatureController;
		}

		protected override ISoundPointConstraintEnforcer GetConstraintEnforcer()
		{
			// Built for the same current memory index that the firmware memory passed to
			// Initialize below is derived from.
			var tatraConstraintEnforcewer = new SoundPointTinnitusConstraintEnforcer(_hiaInstrument, FittingVariableProvider.CurrentMemoryIndex);

			// The enforcer works on the same parameter maps and channel count that the
			// interpolation generator copies.
			tatraConstraintEnforcewer.Initialize(_interpolationGenerator.HardCodedParameterIdentifiers, MaxChannels, _interpolationGenerator.GetFirmwareMemory(FittingVariableProvider.CurrentMemoryIndex));
			return tatraConstraintEnforcewer;
		}
	}
}
