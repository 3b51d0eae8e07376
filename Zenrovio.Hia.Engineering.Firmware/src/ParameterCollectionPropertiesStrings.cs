/*
 * Holds one shared EnumStringTranslater, created from the ParameterCollection.Properties enum type
 * and exposed through Instance.
 */
using Zenrovio.Framework;

namespace Zenrovio.Hia.Engineering.Firmware
{
    public sealed class ParameterCollectionPropertiesStrings
    {
        public static EnumStringTranslater Instance { get { return _instance; } }

        static EnumStringTranslater _instance = new EnumStringTranslater(typeof(ParameterCollection.Properties));

    }
}
