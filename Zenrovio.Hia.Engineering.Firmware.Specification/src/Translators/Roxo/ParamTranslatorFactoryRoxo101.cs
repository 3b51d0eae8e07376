/*
 * Overrides only the two sine generator identifiers, which share one combined Roxo 101 translator
 * built with memType and paramValues; every other identifier goes to the Roxo 100 factory.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    /// <summary>
    /// Param Translator Factory for Roxo 101
    /// </summary>
    public class ParamTranslatorFactoryRoxo101 : ParamTranslatorFactoryRoxo100
    {
         override public IParamTranslator Get(IParamDefinition paramDef, MemoryTypeID memType, IParameterValues paramValues)
        {

            switch(paramDef.TranslatorIdentifier)
            {
                case TranslatorTypeID.PM_SINE_GENERATOR_FREQUENCY:
                case TranslatorTypeID.PM_SINE_GENERATOR_LEVEL:
                    return new ParamTranslatorSineGeneratorFrequencyAndLevelRoxo101(memType, paramValues);
            }
                
            // Reached for every other identifier, since the switch has no default.
            return base.Get (paramDef, memType, paramValues);
        }
    }
}
