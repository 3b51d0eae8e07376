/*
 * Critical diagnostic step that reads the programmer's RF profile through an asynchronous service
 * call and turns the returned byte into a pass or failure message.
 */
using System;
using System.Globalization;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests
{
    /// <summary>
    /// Test to verify the RF profile of the swivel compared to the aid's RF profile.
    /// </summary>
    class VerifyTheRFProfileSubTest : SubTest
    {
        #region Fields
        /// <summary>
        /// Only tested for null: it selects whether messages show the profile's name or its raw
        /// number.
        /// </summary>
        private readonly ICommuncationsFittingProxy _commProxy;
        #endregion Fields

        #region Constructors
        internal VerifyTheRFProfileSubTest() : this(null, null) { }

        internal VerifyTheRFProfileSubTest(IWirelessCommDiagnosticsService service, ICommuncationsFittingProxy commProxy)
            : base(service)
        {
            Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_VERIFYRFPROFILE_NAME);
            IsCriticalTest = true;
            _commProxy = commProxy;
        }
        #endregion Constructors

        #region Methods
        protected override void BeginExecuteSubTest()
        {
            // If the call cannot be started, the test fails at once, with no failure message or
            // recommendation set here.
            if (!Service.BeginVerifyProgrammerRFProfile(VerifyProgrammerRFProfileCallback))
            {
                Failed = true;
                OnSubTestCompleted(this);
            }
        }

        private void VerifyProgrammerRFProfileCallback(IAsyncResult ar)
        {
            try
            {
                string psssingMessageDetails = UITranslator.GetString(InspireStringEnums.InspireStringKeys.INSPIRE_CUST_CARE_WIRELSS_COMM_DIAGNC_SUB_VERIFY_RF_PROF_MSG_DETAILS);

                byte programmerRFProfile = Service.EndVerifyProgrammerRFProfile(ar);
                // A profile of 0 counts as failure; any other value passes.
                if (programmerRFProfile == 0)
                {
                    Failed = true;
                    FailureMessage = string.Format(CultureInfo.CurrentCulture, psssingMessageDetails, WirelessProfiles.GetWirelessRFProfileName(programmerRFProfile));

                }
                else if (_commProxy == null)
                {
                    // Without a proxy the byte itself is formatted, e.g. profile 3 appears as "3";
                    // with a proxy, the name from WirelessProfiles is used.
                    PassMessage = string.Format(CultureInfo.CurrentCulture, psssingMessageDetails, programmerRFProfile);
                }
                else
                {
                    PassMessage = string.Format(CultureInfo.CurrentCulture, psssingMessageDetails, WirelessProfiles.GetWirelessRFProfileName(programmerRFProfile));
                }
            }
            catch (Exception ex)
            {
                // Exceptions from reading the profile go to HandleProgrammerExceptionFailure; the
                // finally then completes the test on every path.
                HandleProgrammerExceptionFailure(ex);
            }
            finally
            {
                OnSubTestCompleted(this);
            }
        }
        #endregion Methods
    }
}
