/*
 * Backs the view for inviting a patient to a remote session. ExecuteGenerateToken asks
 * CloudFittingFunctions for a remote-programming token and stores it in Token. While a fitting
 * session is active, every Token assignment is also copied onto the cloud information of the right
 * and left fitted instruments. Outside code can push an existing code in through
 * GeneratedRemoteProgrammingCode. Several derived properties read global singletons and cannot
 * notify on their own, so RefreshViewState raises their change notifications after each token
 * update.
 */
using System.Windows.Input;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Shared.Controls.WPF;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.FittingViews.WPF.TeleHear
{
    public class PatientNotConnectedViewModel : PropertyChangedViewModel
    {
        private string _token;
        private string _errorMessage;
        private DelegateCommand _generateTokenCommand;
        private GeneratedRemoteProgrammingCode _generatedRemoteProgrammingCode;

        public string Token
        {
            get { return this._token; }
            private set 
            { 
                // The command's CanExecute is re-queried only when SetProperty reports a change,
                // because CanExecuteGenerateToken reads Token.
                if (this.SetProperty(ref this._token, value, nameof(Token)))
                {
                    this._generateTokenCommand?.FireCanExecuteChanged();
                }

                // This copy sits outside the SetProperty check, so every assignment rewrites both
                // instruments, even one with an unchanged value. Each side is null-checked
                // separately, so a fitting with only one instrument still receives the token.
                if (AppController.Instance.IsInFittingSession)
                {
                    FittingInstrument rightInstrument = AppController.Instance?.SessionController?.FittingController?.Model?.GetFittingInstrument(Hia.Audiology.Side.Right);
                    FittingInstrument leftInstrument = AppController.Instance?.SessionController?.FittingController?.Model?.GetFittingInstrument(Hia.Audiology.Side.Left);

                    if (rightInstrument?.CloudInformation != null)
                    {
                        rightInstrument.CloudInformation.RemoteProgrammingToken = value;
                    }

                    if (leftInstrument?.CloudInformation != null)
                    {
                        leftInstrument.CloudInformation.RemoteProgrammingToken = value;
                    }
                }
            }
        }

        public string ErrorMessage
        {
            get { return this._errorMessage; }
            private set { this.SetProperty(ref this._errorMessage, value, nameof(ErrorMessage)); }
        }

        public GeneratedRemoteProgrammingCode GeneratedRemoteProgrammingCode
        {
            get { return _generatedRemoteProgrammingCode; }
            set
            {
                _generatedRemoteProgrammingCode = value;
                // Going through the Token setter means a pushed code also reaches the instruments.
                // A null code clears Token, and IsPatientInvited then turns false.
                Token = GeneratedRemoteProgrammingCode?.Code;

                // The Token setter does not notify IsPatientInvited or PatientName, so the view is
                // refreshed here.
                RefreshViewState();
            }
        }

        public ICommand GenerateTokenCommand
        {
            get
            {
                // Created lazily on first access, which is why the Token setter uses a
                // null-conditional call on the field.
                return this._generateTokenCommand ?? (this._generateTokenCommand = new DelegateCommand(this.ExecuteGenerateToken, this.CanExecuteGenerateToken));
            }
        }

        private void ExecuteGenerateToken(object parameter)
        {
            try
            {
                // The old error is cleared before each attempt. The wait cursor set next is
                // restored in the finally block even if generation throws.
                ErrorMessage = string.Empty;
                ApplicationCursorManager.SetCursor(CursorType.Waiting);

                bool isPatientSelected = (OfficeSystemManager.CurrentRoot as ICloudOfficeSystemRoot)?.IsPatientSelected ?? false;
                // A null result is turned into an empty string, so a failed generation leaves
                // Token empty and triggers the error message below.
                Token = CloudFittingFunctions.GenerateRemoteProgrammingToken(isPatientSelected) ?? string.Empty;

                if (string.IsNullOrEmpty(Token))
                {
                    ErrorMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CouldNotGenerateInvite);
                }

                RefreshViewState();
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Waiting);
            }
        }

        private bool CanExecuteGenerateToken(object parameter)
        {
            // Example: Token "ABC" with no patient selected gives false, so regeneration is
            // blocked. With an empty Token, only the SSO invite rule decides.
            return (string.IsNullOrEmpty(Token) || _isCurrentPatientAssociatedWithOfficeSystem) && IsPatientInviteAllowedForHimsaSso;
        }

        /// <summary>
        /// Despite its field-style name, this is a property re-read from the current office-system
        /// root on every call.
        /// </summary>
        private bool _isCurrentPatientAssociatedWithOfficeSystem
        {
            get { return (OfficeSystemManager.CurrentRoot as ICloudOfficeSystemRoot)?.IsPatientSelected ?? false; }
        }

        public bool IsPatientInviteAllowedForHimsaSso
        {
            get
            {
                // Non-SSO users are always allowed. SSO users are allowed only when the office
                // system name equals one specific literal.
                if (!CloudManager.Instance.ServiceProvider.CurrentUser.IsHimsaSsoUser)
                {
                    return true;
                }

                return OfficeSystemRoot.Instance.OfficeSystemName == "NoahES";
            }
        }

        public void RefreshViewState()
        {
            OnPropertyChanged(nameof(PatientName));
            OnPropertyChanged(nameof(IsPatientInvited));
            OnPropertyChanged(nameof(IsPatientInviteAllowedForHimsaSso));
        }

        public string PatientName
        {
            // First and last name joined by a single space, read live from the current client. Its
            // change notification comes only from RefreshViewState.
            get { return OfficeSystemRoot.Instance.CurrentClient.FirstName + " " + OfficeSystemRoot.Instance.CurrentClient.LastName; }
        }

        public string OfficeSystemName
        {
            get
            {
                // Returns translated connection information for two recognised cloud office-system
                // names. It returns an empty string for any other name, or when the current root
                // is not a cloud root.
                ICloudOfficeSystemRoot cloudOfficeSystemRoot = OfficeSystemManager.CurrentRoot as ICloudOfficeSystemRoot;
                if (cloudOfficeSystemRoot == null)
                {
                    return string.Empty;
                }

                if (cloudOfficeSystemRoot.CloudOfficeSystemName == "NOAH4")
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Noah4ConnectionInformation);
                }
                else if (cloudOfficeSystemRoot.CloudOfficeSystemName == "PB")
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.ProfitiveConnectionInformation);
                }

                return string.Empty;
            }
        }

        public bool IsPatientInvited
        {
            // Any non-empty Token counts as invited.
            get { return !string.IsNullOrEmpty(Token); }
        }
    }
}
