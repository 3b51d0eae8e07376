/*
 * Interpolation generator for three compression parameters, each using the same identifier in
 * memory and register. Both parameterless update methods route through the
 * SubjectiveSpaceRegisterParameters block using the base class copy loops.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	internal class TatraCompressionInterpolatonGenerator : SoundPointCompressionInterpolationGeneratorBase
	{
		public TatraCompressionInterpolatonGenerator(HIAInstrument hiaInstrument, IAudiologyProviderFactory providerFactory, ISoundPointProvider soundPointProvider) :
			base(hiaInstrument, providerFactory, soundPointProvider)
		{
			// These three identifiers are the ones TatraSoundPointCompressionConstraintEnforcer
			// uses as its soft gain, loud gain and compression ratio parameters.
			HardCodedParameterIdentifiers = new List<RegisterMemoryParameterMap>()
			{
				new RegisterMemoryParameterMap(ParamIdentifier.AgrInputKnee),
				new RegisterMemoryParameterMap(ParamIdentifier.AgrHighOutputMid),
				new RegisterMemoryParameterMap(ParamIdentifier.AgrHighKneepoint)
			};
		}

		public override void UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory()
		{
			UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory(RegisterMemoryTypeID);
		}

		public override void UpdateSubjectiveSpaceRegisterParametersInCurrentMemory()
		{
			UpdateSubjectiveSpaceRegisterParametersInCurrentMemory(RegisterMemoryTypeID);
		}

		/// <summary>
		/// Both parameterless overrides pass this block to the base copy methods.
		/// </summary>
		public override MemoryTypeID RegisterMemoryTypeID
		{
			get { return MemoryTypeID.SubjectiveSpaceRegisterParameters; }
		}
	}
}
