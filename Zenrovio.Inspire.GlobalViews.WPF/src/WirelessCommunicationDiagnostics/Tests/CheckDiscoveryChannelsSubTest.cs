using System;
using System.Globalization;

using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests
{
    /// <summary>
    /// Sub-Test to check the discovery channels for interference.
    /// </summary>
    internal class CheckDiscoveryChannelsSubTest : SubTest
    {
        #region Private Constants
        /// <summary>
        /// Quality values from 11 to 255 pass and 0 to 10 fail; for example 11 passes and 10 fails.
        /// </summary>
        private const byte MINIMUM_QUALITY = 11;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CheckDiscoveryChannelsSubTest class
        /// </summary>
        internal CheckDiscoveryChannelsSubTest() : this(null) { }

        /// <summary>
        /// Initializes a new instance of the CheckDiscoveryChannelsSubTest class
        /// </summary>
        /// <param name="service">The service to use to gain access to the device to do the test.</param>
        internal CheckDiscoveryChannelsSubTest(IWirelessCommDiagnosticsService service) : base(service)
        {
            Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_CHANNELS_HAVE_INTERFERNCE_TEXT);
            IsCriticalTest = true;
        }

        #endregion

        #region Sub-Test Execution Logic

        /// <summary>
        /// Executes the sub-test.
        /// </summary>
        protected override void BeginExecuteSubTest()
        {
            // Begin checking for communication.
            if (!Service.BeginCheckDiscoveryChannelsForInterference(CheckDiscoveryChannelsForInterferenceCallback))
            {
                // The begin call was refused, so no callback will follow; completion is reported
                // here instead or the run would stall.
                Failed = true;
                OnSubTestCompleted(this);
            }
        }

        /// <summary>
        /// Checks the discovery channels for interference callback.
        /// </summary>
        /// <param name="ar"></param>
        private void CheckDiscoveryChannelsForInterferenceCallback(IAsyncResult ar)
        {
            try
            {
                // Runs on the service callback thread; listeners marshal to the UI themselves.
                byte quality = Service.EndCheckDiscoveryChannelsForInterference(ar);
                // Stored before the threshold check so the statistics record the value whether it
                // passes or fails.
                Quality = quality;
                // If we were successful in communicating with the wireless programmer, then congratulate the user.
                if (quality >= MINIMUM_QUALITY)
                {
                    string passString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_DISCOVERY_CHANNELS_QUALITY_PASS_TEXT);
                    PassMessage = String.Format(CultureInfo.CurrentCulture, passString, quality);
                }
                // Otherwise, inform the user that the channel is noisy so they can move to a 
                // less noisy environment.
                else
                {
                    string failString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_DISCOVERY_CHANNELS_QUALITY_FAIL_TEXT);
                    FailureMessage = String.Format(CultureInfo.CurrentCulture, failString, quality);
                    Recommendations = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_DISCOVERY_CHANNELS_QUALITY_FAIL_RECOMMENDATION);
                    Failed = true;
                }
            }
            catch (Exception ex)
            {
                // An exception from End is turned into a failure rather than left to escape the
                // callback thread.
                HandleProgrammerExceptionFailure(ex);
            }
            finally
            {
                // Completion is always reported, even after an exception, so the test chain goes
                // on.
                OnSubTestCompleted(this);
            }
        }

        /// <summary>
        /// Gets information about the channels and their given noise factor.
        /// </summary>
        public int Quality { get; private set; }

        #endregion
    }
}
