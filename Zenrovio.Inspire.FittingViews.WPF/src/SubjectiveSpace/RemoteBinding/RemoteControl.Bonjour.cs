// The part of RemoteControl that creates the Bonjour objects and stops the browse, which RemoteControl.cs calls.
namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.RemoteBinding
{
    using Bonjour;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using System;
    using System.Globalization;

    public partial class RemoteControl
    {
        /// <summary>
        /// Creates the Bonjour service and the event manager whose found, lost and failure
        /// callbacks reach this class. A failure leaves the service null, which StartUpRemote
        /// logs, and raises BonjourInitializationError.
        /// </summary>
        private void ConstructBonjour()
        {
            try
            {
                service = new DNSSDService();
                serviceFoundEventManager = new DNSSDEventManager();
                serviceFoundEventManager.ServiceFound += ServiceFound;
                serviceFoundEventManager.ServiceLost += ServiceLost;
                serviceFoundEventManager.OperationFailed += OperationFailed;
            }
            catch (Exception ex)
            {
                service = null;
                Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - ConstructBonjour - BonjourInitializationError - {0}", ex.Message));
                if (BonjourInitializationError != null)
                {
                    BonjourInitializationError(this, new BonjourInitializationErrorEventArgs(ex));
                }
            }
        }

        /// <summary>
        /// Stops browsing for remotes: the browse operation is stopped and the event manager's
        /// callbacks are detached, so no late ServiceFound refills the list.
        /// </summary>
        private void StopDiscovery()
        {
            if (browser != null)
            {
                browser.Stop();
                browser = null;
            }

            if (serviceFoundEventManager != null)
            {
                serviceFoundEventManager.ServiceFound -= ServiceFound;
                serviceFoundEventManager.ServiceLost -= ServiceLost;
                serviceFoundEventManager.OperationFailed -= OperationFailed;
                serviceFoundEventManager = null;
            }
        }
    }
}
