using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.BestFit
{
	/// <summary>
	/// Best fit of the Tatra families with three gain controls (G-Soft, G-Average, G-Loud): the
	/// bands are matched to the soft target, the G-Average to the average target and the G-Loud
	/// to the loud target, as often as <see cref="ShouldFineTuneTwice"/> says; then the max
	/// output to the UCL when the preferences include it.
	/// </summary>
	public abstract class Tatra3GainControlBestFitService : TatraBestFitService
	{
		protected Tatra3GainControlBestFitService()
			: base()
		{
		}

		protected override void MatchResponseToTarget(bool isLinearTarget, Target target, BestFitPreferences bestFitPref, IAudiologyInstrument instrument, int memory, Curve[] targetCurves, double userGain, AudiogramCurve otherSideACAudiogramCurve, bool use2CCGainTargetToMatch, bool isSwapFit = false)
		{
			int passes = ShouldFineTuneTwice() ? 2 : 1;
			for (int pass = 0; pass < passes; pass++)
			{
				FineTuneBands(instrument, memory, targetCurves[Constants.SOFT_LEVEL_INDEX], Constants.SOFT_LEVEL_INDEX);
				FineTuneGain(instrument, memory, targetCurves[Constants.AVERAGE_LEVEL_INDEX], "GAverage", Constants.AVERAGE_LEVEL_INDEX);
				FineTuneGain(instrument, memory, targetCurves[Constants.LOUD_LEVEL_INDEX], "GLoud", Constants.LOUD_LEVEL_INDEX);
			}

			if (bestFitPref.IncludeMaxOutput && targetCurves.Length > Constants.MAX_LEVEL_INDEX)
			{
				TatraFineTuneMaxOutput(instrument, targetCurves[Constants.MAX_LEVEL_INDEX], memory, isSwapFit);
			}
		}

		/// <summary>
		/// Matches the channel adjustment named adjName of every channel to the target of the
		/// given model curve (average or loud).
		/// </summary>
		protected abstract void FineTuneGain(IAudiologyInstrument ai, int memoryIndex, Curve targetCurve, string adjName, int modelCurveIndex);

		/// <summary>
		/// Matches the bands of the memory to the target of the given level.
		/// </summary>
		protected abstract void FineTuneBands(IAudiologyInstrument ai, int memoryIndex, Curve targetCurve, int levelIndex);

		/// <summary>
		/// True runs the gain matching twice, so that each control is matched again after the
		/// others moved.
		/// </summary>
		protected virtual bool ShouldFineTuneTwice()
		{
			return true;
		}
	}
}
