/*
 * Starts a one-side tier update when the upgrade manager reports one. It passes the tier selected
 * for the side to the same field-upgrade call the other upgrade proxies use. Completion and
 * progress come from MonauralUpgradeCommandProxyBase.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    internal class MonauralTierUpdateCommandProxy : MonauralUpgradeCommandProxyBase
    {
        /// <summary>
        /// Holds the same manager the base keeps in _FirmwareUpgradeManager; the methods here read
        /// the base field.
        /// </summary>
        private FirmwareUpgradeManager _firmwareUpgradeManager;

        public MonauralTierUpdateCommandProxy(Side side, FirmwareUpgradeManager firmwareUpgradeManager) : base(side, firmwareUpgradeManager)
        {
            _firmwareUpgradeManager = firmwareUpgradeManager;
        }

        public override bool IsInstrumentValidForFeature(FittingInstrument fi)
        {
            var upgradeInfo = _FirmwareUpgradeManager.GetUpgradeInfo(fi);

            // A null upgrade info means not valid.
            return (upgradeInfo != null) && upgradeInfo.TierUpdateAvailable;
        }

        protected override IAsyncResult BeginFeatureImpl(IBinauralFeatureCommandServices featureCommandServices, Side side)
        {
            featureCommandServices.FirmwareUpgradeProgress += CommunicationsMgr_FirmwareUpgradeProgress;

            try
            {
                // The upgrade code stays 0, and the fourth argument carries TierUpdateSelected for
                // the side passed in.
                return featureCommandServices.FeatureCommandAgent.BeginHAFirmwareFieldUpgrade(null, null, 0, _FirmwareUpgradeManager.TierUpdateSelected[side]);
            }
            catch (Exception ex)
            {
                // Remove the handler if starting fails, since its normal removal is in the base
                // EndFeatureImpl.
                featureCommandServices.FirmwareUpgradeProgress -= CommunicationsMgr_FirmwareUpgradeProgress;
                throw ex;
            }
        }
    }
}
