/*
 * Collects items that failed to import, grouped by the type given as AddError's type argument, and
 * reports the total number of failed items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import {
    public class ImportErrors : IImportErrors {
        private Dictionary<Type, List<object>> _errorList;

        /// <summary>
        /// T is the static type at the call site, not the item's runtime type. Null items are
        /// ignored and not counted.
        /// </summary>
        public void AddError<T>(T item) where T : class {
            if (item == null) {
                return;
            }

            // The dictionary is created on the first error, so ErrorList stays null until
            // something is added.
            if (_errorList == null) {
                _errorList = new Dictionary<Type, List<object>>();
            }

            List<object> itemErrorList;

            if (_errorList.ContainsKey(typeof(T))) {
                itemErrorList = _errorList[typeof(T)];
            } else {
                itemErrorList = new List<object>();
                _errorList.Add(typeof(T), itemErrorList);
            }

            itemErrorList.Add(item);
        }

        public Dictionary<Type, List<object>> ErrorList {
            get {
                return _errorList;
            }
        }

        public int ErrorCount {
            get {
                // Sums the items across all groups, so two failed users and one failed setting
                // give 3; with no errors the result is 0.
                return _errorList != null? _errorList.Values.Sum(list => list.Count) : 0;
            }
        }
    }
}
