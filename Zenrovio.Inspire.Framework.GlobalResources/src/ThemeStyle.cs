namespace Zenrovio.Inspire.Framework.GlobalResources
{
    //------------------------------------------------
    // Theme Style enumeration object
    /// <summary>
    /// This theme style enum contains a list of all available Theme Styles
    /// </summary>
    public enum ThemeStyle
    {
        /// <summary>
        /// ThemeStyle Original
        /// </summary>
        Original,

        /// <summary>
        /// ThemeStyle User Interface 2009.
        /// </summary>
        UserInterface2009,
        // Names that Zenrovio.Inspire.Main uses.
        Blue,
    }
}
