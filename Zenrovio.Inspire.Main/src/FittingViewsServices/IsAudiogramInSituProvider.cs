/*
 * Answers whether a side's audiogram is in situ by asking the fitting data manager of the imported
 * fitting controller. The controller arrives by property import, so it must be set before the
 * first call.
 */
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF;

namespace Zenrovio.Inspire.Main.FittingViewsServices
{
    [Export(typeof(IIsAudiogramInSituProvider))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class IsAudiogramInSituProvider : IIsAudiogramInSituProvider
    {
        [Import]
        public InspireFittingController FittingController { get; set; }

        public bool IsAudiogramInSitu(Side side)
        {
            return FittingController.Model.FittingDataManager.GetIsAudiogramInSitu(side);
        }
    }
}
