/*
 * Mobile Tesla interpolator whose saved-matrix start first loads the strategy from the given
 * matrices, then has the sound point provider apply its firmware extension, and finally updates
 * the subjective space register parameters in the current memory.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	internal class MobileTeslaSoundPointInterpolator : TeslaSoundPointInterpolator
	{
		public MobileTeslaSoundPointInterpolator(HIAInstrument inHIAInstrument, IAudiologyProviderFactory providerFactory, ISoundPointProvider soundPointProvider)
			: base(inHIAInstrument, providerFactory, soundPointProvider)
		{
		}

		public override void Initialize(IRetrievedMatrices savedMatrices)
		{
			_strategy.Init(savedMatrices);
			SoundPointProvider.ApplyFirmwareExtension();
			_presetGenerator.UpdateSubjectiveSpaceRegisterParametersInCurrentMemory();
		}
	}
}
