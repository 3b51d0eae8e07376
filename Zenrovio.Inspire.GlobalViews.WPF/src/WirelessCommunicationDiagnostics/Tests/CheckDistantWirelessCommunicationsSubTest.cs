using System;
using System.Globalization;

using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests
{
    /// <summary>
    /// Checks the wireless communications to ensure that it is working from a specified distance.
    /// </summary>
    internal abstract class CheckDistantWirelessCommunicationsSubTest : SubTest
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of CheckDistantWirelessCommunicationsSubTest.
        /// </summary>
        /// <param name="distance">The distance from the device that we want to check the wireless communications.</param>
        internal CheckDistantWirelessCommunicationsSubTest(int distance) : this(null, distance) { }

        /// <summary>
        /// Initializes a new instance of CheckDistantWirelessCommunicationsSubTest.
        /// </summary>
        /// <param name="service">The service to use to gain access to the device to do the test.</param>
        /// <param name="distance">The desired distance that we desire to test the communication on.</param>
        internal CheckDistantWirelessCommunicationsSubTest(IWirelessCommDiagnosticsService service, int distance) : base(service)
        {
            // The distance fills the notify message and is passed to the service as its last
            // argument.
            Distance = distance;
            // The pass text is set up front; a run that needs no retries keeps it.
            PassMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_CHECK_WIRELESS_COMMUNICATIONS_DISTANCE_SUCCESS_TEXT);
            // Critical for both the one-meter and three-meter variants.
            IsCriticalTest = true;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the distance that wireless communications are attempted.
        /// </summary>
        public int Distance
        {
            get { return _distance; }
            internal set
            {
                // Change notification fires only when the value actually differs.
                if (_distance == value) return;
                _distance = value;
                OnPropertyChanged("Distance");
            }
        }
        private int _distance;
        private readonly object _completionLock = new object();
        private bool _completed;

        #endregion

        #region Sub-Test Execution Code Logic

        /// <summary>
        /// Executes the sub-test.
        /// </summary>
        protected override void BeginExecuteSubTest()
        {
            _completed = false;
            // First store a message.
            string notifyString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_CHECK_WIRELESS_COMMUNICATION_DISTANCE_NOTIFY_MESSAGE);
            // Formats the distance into the prompt, for example 3 gives the three-meter
            // instruction.
            string notifyMessage = String.Format(CultureInfo.CurrentCulture, notifyString, Distance);

            // Call back the owner that we need to display the message box.
            OnNotificationEvent(notifyMessage);

            // Add an handler to listen for when the wireless programmer disconnects.
            if (Service.Agent != null)
            {
                // Subscribed before the check starts so a programmer failure during the run still
                // ends the sub-test; the override of OnSubTestCompleted unsubscribes.
                Service.Agent.ProgrammerFailureEvent += Agent_ProgrammerFailureEvent;
            }

            // Begin the process of looping to test wireless communications with a device.  Use a recieve timeout of 0.5 seconds
            // (per iteration) to ensure that we do have communciation and the timespan of the test of 10 seconds.
            if (!Service.BeginCheckWirelessCommunications(CheckWirelessCommunicationsCallback, new TimeSpan(0, 0, 0, 0, 500), new TimeSpan(0, 0, 10), Distance))
            {
                // No callback will come, so completion is reported at once; the override also
                // removes the failure handler.
                Failed = true;
                OnSubTestCompleted(this);
            }
        }

        /// <summary>
        /// Handles the situation where the programmer fails.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Agent_ProgrammerFailureEvent(object sender, ProgrammerFailureEventArgs e)
        {
            // A programmer failure completes the sub-test apart from the normal callback, unless
            // the callback has already completed it.
            lock (_completionLock)
            {
                if (_completed) return;
                HandleProgrammerExceptionFailure(e.Ex);
                OnSubTestCompleted(this);
            }
        }

        /// <summary>
        /// Handles the subtest being completed and if no other subtest is attached to the list any sub-test, it will
        /// unregister the service event handler.
        /// </summary>
        /// <param name="subTest"></param>
        protected override void OnSubTestCompleted(SubTest subTest)
        {
            // Completion is reported once, whichever of the callback and a programmer failure
            // comes first.
            lock (_completionLock)
            {
                if (_completed) return;
                _completed = true;
            }

            // Remove the assigned event handler from the call back.
            if (Service.Agent != null)
            {
                // Unsubscribes on every completion path so a handler does not build up across runs
                // or fire for a finished sub-test.
                Service.Agent.ProgrammerFailureEvent -= Agent_ProgrammerFailureEvent;
            }

            // Now let the base class continue based upon the subtest being completed.
            base.OnSubTestCompleted(subTest);
        }

        /// <summary>
        /// The call back to execute when the wireless communication is completed.
        /// </summary>
        /// <param name="ar"></param>
        private void CheckWirelessCommunicationsCallback(IAsyncResult ar)
        {
            lock (_completionLock)
            try
            {
                if (_completed) return;
                // Zero attempts means the first try worked; any positive count is a retry and
                // fails the test. For example 2 reports two attempts.
                byte attempts = Service.EndCheckWirelessCommunications(ar);

                // If the attempts is greater than zero, we had to try more than once - meaning that the connection might
                // be week.
                if (attempts > 0)
                {
                    string failureString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_CHECK_WIRELESS_COMMUNICATION_DISTANCE_FAILURE_TEXT);
                    Failed = true;
                    FailureMessage = String.Format(CultureInfo.CurrentCulture, failureString, attempts);
                    Recommendations = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_CHECK_WIRELESS_COMMUNICATION_DISTANCE_RECOMMENDATION);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from End count as a programmer failure instead of escaping the
                // callback thread.
                HandleProgrammerExceptionFailure(ex);
            }
            finally
            {
                // Always completes, which also unsubscribes from programmer failures.
                OnSubTestCompleted(this);
            }
        }

        #endregion
    }
}
