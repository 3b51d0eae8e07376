/*
 * Checks how ManufacturersData builds its manufacturer list from a Manufacturers.config file in
 * the current directory, both with and without a MANUFACTURER program argument. Each test gets a
 * fresh temporary folder that holds a two-brand config, and the constructor makes that folder the
 * current directory. Dispose puts the old directory back and clears the shared argument list
 * before it deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Inspire.InstallProcess;
using Inspire.Setup.Model;
using Xunit;

namespace Inspire.Setup.Tests
{
    // One class: the current directory and the run mode are shared by the whole process.
    [Collection("Current directory")]
    public class ManufacturersDataTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the directory from
        /// before the test switched it.
        /// </summary>
        private readonly string _oldDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// Each instance gets a new GUID, and xUnit builds one instance per test, so no two tests
        /// share a folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "SetupTests-" + Guid.NewGuid().ToString("N"));

        public ManufacturersDataTests()
        {
            Directory.CreateDirectory(_dir);
            new XDocument(new XElement("Manufacturers",
                Brand("Zenrovio", "ZenSlides", "ZenSkin", "Zenrovio Brazil"),
                Brand("SyleVo", "SyleSlides", "SyleSkin", "SyleVo Default"))).Save(Path.Combine(_dir, "Manufacturers.config"));
            Environment.CurrentDirectory = _dir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _oldDirectory;
            // Args is a process-wide singleton, so clearing it keeps the MANUFACTURER argument
            // from reaching the next test.
            ProgramArgumentMode.Instance.Args = new string[0];
            Directory.Delete(_dir, true);
        }

        private static XElement Brand(string name, string slides, string skin, string audience)
        {
            return new XElement("Manufacturer", new XElement("Name", name), new XElement("Slides", slides),
                new XElement("Skin", skin), new XElement("TargetAudience", audience));
        }

        [Fact]
        public void ManufacturerArgumentKeepsOnlyTheFirstBrandUnderTheGivenName()
        {
            ProgramArgumentMode.Instance.Args = new[] { "MANUFACTURER=LanraVel General" };

            var m = new ManufacturersData().Manufacturers.Single();

            Assert.Equal("LanraVel General", m.Name);
            Assert.Equal("Prinovan Group", m.Slides);
            Assert.Equal("Zenrovio", m.Skin);
            Assert.Equal("Zenrovio Brazil", m.TargetAudience);
        }

        [Fact]
        public void WithoutArgumentEveryBrandOfTheFileIsKeptInOrder()
        {
            var brands = new ManufacturersData().Manufacturers;

            Assert.Equal(new[] { "ZenSkin", "SyleSkin" }, brands.Select(b => b.Skin));
            Assert.Equal(new[] { "Zenrovio Brazil", "SyleVo Default" }, brands.Select(b => b.TargetAudience));
        }
    }
}
