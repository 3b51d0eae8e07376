using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Host.Common.Tests
{
    // The start's steps before the main window, on the settings files that the build copies beside every host (and so
    // beside this test, which references the hosts' common part). The preference manager, its facades and the theme
    // manager do not load under Mono (see the README), so the defaults are read with UserPreferencesData, to which the
    // manager hands every read.
    public partial class StartFilesTests
    {
        // The defaults that the manager loads for the manufacturer's selected audience when the office system holds
        // no preferences: Manufacturers/<Manufacturer>/Inspire_<TargetAudience>.xml in the configuration folder, the
        // folder of Zenrovio.Inspire.Framework.GlobalResources's assembly (under Mono AppSettings stops at Windows' advapi32, and the manager's lookup joins
        // the manufacturer's folder with a backslash).
        private static XmlDocument LoadDefaults()
        {
            string configPath = Path.GetDirectoryName(typeof(AppSettings).Assembly.Location);
            string manufacturer = new UserPreferenceServices().Manufacturer;
            var defaultsDoc = new XmlDocument();
            defaultsDoc.Load(Path.Combine(configPath, "Manufacturers", manufacturer, "Inspire_Default.xml"));
            return defaultsDoc;
        }

        // The manager's GetDatasetPreference: the preference's element read as a DataSet.
        private static DataSet ReadDataset(UserPreferencesData defaults, UserPreference preference)
        {
            var dataset = new DataSet();
            dataset.ReadXml(new StringReader(defaults.GetOuterXmlPreference(preference)));
            return dataset;
        }

        [Fact]
        public void TheStartLoadsTheDefaultPreferencesOfTheShippedManufacturer()
        {
            XmlDocument defaultsDoc = LoadDefaults();
            Assert.True(Convert.ToInt32(defaultsDoc.DocumentElement.GetAttribute("version"), CultureInfo.InvariantCulture) >= 6);
            var defaults = new UserPreferencesData(defaultsDoc);
            Assert.Equal("Default", defaults.GetStringPreference(UserPreference.TargetAudience));
            Assert.Equal("en-US", defaults.GetStringPreference(UserPreference.Locale));
            Assert.Equal((int)InspireMode.Full, defaults.GetIntPreference(UserPreference.InspireMode));
            Assert.False(defaults.GetBoolPreference(UserPreference.TrackUsageData));
            Assert.Equal(RFProfileLocales.Automatic, (RFProfileLocales)Enum.Parse(typeof(RFProfileLocales), defaults.GetStringPreference(UserPreference.RFProfileCountry)));

            // The facades that the start builds read these: the general facade's order incentive, the targets'
            // levels (the fallbacks of Zenrovio.Inspire.Framework.FittingLogicCore's RefreshInputLevels) and default formula (GetDefaultFittingFormula's
            // own), and the digital volume control range of the preferences' General tab.
            Assert.False(defaults.GetBoolPreference(UserPreference.ShowOrderIncentive));
            Assert.Equal(new[] { 50, 65, 80 }, new[] { UserPreference.TargetLevelSoft, UserPreference.TargetLevelMedium, UserPreference.TargetLevelLoud }.Select(defaults.GetIntPreference));
            Assert.Equal(FittingFormula.DSL, (FittingFormula)defaults.GetIntPreference(UserPreference.DefaultFittingFormula));
            Assert.Equal(20, defaults.GetIntPreference(UserPreference.DefaultDigitalVCRange));
        }

        [Fact]
        public void EveryPreferenceHasAnElementThatItsGettersAndSettersFind()
        {
            // A preference that the defaults lack throws InvalidUserPreferenceException when it is read or set, and the
            // start reads and sets them outside any catch; setting each one to its own value changes nothing.
            var defaults = new UserPreferencesData(LoadDefaults());
            foreach (UserPreference preference in Enum.GetValues(typeof(UserPreference)))
            {
                Assert.False(defaults.SetStringPreference(preference, defaults.GetStringPreference(preference)));
            }
        }

        [Fact]
        public void TheDefaultsTablesHaveTheRowsAndColumnsTheirReadersIndex()
        {
            var defaults = new UserPreferencesData(LoadDefaults());

            // Zenrovio.Inspire.Framework.FittingLogicCore's GlobalFittingData: a ReserveGain row per formula key it names, each style column an integer; Zenrovio.Inspire.Main's
            // reserve gain dialog heads the columns from the ReserveGainHeader row, index by index.
            DataSet reserveGain = ReadDataset(defaults, UserPreference.ReserveGainPreferences);
            DataTable gains = reserveGain.Tables["ReserveGain"];
            Assert.Equal(8, gains.Rows.Count);
            foreach (DataRow row in gains.Rows)
            {
                Assert.StartsWith("PFS_UI_Shell_UserPreferencesXML_FittingFormula_", (string)row["FittingFormula"]);
                foreach (string column in new[] { "CICVC", "CICNOVC", "ITCVC", "ITCNOVC", "ITEVC", "ITENOVC", "BTE13VC", "BTE13NOVC", "BTE312VC", "BTE312NOVC", "BTE675VC", "OTENOVC", "RICNOVC", "RICT2" })
                {
                    Assert.Equal(0, Convert.ToInt32(row[column], CultureInfo.InvariantCulture));
                }
            }
            Assert.Equal(gains.Columns.Cast<DataColumn>().Select(c => c.ColumnName), reserveGain.Tables["ReserveGainHeader"].Columns.Cast<DataColumn>().Select(c => c.ColumnName));

            // Zenrovio.Inspire.Framework.UserPreferencesLogicCore's FittingFormulaListManager: the audience's formulas and the hidden ones, by number, each a formula
            // of its list (the comparer's order) whose own preference enables it.
            DataTable offered = ReadDataset(defaults, UserPreference.DefaultFittingFormula).Tables["FittingFormula"];
            DataTable hidden = ReadDataset(defaults, UserPreference.HiddenFittingFormulas).Tables["FittingFormula"];
            var comparer = new FittingFormulaComparer();
            FittingFormula[] formulas = offered.Rows.Cast<DataRow>().Concat(hidden.Rows.Cast<DataRow>())
                .Select(row => (FittingFormula)Convert.ToInt32(row["value"], CultureInfo.InvariantCulture)).ToArray();
            Assert.Equal(12, formulas.Distinct().Count());
            Assert.All(formulas, formula => Assert.Equal(1, comparer.Compare(formula, FittingFormula.Pelvitix)));
            Assert.True(defaults.GetBoolPreference(UserPreference.FittingFormula_Custom));
            Assert.Equal(FittingFormula.Custom, (FittingFormula)Convert.ToInt32(hidden.Rows[0]["value"], CultureInfo.InvariantCulture));

            // Zenrovio.Inspire.Main's option converter shows column 1 of each row, "-1" as "none"; the preferences' General tab requires
            // the stored range among its choices.
            Assert.Equal("-1", ReadDataset(defaults, UserPreference.TargetLevelSoft).Tables["TargetLevel"].Rows[0].ItemArray[1]);
            Assert.Contains("20", ReadDataset(defaults, UserPreference.DefaultDigitalVCRange).Tables["VCRange"].Rows.Cast<DataRow>().Select(row => row["value"]));

            // Zenrovio.Inspire.Framework.UserPreferencesLogicCore's DSLv5 facade reads row 0 of the conversion table as integers (no data is -32767), the wireless
            // facade the serial numbers under IgnoreSerialNumbers.
            DataRow conversion = ReadDataset(defaults, UserPreference.DSLv5nHLeHLConversion).Tables["Conversion"].Rows[0];
            Assert.Equal(-32767, int.Parse(conversion["Right6K"].ToString(), CultureInfo.InvariantCulture));
            var ignored = new XmlDocument();
            ignored.LoadXml(defaults.GetOuterXmlPreference(UserPreference.IgnoreSerialNumberList));
            Assert.NotNull(ignored.SelectSingleNode("//IgnoreSerialNumbers"));
        }
    }
}
