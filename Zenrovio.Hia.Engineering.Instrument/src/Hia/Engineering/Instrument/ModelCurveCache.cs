using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// ModelCurveCache
    /// </summary>
    public class ModelCurveCache
    {
        /// <summary>
        /// Logging is used to determine when to store the calculated curve.  
        /// </summary>
        private bool _logEnabled;

        /// <summary>
        /// LogEnabled - indicates whether logging is enabled.
        /// Set to true before a batch of calculations is done to have the model store the curves in the ModelCurveCache,
        /// then set it to false when the batch is done, to disable the caching.
        /// </summary>
        public bool LogEnabled
        {
            get { return _logEnabled; }
            private set { _logEnabled = value; }
        }

        /// <summary>
        /// Starts the cache
        /// </summary>
        public void StartCache()
        {
            // if it is already logging, but called another Start, then return as nothing should change.
            if (LogEnabled)
            {
                // A repeated start must not clear curves that the current batch has already
                // gathered.
                return;
            }

            //Re-start, remove all curves from last process
            if (CurveCount() > 0)
            {
                // Starting a new batch discards curves left from the previous one.
                RemoveAll();
            }

            LogEnabled = true;
        }

        /// <summary>
        /// Stops the cache.
        /// </summary>
        public void StopCache()
        {
            // Stopping keeps the cached curves, so they can be read after the batch ends.
            LogEnabled = false;
        }

        /// <summary>
        /// Add curve
        /// </summary>
        /// <param name="curve"></param>
        public void AddCurve(CurveInformation curve)
        {
            // _curves starts non-null and is never cleared to null here; this check only guards
            // the add.
            if (_curves == null)
            {
                _curves = new List<CurveInformation>();
            }

            // remove any curves that have same name
            ArrayList arrayList = new ArrayList();
            // Matching indexes are gathered in ascending order, so removals shift later entries
            // down.
            for (int j = 0; j < _curves.Count; j++)
            {
                if (_curves[j].Name == curve.Name)
                {
                    arrayList.Add(j);
                }
            }
            for (int j = 0; j < arrayList.Count; j++)
            {
                _curves.RemoveAt((int)arrayList[j]);
            }

            _curves.Add(curve);
        }

        /// <summary>
        /// Curves.
        /// </summary>
        public List<CurveInformation> Curves
        {
            get 
            {
                // The live list is returned, so callers can modify the cache contents directly.
                return _curves;
            }
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder returnString = new StringBuilder();

            // Curve strings are appended with no separator between them.
            if (_curves.Count>0)
            {
                foreach (CurveInformation curve in _curves)
                {
                    returnString.Append(curve.ToString());                    
                }
            }
            return returnString.ToString();
        }

        /// <summary>
        /// CurveCount
        /// </summary>
        /// <returns></returns>
        public int CurveCount()
        {
            return this._curves.Count();
        }

        /// <summary>
        /// Removes all the curves in the cache
        /// </summary>
        public void RemoveAll()
        {
            _curves.RemoveAll(All);
        }

        /// <summary>
        /// The predicate, 'All' return true for all curves.  Then Remove() calls RemoveAll using this predicate to remove all the curves in the cache.
        /// </summary>
        /// <param name="curveInfo"></param>
        /// <returns></returns>
        private static bool All(CurveInformation curveInfo)
        {
            return true;
        }

        //Private stores the Curves
        private List<CurveInformation> _curves = new List<CurveInformation>();
    }
}
