/*
 * Sets up the shared informative frequency base for one memory indicator: its name, its sibling
 * adjustment names, the allowed speech phrases and the MEMORYN firmware parameter identifiers. All
 * behaviour comes from the base class, and this constructor only supplies the per-memory data.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using InspireStringEnums;
using System;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class MemoryIndicatorFrequencyAdjustment: InformativeMemoryIndicatorFrequencyBase
    {
        public MemoryIndicatorFrequencyAdjustment(int memoryIndex) : base()
        {
            m_defaultFrequencyPosition = 3;

            // MemoryIndex is assigned before the phrase filter below, which calls GetNumberPhrase
            // with the same index.
            MemoryIndex = memoryIndex;
            m_name = string.Format(CultureInfo.InvariantCulture, "Memory{0}IndicatorFrequency", memoryIndex + 1);

            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.TONE_INDICATOR_UNDO_VOICE);

            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.SPEECH_CUE_INDICATOR_AUDIOLOGY_TOOLTIP_TEXT);

            if (!IsTrulinkOrStreamBoostMemory)
            {
                // Exclude all phrases except the one that corresponds to this memory index
                _excludedPhraseList = NumberPhrases.Where(p => p != GetNumberPhrase(memoryIndex)).ToList();
            }

            // These names must match the names built by the level and cue-enabled adjustments for
            // the same index, because the sibling adjustments are linked by name.
            m_indicatorLevelAdjustmentName = string.Format(CultureInfo.InvariantCulture, "Memory{0}IndicatorLevel",
                memoryIndex + 1);
            m_indicatorAlertAdjustmentName = string.Format(CultureInfo.InvariantCulture, "Memory{0}IndicatorCueEnabled",
                memoryIndex + 1);

            // All identifiers are MEMORYN parameters, so the memory they apply to is given
            // separately by the memory type.
            m_asToneParameter = ParamIdentifier.MEMORYN_INDICATOR_1_3_PHRASE_TONE;
            m_speechIndexParameter = ParamIdentifier.MEMORYN_INDICATOR_1_3_SPEECH_PHRASE;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.MEMORYN_INDICATOR_1_3_TONE_SPEC;
            m_frequencyFirmwareParameter = ParamIdentifier.MEMORYN_INDICATOR_1_3_FREQUENCY;
            m_chanIndexFirmwareParameter = ParamIdentifier.MEMORYN_INDICATOR_1_3_CHANNEL;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.MEMORYN_INDICATOR_1_3_LEVEL;
        }
    }
}
