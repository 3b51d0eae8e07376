/*
 * Builds the voice-language choices for a product family from the engineering voice-set table and
 * converts voice-set ids for an instrument. GetLanguageSets and GetLanguageSetList both fetch the
 * table and fill parallel name and id arrays row by row. They then strip a fixed set of ids; the
 * first returns only names, and the second pairs each name with its id. Display names come from
 * GetVoiceLanguageOfRow, which joins a translated language string with an optional gender
 * descriptor. ConvertIndicatorGen3VoiceSetIdForInstrument either passes an id through or maps it
 * through a static table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Engineering.Data;

namespace Zenrovio.Hia.Audiology.Instrument.Indicators
{
    // This formerly was a sets of commands for a single purpose controller, however, this controller
    // didn't do any commands, it just executed things. This was problematic at least with the readback
    // indicator controller because its refactored version needs access to this code as well.
    public class LanguageSets
    {
        #region Data

        /// <summary>
        /// Keys are doubles, so a lookup needs an exact match: 151.0 finds 88, while 151.5 finds
        /// nothing and falls back to 55.
        /// </summary>
        private static readonly Dictionary<double, double> Gen3ToGen2VoiceSetDictionary = new Dictionary<double, double>
        {
            {151, 88},
            {152, 87},
            {153, 103},
            {154, 102},
            {202, 58},
            {203, 57},
            {155, 142},
            {156, 143},
            {157, 78},
            {158, 77},
            {147, 56},
            {148, 55},
            {159, 60},
            {160, 59},
            {161, 76},
            {162, 75},
            {204, 62},
            {205, 61},
            {163, 64},
            {164, 63},
            {165, 84},
            {166, 83},
            {167, 66},
            {168, 65},
            {169, 144},
            {170, 145},
            {171, 124},
            {172, 123},
            {173, 92},
            {174, 91},
            {175, 80},
            {176, 79},
            {177, 68},
            {178, 67},
            {179, 90},
            {180, 89},
            {181, 99},
            {182, 98},
            {183, 94},
            {184, 93},
            {185, 70},
            {186, 69},
            {188, 111},
            {189, 113},
            {190, 112},
            {191, 140},
            {192, 141},
            {193, 115},
            {194, 114},
            {195, 74},
            {196, 73},
            {197, 86},
            {198, 85},
            {199, 82},
            {200, 81},
            {201, 95}
        };

        #endregion

        public static string[] GetLanguageSets(int productFamilyID)
        {
            List<Language> availableLanguages = new List<Language>();


            IVoiceData voiceData = new EngineeringDataFactory().Create("IVoiceData") as IVoiceData;
            DataTable voices = voiceData.GetVoiceSetList(productFamilyID);


            string[] names = new string[voices.Rows.Count];
            double[] values = new double[names.Length];

            PopulateVoiceLanguageNamesAndValues(voices.Rows, ref names, ref values);


            // Passing by ref lets the removal step replace the caller's arrays with shorter ones,
            // so the result can have fewer entries than the table has rows.
            RemoveCertainVoiceLanguages(ref names, ref values);

            return names;
        }

        public static List<LanguagePair> GetLanguageSetList(int productFamilyID)
        {
            List<Language> availableLanguages = new List<Language>();

            IVoiceData voiceData = new EngineeringDataFactory().Create("IVoiceData") as IVoiceData;
            DataTable voices = voiceData.GetVoiceSetList(productFamilyID);

            string[] names = new string[voices.Rows.Count];
            double[] values = new double[names.Length];

            PopulateVoiceLanguageNamesAndValues(voices.Rows, ref names, ref values);

            RemoveCertainVoiceLanguages(ref names, ref values);

            // The loop below reads names[i] and values[i] with one index, so it needs both arrays
            // to be the same length.
            if (names.Length != values.Length)
            {
                throw new Exception("The names and value lists are not the same length.");
            }

            List<LanguagePair> result = new List<LanguagePair>();
            for (int i = 0; i < names.Length; i++)
            {
                result.Add(new LanguagePair{ID = values[i], Name = names[i]});
            }

            return result;
        }


        public static double ConvertIndicatorGen3VoiceSetIdForInstrument(double gen3LanguageId,
            IAudiologyInstrument instrument)
        {
            // The feature check runs before the table lookup, so any id, even one missing from the
            // table such as 187, comes back unchanged for these instruments.
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WindowsCEIndicators))
            {
                return gen3LanguageId;
            }

            // if the language id doesn't exist in the Gen2 to Gen3 dictionary, then return the english language
            if (!Gen3ToGen2VoiceSetDictionary.ContainsKey(gen3LanguageId))
            {
                return 55;
            }
            // Example: 151 maps to 88 and 201 maps to 95.
            return Gen3ToGen2VoiceSetDictionary[gen3LanguageId];
        }


        /// <summary>
        /// Writes slots 0..n-1 in row order, so both arrays need at least as many slots as there
        /// are rows. The unboxing cast needs VOICESETID to hold Int32 values; a long or decimal
        /// there throws InvalidCastException.
        /// </summary>
        public static void PopulateVoiceLanguageNamesAndValues(DataRowCollection rows, ref string[] names, ref double[] values)
        {
            int row = 0;
            foreach (DataRow currRow in rows)
            {
                names[row] = GetVoiceLanguageOfRow(currRow);
                values[row] = (int) currRow["VOICESETID"];
                row++;
            }
        }

        /// <summary>
        /// Reads the unfiltered table, so the chosen row may carry an id that the list methods
        /// remove. Rows[0] requires at least one row. A DBNull in either description column makes
        /// the string cast throw.
        /// </summary>
        public static string GetDefaultVoiceLanguage(int productFamilyID)
        {         
            // get the voice set list for the instrument
            IVoiceData voiceData = new EngineeringDataFactory().Create("IVoiceData") as IVoiceData;
            DataTable voices = voiceData.GetVoiceSetList(productFamilyID);

            // convert rows to IEnumerable
            var rows = voices.Rows.Cast<DataRow>();

            // retrieve voice set names that match the default (English, male)
            var defaultRows = rows.Where(row => (string)row["LanguageDescription"] == "English" && (string)row["GenderDescription"] == "Male");

            // English and Male are not available. Seems unlikely, but just in case...
            if (!defaultRows.Any())
            {
                // this should be the first language name on the software's language list
                return GetVoiceLanguageOfRow(voices.Rows[0]);
            }

            return GetVoiceLanguageOfRow(defaultRows.First());
        }

        #region Private Methods
        private static void RemoveCertainVoiceLanguages(ref string[] names, ref double[] values)
        {
            List<string> namesList = new List<string>(names);
            List<double> valuesList = new List<double>(values);

            // Remove Non-Poor Sounds from List
            RemoveIDFromVoiceLanguages(97, ref namesList, ref valuesList);
            RemoveIDFromVoiceLanguages(23, ref namesList, ref valuesList);
            RemoveIDFromVoiceLanguages(71, ref namesList, ref valuesList);
            RemoveIDFromVoiceLanguages(24, ref namesList, ref valuesList);
            RemoveIDFromVoiceLanguages(72, ref namesList, ref valuesList);

            names = namesList.ToArray();
            values = valuesList.ToArray();
        }

        private static void RemoveIDFromVoiceLanguages(double id, ref List<string> names, ref List<double> values)
        {
            // Repeats until no copy of the id remains, removing the same index from both lists
            // each time. Example: values [97, 5, 97] with names [a, b, c] end as [5] and [b].
            while (values.Contains(id))
            {
                int index = values.IndexOf(id);
                names.RemoveAt(index);
                values.RemoveAt(index);
            }
        }

        private static string GetVoiceLanguageOfRow(DataRow row)
        {
            // First retrieve the language string
            int languageID = (int)row["LANGUAGEID"];
            // Keys are built from the numeric ids; language id 3 and voice set id 151 give
            // PC_VOICELANGUAGE_3 and PC_VOICESET_GENDERDESC_151.
            string languageString = PCTranslator.GetString("PC_VOICELANGUAGE_" + languageID);

            // Then retrieve the gender descriptor string, if not empty.
            int voiceSetID = (int)row["VOICESETID"];
            string genderDescriptorString = PCTranslator.GetString("PC_VOICESET_GENDERDESC_" + voiceSetID);
            string combined = String.Empty;
            // A row without a gender descriptor yields just the language string; with one, the
            // translated dash string sits between language and descriptor.
            if (!String.IsNullOrEmpty(genderDescriptorString))
            {
                combined = AudiologyTranslator.GetString(AudiologyStringKeys.DashWithSpace);
            }

            // Combine language + dash + gender
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", languageString, combined, genderDescriptorString);
        }
        #endregion
    }
}
