/*
 * Downloads speech notifications for the voice language chosen on one side. BeginFeatureImpl opens
 * an undo transaction, reads the side's voice-language adjustment, clears the recorded EEPROM
 * language and starts the download. EndFeatureImpl finishes the download and records the
 * adjustment's position as the EEPROM language, then aborts the undo transaction in every case. A
 * failure in either step asks the download manager to restore that side's instrument state.
 * Cancelling throws, and there is no unexpected-error text.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    internal class MonauralVoiceLanguageDownloadProxy : AsynchronousFeatureCommandProxy
    {
        private readonly Side _Side;
        private bool _CancelPendingCommandsOnFailed;
        private readonly VoiceIndicatorsDownloadManager _VoiceIndicatorsDownloadManager;
        private readonly ISideVoiceIndicatorsServices _VoiceIndicatorsComm;

        public MonauralVoiceLanguageDownloadProxy(Side side, VoiceIndicatorsDownloadManager voiceIndicatorsDownloadManager, ISideVoiceIndicatorsServices voiceIndicatorsComm)
        {
            _Side = side;
            _VoiceIndicatorsDownloadManager = voiceIndicatorsDownloadManager;
            _VoiceIndicatorsComm = voiceIndicatorsComm;
        }

        public override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
        {
            // Needs only the instrument to be ready, not a full read.
            return readCompleteState.IsInstrumentReady;
        }

        public override bool IsInstrumentValidForFeature(FittingInstrument fi)
        {
            // Uses the static overload that takes the fitting instrument; a missing voice-language
            // adjustment makes the instrument invalid.
            IAdjustment adjustment = VoiceIndicatorsDownloadManager.GetVoiceLanguageAdjustment(fi);
            return (adjustment != null);
        }

        protected override IAsyncResult BeginFeatureImpl(IBinauralFeatureCommandServices featureCommandServices, Side side)
        {
            try
            {
                // The transaction opened here is closed by UndoTransactionAbort in
                // EndFeatureImpl's finally.
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(String.Empty, _Side);

                IAdjustment adjustment = _VoiceIndicatorsDownloadManager.GetVoiceLanguageAdjustment(_Side);

                // The download is sent the adjustment's Value cast to int, while EndFeatureImpl
                // records its Position.
                int adjustmentValue = (int)adjustment.Value;

                // Cleared before the download, so the recorded language stays 0 until
                // EndFeatureImpl completes successfully; a failed download leaves it at 0.
                _VoiceIndicatorsComm.VoiceLanguageInEEPROM = 0;
                return featureCommandServices.FeatureCommandAgent.BeginDownloadSpeechNotifications(null, null, adjustmentValue);
            }
            catch (Exception ex)
            {
                // Voice language download command is executed after the instrument state changes to Programmed... we need to restore the state back to Full Adapted here
                _VoiceIndicatorsDownloadManager.UpdateInstrumentStateFromVoiceLanguageDownloadFailure(_Side);

                throw ex;
            }
        }

        protected override FeatureCommandCompletionResults EndFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
        {
            try
            {
                featureCommandServices.FeatureCommandAgent.EndDownloadSpeechNotifications(_AsyncResult);

                IAdjustment adjustment = _VoiceIndicatorsDownloadManager.GetVoiceLanguageAdjustment(_Side);

                // If the adjustment is not an IPositionAdjustment, the cast throws and the catch
                // below reports Failed.
                int adjustmentValue = ((IPositionAdjustment)adjustment).Position;

                _VoiceIndicatorsComm.VoiceLanguageInEEPROM = adjustmentValue;

                return new FeatureCommandCompletionResults(new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.SuccessfullyCompleted));
            }
            catch (Exception ex)
            {
                // Voice language download command is executed after the instrument state changes to Programmed... we need to restore the state back to Full Adapted here
                _VoiceIndicatorsDownloadManager.UpdateInstrumentStateFromVoiceLanguageDownloadFailure(_Side);

                // The failure is returned with the exception attached rather than thrown.
                return new FeatureCommandCompletionResults(new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed), new[] { ex });
            }
            finally
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionAbort();
            }
        }

        protected override void CancelFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override string GetUnexpectedErrorMessage()
        {
            // This command has no unexpected-error message.
            return null;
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
