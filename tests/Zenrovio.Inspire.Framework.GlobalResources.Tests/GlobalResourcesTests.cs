/*
 * Checks lookups that follow the static UITranslator.Context: translations with their fallback
 * chain, feature switches per audience and locale, the news entry, the support address and the
 * bulleted-list helper. Each test sets the context first, since it is shared static state.
 */
using System.IO;
using InspireStringEnums;
using Xunit;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.GlobalResources.Tests
{
    public class GlobalResourcesTests
    {
        private static void SetContext(string targetAudience, string locale)
        {
            // UIConfigurationManager answers from this same context, as the feature tests show.
            UITranslator.Context = new ResourceContext(targetAudience, locale);
        }

        [Fact]
        public void KeyIsTranslatedForTheAudienceAndLocaleOfTheContext()
        {
            SetContext("Zenrovio Canada General", "fr");

            Assert.Equal("Zenrovio Canada General", UITranslator.Context.targetAudience);
            Assert.Equal("fr", UITranslator.Context.locale);
            // Translated for this audience and locale directly.
            Assert.Equal("Paramètres acoustiques", UITranslator.GetString(InspireStringKeys.ACOUSTIC_SETTINGS));
            // Not translated for the audience: the Default audience of the locale, then Default English.
            Assert.Equal("Évent", UITranslator.GetString(InspireStringKeys.ACOUSTIC_OPTIONS_VENT));
            Assert.Equal("Tubing", UITranslator.GetString(InspireStringKeys.ACOUSTIC_OPTIONS_TUBING));
            // With no translation anywhere, GetString gives back the key name, while GetObject
            // below gives null.
            Assert.Equal("ACOUSTIC_OPTIONS_UC", UITranslator.GetString(InspireStringKeys.ACOUSTIC_OPTIONS_UC));
            Assert.Null(UITranslator.GetObject(InspireStringKeys.ACOUSTIC_OPTIONS_UC));

            SetContext("Default", "en");
            // A key can also be passed as a plain string.
            Assert.Equal("Acoustic settings", UITranslator.GetString("ACOUSTIC_SETTINGS"));
        }

        [Fact]
        public void FeaturesFollowTheAudienceAndLocaleOfTheContext()
        {
            Directory.SetCurrentDirectory("/");

            SetContext("Default", "en");
            Assert.True(UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.OnlineOrdering));
            Assert.True(UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.EarmoldOrder));
            SetContext("Default", "fr");
            // Same audience, other locale: online ordering turns off, so the locale alone changes
            // the answer.
            Assert.False(UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.OnlineOrdering));

            SetContext("Zenrovio UK", "en");
            Assert.True(UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.OnlineOrdering));
            // This audience has online ordering but not earmold ordering.
            Assert.False(UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.EarmoldOrder));

            // Pelvitix audiences are matched by part of the name; the hearing aid test needs a setting.
            SetContext("Pelvitix Germany", "de");
            Assert.False(UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.CablesAndConnectors));
            Assert.True(UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.AlwaysShowAudiometerInLeftNav));
            Assert.False(UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.HearingAidTest));

            // The regional audience for this locale has remote cloud programming and renewal codes
            // off, while the plain audience name with English turns renewal codes and the hearing
            // aid test on.
            SetContext("Brarilio China", "zh");
            Assert.False(UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.RemoteCloudProgramming));
            Assert.False(UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.RenewalCode));
            SetContext("Brarilio", "en");
            Assert.True(UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.RenewalCode));
            Assert.True(UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.HearingAidTest));
        }

        [Fact]
        public void NewsIsHiddenForTheAudiencesWithoutIt()
        {
            Directory.SetCurrentDirectory("/");

            SetContext("Zenrovio Norway", "nb");
            // Both audiences get "N/A" instead of a news entry.
            Assert.Equal("N/A", UIConfigurationManager.GetLastNewsEntry());
            SetContext("VA", "en");
            Assert.Equal("N/A", UIConfigurationManager.GetLastNewsEntry());
        }

        [Fact]
        public void SupportEmailFollowsTheAudienceOfTheContext()
        {
            SetContext("Pelvitix Germany", "de");
            // Each audience gets its own support address; the Default audience gets the general
            // one.
            Assert.Equal("support@partner-a.example", UIConfigurationManager.SupportEmail);
            SetContext("Default", "en");
            Assert.Equal("softwaresupport@vendor.example", UIConfigurationManager.SupportEmail);
        }

        [Fact]
        public void BulletedListKeepsTheChildrenOfEveryParent()
        {
            // A "{0} " prefix marks a child of the nearest parent before it; the prefix is
            // stripped, so five strings give two lists, [A, a1] and [B, b1, b2].
            var items = HtmlUtilities.CreateItems(new[] { "A", "{0} a1", "B", "{0} b1", "{0} b2" });
            Assert.Equal(new[] { "A", "a1" }, items[0]);
            Assert.Equal(new[] { "B", "b1", "b2" }, items[1]);
        }
    }
}
