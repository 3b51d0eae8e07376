/*
 * Counseling-only recommendation for one memory: it fires when the memory has no
 * MachineNoiseGainReduction adjustment, its environment is not gymnasium, restaurant/party, coil
 * or outdoors, and machine noise makes up more than 5% of its logged time. Applying it changes
 * nothing.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
	#region MachineNoiseUpgradeRecommendation

	public class MachineNoiseUpgradeRecommendation : MemoryRecommendationBase
	{

		IAdjustment _machineNoiseAdj;
		IDataLogMemoryV1 _dataLogMemory;

		public MachineNoiseUpgradeRecommendation(IAudiologyInstrument audiologyInstrument,
			IDataLogV1 dataLog,
			int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex)
		{
			_Category = RecommendationBase.RecommendationCategoryForMemoryIndex(memoryIndex) | RecommendationCategory.DataLog |
						RecommendationCategory.Counseling;

			_dataLogMemory = DataLog.GetDataLogMemory(MemoryType);

			_machineNoiseAdj = AudiologyInstrument.GetMemory(MemoryIndex).Adjustments["MachineNoiseGainReduction"];

			_Counseling = true;
		}

		public override void ReevaluateRecommendation()
		{
			var mem = AudiologyInstrument.GetMemory(MemoryIndex);
            // The share must be strictly above 0.05: exactly 0.05 fails and 0.06 passes. With a
            // missing adjustment the check is cut short only when the adjustment exists.
            ConditionMet = _machineNoiseAdj == null
                && mem.MemoryEnvironment != MemoryEnvironment.Gymnasium
                && mem.MemoryEnvironment != MemoryEnvironment.RestaurantParty
                && !CommonAdjustmentFunctions.IsCoilMemoryEnvironment(mem.MemoryEnvironment)
                && mem.MemoryEnvironment != MemoryEnvironment.Outdoors
                && _dataLogMemory.EnvironmentPercentage[EnvironmentType.MachineNoise] > 0.05;
		}

		public override void ApplyRecommendation()
		{
			; // Empty Method - This is a counseling recommendation only.
		}

		public override string DisplayText
		{
			// The memory is shown one-based, so index 0 appears as memory 1.
			get { return string.Format(System.Globalization.CultureInfo.CurrentCulture,
				AudiologyTranslator.GetString(AudiologyStringKeys.dataLogMemoryMachineNoiseCounseling),
				MemoryIndex + 1); }
		}
	}

	#endregion
}
