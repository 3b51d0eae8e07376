using Zenrovio.Hia;
namespace Zenrovio.Hia.Engineering.Firmware
{
   /// <summary>
   /// This class creates a mapping between ParamSetType objects and 
   /// strings that represent them.
   /// </summary>
    public sealed class ParamSetTypeStrings
    {
        /// <summary>
        /// One shared translator is built on first use of the class. Instances carry no state, so
        /// use Instance.
        /// </summary>
        static private IntStringTranslater _instance = new IntStringTranslater(typeof(ParamSetType));
        static public IntStringTranslater Instance { get { return _instance; } }
        /// <summary>
        /// Initializes a new instance of the <see cref="ParamSetTypeStrings"/> class.
        /// </summary>
        public ParamSetTypeStrings()
        {}
    }
}
