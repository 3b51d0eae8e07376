using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
	/// <summary>
	/// The standby (mute) indicator factory that the Pig families (Zenrovio.Hia.Audiology.Instrument.Pig) override; like the other
	/// indicator factories it registers the indicator only when its enabled adjustment exists.
	/// </summary>
	public abstract partial class TatraInstrumentBuilder
	{
		protected virtual void AddStandbyIndicatorToIndicatorManager(IAudiologyInstrument ai)
		{
			if (ai.Adjustments["StandbyBeepTonesEnabled"] != null)
			{
				ai.IndicatorMgr.Indicators.Add(IndicatorID.Standby, new StandbyIndicator(ai.Adjustments["StandbyBeepTonesEnabled"], ai.Adjustments["StandbyBeepTonesLevel"], ai.Adjustments["StandbyBeepTonesFrequency"], null));
			}
		}
	}
}
