/*
 * Drives a password-reset dialog. SendCommand validates the entered address against a pattern and
 * asks the cloud service provider to send a reset email. Depending on the response, it sets
 * EmailSent or shows a translated error. Send is enabled only while the address holds
 * non-whitespace text. CloseCommand only raises CloseCommandExecuted, leaving the actual closing
 * to the subscriber.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using System.Net;
using System;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Translation;
using System.Text.RegularExpressions;

namespace Zenrovio.Inspire.FittingViews.WPF.TeleHear
{
    public class ResetPasswordViewModel : PropertyChangedViewModel
    {
        # region Variables

        private string _emailAddress;
        private string _errorMessage;
        private bool _emailSent;

        private DelegateCommand _sendCommand;
        private ICommand _closeCommand;
        /// <summary>
        /// Anchored with \A and \Z, so the whole input must be one address. The doubled braces are
        /// interpolated-string escapes and become single braces in the character classes.
        /// ExecuteSend applies it case-insensitively.
        /// </summary>
        internal readonly string _emailRegex = $@"\A(?:[a-z0-9!#$%&'*+/=?^_`{{|}}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{{|}}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";
        public event EventHandler CloseCommandExecuted;

        #endregion

        # region Constructor

        public ResetPasswordViewModel()
        {
            
        }

        #endregion

        #region Properties

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "This method has a lot of conditions and therefore has high complexity." +
                            "But the methods are quite small and not that complex " )]
        public string EmailAddress
        {
            get { return _emailAddress; }
            set
            {
                SetProperty(ref _emailAddress, value, nameof(EmailAddress));
                // CanExecuteSend is re-queried on every set, even when SetProperty finds the value
                // unchanged.
                SendCommand.FireCanExecuteChanged();
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                SetProperty(ref _errorMessage, value, nameof(ErrorMessage));
            }
        }

        public bool EmailSent
        {
            get
            {
                return _emailSent;
            }
            set
            {
                SetProperty(ref _emailSent, value, nameof(EmailSent));
            }
        }

        #endregion

        #region Commands

        public DelegateCommand SendCommand
        {
            get
            {
                return _sendCommand ?? (_sendCommand = new DelegateCommand(ExecuteSend, CanExecuteSend));
            }
        }

        private void ExecuteSend(object obj)
        {
            // Format is checked only at execution time. A mismatch sets the error and returns
            // before any service call is made.
            if (!Regex.IsMatch(EmailAddress, _emailRegex, RegexOptions.IgnoreCase))
            {
                ErrorMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.InvalidEmailAddress);
                return;
            }

            // The reset email is requested for the current translation locale.
            var response = CloudManager.Instance.ServiceProvider.SendPasswordResetEmail(_emailAddress, TranslationManager.Locale, out HttpStatusCode httpStatusCode);
            // Any response other than the three handled cases leaves both EmailSent and
            // ErrorMessage as they were.
            switch (response)
            {
                case PasswordResetResponse.OK:
                    EmailSent = true;
                    break;

                case PasswordResetResponse.NotSentNotLoggedOut:
                    ErrorMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PasswordResetErrorLoggedOut);
                    break;

                case PasswordResetResponse.NotSentOffline:
                    ErrorMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PasswordResetErrorOffline);
                    break;
            }
        }

        private bool CanExecuteSend(object arg)
        {
            // Example: "   " gives false, so Send is disabled. "a" gives true, and the pattern
            // check in ExecuteSend then rejects it.
            return !string.IsNullOrWhiteSpace(EmailAddress);
        }

        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new DelegateCommand(Executeclose));
            }
        }

        private void Executeclose(object obj)
        {
            // Raised with this view model as sender and empty event arguments. Nothing happens
            // when there are no subscribers.
            this.CloseCommandExecuted?.Invoke(this, new EventArgs());
        }

        #endregion
    }
}
