using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests
{
    /// <summary>
    /// Sub-Test to detect the wireless programmer and select the wireless programmer to communicate through.  This subtest has the following failure
    /// modes:
    /// 1.  It can't find a wireless programmer.
    /// 2.  It finds two wireless programmers.
    /// </summary>
    internal class DetectAndSelectWirelessProgrammerSubTest : SubTest
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DetectAndSelectWirelessProgrammerSubTest class.
        /// </summary>
        internal DetectAndSelectWirelessProgrammerSubTest() : this(null) { }

        /// <summary>
        /// Initializes a new instance of the DetectAndSelectWirelessProgrammerSubTest class.
        /// </summary>
        /// <param name="service">The service to use to gain access to the device to do the test.</param>
        internal DetectAndSelectWirelessProgrammerSubTest(IWirelessCommDiagnosticsService service) : base(service)
        {
            // Synchronous and critical: the later programmer sub-tests depend on the selection
            // made here.
            Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_TEST_DETECT_AND_SELECT_WIRELESS_PROGRAMMER_TEST_NAME);
            IsCriticalTest = true;
            IsSynchronous = true;
        }

        #endregion

        #region Sub-Test Execution Logic

        /// <summary>
        /// Executes the sub-test.
        /// </summary>
        protected override void BeginExecuteSubTest()
        {
            // A false result is always reported with the multiple-programmers text, though the
            // summary also lists finding none as a failure mode.
            if (Service.DetectAndSelectWirelessProgrammer())
            {
                PassMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_SELECT_ONLY_ONE_WIRELESS_PROGRAMMER_TEXT);
            }
            else
            {
                Failed = true;
                FailureMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_MULTIPLE_WIRELESS_PROGRAMMERS_TEXT);
                Recommendations = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_MULTIPLE_WIRELESS_PROGRAMMERS_RECOMMENDATION);
            }

            // Completion is raised on the calling thread before this method returns.
            OnSubTestCompleted(this);
        }

        #endregion
    }
}
