namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface ICrosCommunicationServices
    {
        // The CROS demo mode members the fitting views (Zenrovio.Inspire.FittingViews.WPF) call, as CommunicationsAdapter implements them.
        void SetCrosDemoModeEnabled(bool enabled, int idxMem);

        void SetIsCrosDemoModeFlag(bool value);

        bool IsExitingCrosDemoMode { get; set; }
    }
}
