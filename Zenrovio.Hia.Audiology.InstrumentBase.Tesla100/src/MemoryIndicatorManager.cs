using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    /// <summary>Gets the memory indicator adjustments for a Hia Audiology Instrument</summary>
    public class MemoryIndicatorManager
    {
        #region Data Members

        private IAudiologyInstrument _audiologyInstrument;

        #endregion

        #region Public Methods

        /// <summary>Initializes a new instance of the <see cref="MemoryIndicatorManager"/> class.</summary>
        /// <param name="ai">The audiology instrument.</param>
        public MemoryIndicatorManager(IAudiologyInstrument ai)
        {
            // Rejects null here, so every member can read _audiologyInstrument without checking it
            // again.
            if (ai == null)
            {
                throw new NullReferenceException("MemoryIndicatorManager: AudiologyInstrument cannot be null.");
            }

            _audiologyInstrument = ai;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the <see cref="IMemoryIndicator">memory indicators</see> for an instrument
        /// </summary>
        public List<IMemoryIndicator> MemoryIndicators
        {
            get
            {
                // Keeps only entries whose value implements IMemoryIndicator and casts each one.
                // Every call builds a new list from the indicator manager's current contents.
                return _audiologyInstrument.IndicatorMgr.Indicators
                    .Where(i => i.Value is IMemoryIndicator)
                    .Select(i => (IMemoryIndicator) i.Value).ToList();
            }
        }

        /// <summary>
        /// Gets memory indicators that will be used for memory change indicator adjustments.
        /// </summary>
        public List<IMemoryIndicator> MemoryChangeIndicators
        {
            get
            {
                // Rebuilds MemoryIndicators on every access and keeps only the memory-change type.
                // The result can be empty.
                return (from i in MemoryIndicators where i.MemoryIndicatorType == MemoryIndicatorType.MemoryChange select i).ToList();
            }
        }

        /// <summary>
        /// Gets memory indicators that will be used for telephone indicator adjustments.
        /// </summary>
        public List<IMemoryIndicator> TelephoneIndicators
        {
            get
            {
                // Same filter as above, keeping only the telephone type.
                return (from i in MemoryIndicators where i.MemoryIndicatorType == MemoryIndicatorType.Telephone select i).ToList();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the memory change indicator enable adjustments.
        /// </summary>
        /// <param name="memoryIndicatorType">Type of the memory indicator.</param>
        public List<HIABeepTonesEnabledAdjustmentBase> GetMemoryIndicatorEnabledAdjustments(MemoryIndicatorType memoryIndicatorType)
        {
            // The "as" cast yields null for any Enable that is not an
            // HIABeepTonesEnabledAdjustmentBase. The list can hold nulls, and it keeps one entry
            // per indicator, in indicator order.
            return (from i in GetIndicatorsByType(memoryIndicatorType) select i.Enable as HIABeepTonesEnabledAdjustmentBase).ToList();
        }

        /// <summary>
        /// Gets the memory change indicator level adjustments.
        /// </summary>
        /// <param name="memoryIndicatorType">Type of the memory indicator.</param>
        public List<HIABeepTonesLevelAdjustmentBase> GetMemoryIndicatorLevelAdjustments(MemoryIndicatorType memoryIndicatorType)
        {
            // Null entries appear where a Level is not an HIABeepTonesLevelAdjustmentBase, so the
            // count always matches the indicator count.
            return (from i in GetIndicatorsByType(memoryIndicatorType) select i.Level as HIABeepTonesLevelAdjustmentBase).ToList();
        }

        /// <summary>
        /// Gets the memory change indicator cue adjustments.
        /// </summary>
        /// <param name="memoryIndicatorType">Type of the memory indicator.</param>
        public List<HIABeepTonesAlertAdjustmentBase> GetMemoryIndicatorCueAdjustments(MemoryIndicatorType memoryIndicatorType)
        {
            return (from i in GetIndicatorsByType(memoryIndicatorType) select i.Alert as HIABeepTonesAlertAdjustmentBase).ToList();
        }

        /// <summary>
        /// Telephone and MemoryChangeIndicator each get their own filtered list. Any other type
        /// value falls through to every memory indicator, unfiltered.
        /// </summary>
        private List<IMemoryIndicator> GetIndicatorsByType(MemoryIndicatorType memoryIndicatorType)
        {
            List<IMemoryIndicator> indicators;
            if (memoryIndicatorType == MemoryIndicatorType.Telephone)
            {
                indicators = TelephoneIndicators;
            }
            else if (memoryIndicatorType == MemoryIndicatorType.MemoryChange)
            {
                indicators = MemoryChangeIndicators;
            }
            else
            {
                // An unrecognised type selects all memory indicators, not none.
                indicators = MemoryIndicators;
            }
            return indicators;
        }

        /// <summary>
        /// Updates the enabled adjustments.
        /// </summary>
        public void UpdateEnabledAdjustments(MemoryIndicatorType memoryIndicatorType, int newPosition)
        {
            // Sets every selected adjustment to the same position. A null entry from the cast
            // throws NullReferenceException. An empty list changes nothing.
            GetMemoryIndicatorEnabledAdjustments(memoryIndicatorType).ForEach(i => i.Position = newPosition);
        }

        /// <summary>
        /// Updates the level adjustments.
        /// </summary>
        public void UpdateLevelAdjustments(MemoryIndicatorType memoryIndicatorType, int newPosition)
        {
            // Same rule as the enable update. All selected level adjustments receive one shared
            // position.
            GetMemoryIndicatorLevelAdjustments(memoryIndicatorType).ForEach(i => i.Position = newPosition);
        }

        /// <summary>
        /// Updates the cue enabled adjustments.
        /// </summary>
        /// <param name="memoryIndicatorType">Type of the memory indicator.</param>
        /// <param name="newPosition">The new position.</param>
        public void UpdateCueEnabledAdjustments(MemoryIndicatorType memoryIndicatorType, int newPosition)
        {
            // Applies one position to whatever the cue list holds.
            GetMemoryIndicatorCueAdjustments(memoryIndicatorType).ForEach(i => i.Position = newPosition);
        }
        #endregion
        #region Internal Methods

        /// <summary>
        /// Retrieves the memory type identifier for a memory indicator at the specified memory index.
        /// </summary>
        /// <param name="memoryIndex">Index of the memory.</param>
        /// <returns>MemoryTypeID</returns>
        internal MemoryTypeID GetIndicatorMemoryTypeID(int memoryIndex)
        {
            // Maps zero-based memory slots 0 to 5 onto the six firmware indicator tables. For
            // example, index 2 gives REMC_MEM3_IND_Table.
            switch (memoryIndex)
            {
                case 0:
                    return MemoryTypeID.REMC_MEM1_IND_Table;
                case 1:
                    return MemoryTypeID.REMC_MEM2_IND_Table;
                case 2:
                    return MemoryTypeID.REMC_MEM3_IND_Table;
                case 3:
                    return MemoryTypeID.REMC_MEM4_IND_Table;
                case 4:
                    return MemoryTypeID.REMC_MEM5_IND_Table;
                case 5:
                    return MemoryTypeID.REMC_MEM6_IND_Table;
            }

            // Any index outside 0 to 5, including negative ones, throws rather than returning a
            // default table.
            throw new NotSupportedException("Unsupported Memory Index");
        }
        #endregion
    }
}
