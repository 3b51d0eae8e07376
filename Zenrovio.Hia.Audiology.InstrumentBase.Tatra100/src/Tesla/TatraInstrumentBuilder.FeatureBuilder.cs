using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
	/// <summary>
	/// The feature gateway of a Tatra instrument. Each family names the platform whose feature
	/// providers it loads by overriding <see cref="CreateFeatureBuilder"/>; the Tatra base loads only
	/// the generic Tatra providers.
	/// </summary>
	public abstract partial class TatraInstrumentBuilder
	{
		/// <summary>
		/// Creates the feature builder of the instrument; the base gives one with no platform name.
		/// </summary>
		protected virtual ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
		{
			return new TatraInstrumentFeatureBuilder<TatraInstrument>(instrument as TatraInstrument, null);
		}

		/// <summary>
		/// Gives a Tatra instrument its feature builder once its adjustments and memories exist,
		/// unless it already has one.
		/// </summary>
		protected override void AddFeatureAdjustments(IAudiologyInstrument audInst)
		{
			base.AddFeatureAdjustments(audInst);
			if (audInst is TatraInstrument tatraInstrument && tatraInstrument.FeatureBuilder == null)
			{
				tatraInstrument.FeatureBuilder = CreateFeatureBuilder(audInst);
			}
		}
	}
}
