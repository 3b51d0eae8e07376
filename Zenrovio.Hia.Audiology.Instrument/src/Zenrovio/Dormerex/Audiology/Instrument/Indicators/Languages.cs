/*
 * A list of the distinct voice languages in a product family's voice set list, filled by the
 * constructor from IVoiceData. Several rows can share a LANGUAGEID, and only the first row for
 * each id is kept.
 */
using System.Collections.Generic;
using System.Data;
using Zenrovio.Hia.Engineering.Data;


namespace Zenrovio.Hia.Audiology.Instrument.Indicators
{
    public class Languages : List<Language>
    {
        private int _productFamilyId;

        public Languages(int productFamilyId)
        {
            _productFamilyId = productFamilyId;
            GetLanguages();
        }

        private void GetLanguages()
        {
            var engineeringFactory = new EngineeringDataFactory();
            var voiceData = engineeringFactory.Create("IVoiceData") as IVoiceData;
            DataTable dataTable = voiceData.GetVoiceSetList(_productFamilyId);

            foreach (DataRow row in dataTable.Rows)
            {
                var id = (int)row["LANGUAGEID"];

                // Rows with ids 2, 2 and 5 give two languages, and the first row for id 2 supplies
                // its description. IsContained scans the whole list each time, so the work grows
                // with the square of the row count.
                if (!IsContained(id))
                {
                    var language = new Language(_productFamilyId);
                    language.Text = PCTranslator.GetString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "PC_VOICELANGUAGE_{0}", id));
                    language.UnTranslatedText = row["LANGUAGEDESCRIPTION"].ToString();
                    language.Id = id;
                    Add(language);
                }
            }
        }

        private bool IsContained(int languageId)
        {
            return (this.Exists(l => l.Id == languageId));
        }
    }
}
