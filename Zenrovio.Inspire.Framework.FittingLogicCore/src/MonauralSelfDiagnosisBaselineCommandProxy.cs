/*
 * Runs the self-diagnosis baseline on an instrument and turns its outcome into a completion result
 * with a translated message. BeginFeatureImpl reports a starting message and starts the baseline.
 * EndFeatureImpl finishes it with the inherited _AsyncResult. It maps success, cancellation, too
 * much noise and other self-diagnosis failures to a status and text, and attaches any other
 * exception to the results. CancelFeatureImpl cancels that same pending call. Every message is
 * chosen by side: Right selects the BOTH strings and every other side selects the ONE strings.
 */
using System;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    internal class MonauralSelfDiagnosisBaselineCommandProxy : AsynchronousFeatureCommandProxy
    {
        /// <summary>
        /// The Left initializer is always replaced by the constructor argument. This stored side
        /// drives the End and error messages, while BeginFeatureImpl uses the side passed to it, so
        /// the two can pick different wording.
        /// </summary>
        private readonly Side _Side = Side.Left;
        /// <summary>
        /// Only stored and reported back through the two overrides at the bottom; nothing else in
        /// this class acts on it.
        /// </summary>
        private bool _CancelPendingCommandsOnFailed;
        private readonly SelfDiagnosisManager _SelfDiagnosisManager;

        public MonauralSelfDiagnosisBaselineCommandProxy(Side side, SelfDiagnosisManager selfDiagnosisManager)
        {
            _Side = side;
            _SelfDiagnosisManager = selfDiagnosisManager;
        }

        /// <summary>
        /// Gated on the self-diagnosis readiness flag, rather than on the full read the upgrade
        /// proxies wait for.
        /// </summary>
        public override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
        {
            return readCompleteState.IsSelfDiagnosisReady;
        }

        public override bool IsInstrumentValidForFeature(FittingInstrument fi)
        {
            // Either of the two self-diagnostics feature variants makes the instrument valid.
            return fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics)
                || fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics2);
        }

        protected override IAsyncResult BeginFeatureImpl(IBinauralFeatureCommandServices featureCommandServices, Side side)
        {
            // Uses the side argument: Right shows the BOTH status, and Left or any other value
            // shows the ONE status.
            if (side == Side.Right)
            {
                FireProgressEvent(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_BASELINE_STATUST_BOTH);
            }
            else
            {
                FireProgressEvent(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_BASELINE_STATUST_ONE);
            }
            return featureCommandServices.FeatureCommandAgent.BeginSelfDiagnosticsBaseline(null, null);
        }

        /// <summary>
        /// Every path fills completionInfo and returns results, so a baseline failure ends as a
        /// status rather than an exception thrown to the caller.
        /// </summary>
        protected override FeatureCommandCompletionResults EndFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
        {
            var completionInfo = new FeatureCommandCompletionInfo();
            var results = new FeatureCommandCompletionResults();

            try
            {
                featureCommandServices.FeatureCommandAgent.EndSelfDiagnosticsBaseline(_AsyncResult);
                completionInfo.CompletedStatus = FeatureCommandCompletedStatus.SuccessfullyCompleted;
                if (_Side == Side.Right)
                {
                    completionInfo.Description = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_BASELINE_COMPLETED_BOTH);
                }
                else
                {
                    completionInfo.Description = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_BASELINE_COMPLETED_ONE);
                }
            }
            catch (SelfDiagnosticsCancelException)
            {
                // Expected self-diagnosis outcomes are only logged as swallowed at debug level and
                // are reported through the status instead. These specific catches stay ahead of
                // the SelfDiagnosticsException catch so each keeps its own message.
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);

                // Cancellation is reported as Canceled, not Failed.
                completionInfo.CompletedStatus = FeatureCommandCompletedStatus.Canceled;
                if (_Side == Side.Right)
                {
                    completionInfo.Description = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_BASELINE_CANCELED_BOTH);
                }
                else
                {
                    completionInfo.Description = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_BASELINE_CANCELED_ONE);
                }                    
            }
            catch (SelfDiagnosticsTooMuchNoiseException)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);

                // Too much noise is still a failure, but it gets its own noise message.
                completionInfo.CompletedStatus = FeatureCommandCompletedStatus.Failed;
                if (_Side == Side.Right)
                {
                    completionInfo.Description = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_BASELINE_FAILED_NOISE_BOTH);
                }
                else
                {
                    completionInfo.Description = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_BASELINE_FAILED_NOISE_ONE);
                }                    
            }
            catch (SelfDiagnosticsException)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);

                // Any other self-diagnosis exception gets the generic failed text, the same text
                // GetUnexpectedErrorMessage returns.
                completionInfo.CompletedStatus = FeatureCommandCompletedStatus.Failed;
                if (_Side == Side.Right)
                {
                    completionInfo.Description = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_BASELINE_FAILED_BOTH);
                }
                else
                {
                    completionInfo.Description = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_BASELINE_FAILED_ONE);
                }                
            }
            catch (Exception ex)
            {
                // Only unexpected exceptions are added to results, and completionInfo is replaced
                // with the generic failure message.
                results.AddException(ex);
                completionInfo = new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed, GetUnexpectedErrorMessage());
            }

            // Shared by all paths; wraps whatever completionInfo ended up holding.
            results.CompletedEventArgs = new FeatureCommandCompletedEventArgs(completionInfo);

            return results;
        }

        protected override void CancelFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
        {
            // Cancels the same inherited async handle that EndFeatureImpl completes.
            featureCommandServices.FeatureCommandAgent.CancelSelfDiagnosticBaseline(_AsyncResult);
        }

        public override string GetUnexpectedErrorMessage()
        {
            // Follows the same side rule as EndFeatureImpl: Right gives the BOTH text, and any
            // other side gives the ONE text.
            if (_Side == Side.Right)
            {
                return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_BASELINE_FAILED_BOTH);
            }
            else
            {
                return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_SELF_DIAG_BASELINE_FAILED_ONE);
            }
        }

        public override void CancelPendingCommandsOnFailed(bool flag)
        {
            // Only recorded; the value is read back through IsCancelPendingCommandsOnFailed.
            _CancelPendingCommandsOnFailed = flag;
        }

        public override bool IsCancelPendingCommandsOnFailed()
        {
            return _CancelPendingCommandsOnFailed;
        }
    }
}
