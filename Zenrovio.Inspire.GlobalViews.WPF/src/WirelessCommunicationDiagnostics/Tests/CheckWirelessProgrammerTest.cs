using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;


namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests
{
    /// <summary>
    /// Checks the wireless programmer to make sure that it works properly.
    /// </summary>
    internal class CheckWirelessProgrammerTest : Test
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of CheckWirelessProgrammerTest.
        /// </summary>
        internal CheckWirelessProgrammerTest() : this(null, null) { }

        /// <summary>
        /// Initializes a new instance of CheckWirelessProgrammerTest.
        /// </summary>
        /// <param name="service">The service to use to gain access to the device to do the test.</param>
        /// <param name="commProxy">The fitting proxy to help gain access to additional diagnostic information.</param>
        internal CheckWirelessProgrammerTest(IWirelessCommDiagnosticsService service, ICommuncationsFittingProxy commProxy)
        {
            // Order matters: the driver comes first, then detection and selection, before any
            // sub-test talks to the programmer.
            Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_CHECK_WIRELESS_PROGRAMMER_TEST_NAME);
            // A failed driver check is critical.
            AddSubTest(new CheckDeviceDriverSubTest(service));
            AddSubTest(new DetectAndSelectWirelessProgrammerSubTest(service));
            // Firmware talk and version checks need a programmer already selected by the previous
            // sub-test.
            AddSubTest(new TalkToFirmwareSubTest(service));
            AddSubTest(new CheckProgrammerFirmwareVersionSubTest(service));
            AddSubTest(new CheckHardwareVersionSubTest(service));
            // The only sub-test here that is given commProxy.
            AddSubTest(new VerifyTheRFProfileSubTest(service, commProxy));
        }

        #endregion
    }
}
