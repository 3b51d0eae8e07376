/*
 * Shared view model for the patient-base client popup, built like the audiogram popup's: one
 * lazily created instance, a notifying IsOpen flag, a translated title and a close command.
 * Closing this popup is what opens the audiogram popup, so the two are shown one after the other.
 */
using System.Windows.Input;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.TopToolbar
{
	public class PatientBaseClientPopupViewModel : PropertyChangedViewModel
    {
        #region Class Variables

        private static PatientBaseClientPopupViewModel _instance;
        
        #endregion

        #region Instance

        private PatientBaseClientPopupViewModel()
        {
            CloseCommand = new DelegateCommand(ExecuteClose);
        }

        public static PatientBaseClientPopupViewModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PatientBaseClientPopupViewModel();
                }

                return _instance;
            }
        }

        #endregion

        public ICommand CloseCommand { get; private set; }

	    /// <summary>
	    /// Closing hands over to the next popup: this one's IsOpen goes false and the audiogram
	    /// singleton's IsOpen goes true, in that order.
	    /// </summary>
	    private void ExecuteClose(object parameter)
	    {
	        IsOpen = false;
	        PatientBaseAudiogramPopupViewModel.Instance.IsOpen = true;
	    }
        
        private bool _isOpen;
        public bool IsOpen
        {
            get
            {
                return _isOpen;
            }
            set
            {
                SetProperty(ref _isOpen, value, () => IsOpen);
            }
        }

        public string Message
        {
            get
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.JavaFitManagerPatientBase_Title);
            }
        }

        public bool IsClient
        {
            get { return true; }
        }
	}
}
