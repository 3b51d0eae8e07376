/*
 * Supplies what set-to-ship code needs: its manager and command executor, a wireless flag, and a
 * connection service per side.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface ISetToShipSettingsServicesProvider
    {
        SetToShipSettingsManager SetToShipSettingsManager { get; }
        IFeatureCommandExecutor SetToShipSettingsCommandExecutor { get; }
        bool IsWireless { get; }
        ISideConnectionServices GetSideConnectionService(Side side);
    }
}
