/*
 * Hands out TeslaParameterTranslator instances typed by the definition's TranslatorType string,
 * reusing one instance per distinct key. The key concatenates the translator identifier, the type
 * string and every property key and value. Translators are cached in a concurrent dictionary owned
 * by the factory instance.
 */
using System.Collections.Concurrent;
using System.Text;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tesla
{
    public class ParameterTranslatorFactoryTesla : ParamTranslatorFactory
    {

        public override IParamTranslator Get(IParamDefinition paramDef, MemoryTypeID memType, IParameterValues paramValues)
        {
            switch (paramDef.TranslatorType)
            {
                case "Boolean":
                    return GetTranslator<bool>(paramDef);

                case "Int32":
                    return GetTranslator<int>(paramDef);

                case "UInt32":
                    return GetTranslator<uint>(paramDef);

                // Any TranslatorType other than the three named strings, including null, gets a
                // double translator.
                default:
                    return GetTranslator<double>(paramDef);
            }
        }

        private ConcurrentDictionary<string, IParamTranslator> _Translators = new ConcurrentDictionary<string, IParamTranslator>();

        /// <summary>
        /// If two callers race on a new key, TryAdd keeps whichever translator was stored first,
        /// and the indexer returns that one to both.
        /// </summary>
        private IParamTranslator GetTranslator<T>(IParamDefinition paramDef) where T : struct
        {
            var hashBuilder = GetTranslatorHash(paramDef);
            if (!_Translators.ContainsKey(hashBuilder))
            {
                _Translators.TryAdd(hashBuilder, new TeslaParameterTranslator<T>(paramDef));
            }

            return _Translators[hashBuilder];
        }

        /// <summary>
        /// Property entries are appended in the collection's enumeration order, with "_" standing
        /// in for a null key or value. For example, identifier Gain, type Int32 and a single
        /// property Min=0 give "GainInt32Min0".
        /// </summary>
        private string GetTranslatorHash(IParamDefinition paramDef)
        {
            var returnValue = string.Empty;
            // Add identifier;
            returnValue = paramDef.TranslatorIdentifier.ToString();
            
            // Add TranslatorType
            returnValue += paramDef.TranslatorType;

            // Add properties
            var propertyBuilder = new StringBuilder();
            // The translator's constructor may add a Name entry to this same property collection.
            // A key computed before the first construction can therefore differ from one computed
            // afterwards.
            foreach (var property in paramDef.TranslatorProperties)
            {
                propertyBuilder.Append(property.Key ?? "_");
                propertyBuilder.Append(property.Value?.ToString() ?? "_");
            }

            returnValue += propertyBuilder.ToString();

            return returnValue;
        }
    }
}
