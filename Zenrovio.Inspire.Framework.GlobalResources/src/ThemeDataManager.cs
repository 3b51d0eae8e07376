/*
 * Resolves themed resources such as button and theme images, colors, fonts and strings. Enum
 * values are mapped to resource names through lookup tables read from an embedded XML data set,
 * and those names are then searched in three resource assemblies in order: localized, base, root.
 * One lazily created instance loads those assemblies in Initialize, choosing them from the
 * translation audience and locale. It runs Initialize again whenever the translation context moves
 * to a different audience or locale. Each Initialize also empties the image, font, color and
 * string caches of the other theme classes so they refill from the new assemblies. Image and color
 * names take a "topaz_" prefix only when both the current and the requested theme style are
 * UserInterface2009.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Resources;
using System.Data;
using System.Globalization;
using Zenrovio.Translation;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    public class ThemeDataManager
    {
        /// <summary>
        /// Tables from the embedded data set, each keyed by a column holding enum member names.
        /// They are reassigned on every Initialize, and a table the XML lacks leaves its field
        /// null.
        /// </summary>
        private DataTable m_buttonImageTypeDataTable;
        private DataTable m_buttonThemeDataTable;
        private DataTable m_themeImageDataTable;
        private DataTable m_indicatorGraphThemeTable;
        private DataTable m_indicatorGraphImageTypeTable;
        private DataTable m_instrumentImageThemeTable;

        /// <summary>
        /// Assigned only by the Instance getter, so once created this is the class's single
        /// instance.
        /// </summary>
        private static ThemeDataManager _Instance;

        /// <summary>
        /// Gets the ThemeDataManager instance for the current thread.
        /// If the ThemeDataManager instance has not been created then
        /// it will be created.
        /// </summary>
        public static ThemeDataManager Instance
        {
            get
            {
                if (_Instance == null)
                {
                    // The field is set before Initialize runs because Initialize itself reads
                    // Instance to find its assembly. With the order reversed, that read would see
                    // null and create and initialize another instance without end.
                    _Instance = new ThemeDataManager();
                    _Instance.Initialize();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Compared with the style passed to each lookup; only when both are UserInterface2009 do
        /// image and color names switch to their "topaz_" variants, so overloads that pass Original
        /// are unaffected by this setting.
        /// </summary>
        private ThemeStyle _CurrentThemeStyle;

        /// <summary>
        /// Gets or sets the ThemeStyle that all themed classes should return when requested.
        /// This setting can be used to switch two sets of themes.  For instance, the textual
        /// InstrumentUserInterface themes
        /// </summary>
        public ThemeStyle CurrentThemeStyle
        {
            get
            {
                return _CurrentThemeStyle;
            }
            set
            {
                _CurrentThemeStyle = value;
            }
        }

        /// <summary>
        /// Searched by GetObject in the order localized, base, root. All three are null until
        /// Initialize gets past each file check.
        /// </summary>
        private ResourceManager _RootResourceManager;
        private ResourceManager _BaseResourceManager;
        private ResourceManager _LocalizedResourceManager;

        /// <summary>
        /// Captured at the start of Initialize; the context-changed handler compares against these
        /// to decide whether a reload is needed.
        /// </summary>
        private string initializedTargetAudience;
        private string initializedLocale;

        private System.Windows.Controls.ContentControl _WpfControl;
        private System.Windows.Forms.Control _WinFormsControl;

        /// <summary>
        /// Initializes the Theme database for the specified locale or Audience.
        /// Reloads the database if the loaded database was for a different 
        /// audience or local.
        /// </summary>
        public void Initialize()
        {
            // Recorded before any file check, so if a DLL is missing and Initialize throws, these
            // already match the new context and a later event for the same audience and locale
            // will not retry.
            initializedTargetAudience = TranslationManager.TargetAudience;
            initializedLocale = TranslationManager.Locale;

            // go ahead and lookup this Application Type's resource DLL, right now.
            // warning! If you hard code this value, you'll break the syncronization manager,
            // because by hard coding it you're hard coding the hearing care app to use this theme.
            string resourceDLLBaseName = "InspireTheme_" + TranslationManager.TargetAudience + "." + TranslationManager.Locale;
            // For example, audience "Clinic" and locale "en-US" give InspireTheme_Clinic.en-US.dll
            // in the translation resource directory. The same base name is handed to
            // ResourceManager, so it has to match the resource set name inside that DLL.
            string themeDLLFileName = Path.Combine(UITranslator.TranslationManager.ResourceDLLDirectory, resourceDLLBaseName + ".dll");
            if (!File.Exists(themeDLLFileName))
            {
                throw new FileNotFoundException("Cannot find Resource file '" + themeDLLFileName + "'.");
            }

            _LocalizedResourceManager = new ResourceManager(resourceDLLBaseName, Assembly.LoadFrom(themeDLLFileName));

            // Look up the base theme name
            string themeBaseDLLPostFix = _LocalizedResourceManager.GetString("ThemeBase_Name");
            // The base assembly is chosen by the ThemeBase_Name string in the localized DLL, not
            // by audience or locale; a value of "Classic" would select
            // InspireThemeBase_Classic.dll.
            resourceDLLBaseName = "InspireThemeBase_" + themeBaseDLLPostFix;

            themeDLLFileName = Path.Combine(UITranslator.TranslationManager.ResourceDLLDirectory, resourceDLLBaseName + ".dll");
            if (!File.Exists(themeDLLFileName))
            {
                throw new FileNotFoundException("Cannot find Resource file '" + themeDLLFileName + "'.");
            }

            // If this check or the root check throws, the localized manager has already been
            // replaced while the base and root managers keep what the previous Initialize set.
            _BaseResourceManager = new ResourceManager(resourceDLLBaseName, Assembly.LoadFrom(themeDLLFileName));

            resourceDLLBaseName = "InspireThemeRoot";
            themeDLLFileName = Path.Combine(UITranslator.TranslationManager.ResourceDLLDirectory, resourceDLLBaseName + ".dll");
            if (!File.Exists(themeDLLFileName))
            {
                throw new FileNotFoundException("Cannot find Resource file '" + themeDLLFileName + "'.");
            }

            // The root assembly has a fixed name, shared by every audience and locale, and is the
            // last place GetObject looks.
            _RootResourceManager = new ResourceManager(resourceDLLBaseName, Assembly.LoadFrom(themeDLLFileName));

            // Reset removes the data set's tables and schema, so the ReadXml below starts fresh
            // instead of merging with rows from an earlier Initialize.
            m_buttonThemeData.Reset();

            // The embedded file carries its own schema, read with ReadSchema, so table names and
            // column types come from the file itself.
            m_buttonThemeData.ReadXml(Instance.GetType().Assembly.GetManifestResourceStream("Zenrovio.Inspire.Framework.GlobalResources.ThemeData.xml"), XmlReadMode.ReadSchema);

            m_buttonImageTypeDataTable = m_buttonThemeData.Tables["ButtonImageType"];
            m_buttonThemeDataTable = m_buttonThemeData.Tables["ButtonTheme"];
            m_themeImageDataTable = m_buttonThemeData.Tables["ThemeImage"];
            m_indicatorGraphThemeTable = m_buttonThemeData.Tables["IndicatorGraphTheme"];
            m_indicatorGraphImageTypeTable = m_buttonThemeData.Tables["IndicatorGraphImageType"];
            m_instrumentImageThemeTable = m_buttonThemeData.Tables["InstrumentImageTheme"];

            // Clear the resource cache since our audience or local has been reset, so we want to
            // reload the cache with the resources.
            ThemeImageLoader.ClearImageCache();
            FontTheme.ClearFontCache();
            ColorTheme.ClearColorCache();
            StringThemeManager.ClearStringCache();
        }

        private DataSet m_buttonThemeData = new DataSet();
        private ThemeDataManager()
        {
            // Subscribing happens before Initialize runs, so the handler can fire while the
            // recorded audience and locale are still null; its null check ignores such events.
            TranslationManager.ContextChanged += new EventHandler(TranslationManager_ContextChanged);
        }

        private void TranslationManager_ContextChanged(object sender, EventArgs e)
        {
            // Determine if the target audience or locale have changed.
            // If they have, re-initialize the self to lookup the correct
            // theme resource dll based on the new audience and locale.
            if (initializedTargetAudience != null && initializedLocale != null)
            {
                // Only a real change of audience or locale reloads; other context changes keep the
                // loaded assemblies and caches.
                if (initializedTargetAudience != TranslationManager.TargetAudience || initializedLocale != TranslationManager.Locale)
                {
                    Initialize();
                }
            }
        }

        /// <summary>
        /// None yields null, which string concatenation in GetButtonImageResourceName treats as
        /// empty. The filter uses the member name, so Over gives ButtonImageType = 'Over'. With
        /// several matches the first wins, and with none, indexing the empty array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string GetButtonImageTypePostfix(ButtonImageType buttonImageType)
        {
            if (buttonImageType == ButtonImageType.None)
            {
                return null;
            }

            string whereClause = string.Format(CultureInfo.InvariantCulture, "ButtonImageType = '{0}'", Enum.GetName(typeof(ButtonImageType), buttonImageType));

            DataRow[] matchingRows = m_buttonImageTypeDataTable.Select(whereClause);

            return (string)matchingRows[0]["Postfix"];
        }

        /// <summary>
        /// Same lookup against the ButtonTheme table, returning its Prefix column. None yields
        /// null, and an unmatched name throws IndexOutOfRangeException.
        /// </summary>
        public string GetButtonThemePrefix(ButtonTheme buttonTheme)
        {
            if (buttonTheme == ButtonTheme.None)
            {
                return null;
            }

            string whereClause = string.Format(CultureInfo.InvariantCulture, "ButtonTheme = '{0}'", Enum.GetName(typeof(ButtonTheme), buttonTheme));

            DataRow[] matchingRows = m_buttonThemeDataTable.Select(whereClause);

            return (string)matchingRows[0]["Prefix"];
        }

        /// <summary>
        /// Passes ThemeStyle.Original, so this overload never applies the "topaz_" prefix.
        /// </summary>
        public string GetButtonImageResourceName(ButtonTheme buttonTheme, ButtonImageType buttonImageType)
        {
            return GetButtonImageResourceName(buttonTheme, buttonImageType, ThemeStyle.Original);
        }

        public string GetButtonImageResourceName(ButtonTheme buttonTheme, ButtonImageType buttonImageType, ThemeStyle themeStyle)
        {
            // Example: prefix "blue" and postfix "over" give "blue_over", or "topaz_blue_over"
            // when both styles are UserInterface2009. ButtonImageType.None gives "blue_" rather
            // than null.
            string prefix = (CurrentThemeStyle == ThemeStyle.UserInterface2009 && themeStyle == ThemeStyle.UserInterface2009) ? "topaz_" : string.Empty;
            string resourceName = prefix + GetButtonThemePrefix(buttonTheme) + "_" + GetButtonImageTypePostfix(buttonImageType);
            return resourceName;
        }

        public string GetThemeImageResourceName(ThemeImage themeImage)
        {
            return GetThemeImageResourceName(themeImage, ThemeStyle.Original);
        }

        public string GetThemeImageResourceName(ThemeImage themeImage, ThemeStyle themeStyle)
        {
            // None returns null, and GetObject turns a null name into a null result, so
            // GetThemeImage(None) yields null. The FileName column is used as the resource name,
            // and an unmatched member throws IndexOutOfRangeException.
            if (themeImage == ThemeImage.None)
            {
                return null;
            }

            string whereClause = string.Format(CultureInfo.InvariantCulture, "ThemeImage = '{0}'", Enum.GetName(typeof(ThemeImage), themeImage));

            DataRow[] matchingRows = m_themeImageDataTable.Select(whereClause);

            string prefix = (CurrentThemeStyle == ThemeStyle.UserInterface2009 && themeStyle == ThemeStyle.UserInterface2009) ? "topaz_" : string.Empty;
            string resourceName = prefix + (string)matchingRows[0]["FileName"]; ;
            return resourceName;
        }

        public System.Drawing.Color GetTopazGradientBackgroundColor1()
        {
            // Copies the alpha, red, green and blue bytes of a WPF color from the current skin
            // into a System.Drawing color; if the entry is not a WPF Color the unboxing cast
            // throws.
            System.Windows.Media.Color wpfColor = (System.Windows.Media.Color)SkinResources.CurrentSkinResources["fittingPanelBackgroundColor"];
            System.Drawing.Color winformsColor = System.Drawing.Color.FromArgb(wpfColor.A, wpfColor.R, wpfColor.G, wpfColor.B);
            return winformsColor;
        }
        /// <summary>
        /// A fixed end color for the gradient, independent of skin or theme.
        /// </summary>
        public System.Drawing.Color GetTopazGradientBackgroundColor2()
        {
            return System.Drawing.Color.White;
        }

        public Bitmap GetButtonImage(ButtonTheme buttonTheme, ButtonImageType buttonImageType)
        {
            return GetButtonImage(buttonTheme, buttonImageType, ThemeStyle.Original);
        }

        public Bitmap GetButtonImage(ButtonTheme buttonTheme, ButtonImageType buttonImageType, ThemeStyle themeStyle)
        {
            string resourceName = GetButtonImageResourceName(buttonTheme, buttonImageType, themeStyle);
            // A missing resource gives null; a resource of a type other than Bitmap makes the cast
            // throw InvalidCastException.
            return (Bitmap)GetObject(resourceName);
        }

        internal Image GetIndicatorGraphImage(IndicatorGraphTheme theme, IndicatorGraphImageType indicatorGraphImageType)
        {
            // The prefix and postfix are joined directly, with no underscore and no "topaz_"
            // variant, so prefix "A" and postfix "B" give "AB". Either lookup throws
            // IndexOutOfRangeException when its member name has no row.
            string themePrefix = string.Format(CultureInfo.InvariantCulture, "IndicatorGraphTheme = '{0}'", System.Enum.GetName(typeof(IndicatorGraphTheme), theme));

            DataRow[] matchingRows = m_indicatorGraphThemeTable.Select(themePrefix);
            string themePrefixValue = (string)matchingRows[0]["Prefix"];

            string imageTypePostfix = string.Format(CultureInfo.InvariantCulture, "IndicatorGraphImageType = '{0}'", System.Enum.GetName(typeof(IndicatorGraphImageType), indicatorGraphImageType));

            matchingRows = m_indicatorGraphImageTypeTable.Select(imageTypePostfix);
            string imageTypePostfixValue = (string)matchingRows[0]["Postfix"];

            string resourceName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", themePrefixValue, imageTypePostfixValue);

            return (Image)GetObject(resourceName);
        }

        public Bitmap GetThemeImage(ThemeImage themeImage)
        {
            return GetThemeImage(themeImage, ThemeStyle.Original);
        }

        public Bitmap GetThemeImage(ThemeImage themeImage, ThemeStyle themeStyle)
        {
            string resourceName = GetThemeImageResourceName(themeImage, themeStyle);
            return (Bitmap)GetObject(resourceName);
        }

        public Color GetThemeColor(ThemeColor themeColor)
        {
            return GetThemeColor(themeColor, ThemeStyle.Original);
        }

        public Color GetThemeColor(ThemeColor themeColor, ThemeStyle themeStyle)
        {
            string resourceName;
            // In the topaz case "topaz_ThemeColor_" plus the member name is tried first and
            // returned only if one of the three assemblies has it; otherwise the plain ThemeColor_
            // name is used. Color is a struct, so if that is missing too, casting null throws
            // NullReferenceException.
            if (CurrentThemeStyle == ThemeStyle.UserInterface2009 && themeStyle == ThemeStyle.UserInterface2009)
            {
                resourceName = "topaz_ThemeColor_" + themeColor.ToString();
                object resource = GetObject(resourceName);
                if (resource != null)
                {
                    return (Color)GetObject(resourceName);
                }
            }
            resourceName = "ThemeColor_" + themeColor.ToString();
            return (Color)GetObject(resourceName);
        }

        /// <summary>
        /// Converts a WPF Style into a WinForms Font.  WPF must render a Font on Visual thread.
        /// To get around this we'll create a hidden WPF control and set it's Style so it can
        /// lookup the current style and apply it to the object.  Then since WinForms requires a 
        /// Font on any thread we can read the Font from the target control.
        /// </summary>
        /// <param name="wpfStyle"></param>
        /// <returns></returns>
        System.Drawing.Font ConvertWpfStyleToWinFormsFont(System.Windows.Style wpfStyle)
        {
            if (_WpfControl == null)
            {
                _WpfControl = new System.Windows.Controls.ContentControl();
                _WinFormsControl = new System.Windows.Forms.Control();
                System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
                host.Child = _WinFormsControl;
                _WpfControl.Content = host;
            }

            _WpfControl.Style = wpfStyle;
            return _WinFormsControl.Font;
        }

        public Font GetThemeFont(ThemeFont themeFont)
        {
            // Fonts ignore the theme style. Font is a class, so a missing resource returns null
            // rather than throwing.
            string resourceName = "ThemeFont_" + themeFont.ToString();
            Font value = (Font)GetObject(resourceName);
            return value;
        }

        object GetSetterValueForProperty(List<System.Windows.SetterBase> setters, System.Windows.DependencyProperty property)
        {
            foreach (System.Windows.SetterBase set in setters)
            {
                if (set is System.Windows.Setter)
                {
                    System.Windows.Setter s = (System.Windows.Setter)set;
                    if (s.Property == property)
                    {
                        return s.Value;
                    }
                }
            }

            return null;
        }

        public string GetThemeString(ThemeString themeString)
        {
            // A missing resource returns null; a non-string resource makes the cast throw
            // InvalidCastException.
            string resourceName = "ThemeString_" + themeString.ToString();
            return (string)GetObject(resourceName);
        }

        /// <summary>
        /// Gets the ThemeBase name that is defined in the currently loaded theme resource dll.
        /// </summary>
        public string ThemeBaseName
        {
            get
            {
                // Before Initialize has created the localized manager the fixed default name is
                // returned. Afterwards it reads the same ThemeBase_Name entry that picked the base
                // DLL.
                if (_LocalizedResourceManager == null)
                {
                    return "Zenrovio";
                }

                string themeName = _LocalizedResourceManager.GetString("ThemeBase_Name");
                return themeName;
            }
        }

        /// <summary>
        /// Returns the first non-null object found in localized, then base, then root, so a
        /// localized entry overrides the same name in the other two; a null name returns null
        /// without searching.
        /// </summary>
        public object GetObject(string name)
        {
            object resource = null;
            if (name == null)
            {
                return resource;
            }

            try
            {
                resource = _LocalizedResourceManager.GetObject(name);
                if (resource == null)
                {
                    resource = _BaseResourceManager.GetObject(name);
                    if (resource == null)
                    {
                        resource = _RootResourceManager.GetObject(name);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is logged at debug level and swallowed, including the
                // NullReferenceException raised before Initialize has run. A throw from an earlier
                // manager stops the search, so later assemblies are not consulted.
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
                string exceptionString = e.Message;
            }

            return resource;
        }

        /// <summary>
        /// This function is used to create a stub ThemeData.xml file.  With this Stub
        /// file, the Theme Editor can be produced.  The Theme Editor can then be used to
        /// edit the database of values that the UI Themeing System uses.
        /// This function is absolutely useful to anyone working with the theme system, however
        /// it is worthless with Base Themes because those users will not be able to change
        /// the Theme Names.
        /// </summary>
        public void CreateAndSaveStubDataSet()
        {
            // Builds tables whose names and columns match what the getters query, one row per enum
            // member with placeholder values. Only the two button tables and the theme-image table
            // are produced, not the indicator-graph or instrument tables Initialize also reads.
            DataSet stubDataSet = new DataSet();
            DataTable themeDataTable = new DataTable("ButtonTheme");
            themeDataTable.Columns.Add("ButtonTheme", typeof(string));
            themeDataTable.Columns.Add("Prefix", typeof(string));
            stubDataSet.Tables.Add(themeDataTable);

            DataTable imageTypeDataTable = new DataTable("ButtonImageType");
            imageTypeDataTable.Columns.Add("ButtonImageType", typeof(string));
            imageTypeDataTable.Columns.Add("Postfix", typeof(string));
            stubDataSet.Tables.Add(imageTypeDataTable);

            DataTable themeImageDataTable = new DataTable("ThemeImage");
            themeImageDataTable.Columns.Add("ThemeImage", typeof(string));
            themeImageDataTable.Columns.Add("FileName", typeof(string));
            stubDataSet.Tables.Add(themeImageDataTable);

            // ThemeImage and ButtonTheme rows include every member, None included, although the
            // getters return null for None without consulting the table.
            foreach (ThemeImage themeImage in Enum.GetValues(typeof(ThemeImage)))
            {
                themeImageDataTable.Rows.Add(new object[] { Enum.GetName(typeof(ThemeImage), themeImage), "Fill Me In" });
            }

            foreach (ButtonTheme buttonTheme in Enum.GetValues(typeof(ButtonTheme)))
            {
                themeDataTable.Rows.Add(new object[] { Enum.GetName(typeof(ButtonTheme), buttonTheme), "Fill Me In" });
            }

            foreach (ButtonImageType buttonImageType in Enum.GetValues(typeof(ButtonImageType)))
            {
                string postfix = "";
                // Real defaults are given only for postfixes; DownFocused becomes "downfocus",
                // which with prefix "X" yields resource name "X_downfocus". A member with no case
                // here is written with an empty postfix.
                switch (buttonImageType)
                {
                    case ButtonImageType.Disabled:
                        {
                            postfix = "disabled";
                            break;
                        }
                    case ButtonImageType.Down:
                        {
                            postfix = "down";
                            break;
                        }
                    case ButtonImageType.DownFocused:
                        {
                            postfix = "downfocus";
                            break;
                        }
                    case ButtonImageType.DownOver:
                        {
                            postfix = "downover";
                            break;
                        }
                    case ButtonImageType.Focused:
                        {
                            postfix = "focus";
                            break;
                        }
                    case ButtonImageType.Normal:
                        {
                            postfix = "normal";
                            break;
                        }
                    case ButtonImageType.Over:
                        {
                            postfix = "over";
                            break;
                        }
                    case ButtonImageType.OverFocused:
                        {
                            postfix = "overfocus";
                            break;
                        }
                    case ButtonImageType.None:
                        {
                            // continue applies to the enclosing foreach, so None gets no row,
                            // consistent with GetButtonImageTypePostfix returning null for it
                            // before any lookup.
                            continue;
                        }
                }

                imageTypeDataTable.Rows.Add(new object[] { Enum.GetName(typeof(ButtonImageType), buttonImageType), postfix });
            }

            // WriteSchema embeds the schema so the file can be read back with
            // XmlReadMode.ReadSchema, as Initialize does.
            stubDataSet.WriteXml(@"c:\ThemeData.xml", XmlWriteMode.WriteSchema);
        }
    }
}
