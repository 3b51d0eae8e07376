using System.Collections;
using System.Collections.Generic;
using System.Resources;
using Xunit;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;

namespace Zenrovio.Inspire.FittingViews.WPF.Tests
{
    /// <summary>
    /// The indicator and memory views merge dictionaries and show icons by component path
    /// (/Zenrovio.Inspire.FittingViews.WPF;component/...). WPF looks each up in the assembly's .g.resources under that
    /// path, lower-cased, a XAML page compiled to .baml; a view whose part is missing does not load.
    /// </summary>
    public class ComponentResourcesTests
    {
        [Fact]
        public void TheDictionariesAndIconsThatTheViewsNameArePartsOfTheAssembly()
        {
            var assembly = typeof(DataLoggingMeasuredValueMapping).Assembly;
            var parts = new HashSet<string>();
            using (var stream = assembly.GetManifestResourceStream("Zenrovio.Inspire.FittingViews.WPF.g.resources"))
            using (var reader = new ResourceReader(stream))
            {
                IDictionaryEnumerator entry = reader.GetEnumerator();
                while (entry.MoveNext())
                {
                    parts.Add((string)entry.Key);
                }
            }

            Assert.Subset(parts, new HashSet<string>
            {
                "indicators/indicatorviewresources.baml",
                "common/resources.baml",
                "common/expanderlisttogglebuttonstyle.baml",
                "bin/resources/icons/appleiconblack.png",
                "bin/resources/icons/receiverinert.png",
                "bin/resources/icons/transmitterinert.png",
            });
        }
    }
}
