using System;
using System.Globalization;

using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests
{
    /// <summary>
    /// Sub-Test to check the firmware version on the programmer.
    /// </summary>
    internal class CheckProgrammerFirmwareVersionSubTest : SubTest
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CheckProgrammerFirmwareVersionSubTest class.
        /// </summary>
        internal CheckProgrammerFirmwareVersionSubTest() : this(null) { }

        /// <summary>
        /// Initializes a new instance of the CheckProgrammerFirmwareVersionSubTest class.
        /// </summary>
        /// <param name="service">The service to use to gain access to the device to do the test.</param>
        internal CheckProgrammerFirmwareVersionSubTest(IWirelessCommDiagnosticsService service)
            : base(service) 
        {
            // Any version returned passes; an exception from End is the only failure.
            Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_FIRMWARE_VERSION_IS_ACCEPTABLE_TEXT);
            IsCriticalTest = true;
        }

        #endregion

        #region Sub-Test Execution Logic

        /// <summary>
        /// Executes the sub-test.
        /// </summary>
        protected override void BeginExecuteSubTest()
        {
            // The begin result is not checked, so this sub-test relies on the callback always
            // being invoked.
            Service.BeginCheckProgrammerFirmwareVersion(CheckProgrammerFirmwareVersionCallback);
        }

        /// <summary>
        /// The callback called when the firmware version is found.
        /// </summary>
        /// <param name="ar"></param>
        private void CheckProgrammerFirmwareVersionCallback(IAsyncResult ar)
        {
            try
            {
                // The version is read before the format string; if the read throws, the failure
                // handler sets the messages instead.
                string version = Service.EndCheckProgrammerFirmwareVersion(ar);
                string versionString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_GET_FIRMWARE_VERSION_TEXT);
                PassMessage = String.Format(CultureInfo.CurrentCulture, versionString, version);
            }
            catch (Exception ex)
            {
                HandleProgrammerExceptionFailure(ex);
            }
            finally
            {
                // Completion is always reported so the chain moves on.
                OnSubTestCompleted(this);
            }
        }

        #endregion
    }
}
