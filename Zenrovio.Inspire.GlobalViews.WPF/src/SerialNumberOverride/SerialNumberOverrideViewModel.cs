/*
 * Turns a user-entered override code into one or two serial numbers, registers them with the
 * catalog service and reports the outcome to a bound view. The Begin command, enabled only while
 * IsValid is true, decodes SerialNumberOverrideCode, registers the results, clears the code and
 * sets Succeeded. If any exception is thrown, it sets Failed instead and disables Begin. Cancel
 * only raises CancelCommandExecuted for a subscriber to handle. Button and status texts are looked
 * up through UITranslator on each read, so SuccessStatusMessage reflects the serial number stored
 * by the last successful Begin.
 */
using Zenrovio.Inspire.Framework.Communications.CatalogOverride;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.DataTracking;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Globalization;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.SerialNumberOverride
{
    public class SerialNumberOverrideViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// First serial number from the last successful decode; it stays empty until Begin
        /// succeeds.
        /// </summary>
        private string _serialNumber = string.Empty;
        private string _CancelCommandText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.KEY_CANCEL);
        private string _serialNumberOverrideCode = string.Empty;

        private ICommand _BeginCommand;
        private ICommand _CancelCommand;
        public EventHandler CancelCommandExecuted;
        public ICommand BeginCommand
        {
            get
            {
                // Created lazily and then reused, so the cast in the failure path acts on the same
                // instance the view bound to.
                return _BeginCommand ?? (_BeginCommand = new DelegateCommand(this.ExecuteBegin, this.CanExecuteBegin));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _CancelCommand ?? (_CancelCommand = new DelegateCommand(this.ExecuteCancel));
            }
        }

        private bool _failed = false;
        public bool Failed
        {
            get
            {
                return _failed;
            }
            set
            {
                _failed = value;
                RaisePropertyChanged<bool>(() => Failed);
            }
        }

        private bool _succeeded = false;
        public bool Succeeded
        {
            get
            {
                return _succeeded;
            }
            set
            {
                _succeeded = value;
                RaisePropertyChanged<bool>(() => Succeeded);
            }
        }

        private void ExecuteBegin(object parameter)
        {
            SerialNumberOverrideDecryptor decryptor = new SerialNumberOverrideDecryptor();
            try
            {
                // Item1 is always registered and Item2 only when non-empty, so one code can add
                // one or two overrides.
                var serialNumberPair = decryptor.GetSerialNumber(SerialNumberOverrideCode);
                _serialNumber = serialNumberPair.Item1;
                CatalogService.Default.AddSerialNumberOverride(_serialNumber);
                if (!string.IsNullOrEmpty(serialNumberPair.Item2))
                {
                    CatalogService.Default.AddSerialNumberOverride(serialNumberPair.Item2);
                }

                // SuccessStatusMessage is notified explicitly because it depends on _serialNumber,
                // which changed without raising its own notification.
                SerialNumberOverrideCode = string.Empty;
                RaisePropertyChanged<string>(() => SerialNumberOverrideCode);
                RaisePropertyChanged<string>(() => SuccessStatusMessage);

                TrackData.TrackSerialNumberOverrideCodeEntered(true);

                // Each outcome sets both flags, so Failed and Succeeded never end up both true.
                Failed = false;
                Succeeded = true;
            }
            catch (Exception)
            {
                // Any exception from decoding or registration lands here; if Item1 was already
                // registered before the failure, that override remains added.
                IsValid = false;
                ((DelegateCommand)BeginCommand).FireCanExecuteChanged();

                Succeeded = false;
                Failed = true;
                TrackData.TrackSerialNumberOverrideCodeEntered(false);
            }
        }

        private bool CanExecuteBegin(object obj)
        {
            return IsValid;
        }

        /// <summary>
        /// This property raises no change notification, so command state only refreshes when
        /// FireCanExecuteChanged is called.
        /// </summary>
        public bool IsValid { get; set; }

        private void ExecuteCancel(object parameter)
        {
            if (CancelCommandExecuted != null)
            {
                CancelCommandExecuted(this, EventArgs.Empty);
            }
        }

        public string CancelCommandText
        {
            get
            {
                return _CancelCommandText;
            }

            set
            {
                _CancelCommandText = value;
                RaisePropertyChanged<string>(() => CancelCommandText);
            }
        }

        public string BeginCommandText
        {
            get
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.KEY_context_tooltip_change_userlevel);
            }
        }

        public string SerialNumberOverrideCode
        {
            get
            {
                return _serialNumberOverrideCode;
            }
            set
            {
                // The equality check skips the notification when the same text is assigned again.
                if (_serialNumberOverrideCode != value)
                {
                    _serialNumberOverrideCode = value;
                    RaisePropertyChanged(() => SerialNumberOverrideCode);
                }
            }
        }

        public string FailStatusMessage
        {
            get
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.KEY_INVALID_OVERRIDE_CODE_ENTERED);
            }
        }

        public string SuccessStatusMessage
        {
            get
            {
                // With a translated format like "{0} accepted" and _serialNumber "A1", this yields
                // "A1 accepted", formatted with the current culture.
                return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.KEY_INSTRUMENT_TYPE_4_OVERRIDE_CODE_ACCEPTED), _serialNumber);
            }
        }
    }
}
