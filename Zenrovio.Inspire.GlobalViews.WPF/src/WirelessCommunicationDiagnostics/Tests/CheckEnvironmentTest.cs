using Zenrovio.Inspire.Framework.GlobalResources;


namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests
{
    /// <summary>
    /// Tests the environment including checking for communication channels with a lot of interference.
    /// </summary>
    internal class CheckEnvironmentTest : Test
    {
        /// <summary>
        /// Initializes a new instance of CheckEnvironmentTest.
        /// </summary>
        internal CheckEnvironmentTest() : this(null) { }


        /// <summary>
        /// Initializes a new instance of CheckEnvironmentTest.
        /// </summary>
        /// <param name="service">The wireless communications diagnostics service to communicate to the device.</param>
        internal CheckEnvironmentTest(IWirelessCommDiagnosticsService service)
        {
            // The discovery channels are checked before the programming channels, in the order
            // they are added.
            Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_CHECKING_THE_ENVIRONMENT_TEXT);
            // Both sub-tests are critical, so a noisy environment counts as a critical failure.
            AddSubTest(new CheckDiscoveryChannelsSubTest(service));
            AddSubTest(new CheckProgrammingChannelsSubTest(service));
        }
    }
}
