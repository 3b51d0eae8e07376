/*
 * Critical diagnostic step that asks the service to check the programmer's firmware version
 * asynchronously and completes the sub-test once that check ends or cannot start.
 */
using System;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests
{
    /// <summary>
    /// Test talk to firmware service.
    /// </summary>
    class TalkToFirmwareSubTest : SubTest
    {
        #region Constructors
        /// <summary>
        /// Chains to the main constructor with a null service.
        /// </summary>
        internal TalkToFirmwareSubTest() : this(null) { }

        internal TalkToFirmwareSubTest(IWirelessCommDiagnosticsService service)
            : base(service)
        {
            Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_TALKTOFIRMWARE_NAME);
            PassMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_TALKTOFIRMWARE_PASSINGMESSAGE);
            IsCriticalTest = true;
        }
        #endregion Constructors

        #region Methods
        protected override void BeginExecuteSubTest()
        {
            // A false return is treated as a failure to start: the test fails and completes here
            // rather than waiting for the callback.
            if (!Service.BeginCheckProgrammerFirmwareVersion(CheckProgrammerFirmwareVersionCallback))
            {
                Failed = true;
                FailureMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_TALKTOFIRMWARE_FAILURE);
                Recommendations = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_TALKTOFIRMWARE_RECOMMENDATION);
                OnSubTestCompleted(this);
            }
        }

        private void CheckProgrammerFirmwareVersionCallback(IAsyncResult ar)
        {
            try
            {
                Service.EndCheckProgrammerFirmwareVersion(ar);
                FailureMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_TALKTOFIRMWARE_FAILURE);
                Recommendations = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_TALKTOFIRMWARE_RECOMMENDATION);
            }
            catch (Exception ex)
            {
                // Any exception from ending the check is passed to
                // HandleProgrammerExceptionFailure instead of escaping the callback.
                HandleProgrammerExceptionFailure(ex);
            }
            finally
            {
                // Runs on success and failure alike, so a started check always reports completion
                // from this callback.
                OnSubTestCompleted(this);
            }
        }
        #endregion Methods
    }
}
