/*
 * Checks the translation lookup in several ways: installer keys read from the shipped data, the
 * fallback order across audience, locale, Default, English and the key itself, and string sets
 * kept apart. It also covers the context setter with its change event, and checks that every key
 * Setup's sources name has an English text. Because the context is static, the constructor and
 * Dispose both reset it to Default and English, and Dispose deletes any resource files a test
 * wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using Inspire.Setup.Translation;
using InspireStringEnums;
using Zenrovio.Translation;
using Xunit;

namespace Inspire.Setup.Translation.Tests
{
    // One class: the target audience and locale are shared by the whole process.
    public class TranslationTests : IDisposable
    {
        private readonly List<string> _files = new List<string>();

        public TranslationTests()
        {
            TranslationManager.SetContext("Default", "en");
        }

        public void Dispose()
        {
            TranslationManager.SetContext("Default", "en");
            _files.ForEach(File.Delete);
        }

        // Writes a string set's data file for one audience and locale beside Zenrovio.Translation.dll.
        private void Data(TranslationManager manager, string fileName, params string[] pairs)
        {
            string path = Path.Combine(manager.ResourceDLLDirectory, fileName);
            using (var writer = new ResXResourceWriter(path))
            {
                // The pairs alternate key and value, so their count must be even; an odd count
                // reads past the end at pairs[i + 1].
                for (int i = 0; i < pairs.Length; i += 2) writer.AddResource(pairs[i], pairs[i + 1]);
            }
            // The path is recorded so that Dispose deletes the file even when the test fails.
            _files.Add(path);
        }

        [Fact]
        public void InstallerKeyIsTranslatedFromTheShippedData()
        {
            Assert.Equal("Welcome", UITranslator.GetString(InspireInstallerStringKeys.TaskPageNItemWelcome));
            Assert.Equal("{0}% complete", UITranslator.GetString(InspireInstallerStringKeys.ProgressPageNUpdatedText));

            // An audience without installer data of its own gets the Default strings.
            UITranslator.Context = new ResourceContext("Zenrovio Korea Quavilor", "en");
            Assert.Equal("Install", UITranslator.GetString(InspireInstallerStringKeys.TaskPageNItemInstall));
            // The context keeps the audience it was given, even though the text came from the
            // Default data.
            Assert.Equal("Zenrovio Korea Quavilor", UITranslator.Context.targetAudience);
        }

        [Fact]
        public void EveryKeySetupReadsHasAShippedEnglishText()
        {
            // The keys Setup's views (CatString) and code (UITranslator.GetString("...")) read.
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "Zenrovio.sln"))) root = root.Parent;
            string src = Path.Combine(root.FullName, "Inspire.Setup", "src");
            // A sorted set drops keys that are used in several files.
            var keys = new SortedSet<string>();
            foreach (string file in Directory.GetFiles(src, "*.xaml", SearchOption.AllDirectories))
                foreach (Match m in Regex.Matches(File.ReadAllText(file), @"CatString\s+(\w+)")) keys.Add(m.Groups[1].Value);
            // Only string-literal keys are matched; calls that pass an enum key or a variable are
            // not collected.
            foreach (string file in Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories))
                foreach (Match m in Regex.Matches(File.ReadAllText(file), @"UITranslator\.GetString\(\s*""([^""]+)""")) keys.Add(m.Groups[1].Value);
            // These guard the scan itself: if the path or the patterns stopped matching, the set
            // would be empty and the final check would pass with nothing tested.
            Assert.Contains("FinishedSuccessHeader", keys);
            Assert.Contains("CancelPrompt", keys);

            // GetString shows the key itself when no data holds it; GetObject is null then.
            Assert.Empty(keys.Where(key => !(UITranslator.GetObject(key) is string)));
        }

        [Fact]
        public void LookupFallsBackFromAudienceAndLocaleToDefaultThenEnglishThenKey()
        {
            var manager = new TranslationManager("FallbackSet");
            Data(manager, "FallbackSet_Zenrovio Canada French.fr.resx", "Both", "audience fr");
            Data(manager, "FallbackSet_Default.fr.resx", "Both", "default fr", "LocaleOnly", "default fr only");
            Data(manager, "FallbackSet_Default.en.resx", "Both", "default en", "LocaleOnly", "default en", "EnglishOnly", "english");

            TranslationManager.SetContext("Zenrovio Canada French", "fr");
            // Traced through the lookup: Both is in the audience's French file. LocaleOnly is not,
            // so Default French answers. EnglishOnly is only in Default English. Missing_Key is in
            // none, so GetString returns the key itself.
            Assert.Equal("audience fr", manager.GetString("Both"));
            Assert.Equal("default fr only", manager.GetString("LocaleOnly"));
            Assert.Equal("english", manager.GetString("EnglishOnly"));
            Assert.Equal("Missing_Key", manager.GetString("Missing_Key"));
            Assert.Null(manager.GetObject("Missing_Key"));

            // Another string set does not see this set's data.
            Assert.Equal("Both", new TranslationManager("OtherSet").GetString("Both"));

            // LocalResource reads the audience and locale it is given, not the current context.
            Assert.Equal("default en", new LocalResource().GetTranslatedText("FallbackSet", "Zenrovio Canada French", "en", "Both"));
        }

        [Fact]
        public void SetContextKeepsANullPartAndRaisesContextChangedOnlyOnAChange()
        {
            int raised = 0;
            EventHandler handler = (s, e) => raised++;
            TranslationManager.ContextChanged += handler;
            try
            {
                TranslationManager.SetContext("SyleDor Korea", "ko");
                TranslationManager.SetContext(null, "en");
                Assert.Equal("SyleDor Korea", TranslationManager.TargetAudience);
                Assert.Equal("en", TranslationManager.Locale);
                TranslationManager.SetContext("SyleDor Korea", null);
                // Three calls give two raises. The first changes both parts, and the second keeps
                // the audience but turns ko to en. The third keeps the locale and repeats the
                // audience, so nothing changes.
                Assert.Equal(2, raised);

                Assert.True(TranslationManager.IsTargetAudienceKorea());
                Assert.False(TranslationManager.IsTargetAudienceJapan());
            }
            finally
            {
                // The event is static, so a handler left attached would go on counting during
                // later tests.
                TranslationManager.ContextChanged -= handler;
            }
        }
    }
}
