using System;
using System.Globalization;

using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests
{
    /// <summary>
    /// Sub-Test to check the hardware version on the programmer to make sure that it can be programmed.
    /// </summary>
    internal class CheckHardwareVersionSubTest : SubTest
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CheckHardwareVersionSubTest class.
        /// </summary>
        internal CheckHardwareVersionSubTest() : this(null) { }

        /// <summary>
        /// Initializes a new instance of the CheckHardwareVersionSubTest class.
        /// </summary>
        /// <param name="service">The service to use to gain access to the device to do the test.</param>
        internal CheckHardwareVersionSubTest(IWirelessCommDiagnosticsService service)
            : base(service)
        {
            // Critical, since a wrong hardware version cannot be corrected in software.
            Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_HARDWARE_VERSION_IS_ACCEPTABLE_TEXT);
            // The hardware version can't be fixed, so if they don't have one, then they need to re-order a new wireless programmer.
            IsCriticalTest = true;
        }

        #endregion

        #region Sub-Test Execution Logic

        /// <summary>
        /// Executes the sub-test.
        /// </summary>
        protected override void BeginExecuteSubTest()
        {
            // Fetch the hardware number.
            if (!Service.BeginCheckProgrammerHardwareVersion(CheckProgrammerHardwareVersionCallback))
            {
                // A refused begin call means no callback, so completion is reported here.
                Failed = true;
                OnSubTestCompleted(this);
            }
        }

        /// <summary>
        /// The callback called when the hardware number is found.
        /// </summary>
        /// <param name="ar"></param>
        private void CheckProgrammerHardwareVersionCallback(IAsyncResult ar)
        {
            try
            {
                string versionString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_GET_HARDWARE_VERSION_TEXT);
                // Any returned version counts as a pass; only an exception fails this sub-test.
                string version = Service.EndCheckProgrammerHardwareVersion(ar);

                // The version text is formatted into the pass message for display.
                PassMessage = String.Format(CultureInfo.CurrentCulture, versionString, version);
            }
            catch (Exception ex)
            {
                HandleProgrammerExceptionFailure(ex);
            }
            finally
            {
                OnSubTestCompleted(this);
            }
        }

        #endregion
    }
}
