/*
 * Describes the fitting model: the view type to return to, the supported side, and E2E
 * synchronization.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.MVC.Controllers
{
    public interface IFittingModel
    {
        FittingViewType ReturnFittingViewType { get; set; }
        Side SupportedSide { get; }

        void KeepE2EInSync();

        Side SetTouchMemoryAndVolumeControlConfigurationPromptFlag(Side side);
    }
}
