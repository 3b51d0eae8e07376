using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;


namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests
{
    /// <summary>
    /// Checks the wireless communications to ensure that it is working from a distance.
    /// </summary>
    internal class CheckWirelessCommunicationsTest : Test
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of CheckWirelessCommunicationTest.
        /// </summary>
        internal CheckWirelessCommunicationsTest() : this(null, null, null) { }

        /// <summary>
        /// Initializes a new instance of CheckWirelessCommunicationTest.
        /// </summary>
        /// <param name="service">The service to use to gain access to the device to do the test.</param>
        /// <param name="commProxy">The fitting proxy to help gain access to additional diagnostic information.</param>
        /// <param name="commVM">The classic communications viewmodel.</param>
        internal CheckWirelessCommunicationsTest(IWirelessCommDiagnosticsService service, ICommuncationsFittingProxy commProxy, CommunicationsViewModel commVM)
        {
            // Aid discovery has to succeed first; the one-meter and three-meter checks then reuse
            // the selected aid.
            Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_CHECK_WIRELESS_COMMUNICATIONS_TEST_NAME);
            // The only sub-test that is handed commVM, which shows the wireless aid connection.
            AddSubTest(new DiscoveryAndSelectWirelessAidSubTest(service, commProxy, commVM));
            AddSubTest(new CheckOneMeterWirelessCommunicationsSubTest(service));
            // The three-meter check runs after the one-meter check, so a weak link is seen at the
            // shorter distance first.
            AddSubTest(new CheckThreeMeterWirelessCommunicationsSubTest(service));
        }

        #endregion
    }
}
