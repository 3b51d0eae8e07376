using System;
using System.ComponentModel;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    /// <summary>
    /// Represents an object that communicates with the JSound server.
    /// </summary>
    public interface IRemoteControlAdapter : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Starts the JSound server, waits for a Bluetooth remote to connect.
        /// </summary>
        void StartSession();

        /// <summary>
        /// Sits alongside Disconnect and StopRemote, and the interface fixes no order among the
        /// three. The adapter is IDisposable, so it still has to be disposed once the session ends.
        /// Connected and Disconnected report the link state, and RemotesDiscovered tells callers
        /// whether DiscoveredRemotes has any entries to choose from.
        /// </summary>
        void EndSession();

        /// <summary>
        /// End the current JSound server session.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Stop searching and Disconnect from JSound server
        /// </summary>
        void StopRemote();

        /// <summary>
        /// Gets a value indicating whether any remote controls have been discovered.
        /// </summary>
        bool RemotesDiscovered { get; }

        /// <summary>
        /// Gets a value indicating whether the media toolbar is visible.
        /// </summary>
        bool IsMediaToolbarVisible { get; }

        /// <summary>
        /// Send a code to the remote.
        /// </summary>
        void SendCode(byte code);

        /// <summary>
        /// Send a code with data to the remote.
        /// </summary>
        /// <param name="code">Byte code</param>
        /// <param name="data">Data</param>
        void SendCodeWithData(byte code, string data);

        /// <summary>
        /// Gets the currently selected remote index.
        /// </summary>
        int SelectedRemoteIndex { get; }

        /// <summary>
        /// Sets the currently selected remote index.
        /// </summary>
        /// <param name="index">Selected remote index</param>
        /// <param name="action">Action to take.</param>
        void SetSelectedRemoteIndex(int index, Action action);

        /// <summary>
        /// Gets the discovered remotes.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<RemoteService> DiscoveredRemotes { get; }

        /// <summary>
        /// Occurs when a remote connects.
        /// </summary>
        event EventHandler Connected;

        /// <summary>
        /// Occurs when a remote disconnects.
        /// </summary>
        event EventHandler Disconnected;

        /// <summary>
        /// Occurs when we get a response from the remote.
        /// </summary>
        event EventHandler<StringBuilderEventArgs> ResponseReceived;
    }
}
