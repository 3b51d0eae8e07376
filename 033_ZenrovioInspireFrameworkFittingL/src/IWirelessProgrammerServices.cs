namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IWirelessProgrammerServices
    {
        void StopWirelessDiscovery();
    }
}
