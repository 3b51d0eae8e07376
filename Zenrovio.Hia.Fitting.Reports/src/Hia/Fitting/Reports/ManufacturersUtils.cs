/*
 * Picks a report's brand colour and logo from the target audience name. The parameterless public
 * methods read that name from AudiologyTranslator.TargetAudience on every call and pass it to the
 * private lookups. Those lookups test the name against the Manufacturers prefixes in a fixed
 * if/else order and map the first hit to a Colors value or a LogoResourcesStrings resource name. A
 * name that matches no prefix falls back to the Zenrovio colour and logo. The logo methods then
 * open the chosen name as a manifest resource of this assembly and decode it into a Bitmap.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using Zenrovio.Hia.Audiology;


namespace Zenrovio.Hia.Fitting.Reports
{
    /// <summary>
    /// All members are static and the class holds no state, so each result depends only on the
    /// audience name passed in or read from the translator.
    /// </summary>
    public class ManufacturersUtils
    {
        /// <summary>
        /// Brand colours used on reports. Several brands share the same value, for example the two
        /// SolleNia entries both use (1, 161, 222).
        /// </summary>
        private struct Colors
        {
            /// <summary>
            /// Alpha is 255 in every entry, so each colour is fully opaque; the three numbers after
            /// it are red, green and blue.
            /// </summary>
            public static readonly Color Zenrovio = Color.FromArgb(255, 38, 87, 134);
            public static readonly Color Brarilio = Color.FromArgb(255, 120, 162, 47);
            public static readonly Color TaldaVan = Color.FromArgb(255, 21, 101, 112);
            public static readonly Color SyleDor = Color.FromArgb(255, 52, 178, 51);
            public static readonly Color Omni = Color.FromArgb(255, 216, 31, 42);
            public static readonly Color Obmeto = Color.FromArgb(255, 80, 34, 95);
            public static readonly Color LanraVelSolleNia = Color.FromArgb(255, 1, 161, 222);
            public static readonly Color BrarilioSolleNia = Color.FromArgb(255, 1, 161, 222);
            public static readonly Color LanraVelGeneral = Color.FromArgb(255, 0, 47, 109);
            public static readonly Color Quarino = Color.FromArgb(255, 79, 145, 205);
            public static readonly Color Velradex = Color.FromArgb(255, 38, 87, 134);
            public static readonly Color KIND = Color.FromArgb(255, 38, 87, 134);
            /// <summary>
            /// Shares the Brarilio value (120, 162, 47), so LanraVel Brazil reports are drawn in
            /// the same colour as Brarilio ones.
            /// </summary>
            public static readonly Color LanraVelBrazil = Color.FromArgb(255, 120, 162, 47);
            public static readonly Color Britevo = Color.FromArgb(255, 38, 87, 134);
            public static readonly Color Pelvitix = Color.FromArgb(255, 0, 75, 135);
            public static readonly Color Torlavia = Color.FromArgb(255, 255, 104, 4);
        }

        /// <summary>
        /// Manifest resource names of the embedded logos. A name must match the embedded file
        /// exactly or the resource stream comes back null. The BrarilioSolleNia entry points at the
        /// LanraVel SolleNia image.
        /// </summary>
        private struct LogoResourcesStrings
        {
            /// <summary>
            /// Each value is the Zenrovio.Hia.Fitting.Reports.Resources.Images prefix followed by
            /// the image file name, so renaming or moving an embedded image means changing the
            /// matching string here.
            /// </summary>
            public static readonly string Brarilio = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_Brarilio.png";
            public static readonly string SyleDor = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_Syledor.png";
            public static readonly string TaldaVan = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_TaldaVan.png";
            public static readonly string Omni = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_Omni.png";
            public static readonly string Obmeto = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_Obmeto.png";
            public static readonly string Zenrovio = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_Zenrovio.png";
            public static readonly string Dorridor = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_Dorridor.png";
            public static readonly string WelveVan = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_WelveVan.png";
            public static readonly string LanraVelGeneral = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_LanraVelGeneral.png";
            public static readonly string PrinovanGroup = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_PrinovanGroup.png";
            public static readonly string Quarino = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_Quarino.png";
            public static readonly string LanraVelSolleNia = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_LanraVelSolleNia.png";
            public static readonly string BrarilioSolleNia = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_LanraVelSolleNia.png";
            public static readonly string LanraVelTallaVik = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_LanraVelTallaVik.png";
            public static readonly string Velradex = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_Velradex.png";
            public static readonly string KIND = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_KIND.png";
            public static readonly string LanraVelBrazil = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_LanraVelBrazil.png";
            public static readonly string Britevo = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_Britevo.png";
            public static readonly string Pelvitix = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_Pelvitix.png";
            public static readonly string Torlavia = "Zenrovio.Hia.Fitting.Reports.Resources.Images.ReportLogo_Torlavia.png";
        }

        /// <summary>
        /// Audience names matched with StartsWith. Default has no branch of its own, so it gets the
        /// Zenrovio fallback like any unknown name.
        /// </summary>
        private struct Manufacturers
        {
            /// <summary>
            /// These are prefixes, not exact names: because the lookups use StartsWith, an audience
            /// of "Omni" followed by any further text still picks the Omni entries. Brarilio is a
            /// prefix of Brarilio SolleNia, but no other value here is a prefix of another, so the
            /// order of the other tests does not change the result.
            /// </summary>
            public const string Brarilio = "Brarilio";
            public const string TaldaVan = "TaldaVan";
            public const string SyleDor = "SyleDor";
            public const string Omni = "Omni";
            public const string Obmeto = "Obmeto";
            public const string Dorridor = "Dorridor";
            public const string Default = "Default";
            public const string WelveVan = "WelveVan";
            public const string LanraVelGeneral = "LanraVel General";
            public const string PrinovanGroup = "Prinovan Group";
            public const string Quarino = "Quarino";
            public const string LanraVelSolleNia = "LanraVel SolleNia";
            public const string BrarilioSolleNia = "Brarilio SolleNia";
            public const string LanraVelTallaVik = "LanraVel TallaVik";
            public const string Velradex = "Velradex";
            public const string KIND = "KIND";
            public const string LanraVelBrazil = "LanraVel Brazil";
            public const string Britevo = "Britevo";
            public const string Pelvitix = "Pelvitix";
            public const string Torlavia = "Torlavia";
        }

        /// <summary>
        /// The name is read fresh on each call and not cached, so a change of target audience shows
        /// up in the next colour or logo request.
        /// </summary>
        static string GetManufacturer()
        {
            return AudiologyTranslator.TargetAudience();
        }

        /// <summary>
        /// Runs the prefix tests top to bottom and returns the colour of the first match. A null
        /// manufacturerID throws NullReferenceException at the first StartsWith. An empty string
        /// matches nothing and gets the Zenrovio colour. Dorridor, WelveVan and Default have no
        /// branch here, so they also get the Zenrovio colour.
        /// </summary>
        static Color GetManufacturerColor(string manufacturerID)
        {
            Color manufacturerColor;

            // Must stay above the plain Brarilio test, because "Brarilio SolleNia" also starts with
            // "Brarilio" and would otherwise get the Brarilio colour.
            if (manufacturerID.StartsWith(Manufacturers.BrarilioSolleNia))
            {
                manufacturerColor = ManufacturersUtils.Colors.BrarilioSolleNia;
            }
            else if (manufacturerID.StartsWith(Manufacturers.Brarilio))
            {
                manufacturerColor = ManufacturersUtils.Colors.Brarilio;
            }
            else if (manufacturerID.StartsWith(Manufacturers.SyleDor))
            {
                manufacturerColor = ManufacturersUtils.Colors.SyleDor;
            }
            else if (manufacturerID.StartsWith(Manufacturers.Quarino))
            {
                manufacturerColor = ManufacturersUtils.Colors.Quarino;
            }
            else if (manufacturerID.StartsWith(Manufacturers.TaldaVan))
            {
                manufacturerColor = ManufacturersUtils.Colors.TaldaVan;
            }
            else if (manufacturerID.StartsWith(Manufacturers.Omni))
            {
                manufacturerColor = ManufacturersUtils.Colors.Omni;
            }
            else if (manufacturerID.StartsWith(Manufacturers.Obmeto))
            {
                manufacturerColor = ManufacturersUtils.Colors.Obmeto;
            }
            else if (manufacturerID.StartsWith(Manufacturers.LanraVelSolleNia))
            {
                manufacturerColor = ManufacturersUtils.Colors.LanraVelSolleNia;
            }
            else if (manufacturerID.StartsWith(Manufacturers.LanraVelBrazil))
            {
                manufacturerColor = ManufacturersUtils.Colors.LanraVelBrazil;
            }
            else if (manufacturerID.StartsWith(Manufacturers.LanraVelGeneral)
                     || manufacturerID.StartsWith(Manufacturers.LanraVelTallaVik))
            {
                // TallaVik has no colour of its own; both LanraVel General and LanraVel TallaVik
                // are drawn in (0, 47, 109).
                manufacturerColor = ManufacturersUtils.Colors.LanraVelGeneral;
            }
            else if (manufacturerID.StartsWith(Manufacturers.PrinovanGroup))
            {
                // Prinovan Group takes the Zenrovio colour rather than a colour of its own.
                manufacturerColor = ManufacturersUtils.Colors.Zenrovio;
            }
            else if (manufacturerID.StartsWith(Manufacturers.Velradex))
            {
                // Returns Colors.Zenrovio, which holds the same value (38, 87, 134) as
                // Colors.Velradex.
                manufacturerColor = ManufacturersUtils.Colors.Zenrovio;
            }
            else if (manufacturerID.StartsWith(Manufacturers.KIND))
            {
                manufacturerColor = ManufacturersUtils.Colors.KIND;
            }
            else if (manufacturerID.StartsWith(Manufacturers.Britevo))
            {
                manufacturerColor = ManufacturersUtils.Colors.Britevo;
            }
            else if (manufacturerID.StartsWith(Manufacturers.Pelvitix))
            {
                manufacturerColor = ManufacturersUtils.Colors.Pelvitix;
            }
             else if (manufacturerID.StartsWith(Manufacturers.Torlavia))
            {
                manufacturerColor = ManufacturersUtils.Colors.Torlavia;
            }
            else
            {
                // Reached by Default, Dorridor, WelveVan, an empty string and any name that starts
                // with none of the prefixes tested above.
                manufacturerColor = ManufacturersUtils.Colors.Zenrovio;
            }

            return manufacturerColor;
        }

        /// <summary>
        /// Same prefix rules as the colour lookup. The two lists differ in order and in membership:
        /// Dorridor, WelveVan and TallaVik have their own logos here.
        /// </summary>
        static string GetResourcePath(string manufacturerID)
        {
            // Returns the first matching resource name. A null input throws at the first
            // StartsWith, while an empty, unknown or Default name gets the Zenrovio logo.
            string resourcePath;
           
            // Must stay above the plain Brarilio test for the same prefix reason as in the colour
            // lookup.
            if (manufacturerID.StartsWith(Manufacturers.BrarilioSolleNia))
            {
                // Resolves to the LanraVel SolleNia image file, so both SolleNia audiences print
                // the same logo.
                resourcePath = LogoResourcesStrings.BrarilioSolleNia;
            }
            else if (manufacturerID.StartsWith(Manufacturers.Brarilio))
            {
                resourcePath = LogoResourcesStrings.Brarilio;
            }
            else if (manufacturerID.StartsWith(Manufacturers.SyleDor))
            {
                resourcePath = LogoResourcesStrings.SyleDor;
            }
            else if (manufacturerID.StartsWith(Manufacturers.TaldaVan))
            {
                resourcePath = LogoResourcesStrings.TaldaVan;
            }
            else if (manufacturerID.StartsWith(Manufacturers.Omni))
            {
                resourcePath = LogoResourcesStrings.Omni;
            }
            else if (manufacturerID.StartsWith(Manufacturers.Obmeto))
            {
                resourcePath = LogoResourcesStrings.Obmeto;
            }
            else if (manufacturerID.StartsWith(Manufacturers.Dorridor))
            {
                resourcePath = LogoResourcesStrings.Dorridor;
            }
            else if (manufacturerID.StartsWith(Manufacturers.WelveVan))
            {
                resourcePath = LogoResourcesStrings.WelveVan;
            }
            else if (manufacturerID.StartsWith(Manufacturers.LanraVelGeneral))
            {
                // Unlike the colour lookup, LanraVel TallaVik is tested separately further down
                // and gets its own image rather than the General one.
                resourcePath = LogoResourcesStrings.LanraVelGeneral;
            }
            else if (manufacturerID.StartsWith(Manufacturers.PrinovanGroup))
            {
                // Prinovan Group has its own logo even though its colour is the Zenrovio one.
                resourcePath = LogoResourcesStrings.PrinovanGroup;
            }
            else if (manufacturerID.StartsWith(Manufacturers.LanraVelSolleNia))
            {
                resourcePath = LogoResourcesStrings.LanraVelSolleNia;
            }
            else if (manufacturerID.StartsWith(Manufacturers.LanraVelBrazil))
            {
                resourcePath = LogoResourcesStrings.LanraVelBrazil;
            }
            else if (manufacturerID.StartsWith(Manufacturers.Quarino))
            {
                resourcePath = LogoResourcesStrings.Quarino;
            }
            else if (manufacturerID.StartsWith(Manufacturers.LanraVelTallaVik))
            {
                resourcePath = LogoResourcesStrings.LanraVelTallaVik;
            }
             else if (manufacturerID.StartsWith(Manufacturers.Velradex))
            {
                resourcePath = LogoResourcesStrings.Velradex;
            }
             else if (manufacturerID.StartsWith(Manufacturers.KIND))
            {
                resourcePath = LogoResourcesStrings.KIND;
            }
            else if (manufacturerID.StartsWith(Manufacturers.Britevo))
            {
                resourcePath = LogoResourcesStrings.Britevo;
            }
            else if (manufacturerID.StartsWith(Manufacturers.Pelvitix))
            {
                resourcePath = LogoResourcesStrings.Pelvitix;
            }
            else if (manufacturerID.StartsWith(Manufacturers.Torlavia))
            {
                resourcePath = LogoResourcesStrings.Torlavia;
            }
            else
            {
                // Fallback for any name that starts with none of the prefixes above, including
                // Default and the empty string.
                resourcePath = LogoResourcesStrings.Zenrovio;
            }

            return resourcePath;
        }

        /// <summary>
        /// Entry point for callers that don't hold the audience name; it fetches the name and runs
        /// the colour lookup on it.
        /// </summary>
        public static Color GetManufacturerColor()
        {
            return GetManufacturerColor(GetManufacturer());
        }

        /// <summary>
        /// Resolves the current audience's resource name, opens it from this assembly and decodes
        /// it. If that name is not embedded, the stream is null and Image.FromStream throws instead
        /// of returning a logo. The stream is left open because GDI+ keeps reading from it for the
        /// lifetime of the image. The resources are PNG files, which decode to Bitmap, so the cast
        /// holds.
        /// </summary>
        public static Bitmap GetManufacturerLogo()
        {
            return (Bitmap)Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(GetResourcePath(GetManufacturer())));
        }

        /// <summary>
        /// Takes the same steps as the parameterless overload, but the caller supplies the audience
        /// name, so a report can show a logo other than the current audience's.
        /// </summary>
        public static Bitmap GetManufacturerLogo(string manufacturer)
        {
            string resourcePath = GetResourcePath(manufacturer);
            Assembly assembly = Assembly.GetExecutingAssembly();
            // The stream is null when resourcePath names no embedded resource, and decoding on the
            // next line then throws.
            Stream resource = assembly.GetManifestResourceStream(resourcePath);
            // Bitmap.FromStream is the static Image.FromStream inherited by Bitmap. The stream
            // must stay open for as long as the bitmap is used, so it is not disposed here.
            Bitmap bitmapOut = (Bitmap)Bitmap.FromStream(resource);
            return bitmapOut;
        }
    }
}
