/*
 * A voice language with a translated display text and an untranslated description. The values are
 * either passed in directly, set afterwards by a caller, or looked up by id in a product family's
 * voice set list.
 */
using System.Data;
using Zenrovio.Hia.Engineering.Data;


namespace Zenrovio.Hia.Audiology.Instrument.Indicators
{
    public class Language
    {
        private string _text;
        private string _unTranslatedText;
        private int _id;
        private int _productFamilyId;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public string UnTranslatedText
        {
            get { return _unTranslatedText; }
            set { _unTranslatedText = value; }
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Stores nothing, so every property keeps its default until a caller sets it, which
        /// Languages does.
        /// </summary>
        public Language(int productFamilyId)
        {
        }

        /// <summary>
        /// The product family is stored first because GetLanguageById queries by it.
        /// </summary>
        public Language(int id, int productFamilyId)
        {
            _productFamilyId = productFamilyId;
            GetLanguageById(id);
        }

        public Language(int id, string text, string untranslatedText, int productFamilyId)
        {
            Id = id;
            Text = text;
            UnTranslatedText = untranslatedText;
            _productFamilyId = productFamilyId;
        }

        /// <summary>
        /// The first row whose LANGUAGEID equals id wins. The text is translated with a key built
        /// from the id, for example PC_VOICELANGUAGE_4 for id 4, and the untranslated text comes
        /// from LANGUAGEDESCRIPTION. When no row matches, Id stays 0 and both texts stay null.
        /// </summary>
        private void GetLanguageById(int id)
        {
            var engineeringFactory = new EngineeringDataFactory();
            var voiceData = engineeringFactory.Create("IVoiceData") as IVoiceData;
            DataTable dataTable = voiceData.GetVoiceSetList(_productFamilyId);

            foreach (DataRow row in dataTable.Rows)
            {
                if ((int)row["LANGUAGEID"] == id)
                {
                    Text = PCTranslator.GetString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "PC_VOICELANGUAGE_{0}", id));
                    UnTranslatedText = row["LANGUAGEDESCRIPTION"].ToString();
                    Id = id;
                    break;
                }
            }
        }
    }
}
