/*
 * Starts a one-side product upgrade when the upgrade manager reports either a product upgrade or a
 * combined firmware-and-product upgrade. The call carries the side's upgrade code and the fitting
 * instrument's BestFit preferences and target. Completion, failure handling and progress text come
 * from MonauralUpgradeCommandProxyBase.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    internal class MonauralProductUpgradeCommandProxy : MonauralUpgradeCommandProxyBase
    {
        /// <summary>
        /// Supplies the preferences and target sent with the upgrade; it is set once in the
        /// constructor.
        /// </summary>
        private readonly FittingInstrument _fittingInstrument;

        public MonauralProductUpgradeCommandProxy(Side side, FirmwareUpgradeManager firmwareUpgradeManager, FittingInstrument fittingInstrument) : base(side, firmwareUpgradeManager)
        {
            _fittingInstrument = fittingInstrument;
        }

        public override bool IsInstrumentValidForFeature(FittingInstrument fi)
        {
            var upgradeInfo = _FirmwareUpgradeManager.GetUpgradeInfo(fi);

            // Either flag qualifies; a null upgrade info means not valid.
            return (upgradeInfo != null) && (upgradeInfo.ProductUpgradeAvailable || upgradeInfo.UpgradeBothFirmwareAndProduct);
        }

        protected override IAsyncResult BeginFeatureImpl(IBinauralFeatureCommandServices featureCommandServices, Side side)
        {
            featureCommandServices.FirmwareUpgradeProgress += CommunicationsMgr_FirmwareUpgradeProgress;

            try
            {
                // The instrument's preferences and target are packed into one Tuple and passed as
                // the call's state argument.
                var asyncState = new Tuple<BestFitPreferences, Target>(_fittingInstrument.BestFitPreferences, _fittingInstrument.Target);

                // UpgradeCode is indexed by the side passed to this call, not by the stored _Side.
                return featureCommandServices.FeatureCommandAgent.BeginHAFirmwareFieldUpgrade(null, asyncState, _FirmwareUpgradeManager.UpgradeCode[side], 0);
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
