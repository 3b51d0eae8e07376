/*
 * Holds the Installs object passed in, which cannot be replaced after construction, for the page
 * to bind to.
 */
using Inspire.InstallProcess;

namespace Inspire.Setup.ViewModel
{
    public class ItemInstallationPageModel
    {
        public Installs Installs { get; private set; }

        public ItemInstallationPageModel(Installs installs)
        {
            Installs = installs;
        }
    }
}
