using System;
using System.Windows.Input;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser
{
    /// <summary>
    /// Shared state of the add and edit patient dialogs: the details being edited, the range of
    /// birth dates the details view accepts, and whether the dialog was confirmed.
    /// </summary>
    public class PatientViewModelBase : PatientBaseViewModelBase
    {
        public PatientViewModelBase(IPatientBasePatientDataContainer patientData)
        {
            PatientData = patientData;
            OkCommand = new DelegateCommand(ExecuteOk);
            CancelCommand = new DelegateCommand(ExecuteCancel);
        }

        public IPatientBasePatientDataContainer PatientData { get; private set; }

        /// <summary>
        /// True once OK closed the dialog; closing it any other way leaves it false.
        /// </summary>
        public bool Result { get; private set; }

        /// <summary>
        /// Earliest birth date accepted; earlier dates are shown blank elsewhere in the program.
        /// </summary>
        public DateTime DisplayDateStart
        {
            get { return new DateTime(1900, 1, 1); }
        }

        /// <summary>
        /// Latest birth date accepted: today.
        /// </summary>
        public DateTime DisplayDateEnd
        {
            get { return DateTime.Today; }
        }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        private void ExecuteOk(object parameter)
        {
            Result = true;
            Dialog?.Close();
        }

        private void ExecuteCancel(object parameter)
        {
            Dialog?.Close();
        }
    }
}
