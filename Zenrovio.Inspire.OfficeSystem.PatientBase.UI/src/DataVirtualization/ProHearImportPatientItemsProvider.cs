using System.Collections.Generic;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common.Utilities;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.DataVirtualization
{
    public class ProHearImportPatientItemsProvider : IItemsProvider<IPatientBasePatient>
    {
        private readonly List<IPatientBasePatient> _patientList;

        public ProHearImportPatientItemsProvider(IList<IPatientBasePatient> patientList)
        {
            // Copies the list, so later changes to the caller's list do not change paging. A null
            // list throws here.
            _patientList = new List<IPatientBasePatient>(patientList);
        }
        // this is used to fetch the count of the patient list of the items from the specified source
        public int FetchCount()
        {
            return _patientList.Count;
        }
        // this is used to fetch the specified range of patient list within the start index and count
        // in this query the source collection will be the patient list 
        public IList<IPatientBasePatient> FetchRange(int startIndex, int count)
        {
            // A negative start is moved to the first item.
            if (startIndex < 0)
            {
                startIndex = NumericConstants.ZERO;
            }
            // A start past the end is moved to the last item.
            if (startIndex > _patientList.Count - NumericConstants.ONE)
            {
                startIndex = System.Math.Max(_patientList.Count - NumericConstants.ONE, NumericConstants.ZERO);
            }
            // Trims count so the range stops at the end of the list. With 10 patients,
            // FetchRange(8, 5) returns items 8 and 9, and FetchRange(12, 5) moves start to 9 and
            // returns one item.
            if (startIndex + count > _patientList.Count)
            {
                if ((_patientList.Count - startIndex) > NumericConstants.ZERO)
                {
                    count = _patientList.Count - startIndex;
                }
                else
                {
                    count = NumericConstants.ZERO;
                }
            }
            return _patientList.GetRange(startIndex, count);
        }
    }
}
