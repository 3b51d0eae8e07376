using System;
using System.Collections;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
	/// <summary>
	/// Holds the data-log recommendations of one instrument: the family managers add one set of
	/// rules per memory, and the manager evaluates, ranks and applies them by category.
	/// </summary>
	public abstract class RecommendationsManager : IRecommendationsManager
	{
		protected readonly ArrayList _recommendationsArray = new ArrayList();
		/// <summary>The disable-memory rules, also held in _recommendationsArray.</summary>
		protected readonly List<DisableMemoryRecommendation> disableMemoryRecommendations = new List<DisableMemoryRecommendation>();
		protected readonly IDataLogV1 _dataLog;

		public event EventHandler RecommendationsChanged;

		protected RecommendationsManager(IAudiologyInstrument audiologyInstrument, IDataLog dataLog)
			: this(audiologyInstrument, dataLog, MemoryType.AllMemories)
		{
		}

		/// <summary>
		/// Adds the rules of every memory, or of the one memory given.
		/// </summary>
		protected RecommendationsManager(IAudiologyInstrument audiologyInstrument, IDataLog dataLog, MemoryType memoryType)
		{
			_dataLog = (IDataLogV1)dataLog;
			for (int memoryIndex = 0; memoryIndex < audiologyInstrument.Memories.Count; memoryIndex++)
			{
				if (memoryType == MemoryType.AllMemories || (int)memoryType == memoryIndex)
				{
					AddMemoryRecommendations(audiologyInstrument, memoryIndex);
				}
			}
		}

		/// <summary>Adds the rules of one memory to _recommendationsArray.</summary>
		protected abstract void AddMemoryRecommendations(IAudiologyInstrument audiologyInstrument, int memoryIndex);

		/// <summary>
		/// Re-evaluates every rule and returns those met in the given category, highest ranked
		/// first. A memory whose disable rule is met gets no other rule.
		/// </summary>
		public ArrayList GetRecommendations(RecommendationCategory recommendationCategory)
		{
			foreach (RecommendationBase recommendation in _recommendationsArray)
			{
				recommendation.ReevaluateRecommendation();
			}
			ArrayList result = new ArrayList();
			foreach (RecommendationBase recommendation in _recommendationsArray)
			{
				if (recommendation.ConditionMet && (recommendation.Category & recommendationCategory) != 0 && !IsInDisabledMemory(recommendation))
				{
					result.Add(recommendation);
				}
			}
			result.Sort();
			return result;
		}

		/// <summary>Applies the checked rules met in the given category.</summary>
		public void ApplyRecommendations(RecommendationCategory recommendationCategory)
		{
			foreach (RecommendationBase recommendation in GetRecommendations(recommendationCategory))
			{
				if (recommendation.Checked)
				{
					recommendation.ApplyRecommendation();
				}
			}
			OnRecommendationsChanged();
		}

		/// <summary>No rule of this manager resets the data log.</summary>
		public bool DataLogResetRecommendationIsChecked()
		{
			return false;
		}

		/// <summary>Re-evaluates every rule on the cleared log and tells the listeners.</summary>
		public void UpdateRecommendationsForDataLogReset()
		{
			foreach (RecommendationBase recommendation in _recommendationsArray)
			{
				recommendation.ReevaluateRecommendation();
			}
			OnRecommendationsChanged();
		}

		private bool IsInDisabledMemory(RecommendationBase recommendation)
		{
			MemoryRecommendationBase memoryRecommendation = recommendation as MemoryRecommendationBase;
			if (memoryRecommendation == null || recommendation is DisableMemoryRecommendation)
			{
				return false;
			}
			foreach (DisableMemoryRecommendation disable in disableMemoryRecommendations)
			{
				if (disable.MemoryIndex == memoryRecommendation.MemoryIndex && disable.ConditionMet)
				{
					return true;
				}
			}
			return false;
		}

		protected virtual void OnRecommendationsChanged()
		{
			RecommendationsChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
