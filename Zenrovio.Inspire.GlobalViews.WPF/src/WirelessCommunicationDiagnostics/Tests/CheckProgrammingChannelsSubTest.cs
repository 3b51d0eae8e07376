using System;
using System.Globalization;

using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests
{
    /// <summary>
    /// Sub-Test to check the programming channels for interference.
    /// </summary>
    internal class CheckProgrammingChannelsSubTest : SubTest
    {
        #region Private Constants
        /// <summary>
        /// The same threshold as the discovery check: 11 or more passes, 10 or less fails.
        /// </summary>
        private const byte MINIMUM_QUALITY = 11;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CheckProgrammingChannelsSubTest class.
        /// </summary>
        internal CheckProgrammingChannelsSubTest() : this(null) { }

        /// <summary>
        /// Initializes a new instance of the CheckProgrammingChannelsSubTest class.
        /// </summary>
        /// <param name="service">The service to use to gain access to the device to do the test.</param>
        internal CheckProgrammingChannelsSubTest(IWirelessCommDiagnosticsService service) : base(service)
        {
            // Runs after the discovery-channel check within the environment test.
            Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_PROGRAMMING_CHANNELS_HAVE_INTERFERENCE_TEXT);
            IsCriticalTest = true;
        }

        #endregion

        #region Sub-Test Execution Logic

        /// <summary>
        /// Executes the sub-test.
        /// </summary>
        protected override void BeginExecuteSubTest()
        {
            // Now begin checking for interference on the communications channel.
            if (!Service.BeginCheckProgrammingChannelsForInterference(CheckProgrammingChannelsForInterferenceCallback))
            {
                // Handle test failure if it occurs.
                Failed = true;
                // Completion must be reported here since no callback will follow a refused begin
                // call.
                OnSubTestCompleted(this);
            }
        }

        /// <summary>
        /// Checks the programming channels for interference callback.
        /// </summary>
        /// <param name="ar"></param>
        private void CheckProgrammingChannelsForInterferenceCallback(IAsyncResult ar)
        {
            try
            {
                // Runs on the callback thread; the result is stored before the threshold test.
                byte quality = Service.EndCheckProgrammingChannelsForInterference(ar);
                // Kept for statistics whether the quality passes or fails.
                Quality = quality;
                // If we were successful in communicating with the wireless programmer, then congratulate the user.
                if (quality >= MINIMUM_QUALITY)
                {
                    string passString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_PROGRAMMING_CHANNELS_QUALITY_PASS_TEXT);
                    PassMessage = String.Format(CultureInfo.CurrentCulture, passString, quality);
                }
                // Otherwise, inform the user that the channel is noisy so they can move to a 
                // less noisy environment.
                else
                {
                    string failString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_PROGRAMMING_CHANNELS_QUALITY_FAIL_TEXT);
                    FailureMessage = String.Format(CultureInfo.CurrentCulture, failString, quality);
                    Recommendations = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_PROGRAMMING_CHANNELS_QUALITY_FAIL_RECOMMENDATION);
                    Failed = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions become a programmer failure so the callback thread ends cleanly.
                HandleProgrammerExceptionFailure(ex);
            }
            finally
            {
                // Always completes, so the test chain is not left waiting.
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
