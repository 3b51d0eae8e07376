/*
 * Starts a one-side firmware field upgrade when the upgrade manager reports an update for the
 * instrument. Progress is relayed through the handler inherited from
 * MonauralUpgradeCommandProxyBase, whose EndFeatureImpl finishes the call and removes that
 * handler.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    internal class MonauralFirmwareUpgradeCommandProxy : MonauralUpgradeCommandProxyBase
    {
        public MonauralFirmwareUpgradeCommandProxy(Side side, FirmwareUpgradeManager firmwareUpgradeManager) : base(side, firmwareUpgradeManager)
        {
        }

        /// <summary>
        /// A null upgrade info counts as not valid.
        /// </summary>
        public override bool IsInstrumentValidForFeature(FittingInstrument fi)
        {
            var upgradeInfo = _FirmwareUpgradeManager.GetUpgradeInfo(fi);

            return (upgradeInfo != null) && upgradeInfo.UpdateAvailable;
        }

        protected override IAsyncResult BeginFeatureImpl(IBinauralFeatureCommandServices featureCommandServices, Side side)
        {
            featureCommandServices.FirmwareUpgradeProgress += CommunicationsMgr_FirmwareUpgradeProgress;

            try
            {
                // Both upgrade arguments are 0, unlike the product and tier proxies, which pass an
                // upgrade code or a tier selection.
                return featureCommandServices.FeatureCommandAgent.BeginHAFirmwareFieldUpgrade(null, null, 0, 0);
            }
            catch (Exception ex)
            {
                // The handler must be removed when starting fails, because its normal removal sits
                // in the base EndFeatureImpl.
                featureCommandServices.FirmwareUpgradeProgress -= CommunicationsMgr_FirmwareUpgradeProgress;
                throw ex;
            }
        }
    }
}
