/*
 * Constraint enforcer for tinnitus memory. It applies only the base parameter-definition range
 * check, with a 0.001 tolerance, and caches no TK values.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	internal class SoundPointTinnitusConstraintEnforcer : SoundPointConstraintEnforcer
	{
		public SoundPointTinnitusConstraintEnforcer(HIAInstrument hiaInst, int memoryIndex) :
			base(hiaInst, memoryIndex) { }

		protected override double ParamRangeEpsilon { get { return .001; } }

		protected override void EnforceRules()
		{
			EnforceParamDefRange();
		}

		protected override void CacheTKValues(MemoryTypeID memory)
		{
		}
	}
}
