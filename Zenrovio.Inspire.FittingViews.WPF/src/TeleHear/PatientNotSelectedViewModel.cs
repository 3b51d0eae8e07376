/*
 * Backs the view shown when no patient is selected. Its single command asks the office-system root
 * to invoke client selection, returning to the patient work area.
 */
using System.Windows.Input;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.TeleHear
{
    public class PatientNotSelectedViewModel : PropertyChangedViewModel
    {
        private ICommand _selectPatientCommand;

        public ICommand SelectPatientCommand
        {
            get { 
                return _selectPatientCommand ?? (_selectPatientCommand = new DelegateCommand(SelectPatient)); 
            }
        }

        private void SelectPatient(object parameter)
        {
            OfficeSystemRoot.Instance.InvokeClient(OfficeSystemRoot.InvokeClientReturnScreen.ReturnToPatientWorkArea);
        }
    }
}
