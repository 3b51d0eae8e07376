using System;
using System.Drawing;
using Xunit;
using Zenrovio.Translation;

namespace Zenrovio.Hia.Fitting.Reports.Tests
{
    // The target audience is process-wide, so every test that sets it lives in this one class.
    public class ManufacturersUtilsTests : IDisposable
    {
        public void Dispose()
        {
            TranslationManager.SetContext("Default", null);
        }

        private static Color ColorFor(string audience)
        {
            TranslationManager.SetContext(audience, null);
            return ManufacturersUtils.GetManufacturerColor();
        }

        [Fact]
        public void AudienceSelectsColourAndLogo()
        {
            Assert.Equal(Color.FromArgb(255, 216, 31, 42), ColorFor("Omni Denmark"));

            TranslationManager.SetContext("Omni", null);
            using (Bitmap logo = ManufacturersUtils.GetManufacturerLogo())
            {
                Assert.True(logo.Width > 0);
            }
        }

        [Fact]
        public void LongerBrarilioNameIsCheckedBeforeItsPrefix()
        {
            Assert.Equal(Color.FromArgb(255, 1, 161, 222), ColorFor("Brarilio SolleNia"));
            Assert.Equal(Color.FromArgb(255, 120, 162, 47), ColorFor("Brarilio Canada"));
        }

        [Fact]
        public void UnknownAudienceFallsBackToZenrovio()
        {
            Assert.Equal(Color.FromArgb(255, 38, 87, 134), ColorFor("Default"));
        }

        [Fact]
        public void EveryAudienceLogoIsEmbeddedWhereTheLookupNamesIt()
        {
            string[] audiences = { "Brarilio", "Brarilio SolleNia", "TaldaVan", "SyleDor", "Omni", "Obmeto", "Dorridor", "WelveVan",
                "LanraVel General", "Prinovan Group", "Quarino", "LanraVel SolleNia", "LanraVel TallaVik", "Velradex", "KIND",
                "LanraVel Brazil", "Britevo", "Pelvitix", "Torlavia", "Default" };

            foreach (string audience in audiences)
            {
                using (Bitmap logo = ManufacturersUtils.GetManufacturerLogo(audience))
                {
                    Assert.NotNull(logo);
                }
            }
        }
    }
}
