using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;

namespace Zenrovio.Inspire.FittingViews.WPF.Tests
{
    /// <summary>
    /// The views merge dictionaries and show icons by component path (/Zenrovio.Inspire.FittingViews.WPF;component/...).
    /// WPF looks each up in the assembly's .g.resources under that path, lower-cased, a XAML page compiled to .baml;
    /// a view that names a part the assembly lacks does not load.
    /// </summary>
    public class ComponentResourcesTests
    {
        [Fact]
        public void EveryPartThatACompiledViewNamesIsInTheAssembly()
        {
            var assembly = typeof(DataLoggingMeasuredValueMapping).Assembly;
            var parts = new Dictionary<string, byte[]>();
            using (var stream = assembly.GetManifestResourceStream("Zenrovio.Inspire.FittingViews.WPF.g.resources"))
            using (var reader = new ResourceReader(stream))
            {
                IDictionaryEnumerator entry = reader.GetEnumerator();
                while (entry.MoveNext())
                {
                    reader.GetResourceData((string)entry.Key, out _, out byte[] data);
                    parts[(string)entry.Key] = data;
                }
            }

            var named = new Regex(@"/Zenrovio\.Inspire\.FittingViews\.WPF;component/([^""'\s\x00-\x1f]+\.(?:xaml|png|ico|jpg|gif))", RegexOptions.IgnoreCase);
            var found = new List<string>();
            var missing = new List<string>();
            foreach (var baml in parts.Where(p => p.Key.EndsWith(".baml")))
            {
                foreach (Match match in named.Matches(Encoding.UTF8.GetString(baml.Value)))
                {
                    string path = match.Groups[1].Value.ToLowerInvariant();
                    path = path.EndsWith(".xaml") ? Path.ChangeExtension(path, ".baml") : path;
                    found.Add(path);
                    if (!parts.ContainsKey(path))
                    {
                        missing.Add(baml.Key + " -> " + path);
                    }
                }
            }

            Assert.NotEmpty(found);
            Assert.Empty(missing);
        }
    }
}
