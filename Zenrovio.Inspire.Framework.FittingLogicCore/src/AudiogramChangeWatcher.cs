using System;

using Zenrovio.Framework;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// This class allows us to subscribe to an Audiogram Changed Event. This class
    /// implements IDisposable, which allows us to clean up the event handlers to avoid
    /// memory leaks.
    /// </summary>
    /// <example>
    /// using (new AudiogramChangeWatcher(audiogramCompleteDelegate)) {  };
    /// </example>
    public class AudiogramChangeWatcher : IDisposable
    {
        private WeakMulticastDelegate<EventHandler<AudiogramEventArgs>> _AudiogramChanged;

        /// <summary>
        /// Event that occurs when an audiogram is changed.
        /// </summary>
        [WeakEvent("_AudiogramChanged")]
        public event EventHandler<AudiogramEventArgs> AudiogramChanged
        {
            // Held weakly so a watcher that is not disposed does not keep its own subscribers
            // alive.
            add { WeakMulticastDelegate<EventHandler<AudiogramEventArgs>>.Add(ref _AudiogramChanged, value); }
            remove { WeakMulticastDelegate<EventHandler<AudiogramEventArgs>>.Remove(ref _AudiogramChanged, value); }
        }

        /// <summary>
        /// Constructs the Audiogram Change Watcher
        /// </summary>
        public AudiogramChangeWatcher()
        {
            // Subscribes to whatever instance exists now; a rebuild of the singleton after a
            // client change leaves this watcher on the old instance.
            AudiogramManager.Instance.AudiogramAdded += AudiogramManager_AudiogramAdded;
            AudiogramManager.Instance.AudiogramUpdated += AudiogramManager_AudiogramUpdated;
            AudiogramManager.Instance.AudiogramRemoved += AudiogramManager_AudiogramRemoved;
        }


        #region IDisposable Members

        /// <summary>
        /// Disposes the AudiogramChangeWatcher object by disabling the
        /// AudiogramAdded, AudiogramUpdated and AudiogramRemovedEvents 
        /// from the Audiogram Manager.
        /// </summary>
        public void Dispose()
        {
            // Instance may return a newer manager than the one subscribed to in the constructor,
            // in which case these removals do not affect the original subscriptions.
            AudiogramManager.Instance.AudiogramAdded -= AudiogramManager_AudiogramAdded;
            AudiogramManager.Instance.AudiogramUpdated -= AudiogramManager_AudiogramUpdated;
            AudiogramManager.Instance.AudiogramRemoved -= AudiogramManager_AudiogramRemoved;
        }

        #endregion

        #region AudiogramManager==EVENT TO== Processing
        /// <summary>
        /// Handle the passing of the updated event.
        /// </summary>
        /// <param name="sender">
        /// Sending object.
        /// </param>
        /// <param name="args">
        /// Event Arguments, such as the new Audiogram that has changed.
        /// </param>
        private void AudiogramManager_AudiogramUpdated(object sender, AudiogramEventArgs args)
        {
            OnAudiogramChanged(args);
        }

        /// <summary>
        /// Handle the passing of the added event.
        /// </summary>
        /// <param name="sender">
        /// Sending object.
        /// </param>
        /// <param name="args">
        /// Event Arguments, such as the new Audiogram that has been added.
        /// </param>
        private void AudiogramManager_AudiogramAdded(object sender, AudiogramEventArgs args)
        {
            // Added, updated and removed events all reach subscribers through one AudiogramChanged
            // event; subscribers tell them apart by ChangeType.
            OnAudiogramChanged(args);
        }

        /// <summary>
        /// Handle the passing of the removed event.
        /// </summary>
        /// <param name="sender">
        /// Sending object
        /// </param>
        /// <param name="args">
        /// Event Arguments, such as the new Audiogram that has been removed.
        /// </param>
        private void AudiogramManager_AudiogramRemoved(object sender, AudiogramEventArgs args)
        {
            OnAudiogramChanged(args);
        }
        #endregion

        #region Processing==EVENTS TO== Click Handler
        private void OnAudiogramChanged(AudiogramEventArgs args)
        {
            // The args object is passed on unchanged, so NewAudiogram is null for removals.
            if (_AudiogramChanged != null) { _AudiogramChanged.Invoke(this, args); }
        }
        #endregion
    }
}
