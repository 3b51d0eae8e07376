/*
 * Builds the per-memory list of data-log recommendations for Tesla instruments by overriding the
 * hook the Tatra manager uses for each memory; both constructors only forward their arguments.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Datalog
{
	public class TeslaRecommendationsManager : TatraRecommendationsManager
	{
		public TeslaRecommendationsManager(
				IAudiologyInstrument audiologyInstrument,
				IDataLog dataLog)
				: base(audiologyInstrument, dataLog)
		{ }

		public TeslaRecommendationsManager(
				IAudiologyInstrument audiologyInstrument,
				IDataLog dataLog,
				MemoryType memoryType)
				: base(audiologyInstrument, dataLog, memoryType)
		{ }

		/// <summary>
		/// Appends a fixed set of recommendation objects for one memory index to
		/// _recommendationsArray in the order written; most are Tesla subclasses, while the
		/// quiet-activation rule is the Tatra class reused unchanged.
		/// </summary>
		protected override void AddMemoryRecommendations(IAudiologyInstrument audiologyInstrument, int memoryIndex)
		{
			_recommendationsArray.Add(new TeslaIncreaseOverallGainRecommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TeslaDecreaseOverallGainRecommendation(audiologyInstrument, _dataLog, memoryIndex));


			// The same disable-memory instance goes into both disableMemoryRecommendations and
			// _recommendationsArray, so changes made through one list are seen through the other.
			DisableMemoryRecommendation teslaRecommendation = 
				new TeslaDisableMemoryRecommendation(audiologyInstrument, _dataLog, memoryIndex);
			 
			disableMemoryRecommendations.Add(teslaRecommendation);
			_recommendationsArray.Add(teslaRecommendation);

			// These two constructors take IDataLogV2, and the explicit cast throws
			// InvalidCastException if the manager's data log does not implement it.
			_recommendationsArray.Add(new TeslaSMNRActivationRecommendation(audiologyInstrument, (IDataLogV2)_dataLog, memoryIndex));
			_recommendationsArray.Add(new TatraQuietActivationRecommendation(audiologyInstrument, (IDataLogV2)_dataLog, memoryIndex));

			_recommendationsArray.Add(new TeslaWindNoiseActivationRecommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TeslaWindNoiseToLevel2Recommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TeslaWindNoiseToLevel3Recommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TeslaWindNoiseToLevel4Recommendation(audiologyInstrument, _dataLog, memoryIndex));

			_recommendationsArray.Add(new TeslaMachineNoiseActivationRecommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TeslaMachineNoiseToLevel2Recommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TeslaMachineNoiseToLevel3Recommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TeslaMachineNoiseToLevel4Recommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TeslaIncreaseMusicStrengthRecommendation(audiologyInstrument, _dataLog, memoryIndex));
		}
	}
}
