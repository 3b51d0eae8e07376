using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    /// <summary>
    /// 
    /// This is the same as ParamTranslatorCrossoverFrequency, but the TranslatorTypeID is different.
    /// 
    /// ParamTranslatorCrossoverFrequency is never supposed to write to the PM Memory block, but just read it from the PM!
    /// 
    /// Crossover frequencies are still hardcoded. In the measurement plan there are reserved fixes lines!
    /// </summary>
    public class ParamTranslatorCrossoverFrequencyInHz : ParamTranslatorCrossoverFrequency
    {
        
    }
}
