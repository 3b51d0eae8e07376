using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
	/// <summary>
	/// The HIA builder members that the Tatra base gives each family that does not override them:
	/// the Tatra instrument, memory, channel, model adapter and taper lookup, and the crossover
	/// table of the Tatra DSP layout.
	/// </summary>
	public abstract partial class TatraInstrumentBuilder
	{
		protected override HIAInstrument CreateInstrumentObject(AudiologyInstrumentDefinition definition)
		{
			return new TatraInstrument(definition);
		}

		protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
		{
			return new TatraMemory();
		}

		protected override HIAChannel CreateChannel(IAudiologyInstrument ai)
		{
			return new TatraPlatformChannel(ai.Definition);
		}

		public override HIAModelAdapter GetModelAdaptor(HIAInstrument hiaInstrument)
		{
			return new TatraPlatformModelAdaptor(hiaInstrument);
		}

		public override HIATaperLookup GetTaperLookup()
		{
			return new TatraTaperLookup();
		}

		/// <summary>
		/// The 16 Tatra DSP channels of <see cref="TatraInstrument.GetDSPChannelFromFrequency"/>,
		/// 500 Hz wide around multiples of 500. A new array is built on every access.
		/// </summary>
		protected override HIAChannelFrequency[] CrossoverFrequencies
		{
			get
			{
				return new HIAChannelFrequency[]
				{
					// Below 250 Hz is DSP channel 0; the inner edges are the odd multiples of 250.
					new HIAChannelFrequency(0, 250,     0),
					new HIAChannelFrequency(250, 750,   1),
					new HIAChannelFrequency(750, 1250,  2),
					new HIAChannelFrequency(1250, 1750, 3),
					new HIAChannelFrequency(1750, 2250, 4),
					new HIAChannelFrequency(2250, 2750, 5),
					new HIAChannelFrequency(2750, 3250, 6),
					new HIAChannelFrequency(3250, 3750, 7),
					new HIAChannelFrequency(3750, 4250, 8),
					new HIAChannelFrequency(4250, 4750, 9),
					new HIAChannelFrequency(4750, 5250, 10),
					new HIAChannelFrequency(5250, 5750, 11),
					new HIAChannelFrequency(5750, 6250, 12),
					new HIAChannelFrequency(6250, 6750, 13),
					new HIAChannelFrequency(6750, 7250, 14),
					// 7250 Hz and above is DSP channel 15, up to the 8000 Hz Tatra firmware bandwidth.
					new HIAChannelFrequency(7250, 8000, 15)
				};
			}
		}

		/// <summary>
		/// The Tatra families keep the HIA base's Expansion adjustment, and the HIA builder allows
		/// only one of Expansion and QuietGainReduction: a family that takes quiet gain reduction
		/// overrides both.
		/// </summary>
		protected override HIAExpansionAdjustment CreateQuietGainReduction()
		{
			return null;
		}

		protected override HIADynDirTransitionStep CreateHIADynDirTransitionStep(IAudiologyInstrument ai)
		{
			return new HIADynDirTransitionStep();
		}
	}
}
