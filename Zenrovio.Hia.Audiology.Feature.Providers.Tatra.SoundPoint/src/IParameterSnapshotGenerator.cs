/*
 * The shown caller runs Init, then GenerateResponseInClonedInstrument and Reset on one cloned
 * instrument for each gain target, then UnInit.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint;

internal interface IParameterSnapshotGenerator
{
	void Init(HIAInstrument hiaInstrument);

	void GenerateResponseInClonedInstrument(HIAInstrument clonedInstrument, SoundPointGainTargetData presetContext);

	void Reset(HIAInstrument clonedInstrument);

	void UnInit();

	bool HandlesDualCompression { get; }
}
