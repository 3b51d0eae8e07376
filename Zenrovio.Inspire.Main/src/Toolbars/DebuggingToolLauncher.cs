// On the top toolbar's logo double-click: opens the program's debugging tool, the technical
// toolbox, where the technical toolbox menu item would be offered.
namespace Zenrovio.Inspire.Main.Toolbars
{
    public static class DebuggingToolLauncher
    {
        /// <summary>
        /// Opens the technical toolbox (or brings it to the front) when its menu item is shown (the ShowTechnicalToolbox
        /// setting) and enabled (in a fitting); otherwise does nothing.
        /// </summary>
        public static void LaunchDebuggingTool()
        {
            MenuItem_Display_TechnicalToolbox toolbox = new MenuItem_Display_TechnicalToolbox();
            if (toolbox.RemovedState() == (int)ERemovedState.visible && toolbox.EnabledState() == (int)EEnabledState.enabled)
            {
                toolbox.Action();
            }
        }
    }
}
