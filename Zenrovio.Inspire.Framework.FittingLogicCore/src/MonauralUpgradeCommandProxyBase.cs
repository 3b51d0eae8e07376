/*
 * Shared base for the one-side upgrade proxies. Subclasses subscribe the progress handler and
 * start the field upgrade; this class completes it, removes the handler, and turns progress ids
 * into translated, side-aware status text. A CommunicationsException during completion is tagged
 * with the side and passed to the upgrade manager, ending as a plain failure. Other exceptions end
 * as failures with the exception attached. Cancelling throws, and the cancel-pending flag is only
 * stored and returned.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    internal abstract class MonauralUpgradeCommandProxyBase : AsynchronousFeatureCommandProxy
    {
        protected readonly Side _Side;
        protected bool _CancelPendingCommandsOnFailed;
        protected readonly FirmwareUpgradeManager _FirmwareUpgradeManager;

        protected MonauralUpgradeCommandProxyBase(Side side, FirmwareUpgradeManager firmwareUpgradeManager) : base(Int32.MaxValue)
        {
            _Side = side;
            _FirmwareUpgradeManager = firmwareUpgradeManager;
        }

        /// <summary>
        /// Upgrades wait until the instrument read has completely finished.
        /// </summary>
        public override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
        {
            return readCompleteState.IsReadCompletelyFinished;
        }

        /// <summary>
        /// The finally removes the handler on success and on both failure paths. This pairs with
        /// the subscription each subclass adds in BeginFeatureImpl.
        /// </summary>
        protected override FeatureCommandCompletionResults EndFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
        {
            try
            {
                featureCommandServices.FeatureCommandAgent.EndHAFirmwareFieldUpgrade(_AsyncResult);
                return new FeatureCommandCompletionResults(new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.SuccessfullyCompleted, GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_UPGRADE_SUCCESSFULLY_COMPLETED)));
            }
            catch (CommunicationsException ex)
            {
                // The side is set on the exception before the manager handles it. Unlike the
                // general catch below, the result returned here carries no exception.
                ex.Side = _Side;
                _FirmwareUpgradeManager.HandleException(ex, _Side);

                return new FeatureCommandCompletionResults(new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed));
            }
            catch (Exception ex)
            {
                return new FeatureCommandCompletionResults(new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed), new[] { ex });
            }
            finally
            {
                featureCommandServices.FirmwareUpgradeProgress -= CommunicationsMgr_FirmwareUpgradeProgress;
            }
        }

        /// <summary>
        /// Throws for every subclass, so a running upgrade cannot be cancelled through this proxy.
        /// </summary>
        protected override void CancelFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override string GetUnexpectedErrorMessage()
        {
            return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_UPGRADE_FAILED);
        }

        public override void CancelPendingCommandsOnFailed(bool flag)
        {
            _CancelPendingCommandsOnFailed = flag;
        }

        public override bool IsCancelPendingCommandsOnFailed()
        {
            return _CancelPendingCommandsOnFailed;
        }

        /// <summary>
        /// Runs for every progress event. The display text is null for ids FormatDisplayString does
        /// not map, yet the percentage and side are still forwarded.
        /// </summary>
        protected void CommunicationsMgr_FirmwareUpgradeProgress(object source, HAFirmwareUpgradeProgressEventArgs e)
        {
            string displayString = FormatDisplayString(e.ProgressID, e.Side);

            FireProgressEvent(displayString, e.PercentComplete, e.Side);
        }

        /// <summary>
        /// Several device stages collapse into four messages, and only Side.Binaural picks the BOTH
        /// wording. Example: TransferingUpgradeData with Side.Left gives
        /// COMMAND_UPGRADING_WRITING_DATA; with Side.Binaural it gives
        /// COMMAND_UPGRADING_BOTH_WRITING_DATA.
        /// </summary>
        private string FormatDisplayString(HAFirmwareUpgradeProgressIDs progressID, Side side)
        {
            switch (progressID)
            {
                case HAFirmwareUpgradeProgressIDs.PreparingUpgradeData:
                case HAFirmwareUpgradeProgressIDs.VerifyingUpgradeData:
                case HAFirmwareUpgradeProgressIDs.CompressingUpgradeData:
                    return (side == Side.Binaural)
                        ? GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_UPGRADING_BOTH_PREPARING_UPGRADE_DATA)
                        : GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_UPGRADING_PREPARING_UPGRADE_DATA);

                case HAFirmwareUpgradeProgressIDs.TransferingUpgradeData:
                case HAFirmwareUpgradeProgressIDs.PersistingUpgradeData:
                case HAFirmwareUpgradeProgressIDs.WritingUninterruptablePortionOfUpgradeData:
                    return ((side == Side.Binaural)
                        ? GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_UPGRADING_BOTH_WRITING_DATA)
                        : GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_UPGRADING_WRITING_DATA));

                case HAFirmwareUpgradeProgressIDs.ProcessCompleted:
                    return (side == Side.Binaural)
                        ? GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_UPGRADING_BOTH_COMPLETING_UPGRADE)
                        : GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_UPGRADING_COMPLETING_UPGRADE);

                case HAFirmwareUpgradeProgressIDs.HAMemoriesSetupForModelUpgrade:
                    return ((side == Side.Binaural)
                        ? GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_UPGRADING_BOTH_UPDATING_SETTINGS)
                        : GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_UPGRADING_UPDATING_SETTINGS));

                // Unlisted ids produce no text.
                default:
                    return null;
            }
        }
    }
}
