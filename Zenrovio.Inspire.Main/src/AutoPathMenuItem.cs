using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using System;
using System.Globalization;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Base for menu items that jump to an auto path. Navigation is queued through BeginInvoke so
    /// the menu handler returns before the navigation runs.
    /// </summary>
    public abstract class AutoPathMenuItem : IRemovableCommand
    {
        /// <summary>
        /// Implementers must override this method to tell what to do when the menu
        /// item is activated.
        /// </summary>
        protected abstract void NavigateToAutoPath();

        /// <summary>
        /// Implementers must override this method to tell what to display
        /// on the menu item during normal (non disabled) use.
        /// </summary>
        /// <returns></returns>
        public abstract string DisplayString();

        private bool InFitting
        {
            get
            {
                return CurrentViewManager.Instance.IsInFitting;
            }
        }

        public AutoPathMenuItem()
        {
        }

        public void Action()
        {
            AppController.Instance.BeginInvoke.BeginInvoke(new Action(() => NavigateToAutoPath()));
        }

        /// <summary>
        /// Enabled only when the active view is a fitting view, it is not a cloud fitting, and it
        /// supports the end-session feature. In every other case the method returns 0.
        /// </summary>
        public virtual int EnabledState()
        {
            var fittingView = AppController.Instance.ActiveView as IFittingView;

            // only check fitting scenarios.  Active cloud fittings are disabled elsewhere.
            bool enabled = fittingView != null && !fittingView.Model.IsCloudFitting;
            enabled = enabled && fittingView.SupportsFeature(FittingFeatures.EndSession);

            const int Enabled = 1;
            const int Disabled = 0;

            return enabled ? Enabled : Disabled;
        }

        public int CheckedState()
        {
            const int Unchecked = 0;
            return Unchecked;
        }

        public int RadioState()
        {
            const int Unchecked = 0;
            return Unchecked;
        }

        /// <summary>
        /// The item shows only when the themed StartWithoutAutopath string equals "true", compared
        /// case-insensitively. Any other value removes it.
        /// </summary>
        public virtual int RemovedState()
        {
            const int StateTrue = 1;
            const int StateFalse = 0;

            var startAtMainMenu = StringThemeManager.GetString(ThemeString.StartWithoutAutopath);
            bool isRemoved = startAtMainMenu.ToLower(CultureInfo.InvariantCulture) != "true";

            // return the integer values
            return isRemoved ? StateTrue : StateFalse;
        }
    }
}
