/*
 * Suggests switching a rarely used memory's environment to Off. ReevaluateRecommendation requires
 * a memory other than index 0 whose logged share of use is below 5 percent, whose environment is
 * not coil, telephone, broken, coil accessory, noisy, off or WiFi, and which is not the first
 * memory set to Normal. ApplyRecommendation then sets the environment to Off. The undo text uses
 * the same one-based memory number.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System.Globalization;
using System.Linq;
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    public class DisableMemoryRecommendation : MemoryRecommendationBase
    {

        public DisableMemoryRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex) : 
            base(audiologyInstrument, dataLog, memoryIndex)
        {
            _Category = RecommendationCategoryForMemoryIndex(memoryIndex) | RecommendationCategory.Review | RecommendationCategory.NonAuto;
            _displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.RecommendationDisableMemory1Message), memoryIndex + 1);
            _undoText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.RecommendationEnableMemoryTemplateMessage), memoryIndex + 1);
        }

        public override void ReevaluateRecommendation()
        {
            IMemory memory = AudiologyInstrument.GetMemory(MemoryIndex);
            var memEnv = memory.MemoryEnvironment;
            // First throws InvalidOperationException if the memory's environment list has no entry
            // for its current environment. This runs before any other check, including for memory
            // index 0.
            EnvironmentItem item = 
                memory.GetEnvironmentList().First(o => o.MemoryEnvironment == (memEnv));
            // Example: a second memory in a non-excluded environment with 3 percent of logged use
            // qualifies; at 5 percent it does not.
            ConditionMet = 
                !CommonAdjustmentFunctions.IsCoilMemoryEnvironment(memory.MemoryEnvironment) &&
                item.MemoryEnvironmentType != MemoryEnvironmentType.Telephone &&
                item.MemoryEnvironmentType != MemoryEnvironmentType.Broken &&
                memEnv != MemoryEnvironment.CoilAccessory &&
                memEnv != MemoryEnvironment.Noisy &&
                memEnv != MemoryEnvironment.Off &&
                memEnv != MemoryEnvironment.WiFi &&
                MemoryIndex != 0 &&
                !IsStarNormalMemory() &&
                DataLog.MemoryPercentage[MemoryType] < .05;
        }

        public override void ApplyRecommendation()
        {
            AudiologyInstrument.GetMemory(MemoryIndex).MemoryEnvironment = MemoryEnvironment.Off;
        }

        /// <summary>
        /// Returns true only when this memory is Normal and no lower-indexed memory is Normal, so
        /// it is the first Normal memory. A later Normal memory returns false and can still be
        /// suggested.
        /// </summary>
        private bool IsStarNormalMemory()
        {
            bool result = false;
            // Check to be sure the *---- (1) normal memory is not being changed.
            if (AudiologyInstrument.GetMemory(MemoryIndex).MemoryEnvironment == MemoryEnvironment.Normal)
            {
                result = true;
                // Check to be sure no other memory is also a normal environment
                foreach (IMemory memory in AudiologyInstrument.GetAllMemories().Where(m => m.MemoryIndex < this.MemoryIndex))
                {
                    if (memory.MemoryEnvironment == MemoryEnvironment.Normal)
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

    }
}
