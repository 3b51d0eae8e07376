using System.ComponentModel;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces
{
    /// <summary>
    /// Controller for tinnitus T2 settings.
    /// Interface between the feature controller and AB40's implementation of the controller.
    /// </summary>
    public interface ITinnitusT2Controller : INotifyPropertyChanged
    {
        /// <summary>
        /// Responds to DTMF level control change events.
        /// </summary>
        void RespondToDTMFChange(bool Synch, int DTMFCurrentPosition);

        /// <summary>
        /// Gets or sets the position of the DTMF level control slider.
        /// </summary>
        int DTMFCurrentPosition { get; set; }

    }
}
