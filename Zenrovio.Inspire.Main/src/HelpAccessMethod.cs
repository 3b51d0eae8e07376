// How the help was asked for (InspireHelp and the menus, dialogs and toolbar that open the help).
namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// How the help was opened. Online help looks the current screen up for every method but DirectLink, which
    /// names the help topic itself.
    /// </summary>
    public enum HelpAccessMethod
    {
        Menu,
        PFSMenu,
        DirectLink,
        NoFilter,
        RuntimeHelpButton,
        F1InDialog
    }
}
