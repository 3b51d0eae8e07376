/*
 * Event data carrying one view, set by the constructor and read-only afterwards.
 */
namespace Zenrovio.Inspire.Framework.MVC
{
    public class InitializeNavigationEventArgs : System.EventArgs
    {
        public InitializeNavigationEventArgs(IView view)
        {
            this.View = view;
        }

        public IView View
        {
            get;
            private set;
        }
    }
}
