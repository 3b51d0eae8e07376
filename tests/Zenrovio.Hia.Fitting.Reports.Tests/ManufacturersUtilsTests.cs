using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Translation;

namespace Zenrovio.Hia.Fitting.Reports.Tests
{
    // The target audience is process-wide, so every test that sets it lives in this one class.
    public class ManufacturersUtilsTests : IDisposable
    {
        private const string Logo = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_";

        public void Dispose()
        {
            TranslationManager.SetContext("Default", null);
        }

        private static Color ColorFor(string audience)
        {
            TranslationManager.SetContext(audience, null);
            return ManufacturersUtils.GetManufacturerColor();
        }

        private static string LogoFor(string audience)
        {
            var method = typeof(ManufacturersUtils).GetMethod("GetResourcePath", BindingFlags.NonPublic | BindingFlags.Static);
            return (string)method.Invoke(null, new object[] { audience });
        }

        [Fact]
        public void AudienceSelectsColourAndLogo()
        {
            Assert.Equal(Color.FromArgb(255, 216, 31, 42), ColorFor("Omni Denmark"));
            Assert.Equal(Logo + "Omni.png", LogoFor("Omni Denmark"));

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
            Assert.Equal(Logo + "LanraVelSolleNia.png", LogoFor("Brarilio SolleNia"));

            Assert.Equal(Color.FromArgb(255, 120, 162, 47), ColorFor("Brarilio Canada"));
            Assert.Equal(Logo + "Brarilio.png", LogoFor("Brarilio Canada"));
        }

        [Fact]
        public void UnknownAudienceFallsBackToZenrovio()
        {
            Assert.Equal(Color.FromArgb(255, 38, 87, 134), ColorFor("Default"));
            Assert.Equal(Logo + "Zenrovio.png", LogoFor("Default"));
            // Matching is case-sensitive.
            Assert.Equal(Logo + "Zenrovio.png", LogoFor("omni"));
        }

        [Fact]
        public void TallaVikHasItsOwnLogoButTheGeneralColour()
        {
            Assert.Equal(Color.FromArgb(255, 0, 47, 109), ColorFor("LanraVel TallaVik"));
            Assert.Equal(Logo + "LanraVelTallaVik.png", LogoFor("LanraVel TallaVik"));
        }

        [Fact]
        public void EveryAudienceLogoIsEmbedded()
        {
            string[] embedded = typeof(ManufacturersUtils).Assembly.GetManifestResourceNames();
            string[] audiences = { "Brarilio", "Brarilio SolleNia", "TaldaVan", "SyleDor", "Omni", "Obmeto", "Dorridor", "WelveVan",
                "LanraVel General", "Prinovan Group", "Quarino", "LanraVel SolleNia", "LanraVel TallaVik", "Velradex", "KIND",
                "LanraVel Brazil", "Britevo", "Pelvitix", "Torlavia", "Default" };

            foreach (string audience in audiences)
            {
                Assert.Contains(LogoFor(audience), embedded);
                using (Bitmap logo = ManufacturersUtils.GetManufacturerLogo(audience))
                {
                    Assert.NotNull(logo);
                }
            }
        }
    }

    public class EnumTranslaterTests
    {
        [Fact]
        public void FittingFormulaTextUsesItsOwnKeyNotTheSimilarName()
        {
            var type = typeof(ManufacturersUtils).Assembly.GetType("Zenrovio.Hia.Fitting.Reports.EnumTranslater");
            var map = (IDictionary<FittingFormula, string>)type.GetProperty("FittingFormulaEnumToStringMap").GetValue(null);

            // No translation data is deployed beside the tests, so each text is its key's name.
            Assert.Equal("IDEAL", map[FittingFormula.Berger]);
            Assert.Equal("DSL_I_O", map[FittingFormula.Pogo2]);
            Assert.Equal("NAL_NL1", map[FittingFormula.NALNonlinear]);
            Assert.Equal("NAL_R", map[FittingFormula.NAL_R]);
            Assert.False(map.ContainsKey(FittingFormula.Fig6));
        }
    }
}
