/*
 * Shared view model for the patient-base audiogram popup: one lazily created instance exposes an
 * IsOpen flag that raises change notification, a close command that clears it, and a translated
 * message.
 */
using System.Windows.Input;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.TopToolbar
{
	public class PatientBaseAudiogramPopupViewModel : PropertyChangedViewModel
	{
        #region Class Variables

        /// <summary>
        /// Backing field for Instance; stays null until Instance is first read.
        /// </summary>
        private static PatientBaseAudiogramPopupViewModel _instance;
        
        #endregion

        #region Instance

        private PatientBaseAudiogramPopupViewModel()
        {
            CloseCommand = new DelegateCommand(ExecuteClose);
        }

        public static PatientBaseAudiogramPopupViewModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PatientBaseAudiogramPopupViewModel();
                }

                return _instance;
            }
        }

        #endregion
        
        public ICommand CloseCommand { get; private set; }

	    /// <summary>
	    /// Bound through CloseCommand; the parameter is ignored and only IsOpen changes.
	    /// </summary>
	    private void ExecuteClose(object parameter)
	    {
	        IsOpen = false;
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
                // SetProperty stores the value and raises PropertyChanged for IsOpen, so bindings
                // to the popup's open state update.
                SetProperty(ref _isOpen, value, () => IsOpen);
            }
        }

        public string Message
        {
            get
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.JavaFitManagerPatient_Audiogram);
            }
        }

        public bool IsAudiogram
        {
            get { return true; }
        }
    }
}
