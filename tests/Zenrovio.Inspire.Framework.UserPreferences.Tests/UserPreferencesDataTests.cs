/*
 * Builds UserPreferencesData from a small office-style preferences document. It checks saving and
 * reloading, the change flags that setters return, the narrow reading of booleans, the
 * independence of deep clones, and the enum check on the changed-preferences list.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferences.Tests
{
    // UserPreferencesManager itself cannot start under Mono: its target audience lookup goes through
    // AppSettings, whose type initializer calls advapi32. These tests use the data it saves and loads.
    public class UserPreferencesDataTests
    {
        /// <summary>
        /// A version 6 document with four Pref elements; the one with id 181 carries a child Option
        /// element, which the inner and outer XML preferences read and replace.
        /// </summary>
        private static XmlDocument OfficeDocument()
        {
            var doc = new XmlDocument();
            doc.LoadXml(
                "<PFSNETUserPreferences version=\"6\">" +
                "<Pref id=\"24\" value=\"1\" />" +
                "<Pref id=\"54\" value=\"US\" />" +
                "<Pref id=\"197\" value=\"1\" />" +
                "<Pref id=\"181\" value=\"0\"><Option name=\"a\" value=\"1\" /></Pref>" +
                "</PFSNETUserPreferences>");
            return doc;
        }

        [Fact]
        public void PreferencesAreSavedAndLoadedBack()
        {
            var prefs = new UserPreferencesData(OfficeDocument());
            prefs.SetIntPreference(UserPreference.DefaultFittingFormula, 18);
            prefs.SetStringPreference(UserPreference.TargetAudience, "Canada");
            prefs.SetBoolPreference(UserPreference.InspireMode, false);
            prefs.SetInnerXmlPreference(UserPreference.NonDefaultFittingFormula, "<Option name=\"b\" value=\"2\" />");

            // Saved the way the manager hands it to the office system, then read back from the text.
            var writer = new StringWriter();
            // WriteTo emits the preferences as text, and loading that text into a new document
            // checks the saved form rather than shared objects.
            prefs.WriteTo(new XmlTextWriter(writer));
            var saved = new XmlDocument();
            saved.LoadXml(writer.ToString());
            var loaded = new UserPreferencesData(saved);

            Assert.Equal(18, loaded.GetIntPreference(UserPreference.DefaultFittingFormula));
            Assert.Equal("Canada", loaded.GetStringPreference(UserPreference.TargetAudience));
            Assert.False(loaded.GetBoolPreference(UserPreference.InspireMode));
            // The outer XML is the whole Pref element, with its attributes kept and only its
            // children replaced by the new inner XML.
            Assert.Equal("<Pref id=\"181\" value=\"0\"><Option name=\"b\" value=\"2\" /></Pref>", loaded.GetOuterXmlPreference(UserPreference.NonDefaultFittingFormula));
            Assert.Equal(prefs.ToString(), loaded.ToString());
        }

        [Fact]
        public void SettersReportOnlyRealChangesAndUnknownPreferencesThrow()
        {
            var prefs = new UserPreferencesData(OfficeDocument());

            // Setting the value already stored returns false; a different value returns true.
            Assert.False(prefs.SetIntPreference(UserPreference.DefaultFittingFormula, 1));
            Assert.True(prefs.SetIntPreference(UserPreference.DefaultFittingFormula, 2));
            // Inner XML equal to the current children also counts as no change.
            Assert.False(prefs.SetInnerXmlPreference(UserPreference.NonDefaultFittingFormula, "<Option name=\"a\" value=\"1\" />"));

            Assert.False(prefs.HasPreference(UserPreference.Locale));
            // A preference missing from the document is not added by a set; both get and set
            // throw.
            Assert.Throws<InvalidUserPreferenceException>(() => prefs.GetStringPreference(UserPreference.Locale));
            Assert.Throws<InvalidUserPreferenceException>(() => prefs.SetStringPreference(UserPreference.Locale, "en"));
        }

        [Fact]
        public void OnlyOneAndLowerCaseTrueReadAsTrue()
        {
            var prefs = new UserPreferencesData(OfficeDocument());
            Assert.True(prefs.GetBoolPreference(UserPreference.InspireMode));
            prefs.SetStringPreference(UserPreference.InspireMode, "true");
            Assert.True(prefs.GetBoolPreference(UserPreference.InspireMode));
            prefs.SetStringPreference(UserPreference.InspireMode, "True");
            // The check is case-sensitive: "True" stored as a string reads back as false.
            Assert.False(prefs.GetBoolPreference(UserPreference.InspireMode));
        }

        [Fact]
        public void PendingCopiesShareNothingWithTheActiveData()
        {
            var source = OfficeDocument();
            var active = new UserPreferencesData(source);
            var pending = active.DeepClone();

            pending.SetIntPreference(UserPreference.DefaultFittingFormula, 9);
            // Changing the source document after construction must not reach the active data, and
            // the clone's change must not reach it either, so neither object may keep reading the
            // source.
            source.DocumentElement.FirstChild.Attributes["value"].Value = "7";

            Assert.Equal(1, active.GetIntPreference(UserPreference.DefaultFittingFormula));
            Assert.Equal(9, pending.GetIntPreference(UserPreference.DefaultFittingFormula));
        }

        [Fact]
        public void TheChangedPreferencesListTakesOnlyDefinedPreferences()
        {
            var changed = new UserPreferencesCollection { UserPreference.Locale };
            Assert.True(changed.Contains(UserPreference.Locale));
            // -12345 is not a defined UserPreference, and both Add and Contains reject it with
            // ArgumentException instead of returning false.
            Assert.Throws<ArgumentException>(() => changed.Add((UserPreference)(-12345)));
            Assert.Throws<ArgumentException>(() => changed.Contains((UserPreference)(-12345)));
        }
    }
}
