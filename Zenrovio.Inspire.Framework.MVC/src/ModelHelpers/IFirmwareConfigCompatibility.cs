using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Framework.MVC.ModelHelpers
{
    /// <summary>
    /// Checks whether the left and right firmware configurations can be fit together binaurally.
    /// </summary>
    public interface IFirmwareConfigCompatibility
    {
        /// <summary>
        /// Takes two instruments and determines if their firmware configurations are valid for doing a fitting both in a binaural condition.
        /// </summary>
        bool CanFirmwareConfigsBeFitTogether(out bool leftNeedsUpdateBasedOnConfig, out bool rightNeedsUpdateBasedOnConfig);
    }
}
