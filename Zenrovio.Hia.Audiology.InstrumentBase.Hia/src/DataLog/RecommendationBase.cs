/*
 * Forms the base for data-log recommendations. It tracks whether each recommendation's condition
 * is met and whether it is checked, and it raises CheckStateChanged when the check state changes.
 * Recommendations are ordered by a numeric priority through CompareTo. Subclasses supply
 * reevaluation, application, texts, counseling and category. Priority comes from a fixed value per
 * concrete type. A memory factor of 1000 × MemoryIndex is added for the memory-bound types, and an
 * offset of 10000 is added for counseling types.
 */
using System;
using System.Globalization;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    public abstract class RecommendationBase : IRecommendation, IComparable
    {
        private bool _ConditionMet;
        private bool _Checked;

        protected string _displayText = String.Empty;
        protected string _undoText = String.Empty;
        protected bool _Counseling;
        protected RecommendationCategory _Category;

        private readonly IDataLogV1 _DataLog;
        private readonly IAudiologyInstrument _AudiologyInstrument;

        /// <summary>
        /// These types are cached for the subclass tests in CompareTo and GetMemoryFactor.
        /// </summary>
        private readonly Type recommendationsBaseType = typeof(RecommendationBase);
        private readonly Type memoryRecommendationsBaseType = typeof(MemoryRecommendationBase);

        public abstract void ReevaluateRecommendation();
        public abstract void ApplyRecommendation();

        #region Methods

        /// <summary>
        /// Uses the same 0 to 3 mapping as MemoryRecommendationBase, but to a category; any other
        /// index throws.
        /// </summary>
        protected static RecommendationCategory RecommendationCategoryForMemoryIndex(int memoryIndex)
        {
            switch (memoryIndex)
            {
                case 0: return RecommendationCategory.Memory1;
                case 1: return RecommendationCategory.Memory2;
                case 2: return RecommendationCategory.Memory3;
                case 3: return RecommendationCategory.Memory4;
            }
            throw new Exception("Unknown memory index: " + memoryIndex);
        }

        public RecommendationBase(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog)
        {
            _DataLog = dataLog;
            _AudiologyInstrument = audiologyInstrument;
            // _Checked starts false, so this setter always raises the check-state change. No
            // outside handler can be attached yet, but an OnCheckStateChanged override would run
            // before the subclass constructor body.
            Checked = true;
        }

        #endregion

        public event EventHandler CheckStateChanged;

        protected virtual void OnCheckStateChanged(EventArgs e)
        {
            if (CheckStateChanged != null)
                CheckStateChanged(this, e);
        }

        #region PublicProperties

        public bool ConditionMet
        {
            get { return _ConditionMet; }
            // Only a change from not met to met re-checks the recommendation. A change from met to
            // not met leaves Checked as it is.
            set
            {
                bool oldConditionMet = _ConditionMet;
                // set even if it is the same because the recommendation Text, and or category may have changed
                _ConditionMet = value;

                // turn on the check state when we change from not met to met.
                if (!oldConditionMet && _ConditionMet)
                {
                    Checked = true;
                }
            }
        }

        public bool Checked
        {
            get { return _Checked; }
            set
            {
                // Assigning the current value again raises no event.
                if (_Checked != value)
                {
                    _Checked = value;
                    OnCheckStateChanged(EventArgs.Empty);
                }
            }
        }

        public bool Counseling { get { return _Counseling; } }

        public RecommendationCategory Category { get { return _Category; } }

        protected IDataLogV1 DataLog { get { return _DataLog; } }

        protected IAudiologyInstrument AudiologyInstrument { get { return _AudiologyInstrument; } }

        public virtual string DisplayText { get { return _displayText; } }

        public virtual string UndoText { get { return _undoText; } }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Throws if obj is not a RecommendationBase subclass; a null obj fails at GetType. The
        /// result is the difference in priorities, so the lower priority sorts first. For example,
        /// DisableMemoryRecommendation at memory index 2 gives 205 + 2000 = 2205, while
        /// UseAidMoreRecommendation gives 10100, so the disable recommendation comes first. The
        /// other object's own GetPriority is used for its value.
        /// </summary>
        public int CompareTo(object obj)
        {
            Type otherType = obj.GetType();

            if (!otherType.IsSubclassOf(recommendationsBaseType))
            {
                throw new Exception(
                    String.Format(CultureInfo.CurrentCulture,
                                  "invalid type submitted for comparison:{0}", otherType));
            }

            return GetPriority(this, this.GetType()) - ((RecommendationBase)obj).GetPriority(obj, otherType);
        }

        /// <summary>
        /// Gets a factor that should be multiplied by a base priority that accounts for recommendations that
        /// are dependent on one or more memories. 
        /// </summary>
        /// <returns></returns>
        protected int GetMemoryFactor(object recommendationObject, Type type)
        {
            // Types that do not derive from MemoryRecommendationBase get 0; memory-bound types get
            // 0, 1000, 2000 or 3000.
            int memoryFactor = 0;

            if (type.IsSubclassOf(memoryRecommendationsBaseType))
            {
                MemoryRecommendationBase memoryType = (MemoryRecommendationBase)(recommendationObject);
                memoryFactor = 1000 * memoryType.MemoryIndex;
            }

            return memoryFactor;
        }

        /// <summary>
        /// 10000 is above the largest memory-based priority, 270 + 3000, so counseling
        /// recommendations sort after all memory and all-memory ones.
        /// </summary>
        protected int CounselingFactor
        {
            get
            {
                return 10000;
            }
        }

        protected int GetNonMemoryFactor()
        {
            return 7000;
        }

        /// <summary>
        /// Matches exact types only, so a subclass of a listed type falls through to the default of
        /// 11000. The memory factor is computed for every type but is added only in the
        /// memory-specific branches, which gives those a range of 205 to 3270. The all-memories
        /// types get 5200 and 5201, and the counseling types get 10100 to 10175.
        /// </summary>
        protected virtual int GetPriority(object recommendationObject, Type type)
        {
            int counselFactor = this.CounselingFactor;
            int memoryFactor = this.GetMemoryFactor(recommendationObject, type);

            if (type == typeof(AllMemoriesToDirectionalRecommendation))
                return 5200;//Directional
            if (type == typeof(AllMemoriesToOmniRecommendation))
                return 5201;//Omni
            if (type == typeof(DisableMemoryRecommendation))
                return 205 + memoryFactor;//Memories not being used
            if (type == typeof(QuietToMinActiveRecommendation))
                return 220 + memoryFactor;//AGC Too Quiet
            if (type == typeof(QuietToMaxRecommendation))
                return 225 + memoryFactor;//AGC at the max
            if (type == typeof(OmniToDynamicRecommendation))
                return 260 + memoryFactor;//Omni Noisy
            if (type == typeof(DirectionalToDynamicRecommendation))
                return 270 + memoryFactor;//Directional noisy
            if (type == typeof(UseAidMoreRecommendation))
                return 100 + counselFactor;//Use Aids more
            if (type == typeof(TurnOffAidRecommendation))
                return 110 + counselFactor;//Turn off aid when not in use
            if (type == typeof(BatteryLifeRecommendation))
                return 120 + counselFactor;//Battery level too high
            if (type == typeof(InitializeAFIRecommendation))
                return 125 + counselFactor;//Initialize AFI
            if (type == typeof(CompleteBaselineRecommendation))
                return 130 + counselFactor;//Complete the baseline
            if (type == typeof(DirMicFailedCleanAidRecommendation))
                return 135 + counselFactor;//Directional Microphone failed-clean aid
            if (type == typeof(DirMicFailedConsiderRepairRecommendation))
                return 140 + counselFactor;//Directional Microphone failed-consider repair
            if (type == typeof(OmniMicFailedCleanAidRecommendation))
                return 145 + counselFactor;//Omni Microphone failed-clean aid
            if (type == typeof(OmniMicFailedConsiderRepairRecommendation))
                return 150 + counselFactor;//Omni Microphone failed-consider repair
            if (type == typeof(ReceiverFailedCleanAidRecommendation))
                return 155 + counselFactor;//Receiver failed
            if (type == typeof(OmniMicFailedRepairAidRecommendation))
                return 160 + counselFactor;//Omni Microphone failed-repair aid
            if (type == typeof(ReceiverFailedRepairAidRecommendation))
                return 165 + counselFactor;//Receiver failed
            if (type == typeof(CircuitFailedRepairAidRecommendation))
                return 170 + counselFactor;//Circuit failed-repair aid
            if (type == typeof(BothMicsFailedRepairAidRecommendation))
                return 175 + counselFactor;//Both Microphones failed-Repair aids
            //default  
            return 1000 + counselFactor;
        }
        #endregion
    }
}
