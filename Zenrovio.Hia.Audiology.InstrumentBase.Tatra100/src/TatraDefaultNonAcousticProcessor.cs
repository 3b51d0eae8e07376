/*
 * Runs the default non-acoustic step by passing the master memory and its own environment to the
 * special-target rationale processing, with no other work.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.NonAcoustic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
	internal class TatraDefaultNonAcousticProcessor : INonAcousticProcessor
	{
		public void DoNonAcousticProcessing(IMemory masterMemory)
		{
			SpecialTargetMatchProcessor.DoProcessingForSpecialTargetRationales(masterMemory, masterMemory.MemoryEnvironment, false);
		}
	}
}
