/*
 * Base menu item that draws a separator. Its label is a single hyphen and its action does nothing.
 * It is enabled, unchecked and kept in the menu unless a subclass overrides EnabledState or
 * RemovedState.
 */
namespace Zenrovio.Inspire.Main
{
    public class MenuItem_Separator : IRemovableCommand
    {
        private const string SEPARATOR = "-";

        public string DisplayString()
        {
            return SEPARATOR;
        }

        public virtual int EnabledState()
        {
            return (int)MenuCommandState.MF_ENABLED;
        }

        public int CheckedState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }

        public int RadioState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }

        public void Action()
        {
        }

        public virtual int RemovedState()
        {
            return (int)MenuCommandState.MF_DISABLED;
        }
    }
}
