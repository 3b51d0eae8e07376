namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface ICrosCommunicationServices
    {
        // The CROS demo mode members the fitting views (123) call, as CommunicationsAdapter implements them.
        void SetCrosDemoModeEnabled(bool enabled, int idxMem);

        void SetIsCrosDemoModeFlag(bool value);

        bool IsExitingCrosDemoMode { get; set; }
    }
}
