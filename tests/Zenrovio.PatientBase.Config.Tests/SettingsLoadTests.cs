/*
 * Tests loading the patient database settings from an XML file and the rules for activating,
 * adding and marking databases. Each test writes a fresh file under a unique temporary name, loads
 * it through the persisted-settings helper, and Dispose deletes the file. The file lists three
 * databases, two in this machine's data location and one elsewhere, so each test can check that
 * rules scoped to the location leave the third alone.
 */
using System;
using System.IO;
using System.Linq;
using Zenrovio.PatientBase.Config;
using Xunit;

namespace Zenrovio.PatientBase.Config.Tests
{
    public class SettingsLoadTests : IDisposable
    {
        /// <summary>
        /// A GUID name per test instance keeps parallel or repeated runs from reading each other's
        /// file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        public void Dispose() => File.Delete(_file);

        // Writes a settings file with one database in this machine's data location and one elsewhere.
        private PatientBaseSettings LoadWritten(string activeName = "Main")
        {
            // The location is read from the config, so the first two entries match whatever path
            // this machine uses.
            string here = PatientBaseConfig.PatientBaseDataFolderForMatchingSettings;
            File.WriteAllText(_file,
                "<?xml version=\"1.0\"?>\n<PatientBaseSettings>\n" +
                "  <Databases>\n" +
                $"    <Database dblocation=\"{here}\" name=\"{activeName}\" status=\"Active\" />\n" +
                $"    <Database dblocation=\"{here}\" name=\"Spare\" status=\"Inactive\" />\n" +
                "    <Database dblocation=\"Elsewhere\" name=\"Far\" status=\"Active\" />\n" +
                "  </Databases>\n" +
                "  <SyncSettings><SyncInterval>15</SyncInterval><StartupDelay>5</StartupDelay>" +
                "<SyncProviderCommandTimeout>600</SyncProviderCommandTimeout><BatchingDirectory>C:\\Batch</BatchingDirectory></SyncSettings>\n" +
                "  <DatabaseCommandTimeout>45</DatabaseCommandTimeout>\n" +
                "  <Version>2</Version>\n" +
                "</PatientBaseSettings>\n");
            return PersistedSettingsHelper<PatientBaseSettings>.Load(_file);
        }

        [Fact]
        public void SettingsLoadFromTheFile()
        {
            var settings = LoadWritten();

            // FileName records the path the settings were loaded from.
            Assert.Equal(_file, settings.FileName);
            Assert.Equal(15, settings.SyncSettings.SyncInterval);
            Assert.Equal(5, settings.SyncSettings.StartupDelay);
            Assert.Equal(600, settings.SyncSettings.SyncProviderCommandTimeout);
            Assert.Equal(@"C:\Batch", settings.SyncSettings.BatchingDirectory);
            Assert.Equal(45, settings.DatabaseCommandTimeout);
            Assert.Equal(3, settings.DatabaseCommandMaxRetries); // absent from the file: default kept
            Assert.Equal(new[] { "Main", "Spare", "Far" }, settings.Databases.Select(d => d.Name));
            // Only the databases of this machine's data location count as in location.
            Assert.Equal(new[] { "Main", "Spare" }, settings.DatabasesInLocation.Select(d => d.Name));
            Assert.Equal(DbStatus.Inactive, settings.Databases[1].Status);
        }

        [Fact]
        public void ActivatingADatabaseDeactivatesTheOthersInLocationOnly()
        {
            var settings = LoadWritten();

            settings.ActivateDatabase("Spare");

            // Spare becomes active and Main, in the same location, becomes inactive, while Far,
            // outside it, stays active; an unknown name throws.
            Assert.Equal(new[] { DbStatus.Inactive, DbStatus.Active, DbStatus.Active }, settings.Databases.Select(d => d.Status).ToArray());
            Assert.Throws<Exception>(() => settings.ActivateDatabase("Missing"));
        }

        [Fact]
        public void AddingRejectsADuplicateNameAndASecondCreate()
        {
            var settings = LoadWritten();

            // Main already exists, so adding it again throws ArgumentException.
            Assert.Throws<ArgumentException>(() => settings.AddDatabase("Main"));
            // A new database starts in Create and is placed last, and while it stays in Create a
            // second plain add throws.
            settings.AddDatabase("New");
            Assert.Equal(DbStatus.Create, settings.DatabasesInLocation.Last().Status);
            Assert.Throws<ArgumentException>(() => settings.AddDatabase("Newer"));
            // A database that already exists is tracked as inactive, even while another is in Create.
            settings.AddDatabase("Attached", true);
            Assert.Equal(DbStatus.Inactive, settings.Databases.Last().Status);
        }

        [Fact]
        public void MarkingForUseKeepsTheActiveDatabase()
        {
            var settings = LoadWritten();
            // Third is added directly to the list in this location, already in Use.
            settings.Databases.Add(new DatabaseSettingsInfo { Name = "Third", Status = DbStatus.Use, DbLocation = PatientBaseConfig.PatientBaseDataFolderForMatchingSettings });

            settings.MarkDatabaseForUse("Spare");

            // After marking, Main stays Active, Spare becomes Use, Far is untouched and Third
            // falls back to Inactive, leaving a single database in Use.
            Assert.Equal(new[] { DbStatus.Active, DbStatus.Use, DbStatus.Active, DbStatus.Inactive }, settings.Databases.Select(d => d.Status).ToArray());
        }
    }
}
