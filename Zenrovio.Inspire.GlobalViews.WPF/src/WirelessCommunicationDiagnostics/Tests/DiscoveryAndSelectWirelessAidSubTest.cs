/*
 * Critical diagnostic step that lets the user discover and pick a wireless aid through a toast,
 * then connects asynchronously, builds the instrument and reports a pass message describing it.
 * Completion can come from the early failure returns in BeginExecuteSubTest, from the programmer
 * failure event or from the connect callback. _CompletionLock and _Completed let only the first of
 * these reach the base completion, and the failure handler is attached at start and detached at
 * completion.
 */
using System;
using System.Globalization;
using System.Text;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests
{
    /// <summary>
    /// Test for discovering and selecting a wireless aid.
    /// </summary>
    class DiscoveryAndSelectWirelessAidSubTest : SubTest
    {
        #region Fields
        /// <summary>
        /// May be null; then no toast is shown and the default WirelessAidDiscoveryInfo created in
        /// BeginExecuteSubTest goes straight to the connect step.
        /// </summary>
        private readonly ICommuncationsFittingProxy _CommunicationsFittingProxy;
        private readonly CommunicationsViewModel _CommunicationViewModel;
        /// <summary>
        /// Guards _Completed so that the early-return paths, the programmer failure event and the
        /// connect callback report completion only once between them.
        /// </summary>
        private readonly object _CompletionLock = new object();
        private bool _Completed;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Chains to the full constructor with a null service, proxy and view model.
        /// </summary>
        internal DiscoveryAndSelectWirelessAidSubTest() : this(null, null, null) { }

        internal DiscoveryAndSelectWirelessAidSubTest(IWirelessCommDiagnosticsService service, ICommuncationsFittingProxy commProxy, CommunicationsViewModel commVM)
            : base(service)
        {
            _CommunicationsFittingProxy = commProxy;
            _CommunicationViewModel = commVM;

            Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_DISCOVERYANDSELECTAID_NAME);
            IsCriticalTest = true;
        }
        #endregion Constructors

        #region Methods
        protected override void BeginExecuteSubTest()
        {
            // Reset so a repeated run of the same instance can complete again; subscribing to
            // ProgrammerFailureEvent lets a programmer failure during the asynchronous connect end
            // the test.
            _Completed = false;
            if (Service.Agent != null)
            {
                Service.Agent.ProgrammerFailureEvent += Agent_ProgrammerFailureEvent;
            }

            WirelessAidDiscoveryInfo wirelessAidDiscoveryInfo = new WirelessAidDiscoveryInfo();
            bool cancelSelected = false;
            try
            {
                if (_CommunicationsFittingProxy != null)
                {
                    // Shows the discovery toast; it returns discovery info for the selection,
                    // possibly null, and reports through cancelSelected whether cancel was chosen.
                    wirelessAidDiscoveryInfo = _CommunicationsFittingProxy.LaunchCommunicationsDiagnosticsToast(_CommunicationViewModel, out cancelSelected);
                }

                if (wirelessAidDiscoveryInfo == null && !cancelSelected)
                {
                    Failed = true;
                    FailureMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_DISCOVERYANDSELECTAID_NEITHERSELECTEDORCANCELLED);
                    Recommendations = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_DISCOVERYANDSELECTAID_CANNOTCONTINUE);
                    OnSubTestCompleted(this);
                    return;
                }

                // We are passing a WirelessAidDiscoveryInfo object here assuming only wireless devices will be used with this test.
                if (wirelessAidDiscoveryInfo == null)
                {
                    //wirelessAidDiscoveryInfo has to be populated in this case, otherwise perhaps there is some flow error.
                    Failed = true;
                    // Reached only when the info is null and cancelSelected is true, since the
                    // branch above takes every null case without cancel.
                    FailureMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_DISCOVERYANDSELECTAID_AIDNOTINFOUNDBUTONSELECTED);
                    Recommendations = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_DISCOVERYANDSELECTAID_CANNOTCONTINUE);
                    OnSubTestCompleted(this);
                    return;
                }
            }
            catch (ProgrammerException ex)
            {
                // ProgrammerException must be caught before the general Exception clause; here the
                // handler's result is followed by the general-exception message and a
                // communications recommendation.
                HandleProgrammerExceptionFailure(ex);
                FailureMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_DISCOVERYANDSELECTAID_GENERALEXCEPTION);
                Recommendations = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_DISCOVERYANDSELECTAID_RESOLVECOMMUNICATIONSPROBLEMS);
                OnSubTestCompleted(this);
                return;
            }
            catch (Exception ex)
            {
                // Other exceptions keep whatever messages HandleProgrammerExceptionFailure set.
                HandleProgrammerExceptionFailure(ex);
                OnSubTestCompleted(this);
                return;
            }

            // Reached only with non-null discovery info; from here the test completes through the
            // callback or the failure event.
            Service.BeginConnectAndCreateInstrumentFromDiscovery(ConnectAndCreateInstrumentFromDiscoveryCallback, wirelessAidDiscoveryInfo);
        }

        protected override void OnSubTestCompleted(SubTest subTest)
        {
            // Monitor locks are reentrant, so the failure handler and the callback can call this
            // while already holding _CompletionLock; the first caller sets _Completed, detaches
            // the failure handler and notifies the base, and later calls return immediately.
            lock (_CompletionLock)
            {
                if (_Completed)
                {
                    return;
                }
                _Completed = true;

                if (Service.Agent != null)
                {
                    Service.Agent.ProgrammerFailureEvent -= Agent_ProgrammerFailureEvent;
                }

                base.OnSubTestCompleted(subTest);
            }
        }

        private void Agent_ProgrammerFailureEvent(object sender, ProgrammerFailureEventArgs e)
        {
            // Ignored once completed, e.g. a failure raised after the connect callback has already
            // finished.
            lock (_CompletionLock)
            {
                if (_Completed)
                {
                    return;
                }
                HandleProgrammerExceptionFailure(e.Ex);
                OnSubTestCompleted(this);
            }
        }

        private void ConnectAndCreateInstrumentFromDiscoveryCallback(IAsyncResult ar)
        {
            // The lock spans the whole try statement, including finally, so completion and the
            // pass-message build cannot interleave with the failure event.
            lock (_CompletionLock)
            try
            {
                if (_Completed)
                {
                    return;
                }
                Service.EndConnectAndCreateInstrumentFromDiscovery(ar);

                IAudiologyInstrument instrument = Service.Instrument;
                string psssingMessageDetails = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_DISCOVERYANDSELECTAID_PASSINGMESSAGEDETAIL);
                // The pass text is formatted from three lookups on the new instrument's
                // configuration: the master product line name (using firmware version and style),
                // the circuit feature package description and the style name.
                PassMessage = string.Format(CultureInfo.CurrentCulture, psssingMessageDetails,
                    Naming.GetMasterProductLineName_FromProductLineIncludeID(instrument.Definition.AudiologyInstrumentConfig.ProductLineIncludeID, instrument.GetFirmwareVersion(), instrument.Definition.AudiologyInstrumentConfig.Style),
                    Naming.GetCircuitFeaturePackageDescription(instrument.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID),
                    Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(instrument.Definition.AudiologyInstrumentConfig.StyleID, instrument.Definition.AudiologyInstrumentConfig.ProductLineIncludeID, instrument.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID));
            }
            catch (Exception ex)
            {
                HandleProgrammerExceptionFailure(ex);
                // A ProtocolException, or any exception that is not a ProgrammerException, gets
                // the instrument-creation message; other ProgrammerExceptions keep the handler's
                // text.
                if (ex is ProtocolException || !(ex is ProgrammerException))
                {
                    FailureMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_DISCOVERYANDSELECTAID_EXCEPTIONCREATINGINSTRUMENT);
                    Recommendations = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SUB_WIRELESSCOMMDIAGNOSTIC_DISCOVERYANDSELECTAID_CANNOTCONTINUE);
                }
            }
            finally
            {
                // Runs on every path, including the early return when already completed, where the
                // guard in OnSubTestCompleted makes it a no-op.
                OnSubTestCompleted(this);
            }
        }
        #endregion Methods


    }
}
