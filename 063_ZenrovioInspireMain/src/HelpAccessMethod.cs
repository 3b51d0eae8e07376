// Written from its callers (InspireHelp and the menus, dialogs and toolbar that open the help): how the help was asked for.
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
