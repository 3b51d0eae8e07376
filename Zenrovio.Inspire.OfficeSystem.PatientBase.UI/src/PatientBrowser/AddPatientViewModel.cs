/*
 * Starts the shared patient view model with a new, empty data container whose Gender is preset to
 * 2.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;


namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser
{
    public class AddPatientViewModel : PatientViewModelBase
    {
        public AddPatientViewModel()
            : base(new PatientBasePatientDataContainer { Gender = 2 })
        {
        }
    }
}
