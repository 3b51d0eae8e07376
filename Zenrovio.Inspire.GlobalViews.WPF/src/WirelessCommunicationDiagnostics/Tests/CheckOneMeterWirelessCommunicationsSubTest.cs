using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests
{
    /// <summary>
    /// Checks the wireless communications to ensure that it is working from 1 meter.
    /// </summary>
    internal class CheckOneMeterWirelessCommunicationsSubTest : CheckDistantWirelessCommunicationsSubTest
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of CheckOneMeterWirelessCommunicationsSubTest.
        /// </summary>
        internal CheckOneMeterWirelessCommunicationsSubTest() : this(null) { }

        /// <summary>
        /// Initializes a new instance of CheckOneMeterWirelessCommunicationsSubTest.
        /// </summary>
        /// <param name="service">The service to use to gain access to the device to do the test.</param>
        internal CheckOneMeterWirelessCommunicationsSubTest(IWirelessCommDiagnosticsService service)
            : base(service, 1)
        {
            // Passes a distance of 1 to the base class; it is shown in the prompt and sent to the
            // service.
            Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_CHECK_WIRELESS_COMMUNICATIONS_1M_TEST_NAME);
        }

        #endregion
    }
}
