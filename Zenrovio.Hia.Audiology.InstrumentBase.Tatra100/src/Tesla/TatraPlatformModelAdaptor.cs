using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
	/// <summary>
	/// Model adapter that the Tatra builder gives families without an adapter of their own. It takes
	/// the Tatra adapter's model settings.
	/// </summary>
	public class TatraPlatformModelAdaptor : TatraModelAdaptor
	{
		public TatraPlatformModelAdaptor(HIAInstrument ai)
			: base(ai)
		{
		}

		/// <summary>
		/// The maximum acoustic gain of a memory: the 2cc gain of the model with no input
		/// stimulus, over the modelled response frequencies, copied onto the curve's frequencies.
		/// </summary>
		public override void GetMaxAcousticGain(int memoryIndex, Curve curve)
		{
			// One input level is enough: with no stimulus only the gain ceiling is computed.
			int[] inputStimuli = { 0 };

			ModelCalculation maxGainCalculation = new ModelCalculation(m_hiaInstrument.Model,
				AudiologyModelCalculationType.AcousticOutput, ModelConsumerType.Display, memoryIndex, inputStimuli)
			{
				Frequencies = m_hiaInstrument.Model.FrequencySetProvider.ModeledResponseFrequencies,
				OutputFrequencies = curve.Keys.ToArray(),
				InputStimulus = InputStimulus.Undefined,
				Coupler = Coupler.TwoCC,
				ViewMode = ViewMode.Gain
			};
			curve.Copy(maxGainCalculation.CalculateSingleResult().GetResult(), InterpolationType.CompleteHearingLoss);
		}
	}
}
