using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Xunit;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Host.Common.Tests
{
    // The start's steps before the main window, on the settings files that the build copies beside every host (and so
    // beside this test, which references the hosts' common part).
    public partial class StartFilesTests
    {
        [Fact]
        public void TheStartLoadsTheDefaultPreferencesOfTheShippedManufacturer()
        {
            // The defaults that the manager loads for the manufacturer's selected audience when the office system
            // holds no preferences: Manufacturers/<Manufacturer>/Inspire_<TargetAudience>.xml in the configuration
            // folder, the folder of 019's assembly (under Mono AppSettings stops at Windows' advapi32, and the
            // manager's lookup joins the manufacturer's folder with a backslash).
            string configPath = Path.GetDirectoryName(typeof(AppSettings).Assembly.Location);
            string manufacturer = new UserPreferenceServices().Manufacturer;
            var defaultsDoc = new XmlDocument();
            defaultsDoc.Load(Path.Combine(configPath, "Manufacturers", manufacturer, "Inspire_Default.xml"));
            Assert.True(Convert.ToInt32(defaultsDoc.DocumentElement.GetAttribute("version"), CultureInfo.InvariantCulture) >= 6);
            var defaults = new UserPreferencesData(defaultsDoc);
            string targetAudience = defaults.GetStringPreference(UserPreference.TargetAudience);
            string locale = defaults.GetStringPreference(UserPreference.Locale);
            Assert.Equal("Default", targetAudience);
            Assert.Equal("en-US", locale);
            Assert.Equal((int)InspireMode.Full, defaults.GetIntPreference(UserPreference.InspireMode));
            Assert.False(defaults.GetBoolPreference(UserPreference.TrackUsageData));
            Assert.Equal(RFProfileLocales.Automatic, (RFProfileLocales)Enum.Parse(typeof(RFProfileLocales), defaults.GetStringPreference(UserPreference.RFProfileCountry)));
        }
    }
}
