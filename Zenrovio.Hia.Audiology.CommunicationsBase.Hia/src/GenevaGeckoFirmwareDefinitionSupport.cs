/*
 * Adds a memory-level mute rule to CharlestonFirmwareDefinitionSupport: a memory is muted before
 * writing only when both its tinnitus and its frequency translation adjustments are on. Two
 * helpers each read one named adjustment from the memory at the given index and apply the same
 * on-test.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;



namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public class GenevaGeckoFirmwareDefinitionSupport : CharlestonFirmwareDefinitionSupport
    {
        /// <summary>
        /// Based on meeting notes from the Saigon Dualmix Shared Path.Mute Strategy Design Review
        /// </summary>
        /// <param name="memoryIndex"></param>
        /// <returns></returns>
        public override bool MuteBeforeWrite(int memoryIndex)
        {
            // Both helpers must return true. If either feature is off, or the index is past the
            // last memory, the result stays false and no mute is asked for.
            bool muteBeforeWrite = false;
            // Perform all mute actions at the memory level.
            if (IsTinnitusEnabledInTheMemory(memoryIndex) && IsFrequencyTranslationEnabledInTheMemory(memoryIndex))
            {
                muteBeforeWrite = true;
            }
            return muteBeforeWrite;
        }

        protected bool IsTinnitusEnabledInTheMemory(int memoryIndex)
        {
            bool enabled = false;
            // An index at or above the memory count returns false without fetching the memory. For
            // example, with 4 memories, index 4 gives false.
            if (memoryIndex < AudiologyInstrument.Memories.Count)
            {
                IMemoryAdjustment tinnitusEnabled = AudiologyInstrument.GetMemory(memoryIndex).Adjustments["TinnitusEnabled"];

                // The adjustment counts as on only when it exists, its position is above zero and
                // it is enabled. Position 0 means off even when Enabled is true.
                if (tinnitusEnabled != null && tinnitusEnabled.Position > 0 && tinnitusEnabled.Enabled)
                {
                    enabled = true;
                }
            }
            return enabled;
        }

        protected bool IsFrequencyTranslationEnabledInTheMemory(int memoryIndex)
        {
            bool enabled = false;
            if (memoryIndex < AudiologyInstrument.Memories.Count)
            {
                IMemoryAdjustment freqTranslationEnabled = AudiologyInstrument.GetMemory(memoryIndex).Adjustments["FrequencyTranslationEnabled"];

                // Same three-part test as the tinnitus check, applied to the frequency translation
                // adjustment.
                if (freqTranslationEnabled != null && freqTranslationEnabled.Position > 0 && freqTranslationEnabled.Enabled)
                {
                    enabled = true;
                }
            }
            return enabled;
        }
    }
}
