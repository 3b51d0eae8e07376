using System.ComponentModel;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces
{
    /// <summary>
    /// AB40's Feature Implementation must be dependency registered during runtime.
    /// </summary>
    public interface ITinnitusUserControlFeature : IFeature, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the level controller.
        /// </summary>
        /// <returns>The level controller implmentation.</returns>
        ITinnitusLevelController GetLevelController();
        
        /// <summary>
        /// Gets the T2 controller.
        /// </summary>
        /// <returns>The T2 controller implmentation.</returns>
        ITinnitusT2Controller GetT2Controller();

        /// <summary>
        /// Requests a new reserve output and step size binaural controller, which is tailored to requirements specific to a fitting device. 
        /// This function may be called, for example when a tinnitus option has been selected.
        /// </summary>
        /// <returns>A new IReserveOutputStepSizeBinauralController implmentation.</returns>
        IReserveOutputStepSizeBinauralController CreateNewReserveOutputStepSizeBinauralController();
    }
}
