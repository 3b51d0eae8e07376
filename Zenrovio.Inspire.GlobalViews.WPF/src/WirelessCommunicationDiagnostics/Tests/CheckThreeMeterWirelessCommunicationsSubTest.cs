using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests
{
    /// <summary>
    /// Checks the wireless communications to ensure that it is working from 3 meters
    /// </summary>
    internal class CheckThreeMeterWirelessCommunicationsSubTest : CheckDistantWirelessCommunicationsSubTest
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of CheckThreeMeterWirelessCommunicationsSubTest.
        /// </summary>
        internal CheckThreeMeterWirelessCommunicationsSubTest() : this(null) { }

        /// <summary>
        /// Initializes a new instance of CheckThreeMeterWirelessCommunicationsSubTest.
        /// </summary>
        /// <param name="service">The service to use to gain access to the device to do the test.</param>
        internal CheckThreeMeterWirelessCommunicationsSubTest(IWirelessCommDiagnosticsService service)
            : base(service, 3)
        {
            // Passes a distance of 3 to the base class; it is shown in the prompt and sent to the
            // service.
            Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_CHECK_WIRELESS_COMMUNICATIONS_3M_TEST_NAME);
        }
        #endregion
    }
}
