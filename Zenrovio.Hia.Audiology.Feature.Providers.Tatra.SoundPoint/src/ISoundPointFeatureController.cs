/*
 * Declares a controller, initialized for an instrument memory with a tinnitus flag, that applies
 * or reverts its feature changes.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint;

public interface ISoundPointFeatureController
{
	void Init(IAudiologyInstrument hiaInst, int memoryIndex, bool isTinnitusSoundpoint);

	void DoFeatureChanges();

	void UndoFeatureChanges();
}
