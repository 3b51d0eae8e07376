/*
 * Loads a single-row table of per-ear, per-frequency nHL-to-eHL corrections from an XML user
 * preference into a DataSet. Each cell is exposed as an editable display string and as a
 * frequency-keyed Curve. Loading also snapshots both ear curves, the transducer type and the ABR
 * flag, and IsDirty compares against that snapshot. Cell setters write into row 0 of the
 * "Conversion" table and can mirror the value to the other ear. AcceptnHLeHLConversionChanges
 * commits the DataSet and queues its XML as a pending preference, while
 * RejectnHLeHLConversionChanges reverts the edits. The transducer type and ABR flag are read from
 * the Active preference source and written as pending preferences.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Zenrovio.Inspire.Framework.UserPreferences;
using System.Data;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
    /// Contains the DSL v5 conversion validation and the getters and setters
    /// for the DSL v5 user preferences.
    /// </summary>
    public class DSLv5AccessUserPreferencesFacade : CommonDelegateUserPreferencesFacade
    {

        /// <summary>
        /// Holds the conversion table read from the DSLv5nHLeHLConversion preference.
        /// InitializeConversionDataSet replaces it with a new DataSet each time it runs, and every
        /// cell accessor reads row 0 of its "Conversion" table.
        /// </summary>
        private DataSet m_nHLeHLConversion;

        /// <summary>
        /// If true the conversion factors applied to one ear are also applied to the other.
        /// </summary>
        private bool m_applyConversionBinaurally;

        //Values as loaded, used to detect unsaved changes.
        private Curve m_originalLeftCurve;
        private Curve m_originalRightCurve;
        /// <summary>
        /// Both snapshots are taken through the public properties, so they read the Active
        /// preference source at load time.
        /// </summary>
        private Transducer_Type m_originalTransducerType;
        private bool m_originalABR_Use_nHL;

        //Marker value for No Data.
        private const int NO_DATA = -32767;

        //Key for the tables
        private const int KEY_250 = 250;
        private const int KEY_500 = 500;
        private const int KEY_750 = 750;
        private const int KEY_1K = 1000;
        private const int KEY_1K5 = 1500;
        private const int KEY_2K = 2000;
        private const int KEY_3K = 3000;
        private const int KEY_4K = 4000;
        private const int KEY_6K = 6000;

        //Table Columns
        private const string COLUMN_LEFT_250 = "Left250";
        private const string COLUMN_LEFT_500 = "Left500";
        private const string COLUMN_LEFT_750 = "Left750";
        private const string COLUMN_LEFT_1K = "Left1K";
        private const string COLUMN_LEFT_1K5 = "Left1K5";
        private const string COLUMN_LEFT_2K = "Left2K";
        private const string COLUMN_LEFT_3K = "Left3K";
        private const string COLUMN_LEFT_4K = "Left4K";
        private const string COLUMN_LEFT_6K = "Left6K";

        /// <summary>
        /// Each right column is paired with the left column of the same frequency in the mirroring
        /// switch of SetnHLtoeHLValue, so a new frequency needs a column on both sides and a case
        /// in both directions.
        /// </summary>
        private const string COLUMN_RIGHT_250 = "Right250";
        private const string COLUMN_RIGHT_500 = "Right500";
        private const string COLUMN_RIGHT_750 = "Right750";
        private const string COLUMN_RIGHT_1K = "Right1K";
        private const string COLUMN_RIGHT_1K5 = "Right1K5";
        private const string COLUMN_RIGHT_2K = "Right2K";
        private const string COLUMN_RIGHT_3K = "Right3K";
        private const string COLUMN_RIGHT_4K = "Right4K";
        private const string COLUMN_RIGHT_6K = "Right6K";



        /// <summary>
        /// The constructor loads the table and takes the snapshot, so the string properties, the
        /// curves and IsDirty all have data to read. The base constructor has already run, so
        /// UserPrefManager is reached through the base class.
        /// </summary>
        public DSLv5AccessUserPreferencesFacade()
        {
            this.InitializeConversionDataSet();
        }

        /// <summary>
        /// Checks one text entry before it is handed to a cell setter, because cells are later read
        /// back with an invariant Int32.Parse. Blank or whitespace-only text is valid because the
        /// setter turns it into NO_DATA. Other text must parse as an invariant integer from -30 to
        /// 60 inclusive. For example, " 12 " is valid, "61" is not, and "abc" or an overflowing
        /// number is caught and returns false. A null argument throws, because Trim runs before the
        /// try block.
        /// </summary>
        public static bool IsValidConversionEntry(string text)
        {
            if (text.Trim() == String.Empty)
            {
                return true;
            }

            bool isValid = false;

            try
            {
                int testInt = Int32.Parse(text, CultureInfo.InvariantCulture);

                if (testInt >= -30 && testInt <= 60)
                {
                    isValid = true;
                }

            }
            catch (Exception)
            {

            }

            return isValid;
        }

        /// <summary>
        /// Builds a nine-point curve keyed by frequency from the left-ear columns. NO_DATA cells go
        /// in as -32767. The getter first rereads the Active preference into a new DataSet, so it
        /// replaces any uncommitted cell edits and retakes the snapshot that IsDirty compares
        /// against.
        /// </summary>
        public Curve NHL_To_EHL_Conversion_Left_Curve
        {
            get
            {
                this.InitializeConversionDataSet();
                Curve c = new Curve();
                c.Add(KEY_250, GetnHLtoeHLIntValue(COLUMN_LEFT_250));
                c.Add(KEY_500, GetnHLtoeHLIntValue(COLUMN_LEFT_500));
                c.Add(KEY_750, GetnHLtoeHLIntValue(COLUMN_LEFT_750));
                c.Add(KEY_1K, GetnHLtoeHLIntValue(COLUMN_LEFT_1K));
                c.Add(KEY_1K5, GetnHLtoeHLIntValue(COLUMN_LEFT_1K5));
                c.Add(KEY_2K, GetnHLtoeHLIntValue(COLUMN_LEFT_2K));
                c.Add(KEY_3K, GetnHLtoeHLIntValue(COLUMN_LEFT_3K));
                c.Add(KEY_4K, GetnHLtoeHLIntValue(COLUMN_LEFT_4K));
                c.Add(KEY_6K, GetnHLtoeHLIntValue(COLUMN_LEFT_6K));
                return c;
            }
        }
        /// <summary>
        /// Mirrors the left-curve getter for the right-ear columns, including the reload that
        /// discards uncommitted edits and resets the dirty-tracking snapshot.
        /// </summary>
        public Curve NHL_To_EHL_Conversion_Right_Curve
        {
            get
            {
                this.InitializeConversionDataSet();
                Curve c = new Curve();
                c.Add(KEY_250, GetnHLtoeHLIntValue(COLUMN_RIGHT_250));
                c.Add(KEY_500, GetnHLtoeHLIntValue(COLUMN_RIGHT_500));
                c.Add(KEY_750, GetnHLtoeHLIntValue(COLUMN_RIGHT_750));
                c.Add(KEY_1K, GetnHLtoeHLIntValue(COLUMN_RIGHT_1K));
                c.Add(KEY_1K5, GetnHLtoeHLIntValue(COLUMN_RIGHT_1K5));
                c.Add(KEY_2K, GetnHLtoeHLIntValue(COLUMN_RIGHT_2K));
                c.Add(KEY_3K, GetnHLtoeHLIntValue(COLUMN_RIGHT_3K));
                c.Add(KEY_4K, GetnHLtoeHLIntValue(COLUMN_RIGHT_4K));
                c.Add(KEY_6K, GetnHLtoeHLIntValue(COLUMN_RIGHT_6K));
                return c;
            }
        }

        /// <summary>
        /// This flag is kept only in this object and starts false. It is not stored as a
        /// preference. SetnHLtoeHLValue reads it at the time of each write, so changing it does not
        /// alter cells that were already set.
        /// </summary>
        public bool ApplyConversionBinaurally
        {
            get 
            {
                return m_applyConversionBinaurally;
            }
            set 
            {
                m_applyConversionBinaurally = value;
            }
        }

        /// <summary>
        /// Maps the stored boolean to the enum: true gives nHL and false gives eHL. In the setter,
        /// any enum value other than nHL stores false.
        /// </summary>
        public ABR_nHL_eHL ABR_nHL_eHLEnum
        {
            get
            {
                if (this.ABR_Use_nHL)
                {
                    return ABR_nHL_eHL.nHL;
                }
                else
                {
                    return ABR_nHL_eHL.eHL;
                }
            }
            set
            {
                this.ABR_Use_nHL = (value == ABR_nHL_eHL.nHL);
            }
        }

        /// <summary>
        /// Reads come from the Active preference source, while writes go through
        /// SetPendingBoolPreference. A new value is therefore queued as pending and not written
        /// into the Active source by this object.
        /// </summary>
        public bool ABR_Use_nHL
        {
            get { return this.UserPrefManager.GetBoolPreference(UserPreferencesManager.PreferenceSource.Active, UserPreference.DSLv5UsenHL); }
            set { this.UserPrefManager.SetPendingBoolPreference(UserPreference.DSLv5UsenHL, value); }
        }

        /// <summary>
        /// Casts the stored integer preference directly to the enum with no range check. An integer
        /// that matches no member still comes back as a Transducer_Type value.
        /// </summary>
        public Transducer_Type TransducerTypeEnum
        {
            get
            {
                return (Transducer_Type)this.TransducerType;
            }
            set
            {
                this.TransducerType = (int)value;
            }
        }

        public int TransducerType
        {
            get { return this.UserPrefManager.GetIntPreference(UserPreferencesManager.PreferenceSource.Active, UserPreference.DSLv5Audiometry); }
            set { this.UserPrefManager.SetPendingIntPreference(UserPreference.DSLv5Audiometry, value); }
        }

        /// <summary>
        /// Returns the "Audiometry" table from the dataset held for the DSLv5Audiometry preference.
        /// The DataTableCollection indexer returns null when the dataset holds no table by that
        /// name.
        /// </summary>
        public DataTable TransducerTypeOptions
        {
            get
            {
                return this.UserPrefManager.GetDatasetPreference(UserPreference.DSLv5Audiometry).Tables["Audiometry"];
            }
        }

        /// <summary>
        /// Each of these eighteen properties binds one cell. The getter shows a NO_DATA cell as an
        /// empty string and any other cell as its number in the current culture. The setter passes
        /// the text on unchecked to SetnHLtoeHLValue. The PropertyNames constants below must match
        /// these property names exactly.
        /// </summary>
        public string nHLeHLConversionLeft250
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_LEFT_250); }
            set { SetnHLtoeHLValue(COLUMN_LEFT_250, value); }
        }

        public string nHLeHLConversionLeft500
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_LEFT_500); }
            set { SetnHLtoeHLValue(COLUMN_LEFT_500, value); }
        }

        public string nHLeHLConversionLeft750
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_LEFT_750); }
            set { SetnHLtoeHLValue(COLUMN_LEFT_750, value); }
        }
        public string nHLeHLConversionLeft1K
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_LEFT_1K); }
            set { SetnHLtoeHLValue(COLUMN_LEFT_1K, value); }
        }
        public string nHLeHLConversionLeft1K5
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_LEFT_1K5); }
            set { SetnHLtoeHLValue(COLUMN_LEFT_1K5, value); }
        }
        public string nHLeHLConversionLeft2K
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_LEFT_2K); }
            set { SetnHLtoeHLValue(COLUMN_LEFT_2K, value); }
        }
        public string nHLeHLConversionLeft3K
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_LEFT_3K); }
            set { SetnHLtoeHLValue(COLUMN_LEFT_3K, value); }
        }
        public string nHLeHLConversionLeft4K
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_LEFT_4K); }
            set { SetnHLtoeHLValue(COLUMN_LEFT_4K, value); }
        }
        public string nHLeHLConversionLeft6K
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_LEFT_6K); }
            set { SetnHLtoeHLValue(COLUMN_LEFT_6K, value); }
        }
        public string nHLeHLConversionRight250
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_RIGHT_250); }
            set { SetnHLtoeHLValue(COLUMN_RIGHT_250, value); }
        }
        public string nHLeHLConversionRight500
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_RIGHT_500); }
            set { SetnHLtoeHLValue(COLUMN_RIGHT_500, value); }
        }
        public string nHLeHLConversionRight750
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_RIGHT_750); }
            set { SetnHLtoeHLValue(COLUMN_RIGHT_750, value); }
        }
        public string nHLeHLConversionRight1K
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_RIGHT_1K); }
            set { SetnHLtoeHLValue(COLUMN_RIGHT_1K, value); }
        }
        public string nHLeHLConversionRight1K5
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_RIGHT_1K5); }
            set { SetnHLtoeHLValue(COLUMN_RIGHT_1K5, value); }
        }
        public string nHLeHLConversionRight2K
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_RIGHT_2K); }
            set { SetnHLtoeHLValue(COLUMN_RIGHT_2K, value); }
        }
        public string nHLeHLConversionRight3K
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_RIGHT_3K); }
            set { SetnHLtoeHLValue(COLUMN_RIGHT_3K, value); }
        }
        public string nHLeHLConversionRight4K
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_RIGHT_4K); }
            set { SetnHLtoeHLValue(COLUMN_RIGHT_4K, value); }
        }
        public string nHLeHLConversionRight6K
        {
            get { return GetnHLtoeHLDisplayString(COLUMN_RIGHT_6K); }
            set { SetnHLtoeHLValue(COLUMN_RIGHT_6K, value); }
        }

        /// <summary>
        /// Assigning this property replaces the DataSet and also queues its current XML as the
        /// pending DSLv5nHLeHLConversion preference. Writing the field directly, as loading does,
        /// skips that step.
        /// </summary>
        private DataSet nHLeHLConversion
        {
            get
            {
                return this.m_nHLeHLConversion;
            }
            set
            {
                this.m_nHLeHLConversion = value;
                this.UserPrefManager.SetPendingXmlPreference(UserPreference.DSLv5nHLeHLConversion, this.m_nHLeHLConversion.GetXml());
            }
        }

        private void InitializeConversionDataSet()
        {
            //Purpose here is to avoid reading in another schema. Since non was embedded, creates fresh DataSet with no schema.
            XmlParserContext context = new XmlParserContext(null, null, "", XmlSpace.None);
            // Reads the Active preference rather than a pending one, so pending conversion XML
            // that has not become active is not loaded here.
            string xml = this.UserPrefManager.GetXmlPreference(UserPreferencesManager.PreferenceSource.Active, UserPreference.DSLv5nHLeHLConversion);

            XmlReaderSettings settings = new XmlReaderSettings();
            XmlReader reader = XmlReader.Create(new StringReader(xml), settings, context);

            // Creating a new DataSet discards the previous one along with any unaccepted edits.
            // Without an embedded schema, ReadXml infers tables and columns from the elements,
            // which is why cells are read back through ToString and then parsed.
            this.m_nHLeHLConversion = new DataSet();
            this.m_nHLeHLConversion.ReadXml(reader);
            // The snapshot must be taken after ReadXml, because it reads every cell of the table
            // that was just loaded.
            this.SaveOriginalState();
        }

        /// <summary>
        /// Records the loaded values as the reference for IsDirty. It runs only from
        /// InitializeConversionDataSet, so accepting or rejecting changes does not move this
        /// reference.
        /// </summary>
        private void SaveOriginalState()
        {
            this.m_originalRightCurve = new Curve();
            this.m_originalRightCurve.Add(KEY_250, GetnHLtoeHLIntValue(COLUMN_RIGHT_250));
            this.m_originalRightCurve.Add(KEY_500, GetnHLtoeHLIntValue(COLUMN_RIGHT_500));
            this.m_originalRightCurve.Add(KEY_750, GetnHLtoeHLIntValue(COLUMN_RIGHT_750));
            this.m_originalRightCurve.Add(KEY_1K, GetnHLtoeHLIntValue(COLUMN_RIGHT_1K));
            this.m_originalRightCurve.Add(KEY_1K5, GetnHLtoeHLIntValue(COLUMN_RIGHT_1K5));
            this.m_originalRightCurve.Add(KEY_2K, GetnHLtoeHLIntValue(COLUMN_RIGHT_2K));
            this.m_originalRightCurve.Add(KEY_3K, GetnHLtoeHLIntValue(COLUMN_RIGHT_3K));
            this.m_originalRightCurve.Add(KEY_4K, GetnHLtoeHLIntValue(COLUMN_RIGHT_4K));
            this.m_originalRightCurve.Add(KEY_6K, GetnHLtoeHLIntValue(COLUMN_RIGHT_6K));

            this.m_originalLeftCurve = new Curve();
            this.m_originalLeftCurve.Add(KEY_250, GetnHLtoeHLIntValue(COLUMN_LEFT_250));
            this.m_originalLeftCurve.Add(KEY_500, GetnHLtoeHLIntValue(COLUMN_LEFT_500));
            this.m_originalLeftCurve.Add(KEY_750, GetnHLtoeHLIntValue(COLUMN_LEFT_750));
            this.m_originalLeftCurve.Add(KEY_1K, GetnHLtoeHLIntValue(COLUMN_LEFT_1K));
            this.m_originalLeftCurve.Add(KEY_1K5, GetnHLtoeHLIntValue(COLUMN_LEFT_1K5));
            this.m_originalLeftCurve.Add(KEY_2K, GetnHLtoeHLIntValue(COLUMN_LEFT_2K));
            this.m_originalLeftCurve.Add(KEY_3K, GetnHLtoeHLIntValue(COLUMN_LEFT_3K));
            this.m_originalLeftCurve.Add(KEY_4K, GetnHLtoeHLIntValue(COLUMN_LEFT_4K));
            this.m_originalLeftCurve.Add(KEY_6K, GetnHLtoeHLIntValue(COLUMN_LEFT_6K));

            this.m_originalTransducerType = TransducerTypeEnum;
            this.m_originalABR_Use_nHL = this.ABR_Use_nHL;
        }

        /// <summary>
        /// Turns NO_DATA into an empty string so a blank field round-trips through the setter. For
        /// example, a stored "-32767" shows as "", and a stored "15" shows as "15".
        /// </summary>
        private string GetnHLtoeHLDisplayString(String property)
        {
            int correction = this.GetnHLtoeHLIntValue(property);
            if (correction == NO_DATA)
            {
                return String.Empty;
            }
            else
            {
                return correction.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Reads row 0 of the "Conversion" table and parses the cell with invariant culture. The
        /// call throws if the table or row is missing, or if the cell does not hold an integer, for
        /// example text stored through a setter without being checked first.
        /// </summary>
        private int GetnHLtoeHLIntValue(String property)
        {
            return Int32.Parse(this.nHLeHLConversion.Tables["Conversion"].Rows[0][property].ToString(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Blank or whitespace-only text is stored as the NO_DATA number, so a cleared field reads
        /// back as empty and counts as no data. Any other text is stored as given. Calling ToString
        /// on a string returns the same text, so the culture argument does not reformat it.
        /// </summary>
        private void SetnHLtoeHLValue(String property, string value)
        {
            if (value.Trim() == String.Empty)
            {
                value = NO_DATA.ToString(CultureInfo.InvariantCulture);
            }

            this.nHLeHLConversion.Tables["Conversion"].Rows[0][property] = value.ToString(CultureInfo.CurrentCulture);
            // When binaural mode is on, the same text is also written to the opposite ear at the
            // same frequency. For example, setting Left1K to "10" writes "10" into both Left1K and
            // Right1K, and clearing Right6K writes "-32767" into both Right6K and Left6K.
            if (this.m_applyConversionBinaurally)
            {
                String targetColumn = String.Empty;
                // Every column the properties pass in has a case here. The empty default target is
                // reached only when some other column name is used.
                switch (property)
                {
                    case COLUMN_LEFT_250:
                        targetColumn = COLUMN_RIGHT_250;
                        break;
                    case COLUMN_LEFT_500:
                        targetColumn = COLUMN_RIGHT_500;
                        break;
                    case COLUMN_LEFT_750:
                        targetColumn = COLUMN_RIGHT_750;
                        break;
                    case COLUMN_LEFT_1K:
                        targetColumn = COLUMN_RIGHT_1K;
                        break;
                    case COLUMN_LEFT_1K5:
                        targetColumn = COLUMN_RIGHT_1K5;
                        break;
                    case COLUMN_LEFT_2K:
                        targetColumn = COLUMN_RIGHT_2K;
                        break;
                    case COLUMN_LEFT_3K:
                        targetColumn = COLUMN_RIGHT_3K;
                        break;
                    case COLUMN_LEFT_4K:
                        targetColumn = COLUMN_RIGHT_4K;
                        break;
                    case COLUMN_LEFT_6K:
                        targetColumn = COLUMN_RIGHT_6K;
                        break;
                    case COLUMN_RIGHT_250:
                        targetColumn = COLUMN_LEFT_250;
                        break;
                    case COLUMN_RIGHT_500:
                        targetColumn = COLUMN_LEFT_500;
                        break;
                    case COLUMN_RIGHT_750:
                        targetColumn = COLUMN_LEFT_750;
                        break;
                    case COLUMN_RIGHT_1K:
                        targetColumn = COLUMN_LEFT_1K;
                        break;
                    case COLUMN_RIGHT_1K5:
                        targetColumn = COLUMN_LEFT_1K5;
                        break;
                    case COLUMN_RIGHT_2K:
                        targetColumn = COLUMN_LEFT_2K;
                        break;
                    case COLUMN_RIGHT_3K:
                        targetColumn = COLUMN_LEFT_3K;
                        break;
                    case COLUMN_RIGHT_4K:
                        targetColumn = COLUMN_LEFT_4K;
                        break;
                    case COLUMN_RIGHT_6K:
                        targetColumn = COLUMN_LEFT_6K;
                        break;
                }
                this.nHLeHLConversion.Tables["Conversion"].Rows[0][targetColumn] = value.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Reverts the cells to the values held at the last accept on this DataSet. It does not
        /// touch the preference store or the IsDirty snapshot.
        /// </summary>
        public void RejectnHLeHLConversionChanges()
        {
            this.m_nHLeHLConversion.RejectChanges();
        }

        /// <summary>
        /// AcceptChanges commits the edited cells. Reassigning through the property then queues the
        /// committed XML as the pending preference. The snapshot is not retaken, so IsDirty still
        /// compares against the values loaded last.
        /// </summary>
        public void AcceptnHLeHLConversionChanges()
        {
            this.m_nHLeHLConversion.AcceptChanges();
            //Reset the native object.
            this.nHLeHLConversion = this.m_nHLeHLConversion;
        }

        /// <summary>
        /// Each original value is compared as a number against the value currently held in its
        /// cell, so a stored no-data cell or the current culture does not by itself report a change.
        /// </summary>
        public bool IsDirty()
        {
            // Checks run in a fixed order: the right-ear cells, then the left-ear cells, then the
            // transducer type, then the ABR flag. The first difference returns true. For example,
            // Left4K loaded as 5 and edited to 8 returns true at the left 4K check.
            if (this.m_originalRightCurve[KEY_250] != this.GetnHLtoeHLIntValue(COLUMN_RIGHT_250))
            {
                return true;
            }
            else if (this.m_originalRightCurve[KEY_500] != this.GetnHLtoeHLIntValue(COLUMN_RIGHT_500))
            {
                return true;
            }
            else if (this.m_originalRightCurve[KEY_750] != this.GetnHLtoeHLIntValue(COLUMN_RIGHT_750))
            {
                return true;
            }
            else if (this.m_originalRightCurve[KEY_1K] != this.GetnHLtoeHLIntValue(COLUMN_RIGHT_1K))
            {
                return true;
            }
            else if (this.m_originalRightCurve[KEY_1K5] != this.GetnHLtoeHLIntValue(COLUMN_RIGHT_1K5))
            {
                return true;
            }
            else if (this.m_originalRightCurve[KEY_2K] != this.GetnHLtoeHLIntValue(COLUMN_RIGHT_2K))
            {
                return true;
            }
            else if (this.m_originalRightCurve[KEY_3K] != this.GetnHLtoeHLIntValue(COLUMN_RIGHT_3K))
            {
                return true;
            }
            else if (this.m_originalRightCurve[KEY_4K] != this.GetnHLtoeHLIntValue(COLUMN_RIGHT_4K))
            {
                return true;
            }
            else if (this.m_originalRightCurve[KEY_6K] != this.GetnHLtoeHLIntValue(COLUMN_RIGHT_6K))
            {
                return true;
            }

            else if (this.m_originalLeftCurve[KEY_250] != this.GetnHLtoeHLIntValue(COLUMN_LEFT_250))
            {
                return true;
            }
            else if (this.m_originalLeftCurve[KEY_500] != this.GetnHLtoeHLIntValue(COLUMN_LEFT_500))
            {
                return true;
            }
            else if (this.m_originalLeftCurve[KEY_750] != this.GetnHLtoeHLIntValue(COLUMN_LEFT_750))
            {
                return true;
            }
            else if (this.m_originalLeftCurve[KEY_1K] != this.GetnHLtoeHLIntValue(COLUMN_LEFT_1K))
            {
                return true;
            }
            else if (this.m_originalLeftCurve[KEY_1K5] != this.GetnHLtoeHLIntValue(COLUMN_LEFT_1K5))
            {
                return true;
            }
            else if (this.m_originalLeftCurve[KEY_2K] != this.GetnHLtoeHLIntValue(COLUMN_LEFT_2K))
            {
                return true;
            }
            else if (this.m_originalLeftCurve[KEY_3K] != this.GetnHLtoeHLIntValue(COLUMN_LEFT_3K))
            {
                return true;
            }
            else if (this.m_originalLeftCurve[KEY_4K] != this.GetnHLtoeHLIntValue(COLUMN_LEFT_4K))
            {
                return true;
            }
            else if (this.m_originalLeftCurve[KEY_6K] != this.GetnHLtoeHLIntValue(COLUMN_LEFT_6K))
            {
                return true;
            }

            else if (this.m_originalTransducerType != this.TransducerTypeEnum)
            {
                return true;
            }

            else if (this.m_originalABR_Use_nHL != this.ABR_Use_nHL)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A left conversion is valid when at least two of its nine frequency cells hold a number
        /// other than NO_DATA. A cell holding 0 counts as filled. For example, values only at 500
        /// and 2K give 2 and return true, while a single value gives 1 and returns false.
        /// </summary>
        public bool GetIsLeftConversionValid()
        {
            int numValid = 0;
            const int NUM_VALID_MIN = 2;

            string[] columns = { COLUMN_LEFT_250, COLUMN_LEFT_500, COLUMN_LEFT_750, COLUMN_LEFT_1K, COLUMN_LEFT_1K5, COLUMN_LEFT_2K, COLUMN_LEFT_3K, COLUMN_LEFT_4K, COLUMN_LEFT_6K };

            foreach (String column in columns)
            {
                if (this.GetnHLtoeHLIntValue(column) != NO_DATA)
                {
                    numValid++;
                }
            }

            return (numValid >= NUM_VALID_MIN);
        }

        /// <summary>
        /// Applies the same rule to the right-ear columns: at least two of the nine cells must hold
        /// something other than NO_DATA.
        /// </summary>
        public bool GetIsRightConversionValid()
        {
            int numValid = 0;
            const int NUM_VALID_MIN = 2;

            string[] columns = { COLUMN_RIGHT_250, COLUMN_RIGHT_500, COLUMN_RIGHT_750, COLUMN_RIGHT_1K, COLUMN_RIGHT_1K5, COLUMN_RIGHT_2K, COLUMN_RIGHT_3K, COLUMN_RIGHT_4K, COLUMN_RIGHT_6K };

            foreach (String column in columns)
            {
                if (this.GetnHLtoeHLIntValue(column) != NO_DATA)
                {
                    numValid++;
                }
            }

            return (numValid >= NUM_VALID_MIN);
        }

        /// <summary>
        /// Each constant is the exact name of one per-cell string property of this class. Renaming
        /// one of those properties means changing its constant here as well.
        /// </summary>
        public class PropertyNames
        {
            public const string Left250 = "nHLeHLConversionLeft250";
            public const string Left500 = "nHLeHLConversionLeft500";
            public const string Left750 = "nHLeHLConversionLeft750";
            public const string Left1K = "nHLeHLConversionLeft1K";
            public const string Left1K5 = "nHLeHLConversionLeft1K5";
            public const string Left2K = "nHLeHLConversionLeft2K";
            public const string Left3K = "nHLeHLConversionLeft3K";
            public const string Left4K = "nHLeHLConversionLeft4K";
            public const string Left6K = "nHLeHLConversionLeft6K";

            public const string Right250 = "nHLeHLConversionRight250";
            public const string Right500 = "nHLeHLConversionRight500";
            public const string Right750 = "nHLeHLConversionRight750";
            public const string Right1K = "nHLeHLConversionRight1K";
            public const string Right1K5 = "nHLeHLConversionRight1K5";
            public const string Right2K = "nHLeHLConversionRight2K";
            public const string Right3K = "nHLeHLConversionRight3K";
            public const string Right4K = "nHLeHLConversionRight4K";
            public const string Right6K = "nHLeHLConversionRight6K";
        }


    
    };
}
