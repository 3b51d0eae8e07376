using Zenrovio.Hia;
namespace Zenrovio.Hia.Engineering.Firmware
{
   /// <summary>
   /// This class creates a mapping between ParamIdentifier objects and 
   /// strings that represent them.
   /// </summary>
    public sealed class ParamIdentifierStrings
    {
        /// <summary>
        /// One shared translator is built when the class is first touched. The public constructor
        /// adds nothing, so all use goes through Instance.
        /// </summary>
        static private IntStringTranslater _instance = new IntStringTranslater(typeof(ParamIdentifier));
        static public IntStringTranslater Instance { get { return _instance; } }
        /// <summary>
        /// Initializes a new instance of the <see cref="ParamIdentifierStrings"/> class.
        /// </summary>
        public ParamIdentifierStrings()
        {}
    }
}
