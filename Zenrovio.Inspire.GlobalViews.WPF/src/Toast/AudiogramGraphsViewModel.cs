using System;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// Backs the audiogram graphs of the communications panel (welcome and cloud screens): each ear's
    /// audiogram from the patient records or the detected hearing aids, kept up to date by the base.
    /// </summary>
    public class AudiogramGraphsViewModel : AudiogramViewModelBase
    {
        public AudiogramGraphsViewModel(CommunicationsViewModel communicationsViewModel)
        {
            _communicationsViewModel = communicationsViewModel;
            OnDetectedDevicesViewModelChanged(communicationsViewModel, EventArgs.Empty);
            UpdateAudiograms();
            Initialize();
        }

        /// <summary>
        /// A fitting has ended: the audiograms are read again from the records and the aids.
        /// </summary>
        public void OnFittingTerminated()
        {
            UpdateAudiograms();
        }
    }
}
