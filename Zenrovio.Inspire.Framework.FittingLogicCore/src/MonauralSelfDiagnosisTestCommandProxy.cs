/*
 * Runs an instrument's self-diagnosis test as an asynchronous feature command and turns its
 * outcome into a completion result with side-specific wording. BeginFeatureImpl fires a progress
 * message and starts the test through the feature command agent. EndFeatureImpl finishes the test
 * with the stored async result, then reads the status afresh to decide between pass and fail.
 * CancelFeatureImpl uses the same async result. For every side other than Right, the wording is
 * monaural. No exception leaves EndFeatureImpl: a cancel becomes Canceled and any other exception
 * is attached to the results as Failed.
 */
using System;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Runs the self-diagnosis test. Passing depends on a fresh status read after the command ends,
    /// not only on the command succeeding.
    /// </summary>
    internal class MonauralSelfDiagnosisTestCommandProxy : AsynchronousFeatureCommandProxy
    {
        /// <summary>
        /// Supplies the post-test status read in EndFeatureImpl; if it were null, the call there
        /// would throw inside the try and the command would report Failed with the unexpected-error
        /// text.
        /// </summary>
        private readonly SelfDiagnosisManager _SelfDiagnosisManager;
        /// <summary>
        /// Left is only the initializer; the constructor always replaces it.
        /// </summary>
        private readonly Side _Side = Side.Left;
        /// <summary>
        /// Only stored and read back through the two overrides at the end of the class; it starts
        /// false, and this class does not act on it itself.
        /// </summary>
        private bool _CancelPendingCommandsOnFailed;

        /// <summary>
        /// The side given here drives all wording and the status query; the side argument later
        /// passed to BeginFeatureImpl is ignored.
        /// </summary>
        public MonauralSelfDiagnosisTestCommandProxy(Side side, SelfDiagnosisManager selfDiagnosisManager)
        {
            _Side = side;
            _SelfDiagnosisManager = selfDiagnosisManager;
        }

        /// <summary>
        /// An instrument passes if its definition supports either version of self-diagnostics.
        /// </summary>
        public override bool IsInstrumentValidForFeature(FittingInstrument fi)
        {
            return fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics)
                || fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics2);
        }

        /// <summary>
        /// Waits on the self-diagnosis ready flag of the read state, not on any other readiness
        /// flag.
        /// </summary>
        public override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
        {
            return readCompleteState.IsSelfDiagnosisReady;
        }

        protected override IAsyncResult BeginFeatureImpl(IBinauralFeatureCommandServices featureCommandServices, Side side)
        {
            // Unlike the baseline proxy, wording here depends on _Side, not on the side argument.
            if (_Side == Side.Right)
            {
                FireProgressEvent(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_TEST_BINAURAL);
            }
            else
            {
                FireProgressEvent(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_TEST_MONAURAL);
            }
            // Callback and state are passed as null, so completion is observed only through the
            // returned result.
            var result = featureCommandServices.FeatureCommandAgent.BeginSelfDiagnosticsTest(null, null);
            return result;
        }

        /// <summary>
        /// Builds exactly one completed event for every outcome; the steps below only choose its
        /// status and description.
        /// </summary>
        protected override FeatureCommandCompletionResults EndFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
        {
            var results = new FeatureCommandCompletionResults();
            var commandCompletionInfo = new FeatureCommandCompletionInfo();

            try
            {
                // If this call throws, the status read below is skipped, so no status query is
                // made after a cancel or error.
                featureCommandServices.FeatureCommandAgent.EndSelfDiagnosticsTest(_AsyncResult);
                // Read fresh, uncached status, so a stale cached result cannot report a pass.
                SelfDiagnosisManager.SelfDiagnosisStatus status = _SelfDiagnosisManager.GetNonCachedSelfDiagnosisStatus(_Side, false);

                // Any status other than Pass, including indeterminate ones, counts as Failed.
                if (status == SelfDiagnosisManager.SelfDiagnosisStatus.Pass)
                {
                    commandCompletionInfo.CompletedStatus = FeatureCommandCompletedStatus.SuccessfullyCompleted;
                    if (_Side == Side.Right)
                    {
                        commandCompletionInfo.Description = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_TEST_COMPLETED_BINAURAL);
                    }
                    else
                    {
                        commandCompletionInfo.Description = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_TEST_COMPLETED_MONAURAL);
                    }
                }
                else
                {
                    commandCompletionInfo.CompletedStatus = FeatureCommandCompletedStatus.Failed;
                    if (_Side == Side.Right)
                    {
                        commandCompletionInfo.Description = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_TEST_FAILED_BINAURAL);
                    }
                    else
                    {
                        commandCompletionInfo.Description = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_TEST_FAILED_MONAURAL);
                    }
                }
            }
            catch (SelfDiagnosticsCancelException)
            {
                // A cancel is expected: logged at status level and reported as Canceled, not as an
                // error.
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);

                commandCompletionInfo.CompletedStatus = FeatureCommandCompletedStatus.Canceled;
                if (_Side == Side.Right)
                {
                    commandCompletionInfo.Description = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_TEST_CANCELED_BINAURAL);
                }
                else
                {
                    commandCompletionInfo.Description = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_TEST_CANCELED_MONAURAL);
                }
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are returned with the result alongside the generic test
                // failure text.
                results.AddException(ex);

                // Overwrites whatever the try had already set, so a throw from a GetString call
                // after a pass still ends as Failed.
                commandCompletionInfo.CompletedStatus = FeatureCommandCompletedStatus.Failed;
                commandCompletionInfo.Description = GetUnexpectedErrorMessage();
            }

            // The side is passed on so listeners can tell which ear the result belongs to.
            results.CompletedEventArgs = new FeatureCommandCompletedEventArgs(commandCompletionInfo, _Side);

            // The returned results always carry completed event args, whichever branch ran.
            return results;
        }

        /// <summary>
        /// A cancel reaches EndFeatureImpl as Canceled only if the agent's End call then throws
        /// SelfDiagnosticsCancelException; any other exception is reported as Failed.
        /// </summary>
        protected override void CancelFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
        {
            featureCommandServices.FeatureCommandAgent.CancelSelfDiagnosticTest(_AsyncResult);
        }

        /// <summary>
        /// Read by EndFeatureImpl's general catch; Right gets the binaural text and every other
        /// side the monaural one.
        /// </summary>
        public override string GetUnexpectedErrorMessage()
        {
            if (_Side == Side.Right)
            {
                return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.SELF_DIAG_TEST_UNEXPECTED_BINAURAL);
            }
            else
            {
                return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.SELF_DIAG_TEST_UNEXPECTED_MONAURAL);
            }
        }

        /// <summary>
        /// Only records the flag for callers that query IsCancelPendingCommandsOnFailed; nothing in
        /// this class reads it.
        /// </summary>
        public override void CancelPendingCommandsOnFailed(bool flag)
        {
            _CancelPendingCommandsOnFailed = flag;
        }

        public override bool IsCancelPendingCommandsOnFailed()
        {
            return _CancelPendingCommandsOnFailed;
        }
    }
}
