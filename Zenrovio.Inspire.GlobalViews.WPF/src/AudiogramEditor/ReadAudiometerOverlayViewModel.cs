/*
 * Specialises the overlay for reading an audiometer. It sets a translated title, hides the
 * message, shows a ReadInventisAudiogramOverlay as inner content, and replaces OK with a command
 * gated on the reader's validity flags. ReadAudiometer runs the reader and then raises change
 * notifications for both flags. OK and Cancel dispose the reader before calling the base
 * callbacks, so the reader must not be used after either button.
 */
using InspireStringEnums;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    /// <summary>
    /// Carries a read status to a handler.
    /// </summary>
    public class ReadAudiometerEventArgs : System.EventArgs
    {
        public ReadAudiometerStatus Status;
        public ReadAudiometerEventArgs(ReadAudiometerStatus status)
        {
            this.Status = status;
        }
    }
    public class ReadAudiometerOverlayViewModel : AudiogramOverlayViewModel
    {
        private readonly IAudiometerReader _audiometerReader;
        private readonly Action _onError;

        public ReadAudiometerOverlayViewModel(IAudiometerReader audiometerReader, Action onOk, Action onCancel, Action onError)
            : base(onOk, onCancel)
        {
            _supportsCancel = true;
            _supportsOk = true;

            _title = UITranslator.GetString(InspireStringKeys.AudiogramDataOverlay_ReadAudiometerDevice);
            _showMessage = false;

            this._onError = onError;

            this.InnerContent = new ReadInventisAudiogramOverlay();

            // Replaces the OkCommand built by the base constructor. OK is enabled only when speech
            // or pure-tone data is valid.
            OkCommand = new DelegateCommand(ExecuteOk, CanExecuteOk);

            this._audiometerReader = audiometerReader;
        }

        private bool CanExecuteOk(object arg)
        {
            return IsSpeechDataValid || IsPureToneDataValid;
        }

        public bool IsSpeechDataValid
        {
            // These pass straight through to the reader, so the view model holds no copy of the
            // flags.
            get { return this._audiometerReader.IsSpeechDataValid; }
            set { this._audiometerReader.IsSpeechDataValid = value; }
        }

        public bool IsPureToneDataValid
        {
            get { return this._audiometerReader.IsPureToneDataValid; }
            set { this._audiometerReader.IsPureToneDataValid = value; }
        }

        public void ReadAudiometer()
        {
            if (this._audiometerReader != null)
            {
                this._audiometerReader.Read();
            }

            // Notifications are raised after Read returns, so bindings pick up whatever flags Read
            // left behind.
            this.OnPropertyChanged("IsSpeechDataValid");
            this.OnPropertyChanged("IsPureToneDataValid");
        }

        void _audiometerReader_StatusChanged(object sender, ReadAudiometerEventArgs e)
        {
            // Only a Failed status triggers the error callback.
            if (e.Status == ReadAudiometerStatus.Failed)
            {
                this._onError();
            }
        }

        protected override void ExecuteCancel(object parameter)
        {
            // The reader is disposed first, so the cancel callback runs with a disposed reader.
            _audiometerReader.Dispose();
            OnCancel();
        }

        protected override void ExecuteOk(object parameter)
        {
            // The reader is disposed first, so the OK callback must take any data it needs from
            // the reader's properties, not by reading again.
            _audiometerReader.Dispose();
            OnOk();
        }
    }
}
