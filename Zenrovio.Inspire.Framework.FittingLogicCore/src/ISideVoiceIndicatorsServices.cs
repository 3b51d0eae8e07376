/*
 * Exposes one side's voice-indicator language as a readable and writable int named
 * VoiceLanguageInEEPROM; the interface sets no range on its value.
 */
using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Voice indicator language of one side.
    /// </summary>
    public interface ISideVoiceIndicatorsServices
    {
        int VoiceLanguageInEEPROM { get; set; }
    }
}
