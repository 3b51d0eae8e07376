/*
 * Contract for collecting items added as errors, keyed by their type, with a total count.
 */
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    public interface IImportErrors
    {
        void AddError<T>(T item) where T : class;

        Dictionary<System.Type, List<object>> ErrorList { get; }
        int ErrorCount { get; }
    }
}
