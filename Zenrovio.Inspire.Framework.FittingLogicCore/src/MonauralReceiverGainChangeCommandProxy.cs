/*
 * Runs a receiver gain change on one instrument side as an asynchronous feature command. The side
 * is valid only when the change manager has a pending matrix for it and the instrument supports
 * the feature. BeginFeatureImpl subscribes to progress, builds the destination matrix and acoustic
 * values from the manager and an optional per-side feature parameter, and starts the agent call.
 * EndFeatureImpl finishes that call, maps the outcome to a completion status and always removes
 * the progress subscription.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{

    
    /// <summary>
    /// MonauralReceiverGainChangeCommandProxy Class
    /// </summary>
    internal class MonauralReceiverGainChangeCommandProxy : AsynchronousFeatureCommandProxy
    {
        /// <summary>
        /// Set at construction and used for validation and exception reporting. BeginFeatureImpl
        /// uses its own side argument instead.
        /// </summary>
        private readonly Side _Side;
        /// <summary>
        /// Only stored and returned for the base class to read.
        /// </summary>
        private bool _CancelPendingCommandsOnFailed;
        private readonly ReceiverGainChangeManager _ReceiverGainChangeManager;

        /// <summary>
        /// Initializes a new instance of the MonauralReceiverGainChangeCommandProxy class
        /// </summary>
        /// <param name="side"></param>
        /// <param name="receiverGainChangeManager"></param>
        public MonauralReceiverGainChangeCommandProxy(Side side, ReceiverGainChangeManager receiverGainChangeManager)
        {
            _Side = side;
            _ReceiverGainChangeManager = receiverGainChangeManager;
        }

        /// <summary>
        /// IsFeatureCommandReady method
        /// </summary>
        /// <param name="readCompleteState"></param>
        /// <returns></returns>
        public override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
        {
            // The command waits until the instrument read has fully finished.
            return readCompleteState.IsReadCompletelyFinished;
        }

        /// <summary>
        /// IsInstrumentValidForFeature method
        /// </summary>
        /// <param name="fi"></param>
        /// <returns></returns>
        public override bool IsInstrumentValidForFeature(FittingInstrument fi)
        {
            // Both conditions are required: a pending matrix for this proxy's side and instrument
            // support for ReceiverGainChange.
            return (_ReceiverGainChangeManager.GetPendingChangeMatrix(_Side) != null)
                   &&
                   (fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ReceiverGainChange))
                   ;
        }

        /// <summary>
        /// BeginFeatureImpl method
        /// </summary>
        /// <param name="featureCommandServices"></param>
        /// <param name="side"></param>
        /// <returns></returns>
        protected override IAsyncResult BeginFeatureImpl(IBinauralFeatureCommandServices featureCommandServices,
                                                         Side side)
        {
            // Subscribed on every begin. EndFeatureImpl's finally block removes it, so each begin
            // must be matched by an end.
            featureCommandServices.ReceiverGainChangeProgress += CommunicationsMgr_ReceiverGainChangeProgress;
            Matrix destMatrix = _ReceiverGainChangeManager.GetPendingChangeMatrix(side);
            // These are the acoustic defaults sent when there is no per-side data or no acoustic
            // option.
            ModelingVent destVent = ModelingVent.Open;
            EarpieceType destEarpieceType = EarpieceType.Open;
            EarbudType destEarbudType = EarbudType.Unknown;
            // The default destination wraps the pending matrix with the receiver type derived from
            // that matrix.
            var destMatrixToSend = new RICReceiverMatrix(destMatrix, Corrections.GetReceiverTypeFromMatrix(destMatrix));
            // A null or differently typed FeatureParameter makes this null, so only the defaults
            // above are sent.
            var receiverChangeDataBySide = FeatureParameter as Dictionary<Side, FeatureCommandParameters.ReceiverChangeData>;

            RICReceiverMatrix initialMatrix = null;

            if (receiverChangeDataBySide != null)
            {
                // The dictionary must hold an entry for this side, or the indexer throws
                // KeyNotFoundException.
                var receiverChangeData = receiverChangeDataBySide[side];
                var sessionInstrument = receiverChangeData.SessionInstrument;
                var destRicReceiverType = receiverChangeData.DestRicReceiverType;

                // Only an ISOF shell sends an initial matrix. For other shells initialMatrix stays
                // null and the default destination is kept.
                if (sessionInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.ISOF)
                {
                    var initialRecieverMatrix =
                        sessionInstrument.Definition.AudiologyInstrumentConfig.Matrix;
                    initialMatrix = new RICReceiverMatrix(initialRecieverMatrix,
                                                          Corrections.GetReceiverTypeFromMatrix(initialRecieverMatrix));

                    // An Unknown destination receiver type falls back to the type derived from the
                    // pending matrix.
                    if (destRicReceiverType == RICReceiverTypeEnum.Unknown)
                    {
                        destRicReceiverType = Corrections.GetReceiverTypeFromMatrix(destMatrix);
                    }

                    // A pending matrix that is already a RICReceiverMatrix is sent as it is.
                    // Otherwise it is wrapped with the resolved destination type.
                    destMatrixToSend = destMatrix as RICReceiverMatrix ?? new RICReceiverMatrix(destMatrix, destRicReceiverType);
                }
                
                // When the data carries an acoustic option, its vent, earpiece and earbud replace
                // the defaults.
                var device = receiverChangeData.DestAcousticOption;
                if (device != null)
                {
                    destVent = device.Vent;
                    destEarpieceType = device.EarpieceType;
                    destEarbudType = device.EarbudType;
                }
            }

            // The first two arguments are passed as null. The matrices and acoustic values
            // gathered above make up the request.
            return featureCommandServices.FeatureCommandAgent.
                BeginReceiverGainChangeWithoutPreservingSettings(null, null, destMatrixToSend, initialMatrix, destVent, destEarpieceType, destEarbudType);
        }

        /// <summary>
        /// EndFeatureImpl method
        /// </summary>
        /// <param name="featureCommandServices"></param>
        /// <returns></returns>
        protected override FeatureCommandCompletionResults EndFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
        {
            try
            {
                // Ends the pending agent call held in _AsyncResult. Any failure there is turned
                // into a Failed status by the catch blocks below.
                featureCommandServices.FeatureCommandAgent.EndRestoreFactorySettings(_AsyncResult);
                return new FeatureCommandCompletionResults(
                    new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.SuccessfullyCompleted,
                                                     UITranslator.
                                                         GetString(InspireStringEnums.InspireStringKeys.
                                                                   ReceiverGainChangeCompletedSuccessfully)));

            }
            catch (CommunicationsException ex)
            {
                // Communication failures are stamped with this proxy's side and handed to the
                // change manager. The result carries only the Failed status and no exception.
                ex.Side = _Side;
                _ReceiverGainChangeManager.HandleException(ex, _Side);

                return new FeatureCommandCompletionResults(
                    new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed));
            }
            catch (Exception ex)
            {

                // Any other exception is attached to the Failed result, so it reaches the caller
                // with the status.
                return new FeatureCommandCompletionResults(new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed), ex);
            }
            finally
            {
                // Runs on success and on failure alike, so the progress handler never outlives the
                // command.
                featureCommandServices.ReceiverGainChangeProgress -= CommunicationsMgr_ReceiverGainChangeProgress;
            }
        }

        /// <summary>
        /// CommunicationsMgr_ReceiverGainChangeProgress method
        /// </summary>
        /// <param name="e"></param>
        private void CommunicationsMgr_ReceiverGainChangeProgress(ProgressEventArgs e)
        {
            // Turns the side into a translated label. Any value other than Right, Left or Both
            // uses the generic instrument label.
            var sSide = string.Empty;
            switch (e.Side)
            {
                case Side.Right:
                    sSide = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Right);
                    break;
                case Side.Left:
                    sSide = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Left);
                    break;
                case Side.Both:
                    sSide = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Both);
                    break;
                default:
                    sSide = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Instrument);
                    break;
            }
            var sMsg = string.Empty;
            // A progress ID outside the three handled cases leaves the message empty, but the
            // percentage is still reported.
            switch ((RestoreFactorySettingsProgressID)e.ProgressID)
            {
                case RestoreFactorySettingsProgressID.Start:
                    sMsg = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.Restoring0Factory), sSide);
                    break;

                case RestoreFactorySettingsProgressID.Reconnect:
                    sMsg = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ConnectingToRestoredDevice1), sSide);
                    break;

                case RestoreFactorySettingsProgressID.Restore:
                    sMsg = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.Restore01Settings), sSide);
                    break;
            }
            FireProgressEvent(sMsg, e.PercentComplete, e.Side);
        }

        /// <summary>
        /// CancelFeatureImpl method
        /// </summary>
        /// <param name="featureCommandServices"></param>
        protected override void CancelFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
        {
            throw new Exception("The method or operation is not implemented.");
        }



        /// <summary>
        /// GetUnexpectedErrorMessage method
        /// </summary>
        /// <returns></returns>
        public override string GetUnexpectedErrorMessage()
        {
            // Gives the translated message shown when the command fails unexpectedly.
            return
                UITranslator.GetString(
                    InspireStringEnums.InspireStringKeys.UnableToCompleteTheReceiverRetrievalForOneOrBothSides);
        }

        /// <summary>
        /// CancelPendingCommandsOnFailed method
        /// </summary>
        /// <param name="flag"></param>
        public override void CancelPendingCommandsOnFailed(bool flag)
        {
            // The base class reads this value through IsCancelPendingCommandsOnFailed.
            _CancelPendingCommandsOnFailed = flag;
        }

        /// <summary>
        /// IsCancelPendingCommandsOnFailed method
        /// </summary>
        /// <returns></returns>
        public override bool IsCancelPendingCommandsOnFailed()
        {
            return _CancelPendingCommandsOnFailed;
        }

    }
}
