/*
 * Adds pairing helpers to IDetectedAid. The helpers decide which address pair to compare depending
 * on whether both aids belong to a 2.4 GHz CROS system.
 */
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public static class IDetectedAidExtensions
    {
        /// <summary>
        /// Both conditions must hold: the CROS type is part of a CROS system, and the product
        /// family is Quebec-or-newer 2.4 GHz.
        /// </summary>
        public static bool IsPartOf2_4CROSSystem(this IDetectedAid detectedAid)
        {
            if (detectedAid.CrosType.IsPartOfCrosSystem())
            {
                return detectedAid.InstrumentConfig.ProductFamily.IsQuebecOrNewer2_4GHz();
            }

            return false;
        }

        /// <summary>
        /// When both aids are in a 2.4 GHz CROS system, the NFMI addresses are compared. Otherwise
        /// this aid's paired address is compared with the other aid's node address.
        /// </summary>
        public static bool WantsToPairWith(this IDetectedAid currentAid, IDetectedAid aidToMatch)
        {
            if (currentAid.IsPartOf2_4CROSSystem() && aidToMatch.IsPartOf2_4CROSSystem())
            {
                return CommunicationsViewModel.AreAddressesSame(currentAid.PairedNFMIInstrumentAddress, aidToMatch.NFMIInstrumentAddress);
            }

            return CommunicationsViewModel.AreAddressesSame(currentAid.PairedInstrumentAddress, aidToMatch.InstrumentNodeAddress);
        }
    }
}
