/*
 * Checks the manufacturer configuration and skin files copied beside Setup. There must be exactly
 * one manufacturer, its skin and the Common skin together must define one toolbarLogo whose image
 * file exists, and every assembly those skins reference by namespace must be present as a .dll.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Inspire.Setup.Model;
using Xunit;

namespace Inspire.Setup.Tests
{
    // The files shipped beside Setup, read from Setup's own folder as App's start sets it.
    [Collection("Current directory")]
    public class ShippedFilesTests : IDisposable
    {
        private readonly string _oldDirectory = Environment.CurrentDirectory;

        public ShippedFilesTests()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _oldDirectory;
        }

        [Fact]
        public void ShippedManufacturerHasItsSkinBesideSetupWithTheLogo()
        {
            var m = new ManufacturersData().Manufacturers.Single();
            Assert.Equal("Zenrovio", m.Name);
            Assert.Equal("Default", m.TargetAudience);

            // MainWindow merges Common and the manufacturer's skin; SetupViewModel copies toolbarLogo.
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            var skins = new[] { "Common", m.Skin }.Select(s => XDocument.Load(Path.Combine("Skins", s + ".xaml"))).ToList();
            var logo = skins.SelectMany(d => d.Root.Elements()).Single(e => (string)e.Attribute(x + "Key") == "toolbarLogo");
            // Removing the pack siteoforigin prefix leaves a path relative to the current
            // directory, which the constructor set to Setup's folder.
            Assert.True(File.Exists(((string)logo.Attribute("ImageSource")).Replace("pack://siteoforigin:,,,/", string.Empty)));
            var assemblies = skins.SelectMany(d => d.Root.Attributes()).Where(a => a.IsNamespaceDeclaration && a.Value.Contains(";assembly="));
            // The assembly name is the text after the last '=', so a declaration ending in
            // assembly=Name needs Name.dll beside Setup.
            Assert.All(assemblies, a => Assert.True(File.Exists(a.Value.Split('=').Last() + ".dll"), a.Value));
        }
    }
}
