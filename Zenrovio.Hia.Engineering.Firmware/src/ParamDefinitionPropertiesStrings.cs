using Zenrovio.Framework;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Parameter definition property strings used in XML
    /// ParamDefinitionPropertiesStrings is a singleton with static storage of associated classes
    /// </summary>
    public sealed class ParamDefinitionPropertiesStrings
    {
        /// <summary>
        /// Provide access to the instance of the Param Definition Properties Strings translater
        /// </summary>
        public static EnumStringTranslater Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Create a new param definition properties strings instance
        /// </summary>
        public ParamDefinitionPropertiesStrings()
        {
        }

        /// <summary>
        /// The translator is built once, when the type is first used, from the
        /// ParamDefinition.Properties enum. Its values must therefore match the property names used
        /// in XML.
        /// </summary>
        static EnumStringTranslater _instance = new EnumStringTranslater(typeof(ParamDefinition.Properties));
    }
}
