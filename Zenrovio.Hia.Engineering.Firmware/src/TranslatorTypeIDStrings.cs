using Zenrovio.Hia;
namespace Zenrovio.Hia.Engineering.Firmware
{
   /// <summary>
   /// This class creates a mapping between TranslatorTypeID objects and 
   /// strings that represent them.
   /// </summary>
    public sealed class TranslatorTypeIDStrings
    {
        /// <summary>
        /// One shared translator is built on first use of the class. Instances carry no state, so
        /// use Instance.
        /// </summary>
        static private IntStringTranslater _instance = new IntStringTranslater(typeof(TranslatorTypeID));
        static public IntStringTranslater Instance { get { return _instance; } }
        /// <summary>
        /// Initializes a new instance of the <see cref="TranslatorTypeIDStrings"/> class.
        /// </summary>
        public TranslatorTypeIDStrings()
        {}
    }
}
