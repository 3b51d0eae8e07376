/*
 * Hands a caller-supplied patient data container unchanged to the shared patient view model base.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser
{
    public class EditPatientViewModel : PatientViewModelBase
    {
        public EditPatientViewModel(IPatientBasePatientDataContainer patientData)
            : base(patientData)
        {
        }
    }
}
