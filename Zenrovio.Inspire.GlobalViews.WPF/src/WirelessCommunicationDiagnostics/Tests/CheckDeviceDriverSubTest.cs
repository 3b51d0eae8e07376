using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests
{
    /// <summary>
    /// Sub-Test to check the device driver to make sure that it is installed properly.
    /// </summary>
    internal class CheckDeviceDriverSubTest : SubTest
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CheckDeviceDriverSubTest class
        /// </summary>
        internal CheckDeviceDriverSubTest() : this(null) { }

        /// <summary>
        /// Initializes a new instance of the CheckDeviceDriverSubTest class
        /// </summary>
        /// <param name="service">The service to use to gain access to the device to do the test.</param>
        internal CheckDeviceDriverSubTest(IWirelessCommDiagnosticsService service) : base(service)
        {
            // The pass text is fixed here; the failure text and recommendation are set only when
            // the check runs.
            Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_DRIVER_IS_INSTALLED_TEXT);

            PassMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_PROGRAMMER_DRIVER_INSTALLED_TEXT);
            // Synchronous: BeginExecuteSubTest finishes and reports completion before it returns,
            // with no callback.
            IsCriticalTest = true;
            IsSynchronous = true;
        }

        #endregion

        #region Sub-Test Execution Code Logic

        /// <summary>
        /// Executes the sub-test.
        /// </summary>
        protected override void BeginExecuteSubTest()
        {
            // The failure text and recommendation are assigned even when the check passes;
            // Recommendations on the view model hides them unless Failed is set.
            Failed = !Service.CheckProgrammerDeviceDriver();
            FailureMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_PROGRAMMER_DRIVER_NOT_INSTALLED_TEXT);
            Recommendations = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_PROGRAMMER_DRIVER_NOT_INSTALLED_RECOMMENDATION);
            OnSubTestCompleted(this);
        }

        #endregion
    }
}
